/// <summary>
/// Every A/B-tunable value the game reads, with its default.
/// </summary>
public static class ABVariables
{
	#region Ball
	/// <summary>
	/// The speed range defaults to 7 to 11; nothing here keeps the minimum below the maximum when
	/// only one is tuned.
	/// </summary>
	public static readonly ABVariable<float> BALL_SPEED_MIN = new ABVariable<float>(7f);
	public static readonly ABVariable<float> BALL_SPEED_MAX = new ABVariable<float>(11f);
	public static readonly ABVariable<int> BALL_SPEED_TIMER_ASSIST_POINTS = new ABVariable<int>(3);
	public static readonly ABVariable<float> BALL_SPEED_TIMER_EASY = new ABVariable<float>(60f);
	public static readonly ABVariable<float> BALL_SPEED_TIMER_HARD = new ABVariable<float>(30f);
	#endregion

	#region Player Resources
	/// <summary>
	/// Lives are capped at 5 by default, and the pricing flag below defaults to on.
	/// </summary>
	public static readonly ABVariable<int> PLAYER_RESOURCE_LIVES_MAX = new ABVariable<int>(5);
	public static readonly ABVariable<bool> PLAYER_RESOURCE_LIVES_PRORATED_PRICE = new ABVariable<bool>(true);
	public static readonly ABVariable<float> PLAYER_RESOURCE_GEMS_SPAWN_RATE_MULTIPLIER = new ABVariable<float>(1f);
	#endregion

	#region Prices (by product variant, One first)
	/// <summary>
	/// Each array is indexed by product variant, with the One variant at index 0. Lives have one
	/// tier, the level ball has three and each power-up has five, so callers must bound their index
	/// by Length.
	/// </summary>
	public static readonly ABVariable<int>[] PLAYER_RESOURCE_PRICES_LIVES = prices(12);
	public static readonly ABVariable<int>[] PLAYER_RESOURCE_PRICES_LEVEL_BALL = prices(9, 20, 36);
	public static readonly ABVariable<int>[] POWER_UP_PRICES_EXPLOSIVE_BARREL = prices(10, 25, 45, 80, 150);
	public static readonly ABVariable<int>[] POWER_UP_PRICES_FIREBALL = prices(10, 25, 45, 80, 150);
	public static readonly ABVariable<int>[] POWER_UP_PRICES_LIGHTNING_BALL = prices(10, 25, 45, 80, 150);
	public static readonly ABVariable<int>[] POWER_UP_PRICES_MAGNET_PADDLE = prices(8, 20, 36, 64, 120);
	public static readonly ABVariable<int>[] POWER_UP_PRICES_METEOR_STORM = prices(12, 30, 54, 96, 180);
	public static readonly ABVariable<int>[] POWER_UP_PRICES_LEVEL_BALLS = prices(6, 15, 27, 48, 90);
	#endregion

	#region Ads, Sales, Social
	public static readonly ABVariable<int> VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT = new ABVariable<int>(5);
	public static readonly ABVariable<bool> VIDEO_AD_CACHING_ENABLED = new ABVariable<bool>(true);
	public static readonly ABVariable<bool> SALE_ACTIVATION_CURRENCY_PREMIUM = new ABVariable<bool>(true);
	public static readonly ABVariable<bool> FACEBOOK_INVITE_AVAILABILITY = new ABVariable<bool>(true);
	#endregion

	#region Notifications
	/// <summary>
	/// By default notifications allow at most 2 a day, at least 4 hours apart.
	/// </summary>
	public static readonly ABVariable<int> NOTIFICATIONS_MAX_PER_DAY = new ABVariable<int>(2);
	public static readonly ABVariable<int> NOTIFICATIONS_MIN_HOURS_BETWEEN = new ABVariable<int>(4);
	#endregion

	#region Levels
	/// <summary>
	/// Seconds an unlock level blocks progress.
	/// </summary>
	public static readonly ABVariable<int> ROADBLOCK_TIME_TO_WAIT = new ABVariable<int>(24 * 60 * 60);
	/// <summary>
	/// Newline-separated LevelDefinition.UniqueID list; empty keeps the serialized order.
	/// </summary>
	public static readonly ABVariable<string> LEVEL_ORDER = new ABVariable<string>(string.Empty);
	#endregion

	#region Private Methods
	/// <summary>
	/// Wraps every default in its own ABVariable so each tier can be tuned on its own. For example,
	/// prices(9, 20, 36) gives three entries, and index 2 defaults to 36. Passing no values gives
	/// an empty array.
	/// </summary>
	static ABVariable<int>[] prices(params int[] values)
	{
		ABVariable<int>[] variables = new ABVariable<int>[values.Length];
		for (int i = 0; i < values.Length; i++)
			variables[i] = new ABVariable<int>(values[i]);
		return variables;
	}
	#endregion
}

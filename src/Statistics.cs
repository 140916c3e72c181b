/*
 * Counts every resource gain and spend into SaveSystem under a per-type key, counts level
 * completions per level id, and tallies loot gains for the level being played in memory. on_setup
 * ties the static listeners to PlayerResource and LevelManager events; the four typed resource
 * events funnel into one shared listener, and power-up changes reach it directly with their type.
 * Nothing is recorded before on_setup runs.
 */
using System.Collections.Generic;

/// <summary>
/// Lifetime counts of resources acquired and spent and of levels completed, kept in SaveSystem, plus
/// the loot collected in the current level. Fed by the game's events once on_setup has run.
/// </summary>
public static class Statistics
{
	#region SaveData
	/// <summary>
	/// A type or level id is appended, for example Statistics::Acquired::Lives.
	/// </summary>
	const string ACQUIRED_SAVE_KEY = "Statistics::Acquired::";
	const string SPENT_SAVE_KEY = "Statistics::Spent::";
	const string COMPLETED_SAVE_KEY = "Statistics::Completed::";
	#endregion

	#region Attributes
	/// <summary>
	/// In memory only; cleared when a level starts setting up, so it still holds the last level's
	/// loot after quitting.
	/// </summary>
	static Dictionary<PlayerResourceType, int> s_loot_current_level = new Dictionary<PlayerResourceType, int>();
	#endregion

	#region Public Methods
	public static void on_setup()
	{
		// Removed first so a second setup leaves one subscription each.
		PlayerResource.on_currency_premium_changed_event -= on_currency_premium_changed_listener;
		PlayerResource.on_level_balls_changed_event -= on_level_balls_changed_listener;
		PlayerResource.on_level_score_changed_event -= on_level_score_changed_listener;
		PlayerResource.on_lives_changed_event -= on_lives_changed_listener;
		PlayerResource.on_power_up_changed_event -= on_player_resource_changed_listener;
		LevelManager.on_level_setup_start_event -= on_level_setup_start_listener;
		LevelManager.on_level_quiting_event -= on_level_quiting_listener;

		PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
		PlayerResource.on_level_balls_changed_event += on_level_balls_changed_listener;
		PlayerResource.on_level_score_changed_event += on_level_score_changed_listener;
		PlayerResource.on_lives_changed_event += on_lives_changed_listener;
		PlayerResource.on_power_up_changed_event += on_player_resource_changed_listener;
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_quiting_event += on_level_quiting_listener;
	}
	public static int get_num_acquired(PlayerResourceType type)
	{
		return SaveSystem.get_int(ACQUIRED_SAVE_KEY + type);
	}
	public static int get_num_spent(PlayerResourceType type)
	{
		return SaveSystem.get_int(SPENT_SAVE_KEY + type);
	}
	public static int get_times_completed(LevelDefinition level)
	{
		// A null level counts as never completed.
		return level == null ? 0 : SaveSystem.get_int(COMPLETED_SAVE_KEY + level.UniqueID);
	}
	public static int get_num_loot_acquired_current_level(PlayerResourceType type)
	{
		int amount;
		return s_loot_current_level.TryGetValue(type, out amount) ? amount : 0;
	}
	#endregion

	#region Listeners
	/// <summary>
	/// Each typed event carries no type, so these wrappers add it before taking the shared path.
	/// </summary>
	static void on_currency_premium_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		on_player_resource_changed_listener(PlayerResourceType.CurrencyPremium, amount, delta, source);
	}
	static void on_level_balls_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		on_player_resource_changed_listener(PlayerResourceType.LevelBalls, amount, delta, source);
	}
	static void on_level_score_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		on_player_resource_changed_listener(PlayerResourceType.LevelScore, amount, delta, source);
	}
	static void on_lives_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		on_player_resource_changed_listener(PlayerResourceType.Lives, amount, delta, source);
	}
	/// <summary>
	/// Setting a base amount is not a gain or a spend.
	/// </summary>
	static void on_player_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
	{
		if (delta == 0 || source == PlayerResourceSource.SetBase)
			return;

		// Gains and spends keep separate positive totals: a delta of -3 adds 3 to the spent key,
		// and +5 adds 5 to the acquired key.
		string key = (delta > 0 ? ACQUIRED_SAVE_KEY : SPENT_SAVE_KEY) + type;
		SaveSystem.set_int(key, SaveSystem.get_int(key) + System.Math.Abs(delta));

		// Only loot gains count for the level; the running level total adds each delta, so two
		// drops of 10 points give 20.
		if (delta > 0 && source == PlayerResourceSource.Loot)
			s_loot_current_level[type] = get_num_loot_acquired_current_level(type) + delta;
	}
	static void on_level_setup_start_listener()
	{
		s_loot_current_level.Clear();
	}
	static void on_level_quiting_listener(LevelQuitSource source)
	{
		// Quits for any other reason leave the completion count unchanged.
		if (source != LevelQuitSource.LevelComplete)
			return;

		// Read at quit time, so CurrentLevelDefinition must still hold the finished level when the
		// event fires.
		LevelDefinition level = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;
		if (level != null)
			SaveSystem.set_int(COMPLETED_SAVE_KEY + level.UniqueID, get_times_completed(level) + 1);
	}
	#endregion
}

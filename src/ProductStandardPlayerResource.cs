/*
 * Shop product that trades a price in one player resource for an amount of another, its price
 * taken at setup from A/B-tested tables keyed by resource type and variant. Lives products are
 * special: their amount becomes the lives maximum, and with prorated pricing on, the price is
 * rescaled to the lives missing and recomputed whenever resources load or lives change.
 */
using UnityEngine;

public class ProductStandardPlayerResource : ProductStandard
{
	/// <summary>
	/// Values double as 1-based indexes into the price tables; Invalid matches none.
	/// </summary>
	public enum Variant
	{
		Invalid = -1,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5
	}

	#region Vars
	[SerializeField]
	private PlayerResourceChangeData m_amount;
	[SerializeField]
	private Variant m_variant = Variant.Invalid;
	#endregion

	#region Properties
	public Variant ProductVariant
	{
		get { return m_variant; }
	}
	public PlayerResourceChangeData Amount
	{
		get { return m_amount; }
	}
	#endregion

	public override void finalize_purchase()
	{
		// If removing the price fails, the purchase stops before the amount is added or
		// base.finalize_purchase runs.
		PlayerResourceSource shop_source = get_shop_source(Price);
		if (!PlayerResourceManager.Instance.remove_amount(Price, shop_source))
		{
			return;
		}

		PlayerResourceManager.Instance.add_amount(Amount, shop_source);
		
		base.finalize_purchase();
	}

	#region Virtual Functions
	public override void on_setup()
	{
		base.on_setup();

		ABVariable<int>[] price_data = null;
		switch (m_amount.PlayerResourceType)
		{
			case PlayerResourceType.Lives:
				price_data = ABVariables.PLAYER_RESOURCE_PRICES_LIVES;
				// A lives product's amount is replaced by the lives maximum, overriding the
				// serialized value.
				m_amount = new PlayerResourceChangeData(PlayerResourceType.Lives, ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value);
				
				if (ABVariables.PLAYER_RESOURCE_LIVES_PRORATED_PRICE.Value)
				{
					// Removed before adding so a repeated setup leaves a single subscription.
					PlayerResourceManager.on_player_resources_loaded_event -= on_player_resources_loaded_listener;
					PlayerResourceManager.on_player_resources_loaded_event += on_player_resources_loaded_listener;
					PlayerResource.on_lives_changed_event -= on_lives_changed_listener;
					PlayerResource.on_lives_changed_event += on_lives_changed_listener;
				}
				break;
			case PlayerResourceType.LevelBalls:
				price_data = ABVariables.PLAYER_RESOURCE_PRICES_LEVEL_BALL;
				break;
			case PlayerResourceType.PowerUpExplosiveBarrel:
				price_data = ABVariables.POWER_UP_PRICES_EXPLOSIVE_BARREL;
				break;
			case PlayerResourceType.PowerUpFireball:
				price_data = ABVariables.POWER_UP_PRICES_FIREBALL;
				break;
			case PlayerResourceType.PowerUpLightningBall:
				price_data = ABVariables.POWER_UP_PRICES_LIGHTNING_BALL;
				break;
			case PlayerResourceType.PowerUpMagnetPaddle:
				price_data = ABVariables.POWER_UP_PRICES_MAGNET_PADDLE;
				break;
			case PlayerResourceType.PowerUpMeteorStorm:
				price_data = ABVariables.POWER_UP_PRICES_METEOR_STORM;
				break;
			case PlayerResourceType.PowerUpLevelBalls:
				price_data = ABVariables.POWER_UP_PRICES_LEVEL_BALLS;
				break;
		}

		if (price_data != null)
		{
			// A variant outside the price table, Invalid included, keeps its serialized price.
			if ((int)m_variant < 1 || (int)m_variant - 1 >= price_data.Length)
			{
				return;
			}
			// Variant N reads entry N-1, e.g. Variant.Three uses price_data[2].
			adjust_price(price_data[(int)m_variant - 1].Value);
		}
	}
	#endregion

	#region Helpers
	private void adjust_price(int price)
	{
		// Prorated lives price scales by the share of lives missing, rounded up: base 10, max 3,
		// current 1 gives ceil(10 * 2 / 3) = 7; full lives cost 0.
		if (m_amount.PlayerResourceType == PlayerResourceType.Lives && ABVariables.PLAYER_RESOURCE_LIVES_PRORATED_PRICE.Value)
		{
			float lives = PlayerResourceManager.Instance.get_amount(PlayerResourceType.Lives);
			float max_lives = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
			price = Mathf.CeilToInt(price * (max_lives - lives) / max_lives);
		}

		// Only the amount changes; the price keeps its serialized resource type.
		m_price = new PlayerResourceChangeData(m_price.PlayerResourceType, price);
	}
	#endregion

	#region Event Listeners
	private void on_player_resources_loaded_listener()
	{
		if (m_amount.PlayerResourceType == PlayerResourceType.Lives)
		{
			// Both listeners reprice from table entry 0, whatever this product's variant.
			adjust_price(ABVariables.PLAYER_RESOURCE_PRICES_LIVES[0].Value);
		}
	}
	private void on_lives_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		adjust_price(ABVariables.PLAYER_RESOURCE_PRICES_LIVES[0].Value);
	}
	#endregion

	#region Unity Methods
	void OnDestroy()
	{
		// Removing a handler that setup never added does nothing, so non-lives products pass
		// through here too.
		PlayerResourceManager.on_player_resources_loaded_event -= on_player_resources_loaded_listener;
		PlayerResource.on_lives_changed_event -= on_lives_changed_listener;
	}
	#endregion
}

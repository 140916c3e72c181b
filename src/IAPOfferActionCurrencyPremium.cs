using UnityEngine;

/// <summary>
/// IAP Offer that gives premium currency when purchased.
/// </summary>
[IAPOfferActionName("CurrencyPremium")]
public class IAPOfferActionCurrencyPremium : IAPOfferActionConsumable
{
	[SerializeField]
	private int 	m_amount;
	
	/// <summary>
	/// Initializes amount of premium currency
	/// </summary>
	public override bool initialize(string val)
	{
		int amount = 0;
		// Rejects text that is not a number as well as zero and negative amounts, leaving the
		// previous amount unchanged.
		if (!int.TryParse(val, out amount) || amount <= 0)
		{
			Debug.LogWarning(name + " was given an invalid value: " + val);
			return false;
		}

		m_amount = amount;
		return true;
	}

	/// <summary>
	/// Give player some premium currency
	/// </summary>
	public override void unlock_from_purchase()
	{
		// Guards against an amount that was never set or that initialize rejected, so no zero or
		// negative grant is made.
		if ( m_amount <= 0 )
		{
			return;
		}

        // Tagged with the IAP source so resource-change metrics credit the purchase.
        PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyPremium,
                                                  m_amount,
                                                  PlayerResourceSource.IAP);
	}
	
	/// <summary>
	/// Get the amount of premium currency
	/// </summary>
	public override int get_num_consumables()
	{
		return m_amount;
	}
}

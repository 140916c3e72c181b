/*
 * Describes resources given along with a purchase. appraise prices them in real money through the
 * premium-currency rate, activate grants them, and PowerUps filters out the power-up entries.
 */
using System;
using UnityEngine;

public class GiftWithPurchase : MonoBehaviour
{
	[SerializeField]
	private PlayerResourceChangeData[] m_resources;

	public PlayerResourceChangeData[] PowerUps
	{
		get
		{
			// Types above PowerUpInvalid count as power-ups.
			return Array.FindAll(m_resources, x => x.PlayerResourceType > PlayerResourceType.PowerUpInvalid);
		}
	}

	public float appraise()
	{
		// Premium currency is valued at the rate directly, e.g. 100 units at 0.01 gives 1.0.
		// Power-ups use their first product's premium price times the same rate. Any other type
		// adds nothing.
		float total_value = 0f;
		float price_per_currency_premium = MonoBehaviourSingleton<ProductManager>.Instance.calculate_price_per_currency_premium();
		foreach (PlayerResourceChangeData resource in m_resources)
		{
			if (resource.PlayerResourceType == PlayerResourceType.CurrencyPremium)
			{
				total_value += resource.ChangeAmount * price_per_currency_premium;
			}
			else if (resource.PlayerResourceType > PlayerResourceType.PowerUpInvalid)
			{
				PowerUpBase power_up = MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(resource.PlayerResourceType);
				// Index 0 requires each power-up to have at least one product.
				total_value += MonoBehaviourSingleton<ProductManager>.Instance.get_products(power_up)[0].Price.ChangeAmount * price_per_currency_premium;
			}
		}
		return total_value;
	}

	public void activate()
	{
		foreach (PlayerResourceChangeData resource in m_resources)
		{
			// Every entry is granted with source IAP.
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource, PlayerResourceSource.IAP);
		}
	}
}

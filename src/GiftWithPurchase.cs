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
			// Types numbered above 100 count as power-ups.
			return Array.FindAll(m_resources, (PlayerResourceChangeData x) => (int)x.PlayerResourceType > 100);
		}
	}

	/// <summary>
	/// Values the gift in real money. Premium currency uses the price per unit; a power-up uses the
	/// premium price of its first product. Other types add nothing. Example: 50 premium at 0.02
	/// each gives 1.0.
	/// </summary>
	public float appraise()
	{
		float num = 0f;
		float num2 = MonoBehaviourSingleton<ProductManager>.Instance.calculate_price_per_currency_premium();
		PlayerResourceChangeData[] array = m_resources;
		foreach (PlayerResourceChangeData playerResourceChangeData in array)
		{
			if (playerResourceChangeData.PlayerResourceType == PlayerResourceType.CurrencyPremium)
			{
				num += (float)playerResourceChangeData.ChangeAmount * num2;
			}
			else if ((int)playerResourceChangeData.PlayerResourceType > 100)
			{
				PowerUpBase powerUpBase = MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(playerResourceChangeData.PlayerResourceType);
				// Needs at least one product for the power-up, or indexing fails.
				num += (float)MonoBehaviourSingleton<ProductManager>.Instance.get_products(powerUpBase)[0].Price.ChangeAmount * num2;
			}
		}
		return num;
	}

	public void activate()
	{
		PlayerResourceChangeData[] array = m_resources;
		foreach (PlayerResourceChangeData playerResourceChangeData in array)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(playerResourceChangeData, PlayerResourceSource.IAP);
		}
	}
}

using UnityEngine;

/// <summary>
/// Store entry for a product paid with a player resource, such as lives bought with premium
/// currency. Without enough of the price the premium currency store opens instead.
/// </summary>
public class WidgetProductPlayerResource : WidgetProductBase
{
	#region Public Methods
	public override void on_purchase_click()
	{
		ProductStandard product = Data as ProductStandard;
		if (product == null)
		{
			return;
		}

		if (!can_afford(product.Price))
		{
			return;
		}

		confirm_purchase(product.Price);
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Runs on confirmation; the amount is checked again as it may have changed meanwhile.
	/// </summary>
	protected override void purchase()
	{
		ProductStandardPlayerResource product = Data as ProductStandardPlayerResource;
		if (product == null || !can_afford(product.Price))
		{
			return;
		}

		base.purchase();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPurchaseSuccessful>().show(product);
	}
	#endregion

	#region Private Methods
	bool can_afford(PlayerResourceChangeData price)
	{
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(price.PlayerResourceType, price.ChangeAmount))
		{
			return true;
		}

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();
		return false;
	}
	#endregion
}

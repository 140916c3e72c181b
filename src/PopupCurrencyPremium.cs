/*
 * Premium-currency store popup. It takes its product list from ProductManager's premium-currency
 * IAP products and fills the starter-pack widget with the PackOne product when shown.
 */
using UnityEngine;

/*============================================================================*/
/* PopupCurrencyPremium                                                       */
/*============================================================================*/

public class PopupCurrencyPremium : PopupProducts
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/
	
	[SerializeField] private WidgetProductIAP m_starter_pack;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	protected override void on_show_start()
	{
		base.on_show_start();

		NGUITools.SetActive(m_starter_pack, !MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedStarterPack);
		// The widget receives the PackOne product every time the popup shows.
		m_starter_pack.populate(MonoBehaviourSingleton<ProductManager>.Instance.get_product(ProductIAPCurrencyPremium.Variant.PackOne));

		NGUITools.SetActive(m_starter_pack, false);
	}

	protected override void fetch_products()
	{
		// Replaces m_products with the premium-currency IAP list held by ProductManager.
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremium;
	}
}

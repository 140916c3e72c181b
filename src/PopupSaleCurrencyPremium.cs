/*
 * Shows premium currency sale products with a countdown. show_if_pending displays the popup once
 * Pending is set and no popup, screen or tutorial is active, then clears Pending. Each show fills
 * the sorted IAP widgets from the on-sale list and starts the timer, which reads the sale's
 * remaining seconds.
 */
using UnityEngine;

public class PopupSaleCurrencyPremium : PopupBase
{
	//Members
	private WidgetProductIAP[]					m_widgets_iap					= null;

	//Preperties
	public static bool			Pending						{ get; set; }

	//Static Functions
	public static bool show_if_pending()
	{
		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSaleCurrencyPremium>().show();
		Pending						= false;
		return true;
	}

	//Event Handlers
	protected override void on_show_start()
	{
		base.on_show_start();

		if (m_widgets_iap == null)
			m_widgets_iap			= SortingHelper.get_sorted_component_list<WidgetProductIAP>(this, false);

		ProductIAPCurrencyPremium[]		products		= MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremiumOnSale;
		// With no premium purchases yet, the widgets start at the list's first entry; after any
		// premium purchase they take the last entries, e.g. 6 products and 3 widgets start at
		// index 3.
		int								index			= MonoBehaviourSingleton<ProductManager>.Instance.num_purchases<ProductIAPCurrencyPremium>() == 0 ? 0 : products.Length - m_widgets_iap.Length;

		foreach (WidgetProductIAP widget_iap in m_widgets_iap)
			widget_iap.populate(products[index++]);

		StartCoroutine(timer_coroutine());
	}

	protected override void fetch_seconds()
	{
		m_seconds									= SaleCurrencyPremiumBase.TimeRemainingSeconds;
	}
}

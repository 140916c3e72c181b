/*
 * Base for product-list popups: Awake gathers the product widgets once in sorted order. Each show
 * asks the subclass to fill m_products, then populates widget i with product i.
 */
using UnityEngine;

public abstract class PopupProducts : PopupBase
{
	protected ProductBase[]			m_products;
	private WidgetProductBase[]		m_widgets_product;

	//Abstract Functions
	protected abstract void fetch_products();

	//Public Functions
	protected override void on_show_start()
	{
		base.on_show_start();

		fetch_products();

		// Widgets without a matching product are hidden, e.g. three widgets and two products hide
		// the third.
		for (int i = 0; i < m_widgets_product.Length; ++i)
			if (GameHelper.is_index_valid<ProductBase>(m_products, i))
				m_widgets_product[i].populate(m_products[i]);
			else
				NGUITools.SetActive(m_widgets_product[i], false);
	}

	protected override void Awake()
	{
		base.Awake();
		m_widgets_product						= SortingHelper.get_sorted_component_list<WidgetProductBase>(this, false);
	}
}

/*
 * Base for a shop product row in a scrollable list. populate casts the data to ProductBase and
 * hides the row when the cast fails. It then attaches the icon, finds the parent UIBase, and sets
 * the titles and badges before calling refresh, which by default writes the price. Subclasses
 * implement on_purchase_click. confirm_purchase shows a confirmation popup whose callback runs
 * purchase, which finalizes the product.
 */
using UnityEngine;
	
public abstract class WidgetProductBase : WidgetScrollable
{
	#region Private Serialized Variables

	[SerializeField] protected GameObject m_display_best_deal = null;
	[SerializeField] protected GameObject m_display_most_popular = null;
	[SerializeField] protected GameObject m_display_sale = null;
	
	[SerializeField] protected Transform m_widget_attach = null;

	[SerializeField] protected UILabel m_label_title = null;
	[SerializeField] protected UILabel m_label_price = null;
	[SerializeField] protected UILabel m_label_amount = null;
	
	[SerializeField] protected UIButton m_button_purchase = null;

	#endregion

	#region Protected Non-Serialized Variables
	
	/// <summary>
	/// Found during populate; subclasses use it to lock input and to dismiss the parent UI.
	/// </summary>
	protected UIBase m_parent_ui = null;
	
	#endregion

	#region Private Non-Serialized Variables
	
	private ProductBase m_data = null;
	
	#endregion

	#region Abstract Methods
	
	public abstract void on_purchase_click();
	
	#endregion

	#region Properties

	public override ISortable Data
	{
		get { return m_data; }
	}

	public Transform TransformPurchase
	{
		get { return m_button_purchase.transform; }
	}

	#endregion
	
	#region Main Methods
	
	public override void populate(object data)
	{
		m_data = data as ProductBase;

		if (m_data == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		NGUITools.SetActive(gameObject, true);

		UIHelper.attach_widget(m_data.WidgetID, m_widget_attach);
		
		// This is the nearest UIBase above this row.
		m_parent_ui = NGUITools.FindInParents<UIBase>(gameObject);
		
		if (m_label_title != null)
		{
			// Every label under the title, including the title itself and inactive copies, gets
			// the same text.
			UILabel[] titles = m_label_title.GetComponentsInChildren<UILabel>(true);
			foreach (UILabel title_item in titles)
			{
				title_item.text = m_data.DisplayName;
			}
		}
		
		NGUITools.SetActive(m_display_best_deal, m_data.BestDeal);
		NGUITools.SetActive(m_display_most_popular, m_data.MostPopular);
		
		refresh();
	}
	
	public override void refresh()
	{
		set_price_text();
	}

	protected virtual void purchase()
	{
		m_data.finalize_purchase();
	}

	protected virtual void confirm_purchase(PlayerResourceChangeData price)
	{
		string message = string.Format("Purchase {0} for {1}?", m_data.DisplayName, StringDefinitions.build_string(price));
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupConfirmation>().show("Purchase", message, purchase);
	}

	protected virtual void set_price_text()
	{
		// Only ProductStandard carries a price here; other products leave the price label as it
		// is.
		ProductStandard product = m_data as ProductStandard;
		
		if (product == null)
		{
			return;
		}
		
		m_label_price.text = product.Price.ChangeAmount.ToString("N0");
	}
	
	#endregion
}

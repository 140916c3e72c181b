/*
 * A shop row for an in-app purchase. refresh hides the row when the data is not a ProductIAP;
 * otherwise it writes the amount and sale badge, then the base refresh calls the overridden
 * set_price_text. on_purchase_click checks connectivity and overflow, subscribes to IAPHelper
 * events and calls the inherited purchase. The listeners toggle the parent UI's input and show
 * result popups. Awake delays the price text until the plugin reports it is initialized.
 */
using UnityEngine;

public class WidgetProductIAP : WidgetProductBase
{
	#region Private Serialized Variables

	[SerializeField] private UILabel m_label_appraisal = null;
	
	#endregion
	
	#region Properties
	
	public ProductIAP Product
	{
		get { return Data as ProductIAP; }
	}
	
	#endregion
	
	#region Main Methods
	
	public override void refresh()
	{
		if (Product == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		if (m_label_amount != null)
		{
			m_label_amount.text = Product.Amount.ToString("N0");
		}
		
		if (m_display_sale != null)
		{
			NGUITools.SetActive(m_display_sale, Product.IsOnSale);
			UILabel[] sales = m_display_sale.GetComponentsInChildren<UILabel>();
			string sale_string = StringDefinitions.build_percent_free(Product.get_percent_free());
			foreach (UILabel label in sales)
			{
				label.text = sale_string;
			}
		}
		
		base.refresh();
	}

	public override void on_purchase_click()
	{
		if (!NetworkStateManager.isConnected)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
			return;
		}
		
		// Blocks a purchase that would push the total past int.MaxValue; subtracting on the right
		// keeps the check from overflowing. Example: owning 2,147,483,000 with a product of 1000
		// gives a limit of 2,147,482,647, so the purchase is refused.
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(Product.PlayerResourceType) > (int.MaxValue - Product.Amount))
		{
			string message = string.Format("You've maxed your resource!\n\n{0}", StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[PlayerResourceType.CurrencyPremium]);
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", message);
			return;
		}
		
		// Listeners are attached before purchase so that events raised during the purchase are
		// caught.
		add_listeners();
		purchase();
	}
	
	protected override void set_price_text()
	{
		if (Product == null)
		{
			return;
		}
		
		if (m_label_price != null)
		{
			// The editor shows a fixed placeholder instead of the product's display price.
			m_label_price.text = Application.isEditor ? "$00.00" : Product.DisplayPrice;
		}
		
		if (m_label_appraisal == null)
		{
			return;
		}

		// We need to re-combine the appraisal with the currency string (price string)
		// This is because GooglePlay sometimes doesn't include the currency in the appraisal, but iOS does :(
		int index = Mathf.Max(0, m_label_price.text.IndexOfAny("0123456789".ToCharArray()));
		string money_format = m_label_price.text.Substring(0, index);
		m_label_appraisal.text = money_format + Mathf.Ceil(Product.Appraisal).ToString("0.00");
	}
	
	private void add_listeners()
	{
		// Removing first keeps repeated calls from stacking duplicate handlers.
		remove_listeners();
		
		IAPHelper.on_purchase_failed_event += on_purchase_failed_listener;
		IAPHelper.on_purchase_initiated_event += on_purchase_initiated_listener;
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
	}
	
	private void remove_listeners()
	{
		IAPHelper.on_purchase_failed_event -= on_purchase_failed_listener;
		IAPHelper.on_purchase_initiated_event -= on_purchase_initiated_listener;
		IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
	}

	#endregion
	
	#region Listener
	
	private void on_purchase_failed_listener(string sku)
	{
		remove_listeners();
		m_parent_ui.enable_input(this);
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPurchaseFailed>().show();
	}

	private void on_purchase_initiated_listener(string sku)
	{
		// Input stays blocked until a failure or success listener re-enables it.
		add_listeners();
		m_parent_ui.disable_input(this);
	}

	private void on_purchase_successful_listener(IAPOffer offer)
	{
		remove_listeners();
		m_parent_ui.enable_input(this);
		m_parent_ui.dismiss();
		
		// The as cast yields null for IAP products of other types.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPurchaseSuccessful>().show(Product as ProductIAPCurrencyPremium);	
	}
	
	private void on_initialized_listener()
	{
		// A one-shot handler that unsubscribes itself before setting the price.
		IAPHelper.on_initialized_event -= on_initialized_listener;
		
		set_price_text();
	}
	
	#endregion
	
	#region Monobehaviour Methods

	private void Awake()
	{
		if (!IAPHelper.PluginInitialized)
		{
			IAPHelper.on_initialized_event += on_initialized_listener;
		}
	}

	#endregion
}

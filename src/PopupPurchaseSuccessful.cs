/*
 * Confirms a purchase of either an in-app premium currency product or a standard resource product.
 * Each show overload records the product, amount and resource type, populates its own widget and
 * passes null to the other, then shows. on_show_start plays resource flyoffs from the recorded
 * fields.
 */
using UnityEngine;

public class PopupPurchaseSuccessful : PopupBase
{
	//Members
	[SerializeField]		private WidgetProductIAP				m_widget_product_iap			= null;
	[SerializeField]		private WidgetProductPlayerResource		m_widget_product_player_resource= null;
	[SerializeField]		private Transform						m_flyoff_origin					= null;
	private ProductIAPCurrencyPremium						m_product_iap					= null;
	private ProductStandardPlayerResource					m_product_player_resource		= null;
	private int												m_amount						= 0;
	private PlayerResourceType								m_player_resource_type			= PlayerResourceType.Invalid;

	//Public Functions
	public void show(ProductIAPCurrencyPremium product)
	{
		m_product_iap						= product;
		m_product_player_resource			= null;
		m_amount							= m_product_iap.Amount;
		m_player_resource_type				= PlayerResourceType.CurrencyPremium;

		m_widget_product_iap.populate(m_product_iap);
		m_widget_product_player_resource.populate(null);

		show();
	}

	public void show(ProductStandardPlayerResource product)
	{
		m_product_iap						= null;
		m_product_player_resource			= product;
		m_amount							= product.Amount.ChangeAmount;
		m_player_resource_type				= product.Amount.PlayerResourceType;

		m_widget_product_player_resource.populate(m_product_player_resource);
		m_widget_product_iap.populate(null);

		show();
	}

	//Event Handlers
	protected override void on_show_start()
	{
		base.on_show_start();

		// Invalid is the initial type, so no flyoffs play unless one of the show overloads ran
		// first.
		if (m_player_resource_type == PlayerResourceType.Invalid)
			return;

		disable_input(this);
		// Flyoffs start after the show tweens' duration, and input is re-enabled using the
		// returned flyoff duration.
		float	flyoff_duration		= MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, m_player_resource_type, m_amount, UIHelper.get_tween_duration(m_show_tweens), m_flyoff_origin);
		enable_input(this, flyoff_duration);
	}
}

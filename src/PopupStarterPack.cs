/*
 * Starter pack offer popup with a countdown. show_if_pending needs a set login date and a
 * connection, and drops Pending once the pack is inactive. It then shows the popup only when no
 * popup or tutorial is active and no resource is maxed, raising an event afterward. on_show_start
 * loads the PackOne premium pack and dismisses at once when none exists.
 */
using System;
using UnityEngine;

public class PopupStarterPack : PopupBase
{
	//Members
	[SerializeField]	private WidgetProductIAP		m_widget_iap		= null;
	[SerializeField]	private UILabel					m_label_power_ups	= null;
	[SerializeField]	private GameObject				m_speech_bubble		= null;

	//Static Events
	public static Action	on_popup_starter_pack_shown_from_pending_event = null;

	//Properties
	public static bool		Pending		{ get; set; }

	//Static Functions
	public static bool show_if_pending()
	{
		if (!Main.IsLoginDateSet || !NetworkStateManager.isConnected)
			return false;

		// An inactive pack cancels the pending request for good instead of deferring it.
		if (!StarterPack.Instance.is_active())
			Pending						= false;

		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_any_amount_maxed())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupStarterPack>().show();
		Pending						= false;

		if (on_popup_starter_pack_shown_from_pending_event != null)
			on_popup_starter_pack_shown_from_pending_event();
		
		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// The bubble needs the IAP plugin; on_initialized_listener shows it later and unsubscribes
		// itself, so it runs once.
		NGUITools.SetActive(m_speech_bubble, IAPHelper.PluginInitialized);
		m_widget_iap.populate(Array.Find(MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremiumPack, x => x.ProductVariant == ProductIAPCurrencyPremium.Variant.PackOne));

		if (m_widget_iap.Product == null)
		{
			dismiss();
			return;
		}

		GiftWithPurchase	gift				= null;
		if (m_widget_iap.Product.Gifts.Length > 0)
			gift							= m_widget_iap.Product.Gifts[0];
		// E.g. a first gift with 3 power-ups gives "3 Power Ups"; with no gifts the label is
		// empty.
		m_label_power_ups.text				= gift != null ? string.Format("{0} Power Ups", gift.PowerUps.Length.ToString("N0")) : string.Empty;

		StartCoroutine(timer_coroutine());
	}

	protected override void fetch_seconds()
	{
		// Remaining TimeSpan converted to float seconds for the base timer.
		m_seconds								= (float) StarterPack.Instance.TimeRemaining.TotalSeconds;
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();

		IAPHelper.on_initialized_event			+= on_initialized_listener;
		Main.on_login_event								+= on_login_listener;
	}

	//Event Handlers
	private void on_initialized_listener()
	{
		IAPHelper.on_initialized_event			-= on_initialized_listener;
		NGUITools.SetActive(m_speech_bubble, true);
	}
}

/*
 * Shows the premium currency toast when a purchase starts, when loot includes premium currency,
 * and when product or purchase-success popups open. It is dismissed when the premium currency
 * popup opens. The popup handlers do nothing while any screen is active, and none of the handlers
 * are subscribed until setup_listeners is called.
 */
using UnityEngine;

public class ToastCurrencyPremium : ToastBase
{
	//--------------------------------------------------
	public void show(float wait_duration = -1.0f)
	{
		StopAllCoroutines();

		// A duration of zero or less falls back to the serialized default.
		m_remaining_wait = (wait_duration > 0.0f) ? wait_duration : m_wait_duration;
		
		play_tweens();
	}

	//--------------------------------------------------
	public override void setup_listeners()
	{
		base.setup_listeners();
		
		IAPHelper.on_purchase_initiated_event			+= on_purchase_initiated_listener;
		LootBase.on_loot_acquired_event					+= on_loot_acquired_listener;
		PopupBase.on_popup_show_event					+= on_popup_show_listener;
		PopupBase.on_popup_dismiss_event				+= on_popup_dismiss_listener;
	}

	//--------------------------------------------------
	protected override void on_show_tweens_finished()
	{
		base.on_show_tweens_finished();
		
		StartCoroutine(waiting_coroutine());
	}

	//--------------------------------------------------
	private void on_purchase_initiated_listener(string sku)
	{
		show();
	}

	//--------------------------------------------------
	private void on_popup_show_listener(PopupBase popup)
	{
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
		{
			return;
		}
		
		if (popup is PopupCurrencyPremium)
		{
			dismiss();
		}
		else if (popup is PopupProducts || popup is PopupPurchaseSuccessful)
		{
			// float.MaxValue keeps the toast up until dismissal or until m_remaining_wait is
			// overwritten.
			show(float.MaxValue);
		}
	}

	//--------------------------------------------------
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
		{
			return;
		}

		if (popup is PopupProducts)
		{
			// Cuts a running countdown to about one more second once the products popup closes.
			m_remaining_wait = 1.0f;
		}
	}

	//--------------------------------------------------
	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		int num_currency_premium = 0;
		
		loot_event_data.PlayerResources.ForEach(delegate(PlayerResourceChangeData x) 
		{
			// Sums the net premium change, so entries of +5 and +10 give 15; a net of zero shows
			// nothing.
			num_currency_premium += (x.PlayerResourceType == PlayerResourceType.CurrencyPremium) ? x.ChangeAmount : 0;
		});
		
		if (num_currency_premium == 0)
		{
			return;
		}
		
		MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyPremium>(num_currency_premium, 0.0f, loot_event_data.ScreenPosition);
		
		show();
	}
}

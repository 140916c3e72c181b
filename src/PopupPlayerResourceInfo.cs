/*
 * Confirmation popup describing one player resource, optionally as a "not enough" warning. Calling
 * show(type, not_enough) stores both values, builds the title and message, and shows the
 * premium-currency display only for that type. Confirming first closes all popups. It then takes
 * the free path when the pressed button is in m_buttons_free, and otherwise the shop callback.
 * Declining raises an event carrying the stored type and flag.
 */
using UnityEngine;

public class PopupPlayerResourceInfo : PopupConfirmation
{
	public static event System.Action<PlayerResourceType, bool> on_popup_player_resource_info_confirmation_declined_event;

	[SerializeField] private GameObject 	m_display_currency_premium 	= null;
	[SerializeField] private UIButton[] 	m_buttons_free				= null;
	
	private PlayerResourceType m_resource_type 	= PlayerResourceType.Invalid;
	private bool 			   m_not_enough 	= false;

	//----------------------------------------------------------------------
	public override void on_decline_click()
	{
		base.on_decline_click();

		if(null != on_popup_player_resource_info_confirmation_declined_event)
		{
			// Listeners receive the resource type and flag stored by the most recent show call.
			on_popup_player_resource_info_confirmation_declined_event(m_resource_type, m_not_enough);
		}
	}

	public void show(PlayerResourceType resource_type, bool not_enough = false)
	{
		m_resource_type = resource_type;
		m_not_enough = not_enough;
		
		if(m_not_enough)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ButtonUnavailable);
		}
		
		string message = build_message();
		string title = build_title();

		NGUITools.SetActive(m_display_currency_premium, (m_resource_type == PlayerResourceType.CurrencyPremium));
		
		// The fields must be set before the base show, because build_title and build_message read
		// them.
		show(title, message);
	}
	
	public override void on_confirm_click()
	{
		base.on_confirm_click();
		// UIButton.current is the clicked button; Find returns null when it is not one of the free
		// buttons.
		if(System.Array.Find(m_buttons_free, (x) => {return x == UIButton.current;}) != null)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all(on_dismiss_all_popups_complete_free);
		}
		else
		{
			MonoBehaviourSingleton<PopupManager>.Instance.dismiss_all(on_dismiss_all_popups_complete_shop);
		}
	}

	//----------------------------------------------------------------------
	private string build_title()
	{
		// The count int.MaxValue selects the plural name, which becomes "Not Enough ...!" when the
		// warning flag is set.
		string plural_name = StringDefinitions.build_plurality(m_resource_type, int.MaxValue);
		return m_not_enough ? string.Format("Not Enough {0}!", plural_name) : plural_name;
	}
	
	private string build_message()
	{
		switch(m_resource_type)
		{
		case PlayerResourceType.CurrencyPremium: return m_not_enough ? "You don't have enough Crystals!\n\nBuy some more!" : StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[m_resource_type];
		}
		
		// Only premium currency has a message; every other type gets an empty string.
		return string.Empty;
	}

	//----------------------------------------------------------------------
	private void on_dismiss_all_popups_complete_free()
	{
		if(m_resource_type == PlayerResourceType.CurrencyPremium)
		{
			// The free path shows the watch-videos popup for premium currency, redirects to Tapjoy
			// for lives, and does nothing for other types.
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupWatchVideos>().show();
		}
		else if(m_resource_type == PlayerResourceType.Lives)
		{
			// This popup is passed as the requester, so the redirect result goes to its
			// on_web_redirect_complete.
			MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreePlayerResourceLives);
		}
	}

	private void on_dismiss_all_popups_complete_shop()
	{
	}
}

/*
 * Shows an offer popup after a resource video, in a success form or a cancelled form, driven by an
 * Options value. Callers either call show directly or set PendingOptions. Setting PendingOptions
 * stores the offer statically and asks PopupManager to show pending popups, and show_if_pending
 * consumes it once no popup or tutorial is active. On dismiss, a checked toggle saves a
 * per-resource flag that is_cancelled_suppressed reads.
 */
using UnityEngine;

public class PopupPlayerResourceOffer : PopupConfirmation
{
	public struct Options
	{
		public PlayerResourceType	ResourceType;
		public int					Amount;
		public bool					Success;
	}

	//Members
	[SerializeField]		private WidgetIcon2D		m_widget_icon			=null;
	[SerializeField]		private GameObject[]		m_display_currency_premium	= null;
	[SerializeField]		private GameObject			m_display_cancelled		= null;
	[SerializeField]		private GameObject			m_display_success		= null;
	[SerializeField]		private Transform			m_flyoff_origin			= null;
	[SerializeField]		private UILabel				m_label_earned			= null;
	[SerializeField]		private UIToggle			m_toggle				= null;
	private	Options					m_options				= new Options();

	//Static Variables
	private const	string							SUPPRESS_CANCELLED_SAVE_KEY	= "PopupPlayerResourceOffer::SuppressCancelled";
	/// <summary>
	/// Offer waiting to be shown; a value equal to new Options(), with the zero enum value, zero
	/// Amount and false Success, means nothing is pending.
	/// </summary>
	private static	Options							s_pending_options			= new Options();

	//Properties
	public static Options PendingOptions { set { s_pending_options = value; if (!s_pending_options.Equals(new Options())) MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups(); } }

	//Static Functions
	public static bool is_cancelled_suppressed(PlayerResourceType resource_type)
	{
		// Key is the constant plus the enum name, e.g.
		// PopupPlayerResourceOffer::SuppressCancelledCurrencyPremium, the same key
		// on_dismiss_start writes.
		return SaveSystem.get_bool(SUPPRESS_CANCELLED_SAVE_KEY + resource_type.ToString());
	}

	public static bool show_if_pending()
	{
		// Returns early without consuming the offer, so a later call can still show it.
		if (s_pending_options.Equals(new Options()) || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		PopupPlayerResourceOffer	popup = MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPlayerResourceOffer>();
		if (popup != null)
			popup.show(new Options() { ResourceType = s_pending_options.ResourceType, Amount = s_pending_options.Amount, Success = s_pending_options.Success });
		// The pending offer is cleared and true returned even when no popup instance was found.
		s_pending_options = new Options();
		return true;
	}

	//Public Functions
	public override void on_confirm_click()
	{
		base.on_confirm_click();

		if (m_options.ResourceType == PlayerResourceType.CurrencyPremium)
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupWatchVideos>().show();
	}

	public void show(Options options)
	{
		// Stored first because build_title and build_message both read m_options.
		m_options = options;
		show(build_title(), build_message());
	}

	//Event Handlers
	protected override void on_show_start()
	{
		base.on_show_start();

		NGUITools.SetActive(m_display_currency_premium, m_options.ResourceType == PlayerResourceType.CurrencyPremium);
		NGUITools.SetActive(m_display_cancelled, !m_options.Success);
		NGUITools.SetActive(m_display_success, m_options.Success);
		m_widget_icon.change_sprite(UIManager.PLAYER_RESOURCE_SPRITE_NAMES[m_options.ResourceType]);

		// Cancelled form resets the checkbox and skips the earned label and flyoffs.
		if (!m_options.Success)
		{
			m_toggle.value = false;
			return;
		}

		if (m_options.Amount > 0)
		{
			// Amount 1 uses "You earned a {0}!", 2 or more uses "You earned {0}!", and zero or
			// less leaves the label empty.
			string	earned_great_offer_message = (m_options.Amount > 1) ? "You earned {0}!" : "You earned a {0}!";
			m_label_earned.text		= string.Format(earned_great_offer_message, StringDefinitions.build_string(m_options.ResourceType, m_options.Amount));
		}
		else
			m_label_earned.text		= string.Empty;

		// Input stays off while flyoffs play; their returned duration is handed to enable_input.
		disable_input(this);
		float	flyoff_duration		= MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, m_options.ResourceType, m_options.Amount, 0.0f, m_flyoff_origin);
		enable_input(this, flyoff_duration);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Only a checked toggle is written, so this only ever saves true.
		if (m_toggle.value)
			SaveSystem.set_bool(SUPPRESS_CANCELLED_SAVE_KEY + m_options.ResourceType, m_toggle.value);
	}

	//Private Functions
	private string build_title()
	{
		return string.Format("Want more {0}?", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[m_options.ResourceType]);
	}

	private string build_message()
	{
		if (m_options.Success)
			return string.Format("Watch more videos and earn more {0}!", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[m_options.ResourceType]);
		return string.Format("You must finish watching the video to earn {0}.", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[m_options.ResourceType]);
	}
}

/*============================================================================*/
/* PopupFacebookShare                                                         */
/*============================================================================*/

public partial class PopupFacebookShare : PopupConfirmation
{
	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	private static PopupFacebookShare.Options s_pending_options = new Options();
	
	/// <summary>
	/// The property can only be written. A non-default Options value asks PopupManager to show
	/// pending popups, while the default value simply clears what was pending.
	/// </summary>
	public static Options PendingOptions
	{
		set
		{
			s_pending_options = value;

			if(s_pending_options.Equals(new Options()) == false)
			{
				MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
			}
		}
	}
	
	public static bool show_if_pending()
	{
		// A value equal to a new Options means nothing is pending. The share also waits while any
		// popup or tutorial is active, returning false and keeping the options for a later try.
		if(s_pending_options.Equals(new Options())
			|| MonoBehaviourSingleton<PopupManager>.Instance.is_any_active()
			|| MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}
		
		// Show the popup.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookShare>().show(s_pending_options);
		
		// Clear the options.
		s_pending_options = new Options();
		// The options are reset only after a successful show, so each pending request opens the
		// popup once.
		return true;
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	public void show(PopupFacebookShare.Options options)
	{
		m_options = options;
		show("TODO", "TODO");
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	public override void on_confirm_click()
	{
		// The base first runs any stored confirm callback, possibly after dismissing; the feed
		// post is attempted after that.
		base.on_confirm_click();
		
		try_post_to_feed();
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	protected override void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
	{
		base.post_to_feed(picture_name, post_name, description, type);
	}
}

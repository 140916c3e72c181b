/// <summary>
/// Lives purchase popup. It lists lives products, offers a Facebook connect route, and closes
/// itself whenever the lives count changes while it is showing.
/// </summary>
public class PopupLives : PopupProducts
{
	public void on_facebook_click()
	{
		dismiss();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookConnecting>().show();
	}

	protected override void fetch_products()
	{
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.get_products(PlayerResourceType.Lives);
	}

	protected override void setup_listeners ()
	{
		base.setup_listeners ();
		
		PlayerResource.on_lives_changed_event += on_player_resource_lives_changed_listener;
	}

	private void on_player_resource_lives_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		if(!IsShowing)
		{
			return;
		}

		dismiss();
	}
}

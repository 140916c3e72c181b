/*
 * Product popup for one power-up. show(power_up) stores the power-up before the base show runs, so
 * fetch_products and on_show_start can read it. Products come from ProductManager for that
 * power-up, and the labels and attached widget come from its resource type and widget id. While
 * showing, any power-up amount change closes the popup.
 */
using UnityEngine;

public class PopupPowerUpProduct : PopupProducts
{
	[SerializeField]		protected	UILabel			m_label_title        = null;
	[SerializeField]		protected	UILabel			m_label_description  = null;
	[SerializeField]		protected	Transform		m_widget_attach      = null;

	protected PowerUpBase	m_power_up = null;

	//Public Functions
	public void show(PowerUpBase power_up)
	{
		m_power_up = power_up;
		show();
	}

	protected override void fetch_products()
	{
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.get_products(m_power_up);
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// Title and description are each set only when their label is assigned.
		if (m_label_title != null)
			m_label_title.text = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[m_power_up.PlayerResourceType];

		if (m_label_description != null)
			m_label_description.text = StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[m_power_up.PlayerResourceType];

		UIHelper.attach_widget(m_power_up.WidgetID, m_widget_attach);

		if (m_power_up is PowerUpLevelBalls)
		{
			UILabel[]	labels	= m_widget_attach.GetComponentsInChildren<UILabel>();
			// Ball power-ups show their ball count with group separators (1200 gives 1,200), or a
			// blank while locked.
			UIHelper.set_text(labels, m_power_up.IsUnlocked ? (m_power_up as PowerUpLevelBalls).NumBalls.ToString("N0") : " ");
		}
	}

	protected override void setup_listeners()
	{
		base.setup_listeners();
		PlayerResource.on_power_up_changed_event += on_player_resource_power_up_changed_listener;
	}

	private void on_player_resource_power_up_changed_listener(PlayerResourceType player_resource_type, int amount, int delta, PlayerResourceSource source)
	{
		if (!IsShowing)
			return;

		PowerUpBase	power_up	= MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(player_resource_type);
		// Only a gain on a power-up not already queued toggles it; the dismiss below runs for any
		// change, gain or loss.
		if ((delta > 0) && !MonoBehaviourSingleton<PowerUpManager>.Instance.is_queued(power_up))
			MonoBehaviourSingleton<PowerUpManager>.Instance.toggle_power_up(power_up);

		dismiss();
	}
}

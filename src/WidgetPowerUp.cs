/*
 * Drives one power-up button. populate binds a PowerUpBase, attaches its icon widget and calls
 * refresh, which sets the amount label and the badges. on_toggle_click toggles the power-up
 * through PowerUpManager when the player owns at least one. on_add_click opens the purchase popup
 * that matches the activation type. Listeners added in Awake and removed in OnDestroy refresh only
 * for events about this widget's own power-up.
 */
using UnityEngine;

public class WidgetPowerUp : MonoBehaviour
{
	#region Private Serialized Variables

	[SerializeField] private Transform m_widget_attach = null;

	[SerializeField] private GameObject m_display_check_mark = null;
	[SerializeField] private GameObject m_display_amount = null;
	[SerializeField] private GameObject m_display_new = null;
	[SerializeField] private GameObject m_display_unavailable = null;
	[SerializeField] private UILabel m_label_amout = null;
	[SerializeField] private UIButton m_button_add = null;
	
	#endregion

	#region Properties
	
	public PowerUpBase PowerUp { get; private set; }

	public Transform TransformIcon
	{
		get { return m_widget_attach; }
	}

	#endregion
	
	#region Main Methods

	public void populate(PowerUpBase power_up)
	{
		PowerUp = power_up;
		
		UIHelper.attach_widget(PowerUp.WidgetID, m_widget_attach);
		refresh();
	}
	
	public void on_toggle_click()
	{
		// An active power-up cannot be toggled from here.
		if (PowerUp.IsActive)
		{
			return;
		}
		
		// With none owned, a locked power-up shows its unlock level, where the zero-based index 4
		// reads "Level 5". An unlocked one returns silently, leaving the add button to offer a
		// purchase.
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PowerUp.PlayerResourceType, 1))
		{
			if (!PowerUp.IsUnlocked)
			{
				MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Unlocks at Level " + (PowerUp.RequiredProgressionIndex + 1));
			}
			return;
		}
		
		MonoBehaviourSingleton<PowerUpManager>.Instance.toggle_power_up(PowerUp);
		refresh();
	}

	public void on_add_click()
	{
		if (PowerUp.PowerUpActivationType == PowerUpActivationType.PreLevel)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPowerUpPreLevel>().show(PowerUp);
		}
		else if (PowerUp.PowerUpActivationType == PowerUpActivationType.PreLaunch)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPowerUpPreLaunch>().show(PowerUp);
		}
	}

	private void refresh()
	{
		// Skipped while hidden or before populate has bound a power-up.
		if (!gameObject.activeInHierarchy || PowerUp == null)
		{
			return;
		}

		// Activated Power-Ups
		int amount = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PowerUp.PlayerResourceType);
		m_label_amout.text = amount.ToString("N0");
		// The add button appears only when the power-up is unlocked and none are owned.
		NGUITools.SetActive(m_button_add, PowerUp.IsUnlocked && amount == 0);
		// The amount badge shows only for owned stock that is neither queued nor active; in those
		// two states the check mark below replaces it.
		NGUITools.SetActive(m_display_amount, 
							!MonoBehaviourSingleton<PowerUpManager>.Instance.is_queued(PowerUp) && 
							!PowerUp.IsActive && 
							amount > 0);

		NGUITools.SetActive(m_display_check_mark, MonoBehaviourSingleton<PowerUpManager>.Instance.is_queued(PowerUp) || PowerUp.IsActive); // Power Up is active
		// The "new" badge stays until the first one is spent.
		NGUITools.SetActive(m_display_new, Statistics.get_num_spent(PowerUp.PlayerResourceType) == 0);
		NGUITools.SetActive(m_display_unavailable, !PowerUp.IsUnlocked && amount == 0);
		
		// This must follow the line above, because it reads the unavailable badge's new state.
		NGUITools.SetActive(m_widget_attach, !m_display_unavailable.activeSelf);
		
		if (PowerUp is PowerUpLevelBalls)
		{
			UILabel[] labels = m_widget_attach.GetComponentsInChildren<UILabel>();
			// Ball power-ups label the icon with the ball count, or a blank space while locked.
			UIHelper.set_text(labels, PowerUp.IsUnlocked ? (PowerUp as PowerUpLevelBalls).NumBalls.ToString("N0") : " ");
		}
	}
	
	#endregion  
	
	#region Listener

	private void on_player_resource_power_up_changed_listener(PlayerResourceType player_resource_type, int amount, int delta, PlayerResourceSource source)
	{
		if (PowerUp != null && player_resource_type == PowerUp.PlayerResourceType)
		{
			refresh();	
		}
	}
	
	private void on_power_up_activation_complete_listener(PowerUpBase power_up)
	{
		if (power_up == PowerUp)
		{
			refresh();
		}
	}
	
	private void on_power_up_deactivated_listener(PowerUpBase power_up)
	{
		if (power_up == PowerUp)
		{
			refresh();
		}
	}
	
	private void on_power_up_toggled_listener(PowerUpBase power_up, bool active)
	{
		if (power_up == PowerUp)
		{
			refresh();
		}
	}
	
	#endregion
	
	#region Monobehaviour Methods

	private void Awake()
	{
		PlayerResource.on_power_up_changed_event += on_player_resource_power_up_changed_listener;
		
		PowerUpBase.on_power_up_activation_complete_event += on_power_up_activation_complete_listener;
		PowerUpBase.on_power_up_deactivated_event += on_power_up_deactivated_listener;
		
		PowerUpManager.on_power_up_toggled_event += on_power_up_toggled_listener;
	}

	private void OnDestroy()
	{
		PlayerResource.on_power_up_changed_event -= on_player_resource_power_up_changed_listener;
		
		PowerUpBase.on_power_up_activation_complete_event -= on_power_up_activation_complete_listener;
		PowerUpBase.on_power_up_deactivated_event -= on_power_up_deactivated_listener;
		
		PowerUpManager.on_power_up_toggled_event -= on_power_up_toggled_listener;
	}
	
	#endregion
}

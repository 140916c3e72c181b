using System;
using UnityEngine;

/// <summary>
/// A power-up under PowerUpManager. Activating spends one of its player resource; the activation
/// runs from the start event to the complete event, which a subclass may defer.
/// </summary>
public abstract class PowerUpBase : MonoBehaviour, IComparable<PowerUpBase>
{
	#region Events
	public static event Action<PowerUpBase> on_power_up_activation_start_event;
	public static event Action<PowerUpBase> on_power_up_activation_complete_event;
	public static event Action<PowerUpBase> on_power_up_deactivated_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	PowerUpActivationType m_power_up_activation_type = PowerUpActivationType.Invalid;
	[SerializeField]
	int m_required_progression_index;
	[SerializeField]
	int m_unlock_gift_amount;
	[SerializeField]
	ResourceID m_widget_id;
	#endregion

	#region Attributes
	bool m_activating;
	#endregion

	#region Properties
	public abstract PlayerResourceType PlayerResourceType { get; }
	/// <summary>
	/// True while an activation has started and not completed.
	/// </summary>
	public virtual bool IsActive { get { return m_activating; } }
	public PowerUpActivationType PowerUpActivationType { get { return m_power_up_activation_type; } }
	public int RequiredProgressionIndex { get { return m_required_progression_index; } }
	public bool IsUnlocked { get { return MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= m_required_progression_index; } }
	public int UnlockGiftAmount { get { return m_unlock_gift_amount; } }
	public ResourceID WidgetID { get { return m_widget_id; } }
	#endregion

	#region Public Interface
	/// <summary>
	/// Does nothing when none of the resource is left, so a loot power-up re-activated by its own
	/// spending stops there.
	/// </summary>
	public void activate()
	{
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType, 1, PlayerResourceSource.PowerUpActivation))
			return;

		m_activating = true;
		if (on_power_up_activation_start_event != null)
			on_power_up_activation_start_event(this);

		if (on_activate())
			on_activate_complete();
	}

	public virtual void deactivate()
	{
		m_activating = false;
		if (on_power_up_deactivated_event != null)
			on_power_up_deactivated_event(this);
	}

	/// <summary>
	/// Unlock order first, then resource type.
	/// </summary>
	public int CompareTo(PowerUpBase other)
	{
		int result = m_required_progression_index.CompareTo(other.m_required_progression_index);
		return result != 0 ? result : PlayerResourceType.CompareTo(other.PlayerResourceType);
	}
	#endregion

	#region Helpers
	/// <summary>
	/// True when the activation is done; false when the subclass calls on_activate_complete later.
	/// </summary>
	protected abstract bool on_activate();

	protected void on_activate_complete()
	{
		m_activating = false;
		if (on_power_up_activation_complete_event != null)
			on_power_up_activation_complete_event(this);
	}
	#endregion
}

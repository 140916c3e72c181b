using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows each tutorial once ever (remembered in SaveSystem), one at a time and only while no
/// popup is up, and runs the tutorials' triggers on power-up activations and level setups.
/// </summary>
public class TutorialManager : MonoBehaviourSingleton<TutorialManager>
{
	#region Constants
	const string SHOWN_SAVE_KEY = "TutorialManager::Shown::{0}";
	#endregion

	#region Attributes
	List<Func<TutorialBase>> m_pending = new List<Func<TutorialBase>>();
	TutorialBase m_active;
	bool m_showing_next;
	#endregion

	#region Public Methods
	/// <summary>
	/// True while a tutorial shows or waits to.
	/// </summary>
	public bool is_any_active()
	{
		return m_active != null || m_pending.Count > 0;
	}
	/// <summary>
	/// Back closes the showing tutorial; false when none shows.
	/// </summary>
	public bool navigate_backwards()
	{
		return m_active != null && m_active.navigate_backwards();
	}
	public bool was_shown<T>() where T : TutorialBase
	{
		return SaveSystem.get_bool(string.Format(SHOWN_SAVE_KEY, typeof(T).Name));
	}
	/// <summary>
	/// Queues T unless it was shown before; false when it was. It counts as shown from now on.
	/// </summary>
	public bool show<T>() where T : TutorialBase
	{
		if (was_shown<T>())
			return false;

		SaveSystem.set_bool(string.Format(SHOWN_SAVE_KEY, typeof(T).Name), true);
		m_pending.Add(() => instantiate<T>());
		if (!m_showing_next)
			StartCoroutine(show_next_coroutine());
		return true;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// The tutorial's prefab, drawn on the tutorial layer.
	/// </summary>
	T instantiate<T>() where T : TutorialBase
	{
		T tutorial = UIPrefabReferences.instantiate<T>(transform);
		NGUITools.SetLayer(tutorial.gameObject, LayerDefinitions.Tutorial);
		return tutorial;
	}
	IEnumerator show_next_coroutine()
	{
		m_showing_next = true;
		while (m_pending.Count > 0)
		{
			PopupManager popup_manager = MonoBehaviourSingleton<PopupManager>.Instance;
			if (m_active != null || (popup_manager != null && popup_manager.is_any_active()))
			{
				yield return null;
				continue;
			}

			Func<TutorialBase> create = m_pending[0];
			m_pending.RemoveAt(0);
			m_active = create();
			m_active.show();
		}
		m_showing_next = false;
	}
	#endregion

	#region Event Handlers
	void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial != m_active)
			return;

		m_active = null;
		GameHelper.destroy_object(tutorial);
		PopupManager popup_manager = MonoBehaviourSingleton<PopupManager>.Instance;
		if (!is_any_active() && popup_manager != null)
			popup_manager.show_pending_popups();
	}
	void on_power_up_activation_start_listener(PowerUpBase power_up)
	{
		TutorialBase.check_power_up_triggers(power_up);
	}
	void on_level_setup_complete_listener()
	{
		TutorialBase.check_level_triggers();
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
		PowerUpBase.on_power_up_activation_start_event += on_power_up_activation_start_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}
	void OnDestroy()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
		PowerUpBase.on_power_up_activation_start_event -= on_power_up_activation_start_listener;
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
	}
	#endregion
}

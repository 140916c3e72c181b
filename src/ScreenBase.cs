/*
 * Base for full screens that reports when showing or dismissing completes through static events
 * that ScreenManager listens to, and accepts tombstone requests only from ScreenManager. It pauses
 * its particle systems while a popup shows over it and resumes them when a popup is dismissed. It
 * dismisses itself when a level setup starts and refreshes after the game state loads.
 */
using System;
using UnityEngine;
using FullInspector;

public abstract class ScreenBase : UIBase {
	// Events.
	public static event Action<ScreenBase> on_screen_show_event = delegate {};
	public static event Action<ScreenBase> on_screen_dismiss_event = delegate {};
	// UIBase.
	sealed protected override void on_show_complete() {
		ScreenBase.on_screen_show_event(this);
	}
	sealed protected override void on_dismiss_complete() {
		base.on_dismiss_complete();
		ScreenBase.on_screen_dismiss_event(this);
	}
	sealed protected override bool verify_tombstone_request(MonoBehaviour requester) {
		return requester is ScreenManager;
	}
	// UIHelper.
	public virtual void refresh() {
	}
	protected override void setup_listeners() {
		base.setup_listeners();
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
	}
	protected virtual void on_popup_dismiss_listener(PopupBase popup) {
		if (IsShowing) {
			UIHelper.play_particles(m_particle_systems);
		}
	}
	protected virtual void on_popup_show_listener(PopupBase popup) {
		if (IsShowing) {
			UIHelper.stop_particles(m_particle_systems, false);
		}
	}
	// MonoBehaviourExt.
	protected override void on_load_game_state_finished_listener(bool success) {
		base.on_load_game_state_finished_listener(success);
		refresh();
	}
	protected virtual void on_level_setup_start_listener() {
		dismiss();
	}
	// Unity.
	protected override void Awake() {
		base.Awake();
		// Includes inactive children, so particles under disabled objects are also paused and
		// resumed.
		m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
	}
}

/*
 * Scrollable map of kingdom definitions that share one hero widget. Showing it runs
 * load_map_coroutine, which locks input and the panel, snaps to the kingdom holding the current
 * progression index, polls until the active widgets report their maps loaded, centers on the
 * current pip, starts the overworld music and unlocks again; start and complete events mark the
 * ends, with IsLoading set in between. A map celebration locks input with the celebrating widget
 * as requester and centers on it; when it completes, the map recenters on the current pip and
 * shows pending popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenMap : ScreenScrollView {
	public static event Action on_load_map_start_event = delegate {};
	public static event Action on_load_map_complete_event = delegate {};
	// Public (inspector).
	[SerializeField] WidgetMapHero m_widget_hero;
	// Properties.
	public static bool IsLoading { get; private set; }
	// UIBase.
	public override bool navigate_backwards() {
		// Back is refused while any input-disable request remains, which covers loading and
		// celebrations; otherwise the login screen shows.
		validate_disable_input_requests();
		if(m_disable_input_requests.Count > 0) {
			return false;
		}
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenLogin>().show();
		return true;
	}
	// Debug helpers.
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_click_pip(int index) {
		WidgetMapPip pip = get_pip(index);
		if(pip != null) {
			pip.on_click();
		}
	}
	// UIHelper.
	protected override void on_show_start() {
		base.on_show_start();
		StartCoroutine(load_map_coroutine());
	}
	// ScreenScrollView.
	protected override void setup_data() {
		m_data = MonoBehaviourSingleton<KingdomManager>.Instance.KingdomDefinitions.ToArray();
	}
	protected override void setup_display() {
		base.setup_display();
		foreach(WidgetScrollable widget in m_widgets) {
			(widget as WidgetMapScrollable).Hero = m_widget_hero;
		}
	}
	// Event handlers.
	protected override void setup_listeners() {
		base.setup_listeners();
		LevelManager.on_level_progression_event += on_level_progression_listener;
		WidgetMap.on_map_celebration_start_event += on_map_celebration_start_listener;
		WidgetMap.on_map_celebration_complete_event += on_map_celebration_complete_listener;
	}
	/// <summary>
	/// Besides dismissing, hides the hero and moves it back under the scroll view.
	/// </summary>
	protected override void on_level_setup_start_listener() {
		base.on_level_setup_start_listener();
		m_widget_hero.gameObject.SetActive(false);
		m_widget_hero.transform.parent = m_scroll_view.transform;
	}
	// Other.
	WidgetMapPip get_pip(int absolute_index) {
		// Returns the first pip any widget finds for the absolute level index, or null.
		foreach(WidgetScrollable widget in m_widgets) {
			WidgetMapScrollable scrollable = widget as WidgetMapScrollable;
			WidgetMapPip pip = scrollable.get_pip(absolute_index);
			if(pip != null) {
				return pip;
			}
		}
		return null;
	}
	void on_map_celebration_start_listener(WidgetMap widget_map) {
		disable_input(widget_map);
		StartCoroutine(center_on_transform_coroutine(widget_map.CelebrationCenter));
	}
	void on_map_celebration_complete_listener(WidgetMap widget_map) {
		WidgetMapPip pip = get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		if(pip != null) {
			StartCoroutine(center_on_transform_coroutine(pip.transform));
		}
		MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
		enable_input(widget_map);
	}
	// Coroutines.
	IEnumerator load_map_coroutine() {
		on_load_map_start_event();
		IsLoading = true;
		disable_input(this);
		m_panel.enabled = false;
		yield return new WaitForSeconds(0.1f);
		refresh();
		// Determine which kingdom the current level is in.
		KingdomDefinition current_kingdom_definition = null;
		// If no kingdom contains the index, the loop ends holding the last data entry.
		foreach(ISortable data in m_data) {
			current_kingdom_definition = data as KingdomDefinition;
			if(current_kingdom_definition.contains_level_index(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex)) {
				break;
			}
		}
		yield return StartCoroutine(snap_to_data_coroutine(current_kingdom_definition));
		// Give the widgets a chance to initialize; a widget left without a kingdom stays inactive
		// and loads none.
		while(true) {
			yield return new WaitForSeconds(0.1f);
			bool is_loaded = true;
			foreach(WidgetScrollable widget in m_widgets) {
				WidgetMapScrollable scrollable = widget as WidgetMapScrollable;
				// Checks every 0.1 seconds, skipping inactive widgets.
				if(scrollable.gameObject.activeSelf && !scrollable.IsMapLoaded) {
					is_loaded = false;
				}
			}
			if(is_loaded) {
				break;
			}
		}
		// Snap to the current level.
		WidgetMapPip current_pip = get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		if(current_pip != null) {
			StartCoroutine(center_on_transform_coroutine(current_pip.transform));
		}
		yield return new WaitForSeconds(0.1f);
		MonoBehaviourSingleton<SoundManager>.Instance.play_music(SoundType.MusicOverworld00, loop:false, from_position:0.0f, force:true);
		m_panel.enabled = true;
		enable_input(this);
		IsLoading = false;
		on_load_map_complete_event();
	}
	/// <summary>
	/// The arguments are unused; the map refreshes only while it is showing.
	/// </summary>
	void on_level_progression_listener(int current_index, int delta) {
		if(IsShowing) {
			refresh();
		}
	}
}

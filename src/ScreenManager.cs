/*
 * Creates each screen type on first request under m_screens_root, caches it by type, and keeps a
 * stack of shown screens built from ScreenBase's show and dismiss events. Showing a new screen
 * tombstones the current top; dismissing one shows whatever is then on top. The main camera stays
 * off while the stack holds a screen and comes back on when it empties. Back navigation, input
 * toggling and dismissal all act on the top of the stack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FullInspector;

public class ScreenManager : MonoBehaviourSingleton<ScreenManager> {
	// Private (inspector).
	[SerializeField] Transform m_screens_root;
	// Private.
	Dictionary<Type, ScreenBase> m_screens = new Dictionary<Type, ScreenBase>();
	List<ScreenBase> m_screen_stack = new List<ScreenBase>();
	// Return an instantiated screen, or instantiate it if it's not already instantiated.
	public T get<T>() where T : ScreenBase {
		ScreenBase screen = null;
		if(!m_screens.TryGetValue(typeof(T), out screen)) {
			screen = instantiate_screen<T>();
		}
		return screen as T;
	}
	// Return true if the screen is instantiated.
	public bool is_instantiated<T>() where T : ScreenBase {
		return m_screens.ContainsKey(typeof(T));
	}
	// Return true if the screen is instantiated and active.
	public bool is_active<T>() where T : ScreenBase {
		if(MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_screens_root)) {
			// When T is ScreenBase itself, as when called from is_any_active, IsSubclassOf is
			// false, so the UIManager check alone decides.
			if(typeof(T).IsSubclassOf(typeof(ScreenBase))) {
				return get<T>().gameObject.activeSelf;
			}
			return true;
		}
		return false;
	}
	// Return true if any screen is showing or active.
	public bool is_any_active() {
		foreach(ScreenBase screen in m_screen_stack) {
			if(screen.IsShowing) {
				return true;
			}
		}
		return is_active<ScreenBase>();
	}
	// Pop-back navigation (not history-tracking).
	public void navigate_backwards() {
		if(m_screen_stack.Count > 0) {
			m_screen_stack[m_screen_stack.Count - 1].navigate_backwards();
		}
	}
	// Input.
	public bool toggle_input_top_screen(MonoBehaviour requester, bool enable) {
		if(m_screen_stack.Count > 0) {
			ScreenBase screen = m_screen_stack[m_screen_stack.Count - 1];
			if(enable) {
				screen.enable_input(requester);
			} else {
				screen.disable_input(requester);
			}
			return true;
		}
		return false;
	}
	// Dismiss the topmost screen.
	public bool dismiss_top_screen() {
		// A lone login screen is never dismissed here; get<ScreenLogin> creates the login screen
		// if it does not exist yet.
		if(m_screen_stack.Count == 1 && m_screen_stack[0] == get<ScreenLogin>()) {
			return false;
		}
		if(m_screen_stack.Count > 0) {
			m_screen_stack[m_screen_stack.Count - 1].dismiss();
			return true;
		}
		return false;
	}
	// Returns the top screen.
	public ScreenBase debug_get_top_screen() {
		if(!Debug.isDebugBuild || m_screen_stack.Count == 0) {
			return null;
		}
		return m_screen_stack[m_screen_stack.Count - 1];
	}
	// Event handlers.
	void on_screen_show_listener(ScreenBase screen) {
		// Duplicates are ignored so a screen shown again is not stacked twice.
		if(screen != null && !m_screen_stack.Contains(screen)) {
			if(m_screen_stack.Count > 0) {
				m_screen_stack[m_screen_stack.Count - 1].tombstone(this);
			} else {
				Main.Camera.enabled = false;
			}
			m_screen_stack.Add(screen);
		}
	}
	void on_screen_dismiss_listener(ScreenBase screen) {
		if(screen != null && m_screen_stack.Contains(screen)) {
			m_screen_stack.Remove(screen);
			if(m_screen_stack.Count > 0) {
				m_screen_stack[m_screen_stack.Count - 1].show();
			} else {
				Main.Camera.enabled = true;
			}
		}
		// Runs on every dismiss event, including events for screens not in the stack.
		GC.Collect();
	}
	// Instantiate funcs.
	T instantiate_screen<T>() where T : ScreenBase {
		ScreenBase screen = UIPrefabReferences.instantiate<T>(true);
		GameHelper.add_child_to_parent(screen.transform, m_screens_root, true);
		m_screens[typeof(T)] = screen;
		return screen as T;
	}
	// Unity.
	void Awake() {
		// Subscribes to the static screen events, so the stack tracks only screens shown after
		// this runs.
		MonoBehaviourSingleton<ScreenManager>.Instance = this;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}
}

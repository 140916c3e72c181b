/*
 * Drives the bottom HUD bar: pause, play and settings buttons, a settings panel with music and
 * sound-effect mute toggles, and back navigation. Opening settings during a level pauses the
 * world, ducks music, raises the bar to the upper UI layer and fades the background; closing plays
 * the dismiss tweens and undoes these once they end. Outside a level only the panel and a
 * background fade change. Static events hooked up in Awake switch the buttons at level start and
 * quit, close the panel when a popup shows, and open it on app resume during a level.
 */
using UnityEngine;

public class HUDBottom : UIBase
{	
	[SerializeField] private UITweener m_tween_fade_background_show;
	[SerializeField] private UITweener m_tween_fade_background_dismiss;
	[SerializeField] private UIButton m_button_pause;
	[SerializeField] private UIButton m_button_play;
	[SerializeField] private UIButton m_button_settings;
	[SerializeField] private UILabel m_label_level_name;
	[SerializeField] private UILabel m_label_version;
	[SerializeField] private GameObject m_buttons_debug;
	[SerializeField] private GameObject m_buttons_release;
	[SerializeField] private BoxCollider2D m_collider_pause;
	[SerializeField] private GameObject m_display_paused;
	[SerializeField] private GameObject m_display_paused_debug;
	[SerializeField] private GameObject m_display_settings;
	[SerializeField] private UITweener[] m_tween_buttton_pause;
	[SerializeField] private UITweener[] m_tween_settings_show;
	[SerializeField] private UITweener[] m_tween_settings_dismiss;
	/// <summary>
	/// Sprites shown while music or sound effects are muted.
	/// </summary>
	[SerializeField] private UISprite[] m_music_off;
	[SerializeField] private UISprite[] m_sfx_off;
	
	public void on_debug_click()
	{
		dismiss_settings();
	}
	
	public void on_settings_click()
	{
		if (m_display_settings.activeSelf)
		{
			dismiss_settings();
		}
		else
		{
			show_settings();
		}
	}
	
	public void on_music_click()
	{
		// Flips the mute flag, then shows the off sprites to match the new state.
		MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic = !MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic;
		NGUITools.SetActive(m_music_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic);
	}
	
	public void on_sfx_click()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX = !MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX;
		NGUITools.SetActive(m_sfx_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX);
	}
	
	public void on_quit_click()
	{
		dismiss_settings();
		MonoBehaviourSingleton<UIManager>.Instance.navigate_backwards();
	}
	
	public override bool navigate_backwards()
	{
		// Any input-disable request still outstanding blocks back navigation and leaves it
		// unhandled.
		validate_disable_input_requests();
		if (m_disable_input_requests.Count > 0)
		{
			return false;
		}
		
		// During a level, back opens the quit-level popup and counts as handled; otherwise false
		// lets the press go elsewhere.
		if (gameObject.activeSelf && MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuitLevel>().show();
			return true;
		}
		return false;
	}
	
	protected sealed override bool verify_tombstone_request(MonoBehaviour requester)
	{
		// Only the UIManager may make a tombstone request of this bar.
		return requester is UIManager;
	}
	
	protected override void setup_listeners()
	{
		base.setup_listeners();
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
	}
	
	private void show_settings()
	{
		// No-op if already open, during a level celebration, or while input is disabled.
		if (m_display_settings.activeSelf ||
			LevelCelebration.IsPlaying ||
			InputDisabled)
		{
			return;
		}
		
		// Syncs the off sprites first, since mute can change while the panel is closed.
		NGUITools.SetActive(m_music_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic);
		NGUITools.SetActive(m_sfx_off, MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX);
		
		NGUITools.SetActive(m_display_settings, true);
		UIHelper.play_tweens(m_tween_settings_show, true, true);
		
		// Outside a level, settings is only the panel over a faded background; nothing is paused.
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			UIHelper.play_tween(m_tween_fade_background_show, true, true);
			return;
		}
				
		NGUITools.SetActive(m_button_pause, false);
		NGUITools.SetActive(m_button_play, true);
		NGUITools.SetActive(m_display_paused, true);
		NGUITools.SetActive(m_display_paused_debug, Debug.isDebugBuild);
			
		m_label_level_name.text = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.DisplayName;
		m_label_version.text = StringDefinitions.build_version_number();
		
		// Each step here has a match in on_settings_dismiss_complete: unduck, background off,
		// lower layer, unpause.
		MonoBehaviourSingleton<SoundManager>.Instance.duck_music(0.0F);
		NGUITools.SetLayer(gameObject, LayerDefinitions.UIUpper);
		MonoBehaviourSingleton<UIManager>.Instance.enable_faded_background(this);
		Main.pause_world(this);
	}
	
	private void dismiss_settings()
	{
		if (!m_display_settings.activeSelf)
		{
			return;
		}
		
		// The panel stays active for the full dismiss tween time; the rest of the teardown waits
		// for that.
		float duration = UIHelper.get_tween_duration(m_tween_settings_dismiss);
		UIHelper.play_tweens(m_tween_settings_dismiss, true, true);
		GameHelper.wait_to_call(this, on_settings_dismiss_complete, duration, false);
	}
	
	private void on_settings_dismiss_complete()
	{
		NGUITools.SetActive(m_display_settings, false);
		
		// Which teardown runs depends on whether a level is current when the wait ends, not when
		// the panel opened.
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			UIHelper.play_tween(m_tween_fade_background_dismiss, true, true);
			return;
		}
				
		NGUITools.SetActive(m_button_pause, true);
		NGUITools.SetActive(m_button_play, false);
		NGUITools.SetActive(m_display_paused, false);
		NGUITools.SetActive(m_display_paused_debug, false);
		
		MonoBehaviourSingleton<SoundManager>.Instance.lift_music(0.0F);
		MonoBehaviourSingleton<UIManager>.Instance.disable_faded_background(this);
		NGUITools.SetLayer(gameObject, LayerDefinitions.UILower);
		Main.unpause_world(this);
	}
	
	private void on_input_changed_listener(InputState previous, InputState current)
	{
		// Only reacts while the pause button is visible.
		if (!m_button_pause.gameObject.activeSelf)
		{
			return;
		}
		
		// Leaving Disabled turns the pause collider off and plays the tweens forward; entering
		// Disabled turns it on and plays them in reverse.
		if (previous == InputState.Disabled)
		{	
			m_collider_pause.enabled = false;
			UIHelper.play_tweens(m_tween_buttton_pause, true, true);
		}
		else if (current == InputState.Disabled)
		{	
			m_collider_pause.enabled = true;
			UIHelper.play_tweens(m_tween_buttton_pause, false, false);
		}
	}
	
	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		if (!IsShowing)
		{
			return;
		}
	}
	
	private void on_level_quit_listener(LevelQuitSource source)
	{
		// Back to the menu layout: only settings is reachable, and the panel is closed at once
		// without tweens or unpausing.
		NGUITools.SetActive(m_button_pause, false);
		NGUITools.SetActive(m_button_play, false);
		NGUITools.SetActive(m_button_settings, true);
		NGUITools.SetActive(m_display_settings, false);
	}
	
	private void on_level_setup_complete_listener()
	{	
		// In a level, pause replaces the settings button and the panel starts closed.
		NGUITools.SetActive(m_button_pause, true);
		NGUITools.SetActive(m_button_play, false);
		NGUITools.SetActive(m_button_settings, false);
		NGUITools.SetActive(m_display_settings, false);
	}
	
	private void on_popup_show_listener(PopupBase popup)
	{
		// Any popup closes the settings panel.
		dismiss_settings();
	}
	
	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		// Resuming mid-level opens settings, which pauses the world, unless the world is already
		// paused or input is disabled.
		if (!Main.IsWorldPaused &&
			MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null &&
			!InputDisabled)
		{
			show_settings();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Exactly one of the debug and release button sets is active, chosen by build type.
		NGUITools.SetActive(m_buttons_debug, Debug.isDebugBuild);
		NGUITools.SetActive(m_buttons_release, !Debug.isDebugBuild);
		
		NGUITools.SetActive(m_display_settings, false);

		InputHandler.on_input_changed_event += on_input_changed_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
	}
}

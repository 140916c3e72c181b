/*
 * Pause popup that toggles music and sound-effect muting and leads to the quit-level confirmation.
 * In Awake it shows either the debug button set or the release button set, depending on
 * Debug.isDebugBuild.
 */
using Prime31;
using UnityEngine;

public class PopupPaused : PopupBase
{
	[SerializeField] private GameObject m_buttons_debug 		= null;
	[SerializeField] private GameObject m_buttons_release 		= null;

	public void on_debug_click()
	{
	}

	public void on_music_click()
	{
		// Each click flips the current mute flag rather than setting a fixed value.
		MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic = !MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic;
	}
	
	public void on_sfx_click()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX = !MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX;
	}

	public void on_quit_click()
	{
		dismiss();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuitLevel>().show();
	}
	
	protected override void Awake ()
	{
		base.Awake();

		// Exactly one of the two button groups is active, and this is decided once in Awake.
		NGUITools.SetActive(m_buttons_debug, UnityEngine.Debug.isDebugBuild);
		NGUITools.SetActive(m_buttons_release, !UnityEngine.Debug.isDebugBuild);

	}

}

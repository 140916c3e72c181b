/*
 * Shows story panels at chosen progression indices and after the final level. Each LEVELS slot
 * matches one display, and reaching LevelDefinitions.Count maps to the int.MaxValue slot.
 * show_if_pending runs only on a loaded map with no popup or tutorial. It clears suppress flags
 * for later story points, then shows when the current index has an unsuppressed slot. The popup
 * steps through consecutive slots sharing that index and saves a flag on dismiss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupStoryProgression : PopupBase
{
	//Members
	[SerializeField]		private GameObject[]	m_displays			= null;
	[SerializeField]		private UILabel			m_button_label_end	= null;
	[SerializeField]		private UILabel			m_button_label_next	= null;
	[SerializeField]		private UILabel			m_button_label_play	= null;
	private int				m_story_index		= 0;

	//Static Variables
	private const	string	SUPPRESS_SAVE_KEY	= "PopupStoryProgression::Suppress{0}";
	/// <summary>
	/// Two slots share index 0, so both panels play in turn at the start; the int.MaxValue slot is
	/// for finishing every level.
	/// </summary>
	private static readonly	List<int>	LEVELS			= new List<int>() { 0, 0, 30, 62, 94, int.MaxValue };

	//Static Functions
	public static bool show_if_pending()
	{
		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMap>() || ScreenMap.IsLoading)
			return false;

		int		level				= MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex;
		// Each story point above the current index gets its flag cleared, along with the final
		// slot's. E.g. at index 40 the flags for 62, 94 and int.MaxValue become false.
		for (int i = 0; i < LEVELS.Count - 1; ++i)
			if (LEVELS[i] > level)
			{
				SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, LEVELS[i].ToString()), false);
				SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, LEVELS[LEVELS.Count - 1].ToString()), false);
			}

		// Same mapping as on_show_start, so finishing every level selects the final slot.
		if (level == MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.Count)
			level							= int.MaxValue;

		if (!LEVELS.Contains(level))
			return false;

		if (SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, level.ToString())))
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupStoryProgression>().show();
		return true;
	}

	//Overrides
	public override bool navigate_backwards()
	{
		// Back is refused while any input-disable request remains; otherwise it advances the story
		// instead of closing.
		validate_disable_input_requests();
		if (m_disable_input_requests.Count > 0)
			return false;

		advance_story();
		return true;
	}

	//Event Handlers
	public void on_next_click()
	{
		advance_story();
	}

	//Parent Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		m_story_index				= 0;
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex == MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.Count)
			m_story_index			= LEVELS.Count - 1;
		else
			m_story_index			= LEVELS.FindIndex(x => x == MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		for (int i = 0; i < m_displays.Length; ++i)
			NGUITools.SetActive(m_displays[i], i == m_story_index);
		update_button();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// The flag is keyed by the slot's index, so slots sharing an index share one flag.
		SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, LEVELS[m_story_index].ToString()), true);
	}

	//Private Functions
	private void advance_story()
	{
		NGUITools.SetActive(m_displays[m_story_index], false);

		int		next_index					= m_story_index + 1;
		// Advances only while the next slot has the current index, e.g. at index 0 slot 0 moves to
		// slot 1, then slot 2 (30) dismisses.
		if (GameHelper.is_index_valid(LEVELS, next_index) && (LEVELS[next_index] == MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex))
		{
			NGUITools.SetActive(m_displays[++m_story_index], true);
			update_button();
		}
		else
			dismiss();
	}

	private void update_button()
	{
		NGUITools.SetActive(m_button_label_end, false);
		NGUITools.SetActive(m_button_label_next, false);
		NGUITools.SetActive(m_button_label_play, false);

		int		next_index					= m_story_index + 1;
		// The last slot shows the end label, a next slot with the same index shows next, and
		// anything else shows play.
		if (next_index == LEVELS.Count)
			NGUITools.SetActive(m_button_label_end, true);
		else if (GameHelper.is_index_valid(m_displays, next_index) && GameHelper.is_index_valid(LEVELS, next_index) && (LEVELS[next_index] == LEVELS[m_story_index]))
			NGUITools.SetActive(m_button_label_next, true);
		else
			NGUITools.SetActive(m_button_label_play, true);
	}
}

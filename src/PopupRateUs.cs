/*
 * Asks for a rating at fixed progression indices. check_status sets Pending when the current index
 * is in LEVELS and not suppressed. show_if_pending also needs no active popup or tutorial, no
 * saved flag and a network connection. Dismissing saves the flag for the current index, so each
 * index asks at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupRateUs : PopupBase
{
	//Static Variables
	private const string			SUPPRESS_SAVE_KEY		= "PopupRateUs::Suppress{0}";
	private static readonly	List<int>		LEVELS					= new List<int>() { 12, 31, 46, 60, 78, 94, 110, 126, };

	//Static Events
	public static event Action on_rate_us_clicked_event	= null;

	//Properties
	public static bool	Pending		{ get; set; }

	//Static Functions
	public static void check_status()
	{
		int		progression_index	= MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex;
		// A suppressed index returns without touching Pending.
		if (SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, progression_index.ToString())))
			return;

		// E.g. index 31 sets Pending to true and index 32 sets it to false.
		Pending						= LEVELS.Contains(progression_index);
	}

	public static bool show_if_pending()
	{
		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		if (SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex.ToString())))
			return false;

		if (!NetworkStateManager.isConnected)
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupRateUs>().show();
		Pending						= false;
		return true;
	}

	//Event Handlers
	public void on_rate_us_click()
	{
		// Dismissed before the event is raised and the market URL is opened.
		dismiss();
		if (on_rate_us_clicked_event != null)
			on_rate_us_clicked_event();
		MonoBehaviourSingleton<UIManager>.Instance.open_url(MonoBehaviourSingleton<SocialManager>.Instance.MarketURL);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex.ToString()), true);
	}
}

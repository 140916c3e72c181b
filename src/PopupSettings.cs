/*
 * Settings popup: toggles the notification and vibration flags on Main, opens the configured
 * feedback, privacy, terms and tips links through UIManager, and swaps to the quit-game popup.
 * Each toggle flips its flag, then calls update_buttons. update_buttons also runs on show and on
 * login, so the tweens reflect Main's current flags at those points.
 */
using System;
using UnityEngine;

public class PopupSettings : PopupBase
{
	//Members
	[SerializeField]		private UILabel				m_label_version_number				= null;
	[SerializeField]		private UITweener			m_tween_notifications				= null;
	[SerializeField]		private UITweener			m_tween_vibration					= null;
	[SerializeField]		private string				m_feedback_email					= null;
	[SerializeField]		private string				m_privacy_url						= null;
	[SerializeField]		private string				m_terms_of_service_url				= null;
	[SerializeField]		private string				m_tips_hints_url					= null;

	//Static Events
	public static event Action on_feedback_click_event	= null;

	//Event Handlers
	public void on_notifications_click()
	{
		Main.NotificationsOn		= !Main.NotificationsOn;
		update_buttons();
	}

	public void on_vibration_click()
	{
		Main.VibrationOn		= !Main.VibrationOn;
		update_buttons();
	}

	public void on_feedback_click()
	{
		MonoBehaviourSingleton<UIManager>.Instance.open_url(m_feedback_email);
		// Raised after the feedback link is opened.
		if (on_feedback_click_event != null)
			on_feedback_click_event();
	}

	public void on_privacy_click()
	{
		MonoBehaviourSingleton<UIManager>.Instance.open_url(m_privacy_url);
	}

	public void on_terms_of_service_click()
	{
		MonoBehaviourSingleton<UIManager>.Instance.open_url(m_terms_of_service_url);
	}

	public void on_tips_hints_click()
	{
		MonoBehaviourSingleton<UIManager>.Instance.open_url(m_tips_hints_url);
	}

	public void on_quit_click()
	{
		// This popup is dismissed before the quit-game popup is shown.
		dismiss();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuitGame>().show();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		update_buttons();

		m_label_version_number.text						= StringDefinitions.build_version_number();
	}

	protected override void on_login_listener()
	{
		base.on_login_listener();
		update_buttons();
	}

	//Private Functions
	private void update_buttons()
	{
		// A flag that is on plays its tween in reverse and one that is off plays it forward, so
		// each tween's start state stands for on.
		if (Main.NotificationsOn)
			m_tween_notifications.PlayReverse();
		else
			m_tween_notifications.PlayForward();

		if (Main.VibrationOn)
			m_tween_vibration.PlayReverse();
		else
			m_tween_vibration.PlayForward();
	}
}

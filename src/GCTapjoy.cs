/*
 * Polls the Tapjoy plugin for the player's point total and awards only increases. The plugin
 * reports a lifetime total, so the total already awarded is stored under a save key built from the
 * advertiser ID, and only the difference is awarded. Polling restarts from the first delay on
 * setup, login, resume and show_offers. It re-schedules itself after each zero or failed reading
 * until the 20-entry schedule runs out. In the editor nothing is wired.
 */
using System;
using System.Collections.Generic;
using Tapjoy;
using UnityEngine;

public class GCTapjoy : MonoBehaviourSingleton<GCTapjoy>
{
	private const string LIFETIME_TAPJOY_POINTS_SAVE_KEY = "GCTapjoy::LifeTimeTapjoyPoints";

	/// <summary>
	/// After a restart, a zero reading taken at this index is the fourth reading, about 4 s in. If
	/// show_offers started the polling, that reading raises the no-offers event.
	/// </summary>
	private const int POLL_FAIL_INDEX = 3;

	private string m_lifetime_save_key;

	private int m_poll_index;

	private bool m_pending_warning;

	/// <summary>
	/// Delay in seconds before each reading: five each of 1, 2, 3 and 4.
	/// </summary>
	private readonly float[] POLL_RATE = new float[20]
	{
		1f,
		1f,
		1f,
		1f,
		1f,
		2f,
		2f,
		2f,
		2f,
		2f,
		3f,
		3f,
		3f,
		3f,
		3f,
		4f,
		4f,
		4f,
		4f,
		4f
	};

	public static event Action<int> on_tapjoy_award_points_event;

	public static event Action on_no_tapjoy_offers_completed_event;

	public bool IsViewShowing { get; private set; }

	/// <summary>
	/// Every get and set goes straight to SaveSystem. Awards only happen after get_spendable_points
	/// has confirmed that the key exists.
	/// </summary>
	private int LifeTimeTapjoyPoints
	{
		get
		{
			return SaveSystem.get_int(m_lifetime_save_key, 0);
		}
		set
		{
			SaveSystem.set_int(m_lifetime_save_key, value);
		}
	}

	public void setup()
	{
		if (!Application.isEditor)
		{
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
			Main.on_login_event += on_login_listener;
			TapjoyPlugin.getTapPointsSucceeded += get_tap_points_succeeded_listener;
			TapjoyPlugin.getTapPointsFailed += get_tap_points_failed_listener;
			TapjoyPlugin.viewOpened += on_view_opened_listener;
			TapjoyPlugin.viewClosed += on_view_closed_listener;
			SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
			SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
			try
			{
				// The connect request is sent only on Android and iOS. Exceptions from it are
				// swallowed so that polling still starts.
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				{
					Dictionary<string, string> connect_flags = new Dictionary<string, string>();
					TapjoyPlugin.RequestTapjoyConnect(AppIDs.TapjoyID, AppIDs.TapjoySecretKey, connect_flags);
				}
			}
			catch (Exception)
			{
			}
			poll_for_points();
		}
	}

	public void show_offers()
	{
		m_pending_warning = true;
		TapjoyPlugin.ShowOffers();
		poll_for_points();
	}

	private void get_tap_points_succeeded_listener(int points)
	{
		// The reported total is turned into points not yet awarded.
		points = get_spendable_points(points);
		if (points == 0)
		{
			// The warning fires only at exactly index 3, and at most once per show_offers because
			// the flag is cleared here.
			if (m_pending_warning && m_poll_index == POLL_FAIL_INDEX)
			{
				m_pending_warning = false;
				if (on_no_tapjoy_offers_completed_event != null)
				{
					on_no_tapjoy_offers_completed_event();
				}
			}
			// The pre-increment moves to the next delay. Once the index reaches 20, polling stops
			// until something calls poll_for_points.
			if (++m_poll_index < POLL_RATE.Length)
			{
				GameHelper.wait_to_call(this, TapjoyPlugin.GetTapPoints, POLL_RATE[m_poll_index]);
			}
		}
		else
		{
			m_pending_warning = false;
			// No further reading is scheduled from here, and coroutines running on this component
			// are stopped before awarding.
			StopAllCoroutines();
			award_points(points);
		}
	}

	private int get_spendable_points(int points)
	{
		// Before the advertiser ID arrives there is no key, so nothing counts as spendable.
		if (string.IsNullOrEmpty(m_lifetime_save_key))
		{
			return 0;
		}
		// The first reading for an ID is stored only as a baseline, so points earned before
		// tracking began are never awarded. For example, a first total of 50 is stored and 0 is
		// returned; a later total of 80 yields 30.
		if (!SaveSystem.has_key(m_lifetime_save_key, SaveKeyType.Other))
		{
			LifeTimeTapjoyPoints = points;
			return 0;
		}
		points -= LifeTimeTapjoyPoints;
		// If the total drops below the stored value, e.g. 40 against 50, the result clamps to 0.
		return Mathf.Max(0, points);
	}

	private void award_points(int points)
	{
		// The award is added to the stored total so that the next reading subtracts it.
		LifeTimeTapjoyPoints += points;
		if (on_tapjoy_award_points_event != null)
		{
			on_tapjoy_award_points_event(points);
		}
	}

	private void get_tap_points_failed_listener()
	{
		// A failed reading keeps the schedule going.
		if (++m_poll_index < POLL_RATE.Length)
		{
			GameHelper.wait_to_call(this, TapjoyPlugin.GetTapPoints, POLL_RATE[m_poll_index]);
		}
	}

	private void on_view_opened_listener(TapjoyViewType tapjoy_view_type)
	{
		// Music is paused here, but closing the view only unpauses the world.
		Main.pause_world(this);
		MonoBehaviourSingleton<SoundManager>.Instance.pause_music();
		IsViewShowing = true;
	}

	private void on_view_closed_listener(TapjoyViewType tapjoy_view_type)
	{
		Main.unpause_world(this);
		IsViewShowing = false;
	}

	private void poll_for_points()
	{
		// Resets the schedule so that polling starts again from the first one-second delay.
		StopAllCoroutines();
		m_poll_index = 0;
		GameHelper.wait_to_call(this, TapjoyPlugin.GetTapPoints, POLL_RATE[m_poll_index]);
	}

	private void on_login_listener()
	{
		poll_for_points();
	}

	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		TapjoyPlugin.AppResume();
		poll_for_points();
	}

	private void on_application_pause_listener(bool is_new_session_on_return)
	{
		TapjoyPlugin.AppPause();
	}

	private void on_advertiser_id_obtained_listener(string id)
	{
		// Unsubscribing fixes the save key to the first advertiser ID received.
		DeviceUtilities.OnAdvertiserIDObtained -= on_advertiser_id_obtained_listener;
		m_lifetime_save_key = LIFETIME_TAPJOY_POINTS_SAVE_KEY + "::" + id;
	}

	private void Awake()
	{
		MonoBehaviourSingleton<GCTapjoy>.Instance = this;
	}
}

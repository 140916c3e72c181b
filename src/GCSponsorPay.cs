/*
 * Wraps the SponsorPay plugin for rewarded videos. setup subscribes to plugin and app events, and
 * the advertiser-ID callback starts the plugin. When caching is enabled, that callback also starts
 * a loop that re-requests an offer while none is ready. show_video plays an offer that is already
 * ready, or requests one and plays it as soon as the load callback reports it available. The close
 * message does not carry the reward: the plugin is polled for new coins, and a positive delta
 * raises on_video_completed_event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SponsorPay;
using UnityEngine;

public class GCSponsorPay : MonoBehaviourSingleton<GCSponsorPay>
{
	private const string VIDEO_COMPLETE_MSG = "CLOSE_FINISHED";

	private const string VIDEO_ABORTED_MSG = "CLOSE_ABORTED";

	private const string VIDEO_FAILED_MSG = "ERROR";

	private const float VIDEO_CACHING_INTERVAL = 15f;

	public Action<int> on_video_completed_event;

	public Action on_video_aborted_event;

	private SponsorPayPlugin m_sponsor_pay_plugin;

	private bool m_play_video_immediatly;

	/// <summary>
	/// Starting at minus the interval lets the first caching check fire at once, because Time.time
	/// minus this value is already above 15 as soon as Time.time is above zero.
	/// </summary>
	private float m_last_video_request_time = -VIDEO_CACHING_INTERVAL;

	/// <summary>
	/// Seconds to wait before each coin query, picked by m_poll_index. After a reset there are at
	/// most ten queries: five at 1 s, then five at 2 s.
	/// </summary>
	private readonly float[] POLL_RATE = new float[10]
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
		2f
	};

	private int m_poll_index;

	public bool VideoReady { get; private set; }

	public void setup()
	{
		m_sponsor_pay_plugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		m_sponsor_pay_plugin.OnNativeExceptionReceived += on_native_exception_listener;
		m_sponsor_pay_plugin.OnBrandEngageRequestResponseReceived += on_video_loaded_listener;
		m_sponsor_pay_plugin.OnBrandEngageRequestErrorReceived += on_video_failed_listener;
		m_sponsor_pay_plugin.OnBrandEngageResultReceived += on_video_completed_listener;
		m_sponsor_pay_plugin.OnDeltaOfCoinsReceived += on_reward_update_completed_listener;
		m_sponsor_pay_plugin.OnDeltaOfCoinsRequestFailed += on_reward_update_failed_listener;
		m_sponsor_pay_plugin.EnableLogging(Debug.isDebugBuild);
		m_sponsor_pay_plugin.ShowBrandEngageRewardNotification(false);
		m_sponsor_pay_plugin.ShowVCSNotifications(false);
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		try
		{
			// Any exception from this subscription is swallowed, so setup still finishes.
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch (Exception)
		{
		}
	}

	public void show_video()
	{
		if (VideoReady)
		{
			// The flag is cleared before playing so the caching loop treats the offer as used and
			// fetches a new one.
			VideoReady = false;
			m_sponsor_pay_plugin.StartBrandEngage();
			return;
		}
		// With nothing ready, this flag makes on_video_loaded_listener play the offer on arrival
		// instead of marking it ready.
		m_play_video_immediatly = true;
		request_video_caching();
	}

	public void request_video_caching()
	{
		VideoReady = false;
		m_last_video_request_time = Time.time;
		m_sponsor_pay_plugin.RequestBrandEngageOffers(StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[PlayerResourceType.CurrencyPremium], true);
	}

	private IEnumerator query_points_coroutine()
	{
		// Each start makes at most one query: it waits the current delay, advances the index and
		// asks for new coins. The reward callbacks decide whether to start it again. Once the
		// index reaches 10, a start does nothing until a resume resets it.
		if (m_poll_index < POLL_RATE.Length)
		{
			yield return new WaitForSeconds(POLL_RATE[m_poll_index]);
			m_poll_index++;
			m_sponsor_pay_plugin.RequestNewCoins();
		}
	}

	private IEnumerator video_caching_coroutine()
	{
		while (true)
		{
			// A request is retried only when no offer is ready and the last request is over 15 s
			// old. For example, a request at 20 s that never loads is repeated at the first
			// one-second check after 35 s.
			if (!VideoReady && Time.time - m_last_video_request_time > VIDEO_CACHING_INTERVAL)
			{
				request_video_caching();
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private void on_advertiser_id_obtained_listener(string id)
	{
		m_sponsor_pay_plugin.Start(AppIDs.FyberAppID, id, AppIDs.FyberSecurityKey);
		// The caching loop runs only on OS version 2.4 or later and only when the A/B flag is on.
		if (SystemInfoHelper.is_os_version_greater_or_equal_to_this_version("2.4") && ABVariables.VIDEO_AD_CACHING_ENABLED.Value)
		{
			StartCoroutine(video_caching_coroutine());
		}
	}

	private void on_video_loaded_listener(bool available)
	{
		if (available)
		{
			// When a show is pending, the offer is played at once rather than kept, so VideoReady
			// stays false.
			VideoReady = !m_play_video_immediatly;
			if (m_play_video_immediatly)
			{
				m_play_video_immediatly = false;
				m_sponsor_pay_plugin.StartBrandEngage();
			}
		}
		else
		{
			VideoReady = false;
			on_video_failed_listener("No content available");
		}
	}

	private void on_video_failed_listener(string message)
	{
	}

	private void on_video_completed_listener(string message)
	{
		if (message == VIDEO_COMPLETE_MSG)
		{
		}
		else if (message == VIDEO_ABORTED_MSG)
		{
			if (on_video_aborted_event != null)
			{
				on_video_aborted_event();
			}
		}
		else
		{
		}
		// A new offer is requested after every close, whatever the close message was.
		if (ABVariables.VIDEO_AD_CACHING_ENABLED.Value)
		{
			request_video_caching();
		}
	}

	private void on_reward_update_completed_listener(double points_rewarded, string transaction_id)
	{
		// A zero or negative delta means the reward has not arrived yet, so another single query
		// is scheduled. Starting it by name is what lets the StopCoroutine calls cancel it.
		if (points_rewarded <= 0.0)
		{
			StartCoroutine("query_points_coroutine");
			return;
		}
		StopCoroutine("query_points_coroutine");
		if (on_video_completed_event != null)
		{
			// The points are truncated to an int, e.g. 12.9 gives 12.
			on_video_completed_event((int)points_rewarded);
		}
	}

	private void on_reward_update_failed_listener(RequestError error)
	{
		StartCoroutine("query_points_coroutine");
	}

	private void on_native_exception_listener(string message)
	{
	}

	private void on_application_resume_listener(bool new_session)
	{
		// A resume restarts coin polling from the first one-second delay.
		m_poll_index = 0;
		StopCoroutine("query_points_coroutine");
		StartCoroutine("query_points_coroutine");
	}

	private void Awake()
	{
		MonoBehaviourSingleton<GCSponsorPay>.Instance = this;
	}
}

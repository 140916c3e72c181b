/*
 * Puts an interstitial ad in front of quitting the app, through the SponsorPay plugin. setup()
 * must run before show_interstitial_and_quit, because it fetches the plugin and subscribes the two
 * listeners that finish the flow. The flow either quits at once or requests an ad; the response
 * listener then quits or shows the ad, and the close listener quits or hands control back through
 * the stored callback. load() and save() keep the last shown date in SaveSystem.
 */
using System;
using SponsorPay;
using UnityEngine;

/// <summary>
/// Interstitial ads: one may show when the player quits the game, at most once a day. A skipped
/// interstitial cancels the quit.
/// </summary>
public class AdManager : MonoBehaviourSingleton<AdManager>
{
	#region Constants
	const string LAST_INTERSTITIAL_DATE_SAVE_KEY = "AdManager::LastInterstitialDate";
	const double HOURS_BETWEEN_INTERSTITIALS = 24.0;
	const string INTERSTITIAL_CANCELLED = "cancel";
	#endregion

	#region Attributes
	private SponsorPayPlugin m_plugin;
	private DateTime m_last_interstitial_date;
	private Action m_on_quit_cancelled;
	#endregion

	#region Public Methods
	public void setup()
	{
		m_plugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		m_plugin.OnInterstitialRequestResponseReceived += on_interstitial_response_listener;
		m_plugin.OnInterstitialStatusCloseReceived += on_interstitial_close_listener;
	}

	public void load()
	{
		// With nothing saved this is DateTime's default, so the first check finds no interstitial
		// due within the gap and an ad is requested.
		m_last_interstitial_date = SaveSystem.get_date(LAST_INTERSTITIAL_DATE_SAVE_KEY, default(DateTime));
	}

	public void save()
	{
		SaveSystem.set_date(LAST_INTERSTITIAL_DATE_SAVE_KEY, m_last_interstitial_date);
	}

	/// <summary>
	/// Quits at once when no interstitial is due.
	/// </summary>
	public void show_interstitial_and_quit(Action on_cancelled)
	{
		m_on_quit_cancelled = on_cancelled;
		// Example: last shown on day 1 at 10:00 and confirmed date day 2 at 09:00, which is before
		// day 2 at 10:00, so the app quits with no ad.
		if (Main.LastConfirmedDate < m_last_interstitial_date.AddHours(HOURS_BETWEEN_INTERSTITIALS))
		{
			Application.Quit();
			return;
		}
		m_plugin.RequestInterstitialAds();
	}
	#endregion

	#region Event Listeners
	private void on_interstitial_response_listener(bool available)
	{
		if (!available)
		{
			Application.Quit();
			return;
		}
		// The date is set before the ad shows, so a cancelled ad still uses up the day's ad. It
		// stays in memory until save() runs.
		m_last_interstitial_date = Main.LastConfirmedDate;
		m_plugin.ShowInterstitialAd();
	}

	private void on_interstitial_close_listener(string close_reason)
	{
		// Any close reason other than exactly "cancel" quits; a cancel with no stored callback
		// does nothing.
		if (close_reason != INTERSTITIAL_CANCELLED)
		{
			Application.Quit();
		}
		else if (m_on_quit_cancelled != null)
		{
			m_on_quit_cancelled();
		}
	}
	#endregion

	#region Unity Methods
	private void Awake()
	{
		Instance = this;
	}
	#endregion
}

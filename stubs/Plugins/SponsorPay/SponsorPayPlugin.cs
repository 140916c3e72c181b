// Stands in for the SponsorPay (Fyber) plug-in: rewarded videos ("BrandEngage"), the virtual
// currency server and interstitials. No network: an offer is there unless OffersAvailable is off,
// and a shown ad takes the screen (the game is paused, then resumed) and closes finished or aborted
// as AdsWatchedToEnd says.
// Each finished video earns one coin, reported once by the next RequestNewCoins.
using System.Collections.Generic;
using UnityEngine;

namespace SponsorPay
{
	public class SponsorPayPlugin
	{
		const int COINS_PER_VIDEO = 1;

		public event NativeExceptionHandler OnNativeExceptionReceived;
		public event BrandEngageRequestResponseReceivedHandler OnBrandEngageRequestResponseReceived;
		public event BrandEngageRequestErrorReceivedHandler OnBrandEngageRequestErrorReceived;
		public event BrandEngageResultHandler OnBrandEngageResultReceived;
		public event DeltaOfCoinsResponseReceivedHandler OnDeltaOfCoinsReceived;
		public event ErrorHandler OnDeltaOfCoinsRequestFailed;
		public event InterstitialRequestResponseReceivedHandler OnInterstitialRequestResponseReceived;
		public event InterstitialStatusCloseHandler OnInterstitialStatusCloseReceived;

		int m_unclaimed_coins;
		int m_transactions;
		bool m_logging;

		/// <summary>Set by the caller of the stand-in (a test or the host): whether shown ads are watched to the end.</summary>
		public static bool AdsWatchedToEnd { get; set; } = true;
		/// <summary>Set by the caller of the stand-in: whether a video offer answers a request.</summary>
		public static bool OffersAvailable { get; set; } = true;

		public void Start(string appId, string userId, string securityToken)
		{
			log("started for user " + userId);
		}

		public void EnableLogging(bool shouldEnableLogging)
		{
			m_logging = shouldEnableLogging;
		}

		public void ShowBrandEngageRewardNotification(bool showNotification)
		{
			log("reward notification " + (showNotification ? "on" : "off"));
		}

		public void ShowVCSNotifications(bool showNotification)
		{
			log("currency notification " + (showNotification ? "on" : "off"));
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
		{
			bool available = OffersAvailable;
			PluginCallbacks.post(() => { if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(available); });
		}

		public void StartBrandEngage()
		{
			PluginCallbacks.post(() =>
			{
				bool finished = AdsWatchedToEnd;
				play_full_screen();
				if (finished)
				{
					m_unclaimed_coins += COINS_PER_VIDEO;
				}
				if (OnBrandEngageResultReceived != null)
				{
					OnBrandEngageResultReceived(finished ? "CLOSE_FINISHED" : "CLOSE_ABORTED");
				}
			});
		}

		public void RequestNewCoins()
		{
			int coins = m_unclaimed_coins;
			m_unclaimed_coins = 0;
			string transaction_id = "transaction-" + (++m_transactions);
			PluginCallbacks.post(() => { if (OnDeltaOfCoinsReceived != null) OnDeltaOfCoinsReceived(coins, transaction_id); });
		}

		public void RequestInterstitialAds()
		{
			PluginCallbacks.post(() => { if (OnInterstitialRequestResponseReceived != null) OnInterstitialRequestResponseReceived(true); });
		}

		public void ShowInterstitialAd()
		{
			PluginCallbacks.post(() =>
			{
				bool finished = AdsWatchedToEnd;
				play_full_screen();
				if (OnInterstitialStatusCloseReceived != null)
				{
					OnInterstitialStatusCloseReceived(finished ? "complete" : "cancel");
				}
			});
		}

		/// <summary>A native full-screen ad covers the game: it is paused while the ad plays.</summary>
		void play_full_screen()
		{
			EngineHost.ApplicationPause(true);
			EngineHost.ApplicationPause(false);
		}

		void log(string message)
		{
			if (m_logging)
			{
				Debug.Log("SponsorPay: " + message);
			}
		}
	}

	/// <summary>Stands in for the plug-in's error report of a failed currency request.</summary>
	public class RequestError
	{
	}

	/// <summary>Stands in for the plug-in's answer to a successful currency request.</summary>
	public class SuccessfulCurrencyResponse
	{
	}
}

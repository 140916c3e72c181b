// Stands in for the Tapjoy offer-wall plug-in. No network: the wall holds the points earned on it
// over the device's life (TapPoints, set by the stand-in's caller) and reports them when asked,
// once connected and while the app is not paused. Showing the wall opens and closes its view.
using System;
using System.Collections.Generic;

namespace Tapjoy
{
	public static class TapjoyPlugin
	{
		public static event Action<int> getTapPointsSucceeded;
		public static event Action getTapPointsFailed;
		public static event Action<TapjoyViewType> viewOpened;
		public static event Action<TapjoyViewType> viewClosed;

		static bool s_connected;
		static bool s_paused;

		/// <summary>The lifetime points total the wall holds.</summary>
		public static int TapPoints { get; set; }

		public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags)
		{
			s_connected = true;
		}

		public static void ShowOffers()
		{
			PluginCallbacks.post(() =>
			{
				if (viewOpened != null) viewOpened(TapjoyViewType.OFFERWALL);
				if (viewClosed != null) viewClosed(TapjoyViewType.OFFERWALL);
			});
		}

		public static void GetTapPoints()
		{
			bool answered = s_connected && !s_paused;
			int points = TapPoints;
			PluginCallbacks.post(() =>
			{
				if (answered && getTapPointsSucceeded != null) getTapPointsSucceeded(points);
				else if (!answered && getTapPointsFailed != null) getTapPointsFailed();
			});
		}

		public static void AppPause()
		{
			s_paused = true;
		}

		public static void AppResume()
		{
			s_paused = false;
		}
	}
}

// Stands in for the AdColony video-ads plug-in (rewarded "V4VC" videos). No network: a configured
// zone always has a video, and a shown video closes watched or skipped as WatchedToEnd says; a
// watched one rewards the zone's amount.
using System;
using System.Collections.Generic;

public static class AdColony
{
	const int REWARD_PER_VIDEO = 1;

	/// <summary>(success, currency name, amount) when a rewarded video closes.</summary>
	public static event Action<bool, string, int> OnV4VCResult;

	static List<string> s_zones = new List<string>();

	/// <summary>Set by the caller of the stand-in (a test or the host): whether shown videos are watched to the end.</summary>
	public static bool WatchedToEnd { get; set; } = true;

	public static void Configure(string app_id, params string[] zone_ids)
	{
		s_zones = new List<string>(zone_ids);
	}

	public static bool IsVideoAvailable(string zone_id)
	{
		return s_zones.Contains(zone_id);
	}

	public static void ShowV4VC(string zone_id)
	{
		bool watched = WatchedToEnd && IsVideoAvailable(zone_id);
		PluginCallbacks.post(() =>
		{
			if (OnV4VCResult != null) OnV4VCResult(watched, "Currency", watched ? REWARD_PER_VIDEO : 0);
		});
	}
}

/*
 * Routes rewarded-video calls to one provider: AdColony on Amazon builds, SponsorPay elsewhere.
 * setup configures the chosen provider and forwards its completed and aborted events to the static
 * events here, so callers listen in one place on any platform. In the editor, setup and show_video
 * do nothing.
 */
using System;
using UnityEngine;

public class GCVideoAds : MonoBehaviourSingleton<GCVideoAds>
{
	public static Action<int> on_video_completed_event = null;

	public static Action on_video_aborted_event;

	public bool VideoReady
	{
		get
		{
			// This is read even in the editor, where no provider was set up.
			return Platforms.IsAmazon ? MonoBehaviourSingleton<GCAdColony>.Instance.VideoReady : MonoBehaviourSingleton<GCSponsorPay>.Instance.VideoReady;
		}
	}

	public void setup()
	{
		if (!Application.isEditor)
		{
			if (Platforms.IsAmazon)
			{
				MonoBehaviourSingleton<GCAdColony>.Instance.setup();
				// Subscriptions are added after the provider's setup. Calling setup again adds
				// duplicate forwarding.
				MonoBehaviourSingleton<GCAdColony>.Instance.on_video_completed_event += on_video_completed_listener;
				MonoBehaviourSingleton<GCAdColony>.Instance.on_video_aborted_event += on_video_aborted_listener;
			}
			else
			{
				MonoBehaviourSingleton<GCSponsorPay>.Instance.setup();
				MonoBehaviourSingleton<GCSponsorPay>.Instance.on_video_completed_event += on_video_completed_listener;
				MonoBehaviourSingleton<GCSponsorPay>.Instance.on_video_aborted_event += on_video_aborted_listener;
			}
		}
	}

	public void show_video()
	{
		if (!Application.isEditor)
		{
			if (Platforms.IsAmazon)
			{
				MonoBehaviourSingleton<GCAdColony>.Instance.show_video();
			}
			else
			{
				MonoBehaviourSingleton<GCSponsorPay>.Instance.show_video();
			}
		}
	}

	/// <summary>
	/// AdColony has no explicit caching call here, so on Amazon this does nothing, and nothing is set
	/// up to cache in the editor.
	/// </summary>
	public void request_video_caching()
	{
		if (!Application.isEditor && !Platforms.IsAmazon)
		{
			MonoBehaviourSingleton<GCSponsorPay>.Instance.request_video_caching();
		}
	}

	/// <summary>
	/// The points reach listeners unchanged from the provider.
	/// </summary>
	private void on_video_completed_listener(int points)
	{
		if (on_video_completed_event != null)
		{
			on_video_completed_event(points);
		}
	}

	private void on_video_aborted_listener()
	{
		if (on_video_aborted_event != null)
		{
			on_video_aborted_event();
		}
	}

	private void Awake()
	{
		MonoBehaviourSingleton<GCVideoAds>.Instance = this;
	}
}

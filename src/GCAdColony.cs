/*
 * Shows AdColony reward videos for one app and zone set in the inspector, and turns each video
 * result into either a completed event carrying the reward amount or an aborted event. setup wires
 * the result listener and configures the SDK; OnDestroy unwires it.
 */
using System;
using UnityEngine;

/// <summary>
/// Wraps AdColony's rewarded videos on Amazon builds, with the same members as GCSponsorPay.
/// </summary>
public class GCAdColony : MonoBehaviourSingleton<GCAdColony>
{
	#region Events
	public Action<int> on_video_completed_event;
	public Action on_video_aborted_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	private string m_app_id = string.Empty;
	[SerializeField]
	private string m_zone_id = string.Empty;
	#endregion

	#region Properties
	public bool VideoReady
	{
		get { return AdColony.IsVideoAvailable(m_zone_id); }
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Call once: each call adds the listener again, so one result would be raised once per call.
	/// </summary>
	public void setup()
	{
		AdColony.OnV4VCResult += on_v4vc_result_listener;
		AdColony.Configure(m_app_id, m_zone_id);
	}

	public void show_video()
	{
		AdColony.ShowV4VC(m_zone_id);
	}
	#endregion

	#region Event Listeners
	/// <summary>
	/// The currency name is dropped; only the amount reaches listeners.
	/// </summary>
	private void on_v4vc_result_listener(bool success, string currency_name, int amount)
	{
		if (success)
		{
			if (on_video_completed_event != null)
			{
				on_video_completed_event(amount);
			}
		}
		else if (on_video_aborted_event != null)
		{
			on_video_aborted_event();
		}
	}
	#endregion

	#region Unity Methods
	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		AdColony.OnV4VCResult -= on_v4vc_result_listener;
	}
	#endregion
}

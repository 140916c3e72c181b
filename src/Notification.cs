using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One local notification NotificationsManager may schedule: its time, the iOS alert texts, the
/// Android ticker, and what to do when the player opens it.
/// </summary>
public abstract class Notification : MonoBehaviour
{
	public abstract string Name { get; }
	public abstract DateTime FireTime { get; }
	public abstract string AlertActionText { get; }
	public abstract string AlertBodyText { get; }
	public abstract string AlertTitleText { get; }
	public abstract string TickerText { get; }
	public abstract Hashtable CustomData { get; }
	public abstract bool Schedulable { get; }

	public abstract void process_notification(Hashtable custom_data);
}

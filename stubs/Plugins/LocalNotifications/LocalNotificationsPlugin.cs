// Stands in for the OS local-notification service behind NotificationsManager. No device: scheduled
// notifications are kept in a list (Scheduled) and printed; open() plays the player opening one.
using System;
using System.Collections;
using System.Collections.Generic;

public static class LocalNotificationsPlugin
{
	public class ScheduledNotification
	{
		public string Name;
		public DateTime FireTime;
		public string AlertTitle;
		public string AlertBody;
		public string AlertAction;
		public string Ticker;
		public Hashtable CustomData;
	}

	public static event Action<string, Hashtable> on_notification_opened_event;

	public static List<ScheduledNotification> Scheduled { get; private set; } = new List<ScheduledNotification>();

	public static void schedule(ScheduledNotification notification)
	{
		cancel(notification.Name);
		Scheduled.Add(notification);
		UnityEngine.Debug.Log("LocalNotifications: " + notification.Name + " at " + notification.FireTime.ToString("ddd yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture) + ": " + notification.AlertBody);
	}

	public static void cancel(string name)
	{
		Scheduled.RemoveAll(x => x.Name == name);
	}

	public static void cancel_all()
	{
		Scheduled.Clear();
	}

	/// <summary>The player opens the scheduled notification of that name; false when none is scheduled.</summary>
	public static bool open(string name)
	{
		ScheduledNotification notification = Scheduled.Find(x => x.Name == name);
		if (notification == null)
		{
			return false;
		}
		Scheduled.Remove(notification);
		if (on_notification_opened_event != null)
		{
			on_notification_opened_event(notification.Name, notification.CustomData);
		}
		return true;
	}
}

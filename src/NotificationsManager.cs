using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Schedules the scene's Notifications with the OS when the application pauses or quits and cancels
/// them when it resumes. An opened notification goes to the Notification of that name.
/// </summary>
public class NotificationsManager
{
	#region SaveData
	const string ENABLED_SAVE_KEY = "NotificationsManager::Enabled";
	#endregion

	#region Attributes
	static NotificationsManager s_instance;
	#endregion

	#region Properties
	public static NotificationsManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new NotificationsManager();
			return s_instance;
		}
	}
	/// <summary>
	/// Kept in the save; turning it off cancels everything scheduled.
	/// </summary>
	public bool NotificationsEnabled
	{
		get
		{
			return SaveSystem.get_bool(ENABLED_SAVE_KEY, true);
		}
		set
		{
			SaveSystem.set_bool(ENABLED_SAVE_KEY, value);
			if (!value)
				LocalNotificationsPlugin.cancel_all();
		}
	}
	#endregion

	#region Constructors
	NotificationsManager()
	{
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		LocalNotificationsPlugin.on_notification_opened_event += on_notification_opened_listener;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Replaces whatever was scheduled with the schedulable notifications still to come.
	/// </summary>
	void schedule_all()
	{
		LocalNotificationsPlugin.cancel_all();
		if (!NotificationsEnabled)
			return;

		foreach (Notification notification in UnityEngine.Object.FindObjectsOfType<Notification>())
		{
			if (!notification.Schedulable || notification.FireTime <= DateTime.Now)
				continue;

			LocalNotificationsPlugin.schedule(new LocalNotificationsPlugin.ScheduledNotification()
			{
				Name = notification.Name,
				FireTime = notification.FireTime,
				AlertTitle = notification.AlertTitleText,
				AlertBody = notification.AlertBodyText,
				AlertAction = notification.AlertActionText,
				Ticker = notification.TickerText,
				CustomData = notification.CustomData,
			});
		}
	}
	#endregion

	#region Listeners
	void on_application_pause_listener(bool is_new_session_on_return)
	{
		schedule_all();
	}
	void on_application_quit_listener()
	{
		schedule_all();
	}
	void on_application_resume_listener(bool is_new_session)
	{
		LocalNotificationsPlugin.cancel_all();
	}
	void on_notification_opened_listener(string name, Hashtable custom_data)
	{
		foreach (Notification notification in UnityEngine.Object.FindObjectsOfType<Notification>())
		{
			if (notification.Name == name)
			{
				notification.process_notification(custom_data);
				return;
			}
		}
	}
	#endregion
}

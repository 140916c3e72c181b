using UnityEngine;
using System;

/// <summary>
/// Base class for game notifications.
/// Contains core logic and information for all game notifications.
/// </summary>
public abstract class GameNotificationBase : MonoBehaviour
{
	/// <summary>
	/// The type of notification.
	/// </summary>
	public abstract NotificationType NotificationType
	{
		get;
	}
	
	/// <summary>
	/// The time the notification was originally fired (unmodified by ABVariables) 
	/// </summary>
	public abstract DateTime OriginalFireTime
	{ 
		get;
	}
	
	/// <summary>
	/// Whether or not this notification can be scheduled in the OS
	/// </summary>
	public abstract bool Schedulable
	{
		get;
	}
	
	/// <summary>
	/// The current time the notification will fire. This time
	/// may be modified by ABVariables (defaults to OriginalFireTime).
	/// </summary>
	public DateTime FireTime
	{
		set;
		get;
	}

	/// <summary>
	/// The action text to display in the alert.
	/// </summary>
	public string AlertActionText
	{
		get
		{
			return m_alert_action_text;
		}
	}

	/// <summary>
	/// The body text to display in the alert.
	/// </summary>
	public string AlertBodyText
	{
		get
		{
			return m_alert_body_text;
		}
	}

	/// <summary>
	/// The title text to display in the alert.
	/// </summary>
	public string AlertTitleText
	{
		get
		{
			return m_alert_title_text;
		}
	}

	/// <summary>
	/// The ticker text of the notification.
	/// </summary>
	public string TickerText
	{
		get
		{
			return m_ticker_text;
		}
	}
	
	/// <summary>
	/// The amount to change when the notification is rewarded.
	/// </summary>
	public PlayerResourceChangeData PlayerResource
	{
		get
		{
			return m_reward;
		}
	}
	
	[SerializeField]
	private string m_alert_action_text;

	[SerializeField]
	private string m_alert_body_text;

	[SerializeField]
	private string m_alert_title_text;

	[SerializeField]
	private string m_ticker_text;
	
	[SerializeField]
	private PlayerResourceChangeData m_reward;
}

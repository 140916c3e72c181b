/*
 * Schedules an always-schedulable notification whose type is set in the inspector, firing m_days
 * after the moment OriginalFireTime is read, so each read moves it with the clock.
 */
using UnityEngine;

public class GameNotificationPlayerLapsed : GameNotificationBase
{
    [SerializeField] private double m_days;
    [SerializeField] private NotificationType m_notification_type = NotificationType.Invalid;

    public override NotificationType NotificationType
    {
        get
        {
            return m_notification_type;
        }
    }

    public override bool Schedulable
    {
        get
        {
            return true;
        }
    }

    public override System.DateTime OriginalFireTime
    {
        get
        {
            return System.DateTime.Now.AddDays(m_days);
        }
    }
}

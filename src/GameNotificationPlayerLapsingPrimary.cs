/*
 * Supplies an always-schedulable notification of a fixed type whose original fire time is m_days
 * after each read of the property.
 */
using UnityEngine;

public class GameNotificationPlayerLapsingPrimary : GameNotificationBase
{
    [SerializeField] private double m_days;

    public override NotificationType NotificationType
    {
        get
        {
            return NotificationType.PlayerLapsingSecondary;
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

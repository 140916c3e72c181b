/*
 * Adapts one game notification to the Notification interface: the name comes from the type's
 * number padded to two digits, e.g. 7 gives "Notification07"; fire time, texts and schedulability
 * come from the manager's notification of the same type; processing is passed back to the manager.
 */
using System.Collections;

public class NotificationMessenger : Notification
{
    [UnityEngine.SerializeField] private NotificationType m_notification_type = NotificationType.Invalid;

    public override string Name
    {
        get
        {
            return "Notification" + ((int)m_notification_type).ToString("00");
        }
    }

    public override System.DateTime FireTime
    {
        get
        {
            return GameNotification.FireTime;
        }
    }

    public override string AlertActionText
    {
        get
        {
            return GameNotification.AlertActionText;
        }
    }

    public override string AlertBodyText
    {
        get
        {
            return GameNotification.AlertBodyText;
        }
    }

    public override string AlertTitleText
    {
        get
        {
            return GameNotification.AlertTitleText;
        }
    }

    public override string TickerText
    {
        get
        {
            return GameNotification.TickerText;
        }
    }

    public override Hashtable CustomData
    {
        get
        {
            return null;
        }
    }

    public override bool Schedulable
    {
        get
        {
            return GameNotification.Schedulable;
        }
    }

    public override void process_notification(Hashtable custom_data)
    {
        MonoBehaviourSingleton<GameNotificationManager>.Instance.process_notification(m_notification_type, custom_data);
    }

    /// <summary>
    /// Each read asks the manager to refresh fire times, which it skips while m_updated is set
    /// until its zero-delay callback clears it, so reads close together share one pass.
    /// </summary>
    private GameNotificationBase GameNotification
    {
        get
        {
            return MonoBehaviourSingleton<GameNotificationManager>.Instance.get_notification(m_notification_type, true);
        }
    }
}

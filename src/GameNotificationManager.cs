using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that spaces out the child notifications' fire times and collects rewards from opened
/// notifications until they are paid out.
/// </summary>
public class GameNotificationManager : MonoBehaviourSingleton<GameNotificationManager>
{
    [SerializeField] private int m_blackout_period_start_hour;
    [SerializeField] private int m_blackout_period_end_hour;

    private Dictionary<PlayerResourceType, int> m_rewards_earned = new Dictionary<PlayerResourceType, int>();
    private List<GameNotificationBase> m_notifications;
    private bool m_updated;

    // The passed action is expected to take a single parameter of type GameNotificationBase
    public static Action<GameNotificationBase> on_game_notification_processed_event = null;

    /// <summary>
    /// Recomputes every schedulable fire time from OriginalFireTime, so repeated calls never
    /// compound earlier shifts.
    /// </summary>
    public void update_notification_fire_times()
    {
        // m_updated is cleared by a zero-delay wait, so all calls made within one frame share a
        // single pass.
        if (m_updated)
        {
            return;
        }

        //clamp the notification fire times around the blackout period.
        var schedulable_notifications = m_notifications.FindAll(x => x.Schedulable);
        // Each OriginalFireTime getter recomputes from DateTime.Now, and the sale one also rolls
        // its day at random, so every pass can give new times.
        schedulable_notifications.ForEach(x => x.FireTime = x.OriginalFireTime);
        schedulable_notifications.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));

        bool notifications_were_changed = false;

        // The three steps below can push times into each other's limits, so the whole pass repeats
        // until the blackout clamp moves nothing.
        do //loop until no notifications were changed.
        {
            //put the notifications into collections keyed by day.
            Dictionary<int, List<GameNotificationBase>> daily_notifications = new Dictionary<int, List<GameNotificationBase>>();

            foreach (var notification in schedulable_notifications)
            {
                // Groups by the day's number counted from year 1, so the same day of two months
                // stays apart and the days sort in date order.
                int day = (int)(notification.FireTime.Ticks / TimeSpan.TicksPerDay);
                if (!daily_notifications.ContainsKey(day))
                {
                    daily_notifications[day] = new List<GameNotificationBase>();
                }

                daily_notifications[day].Add(notification);
            }

            notifications_were_changed = false;

            bool groups_changed = false; //this is separate from notifications_were_changed so that the below do-while loop works. 

            List<int> days;
            do
            {
                groups_changed = false;

                //make sure we have at most ABVariables.NOTIFICATIONS_MAX_PER_DAY notifications per day.
                days = daily_notifications.Keys.ToList();
                days.Sort((x, y) => x.CompareTo(y));
                for (int i = 0; i < days.Count; ++i)
                {
                    List<GameNotificationBase> todays_notifications = daily_notifications[days[i]];
                    //cant use foreach here due to todays_notifications being modified in the loop.
                    todays_notifications.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));
                    // The latest notifications beyond the daily cap move to the next day at the
                    // blackout end hour, and a day bucket created this way forces another pass
                    // over the days.
                    if (todays_notifications.Count > ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value)
                    {
                        //loop over the extra notifications, which could be tried to fire tomorrow.
                        for (int j = todays_notifications.Count - 1; j >= ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value; j--)
                        {
                            // Example: with a cap of 2 and three on the 5th, the last one moves to
                            // the 6th at m_blackout_period_end_hour:00.
                            DateTime fire_time = todays_notifications[j].FireTime.AddDays(1);
                            int day = (int)(fire_time.Ticks / TimeSpan.TicksPerDay);

                            if (!daily_notifications.ContainsKey(day))
                            {
                                daily_notifications[day] = new List<GameNotificationBase>();
                                groups_changed = true;
                            }

                            // push extra notifications to their next try at the end of the blackout period tomorrow.
                            todays_notifications[j].FireTime = new DateTime(fire_time.Year, fire_time.Month, fire_time.Day, m_blackout_period_end_hour, 0, 0, 0, fire_time.Kind);
                            daily_notifications[day].Add(todays_notifications[j]);
                            todays_notifications.RemoveAt(j);
                            // Reassigns the same list instance, so the dictionary entry is
                            // unchanged.
                            daily_notifications[days[i]] = todays_notifications;
                        }
                    }
                }
            } while (groups_changed);

            //advance the notifications, sorting notifications by day and type, 
            //then advancing them if they are on the same day and type.
            groups_changed = false;
            // The day list is taken once here, so buckets are fixed while spacing runs.
            days = daily_notifications.Keys.ToList();
            days.Sort((x, y) => x.CompareTo(y));
            do
            {
                groups_changed = false;
                foreach (var day in days)
                {
                    var notifications = daily_notifications[day];
                    notifications.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));
                    for (int i = 1; i < notifications.Count; i++)
                    {
                        var current_notification = notifications[i];
                        var previous_notification = notifications[i - 1];

                        // On an exact tie the higher NotificationType moves later by the minimum
                        // gap, and the day is sorted and scanned again.
                        if (current_notification.FireTime == previous_notification.FireTime)
                        {
                            //select one notification to move later
                            if (current_notification.NotificationType < previous_notification.NotificationType) //for now to keep it simple I'm using type for advancement choice.
                            {
                                previous_notification.FireTime = previous_notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
                            }
                            else
                            {
                                current_notification.FireTime = current_notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
                            }

                            groups_changed = true;
                        }
                        else
                        {
                            // A later notification that falls within the minimum gap is pushed to
                            // exactly previous plus the gap. Example: a gap of 2 with times 10:00
                            // and 11:00 gives 10:00 and 12:00.
                            if (current_notification.FireTime <= previous_notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value))
                            {
                                // A shifted time can pass midnight while staying in this day's
                                // bucket. Only the blackout clamp below catches that.
                                current_notification.FireTime = previous_notification.FireTime.AddHours(ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
                            }
                        }
                    }
                }
            } while (groups_changed);

            foreach (var day in days)
            {
                foreach (var notification in daily_notifications[day])
                {
                    if (is_in_blackout_period(notification.FireTime))
                    {
                        notification.FireTime = clamp_around_blackout_period(notification.FireTime);
                        notifications_were_changed = true;
                    }
                }
            }
        } while (notifications_were_changed);

        m_updated = true;
        // Clears the guard on the next frame, so a later frame recomputes from fresh original
        // times.
        GameHelper.wait_to_call(this, () => { m_updated = false; }, 0.0f);


        // The message is only built in debug builds, and sorting here reorders the shared
        // m_notifications list.
        if (Debug.isDebugBuild)
        {
            m_notifications.Sort((x, y) => x.FireTime.CompareTo(y.FireTime));
            string message = m_notifications.Count + " Notifications Setup";

            foreach (var notification in m_notifications)
            {
                message += "\n" + notification.NotificationType.ToString() + ",  Schedulable: " + notification.Schedulable + (notification.Schedulable ? " , FireTime: " + notification.FireTime + " , OriginalFireTime: " + notification.OriginalFireTime : string.Empty);
            }
        }
    }

    public GameNotificationBase get_notification(NotificationType type, bool update_fire_times = false)
    {
        if (update_fire_times)
        {
            update_notification_fire_times();
        }

        // Returns null when no child has this type.
        return m_notifications.FirstOrDefault(x => x.NotificationType == type);
    }

    /// <summary>
    /// Records a resource's reward and schedules payout after the processed event fires.
    /// </summary>
    public void process_notification(NotificationType type, Hashtable custom_data)
    {
        GameNotificationBase notification = get_notification(type);

        //handle the reward consumption here.
        if (notification.PlayerResource.PlayerResourceType != PlayerResourceType.Invalid && 
            notification.PlayerResource.ChangeAmount > 0)
        {
            int amount_earned = 0;
            // Keeps only the largest amount per resource type until payout. Example: rewards of 5
            // then 3 gems pay 5, not 8.
            if (m_rewards_earned.TryGetValue(notification.PlayerResource.PlayerResourceType, out amount_earned))
            {
                //a resource can only get one reward
                if (notification.PlayerResource.ChangeAmount > amount_earned)
                {
                    m_rewards_earned[notification.PlayerResource.PlayerResourceType] = notification.PlayerResource.ChangeAmount;
                }
            }
            else
            {
                m_rewards_earned[notification.PlayerResource.PlayerResourceType] = notification.PlayerResource.ChangeAmount;
            }
        }

        if (on_game_notification_processed_event != null)
        {
            on_game_notification_processed_event(notification);
        }
        StartCoroutine(consume_rewards_coroutine());
    }

    /// <summary>
    /// Pays and clears every reward collected so far, so several coroutines started in one frame
    /// pay once.
    /// </summary>
    IEnumerator consume_rewards_coroutine()
    {
        //give rewards after the next fixed update, hopefully after the whole game has been loaded.
        yield return new WaitForFixedUpdate();

        foreach (var reward_kvp in m_rewards_earned)
        {
            PlayerResourceManager.Instance.add_amount(reward_kvp.Key, reward_kvp.Value, PlayerResourceSource.Notifications);
        }

        m_rewards_earned.Clear();
    }

    // only supports hours of 0-11 for now.
    private bool is_in_blackout_period(DateTime date)
    {
        // Assumes the start hour is later than the end hour so the window wraps midnight. Example:
        // start 22, end 8 blocks 22:00 to 07:59.
        return date.Hour >= m_blackout_period_start_hour ||
               date.Hour < m_blackout_period_end_hour;
    }

    // only supports hours of 0-11 for now.
    private DateTime clamp_around_blackout_period(DateTime date)
    {
        if (is_in_blackout_period(date))
        {
            // Before the end hour this gives the same day's end hour. After the start hour it
            // moves to the next day's end hour.
            DateTime possible_return = new DateTime(date.Year, date.Month, date.Day, m_blackout_period_end_hour, 0, 0, 0, date.Kind);
            if (possible_return < date)
            {
                possible_return = possible_return.AddDays(1);
            }
            return possible_return;
        }
        return date;
    }

    void Awake()
    {
        MonoBehaviourSingleton<GameNotificationManager>.Instance = this;
        m_notifications = new List<GameNotificationBase>(GetComponentsInChildren<GameNotificationBase>());
        // Assigns the property its own value, presumably so its setter side effects run at
        // startup.
        NotificationsManager.Instance.NotificationsEnabled = NotificationsManager.Instance.NotificationsEnabled;
    }
}

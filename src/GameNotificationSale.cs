/*
 * Schedules a sale notification only while the sale conditions hold. Its fire time picks a day
 * offset from m_fire_time_data by weighted random choice, then sets the weekend or weekday hour on
 * that date; each read of OriginalFireTime rolls again.
 */
using UnityEngine;
using System;

public class GameNotificationSale : GameNotificationBase
{
    [SerializeField] private int m_fire_time_weekday_hour;
    [SerializeField] private int m_fire_time_weekend_hour;
    [SerializeField] private SaleNotificationFireTimeData[] m_fire_time_data;

    public override NotificationType NotificationType
    {
        get
        {
            return NotificationType.Sale;
        }
    }

    public override bool Schedulable
    {
        get
        {
            return SaleCurrencyPremiumBase.are_sale_conditions_met();
        }
    }

    public override System.DateTime OriginalFireTime
    {
        get
        {
            DateTime scheduled_date = DateTime.Now.Add(TimeSpan.FromDays(WeightedObjectHelper.get_random_object(m_fire_time_data).Days)).ToLocalTime();
            int hour = scheduled_date.DayOfWeek == DayOfWeek.Saturday || scheduled_date.DayOfWeek == DayOfWeek.Sunday ? m_fire_time_weekend_hour : m_fire_time_weekday_hour;
            return new DateTime(scheduled_date.Year, scheduled_date.Month, scheduled_date.Day, hour, 0, 0, 0, scheduled_date.Kind);
        }
    }

    [Serializable]
    private class SaleNotificationFireTimeData : IWeightedObject
    {
        [SerializeField]
        private int m_days;
        [SerializeField]
        private int m_weight;

        [SerializeField]
        private float m_weekend_weight_multiplier;

        public int Days
        {
            get
            {
                return m_days;
            }
        }

        /// <summary>
        /// Weights are computed against today's date, so an offset landing on Saturday or Sunday is
        /// scaled, e.g. weight 3 with multiplier 1.5 gives CeilToInt(4.5) = 5.
        /// </summary>
        public int Weight
        {
            get
            {
                DateTime scheduled_date = DateTime.Now.Add(TimeSpan.FromDays(Days)).ToLocalTime();
                if (scheduled_date.DayOfWeek == DayOfWeek.Saturday ||
                    scheduled_date.DayOfWeek == DayOfWeek.Sunday)
                {
                    return Mathf.CeilToInt(m_weight * m_weekend_weight_multiplier);
                }

                return m_weight;
            }
        }
    }
}

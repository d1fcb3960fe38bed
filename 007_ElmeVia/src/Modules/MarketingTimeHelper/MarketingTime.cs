/*
 * Turns a date into the start or end of its marketing period, built from the time-of-day strings
 * in PublicVariables.CurrentMarketingTimeStart and CurrentMarketingTimeEnd. When the end time is
 * not after the start time the period crosses midnight, and the day it is anchored to depends on
 * the current clock time (DateTime.Now), not on the time part of the dateTime argument. Otherwise
 * both boundaries fall on dateTime's own date.
 */
using System;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.MarketingTimeHelper
{
    public class MarketingTime
    {
        /// <summary>
        /// 根据当前时间获取营销时间
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="isStart">是否获取开始时间</param>
        /// <returns></returns>
        public static DateTime GetMarketingTime(DateTime dateTime,bool isStart)
        {
            DateTime time = dateTime;
            // Both strings hold only a time, so each parses to today at that time; end at or
            // before start (e.g. start 06:00:00, end 02:00:00) means the period runs past
            // midnight.
            if (Convert.ToDateTime(PublicVariables.CurrentMarketingTimeEnd) <= Convert.ToDateTime(PublicVariables.CurrentMarketingTimeStart))
            {
                DateTime now = DateTime.Now;
                // At or before the start time the clock is still in the previous day's period,
                // e.g. at 03:00 with start 06:00 the period began yesterday.
                if (Convert.ToDateTime(now.ToString("HH:mm:ss")) <= Convert.ToDateTime(PublicVariables.CurrentMarketingTimeStart))
                {
                    if (isStart)
                    {
                        // Start is moved to the day before dateTime, e.g. day D becomes D-1 at
                        // 06:00.
                        DateTime dateTaget = dateTime.AddDays(-1);
                        var dateString = dateTaget.ToString("yyyy-MM-dd") + " " + PublicVariables.CurrentMarketingTimeStart;
                        time = Convert.ToDateTime(dateString);
                    }
                    else
                    {
                        var dateString = dateTime.ToString("yyyy-MM-dd") + " " + PublicVariables.CurrentMarketingTimeEnd;
                        time = Convert.ToDateTime(dateString);
                    }
                }
                else
                {
                    if (isStart)
                    {
                        var dateString = dateTime.ToString("yyyy-MM-dd") + " " + PublicVariables.CurrentMarketingTimeStart;
                        time = Convert.ToDateTime(dateString);
                    }
                    else
                    {
                        // After the start time the period ends on the next day, e.g. at 10:00 the
                        // end is D+1 at 02:00.
                        DateTime dateTaget = dateTime.AddDays(1);
                        var dateString = dateTaget.ToString("yyyy-MM-dd") + " " + PublicVariables.CurrentMarketingTimeEnd;
                        time = Convert.ToDateTime(dateString);
                    }
                }
            }
            else
            {
                // A period that does not cross midnight has both boundaries on dateTime's date.
                if (isStart)
                {
                    var dateString = dateTime.ToString("yyyy-MM-dd") + " " + PublicVariables.CurrentMarketingTimeStart;
                    time = Convert.ToDateTime(dateString);
                }
                else {
                    var dateString = dateTime.ToString("yyyy-MM-dd") + " " + PublicVariables.CurrentMarketingTimeEnd;
                    time = Convert.ToDateTime(dateString);
                }
            }
            return time;
        }
    }
}

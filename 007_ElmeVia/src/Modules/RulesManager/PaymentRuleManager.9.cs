/*
 * Computes parking-style fees from time-rule sessions fetched through TimeRulesManager.
 * CalculateMoney is the main path: it finds how long the stay has lasted up to now, applies any
 * free-minute allowance, charges whole days with CalculateFullDayMoney and charges the remaining
 * part of the day session by session between the entry and current clock hours.
 * CalculatePeriodMoney and CalculateAbMoney are separate per-unit helpers that take their rates
 * from the same session records.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// Charges each session by whole i_xsd units of its span, counting a partial unit as a full
        /// one. For example, span 5 with i_xsd 2 gives 2 units, and since 5 &gt; 4 a third is
        /// added, for 3 × f_xsd_money.
        /// </summary>
        private decimal CalculatePeriodMoney(List<GarviTro.base_time_rules_session> baseRulesSessions)
        {
            if (baseRulesSessions == null || baseRulesSessions.Count == 0)
            {
                return 0.0m;
            }
            decimal returnValue = 0.0m;
            foreach (var item in baseRulesSessions)
            {
                returnValue += (decimal)Convert.ToInt32((item.i_end.Value - item.i_start.Value) / item.i_xsd.Value) * item.f_xsd_money.Value;
                if ((item.i_end.Value - item.i_start.Value) > Convert.ToInt32((item.i_end.Value - item.i_start.Value) / item.i_xsd.Value) * item.i_xsd.Value)
                {
                    returnValue += item.f_xsd_money.Value;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns 0 when either argument is null or no exceeding-billing record exists for the
        /// rule; otherwise it returns the session's f_xsd_money unchanged. The times argument is
        /// not read.
        /// </summary>
        private decimal CalculateAbMoney(GarviTro.base_time_rules_session bll_base_time_rules_session,GarviTro.base_time_rules baseRulesModel,int times)
        {
            if (baseRulesModel == null || bll_base_time_rules_session == null)
            {
                return 0.0m;
            }
            List<GarviTro.base_time_rules_exceed_billing> modelList = new GarviTro.BLL.BaseDataManagement.TimeRulesManager().getCcjfModelList(baseRulesModel.id, 3, 1);
            if(modelList == null || modelList.Count == 0)
            {
                return 0.0m;
            }
            decimal returnValue = 0.0m;
            var ccjfModel = modelList[0];
            returnValue = bll_base_time_rules_session.f_xsd_money.Value;
            return returnValue;
        }
        private decimal CalculateMoney(long diffSecond, GarviTro.base_time_rules rulesModel, DateTime enterTime)
        {
            if (rulesModel == null)
            {
                return 0.0m;
            }
            decimal totalMoney = 0.0m;
            // Sessions for this rule; the method returns 0 when there are none.
            var periodList = new GarviTro.BLL.BaseDataManagement.TimeRulesManager().getCCModelList(rulesModel.id, 3);
            if (periodList == null || periodList.Count == 0)
            {
                return 0.0m;
            }
            TimeSpan enterTimeSpan = new TimeSpan(enterTime.Ticks);
            // Clock time of entry in hours as a decimal: hour plus the fraction of the current
            // hour, so 14:30 gives 14.5.
            decimal perHour = Convert.ToDecimal(string.Format("{0}", enterTimeSpan.Hours + (enterTimeSpan.TotalHours - Math.Floor(enterTimeSpan.TotalHours))));

            DateTime startTime = new DateTime(1970, 1, 1);
            string timeStr = ((long)(enterTime - startTime).TotalSeconds).ToString();
            var timeNow = ((long)(DateTime.Now - startTime).TotalSeconds).ToString();
            // Elapsed whole seconds from entry to now, taken from both times as seconds since
            // 1970.
            long stayedSeconds = Convert.ToInt64(timeNow) - Convert.ToInt64(timeStr);

            long diffMinute = stayedSeconds / 60;
            decimal totalHours = Convert.ToDecimal(string.Format("{0}", stayedSeconds * 1.0 / 3600));

            // With a free allowance, its fixed fee is always charged. A stay within the free
            // minutes ends here; otherwise the entry clock is pushed past the free period,
            // wrapping at midnight, so 23.5 with 60 free minutes becomes 0.5.
            if (rulesModel.i_fz_mfz > 0)
            {
                totalMoney = rulesModel.f_fz_mfz_money.Value;
                if (rulesModel.i_fz_mfz >= diffMinute)
                {
                    return totalMoney;
                }
                decimal freeHours = Convert.ToDecimal(string.Format("{0}", rulesModel.i_fz_mfz / 60.0));
                perHour += freeHours;
                if (perHour > 24)
                {
                    perHour -= 24;
                }
                totalHours -= freeHours;
            }

            decimal day = totalHours / 24;
            // Only stays of more than 24 chargeable hours get full days, counted by floor: 50
            // hours gives 2 days. The partial-day charge below still uses only clock hours of
            // entry and now.
            if (day > 1)
            {
                totalMoney += CalculateFullDayMoney(periodList) * Convert.ToInt32(Math.Floor(day));
            }

            System.TimeSpan enterTimeSpan1 = new System.TimeSpan(DateTime.Now.Ticks);
            decimal perHour1 = Convert.ToDecimal(string.Format("{0}", enterTimeSpan1.Hours + (enterTimeSpan1.TotalHours - Math.Floor(enterTimeSpan1.TotalHours))));

            // perHour1 is the current clock hour. FilterPeriodSessions picks the sessions that
            // take part for the span from perHour to perHour1.
            var calculateModelList = FilterPeriodSessions(periodList, perHour, perHour1);
            if (calculateModelList == null || calculateModelList.Count <= 0)
            {
                return decimal.Round(totalMoney, 2);
            }

            decimal diffHour = 0.0m;
            // Each charged piece becomes minutes divided by the unit length i_fzd, rounded up,
            // times f_fzd_money. Sessions with a non-positive unit are skipped. perHour1 > perHour
            // means the span stays within one day; otherwise it crosses midnight and sessions can
            // be charged in full or from both ends.
            foreach (var item in calculateModelList)
            {
                if (item.i_fzd <= 0)
                {
                    continue;
                }
                if (item.i_start > perHour)
                {
                    if (perHour1 > perHour)
                    {
                        if (item.i_end < perHour1)
                        {
                            totalMoney += Math.Ceiling(Convert.ToDecimal(item.i_end.Value - item.i_start.Value) * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                        }
                        else
                        {
                            diffHour = perHour1 - item.i_start.Value;
                            totalMoney += Math.Ceiling(diffHour * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                        }
                    }
                    else
                    {
                        totalMoney += Math.Ceiling(Convert.ToDecimal(item.i_end.Value - item.i_start.Value) * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                    }
                }
                else if (item.i_start <= perHour)
                {
                    if (perHour1 > perHour)
                    {
                        if (item.i_end <= perHour1)
                        {
                            totalMoney += Math.Ceiling(Math.Abs(item.i_end.Value - perHour) * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                        }
                        else
                        {
                            // For example, with entry 9.0, now 10.25, session 8–12, a 30-minute
                            // unit and price 2, this gives 75 minutes, 3 units, 6.
                            diffHour = perHour1 - perHour;
                            totalMoney += Math.Ceiling(diffHour * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                        }
                    }
                    else if (perHour1 >= item.i_end)
                    {
                        totalMoney += Math.Ceiling(Convert.ToDecimal(item.i_end.Value - item.i_start.Value) * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                    }
                    else
                    {
                        // Both pieces can apply to one session when the span wraps: entry to
                        // session end before midnight, and session start to now after it.
                        if (perHour <= item.i_end && perHour >= perHour1)
                        {
                            totalMoney += Math.Ceiling(Math.Abs(item.i_end.Value - perHour) * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                        }
                        if (perHour1 >= item.i_start)
                        {
                            diffHour = perHour1 - item.i_start.Value;
                            totalMoney += Math.Ceiling(diffHour * 60 / item.i_fzd.Value) * item.f_fzd_money.Value;
                        }
                    }
                }
            }
            // decimal.Round uses banker's rounding to two places.
            return decimal.Round(totalMoney, 2);
        }

        /// <summary>
        /// Prices one day of sessions without rounding units up. For example, a session from 8 to
        /// 20 with a 60-minute unit at 1.5 gives 12 × 1.5 = 18.
        /// </summary>
        private decimal CalculateFullDayMoney(List<GarviTro.base_time_rules_session> baseRulesSessions)
        {
            if (baseRulesSessions == null || baseRulesSessions.Count == 0)
            {
                return 0.0m;
            }
            decimal totalMoney = 0.0m;
            foreach (var item in baseRulesSessions)
            {
                if (item.i_fzd <= 0)
                {
                    continue;
                }
                totalMoney += Convert.ToDecimal(item.i_end.Value - item.i_start.Value) * 60 / item.i_fzd.Value * item.f_fzd_money.Value;
            }
            return totalMoney;
        }
    }
}

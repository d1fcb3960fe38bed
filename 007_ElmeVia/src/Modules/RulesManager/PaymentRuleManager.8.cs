/*
 * Computes parking charges from time-of-day billing rules. CalculateTimeSegmentFee charges whole
 * days at the full-day fee, then walks the segments that CalculateTimesegment picks between the
 * entry hour and the current hour, adding block charges and per-segment exceed fees. Rule sessions
 * and exceed billings are read through TimeRulesManager by the rule's i_id.
 * CalculateSessionMinuteFee prices a single segment from the first exceed billing, and
 * CalculateSessionsTotalFee sums each segment's length times its f_mxs_money rate. Hours are
 * decimal time-of-day values, such as 14.75 for 14:45.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 收费规则类
    /// </summary>
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 按停车分钟数计算单个时段的费用
        /// </summary>
        /// <param name="session">计费时段</param>
        /// <param name="o">计费规则</param>
        /// <param name="minutes">停车分钟数</param>
        /// <returns>时段费用</returns>
        private decimal CalculateSessionMinuteFee(base_time_rules_session session, base_time_rules o, int minutes)
        {
            if (o == null || session == null)
            {
                return 0.0m;
            }
            if (minutes == 0)
            {
                return 0.0m;
            }
            // Only the first returned billing is used, and its i_cc_lx chooses the mode. A null
            // i_cc_lx, or any value other than 0 or 1, yields 0; a value of 0 charges the
            // segment's full f_mxs_money whatever the minutes.
            List<base_time_rules_exceed_billing> billings = new TimeRulesManager().getCcjfModelList(o.i_id, 3, 0);
            if (billings == null || billings.Count == 0)
            {
                return 0.0m;
            }
            decimal decMoney = 0;
            base_time_rules_exceed_billing billing = billings[0];
            if (!billing.i_cc_lx.HasValue)
            {
                return decMoney;
            }
            if (billing.i_cc_lx.Value == 0)
            {
                return session.f_mxs_money.Value;
            }
            if (billing.i_cc_lx.Value == 1)
            {
                // More than 60 minutes costs the full f_mxs_money. Within 60 minutes, minutes
                // inside i_ccfz_start..i_ccfz_end are prorated by i_fzjf, minutes above the end
                // cost the full amount, and minutes below the start cost nothing. Example:
                // f_mxs_money 6, i_fzjf 10, range 15 to 30 and 20 minutes gives 6 / 60 * 10 = 1.
                if (minutes > 60)
                {
                    return session.f_mxs_money.Value;
                }
                if (minutes >= billing.i_ccfz_start && minutes <= billing.i_ccfz_end)
                {
                    //按分钟计费
                    decMoney += session.f_mxs_money.Value / 60 * billing.i_fzjf.Value;
                }
                else if (minutes > billing.i_ccfz_end)
                {
                    decMoney += session.f_mxs_money.Value;
                }
            }
            return decMoney;
        }

        /// <summary>
        /// 计算所有时段的总金额
        /// </summary>
        /// <param name="sessions">计费时段</param>
        /// <returns>总金额</returns>
        private decimal CalculateSessionsTotalFee(List<base_time_rules_session> sessions)
        {
            if (sessions == null || sessions.Count == 0)
            {
                return 0.0m;
            }
            decimal monTotal = 0;
            foreach (base_time_rules_session item in sessions)
            {
                // Each segment contributes its length in hours times f_mxs_money, so 8 to 12 at 3
                // gives 12. A null i_start, i_end or f_mxs_money makes .Value throw
                // InvalidOperationException.
                monTotal += (item.i_end.Value - item.i_start.Value) * item.f_mxs_money.Value;
            }
            return monTotal;
        }

        /// <summary>
        /// 按时段计算停车费用
        /// </summary>
        /// <param name="lStartTimes">入场时间戳</param>
        /// <param name="o">计费规则</param>
        /// <param name="dtStart">入场时间</param>
        /// <returns>停车费用</returns>
        private decimal CalculateTimeSegmentFee(long lStartTimes, base_time_rules o, DateTime dtStart)
        {
            if (o == null)
            {
                return 0.0m;
            }
            decimal decTotalMoneyResult = 0;
            List<base_time_rules_session> models = new TimeRulesManager().getCCModelList(o.i_id, 2);
            if (models == null || models.Count == 0)
            {
                return 0.0m;
            }
            // A TimeSpan built from DateTime ticks has Hours and Minutes equal to the time of day,
            // so 14:45 becomes startHour 14.75; seconds are dropped.
            TimeSpan tsStart = new TimeSpan(dtStart.Ticks);
            decimal startHour = Convert.ToDecimal(tsStart.Hours + tsStart.Minutes / 60.0);
            string strStartDate = Common.GetDateTimeWeihao(dtStart);
            string strEndDate = Common.GetDateTimeWeihao(DateTime.Now);

            // The difference is treated as seconds: dividing by 3600 gives hours, and dividing
            // those by 24 gives days.
            long intShijiancha = Common.DateTimeToStampTimeM(strEndDate) - Common.DateTimeToStampTimeM(strStartDate);
            decimal decTotalHours = Convert.ToDecimal(intShijiancha * 1.0 / 3600.0);
            decimal decDays = decTotalHours / 24;
            // The cast keeps only complete days, so 50 hours is 2.08 days and adds two full-day
            // fees. The remaining part of the stay is priced below through the segments by time of
            // day.
            if (decDays >= 1)
            {
                //整天部分按全天费用计算
                decTotalMoneyResult += CalculateDayFee(models) * (int)decDays;
            }

            TimeSpan tsNow = new TimeSpan(DateTime.Now.Ticks);
            decimal nowHour = Convert.ToDecimal(tsNow.Hours + tsNow.Minutes / 60.0);
            // minutes stays 0 except in the branch for stays of an hour or less, and every
            // CalculateSessionExceedFee call below receives this value.
            int minutes = 0;
            decimal decSpan = 0;

            //根据时间段来分配扣费
            List<base_time_rules_session> TimeSegment = CalculateTimesegment(models, startHour, nowHour);
            // With no segments in range, only the whole-day total is returned, passed through
            // TzxConvert.ToDecimal with 2.
            if (TimeSegment == null || TimeSegment.Count <= 0)
            {
                return TzxConvert.ToDecimal(decTotalMoneyResult, 2);
            }

            base_time_rules_session model = null;
            if (TimeSegment.Count == 1)
            {
                model = TimeSegment[0];
                // A single segment is charged for the whole hours between entry and now, wrapping
                // past midnight. Entry 22.5 and now 1.25 gives 2.75, which is truncated to 2,
                // divided by i_xsd and multiplied by f_xsd_money.
                if (nowHour >= startHour)
                {
                    decSpan = nowHour - startHour;
                }
                else
                {
                    //跨天
                    decSpan = 24 - startHour + nowHour;
                }
                decTotalMoneyResult += (int)decSpan / model.i_xsd.Value * model.f_xsd_money.Value;
            }
            else if (decTotalHours <= 1)
            {
                //不足一小时按分钟计算
                minutes = (int)(intShijiancha / 60);
                // For stays of an hour or less, only the segment containing the entry hour is
                // chosen, and its charge comes solely from the exceed fee added after the branch.
                foreach (base_time_rules_session item in TimeSegment)
                {
                    if (item.i_start <= startHour && startHour <= item.i_end)
                    {
                        model = item;
                        break;
                    }
                }
            }
            else
            {
                foreach (base_time_rules_session item in TimeSegment)
                {
                    // For segments starting at or after entry on a same-day stay, one ending by
                    // now is charged in full blocks. The segment containing now first settles the
                    // previous model's exceed fee, is charged from its start to now, and becomes
                    // model. On an overnight stay, such segments are charged in full.
                    if (item.i_start >= startHour)
                    {
                        if (nowHour >= startHour)
                        {
                            if (item.i_end <= nowHour)
                            {
                                decTotalMoneyResult += (item.i_end.Value - item.i_start.Value) / item.i_xsd.Value * item.f_xsd_money.Value;
                            }
                            else
                            {
                                decTotalMoneyResult += CalculateSessionExceedFee(model, o, minutes);
                                decSpan = nowHour - item.i_start.Value;
                                decTotalMoneyResult += (int)decSpan / item.i_xsd.Value * item.f_xsd_money.Value;
                                model = item;
                            }
                        }
                        else
                        {
                            decTotalMoneyResult += (item.i_end.Value - item.i_start.Value) / item.i_xsd.Value * item.f_xsd_money.Value;
                        }
                    }
                    else if (item.i_start < startHour)
                    {
                        // For segments starting before entry on a same-day stay, one ending before
                        // now is charged from entry to its end plus its own exceed fee. Otherwise
                        // the segment holds both entry and now, so it is charged from entry to now
                        // and becomes model.
                        if (nowHour >= startHour)
                        {
                            if (item.i_end < nowHour)
                            {
                                decTotalMoneyResult += (int)(item.i_end.Value - startHour) / item.i_xsd.Value * item.f_xsd_money.Value;
                                decTotalMoneyResult += CalculateSessionExceedFee(item, o, minutes);
                            }
                            else
                            {
                                decTotalMoneyResult += CalculateSessionExceedFee(model, o, minutes);
                                decSpan = nowHour - startHour;
                                decTotalMoneyResult += (int)decSpan / item.i_xsd.Value * item.f_xsd_money.Value;
                                model = item;
                            }
                        }
                        else
                        {
                            //跨天
                            if (nowHour > item.i_end)
                            {
                                // On an overnight stay where now is past this segment, the full
                                // segment is charged. Its exceed fee is added only when dividing
                                // the length by i_xsd and multiplying back loses a remainder.
                                decTotalMoneyResult += (item.i_end.Value - item.i_start.Value) / item.i_xsd.Value * item.f_xsd_money.Value;
                                int sessionLength = item.i_end.Value - item.i_start.Value;
                                if (sessionLength > sessionLength / item.i_xsd.Value * item.i_xsd.Value)
                                {
                                    decTotalMoneyResult += CalculateSessionExceedFee(item, o, minutes);
                                }
                            }
                            else
                            {
                                // When entry lies inside this segment on the entry day, the
                                // segment is charged from entry to its end plus its exceed fee.
                                if (startHour < item.i_end && startHour > nowHour)
                                {
                                    decTotalMoneyResult += (int)(item.i_end.Value - startHour) / item.i_xsd.Value * item.f_xsd_money.Value;
                                    decTotalMoneyResult += CalculateSessionExceedFee(item, o, minutes);
                                }
                                // When now has also passed the segment's start on the following
                                // day, the previous model's exceed fee is settled, the part from
                                // the segment start to now is charged, and the segment becomes
                                // model.
                                if (nowHour > item.i_start)
                                {
                                    decTotalMoneyResult += CalculateSessionExceedFee(model, o, minutes);
                                    decSpan = nowHour - item.i_start.Value;
                                    decTotalMoneyResult += (int)decSpan / item.i_xsd.Value * item.f_xsd_money.Value;
                                    model = item;
                                }
                            }
                        }
                    }
                }
            }

            // model holds the segment that reached the current time, or the entry segment for
            // short stays. Its exceed fee is added once here before the total is passed through
            // TzxConvert.ToDecimal with 2.
            if (model != null)
            {
                decTotalMoneyResult += CalculateSessionExceedFee(model, o, minutes);
            }
            return TzxConvert.ToDecimal(decTotalMoneyResult, 2);
        }
    }
}

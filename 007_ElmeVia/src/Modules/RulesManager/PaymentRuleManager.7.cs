/*
 * Works out the money owed for a timed stay under a time-rule model, from a start time up to the
 * current time. It fetches the rule's sessions, takes any opening free period off the front, and
 * charges whole days at the day amount. The rest of the span is then matched against the sessions
 * it crosses, using decimal hours of the day. Whole hours are charged at each session's
 * f_mxs_money. Leftover minutes are carried in restMinutes and billed through
 * getSessionMinutesMoney against the session held in last, which is reassigned as the walk moves
 * on.
 */
using System;
using System.Collections.Generic;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Runtime.CompilerServices;
namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// Returns 0 when the model is missing or has no sessions. If the elapsed minutes fit
        /// inside the opening free period, it returns f_fz_mfz_money. Otherwise the result is
        /// rounded to two decimals. The id parameter is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal getTimeRulesMoney(long id, base_time_rules model, DateTime start_time)
        {
            //如果规则不存在则返回0
            if (model == null)
            {
                return 0;
            }
            decimal result = 0;
            // The sessions are looked up by the model's id with a fixed second argument of 1.
            List<base_time_rules_session> r = TimeRulesManager.getInstance().getCCModelList(model.id, 1);
            if (r == null)
            {
                return 0;
            }
            if (r.Count == 0)
            {
                return 0;
            }
            // A TimeSpan built from the DateTime ticks gives the time of day, so 14:30 becomes
            // startHour 14.5.
            TimeSpan tsss = new TimeSpan(start_time.Ticks);
            decimal startHour = (decimal)(tsss.Hours + tsss.Minutes / 60.0);
            string dstime = (string)GarviTro.Tool.StringHelper.getFormatShortDateTime(start_time);
            string detime = (string)GarviTro.Tool.StringHelper.getFormatShortDateTime(GarviTro.Tool.TimeHelper.getCurrentDateTime());
            // The difference is treated as seconds: h1 divides it by 3600 for hours and minutes
            // divides it by 60.
            Int64 ranges = GarviTro.Tool.StringHelper.ConvertDateTimeInt(detime) - GarviTro.Tool.StringHelper.ConvertDateTimeInt(dstime);
            decimal h1 = (decimal)(ranges * 1.0 / 3600.0);
            long minutes = ranges / 60;
            //开场免费时间
            if (model.i_fz_mfz > 0)
            {
                // The free period carries its own fixed amount, and every later charge is added on
                // top of it.
                result = model.f_fz_mfz_money.Value;
                if (model.i_fz_mfz >= minutes)
                {
                    return result;
                }
                // Billing starts after the free minutes: a start of 23.5 with 60 free minutes
                // moves to 24.5 and wraps to 0.5, and h1 shrinks by the same hour.
                decimal dm = (decimal)(model.i_fz_mfz.Value / 60.0);
                startHour = startHour + dm;
                if (startHour > 24)
                {
                    startHour = startHour - 24;
                }
                h1 = h1 - dm;
            }
            // Whole days are charged only when more than one day has passed: h1 = 50 gives days ≈
            // 2.08, so twice the day amount.
            decimal days = h1 / 24;
            if (days > 1)
            {
                result += getDayRulesMoney(r) * (int)days;
            }
            TimeSpan nowSpan = new TimeSpan(GarviTro.Tool.TimeHelper.getCurrentDateTime().Ticks);
            decimal endHour = (decimal)(nowSpan.Hours + nowSpan.Minutes / 60.0);
            // Sessions are chosen from the two hours of the day only, so an end hour at or below
            // startHour means the span crosses midnight.
            List<base_time_rules_session> sessions = getRangeSessionList(r, startHour, endHour);
            int restMinutes = 0;
            decimal restHours = 0;
            if (sessions == null || sessions.Count <= 0)
            {
                return Math.Round(result, 2);
            }
            base_time_rules_session last = null;
            if (sessions.Count == 1)
            {
                // With one session, the span wraps when needed: start 22.5 and end 1.25 give 2.75
                // hours, which charges 2 hours and leaves 45 minutes.
                last = sessions[0];
                if (endHour > startHour)
                {
                    restHours = endHour - startHour;
                }
                else
                {
                    restHours = 24 - startHour + endHour;
                }
                result += Math.Floor(restHours) * last.f_mxs_money.Value;
                restMinutes = (int)((restHours - (int)restHours) * 60);
            }
            else if (h1 <= 1)
            {
                // Spans of an hour or less are charged only as minutes, on the first session that
                // contains startHour. If none does, last stays null and nothing more is added.
                restMinutes = (int)(ranges / 60 - (model.i_fz_mfz > 0 ? model.i_fz_mfz.Value : 0));
                foreach (base_time_rules_session item in sessions)
                {
                    if (item.i_start <= startHour && startHour <= item.i_end)
                    {
                        last = item;
                        break;
                    }
                }
            }
            else
            {
                // Sessions wholly inside the span are charged in full. The session that holds
                // endHour first settles the minutes still pending on the previous last, then
                // charges whole hours up to endHour and becomes the new last.
                foreach (base_time_rules_session item in sessions)
                {
                    if (item.i_start >= startHour)
                    {
                        if (endHour > startHour)
                        {
                            if (item.i_end <= endHour)
                            {
                                result += (decimal)(item.i_end.Value - item.i_start.Value) * item.f_mxs_money.Value;
                            }
                            else
                            {
                                result += getSessionMinutesMoney(last, model, restMinutes);
                                restHours = endHour - (decimal)item.i_start.Value;
                                result += Math.Floor(restHours) * item.f_mxs_money.Value;
                                restMinutes = (int)((restHours - (int)restHours) * 60);
                                last = item;
                            }
                        }
                        else
                        {
                            result += (decimal)(item.i_end.Value - item.i_start.Value) * item.f_mxs_money.Value;
                        }
                    }
                    else if (item.i_start < startHour)
                    {
                        if (endHour > startHour)
                        {
                            if (item.i_end < endHour)
                            {
                                // For the session holding the start, whole hours run from
                                // startHour to its end. Start 9.25 to end 12 charges 2 hours, plus
                                // 45 minutes for the broken first hour.
                                result += (int)((decimal)item.i_end.Value - startHour) * item.f_mxs_money.Value;
                                if ((int)((decimal)item.i_end.Value - startHour) < (decimal)item.i_end.Value - startHour)
                                {
                                    result += getSessionMinutesMoney(item, model, (int)((1 - (startHour - (int)startHour)) * 60));
                                }
                            }
                            else
                            {
                                result += getSessionMinutesMoney(last, model, restMinutes);
                                restHours = endHour - startHour;
                                result += Math.Floor(restHours) * item.f_mxs_money.Value;
                                restMinutes = (int)((restHours - (int)restHours) * 60);
                                last = item;
                            }
                        }
                        else
                        {
                            // When the span wraps, a session that starts before startHour and ends
                            // by endHour lies in the next day's part, so it is charged in full.
                            if (endHour >= item.i_end)
                            {
                                result += (decimal)(item.i_end.Value - item.i_start.Value) * item.f_mxs_money.Value;
                            }
                            else
                            {
                                if (startHour < item.i_end && startHour >= endHour)
                                {
                                    result += (int)((decimal)item.i_end.Value - startHour) * item.f_mxs_money.Value;
                                    if ((int)((decimal)item.i_end.Value - startHour) < (decimal)item.i_end.Value - startHour)
                                    {
                                        result += getSessionMinutesMoney(item, model, (int)((1 - (startHour - (int)startHour)) * 60));
                                    }
                                }
                                if (endHour >= item.i_start)
                                {
                                    result += getSessionMinutesMoney(last, model, restMinutes);
                                    restHours = endHour - (decimal)item.i_start.Value;
                                    result += Math.Floor(restHours) * item.f_mxs_money.Value;
                                    restMinutes = (int)((restHours - (int)restHours) * 60);
                                    last = item;
                                }
                            }
                        }
                    }
                }
            }
            // The minutes left over from the last session reached are charged here, after the
            // loop.
            if (last != null)
            {
                result += getSessionMinutesMoney(last, model, restMinutes);
            }
            return Math.Round(result, 2);
        }
    }
}

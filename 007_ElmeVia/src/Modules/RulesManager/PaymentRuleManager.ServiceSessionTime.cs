/*
 * Works out how much of a stay falls inside a billing rule's daily service window, and picks which
 * configured service sessions overlap a user's hour range. getFWTimeInDay loads the fee model for
 * a time rule and turns start and stop into fractional hours of the day. It counts whole days
 * times the window length, adds the overlap of the leftover partial day, and returns the total in
 * seconds. The two intersection helpers scan a session list and keep the sessions whose start/end
 * range touches the user's range; the cross-day variant shifts each session by 24 hours only while
 * testing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Common;
using GarviTro;
using System.Windows;
using ObleTra;
using BelleRa;
using System.Data.Entity;
namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        #region  自动分配强制多少时间
        /// <summary>
        /// 获取服务时长（单位：秒）  
        /// </summary>
        /// <param name="ktDateTime">开通时间</param>
        /// <param name="stopTime">结束时间</param>
        /// <param name="jfgzModel">计费规则</param>
        public long getFWTimeInDay(DateTime ktDateTime, DateTime stopTime, base_time_rules jfgzModel)
        {
            base_time_rules_fee feeJFGZModel;
            decimal hour = 0;   //每日服务时长  
            string KTDate, StopTimeDate;

            decimal StopHourValue, KTHourValue;
            long hoursbtw = 0;
            decimal hours = 0;
            decimal days = 0;
            int Th = 0;
            int _start, _end;

            if (jfgzModel != null)
            {
                // The fee model is looked up by the rule's key, its billing type and its segment
                // type (0 when that is null); a null rule or a missing fee model yields 0 seconds.
                feeJFGZModel = GarviTro.BLL.BaseDataManagement.TimeRulesManager.Instance.getFwfModel(jfgzModel.pk, (int)jfgzModel.i_jfgz_type, jfgzModel.i_fsdjf_type.GetValueOrDefault());
            }
            else
            {
                return 0;
            }
            if (feeJFGZModel == null)
            {
                return 0;
            }
            hour = 0;
            // The stop time keeps seconds, while the start value below keeps only hours and
            // minutes; for example 14:30:00 becomes 14.5.
            StopHourValue = Convert.ToDecimal(stopTime.Hour.ToString()) + (Convert.ToDecimal(stopTime.Minute.ToString()) / 60) + (Convert.ToDecimal(stopTime.Second.ToString()) / 3600);
            StopTimeDate = QuaviNex.Common.ToolsFunction.timeToTimeStamp(stopTime);
            KTDate = QuaviNex.Common.ToolsFunction.timeToTimeStamp(ktDateTime);
            KTHourValue = Convert.ToDecimal(ktDateTime.Hour.ToString()) + (Convert.ToDecimal(ktDateTime.Minute.ToString()) / 60);
            // The division by 3600 below treats this difference as seconds.
            hoursbtw = Convert.ToInt64(StopTimeDate) - Convert.ToInt64(KTDate);
            hours = Convert.ToDecimal(string.Format("", hoursbtw * 1.0 / 3600.0));
            days = hours / 24;
            _end = feeJFGZModel.i_fwf_end.Value;
            _start = feeJFGZModel.i_fwf_start.Value;
            // Both window bounds must be set, because .Value throws on a null. An end above 24
            // marks a window that runs past midnight.
            Th = feeJFGZModel.i_fwf_end.Value - feeJFGZModel.i_fwf_start.Value;
            //服务时段超过24小时按24小时计算
            if (Th > 24)
            {
                // A window longer than a day is capped, e.g. start 8 and end 40 become Th 24 and
                // end 32.
                Th = 24;
                _end = _start + 24;
            }
            //整天的服务时长
            hour = (int)days * Th;

            //当出门时间大于进入时间
            if (StopHourValue > KTHourValue)
            {
                if (KTHourValue < _start && StopHourValue >= _start && StopHourValue < _end)
                {
                    hour += StopHourValue - _start;
                }
                else if (KTHourValue < _start && StopHourValue >= _end)
                {
                    hour += _end - _start;
                }
                else if (KTHourValue >= _start && KTHourValue < _end && StopHourValue >= _start && StopHourValue < _end)
                {
                    hour += StopHourValue - KTHourValue;
                }
                else if (KTHourValue >= _start && KTHourValue < _end && StopHourValue >= _end)
                {
                    hour += _end - KTHourValue;
                }
                //服务时段跨天
                else if (_end > 24 && KTHourValue + 24 >= _start && KTHourValue + 24 < _end && StopHourValue + 24 > _end)
                {
                    hour += (_end - 24) - KTHourValue;
                }
                else if (_end > 24 && KTHourValue + 24 >= _start && StopHourValue + 24 <= _end)
                {
                    hour += StopHourValue - KTHourValue;
                }
            }
            else
            {
                //当出门日期大于进入日期
                if (_end <= 24 && StopHourValue >= _start && stopTime.Date > ktDateTime.Date)
                {
                    if (StopHourValue <= _end)
                    {
                        hour += StopHourValue - _start;
                    }
                    else
                    {
                        hour += _end - _start;
                    }
                }
                // Moving the stop onto the next-day scale lets the same cases as above measure
                // from the start time. Window 8–20, entering at 18:00 and leaving at 9:00 next
                // day: days is 0, the block above adds 1, then stop 33 ≥ 20 adds 20-18 = 2, giving
                // 3 hours.
                StopHourValue += 24;
                if (KTHourValue < _start && StopHourValue >= _start && StopHourValue < _end)
                {
                    hour += StopHourValue - _start;
                }
                else if (KTHourValue < _start && StopHourValue >= _end)
                {
                    hour += _end - _start;
                }
                else if (KTHourValue >= _start && KTHourValue < _end && StopHourValue >= _start && StopHourValue < _end)
                {
                    hour += StopHourValue - KTHourValue;
                }
                else if (KTHourValue >= _start && KTHourValue < _end && StopHourValue >= _end)
                {
                    hour += _end - KTHourValue;
                }
            }

            // Hours become seconds; any fraction of a second is cut off by the cast.
            return (long)(hour * 3600);
        }
        #endregion


        #region 使用率算法
        #region 服务时段判断算法，取交集，获取总的服务时长
        /// <summary>
        /// 获取两个日期相差的天数
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="stopTime">结束时间</param>
        int GetDaysBetween(DateTime startTime, DateTime stopTime)
        {
            DateTime dt1, dt2;
            // Going through the short date string drops the time of day, so 23:00 one day to 01:00
            // the next gives 1. The result is negative when the stop date is earlier.
            dt2 = Convert.ToDateTime(startTime.ToShortDateString());
            dt1 = Convert.ToDateTime(stopTime.ToShortDateString());
            TimeSpan ts = dt1.Subtract(dt2);
            return ts.Days;
        }
        /// <summary>
        /// 获取服务时段的交集
        /// </summary>
        private List<base_time_rules_session> GetSessionIntersection(List<base_time_rules_session> sessionList, decimal userStartTime, decimal userStopTime)
        {
            List<base_time_rules_session> uniondSessionList = new List<base_time_rules_session>();
            bool isHaveIntersection = false;
            foreach (base_time_rules_session model in sessionList)
            {
                isHaveIntersection = false;
                // A start later than the stop means the user's range wraps past midnight, for
                // example 23 to 1.
                if (userStartTime > userStopTime)
                {
                    //23：00 -- 1：00       20 - 0             21 -- 23  22  23   0  1  2  3  4   1
                    if (userStopTime >= model.i_end || userStopTime >= model.i_end)
                    {
                        isHaveIntersection = true;
                    }
                    else if (userStopTime >= model.i_start && userStopTime < model.i_end)
                    {
                        isHaveIntersection = true;
                    }
                    else if (model.i_start <= userStartTime && userStartTime < model.i_end)
                    {
                        isHaveIntersection = true;
                    }
                    else if (model.i_start > userStartTime)
                    {
                        isHaveIntersection = true;
                    }
                }
                else
                {
                    // For a range that does not wrap, a session counts when it holds the start,
                    // lies between start and stop, or holds the stop with its end inclusive. For
                    // example, session 8–12 and user 10–14 match on the first test.
                    if (model.i_start <= userStartTime && userStartTime < model.i_end)
                    {
                        isHaveIntersection = true;
                    }
                    else if (userStartTime < model.i_start && userStopTime >= model.i_end)
                    {
                        isHaveIntersection = true;
                    }
                    else if (model.i_start <= userStopTime && model.i_end >= userStopTime)
                    {
                        isHaveIntersection = true;
                    }
                }
                // A session already collected is not added again, and the input order is kept.
                if (isHaveIntersection && !uniondSessionList.Contains(model))
                {
                    uniondSessionList.Add(model);
                }
            }
            return uniondSessionList;

        }

        /// <summary>
        /// 获取服务时段的交集
        /// </summary>
        private List<base_time_rules_session> GetCrossDaySessionIntersection(List<base_time_rules_session> sessionList, decimal userStartTime, decimal userStopTime)
        {
            List<base_time_rules_session> uniondSessionList = new List<base_time_rules_session>();
            bool isHaveIntersection = false;
            foreach (base_time_rules_session model in sessionList)
            {
                isHaveIntersection = false;
                //处理时间段选择时选择了从23点到1点这类的时间段                
                model.i_start += 24;
                model.i_end += 24;
                if (model.i_start <= userStartTime && model.i_end >= userStartTime)
                {
                    isHaveIntersection = true;
                }
                else if (model.i_start >= userStartTime && model.i_end <= userStopTime)
                {
                    isHaveIntersection = true;
                }
                else if (model.i_start <= userStopTime && model.i_end >= userStopTime)
                {
                    isHaveIntersection = true;
                }

                // The shift is undone before the session is stored, so the caller's objects end
                // unchanged.
                model.i_start -= 24;
                model.i_end -= 24;
                if (isHaveIntersection && !uniondSessionList.Contains(model))
                {
                    uniondSessionList.Add(model);
                }
            }
            return uniondSessionList;

        }

        #endregion
        #endregion


    }
}

/*
 * Recomputes room charges on a five-second DispatcherTimer. Each tick runs calRoomCost, then
 * TimerTaskOne, TimerTaskTwo and TimerTaskThree in that order. calRoomCost reloads the rooms and
 * the time rules and stores the rules in rulesTimeModelList, which GetTimeRulesModelById reads. It
 * then passes each eligible room and its rule to CalCountDownTime. CheckAutoMaticAddRules uses a
 * flag so AutoMaticAddRules cannot be entered again while it is already running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Windows;
using GarviTro.BLL.BaseDataManagement;
using System.Windows.Annotations;
using GarviTro;

namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 周期计费规则模式管理
    /// </summary>
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 获取一个规则对象
        /// </summary>
        /// <returns></returns>
        private base_time_rules GetTimeRulesModelById(int rulesId)
        {
            // Returns null until calRoomCost has loaded the rule list.
            if (this.rulesTimeModelList == null) return null;
            if (this.rulesTimeModelList.Count > 0)
            {
                IEnumerable<base_time_rules> timeRulesIEnumerable = from a in rulesTimeModelList select a;
                // If several rules share the pk, the first one is returned; if none matches, null
                // is returned.
                return timeRulesIEnumerable.FirstOrDefault(n => n.pk == rulesId);
            }
            else
            {
                return null;
            }
        }



        /// <summary>
        /// 员工计费规则
        /// </summary>
        public bool autoMaticAddRulesTime = false;

        #region 判断是否为自动设置里面的计费规则
        private void CheckAutoMaticAddRules()
        {
            // A nested call made while AutoMaticAddRules runs sees the flag set and returns at
            // once.
            if (!autoMaticAddRulesTime)
            {
                autoMaticAddRulesTime = true;
                // Any exception is swallowed, and the flag is cleared on both paths so later calls
                // can run again.
                try
                {
                    AutoMaticAddRules();
                }
                catch
                {
                    autoMaticAddRulesTime = false;
                }
                autoMaticAddRulesTime = false;
            }
        }
        #endregion





        public void calRoomCost()
        {

            List<base_room_Info> CountDownTimeModel = new RoomInfoManager().GetRoomInfoModelList();
            if (CountDownTimeModel == null || CountDownTimeModel.Count <= 0)
            {
                return;
            }

            // The rules are reloaded on every pass, so lookups use the current rules.
            this.rulesTimeModelList = new TimeRulesManager().GetTimeRulesModelList();

            if (this.rulesTimeModelList == null)
            {
                return;
            }
            foreach (base_room_Info item in CountDownTimeModel.ToList())
            {
                try
                {
                    // A room is skipped if i_ztjf is 1, it has no rule pk, its status is not 1, or
                    // its pk is 0 with a positive wait pk. For example, pk 0 with wait 3 is
                    // skipped, but pk 0 with wait null goes on to a lookup of rule 0.
                    if ((item.i_ztjf != null && item.i_ztjf == 1) || item.i_jfgz_pk == null || item.i_status != 1
                        || (item.i_jfgz_pk == 0 && item.i_jfgz_pk_wait != null && item.i_jfgz_pk_wait > 0))
                    {
                        //不是自由计费的情况 //不是正确的计费规则
                        continue;
                    }
                    base_time_rules countDownTimeRules = null;
                    if (item.i_jfgz_pk != null)
                    {
                        countDownTimeRules = GetTimeRulesModelById((int)item.i_jfgz_pk);
                    }
                    // A rule id missing from the loaded rules leaves the room unbilled this pass.
                    if (countDownTimeRules == null)
                    {
                        continue;
                    }
                    CalCountDownTime(item, countDownTimeRules);


                }
                catch (Exception ex)
                {
                    // The error is logged and the loop moves on, so one failing room does not stop
                    // the others.
                    String strLog = "跳过循环" + Convert.ToDecimal(item.pk) + item.v_name + ex.ToString();
                    QuaviNex.Log.LogHelper.WriteLog(typeof(PaymentRuleManager), strLog);
                }
            }
        }

        public void AddCalRoomMoneyTimer()
        {
            //定时计算计费规则，timeRulesOptions
            if (calRoomMoneyTimer == null)
            {
                // The null check above means repeated calls never add a second timer or handler.
                calRoomMoneyTimer = new DispatcherTimer();
                calRoomMoneyTimer.Tick += new EventHandler(CalRoomMoneyTimer_Tick);
                calRoomMoneyTimer.Interval = TimeSpan.FromMilliseconds(5000);
                calRoomMoneyTimer.Start();
            }
        }

        private DispatcherTimer calRoomMoneyTimer;

        private void CalRoomMoneyTimer_Tick(object e, EventArgs o)
        {
            // Invoke is synchronous, so each task finishes before the next one starts.
            Application.Current.Dispatcher.Invoke(new Action(() => calRoomCost()));
            Application.Current.Dispatcher.Invoke(new Action(TimerTaskOne));
            Application.Current.Dispatcher.Invoke(new Action(TimerTaskTwo));
            Application.Current.Dispatcher.Invoke(new Action(TimerTaskThree));
        }
        private DispatcherTimer syncTimer;
    }
}

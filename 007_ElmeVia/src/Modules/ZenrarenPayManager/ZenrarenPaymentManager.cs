/*
 * Runs a periodic terminal check-in for online payment. The first AddDispatcherTimerRule call
 * creates a static DispatcherTimer that fires every six hours and starts
 * ZenrarenPayConsumptionRuleTheard on a task. That method goes on only when a system parameter
 * equals 3. It then loads the type-3 payment record, and if the record's stored time is not within
 * today, it calls the check-in service and saves the returned terminal number, key and current
 * time back to the record.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using VallaNia;

// 统一管理在线支付的逻辑
namespace ElmeVia.Modules.ZenrarenPayManager
{
   public class ZenrarenPaymentManager
   {
       /// <summary>
       /// Stays null until the first AddDispatcherTimerRule call; once it is set, later calls do
       /// nothing, so only one timer ticks.
       /// </summary>
       public static System.Windows.Threading.DispatcherTimer m_zenrarenPayTimer;
       /// <summary>
       /// 开启在线支付计时器
       /// </summary>
       public static void AddDispatcherTimerRule()
       {
           if (m_zenrarenPayTimer == null)
           {
               #region MyRegion
               m_zenrarenPayTimer = new DispatcherTimer();
               // 60*60*1000*6 = 21,600,000 ms, which is six hours; the first check runs only after
               // one full interval.
               m_zenrarenPayTimer.Interval = TimeSpan.FromMilliseconds(60 * 60 * 1000 * 6);
               m_zenrarenPayTimer.Tick += (e, o) =>
              {
                  // Starting a task lets the tick handler return at once instead of waiting for
                  // the check-in and database work.
                  System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(ZenrarenPayConsumptionRuleTheard);
                  task.Start();

              };
               m_zenrarenPayTimer.Start(); 
               #endregion
           }
           else return;
       }

     

       /// <summary>
       /// 在线支付相关规则
       /// </summary>
       public static void ZenrarenPayConsumptionRuleTheard()
       {
           string s_third_monitor = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.xtszGetModelValue(((int)VallaNia.DEvENUM.ParamegerSetting.接口监听).ToString(), ((int)VallaNia.DEvENUM.ParamegerSettingName.接口监听.是否开启监听).ToString());
           // An empty setting counts as 1, so the rule is skipped; non-numeric text makes
           // int.Parse throw inside the task.
           int n_third_monitor = string.IsNullOrEmpty(s_third_monitor) ? 1 : int.Parse(s_third_monitor);
           if (n_third_monitor != 3)
           {
               return;
           }
           #region 收钱吧签到逻辑
           // 监测当天是否已经执行过签到，若未签到，则签到
           zenraren_pay_other payOtherModel = (zenraren_pay_other)GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel(3);//收钱吧
           if (payOtherModel == null)
           {
               return;
           }
           // If this is null, both comparisons below are false, so no check-in happens.
           DateTime? dtLastsignTime = payOtherModel.t_create_time; //上次签到时间

           DateTime dtNow = DateTime.Today;//当天凌晨

           DateTime dtNext = DateTime.Today.AddDays(1);//次日凌晨

           // Example: last time yesterday 23:00 is before today 00:00, so it checks in; today
           // 09:00 is skipped; a time after tomorrow's midnight also checks in.
           if (dtLastsignTime < dtNow || dtLastsignTime > dtNext)
           {
               //开始签到
               BelleRa.OnlinePaymentManager.ShouQianBaPayCheckIn(payOtherModel.v_terminal_no, payOtherModel.v_terminal_key, (e) =>
               {
                   var zenrarenPaymentManage = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance;

                   if (e == null)
                   {
                       return;
                   }

                   // Reloads the record inside the callback, so the update starts from its stored
                   // state at callback time.
                   var model = (zenraren_pay_other)zenrarenPaymentManage.getTypeOtherModel(3);
                   if (model == null)
                   {
                       return;
                   }

                   var shouQianBaTerminalInfo = (BelleRa.Model.ShouQianBa.SQBTerminalInfo)e;
                   if (string.IsNullOrEmpty(shouQianBaTerminalInfo.terminal_sn) || string.IsNullOrEmpty(shouQianBaTerminalInfo.terminal_key))
                   {
                       return;
                   }

                   // Storing the current time marks today as done, so later ticks skip the
                   // check-in until midnight.
                   model.t_create_time = DateTime.Now;
                   model.v_terminal_no = shouQianBaTerminalInfo.terminal_sn;
                   model.v_terminal_key = shouQianBaTerminalInfo.terminal_key;
                   zenrarenPaymentManage.UpdatePayOther(model);

               });
           }

           #endregion

       }
   }
}

/*
 * Opens rooms for technicians, attaches technicians to a bill item, and queues call-bell reminders
 * for technicians near or past their clock time. StartOpenTable builds a bill number and timing
 * rule and hands them to TableInfoManager, while AddEmpApp and CallBell queue per-technician tasks
 * through EmpMcbManager.AddEmpTask. The static constructor sets the shared timer to null and
 * creates the two notification dictionaries before any member runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.Common;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    // 技师应用
    public partial class EmpTechnicianApp
    {
        public static DispatcherTimer m_CallBellTimer;      /*呼叫计时器*/

        static EmpTechnicianApp()
        {
            m_CallBellTimer = null;
            nearReportNotifiedStaff = new Dictionary<string, string>();
            overtimeNotifiedStaff = new Dictionary<string, string>();
        }

        /// <summary>
        /// 启动开房操作(异步线程中执行)
        /// </summary>
        /// <param name="e"></param>
        private static void StartOpenTable(object e)
        {    
            // The argument is cast unchecked, so any object other than a base_room_Info throws
            // InvalidCastException.
            GarviTro.base_room_Info roomInfo = (GarviTro.base_room_Info)e;

            List<base_time_rules> timeRulesModelList = new TimeRulesManager().GetTimeRulesModelList();

            // Room's timing rule is matched by its pk; with no match timeRulesModel stays null and
            // the room still opens.
            var timeRulesModel = timeRulesModelList.FirstOrDefault(v => v.pk == roomInfo.i_jfgz_pk);
            // A new bill number is generated on every call, before the open request is assembled.
            string strBillNo = System.Convert.ToString(CheckoutManager.OrderBillManager.createOrderNo());
            //技师进入直接开房
            StartOpenTableClass objStartOpenTableClass = new StartOpenTableClass();
            objStartOpenTableClass.strBillNo = strBillNo;
            objStartOpenTableClass.roomInfo = roomInfo;
            objStartOpenTableClass.timeRulesModel = timeRulesModel;
            TableInfoManager.StartOpenTable(objStartOpenTableClass, default(DataInfoTypeSource));
        }

        /// <summary>
        /// 增加技师到开房记录
        /// </summary>
        /// <param name="billItem">开房记录对象</param>
        public static void AddEmpApp(GarviTro.bill_prestore_item billItem)
        {
            // 查询所有技师
            List<emp_staff_info> listEmp = EmployeeManager.Instance.GetEmployeeInfoModelsListByGuid(billItem.v_dishes_key);
            // A null list and an empty list both end the call without queuing any task.
            if(listEmp == null)
            {
                return;
            }
            if(listEmp.Count == 0)
            {
                return;
            }
            // Each matching technician gets its own UpClock task, all referencing the same
            // billItem.
            foreach(emp_staff_info item in listEmp)
            {
                // 添加开始上钟任务
                EmpMcbManager.AddEmpTask(item.v_no, RCSynEmpTask.UpClock, billItem);
            }
        }
        public static void CallBell()
        {
            string enable = QuaviNex.Common.CFConfigHelper.GetAppConfig("teck_call_pole_enable");
            // A missing setting converts to 0 and disables the bell, while a non-numeric value
            // makes Convert.ToInt32 throw.
            if (Convert.ToInt32(enable) == 0)
            {
                return;
            }
            // Threshold in minutes. It stays 0 when the token is empty or unparsable, and then
            // every positive remaining time is skipped, so only technicians at or past their time
            // are reminded.
            int tech_order_room_later_down = 0;
            string token = QuaviNex.Common.CFConfigHelper.GetAppConfig("teck_call_pole_token");
            if (!string.IsNullOrEmpty(token))
            {
                int.TryParse(token, out tech_order_room_later_down);
            }
            List<GarviTro.emp_staff_info> emps = new EmployeeManager().GetEmployeeInfoModelList();
            string interval = null;
            foreach (var item in emps)
            {
                if (item.i_app_enable == 0)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(item.v_job_card))
                {
                    continue;
                }
                // Remaining minutes are service time minus the whole minutes elapsed since
                // t_alone_time. For example, a 60-minute service started 55.4 minutes ago gives 60
                // - 55 = 5. Either .Value throws if its field is unset.
                int time = item.i_service_time.Value - (int)(DateTime.Now - item.t_alone_time.Value).TotalMinutes;
                if (time > 0)
                {
                    // With a threshold of 10, a remaining time of 5 is reminded and a remaining
                    // time of 15 is skipped.
                    if (time > tech_order_room_later_down)
                    {
                        continue;
                    }
                    interval = string.Format("技师{0}还剩余拨钟时间【{1}】分钟", item.v_no, time);
                }
                else
                {
                    // A remaining time of zero or below counts as overtime.
                    interval = string.Format("技师{0}却已超出拨钟时间", item.v_no);
                }
                // interval is reassigned in each branch above, so no message carries over from an
                // earlier technician.
                EmpMcbManager.AddEmpTask(item.v_no, RCSynEmpTask.AloneCallTimer, null, true, interval);
            }
        }
    }
}

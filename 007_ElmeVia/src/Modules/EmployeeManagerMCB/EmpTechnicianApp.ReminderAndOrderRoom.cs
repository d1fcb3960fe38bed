/*
 * Pushes a one-off update to each staff member's app when their remaining service time enters the
 * configured report window, and another when it runs out; a second routine pushes updates to staff
 * tied to a bill's prestore items. RefreshEmpStaffTime has a timer-handler shape and reloads its
 * settings and all employees on each run. The two static dictionaries persist across runs and
 * record which staff key has already been told about which stage. A key is dropped from both once
 * its employee is app-disabled, idle or back outside the window, so a later approach notifies
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using GarviTro;
using System.Windows.Threading;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Common;
using ObleTra.EvsaNo;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 员工操作自动呼叫平板特殊处理类
    /// </summary>
    public partial class EmpTechnicianApp
    {
        /// <summary>
        /// 已提醒“即将报钟”的员工（键：员工pk_服务状态）
        /// </summary>
        private static Dictionary<string, string> nearReportNotifiedStaff = new Dictionary<string, string>();

        /// <summary>
        /// 已提醒“超时”的员工（键：员工pk_服务状态）
        /// </summary>
        private static Dictionary<string, string> overtimeNotifiedStaff = new Dictionary<string, string>();

        /// <summary>
        /// 监听服务员报钟时间的定时器
        /// </summary>
        private static void RefreshEmpStaffTime(object e, object o)
        {
            int serverBaoZhongValue;

            // An empty auto-call setting turns the whole check off for this run, before any
            // employee is loaded.
            string appAutoCallText = MC_Common_LocalSetting.GetTechnicianAppAutoCallSetting();

            if (appAutoCallText.Length == 0)
                return;

            // The window defaults to 0 minutes; a missing or unparsable setting leaves it at 0,
            // since TryParse writes 0 when it fails.
            serverBaoZhongValue = 0;

            string serverBaoZhongValueText = MC_Common_LocalSetting.GetTechnicianReportClockDelayMinutes();

            if (!string.IsNullOrEmpty(serverBaoZhongValueText))
                int.TryParse(serverBaoZhongValueText, out serverBaoZhongValue);

            List<emp_staff_info> empList = new EmployeeManager().GetEmployeeInfoModelList();
            string message = null;

            foreach (emp_staff_info empInfo in empList)
            {
                string pkStaffInfo = Convert.ToString(empInfo.pk);

                // The key includes the serve state, so the same employee in a different state is
                // tracked as a separate entry.
                string staffKey = empInfo.pk + "_" + empInfo.i_serve_state;

                // Staff with the app disabled lose both marks, so they start fresh once
                // re-enabled.
                if (empInfo.i_app_enable == 0)
                {
                    nearReportNotifiedStaff.Remove(staffKey);
                    overtimeNotifiedStaff.Remove(staffKey);
                    continue;
                }

                if (empInfo.i_serve_state == null || empInfo.i_serve_state == 0)
                {
                    nearReportNotifiedStaff.Remove(staffKey);
                    overtimeNotifiedStaff.Remove(staffKey);
                    continue;
                }

                // Without a start time the remaining time can't be computed; existing marks are
                // left untouched.
                if (!empInfo.t_alone_time.HasValue)
                    continue;

                // The cast truncates the elapsed minutes: 60 service minutes started 55.5 minutes
                // ago gives 60 - 55 = 5 remaining.
                int surplusTimeValue = empInfo.i_service_time.Value - (int)DateTime.Now.Subtract(empInfo.t_alone_time.Value).TotalMinutes;

                // This is the case where the remaining time is still outside the window. With a
                // 10-minute window, 12 remaining clears the marks here, while 5 goes on to the
                // nearing branch. With the default window of 0, any positive remainder lands here,
                // so only the overtime push ever fires.
                if (surplusTimeValue > serverBaoZhongValue && surplusTimeValue > 0)
                {
                    nearReportNotifiedStaff.Remove(staffKey);
                    overtimeNotifiedStaff.Remove(staffKey);
                    continue;
                }

                // A remainder of zero or below is treated as overtime.
                if (surplusTimeValue > 0)
                {
                    message = "RemainingMinutes:" + surplusTimeValue;

                    // nearReportNotifiedStaff records staff already told they are nearing report time, so each
                    // timer tick queues that message only once per key.
                    if (nearReportNotifiedStaff.ContainsKey(staffKey))
                    {
                        overtimeNotifiedStaff.Remove(staffKey);
                        continue;
                    }

                    nearReportNotifiedStaff.Add(staffKey, pkStaffInfo);
                    overtimeNotifiedStaff.Remove(staffKey);

                    // The message holds the remaining minutes from the tick that first entered the
                    // window.
                    WebSystemStaffAppManager.PushStaffAppMainScreen(empInfo.v_no, null, "", 0, RCSynEmpTask.updateempstate, true, message);
                }
                else
                {
                    // Unlike the nearing message, this one carries the employee pk rather than a
                    // minute count.
                    message = "Overtime:" + empInfo.pk;

                    // overtimeNotifiedStaff does the same for the overtime message; adding here and removing
                    // from the other set moves the key from "nearing" to "overtime" with one new
                    // task.
                    if (overtimeNotifiedStaff.ContainsKey(staffKey))
                    {
                        nearReportNotifiedStaff.Remove(staffKey);
                        continue;
                    }

                    overtimeNotifiedStaff.Add(staffKey, pkStaffInfo);
                    nearReportNotifiedStaff.Remove(staffKey);

                    WebSystemStaffAppManager.PushStaffAppMainScreen(empInfo.v_no, null, "", 0, RCSynEmpTask.updateempstate, true, message);
                }
            }
        }

        /// <summary>
        /// 更新账单里的房间信息
        /// </summary>
        /// <param name="ddModel"></param>
        public static void UpdataOrderRoomInfo(bill_order_data ddModel)
        {
            if (ddModel == null)
            {
                return;
            }

            // Nothing is queued while the staff app is switched off.
            if (!ObleTra.EvsaNo.WebSystemManager.IsStaffAppStatus)
            {
                return;
            }

            // Prestore items are looked up by the bill's number; with no items there is no staff
            // to refresh.
            List<bill_prestore_item> list = new BillsManager().GetPrestoreItemsDDModel(ddModel.v_no, false);

            if (list == null)
            {
                return;
            }

            if (list.Count <= 0)
            {
                return;
            }

            List<emp_staff_info> empList = new EmployeeManager().GetEmployeeInfoModelList();

            if (empList == null)
            {
                return;
            }

            if (empList.Count <= 0)
            {
                return;
            }

            // An employee whose key matches several items is added once per match and so receives
            // that many pushes.
            List<emp_staff_info> empHasChangeList = new List<emp_staff_info>();

            // Only type 1 staff whose prestore item key equals the item's dishes key are
            // collected.
            foreach (bill_prestore_item item in list)
            {
                //更换房间或取消服务
                empHasChangeList.AddRange(empList.Where(
                    emp => emp.i_type == 1
                            && emp.v_prestore_item_key == item.v_dishes_key));
            }

            foreach (var item in empHasChangeList)
            {
                // Unlike the timer path, this push carries an empty message.
                WebSystemStaffAppManager.PushStaffAppMainScreen(item.v_no, null, "", 0, RCSynEmpTask.updateempstate, true, "");
            }
        }
    }
}

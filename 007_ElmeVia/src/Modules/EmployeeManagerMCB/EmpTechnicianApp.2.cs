/*
 * Handles two requests from the technician app: adding a clock for a technician who is off the
 * clock, and adding a service item to a technician's current prestore item. Both handlers look up
 * the employee with getEmpInfo and run a chain of checks. Any failed check sends a failure task
 * and a feedback message to the port through saveDataToCHumanPort and returns false. On success
 * they update item and employee state through the manager classes and write the accumulated rzMsg
 * to RzWriter. Both share getDdOderDataAndHandAndRoom and the ClockTelegraphOperation item-list
 * delegate, which they call with mode 2.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using QuaviNex;
using ElmeVia.Modules.ClockTelegraph;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.SchedulingManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// æŠ€å¸ˆApp相关共用方法
    /// </summary>
    public partial class EmpTechnicianApp
    {
        #region ä¸Šé’Ÿ
        /// <summary>
        /// 技师App加钟
        /// </summary>
        private static bool empClockOn(string tId)
        {
            // isOk is set to true only at the end of the success path, so every early return
            // yields false.
            bool isOk = false;
            string msg = "";//本地反馈提示
            string rzMsg = "技师App加钟，员工：" + tId;//日志记录提示
            // A null employee stops the request here with emp_add_clock_fail; this path reports to
            // the port but writes no log entry.
            emp_staff_info empMeg = getEmpInfo(tId, true);
            if (empMeg == null)
            {
                rzMsg = rzMsg + string.Format("本地查找该员工不存在或离线，无法进行操作");
                msg = string.Format("本地查找该员工不存在或离线，无法进行操作");
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_add_clock_fail, null, false, msg);
                return isOk;
            }
            //下钟时间
            DateTime? ClockOffTime = empMeg.t_alone_time;
            // A clock can be added only when t_alone_time holds a value, which the code treats as
            // the clock-off time.
            if (!ClockOffTime.HasValue)
            {
                msg = "该员工未下钟不能进行添加点钟";
                rzMsg = rzMsg + "该员工未下钟不能进行添加点钟";
                RzWriter.write(rzMsg);
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_add_clock_fail, null, false, msg);
                return isOk;
            }
            string judgeMsg = "";
            // When the check fails, judgeMsg gets flattened for the app. CRLF and LF are removed
            // and tabs become spaces, so "busy\r\nroom\t3" becomes "busyroom 3" plus the suffix.
            // The log keeps the raw judgeMsg.
            if (!ItemsComManager.JudgeEmpWhetherTheClock(empMeg, ref judgeMsg, false))
            {
                string showMsg = judgeMsg.Replace("\r\n", "");
                showMsg = showMsg.Replace("\n", "");
                showMsg = showMsg.Replace("\t", " ");
                showMsg = showMsg + "，不能进行添加点钟";
                msg = showMsg;
                rzMsg = rzMsg + judgeMsg;
                RzWriter.write(rzMsg);
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_add_clock_fail, null, false, msg);
                return isOk;
            }
            // The current item is matched on t_operate_my equal to the employee's t_code_my. If
            // one exists, it is pushed to the delegate and its state is updated with 2. Otherwise
            // any clock on the employee is cleared.
            bill_prestore_item curItem = HumanCSystemManager.Query<bill_prestore_item>(p => p.t_operate_my == empMeg.t_code_my);
            if (curItem != null)
            {
                //数据处理
                List<bill_prestore_item> Items = new List<bill_prestore_item>();
                Items.Add(curItem);
                bill_order_data curOrder = null;
                base_hand_info curHand = null;
                //æ‰€å±žæˆ¿é—´
                base_room_Info curRoom = null;
                getDdOderDataAndHandAndRoom(curItem.t_order_number, out curOrder, out curHand, out curRoom);
                if (ClockTelegraphOperation.ItemListDataDalegateMothod != null)
                {
                    ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.ItemListDataDalegateMothod(2, curRoom, curHand, Items, empMeg);
                }
                ItemsComManager.upEmpItemState(empMeg, curItem, 2);
            }
            else
            {
                ItemsComManager.clearEmpClock(empMeg.t_code_my, empMeg.t_name);
            }
            // These steps run whether or not an item was found. They update scheduling, reset the
            // employee, save the log, then send the emp_clock task for the employee's t_code.
            SchedulingWorkManager.EditWorkInfo(empMeg, StaffClockType.addStaffClockType, true, true, false);
            EmpMcbManager.resetEmpInfo(ref empMeg, RCSynEmpTask.none);
            EmpMcbManager.saveEmpLog(empMeg, null, "技师App加钟");
            HumanCMbManager.sendEmpTask(empMeg.t_code, RCSynEmpTask.emp_clock, null);
            isOk = true;
            if (curItem != null)
            {
                // Item code and order number are added to the log only when an item existed.
                rzMsg = rzMsg + "，项目：" + curItem.t_server_code + "，单号：" + curItem.t_order_number;
            }
            // t_remark2 is cleared before upDataEmpInfo, so the dispatch sequence receives the
            // cleared value.
            empMeg.t_remark2 = "";
            DispatchSequenceManager.upDataEmpInfo(empMeg);
            RzWriter.write(rzMsg);
            return isOk;
        }
        #endregion

        #region 添加项目
        /// <summary>
        /// 技师App添加项目
        /// </summary>
        private static bool empAddServerItem(string tId, string serverCode, string count, string otherEmpId)
        {
            bool isOk = false;
            string msg = "";//本地反馈提示
            // tId, serverCode and count are joined with no separators. For example, "T01", "S9"
            // and "2" give "T01S92".
            string rzMsg = "技师App添加项目：" + tId + serverCode + count;//日志记录提示
            decimal itemCount = 0;
            // A failed parse leaves 0, and any value of zero or less becomes 1. So "abc", "0" and
            // "-2" all add one unit, while "2.5" stays 2.5.
            decimal.TryParse(count, out itemCount);
            if (itemCount <= decimal.Zero)
            {
                itemCount = decimal.One;
            }
            emp_staff_info empInfo = getEmpInfo(tId, true);
            if (empInfo == null)
            {
                rzMsg = rzMsg + string.Format("本地查找该员工不存在或离线，无法进行操作");
                msg = string.Format("本地查找该员工不存在或离线，无法进行操作");
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_clock_off_fail, null, false, msg);
                return isOk;
            }
            // Only employees whose i_type is 1 must have t_alone_time set before an item can be
            // added.
            if (empInfo.i_type.Value == 1 && !empInfo.t_alone_time.HasValue)
            {
                rzMsg = rzMsg + "，该员工当前状态不能添加项目";
                msg = "该员工【" + empInfo.t_code + "】未上钟不能进行添加项目";
                RzWriter.write(rzMsg);
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_clock_off_fail, null, false, msg);
                return isOk;
            }
            base_server_item_info curServer = new ClockTelegraphOperation().getServerInfo(serverCode, ref rzMsg);
            if (curServer == null)
            {
                rzMsg = rzMsg + "未找到该服务项目";
                msg = "未找到该服务项目";
                RzWriter.write(rzMsg);
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_clock_off_fail, null, false, msg);
                return isOk;
            }
            var curItem = HumanCSystemManager.Query<bill_prestore_item>(p => p.t_operate_my == empInfo.t_code_my);
            if (curItem == null)
            {
                rzMsg = rzMsg + "，该员工没有上钟项目";
                msg = "该员工【" + empInfo.t_code + "】未上钟不能进行添加项目";
                RzWriter.write(rzMsg);
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_clock_off_fail, null, false, msg);
                return isOk;
            }
            // This rejection applies only when the i_pre_sent_emp setting is exactly "1" and the
            // employee passes JudgeEmpWhetherTheClock.
            string s_emg_type = WorkParamenterSetting.getValue(WorkParamenterSetting.i_pre_sent_emp);
            if (s_emg_type != null && s_emg_type == "1" && ItemsComManager.JudgeEmpWhetherTheClock(empInfo))
            {
                rzMsg = rzMsg + "该员工正在上钟中，不能添加项目";
                msg = "该员工正在上钟中，不能添加项目";
                RzWriter.write(rzMsg);
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_clock_off_fail, null, false, msg);
                return isOk;
            }
            //数据处理
            List<bill_prestore_item> Items = new List<bill_prestore_item>();
            Items.Add(curItem);
            bill_order_data curOrder = null;
            base_hand_info curHand = null;
            base_room_Info curRoom = null;
            // The delegate runs before the curOrder check, so subscribers receive the room, hand
            // and item even when the order lookup then fails.
            getDdOderDataAndHandAndRoom(curItem.t_order_number, out curOrder, out curHand, out curRoom);
            if (ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.ItemListDataDalegateMothod != null)
            {
                ElmeVia.Modules.ClockTelegraph.ClockTelegraphOperation.ItemListDataDalegateMothod(2, curRoom, curHand, Items, empInfo);
            }
            if (curOrder == null)
            {
                rzMsg = rzMsg + "未找到该员工所在的单据";
                RzWriter.write(rzMsg);
                msg = "未找到该员工所在的单据";
                HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_clock_off_fail, null, false, msg);
                return isOk;
            }
            emp_staff_info otherEmp = null;
            // otherEmpId is optional. If it is empty, null is passed as the related employee. If
            // it is given but not found, the request fails.
            if (!string.IsNullOrEmpty(otherEmpId))
            {
                otherEmp = getEmpInfo(otherEmpId, false);
                if (otherEmp == null)
                {
                    rzMsg = rzMsg + string.Format("未找到关联员工");
                    msg = string.Format("未找到关联员工");
                    HumanCMbManager.saveDataToCHumanPort(tId, RCSynEmpTask.emp_clock_off_fail, null, false, msg);
                    return isOk;
                }
            }
            // rzMsg is passed by ref so AddServerPrestoreItem can append its own details before
            // the final log write.
            new ClockTelegraphOperation().AddServerPrestoreItem(curServer, empInfo, curRoom, curHand, itemCount, 6, ref rzMsg, otherEmp, 0, false);
            isOk = true;
            RzWriter.write(rzMsg);
            return isOk;
        }

        #endregion
    }
}

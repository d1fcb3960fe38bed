/*
 * Static handlers for technician requests, plus the starter for a repeating 10-second call-bell
 * timer. OperationClock and EmpOperationStaff share a flow: each resolves the employee through
 * GetEmployeeById, which also switches on the app flag. Each then checks the record and writes a
 * failure through AddLog, tagged with an RCSynEmpTask value, before returning false. On success,
 * OperationClock finds the order and room through getDdOderDataAndHandAndRoom and stamps the room.
 * EmpOperationStaff instead updates duty status and records attendance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using ElmeVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Log;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class EmpTechnicianApp
    {
        /// <summary>
        ///  员工上钟
        /// </summary>
        /// <param name="e"></param>
        private static bool OperationClock(object e)
        {
            // The result stays false unless the room update is reached. If the employee is not
            // found, it returns false without logging.
            bool b = false;
            string tips = "";
            string msg = string.Format("技师{0}上钟：", e);
            GarviTro.emp_staff_info info = GetEmployeeById(e, true);
            if (info == null)
            {
                return b;
            }
            // The prestore item is looked up by the employee's card number, and its order number
            // drives every later lookup.
            GarviTro.bill_prestore_item prestrore = new OrderManager().GetPrestoreItemByCardNo(info.s_card_no);
            #region 手环卡号错误
            if (prestrore == null || string.IsNullOrEmpty(info.s_card_no))
            {
                tips = "手环对应的技师信息不存在";
                msg = msg + tips;
                XTrace.WriteLine(msg);
                AddLog(e, RCSynEmpTask.XSB, null, false, tips);
                return b;
            }
            #endregion
            GarviTro.bill_order_data orderData = null;
            GarviTro.base_hand_info handModel = null;
            GarviTro.base_room_Info roomInfo = null;
            // The room can come from the order's hand record or straight from the order, so a null
            // room is checked separately from a null order.
            getDdOderDataAndHandAndRoom(prestrore.i_order_no, out orderData, out handModel, out roomInfo);
            if (orderData == null)
            {
                tips = "订单数据丢失";
                msg = msg + tips;
                XTrace.WriteLine(msg);
                AddLog(e, RCSynEmpTask.XSB, null, false, tips);
                return b;
            }
            if (roomInfo == null)
            {
                tips = "房间信息不存在";
                msg = msg + tips;
                XTrace.WriteLine(msg);
                AddLog(e, RCSynEmpTask.XSB, null, false, tips);
                return b;
            }
            // The room's call time and remark are updated here, while the employee record is left
            // unchanged. The method returns true without checking the result of UpdateRoomInfo.
            roomInfo.t_call = DateTime.Now;
            roomInfo.s_remark = "技师上钟";
            new RoomManager().UpdateRoomInfo(roomInfo);
            b = true;
            return b;
        }
        /// <summary>
        ///  员工上下班
        /// </summary>
        /// <param name="e"></param>
        private static bool EmpOperationStaff(object e)
        {
            bool b = false;
            string tips = "";
            // The argument must be an AppMsgContent, or the cast throws before any check.
            AppMsgContent content = (AppMsgContent)e;
            string msg = string.Format("技师{0}上下班：", content.empNo);
            GarviTro.emp_staff_info info = GetEmployeeById(content.empNo, true);
            if (info == null)
            {
                tips = "员工信息不存在!";
                AddLog(content.empNo, RCSynEmpTask.H5BellLogout, null, false, tips);
                return b;
            }
            // Status 3 blocks both clocking in and clocking out.
            if (info.i_status == 3)
            {
                msg = msg + "当前状态不能上下班";
                tips = "当前状态不能上下班!";
                XTrace.WriteLine(msg);
                AddLog(content.empNo, RCSynEmpTask.H5BellLogout, null, false, tips);
                return false;
            }
            // A type of 0 means clock in and 1 means clock out. Each applies only when the status
            // differs from its target. For example, type 0 with a status of 1 skips both branches.
            int type = Convert.ToInt32(content.type);
            #region 上班
            if (type == 0 && info.i_status != 1)
            {
                // Only i_type values above 1 are reset to 0, so a value of 1 is kept when clocking
                // in.
                if (info.i_type > 1)
                {
                    info.i_type = 0;
                }
                info.i_status = 1;
                info.t_sb_time = DateTime.Now;
                b = new EmployeeManager().UpdateEmployeeInfo(info);
                // The operation log and the attendance record are written only after the database
                // update succeeds.
                if (b)
                {
                    msg = string.Format("{0}({1})操作技师{2}({3})上班", PublicVariables.CurrentUser.s_login_name, PublicVariables.CurrentUser.s_name, info.s_name, info.s_jobNumber);
                    LogHelper.WriteLog("员工上下班", msg, 0);
                    EmpMcbManager.AddAttendanceRecord(info, 1, 0, "H5申请操作", false);
                }
                return b;
            }
            #endregion
            #region 下班
            if (type == 1 && info.i_status != 0)
            {
                // Clocking out is refused while the technician holds a card number and i_type is
                // 1.
                if (!string.IsNullOrEmpty(info.s_card_no) && info.i_type == 1)
                {
                    tips = "技师正在服务中，不能下班";
                    AddLog(content.empNo, RCSynEmpTask.H5BellLogout, null, false, tips);
                    return false;
                }
                // Clocking out clears the order number, alone-time, service state and service
                // time, so no service data carries into the next shift.
                info.i_type = 2;
                info.i_status = 0;
                info.t_xb_time = DateTime.Now;
                info.t_alone_time = null;
                info.s_order_no = null;
                info.i_serve_state = 0;
                info.i_service_time = 0;
                b = new EmployeeManager().UpdateEmployeeInfo(info);
                if (b)
                {
                    msg = string.Format("{0}({1})操作技师{2}({3})下班", PublicVariables.CurrentUser.s_login_name, PublicVariables.CurrentUser.s_name, info.s_name, info.s_jobNumber);
                    LogHelper.WriteLog("员工上下班", msg, 0);
                    EmpMcbManager.AddAttendanceRecord(info, 0, 0, "H5申请操作", false);
                }
                return b;
            }
            #endregion
            // This point is reached when the status already matches the request or the type is
            // neither 0 nor 1. It is logged as a success, yet the method returns false.
            AddLog(info.s_jobNumber, RCSynEmpTask.H5BellLogout, null, true, "技师状态无需变更");
            return b;
        }
        /// <summary>
        /// 根据编号查询员工，app未启用时自动启用
        /// </summary>
        /// <param name="e">员工编号</param>
        /// <param name="autoEnableApp">是否自动启用app</param>
        private static GarviTro.emp_staff_info GetEmployeeById(object e, bool autoEnableApp = true)
        {
            GarviTro.emp_staff_info info = new EmployeeManager().GetEmployeeModel(e);
            // The app flag is set to 1 only when it was 0, and the change is saved at once. The
            // caller still receives the same updated object.
            if (info != null && info.i_app_enable == 0 && autoEnableApp)
            {
                info.i_app_enable = 1;
                new EmployeeManager().UpdateEmployeeInfo(info);
            }
            return info;
        }
        /// <summary>
        /// 根据订单号查询订单数据，班组数据，技师数据
        /// </summary>
        /// <param name="ddno"></param>
        /// <param name="orderData">订单数据</param>
        /// <param name="handModel">技师数据</param>
        /// <param name="roomInfo">房间数据</param>
        public static void getDdOderDataAndHandAndRoom(string ddno, out GarviTro.bill_order_data orderData,
            out GarviTro.base_hand_info handModel, out GarviTro.base_room_Info roomInfo)
        {
            handModel = null;
            roomInfo = null;
            orderData = new OrderManager().GetOrderModel(ddno);
            if (orderData == null)
            {
                return;
            }
            // A null i_hand_pk compares false, so the room is then taken from the order itself.
            if (orderData.i_hand_pk > 0)
            {
                handModel = new HandManager().GetHandInfoByHandPk(orderData.i_hand_pk.Value);
                if (handModel != null)
                {
                    // If the hand record is missing, the method returns without falling back to
                    // the order's room, so roomInfo stays null. The .Value calls require the room
                    // keys to be set.
                    roomInfo = new RoomManager().GetRoomInfoById(handModel.i_room_pk.Value);
                }
                return;
            }
            roomInfo = new RoomManager().GetRoomInfoById(orderData.i_room_pk.Value);
        }
        /// <summary>
        /// 写入技师日志
        /// </summary>
        /// <param name="message"></param>
        private static void WriteTechnicianLog(string message)
        {
            // Null or empty messages are dropped rather than written as blank entries.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            LogHelper.WriteLog("技师日志", message, 0);
        }
        /// <summary>
        /// 定时器拨钟 触发拨钟
        /// </summary>
        public static void CallBellTimer()
        {
            // A timer that already exists is left as is, so repeated calls never add a second Tick
            // handler.
            if (m_CallBellTimer != null)
            {
                return;
            }
            // A DispatcherTimer raises Tick on the dispatcher thread it was created on, so
            // timer_Tick runs there every 10000 ms, which is 10 seconds.
            m_CallBellTimer = new DispatcherTimer();
            m_CallBellTimer.Interval = TimeSpan.FromMilliseconds(10000);
            m_CallBellTimer.Tick += timer_Tick;
            m_CallBellTimer.Start();
        }
    }
}

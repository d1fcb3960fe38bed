/*
 * Holds the table-level operations behind editing an open order, clearing a table, and moving a
 * table into or out of the locked and repair states. EditTableOrderInfo loads the order by the
 * table's v_dd_no and copies the edited fields onto it. It then reloads the stored table record,
 * copies the caller's table flags and the chosen billing rule onto it, and lets
 * ChangeOrderInfoModel pull the table and rule fields back onto the order before a single order
 * save. The Is... methods only read i_status and return a message for the caller to show, while
 * the action methods write i_status and persist it. Clearing and lock changes also write a system
 * log line naming PublicVariables.CurrentUser.
 */
using System;
using System.Linq;
using GarviTro;
using ObleTra;
using QuaviNex;
using System.Runtime.CompilerServices;
using System.Threading;
using ElmeVia.Modules.StaticVariables;
using Newtonsoft.Json;
using VallaNia;
using System.Data;
using System.Windows;
using VallaNia.Modules;
using ElmeVia.Modules.DeviceManager;

namespace ElmeVia.Modules.RoomManager
{
    public partial class TableInfoManager
    {
        /// <summary>
        /// 编辑桌台订单信息
        /// </summary>
        /// <param name="roomInfoModel"></param>
        /// <param name="mark"></param>
        /// <param name="people"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EditTableOrderInfo(base_room_Info roomInfoModel, string mark, int people, decimal operMoney, base_time_rules timeRulesModel, emp_staff_info staffInfoModel, mem_data memDataModel, out string message)
        {
            bool state = false;
            message = "";
            bill_order_data model;
            if (roomInfoModel != null)
            {
                // The order is found through the selected table's v_dd_no; if the lookup returns
                // null the method stops with a message and nothing is written.
                model = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(roomInfoModel.v_dd_no);
                if (model == null)
                {
                    message = "未找到桌台订单信息！";
                    return state;
                }
                // Orders with i_status 2 are rejected before any field is changed, so neither the
                // order nor the table is written for them.
                if (model.i_status == 2)
                {
                    message = "当前订单状态不允许编辑！";
                    return state;
                }

                model.v_mark = mark;
                model.i_people = people;
                model.f_oper_money = operMoney;

                // A rule is applied only when one is given with a positive pk; otherwise the order
                // keeps its existing rule, and the table record below is then aligned to that
                // rule.
                if (timeRulesModel != null && timeRulesModel.pk > 0)
                {
                    model.i_accounting_rules_pk = timeRulesModel.pk;
                    model.v_accounting_rules_name = timeRulesModel.v_name;
                }

                base_room_Info model1;
                // The table is reloaded from storage instead of saving the caller's object, so
                // only the flag fields copied below are taken from roomInfoModel.
                model1 = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(roomInfoModel.pk);
                if (model1 != null)
                {
                    int? jfgzPk;
                    jfgzPk = model1.i_jfgz_pk;
                    int? newJfgzPk;
                    newJfgzPk = model.i_accounting_rules_pk;
                    // Example: with a stored table rule of 3 and an order rule now 7, the table
                    // record moves to 7 and takes the order's rule name; equal values leave the
                    // table's rule untouched.
                    if (jfgzPk != newJfgzPk)
                    {
                        model1.i_jfgz_pk = model.i_accounting_rules_pk;
                        model1.v_jfgz_name = model.v_accounting_rules_name;
                    }

                    model1.i_tzjf = roomInfoModel.i_tzjf;
                    model1.i_tzjfsc = roomInfoModel.i_tzjfsc;
                    model1.i_remind = roomInfoModel.i_remind;
                    model1.i_gbdk = roomInfoModel.i_gbdk;
                    model1.i_front_msg_tips = roomInfoModel.i_front_msg_tips;
                    model1.i_room_flash_light_tips = roomInfoModel.i_room_flash_light_tips;
                    model1.i_czkz_type = roomInfoModel.i_czkz_type;
                    // An i_auto_gbdk of 2 is reset to 0 on every edit; other values are kept.
                    if (model1.i_auto_gbdk == 2)
                    {
                        model1.i_auto_gbdk = 0;
                    }
                    GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(model1);
                    // isSave is false because the order is saved once at the end; this call writes
                    // the table's pk, number, name and the now-matching rule back onto the order.
                    // If the table reload returns null, this step is skipped and the order keeps
                    // the rule set above.
                    ChangeOrderInfoModel(model1, model, false);
                }

                // A null staff object or a pk of -1 clears i_yx_pk to 0 and v_yx_name to empty.
                if (staffInfoModel != null && staffInfoModel.pk != -1)
                {
                    model.i_yx_pk = staffInfoModel.pk;
                    model.v_yx_name = staffInfoModel.v_name;
                }
                else
                {
                    model.i_yx_pk = 0;
                    model.v_yx_name = "";
                }

                // Likewise a null member detaches the order from any member by zeroing the pk and
                // blanking the card, name and phone.
                if (memDataModel != null)
                {
                    model.i_member_pk = memDataModel.pk;
                    model.v_member_card = memDataModel.v_card_no;
                    model.v_member_name = memDataModel.v_name;
                    model.v_member_phone = memDataModel.v_mobile;
                }
                else
                {
                    model.i_member_pk = 0;
                    model.v_member_card = "";
                    model.v_member_name = "";
                    model.v_member_phone = "";
                }

                // Only a successful save notifies the serial-port device with the order number. A
                // failure returns false with a message, though the table record may already have
                // been updated by this point.
                state = GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(model);
                if (state)
                {
                    SerialPortDevice.SendOrderChanged(model.v_no);
                    return true;
                }
                message = "保存订单信息失败！";
            }
            else
            {
                message = "请选择桌台！";
            }
            return state;
        }

        /// <summary>
        /// 按桌台资料更新订单上的桌台信息（房台、计费规则）；isSave 为 true 时立即保存订单
        /// </summary>
        private static void ChangeOrderInfoModel(base_room_Info roomInfo, bill_order_data orderModel, bool isSave)
        {
            // If either argument is null, this method does nothing.
            if (roomInfo == null || orderModel == null)
            {
                return;
            }
            orderModel.i_room_pk = roomInfo.pk;
            orderModel.v_room_no = roomInfo.v_no;
            orderModel.v_room_name = roomInfo.v_name;
            // The order's billing rule is always overwritten with the table's, so a caller that
            // wants a different rule must set it on the table first, as EditTableOrderInfo does.
            orderModel.i_accounting_rules_pk = roomInfo.i_jfgz_pk;
            orderModel.v_accounting_rules_name = roomInfo.v_jfgz_name;
            if (isSave)
            {
                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(orderModel);
            }
        }

        /// <summary>
        /// 能否清台
        /// </summary>
        /// <param name="roomInfoModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsStripButtonSweepTable(base_room_Info roomInfoModel, out string message)
        {
            if (roomInfoModel != null)
            {
                int? roomState = roomInfoModel.i_status;

                int sweepState = 3;

                // Returns true only when i_status equals 3, the value named sweepState; any other
                // status, including null, gives false with the stored message.
                if (roomState == sweepState)
                {
                    message = "";
                    return true;
                }
                else
                {
                    message = "最后一次清理距离现在少于30秒！";
                    return false;
                }
            }
            else
            {
                message = "桌台为空！";
                return false;
            }
        }

        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="roomInfoModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StripButtonSweepTable(base_room_Info roomInfoModel)
        {
            //清台
            roomInfoModel.i_status = 0;
            // The table goes to status 0 and is saved before the clear record is touched, so the
            // status change is already persisted if a later step throws.
            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfoModel);

            // The clear record is looked up by table pk. When none is returned, the timing and
            // operator fields are not written, but the smart-room, log and device steps still run.
            emp_clear_record emp_Clear_RecordsInfo_Model = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpClearRecordModel(roomInfoModel.pk);

            if (emp_Clear_RecordsInfo_Model != null)
            {
                int m_Interval = 0;
                try
                {
                    DateTime? createDateTime = emp_Clear_RecordsInfo_Model.t_create_time;
                    if (createDateTime == null)
                    {
                        emp_Clear_RecordsInfo_Model.t_create_time = DateTime.Now;
                    }
                    // Worked example: a t_check_time 90 seconds ago gives an interval of 90; a
                    // missing t_check_time is set to now and the interval stays 0.
                    DateTime? recentClearTime = emp_Clear_RecordsInfo_Model.t_check_time;
                    if (recentClearTime == null)
                    {
                        emp_Clear_RecordsInfo_Model.t_check_time = DateTime.Now;
                    }
                    else
                    {
                        TimeSpan timeSpan = DateTime.Now - recentClearTime.Value;
                        m_Interval = (int)timeSpan.TotalSeconds;
                    }
                }
                catch
                {
                }

                // If anything in the try block throws, the interval remains 0 and the record is
                // still saved with the current operator and the remark.
                emp_Clear_RecordsInfo_Model.i_clear_time = m_Interval;
                emp_Clear_RecordsInfo_Model.i_operator_pk = PublicVariables.CurrentUser.pk;
                emp_Clear_RecordsInfo_Model.v_operator_name = PublicVariables.CurrentUser.v_name;
                emp_Clear_RecordsInfo_Model.v_remark = "清台";
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmpClearRecord(emp_Clear_RecordsInfo_Model);
            }

            // The record, serialized with Json.NET, is sent only when a smart room is open.
            if (SerialPortDevice.IsSmartRoomOpen())
            {
                SerialPortDevice.SendClearRecord(JsonConvert.SerializeObject(emp_Clear_RecordsInfo_Model));
            }

            string tip = $"操作员：{PublicVariables.CurrentUser.v_name},账号：{PublicVariables.CurrentUser.v_no},房间:{roomInfoModel.v_name},桌台：{roomInfoModel.v_no}。清台！";
            ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("清台", tip, 0);

            // Room light control runs after the log entry, passing false for both flags.
            IsRoomLightControlDevice(roomInfoModel, false, false);

            // The thread blocks for one second before the main-screen update for this table is
            // sent.
            Thread.Sleep(1000);
            BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(roomInfoModel.pk);
        }

        /// <summary>
        /// 设置维修中的桌台
        /// </summary>
        /// <param name="roomInfoModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRoomMaintenance(base_room_Info roomInfoModel, out string message)
        {
            if (roomInfoModel != null)
            {
                int? roomState = roomInfoModel.i_status;
                int idle = 0;
                // Returns true only for i_status 0, the value named idle; null or any other value
                // fails with the message shown.
                if (roomState == idle)
                {
                    message = ""; return true;
                }
                else
                {
                    message = "请先设置桌台为维修中状态！"; return false;
                }
            }
            else
            {
                message = "请选择桌台！"; return false;
            }
        }

        /// <summary>
        /// 取消设置维修中的桌台
        /// </summary>
        /// <param name="roomInfoModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRoomNotMaintenance(base_room_Info roomInfoModel, out string message)
        {
            if (roomInfoModel != null)
            {
                int? roomState = roomInfoModel.i_status;
                int maintenance = 5;
                // Passes only for i_status 5, the value named maintenance, which is the status set
                // by the repair case of RoomMaintenanceLock.
                if (roomState == maintenance)
                {
                    message = ""; return true;
                }
                else
                {
                    message = "该桌台已准备就绪，无需解除维修中状态！"; return false;
                }
            }
            else
            {
                message = "请选择桌台！"; return false;
            }
        }

        /// <summary>
        /// 桌台锁定或者维护
        /// </summary>
        /// <param name="roomInfoModel"></param>
        /// <param name="m_roomOperationType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RoomMaintenanceLock(base_room_Info roomInfoModel, RoomOperationType m_roomOperationType, string mark)
        {
            bool state = false;
            string tip;
            // Lock sets status 6 and repair sets 5, and both store mark in v_remark. Unlock and
            // relieve-repair set 0 and leave v_remark as it was, and each case logs one line with
            // the current operator.
            switch (m_roomOperationType)
            {
                case RoomOperationType.unlockTOperation:
                    roomInfoModel.i_status = 0;
                    tip = $"操作员：{PublicVariables.CurrentUser.v_name}账号：{PublicVariables.CurrentUser.v_no}桌台：{roomInfoModel.v_name}解锁桌台操作";
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("桌台锁定", tip, 0);
                    break;
                case RoomOperationType.lockTOperation:
                    roomInfoModel.i_status = 6;
                    roomInfoModel.v_remark = mark;
                    tip = $"操作员：{PublicVariables.CurrentUser.v_name}账号：{PublicVariables.CurrentUser.v_no}桌台：{roomInfoModel.v_name}锁定桌台操作";
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("桌台锁定", tip, 0);
                    break;
                case RoomOperationType.repairOperation:
                    roomInfoModel.i_status = 5;
                    roomInfoModel.v_remark = mark;
                    tip = $"操作员：{PublicVariables.CurrentUser.v_name}账号：{PublicVariables.CurrentUser.v_no}桌台：{roomInfoModel.v_name}维修中桌台操作";
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("桌台维修", tip, 0);
                    break;
                case RoomOperationType.relieveRepairOperation:
                    roomInfoModel.i_status = 0;
                    tip = $"操作员：{PublicVariables.CurrentUser.v_name}账号：{PublicVariables.CurrentUser.v_no}桌台：{roomInfoModel.v_name}解除维修桌台操作";
                    ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("桌台维修", tip, 0);
                    break;
                // An unmatched operation type changes nothing on the table, but the record is
                // still saved below.
                default:
                    break;
            }

            // The return value is the room save's result; the log line has already been written
            // whatever the save returns.
            state = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfoModel);
            return state;
        }
    }
}

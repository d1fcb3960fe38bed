/*
 * Switches the service item a technician is currently performing, on request from a clock device.
 * ChangeServiceItemProject checks, in order, the device's room, the technician, the new item and
 * the technician's current prestore bill item, and stops at the first check that fails. It then
 * rewrites that bill item with the new item's data, recalculates the service duration and saves
 * it. Only after a successful save does it update the employee, log, queue a change-clock task and
 * push hand or room info. Is_exsit_normal_item decides whether the item's hand card allows the
 * change and supplies the hand used for that push.
 */
using System;
using System.Runtime.CompilerServices;
using ElmeVia;
using GarviTro;
namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        #region 参数
        /// <summary>
        /// 项目换钟
        /// </summary>
        /// <param name="strDeviceID">报钟机编号</param>
        /// <param name="strDeviceIPAddress">报钟机IP地址</param>
        /// <param name="strJishiCardID">技师编号</param>
        /// <param name="kerenShouPaiNo">客人手牌号</param>
        /// <param name="strModelNo">项目编号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeServiceItemProject(string strDeviceID, string strDeviceIPAddress, string strJishiCardID, string kerenShouPaiNo, string strModelNo)
        {
            // This is the return value: it stays false for every early exit and is later replaced
            // by the result of the save.
            bool verificationResult = false;
            string resultString = null;
            emp_staff_info emp_staff_item = null;
            base_server_item_info server_item_info = null;
            base_server_item_info old_server_item_info = null;
            bill_prestore_item bill_prestore_item = null;
            base_hand_info base_hand = null;
            string changeParam = null;
            DateTime? subTime = null;
            // resultString starts with the device IP and ID and is passed by ref to the lookups,
            // which may append to it before it is logged.
            resultString = string.Format(TextHint.ClockTelegraphDeviceInfo, strDeviceIPAddress, strDeviceID);
            try
            {
                base_room_Info room = getBzqRoomInfo(strDeviceIPAddress, ref resultString);
                if (room == null)
                {
                    resultString = resultString + TextHint.BellRoom_NotExist;
                    WriteLog(resultString);
                    return false;
                }
                //验证技师信息
                emp_staff_item = getEmployeeInfo(strJishiCardID, ref resultString, 1, false, true);
                if (emp_staff_item == null)
                {
                    resultString = resultString + TextHint.TechnicianNumber + strJishiCardID + TextHint.NotExist;
                    WriteLog(resultString);
                    return false;
                }
                // 验证项目信息
                server_item_info = getServerInfo(strModelNo, ref resultString);
                if (server_item_info == null)
                {
                    resultString = resultString + TextHint.ProjectNumber + strModelNo + TextHint.NotExist;
                    WriteLog(resultString);
                    return false;
                }
                //技师当前服务的项目
                bill_prestore_item = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(emp_staff_item.v_prestore_item_key);
                if (bill_prestore_item == null)
                {
                    resultString = resultString + TextHint.TechnicianNoServingItem;
                    WriteLog(resultString);
                    return false;
                }
                //项目已结账
                if (bill_prestore_item.i_pay_status.HasValue && bill_prestore_item.i_pay_status.Value == 1)
                {
                    // An i_pay_status of 1 marks the item as settled, so a paid item is never
                    // changed.
                    resultString = resultString + TextHint.BillNumber + bill_prestore_item.v_bills_no + TextHint.ItemAlreadyPaid;
                    WriteLog(resultString);
                    return false;
                }
                //多钟项目不能换钟
                if (bill_prestore_item.f_amount > new decimal(1))
                {
                    // Amounts above 1 stop here, so the later duration formulas multiply by at
                    // most one clock.
                    resultString = resultString + TextHint.MultiClockCannotChange;
                    WriteLog(resultString);
                    return false;
                }
                // base_hand is cleared before the helper fills it; it stays null for items with no
                // hand number, which later routes the push to SendRoomInfo.
                base_hand = null;
                //检查普通项目是否存在
                if (Is_exsit_normal_item(bill_prestore_item.v_hand_no, room, ref base_hand, ref resultString) == false)
                {
                    WriteLog(resultString);
                    return false;
                }
                // When ChangeItemResetTime equals DEVICE_IS, the order time restarts at the moment
                // of the change.
                changeParam = ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey("ChangeItemResetTime");
                if (changeParam == ParameterSetting.WorkParamenterSetting.DEVICE_IS)
                {
                    bill_prestore_item.t_place_order_time = DateTime.Now;
                    subTime = emp_staff_item.t_alone_time;
                    // A null nullable DateTime prints as an empty string, so the alone time is
                    // reset only when the technician already had one.
                    if (!string.IsNullOrEmpty(subTime.ToString()))
                    {
                        emp_staff_item.t_alone_time = DateTime.Now;
                    }
                }
                // This log text is built before the overwrite, so it records the old item pk and
                // amount.
                resultString = resultString + string.Format(TextHint.ChangeItemInfo, bill_prestore_item.v_bills_no, bill_prestore_item.i_item_pk, bill_prestore_item.f_amount);
                verificationResult = true;
                // Keep the old item key, then set the new one; the old item is read through
                // oldItemPk. i_item_classify is checked just below and only reset to 0 further
                // down, so keep this order or the old item lookup changes.
                int? oldItemPk = bill_prestore_item.i_item_pk;
                bill_prestore_item.i_item_pk = server_item_info.pk;
                if (bill_prestore_item.i_item_classify == 0)
                {
                    // Only items with classify 0 look up the old item; for any other
                    // classification old_server_item_info stays null, and the duration is taken
                    // from the new item alone.
                    old_server_item_info = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(oldItemPk.Value);
                }
                // Example: with old duration 60, new 90 and amount 1, the normal branch gives 60 +
                // (90 − 60) × 1 = 90. The add-clock branch subtracts the old item's add-bell
                // duration instead, so 45 + (90 − 45) × 1 = 90.
                if (old_server_item_info == null)
                {
                    //按新项目时长计算
                    bill_prestore_item.i_service_duration = server_item_info.i_duration.Value * Convert.ToInt32(bill_prestore_item.f_amount.Value);
                }
                else if (bill_prestore_item.i_add_clock_flag == 0)
                {
                    //按新旧项目时长差计算
                    bill_prestore_item.i_service_duration = bill_prestore_item.i_service_duration + ((server_item_info.i_duration - old_server_item_info.i_duration) * Convert.ToInt32(bill_prestore_item.f_amount.Value));
                }
                else
                {
                    //加钟
                    bill_prestore_item.i_service_duration = bill_prestore_item.i_service_duration + ((server_item_info.i_duration - old_server_item_info.i_add_bell_duration) * Convert.ToInt32(bill_prestore_item.f_amount.Value));
                }
                // The bill row takes over the new item's commission, type, reminder settings,
                // name, number and price.
                bill_prestore_item.f_salesman_money = server_item_info.f_txy_tc_money;
                bill_prestore_item.v_item_type_no = server_item_info.v_type_no;
                bill_prestore_item.i_kq_dstx = server_item_info.i_kq_dstx;
                bill_prestore_item.i_kq_yybb = server_item_info.i_kq_yybb;
                bill_prestore_item.i_dstx_time = server_item_info.i_dstx_time;
                bill_prestore_item.v_item_name = server_item_info.v_name;
                bill_prestore_item.v_item_no = server_item_info.v_no;
                bill_prestore_item.f_price = server_item_info.f_retail_price;
                bill_prestore_item.i_item_classify = (0);
                // The row is normalised to a single clock at retail price, so the total equals the
                // price and the member price is zero.
                bill_prestore_item.f_amount = (new decimal(1));
                bill_prestore_item.f_total_money = bill_prestore_item.f_price;
                bill_prestore_item.f_member_price = (new decimal());
                //最低价格
                bill_prestore_item.f_modify_price = bill_prestore_item.f_price;
                // Status goes back to 0 after the change.
                bill_prestore_item.i_status = (0);
                // The employee update, log, task and push all depend on this save; if it returns
                // false, the method returns false with only the log written.
                verificationResult = GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(bill_prestore_item);
                if (verificationResult)
                {
                    // The technician's service time mirrors the recalculated duration of the bill
                    // item.
                    emp_staff_item.i_service_time = bill_prestore_item.i_service_duration;
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(emp_staff_item);
                    EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(emp_staff_item, bill_prestore_item, TextHint.ChangeServiceItem);
                    EmployeeManagerMCB.EmpMcbManager.AddEmpTask(emp_staff_item.v_no, GarviTro.Common.RCSynEmpTask.ChangeClock, bill_prestore_item);
                    // A hand card's info is pushed when the item had one; otherwise the room's
                    // info is pushed.
                    if (base_hand != null)
                    {
                        SendHandInfo(base_hand);
                    }
                    else if (room != null)
                    {
                        SendRoomInfo(room);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the steps above adds the failure text and makes the method
                // return false; the log is still written once below.
                resultString = resultString + TextHint.OperationFail;
                verificationResult = false;
            }
            WriteLog(resultString);
            return verificationResult;
        }

        /// <summary>
        /// 检查普通项目：项目挂在手牌上时，手牌须存在且在使用中（取出手牌）；没有手牌的项目属于房台
        /// </summary>
        /// <param name="handNo">项目的手牌号</param>
        /// <param name="room">报钟器房间</param>
        /// <param name="hand">找到的手牌</param>
        /// <param name="message">日志信息</param>
        private bool Is_exsit_normal_item(string handNo, base_room_Info room, ref base_hand_info hand, ref string message)
        {
            // An item with no hand number belongs to the room, so the result depends only on the
            // room being present.
            if (string.IsNullOrEmpty(handNo))
            {
                return room != null;
            }
            hand = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandInfoModelByNo(handNo);
            // Status 1 means the hand is in use; a missing hand, or any other status, fails with
            // the hand number added to the message.
            if (hand == null || hand.i_status != 1)
            {
                message = message + "手牌" + handNo + "不在使用中";
                return false;
            }
            // hand stays set on success, so the caller pushes that hand's info.
            return true;
        }
        #endregion
    }
}

/*
 * Handles a return-clock request from a signal device by checking, in order, the device's room,
 * the clock button, the technician card and that card's prestore booking item, and then whether
 * the bill's hand card or room matches the device's room. Only once every check passes does it
 * release the booked staff, reverse and save the booking row, refresh the staff states, and save
 * the hand card or the room. Every failure appends a reason to a shared message, logs it, and
 * returns false with both out values left at 0.
 */
using System;
using System.Collections.Generic;
using ElmeVia.Modules.ItemsManager;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 手牌还房
        /// </summary>
        public bool ReturnTechnician(string strDeviceID, string strDeviceIPAddress,
            string strBzCardID, string strTechnicianStaffCardID,
            out int empPk, out int servicePk)
        {
            bool ret = false;
            empPk = 0;                                                              // 上钟人员编号
            servicePk = 0;                                                          // 上钟项目编号
            // Each helper receives msg by ref and appends to it, so the single log line written on
            // any exit carries the device details plus every reason added along the way.
            string msg = string.Format("信号机地址：{0}，设备编号：{1}", strDeviceIPAddress, strDeviceID); // 信息提示内容
            GarviTro.base_hand_info bzqHandInfo = null;            // 手牌信息
            // 判断信号机是否存在-信号机对应的房间是否存在
            var bzqRoomInfo = getBzqRoomInfo(strDeviceIPAddress, ref msg);
            if (bzqRoomInfo == null)
            {
                WriteLog(msg);
                return ret;
            }
            // 判断钟钮是否存在
            var bzInfo = getBzOperation(strBzCardID, ref msg, true);
            if (bzInfo == null)
            {
                WriteLog(msg);
                return ret;
            }
            // 获取上钟人员信息
            var cTechnicianStaffCardInfo = getEmployeeInfo(strTechnicianStaffCardID, ref msg, 1, false, true);
            if (cTechnicianStaffCardInfo == null)
            {
                WriteLog(msg);
                return ret;
            }
            // 上钟预存消费信息获取
            var billPrestoreItem = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(cTechnicianStaffCardInfo.v_prestore_item_key);
            if (billPrestoreItem == null)
            {
                msg += "无上钟账单";
                WriteLog(msg);
                return ret;
            }
            // Only an operation status of 1 passes; any other status stops the return.
            if (billPrestoreItem.i_op_status != 1)
            {
                msg += "上钟单状态不符，不能返钟";
                WriteLog(msg);
                return ret;
            }
            // At least one full unit must remain to reverse, so an amount of 0.5 or 0 is rejected.
            if (billPrestoreItem.f_amount < 1)
            {
                msg += string.Format("上钟项目{0}-{1}数量不足，不能返钟", billPrestoreItem.v_item_no, billPrestoreItem.v_item_name);
                WriteLog(msg);
                return ret;
            }
            // A null pay status counts as unpaid; only an explicit 1 blocks the return.
            if (billPrestoreItem.i_pay_status.HasValue && billPrestoreItem.i_pay_status.Value == 1)
            {
                msg += "账单已结账，不能返钟";
                WriteLog(msg);
                return ret;
            }
            // okHand fills this only when the bill is bound to a hand card, so a null afterwards
            // means the room path was used.
            bzqHandInfo = null;
            // 手牌验证合法性
            if (!okHand(billPrestoreItem.v_bills_no, bzqRoomInfo, ref bzqHandInfo, ref msg))
            {
                WriteLog(msg);
                return ret;
            }
            //解除锁定状态
            List<GarviTro.emp_staff_info> tzxEmpStaffInfoList = ItemsComManager.tuiPrestoreEmployee(billPrestoreItem);//员工状态解除
            // The booking row is kept and reversed in place: amount and total are negated (2
            // becomes -2, 300.00 becomes -300.00) and the staff, room, hand, clock and time
            // link is cleared, so the same row reads as a returned booking. .Value throws if
            // f_total_money is null.
            billPrestoreItem.f_amount = decimal.Negate(billPrestoreItem.f_amount.Value);
            billPrestoreItem.f_total_money = decimal.Negate(billPrestoreItem.f_total_money.Value);
            billPrestoreItem.i_status = 1;
            billPrestoreItem.t_tc_time = DateTime.Now;
            billPrestoreItem.i_emp_staff_pk = null;
            billPrestoreItem.v_sp_no = null;
            billPrestoreItem.v_sp_name = null;
            billPrestoreItem.t_jj_time = null;
            billPrestoreItem.t_jz_time = null;
            billPrestoreItem.v_room_no = null;
            billPrestoreItem.v_room_name = null;
            billPrestoreItem.v_hand_no = null;
            billPrestoreItem.v_clock_type = null;
            billPrestoreItem.v_mark = null;
            billPrestoreItem.i_salesman_pk = 0;
            billPrestoreItem.f_salesman_money = 0; // 解除锁客佣金
            // If saving the row fails, the staff states, the hand card and the room are not
            // updated, and false is returned.
            ret = GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(billPrestoreItem);
            if (!ret)
            {
                WriteLog(msg);
                return ret;
            }
            ret = true;
            empPk = cTechnicianStaffCardInfo.pk;
            // Reading .Value throws if the booking has no item key.
            servicePk = billPrestoreItem.i_item_pk.Value;
            ItemsComManager.updateStateEmployees(tzxEmpStaffInfoList, billPrestoreItem, null, 0);
            // When the bill is bound to a hand card, the hand card is saved; otherwise the
            // device's room record is saved.
            if (bzqHandInfo != null)
            {
                GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(bzqHandInfo);
            }
            else if (bzqRoomInfo != null)
            {
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(bzqRoomInfo);
            }
            WriteLog(msg);
            return ret;
        }

        #region 公共函数
        /// <summary>
        /// 手牌验证合法性
        /// </summary>
        /// <param name="billNo">上钟预存项目的账单号</param>
        /// <param name="tzxRoomInfo">房间编号</param>
        /// <param name="bzqHandInfo">手牌对象</param>
        /// <param name="msg">消息提示</param>
        private bool okHand(string billNo, GarviTro.base_room_Info tzxRoomInfo,
            ref GarviTro.base_hand_info bzqHandInfo,
            ref string msg)
        {
            // Stays false unless one of the two room comparisons below matches.
            bool ret = false;
            // 根据上钟项目的账单号获取开钟单
            var lastestBillOrderData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(billNo);
            if (lastestBillOrderData == null)
            {
                // 无账单情况下直接返回
                msg += string.Format("员工还未开钟");
                return false;
            }
            // A null or zero hand key fails this test, so such bills go straight to the room
            // comparison. For example, if the bill's hand card has i_room_pk 5 and the device
            // room's pk is 5, the check passes; if the pk is 7, it fails with a mismatch message.
            if (lastestBillOrderData.i_hand_pk > 0)
            {
                bzqHandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(lastestBillOrderData.i_hand_pk.Value);
                if (bzqHandInfo == null)
                {
                    msg += string.Format("账单{0}开钟单绑定的手牌不存在", billNo);
                    return ret;
                }
                msg += string.Format("手牌序号：{0}，手牌：{1}，账单：{2}", bzqHandInfo.pk, bzqHandInfo.v_no, billNo);
                if (bzqHandInfo.i_room_pk == tzxRoomInfo.pk)
                {
                    ret = true;
                    return ret;
                }
                // 手牌反馈对应房间错误
                msg += string.Format("手牌绑定的房间{0}与该房间不符", bzqHandInfo.i_room_pk);
                return ret;
            }
            // With no hand card bound, the room stored on the bill itself must equal the device's
            // room.
            if (lastestBillOrderData.i_room_pk == tzxRoomInfo.pk)
            {
                ret = true;
                return ret;
            }
            msg += string.Format("账单{0}实际开钟房间与该房间不符", billNo);
            return ret;
        }

        #endregion
    }
}

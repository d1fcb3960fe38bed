/*
 * Moves everything booked on a room's bill onto another target and closes out the source. The
 * target is either a second room or a hand record. Both public methods run the same sequence.
 * First a transfer record is written, and its key is stamped on one operation row per moved
 * prestore item. Then linked rooms are repointed, the old bill gets status 6 and an upload record,
 * a room-money row is added to the target bill, and the money totals are added onto the target
 * bill and target object. Finally the source room is released, and employee rules, coupon
 * verifications and deposits are re-keyed to the target bill number.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace ElmeVia.Modules.RoomManager
{ 
    /// <summary>
    /// 转账的时候更改账单 消费记录数据 授权操作记录
    /// </summary>
    public class RoomTransferMoneyManager
    {
        /// <summary>
        /// 包房到包房转账
        /// </summary>
        /// <param name="oldRoomInfo"></param>
        /// <param name="newRoomInfo"></param>
        public static void roomTransfer(base_room_Info oldRoomInfo, base_room_Info newRoomInfo)
        {
            // A null source or target ends the transfer before anything is read or written.
            if (null == oldRoomInfo)
                return;
            if (null == newRoomInfo)
                return;

            #region 迁移明细费用
            // Prestore items are fetched by the old room's bill number now, before that number is
            // cleared further down. The transfer record added next also reads it.
            List<bill_prestore_item> items = BillsManager.Instance.GetPrestoreItemsDDModel(oldRoomInfo.v_dd_no, false);

            //保存迁移记录
            int recordPK = AddRoomTransferRecord(oldRoomInfo, newRoomInfo);

            // A null or empty item list skips only this block. The bill, linked-room, employee,
            // coupon and deposit steps below still run.
            if (items != null && items.Count > 0)
            {
                base_hand_operate handOperate = null;
                foreach (var itemTeme in items)
                {
                    // The previous bill number is kept in v_zz_dd_no before v_bills_no is pointed
                    // at the target bill, so the item still shows which bill it came from.
                    itemTeme.v_zz_dd_no = itemTeme.v_bills_no;
                    itemTeme.v_bills_no = newRoomInfo.v_dd_no;
                    // The Contains check keeps the prefix from stacking: an item named Tea becomes
                    // (转)Tea, and moving it again leaves (转)Tea unchanged.
                    if (!itemTeme.v_item_name.Contains("(转)"))
                        itemTeme.v_item_name = "(转)" + itemTeme.v_item_name;
                    // Unlike the name, the remark is extended on every move. Remark A moved out of
                    // room 101 becomes A[转自101], and a later move out of room 205 gives
                    // A[转自101][转自205].
                    itemTeme.v_mark = itemTeme.v_mark + "[转自" + oldRoomInfo.v_no + "]";
                    // The item is saved before the operation row is built, and the row copies the
                    // already prefixed name and extended remark.
                    BillsManager.Instance.UpdatePrestoreItem(itemTeme);

                    //********添加消费记录
                    handOperate = new base_hand_operate();
                    handOperate.f_item_amount = itemTeme.f_amount;
                    handOperate.f_item_money = itemTeme.f_total_money;
                    handOperate.f_item_price = itemTeme.f_modify_price;
                    // Links the row to the transfer record. The key is 0 when
                    // AddRoomTransferRecord found no bill for the old room.
                    handOperate.i_bill_transger_pk = recordPK;
                    // The incoming type is the new room's i_czlx_pk and the outgoing type below is
                    // the old room's i_czlx_pk.
                    handOperate.i_input_hand_type = newRoomInfo.i_czlx_pk;
                    handOperate.i_item_pk = itemTeme.i_item_pk;
                    handOperate.i_item_type = itemTeme.i_item_classify;
                    // The operator key here is CurrentUser.i_operator_pk, while the transfer
                    // record and room-money row use CurrentUser.pk.
                    handOperate.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                    handOperate.i_out_hand_type = oldRoomInfo.i_czlx_pk;
                    handOperate.t_create_time = DateTime.Now;
                    handOperate.v_input_bill_no = newRoomInfo.v_dd_no;
                    handOperate.v_input_hand_name = newRoomInfo.v_name;
                    handOperate.v_input_hand_no = newRoomInfo.v_no;
                    handOperate.v_item_name = itemTeme.v_item_name;
                    handOperate.v_item_no = itemTeme.v_item_no;
                    handOperate.v_item_remark = itemTeme.v_mark;
                    handOperate.v_operator_name = PublicVariables.CurrentUser.v_name;
                    // Read before oldRoomInfo.v_dd_no is cleared later, so this still holds the
                    // old bill number.
                    handOperate.v_out_bill_no = oldRoomInfo.v_dd_no;
                    handOperate.v_out_hand_name = oldRoomInfo.v_name;
                    handOperate.v_out_hand_no = oldRoomInfo.v_no;
                    // A fresh operation row is added for every moved item.
                    HandOperateManager.Instance.AddHandOperate(handOperate);
                }
            }
            #endregion

            #region 关联包房
            //如果是在用，关联的包房改为关联到新包房
            if (oldRoomInfo.i_op_status == 1)
            {
                // Runs only when i_op_status is 1. With an empty v_gl_no the lookup uses the old
                // room's own v_no, otherwise its v_gl_no. For example, room 101 with no v_gl_no
                // finds the rooms listed under 101, and each is repointed to the new room's v_no,
                // say 205.
                List<base_room_Info> glRooms = null;
                if (string.IsNullOrEmpty(oldRoomInfo.v_gl_no))
                    glRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(oldRoomInfo.v_no);
                else
                    glRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(oldRoomInfo.v_gl_no);

                // Each room returned by the lookup is saved with its v_gl_no set to the target's
                // v_no.
                foreach (var glRoom in glRooms)
                {
                    glRoom.v_gl_no = newRoomInfo.v_no;
                    RoomInfoManager.Instance.UpdateRoomInfo(glRoom);
                }
            }
            #endregion

            #region 更改包房（明细）金额账单
            // The old bill is fetched once here while the old room still holds its bill number. It
            // is reused for the upload record, the room-money step, the totals below and every
            // later re-keying step.
            bill_order_data orderData = (bill_order_data)BillsManager.Instance.GetBillOrderDataModel(oldRoomInfo.v_dd_no);
            //账单改为已结帐
            orderData.i_status = 6;
            BillsManager.Instance.UpdateBillOrderData(orderData);

            //上传记录
            Dictionary<string, object> uploadInfo = new Dictionary<string, object>();
            // The payload is a key/value map serialized to JSON below. message_id comes from
            // BossManager, and the bill number and room number are taken from the old bill.
            uploadInfo.Add("message_id", BossManager.Instance.getMessageID());
            uploadInfo.Add("store_code", "");
            uploadInfo.Add("bill_no", orderData.v_no);
            uploadInfo.Add("operate_type", "transfer");
            uploadInfo.Add("bill_status", "1");
            uploadInfo.Add("room_status", "1");
            uploadInfo.Add("room_no", orderData.v_room_no);

            // The queued record carries i_status 0, way 1, type 118 and a system operator with pk
            // 0 rather than the current user.
            web_sjscjl sjscjl = new web_sjscjl();
            sjscjl.i_status = 0;
            sjscjl.t_create_time = DateTime.Now;
            sjscjl.i_operator_pk = 0;
            sjscjl.v_operator_name = "系统";
            sjscjl.i_way = 1;
            sjscjl.i_type = 118;
            sjscjl.v_info = JsonHelper.ToJson(uploadInfo);
            WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);

            //结算包房记时费
            SettleRoomMoney(orderData, oldRoomInfo, newRoomInfo);

            // The target bill is fetched by newRoomInfo.v_dd_no, so the target room must already
            // hold a bill number that resolves to a bill whose fields can be added to.
            bill_order_data newOrderData = (bill_order_data)BillsManager.Instance.GetBillOrderDataModel(newRoomInfo.v_dd_no);
            //操作消费记录方式：转账
            newOrderData.i_zhuanzhang = 1;
            // f_money grows by the old room's f_dd_money, not the old bill's f_money. For example,
            // 200 on the target bill plus 150 on the old room gives 350.
            newOrderData.f_money = newOrderData.f_money + oldRoomInfo.f_dd_money;
            // Paid, deposit and reserve amounts come from the old bill. Service, room and item
            // amounts come from the old room object, where f_sp_money feeds f_items_money.
            newOrderData.f_payed_money = newOrderData.f_payed_money + orderData.f_payed_money;
            newOrderData.f_deposit_money = newOrderData.f_deposit_money + orderData.f_deposit_money;
            newOrderData.f_reserve_money = newOrderData.f_reserve_money + orderData.f_reserve_money;
            newOrderData.f_fwf_money = newOrderData.f_fwf_money + oldRoomInfo.f_fwf_money;
            newOrderData.f_room_money = newOrderData.f_room_money + oldRoomInfo.f_room_money;
            newOrderData.f_items_money = newOrderData.f_items_money + oldRoomInfo.f_sp_money;
            BillsManager.Instance.UpdateBillOrderData(newOrderData);

            //更改新包房金额
            newRoomInfo.i_zhuanzhang = 1;
            // The target room object gets the same four room-side sums, so its totals move in step
            // with its bill, and is saved through RoomInfoManager.
            newRoomInfo.f_dd_money = newRoomInfo.f_dd_money + oldRoomInfo.f_dd_money;
            newRoomInfo.f_fwf_money = newRoomInfo.f_fwf_money + oldRoomInfo.f_fwf_money;
            newRoomInfo.f_room_money = newRoomInfo.f_room_money + oldRoomInfo.f_room_money;
            newRoomInfo.f_sp_money = newRoomInfo.f_sp_money + oldRoomInfo.f_sp_money;
            RoomInfoManager.Instance.UpdateRoomInfo(newRoomInfo);
            #endregion

            #region 迁移账单
            // Built after the additions above, so the target amount in the log is the combined
            // total while the old room's amount is its own.
            string sysMsg = string.Format("操作员[{0}-{1}] 包房转账[{2}]账单费用[{3}] 到包房[{4}]账单费用[{5}] 账单[{6}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                oldRoomInfo.v_no, oldRoomInfo.f_dd_money, newRoomInfo.v_no, newRoomInfo.f_dd_money, newRoomInfo.v_dd_no);
            SystemLogger.InsertLoggerToSystem("包房转账", sysMsg, 0);

            //释放原包房
            oldRoomInfo.v_dd_no = "";
            // Once v_dd_no is empty the old room no longer yields its bill number, so every later
            // step takes the old bill number from orderData.v_no.
            TableInfoManager.CancelUsingSelectTable(oldRoomInfo);
            #endregion

            #region 包房账单授权记录修改
            BillOrderEmpTimeRuleManager otManager = BillOrderEmpTimeRuleManager.Instance;
            // Employee rule rows are found by the old bill number and moved to the target bill.
            List<bill_order_emp_time_rules> rules = otManager.GetBillOrderEmpTimeRuleList(orderData.v_no);
            if (rules != null && rules.Count > 0)
            {
                //授权操作人员
                string msg = string.Format("包房[{0}-{1}]员工转移到包房[{2}-{3}] 账单[{4}]转到账单[{5}] ", oldRoomInfo.v_name, oldRoomInfo.v_no, newRoomInfo.v_name, newRoomInfo.v_no, orderData.v_no, newOrderData.v_no);
                // The message starts with the room and bill pair, gains one segment per rule whose
                // employee is found, and is logged once after the loop.
                foreach (var item in rules)
                {
                    // Reading i_emp_pk.Value requires every rule to carry an employee key.
                    emp_staff_info empInfo = EmployeeManager.Instance.GetEmployeeInfoModel(item.i_emp_pk.Value);
                    // Rules still at i_ztjf 0 are set to 1 and stamped with t_zanting_time. Rules
                    // at any other value keep their earlier time.
                    if (item.i_ztjf == 0)
                    {
                        item.i_ztjf = 1;
                        item.t_zanting_time = DateTime.Now;
                    }
                    if (empInfo != null)
                    {
                        msg += string.Format("员工[{0}-{1}]:{2}元 ", empInfo.v_name, empInfo.v_no, item.f_checkout_money);
                        //更改上钟状态
                        if (empInfo.v_sparring_dd_no == item.v_dd_no)
                        {
                            // The match against item.v_dd_no runs before that field is overwritten
                            // below, so it picks employees whose v_sparring_dd_no is the old bill.
                            // They get i_type 0, an empty v_sparring_dd_no and a log entry.
                            empInfo.i_type = 0;
                            empInfo.v_sparring_dd_no = "";
                            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empInfo);
                            EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, "包房转账");
                        }
                    }
                    //更改规则表
                    item.v_dd_no = newOrderData.v_no;
                    otManager.UpdateBillOrderEmpTimeRule(item);
                }
                SystemLogger.InsertLoggerToSystem("包房转账", msg, 0);
            }
            #endregion

            #region 更新宾客消费记录
            // Coupon verification rows of the old bill, queried with second argument 0, get the
            // target bill number in v_no.
            List<bill_coupon_verification_record> couponVer = BillsManager.Instance.GetCouponVerificationByDdNoList(orderData.v_no, 0);

            if (couponVer != null && couponVer.Count > 0)
            {
                foreach (var itemTeme in couponVer)
                {
                    itemTeme.v_no = newOrderData.v_no;
                    BillsManager.Instance.UpdateCouponVerification(itemTeme);
                }
            }
            #endregion

            #region 迁移定金

            // Deposit rows of the old bill are re-keyed through v_dd_no. A null or empty list
            // leaves nothing to update.
            List<bill_deposit_data> depositList = BillsManager.Instance.GetBillDepositList(orderData.v_no);

            if (depositList != null && depositList.Count > 0)
            {
                foreach (var itemTeme in depositList)
                {
                    itemTeme.v_dd_no = newOrderData.v_no;
                    BillsManager.Instance.UpdateBillDeposit(itemTeme);
                }
            }
            #endregion

        }

        /// <summary>
        /// 包房转到手牌
        /// </summary>
        /// <param name="oldRoomInfo"></param>
        /// <param name="newHandInfo"></param>
        public static void roomTransferToHand(base_room_Info oldRoomInfo, base_hand_info newHandInfo)
        {
            // Same null rule as roomTransfer: a null room or hand ends the call with nothing
            // written.
            if (null == oldRoomInfo)
                return;
            if (null == newHandInfo)
                return;

            #region 迁移明细费用
            // Fetched before AddHandTransferRecord, which also reads oldRoomInfo.v_dd_no.
            List<bill_prestore_item> items = BillsManager.Instance.GetPrestoreItemsDDModel(oldRoomInfo.v_dd_no, false);

            //保存迁移记录
            int recordPK = AddHandTransferRecord(oldRoomInfo, newHandInfo);

            if (items != null && items.Count > 0)
            {
                //转账记录
                foreach (var itemTeme in items)
                {
                    // Each item is moved exactly as in roomTransfer, with the same prefix and
                    // remark rules, but onto the hand's bill number.
                    itemTeme.v_zz_dd_no = itemTeme.v_bills_no;
                    itemTeme.v_bills_no = newHandInfo.v_dd_no;
                    if (!itemTeme.v_item_name.Contains("(转)"))
                        itemTeme.v_item_name = "(转)" + itemTeme.v_item_name;
                    itemTeme.v_mark = itemTeme.v_mark + "[转自" + oldRoomInfo.v_no + "]";
                    BillsManager.Instance.UpdatePrestoreItem(itemTeme);
                    //********添加消费记录
                    base_hand_operate handOperate = new base_hand_operate();
                    handOperate.f_item_amount = itemTeme.f_amount;
                    handOperate.f_item_money = itemTeme.f_total_money;
                    handOperate.f_item_price = itemTeme.f_modify_price;
                    handOperate.i_bill_transger_pk = recordPK;
                    // The incoming type is the hand's i_type_pk, while the outgoing type is still
                    // the room's i_czlx_pk.
                    handOperate.i_input_hand_type = newHandInfo.i_type_pk;
                    handOperate.i_item_pk = itemTeme.i_item_pk;
                    handOperate.i_item_type = itemTeme.i_item_classify;
                    handOperate.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                    handOperate.i_out_hand_type = oldRoomInfo.i_czlx_pk;
                    handOperate.t_create_time = DateTime.Now;
                    handOperate.v_input_bill_no = newHandInfo.v_dd_no;
                    handOperate.v_input_hand_name = newHandInfo.v_name;
                    handOperate.v_input_hand_no = newHandInfo.v_no;
                    handOperate.v_item_name = itemTeme.v_item_name;
                    handOperate.v_item_no = itemTeme.v_item_no;
                    handOperate.v_item_remark = itemTeme.v_mark;
                    handOperate.v_operator_name = PublicVariables.CurrentUser.v_name;
                    handOperate.v_out_bill_no = oldRoomInfo.v_dd_no;
                    handOperate.v_out_hand_name = oldRoomInfo.v_name;
                    handOperate.v_out_hand_no = oldRoomInfo.v_no;
                    //保存单个消费记录
                    HandOperateManager.Instance.AddHandOperate(handOperate);
                }
            }
            #endregion

            #region 关联包房
            //如果是在用，关联的包房改为关联到手牌
            if (oldRoomInfo.i_op_status == 1)
            {
                List<base_room_Info> glRooms = null;
                // Linked rooms are found by the same rule as in roomTransfer and repointed to the
                // hand's v_no.
                if (string.IsNullOrEmpty(oldRoomInfo.v_gl_no))
                    glRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(oldRoomInfo.v_no);
                else
                    glRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(oldRoomInfo.v_gl_no);

                foreach (var glRoom in glRooms)
                {
                    glRoom.v_gl_no = newHandInfo.v_no;
                    RoomInfoManager.Instance.UpdateRoomInfo(glRoom);
                }
            }
            #endregion

            #region 更改包房（明细）金额账单
            // The old bill gets status 6 and the same upload payload as a room-to-room move.
            bill_order_data orderData = (bill_order_data)BillsManager.Instance.GetBillOrderDataModel(oldRoomInfo.v_dd_no);
            //账单改为已结帐
            orderData.i_status = 6;
            BillsManager.Instance.UpdateBillOrderData(orderData);

            //上传记录
            Dictionary<string, object> uploadInfo = new Dictionary<string, object>();
            uploadInfo.Add("message_id", BossManager.Instance.getMessageID());
            uploadInfo.Add("store_code", "");
            uploadInfo.Add("bill_no", orderData.v_no);
            uploadInfo.Add("operate_type", "transfer");
            uploadInfo.Add("bill_status", "1");
            uploadInfo.Add("room_status", "1");
            uploadInfo.Add("room_no", orderData.v_room_no);

            web_sjscjl sjscjl = new web_sjscjl();
            sjscjl.i_status = 0;
            sjscjl.t_create_time = DateTime.Now;
            sjscjl.i_operator_pk = 0;
            sjscjl.v_operator_name = "系统";
            sjscjl.i_way = 1;
            sjscjl.i_type = 118;
            sjscjl.v_info = JsonHelper.ToJson(uploadInfo);
            WebUploadRecordManager.Instance.AddWebSjscjl(sjscjl);

            //结算包房记时费
            SettleRoomMoneyToHand(orderData, oldRoomInfo, newHandInfo);

            // The hand's bill receives the same sums a room target would, taken from the same
            // sources.
            bill_order_data newOrderData = (bill_order_data)BillsManager.Instance.GetBillOrderDataModel(newHandInfo.v_dd_no);
            //操作消费记录方式：转账
            newOrderData.i_zhuanzhang = 1;
            newOrderData.f_money = newOrderData.f_money + oldRoomInfo.f_dd_money;
            newOrderData.f_payed_money = newOrderData.f_payed_money + orderData.f_payed_money;
            newOrderData.f_deposit_money = newOrderData.f_deposit_money + orderData.f_deposit_money;
            newOrderData.f_reserve_money = newOrderData.f_reserve_money + orderData.f_reserve_money;
            newOrderData.f_fwf_money = newOrderData.f_fwf_money + oldRoomInfo.f_fwf_money;
            newOrderData.f_room_money = newOrderData.f_room_money + oldRoomInfo.f_room_money;
            newOrderData.f_items_money = newOrderData.f_items_money + oldRoomInfo.f_sp_money;
            // Unlike the room case, the target bill's room key, number and name are cleared, so
            // the bill no longer names a room after the move.
            newOrderData.i_room_pk = 0;
            newOrderData.v_room_no = "";
            newOrderData.v_room_name = "";
            BillsManager.Instance.UpdateBillOrderData(newOrderData);

            //更新当前手牌信息
            newHandInfo.i_zhuanzhang = 1;
            newHandInfo.f_dd_money = newHandInfo.f_dd_money + oldRoomInfo.f_dd_money;
            newHandInfo.f_fwf_money = newHandInfo.f_fwf_money + oldRoomInfo.f_fwf_money;
            newHandInfo.f_room_money = newHandInfo.f_room_money + oldRoomInfo.f_room_money;
            newHandInfo.f_sp_money = newHandInfo.f_sp_money + oldRoomInfo.f_sp_money;
            // The hand also drops its room fields and is saved through HandManager instead of
            // RoomInfoManager.
            newHandInfo.i_room_pk = 0;
            newHandInfo.v_room_no = "";
            newHandInfo.v_room_name = "";
            HandManager.Instance.UpdateHand(newHandInfo);
            #endregion

            #region 迁移账单
            // Logged after the additions, so the hand's amount shown already includes the room's.
            string sysMsg = string.Format("操作员[{0}-{1}] 包房转账[{2}]账单费用[{3}] 到手牌[{4}]账单费用[{5}] 账单[{6}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                oldRoomInfo.v_no, oldRoomInfo.f_dd_money, newHandInfo.v_no, newHandInfo.f_dd_money, newHandInfo.v_dd_no);
            SystemLogger.InsertLoggerToSystem("包房转账", sysMsg, 0);

            //释放原包房
            oldRoomInfo.v_dd_no = "";
            // As in roomTransfer, the steps below take the old bill number from orderData.v_no
            // because the room's bill number is now empty.
            TableInfoManager.CancelUsingSelectTable(oldRoomInfo);
            #endregion

            #region 包房账单授权记录修改
            BillOrderEmpTimeRuleManager otManager = BillOrderEmpTimeRuleManager.Instance;
            // Rules, coupons and deposits are re-keyed just as in roomTransfer, only to the hand's
            // bill number.
            List<bill_order_emp_time_rules> rules = otManager.GetBillOrderEmpTimeRuleList(orderData.v_no);
            if (rules != null && rules.Count > 0)
            {
                //授权操作人员
                string msg = string.Format("包房[{0}-{1}]员工转移到手牌[{2}-{3}] 账单[{4}]转到账单[{5}] ", oldRoomInfo.v_name, oldRoomInfo.v_no, newHandInfo.v_name, newHandInfo.v_no, orderData.v_no, newOrderData.v_no);
                foreach (var item in rules)
                {
                    emp_staff_info empInfo = EmployeeManager.Instance.GetEmployeeInfoModel(item.i_emp_pk.Value);
                    if (item.i_ztjf == 0)
                    {
                        item.i_ztjf = 1;
                        item.t_zanting_time = DateTime.Now;
                    }
                    if (empInfo != null)
                    {
                        msg += string.Format("员工[{0}-{1}]:{2}元 ", empInfo.v_name, empInfo.v_no, item.f_checkout_money);
                        //更改上钟状态
                        if (empInfo.v_sparring_dd_no == item.v_dd_no)
                        {
                            empInfo.i_type = 0;
                            empInfo.v_sparring_dd_no = "";
                            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empInfo);
                            EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, "包房转账");
                        }
                    }
                    //更改规则表
                    item.v_dd_no = newOrderData.v_no;
                    otManager.UpdateBillOrderEmpTimeRule(item);
                }
                SystemLogger.InsertLoggerToSystem("包房转账", msg, 0);
            }
            #endregion

            #region 更新宾客消费记录
            List<bill_coupon_verification_record> couponVer = BillsManager.Instance.GetCouponVerificationByDdNoList(orderData.v_no, 0);

            if (couponVer != null && couponVer.Count > 0)
            {
                foreach (var itemTeme in couponVer)
                {
                    itemTeme.v_no = newOrderData.v_no;
                    BillsManager.Instance.UpdateCouponVerification(itemTeme);
                }
            }
            #endregion

            #region 迁移定金

            List<bill_deposit_data> depositList = BillsManager.Instance.GetBillDepositList(orderData.v_no);

            if (depositList != null && depositList.Count > 0)
            {
                foreach (var itemTeme in depositList)
                {
                    itemTeme.v_dd_no = newOrderData.v_no;
                    BillsManager.Instance.UpdateBillDeposit(itemTeme);
                }
            }
            #endregion
        }

        /// <summary>
        /// 结算包房记时费--包房到包房
        /// </summary>
        /// <param name="orderData"></param>
        /// <param name="oldRoomInfo"></param>
        /// <param name="newRoomInfo"></param>
        private static void SettleRoomMoney(bill_order_data orderData, base_room_Info oldRoomInfo, base_room_Info newRoomInfo)
        {
            // orderData is read only for this null check. The row itself is filled from the two
            // room objects.
            if (null == orderData)
                return;
            if (null == oldRoomInfo)
                return;

            // Adds one room-money row on the target bill carrying the old room's room and service
            // amounts, pricing fields and open time.
            bill_data_room_money bjData = new bill_data_room_money();
            bjData.v_dd_no = newRoomInfo.v_dd_no;
            // i_jfgz_pk and i_jfsc are read with .Value, so both must be set on the old room.
            bjData.i_jfgz_pk = oldRoomInfo.i_jfgz_pk.Value;
            bjData.v_jfgz_name = oldRoomInfo.v_jfgz_name;
            bjData.f_bj_money = oldRoomInfo.f_room_money;
            bjData.f_fwf_money = oldRoomInfo.f_fwf_money;
            bjData.i_jfsc = oldRoomInfo.i_jfsc.Value;
            bjData.i_operator_pk = PublicVariables.CurrentUser.pk;
            bjData.v_operator_name = PublicVariables.CurrentUser.v_name;
            bjData.t_create_time = DateTime.Now;
            bjData.t_kt_time = oldRoomInfo.t_kaitai_time;
            bjData.v_mark = "包房转账";
            bjData.v_czzl_name = oldRoomInfo.v_name;
            bjData.v_czzl_no = oldRoomInfo.v_no;
            BillsManager.Instance.AddBillRoomMoney(bjData);
        }

        /// <summary>
        /// 结算包房记时费--包房到手牌
        /// </summary>
        /// <param name="orderData"></param>
        /// <param name="oldRoomInfo"></param>
        /// <param name="newHandInfo"></param>
        private static void SettleRoomMoneyToHand(bill_order_data orderData, base_room_Info oldRoomInfo, base_hand_info newHandInfo)
        {
            if (null == orderData)
                return;
            if (null == oldRoomInfo)
                return;

            // Same as SettleRoomMoney except that the row goes to the hand's bill number.
            bill_data_room_money bjData = new bill_data_room_money();
            bjData.v_dd_no = newHandInfo.v_dd_no;
            bjData.i_jfgz_pk = oldRoomInfo.i_jfgz_pk.Value;
            bjData.v_jfgz_name = oldRoomInfo.v_jfgz_name;
            bjData.f_bj_money = oldRoomInfo.f_room_money;
            bjData.f_fwf_money = oldRoomInfo.f_fwf_money;
            bjData.i_jfsc = oldRoomInfo.i_jfsc.Value;
            bjData.i_operator_pk = PublicVariables.CurrentUser.pk;
            bjData.v_operator_name = PublicVariables.CurrentUser.v_name;
            bjData.t_create_time = DateTime.Now;
            bjData.t_kt_time = oldRoomInfo.t_kaitai_time;
            bjData.v_mark = "包房转账";
            bjData.v_czzl_name = oldRoomInfo.v_name;
            bjData.v_czzl_no = oldRoomInfo.v_no;
            BillsManager.Instance.AddBillRoomMoney(bjData);
        }

        /// <summary>
        /// 账单下方式--包房到包房
        /// </summary>
        /// <param name="oldRoomInfo"></param>
        /// <param name="newRoomInfo"></param>
        /// <returns></returns>
        private static int AddRoomTransferRecord(base_room_Info oldRoomInfo, base_room_Info newRoomInfo)
        {
            // Returns 0 for a null argument or when the old room's bill cannot be found, and
            // otherwise the pk of the saved record. Callers stamp the result on each operation
            // row.
            if (null == oldRoomInfo)
                return 0;
            if (null == newRoomInfo)
                return 0;

            // x stays null unless the bill exists. The else branch returns before
            // AddBillTransferRecord could receive it.
            bill_order_transfer_record x = default;
            bill_order_data s = (bill_order_data)BillsManager.Instance.GetBillOrderDataModel(oldRoomInfo.v_dd_no);
            if (s != null)
            {
                x = new bill_order_transfer_record();
                x.i_type = 0;
                x.t_create_time = DateTime.Now;
                x.v_no = s.v_no;
                x.i_status = 0;
                // Both time fields take the bill's t_start_time.
                x.t_xiadan_time = s.t_start_time;
                x.t_kaidan_time = s.t_start_time;
                x.v_model_name = oldRoomInfo.v_name;
                x.v_model_no = oldRoomInfo.v_no;
                x.v_main_model_name = newRoomInfo.v_name;
                // v_main_no holds the target's bill number and v_main_model_no its room number,
                // while v_no holds the old bill's number.
                x.v_main_no = newRoomInfo.v_dd_no;
                x.v_main_model_no = newRoomInfo.v_no;
                // Room-side amounts come from the old room object, and paid, deposit and reserve
                // amounts come from its bill. The caller uses the same split when adding to the
                // target bill.
                x.f_dd_money = oldRoomInfo.f_dd_money;
                x.f_fwf_money = oldRoomInfo.f_fwf_money;
                x.f_room_money = oldRoomInfo.f_room_money;
                x.f_sp_money = oldRoomInfo.f_sp_money;
                x.f_yf_money = s.f_payed_money;
                x.f_yajin_money = s.f_deposit_money;
                x.f_yuding_money = s.f_reserve_money;
                x.v_operator_name = PublicVariables.CurrentUser.v_name;
                x.i_operater_pk = PublicVariables.CurrentUser.pk;//操作员PK
            }
            else
            {
                return 0;
            }
            BillsManager.Instance.AddBillTransferRecord(x);
            // x.pk is read after AddBillTransferRecord, so the returned key is whatever that call
            // leaves on the record.
            return x.pk;
        }

        /// <summary>
        /// 账单下方式--包房到手牌
        /// </summary>
        /// <param name="oldRoomInfo"></param>
        /// <param name="newHandInfo"></param>
        /// <returns></returns>
        private static int AddHandTransferRecord(base_room_Info oldRoomInfo, base_hand_info newHandInfo)
        {
            // Follows AddRoomTransferRecord with the hand as target and the same 0 returns.
            if (null == oldRoomInfo)
                return 0;
            if (null == newHandInfo)
                return 0;

            bill_order_data s = (bill_order_data)BillsManager.Instance.GetBillOrderDataModel(oldRoomInfo.v_dd_no);
            bill_order_transfer_record x = default;
            if (s != null)
            {
                x = new bill_order_transfer_record();
                x.t_create_time = DateTime.Now;
                x.v_no = s.v_no;
                x.i_status = 0;
                x.t_xiadan_time = s.t_start_time;
                x.t_kaidan_time = s.t_start_time;
                x.i_type = 0;
                x.v_model_name = oldRoomInfo.v_name;
                x.v_model_no = oldRoomInfo.v_no;
                // The hand's name, bill number and hand number fill the main fields.
                x.v_main_model_name = newHandInfo.v_name;
                x.v_main_no = newHandInfo.v_dd_no;
                x.v_main_model_no = newHandInfo.v_no;
                x.f_dd_money = oldRoomInfo.f_dd_money;
                x.f_fwf_money = oldRoomInfo.f_fwf_money;
                x.f_room_money = oldRoomInfo.f_room_money;
                x.f_sp_money = oldRoomInfo.f_sp_money;
                x.f_yf_money = s.f_payed_money;
                x.f_yajin_money = s.f_deposit_money;
                x.f_yuding_money = s.f_reserve_money;
                x.v_operator_name = PublicVariables.CurrentUser.v_name;
                x.i_operater_pk = PublicVariables.CurrentUser.pk;//操作员PK
            }
            else
            {
                return 0;
            }
            BillsManager.Instance.AddBillTransferRecord(x);
            // Returns the record's pk after it is saved, for the caller's operation rows.
            return x.pk;
        }

    }
}

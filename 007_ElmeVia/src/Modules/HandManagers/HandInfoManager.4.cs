using System;
using System.Collections.Generic;
using System.Windows;
using GarviTro.BLL.BillsManagement;
using QuaviNex;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.HandManagers
{
    /// <summary>
    ///  客户业务管理
    /// </summary>
    public partial class HandInfoManager
    {

        /// <summary>
        ///  单订转让判定
        /// </summary>
        /// <param name="useHnadModel"> 使用单订 </param>
        /// <param name="selectHnadModel"> 老单订 </param>
        /// <param name="uleave"></param>
        public void transferAccountsHand(GarviTro.base_hand_info useHnadModel, GarviTro.base_hand_info selectHnadModel, bool uleave)
        {
            //历史查询没有数据时就没有老账单号。防止异常退出 20200610
            if (useHnadModel == null)
            {
                return;
            }

            if (selectHnadModel == null)
            {
                return;
            }

            List<GarviTro.bill_prestore_item> prestores = GlobalData.BillManager.GetPrestoreItemsDDModel(useHnadModel.f_dd_no, false);

            // The transfer record is created only when the prestore list is non-null. A null list
            // ends the whole transfer before anything is moved. An empty list still goes ahead and
            // moves bills, coupons and deposits with no item rows.
            int pk = 0;
            if (prestores != null)
            {
                // The key returned here ties every operation row below to one transfer record. It
                // is 0 when either tab is null or the old bill order is not found, and the loop
                // still runs with 0 as the key.
                pk = addTransferRecord(useHnadModel, selectHnadModel);
            }
            else
            {
                return;
            }

            foreach (var prestore in prestores)
            {
                // The old order number is copied before it is overwritten, so this line must stay
                // ahead of the reassignment that follows.
                prestore.f_old_dd_no = prestore.f_dd_no;
                prestore.f_dd_no = selectHnadModel.f_dd_no;
                if (!prestore.f_item_name.StartsWith(""))
                {
                    prestore.f_item_name = "" + prestore.f_item_name;
                }
                prestore.f_remark = prestore.f_remark + "" + useHnadModel.f_room_no + "";
                // As with the order number, the old room number is saved before the item is
                // pointed at the receiving room.
                prestore.f_old_room_no = prestore.f_room_no;
                prestore.f_room_no = selectHnadModel.f_room_no;
                GlobalData.BillManager.UpdatePrestoreItem(prestore);

                // Each moved item gets its own operation row. The _co fields hold the giving tab
                // and the _go fields hold the receiving tab.
                GarviTro.base_hand_operate handOperate = new GarviTro.base_hand_operate();
                handOperate.f_item_amount = prestore.f_amount;
                handOperate.f_item_money = prestore.f_total_money;
                handOperate.f_item_price = prestore.f_modify_price;
                handOperate.i_bill_transger_pk = pk;
                handOperate.i_input_hand_type = selectHnadModel.i_hand_type;
                handOperate.i_item_pk = prestore.i_item_pk;
                handOperate.i_item_type = prestore.i_item_classify;
                handOperate.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                handOperate.i_out_hand_type = useHnadModel.i_hand_type;
                handOperate.t_create_time = CommonCtrl.GetLCServerTime();
                handOperate.f_dd_no_go = selectHnadModel.f_dd_no;
                handOperate.f_box_no_go = selectHnadModel.f_box_no;
                handOperate.f_room_no_go = selectHnadModel.f_room_no;
                handOperate.f_item_name = prestore.f_item_name;
                handOperate.f_item_no = prestore.f_item_no;
                handOperate.f_remark = prestore.f_remark;
                handOperate.f_operator_name = PublicVariables.CurrentUser.f_operator_name;
                handOperate.f_dd_no_co = useHnadModel.f_dd_no;
                handOperate.f_box_no_co = useHnadModel.f_box_no;
                handOperate.f_room_no_co = useHnadModel.f_room_no;
                GlobalData.HandOperateManager.InsertHandOperate(handOperate);
            }

            // The giving bill is read after the item loop and is marked with transfer code 6
            // before it is saved.
            GarviTro.bill_order_data useBill = (GarviTro.bill_order_data)GlobalData.BillManager.GetBillOrderFromBillOrderNo(useHnadModel.f_dd_no);
            SqlBillOpt.udpateBillOrderTransferRecord(useBill, 6);
            GlobalData.BillManager.UpdateBillOrder(useBill);

            // This sync log entry records the move under action RoomTransfer. The giving order and
            // room numbers come from the giving bill.
            GarviTro.web_sjscjl cl = new GarviTro.web_sjscjl();
            cl.i_status = 0;
            cl.t_create_time = CommonCtrl.GetLCServerTime();
            cl.i_operator_pk = 0;
            cl.f_table_name = "";
            cl.i_way = 1;
            cl.i_type = 118;

            Dictionary<string, object> parm = new Dictionary<string, object>();
            // A fresh GUID makes each log entry distinct even when the same tab is transferred
            // more than once.
            parm.Add("Record_PK", Guid.NewGuid().ToString());
            parm.Add("f_ddh_go", "");
            parm.Add("f_ddh_co", useBill.f_dd_no);
            parm.Add("Action_Name", "RoomTransfer");
            parm.Add("f_box_no", "");
            parm.Add("DepositRecords", "");
            parm.Add("f_room_no", useBill.f_room_no);

            cl.f_content = JsonUtility.GetJson(parm);
            SqlUserOptLog.InsertSqlOptLog(cl);

            //添加房费流水

            addRoomMoneyRecord(useBill, useHnadModel);

            // The receiving bill adds the totals of the giving tab. Order, service, room and item
            // amounts come from the giving hand record, while paid, deposit and reserve amounts
            // come from the giving bill. For example, an f_money of 100 plus a moved f_dd_money of
            // 40 gives 140.
            GarviTro.bill_order_data selectBill = (GarviTro.bill_order_data)GlobalData.BillManager.GetBillOrderFromBillOrderNo(selectHnadModel.f_dd_no);
            selectBill.i_zhuanzhang = 1;
            selectBill.f_money += useHnadModel.f_dd_money;
            selectBill.f_payed_money += useBill.f_payed_money;
            selectBill.f_deposit_money += useBill.f_deposit_money;
            selectBill.f_reserve_money += useBill.f_reserve_money;
            selectBill.f_fwf_money += useHnadModel.f_fwf_money;
            selectBill.f_room_money += useHnadModel.f_room_money;
            selectBill.f_items_money += useHnadModel.f_sp_money;
            GlobalData.BillManager.UpdateBillOrder(selectBill);

            // The receiving hand record gets the same four hand amounts added, so it stays in step
            // with the bill totals above.
            selectHnadModel.i_zhuanzhang = 1;
            selectHnadModel.f_dd_money += useHnadModel.f_dd_money;
            selectHnadModel.f_fwf_money += useHnadModel.f_fwf_money;
            selectHnadModel.f_room_money += useHnadModel.f_room_money;
            selectHnadModel.f_sp_money += useHnadModel.f_sp_money;
            selectHnadModel.f_remark = selectHnadModel.f_remark + "" + useHnadModel.f_room_no + "";
            GlobalData.HandManager.UpdateHandInfo(selectHnadModel);

            // Coupon records are fetched with filter value 0 and re-pointed one by one to the
            // receiving order number. A null or empty list is skipped.
            List<GarviTro.bill_coupon_verification_record> couponList = GlobalData.BillManager.GetCouponVerificationByDdNoList(useHnadModel.f_dd_no, 0);
            if (couponList != null && couponList.Count > 0)
            {
                foreach (var item in couponList)
                {
                    item.f_dd_no = selectHnadModel.f_dd_no;
                    GlobalData.BillManager.UpdateCouponVerification(item);
                }
            }

            // Deposits follow the same rule as coupons. A null or empty list leaves nothing to
            // move.
            List<GarviTro.bill_deposit_data> depositList = GlobalData.BillManager.GetBillDepositList(useHnadModel.f_dd_no);
            if (depositList != null && depositList.Count > 0)
            {
                foreach (var deposit in depositList)
                {
                    deposit.f_dd_no = selectHnadModel.f_dd_no;
                    GlobalData.BillManager.UpdateBillDeposit(deposit);
                }
            }

            // The giving tab is released last, only after its items, amounts, coupons and deposits
            // have all been carried over.
            CancelUsingSelectTable(useHnadModel, uleave);
        }

        /// <summary>
        /// 添加转换账单的转入信息
        /// </summary>
        /// <param name="useHnadModel"></param>
        /// <param name="selectHnadModel"></param>
        /// <returns></returns>
        private int addTransferRecord(GarviTro.base_hand_info useHnadModel, GarviTro.base_hand_info selectHnadModel)
        {
            // A return of 0 means no transfer record was written.
            if (useHnadModel == null)
            {
                return 0;
            }

            if (selectHnadModel == null)
            {
                return 0;
            }

            // The giving bill is looked up by the giving tab's order number, and a missing bill
            // also yields 0.
            GarviTro.bill_order_data OldBillOrder = (GarviTro.bill_order_data)GlobalData.BillManager.GetBillOrderFromBillOrderNo(useHnadModel.f_dd_no);
            if (OldBillOrder == null)
            {
                return 0;
            }

            GarviTro.bill_order_transfer_record OrderTransferRecord = new GarviTro.bill_order_transfer_record();
            OrderTransferRecord.t_create_time = CommonCtrl.GetLCServerTime();
            OrderTransferRecord.f_ddh_go = selectHnadModel.f_dd_no;
            OrderTransferRecord.f_ddh_co = OldBillOrder.f_dd_no;
            // The amounts come from the giving hand record, while the paid, reserve and deposit
            // money further down come from the giving bill.
            OrderTransferRecord.f_dd_money = useHnadModel.f_dd_money;
            OrderTransferRecord.f_fwf_money = useHnadModel.f_fwf_money;
            OrderTransferRecord.f_room_money = useHnadModel.f_room_money;
            OrderTransferRecord.f_sp_money = useHnadModel.f_sp_money;
            OrderTransferRecord.f_room_no_go = selectHnadModel.f_room_no;
            OrderTransferRecord.f_room_no_co = useHnadModel.f_room_no;
            OrderTransferRecord.f_box_no_go = selectHnadModel.f_box_no;
            OrderTransferRecord.f_box_no_co = useHnadModel.f_box_no;
            OrderTransferRecord.i_status = 0;
            OrderTransferRecord.i_type = 1;
            OrderTransferRecord.f_yf_money = OldBillOrder.f_payed_money;
            OrderTransferRecord.f_yuding_money = OldBillOrder.f_reserve_money;
            OrderTransferRecord.t_kaidan_time = OldBillOrder.t_kaidan_time;

            OrderTransferRecord.f_yajin_money = OldBillOrder.f_deposit_money;
            OrderTransferRecord.t_xiadan_time = OldBillOrder.t_kaidan_time;
            OrderTransferRecord.i_operater_pk = PublicVariables.CurrentUser.i_operator_pk;
            OrderTransferRecord.f_operator_name = PublicVariables.CurrentUser.f_operator_name;
            GlobalData.BillManager.InsertBillOrderTransferRecord(OrderTransferRecord);
            // This returns the key as it stands on the record after InsertBillOrderTransferRecord.
            return OrderTransferRecord.i_bill_transger_pk;
        }
    }
}

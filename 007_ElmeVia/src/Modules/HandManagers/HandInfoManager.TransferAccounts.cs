/*
 * Moves one tab's bill onto another tab's bill. transferAccountsHand is the entry point: it loads
 * the giving bill's prestore items and calls addTransferRecord first, so that its key can be
 * stamped on every operation row. It then repoints each item to the receiving bill and room and
 * logs an operation row for it. Next it marks the giving bill, queues an upload record and adds a
 * room-money record. It adds the giving amounts into the receiving bill and tab, moves the coupon
 * and deposit rows, and finally calls CancelUsingSelectTable on the giving tab.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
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
                // With no giving tab nothing is read or written, so no partial transfer is left
                // behind.
                return;
            }

            if (selectHnadModel == null)
            {
                return;
            }

            // A null list stops the whole transfer here, before any record is written. An empty
            // but non-null list still goes on: it writes the transfer record and does every later
            // step, just with no operation rows.
            List<GarviTro.bill_prestore_item> prestores = BillsManager.Instance.GetPrestoreItemsDDModel(useHnadModel.v_dd_no, false);

            // Stays 0 if addTransferRecord finds no giving bill, and the operation rows then carry
            // 0 as their transfer key.
            int pk = 0;
            if (prestores != null)
            {
                pk = addTransferRecord(useHnadModel, selectHnadModel);
            }
            else
            {
                return;
            }

            foreach (var prestore in prestores)
            {
                // The item's old bill number is kept in v_zz_dd_no before v_bills_no is
                // overwritten, so the item still shows which bill it came from.
                prestore.v_zz_dd_no = prestore.v_bills_no;
                prestore.v_bills_no = selectHnadModel.v_dd_no;
                if (!prestore.v_item_name.StartsWith(""))
                {
                    prestore.v_item_name = "" + prestore.v_item_name;
                }
                // The giving room's number is appended to the item's mark, and this mark is copied
                // into the operation row's remark below.
                prestore.v_mark = prestore.v_mark + "" + useHnadModel.v_room_no + "";
                // The item is pointed at the receiving room.
                prestore.v_room_no = selectHnadModel.v_room_no;
                prestore.v_room_name = selectHnadModel.v_room_name;
                BillsManager.Instance.UpdatePrestoreItem(prestore);

                // Each moved item gets its own operation row. The out fields hold the giving tab
                // and the input fields hold the receiving tab.
                GarviTro.base_hand_operate handOperate = new GarviTro.base_hand_operate();
                handOperate.f_item_amount = prestore.f_amount;
                handOperate.f_item_money = prestore.f_total_money;
                handOperate.f_item_price = prestore.f_modify_price;
                // Links the row to the transfer record that addTransferRecord created before the
                // loop.
                handOperate.i_bill_transger_pk = pk;
                handOperate.i_input_hand_type = selectHnadModel.i_type_pk;
                handOperate.i_item_pk = prestore.i_item_pk;
                handOperate.i_item_type = prestore.i_item_classify;
                handOperate.i_operator_pk = PublicVariables.CurrentUser.pk;
                handOperate.i_out_hand_type = useHnadModel.i_type_pk;
                handOperate.t_create_time = DateTime.Now;
                handOperate.v_input_bill_no = selectHnadModel.v_dd_no;
                handOperate.v_input_hand_no = selectHnadModel.v_no;
                handOperate.v_input_hand_name = selectHnadModel.v_name;
                handOperate.v_item_name = prestore.v_item_name;
                handOperate.v_item_no = prestore.v_item_no;
                handOperate.v_item_remark = prestore.v_mark;
                handOperate.v_operator_name = PublicVariables.CurrentUser.v_name;
                handOperate.v_out_bill_no = useHnadModel.v_dd_no;
                handOperate.v_out_hand_no = useHnadModel.v_no;
                handOperate.v_out_hand_name = useHnadModel.v_name;
                HandOperateManager.Instance.AddHandOperate(handOperate);
            }

            // The giving bill is read after the item loop and is marked with transfer status 6
            // before it is saved.
            GarviTro.bill_order_data useBill = BillsManager.Instance.GetBillOrderDataModel(useHnadModel.v_dd_no);
            useBill.i_status = 6;
            BillsManager.Instance.UpdateBillOrderData(useBill);

            // This upload-record row has no operator and status 0. Its payload is the JSON
            // dictionary built below.
            GarviTro.web_sjscjl cl = new GarviTro.web_sjscjl();
            cl.i_status = 0;
            cl.t_create_time = DateTime.Now;
            cl.i_operator_pk = 0;
            cl.i_way = 1;
            cl.i_type = 118;

            Dictionary<string, object> parm = new Dictionary<string, object>();
            // Each upload gets a fresh GUID as its record key, so repeating a transfer never
            // reuses a key.
            parm.Add("Record_PK", Guid.NewGuid().ToString());
            parm.Add("f_ddh_go", "");
            // The giving bill's number and room go into the payload. The bill is read after its
            // status is set, but the status is not sent.
            parm.Add("f_ddh_co", useBill.v_no);
            parm.Add("Action_Name", "RoomTransfer");
            parm.Add("f_box_no", "");
            parm.Add("DepositRecords", "");
            parm.Add("f_room_no", useBill.v_room_no);

            cl.v_info = JsonHelper.ToJson(parm);
            WebUploadRecordManager.Instance.AddWebSjscjl(cl);

            //添加房费流水

            addRoomMoneyRecord(useBill, useHnadModel);

            // The receiving totals are incremented, not replaced. For example, if the receiving
            // bill has f_money 200 and the giving tab has f_dd_money 50, the saved f_money is 250.
            GarviTro.bill_order_data selectBill = BillsManager.Instance.GetBillOrderDataModel(selectHnadModel.v_dd_no);
            selectBill.i_zhuanzhang = 1;
            selectBill.f_money += useHnadModel.f_dd_money;
            // Paid, deposit and reserve amounts come from the giving bill, while the money,
            // service, room and item amounts come from the giving tab.
            selectBill.f_payed_money += useBill.f_payed_money;
            selectBill.f_deposit_money += useBill.f_deposit_money;
            selectBill.f_reserve_money += useBill.f_reserve_money;
            selectBill.f_fwf_money += useHnadModel.f_fwf_money;
            selectBill.f_room_money += useHnadModel.f_room_money;
            selectBill.f_items_money += useHnadModel.f_sp_money;
            BillsManager.Instance.UpdateBillOrderData(selectBill);

            // The receiving tab gets the same tab-level increments as its bill, so the tab and
            // bill totals move together.
            selectHnadModel.i_zhuanzhang = 1;
            selectHnadModel.f_dd_money += useHnadModel.f_dd_money;
            selectHnadModel.f_fwf_money += useHnadModel.f_fwf_money;
            selectHnadModel.f_room_money += useHnadModel.f_room_money;
            selectHnadModel.f_sp_money += useHnadModel.f_sp_money;
            selectHnadModel.v_remark = selectHnadModel.v_remark + "" + useHnadModel.v_room_no + "";
            HandManager.Instance.UpdateHand(selectHnadModel);

            // Only coupon rows that the query returns for the giving bill with argument 0 are
            // moved onto the receiving bill number.
            List<GarviTro.bill_coupon_verification_record> couponList = BillsManager.Instance.GetCouponVerificationByDdNoList(useHnadModel.v_dd_no, 0);
            if (couponList != null && couponList.Count > 0)
            {
                foreach (var item in couponList)
                {
                    item.v_no = selectHnadModel.v_dd_no;
                    BillsManager.Instance.UpdateCouponVerification(item);
                }
            }

            // Deposit rows keep their other fields and only change which bill number they point
            // to.
            List<GarviTro.bill_deposit_data> depositList = BillsManager.Instance.GetBillDepositList(useHnadModel.v_dd_no);
            if (depositList != null && depositList.Count > 0)
            {
                foreach (var deposit in depositList)
                {
                    deposit.v_dd_no = selectHnadModel.v_dd_no;
                    BillsManager.Instance.UpdateBillDeposit(deposit);
                }
            }

            // Called last with the giving tab and the uleave flag, after every row has been moved
            // away from it.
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
            // Returning 0 here means no transfer record was created. The caller does not check for
            // this and uses 0 as the key.
            if (useHnadModel == null)
            {
                return 0;
            }

            if (selectHnadModel == null)
            {
                return 0;
            }

            GarviTro.bill_order_data OldBillOrder = BillsManager.Instance.GetBillOrderDataModel(useHnadModel.v_dd_no);
            if (OldBillOrder == null)
            {
                return 0;
            }

            GarviTro.bill_order_transfer_record OrderTransferRecord = new GarviTro.bill_order_transfer_record();
            OrderTransferRecord.t_create_time = DateTime.Now;
            // v_main_no holds the receiving bill number, while v_no holds the giving bill's own
            // number, read from its bill row.
            OrderTransferRecord.v_main_no = selectHnadModel.v_dd_no;
            OrderTransferRecord.v_no = OldBillOrder.v_no;
            // The money split is taken from the giving tab, and the paid, reserve and deposit
            // amounts are taken from the giving bill.
            OrderTransferRecord.f_dd_money = useHnadModel.f_dd_money;
            OrderTransferRecord.f_fwf_money = useHnadModel.f_fwf_money;
            OrderTransferRecord.f_room_money = useHnadModel.f_room_money;
            OrderTransferRecord.f_sp_money = useHnadModel.f_sp_money;
            OrderTransferRecord.v_main_model_no = selectHnadModel.v_no;
            OrderTransferRecord.v_model_no = useHnadModel.v_no;
            OrderTransferRecord.v_main_model_name = selectHnadModel.v_name;
            OrderTransferRecord.v_model_name = useHnadModel.v_name;
            OrderTransferRecord.i_status = 0;
            OrderTransferRecord.i_type = 1;
            OrderTransferRecord.f_yf_money = OldBillOrder.f_payed_money;
            OrderTransferRecord.f_yuding_money = OldBillOrder.f_reserve_money;
            // Both the kaidan and xiadan times are set from the giving bill's start time.
            OrderTransferRecord.t_kaidan_time = OldBillOrder.t_start_time;

            OrderTransferRecord.f_yajin_money = OldBillOrder.f_deposit_money;
            OrderTransferRecord.t_xiadan_time = OldBillOrder.t_start_time;
            // The operator is the logged-in user from PublicVariables, the same user stamped on
            // the operation rows.
            OrderTransferRecord.i_operater_pk = PublicVariables.CurrentUser.pk;
            OrderTransferRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
            BillsManager.Instance.AddBillTransferRecord(OrderTransferRecord);
            // This returns the key as it stands on the record after AddBillTransferRecord.
            return OrderTransferRecord.pk;
        }
    }
}

/*
 * Manages a customer hand tag and the bill orders tied to it. CancelUsingSelectTable either
 * empties the tag through emptyHandInfo or clears its charges, opens a new zero-value order and
 * binds the tag to it, saving the order before the tag. addTransferRecord and addRoomMoneyRecord
 * build ledger rows from the tag's amounts plus an order that is either looked up or passed in.
 * searchHandInfo finds a tag by number and rejects blank input, unknown numbers and disabled tags.
 * The current user and shift come from PublicVariables, and CurrentUser is read without a null
 * check.
 */
#region using

using System;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.StaticVariables;

#endregion 添加所需外部引用

namespace ElmeVia.Modules.HandManagers
{
    /// <summary>
    /// 客户手牌信息管理
    /// </summary>
    public partial class HandInfoManager
    {
        /// <summary>
        /// Writes a transfer record linking the tag's current order to the target room. It does
        /// nothing if either argument is null or if no order matches handInfo.v_dd_no.
        /// </summary>
        private void addTransferRecord(base_hand_info handInfo, base_room_Info roomInfo)
        {
            if (handInfo == null)
            {
                return;
            }
            if (roomInfo == null)
            {
                return;
            }
            // The order is found through the tag's v_dd_no, so this must run while the tag still
            // holds its order number; emptyHandInfo sets it to "".
            bill_order_data ddModel = BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
            if (ddModel == null)
            {
                return;
            }

            // Amounts come from two places: the service fee, goods, order and room money come from
            // the tag, while the reserve, deposit and paid money come from the order. The main
            // fields describe the target room and that room's own order number.
            bill_order_transfer_record transferModel = new bill_order_transfer_record();
            transferModel.v_no = ddModel.v_no;
            transferModel.i_status = 0;
            transferModel.i_type = 1;
            transferModel.v_main_no = roomInfo.v_dd_no;
            transferModel.v_main_model_no = roomInfo.v_no;
            transferModel.v_main_model_name = roomInfo.v_name;
            transferModel.v_model_name = handInfo.v_name;
            transferModel.v_model_no = handInfo.v_no;
            transferModel.f_fwf_money = handInfo.f_fwf_money;
            transferModel.f_sp_money = handInfo.f_sp_money;
            transferModel.i_operater_pk = PublicVariables.CurrentUser.pk;
            transferModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            // The order-placed time and the opening time both take the order's start time, so the
            // two are equal in the record.
            transferModel.t_xiadan_time = ddModel.t_start_time;
            transferModel.t_create_time = DateTime.Now;
            transferModel.t_kaidan_time = ddModel.t_start_time;
            transferModel.f_yuding_money = ddModel.f_reserve_money;
            transferModel.f_yajin_money = ddModel.f_deposit_money;
            transferModel.f_dd_money = handInfo.f_dd_money;
            transferModel.f_yf_money = ddModel.f_payed_money;
            transferModel.f_room_money = handInfo.f_room_money;
            BillsManager.Instance.AddBillTransferRecord(transferModel);
        }

        /// <summary>
        /// When uleave is true the tag stays in use and starts a new session: its charges and
        /// counters are cleared and a new order is opened. The old v_dd_no is overwritten, and the
        /// old order row is not changed here.
        /// </summary>
        public void CancelUsingSelectTable(base_hand_info handInfo, bool uleave)
        {
            if (handInfo == null)
            {
                return;
            }
            // The emptying path sets status 0 and clears v_dd_no, so the tag is left with no
            // order at all.
            if (!uleave)
            {
                emptyHandInfo(handInfo);
                return;
            }

            handInfo.i_fwf_ztsc = 0;
            handInfo.f_dd_money = 0;
            handInfo.f_fwf_money = 0;
            handInfo.f_room_money = 0;
            handInfo.f_sp_money = 0;
            handInfo.i_jfgz_pk = 0;
            handInfo.i_jfsc = 0;
            handInfo.i_room_pk = 0;
            handInfo.i_ztjf = 0;
            handInfo.i_ztsc = 0;
            // The deal time resets to now. addRoomMoneyRecord later copies it into t_kt_time, so
            // it marks the start of the new session.
            handInfo.t_deal_time = DateTime.Now;
            handInfo.t_zanting_time = DateTime.Now;
            handInfo.i_guest_room_pk = 0;
            handInfo.i_zhuanzhang = 0;

            bill_order_data ddModel = new bill_order_data();

            ddModel.t_open_room_time = DateTime.Now;
            // The start, return and pay times all reuse the single opening timestamp, so they
            // match exactly.
            ddModel.t_start_time = ddModel.t_open_room_time;
            ddModel.t_return_back_time = ddModel.t_open_room_time;
            ddModel.t_pay_time = ddModel.t_open_room_time;
            // A new bill number becomes the order key. It is copied onto the tag below so later
            // lookups by v_dd_no find this order.
            ddModel.v_no = OrderBillManager.createOrderNo();
            // The relevance number is set to the order's own number, so the new order refers to
            // itself.
            ddModel.v_relevance_no = ddModel.v_no;
            ddModel.i_status = 0;
            if (handInfo.i_guest_room_pk > 0)
            {
                ddModel.i_room_pk = handInfo.i_guest_room_pk;
            }
            else
            {
                ddModel.i_room_pk = handInfo.i_room_pk;
            }
            // The order opens for one person with zero money, zero paid and zero deposit.
            ddModel.i_people = 1;
            ddModel.i_yx_pk = 0;
            ddModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            ddModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            ddModel.i_kt_type = 0;
            ddModel.v_kt_no = PublicVariables.CurrentUser.v_no;
            ddModel.v_kt_name = PublicVariables.CurrentUser.v_name;
            // The shift fields are filled only when a shift is open. Otherwise they keep the
            // defaults of a new bill_order_data.
            if (PublicVariables.CurrentShiftModel != null)
            {
                ddModel.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                ddModel.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            ddModel.i_wm_type = 0;
            ddModel.i_type = 2;
            ddModel.f_money = 0;
            ddModel.f_payed_money = 0;
            ddModel.i_jfsc = 0;
            ddModel.v_hand_no = handInfo.v_no;
            ddModel.i_hand_pk = handInfo.pk;
            ddModel.v_hand_name = handInfo.v_name;
            ddModel.i_accounting_rules_pk = handInfo.i_jfgz_pk;
            ddModel.f_deposit_money = 0;
            ddModel.i_deposit_payment_type = 0;
            // The order is inserted before the tag is updated. The tag must never reference a bill
            // number that has no row.
            BillsManager.Instance.AddBillOrderData(ddModel);

            handInfo.v_dd_no = ddModel.v_no;
            // Status 1, against 0 in emptyHandInfo, marks the tag as in use under the order just
            // inserted.
            handInfo.i_status = 1;
            handInfo.v_remark = "";
            HandManager.Instance.UpdateHand(handInfo);
        }

        /// <summary>
        /// Writes one room-charge row for ddModel. The billing rule, duration and tag identity come
        /// from handInfo, and the room and service-fee amounts come from the order. It returns
        /// without writing if either argument is null.
        /// </summary>
        public void addRoomMoneyRecord(bill_order_data ddModel, base_hand_info handInfo)
        {
            if (ddModel == null)
            {
                return;
            }
            if (handInfo == null)
            {
                return;
            }
            bill_data_room_money roomModel = new bill_data_room_money();

            roomModel.v_dd_no = ddModel.v_no;
            // .Value on these nullable fields throws InvalidOperationException when they are
            // empty, so the tag must have both a billing rule and a duration set.
            roomModel.i_jfgz_pk = handInfo.i_jfgz_pk.Value;
            roomModel.i_jfsc = handInfo.i_jfsc.Value;
            roomModel.f_bj_money = ddModel.f_room_money;
            roomModel.v_jfgz_name = handInfo.v_jfgz_name;
            roomModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            roomModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            roomModel.v_czzl_name = handInfo.v_name;
            roomModel.v_czzl_no = handInfo.v_no;
            roomModel.t_create_time = DateTime.Now;
            roomModel.t_kt_time = handInfo.t_deal_time;
            roomModel.f_fwf_money = ddModel.f_fwf_money;
            BillsManager.Instance.AddBillRoomMoney(roomModel);
        }

        /// <summary>
        /// Returns true only when a tag with that number exists and i_disable is not 1. On the
        /// not-found and disabled paths, HnadModel still receives the lookup result, either null or
        /// the disabled tag. When search is null or empty, HnadModel is left untouched and message
        /// stays "".
        /// </summary>
        public static bool searchHandInfo(string search, ref base_hand_info HnadModel, ref string message)
        {
            message = "";
            if (string.IsNullOrEmpty(search))
            {
                return false;
            }
            HnadModel = HandManager.Instance.GetHandInfoModelByNo(search);
            if (HnadModel == null)
            {
                message = "[unreadable text]";
                return false;
            }
            if (HnadModel.i_disable == 1)
            {
                message = "[unreadable text]";
                return false;
            }
            return true;
        }

        /// <summary>
        /// There is no null check here, so the caller must pass a tag. Unlike the uleave path, this
        /// also clears i_op_type, i_takeshoe and the status, which leaves the tag idle with no
        /// order.
        /// </summary>
        public void emptyHandInfo(base_hand_info model)
        {
            model.i_fwf_ztsc = 0;
            model.f_dd_money = 0;
            model.f_fwf_money = 0;
            model.f_room_money = 0;
            model.f_sp_money = 0;
            model.i_jfgz_pk = 0;
            model.i_op_type = 0;
            model.i_jfsc = 0;
            model.i_room_pk = 0;
            model.i_status = 0;
            model.i_ztjf = 0;
            model.i_ztsc = 0;
            model.i_takeshoe = 0;
            model.t_deal_time = DateTime.Now;
            model.t_zanting_time = DateTime.Now;
            model.v_dd_no = "";
            model.i_guest_room_pk = 0;
            model.i_zhuanzhang = 0;
            model.v_remark = "";
            HandManager.Instance.UpdateHand(model);
            // The reset is saved first. After that, temporary tags are deleted outright by
            // pk, so they do not persist once emptied.
            if (model.i_temp == 1)
            {
                HandManager.Instance.DeleteHand(model.pk);
            }
        }
    }
}

/*
 * Moves a hand to another room, returns a hand, and transfers a hand's bill into a room's bill.
 * The shared state lives in the RoomInfoManager, HandManager and BillsManager singletons, which
 * each method reads and updates in turn. handChangeRoom may release the hand's old room, then
 * rewrites the room fields on the hand and on its bill order, and queues an upload record.
 * ReturnHand closes a hand's bill only when the hand's amount is zero. guestTransferAccountsHand
 * re-points prestore items, coupons and deposits to the room's bill number and adds the hand's
 * totals to the room and its bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using System.Windows;
using ElmeVia.Modules.RoomManager;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Common;
using ElmeVia.Modules.DeviceManager;

namespace ElmeVia.Modules.HandManagers
{
    public partial class HandInfoManager
    {
        #region 手牌换房
        /// <summary>
        /// 手牌换房
        /// </summary>
        /// <param name="handInfo">手牌信息</param>
        /// <param name="roomInfo">新房台信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void handChangeRoom(base_hand_info handInfo, base_room_Info roomInfo)
        {
            //获取 手牌、房牌 的关联
            base_room_Info handModel = RoomInfoManager.Instance.GetRoomInfoModel(handInfo.i_room_pk.Value);
            // handModel is the room the hand is attached to now, looked up by the hand's stored
            // room key, not the new room.
            if (handModel != null)
            {
                HandManager handManager = HandManager.Instance;
                List<base_hand_info> handList = handManager.GetRoomPkHandInfoModelList(handModel.pk);

                // The old room is reset only if this hand is the only one linked to it and the
                // room's bill amount is zero. For example, with two hands in the room, or a room
                // amount of 15, the old room is left as it is.
                if (handList != null && handList.Count == 1 && handModel.f_dd_money == 0)
                {
                    // The room's amount and status are zeroed and saved before the branch below
                    // decides whether to refresh, delete or power it down.
                    handModel.f_kt_room_money = 0;
                    handModel.i_status = 0;
                    RoomInfoManager.Instance.UpdateRoomInfo(handModel);

                    // With no bill number only the new room is refreshed. Rooms where i_temp is 1
                    // are temporary and are deleted, and the others have their lights and
                    // hardware switched off one by one.
                    if (string.IsNullOrEmpty(handModel.v_dd_no))
                    {
                        TableInfoManager.RefreshRoomInfo(roomInfo);
                    }
                    //集中式房间判断
                    else if (handModel.i_temp == 1)
                    {
                        RoomInfoManager.Instance.DeleteRoomInfo(handModel.pk);
                    }
                    else
                    {
                        TableInfoManager.IsRoomLightControlDevice(handModel, false, false);
                        FourHardwareClass.Instance.IsToFourHardware(handModel, FourHardwareOperateEnum.CloseTable, 1, 1, 0);
                    }
                }
            }

            //存储 手牌、房牌
            if (roomInfo != null)
            {
                // Copies the new room's key, number and name onto the hand. A null roomInfo clears
                // them to 0 and empty strings, which detaches the hand from any room.
                handInfo.i_room_pk = roomInfo.pk;
                handInfo.v_room_no = roomInfo.v_no;
                handInfo.v_room_name = roomInfo.v_name;
            }
            else
            {
                handInfo.i_room_pk = 0;
                handInfo.v_room_no = "";
                handInfo.v_room_name = "";
            }
            HandManager.Instance.UpdateHand(handInfo);

            // The hand's bill order gets the same room fields, so the bill and the hand agree. If
            // no bill is found, nothing is updated and the log call below receives null.
            bill_order_data roomDdOrderData = BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
            if (roomDdOrderData != null)
            {
                roomDdOrderData.i_room_pk = handInfo.i_room_pk;
                roomDdOrderData.v_room_name = handInfo.v_room_name;
                roomDdOrderData.v_room_no = handInfo.v_room_no;

                BillsManager.Instance.UpdateBillOrderData(roomDdOrderData);
            }

            // Only a new room whose status is 0 goes through HandCorrelationRoomModifyInfo.
            // roomInfo is passed by ref, so that call may replace the reference.
            if (roomInfo != null && roomInfo.i_status == 0)
            {
                TableInfoManager.HandCorrelationRoomModifyInfo(ref roomInfo);
            }

            //日志操作
            TableInfoManager.AddChangeRoomLog(roomDdOrderData);

            // Queues an upload record of type 119, keyed by the hand's pk, but only for hands
            // whose i_temp is 0. Any exception here is swallowed, so the hand, bill and room
            // updates made earlier stay in place.
            try
            {
                Dictionary<string, object> dicTemp = new Dictionary<string, object>();
                dicTemp.Add("key", handInfo.pk);
                dicTemp.Add("type", "");
                web_sjscjl webSJSCJLTemp = new web_sjscjl();
                webSJSCJLTemp.i_status = 0;
                webSJSCJLTemp.v_info = QuaviNex.Common.JsonHelper.ToJson(dicTemp);
                webSJSCJLTemp.i_type = 119;
                webSJSCJLTemp.t_create_time = DateTime.Now;
                if (handInfo.i_temp == 0)
                {
                    GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.AddWebSjscjl(webSJSCJLTemp);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 通过手牌号关闭房间
        /// <summary>
        /// 通过手牌号关闭房间
        /// </summary>
        /// <param name="handModel">手牌信息</param>
        /// <param name="message">返回信息</param>
        /// <returns>布尔值状态码</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ReturnHand(base_hand_info handModel, string message)
        {
            // Both failure paths leave this false. The only way to return true is the early return
            // after the hand is updated.
            bool returnValue = false;
            // Only a hand with status 1 can be returned. Any other status falls through with the
            // "already closed" message.
            if (handModel.i_status == 1)
            {
                bill_order_data handOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(handModel.v_dd_no);
                if (handOrderDataModel != null)
                {
                    // The bill is closed with status -1 only when the hand's amount is zero.
                    // Otherwise the method returns false before the hand is touched.
                    if (handModel.f_dd_money == 0)
                    {
                        handOrderDataModel.i_status = -1;
                        BillsManager.Instance.UpdateBillOrderData(handOrderDataModel);
                    }
                    else
                    {
                        message = "手牌关联房台账单金额不是0";
                        return returnValue;
                    }
                }

                // When no bill is found, the hand's room number is still cleared and true is
                // returned.
                handModel.v_room_no = "";
                HandManager.Instance.UpdateHand(handModel);
                return true;
            }
            else
            {
                message = "手牌关联房台账单已经关闭";
            }

            return returnValue;
        }
        #endregion

        #region 方法-房间手牌批量转账
        /// <summary>
        /// 房间手牌批量转账
        /// </summary>
        /// <param name="useHnadModel">还手牌模型</param>
        /// <param name="roomModel">房间模型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_prestore_item> guestTransferAccountsHand(base_hand_info useHnadModel, base_room_Info roomModel, bool uleave)
        {
            // Null is returned both for a missing argument and for a missing item list, so callers
            // cannot tell these cases apart.
            if (useHnadModel == null || roomModel == null)
            {
                return null;
            }
            List<GarviTro.bill_prestore_item> listPrestoreItem = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(useHnadModel.v_dd_no, false);
            if (listPrestoreItem == null)
            {
                return null;
            }
            // Both front-office settings are read once and used for every item in the loop.
            string startConfig = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Tickets_item);
            string freeEntryWay = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way_type);

            foreach (GarviTro.bill_prestore_item prestore in listPrestoreItem)
            {
                // Each item keeps its old bill number in v_zz_dd_no before it is moved onto the
                // room's bill number.
                prestore.v_zz_dd_no = prestore.v_bills_no;
                prestore.v_bills_no = roomModel.v_dd_no;
                // The prefix is added only when the name does not already contain it. For example,
                // "X" becomes "转账・X", and a name that already has the prefix stays unchanged on a
                // repeated transfer.
                if (!prestore.v_item_name.Contains("转账・"))
                {
                    prestore.v_item_name = "转账・" + prestore.v_item_name;
                }

                // i_ydc changes from 1 to 3 only when both settings equal the given strings. All
                // other items keep their value.
                if (prestore.i_ydc == 1 && startConfig == "是" && freeEntryWay == "半票")
                {
                    prestore.i_ydc = 3;
                }
                prestore.v_room_no = roomModel.v_no;
                prestore.v_room_name = roomModel.v_name;
                prestore.v_mark += string.Format(" [手牌转账:{0}-{1}]", useHnadModel.v_no, useHnadModel.v_name);

                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(prestore);
            }
            // The transfer record is written after every item has been moved.
            addTransferRecord(useHnadModel, roomModel);
            //更改手牌台账状态
            bill_order_data useHandOrderDataModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(useHnadModel.v_dd_no);
            // Marks the hand's own bill with status 6 and saves it before its amounts are added to
            // the room's bill.
            useHandOrderDataModel.i_status = 6;

            GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(useHandOrderDataModel);

            // Upload payload for type 118. It carries a message id, the hand bill's number and the
            // bill's room number, and leaves the other fields empty.
            Dictionary<string, object> dda = new Dictionary<string, object>();
            dda.Add("messageId", GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID());
            dda.Add("id", "");
            dda.Add("v_old_dd_no", useHandOrderDataModel.v_no);
            dda.Add("v_trade_no", "");
            dda.Add("v_new_dd_no", "");
            dda.Add("v_price_account", "");
            dda.Add("v_hand_no", useHandOrderDataModel.v_room_no);
            web_sjscjl cjltk = new web_sjscjl();
            cjltk.i_status = 0;
            cjltk.t_create_time = DateTime.Now;
            cjltk.i_operator_pk = 0;
            cjltk.v_operator_name = "admin";
            cjltk.i_way = 1;
            cjltk.i_type = 118;
            cjltk.v_info = QuaviNex.Common.JsonHelper.ToJson(dda);
            GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.AddWebSjscjl(cjltk);

            //账单统计
            addRoomMoneyRecord(useHandOrderDataModel, useHnadModel);

            //============设置手牌台账===============//
            bill_order_data roomOrderModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(roomModel.v_dd_no);
            roomOrderModel.i_zhuanzhang = 1;

            // The room's bill grows by the hand's amounts. f_money, service fee, room and item
            // totals come from the hand model, while paid, deposit and reserve come from the
            // hand's bill. For example, a room bill of 100 and a hand amount of 30 gives 130.
            roomOrderModel.f_money = roomOrderModel.f_money + useHnadModel.f_dd_money;
            roomOrderModel.f_payed_money = roomOrderModel.f_payed_money + useHandOrderDataModel.f_payed_money;
            roomOrderModel.f_deposit_money = roomOrderModel.f_deposit_money + useHandOrderDataModel.f_deposit_money;
            roomOrderModel.f_reserve_money = roomOrderModel.f_reserve_money + useHandOrderDataModel.f_reserve_money;
            roomOrderModel.f_fwf_money = roomOrderModel.f_fwf_money + useHnadModel.f_fwf_money;
            roomOrderModel.f_room_money = roomOrderModel.f_room_money + useHnadModel.f_room_money;
            roomOrderModel.f_items_money = roomOrderModel.f_items_money + useHnadModel.f_sp_money;

            BillsManager.Instance.UpdateBillOrderData(roomOrderModel);
            //=========================================//
            //============设置房间台账===============//
            roomModel.i_zhuanzhang = 1;
            // The room record is increased as well. Here the hand's f_sp_money goes into
            // f_sp_money, whereas on the bill above it goes into f_items_money.
            roomModel.f_dd_money = roomModel.f_dd_money + useHnadModel.f_dd_money;
            roomModel.f_fwf_money = roomModel.f_fwf_money + useHnadModel.f_fwf_money;
            roomModel.f_room_money = roomModel.f_room_money + useHnadModel.f_room_money;
            roomModel.f_sp_money = roomModel.f_sp_money + useHnadModel.f_sp_money;
            RoomInfoManager.Instance.UpdateRoomInfo(roomModel);
            //=========================================//
            //修改优惠券验证记录单号
            var coupons = BillsManager.Instance.GetCouponVerificationByDdNoList(useHnadModel.v_dd_no, -1);
            if (coupons != null && coupons.Count > 0)
            {
                foreach (var coupon in coupons)
                {
                    coupon.v_no = roomModel.v_dd_no;
                    BillsManager.Instance.UpdateCouponVerification(coupon);
                }
            }
            //修改押金记录
            var deposits = BillsManager.Instance.GetBillDepositList(useHnadModel.v_dd_no);
            if (deposits != null && deposits.Count > 0)
            {
                foreach (var deposit in deposits)
                {
                    deposit.v_dd_no = roomModel.v_dd_no;
                    BillsManager.Instance.UpdateBillDeposit(deposit);
                }
            }

            // Releasing the hand's table comes last, after all amounts and records have moved. The
            // returned list holds the items as modified above.
            CancelUsingSelectTable(useHnadModel, uleave);

            return listPrestoreItem;
        }
        #endregion
    }
}

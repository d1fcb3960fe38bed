/*
 * Takes a hand tag number from the clock device, finds the tag, and then does one of two things:
 * binds an occupied tag to the given room, or opens an idle tag by creating a bill for it.
 * getHandInfo is the entry point and reports the outcome by appending text to the caller's ref
 * message. It reads front-office parameters through GetParameterValue and GetFrontOfficeParameter
 * to decide whether a tag may move rooms, must be opened first, or gets the staff member recorded
 * on its bill. Writes go to the hand and bill stores through the manager singletons. Room and tag
 * changes are pushed to the front desk through the ItemListDataDalegateMothod delegate.
 * BindHandRoom re-reads the stored hand row before writing, so getHandInfo copies the same room
 * fields onto its own in-memory object to keep the two in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.HandManagers;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.FrontSettingManagement;
using Newtonsoft.Json;
using QuaviNex.Log;
namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 钟表升级协议操作
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 生成手牌
        /// </summary>
        /// <returns></returns>
        public base_hand_info getHandInfo(string vNo,base_room_Info RoomInfo,ref string message, emp_staff_info staffInfo)
        {
            // Null is the failure result throughout; callers read the reason from message, which
            // is appended to, so any text the caller passed in stays in front.
            base_hand_info Info = null;
            if (string.IsNullOrEmpty(vNo))
            {
                // An empty or null tag number stops before any store lookup is made.
                message += "手牌号不能为空!";
                return Info;
            }
            string successMsg = "";
            // Starts the tag-number prefix that the outcome text is later appended to, for example
            // "手牌:A12" followed by the success or failure text.
            message += "手牌:" + vNo;
            try
            {
                // The tag is looked up by its number, not its key; the later reloads by key and by
                // number depend on this row's pk and v_no.
                Info = HandManager.Instance.GetNoHandModel(vNo);

                // Tags are split by i_status: 1 takes the occupied-tag branch, 0 takes the
                // idle-tag branch, and any other value is reported as already in use.
                if (Info == null)
                {
                    message += "找不到手牌" + vNo + "!";
                    Info = null;
                }
                else if (Info.i_status == 1)
                {
                    // A room key of 0 means the occupied tag has no room yet, so it is bound to
                    // the incoming room instead of being checked against it.
                    int roomPk = Convert.ToInt32(Info.i_room_pk.ToString());
                    if (roomPk == 0)
                    {
                        // The in-memory copy gets the same room fields that BindHandRoom writes to
                        // the store, so the object returned to the caller shows the new room.
                        Info.i_room_pk = RoomInfo.pk;
                        Info.v_room_no = RoomInfo.v_no;
                        Info.v_room_name = RoomInfo.v_name;
                        BindHandRoom(Info.pk, Info.i_room_pk.Value, Info.v_room_no, Info.v_room_name);
                        // The tag's open bill, found through v_dd_no, is moved to the same room so
                        // bill and tag agree.
                        var Order_db = BillsManager.Instance.GetBillOrderDataModel(Info.v_dd_no);
                        if (Order_db != null && RoomInfo != null)
                        {
                            Order_db.v_room_name = RoomInfo.v_name;
                            Order_db.i_room_pk = RoomInfo.pk;
                            BillsManager.Instance.UpdateBillOrderData(Order_db);
                        }
                    }
                    else if (RoomInfo != null && roomPk != RoomInfo.pk)
                    {
                        if (GetParameterValue("i_hand_change_room") == "1")
                        {
                            ChangeHandRoom(Info, RoomInfo);
                        }
                        else
                        {
                            // Setting Info to null here makes the later bill sync and the success
                            // message skip this tag.
                            message += string.Format("手牌{0}({1})已绑定其他房间!", Info.v_no, Info.v_hand_isn);
                            Info = null;
                        }
                    }
                }
                else if (Info.i_status == 0)
                {
                    // For i_hand_must_open, only the exact string "True" blocks the request; a
                    // missing setting reads as "" and lets the idle tag be opened here.
                    if (GetParameterValue("i_hand_must_open") == "True")
                    {
                        // Plain assignment rather than append replaces the tag-number prefix and
                        // any earlier text, so the caller sees only this reason.
                        message = "该手牌未开牌!";
                        return null;
                    }
                    // A staff member whose i_bz_flag is 0 cannot open a tag; a null staffInfo
                    // skips this check entirely.
                    if (staffInfo != null && staffInfo.i_bz_flag == 0)
                    {
                        message = "该员工未上班!";
                        return null;
                    }

                    // When i_present_auto is missing or "True", the bill is opened without the
                    // staff member; any other value records staffInfo on the new bill.
                    var Bzq_db = ClockTelegraphManager.Instance.GetjccsModelByKey("i_present_auto");
                    if (Bzq_db == null || Bzq_db.v_value == "True")
                        SendHandOut(Info, out successMsg, null);
                    else
                        SendHandOut(Info, out successMsg, staffInfo);

                    // Reloads the tag after SendHandOut so the room binding below starts
                    // from the stored row rather than the copy read before the tag was opened.
                    Info = HandManager.Instance.GetHandModel(Info.pk);

                    // With a room given, the newly opened tag and its bill are bound to that room,
                    // and the front desk is then told to redraw the room.
                    if (RoomInfo != null)
                    {
                        Info.i_room_pk = RoomInfo.pk;
                        Info.v_room_no = RoomInfo.v_no;
                        Info.v_room_name = RoomInfo.v_name;
                        BindHandRoom(Info.pk, RoomInfo.pk, RoomInfo.v_no, RoomInfo.v_name);
                        var Order_db = BillsManager.Instance.GetBillOrderDataModel(Info.v_dd_no);
                        if (Order_db != null)
                        {
                            // The bill that SendHandOut just created gets the tag and room fields
                            // written onto it, because SendHandOut copied only the tag's room key
                            // at creation time.
                            Order_db.i_hand_pk = Info.pk;
                            Order_db.v_hand_name = Info.v_name;
                            Order_db.v_hand_no = Info.v_no;
                            Order_db.i_room_pk = RoomInfo.pk;
                            Order_db.v_room_name = RoomInfo.v_name;
                            Order_db.v_room_no = RoomInfo.v_no;
                            Order_db.v_room_name = RoomInfo.v_name;
                            Order_db.i_room_pk = RoomInfo.pk;
                            BillsManager.Instance.UpdateBillOrderData(Order_db);
                        }
                        RefreshRoomStatus(RoomInfo.pk);
                    }
                    else
                    {
                        // The branch taken when no room is passed in.
                        var Order_db = BillsManager.Instance.GetBillOrderDataModel(RoomInfo.v_dd_no);
                        Order_db.i_hand_pk = Info.pk;
                        Order_db.v_hand_name = Info.v_name;
                        Order_db.v_hand_no = Info.v_no;
                        BillsManager.Instance.UpdateBillOrderData(Order_db);

                        Info.v_dd_no = RoomInfo.v_dd_no;
                        Info.i_room_pk = RoomInfo.pk;
                        Info.v_room_no = RoomInfo.v_no;
                        Info.v_room_name = RoomInfo.v_name;
                        Info.i_jfgz_pk = RoomInfo.i_jfgz_pk;
                        Info.v_room_type = Convert.ToString(RoomInfo.v_type_pk);
                        Info.f_dd_money = 0;
                        Info.i_status = 1;
                        Info.t_deal_time = DateTime.Now;
                        Info.i_ztjf = 0;
                        Info.i_jfsc = 0;
                        Info.i_ztsc = 0;
                        Info.f_sp_money = 0;
                        Info.i_fwf_ztsc = 0;
                        Info.f_room_money = 0;
                        Info.f_fwf_money = 0;
                        // v_dd_no is replaced with a freshly generated bill number after the
                        // room's bill number was copied in above, so the stored tag keeps the new
                        // number.
                        Info.v_dd_no = CreateBillNo();
                        HandManager.Instance.UpdateHand(Info);

                        UpdateRoomDisplay(RoomInfo, "");
                        SendRoomInfo(RoomInfo);
                        TableInfoManager.HandCorrelationRoomModifyInfo(ref RoomInfo);

                        #region  写入预存金额
                        // The tag type can name a service item that is written to the bill as a
                        // prestored line.
                        var hand_type = HandManager.Instance.GetHandTypeModel(Info.i_type_pk);
                        if (hand_type != null)
                        {
                            var base_server_item_info = GoodsManagement.Instance.GetServiceItemModel(hand_type.i_goods_pk.Value);
                            if (base_server_item_info != null)
                            {
                                List<bill_prestore_item> prestoreList = new List<bill_prestore_item>();
                                var iteminfo = new bill_prestore_item();
                                iteminfo.i_item_classify = 1;
                                // A missing f_goods_amount counts as 1, so the total is one times
                                // the retail price.
                                iteminfo.f_amount = hand_type.f_goods_amount == null ? 1 : hand_type.f_goods_amount.Value;
                                iteminfo.i_item_pk = base_server_item_info.pk;
                                // i_duration is multiplied by 60 before being stored as the
                                // service duration, for example 90 becomes 5400.
                                iteminfo.i_service_duration = base_server_item_info.i_duration.Value * 60;
                                iteminfo.i_kq_dstx = base_server_item_info.i_kq_dstx;
                                iteminfo.i_kq_yybb = base_server_item_info.i_kq_yybb;
                                iteminfo.i_dstx_time = base_server_item_info.i_dstx_time;
                                iteminfo.v_item_no = base_server_item_info.v_no;
                                iteminfo.v_item_name = base_server_item_info.v_name;
                                iteminfo.v_danwei_name = base_server_item_info.v_unit_name;
                                iteminfo.v_item_type_name = base_server_item_info.v_type_name;
                                iteminfo.f_price = base_server_item_info.f_retail_price;
                                iteminfo.f_modify_price = base_server_item_info.f_retail_price;
                                // Total is quantity times the modified price, which starts equal
                                // to the retail price; for example 2 × 38 gives 76.
                                iteminfo.f_total_money = iteminfo.f_amount * iteminfo.f_modify_price;
                                iteminfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                                iteminfo.v_operator_name = PublicVariables.CurrentUser.v_name;
                                iteminfo.i_op_status = 1;
                                iteminfo.i_pay_status = 0;
                                iteminfo.i_status = 0;
                                iteminfo.t_create_time = DateTime.Now;
                                iteminfo.t_dc_time = DateTime.Now;
                                iteminfo.v_pinyin_code = base_server_item_info.v_short_code;
                                iteminfo.v_specs = base_server_item_info.v_specis;
                                // Each prestored line gets a fresh GUID as v_dishes_key.
                                iteminfo.v_dishes_key = Guid.NewGuid().ToString();
                                iteminfo.v_bills_no = Order_db.v_no;
                                if (RoomInfo != null)
                                {
                                    iteminfo.v_room_no = RoomInfo.v_no;
                                    iteminfo.v_room_name = RoomInfo.v_name;
                                }
                                iteminfo.v_sp_no = Info.v_hand_isn;
                                iteminfo.v_hand_no = Info.v_no;
                                iteminfo.v_mark = "";
                                iteminfo.f_total_money = iteminfo.f_amount * iteminfo.f_modify_price;
                                iteminfo.i_salesman_pk = 0;
                                iteminfo.v_salesman_no = null;
                                iteminfo.v_salesman_name = null;
                                iteminfo.f_salesman_money = 0;
                                iteminfo.v_taste = "";
                                iteminfo.f_item_integral = 0;
                                iteminfo.i_discount = 100;
                                iteminfo.i_ydc = 1;
                                iteminfo.t_place_order_time = DateTime.Now;
                                BillsManager.Instance.AddPrestoreItem(iteminfo);
                                prestoreList.Add(iteminfo);

                                SendHandInfo(Info);

                                // A separate receipt is printed only when the i_alone_print_ticket
                                // general setting is "1"; the print request receives a clone of
                                // the item plus the one-item list.
                                if (GetFrontOfficeParameter(FrontOfficeParameterSetting.i_alone_print_ticket) == "1")
                                {
                                    Dictionary<string, object> res = new Dictionary<string, object>();
                                    res.Add("ModuleResource_Entity", PublicResource.Cloden(iteminfo));
                                    res.Add("ModuleResource_EntityList", prestoreList);
                                    res.Add("ModuleResource_RecepitPrintReport", true);
                                    PublicResource.Generic_Mode(res);
                                }
                            }
                        }
                        #endregion
                    }

                    // Reloading by number returns the stored state after SendHandOut and the room
                    // binding, rather than the partly edited local copy.
                    Info = HandManager.Instance.GetNoHandModel(vNo);
                }
                else
                {
                    // Any other status is reported with both the tag number and its v_hand_isn,
                    // and Info is set to null.
                    message += string.Format("该计费手牌：{0},计费手号:{1}已经占用!", Info.v_no, Info.v_hand_isn);
                    Info = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the lookup or the writes returns null straight away,
                // skipping the bill sync and the refresh below. The message and stack trace go to
                // the error log.
                message += $"生成手牌失败!";
                Info = null;
                LogHelper.WriteError($"生成手牌失败!{ex.Message},{ex.StackTrace}");
                return Info;
            }

            // When the room's i_status is 0, the tag's bill gets the tag and room fields once more
            // after the room is updated through HandCorrelationRoomModifyInfo.
            if (Info != null && RoomInfo != null && RoomInfo.i_status == 0)
            {
                TableInfoManager.HandCorrelationRoomModifyInfo(ref RoomInfo);
                var Order_db = BillsManager.Instance.GetBillOrderDataModel(Info.v_dd_no);
                if (Order_db != null)
                {
                    Order_db.i_hand_pk = Info.pk;
                    Order_db.v_hand_name = Info.v_name;
                    Order_db.v_hand_no = Info.v_no;
                    Order_db.i_room_pk = RoomInfo.pk;
                    Order_db.v_room_name = RoomInfo.v_name;
                    Order_db.v_room_no = RoomInfo.v_no;
                    Order_db.v_room_name = RoomInfo.v_name;
                    Order_db.i_room_pk = RoomInfo.pk;
                    BillsManager.Instance.UpdateBillOrderData(Order_db);
                }
            }

            // Success text is added only when a tag survived every branch; the room is then
            // redrawn from its stored row.
            if (Info != null)
            {
                message += string.Format("手牌{0}({1})生成成功!", Info.v_no, Info.v_hand_isn);
                if (RoomInfo != null)
                {
                    RefreshRoomStatus(RoomInfo.pk);
                }
            }
            return Info;
        }

        /// <summary>
        /// 前台参数值（按参数键读取）
        /// </summary>
        private static string GetParameterValue(string key)
        {
            // A missing setting returns "" rather than null, so callers compare against literals
            // such as "1" or "True" without a null check, and a missing key never matches.
            business_parameter_setting setting = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey(key);
            return setting == null ? "" : setting.v_value;
        }

        private static string GetFrontOfficeParameter(string key)
        {
            // Reads from the general front-office settings, which are separate from the keyed
            // parameter table used by GetParameterValue.
            return FrontOfficeParameterSetting.GetGeneralSettingForKey(key);
        }

        /// <summary>
        /// 手牌绑定房台
        /// </summary>
        private void BindHandRoom(int handPk, int roomPk, string roomNo, string roomName)
        {
            // The row is re-read by key so only the three room fields change and the rest of the
            // stored tag is written back as stored. An unknown key returns without any write.
            base_hand_info hand = HandManager.Instance.GetHandModel(handPk);
            if (hand == null)
            {
                return;
            }
            hand.i_room_pk = roomPk;
            hand.v_room_no = roomNo;
            hand.v_room_name = roomName;
            HandManager.Instance.UpdateHand(hand);
        }

        /// <summary>
        /// 已占用手牌转到另一房台：手牌与其账单都改为新房台
        /// </summary>
        private void ChangeHandRoom(base_hand_info hand, base_room_Info room)
        {
            // The stored row is updated first, and then the caller's object is given the same
            // values, so the Info that getHandInfo returns shows the new room.
            BindHandRoom(hand.pk, room.pk, room.v_no, room.v_name);
            hand.i_room_pk = room.pk;
            hand.v_room_no = room.v_no;
            hand.v_room_name = room.v_name;
            // A tag with no matching bill still moves; only the bill update is skipped.
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(hand.v_dd_no);
            if (order != null)
            {
                order.i_room_pk = room.pk;
                order.v_room_no = room.v_no;
                order.v_room_name = room.v_name;
                BillsManager.Instance.UpdateBillOrderData(order);
            }
            // Only the destination room is redrawn here.
            RefreshRoomStatus(room.pk);
        }

        /// <summary>
        /// 通知前台刷新房台（有登记刷新委托时）
        /// </summary>
        private void RefreshRoomStatus(int roomPk)
        {
            // The room is re-read by key so the front desk receives current stored data rather
            // than a caller's copy.
            UpdateRoomDisplay(RoomInfoManager.Instance.GetRoomInfoModel(roomPk), "");
        }

        private void UpdateRoomDisplay(base_room_Info room, string message)
        {
            // Without a registered delegate, nothing is sent; the room goes in the second argument
            // and the other slots stay null.
            if (ItemListDataDalegateMothod != null)
            {
                ItemListDataDalegateMothod(0, room, null, null, null);
            }
        }

        private void SendRoomInfo(base_room_Info room)
        {
            UpdateRoomDisplay(room, "");
        }

        private void SendHandInfo(base_hand_info hand)
        {
            // Same delegate as the room refresh, with the tag in the third argument and the room
            // slot left null.
            if (ItemListDataDalegateMothod != null)
            {
                ItemListDataDalegateMothod(0, null, hand, null, null);
            }
        }

        /// <summary>
        /// 报钟器发牌：闲置手牌开出账单（账单字段同前台发牌 SendOutHand），手牌改为占用
        /// </summary>
        private void SendHandOut(base_hand_info handInfo, out string message, emp_staff_info staffInfo)
        {
            // The open, pay, start and return-back times all share one timestamp, so they read as
            // equal until something later changes them.
            bill_order_data order = new bill_order_data();
            order.t_open_room_time = DateTime.Now;
            order.t_pay_time = order.t_open_room_time;
            order.t_start_time = order.t_open_room_time;
            order.t_return_back_time = order.t_open_room_time;
            order.v_no = CreateBillNo();
            // The bill's relevance number is set to its own newly generated number.
            order.v_relevance_no = order.v_no;
            order.i_status = 0;
            // The tag's current room key is copied as-is, so a tag with no room yet opens a bill
            // with no room.
            order.i_room_pk = handInfo.i_room_pk;
            order.i_people = 1;
            if (staffInfo != null)
            {
                order.i_yx_pk = staffInfo.pk;
                order.v_yx_name = staffInfo.v_name;
            }
            // Operator and shift fields are filled only when a current user or shift exists;
            // otherwise they stay unset.
            if (PublicVariables.CurrentUser != null)
            {
                order.v_operator_name = PublicVariables.CurrentUser.v_name;
                order.i_operator_pk = PublicVariables.CurrentUser.pk;
                order.i_kt_type = 0;
                order.v_kt_no = PublicVariables.CurrentUser.v_no;
                order.v_kt_name = PublicVariables.CurrentUser.v_name;
            }
            if (PublicVariables.CurrentShiftModel != null)
            {
                order.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                order.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            order.i_wm_type = 0;
            order.i_type = 2;
            order.f_deposit_money = 0;
            order.f_money = 0;
            order.f_payed_money = 0;
            order.i_jfsc = 0;
            order.v_hand_no = handInfo.v_no;
            order.v_hand_name = handInfo.v_name;
            order.i_hand_pk = handInfo.pk;
            order.v_hand_pk = handInfo.pk.ToString();
            order.i_accounting_rules_pk = handInfo.i_jfgz_pk;
            // The bill is stored before the tag is changed, so the tag's v_dd_no below points to a
            // bill that already exists.
            BillsManager.Instance.AddBillOrderData(order);

            // The tag is marked occupied with all money and time counters zeroed, and it gets a
            // group number from HandManager.GetHandGroup.
            handInfo.i_status = 1;
            handInfo.v_dd_no = order.v_no;
            handInfo.t_deal_time = order.t_open_room_time;
            handInfo.v_zuhao_no = HandManager.Instance.GetHandGroup();
            handInfo.f_dd_money = 0;
            handInfo.f_room_money = 0;
            handInfo.f_sp_money = 0;
            handInfo.f_fwf_money = 0;
            handInfo.i_jfsc = 0;
            handInfo.i_ztjf = 0;
            handInfo.i_ztsc = 0;
            handInfo.i_fwf_ztsc = 0;
            HandManager.Instance.UpdateHand(handInfo);
            // The out message carries the tag and bill numbers, for example "手牌A12发牌成功,账单"
            // followed by the bill number.
            message = string.Format("手牌{0}发牌成功,账单{1}", handInfo.v_no, order.v_no);
        }
    }
}

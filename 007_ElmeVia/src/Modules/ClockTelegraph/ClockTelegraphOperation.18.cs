using System;
using System.Collections.Generic;
using System.Windows;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.HandManagers;
using GarviTro;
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
            base_hand_info Info = null;
            if (string.IsNullOrEmpty(vNo))
            {
                message += "手牌号不能为空!";
                return Info;
            }
            string successMsg = "";
            message += "手牌:" + vNo;
            try
            {
                Info = GetEntity<base_hand_info>(vNo);

                if (Info == null)
                {
                    message += "找不到手牌" + vNo + "!";
                    Info = null;
                }
                else if (Info.i_status == (int)Enums.HandStatus.占用)
                {
                    // Goes through ToString so a nullable room key becomes a plain int; a null key
                    // yields an empty string and Convert.ToInt32 throws, which ends in the catch.
                    int roomPk = Convert.ToInt32(Info.i_room_pk.ToString());
                    // A key of zero means the occupied tag has no room yet, so it is bound to this
                    // room and its order is repointed without reopening the tag.
                    if (roomPk == 0)
                    {
                        Info.i_room_pk = RoomInfo.PkId;
                        Info.vc_room_no = RoomInfo.vc_room_no;
                        Info.vc_room_name = RoomInfo.vc_room_name;
                        BindHandRoom(Info.pk_id, Info.i_room_pk.Value, Info.vc_room_no, Info.vc_room_name);
                        var Order_db = GetEntity<bill_order_data>(Info.i_guzhang_pk);
                        if (Order_db != null && RoomInfo != null)
                        {
                            Order_db.vc_room_name = RoomInfo.vc_room_name;
                            Order_db.i_room_pk = RoomInfo.PkId;
                            UpdateEntity(PublicVariables.CurrentUser, Order_db);
                        }
                    }
                    else if (RoomInfo != null && roomPk != RoomInfo.PkId)
                    {
                        // Moving an occupied tag to another room is allowed only when this
                        // parameter is "1"; otherwise the call fails and returns null.
                        if (GetParameterValue("i_hand_change_room") == "1")
                        {
                            ChangeHandRoom(Info, RoomInfo);
                        }
                        else
                        {
                            message += string.Format("手牌{0}({1})已绑定其他房间!", Info.vc_hand_no, Info.vc_serial_number);
                            Info = null;
                        }
                    }
                }
                else if (Info.i_status == (int)Enums.HandStatus.空闲)
                {
                    // This parameter is compared with "True", unlike the "1" checks elsewhere, so
                    // the stored text must match that exact spelling.
                    if (GetParameterValue("i_hand_must_open") == "True")
                    {
                        // Plain assignment rather than +=, so the tag number already added to
                        // message is dropped on this early return.
                        message = "该手牌未开牌!";
                        return null;
                    }
                    // A non-null staff member with i_bz_flag 0 blocks the open; a null staffInfo
                    // skips this check.
                    if (staffInfo != null && staffInfo.i_bz_flag == 0)
                    {
                        message = "该员工未上班!";
                        return null;
                    }

                    var Bzq_db = GetEntity<base_bzq_parameter_setting>("i_present_auto", "1");
                    // With no setting row, or a value of "True", the tag is opened without staff;
                    // otherwise the given staff member is passed.
                    if (Bzq_db == null || Bzq_db.vc_value == "True")
                        HandInfoManager.SendHandDataModel(Info, out successMsg, "", null);
                    else
                        HandInfoManager.SendHandDataModel(Info, out successMsg, "", staffInfo);

                    // Reloads the tag after SendHandDataModel so the room binding below starts
                    // from the stored row rather than the copy read before the tag was opened.
                    Info = GetEntity<base_hand_info>(Info.pk_id);

                    if (RoomInfo != null)
                    {
                        Info.i_room_pk = RoomInfo.PkId;
                        Info.vc_room_no = RoomInfo.vc_room_no;
                        Info.vc_room_name = RoomInfo.vc_room_name;
                        BindHandRoom(Info.pk_id, RoomInfo.PkId, RoomInfo.vc_room_no, RoomInfo.vc_room_name);
                        var Order_db = GetEntity<bill_order_data>(Info.i_guzhang_pk);
                        if (Order_db != null)
                        {
                            Order_db.i_hand_pk = Info.pk_id;
                            Order_db.vc_yjl_serialnumber = Info.vc_serial_number;
                            Order_db.vc_hand_no = Info.vc_hand_no;
                            Order_db.i_room_pk = RoomInfo.PkId;
                            Order_db.vc_room_name = RoomInfo.vc_room_name;
                            Order_db.vc_room_no = RoomInfo.vc_room_no;
                            Order_db.vc_room_name = RoomInfo.vc_room_name;
                            Order_db.i_room_pk = RoomInfo.PkId;
                            UpdateEntity(PublicVariables.CurrentUser, Order_db);
                        }
                        RefreshRoomStatus(RoomInfo.PkId);
                    }
                    else
                    {
                        // Reached only when RoomInfo is null, so every RoomInfo member read in
                        // this branch dereferences null and the catch below turns it into a
                        // failure message with a null result.
                        var Order_db = GetEntity<bill_order_data>(RoomInfo.i_guzhang_pk);
                        Order_db.i_hand_pk = Info.pk_id;
                        Order_db.vc_yjl_serialnumber = Info.vc_serial_number;
                        Order_db.vc_hand_no = Info.vc_hand_no;
                        UpdateEntity(PublicVariables.CurrentUser, Order_db);

                        Info.i_guzhang_pk = RoomInfo.i_guzhang_pk;
                        Info.i_room_pk = RoomInfo.PkId;
                        Info.vc_room_no = RoomInfo.vc_room_no;
                        Info.vc_room_name = RoomInfo.vc_room_name;
                        Info.i_jfgz_pk = RoomInfo.i_jfgz_pk;
                        Info.vc_room_type = RoomInfo.vc_room_type;
                        // Opening clears every running charge and time counter and stamps a fresh
                        // bill number, so the tag starts with nothing owed.
                        Info.f_dd_money = 0;
                        Info.i_status = (int)Enums.HandStatus.占用;
                        Info.t_deal_time = DateTime.Now;
                        Info.i_ztjf = 0;
                        Info.i_jfsc = 0;
                        Info.i_ztsc = 0;
                        Info.f_sp_money = 0;
                        Info.i_fwf_ztsc = 0;
                        Info.f_room_money = 0;
                        Info.f_fwf_money = 0;
                        Info.vc_bill_no = CreateBillNumber();
                        UpdateEntity(PublicVariables.CurrentUser, Info);

                        UpdateRoomDisplay(RoomInfo, "");
                        SendRoomInfo(RoomInfo);
                        TableInfoManager.HandCorrelationRoomModifyInfo(ref RoomInfo);

                        #region  写入预存金额
                        var hand_type = GetEntity<base_hand_type>(Info.i_handtype_pk);
                        if (hand_type != null)
                        {
                            // Assumes the tag type always has a goods key; a null i_goods_pk
                            // throws and ends in the catch.
                            var base_server_item_info = GetEntity<base_server_item_info>(hand_type.i_goods_pk.Value);
                            if (base_server_item_info != null)
                            {
                                List<bill_prestore_item> prestoreList = new List<bill_prestore_item>();
                                var iteminfo = new bill_prestore_item();
                                iteminfo.i_item_classify = (int)Enums.PrestoreItemType.零售;
                                // With no amount set on the tag type one unit is booked, so
                                // f_total_money equals the retail price; for example an amount of
                                // 2 at 38 gives 76.
                                iteminfo.f_amount = hand_type.f_goods_amount == null ? 1 : hand_type.f_goods_amount.Value;
                                iteminfo.i_item_pk = base_server_item_info.PkId;
                                // The item's duration is multiplied by 60, e.g. 90 becomes 5400,
                                // so i_service_duration holds a value sixty times the catalogue
                                // figure.
                                iteminfo.i_service_duration = base_server_item_info.i_duration.Value * 60;
                                iteminfo.i_kq_dstx = base_server_item_info.i_kq_dstx;
                                iteminfo.i_kq_yybb = base_server_item_info.i_kq_yybb;
                                iteminfo.i_dstx_time = base_server_item_info.i_dstx_time;
                                iteminfo.vc_item_no = base_server_item_info.vc_item_no;
                                iteminfo.vc_item_name = base_server_item_info.vc_item_name;
                                iteminfo.vc_unit = base_server_item_info.vc_unit;
                                iteminfo.vc_item_type = base_server_item_info.vc_item_type;
                                iteminfo.f_price = base_server_item_info.f_retail_price;
                                iteminfo.f_modify_price = base_server_item_info.f_retail_price;
                                iteminfo.f_total_money = iteminfo.f_amount * iteminfo.f_modify_price;
                                iteminfo.i_operator_pk = (int)PublicVariables.CurrentUser.StaffInfo.pk_id;
                                iteminfo.vc_operator_name = PublicVariables.CurrentUser.StaffInfo.vc_name;
                                iteminfo.i_op_status = (int)Enums.BooleanType.True;
                                iteminfo.i_pay_status = (int)Enums.BooleanType.False;
                                iteminfo.i_status = 0;
                                iteminfo.t_create_time = DateTime.Now;
                                iteminfo.t_dc_time = DateTime.Now;
                                iteminfo.vc_spell_code = base_server_item_info.vc_spell_code;
                                iteminfo.vc_specification = base_server_item_info.vc_specification;
                                iteminfo.vc_print_token = Guid.NewGuid().ToString();
                                // The package item takes the order's bill number, not the new one
                                // just given to the tag.
                                iteminfo.vc_bill_no = Order_db.vc_bill_no;
                                if (RoomInfo != null)
                                {
                                    iteminfo.vc_room_no = RoomInfo.vc_room_no;
                                    iteminfo.vc_room_name = RoomInfo.vc_room_name;
                                }
                                iteminfo.vc_serial_number = Info.vc_serial_number;
                                iteminfo.vc_hand_no = Info.vc_hand_no;
                                iteminfo.vc_remark = "";
                                iteminfo.f_total_money = iteminfo.f_amount * iteminfo.f_modify_price;
                                iteminfo.i_salesman_pk = 0;
                                iteminfo.vc_salesman_no = null;
                                iteminfo.vc_salesman_name = null;
                                iteminfo.f_salesman_money = 0;
                                iteminfo.vc_taste = "";
                                iteminfo.f_item_integral = 0;
                                iteminfo.i_discount = 100;
                                iteminfo.i_ydc = (int)Enums.BooleanType.True;
                                iteminfo.t_place_order_time = DateTime.Now;
                                // The item is stored before it goes to the ticket, so a printed
                                // ticket always refers to a saved row.
                                UpdateEntity(PublicVariables.CurrentUser, iteminfo);
                                prestoreList.Add(iteminfo);

                                SendHandInfo(Info);

                                // A ticket is printed only when this front-office parameter is
                                // "1"; the item is passed as a copy from Cloden along with the
                                // one-item list.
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

                    // Re-reads the tag by its number so the caller gets the stored state after
                    // every update above, not the locally edited copy.
                    Info = GetEntity<base_hand_info>(vNo);
                }
                else
                {
                    // Any status other than occupied or idle refuses the tag and returns null.
                    message += string.Format("该计费手牌：{0},计费手号:{1}已经占用!", Info.vc_hand_no, Info.vc_serial_number);
                    Info = null;
                }
            }
            catch (Exception ex)
            {
                // The caught message is logged but not added to message, so the caller sees only
                // the generic failure text.
                message += $"生成手牌失败!";
                Info = null;
                EntityExceptionLogInfo($"生成手牌失败!{ex.Message},{ex.StackTrace}");
                return Info;
            }

            // Runs only for a room whose status equals the idle value; the order is repointed
            // again to this tag and room after the room record is refreshed.
            if (Info != null && RoomInfo != null && RoomInfo.i_status == (int)Enums.hand_Position.空闲)
            {
                TableInfoManager.HandCorrelationRoomModifyInfo(ref RoomInfo);
                var Order_db = GetEntity<bill_order_data>(Info.i_guzhang_pk);
                if (Order_db != null)
                {
                    Order_db.i_hand_pk = Info.pk_id;
                    Order_db.vc_yjl_serialnumber = Info.vc_serial_number;
                    Order_db.vc_hand_no = Info.vc_hand_no;
                    Order_db.i_room_pk = RoomInfo.PkId;
                    Order_db.vc_room_name = RoomInfo.vc_room_name;
                    Order_db.vc_room_no = RoomInfo.vc_room_no;
                    Order_db.vc_room_name = RoomInfo.vc_room_name;
                    Order_db.i_room_pk = RoomInfo.PkId;
                    UpdateEntity(PublicVariables.CurrentUser, Order_db);
                }
            }

            if (Info != null)
            {
                // Success text is added only when a tag is returned, after the refusal and failure
                // paths have already set Info to null.
                message += string.Format("手牌{0}({1})生成成功!", Info.vc_hand_no, Info.vc_serial_number);
                if (RoomInfo != null)
                {
                    RefreshRoomStatus(RoomInfo.PkId);
                }
            }
            return Info;
        }

       
    }
}

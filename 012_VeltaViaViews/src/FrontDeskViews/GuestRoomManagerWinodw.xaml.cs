/*
 * Rebuilds the display data for every room tile and the list of occupancy-type filters.
 * ReFreshTables walks RoomInforClassList and reloads each room from RoomInfoManager. For reserved
 * rooms it checks the shared reservation cache ReserveGuestRoomManager.m_reserveInfoDic and sets
 * rooms back to idle when their reservation is no longer valid. It then fills hand card numbers,
 * room type, price, order totals, balance, guest category and the status label and colour. Finally
 * it restores the previous selection. LoadHourRoomStatus rebuilds OccupancyTypeClassList from
 * system parameters, and its No values match the i_in_type codes that ReFreshTables turns into
 * labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data.Entity;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using GarviTro.BLL.BillsManagement;
using System.Windows.Resources;
using FenteTia.Controls.Labels;
using FenteTia;
using Newtonsoft.Json;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        //刷新
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReFreshTables()
        {
            // The current selection is saved before the loop so that the same room, matched by pk,
            // can be selected again at the end.
            _RoomInfo = SelectRoomInfo;

            //房号
            string i_show_room_no = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_no);
            //房名
            string i_show_room_name = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_name);

            //所有预存款记录
            List<bill_prestore_item> AllPrestore = BillsManager.Instance.GetPrestoreItemList();

            // Entries are updated in place and the list itself is never replaced, so bound items
            // keep their identity across refreshes.
            foreach (RoomInforClass roomInfo in RoomInforClassList)
            {
                //房间模型
                var currentRoom = RoomInfoManager.Instance.GetRoomInfoModel(roomInfo.RoomInfoModel.pk);
                // When the lookup returns null, the entry keeps its previous RoomInfoModel, number
                // and name, and all later steps run on that older model.
                if (currentRoom != null)
                {
                    // Reserved rooms are checked against the reservation cache, which is keyed by
                    // the room number v_no.
                    if (currentRoom.i_status == (int)RoomTableState.TableStateYuDing)
                    {
                        //存在预订信息，判断预订有效性
                        if (ReserveGuestRoomManager.m_reserveInfoDic.ContainsKey(currentRoom.v_no))
                        {
                            // The cached reservation decides whether the room stays reserved; a
                            // null entry frees the room but leaves its key in the cache.
                            var tempModel = ReserveGuestRoomManager.m_reserveInfoDic[currentRoom.v_no];
                            if (tempModel != null)
                            {
                                //时间过期，清空状态
                                if (tempModel.t_end_time.Value < DateTime.Now)
                                {
                                    // A reservation whose end time has passed sets the room back
                                    // to idle, saves it and drops the cache entry.
                                    currentRoom.i_status = (int)RoomTableState.TableStateKongXian;
                                    RoomInfoManager.Instance.UpdateRoomInfo(currentRoom);
                                    ReserveGuestRoomManager.m_reserveInfoDic.Remove(currentRoom.v_no);
                                }
                                //预订状态无效，清空状态
                                if (tempModel.i_yd_order_status != 1)
                                {
                                    // This check is independent of the expiry check, so a
                                    // reservation that is expired and also not in order status 1
                                    // goes through both resets.
                                    currentRoom.i_status = (int)RoomTableState.TableStateKongXian;
                                    RoomInfoManager.Instance.UpdateRoomInfo(currentRoom);
                                    ReserveGuestRoomManager.m_reserveInfoDic.Remove(currentRoom.v_no);
                                }
                            }
                            else
                            {
                                currentRoom.i_status = (int)RoomTableState.TableStateKongXian;
                                RoomInfoManager.Instance.UpdateRoomInfo(currentRoom);
                            }
                        }
                        else
                        {
                            // When the room number is not cached, the cache is reloaded first, and
                            // the room is freed only if it is still missing after the reload.
                            ReserveGuestRoomManager.CheckCurrentReserveTableInfo(null);
                            if (!ReserveGuestRoomManager.m_reserveInfoDic.ContainsKey(currentRoom.v_no))
                            {
                                currentRoom.i_status = (int)RoomTableState.TableStateKongXian;
                                RoomInfoManager.Instance.UpdateRoomInfo(currentRoom);
                            }
                        }
                    }

                    // The fresh model replaces the old one so that all following steps use current
                    // status, order number and remarks.
                    roomInfo.RoomInfoModel = currentRoom;
                    // A device setting of "1" hides the room number; any other value, including
                    // null, shows it. The room name on the next line follows the same rule.
                    roomInfo.RoomNo = (i_show_room_no != "1") ? currentRoom.v_no : "";//显示房号
                    roomInfo.RoomName = (i_show_room_name != "1") ? currentRoom.v_name : "";//显示房间名称
                }

                // These two text fields are cleared on every pass and then rebuilt from scratch
                // below.
                roomInfo.HandInfoNo = "";
                roomInfo.ScheduledMoney = "";//备注


                //处理手牌编号
                var handLst = HandManager.Instance.GetGuestRoomPkHandInfoModelList(roomInfo.RoomInfoModel.pk);
                if (handLst != null && handLst.Count > 0)
                {
                    for (int i = 0; i < handLst.Count; i++)
                    {
                        // Each hand card number bound to this room's pk is appended and followed
                        // by the 、 separator.
                        roomInfo.HandInfoNo += handLst[i].v_no + "、";
                    }
                    roomInfo.HandInfoNo = roomInfo.HandInfoNo.TrimEnd(',');
                }

                //房间类型模型
                var roomType = RoomInfoManager.Instance.GetRoomTypeModel(roomInfo.RoomInfoModel.i_czlx_pk.Value);
                // When no room type is found, RoomTypeInfo keeps its earlier value, but the price
                // calculation still receives the null type.
                if (roomType != null)
                {
                    roomInfo.RoomTypeInfo = roomType;
                }

                //处理房间价格
                roomInfo.RoomPrice = GuestRoomClass.roomMoney(roomType, roomInfo.RoomInfoModel);

                //订单
                guest_room_checking_in_info guestRoomCheckInfo = null;
                // Order totals, prestored money and the check-in record are loaded only for rooms
                // that carry an order number.
                if (roomInfo.RoomInfoModel.v_dd_no != null)
                {
                    //订单数据模型
                    var tempOrderData = BillsManager.Instance.GetBillOrderDataModel(roomInfo.RoomInfoModel.v_dd_no);

                    // The sum stays 0 when no records match, and also when the query throws,
                    // because the empty catch swallows the error.
                    decimal prestoreMoney = 0;
                    //所有预存款记录
                    try
                    {
                        // The filter runs over the prestore list that was loaded once before the
                        // loop, so prestore records are fetched once per refresh rather than once
                        // per room.
                        var tempAllPrestore = AllPrestore.Where(x => x.v_bills_no == roomInfo.RoomInfoModel.v_dd_no).ToList();
                        if (tempAllPrestore != null)
                        {
                            // Only records in the RechargeSuccess or ReceivePreRefund state count.
                            // The state is stored as a string, so it is compared with the enum's
                            // integer value converted to text.
                            prestoreMoney = tempAllPrestore.Where(x => x.v_operation_state == ((int)PrestoreOrderStatusEnum.RechargeSuccess).ToString() ||
                                                x.v_operation_state == ((int)PrestoreOrderStatusEnum.ReceivePreRefund).ToString()).Sum(x => x.f_pay_money.Value);
                        }
                    }
                    catch
                    {

                    }

                    if (tempOrderData != null)
                    {
                        roomInfo.OrderData = tempOrderData;
                        // The total is room money plus item money, for example 300 + 50 = 350.
                        roomInfo.TotalMoney = tempOrderData.f_guest_room_money.Value + tempOrderData.f_items_money.Value;
                        if (prestoreMoney > 0)
                        {
                            // The balance is deposit minus total plus prestored money; with
                            // deposit 500, room 300, items 50 and prestore 100 it is 500 − 350 +
                            // 100 = 250. A zero or negative prestore sum goes to the else branch,
                            // which gives 150 for the same figures.
                            roomInfo.ArrearsMoney = tempOrderData.f_deposit_money.Value - (roomInfo.OrderData.f_guest_room_money.Value + roomInfo.OrderData.f_items_money.Value) + prestoreMoney;
                        }
                        else
                        {
                            roomInfo.ArrearsMoney = tempOrderData.f_deposit_money.Value - roomInfo.TotalMoney;
                        }
                    }
                    // This check-in record, looked up by order number, is also used later for the
                    // in-type label and the checkout time.
                    guestRoomCheckInfo = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(roomInfo.RoomInfoModel.v_dd_no);
                    if (guestRoomCheckInfo != null)
                    {
                        //客人类别 0=疗养 1=军烈 2=荣复 3=硝烟 4=现役 5=家属
                        if (guestRoomCheckInfo.i_Individual_type == 0)
                        {
                            roomInfo.GuestType = "疗养";
                        }
                        else if (guestRoomCheckInfo.i_Individual_type == 1)
                        {
                            roomInfo.GuestType = "军烈";
                        }
                        else if (guestRoomCheckInfo.i_Individual_type == 2)
                        {
                            roomInfo.GuestType = "荣复";
                        }
                        else if (guestRoomCheckInfo.i_Individual_type == 3)
                        {
                            roomInfo.GuestType = "硝烟";
                        }
                        else if (guestRoomCheckInfo.i_Individual_type == 4)
                        {
                            roomInfo.GuestType = "现役";
                        }
                        else if (guestRoomCheckInfo.i_Individual_type == 5)
                        {
                            roomInfo.GuestType = "家属";
                        }
                        // A category outside 0–5 leaves GuestType unchanged, but the label is
                        // still marked visible. Days is the stay length followed by 天.
                        roomInfo.IsDisplayGuestType = true;
                        roomInfo.Days = guestRoomCheckInfo.f_In_number_days.ToString() + "天";
                        roomInfo.RoomCheckInfo = guestRoomCheckInfo;
                    }
                }

                // The status picks the label and colour; these colour strings use WPF's #RGB or
                // #ARGB hex form. Idle, maintenance and other rooms hide the guest category even
                // when one was set above.
                if (roomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateKongXian)
                {
                    roomInfo.RoomState = "空闲";
                    roomInfo.RoomColor = "#9DFFFFFF";
                    roomInfo.IsDisplayGuestType = false;
                }
                else if (roomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateYuDing)
                {
                    roomInfo.RoomState = "预订";
                    roomInfo.RoomColor = "#9BFFC4";

                    // When the room number is missing, FirstOrDefault yields a default pair whose
                    // Value is null, so no reservation details are shown.
                    var temp = ReserveGuestRoomManager.m_reserveInfoDic.FirstOrDefault(x => x.Key == roomInfo.RoomInfoModel.v_no).Value;
                    if (temp != null)
                    {
                        roomInfo.RoomCheckInfo = temp;
                        roomInfo.ScheduledMoney = "预订金额:" + temp.f_dd_money.ToString();
                    }
                }
                else if (roomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateZaiZhu)
                {
                    roomInfo.RoomState = "入住";
                    roomInfo.RoomColor = "#53B572";

                    // The in-type label is applied only when the room has an order and a check-in
                    // record: 2 marks charge-to-account and sets RoomInTypeState to 1, while 1, 3
                    // and 4 have their own labels. Any other value keeps plain "入住".
                    if (!string.IsNullOrEmpty(roomInfo.RoomInfoModel.v_dd_no) && guestRoomCheckInfo != null)
                    {
                        if (guestRoomCheckInfo.i_in_type == 2)
                        {
                            roomInfo.RoomState = "入住挂账";
                            roomInfo.RoomInTypeState = 1;
                        }
                        else if (guestRoomCheckInfo.i_in_type == 1)
                        {
                            roomInfo.RoomState = "入住小时房";
                        }
                        else if (guestRoomCheckInfo.i_in_type == 3)
                        {
                            roomInfo.RoomState = "入住钟点房";
                        }
                        else if (guestRoomCheckInfo.i_in_type == 4)
                        {
                            roomInfo.RoomState = "入住晨房";
                        }

                        roomInfo.RoomCheckInfo = guestRoomCheckInfo;

                        // With 3 days and a total of 350 this reads "3天预计:350.00元".
                        roomInfo.ScheduledMoney = guestRoomCheckInfo.f_In_number_days.ToString() + "天" + "预计:" + roomInfo.TotalMoney.ToString("0.00") + "元";

                        if (roomInfo.RoomCheckInfo != null)
                        {
                            roomInfo.RoomRemark = roomInfo.RoomCheckInfo.v_remark;
                        }
                    }
                    // && binds tighter than ||, so this matches op_type 1 with op_status either 2
                    // or 0.
                    if (roomInfo.RoomInfoModel.i_op_status == 2 && roomInfo.RoomInfoModel.i_op_type == 1 ||
                         roomInfo.RoomInfoModel.i_op_status == 0 && roomInfo.RoomInfoModel.i_op_type == 1)
                    {
                        roomInfo.RoomOpType = "预定转入住";
                    }
                    if (roomInfo.RoomInfoModel.i_op_status == 1 && roomInfo.RoomInfoModel.i_op_type == 4)
                    {
                        roomInfo.RoomOpType = "排房转入住";
                    }
                    // A non-empty v_gl_no is checked last, so it replaces any operation label set
                    // just above.
                    if (!string.IsNullOrEmpty(roomInfo.RoomInfoModel.v_gl_no))
                    {
                        roomInfo.RoomOpType = roomInfo.RoomInfoModel.v_gl_no;
                    }
                }
                else if (roomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateTuiKe)
                {
                    roomInfo.RoomState = "待清洁";
                    roomInfo.RoomColor = "#333333";

                    if (guestRoomCheckInfo != null)
                    {
                        // The checkout time appears only for rooms whose order produced a check-in
                        // record, and it is formatted as month-day hour:minute.
                        roomInfo.ScheduledMoney = guestRoomCheckInfo.t_end_time.Value.ToString("MM-dd HH:mm");
                    }
                }
                else if (roomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateWeiXiu)
                {
                    roomInfo.RoomState = "维修";
                    roomInfo.RoomColor = "#ED001F";

                    // Maintenance and "other" rooms show the room's own remark rather than the
                    // check-in remark.
                    roomInfo.RoomRemark =roomInfo.RoomInfoModel.v_remark;
                    roomInfo.IsDisplayGuestType = false;
                }
                else if (roomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateSuoding)
                {
                    roomInfo.RoomState = "其他";
                    roomInfo.RoomColor = "#F9CA28";

                    roomInfo.RoomRemark = roomInfo.RoomInfoModel.v_remark;
                    roomInfo.IsDisplayGuestType = false;
                }
            }

            //重新设置选中行
            if (_RoomInfo != null)
            {
                // The saved selection is matched again by pk; if the room is gone, SelectRoomInfo
                // is left as it is.
                var filterRet = RoomInforClassList.FirstOrDefault(x => x.RoomInfoModel.pk == _RoomInfo.RoomInfoModel.pk);
                if (filterRet != null)
                {
                    SelectRoomInfo = filterRet;
                }
            }
        }

        /// <summary>
        /// Builds the occupancy filter entries. "全部" with No -1 always comes first, followed by
        /// entries 1 to 4 in that order, each added only when its system parameter converts to 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadHourRoomStatus()
        {
            // Clearing first keeps repeated calls from adding duplicate entries.
            OccupancyTypeClassList.Clear();

            OccupancyTypeClass tempOccupancyTypeClass = new OccupancyTypeClass();
            tempOccupancyTypeClass.No = -1;
            tempOccupancyTypeClass.Name = "全部";
            OccupancyTypeClassList.Add(tempOccupancyTypeClass);

            //住房类型
            int enabled_hour_room = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_hour_room).ConvertStringToInt();
            // No 1 matches i_in_type 1, which ReFreshTables labels as an hourly room.
            if (enabled_hour_room == 1)
            {
                tempOccupancyTypeClass = new OccupancyTypeClass();
                tempOccupancyTypeClass.No = 1;
                tempOccupancyTypeClass.Name = "入住小时房";
                OccupancyTypeClassList.Add(tempOccupancyTypeClass);
            }
            int enabled_free_room = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_free_room).ConvertStringToInt();
            // No 2 matches i_in_type 2, the charge-to-account stay.
            if (enabled_free_room == 1)
            {
                tempOccupancyTypeClass = new OccupancyTypeClass();
                tempOccupancyTypeClass.No = 2;
                tempOccupancyTypeClass.Name = "入住挂账";
                OccupancyTypeClassList.Add(tempOccupancyTypeClass);
            }

            int enabled_long_booking_room = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_long_booking_room).ConvertStringToInt();
            // No 3 matches i_in_type 3, which ReFreshTables labels 入住钟点房.
            if (enabled_long_booking_room == 1)
            {
                tempOccupancyTypeClass = new OccupancyTypeClass();
                tempOccupancyTypeClass.No = 3;
                tempOccupancyTypeClass.Name = "入住钟点房";
                OccupancyTypeClassList.Add(tempOccupancyTypeClass);
            }

            int morning_room = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_morning_room).ConvertStringToInt();
            // No 4 matches i_in_type 4, the morning room.
            if (morning_room == 1)
            {
                tempOccupancyTypeClass = new OccupancyTypeClass();
                tempOccupancyTypeClass.No = 4;
                tempOccupancyTypeClass.Name = "入住晨房";
                OccupancyTypeClassList.Add(tempOccupancyTypeClass);
            }
        }

    }
}

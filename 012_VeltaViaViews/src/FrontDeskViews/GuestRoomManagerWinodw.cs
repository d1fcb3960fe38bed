/*
 * Builds the room grid of a front-desk window from the rooms, orders, check-in records and
 * reservations held by the business managers. GetRsRoomList gathers the rooms of every guest room
 * type and passes them to SelectRoom. SelectRoom turns each room into a RoomInforClass item with a
 * state label, colour, price, balance and guest details, then restores the earlier selection.
 * GetClassificationData then recounts the type, area and state menu entries, and IsSelectMenu
 * marks the selected entries. GetAllRoomTypeList and GetAllRoomAreaList build those menus with a
 * leading "all" entry (pk -1) and take their counts from whatever allRoomModelList holds when they
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

using FenteTia.Controls;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;

using GarviTro;
using GarviTro.BLL.BillsManagement;

using GarviTro.BLL.SystemManagement;
using System.ComponentModel.Design;
using System.Windows.Input;
using ElmeVia.Modules.GuestRoomMcb;
using System.Data;
using GarviTro;
using ElmeVia.Modules;
using ElmeVia.Modules.ParameterSetting;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Newtonsoft.Json;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        /// <summary>
        /// 获取客房列表
        /// </summary>
        private void GetRsRoomList()
        {
            // Rooms of all guest room types are merged here. If there is no type at all, the
            // method returns before SelectRoom, so the grid and the menu counts keep their earlier
            // contents.
            List<base_room_Info> roomAllList = new List<base_room_Info>();
            List<base_room_type> roomtyge = RoomInfoManager.Instance.GetGuestRoomTypeModelList();
            if (roomtyge == null || roomtyge.Count == 0)
                return;
            foreach (var item in roomtyge)
            {
                // A type with no rooms (null or empty list) is skipped, so AddRange never gets
                // null.
                List<base_room_Info> roomlist = RoomInfoManager.Instance.GetRoomInfoModelList(item.pk);
                if (roomlist != null && roomlist.Count > 0)
                    roomAllList.AddRange(roomlist);
            }

            // All rooms go to SelectRoom before the state, area and type filters below run.
            SelectRoom(roomAllList);
            // A room-state filter applies for any Pk of 0 or more, while area and type filters need a
            // pk above 0, so their -1 "all" entries never filter.
            if (SelectGuestRoomStateModel != null && SelectGuestRoomStateModel.Pk >= 0)
            {
                roomAllList = roomAllList.ToList().Where(m => m.i_status == SelectGuestRoomStateModel.Pk).ToList();
            }
            if (SelectRoomAreaModel != null && SelectRoomAreaModel.AreaModel.pk > 0)
            {
                roomAllList = roomAllList.ToList().Where(m => m.i_czqy_pk == SelectRoomAreaModel.AreaModel.pk).ToList();
            }
            if (SelectRoomTypeModel != null && SelectRoomTypeModel.RoomTypeModel.pk > 0)
            {
                roomAllList = roomAllList.ToList().Where(m => m.i_czlx_pk == SelectRoomTypeModel.RoomTypeModel.pk).ToList();
            }

        }
        /// <summary>
        /// 查询房间列表
        /// </summary>
        private void SelectRoom(List<base_room_Info> roomlist)
        {
            //记录之前选中的号码
            _RoomInfo = SelectRoomInfo;
            //清空
            RoomInforClassList.Clear();
            // On empty input both lists stay cleared, and the method returns before
            // GetClassificationData, so the menu counts are not updated.
            allRoomModelList.Clear();
            if (roomlist == null || roomlist.Count == 0)
                return;
            // Rooms are sorted ascending by i_pxxh. OrderBy is stable, so rooms with equal values
            // keep their input order, which is grouped by room type.
            roomlist = roomlist.OrderBy(x => x.i_pxxh).ToList();



            // A setting value of "0" blanks the room name or number in the grid. Any other value,
            // including null, shows it.
            var is_show_room_name = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_name);//系统参数
            var is_show_room_no = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_no);//系统参数
            ObservableCollection<RoomInforClass> roomInforClassList = new ObservableCollection<RoomInforClass>();
            //获取预存数据
            var prestoreItemModel = BillsManager.Instance.GetPrestoreItemList();

            foreach (var item in roomlist)
            {
                RoomInforClass roomModel = new RoomInforClass();
                roomModel.RoomStateVaule = (int)item.i_status;
                // Later checks override earlier ones. For example, i_op_status 0 with i_op_type 1
                // gives "钟点房", but a non-empty v_gl_no such as "A1" replaces it with "A1".
                if ((item.i_op_status == 2 || item.i_op_status == 0) && item.i_op_type == 1)
                {
                    roomModel.RoomOpType = "钟点房";
                }
                if (item.i_op_status == 1 && item.i_op_type == 4)
                {
                    roomModel.RoomOpType = "特价房";
                }
                if (!string.IsNullOrEmpty(item.v_gl_no))
                {
                    roomModel.RoomOpType = item.v_gl_no;
                }
                roomModel.RoomInfoModel = item;
                roomModel.RoomNo = is_show_room_no == "0" ? "" : item.v_no;

                roomModel.RoomName = is_show_room_name == "0" ? "" : item.v_name;

                roomModel.HandInfoNo = "";
                // Hand numbers are joined with commas and the trailing comma is trimmed, so "H1"
                // and "H2" give "H1,H2". With none, the value stays "".
                var handModel = HandManager.Instance.GetGuestRoomPkHandInfoModelList(item.pk);
                if (handModel != null && handModel.Count > 0)
                {
                    for (int i = 0; i < handModel.Count; i++)
                    {
                        roomModel.HandInfoNo += handModel[i].v_no + ",";
                    }
                    roomModel.HandInfoNo = roomModel.HandInfoNo.TrimEnd(',');
                }

                // If the type lookup returns null, RoomTypeInfo is left unset and roomMoney
                // receives the null type.
                var roomType = RoomInfoManager.Instance.GetRoomTypeModel((int)item.i_czlx_pk);
                if (roomType != null)
                    roomModel.RoomTypeInfo = roomType;

                //房间价格
                roomModel.RoomPrice = GuestRoomClass.roomMoney(roomType, item);

                //信息
                guest_room_checking_in_info gRCiiModel = null;

                //获取订单数据并计算欠款
                if (item.v_dd_no != null)
                {
                    var order = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                    // The withheld sum starts at 0. Any exception in the query leaves it at 0
                    // because the assignment runs only after Sum completes. This includes a null
                    // prestore list or a matching item with a null f_total_money.
                    decimal yechaoje = new decimal();
                    try
                    {
                        var model = prestoreItemModel.Where(m => m.v_bills_no == item.v_dd_no).ToList();
                        if (model != null)
                        {
                            // Only prestore items whose remark is exactly "已预扣" and whose
                            // bill number matches this room's order number count as withheld.
                            yechaoje =
                                model.Where(prestore => prestore.v_mark == "已预扣").Sum(prestore => prestore.f_total_money.Value);
                        }
                    }
                    catch
                    {
                    }

                    if (order != null)
                    {

                        roomModel.OrderData = order;
                        // Example: deposit 500, room money 300, items 50 and withheld 100 give
                        // TotalMoney 350 and ArrearsMoney 500 - 350 + 100 = 250. With no withheld
                        // amount the result is 150. A withheld sum of zero or less is ignored by
                        // the else branch.
                        roomModel.TotalMoney = (decimal)order.f_guest_room_money + (decimal)order.f_items_money;

                        if (yechaoje > 0)
                        {
                            roomModel.ArrearsMoney = (decimal)order.f_deposit_money -
                                                     ((decimal)order.f_guest_room_money + (decimal)order.f_items_money) +
                                                     yechaoje;
                        }
                        else
                        {
                            roomModel.ArrearsMoney = (decimal)order.f_deposit_money - roomModel.TotalMoney;
                        }
                    }
                    // The check-in record is looked up by the room's order number.
                    // i_Individual_type 0 to 5 picks the guest type label. Any other value leaves
                    // GuestType unset, but the guest type is still flagged for display.
                    gRCiiModel = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(item.v_dd_no);
                    if (gRCiiModel != null)
                    {
                        if (gRCiiModel.i_Individual_type == 0)
                        {
                            roomModel.GuestType = "长住客";
                        }
                        else if (gRCiiModel.i_Individual_type == 1)
                        {
                            roomModel.GuestType = "商务客";
                        }
                        else if (gRCiiModel.i_Individual_type == 2)
                        {
                            roomModel.GuestType = "旅游客";
                        }
                        else if (gRCiiModel.i_Individual_type == 3)
                        {
                            roomModel.GuestType = "会议客";
                        }
                        else if (gRCiiModel.i_Individual_type == 4)
                        {
                            roomModel.GuestType = "观光客";
                        }
                        else if (gRCiiModel.i_Individual_type == 5)
                        {
                            roomModel.GuestType = "陪同客";
                        }
                        roomModel.IsDisplayGuestType = true;
                        roomModel.Days = gRCiiModel.f_In_number_days.ToString() + "天";
                        roomModel.RoomCheckInfo = gRCiiModel;
                    }

                }

                //房间状态
                if (item.i_status == 0)
                {
                    // i_status picks the label and colour: 0 empty, 4 reserved, 1 occupied, 3 due
                    // to leave, 6 repair, 5 cleaning. Any other status leaves RoomState and
                    // RoomColor unset. Empty, repair and cleaning rooms hide the guest type even
                    // when a check-in record set it above.
                    roomModel.RoomState = "空";
                    roomModel.RoomColor = "#B4FF95";

                    roomModel.IsDisplayGuestType = false;
                }
                else if (item.i_status == 4)
                {
                    roomModel.RoomState = "预定";
                    roomModel.RoomColor = "#FF74C8C2";

                    // The static reservation dictionary is searched by order number. With no
                    // match, FirstOrDefault returns a default pair whose Value is null, so the
                    // deposit text is skipped.
                    var reserverModel =
                        ReserveGuestRoomManager.m_reserveInfoDic.Where(x => x.Key == item.v_dd_no).FirstOrDefault().Value;
                    if (reserverModel != null)
                    {
                        roomModel.RoomCheckInfo = reserverModel;
                        roomModel.ScheduledMoney = "订金:" + reserverModel.f_dd_money;
                    }
                }
                else if (item.i_status == 1)
                {
                    roomModel.RoomState = "占用";
                    roomModel.RoomColor = "red";

                    // For an occupied room that has a check-in record, i_in_type refines the
                    // label. Type 2 also sets RoomInTypeState to 1, and any other type keeps "占用".
                    // The days and total then fill ScheduledMoney; for example, 3 days with a
                    // total of 350 give "3天 ¥350.00元".
                    if (!string.IsNullOrEmpty(item.v_dd_no) && gRCiiModel != null)
                    {
                        if (gRCiiModel.i_in_type == 2)
                        {
                            roomModel.RoomState = "对账占";
                            roomModel.RoomInTypeState = 1;
                        }
                        else if (gRCiiModel.i_in_type == 1)
                        {
                            roomModel.RoomState = "散客住";
                        }
                        else if (gRCiiModel.i_in_type == 3)
                        {
                            roomModel.RoomState = "团队入住";
                        }
                        else if (gRCiiModel.i_in_type == 4)
                        {
                            roomModel.RoomState = "挂账";
                        }

                        roomModel.RoomCheckInfo = gRCiiModel;

                        var Days = gRCiiModel.f_In_number_days + "天 ¥" + roomModel.TotalMoney.ToString("0.00") + "元";
                        roomModel.ScheduledMoney = Days;
                        if (roomModel.RoomCheckInfo != null)
                        {
                            roomModel.RoomRemark = roomModel.RoomCheckInfo.v_remark;
                        }
                    }
                }
                else if (item.i_status == 3)
                {
                    roomModel.RoomState = "预离";
                    roomModel.RoomColor = "#FF039FC3";
                    if (gRCiiModel != null)
                    {
                        // This expects t_end_time to have a value. A departure on March 5 at 14:00
                        // formats as "3月5日 14时".
                        roomModel.ScheduledMoney = gRCiiModel.t_end_time.Value.ToString("M月d日 H时");
                    }
                }
                else if (item.i_status == 6)
                {
                    roomModel.RoomState = "维修";
                    roomModel.RoomColor = "#FF3344";
                    roomModel.RoomRemark = roomModel.RoomRemark;
                    roomModel.IsDisplayGuestType = false;
                }
                else if (item.i_status == 5)
                {
                    roomModel.RoomState = "清洁";
                    roomModel.RoomColor = "#FF47C8D0";
                    roomModel.RoomRemark = roomModel.RoomRemark;
                    roomModel.IsDisplayGuestType = false;
                }

                roomInforClassList.Add(roomModel);
                allRoomModelList.Add(roomModel);
            }
            // The bound property gets a new collection instead of the cleared one being refilled.
            RoomInforClassList = roomInforClassList;//房间信息

            //如果之前选中的房间号不为空，就使用之前选中的房间号
            if (_RoomInfo != null)
            {
                // The earlier selection is matched by RoomNo, not by object. When room numbers are
                // hidden, every RoomNo is "", so the first room in the sorted list matches.
                var model = RoomInforClassList.FirstOrDefault(m => m.RoomNo == _RoomInfo.RoomNo);
                if (model != null)
                {
                    SelectRoomInfo = model;
                }
            }

            //分类数据
            GetClassificationData();
        }

        //分类数据
        private void GetClassificationData()
        {
            //房型分类
            if (RoomTypeClassList != null && RoomTypeClassList.Count > 0)
            {
                foreach (var RoomTypeModel in RoomTypeClassList)
                {
                    // The pk -1 entry counts every room. Each other entry counts rooms whose
                    // i_czlx_pk equals its pk. All counts use allRoomModelList, which holds every
                    // room and ignores the active filters.
                    if (RoomTypeModel.RoomTypeModel.pk == -1)
                    {
                        RoomTypeModel.RoomTypeNum = allRoomModelList.Count();
                    }
                    else
                    {
                        RoomTypeModel.RoomTypeNum =
                            allRoomModelList.Where(m => m.RoomInfoModel.i_czlx_pk == RoomTypeModel.RoomTypeModel.pk).ToList().Count();
                    }
                }
            }

            //区域分类
            if (RoomAreaClassList != null && RoomAreaClassList.Count > 0)
            {
                foreach (var AreaModel in RoomAreaClassList)
                {
                    // The area counts follow the same rule: pk -1 gives the total, and any other
                    // pk counts rooms with a matching i_czqy_pk.
                    if (AreaModel.AreaModel.pk == -1)
                    {
                        AreaModel.AreaNum = allRoomModelList.Count();
                    }
                    else
                    {
                        AreaModel.AreaNum =
                            allRoomModelList.Where(m => m.RoomInfoModel.i_czqy_pk == AreaModel.AreaModel.pk).ToList().Count();
                    }
                }
            }

            //楼层分类                  
            if (GuestRoomStateList != null && GuestRoomStateList.Count > 0)
            {
                foreach (var GuestRoomStateModel in GuestRoomStateList)
                {
                    // A Pk of -1 stands for all states. Any other Pk is compared with the room's
                    // status (i_status).
                    if (GuestRoomStateModel.Pk == -1)
                    {
                        GuestRoomStateModel.RoomNum = allRoomModelList.Count();
                    }
                    else
                    {
                        GuestRoomStateModel.RoomNum =
                            allRoomModelList.Where(m => m.RoomInfoModel.i_status == GuestRoomStateModel.Pk).ToList()
                                .Count();
                    }
                }
            }

            // The marking uses reference equality, so an entry is flagged only if it is the same
            // object held by the selection property. After a menu is rebuilt, its selection must
            // point into the new list, which the GetAll methods do by selecting index 0.
            IsSelectMenu();
        }

        /// <summary>
        /// 标记各分类菜单中当前选中的项
        /// </summary>
        private void IsSelectMenu()
        {
            if (GuestRoomStateList != null)
            {
                foreach (var item in GuestRoomStateList)
                {
                    item.IsSelect = item == SelectGuestRoomStateModel;
                }
            }
            if (RoomAreaClassList != null)
            {
                foreach (var item in RoomAreaClassList)
                {
                    item.IsSelect = item == SelectRoomAreaModel;
                }
            }
            if (RoomTypeClassList != null)
            {
                foreach (var item in RoomTypeClassList)
                {
                    item.IsSelect = item == SelectRoomTypeModel;
                }
            }
        }


        /// <summary>
        ///  获取所有的房型
        /// </summary>
        private void GetAllRoomTypeList()
        {
            ObservableCollection<RoomTypeClass> RoomTypeModelList = new ObservableCollection<RoomTypeClass>();
            RoomTypeClass model = new RoomTypeClass();
            // The "all" entry is added first, so index 0 always exists for the initial selection
            // below, even when no room types are returned.
            model.RoomTypeModel.pk = -1;
            model.RoomTypeModel.v_name = "全部";
            model.RoomTypeNum = allRoomModelList.Count();
            RoomTypeModelList.Add(model);

            var roomlist = RoomInfoManager.Instance.GetRoomTypeModelList();
            if (roomlist != null && roomlist.Count > 0)
            {
                foreach (var item in roomlist)
                {
                    // Room types without a guest room rule (null or 0) are left out of the menu,
                    // but their rooms still count toward the "all" total.
                    if (item.i_guest_room_rule_pk == null || item.i_guest_room_rule_pk == 0)
                        continue;
                    model = new RoomTypeClass();
                    model.RoomTypeModel = item;
                    // Per-type counts reflect allRoomModelList at call time. They are 0 if
                    // SelectRoom has not filled it yet, until GetClassificationData recounts them.
                    model.RoomTypeNum = allRoomModelList.Where(m => m.RoomInfoModel.i_czlx_pk == item.pk).ToList().Count();
                    RoomTypeModelList.Add(model);
                }
            }
            RoomTypeClassList = RoomTypeModelList;
            SelectRoomTypeModel = RoomTypeClassList[0];
        }

        /// <summary>
        /// 查询区域
        /// </summary>
        private void GetAllRoomAreaList()
        {
            ObservableCollection<RoomAreaClass> roomareaModelList = new ObservableCollection<RoomAreaClass>();
            RoomAreaClass roomareaModel = new RoomAreaClass();
            roomareaModel.AreaModel.pk = -1;
            roomareaModel.AreaModel.v_name = "全部房屋";
            roomareaModel.IsSelect = false;
            // The pk -1 "all houses" entry counts every room in allRoomModelList and becomes the
            // default area selection.
            roomareaModel.AreaNum = allRoomModelList.Count();
            roomareaModelList.Add(roomareaModel);

            var roomlist = RoomInfoManager.Instance.GetRoomAreaModelList();
            if (roomlist != null && roomlist.Count > 0)
            {
                foreach (var item in roomlist)
                {

                    roomareaModel = new RoomAreaClass();
                    roomareaModel.AreaModel = item;
                    // Unlike room types, every area returned is listed, each counting rooms whose
                    // i_czqy_pk matches the area pk.
                    roomareaModel.AreaNum = allRoomModelList.Where(m => m.RoomInfoModel.i_czqy_pk == item.pk).ToList().Count();
                    roomareaModel.IsSelect = false;
                    roomareaModelList[0].AreaNum = allRoomModelList.Count();
                    roomareaModelList.Add(roomareaModel);
                }
            }

            RoomAreaClassList = roomareaModelList;
            SelectRoomAreaModel = RoomAreaClassList[0];
        }

    }
}

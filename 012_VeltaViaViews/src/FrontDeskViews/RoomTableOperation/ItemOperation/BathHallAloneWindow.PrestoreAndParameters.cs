/*
 * Builds the bath-hall window's list of items to choose from, using the prestored bill items. Each
 * item becomes a sell-product model with a price, a type label and one commission row per assigned
 * staff member. The code also copies a room's prestored items into its linked rooms and recomputes
 * the bill totals of those rooms. It reads device settings that decide click-to-order behaviour,
 * commission handling and which item types are shown. LaodSelectProductModels fills _staffInfoList
 * before it calls StaffCommissionModelList, and StaffCommissionCls picks staff from that list, so
 * the list must be loaded first. LoadRoomInfo fills _roomInfoList, which itemOrderSynchronous
 * later walks, passing each room other than _roomInfo to AddItemsTOPrestore.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.StaticVariables;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 澡堂应急界面
    /// </summary>
    public partial class BathHallAloneWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 加载项目选择模型集合
        /// </summary>
        /// <returns></returns>
        private List<SellProductInfoModel> LaodSelectProductModels()
        {
            //item_list_type=1 关联预存VIP卡项目:1)赠送预存，2)常规预存,3)常规预存消费不减余额不加余额
            var itemModels = GetPrestoreItemData(1, true);
            // When no prestored items come back, an error box is shown and null is returned rather
            // than an empty list, so callers must handle null.
            if (itemModels == null || itemModels.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxError(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.Datano), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.Datano_Message));
                return null;
            }
            // The goods types are loaded once here and matched by number against each item's
            // v_item_type_no further down to set ItemType.
            var goodsTypeModels = GoodsManagement.Instance.GetGoodsTypeModelList();
            base_goods_type goodsTypeModel = null;
            // An entry with only v_no set to "无" goes first, followed by the employees from
            // GetJSEmployeeInfoModelLists(0). StaffCommissionCls copies this whole list into every
            // commission row as that row's choices.
            _staffInfoList.Add(new emp_staff_info { v_no = "无" });
            _staffInfoList.AddRange(EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0));
            List<SellProductInfoModel> productModels = new List<SellProductInfoModel>();
            SellProductInfoModel productModel = null;
            foreach (var itemModel in itemModels)
            {
                productModel = new SellProductInfoModel();
                // i_item_pk, i_salesman_pk and f_salesman_money are read with .Value, so each must
                // be non-null on every returned item, or the loop throws
                // InvalidOperationException.
                productModel.Pk = itemModel.i_item_pk.Value;
                productModel.Name = itemModel.v_item_name;
                productModel.StrRoomNo = itemModel.v_room_no;
                productModel.StrRoomName = itemModel.v_room_name;
                productModel.StrHandName = itemModel.v_sp_name;
                productModel.StrHandNo = itemModel.v_sp_no;
                productModel.SalesmanPk = itemModel.i_salesman_pk.Value;
                productModel.SalesmanName = itemModel.v_salesman_name;
                productModel.SalesmanNo = itemModel.v_salesman_no;
                productModel.SalesmanMoney = itemModel.f_salesman_money.Value;
                // Status 2 prefixes the name with the YouHui text and status 1 with the TiDan
                // text. Any other status keeps the plain item name.
                if (itemModel.i_status == 2)
                {
                    productModel.Name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.YouHui) + itemModel.v_item_name;
                }
                else if (itemModel.i_status == 1)
                {
                    productModel.Name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.TiDan) + itemModel.v_item_name;
                }
                // Price starts as the modified price and is replaced only by a positive member
                // price. For example, modify 100 with member 80 gives 80, while member 0 or null
                // leaves 100. SelectAllProductInfo.Price always keeps the modified price.
                productModel.Price = itemModel.f_modify_price.Value;
                //член цена
                if (itemModel.f_member_price.HasValue && itemModel.f_member_price.Value > 0)
                {
                    productModel.Price = itemModel.f_member_price.Value;
                }
                // A missing discount defaults to 100 and missing integral defaults to 0.
                productModel.Discount = itemModel.i_discount.HasValue ? itemModel.i_discount.Value : 100;
                productModel.Integral = itemModel.f_item_integral.HasValue ? itemModel.f_item_integral.Value : 0;
                productModel.SelectAllProductInfo = new AllProductInfoModel();
                productModel.SelectAllProductInfo.No = itemModel.v_item_no;
                productModel.SelectAllProductInfo.Price = itemModel.f_modify_price.Value;
                productModel.SelectAllProductInfo.Name = itemModel.v_item_name;
                productModel.SelectAllProductInfo.type = itemModel.i_item_classify.Value;//0是项目，1是商品，2是套餐
                // Productinfo is looked up by item number in the cached service list (type 0) or
                // goods list (type 1). Packages (type 2) get none, and FirstOrDefault leaves it
                // null when nothing matches.
                if (productModel.SelectAllProductInfo.type == 0)
                {
                    productModel.SelectAllProductInfo.Productinfo = CommodityManger.AllServerModels.Where(x => x.v_no == itemModel.v_item_no).FirstOrDefault();
                }
                else if (productModel.SelectAllProductInfo.type == 1)
                {
                    productModel.SelectAllProductInfo.Productinfo = CommodityManger.AllGoodsModels.Where(x => x.v_no == itemModel.v_item_no).FirstOrDefault();
                }
                productModel.Type = itemModel.i_item_classify.Value;
                // Type 2 is labelled TaoCan, type 0 XuQu, and any other value ShangPin.
                productModel.StrType = productModel.Type == 2 ? VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.TaoCan) : productModel.Type == 0 ? VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.XuQu) : VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.ShangPin);
                productModel.Guid = itemModel.v_dishes_key;
                productModel.Quantity = itemModel.f_amount.Value;
                productModel.AfterDiscountPrice = itemModel.f_total_money.Value;
                productModel.Status = itemModel.i_status.Value;
                // The display text joins the salesman and the staff-role names. The specify,
                // non-specify and overtime names are concatenated with no separator between them.
                productModel.StrCommissionStaff = itemModel.v_salesman_name + " " + itemModel.v_specify_guest_name + itemModel.v_no_specify_guest_name + itemModel.v_overtime_name + " " + itemModel.v_call_clock_name + " " + itemModel.v_select_clock_name;
                // Packages (classify 2) get no commission rows, so CommissionStaffList stays unset
                // for them.
                if (itemModel.i_item_classify != 2)
                {
                    productModel.CommissionStaffList = StaffCommissionModelList(itemModel);
                }
                // ItemType keeps its default when no goods type number matches.
                goodsTypeModel = goodsTypeModels.FirstOrDefault(x => x.v_no == itemModel.v_item_type_no);
                if (goodsTypeModel != null)
                {
                    productModel.ItemType = goodsTypeModel.pk;
                }
                productModels.Add(productModel);
            }
            return productModels;
        }

        /// <summary>
        /// pos使用快捷项目的员工信息集合
        /// </summary>
        /// <param name="itemModel"></param>
        /// <returns></returns>
        public List<StaffCommissionModel> StaffCommissionModelList(bill_prestore_item itemModel)
        {
            // Five comma-separated pk lists are each parsed into rows, tagged with state 0
            // (v_no_specify_guest_pk), 1 (v_specify_guest_pk), 2 (v_overtime_pk), 3
            // (v_call_clock_pk) and 4 (v_select_clock_pk). The rows come out grouped in that
            // order. For example, v_specify_guest_pk "12, 15," yields pks 12 and 15 with state 1,
            // and the trailing empty piece is skipped.
            List<StaffCommissionModel> commissionModels = new List<StaffCommissionModel>();
            if (!string.IsNullOrEmpty(itemModel.v_no_specify_guest_pk))
            {
                var arry = itemModel.v_no_specify_guest_pk.Split(',');
                foreach (var itemArry in arry)
                {
                    var f = itemArry.Trim();
                    if (f == null || f == "")
                    {
                        continue;
                    }
                    // A non-numeric piece makes int.Parse throw. A pk that is not found among the
                    // staff makes StaffCommissionCls return null, and that row is dropped.
                    StaffCommissionModel staffCommissionModel = StaffCommissionCls(itemModel, int.Parse(f), 0);
                    if (staffCommissionModel != null)
                    {
                        commissionModels.Add(staffCommissionModel);
                    }
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_specify_guest_pk))
            {
                var arry = itemModel.v_specify_guest_pk.Split(',');
                foreach (var itemArry in arry)
                {
                    var f = itemArry.Trim();
                    if (f == null || f == "")
                    {
                        continue;
                    }
                    StaffCommissionModel staffCommissionModel = StaffCommissionCls(itemModel, int.Parse(f), 1);
                    if (staffCommissionModel != null)
                    {
                        commissionModels.Add(staffCommissionModel);
                    }
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_overtime_pk))
            {
                var arry = itemModel.v_overtime_pk.Split(',');
                foreach (var itemArry in arry)
                {
                    var f = itemArry.Trim();
                    if (f == null || f == "")
                    {
                        continue;
                    }
                    StaffCommissionModel staffCommissionModel = StaffCommissionCls(itemModel, int.Parse(f), 2);
                    if (staffCommissionModel != null)
                    {
                        commissionModels.Add(staffCommissionModel);
                    }
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_call_clock_pk))
            {
                var arry = itemModel.v_call_clock_pk.Split(',');
                foreach (var itemArry in arry)
                {
                    var f = itemArry.Trim();
                    if (f == null || f == "")
                    {
                        continue;
                    }
                    StaffCommissionModel staffCommissionModel = StaffCommissionCls(itemModel, int.Parse(f), 3);
                    if (staffCommissionModel != null)
                    {
                        commissionModels.Add(staffCommissionModel);
                    }
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_select_clock_pk))
            {
                var arry = itemModel.v_select_clock_pk.Split(',');
                foreach (var itemArry in arry)
                {
                    var f = itemArry.Trim();
                    if (f == null || f == "")
                    {
                        continue;
                    }
                    StaffCommissionModel staffCommissionModel = StaffCommissionCls(itemModel, int.Parse(f), 4);
                    if (staffCommissionModel != null)
                    {
                        commissionModels.Add(staffCommissionModel);
                    }
                }
            }
            return commissionModels;
        }

        /// <summary>
        /// Builds one commission row. It copies _staffInfoList as the row's choices, selects the
        /// staff member whose pk matches, and fills the commission type and value from
        /// CommissionManger.calMemberIntegral, which receives that staff member, the item model,
        /// the classify and the state.
        /// </summary>
        StaffCommissionModel StaffCommissionCls(bill_prestore_item itemInfoModel, int empPk, int commisisonState)
        {
            StaffCommissionModel staffCommissionModel = new StaffCommissionModel();
            staffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(_staffInfoList);
            staffCommissionModel.CommissionState = commisisonState;
            // Only state 1, which comes from v_specify_guest_pk, sets IsAssignGuest to true.
            if (commisisonState == 1)
            {
                staffCommissionModel.IsAssignGuest = true;
            }
            else
            {
                staffCommissionModel.IsAssignGuest = false;
            }
            staffCommissionModel.SelectStaffInfo = staffCommissionModel.AllEmpStaffInfo.Where(x => x.pk == empPk).FirstOrDefault();
            // An empPk with no match in the staff list yields null, which StaffCommissionModelList
            // skips.
            if (staffCommissionModel.SelectStaffInfo == null)
            {
                return null;
            }
            staffCommissionModel.Position = staffCommissionModel.SelectStaffInfo.v_duty_name;
            int i_item_classify = itemInfoModel.i_item_classify.Value;
            int commissionType = 0;
            decimal commisstionValue = 0;
            #region if计算计提
            // Classify 0 looks up the service model. Every other classify, including 2, looks in
            // the goods list. A failed lookup passes null on to calMemberIntegral unchanged.
            if (i_item_classify == 0)
            {
                var serverItemModel = CommodityManger.AllServerModels.FirstOrDefault(x => x.v_no == itemInfoModel.v_item_no);
                CommissionManger.Instance.calMemberIntegral(staffCommissionModel.SelectStaffInfo, serverItemModel, i_item_classify, commisisonState, ref commissionType, ref commisstionValue);
            }
            else
            {
                //goods
                var goodItemModel = CommodityManger.AllGoodsModels.FirstOrDefault(x => x.v_no == itemInfoModel.v_item_no);
                CommissionManger.Instance.calMemberIntegral(staffCommissionModel.SelectStaffInfo, goodItemModel, i_item_classify, commisisonState, ref commissionType, ref commisstionValue);
            }
            #endregion
            staffCommissionModel.CommissionType = commissionType;
            // Commission type 0 stores the value as a fixed amount with Ratio 0. Any other type
            // stores it as the ratio with FixedMoney 0. For example, type 0 with value 5 gives
            // FixedMoney 5.
            if (commissionType == 0)
            {
                staffCommissionModel.Ratio = 0;
                staffCommissionModel.FixedMoney = commisstionValue;
            }
            else
            {
                staffCommissionModel.Ratio = commisstionValue;
                staffCommissionModel.FixedMoney = 0;
            }
            return staffCommissionModel;
        }

        /// <summary>
        /// 加载房间信息
        /// </summary>
        private void LoadRoomInfo()
        {
            //DDdata.v_gl_no(为空表示理疗房，不为空表示洋浴房)
            if (!string.IsNullOrEmpty(_roomInfo.v_gl_no))
            {
                // Both branches use the same group lookup. A room with v_gl_no passes that value,
                // and otherwise the room's own v_no serves as the group number.
                _roomInfoList = RoomInfoManager.Instance.getCzzlLBListByGLNo(_roomInfo.v_gl_no);
            }
            else
            {
                //理疗房 这是个婶儿model 他的no目前是 gl_no
                _roomInfoList = RoomInfoManager.Instance.getCzzlLBListByGLNo(_roomInfo.v_no);
            }
            // The room numbers are joined with commas into lbRoomNo, for example "A1,A2,A3". A
            // null or empty result leaves the label as it was.
            if (_roomInfoList != null && _roomInfoList.Count > 0)
            {
                string strNo = "";
                foreach (var item in _roomInfoList)
                {
                    if (!string.IsNullOrEmpty(strNo))
                    {
                        strNo += ",";
                    }
                    strNo += item.v_no;
                }
                lbRoomNo.Text = strNo;
            }
        }

        /// <summary>
        /// 保存当前房子菜品到预存表 （实在该同步的几个表 可能获取不到 不知道具体某个模块预存的不同不知道 只有都搞一份子了）
        /// </summary>
        /// <param name="prestoreItemModels">prestoreItemModels</param>
        /// <param name="roomInfo">roomInfo</param>
        private void AddItemsTOPrestore(List<bill_prestore_item> prestoreItemModels, base_room_Info roomInfo)
        {
            // The target room's bill is fetched by its v_dd_no. The member discount is applied
            // only when that bill exists and has a positive member pk.
            bill_order_data billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
            mem_data memberBaseModel = null;
            if (billOrderDataModel != null && billOrderDataModel.i_member_pk > 0)
            {
                memberBaseModel = MemberProfileManager.Instance.getZLModel(billOrderDataModel.i_member_pk.Value);
            }
            bill_prestore_item prestoreItemModel = null;
            foreach (var itemModel in prestoreItemModels)
            {
                // Each source item is copied into a new record. The copy gets discount 100, and
                // its bill number and room name and number come from the target room rather than
                // the source.
                prestoreItemModel = new bill_prestore_item();
                prestoreItemModel.i_chuda = itemModel.i_chuda;
                prestoreItemModel.i_chuda_type = itemModel.i_chuda_type;
                prestoreItemModel.i_cpzs_type = itemModel.i_cpzs_type;
                prestoreItemModel.i_cuicai = itemModel.i_cuicai;
                prestoreItemModel.i_czqy_pk = itemModel.i_czqy_pk;
                prestoreItemModel.i_delete = itemModel.i_delete;
                prestoreItemModel.i_discount = 100;
                prestoreItemModel.i_item_classify = itemModel.i_item_classify;
                prestoreItemModel.i_item_list_type = itemModel.i_item_list_type;
                prestoreItemModel.i_item_pk = itemModel.i_item_pk;
                prestoreItemModel.i_jfjz = itemModel.i_jfjz;
                prestoreItemModel.i_ldpc = itemModel.i_ldpc;
                prestoreItemModel.i_fkpc = itemModel.i_fkpc;
                prestoreItemModel.i_operator_pk = itemModel.i_operator_pk;
                prestoreItemModel.i_op_status = itemModel.i_op_status;
                prestoreItemModel.i_pay_status = itemModel.i_pay_status;
                prestoreItemModel.i_service_duration = itemModel.i_service_duration;
                // These three statements copy the source item's flags and time to
                // prestoreItemModel.
                prestoreItemModel.i_kq_dstx = itemModel.i_kq_dstx;//是否搓堂 1 正常 0 搓堂
                prestoreItemModel.i_kq_yybb = itemModel.i_kq_yybb;//是否打表 1 正常 0 表未打
                prestoreItemModel.i_dstx_time = itemModel.i_dstx_time;
                prestoreItemModel.i_status = itemModel.i_status;
                prestoreItemModel.i_ydc = itemModel.i_ydc;
                prestoreItemModel.t_create_time = itemModel.t_create_time;
                prestoreItemModel.t_dc_time = itemModel.t_dc_time;
                prestoreItemModel.t_place_order_time = itemModel.t_place_order_time;
                prestoreItemModel.t_tc_time = itemModel.t_tc_time;
                prestoreItemModel.v_assistant_code = itemModel.v_assistant_code;
                prestoreItemModel.v_bills_no = roomInfo.v_dd_no;
                prestoreItemModel.v_danwei_name = itemModel.v_danwei_name;
                // Each copy gets a fresh GUID as v_dishes_key, separate from the source item's
                // key.
                prestoreItemModel.v_dishes_key = Guid.NewGuid().ToString();
                prestoreItemModel.v_hand_no = itemModel.v_hand_no;
                prestoreItemModel.v_item_name = itemModel.v_item_name;
                prestoreItemModel.v_item_no = itemModel.v_item_no;
                prestoreItemModel.v_item_type_name = itemModel.v_item_type_name;
                prestoreItemModel.v_item_type_no = itemModel.v_item_type_no;
                prestoreItemModel.v_mark = itemModel.v_mark;
                prestoreItemModel.v_operator_name = itemModel.v_operator_name;
                prestoreItemModel.v_pinyin_code = itemModel.v_pinyin_code;
                prestoreItemModel.v_room_name = roomInfo.v_name;
                prestoreItemModel.v_room_no = roomInfo.v_no;
                prestoreItemModel.v_salesman_name = itemModel.v_salesman_name;
                prestoreItemModel.v_salesman_no = itemModel.v_salesman_no;
                prestoreItemModel.v_specs = itemModel.v_specs;
                prestoreItemModel.v_zsyy = itemModel.v_zsyy;
                prestoreItemModel.f_amount = itemModel.f_amount;
                prestoreItemModel.f_price = itemModel.f_price;
                // The modified price is reset to the list price f_price, and the total is amount ×
                // price. For example, 2 × 30 gives 60, and a null amount or price gives a null
                // total through lifted nullable arithmetic. Integral and member price are zeroed
                // before any discount is applied.
                prestoreItemModel.f_modify_price = itemModel.f_price;
                prestoreItemModel.f_total_money = prestoreItemModel.f_amount * prestoreItemModel.f_modify_price;
                prestoreItemModel.f_item_integral = 0;
                prestoreItemModel.f_member_price = 0;
                #region 折下折扣事件活动
                if (memberBaseModel != null)
                {
                    // SetMemberDiscount returns the record that is then saved, replacing the local
                    // reference.
                    prestoreItemModel = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMemberDiscount(memberBaseModel, prestoreItemModel);
                }
                #endregion
                // Records are saved one at a time inside the loop.
                BillsManager.Instance.AddPrestoreItem(prestoreItemModel);
            }
        }

        /// <summary>
        /// 批量同步预存消费菜品
        /// </summary>
        /// <param name="prestoreItemModels">预存项目集合</param>
        private void itemOrderSynchronous(List<bill_prestore_item> prestoreItemModels)
        {
            // With a null or empty _roomInfoList, nothing is copied or recomputed.
            if (_roomInfoList != null && _roomInfoList.Count > 0)
            {
                bill_order_data orderDataModel = null;
                List<bill_prestore_item> allPrestoreItemModels = null;
                foreach (var roomItemInfo in _roomInfoList)
                {
                    //主房子过滤
                    if (roomItemInfo.pk == _roomInfo.pk)
                    {
                        continue;
                    }
                    // Items are copied only when some were passed in. Bill totals are recomputed
                    // for every linked room either way.
                    if (prestoreItemModels != null && prestoreItemModels.Count > 0)
                    {
                        //写入预存表
                        AddItemsTOPrestore(prestoreItemModels, roomItemInfo);
                    }

                    orderDataModel = BillsManager.Instance.GetBillOrderDataModel(roomItemInfo.v_dd_no);
                    if (orderDataModel != null)
                    {
                        // The bill total is the sum of f_total_money over the bill's prestored
                        // items, excluding those with op status 5. For example, items of 60 and 40
                        // plus one status-5 item of 20 give 100. Sum over nullable decimals
                        // ignores null totals.
                        allPrestoreItemModels = BillsManager.Instance.GetPrestoreItemsDDModel(orderDataModel.v_no, false).Where(x => x.i_op_status != 5).ToList();
                        //更新表头
                        orderDataModel.f_money = allPrestoreItemModels.Sum(x => x.f_total_money);
                        orderDataModel.i_status = 1;//开房状态
                        BillsManager.Instance.UpdateBillOrderData(orderDataModel);

                        // The room total is the goods fee plus the room fee plus the service fee,
                        // all taken from the room record after f_sp_money is set.
                        roomItemInfo.f_sp_money = orderDataModel.f_money;//商品费用
                        roomItemInfo.f_dd_money = roomItemInfo.f_sp_money + roomItemInfo.f_room_money + roomItemInfo.f_fwf_money;
                        RoomInfoManager.Instance.UpdateRoomInfo(roomItemInfo);
                    }
                }
            }
        }

        /// <summary>
        /// The clicked panel's DataContext becomes ProductInfoModel. The as cast sets it to null
        /// when the context is another type.
        /// </summary>
        private void ListBox_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WrapPanel wrap = sender as WrapPanel;
            if (wrap != null)
            {
                if (wrap.DataContext != null)
                {
                    ProductInfoModel = wrap.DataContext as AllProductInfoModel;
                }
            }
            // Setting "2" orders on a double click (ClickCount ≥ 2), and any other value orders on
            // a single click. Mouse events that carry a StylusDevice are marked handled and do
            // nothing here, while ListBox_TouchDown orders for touch input.
            string value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_double_click_bealone);
            //双击下单
            if (value == "2")
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    if (e.ClickCount >= 2)
                    {
                        if (e.StylusDevice != null)
                        {
                            e.Handled = true;
                            return;
                        }
                        if (ProductInfoModel != null)
                        {
                            _GideOrder_Click(null, null);
                        }
                    }
                }
            }
            else
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    if (e.ClickCount == 1)
                    {
                        if (e.StylusDevice != null)
                        {
                            e.Handled = true;
                            return;
                        }
                        if (ProductInfoModel != null)
                        {
                            _GideOrder_Click(null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Touch orders at once on touch down, whatever the double-click setting is.
        /// ProductInfoModel changes only when the panel has a DataContext.
        /// </summary>
        private void ListBox_TouchDown(object sender, TouchEventArgs e)
        {
            WrapPanel wrap = sender as WrapPanel;
            if (wrap != null)
            {
                if (wrap.DataContext != null)
                {
                    ProductInfoModel = wrap.DataContext as AllProductInfoModel;
                    if (ProductInfoModel != null)
                    {
                        _GideOrder_Click(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// 加载参数
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <returns></returns>
        public bool loadParameter(bill_prestore_item prestoreItemModel)
        {
            // For goods (classify 1), the result is true unless
            // i_start_goods_item_select_marketing_emp is "禁用". For services (classify 0), it is
            // true only in 加盟版 or 通用演示版 and when i_consumption_item_set is not "弹出提示". Every other
            // classify, packages included, gives false.
            bool blCommission = false;
            if (prestoreItemModel.i_item_classify == 1)
            {
                string com_start_Goods_item_select_marketing_emp = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp);
                if (com_start_Goods_item_select_marketing_emp != "禁用")
                {
                    blCommission = true;
                }
            }
            else if (prestoreItemModel.i_item_classify == 0)
            {
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.加盟版 || PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.通用演示版)
                {
                    //加盟版可以设置设置 1.自动记提/2.弹出提示
                    if (prestoreItemModel.i_item_classify == 0)
                    {
                        string automaticMinus = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                        if (automaticMinus != "弹出提示")
                        {
                            blCommission = true;
                        }
                    }
                }
            }
            return blCommission;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        void getParamter()
        {
            // A null or empty value leaves IsDetermineActive unchanged.
            var tpyeStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
            if (!string.IsNullOrEmpty(tpyeStr))
            {
                // A stored value that is not an integer makes int.Parse throw. A null or empty value
                // keeps the current field value.
                IsDetermineActive = int.Parse(tpyeStr);
            }
            var roleStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_role);
            // Only null is skipped here, so any other stored value must parse as an integer or
            // int.Parse throws.
            if (roleStr != null)
            {
                m_showItemRole = int.Parse(roleStr);
            }
            // m_selectItemsTypeShow keeps whatever was read, even an empty value. GoodsTypeList is
            // replaced only for a non-empty value, for example "1,3" becomes ["1","3"], and
            // otherwise keeps its previous contents.
            m_selectItemsTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show);
            if (!string.IsNullOrEmpty(m_selectItemsTypeShow))
            {
                GoodsTypeList = m_selectItemsTypeShow.Split(',');
            }
        }
    }
}

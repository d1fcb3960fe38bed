/*
 * Builds and maintains the hand-tag consumption lines for the current room in this window.
 * GetSelectItemsList turns the room's prestored bill items into display rows, and
 * StaffCommissionModelList and StaffCommissionHelper attach commission entries drawn from the
 * shared m_technicianList field. The click and touch handlers set ProductInfoModel from the
 * clicked panel and then call AddOrEditOperatoCommData_Click. LoadRoomInfo fills
 * listTableOrRoomModel with the linked rooms, which BPFZ later walks to copy items into each other
 * room's bill and recompute its totals. CancelClearCallClockNoItems resets every staff member
 * named on the items, then deletes those items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ParameterSetting;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 手牌消费窗口.xaml 的交互逻辑
    /// </summary>
    public partial class HandBathConsumptionWindow : WindowBase
    {
        //取消并清除钟牌的小项目
        private void CancelClearCallClockNoItems()
        {
            // Collects staff numbers from every item before any employee is reset, so a number
            // that appears in several fields or items is reset once per occurrence.
            List<string> StaffNos = new List<string>();
            List<bill_prestore_item> list = AllPrestoreItemModels();
            if (list == null || list.Count == 0) return;
            foreach (bill_prestore_item model in list)
            {
                string stafflogmessage;
                // Each staff field holds comma-separated numbers; Split keeps empty entries, so
                // "A1,,A2" adds an empty string, and the lookup below must find no employee for
                // it.
                if (model.v_no_specify_guest_no != null)
                {
                    StaffNos.AddRange(model.v_no_specify_guest_no.Split(','));
                }
                if (model.v_specify_guest_no != null)
                {
                    StaffNos.AddRange(model.v_specify_guest_no.Split(','));
                }
                if (model.v_overtime_no != null)
                {
                    StaffNos.AddRange(model.v_overtime_no.Split(','));
                }
                if (model.v_select_clock_no != null)
                {
                    StaffNos.AddRange(model.v_select_clock_no.Split(','));
                }
                if (model.v_call_clock_no != null)
                {
                    StaffNos.AddRange(model.v_call_clock_no.Split(','));
                }
                if (model.v_addbell_clock_no != null)
                {
                    StaffNos.AddRange(model.v_addbell_clock_no.Split(','));
                }
                // One log entry is written per item, whether or not any staff field on it was
                // filled.
                stafflogmessage = string.Format("操作员姓名：{0}，操作员编号:{1}，账单编号:{2},小项目名称：{3}，小项目编号：{4},取消并清除钟牌员工成功。",
                PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no,
                model.v_bills_no,
                model.v_item_name,
                model.v_item_no);
                SystemLogger.InsertLoggerToSystem("取消并清除钟牌员工", stafflogmessage, 0);
            }
            GarviTro.emp_staff_info StaffModel = null;
            if (StaffNos != null && StaffNos.Count > 0)
            {
                // Only numbers that resolve to an employee are reset and logged; unknown or empty
                // numbers are skipped.
                foreach (string StaffNo in StaffNos)
                {
                    StaffModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(StaffNo);
                    if (StaffModel != null)
                    {
                        // Each employee is reset with indb_next_work_end_time before the items are
                        // deleted, so staff are released even though the bill lines disappear
                        // afterwards.
                        EmpMcbManager.resetEmpInfos(StaffModel, RCSynEmpTask.indb_next_work_end_time);
                        EmpMcbManager.EmpSystemLoggerMessage(StaffModel, null, "取消并清除钟牌【结束下班、清空服务牌号、结束项目动作】同步");
                    }
                }
            }
            // Deletes the same list that supplied the staff numbers, once all resets are done.
            var res = BillsManager.Instance.DeletePrestoreItemList(list);
        }

        //窗体按键
        private void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window; every other key goes through the shortcut manager, and its
            // result is passed to setkeydata.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
            else
            {
                setkeydata(ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e));
            }
        }

        //点击项目添加
        private void OkgI19Zglv(object sender, MouseButtonEventArgs e)
        {
            // ProductInfoModel is only replaced when the sender is a WrapPanel with a DataContext;
            // otherwise the previously selected product is kept and may be added again.
            WrapPanel wrappanel = sender as WrapPanel;
            if (wrappanel != null)
            {
                if (wrappanel.DataContext != null)
                {
                    this.ProductInfoModel = wrappanel.DataContext as AllProductInfoModel;
                }
            }
            // The device setting decides the gesture. When the value is "否", adding needs a left
            // double click (ClickCount of 2 or more); for any other value, a single left click
            // adds.
            string front_doubleclicksetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_double_click_bealone);//双击添加
            if (front_doubleclicksetting == "否")
            {
                if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount >= 2)
                {
                    // Mouse events promoted from a stylus or touch are marked handled and ignored,
                    // because the touch handler below adds the item for those.
                    if (e.StylusDevice != null)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        if (this.ProductInfoModel != null)
                        {
                            //添加商家至已提交明细
                            this.AddOrEditOperatoCommData_Click();
                        }
                    }
                }
            }
            else
            {
                if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
                {
                    // The single-click path returns at once for stylus-promoted events, mirroring
                    // the double-click branch.
                    if (e.StylusDevice != null)
                    {
                        e.Handled = true;
                        return;
                    }
                    if (this.ProductInfoModel != null)
                    {
                        //添加商家至已提交明细
                        this.AddOrEditOperatoCommData_Click();
                    }
                }
            }
        }

        //触控项目添加
        private void RQGI7C7wiJ(object sender, TouchEventArgs e)
        {
            // Touch adds immediately on any touch, without the double-click setting, once the
            // panel's DataContext is an AllProductInfoModel.
            WrapPanel wrappanel = sender as WrapPanel;
            if (wrappanel != null)
            {
                if (wrappanel != null)
                {
                    if (wrappanel.DataContext != null)
                    {
                        this.ProductInfoModel = wrappanel.DataContext as AllProductInfoModel;
                        if (this.ProductInfoModel != null)
                        {
                            // The touch device is stored globally before adding, so code reached
                            // from AddOrEditOperatoCommData_Click can use it.
                            PublicVariables.CurrentTouchDevice = e.TouchDevice;
                            //添加商家至已提交明细
                            this.AddOrEditOperatoCommData_Click();
                        }
                    }
                }
            }

        }


        private List<SellProductInfoModel> GetSelectItemsList()
        {
            // Returns null and shows a message when there are no items; callers must handle a null
            // result.
            List<bill_prestore_item> list = AllPrestoreItemModels(1, true);
            if (list == null || list.Count == 0)
            {
                MessageBoxHelper.Show("当前房间没有任何手牌消费！", "手牌消费提示");
                return null;
            }

            List<base_goods_type> allitemtypes = CommodityManger.AllItemTypes.ToList();//商品类别
            base_goods_type m_ItemTypeModel = null;
            // A placeholder staff entry numbered "##" is appended, then the technicians from the
            // employee manager. m_technicianList is not cleared here, so each call adds these
            // entries again to whatever the list already holds.
            emp_staff_info NullEmpStaffInfo = new emp_staff_info();
            NullEmpStaffInfo.v_no = "##";
            m_technicianList.Add(NullEmpStaffInfo);
            m_technicianList.AddRange(EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0));
            List<SellProductInfoModel> ItemList = new List<SellProductInfoModel>();
            SellProductInfoModel model = null;
            foreach (var item in list)
            {

                model = new SellProductInfoModel();
                // The .Value reads on nullable columns here and below throw
                // InvalidOperationException when the column is null, so every item is expected to
                // carry an item pk, salesman pk, salesman money, price, classify, amount, total
                // and status.
                model.Pk = item.i_item_pk.Value;
                model.Name = item.v_item_name;

                model.StrRoomNo = item.v_room_no;
                model.StrRoomName = item.v_room_name;

                model.StrHandName = item.v_sp_name;
                model.StrHandNo = item.v_sp_no;

                model.SalesmanPk = item.i_salesman_pk.Value;
                model.SalesmanName = item.v_salesman_name;
                model.SalesmanNo = item.v_salesman_no;
                model.SalesmanMoney = item.f_salesman_money.Value;

                // Status 2 prefixes the display name with "醒" and status 1 with "玩"; any other
                // status leaves the name unchanged.
                if (item.i_status == 2)
                {
                    model.Name = "醒" + item.v_item_name;
                }
                else if (item.i_status == 1)
                {
                    model.Name = "玩" + item.v_item_name;
                }

                // The display price starts at the modified price and is replaced by the member
                // price only when that is set and above zero. For example, a modified price of 100
                // and a member price of 80 give 80, while a member price of 0 keeps 100.
                model.Price = item.f_modify_price.Value;
                //判断是否是会员卡类型，是否有折扣价格
                if (item.f_member_price != null && item.f_member_price > 0)
                {
                    model.Price = item.f_member_price.Value;
                }

                // A missing discount defaults to 100 and missing integral to 0.
                model.Discount = item.i_discount.HasValue ? item.i_discount.Value : 100;
                model.Integral = item.f_item_integral.HasValue ? item.f_item_integral.Value : 0;
                model.SelectAllProductInfo = new AllProductInfoModel();
                model.SelectAllProductInfo.No = item.v_item_no;
                // The nested product info always carries the modified price, even when the row
                // price above uses the member price.
                model.SelectAllProductInfo.Price = item.f_modify_price.Value;
                model.SelectAllProductInfo.Name = item.v_item_name;
                model.SelectAllProductInfo.type = item.i_item_classify.Value;
                // Classify 0 is looked up among service items and 1 among goods; any other
                // classify, such as 2, leaves Productinfo null.
                if (model.SelectAllProductInfo.type == 0)
                {
                    model.SelectAllProductInfo.Productinfo = CommodityManger.AllServerModels.FirstOrDefault
                                            (c => c.pk == Convert.ToInt32(item.i_item_pk));
                }
                else if (model.SelectAllProductInfo.type == 1)
                {
                    model.SelectAllProductInfo.Productinfo = CommodityManger.AllGoodsModels.FirstOrDefault
                                    (c => c.pk == Convert.ToInt32(item.i_item_pk));
                }


                model.Type = item.i_item_classify.Value;
                // Type 2 and type 0 get their own labels, and every other type falls through to
                // the goods label.
                model.StrType = (model.Type == 2) ? "套项目" : ((model.Type == 0) ? "计时项目" : "商品项目");
                model.Guid = item.v_dishes_key;
                model.Quantity = item.f_amount.Value;
                model.AfterDiscountPrice = item.f_total_money.Value;
                model.Status = item.i_status.Value;
                // Joins the salesman, then the specified, unspecified and overtime names run
                // together, then call-clock and select-clock names, with full-width commas between
                // groups; null names concatenate as empty text.
                model.StrCommissionStaff = item.v_salesman_name + "，" + item.v_specify_guest_name + item.v_no_specify_guest_name + item.v_overtime_name + "，" + item.v_call_clock_name + "，" + item.v_select_clock_name;

                // Commission rows are built only for non-package items; packages keep
                // CommissionStaffList unset.
                if (item.i_item_classify != 2)
                {
                    model.CommissionStaffList = StaffCommissionModelList(item);
                }

                // ItemType is set only when the item's type number matches a known goods type;
                // otherwise it keeps its default.
                m_ItemTypeModel = allitemtypes.FirstOrDefault(c => c.v_no == item.v_item_type_no);
                if (m_ItemTypeModel != null)
                {
                    model.ItemType = m_ItemTypeModel.pk;
                }

                ItemList.Add(model);
            }
            return ItemList;
        }

        //初始计算服务员提成信息
        public List<StaffCommissionModel> StaffCommissionModelList(bill_prestore_item itemModel)
        {

            // Commission state codes follow the field read: 0 for v_no_specify_guest_pk, 1 for
            // v_specify_guest_pk, 2 for overtime, 3 for call clock and 4 for select clock. Rows
            // are appended in that order.
            List<StaffCommissionModel> LB = new List<StaffCommissionModel>();
            //指定客计算
            if (!string.IsNullOrEmpty(itemModel.v_no_specify_guest_pk))
            {
                string[] staffPks = itemModel.v_no_specify_guest_pk.Split(',');
                for (int i = 0; i < staffPks.Length; i++)
                {
                    // Each entry is trimmed and blank entries are skipped, so "5, ,7" yields pks 5
                    // and 7; a non-numeric entry makes int.Parse throw FormatException.
                    string pk = staffPks[i].Trim();
                    if (pk == null || pk == "")
                    {
                        continue;
                    }
                    // A null result means the pk is not in m_technicianList, and that staff member
                    // is silently dropped.
                    StaffCommissionModel model = StaffCommissionHelper(itemModel, int.Parse(pk), 0);
                    if (model != null)
                    {
                        LB.Add(model);
                    }
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_specify_guest_pk))
            {
                string[] staffPks = itemModel.v_specify_guest_pk.Split(',');
                for (int i = 0; i < staffPks.Length; i++)
                {
                    string pk = staffPks[i].Trim();
                    if (pk == null || pk == "")
                    {
                        continue;
                    }
                    // Specified-guest staff use state 1, which the helper turns into IsAssignGuest
                    // = true.
                    StaffCommissionModel model = StaffCommissionHelper(itemModel, int.Parse(pk), 1);
                    if (model != null)
                    {
                        LB.Add(model);
                    }
                }
            }
            //推钟计算
            if (!string.IsNullOrEmpty(itemModel.v_overtime_pk))
            {
                string[] staffPks = itemModel.v_overtime_pk.Split(',');
                for (int i = 0; i < staffPks.Length; i++)
                {
                    string pk = staffPks[i].Trim();
                    if (pk == null || pk == "")
                    {
                        continue;
                    }
                    // Overtime staff use state 2.
                    StaffCommissionModel model = StaffCommissionHelper(itemModel, int.Parse(pk), 2);
                    if (model != null)
                    {
                        LB.Add(model);
                    }
                }
            }
            //call钟计算
            if (!string.IsNullOrEmpty(itemModel.v_call_clock_pk))
            {
                string[] staffPks = itemModel.v_call_clock_pk.Split(',');
                for (int i = 0; i < staffPks.Length; i++)
                {
                    string pk = staffPks[i].Trim();
                    if (pk == null || pk == "")
                    {
                        continue;
                    }
                    // Call-clock staff use state 3.
                    StaffCommissionModel model = StaffCommissionHelper(itemModel, int.Parse(pk), 3);
                    if (model != null)
                    {
                        LB.Add(model);
                    }
                }
            }
            //牌钟计算
            if (!string.IsNullOrEmpty(itemModel.v_select_clock_pk))
            {
                string[] staffPks = itemModel.v_select_clock_pk.Split(',');
                for (int i = 0; i < staffPks.Length; i++)
                {
                    string pk = staffPks[i].Trim();
                    if (pk == null || pk == "")
                    {
                        continue;
                    }
                    // Select-clock staff use state 4.
                    StaffCommissionModel model = StaffCommissionHelper(itemModel, int.Parse(pk), 4);
                    if (model != null)
                    {
                        LB.Add(model);
                    }
                }
            }
            return LB;
        }


        //计算提成人信息
        private StaffCommissionModel StaffCommissionHelper(bill_prestore_item item, int pk, int state)
        {
            StaffCommissionModel model = new StaffCommissionModel();
            // Each row gets its own copy of the technician list, so it depends on
            // GetSelectItemsList having filled m_technicianList first.
            model.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(m_technicianList);
            // The state is stored unchanged, and only state 1 marks the row as an assigned guest.
            model.CommissionState = state;

            //标钟标识
            if (state == 1)
            {
                model.IsAssignGuest = true;
            }
            else
            {
                model.IsAssignGuest = false;
            }

            // The staff member is matched by pk within the technician list; no match returns null
            // instead of a half-filled row.
            model.SelectStaffInfo = model.AllEmpStaffInfo.FirstOrDefault(c => c.pk == pk);
            if (model.SelectStaffInfo == null)
            {
                return null;
            }
            model.Position = model.SelectStaffInfo.v_duty_name;//设置对应的职务名称
                                                               //计算提成比例或 固定金额添加计算积分
            int addIntegral = 0;
            decimal moneyInfo = 0;
            // Classify 0 reads commission settings from the service item and every other classify
            // from the goods item. The lookup can yield null when the pk is absent from the cached
            // lists.
            if (item.i_item_classify.Value == 0)
            {
                base_server_item_info serverinfo = CommodityManger.AllServerModels.FirstOrDefault(c => c.pk == Convert.ToInt32(item.i_item_pk));
                // calMemberIntegral returns its results through the two ref values: addIntegral
                // selects the commission kind and moneyInfo carries the amount or ratio.
                CommissionManger.Instance.calMemberIntegral(model.SelectStaffInfo, serverinfo, item.i_item_classify.Value, state, ref addIntegral, ref moneyInfo);
            }
            else
            {
                base_goods_info goodsinfo = CommodityManger.AllGoodsModels.FirstOrDefault(c => c.pk == Convert.ToInt32(item.i_item_pk));
                CommissionManger.Instance.calMemberIntegral(model.SelectStaffInfo, goodsinfo, item.i_item_classify.Value, state, ref addIntegral, ref moneyInfo);
            }

            //0内部处理比例 与 金额
            model.CommissionType = addIntegral;
            // When addIntegral is 0, moneyInfo becomes a fixed amount; otherwise it becomes a
            // ratio. For example, addIntegral 0 with moneyInfo 20 gives FixedMoney 20 and Ratio 0,
            // while addIntegral 1 with moneyInfo 20 gives Ratio 20 and FixedMoney 0.
            if (addIntegral == 0)
            {
                model.Ratio = 0;
                model.FixedMoney = moneyInfo;
            }
            else//1非内部处理比例 与 金额(设置到固定金额 与 比列)
            {
                model.Ratio = moneyInfo;
                model.FixedMoney = 0;
            }
            return model;
        }

        //加载住客房间信息
        private void LoadRoomInfo()
        {
            // Linked rooms are loaded by the group number when the current room has one; otherwise
            // the room's own number is used as the key.
            if (!string.IsNullOrEmpty(m_CurrentRoomModel.v_gl_no))
            {
                listTableOrRoomModel = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_CurrentRoomModel.v_gl_no);//兼容多房间项目
            }
            else
            {
                listTableOrRoomModel = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_CurrentRoomModel.v_no);//兼容多房间项目
            }

            //获取多房间号
            if (listTableOrRoomModel != null && listTableOrRoomModel.Count > 0)
            {
                // Room numbers are joined with "、" only between entries, so rooms A01 and A02 show
                // "A01、A02". An empty or null result leaves the label unchanged.
                string RoomNoInfo = "";
                foreach (var item in listTableOrRoomModel)
                {
                    if (!string.IsNullOrEmpty(RoomNoInfo))
                    {
                        RoomNoInfo += "、";
                    }
                    RoomNoInfo += item.v_no;
                }
                lbRoomNo.Text = RoomNoInfo;
            }
        }

        //添加多项目房间的账单项目
        private void InsertBillItemMore(List<bill_prestore_item> lists, base_room_Info zlroomInfo)
        {
            //获取多房间账单信息(账单信息)
            bill_order_data ddmodel = BillsManager.Instance.GetBillOrderDataModel(zlroomInfo.v_dd_no);
            // A member is looked up only when the target room's order has a member pk above zero;
            // otherwise no member discount is applied.
            mem_data memmodel = null;
            if (ddmodel != null && ddmodel.i_member_pk > 0)
            {
                memmodel = MemberProfileManager.Instance.getZLModel(ddmodel.i_member_pk.Value);
            }

            //添加账单明细，同一个付款
            bill_prestore_item newitemmodel = null;
            foreach (var item in lists)
            {
                // Each source item is copied into a new line on the target room's order, and the
                // source list itself is not changed.
                newitemmodel = new bill_prestore_item();
                newitemmodel.i_chuda = item.i_chuda;
                newitemmodel.i_chuda_type = item.i_chuda_type;
                newitemmodel.i_cpzs_type = item.i_cpzs_type;
                newitemmodel.i_cuicai = item.i_cuicai;
                newitemmodel.i_czqy_pk = item.i_czqy_pk;
                newitemmodel.i_delete = item.i_delete;
                // The copy resets the discount to 100, the modified price to the base f_price, and
                // integral and member price to 0, so earlier discounts on the source item are not
                // carried over.
                newitemmodel.i_discount = 100;
                newitemmodel.i_item_classify = item.i_item_classify;
                newitemmodel.i_item_list_type = item.i_item_list_type;
                newitemmodel.i_item_pk = item.i_item_pk;
                newitemmodel.i_jfjz = item.i_jfjz;
                newitemmodel.i_ldpc = item.i_ldpc;
                newitemmodel.i_fkpc = item.i_fkpc;
                newitemmodel.i_operator_pk = item.i_operator_pk;
                newitemmodel.i_op_status = item.i_op_status;
                newitemmodel.i_pay_status = item.i_pay_status;
                newitemmodel.i_service_duration = item.i_service_duration;
                newitemmodel.i_kq_dstx = item.i_kq_dstx;
                newitemmodel.i_kq_yybb = item.i_kq_yybb;
                newitemmodel.i_dstx_time = item.i_dstx_time;
                newitemmodel.i_status = item.i_status;
                newitemmodel.i_ydc = item.i_ydc;
                newitemmodel.t_create_time = item.t_create_time;
                newitemmodel.t_dc_time = item.t_dc_time;
                newitemmodel.t_place_order_time = item.t_place_order_time;
                newitemmodel.t_tc_time = item.t_tc_time;
                newitemmodel.v_assistant_code = item.v_assistant_code;
                // The bill number and room name and number come from the target room, not from the
                // source item.
                newitemmodel.v_bills_no = zlroomInfo.v_dd_no;
                newitemmodel.v_danwei_name = item.v_danwei_name;
                // A fresh GUID gives each copied line its own dishes key, so copies never share
                // the source line's key.
                newitemmodel.v_dishes_key = Guid.NewGuid().ToString();
                newitemmodel.v_hand_no = item.v_hand_no;
                newitemmodel.v_item_name = item.v_item_name;
                newitemmodel.v_item_no = item.v_item_no;
                newitemmodel.v_item_type_name = item.v_item_type_name;
                newitemmodel.v_item_type_no = item.v_item_type_no;
                newitemmodel.v_mark = item.v_mark;
                newitemmodel.v_operator_name = item.v_operator_name;
                newitemmodel.v_pinyin_code = item.v_pinyin_code;
                newitemmodel.v_room_name = zlroomInfo.v_name;
                newitemmodel.v_room_no = zlroomInfo.v_no;
                newitemmodel.v_salesman_name = item.v_salesman_name;
                newitemmodel.v_salesman_no = item.v_salesman_no;
                newitemmodel.v_specs = item.v_specs;
                newitemmodel.v_zsyy = item.v_zsyy;
                newitemmodel.f_amount = item.f_amount;
                newitemmodel.f_price = item.f_price;
                newitemmodel.f_modify_price = item.f_price;
                // The total is recomputed as amount times base price; 2 at 30 gives 60. If either
                // value is null, the total is null.
                newitemmodel.f_total_money = newitemmodel.f_amount * newitemmodel.f_modify_price;
                newitemmodel.f_item_integral = 0;
                newitemmodel.f_member_price = 0;

                //处理会员折扣价
                if (memmodel != null)
                {
                    // SetMemberDiscount returns the line to save, and it replaces the copy before
                    // insertion.
                    newitemmodel = DiscountManager.Instance.SetMemberDiscount(memmodel, newitemmodel);
                }

                //处理分表
                BillsManager.Instance.AddPrestoreItem(newitemmodel);
            }
        }

        //单房分账
        private void BPFZ(List<bill_prestore_item> lists)
        {
            // Depends on LoadRoomInfo having filled listTableOrRoomModel; with no linked rooms,
            // nothing is written.
            if (listTableOrRoomModel != null && listTableOrRoomModel.Count > 0)
            {
                bill_order_data ddmodel = null;
                List<bill_prestore_item> listnewitems = null;
                foreach (var item in listTableOrRoomModel)
                {
                    // The current room is skipped by pk, so items are copied only into the other
                    // linked rooms.
                    if (item.pk == m_CurrentRoomModel.pk)
                    {
                        continue;
                    }

                    //处理账单
                    if (lists != null && lists.Count > 0)
                    {
                        // Items are inserted before the totals are read back, so the recomputed
                        // sum includes the new lines.
                        InsertBillItemMore(lists, item);
                    }

                    //修改账单总价
                    ddmodel = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                    if (ddmodel != null)
                    {
                        // Only lines with i_op_status 1 count toward the order total.
                        listnewitems = BillsManager.Instance.GetPrestoreItemsDDModel(ddmodel.v_no, false).Where(c => c.i_op_status == 1).ToList();
                        // Sum skips null totals. For example, counted lines of 60 and 40 give
                        // f_money 100.
                        ddmodel.f_money = listnewitems.Sum(c => c.f_total_money);
                        // The order is marked status 1 each time it is recomputed.
                        ddmodel.i_status = 1;
                        BillsManager.Instance.UpdateBillOrderData(ddmodel);
                        //处理房间表数据
                        item.f_sp_money = ddmodel.f_money;
                        // The room's order money is goods money plus room money plus service fee:
                        // 100 + 200 + 10 gives 310. A null part makes the whole sum null.
                        item.f_dd_money = (item.f_sp_money + item.f_room_money + item.f_fwf_money);
                        RoomInfoManager.Instance.UpdateRoomInfo(item);
                    }
                }
            }
        }
    }
}

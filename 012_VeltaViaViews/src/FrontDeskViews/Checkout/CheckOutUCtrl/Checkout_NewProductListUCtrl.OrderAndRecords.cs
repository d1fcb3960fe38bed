/*
 * Handles the checkout product list's order actions: deleting a selected consumption line, opening
 * the consumption window for the current room or hand, and filling the side panels for staff time
 * pay, equipment rental and time-rule charges. After a line is deleted or the consumption window
 * is opened, the handler sets m_runBuyGiftReduction, calls Loaded to rebuild SellProductInfoList
 * from CheckoutManager's current context, calls LoadShowSelect, and raises
 * delegateSelectCheckoutItem with "true". All of these methods read the same static
 * CheckoutManager state: m_DataRoomTable, m_DataHandInfo, m_roomInfoList and checkoutType. The
 * three panel loaders walk m_roomInfoList and look up records by each room's v_dd_no.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.CheckoutManager;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Modules.StaticVariables;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_NewProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl
    {
        private void BtnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            // A missing selection, or a selected row that is not a SellProductInfoModel with a
            // PrestoreItem, stops the deletion with an error before any data is touched.
            if (DataGrid.SelectedItem == null)
                MessageBoxHelper.ShowErrorMsg("请选择数据!");
            else
            {

                VallaNia.Models.Model.SellProductInfoModel model = DataGrid.SelectedItem as VallaNia.Models.Model.SellProductInfoModel;
                if (model == null || model.PrestoreItem == null)
                    MessageBoxHelper.ShowErrorMsg("请选择消费数据!");
                else
                {
                    // The refusal checks run in this fixed order, and only the first one that
                    // matches is shown. A line with i_op_status 0 is refused before its deletion,
                    // checkout or trade status is looked at.
                    if (model.PrestoreItem.i_op_status == 0)
                    {
                        MessageBoxHelper.ShowMsg("数据改变状态看，请刷新数据!");
                    }
                    else if (model.PrestoreItem.i_status == 1)
                    {
                        MessageBoxHelper.ShowMsg("数据已经逻辑删除，请刷新!");
                    }
                    else if (model.PrestoreItem.i_ydc == 2)
                    {
                        MessageBoxHelper.ShowMsg("已确认的预打厨数据，不能删除!");
                    }
                    else if (model.PrestoreItem.i_item_list_type == General.i_item_list_11)
                    {
                        MessageBoxHelper.ShowMsg("赠送麻将台费记录不能删除!");
                    }
                    else if (model.PrestoreItem.i_pay_status == 1)
                    {
                        MessageBoxHelper.ShowMsg("已经结账数据，不能删除!");
                    }
                    else if (!string.IsNullOrEmpty(model.PrestoreItem.v_trade_no))
                    {
                        MessageBoxHelper.ShowMsg("效方会员消费数据，不能删除!");
                    }
                    else
                    {
                        // Cancelling the confirmation returns before logging, saving or voiding
                        // anything.
                        if (!MessageBoxHelper.ShowConfirmMsg("确定删除商品【" + model.PrestoreItem.v_item_name + "】吗?"))
                            return;
                        // The empty catch lets deletion go on when building or writing the log
                        // entry throws, for example if PublicVariables.CurrentUser is null.
                        try
                        {

                            string logOprationContent = string.Format("员工：{0}({1}),通过结账界面删除商品({2}).", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.PrestoreItem.v_bills_no);
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.volunter, logOprationContent);
                        }
                        catch
                        {

                        }
                        // A line of list type "1" with pk of zero or less is first saved through
                        // AddPrestoreItem. Then every listed item with i_jd greater than zero gets
                        // the "(内)" prefix and is updated. The Contains check means an already
                        // prefixed name is not prefixed a second time.
                        if (model.PrestoreItem.pk <= 0 && model.PrestoreItem.i_item_list_type == "1")
                        {
                            GarviTro.BLL.BillsManagement.BillsManager.Instance.AddPrestoreItem(model.PrestoreItem);
                            var autoItems = SellProductInfoList.Where(x => x.PrestoreItem != null && x.PrestoreItem.i_jd > 0).Select(x => x.PrestoreItem).ToList();
                            if (autoItems != null && autoItems.Count > 0)
                            {
                                foreach (var temp in autoItems)
                                {
                                    if (!temp.v_item_name.Contains("(内)"))
                                        temp.v_item_name = "(内)" + temp.v_item_name;
                                    GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(temp);
                                }
                            }
                        }
                        // The stored row is read again by pk. A null result means the row no
                        // longer exists, so the method stops with a refresh message before any
                        // amount is voided.
                        GarviTro.bill_prestore_item itemModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(model.PrestoreItem.pk);
                        if (itemModel == null)
                        {
                            MessageBoxHelper.ShowErrorMsg("请刷新数据，信息已更变!");
                            return;
                        }
                        // For list type i_item_list_7, the device setting i_show_merge_overitem
                        // decides the scope. When it is "1", every matching item for the order's
                        // vDdNo is voided; any other value voids only the selected line.
                        if (model.PrestoreItem.i_item_list_type == VeltaVia.Modules.StaticVariables.General.i_item_list_7)
                        {
                            string roomOverTimeShow = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_merge_overitem);
                            if (roomOverTimeShow == "1")
                            {
                                List<GarviTro.bill_prestore_item> manyItems = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModelForOberTimeItem(model.vDdNo);
                                if (manyItems != null && manyItems.Count > 0)
                                {
                                    // Of the merged items, only those with i_status 0, a positive
                                    // pk, i_pay_status 0 and i_fopen_status 0 are voided. If this
                                    // filter leaves none, nothing is voided, yet the totals and
                                    // the list are still refreshed below.
                                    manyItems = manyItems.Where(x => x.i_status == 0 && x.pk > 0 && x.i_pay_status == 0 && x.i_fopen_status == 0).ToList();
                                    if (manyItems != null && manyItems.Count > 0)
                                    {
                                        foreach (GarviTro.bill_prestore_item item in manyItems)
                                        {
                                            // Each merged item is voided for its own full
                                            // f_amount, not for the selected line's amount.
                                            ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.tuiPrestoreItem(item.f_amount.Value, item, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The amount comes from the selected list row, but the row passed
                                // for voiding is the freshly read itemModel.
                                ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.tuiPrestoreItem(model.PrestoreItem.f_amount.Value, itemModel, null);
                            }
                        }
                        else
                        {
                            ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.tuiPrestoreItem(model.PrestoreItem.f_amount.Value, itemModel, null);
                        }
                        // Bill totals are recalculated for the hand context when it is set,
                        // otherwise for the room table. This checks hand first, the opposite order
                        // from btn_billOutput_Click and Loaded.
                        if (CheckoutManager.m_DataHandInfo != null)
                        {
                            ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.calculateHandBillMoeny(CheckoutManager.m_DataHandInfo);
                        }
                        else if (CheckoutManager.m_DataRoomTable != null)
                        {
                            ElmeVia.Modules.ItemsManager.ItemsComManager.Instance.calculateRoomBillMoeny(CheckoutManager.m_DataRoomTable);
                        }
                        // Setting the flag before Loaded and LoadShowSelect lets that refresh run
                        // the buy-gift reduction again on the rebuilt list. Listeners are then
                        // told through delegateSelectCheckoutItem.
                        m_runBuyGiftReduction = true;
                        Loaded();
                        LoadShowSelect();
                        if (delegateSelectCheckoutItem != null)
                            delegateSelectCheckoutItem("true");
                    }
                }
            }
        }
        private void btn_billOutput_Click(object sender, RoutedEventArgs e)
        {
            // With no room table and no hand context there is nothing to open, so the user is told
            // and the list is not refreshed.
            if (CheckoutManager.m_DataHandInfo == null && CheckoutManager.m_DataRoomTable == null)
            {
                MessageBoxHelper.ShowMsg("没有获取当前消费信息，无法进行赎出操作!");
                return;
            }
            else
            {
                // The containing window is passed as the owner of the consumption window.
                Window win = Window.GetWindow(this);
                // The room table is checked first, so when both contexts are set the window opens
                // for the room.
                if (CheckoutManager.m_DataRoomTable != null)
                {
                    VeltaVia.Modules.OperateShow.OperateShowManager.showRoomTableConsumptionWindow(null, CheckoutManager.m_DataRoomTable, null, ElmeVia.Modules.HandManagers.PatternType.Check, true, win);
                }
                else if (CheckoutManager.m_DataHandInfo != null)
                {
                    VeltaVia.Modules.OperateShow.OperateShowManager.showRoomTableConsumptionWindow(CheckoutManager.m_DataHandInfo, null, null, ElmeVia.Modules.HandManagers.PatternType.Check, true, win);
                }
                // After the consumption window call, the list is refreshed in the same order as
                // after a deletion, since items may have changed there.
                m_runBuyGiftReduction = true;
                Loaded();
                LoadShowSelect();
                if (delegateSelectCheckoutItem != null)
                    delegateSelectCheckoutItem("true");
            }
        }
        /// <summary>
        /// 初始化按钮信息
        /// </summary>
        private void Loaded()
        {
            // In the room context the whole m_roomInfoList is passed to CheckOutItem, so all rooms
            // in the list contribute items, not just m_DataRoomTable. If neither context is set,
            // CurrentCommodityList keeps whatever value it already had.
            if (CheckoutManager.m_DataRoomTable != null)
            {
                ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList = CheckoutManager.CheckOutItem(CheckoutManager.m_roomInfoList);
            }
            else if (CheckoutManager.m_DataHandInfo != null)
            {
                ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList = CheckoutManager.CheckOutItem(CheckoutManager.m_DataHandInfo);
            }
            // A null commodity list becomes an empty collection, so SellProductInfoList is never
            // left null by this method.
            if (ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList != null)
            {
                SellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList);
            }
            else
            {
                SellProductInfoList = new ObservableCollection<SellProductInfoModel>();
            }
            // Auto packages are loaded only after SellProductInfoList has been replaced, so they
            // work on the fresh list.
            loadAutoTaoCan();//加载自动套餐
        }
        /// <summary>
        /// 如果当前员工有服务计酬规则数据，则显示出种数据
        /// </summary>
        public void loadSprringInfo()
        {
            // The panel is hidden and the list cleared first, so the panel stays hidden unless
            // rows are added below. Rows are only built when checkoutType is not
            // CheckoutTypeNowPayment and the version is TzxPaymentOnline.
            StackPanelSparring.Visibility = Visibility.Collapsed;
            EmpTimeRuleModelList.Clear();
            if (CheckoutManager.checkoutType != CheckoutType.CheckoutTypeNowPayment)
            {
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.TzxPaymentOnline)
                {
                    // The staff list is loaded once and then searched for each rule. StaffModel is
                    // null when no staff row has a matching pk and i_op_status 0.
                    List<GarviTro.emp_staff_info> staffList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList();
                    EmpTimeRuleModel item = null;
                    foreach (GarviTro.base_room_Info roomInfo in CheckoutManager.m_roomInfoList)
                    {
                        List<GarviTro.bill_order_emp_time_rules> empTimeRules = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(roomInfo.v_dd_no);
                        if (empTimeRules != null && empTimeRules.Count > 0)
                        {
                            foreach (GarviTro.bill_order_emp_time_rules temp in empTimeRules)
                            {
                                // f_checkout_money is overwritten on the loaded record as the sum
                                // of f_fwf_money, f_room_money and f_tipping_money. Other holders
                                // of the same object see the new value.
                                temp.f_checkout_money = temp.f_fwf_money + temp.f_room_money + temp.f_tipping_money;
                                item = new EmpTimeRuleModel();
                                item.StaffModel = staffList.FirstOrDefault(x => x.pk == temp.i_emp_pk && x.i_op_status == 0);
                                item.EmpTimeModel = temp;
                                // i_jfsc is treated as seconds. For example, 5430 gives 5430/3600
                                // = 1 hour, and (5430 % 3600)/60 = 1830/60 = 30 minutes, shown as
                                // "1时30分".
                                int hours = temp.i_jfsc.Value / 3600;
                                int minutes = temp.i_jfsc.Value % 3600 / 60;
                                item.TimeRulesMinute = string.Format("{0}时{1}分", hours, minutes);
                                item.RoomModel = roomInfo;
                                EmpTimeRuleModelList.Add(item);
                            }
                        }
                    }
                    if (EmpTimeRuleModelList != null && EmpTimeRuleModelList.Count > 0)
                    {
                        StackPanelSparring.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        /// <summary>
        /// 加载设备租赁
        /// </summary>
        public void loeadEquipmentRental()
        {
            // The panel is hidden up front. EquipmentInfoList is cleared only when the checkout
            // type and version conditions hold, so in the other cases the list keeps its earlier
            // rows while hidden.
            EquipmentLease.Visibility = Visibility.Collapsed;
            if (CheckoutManager.checkoutType != CheckoutType.CheckoutTypeNowPayment)
            {
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.TzxPaymentOnline)
                {
                    EquipmentInfoList.Clear();
                    foreach (GarviTro.base_room_Info roomInfo in CheckoutManager.m_roomInfoList)
                    {
                        List<GarviTro.base_equipment_record> equiprecords = GarviTro.BLL.BaseDataManagement.EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(roomInfo.v_dd_no);
                        if (equiprecords != null && equiprecords.Count > 0)
                        {
                            EquipmentInfoModel equipment;
                            foreach (GarviTro.base_equipment_record equiprecord in equiprecords)
                            {
                                equipment = new EquipmentInfoModel();
                                equipment.RoomName = roomInfo.v_name;
                                equipment.EquipmentRecordModel = equiprecord;
                                equipment.Price = equiprecord.f_price.Value;
                                // Here i_jfsc is read as minutes, not seconds. For example, 90
                                // minutes gives a span whose Hours is 1 and Minutes is 30, shown
                                // as "1时30分".
                                TimeSpan ts = TimeSpan.FromMinutes(equiprecord.i_jfsc.Value);
                                equipment.EquipmentTime = string.Format("{0}时{1}分", ts.Hours, ts.Minutes);
                                EquipmentInfoList.Add(equipment);
                            }
                        }
                        // The money total is rewritten after each room over all rows collected so
                        // far, so the last room's pass shows the total for every room. With no
                        // rooms, the text is left unchanged.
                        TextBlockEquipmentMoney.Text = EquipmentInfoList.Sum(x => x.Price).ToString("F2");
                    }
                    if (EquipmentInfoList != null && EquipmentInfoList.Count > 0)
                    {
                        EquipmentLease.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        /// <summary>
        /// 获取时间规则消费
        /// </summary>
        public void loeadTimeRuleRecord()
        {
            // Each room yields one row per stored fee record, plus one extra row holding whatever
            // part of the room's totals those records do not cover.
            TimeRuleInfoModelList.Clear();
            TimeRuleInfoModel timeRule = null;
            foreach (GarviTro.base_room_Info roomInfo in CheckoutManager.m_roomInfoList)
            {

                List<GarviTro.bill_data_room_money> fjFees = GarviTro.BLL.BillsManagement.BillsManager.Instance.getAllfjfyModelList(roomInfo.v_dd_no);
                // The sums restart for every room, so each remainder row only subtracts that
                // room's own records.
                decimal fwgMoney = 0;
                decimal bjMoney = 0;
                if (fjFees != null && fjFees.Count > 0)
                {
                    foreach (GarviTro.bill_data_room_money fjFee in fjFees)
                    {
                        timeRule = new TimeRuleInfoModel();
                        timeRule.DataModel = fjFee;
                        // A record's total is its f_fwf_money plus its f_bj_money, and both values
                        // are also added to the room's running sums.
                        timeRule.TotalMoney = fjFee.f_fwf_money.Value + fjFee.f_bj_money.Value;
                        int hours = fjFee.i_jfsc / 3600;
                        int minutes = fjFee.i_jfsc % 3600 / 60;
                        fwgMoney += fjFee.f_fwf_money.Value;
                        bjMoney += fjFee.f_bj_money.Value;
                        timeRule.TimeRulesMinute = string.Format("{0}时{1}分", hours, minutes);
                        if (string.IsNullOrEmpty(fjFee.v_mark) || fjFee.v_mark.Contains("自动生成"))
                        {
                            timeRule.State = "自动生成";
                        }
                        else if (fjFee.v_mark.Contains("打折"))
                        {
                            timeRule.State = "打折";
                        }
                        else
                        {
                            timeRule.State = "调整";
                        }
                        timeRule.TimeOperation = "删除";
                        TimeRuleInfoModelList.Add(timeRule);
                    }
                }
                // The remainder row is built in memory from the room's own fields and is not read
                // from the store.
                timeRule = new TimeRuleInfoModel();
                timeRule.DataModel = new GarviTro.bill_data_room_money();
                timeRule.DataModel.v_dd_no = roomInfo.v_dd_no;
                timeRule.DataModel.v_czzl_name = roomInfo.v_name;
                timeRule.DataModel.v_jfgz_name = roomInfo.v_jfgz_name;
                timeRule.DataModel.t_kt_time = roomInfo.t_kaitai_time;
                timeRule.DataModel.t_create_time = DateTime.Now;
                // An i_ztjf of 0 gets the free-billing label; any other value gets the
                // duration-billing label.
                if (roomInfo.i_ztjf == 0)
                {
                    timeRule.State = "自由计费";
                }
                else
                {
                    timeRule.State = "时长计费";
                }
                timeRule.TimeOperation = "删除";
                // The remainder is the room total minus the records' sums. For example, room
                // f_fwf_money 50 and f_room_money 120, with records summing 20 and 80, give
                // f_fwf_money 30, f_bj_money 40 and TotalMoney 70.
                timeRule.TotalMoney = (roomInfo.f_fwf_money.Value - fwgMoney) + (roomInfo.f_room_money.Value - bjMoney);
                timeRule.DataModel.f_bj_money = roomInfo.f_room_money.Value - bjMoney;
                timeRule.DataModel.f_fwf_money = roomInfo.f_fwf_money.Value - fwgMoney;
                // The room's i_jfsc is split into hours and minutes as seconds, in the same way as
                // the staff time rules.
                int a = roomInfo.i_jfsc.Value;
                int hour1 = a / 3600;
                int minutes1 = a % 3600 / 60;
                timeRule.TimeRulesMinute = string.Format("{0}时{1}分", hour1, minutes1);
                TimeRuleInfoModelList.Add(timeRule);
            }
        }

        #region 会员卡号修改
        private void UCtrl_memberCard_OnPropertyChanged(object e, DependencyPropertyChangedEventArgs i)
        {
        }
        #endregion
        /// <summary>
        /// 读取会员卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnReadCard_Click(object sender, RoutedEventArgs e)
        {
            // Card reading is done entirely by ReadHandMsg.
            ReadHandMsg();
        }
    }
}

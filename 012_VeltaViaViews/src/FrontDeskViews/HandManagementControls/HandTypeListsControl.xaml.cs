/*
 * Lists the active prestore items of one hand record's order in a bound collection, shows running
 * counts and totals, and offers sign, checkout and coupon actions. getHandItemsInfo is the entry
 * point: it rebuilds SellProductInfoList and stores the hand in LocalHandModel. calTotalData then
 * refreshes the labels from that list. The button handlers act on whatever hand was last loaded.
 * Two device settings can mask prices and totals with "***".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Views.FrontDeskViews.RoomControls;

namespace VeltaVia.Views.FrontDeskViews.HandManagementControls {
  /// <summary>
  /// HandTypeListsControl.xaml 的交互逻辑
  /// </summary>
  public partial class HandTypeListsControl : UserControl, INotifyPropertyChanged {

    #region 字段属性

    //绑定列表数据源
    private ObservableCollection<PrestoreItemModel> _sellProductInfoList = new ObservableCollection<PrestoreItemModel>();
    public ObservableCollection<PrestoreItemModel> SellProductInfoList {
      get { return this._sellProductInfoList; }
      // Replacing the whole collection raises PropertyChanged so bindings follow the new instance;
      // Clear and Add on the existing instance notify through ObservableCollection itself.
      set { this._sellProductInfoList = value; this.OnPropretyChangeEvent("SellProductInfoList"); }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    private void OnPropretyChangeEvent(string e) {
      if (this.PropertyChanged != null) {
        this.PropertyChanged(this, new PropertyChangedEventArgs(e));
      }
    }

    #endregion

    #region 构造函数

    /// <summary>
    /// 构造
    /// </summary>
    public HandTypeListsControl() {
      this.InitializeComponent();
      // Binding to itself lets the XAML bind directly to SellProductInfoList.
      this.DataContext = this;
      this.InitControl();
    }

    #endregion

    #region 方法函数

    /// <summary>
    /// 初始化界面
    /// </summary>
    public void InitControl() {
      // The checkout grid is hidden in these two reception patterns; in any other pattern it keeps
      // its XAML visibility.
      if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern) {
        this.GridCheckout.Visibility = Visibility.Collapsed;
      }
      if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern) {
        this.GridCheckout.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Holds the hand last passed to getHandItemsInfo, or null when that hand was null or not in
    /// status 1. The sign, checkout and coupon handlers read it.
    /// </summary>
    private base_hand_info LocalHandModel = null;

    /// <summary>
    /// 获取手牌预存消费明细
    /// </summary>
    /// <param name="handModel"></param>
    public void getHandItemsInfo(base_hand_info handModel) {
      LocalHandModel = handModel;
      SellProductInfoList.Clear();
      // Only a hand with i_status 1 gets items listed; otherwise the list stays empty and
      // calTotalData resets the labels to 0 and "0.00".
      if (handModel == null || handModel.i_status != 1) {
        LocalHandModel = null;
        this.calTotalData();
        return;
      }

      List<emp_staff_info> empLists = EmployeeManager.Instance.GetEmployeeInfoModelsList();
      // Fetches the prestore items for the hand's order number and keeps only those with
      // i_op_status 1.
      var billPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(handModel.v_dd_no, false).Where(e => e.i_op_status == 1).ToList();
      PrestoreItemModel tempPrestoreItemM = null;
      emp_staff_info tempEmpInfo = null;
      foreach (var item in billPrestoreItems) {
        tempPrestoreItemM = new PrestoreItemModel();
        tempPrestoreItemM.BillPrestoreItem = item;

        // Items with classify 0 are matched to a staff member by prestore key to show remaining
        // service time; every other item gets an empty time text.
        if (item.i_item_classify == 0) {
          tempEmpInfo = null;
          if (empLists != null && empLists.Count > 0) { tempEmpInfo = empLists.FirstOrDefault(e => e.v_prestore_item_key == item.v_dishes_key); }
          if (tempEmpInfo == null) {
            tempPrestoreItemM.ItemTime = "空闲";
          } else {
            // Example: alone time 14:00 and 90 service minutes give an end of 15:30; at 15:00 the
            // difference comes from execDateDiff, and at 15:45 it shows "空闲". Without an alone
            // time the end is now plus the service minutes.
            DateTime tempEmpEndTime = DateTime.Now;
            if (tempEmpInfo.t_alone_time.HasValue) { tempEmpEndTime = tempEmpInfo.t_alone_time.Value; }
            tempEmpEndTime = tempEmpEndTime.AddMinutes(tempEmpInfo.i_service_time.Value);
            string empStatus = "空闲";
            if (tempEmpEndTime >= DateTime.Now) {
              empStatus = RoomBillListUCtrl.execDateDiff(tempEmpEndTime, DateTime.Now);
            } else {
              empStatus = "空闲";
            }
            tempPrestoreItemM.ItemTime = empStatus;
          }
        } else {
          tempPrestoreItemM.ItemTime = string.Empty;
        }
        tempPrestoreItemM.ItemModifyPriceStr = item.f_price.Value.ToString("0.00");
        tempPrestoreItemM.ItemTotalPriceStr = item.f_total_money.Value.ToString("0.00");

        // This setting is read for each item; the value "1" masks both price texts but leaves the
        // raw item values, which the totals use.
        var hideMoneyValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_list_money);
        if (hideMoneyValue == "1") {
          tempPrestoreItemM.ItemModifyPriceStr = "***";
          tempPrestoreItemM.ItemTotalPriceStr = "***";
        }
        tempPrestoreItemM.CommissionStaffNameStr = "已操作";
        // The six number fields are joined with no separator.
        tempPrestoreItemM.ItemWaiterNo = item.v_no_specify_guest_no + item.v_specify_guest_no + item.v_overtime_no + item.v_call_clock_no + item.v_select_clock_no + item.v_addbell_clock_no;
        tempPrestoreItemM.CommissionStaffName = item.v_salesman_name;

        // Classify 1 replaces the default "已操作" label.
        if (item.i_item_classify == 1) { tempPrestoreItemM.CommissionStaffNameStr = "健康明细";}

        this.SellProductInfoList.Add(tempPrestoreItemM);
      }

      this.calTotalData();
    }

    public void calTotalData() {
      if (this.SellProductInfoList == null || this.SellProductInfoList.Count == 0) {
        this.labelCount.Content = 0;
        this.labTotalMoney.Content = "0.00";
      } else {
        // The count sums f_amount over items whose i_status is not 1.
        this.labelCount.Content = this.SellProductInfoList.Where(e=>e.BillPrestoreItem.i_status!=1).Sum(e => e.BillPrestoreItem.f_amount);
        var hideMoneyValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_consum_Infor);
        if (hideMoneyValue == "1") {
          this.labTotalMoney.Content = "***";
        } else {
          // The money total also requires i_pay_status 0, so paid items count toward the quantity
          // but not toward the money.
          this.labTotalMoney.Content = this.SellProductInfoList.Where(e =>( e.BillPrestoreItem.i_status != 1) &&(e.BillPrestoreItem.i_pay_status==0)).Sum(e=>e.BillPrestoreItem.f_total_money);
        }
      }
    }

    #endregion

    #region UI事件

    /// <summary>
    /// 客户签单
    /// </summary>
    private void ZenrarenButtonExConsumption_Click(object sender, RoutedEventArgs e) {
      try {
        // The logged sign amount filters only on i_status, so it can differ from the label total.
        // Any logging exception is swallowed, so the booking still runs.
        var sumAmount = this.SellProductInfoList.Where(e0 => e0.BillPrestoreItem.i_status != 1).Sum(e0 => e0.BillPrestoreItem.f_total_money).Value.ToString("0.00");
        string str_message = string.Format(@"操作员：{0}(工号:{1})进行手牌消费签单操作，本次签单金额：{2}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, sumAmount);
        SystemLogger.InsertLoggerToSystem(@"订单结账", str_message);
      } catch {

      }
      OperateShowManager.HandConsumptionBooked(this.LocalHandModel);
      this.listBoxsGoods.Focus();
      this.labMoney_MouseDown(this, null);
    }

    /// <summary>
    /// 结账
    /// </summary>
    private void ZenrarenButtonExCheckOut_Click(object sender, RoutedEventArgs e) {
      // Passes LocalHandModel as it stands, including null when no valid hand is loaded.
      CheckoutManager.StripButtonCheckOutTable(this.LocalHandModel,false,true);
    }

    private void labMoney_MouseDown(object sender, MouseButtonEventArgs e) {
    }

    private void ZenrarenButtonExCoupon_Click(object sender, RoutedEventArgs e) {
      // The coupon check needs the hand's order number, so it does nothing when no hand is loaded.
      if (this.LocalHandModel == null) { return; }
      OperateShowManager.midwayShowVerifyCoupon(this.LocalHandModel.v_dd_no);
    }

    #endregion

  }
}

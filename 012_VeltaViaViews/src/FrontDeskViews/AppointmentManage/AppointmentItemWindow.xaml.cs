/*
 * Edits the product items attached to a reservation, with a product list control and a staff
 * commission control working side by side. Callers set m_sellProductInfos before the window loads.
 * On load, copies of those items go into ProductListUCtrl, totals are recalculated, and the two
 * controls are wired to each other through delegates. Search adds a single match directly, or
 * lists several matches in a popup for double-click selection. Confirm sets uflag before closing,
 * which lets the caller tell a confirmed close from any other close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Views.FrontDeskViews.FrontUserControl;
using FenteTia.Controls.TextBoxs;
using System.Collections.ObjectModel;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.AppointmentManage
{
    /// <summary>
    /// 预约项目设置
    /// </summary>
    public partial class AppointmentItemWindow : WindowBase
    {
        /// <summary>
        /// Stays false unless Confirm was pressed.
        /// </summary>
        public bool uflag = false;
        /// <summary>
        /// Must be assigned before the window loads, because Window_Loaded reads its Count.
        /// </summary>
        public ObservableCollection<SellProductInfoModel> m_sellProductInfos = null;
        public AppointmentItemWindow()
        {
            InitializeComponent();
        }

        //界面加载完成事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With no incoming items, the control keeps its own initial list and no totals are
            // recalculated.
            if (m_sellProductInfos.Count > 0)
            {
                ProductListUCtrl.SellProductInfoList = LoadSellProductInfoList();
                ProductListUCtrl.calTotalData();
            }

            // Two-way wiring: the staff control reports staff text to the product list, and the
            // product list calls back into the staff control.
            StaffCommissionUCtrl.SetStaffInfoStrDelegate = new StaffCommissionUCtrl.setStaffInfoStr(ProductListUCtrl.SetStaffInfoStr);
            ProductListUCtrl.setStaffInfoDelegate = new ProductListUCtrl.SetStaffInfoDelegate(StaffCommissionUCtrl.setStaffInfoDelegateMethod);
        }
        /// <summary>
        /// 文本查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbxSearchName_OnSearch(object sender, SearchEventArgs e)
        {
            // The input is not trimmed, and matching is by exact equality.
            string searchValue = this.tbxSearchName.Text;
            List<AllProductInfoModel> allproductInfo = CommodityManger.AllProductInfoList;
            // Name, number and barcode must match exactly; only the short code is compared with
            // the upper-cased input, so "abc" matches short code "ABC".
            List<AllProductInfoModel> searchAllproductInfo = allproductInfo.Where(x => x.Name == searchValue || x.No == searchValue || x.ShortCode == searchValue.ToUpper() || x.BarCodes == searchValue).ToList();
            // Where/ToList never returns null; no match leaves the text in place and does nothing.
            if (searchAllproductInfo == null || searchAllproductInfo.Count == 0)
            { return; }
            else if (searchAllproductInfo.Count == 1) //直接加上去
            {
                 // A single match is added at once, and the box is cleared for the next entry.
                 this.ProductListUCtrl.addDataRow(searchAllproductInfo[0]);
                this.tbxSearchName.Text = "";
            }
            else
            {
                // Several matches are shown in the popup, and dataGridGoodList_MouseDoubleClick
                // picks one.
                this.dataGridGoodList.ItemsSource = searchAllproductInfo;
                this.PopupMoreInfo.IsOpen = true;
            }
        }

        /// <summary>
        /// 删除产品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_ProductList_DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            var f_IsOk = ProductListUCtrl.DeleteSelectRow();
            // Nothing is logged when the control reports that no row was deleted.
            if (!f_IsOk)
                return;
            string strLog = string.Format("{0}({1})删除了一个预约项目", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("用户操作", strLog);
        }
        //清空项目
        private void Button_ProductList_ClearItem_Click(object sender, RoutedEventArgs e)
        {
            ProductListUCtrl.ClearRow();
            // The staff commission view is refreshed so it no longer reflects the cleared rows.
            StaffCommissionUCtrl.RefreshData();
            string strLog = string.Format("{0}({1})清空了所有预约项目", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("用户操作", strLog);
        }
        /// <summary>
        /// 单击确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            uflag = true;
            this.Close();
        }
        /// <summary>
        /// 选择产品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridGoodList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            AllProductInfoModel allProductInfoModel = this.dataGridGoodList.SelectedItem as AllProductInfoModel;
            // A double-click with no row selected does nothing, and the popup stays open.
            if (allProductInfoModel == null)
                return;
            this.ProductListUCtrl.addDataRow(allProductInfoModel);
            this.PopupMoreInfo.IsOpen = false;
            this.tbxSearchName.Text = "";
        }

        /// <summary>
        /// Creates a new SellProductInfoModel for each source item and assigns the listed
        /// properties one by one. The rows are new objects, but any reference-valued property, such
        /// as CommissionStaffList, still points at the same object as the source item.
        /// </summary>
        public ObservableCollection<SellProductInfoModel> LoadSellProductInfoList()
        {
            ObservableCollection<SellProductInfoModel> sellProductInfoList = new ObservableCollection<SellProductInfoModel>(); 
            SellProductInfoModel sellProductInfo = null;
            foreach (var item in m_sellProductInfos)
            {
                sellProductInfo = new SellProductInfoModel();
                sellProductInfo.AfterDiscountPrice = item.AfterDiscountPrice;
                sellProductInfo.AllProductInfos = item.AllProductInfos;
                sellProductInfo.CommissionStaffList = item.CommissionStaffList;
                sellProductInfo.Discount = item.Discount;
                sellProductInfo.Guid = item.Guid;
                sellProductInfo.Integral = item.Integral;
                sellProductInfo.IsChangePrice = item.IsChangePrice;
                sellProductInfo.IsDiscount = item.IsDiscount;
                sellProductInfo.Name = item.Name;
                sellProductInfo.Pk = item.Pk;
                sellProductInfo.Price = item.Price;
                sellProductInfo.Quantity = item.Quantity;
                sellProductInfo.SelectAllProductInfo = item.SelectAllProductInfo;
                sellProductInfo.StrCommissionStaff = item.StrCommissionStaff;
                sellProductInfo.StrType = item.StrType;
                sellProductInfo.Type = item.Type;
                sellProductInfoList.Add(sellProductInfo);
            }
            return sellProductInfoList;
        }
    }
}

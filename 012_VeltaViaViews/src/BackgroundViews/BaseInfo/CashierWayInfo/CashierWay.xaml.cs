/*
 * Shows cashier ways in a grid and lets the user add, edit, delete and refresh them. The window is
 * its own data context, so the grid and the busy indicator bind to CashierWayDataLists and
 * IsBusyVisibility, whose setters raise change notification through the base class. Window load,
 * closing the add or edit dialog, a successful delete and refresh all reload the list through
 * InitCashierWayInfo, which fetches from CashierWayManager, then filters and sorts. Delete checks
 * the selection and asks for confirmation, then re-reads the record and refuses it if it is
 * flagged or referenced by coupons. Otherwise it deletes locally, then through WebServiceManager,
 * and writes a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Loadings;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CashierWayInfo
{
    /// <summary>
    /// CashierWay.xaml 的交互逻辑
    /// </summary>
    public partial class CashierWay : WindowBase
    {

        #region #字段及依赖属性
        /// <summary>
        /// Starts Visible so the busy indicator shows until the first load finishes or fails.
        /// </summary>
        private Visibility mIsBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get
            {
                return this.mIsBusyVisibility;
            }
            set
            {
                this.mIsBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }

        private List<base_cashier_way> cashierWayDataLists;
        public List<base_cashier_way> CashierWayDataLists
        {
            get
            {
                return this.cashierWayDataLists;
            }
            set
            {
                this.cashierWayDataLists = value;
                base.OnPropertyChanged("CashierWayDataLists");
            }
        }
        #endregion
        #region #构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CashierWay()
        {
            this.InitializeComponent();
            // Binding the window to itself is what lets the XAML bindings find IsBusyVisibility
            // and CashierWayDataLists.
            this.DataContext = this;
            this.mIsBusyVisibility = Visibility.Visible;
        }
        #endregion

        #region #页面的相关事件
       

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.InitCashierWayInfo();
        }

        /// <summary>
        /// 初始化消费方式数据
        /// </summary>
        private void InitCashierWayInfo()
        {
            try
            {
                this.CashierWayDataLists = CashierWayManager.Instance.GetCashierWayModelList();
                // Entries whose v_no is "JCZF" are dropped and the rest are ordered by ascending
                // i_sort_number, so sort numbers 3, 1, 2 display as 1, 2, 3. Assigning through the
                // property again raises the notification so the grid rebinds. A null list from the
                // manager would throw here and be handled by the catch.
                this.CashierWayDataLists=this.CashierWayDataLists.Where(e => e.v_no != "JCZF").OrderBy(e=>e.i_sort_number).ToList();
               
                this.IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception exp)
            {
                // The indicator is hidden on failure too, so the window does not stay busy after
                // an error.
                this.IsBusyVisibility = Visibility.Collapsed;
                // Uses the inner exception's message when there is one, otherwise the exception's
                // own.
                string emsg = exp.InnerException == null ? exp.Message : exp.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化消费类型管理信息出错：" + emsg, exp);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            EditCashierWay addCashier = new EditCashierWay();
            addCashier.Owner = this;
            // ShowDialog blocks until the dialog closes, so the reload runs afterwards whether or
            // not anything was saved.
            addCashier.ShowDialog();
            this.InitCashierWayInfo();
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            base_cashier_way cashierModel = tzxDataGrid.SelectedItem as base_cashier_way;
            if (cashierModel == null)
            {
                MessageBoxHelper.ShowErrorTip("请选择要修改的消费方式！", "系统提示");
                return;
            }
            EditCashierWay editCashierWay = new EditCashierWay();
            // The selected row is handed to the dialog through m_cashierModel; btnAdd_Click opens
            // the same dialog without setting it.
            editCashierWay.m_cashierModel = cashierModel;
            editCashierWay.Owner = this;
            editCashierWay.ShowDialog();
            this.InitCashierWayInfo();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            base_cashier_way cashierModel = tzxDataGrid.SelectedItem as base_cashier_way;
            if (cashierModel == null)
            {
                MessageBoxHelper.ShowErrorTip("请选择要删除的消费方式！", "系统提示");
                return;
            }
            bool bresult = MessageBoxHelper.ShowQuestionTip("确定是否要删除选择的消费方式？", "系统提示");
            if (bresult)
            {
                // The record is re-read by pk rather than taken from the grid's copy, so the
                // checks below see the stored state.
                var deleteModel = CashierWayManager.Instance.GetCashierWayModel(cashierModel.pk);
                if (deleteModel != null)
                {
                    // Records whose i_delete equals 1 are refused.
                    if (deleteModel.i_delete == 1)
                    {
                        MessageBoxHelper.ShowErrorTip("该消费方式为系统默认不允许删除！", "系统提示");
                        return;
                    }
                    else
                    {
                        // Any member discount coupon linked to this pk blocks deletion; a null or
                        // empty list lets it proceed.
                        var couponLists = MemberProfileManager.Instance.GetMemDiscountCouponList(deleteModel.pk);
                        if (couponLists != null && couponLists.Count > 0)
                        {
                            MessageBoxHelper.ShowErrorTip("该消费方式已被使用不允许删除！建议删除时先去会员优惠券配置的上删除，再回来删除！", "系统提示");
                            return;
                        }
                        bresult = CashierWayManager.Instance.DeleteCashierWay(deleteModel.pk);
                        if (bresult)
                        {
                            // The remote delete is keyed by v_no and runs only after the local
                            // delete succeeds.
                            WebServiceManager.Instance.DeleteCashierWay(deleteModel.v_no);
                            MessageBoxHelper.ShowErrorTip("消费方式删除成功！", "系统提示");
                            // The log text takes the name and number from the current user, and
                            // the payment way name and number from the grid's selected item.
                            var sMsg = string.Format("{0}:对{1}消费方式进行了删除操作,删除的消费方式信息为：（消费方式名称：{2},消费方式编号：{3}）",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, cashierModel.v_payment_way, cashierModel.v_no);
                            SystemLogger.InsertLoggerToSystem("消费方式管理", sMsg, 0);
                            this.InitCashierWayInfo();
                        }
                        else
                        {
                            MessageBoxHelper.ShowErrorTip("消费方式删除失败", "系统提示");
                        }
                    }
                }
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.InitCashierWayInfo();
        }

        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based position: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(this.tzxDataGrid);
            // Hit-testing and climbing the visual tree from the clicked element means only
            // double-clicks on a data row open the editor. Headers and empty space find no
            // DataGridRow and do nothing.
            IInputElement element = this.tzxDataGrid.InputHitTest(p);
            DependencyObject doj = element as DependencyObject;
            bool isDataGridRow = false;
            while (doj != null)
            {
                if (doj is DataGridRow)
                {
                    isDataGridRow = true;
                    break;
                }
                doj = VisualTreeHelper.GetParent(doj);
            }
            if (isDataGridRow)
            {
                // Passing nulls works because btnModify_Click ignores its arguments and edits the
                // grid's SelectedItem.
                this.btnModify_Click(null, null);//此处进行双击编辑
            }
        }
        #endregion
    }
}

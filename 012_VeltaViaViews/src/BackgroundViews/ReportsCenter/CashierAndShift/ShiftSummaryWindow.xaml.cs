/*
 * Shows a window that lists shift-handover summaries for a chosen date range, totals their order
 * counts and money columns, and lets the user export, print, or open the recharge records of one
 * shift. Loading, refresh, search, and Enter in a text box all go through SelectData, which
 * fetches the list on a worker thread and then updates the grid binding and the total labels on
 * the UI thread. IsBusyVisibility is raised before each fetch and lowered when it finishes or
 * fails. The preset combo box only moves the two date pickers; a query runs only when the user
 * then searches or refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using QuaviNex.Log;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// ShiftSummaryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftSummaryWindow
    {
        #region 字段
        /// <summary>
        /// IsBusyVisibility
        /// </summary>
        private Visibility _isBusyVisibility;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ShiftSummaryWindow()
        {
            // The list is created before InitializeComponent so bindings and the print check see
            // an empty list rather than null before the first query finishes.
            ShiftSummaryModelList=new List<ShiftSummaryModel>();
            this.InitializeComponent();
        }
        #endregion

        #region 属性
        /// <summary>
        /// IsBusyVisibility
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return _isBusyVisibility;
            }

            set
            {
                _isBusyVisibility = value;
                // Raising the change notification lets the busy indicator bound to this property
                // show or hide.
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //设置UI的可见性
            SetViewVisibility();

            //初始化时间
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            // The start time is passed with true and the end time with false, so the same helper
            // adjusts each bound differently before the first query uses them.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime,false);

            //查询
            SelectData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);

        }

        /// <summary>
        ///  导出=》另存为
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_OnClick(object sender, RoutedEventArgs e)
        {
            // The LoadingMask control is passed to the export helper along with the grid, so the
            // export works from the grid's current rows.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, LoadingMask);
            // The operation is logged under the current user's name after the export call returns,
            // with level 0.
            SystemLogger.InsertLoggerToSystem("财务管理->交班汇总", PublicVariables.CurrentUser.v_name + "交班汇总，导出数据", 0);
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            SelectData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// 日期按键单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            SelectData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// 回车查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers a query; other keys are ignored.
            if (e.Key == Key.Return)
            {
                SelectData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            }
        }

        /// <summary>
        /// 选择时间段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSelectTime_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the date-picker
            // fields are assigned, so the handler returns without changing anything in that case.
            if (dtpStartDate == null || dtpEndDate == null)
            {

                return;
            }

            // Each preset formats a date as yyyy-MM-dd and parses it back, which drops the time of
            // day and gives midnight. For example, index 1 gives midnight one day back as the
            // start and 23:59:59 of that same day as the end. An index outside 0 to 4 leaves both
            // pickers unchanged.
            switch (this.cmbSelectTime.SelectedIndex)
            {
                case 0: //今日
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1: //昨日
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case 2: //最近一月
                    // AddMonths clamps to the last valid day, so on the 31st, when the previous
                    // month has 30 days, the start falls on the 30th.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3: //最近半年
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4: //最近一年
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_OnClick(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing needs at least one fetched row; the check uses the list from the last
            // completed query, not what the pickers currently show.
            if (ShiftSummaryModelList==null|| ShiftSummaryModelList.Count==0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有数据", "提示");
                return;
            }
          
                string strHeaderText = "";
                var startDate = this.dtpStartDate.SelectedDateTime;
                var endDate = this.dtpEndDate.SelectedDateTime;
                // The header shows only the date part of each picker, so time-of-day bounds do not
                // appear on the printout.
                strHeaderText += @"开始日期：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
                strHeaderText += @" 结束日期：" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
               
                // The window title becomes the report title, and the grid is passed as the data
                // source.
                PrintReportManager.PrintDataTableForA4(this.dataGrid, title, strHeaderText,
                       "", false, true);
            
        }

        /// <summary>
        /// 交班汇总列表
        /// </summary>
        public List<ShiftSummaryModel> ShiftSummaryModelList { get; set; }

        /// <summary>
        /// 充值当班记录查看按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMemRecharge_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected, and the as cast also yields null for
            // any other item type, so the handler does nothing in either case.
            var rowItem = this.dataGrid.SelectedItem as ShiftSummaryModel;
            if (rowItem == null)
            {
                return;
            }
            // The recharge window opens only when the row's MemSCMoney is non-zero; an exact zero
            // shows a message instead.
            if (rowItem.MemSCMoney == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有充值记录", "提示");
                return;
            }
            // The shift model of the selected row is handed to the recharge window, and ShowDialog
            // blocks this window until it closes.
            var win = new ShiftMemRechageWindow();
            win.ShiftModel = rowItem.ShiftModel;
            win.ShowDialog();
        }
        #endregion

        #region 方法
        /// <summary>
        /// 设置UI的可见性
        /// </summary>
        private void SetViewVisibility()
        {
            // Only the WelvaVik version changes the layout. It hides the 减免附加金额 column and its
            // total, but the total is still computed in SelectData.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.None:
                    break;
                case SoftVersionType.CalviTia:
                    break;
                case SoftVersionType.WelvaVik:
                    this.labelJmFjTotalMoney.Visibility = Visibility.Collapsed;
                    this.lbJmFjTotalMoney.Visibility = Visibility.Collapsed;
                    this.JmFjMoney.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.Other:
                    break;
            }
        }

        /// <summary>
        /// 获取数据:线程中执行
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private void SelectData(DateTime startDate, DateTime endDate)
        {
            // The busy indicator is raised on the calling thread before the worker starts, so it
            // appears even when the fetch is quick.
            IsBusyVisibility = Visibility.Visible;

            Task.Factory.StartNew(() =>
            {
                try
                {
                    //获取数据
                    ShiftSummaryModelList = ShiftManager.Instance.GetShiftSummaryModelList(startDate, endDate);
                    //改变UI显示
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        this.OnPropertyChanged("ShiftSummaryModelList");

                        // When the result is null or empty, the total labels keep the values from
                        // the previous query; only the grid binding and the busy indicator change.
                        if (ShiftSummaryModelList != null && ShiftSummaryModelList.Count > 0)
                        {
                            // The number of summary rows is shown as the operation count; counts
                            // are printed as whole numbers and money sums with two decimals
                            // through F2.
                            this.lbOperationCount.Content = (ShiftSummaryModelList.Count()).ToString();
                            this.lbOrderCount.Content = (ShiftSummaryModelList.Sum(e => e.OrderCount)).ToString();
                            this.lbYSTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.YSMoney)).ToString("F2");
                            this.lbYHTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.YHMoney)).ToString("F2");
                            this.lbZKTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.ZKMoney)).ToString("F2");
                            this.lbMLTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.MLMoney)).ToString("F2");
                            this.lbFKTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.FKMoney)).ToString("F2");
                            this.lbJmFjTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.JmFjMoney)).ToString("F2");
                            this.lbMemCZTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.MemCZMoney)).ToString("F2");
                            this.lbMemSCTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.MemSCMoney)).ToString("F2");
                            this.lbMemZSTotalMoney.Content = (ShiftSummaryModelList.Sum(e => e.MemZSMoney)).ToString("F2");
                        }

                        //更新UI可见性
                        IsBusyVisibility = Visibility.Collapsed;
                    }));

                }
                catch (Exception ex)
                {
                    // The inner exception's message is preferred when there is one, because it is
                    // logged in place of the outer message.
                    string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "获取信息出错：" + message, ex);
                    // The try covers the fetch and the queuing of the UI update, not the queued
                    // update itself, which runs later on the UI thread. On a failed fetch, only
                    // the busy indicator is reset, and the grid and labels keep their previous
                    // contents.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
        }


        #endregion
    }
}

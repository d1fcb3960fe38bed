/*
 * A window that lists member sign-in records, lets the user narrow them by time range and text,
 * and prints or exports the result. On load it reads the whole record list once, adjusts the date
 * pickers and runs a first filter with no text. Search, Enter in the text box, and load all go
 * through one background filter that fills the displayed list, then updates the header labels and
 * hides the busy mask on the UI thread. Print and export work from the grid, so they reflect the
 * last filter that finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Template;
using BelleRa;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using System.Data;
using System.Windows.Markup;
using GarviTro.BLL.PointManagement;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberSignInReports.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSignInReports : WindowBase
    {
        #region (1)定义变量
        /// <summary>
        /// Starts as Visible, so the busy mask shows from the moment the window opens until the
        /// first filter finishes.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        /// <summary>
        /// Filtered records bound to the grid; print checks this list to decide whether there is
        /// anything to print.
        /// </summary>
        private List<mem_signin_record> _SignINModelList = new List<mem_signin_record>();
        /// <summary>
        /// Full record list read once in Loaded; every later search filters this copy and never
        /// reloads it.
        /// </summary>
        private List<mem_signin_record> _signInModelList = new List<mem_signin_record>();
        #endregion

        #region (2)构造
        public MemberSignInReports()
        {
            InitializeComponent();
        }
        #endregion
        #region (3)属性

        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility"); //<-- 调用 OnPropertyCh
            }
        }
        /// <summary>
        /// 会员签到记录，用于界面显示
        /// </summary>
        public List<mem_signin_record> SignINModelList
        {
            get { return _SignINModelList; }
            set
            {
                _SignINModelList = value;
                this.OnPropertyChanged("SignINModelList"); //<-- 调用 OnPropertyCh
            }
        }
        #endregion
        #region (4)事件相关method
        #region-窗口Load
        /// <summary>
        /// 窗口初始化方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winMemberSignInReports_Loaded(object sender, RoutedEventArgs e)
        {

            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            // The records are fetched once here, before the pickers are adjusted; nothing else in
            // the window refreshes this list.
            this._signInModelList = IntegralManager.Instance.GetSignInRecordModelList();
            // Both pickers are passed through GetMarketingTime, with true for the start and false
            // for the end, and the adjusted values become the first filter range.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            // An empty condition matches every record, so the first load shows all records inside
            // the adjusted range.
            this.InitVipMemberOperationLogHistoryModelListAsync(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, "");
        }
        #endregion
        #region-导出(btnExport_Click)
        /// <summary>
        /// 导出会员签到记录
        /// </summary>
        /// <param name="sender">object对象</param>
        /// <param name="e">RoutedEventArgs对象</param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //导出数据
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridSignIn, LoadingMask);
            // The log entry is written once the export call returns, naming the current user by
            // name and number; nothing here checks whether the export succeeded.
            string opreateDetails = string.Format("操作人员:{0}[{1}]导出会员签到表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("MemberSignIn", opreateDetails, 0);
        }
        #endregion
        #region-取消(btnCancle_Click)
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region-查询(BtnSearch_Click)
        /// <summary>
        /// 查询处理方法
        /// </summary>
        /// <param name="sender">object对象</param>
        /// <param name="e">RoutedEventArgs对象</param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The text is trimmed, so "  1001 " searches for "1001", and whitespace-only input
            // becomes empty and matches every record in range.
            this.InitVipMemberOperationLogHistoryModelListAsync(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.txtSearch.Text.Trim());
        }
        #endregion
        #region-txtSearch_KeyDown(控制txtSearch的键盘事件)
        /// <summary>
        /// 控制txtSearch的键盘事件,回车事件查询
        /// </summary>
        /// <param name="sender">object对象</param>
        /// <param name="e">KeyboardEventArgs对象</param>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search; other keys reach the text box as usual.
            if (e.Key == Key.Return)
            {
                //查询操作
                this.InitVipMemberOperationLogHistoryModelListAsync(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.txtSearch.Text.Trim());
            }
        }
        #endregion
        #region-print（打印）

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string businessName = this.Title;

            // The check uses the filtered list, so a search with no matches blocks printing even
            // though the full list still holds records.
            if (this._SignINModelList == null || this._SignINModelList.Count == 0)
            {
                MessageBoxHelper.ShowMessage(Constants.SearchBeforPrint, "MessageTitle_System", MessageType.Warning);
                return;
            }

            string conditionDescribe = "";
            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;

            // The header text reads the pickers at print time, so if the dates were edited after
            // the last search it can differ from the range the grid actually shows.
            conditionDescribe = "操作起始时间:" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            conditionDescribe += "  操作结束时间:" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");

            // The grid's current rows are printed, with the window title as the report name.
            PrintReportManager.PrintDataTableForA4(dataGridSignIn, businessName, conditionDescribe, "", false, true);
        }

        #endregion
        #region-InitVipMemberOperationLogHistoryModelListAsync(根据条件获取会员签到记录)

        /// <summary>
        /// 根据条件获取会员签到记录
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="conditional">会员卡号/会员编号/会员姓名</param>
        private void InitVipMemberOperationLogHistoryModelListAsync(DateTime startTime, DateTime endTime, string conditional)
        {

            // Set on the UI thread before the task starts, so the mask is up while filtering runs.
            this.IsBusyVisibility = Visibility.Visible;
            // Filtering runs off the UI thread; the filtered list is assigned there, and the
            // control updates are queued back to the dispatcher.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Both bounds are strict, so a record stamped exactly at the start or end time
                    // is left out. The filter runs over the list loaded once in Loaded, so a
                    // search never sees records added after the window opened. An empty condition
                    // matches every record, because Contains("") is true. Matching is
                    // case-sensitive, and a null card number, member number or name is treated
                    // as empty.
                    this.SignINModelList = this._signInModelList
                        .Where(p => p.t_create_time > startTime && p.t_create_time < endTime && ((p.v_card_no ?? "").Contains(conditional) || (p.v_hy_no ?? "").Contains(conditional) || (p.v_hy_name ?? "").Contains(conditional))).ToList();
                    // Labels are set inside the dispatcher callback because WPF controls may only
                    // be touched from the thread that owns them; Background priority lets pending
                    // input and rendering run first.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                    {
                        //表头统计
                        this.lbSignInCount.Content = SignINModelList.Count().ToString();
                        this.lbIntegralTotal.Content = SignINModelList.Sum(p => p.i_integral);
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    // If filtering throws, the error is logged and the loading mask is
                    // collapsed through the dispatcher.
                    string innerMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    // The inner exception's message is preferred when there is one, and the full
                    // exception is passed along for the log.
                    LogHelper.WriteErrorLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "根据条件获取会员消费记录：" + innerMsg, ex);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
        }
        #endregion
        #endregion
    }
}

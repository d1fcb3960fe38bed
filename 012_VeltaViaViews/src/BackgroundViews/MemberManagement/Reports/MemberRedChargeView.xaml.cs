/*
 * Shows member refund records for a time range, with totals. On load the window fetches the full
 * recharge record list once and sets the date pickers from the marketing-time helper, unless a
 * caller has supplied its own range. Every query then filters that in-memory list on a background
 * task and posts the count and the money totals back to the UI thread. The export and print
 * buttons work from the grid as it is shown; export also writes a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using FenteTia.Template;
using GarviTro;
using System.Threading.Tasks;
using System.Data;
using System.Linq;
using GarviTro.BLL.MemberManagement;
using System.IO.Compression;
using QuaviNex.Log;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using System.Data.OleDb;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberRedChargeView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberRedChargeView : WindowBase
    {


        /// <summary>
        /// Bound to the loading indicator; it is made Visible when a query starts and Collapsed
        /// once the UI totals are filled in.
        /// </summary>
        Visibility _IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }



        List<mem_recharge_record> _RechargeModelList = new List<mem_recharge_record>();
        public List<mem_recharge_record> RechargeModelList
        {
            get { return _RechargeModelList; }
            set { _RechargeModelList = value; OnPropertyChanged("RechargeModelList"); }
        }

        /// <summary>
        /// Full record set loaded once in WindowBase_Loaded; searches filter only this copy, so
        /// records added later appear only after the window is opened again.
        /// </summary>
        List<mem_recharge_record> list = new List<mem_recharge_record>();

        public MemberRedChargeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Caller-supplied range, used on load only when m_IsDateTime is set to true before the
        /// window loads.
        /// </summary>
        public DateTime startData = DateTime.Today;
        public DateTime endData = DateTime.Now;

        public bool m_IsDateTime = false;

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            list = MemberProfileManager.Instance.GetRechargeModelList();
            // The start picker is passed with true and the end picker with false, so the helper
            // returns the opening and closing bounds of the default range.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // A caller-supplied range replaces the computed one, but only after the helper calls
            // have run.
            if (this.m_IsDateTime)
            {
                dtpStartDate.SelectedDateTime = startData;
                dtpEndDate.SelectedDateTime = endData;
            }

            // An empty keyword matches every record, since Contains("") is true, so the first load
            // shows all refunds in the range.
            QueryFoodSaleReportEventHandler(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, "");

        }

        /// <summary>
        /// 后台查询会员退款单
        /// </summary>
        /// <param name="dtpStartDate"></param>
        /// <param name="dtpEndDate"></param>
        private void QueryFoodSaleReportEventHandler(DateTime dtpStartDate, DateTime dtpEndDate, string strVal)
        {
            IsBusyVisibility = Visibility.Visible;
            Task taskAll = Task.Factory.StartNew(() =>
            {


                try
                {
                    // The date bounds are exclusive on both ends, null text fields count as empty
                    // strings, and only records with operation type 8 are kept; the keyword may
                    // match the card number, v_hy_no or v_hy_name.
                    RechargeModelList = list.Where(x => x.t_pay_time > dtpStartDate && x.t_pay_time < dtpEndDate && ((x.v_card_no ?? "").Contains(strVal) || (x.v_hy_no ?? "").Contains(strVal) || (x.v_hy_name ?? "").Contains(strVal)) && x.i_operation_type == 8).ToList();


                    // Label updates must run on the UI thread, so they are queued to the
                    // dispatcher instead of being set from the task.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        lbOperationCount.Content = RechargeModelList.Count().ToString();
                        // Sum over nullable amounts skips nulls and returns 0 for an empty list,
                        // so Value always has a number and "F2" shows two decimals, e.g. 12.5
                        // becomes "12.50".
                        lbSCTotalMoney.Content = RechargeModelList.Sum(e => e.f_pay_money).Value.ToString("F2");
                        lbZSTotalMoney.Content = RechargeModelList.Sum(e => e.f_donate_money).Value.ToString("F2");
                        lbCZTotalMoney.Content = RechargeModelList.Sum(e => e.f_benci_money).Value.ToString("F2");
                        IsBusyVisibility = Visibility.Collapsed;
                    }));

                }
                catch (Exception er)
                {
                    // The inner exception's message is preferred when there is one, because it
                    // usually holds the real cause of the failure.
                    string exceptionMsg = er.InnerException == null ? er.Message : er.InnerException.Message;

                    LogHelper.WriteErrorLog(this.GetType(), "查询会员退款单数据发生异常:" + exceptionMsg, er);
                    return;
                }



            });
        }

        #region 导出Excel表格Excel

        private void ExportExcelFromMemChargeDateReports_Click(object sender, RoutedEventArgs e)
        {
            // The export works on the grid as it is displayed, so it reflects the last query's
            // filter.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);

            // The log text names the current user by name and number, and it is written after the
            // export call returns.
            string strCNTent = string.Format("操作员{0}({1})导出所有会员退款单流水", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            //记录日志
            SystemLogger.InsertLoggerToSystem("会员退款单统计", strCNTent, 0);
        }

        #endregion

        #region 查询按钮

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The search text is trimmed so that stray spaces do not stop a card number or name
            // from matching.
            QueryFoodSaleReportEventHandler(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                QueryFoodSaleReportEventHandler(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
            }
        }

        #endregion

        #region 取消按钮
        private void BtnCncelForm_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 打印按钮

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string strTitle = this.Title;
            // An empty or missing result list stops printing with a message instead of producing a
            // blank page.
            if (this.RechargeModelList == null || this.RechargeModelList.Count == 0)
            {
                MessageBoxHelper.Show("会员退款单统计列表不能为空,操作失败！", "提示");
                return;
            }
            string strMsg = "";
            DateTime dtStart = dtpStartDate.SelectedDateTime;
            DateTime dtEnd = dtpEndDate.SelectedDateTime;
            // The header gives the range as year-month-day with 24-hour time for both ends, joined
            // by a dash.
            strMsg = "统计时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH:mm:ss");
            strMsg += "-" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH:mm:ss");
            PrintReportManager.PrintDataTableForA4(dataGrid, strTitle, strMsg, "", false, true);
        }

        #endregion


    }
}

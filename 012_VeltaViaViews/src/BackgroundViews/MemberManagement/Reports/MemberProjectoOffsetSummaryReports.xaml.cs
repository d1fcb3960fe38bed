/*
 * Builds a member gift report for a date range: it loads gift-consumption detail records and their
 * recharge records, keeps the operation-type-1 rows, and filters them by type and by three
 * optional search texts. The search button, Enter in the text boxes and window load all pass the
 * current control values into GetMemData. The unfiltered rows stay in MemTimeDataForSearcheList,
 * and a filtered copy goes into MemTimeDataList, which also drives the total-minutes label and
 * printing. Export and print read the grid directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using QuaviNex.Log;
using FenteTia.MessageBoxs;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberProjectoOffsetSummaryReports.xaml 的交互逻辑
    /// </summary>
    public partial class MemberProjectoOffsetSummaryReports : WindowBase
    {
        // 1 忙碌状态信息
        private Visibility _IsBusyVisibility;

        public Visibility IsBusyVisibility
        {
            // Setting the value raises change notification, so any bound busy indicator updates
            // immediately.
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        // 2 用户数据源
        private List<DataGridMemberSummary> _memTimeDataList;

        /// <summary>
        /// Always replaced with a new list instead of edited in place, so the setter's change
        /// notification fires for each new result set.
        /// </summary>
        public List<DataGridMemberSummary> MemTimeDataList
        {
            get { return _memTimeDataList; }
            set { _memTimeDataList = value; OnPropertyChanged("MemTimeDataList"); }
        }

        /// <summary>
        /// Rebuilt from empty on every query and holds the rows before the type and text filters
        /// are applied.
        /// </summary>
        private List<DataGridMemberSummary> MemTimeDataForSearcheList = new List<DataGridMemberSummary>();

        /// <summary>
        /// 会员充值赠送统计报表
        /// </summary>
        public MemberProjectoOffsetSummaryReports()
        {
            // The backing list is created before InitializeComponent, so it is never null when the
            // window is first built.
            _memTimeDataList = new List<DataGridMemberSummary>();
            InitializeComponent();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            GetMemData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbType.SelectedIndex, txtSearch.Text, txtMemSearch.Text, txtSearchDdno.Text);
        }

        /// <summary>
        /// 键盘回车键查询
        /// </summary>
        private void TextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter runs the query; other keys do nothing here.
            if (e.Key == Key.Return)
            {
                GetMemData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbType.SelectedIndex, txtSearch.Text, txtMemSearch.Text, txtSearchDdno.Text);
            }
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtSearch.Focus();
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            // Both ends of the range pass through GetMarketingTime, with true for the start and
            // false for the end, so the default range is the current business day rather than a
            // calendar day.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // The order of these items matters, because GetMemData reads the selected index as 1,
            // 2 or 3 to choose the matching TypeName.
            cmbType.Items.Add("全部");
            cmbType.Items.Add("赠送计时");
            cmbType.Items.Add("赠送金额");
            cmbType.Items.Add("赠送酒水");
            cmbType.SelectedIndex = 0;

            // Runs an initial query, so the report shows data when it opens.
            GetMemData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbType.SelectedIndex, txtSearch.Text, txtMemSearch.Text, txtSearchDdno.Text);
        }

        /// <summary>
        /// 查询会员充值赠送情况
        /// </summary>
        private void GetMemData(DateTime dtpStartDate, DateTime dtpEndDate, int cmSearch, string txtType, string txtMemsearch, string ddno)
        {
            IsBusyVisibility = Visibility.Visible;
            // The task does nothing but queue the work on Application.Current.Dispatcher, so the
            // queries and filtering actually run on the UI thread at Background priority.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    //会员计时及会员基础信息
                    try
                    {
                        // Clearing first stops rows from an earlier query from building up.
                        MemTimeDataForSearcheList.Clear();

                        // 会员储值计时详细数据
                        List<mem_recharge_time_detail_record> mem_recharge_time_detail_modelList =
                            MemberProfileManager.Instance.GetModelListRechargeForTimeDetail(dtpStartDate, dtpEndDate);

                        List<mem_recharge_time_record> mem_recharge_time_modelList =
                            MemberProfileManager.Instance.GetTimeRechargeModelList(dtpStartDate, dtpEndDate);
                        // A null or empty recharge list becomes an empty list, so the lookup below
                        // never runs on null.
                        if (mem_recharge_time_modelList == null || mem_recharge_time_modelList.Count == 0)
                        {
                            mem_recharge_time_modelList = new List<mem_recharge_time_record>();
                        }
                        if (mem_recharge_time_detail_modelList != null && mem_recharge_time_detail_modelList.Count > 0)
                        {
                            foreach (var timeData in mem_recharge_time_detail_modelList)
                            {

                                // Only rows with i_operation_type 1 are reported, and all other
                                // operation types are dropped.
                                if (timeData.i_operation_type == 1)
                                {
                                    DataGridMemberSummary gc = new DataGridMemberSummary();
                                    gc.MemItemTimeModel = timeData;
                                    // The stored quantity is negated for display. For example, a
                                    // detail row with -30 shows as 30.
                                    gc.MemItemTimeModel.i_good_time = -timeData.i_good_time;
                                    if (timeData.i_type == 0)
                                    {
                                        gc.TypeName = "赠送计时";
                                    }
                                    else if (timeData.i_type == 2)
                                    {
                                        gc.TypeName = "赠送金额";
                                    }
                                    else if (timeData.i_type == 3)
                                    {
                                        gc.TypeName = "赠送酒水";
                                    }

                                    // Each detail row is joined to its recharge record through
                                    // i_correlate_pk. A row with no matching pk is skipped, so it
                                    // adds nothing to the list or the total.
                                    var model=mem_recharge_time_modelList.FirstOrDefault(p => p.pk == timeData.i_correlate_pk);
                                    if (model == null)
                                    {
                                        continue;
                                    }

                                    gc.Ddno = model.v_dd_no;

                                    // This overrides the TypeName set above and also covers type 1
                                    // ("正数金额") and unknown types (empty). Those rows appear only
                                    // under "全部", because the combo filters match types 0, 2 and 3
                                    // only.
                                    gc.TypeName =
                                     timeData.i_type == 0 ? "赠送计时" : timeData.i_type == 1 ? "正数金额" :
                                     timeData.i_type == 2 ? "赠送金额" : timeData.i_type == 3 ? "赠送酒水" : "";

                                    MemTimeDataForSearcheList.Add(gc);
                                }
                            }
                        }
                        IsBusyVisibility = Visibility.Visible;

                        MemTimeDataList.Clear();
                        // ToList makes a separate copy, so clearing MemTimeDataForSearcheList on
                        // the next query does not empty the bound list.
                        MemTimeDataList = MemTimeDataForSearcheList.ToList();

                        // Index 0 ("全部") has no branch, so it keeps every row.
                        if (cmSearch == 1)
                        {
                            MemTimeDataList = MemTimeDataList.Where(p => p.TypeName == "赠送计时").ToList();
                        }
                        else if (cmSearch == 2)
                        {
                            MemTimeDataList = MemTimeDataList.Where(p => p.TypeName == "赠送金额").ToList();
                        }
                        else if (cmSearch == 3)
                        {
                            MemTimeDataList = MemTimeDataList.Where(p => p.TypeName == "赠送酒水").ToList();
                        }
                        // An empty or null filter text means no filter. Matching uses
                        // string.Contains, which is case-sensitive. A null goods name or number
                        // is treated as empty and does not match.
                        if (!string.IsNullOrEmpty(txtType))
                        {
                            MemTimeDataList = MemTimeDataList.Where(p => (p.MemItemTimeModel.v_good_name ?? "").Contains(txtType) || (p.MemItemTimeModel.v_good_no ?? "").Contains(txtType)).ToList();
                        }

                        if (!string.IsNullOrEmpty(txtMemsearch))
                        {
                            MemTimeDataList = MemTimeDataList.Where(p => (p.MemItemTimeModel.v_card_no ?? "").Contains(txtMemsearch) || (p.MemItemTimeModel.v_hy_no ?? "").Contains(txtMemsearch) || (p.MemItemTimeModel.v_mem_name ?? "").Contains(txtMemsearch)).ToList();
                        }
                        // The order-number filter works on the Ddno copied from the matched
                        // recharge record, not on the detail row.
                        if (!string.IsNullOrEmpty(ddno))
                        {
                            MemTimeDataList = MemTimeDataList.Where(p => (p.Ddno ?? "").Contains(ddno)).ToList();
                        }

                        // The total and the busy indicator are set in a second queued call, after
                        // the list assignments above.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            // Sum over nullable values ignores nulls and returns 0 for an empty
                            // list, so .Value is not null here. For example, rows of 30 and 45
                            // give "75 分钟 ".
                            TextBlockTotalTimes.Text = MemTimeDataList.Sum(p => p.MemItemTimeModel.i_good_time).Value.ToString() + " 分钟 ";
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                    catch (Exception exc)
                    {
                        //获取非空值
                        string exceptionError = exc.InnerException == null ? exc.Message : exc.InnerException.Message;
                        //输出错误日志
                        LogHelper.WriteErrorLog(this.GetType(), "获取会员数据出错:" + exceptionError, exc);

                        // Any failure during load or filtering is logged with the inner exception
                        // message if there is one. The busy indicator is hidden and the earlier
                        // list is left in place.
                        IsBusyVisibility = Visibility.Collapsed;
                    }
                }));
            });
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the rows shown in the grid, so the current filters apply to the export.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid,LoadingMask);
            string msg =
            string.Format("操作员[姓名=\"{0}\", 编号=\"{1}\"]导出会员储值记录信息",
                    ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                    ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            // The operator's name and number are written to the system log after the export call
            // returns.
            ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员储值记录信息", msg);
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string sysName = this.Title;
            // Printing stops with a warning when the filtered list is null or empty.
            if (this.MemTimeDataList == null || this.MemTimeDataList.Count == 0)
            {
                ZenrarenMessageBox.ShowWarning("报表无数据,未打印", "提醒");
                return;
            }
            else
            {
                // The header shows only the date part of both pickers, so the business-day times
                // set on load do not appear.
                string where = "";
                where = "开始日期:" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日");
                where = where + "  截止日期:" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日");

                // Prints the grid as an A4 table with the window title as the report name.
                PrintReportManager.PrintDataTableForA4(this.dataGrid, sysName, where, "", false, true);
            }
        }

        /// <summary>
        /// 键盘回车键查询
        /// </summary>
        private void TextBoxDdno_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter-to-search behaviour for the order-number box.
            if (e.Key == Key.Return)
            {
                GetMemData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, cmbType.SelectedIndex, txtSearch.Text, txtMemSearch.Text, txtSearchDdno.Text);
            }
        }
    }
}

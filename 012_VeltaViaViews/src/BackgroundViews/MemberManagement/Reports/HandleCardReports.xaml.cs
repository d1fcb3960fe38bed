/*
 * Shows the members whose cards were created in a chosen time range, each with the payment kind
 * used to open the card, plus a count and a money total. When the window loads, all member records
 * and all card payment records are fetched once into cached lists. After that, the search button
 * and the Enter key only refilter those caches. DataLoad does the filtering and joining on a
 * background task and then posts the results to the UI dispatcher. There they replace the bound
 * collection and the labels. Export and print both work from the data grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using QuaviNex.Log;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// HandleCardReports.xaml 的交互逻辑
    /// </summary>
    public partial class HandleCardReports : FenteTia.Template.WindowBase
    {
        #region 属性字段
        /// <summary>
        /// 忙绿属性
        /// </summary>
        Visibility _isBusyVisibility;
        /// <summary>
        /// 会员基础信息列表
        /// </summary>
        private List<mem_data> _memModelList;
        /// <summary>
        /// 会员办卡收款流水记录
        /// </summary>
        private ObservableCollection<MemHandleCardPayRecord> _memHandleCardPayList;
        /// <summary>
        /// 查询用的全部会员基础信息
        /// </summary>
        private List<mem_data> memModelListQuery;
        /// <summary>
        /// 会员办卡收款记录
        /// </summary>
        private List<mem_handlecard_pay_record> memHandleCardPayRecordList;
        #endregion

        #region 公共属性
        /// <summary>
        /// 忙绿属性
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 会员基础信息列表
        /// </summary>
        public List<mem_data> MemModelList
        {
            get { return _memModelList; }
            set
            {
                _memModelList = value;
                // DataLoad assigns this from its background task, so this change notification is
                // raised off the UI thread.
                OnPropertyChanged("MemModelList");
            }
        }
        /// <summary>
        /// 会员办卡收款流水记录
        /// </summary>
        public ObservableCollection<MemHandleCardPayRecord> MemHandleCardPayList
        {
            get { return _memHandleCardPayList; }
            set
            {
                _memHandleCardPayList = value;
                OnPropertyChanged("MemHandleCardPayList");
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandleCardReports()
        {
            // Empty collections give the bindings and the filter in DataLoad a non-null source
            // before the Loaded handler fills the caches.
            _memModelList = new List<mem_data>();
            _memHandleCardPayList = new ObservableCollection<MemHandleCardPayRecord>();
            memModelListQuery = new List<mem_data>();
            memHandleCardPayRecordList = new List<mem_handlecard_pay_record>();
            InitializeComponent();
        }
        #endregion

        #region 事件处理

        /// <summary>
        /// 加载事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void winHandleCardReports_Loaded(object sender, RoutedEventArgs e)
        {
            // By default the range runs from midnight today to the current moment, before the
            // marketing-time adjustment below.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            // These two caches are filled only here. Every later search filters them in memory, so
            // they are not refetched while the window stays open.
            memModelListQuery = MemberProfileManager.Instance.getAllZLList();
            memHandleCardPayRecordList = MemberProfileManager.Instance.GetDESCardPayRecordModelList();

            // Both pickers are passed through GetMarketingTime, with true for the start and false
            // for the end. The first query uses these adjusted values.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            DataLoad(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, "");
        }

        /// <summary>
        /// 获取页面小票打印数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataLoad(DateTime start, DateTime end, string key)
        {
            // The busy overlay is shown before the task starts. Every path inside the task,
            // whether success or exception, collapses it again on the dispatcher.
            IsBusyVisibility = Visibility.Visible;

            // The filtering runs on a thread-pool task so the window stays responsive. The lambda
            // captures start, end and key as they were passed in.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // Both range bounds are exclusive, so a card created at exactly the start or
                    // end time is left out. An empty key matches every row, because Contains("")
                    // is true. A null card number, member number or name is treated as empty
                    // text.
                    MemModelList = memModelListQuery.Where(m => m.t_create_time > start && m.t_create_time < end &&
                        ((m.v_card_no ?? "").Contains(key) || (m.v_no ?? "").Contains(key) || (m.v_name ?? "").Contains(key))).ToList();

                    List<MemHandleCardPayRecord> list = new List<MemHandleCardPayRecord>();
                    foreach (var mem in MemModelList)
                    {
                        // When several payment records share a card number, only the first in list
                        // order supplies the pay kind. For example, records [A001 paid by card,
                        // A001 paid in cash] give member A001 "paid by card".
                        var cardPayRecordModel = memHandleCardPayRecordList.FirstOrDefault(m => m.v_card_no == mem.v_card_no);
                        MemHandleCardPayRecord model = new MemHandleCardPayRecord
                        {
                            t_create_time = mem.t_create_time,
                            v_card_no = mem.v_card_no,
                            f_card_pay_money = mem.f_card_pay_money == null ? 0 : mem.f_card_pay_money.Value,
                            v_hy_lx_name = mem.v_hy_lx_name,
                            v_name = mem.v_name,
                            v_no = mem.v_no,
                            v_operator_name = mem.v_operator_name,
                            v_remark = mem.v_remark
                        };
                        if (cardPayRecordModel != null)
                        {
                            model.v_card_pay_kind = cardPayRecordModel.v_pay_kind_name;
                        }
                        else
                        {
                            // Members with no matching payment record get a fixed fallback label
                            // in place of a pay kind name.
                            model.v_card_pay_kind = "现金会员";
                        }
                        list.Add(model);
                    }

                    if (list != null)
                    {
                        // Labels and the bound collection must be touched on the UI thread, so
                        // these updates are queued to the dispatcher at Background priority.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                        {
                            this.lbCardCount.Content = list.Count.ToString();
                            // The "0" format prints the total as a whole number, so 150.5 plus
                            // 99.4 (249.9) is shown as 250.
                            this.lbTotalMoney.Content = list.Sum(q => q.f_card_pay_money).ToString("0");
                            // A new collection is assigned rather than the old one being changed,
                            // so the property notification makes the grid rebind to the new rows.
                            this.MemHandleCardPayList = new ObservableCollection<MemHandleCardPayRecord>(list);
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            this.lbCardCount.Content = "0";
                            this.lbTotalMoney.Content = "0";
                            this.MemHandleCardPayList = new ObservableCollection<MemHandleCardPayRecord>();
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during filtering resets the count, total and grid to empty. A
                    // failed search therefore never leaves earlier results on screen.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        this.lbCardCount.Content = "0";
                        this.lbTotalMoney.Content = "0";
                        this.MemHandleCardPayList = new ObservableCollection<MemHandleCardPayRecord>();
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                    // When an inner exception exists, its message is the one logged. The full
                    // exception is still passed to the log as well.
                    string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "统计会员卡存储数额流水时发生错误" + message, ex);
                }
            });
        }

        /// <summary>
        /// 保存为EXCEL事件处理程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The grid is exported through the shared helper, with LoadingMask passed to it. An
            // operation log entry naming the current user's name and number is written once the
            // export call returns.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            string opratorName = string.Format("导出操作：{0}-{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("操作日志", opratorName, 0);
        }

        /// <summary>
        /// 打印事件处理程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            var title = this.Title;
            // The check is against the filtered member list behind the grid. An empty search
            // result shows a notice and prints nothing.
            if (MemModelList == null || MemModelList.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("目前还没有数据~", "提 示");
            }
            else
            {
                var timeString = "";
                // The print header is built from the pickers' current values, to the minute, in
                // Chinese date format.
                timeString = "开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH时mm分");
                timeString = timeString + "    " + "结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH时mm分");
                // The data grid is printed on A4 with the window title and the time-range header.
                PrintReportManager.PrintDataTableForA4(dataGrid, title, timeString, "", false, true);
            }
        }

        /// <summary>
        /// 取消事件处理程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 按日期查询记录事件处理程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The search text is trimmed, and an empty box matches every member in the range.
            DataLoad(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
        }

        /// <summary>
        /// Enter键按下事件处理程序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key triggers the search here, with the same arguments the search
            // button uses.
            if (e.Key == Key.Enter)
            {
                DataLoad(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
            }
        }
        #endregion
    }
}

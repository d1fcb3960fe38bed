/*
 * Builds a WPF window that reports member consumption over a date range, on one of two tabs:
 * per-bill member consumption with payment breakdowns (tab 0) or consumption-record detail (tab
 * 1). On load, InitMemType fills the member-type drop-down, Window_Loaded picks the date range and
 * calls GetDataByDate, and the search button and Enter key call it again with the picker dates and
 * the trimmed search text. GetDataByDate shows the busy mask, builds results on a background task,
 * then uses the dispatcher to push totals, the bound list and the hidden mask back to the UI
 * thread. Export and print act on the grid of whichever tab is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Controls.DataGrids;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberDetailReports.xaml 的交互逻辑
    /// 会员明细报表
    /// </summary>
    public partial class MemberDetailReports : FenteTia.Template.WindowBase, IComponentConnector
    {
        #region 私有字段
        /// <summary>
        /// Starts as Visible, so the mask covers the window until the first query's dispatcher
        /// callback or its catch block collapses it.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;//窗体遮罩
        /// <summary>
        /// Bound to the tab-0 grid; GetDataByDate clears it at once and later replaces it with a
        /// freshly built collection.
        /// </summary>
        private ObservableCollection<MemConsumptionBase> _consumptionBaseLists = new ObservableCollection<MemConsumptionBase>();//消费记录 会员消费记录明细集合
        /// <summary>
        /// Filled on the UI thread by GetDataByDate and then read inside the tab-0 background task,
        /// which filters and updates its items.
        /// </summary>
        private List<mem_consumption> list_mem_consumption = new List<mem_consumption>();//会员消费模型集合
        private List<MemberConsumptionModel> _consumptionItemModelList = new List<MemberConsumptionModel>();//消费明细 会员消费记录
        /// <summary>
        /// Holds the drop-down choice; an entry with pk 0 means no member-type filter in
        /// GetDataByDate.
        /// </summary>
        private mem_type _selectedmemType = new mem_type();//当前选中的model
        private List<mem_type> _memTypeLists = new List<mem_type>();//会员类型集合
        #endregion

        #region 公共字段
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        public ObservableCollection<MemConsumptionBase> ConsumptionModelList
        {
            get { return _consumptionBaseLists; }
            set
            {
                _consumptionBaseLists = value;
                OnPropertyChanged("ConsumptionModelList");
            }
        }
        public List<MemberConsumptionModel> ConsumptionItemModelList
        {
            get { return _consumptionItemModelList; }
            set
            {
                _consumptionItemModelList = value;
                OnPropertyChanged("ConsumptionItemModelList");
            }
        }

        //下拉列表框
        /// <summary>
        /// 选中的会员类型
        /// </summary>
        public mem_type SelectedMemberType
        {
            get { return _selectedmemType; }
            set
            {
                _selectedmemType = value;
                OnPropertyChanged("SelectedMemberType");
            }
        }

        /// <summary>
        ///  会员类型集合
        /// </summary>
        public List<mem_type> MemberTypes
        {
            get { return _memTypeLists; }
            set
            {
                _memTypeLists = value;
                OnPropertyChanged("MemberTypes");
            }
        }


        #region 查询页面日期

        /// <summary>
        /// The four fields in this region are read only in Window_Loaded, so they take effect only
        /// if assigned before the window loads.
        /// </summary>
        public DateTime startData = DateTime.Today;      //开始时间
        public DateTime endData = DateTime.Now;          //结束时间
        /// <summary>
        /// When true, Window_Loaded replaces the pickers' dates with startData and endData.
        /// </summary>
        public bool m_IsDateTime = false;     //判断是否带时间参数（客房监控）
        /// <summary>
        /// When null or empty, the first query runs with an empty search string, which matches
        /// every row on tab 0.
        /// </summary>
        public string memNo = null;           //会员卡号

        #endregion

        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public MemberDetailReports()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 加载会员类型
        /// </summary>
        private void InitMemType()
        {
            var memTypeModels = MemberProfileManager.Instance.GetAllLxModelList();

            // Synthetic "all" entry: pk 0 keeps the filter off, because GetDataByDate filters only
            // when pk > 0.
            var model = new mem_type()
            {
                pk = 0,
                v_name = PublicVariables.StrAll,
                v_no = PublicVariables.ZEROInt.ToString()
            };

            // A null or empty result still yields a one-item list, so the drop-down always has the
            // "all" entry.
            if (null == memTypeModels || memTypeModels.Count == 0)
            {
                memTypeModels = new List<mem_type>();
                memTypeModels.Add(model);
            }
            else
            {
                // Placed first so that FirstOrDefault below selects it as the default.
                memTypeModels.Insert(0, model);
            }

            SelectedMemberType = memTypeModels.FirstOrDefault();
            MemberTypes = memTypeModels;

        }


        /// <summary>
        /// 加载窗体
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Default range is midnight today to the current moment before the marketing-day
            // adjustment below.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;


            InitMemType();//初始化会员类型下拉列表                                    

            //加入营销日概念

            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            // GetMarketingTime is called with true for the start and false for the end, and each
            // picker takes the value it returns.
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // An explicit range passed in through startData and endData overrides the
            // marketing-day range.
            if (m_IsDateTime)
            {
                dtpStartDate.SelectedDateTime = startData;
                dtpEndDate.SelectedDateTime = endData;
            }

            DateTime _startDate = dtpStartDate.SelectedDateTime;
            DateTime _endDate = dtpEndDate.SelectedDateTime;
            // Both branches run the same query; a null memNo is turned into an empty string so the
            // search filters cannot meet a null.
            if (!String.IsNullOrEmpty(memNo))
            {
                GetDataByDate(_startDate, _endDate, memNo);
            }
            else
            {
                GetDataByDate(_startDate, _endDate, "");

            }
        }



        /// <summary>
        /// 按日期查询
        /// </summary>
        /// <param name="start_date"></param>
        /// <param name="end_date"></param>
        /// <param name="mem_no"></param>
        private void GetDataByDate(DateTime start_date, DateTime end_date, String mem_no)
        {
            // Shown on the UI thread before the task starts; every path that finishes a tab-0 or
            // tab-1 query collapses it again through the dispatcher.
            IsBusyVisibility = Visibility.Visible;
            // Read here on the UI thread so that the background task works with this reference
            // rather than reading the bound property itself.
            var selectedMemType = SelectedMemberType;

            // Runs synchronously on the UI thread, before the tab check, and replaces the shared
            // field on every call.
            list_mem_consumption = MemberProfileManager.Instance.GetMemberConsumptionModelList(start_date, end_date);
            if (tabControl.SelectedIndex == 0)
            {
                var consumptionBases = new ObservableCollection<MemConsumptionBase>();
                // The grid empties right away; the new rows appear only when the dispatcher
                // callback assigns consumptionBases.
                ConsumptionModelList.Clear();
                Task.Factory.StartNew(() =>
                {
                    LogHelper.WriteInfoLog(typeof(MemberDetailReports), "background start...\n------------------------------------------------");
                    try
                    {
                        // An empty mem_no matches every row, since Contains("") is true for any
                        // string; a null v_card_no, v_hy_no or v_hy_name is treated as empty.
                        var mem_consumptions = list_mem_consumption.Where(e => (e.v_card_no ?? "").Contains(mem_no) || (e.v_hy_no ?? "").Contains(mem_no) || (e.v_hy_name ?? "").Contains(mem_no)).ToList();
                        if (null != selectedMemType && selectedMemType.pk > 0)
                        {
                            if (null != mem_consumptions)
                            {
                                // Type filter matches the row's v_hy_lx_no against the selected
                                // type's v_no.
                                mem_consumptions = mem_consumptions.Where(e => e.v_hy_lx_no == selectedMemType.v_no).ToList();
                            }
                        }

                        foreach (var memConsumptionModel in mem_consumptions)
                        {
                            // Example: f_total_money 30 and f_last_total_money 70 give
                            // f_last_sc_money 100.
                            memConsumptionModel.f_last_sc_money = memConsumptionModel.f_total_money + memConsumptionModel.f_last_total_money;

                            // One extra query per row, over the same range and keyed by member
                            // number; large results cost one round trip per row.
                            var hyczModels = MemberProfileManager.Instance.getTimeHyczModelList(start_date, end_date, memConsumptionModel.v_hy_no);
                            if (null != hyczModels && hyczModels.Count > 0)
                            {
                                // Example: two recharge records of 50 and 20 give f_last_zs_money
                                // 70; no records give 0.
                                memConsumptionModel.f_last_zs_money = hyczModels.Sum(e => e.f_benci_money);
                            }
                            else
                            {
                                memConsumptionModel.f_last_zs_money = 0;
                            }

                        }


                        MemConsumptionBase base2 = null;
                        foreach (var mem in mem_consumptions)
                        {
                            base2 = new MemConsumptionBase();
                            base2.MemConsumptionModel = mem;
                            base2.PayTypeName = "";
                            // Payments are looked up per row by v_dd_no; with no payments
                            // PayTypeName stays an empty string.
                            var billPaymentModelList = BillsManager.Instance.GetBillPaymentModelList(mem.v_dd_no);
                            if (null != billPaymentModelList && billPaymentModelList.Count > 0)
                            {
                                foreach (var item in billPaymentModelList)
                                {
                                    // Each payment adds its cashier-way name,
                                    // PublicVariables.StrAcionCode, its realized amount and
                                    // PublicVariables.StrCommaCode.
                                    base2.PayTypeName = base2.PayTypeName + item.v_cashierway_name + PublicVariables.StrAcionCode +
                                                        item.f_realized_income_money + PublicVariables.StrCommaCode;
                                }
                                // Strips trailing commas from the joined text.
                                base2.PayTypeName = base2.PayTypeName.TrimEnd(',');
                            }

                            consumptionBases.Add(base2);
                        }
                        // Labels and bound properties may only be touched on the UI thread, so the
                        // results are posted to the dispatcher at Background priority.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                       {
                           lbOperationCount.Content = consumptionBases.Count().ToString();
                           // The "####0.##" format drops trailing zeros: 1234.50 shows as "1234.5"
                           // and 12.00 as "12".
                           lbZFTotalMoney.Content = consumptionBases.Sum(e => e.MemConsumptionModel.f_total_money).Value.ToString("####0.##");
                           lbXFIntegral.Content = consumptionBases.Sum(e => e.MemConsumptionModel.f_jifen).Value.ToString("####0.##");
                           // Assigning a new collection raises ConsumptionModelList's change
                           // notification, so the grid rebinds in one step.
                           ConsumptionModelList = consumptionBases;
                           IsBusyVisibility = Visibility.Collapsed;

                       });

                    }
                    catch (Exception exception)
                    {
                        // On failure only the mask is hidden; the labels keep their old values and
                        // the tab-0 grid stays cleared.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                        {
                            IsBusyVisibility = Visibility.Collapsed;
                        });
                        // The inner exception's message is preferred for the log text, and the
                        // full exception is passed along too.
                        string disPlayMsg = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(MemberDetailReports), "Query Reports Data error:" + disPlayMsg, exception);

                    }
                    // Written after both success and failure, since the catch does not rethrow.
                    LogHelper.WriteInfoLog(typeof(MemberDetailReports), "background end...\n------------------------------------------------");
                });
            }
            else if (tabControl.SelectedIndex == 1)
            {
                var consumptionItems = new List<MemberConsumptionModel>();
                Task.Factory.StartNew(() =>
                {
                    LogHelper.WriteInfoLog(typeof(MemberDetailReports), "background start...\n------------------------------------------------");
                    try
                    {
                        // Here the search text is handed to BillsManager rather than matched
                        // locally, and a null result becomes an empty list.
                        consumptionItems = BillsManager.Instance.GetMemberConsumptionRecord(start_date, end_date, mem_no) ?? new List<MemberConsumptionModel>();

                        if (null != selectedMemType && selectedMemType.pk > 0)
                        {
                            if (null != consumptionItems)
                            {
                                // Unlike tab 0, the type filter on this tab compares the type name
                                // (MemTypeName against v_name), not the number.
                                consumptionItems =
                                    consumptionItems.Where(e => e.MemTypeName == selectedMemType.v_name).ToList();
                            }
                        }
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                       {
                           // Only rows with a non-empty BillsNo are counted, while every sum below
                           // includes all rows.
                           lbCount.Content =
                               consumptionItems.Count(e => !string.IsNullOrEmpty(e.BillsNo)).ToString();
                           lbXFTotalMoney.Content = consumptionItems.Sum(e => Convert.ToDecimal(e.SKMoney)).ToString();
                           lbPXTotalMoney.Content =
                               consumptionItems.Where(e => e.SSMoney >= 0).Sum(e => Convert.ToDecimal(e.SSMoney)).ToString();
                           lbJSFTotalMoney.Content =
                               consumptionItems.Sum(e => e.TimeMoney).ToString();
                           lbFWFTotalMoney.Content =
                               consumptionItems.Sum(e => e.FWMoney).ToString();
                           lbPLTotalMoney.Content =
                               consumptionItems.Sum(e => e.PLMoney).ToString();

                           // The list is replaced rather than changed in place, since List does
                           // not notify the grid; the setter's notification does.
                           ConsumptionItemModelList = consumptionItems;
                           IsBusyVisibility = Visibility.Collapsed;
                       });

                    }
                    catch (Exception exception)
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                        {
                            IsBusyVisibility = Visibility.Collapsed;
                        });
                        string disPlayMsg = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(MemberDetailReports), "Query Reports Data error:" + disPlayMsg, exception);
                    }
                    LogHelper.WriteInfoLog(typeof(MemberDetailReports), "background end...\n------------------------------------------------");
                });
            }
        }



        private void btnExport_Click(object sender, RoutedEventArgs e)//--导出到Excel
        {
            // Any tab other than 0 exports the consumption-record grid.
            if (tabControl.SelectedIndex == 0)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            }
            else
            {
                ExportDataHelper.ExportDataGridSaveAs(true, dataGridConsumptionRecord, LoadingMask);
            }
            // Records who exported, using the current user's name and number, in the system log.
            string insert_log = string.Format("操作员:{0} 工号:{1} 导出到Excel", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("会员统计总表.xaml", insert_log, 0);//录入系统日志           
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)//--退出
        {
        }
        /// <summary>
        /// 按检索键查询
        /// </summary>
        /// <param name="sender"></param>
        /// 
        /// <param name="e"></param>
        private void btnMemberSearch_Click(object sender, RoutedEventArgs e)
        {
            // Uses the pickers' current values, so any date edits by the user apply; the tab
            // selected at click time decides which query runs.
            GetDataByDate(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
        }

        /// <summary>
        /// 按回车键查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key starts a search; other keys are left to the text box.
            if (e.Key == Key.Return)
            {
                GetDataByDate(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());

            }

        }
        /// <summary>
        /// 点击打印按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            string printStr = "";
            DateTime start_time = dtpStartDate.SelectedDateTime;
            DateTime end_time = dtpEndDate.SelectedDateTime;
            // The header shows only the date part of each picker, so the time of day is not
            // printed.
            printStr = "统计日期:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            printStr = printStr + "到" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");

            if (tabControl.SelectedIndex == 0)
            {
                string printHeadTitle = "会员消费统计报表";
                // An empty or null list shows a message and prints nothing; the check uses the
                // list of the active tab.
                if (ConsumptionModelList == null || ConsumptionModelList.Count == 0)
                {
                    MessageBoxHelper.Show("暂无数据！", PublicVariables.XMessageBoxTitle);
                    return;
                }
                else
                    PrintReportManager.PrintDataTableForA4(dataGrid, printHeadTitle, printStr, "", false, true);
            }
            else
            {
                // Any tab other than 0 prints the consumption-record grid under the detail title.
                string printHeadTitle = "会员消费统计明细报表";
                if (ConsumptionItemModelList == null || ConsumptionItemModelList.Count == 0)
                {
                    MessageBoxHelper.Show("暂无数据！", PublicVariables.XMessageBoxTitle);
                    return;
                }
                else
                    PrintReportManager.PrintDataTableForA4(dataGridConsumptionRecord, printHeadTitle, printStr, "", false, true);
            }

        }
    }
}

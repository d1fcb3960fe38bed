/*
 * A WPF window that lists member recharge records (money top-ups, recharge gifts and time or money
 * package recharges) between two dates, with export and print. If m_memData is set before the
 * window loads, the report covers only that member and the search panel is hidden. Otherwise the
 * user filters the cached member list by card type and keyword. Every refresh sets the busy flag,
 * posts the query back to the dispatcher through a background task, and rebuilds DataGridsList.
 * The busy flag is cleared once the query finishes or fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberSummaryDetailReports.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSummaryDetailReports : WindowBase
    {
        private Visibility _IsBusyVisibility;

        /// <summary>
        /// Raises change notification on each set, so bound elements follow it. It is set Visible
        /// when a refresh starts and Collapsed once the dispatched query has run.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        public MemberModelList m_memberModel = null;
        /// <summary>
        /// When set before loading, this single member replaces the card type and keyword search.
        /// </summary>
        public mem_data m_memData = null;
        /// <summary>
        /// Copied into the date pickers on load, so callers must set these before the window loads.
        /// The defaults run from midnight today to the moment of construction.
        /// </summary>
        public DateTime startData = DateTime.Today;
        public DateTime endData = DateTime.Now;

        /// <summary>
        /// Filled only in search mode on load. Later searches filter this cached list and do not
        /// reload members.
        /// </summary>
        public List<mem_data> m_memDataList = new List<mem_data>();

        #region Field

        /// <summary>
        /// 存储充值日志
        /// </summary>
        private ObservableCollection<MemberModelList> _DataGridsList = new ObservableCollection<MemberModelList>();

        /// <summary>
        /// DataGridsList：信息集合
        /// </summary>
        public ObservableCollection<MemberModelList> DataGridsList
        {
            get
            {
                return _DataGridsList;
            }
            set
            {
                _DataGridsList = value;
                this.OnPropertyChanged("DataGridsList");
            }
        }
        #endregion Field

        public MemberSummaryDetailReports()
        {
            InitializeComponent();

        }



        private void winMemberSummaryReports_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_memData == null)
            {
                this.GridSearchCondition.Visibility = Visibility.Visible;
                var list = new List<mem_type>();
                // Sentinel "all" entry. Its "-1" code matches the check in loadmMemberInfo that
                // skips the card type filter.
                var defaultModel = new mem_type();
                defaultModel.pk = -1;
                defaultModel.v_no = @"-1";
                defaultModel.v_name = @"全部";
                list.Add(defaultModel);
                var lxlist = MemberProfileManager.Instance.GetAllLxModelList();
                list.AddRange(lxlist);
                this.cmbCardType.ItemsSource = list;
                this.cmbCardType.SelectedIndex = 0;
                // Members are read once per window load, so members added later appear only after
                // reopening the window.
                m_memDataList = MemberProfileManager.Instance.getAllZLList();
            }
            else
            {
                this.GridSearchCondition.Visibility = Visibility.Collapsed;
            }
            this.dtpStartDate.SelectedDateTime = startData;
            this.dtpEndDate.SelectedDateTime = endData;

            List<string> memberList = new List<string>();

            mem_data defaultMember = new mem_data();
            defaultMember.pk = -1;
            defaultMember.v_no = "";
            defaultMember.v_card_no = defaultMember.v_no;
            defaultMember.v_name = "全部";

            // Runs the first query as soon as the window loads, using the default dates.
            this.RefreshDataGrid();
        }

        #region 搜索出符合条件的集合
        public void loadmMemberInfo()
        {
            // Reads combo box, text box and date picker values. It therefore has to run on the UI
            // thread, which InvokeUpdateUII provides.
            List<mem_data> memList = null;
            if (m_memData == null)
            {
                if (this.cmbCardType.SelectedValue.ToString() != @"-1")
                {
                    // Keeps members whose type code equals the selected value as a string.
                    memList = m_memDataList.Where(e => e.v_hy_lx_no == this.cmbCardType.SelectedValue.ToString()).ToList();
                }
                else
                {
                    memList = m_memDataList;
                }
                // Matches the keyword as a case-sensitive substring of card number, member number
                // or name, treating nulls as empty. For example, "12" matches card "A120".
                string _keyword = txtSearch.Text.Trim();
                // 关键字搜索
                if (!string.IsNullOrEmpty(_keyword))
                {
                    //根据文本框中输入文字筛选符合的会员号、卡号、名称
                    memList = memList.Where(e => (e.v_card_no ?? "").Contains(_keyword) || (e.v_no ?? "").Contains(_keyword) || (e.v_name ?? "").Contains(_keyword)).ToList();
                }
            }
            else
            {
                memList = new List<mem_data>();
                memList.Add(m_memData);
            }

            // No members means the grid is cleared without querying any records.
            if (memList == null || memList.Count == 0)
            {
                DataGridsList.Clear();
            }
            else
            {
                // Fetches all records in the date range once, then splits them per member by
                // v_hy_no. Only records with i_revocation_type 0 that are payments or recharge
                // gifts are kept.
                var alroldrechargerecordlist = MemberProfileManager.Instance.getTimeHyczModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime).Where(e =>
                                          e.i_revocation_type == 0 &&
                                          (e.i_operation_type == (int)MemberProfileManager.MemberOperationType.MemberOperationTypePayment || //充值
                                          e.i_operation_type == (int)MemberProfileManager.MemberOperationType.RechargeGift)).ToList();   //充值赠送记录 
                // Time and package recharge records for the same range are taken unfiltered.
                var alrTimerecord = MemberProfileManager.Instance.GetTimeRechargeModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);//充时间记录
                DataGridsList.Clear();
                List<MemberModelList> list = new List<MemberModelList>();
                // Rows are grouped by member in member-list order. Each member's rows are sorted
                // newest first, and there is no sort across members.
                foreach (var memData in memList)
                {
                    //获取会员充值列表
                    var rechargeList = alroldrechargerecordlist.Where(e => e.v_hy_no == memData.v_no).ToList();
                    var rechargetimeList = alrTimerecord.Where(e => e.v_hy_no == memData.v_no).ToList();

                    var memberModelList = loadMemberModelList(rechargeList, rechargetimeList, memData);
                    list.AddRange(memberModelList.OrderByDescending(e => e.CzDateTime).ToList());
                }
                // Assigning a new collection, rather than adding to the cleared one, raises a
                // single property change for the grid.
                DataGridsList = new ObservableCollection<MemberModelList>(list);
            }
        }
        /// <summary>
        /// 添加到ObservableCollection
        /// </summary>
        /// <param name="rechargerecordList"></param>
        /// <param name="rechargeTimeList"></param>
        /// <param name="memData"></param>
        /// <returns></returns>
        public ObservableCollection<MemberModelList> loadMemberModelList(List<mem_recharge_record> rechargerecordList, List<mem_recharge_time_record> rechargeTimeList, mem_data memData)
        {
            // Builds one row per record for a single member: money records first, then time
            // records. Either list may be null or empty.
            var alr = new ObservableCollection<MemberModelList>();
            MemberModelList Model;
            if (rechargerecordList != null && rechargerecordList.Count > 0)
            {
                foreach (var item in rechargerecordList)
                {
                    Model = new MemberModelList();
                    Model.MemberModel = memData;
                    // f_total_money, f_benci_money and t_pay_time are read through Value, so every
                    // record passed in must have them set.
                    Model.StrBalance = item.f_total_money.Value.ToString("0.00");
                    Model.StrMark = string.Format("实付：{0}; 赠送：{1}", item.f_pay_money, item.f_donate_money);
                    // Balance before this recharge is the total minus this recharge's amount. For
                    // example, a total of 150 and a recharge of 50 give "100.00".
                    Model.StrOriginalAmount = (item.f_total_money.Value - item.f_benci_money.Value).ToString("0.00");
                    Model.ChongZhiMoney = item.f_benci_money.Value;
                    Model.CzDateTime = item.t_pay_time.Value;
                    // Only payment and recharge-gift records reach here, so anything not a payment
                    // is labelled as a gift.
                    Model.TypeName = item.i_operation_type == (int)MemberProfileManager.MemberOperationType.MemberOperationTypePayment ? "充值" : "充值赠送";
                    alr.Add(Model);

                }
            }
            if (rechargeTimeList != null && rechargeTimeList.Count > 0)
            {
                List<mem_recharge_time_detail_record> rechargeTimeDetailList = null;

                foreach (var item in rechargeTimeList)
                {
                    Model = new MemberModelList();
                    // i_type 1 is labelled as a time recharge and any other value as a money
                    // recharge. Both branches query the detail records for each record's pk, which
                    // costs one lookup per record.
                    if (item.i_type == 1)
                    {
                        Model.TypeName = "充时间";
                        rechargeTimeDetailList = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
                        if (rechargeTimeDetailList != null && rechargeTimeDetailList.Count > 0)
                        {
                            // Each detail overwrites StrMark, so only the last detail's goods name
                            // and minutes remain. With no details, StrMark stays unset.
                            foreach (var detail in rechargeTimeDetailList)
                                Model.StrMark = string.Format("商品：{0}->{1}分钟", detail.v_good_name, detail.i_good_time);
                        }
                    }
                    else
                    {
                        Model.TypeName = "充钱";
                        rechargeTimeDetailList = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
                        if (rechargeTimeDetailList != null && rechargeTimeDetailList.Count > 0)
                        {
                            foreach (var detail in rechargeTimeDetailList)
                                Model.StrMark = string.Format("商品：{0}->{1}分钟", detail.v_good_name, detail.i_good_time);
                        }
                    }
                    Model.MemberModel = memData;
                    // Time records carry no balance figures, so those columns are blank and only
                    // the paid amount and time are shown.
                    Model.StrBalance = "";
                    Model.StrOriginalAmount = "";
                    Model.ChongZhiMoney = item.f_pay_money.Value;
                    Model.CzDateTime = item.t_pay_time.Value;
                    alr.Add(Model);

                }
            }
          
            return alr;
        }
        #endregion
        
        #region 导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently shows, then writes a report log naming the
            // current operator.
            ExportDataHelper.ExportDataGridSaveAs(true, this.tzxDataGridsDetail, this.LoadingMask);
            string LoggStr = string.Format("操作员【{0}】【{1}】   导出会员交易记录", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.Report, LoggStr, 0);

        }
        #endregion 导出
        #region 打印
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string printTitle = this.Title;
            // Printing requires at least one row in the current results.
            if (DataGridsList == null || DataGridsList.Count == 0)
            {
                MessageBoxHelper.ShowInformationMessageBox("请查询数据后再进行打印", "");
                return;
            }
            string wherestr = "";
            DateTime dt1 = this.dtpStartDate.SelectedDateTime;
            DateTime dt2 = this.dtpEndDate.SelectedDateTime;
            // The printed condition line shows the picker values as full timestamps, for example
            // "2024-01-01 00:00:00 到 …".
            wherestr = "日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            wherestr += " 到 " + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            PrintReportManager.PrintDataTableForA4(this.tzxDataGridsDetail, printTitle, wherestr, "", false, true);

        }

        #endregion 打印



        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
        }



        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshDataGrid();
        }





        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the keyword box runs the same refresh as the search button.
            if (e.Key == Key.Return)
            {
                RefreshDataGrid();
            }
        }


        #region Desc:刷新UI界面

        private void RefreshDataGrid()
        {
            IsBusyVisibility = Visibility.Visible;
            // The task only posts InvokeUpdateUII back to the dispatcher, so the query itself runs
            // on the UI thread. Background priority lets the pending busy-indicator rendering
            // happen before the query blocks the thread.
            System.Threading.Tasks.Task.Factory.StartNew(FillDataGridAsync);

        }

        #region 异步更改UI
        private void FillDataGridAsync()
        {
            try
            {
                App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(InvokeUpdateUII));
            }
            catch (Exception ex)
            {
                // This catch covers only failures in posting the work. Errors from the query are
                // handled in InvokeUpdateUII.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "BindingPeripheralDevice，异步更新UI异常：" + msg, ex);
                IsBusyVisibility = Visibility.Collapsed;
            }
        }
        private void InvokeUpdateUII()
        {
            try
            {
                // Query errors are logged and not shown to the user, and the grid keeps whatever
                // state it reached.
                loadmMemberInfo();
            }
            catch (Exception ex)
            {
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "BindingPeripheralDevice，异步更新UI异常：" + msg, ex);
            }
            // Runs after both success and failure, so the busy state always ends once the query
            // attempt completes.
            IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion
        #endregion
    }
}

/*
 * Builds a per-member summary of recharge, bonus, consumption and count-recharge activity for a
 * chosen date range, with one extra totals row. On load the window fills the status and card-type
 * filters and wraps every member record, plus a placeholder record with pk -1, into
 * MemberModelList rows cached in loadMemberSource. LoadingDataSource then starts a task that only
 * posts loadmMemberInfo back to the UI dispatcher, while IsBusyVisibility shows the busy state
 * until it finishes. loadmMemberInfo filters the cached rows, fills each row's totals from
 * MemberProfileManager queries and binds the result to the grid. Search, Enter, export, print and
 * double-click all work from that bound list and the two date pickers.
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
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.PrintHelper;
using CalneZa.UI;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// Interaction logic for MemberSummaryReports.xaml
    /// </summary>
    public partial class MemberSummaryCollectReports : WindowBase
    {
        #region [ DependencyProperty Define ]
        /// <summary>
        /// 是否指定Busy标志
        /// </summary>
        public Visibility IsBusyVisibility
        {
            // Backs the busy indicator binding; it starts as Visible, so the window shows busy
            // until the first load clears it.
            get { return _isBusyVisibility; }
            set
            {
                // Raising the change notification is what lets the bound busy overlay appear and
                // disappear while a load runs.
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        #endregion

        #region [ 私有成员变量 ]
        /// <summary>
        /// 私有成员变量,是否指定Busy标志
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;
        /// <summary>
        /// 会员汇总列表
        /// </summary>
        List<MemberModelList> _memModelList = new List<MemberModelList>();
        /// <summary>
        /// 会员数据源
        /// </summary>
        List<MemberModelList> loadMemberSource = new List<MemberModelList>();

        #endregion

        #region [ 汇总数据列表 ]
        /// <summary>
        /// 汇总数据列表
        /// </summary>
        public List<MemberModelList> MemModelList
        {
            // Holds the filtered rows that are bound to the grid and later read by print.
            get { return _memModelList; }
            set { _memModelList = value; OnPropertyChanged("MemModelList"); }
        }
        #endregion

        /// <summary>
        /// The status options; index 0 means no status filter, and loadmMemberInfo maps any other
        /// index to an i_status value of index minus one.
        /// </summary>
        private string[] strarr;
        /// <summary>
        /// The placeholder row with pk -1, kept so it can be appended again when filtering removes
        /// it; it becomes the totals row.
        /// </summary>
        public MemberModelList m_memberModel;
        public List<mem_recharge_record> m_rechargeList;
        public MemberSummaryCollectReports()
        {
            InitializeComponent();
            strarr = new string[] 
            {
              "全部",
              "正常",
              "挂失",
              "黑名单",
              "丢失"
            };
            m_rechargeList = new List<mem_recharge_record>();
        }
        /// <summary>
        /// 开启会员加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinMemberSummaryReports_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The default range runs from midnight today up to the current moment.
                dtpStartDate.SelectedDateTime = DateTime.Today;
                dtpEndDate.SelectedDateTime = DateTime.Now;

                List<string> m_source = new List<string>();
                foreach (string item in strarr)
                {
                    cmbCardStatus.Items.Add(item);
                }

                if (cmbCardStatus.Items.Count > 0)
                    cmbCardStatus.SelectedIndex = 0;

                //卡类型
                List<mem_type> templist = new List<mem_type>();
                // The pk -1 entry with v_no "0" heads the card-type list; loadmMemberInfo skips
                // the type filter when the selected value is "0".
                mem_type model = new mem_type();
                model.pk = -1;
                model.v_no = "0";
                model.v_name = "全部";
                templist.Add(model);
                templist.AddRange(MemberProfileManager.Instance.GetAllLxModelList());
                cmbCardType.ItemsSource = templist;
                cmbCardType.SelectedIndex = 0;
                //会员列表
                var memblist = MemberProfileManager.Instance.getAllZLList();
                // The placeholder with pk -1 is added last, so it sits after every real member in
                // loadMemberSource.
                var noSearch = new mem_data();
                noSearch.pk = -1;
                noSearch.v_no = "0";
                noSearch.v_card_no = "0";
                noSearch.v_name = "未搜索出来会员";
                memblist.Add(noSearch);
                if (memblist != null && memblist.Count > 0)
                {
                    foreach (var item in memblist)
                    {
                        MemberModelList modellist = new MemberModelList();
                        modellist.MemberModel = item;
                        loadMemberSource.Add(modellist);
                        // Keeps a reference to the placeholder's row so later searches can add it
                        // back.
                        if (item.pk == -1)
                            m_memberModel = modellist;
                    }
                }
                LoadingDataSource();
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message.
                string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "初始化会员汇总统计数据源出错：" + str, ex);
            }
        }

        /// <summary>
        /// 新开线程装载数据源
        /// </summary>
        private void LoadingDataSource()
        {
            // Busy is shown before the work is queued, so clicks made during the load do not act
            // on stale data.
            IsBusyVisibility = System.Windows.Visibility.Visible;    //开启忙状态等待，防止界面点击事件未经预想触发

            Action dispatcherAction = () =>
            {
                try
                {
                    // loadmMemberInfo reads and writes controls, so the task does not run it; it
                    // posts it to the UI dispatcher at Background priority, after pending input
                    // and rendering work.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                       new Action(() =>
                       {
                           try
                           {
                               loadmMemberInfo();
                           }
                           catch (Exception ex)
                           {
                               string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                               LogHelper.WriteErrorLog(GetType(), "装载数据源出错：" + str, ex);
                           }
                           // Reached whether or not loadmMemberInfo threw, so the busy state is
                           // always cleared after a posted load.
                           IsBusyVisibility = System.Windows.Visibility.Collapsed;
                       }
                        ));
                }
                catch (Exception ex)
                {
                    string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(GetType(), "新开线程装载数据源出错：" + str, ex);
                    // This only catches failures in posting the work. An exception inside
                    // loadmMemberInfo is caught in the posted action.
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }
            };

            // The task returns as soon as the work is posted; the load itself runs later on the UI
            // thread.
            System.Threading.Tasks.Task.Factory.StartNew(dispatcherAction);                                     //异步线程启动装载数据
        }

        /// <summary>
        /// 加载会员对象
        /// </summary>
        public void loadmMemberInfo()
        {
            // Clears the binding first so the grid drops the old rows while MemModelList is
            // rebuilt.
            dataGrid.ItemsSource = null;
            string SearchStr = txtSearch.Text.Trim();
            // With index 0 this gives -1 and the status filter is skipped; index 2 gives status 1.
            int searchStatus = cmbCardStatus.SelectedIndex - 1;
            string cardType = cmbCardType.SelectedValue.ToString();
            // Null fields count as empty strings, and an empty search text matches every row
            // because Contains("") is true.
            MemModelList = loadMemberSource.Where(e => (e.MemberModel.v_card_no ?? "").Contains(SearchStr) 
                || (e.MemberModel.v_no ?? "").Contains(SearchStr) || (e.MemberModel.v_name ?? "").Contains(SearchStr)).ToList();
            if (cardType != "0")
                MemModelList = MemModelList.Where(e => e.MemberModel.v_hy_lx_no == cardType).ToList();
            if (searchStatus >= 0)
                MemModelList = MemModelList.Where(e => e.MemberModel.i_status == searchStatus).ToList();
            
            //找出时间范围内的充值记录
            var rechargeList = MemberProfileManager.Instance.getTimeHyczModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            //消费次数
            var hyxflist = new List<mem_recharge_time_detail_record>();
            //充次记录
            var cxhylist = new List<mem_recharge_time_detail_record>();
            //时间范围内的充次会员表
            var timehyclist = MemberProfileManager.Instance.GetTimeRechargeModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);

            foreach (var item in timehyclist)
            {
                if (item.i_type == 1)
                {
                    cxhylist.AddRange(MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk));
                }
                else
                {
                    hyxflist.AddRange(MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk));
                }
            }
            // If filtering dropped the placeholder, it is appended as the last row so the totals
            // row is always present.
            var notmember = MemModelList.FirstOrDefault(e => e.MemberModel.pk == -1);
            if (notmember == null)
            {
                MemModelList.Add(m_memberModel); //将其他类型的会员类放在最后一项
            }
            //对汇总对象赋值，并返回List对象集合
            List<mem_recharge_record> hyczlist = null;
            // Order matters: the pk -1 row sums the values of the other rows, so those rows must
            // already be filled, which holds because the placeholder is last.
            foreach (var item in MemModelList)
            {
                // The placeholder's totals are the sums of every other visible row, so they follow
                // the current filters.
                if (item.MemberModel.pk==-1)
                {
                    //充值统计
                    item.ChongZhiTime = MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.ChongZhiTime);
                    item.ChongZhiMoney = MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.ChongZhiMoney);
                    //赠送统计
                    item.CongHongTime= MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.CongHongTime);
                    item.CongHongMoney= MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.CongHongMoney);

                    //消费统计
                    item.ConsumptionTime = MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.ConsumptionTime);
                    item.ConsumptionAmount = MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.ConsumptionAmount);
                    //充次统计
                    item.CongCiTime = MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.CongCiTime);
                    item.CongCiMoney = MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.CongCiMoney);

                    //充次消费统计
                    item.ConsumptionCongCiTime = MemModelList.Where(e => e.MemberModel.pk != -1).Sum(e => e.ConsumptionCongCiTime);
                }
                else
                {

                    //消费统计                                 
                    item.ConsumptionTime = MemberProfileManager.Instance.getSlotCardCountsOfDate(item.MemberModel.v_card_no, dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
                    // Consumption count is looked up by card number, while the consumption amount
                    // is looked up by member number.
                    item.ConsumptionAmount = MemberProfileManager.Instance.getSumDateTimeHyxfModelForMember(item.MemberModel.v_no,
                        dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
                    //充次统计     
                    if (hyxflist != null && hyxflist.Where(e => e.v_hy_no == item.MemberModel.v_no && e.i_good_time.HasValue).Count() > 0)
                    {
                        // Sums i_good_time over this member's hyxflist details that have a value;
                        // details of 5 and 3 give CongCiTime 8.
                        int correTime = hyxflist.Where(e => e.v_hy_no == item.MemberModel.v_no && e.i_good_time.HasValue).Sum(e=>e.i_good_time.Value);
                        item.CongCiTime = correTime;
                    }
                    else
                    {
                        // Rows are reused from loadMemberSource across searches, so fields must be
                        // reset or values from an earlier range would stay.
                        item.CongCiTime = 0;
                    }

                    //充次统计
                    item.CongCiMoney = timehyclist.Where(e => e.v_hy_no == item.MemberModel.v_no).Sum(e => e.f_pay_money.Value);
                    // CongCiMoney adds f_pay_money over all of the member's count-recharge entries
                    // of either type, while this counts the member's cxhylist detail rows.
                    item.ConsumptionCongCiTime = cxhylist.Where(e => e.v_hy_no == item.MemberModel.v_no).Count();

                    //充值统计
                    hyczlist = rechargeList.Where(e => e.v_hy_no == item.MemberModel.v_no && e.i_revocation_type == 0).ToList();
                    // Only rows with i_revocation_type 0 reach here; operation type 9 rows feed
                    // the ChongZhi fields and type 8 rows the CongHong fields, so two type-9 rows
                    // of 100 and 50 give ChongZhiTime 2 and ChongZhiMoney 150.
                    if (hyczlist != null && hyczlist.Count > 0)
                    {
                        //计数类型时间范围性
                        item.ChongZhiTime = hyczlist.Where(e => e.i_revocation_type == 0 && e.i_operation_type == 9).Count();
                        //计数类型金额范围性
                        item.ChongZhiMoney = (decimal)hyczlist.Where(e => e.i_revocation_type == 0 && e.i_operation_type == 9).Sum(e => e.f_benci_money.Value);
                        //赠送金额
                        item.CongHongTime = hyczlist.Where(e => e.i_revocation_type == 0 && e.i_operation_type == 8).Count();
                        item.CongHongMoney = (decimal)hyczlist.Where(e => e.i_revocation_type == 0 && e.i_operation_type == 8).Sum(e => e.f_benci_money.Value);
                    }
                    else
                    {
                        // Zeroed for the same reason as CongCiTime, because the row objects
                        // persist between queries.
                        item.ChongZhiTime = 0;
                        item.ChongZhiMoney = 0;
                        item.CongHongTime = 0;
                        item.CongHongMoney = 0;
                    }
                }       
            }
            // Binding only after all totals are set means the grid shows a complete set of rows.
            dataGrid.ItemsSource = MemModelList;
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //导出表
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, this.dataGrid, LoadingMask);
            // After exporting, records a system log entry naming the current counter user by name
            // and number.
            string str = string.Format("柜台用户[{0}-{1}]在报表统计中点击【导出】按钮，将[会员汇总统计表]数据导出固定模板Excel中", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("导出数据", str, 0);
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnsearch_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the whole load with the current filters and date range.
            LoadingDataSource();
        }       
        /// <summary>
        /// 按键回车执行查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter starts a search; other keys just edit the text.
            if (e.Key == Key.Return)
            {
                LoadingDataSource();
            }
        }
        /// <summary>
        /// 跳转界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click opens the detail window for the selected row, including the totals row,
            // which passes the placeholder record.
            var model = dataGrid.SelectedItem as MemberModelList;
            if (model == null)
                return;
            var win = new MemberSummaryDetailReports();
            win.m_memData = model.MemberModel;
            win.Owner = this;
            // The detail window gets the same date range that produced this summary.
            win.startData= dtpStartDate.SelectedDateTime;
            win.endData = dtpEndDate.SelectedDateTime;
            win.ShowDialog();
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            String title = Title;
            // Printing stops with a message when there are no rows to print.
            if (MemModelList == null || MemModelList.Count == 0)
            {
                MessageBoxHelper.TopAlertMsg("没有数据可以打印，请重新查询条件", "2");
                return;
            }
            string subtitle = "";
            // The subtitle carries only the dates of the range, not the times.
            subtitle = "开始日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            subtitle = subtitle + "  结束日期：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            PrintReportManager.PrintDataTableForA4(dataGrid, title, subtitle, "", false, true);

        }
    }
}

/*
 * Builds a member summary report. On load it reads all members and all recharge and consumption
 * records once, caches per-member totals in a master list, and fills the status,
 * balance-comparison and card-type filters. Each query (at load, from the search button or on
 * Enter in the search box) runs on a background task. The task filters the cached master list by
 * text, status, card type and balance, then recomputes each kept member's recharge and consumption
 * sums inside the chosen date range. Results go to MemModelList, and the summary labels and busy
 * mask are updated back on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    using QuaviNex.Log;
    /// <summary>
    /// 会员汇总表
    /// </summary>
    public partial class MemberSummaryReports : FenteTia.Template.WindowBase
    {
        public MemberSummaryReports()
        {
            InitializeComponent();
            // The mask starts visible so the window stays covered until the first Search started
            // by Window_Loaded collapses it.
            IsBusyVisibility = Visibility.Visible;
        }

        #region  ~@property -- Visibility IsBusyVisibility 是否显示Mask
        private Visibility _IsBusyVisibility;

        /// <summary>
        /// Raises a change notification on every set. Search sets it to Visible when a query starts
        /// and to Collapsed when the query finishes or fails.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        #endregion

        #region  ~@property -- List<MemberModelList> MemModelList 会员集合用于显示在DataGrid
        private List<MemberModelList> _MemModelList = new List<MemberModelList>();

        /// <summary>
        /// Holds the result of the latest Search. Each filter step assigns a new list, raising a
        /// change notification each time.
        /// </summary>
        public List<MemberModelList> MemModelList
        {
            get { return _MemModelList; }
            set { _MemModelList = value; OnPropertyChanged("MemModelList"); }
        }
        #endregion

        /// <summary>
        /// 会员集合
        /// </summary>
        List<MemberModelList> MemberList = new List<MemberModelList>();
        /// <summary>
        /// 会员状态集合
        /// </summary>
        string[] StatusArry = { "全部","正常","锁定","未激活","逾期" };

        /// <summary>
        /// 充值记录集合
        /// </summary>
        List<GarviTro.mem_recharge_record> rechargeList = null;

        /// <summary>
        /// 消费记录集合
        /// </summary>
        List<GarviTro.mem_consumption> consumptionList = null;

        #region  ~@Event -- Window加载事件
        /// <summary>
        /// Loads every data source once, builds the master MemberList, sets default filter values
        /// and runs an unfiltered first query.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            List<string> CardModel = new List<string>();
            // Order matters: Search receives the selected index minus one as the status. "全部" at
            // index 0 becomes -1, meaning no status filter, and "正常" at index 1 becomes status 0.
            foreach (var item in StatusArry)
            {
                this.cmbCardStatus.Items.Add(item);
            }
            if (this.cmbCardStatus.Items.Count > 0)
            {
                this.cmbCardStatus.SelectedIndex = 0;
            }
            // The selected index is passed straight through as CurrentType. Search treats 0 as
            // equality, 1 as greater-than and 2 as less-than, and applies none of them unless a
            // balance number is entered.
            this.cmbMemBalanceType.Items.Add("全部");
            this.cmbMemBalanceType.Items.Add("大于");
            this.cmbMemBalanceType.Items.Add("小于");
            this.cmbMemBalanceType.SelectedIndex = 0;
            var memList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getAllZLList();
            this.setMemType();
            // The recharge and consumption lists are kept in fields because every later Search
            // filters these same in-memory lists by date instead of querying again.
            rechargeList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetRechargeModelList();
            consumptionList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemberConsumptionModelList();
            // Despite its name, DtMax ends up holding the earliest timestamp across members,
            // recharges and consumptions. It starts at now, so with no data the default range is
            // empty.
            DateTime DtMax = DateTime.Now;

            //获取最小日期
            if (memList != null && memList.Count > 0)
            {
                // Ordering ascending and taking the first item yields the minimum. If the oldest
                // recharge predates every member's creation time, that pay time becomes the
                // default start.
                DtMax = memList.OrderBy(x => x.t_create_time.Value).FirstOrDefault().t_create_time.Value;
            }
            if (rechargeList != null && rechargeList.Count > 0)
            {
                DateTime temp = rechargeList.OrderBy(x => x.t_pay_time.Value).FirstOrDefault()
                    .t_pay_time.Value;

                if (temp < DtMax)
                {
                    DtMax = temp;
                }
            }
            if (consumptionList != null && consumptionList.Count > 0)
            {
                DateTime temp = consumptionList.OrderBy(x => x.t_create_time.Value).FirstOrDefault()
                  .t_create_time.Value;

                if (temp < DtMax)
                {
                    DtMax = temp;
                }
            }
            // Search compares with a strict greater-than, so a record stamped exactly at this
            // earliest instant falls outside the default range.
            this.dtpStartDate.SelectedDateTime = DtMax;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;

            if (memList != null && memList.Count > 0)
            {
                // Members with i_web_shop equal to 1 are skipped, so they never reach any query.
                foreach (var item in memList)
                {
                    //排除微商城的会员卡
                    if (item.i_web_shop == 1) continue;
                    // These wrappers are shared by reference with every later filtered list, so
                    // the date-range recalculation in Search overwrites the amounts set here.
                    MemberModelList mm = new MemberModelList()
                    {
                        MemberModel = item
                    };

                    // At load the sums cover all time. A member with no recharge records falls
                    // back to the profile's own f_sc_money, f_zs_money and f_total_money.
                    var rechargelist = rechargeList.Where(r => r.v_hy_no == item.v_no).ToList();
                    if (rechargelist != null && rechargelist.Count > 0)
                    {
                        mm.ActualAmount = rechargelist.Sum(r => r.f_pay_money).Value;//本金
                        mm.GiftAmount = rechargelist.Sum(r => r.f_donate_money).Value;//赠送
                        mm.TotalAmount = rechargelist.Sum(r => r.f_benci_money).Value;//本次余额
                    }
                    else
                    {
                        //无充值记录
                        mm.ActualAmount = item.f_sc_money.Value;//本金
                        mm.GiftAmount = item.f_zs_money.Value;//赠送
                        mm.TotalAmount = item.f_total_money.Value;//本次余额
                    }

                    var consumlist = consumptionList.Where(r => r.v_hy_no == item.v_no).ToList();
                    if (consumlist != null && consumlist.Count > 0)
                    {
                        mm.ConsumptionAmount = consumlist.Sum(r => r.f_total_money).Value;
                    }
                    else
                    {
                        mm.ConsumptionAmount = 0;
                    }
                    MemberList.Add(mm);
                }
            }

            // With empty search text every member matches, because Contains("") is always true. An
            // empty balance number skips the balance filter.
            Search(cmbCardStatus.SelectedIndex - 1, "",
                    cmbMemBalanceType.SelectedIndex, "",
                    dtpStartDate.SelectedDateTime,
                    dtpEndDate.SelectedDateTime);
        }
        #endregion

        /// <summary>
        /// 卡种下拉框加载
        /// </summary>
        #region  ~@Event -- 卡种标签加载
        private void setMemType()
        {
            // Puts a pseudo-type with pk -1 ahead of the real types. Search turns pk -1 into no
            // card-type filter, so the default index 0 shows all types.
            List<GarviTro.mem_type> tmpListMembrType = new List<GarviTro.mem_type>();
            #region " * 等级加载 * "
            GarviTro.mem_type model = new GarviTro.mem_type();
            model.pk = -1;
            model.v_no = "ALL";
            model.v_name = "全部";
            tmpListMembrType.Add(model);
            
            tmpListMembrType.AddRange(GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetAllLxModelList());
            this.cmbCardType.ItemsSource = tmpListMembrType;

            this.cmbCardType.SelectedIndex = 0;
            #endregion
        }
        #endregion

        #region  ~@Function -- Search 查询方法
        /// <summary>
        /// 查询方法
        /// </summary>
        /// <param name="i_status">会员状态</param>
        /// <param name="v_search">工作卡号或者会员名字</param>
        /// <param name="CurrentType">会员余额查询类型（0全部，1大于，2小于）</param>
        /// <param name="Number">会员余额查询类型值</param>
        private void Search(int i_status, string v_search, int CurrentType, string Number, DateTime startTime, DateTime endTime)
        {
            // Shown before the task starts and hidden by the dispatcher callback or the catch
            // block.
            IsBusyVisibility = Visibility.Visible;
            // The selected card type is read here, before the task, because WPF controls may only
            // be touched from their owning thread. The other criteria arrive as parameters for the
            // same reason.
            GarviTro.mem_type type = cmbCardType.SelectedItem as GarviTro.mem_type;
            // With nothing selected, type is already null and the comparison is false, so both
            // cases leave the card-type filter off.
            if (type?.pk == -1)
            {
                type = null;
            }
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    #region " * 会员状态，余额查询 * "
                    // Always starts from the full MemberList, so each query is independent of the
                    // previous one. Null fields are coalesced to "" so Contains cannot be called
                    // on null. The match is case-sensitive and checks card number, member number
                    // and name.
                    MemModelList = MemberList.Where(r => (r.MemberModel.v_card_no ?? "").Contains(v_search) || (r.MemberModel.v_no ?? "").Contains(v_search) || (r.MemberModel.v_name ?? "").Contains(v_search)).ToList();
                    // A negative value means the "全部" entry was chosen. Picking "锁定" (index 2)
                    // arrives as 1 and keeps members whose i_status is 1.
                    if (i_status >= 0)
                    {
                        MemModelList = MemModelList.Where(r => r.MemberModel.i_status == i_status).ToList();
                    }
                    if (type != null)
                    {
                        // Matches the member's v_hy_lx_no against the v_no of the chosen type.
                        MemModelList = MemModelList.Where(r => r.MemberModel.v_hy_lx_no == type.v_no).ToList();
                    }
                    #region " * 余额限额 * "
                    //会员余额 判断是否查询余额(0全部，1大于，2小于)
                    if (!string.IsNullOrEmpty(Number))
                    {
                        #region  ~@int目前不存在余额大于等于，只有大于，小于，等于
                        if (MemModelList.Count > 0)
                        {
                            // Parsed only when there are rows left to filter. The comparison uses
                            // the profile's f_total_money, not the date-ranged totals computed
                            // below.
                            decimal totalMoney = GarviTro.Common.DataExtensions.ConvertStringToDecimal(Number);
                            // Example: index 1 with "100" keeps members whose f_total_money is
                            // above 100. Index 0 with "100" keeps only members at exactly 100.
                            switch (CurrentType)
                            {
                                case 0:
                                    MemModelList = MemModelList.Where(e => (e.MemberModel.f_total_money == totalMoney)).ToList();
                                    break;
                                case 1:
                                    MemModelList = MemModelList.Where(e => (e.MemberModel.f_total_money > totalMoney)).ToList();
                                    break;
                                case 2:
                                    MemModelList = MemModelList.Where(e => (e.MemberModel.f_total_money < totalMoney)).ToList();
                                    break;

                            }

                        }
                        #endregion
                    }

                    #endregion


                    // Updates the shared wrapper objects in place, replacing the all-time amounts
                    // computed at load with amounts for the chosen range.
                    foreach (var item in MemModelList)
                    {
                        // Both bounds are exclusive, so a recharge paid exactly at startTime or
                        // endTime is not counted.
                        var rechargelist = rechargeList.Where(e => e.v_hy_no == item.MemberModel.v_no && (e.t_pay_time > startTime && e.t_pay_time < endTime)).ToList();
                        if (rechargelist != null && rechargelist.Count > 0)
                        {
                            // Sum over nullable decimals skips null entries and returns a non-null
                            // result, so reading Value here yields a number.
                            item.ActualAmount = rechargelist.Sum(e => e.f_pay_money).Value;//本金
                            item.GiftAmount = rechargelist.Sum(e => e.f_donate_money).Value;//赠送
                            item.TotalAmount = rechargelist.Sum(e => e.f_benci_money).Value;//本次余额
                        }
                        else
                        {
                            //无充值记录
                            item.ActualAmount = 0.0m;//本金
                            item.GiftAmount = 0.0m;//赠送
                            item.TotalAmount = 0.0m;//本次余额
                        }

                        // The same exclusive bounds apply, using the consumption's creation time.
                        var consumlist = consumptionList.Where(e => e.v_hy_no == item.MemberModel.v_no && (e.t_create_time > startTime && e.t_create_time < endTime)).ToList();
                        if (consumlist != null && consumlist.Count > 0)
                        {
                            item.ConsumptionAmount = consumlist.Sum(e => e.f_total_money).Value;
                        }
                        else
                        {
                            item.ConsumptionAmount = 0;
                        }
                    }
                    #endregion
                    // The labels are controls, so their updates are posted to the dispatcher. The
                    // totals come from the profile fields of the filtered members and are not
                    // limited by the date range.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        lbOperationCount.Content = MemModelList.Count().ToString();
                        lbSCTotalMoney.Content = MemModelList.Sum(e => e.MemberModel.f_sc_money).Value.ToString("0.00");
                        lbZSTotalMoney.Content = MemModelList.Sum(e => e.MemberModel.f_zs_money).Value.ToString("0.00");
                        lbCZTotalMoney.Content = MemModelList.Sum(e => e.MemberModel.f_total_money).Value.ToString("0.00");
                        lbTotalIntegral.Content = MemModelList.Sum(e => e.MemberModel.f_total_jifen).Value.ToString("0.00");
                        // The mask is collapsed only after the labels are filled, so the user
                        // never sees stale totals uncovered.
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                    // The log records the inner exception's message when there is one, otherwise
                    // the outer message.
                    string inner = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(MemberSummaryReports), "加载会员信息发生未捕获的异常,会员类型：" + inner, ex);
                }
            });

        }
        #endregion

        /// <summary>
        /// 数据导出
        /// </summary>
        #region  ~@Event -- btnExport数据导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The mask is shown before the export and handed to the helper along with the grid.
            LoadingMask.Visibility = Visibility.Visible;
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            // After the helper returns, a system log entry records the current operator's name and
            // number.
            string strMsg = string.Format("操作员：{0}({1})修改了会员汇总表数据", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员汇总表", strMsg, 0);
        }
        #endregion

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        #region  ~@Event -- btnCancle取消按钮
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion  



        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        #region  ~@Event -- BtnSearch查询按钮事件
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Trims both text inputs so surrounding spaces do not break the Contains match or the
            // number parsing.
            Search(cmbCardStatus.SelectedIndex - 1, txtSearch.Text.Trim(),
                cmbMemBalanceType.SelectedIndex,
                txtMemberBalance.Text.Trim(),
                dtpStartDate.SelectedDateTime,
                dtpEndDate.SelectedDateTime);
        }
        #endregion


        /// <summary>
        /// 查询框回车事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        #region  ~@Event -- KeyDown 回车查询
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the same query as the search button.
            if (e.Key == Key.Enter)
            {
                Search(cmbCardStatus.SelectedIndex - 1, txtSearch.Text.Trim(),
                    cmbMemBalanceType.SelectedIndex,
                    txtMemberBalance.Text.Trim(),
                    dtpStartDate.SelectedDateTime,
                    dtpEndDate.SelectedDateTime);
            }
        }
        #endregion

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        #region  ~@Event -- btnPrint打印报表
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // With no rows to print, a message is shown and nothing is sent to the printer.
            // Otherwise the grid is printed under the window's title.
            if (MemModelList == null || MemModelList.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("暂无数据信息可供打印", "打印会员汇总表");
                return;
            }
            VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, title, "", "", false, true);
        }
        #endregion
    }
}

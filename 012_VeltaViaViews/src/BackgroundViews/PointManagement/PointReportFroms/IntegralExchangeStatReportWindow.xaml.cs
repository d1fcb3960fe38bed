/*
 * Builds a points-exchange report. On load it fills two filter combo boxes, sets a time range
 * adjusted by MarketingTime, and reads every points record of kind 6, 7 or 10 once into a master
 * list. It then shows the records created strictly inside that range, with summed money and
 * points. A search filters that master list again on a background task, by exchange kind, time
 * range, member type and a name, number or card text, and sends the result and totals back through
 * the dispatcher. IsBusyVisibility is visible while a search runs. Export and print work from the
 * grid and the list currently shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using FenteTia.Template;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using ElmeVia.Modules.MarketingTimeHelper;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointReportFroms
{
    /// <summary>
    /// IntegralExchangeStatReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IntegralExchangeStatReportWindow : WindowBase
    {
        /// <summary>
        /// 加载动画显示状态
        /// </summary>
        private Visibility isBusyVisibility;
        /// <summary>
        /// Loading-mask state: set to Visible when a search starts and to Collapsed at the end of
        /// load and at the end of each search, so bindings can show or hide the mask.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return isBusyVisibility;
            }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Backing field for MemberIntegralDataLists; the grid's visible rows. Load and each search
        /// replace it with a new collection rather than editing it in place.
        /// </summary>
        public ObservableCollection<DataGridIntegralReport> memberIntegralExchangeDataLists = new ObservableCollection<DataGridIntegralReport>();

        /// <summary>
        /// 会员消费记录单列表
        /// </summary>
        public ObservableCollection<DataGridIntegralReport> MemberIntegralDataLists
        {
            get { return memberIntegralExchangeDataLists; }
            set 
            { 
                memberIntegralExchangeDataLists = value;
                OnPropertyChanged("MemberIntegralDataLists");
            }
        }

        /// <summary>
        /// Backing field for the member-type filter. Search reads it from its background task; a
        /// null value or a pk of 0 means no member-type filtering.
        /// </summary>
        public mem_type selectMemberTyoeData = null;

        /// <summary>
        /// 选择的会员类型
        /// </summary>
        public mem_type SelectMemberTyoeData
        {
            get { return selectMemberTyoeData; }
            set 
            { 
                selectMemberTyoeData = value;
                OnPropertyChanged("SelectMemberTyoeData");
            }
        }

        /// <summary>
        /// 总数据列表模型隔离
        /// </summary>
        public ObservableCollection<DataGridIntegralReport> m_memberIntegralLists = new ObservableCollection<DataGridIntegralReport>();

        
        /// <summary>
        /// Setting DataContext to the window itself lets the XAML bind straight to
        /// IsBusyVisibility, MemberIntegralDataLists and SelectMemberTyoeData.
        /// </summary>
        public IntegralExchangeStatReportWindow()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        #region --函数--

        /// <summary>
        /// 初始化会员类型
        /// </summary>
        private void InitAppMemType()
        {
            // The order of these four items matters: BtnSearch_Click_1 maps SelectedIndex 1, 2 and
            // 3 to kinds 6, 7 and 10, and index 0 means all kinds. Reordering them would break
            // that mapping.
            try
            {
                this.TzxComboBoxMemExchange.Items.Clear();
                this.TzxComboBoxMemExchange.Items.Add("全部积分兑换");
                this.TzxComboBoxMemExchange.Items.Add("兑换卡券");
                this.TzxComboBoxMemExchange.Items.Add("兑换礼品");
                this.TzxComboBoxMemExchange.Items.Add("转换余额");
                this.TzxComboBoxMemExchange.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message. The combo may then be left half filled.
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "初始化积分兑换界面会员类型出错：" + errMsg, ex);
            }
            finally
            {

            }
        }

        /// <summary>
        /// 初始化会员类型
        /// </summary>
        private void InitMemType()
        {
            try
            {
                this.TzxComboBoxMemmberType.Items.Clear();
                List<mem_type> lstType = new List<GarviTro.mem_type>();

                // A synthetic first entry with pk 0 stands for all members. Search skips the
                // member-type filter for it because it only filters when pk is greater than 0.
                mem_type defuleType = new mem_type();
                defuleType.pk = 0;
                defuleType.v_name = "全部会员";

                lstType.Add(defuleType);

                // The real member types follow the default entry, so index 0 always selects the
                // all-members entry.
                lstType.AddRange(MemberProfileManager.Instance.GetAllLxModelList());

                this.TzxComboBoxMemmberType.ItemsSource = lstType;
                this.TzxComboBoxMemmberType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "初始化会员类型出错：" + errMsg, ex);
            }
            finally
            {

            }
        }

        #endregion

        #region --事件--

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            //初始化积分兑换方式
            InitAppMemType();

            //初始化会员类型
            InitMemType();

            //开始时间
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            // The raw times are set first (start of today, now) and then passed through
            // MarketingTime, with true for the start and false for the end, to get the
            // session-aligned range.
            this.dtpEndDate.SelectedDateTime = DateTime.Now;

            //获取场次时间
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);


            //获取积分
            List<mem_integral> lstIntegeral = IntegralManager.Instance.GetIntegralModelList().Where(m => m.i_kind == 6 || m.i_kind == 7 || m.i_kind == 10).ToList();

            //获取单据消费
            DataGridIntegralReport memberExchange = null;

            // Builds the master list from all records of kind 6, 7 or 10. Because of that filter,
            // i_kind is never null here, so the .Value below cannot throw.
            foreach (mem_integral item in lstIntegeral)
            {
                // Each record gets its own row wrapper, and the wrapper keeps a reference to the
                // record as IntegralModels.
                memberExchange = new DataGridIntegralReport();

                //订单号
                memberExchange.IntegralModels = item;

                //积分方式
                memberExchange.IntegralWay = this.getMemberJifenTypeName(item.i_kind.Value);

                // Kind 10 shows v_djj_name and i_djj_amount. Kind 6 shows v_lp_name with a fixed
                // amount of "1". Kind 7 leaves both row fields unset.
                if (memberExchange.IntegralModels.i_kind == 10)
                {
                    //类型名称
                    memberExchange.DjjName = memberExchange.IntegralModels.v_djj_name;
                    memberExchange.Amount = memberExchange.IntegralModels.i_djj_amount.ToString();
                }
                else if (memberExchange.IntegralModels.i_kind == 6)
                {
                    //类型名称
                    memberExchange.DjjName = memberExchange.IntegralModels.v_lp_name;
                    memberExchange.Amount = "1";
                }

                // m_memberIntegralLists is filled only here. Later searches filter this list and
                // do not query again, so new records appear only when the window is reopened.
                m_memberIntegralLists.Add(memberExchange);
            }

            //指定时间内的
            MemberIntegralDataLists = new ObservableCollection<DataGridIntegralReport>(m_memberIntegralLists.Where(
                        m => m.IntegralModels.t_create_time > (dtpStartDate.SelectedDateTime) &&
                            m.IntegralModels.t_create_time < ( dtpEndDate.SelectedDateTime)));
            // The time filter above is strict on both ends; a record created exactly at the start
            // time is left out. Totals are written only when rows exist, so an empty first view
            // leaves the labels untouched.
            if (MemberIntegralDataLists != null && MemberIntegralDataLists.Count > 0)
            {
                //总金额
                TotalAmountExchange.Content = MemberIntegralDataLists.Sum(m => m.IntegralModels.f_exchange_money);

                //总积分
                TotalPoints.Content = MemberIntegralDataLists.Sum(m => m.IntegralModels.f_value);
            }

            //设置加载动画的显示状态
            IsBusyVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 导出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click_1(object sender, RoutedEventArgs e)
        {
            // Exports whatever TzxDataGrid currently shows, using LoadingMask during the export.
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGrid, LoadingMask);
            // The log entry names the current user by v_name and v_no and is written after the
            // export call returns.
            string descript = string.Format("用户:{0}({1})进行了导出兑换明细的操作", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("积分管理-->【兑换明细】", descript, 0);
        }
        /// <summary>
        /// 查询积分兑换报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click_1(object sender, RoutedEventArgs e)
        {
            // With an empty master list the search does nothing, and the busy mask is never shown.
            if (m_memberIntegralLists == null || m_memberIntegralLists.Count == 0) return;

            //获取当前搜索条件
            int index = TzxComboBoxMemExchange.SelectedIndex;
            // All control values are read here on the UI thread, before the task starts, because
            // the task must not touch these controls directly.
            DateTime dtStart = dtpStartDate.SelectedDateTime;
            DateTime dtEnd = dtpEndDate.SelectedDateTime;
            string condition = txtSearch.Text.Trim();

            // Shows the mask before the task starts. Only the BeginInvoke at the end of the task
            // collapses it.
            this.IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(new Action(delegate()
            {
                //操作类型
                ObservableCollection<DataGridIntegralReport> lstOperations = null;
                // Index 0, or -1 with nothing selected, takes the whole master list without a kind
                // filter.
                if (index == 1)
                {
                    //兑换卡卷
                    lstOperations = new ObservableCollection<DataGridIntegralReport>(m_memberIntegralLists.Where(m => m.IntegralModels.i_kind == 6));
                }
                else if (index == 2)
                {
                    //兑换礼品
                    lstOperations = new ObservableCollection<DataGridIntegralReport>(m_memberIntegralLists.Where(m => m.IntegralModels.i_kind == 7));
                }
                else if (index == 3)
                {
                    //转换余额
                    lstOperations = new ObservableCollection<DataGridIntegralReport>(m_memberIntegralLists.Where(m => m.IntegralModels.i_kind == 10));
                }
                else
                {
                    //全部
                    lstOperations = m_memberIntegralLists;
                }

                //指定时间内的
                lstOperations = new ObservableCollection<DataGridIntegralReport>(lstOperations.Where(
                            m => m.IntegralModels.t_create_time > (dtStart) &&
                                m.IntegralModels.t_create_time < (dtEnd)));

                //会员类型
                if (this.SelectMemberTyoeData != null && this.SelectMemberTyoeData.pk > 0)
                {
                    // Member type is matched by the record's v_hy_lx_no against the selected
                    // type's v_no. The property is read inside the lambda, so each row reads it
                    // again.
                    lstOperations = new ObservableCollection<DataGridIntegralReport>(lstOperations.Where(
                                m => m.IntegralModels.v_hy_lx_no == this.SelectMemberTyoeData.v_no));
                }

                // Rewrites DjjName and Amount with the same rule used on load. The rows are shared
                // with the master list, so these changes persist there as well.
                foreach (DataGridIntegralReport item in lstOperations)
                {
                    if (item.IntegralModels.i_kind == 10)
                    {
                        //类型名称
                        item.DjjName = item.IntegralModels.v_djj_name;
                        item.Amount = item.IntegralModels.i_djj_amount.ToString();
                    }
                    else if (item.IntegralModels.i_kind == 6)
                    {
                        //类型名称
                        item.DjjName = item.IntegralModels.v_lp_name;
                        item.Amount = "1";
                    }
                }

                //会员姓名、编号或卡号
                var list = lstOperations.Where(
                            m => (m.IntegralModels.v_hy_name ?? string.Empty).Contains(condition) ||
                                (m.IntegralModels.v_hy_no ?? string.Empty).Contains(condition) ||
                                (m.IntegralModels.v_card_no ?? string.Empty).Contains(condition));

                // Text filter: an empty condition matches every row, because Contains("") is true.
                // Null member fields are treated as empty strings. For example, "123" keeps a row
                // whose card number is "A1234".
                this.MemberIntegralDataLists = new ObservableCollection<DataGridIntegralReport>(list);

                // The totals are rewritten after every search. A search with no hits shows the
                // sums of an empty list.
                if (this.MemberIntegralDataLists != null)
                {
                    // The label updates run through Dispatcher.Invoke, which blocks the task until
                    // the UI thread has written each total.
                    this.TotalAmountExchange.Dispatcher.Invoke(() =>
                    {
                        //总金额
                        this.TotalAmountExchange.Content = this.MemberIntegralDataLists.Sum(m => m.IntegralModels.f_exchange_money);
                    });

                    this.TotalPoints.Dispatcher.Invoke(() =>
                    {
                        //总积分
                        this.TotalPoints.Content = this.MemberIntegralDataLists.Sum(m => m.IntegralModels.f_value);
                    });
                }

                // Background priority lets queued UI work, such as the grid refresh, run before
                // the mask is hidden.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                {
                    this.IsBusyVisibility = Visibility.Collapsed;
                }));
            }));
        }

        /// <summary>
        /// Enter in the search box runs the same search. Null sender and args are fine because the
        /// handler ignores both.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                BtnSearch_Click_1(null, null);
            }
        }

        /// <summary>
        /// 获取会员积分方式名称
        /// </summary>
        public string getMemberJifenTypeName(int status)
        {
            // Any kind outside 1 to 10 falls back to the same label as case 1. For example, 0 or
            // 11 both return the starting value.
            string typeName = "全部积分兑换";
            switch (status)
            {
                case 1:
                    typeName = "全部积分兑换";
                    break;
                case 2:
                    typeName = "购物";
                    break;
                case 3:
                    typeName = "折现";
                    break;
                case 4:
                    typeName = "削分";
                    break;
                case 5:
                    typeName = "续卡";
                    break;
                case 6:
                    typeName = "兑换卡券";
                    break;
                case 7:
                    typeName = "兑换礼品";
                    break;
                case 8:
                    typeName = "清零";
                    break;
                case 9:
                    typeName = "调整积分";
                    break;
                case 10:
                    typeName = "积分兑换金额";
                    break;
            }
            return typeName;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click_1(object sender, RoutedEventArgs e)
        {
            //标题
            string title = this.Title;
            // Printing needs at least one shown row. Otherwise a message is shown and nothing is
            // printed.
            if (MemberIntegralDataLists == null || MemberIntegralDataLists.Count == 0)
            {
                MessageBoxHelper.Show("报表数据为空,无需打印！", "报表查询");
                return;
            }
            else
            {
                //备注
                string remark = "";
                DateTime start = this.dtpStartDate.SelectedDateTime;
                DateTime end = this.dtpEndDate.SelectedDateTime;
                // The remark uses the pickers' current values, which may have changed since the
                // last search.
                remark = "统计时间:" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                remark +=  " 到 " + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");

                // Prints the grid on A4 with the window title and the time-range remark.
                VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(TzxDataGrid, title, remark,"",false,true);
            }
        }
        #endregion
    }
}

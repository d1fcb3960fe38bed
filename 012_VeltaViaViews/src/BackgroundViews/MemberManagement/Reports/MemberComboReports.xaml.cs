/*
 * A WPF report window that lists member time-recharge records of type 3 whose revocation type is
 * 0, within a date range, and can narrow them by search text and payment way. Loading the window
 * fills the payment-way combo and runs the first query. SelectDataGrid fetches and filters the
 * records, then hands row building, a totals row and sorting to the UI dispatcher. Selecting a row
 * loads its package records into a second grid, and selecting a package loads its time details
 * into a third. The window is its own DataContext, so each property setter raises change
 * notification for the bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QuaviNex.Log;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberComboReports.xaml 的交互逻辑
    /// </summary>
    public partial class MemberComboReports : WindowBase
    {

        #region 私有变量
        /// <summary>
        /// 加载状态
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// Rows shown in the main grid; SelectDataGrid clears it and BindingGridInfo refills it on
        /// every query.
        /// </summary>
        private ObservableCollection<DataGridMemberRevocationSetting> _memModelDataLists;
        /// <summary>
        /// Row that the selection handler reads to load package details; a row with no
        /// MemItemRecord clears the detail grid.
        /// </summary>
        private DataGridMemberRevocationSetting _selectMemModelData;
        /// <summary>
        /// Holds the member list fetched when the window loads.
        /// </summary>
        private List<mem_data> _memDataLists;

        #endregion

        #region 公共属性
        public List<mem_data> m_MemDateLists;

        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        public ObservableCollection<DataGridMemberRevocationSetting> MemModelDataLists
        {
            get { return _memModelDataLists; }
            set { _memModelDataLists = value; OnPropertyChanged("MemModelDataLists"); }
        }

        public DataGridMemberRevocationSetting SelectMemModelData
        {
            get { return _selectMemModelData; }
            set { _selectMemModelData = value; OnPropertyChanged("SelectMemModelData"); }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// Both bound values are created before InitializeComponent, so the bindings start against
        /// a non-null collection and row.
        /// </summary>
        public MemberComboReports()
        {
            MemModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>( );
            SelectMemModelData = new DataGridMemberRevocationSetting();

            _memDataLists = new List<mem_data>();
            InitializeComponent();
            // Binding against the window itself lets XAML reach MemModelDataLists,
            // SelectMemModelData and IsBusyVisibility directly.
            DataContext = this;
        }
        #endregion

        #region 控件公共事件
        /// <summary>
        /// 页面加载函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winMemberSummaryReports_Loaded(object sender, RoutedEventArgs e)
        {
            // Today's start and the current moment are the defaults before both values pass
            // through MarketingTime.GetMarketingTime, with true for the start and false for the
            // end.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            _memDataLists = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getAllZLList();
            //默认开始时间和结束时间
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime,false);
            // Must run before the first query, because BindingGridInfo reads the combo's
            // SelectedIndex and Text and expects index 0 to be the all-types entry.
            GetPaymentWay();
            SelectDataGrid(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, "");
        }
        #endregion

        #region 控件功能
        /// <summary>
        /// 查询功能
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="strWhere">查询条件</param>
        private void SelectDataGrid(DateTime start, DateTime end, string strWhere)
        {
            try
            {
                #region 变量
                // The old rows are cleared synchronously, before the new records are fetched.
                MemModelDataLists.Clear();

                List<mem_recharge_time_record> Lists = new List<mem_recharge_time_record>();

                // Fetching and the type filters run on the calling thread; only row building is
                // deferred.
                Lists = MemberProfileManager.Instance.GetTimeRechargeModelList(start, end).Where(p => p.i_type == 3 && p.i_revocation_type == 0).ToList();

                if (!string.IsNullOrEmpty(strWhere))
                {
                    // The match is a case-sensitive substring test on the member number, name or
                    // card number, with null fields treated as empty. For example, "138" keeps any
                    // record whose card number contains "138".
                    Lists = Lists.Where(p => (p.v_hy_lx_no ?? "").Contains(strWhere) || (p.v_hy_name ?? "").Contains(strWhere) || (p.v_card_no ?? "").Contains(strWhere)).ToList();
                }

                #endregion

                // Shown here and hidden in the dispatcher callback's finally block, so it stays
                // visible until the rows are built, even when building fails.
                IsBusyVisibility = Visibility.Visible;

                // The background task only posts work back to the UI dispatcher at Background
                // priority. The grid and combo are touched there on the UI thread, and the window
                // can render the busy indicator before that work runs.
                Task.Factory.StartNew(new Action(
                       () =>
                       {
                           Application.Current.Dispatcher.BeginInvoke
                           (System.Windows.Threading.DispatcherPriority.Background, new Action(
                               () =>
                               {
                                   try
                                   {
                                   //从数据库得到数据
                                   if (Lists != null && Lists.Count > 0)
                                   {
                                       // If no records match, this is skipped, so no rows and no
                                       // totals row are added.
                                       BindingGridInfo(Lists, start, end);
                                   }

                                   //排序
                                   MemModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>(MemModelDataLists.OrderByDescending(p => p.DateTime));
                                   }
                                   catch (Exception ex)
                                   {
                                       // The inner exception's message is preferred when there is
                                       // one. Rows added before the failure stay in the list.
                                       string errorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                                       LogHelper.WriteErrorLog(this.GetType(), " 方法名：SelectDataGrid,异常信息：" + errorMessage, ex);
                                   }
                                   finally
                                   {
                                       IsBusyVisibility = Visibility.Collapsed;
                                   }
                               }));

                       }
                       ));
            }
            catch (Exception ex)
            {
                string errorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), " 方法名：SelectDataGrid,异常信息：" + errorMessage, ex);
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="Lists">数据</param>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        private void BindingGridInfo(List<mem_recharge_time_record> Lists, DateTime start, DateTime end)
        {
            // Index 0 is the all-types entry added by GetPaymentWay; any higher index filters by
            // payment way.
            int type = comboBoxPaymentWay.SelectedIndex;

            DataGridMemberRevocationSetting model = null;

            List<emp_commission_record> eommission = null;

            // Package records for the whole range are fetched once here and matched to each
            // recharge by i_correlate_pk, rather than queried per record.
            List<mem_recharge_package_record> rechargeTimcPackageAllList = MemberProfileManager.Instance.GetModelListRechargePackageByTime(start, end);
            #region 循环取数据
            foreach (var item in Lists)
            {

                if (type > 0)
                {
                    string pkType = comboBoxPaymentWay.Text;
                    // A substring test against the combo's text, so a payment-way name contained
                    // in another name matches both.
                    if (!item.v_pay_kind_name.Contains(pkType))
                    {
                        continue;
                    }
                }
                model = new DataGridMemberRevocationSetting();

                model.No = item.v_hy_no;
                model.Name = item.v_hy_name;
                model.LxName = item.v_hy_lx_name;
                // The .Value reads throw if the pay time or amount is null. The exception is
                // caught and logged by SelectDataGrid's dispatcher callback.
                model.DateTime = item.t_pay_time.Value;
                model.DateTimeStr = item.t_pay_time.Value.ToString("yyyy/MM/dd");
                model.CardNo = item.v_card_no;
                model.CzMoney = item.f_pay_money.Value.ToString();
                // CcMoney keeps the numeric amount that GetTotalData adds up, while CzMoney is its
                // display string.
                model.CcMoney = item.f_pay_money.Value;
                model.CzTotal = "0";
                //汇总时长
                if (rechargeTimcPackageAllList != null && rechargeTimcPackageAllList.Count > 0)
                {
                    // Where/ToList never yields null, so a record with no linked packages sums to
                    // 0. For example, packages of 60 and 30 give CzTotal "90" and CzTotalTime 90.
                    var memRechargeTimePackageList = rechargeTimcPackageAllList.Where(p => p.i_correlate_pk == item.pk).ToList();
                    if (memRechargeTimePackageList != null)
                    {
                        model.CzTotal = memRechargeTimePackageList.Sum(p => p.i_package_time.Value).ToString();

                        model.CzTotalTime = memRechargeTimePackageList.Sum(p => p.i_package_time.Value);
                    }
                }

                model.CardNo = item.v_card_no;
                model.CzMoney = item.f_pay_money.Value.ToString();
                model.PayMentStyle = item.v_pay_kind_name;
                if (item.i_type == 0)
                {
                    model.Revocation = "(充值撤销)";
                    eommission = EmployeeManager.Instance.GetEommissionRecordCorrelatePkModelList(item.pk, 2);
                    foreach (var comm in eommission)
                    {
                        model.StaffName = model.StaffName + comm.v_staff_name + "(" + comm.f_money + "),";
                    }
                }
                else if (item.i_type == 3)
                {
                    model.Revocation = "(充值退款)";
                    // Commission records are looked up by the recharge pk with kind 3. Each one is
                    // appended as "name(money),"; staff A with 10 and B with 5 give "A(10),B(5),",
                    // with a trailing comma.
                    eommission = EmployeeManager.Instance.GetEommissionRecordCorrelatePkModelList(item.pk, 3);
                    foreach (var comm in eommission)
                    {
                        model.StaffName = model.StaffName + comm.v_staff_name + "(" + comm.f_money + "),";
                    }
                }
                // The source record is kept on the row so the selection handler can load its
                // package details.
                model.MemItemRecord = item;
                model.OperationName = item.v_operator_name;
                MemModelDataLists.Add(model);
            }
            #endregion
            #region 设置数据选中行
            if (MemModelDataLists != null && MemModelDataLists.Count > 0)
            {
                // Selecting the first row before the totals row is appended makes the detail grids
                // load for a real record.
                dataGrid.SelectedIndex = 0;
                GetTotalData();
            }
            #endregion
        }
        /// <summary>
        /// 合计数据
        /// </summary>
        private void GetTotalData()
        {
            // Only reached when rows exist, so a query with no matches shows no totals row.
            if (MemModelDataLists != null && MemModelDataLists.Count > 0)
            {
                DataGridMemberRevocationSetting model = new DataGridMemberRevocationSetting();

                // The totals row has no MemItemRecord, so selecting it clears the package grid.
                // For example, amounts 100 and 50 with times 60 and 30 give CzMoney "150" and
                // CzTotal "90".
                model.CardNo = "合计";
                model.CcMoney = MemModelDataLists.Sum(p => p.CcMoney);
                model.CzTotal = MemModelDataLists.Sum(p => p.CzTotalTime).ToString();
                model.CzMoney = model.CcMoney.ToString();
                model.DateTimeStr = "";
                MemModelDataLists.Add(model);
            }


        }
        /// <summary>
        /// 得到支付方式
        /// </summary>
        private void GetPaymentWay()
        {
            // Appended on each call; Loaded calls this once.
            comboBoxPaymentWay.Items.Add("所有类型");
            List<base_cashier_way> cashWays = CashierWayManager.Instance.GetCashierWayModelList();
            if (cashWays != null && cashWays.Count > 0)
            {
                // Cashier ways with payment type 6 are left out of the combo.
                cashWays = cashWays.Where(p => p.i_payment_type != 6).ToList();
                if (cashWays != null && cashWays.Count > 0)
                {
                    foreach (var cashWay in cashWays)
                    {
                        comboBoxPaymentWay.Items.Add(cashWay.v_payment_way);
                    }
                }

            }
            comboBoxPaymentWay.SelectedIndex = 0;
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // After the export helper runs, a system log entry records the export together with
            // the current user's name and number.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            string contentText = string.Format(@"用户：{0}，用户编号：{1}，会员报表管理模块，充值撤销报表导出数据", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("会员管理", contentText, 0);
        }
        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The search text is trimmed, and an empty result means no text filter is applied.
            string strWhere = txtSearch.Text.Trim();
            SelectDataGrid(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, strWhere);
        }
        /// <summary>
        /// 条件查询回车事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same query as the search button; other keys are ignored.
            if (e.Key == Key.Enter)
            {
                string strWhere = txtSearch.Text.Trim();
                SelectDataGrid(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, strWhere);
            }
        }

        /// <summary>
        /// 类型选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This reads the bound SelectMemModelData, not the event arguments. The totals row or
            // an empty selection clears the package grid and stops here.
            if (SelectMemModelData == null || SelectMemModelData.MemItemRecord == null)
            {
                TzxTCDataGrid.ItemsSource = null;
                return;
            }
            List<mem_recharge_package_record> memItemDetail = MemberProfileManager.Instance.GetModelListRechargePackageCorrelatePkDetail(SelectMemModelData.MemItemRecord.pk);
            TzxTCDataGrid.ItemsSource = memItemDetail;
            if (memItemDetail != null && memItemDetail.Count > 0)
            {
                // Selecting the first package triggers TzxDataGridSale_SelectionChanged, which
                // fills the time-detail grid.
                TzxTCDataGrid.SelectedIndex = 0;
            }

        }

        private void TzxDataGridSale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared package selection, including the null ItemsSource set above, also empties
            // the time-detail grid.
            if (TzxTCDataGrid.SelectedItem == null || SelectMemModelData == null)
            {
                TzxDataGrid.ItemsSource = null;
                return;
            }
            mem_recharge_package_record memPackageRecord = TzxTCDataGrid.SelectedItem as mem_recharge_package_record;
            if (memPackageRecord == null)
            {
                TzxDataGrid.ItemsSource = null;
                return;
            }
            // The time details are looked up by both the recharge record's pk and the package pk.
            // i_package_pk.Value throws if the package pk is null.
            List<mem_recharge_time_detail_record> memTimePackageDetail = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePackagePkDetail(SelectMemModelData.MemItemRecord.pk, memPackageRecord.i_package_pk.Value);
            TzxDataGrid.ItemsSource = memTimePackageDetail;
        }
        #endregion
    }
}

/*
 * Builds a cashier summary report window. It lists bill payments and member recharge records in a
 * chosen time range, filtered by operator or employee and by payment way, and shows the row count
 * and total amount. Loading, searching, pressing Enter and refreshing all call beginLoadData,
 * which clears CashierDailyModelList and queues loadDataGrids on the UI dispatcher. loadDataGrids
 * fetches and filters the records and, in operator mode, passes the member records to
 * loadMemberPayment. The window is its own DataContext, so the bound lists and IsBusyVisibility
 * drive the combo boxes, grid and busy indicator. Both radio buttons rebuild UserModelList with a
 * leading 全部 entry whose pk is -1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro.BLL.BillsManagement;
using FenteTia.Controls.DataGrids;
using GarviTro;
using FenteTia.Controls.Loadings;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using System.Threading.Tasks;
using VeltaVia.Modules.PrintHelper;

using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using NPOI.Util;
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// CashierSummaryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CashierSummaryWindow : WindowBase
    {
        /// <summary>
        /// Starts Visible so the busy indicator shows until the first load finishes or fails.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;
        /// <summary>
        /// 显示/隐藏 显示系统正忙图标
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Rows shown in the grid. beginLoadData clears it, then loadDataGrids appends bill rows
        /// and loadMemberPayment appends member rows after them. The count and total labels are
        /// computed from this list after each load.
        /// </summary>
        private ObservableCollection<CashierDailyModel> _cashierDailyModelList = new ObservableCollection<CashierDailyModel>();
        /// <summary>
        /// 当日营业信息列表
        /// </summary>
        public ObservableCollection<CashierDailyModel> CashierDailyModelList
        {
            get { return _cashierDailyModelList; }
            set { _cashierDailyModelList = value; OnPropertyChanged("CashierDailyModelList"); }
        }

        /// <summary>
        /// 缴费账目列表
        /// </summary>
        private List<bill_payment> paymentLists = new List<bill_payment>();
        /// <summary>
        /// 用户实例列表
        /// </summary>
        private ObservableCollection<base_user_account> _userModelList = new ObservableCollection<base_user_account>();
        /// <summary>
        /// 用户实例列表
        /// </summary>
        public ObservableCollection<base_user_account> UserModelList
        {
            get { return _userModelList; }
            set { _userModelList = value; OnPropertyChanged("UserModelList"); }
        }

        private List<base_cashier_way> _payWayModelList = new List<base_cashier_way>();
        /// <summary>
        /// 缴费方式实例列表
        /// </summary>
        public List<base_cashier_way> PayWayModelList
        {
            get { return _payWayModelList; }
            set { _payWayModelList = value; OnPropertyChanged("PayWayModelList"); }
        }

        /// <summary>
        /// 主窗口实例
        /// </summary>
        public CashierSummaryWindow()
        {
            InitializeComponent();
            //将当前窗体作为数据上下文绑定
            this.DataContext = this;
        }

        /// <summary>
        /// 窗体加载  初始化时间段、操作员、缴费方式并查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winCashierSummary_Loaded(object sender, RoutedEventArgs e)
        {
            // The start picker begins at midnight today and the end picker at the current time.
            // Both are then replaced by GetMarketingTime, with true for the start and false for
            // the end.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // The 全部 entry with pk -1 goes first so that index 0 selects it. The loader reads -1
            // as every record with a positive operator pk.
            UserModelList.Clear();
            //添加"全部"项
            base_user_account item = new base_user_account();
            item.pk = -1;
            item.v_name = "全部";
            UserModelList.Add(item);
            cmbCashier.SelectedIndex = 0;

            var userModelList = LoginManager.Instance.GetAccountModelList();
            foreach (var itemUser in userModelList)
            {
                UserModelList.Add(itemUser);
            }

            //添加"全部"缴费方式
            base_cashier_way payWayItem = new base_cashier_way();
            payWayItem.pk = -1;
            payWayItem.v_payment_way = "全部";
            PayWayModelList.Add(payWayItem);
            cmbPaymentType.SelectedIndex = 0;

            var payWayList = CashierWayManager.Instance.GetCashierWayModelList();
            PayWayModelList.AddRange(payWayList);

            // The operator/employee switch is made visible only when isAllowUpload returns true;
            // otherwise it keeps the visibility set in the markup.
            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload())
            {
                gridOperOrEmp.Visibility = Visibility.Visible;
            }

            // The first load always uses operator mode (0), whatever the radio buttons show.
            beginLoadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime,
                            int.Parse(cmbCashier.SelectedValue.ToString()), int.Parse(cmbPaymentType.SelectedValue.ToString()),
                            0);
        }

        /// <summary>
        /// 清空列表并在后台调度加载数据，完成后统计笔数和合计金额
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="userPk">操作员pk</param>
        /// <param name="payWayPK">缴费方式pk</param>
        /// <param name="operType">0:操作员，1：员工</param>
        private void beginLoadData(DateTime start, DateTime end, int userPk, int payWayPK, int operType)
        {
            // Clearing happens here, on the calling UI thread, so the grid is empty before the
            // queued load starts appending.
            CashierDailyModelList.Clear();
            IsBusyVisibility = Visibility.Visible;
            // The task only queues work: the whole load runs inside the Dispatcher call on the UI
            // thread, which loadDataGrids needs because it touches labels and the bound
            // ObservableCollection. Background priority is below rendering, so the busy indicator
            // can be drawn first.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                      try
                      {
                        loadDataGrids(start, end, userPk, payWayPK, operType);
                        // The count and the sum of YSMoney are taken after the member rows are
                        // added, so negative member rows reduce the total. For example, a 50.00
                        // bill plus a 20.00 type-4 recharge shows 2 rows and 30.00.
                        lbOperationCount.Content = CashierDailyModelList.Count().ToString();
                        lbFKTotalMoney.Content = CashierDailyModelList.Sum(m => m.YSMoney).ToString("0.00");
                        IsBusyVisibility = Visibility.Collapsed;
                      }
                      catch (Exception ex)
                      {
                          // Logs the inner exception's message when there is one. Rows added
                          // before the failure stay in the grid, but the count and total labels
                          // keep their previous values.
                          string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                          LogHelper.WriteErrorLog(typeof(CashierSummaryWindow), "加载收银汇总数据出错:" + msg, ex);
                          IsBusyVisibility = Visibility.Collapsed;
                      }
                    }));
                }
                catch (Exception ex)
                {
                    // Catches only failures while queuing the dispatcher call; errors inside the
                    // load are handled by the inner catch.
                    string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(CashierSummaryWindow), "加载收银汇总数据出错:" + msg, ex);
                    IsBusyVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// 根据时间段/操作员/缴费方式 获取数据
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <param name="userPk">操作员pk</param>
        /// <param name="payWayPK">缴费方式pk</param>
        /// <param name="operType">0:操作员，1：员工</param>
        public void loadDataGrids(DateTime start, DateTime end, int userPk, int payWayPK, int operType)
        {
            //时间段查询账单项
            paymentLists = BillsManager.Instance.GetTimeBillPaymentModelList(start, end);
            //会员模块充值记录列表
            var m_recordLists = MemberProfileManager.Instance.getTimeHyczModelList(start, end).Where(e => e.f_benci_money != null && e.i_revocation_type == 0).ToList();
            //会员模块次卡充值记录列表
            var m_recordTimeLists = MemberProfileManager.Instance.GetTimeRechargeModelList(start, end).Where(e => e.f_pay_money != null).ToList();

            // A userPk of -1 (全部) keeps every record with a positive operator pk, or a positive
            // staff pk in employee mode. Negative values other than -1 apply no person filter at
            // all.
            if (userPk == -1)//所有账户
            {

                if (operType == 1)
                {
                    paymentLists = paymentLists.Where(e => e.i_operator_staff_pk > 0).ToList();
                }
                else
                {
                    paymentLists = paymentLists.Where(e => e.i_operator_pk > 0).ToList();
                }

                // Member records are always filtered by i_operator_pk, even in employee mode,
                // where they are not shown.
                m_recordLists = m_recordLists.Where(e => e.i_operator_pk > 0).ToList();
                m_recordTimeLists = m_recordTimeLists.Where(e => e.i_operator_pk > 0).ToList();

            }
            else if (userPk >= 0) // 选择具体操作员
            {
                // In employee mode the combo holds employee pks, so bills are matched on
                // i_operator_staff_pk; in operator mode they are matched on i_operator_pk.
                if (operType == 1)
                {
                    paymentLists = paymentLists.Where(e => e.i_operator_staff_pk == userPk).ToList();
                }
                else
                {
                    paymentLists = paymentLists.Where(e => e.i_operator_pk == userPk).ToList();
                }
                m_recordLists = m_recordLists.Where(e => e.i_operator_pk == userPk).ToList();
                m_recordTimeLists = m_recordTimeLists.Where(e => e.i_operator_pk == userPk).ToList();
            }

            // The 全部 payment way has pk -1, so it skips this block. Bills match on the cashier-way
            // pk, while member records carry only a pay-kind name and are matched against the
            // way's v_payment_way.
            if (payWayPK > 0)
            {
                paymentLists = paymentLists.Where(e => e.i_cashierway_pk == payWayPK).ToList();
                var payway = CashierWayManager.Instance.GetCashierWayModel(payWayPK);
                // If the way cannot be found, the method returns before adding any row. The grid
                // stays empty and the lbDJQ labels keep their previous state.
                if (payway == null) return;
                m_recordLists = m_recordLists.Where(e => e.v_pay_kind_name == payway.v_payment_way).ToList();
                m_recordTimeLists = m_recordTimeLists.Where(e => e.v_pay_kind_name == payway.v_payment_way).ToList();
            }

            CashierDailyModel model = null;

            //添加到DataGrid项目
            if (paymentLists != null && paymentLists.Count > 0)
            {
                // Sum of the per-bill counts of all type-6 bills in this result; it drives the
                // lbDJQ labels below.
                int DjqCount = 0;
                foreach (var item in paymentLists)
                {

                    model = new CashierDailyModel();
                    if (operType == 1)
                    {
                        model.UserNo = item.v_operator_staff_name;
                    }
                    else
                    {
                        model.UserNo = item.v_operator_name;
                    }

                    // Type-6 bills show a count in their name: f_amount converted to int, or 1
                    // when f_amount is 0. For example, a bill with f_amount 3 on a way named X
                    // becomes "X(3张)" and adds 3 to DjqCount.
                    if (item.i_type == 6)
                    {
                        int number = 0;
                        if (item.f_amount == 0)
                        {
                            number = 1;
                        }
                        else
                        {
                            number = item.f_amount.ConvertObjectToInt();
                        }
                        DjqCount += number;
                        model.UserName = item.v_cashierway_name + "(" + number.ToString() + "张)";
                    }
                    else
                    {
                        model.UserName = item.v_cashierway_name;
                    }

                    // Bills use the should-income amount. A null value throws here, and the load
                    // stops in beginLoadData's inner catch.
                    model.YSMoney = item.f_should_income_money.Value;
                    model.BillsNo = item.v_bill_no;
                    model.Date = item.t_time;
                    CashierDailyModelList.Add(model);
                }

                // The lbDJQ labels are shown only when DjqCount is positive. When no bill matches,
                // this whole block is skipped and the labels keep the state left by the previous
                // query.
                if (DjqCount > 0)
                {
                    lbDJQInfo.Visibility = Visibility.Visible;
                    lbDJQOperationCount.Visibility = Visibility.Visible;
                    lbDJQOperationCount.Content = DjqCount.ToString();
                }
                else
                {
                    lbDJQInfo.Visibility = Visibility.Collapsed;
                    lbDJQOperationCount.Visibility = Visibility.Collapsed;
                    lbDJQOperationCount.Content = "";
                }
            }

            //操作员查询模式下添加会员充值金额数据
            if (operType == 0)
            {
                // Member recharge rows are added only in operator mode; employee mode lists bills
                // alone.
                loadMemberPayment(m_recordLists, m_recordTimeLists);
            }
        }

        /// <summary>
        /// 添加会员充值金额数据
        /// </summary>
        /// <param name="m_recordLists">普通会员充值记录</param>
        /// <param name="m_recordTimeLists">时效会员充值记录</param>
        public void loadMemberPayment(List<mem_recharge_record> m_recordLists, List<mem_recharge_time_record> m_recordTimeLists)
        {
            CashierDailyModel model = null;

            //普通会员金额信息
            if (m_recordLists != null && m_recordLists.Count > 0)
            {

                foreach (var item in m_recordLists)
                {
                    // Operation types 4, 5 and 8 are made negative so they subtract from the
                    // total, types 9 and 10 are added as stored, and every other type is skipped
                    // because continue moves to the next record. The sign change is written back
                    // to the record objects themselves. Example: type 5 with f_pay_money 100
                    // becomes -100, while -30 stays -30.
                    switch (item.i_operation_type)
                    {
                        case 4:
                        case 5:
                        case 8:
                            if (item.f_benci_money.Value > 0)
                            {
                                item.f_benci_money = -item.f_benci_money.Value;
                            }

                            if (item.f_pay_money.Value > 0)
                            {
                                item.f_pay_money = -item.f_pay_money.Value;
                            }

                            // f_donate_money is nullable here, so a null value fails the
                            // comparison and is left unchanged.
                            if (item.f_donate_money > 0)
                            {
                                item.f_donate_money = -item.f_donate_money.Value;
                            }
                            break;
                        case 9:
                        case 10:
                            break;
                        default: //不收录其他类型
                            continue;
                    }

                    model = new CashierDailyModel();
                    model.UserNo = item.v_operator_name;
                    model.UserName = item.v_pay_kind_name;
                    // The row amount is f_pay_money, not f_benci_money or the donation, and it
                    // must not be null.
                    model.YSMoney = item.f_pay_money.Value;
                    model.Date = item.t_pay_time.Value;
                    // Member rows have no bill number, so the bill column carries the member
                    // number with a label.
                    model.BillsNo = "会员编号:" + item.v_hy_no;
                    CashierDailyModelList.Add(model);
                }
            }

            //时效会员金额信息
            if (m_recordTimeLists != null && m_recordTimeLists.Count > 0)
            {
                foreach (var item1 in m_recordTimeLists)
                {
                    // Type 1 records are skipped, type 2 records are made negative, and every
                    // other type is added with its stored sign.
                    if (item1.i_type == 1)//清除过期次数不算到金额
                    {
                        continue;
                    }

                    if (item1.i_type == 2)
                    {
                        if (item1.f_pay_money > 0)
                        {
                            item1.f_pay_money = -item1.f_pay_money;
                        }
                    }

                    model = new CashierDailyModel();
                    model.UserNo = item1.v_operator_name;
                    model.UserName = item1.v_pay_kind_name;
                    model.YSMoney = item1.f_pay_money.Value;
                    // These records get the paid amount in both YSMoney and YHMoney; only YSMoney
                    // feeds the total label.
                    model.YHMoney = item1.f_pay_money.Value;
                    model.Date = item1.t_pay_time.Value;
                    model.BillsNo = "会员编号:" + item1.v_hy_no;

                    CashierDailyModelList.Add(model);
                }
            }

        }


        // 导出  导出当前进行条件查询的Datagrid上的信息
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {

            // Exports what dataGrid currently shows, then writes a system log entry naming the
            // current user.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            string desc = PublicVariables.CurrentUser.v_name + "发起操作  导出   当前进行条件查询的Datagrid上的信息 ";
            SystemLogger.InsertLoggerToSystem("导出操作", desc);

        }

        /// <summary>
        /// 根据月、年、日的条件控制 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // A checked employee radio button selects staff matching (1). Anything else, including
            // an unset button, selects operator matching (0).
            int operType = ZenrarenRadioButtonEmployee.IsChecked == true ? 1 : 0;

            beginLoadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime,
                            int.Parse(cmbCashier.SelectedValue.ToString()), int.Parse(cmbPaymentType.SelectedValue.ToString()),
                            operType);
            string desc = PublicVariables.CurrentUser.v_name + "发起  查询按钮 ";
            SystemLogger.InsertLoggerToSystem("查询操作", desc);



        }

        /// <summary>
        /// 搜索  快捷键 响应回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchBy_KeyDown(object sender, KeyEventArgs e)
        {
            // Runs the same query as the search button, for Enter only, and writes no system log
            // entry.
            if (e.Key == Key.Enter)
            {
                int operType = ZenrarenRadioButtonEmployee.IsChecked == true ? 1 : 0;
                beginLoadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime,
                                int.Parse(cmbCashier.SelectedValue.ToString()), int.Parse(cmbPaymentType.SelectedValue.ToString()),
                                operType);
            }
        }

        /// <summary>
        /// 选择日期范围改变  加载周期选择的日期范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the window,
            // before the date pickers exist.
            if (dtpStartDate == null || dtpEndDate == null) { return; }
            switch (cmbSelectTime.SelectedIndex)
            {
                // Each preset sets the pickers from midnight of the first day to 23:59:59 of the
                // last, but does not reload; the user must search. An index outside 0 to 4 leaves
                // both dates unchanged.
                case 0://今天
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;

                case 1://昨天
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                // AddMonths keeps the day where it can and otherwise clamps to the month's end. On
                // 31 March, for example, the start becomes the last day of February at 00:00.
                case 2://近一个月
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddMonths(-1)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3://半年
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddMonths(-6)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4://一年
                    dtpStartDate.SelectedDateTime = DateTime.Parse((DateTime.Now.AddYears(-1)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }
        }

        /// <summary>
        /// 刷新  按当前条件重新查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {

            int operType = ZenrarenRadioButtonEmployee.IsChecked == true ? 1 : 0;
            beginLoadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime,
                            int.Parse(cmbCashier.SelectedValue.ToString()), int.Parse(cmbPaymentType.SelectedValue.ToString()),
                            operType);

        }

        /// <summary>
        /// 打印  打印这个界面的datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;

            // Nothing is printed for an empty list; the check uses the bound list, not the grid's
            // rows.
            if (CashierDailyModelList == null || CashierDailyModelList.Count == 0)
            {
                MessageBoxHelper.MessageBoxShowError("当前没有数据,无法打印！");
                return;
            }
            else
            {
                String ldTitle1 = "";
                var componentStr = "";
                // The subtitle holds both picker bounds with date and time. The third text passed
                // to the print call stays empty.
                ldTitle1 = "开始时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH:mm:ss");
                ldTitle1 = ldTitle1 + "       截止时间:" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH:mm:ss");


                PrintReportManager.PrintDataTableForA4(dataGrid, title, ldTitle1, componentStr, false,true);
            }

        }

        /// <summary>
        /// 获取操作员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenRadioButtonOperator_Checked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the person list from login accounts. Clearing resets the selection, so
            // index 0 is set again once 全部 is added.
            UserModelList.Clear();
            //添加"全部"项
            base_user_account item = new base_user_account();
            item.pk = -1;
            item.v_name = "全部";
            UserModelList.Add(item);
            cmbCashier.SelectedIndex = 0;

            var userModelList = LoginManager.Instance.GetAccountModelList();
            foreach (var itemUser in userModelList)
            {
                UserModelList.Add(itemUser);
            }
        }

        /// <summary>
        /// 获取服务员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenRadioButtonEmployee_Checked(object sender, RoutedEventArgs e)
        {
            UserModelList.Clear();
            //添加"全部"项
            base_user_account item = new base_user_account();
            item.pk = -1;
            item.v_name = "全部";
            UserModelList.Add(item);
            cmbCashier.SelectedIndex = 0;

            // Employees are wrapped as base_user_account with only pk and name, so the combo keeps
            // one item type. Their pk is what employee mode matches against i_operator_staff_pk.
            var employeeLists = EmployeeManager.Instance.GetEmployeeInfoModelList();
            foreach (var itemEmp in employeeLists)
            {
                base_user_account acc = new base_user_account();
                acc.pk = itemEmp.pk;
                acc.v_name = itemEmp.v_name;
                UserModelList.Add(acc);
            }
        }
    }
}

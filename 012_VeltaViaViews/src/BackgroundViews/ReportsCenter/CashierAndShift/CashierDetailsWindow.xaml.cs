/*
 * Builds a cash report for a chosen time range, listing checkout bills and, for operators, member
 * card and time-card transactions in one grid with a count and three money totals. The Loaded
 * handler fills the cashier combo, sets the date pickers and runs a first load. The search,
 * refresh and Enter-key handlers then reload using the picked range, the selected pk and the
 * operator/employee radio choice. beginLoadDataGrids clears the shared CashierDailyModelList,
 * shows the busy overlay and schedules loadDataGrids, which refills that list; it then writes the
 * totals. Export and print both read the on-screen dataGrid, not the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// CashierDetailsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CashierDetailsWindow : FenteTia.Template.WindowBase
    {
        public CashierDetailsWindow()
        {
            InitializeComponent();

            // Bindings for IsBusyVisibility, CashierDailyModelList and UserModelList resolve
            // against the window itself, which is why each setter raises OnPropertyChanged with
            // the property's name.
            this.DataContext = this;
        }

        /// <summary>
        /// Starts as Visible, so the busy overlay shows from the moment the window opens until the
        /// first load finishes or fails.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;

        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Shared result list: beginLoadDataGrids clears it, loadDataGrids appends rows to it, and
        /// the total labels and PrintData read it afterwards.
        /// </summary>
        private ObservableCollection<CashierDailyModel> _CashierDailyModelList = new ObservableCollection<CashierDailyModel>();
        /// <summary>
        /// 现金日志列表
        /// </summary>
        public ObservableCollection<CashierDailyModel> CashierDailyModelList
        {
            get { return _CashierDailyModelList; }
            set { _CashierDailyModelList = value; this.OnPropertyChanged("CashierDailyModelList"); }
        }

        /// <summary>
        /// 账单查询列表
        /// </summary>
        private List<GarviTro.bill_checkout_info> _SelectBillCheckoutInfoModelList = new List<GarviTro.bill_checkout_info>();

        /// <summary>
        /// 用户列表
        /// </summary>
        private ObservableCollection<GarviTro.base_user_account> _UserModelList = new ObservableCollection<GarviTro.base_user_account>();

        /// <summary>
        /// Source for cmbCashier; index 0 is always a synthetic "全部" entry with pk -1, followed by
        /// operator accounts or, after the employee radio is checked, staff converted to accounts.
        /// </summary>
        public ObservableCollection<GarviTro.base_user_account> UserModelList
        {
            get { return _UserModelList; }
            set { _UserModelList = value; this.OnPropertyChanged("UserModelList"); }
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winCashierDetails_Loaded(object sender, RoutedEventArgs e)
        {
            // Same list rebuild as RadioButtonOperator_Checked: "全部" with pk -1 first, then every
            // login account.
            UserModelList.Clear();
            this.dtpStartDate.SelectedDateTime = System.DateTime.Today;
            this.dtpEndDate.SelectedDateTime = System.DateTime.Now;

            // Start and end are each passed through GetMarketingTime, with true for the start and
            // false for the end, after being seeded with today's midnight and the current moment.
            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            GarviTro.base_user_account u = new GarviTro.base_user_account();
            u.pk = -1;
            u.v_name = "全部";
            UserModelList.Add(u);
            //默认选中
            this.cmbCashier.SelectedIndex = 0;
            List<GarviTro.base_user_account> list = LoginManager.Instance.GetAccountModelList();
            foreach (GarviTro.base_user_account a in list)
            {
                UserModelList.Add(a);
            }
            // The operator/employee switch area is made visible only when isAllowUpload returns
            // true.
            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isAllowUpload())
            {
                this.gridOperOrEmp.Visibility = System.Windows.Visibility.Visible;
            }
            //获取数据
            beginLoadDataGrids(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, int.Parse(this.cmbCashier.SelectedValue.ToString()), 0);
        }
        /// <summary>
        /// 填充 现金日志 datagrid
        /// </summary>
        private void beginLoadDataGrids(DateTime start, DateTime end, int userPk, int operType)
        {
            // Rows are cleared and the overlay shown before scheduling, so the grid is empty while
            // the load is pending.
            IsBusyVisibility = System.Windows.Visibility.Visible;
            CashierDailyModelList.Clear();
            // The task does nothing except post a delegate to the UI dispatcher at Background
            // priority. loadDataGrids itself, and its data queries, therefore run on the UI
            // thread, where touching the labels and the ObservableCollection is allowed.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
            (System.Threading.ThreadStart)(() =>
            {
                try
                {
                this.loadDataGrids(start, end, userPk, operType);
                // Count and totals are computed after loadDataGrids returns. Sums use "f2", so
                // YSMoney values 12.5 and 3 give "15.50". lbXSTotalMoney gets the YSMoney sum,
                // lbSSTotalMoney the YHMoney sum and lbYHTotalMoney the ZKMoney sum.
                this.lbOperationCount.Content = CashierDailyModelList.Count().ToString();
                this.lbXSTotalMoney.Content = CashierDailyModelList.Sum(r => r.YSMoney).ToString("f2");
                this.lbSSTotalMoney.Content = CashierDailyModelList.Sum(r => r.YHMoney).ToString("f2");
                this.lbYHTotalMoney.Content = CashierDailyModelList.Sum(r => r.ZKMoney).ToString("f2");
                IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    string strMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载报表出错：" + strMsg, ex);
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }
            }));
                }
                catch (Exception ex)
                {
                    string strMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载报表出错：" + strMsg, ex);
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }
            });
        }
        /// <summary>
        /// 列表数据
        /// </summary>
        public void loadDataGrids(DateTime start, DateTime end, int userPk, int operType)
        {
            #region 查询 觉收台 账单信息
            //获取现金日志信息
            _SelectBillCheckoutInfoModelList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(start, end);
            #endregion
            #region 查询 会员账单 cashierOperater operType 0为操作员 1 为员工 -1 则为全部
            // Member recharge records are kept only when f_benci_money is set and
            // i_revocation_type is present and equal to 0.
            List<GarviTro.mem_recharge_record> selectResult_Mem_Rechcard = MemberProfileManager.Instance.getTimeHyczModelList(start, end).Where(e => (e.f_benci_money != null) && (e.i_revocation_type.HasValue && e.i_revocation_type.Value == 0)).ToList();

            // Time-card records are kept only when f_pay_money is set.
            List<GarviTro.mem_recharge_time_record> selectResult_Mem_RechCard_TimeCard = MemberProfileManager.Instance.GetTimeRechargeModelList(start, end).Where(e => e.f_pay_money != null).ToList();
            #region 查询全部数据
            // userPk -1 means all users, but rows whose operator pk is 0 or below are still
            // dropped. With operType 1 the bills are matched on i_operator_staff_pk instead of
            // i_operator_pk. Member records always match on i_operator_pk, whatever the operType.
            if (userPk == -1)
            {
                if (operType == 1)
                {
                    _SelectBillCheckoutInfoModelList = _SelectBillCheckoutInfoModelList.Where(e => e.i_operator_staff_pk > 0).ToList();
                }
                else
                {
                    _SelectBillCheckoutInfoModelList = _SelectBillCheckoutInfoModelList.Where(e => e.i_operator_pk > 0).ToList();
                }
                selectResult_Mem_Rechcard = selectResult_Mem_Rechcard.Where(e => e.i_operator_pk > 0).ToList();
                selectResult_Mem_RechCard_TimeCard = selectResult_Mem_RechCard_TimeCard.Where(e => e.i_operator_pk > 0).ToList();
            }
            else if (userPk >= 0)//特定值
            {
                if (operType == 1)
                {
                    _SelectBillCheckoutInfoModelList = _SelectBillCheckoutInfoModelList.Where(e => e.i_operator_staff_pk == userPk).ToList();
                }
                else
                {
                    _SelectBillCheckoutInfoModelList = _SelectBillCheckoutInfoModelList.Where(e => e.i_operator_pk == userPk).ToList();
                }
                selectResult_Mem_Rechcard = selectResult_Mem_Rechcard.Where(e => e.i_operator_pk == userPk).ToList();
                selectResult_Mem_RechCard_TimeCard = selectResult_Mem_RechCard_TimeCard.Where(e => e.i_operator_pk == userPk).ToList();
            }
            #endregion
            CashierDailyModel cashierDailyModel = null;
            if (_SelectBillCheckoutInfoModelList != null)
            {
                if (_SelectBillCheckoutInfoModelList.Count > 0)
                {
                    foreach (GarviTro.bill_checkout_info bcIfo in _SelectBillCheckoutInfoModelList)
                    {
                        cashierDailyModel = new CashierDailyModel();
                        // In the employee view the first column shows the staff name; otherwise it
                        // shows the operator name.
                        if (operType == 1)
                        {
                            cashierDailyModel.UserNo = bcIfo.v_operator_staff_name;
                        }
                        else
                        {
                            cashierDailyModel.UserNo = bcIfo.v_operator_name;
                        }
                        // UserName is filled with the bill number, not a person's name. The four
                        // .Value reads throw if any of those fields is null.
                        cashierDailyModel.UserName = bcIfo.v_bills_no;
                        cashierDailyModel.YSMoney = bcIfo.f_receivable_money.Value;
                        cashierDailyModel.YHMoney = bcIfo.f_actual_income_money.Value;
                        cashierDailyModel.ZKMoney = bcIfo.f_concessions_money.Value;
                        cashierDailyModel.Date = bcIfo.t_create_time.Value;
                        CashierDailyModelList.Add(cashierDailyModel);
                    }
                }
            }
            // Member card and time-card rows are added only in the operator view; with operType 1
            // the grid shows checkout bills only.
            if (operType == 0)
            {
                string cardorder = "";
                if (selectResult_Mem_Rechcard != null)
                {
                    if (selectResult_Mem_Rechcard.Count > 0)
                    {
                        foreach (GarviTro.mem_recharge_record rr in selectResult_Mem_Rechcard)
                        {
                            // Records are changed in place here. For CZ, JF and ZH, positive
                            // amounts are negated, so f_benci_money 100, f_pay_money 80 and
                            // f_donate_money 20 become -100, -80 and -20. CB and TC keep their
                            // signs.
                            switch (rr.i_operation_type)
                            {
                                case (int)GarviTro.Common.EMemOperType.MEM_OPER_CZ:
                                    cardorder = "会员充值卡[" + rr.v_card_no;
                                    if (rr.f_benci_money.Value > 0) rr.f_benci_money = -rr.f_benci_money.Value;
                                    if (rr.f_pay_money.Value > 0) rr.f_pay_money = -rr.f_pay_money.Value;
                                    if (rr.f_donate_money > 0) rr.f_donate_money = -rr.f_donate_money.Value;
                                    break;
                                case (int)GarviTro.Common.EMemOperType.MEM_OPER_JF:
                                    cardorder = "会员积分卡[" + rr.v_card_no;
                                    if (rr.f_benci_money.Value > 0) rr.f_benci_money = -rr.f_benci_money.Value;
                                    if (rr.f_pay_money.Value > 0) rr.f_pay_money = -rr.f_pay_money.Value;
                                    if (rr.f_donate_money > 0) rr.f_donate_money = -rr.f_donate_money.Value;
                                    break;
                                case (int)GarviTro.Common.EMemOperType.MEM_OPER_ZH:
                                    cardorder = "会员账户[" + rr.v_card_no;
                                    if (rr.f_benci_money.Value > 0) rr.f_benci_money = -rr.f_benci_money.Value;
                                    if (rr.f_pay_money.Value > 0) rr.f_pay_money = -rr.f_pay_money.Value;
                                    if (rr.f_donate_money > 0) rr.f_donate_money = -rr.f_donate_money.Value;
                                    break;
                                case (int)GarviTro.Common.EMemOperType.MEM_OPER_CB:
                                    cardorder = "会员包时卡[" + rr.v_card_no;
                                    break;
                                case (int)GarviTro.Common.EMemOperType.MEM_OPER_TC:
                                    cardorder = "会员套餐卡[" + rr.v_card_no;
                                    break;
                                // Any other operation type skips the record. The continue applies
                                // to the foreach, so no row is built for it.
                                default:
                                    continue;
                            }
                            cashierDailyModel = new CashierDailyModel();
                            cashierDailyModel.UserNo = rr.v_operator_name;
                            cashierDailyModel.UserName = cardorder;
                            // YSMoney, YHMoney and ZKMoney take the possibly negated benci, pay
                            // and donate amounts. A missing donate amount becomes 0, while missing
                            // pay money or pay time throws.
                            cashierDailyModel.YSMoney = rr.f_benci_money.Value;
                            cashierDailyModel.YHMoney = rr.f_pay_money.Value;
                            cashierDailyModel.ZKMoney = rr.f_donate_money.GetValueOrDefault();
                            cashierDailyModel.Date = rr.t_pay_time.Value;
                            CashierDailyModelList.Add(cashierDailyModel);
                        }
                    }
                }
                if (selectResult_Mem_RechCard_TimeCard != null)
                {
                    if (selectResult_Mem_RechCard_TimeCard.Count > 0)
                    {
                        foreach (GarviTro.mem_recharge_time_record trr in selectResult_Mem_RechCard_TimeCard)
                        {
                            // Recharge entries are skipped entirely. A card purchase negates a
                            // positive pay amount, for example 50 becomes -50. Every other type is
                            // labelled as a count recharge and keeps its sign.
                            switch (trr.i_type)
                            {
                                case (int)GarviTro.Common.ETimeCardOperType.TIMECRAD_RECHARGE:
                                    continue;
                                case (int)GarviTro.Common.ETimeCardOperType.TIMECRAD_BUY:
                                    cardorder = "会员计时卡开卡[" + trr.v_card_no;
                                    if (trr.f_pay_money > 0) trr.f_pay_money = -trr.f_pay_money;
                                    break;
                                default:
                                    cardorder = "计时卡充次[" + trr.v_card_no;
                                    break;
                            }
                            cashierDailyModel = new CashierDailyModel();
                            cashierDailyModel.UserNo = trr.v_operator_name;
                            cashierDailyModel.UserName = cardorder;
                            // Both money columns take the same pay amount. ZKMoney is not set, so
                            // it stays at the model's default.
                            cashierDailyModel.YSMoney = trr.f_pay_money.Value;
                            cashierDailyModel.YHMoney = trr.f_pay_money.Value;
                            cashierDailyModel.Date = trr.t_pay_time.Value;
                            CashierDailyModelList.Add(cashierDailyModel);
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 导出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever dataGrid currently shows, using LoadingMask as the busy indicator
            // during the save.
            VeltaVia.Modules.Common.ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, this.LoadingMask);
            // The export is logged under the current user's name; PublicVariables.CurrentUser must
            // be set by this point.
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("导出", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "导出了现金日报数据", 0);
        }

        /// <summary>
        /// 查询事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // An unchecked or indeterminate employee radio counts as operator mode (0).
            int isOperator = this.TzxRadioButtonEmployee.IsChecked.GetValueOrDefault() ? 1 : 0;
            beginLoadDataGrids(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, int.Parse(this.cmbCashier.SelectedValue.ToString()), isOperator);
        }
        /// <summary>
        /// 回车搜索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtContent_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a reload; it repeats the search button's logic.
            if (e.Key == Key.Enter)
            {
                int isOperator = this.TzxRadioButtonEmployee.IsChecked.GetValueOrDefault() ? 1 : 0;
                beginLoadDataGrids(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, int.Parse(this.cmbCashier.SelectedValue.ToString()), isOperator);
            }
        }

        /// <summary>
        /// 日期选择变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the selection event firing before both date pickers are assigned.
            if (this.dtpStartDate == null || this.dtpEndDate == null)
            {
                return;
            }
            // Presets only move the pickers and do not reload the grid. Case 0 is today from 00:00
            // to 23:59:59 and case 1 is the whole of yesterday. Cases 2, 3 and 4 start at midnight
            // one month, six months or one year back and end at today's 23:59:59.
            switch (this.cmbSelectTime.SelectedIndex)
            {
                case 0:
                    this.dtpStartDate.SelectedDateTime = System.DateTime.Today;
                    // Building the end time from a formatted date string plus " 23:59:59" relies
                    // on DateTime.Parse reading that pattern under the current culture.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case 2:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }
        }

        /// <summary>
        /// 刷新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh uses the current picker, combo and radio state, exactly like the search
            // button.
            int isOperator = this.TzxRadioButtonEmployee.IsChecked.GetValueOrDefault() ? 1 : 0;
            beginLoadDataGrids(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, int.Parse(this.cmbCashier.SelectedValue.ToString()), isOperator);
        }

        /// <summary>
        /// 打印数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintData(object sender, RoutedEventArgs e)
        {
            string strTitle = this.Title;
            // Printing is refused when there are no rows, so a failed or empty load shows a
            // warning instead of an empty page.
            if (CashierDailyModelList == null || CashierDailyModelList.Count == 0)
            {
                MessageBoxHelper.Show("打印数据为空！", "Warning");
                return;
            }
            string strDate = "";
            DateTime dt1 = dtpStartDate.SelectedDateTime;
            DateTime dt2 = dtpEndDate.SelectedDateTime;

            // Only the date part of each picker appears in the header; the time of day is dropped.
            strDate = "开始日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日");
            strDate += "    结束日期：" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日");
            // Prints the dataGrid contents, not CashierDailyModelList, with the window title as
            // the report title.
            VeltaVia.Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(dataGrid, strTitle, strDate, "", false, true);
        }

        /// <summary>
        /// 操作员单选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonOperator_Checked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the combo from login accounts so the selected pk matches i_operator_pk on
            // the bills. The selection is reset to "全部" before the accounts are appended.
            UserModelList.Clear();
            GarviTro.base_user_account u = new GarviTro.base_user_account();
            u.pk = -1;
            u.v_name = "全部";
            UserModelList.Add(u);
            //默认选中
            this.cmbCashier.SelectedIndex = 0;
            List<GarviTro.base_user_account> list = LoginManager.Instance.GetAccountModelList();
            foreach (GarviTro.base_user_account a in list)
            {
                UserModelList.Add(a);
            }
        }

        /// <summary>
        /// 员工单选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonEmployee_Checked(object sender, RoutedEventArgs e)
        {
            // Staff records are copied into base_user_account objects with only pk and name set,
            // so the same combo and int.Parse path works. In the employee view these pks are
            // matched against i_operator_staff_pk.
            UserModelList.Clear();
            GarviTro.base_user_account u = new GarviTro.base_user_account();
            u.pk = -1;
            u.v_name = "全部";
            UserModelList.Add(u);
            //默认选中
            this.cmbCashier.SelectedIndex = 0;
            List<GarviTro.emp_staff_info> list = EmployeeManager.Instance.GetEmployeeInfoModelList();
            List<GarviTro.base_user_account> modelList = new List<GarviTro.base_user_account>();
            foreach (GarviTro.emp_staff_info a in list)
            {
                GarviTro.base_user_account u1 = new GarviTro.base_user_account();
                u1.pk = a.pk; u1.v_name = a.v_name;
                UserModelList.Add(u1);
            }
           
        }
    }
}

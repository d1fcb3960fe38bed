/*
 * A reporting window that totals member card top-ups and consumption, cashier-way income and
 * payout, and a few business counts for a date range chosen in two pickers. A search captures the
 * picker values, shows a busy indicator and queues three report builders on the UI dispatcher,
 * which must run in their fixed order. The first writes member totals into labels, the second
 * fills the per-way grid and the income lists, and the third reads both to build the combined
 * list. A preset combo box rewrites the pickers, and both ends are then adjusted by the
 * marketing-time helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.LogManager;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry {
    /// <summary>
    /// SynthesisCashierStatisticsReport.xaml 的交互逻辑
    /// </summary>
    public partial class SynthesisCashierStatisticsReport : WindowBase {
        private Visibility _IsBusyVisibility = Visibility.Collapsed;

        /// <summary>
        /// Raises a change notification so the bound busy indicator follows it; the search sets it
        /// Visible and collapses it after all three builders finish.
        /// </summary>
        public Visibility IsBusyVisibility {
            get { return _IsBusyVisibility; }
            set {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Shared between the grid builder and the combined-list builder; the second reads whatever
        /// the first loaded.
        /// </summary>
        public List<GarviTro.base_cashier_way> m_cashierList = null;
        /// <summary>
        /// Top-up records, kept only when they carry an amount and have revocation type 0.
        /// </summary>
        private List<GarviTro.mem_recharge_record> m_listModelMemRechargeRecord = new List<mem_recharge_record>();
        private List<GarviTro.mem_recharge_time_record> m_listModelMemRechargeTimeRecord = new List<mem_recharge_time_record>();
        /// <summary>
        /// Consumption records whose f_xiaofei_money total is subtracted from the member balance.
        /// </summary>
        private List<GarviTro.mem_consumption> m_listModelMemRechargeYearRecord = new List<mem_consumption>();
        /// <summary>
        /// All bill payments in the range; the two lists below split it by sign, and payments of
        /// exactly zero fall into neither.
        /// </summary>
        private List<GarviTro.bill_payment> m_listModelRealizedIncome = new List<bill_payment>();
        private List<GarviTro.bill_payment> m_listModelRealizedIncomeCharge = new List<bill_payment>();
        private List<GarviTro.bill_payment> m_listModelRealizedIncomePayOut = new List<bill_payment>();

        public SynthesisCashierStatisticsReport() {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults the range to today from 00:00:00 to 23:59:59, fills the preset list and runs a
        /// search at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(DateTime.Today.ToString()).AddDays(1).AddSeconds(-1);
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            loadedSelectData();
            // Applied again after the preset list is filled, on whatever the pickers hold at that
            // point.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            BtnSearch_Click(null, null);
        }
        /// <summary>
        /// 加载数据筛选条件
        /// </summary>
        public void loadedSelectData() {
            ZenrarenComboBoxSelectData.Items.Add("今日");
            ZenrarenComboBoxSelectData.Items.Add("昨日");
            ZenrarenComboBoxSelectData.Items.Add("前日");
            ZenrarenComboBoxSelectData.Items.Add("本周");
            ZenrarenComboBoxSelectData.Items.Add("上周");
            ZenrarenComboBoxSelectData.Items.Add("本月");
            ZenrarenComboBoxSelectData.Items.Add("前月");
            ZenrarenComboBoxSelectData.SelectedIndex = 0;
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e) {
            // Read here, on the UI thread, so the queued work uses fixed values even if the
            // pickers change before it runs.
            DateTime startTime = dtpStartDate.SelectedDateTime;
            DateTime endTime = dtpEndDate.SelectedDateTime;
            this.IsBusyVisibility = Visibility.Visible;

            // The worker task only posts the report work back to the dispatcher at Background
            // priority, because every builder touches controls, so the queries still run on the UI
            // thread. The log call runs on the worker and may finish before the reports do.
            Task.Factory.StartNew(() => {
                //在子线程中执行ui线程方法
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => {
                    // The order is required: the third call reads label totals from the first and
                    // the income lists and cashier ways from the second.
                    GetReportsCenter7Report0(startTime, endTime);
                    GetReportsCenter7Report7GetO(startTime, endTime);
                    GetReportsCenter7Report7Rep(startTime, endTime);

                    this.IsBusyVisibility = Visibility.Collapsed;
                }));

                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("综合收银报表", PublicVariables.CurrentUser.v_name + "统计查询了综合收银报表", 0);
            });

        }
        /// <summary>
        /// 7.0会员财务统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        private void GetReportsCenter7Report0(DateTime startTime, DateTime endTime) {
            try {
                //发卡/储值/续次卡/资金转入/时段储值可统计出会员卡充值的现金、信用卡、银行卡、微信、支付宝传递方式及其总额
                //发卡/储值/续次卡/时段储值可统计年卡月卡次卡充值额度
                //会员消费可统计年卡月卡次卡消费额度
                //储值交钱收多少钱样式是发卡储值续卡资金转入-会员消费 例如500+200+300=1000-300
                m_listModelMemRechargeRecord = MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime).Where(e => (e.f_benci_money != null) && (e.i_revocation_type == 0)).ToList();
                m_listModelMemRechargeTimeRecord = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime).Where(e => e.f_pay_money != null).ToList();
                m_listModelMemRechargeYearRecord = MemberProfileManager.Instance.getYearTimeHyxfModelList(startTime, endTime);


                // Fetches all card payment records and filters in memory, with both ends of the
                // range inclusive.
                var list = MemberProfileManager.Instance.GetCardPayRecordModelList().Where(e => e.t_pay_time >= startTime && e.t_pay_time <= endTime).ToList();
                // Pay kind codes used throughout: 0 cash, 1 bank card, 2 WeChat, 3 Alipay, 6 the
                // XZF channel, as the trailing comments name them.
                decimal KKCashTotal = list.Where(e => e.i_pay_kind == 0).Sum(e => e.f_pay_money.Value);//卡卡交易---现金

                decimal KkOtherBRankCardTotal = list.Where(e => e.i_pay_kind == 1).Sum(e => e.f_pay_money.Value);//卡卡交易---银行卡
                decimal KkOtherWeChatTotal = list.Where(e => e.i_pay_kind == 2).Sum(e => e.f_pay_money.Value);//卡卡交易---微信
                decimal KkOtherAlipayTotal = list.Where(e => e.i_pay_kind == 3).Sum(e => e.f_pay_money.Value);//卡卡交易---支付宝

                labelMemKKCash.Content = KKCashTotal.ToString(Constants.money);
                labelMemKKBrankCard.Content = KkOtherBRankCardTotal.ToString(Constants.money);
                labelMemKKWeChat.Content = KkOtherWeChatTotal.ToString(Constants.money);
                labelMemKKAlipay.Content = KkOtherAlipayTotal.ToString(Constants.money);


                // The balance total counts operation type 9 by f_benci_money, while the
                // per-channel sums below group every record by pay kind using f_pay_money, so the
                // two need not agree.
                decimal CZMemTotal = m_listModelMemRechargeRecord.Where(e => e.i_operation_type == 9).Sum(e => e.f_benci_money.Value);//储值
                decimal CZCashTotal = m_listModelMemRechargeRecord.Where(e => e.i_pay_kind == 0).Sum(e => e.f_pay_money.Value);//储值-现金
                decimal CZBrankCardTotal = m_listModelMemRechargeRecord.Where(e => e.i_pay_kind == 1).Sum(e => e.f_pay_money.Value);//储值-银行卡
                decimal CZWeChatTotal = m_listModelMemRechargeRecord.Where(e => e.i_pay_kind == 2).Sum(e => e.f_pay_money.Value);//储值-微信
                decimal CZAlipayTotal = m_listModelMemRechargeRecord.Where(e => e.i_pay_kind == 3).Sum(e => e.f_pay_money.Value);//储值-支付宝
                decimal CZXZFTotal = m_listModelMemRechargeRecord.Where(e => e.i_pay_kind == 6).Sum(e => e.f_pay_money.Value);//储值-消赠费

                labelMemCZBalance.Content = CZMemTotal.ToString(Constants.money);
                labelMemCZCash.Content = CZCashTotal.ToString(Constants.money);
                labelMemCZBrankCard.Content = CZBrankCardTotal.ToString(Constants.money);
                labelMemCZWeChat.Content = CZWeChatTotal.ToString(Constants.money);
                labelMemCZAlipay.Content = CZAlipayTotal.ToString(Constants.money);
                labelMemCZXZF.Content = CZXZFTotal.ToString(Constants.money);




                // Unlike the stored-value block, this balance sums every timed record regardless
                // of pay kind.
                decimal CCMemTotal = m_listModelMemRechargeTimeRecord.Sum(e => e.f_pay_money.Value);
                decimal CCCashTotal = m_listModelMemRechargeTimeRecord.Where(e => e.i_pay_kind == 0 && e.f_pay_money.HasValue).Sum(e => e.f_pay_money.Value);
                decimal CCBrankCardTotal = m_listModelMemRechargeTimeRecord.Where(e => e.i_pay_kind == 1 && e.f_pay_money.HasValue).Sum(e => e.f_pay_money.Value);
                decimal CCWeChatTotal = m_listModelMemRechargeTimeRecord.Where(e => e.i_pay_kind == 2 && e.f_pay_money.HasValue).Sum(e => e.f_pay_money.Value);
                decimal CCAlipayTotal = m_listModelMemRechargeTimeRecord.Where(e => e.i_pay_kind == 3 && e.f_pay_money.HasValue).Sum(e => e.f_pay_money.Value);
                decimal CCXZFTotal = m_listModelMemRechargeTimeRecord.Where(e => e.i_pay_kind == 6 && e.f_pay_money.HasValue).Sum(e => e.f_pay_money.Value);


                labelMemCCBalance.Content = CCMemTotal.ToString(Constants.money);
                labelMemCCCash.Content = CCCashTotal.ToString(Constants.money);
                labelMemCCBrankCard.Content = CCBrankCardTotal.ToString(Constants.money);
                labelMemCCWeChat.Content = CCWeChatTotal.ToString(Constants.money);
                labelMemCCAlipay.Content = CCAlipayTotal.ToString(Constants.money);
                labelMemCCXZF.Content = CCXZFTotal.ToString(Constants.money);

                decimal XFMoneyTotal = m_listModelMemRechargeYearRecord.Sum(e => e.f_xiaofei_money.Value);
                // Shown negated, so consumption reads as a deduction on screen and in the total
                // below.
                labelMemChargeBalance.Content = (-XFMoneyTotal).ToString(Constants.money);


                // Records with pay kind 4 count toward the balance but toward no payment channel.
                decimal jfMemTotal = m_listModelMemRechargeRecord.Where(e => e.i_pay_kind == 4).Sum(e => e.f_benci_money.Value);
                labelMemJFBalance.Content = jfMemTotal.ToString(Constants.money);
                labelMemTotalBalance.Content = (CZMemTotal + CCMemTotal + jfMemTotal + -XFMoneyTotal).ToString(Constants.money);

                // Each channel total adds stored-value, timed and card-to-card parts. For example
                // cash 300 + 100 + 50 shows 350 + 100 = 450. The combined list later parses these
                // label texts back into numbers.
                labelMemTotalCash.Content = (CZCashTotal + CCCashTotal + KKCashTotal).ToString(Constants.money);
                labelMemTotalBrankCard.Content = (CZBrankCardTotal + CCBrankCardTotal + KkOtherBRankCardTotal).ToString(Constants.money);
                labelMemTotalWeChat.Content = (CZWeChatTotal + CCWeChatTotal + KkOtherWeChatTotal).ToString(Constants.money);
                labelMemTotalAlipay.Content = (CZAlipayTotal + CCAlipayTotal + KkOtherAlipayTotal).ToString(Constants.money);
                // No card-to-card part here, since card-to-card sums only cover kinds 0 to 3.
                labelMemTotalXZF.Content = (CZXZFTotal + CCXZFTotal).ToString(Constants.money);



            } catch (Exception ee) {

                // Prefers the inner exception's message. The error is logged and swallowed, so the
                // later builders still run.
                string strError1302 = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "获取综合收银报表出错:" + strError1302, ee);
            }
        }
        /// <summary>
        /// 按收银方式统计收支
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        private void GetReportsCenter7Report7GetO(DateTime startTime, DateTime endTime) {
            // Cleared first so repeated searches do not append rows.
            ZenrarenDataGrid.Items.Clear();

            m_cashierList = CashierWayManager.Instance.GetCashierWayModelList();
            // With no cashier ways the method stops early, leaving the grid empty and the income
            // lists as they were; the next builder checks the same condition and skips them.
            if (m_cashierList == null || m_cashierList.Count == 0)
                return;

            m_listModelRealizedIncome = BillsManager.Instance.GetTimeBillPaymentModelList(startTime, endTime);

            // Splits by sign so income and payout can be shown separately per way.
            m_listModelRealizedIncomeCharge = m_listModelRealizedIncome.Where(e => e.f_realized_income_money > 0).ToList();
            m_listModelRealizedIncomePayOut = m_listModelRealizedIncome.Where(e => e.f_realized_income_money < 0).ToList();

            DataGridGoodsSellMargin dataGrid = null;

            foreach (GarviTro.base_cashier_way m in m_cashierList) {
                dataGrid = new DataGridGoodsSellMargin();
                dataGrid.StrName = m.v_payment_way;
                dataGrid.GrossMargin = m_listModelRealizedIncomeCharge.Where(e => e.i_cashierway_pk == m.pk).Sum(e => e.f_realized_income_money.Value);
                dataGrid.Amount = m_listModelRealizedIncomePayOut.Where(e => e.i_cashierway_pk == m.pk).Sum(e => e.f_realized_income_money.Value);//负数
                dataGrid.Totalmoney = dataGrid.GrossMargin + dataGrid.Amount;
                ZenrarenDataGrid.Items.Add(dataGrid);
            }
        }
        /// <summary>
        /// 获取综合收银报表
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        private void GetReportsCenter7Report7Rep(DateTime startTime, DateTime endTime) {
            try {

                listBoxsGoods.Items.Clear();
                // Without cashier ways only the summary rows are added.
                if (m_cashierList == null || m_cashierList.Count == 0) {
                    GetreportsCenter7Report7New();//获取非资金的综合收银综合报表
                    return;
                }

                // Recomputed from the lists filled by the grid builder rather than read from the
                // grid rows.
                decimal CashierChargeTotal = 0;
                decimal CashierPayOutTotal = 0;

                DataGridGoodsSellMargin dataGrid = null;
                foreach (GarviTro.base_cashier_way m in m_cashierList) {
                    dataGrid = new DataGridGoodsSellMargin();
                    dataGrid.StrName = m.v_payment_way;
                    CashierChargeTotal = m_listModelRealizedIncomeCharge.Where(e => e.i_cashierway_pk == m.pk).Sum(e => e.f_realized_income_money.Value);
                    CashierPayOutTotal = m_listModelRealizedIncomePayOut.Where(e => e.i_cashierway_pk == m.pk).Sum(e => e.f_realized_income_money.Value);
                    // Net bill income first. A member total is added only when v_no exactly equals
                    // one of the five texts below; other ways show bill income alone.
                    dataGrid.Totalmoney = CashierChargeTotal + CashierPayOutTotal;
                    //会员
                    if ("现金".Equals(m.v_no)) {
                        // Parses the label text written by the member builder, so that builder
                        // must have run, and the money format must give text Convert.ToDecimal
                        // accepts.
                        dataGrid.Totalmoney += Convert.ToDecimal(labelMemTotalCash.Content);
                    } else if ("微信".Equals(m.v_no)) {
                        dataGrid.Totalmoney += Convert.ToDecimal(labelMemTotalWeChat.Content);
                    } else if ("支付宝".Equals(m.v_no)) {
                        dataGrid.Totalmoney += Convert.ToDecimal(labelMemTotalAlipay.Content);
                    } else if ("银行卡".Equals(m.v_no)) {
                        dataGrid.Totalmoney += Convert.ToDecimal(labelMemTotalBrankCard.Content);
                    } else if ("信轩付".Equals(m.v_no)) {
                        dataGrid.Totalmoney += Convert.ToDecimal(labelMemTotalXZF.Content);
                    }
                    listBoxsGoods.Items.Add(dataGrid);
                }

                // Summary rows always come after the per-way rows.
                GetreportsCenter7Report7New();//获取非资金的综合收银综合报表
            } catch (Exception ee) {

                string strError1302 = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "获取获取综合收银报表综合报表出错:" + strError1302, ee);
            }

        }

        /// <summary>
        /// Adds four summary rows: the rounding amount from checkouts, revenue from orders with
        /// status 4, the count of timed records with type 1, and the count of members created in
        /// the range. The last two store counts in Totalmoney. Dates come straight from the
        /// pickers, not from the values captured at search time.
        /// </summary>
        private void GetreportsCenter7Report7New() {
            List<GarviTro.bill_checkout_info> bcIList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            List<GarviTro.bill_order_data> biList = BillsManager.Instance.GetTimeBillOrderDataModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime).Where(e => e.i_status == 4).ToList();

            // Loads every member record and filters in memory on creation time, inclusive at both
            // ends.
            List<GarviTro.mem_data> mdList = MemberProfileManager.Instance.getAllZLList().Where(e => e.t_create_time.Value >= dtpStartDate.SelectedDateTime && e.t_create_time.Value <= dtpEndDate.SelectedDateTime).ToList();

            // Replaces the shared timed-top-up list with an unfiltered one, so after a search it
            // holds this version rather than the member builder's.
            m_listModelMemRechargeTimeRecord = MemberProfileManager.Instance.GetTimeRechargeModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);

            DataGridGoodsSellMargin dataGrid = null;


            dataGrid = new DataGridGoodsSellMargin();
            dataGrid.StrName = "优惠抹零";
            // Checkouts without a rounding amount are skipped.
            dataGrid.Totalmoney = bcIList.Where(e => e.f_moling_money != null).Sum(e => e.f_moling_money.Value);
            listBoxsGoods.Items.Add(dataGrid);


            dataGrid = new DataGridGoodsSellMargin();
            dataGrid.StrName = "实际营业额";
            dataGrid.Totalmoney = biList.Sum(e => e.f_money.Value);
            listBoxsGoods.Items.Add(dataGrid);


            dataGrid = new DataGridGoodsSellMargin();
            dataGrid.StrName = "办理计时";
            dataGrid.Totalmoney = m_listModelMemRechargeTimeRecord.ToList().Where(e => e.i_type == 1).Count();
            listBoxsGoods.Items.Add(dataGrid);

            dataGrid = new DataGridGoodsSellMargin();
            dataGrid.StrName = "办卡人数";
            dataGrid.Totalmoney = mdList.Count;
            listBoxsGoods.Items.Add(dataGrid);

        }

        private void btnExport_Click(object sender, RoutedEventArgs e) {
        }

        /// <summary>
        /// Sets the pickers from the chosen preset without starting a search. The week runs Monday
        /// to Sunday because Sunday is mapped to 7.
        /// </summary>
        private void ZenrarenComboBoxSelectData_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // A missing selection is treated as today.
            string selectItem = (ZenrarenComboBoxSelectData.SelectedItem == null) ? "今日" : ZenrarenComboBoxSelectData.SelectedItem.ToString();
            int dayOfWeek = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : Convert.ToInt32(DateTime.Now.DayOfWeek);
            switch (selectItem) {
                case "今日":
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "昨日":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "前日":
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "本周":
                    // Start is this week's Monday. On a Wednesday dayOfWeek is 3, so the offset is
                    // 1 − 3 = −2 days.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(1 - dayOfWeek).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上周":
                    // On a Wednesday, start is today − 9 days, last week's Monday, and end is
                    // today − 3 days at 23:59:59, last Sunday.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays((1 - dayOfWeek) - 7).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(0 - dayOfWeek).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "本月":
                    // From the first of the current month through the end of today.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");

                    break;
                case "前月":
                    // From the first of last month to one second before the first of this month.
                    // On any day in March that spans all of February.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM") + "-01 00:00:00");
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddSeconds(-1);

                    break;
            }
            // Every preset passes both ends through the marketing-time helper: the start with
            // true, the end with false.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
        }
    }
}

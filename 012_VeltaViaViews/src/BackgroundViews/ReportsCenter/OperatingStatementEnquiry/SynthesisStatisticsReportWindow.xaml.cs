/*
 * Builds a combined statistics report for a chosen date range and writes every figure as a
 * two-decimal string into labels on the window. On load, the range is set to today and adjusted
 * through MarketingTime, the range presets are added to the combo box, and a search runs. A search
 * passes the range to three methods in a fixed order on the UI dispatcher. Member top-ups come
 * first, then bill payments, then a grand total. The grand totals are parsed back out of labels
 * the first two methods filled, so that order must be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.MarketingTimeHelper;

using QuaviNex.Log;
using QuaviNex;
using System.Threading.Tasks;
using System.Windows.Threading;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// SynthesisStatisticsReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SynthesisStatisticsReportWindow : WindowBase
    {
        /// <summary>
        /// Recharge records for the current range, keeping only rows whose f_benci_money has a
        /// value; replaced on every search.
        /// </summary>
        private List<GarviTro.mem_recharge_record> rec_mem_recharge_list;

        /// <summary>
        /// Per-count recharge records; member statistics store a filtered list here, and
        /// ComprehensiveStatistics later overwrites it with the unfiltered list for the same range.
        /// </summary>
        private List<GarviTro.mem_recharge_time_record> rec_mem_recharge_time_list;

        /// <summary>
        /// Consumption records for the current range, used only to compute the negated spending
        /// figure.
        /// </summary>
        private List<GarviTro.mem_consumption> rec_mem_consumption_list;
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// Setting this raises OnPropertyChanged so a bound busy indicator can show or hide while a
        /// search is pending.
        /// </summary>
        public Visibility IsBusyVisibility { get { return _IsBusyVisibility; }set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); } }

        /// <summary>
        /// The lists are created before InitializeComponent, so they are never null even if a
        /// search fails before assigning them.
        /// </summary>
        public SynthesisStatisticsReportWindow()
        {
            rec_mem_recharge_list = new List<GarviTro.mem_recharge_record>();
            rec_mem_recharge_time_list = new List<GarviTro.mem_recharge_time_record>();
            rec_mem_consumption_list = new List<GarviTro.mem_consumption>();
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Start and end both begin at today's midnight; the format-and-convert round trip on
            // the end date drops any time part.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd"));
            // GetMarketingTime is called with true for the range start and false for the range
            // end, as in every other place the dates are set.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // Fills the preset list and selects the first entry, which is today.
            loadedSelectData();
            // The adjustment runs again on whatever dates the controls hold after the presets are
            // loaded, so the first search always uses adjusted dates.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // Runs the initial search directly; the handler ignores its sender and event
            // arguments, so nulls are accepted.
            BtnSearch_Click(null, null);
        }
        /// <summary>
        /// Adds the preset range names in display order; the SelectionChanged switch matches these
        /// exact strings, so a renamed entry here falls through to the default case and leaves the
        /// dates unchanged.
        /// </summary>
        public void loadedSelectData()
        {
            this.ZenrarenComboBoxSelectData.Items.Add("今天");
            this.ZenrarenComboBoxSelectData.Items.Add("昨天");
            this.ZenrarenComboBoxSelectData.Items.Add("前天");
            this.ZenrarenComboBoxSelectData.Items.Add("本周");
            this.ZenrarenComboBoxSelectData.Items.Add("上周");
            this.ZenrarenComboBoxSelectData.Items.Add("上月");
            this.ZenrarenComboBoxSelectData.Items.Add("本月");
            this.ZenrarenComboBoxSelectData.SelectedIndex = 0;
        }


        //搜索
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The dates are read here on the UI thread, before the task starts, because the picker
            // controls must not be touched from the pool thread.
            var startTime = this.dtpStartDate.SelectedDateTime;
            var endTime = this.dtpEndDate.SelectedDateTime;
            IsBusyVisibility = Visibility.Visible;
            // The task only posts work back to the dispatcher and writes the log entry; it does no
            // statistics itself.
            Task.Factory.StartNew(() =>
            {
                // BeginInvoke returns at once, so the log call below can run before the statistics
                // finish. The three methods run on the UI thread because they write label
                // contents.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,new Action(() => 
                {
                    // Member and bill-payment statistics must finish before
                    // ComprehensiveStatistics, which reads their labels.
                    this.MemberStoredValueStatistics(startTime, endTime);
                    this.XiaoFeiStatistics(startTime, endTime);
                    this.ComprehensiveStatistics(startTime, endTime);

                    // Each statistics method catches its own exceptions, so this line is still
                    // reached after a failure and the busy indicator is hidden.
                    IsBusyVisibility = Visibility.Collapsed;
                }));
                // Writes an audit entry with the current user's name to the system log from the
                // pool thread.
                SystemLogger.InsertLoggerToSystem("20",PublicVariables.CurrentUser.v_name+" 查询 综合统计 报表。", 0);
            });
        }

        private void ZenrarenComboBoxSelectData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection is treated as today.
            var strCem = this.ZenrarenComboBoxSelectData.SelectedItem == null ? "今天" : this.ZenrarenComboBoxSelectData.SelectedItem.ToString();
            // Maps the day of week to 1 for Monday through 7 for Sunday, so weeks start on Monday.
            int weekDay = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek;
            switch (strCem)
            {
                case"今天":

                    this.dtpStartDate.SelectedDateTime = DateTime.Today;

                    // Today runs from midnight to 23:59:59. This differs from the load handler,
                    // which sets the end to midnight.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59"); 
                    break;
                case"昨天":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1.0).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1.0).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case"前天":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2.0).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2.0).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                // This week starts on Monday, found by stepping back weekDay − 1 days. On a
                // Wednesday, weekDay is 3, so the start goes back 2 days to Monday and the range
                // ends today at 23:59:59.
                case"本周":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(1 - weekDay).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                // Last week runs from Monday to Sunday. On a Wednesday, weekDay is 3. The start
                // goes back 1 − 3 − 7 = −9 days, to the previous Monday. The end goes back 3 days,
                // to Sunday at 23:59:59.
                case"上周":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble(1 - weekDay) - 7).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble(0 - weekDay)).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                // The yyyy-MM-01 format forces day one of the previous month.
                case"上月":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-01"));
                    // The first second of this month minus one second gives 23:59:59 on the last
                    // day of the previous month, whatever its length.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddSeconds(-1);
                    break;
                // This month runs from the first at midnight through today at 23:59:59.
                case"本月":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01 00:00:00"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                default:
                    break;
            }
            // Every preset, including an unmatched one, is passed through the adjustment, with
            // true for the start and false for the end.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {


        }
        #region 统计会员储值
        /// <summary>
        /// Fills the opening-card, recharge, per-count and total columns. Pay kind codes in this
        /// method are 0 for cash, 1 for bank card, 2 for WeChat, 3 for Alipay, 4 for points and 6
        /// for the XZF column. Any exception is logged, and labels not yet reached keep their
        /// previous text.
        /// </summary>
        private void MemberStoredValueStatistics(DateTime startTime, DateTime endTime)
        {
            try
            {
                //查询带有会员储值信息的记录
                rec_mem_recharge_list = MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime).Where(q => q.f_benci_money.HasValue == true).ToList();
                // The per-count list keeps only rows with a pay amount. The card-pay records below
                // are fetched unfiltered, then kept when t_pay_time falls between the start and
                // end, both inclusive.
                rec_mem_recharge_time_list = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime).Where(q => q.f_pay_money.HasValue == true).ToList();
                //查询消费信息
                rec_mem_consumption_list = MemberProfileManager.Instance.getYearTimeHyxfModelList(startTime, endTime);


                //开卡 支付 获取手持卡支付记录
                List<GarviTro.mem_handlecard_pay_record> temp = MemberProfileManager.Instance.GetCardPayRecordModelList().Where(q =>q.t_pay_time >= startTime && q.t_pay_time<=endTime).ToList();
                //计算开卡现金
                var kk_cash = temp.Where(q => q.i_pay_kind == 0).Sum(q => q.f_pay_money.Value);
                //计算卡卡刷
                var kk_bankCarb = temp.Where(q => q.i_pay_kind == 1).Sum(q => q.f_pay_money.Value);
                //计算开卡微信
                var kk_wechat = temp.Where(q => q.i_pay_kind == 2).Sum(q => q.f_pay_money.Value);
                //计算开卡支付宝
                var kk_alipay = temp.Where(q => q.i_pay_kind == 3).Sum(q => q.f_pay_money.Value);

                //赋值开卡部分
                labelMemKKCash.Content = kk_cash.ToString("f2");
                // Each opening-card label shows one pay kind's sum, and a kind with no records
                // shows 0.00.
                labelMemKKBrankCard.Content = kk_bankCarb.ToString("f2");
                labelMemKKWeChat.Content = kk_wechat.ToString("f2");
                labelMemKKAlipay.Content = kk_alipay.ToString("f2");


                //计算充值余额
                var CZ_Balance = rec_mem_recharge_list.Sum(q => q.f_benci_money.Value);
                //计算充值现金
                var CZ_cash = rec_mem_recharge_list.Where(q => q.i_pay_kind == 0).Sum(q => q.f_pay_money.Value);
                //计算储值卡刷
                var CZ_bankCarb = rec_mem_recharge_list.Where(q => q.i_pay_kind == 1).Sum(q => q.f_pay_money.Value);
                //计算储值微信
                var CZ_wechat = rec_mem_recharge_list.Where(q => q.i_pay_kind == 2).Sum(q => q.f_pay_money.Value);
                //计算储存支付宝
                var CZ_alipay = rec_mem_recharge_list.Where(q => q.i_pay_kind == 3).Sum(q => q.f_pay_money.Value);
                //计算储值消费
                var CZ_xf = rec_mem_recharge_list.Where(q => q.i_pay_kind == 6).Sum(q => q.f_pay_money.Value);


                //赋值充值部分
                labelMemCZBalance.Content = CZ_Balance.ToString("f2");
                // The recharge balance above sums f_benci_money over every pay kind, while these
                // channel figures sum f_pay_money for a single kind each.
                labelMemCZCash.Content = CZ_cash.ToString("f2");
                labelMemCZBrankCard.Content = CZ_bankCarb.ToString("f2");
                labelMemCZWeChat.Content = CZ_wechat.ToString("f2");
                labelMemCZAlipay.Content = CZ_alipay.ToString("f2");
                labelMemCZXZF.Content = CZ_xf.ToString("f2");

                //计算次次余额
                var CC_Balance = rec_mem_recharge_time_list.Sum(q => q.f_pay_money.Value);
                //计算次次现金
                var CC_cash = rec_mem_recharge_time_list.Where(q => q.i_pay_kind == 0).Sum(q => q.f_pay_money.Value);
                //计算次次卡刷
                var CC_bankCarb = rec_mem_recharge_time_list.Where(q => q.i_pay_kind == 1).Sum(q => q.f_pay_money.Value);
                //计算次次微信
                var CC_wechat = rec_mem_recharge_time_list.Where(q => q.i_pay_kind == 2).Sum(q => q.f_pay_money.Value);
                //计算次次支付宝
                var CC_alipay = rec_mem_recharge_time_list.Where(q => q.i_pay_kind == 3).Sum(q => q.f_pay_money.Value);
                //计算次次储值消费
                var CC_xf = rec_mem_recharge_time_list.Where(q => q.i_pay_kind == 6).Sum(q => q.f_pay_money.Value);

                //赋值次次部分
                labelMemCCBalance.Content = CC_Balance.ToString("f2");
                // Per-count balance sums f_pay_money across all kinds; the channel labels split
                // the same amounts by kind.
                labelMemCCCash.Content = CC_cash.ToString("f2");
                labelMemCCBrankCard.Content = CC_bankCarb.ToString("f2");
                labelMemCCWeChat.Content = CC_wechat.ToString("f2");
                labelMemCCAlipay.Content = CC_alipay.ToString("f2");
                labelMemCCXZF.Content = CC_xf.ToString("f2");


                //计算充值余额
                var cz_balance = -rec_mem_consumption_list.Sum(q => q.f_xiaofei_money.Value);

                // Spending is negated, so 30.00 of consumption shows as −30.00 and lowers the
                // total balance.
                labelMemChargeBalance.Content = cz_balance.ToString("f2");


                //计算积分余额
                var jf_balance = rec_mem_recharge_list.Where(q => q.i_pay_kind == 4).Sum(q => q.f_benci_money.Value);

                // Points are only displayed; they are already inside the recharge balance, so they
                // are not added again.
                labelMemJFBalance.Content = jf_balance.ToString("f2");

                // The balance total is recharge (points already included) plus package top-ups plus
                // the negated spending. For example, 100 + 50 − 30 gives 120.00.
                labelMemTotalBalance.Content = (CZ_Balance + CC_Balance + cz_balance).ToString("f2");

                // Each channel total adds opening-card, recharge and per-count amounts, for
                // example cash 10 + 100 + 20 = 130.00.
                labelMemTotalCash.Content = (kk_cash + CZ_cash + CC_cash).ToString("f2");

                labelMemTotalBrankCard.Content = (kk_bankCarb + CZ_bankCarb + CC_bankCarb).ToString("f2");

                labelMemTotalWeChat.Content = (kk_wechat + CZ_wechat + CC_wechat).ToString("f2");

                labelMemTotalAlipay.Content = (kk_alipay + CZ_alipay + CC_alipay).ToString("f2");
                // The XZF total has no opening-card part, because only recharge and per-count
                // records are summed for kind 6.
                labelMemTotalXZF.Content = (CZ_xf + CC_xf).ToString("f2");
            }
            catch(Exception e)
            {
                // The inner exception's message is preferred when present, since it usually
                // carries the underlying cause.
                string exStr = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "会员储值统计失败！错误信息：" + exStr, e);
            }
        }
        #endregion

        #region 统计消费

        /// <summary>
        /// Splits bill payments in the range by sign of f_realized_income_money: positive rows are
        /// income, negative rows are refunds, and zero rows are in neither. The string codes "0" to
        /// "6" map to balance, cash, bank card, WeChat, Alipay, XZF and coupon, a different table
        /// from the numeric pay kinds in member statistics.
        /// </summary>
        private void XiaoFeiStatistics(DateTime startTime, DateTime endTime)
        {
            try
            {
                //获取一卡通收入信息
                List<GarviTro.bill_payment> listIncome = BillsManager.Instance.GetTimeBillPaymentModelList(startTime, endTime);

                //获取大于0的一卡通收入记录
                List<GarviTro.bill_payment> tempIncome = listIncome.Where(q => q.f_realized_income_money.Value > 0).ToList();

                //获取小于0的一卡通退卡记录
                List<GarviTro.bill_payment> tempExit = listIncome.Where(q => q.f_realized_income_money.Value < 0).ToList();


                //统计商品信息
                var Goods_Balance = tempIncome.Where(q => q.v_zhifu_type == "0").Sum(q => q.f_realized_income_money.Value);
                // Each sum covers one payment code, and unknown codes are counted nowhere.
                var Goods_Cash = tempIncome.Where(q => q.v_zhifu_type == "1").Sum(q => q.f_realized_income_money.Value);
                var Goods_CarbCard = tempIncome.Where(q => q.v_zhifu_type == "2").Sum(q => q.f_realized_income_money.Value);
                var Goods_WeChat = tempIncome.Where(q => q.v_zhifu_type == "3").Sum(q => q.f_realized_income_money.Value);
                var Goods_Alipay = tempIncome.Where(q => q.v_zhifu_type == "4").Sum(q => q.f_realized_income_money.Value);
                var Goods_XZF = tempIncome.Where(q => q.v_zhifu_type == "5").Sum(q => q.f_realized_income_money.Value);
                var Goods_Coupon = tempIncome.Where(q => q.v_zhifu_type == "6").Sum(q => q.f_realized_income_money.Value);

                // Income labels hold non-negative sums.
                labelGoodsBlance.Content = Goods_Balance.ToString("f2");
                labelGoodsCash.Content = Goods_Cash.ToString("f2");
                labelGoodsBrnkCard.Content = Goods_CarbCard.ToString("f2");
                labelGoodsWeChat.Content = Goods_WeChat.ToString("f2");
                labelGoodsAlipay.Content = Goods_Alipay.ToString("f2");
                labelGoodsXZF.Content = Goods_XZF.ToString("f2");
                labelGoodsCoupon.Content = Goods_Coupon.ToString("f2");


                //统计退款信息
                var Returns_Balance = tempExit.Where(q => q.v_zhifu_type == "0").Sum(q => q.f_realized_income_money.Value);
                // Refund sums come from negative rows, so they are zero or negative.
                var Returns_Cash = tempExit.Where(q => q.v_zhifu_type == "1").Sum(q => q.f_realized_income_money.Value);
                var Returns_CarbCard = tempExit.Where(q => q.v_zhifu_type == "2").Sum(q => q.f_realized_income_money.Value);
                var Returns_WeChat = tempExit.Where(q => q.v_zhifu_type == "3").Sum(q => q.f_realized_income_money.Value);
                var Returns_Alipay = tempExit.Where(q => q.v_zhifu_type == "4").Sum(q => q.f_realized_income_money.Value);
                var Returns_XZF = tempExit.Where(q => q.v_zhifu_type == "5").Sum(q => q.f_realized_income_money.Value);
                var Returns_Coupon = tempExit.Where(q => q.v_zhifu_type == "6").Sum(q => q.f_realized_income_money.Value);

                // Refund labels keep the minus sign.
                labelReturnsBalance.Content = Returns_Balance.ToString("f2");
                labelReturnsCash.Content = Returns_Cash.ToString("f2");
                labelReturnsBrnkCard.Content = Returns_CarbCard.ToString("f2");
                labelReturnsWeChat.Content = Returns_WeChat.ToString("f2");
                labelReturnsAlipay.Content = Returns_Alipay.ToString("f2");
                labelReturnsXZF.Content = Returns_XZF.ToString("f2");
                labelReturnsCoupon.Content = Returns_Coupon.ToString("f2");

                //统计纯收入信息
                labelXFTotalBlance.Content = (Goods_Balance + Returns_Balance).ToString("f2");
                // Net income adds the negative refund to the income: cash income 200 and refunds
                // −50 show as 150.00.
                labelXFTotalCash.Content = (Goods_Cash + Returns_Cash).ToString("f2");
                labelXFTotalBrankCard.Content = (Goods_CarbCard + Returns_CarbCard).ToString("f2");
                labelXFTotalWeChat.Content = (Goods_WeChat + Returns_WeChat).ToString("f2");
                labelXFTotalAlipay.Content = (Goods_Alipay + Returns_Alipay).ToString("f2");
                labelXFTotalXZF.Content = (Goods_XZF + Returns_XZF).ToString("f2");
                labelXFTotalCoupon.Content = (Goods_Coupon + Returns_Coupon).ToString("f2");
            }
            catch(Exception e)
            {
                // Logged like the member section; labels after the failing line keep their
                // previous text.
                string exStr = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "消费统计失败！错误信息：" + exStr, e);
            }
        }
        #endregion

        #region 统计综合统计

        private void ComprehensiveStatistics(DateTime startTime, DateTime endTime)
        {
            // The first five lines add the consumption and member channel totals by parsing the
            // label text written earlier. Both steps format and parse with the current culture.
            // Text that cannot be parsed throws, and the queries after it are skipped. The method
            // then sums rounding amounts where present and orders with status 4, and counts
            // members created in the range. It also replaces the per-count list with an unfiltered
            // query and counts its rows of type 1.
            try
            {
                // Cash grand total: net bill-payment cash plus member cash, for example 150.00 +
                // 130.00 = 280.00.
                labelTotalCash.Content = ( Convert.ToDecimal(labelXFTotalCash.Content)+Convert.ToDecimal(labelMemTotalCash.Content)).ToString("f2");
                labelTotalBrankCard.Content = ( Convert.ToDecimal(labelXFTotalBrankCard.Content)+Convert.ToDecimal(labelMemTotalBrankCard.Content)).ToString("f2");
                labelTotalWeChat.Content = ( Convert.ToDecimal(labelXFTotalWeChat.Content)+Convert.ToDecimal(labelMemTotalWeChat.Content)).ToString("f2");
                labelTotalAlipay.Content = ( Convert.ToDecimal(labelXFTotalAlipay.Content)+Convert.ToDecimal(labelMemTotalAlipay.Content)).ToString("f2");
                // The XZF grand total is the last of the five; balance and coupon have no grand
                // total. The counts computed after this line are integers formatted with f2, so
                // three new members show as 3.00.
                labelTotalXZF.Content = ( Convert.ToDecimal(labelXFTotalXZF.Content)+Convert.ToDecimal(labelMemTotalXZF.Content)).ToString("f2");

                //查询收费信息
                List<GarviTro.bill_checkout_info> listIncome = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startTime, endTime);
                //查询挂单信息
                List<GarviTro.bill_order_data> temp_order = BillsManager.Instance.GetTimeBillOrderDataModelList(startTime, endTime).Where(q => q.i_status == 4).ToList();
                //查询会员信息
                List<GarviTro.mem_data> temp_mem_data = MemberProfileManager.Instance.getAllZLList().Where(q=>q.t_create_time.Value >= startTime&&q.t_create_time.Value <=endTime).ToList();
                //查询会员储值信息
                rec_mem_recharge_time_list = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime);


                //统计抹零金额
                labelTotalMoLing.Content = listIncome.Where(q => q.f_moling_money.HasValue).Sum(q => q.f_moling_money.Value).ToString("f2");
                //统计挂单金额
                labelTotalGuaDan.Content = temp_order.Sum(q => q.f_money.Value).ToString("f2");
                //统计次数充值次
                labelTotalMemCiCount.Content = rec_mem_recharge_time_list.Where(q => q.i_type == 1).ToList().Count.ToString("f2");
                //统计会员新增人数
                labelTotalAddMemCount.Content = temp_mem_data.Count.ToString("f2");

            }
            catch(Exception e)
            {
                // Failures are logged with the grand-total label text, and the busy indicator is
                // still hidden by the caller.
                string exStr = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "综合统计失败！错误信息：" + exStr, e);
            }
        }
        #endregion
    }
}

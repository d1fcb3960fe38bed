/*
 * Builds a dashboard of member and sales statistics: four summary tiles with day, week, month and
 * year figures, a line chart and a column chart that compare each day of the last month with the
 * same day one month earlier, and two pie charts for goods and payment methods. When the control
 * loads, the queries move off the UI thread, and each tile or chart update is posted back through
 * the application dispatcher. LoadStatisticsButtonDatas must run first, because it fills the
 * member, recharge and consumption lists that the line chart later filters. Clicking a tile
 * switches the statistics type, recomputes the line chart from those cached lists and restyles the
 * tiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.MainView.UserControls
{
    using LiveCharts;
    using LiveCharts.Wpf;
    using GarviTro;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.BLL.MemberManagement;

    /// <summary>
    /// MainContentUControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainContentUControl : UserControl
    {
        #region 折线图
        /// <summary>
        /// 折线图数据集合
        /// </summary>
        private SeriesCollection _lineSeriesCollection;
        /// <summary>
        /// Per-day values for the line chart, one entry per day of the window. NewCardCountDatas
        /// holds the value from one month before each day and is drawn as the dashed series titled
        /// LastdayName. LastCardCountDatas holds the value of the day itself and is titled
        /// NowdayName. LoadLineSeriesDatas clears and refills both lists in place, and
        /// UpdateLineSeriesCharts reads them on the UI thread.
        /// </summary>
        List<decimal> NewCardCountDatas = new List<decimal>();
        List<decimal> LastCardCountDatas = new List<decimal>();

        // 柱状图
        List<decimal> NewCardCountDatas1 = new List<decimal>();
        /// <summary>
        /// Per-day values for the column chart. LoadHistogramDatas builds fresh lists on a worker
        /// thread and assigns them here on the UI thread, right before UpdateHistogramCharts reads
        /// them. NewCardCountDatas1 holds checkout income one month earlier, and
        /// LastCardCountDatas1 holds income on the day itself.
        /// </summary>
        List<decimal> LastCardCountDatas1 = new List<decimal>();
        #endregion

        #region 柱状图
        /// <summary>
        /// 柱状图数据集合
        /// </summary>
        private SeriesCollection _histogramSeriesCollection;
        #endregion

        /// <summary>
        /// X轴坐标数据
        /// </summary>
        List<string> TitleDatas = new List<string>();

        #region 饼图
        /// <summary>
        /// 商品饼图数据集合
        /// </summary>
        private SeriesCollection _pieItemSeriesCollection;
        /// <summary>
        /// Label formatter shared by the pie series: the point value, then its share of the whole
        /// pie formatted with P. A slice of 120 in a pie totalling 480 prints 120 followed by 25
        /// percent, in the current culture's percent format. The two data-driven pie loaders
        /// reassign it on the UI thread before they build their series. LoadRevenuePieCharts uses
        /// whatever value it holds at that moment.
        /// </summary>
        public Func<ChartPoint, string> pointLabel { get; set; }
        /// <summary>
        /// 营收饼图数据集合
        /// </summary>
        private SeriesCollection _pieRevenueSeriesCollection;
        #endregion

        #region 统计类型
        /// <summary>
        /// Series titles shared by the line and column charts. LoadLineSeriesDatas and
        /// LoadHistogramDatas write them on the worker thread, and UpdateLineSeriesCharts and
        /// UpdateHistogramCharts read them on the UI thread. Each loader first sets the literal
        /// texts and then replaces them with the values found under the resource keys it looks up.
        /// </summary>
        private string LastdayName = "";
        private string NowdayName = "";
        /// <summary>
        /// 当前统计类型
        /// </summary>
        private VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType type = VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberCountControlType;

        /// <summary>
        /// 会员表
        /// </summary>
        List<mem_data> mList = new List<mem_data>();
        /// <summary>
        /// 会员充值表
        /// </summary>
        List<mem_recharge_record> rcList = new List<mem_recharge_record>();
        /// <summary>
        /// 会员时间充值表
        /// </summary>
        List<mem_recharge_time_record> timeRcList = new List<mem_recharge_time_record>();
        /// <summary>
        /// 会员消费表
        /// </summary>
        List<mem_consumption> xfList = new List<mem_consumption>();
        #endregion

        /// <summary>
        /// Loading waits for the Loaded event because the handler shows LoadingMask, and the later
        /// updates touch chart elements that InitializeComponent creates. WPF can raise Loaded
        /// again when the control is re-added to a visual tree, and every time this happens a full
        /// reload starts.
        /// </summary>
        public MainContentUControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainContentUControl_Loaded);
        }

        /// <summary>
        /// Shows the mask on the UI thread before any query starts. HideLoadingMask or
        /// HideLoadingMaskOnError collapses it once the background sequence has finished or failed.
        /// </summary>
        private void MainContentUControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Visible;
            StartLoadThread();
        }

        #region 会员 收银折线及柱状图加载
        /// <summary>
        /// The dedicated thread only queues LoadStatisticsDatas on the thread pool and then ends.
        /// The queries therefore run on a pool thread, not on this thread and not on the UI thread.
        /// </summary>
        private void StartLoadThread()
        {
            Thread thread = new Thread(new ParameterizedThreadStart(loadMemberDatas));
            thread.Start();
        }

        /// <summary>
        /// ParameterizedThreadStart requires the objectModules parameter; Start was called without
        /// an argument, so it receives null and is never read. StartNew returns a Task that is
        /// discarded here. An exception rethrown by LoadStatisticsDatas is stored in that Task and
        /// does not reach this method.
        /// </summary>
        public void loadMemberDatas(object objectModules)
        {
            // 异步任务
            Task.Factory.StartNew(new Action(LoadStatisticsDatas));
        }

        /// <summary>
        /// Runs the loaders one after another on a pool thread. The order matters:
        /// LoadStatisticsButtonDatas assigns mList, rcList, timeRcList and xfList synchronously,
        /// before LoadLineSeriesDatas filters them. Each loader runs its queries on this thread and
        /// posts its UI changes to the dispatcher at Background priority.
        /// </summary>
        private void LoadStatisticsDatas()
        {
            try
            {
                /**加载统计按钮数据**/
                LoadStatisticsButtonDatas();
                /**加载折线图数据**/
                LoadLineSeriesDatas(VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberCountControlType);
                /**加载柱状图数据**/
                LoadHistogramDatas();
                /**商品排名**/
                LoadGoodsRankingDatas();
                /**支付方式饼图**/
                LoadPaymentPieDatas();
                // Posted after every loader has queued its own update at the same Background
                // priority. The dispatcher runs items of equal priority in the order they were
                // queued, so the mask collapses only after the tile and chart updates have run.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new System.Action(HideLoadingMask));
            }
            catch (Exception exp)
            {
                // On failure the mask is still collapsed, so the view is not left covered. The
                // exception then goes back out of this method into the Task that StartNew created.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new System.Action(HideLoadingMaskOnError));
                throw exp;
            }
        }

        private void HideLoadingMask()
        {
            // Runs on the UI thread because the dispatcher invokes it.
            this.LoadingMask.Visibility = Visibility.Collapsed;
        }

        private void HideLoadingMaskOnError()
        {
            // The failure path posts this method as its callback. It collapses the mask the same
            // way HideLoadingMask does.
            this.LoadingMask.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化折线图
        /// </summary>
        private void InitLineSeriesCharts()
        {
            // Builds an all-zero line chart for the last month, using the same resource keys and
            // label format as LoadLineSeriesDatas. It writes xAxis and lineSeriesCharts directly,
            // so it must run on the UI thread.
            _lineSeriesCollection = null;
            NewCardCountDatas.Clear();
            LastCardCountDatas.Clear();
            TitleDatas.Clear();
            DateTime Newdatetime = DateTime.Now;
            LineSeries newLS = new LineSeries();
            LastdayName = "LineDiagramLastMonth";
            NowdayName = "LineDiagramThisMonth";
            string fangshi = "";

            object obj = System.Windows.Application.Current.FindResource("LineDiagramDzNewMember");
            if (obj != null)
            {
                LastdayName = obj.ToString();
            }

            obj = System.Windows.Application.Current.FindResource("LineDiagramDzOldMember");
            if (obj != null)
            {
                NowdayName = obj.ToString();
            }

            // This separator resource goes between month and day in every axis label. Here it is
            // also appended to both titles after a month number. Run in March with separator S,
            // the first title gets the suffix (2 S) and the second gets (3 S).
            obj = System.Windows.Application.Current.FindResource("LineDiagramDzMd");
            if (obj != null)
            {
                fangshi = obj.ToString();
                LastdayName = LastdayName + "(" + Newdatetime.AddMonths(-1).Month.ToString() + obj.ToString() + ") ";
                NowdayName = NowdayName + "(" + Newdatetime.Month.ToString() + obj.ToString() + ") ";
            }

            DateTime starttime = Newdatetime.AddMonths(-1);

            DateTime now = starttime;
            // The condition is strict, so the last point is the day before the current date-time.
            // Run at 10:00 on March 15, the points cover February 15 to March 14: 28 points in a
            // year where February has 28 days. LoadLineSeriesDatas adds one more point for today.
            while (now < Newdatetime)
            {
                LastCardCountDatas.Add(0);
                NewCardCountDatas.Add(0);

                TitleDatas.Add(now.Month.ToString() + fangshi + now.Day.ToString());
                now = now.AddDays(1);
            }

            newLS.Title = LastdayName;
            //设置X轴坐标
            xAxis.Labels = TitleDatas;
            // Draws an axis label for every second point only, so a month of day labels has room
            // under the axis.
            xAxis.Separator.Step = 2;
            newLS.StrokeDashArray = new DoubleCollection(2);
            //设置图表显示数据集合
            newLS.Values = new ChartValues<decimal>(NewCardCountDatas);
            // A new collection replaces the chart's series as a whole, rather than modifying the
            // previous collection.
            _lineSeriesCollection = new SeriesCollection { };

            _lineSeriesCollection.Add(newLS);

            LineSeries lastLS = new LineSeries
            {
                Title = NowdayName,
                //设置图表显示数据集合
                Values = new ChartValues<decimal>(LastCardCountDatas),
            };
            _lineSeriesCollection.Add(lastLS);
            lineSeriesCharts.Series = _lineSeriesCollection;
        }

        /// <summary>
        /// 初始化柱状图
        /// </summary>
        private void InitHistogramCharts()
        {
            // Builds a zero-filled column chart over the same window and labels as
            // InitLineSeriesCharts. It clears and refills the TitleDatas instance in place. If
            // xAxis.Labels holds that same list from InitLineSeriesCharts, both axes show these
            // labels.
            this.NewCardCountDatas1.Clear();
            this.LastCardCountDatas1.Clear();
            this.TitleDatas.Clear();
            DateTime Newdatetime = DateTime.Now;
            LastdayName = "LineDiagramLastMonth";
            NowdayName = "LineDiagramThisMonth";
            string fangshi = "";

            object obj = System.Windows.Application.Current.FindResource("LineDiagramDzNewMember");
            if (obj != null)
            {
                LastdayName = obj.ToString();
            }

            obj = System.Windows.Application.Current.FindResource("LineDiagramDzOldMember");
            if (obj != null)
            {
                NowdayName = obj.ToString();
            }

            obj = System.Windows.Application.Current.FindResource("LineDiagramDzMd");
            if (obj != null)
            {
                fangshi = obj.ToString();
                LastdayName = LastdayName + "(" + Newdatetime.AddMonths(-1).Month.ToString() + obj.ToString() + ") ";
                NowdayName = NowdayName + "(" + Newdatetime.Month.ToString() + obj.ToString() + ") ";
            }

            DateTime starttime = Newdatetime.AddMonths(-1);

            DateTime now = starttime;
            // Uses the same strict loop as InitLineSeriesCharts, so the column and line
            // placeholders have equal point counts.
            while (now < Newdatetime)
            {
                LastCardCountDatas1.Add(0);
                NewCardCountDatas1.Add(0);

                TitleDatas.Add(now.Month.ToString() + fangshi + now.Day.ToString());
                now = now.AddDays(1);
            }

            //设置X轴坐标
            histogramAxisX.Labels = TitleDatas;
            histogramAxisX.Separator.Step = 2;

            _histogramSeriesCollection = new SeriesCollection { };
            ColumnSeries newcls = new ColumnSeries
            {
                Title = LastdayName,
                Values = new ChartValues<decimal> { },
                MaxColumnWidth = 6,
                ColumnPadding = 0,
            };
            // Columns are copied value by value into a new ChartValues. Clearing
            // NewCardCountDatas1 later therefore does not change the drawn series.
            foreach (decimal v in NewCardCountDatas1)
            {
                newcls.Values.Add(v);
            }
            _histogramSeriesCollection.Add(newcls);

            ColumnSeries lastcls = new ColumnSeries
            {
                Title = NowdayName,
                Values = new ChartValues<decimal> { },
                MaxColumnWidth = 6,
                ColumnPadding = 0,
            };
            foreach (decimal v in LastCardCountDatas1)
            {
                lastcls.Values.Add(v);
            }
            _histogramSeriesCollection.Add(lastcls);
            histogramSeriesCharts.Series = _histogramSeriesCollection;
        }
        #endregion

        #region 会员 饼状图
        private void LoadSamplePieItemCharts()
        {
            // Builds the goods pie from five series with fixed titles, colors and values, without
            // querying any manager.
            pointLabel = chartPoint =>
                 string.Format("{0} ({1:P})", chartPoint.Y, chartPoint.Participation);

            _pieItemSeriesCollection = new SeriesCollection { };
            PieSeries QyrsPS = new PieSeries
            {
                Title = "会员",
                Fill = new SolidColorBrush(Color.FromRgb(253, 93, 95)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            PieSeries XsrsPS = new PieSeries
            {
                Title = "办卡",
                Fill = new SolidColorBrush(Color.FromRgb(244, 194, 43)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            PieSeries ZrsPS = new PieSeries
            {
                Title = "续费",
                Fill = new SolidColorBrush(Color.FromRgb(55, 181, 240)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            PieSeries XsmbsPS = new PieSeries
            {
                Title = "消费",
                Fill = new SolidColorBrush(Color.FromRgb(64, 73, 104)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            PieSeries XsywsPS = new PieSeries
            {
                Title = "消费次数",
                Fill = new SolidColorBrush(Color.FromRgb(111, 44, 11)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            PieSeries qyrsPS = QyrsPS;
            qyrsPS.Values = new ChartValues<decimal> { Convert.ToDecimal(120) };
            _pieItemSeriesCollection.Add(QyrsPS);

            PieSeries xsrsPS = XsrsPS;
            xsrsPS.Values = new ChartValues<decimal> { Convert.ToDecimal(254) };
            _pieItemSeriesCollection.Add(XsrsPS);

            PieSeries zsPS = ZrsPS;
            zsPS.Values = new ChartValues<decimal> { Convert.ToDecimal(244) };
            _pieItemSeriesCollection.Add(ZrsPS);

            PieSeries xsmbsPS = XsmbsPS;
            xsmbsPS.Values = new ChartValues<decimal> { Convert.ToDecimal(210) };
            _pieItemSeriesCollection.Add(XsmbsPS);

            PieSeries xsywsPS = XsywsPS;
            xsywsPS.Values = new ChartValues<decimal> { Convert.ToDecimal(457) };
            _pieItemSeriesCollection.Add(XsywsPS);

            // Assigning Series replaces whatever the goods pie was showing.
            pieItemSeriesCharts.Series = _pieItemSeriesCollection;
        }

        private void LoadGoodsPieItemCharts()
        {
            // Builds one slice per goods summary row, titled by v_goods_name and sized by
            // f_amount. Unlike LoadGoodsRankingDatas, it sets no colors and caps nothing. It
            // queries and writes pieItemSeriesCharts on the same thread, so it has to be called on
            // the UI thread.
            pointLabel = chartPoint =>
                 string.Format("{0} ({1:P})", chartPoint.Y, chartPoint.Participation);

            _pieItemSeriesCollection = new SeriesCollection { };
            var goodsList = BillsManager.Instance.GetBillOrderItemModelListSum();

            // When there are no rows, the method returns after _pieItemSeriesCollection has been
            // replaced with an empty collection. The chart keeps its current series, because
            // Series is not reassigned.
            if (goodsList == null || goodsList.Count == 0)
                return;
            foreach (var data in goodsList)
            {
                PieSeries QyrsPS = new PieSeries();
                string Title = data.v_goods_name;
                QyrsPS.Title = Title;
                QyrsPS.DataLabels = true;
                QyrsPS.LabelPoint = pointLabel;
                PieSeries qyrsPS = QyrsPS;
                //订单商品数量
                qyrsPS.Values = new ChartValues<decimal> { Convert.ToDecimal(data.f_amount) };

                _pieItemSeriesCollection.Add(QyrsPS);
            }

            pieItemSeriesCharts.Series = _pieItemSeriesCollection;
        }

        private void LoadRevenuePieCharts()
        {
            // Revenue from the first of the current month up to now. On the 15th,
            // Today.AddDays(-15 + 1) steps back 14 days to the 1st.
            DateTime start = DateTime.Today;
            DateTime begintime = start.AddDays(-System.DateTime.Today.Day + 1);

            List<bill_payment> billPaymentList = BillsManager.Instance.GetTimeBillPaymentModelList(begintime, DateTime.Now);
            List<mem_recharge_record> memList = MemberProfileManager.Instance.getTimeHyczModelList(begintime, DateTime.Now);

            // Each of the four named slices adds two amounts: bill payments whose v_zhifu_type
            // equals the slice's literal, and recharge records with one i_pay_kind code. The codes
            // 3, 2, 6 and 0 are matched exactly as written. Every Sum reads .Value, so every
            // matched record must have its money field set.
            decimal xjzf = 0, wxzf = 0, zfbzf = 0, yhkkzf = 0;

            //支付金额
            xjzf = Convert.ToDecimal(billPaymentList.Where(e => e.v_zhifu_type == "现金支付").Sum(e => e.f_realized_income_money.Value).ToString());
            //卡续费
            xjzf = xjzf + Convert.ToDecimal(memList.Where(e => e.i_pay_kind == 3).Sum(e => e.f_pay_money.Value).ToString());

            wxzf = Convert.ToDecimal(billPaymentList.Where(e => e.v_zhifu_type == "微信支付").Sum(e => e.f_realized_income_money.Value).ToString());
            //卡续费
            wxzf = wxzf + Convert.ToDecimal(memList.Where(e => e.i_pay_kind == 2).Sum(e => e.f_pay_money.Value).ToString());

            zfbzf = Convert.ToDecimal(billPaymentList.Where(e => e.v_zhifu_type == "支付宝").Sum(e => e.f_realized_income_money.Value).ToString());
            //卡续费
            zfbzf = zfbzf + Convert.ToDecimal(memList.Where(e => e.i_pay_kind == 6).Sum(e => e.f_pay_money.Value).ToString());

            yhkkzf = Convert.ToDecimal(billPaymentList.Where(e => e.v_zhifu_type == "银行卡").Sum(e => e.f_realized_income_money.Value).ToString());
            //卡续费
            yhkkzf = yhkkzf + Convert.ToDecimal(memList.Where(e => e.i_pay_kind == 0).Sum(e => e.f_pay_money.Value).ToString());

            // The last slice is the remainder: the totals of both lists minus the four named
            // slices. Example: bill payments total 100, with 60 in the named types; recharges
            // total 50, with 30 under the matched codes. The remainder is 150 - 60 - 30 = 60.
            decimal qtyye = Convert.ToDecimal((memList.Sum(e => e.f_pay_money.Value) + billPaymentList.Sum(e => e.f_realized_income_money.Value) - xjzf - wxzf - zfbzf - yhkkzf).ToString());

            // Does not assign pointLabel. The slices use whatever formatter the field holds when
            // this runs.
            _pieRevenueSeriesCollection = new SeriesCollection { };
            PieSeries XjzfPS = new PieSeries
            {
                Title = "现金支付",
                Values = new ChartValues<decimal> { Convert.ToDecimal(xjzf) },
                Fill = new SolidColorBrush(Color.FromRgb(253, 93, 95)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            _pieRevenueSeriesCollection.Add(XjzfPS);
            PieSeries WxzfPS = new PieSeries
            {
                Title = "微信支付",
                Values = new ChartValues<decimal> { Convert.ToDecimal(wxzf) },
                Fill = new SolidColorBrush(Color.FromRgb(244, 194, 43)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            _pieRevenueSeriesCollection.Add(WxzfPS);
            PieSeries ZfbzfPS = new PieSeries
            {
                Title = "支付宝",
                Values = new ChartValues<decimal> { Convert.ToDecimal(zfbzf) },
                Fill = new SolidColorBrush(Color.FromRgb(55, 181, 240)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            _pieRevenueSeriesCollection.Add(ZfbzfPS);
            PieSeries YhkkzfPS = new PieSeries
            {
                Title = "银行卡",
                Values = new ChartValues<decimal> { Convert.ToDecimal(yhkkzf) },
                Fill = new SolidColorBrush(Color.FromRgb(64, 73, 104)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            _pieRevenueSeriesCollection.Add(YhkkzfPS);
            PieSeries QtyyePS = new PieSeries
            {
                Title = "其它",
                Values = new ChartValues<decimal> { Convert.ToDecimal(qtyye) },
                Fill = new SolidColorBrush(Color.FromRgb(111, 44, 11)),
                DataLabels = true,
                LabelPoint = pointLabel
            };
            _pieRevenueSeriesCollection.Add(QtyyePS);
            pieRevenueSeriesCharts.Series = _pieRevenueSeriesCollection;
        }
        #endregion

        #region 查询计算
        /// <summary>
        /// 加载统计按钮数据
        /// </summary>
        private void LoadStatisticsButtonDatas()
        {
            // end is the moment of the query and start is midnight today. Every period start below
            // is derived from start, so each period begins at midnight.
            DateTime end = DateTime.Now;
            // Weeks start on Monday: (DayOfWeek + 6) % 7 counts the days since Monday. A Wednesday
            // (3) gives 2 and a Sunday (0) gives 6. monthStart steps back Day - 1 days, so the
            // 15th gives the 1st. yearStart steps back DayOfYear - 1 days, so day 40 gives January
            // 1.
            DateTime start = DateTime.Today;
            //今日结束时间
            DateTime dayEnd = start.AddDays(1);
            //本周开始时间
            DateTime weekStart = start.AddDays(-(((int)start.DayOfWeek + 6) % 7));
            //本月开始时间
            DateTime monthStart = start.AddDays(-start.Day + 1);
            //本年开始时间
            DateTime yearStart = start.AddDays(-start.DayOfYear + 1);

            //默认一年统计数据
            mList = MemberProfileManager.Instance.getAllZLList().Where(e => e.t_create_time.Value >= yearStart && e.t_create_time.Value <= end).ToList();
            // The four lists hold records from January 1 to now and are kept in fields.
            // LoadLineSeriesDatas and later tile clicks filter them without querying again.
            // Records before January 1 are not loaded, so any part of a line chart window that
            // falls in the previous year finds no records and plots 0. mList is filtered in memory
            // after getAllZLList returns every member record.
            rcList = MemberProfileManager.Instance.getTimeHyczModelList(yearStart, end);
            timeRcList = MemberProfileManager.Instance.GetTimeRechargeModelList(yearStart, end);
            xfList = MemberProfileManager.Instance.getYearTimeHyxfModelList(yearStart, end);

            //加载数据
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
            DispatcherPriority.Background, new System.Action(() =>
            {
                //会员数
                ucMemCount.DayData = mList.Count(e => e.t_create_time.Value >= DateTime.Today && e.t_create_time.Value <= dayEnd);
                // The lambda runs later on the UI thread and reads the list fields at that time.
                // The day figures use dayEnd (the next midnight) as their upper bound; week and
                // month stop at end, the moment of the query. YearData counts the whole list,
                // which holds only this year's records already.
                ucMemCount.WeekData = mList.Count(e => e.t_create_time.Value >= weekStart && e.t_create_time.Value <= end);
                ucMemCount.MonthData = mList.Count(e => e.t_create_time.Value >= monthStart && e.t_create_time.Value <= end);
                ucMemCount.YearData = mList.Count();

                //充值金额
                ucRecharMoney.DayData = decimal.Parse(rcList.Where(e => e.t_pay_time.Value >= start && e.t_pay_time.Value <= dayEnd).Sum(e => e.f_pay_money.Value).ToString());
                // Recharge tiles add two sources: rcList and timeRcList. Time-recharge rows with a
                // null f_pay_money are skipped. rcList rows have no such filter, so their
                // f_pay_money and t_pay_time must be set, or .Value throws on the UI thread.
                ucRecharMoney.DayData = ucRecharMoney.DayData + decimal.Parse(timeRcList.Where(e => e.t_pay_time.Value >= start && e.t_pay_time.Value <= dayEnd && e.f_pay_money != null).Sum(e => e.f_pay_money.Value).ToString());
                ucRecharMoney.WeekData = decimal.Parse(rcList.Where(e => e.t_pay_time.Value >= weekStart && e.t_pay_time.Value <= end).Sum(e => e.f_pay_money.Value).ToString());
                ucRecharMoney.WeekData = ucRecharMoney.WeekData + decimal.Parse(timeRcList.Where(e => e.t_pay_time.Value >= weekStart && e.t_pay_time.Value <= end && e.f_pay_money != null).Sum(e => e.f_pay_money.Value).ToString());
                ucRecharMoney.MonthData = decimal.Parse(rcList.Where(e => e.t_pay_time.Value >= monthStart && e.t_pay_time.Value <= end).Sum(e => e.f_pay_money.Value).ToString());
                ucRecharMoney.MonthData = ucRecharMoney.MonthData + decimal.Parse(timeRcList.Where(e => e.t_pay_time.Value >= monthStart && e.t_pay_time.Value <= end && e.f_pay_money != null).Sum(e => e.f_pay_money.Value).ToString());
                ucRecharMoney.YearData = decimal.Parse(rcList.Where(e => e.t_pay_time.Value >= yearStart && e.t_pay_time.Value <= end).Sum(e => e.f_pay_money.Value).ToString());
                ucRecharMoney.YearData = ucRecharMoney.YearData + decimal.Parse(timeRcList.Where(e => e.t_pay_time.Value >= yearStart && e.t_pay_time.Value <= end && e.f_pay_money != null).Sum(e => e.f_pay_money.Value).ToString());

                //消费金额
                ucConsMoney.DayData = decimal.Parse(xfList.Where(e => e.t_create_time.Value >= start && e.t_create_time.Value <= dayEnd).Sum(e => e.f_total_money.Value).ToString());
                // The consumption money tiles sum f_total_money. The line chart's consumption mode
                // sums f_xiaofei_money from the same records, so tile and chart can show different
                // amounts.
                ucConsMoney.WeekData = decimal.Parse(xfList.Where(e => e.t_create_time.Value >= weekStart && e.t_create_time.Value <= end).Sum(e => e.f_total_money.Value).ToString());
                ucConsMoney.MonthData = decimal.Parse(xfList.Where(e => e.t_create_time.Value >= monthStart && e.t_create_time.Value <= end).Sum(e => e.f_total_money.Value).ToString());
                ucConsMoney.YearData = decimal.Parse(xfList.Where(e => e.t_create_time.Value >= yearStart && e.t_create_time.Value <= end).Sum(e => e.f_total_money.Value).ToString());

                //消费次数
                ucConsTimes.DayData = xfList.Count(e => e.t_create_time.Value >= start && e.t_create_time.Value <= dayEnd);
                // Consumption counts use the same bounds as the money tiles, so each count matches
                // the records summed above.
                ucConsTimes.WeekData = xfList.Count(e => e.t_create_time.Value >= weekStart && e.t_create_time.Value <= end);
                ucConsTimes.MonthData = xfList.Count(e => e.t_create_time.Value >= monthStart && e.t_create_time.Value <= end);
                ucConsTimes.YearData = xfList.Count(e => e.t_create_time.Value >= yearStart && e.t_create_time.Value <= end);
            }));
        }

        /// <summary>
        /// 按统计类型加载折线图数据
        /// </summary>
        /// <param name="val"></param>
        private void LoadLineSeriesDatas(VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType val)
        {
            // Runs on the worker thread at startup, and later on whichever thread calls
            // uc_ControlClick. An exception thrown anywhere in the body is caught below. The
            // method then ends with the lists partly filled and posts no chart update.
            try
            {
                // The lists are cleared in place. UpdateLineSeriesCharts reads them later on the
                // UI thread, so they must not change between this fill and that update.
                NewCardCountDatas.Clear();
                LastCardCountDatas.Clear();
                // TitleDatas is shared with the histogram. A new instance is filled here, so the
                // list the axes already hold is not changed while it is refilled.
                TitleDatas = new List<string>();
                DateTime Newdatetime = DateTime.Now;
                LastdayName = "LineDiagramLastMonth";
                NowdayName = "LineDiagramThisMonth";
                string fangshi = "";
                object obj = System.Windows.Application.Current.FindResource("LineDiagramDzNewMember");
                if (obj != null)
                {
                    LastdayName = obj.ToString();
                }

                obj = System.Windows.Application.Current.FindResource("LineDiagramDzOldMember");
                if (obj != null)
                {
                    NowdayName = obj.ToString();
                }

                // Here the separator resource goes only into the axis labels. Unlike
                // InitLineSeriesCharts, the series titles get no month suffix.
                obj = System.Windows.Application.Current.FindResource("LineDiagramDzMd");
                if (obj != null)
                {
                    fangshi = obj.ToString();
                }

                // The loop includes the current date-time. Run at 10:00 on March 15, it visits
                // February 15 through March 15: 29 points in a year where February has 28 days.
                DateTime starttime = Newdatetime.AddMonths(-1);

                DateTime now = starttime;
                while (now <= Newdatetime)
                {
                    // time is midnight of the visited day, and time1 is the same day one month
                    // back. AddMonths clamps to the end of the month, so in such a year March 29,
                    // 30 and 31 all compare against February 28.
                    DateTime time = now.Date;
                    var time1 = time.AddMonths(-1);
                    // Each bucket runs from midnight to the next midnight, and both bounds are
                    // inclusive. The current day's value goes to LastCardCountDatas, and the value
                    // from one month earlier goes to NewCardCountDatas.
                    switch (val)
                    {
                        // Counts member records whose t_create_time falls in each bucket. The
                        // comparisons are lifted over the nullable time, so rows with a null
                        // t_create_time match neither bound and are not counted.
                        case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberCountControlType:
                            {
                                //会员统计数
                                LastCardCountDatas.Add(mList.Where(e => e.t_create_time >= time && e.t_create_time <= time.AddDays(1)).Count());
                                NewCardCountDatas.Add(mList.Where(e => e.t_create_time >= time1 && e.t_create_time <= time1.AddDays(1)).Count());
                            }
                            break;
                        // Recharge money per day adds the same two sources as the recharge tiles.
                        // Time-recharge rows without f_pay_money are skipped.
                        case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberRechartControlType:
                            {
                                //办卡
                                var val1 = Convert.ToDecimal((rcList.Where(e => e.t_pay_time.Value >= time && e.t_pay_time.Value <= time.AddDays(1)).Sum(e => e.f_pay_money.Value)).ToString()) +
                                Convert.ToDecimal(timeRcList.Where(e => e.t_pay_time.Value >= time && e.t_pay_time.Value <= time.AddDays(1) && e.f_pay_money != null).Sum(e => e.f_pay_money.Value).ToString());
                                //续费 f_pay_money
                                var cz = Convert.ToDecimal(rcList.Where(e => e.t_pay_time.Value >= time1 && e.t_pay_time.Value <= time1.AddDays(1)).Sum(e => e.f_pay_money.Value).ToString()) +
                                Convert.ToDecimal(timeRcList.Where(e => e.t_pay_time.Value >= time1 && e.t_pay_time.Value <= time1.AddDays(1) && e.f_pay_money != null).Sum(e => e.f_pay_money.Value).ToString());
                                LastCardCountDatas.Add(val1);
                                NewCardCountDatas.Add(cz);
                            }
                            break;
                        // Plots f_xiaofei_money through .Value, so every consumption record in a
                        // bucket needs that field set.
                        case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberConsControlType:
                            {
                                //消费
                                var d1 = (xfList.Where(e => e.t_create_time.Value >= time && e.t_create_time.Value <= time.AddDays(1)));
                                var d2 = (xfList.Where(e => e.t_create_time.Value >= time1 && e.t_create_time.Value <= time1.AddDays(1)));

                                var val1 = d1.Sum(e => e.f_xiaofei_money.Value);
                                var val2 = d2.Sum(e => e.f_xiaofei_money.Value);

                                LastCardCountDatas.Add(val1);
                                NewCardCountDatas.Add(val2);
                            }
                            break;
                        // Plots how many consumption records fall in each bucket, with no amount
                        // involved.
                        case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberConsTimesType:
                            {
                                //次数
                                LastCardCountDatas.Add(xfList.Where(e => e.t_create_time.Value >= time && e.t_create_time.Value <= time.AddDays(1)).Count());
                                NewCardCountDatas.Add(xfList.Where(e => e.t_create_time.Value >= time1 && e.t_create_time.Value <= time1.AddDays(1)).Count());
                            }
                            break;
                    }
                    // One label is added per pair of values, so labels and both series stay the
                    // same length.
                    TitleDatas.Add(now.Month.ToString() + fangshi + now.Day.ToString());
                    now = now.AddDays(1);
                }

                //回调主线程更新
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Background, new System.Action(UpdateLineSeriesCharts));
            }
            catch
            {

            }
        }

        /// <summary>
        /// 加载柱状图数据
        /// </summary>
        private void LoadHistogramDatas()
        {
            // Column chart of checkout income: each day of the last month against the same day one
            // month earlier. It uses the same window, the same inclusive one-day buckets and the
            // same labels as the line chart.
            try
            {
                List<decimal> newDatas = new List<decimal>();
                List<decimal> lastDatas = new List<decimal>();
                // Fills new lists here; they replace the fields on the UI thread.
                List<string> titles = new List<string>();
                DateTime Newdatetime = DateTime.Now;
                LastdayName = "LineDiagramLastMonth";
                NowdayName = "LineDiagramThisMonth";

                // Queries two months back because the earliest point's comparison day lies one
                // month before the window start. At March 15 the window starts on February 15, and
                // its comparison day is January 15.
                var consumptionDataList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(Newdatetime.AddMonths(-2), Newdatetime);
                string fangshi = "";

                object obj = System.Windows.Application.Current.FindResource("LineDiagramDzNewMember");
                if (obj != null)
                {
                    LastdayName = obj.ToString();
                }

                obj = System.Windows.Application.Current.FindResource("LineDiagramDzOldMember");
                if (obj != null)
                {
                    NowdayName = obj.ToString();
                }

                obj = System.Windows.Application.Current.FindResource("LineDiagramDzMd");
                if (obj != null)
                {
                    fangshi = obj.ToString();
                }

                DateTime starttime = Newdatetime.AddMonths(-1);

                DateTime now = starttime;
                // Uses the same inclusive loop as LoadLineSeriesDatas, so both charts have the
                // same number of points and labels.
                while (now <= Newdatetime)
                {
                    DateTime time = now.Date;
                    var start2 = time.AddMonths(-1);

                    // Sums f_actual_income_money through .Value, so checkout rows in a bucket need
                    // it set. Rows with a null t_create_time fail the lifted comparisons and are
                    // skipped.
                    lastDatas.Add(consumptionDataList.Where(e => e.t_create_time >= time && e.t_create_time <= time.AddDays(1)).Sum(e => e.f_actual_income_money.Value));
                    newDatas.Add(consumptionDataList.Where(e => e.t_create_time >= start2 && e.t_create_time <= start2.AddDays(1)).Sum(e => e.f_actual_income_money.Value));
                    titles.Add(now.Month.ToString() + fangshi + now.Day.ToString());

                    now = now.AddDays(1);
                }

                //回调主线程更新
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Background, new System.Action(() =>
                {
                    // The whole lists are swapped on the UI thread, so UpdateHistogramCharts never
                    // sees a list that is still being filled. TitleDatas changes only here. The
                    // line chart's update, queued earlier, has already read its own label list.
                    NewCardCountDatas1 = newDatas;
                    LastCardCountDatas1 = lastDatas;
                    TitleDatas = titles;
                    UpdateHistogramCharts();
                }));
            }
            catch
            {

            }
        }

        /// <summary>
        /// 加载商品排名饼图
        /// </summary>
        private void LoadGoodsRankingDatas()
        {
            try
            {
                // The query runs on the worker thread. Only building the series moves to the UI
                // thread, because PieSeries elements and brushes belong to the dispatcher thread
                // that creates them.
                var goodsList = BillsManager.Instance.GetBillOrderItemModelListSum();

                // With no rows nothing is posted, and the goods pie keeps whatever series it
                // already shows.
                if (goodsList == null || goodsList.Count == 0)
                    return;

                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Background, new System.Action(() =>
                {
                    pointLabel = chartPoint =>
                         string.Format("{0} ({1:P})", chartPoint.Y, chartPoint.Participation);
                    _pieItemSeriesCollection = new SeriesCollection { };
                    // i numbers the rows in the order the manager returns them. Rows 1 to 5 get
                    // fixed colors. Row 5 is titled with the fixed other-label but keeps its own
                    // amount. Rows after 5 keep their goods names, and this code gives them no
                    // Fill.
                    int i = 1;
                    foreach (var data in goodsList)
                    {
                        PieSeries QyrsPS = new PieSeries();

                        QyrsPS.DataLabels = true;
                        QyrsPS.LabelPoint = pointLabel;
                        string Title = data.v_goods_name;
                        // Reads f_amount through .Value, so a row with a null amount throws inside
                        // the posted lambda, on the UI thread.
                        decimal values = data.f_amount.Value;
                        if (i == 5)
                        {
                            Title = "其它";
                        }
                        switch (i)
                        {
                            case 1:
                                QyrsPS.Fill = new SolidColorBrush(Color.FromRgb(253, 93, 95));
                                break;
                            case 2:
                                QyrsPS.Fill = new SolidColorBrush(Color.FromRgb(244, 194, 43));
                                break;
                            case 3:
                                QyrsPS.Fill = new SolidColorBrush(Color.FromRgb(55, 181, 240));
                                break;
                            case 4:
                                QyrsPS.Fill = new SolidColorBrush(Color.FromRgb(64, 73, 104));
                                break;
                            case 5:
                                QyrsPS.Fill = new SolidColorBrush(Color.FromRgb(111, 44, 11));
                                break;
                        }
                        QyrsPS.Title = Title;
                        PieSeries qyrsPS = QyrsPS;
                        qyrsPS.Values = new ChartValues<decimal> { Convert.ToDecimal(values) };

                        i++;
                        _pieItemSeriesCollection.Add(QyrsPS);
                    }
                    pieItemSeriesCharts.Series = _pieItemSeriesCollection;
                }));
            }
            catch (Exception exp)
            {
                // Exceptions from the query end up here and go on to LoadStatisticsDatas, which
                // hides the mask and rethrows. Exceptions inside the posted lambda occur later on
                // the UI thread and do not pass through here.
                throw exp;
            }
        }

        /// <summary>
        /// 加载支付方式饼图
        /// </summary>
        private void LoadPaymentPieDatas()
        {
            try
            {
                // Covers a rolling 30 days that end now, not the calendar month used by
                // LoadRevenuePieCharts.
                DateTime endtime = DateTime.Now;
                DateTime begintime = DateTime.Now.AddDays(-30);
                var paymentList = BillsManager.Instance.GetTimeBillPaymentPieData(begintime, endtime);

                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Background, new System.Action(() =>
                {
                    pointLabel = chartPoint =>
                         string.Format("{0} ({1:P})", chartPoint.Y, chartPoint.Participation);
                    _pieRevenueSeriesCollection = new SeriesCollection { };
                    int i = 1;
                    foreach (var data in paymentList)
                    {
                        PieSeries payPS = new PieSeries();

                        payPS.DataLabels = true;
                        payPS.LabelPoint = pointLabel;
                        string Title = data.v_cashierway_name;
                        // A null income becomes 0, which gives that payment method a zero-size
                        // slice instead of throwing.
                        decimal values = data.f_realized_income_money.HasValue ? data.f_realized_income_money.Value : 0;
                        // Numbering follows the goods ranking: the first five rows get the colors
                        // in order, and the fifth row is relabeled with the fixed other-title.
                        if (i == 5)
                        {
                            Title = "其它";
                        }
                        switch (i)
                        {
                            case 1:
                                payPS.Fill = new SolidColorBrush(Color.FromRgb(253, 93, 95));
                                break;
                            case 2:
                                payPS.Fill = new SolidColorBrush(Color.FromRgb(244, 194, 43));
                                break;
                            case 3:
                                payPS.Fill = new SolidColorBrush(Color.FromRgb(55, 181, 240));
                                break;
                            case 4:
                                payPS.Fill = new SolidColorBrush(Color.FromRgb(64, 73, 104));
                                break;
                            case 5:
                                payPS.Fill = new SolidColorBrush(Color.FromRgb(111, 44, 11));
                                break;
                        }
                        payPS.Title = Title;
                        PieSeries valuePS = payPS;
                        valuePS.Values = new ChartValues<decimal> { Convert.ToDecimal(values) };

                        i++;
                        _pieRevenueSeriesCollection.Add(payPS);
                    }
                    pieRevenueSeriesCharts.Series = _pieRevenueSeriesCollection;
                }));
            }
            catch (Exception exp)
            {
                // Only exceptions from GetTimeBillPaymentPieData reach this catch. The posted
                // lambda runs later on the UI thread.
                throw exp;
            }
        }

        /// <summary>
        /// 更新折线图
        /// </summary>
        private void UpdateLineSeriesCharts()
        {
            // Runs on the UI thread. It wraps the two shared lists in new ChartValues and replaces
            // the whole series collection, so each update rebuilds both lines instead of editing
            // the old series.
            _lineSeriesCollection = null;
            LineSeries newLS = new LineSeries();
            newLS.Title = LastdayName;
            //设置X轴坐标
            xAxis.Labels = TitleDatas;
            // Draws an axis label for every second point, the same as the column chart's axis.
            xAxis.Separator.Step = 2;
            newLS.StrokeDashArray = new DoubleCollection(2);
            //设置图表显示数据集合
            newLS.Values = new ChartValues<decimal>(NewCardCountDatas);
            _lineSeriesCollection = new SeriesCollection { };

            _lineSeriesCollection.Add(newLS);

            LineSeries lastLS = new LineSeries
            {
                Title = NowdayName,
                //设置图表显示数据集合
                Values = new ChartValues<decimal>(LastCardCountDatas),
            };
            _lineSeriesCollection.Add(lastLS);
            lineSeriesCharts.Series = _lineSeriesCollection;
        }

        /// <summary>
        /// 更新柱状图
        /// </summary>
        private void UpdateHistogramCharts()
        {
            //设置X轴坐标
            histogramAxisX.Labels = TitleDatas;
            // Runs on the UI thread with the lists that LoadHistogramDatas has just assigned. The
            // first column series takes LastdayName and the values from one month earlier. The
            // second takes NowdayName and the values of the day itself.
            histogramAxisX.Separator.Step = 2;

            _histogramSeriesCollection = new SeriesCollection { };
            ColumnSeries newcls = new ColumnSeries
            {
                Title = LastdayName,
                Values = new ChartValues<decimal> { },
                MaxColumnWidth = 6,
                ColumnPadding = 0
            };
            foreach (decimal v in NewCardCountDatas1)
            {
                // Values are copied one at a time, so the series does not hold the field lists
                // themselves.
                newcls.Values.Add(v);
            }
            _histogramSeriesCollection.Add(newcls);

            ColumnSeries lastcls = new ColumnSeries
            {
                Title = NowdayName,
                Values = new ChartValues<decimal> { },
                MaxColumnWidth = 6,
                ColumnPadding = 0
            };
            foreach (decimal v in LastCardCountDatas1)
            {
                lastcls.Values.Add(v);
            }
            _histogramSeriesCollection.Add(lastcls);
            histogramSeriesCharts.Series = _histogramSeriesCollection;
        }
        #endregion

        /// <summary>
        /// 统计类型切换方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="btnType"></param>
        private void uc_ControlClick(object sender, VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType btnType)
        {
            // A click on the tile that is already selected does nothing. type starts as
            // MemberCountControlType, which matches the line data loaded at startup.
            if (type == btnType) return;
            // Each listed type reloads the line chart from the cached lists without querying
            // again. Any other value skips the reload but still becomes the selected type and
            // restyles the tiles.
            switch (btnType)
            {
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberCountControlType:
                    LoadLineSeriesDatas(btnType);
                    break;
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberRechartControlType:
                    LoadLineSeriesDatas(btnType);
                    break;
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberConsControlType:
                    LoadLineSeriesDatas(btnType);
                    break;
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberConsTimesType:
                    LoadLineSeriesDatas(btnType);
                    break;
                default:
                    break;
            }

            // type is updated after the reload, so the next click compares against the type now
            // shown.
            type = btnType;

            SetStatisticsButtonStyle(btnType);
        }

        private void SetStatisticsButtonStyle(VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType e)
        {
            // TryFindResource returns null for a missing key. Only otherBrush gets a fallback
            // color. If the select or border brush is missing, the matching property is set to
            // null.
            System.Windows.Media.SolidColorBrush otherBrush = this.TryFindResource("MainMenuSelectedBrushKey") as System.Windows.Media.SolidColorBrush;
            System.Windows.Media.SolidColorBrush selectBrush = this.TryFindResource("MainGridBackgroundBrushKey") as System.Windows.Media.SolidColorBrush;
            System.Windows.Media.SolidColorBrush noBrush = this.TryFindResource("MemberCountControlNoBorderBrushKey") as System.Windows.Media.SolidColorBrush;
            System.Windows.Media.SolidColorBrush yesBrush = this.TryFindResource("MemberCountControlYesBorderBrushKey") as System.Windows.Media.SolidColorBrush;

            if (otherBrush == null)
            {
                otherBrush = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromRgb(64, 73, 107));
            }

            // For each of the four types, exactly one tile gets selectBrush and yesBrush, and the
            // other three get otherBrush and noBrush. A value outside the four cases leaves every
            // tile as it was.
            switch (e)
            {
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberCountControlType:
                    ucMemCount.Background = selectBrush;
                    ucRecharMoney.Background = otherBrush;
                    ucConsMoney.Background = otherBrush;
                    ucConsTimes.Background = otherBrush;

                    ucMemCount.BorderBrush = yesBrush;
                    ucRecharMoney.BorderBrush = noBrush;
                    ucConsMoney.BorderBrush = noBrush;
                    ucConsTimes.BorderBrush = noBrush;
                    break;
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberRechartControlType:
                    ucMemCount.Background = otherBrush;
                    ucRecharMoney.Background = selectBrush;
                    ucConsMoney.Background = otherBrush;
                    ucConsTimes.Background = otherBrush;

                    ucMemCount.BorderBrush = noBrush;
                    ucRecharMoney.BorderBrush = yesBrush;
                    ucConsMoney.BorderBrush = noBrush;
                    ucConsTimes.BorderBrush = noBrush;
                    break;
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberConsControlType:
                    ucMemCount.Background = otherBrush;
                    ucRecharMoney.Background = otherBrush;
                    ucConsMoney.Background = selectBrush;
                    ucConsTimes.Background = otherBrush;

                    ucMemCount.BorderBrush = noBrush;
                    ucRecharMoney.BorderBrush = noBrush;
                    ucConsMoney.BorderBrush = yesBrush;
                    ucConsTimes.BorderBrush = noBrush;
                    break;
                case VeltaVia.Modules.Enums.EnumsHelper.StatisticsBtnType.MemberConsTimesType:
                    ucMemCount.Background = otherBrush;
                    ucRecharMoney.Background = otherBrush;
                    ucConsMoney.Background = otherBrush;
                    ucConsTimes.Background = selectBrush;

                    ucMemCount.BorderBrush = noBrush;
                    ucRecharMoney.BorderBrush = noBrush;
                    ucConsMoney.BorderBrush = noBrush;
                    ucConsTimes.BorderBrush = yesBrush;
                    break;
            }

        }

        /// <summary>
        /// Summarizes order items per goods for the goods types 0, 1 and 2. Items are grouped first
        /// by i_goods_type, then by v_goods_no. Each goods takes its name from its first item, its
        /// total f_amount as i_time and its total f_total_money as f_money. Items of any other type
        /// are left out. Example: two type-2 rows for one goods, with amounts 1 and 2 and money 5
        /// and 10, give one entry with i_time 3 and f_money 15.
        /// </summary>
        public List<ShiftItemModel> LoadedItemListMoney(List<bill_order_item> ItemList)
        {
            List<ShiftItemModel> ShiftList = new List<ShiftItemModel>();
            // Grouping reads i_goods_type.Value, so every item must have a type. GroupBy never
            // yields an empty group.
            var Type = ItemList.GroupBy(c => c.i_goods_type.Value, c => c);
            foreach (var ty in Type)
            {
                List<bill_order_item> TypeList = ty.ToList();
                if (TypeList == null || TypeList.Count == 0)
                {
                    continue;
                }
                #region 计时套餐
                // All items in a group share one type, so the first item decides the branch. The
                // three branches compute the same per-goods sums.
                if (TypeList.FirstOrDefault().i_goods_type == 0)
                {
                    var groupItemList = TypeList.GroupBy(c => c.v_goods_no, c => c);
                    foreach (var gi in groupItemList)
                    {
                        List<bill_order_item> ItemLists = gi.ToList();
                        if (ItemLists == null || ItemLists.Count == 0)
                        {
                            continue;
                        }
                        ShiftItemModel ss = new ShiftItemModel();
                        // The goods number decides the group. Rows with the same number but
                        // different names appear under the first row's name.
                        ss.v_name = ItemLists.FirstOrDefault().v_goods_name;
                        ss.i_time = ItemLists.Sum(c => c.f_amount.Value);
                        ss.f_money = ItemLists.Sum(c => c.f_total_money.Value);
                        ShiftList.Add(ss);
                    }
                }
                #endregion

                #region 次数商品
                else if (TypeList.FirstOrDefault().i_goods_type == 1)
                {
                    var groupItemList = TypeList.GroupBy(c => c.v_goods_no, c => c);
                    foreach (var gi in groupItemList)
                    {
                        List<bill_order_item> ItemLists = gi.ToList();
                        if (TypeList == null || TypeList.Count == 0)
                        {
                            continue;
                        }
                        ShiftItemModel ss = new ShiftItemModel();
                        ss.v_name = ItemLists.FirstOrDefault().v_goods_name;
                        ss.i_time = ItemLists.Sum(c => c.f_amount.Value);
                        ss.f_money = ItemLists.Sum(c => c.f_total_money.Value);
                        ShiftList.Add(ss);
                    }
                }
                #endregion

                #region 普通商品
                else if (TypeList.FirstOrDefault().i_goods_type == 2)
                {
                    var groupItemList = TypeList.GroupBy(c => c.v_goods_no, c => c);
                    foreach (var gi in groupItemList)
                    {
                        List<bill_order_item> ItemLists = gi.ToList();
                        if (TypeList == null || TypeList.Count == 0)
                        {
                            continue;
                        }
                        ShiftItemModel ss = new ShiftItemModel();
                        ss.v_name = ItemLists.FirstOrDefault().v_goods_name;
                        ss.i_time = ItemLists.Sum(c => c.f_amount.Value);
                        ss.f_money = ItemLists.Sum(c => c.f_total_money.Value);
                        ShiftList.Add(ss);
                    }
                }
                #endregion
            }
            // Sorts by total money, highest first. OrderByDescending is stable, so goods with
            // equal money keep the order in which the groups were built.
            ShiftList = ShiftList.OrderByDescending(c => c.f_money).ToList();
            return ShiftList;
        }
    }
}

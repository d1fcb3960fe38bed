/*
 * Builds a passenger-flow statistics window: a header of totals in text boxes and a per-hand-type
 * table, both covering a chosen time range. On load the range starts from today and now, is passed
 * through GetMarketingTime, and then HeaderSearch and DrawHandTypeData run in that order; the
 * search button checks the range and runs the same pair again. Both methods query BillsManager on
 * their own and share no intermediate results. HeaderSearch writes straight to the text boxes.
 * DrawHandTypeData rebuilds the shared _handTypeInfoList in place, so the ObservableCollection
 * reports its own changes. The confirm button opens a modal window and does not refresh the
 * figures afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// PassengerFlowStatisticsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PassengerFlowStatisticsWindow : WindowBase
    {
        /// <summary>
        /// 从房型类别表取出的所有房间类型列表
        /// </summary>
        private ObservableCollection<HandTypeInfoClass> _handTypeInfoList = null;
        /// <summary>
        /// Only the setter raises a change notification for HandTypeInfoList. DrawHandTypeData
        /// never replaces the instance; it clears and refills the same collection through the
        /// field, and the ObservableCollection reports those edits itself.
        /// </summary>
        public ObservableCollection<HandTypeInfoClass> HandTypeInfoList
        {
            get { return _handTypeInfoList; }
            set
            {
                _handTypeInfoList = value;
                this.OnPropertyChanged("HandTypeInfoList");
            }
        }

        public PassengerFlowStatisticsWindow()
        {
            // The collection is created before InitializeComponent, so it exists before the XAML
            // loads, and the Clear call in DrawHandTypeData never meets null.
            _handTypeInfoList = new ObservableCollection<HandTypeInfoClass>();

            InitializeComponent();
        }

        #region 控件事件

        /// <summary>
        /// 日期类型快捷选择改变通知
        /// 选择时间类型改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the window,
            // before the date pickers exist, so the handler exits until both are created.
            if (this.dtpStartDate == null || this.dtpEndDate == null)
                return;

            // Index 0 is today, 1 is yesterday, 2, 3 and 4 start one month, six months and one
            // year back, and all of these except 1 end at 23:59 today. Any other index leaves both
            // dates as they are.
            switch (this.cmbSelectTime.SelectedIndex)
            {
                case 0:
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    // Formatting to "yyyy-MM-dd" and appending " 23:59" parses to that day at
                    // 23:59 with zero seconds.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59");//这里本意是加个结束时间
                    break;

                case 1:
                    // Going through the date-only string drops the time of day from Now, so the
                    // start is yesterday at midnight.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59");
                    break;

                case 2:
                    // AddMonths clamps the day when the earlier month is shorter; on the 31st,
                    // going back to a 30-day month gives the 30th. The string round trip then
                    // drops the time to midnight.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59");
                    break;

                case 3:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59");
                    break;

                case 4:
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59");
                    break;
            }
        }

        /// <summary>
        /// 查询统计
        /// 日期类型快捷选择查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // A start after the end shows a message and returns without querying, so the previous
            // figures stay on screen. Equal start and end are accepted.
            if (this.dtpStartDate.SelectedDateTime > this.dtpEndDate.SelectedDateTime)
            {
                MessageBoxHelper.Show("开始时间不能小于结束日期！", "提示", MessageBoxButton.OK, MessageBoxImage.Question);
                return;
            }

            // Both refreshes take the same range. Each one fetches its own bill lists, so they can
            // run in either order.
            HeaderSearch(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
            DrawHandTypeData(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // These starting values are not final: the two calls below replace them with what
            // GetMarketingTime returns, using true for the start and false for the end.
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;

            //表格统计开始时间和结束时间以营销时间为开始-
            this.dtpStartDate.SelectedDateTime =
                ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime =
                ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            // The first load fills the header and the table right away, so the user does not have
            // to press search.
            HeaderSearch(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
            DrawHandTypeData(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime);
        }

        /// <summary>
        /// Handler for 案件确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExamine_Click(object sender, RoutedEventArgs e)
        {
            //判断权限操作
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(Constants.手操业务订单确认))
                return;

            // The dialog is modal and owned by PublicVariables.CurrentWindow. Nothing here
            // recalculates after it closes.
            var window = new BeOnTheSceneHandWindow();
            window.Owner = PublicVariables.CurrentWindow;
            window.ShowDialog();
        }

        #endregion

        #region 业务逻辑全局事件 数据加速方法

        /// <summary>
        /// 查询统计
        /// </summary>
        private void DrawHandTypeData(DateTime StartTime, DateTime EndTime)
        {
            // Clearing first keeps repeated searches from adding rows onto old ones. If there are
            // no hand types, the early return below leaves the table empty with no total row.
            _handTypeInfoList.Clear();

            var handTypeModelList = HandManager.Instance.GetHandTypeModelList();
            if (handTypeModelList == null || handTypeModelList.Count == 0)
                return;

            HandTypeInfoClass handTypeInfo = null;
            //查询时间段的所有订单
            var AllBills = BillsManager.Instance.GetTimeBillOrderDataModelList(StartTime, EndTime);

            //查询时间段的所有统计订单
            var AllTJBills = BillsManager.Instance.GetKTTimeBillOrderDataModelList(StartTime, EndTime);

            //获取昨日统计弹窗数据
            var yesDate = StartTime.AddDays(-1);
            // The yesterday window runs from StartTime minus one day up to StartTime, the same
            // window notyesterday uses for the header.
            var AllTJtyBills = BillsManager.Instance.GetKTTimeBillOrderDataModelList(yesDate, StartTime);

            // Each hand type gets one row, and every counter starts at zero. Each hand of the type
            // then adds its settled, unsettled, open and yesterday-open figures to that row.
            foreach (var item in handTypeModelList)
            {
                handTypeInfo = new HandTypeInfoClass();
                handTypeInfo.HandTypeNo = item.v_no;
                handTypeInfo.HandTypeName = item.v_name;
                handTypeInfo.PayBillNumber = 0;
                handTypeInfo.PayBillMoney = 0;
                handTypeInfo.NoPayBillNumber = 0;
                handTypeInfo.NoPayBillMoney = 0;
                handTypeInfo.OpenOrderNumber = 0;
                handTypeInfo.OpenOrderMoney = 0;
                handTypeInfo.YesterdayOpenOrderNumber = 0;
                handTypeInfo.YesterdayOpenOrderMoney = 0;
                handTypeInfo.SyHandNumber = 0;

                // item.pk selects the hands of this type. If a type has no hands, its row is still
                // added below with all zeros.
                var handInfoList = HandManager.Instance.GetHandInfoModelList(item.pk);
                if (handInfoList != null && handInfoList.Count > 0)
                {
                    foreach (var handModel in handInfoList)
                    {
                        //已结案的数据
                        var payBillOrderList =
                              AllBills.Where(a => (a.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusJieZhang || a.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusXiaDan || a.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusGuaDan) && a.i_hand_pk == handModel.pk).ToList();
                        // The settled orders in range are those with status JieZhang, XiaDan or
                        // GuaDan whose i_hand_pk is this hand. This set is wider than the header's
                        // settled figure, which keeps only JieZhang.
                        if (payBillOrderList != null && payBillOrderList.Count > 0)
                        {
                            // FIRST is the number of rows in a v_relevance_no group, so summing it
                            // over all groups gives the total row count. For example, three orders
                            // where two share a relevance number form groups of 2 and 1, and
                            // PayBillNumber still goes up by 3.
                            var groupOrderList = payBillOrderList.GroupBy(g => g.v_relevance_no).Select(s => new
                            {
                                Key = s.Key,
                                Value =
                                   new
                                   {
                                       FIRST = s.ToList().Count(),
                                       SECOND = s.ToList().Sum(v => v.f_money)
                                   }
                            }).ToList();
                            if (groupOrderList != null && groupOrderList.Count > 0)
                            {
                                handTypeInfo.PayBillNumber += groupOrderList.Sum(s => s.Value.FIRST);
                                handTypeInfo.PayBillMoney += groupOrderList.Sum(s => s.Value.SECOND == null ? 0 : s.Value.SECOND.Value);
                            }
                        }

                        //未结案的数据
                        if (handModel.i_status == (int)HandStatus.HandStatusShiYong)
                        {
                            // The unsettled figures do not depend on the date range. Any hand
                            // whose status is currently HandStatusShiYong counts, and the order is
                            // looked up through its v_dd_no. Each order found adds 1 to the count
                            // and adds its f_money.
                            var orderInfoModel = BillsManager.Instance.GetBillOrderDataModel(handModel.v_dd_no);
                            if (orderInfoModel != null)
                            {
                                handTypeInfo.NoPayBillNumber++;
                                handTypeInfo.NoPayBillMoney += orderInfoModel.f_money.Value;
                            }
                        }

                        //该手牌下的统计数据
                        if (AllTJBills != null && AllTJBills.Count > 0)
                        {
                            //一堆符合条件数据
                            var qualifiedDatas = AllTJBills.Where(a => a.i_hand_pk == handModel.pk &&
                            a.i_status != (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusXiaDan).ToList();

                            // This hand's statistics orders come from the range list and leave out
                            // XiaDan status. Unlike the settled block, FIRST here sums i_people,
                            // so the figure counts people rather than orders.
                            if (qualifiedDatas != null && qualifiedDatas.Count > 0)
                            {
                                var groupOrderList = qualifiedDatas.GroupBy(g => g.v_relevance_no).Select(s => new
                                {
                                    Key = s.Key,
                                    Value =
                                       new
                                       {
                                           FIRST = s.ToList().Sum(v => v.i_people),
                                           SECOND = s.ToList().Sum(v => v.f_money)
                                       }
                                }).ToList();

                                if (groupOrderList != null && groupOrderList.Count > 0)
                                {
                                    // LINQ's Sum over nullable ints skips nulls and returns 0 for
                                    // an empty set, never null, so .Value reads a number.
                                    handTypeInfo.OpenOrderNumber += groupOrderList.Sum(s => s.Value.FIRST).Value;
                                    handTypeInfo.OpenOrderMoney += groupOrderList.Sum(s => s.Value.SECOND == null ? 0 : s.Value.SECOND.Value);
                                }

                            }
                        }

                        //统计的昨日开帐
                        if (AllTJtyBills != null && AllTJtyBills.Count > 0)
                        {
                            //一堆符合条件数据
                            var qualifiedDatasyest = AllTJtyBills.Where(a => a.i_hand_pk == handModel.pk &&
                            a.i_status != (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusXiaDan).ToList();

                            // This block matches the one above but uses the previous-day list. A
                            // hand adds nothing when it has no matching rows.
                            if (qualifiedDatasyest != null && qualifiedDatasyest.Count > 0)
                            {
                                var groupOrderList = qualifiedDatasyest.GroupBy(g => g.v_relevance_no).Select(s => new
                                {
                                    Key = s.Key,
                                    Value =
                                       new
                                       {
                                           FIRST = s.ToList().Sum(v => v.i_people),
                                           SECOND = s.ToList().Sum(v => v.f_money)
                                       }
                                }).ToList();

                                if (groupOrderList != null && groupOrderList.Count > 0)
                                {
                                    handTypeInfo.YesterdayOpenOrderNumber += groupOrderList.Sum(s => s.Value.FIRST).Value;
                                    handTypeInfo.YesterdayOpenOrderMoney += groupOrderList.Sum(s => s.Value.SECOND == null ? 0 : s.Value.SECOND.Value);
                                }

                            }
                        }
                    }

                    // SyHandNumber counts the hands of this type whose status is anything other
                    // than HandStatusShiYong. When there are none, the field keeps its initial 0.
                    var syHandList = handInfoList.Where(a => a.i_status != (int)HandStatus.HandStatusShiYong).ToList();
                    if (syHandList != null && syHandList.Count > 0)
                    {
                        handTypeInfo.SyHandNumber = syHandList.Count;
                    }
                }

                // The row goes into the list even when every figure is zero, so each hand type
                // appears in the table.
                _handTypeInfoList.Add(handTypeInfo);
            }

            // The total row has no HandTypeNo and is built after all type rows, so its sums cover
            // only those rows. It is always the last item.
            handTypeInfo = new HandTypeInfoClass();
            handTypeInfo.HandTypeName = "合计";
            handTypeInfo.PayBillNumber = _handTypeInfoList.Sum(s => s.PayBillNumber);
            handTypeInfo.PayBillMoney = _handTypeInfoList.Sum(s => s.PayBillMoney);
            handTypeInfo.NoPayBillNumber = _handTypeInfoList.Sum(s => s.NoPayBillNumber);
            handTypeInfo.NoPayBillMoney = _handTypeInfoList.Sum(s => s.NoPayBillMoney);
            handTypeInfo.OpenOrderNumber = _handTypeInfoList.Sum(s => s.OpenOrderNumber);
            handTypeInfo.OpenOrderMoney = _handTypeInfoList.Sum(s => s.OpenOrderMoney);
            handTypeInfo.YesterdayOpenOrderNumber = _handTypeInfoList.Sum(s => s.YesterdayOpenOrderNumber);
            handTypeInfo.YesterdayOpenOrderMoney = _handTypeInfoList.Sum(s => s.YesterdayOpenOrderMoney);
            handTypeInfo.SyHandNumber = _handTypeInfoList.Sum(s => s.SyHandNumber);
            _handTypeInfoList.Add(handTypeInfo);
        }

        /// <summary>
        /// 头部汇总统计
        /// </summary>
        /// <param name="time"></param>
        /// <param name="time1"></param>
        private void HeaderSearch(DateTime time, DateTime time1)
        {
            // Everything is reset to zero before querying, so an empty result shows zeros instead
            // of the previous search's values.
            this.txtPayBillNumber.Text = "0";
            this.txtNoPayBillNumber.Text = "0";
            this.txtPayBillMoney.Text = "0.00";
            this.txtNoPayBillMoney.Text = "0.00";
            this.txtOpenBillNumber.Text = "0";
            this.txtOpenBillMoney.Text = "0.00";
            this.txtYesterdayOpenBillNumber.Text = "0";
            this.txtYesterdayOpenBillMoney.Text = "0.00";
            txtYesterdayRetreatBillNumber.Text = "0";

            //查询时间段的订单
            List<bill_order_data> orderList = BillsManager.Instance.GetTimeBillOrderDataModelList(time, time1);
            //已结案的订单
            if (orderList != null && orderList.Count > 0)
            {
                // The header's settled figure keeps only JieZhang status and sums i_people per
                // relevance group, so it counts people. For example, orders with 2 and 3 people
                // give 5. The table's PayBillNumber counts orders over more statuses, so the two
                // figures can differ.
                var data = orderList.Where(a => a.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusJieZhang)
                    .GroupBy(g => g.v_relevance_no).Select(s => new
                    {
                        Key = s.Key,
                        Value =
                           new
                           {
                               FIRST = s.ToList().Sum(v => v.i_people),
                               SECOND = s.ToList().Sum(v => v.f_money)
                           }
                    }).ToList();
                this.txtPayBillNumber.Text = data.Sum(s => s.Value.FIRST.Value).ToString();
                this.txtPayBillMoney.Text = data.Sum(s => s.Value.SECOND == null ? 0 : s.Value.SECOND.Value).ToString("0.00");
            }

            // Both totals add up rooms and hands together. Like the table's unsettled columns,
            // they ignore the date range and reflect the current status.
            decimal noTotal = 0;
            int nowNumber = 0;
            //房间未结案的订单
            var handList = RoomInfoManager.Instance.GetRoomInfoModelList();
            if (handList != null && handList.Count > 0)
            {
                foreach (var item in handList)
                {
                    // A room counts when its status is Checkin or Vacant and it has a v_dd_no. The
                    // people come from the linked order, but the money comes from the room's own
                    // f_dd_money. That money is added even when the order lookup returns null.
                    if (item.i_status == (int)RoomInfoStatus.Checkin || item.i_status == (int)RoomInfoStatus.Vacant)
                    {
                        if (string.IsNullOrEmpty(item.v_dd_no))
                            continue;

                        var orderInfo = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                        if (orderInfo != null)
                            nowNumber = nowNumber + orderInfo.i_people.Value;

                        noTotal = noTotal + item.f_dd_money.Value;
                    }
                }
            }
            //手牌未结案的订单
            var malHandList = HandManager.Instance.GetHandModelList();
            if (malHandList != null && malHandList.Count > 0)
            {
                foreach (var item in malHandList)
                {
                    // Hands follow the same rule as rooms: status HandStatusShiYong and a
                    // non-empty v_dd_no. People come from the order, and money comes from the
                    // hand's f_dd_money.
                    if (item.i_status == (int)HandStatus.HandStatusShiYong)
                    {
                        if (string.IsNullOrEmpty(item.v_dd_no))
                            continue;

                        var orderInfo = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                        if (orderInfo != null)
                            nowNumber = nowNumber + orderInfo.i_people.Value;

                        noTotal = noTotal + item.f_dd_money.Value;
                    }
                }
            }

            this.txtNoPayBillNumber.Text = nowNumber.ToString();
            this.txtNoPayBillMoney.Text = noTotal.ToString("0.00");

            //根据订单带入数量和金额
            orderList = BillsManager.Instance.GetKTTimeBillOrderDataModelList(time, time1);
            // The open figures use the statistics list for the same range and leave out XiaDan
            // status, with people and money summed per relevance group. The money text uses
            // default decimal formatting, not the "0.00" pattern used for the settled and
            // unsettled amounts.
            if (orderList != null && orderList.Count > 0)
            {
                var tjOrderList = orderList.Where(a => a.i_status != (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusXiaDan).GroupBy(g => g.v_relevance_no).Select(s => new
                {
                    Key = s.Key,
                    Value =
                       new
                       {
                           FIRST = s.ToList().Sum(v => v.i_people),
                           SECOND = s.ToList().Sum(v => v.f_money)
                       }
                }).ToList();
                this.txtOpenBillNumber.Text = tjOrderList.Sum(s => s.Value.FIRST).ToString();
                this.txtOpenBillMoney.Text = tjOrderList.Sum(s => s.Value.SECOND == null ? 0 : s.Value.SECOND.Value).ToString();

                // Despite its name, txtYesterdayRetreatBillNumber sums i_people of TuiDan-status
                // orders in the current range list, not in the previous day. It is set only when
                // that list is not empty.
                txtYesterdayRetreatBillNumber.Text = orderList.Where(a => a.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusTuiDan).Sum(a => a.i_people.Value).ToString();
            }

            // The previous-day figures are filled last. If notyesterday finds nothing, its boxes
            // keep the zeros set at the top.
            notyesterday(time);
        }

        private void notyesterday(DateTime time)
        {
            // The window is the day before time, ending exactly at time, the same window
            // DrawHandTypeData uses for the table's yesterday columns. Status filtering and
            // grouping match the open figures in HeaderSearch.
            var yesterday = time.AddDays(-1);

            var orderList = BillsManager.Instance.GetKTTimeBillOrderDataModelList(yesterday, time);
            if (orderList != null && orderList.Count > 0)
            {
                var tjOrderList = orderList.Where(a => a.i_status != (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusXiaDan)
                    .GroupBy(g => g.v_relevance_no).Select(s => new
                    {
                        Key = s.Key,
                        Value =
                           new
                           {
                               FIRST = s.ToList().Sum(v => v.i_people),
                               SECOND = s.ToList().Sum(v => v.f_money)
                           }
                    }).ToList();
                this.txtYesterdayOpenBillNumber.Text = tjOrderList.Sum(s => s.Value.FIRST).ToString();
                this.txtYesterdayOpenBillMoney.Text = tjOrderList.Sum(s => s.Value.SECOND == null ? 0 : s.Value.SECOND.Value).ToString();
            }
        }

        #endregion
    }
}

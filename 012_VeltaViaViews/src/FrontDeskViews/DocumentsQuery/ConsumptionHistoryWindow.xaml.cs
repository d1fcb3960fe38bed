/*
 * Shows a chosen member's past consumption bills and recharge records for a date and time range,
 * the line items, payments and totals of the selected row, and reprints a bill's checkout receipt.
 * A member is picked by card swipe, by card number or by mobile search. ShowQueryList then checks
 * the range and calls UpdateDataGrid, which calls ShowBillOrderData and
 * ShowMemRechargeRecordForQuery; both add rows to m_cSaleDataCollectionAll and share
 * m_ddDictionary to drop repeated numbers. The sorted rows are copied into the bound
 * BillOrderModelLists and the first one is selected, which fires the selection handler. That
 * handler fills BillOrderitemLists and BillPaymentLists for the row before ShowSumConsumption
 * reads them to set the summary properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using GarviTro.BLL.EmployeeManagement;
using System.Windows.Controls.Primitives;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckOutPrint;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.MarketingTimeHelper;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    /// <summary>
    /// 消费历史记录(查询历次消费历史记录)
    /// </summary>
    public partial class ConsumptionHistoryWindow : WindowBase
    {
        #region 变量

        /// <summary>
        /// 数据集合
        /// </summary>
        private ObservableCollection<BillOrderModel> m_cSaleDataCollection;

        /// <summary>
        /// 消费历史记录
        /// </summary>
        private ObservableCollection<BillOrderModel> m_cSaleDataCollectionAll;

        /// <summary>
        /// Header rows exposed through BillOrderDataLists; within this class only the constructor
        /// assigns this list.
        /// </summary>
        private List<bill_order_data> m_cOrderDataList;

        /// <summary>
        /// Line items of the selected row, backing BillOrderitemLists; ShowSumConsumption sums
        /// quantity and points over it, so it has to be filled before that call.
        /// </summary>
        private List<bill_order_item> m_cOrderItemList;

        /// <summary>
        /// Payments of the selected row, backing BillPaymentLists; recharge rows get a single entry
        /// built in UpdateCheckOutRechargeList.
        /// </summary>
        private List<bill_payment> m_cPaymentList;

        #region 汇总变量

        /// <summary>
        /// 总数量
        /// </summary>
        private decimal m_NumberTotal;

        /// <summary>
        /// 消费金额合计
        /// </summary>
        private decimal m_nConsumptionTotal;

        /// <summary>
        /// 优惠后金额合计
        /// </summary>
        private decimal m_nAfterDiscountTotal;

        /// <summary>
        /// 折扣金额合计
        /// </summary>
        private decimal m_nDiscountsTotal;

        /// <summary>
        /// 积分合计
        /// </summary>
        private decimal m_nIntegralTotal;

        /// <summary>
        /// 赠送金额合计
        /// </summary>
        private decimal m_nDonateTotal;

        /// <summary>
        /// 房费合计
        /// </summary>
        private decimal m_nRoomMoney;

        /// <summary>
        /// 服务费合计
        /// </summary>
        private decimal m_nServiceMoney;

        /// <summary>
        /// 优惠金额合计
        /// </summary>
        private decimal m_nPreferentialTotal;

        #endregion

        #region 元数据

        /// <summary>
        /// 添加消费记录会员
        /// </summary>
        private mem_data m_cMemDataAdd = null;

        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime m_StartDate = DateTime.Now;

        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime m_EndDate = DateTime.Now;

        //加载单号防止重复
        public Dictionary<string, string> m_ddDictionary = new Dictionary<string, string>();

        #endregion

        #endregion

        #region 属性

        /// <summary>
        /// 消费历史记录字段
        /// </summary>
        public ObservableCollection<BillOrderModel> BillOrderModelLists
        {
            get { return m_cSaleDataCollection; }
            set
            {
                m_cSaleDataCollection = value;
                // Each setter stores the value and raises OnPropertyChanged with the property's
                // own name as a string, so bound controls refresh when a new list or total is
                // assigned; renaming a property means changing this string too.
                this.OnPropertyChanged("BillOrderModelLists");
            }
        }

        public List<bill_order_data> BillOrderDataLists
        {
            get { return m_cOrderDataList; }
            set
            {
                m_cOrderDataList = value;
                this.OnPropertyChanged("BillOrderDataLists");
            }
        }

        public List<bill_order_item> BillOrderitemLists
        {
            get { return m_cOrderItemList; }
            set
            {
                m_cOrderItemList = value;
                this.OnPropertyChanged("BillOrderitemLists");
            }
        }

        public List<bill_payment> BillPaymentLists
        {
            get { return m_cPaymentList; }
            set
            {
                m_cPaymentList = value;
                this.OnPropertyChanged("BillPaymentLists");
            }
        }

        #region 汇总属性

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal NumberTotal
        {
            get { return m_NumberTotal; }
            set
            {
                m_NumberTotal = value;
                // The nine summary totals are set only by ShowSumConsumption, either from the
                // selected row or back to zero.
                this.OnPropertyChanged("NumberTotal");
            }
        }

        /// <summary>
        /// 消费金额合计
        /// </summary>
        public decimal ConsumptionTotal
        {
            get { return m_nConsumptionTotal; }
            set
            {
                m_nConsumptionTotal = value;
                this.OnPropertyChanged("ConsumptionTotal");
            }
        }

        /// <summary>
        /// 优惠后金额合计
        /// </summary>
        public decimal AfterDiscountTotal
        {
            get { return m_nAfterDiscountTotal; }
            set
            {
                m_nAfterDiscountTotal = value;
                this.OnPropertyChanged("AfterDiscountTotal");
            }
        }

        /// <summary>
        /// 折扣金额合计
        /// </summary>
        public decimal DiscountsTotal
        {
            get { return m_nDiscountsTotal; }
            set
            {
                m_nDiscountsTotal = value;
                this.OnPropertyChanged("DiscountsTotal");
            }
        }

        /// <summary>
        /// 积分合计
        /// </summary>
        public decimal IntegralTotal
        {
            get { return m_nIntegralTotal; }
            set
            {
                m_nIntegralTotal = value;
                this.OnPropertyChanged("IntegralTotal");
            }
        }

        /// <summary>
        /// 赠送金额合计
        /// </summary>
        public decimal DonateTotal
        {
            get { return m_nDonateTotal; }
            set
            {
                m_nDonateTotal = value;
                this.OnPropertyChanged("DonateTotal");
            }
        }

        /// <summary>
        /// 房费合计
        /// </summary>
        public decimal RoomMoney
        {
            get { return m_nRoomMoney; }
            set
            {
                m_nRoomMoney = value;
                this.OnPropertyChanged("RoomMoney");
            }
        }

        /// <summary>
        /// 服务费合计
        /// </summary>
        public decimal ServiceMoney
        {
            get { return m_nServiceMoney; }
            set
            {
                m_nServiceMoney = value;
                this.OnPropertyChanged("ServiceMoney");
            }
        }

        /// <summary>
        /// 优惠金额合计
        /// </summary>
        public decimal PreferentialTotal
        {
            get { return m_nPreferentialTotal; }
            set
            {
                m_nPreferentialTotal = value;
                this.OnPropertyChanged("PreferentialTotal");
            }
        }

        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConsumptionHistoryWindow()
        {
            //初始化数据集合
            m_cSaleDataCollection = new ObservableCollection<BillOrderModel>();
            // The working and bound collections and the detail lists are created before
            // InitializeComponent, so bindings set up while the XAML loads see empty lists, and
            // ShowQueryList can call Clear on BillOrderModelLists without a null check.
            m_cSaleDataCollectionAll = new ObservableCollection<BillOrderModel>();
            m_cOrderDataList = new List<bill_order_data>();
            m_cOrderItemList = new List<bill_order_item>();
            m_cPaymentList = new List<bill_payment>();
            m_cMemDataAdd = null;
            m_StartDate = DateTime.Now;
            m_EndDate = DateTime.Now;
            // m_cMemDataAdd starts null, so no bills are loaded until a member search succeeds.
            InitializeComponent();
        }

        #endregion

        #region 事件

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件</param>
        private void winConsumptionHistory_Loaded(object sender, RoutedEventArgs e)
        {
            // Each picker value is passed through MarketingTime.GetMarketingTime before any query
            // reads it, with true for the start pickers and false for the end pickers.
            dtpStartTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartTime.SelectedDateTime, true);
            dtpEndTime.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndTime.SelectedDateTime, false);
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // With no member chosen, UpdateDataGrid only clears the lists and m_ddDictionary and
            // turns the pickers into m_StartDate and m_EndDate, then returns before loading data.
            if (m_cMemDataAdd == null)
            {
                UpdateDataGrid();
            }
        }

        /// <summary>
        /// 昨天单据
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件</param>
        private void btnYestodayDocuments_Click(object sender, RoutedEventArgs e)
        {
            // The click is written to the system log with the operator's name and number before
            // the range changes.
            string str = string.Format("操作员[{0}({1})]点击【昨天单据】按钮", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.PublicLoggerTypeButton, str, 0);
            //要是按昨天查询得话，那么会改成昨天数据
            dtpStartDate.SelectedDateTime = DateTime.Today.AddDays(-1);
            // UpdateDataGrid uses only the date part of the date pickers and the time part of the
            // time pickers, so these four values give yesterday from 00:00:00.000 to 23:59:59.999.
            dtpEndDate.SelectedDateTime = DateTime.Today.AddDays(-1);
            dtpStartTime.SelectedDateTime = Convert.ToDateTime(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd 00:00:00"));
            dtpEndTime.SelectedDateTime = Convert.ToDateTime(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
            // ShowQueryList reruns the query for the current member; with no member it finds no
            // rows and shows the no-data alert.
            ShowQueryList();
        }

        /// <summary>
        /// 今天单据
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件</param>
        private void btnTodayDocuments_Click(object sender, RoutedEventArgs e)
        {
            // Same logging and steps as the yesterday button, with today's date in all four
            // pickers.
            string str = string.Format("操作员[{0}({1})]点击【今日单据】按钮", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.PublicLoggerTypeButton, str, 0);
            //要是按今天查询得话，那么会改成今天数据
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Today;
            dtpStartTime.SelectedDateTime = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd 00:00:00"));
            dtpEndTime.SelectedDateTime = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd 23:59:59"));
            // The range covers today from 00:00:00.000 to 23:59:59.999 for the member already
            // chosen.
            ShowQueryList();
        }

        /// <summary>
        /// 时间查询按钮
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件</param>
        private void txtSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // The member display is cleared first, so a failed search never leaves the previous
            // member shown.
            memberQueryUCtrl.MemberData = null;
            // An empty search box means a card swipe: the card is read, and its vipCardID is then
            // looked up as a card number.
            if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
            {
                bool bClearICCardInfo = ICCardFunction.ReadInfoFromICCard(true, true);
                if (bClearICCardInfo)
                {
                    // When the lookup call returns false the handler returns at once, so
                    // m_cMemDataAdd and the grid stay as they were and the earlier member still
                    // drives later date queries.
                    if (!MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, (int)VeltaVia.Modules.MemberManager.MemberManager.ConditionalSale.cardNo, true))
                        return;
                    memberQueryUCtrl.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);
                }
            }
            else
            {
                // The accurate option looks the text up as a card number; otherwise the text is
                // treated as a mobile number and matched through getMemberModelByFuzzyTel with
                // mode 1.
                if (radioButtonAccurate.IsChecked.GetValueOrDefault())
                {
                    if (!MemberManager.SelectWebMemberInfo(this.txtSearch.Text.Trim(), (int)VeltaVia.Modules.MemberManager.MemberManager.ConditionalSale.cardNo, true))
                        return;
                    memberQueryUCtrl.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(this.txtSearch.Text.Trim());
                }
                else
                {
                    if (!MemberManager.SelectWebMemberInfo(this.txtSearch.Text.Trim(), (int)VeltaVia.Modules.MemberManager.MemberManager.ConditionalSale.mobile, true))
                        return;
                    memberQueryUCtrl.MemberData = MemberManager.getMemberModelByFuzzyTel(this.txtSearch.Text.Trim(), this, 1);
                }
            }
            // A member with a non-zero i_repeat is rejected and its display cleared, but
            // m_cMemDataAdd is not changed in this branch.
            if (memberQueryUCtrl.MemberData != null && memberQueryUCtrl.MemberData.i_repeat != 0)
            {
                memberQueryUCtrl.MemberData = null;
                MessageBoxHelper.Alert("该会员存在跨馆问题,请使用本地会员卡号刷卡查询或输入现金名搜索!", "提示");
            }
            else if (memberQueryUCtrl.MemberData != null)
            {
                // The member is stored before ShowQueryList, because UpdateDataGrid reads
                // m_cMemDataAdd to decide whether to load anything.
                m_cMemDataAdd = memberQueryUCtrl.MemberData;
                ShowQueryList();
                //会员所有的消费记录
                if (BillOrderDataLists.Count > 0)
                {
                    dataGridConsumptionList.SelectedIndex = 0;
                }
            }
            else
            {
                // A search that finds no one clears the member, so the next date query returns no
                // rows.
                m_cMemDataAdd = null;
                MessageBoxHelper.Alert("搜索不到会员信息", "提示");
            }
        }

        /// <summary>
        /// 点击查询按钮
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件</param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The query runs before the log line, so the log records the four picker values as
            // they stand after the query.
            ShowQueryList();
            string str = string.Format("操作员[{0}({1})]点击【查看】按钮查询[开始日期：{2}， 结束日期：{3}， 开始时间：{4}， 结束时间：{5}]时间消费记录",
                                           PublicVariables.CurrentUser.v_name,
                                           PublicVariables.CurrentUser.v_no,
                                           dtpStartDate.SelectedDateTime,
                                           dtpEndDate.SelectedDateTime,
                                           dtpStartTime.SelectedDateTime,
                                           dtpEndTime.SelectedDateTime
                                          );
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.PublicLoggerTypeButton, str, 0);
        }

        /// <summary>
        /// 审核选中的消费历史记录
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件</param>
        private void dataGridConsumptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, as right after the bound list is cleared, only the totals are
            // zeroed through ShowSumConsumption; the item and payment lists keep their last
            // content.
            BillOrderModel selectItem = dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (selectItem == null)
            {
                ShowSumConsumption();
                return;
            }

            // Rows built from recharge records carry MemRechargeTimeRecord and have no bill of
            // their own, so they are detailed from the recharge tables; every other row loads
            // items and payments by its bill number v_no.
            if (selectItem.MemRechargeTimeRecord != null)
            {
                UpdateCheckOutRechargeList(selectItem.MemRechargeTimeRecord);
            }
            else
            {
                UpdateCheckOutInfo(selectItem.OrderDataModel.v_no);
            }
        }

        /// <summary>
        /// 获得会员充值表明细
        /// </summary>
        private void UpdateCheckOutRechargeList(mem_recharge_time_record selectItem)
        {
            // Converts each recharge detail record into a bill_order_item so the same item grid
            // can show it.
            List<bill_order_item> temBillOrderitemLists = new List<bill_order_item>();
            List<mem_recharge_time_detail_record> tempList = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(selectItem.pk);
            // Commission records are fetched once by the recharge's v_dd_no and matched to each
            // detail by v_guid below.
            List<emp_commission_record> commissionList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(selectItem.v_dd_no).ToList();
            List<emp_commission_record> currenCommission = null;
            if (tempList != null && tempList.Count > 0)
            {
                bill_order_item temBillOrderitem = null;
                foreach (mem_recharge_time_detail_record item in tempList)
                {
                    temBillOrderitem = new bill_order_item();
                    temBillOrderitem.v_goods_name = item.v_good_name;
                    temBillOrderitem.v_type_name = item.v_good_type_name;
                    temBillOrderitem.f_price = item.f_price;
                    // Quantity comes from i_good_time and the discount is fixed at 100, so the
                    // total is plain price times quantity: price 50 with i_good_time 3 gives
                    // f_total_money 150.
                    temBillOrderitem.f_amount = Convert.ToDecimal(item.i_good_time.ToString());
                    temBillOrderitem.i_discount = 100;
                    temBillOrderitem.f_total_money = temBillOrderitem.f_price * temBillOrderitem.f_amount;
                    temBillOrderitem.f_integral = item.f_integral;
                    if (commissionList != null)
                    {
                        // All commission records sharing the detail's v_guid are joined into one
                        // name string with ";" between them, so staff A then B gives "A;B".
                        currenCommission = commissionList.Where(e => e.v_guid == item.v_guid).ToList();
                        foreach (emp_commission_record itemSub in currenCommission)
                        {
                            // The first name is appended to an empty or null value, which in C#
                            // yields just that name, so no leading separator appears.
                            if (string.IsNullOrEmpty(temBillOrderitem.v_commission_staff_name))
                            {
                                temBillOrderitem.v_commission_staff_name += itemSub.v_staff_name;
                            }
                            else
                            {
                                temBillOrderitem.v_commission_staff_name = temBillOrderitem.v_commission_staff_name + ";" + itemSub.v_staff_name;
                            }
                        }
                    }
                    else
                    {
                        temBillOrderitem.v_commission_staff_name = "";
                    }
                    temBillOrderitemLists.Add(temBillOrderitem);
                }
            }

            // Items are assigned before ShowSumConsumption runs at the end, since it sums quantity
            // and points over this list.
            BillOrderitemLists = temBillOrderitemLists;

            // A recharge has no payment rows, so one entry is built with zero amounts, the
            // recharge label as cashier way, and the record's operator and pay time; t_pay_time
            // must hold a value here.
            bill_payment temBillPayment = new bill_payment();
            temBillPayment.v_member_name = selectItem.v_hy_name;
            temBillPayment.v_cashierway_name = "充值";
            temBillPayment.f_should_income_money = 0;
            temBillPayment.f_realized_income_money = 0;
            temBillPayment.f_change_money = 0;
            temBillPayment.v_operator_name = selectItem.v_operator_name;
            temBillPayment.t_time = selectItem.t_pay_time.Value;

            BillPaymentLists = new List<bill_payment>();
            BillPaymentLists.Add(temBillPayment);
            ShowSumConsumption();
        }

        /// <summary>
        /// 显示选中单据的汇总
        /// </summary>
        private void ShowSumConsumption()
        {
            // Reads the grid's current selection rather than taking a parameter, so it has to run
            // after the detail lists for that row are set.
            BillOrderModel selectItem = dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (selectItem != null)
            {
                // These totals come from the selected row's checkout record and order header.
                // A field that holds no value counts as zero.
                ConsumptionTotal = selectItem.CheckoutInfoModel.f_receivable_money.GetValueOrDefault();
                AfterDiscountTotal = selectItem.CheckoutInfoModel.f_actual_income_money.GetValueOrDefault();
                DiscountsTotal = selectItem.CheckoutInfoModel.f_discount_money.GetValueOrDefault();
                DonateTotal = selectItem.CheckoutInfoModel.f_give_money.GetValueOrDefault();
                PreferentialTotal = selectItem.CheckoutInfoModel.f_fixed_discount.GetValueOrDefault();
                RoomMoney = selectItem.OrderDataModel.f_room_money.GetValueOrDefault();
                ServiceMoney = selectItem.OrderDataModel.f_fwf_money.GetValueOrDefault();
                // Quantity adds each item's f_amount and f_tc_amount; a nullable Sum skips null
                // values and gives 0 for an empty list, so items 2+0 and 1+1 give 4, and a row
                // where either value is null adds nothing.
                NumberTotal = BillOrderitemLists.Sum(e => e.f_amount + e.f_tc_amount).Value;
                // The points total is the sum of the items' f_integral, with null entries skipped.
                IntegralTotal = BillOrderitemLists.Sum(e => e.f_integral).Value;
            }
            else
            {
                // Every total is reset to zero when no row is selected.
                ConsumptionTotal = 0.00M;
                AfterDiscountTotal = 0.00M;
                DiscountsTotal = 0.00M;
                DonateTotal = 0.00M;
                PreferentialTotal = 0.00M;
                RoomMoney = 0.00M;
                ServiceMoney = 0.00M;
                NumberTotal = 0.00M;
                IntegralTotal = 0.00M;
            }

        }

        #endregion

        #region 实现方法

        /// <summary>
        /// 刷新DataGrid
        /// </summary>
        private void UpdateDataGrid()
        {
            // Both the working and bound collections are emptied even when no member is chosen, so
            // the grid never keeps rows from an earlier member.
            this.m_cSaleDataCollectionAll.Clear();
            if (this.BillOrderModelLists != null)
                this.BillOrderModelLists.Clear();

            // The start moment joins the start date picker's day with the start time picker's
            // clock time to the millisecond: day D with 08:30:00.000 gives D at 08:30:00.000.
            string strLoginStartTime = string.Format("{0} {1}", dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpStartTime.SelectedDateTime.ToString("HH:mm:ss.fff"));
            m_StartDate = Convert.ToDateTime(strLoginStartTime);

            // In the end format "999" is literal text rather than a format code, so the end always
            // gets .999 milliseconds: 23:59:59 becomes 23:59:59.999 and the whole last second is
            // included.
            string strLoginEndTime = string.Format("{0} {1}", dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpEndTime.SelectedDateTime.ToString("HH:mm:ss.999"));
            m_EndDate = Convert.ToDateTime(strLoginEndTime);

            // The duplicate-number dictionary is reset before each load so numbers from a previous
            // query don't hide rows in this one.
            m_ddDictionary.Clear();
            if (m_cMemDataAdd == null)
                return;

            //消费记录            
            ShowBillOrderData();

            // Recharges are added after bills and share m_ddDictionary, so a recharge whose
            // v_dd_no equals an already loaded bill number is dropped; after both loaders the rows
            // are re-sorted newest pay time first, recharge rows by the pay time copied into their
            // OrderDataModel.
            ShowMemRechargeRecordForQuery();
            //按时间排序
            m_cSaleDataCollectionAll = new ObservableCollection<BillOrderModel>(m_cSaleDataCollectionAll.OrderByDescending(e => e.OrderDataModel.t_pay_time));
            return;
        }

        /// <summary>
        /// Loads the member's bill headers in the range and keeps only those with a checkout
        /// record, one row per bill number.
        /// </summary>
        private void ShowBillOrderData()
        {
            //单头表
            List<bill_order_data> billOrderDataList = BillsManager.Instance.GetTimeBillOrderDataModelList(m_StartDate, m_EndDate, m_cMemDataAdd);
            if (billOrderDataList == null || billOrderDataList.Count == 0)
            {
                return;
            }

            // Checkout records and line items are fetched in bulk, the items by the list of header
            // numbers, and then matched to each header in memory.
            List<bill_checkout_info> billCheckoutInfoList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(m_StartDate, m_EndDate, m_cMemDataAdd);
            List<bill_order_item> temListBillOrderitem = BillsManager.Instance.GetBillOrderGoodItemModelListByJBPk(billOrderDataList.Select(e=>e.v_no).ToList());
            bill_order_item temBillOrderitem = null;
            BillOrderModel temBillOrderModel = null;
            bill_checkout_info temBillCheckoutInfoModelTem = null;
            string nameString = null;
            foreach (bill_order_data itemData in billOrderDataList)
            {
                // A header without a checkout record for its v_no is skipped, so each bill row
                // carries the checkout figures ShowSumConsumption reads.
                temBillCheckoutInfoModelTem = billCheckoutInfoList.FirstOrDefault(e => e.v_bills_no == itemData.v_no);
                if (temBillCheckoutInfoModelTem == null)
                {
                    continue;
                }
                // A bill number already seen in this load is skipped.
                if (!m_ddDictionary.ContainsKey(itemData.v_no))
                {
                    m_ddDictionary.Add(itemData.v_no, itemData.v_no);
                }
                else
                {
                    continue;
                }
                // Only the first matching item decides the label: if it has the queue goods name
                // with i_goods_pk 0 the row is labelled with that name, otherwise with
                // Constants.EmptyText.
                temBillOrderitem = temListBillOrderitem.FirstOrDefault(e => e.v_bill_no == itemData.v_no);

                if (temBillOrderitem != null && temBillOrderitem.v_goods_name == Constants.QueueGoodName && temBillOrderitem.i_goods_pk == 0)
                {
                    nameString = Constants.QueueGoodName;
                }
                else
                    nameString = Constants.EmptyText;
                temBillOrderModel = new BillOrderModel();
                temBillOrderModel.OrderDataModel = itemData;
                temBillOrderModel.CheckoutInfoModel = temBillCheckoutInfoModelTem;
                temBillOrderModel.StrTableName = nameString;
                m_cSaleDataCollectionAll.Add(temBillOrderModel);
            }
        }

        /// <summary>
        /// Adds the chosen member's recharge records in the range as extra rows labelled as stored
        /// value.
        /// </summary>
        private void ShowMemRechargeRecordForQuery()
        {
            // Recharge records are fetched for the whole range and filtered to i_type 1 here, then
            // narrowed to the member's card number below.
            List<mem_recharge_time_record> listRecordModels = MemberProfileManager.Instance.GetTimeRechargeModelList(m_StartDate, m_EndDate).Where(e => e.i_type == 1).ToList();
            if (listRecordModels == null || listRecordModels.Count == 0)
            {
                return;
            }

            if (m_cMemDataAdd != null)
            {
                listRecordModels = listRecordModels.Where(e => e.v_card_no == m_cMemDataAdd.v_card_no).ToList();
            }
            BillOrderModel temBillOrderModel = null;
            bill_checkout_info temBillCheckoutInfoModel = null;
            bill_order_data temBillOrderDataModel = null;

            foreach (var item in listRecordModels)
            {
                // A record without a v_dd_no gets one generated from its pay time and passed to
                // UpdateRechargeTimeRecord, so running this query can change recharge records.
                if (string.IsNullOrEmpty(item.v_dd_no))
                {
                    item.v_dd_no = CommonFunction.getUniquenessIDTimeString(item.t_pay_time.Value);
                    MemberProfileManager.Instance.UpdateRechargeTimeRecord(item);
                }

                // The number goes into the shared dictionary; a repeat, including one matching a
                // bill loaded earlier, is skipped.
                if (!m_ddDictionary.ContainsKey(item.v_dd_no))
                {
                    m_ddDictionary.Add(item.v_dd_no, item.v_dd_no);
                }
                else
                {
                    continue;
                }
                // A header is built with only the number, pay time and operator so the grid, the
                // sort and the selection handler can treat the recharge like a bill; the checkout
                // record is newly created with no values assigned.
                temBillOrderDataModel = new bill_order_data();
                temBillOrderDataModel.v_no = item.v_dd_no;
                temBillOrderDataModel.t_pay_time = item.t_pay_time.Value;
                temBillOrderDataModel.v_checkout_name = item.v_operator_name;
                temBillCheckoutInfoModel = new bill_checkout_info();
                temBillOrderModel = new BillOrderModel();
                temBillOrderModel.OrderDataModel = temBillOrderDataModel;
                temBillOrderModel.CheckoutInfoModel = temBillCheckoutInfoModel;
                // MemRechargeTimeRecord is what the selection handler tests to route this row to
                // UpdateCheckOutRechargeList.
                temBillOrderModel.MemRechargeTimeRecord = item;
                temBillOrderModel.StrTableName = "储值";
                m_cSaleDataCollectionAll.Add(temBillOrderModel);
            }

        }

        /// <summary>
        /// 获得账单预支付表集合
        /// </summary>
        /// <param name="selectItem">选中单号</param>
        private void UpdateCheckOutInfo(string selectItem)
        {
            // Items and payments for the bill number are loaded before ShowSumConsumption, which
            // reads the items list and the selected row's checkout record.
            BillOrderitemLists = BillsManager.Instance.GetBillOrderItemModelList(selectItem);
            BillPaymentLists = BillsManager.Instance.GetBillPaymentModelList(selectItem);
            ShowSumConsumption();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void ShowQueryList()
        {
            try
            {
                // The bound list is emptied first so a refused range or an empty result leaves the
                // grid blank.
                this.BillOrderModelLists.Clear();
                // Date and time are checked separately because the query range is built from the
                // date part of the date pickers and the time part of the time pickers. A start
                // time later than the end time is refused only when both dates are the same day.
                if (dtpStartDate.SelectedDateTime > dtpEndDate.SelectedDateTime)
                {
                    MessageBoxHelper.Alert("结束日期应该大于开始日期!", "提示");
                    return;
                }

                if (dtpStartDate.SelectedDateTime.Date == dtpEndDate.SelectedDateTime.Date && dtpStartTime.SelectedDateTime.TimeOfDay > dtpEndTime.SelectedDateTime.TimeOfDay)
                {
                    MessageBoxHelper.Alert("开始时间应该小于结束日期!", "提示");
                    return;
                }
                // UpdateDataGrid returns with no rows when no member is chosen, so that case ends
                // in the no-data alert below.
                UpdateDataGrid();
                if (m_cSaleDataCollectionAll.Count == 0)
                {
                    MessageBoxHelper.Alert("没有查询到数据!", "提示");
                    return;
                }
                ObservableCollection<BillOrderModel> tqyList = m_cSaleDataCollectionAll;
                // Rows are copied into a new collection and assigned through the property so the
                // grid receives a fresh list with a change notification.
                BillOrderModelLists = new ObservableCollection<BillOrderModel>(tqyList);
                if (BillOrderModelLists.Count > 0)
                {
                    // Selecting the first row raises SelectionChanged, which loads that row's
                    // items, payments and totals.
                    dataGridConsumptionList.SelectedIndex = 0;
                }
                else
                {
                    BillOrderitemLists = null;
                    BillPaymentLists = null;
                }
            }
            catch (Exception exc)
            {
                // Errors are only logged, preferring the inner exception's message; the user sees
                // no alert and the grid keeps whatever the query had reached.
                string msgStr = exc.InnerException == null ? exc.Message : exc.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "查询消费历史记录异常:" + msgStr, exc);
            }
        }

        #endregion

        #region 打印相关

        /// <summary>
        /// 打印
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing works on the selected grid row and rebuilds the receipt from stored data
            // looked up by the row's bill number.
            BillOrderModel selectItem = dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (selectItem == null)
            {
                MessageBoxHelper.Alert("请选择要打印的会员消费记录!", "提示");
            }
            else
            {
                //手牌单据的特殊处理
                if (selectItem.OrderDataModel.i_hand_pk > 0)
                {
                    // For a bill with i_hand_pk above zero, the items' distinct v_sp_no values are
                    // collected, with null counted as an empty string: values X, null, X, null
                    // give ["X", ""].
                    List<string> listSPNo = new List<string>();
                    List<bill_order_item> temBillOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(selectItem.OrderDataModel.v_no);
                    if (temBillOrderItemList != null)
                    {
                        foreach (var temBillOrderItem in temBillOrderItemList)
                        {
                            if (temBillOrderItem.v_sp_no == null)
                                temBillOrderItem.v_sp_no = "";
                            if (!listSPNo.Contains(temBillOrderItem.v_sp_no))
                            {
                                listSPNo.Add(temBillOrderItem.v_sp_no);
                            }
                        }
                    }

                    // This path passes the header, the checkout record and that number list to
                    // GetReprintHandCheckPrintModel, without the items or payments.
                    bill_checkout_info temBillCheckoutInfoModel = BillsManager.Instance.GetBillCheckoutInfoModel(selectItem.OrderDataModel.v_no);

                    //创建请求数据结构

                    BillCheckPrintModel billCheckPrintModel =
                        CheckOutNewPrintManage.GetReprintHandCheckPrintModel(selectItem.OrderDataModel,
                            temBillCheckoutInfoModel, listSPNo, CheckoutType.CheckoutTypeNormal, 0);

                    // The request is a dictionary keyed by JsonFont names and serialized to JSON
                    // for PrintManager: preview off, the CS checkout source, bank card flag on,
                    // print count 0, and rewrite and remind off.
                    Dictionary<string, object> reqData = new Dictionary<string, object>();
                    reqData.Add(JsonFont.Model, billCheckPrintModel);
                    reqData.Add(JsonFont.IsPreview, false);
                    reqData.Add(JsonFont.PrintViewPreSource, ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckOutPrintSource.CheckOutSource_CS);
                    reqData.Add(JsonFont.IsBankCard, true);
                    reqData.Add(JsonFont.PrintCount, 0);
                    reqData.Add(JsonFont.PrintRewriteDD, false);
                    reqData.Add(JsonFont.PrintRemind, false);
                    PrintManager.PrintBillCheckInfo(QuaviNex.Common.JsonHelper.ToJson(reqData));

                    // 操作后需要记录操作日志
                    CommonFunction.PrintMethedRunTimeLog("补打结账打印你的消费");
                }
                else
                {
                    // Other bills rebuild the receipt from freshly loaded items, payments and
                    // checkout record rather than from the lists shown on screen.
                    List<bill_order_item> temBillOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(selectItem.OrderDataModel.v_no);
                    List<bill_payment> temBillPaymentList = BillsManager.Instance.GetBillPaymentModelList(selectItem.OrderDataModel.v_no);
                    bill_checkout_info temBillCheckoutInfoModel = BillsManager.Instance.GetBillCheckoutInfoModel(selectItem.OrderDataModel.v_no);

                    //创建请求数据结构

                    BillCheckPrintModel billCheckPrintModel =
                        CheckOutNewPrintManage.GetReprintPrintInfoModel(selectItem.OrderDataModel,
                            temBillOrderItemList, temBillPaymentList, temBillCheckoutInfoModel, CheckoutType.CheckoutTypeNormal, 0);

                    // Same request settings as the other path; only the print model differs.
                    Dictionary<string, object> reqData = new Dictionary<string, object>();
                    reqData.Add(JsonFont.Model, billCheckPrintModel);
                    reqData.Add(JsonFont.IsPreview, false);
                    reqData.Add(JsonFont.PrintViewPreSource, ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckOutPrintSource.CheckOutSource_CS);
                    reqData.Add(JsonFont.IsBankCard, true);
                    reqData.Add(JsonFont.PrintCount, 0);
                    reqData.Add(JsonFont.PrintRewriteDD, false);
                    reqData.Add(JsonFont.PrintRemind, false);
                    PrintManager.PrintBillCheckInfo(QuaviNex.Common.JsonHelper.ToJson(reqData));

                    // 操作后需要记录操作日志
                    CommonFunction.PrintMethedRunTimeLog("补打结账打印你的消费");
                }
            }

            // A receipt is printed only when a row is selected; with no selection the user gets an
            // alert and nothing is printed.
            return;
        }
        #endregion


    }
}

/*
 * Code-behind for a bill query window that keeps bill lists and money totals in properties, each
 * of which raises OnPropertyChanged with its own name when set. A search validates the start and
 * end date and time pickers, builds an inclusive time range from them, and filters the unfiltered
 * ConsumptionLists by pay time into a new BillOrderModelLists. After filtering, the first matching
 * row is selected. If nothing matches, the item and payment detail lists are set to null. Errors
 * during the search are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using GarviTro;
using FenteTia.Template;
using CalneZa.UI;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using QuaviNex.Log;
using FenteTia.Controls.CheckBoxs;
using BribeRo;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;

namespace VeltaVia.Views.ViewTest
{
    /// <summary>
    /// 单据查询
    /// </summary>
    public partial class TestView : WindowBase
    {
        #region 初始化

        /// <summary>
        /// 构造函数
        /// </summary>
        public TestView()
        {
            // ConsumptionLists is created here and never reassigned in this class, so the Count
            // check in Search cannot meet a null list.
            _BillOrderModelLists = new ObservableCollection<BillOrderModel>();
            ConsumptionLists = new ObservableCollection<BillOrderModel>();
            _bill_order_itemLists = new List<bill_order_item>();
            _bill_paymentLists = new List<bill_payment>();
            BillOrderModelLists2 = new List<BillOrderModel>();
            InitializeComponent();
        }

        #endregion

        #region 属性字段

        private ObservableCollection<BillOrderModel> _BillOrderModelLists;
        /// <summary>
        /// The unfiltered bill source. Search reads it but never changes it, so repeated searches
        /// with different ranges all filter the same full set.
        /// </summary>
        private ObservableCollection<BillOrderModel> ConsumptionLists;
        private List<bill_order_item> _bill_order_itemLists;
        private List<bill_payment> _bill_paymentLists;
        private List<BillOrderModel> BillOrderModelLists2;
        /// <summary>
        /// In this class these totals are read and written only through the properties below, so
        /// every change raises a notification.
        /// </summary>
        private decimal _NumberTotal;
        private decimal _ConsumptionTotal;
        private decimal _AfterDiscountTotal;
        private decimal _DiscountsTotal;
        private decimal _IntegralTotal;
        private decimal _DonateTotal;
        private decimal roomMoney;
        private decimal serviceMoney;
        private decimal _PreferentialTotal;

        /// <summary>
        /// 消费账单列表
        /// </summary>
        public ObservableCollection<BillOrderModel> BillOrderModelLists
        { 
            get => _BillOrderModelLists;
            // Search assigns a whole new collection rather than editing the current one, so this
            // setter's event is what signals the replacement; adding to or removing from the
            // collection would not pass through here.
            set 
            {
                _BillOrderModelLists = value;
                OnPropertyChanged("BillOrderModelLists");
            }
        }

        /// <summary>
        /// 消费列表
        /// </summary>
        public List<bill_order_item> BillOrderitemLists { get { return _bill_order_itemLists; } set { _bill_order_itemLists = value; OnPropertyChanged("BillOrderitemLists"); } }

        /// <summary>
        ///支付方式列表
        /// </summary>
        public List<bill_payment> BillPaymentLists { get { return _bill_paymentLists; } set { _bill_paymentLists = value; OnPropertyChanged("BillPaymentLists"); } }

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal NumberTotal { get { return _NumberTotal; } set { _NumberTotal = value; OnPropertyChanged("NumberTotal"); } }
        /// <summary>
        /// 总消费：包含折扣
        /// </summary>
        public decimal ConsumptionTotal { get { return _ConsumptionTotal; } set { _ConsumptionTotal = value; OnPropertyChanged("ConsumptionTotal"); } }
        /// <summary>
        /// 总消费：折扣后
        /// </summary>
        public decimal AfterDiscountTotal { get { return _AfterDiscountTotal; } set { _AfterDiscountTotal = value; OnPropertyChanged("AfterDiscountTotal"); } }
        /// <summary>
        /// 总折扣
        /// </summary>
        public decimal DiscountsTotal { get { return _DiscountsTotal; } set { _DiscountsTotal = value; OnPropertyChanged("DiscountsTotal"); } }
        /// <summary>
        /// 总积分额
        /// </summary>
        public decimal IntegralTotal { get { return _IntegralTotal; } set { _IntegralTotal = value; OnPropertyChanged("IntegralTotal"); } }
        /// <summary>
        /// 总积抹零总消费：含抹零优惠分
        /// </summary>
        public decimal DonateTotal { get { return _DonateTotal; } set { _DonateTotal = value; OnPropertyChanged("DonateTotal"); } }
        /// <summary>
        /// 房费总额
        /// </summary>
        public decimal RoomMoney { get { return roomMoney; } set { roomMoney = value; OnPropertyChanged("RoomMoney"); } }

        /// <summary>
        /// 其他总额
        /// </summary>
        public decimal ServiceMoney { get { return serviceMoney; } set { serviceMoney = value; OnPropertyChanged("ServiceMoney"); } }
        /// <summary>
        /// 优惠总额
        /// </summary>
        public decimal PreferentialTotal { get { return _PreferentialTotal; } set { _PreferentialTotal = value; OnPropertyChanged("PreferentialTotal"); } }
        #endregion

        #region 事件

        #region 查询
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickSearch(object sender, RoutedEventArgs e)
        {
            // The button handler only delegates, so the same validation and filtering path can be
            // started from other code.
            Search();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void Search()
        {
            // The closing log at the end runs only if execution reaches it, so the early returns
            // for validation or an empty source leave just this start entry.
            LogHelper.WriteInfoLog(typeof(TestView), "单据查询：单击查询");
            try
            {
                // The time check applies only when both dates fall on the same day, so a range from
                // yesterday 22:00 to today 06:00 is accepted.
                if (dtpStartDate.SelectedDateTime > dtpEndDate.SelectedDateTime)
                {
                    MessageBoxHelper.ShowMessage("结束日期必须大于或等于开始日期");
                    return;
                }
                // Comparing "HH:mm" strings ordinally matches time order because both are
                // zero-padded 24-hour text of fixed width. For example, "09:30" against "10:00"
                // differs first at '0' < '1'. Equal times give 0 and pass.
                if(dtpStartDate.SelectedDateTime.Date == dtpEndDate.SelectedDateTime.Date
                    && string.CompareOrdinal(dtpStartTime.SelectedDateTime.ToString("HH:mm"), dtpEndTime.SelectedDateTime.ToString("HH:mm")) > 0)
                {
                    MessageBoxHelper.ShowMessage("结束时间必须大于或等于开始时间");
                    return;
                }

                // With no bills to filter, the method returns before touching BillOrderModelLists
                // or the detail lists, so they keep their previous contents.
                if (ConsumptionLists.Count == 0)
                    return;
                // Seconds are fixed at 00 for the start and 59 for the end, so both chosen minutes
                // are fully covered. For example, 08:00 to 17:30 becomes 08:00:00 to 17:30:59.
                string date1 = string.Format("{0} {1}", dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpStartTime.SelectedDateTime.ToString("HH:mm:00"));
                var startTime = Convert.ToDateTime(date1);
                string date2 = string.Format("{0} {1}", dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd"), dtpEndTime.SelectedDateTime.ToString("HH:mm:59"));
                var endTime = Convert.ToDateTime(date2);
                //对查询设置进行数据筛选
                var query = ConsumptionLists.Where(
                      m => m.OrderDataModel.t_pay_time >= startTime
                   && m.OrderDataModel.t_pay_time <= endTime);
                // Going through the property setter rather than the field raises the change
                // notification for the new list.
                BillOrderModelLists = new ObservableCollection<BillOrderModel>(query);

                // When there are matches, the first bill becomes the selected row. When there are
                // none, the item and payment lists are cleared to null, so details of a bill that
                // is no longer listed do not remain.
                if (BillOrderModelLists.Count > 0) dataGridConsumptionList.SelectedIndex = 0;
                else
                {
                    BillOrderitemLists = null;
                    BillPaymentLists = null;
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when one exists, otherwise the outer
                // message is used. The full exception is still passed to the log.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(TestView), "单据查询：单击查询，查询异常：" + error, ex);
            }
            // This runs after a completed search or a caught exception, but not after any of the
            // return statements inside the try block.
            LogHelper.WriteInfoLog(typeof(TestView), "单据查询：单击查询，查询结束");
        }

        #endregion

        #region 今日单据查询
        /// <summary>
        /// 今日单据查询
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private void btnTodayDocuments_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region 昨日单据查询
        /// <summary>
        /// 昨日单据查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnYestodayDocuments_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 消费账单主列表选择事件
        /// <summary>
        /// 消费账单主列表选择事件
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param> 
        private void dataGridConsumptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        #endregion 
        #region 刷新数据
        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="str"></param>
        private void RefreshData(string str)
        {
            
        }

        #endregion
        #region 单据合并选择
        /// <summary>
        /// 合并中的单据选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbMerge_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion
        #region 重新打印单据
        /// <summary>
        /// 打印单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBillsPrintAgain_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion  
        #endregion  
    }
}

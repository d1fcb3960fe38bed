/*
 * Builds a report that totals hand-linked orders per hand type over a chosen time range,
 * optionally limited to one user account's checkouts. On load the window sets the range through
 * MarketingTime, loads hand types, user accounts and hands, then runs the query; the search button
 * runs it again. InitRoomStatusDataLists reads the pickers and the selected account on the UI
 * thread, then runs LoadSaleData on a background task. LoadSaleData fetches orders, order items
 * and checkout records, sums them per hand type, and posts the rows and footer totals back through
 * the Dispatcher. The search properties filter cached master lists, and export and print act on
 * the grid as it is currently shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Data;

using QuaviNex.Log;

using GarviTro;

using FenteTia.Template;

using VeltaVia.Modules.Common;

using ElmeVia.Models.Model;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;

using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GoodsServeSell
{
    /// <summary>
    /// HandTypeCollectReportsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandTypeCollectReportsWindow : WindowBase
    {
        #region 属性定义
        /// <summary>
        /// Starts as Visible so the busy indicator shows before the first query finishes;
        /// InitRoomStatusDataLists sets it Visible again and the background task collapses it.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }


        private base_hand_info _SelectHandData = new base_hand_info();
        public base_hand_info SelectHandData
        {
            get { return _SelectHandData; }
            set { _SelectHandData = value; OnPropertyChanged("SelectHandData"); }
        }
        private List<base_hand_info> _HandDataLists = new List<base_hand_info>();
        public List<base_hand_info> HandDataLists
        {
            get { return _HandDataLists; }
            set { _HandDataLists = value; OnPropertyChanged("HandDataLists"); }
        }
        public string placeHolderHandString = string.Empty; //文字框默认值
        public string PlaceHolderHandString
        {
            get { return placeHolderHandString; }
            set { placeHolderHandString = value; OnPropertyChanged("PlaceHolderHandString"); }
        }
        private string _SearchHandString;
        public string SearchHandString
        {
            get { return _SearchHandString; }
            set
            {
                _SearchHandString = value;

                // When the text equals the placeholder, the search is empty, and an empty string
                // is contained in every name, so the whole master list comes back.
                string strSearch = "";
                if (SearchHandString != this.placeHolderHandString)
                {
                    strSearch = _SearchHandString;
                }

                // The filter always starts from m_handInfoLists, never from the bound list, so
                // deleting characters widens the result again; for example "A1" keeps entries
                // whose name or number contains "A1" (case-sensitive).
                var result = this.m_handInfoLists.Where(e => e.v_name.Contains(strSearch) || e.v_no.Contains(strSearch)).ToList();
                // A filtered copy is published only while the bound list is not null.
                if (HandDataLists != null)
                {
                    this.HandDataLists = new List<base_hand_info>(result);
                }
                OnPropertyChanged("SearchHandString");
            }
        }


        private emp_staff_info _SelectStaffData = new emp_staff_info();
        public emp_staff_info SelectStaffData
        {
            get { return _SelectStaffData; }
            set { _SelectStaffData = value; OnPropertyChanged("SelectStaffData"); }
        }
        private List<emp_staff_info> _StaffDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> StaffDataLists
        {
            get { return _StaffDataLists; }
            set { _StaffDataLists = value; OnPropertyChanged("StaffDataLists"); }
        }
        /// <summary>
        /// SearchString compares against this value to tell an untouched box from a real search.
        /// </summary>
        public string placeHolderString = "鼠标点击输入编号或姓名"; //文字框默认值
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; OnPropertyChanged("PlaceHolderString"); }
        }
        private string _SearchString;
        public string SearchString
        {
            get { return _SearchString; }
            set
            {
                _SearchString = value;

                string strSearch = "";
                if (SearchString != this.placeHolderString)
                {
                    strSearch = _SearchString;
                }

                // Both this filter and the one for SearchYXYString read m_staffInfoLists, which
                // OnLoadStaffData fills with a leading "全部" entry.
                var result = this.m_staffInfoLists.Where(e => e.v_name.Contains(strSearch) || e.v_no.Contains(strSearch)).ToList();
                if (StaffDataLists != null)
                {
                    this.StaffDataLists = new List<emp_staff_info>(result);
                }
                OnPropertyChanged("SearchString");
            }
        }

        private emp_staff_info _SelectYXYData = new emp_staff_info();
        public emp_staff_info SelectYXYData
        {
            get { return _SelectYXYData; }
            set { _SelectYXYData = value; OnPropertyChanged("SelectYXYData"); }
        }
        private List<emp_staff_info> _YXYDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> YXYDataLists
        {
            get { return _YXYDataLists; }
            set { _YXYDataLists = value; OnPropertyChanged("YXYDataLists"); }
        }
        public string placeHolderYXYString = "鼠标点击输入编号或名称"; //文字框默认值
        public string PlaceHolderYXYString
        {
            get { return placeHolderYXYString; }
            set { placeHolderYXYString = value; OnPropertyChanged("PlaceHolderYXYString"); }
        }
        private string _SearchYXYString;
        public string SearchYXYString
        {
            get { return _SearchYXYString; }
            set
            {
                _SearchYXYString = value;

                string strSearch = "";
                if (SearchYXYString != this.placeHolderYXYString)
                {
                    strSearch = _SearchYXYString;
                }

                var result = this.m_staffInfoLists.Where(e => e.v_name.Contains(strSearch) || e.v_no.Contains(strSearch)).ToList();
                if (YXYDataLists != null)
                {
                    this.YXYDataLists = new List<emp_staff_info>(result);
                }
                OnPropertyChanged("SearchYXYString");
            }
        }


        private base_user_account _SelectUserAccountData = new base_user_account();
        public base_user_account SelectUserAccountData
        {
            get { return _SelectUserAccountData; }
            set { _SelectUserAccountData = value; OnPropertyChanged("SelectUserAccountData"); }
        }
        private List<base_user_account> _UserAccountDataLists = new List<base_user_account>();
        public List<base_user_account> UserAccountDataLists
        {
            get { return _UserAccountDataLists; }
            set { _UserAccountDataLists = value; OnPropertyChanged("UserAccountDataLists"); }
        }
        public string placeHolderUserString = "鼠标点击输入编号或名称"; //文字框默认值
        public string PlaceHolderUserString
        {
            get { return placeHolderUserString; }
            set { placeHolderUserString = value; OnPropertyChanged("PlaceHolderUserString"); }
        }
        private string _SearchUserString;
        public string SearchUserString
        {
            get { return _SearchUserString; }
            set
            {
                _SearchUserString = value;

                string strSearch = "";
                if (SearchUserString != this.placeHolderUserString)
                {
                    strSearch = _SearchUserString;
                }

                // The sentinel account added by InitUserAccountDataLists is part of
                // m_userAccountLists, so it matches searches on its own number and name as well.
                var result = this.m_userAccountLists.Where(e => e.v_name.Contains(strSearch) || e.v_no.Contains(strSearch)).ToList();
                if (UserAccountDataLists != null)
                {
                    this.UserAccountDataLists = new List<base_user_account>(result);
                }
                OnPropertyChanged("SearchUserString");
            }
        }

        private ObservableCollection<DataGridSetting> _RoomStatusDataLists = new ObservableCollection<DataGridSetting>();
        public ObservableCollection<DataGridSetting> RoomStatusDataLists
        {
            get { return _RoomStatusDataLists; }
            set { _RoomStatusDataLists = value; OnPropertyChanged("RoomStatusDataLists"); }
        }

        /// <summary>
        /// Master lists: the search setters build new lists from these, so they are never narrowed
        /// by a search.
        /// </summary>
        public List<emp_staff_info> m_staffInfoLists = new List<emp_staff_info>();
        public List<base_user_account> m_userAccountLists = new List<base_user_account>();
        public List<base_hand_info> m_handInfoLists = new List<base_hand_info>();
        public List<base_hand_type> m_handTypeList = new List<base_hand_type>();
        #endregion


        #region 构造函数
        public HandTypeCollectReportsWindow()
        {
            InitializeComponent();

            // Binding the window to itself lets the XAML bind directly to the properties above.
            this.DataContext = this;
        }
        #endregion

        #region 窗口事件
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The start is today's midnight, produced by formatting to a date-only string and
            // parsing it back; the end is the current moment.
            this.dtpStartDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            //起始时间，结束时间调整
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            // MarketingTime adjusts both ends, with true for the start bound and false for the end
            // bound; the query uses whatever values result.
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);


            // Hand types must be loaded before the query, because LoadSaleData emits exactly one
            // row per entry in m_handTypeList.
            this.m_handTypeList = HandManager.Instance.GetHandTypeModelList();

            InitUserAccountDataLists();
            // Hands must also be loaded first, since orders are tied to a type only through the
            // hands in m_handInfoLists.
            InitHandInfoDataLists();

            InitRoomStatusDataLists();
        }

        private void OnLoadStaffData()
        {
            this.m_staffInfoLists.Clear();

            emp_staff_info _emp_staff_info = new emp_staff_info();
            // pk -1 keeps the "全部" entry below the pk > 0 test, so choosing it means no filter.
            _emp_staff_info.pk = -1;
            _emp_staff_info.v_no = "全部";
            _emp_staff_info.v_name = "(空)";
            this.m_staffInfoLists.Add(_emp_staff_info);

            this.m_staffInfoLists.AddRange(EmployeeManager.Instance.GetEmployeeInfoModelLists(0));

            // Both bound lists start out as the same list object as the master; the search setters
            // later replace them with separate copies.
            this.YXYDataLists = this.m_staffInfoLists;
            this.StaffDataLists = this.m_staffInfoLists;
        }

        private void InitUserAccountDataLists()
        {
            this.m_userAccountLists.Clear();

            // Selecting this sentinel (pk -1) leaves currentYXY at 0 in InitRoomStatusDataLists,
            // so the report covers every account.
            base_user_account _base_user_account = new base_user_account();
            _base_user_account.pk = -1;
            _base_user_account.v_no = "全部";
            _base_user_account.v_name = "(空)";
            this.m_userAccountLists.Add(_base_user_account);

            this.m_userAccountLists.AddRange(LoginManager.Instance.GetAccountModelList());

            this.UserAccountDataLists = this.m_userAccountLists;
        }

        private void InitHandInfoDataLists()
        {
            this.m_handInfoLists.Clear();

            // Only the master is filled here; HandDataLists changes only when SearchHandString is
            // set.
            this.m_handInfoLists.AddRange(HandManager.Instance.GetHandDisableModelList());
        }

        #endregion

        #region 工具栏
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it is currently shown, then records the operator's name in the
            // system log.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);

            SystemLogger.InsertLoggerToSystem("导出文件", "操作人：" + PublicVariables.CurrentUser.v_name
                + " 导出手模小类统计报表");
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;

            // Printing an empty report is refused with an error box.
            if (this.RoomStatusDataLists == null || this.RoomStatusDataLists.Count == 0)
            {
                MessageBoxHelper.MessageBoxShowError("报表统计为空，不能打印");
                return;
            }

            string strDateInfo = "";
            var dateTime1 = this.dtpStartDate.SelectedDateTime;
            var dateTime2 = this.dtpEndDate.SelectedDateTime;

            // The header is built from the pickers at print time, so it shows the range currently
            // in the pickers.
            strDateInfo = "统计时间：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            strDateInfo = strDateInfo + " ~ " + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");

            PrintReportManager.PrintDataTableForA4(dataGrid, title, strDateInfo, "", false, true);
        }
        #endregion

        #region 查询
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            InitRoomStatusDataLists();
        }

        private void InitRoomStatusDataLists()
        {
            // Cleared on the UI thread before the task starts, so the grid is empty while loading.
            this.RoomStatusDataLists.Clear();

            this.IsBusyVisibility = Visibility.Visible;

            // The controls are read here on the UI thread and passed as values, because the
            // background task must not touch them.
            var startTime = this.dtpStartDate.SelectedDateTime;
            var endTime = this.dtpEndDate.SelectedDateTime;

            var currentYXY = 0;
            // Only a positive pk selects an account; a null selection or the -1 sentinel leaves 0,
            // which LoadSaleData treats as all accounts.
            if (this.SelectUserAccountData != null &&
                this.SelectUserAccountData.pk > 0)
            {
                currentYXY = this.SelectUserAccountData.pk;
            }

             //异步加载
             Task.Factory.StartNew(() =>
             {
                 // Exceptions are logged using the inner exception's message when one exists;
                 // finally collapses the busy indicator whether or not loading succeeded.
                 try
                 {
                     LoadSaleData(startTime, endTime, currentYXY);

                     this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                     {
                         this.IsBusyVisibility = Visibility.Collapsed;
                     }));
                 }
                 catch (Exception ex)
                 {
                     string eInnerException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                     LogHelper.WriteErrorLog(this.GetType(), "加载数据失败：" + eInnerException, ex);
                 }
                 finally
                 {
                     this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                     {
                         this.IsBusyVisibility = Visibility.Collapsed;
                     }));
                 }
             });
            }

        /// <summary>
        /// Runs on the worker thread; every change to controls or bound collections is posted
        /// through a Dispatcher.
        /// </summary>
        private void LoadSaleData(DateTime startTime, DateTime endTime, int yxy)
        {
            try
            {
                //异步加载
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    this.LoadingMask.TextBlockShowText.Text = "正在加载数据...";
                }));
                List<bill_order_data> orderDataLists = BillsManager.Instance.GetHandOrderDataModelList(startTime, endTime);
               
                //手模订单类型
                orderDataLists = orderDataLists.Where(e => (e.i_hand_pk != null && e.i_hand_pk > 0) || !string.IsNullOrEmpty(e.v_hand_no)).ToList();

                // Orders have already been narrowed to those with a positive hand pk or a
                // non-empty hand number; items for the whole range are fetched once and matched by
                // order number later.
                List<bill_order_item> orderItemLists = BillsManager.Instance.GetOrderTimeBillOrderItemModelList(startTime, endTime, 0);


                //前台结算
                List<bill_order_data> checkOutOrderDataLists = orderDataLists.Where(e => e.i_status == -2 && e.i_checkout_pk == 0).ToList();
                // A front-desk record with status -2 and checkout pk 0 takes the checkout pk of
                // the order whose v_no equals its v_relevance_no; e.g. B (relevance "A") gets 7
                // when order A has checkout pk 7. The lookup searches only the hand-filtered list,
                // so A must also be hand-linked.
                foreach (var item in checkOutOrderDataLists)
                {
                    if (item.i_status == -2 && item.i_checkout_pk == 0)
                    {
                        var mergeItem = orderDataLists.FirstOrDefault(e => e.v_no == item.v_relevance_no);
                        if (mergeItem != null)
                        {
                            item.i_checkout_pk = mergeItem.i_checkout_pk;
                        }
                    }
                }

                //开夜主账账单
                List<bill_checkout_info> checkOutLists = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startTime, endTime);

                //营销员查询
                List<bill_order_data> queryCheckOutOrderDataLists = null;
                List<base_hand_info> queryHandInfoLists = null;
                
                bill_checkout_info tempCheckOutItem = null;
                // Counted before the account filter, so progress is measured against every hand
                // order in the range.
                long totalOrderCount = orderDataLists.Count;
                
                // yxy 0 means no account filter and keeps all orders.
                if (yxy > 0)
                {
                    // With a cashier selected, orders whose checkout pk is still null are left out.
                    orderDataLists = orderDataLists.Where(e => e.i_checkout_pk == yxy).ToList();
                }

                // The accumulators are reset for each hand type at the top of the loop.
                decimal currentPayMoney = new decimal();
                decimal currentMentMoney = new decimal();
                decimal currentActualInCome = new decimal();
                decimal currentTotalAmount = new decimal();
                int totalQuantity = 0;

                DataGridSetting tempDataGridSetting = null;
                List<DataGridSetting> tempDataGridSettings = new List<DataGridSetting>();
                int processCount = 0;
                
                // Types with no hands or no matching orders still produce a row with zero totals.
                foreach (var item in this.m_handTypeList)
                {
                    tempDataGridSetting = new DataGridSetting();
                    tempDataGridSetting.No = item.v_no;
                    tempDataGridSetting.Name = item.v_name;
                    
                    currentPayMoney = new decimal();
                    currentMentMoney = new decimal();
                    currentActualInCome = new decimal();
                    currentTotalAmount = new decimal();
                    totalQuantity = 0;

                    // A hand belongs to a type through i_type_pk.
                    queryHandInfoLists = this.m_handInfoLists.Where(e => e.i_type_pk == item.pk).ToList();
                    if (queryHandInfoLists != null && queryHandInfoLists.Count > 0)
                    {
                        foreach (var handItem in queryHandInfoLists)
                        {
                            // An order is tied to a hand by either its hand pk or its hand number.
                            queryCheckOutOrderDataLists = orderDataLists.Where(e => e.i_hand_pk == handItem.pk || e.v_hand_no == handItem.v_no).ToList();
                            if (queryCheckOutOrderDataLists != null && queryCheckOutOrderDataLists.Count > 0)
                            {
                                // Collects order numbers to narrow the checkout and item lists to
                                // this hand's orders.
                                List<string> queryBillsNOLists = new List<string>();
                                foreach (var orderItem in queryCheckOutOrderDataLists)
                                {
                                    queryBillsNOLists.Add(orderItem.v_no);
                                }
                                // Both queries are deferred, so they are evaluated again each time
                                // they are enumerated inside the loop below.
                                var queryCheckOutLists = checkOutLists.Where(e => queryBillsNOLists.Contains(e.v_bills_no));
                                var queryOrderItemLists = orderItemLists.Where(e => queryBillsNOLists.Contains(e.v_order_no));

                                foreach (var ctItem in queryCheckOutOrderDataLists)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                                    {
                                        // Percent is processCount * 100 / totalOrderCount, e.g. 25
                                        // of 200 gives 12.5; the count is at least 1 here because
                                        // matched orders come from the counted list.
                                        decimal _completedRate = (decimal)processCount * (decimal)100 / (decimal)totalOrderCount;

                                        this.LoadingMask.TextBlockShowText.Text = "正在加载数据..." +
                                            processCount.ToString() + "/" + totalOrderCount.ToString() + "，完成比例：" + Math.Round(_completedRate, 2).ToString()+"%";
                                    }));

                                    // Receivable, concession and actual-income amounts are added
                                    // only when a checkout record with the order's number exists.
                                    tempCheckOutItem = queryCheckOutLists.FirstOrDefault(e => e.v_bills_no == ctItem.v_no);
                                    if (tempCheckOutItem != null)
                                    {
                                        currentPayMoney = currentPayMoney + (decimal)tempCheckOutItem.f_receivable_money;
                                        currentMentMoney = currentMentMoney + (decimal)tempCheckOutItem.f_concessions_money;
                                        currentActualInCome = currentActualInCome + (decimal)tempCheckOutItem.f_actual_income_money;

                                        var queryItem1 = queryOrderItemLists.Where(e => e.v_order_no == ctItem.v_no);
                                        // Where never returns null, so each matched order adds 1
                                        // to the count in this branch and in the one below.
                                        if (queryItem1 != null)
                                        {
                                            totalQuantity = totalQuantity + 1;
                                            // Items with status 1 or a non-positive amount are
                                            // skipped; e.g. 30 (status 0), 20 (status 1) and -5
                                            // add 30.
                                            currentTotalAmount = currentTotalAmount + queryItem1.Where(e => e.i_status != 1 && e.f_amount > 0).Sum(t => (decimal)t.f_amount);
                                        }
                                    }
                                    else
                                    {
                                        var queryItem1 = queryOrderItemLists.Where(e => e.v_order_no == ctItem.v_no);
                                        if (queryItem1 != null)
                                        {
                                            totalQuantity = totalQuantity + 1;
                                            currentTotalAmount = currentTotalAmount + queryItem1.Where(e => e.i_status != 1 && e.f_amount > 0).Sum(t => (decimal)t.f_amount);
                                        }
                                    }
                                    
                                    processCount = processCount + 1;
                                }
                            }
                        }
                    }

                    // TotalAmount holds the item amount sum, OrderAmount the order count,
                    // TotalMoney the receivable, ZhekouMoney the concessions, and PayMentStyle the
                    // actual income as text.
                    tempDataGridSetting.TotalAmount = currentTotalAmount;
                    tempDataGridSetting.OrderAmount = totalQuantity;
                    tempDataGridSetting.TotalMoney = currentPayMoney;
                    tempDataGridSetting.ZhekouMoney = currentMentMoney;
                    tempDataGridSetting.PayMentStyle = currentActualInCome.ToString();

                    tempDataGridSettings.Add(tempDataGridSetting);
                }

                // Rows are replaced as a new collection on the UI thread; when no hand types
                // exist, the grid stays cleared and the footer labels keep their old values.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (tempDataGridSettings != null && tempDataGridSettings.Count > 0)
                    {
                        //加载数据
                        this.RoomStatusDataLists = new ObservableCollection<DataGridSetting>(tempDataGridSettings);

                        //求和
                        this.TotalQuantity.Content = this.RoomStatusDataLists.Sum(e => e.TotalAmount);
                        // TotalQuantity above receives the item-amount sum, and TotalPeople below
                        // receives the order count.
                        this.TotalConsumptionAmount.Content = this.RoomStatusDataLists.Sum(e => e.TotalMoney);
                        this.TotalDiscountAmount.Content = this.RoomStatusDataLists.Sum(e => e.ZhekouMoney);
                        this.TotalPeople.Content = this.RoomStatusDataLists.Sum(e => e.OrderAmount);
                        // PayMentStyle is parsed back with decimal.Parse, so it relies on the text
                        // written by decimal.ToString in the current culture.
                        this.TotalAmount.Content = this.RoomStatusDataLists.Sum(e => decimal.Parse(e.PayMentStyle));
                    }
                }));

            }
            catch (Exception ex)
            {
                // Errors are logged here, so they do not reach the caller's catch; the caller's
                // finally still collapses the busy indicator.
                string eInnerException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载数据失败：" + eInnerException, ex);
            }
        }
        #endregion
    }
}

/*
 * Lists shift records for a chosen time range and cashier, shows the orders of the selected shift,
 * and reprints that shift's summary slips on the configured printer. WinShiftDetails_Loaded reads
 * device and succession settings into string flags, fills the cashier list and calls LoadData.
 * LoadData queries shifts on a background task, then selects the first row on the UI thread, and
 * that selection runs QueryOrderIntoDataGridAsync, whose results are applied only while
 * _orderLoadVersion still matches. btnMakeUpjb_Click gathers the selected shift's bill, payment,
 * member and hand data, fills one XAML FixedPage template per enabled flag and sends each to
 * PrintDoc.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using QuaviNex.Log;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.MarketingTimeHelper;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    public partial class ShiftDetailsWindow : WindowBase
    {
        /// <summary>
        /// Backing field for the busy indicator. Each load sets it Visible before starting and back
        /// to Collapsed on the UI thread when it finishes or fails.
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// Static, so every instance of this window shares one printer name. Loaded sets it from
        /// the device settings, each Print method reloads it when it is empty, and PrintDoc prints
        /// nothing while it is null.
        /// </summary>
        private static string PrintName = "";
        /// <summary>
        /// Shift list bound to dataGridShiftUser after the time-range and cashier filters in
        /// LoadData.
        /// </summary>
        private List<emp_shift> _shiftModelList;
        /// <summary>
        /// Raw result of ShiftManager.GetShiftModelList, kept before LoadData applies its stricter
        /// time and cashier filters.
        /// </summary>
        private List<emp_shift> _shiftModels;
        /// <summary>
        /// Bill items for the whole picker range, loaded by QueryShiftOrderInfoBySyrAsync and then
        /// narrowed to one shift's bill numbers.
        /// </summary>
        private List<bill_order_item> _allBillOrderItemModelList;
        /// <summary>
        /// Rows of the order grid. It is an ObservableCollection so that
        /// QueryOrderIntoDataGridAsync can Clear it and Add rows in place and the grid follows
        /// without the property being reassigned.
        /// </summary>
        private ObservableCollection<OrderDetialModel> _orderDataModelList;
        /// <summary>
        /// Bill items of the selected shift as computed by QueryShiftOrderInfoBySyrAsync; it is set
        /// to null when the shift has no orders.
        /// </summary>
        private List<bill_order_item> _orderItemModelList;
        private List<base_user_account> _userModelList;
        private List<base_cashier_way> _payWayModelList;

        /// <summary>
        /// Device-setting strings read in Loaded that choose which slips btnMakeUpjb_Click prints.
        /// bill_options_order prints the main summary unless it is exactly "0", while the other
        /// bill_options_* flags print their section only when exactly "1".
        /// </summary>
        private string bill_options_order = null;
        private string bill_options_item = null;
        private string bill_options_refunditem = null;
        private string bill_options_room = null;
        private string bill_options_discount = null;
        private string bill_options_ladder = null;
        private string bill_options_recharge_time = null;
        /// <summary>
        /// Succession-setting strings read in Loaded that Print compares with "1" to show or hide
        /// sections of the main summary template.
        /// </summary>
        private string jiaoban_show_member_by_memberType = null;
        private string jiaoban_show_yj_total = null;
        private string jiaoban_show_item_type = null;
        private string jiaoban_show_pay_combined = null;
        private string jiaoban_show_shift_chage_time = null;
        private string jiaoban_show_shift_reChage_time = null;
        private string jiaoban_show_shift_ss_xs = null;

        /// <summary>
        /// When "1", Print shows the hand statistics grids and fills their totals and list.
        /// </summary>
        private string jiaoban_show_shift_handStatistical = null;

        /// <summary>
        /// When "1", Print shows the grdKcTime section bound to shiftData.memTimeInfoRecordList.
        /// </summary>
        private string jiaoban_show_shift_KC_time = null;
        /// <summary>
        /// Shift most recently selected in dataGridShiftUser. The goods, return-goods, room,
        /// discount and ladder slips take their header times and f_shishou_money from it, and it is
        /// passed to GetShiftGoodsItemData and GetShiftReturnGoodModels.
        /// </summary>
        private emp_shift _currentShiftModelTemp = null;
        /// <summary>
        /// Counter that identifies the newest order load. For example, selecting shift A makes it 1
        /// and selecting shift B before A's query returns makes it 2, so A's callback sees 1 != 2
        /// and discards its results.
        /// </summary>
        private int _orderLoadVersion = 0;

        /// <summary>
        /// Setter raises OnPropertyChanged so the bound busy mask updates. LoadData's error path
        /// assigns it through the dispatcher so the change happens on the UI thread.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Assigned from LoadData's background task. Only replacing the list reference raises the
        /// notification; adding items to the existing List would not refresh the grid.
        /// </summary>
        public List<emp_shift> ShiftModelList
        {
            get { return _shiftModelList; }
            set
            {
                _shiftModelList = value;
                OnPropertyChanged("ShiftModelList");
            }
        }


        /// <summary>
        /// Notifies on reassignment only; QueryShiftOrderInfoBySyrAsync assigns a fresh filtered
        /// list or null.
        /// </summary>
        public List<bill_order_item> OrderItemModelList
        {
            get { return _orderItemModelList; }
            set
            {
                _orderItemModelList = value;
                OnPropertyChanged("OrderItemModelList");
            }
        }

        /// <summary>
        /// Setter notifies on reassignment, while the order load fills the existing collection
        /// through Clear and Add.
        /// </summary>
        public ObservableCollection<OrderDetialModel> OrderDataModelList
        {
            get { return _orderDataModelList; }
            set
            {
                _orderDataModelList = value;
                OnPropertyChanged("OrderDataModelList");
            }
        }

        /// <summary>
        /// Cashier choices for cmbCashier. Loaded puts a placeholder with pk -1 first and then the
        /// accounts from LoginManager.
        /// </summary>
        public List<base_user_account> UserModelList
        {
            get { return _userModelList; }
            set
            {
                _userModelList = value;
                OnPropertyChanged("UserModelList");
            }
        }

        /// <summary>
        /// Created empty in the constructor and exposed with change notification for binding.
        /// </summary>
        public List<base_cashier_way> PayWayModelList
        {
            get { return _payWayModelList; }
            set
            {
                _payWayModelList = value;
                OnPropertyChanged("PayWayModelList");
            }
        }

        /// <summary>
        /// The collections are created before InitializeComponent, so the Loaded handler and the
        /// load methods can add to or filter them without null checks.
        /// </summary>
        public ShiftDetailsWindow()
        {
            _shiftModelList = new List<emp_shift>();
            _shiftModels = new List<emp_shift>();
            _orderItemModelList = new List<bill_order_item>();
            _orderDataModelList = new ObservableCollection<OrderDetialModel>();
            _allBillOrderItemModelList = new List<bill_order_item>();
            _userModelList = new List<base_user_account>();
            _payWayModelList = new List<base_cashier_way>();
            InitializeComponent();
        }

        /// <summary>
        /// Runs once the window has loaded. It caches every setting flag used later by the print
        /// path, sets the default date range, builds the cashier list and starts the first shift
        /// query.
        /// </summary>
        private void WinShiftDetails_Loaded(object sender, RoutedEventArgs e)
        {
            bill_options_order = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_payment);
            bill_options_item = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_consumption_statistics);
            bill_options_refunditem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_refund_statistics_bills);
            bill_options_room = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_room_money);
            bill_options_discount = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_waive_payment);
            bill_options_ladder = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_ladder_player);
            bill_options_recharge_time = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_rechage_time);
            jiaoban_show_shift_handStatistical = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_handStatistical);//是否开启交班手牌统计
            jiaoban_show_shift_KC_time = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_KC_time);//是否开启开台时间段

            // Default range runs from today's midnight to the present moment before the
            // marketing-time adjustment below.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            // MarketingTime.GetMarketingTime adjusts both ends (true for the start, false for the
            // end). The values are read back from the pickers so the first load uses exactly what
            // the pickers show.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            DateTime tempStartDateTime = dtpStartDate.SelectedDateTime;
            DateTime tempEndDateTime = dtpEndDate.SelectedDateTime;

            jiaoban_show_member_by_memberType = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_member_by_memberType);//是否显示会员充值统计分类统计

            jiaoban_show_yj_total = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_yj_total_money);//交班中是否只显示应收额
            jiaoban_show_item_type = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_item_type);//交班中是否只显示商品类型
            jiaoban_show_pay_combined = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_pay_combined);//交班中是否只显示支付合计
            jiaoban_show_shift_chage_time = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_chage_time);//交班中是否只显示计时卡数量
            jiaoban_show_shift_reChage_time = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_reChage_time);//交班中是否只显示计时卡充值计时
            jiaoban_show_shift_ss_xs = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_ss_xs);//是否只显示售酒统计和仅减统计

            // Placeholder entry with pk -1 labelled 全部. LoadData filters by cashier only when the
            // pk is 0 or more, so choosing this entry returns the shifts of all cashiers.
            base_user_account allAccoun = new base_user_account();
            allAccoun.pk = -1;
            allAccoun.v_name = "全部";
            UserModelList.Add(allAccoun);
            // Selecting index 0 right after the placeholder is added makes the first load start
            // with the pk -1 entry.
            cmbCashier.SelectedIndex = 0;
            List<base_user_account> temp = LoginManager.Instance.GetAccountModelList();
            UserModelList.AddRange(temp);
            // Printer name is cached in the static PrintName for PrintDoc and the Print methods.
            string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
            PrintName = printName;
            string strCashierPk = "";
            if (cmbCashier.SelectedValue != null)
            {
                strCashierPk = cmbCashier.SelectedValue.ToString();
            }


            // The combo box must yield a selected value here. Its pk, -1 for the placeholder,
            // picks between the filtered and unfiltered load.
            LoadData(tempStartDateTime, tempEndDateTime, int.Parse(strCashierPk));
        }

        /// <summary>
        /// Loads the shifts for [startTime, endTime] on a thread-pool task. It shows results
        /// through ShiftModelList and selects the first row on the UI thread, which in turn starts
        /// the order load of that shift. A cashierPk below zero means no cashier filter.
        /// </summary>
        private void LoadData(DateTime startTime, DateTime endTime, int cashierPk)
        {
            // Busy mask goes up before the task starts; both the success and the error path take
            // it down again.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The manager result is filtered again with strict comparisons, so a shift
                    // whose t_time equals startTime or endTime exactly is dropped even if the
                    // manager returned it.
                    _shiftModels = ShiftManager.Instance.GetShiftModelList(startTime, endTime);
                    ShiftModelList = _shiftModels.Where(x => x.t_time > startTime && x.t_time < endTime).ToList();

                    ////是否只显示当前登入人
                    if (cashierPk >= 0)
                    {
                        // Keeps only the shifts whose i_jiaoban_pk equals the chosen cashier pk.
                        // For example, pk 5 keeps the shifts handed over by account 5.
                        ShiftModelList = ShiftModelList.Where(x => x.i_jiaoban_pk == cashierPk).ToList();
                    }
                    // UI controls are touched only through the dispatcher. Setting SelectedIndex
                    // to 0 fires dataGridShiftUser_SelectionChanged, which loads the first shift's
                    // orders.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                        // With no shifts the selection is left alone, so the order grid keeps
                        // whatever it showed before.
                        if (ShiftModelList.Count > 0)
                        {
                            dataGridShiftUser.SelectedIndex = 0;
                        }
                    }));
                }
                catch (Exception e)
                {
                    // Prefers the inner exception's message because it usually carries the
                    // underlying cause. The full exception is still passed to the log.
                    string error = e.InnerException == null ? e.Message : e.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(ShiftDetailsWindow), "Error:读取数据时发生错误" + error, e);
                    // Without this reset, a failed query would leave the busy mask covering the
                    // window.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
        }

        /// <summary>
        /// Saves the order grid through ExportDataHelper with LoadingMask as the progress overlay,
        /// then records the export under the current user's name in the system log.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            SystemLogger.InsertLoggerToSystem("交班统计 ", PublicVariables.CurrentUser.v_name + "操作导出", 0);
        }

        /// <summary>
        /// Reloads the shifts with the picker range and the cashier pk parsed from cmbCashier's
        /// selected value.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
        }

        /// <summary>
        /// Enter in the order grid repeats the search with the current range and cashier.
        /// </summary>
        private void dataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LoadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
            }
        }

        /// <summary>
        /// Preset ranges only rewrite the two pickers. The shifts are reloaded only when the user
        /// searches or refreshes afterwards.
        /// </summary>
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The event can arrive before the date pickers exist, and in that case there is
            // nothing to update.
            if (dtpStartDate == null || dtpEndDate == null)
            {
                return;
            }
            // Index 0 is today, 1 is yesterday, 2 is one month back, 3 is six months back and 4 is
            // one year back. Each range ends at 23:59:59, and for indexes other than 1 that is the
            // end of today.
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0:
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // Formatting with "yyyy-M-d" and parsing again drops the time of day, so
                    // appending " 23:59:59" gives the last second of the day.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-M-d") + " 23:59:59");
                    break;
                case 1:
                    // The date-only format parses back to midnight of the previous day, and the
                    // second format gives that day's last second.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-M-d"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-M-d 23:59:59"));
                    break;
                case 2:
                    // The start is midnight of the same day in the previous month, and the end is
                    // the last second of today.
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-M-d"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-M-d") + " 23:59:59");
                    break;
                case 3:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-M-d"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-M-d") + " 23:59:59");
                    break;
                case 4:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("yyyy-M-d"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-M-d") + " 23:59:59");
                    break;
            }
        }

        /// <summary>
        /// Same reload as the search button, using the current picker values and cashier.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
        }

        /// <summary>
        /// A null SelectedItem occurs when the selection is cleared, for example while
        /// ShiftModelList is replaced, and is ignored.
        /// </summary>
        private void dataGridShiftUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            emp_shift currentShift = dataGridShiftUser.SelectedItem as emp_shift;
            if (currentShift == null) return;
            _currentShiftModelTemp = currentShift;
            QueryOrderIntoDataGridAsync(currentShift);
        }

        /// <summary>
        /// Computes the item count and the non-status-1 item total for one shift. It loads every
        /// bill item in the picker range, keeps those whose v_bill_no belongs to the shift's orders
        /// and writes both figures to the header labels.
        /// </summary>
        private void QueryShiftOrderInfoBySyrAsync(emp_shift e)
        {
            DateTime dateStart = dtpStartDate.SelectedDateTime;
            DateTime dateEnd = dtpEndDate.SelectedDateTime;
            // Both queries run on the caller's thread before the busy mask is shown; only the
            // filtering step moves to a task.
            _allBillOrderItemModelList = BillsManager.Instance.GetTimeBillOrderItemModelList(dateStart, dateEnd, 0);
            List<bill_order_data> orderDataModels = BillsManager.Instance.GetBillOrderDataModelListByJBPk(e.pk);
            // A shift with no orders clears the item list and both labels at once and returns
            // without starting the task.
            if (orderDataModels == null || orderDataModels.Count == 0)
            {
                OrderItemModelList = null;
                lbOperationCount.Content = "";
                lbSSTotalMoney.Content = "";
                return;
            }
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                // temp holds the shift's order numbers; an item is kept when its v_bill_no is
                // among them.
                List<string> temp = orderDataModels.Select(x => x.v_no).ToList();
                OrderItemModelList = _allBillOrderItemModelList.Where(x => temp.Contains(x.v_bill_no)).ToList();
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // The labels are written on the UI thread after the background filter, and
                    // both are blanked when nothing matched.
                    if (OrderItemModelList != null && OrderItemModelList.Count > 0)
                    {
                        lbOperationCount.Content = OrderItemModelList.Count().ToString();
                        // Items with i_status 1 are excluded from the money total. For example,
                        // items of 20 (status 0) and 5 (status 1) give "20.00". Sum skips null
                        // f_total_money values.
                        lbSSTotalMoney.Content = OrderItemModelList.Where(oil => oil.i_status != 1).Sum(oil => oil.f_total_money).Value.ToString("n2");
                    }
                    else
                    {
                        lbOperationCount.Content = "";
                        lbSSTotalMoney.Content = "";
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });
        }

        /// <summary>
        /// Fills the order grid for one shift. The orders are fetched by shift pk on a task, then
        /// matched on the UI thread with their checkout rows by bill number, and the operation
        /// count and money total labels are updated.
        /// </summary>
        private void QueryOrderIntoDataGridAsync(emp_shift model)
        {
            IsBusyVisibility = Visibility.Visible;
            // Stores the shift for the print methods even when the call does not come from the
            // grid selection.
            _currentShiftModelTemp = model;
            // Taking a new version number here makes every earlier pending load stale before any
            // work starts.
            int loadVersion = ++_orderLoadVersion;
            // Cleared on the UI thread right away so rows of the previous shift disappear while
            // the new query runs.
            OrderDataModelList.Clear();
            Task.Factory.StartNew(() =>
            {
                // Runs on the thread pool; only the order numbers are collected here for the
                // checkout lookup.
                List<bill_order_data> orderDataList = BillsManager.Instance.GetBillOrderDataModelListByJBPk(model.pk);
                List<string> orderNoList = new List<string>();
                foreach (var item in orderDataList)
                {
                    orderNoList.Add(item.v_no);
                }

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // A newer selection has already started another load, so this result is
                    // dropped. That load also owns the busy mask.
                    if (loadVersion != _orderLoadVersion) return;
                    // The checkout lookup runs on the UI thread, after the version check, so stale
                    // loads never reach it.
                    List<bill_checkout_info> billCheckoutInfos = BillsManager.Instance.GetBillCheckoutDDS(orderNoList);
                    foreach (var order in orderDataList)
                    {
                        OrderDetialModel odm = new OrderDetialModel();
                        odm.OrderData = order;
                        // The first checkout row whose v_bills_no equals the order's v_no is
                        // attached; when none matches, OrderCheckOut keeps its default.
                        bill_checkout_info billCheckInfos = billCheckoutInfos.FirstOrDefault(x => x.v_bills_no == order.v_no);
                        if (billCheckInfos != null)
                        {
                            odm.OrderCheckOut = billCheckInfos;
                        }
                        OrderDataModelList.Add(odm);
                    }
                    //就算没有流水号，表头也要显示。不能注释掉
                    if (orderDataList != null && orderDataList.Count > 0)
                    {
                        lbOperationCount.Content = orderDataList.Count.ToString();
                        // Orders with i_status 1 are excluded from the total. For example, f_money
                        // values 10 (status 0), 5 (status 1) and 7.5 (status 2) give a count of 3
                        // and a total of "17.50".
                        lbSSTotalMoney.Content = orderDataList.Where(x => x.i_status != 1).Sum(x => x.f_money).Value.ToString("n2");
                    }
                    else
                    {
                        lbOperationCount.Content = "";
                        lbSSTotalMoney.Content = "";
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the order details only when the double-click lands on a row. Clicks on headers,
        /// scroll bars or the empty area below the rows are ignored.
        /// </summary>
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click point and walks up the visual tree; finding a DataGridRow
            // ancestor means the click hit a row.
            Point point = e.GetPosition(dataGrid);
            IInputElement element = dataGrid.InputHitTest(point);
            DependencyObject visual = element as DependencyObject;
            bool hit = false;
            while (visual != null)
            {
                if (visual is DataGridRow)
                {
                    hit = true;
                    break;
                }
                visual = VisualTreeHelper.GetParent(visual);
            }
            if (hit)
            {
                // The row under the pointer is assumed to be the selected item, which the first
                // click of the double-click normally selects.
                if (dataGrid.SelectedItem == null)
                {
                    return;
                }
                OrderDetialModel orderDetial = dataGrid.SelectedItem as OrderDetialModel;
                if (orderDetial == null || orderDetial.OrderData == null)
                {
                    return;
                }
                // The details dialog is modal and owned by the application's current window, so
                // this handler waits until it closes.
                OrderItemDetailsView orderItemDetails = new OrderItemDetailsView(orderDetial.OrderData);
                orderItemDetails.Owner = PublicVariables.CurrentWindow;
                orderItemDetails.ShowDialog();
                return;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Reprints the selected shift's slips. All data is queried synchronously on the UI thread,
        /// and then each section whose setting flag is enabled is built into its own FixedDocument
        /// and printed in turn through one shared PrintDialog.
        /// </summary>
        private void btnMakeUpjb_Click(object sender, RoutedEventArgs e)
        {
            emp_shift myshift = dataGridShiftUser.SelectedItem as emp_shift;
            // Nothing happens when no shift is selected.
            if (myshift == null) return;

            // The order list of the shift drives the checkout, payment, item and member
            // consumption queries below, which are all keyed by its v_no bill numbers.
            List<bill_order_data> orderList = BillsManager.Instance.GetBillOrderDataModelListByJBPk(myshift.pk);

            List<bill_checkout_info> checkOut = BillsManager.Instance.GetBillCheckoutInfoListByBillsList(orderList.Select(x => x.v_no).ToList());
            List<bill_payment> billPayment = BillsManager.Instance.GetBillPaymentListByBillsList(orderList.Select(x => x.v_no).ToList());
            List<bill_order_item> billOrderItemData = BillsManager.Instance.GetBillOrderGoodItemModelListByJBPk(orderList.Select(x => x.v_no).ToList());

            // Recharge and timed-recharge records are fetched by shift pk rather than by bill
            // number. timeRecordLis also feeds the timed-recharge slip at the end.
            List<mem_recharge_record> memRechargeRecordLis = MemberProfileManager.Instance.GetRechargeModelListByShiftPk(myshift.pk);
            List<mem_recharge_time_record> timeRecordLis = MemberProfileManager.Instance.GetTimeRechargeModelListByShiftPk(myshift.pk);

            List<mem_consumption> xfl = MemberProfileManager.Instance.getHyxfList(orderList.Select(x => x.v_no).ToList());
            List<mem_handlecard_pay_record> cardPayRecordList = MemberProfileManager.Instance.GetCardPayRecordModelList(myshift.pk);
            List<mem_recharge_time_record> memChargeTimeRecordList = MemberProfileManager.Instance.GetTimeRechargeModelListByShiftPk(myshift.pk);

            //获取交班手牌信息
            List<base_hand_info> mpList = HandManager.Instance.GetHandModelList();
            // Hand and hand-type lists are loaded without any shift argument and given to
            // GetShiftData together with the shift's records.
            List<base_hand_type> mtList = HandManager.Instance.GetHandTypeModelList();

            // Builds every figure of the main summary. The charge-time flag is passed as an
            // integer through ConvertStringToInt, and the last argument is null.
            ShiftDataModel shiftData = ShiftManager.Instance.GetShiftData(myshift, orderList, checkOut, billPayment, billOrderItemData, memRechargeRecordLis, timeRecordLis, xfl, cardPayRecordList, memChargeTimeRecordList, DataExtensions.ConvertStringToInt(jiaoban_show_shift_chage_time), mpList, mtList, null);

            // Setting value 1 selects Report_80; any other value, including one that does not
            // convert, keeps Report_58.
            string printType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_bills_type);//账单套打
            EPrintType mvPrintType = EPrintType.Report_58;
            int type = DataExtensions.ConvertStringToInt(printType);
            if (type == 1)
            {
                mvPrintType = EPrintType.Report_80;
            }
            // One viewer and one PrintDialog are reused by every section; each later section
            // starts a fresh FixedDocument.
            FixedDocument mpFxdDocument = new FixedDocument();
            DocumentViewer mDocumentViewer = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            // Print sets its own page size first and this block overrides it afterwards, so the
            // main summary ends with a height of 5000.
            if (bill_options_order != "0")
            {
                Print(ref mpFxdDocument, mvPrintType, shiftData, myshift);
                if (mvPrintType == EPrintType.Report_58)
                {
                    // The narrower width belongs to Report_58 and the wider one below to
                    // Report_80; the print ticket and the viewer get the same width.
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    mDocumentViewer.Width = 219.21259842519686;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);

                }
                else
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    mDocumentViewer.Width = 302.3622047244095;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);

                }
                mDocumentViewer.Document = mpFxdDocument;

                // The paginator comes from the viewer's document, which is mpFxdDocument just
                // assigned.
                PrintDoc(pdlg, mDocumentViewer.Document.DocumentPaginator);
            }
            // Goods slip. Here the size is set before PrintGoodsSummer, so that method's own
            // height of 1200 is the one that stays.
            if (bill_options_item == "1")
            {
                mpFxdDocument = new FixedDocument();
                // The goods figures use _currentShiftModelTemp from the last grid selection
                // together with the bill items of myshift's orders.
                ShiftGoodsData shiftGoodsData = ShiftManager.Instance.GetShiftGoodsItemData(_currentShiftModelTemp, billOrderItemData);

                if (mvPrintType == EPrintType.Report_58)
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    mDocumentViewer.Width = 219.21259842519686;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);
                    PrintGoodsSummer(ref mpFxdDocument, EPrintType.Report_58, shiftGoodsData);

                }
                else
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    mDocumentViewer.Width = 302.3622047244095;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);
                    PrintGoodsSummer(ref mpFxdDocument, EPrintType.Report_80, shiftGoodsData);
                }
                mDocumentViewer.Document = mpFxdDocument;

                PrintDoc(pdlg, mDocumentViewer.Document.DocumentPaginator);
            }

            // Return-goods slip; PrintReturnGoodSummer also ends with a page height of 1200.
            if (bill_options_refunditem == "1")
            {
                mpFxdDocument = new FixedDocument();
                // The returned goods are derived from the shift's orders and their bill items.
                List<ShiftReturnGoodModel> shiftReturnGoodModelList = ShiftManager.Instance.GetShiftReturnGoodModels(_currentShiftModelTemp, orderList, billOrderItemData);

                if (mvPrintType == EPrintType.Report_58)
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    mDocumentViewer.Width = 219.21259842519686;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);
                    PrintReturnGoodSummer(ref mpFxdDocument, EPrintType.Report_58, shiftReturnGoodModelList);
                }
                else
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    mDocumentViewer.Width = 302.3622047244095;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);
                    PrintReturnGoodSummer(ref mpFxdDocument, EPrintType.Report_80, shiftReturnGoodModelList);
                }
                mDocumentViewer.Document = mpFxdDocument;

                PrintDoc(pdlg, mDocumentViewer.Document.DocumentPaginator);
            }

            // Room-money slip, with a final height of 10000 from PrintRoomMoneySummer.
            if (bill_options_room == "1")
            {
                mpFxdDocument = new FixedDocument();

                ShiftReturnRoomMoneyInfoModel shiftRoomMoneyModels = ShiftManager.Instance.GetShiftRoomMoneyInfo(orderList);
                // A null result returns from the whole handler, so the discount, ladder and
                // timed-recharge slips below are not printed either.
                if (shiftRoomMoneyModels == null) return;
                if (mvPrintType == EPrintType.Report_58)
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    mDocumentViewer.Width = 219.21259842519686;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);
                    PrintRoomMoneySummer(ref mpFxdDocument, EPrintType.Report_58, shiftRoomMoneyModels);
                }
                else
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    mDocumentViewer.Width = 302.3622047244095;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);
                    PrintRoomMoneySummer(ref mpFxdDocument, EPrintType.Report_80, shiftRoomMoneyModels);
                }
                mDocumentViewer.Document = mpFxdDocument;

                PrintDoc(pdlg, mDocumentViewer.Document.DocumentPaginator);
            }

            // Waived-payment slip built from the checkout rows; a null model list also ends the
            // handler here.
            if (bill_options_discount == "1")
            {
                mpFxdDocument = new FixedDocument();

                List<WaivePaymentModel> waivePaymentModels = ShiftManager.Instance.GetShiftWaivePaymentInfo(checkOut);
                if (waivePaymentModels == null) return;
                if (mvPrintType == EPrintType.Report_58)
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    mDocumentViewer.Width = 219.21259842519686;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);
                    PrintDiscountSummer(ref mpFxdDocument, EPrintType.Report_58, waivePaymentModels);
                }
                else
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    mDocumentViewer.Width = 302.3622047244095;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);
                    PrintDiscountSummer(ref mpFxdDocument, EPrintType.Report_80, waivePaymentModels);
                }
                mDocumentViewer.Document = mpFxdDocument;

                PrintDoc(pdlg, mDocumentViewer.Document.DocumentPaginator);
            }

            // Ladder slip; a null list ends the handler before the timed-recharge slip.
            if (bill_options_ladder == "1")
            {
                mpFxdDocument = new FixedDocument();

                List<LadderPlayerModel> ladderPlayerModels = ShiftManager.Instance.GetLadderPlayerInfo(orderList);
                if (ladderPlayerModels == null) return;
                if (mvPrintType == EPrintType.Report_58)
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    mDocumentViewer.Width = 219.21259842519686;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);
                    PrintLadderPlayerSummer(ref mpFxdDocument, EPrintType.Report_58, ladderPlayerModels);
                }
                else
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    mDocumentViewer.Width = 302.3622047244095;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);
                    PrintLadderPlayerSummer(ref mpFxdDocument, EPrintType.Report_80, ladderPlayerModels);
                }
                mDocumentViewer.Document = mpFxdDocument;

                PrintDoc(pdlg, mDocumentViewer.Document.DocumentPaginator);
            }

            // Timed-recharge slip built from timeRecordLis; PrintmemTimeMoneySummer leaves a
            // height of 10000.
            if (bill_options_recharge_time == "1")
            {
                mpFxdDocument = new FixedDocument();

                ShiftMemTimeInfoModel shiftMemTimeInfoModels = ShiftManager.Instance.GetMemTimeShiftModels(timeRecordLis);
                if (shiftMemTimeInfoModels == null) return;
                if (mvPrintType == EPrintType.Report_58)
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    mDocumentViewer.Width = 219.21259842519686;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);
                    PrintmemTimeMoneySummer(ref mpFxdDocument, EPrintType.Report_58, shiftMemTimeInfoModels);
                }
                else
                {
                    mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    mDocumentViewer.Width = 302.3622047244095;
                    mDocumentViewer.Height = 10000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);
                    PrintmemTimeMoneySummer(ref mpFxdDocument, EPrintType.Report_80, shiftMemTimeInfoModels);
                }
                mDocumentViewer.Document = mpFxdDocument;

                PrintDoc(pdlg, mDocumentViewer.Document.DocumentPaginator);
            }
        }

        private delegate void asyncPrintl();

        private delegate void asyncPrintDoc(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// Sends one paginated document to the printer named by PrintName with the job name 单据打印.
        /// Nothing is printed when the name is null or PrintHelper returns no queue for it.
        /// </summary>
        private void PrintDoc(PrintDialog pdlg, DocumentPaginator paginator)
        {
            if (PrintName == null)
            {
                return;
            }
            System.Printing.PrintQueue printQueue = PrintHelper.GetPrintQueue(PrintName);
            if (printQueue != null)
            {
                // Assigning PrintQueue routes the job to that printer without showing the dialog
                // to the user.
                pdlg.PrintQueue = printQueue;
                pdlg.PrintDocument(paginator, "单据打印");
            }
        }

        /// <summary>
        /// Builds the main shift summary page. It loads the template for the paper type, fills
        /// named TextBlocks from shiftData and shift, shows or hides template sections according to
        /// the jiaoban_* flags and list contents, and appends the page to mpFxdDocument.
        /// </summary>
        private void Print(ref FixedDocument mpFxdDocument, EPrintType type, ShiftDataModel shiftData, emp_shift shift)
        {
            // Every type other than Report_58 uses the _50mm template with the wider page width.
            Uri resourcLocater = new Uri("/Resources/ShiftReport_50mm.xaml", UriKind.Relative);
            mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 10000);
            if (type == EPrintType.Report_58)
            {
                resourcLocater = new Uri("/Resources/ShiftReport_58mm.xaml", UriKind.Relative);
                mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 10000);

            }
            // When the resource is not a FixedPage the cast gives null, and no page is added to
            // the document.
            FixedPage _contentFixedPage = App.LoadComponent(resourcLocater) as FixedPage;
            if (_contentFixedPage != null)
            {
                // Needed when printing without Loaded having set the name; the value is cached in
                // the static field for later calls.
                if (string.IsNullOrEmpty(PrintName))
                {
                    string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    PrintName = printName;
                }
                // The page margin comes from PrintHelper for the chosen printer.
                _contentFixedPage.Margin = PrintHelper.GetPrintThickNess(PrintName);
                TextBlock tb_title = _contentFixedPage.FindName("tbxTile") as TextBlock;
                // Appends the 〔补打〕 suffix to the template's own title text instead of replacing
                // it.
                if (tb_title != null) tb_title.Text += "〔补打〕";
                TextBlock tb_user = _contentFixedPage.FindName("tbxUserName") as TextBlock;
                // Header shows the shift's own handover name and its start and end times with
                // seconds.
                if (tb_user != null) tb_user.Text = shift.v_jiaoban_name;
                TextBlock tb_starttime = _contentFixedPage.FindName("tbxStartTime") as TextBlock;
                if (tb_starttime != null) tb_starttime.Text = shift.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tb_endtime = _contentFixedPage.FindName("tbxEndTime") as TextBlock;
                if (tb_endtime != null) tb_endtime.Text = shift.t_end_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tba = _contentFixedPage.FindName("lbx_total_counts") as TextBlock;
                // The template's lbx_total_counts text is blanked on this slip.
                if (tba != null) tba.Text = "";

                // Each TextBlock lookup is null-checked, so a template without a field simply
                // leaves it out.
                TextBlock tb_count = _contentFixedPage.FindName("tbxConsumptionCount") as TextBlock;
                if (tb_count != null) tb_count.Text = shiftData.i_consumption_count.ToString();
                TextBlock tb_perPerson = _contentFixedPage.FindName("tbxPerPerson") as TextBlock;
                // "n2" prints two decimals with group separators in the current culture, so 1234.5
                // becomes "1,234.50" under an English culture.
                if (tb_perPerson != null) tb_perPerson.Text = shiftData.f_consumption_per_person.ToString("n2");
                TextBlock tb_perBill = _contentFixedPage.FindName("tbxPerBill") as TextBlock;
                if (tb_perBill != null) tb_perBill.Text = shiftData.f_consumption_per_bill.ToString("n2");
                TextBlock tb_person = _contentFixedPage.FindName("tbxPersonCount") as TextBlock;
                if (tb_person != null) tb_person.Text = shiftData.i_consumption_person.ToString();
                TextBlock tb_shouldIncome = _contentFixedPage.FindName("tbxShouldIncome") as TextBlock;
                if (tb_shouldIncome != null) tb_shouldIncome.Text = shiftData.i_should_income_money.ToString("n2");
                TextBlock tb_shishou = _contentFixedPage.FindName("tbxShiShou") as TextBlock;
                if (tb_shishou != null) tb_shishou.Text = shiftData.f_shishou_money.ToString("n2");
                TextBlock tb_discounts = _contentFixedPage.FindName("tbxDiscountsSum") as TextBlock;
                if (tb_discounts != null) tb_discounts.Text = shiftData.f_discounts_sum_money.ToString("n2");
                TextBlock tb_dixiao = _contentFixedPage.FindName("tbxDiXiao") as TextBlock;
                if (tb_dixiao != null) tb_dixiao.Text = shiftData.f_dixiao_money.ToString("n2");
                TextBlock tb_zhekou = _contentFixedPage.FindName("tbxZheKou") as TextBlock;
                if (tb_zhekou != null) tb_zhekou.Text = shiftData.f_zhekou_money.ToString("n2");
                TextBlock tb_youhui = _contentFixedPage.FindName("tbxYouHui") as TextBlock;
                if (tb_youhui != null) tb_youhui.Text = shiftData.f_youhui_money.ToString("n2");
                TextBlock tb_miandan = _contentFixedPage.FindName("tbxMianDan") as TextBlock;
                if (tb_miandan != null) tb_miandan.Text = shiftData.f_miandan_money.ToString("n2");
                TextBlock tb_moling = _contentFixedPage.FindName("tbxMoLing") as TextBlock;
                if (tb_moling != null) tb_moling.Text = shiftData.f_moling_money.ToString("n2");
                TextBlock tb_zengsong = _contentFixedPage.FindName("tbxZengSong") as TextBlock;
                if (tb_zengsong != null) tb_zengsong.Text = shiftData.f_zengsong_money.ToString("n2");
                TextBlock tb_tuicai = _contentFixedPage.FindName("tbxTuiCai") as TextBlock;
                if (tb_tuicai != null) tb_tuicai.Text = shiftData.f_tuicai_money.ToString("n2");
                TextBlock tb_jmKtRoom = _contentFixedPage.FindName("tbxJmKtRoom") as TextBlock;
                if (tb_jmKtRoom != null) tb_jmKtRoom.Text = shiftData.f_jm_kt_room_money.ToString("n2");

                // The ladder panel is shown only in the DB software version, and then filled with
                // f_ladder_money.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.DB)
                {
                    WrapPanel wrpLadder = _contentFixedPage.FindName("wrpLadder") as WrapPanel;
                    if (wrpLadder != null)
                    {
                        wrpLadder.Visibility = Visibility.Visible;
                        TextBlock tb_ladder = _contentFixedPage.FindName("tbxLadderMoney") as TextBlock;
                        if (tb_ladder != null) tb_ladder.Text = shiftData.f_ladder_money.ToString("n2");
                    }
                }

                Grid grdCashierWay = _contentFixedPage.FindName("grdCashierWay") as Grid;
                ListBox lbxCashierWay = _contentFixedPage.FindName("lbxCashierWay") as ListBox;
                // With no cashier-way rows the whole grdCashierWay section is collapsed; otherwise
                // the list is bound to the ListBox.
                if (shiftData.shiftCashierWayList == null || shiftData.shiftCashierWayList.Count == 0)
                {
                    grdCashierWay.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (lbxCashierWay != null) lbxCashierWay.ItemsSource = shiftData.shiftCashierWayList;
                }

                //售酒统计和仅减统计
                if (jiaoban_show_shift_ss_xs == "1")
                {
                    // When the flag is "1", the SS and XS sections are made visible. Within each,
                    // the title and total rows are collapsed when its list is null or empty.
                    Grid grdSS = _contentFixedPage.FindName("grdSS") as Grid;
                    if (grdSS != null)
                    {
                        grdSS.Visibility = Visibility.Visible;
                        Grid grdSSTitle = _contentFixedPage.FindName("grdSSTitle") as Grid;
                        ListBox lbxSSWay = _contentFixedPage.FindName("lbxSSWay") as ListBox;
                        Grid grdSSTotal = _contentFixedPage.FindName("grdSSTotal") as Grid;
                        if (shiftData.shiftSSCashierWayList == null || shiftData.shiftSSCashierWayList.Count == 0)
                        {
                            grdSSTitle.Visibility = Visibility.Collapsed;
                            grdSSTotal.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (lbxSSWay != null) lbxSSWay.ItemsSource = shiftData.shiftSSCashierWayList;
                            TextBlock tb_ssTotal = _contentFixedPage.FindName("tbxSSTotal") as TextBlock;
                            // The total is the sum of f_money over the bound rows, for example 30
                            // and 12.5 giving "42.50".
                            if (tb_ssTotal != null) tb_ssTotal.Text = shiftData.shiftSSCashierWayList.Sum(x => x.f_money).ToString("n2");
                        }
                    }
                    // XS mirrors the SS block with shiftXSCashierWayList and its own title, list
                    // and total names.
                    Grid grdXS = _contentFixedPage.FindName("grdXS") as Grid;
                    if (grdXS != null)
                    {
                        grdXS.Visibility = Visibility.Visible;
                        Grid grdXSTitle = _contentFixedPage.FindName("grdXSTitle") as Grid;
                        ListBox lbxXSWay = _contentFixedPage.FindName("lbxXSWay") as ListBox;
                        Grid grdXSTotal = _contentFixedPage.FindName("grdXSTotal") as Grid;
                        if (shiftData.shiftXSCashierWayList == null || shiftData.shiftXSCashierWayList.Count == 0)
                        {
                            grdXSTitle.Visibility = Visibility.Collapsed;
                            grdXSTotal.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (lbxXSWay != null) lbxXSWay.ItemsSource = shiftData.shiftXSCashierWayList;
                            TextBlock tb_xsTotal = _contentFixedPage.FindName("tbxXSTotal") as TextBlock;
                            if (tb_xsTotal != null) tb_xsTotal.Text = shiftData.shiftXSCashierWayList.Sum(x => x.f_money).ToString("n2");
                        }
                    }
                }

                // Recharge figures are filled whatever the flags say, and the recharge-way list is
                // bound even when it is empty.
                TextBlock tb_chongzhi = _contentFixedPage.FindName("tbxChongZhi") as TextBlock;
                if (tb_chongzhi != null) tb_chongzhi.Text = shiftData.f_chongzhi_money.ToString("n2");
                TextBlock tb_shichong = _contentFixedPage.FindName("tbxShiChong") as TextBlock;
                if (tb_shichong != null) tb_shichong.Text = shiftData.f_shichong_money.ToString("n2");
                TextBlock tb_czZengsong = _contentFixedPage.FindName("tbxCzZengSong") as TextBlock;
                if (tb_czZengsong != null) tb_czZengsong.Text = shiftData.f_cz_zengsong_money.ToString("n2");
                TextBlock tb_chargeTimes = _contentFixedPage.FindName("tbxMemChargeTimes") as TextBlock;
                if (tb_chargeTimes != null) tb_chargeTimes.Text = shiftData.i_mem_charge_times.ToString();
                ListBox lbxRechargeWay = _contentFixedPage.FindName("lbxRechargeWay") as ListBox;
                if (lbxRechargeWay != null) lbxRechargeWay.ItemsSource = shiftData.memRechangeWayList;

                //会员充值分类统计
                Grid grdMemType = _contentFixedPage.FindName("grdMemType") as Grid;
                // The member-type grids are only made visible when the flag is "1"; otherwise
                // their visibility is left as the template defines it.
                Grid grdMemTypeTitle = _contentFixedPage.FindName("grdMemTypeTitle") as Grid;
                if (jiaoban_show_member_by_memberType == "1")
                {
                    if (grdMemType != null && grdMemTypeTitle != null)
                    {
                        Grid grdMemTypeList = _contentFixedPage.FindName("grdMemTypeList") as Grid;
                        ListBox lbxMemType = _contentFixedPage.FindName("lbxMemType") as ListBox;
                        grdMemType.Visibility = Visibility.Visible;
                        grdMemTypeTitle.Visibility = Visibility.Visible;
                        grdMemTypeList.Visibility = Visibility.Visible;
                        if (lbxMemType != null)
                        {
                            lbxMemType.ItemsSource = shiftData.memXfList;
                        }
                    }
                }

                //应收额
                Grid grdYjTotal = _contentFixedPage.FindName("grdYjTotal") as Grid;
                // For this flag "1" hides the grdYjTotal section, the opposite of the flags below,
                // where "1" shows their sections.
                Grid grdYjTotalTitle = _contentFixedPage.FindName("grdYjTotalTitle") as Grid;
                if (jiaoban_show_yj_total == "1")
                {
                    grdYjTotal.Visibility = Visibility.Collapsed;
                    grdYjTotalTitle.Visibility = Visibility.Collapsed;
                }

                //支付合计
                Grid grdPayTotal = _contentFixedPage.FindName("grdPayTotal") as Grid;
                // With the flag "1" the totals section shows, and its list part collapses when
                // payTotalList is null or empty; any other value collapses both grids.
                Grid grdPayTotalTitle = _contentFixedPage.FindName("grdPayTotalTitle") as Grid;
                if (jiaoban_show_pay_combined == "1")
                {
                    if (grdPayTotal != null && grdPayTotalTitle != null)
                    {
                        grdPayTotal.Visibility = Visibility.Visible;
                        grdPayTotalTitle.Visibility = Visibility.Visible;
                        Grid grdPayTotalList = _contentFixedPage.FindName("grdPayTotalList") as Grid;
                        ListBox lbxPayTotal = _contentFixedPage.FindName("lbxPayTotal") as ListBox;
                        if (shiftData.payTotalList == null || shiftData.payTotalList.Count == 0)
                        {
                            grdPayTotalList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            grdPayTotalList.Visibility = Visibility.Visible;
                            lbxPayTotal.Visibility = Visibility.Visible;
                            if (lbxPayTotal != null)
                            {
                                lbxPayTotal.ItemsSource = shiftData.payTotalList;
                            }
                        }
                    }
                }
                else
                {
                    grdPayTotal.Visibility = Visibility.Collapsed;
                    grdPayTotalTitle.Visibility = Visibility.Collapsed;
                }

                //商品类型
                Grid grdItemType = _contentFixedPage.FindName("grdItemType") as Grid;
                // Item-type section follows the same pattern: shown for "1" with the list
                // collapsed when empty, collapsed for anything else.
                Grid grdItemTypeTitle = _contentFixedPage.FindName("grdItemTypeTitle") as Grid;
                if (jiaoban_show_item_type == "1")
                {
                    if (grdItemType != null && grdItemTypeTitle != null)
                    {
                        grdItemType.Visibility = Visibility.Visible;
                        grdItemTypeTitle.Visibility = Visibility.Visible;
                        Grid grdItemTypeList = _contentFixedPage.FindName("grdItemTypeList") as Grid;
                        ListBox lbxItemType = _contentFixedPage.FindName("lbxItemType") as ListBox;
                        if (shiftData.itemTypeModelList == null || shiftData.itemTypeModelList.Count == 0)
                        {
                            grdItemTypeList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (lbxItemType != null)
                            {
                                lbxItemType.ItemsSource = shiftData.itemTypeModelList;
                            }
                        }
                    }
                }
                else
                {
                    grdItemType.Visibility = Visibility.Collapsed;
                    grdItemTypeTitle.Visibility = Visibility.Collapsed;
                }

                //计时卡数量
                Grid grdChargeTime = _contentFixedPage.FindName("grdChargeTime") as Grid;
                // Charge-time section bound to memChargeTimeRecordList, shown only for "1".
                Grid grdChargeTimeTitle = _contentFixedPage.FindName("grdChargeTimeTitle") as Grid;
                if (jiaoban_show_shift_chage_time == "1")
                {
                    if (grdChargeTime != null && grdChargeTimeTitle != null)
                    {
                        grdChargeTime.Visibility = Visibility.Visible;
                        grdChargeTimeTitle.Visibility = Visibility.Visible;
                        Grid grdChargeTimeList = _contentFixedPage.FindName("grdChargeTimeList") as Grid;
                        ListBox lbxChargeTime = _contentFixedPage.FindName("lbxChargeTime") as ListBox;
                        if (shiftData.memChargeTimeRecordList == null || shiftData.memChargeTimeRecordList.Count == 0)
                        {
                            grdChargeTimeList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (lbxChargeTime != null)
                            {
                                lbxChargeTime.ItemsSource = shiftData.memChargeTimeRecordList;
                            }
                        }
                    }
                }
                else
                {
                    grdChargeTime.Visibility = Visibility.Collapsed;
                    grdChargeTimeTitle.Visibility = Visibility.Collapsed;
                }

                //计时卡充值计时
                Grid grdReChargeTime = _contentFixedPage.FindName("grdReChargeTime") as Grid;
                // Recharge-time section bound to memTimeRecordList, shown only for "1".
                Grid grdReChargeTimeTitle = _contentFixedPage.FindName("grdReChargeTimeTitle") as Grid;
                if (jiaoban_show_shift_reChage_time == "1")
                {
                    if (grdReChargeTime != null && grdReChargeTimeTitle != null)
                    {
                        grdReChargeTime.Visibility = Visibility.Visible;
                        grdReChargeTimeTitle.Visibility = Visibility.Visible;
                        Grid grdReChargeTimeList = _contentFixedPage.FindName("grdReChargeTimeList") as Grid;
                        ListBox lbxReChargeTime = _contentFixedPage.FindName("lbxReChargeTime") as ListBox;
                        if (shiftData.memTimeRecordList == null || shiftData.memTimeRecordList.Count == 0)
                        {
                            grdReChargeTimeList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (lbxReChargeTime != null)
                            {
                                lbxReChargeTime.ItemsSource = shiftData.memTimeRecordList;
                            }
                        }
                    }
                }
                else
                {
                    grdReChargeTime.Visibility = Visibility.Collapsed;
                    grdReChargeTimeTitle.Visibility = Visibility.Collapsed;
                }

                //开台时间段
                Grid grdKcTime = _contentFixedPage.FindName("grdKcTime") as Grid;
                // Section bound to memTimeInfoRecordList, shown only for the "1" flag read from
                // i_jiaoban_show_shift_KC_time.
                Grid grdKcTimeTitle = _contentFixedPage.FindName("grdKcTimeTitle") as Grid;
                if (jiaoban_show_shift_KC_time == "1")
                {
                    if (grdKcTime != null && grdKcTimeTitle != null)
                    {
                        grdKcTime.Visibility = Visibility.Visible;
                        grdKcTimeTitle.Visibility = Visibility.Visible;
                        Grid grdKcTimeList = _contentFixedPage.FindName("grdKcTimeList") as Grid;
                        ListBox lbxKcTime = _contentFixedPage.FindName("lbxKcTime") as ListBox;
                        if (shiftData.memTimeInfoRecordList == null || shiftData.memTimeInfoRecordList.Count == 0)
                        {
                            grdKcTimeList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (lbxKcTime != null)
                            {
                                lbxKcTime.ItemsSource = shiftData.memTimeInfoRecordList;
                            }
                        }
                    }
                }
                else
                {
                    grdKcTime.Visibility = Visibility.Collapsed;
                    grdKcTimeTitle.Visibility = Visibility.Collapsed;
                }

                // The deposit section collapses when there are no deposit payment methods;
                // otherwise the list is bound.
                Grid grdDeposit = _contentFixedPage.FindName("grdDeposit") as Grid;
                ListBox lbxDeposit = _contentFixedPage.FindName("lbxDeposit") as ListBox;
                if (shiftData.depositPaymentMethod == null || shiftData.depositPaymentMethod.Count == 0)
                {
                    grdDeposit.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (lbxDeposit != null) lbxDeposit.ItemsSource = shiftData.depositPaymentMethod;
                }

                // Member card payments follow the same collapse-or-bind rule.
                Grid grdMemCardPay = _contentFixedPage.FindName("grdMemCardPay") as Grid;
                ListBox lbxMemCardPay = _contentFixedPage.FindName("lbxMemCardPay") as ListBox;
                if (shiftData.memCardPayList == null || shiftData.memCardPayList.Count == 0)
                {
                    grdMemCardPay.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (lbxMemCardPay != null) lbxMemCardPay.ItemsSource = shiftData.memCardPayList;
                }

                // Deposit and ticket totals are written even when the deposit list section is
                // collapsed.
                TextBlock tb_deposit = _contentFixedPage.FindName("tbxDepositMoney") as TextBlock;
                if (tb_deposit != null)
                {
                    tb_deposit.Text = shiftData.f_deposit_money.ToString("n2");
                }
                TextBlock tb_ticket = _contentFixedPage.FindName("tbxTicketMoney") as TextBlock;
                if (tb_ticket != null)
                {
                    tb_ticket.Text = shiftData.f_ticket_monry.ToString("n2");
                }

                //交班手牌统计
                Grid grdHand = _contentFixedPage.FindName("grdHand") as Grid;
                // Hand statistics are shown only for "1". The open-hand and other-check totals are
                // formatted with two decimals and the hand list is bound to lbxHandInfo.
                Grid grdHandTitle = _contentFixedPage.FindName("grdHandTitle") as Grid;
                if (jiaoban_show_shift_handStatistical == "1")
                {
                    grdHand.Visibility = Visibility.Visible;
                    grdHandTitle.Visibility = Visibility.Visible;
                    TextBlock tb_openHand = _contentFixedPage.FindName("tbxOpenHandTotal") as TextBlock;
                    if (tb_openHand != null)
                    {
                        tb_openHand.Text = shiftData.openHandTotal.ToString("n2");
                    }
                    ListBox lbxHandInfo = _contentFixedPage.FindName("lbxHandInfo") as ListBox;
                    if (lbxHandInfo != null)
                    {
                        lbxHandInfo.ItemsSource = shiftData.shiftHandInfoList;
                    }
                    TextBlock tb_otherCheck = _contentFixedPage.FindName("tbxOtherCheckTotal") as TextBlock;
                    if (tb_otherCheck != null)
                    {
                        tb_otherCheck.Text = shiftData.otherCheckTotal.ToString("n2");
                    }
                    TextBlock tb_otherNoCheck = _contentFixedPage.FindName("tbxOtherNoCheckTotal") as TextBlock;
                    if (tb_otherNoCheck != null)
                    {
                        tb_otherNoCheck.Text = shiftData.otherNoCheckTotal.ToString("n2");
                    }
                }

                TextBlock tb_cash = _contentFixedPage.FindName("tbxCashMoney") as TextBlock;
                if (tb_cash != null) tb_cash.Text = shiftData.f_cash_money.ToString("n2");

                // Wrapping the page in PageContent adds it as the next page of the document passed
                // by reference.
                PageContent pageContent = new PageContent();
                pageContent.Child = _contentFixedPage;
                mpFxdDocument.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// Builds the timed-recharge slip from ShiftMemTimeInfoModel. The lists are bound, and the
        /// amount and money totals are summed from memTimeShiftList.
        /// </summary>
        private void PrintmemTimeMoneySummer(ref FixedDocument mpFxdDocument, EPrintType type, ShiftMemTimeInfoModel shiftMemTimeInfo)
        {
            Uri resourcLocater = new Uri("/Resources/ShiftMemTimeMoneySummer_50mm.xaml", UriKind.Relative);
            mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 10000);
            if (type == EPrintType.Report_58)
            {
                resourcLocater = new Uri("/Resources/ShiftMemTimeMoneySummer_58mm.xaml", UriKind.Relative);
                mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 10000);

            }
            FixedPage _contentFixedPage = App.LoadComponent(resourcLocater) as FixedPage;
            if (_contentFixedPage != null)
            {
                if (string.IsNullOrEmpty(PrintName))
                {
                    string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    PrintName = printName;
                }
                _contentFixedPage.Margin = PrintHelper.GetPrintThickNess(PrintName);
                TextBlock tb_user = _contentFixedPage.FindName("tbxUserName") as TextBlock;
                // Header shows the logged-in user, the start of PublicVariables.CurrentShiftModel
                // and the present time rather than the selected shift's values.
                if (tb_user != null) tb_user.Text = PublicVariables.CurrentUser.v_name;
                TextBlock tb_starttime = _contentFixedPage.FindName("tbxStartTime") as TextBlock;
                if (tb_starttime != null) tb_starttime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tb_endtime = _contentFixedPage.FindName("tbxEndTime") as TextBlock;
                if (tb_endtime != null) tb_endtime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");



                ListBox lbx_moniey = _contentFixedPage.FindName("lbxMoney") as ListBox;
                if (lbx_moniey != null) lbx_moniey.ItemsSource = shiftMemTimeInfo.memTimeShiftList;

                TextBlock tb_leijitotol = _contentFixedPage.FindName("tbxLeiJiCount") as TextBlock;
                // The amount total uses default formatting and the money total uses "n2".
                if (tb_leijitotol != null) tb_leijitotol.Text = shiftMemTimeInfo.memTimeShiftList.Sum(x => x.amount).ToString();
                TextBlock tb_leijit_count = _contentFixedPage.FindName("tbxLeiJiMoney") as TextBlock;
                if (tb_leijit_count != null) tb_leijit_count.Text = shiftMemTimeInfo.memTimeShiftList.Sum(x => x.money).ToString("n2");

                ListBox lbx_ways = _contentFixedPage.FindName("lbxWayS") as ListBox;
                if (lbx_ways != null) lbx_ways.ItemsSource = shiftMemTimeInfo.memTimeWayShiftList;
            }
            // The page is added even when the template did not load.
            PageContent pageContent = new PageContent();
            pageContent.Child = _contentFixedPage;
            mpFxdDocument.Pages.Add(pageContent);
        }

        /// <summary>
        /// Builds the ladder slip from the LadderPlayerModel list, summing totalTime and
        /// totalMoney.
        /// </summary>
        private void PrintLadderPlayerSummer(ref FixedDocument mpFxdDocument, EPrintType type, List<LadderPlayerModel> shiftStatisticses)
        {
            Uri resourcLocater = new Uri("/Resources/ShiftReturnLPSummer_50mm.xaml", UriKind.Relative);
            // This slip uses a page height of 1200 instead of 10000.
            mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 1200);
            if (type == EPrintType.Report_58)
            {
                resourcLocater = new Uri("/Resources/ShiftReturnLPSummer_58mm.xaml", UriKind.Relative);
                mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 1200);

            }
            FixedPage _contentFixedPage = App.LoadComponent(resourcLocater) as FixedPage;
            if (_contentFixedPage != null)
            {
                if (string.IsNullOrEmpty(PrintName))
                {
                    string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    PrintName = printName;
                }
                _contentFixedPage.Margin = PrintHelper.GetPrintThickNess(PrintName);
                TextBlock tb_title = _contentFixedPage.FindName("tbxTile") as TextBlock;
                if (tb_title != null) tb_title.Text += "〔补打〕";
                TextBlock tb_user = _contentFixedPage.FindName("tbxUserName") as TextBlock;
                if (tb_user != null) tb_user.Text = PublicVariables.CurrentUser.v_name;
                TextBlock tb_starttime = _contentFixedPage.FindName("tbxStartTime") as TextBlock;
                if (tb_starttime != null) tb_starttime.Text = _currentShiftModelTemp.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tb_endtime = _contentFixedPage.FindName("tbxEndTime") as TextBlock;
                if (tb_endtime != null) tb_endtime.Text = _currentShiftModelTemp.t_end_time.ToString("yyyy-MM-dd HH:mm:ss");
                // Collected money is shown only when the selected shift's f_shishou_money has a
                // value, using default number formatting.
                TextBlock tbx_shishou = _contentFixedPage.FindName("lbx_shishou") as TextBlock;
                if (tbx_shishou != null && _currentShiftModelTemp.f_shishou_money != null)
                    tbx_shishou.Text = _currentShiftModelTemp.f_shishou_money.Value.ToString();

                ListBox lbx = _contentFixedPage.FindName("lbx_ladder_bills") as ListBox;
                if (lbx != null) lbx.ItemsSource = shiftStatisticses;

                TextBlock tb_leijitotol = _contentFixedPage.FindName("lbx_sum_time") as TextBlock;
                // Total time is printed unformatted and total money with two decimals.
                if (tb_leijitotol != null) tb_leijitotol.Text = shiftStatisticses.Sum(x => x.totalTime).ToString();
                TextBlock tb_leijit_count = _contentFixedPage.FindName("tbxLeiJiMoney") as TextBlock;
                if (tb_leijit_count != null) tb_leijit_count.Text = shiftStatisticses.Sum(x => x.totalMoney).ToString("n2");
            }
            PageContent pageContent = new PageContent();
            pageContent.Child = _contentFixedPage;
            mpFxdDocument.Pages.Add(pageContent);
        }

        /// <summary>
        /// Builds the waived-payment slip, listing the models and summing itemNum and mdMoney.
        /// </summary>
        private void PrintDiscountSummer(ref FixedDocument mpFxdDocument, EPrintType type, List<WaivePaymentModel> shiftStatisticses)
        {
            Uri resourcLocater = new Uri("/Resources/ShiftReturnDiscountSummer_50mm.xaml", UriKind.Relative);
            mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 10000);
            if (type == EPrintType.Report_58)
            {
                resourcLocater = new Uri("/Resources/ShiftReturnDiscountSummer_58mm.xaml", UriKind.Relative);
                mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 10000);

            }
            FixedPage _contentFixedPage = App.LoadComponent(resourcLocater) as FixedPage;
            if (_contentFixedPage != null)
            {
                if (string.IsNullOrEmpty(PrintName))
                {
                    string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    PrintName = printName;
                }
                _contentFixedPage.Margin = PrintHelper.GetPrintThickNess(PrintName);
                TextBlock tb_title = _contentFixedPage.FindName("tbxTile") as TextBlock;
                if (tb_title != null) tb_title.Text += "〔补打〕";
                TextBlock tb_user = _contentFixedPage.FindName("tbxUserName") as TextBlock;
                if (tb_user != null) tb_user.Text = PublicVariables.CurrentUser.v_name;
                TextBlock tb_starttime = _contentFixedPage.FindName("tbxStartTime") as TextBlock;
                if (tb_starttime != null) tb_starttime.Text = _currentShiftModelTemp.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tb_endtime = _contentFixedPage.FindName("tbxEndTime") as TextBlock;
                if (tb_endtime != null) tb_endtime.Text = _currentShiftModelTemp.t_end_time.ToString("yyyy-MM-dd HH:mm:ss");
                ListBox lbx = _contentFixedPage.FindName("lbx_zs") as ListBox;
                if (lbx != null) lbx.ItemsSource = shiftStatisticses;

                TextBlock tb_leijitotol = _contentFixedPage.FindName("lbx_sum_time") as TextBlock;
                // The item count goes into the lbx_sum_time field of this template.
                if (tb_leijitotol != null) tb_leijitotol.Text = shiftStatisticses.Sum(x => x.itemNum).ToString();
                TextBlock tb_leijit_count = _contentFixedPage.FindName("tbxLeiJiMoney") as TextBlock;
                if (tb_leijit_count != null) tb_leijit_count.Text = shiftStatisticses.Sum(x => x.mdMoney).ToString("n2");


            }
            PageContent pageContent = new PageContent();
            pageContent.Child = _contentFixedPage;
            mpFxdDocument.Pages.Add(pageContent);
        }

        /// <summary>
        /// Builds the room-money slip with two lists, the regular room rows and the GD rows, each
        /// with its count and money totals.
        /// </summary>
        private void PrintRoomMoneySummer(ref FixedDocument mpFxdDocument, EPrintType type, ShiftReturnRoomMoneyInfoModel shiftStatisticses)
        {
            Uri resourcLocater = new Uri("/Resources/ShiftReturnRoomMoneySummer_50mm.xaml", UriKind.Relative);
            mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 10000);
            if (type == EPrintType.Report_58)
            {
                resourcLocater = new Uri("/Resources/ShiftReturnRoomMoneySummer_58mm.xaml", UriKind.Relative);
                mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 10000);
            }
            FixedPage _contentFixedPage = App.LoadComponent(resourcLocater) as FixedPage;
            if (_contentFixedPage != null)
            {
                if (string.IsNullOrEmpty(PrintName))
                {
                    string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    PrintName = printName;
                }
                _contentFixedPage.Margin = PrintHelper.GetPrintThickNess(PrintName);
                TextBlock tb_title = _contentFixedPage.FindName("tbxTile") as TextBlock;
                if (tb_title != null) tb_title.Text += "〔补打〕";
                TextBlock tb_user = _contentFixedPage.FindName("tbxUserName") as TextBlock;
                if (tb_user != null) tb_user.Text = PublicVariables.CurrentUser.v_name;
                TextBlock tb_starttime = _contentFixedPage.FindName("tbxStartTime") as TextBlock;
                if (tb_starttime != null) tb_starttime.Text = _currentShiftModelTemp.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tb_endtime = _contentFixedPage.FindName("tbxEndTime") as TextBlock;
                if (tb_endtime != null) tb_endtime.Text = _currentShiftModelTemp.t_end_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tbx_shishou = _contentFixedPage.FindName("lbx_shishou") as TextBlock;
                if (tbx_shishou != null && _currentShiftModelTemp.f_shishou_money != null)
                    tbx_shishou.Text = _currentShiftModelTemp.f_shishou_money.Value.ToString();

                ListBox lbx = _contentFixedPage.FindName("lbx_bills") as ListBox;
                if (lbx != null) lbx.ItemsSource = shiftStatisticses.shiftRoomMoneyInfoList;

                TextBlock tb_times_zs = _contentFixedPage.FindName("lbx_sum_time") as TextBlock;
                if (tb_times_zs != null)
                {
                    string strhour = "";
                    // roomTotalTime is summed as seconds. Under an hour it shows seconds or whole
                    // minutes, for example 45 → "45秒" and 150 → "2分"; otherwise hours and leftover
                    // minutes, for example 3725 → "1时2分", dropping leftover seconds.
                    int totalSecond = shiftStatisticses.shiftRoomMoneyInfoList.Sum(x => x.roomTotalTime);
                    if (totalSecond < 3600)
                    {
                        if (totalSecond < 60)
                        {
                            strhour = totalSecond.ToString() + "秒";
                        }
                        else
                        {
                            strhour = (totalSecond / 60).ToString() + "分";
                        }
                    }
                    else
                    {
                        int hour = totalSecond / 3600;
                        int miniter = totalSecond % 3600 / 60;
                        strhour = hour.ToString() + "时" + miniter.ToString() + "分";
                    }
                    tb_times_zs.Text = strhour;
                }
                TextBlock tb_leijit_count = _contentFixedPage.FindName("lbx_sum_counts") as TextBlock;
                // Count totals use "n2", and the money totals add the 元 suffix after the
                // two-decimal value.
                if (tb_leijit_count != null) tb_leijit_count.Text = shiftStatisticses.shiftRoomMoneyInfoList.Sum(x => x.totalNum).ToString("n2");
                TextBlock tb_leiji = _contentFixedPage.FindName("tbxLeiJiMoney") as TextBlock;
                if (tb_leiji != null)
                {
                    tb_leiji.Text = shiftStatisticses.shiftRoomMoneyInfoList.Sum(x => x.totalMoney).ToString("n2") + "元";
                }




                // The GD rows are bound and totalled in the same way as the regular room rows.
                ListBox lbxGD = _contentFixedPage.FindName("lbx_gd_bills") as ListBox;
                if (lbxGD != null) lbxGD.ItemsSource = shiftStatisticses.shiftRoomGDMoneyInfoList;

                TextBlock tbx_gdsum_num = _contentFixedPage.FindName("lbx_gdsum_num") as TextBlock;
                if (tbx_gdsum_num != null) tbx_gdsum_num.Text = shiftStatisticses.shiftRoomGDMoneyInfoList.Sum(x => x.totalNum).ToString("n2");
                TextBlock tbx_gdleiji = _contentFixedPage.FindName("tbxGDLeiJiMoney") as TextBlock;
                if (tbx_gdleiji != null)
                {
                    tbx_gdleiji.Text = shiftStatisticses.shiftRoomGDMoneyInfoList.Sum(x => x.totalMoney).ToString("n2") + "元";
                }

            }
            PageContent pageContent = new PageContent();
            pageContent.Child = _contentFixedPage;
            mpFxdDocument.Pages.Add(pageContent);
        }

        /// <summary>
        /// Builds the return-goods slip from the ShiftReturnGoodModel list and prints summed
        /// Quantity and Money with two decimals.
        /// </summary>
        private void PrintReturnGoodSummer(ref FixedDocument mpFxdDocument, EPrintType type, List<ShiftReturnGoodModel> shiftReturnGoodModels)
        {
            Uri resourcLocater = new Uri("/Resources/ShiftReturnGoodSummer_50mm.xaml", UriKind.Relative);
            mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 1200);
            if (type == EPrintType.Report_58)
            {
                resourcLocater = new Uri("/Resources/ShiftReturnGoodSummer_58mm.xaml", UriKind.Relative);
                mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 1200);

            }
            FixedPage _contentFixedPage = App.LoadComponent(resourcLocater) as FixedPage;
            if (_contentFixedPage != null)
            {
                if (string.IsNullOrEmpty(PrintName))
                {
                    string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    PrintName = printName;
                }
                _contentFixedPage.Margin = PrintHelper.GetPrintThickNess(PrintName);
                TextBlock tb_title = _contentFixedPage.FindName("tbxTile") as TextBlock;
                if (tb_title != null) tb_title.Text += "〔补打〕";
                TextBlock tb_user = _contentFixedPage.FindName("tbxUserName") as TextBlock;
                if (tb_user != null) tb_user.Text = PublicVariables.CurrentUser.v_name;
                TextBlock tb_starttime = _contentFixedPage.FindName("tbxStartTime") as TextBlock;
                if (tb_starttime != null) tb_starttime.Text = _currentShiftModelTemp.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tb_endtime = _contentFixedPage.FindName("tbxEndTime") as TextBlock;
                if (tb_endtime != null) tb_endtime.Text = _currentShiftModelTemp.t_end_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tbx_shishou = _contentFixedPage.FindName("lbx_shishou") as TextBlock;
                if (tbx_shishou != null && _currentShiftModelTemp.f_shishou_money != null)
                    tbx_shishou.Text = _currentShiftModelTemp.f_shishou_money.Value.ToString();


                TextBlock tba = _contentFixedPage.FindName("lbx_total_counts") as TextBlock;
                // As in the main summary, lbx_total_counts is blanked.
                if (tba != null) tba.Text = "";

                ListBox lbx = _contentFixedPage.FindName("lbx_goods") as ListBox;
                if (lbx != null) lbx.ItemsSource = shiftReturnGoodModels;

                TextBlock tb_allCount = _contentFixedPage.FindName("lbx_sum_counts") as TextBlock;
                if (tb_allCount != null) tb_allCount.Text = shiftReturnGoodModels.Sum(x => x.Quantity).ToString("n2");
                TextBlock tb_sumMoney = _contentFixedPage.FindName("lbx_total_money") as TextBlock;
                if (tb_sumMoney != null) tb_sumMoney.Text = shiftReturnGoodModels.Sum(x => x.Money).ToString("n2");
            }
            PageContent pageContent = new PageContent();
            pageContent.Child = _contentFixedPage;
            mpFxdDocument.Pages.Add(pageContent);
        }


        /// <summary>
        /// Builds the goods slip from ShiftGoodsData. The commodity and service sections collapse
        /// when their lists are empty, and the totals are read from the model.
        /// </summary>
        private void PrintGoodsSummer(ref FixedDocument mpFxdDocument, EPrintType type, ShiftGoodsData shiftStatisticses)
        {
            Uri resourcLocater = new Uri("/Resources/ShiftGoodsSummer_50mm.xaml", UriKind.Relative);
            mpFxdDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 1200);
            if (type == EPrintType.Report_58)
            {
                resourcLocater = new Uri("/Resources/ShiftGoodsSummer_58mm.xaml", UriKind.Relative);
                mpFxdDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 1200);

            }
            FixedPage _contentFixedPage = App.LoadComponent(resourcLocater) as FixedPage;
            if (_contentFixedPage != null)
            {
                if (string.IsNullOrEmpty(PrintName))
                {
                    string printName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    PrintName = printName;
                }
                _contentFixedPage.Margin = PrintHelper.GetPrintThickNess(PrintName);

                TextBlock tb_title = _contentFixedPage.FindName("tbxTile") as TextBlock;
                if (tb_title != null) tb_title.Text += "〔补打〕";
                TextBlock tb_user = _contentFixedPage.FindName("tbxUserName") as TextBlock;
                if (tb_user != null) tb_user.Text = PublicVariables.CurrentUser.v_name;
                TextBlock tb_starttime = _contentFixedPage.FindName("tbxStartTime") as TextBlock;
                if (tb_starttime != null) tb_starttime.Text = _currentShiftModelTemp.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock tb_endtime = _contentFixedPage.FindName("tbxEndTime") as TextBlock;
                if (tb_endtime != null) tb_endtime.Text = _currentShiftModelTemp.t_end_time.ToString("yyyy-MM-dd HH:mm:ss");

                Grid grdGoods = _contentFixedPage.FindName("stpGrid") as Grid;
                ListBox lbx = _contentFixedPage.FindName("lbx_goods") as ListBox;
                // The commodity grid collapses when its list is null or empty; the services grid
                // below follows the same rule.
                if (shiftStatisticses.CommodityGoodList == null || shiftStatisticses.CommodityGoodList.Count == 0)
                {
                    grdGoods.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (lbx != null) lbx.ItemsSource = shiftStatisticses.CommodityGoodList;
                }

                Grid grdServices = _contentFixedPage.FindName("lbx_services_grid") as Grid;
                ListBox lbx_Services = _contentFixedPage.FindName("lbx_services") as ListBox;
                if (shiftStatisticses.ServiceGoodList == null || shiftStatisticses.ServiceGoodList.Count == 0)
                {
                    grdServices.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (lbx_Services != null) lbx_Services.ItemsSource = shiftStatisticses.ServiceGoodList;
                }

                ListBox lbx_times = _contentFixedPage.FindName("lbx_times") as ListBox;
                // The deduction-times list is bound without any empty check.
                if (lbx_times != null) lbx_times.ItemsSource = shiftStatisticses.DeductionTimesGoodList;

                TextBlock tb_allCount = _contentFixedPage.FindName("lbx_sum_counts") as TextBlock;
                // Count and money totals, including the times-based ones, come precomputed from
                // ShiftGoodsData and are formatted with two decimals.
                if (tb_allCount != null) tb_allCount.Text = shiftStatisticses.totalNum.ToString("n2");
                TextBlock tb_sumMoney = _contentFixedPage.FindName("lbx_total_money") as TextBlock;
                if (tb_sumMoney != null) tb_sumMoney.Text = shiftStatisticses.totalMoney.ToString("n2");
                TextBlock tb_allTimes = _contentFixedPage.FindName("lbx_sum_times") as TextBlock;
                if (tb_allTimes != null) tb_allTimes.Text = shiftStatisticses.totalTimeNum.ToString("n2");
                TextBlock tb_sumTimesMoney = _contentFixedPage.FindName("lbx_total_money_times") as TextBlock;
                if (tb_sumTimesMoney != null) tb_sumTimesMoney.Text = shiftStatisticses.totalTimeMoney.ToString("n2");

            }
            PageContent pageContent = new PageContent();
            pageContent.Child = _contentFixedPage;
            mpFxdDocument.Pages.Add(pageContent);
        }
    }
}

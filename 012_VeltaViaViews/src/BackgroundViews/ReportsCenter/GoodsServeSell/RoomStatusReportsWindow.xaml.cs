/*
 * Builds a room-status report window that queries billed orders and their line items for a date
 * range, narrows them by combo-box and text filters, and turns them into one grid row per item. On
 * load, the date pickers get default values, and the staff, account and hand combo lists are
 * filled with a leading pk -1 entry that means "no filter". A first query then runs. Each query
 * clears the bound row collection and posts LoadData to the UI dispatcher, which joins bills to
 * their items and payments by bill number and refreshes the total labels. Search-string setters
 * rebuild the displayed combo lists from the unfiltered master lists, while export and print work
 * from the grid as it stands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Template;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

using System.Windows;
using System.Data;
using ElmeVia.Models.Model;
using Newtonsoft.Json;
using System.Windows.Threading;
using System.Windows.Documents;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GoodsServeSell
{
    public partial class RoomStatusReportsWindow :WindowBase
    {
        #region 属性声明    

        //combax 使用的属性
        private Visibility isBusyVisibility;
        /// <summary>
        /// Drives the loading mask: getRoomStatusData sets it to Visible before a query and to
        /// Collapsed afterwards, and the change notice lets the binding update.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return isBusyVisibility;
            }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Selected hand entry; a pk of 0 or less, such as the pk -1 entry at index 0, leaves the
        /// hand filter off in LoadData.
        /// </summary>
        private base_hand_info m_selectHandData = new base_hand_info();
        public base_hand_info SelectHandData
        {
            get
            {
                return m_selectHandData;
            }
            set
            {
                m_selectHandData = value;
                OnPropertyChanged("SelectHandData");
            }
        }
        /// <summary>
        /// Unfiltered hand list, starting with the pk -1 entry. SearchHandString always filters
        /// from this list, so the displayed list can be narrowed and then widened again.
        /// </summary>
        public List<base_hand_info> m_handInfoLists = new List<base_hand_info>();
        private List<base_hand_info> m_HandDataLists = new List<base_hand_info>();
        public List<base_hand_info> HandDataLists
        {
            get { return m_HandDataLists; }
            set
            {
                m_HandDataLists = value;
                OnPropertyChanged("HandDataLists");
            }
        }
        public string placeHolderHandString = "人工";
        private string searchHandString;
        public string PlaceHolderHandString
        {
            get { return placeHolderHandString; }
            set
            {
                placeHolderHandString = value;
                OnPropertyChanged("PlaceHolderHandString");
            }
        }
        public string SearchHandString
        {
            get { return searchHandString; }
            set
            {
                searchHandString = value;
                string valueText = "";
                // When the box shows its placeholder text, valueText stays empty, and since
                // Contains with an empty string is true, every entry in the master list is kept.
                if (SearchHandString != placeHolderHandString)
                {
                    valueText = searchHandString;
                }
                // Matches either the name or the number as a substring; for the text "12", an
                // entry numbered "A120" is kept.
                List<base_hand_info> currentList = m_handInfoLists.Where(e => e.v_name.Contains(valueText) || e.v_no.Contains(valueText)).ToList();
                if (HandDataLists != null)
                {
                    // A fresh copy is assigned instead of editing the current list, because after
                    // getHandInfo HandDataLists is the same instance as m_handInfoLists, and
                    // editing it would also shrink the master list.
                    HandDataLists = new List<base_hand_info>(currentList);
                }
                OnPropertyChanged("SearchHandString");
            }
        }

        /// <summary>
        /// Selected staff entry; LoadData uses its v_name only when pk is above 0.
        /// </summary>
        private emp_staff_info m_selectStaffData = new emp_staff_info();
        public emp_staff_info SelectStaffData
        {
            get
            {
                return m_selectStaffData;
            }
            set
            {
                m_selectStaffData = value;
                OnPropertyChanged("SelectStaffData");
            }
        }
        /// <summary>
        /// Unfiltered staff list shared by both the staff box and the YXY box; getStaffInfo fills
        /// it once for both.
        /// </summary>
        public List<emp_staff_info> m_staffInfoLists = new List<emp_staff_info>();
        private List<emp_staff_info> m_StaffDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> StaffDataLists
        {
            get { return m_StaffDataLists; }
            set
            {
                m_StaffDataLists = value;
                OnPropertyChanged("StaffDataLists");
            }
        }
        public string placeHolderString = "全部";
        private string searchString;
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }
        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
                string valueText = "";
                if (SearchString != placeHolderString)
                {
                    valueText = searchString;
                }
                // Same name-or-number substring match as the hand search, run against the shared
                // staff master list.
                List<emp_staff_info> currentList = m_staffInfoLists.Where(e => e.v_name.Contains(valueText) || e.v_no.Contains(valueText)).ToList();
                if (StaffDataLists != null)
                {
                    StaffDataLists = new List<emp_staff_info>(currentList);
                }
                OnPropertyChanged("SearchString");
            }
        }


        /// <summary>
        /// Selected YXY entry; when its pk is above 0, LoadData keeps only bills whose i_yx_pk
        /// equals that pk.
        /// </summary>
        private emp_staff_info m_selectYXYData = new emp_staff_info();
        public emp_staff_info SelectYXYData
        {
            get
            {
                return m_selectYXYData;
            }
            set
            {
                m_selectYXYData = value;
                OnPropertyChanged("SelectYXYData");
            }
        }
        private List<emp_staff_info> m_YXYStaffDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> YXYDataLists
        {
            get { return m_YXYStaffDataLists; }
            set
            {
                m_YXYStaffDataLists = value;
                OnPropertyChanged("YXYDataLists");
            }
        }
        public string placeHolderYXYString = "全部";
        private string searchYXYString;
        public string PlaceHolderYXYString
        {
            get { return placeHolderYXYString; }
            set
            {
                placeHolderYXYString = value;
                OnPropertyChanged("PlaceHolderYXYString");
            }
        }
        public string SearchYXYString
        {
            get { return searchYXYString; }
            set
            {
                searchYXYString = value;
                string valueText = "";
                if (SearchYXYString != placeHolderYXYString)
                {
                    valueText = searchYXYString;
                }
                // Filters the same staff master list as SearchString, because no separate YXY
                // master list is ever filled.
                List<emp_staff_info> currentList = m_staffInfoLists.Where(e => e.v_name.Contains(valueText) || e.v_no.Contains(valueText)).ToList();
                if (YXYDataLists != null)
                {
                    YXYDataLists = new List<emp_staff_info>(currentList);
                }
                OnPropertyChanged("SearchYXYString");
            }
        }

        /// <summary>
        /// Selected account entry; when its pk is above 0, LoadData keeps only bills whose
        /// i_checkout_pk equals that pk.
        /// </summary>
        private base_user_account m_selectUserAccountData = new base_user_account();
        public base_user_account SelectUserAccountData
        {
            get
            {
                return m_selectUserAccountData;
            }
            set
            {
                m_selectUserAccountData = value;
                OnPropertyChanged("SelectUserAccountData");
            }
        }
        public List<base_user_account> m_userAccountLists = new List<base_user_account>();
        private List<base_user_account> m_UserAccountDataLists = new List<base_user_account>();
        public List<base_user_account> UserAccountDataLists
        {
            get { return m_UserAccountDataLists; }
            set
            {
                m_UserAccountDataLists = value;
                OnPropertyChanged("UserAccountDataLists");
            }
        }
        public string placeHolderUserString = "全部";
        private string searchUserString;
        public string PlaceHolderUserString
        {
            get { return placeHolderUserString; }
            set
            {
                placeHolderUserString = value;
                OnPropertyChanged("PlaceHolderUserString");
            }
        }
        public string SearchUserString
        {
            get { return searchUserString; }
            set
            {
                searchUserString = value;
                string valueText = "";
                if (SearchUserString != placeHolderUserString)
                {
                    valueText = searchUserString;
                }
                // Narrows the account list by name or number substring, the same way the other
                // search setters do.
                List<base_user_account> currentList = m_userAccountLists.Where(e => e.v_name.Contains(valueText) || e.v_no.Contains(valueText)).ToList();
                if (UserAccountDataLists != null)
                {
                    UserAccountDataLists = new List<base_user_account>(currentList);
                }
                OnPropertyChanged("SearchUserString");
            }
        }

        //table 绑定的属性
        private ObservableCollection<DataGridSetting> m_dataLists = new ObservableCollection<DataGridSetting>();
        /// <summary>
        /// Rows bound to dataGrid. LoadData only appends to this collection, so it has to be
        /// cleared before each query, which getRoomStatusData does.
        /// </summary>
        public ObservableCollection<DataGridSetting> RoomStatusDataLists
        {
            get { return m_dataLists; }
            set
            {
                m_dataLists = value;
                OnPropertyChanged("RoomStatusDataLists");
            }
        }
        #endregion
        public RoomStatusReportsWindow()
        {
            InitializeComponent();
            // Binding to itself lets the XAML resolve every property of this window, including the
            // combo lists and the row collection.
            this.DataContext = this;
        }

        #region 内部默认时间获取
        private void windowLoadingSetValue(object sender, RoutedEventArgs e)
        {
            // The start is today at 00:00:00, built by formatting the current time without its
            // clock part and parsing the text back; the end is the current moment.
            dtpStartDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));
            dtpEndDate.SelectedDateTime = DateTime.Now;

            // Both bounds then pass through MarketingTime.GetMarketingTime, with true for the
            // start and false for the end, and the adjusted values are what every later query
            // reads.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // The combo lists are filled before the first query, so each selection sits on its pk
            // -1 entry and LoadData applies no combo filter.
            getStaffInfo();
            getUserAccountInfo();
            getHandInfo();
            getRoomStatusData();
        }
        #endregion


        #region 员工下拉框数据初始化
        /// <summary>
        /// 员工下拉框数据初始化
        /// </summary>
        private void getStaffInfo()
        {
            // Clearing first keeps repeated calls from adding the pk -1 entry and the employees a
            // second time.
            m_staffInfoLists.Clear();
            emp_staff_info model = new emp_staff_info();
            model.pk = -1;
            model.v_no = "0";
            model.v_name = "全部";
            m_staffInfoLists.Add(model);
            m_staffInfoLists.AddRange(EmployeeManager.Instance.GetEmployeeInfoModelLists(0));
            // The YXY box and the staff box are both given this same list instance; index 0
            // selects the pk -1 entry in each.
            YXYDataLists = m_staffInfoLists;
            ComboBoxsXSY.SelectedIndex = 0;
            StaffDataLists = m_staffInfoLists;
            ComboBoxStaff.SelectedIndex = 0;
        }
        #endregion

        #region 授权人数据初始化
        /// <summary>
        /// 授权人数据初始化
        /// </summary>
        private void getUserAccountInfo()
        {
            // Same pattern as the staff list: clear, add the pk -1 entry, append the accounts, and
            // select index 0.
            m_userAccountLists.Clear();
            base_user_account model = new base_user_account();
            model.pk = -1;
            model.v_no = "0";
            model.v_name = "全部";
            m_userAccountLists.Add(model);
            m_userAccountLists.AddRange(LoginManager.Instance.GetAccountModelList());
            UserAccountDataLists = m_userAccountLists;
            cmbCashier.SelectedIndex = 0;
        }
        #endregion

        #region 手牌下拉框数据初始化
        /// <summary>
        /// 手牌下拉框数据初始化
        /// </summary>
        private void getHandInfo()
        {
            // Same pattern again, using the list returned by GetHandDisableModelList.
            m_handInfoLists.Clear();
            base_hand_info model = new base_hand_info();
            model.pk = -1;
            model.v_no = "0";
            model.v_name = "全部";

            m_handInfoLists.Add(model);
            m_handInfoLists.AddRange(HandManager.Instance.GetHandDisableModelList());
            HandDataLists = m_handInfoLists;
            ComboBoxsHand.SelectedIndex = 0;
        }
        #endregion

        #region 导出数据
        /// <summary>
        /// 导出数据
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //导出数据其实可以直接DataGrid导出，不需要重复查询
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
            // The export is logged under the current user's name after the save dialog returns.
            SystemLogger.InsertLoggerToSystem("导出数据", PublicVariables.CurrentUser.v_name + "导出菜品经营报表", 0);
        }
        #endregion

        #region 查询数据
        /// <summary>
        /// 查询数据
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the full query with the current picker, text and combo values.
            getRoomStatusData();
        }

        /// <summary>
        /// 数据加载
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Both texts are trimmed and, when non-empty, later compared exactly (not as
                // substrings) with the item's goods name and room number.
                string NameText = textItemsName.Text.Trim();
                string RoomNo = textRoomNo.Text.Trim();

                //日期查询条件
                var queryTime1 = dtpStartDate.SelectedDateTime;
                var queryTime2 = dtpEndDate.SelectedDateTime;

                // Bills in range are kept only when i_status is 2, i_room_pk is above 0 and
                // i_hand_pk is 0. Payments for the same range are fetched unfiltered and matched
                // to bills later by bill number.
                List<bill_order_data> timeBills = BillsManager.Instance.GetTimeBillOrderDataModelList(queryTime1, queryTime2).Where(i => i.i_status == 2 && i.i_room_pk > 0 && i.i_hand_pk == 0).ToList();
                List<bill_payment> paymentBills = BillsManager.Instance.GetTimeBillPaymentModelList(queryTime1, queryTime2).ToList();

                if (SelectHandData != null && SelectHandData.pk > 0)
                {
                    // Splits v_hand_pk on non-digit characters and compares each whole pk with
                    // the selected one, so selecting pk 1 does not match "11" or "21".
                    timeBills = timeBills.Where(e => e.v_hand_pk != null && Regex.Split(e.v_hand_pk, @"\D+").Contains(SelectHandData.pk.ToString())).ToList();
                }
                // Combo filters work at bill level, so a bill dropped here also drops all of its
                // items from the report.
                if(SelectYXYData != null && SelectYXYData.pk > 0)
                {
                    timeBills = timeBills.Where(e => e.i_yx_pk == SelectYXYData.pk).ToList();
                }

                if (SelectUserAccountData != null && SelectUserAccountData.pk > 0)
                {
                    timeBills = timeBills.Where(e => e.i_checkout_pk == SelectUserAccountData.pk).ToList();
                }
                // Items for the range are fetched separately and filtered at item level; a bill
                // whose items are all filtered out produces no rows at all.
                List<bill_order_item> timeBillItems = BillsManager.Instance.GetTimeBillOrderItemModelList(queryTime1, queryTime2, 0);
                if (!string.IsNullOrEmpty(NameText))
                {
                    timeBillItems = timeBillItems.Where(e => e.v_goods_name == NameText).ToList();
                }
                if(!string.IsNullOrEmpty(RoomNo))
                {
                    timeBillItems = timeBillItems.Where(e => e.v_room_no == RoomNo).ToList();
                }
                if (SelectStaffData != null && SelectStaffData.pk > 0)
                {
                    // Staff matching is a substring test on the commission staff name, so a
                    // selected name found inside a longer combined name string also matches.
                    timeBillItems = timeBillItems.Where(e => e.v_commission_staff_name != null && e.v_commission_staff_name.Contains(SelectStaffData.v_name.ToString())).ToList();
                }
                List<bill_order_item> itemList=null;
                DataGridSetting data = null;
                foreach (var item in timeBills)
                {
                    // Payments and items are matched to the bill by comparing their v_bill_no with
                    // the bill's v_no; each bill scans both full lists.
                    List<bill_payment> payments = paymentBills.Where(e => e.v_bill_no == item.v_no).ToList();
                    itemList = timeBillItems.Where(e => e.v_bill_no == item.v_no).ToList();

                    // Bills with no remaining items are skipped, so their payments never reach the
                    // grid.
                    if (itemList == null || itemList.Count==0)
                    {
                        continue;
                    }

                    foreach (var bill in itemList)
                    {
                        data = new DataGridSetting();
                        // Only the first item row of a bill carries BillData and the payment
                        // summary, so bill-level values are not repeated on the bill's other rows.
                        if (bill == itemList[0])
                        {
                            string payStyles = "";
                            foreach (var pay in payments)
                            {
                                // Payments are joined as name:income pairs; payments X of 100 and
                                // Y of 20 give "X:100;Y:20;", and TrimEnd then drops the final
                                // semicolon.
                                payStyles = payStyles + pay.v_cashierway_name + ":" + pay.f_realized_income_money.ToString() + ";";
                            }

                            payStyles = payStyles.TrimEnd(';');
                            data.BillData = item;
                            data.BillItems = bill;
                            // The list value is amount times price, and the discount is that value
                            // minus the item's stored total; amount 2 at price 30 gives 60, and a
                            // stored total of 50 gives a discount of 10. A null in any of the
                            // three fields makes .Value throw, which lands in the catch below, and
                            // the rows added so far stay in the grid.
                            data.TotalMoney = bill.f_amount.Value * bill.f_price.Value;
                            data.ZhekouMoney = data.TotalMoney - bill.f_total_money.Value;
                            data.PayMentStyle = payStyles;
                        }
                        else
                        {
                            data.BillItems = bill;
                            data.TotalMoney = bill.f_amount.Value * bill.f_price.Value;
                            data.ZhekouMoney = data.TotalMoney - bill.f_total_money.Value;
                        }
                        RoomStatusDataLists.Add(data);
                    }
                }


                // The totals are summed when there are rows. On an empty result the labels are
                // reset to zero.
                if (RoomStatusDataLists != null && RoomStatusDataLists.Count > 0)
                {
                    // Sum over nullable fields skips nulls. The amount total adds each item's
                    // stored total, not TotalMoney, so it already has discounts taken off.
                    labelsTotalQuantity.Content = RoomStatusDataLists.Sum(e => e.BillItems.f_amount);
                    labelsTotalAmount.Content = RoomStatusDataLists.Sum(e => e.BillItems.f_total_money);
                }
                else
                {
                    labelsTotalQuantity.Content = 0;
                    labelsTotalAmount.Content = 0;
                }

            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message, and swallows the error, so the caller sees no exception and the grid
                // keeps any partial rows.
                string Msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "菜品经营报表查询数据失败：" + Msg, ex);
            }
        }
        #endregion

        #region 报表数据查询
        /// <summary>
        /// 报表数据查询
        /// </summary>
        private void getRoomStatusData()
        {
            // Clearing here, before LoadData runs, is what makes each query replace the grid rows
            // instead of appending to them.
            RoomStatusDataLists.Clear();
            IsBusyVisibility = Visibility.Visible;
            // The task only posts work back to the UI dispatcher, so LoadData runs on the UI
            // thread, where it can read the filter controls and change the bound collection.
            // Background priority is below rendering, so the busy mask set just above can be drawn
            // before LoadData starts.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        try
                        {
                            LoadData();
                            IsBusyVisibility = Visibility.Collapsed;
                        }
                        catch (Exception ex)
                        {
                            IsBusyVisibility = Visibility.Collapsed;
                            string Msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            LogHelper.WriteErrorLog(this.GetType(), "房态报表加载数据失败：" + Msg, ex);
                        }
                        // The mask is collapsed again after the try/catch, so it ends hidden
                        // whether LoadData succeeds or fails.
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
            });
        }
        #endregion

        /// <summary>
        /// 打印报表
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = Title;
            // Printing stops with a message when the last query produced no rows.
            if (RoomStatusDataLists == null || RoomStatusDataLists.Count == 0)
            {
                MessageBoxHelper.Show("打印无数据", "提示");
                return;
            }
            string saleValue = "";
            // The header line shows both picker values with seconds, and the grid as currently
            // filled is printed under the window title.
            saleValue = "开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            saleValue = saleValue + "     " + "结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            PrintReportManager.PrintDataTableForA4(dataGrid, title, saleValue, "", false, true);
        }
    }
}

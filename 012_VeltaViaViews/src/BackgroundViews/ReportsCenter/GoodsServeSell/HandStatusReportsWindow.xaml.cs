/*
 * Lists the items of bills that have a technician attached, in a WPF window that is its own
 * DataContext. On load it fills the filter lists for technicians, technician types, waiters,
 * salesmen, cashiers and goods types, each headed by an added "all" entry, and then runs the
 * query. The query reads the filter values on the UI thread and then runs on a background task.
 * There it fetches main bills and barcode bills, filters them and turns their items into
 * DataGridSetting rows. It posts the new collection and the quantity and amount totals back to the
 * UI thread through the dispatcher. The search setters narrow each bound list from a master list
 * kept in the m_ fields, and the search, export and print handlers work on the same grid.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using QuaviNex.Log;
using ElmeVia.Modules;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using VeltaVia.Modules;
using ElmeVia.Models.Model;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GoodsServeSell
{
    /// <summary>
    /// 包厢明细报表
    /// </summary>
    public partial class HandStatusReportsWindow : WindowBase
    {
        /// <summary>
        /// Starts Visible; BingDataGrid sets it Visible before a query and Collapsed afterwards,
        /// whichever way the query ends.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }


        #region 技师

        /// <summary>
        /// The technician chosen in the filter. A pk above zero limits the report to that
        /// technician, while the added "all" entry carries pk -1 and applies no technician filter.
        /// </summary>
        private GarviTro.base_hand_info _selectHandData = new GarviTro.base_hand_info();
        public GarviTro.base_hand_info SelectHandData
        {
            get { return _selectHandData; }
            set { _selectHandData = value; OnPropertyChanged("SelectHandData"); }
        }

        /// <summary>
        /// Bound technician choices. After InitHandComboBox this is the same list instance as
        /// m_handInfoLists, until the first search replaces it with a filtered copy.
        /// </summary>
        private List<GarviTro.base_hand_info> _handDataLists = new List<GarviTro.base_hand_info>();
        public List<GarviTro.base_hand_info> HandDataLists
        {
            get { return _handDataLists; }
            set { _handDataLists = value; OnPropertyChanged("HandDataLists"); }
        }

        /// <summary>
        /// When the search text equals this placeholder, it is treated as an empty search, so every
        /// technician matches.
        /// </summary>
        public string placeHolderHandString = "输入技师编号或名字搜索";
        public string PlaceHolderHandString
        {
            get { return placeHolderHandString; }
            set { placeHolderHandString = value; OnPropertyChanged("PlaceHolderHandString"); }
        }

        private string searchHandString = "";
        public string SearchHandString
        {
            get { return searchHandString; }
            // Filters m_handInfoLists rather than the list currently shown, so each change
            // searches the full set again. An entry matches when its name or number contains the
            // text; for example "10" keeps numbers "010" and "102". An empty text or the
            // placeholder keeps every entry, since any string contains the empty string.
            set
            {
                searchHandString = value;
                var searchText = "";
                if (SearchHandString != placeHolderHandString)
                {
                    searchText = searchHandString;
                }
                List<GarviTro.base_hand_info> hp = m_handInfoLists.Where(e => e.v_name.Contains(searchText) || e.v_no.Contains(searchText)).ToList();
                if (HandDataLists != null)
                {
                    HandDataLists = new List<GarviTro.base_hand_info>(hp);
                }
                OnPropertyChanged("SearchHandString");
            }
        }
        #endregion

        #region 技师分类

        /// <summary>
        /// InitsHandType fills this list in place with Clear and Add, so no change notification is
        /// raised for it.
        /// </summary>
        private List<GarviTro.base_hand_type> _handsTypeLists = new List<GarviTro.base_hand_type>();
        public List<GarviTro.base_hand_type> HandsTypeLists
        {
            get { return _handsTypeLists; }
            set { _handsTypeLists = value; OnPropertyChanged("HandsTypeLists"); }
        }

        /// <summary>
        /// Read by the query only when no single technician is chosen. pk 0, the added entry, means
        /// no type filter.
        /// </summary>
        private GarviTro.base_hand_type _selectHandsType = new GarviTro.base_hand_type();
        public GarviTro.base_hand_type SelectHandsType
        {
            get { return _selectHandsType; }
            set { _selectHandsType = value; OnPropertyChanged("SelectHandsType"); }
        }
        #endregion

        #region 服务员

        /// <summary>
        /// Waiter filter. A pk above zero keeps only items whose stored commission staff text
        /// contains this employee's name.
        /// </summary>
        private GarviTro.emp_staff_info _selectStaffData = new GarviTro.emp_staff_info();
        public GarviTro.emp_staff_info SelectStaffData
        {
            get { return _selectStaffData; }
            set { _selectStaffData = value; OnPropertyChanged("SelectStaffData"); }
        }

        /// <summary>
        /// Starts as the same list instance as YXYDataLists and m_staffInfoLists, because
        /// InitServeStaffComboBox assigns one list to all three.
        /// </summary>
        private List<GarviTro.emp_staff_info> _staffDataLists = new List<GarviTro.emp_staff_info>();
        public List<GarviTro.emp_staff_info> StaffDataLists
        {
            get { return _staffDataLists; }
            set { _staffDataLists = value; OnPropertyChanged("StaffDataLists"); }
        }

        public string placeHolderString = "输入服务员编号或名字搜索";
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; OnPropertyChanged("PlaceHolderString"); }
        }

        private string searchString = "";
        public string SearchString
        {
            get { return searchString; }
            // Same search rule as the technician box, applied to the employee master list.
            set
            {
                searchString = value;
                var searchText = "";
                if (SearchString != placeHolderString)
                {
                    searchText = searchString;
                }
                List<GarviTro.emp_staff_info> he = m_staffInfoLists.Where(e => e.v_name.Contains(searchText) || e.v_no.Contains(searchText)).ToList();
                if (StaffDataLists != null)
                {
                    StaffDataLists = new List<GarviTro.emp_staff_info>(he);
                }
                OnPropertyChanged("SearchString");
            }
        }
        #endregion

        #region 营销员
        /// <summary>
        /// Salesman choice, offered from the same employee master list as the waiter choice.
        /// </summary>
        private GarviTro.emp_staff_info _selectYXYData = new GarviTro.emp_staff_info();
        public GarviTro.emp_staff_info SelectYXYData
        {
            get { return _selectYXYData; }
            set { _selectYXYData = value; OnPropertyChanged("SelectYXYData"); }
        }

        private List<GarviTro.emp_staff_info> _yxyDataLists = new List<GarviTro.emp_staff_info>();
        public List<GarviTro.emp_staff_info> YXYDataLists
        {
            get { return _yxyDataLists; }
            set { _yxyDataLists = value; OnPropertyChanged("YXYDataLists"); }
        }

        public string placeHolderYXYString = "输入营销员编号或名字搜索";
        public string PlaceHolderYXYString
        {
            get { return placeHolderYXYString; }
            set { placeHolderYXYString = value; OnPropertyChanged("PlaceHolderYXYString"); }
        }

        private string searchYXYString = "";
        public string SearchYXYString
        {
            get { return searchYXYString; }
            // Searches m_staffInfoLists, the same master list as the waiter search, so both boxes
            // offer the same employees.
            set
            {
                searchYXYString = value;
                var searchText = "";
                if (SearchYXYString != placeHolderYXYString)
                {
                    searchText = searchYXYString;
                }
                List<GarviTro.emp_staff_info> he = m_staffInfoLists.Where(e => e.v_name.Contains(searchText) || e.v_no.Contains(searchText)).ToList();
                if (YXYDataLists != null)
                {
                    YXYDataLists = new List<GarviTro.emp_staff_info>(he);
                }
                OnPropertyChanged("SearchYXYString");
            }
        }

        #endregion

        #region 收银员

        /// <summary>
        /// Cashier filter. A pk above zero keeps only main bills checked out by that account. The
        /// added entry's pk -1 keeps them all, and it is also the only value that adds barcode
        /// bills to the report.
        /// </summary>
        private GarviTro.base_user_account _selectUserAccountData = new GarviTro.base_user_account();
        public GarviTro.base_user_account SelectUserAccountData
        {
            get { return _selectUserAccountData; }
            set { _selectUserAccountData = value; OnPropertyChanged("SelectUserAccountData"); }
        }

        private List<GarviTro.base_user_account> _userAccountDataLists = new List<GarviTro.base_user_account>();
        public List<GarviTro.base_user_account> UserAccountDataLists
        {
            get { return _userAccountDataLists; }
            set { _userAccountDataLists = value; OnPropertyChanged("UserAccountDataLists"); }
        }

        public string placeHolderUserString = "输入收银员编号或名字搜索";
        public string PlaceHolderUserString
        {
            get { return placeHolderUserString; }
            set { placeHolderUserString = value; OnPropertyChanged("PlaceHolderUserString"); }
        }

        private string searchUserString = "";
        public string SearchUserString
        {
            get { return searchUserString; }
            // Same search rule over m_userAccountLists.
            set
            {
                searchUserString = value;
                var searchText = "";
                if (SearchUserString != placeHolderUserString)
                {
                    searchText = searchUserString;
                }
                List<GarviTro.base_user_account> hp = m_userAccountLists.Where(e => e.v_name.Contains(searchText) || e.v_no.Contains(searchText)).ToList();
                if (UserAccountDataLists != null)
                {
                    UserAccountDataLists = new List<GarviTro.base_user_account>(hp);
                }
                OnPropertyChanged("SearchUserString");
            }
        }
        #endregion


        #region 商品类型
        /// <summary>
        /// Goods type filter; pk 0 from the added entry means no filter. A type whose v_parent_no
        /// is "00" matches a whole class by i_type, while other types also match by their own key.
        /// </summary>
        private GarviTro.base_goods_type _selectGoodsTypeData = new GarviTro.base_goods_type();
        public GarviTro.base_goods_type SelectGoodsTypeData
        {
            get { return _selectGoodsTypeData; }
            set { _selectGoodsTypeData = value; OnPropertyChanged("SelectGoodsTypeData"); }
        }

        private List<GarviTro.base_goods_type> _goodsTypeDataLists = new List<GarviTro.base_goods_type>();
        public List<GarviTro.base_goods_type> GoodsTypeDataLists
        {
            get { return _goodsTypeDataLists; }
            set { _goodsTypeDataLists = value; OnPropertyChanged("GoodsTypeDataLists"); }
        }

        public string placeHolderGoodsType = "输入商品类型编号或名字搜索";
        public string PlaceHolderGoodsType
        {
            get { return placeHolderGoodsType; }
            set { placeHolderGoodsType = value; OnPropertyChanged("PlaceHolderGoodsType"); }
        }

        private string searchGoodsType = "";
        public string SearchGoodsType
        {
            get { return searchGoodsType; }
            // Compares with the PlaceHolderGoodsType property, which returns the same field that
            // the other setters compare directly.
            set
            {
                searchGoodsType = value;
                var searchText = "";
                if (SearchGoodsType != PlaceHolderGoodsType)
                {
                    searchText = searchGoodsType;
                }
                List<GarviTro.base_goods_type> gs = m_goodsTypeLists.Where(e => e.v_name.Contains(searchText) || e.v_no.Contains(searchText)).ToList();
                if (GoodsTypeDataLists != null)
                {
                    GoodsTypeDataLists = new List<GarviTro.base_goods_type>(gs);
                }
                OnPropertyChanged("SearchGoodsType");
            }
        }
        #endregion


        #region 报表数据

        /// <summary>
        /// Rows shown in the grid. BingDataGrid clears this collection in place, and the background
        /// query later replaces it with a whole new collection on the UI thread.
        /// </summary>
        private ObservableCollection<DataGridSetting> _roomStatusDataLists = new ObservableCollection<DataGridSetting>();
        public ObservableCollection<DataGridSetting> RoomStatusDataLists
        {
            get { return _roomStatusDataLists; }
            set
            {
                _roomStatusDataLists = value;
                OnPropertyChanged("RoomStatusDataLists");
            }
        }
        #endregion


        #region 字段
        /// <summary>
        /// Master lists loaded by the Init methods. The search setters always filter from these, so
        /// narrowing a box never loses entries for later searches.
        /// </summary>
        public List<emp_staff_info> m_staffInfoLists = new List<emp_staff_info>();
        public List<base_user_account> m_userAccountLists = new List<base_user_account>();
        public List<base_hand_info> m_handInfoLists = new List<base_hand_info>();

        public List<base_goods_type> m_goodsTypeLists = new List<base_goods_type>();
        #endregion

        /// <summary>
        /// Binds the window to itself so the XAML reaches the properties above, each of which
        /// raises OnPropertyChanged when set.
        /// </summary>
        public HandStatusReportsWindow()
        {
            InitializeComponent();
            DataContext = this;
        }

        private void Windows_Loaded(object sender, RoutedEventArgs e)
        {
            // Both pickers start at the current time and are then passed through GetMarketingTime,
            // with true for the start of the range and false for its end.
            dtpStartDate.SelectedDateTime = System.DateTime.Now;
            dtpEndDate.SelectedDateTime = System.DateTime.Now;

            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);


            // The filter lists are filled before the first query, so it runs with their first
            // entries, the "all" rows, selected.
            InitServeStaffComboBox();//服务员
            InitAccountManageComboBox();//操作人
            InitHandComboBox();//技师
            InitsHandType();//技师分类
            InitGoodsTypeComboBox();//商品类型
            BingDataGrid();//加载数据
        }

        #region 初始化操作

        /// <summary>
        /// 加载技师信息
        /// </summary>
        private void InitHandComboBox()
        {

            // Clearing first keeps a repeated call from duplicating entries. The placeholder with
            // pk -1 goes in first, so that SelectedIndex 0 picks it.
            m_handInfoLists.Clear();
            base_hand_info comboBoxDataNull = new base_hand_info();
            comboBoxDataNull.pk = -1;
            comboBoxDataNull.v_no = "全部";
            comboBoxDataNull.v_name = "全部";
            m_handInfoLists.Add(comboBoxDataNull);
            m_handInfoLists.AddRange(HandManager.Instance.GetHandDisableModelList());
            HandDataLists = m_handInfoLists;
            ComboBoxsHand.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载服务员信息
        /// </summary>
        private void InitServeStaffComboBox()
        {
            // Same pattern with pk -1. The one employee list backs both the waiter and salesman
            // boxes.
            m_staffInfoLists.Clear();
            emp_staff_info comboBoxDataNull = new emp_staff_info();
            comboBoxDataNull.pk = -1;
            comboBoxDataNull.v_no = "全部";
            comboBoxDataNull.v_name = "全部";
            m_staffInfoLists.Add(comboBoxDataNull);
            m_staffInfoLists.AddRange(EmployeeManager.Instance.GetEmployeeInfoModelLists(0));
            YXYDataLists = m_staffInfoLists;
            StaffDataLists = m_staffInfoLists;
            ComboBoxStaff.SelectedIndex = 0;
        }
        /// <summary>
        /// 加载收银员
        /// </summary>
        private void InitAccountManageComboBox()
        {
            // Same pattern for cashier accounts. Its pk -1 is the value WriteDataGrid checks to
            // include barcode bills.
            m_userAccountLists.Clear();
            base_user_account comboBoxDataNull = new base_user_account();
            comboBoxDataNull.pk = -1;
            comboBoxDataNull.v_no = "全部";
            comboBoxDataNull.v_name = "全部";
            m_userAccountLists.Add(comboBoxDataNull);
            m_userAccountLists.AddRange(LoginManager.Instance.GetAccountModelList());
            UserAccountDataLists = m_userAccountLists;
            cmbCashier.SelectedIndex = 0;
        }

        /// <summary>
        /// 技师分类
        /// </summary>
        private void InitsHandType()
        {
            // The placeholder uses pk 0 here, because the query tests the technician type with pk
            // != 0 rather than pk > 0.
            HandsTypeLists.Clear();
            base_hand_type comboBoxDataNull = new base_hand_type();
            comboBoxDataNull.pk = 0;
            comboBoxDataNull.v_no = "全部";
            comboBoxDataNull.v_name = "全部";
            HandsTypeLists.Add(comboBoxDataNull);

            List<base_hand_type> typeList = HandManager.Instance.GetHandTypeModelList();
            HandsTypeLists.AddRange(typeList);

            ComboBoxHandType.SelectedIndex = 0;

        }

        /// <summary>
        /// 加载商品类别信息
        /// </summary>
        private void InitGoodsTypeComboBox()
        {
            // The placeholder uses pk 0, which the query's pk > 0 check treats as no filter. It
            // also uses "00", the same value used below to spot top-level types.
            m_goodsTypeLists.Clear();
            base_goods_type comboBoxDataNull = new base_goods_type();
            comboBoxDataNull.pk = 0;
            comboBoxDataNull.v_no = "00";
            comboBoxDataNull.v_name = "【全部】";
            m_goodsTypeLists.Add(comboBoxDataNull);

            List<base_goods_type> listItemTypes = GoodsManagement.Instance.GetTypeModelList(0);
            // The first type whose parent is "00" is placed as the group heading. All other types
            // of that group follow it, with their names prefixed by dashes to look indented. If no
            // such type exists, no heading is added. The dashes change v_name on the loaded
            // objects themselves.
            base_goods_type hand = listItemTypes.Where(e => e.v_parent_no == "00").FirstOrDefault();
            if (hand != null) m_goodsTypeLists.Add(hand);
            listItemTypes.Remove(hand);
            foreach (base_goods_type item in listItemTypes)
            {
                item.v_name = "--------" + item.v_name;
                m_goodsTypeLists.Add(item);
            }

            // The second group, from GetTypeModelList(1), is handled the same way and appended
            // after the first group.
            listItemTypes = GoodsManagement.Instance.GetTypeModelList(1);
            base_goods_type other = listItemTypes.Where(e => e.v_parent_no == "00").FirstOrDefault();
            if (other != null) m_goodsTypeLists.Add(other);
            listItemTypes.Remove(other);
            foreach (base_goods_type item in listItemTypes)
            {
                item.v_name = "--------" + item.v_name;
                m_goodsTypeLists.Add(item);
            }

            // Assigns the master list itself, so the bound list and the master are one instance
            // until a search runs.
            GoodsTypeDataLists = m_goodsTypeLists;
            TzxSearchComboBoxExGoodsType.SelectedIndex = 0;
        }

        #endregion


        /// <summary>
        /// 加载报表数据
        /// </summary>
        private void BingDataGrid()
        {
            // Clears the shown rows and raises the busy flag before the query starts.
            RoomStatusDataLists.Clear();
            IsBusyVisibility = Visibility.Visible;
            try
            {
                // QueryDataGrid only starts a background task and returns at once, so the next
                // line collapses the indicator before the results arrive. The rows and totals are
                // set later by the dispatcher call in WriteDataGrid.
                QueryDataGrid();
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message when there is one, and the outer message
                // otherwise.
                string errorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "查询包厢明细报表数据异常：" + errorMessage, ex);
            }
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 读取查询条件，在后台线程中查询数据
        /// </summary>
        private void QueryDataGrid()
        {
            // All filter values are read here on the UI thread and passed on as locals, so the
            // background task does not read the controls. The catch covers only reading the
            // filters and starting the task. WriteDataGrid itself runs after this method has
            // returned.
            try
            {
                //条件
                string strItems = textItemsName.Text.Trim();  //项目名称
                string strRoomNo = textRoomNo.Text.Trim();  //房号查询
                DateTime startTime = dtpStartDate.SelectedDateTime;
                DateTime endTime = dtpEndDate.SelectedDateTime;
                base_hand_info handData = SelectHandData;
                emp_staff_info staffData = SelectStaffData;
                base_user_account userAccountData = SelectUserAccountData;
                base_goods_type goodsTypeData = SelectGoodsTypeData;
                // An index of 1 limits the report to main bills and 2 to barcode bills. Any other
                // index keeps both; see the switch in WriteDataGrid.
                int status = ComboBoxStatus.SelectedIndex;

                Task.Factory.StartNew(() => WriteDataGrid(strItems, strRoomNo, startTime, endTime, handData, staffData, userAccountData, goodsTypeData, status));
            }
            catch (Exception ex)
            {
                string errorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载报表数据异常：" + errorMessage, ex);
            }
        }

        /// <summary>
        /// Runs on a background thread. It applies the status, cashier, room and technician filters
        /// to bills, then the item name, goods type and waiter filters to items, and builds one row
        /// per remaining item, with main bill rows before barcode rows. Only the final dispatcher
        /// call touches the window. It also reads SelectHandsType directly instead of taking it as
        /// a parameter.
        /// </summary>
        private void WriteDataGrid(string strItems, string strRoomNo, DateTime startTime, DateTime endTime, base_hand_info handData, emp_staff_info staffData, base_user_account userAccountData, base_goods_type goodsTypeData, int status)
        {
            //房间信息
            List<base_room_Info> roomInfoList = RoomInfoManager.Instance.GetRoomInfoModelList();

            //全部技师账单（未过滤）
            List<bill_order_data> BillOrder = new List<bill_order_data>();
            //主账单
            List<bill_order_data> OrderLists = BillsManager.Instance.GetHandOrderDataModelList(startTime, endTime);
            // BillOrder keeps the unfiltered list. Every later filter builds a new list with
            // ToList, so BillOrder still holds bills without a technician for the -2 status lookup
            // below.
            BillOrder = OrderLists;
            //主账单只取有技师的账单
            if (OrderLists != null && OrderLists.Count > 0)
            {
                // An i_hand_pk above zero marks a bill with a technician; the same rule is applied
                // to barcode bills next.
                OrderLists = OrderLists.Where(e => e.i_hand_pk > 0).ToList();
            }
            //条码账单
            List<bill_order_data> NoOrderLists = BillsManager.Instance.GetNoOrderDataList(startTime, endTime);
            if (NoOrderLists != null && NoOrderLists.Count > 0)
            {
                NoOrderLists = NoOrderLists.Where(e => e.i_hand_pk > 0).ToList();
            }

            // Case 1 keeps only main bills with status 2 or -2 and drops every barcode bill. Case
            // 2 drops every main bill. Other indexes apply no status filter.
            switch (status)
            {
                //只查看项目账单
                case 1:
                    {
                        OrderLists = OrderLists.Where(e => e.i_status == 2 || e.i_status == -2).ToList();
                        NoOrderLists = new List<bill_order_data>();
                        break;
                    }
                //只查看条码账单
                case 2:
                    {
                        OrderLists = new List<bill_order_data>();
                        break;
                    }
            }

            //收银员
            if (userAccountData != null && userAccountData.pk > 0)
            {
                // The cashier filter applies to main bills only. Barcode bills are kept or dropped
                // as a whole later, by the pk -1 check.
                OrderLists = OrderLists.Where(e => e.i_checkout_pk == userAccountData.pk).ToList();
            }

            //查包厢
            if (!string.IsNullOrEmpty(strRoomNo))
            {
                // The room number must equal a room's v_no exactly, after trimming. If no room
                // matches, the method returns before the dispatcher call, so the grid stays as
                // BingDataGrid cleared it and the total labels are not updated.
                base_room_Info roomInfo = roomInfoList.Where(e => e.v_no == strRoomNo).FirstOrDefault();
                if (roomInfo != null)
                {
                    OrderLists = OrderLists.Where(e => e.i_room_pk == roomInfo.pk).ToList();
                    NoOrderLists = NoOrderLists.Where(e => e.i_room_pk == roomInfo.pk).ToList();
                }
                else
                {
                    // 返回为空
                    return;
                }
            }

            //technician
            if (handData != null && handData.pk > 0)
            {
                // A single technician takes precedence. The type filter below runs only when the
                // technician choice has no pk above zero.
                OrderLists = OrderLists.Where(e => e.i_hand_pk == handData.pk).ToList();
                NoOrderLists = NoOrderLists.Where(e => e.i_hand_pk == handData.pk).ToList();
            }
            else if (SelectHandsType != null && SelectHandsType.pk != 0)
            {
                // Collects the pks of the technicians of the chosen type; for example, a type with
                // technicians 5 and 9 keeps bills whose i_hand_pk is 5 or 9. If the type has none,
                // pkHandInfo stays empty and no technician filter is applied.
                List<int> pkHandInfo = new List<int>();
                var his = HandManager.Instance.GetHandInfoModelList(SelectHandsType.pk);
                if (his != null || his.Count > 0)
                {
                    foreach (var item in his)
                    {
                        pkHandInfo.Add(item.pk);
                    }
                }
                if (pkHandInfo.Count > 0)
                {
                    OrderLists = OrderLists.Where(e => pkHandInfo.Contains((int)e.i_hand_pk)).ToList();
                    NoOrderLists = NoOrderLists.Where(e => pkHandInfo.Contains((int)e.i_hand_pk)).ToList();
                }
            }

            //账单号（含关联账单号）
            List<string> orderNos = new List<string>();
            List<string> noOrderNos = new List<string>();
            // Builds the bill numbers used to fetch items, payments and commission records. Each
            // bill's own number is added, and its related number only if it is not already
            // present: bills A and B, both related to R, give [A, R, B].
            foreach (var order in OrderLists)
            {
                if (!string.IsNullOrEmpty(order.v_no))
                {
                    orderNos.Add(order.v_no);
                }
                if (!string.IsNullOrEmpty(order.v_relevance_no))
                {
                    string exist = orderNos.FirstOrDefault(e => e == order.v_relevance_no);
                    if (string.IsNullOrEmpty(exist))
                    {
                        orderNos.Add(order.v_relevance_no);
                    }
                }
            }
            foreach (var noOrder in NoOrderLists)
            {
                if (!string.IsNullOrEmpty(noOrder.v_no))
                {
                    noOrderNos.Add(noOrder.v_no);
                }
            }

            // Items are fetched for every collected number, including related ones. The rows below
            // use only items whose v_order_no equals a remaining bill's own number.
            List<bill_order_item> itemLists = BillsManager.Instance.GetModelByDDSList(orderNos);
            List<bill_prestore_item> prestoreItemLists = null;
            // Prestore items are not fetched at status 1, since that case already emptied the
            // barcode bills. A null result becomes an empty list, so the filters below can run.
            if (status != 1)
            {
                prestoreItemLists = BillsManager.Instance.GetPrestoreByDDSList(noOrderNos);
            }
            if (prestoreItemLists == null)
            {
                prestoreItemLists = new List<bill_prestore_item>();
            }

            //项目名称
            if (!string.IsNullOrEmpty(strItems))
            {
                // The item name must equal the trimmed text exactly; a partial name matches
                // nothing.
                itemLists = itemLists.Where(e => e.v_goods_name == strItems).ToList();
                prestoreItemLists = prestoreItemLists.Where(e => e.v_item_name == strItems).ToList();
            }

            //商品类型
            if (goodsTypeData != null && goodsTypeData.pk > 0)
            {
                // A child type must match both the class and its own key. Main items compare
                // i_type_pk with the type's pk, and barcode items compare v_item_type_no with its
                // number.
                if (goodsTypeData.v_parent_no != "00")
                {
                    //子类
                    itemLists = itemLists.Where(e => e.i_goods_type == goodsTypeData.i_type && e.i_type_pk == goodsTypeData.pk).ToList();
                    prestoreItemLists = prestoreItemLists.Where(e => e.i_item_classify == goodsTypeData.i_type && e.v_item_type_no == goodsTypeData.v_no).ToList();
                }
                else
                {
                    //顶级
                    itemLists = itemLists.Where(e => e.i_goods_type == goodsTypeData.i_type).ToList();
                    prestoreItemLists = prestoreItemLists.Where(e => e.i_item_classify == goodsTypeData.i_type).ToList();
                }
            }

            if (staffData != null && staffData.pk > 0)
            {
                // This is a substring match on the stored commission staff text, made before that
                // text is rebuilt for display below. A name contained in a longer name also
                // matches.
                itemLists = itemLists.Where(e => e.v_commission_staff_name != null && e.v_commission_staff_name.Contains(staffData.v_name.ToString())).ToList();
                prestoreItemLists = prestoreItemLists.Where(e => e.v_salesman_name != null && e.v_salesman_name.Contains(staffData.v_name.ToString())).ToList();
            }


            //付款方式
            List<bill_payment> BillPayments = BillsManager.Instance.GetBillPaymentModelList(orderNos);

            List<bill_order_item> billitem = null;
            //提成记录
            List<emp_commission_record> commissionRecords = EmployeeManager.Instance.GetEommissionRecordByDDS(orderNos);
            // Filled off the UI thread and handed to the window only in the dispatcher call at the
            // end.
            ObservableCollection<DataGridSetting> dataLists = new ObservableCollection<DataGridSetting>();

            // The group labels come from the language resources, with Chinese fallback text.
            string handText = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("Hand", "技师");
            string yxyText = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("Salesman", "营销员");

            DataGridSetting dgSetting = null;

            // Bills with no remaining items produce no rows, so the item filters above can hide
            // whole bills.
            foreach (var item in OrderLists)
            {
                //找付款方式
                var payment = BillPayments.Where(e => e.v_bill_no == item.v_relevance_no).ToList();
                //找对应的列表
                billitem = itemLists.Where(e => e.v_order_no == item.v_no).ToList();

                // Skipping here also skips the payment text built for the bill, since it is
                // attached only to a first row.
                if (billitem == null || billitem.Count == 0)
                {
                    continue;
                }
                foreach (var item2 in billitem)
                {
                    List<emp_commission_record> records = null;
                    if (commissionRecords != null)
                    {
                        records = commissionRecords.Where(e => e.v_guid == item2.v_guid).ToList();
                    }

                    dgSetting = new DataGridSetting();
                    dgSetting.BillData = new bill_order_data();
                    dgSetting.v_salesman_name = "";
                    // The first item of a bill carries the bill-level columns: number, pay and
                    // open times, room, payment text, status and technician. Later items leave the
                    // number and room number blank, so the bill reads as one group.
                    if (item2 == billitem[0])
                    {
                        //付款方式
                        string mode = "";
                        // Each payment adds "way;amount<br/>"; cash 100 and card 50 give
                        // "cash;100<br/>card;50<br/>". Payments are matched by the bill's related
                        // number v_relevance_no, not by its own number.
                        payment.ForEach((e) =>
                        {
                            mode += (e.v_cashierway_name + ";" + e.f_realized_income_money.ToString() + "<br/>");
                        });



                        // If a row with this bill number is already in the list, the number is
                        // left unset, so it shows only once.
                        var pd = dataLists.Where(e => e.BillData.v_no == item2.v_bill_no).FirstOrDefault();
                        if (pd == null)
                        {
                            dgSetting.BillData.v_no = item2.v_bill_no;
                        }
                        dgSetting.BillData.t_return_back_time = item.t_pay_time;
                        dgSetting.Fkime = item.t_open_room_time.ToString();
                        dgSetting.BillData.v_room_no = item.v_room_no; dgSetting.BillData.v_room_name = item.v_room_name;
                        mode = mode.TrimEnd(';');
                        dgSetting.PayMentStyle = mode;
                        dgSetting.BillItems = item2;

                        // Statuses 0, 1 and 4 show as normal and 2 as settled. For -2, text is set
                        // only when the bill named by the item's v_bill_no is found in the
                        // unfiltered list with status 2. The text then depends on whether the item
                        // has a v_sp_no, and the pay time is taken from that bill. Other statuses
                        // leave Status unset.
                        if (item.i_status == 0 || item.i_status == 1 || item.i_status == 4)
                        {
                            dgSetting.Status = "正常";
                        }
                        else if (item.i_status == 2)
                        {
                            dgSetting.Status = "已结算";
                        }
                        else if (item.i_status == -2)
                        {
                            var realisbillorder = BillOrder.Where(d => d.v_no == item2.v_bill_no).FirstOrDefault();
                            if (realisbillorder != null && realisbillorder.i_status == 2)
                            {
                                if (!string.IsNullOrEmpty((item2.v_sp_no)))
                                {
                                    dgSetting.Status = "挂账结算 - " + "技师：" + realisbillorder.v_hand_no + "挂账指向结算，取消合并结算";
                                }
                                else
                                {
                                    dgSetting.Status = "挂账结算 - " + "包间：" + realisbillorder.v_room_no + "挂账包间结算，取消合并结算";
                                }
                                dgSetting.BillData.t_return_back_time = realisbillorder.t_pay_time;
                            }
                        }

                        // Looks up the current bill by its own number in the list being looped
                        // over. The fallback takes the technician from the item's v_sp_no and
                        // v_sp_name.
                        bill_order_data orderdata = OrderLists.Where(e => e.v_no == item.v_no).FirstOrDefault();
                        if (orderdata != null)
                        {
                            dgSetting.BillData.v_hand_no = orderdata.v_hand_no; dgSetting.BillData.v_hand_name = orderdata.v_hand_name;
                        }
                        else
                        {
                            dgSetting.BillData.v_hand_no = item2.v_sp_no; dgSetting.BillData.v_hand_name = item2.v_sp_name;
                        }
                        // Gross is amount times price, and the discount is gross minus the charged
                        // total: 2 × 98 = 196 with a total of 180 gives 16. All three nullable
                        // values must be set, since Value throws on an empty one.
                        dgSetting.TotalMoney = item2.f_amount.Value * item2.f_price.Value;
                        dgSetting.ZhekouMoney = dgSetting.TotalMoney - item2.f_total_money.Value;

                    }
                    else
                    {
                        // Later rows of the same bill blank the number and room number but keep
                        // the room name.
                        dgSetting.BillData.v_no = "";
                        dgSetting.BillData.v_room_no = "";
                        dgSetting.BillItems = item2;

                        dgSetting.BillData.t_return_back_time = null;
                        dgSetting.Fkime = null;
                        bill_order_data orderdata = OrderLists.Where(e => e.v_no == item2.v_order_no).FirstOrDefault();
                        // Clears v_order_no on the item object itself after the lookup, so the
                        // order number is not repeated on later rows.
                        item2.v_order_no = "";
                        if (orderdata != null)
                        {
                            dgSetting.BillData.v_hand_no = orderdata.v_hand_no; dgSetting.BillData.v_room_name = item.v_room_name;
                        }
                        else
                        {
                            dgSetting.BillData.v_hand_no = item2.v_sp_no; dgSetting.BillData.v_room_name = item.v_room_name;
                        }
                        dgSetting.TotalMoney = item2.f_amount.Value * item2.f_price.Value;
                        dgSetting.ZhekouMoney = dgSetting.TotalMoney - item2.f_total_money.Value;
                    }

                    //营销员
                    if (records != null && records.Count > 0)
                    {
                        // The salesman column takes the first commission record of this item with
                        // operation type 3.
                        emp_commission_record salesman = records.Where(e => e.i_operation_type.GetValueOrDefault() == 3).FirstOrDefault();
                        if (salesman != null)
                        {
                            dgSetting.v_salesman_name = salesman.v_staff_name;
                        }
                    }

                    //记录提成技师-营销员-服务员
                    var emps = "";
                    var empnames = "";
                    if (records != null && records.Count > 0)
                    {
                        // Groups the records by commission type in a fixed order. Type 0 without
                        // operation type 3 goes under the technician label, type 1 under the
                        // salesman label, then types 2 to 5. Two type-3 records for staff A and B
                        // add "点钟：A；B；".
                        AppendCommissionStaff(records.Where(e => e.i_commission_type == 0 && e.i_operation_type.GetValueOrDefault() != 3).ToList(), handText + "：", ref emps, ref empnames);
                        AppendCommissionStaff(records.Where(e => e.i_commission_type.GetValueOrDefault() == 1).ToList(), yxyText + "：", ref emps, ref empnames);
                        AppendCommissionStaff(records.Where(e => e.i_commission_type.GetValueOrDefault() == 2).ToList(), "远钟" + "：", ref emps, ref empnames);
                        AppendCommissionStaff(records.Where(e => e.i_commission_type.GetValueOrDefault() == 3).ToList(), "点钟" + "：", ref emps, ref empnames);
                        AppendCommissionStaff(records.Where(e => e.i_commission_type.GetValueOrDefault() == 4).ToList(), "轮钟" + "：", ref emps, ref empnames);
                        AppendCommissionStaff(records.Where(e => e.i_commission_type.GetValueOrDefault() == 5).ToList(), "加钟" + "：", ref emps, ref empnames);
                    }

                    // Trim removes only leading or trailing ASCII commas; the full-width
                    // semicolons appended by AppendCommissionStaff stay.
                    if (!string.IsNullOrEmpty(emps))
                    {
                        emps = emps.Trim(',');
                    }
                    if (!string.IsNullOrEmpty(empnames))
                    {
                        empnames = empnames.Trim(',');
                    }
                    // Overwrites the item's commission staff text with the grouped names, after
                    // the waiter filter above has already matched against the old text.
                    dgSetting.BillItems.v_commission_staff_name = empnames;

                    dataLists.Add(dgSetting);
                }

            }


            //处理条码账单
            if (userAccountData != null && userAccountData.pk == -1)
            {
                // Barcode bills are added only when the cashier choice has pk -1, the "all" entry.
                // A chosen cashier shows main bills only.
                List<bill_prestore_item> billprestoreitems = null;
                // Each barcode bill's prestore items are matched by v_bills_no, and bills with
                // none are skipped.
                foreach (var item3 in NoOrderLists)
                {
                    //找对应的列表
                    billprestoreitems = prestoreItemLists.Where(e => e.v_bills_no == item3.v_no).ToList();

                    if (billprestoreitems == null || billprestoreitems.Count == 0)
                    {
                        continue;
                    }
                    foreach (var item4 in billprestoreitems)
                    {
                        // Each row gets a new bill_order_item copied from the prestore item, so
                        // the grid reads main rows and barcode rows through the same fields.
                        dgSetting = new DataGridSetting();
                        dgSetting.BillData = new bill_order_data();
                        dgSetting.v_salesman_name = "";
                        // As with main bills, the first item carries the number, room, times and
                        // payment. The payment column here is the bill's f_money with two
                        // decimals, so 88.5 becomes "88.50", and the status is always normal.
                        if (item4 == billprestoreitems[0])
                        {
                            dgSetting.BillData.v_no = item4.v_bills_no;
                            dgSetting.BillData.v_room_no = item3.v_room_no;
                            dgSetting.BillData.t_return_back_time = item3.t_pay_time;
                            dgSetting.Fkime = item3.t_open_room_time == null ? "" : item3.t_open_room_time.ToString();
                            dgSetting.PayMentStyle = item3.f_money.Value.ToString("0.00");
                            dgSetting.BillItems = new bill_order_item();
                            dgSetting.BillItems.v_order_no = item4.v_order_no;
                            dgSetting.BillItems.v_goods_name = item4.v_item_name;
                            dgSetting.BillItems.f_amount = item4.f_amount;
                            dgSetting.BillItems.f_price = item4.f_price;
                            dgSetting.BillItems.i_discount = item4.i_discount;
                            dgSetting.BillItems.f_total_money = item4.f_total_money;
                            dgSetting.BillItems.v_commission_staff_name = item4.v_salesman_name;
                            dgSetting.BillItems.v_mark = item4.v_mark;
                            dgSetting.Status = "正常";
                            var orderdata = OrderLists.Where(e => e.v_no == item4.v_order_no).FirstOrDefault();
                            if (orderdata != null)
                            {
                                dgSetting.BillData.v_hand_no = orderdata.v_hand_no; dgSetting.BillData.v_hand_name = orderdata.v_hand_name;
                            }
                            else
                            {
                                dgSetting.BillData.v_hand_no = item4.v_sp_no; dgSetting.BillData.v_hand_name = item4.v_sp_name;
                            }
                            // Same gross and discount arithmetic as the main rows, with the same
                            // need for the nullable values to be set.
                            dgSetting.TotalMoney = item4.f_amount.Value * item4.f_price.Value;
                            dgSetting.ZhekouMoney = dgSetting.TotalMoney - item4.f_total_money.Value;
                        }
                        else
                        {
                            // Later items of the same barcode bill blank the number and room
                            // number, and also the times.
                            dgSetting.BillData.v_no = "";
                            dgSetting.BillData.v_room_no = "";
                            dgSetting.BillItems = new bill_order_item();
                            dgSetting.BillItems.v_order_no = item4.v_order_no;
                            dgSetting.BillItems.v_goods_name = item4.v_item_name;
                            dgSetting.BillItems.f_amount = item4.f_amount;
                            dgSetting.BillItems.f_price = item4.f_price;
                            dgSetting.BillItems.i_discount = item4.i_discount;
                            dgSetting.BillItems.f_total_money = item4.f_total_money;
                            dgSetting.BillItems.v_commission_staff_name = item4.v_salesman_name;
                            dgSetting.BillItems.v_mark = item4.v_mark;
                            dgSetting.BillData.t_return_back_time = null;
                            dgSetting.Fkime = null;
                            var orderdata = OrderLists.Where(e => e.v_no == item4.v_order_no).FirstOrDefault();
                            if (orderdata != null)
                            {
                                dgSetting.BillData.v_hand_no = orderdata.v_hand_no; dgSetting.BillData.v_hand_name = orderdata.v_hand_name;
                            }
                            else
                            {
                                dgSetting.BillData.v_hand_no = item4.v_sp_no; dgSetting.BillData.v_hand_name = item4.v_sp_name;
                            }
                            dgSetting.TotalMoney = item4.f_amount.Value * item4.f_price.Value;
                            dgSetting.ZhekouMoney = dgSetting.TotalMoney - item4.f_total_money.Value;
                        }

                        var emps = "";
                        var empnames = "";
                        // Each group is added only when both its number list and its name list are
                        // present. Trailing commas are removed from each list, and the group ends
                        // with a full-width semicolon: a v_call_clock_name of "A,B," gives
                        // "点钟：A,B；".
                        if (item4.v_no_specify_guest_no != null && item4.v_no_specify_guest_name != null)
                        {
                            emps = emps + handText + "：" + item4.v_no_specify_guest_no.TrimEnd(',') + "；";
                            empnames = empnames + handText + "：" + item4.v_no_specify_guest_name.TrimEnd(',') + "；";
                        }
                        if (item4.v_specify_guest_no != null && item4.v_specify_guest_name != null)
                        {
                            emps = emps + yxyText + "：" + item4.v_specify_guest_no.TrimEnd(',') + "；";
                            empnames = empnames + yxyText + "：" + item4.v_specify_guest_name.TrimEnd(',') + "；";
                        }
                        if (item4.v_overtime_no != null && item4.v_overtime_name != null)
                        {
                            emps = emps + "远钟" + "：" + item4.v_overtime_no.TrimEnd(',') + "；";
                            empnames = empnames + "远钟" + "：" + item4.v_overtime_name.TrimEnd(',') + "；";
                        }
                        if (item4.v_call_clock_no != null && item4.v_call_clock_name != null)
                        {
                            emps = emps + "点钟" + "：" + item4.v_call_clock_no.TrimEnd(',') + "；";
                            empnames = empnames + "点钟" + "：" + item4.v_call_clock_name.TrimEnd(',') + "；";
                        }
                        if (item4.v_select_clock_no != null && item4.v_select_clock_name != null)
                        {
                            emps = emps + "轮钟" + "：" + item4.v_select_clock_no.TrimEnd(',') + "；";
                            empnames = empnames + "轮钟" + "：" + item4.v_select_clock_name.TrimEnd(',') + "；";
                        }
                        if (item4.v_addbell_clock_no != null && item4.v_addbell_clock_name != null)
                        {
                            emps = emps + "加钟" + "：" + item4.v_addbell_clock_no.TrimEnd(',') + "；";
                            empnames = empnames + "加钟" + "：" + item4.v_addbell_clock_name.TrimEnd(',') + "；";
                        }

                        if (!string.IsNullOrEmpty(emps))
                        {
                            emps = emps.Trim(',');
                        }
                        if (!string.IsNullOrEmpty(empnames))
                        {
                            empnames = empnames.Trim(',');
                        }
                        // Replaces the salesman name copied into the item above with the grouped
                        // text.
                        dgSetting.BillItems.v_commission_staff_name = empnames;

                        // The salesman column takes the prestore item's own salesman name rather
                        // than a commission record.
                        dgSetting.v_salesman_name = item4.v_salesman_name;

                        dataLists.Add(dgSetting);
                    }
                }
            }
            // Posts to the UI thread at Background priority, because the window's properties and
            // labels must be set there.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                                               new Action(() =>
                                               {

                                                   if (dataLists != null && dataLists.Count > 0)
                                                   {

                                                       // Replaces the collection instead of filling the old
                                                       // one, so one change notification refreshes the
                                                       // grid.
                                                       this.RoomStatusDataLists = dataLists;
                                                       // The quantity sums only positive amounts, so rows
                                                       // of 2 and -1 give 2. The amount total sums
                                                       // f_total_money only over rows whose item i_status
                                                       // is 0.
                                                       this.LabelsTotalQuantity.Content = this.RoomStatusDataLists.Where(i => i.BillItems.f_amount > 0).Sum(a => a.BillItems.f_amount);
                                                       this.LabelsTotalAmount.Content = this.RoomStatusDataLists.Where(i => i.BillItems.i_status == 0).Sum(a => a.BillItems.f_total_money);
                                                   }
                                                   else
                                                   {
                                                       // With no rows, the collection stays as cleared and
                                                       // both totals show zero.
                                                       this.LabelsTotalQuantity.Content = "0";
                                                       this.LabelsTotalAmount.Content = "0.00";

                                                   }
                                               })
                                               );
        }

        /// <summary>
        /// 拼接提成人员编号与名字
        /// </summary>
        private static void AppendCommissionStaff(List<emp_commission_record> records, string title, ref string emps, ref string empnames)
        {
            // A null or empty group adds nothing, not even its title.
            if (records == null || records.Count == 0)
            {
                return;
            }
            // Every staff entry ends with a full-width semicolon; title "技师：" with staff 01 and 02
            // gives "技师：01；02；" in emps.
            emps = emps + title;
            empnames = empnames + title;
            foreach (var record in records)
            {
                emps = emps + record.v_staff_no + "；";
                empnames = empnames + record.v_staff_name + "；";
            }
        }

        #region 控件事件

        private void ExportExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid through the helper, with LoadingMask passed along. It then writes a
            // system log entry naming the current user.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);

            string bussinessContent = "单位数据导出到Excel文件！";
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("导出数据", "用户：" + VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "导出" + bussinessContent, 0);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the whole query with the current filter values.
            BingDataGrid();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing needs rows from a query; otherwise it shows a failure message and stops.
            if (RoomStatusDataLists == null || RoomStatusDataLists.Count == 0)
            {
                MessageBoxHelper.ShowMessage("门店数据为空，请先查询", MessageType.FAIL);
                return;
            }

            string str = "";
            var BeginTime = dtpStartDate.SelectedDateTime;
            var EndTime = dtpEndDate.SelectedDateTime;

            // The caption uses a year-month-day format, so the times of the range are not shown.
            str = "时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日");
            str += "至" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日");

            // Prints the grid on A4 with the window title and the date caption.
            PrintReportManager.PrintDataTableForA4(dataGrid, title, str, "", false, true);
        }

        #endregion
    }
}

/*
 * Drives a test window for the front-desk views. At construction it builds five random TestClass
 * rows shared by the grid source gg and the bound List; once loaded it fills goods, 200 random
 * table cards, the card size, payment entries and table groups. The window is its own DataContext,
 * so property setters raise OnPropertyChanged for the XAML bindings. Search text filters the full
 * goods list into GoodsInfoDataSource, and key handlers move focus onward. Check-box handlers
 * select or clear rows and table groups, using two flags to skip one re-entrant handler call, and
 * a timer handler rotates the list on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;
using VeltaVia.Modules.InitSysManager;
using VeltaVia.ViewModel;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using System.Xml;

namespace VeltaVia.Views
{
    /// <summary>
    /// MainWindowTest.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindowTest : WindowBase
    {
        /// <summary>
        /// 收银模块-商品信息列表
        /// </summary>
        private ObservableCollection<base_goods_info> goodsInfoLists=new ObservableCollection<base_goods_info>();
        /// <summary>
        /// 收银模块-商品信息列表
        /// </summary>
        public ObservableCollection<base_goods_info> GoodsInfoLists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return goodsInfoLists; }
            [MethodImpl(MethodImplOptions.NoInlining)] 
            set
            {
                // Replacing the whole collection raises the change so bindings attach to the new
                // instance; items added to the existing collection notify through the collection
                // itself.
                goodsInfoLists = value;
                OnPropertyChanged("GoodsInfoLists");
            }
        }

        /// <summary>
        /// 是否初始化点击了台号全部选择
        /// </summary>
        private bool isInitAllTableChenkBox = false;
        /// <summary>
        /// 是否初始化点击了菜式切换点击触发的检查
        /// </summary>
        private bool isInitTableCategory = true;

        /// <summary>
        /// 绑定的商品列表
        /// </summary>
        private ObservableCollection<base_goods_info> goodsInfoDataSource = new ObservableCollection<base_goods_info>();

        /// <summary>
        /// 绑定的商品列表
        /// </summary>
        public ObservableCollection<base_goods_info> GoodsInfoDataSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return goodsInfoDataSource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                goodsInfoDataSource = value;
                OnPropertyChanged("GoodsInfoDataSource");
            }
        }

        /// <summary>
        /// 搜索栏值
        /// </summary>
        private string _searchString;

        /// <summary>
        /// 收银模块-搜索栏值
        /// </summary>
        public string SearchString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _searchString; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _searchString = value;
                // An empty search string is contained in every name, so while the box shows its
                // placeholder the full goods list comes back.
                string searchStr = "";
                // The getter already returns the value assigned above, so this compares the new
                // text with the combo box's placeholder.
                if (SearchString != zenrarenSearchComboBoxEx.SearchPlaceHolder)
                {
                    searchStr = this._searchString;
                }

                // Ordinal, case-sensitive substring match on v_name: "ab" keeps "cab" but not
                // "Ab". A fresh collection is built each time, so GoodsInfoLists itself is never
                // narrowed and clearing the text restores everything.
                List<base_goods_info> newSearchLists =
                     GoodsInfoLists.Where(P => P.v_name.Contains(searchStr)).ToList();
                GoodsInfoDataSource = new ObservableCollection<base_goods_info>(newSearchLists);
                OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// 测试集合
        /// </summary>
        private ObservableCollection<TestClass> list = new ObservableCollection<TestClass>();

        /// <summary>
        /// 测试集合
        /// </summary>
        public ObservableCollection<TestClass> List
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return list; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                list = value;
                OnPropertyChanged("List");
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainWindowTest()
        {
            InitializeComponent();
            // Test rows are created before DataContext is set, so the List binding finds the five
            // rows as soon as it attaches.
            CreateTestData();
            DataContext = this;
            // gg is a plain List that does not notify the grid, which is why the select-all
            // handlers end with Items.Refresh.
            zenrarenDataGrid.ItemsSource = gg;
            // Goods, table cards, payment entries and table groups are loaded after the window has
            // loaded rather than in the constructor.
            this.Loaded += MainWindowTest_Loaded;

        }

        /// <summary>
        /// Holds the same TestClass instances as List; RollListBoxAger indexes into this one while
        /// rotating the other.
        /// </summary>
        private List<TestClass> gg = new List<TestClass>();

        /// <summary>
        /// 已打开的预约提醒窗口
        /// </summary>
        public static List<AppointNotificationWindow> _dialogs = new List<AppointNotificationWindow>();

        /// <summary>
        /// 滚动列表当前位置
        /// </summary>
        private int rollIndex = 0;


        private void MainWindowTest_Loaded(object sender, RoutedEventArgs e)
        {
            initGoodsInfoAger();
            CreateRoomDataList();
            #region 台位信息

            // Default card size of 80 by 40, the same 2:1 ratio that MainWindowTest_OnSizeChanged
            // keeps when it rescales.
            ItemWidth = 80;
            ItemHeight = 40;
            loadPayList();
            InitTabelIsList();
            #endregion

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateTestData()
        {
            Random crd = new Random();
            for (int i = 0; i < 5; i++)
            {
                // rd lies in 100..998; e.g. i = 3, rd = 250 gives Filed3 "250", Filed4 built from
                // 750, and a timestamp 750 ms ahead of now.
                int rd = crd.Next(100, 999);
                TestClass test = new TestClass();
                test.Filed1 = i.ToString();
                test.Filed2 = "姓名：" + rd.ToString();
                test.Filed3 = rd.ToString();
                test.Filed4 = "爆率：" + (rd * i).ToString();
                test.FiledDate = DateTime.Now.AddMilliseconds(i * rd);
                // Sex alternates by index: rows 0, 2 and 4 get 0, rows 1 and 3 get 1.
                if (i % 2 == 0)
                {
                    test.FiledSex = 0;
                }
                else
                {
                    test.FiledSex = 1;
                }
                // The same object goes into both collections, so a flag set through gg is seen by
                // rows bound through List.
                gg.Add(test);
                List.Add(test);
            }
            GridColumnShowOrHiddenAger();
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox cb = sender as ZenrarenCheckBox;
            if (cb != null)
            {
                cb.IsChecked = true;
            }
            // Marks every row in gg, whatever the sender's state.
            foreach (TestClass item in gg)
            {
                item.IsSeclectChecked = true;
            }

            // Refresh makes the grid regenerate its rows so the new flags show.
            zenrarenDataGrid.Items.Refresh();
        }

        /// <summary>
        /// 全取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isSelectAll = false;
                ZenrarenCheckBox cb = sender as ZenrarenCheckBox;
                if (cb != null)
                {
                    isSelectAll = (bool)cb.IsChecked;
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            // Every row is cleared, independent of the sender's IsChecked value read above.
            foreach (TestClass item in gg)
            {
                item.IsSeclectChecked = false;
            }

            zenrarenDataGrid.Items.Refresh();
        }

        /// <summary>
        /// 表格标题栏上checkbox全选链接器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenCheckBoxTitle_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 表格标题栏上checkbox反选链接器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenCheckBoxTitle_UnChecked(object sender, RoutedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 预约提醒窗口关闭后从列表中移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppointNotificationWindow_Closed(object sender, EventArgs e)
        {
            AppointNotificationWindow dialog = sender as AppointNotificationWindow;
            // _dialogs is static and shared by all instances; removing the closed window frees its
            // TopFrom slot for GetNotificationTop.
            _dialogs.Remove(dialog);
        }

        /// <summary>
        /// 计算预约提醒窗口的顶部位置，避免与已打开的窗口重叠
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetNotificationTop()
        {
            // Starts 10 units above the work area bottom; e.g. with Bottom = 1040 the first
            // candidate is 1030.
            double topFrom = SystemParameters.WorkArea.Bottom - 10;
            bool isTopFromUsed = _dialogs.Any(o => o.TopFrom == topFrom);
            // Steps up by 100 until no open window uses that exact value: with windows at 1030 and
            // 930 the result is 830. A slot freed lower down is reused before higher ones.
            while (isTopFromUsed)
            {
                topFrom = topFrom - 100;
                isTopFromUsed = _dialogs.Any(o => o.TopFrom == topFrom);
            }

            // Once the candidate reaches the top of the screen it falls back to the first slot, so
            // windows may then share a position.
            if (topFrom <= 0)
            {
                topFrom = SystemParameters.WorkArea.Bottom - 10;
            }
            return topFrom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void theout(object source, ElapsedEventArgs e)
        {
            try
            {
                // The signature matches a System.Timers.Timer Elapsed handler, which runs off the
                // UI thread; the roll is marshalled through Dispatcher.Invoke, and any exception
                // is discarded by the empty catch.
                this.Dispatcher.Invoke(new Action(delegate
                {
                    RollListBoxAger();
                }));
            }
            catch
            {
            }


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TutorialDataGridColumnSource_DataTransfer(object sender, DataTransferEventArgs e)
        {

        }

        /// <summary>
        /// 表格列的显示和隐藏
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GridColumnShowOrHiddenAger()
        {
            ObservableCollection<DataGridColumn> dataColumnCollection = zenrarenDataGrid.Columns;
        }

        /// <summary>
        /// 加载商品信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initGoodsInfoAger()
        {
            // The chained assignment sets GoodsInfoLists first and then gives GoodsInfoDataSource
            // the same instance, so both refer to one collection until a search replaces the data
            // source.
            List<base_goods_info> goodsList = GoodsManagement.Instance.GetGoodsModelList();
            GoodsInfoDataSource = GoodsInfoLists = new ObservableCollection<base_goods_info>(goodsList);
        }

        /// <summary>
        /// 按下Tab或回车键时跳转焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenSearchComboBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            // Tab and Return both move focus to the next control in tab order; other keys are left
            // to the combo box.
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
                elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// 数据更新后跳转焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenSearchComboBoxEx_DataTransfer(object sender, DataTransferEventArgs e)
        {
            // Runs after every data transfer, so each completed update moves focus on.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
            elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// 收银组件内部搜索栏的绑定的方法
        /// </summary>
        public ICommand SearchKeyDownCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {

                // A new RelayCommand is built on each read; it moves focus on only when the
                // filtered list holds at least one item, so a search with no match keeps focus in
                // the box.
                return new RelayCommand(() =>
                {
                    if (GoodsInfoDataSource != null && GoodsInfoDataSource.Count > 0)
                    {
                        UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
                        elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                });
            }
        }
    
        /// <summary>
        /// 台卡信息码
        /// </summary>
        private ObservableCollection<RoomDataInfo> roomDataList = new ObservableCollection<RoomDataInfo>();

        /// <summary>
        /// 台卡信息码
        /// </summary>
        public ObservableCollection<RoomDataInfo> RoomDataList
        {
            get { return roomDataList; }
            set { roomDataList = value; OnPropertyChanged(nameof(RoomDataList)); }
        }
        /// <summary>
        /// 绑定台卡信息点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenCheckBoxKTeaList_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 创建台卡
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateRoomDataList()
        {
            Random crd = new Random();
            // Creates 200 cards with ids "1000" to "1199".
            for (int i = 0; i < 200; i++)
            {
                RoomDataInfo roomData = new RoomDataInfo();
                roomData.RoomId = (1000 + i).ToString() ?? "";
                // The number in the name is random in i..9999, so two cards may share a name.
                roomData.RoomName = "台位:" + crd.Next(i, 10000).ToString();
                // second lies in i..19999, so the duration shown is at most 05:33:19.
                int second = crd.Next(i, 20000);
                var timeDifference = execDateDiff(DateTime.Now, DateTime.Now.AddSeconds(second));
                roomData.UseDuration = timeDifference;
                roomData.ConsInfo = "当前台位支付:" + i.ToString() + "元";

                roomData.ColorStr = "#3971ff";
                // Integer division makes this i / 2: i = 7 gives 70 / 20 = 3, shown as "3/10".
                roomData.PeopleNumber = (((i*10) / 20)).ToString()+ "/"+10.ToString();
                RoomDataList.Add(roomData);
            }
        }


        /// <summary>
        /// 时间差
        /// </summary>
        public static string execDateDiff(DateTime dateBegin, DateTime dateEnd)
        {
            TimeSpan ts1 = new TimeSpan(dateBegin.Ticks);
            TimeSpan ts2 = new TimeSpan(dateEnd.Ticks);
            // Duration makes the result independent of argument order.
            TimeSpan ts = ts1.Subtract(ts2).Duration();
            // The hh part is hours within a day, so days are dropped: 3725 seconds gives
            // "01:02:05", and 25 hours would show as "01:00:00".
            return ts.ToString(@"hh\:mm\:ss").Substring(0, 8);

        }

        /// <summary>
        /// 台卡Item 宽度
        /// </summary>
        private decimal itemWidth;
        /// <summary>
        /// 台卡Item 宽度
        /// </summary>
        public decimal ItemWidth
        {
            get { return itemWidth; }
            set { itemWidth = value; OnPropertyChanged(nameof(ItemWidth)); }
        }

        /// <summary>
        /// 台卡Item 高度 
        /// </summary>
        private decimal itemHeight;

        /// <summary>
        /// 台卡Item 高度 
        /// </summary>
        public decimal ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = value; OnPropertyChanged(nameof(ItemHeight)); }
        }

        /// <summary>
        /// 支付方式列表
        /// </summary>
        private ObservableCollection<PayStyleModel> PayStyleLists = new ObservableCollection<PayStyleModel>();


        #region  台位编辑模块相关

        /// <summary>
        ///台卡编辑数据列表
        /// </summary>
        private ObservableCollection<TableList> tabelInitList =
            new ObservableCollection<TableList>();

        /// <summary>
        ///台卡编辑数据列表
        /// </summary>
        public ObservableCollection<TableList> TabelInitList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tabelInitList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tabelInitList = value; OnPropertyChanged(nameof(TabelInitList)); }
        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void loadPayList()
        {
            // Builds six entries with pack-URI icons; the fifth and sixth repeat the name and icon
            // of the second and third.
            PayStyleLists.Add(new PayStyleModel()
            {
                PayStyleIco = @"pack://application:,,,/Resources/Images/payico/001.png",
                PayStyleName = "微信"
            });
            PayStyleLists.Add(new PayStyleModel()
            {
                PayStyleIco = @"pack://application:,,,/Resources/Images/payico/002.png",
                PayStyleName = "支付宝"
            });
            PayStyleLists.Add(new PayStyleModel()
            {
                PayStyleIco = @"pack://application:,,,/Resources/Images/payico/003.png",
                PayStyleName = "银联"
            });
            PayStyleLists.Add(new PayStyleModel()
            {
                PayStyleIco = @"pack://application:,,,/Resources/Images/payico/004.png",
                PayStyleName = "银行卡"
            });
            PayStyleLists.Add(new PayStyleModel()
            {
                PayStyleIco = @"pack://application:,,,/Resources/Images/payico/002.png",
                PayStyleName = "支付宝"
            });
            PayStyleLists.Add(new PayStyleModel()
            {
                PayStyleIco = @"pack://application:,,,/Resources/Images/payico/003.png",
                PayStyleName = "银联"
            });


            // The list box is bound after all entries are added; later additions would still show
            // because the collection is observable.
            lbButton.ItemsSource = PayStyleLists;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainWindowTest_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double height = this.GuidMain.ActualHeight;

            // Scale factor per 100 units of grid height; e.g. GuidMain at 500 gives bl = 5.
            double bl = height / 100;

            // With bl = 5 the card becomes 200 high and 400 wide, keeping the 2:1 ratio of the 80
            // by 40 default.
            this.ItemHeight = (decimal)bl * 40;
            this.ItemWidth = (decimal)bl * 80;
        }

        /// <summary>
        /// ListBox_SizeChanged 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
         private void LoadAreaXml()
        {
            XmlDocument doc = new XmlDocument();
            string areaStr = VeltaVia.Properties.Resources.Area;
            // Parses the Area resource string; LoadXml throws if it is not well-formed XML.
            doc.LoadXml(areaStr);

            // Without an XZQH root element nothing is built.
            XmlNode root = doc.SelectSingleNode("XZQH");
            if (root != null)
            {
                XmlNodeList pNodes = root.ChildNodes;
                var xml = new List<Province>();
                foreach (XmlNode pNode in pNodes)
                {
                    Province province = new Province();
                    // Each child of the root is a province named by its element name, not by an
                    // attribute.
                    province.Name = pNode.Name;
                    province.Child = new List<City>();
                    // XZQ children of a province are cities and nested XZQ children of a city are
                    // counties; nodes with other names are skipped.
                    XmlNodeList cityNodes = pNode.SelectNodes("XZQ");
                    foreach (XmlNode citeNode in cityNodes)
                    {
                        City city = new City();
                        // Each city node must carry an MC attribute, and each county node both DM
                        // and MC, since Value is read directly and a missing attribute throws.
                        city.Name = citeNode.Attributes["MC"].Value;
                        city.Child=new List<County>();
                        XmlNodeList countyNodes = citeNode.SelectNodes("XZQ");
                        foreach (XmlNode countyNode in countyNodes)
                        {
                            County county = new County();
                            county.Id = countyNode.Attributes["DM"].Value;
                            county.Name = countyNode.Attributes["MC"].Value;
                            city.Child.Add(county);
                        }
                        province.Child.Add(city);
                    }
                    // The finished province tree stays in the local list and is not stored on the
                    // window.
                    xml.Add(province);                   
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitTabelIsList()
        {
            List<TableList> tableLists = TableListManager.GetInitTableList();
            // Assigning a new collection raises the change so the table editor rebinds to the
            // fresh groups.
            TabelInitList = new ObservableCollection<TableList>(tableLists);
        }

        /// <summary>
        /// 台位编辑模块-选择单个酒楼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenCheckBox_Checked(object sender, RoutedEventArgs e)
        {

            //判断当值选中情况
            if (!this.isInitTableCategory)
            {
                // A false flag means CheckedBoxClassified_Checked has just set a group's Checkeds
                // to true; the flag is restored and the method returns, so that one call does not
                // mark every table of the group.
                this.isInitTableCategory = true;
                return;
            }

            CheckBox checkBox = sender as CheckBox;
            if ((sender is ZenrarenCheckBox  brandCheckBox))
            {
                // The sender's Tag must hold a List<TableInfo>; any other tag leaves all tables
                // untouched.
                if (brandCheckBox.Tag is List<TableInfo> tableInfos)
                {
                    foreach (TableInfo tableInfo in tableInfos)
                    {
                        tableInfo.Selected = true;
                    }
                }
            }
        }
        /// <summary>
        /// 台位编辑模块-清除单个酒楼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {

            if (this.isInitAllTableChenkBox)
            {
                // Mirror of the flag in ZenrarenCheckBox_Checked: set just before a group's
                // Checkeds is cleared, it makes this one call return without clearing the group's
                // tables.
                this.isInitAllTableChenkBox = false;
                return;
            }

            CheckBox checkBox = sender as CheckBox;
            if ((sender is ZenrarenCheckBox brandCheckBox) && brandCheckBox.Tag != null)
            {
                // A tag that is not a List<TableInfo> gives null here and nothing is cleared.
                List<TableInfo> tableInfos = brandCheckBox.Tag as List<TableInfo>;
                if (tableInfos != null)
                {
                    foreach (TableInfo tableInfo in tableInfos)
                    {
                        tableInfo.Selected = false;
                    }
                }
               
            }
        }

        /// <summary>
        /// 台号选择全部，对当前界面上的台号全部选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckedBoxClassified_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // Handles both checking and unchecking; a sender that is not a CheckBox is ignored.
            if (checkBox == null)
            {
                return;
            }


            // Unchecking: each group holding at least one selected table has its Checkeds cleared
            // if it was set; groups with no selected table keep their state.
            if (checkBox.IsChecked == false)
            {
                foreach (TableList tableList in TabelInitList)
                {
                    if (tableList.TabelList != null && tableList.TabelList.Count > 0)
                    {
                        foreach (TableInfo tableInfo in tableList.TabelList)
                        {
                            if (tableInfo.Selected)
                            {
                                if (tableList.Checkeds == true)
                                {
                                    // The flag must be set before Checkeds changes, so the
                                    // unchecked handler that may follow returns instead of
                                    // clearing the group's tables.
                                    isInitAllTableChenkBox = true;
                                    tableList.Checkeds = false;
                                }
                                // Only the first selected table matters; finding one settles the
                                // group.
                                break;
                            }
                        }
                    }
                }
            }

            // Checking: e.g. group A with one selected table and group B with none gives
            // A.Checkeds = true and B unchanged.
            if (checkBox.IsChecked == true)
            {
                foreach (TableList tableList in TabelInitList)
                {
                    if (tableList.TabelList != null && tableList.TabelList.Count > 0)
                    {
                        foreach (TableInfo tableInfo in tableList.TabelList)
                        {
                            if (tableInfo.Selected)
                            {
                                if (tableList.Checkeds != true)
                                {
                                    // Set before Checkeds changes, so the checked handler that may
                                    // follow returns instead of selecting every table of the
                                    // group.
                                    isInitTableCategory = false;
                                    tableList.Checkeds = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 列表循环滚动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RollListBoxAger()
        {
            rollIndex++;
            // rollIndex cycles through gg; with five rows it runs 1, 2, 3, 4, 0, 1 and so on, and
            // at least one row must exist for the indexing below.
            if (rollIndex > gg.Count - 1)
            {
                rollIndex = 0;
            }

            // Scrolls the list box to the row at rollIndex.
            listbox.ScrollIntoView(gg[rollIndex]);
            // Rotates the bound List by moving its first item to the end; the list must not be
            // empty, and since the items are shared with gg the scroll target stays in the list.
            TestClass first = list[0];
            list.Remove(first);
            list.Add(first);
        }

    }



}

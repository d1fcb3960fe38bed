/*
 * Code-behind for a front-desk sale window that works on either a room (包厢) account or a
 * hand-plate (手牌) account. It holds the bindable state for the product list, categories, the
 * account's prestore items and the tile sizes, and every setter calls OnPropertyChanged so XAML
 * bindings refresh. LoadBathHallAloneData is the entry point: it shows the loading mask, clears
 * the previous guest's selection, stores the pattern, hand, room, staff and member it is given,
 * and starts GetGoodType and LoadGoodsDataSource on background tasks. LoadGoodsDataSource reads
 * the category parameters, loads products through CommodityManger and hands the result to the UI
 * thread, where the mask is hidden. Smaller helpers read front-office parameters, choose between
 * room and hand-plate binding, and track the selected item's index.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using QuaviNex.Log;
using ElmeVia;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Models.Model;
using FenteTia;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using System.Management.Instrumentation;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;


#endregion

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public partial class BathHallAloneWindow : WindowBase
    {
        #region  Properties

        private double _zoom = 1.0f;
        /// <summary>
        /// Static, so one delegate is shared by every instance of this window, and an assignment
        /// from any place replaces it for all of them.
        /// </summary>
        public static SellProductModelListDelegate sellProductModelListDelegate;
        /// <summary>
        /// Assigned a whole new collection by LoadGoodsDataSource on the UI thread after each load,
        /// rather than changed item by item.
        /// </summary>
        private ObservableCollection<AllProductInfoModel> _allProductInfoModelList = new ObservableCollection<AllProductInfoModel>();
        private List<GoodTypeItem> _allGoodTypeItems = new List<GoodTypeItem>();
        private List<GoodTypeItem> _showGoodTypeItems = new List<GoodTypeItem>();
        private List<GoodTypeItem> _goodTypeList = new List<GoodTypeItem>();
        private GoodTypeItem _selectGoodType;
        /// <summary>
        /// Background-thread copy of CommodityManger.AllProductInfoList. Building a new List copies
        /// the element references, so the manager can refill its own list later without changing
        /// this one.
        /// </summary>
        private List<AllProductInfoModel> _allProductInfoList = new List<AllProductInfoModel>();
        private List<AllProductInfoModel> _searchProductInfoList = new List<AllProductInfoModel>();
        private AllProductInfoModel _productInfoModel;
        /// <summary>
        /// Emptied in place by RemoveTempLoadedProductinfoList at the start of every load, so
        /// bindings that hold this instance keep working.
        /// </summary>
        private ObservableCollection<SellProductInfoModel> _sellProductInfoList = new ObservableCollection<SellProductInfoModel>();
        private ObservableCollection<TreeViewModel> _goodsTypeTreeLists;
        private ObservableCollection<PrestoreItemModel> _prestoreItemList = new ObservableCollection<PrestoreItemModel>();
        private PrestoreItemModel _prestoreItemSelect;
        private string _LbRoomTableNo = null;
        private double _subClassBarHeight = 45;
        private double _subSelectedClassBarHeight = 45;
        private double _subSelectedClassBar = 41;
        private double _subClasFontSize = 13;
        private double _itemRectHeight = 70;
        private double _itemRectWidth = 120;
        private double _showChildWidth = 130;
        private double _showChildHeight = 80;
        private Visibility _showItemNo = Visibility.Visible;
        private Visibility _showItemPrice = Visibility.Visible;
        private int _itemNameFontSize = 16;
        private int _itemPriceFontSize = 14;
        private double _scrollBarWidth = 5;
        /// <summary>
        /// A null value selects hand-plate handling. LoadBathHallAloneData then takes the bill
        /// number from _handInfo, and SendMainScreenMessage sends nothing.
        /// </summary>
        private base_room_Info _roomInfo = null;

        /// <summary>
        /// Each collection property raises OnPropertyChanged when replaced. Without that, a binding
        /// would keep showing the old instance after a setter swapped it out.
        /// </summary>
        public ObservableCollection<AllProductInfoModel> AllProductInfoModelList
        {
            get { return _allProductInfoModelList; }
            set { this._allProductInfoModelList = value; this.OnPropertyChanged("AllProductInfoModelList"); }
        }

        public List<GoodTypeItem> GoodTypeList
        {
            get { return _goodTypeList; }
            set { _goodTypeList = value; this.OnPropertyChanged("GoodTypeList"); }
        }

        public GoodTypeItem SelectGoodType
        {
            get { return _selectGoodType; }
            set
            {
                _selectGoodType = value;
                this.OnPropertyChanged("SelectGoodType");
            }
        }

        public ObservableCollection<SellProductInfoModel> SellProductInfoList
        {
            get { return _sellProductInfoList; }
            set { _sellProductInfoList = value; this.OnPropertyChanged("SellProductInfoList"); }

        }

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _goodsTypeTreeLists; }
            set { this._goodsTypeTreeLists = value; this.OnPropertyChanged("GoodsTypeTreeLists"); }
        }

        public ObservableCollection<PrestoreItemModel> PrestoreItemList
        {
            get { return _prestoreItemList; }
            set { _prestoreItemList = value; this.OnPropertyChanged("PrestoreItemList"); }
        }

        public PrestoreItemModel PrestoreItemSelect
        {
            get { return _prestoreItemSelect; }
            set { _prestoreItemSelect = value; this.OnPropertyChanged("PrestoreItemSelect"); }
        }

        public string LbRoomTableNo
        {
            get { return _LbRoomTableNo; }
            set { _LbRoomTableNo = value; this.OnPropertyChanged("LbRoomTableNo"); }
        }

        public AllProductInfoModel ProductInfoModel
        {
            get { return _productInfoModel; }
            set
            {
                _productInfoModel = value;
                this.OnPropertyChanged("ProductInfoModel");
            }
        }

        /// <summary>
        /// The layout sizes start from defaults of a 45-pixel bar, a 120×70 item tile and a 130×80
        /// child tile; _initRoomTableResolutionForAdjust runs in the constructor and may replace them.
        /// </summary>
        public double SubClassBarHeight
        {
            get { return _subClassBarHeight; }
            set { _subClassBarHeight = value; this.OnPropertyChanged("SubClassBarHeight"); }
        }

        public double SubSelectedClassBarHeight
        {
            get { return _subSelectedClassBarHeight; }
            set { _subSelectedClassBarHeight = value; this.OnPropertyChanged("SubSelectedClassBarHeight"); }
        }

        public double SubSelectedClassBar
        {
            get { return _subSelectedClassBar; }
            set { _subSelectedClassBar = value; this.OnPropertyChanged("SubSelectedClassBar"); }
        }

        public double SubClasFontSize
        {
            get { return _subClasFontSize; }
            set { _subClasFontSize = value; this.OnPropertyChanged("SubClasFontSize"); }
        }

        public double ItemRectHeight
        {
            get { return _itemRectHeight; }
            set { _itemRectHeight = value; this.OnPropertyChanged("ItemRectHeight"); }
        }

        public double ItemRectWidth
        {
            get { return _itemRectWidth; }
            set { _itemRectWidth = value; this.OnPropertyChanged("ItemRectWidth"); }
        }

        public double ShowChildWidth
        {
            get { return _showChildWidth; }
            set { _showChildWidth = value; this.OnPropertyChanged("ShowChildWidth"); }
        }

        public double ShowChildHeight
        {
            get { return _showChildHeight; }
            set { _showChildHeight = value; this.OnPropertyChanged("ShowChildHeight"); }
        }

        public Visibility ShowItemNo
        {
            get { return _showItemNo; }
            set { _showItemNo = value; this.OnPropertyChanged("ShowItemNo"); }
        }

        public Visibility ShowItemPrice
        {
            get { return _showItemPrice; }
            set { _showItemPrice = value; this.OnPropertyChanged("ShowItemPrice"); }
        }

        public int ItemNameFontSize
        {
            get { return _itemNameFontSize; }
            set { _itemNameFontSize = value; this.OnPropertyChanged("ItemNameFontSize"); }
        }

        public int ItemPriceFontSize
        {
            get { return _itemPriceFontSize; }
            set { _itemPriceFontSize = value; this.OnPropertyChanged("ItemPriceFontSize"); }
        }


        public double ScrollBarWidth
        {
            get { return _scrollBarWidth; }
            set { _scrollBarWidth = value; this.OnPropertyChanged("ScrollBarWidth"); }
        }

        #endregion

        public BathHallAloneWindow()
        {
            // The mask is shown as soon as the XAML elements exist. Only the dispatched step in
            // LoadGoodsDataSource or HideWaitWindow collapses it again. LoadingMask is
            // null-checked here, as it is everywhere it is used.
            InitializeComponent();
            if (LoadingMask != null)
            {
                LoadingMask.Visibility = System.Windows.Visibility.Visible;
                LoadingMask.TextBlockShowText.Text = "正在同步商品信息 ... ";
            }
            _initRoomTableResolutionForAdjust();
        }

        /// <summary>
        /// Event  [窗体加载]
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BathHallAloneWindow_Loaded(object e, RoutedEventArgs i)
        {
            // The HwndSource is only available once the window is loaded, which is why the render
            // mode is set here and not in the constructor. If the source is null or the cast
            // fails, the exception is swallowed and the default render mode stays in place.
            try
            {
                HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(this);
                HwndTarget hwndTarget = hwndSource.CompositionTarget;
                hwndTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            catch { }
            // A touch-capable machine gets a 25-pixel scroll bar that a finger can drag, while
            // mouse-only machines keep the 5-pixel default.
            if (IsTouchSupported())
            {
                ScrollBarWidth = 25;
                LogHelper.WriteInfoLog(GetType(), "the computer is support touch-pad");
            }
            else
            {
                ScrollBarWidth = 5;
                LogHelper.WriteInfoLog(GetType(), "the computer is not support touch-pad");

            }
            this.txtSearch.Focus();
        }

        public static bool IsTouchSupported()
        {
            // Any tablet device that WPF reports counts as touch support, including pen
            // digitizers.
            return Tablet.TabletDevices.Count > 0;
        }

     
        #region 界面加载数据
        private bool _isBusy = false;
        private string _netWorkId = "1";
        private Dictionary<int, string> _categoryNames = new Dictionary<int, string>();

        /// <summary>
        /// Static, so the timing is shared by all instances. It measures only the synchronous part
        /// of LoadBathHallAloneData and not the background loads.
        /// </summary>
        private static DateTime _loadStartTime;
        private static double _loadElapsedMilliseconds;
        /// <summary>
        /// 接口  [加载包间相关信息]
        /// </summary>
        /// <param name="patternType"></param>
        /// <param name="handInfo"></param>
        /// <param name="roomInfo"></param>
        /// <param name="staffInfo"></param>
        public void LoadBathHallAloneData(PatternType patternType, base_hand_info handInfo, base_room_Info roomInfo, emp_staff_info staffInfo,mem_data memData, bool isSelf,bool isLineUp)
        {
            _loadStartTime = DateTime.Now;
            if (LoadingMask != null)
            {
                LoadingMask.Visibility = System.Windows.Visibility.Visible;
                LoadingMask.TextBlockShowText.Text = "正在同步商品信息 ... ";
            }
            // The new guest starts with an empty selection. Without this, the previous guest's
            // chosen products would stay in SellProductInfoList.
            RemoveTempLoadedProductinfoList();

            // A new collection is assigned rather than the old one cleared, so the setter's change
            // notification rebinds the prestore list.
            PrestoreItemList = new ObservableCollection<PrestoreItemModel>();
            isGlobalSearch = false;
            _patternType = patternType;
            _handInfo = handInfo;
            _staffInfo = staffInfo;
            _memData = memData;
            this._roomInfo = roomInfo;
            _isSelf = isSelf;
            _isLineUp = isLineUp;
            lbMember.Content = "";
            // The two tasks run in parallel with no set order between them. Both run off the UI
            // thread, so any UI work they do must go through the Dispatcher, as
            // LoadGoodsDataSource and IsSelectGoodType do.
            Task.Factory.StartNew(GetGoodType);
            Task.Factory.StartNew(LoadGoodsDataSource);

            // Focus moves to the search box while both loads are still running in the background.
            this.txtSearch.GetFocus();
            // The salesperson popup shows the passed staff as "营业员：" followed by number-name. With
            // no staff it is closed and its text cleared.
            if (_staffInfo != null)
            {
                empInfoPop.IsOpen = true;
                txtEmpInfo.Text = "营业员：" + _staffInfo.v_no + "-" + _staffInfo.v_name + "  ";
            }
            else
            {
                empInfoPop.IsOpen = false;
                txtEmpInfo.Text = "";
            }


            // In room mode the log line uses the room's bill number and "包厢：no-name", and
            // otherwise the hand plate's bill number and "手牌：no". If both room and hand are null,
            // the exception is swallowed and no system log entry is written.
            try
            {
                string roomNo = this._roomInfo == null ? _handInfo.v_dd_no : _roomInfo.v_dd_no;
                string roomName = this._roomInfo == null ? "手牌：" + _handInfo.v_no : "包厢：" + _roomInfo.v_no + "-" + _roomInfo.v_name + "  ";
                string empInfoLog = _staffInfo == null ? "" : "营业员：" + _staffInfo.v_name + "-" + _staffInfo.v_no + "  ";
                string userLog = "单据号：" + roomNo + roomName + "  " + empInfoLog;
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.SearchBathHallAloneLog, userLog, 0);
                _isBusy = false;
            }
            catch { }
            // Because the two tasks were only started, this elapsed time excludes the product and
            // category loading.
            _loadElapsedMilliseconds = (DateTime.Now - _loadStartTime).TotalMilliseconds;
            LogHelper.WriteInfoLog(GetType(), "BathHallAloneWindow LOAD,时长为 = " + _loadElapsedMilliseconds.ToString());
        }

        /// <summary>
        /// 加载商品数据：按商品类别授权参数取全部项目、商品和套餐，显示后关闭加载遮罩（在后台任务中执行）
        /// </summary>
        private void LoadGoodsDataSource()
        {
            // getParamter must run first, because it fills IsDetermineActive and
            // m_selectItemsTypeShow, which the next call passes to CommodityManger.
            getParamter();
            CommodityManger.loadAllProductInfoList(IsDetermineActive, m_selectItemsTypeShow, false);
            _allProductInfoList = new List<AllProductInfoModel>(CommodityManger.AllProductInfoList);
            // BeginInvoke queues the work without blocking this background task. The mask is
            // collapsed only after the new list is bound, so the user never sees an empty grid
            // without the mask.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(_allProductInfoList);
                if (LoadingMask != null)
                {
                    LoadingMask.Visibility = System.Windows.Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// 清除上一位客人已选的商品
        /// </summary>
        private void RemoveTempLoadedProductinfoList()
        {
            // Clearing in place keeps the same instance bound and raises a reset notification
            // instead of replacing the collection.
            SellProductInfoList.Clear();
        }

        /// <summary>
        /// 鼠标按下预处理：触控笔按下位置与事件位置不同视为滑动，标记已处理，不当作点击
        /// </summary>
        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)
            {
                Point mouseDown = e.StylusDevice.GetPosition(this);
                Point mouseUp = e.GetPosition(this);
                // Positions are compared exactly. For example, a stylus that went down at (100,50)
                // and now reports (100,51) counts as a slide, and the click is swallowed before
                // any control sees it.
                if (mouseDown.X != mouseUp.X || mouseDown.Y != mouseUp.Y)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 通知主界面刷新当前房台（手牌模式没有房台，不发送）
        /// </summary>
        private void SendMainScreenMessage()
        {
            if (_roomInfo != null)
            {
                ElmeVia.Modules.BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(_roomInfo.pk);
            }
        }

        /// <summary>
        /// 隐藏字符串的取值：本程序不解码，原样返回键
        /// </summary>
        private static string Z7YIb4lB(string key)
        {
            return key;
        }

        /// <summary>
        /// 商品类型加载后（后台线程）在界面线程上显示第一页小类并选中第一个
        /// </summary>
        private void IsSelectGoodType()
        {
            // Invoke is synchronous, so the calling background thread waits until
            // UpdateXListGoodType has run on the UI thread.
            this.Dispatcher.Invoke(new Action(UpdateXListGoodType));
        }

        /// <summary>
        /// 隐藏加载遮罩
        /// </summary>
        private void HideWaitWindow()
        {
            if (LoadingMask != null)
            {
                LoadingMask.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 验牌前清除上一张手牌的消费列表
        /// </summary>
        private void BeforeHandSearch()
        {
            // The hand and its item list are cleared before the totals are recomputed, so the
            // count and total match the empty list while the next hand plate is being checked.
            _handInfo = null;
            PrestoreItemList.Clear();
            UpdateCountAndTotal();
        }

        /// <summary>
        /// 显示手牌账单的消费列表（账单号取自当前手牌）
        /// </summary>
        private void ShowBillList(string billNo)
        {
            // The list is reloaded before UpdateCountAndTotal runs, which ensures the totals are
            // computed from the refreshed items.
            GetPrestoreItemList();
            UpdateCountAndTotal();
        }

        /// <summary>
        /// 窗体激活时焦点回到商品搜索框
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            this.txtSearch.GetFocus();
        }

        private List<base_room_Info> _roomInfoList = null;
        private List<emp_staff_info> _staffInfoList = new List<emp_staff_info>();



        #endregion

        
        /// <summary>
        /// Property  [数量]
        /// </summary>
        private int _quantity = 0;
        /// <summary>
        /// The last search text, kept alongside m_lastSearchInputTime for the delayed search.
        /// </summary>
        private string _lastSearchText = "";
        /// <summary>
        /// 接口  [清空界面信息]
        /// </summary>
        public System.Action delegateClearBillsUIInfo = null;
        /// <summary>
        /// Written by BathHallAloneWindow_IndexChanged. It is -1 when nothing is selected or the
        /// selection is not in PrestoreItemList.
        /// </summary>
        private int _currentIndex = 0;
        private string[] _searchKeys = null;
        private PatternType _patternType = default(PatternType);
        private base_hand_info _handInfo = null;
        private emp_staff_info _staffInfo = null;
        private bool _isSelf = false;
        private bool _isLineUp = false;
        private mem_data _memData = null;
        public int m_iLastShowType = -1;
        private string _selectedTypeCode = "";
        public ViewState CurrentViewState = ViewState.ViewShow;
        private GoodTypeItem _lastSelectGoodType = null;
        /// <summary>
        /// The page index of the sub-category bar starts at 1. _totalPages decides whether
        /// SetBarGoodTypeVisible shows the paging buttons.
        /// </summary>
        private int _currentPage = 1;
        private int _totalPages;
        /// <summary>
        /// These click-tracking fields are static, so their values are shared by every open
        /// instance of this window.
        /// </summary>
        private static DateTime _lastClickTime;
        private static string _lastClickKey;
        private static bool _isClickHandled;

      
        #region Property    [公用方法]

        /// <summary>
        /// 上次按分辨率算出的小类字号、小类栏高、选中小类栏高（与新值相同时不再改绑定属性）
        /// </summary>
        private double m_lastSubClassFontSize;
        private double m_lastSubClassBarHeight;
        private double m_lastSubSelectedClassBarHeight;
        /// <summary>
        /// 搜索框最后一次输入的时间（输入停止两秒后才执行搜索）
        /// </summary>
        private DateTime m_lastSearchInputTime;
        /// <summary>
        /// 关闭时已写过退出日志（Window_Closed 不再补记）
        /// </summary>
        private bool m_exitLogWritten = false;
        /// <summary>
        /// 公共包房界面：结账或关闭后重置界面
        /// </summary>
        private bool m_isSelfService = false;
        /// <summary>
        /// 本次已下单（关闭时不再询问未下单项目）
        /// </summary>
        private bool m_orderPlaced = false;
        /// <summary>
        /// 商品类别授权开关（参数 i_select_Items_type_show，1 为只显示授权的类别）与授权的类别主键（参数 v_select_Items_type_show）
        /// </summary>
        private int IsDetermineActive = 0;
        private string[] GoodsTypeList = null;
        private string m_selectItemsTypeShow = null;
        /// <summary>
        /// 项目显示角色（参数 i_show_item_role）
        /// </summary>
        private int m_showItemRole = 0;
        /// <summary>
        /// 1 为包区（显示全部客人的数据），其他为单间
        /// </summary>
        private int _isHandRoom = 0;
        /// <summary>
        /// 开台是否带服务员（参数 i_open_table_is_server_staff）
        /// </summary>
        private string is_server_staff = null;
        /// <summary>
        /// 搜索后已选中第一项，回车直接加入
        /// </summary>
        private bool IsSelectAddProductInfoModelList = false;
        /// <summary>
        /// Also static and shared between instances, unlike the instance fields above.
        /// </summary>
        private static int firstClickTime;
        private static DateTime lastLoadTime;
        private static string SearchBoxTextContent;
        private static bool IsSelectMemberMini;

        /// <summary>
        /// Reset to false by each LoadBathHallAloneData call, so a new guest does not start in
        /// global search.
        /// </summary>
        private bool isGlobalSearch = false;
        private bool _isRefreshing = false;
        public bool bMultipleSelected = false;
        #endregion

        /// <summary>
        /// 上菜：把选中的商品或项目加到账单（与商品列表点选同一操作）
        /// </summary>
        private void BtnAddGood_Click(object sender, RoutedEventArgs e)
        {
            // Passes null, so the add uses the current selection rather than a specific item.
            AddGoodsInList(null);
        }

        /// <summary>
        /// 重新读取当前会员（消费后余额与消费金额已变）
        /// </summary>
        private void GetVipConsumeSpendMoney()
        {
            if (_memData != null)
            {
                // Reloads the member by primary key and replaces the cached _memData, so later
                // reads see the updated balance. Without a member, nothing is read.
                _memData = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel(_memData.pk);
            }
        }
        #region 界面参数与状态

        /// <summary>
        /// 快捷键命令（ShortCutKeysToolStripManager.responseShortcutKey 返回的功能编码，每个编码为自身名称）
        /// </summary>
        private static class KeyBoardOperateTag
        {
            /// <summary>
            /// Each value equals its own name, so the string returned for a shortcut can be
            /// compared directly against these constants.
            /// </summary>
            public const string OrderInformationSettingsAdd = "OrderInformationSettingsAdd";
            public const string OrderInformationSettingsDec = "OrderInformationSettingsDec";
            public const string OrderInformationSettingsDelete = "OrderInformationSettingsDelete";
            public const string OrderInformationSettingsUpdate = "OrderInformationSettingsUpdate";
            public const string OrderInformationSettingsGive = "OrderInformationSettingsGive";
            public const string OrderInformationSettingsReturn = "OrderInformationSettingsReturn";
            public const string OrderInformationSettingsChangeRoom = "OrderInformationSettingsChangeRoom";
            public const string OrderInformationSettingsReplace = "OrderInformationSettingsReplace";
            public const string OrderInformationSettingsExecute = "OrderInformationSettingsExecute";
            public const string OrderInformationSettingsOperate = "OrderInformationSettingsOperate";
            public const string OrderInformationSettingsClear = "OrderInformationSettingsClear";
        }

        /// <summary>
        /// 附加产品的列表类型（bill_prestore_item.i_item_list_type）：主产品与其附加子产品（子产品的 i_main_fk 为主产品的 i_item_id）
        /// </summary>
        private static class BillPrestoreItem_ListType
        {
            /// <summary>
            /// As with the shortcut tags, each value is the same text as its identifier and is
            /// matched against i_item_list_type.
            /// </summary>
            public const string 放置下面附加 = "放置下面附加";
            public const string 附加子产品 = "附加子产品";
        }

        /// <summary>
        /// 钟单操作（EmpMcbManager.AddEmpServeItem 的状态：1 为上钟）
        /// </summary>
        private enum emp_serve_item_operation_type
        {
            接牌报钟 = 1
        }

        /// <summary>
        /// 按当前模式绑定界面：房台模式显示房台账单，其他模式验牌并显示手牌账单；自助（公共包房）界面下单后重置界面
        /// </summary>
        private void SetCurrentOperationPattern()
        {
            // Copied again on every call, so it always follows the _isSelf passed to the most
            // recent LoadBathHallAloneData.
            m_isSelfService = _isSelf;
            // Room binding needs both the room pattern and a room. RoomPattern with a null
            // _roomInfo goes to HandleOpen like any other pattern.
            if (_patternType == PatternType.RoomPattern && _roomInfo != null)
            {
                BindControlData();
                GetPrestoreItemList();
            }
            else
            {
                HandleOpen();
            }
        }

        /// <summary>
        /// 读取系统参数：商品类别授权与项目显示角色
        /// </summary>
        private void EachSystemStatus()
        {
            getParamter();
        }

        /// <summary>
        /// 判断工号：未带员工进入时，员工（非管理员）登录以登录员工作为本界面的营业员
        /// </summary>
        private void JudgeJobNumber()
        {
            // The logged-in employee is used only when no staff was passed in, the login is not a
            // minister account, and an employee is actually logged in. For example, a minister
            // login with no staff passed leaves _staffInfo null, which hides the popup.
            if (_staffInfo == null && !VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLoginMinister && VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLoginEmp != null)
            {
                _staffInfo = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLoginEmp;
            }
            // The popup and its text are rebuilt from the final _staffInfo, whether it was passed
            // in or taken from the login.
            empInfoPop.IsOpen = _staffInfo != null;
            txtEmpInfo.Text = _staffInfo == null ? "" : "营业员：" + _staffInfo.v_no + "-" + _staffInfo.v_name + "  ";
        }

        /// <summary>
        /// 读取开台服务员参数（i_open_table_is_server_staff）
        /// </summary>
        private void SetSystemServiceTaxInfo()
        {
            // Stored as the raw parameter string. It is not parsed into a number here.
            is_server_staff = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_open_table_is_server_staff);
        }

        /// <summary>
        /// 小类栏翻页按钮：多于一页时显示
        /// </summary>
        private void SetBarGoodTypeVisible()
        {
            // With two or more pages both arrows show. With one page, or with 0 before any count
            // has been made, both are collapsed.
            Visibility visibility = _totalPages > 1 ? Visibility.Visible : Visibility.Collapsed;
            btnTurnLeft.Visibility = visibility;
            btnTurnRight.Visibility = visibility;
        }

        /// <summary>
        /// 记下选中项目的序号
        /// </summary>
        private void BathHallAloneWindow_IndexChanged()
        {
            // IndexOf returns -1 when the selection is null or not in the list.
            _currentIndex = PrestoreItemList.IndexOf(PrestoreItemSelect);
        }

        /// <summary>
        /// 下单时是否开始技师计时（参数 i_check_noAutomatic_theClock“未启用时钟前允许技师计时”为 1）
        /// </summary>
        private bool IsCheckNoAutomaticClockOn()
        {
            // Only the exact string "1" turns this on. Any other value, including null, returns
            // false.
            return ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_check_noAutomatic_theClock) == "1";
        }

        #endregion
    }
}

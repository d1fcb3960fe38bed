/*
 * Code-behind for a WPF window where front-desk staff view and change the consumption items of a
 * room or table bill, or of a hand tag. The constructor reads settings and shortcut captions. One
 * of three LoadConsumptionWindow overloads then resets the per-bill state (pattern, room, hand,
 * employee, member) and calls load_no_permissions and loadBaseData. afterLoaded runs from the
 * Loaded event the first time the window is shown; after that, the overloads call it directly.
 * Bound properties raise OnPropertyChanged so the XAML can rebind. Scanner input uses the static
 * lastOperateTime and isOperating flags, which all instances share, and waits for 500 ms without
 * input before running a search on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.VersionManager;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.FrontDeskViews;
using System.Windows.Threading;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.Loadings;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        #region 加载静态变量
        /// <summary>
        /// 导入物品的方法，外部使用
        /// </summary>
        public static SellProductModelListDelegate sellProductModelListDelegate = null;

        /// <summary>
        /// Static, so every open instance shares it: an input counts as finished once 500 ms have
        /// passed since this time, as read by WaitForScanInputEnd and CheckScanInput.
        /// </summary>
        private static DateTime lastOperateTime;

        /// <summary>
        /// Static flag for scan input that has not been handled yet; whichever of
        /// WaitForScanInputEnd or the CheckScanInput task clears it first stops the other from
        /// searching.
        /// </summary>
        private static bool isOperating = false;
        #endregion

        #region 定义变量

        /// <summary>
        /// 是否加载的时候查询
        /// </summary>
        private bool isLoaded = true;


        /// <summary>
        /// 是否点击查询按钮查询
        /// </summary>
        private bool btnSearchSelect = false;


        /// <summary>
        /// 是否加载xaml完成
        /// </summary>
        private bool isLoadedXaml = false;

        /// <summary>
        /// 查询时候的计时器
        /// </summary>
        private DateTime selectTimeDatetime = DateTime.Now;

        /// <summary>
        /// 折扣方案数据
        /// </summary>
        private List<base_hand_info> listHandDiscountInfos = null;
        /// <summary>
        /// 商品列表
        /// </summary>
        ObservableCollection<AllProductInfoModel> AllProductInfoModelList_ = new ObservableCollection<AllProductInfoModel>();

        /// <summary>
        /// 总的数量
        /// </summary>
        private List<AllProductInfoModel> listAllProductInfoAll = new List<AllProductInfoModel>();

        /// <summary>
        /// 菜品的显示
        /// </summary>

        private List<AllProductInfoModel> ProductInfoModelListOut = new List<AllProductInfoModel>();


        /// <summary>
        /// 物品类型
        /// </summary>
        private AllProductInfoModel _ProductInfoModel = null;

        /// <summary>
        /// 消费信息
        /// </summary>
        private ObservableCollection<SellProductInfoModel> _SellProductInfoModels = new ObservableCollection<SellProductInfoModel>();


        #endregion
        /// <summary>
        /// 物品列表信息
        /// </summary>
        public ObservableCollection<AllProductInfoModel> AllProductInfoModelList
        {
            get
            {
                return AllProductInfoModelList_;
            }
            set
            {
                // Swapping in a new collection must raise the notification so the bindings pick up
                // the new instance; adds and removes on the same instance are already reported by
                // ObservableCollection itself.
                AllProductInfoModelList_ = value;
                this.OnPropertyChanged(string.Intern("AllProductInfoModelList"));
            }
        }
        /// <summary>
        /// 消费信息
        /// </summary>
        public ObservableCollection<SellProductInfoModel> SellProductInfoList
        {
            get
            {
                return _SellProductInfoModels;
            }
            set
            {
                _SellProductInfoModels = value;
                this.OnPropertyChanged(string.Intern("SellProductInfoList"));
            }
        }
        /// <summary>
        /// 物品分类
        /// </summary>
        private ObservableCollection<TreeViewModel> _GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get
            {
                return _GoodsTypeTreeLists;
            }
            set
            {
                _GoodsTypeTreeLists = value;
                this.OnPropertyChanged(string.Intern("GoodsTypeTreeLists"));
            }
        }

        /// <summary>
        /// 历史菜牌信息列表
        /// </summary>
        private ObservableCollection<PrestoreItemModel> _PrestoreItemList = new ObservableCollection<PrestoreItemModel>();
        /// <summary>
        /// 历史菜牌信息
        /// </summary>
        public ObservableCollection<PrestoreItemModel> PrestoreItemList
        {
            get
            {
                // Each read of this property, including a rebind after OnPropertyChanged, scrolls
                // the selected-items grid to its last row when the list has items, so newly added
                // items come into view.
                if (_PrestoreItemList.Count > 0)
                {
                    // Reaches the DataGrid's ScrollViewer through its first visual child; if that
                    // child is not a Decorator or its child is not a ScrollViewer, the scroll is
                    // skipped.
                    Decorator border = VisualTreeHelper.GetChild(this.dataGridSelectItemList, 0) as Decorator;
                    if (border != null)
                    {
                        ScrollViewer scrollViewer = border.Child as ScrollViewer;
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToEnd();
                        }
                    }
                }
                return _PrestoreItemList;
            }
            set
            {
                _PrestoreItemList = value;
                this.OnPropertyChanged(string.Intern("PrestoreItemList"));
            }
        }

        /// <summary>
        /// 历史菜牌信息列表
        /// </summary>
        private PrestoreItemModel _PrestoreItemSelect = new PrestoreItemModel();
        /// <summary>
        /// 历史菜牌信息
        /// </summary>
        public PrestoreItemModel PrestoreItemSelect
        {
            get
            {
                return _PrestoreItemSelect;
            }
            set
            {
                // Before the new selection is stored, selectDish takes the dish key of the item
                // that was selected until now; for example, selecting A and then B leaves A's key
                // in selectDish.
                if (_PrestoreItemSelect!=null&&_PrestoreItemSelect.BillPrestoreItem!=null)
                {
                    selectDish = _PrestoreItemSelect.BillPrestoreItem.v_dishes_key;
                }
                _PrestoreItemSelect = value;
                this.OnPropertyChanged(string.Intern("PrestoreItemSelect"));
            }
        }

        /// <summary>
        /// 信息的桌号
        /// </summary>
        private string _lbRoomTableNo = string.Empty;

        public string LbRoomTableNo
        {
            get
            {
                return _lbRoomTableNo;
            }
            set
            {
                _lbRoomTableNo = value;
                this.OnPropertyChanged(string.Intern("LbRoomTableNo"));
            }
        }
        /// <summary>
        /// 消费商品的信息
        /// </summary>
        public AllProductInfoModel ProductInfoModel
        {
            get
            {
                return _ProductInfoModel;
            }
            set
            {
                _ProductInfoModel = value;
                this.OnPropertyChanged(string.Intern("ProductInfoModel"));
            }
        }
        /// <summary>
        /// 显示物品编号
        /// </summary>
        private Visibility _showItemNo = Visibility.Visible;

        public Visibility ShowItemNo
        {
            get
            {
                return _showItemNo;
            }
            set
            {
                _showItemNo = value;
                this.OnPropertyChanged(string.Intern("ShowItemNo"));
            }
        }
        /// <summary>
        /// 显示物品售价
        /// </summary>
        private Visibility _showItemPrice = Visibility.Visible;

        public Visibility ShowItemPrice
        {
            get
            {
                return _showItemPrice;
            }
            set
            {
                _showItemPrice = value;
                this.OnPropertyChanged(string.Intern("ShowItemPrice"));
            }
        }


        /// <summary>
        /// 显示物品大小的宽度
        /// </summary>
        private int _ShowItemSizeWidth = 120;

        public int ShowItemSizeWidth
        {
            get
            {
                return _ShowItemSizeWidth;
            }
            set
            {
                _ShowItemSizeWidth = value;
                this.OnPropertyChanged(string.Intern("ShowItemSizeWidth"));
            }
        }
        /// <summary>
        /// 显示物品大小的高度
        /// </summary>
        private int _ShowItemSizeHeight = 70;

        public int ShowItemSizeHeight
        {
            get
            {
                return _ShowItemSizeHeight;
            }
            set
            {
                _ShowItemSizeHeight = value;
                this.OnPropertyChanged(string.Intern("ShowItemSizeHeight"));
            }
        }
        /// <summary>
        /// 商品的窗口宽度
        /// </summary>
        private int _ShowChildWidth = 130;

        public int ShowChildWidth
        {
            get
            {
                return _ShowChildWidth;
            }
            set
            {
                _ShowChildWidth = value;
                this.OnPropertyChanged(string.Intern("ShowChildWidth"));
            }
        }
        /// <summary>
        /// 商品的窗口高度
        /// </summary>
        private int _ShowChildHeight = 80;

        public int ShowChildHeight
        {
            get
            {
                return _ShowChildHeight;
            }
            set
            {
                _ShowChildHeight = value;
                this.OnPropertyChanged(string.Intern("ShowChildHeight"));
            }
        }
        /// <summary>
        /// 物品名称字号
        /// </summary>
        private int _itemNameFontSize = 16;

        public int ItemNameFontSize
        {
            get
            {
                return _itemNameFontSize;
            }
            set
            {
                _itemNameFontSize = value;
                this.OnPropertyChanged(string.Intern("ItemNameFontSize"));
            }
        }
        /// <summary>
        /// 物品价格的字号
        /// </summary>
        private int _itemPriceFontSize = 16;

        public int ItemPriceFontSize
        {
            get
            {
                return _itemPriceFontSize;
            }
            set
            {
                _itemPriceFontSize = value;
                this.OnPropertyChanged(string.Intern("ItemPriceFontSize"));
            }
        }
        /// <summary>
        /// InitializeComponent must run first because windowLoad and the focus call use named
        /// controls. isLoadedXaml is set last so that the Loaded handler runs afterLoaded exactly
        /// once for this first showing.
        /// </summary>
        public RoomTableConsumptionWindow()
        {
            InitializeComponent();
            if (LoadingMask != null)
                LoadingMask.Visibility = Visibility.Visible;
            windowLoad();
            this.txtSearch.Focus();//第一次加载好文本框之后将鼠标焦点移到文本框上
            isLoadedXaml = true;//加载完成之后程序才可以正常加载
        }

        /// <summary>
        /// 底部操作按钮点击事件（增菜、减菜、删菜、修改、赠送、退菜、换台、调换），与快捷键执行同一操作
        /// </summary>
        private void OperationButton_Click(object sender, RoutedEventArgs e)
        {
            // Sender is cast to FrameworkElement and dispatched by its Name; an unknown name or a
            // non-element sender does nothing. These are the same buttons load_no_permissions
            // disables when the operator lacks the right.
            FrameworkElement button = sender as FrameworkElement;
            if (button == null)
            {
                return;
            }
            switch (button.Name)
            {
                case "btnAdd":
                    UpdateNumorReduceNum(true);
                    break;
                case "btnDec":
                    UpdateNumorReduceNum(false);
                    break;
                case "btnDel":
                    DeleteItem();
                    break;
                case "btnUpdate":
                    UpdateItem();
                    break;
                case "btnGive":
                    GiveOrCancelGiveSelectedItem();
                    break;
                case "btnReturn":
                    RefundSelectedItem();
                    break;
                case "btnChangeRoom":
                    TransferItem();
                    break;
                case "btnReplace":
                    replacedEmp();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 当前窗台的信息
        /// </summary>
        public base_room_Info m_CurrentRoomModel = null;
        /// <summary>
        /// 离开房间队列的方法
        /// </summary>
        public Action delegateClearBillsUIInfo = null;
        /// <summary>
        /// Set only by the cross-bill overload; the other two overloads reset it to false.
        /// </summary>
        public bool bMultipleSelected = false;

        /// <summary>
        /// Read by loadBaseData to hide the checkout button, so it must be set before loadBaseData
        /// runs.
        /// </summary>
        public bool collapsedCheckOut = false;

        /// <summary>
        /// 当前的模式
        /// </summary>
        private PatternType patternType;
        /// <summary>
        /// 房间信息
        /// </summary>
        private RoomInforClass RoomInfoModel = null;
        /// <summary>
        /// 房间信息列表
        /// </summary>
        private ObservableCollection<RoomInforClass> RoomInforClassList = null;
        /// <summary>
        /// 当前的员工信息
        /// </summary>
        public emp_staff_info m_CurrentEmpModel = null;



        /// <summary>
        /// 批量加载访问
        /// </summary>
        public void LoadConsumptionWindow(PatternType pattern, base_room_Info room, base_hand_info hand, emp_staff_info emp, bool hasCheckOut)
        {
            //调用UI展示
            collapsedCheckOut = hasCheckOut;

            // collapsedCheckOut is assigned above this call because loadBaseData reads it;
            // permissions and base data are loaded before the bill state is reset below.
            load_no_permissions();
            loadBaseData();
            if (LoadingMask != null)
                LoadingMask.Visibility = Visibility.Visible;
            // A fresh collection goes through the setter, so the grid drops the previous bill's
            // items.
            PrestoreItemList = new ObservableCollection<PrestoreItemModel>();
            patternType = pattern;
            m_CurrentRoomModel = room;
            base_hand_info_model = hand;
            RoomInfoModel = null;
            RoomInforClassList = null;
            bMultipleSelected = false;
            delegateClearBillsUIInfo = null;
            this.lbMember.Content = "";
            this.lbHandNo.Content = "";
            this.lbGroupHandNo.Content = "";
            this.TextBoxMark.Text = "";
            this.TextBoxHandNo.Text = "";
            m_CurrentEmpModel = emp;
            Other_MemberInfo = null;
            // isLoadedXaml is false only after the Loaded handler has already run, meaning the
            // window is being reused, so afterLoaded runs here; on the first showing the Loaded
            // handler runs it instead.
            if (!isLoadedXaml)
            {
                afterLoaded();

            }
            this.txtSearch.Focus();
        }
        /// <summary>
        /// 当前用户信息
        /// </summary>
        private mem_data Other_MemberInfo = null;
        /// <summary>
        /// 相关手牌的信息,账单的手牌信息
        /// </summary>
        private base_hand_info base_hand_info_model = null;
        /// <summary>
        /// 将要转台的信息
        /// </summary>
        private List<base_room_Info> roomLists = null;
        /// <summary>
        /// 服务员信息
        /// </summary>
        private List<emp_staff_info> employeeModelLists = new List<emp_staff_info>();


        /// <summary>
        /// 单个账单的加载
        /// </summary>
        public void LoadConsumptionWindow(base_room_Info room, RoomInforClass roomClass, emp_staff_info emp, ObservableCollection<RoomInforClass> roomClassList)
        {
            //调用UI展示
            load_no_permissions();
            collapsedCheckOut = false;
            loadBaseData();
            if (LoadingMask != null)
                LoadingMask.Visibility = Visibility.Visible;
            PrestoreItemList = new ObservableCollection<PrestoreItemModel>();
            patternType = PatternType.RoomPattern;
            m_CurrentRoomModel = room;
            // With no hand, afterLoaded builds its log text from the room's number and name.
            base_hand_info_model = null;
            m_CurrentEmpModel = emp;
            collapsedCheckOut = false;
            RoomInfoModel = roomClass;
            RoomInforClassList = roomClassList;
            bMultipleSelected = false;
            delegateClearBillsUIInfo = null;
            this.lbMember.Content = "";
            Other_MemberInfo = null;
            if (!isLoadedXaml)
            {
                afterLoaded();
            }
            this.txtSearch.Focus();
        }
        /// <summary>
        /// 当前的账单号
        /// </summary>
        private int iCurrentBillDataID = 0;

        /// <summary>
        /// 当前的账单信息
        /// </summary>
        private bill_order_data currentBillOrder = null;

        /// <summary>
        /// 当前房间的信息
        /// </summary>
        private string v_dd_no = "";
        /// <summary>
        /// 账单关联的房台（没有当前房台时用它的房号、名称和账单号）
        /// </summary>
        private base_room_Info m_OrderRoomRelationInfo = null;
        /// <summary>
        /// 商品显示方式（参数，1 为按授权类别显示）与授权类别，和上次加载商品时的类别参数
        /// </summary>
        private int m_ProductLoadType = 0;
        private string m_ProductLoadParam = null;
        private string m_lastProductLoadParam = null;
        /// <summary>
        /// 商品类别树
        /// </summary>
        private ObservableCollection<TreeViewModel> m_GoodsTypeTreeList = null;

        /// <summary>
        /// 窗体初始加载：读取商品显示类型参数，设置快捷键按钮标题
        /// </summary>
        private void windowLoad()
        {
            readSetting();
            LoadShortcutKeyCaptions();
        }

        /// <summary>
        /// 加载所有商品（按显示顺序），并重建分类树
        /// </summary>
        private void 加载所有商品()
        {
            // OrderBy is stable, so products with equal ShotNum keep their source order; ToList
            // takes a snapshot, so later changes to CommodityManger's list do not reach this
            // window until the method runs again. The category tree is reset to an empty
            // collection.
            listAllProductInfoAll = CommodityManger.AllProductInfoList.OrderBy(c => c.ShotNum).ToList();
            m_GoodsTypeTreeList = new ObservableCollection<TreeViewModel>();
        }
        /// <summary>
        /// 账单的全部手牌与当前选中的手牌
        /// </summary>
        private List<base_hand_info> m_HandModelsList = null;
        private base_hand_info m_HandSelectModel = null;
        /// <summary>
        /// 最后一次输入的时间与延时任务是否在运行（所有窗口共用）
        /// </summary>
        private static DateTime m_LastInputTime;
        /// <summary>
        /// Static, so the delay-task flag is shared by every instance of this window.
        /// </summary>
        private static bool m_IsDelayTaskRunning = false;
        /// <summary>
        /// 已下单，关闭时不再询问
        /// </summary>
        private bool m_submitStarted = false;
        /// <summary>
        /// 上一次触摸的时间戳（两次间隔小于 500 毫秒算双击）
        /// </summary>
        private int m_lastTouchTimestamp = 0;
        /// <summary>
        /// 选中项目的菜品键
        /// </summary>
        private string m_SelectedDishesKey = null;
        /// <summary>
        /// 关闭时不删除服务器账单、不写日志
        /// </summary>
        private bool m_SkipClosedHandling = false;
        /// <summary>
        /// 当前语言代码
        /// </summary>
        private string m_LanguageCodes = null;
        /// <summary>
        /// 刷新后重新选中的项目：账单号、项目名称、技师号
        /// </summary>
        private string ddBH = null;
        private string dddBH = null;
        private string dddMC = null;
        /// <summary>
        /// 查询的时候那个菜名
        /// </summary>
        string selectDish = "";

        /// <summary>
        /// 跨账单的加载
        /// </summary>
        public void LoadConsumptionWindow(base_room_Info room, Action deleteAction, bool bMultipleSelect)
        {
            //调用UI展示
            load_no_permissions();
            collapsedCheckOut = false;
            loadBaseData();
            if (LoadingMask != null)
                LoadingMask.Visibility = Visibility.Visible;
            PrestoreItemList = new ObservableCollection<PrestoreItemModel>();
            patternType = PatternType.RoomPattern;
            m_CurrentRoomModel = room;
            base_hand_info_model = null;
            delegateClearBillsUIInfo = deleteAction;
            bMultipleSelected = bMultipleSelect;
            m_CurrentEmpModel = null;
            collapsedCheckOut = false;
            RoomInfoModel = null;
            RoomInforClassList = null;
            this.lbMember.Content = "";
            Other_MemberInfo = null;
            if (!isLoadedXaml)
            {
                afterLoaded();
            }
            this.txtSearch.Focus();
        }
        /// <summary>
        /// 是否允许加载权限
        /// </summary>
        private bool isShowToken = false;
        /// <summary>
        /// 批量开房账单等信息
        /// </summary>
        private bool isAllBills = false;
        private void afterLoaded()
        {
            // Logging needs either a room or a hand; with neither, the method goes straight to the
            // visibility and loading steps.
            if (m_CurrentRoomModel != null 
                || base_hand_info_model != null)
            {
                try
                {
                    // The room's bill number wins when a room is present; otherwise the hand's is
                    // used, and the label switches between hand tag number and table number plus
                    // name to match.
                    string room_dd_no = m_CurrentRoomModel == null ? base_hand_info_model.v_dd_no : m_CurrentRoomModel.v_dd_no;
                    string room_info = m_CurrentRoomModel == null ? "手牌编号：" + base_hand_info_model.v_no : "桌台编号：" + m_CurrentRoomModel.v_no + "名称：" + m_CurrentRoomModel.v_name + "号码，";
                    string current_emp = PublicVariables.CurrentLoginEmp == null ? "" : "登录员工：" + PublicVariables.CurrentLoginEmp.v_name + "，员工号：" + PublicVariables.CurrentLoginEmp.v_no + "，";


                    // Any failure while building or writing the log is swallowed by the empty
                    // catch so the window still finishes loading.
                    string content = "成功进入开台费用窗口，" + room_dd_no + room_info + "进入窗口人：" + current_emp;
                    SystemLogger.InsertLoggerToSystem("窗口管理", content, 0);
                    this.btnSearchSelect = false;
                }
                catch { }
            }
            // The kitchen item is shown only when the reception pattern is room-and-hand and this
            // window runs in room pattern.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.RoomPattern)
            {
                this.itemketchen.Visibility = Visibility.Visible;
            }
            windowLoaded();
            // Hides the loading mask that the constructor or the calling overload made visible.
            if (LoadingMask.Visibility != Visibility.Collapsed)
                LoadingMask.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 消费明细商品类型可展开项
        /// </summary>
        private ObservableCollection<TreeViewModel> _SellPoductTypeTreeLists = new ObservableCollection<TreeViewModel>();


        /// <summary>
        /// 这个UI中当前的状态
        /// </summary>
        public ViewState CurrentViewState = ViewState.ViewShow;

        /// <summary>
        /// 加载菜单之前的必要数据
        /// </summary>
        public void loadBaseData()
        {
            // Resets isShowToken for each bill load before the menu is rebuilt.
            isShowToken = false;
            showItemsByType();//加载菜单
            DoubleScreenManager.ShowDoubleScreenAloneView();
            if (collapsedCheckOut)
            {
                this.btnCheckOut.Visibility = Visibility.Collapsed;
            }
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Company)//营销公司管理系统取消变更操作员
            {
                this.btnChangeEmployee.Visibility = Visibility.Collapsed;
            }
            // Only the exact string "1" shows the portion-checkout item; any other value,
            // including null, leaves its visibility as it is.
            string setting_value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout);
            if (setting_value == "1")
            {
                itemPortionCheckOut.Visibility = Visibility.Visible;
            }
            // Replaces the initial field value with the device setting on each load, even when the
            // setting comes back empty.
            PublicStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_is_server_staff);
            设置显示状态();
            LoadFoodIngredients();

        }
        #region 定义变量

        /// <summary>
        /// 商品词典的ID列表
        /// </summary>
        private string[] kspidids;
        private string PublicStr= "public_Order_Productlist";

        /// <summary>
        /// 显示操作员
        /// </summary>
        private int m_iDisplayEmp = 0;
        /// <summary>
        /// 默认不跳转到点餐
        /// </summary>
        public int m_iLastShowType = -1;


        #endregion
        /// <summary>
        /// 隔单时间处理
        /// </summary>
        private string gedanstimefliter = "";
        bool isdcglchulixiaofei = false;
        /// <summary>
        /// 列宽度
        /// </summary>
        string allcoltextfliter = "";

        /// <summary>
        /// Loaded handler: it calls afterLoaded only when the constructor flag is set and then
        /// clears the flag, so later Loaded events do not repeat the work; later loads go through
        /// the LoadConsumptionWindow overloads.
        /// </summary>
        private void afterLoaded(object sender, RoutedEventArgs e)
        {
            if (isLoadedXaml)
            {
                afterLoaded();
                isLoadedXaml = false;
            }
        }

        /// <summary>
        /// 无权限的操作按钮置为不可用（按钮的功能编码，当前操作员没有该权限时）
        /// </summary>
        private void load_no_permissions()
        {
            // The logged-in user's key is read once and reused for each button check.
            int userPk = GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserPK();
            foreach (var button in new[] { btnAdd, btnDec, btnDel, btnUpdate, btnGive, btnReturn, btnChangeRoom, btnReplace, btnPlaceOrder })
            {
                // A button with no FunctionCode is always enabled; otherwise its state is the
                // permission check result. For example, btnDel with a code the operator lacks ends
                // up disabled.
                button.IsEnabled = string.IsNullOrEmpty(button.FunctionCode) || GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CheckCZYQX(button.FunctionCode, userPk);
            }
        }

        /// <summary>
        /// 手牌模式：显示手牌信息栏，载入传入的手牌
        /// </summary>
        private void initHandInfo()
        {
            // Hand mode swaps the room panel for the hand panel.
            topWrapPanelRoom.Visibility = Visibility.Collapsed;
            topWrapPanelHand.Visibility = Visibility.Visible;
            // With a hand, its number goes into the text box and searchHandInfo loads its bill;
            // without one, the detail list is only emptied.
            if (base_hand_info_model != null)
            {
                this.TextBoxHandNo.Text = base_hand_info_model.v_no;
                searchHandInfo(base_hand_info_model);
            }
            else
            {
                initProductInfoData();
            }
        }

        /// <summary>
        /// 载入单据的消费明细；没有单号时清空明细
        /// </summary>
        private void initProductInfoData(string ddNo = null)
        {
            // Cleared first so the previous bill's rows never mix with the new ones.
            PrestoreItemList.Clear();
            if (!string.IsNullOrEmpty(ddNo))
            {
                var items = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(ddNo, false);
                if (items != null)
                {
                    // Rows with i_status 3 are left out. A null modified price, amount or total is
                    // shown as 0; for example, an item with f_amount null appears with ItemAmount
                    // 0.
                    foreach (var item in items.Where(s => s.i_status != 3))
                    {
                        PrestoreItemList.Add(new PrestoreItemModel() { BillPrestoreItem = item, ItemName = item.v_item_name, ItemNo = item.v_item_no, ItemModifyPrice = item.f_modify_price ?? 0, ItemAmount = item.f_amount ?? 0, ItemTotalPrice = item.f_total_money ?? 0 });
                    }
                }
            }
            // Runs even when no bill number was given, so the bound grid and totals reflect the
            // emptied list.
            UpPagePrestoreItem();
        }

        /// <summary>
        /// 刷新消费明细页面：通知明细列表并重算数量与金额
        /// </summary>
        private void UpPagePrestoreItem()
        {
            // Raising the notification makes the binding read PrestoreItemList again, and that
            // getter scrolls the grid to its last row.
            this.OnPropertyChanged(string.Intern("PrestoreItemList"));
            RefreshCountAndTotal();
        }

        /// <summary>
        /// 刷新手牌信息栏：当前选中的手牌与账单的全部手牌（最多显示 4 个）
        /// </summary>
        private void UpDataHand()
        {
            topWrapPanelRoom.Visibility = Visibility.Collapsed;
            topWrapPanelHand.Visibility = Visibility.Visible;
            // A null selection shows an empty label.
            this.lbHandNo.Content = m_HandSelectModel == null ? "" : m_HandSelectModel.v_no;
            string zuHaoStr = "";
            if (m_HandModelsList != null && m_HandModelsList.Count > 0)
            {
                // Shows at most the first four hand numbers, and appends ",..." when there are
                // more; for example, six hands A1 to A6 give "A1,A2,A3,A4,...". A null or empty
                // list gives an empty label.
                zuHaoStr = string.Join(",", m_HandModelsList.Take(4).Select(h => h.v_no));
                if (m_HandModelsList.Count > 4)
                {
                    zuHaoStr += ",...";
                }
            }
            this.lbGroupHandNo.Content = zuHaoStr;
        }

        /// <summary>
        /// 载入点单用的商品、服务与套餐基础资料（五分钟内已载入的不再重读）
        /// </summary>
        private void LoadFoodIngredients()
        {
            CommodityManger.LoadItemsInfo(false, false);
        }

        /// <summary>
        /// 设置当前房间使用时间：房台还没有开台时间时，以现在为开台时间
        /// </summary>
        private void SetRooomUsedtime()
        {
            // The opening time is set only if the room has none, so an existing time is kept. The
            // new time is saved through UpdateRoomInfo.
            if (m_CurrentRoomModel != null && m_CurrentRoomModel.t_kaitai_time == null)
            {
                m_CurrentRoomModel.t_kaitai_time = DateTime.Now;
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(m_CurrentRoomModel);
            }
        }

        /// <summary>
        /// 通知服务器本终端正在操作此账单；账单已在别处操作时关闭窗口
        /// </summary>
        private void NoticeServerBillLock(string ddNo)
        {
            var billStatus = VeltaVia.Modules.ServiceManager.SiteBillManager.NoticeServerBillStatus(ddNo, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.StillBilling);
            // A Successful reply to the StillBilling notice is handled as the bill already being
            // in use elsewhere: the user is told and the window closes.
            if (billStatus == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Successful)
            {
                MessageBoxHelper.Show("账单正在其他地方操作!", "提示");
                this.Close();
            }
        }

        /// <summary>
        /// 结账后窗口仍打开时，重新载入消费明细继续点单
        /// </summary>
        public void RestoreConsumptionWindow()
        {
            // Reloads the bill's products first so that the counts and totals are calculated from
            // the restored list; focus returns to the search box for the next entry.
            TemplateBillProduct();
            RefreshCountAndTotal();
            this.txtSearch.Focus();
        }

        /// <summary>
        /// 关闭后刷新主界面的房台状态（在后台线程调用，交给主界面的线程执行）
        /// </summary>
        private void RefreshRoomTableStatus()
        {
            try
            {
                // If the main view is not the room-table front window, nothing is refreshed.
                var mainWindow = PublicVariables.MainView as VeltaVia.Views.FrontDeskViews.FrontDeskViews.RoomTableModelFrontMainWindow;
                if (mainWindow != null)
                {
                    // Invoke blocks the calling thread until the main window's UI thread has run
                    // the refresh; any exception is swallowed below.
                    mainWindow.Dispatcher.Invoke(new Action(mainWindow.UpdateTableInfoListUIControl));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 扫码输入中再次按键：等到上一次输入结束（500 毫秒无输入）
        /// </summary>
        private void WaitForScanInputEnd()
        {
            // Blocks the calling thread in 50 ms steps until 500 ms have passed since the last
            // input; for example, a call 200 ms after the last key waits about 300 ms. Clearing
            // the flag afterwards makes any pending CheckScanInput task return without searching.
            while (isOperating && lastOperateTime.AddMilliseconds(500) > DateTime.Now)
            {
                System.Threading.Thread.Sleep(50);
            }
            isOperating = false;
        }

        /// <summary>
        /// 扫码输入结束（500 毫秒无输入）后按输入的内容查询商品
        /// </summary>
        private void CheckScanInput()
        {
            // Runs on a thread-pool task. lastOperateTime is re-read on each pass, so every new
            // keystroke pushes the search back by another 500 ms.
            System.Threading.Tasks.Task.Run(() =>
            {
                while (lastOperateTime.AddMilliseconds(500) > DateTime.Now)
                {
                    System.Threading.Thread.Sleep(50);
                }
                // When several tasks were started by rapid input, only the first to pass this
                // check searches; the rest find the flag already cleared and return.
                if (!isOperating)
                {
                    return;
                }
                isOperating = false;
                // txtSearch is a UI control, so the search is queued onto the window's dispatcher
                // instead of running on the task thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Text that is empty or only whitespace starts no search; the handler receives
                    // null event args.
                    if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                    {
                        txtSearch_OnSearch(txtSearch, null);
                    }
                }));
            });
        }
    }
}

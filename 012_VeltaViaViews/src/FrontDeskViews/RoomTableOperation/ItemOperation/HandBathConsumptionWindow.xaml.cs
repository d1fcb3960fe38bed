/*
 * Runs the consumption screen where items are ordered against a hand card or a room/table, with
 * bindable collections and display settings for the product grid and the consumption list. On load
 * the window reads device settings, loads goods types and control state, then branches on
 * m_PatternType: room mode builds the room view and focuses search, and hand mode validates the
 * preset hand card and loads its bill. After that it loads and sorts the shared product list and
 * binds it. In hand mode the read button, the Enter key and barcode search all go through
 * readHandNumber. That method clears the screen, releases the previous server bill, looks up the
 * card, checks its status and hand type, loads any member from the bill and then loads the bill's
 * consumption list. m_CurrentHnadModel, m_CurrentMemberModel, PrestoreItemList and
 * PrestoreItemSelect are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using GarviTro;
using VeltaVia.Modules.ServiceManager;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 消费消费界面
    /// 台号房号&手牌号消费界面
    /// 存在【开房消费、汇总结账、台号消费、手牌消费、快餐消费】
    /// </summary>
    public partial class HandBathConsumptionWindow : FenteTia.Template.WindowBase, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        #region 属性

        /// <summary>
        /// Backing store for the bound product collection. Loaded replaces it with one built from
        /// the shared product list after that list is sorted by ShotNum.
        /// </summary>
        private ObservableCollection<VallaNia.Models.Model.AllProductInfoModel> _allProductInfoModelList = new ObservableCollection<VallaNia.Models.Model.AllProductInfoModel>();
        /// <summary>
        /// 所有商品的数据集合
        /// </summary>
        public ObservableCollection<VallaNia.Models.Model.AllProductInfoModel> AllProductInfoModelList
        {
            get
            {
                return _allProductInfoModelList;
            }

            set
            {
                _allProductInfoModelList = value;
                // Notifies with the property name from StringTable, so bindings refresh only when
                // the whole collection is replaced; item-level changes rely on
                // ObservableCollection's own notifications.
                this.OnPropertyChanged(StringTable.Get(44970));
            }
        }

        /// <summary>
        /// A List built in Loaded with ToList, so it is a separate list from the bound
        /// ObservableCollection; reordering or filtering it does not change what the grid shows.
        /// </summary>
        private List<VallaNia.Models.Model.AllProductInfoModel> _mixProductInfoModelList = new List<VallaNia.Models.Model.AllProductInfoModel>();

        private List<VallaNia.Models.Model.AllProductInfoModel> _searchProductInfoModelList = new List<VallaNia.Models.Model.AllProductInfoModel>();

        /// <summary>
        /// Starts empty; replacing it through the setter raises change notification so the bound
        /// view switches to the new collection.
        /// </summary>
        private ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> _sellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>();
		/// <summary>
        /// 所有選中的商品的数据集合
        /// </summary>
        public ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> SellProductInfoList
        {
            get
            {
                return _sellProductInfoList;
            }
            set
            {
                _sellProductInfoList = value;
                this.OnPropertyChanged(StringTable.Get(32652));
            }
        }

        /// <summary>
        /// Has no initializer, so the tree's bound source is null until something assigns this
        /// property.
        /// </summary>
        private ObservableCollection<ElmeVia.Models.Model.TreeViewModel> _goodsTypeTreeLists;
		/// <summary>
		/// 樹形類表集合
		/// </summary>
		public ObservableCollection<ElmeVia.Models.Model.TreeViewModel> GoodsTypeTreeLists
        {
            get
            {
                return _goodsTypeTreeLists;
            }
            set
            {
                _goodsTypeTreeLists = value;
                this.OnPropertyChanged(StringTable.Get(45744));
            }
        }

        /// <summary>
        /// Backing list of consumption rows for dataGridSelectItemList; it is created once and
        /// cleared in place by clearConsumptionInfo rather than replaced.
        /// </summary>
        private ObservableCollection<ElmeVia.Models.Model.PrestoreItemModel> _prestoreItemList = new ObservableCollection<ElmeVia.Models.Model.PrestoreItemModel>();
        /// <summary>
        /// 消费商品列表
        /// </summary>
        public ObservableCollection<ElmeVia.Models.Model.PrestoreItemModel> PrestoreItemList
        {
            get
            {
                // Every read of this getter queues a Background-priority job that focuses the grid
                // and selects its last row once the UI is idle. Reads such as Clear() in
                // clearConsumptionInfo or the Where() in AutomaticAssign therefore also move the
                // selection. With 3 rows SelectedIndex becomes 2, and with 0 rows it becomes -1,
                // which leaves no row selected.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                    this.dataGridSelectItemList.Focus();
                    this.dataGridSelectItemList.SelectedIndex = (this.dataGridSelectItemList.ItemsSource as ObservableCollection<ElmeVia.Models.Model.PrestoreItemModel>).Count - 1;
                }));
                return this._prestoreItemList;
            }
            set
            {
                _prestoreItemList = value;
                this.OnPropertyChanged(StringTable.Get(45068));
            }
        }

        private ElmeVia.Models.Model.PrestoreItemModel _prestoreItemSelect = new ElmeVia.Models.Model.PrestoreItemModel();
        /// <summary>
        /// 消费商品选中商品model，返回选中的预存商品列表的model绑定值
        /// </summary>
        public ElmeVia.Models.Model.PrestoreItemModel PrestoreItemSelect
        {
            get
            {
                return this._prestoreItemSelect;
            }
            set
            {
                // Before the new value is stored, the outgoing row's v_dishes_key is saved to
                // _lastSelectedItemId. If the old value or its BillPrestoreItem is null, the
                // previously remembered key is kept.
                if (this._prestoreItemSelect != null && this._prestoreItemSelect.BillPrestoreItem != null)
                {
                    _lastSelectedItemId = this._prestoreItemSelect.BillPrestoreItem.v_dishes_key;
                }
                this._prestoreItemSelect = value;
                this.OnPropertyChanged(StringTable.Get(45104));
            }
        }

        /// <summary>
        /// Room/table number text for the header label; null until set.
        /// </summary>
        private string lbRoomTableNo_ = null;
        /// <summary>
        /// 台号房号绑定文本
        /// </summary>
     	public string LbRoomTableNo
        {
            get
            {
                return lbRoomTableNo_;
            }
            set
            {
                this.lbRoomTableNo_ = value;
                this.OnPropertyChanged(StringTable.Get(45784));
            }
        }

        /// <summary>
        /// 当前点的菜的信息
        /// </summary>
        private VallaNia.Models.Model.AllProductInfoModel _productInfoModel = null;
        /// <summary>
        /// Setting this raises change notification for the product currently being ordered; it may
        /// be null.
        /// </summary>
        public VallaNia.Models.Model.AllProductInfoModel ProductInfoModel
        {
            get
            {
                return this._productInfoModel;
            }
            set
            {
                this._productInfoModel = value;
                this.OnPropertyChanged(StringTable.Get(45814));
            }
        }

        /// <summary>
        /// The item code and price are visible by default; the flags below are plain bound values
        /// with change notification, so any code that sets them updates the product tiles at once.
        /// </summary>
        private System.Windows.Visibility _showItemNo = System.Windows.Visibility.Visible;
        /// <summary>
        /// 是否显示商品编码，菜品工具箱更变时呼叫
        /// </summary>
        public System.Windows.Visibility ShowItemNo
        {
            get
            {
                return this._showItemNo;
            }
            set
            {
                _showItemNo = value;
                this.OnPropertyChanged(StringTable.Get(46108));
            }
        }

        private System.Windows.Visibility _showItemPrice = System.Windows.Visibility.Visible;
        /// <summary>
        /// 是否显示商品价格，菜品工具箱更变时呼叫
        /// </summary>
        public System.Windows.Visibility ShowItemPrice
        {
            get
            {
                return this._showItemPrice;
            }
            set
            {
                _showItemPrice = value;
                this.OnPropertyChanged(StringTable.Get(46132));
            }
        }

        /// <summary>
        /// Default product tile size is 120 wide by 70 high; the child tiles below default to 130
        /// by 80.
        /// </summary>
        private int _showItemSizeWidth = 120;
        /// <summary>
        /// 显示项目宽度，菜品工具箱更变时呼叫
        /// </summary>
        public int ShowItemSizeWidth
        {
            get
            {
                return this._showItemSizeWidth;
            }
            set
            {
                _showItemSizeWidth = value;
                this.OnPropertyChanged(StringTable.Get(53998));
            }
        }

        private int _showItemSizeHeight = 70;
        /// <summary>
        /// 显示项目高度，菜品工具箱更变时呼叫
        /// </summary>
        public int ShowItemSizeHeight
        {
            get
            {
                return this._showItemSizeHeight;
            }
            set
            {
                _showItemSizeHeight = value;
                this.OnPropertyChanged(StringTable.Get(54036));
            }
        }

        private int _showChildWidth = 130;
        /// <summary>
        /// 显示项目宽度，菜品工具箱更变时呼叫
        /// </summary>
        public int ShowChildWidth
        {
            get
            {
                return this._showChildWidth;
            }
            set
            {
                _showChildWidth = value;
                this.OnPropertyChanged(StringTable.Get(46042));
            }
        }

        private int _showChildHeight = 80;
        /// <summary>
        /// 显示项目高度，菜品工具箱更变时呼叫
        /// </summary>
        public int ShowChildHeight
        {
            get
            {
                return this._showChildHeight;
            }
            set
            {
                _showChildHeight = value;
                this.OnPropertyChanged(StringTable.Get(46074));
            }
        }

        /// <summary>
        /// Name and price fonts both default to 16 and are changed only through these setters.
        /// </summary>
        private int _itemNameFontSize = 16;
        /// <summary>
        /// 项目名称字体大小更变时呼叫
        /// </summary>
        public int ItemNameFontSize
        {
            get
            {
                return this._itemNameFontSize;
            }
            set
            {
                _itemNameFontSize = value;
                this.OnPropertyChanged(StringTable.Get(46162));
            }
        }

        private int _itemPriceFontSize = 16;
        /// <summary>
        /// 项目价格字体大小更变时呼叫
        /// </summary>
        public int ItemPriceFontSize
        {
            get
            {
                return this._itemPriceFontSize;
            }
            set
            {
                _itemPriceFontSize = value;
                this.OnPropertyChanged(StringTable.Get(46198));
            }
        }
        #endregion

        #region 字段
        /// <summary>
        /// Key of the previously selected consumption row, written only by the PrestoreItemSelect
        /// setter; it stays empty until a selection that has a bill item is replaced.
        /// </summary>
        private string _lastSelectedItemId = "";

        /// <summary>
        ///当前房间Model
        /// </summary>
        public base_room_Info m_CurrentRoomModel = null;

		/// <summary>
		/// 清除所有已开账单数据界面的delegate
		/// </summary>
		public Action delegateClearBillsUIInfo = null;//开房消费后清除已开账单信息界面

        //--数量加减按钮--->
        /// <summary>
        /// 是否允许数量加按钮
        /// </summary>
        private bool allowNumAdd = false; //是否允许数量加按钮

        /// <summary>
        /// 是否允许数量减按钮
        /// </summary>
        private bool allowNumReduce = false; //是否允许数量减按钮
        //<---数量加减按钮---

        /// <summary>
        /// 是否多选
        /// </summary>
        public bool bMultipleSelected = false;

        /// <summary>
        /// 房间list对象
        /// </summary>
        private List<base_room_Info> listTableOrRoomModel = null;

        /// <summary>
        /// 当前员工信息对象
        /// </summary>
        private List<emp_staff_info> empModel = new List<emp_staff_info>();

        /// <summary> 
        /// 消费模式
        /// </summary>
        public ElmeVia.Modules.HandManagers.PatternType m_PatternType = ElmeVia.Modules.HandManagers.PatternType.RoomPattern;

        /// <summary>
        /// 上一次点击的商品列表序号
        /// </summary>
        private int _LBLastClickIndex = 0;//上一次点击的商品列表序号

		/// <summary>
		/// 是否排单
		/// </summary>
		public bool m_isLineUp = false;
        
		/// <summary>
        /// 当前手牌对象
        /// </summary>
        public base_hand_info m_CurrentHnadModel = null;

		/// <summary>
		/// 当前选择的房间
		/// </summary>
		private string currentRoomNo = StringTable.Get(3482);

		/// <summary>
		/// 当前员工信息
		/// </summary>
		public emp_staff_info m_CurrentEmpModel = null;

        /// <summary>
        /// 是否为客房物品退现
        /// </summary>
        public bool isGuestGoodCheckOut = false;

        /// <summary>
        /// 客房物品退现 已退商品列表数据
        /// </summary>
        public List<GarviTro.bill_prestore_item> m_GuestGoodCheckOutPrestoreList = null;
        //--权限参数--->
        /// <summary>
        /// 主题风格编码
        /// </summary>
        private int _StyleCode = 0;

        /// <summary>
        /// 单据编码
        /// </summary>
        private string _DDBH = "";

        private string[] _rightCodes = null;

        /// <summary>
        /// 当前会员信息
        /// </summary>
        public mem_data m_CurrentMemberModel = null;
        /// <summary>
        /// 开台是否带服务员（参数 i_open_table_is_server_staff）
        /// </summary>
        private string m_openTableIsServerStaff = null;
        /// <summary>
        /// 上一次触摸的时间戳（两次间隔小于 500 毫秒算双击）
        /// </summary>
        private int m_lastTouchTimestamp = 0;
        /// <summary>
        /// 已从本窗口进入结账（关闭时不再提示未结账的新商品）
        /// </summary>
        private bool m_checkoutStarted = false;
        /// <summary>
        /// 加载后已自动选中一个商品类别
        /// </summary>
        private bool m_goodsTypeAutoSelected = false;
        /// <summary>
        /// 技师列表（第一项为“##”空技师）
        /// </summary>
        private List<emp_staff_info> m_technicianList = new List<emp_staff_info>();

        /// <summary>
        /// These three key-input fields are static, so their values are shared by every instance of
        /// this window and persist after one window closes.
        /// </summary>
        private static DateTime _lastKeyInputTime;

        private static string _keyInputBuffer;

        private static bool _isKeyScanning;
        #endregion

        #region 界面事件

        /// <summary>
        /// 套餐修改后通知订阅者刷新套餐数据
        /// </summary>
        public event Action UpdatePackageDataSourceHandler;

        /// <summary>
        /// 消费界面构造函数
        /// </summary>
        public HandBathConsumptionWindow()
        {
            // Only builds the XAML tree; all data loading waits for the Loaded event, so the
            // public m_ fields can be set between construction and showing.
            InitializeComponent();
        }

        /// <summary>
        /// 底部操作按钮点击事件（增菜、减菜、删菜、修改、赠送、退菜、换台），按按钮名称执行对应操作
        /// </summary>
        private void OperationButton_Click(object sender, RoutedEventArgs e)
        {
            // The senders that are not FrameworkElements have no Name to dispatch on and are
            // ignored.
            FrameworkElement button = sender as FrameworkElement;
            if (button == null)
            {
                return;
            }
            // Dispatches on the x:Name given in XAML; a name not listed here falls to default and
            // does nothing, so renaming a button in XAML silently stops its action.
            switch (button.Name)
            {
                case "btnAdd":
                    // Add and decrease share RecruitMember and differ only by the bool argument.
                    RecruitMember(true);
                    break;
                case "btnDec":
                    RecruitMember(false);
                    break;
                case "btnDel":
                    btn_DeleteItem_Click();
                    break;
                case "btnUpdate":
                    btn_UpdateItem_Click();
                    break;
                case "btnGive":
                    WholeDesk();
                    break;
                case "btnReturn":
                    ItemReturn();
                    break;
                case "btnChangeRoom":
                    btn_ChangeRoom_Click();
                    break;
                default:
                    break;
            }
        }

        public void LoadHandBathView(ElmeVia.Modules.HandManagers.PatternType patternType, GarviTro.base_hand_info handInfo, GarviTro.base_room_Info roomModel, GarviTro.emp_staff_info empModle)
        {
        }
        #endregion

        #region 界面按钮事件

        /// <summary>
        /// 消费主界面，窗口加载事件
        /// 【1】根据不同业务调用不同功能，根据选择的界面，对界面进行控制
        /// </summary>
        private void winRoomTableConsumption_Loaded(object sender, RoutedEventArgs e)
        {
            // The portion-checkout column is made visible only when the device setting equals the
            // StringTable value; otherwise it keeps its XAML visibility.
            string goodDisplay = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_show_portion_checkout);
			if (goodDisplay == StringTable.Get(3684))
			{
				this.columnPortionCheckout.Visibility = Visibility.Visible;
			}
			WindowState = WindowState.Maximized;

            // Goods types and control state are set up before the pattern-specific view, so both
            // modes start with categories and button rights in place.
            LoadGoodsType();
            initControlState();

			// Only RoomPattern and HandPattern have setup here; any other pattern goes straight to
			// product loading.
			switch (this.m_PatternType)
            {
                case ElmeVia.Modules.HandManagers.PatternType.RoomPattern:
                    {
                        InitRoomView();
						// The search box is made focusable before focusing and selecting it, so in
						// room mode typing goes straight to product search.
						this.txtSearch.Focusable = true;
						txtSearch.GetFocus();
						txtSearch.Select();
                        break;
                    }
                case ElmeVia.Modules.HandManagers.PatternType.HandPattern:
                    {
                        loadHandPageData();
                        break;
                    }
            }

            // Load the product list before sorting and binding; the sort by ShotNum below
            // replaces the shared list, so every later reader of AllProductInfoList sees the
            // sorted order.
            ElmeVia.Modules.CheckoutManager.CommodityManger.loadAllProductInfoList(this._StyleCode, this._DDBH, false);
            // OrderBy is a stable sort, so products with equal ShotNum keep the order in which
            // loadAllProductInfoList returned them.
            ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList =
                ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList.OrderBy(item => item.ShotNum).ToList();

			AllProductInfoModelList= AllProductInfoModelList = new ObservableCollection<VallaNia.Models.Model.AllProductInfoModel>(ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList);
            _mixProductInfoModelList = ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList.ToList();

            // loadTakeOutRightShop runs last because the category filter it triggers needs the
            // product list bound above.
            this.loadShowParameter();
            getManualLabor();
            this.loadTakeOutRightShop();
        }

        /// <summary>
        /// 手牌模式下加载手牌信息
        /// </summary>
        private void loadHandPageData()
        {
            // Room information is shown only in the lobby and foot-tech-help reception patterns;
            // in any other pattern the room strip is collapsed.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                LoadRoomInfo();
            }
            else
            {
                this.topWrapPanelRoom.Visibility = Visibility.Collapsed;
            }
            // Changing rooms is not offered in hand mode.
            this.btnChangeRoom.Visibility = Visibility.Collapsed;

            // Only a preset hand card with i_status 1 loads a bill. Otherwise the card is dropped
            // and focus moves to the hand number box so one can be read.
            if (this.m_CurrentHnadModel != null && this.m_CurrentHnadModel.i_status == 1)
            {
                var handTypeInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModel(this.m_CurrentHnadModel.i_type_pk);
                // A hand type with i_xf_flag 1 blocks consumption, so the card is cleared and the
                // method returns before the server bill is touched. If the hand type lookup
                // returns null, the comparison is false and the card is accepted.
                if (handTypeInfo?.i_xf_flag == 1)
                {
                    MessageBoxHelper.ShowWarning(StringTable.Get(46752), StringTable.Get(2122));
                    this.m_CurrentHnadModel = null;
                    return;
                }
                else
                {
                    this.TextBoxHandNo.Text = this.m_CurrentHnadModel.v_no;
                    ((ContentControl)this.lbHandNo).Content = this.m_CurrentHnadModel.v_no;
                    var currentBillInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(this.m_CurrentHnadModel.v_dd_no);
                    // i_member_pk is nullable; a member is loaded only when the bill exists and
                    // the key is positive, so 0 or null leaves m_CurrentMemberModel as it was.
                    if (currentBillInfo?.i_member_pk != null && currentBillInfo.i_member_pk > 0)
                    {
                        this.m_CurrentMemberModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel((int)currentBillInfo.i_member_pk);
                    }
                }
                // Tells the server this bill is being billed here; a Successful reply leads to an
                // error message and closing the window.
                EBillStatus billStatus = SiteBillManager.NoticeServerBillStatus(m_CurrentHnadModel.v_dd_no, EBillStatus.StillBilling);
                if (billStatus == EBillStatus.Successful)
                {
                    MessageBoxHelper.ShowError(StringTable.Get(46782), StringTable.Get(2122));
                    this.Close();
                }
                initActivityInfo(m_CurrentHnadModel.v_dd_no);
            }
            else
            {
                this.m_CurrentHnadModel = null;
                this.TextBoxHandNo.Focusable = true;
                TextBoxHandNo.GetFocus();
                TextBoxHandNo.Select();
            }
        }

        /// <summary>
        /// 手牌读取按钮事件
        /// </summary>
        private void TzxButtonExReadHand_Click(object sender, RoutedEventArgs e)
        {
            // The read button, Enter in the hand number box and the barcode search event all run
            // the same readHandNumber path.
            readHandNumber();
        }

        /// <summary>
        /// 手牌号输入框回车事件
        /// </summary>
        private void TextBoxHandNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers a lookup; other keys are left to the text box.
            if (Key.Return == e.Key)
            {
                readHandNumber();
            }
        }

        /// <summary>
        /// 手牌号条形码读取，与输入框输入
        /// </summary>
        private void TextBoxHandNo_TextSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            readHandNumber();
        }

        /// <summary>
        /// 对消费界面，手牌号信息栏进行动态联动
        /// 设置界面组件状态变更
        /// 手牌号条形码读取后的手牌操作事件
        /// </summary>
        private void readHandNumber()
        {
            // Receives the failure text from searchHandInfo when the lookup fails.
            string msg = null;
            // The screen is cleared before the lookup, so a failed or rejected card leaves an
            // empty list and no member shown.
            clearConsumptionInfo();
            string searchHandNumber = TextBoxHandNo.Text.Trim();
            m_CurrentMemberModel = null; //默认先清除会员信息
            //当正式账单不为空时释放账单信息
            if (m_CurrentHnadModel != null)
            {
                string billNo = m_CurrentHnadModel.v_dd_no;
                if (!string.IsNullOrEmpty(m_CurrentHnadModel.v_dd_no))
                {
                    // The previous card's server bill is released before the new card replaces
                    // m_CurrentHnadModel; this is skipped when the previous card had no bill
                    // number.
                    SiteBillManager.DeleteServerBill();
                }
            }
            // searchHandInfo writes the found card into m_CurrentHnadModel by ref and returns
            // false with msg set when no card is found.
            if (!ElmeVia.Modules.HandManagers.HandInfoManager.searchHandInfo(searchHandNumber, ref this.m_CurrentHnadModel, ref msg))
            {
                MessageBoxHelper.ShowError(msg, StringTable.Get(2122));
                this.m_CurrentHnadModel = null;
                ((ContentControl)this.lbHandNo).Content = "";
            }
            else
            {
                // A card whose i_status is not 1 is rejected in the same way as a failed lookup.
                if (this.m_CurrentHnadModel == null || this.m_CurrentHnadModel.i_status != 1)
                {
                    //获取手牌手牌状态
                    MessageBoxHelper.ShowWarning(StringTable.Get(46844), StringTable.Get(2122));
                    this.m_CurrentHnadModel = null;
                    ((ContentControl)this.lbHandNo).Content = "";
                }
                else
                {
                    // Same server bill status notice as in loadHandPageData, applied to the newly
                    // read card.
                    Boolean isPos = SiteBillManager.NoticeServerBillStatus(m_CurrentHnadModel.v_dd_no, EBillStatus.StillBilling) == EBillStatus.Successful;
                    if (isPos == true)
                    {
                        MessageBoxHelper.ShowError(StringTable.Get(46782), StringTable.Get(2122));
                        this.Close();
                    }

                    // Same i_xf_flag rule as loadHandPageData. Here there is no return; the card
                    // is nulled instead, and the null check further down skips loading its bill.
                    var handTypeInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModel(this.m_CurrentHnadModel.i_type_pk);
                    if (handTypeInfo?.i_xf_flag == 1)
                    {
                        MessageBoxHelper.ShowWarning(StringTable.Get(46752), StringTable.Get(2122));
                        this.m_CurrentHnadModel = null;
                        ((ContentControl)this.lbHandNo).Content = "";
                    }
                    else
                    {
                        ((ContentControl)this.lbHandNo).Content = this.m_CurrentHnadModel.v_no;
                        //当查询已经存在外键账单时进行显示
                        var currentBillInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(this.m_CurrentHnadModel.v_dd_no);
                        if (currentBillInfo?.i_member_pk != null && currentBillInfo.i_member_pk > 0)
                        {
                            //当账单存在会员id时，获取会员充值后资料赋值给m_CurrentMemberModel
                            this.m_CurrentMemberModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel((int)currentBillInfo.i_member_pk);
                        }
                    }
                    // The card is null here only if it was rejected by the hand type check, so
                    // only an accepted card loads its bill.
                    if (this.m_CurrentHnadModel != null)
                    {
                        initActivityInfo(m_CurrentHnadModel.v_dd_no);
                    }
                }
            }
			// The technician list is reloaded after every read attempt, whether or not the card
			// was accepted.
			getManualLabor();
		}
        #endregion

        /// <summary>
        /// 设置界面组件的初始状态：读取点单显示参数（类别显示方式与授权类别），按钮显示快捷键
        /// </summary>
        private void initControlState()
        {
            // Parameters are read before SetRightsButtonEx runs.
            loadParameter();
            SetRightsButtonEx();
        }

        /// <summary>
        /// 清空消费界面：消费列表、手牌号、会员与合计
        /// </summary>
        private void clearConsumptionInfo()
        {
            // Clear goes through the PrestoreItemList getter, so it also queues the last-row
            // selection job. GetCountAndTotalMoney then recomputes the totals, which should show
            // nothing while the list is empty.
            this.PrestoreItemList.Clear();
            ((ContentControl)this.lbHandNo).Content = "";
            ((ContentControl)this.lbMember).Content = "";
            this.m_CurrentMemberModel = null;
            GetCountAndTotalMoney();
        }

        /// <summary>
        /// 刷新预存模块列表：通知列表并更新数量与金额
        /// </summary>
        private void RefreshPrestoreModel()
        {
            // Raises change notification with the list's property name so bindings read the getter
            // again, which also queues selecting the last row; the totals are recalculated
            // afterwards.
            this.OnPropertyChanged(StringTable.Get(45068));
            GetCountAndTotalMoney();
        }
        #region 参数键与列表类型

        /// <summary>
        /// 会员参数（mem_basic_parameter）的键，每个键为自身名称
        /// </summary>
        private static class ParamsKeys
        {
            /// <summary>
            /// 房台手牌会员商品配送下单（为“是”时添加会员商品前检查库存）
            /// </summary>
            public const string ROOM_HAND_MEMBER_DISTRIBUTION_ORDER = "ROOM_HAND_MEMBER_DISTRIBUTION_ORDER";

            /// <summary>
            /// Returns the key unchanged, because each key constant already holds its own name.
            /// </summary>
            public static string GetParamKeyString(string key)
            {
                return key;
            }
        }

        /// <summary>
        /// 消费项目的列表类型（bill_prestore_item.i_item_list_type），每个取值为自身名称
        /// </summary>
        private static class ItemListTypeConts
        {
            /// <summary>
            /// The value equals the constant's name.
            /// </summary>
            public const string TemporaryItem = "TemporaryItem";
        }

        #endregion

        /// <summary>
        /// 读取手工房技师列表
        /// </summary>
        private void getManualLabor()
        {
            // Replaces empModel on every call rather than adding to it.
            empModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
        }

        /// <summary>
        /// 右侧商品按左侧选中的类别重新筛选（类别树选中第一项时商品还未加载）
        /// </summary>
        private void loadTakeOutRightShop()
        {
            // The handler is called directly with null event args, so
            // treeGoodsType_SelectedItemChanged must work without reading e; nothing happens when
            // no category is selected.
            if (this.treeGoodsType.SelectedItem != null)
            {
                treeGoodsType_SelectedItemChanged(this.treeGoodsType, null);
            }
        }

        /// <summary>
        /// 手牌账单：显示账单号并加载该账单的消费列表
        /// </summary>
        /// <param name="ddNo">账单号</param>
        private void initActivityInfo(string ddNo)
        {
            ((ContentControl)this.lbBillsNo).Content = ddNo;
            // The bill number label is set first, then the consumption list is reloaded through
            // AddPrestoreItemList.
            AddPrestoreItemList();
        }

        /// <summary>
        /// 单元格点击：以表格的选中行作为选中项目
        /// </summary>
        private void CellClicked()
        {
            // If no row is selected or the row is not a PrestoreItemModel, the current
            // PrestoreItemSelect is kept.
            ElmeVia.Models.Model.PrestoreItemModel item = this.dataGridSelectItemList.SelectedItem as ElmeVia.Models.Model.PrestoreItemModel;
            if (item != null)
            {
                PrestoreItemSelect = item;
            }
        }

        /// <summary>
        /// 滑动停止后（后台线程）在界面线程上把消费列表滚到底部
        /// </summary>
        private void ScrollStopped()
        {
            // BeginInvoke marshals ResetScrollValue onto the window's UI thread and returns at
            // once; the scroll reset runs later, asynchronously.
            this.Dispatcher.BeginInvoke(new Action(ResetScrollValue));
        }

        /// <summary>
        /// 下单时是否开始技师计时（参数 i_check_noAutomatic_theClock“未启用时钟前允许技师计时”为 1）
        /// </summary>
        private bool IsCheckNoAutomaticClockOn()
        {
            // Compares the raw setting text with "1"; any other value, including null, counts as
            // off.
            return ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_check_noAutomatic_theClock) == "1";
        }

        /// <summary>
        /// 自动排钟：按排钟规则为未下单的项目分配技师（true 为全部项目，false 为选中项目）；确认后刷新列表，否则撤销分配
        /// </summary>
        /// <param name="isAllItems"></param>
        private void AutomaticAssign(bool isAllItems)
        {
            List<bill_prestore_item> itemList = new List<bill_prestore_item>();
            if (isAllItems)
            {
                // "All items" takes every row that has a BillPrestoreItem; rows without one are
                // skipped and are not treated as errors.
                itemList = PrestoreItemList.Where(x => x.BillPrestoreItem != null).Select(x => x.BillPrestoreItem).ToList();
            }
            else if (PrestoreItemSelect != null && PrestoreItemSelect.BillPrestoreItem != null)
            {
                itemList.Add(PrestoreItemSelect.BillPrestoreItem);
            }
            // With nothing to assign, for example an empty list or a selection without a bill
            // item, the user is prompted and no rule runs.
            if (itemList.Count == 0)
            {
                MessageBoxHelper.PrompMessage("请选择一项", "提示");
                return;
            }
            List<VeltaVia.Modules.ClockRowRulesManager.ServerWordStaffInfo> serverEmps = null;
            string strShowMessage = "";
            // placeOrderItemDistribution assigns technicians to the items and returns the staff
            // and a summary text through out parameters; when it returns false, this method stops
            // with no further prompt.
            if (!VeltaVia.Modules.ClockRowRulesManager.ClockRowRulesManagment.placeOrderItemDistribution(itemList, out serverEmps, out strShowMessage))
            {
                return;
            }
            // The assignment is already made before the user confirms. Declining hands the same
            // staff and item lists to resetPlaceOrderItem so the assignment is undone, which is
            // why that call must get the lists used above.
            if (!MessageBoxHelper.DeBugMessageQuestionBox("确定要进行排钟操作吗?" + strShowMessage, "提示"))
            {
                VeltaVia.Modules.ClockRowRulesManager.ClockRowRulesManagment.resetPlaceOrderItem(serverEmps, itemList);
                return;
            }
            // The list is reloaded only after the user confirms.
            AddPrestoreItemList();
        }

        /// <summary>
        /// 换钟：在人员安排窗口重新安排选中项目的技师，完成后重算账单并刷新列表
        /// </summary>
        private void loadthree()
        {
            // The change-clock action needs a selected row that has a bill item.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.PrompMessage("请选择一项", "提示");
                return;
            }
            string message = "";
            // IsReplaceServer decides whether the item's technician may be replaced; when it may
            // not, its message is shown and no window opens.
            if (!ElmeVia.Modules.ItemsManager.ItemsComManager.IsReplaceServer(PrestoreItemSelect.BillPrestoreItem, out message))
            {
                MessageBoxHelper.PrompMessage(message, "提示");
                return;
            }
            VeltaVia.Views.FrontDeskViews.HandOperation.StaffSelectItemsWindow staffSelectItemsWindow = new VeltaVia.Views.FrontDeskViews.HandOperation.StaffSelectItemsWindow();
            staffSelectItemsWindow.m_prestoreItem = PrestoreItemSelect.BillPrestoreItem;
            // ShowDialog blocks until the staff window closes, and its flag is read only after
            // that.
            staffSelectItemsWindow.ShowDialog();
            if (staffSelectItemsWindow.flag)
            {
                // The bill-level update runs before the list reload, so the reloaded rows are read
                // after that update; neither runs when the staff window did not set flag.
                ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney();
                AddPrestoreItemList();
            }
        }
    }
}

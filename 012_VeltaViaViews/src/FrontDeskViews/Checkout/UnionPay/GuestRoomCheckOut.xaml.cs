/*
 * Runs the guest-room checkout window, which lists the rooms being checked out, their products,
 * the guest's details and the payments collected so far. Before the window is shown, the caller
 * must set the public data fields (the selected room, the product list, the room list and the
 * flags). On load, the window reads its parameters, fills the guest panel and builds RoomInfoList
 * from the checkout manager's shared room list. It then marks every product as selected, clears
 * the payment list and binds it to the grid. Selection changes, coupon callbacks and member
 * changes all feed into one step that clears payments and recalculates the discount.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using static VeltaVia.Modules.CheckoutManager.CheckoutManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// UnionPayGuestRoomCheckOut.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomCheckOut : FenteTia.Template.WindowBase
    {
        #region 页面变量

        /// <summary>
        /// 商品数据源
        /// </summary>
        public List<SellProductInfoModel> CommodityList;//商品列表数据源
        /// <summary>
        /// 房间信息数据源
        /// </summary>
        public RoomInforClass roomDataModel;
        /// <summary>
        /// 房间信息数据源
        /// </summary>
        public ObservableCollection<RoomInforClass> RoomInforClassList;
        public List<PackageItemInfo> m_goodmodelList = null; //消费的套餐列表数据
        /// <summary>
        /// 记录是否结账
        /// </summary>
        public bool IsCheckoutOver = false;
        /// <summary>
        /// 打印完成,关闭事件
        /// </summary>
        public Action clearMethod = null;
        /// <summary>
        /// 退单标识
        /// </summary>
        public bool isReturnBills = false;
        /// <summary>
        /// 退单关闭
        /// </summary>
        public DelegateCloseReturn delegateCloseReturn = null;
        /// <summary>
        /// 同步会员卡信息
        /// </summary>
        private bool _roomShiftGuestAccountWatchShiftType = false;

        /// <summary>
        /// 会员扣款金额
        /// </summary>
        public decimal NotsupportMemPayMoney = 0;

        /// <summary>
        /// 会员赠送
        /// </summary>
        public decimal memZsMoney = 0;

        /// <summary>
        /// 是否会员入住账单
        /// </summary>
        public bool IsMemberRoomFlag = true;

        #endregion

        #region 临时的变数
        /// <summary>
        /// 会员信息
        /// </summary>

        public mem_data MemData { get { return _memData; } set { _memData = value; OnPropertyChanged("MemData"); } }
        private mem_data _memData;
        /// <summary>
        /// 保存账单
        /// </summary>
        private bill_order_data _saveBillOrderData = null;

        public int m_i_member_auto_deduction_fee = 1;

        /// <summary>
        /// 是否开启全部促销
        /// </summary>
        private bool isOpenAllDiscount = false;

        /// <summary>
        /// 根据账单设置的商品列表
        /// </summary>
        public ObservableCollection<SellProductInfoModel> SellProductInfoList { get { return _sellProductInfoList; } set { _sellProductInfoList = value; OnPropertyChanged("SellProductInfoList"); } }
        private ObservableCollection<SellProductInfoModel> _sellProductInfoList = new ObservableCollection<SellProductInfoModel>();
        /// <summary>
        /// 当前选中的商品
        /// </summary>
        public SellProductInfoModel SelectSellProductInfo { get { return _selectSellProductInfo; } set { _selectSellProductInfo = value; OnPropertyChanged("SelectSellProductInfo"); } }
        private SellProductInfoModel _selectSellProductInfo;
        /// <summary>
        /// 已经选中所有商品
        /// </summary>
        public bool IsCheckedAllItem { get { return _isCheckedAllItem; } set { _isCheckedAllItem = value; OnPropertyChanged("IsCheckedAllItem"); } }
        private bool _isCheckedAllItem;
        /// <summary>
        /// 第三方券核销状态
        /// </summary>
        private bool isThirdPartyCouponStatus = false;

        /// <summary>
        /// 房间数据
        /// </summary>
        public ObservableCollection<RoomInforClass> RoomInfoList { get { return _roomInfoList; } set { _roomInfoList = value; OnPropertyChanged("RoomInfoList"); } }
        private ObservableCollection<RoomInforClass> _roomInfoList = new ObservableCollection<RoomInforClass>();
        /// <summary>
        /// 当前选中的房间数据
        /// </summary>
        public RoomInforClass SelectRoomInfo { get { return _selectRoomInfo; } set { _selectRoomInfo = value; OnPropertyChanged("SelectRoomInfo"); } }
        private RoomInforClass _selectRoomInfo;
        /// <summary>
        /// 结账支付方式
        /// </summary>
        public ObservableCollection<CheckOutPaymentWayModel> CheckOutPaymentWayModelDataSource { get { return _checkOutPaymentWayModelDataSource; } set { _checkOutPaymentWayModelDataSource = value; OnPropertyChanged("CheckOutPaymentWayModelDataSource"); } }
        private ObservableCollection<CheckOutPaymentWayModel> _checkOutPaymentWayModelDataSource = new ObservableCollection<CheckOutPaymentWayModel>();
        /// <summary>
        /// 其他支付方式数据源
        /// </summary>
        public CheckoutMoneyInfo m_CheckoutMoneyInfo { get { return _checkoutMoneyInfo; } set { _checkoutMoneyInfo = value; OnPropertyChanged("m_CheckoutMoneyInfo"); } }
        private CheckoutMoneyInfo _checkoutMoneyInfo = new CheckoutMoneyInfo();
        /// <summary>
        /// 是否从收银员界面打开
        /// </summary>
        private bool isFromCashier = false;
        /// <summary>
        /// 收银员界面操作显示控制
        /// </summary>
        public System.Windows.Visibility CashierInterferenceShow { get { return _cashierInterferenceShow; } set { _cashierInterferenceShow = value; OnPropertyChanged("CashierInterferenceShow"); } }
        private System.Windows.Visibility _cashierInterferenceShow = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 结账自动转客人账单参数
        /// </summary>
        private int autoTransferGuestRoom = 0;
        /// <summary>
        /// 是否权限验证中
        /// </summary>
        private bool isVerifyingPermission = false;
        /// <summary>
        /// 蓝牙锁连接对象
        /// </summary>
        private HS_LiangFang_Lock _lockConnection = null;

        /// <summary>
        /// 是否客房合机执行控制
        /// </summary>
        public bool m_isGuestRoomMoney = false;
        /// <summary>
        /// 上次移除商品改变营业额-开房钱的time控制
        /// </summary>
        private int guestMoneyScrollDistance = 0;

        /// <summary>
        /// 控制执行完成开房钱时，才执行切换客人账单
        /// </summary>
        private int guestMoneyPendingCount = 0;

        private decimal guestMoneyThreshold = 500;

        private int roomMoneyScrollDistance = 0;
        private int roomMoneyPendingCount = 0;
        private bool isFirstRoomMoneyCheck = true;
        private int roomMoneyLastValue = 0;
        private decimal roomMoneyThreshold = 500;
        private int productScrollDistance = 0;
        private int productPendingCount = 0;
        private bool isFirstProductCheck = true;
        private int productLastValue = 0;
        private int productChangeCount = 0;

        public int i_start_reduced_room_money = 0;
        public int i_room_money_reduced_type = 0;
        public decimal f_room_money_consumption_money = 0;
        public string v_reduction_room_money_type_show = "";

        #endregion


        /// <summary>
        /// InitializeComponent only builds the XAML tree. roomDataModel, CommodityList and
        /// RoomInforClassList must already be assigned when the window loads, because Window_Loaded
        /// and InitRoom dereference them without checks.
        /// </summary>
        public GuestRoomCheckOut()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口初始化加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //加载第三方是否全部支付的参数
            isThirdPartyCouponStatus = ElmeVia.Modules.ThirdParty.ThirdPartyCouponVerification.GetThirdPartyCouponStatus();
            #region 会员卡是否转客人账单
            // The setting is stored as a string and converted to an int once at load time. It is
            // not read again while the window stays open.
            autoTransferGuestRoom = GarviTro.Common.DataExtensions.ConvertStringToInt(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_checkout_auto_hand_transfer_guest_room));
            #endregion

            #region 初始化房间信息
            // The money parameters are loaded before any room data, so later totals and discounts
            // see them.
            InitJMMoneyParamet();
            // The guest detail panel is filled only when the passed room has check-in info.
            // Otherwise its text boxes keep their XAML defaults.
            if (roomDataModel.RoomCheckInfo != null)
            {
                InitData(roomDataModel);
            }
            // InitRoom must run before InitRoom_LV, because InitRoom_LV iterates the RoomInfoList
            // that InitRoom fills.
            InitRoom(); //初始化左侧房间账户信息
            #endregion

            #region 初始化房间商品
            InitRoom_LV();
            #endregion

            #region 初始化支付方式
            // Payment setup comes after the rooms so that its list reset is not disturbed by room
            // loading.
            InitPaymentWay();//初始化支付方式
            #endregion

            // When the window is opened from the cashier screen, no room is preselected. Otherwise
            // the first room becomes current, and the property setter raises the change
            // notification the bindings use.
            if (!isFromCashier && RoomInfoList != null && RoomInfoList.Count > 0)
            {
                SelectRoomInfo = RoomInfoList.FirstOrDefault();
            }
            // Quick-payment clicks in the other-payments control are routed into quickPaymentWay
            // from this point on.
            OtherPaymentMethodsUCtrl.PaymentClickDelegateMethod = quickPaymentWay;
        }

        #region 初始化
        /// <summary>
        /// 初始化账户左侧显示
        /// </summary>
        private void InitRoom()
        {
            // The list is cleared first, so calling InitRoom again does not add the same rooms
            // twice.
            RoomInfoList.Clear();
            // The rooms come from the static list on CheckoutManager, so this window reflects
            // whatever that shared state holds when it loads.
            foreach (var item in VeltaVia.Modules.CheckoutManager.CheckoutManager.m_roomInfoList)
            {
                // Products are matched to a room by room-number string. A room with no matching
                // products gets an empty list, not null.
                var data = CommodityList.Where(v => v.StrRoomNo == item.v_no).ToList();

                // The room from the shared list is matched to the caller's RoomInforClass by order
                // number (v_dd_no). Rooms with no match are skipped entirely.
                var roomSeModel = RoomInforClassList.FirstOrDefault(v => v.RoomInfoModel != null && v.RoomInfoModel.v_dd_no == item.v_dd_no);
                if (roomSeModel != null)
                {
                    // A new collection replaces the room's previous product list, so later
                    // selection and discount work runs on these filtered items.
                    roomSeModel.SellProductInfoModelList = new ObservableCollection<SellProductInfoModel>(data);

                    // A room with no stored room money is shown with the default value instead of
                    // stopping the load.
                    roomSeModel.ShowRoomMoney = item.f_guest_room_money.GetValueOrDefault();
                    // The bill order is looked up by the same order number used for matching
                    // above.
                    var orderData = BillsManager.Instance.GetBillOrderDataModel(roomSeModel.RoomInfoModel.v_dd_no);
                    // Only rooms that have order data are shown. For example, if the shared list
                    // has two rooms and one has no order data, RoomInfoList ends up with one
                    // entry.
                    if (orderData != null)
                    {
                        roomSeModel.OrderData = orderData;
                        RoomInfoList.Add(roomSeModel);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化客人资料
        /// </summary>
        private void InitData(RoomInforClass e)
        {
            if (e.RoomCheckInfo != null)
            {
                txtGuestName.Text = e.RoomCheckInfo.v_name; //姓名
                txtGuestTelephone.Text = e.RoomCheckInfo.v_mobile_phone; //手机号
                txtRoomNo.Text = e.RoomCheckInfo.v_room_no;//房间号
                // The stay length is shown with its default ToString formatting.
                txtStayDays.Text = e.RoomCheckInfo.f_In_number_days.ToString(); //入住时长
                // The room type is optional. Without it, the room-type box keeps its previous
                // text.
                if (e.RoomTypeInfo != null)
                {
                    txtRoomType.Text = e.RoomTypeInfo.v_name;//房间类型
                }
                txtRoomPrice.Text = e.RoomCheckInfo.f_dd_money.ToString();//房价
                // The in-type label is read from GuestRoomParameterSetting.m_InType, using
                // i_in_type's value as the key.
                txtInType.Text = GuestRoomParameterSetting.m_InType[e.RoomCheckInfo.i_in_type.Value]; //住房类型
                txtState.Text = e.RoomState;//房态
                // Both times must be present before either one is written, so the panel never
                // shows one date without the other.
                if (e.RoomCheckInfo.t_start_time.HasValue && e.RoomCheckInfo.t_end_time.HasValue)
                {
                    // For example, a start time of 14:30 on 5 March formats as "3月05日 14:30".
                    txtInTime.Text = e.RoomCheckInfo.t_start_time.Value.ToString("M月dd日 HH:mm"); //入住时间
                    txtEndTime.Text = e.RoomCheckInfo.t_end_time.Value.ToString("M月dd日 HH:mm"); //离店时间
                }
            }
        }

        #endregion

        #region 方法以及事件
        /// <summary>
        /// 全选/全不选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckedStateChangeCommodit(object sender, RoutedEventArgs e)
        {
            // With no room selected, the checkbox has nothing to apply to.
            if (SelectRoomInfo == null)
                return;
            // Every product of the selected room takes the value of the select-all box.
            foreach (var item in SelectRoomInfo.SellProductInfoModelList)
            {
                if (IsCheckedAllItem == false)
                {
                    item.IsChecked = false;
                }
                else
                {
                    item.IsChecked = true;
                }
            }
            // The selected set has changed, so the payments already entered are cleared and the
            // discount is recalculated.
            deletePayPaymentWayList();
            InitDiscountPanel();
        }

        /// <summary>
        /// 商品加载状态控制
        /// </summary>
        private void CheckedStateChange(object sender, RoutedEventArgs e)
        {
            // The handler needs the current product, because its list type decides which branch
            // runs.
            if (SelectSellProductInfo == null) { return; }

            // If any product is unchecked, the collection is rebuilt without null entries, which
            // raises a property change. Every remaining product is then checked again.
            if (SellProductInfoList.Where(v => v.IsChecked == false).Count() > 0)
            {
                SellProductInfoList = new ObservableCollection<SellProductInfoModel>(SellProductInfoList.Where(v => v != null));
                SellProductInfoList.Where(v => v.IsChecked == false).ToList().ForEach(v =>
                {
                    v.IsChecked = true;
                });
            }

            // For list types 0, 1 and 2, every checked product gets its gift flag set to "否" and
            // its print state set to 0. Any other type changes nothing here.
            switch (SelectSellProductInfo.I_item_list_type)
            {
                case 0://作用于全部商品
                    SellProductInfoList.Where(v => v.IsChecked == true).ToList().ForEach(v =>
                    {
                        v.C_IsGiftItem = "否";
                        v.I_Print_State = 0;
                    });
                    break;
                case 1://作用于服务项目
                    SellProductInfoList.Where(v => v.IsChecked == true).ToList().ForEach(v =>
                    {
                        v.C_IsGiftItem = "否";
                        v.I_Print_State = 0;
                    });
                    break;
                case 2://作用于商品
                    SellProductInfoList.Where(v => v.IsChecked == true).ToList().ForEach(v =>
                    {
                        v.C_IsGiftItem = "否";
                        v.I_Print_State = 0;
                    });
                    break;
            }

            // The order matters: payments are cleared first, then the total is recomputed, and
            // then the discount panel is reset against the new total.
            deletePayPaymentWayList();
            CalJMTotal();
            InitDiscountPanel();
        }

        /// <summary>
        /// 团购/代金券核销回调：按券记一条支付方式（无找零），同一交易号不重复记
        /// </summary>
        private void DaiJinJuanCallBackOhter(decimal payMoney, base_cashier_way cashierWay, bill_coupon_verification_record bill_coupon)
        {
            // Negative amounts and missing way or coupon data are ignored. A zero amount is still
            // recorded.
            if (payMoney < 0 || cashierWay == null || bill_coupon == null)
            {
                return;
            }
            if (CheckOutPaymentWayModelDataSource != null && CheckOutPaymentWayModelDataSource.Count > 0)
            {
                // A coupon whose trade number is already in the payment list is ignored. This
                // keeps repeated callbacks for one verification from counting twice.
                var listModel = CheckOutPaymentWayModelDataSource.FirstOrDefault(e => { return e.CouponData != null && e.CouponData.v_trade_no == bill_coupon.v_trade_no; });
                if (listModel != null)
                {
                    return;
                }
            }

            AddCouponPaymentWay(payMoney, cashierWay, bill_coupon);
            // The received amount grows by the coupon value. For example, 100 already received
            // plus a 50 coupon gives 150.
            m_CheckoutMoneyInfo.AmountReceivedMoney += payMoney;
        }

        /// <summary>
        /// 房间的全部商品设为选中
        /// </summary>
        private void _GetAllItemsTrue(RoomInforClass roomInfo)
        {
            // Rooms without a product list are skipped rather than treated as errors.
            if (roomInfo == null || roomInfo.SellProductInfoModelList == null)
            {
                return;
            }
            foreach (SellProductInfoModel item in roomInfo.SellProductInfoModelList)
            {
                item.IsChecked = true;
            }
        }

        /// <summary>
        /// 所有菜品恢复原价（按 100 折重置当前账单，合并结账时每个房间的账单也重置）
        /// </summary>
        private void SetAllDishesOriginalPrice()
        {
            ObservableCollection<SellProductInfoModel> sellProductInfoModels = getCurrentSellProductList();
            // The reset uses the member data held by MemberManager, not this window's MemData
            // field.
            ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetDiscountValue(100, ref sellProductInfoModels, VeltaVia.Modules.MemberManager.MemberManager.MemberData);
            // In a merged checkout, each room's own product list is reset in addition to the
            // current list.
            if (m_isMergedRoomCheckout)
            {
                foreach (RoomInforClass roomInforClass in RoomInfoList)
                {
                    sellProductInfoModels = roomInforClass.SellProductInfoModelList;
                    ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetDiscountValue(100, ref sellProductInfoModels, VeltaVia.Modules.MemberManager.MemberManager.MemberData);
                }
            }
        }
        #endregion

        /// <summary>
        /// 初始化房间商品：未签单的手牌单转入所属房间，各房间商品全部选中
        /// </summary>
        private void InitRoom_LV()
        {
            noopenBillInfo();
            // Every product in every room starts out selected, so a checkout with no changes
            // covers the whole bill.
            foreach (RoomInforClass roomInfo in RoomInfoList)
            {
                _GetAllItemsTrue(roomInfo);
            }
            loadComboBoxDataList();
        }

        /// <summary>
        /// 初始化支付方式：清空已收款项，支付列表显示本窗口的结账支付方式
        /// </summary>
        private void InitPaymentWay()
        {
            // Payments left over from earlier are cleared before the grid is bound.
            deletePayPaymentWayList();
            // The grid shows this exact collection instance, so entries added to it later appear
            // without rebinding.
            WayDataGrid.ItemsSource = CheckOutPaymentWayModelDataSource;
        }

        /// <summary>
        /// 重置优惠：抹零清除；有会员时按会员类型重算折扣，否则恢复原价，再重算应收
        /// </summary>
        private void InitDiscountPanel()
        {
            // The more-info popup is closed so that it does not show figures from before the
            // reset.
            PopupMoreInfo.IsOpen = false;
            // Any rounding-off discount is dropped before the discount is recalculated.
            m_CheckoutMoneyInfo.YouhuiMoney = decimal.Zero;
            GarviTro.mem_type memType = null;
            if (MemData != null)
            {
                // The member type is looked up by the member's type number (v_hy_lx_no).
                memType = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
            }
            // If there is no member, or the lookup finds no type, the bill falls back to the
            // non-member path.
            if (memType != null)
            {
                // The member discount is recalculated together with the payment ways currently
                // entered.
                ResetMemberDiscount(memType, getCheckOutPaymentWay());
            }
            else
            {
                // A value of 100 applies no discount, so the bill returns to original prices.
                setBillDiscount(100);
            }
        }
    }
}

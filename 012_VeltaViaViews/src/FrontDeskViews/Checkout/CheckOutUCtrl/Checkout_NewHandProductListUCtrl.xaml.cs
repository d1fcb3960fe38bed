/*
 * A WPF checkout panel that serves as its own binding source, so its XAML binds directly to the
 * order item list, the selected item and the running totals, and each setter raises
 * PropertyChanged. The constructor wires the view, sets up scanner search and mouse-wheel
 * scrolling for the goods list. When the control loads, device settings decide whether hand-card
 * reading is enabled and whether the per-item check column is shown. Once
 * ResetReadSmartLockCompleted registers this control with the shared smart-lock delegate, each
 * lock read is turned into a click on BtnReadCard, but only while the host window has no owned
 * windows open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using FenteTia.Controls.ListBoxs;
using GarviTro;
using GarviTro.Common;
using VeltaVia.Modules;
using QuaviNex;
using ElmeVia.Models.Model;
using ElmeVia.Modules;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.SmartCabinetLock;
using ElmeVia.Modules.ParameterSetting;
using FenteTia;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_NewHandProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        #region  自定义属性

        private decimal _numberTotal;
        public decimal NumberTotal
        {
            get { return _numberTotal; }
            set { _numberTotal = value; OnPropertyChanged("NumberTotal"); }
        }

        /// <summary>
        /// 生成结算单时 客费的合计（如果该房间设置四舍五入就会去掉角和分）
        /// </summary>
        private decimal _consumptionTotal;
        public decimal ConsumptionTotal
        {
            get { return _consumptionTotal; }
            set { _consumptionTotal = value; OnPropertyChanged("ConsumptionTotal"); }
        }

        private decimal _afterDiscountTotal;
        public decimal AfterDiscountTotal
        {
            // The getter rounds the stored value to two places and writes it back, without raising
            // PropertyChanged. Decimal rounding here is to even on midpoints, so 12.345 reads as
            // 12.34 and 12.355 as 12.36.
            get { _afterDiscountTotal = Math.Round(_afterDiscountTotal, 2); return _afterDiscountTotal; }
            set { _afterDiscountTotal = value; OnPropertyChanged("AfterDiscountTotal"); }
        }

        private decimal _discountsTotal;
        public decimal DiscountsTotal
        {
            get { return _discountsTotal; }
            set { _discountsTotal = value; OnPropertyChanged("DiscountsTotal"); }
        }

        private decimal _giveTotal;
        public decimal GiveTotal
        {
            get { return _giveTotal; }
            set { _giveTotal = value; OnPropertyChanged("GiveTotal"); }
        }

        private decimal _integralTotal;
        public decimal IntegralTotal
        {
            get { return _integralTotal; }
            set { _integralTotal = value; OnPropertyChanged("IntegralTotal"); }
        }

        private String _BillNo;
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; OnPropertyChanged("BillNo"); }
        }

        private String _HandwordNo;
        public string HandwordNo
        {
            get { return _HandwordNo; }
            set { _HandwordNo = value; OnPropertyChanged("HandwordNo"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name strings passed in must match the property names exactly, or bound controls will
        /// not refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Backed by _ItemgoodsData2, declared just below.
        /// </summary>
        public ListHandModel SelectProductInfoData { get { return _ItemgoodsData2; } set { _ItemgoodsData2 = value; OnPropertyChanged("SelectProductInfoData"); } }

        private ListHandModel _ItemgoodsData2;

        /// <summary>
        /// Assigning this public field directly skips the change notification, so bindings would
        /// keep showing the old collection. Use the SellProductInfoList property to replace it.
        /// </summary>
        public ObservableCollection<ListHandModel> sellProductInfoList = new ObservableCollection<ListHandModel>();

        /// <summary>
        /// 当前下单的项目列表
        /// </summary>
        public ObservableCollection<ListHandModel> SellProductInfoList
        {
            get { return sellProductInfoList; }
            set { sellProductInfoList = value; OnPropertyChanged("SellProductInfoList"); }
        }

        /// <summary>
        /// Starts Hidden, which keeps its layout space rather than collapsing it. It becomes
        /// Visible only when the part-checkout device setting is 1.
        /// </summary>
        private System.Windows.Visibility _checkItemVisibility = System.Windows.Visibility.Hidden;

        public System.Windows.Visibility CheckItemVisibility
        {
            get { return _checkItemVisibility; }
            set { _checkItemVisibility = value; OnPropertyChanged("CheckItemVisibility"); }
        }

        int isNotifyMoveCount = 0;
        int isNotifyMoveRoomIndex = 0;
        Decimal ChangeRoomLow = 500;

        int isNotifyMoveMoneyCount = 0;
        int isNotifyMoveMoneyRoomIndex = 0;
        bool isUpStart = true;
        int MoneyUpTimerIndex = 0;

        Decimal ChangeOverLimitUpdateRate = 500;

        int isNotifyMoveMoneyBeforeRoomIndex = 0;
        int isNotifyMoveCountBeforeCount = 0;

        bool isCountUpStart = true;

        int smartCabinetUpState = 0;

        #region  ===============变量字段==========
        public List<bill_order_data> m_billDatalist = new List<bill_order_data>();

        public List<base_room_Info> m_roomInfoList = new List<base_room_Info>();

        public List<base_hand_info> m_handInfoList = new List<base_hand_info>();

        public base_room_Info m_roomInfo = null;

        public List<base_hand_info> m_SelectHandInfoList = new List<base_hand_info>();

        public List<SellProductInfoModel> m_SellProductInfoModelList = new List<SellProductInfoModel>();

        public MoreHandDalegate moreHandDalegate = null;

        public ChangeCheckoutItemDelegate delegateChangeCheckoutItem;
        #endregion

        #region 设置和获取信息列表
        public decimal m_roomZheKouMoney = 0;//房间折扣金额
        public decimal m_roomZheKouValue = 100;//房间折扣
        public decimal m_serveZheKouValue = 100;//服务项目折扣
        public decimal m_gdRoomZheKouValue = 100;//钟点房折扣
        #endregion

        #region 扫描枪字段
        //防止重复下单
        public bool PlaceOrderIng = false;
        /// <summary>
        /// 是否启用读卡器读卡 true:is check -> enable to read card      
        /// </summary>
        bool _isEnableReadCard = false;

        DateTime _lastScanEnergyTime = DateTime.Now;

        int _lastClickTimes = 0;

        bool _isReadState = true;

        bool hasEnableSmartLock = false;//是否启用智能锁
        #endregion

        public Checkout_NewHandProductListUCtrl()
        {
            InitializeComponent();
            // Binding to itself lets XAML paths such as AfterDiscountTotal or SellProductInfoList
            // resolve against this instance.
            this.DataContext = this;
            //初始化扫描枪搜索配置
            InitScanSearchConfig();

            // Without this hook, wheel events over the goods list box are not passed to
            // ScrollUseMouseWheel.
            UseTheScrollViewerScrolling(listBoxsGoods);




        }

        /// <summary>
        /// 启用滑轮进行滑动
        /// </summary>
        /// <param name="fElement"></param>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            // Each call adds another anonymous handler that is never removed, so calling this
            // twice for one element runs the scroll logic twice per wheel notch.
            fElement.PreviewMouseWheel += delegate(object sender, System.Windows.Input.MouseWheelEventArgs e)
            {
                ScrollUseMouseWheel(fElement, e);
            };
        }

        //初始化智能设备登记器
        private void UserControlHand_Loaded(object sender, RoutedEventArgs e)
        {
            //是否启用登记器读取
            var IsEnableValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_read_hand_ins);
            // Only the exact string "1" turns reading on. Any other value leaves the flag
            // unchanged, and nothing here turns it back off.
            if (IsEnableValue == "1")
            {
                _isEnableReadCard = true;
            }


            // Any value other than 1 after conversion leaves the column at its default Hidden
            // state.
            var showItem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_part_checkout).ConvertStringToInt();
            if (showItem == 1)
            {
                this.CheckItemVisibility = System.Windows.Visibility.Visible;
            }

        }

        /// <summary>
        /// 重置监听读卡完成事件
        /// </summary>
        public void ResetReadSmartLockCompleted()
        {
            // The lock value returned through the out parameter is not used here, only the enabled
            // flag.
            decimal lockValue = 0;
            bool enableSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out lockValue);

            // When the lock is disabled, the method returns without touching the shared delegate,
            // so any handler registered earlier stays in place.
            if (!enableSmartLock)
            {
                return;
            }

            //加载失去焦点事件
            PublicDelegate.ReadSmartLockCompletedEvent = new PublicDelegate.ReadSmartLockEventDelegate(TargetForm_ReadCardCompleted);
        }

        /// <summary>
        /// The hex card data is not used. A read simply replays the read button's click handler, so
        /// both paths share the same logic.
        /// </summary>
        void TargetForm_ReadCardCompleted(string hex)
        {
            var win = System.Windows.Window.GetWindow(this);
            if (win != null)
            {
                var owndWindows = win.OwnedWindows;
                // Reads are ignored while this window owns an open child window, such as a dialog,
                // so a background card read cannot trigger a second action.
                if (owndWindows == null || owndWindows.Count == 0)
                {
                    BtnReadCard.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            else
            {
                // When the control is not hosted in any window, the click is raised
                // unconditionally.
                BtnReadCard.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

        }
    }
}

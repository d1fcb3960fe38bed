/*
 * Code-behind for a checkout user control that lists the products sold on a bill. It sets itself
 * as its own data context and exposes bindable totals, selections and rule lists that raise
 * PropertyChanged when they are reassigned. On load it reads system and device parameters to
 * decide which panels and styles to show, and queues the goods family lookup on the dispatcher. It
 * then tells the server that the bill in BillNo is being edited; depending on the status the
 * server returns, it either closes the host window or fills the room label and picks a starting
 * tab, so BillNo has to be set before the control loads. loadAutoTaoCan turns the current
 * SellProductInfoList into package detail rows and opens a modal package window that reports back
 * through GetListHand.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ElmeVia.Modules.CheckoutManager;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using QuaviNex;
using GarviTro.VersionManager;
using ElmeVia.Models.Model;
using System.Windows.Threading;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Modules.ServiceManager;
using ElmeVia.Modules.ItemsManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_NewProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl,INotifyPropertyChanged
    {


        #region Attributes

        private bool _hideTotalGrid = false;

        public bool HideTotalGrid
        {
            get { return _hideTotalGrid; }
            set { _hideTotalGrid = value; this.OnPropertyChanged("HideTotalGrid"); }
        }

        /// <summary>
        /// Public backing field shared with SellProductInfoList. Assigning it directly swaps the
        /// list without raising PropertyChanged, so bindings keep showing the old collection.
        /// Additions and removals inside the collection are still reported by ObservableCollection
        /// itself.
        /// </summary>
        public ObservableCollection<SellProductInfoModel> sellProductInfos = new ObservableCollection<SellProductInfoModel>();

        public ObservableCollection<SellProductInfoModel> SellProductInfoList
        {
            get { return sellProductInfos; }
            set { sellProductInfos = value; this.OnPropertyChanged("SellProductInfoList"); }
        }

        private SellProductInfoModel _selectSellProductInfo = null;

        public SellProductInfoModel SelectSellProductInfo
        {
            get { return _selectSellProductInfo; }
            set { _selectSellProductInfo = value; this.OnPropertyChanged("SelectSellProductInfo"); }
        }

        private decimal _numberTotal = 0;

        public decimal NumberTotal
        {
            get { return _numberTotal; }
            set
            {
                _numberTotal = value;
                this.OnPropertyChanged("NumberTotal");
            }
        }

        private decimal _consumptionTotal = 0;

        public decimal ConsumptionTotal
        {
            get { return _consumptionTotal; }
            set
            {
                _consumptionTotal = value;
                this.OnPropertyChanged("ConsumptionTotal");
            }
        }

        private decimal _afterDiscountTotal = 0;

        public decimal AfterDiscountTotal
        {
            get
            {
                // Every read rounds the stored value to two decimals and keeps the rounded value,
                // using the default midpoint-to-even rule: a stored 12.345 reads as 12.34 and
                // 12.355 as 12.36. This rounding does not raise PropertyChanged.
                _afterDiscountTotal = Math.Round(_afterDiscountTotal, 2);
                return _afterDiscountTotal;
            }
            set
            {
                _afterDiscountTotal = value;
                this.OnPropertyChanged("AfterDiscountTotal");
            }
        }

        private decimal _discountsTotal = 0;

        public decimal DiscountsTotal
        {
            get { return _discountsTotal; }
            set
            {
                _discountsTotal = value;
                this.OnPropertyChanged("DiscountsTotal");
            }
        }

        private decimal _giveTotal = 0;

        public decimal GiveTotal
        {
            get { return _giveTotal; }
            set
            {
                _giveTotal = value;
                this.OnPropertyChanged("GiveTotal");
            }

        }


        private decimal _integralTotal = 0;

        public decimal IntegralTotal
        {
            get { return _integralTotal; }
            set
            {
                _integralTotal = value;
                this.OnPropertyChanged("IntegralTotal");
            }
        }

        private string _billNo = null;

        public string BillNo
        {
            get { return _billNo; }
            set { _billNo = value; this.OnPropertyChanged("BillNo"); }
        }

        private string _handwordNo = null;

        public string HandwordNo
        {
            get { return _handwordNo; }
            set { _handwordNo = value; this.OnPropertyChanged("HandwordNo"); }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Every setter here calls it with
        /// its own property name, even when the new value equals the old one.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Collapsed by default; Loaded makes it visible when the cashier price parameter is
        /// switched on.
        /// </summary>
        private System.Windows.Visibility _cashierInterferenceShow = Visibility.Collapsed;

        public System.Windows.Visibility CashierInterferenceShow
        {
            get { return _cashierInterferenceShow; }
            set { _cashierInterferenceShow = value; OnPropertyChanged("CashierInterferenceShow"); }
        }

        private bool _isCheckedAllItem;

        public bool IsCheckedAllItem
        {
            get { return _isCheckedAllItem; }
            set { _isCheckedAllItem = value; OnPropertyChanged("IsCheckedAllItem"); }
        }

        private ObservableCollection<VeltaVia.Views.FrontDeskViews.LadderPlayer.EmpTimeRuleModel> empTimeRuleModel = new ObservableCollection<VeltaVia.Views.FrontDeskViews.LadderPlayer.EmpTimeRuleModel>();

        public ObservableCollection<VeltaVia.Views.FrontDeskViews.LadderPlayer.EmpTimeRuleModel> EmpTimeRuleModelList
        {
            get { return empTimeRuleModel; }
            set { empTimeRuleModel = value; OnPropertyChanged("EmpTimeRuleModelList"); }
        }

        private ObservableCollection<EquipmentInfoModel> _equipmentInfoList = new ObservableCollection<EquipmentInfoModel>();

        public ObservableCollection<EquipmentInfoModel> EquipmentInfoList
        {
            get { return _equipmentInfoList; }
            set { _equipmentInfoList = value; OnPropertyChanged("EquipmentInfoList"); }
        }

        private VeltaVia.Views.FrontDeskViews.LadderPlayer.EmpTimeRuleModel _selectOrderEmpTimeRules = null;

        public VeltaVia.Views.FrontDeskViews.LadderPlayer.EmpTimeRuleModel SelectOrderEmpTimeRules
        {
            get { return _selectOrderEmpTimeRules; }
            set { _selectOrderEmpTimeRules = value; OnPropertyChanged("SelectOrderEmpTimeRules"); }
        }

        /// <summary>
        /// A plain List, so bindings see a change only when the whole list is replaced through the
        /// setter, not when items are added or removed in place.
        /// </summary>
        private List<TimeRuleInfoModel> _timeRuleInfoModelList = new List<TimeRuleInfoModel>();

        public List<TimeRuleInfoModel> TimeRuleInfoModelList
        {
            get { return _timeRuleInfoModelList; }
            set { _timeRuleInfoModelList = value; OnPropertyChanged("TimeRuleInfoModelList"); }
        }

        private TimeRuleInfoModel _selectTimeRuleInfoModel = null;

        public TimeRuleInfoModel SelectTimeRuleInfoModel
        {
            get { return _selectTimeRuleInfoModel; }
            set { _selectTimeRuleInfoModel = value; OnPropertyChanged("SelectTimeRuleInfoModel"); }
        }
        #endregion

        #region Constructor
        public Checkout_NewProductListUCtrl()
        {
            InitializeComponent();
            // Binding against the control itself lets XAML paths such as SellProductInfoList and
            // the totals resolve on this instance, which is why the class implements
            // INotifyPropertyChanged.
            this.DataContext = this;
        }

        /// <summary>
        /// Public callbacks that the host assigns; they stay null until then.
        /// </summary>
        public StaffCommissionDelegate staffCommissionDelegate = null;
        public selectCheckoutHnadDelegate delegateSelectCheckoutHnad;
        public selectCheckoutItemDelegate delegateSelectCheckoutItem;
        /// <summary>
        /// The four discount values start at 100 and are public so the host can overwrite them
        /// before use.
        /// </summary>
        public decimal m_roomZheKouValue = 100;
        public decimal m_serveZheKouValue = 100;
        public decimal m_gdRoomZheKouValue = 100;
        public decimal m_qcZheKouValue = 100;


        /// <summary>
        /// Cleared at the start of Loaded and set to true when the server status sends the control
        /// down one of the close-window paths.
        /// </summary>
        public bool PlaceOrderIng = false;
        private bool _isHandInput = false;
        /// <summary>
        /// Holds the time at which the control was constructed.
        /// </summary>
        DateTime _dtBillNochange = System.DateTime.Now;

        private List<base_goods_type> _goodTypeList = null;
        public bool isFist = true;

        #region UI事件
        /// <summary>
        /// Passes mouse-wheel scrolling from an inner element up to its logical parent. The
        /// original PreviewMouseWheel is marked handled so the element itself does not scroll, and
        /// a new MouseWheelEvent with the same device, timestamp and delta is raised on
        /// fElement.Parent. If the parent is null or not a UIElement, the wheel input is dropped.
        /// Each call attaches another handler, so calling it twice for one element raises the event
        /// twice.
        /// </summary>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            fElement.PreviewMouseWheel += delegate (object sender, MouseWheelEventArgs e)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = fElement;
                var parent = fElement.Parent as UIElement;
                if (parent != null) parent.RaiseEvent(eventArg);
            };
        }
        #endregion

        /// <summary>
        /// Runs each time the control enters a visual tree. Order matters here: the version check
        /// that can make StackPanelSparring visible must run before the tab selection at the end,
        /// which picks its index from that visibility.
        /// </summary>
        private void Checkout_NewProductListUCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            PlaceOrderIng = false;
            _goodTypeList = GoodsManagement.Instance.GetGoodsTypeModelList();
            // Queued at Background priority so the goods family lookup runs after the current load
            // work instead of inside this handler.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                getGoodFamilyInfos();
            }));
            // Without hand card data, the hand label, commodity search box and read-card button
            // are hidden; otherwise the employee tool style check runs.
            if (CheckoutManager.m_DataHandInfo == null)
            {
                this.lbHand.Visibility = Visibility.Collapsed;
                this.txtCommoditySearch.Visibility = Visibility.Collapsed;
                this.BtnReadCard.Visibility = Visibility.Collapsed;
            }
            else
            {
                checkIfShowEmployeeToolStyle();
            }
            if (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.餐饮版)
            {
                this.StackPanelSparring.Visibility = Visibility.Visible;
                this.GridBtn.Visibility = Visibility.Visible;
            }
            //得到议价收银系统参数
            string cashierPriceMessage = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.NOTICECONSFZCASHIERPRICE);
            // When the parameter is on, the cashier intervention area is shown and the total-money
            // box switches to the style stored under the key built here. If no such resource
            // exists, TryFindResource returns null and the current style is kept.
            if (cashierPriceMessage == StringFlagLegend.IS_TRUE)
            {
                CashierInterferenceShow = Visibility.Visible;
                //应收 样式改变
                Style style = this.TryFindResource("cashiertxtTotalMoney" + "-normal") as Style;
                if (style != null)
                {
                    this.txtTotalMoney.Style = style;
                }
            }
            //是否录入手牌
            string isRhiString = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_read_hand_ins);
            // _isHandInput is only ever set to true here. Any other setting value leaves it as it
            // was, which on a first load is the field default of false.
            if (isRhiString == StringFlagLegend.IS_TRUE)
            {
                _isHandInput = true;
            }
            //极端情况下单据在App端修改未保存时的状态
            string billNo = this.BillNo;
            //服务器修改单据状态
            QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus serverBillStatus = SiteBillManager.NoticeServerBillStatus(billNo, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.修改);
            // The bill number is reported to the server with the 修改 status, and the returned
            // status decides the path. For 他人修改, the control shows which station holds the bill
            // and closes the host window. If the status comes back as 修改, it shows a message and
            // closes the window. Any other status goes on to load the bill.
            if (serverBillStatus == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.他人修改)
            {
                PlaceOrderIng = true;
                QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel billStateModel = SiteBillManager.GetOrderMonitorModel(billNo, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.他人修改);
                // If no state model comes back, no message is shown and execution falls through.
                // Because the status is not 修改, the later check takes the else branch and loads
                // the bill normally.
                if (billStateModel != null)
                {
                    string siteInfo = "";
                    // Any exception while looking up the station falls back to a generic message,
                    // so the window still gets closed.
                    try
                    {
                        //站点
                        GarviTro.base_serve_station stationModel = SiteBillManager.GetClientSite(billNo, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.他人修改);
                        if (stationModel != null)
                        {
                            siteInfo = "已被服务器站点" + stationModel.v_name + "，站点编号：" + stationModel.v_no + " 修改";
                        }
                        else
                        {
                            siteInfo = "已被服务器站点" + billStateModel.SiteBillIP + " 修改";
                        }
                    }
                    catch
                    {
                        siteInfo = "已被服务器其他站点 修改";
                    }
                    MessageBoxHelper.Show(siteInfo, "确认");
                    var window1 = Window.GetWindow(this);
                    // Window.GetWindow returns null when the control is not hosted in a window;
                    // then nothing is closed, but the method still returns.
                    if (window1 != null) window1.Close();
                    return;
                }
            }
            // Closing the window here has no return, but everything after it sits in the else
            // branch, so nothing more runs on this path.
            if (serverBillStatus == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.修改)
            {
                PlaceOrderIng = true;
                MessageBoxHelper.Show("单据已被其他站点删除", "确认");
                var window1 = Window.GetWindow(this);
                if (window1 != null) window1.Close();
            }
            else
            {
                bill_order_data billInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(billNo);
                // The room label changes only when the bill exists and has a room name. With a
                // nonzero hand key it shows the room name with a fixed suffix; otherwise it shows
                // fixed placeholder text.
                if (billInfo != null && !string.IsNullOrEmpty(billInfo.v_room_name))
                {
                    if (billInfo.i_hand_pk != 0)
                    {
                        labRoomNo.Content = "房号: " + billInfo.v_room_name + "[暂无]";
                    }
                    else
                    {
                        labRoomNo.Content = "暂无";
                    }
                }
                // Starting tab: 0 when the sparring panel is visible, 1 when the equipment lease
                // panel is visible, otherwise 2.
                if (StackPanelSparring.Visibility == Visibility.Visible)
                {
                    tabContor.SelectedIndex = 0;
                }
                else if (EquipmentLease.Visibility == Visibility.Visible)
                {
                    tabContor.SelectedIndex = 1;
                }
                else
                {
                    tabContor.SelectedIndex = 2;
                }
            }
        }

        /// <summary>
        /// Builds package detail rows from the current sale list and, if there are any, shows them
        /// in a modal package window for the current hand card or room.
        /// </summary>
        public void loadAutoTaoCan()
        {
            List<bill_prestore_item> lstDetail = PackageDataManager.getPackageDetailModel(this.SellProductInfoList);
            if (lstDetail == null || lstDetail.Count == 0)
            {
                return;
            }
            // The merged list only decides whether the window opens; the window receives the
            // unmerged lstDetail rows.
            List<bill_prestore_item> _listModel = PackageDataManager.newMergeItemComboInfo(lstDetail);
            if (_listModel == null || _listModel.Count == 0)
            {
                return;
            }
            ElmeVia.Models.Model.ListHandModel listHandModel = new ElmeVia.Models.Model.ListHandModel();
            ObservableCollection<ElmeVia.Models.Model.ListHandModel> _list = new ObservableCollection<ListHandModel>();
            // With hand card data, the label and room id come from the hand card; otherwise they
            // come from the room table. If both are null, ConsInfo and RoomId keep their defaults.
            if (CheckoutManager.m_DataHandInfo != null)
            {
                listHandModel.ConsInfo = "手牌:" + CheckoutManager.m_DataHandInfo.v_no;
                listHandModel.RoomId = CheckoutManager.m_DataHandInfo.v_dd_no;
            }
            else if (CheckoutManager.m_DataRoomTable != null)
            {
                listHandModel.ConsInfo = "房牌:" + CheckoutManager.m_DataRoomTable.v_no;
                listHandModel.RoomId = CheckoutManager.m_DataRoomTable.v_dd_no;
            }
            listHandModel.BillPrestoreItemList = lstDetail;
            _list.Add(listHandModel);
            if (_list == null || _list.Count == 0)
            {
                return;
            }
            // ShowDialog blocks until the window closes. The delegate assigned to
            // delegateSelectCheckout wraps GetListHand, which is how results return to this
            // control.
            NewCheckOutPackageWindow window = new NewCheckOutPackageWindow();
            window.m_SellProductInfoList = _list;
            window.delegateSelectCheckout = new NewCheckOutPackageWindow.selectCheckoutDelegate(GetListHand);
            window.ShowDialog();
        }
        #endregion
    }
}

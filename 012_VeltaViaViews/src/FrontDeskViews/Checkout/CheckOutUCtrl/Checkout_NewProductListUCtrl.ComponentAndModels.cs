/*
 * Builds the checkout item-list control in code and declares the state it keeps, along with the
 * small models and codes its grids and reduction logic use. InitializeComponent creates the
 * controls, attaches the buttons, the search box and the tab switch to handlers of this class, and
 * binds three tab grids to list properties found on the inherited DataContext. The reduction
 * fields keep promotion parameters and one-shot flags between calls. The models raise a
 * property-change notification from every setter so bound cells refresh, and the enums give names
 * to stored promotion-plan codes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using QuaviNex;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Interaction logic for Checkout_NewProductListUCtrl.xaml
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 施工结账按钮name
        /// </summary>
        public delegate void selectCheckoutItemDelegate(string toolBtnName = "");

        /// <summary>
        /// 右侧手牌
        /// </summary>
        /// <param name="handInfo"></param>
        public delegate void selectCheckoutHnadDelegate(GarviTro.base_hand_info handInfo);

        /// <summary>
        /// 员工提示
        /// </summary>
        /// <param name="sellProductInfoModel"></param>
        public delegate void StaffCommissionDelegate(SellProductInfoModel sellProductInfoModel);

        #region 界面控件
        /// <summary>
        /// The control has no markup: its controls are created in code by InitializeComponent
        /// below, and every field stays null until that runs.
        /// </summary>
        internal Label labRoomNo;
        internal Label tbxRoomNo;
        internal Label lbHand;
        internal Label labRoomMoney;
        internal TextBlock tbxRoomMoney;
        internal TextBlock tbxFwfMoney;
        internal TextBlock txtTotalMoney;
        /// <summary>
        /// Two handlers attach here: OnSearch goes to UcCommoditySearch_SearchClick, and every
        /// KeyDown goes to ComfirmKeybordScan.
        /// </summary>
        internal TzxSearchTextBoxKeyBoard txtCommoditySearch;
        internal Button BtnReadCard;
        internal Button BtnDiscounts;
        internal TabControl tabContor;
        /// <summary>
        /// Only the equipment-rental tab is kept in a field; the timing and consumption tabs can be
        /// reached only through tabContor.Items.
        /// </summary>
        internal TabItem EquipmentLease;
        /// <summary>
        /// Like the other two grids, its ItemsSource binding has no Source, so it resolves against
        /// the DataContext. It stays empty until that object has a SellProductInfoList property.
        /// </summary>
        internal ZenrarenDataGrid DataGrid;
        /// <summary>
        /// 部分结账：全选/反选（由 i_show_part_checkout 控制显示）。
        /// </summary>
        internal StackPanel partCheckoutPanel;
        /// <summary>
        /// Starts Collapsed; it holds the people, time-money and equipment-money text blocks, which
        /// are filled elsewhere.
        /// </summary>
        internal StackPanel StackPanelSparring;
        internal TextBlock TextBlockPeople;
        internal TextBlock TextBlockTimeMoney;
        internal TextBlock TextBlockEquipmentMoney;
        /// <summary>
        /// Starts Collapsed and holds the three timing-record buttons: edit time money, edit tip,
        /// and delete timing.
        /// </summary>
        internal Grid GridBtn;
        internal Button zenrarenButtonUpdateTimeMoney;
        internal Button zenrarenButtonUpdateSmallFee;
        internal Button zenrarenButtonDeleteTimeRecord;

        /// <summary>
        /// The order of docking sets the layout. The header docks at the top, then the footer, the
        /// sparring summary and the time buttons each dock at the bottom, stacking upward in that
        /// order. The tab control is added last and takes the remaining space, because a DockPanel
        /// fills with its last child by default. A second call would subscribe Loaded and every
        /// handler again and replace all the controls, so it runs once per instance.
        /// </summary>
        public void InitializeComponent()
        {
            base.Loaded += Checkout_NewProductListUCtrl_Loaded;

            var root = new DockPanel();

            var headPanel = new WrapPanel();
            headPanel.Children.Add(labRoomNo = new Label());
            headPanel.Children.Add(tbxRoomNo = new Label());
            headPanel.Children.Add(lbHand = new Label());
            headPanel.Children.Add(labRoomMoney = new Label());
            headPanel.Children.Add(tbxRoomMoney = new TextBlock());
            headPanel.Children.Add(tbxFwfMoney = new TextBlock());
            txtCommoditySearch = new TzxSearchTextBoxKeyBoard();
            txtCommoditySearch.OnSearch += UcCommoditySearch_SearchClick;
            txtCommoditySearch.KeyDown += ComfirmKeybordScan;
            headPanel.Children.Add(txtCommoditySearch);
            BtnReadCard = new Button { Content = "读卡" };
            BtnReadCard.Click += BtnReadCard_Click;
            headPanel.Children.Add(BtnReadCard);
            headPanel.Children.Add(BtnDiscounts = new Button { Content = "优惠" });
            DockPanel.SetDock(headPanel, Dock.Top);
            root.Children.Add(headPanel);

            var footPanel = new WrapPanel();
            partCheckoutPanel = new StackPanel { Orientation = Orientation.Horizontal };
            var btnAllCheck = new Button { Content = "全选" };
            btnAllCheck.Click += LoadAllCheckItem;
            partCheckoutPanel.Children.Add(btnAllCheck);
            var btnReverseCheck = new Button { Content = "反选" };
            btnReverseCheck.Click += LoadReverseCheckItem;
            partCheckoutPanel.Children.Add(btnReverseCheck);
            footPanel.Children.Add(partCheckoutPanel);
            var btnDeleteOrder = new Button { Content = "删除" };
            btnDeleteOrder.Click += BtnDeleteOrder_Click;
            footPanel.Children.Add(btnDeleteOrder);
            var btnPrint = new Button { Content = "打印" };
            btnPrint.Click += PrintList;
            footPanel.Children.Add(btnPrint);
            var btnBillOutput = new Button { Content = "导出" };
            btnBillOutput.Click += btn_billOutput_Click;
            footPanel.Children.Add(btnBillOutput);
            var btnOrderRemark = new Button { Content = "备注" };
            btnOrderRemark.Click += BtnOrderRemark_Click;
            footPanel.Children.Add(btnOrderRemark);
            footPanel.Children.Add(txtTotalMoney = new TextBlock());
            DockPanel.SetDock(footPanel, Dock.Bottom);
            root.Children.Add(footPanel);

            StackPanelSparring = new StackPanel { Orientation = Orientation.Horizontal, Visibility = Visibility.Collapsed };
            StackPanelSparring.Children.Add(TextBlockPeople = new TextBlock());
            StackPanelSparring.Children.Add(TextBlockTimeMoney = new TextBlock());
            StackPanelSparring.Children.Add(TextBlockEquipmentMoney = new TextBlock());
            DockPanel.SetDock(StackPanelSparring, Dock.Bottom);
            root.Children.Add(StackPanelSparring);

            GridBtn = new Grid { Visibility = Visibility.Collapsed };
            var timeButtons = new StackPanel { Orientation = Orientation.Horizontal };
            zenrarenButtonUpdateTimeMoney = new Button { Content = "修改计时金额" };
            zenrarenButtonUpdateTimeMoney.Click += zenrarenButtonUpdateTimeMoney_Click;
            timeButtons.Children.Add(zenrarenButtonUpdateTimeMoney);
            zenrarenButtonUpdateSmallFee = new Button { Content = "修改小费" };
            zenrarenButtonUpdateSmallFee.Click += zenrarenButtonUpdateSmallFee_Click;
            timeButtons.Children.Add(zenrarenButtonUpdateSmallFee);
            zenrarenButtonDeleteTimeRecord = new Button { Content = "删除计时" };
            zenrarenButtonDeleteTimeRecord.Click += zenrarenButtonDeleteTimeRecord_Click;
            timeButtons.Children.Add(zenrarenButtonDeleteTimeRecord);
            GridBtn.Children.Add(timeButtons);
            DockPanel.SetDock(GridBtn, Dock.Bottom);
            root.Children.Add(GridBtn);

            // 页签顺序：0 陪练计时，1 设备租赁，2 消费明细（见 Checkout_NewProductListUCtrl_Loaded 之后的选页）。
            tabContor = new TabControl();
            var timeRuleGrid = new ZenrarenDataGrid();
            timeRuleGrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("EmpTimeRuleModelList"));
            tabContor.Items.Add(new TabItem { Header = "陪练计时", Content = timeRuleGrid });
            var equipmentGrid = new ZenrarenDataGrid();
            equipmentGrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("EquipmentInfoList"));
            tabContor.Items.Add(EquipmentLease = new TabItem { Header = "设备租赁", Content = equipmentGrid });
            DataGrid = new ZenrarenDataGrid();
            DataGrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SellProductInfoList"));
            tabContor.Items.Add(new TabItem { Header = "消费明细", Content = DataGrid });
            tabContor.SelectionChanged += tabContor_SelectionChanged;
            root.Children.Add(tabContor);

            Content = root;
        }
        #endregion

        #region 优惠参数
        // 买赠参数（GetAvailableDiscounts 读入）
        private int m_startReducedTicketsItem;          // i_start_reduced_Tickets_item
        private int m_fullReductionMoney;          // i_FullReductionMoney
        /// <summary>
        /// This threshold is decimal, while m_fullReductionMoney is int and can hold only whole
        /// amounts.
        /// </summary>
        private decimal m_freeEntryConsumptionMoney;      // i_free_entry_consumption_money
        private int m_freeEntryWay;          // i_free_entry_way
        private int m_freeEntryWayType;          // i_free_entry_way_type
        // 超时减免参数（GetStartDeviceParameter 读入）
        private int m_startReducedOverTimeItem;          // i_start_reduced_Over_Time_item
        /// <summary>
        /// As with the buy-gift group, the money threshold is decimal and the way and type fields
        /// are int codes.
        /// </summary>
        private decimal m_freeEntryOverTimeMoney;      // i_free_entry_consumption_Over_Time_money
        private int m_freeEntryOverTimeWay;          // i_free_entry_Over_Time_way
        private int m_freeEntryOverTimeWayType;          // i_free_entry_Over_Time_way_type
        private int m_overnightFeeItem;          // i_overnight_fee_item
        private int m_derateServer;          // i_derate_server
        /// <summary>
        /// The buy-gift (m_runBuyGiftReduction) and overtime (m_runOverTimeReduction, kKLC8yyG2tA) reductions run only
        /// while set; CalculateReduction clears them after one pass.
        /// </summary>
        private bool m_runBuyGiftReduction;
        private bool m_runOverTimeReduction;
        private bool kKLC8yyG2tA;
        #endregion
    }

    /// <summary>
    /// 计费规则model Model
    /// </summary>
    public class TimeRuleInfoModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// 计费规则
        /// </summary>
        private GarviTro.bill_data_room_money _dataModel;

        /// <summary>
        /// 计费规则
        /// </summary>
        public GarviTro.bill_data_room_money DataModel
        {
            get => _dataModel;
            set
            {
                // The value is stored before notifying, so a binding that reads DataModel in
                // response already gets the new object. There is no equality check, so assigning
                // the same value still notifies.
                _dataModel = value;
                OnPropertyChanged("DataModel");
            }
        }

        /// <summary>
        /// 总价
        /// </summary>
        private decimal _totalMoney;

        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalMoney
        {
            get => _totalMoney;
            set
            {
                _totalMoney = value;
                OnPropertyChanged("TotalMoney");
            }
        }

        /// <summary>
        /// 时长
        /// </summary>
        private string _timeDuration;

        /// <summary>
        /// 时长
        /// </summary>
        public string TimeRulesMinute
        {
            get => _timeDuration;
            set
            {
                // The backing field is named for duration, but the notification must carry the
                // property name TimeRulesMinute, since bindings match on that string. Renaming the
                // property means changing the literal too.
                _timeDuration = value;
                OnPropertyChanged("TimeRulesMinute");
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private string _state;

        /// <summary>
        /// 状态
        /// </summary>
        public string State
        {
            get => _state;
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// 时长
        /// </summary>
        private string _timeOperation;

        /// <summary>
        /// 时长
        /// </summary>
        public string TimeOperation
        {
            get => _timeOperation;
            set {
                _timeOperation = value;
                OnPropertyChanged("TimeOperation");
            }
        }

    }

    /// <summary>
    /// 加时设备Model
    /// </summary>
    public class EquipmentInfoModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// 加时设备
        /// </summary>
        private GarviTro.base_equipment_record _equipmentRecordModel;

        /// <summary>
        /// 加时设备
        /// </summary>
        public GarviTro.base_equipment_record EquipmentRecordModel
        {
            get => _equipmentRecordModel;
            set
            {
                // Only replacing the whole record raises a notification here; changes made to
                // fields inside the current record raise nothing from this model.
                _equipmentRecordModel = value;
                OnPropertyChanged("EquipmentRecordModel");
            }
        }

        /// <summary>
        /// 价格
        /// </summary>
        private decimal _price;

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            get => _price;
            set
            {
                // A decimal, so prices keep exact cents when a bound cell displays them.
                _price = value;
                OnPropertyChanged("Price");
            }
        }

        /// <summary>
        ///  房间名称
        /// </summary>
        private string _roomName;

        /// <summary>
        ///  房间名称
        /// </summary>
        public string RoomName
        {
            get => _roomName;
            set
            {
                _roomName = value;
                OnPropertyChanged("RoomName");
            }
        }

        /// <summary>
        /// 钟表时间
        /// </summary>
        private string _equipmentTime;

        /// <summary>
        /// 钟表时间
        /// </summary>
        public string EquipmentTime
        {
            get => _equipmentTime;
            set
            {
                // Stored as plain text with no parsing, so any format the caller supplies is shown
                // as is.
                _equipmentTime = value;
                OnPropertyChanged("EquipmentTime");
            }
        }
    }

    /// <summary>
    /// 促销减免方案的类型（sale_plan_breaks.i_break_type，GetPlanBreakTakeEffectList 的第一个参数）
    /// </summary>
    public enum PlanBreakTypeEnum
    {
        /// <summary>满指定商品减免开台费（房费）</summary>
        MnzdspJmkt = 3
    }

    /// <summary>
    /// 促销减免方案适用的会员类型（sale_plan_breaks.i_mem_type_pk）：0 为普通（不限会员类型）
    /// </summary>
    public enum PlanVipLxEnum
    {
        PtVipMember = 0
    }

    /// <summary>
    /// 满指定商品减免的判定方式（sale_plan_breaks.i_break_mode）：1 任意一项，2 全部必备，3 至少 f_amount 项
    /// </summary>
    public enum EquipmentChangeBreakDetailModeEnum
    {
        /// <summary>
        /// Numbering starts at 1, so a stored mode of 0 casts to a value that matches no named
        /// member.
        /// </summary>
        Rand = 1,
        Fix = 2,
        Par = 3
    }
}

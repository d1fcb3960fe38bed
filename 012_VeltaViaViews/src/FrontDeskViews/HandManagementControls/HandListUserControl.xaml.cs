/*
 * Shows a grid of hand tiles, filtered by a hand-type tab and a status button, and keeps their
 * display models in step with the hand records fetched from HandManager. Loading reads the
 * tile-size settings, builds the type tabs and the status counts, then either applies the in-use
 * filter or starts the group countdown timer and cabinet-lock reading. LoadHandInfoModelList and
 * UpDataListHandInfoModel fill tiles through FillListHandModel and SetHandStatusInfo, and the
 * latter also reads the deposit, service-remind and alarm dictionaries that
 * UpdateOrderDepositThread fills by order number. A selection can come from a mouse click, a
 * touch, the list box, a text search or a cabinet lock code, and it reaches the host through
 * delegateSelectedEvent. Setting SelectProductInfoData recolours the tiles of the selected group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RulesManager;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.HandInfoHelper;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.SmartCabinetLock.SDK;
using VeltaVia.Modules.StaticVariables;
using HandStatus = GarviTro.BLL.BaseDataManagement.HandStatus;

namespace VeltaVia.Views.FrontDeskViews.HandManagementControls
{
    public partial class HandListUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// SwitchOn and SwitchOff are the values that the on/off device-setting checks compare
        /// against. The other constants are used as they stand: as display text, format strings,
        /// message arguments or log prefixes.
        /// </summary>
        private const string SwitchOff = "switch-off";
        private const string SwitchOn = "switch-on";
        private const string HandNoSeparator = ",";
        private const string GroupSelectedColour = "group-selected-colour";
        private const string RemindColour = "remind-colour";
        private const string IdleColorText = "idle-color-text";
        private const string AssociatedHandPrefix = "associated-hand-prefix";
        private const string MoneyFormat = "money-format";
        private const string GroupNoPrefix = "group-no-prefix";
        private const string TakeShoeWaitingText = "take-shoe-waiting";
        private const string AllCountFormat = "全部({0})";
        private const string IdleCountFormat = "空闲({0})";
        private const string UseCountFormat = "使用({0})";
        private const string MaintainCountFormat = "维护({0})";
        private const string LockCountFormat = "锁定({0})";
        private const string MessageCaption = "message-caption";
        private const string LockCodeEmptyMessage = "lock-code-empty";
        private const string LockHandNotFoundMessage = "lock-hand-not-found";
        private const string HandTypeHiddenPrefix = "hand-type-hidden-prefix";
        private const string HandNoPrefix = "hand-no-prefix";
        private const string HandTypeHiddenSuffix = "hand-type-hidden-suffix";
        private const string ReadLockLog = "read-lock-log";
        private const string AutoDealStartLog = "auto-deal-start-log";
        private const string AutoDealEndLog = "auto-deal-end-log";
        private const string NoReadLockHandlerLog = "no-read-lock-handler-log";
        private const string ServiceTimeoutSuffix = "service-timeout-suffix";
        private const string ServiceSoonSuffix = "service-soon-suffix";
        private const string GroupReadyText = "group-ready-text";
        private const string GroupSecondsSuffix = "秒后可读组牌";
        private const string DepositSuffix = "deposit-suffix";
        private const string ShortcutKeyGroup = "shortcut-key-group";
        private const string ShortcutKeyName = "shortcut-key-name";

        private TabItem _tabItemsType = new TabItem();
        /// <summary>
        /// Keyed by order number (v_dd_no). UpdateOrderDepositThread writes the deposit text and
        /// SetHandStatusInfo shows it on in-use tiles. An entry is removed only when its order is
        /// found closed.
        /// </summary>
        private Dictionary<string, string> _depositMoneyDic = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by order number. It holds the timeout text for a service item. Entries are added
        /// by UpdateOrderDepositThread and removed only for closed orders.
        /// </summary>
        private Dictionary<string, string> _serviceRemindDic = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by order number. Its presence alone makes SetHandStatusInfo paint an in-use tile
        /// red.
        /// </summary>
        private Dictionary<string, bool> _consumeRoleAlarmDic = new Dictionary<string, bool>();
        /// <summary>
        /// Static, so every instance of this control shares one tile collection unless the setter
        /// replaces it. Clearing it in one instance empties the list shown by all of them.
        /// </summary>
        private static ObservableCollection<ListHandModel> _allProductInfoDataList = new ObservableCollection<ListHandModel>();
        private ListHandModel _selectProductInfoData = new ListHandModel();
        /// <summary>
        /// Recomputed on every fill as the tile size plus 12.
        /// </summary>
        private double _showChildWidth = 110;
        private double _showChildHeight = 110;
        public OnSelectedEventDelegate delegateSelectedEvent = null;
        public HandToolBarDalegate handToolBarDalegate = null;
        /// <summary>
        /// Defaults that are used when the device settings for tile width, height and corner radius
        /// are absent. initHandRectangleSize overwrites them.
        /// </summary>
        private int _handWidth = 100;
        private int _handHeight = 100;
        private int _handCornerRadius = 2;
        /// <summary>
        /// Previous selection. The SelectProductInfoData setter compares it by hand pk to decide
        /// whether group colours must change.
        /// </summary>
        private ListHandModel _lastSelectProductInfoData;
        /// <summary>
        /// Records from the most recent fetch. FillListHandModel scans this list for the other
        /// members of a hand's group, so a group is recognised only among hands in that fetch.
        /// </summary>
        private List<base_hand_info> _handInfoList = new List<base_hand_info>();
        private Dictionary<int, int> _handOrderCountDic = new Dictionary<int, int>();
        private List<bill_order_data> _openOrderList = new List<bill_order_data>();
        /// <summary>
        /// Filter state read by LoadHandInfoModelList. The type pk comes from the selected tab's
        /// Tag and the status from the five status buttons.
        /// </summary>
        public int m_handTypePk = 0;
        public HandStatus m_handStatus = HandStatus.HandStatusAll;
        private List<base_server_item_info> _serverItemList = null;
        /// <summary>
        /// Static. The first StartLoadAutoReadHandParams call creates it, and all instances share
        /// it afterwards.
        /// </summary>
        private static DispatcherTimer _groupHandTimer = null;
        /// <summary>
        /// Static copy of the current selection. The touch and mouse handlers compare it with
        /// SelectProductInfoData by pk before replacing it.
        /// </summary>
        public static ListHandModel m_selectHandModel = null;
        /// <summary>
        /// Point inside the right-clicked tile, shifted by 10 units up and left. HandPopPlacement
        /// returns it as the popup position.
        /// </summary>
        private Point _popupPoint = default(Point);
        /// <summary>
        /// When true, the search box collects fast key bursts and does not search on Return. See
        /// txtCommoditySearch_KeyDown.
        /// </summary>
        private bool _isReadHandInstantly = false;
        private DateTime _lastKeyDownTime = DateTime.Now;
        /// <summary>
        /// Touch timestamp in milliseconds and hand pk, used to recognise a second tap within 300
        /// ms as a double tap. The timestamp is reset to 0 after a double tap, so a third tap
        /// starts over.
        /// </summary>
        private int _lastTouchTimestamp = 0;
        private int _lastTouchHandPk = 0;

        /// <summary>
        /// Receives the Name of the toolbar button that was clicked.
        /// </summary>
        public delegate void HandToolBarDalegate(string toolBtnName);
        /// <summary>
        /// uclick is true only when the list box selection changes. isSearch is true only for text
        /// search and lock-code selection. Double taps and double clicks pass false for both.
        /// </summary>
        public delegate void OnSelectedEventDelegate(ListHandModel itemModel, bool uclick, bool isSearch = false);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Expected to be bound to the tab control's selected tab. The tab SelectionChanged handler
        /// reads its Tag as the hand type pk.
        /// </summary>
        public TabItem TabItemsType
        {
            get { return _tabItemsType; }
            set
            {
                _tabItemsType = value;
                OnPropertyChanged(nameof(TabItemsType));
            }
        }

        public ObservableCollection<ListHandModel> AllProductInfoDataList
        {
            get { return _allProductInfoDataList; }
            set
            {
                _allProductInfoDataList = value;
                OnPropertyChanged(nameof(AllProductInfoDataList));
            }
        }

        /// <summary>
        /// Besides storing the value, the setter recolours group tiles. The new selection's group
        /// is highlighted, and the previous group reverts to its status colours when the selection
        /// leaves it.
        /// </summary>
        public ListHandModel SelectProductInfoData
        {
            get { return _selectProductInfoData; }
            set
            {
                _selectProductInfoData = value;
                try
                {
                    // This block runs only when there was no previous selection, or when both
                    // selections exist and their pks differ. Setting null after a selection skips
                    // it, and so does reselecting the same hand.
                    if (_lastSelectProductInfoData == null || (_selectProductInfoData != null && _lastSelectProductInfoData != null && _lastSelectProductInfoData.HandData.pk != _selectProductInfoData.HandData.pk))
                    {
                        HighlightSelectedGroup();
                        if (_lastSelectProductInfoData != null && _lastSelectProductInfoData.IsGroup && _lastSelectProductInfoData.HandData != null && !string.IsNullOrEmpty(_lastSelectProductInfoData.HandData.v_zuhao_no))
                        {
                            // Example: moving from a hand in group G1 to a hand in group G2
                            // restores G1's tiles through SetHandStatusInfo. Moving to another G1
                            // member leaves G1 highlighted.
                            if (_selectProductInfoData.HandData != null && _lastSelectProductInfoData.HandData.v_zuhao_no != _selectProductInfoData.HandData.v_zuhao_no)
                            {
                                string lastGroupNo = _lastSelectProductInfoData.HandData.v_zuhao_no;
                                List<ListHandModel> lastGroupHands = AllProductInfoDataList.Where(p => p.IsGroup && p.HandData != null && p.HandData.v_zuhao_no == lastGroupNo).ToList();
                                foreach (ListHandModel groupHand in lastGroupHands)
                                {
                                    SetHandStatusInfo(groupHand.HandData, groupHand);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                // Reached even when the block above throws, so the next comparison always sees the
                // latest value.
                _lastSelectProductInfoData = _selectProductInfoData;
                OnPropertyChanged(nameof(SelectProductInfoData));
            }
        }

        public double ShowChildWidth
        {
            get { return _showChildWidth; }
            set
            {
                _showChildWidth = value;
                OnPropertyChanged(nameof(ShowChildWidth));
            }
        }

        public double ShowChildHeight
        {
            get { return _showChildHeight; }
            set
            {
                _showChildHeight = value;
                OnPropertyChanged(nameof(ShowChildHeight));
            }
        }

        public HandListUserControl()
        {
            InitializeComponent();
            // Lets the XAML bindings resolve against this control's own properties.
            this.DataContext = this;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Must come before any tile is filled, because FillListHandModel copies these sizes
            // into every model.
            initHandRectangleSize();
            // Rebuilding the tabs sets SelectedIndex to 0, which can raise the tab
            // SelectionChanged handler and load the first type's tiles.
            loadedItemsType();
            LoadData();
            List<base_server_item_info> serverItems = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
            if (serverItems != null)
            {
                // Only service items whose i_kq_dstx equals 1 are kept. CheckServiceItemRemind
                // looks items up only in this list, so no other item produces a reminder.
                _serverItemList = serverItems.Where(p => p.i_kq_dstx.GetValueOrDefault() == 1).ToList();
            }
            bool startAutoRead = true;
            PublicVariables.RoomHandPattern pattern = PublicVariables.CurrentReceptionPattern;
            // In these two reception patterns, the list starts filtered to in-use hands by raising
            // BtnUse's click, and the bottom status grid can be hidden. The group timer and lock
            // reading are not started in these patterns.
            if (pattern == PublicVariables.RoomHandPattern.RewriteMode || pattern == PublicVariables.RoomHandPattern.StandardMode)
            {
                BtnUse.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                string showBottomStatus = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_bottom_statues);
                if (showBottomStatus == SwitchOff)
                {
                    handStatuesGrid.Visibility = Visibility.Collapsed;
                }
                startAutoRead = false;
            }
            if (startAutoRead)
            {
                StartLoadAutoReadHandParams();
            }
            string readHandInstantly = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_read_hand_ins);
            if (readHandInstantly == SwitchOn)
            {
                _isReadHandInstantly = true;
            }
        }

        /// <summary>
        /// A setting that is absent leaves the field's default. A value that int.Parse cannot read
        /// throws out of this method and leaves the later settings unread.
        /// </summary>
        public void initHandRectangleSize()
        {
            string width = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_width);
            if (width != null)
            {
                _handWidth = int.Parse(width);
            }
            string height = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_height);
            if (height != null)
            {
                _handHeight = int.Parse(height);
            }
            string cornerRadius = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_corner_redius);
            if (cornerRadius != null)
            {
                _handCornerRadius = int.Parse(cornerRadius);
            }
        }

        /// <summary>
        /// When flag is false and the filter is All, the lighter path runs: it refreshes and prunes
        /// existing tiles only. Any other call reloads the filtered list and can add tiles. Any
        /// exception is swallowed and skips the remaining steps, including the count refresh.
        /// </summary>
        public void UpDataHandListInfo(bool flag)
        {
            try
            {
                // Colours are refreshed first, because SetHandStatusInfo picks tile colours
                // through HandDefine during the fills below.
                HandDefine.AllHandTypeColours = HandManager.Instance.GetAllHandTypeColourList();
                if (!flag && m_handStatus == HandStatus.HandStatusAll)
                {
                    UpDataListHandInfoModel();
                }
                else
                {
                    LoadHandInfoModelList();
                }
                LoadData();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each shown hand type gets one tab with its pk in Tag. LoadData and the SelectionChanged
        /// handler cast that Tag back to int.
        /// </summary>
        public void loadedItemsType()
        {
            TabControlsTouchItems.Items.Clear();
            List<base_hand_type> handTypes = HandTypeManager.GetShowHandType();
            foreach (base_hand_type handType in handTypes)
            {
                AddHandTypeTabItem(handType);
            }
            TabControlsTouchItems.SelectedIndex = 0;
        }

        private void AddHandTypeTabItem(base_hand_type handType)
        {
            TabItem tabItem = new TabItem() { Header = handType.v_name, Height = 30, MinWidth = 67 };
            tabItem.Margin = new Thickness(0, 0, 0, 0);
            tabItem.FontSize = 14;
            tabItem.Tag = handType.pk;
            TabControlsTouchItems.Items.Add(tabItem);
        }

        private void TabControlsTouchItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TabControlsTouchItems.Items.Count == 0 || TabItemsType == null)
            {
                return;
            }
            // A tab without a Tag keeps the previous m_handTypePk.
            if (TabItemsType.Tag != null)
            {
                m_handTypePk = (int)TabItemsType.Tag;
            }
            txtCommoditySearch.GetFocus();
            // Clearing first makes LoadHandInfoModelList create every tile anew, in sorted order,
            // instead of patching tiles that belong to the old type.
            AllProductInfoDataList.Clear();
            LoadHandInfoModelList();
        }

        /// <summary>
        /// Copies one record into a tile model. Most assignments are guarded by an inequality
        /// check, so unchanged values are not reassigned. The record is stored in HandData only at
        /// the end, so code that runs earlier in this method still sees the previous record there.
        /// </summary>
        private void FillListHandModel(base_hand_info handInfo, ListHandModel model)
        {
            string groupHandNos = "";
            model.IsGroup = false;
            if (_handInfoList.Count > 0 && _handInfoList != null)
            {
                if (model.ZupaiStatus != "" && model.ZupaiStatus != null)
                {
                    model.ZupaiStatus = "";
                }
                // A hand counts as grouped when other records in _handInfoList share its
                // v_zuhao_no with i_op_type 0. Example: members 101, 102 and 103 give Zupai
                // "101,102,103" and IsGroup true. A group number held by only one hand leaves the
                // tile ungrouped.
                if (!string.IsNullOrEmpty(handInfo.v_zuhao_no) && handInfo.i_op_type == 0)
                {
                    List<base_hand_info> groupHands = _handInfoList.Where(p => p.v_zuhao_no == handInfo.v_zuhao_no && p.i_op_type == 0).ToList();
                    if (groupHands != null && groupHands.Count > 1)
                    {
                        foreach (base_hand_info groupHand in groupHands)
                        {
                            groupHandNos = groupHandNos + groupHand.v_no + HandNoSeparator;
                        }
                        if (model.Zupai != groupHandNos.TrimEnd(','))
                        {
                            model.Zupai = groupHandNos.TrimEnd(',');
                        }
                        if (!model.IsGroup)
                        {
                            model.IsGroup = true;
                        }
                    }
                }
            }
            string handInformation = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_Information);
            if (handInformation != null && model.HandInfor != handInformation)
            {
                model.HandInfor = handInformation;
            }
            string handStatusText = handInfo.i_status == 0 ? SwitchOff : SwitchOn;
            if (model.HandStatus != handStatusText)
            {
                model.HandStatus = handStatusText;
            }
            if (model.Width != _handWidth)
            {
                model.Width = _handWidth;
            }
            // The 12 units added to width and height leave a margin around each tile.
            ShowChildWidth = model.Width + 12;
            if (model.Height != _handHeight)
            {
                model.Height = _handHeight;
            }
            ShowChildHeight = model.Height + 12;
            if (model.CornerRadius != _handCornerRadius)
            {
                model.CornerRadius = _handCornerRadius;
            }
            if (model.RoomName != handInfo.v_room_name)
            {
                model.RoomName = handInfo.v_room_name;
            }
            if (model.RoomId != handInfo.v_no)
            {
                model.RoomId = handInfo.v_no;
            }
            // When this setting is SwitchOff, RoomId shows the hand name instead of the hand
            // number.
            string displayNoOrName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_hand_no_or_name);
            if (displayNoOrName == SwitchOff && model.RoomId != handInfo.v_name)
            {
                model.RoomId = handInfo.v_name;
            }
            if (handInfo.t_deal_time.HasValue)
            {
                // Example: a deal made 90 seconds ago passes 90 to SecondToHourString. The
                // duration and send time stay unchanged when there is no deal time.
                TimeSpan dealSpan = new TimeSpan(DateTime.Now.Ticks - handInfo.t_deal_time.Value.Ticks);
                string durationText = HandInfoManager.Instance.SecondToHourString(Convert.ToInt32(dealSpan.TotalSeconds));
                if (model.DurationTime != durationText)
                {
                    model.DurationTime = durationText;
                }
                if (model.SendHandTime != handInfo.t_deal_time.ToString())
                {
                    model.SendHandTime = handInfo.t_deal_time.ToString();
                }
            }
            // RoomId was reset from the record above, so for i_op_type 1 each fill adds
            // AssociatedHandPrefix exactly once.
            if (handInfo.i_op_type == 1 && model.RoomId != AssociatedHandPrefix + model.RoomId)
            {
                model.RoomId = AssociatedHandPrefix + model.RoomId;
            }
            if (model.HideConInfor != SwitchOff)
            {
                model.HideConInfor = SwitchOff;
            }
            if (model.RoomIsn != handInfo.v_hand_isn)
            {
                model.RoomIsn = handInfo.v_hand_isn;
            }
            if (model.Status != handInfo.i_status.ToString())
            {
                model.Status = handInfo.i_status.ToString();
            }
            // Runs before the RoomName prefix below, because most statuses reset RoomName here.
            // The prefix is then added to the value that remains.
            SetHandStatusInfo(handInfo, model);
            if (handInfo.i_op_type == 1 && model.RoomName != AssociatedHandPrefix + model.RoomName)
            {
                model.RoomName = AssociatedHandPrefix + model.RoomName;
            }
            model.HandData = handInfo;
        }

        /// <summary>
        /// Sets the colour and the texts that depend on status. i_status must have a value. The
        /// colour is replaced only when its string form differs. In the in-use case later
        /// assignments win: payment remind colour, then service remind colour, then red for a
        /// consume alarm.
        /// </summary>
        private void SetHandStatusInfo(base_hand_info handInfo, ListHandModel model)
        {
            HandStatus status = (HandStatus)handInfo.i_status.Value;
            Brush statusColour = HandDefine.getTableBackColorByTableStatus(status, handInfo.i_type_pk);
            if (model.Colour == null || model.Colour.ToString() != statusColour.ToString())
            {
                model.Colour = statusColour;
            }
            switch (status)
            {
                // The idle, locked and maintenance states clear the group flag and the usage
                // texts. Only the idle state also clears the deal times and puts IdleColorText in
                // ColorStr.
                case HandStatus.HandStatusKongXian:
                    model.IsGroup = false;
                    model.UseDuration = "";
                    model.ColorStr = IdleColorText;
                    model.RoomName = "";
                    model.DurationTime = "";
                    model.SendHandTime = "";
                    model.ShowHandTimeImg = false;
                    break;
                case HandStatus.HandStatusShiYong:
                    if (PaymentRuleRemindManager.Instance.remindHand(handInfo.v_dd_no))
                    {
                        model.Colour = new BrushConverter().ConvertFromInvariantString(RemindColour) as Brush;
                    }
                    // A hand with a charge rule pk shows its charged seconds (i_jfsc) and the time
                    // image. Other hands show the time elapsed since t_deal_time, unless the
                    // setting hides it.
                    if (handInfo.i_jfgz_pk > 0)
                    {
                        string chargeDuration = HandInfoManager.Instance.SecondToHourMinute(handInfo.i_jfsc.Value);
                        if (model.UseDuration != chargeDuration)
                        {
                            model.UseDuration = HandInfoManager.Instance.SecondToHourMinute(handInfo.i_jfsc.Value);
                        }
                        model.ShowHandTimeImg = true;
                    }
                    else
                    {
                        string showUseTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_hand_user_time);
                        if (showUseTime == SwitchOff)
                        {
                            if (model.UseDuration != "")
                            {
                                model.UseDuration = "";
                            }
                        }
                        else
                        {
                            // This branch needs t_deal_time to be set.
                            string useDuration = HandInfoManager.Instance.SecondToHourMinute((int)(DateTime.Now - handInfo.t_deal_time.Value).TotalSeconds);
                            if (model.UseDuration != useDuration)
                            {
                                model.UseDuration = useDuration;
                            }
                            if (model.ShowHandTimeImg)
                            {
                                model.ShowHandTimeImg = false;
                            }
                        }
                    }
                    // ColorStr holds the order money, formatted with MoneyFormat.
                    if (model.ColorStr != (handInfo.f_dd_money.Value.ToString(MoneyFormat) ?? ""))
                    {
                        model.ColorStr = handInfo.f_dd_money.Value.ToString(MoneyFormat) ?? "";
                    }
                    try
                    {
                        // A stored service reminder overrides both the colour and the UseDuration
                        // text set above.
                        if (_serviceRemindDic.ContainsKey(handInfo.v_dd_no))
                        {
                            string remindText = _serviceRemindDic[handInfo.v_dd_no];
                            if (!string.IsNullOrEmpty(remindText))
                            {
                                model.Colour = new BrushConverter().ConvertFromInvariantString(RemindColour) as Brush;
                                model.UseDuration = remindText;
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (_consumeRoleAlarmDic.ContainsKey(handInfo.v_dd_no))
                        {
                            model.Colour = Brushes.Red;
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // When no deposit entry exists, DepositMoney falls back to the MoneyFormat
                        // constant itself.
                        if (_depositMoneyDic.ContainsKey(handInfo.v_dd_no))
                        {
                            model.DepositMoney = _depositMoneyDic[handInfo.v_dd_no];
                        }
                        else if (model.DepositMoney != MoneyFormat)
                        {
                            model.DepositMoney = MoneyFormat;
                        }
                    }
                    catch
                    {
                    }
                    string hideConsumeInfo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_consum_Infor);
                    if (hideConsumeInfo != null && model.HideConInfor != hideConsumeInfo)
                    {
                        model.HideConInfor = hideConsumeInfo;
                    }
                    if (model.RoomName != handInfo.v_room_name)
                    {
                        model.RoomName = handInfo.v_room_name;
                    }
                    // ConsInfo shows GroupNoPrefix followed by the group number, and it is emptied
                    // in the shoe bar software version.
                    if (model.ConsInfo != GroupNoPrefix + handInfo.v_zuhao_no)
                    {
                        model.ConsInfo = GroupNoPrefix + handInfo.v_zuhao_no;
                    }
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.ShoeBarVersion && model.ConsInfo != "")
                    {
                        model.ConsInfo = "";
                    }
                    break;
                case HandStatus.HandStatusSuoDing:
                    model.IsGroup = false;
                    model.UseDuration = "";
                    model.ColorStr = "";
                    model.RoomName = "";
                    model.ShowHandTimeImg = false;
                    break;
                case HandStatus.HandStatusWeixiu:
                    model.IsGroup = false;
                    model.UseDuration = "";
                    model.ColorStr = "";
                    model.RoomName = "";
                    model.ShowHandTimeImg = false;
                    break;
                // Any other status only hides the time image and keeps the earlier texts.
                default:
                    model.ShowHandTimeImg = false;
                    break;
            }
        }

        /// <summary>
        /// Applies only in ShoeBarMode, to a hand that is idle in both the fresh record and the
        /// stored record and that has a deal time. Example: a setting of 10 minutes with the deal 3
        /// minutes ago leaves 7, so with i_takeshoe 0 the tile shows the waiting state and the
        /// caller skips the normal fill. At 12 minutes 10 - 12 = -2, so the method returns false.
        /// </summary>
        private bool MarkTakeShoeWaiting(base_hand_info handInfo, ListHandModel model)
        {
            if (handInfo.i_status == 0 && model.HandData.i_status == 0 && handInfo.t_deal_time.HasValue && PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.ShoeBarMode)
            {
                string takeShoeTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_checkout_takeshoe_time);
                int takeShoeMinutes = DataExtensions.ConvertObjectToInt(takeShoeTime);
                int remainMinutes = takeShoeMinutes - (int)(DateTime.Now - handInfo.t_deal_time.Value).TotalMinutes;
                if (remainMinutes > 0 && handInfo.i_takeshoe == 0)
                {
                    model.ColorStr = TakeShoeWaitingText;
                    model.Colour = Brushes.YellowGreen;
                    model.HandStatus = SwitchOff;
                    model.IsGroup = false;
                    // Only the stored record is touched, so the model keeps its old HandData until
                    // a later fill.
                    model.HandData.i_status = 0;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Paints every grouped tile that shares the selected hand's group number with
        /// GroupSelectedColour. Callers run it after the fills, so the highlight survives a
        /// refresh.
        /// </summary>
        private void HighlightSelectedGroup()
        {
            try
            {
                if (SelectProductInfoData != null && SelectProductInfoData.IsGroup && SelectProductInfoData.HandData != null && !string.IsNullOrEmpty(SelectProductInfoData.HandData.v_zuhao_no))
                {
                    string groupNo = SelectProductInfoData.HandData.v_zuhao_no;
                    List<ListHandModel> groupHands = AllProductInfoDataList.Where(p => p.IsGroup && p.HandData != null && p.HandData.v_zuhao_no == groupNo).ToList();
                    if (groupHands != null && groupHands.Count > 0)
                    {
                        Brush groupBrush = new BrushConverter().ConvertFromInvariantString(GroupSelectedColour) as Brush;
                        foreach (ListHandModel groupHand in groupHands)
                        {
                            groupHand.Colour = groupBrush;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void LoadHandInfoModelList()
        {
            try
            {
                // Fetches the records for the current type pk and status filter.
                _handInfoList = HandManager.Instance.GetStatusHandInfoModelList(m_handTypePk, (int)m_handStatus);
                // When GetShowHandTypeBySiteNum is true, only records of shown types are kept,
                // gathered type by type.
                if (HandTypeManager.GetShowHandTypeBySiteNum() && _handInfoList != null)
                {
                    List<base_hand_type> showHandTypes = HandTypeManager.GetShowHandType();
                    List<base_hand_info> showHands = new List<base_hand_info>();
                    foreach (base_hand_type handType in showHandTypes)
                    {
                        showHands.AddRange(_handInfoList.Where(p => p.i_type_pk == handType.pk).ToList());
                    }
                    _handInfoList = showHands.ToList();
                }
                // OrderBy is stable, so i_sort_num decides the order, and the type gathering above
                // breaks ties.
                _handInfoList = _handInfoList.OrderBy(p => p.i_sort_num).ToList();
                string sortBySendTime = SwitchOff;
                // Ordering by order number applies only to the in-use filter with the send-time
                // setting on. Every other case leaves sortBySendTime at SwitchOff, which decides
                // how new tiles are placed below.
                if (m_handStatus == HandStatus.HandStatusShiYong)
                {
                    sortBySendTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_sort_send_time);
                    if (sortBySendTime == SwitchOn)
                    {
                        _handInfoList = _handInfoList.OrderBy(p => p.v_dd_no).ToList();
                    }
                }
                int index = 0;
                foreach (base_hand_info handInfo in _handInfoList)
                {
                    // Existing tiles are matched to records by pk and updated in place, so a tile
                    // keeps its identity across refreshes.
                    ListHandModel model = AllProductInfoDataList.FirstOrDefault(p => p.HandData.pk == handInfo.pk);
                    if (model != null)
                    {
                        if (MarkTakeShoeWaiting(handInfo, model))
                        {
                            // This continue also skips index++, so each waiting tile moves the
                            // insert position of later new tiles one place earlier.
                            continue;
                        }
                        FillListHandModel(handInfo, model);
                    }
                    else
                    {
                        ListHandModel newModel = new ListHandModel();
                        FillListHandModel(handInfo, newModel);
                        // A new tile is inserted at its record's position, so the collection
                        // follows the sorted order. Example: records A, B, C with tiles A and C
                        // give A at 0, insert B at 1, and C, which yields A, B, C. The index check
                        // keeps Insert in range, and send-time sorting always appends.
                        if (sortBySendTime == SwitchOff && index <= AllProductInfoDataList.Count)
                        {
                            AllProductInfoDataList.Insert(index, newModel);
                        }
                        else
                        {
                            AllProductInfoDataList.Add(newModel);
                        }
                    }
                    index++;
                }
                // Tiles whose pk no longer appears in the fetch are collected first and removed
                // afterwards, because removing from the collection while enumerating it would
                // throw.
                List<ListHandModel> removeList = new List<ListHandModel>();
                foreach (ListHandModel model in AllProductInfoDataList)
                {
                    base_hand_info handInfo = _handInfoList.FirstOrDefault(p => p.pk == model.HandData.pk);
                    if (handInfo == null)
                    {
                        removeList.Add(model);
                    }
                }
                foreach (ListHandModel model in removeList)
                {
                    AllProductInfoDataList.Remove(model);
                }
                HighlightSelectedGroup();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refreshes existing tiles from a fetch with type 0 and status -1, and never adds tiles.
        /// New hands appear only through LoadHandInfoModelList.
        /// </summary>
        public void UpDataListHandInfoModel()
        {
            try
            {
                List<ListHandModel> removeList = new List<ListHandModel>();
                base_hand_info handInfo = null;
                _handInfoList = HandManager.Instance.GetStatusHandInfoModelList(0, -1);
                foreach (ListHandModel model in AllProductInfoDataList)
                {
                    handInfo = _handInfoList.Where(p => p.pk == model.HandData.pk).FirstOrDefault();
                    if (handInfo != null && MarkTakeShoeWaiting(handInfo, model))
                    {
                        continue;
                    }
                    // A tile is removed when its record is gone. Under a status filter other than
                    // All, it is also removed when its record's status no longer matches. A
                    // waiting tile skips both the fill and this test.
                    bool remove = handInfo == null || (m_handStatus != HandStatus.HandStatusAll && handInfo.i_status != (int)m_handStatus);
                    if (remove)
                    {
                        removeList.Add(model);
                    }
                    else
                    {
                        FillListHandModel(handInfo, model);
                    }
                }
                if (removeList.Count > 0)
                {
                    foreach (ListHandModel model in removeList)
                    {
                        AllProductInfoDataList.Remove(model);
                    }
                }
                HighlightSelectedGroup();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears _handOrderCountDic and reloads _openOrderList from the orders of open tables.
        /// </summary>
        public void UpdateListHandModelList()
        {
            _handOrderCountDic.Clear();
            _openOrderList = BillsManager.Instance.GetBillOrderDataModelListByOpenTable().ToList();
        }

        /// <summary>
        /// Counts come from GetHandDisableModelList, limited to hand types that have a tab with a
        /// nonzero Tag. Example: 5 such hands, 2 with status 0 and 3 with status 1, give 5, 2, 3, 0
        /// and 0. A hand with any other status is counted only in the total.
        /// </summary>
        public void LoadData()
        {
            List<base_hand_info> handList = new List<base_hand_info>();
            List<base_hand_info> disableHands = HandManager.Instance.GetHandDisableModelList();
            foreach (TabItem tabItem in TabControlsTouchItems.Items)
            {
                // The cast needs every tab's Tag to be an int, which AddHandTypeTabItem provides.
                if ((int)tabItem.Tag == 0)
                {
                    continue;
                }
                List<base_hand_info> typeHands = disableHands.Where(p => p.i_type_pk == (int)tabItem.Tag).ToList();
                if (typeHands != null && typeHands.Count > 0)
                {
                    handList.AddRange(typeHands);
                }
            }
            btnAllRoomCount.Content = string.Format(AllCountFormat, handList.Count);
            List<base_hand_info> statusHands = handList.Where(p => p.i_status == 0).ToList();
            btnIdleRoomCount.Content = string.Format(IdleCountFormat, statusHands.Count);
            statusHands = handList.Where(p => p.i_status == 1).ToList();
            btnUseCount.Content = string.Format(UseCountFormat, statusHands.Count);
            statusHands = handList.Where(p => p.i_status == 2).ToList();
            btnMaintainCount.Content = string.Format(MaintainCountFormat, statusHands.Count);
            statusHands = handList.Where(p => p.i_status == 3).ToList();
            btnLockCount.Content = string.Format(LockCountFormat, statusHands.Count);
        }

        /// <summary>
        /// All five status buttons follow these steps: whiten their own background, clear the
        /// others, set the filter, empty the list, and call UpDataHandListInfo(true) for a full
        /// filtered reload.
        /// </summary>
        private void BtnLocks_Click(object sender, RoutedEventArgs e)
        {
            BtnLocks.Background = Brushes.White;
            BtnMaintain.Background = Brushes.Transparent;
            BtnUse.Background = Brushes.Transparent;
            BtnIdleRoom.Background = Brushes.Transparent;
            BtnAll.Background = Brushes.Transparent;
            m_handStatus = HandStatus.HandStatusSuoDing;
            AllProductInfoDataList.Clear();
            UpDataHandListInfo(true);
        }

        private void BtnMaintain_Click(object sender, RoutedEventArgs e)
        {
            BtnMaintain.Background = Brushes.White;
            BtnLocks.Background = Brushes.Transparent;
            BtnUse.Background = Brushes.Transparent;
            BtnIdleRoom.Background = Brushes.Transparent;
            BtnAll.Background = Brushes.Transparent;
            m_handStatus = HandStatus.HandStatusWeixiu;
            AllProductInfoDataList.Clear();
            UpDataHandListInfo(true);
        }

        /// <summary>
        /// Loaded also raises this button's click in the rewrite and standard reception patterns.
        /// </summary>
        private void BtnUse_Click(object sender, RoutedEventArgs e)
        {
            BtnUse.Background = Brushes.White;
            BtnMaintain.Background = Brushes.Transparent;
            BtnLocks.Background = Brushes.Transparent;
            BtnIdleRoom.Background = Brushes.Transparent;
            BtnAll.Background = Brushes.Transparent;
            m_handStatus = HandStatus.HandStatusShiYong;
            AllProductInfoDataList.Clear();
            UpDataHandListInfo(true);
        }

        private void BtnIdleRoom_Click(object sender, RoutedEventArgs e)
        {
            BtnIdleRoom.Background = Brushes.White;
            BtnMaintain.Background = Brushes.Transparent;
            BtnUse.Background = Brushes.Transparent;
            BtnLocks.Background = Brushes.Transparent;
            BtnAll.Background = Brushes.Transparent;
            m_handStatus = HandStatus.HandStatusKongXian;
            AllProductInfoDataList.Clear();
            UpDataHandListInfo(true);
        }

        private void BtnAll_Click(object sender, RoutedEventArgs e)
        {
            BtnAll.Background = Brushes.White;
            BtnMaintain.Background = Brushes.Transparent;
            BtnUse.Background = Brushes.Transparent;
            BtnIdleRoom.Background = Brushes.Transparent;
            BtnLocks.Background = Brushes.Transparent;
            m_handStatus = HandStatus.HandStatusAll;
            AllProductInfoDataList.Clear();
            UpDataHandListInfo(true);
        }

        /// <summary>
        /// In read-instantly mode, a key that comes more than 50 ms after the previous key clears
        /// the box first. KeyDown runs before the character is entered, so keys at 0, 20 and 40 ms
        /// accumulate, while a key at 200 ms starts fresh. Otherwise Return searches and then
        /// clears the box.
        /// </summary>
        private void txtCommoditySearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (_isReadHandInstantly)
            {
                DateTime now = DateTime.Now;
                if (now.Subtract(_lastKeyDownTime).TotalMilliseconds > 50)
                {
                    txtCommoditySearch.Text = "";
                }
                _lastKeyDownTime = now;
            }
            else if (e.Key == Key.Return)
            {
                SearchHand();
                txtCommoditySearch.Text = "";
            }
        }

        /// <summary>
        /// Without an enabled smart lock, this button acts as a text search. With one, it reads the
        /// lock's unique code and selects the hand linked to that code.
        /// </summary>
        private void BtnDiscounts_Click(object sender, RoutedEventArgs e)
        {
            decimal lockDeposit = 0;
            if (!SmartCabinetLockManagment.HasEnableSmartLock(out lockDeposit))
            {
                SearchHand();
                return;
            }
            string lockCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
            if (string.IsNullOrEmpty(lockCode))
            {
                MessageBoxHelper.ShowMessage(LockCodeEmptyMessage, MessageCaption);
                return;
            }
            base_hand_info lockHand = HandManager.Instance.GetLockHandModel(lockCode);
            // A linked hand whose type is not among the shown types is reported and not selected.
            // When no hand is linked, the code still goes on to SelectHandByLockCode, which
            // reports a failed lookup.
            if (lockHand != null)
            {
                base_hand_type handType = HandTypeManager.GetShowHandType().FirstOrDefault(p => p.pk == lockHand.i_type_pk);
                if (handType == null)
                {
                    MessageBoxHelper.ShowMessage(HandTypeHiddenPrefix + lockHand.v_type_name + HandNoPrefix + lockHand.v_no + HandTypeHiddenSuffix, MessageCaption);
                    return;
                }
            }
            SelectHandByLockCode(lockCode, true);
        }

        /// <summary>
        /// With automatic handling switched on, the code is only handed to
        /// OnReadSmartLockCompleted, and no tile is selected here.
        /// </summary>
        private void SelectHandByLockCode(string lockCode, bool searchDatabase = true)
        {
            LogHelper.WriteInfoLog(typeof(HandListUserControl), ReadLockLog + lockCode);
            string autoDeal = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal);
            if (autoDeal == SwitchOn)
            {
                LogHelper.WriteInfoLog(typeof(HandListUserControl), AutoDealStartLog + lockCode);
                OnReadSmartLockCompleted(lockCode);
                LogHelper.WriteInfoLog(typeof(HandListUserControl), AutoDealEndLog);
                return;
            }
            // Both sides are lowercased, so the tile match ignores case. The lowercased code is
            // also the one passed to the database lookup.
            lockCode = lockCode.ToLower();
            ListHandModel model = AllProductInfoDataList.FirstOrDefault(p => p.HandData.v_cabinet_lock_isn != null && p.HandData.v_cabinet_lock_isn.ToLower() == lockCode);
            if (model == null && searchDatabase)
            {
                base_hand_info handInfo = HandManager.Instance.GetLockHandModel(lockCode);
                if (handInfo == null)
                {
                    MessageBoxHelper.ShowMessage(LockHandNotFoundMessage, MessageCaption);
                    return;
                }
                // A hand found only in the database gets a temporary model that is selected and
                // reported but not added to the tile collection.
                model = new ListHandModel();
                FillListHandModel(handInfo, model);
            }
            SelectProductInfoData = model;
            m_selectHandModel = SelectProductInfoData;
            if (delegateSelectedEvent != null)
            {
                delegateSelectedEvent(SelectProductInfoData, false, true);
            }
        }

        private void SearchHand()
        {
            // Only an empty box returns early. The keyword is trimmed after this check, so a box
            // of spaces is still searched with an empty keyword.
            if (txtCommoditySearch.Text.Length == 0)
            {
                return;
            }
            string keyword = txtCommoditySearch.Text.Trim();
            txtCommoditySearch.Text = "";
            // The first tile in list order whose number, RoomIsn or name equals the keyword
            // exactly wins. A keyword that matches no tile and no record ends the search without a
            // message.
            ListHandModel model = AllProductInfoDataList.FirstOrDefault(p => p.HandData.v_no.Equals(keyword) || p.RoomIsn == keyword || p.HandData.v_name.Equals(keyword));
            if (model == null)
            {
                base_hand_info handInfo = HandManager.Instance.GetNoAndNameHandModel(keyword);
                if (handInfo == null)
                {
                    return;
                }
                base_hand_type handType = HandTypeManager.GetShowHandType().FirstOrDefault(p => p.pk == handInfo.i_type_pk);
                if (handType == null)
                {
                    MessageBoxHelper.ShowMessage(HandTypeHiddenPrefix + handInfo.v_type_name + HandNoPrefix + handInfo.v_no + HandTypeHiddenSuffix, MessageCaption);
                    return;
                }
                model = new ListHandModel();
                FillListHandModel(handInfo, model);
            }
            SelectProductInfoData = model;
            m_selectHandModel = SelectProductInfoData;
            if (delegateSelectedEvent != null)
            {
                delegateSelectedEvent(SelectProductInfoData, false, true);
            }
        }

        /// <summary>
        /// Reports list box selections with uclick true, then returns keyboard focus to the search
        /// box.
        /// </summary>
        private void HandListBoxsGoods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectProductInfoData != null)
            {
                m_selectHandModel = SelectProductInfoData;
                if (delegateSelectedEvent != null)
                {
                    delegateSelectedEvent(SelectProductInfoData, true, false);
                }
            }
            SetInputFouse();
        }

        private void wrapPanelTouch_TouchDown(object sender, TouchEventArgs e)
        {
            WrapPanel panel = sender as WrapPanel;
            if (panel == null)
            {
                return;
            }
            if (panel.DataContext != null)
            {
                SelectProductInfoData = panel.DataContext as ListHandModel;
            }
            if (SelectProductInfoData == null)
            {
                return;
            }
            // The unsigned difference handles a timestamp that wraps. Example: a last tap at 1000
            // and this one at 1200 give 200, which is a double tap. A timestamp lower than the
            // last turns into a huge unsigned value, so it is not treated as a double tap.
            if (unchecked((uint)(e.Timestamp - _lastTouchTimestamp)) < 300)
            {
                if (SelectProductInfoData.HandData.pk == _lastTouchHandPk && delegateSelectedEvent != null)
                {
                    delegateSelectedEvent(SelectProductInfoData, false, false);
                    _lastTouchTimestamp = 0;
                }
            }
            else
            {
                // Records the pk that m_selectHandModel held before this tap replaces it.
                _lastTouchHandPk = m_selectHandModel.HandData.pk;
                if (m_selectHandModel.HandData.pk != SelectProductInfoData.HandData.pk)
                {
                    m_selectHandModel = SelectProductInfoData;
                }
                _lastTouchTimestamp = e.Timestamp;
            }
        }

        /// <summary>
        /// A right click opens the tile popup at the click point, and it shows the door button when
        /// the socket SDK needs it. A single left click selects the tile. A double left click
        /// reports it.
        /// </summary>
        private void wrapPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WrapPanel panel = sender as WrapPanel;
            if (e.RightButton == MouseButtonState.Pressed)
            {
                if (panel == null)
                {
                    return;
                }
                SelectProductInfoData = panel.DataContext as ListHandModel;
                if (SelectProductInfoData != null)
                {
                    handPop.Placement = PlacementMode.Custom;
                    _popupPoint = e.GetPosition(panel);
                    _popupPoint = new Point(_popupPoint.X - 10, _popupPoint.Y - 10);
                    handPop.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(HandPopPlacement);
                    handPop.PlacementTarget = panel;
                    handPop.IsOpen = true;
                    m_selectHandModel = SelectProductInfoData;
                    if (DiPaiSocketSDK.NeedOperShowDoor)
                    {
                        BtnOpenLock.Visibility = Visibility.Visible;
                    }
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
            {
                if (panel == null)
                {
                    return;
                }
                Point stylusPoint;
                // With a stylus device, the tile is selected only when the stylus position equals
                // the mouse position; otherwise the event is marked handled. Without a stylus,
                // both positions come from e.GetPosition, so they always match.
                if (e.StylusDevice != null)
                {
                    stylusPoint = e.StylusDevice.GetPosition(this);
                }
                else
                {
                    stylusPoint = e.GetPosition(this);
                }
                Point mousePoint = e.GetPosition(this);
                if (panel.DataContext != null && stylusPoint.X == mousePoint.X && mousePoint.Y == stylusPoint.Y)
                {
                    SelectProductInfoData = panel.DataContext as ListHandModel;
                    if (SelectProductInfoData != null && m_selectHandModel.HandData.pk != SelectProductInfoData.HandData.pk)
                    {
                        m_selectHandModel = SelectProductInfoData;
                    }
                    _lastTouchHandPk = SelectProductInfoData.HandData.pk;
                }
                else
                {
                    e.Handled = true;
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount >= 2)
            {
                // Double clicks from a stylus are ignored here, and the touch handler recognises
                // double taps instead.
                if (e.StylusDevice != null)
                {
                    return;
                }
                if (panel != null && panel.DataContext != null)
                {
                    SelectProductInfoData = panel.DataContext as ListHandModel;
                    if (delegateSelectedEvent != null && SelectProductInfoData != null)
                    {
                        delegateSelectedEvent(SelectProductInfoData, false, false);
                    }
                    m_selectHandModel = SelectProductInfoData;
                }
            }
        }

        /// <summary>
        /// Returns one placement at the stored right-click point, relative to the target tile,
        /// whatever the popup and target sizes are.
        /// </summary>
        private CustomPopupPlacement[] HandPopPlacement(Size popupSize, Size targetSize, Point offset)
        {
            CustomPopupPlacement[] placements = new CustomPopupPlacement[1];
            placements[0].Point = _popupPoint;
            return placements;
        }

        private void txtSerach_OnSearch(object sender, SearchEventArgs e)
        {
            SearchHand();
        }

        public void SetInputFouse()
        {
            FocusManager.SetFocusedElement(this, txtCommoditySearch);
            Keyboard.Focus(txtCommoditySearch);
            txtCommoditySearch.Select();
        }

        /// <summary>
        /// Focus is taken back on every loss, so typed keys and reader input keep going to the
        /// search box.
        /// </summary>
        private void txtCommoditySearch_LostFocus(object sender, RoutedEventArgs e)
        {
            FocusManager.SetFocusedElement(this, txtCommoditySearch);
            Keyboard.Focus(txtCommoditySearch);
            txtCommoditySearch.Select();
        }

        /// <summary>
        /// Checks the service items of an order with classification 0 and op status 1 that are in
        /// _serverItemList. Example: duration 60 and remind-before 10. At 45 minutes elapsed, 55 is
        /// not over 60, so there is no reminder. At 55, 65 is over 60 and 55 is under 60, so the
        /// item is due soon. At 62 it has timed out. The first qualifying item decides the result.
        /// </summary>
        private bool CheckServiceItemRemind(string orderNo, out bool isTimeout, out string remindText)
        {
            isTimeout = false;
            remindText = "";
            List<bill_prestore_item> serviceItems = BillsManager.Instance.GetPrestoreItemsDDModel(orderNo, false).Where(p => p.i_item_classify == 0 && p.i_op_status == 1).ToList();
            if (serviceItems == null || serviceItems.Count == 0)
            {
                return false;
            }
            if (_serverItemList == null || _serverItemList.Count == 0)
            {
                return false;
            }
            bool hasRemind = false;
            foreach (bill_prestore_item serviceItem in serviceItems)
            {
                base_server_item_info serverItem = _serverItemList.Where(p => p.pk == serviceItem.i_item_pk).FirstOrDefault();
                if (serverItem == null || !serviceItem.t_place_order_time.HasValue)
                {
                    continue;
                }
                double passedMinutes = (DateTime.Now - serviceItem.t_place_order_time.Value).TotalMinutes;
                int duration = serverItem.i_duration.HasValue ? serverItem.i_duration.Value : 0;
                int remindBefore = serverItem.i_dstx_time.HasValue ? serverItem.i_dstx_time.Value : 0;
                if (passedMinutes + remindBefore > duration)
                {
                    if (passedMinutes >= duration)
                    {
                        isTimeout = true;
                        remindText = serverItem.v_name + ServiceTimeoutSuffix;
                    }
                    else
                    {
                        remindText = serverItem.v_name + ServiceSoonSuffix;
                    }
                    hasRemind = true;
                    break;
                }
            }
            return hasRemind;
        }

        /// <summary>
        /// Sets up the group countdown timer and the smart-lock polling.
        /// ReadHandLockHelper.CurrentControl is set to this control only when a smart lock is
        /// enabled.
        /// </summary>
        public void StartLoadAutoReadHandParams()
        {
            if (_groupHandTimer == null)
            {
                _groupHandTimer = new DispatcherTimer();
                _groupHandTimer.Interval = TimeSpan.FromMilliseconds(500);
                _groupHandTimer.Tick += new EventHandler(GroupHandTimer_Tick);
                _groupHandTimer.Start();
            }
            // An offset of 0 leaves the timer stopped. Otherwise, stopping and starting the timer
            // restarts its 500 ms cycle.
            if (PublicVariables.GroupHandOffset == 0)
            {
                _groupHandTimer.Stop();
            }
            else
            {
                _groupHandTimer.Stop();
                _groupHandTimer.Start();
            }
            decimal lockDeposit = 0;
            // Without a smart lock, and when automatic handling is off, InitReadLock is called
            // with false and 1000.
            if (!SmartCabinetLockManagment.HasEnableSmartLock(out lockDeposit))
            {
                ReadHandLockHelper.InitReadLock(false, 1000);
                return;
            }
            ReadHandLockHelper.CurrentControl = this;
            string autoDeal = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal_smart_lock);
            if (autoDeal != SwitchOn)
            {
                ReadHandLockHelper.InitReadLock(false, 1000);
            }
            else
            {
                PublicVariables.AutoSendSmartLockHand = true;
                // The GalbeRenV21 lock is polled every 200 ms. Other locks are polled every 1000
                // ms.
                if (SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.GalbeRenV21)
                {
                    ReadHandLockHelper.InitReadLock(true, 200);
                }
                else
                {
                    ReadHandLockHelper.InitReadLock(true, 1000);
                }
            }
        }

        /// <summary>
        /// Updates the countdown label until group cards can be read again. Example: an offset of
        /// 30 with the last automatic lock 12 seconds ago shows 18 plus the suffix. After 31
        /// seconds the label hides and LastGroupHandNo is cleared.
        /// </summary>
        private void GroupHandTimer_Tick(object sender, EventArgs e)
        {
            int groupHandOffset = PublicVariables.GroupHandOffset;
            double passedSeconds = Math.Abs((DateTime.Now - PublicVariables.LastAutoLockTime).TotalSeconds);
            if (passedSeconds > groupHandOffset)
            {
                labelGroupRemand.Visibility = Visibility.Hidden;
                labelGroupRemand.Content = GroupReadyText;
                PublicVariables.LastGroupHandNo = "";
                return;
            }
            long remainSeconds = DataExtensions.ConvertObjectToLong(PublicVariables.GroupHandOffset - (DateTime.Now - PublicVariables.LastAutoLockTime).TotalSeconds);
            // A remainder above 60 seconds also hides the label and clears LastGroupHandNo, the
            // same as when the offset has passed.
            if (remainSeconds > 0 && remainSeconds <= 60)
            {
                labelGroupRemand.Visibility = Visibility.Visible;
                labelGroupRemand.Content = DataExtensions.ConvertObjectToInt(remainSeconds).ToString() + GroupSecondsSuffix;
            }
            else
            {
                labelGroupRemand.Visibility = Visibility.Hidden;
                labelGroupRemand.Content = GroupReadyText;
                PublicVariables.LastGroupHandNo = "";
            }
        }

        /// <summary>
        /// The code is stored in LastLockUniqueCode before any handler runs, so handlers can read
        /// it from there. Without a handler, the event is only logged.
        /// </summary>
        private void OnReadSmartLockCompleted(string lockCode)
        {
            PublicVariables.LastLockUniqueCode = lockCode;
            if (PublicDelegate.ReadSmartLockCompletedEvent != null)
            {
                PublicDelegate.ReadSmartLockCompletedEvent(lockCode);
            }
            else
            {
                LogHelper.WriteInfoLog(typeof(HandListUserControl), NoReadLockHandlerLog);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and any exception ends up swallowed inside it. It
        /// recomputes the deposit, service-timeout and consume-alarm entries for every in-use
        /// hand's order. It does not touch the tiles; they pick up the new entries on their next
        /// fill.
        /// </summary>
        public async void UpdateOrderDepositThread()
        {
            try
            {
                List<string> closedOrderNos = new List<string>();
                List<base_hand_info> usingHands = HandManager.Instance.GetStatusHandInfoModelList(0, 1);
                List<base_hand_type> handTypes = HandManager.Instance.GetHandTypeModelList();
                List<string> orderNos = new List<string>();
                foreach (base_hand_info hand in usingHands)
                {
                    orderNos.Add(hand.v_dd_no);
                }
                List<bill_deposit_data> deposits = BillsManager.Instance.GetBillDepositModelLists(orderNos);
                List<bill_order_data> orders = null;
                if (deposits != null && deposits.Count > 0)
                {
                    // Orders are fetched only when some deposit exists, and the deposit branch
                    // below is reached only in that case.
                    orders = BillsManager.Instance.GetOrderDatasByDDS(orderNos);
                }
                List<base_hand_role> handRoles = HandManager.Instance.GetHandRolesList();
                foreach (base_hand_info hand in usingHands)
                {
                    // The 1 ms delay before each hand yields, so other queued work on the caller's
                    // context can run between hands.
                    await DelayAsync();
                    try
                    {
                        if (deposits != null && deposits.Count > 0)
                        {
                            List<bill_deposit_data> handDeposits = deposits.Where(p => p.v_dd_no == hand.v_dd_no).ToList();
                            if (handDeposits != null && handDeposits.Count > 0)
                            {
                                bill_order_data order = orders.FirstOrDefault(p => p.v_no == hand.v_dd_no);
                                if (order != null && !string.IsNullOrEmpty(hand.v_dd_no))
                                {
                                    _depositMoneyDic[hand.v_dd_no] = order.f_deposit_money.ToString() + DepositSuffix;
                                }
                                else
                                {
                                    // A hand with deposit rows but no matching order has its order
                                    // number collected for the cleanup below.
                                    closedOrderNos.Add(hand.v_dd_no);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // An error in the deposit step skips the remaining checks for this hand.
                        continue;
                    }
                    try
                    {
                        string remindText = "";
                        bool isTimeout = false;
                        // Only timeouts are stored. A "soon" reminder leaves the dictionary
                        // unchanged, and an existing entry stays until its order is found closed.
                        if (CheckServiceItemRemind(hand.v_dd_no, out isTimeout, out remindText) && isTimeout)
                        {
                            _serviceRemindDic[hand.v_dd_no] = remindText;
                        }
                    }
                    catch
                    {
                        continue;
                    }
                    try
                    {
                        base_hand_type handType = handTypes.FirstOrDefault(p => p.pk == hand.i_type_pk);
                        if (handType == null)
                        {
                            continue;
                        }
                        base_hand_role handRole = handRoles.FirstOrDefault(p => p.pk == handType.i_hand_role);
                        if (handRole == null || handRole.i_enable_coms_roles == 0 || !handRole.f_amount.HasValue)
                        {
                            continue;
                        }
                        // Role type 1 compares money, and other types compare elapsed minutes.
                        // Example: with amount 100, order money 120 sets the alarm and 80 does
                        // not. With a time role of 90, a deal 100 minutes old sets it.
                        if (handRole.i_type == 1)
                        {
                            if (handRole.f_amount > hand.f_dd_money)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (!hand.t_deal_time.HasValue)
                            {
                                continue;
                            }
                            double passedMinutes = (DateTime.Now - hand.t_deal_time.Value).TotalMinutes;
                            if ((decimal)passedMinutes < handRole.f_amount.Value)
                            {
                                continue;
                            }
                        }
                        _consumeRoleAlarmDic[hand.v_dd_no] = true;
                    }
                    catch
                    {
                    }
                }
                // Entries in all three dictionaries are removed only for order numbers collected
                // as closed above.
                try
                {
                    if (closedOrderNos != null && closedOrderNos.Count > 0)
                    {
                        foreach (string orderNo in closedOrderNos)
                        {
                            if (_depositMoneyDic.ContainsKey(orderNo))
                            {
                                _depositMoneyDic.Remove(orderNo);
                            }
                        }
                        foreach (string orderNo in closedOrderNos)
                        {
                            if (_serviceRemindDic.ContainsKey(orderNo))
                            {
                                _serviceRemindDic.Remove(orderNo);
                            }
                        }
                        foreach (string orderNo in closedOrderNos)
                        {
                            if (_consumeRoleAlarmDic.ContainsKey(orderNo))
                            {
                                _consumeRoleAlarmDic.Remove(orderNo);
                            }
                        }
                    }
                }
                catch
                {
                }
                await DelayAsync();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Awaiting Task.Delay(1) completes asynchronously, which is what gives the loop above its
        /// yield point.
        /// </summary>
        private async Task DelayAsync()
        {
            await Task.Delay(1);
        }

        public void LoadShortcutKeyText()
        {
            // The button text comes from the shortcut-key table for this group and name.
            BtnDiscounts.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(ShortcutKeyGroup, ShortcutKeyName, 0);
        }

        /// <summary>
        /// Raising the click makes an external caller go through the same lock-reading path as the
        /// button.
        /// </summary>
        public void ReadLockCard()
        {
            BtnDiscounts.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void HandToolBar_Click(object sender, RoutedEventArgs e)
        {
            // Any other sender is ignored. The host tells toolbar buttons apart by their Name.
            ZenrarenButtonEx button = sender as ZenrarenButtonEx;
            if (button == null)
            {
                return;
            }
            string buttonName = button.Name;
            if (handToolBarDalegate != null)
            {
                handToolBarDalegate(buttonName);
            }
        }

        private void OpenMojorLock_Click(object sender, RoutedEventArgs e)
        {
            // The door is opened only for a selected hand that has a record, and only when the
            // socket SDK reports that door operation is needed.
            if (SelectProductInfoData != null && _selectProductInfoData.HandData != null && DiPaiSocketSDK.NeedOperShowDoor)
            {
                DiPaiSocketSDK.OperDoor(SelectProductInfoData.HandData.v_no, false, true);
            }
        }
    }
}

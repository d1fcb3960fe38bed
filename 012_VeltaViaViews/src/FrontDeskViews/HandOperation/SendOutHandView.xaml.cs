/*
 * Issues hands when a table is opened, or, in MergeHandSplit mode, edits the hand list of a shared
 * bill. The caller sets public fields such as m_handType, m_handModel, m_strRoomNo,
 * m_strHandGropuNo and m_DataGridModelList before showing the window, because SendHand_Loaded
 * reads them after loading the staff, time-rule and deposit payment lists. Each Add checks the
 * typed hand number and turns the inputs into a ZenrarenDataGridModel row in DataGridModelList.
 * Save then either opens a bare room through saveOpenSendOutRoom or issues every row through
 * saveOpenSendOutHand, and deposits paid by payment type 15 go through TZXPayWindow first. When a
 * smart cabinet lock is enabled, Save writes a single hand's card at once or offers batch card
 * marking after the window closes. While the window is open it also holds the global card-read
 * callback in PublicDelegate, which it clears in its constructor and in its closing and closed
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using QuaviNex.Common;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.BaseManager;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.ThirdParty;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.TicketManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using VeltaVia.Views.FrontDeskViews.HandOperation.LockView;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using SoftVersionType = GarviTro.VersionManager.SoftVersionType;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// SendOutHandView.xaml 的交互逻辑
    /// </summary>
    public partial class SendOutHandView : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Selects which flow the window runs. The value sits in m_handType, which defaults to
        /// SendOutHand, and loadHandInformation, AddHandCoinMeans, tzxButtonSave_Click and
        /// TzxButtonExRemove_Click each branch on it.
        /// </summary>
        public enum HandType
        {
            SendOutHand = 0,            //开台发放手牌
            MergeHandSplit = 1,         //合伙单拆分
        }

        /// <summary>
        /// Backing fields for the bound properties below. Each setter stores the value and raises
        /// OnPropertyChanged with the property's own name, so the XAML bindings refresh; the window
        /// is its own DataContext.
        /// </summary>
        private base_time_rules _SelectTimeWayData;
        private List<base_time_rules> _AllItemsTimeWayData;
        private emp_staff_info _SelectDestClerkData;
        private List<emp_staff_info> _AllDestClerkDataList;
        private ZenrarenDataGridModel _SelectDataGridModel;
        private ObservableCollection<ZenrarenDataGridModel> _DataGridModelList;
        private string _LabGroup;
        private List<base_cashier_way> _CashierWayList;
        private base_cashier_way m_SelectCashierWay;

        /// <summary>
        /// Billing time rule chosen in the rule combo. AddHandCoinMeans copies its pk and name into
        /// the hand (i_jfgz_pk, v_jfgz_name), and saveOpenSendOutRoom passes it to
        /// StartOpenTableClass.
        /// </summary>
        public base_time_rules SelectTimeWayData
        {
            get { return _SelectTimeWayData; }
            set { _SelectTimeWayData = value; OnPropertyChanged("SelectTimeWayData"); }
        }
        public List<base_time_rules> AllItemsTimeWayData
        {
            get { return _AllItemsTimeWayData; }
            set { _AllItemsTimeWayData = value; OnPropertyChanged("AllItemsTimeWayData"); }
        }

        /// <summary>
        /// Staff member chosen for the row. The first entry of AllDestClerkDataList is a blank
        /// placeholder with pk 0, so leaving the combo on it stores Yxpk 0 and an empty YxName on
        /// the row.
        /// </summary>
        public emp_staff_info SelectDestClerkData
        {
            get { return _SelectDestClerkData; }
            set { _SelectDestClerkData = value; OnPropertyChanged("SelectDestClerkData"); }
        }
        public List<emp_staff_info> AllDestClerkDataList
        {
            get { return _AllDestClerkDataList; }
            set { _AllDestClerkDataList = value; OnPropertyChanged("AllDestClerkDataList"); }
        }

        /// <summary>
        /// The grid row currently selected. The remove, notes, coupon, double-click and child-item
        /// handlers all act on it, and AddHandCoinMeans points it at the row it has just added.
        /// </summary>
        public ZenrarenDataGridModel SelectDataGridModel
        {
            get { return _SelectDataGridModel; }
            set {  _SelectDataGridModel = value; OnPropertyChanged("SelectDataGridModel"); }
        }

        /// <summary>
        /// Rows waiting to be issued. In MergeHandSplit mode loadHandInformation replaces this
        /// collection with the caller's m_DataGridModelList, so rows added or removed here change
        /// that same collection object.
        /// </summary>
        public ObservableCollection<ZenrarenDataGridModel> DataGridModelList
        {
            get { return _DataGridModelList; }
            set { _DataGridModelList = value; OnPropertyChanged("DataGridModelList"); }
        }

        /// <summary>
        /// Group number shown in WrapPanelLabGroup and passed to HandInfoManager.SendOutHand, so
        /// every hand issued in one save shares it.
        /// </summary>
        public string LabGroup
        {
            get { return _LabGroup; }
            set { _LabGroup = value; OnPropertyChanged("LabGroup"); }
        }

        /// <summary>
        /// Deposit payment methods returned by CashierWayManager.GetDepositCashierWay.
        /// onLoadSelectCashierWayData replaces the whole list, so the setter's notification is what
        /// updates the payment combo.
        /// </summary>
        public List<base_cashier_way> CashierWayList
        {
            get { return _CashierWayList;}
            set { _CashierWayList = value; OnPropertyChanged("CashierWayList"); }
        }
        /// <summary>
        /// Payment method for the deposit. It is copied onto each row at Add time; a row whose
        /// method has i_payment_type 15 triggers TZXPayWindow when it is saved.
        /// </summary>
        public base_cashier_way SelectCashierWay
        {
            get { return m_SelectCashierWay; }
            set { m_SelectCashierWay = value; OnPropertyChanged("SelectCashierWay"); }
        }

        /// <summary>
        /// Ticket record picked in ricket_write_off_button. When it is set, AddHandCoinMeans
        /// attaches it to the row and may drop the row's open-bill item. TzxButtonExAdd_Click
        /// clears it after every successful Add.
        /// </summary>
        public ticket_record_surface recordModel = null;
        /// <summary>
        /// The public fields from here to m_i_deposit_money_cashier_way let the opening window
        /// preset this window. SendHand_Loaded and loadHandInformation read them, so they have to
        /// be set before the window is shown.
        /// </summary>
        public HandType m_handType = HandType.SendOutHand;
        /// <summary>
        /// Preset hand for SendOutHand mode. AddHandCoinMeans also overwrites it with the hand
        /// looked up from the typed number, then edits that object's room and rule before storing
        /// it in the row.
        /// </summary>
        public base_hand_info m_handModel;
        public string m_strRoomNo = "";
        /// <summary>
        /// Existing group number supplied by the caller. When it is empty, tzxButtonSave_Click
        /// fetches a fresh group, and TzxButtonExCoupon_Click stores a fresh one here so that a
        /// later save reuses it.
        /// </summary>
        public string m_strHandGropuNo = "";
        public base_server_item_info m_ItemModel;
        public base_goods_info m_GoodsModel;
        public sale_package_data m_SalePackageModel;
        /// <summary>
        /// Marks which open-bill item field is in use: 0 means m_ItemModel, 1 means m_GoodsModel, 2
        /// means m_SalePackageModel, and -1 means none. It is reset to -1 after each Add.
        /// </summary>
        public int itemType = -1;
        /// <summary>
        /// Rows supplied by the caller for MergeHandSplit. loadHandInformation adopts this object
        /// itself as DataGridModelList.
        /// </summary>
        public ObservableCollection<ZenrarenDataGridModel> m_DataGridModelList;
        public mem_data m_memData;
        public decimal m_i_open_start_deposit_money = 0;            //开台时，默认的押金金额
        public int m_i_deposit_money_cashier_way = 0;               //开台时，默认的押金金额支付渠道
        /// <summary>
        /// The lists are created before InitializeComponent, so the bindings never meet a null
        /// source, and DataContext is the window itself. versionInit then adjusts the layout for
        /// the software version. Any handler left in the shared smart-lock callback is cleared, so
        /// no card read reaches this window until loadReadSmartLockCard registers one.
        /// </summary>
        public SendOutHandView()
        {
            AllItemsTimeWayData = new List<base_time_rules>();
            AllDestClerkDataList = new List<emp_staff_info>();
            DataGridModelList = new ObservableCollection<ZenrarenDataGridModel>();
            LabGroup = "";
            CashierWayList = new List<base_cashier_way>();
            InitializeComponent();
            this.DataContext = this;
            //初始化视图
            versionInit();
            //清除智能锁读取卡片的事件
            PublicDelegate.ReadSmartLockCompletedEvent = null;
        }




        private void SendHand_Loaded(object sender, RoutedEventArgs e)
        { 
            
            // Clears the rows of the collection created in the constructor. In MergeHandSplit mode
            // loadHandInformation then swaps in the caller's rows, so this line never removes
            // them.
            DataGridModelList.Clear();

            //初始化结算员
            onReloadMemberEmployeel();

            //加载时间规则
            onReloadTimeItems();
            
            // 支付方式 选择的时候有变化则直接将其赋值
            onLoadSelectCashierWayData();

            //加载子项列
            onLoadChildItemColumn();

            // In HandPattern reception the room input, the grid's room column and the room picker
            // are hidden. A room number can still reach TextBoxRoomNo from m_strRoomNo in
            // loadHandInformation.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandPattern)
            {
                //手牌模式下隐藏房间信息
                wpHourseInfo.Visibility = Visibility.Collapsed;
                RoomNoColumn.Visibility = Visibility.Collapsed;
                RoomButton.Visibility = Visibility.Collapsed;
            }

            // Shows the current user as the bill opener. AddHandCoinMeans also stores the same
            // name in each row's OpenBillingStaffName.
            TextBoxOpenBillStaff.Text = PublicVariables.CurrentUser.v_name;

            //查询开台是否有设置押金
            string strDepositFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_flag);
            // Only the setting value "1" turns on the default opening deposit. The configured
            // amount is converted to decimal and shown, and the channel code is kept in
            // m_i_deposit_money_cashier_way. With any other value, the deposit box and the payment
            // selection are left as they are.
            if (strDepositFlag == "1")
            {
                m_i_open_start_deposit_money = DataExtensions.ConvertStringToDecimal(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_money));
                TextBoxYJMoney.Text = m_i_open_start_deposit_money.ToString();
                string strCashierWay = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_deposit_money_cashier_way);
                m_i_deposit_money_cashier_way = strCashierWay.ConvertStringToInt();
                // onLoadSelectCashierWayData has already matched the setting to a payment method by code.
                TzxComboBoxCashierWay.SelectedItem = SelectCashierWay;
            }

            //根据情况处理信息
            loadHandInformation();

            //查询是否存在智能锁柜子
            decimal newStart = 0.0M;
            // The out value is not used here. Only whether a smart lock is enabled matters, and
            // lbTitleTip is hidden when none is.
            bool hasSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out newStart);
            if (!hasSmartLock)
            {
                lbTitleTip.Visibility = Visibility.Hidden;
            }

            // Resets the open-bill quantity to 1 after loadHandInformation, which may have copied
            // the hand type's f_goods_amount into this box. A row already added during
            // loadHandInformation keeps the amount it captured.
            this.TextBoxOpenBillItemAmount.Text = "1";

            //加载智能锁读卡事件
            loadReadSmartLockCard();
            // Only SendOutHand keeps the coupon button. Every other mode hides it, because the
            // coupon handler issues the selected row directly through HandInfoManager.SendOutHand.
            switch (m_handType)
            {
                case HandType.SendOutHand:

                    break;
                default:
                    TzxButtonExCoupon.Visibility = Visibility.Hidden;
                    break;
            }
        }


        /// <summary>
        /// 根据情况处理信息
        /// </summary>
        private void loadHandInformation()
        {
            // Prefills the form for the current mode. In SendOutHand, a preset m_handModel fills
            // the hand number and the default item of its hand type, with i_item_type 0 for a
            // service item, 1 for goods and 2 for a package, looked up by i_goods_pk. Without a
            // preset hand but with a room number, the room's default rule i_mr_jfgz_pk is
            // selected. In MergeHandSplit the buttons are relabelled and the caller's rows and
            // their group are adopted.
            this.TextBoxRoomNo.Text = m_strRoomNo;
            switch (m_handType)
            {
                case HandType.SendOutHand:
                    // A group number is fetched at load only for display. Before saving,
                    // tzxButtonSave_Click fetches another one when m_strHandGropuNo is empty, so
                    // the number shown now may differ from the one saved.
                    this.LabGroup = HandManager.Instance.GetHandGroup();
                    if (m_handModel != null)
                    {
                        this.TextBoxHandNo.Text = m_handModel.v_no;                                 //自动添加

                        base_hand_type hand_type_model = HandManager.Instance.GetHandTypeModel(m_handModel.i_type_pk);
                        // A hand type whose i_goods_pk is not above zero has no default item, so
                        // itemType and the item fields keep their current values.
                        if (hand_type_model != null && hand_type_model.i_goods_pk > 0)
                        {
                            // i_item_type is read with .Value, so any hand type that has a goods
                            // key must also carry an item type.
                            itemType = hand_type_model.i_item_type.Value;
                            if (hand_type_model.i_item_type == 0)
                            {
                                m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(hand_type_model.i_goods_pk.Value);
                                if (m_ItemModel != null)
                                {
                                    this.TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                                    TextBoxOpenBillItemAmount.Text = hand_type_model.f_goods_amount.ToString();
                                }
                            }
                            else if (hand_type_model.i_item_type == 1)
                            {
                                m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(hand_type_model.i_goods_pk.Value);
                                if (m_GoodsModel != null)
                                {
                                    this.TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                                    TextBoxOpenBillItemAmount.Text = hand_type_model.f_goods_amount.ToString();
                                }
                            }
                            else if (hand_type_model.i_item_type == 2)
                            {
                                m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(hand_type_model.i_goods_pk.Value);
                                if (m_SalePackageModel != null)
                                {
                                    this.TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                                    TextBoxOpenBillItemAmount.Text = hand_type_model.f_goods_amount.ToString();
                                }
                            }
                        }


                        // The automatic add only runs when the row list panel is visible and no
                        // opening deposit is required. versionInit collapses that panel for KTV.
                        // With deposit flag "1", the operator enters the deposit before the row is
                        // added.
                        if (gridGroupList.Visibility != System.Windows.Visibility.Collapsed)
                        {
                            //添加至列表
                            string depositFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_flag);
                            if (depositFlag != "1")
                            {
                                // RaiseEvent runs TzxButtonExAdd_Click synchronously. That handler
                                // checks TextBoxHandNo through AddHandCoinMeans and, on success,
                                // clears the inputs for the next hand.
                                TzxButtonExAdd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(m_strRoomNo))
                    {
                        //判断房间是否存在
                        base_room_Info roomInfoModel = RoomInfoManager.Instance.getCzzlLbModelByNo(m_strRoomNo);
                        if (roomInfoModel != null)
                        {
                            // FirstOrDefault leaves SelectTimeWayData null when the room's default
                            // rule is not in the loaded rule list.
                            SelectTimeWayData = AllItemsTimeWayData.FirstOrDefault(e => e.pk == roomInfoModel.i_mr_jfgz_pk);
                        }
                    }
                    break;
                case HandType.MergeHandSplit:
                    //合伙单拆分
                    this.Title = "增加合伙单号";
                    TzxButtonExAdd.Content = "增加单号";
                    TzxButtonExRemove.Content = "从此单号移除";
                    tzxButtonSave.Content = "拆分单号";

                    // The rows are not copied. The caller's collection becomes the grid source, so
                    // adds and removals made here show up in m_DataGridModelList too.
                    this.DataGridModelList = m_DataGridModelList;
                    if (DataGridModelList.Count > 0)
                    {
                        // The group label comes from the first row's hand. With no rows it stays
                        // the empty string set in the constructor.
                        this.LabGroup = DataGridModelList[0].HandInfoData.v_zuhao_no;
                    }
                    WrapPanelLabGroup.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }

            TextBoxHandNo.Focus();
        }

        /// <summary>
        /// 加载员工选择信息
        /// </summary>
        private void onReloadMemberEmployeel()
        {
            // Puts a blank staff entry (pk 0, empty name) first so that "no staff" can be chosen.
            // The employees from GetYXEmployeeInfoModelLists follow, and index 0, the blank entry,
            // is selected.
            AllDestClerkDataList.Clear();
            emp_staff_info coin = new emp_staff_info();
            coin.pk = 0;
            coin.v_name = "";
            this.AllDestClerkDataList.Add(coin);
            this.AllDestClerkDataList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            this.TzxComboBoxEmployee.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载时间规则数据
        /// </summary>
        private void onReloadTimeItems()
        {
            // Refills the rule list in place and selects the first rule. A new row therefore gets
            // that rule unless the operator changes it or a room or grid row preselects another.
            AllItemsTimeWayData.Clear();
            AllItemsTimeWayData.AddRange(TimeRulesManager.Instance.GetTimeRulesModelList());
            TzxComboBoxTimeMoneyRule.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载支付方式
        /// </summary>
        private void onLoadSelectCashierWayData()
        {
            // Picks the default deposit method by matching the i_deposit_money_cashier_way setting
            // against each method's v_no code. A null setting selects the first method. A null or
            // empty list leaves SelectCashierWay unchanged. When no v_no matches, FirstOrDefault
            // sets it to null.
            CashierWayList = CashierWayManager.Instance.GetDepositCashierWay();
            if (CashierWayList!=null&& CashierWayList.Count>0)
            {
                if (CashierWayList != null && CashierWayList.Count > 0)
                {
                    string strDepositFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_deposit_money_cashier_way);
                    if (strDepositFlag!=null)
                    {
                        // ECashierWayCode has no members, so each cast value prints as its plain
                        // digits. For example, case "8" compares v_no with "8", the same test the
                        // default branch makes for any other code such as "12".
                        switch (strDepositFlag)
                        {
                            case "0":
                                SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == ((ECashierWayCode)0).ToString());
                                break;
                            case "1":
                                SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == ((ECashierWayCode)1).ToString());
                                break;
                            case "8":
                                SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == ((ECashierWayCode)8).ToString());
                                break;
                            case "9":
                                SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == ((ECashierWayCode)9).ToString());
                                break;
                            case "10":
                                SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == ((ECashierWayCode)10).ToString());
                                break;
                            default:
                                SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == strDepositFlag);
                                break;
                        }
                    }
                    else
                    {
                        SelectCashierWay = CashierWayList.FirstOrDefault();
                    }

                    
                }
            }
            
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Chooses one of two save paths. A filled room number with an empty hand number and no
            // rows opens the room alone. Otherwise at least one row is required, at most one
            // unissued row may pay by type 15, and the smart-lock check must pass before
            // saveOpenSendOutHand issues all rows. The window closes only when the chosen path
            // returns true.
            if (m_handType== HandType.SendOutHand)
            {
                //1：开台模式下面
                if (string.IsNullOrEmpty(m_strHandGropuNo))
                {
                    //重新生成一次，刷新组号
                    LabGroup = HandManager.Instance.GetHandGroup();
                }
                else
                {
                    // A group supplied by the caller is reused. When it is empty, the branch above
                    // fetches a fresh number instead of keeping the one shown since load.
                    // MergeHandSplit skips this block and keeps the group read from its first row.
                    LabGroup = m_strHandGropuNo;
                }
            }


            // In the KTV version the typed hand is checked and added as a row first, so a single
            // Save both adds and issues. If AddHandCoinMeans returns false, including for an empty
            // hand number, the save stops.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.KTV:
                    if (string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))
                    {
                        MessageBoxHelper.ShowMsgTipFail("请输入手牌号", "提示");
                    }
                    if (!AddHandCoinMeans())
                    {
                        return;
                    }
                    break;
                case SoftVersionType.SoftVersionTypeBathCenter:
                    break;
                default:
                    break;
            }

            //发放手牌有三种方式、先判断房间号是否有
            bool result = false;
            bool batchMarkCard = false;
            List<string> handNos = new List<string>();
            // Room-only opening. For example, with room 8 typed, the hand box empty and no rows,
            // the save goes to saveOpenSendOutRoom, which opens the table without issuing any
            // hand.
            if (!string.IsNullOrEmpty(TextBoxRoomNo.Text.Trim()) && string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()) && (DataGridModelList.Count == 0 || DataGridModelList == null))
            {
                result = saveOpenSendOutRoom();
            }
            else
            {
                //先判断手牌号是否有，再判断房间号，最后判断是否存在已经发放
                if (DataGridModelList.Count == 0 || DataGridModelList == null)
                {
                    MessageBoxHelper.ShowException("请添加至列表", "提示");
                    return;
                }
                else if (DataGridModelList.Where(e => e.CashierWay != null && e.CashierWay.i_payment_type == 15 && e.HandInfoData.i_status == 0).ToList().Count>1)
                {
                    // Reached when two or more unissued rows (hand status 0) pay by type 15.
                    // saveOpenSendOutHand collects a type 15 deposit through TZXPayWindow for one
                    // row only, so such a list is refused.
                    MessageBoxHelper.ShowException("存在两个智能柜锁，会带来单张存在多个押金，请处理", "提示");
                    return;
                }
                // The result is false in two cases: a smart lock is on and the single row's card
                // write fails, or several rows are present without batch sending. batchMarkCard is
                // true only in the batch case.
                result = loadHasEnableSmartLock(out batchMarkCard);

                if (result)
                {
                    //开启了智能柜锁
                    if (batchMarkCard)
                    {
                        // The hand numbers are collected before saving, so that MakeSmartLockView
                        // can mark a card for every issued hand after this window is gone.
                        foreach (var item in DataGridModelList)
                        {
                            handNos.Add(item.HandInfoData.v_no);
                        }
                    }

                    result = saveOpenSendOutHand(LabGroup);
                }
            }

            // Any false result keeps the window open with its rows, so the operator can correct
            // them and save again.
            if (!result)
                return;

            Close();

            //所有窗口关闭了，如果开启了批量智能柜锁，则弹出批量智能柜锁的添加的界面
            if (batchMarkCard)
            {
                // BeginInvoke queues the batch marking dialog on the dispatcher. It therefore
                // opens after this window's Close has finished, receiving the collected numbers
                // and true.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MakeSmartLockView makeSmartLockView = new MakeSmartLockView(handNos,true);
                    makeSmartLockView.ShowDialog();
                }));
            }

        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool saveOpenSendOutRoom()
        {
            // Opens a room without issuing hands. The room must exist and have i_status 0. A new
            // bill number is made first, so that a type 15 deposit paid through TZXPayWindow and
            // the opened table share it. A failed or cancelled payment stops before
            // StartOpenTable. The table is built from the current form selections, including the
            // open-bill item fields, the member and the deposit.
            bool isSuccess = false;
            base_room_Info roomInfoModel = RoomInfoManager.Instance.getCzzlLbModelByNo(TextBoxRoomNo.Text.Trim());
            if (roomInfoModel == null)
            {
                MessageBoxHelper.ShowException("该包厢不存在，请重新输入", "提示");
                return isSuccess;
            }
            if (roomInfoModel.i_status != 0)
            {
                MessageBoxHelper.ShowException("该包厢不是空闲状态，请重新输入", "提示");
                return isSuccess;
            }


            //存在押金则进行押金处理
            string billsNo = OrderBillManager.createOrderNo();

            // The pay window is used only when the method is type 15 and the deposit is above
            // zero. For other methods, the amount and method are passed into StartOpenTableClass
            // with no payment step here.
            if (SelectCashierWay != null && SelectCashierWay.i_payment_type == 15 && TextBoxYJMoney.InputValue > 0)
            {
                // initTzxPayWindow can return null, which stops the opening without a message from
                // this method.
                TZXPayWindow tzxPayWindow = TzxPayManager.Instance.initTzxPayWindow();
                if(tzxPayWindow == null)
                {
                    return isSuccess;
                }
                tzxPayWindow.m_payMoney = TextBoxYJMoney.InputValue;
                tzxPayWindow.m_InCheckout = false;
                tzxPayWindow.currentBillsNo = billsNo;
                tzxPayWindow.Owner = this;
                tzxPayWindow.ShowDialog();
                if (!tzxPayWindow.isPaySuccess)
                {
                    return isSuccess;
                }
            }


            StartOpenTableClass classModel = new StartOpenTableClass();
            classModel.roomInfo = roomInfoModel;
            classModel.yxEmpModel = SelectDestClerkData;
            classModel.member = m_memData;
            classModel.timeRulesModel = SelectTimeWayData;
            classModel.strMark = TextBoxMark.Text;
            classModel.strBillNo = billsNo;
            classModel.serverItemModel = m_ItemModel;
            classModel.goodsItemModel = m_GoodsModel;
            classModel.packageItemModel = m_SalePackageModel;
            classModel.depositMoney = TextBoxYJMoney.InputValue;
            classModel.paymentMethod = SelectCashierWay;
            TableInfoManager.StartOpenTable(classModel);

            BellMessageManager.Instance.SendMainScreenInfo(roomInfoModel.pk);
            return true;
        }
        /// <summary>
        /// 保存发放手牌
        /// </summary>
        /// <returns></returns>
        public bool saveOpenSendOutHand(string LabGroup)
        {
            // Issues every row under the group passed in. First, at most one type 15 deposit row
            // is paid and issued under the paid bill number. Next, each other row gets its own new
            // bill number and is issued, and all messages are gathered into one tip. Then deposit
            // slips print for rows with money. Finally, when the single-point setting is "1", the
            // first row's hand is passed to OperateShowManager.
            bool isSuccess = false;

            //判断是否存在需要支付押金的智能柜锁手牌
            ZenrarenDataGridModel yjGridModel = DataGridModelList.FirstOrDefault(e => e.HandInfoData.i_status == 0 && e.CashierWay!=null && e.CashierWay.i_payment_type == 15 && e.YajinMoney>0);
            string resultMsg = null;
            string ddNo ;
            //执行以一单一发放全部的先询问押金再操作
            if (yjGridModel != null)
            {
                TZXPayWindow tzxPayWindow = TzxPayManager.Instance.initTzxPayWindow();
                if (tzxPayWindow == null)
                {
                    return isSuccess;
                }
                // The bill number is created before payment, so TZXPayWindow and
                // HandInfoManager.SendOutHand record the deposit under the same number.
                ddNo = OrderBillManager.createOrderNo();
                tzxPayWindow.m_payMoney = yjGridModel.YajinMoney;
                tzxPayWindow.m_InCheckout = false;
                tzxPayWindow.currentBillsNo = ddNo;
                tzxPayWindow.Owner = this;
                tzxPayWindow.ShowDialog();
                // A failed or cancelled payment returns false before any row has been issued, so
                // the window stays open with all its rows.
                if (!tzxPayWindow.isPaySuccess)
                {
                    return isSuccess;
                }
                else
                {
                    //插入押金订单
                    HandInfoManager.SendOutHand(yjGridModel,LabGroup,ref resultMsg,ddNo);
                    // A message from SendOutHand is shown, but the method still goes on to issue
                    // the other rows.
                    if (!string.IsNullOrEmpty(resultMsg))
                    {
                        MessageBoxHelper.ShowMsgTipFail(resultMsg, "提示");
                    }

                    if (yjGridModel != null && yjGridModel.HandInfoData != null && yjGridModel.HandInfoData.i_room_pk > 0)
                    {
                        BellMessageManager.Instance.SendMainScreenInfo(yjGridModel.HandInfoData.i_room_pk.Value);
                    }
                }
            }

            string allResultMsg = "";
            foreach (var item in DataGridModelList)
            {
                // The paid row was already issued above, so the matching pk is skipped. Every
                // other row is issued here, including rows with deposits paid by other methods.
                if (yjGridModel != null)
                {
                    //这个已经开了房间的
                    if (yjGridModel.HandInfoData.pk==item.HandInfoData.pk)
                    {
                        continue;
                    }
                }
                resultMsg = "";
                // Each remaining row gets its own bill number, while all of them share the group
                // number.
                ddNo = OrderBillManager.createOrderNo();
                HandInfoManager.SendOutHand(item, LabGroup, ref resultMsg, ddNo);
                if (!string.IsNullOrWhiteSpace(resultMsg))
                {
                    allResultMsg += resultMsg;
                }

                if (item.HandInfoData != null && item.HandInfoData.i_room_pk > 0)
                {
                    BellMessageManager.Instance.SendMainScreenInfo(item.HandInfoData.i_room_pk.Value);
                }

                VeltaVia.Modules.ShoeCabinetLock.ShoeCabinetLockManagment.OpenOnlineShoeLock(item.HandInfoData.v_no, true);
            }
            if (!string.IsNullOrWhiteSpace(allResultMsg))
            {
                MessageBoxHelper.ShowMsgTipFail(allResultMsg, "提示");
            }

            #region 押金打印
            //押金打印
            foreach (var item in DataGridModelList)
            {
                // Printing rereads the hand by number after it has been issued, so the slip uses
                // the stored record. Rows with a zero deposit print nothing, and the payment pk is
                // null when the row has no method.
                if (item.YajinMoney > 0)
                {
                    base_hand_info handInfo = HandManager.Instance.GetNoHandModel(item.HandInfoData.v_no);
                    if (handInfo != null)
                    {
                        //押金打印
                        sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        parameters.Add("handInfoModel", handInfo);
                        parameters.Add("depositMoney", item.YajinMoney);
                        parameters.Add("shopInfoModel", shopInfo);
                        parameters.Add("paymentWayXZPK", item.CashierWay?.pk);
                        PrintManager.SendHandDepositPrint(QuaviNex.Common.JsonHelper.ToJson(parameters));
                    }
                }
            }
            #endregion

            #region 手牌刷新
            // The value read here is i_open_hand_Single_Point. With "1", only the first row's hand
            // is fetched by pk and passed on; with no rows, null is passed.
            string depositFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_hand_Single_Point);
            if (depositFlag != null && depositFlag == "1")
            {
                //推送，手牌信息变化啦
                base_hand_info handInfo = null;
                if (DataGridModelList != null && DataGridModelList.Count > 0)
                {
                    handInfo = HandManager.Instance.GetHandModel(DataGridModelList[0].HandInfoData.pk);
                }
                OperateShowManager.HandConsumptionBooked(handInfo, null, false);
            }
            #endregion


            // Once payment has not stopped it, the method returns true. Messages from SendOutHand
            // are only shown, never returned.
            return true;
        }

        /// <summary>
        /// 是否已开启智能锁
        /// </summary>
        public bool loadHasEnableSmartLock(out bool batchMarkCard)
        {
            // Decides whether saving may continue. Without a smart lock it always allows. With
            // exactly one row it writes that hand's card now through onSendSmartLockHand, using
            // the lock's start value. With several rows it allows only when the system setting
            // i_Lock_Batch_Send is "1", and then sets batchMarkCard so the cards are written after
            // the window closes. Otherwise it refuses with a tip.
            batchMarkCard = false;
            //查询是否存在智能锁柜子
            decimal smartStart = default(decimal);
            bool hasSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out smartStart);
            bool result = false;
            if (hasSmartLock)
            {
                //批量，是否只能发放一条数据
                if (DataGridModelList.Count == 1)
                {
                    result = onSendSmartLockHand(smartStart);
                }
                else
                {
                    string systemSendHand = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Batch_Send);
                    if (systemSendHand == "1")
                    {
                        //批量发放
                        batchMarkCard = true;
                        result = true;
                    }
                    else if (DataGridModelList.Count > 1)
                    {
                        //发放多张
                        MessageBoxHelper.ShowMsgTipFail("只能发放一张手牌，其余手牌请更改使用为吃住模式", "提示");
                        return result;
                    }
                }
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// 确定进行智能开柜
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        bool onSendSmartLockHand(decimal start)
        {
            // Writes the card for the first row, which is the only row on this path. The hand is
            // read again by number. A hand without v_cabinet_lock_isn is logged and allowed. A
            // hand with one needs a non-empty unique code from the lock reader and a successful
            // ReduceHandCoinMeansOfSmartId before the online shoe lock is opened.
            bool result = false;
            ZenrarenDataGridModel tempDataGridModel = DataGridModelList.FirstOrDefault();
            if (tempDataGridModel == null || tempDataGridModel.HandInfoData == null)
            {
                MessageBoxHelper.ShowMsgTipFail("请检查手牌柜锁开启参数，至少选择一张手牌", "提示");
                return result;
            }
            base_hand_info handInfo = HandManager.Instance.GetNoHandModel(tempDataGridModel.HandInfoData.v_no);
            if (handInfo == null)
            {
                MessageBoxHelper.ShowMsgTipFail("扣减失败手牌记录不存在", "提示");
                return result;
            }
            if (!string.IsNullOrEmpty(handInfo.v_cabinet_lock_isn))
            {
                string serviceInfo = "操作人【" + PublicVariables.CurrentUser.v_name + "】开柜:开启手牌【" + handInfo.v_name + "】智能开柜;";
                // The code is only checked for emptiness. An empty code stops the method before
                // any card is written and shows a retry tip.
                string smartCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(smartCode))
                {
                    MessageBoxHelper.ShowMsgTipFail("获取智能开柜识别参数号失败，请重试", "提示");
                    return result;
                }
                SystemLogger.InsertLoggerToSystem("手牌操作", serviceInfo, 0);
                result = ReduceHandCoinMeansOfSmartId(handInfo, start);
                if (!result)
                {
                    MessageBoxHelper.ShowMsgTipFail("手牌智能开柜失败，请重组", "提示");
                    return result;
                }

                //如果是网页对接模式，则开柜
                ShoeCabinetLockManagment.OpenOnlineShoeLock(handInfo.v_no, true);
            }
            else
            {
                string serviceInfo = "操作人【" + PublicVariables.CurrentUser.v_name + "】开柜:开启手牌【" + handInfo.v_name + "】智能开柜;但智能柜锁未识别该卡编号";
                SystemLogger.InsertLoggerToSystem("手牌操作", serviceInfo, 0);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 智能开柜
        /// </summary>
        /// <param name="model"></param>
        /// <param name="start"></param>
        bool ReduceHandCoinMeansOfSmartId(base_hand_info model, decimal start)
        {
            // Builds a card number from the current time and the lock's start value, then writes
            // it through WriteCabinetLockCode. The write counts as successful only when the
            // returned text equals the hand's v_cabinet_lock_isn. On success, the number goes into
            // v_cabinet_lock_card_isn on the passed model and on a freshly read copy, and the copy
            // is saved with UpdateHand.
            bool result = false;
            // The format gives 17 digits: a 4-digit year, month, day, hour, minute and second with
            // 2 digits each, and 3 digits of milliseconds. They are parsed as a whole decimal and
            // start is added. For example, a timestamp ending in 123 with start 5 gives a number
            // ending in 128.
            decimal endValue = decimal.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfff")) + start;
            string currentLong = endValue.ToString();
            string hex = SmartCabinetLockManagment.WriteCabinetLockCode(currentLong);
            string serviceInfo = "";
            // An empty reply, or a reply that differs from the hand's lock ISN, counts as a failed
            // write, and the card number is not stored anywhere.
            if (!string.IsNullOrEmpty(hex) && hex == model.v_cabinet_lock_isn)
            {
                result = true;
                model.v_cabinet_lock_card_isn = currentLong;                 //设置卡编号
                serviceInfo = "操作人【" + PublicVariables.CurrentUser.v_name + "】开柜:开启手牌【" + model.v_name + "】智能开柜，成功识别编号:" + currentLong;
                SystemLogger.InsertLoggerToSystem("手牌操作", serviceInfo, 0);
                //响应数据库成功,修改手牌（实时）
                base_hand_info handInfo = HandManager.Instance.GetHandModel(model.pk);
                if (handInfo != null)
                {
                    handInfo.v_cabinet_lock_card_isn = currentLong;
                    HandManager.Instance.UpdateHand(handInfo);
                    serviceInfo = "操作人【" + PublicVariables.CurrentUser.v_name + "】开柜:写入智能柜锁卡片成功，卡编号:" + currentLong;
                    SystemLogger.InsertLoggerToSystem("手牌操作", serviceInfo, 0);
                }
            }
            else
            {
                serviceInfo = "操作人【" + PublicVariables.CurrentUser.v_name + "】开柜:开启手牌【" + model.v_name + "】智能开柜，写入智能柜锁卡片失败,写入数据为" + hex;
            }
            SystemLogger.InsertLoggerToSystem("手牌操作", serviceInfo, 0);
            return result;
        }

        /// <summary>
        /// 添加至列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonExAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adds the typed hand as a row, then clears the inputs for the next hand. The room
            // goes back to m_strRoomNo, the deposit to the configured opening amount, the member
            // and ticket are dropped, and the rule combo returns to the first rule. The staff and
            // payment method selections are kept for the next row.
            if (!AddHandCoinMeans())
            {
                return;
            }

            string info = string.Format("操作：【{0}】=成功清除【{1}】界面下所有的控件录入信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, TextBoxHandNo.Text, TextBoxRoomNo.Text, TextBoxYJMoney.Text);

            SystemLogger.InsertLoggerToSystem("手牌操作", info);
            TextBoxHandNo.Text = "";
            TextBoxRoomNo.Text = m_strRoomNo;
            TextBoxYJMoney.Text = m_i_open_start_deposit_money.ToString();
            TextBoxMark.Text = "";
            recordModel = null;
            textBoxMember.Text = "";
            TextBoxRicketWriteOff.Text = "";
            TextBoxHandNo.Focus();
            m_memData = null;

            if (AllItemsTimeWayData != null)
            {
                TzxComboBoxTimeMoneyRule.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 校验数据查询当前手牌
        /// </summary>
        /// <returns></returns>
        private bool AddHandCoinMeans()
        {
            // Checks the form and appends one row. The hand must exist and must not already be
            // listed, and a typed room must exist and must not have i_status 3. SendOutHand
            // requires hand status 0. MergeHandSplit refuses statuses 2 and 3, and refuses status
            // 0 in HandLobbyPattern. On success the item selections are cleared.
            if (string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))
            {
                MessageBoxHelper.ShowException("请正确输入手牌号", "提示");
                return false;
            }
            // m_handModel is replaced by the looked-up hand. After the first Add, a hand preset by
            // the caller is no longer referenced.
            m_handModel = HandManager.Instance.GetNoHandModel(TextBoxHandNo.Text.Trim());
            if (m_handModel == null)
            {
                MessageBoxHelper.ShowException("对不起，未知该手牌信息，请检查手牌号是否正确", "提示");
                return false;
            }
            base_room_Info roomModel = null;
            if (!string.IsNullOrEmpty(TextBoxRoomNo.Text.Trim()))
            {
                roomModel = RoomInfoManager.Instance.getCzzlLbModelByNo(TextBoxRoomNo.Text.Trim());
                if (roomModel == null)
                {
                    MessageBoxHelper.ShowException("该包厢不存在，请重新输入", "提示");
                    return false;
                }
                else if (roomModel.i_status == 3)
                {
                    MessageBoxHelper.ShowException("该房间被损坏，不能使用该房间发放手牌", "提示");
                    return false;
                }
            }



            //检测相同手牌是否已在列表中
            if (DataGridModelList.Where(e => e.HandInfoData.pk == m_handModel.pk).ToList().Count > 0)
            {
                // The duplicate check compares pk. Scanning the same number twice shows this tip
                // instead of adding a second row.
                MessageBoxHelper.ShowException("相同手牌不能同时发放", "提示");
                return false;
            }
            switch (m_handType)
            {
                case HandType.SendOutHand:
                    if (m_handModel.i_status != 0)
                    {
                        MessageBoxHelper.ShowException("该手牌必须是可操作状态的", "提示");
                        return false;
                    }
                    if (roomModel != null)
                    {
                        // These edits change the looked-up hand object in memory. The row stores
                        // that same object, so the room and rule travel with it to
                        // HandInfoManager.SendOutHand.
                        m_handModel.i_room_pk = roomModel.pk;
                        m_handModel.v_room_name = roomModel.v_name;
                        m_handModel.v_room_no = roomModel.v_no;
                    }
                    if (SelectTimeWayData != null)
                    {
                        m_handModel.i_jfgz_pk = SelectTimeWayData.pk;
                        m_handModel.v_jfgz_name = SelectTimeWayData.v_name;
                    }
                    break;
                case HandType.MergeHandSplit:
                    if (m_handModel.i_status == 3 || m_handModel.i_status == 2)
                    {
                        MessageBoxHelper.ShowException("该手牌状态不允许合单", "提示");
                        return false;
                    }

                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern && m_handModel.i_status == 0)
                    {
                        MessageBoxHelper.ShowException("只有迎宾界面可以发放空墙往空房间里面", "提示");
                        return false;
                    }

                    if (roomModel != null)
                    {
                        bool isJoin = true;
                        if (m_handModel.i_status == 1)
                        {
                            // Only a status 1 hand already in a different room (i_room_pk above
                            // zero and not the typed room) asks before moving. Answering no keeps
                            // its current room, but the row is still added. Hands with other
                            // statuses get the selected rule and always take the typed room.
                            if (m_handModel.i_room_pk > 0 && m_handModel.i_room_pk != roomModel.pk)
                                if (!MessageBoxHelper.ShowYesNoAndTipMsg("对不起，房间号不相同，你确定要调整 这张单至新的房间嘛", "提示"))
                                {
                                    isJoin = false;
                                }
                        }
                        else
                        {
                            if (SelectTimeWayData != null)
                            {
                                m_handModel.i_jfgz_pk = SelectTimeWayData.pk;
                                m_handModel.v_jfgz_name = SelectTimeWayData.v_name;
                            }
                        }
                        if (isJoin)
                        {
                            m_handModel.i_room_pk = roomModel.pk;
                            m_handModel.v_room_name = roomModel.v_name;
                            m_handModel.v_room_no = roomModel.v_no;
                        }
                    }
                    break;
                default:
                    break;
            }


            ZenrarenDataGridModel handModel = new ZenrarenDataGridModel();
            handModel.HandInfoData = m_handModel;
            handModel.Remark = TextBoxMark.Text.Trim();
            // YajinMoney is the deposit box's numeric value at the moment of adding. Later edits
            // to the box do not change rows that are already listed.
            handModel.YajinMoney = Convert.ToDecimal(TextBoxYJMoney.InputValue);

            //员工编号可有可无,选项里添加一个0
            if (SelectDestClerkData != null)
            {
                handModel.Yxpk = SelectDestClerkData.pk;
                handModel.YxName = SelectDestClerkData.v_name;
            }
            //可有可无，选项里添加一个0
            if (SelectCashierWay != null)
            {
                handModel.CashierWay = SelectCashierWay;
            }

            handModel.MemData = m_memData;
            // Only the field that matches itemType is copied, and only when it was found. For
            // example, itemType 1 with m_GoodsModel set fills GoodsItem and puts the goods name in
            // MpItemName.
            if (itemType == 0 && m_ItemModel != null)
            {
                handModel.ServerItem = m_ItemModel;
                handModel.MpItemName = m_ItemModel.v_name;
            }
            else if (itemType == 1 && m_GoodsModel != null)
            {
                handModel.GoodsItem = m_GoodsModel;
                handModel.MpItemName = m_GoodsModel.v_name;
            }
            else if (itemType == 2 && m_SalePackageModel != null)
            {
                handModel.PackageItem = m_SalePackageModel;
                handModel.MpItemName = m_SalePackageModel.v_name;
            }
            handModel.ServerItemAmount = TextBoxOpenBillItemAmount.InputValue;


            // With a ticket attached, having an item and a positive quantity makes the code ask
            // the operator. Confirming, or having no item at all, clears the row's item and
            // quantity. Declining keeps the item chosen by itemType with the typed quantity, and
            // itemType -1 still clears it.
            if (recordModel != null)
            {
                bool isSet = true;
                if ((m_ItemModel != null || m_GoodsModel != null || m_SalePackageModel != null) && TextBoxOpenBillItemAmount.InputValue > 0)
                {
                    isSet = MessageBoxHelper.ShowYesNoAndTipMsg("您输入的数量，将会不起作用，因为还使用了券，你是否还继续呢？(确定为继续，取消为是手动操作)", "提示");
                }

                if (!isSet)
                {
                    handModel.ServerItemAmount = TextBoxOpenBillItemAmount.InputValue;

                    if (itemType == 0)
                    {
                        handModel.ServerItem = m_ItemModel;
                    }
                    else if (itemType == 1)
                    {
                        handModel.GoodsItem = m_GoodsModel;
                    }
                    else if (itemType == 2)
                    {
                        handModel.PackageItem = m_SalePackageModel;
                    }
                    else
                    {
                        handModel.ServerItem = null;
                        handModel.PackageItem = null;
                        handModel.GoodsItem = null;
                        handModel.ServerItemAmount = 0;
                    }
                }
                else
                {
                    handModel.ServerItem = null;
                    handModel.PackageItem = null;
                    handModel.GoodsItem = null;
                    handModel.ServerItemAmount = 0;
                }
            }
            handModel.OpenBillingStaffName = PublicVariables.CurrentUser.v_name;
            handModel.RecordItem = recordModel;
            if (recordModel != null)
            {
                // The ticket record must carry i_ticket_info_surface_pk, which is read with
                // .Value, so that the ticket's goods name can be looked up for the row.
                ticket_infor_surface ticketModel = TicketInfoManager.Instance.GetTicketInforModel(recordModel.i_ticket_info_surface_pk.Value);
                if (ticketModel != null)
                {
                    handModel.TicketName = ticketModel.v_goods_name;
                }
            }


            DataGridModelList.Add(handModel);
            if (DataGridModelList != null && DataGridModelList.Count > 0)
            {
                // The new row is the last one, so index Count - 1 selects it; with one row that is
                // index 0.
                SelectDataGridModel = DataGridModelList[DataGridModelList.Count - 1];
            }

            // Clearing the item fields here means the next hand starts with no item, unless its
            // hand type or the item picker supplies one.
            m_ItemModel = null;
            m_GoodsModel = null;
            m_SalePackageModel = null;
            itemType = -1;

            this.TextBoxOpenBillItem.Text = "";
            this.TextBoxOpenBillItemAmount.Text = "1";
            tzxDataGrid.ScrollIntoView(handModel);
            return true;
        }

        /// <summary>
        /// Removes the selected row. In SendOutHand mode it only drops and logs the row. In
        /// MergeHandSplit mode a status 1 hand still in the current group also gets a fresh group
        /// number and is saved at once, so it leaves the shared bill immediately rather than at the
        /// split save.
        /// </summary>
        private void TzxButtonExRemove_Click(object sender, RoutedEventArgs e)
        {

            if (SelectDataGridModel == null)
            {
                MessageBoxHelper.ShowException("操作失败，您未选中具体的操作对象", "提示");
                return;
            }
            switch (m_handType)
            {
                case HandType.SendOutHand:
                    string logInfo = string.Format("操作：【{0}】=成功在发放手牌单号界面下取消发放的手牌号【{1}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectDataGridModel.HandInfoData.v_no);
                    SystemLogger.InsertLoggerToSystem("手牌操作", logInfo);
                    DataGridModelList.Remove(SelectDataGridModel);
                    break;
                case HandType.MergeHandSplit:
                    base_hand_info handModel = SelectDataGridModel.HandInfoData;


                    DataGridModelList.Remove(SelectDataGridModel);
                    string logInfos = string.Format("操作：【{0}】=成功在发放手牌单号界面下取消发放的手牌号【{1}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handModel.v_no);
                    SystemLogger.InsertLoggerToSystem("手牌操作", logInfos);

                    // Only a hand that is in status 1 and still carries this window's group is
                    // regrouped. Other hands are just taken off the list.
                    if (handModel.i_status == 1 && handModel.v_zuhao_no == LabGroup)
                    {
                        handModel.v_zuhao_no = HandManager.Instance.GetHandGroup();
                        HandManager.Instance.UpdateHand(handModel);
                        string logInfo1 = string.Format("操作：【{0}】=成功在发放手牌单号界面下取消发放的手牌号【{1}】的组号统一调整成【{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handModel.v_no, handModel.v_zuhao_no);
                        SystemLogger.InsertLoggerToSystem("手牌操作", logInfo1);
                    }
                    break;
                default:
                    break;
            }
        }




        #region 版本初始化

        /// <summary>
        /// In the KTV version, the group panel, room info, row list and room picker are collapsed,
        /// and the window is made 210 units shorter. Because gridGroupList is collapsed,
        /// loadHandInformation does not add rows automatically and both Enter handlers return at
        /// once.
        /// </summary>
        private void versionInit()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.KTV:
                    gridGroup.Visibility = Visibility.Collapsed;
                    wpHourseInfo.Visibility = Visibility.Collapsed;
                    gridGroupList.Visibility = Visibility.Collapsed;
                    RoomButton.Visibility = Visibility.Collapsed;
                    Height -= 210;
                    break;
                case SoftVersionType.SoftVersionTypeBathCenter:
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Opens the item picker. For the picked type (0 service item, 1 goods, 2 package), it
        /// loads the record and clears the other two item fields. Closing the picker without a
        /// choice clears all three fields and sets itemType to -1.
        /// </summary>
        private void TzxButtonExItem_Click(object sender, RoutedEventArgs e)
        {
            ServeCommoditySelect serveView = new ServeCommoditySelect();
            serveView.Isbealone = true;
            serveView.Owner = this;
            serveView.ShowDialog();

            if (serveView.m_currentSelectpk != null)
            {
                itemType = serveView.m_currentSelectpk.type;
                if (serveView.m_currentSelectpk.type == 0)
                {
                    m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(serveView.m_currentSelectpk.pk);
                    if (m_ItemModel != null)
                    {
                        m_GoodsModel = null;
                        m_SalePackageModel = null;
                        this.TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                    }
                }
                else if (serveView.m_currentSelectpk.type == 1)
                {
                    m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(serveView.m_currentSelectpk.pk);
                    if (m_GoodsModel != null)
                    {
                        m_ItemModel = null;
                        m_SalePackageModel = null;
                        this.TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                    }
                }
                else if (serveView.m_currentSelectpk.type == 2)
                {
                    m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(serveView.m_currentSelectpk.pk);
                    if (m_SalePackageModel != null)
                    {
                        m_ItemModel = null;
                        m_GoodsModel = null;
                        this.TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                    }
                }
            }
            else
            {
                m_ItemModel = null;
                m_GoodsModel = null;
                m_SalePackageModel = null;
                itemType = -1;
                this.TextBoxOpenBillItem.Text = "";
            }
        }
        /// <summary>
        /// Handles Enter on the hand number entry while the row list is visible, for the
        /// Chess_Hand, HookAh, SteamRoom and Parlour versions. A typed hand is either the last row
        /// again, which saves, or has its hand-type item loaded and is added. When an opening
        /// deposit is required, focus moves to the deposit box instead of adding. An empty box
        /// saves when rows exist.
        /// </summary>
        private void onKeyDownEnterPresseEvent(object sender, KeyEventArgs e)
        {
            if (gridGroupList.Visibility == System.Windows.Visibility.Collapsed) return;

            if (e.Key == Key.Return)
            {
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.KTV:
                        tzxButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        break;
                    case SoftVersionType.Chess_Hand:
                    case SoftVersionType.HookAh:
                    case SoftVersionType.SteamRoom:
                    case SoftVersionType.Parlour:
                        if (!string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))//输入了手牌号则上添加列表
                        {
                            base_hand_info handModel = HandManager.Instance.GetNoHandModel(TextBoxHandNo.Text.Trim());
                            if (handModel == null)
                            {
                                MessageBoxHelper.ShowException("对不起，未知该手牌信息，请检查手牌号是否正确", "提示");
                                return;
                            }
                            //如果当前的手牌和列表的最后一条一样则保存
                            if (DataGridModelList != null && DataGridModelList.Count > 0)
                            {
                                // Typing the number of the last added hand again acts as a
                                // confirm. For example, after hand 12 is added, pressing Enter on
                                // 12 again runs Save instead of showing the duplicate tip.
                                ZenrarenDataGridModel tzxDataGridModel = DataGridModelList.Last();
                                if (handModel.pk == tzxDataGridModel.HandInfoData.pk)
                                {
                                    tzxButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                                    return;
                                }
                            }
                            // itemType is taken from the hand type first. The checks below then
                            // fill only the field of that type, and only when it is still empty,
                            // so an item of the same type picked earlier is kept.
                            base_hand_type handType = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
                            if (handType != null && handType.i_goods_pk > 0)
                            {
                                itemType = handType.i_item_type.Value;
                            }
                            if (m_ItemModel == null && itemType == 0)
                            {
                                if (handType != null && handType.i_goods_pk > 0)
                                {
                                    base_server_item_info item = GoodsManagement.Instance.GetServiceItemModel(handType.i_goods_pk.Value);
                                    if (item != null)
                                    {
                                        m_ItemModel = item;
                                        itemType = 0;
                                    }
                                }
                            }
                            else if (m_GoodsModel == null && itemType == 1)
                            {
                                if (handType != null && handType.i_goods_pk > 0)
                                {
                                    base_goods_info model = GoodsManagement.Instance.GetGoodsModel(handType.i_goods_pk.Value);
                                    if (model != null)
                                    {
                                        m_GoodsModel = model;
                                        itemType = 1;
                                    }
                                }
                            }
                            else if (m_SalePackageModel == null && itemType == 2)
                            {
                                if (handType != null && handType.i_goods_pk > 0)
                                {
                                    sale_package_data model = MarketingProgramManager.Instance.GetPackageDataModel(handType.i_goods_pk.Value);
                                    if (model != null)
                                    {
                                        m_SalePackageModel = model;
                                        itemType = 2;
                                    }
                                }
                            }
                            string depositFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_flag);
                            if (depositFlag != "1")
                            {
                                TzxButtonExAdd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            }
                            else
                            {
                                //开台需要押金时先录入押金
                                TextBoxYJMoney.Focus();
                            }
                        }
                        else
                        {
                            if (DataGridModelList != null && DataGridModelList.Count > 0)
                            {
                                tzxButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            }
                            else
                            {
                                MessageBoxHelper.ShowException("请正确输入手牌号", "提示");
                            }
                        }
                        break;
                }

            }
        }

        #region 开台初始代码

        /// <summary>
        /// 按下 SelectRoom_Click (选择房间) 按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectRoom_Click(object sender, RoutedEventArgs e)
        {
            // Shows the room state window as a dialog and, after it closes, copies its
            // SelectRoomNo into the room box. When nothing was chosen, whatever SelectRoomNo holds
            // replaces the room text.
            VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomStateWindow roomWin = new VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomStateWindow();
            roomWin.Owner = this;
            roomWin.isSelectRoom = false;
            roomWin.Title = "会员转台";
            roomWin.ShowDialog();
            this.TextBoxRoomNo.Text = roomWin.SelectRoomNo;
        }

        /// <summary>
        /// 在明细的datagrid里面弹出来
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void datagrid_DataGridList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Moves a row back into the inputs so it can be edited. A double-click whose input
            // target is a button or a named decimal box inside the row is ignored. Otherwise the
            // row's values are copied to the form and the row is removed, so adding it again puts
            // the edited version at the end.
            ZenrarenButtonEx tzxButtonEx = e.Device.Target as ZenrarenButtonEx;
            if (tzxButtonEx != null)
            {
                return;
            }
            ZenrarenDecmalTextBoxEx tzxDecmalTextBoxEx = e.Device.Target as ZenrarenDecmalTextBoxEx;
            if (tzxDecmalTextBoxEx != null && !string.IsNullOrEmpty(tzxDecmalTextBoxEx.Name))
            {
                return;
            }
            if (SelectDataGridModel == null)
            {
                return;
            }
            // The fields are blanked first, so a row without HandInfoData does not leave the
            // previous hand's values in the form.
            SelectTimeWayData = null;
            this.TextBoxHandNo.Text = "";
            this.TextBoxRoomNo.Text = "";
            this.TextBoxMark.Text = "";
            if (SelectDataGridModel.HandInfoData != null)
            {
                this.TextBoxHandNo.Text = SelectDataGridModel.HandInfoData.v_no;                         //手牌号
                this.TextBoxRoomNo.Text = SelectDataGridModel.HandInfoData.v_room_no;                    //房间号
                this.TextBoxMark.Text = SelectDataGridModel.HandInfoData.v_remark;                       //备注说明
                if (AllItemsTimeWayData != null)
                {
                    SelectTimeWayData = AllItemsTimeWayData.FirstOrDefault(e1 => e1.pk == SelectDataGridModel.HandInfoData.i_jfgz_pk);           //计费规则
                }
            }

            // itemType is derived from which item object the row holds, checked in the order
            // service item, goods, package. The row's quantity goes back into the amount box.
            m_ItemModel = null;
            m_GoodsModel = null;
            m_SalePackageModel = null;
            itemType = -1;
            this.TextBoxOpenBillItem.Text = "";
            if (SelectDataGridModel.ServerItem != null)
            {
                itemType = 0;
                this.TextBoxOpenBillItem.Text = SelectDataGridModel.ServerItem.v_name;                //商品名称
                m_ItemModel = SelectDataGridModel.ServerItem;
                this.TextBoxOpenBillItemAmount.Text = SelectDataGridModel.ServerItemAmount.ToString();//商品的数量
            }
            else if (SelectDataGridModel.GoodsItem != null)
            {
                itemType = 1;
                this.TextBoxOpenBillItem.Text = SelectDataGridModel.GoodsItem.v_name;                //商品名称
                m_GoodsModel = SelectDataGridModel.GoodsItem;
                this.TextBoxOpenBillItemAmount.Text = SelectDataGridModel.ServerItemAmount.ToString();//商品的数量
            }
            else if (SelectDataGridModel.PackageItem != null)
            {
                itemType = 2;
                this.TextBoxOpenBillItem.Text = SelectDataGridModel.PackageItem.v_name;              //商品名称
                m_SalePackageModel = SelectDataGridModel.PackageItem;
                this.TextBoxOpenBillItemAmount.Text = SelectDataGridModel.ServerItemAmount.ToString();//商品的数量
            }
            this.textBoxMember.Text = "";
            m_memData = SelectDataGridModel.MemData;

            if (m_memData != null)
            {
                this.textBoxMember.Text = "";  //会员信息
            }
            this.TzxComboBoxTimeMoneyRule.SelectedItem = 0;                    //计费规则
            this.TextBoxYJMoney.Text = SelectDataGridModel.YajinMoney.ToString();    //押金
            SelectCashierWay = SelectDataGridModel.CashierWay;              //支付方式
            // The row is removed last, so the selected row is still valid while its values are
            // being copied out.
            DataGridModelList.Remove(SelectDataGridModel);
        }

        /// <summary>
        /// 按下 EliminateMember_Click（清除会员） 按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EliminateMember_Click(object sender, RoutedEventArgs e)
        {
            // Drops the member from the form only. Rows already added keep their MemData.
            string logInfo = string.Format("操作：【{0}】=成功在发放手牌单号界面下【取消会员卡的使用】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("手牌操作", logInfo);
            this.textBoxMember.Text = "";
            m_memData = null;
        }

        /// <summary>
        /// 按下 MemberSlotCard 按钮（会员刷卡）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MemberSlotCard_Click(object sender, RoutedEventArgs e)
        {
            // Opens the member search, seeded with the current member. The result comes back
            // through onSeekMemberMethod, and the dialog is owned by PublicVariables.CurrentWindow
            // rather than by this window.
            string logInfo = string.Format("操作：【{0}】=成功在发放手牌单号界面下【进行会员卡识别"
                + "】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("手牌操作", logInfo);
            SeekMemberWindow roomWin = new SeekMemberWindow();
            roomWin.Owner = PublicVariables.CurrentWindow;
            roomWin.MemberData = m_memData;
            roomWin.delegateMemberSelection = onSeekMemberMethod;
            roomWin.ShowDialog();
        }

        /// <summary>
        /// 在新增时 加载会员数据信息
        /// </summary>
        /// <param name="data"></param>
        void onSeekMemberMethod(mem_data data)
        {
            // A null member clears the form field. Otherwise the field shows the member's name and
            // card number, and the member is attached to the next row added.
            m_memData = data;

            if (m_memData != null)
            {
                this.textBoxMember.Text = m_memData.v_name + "【" + m_memData.v_card_no + "】";  //会员信息
            }
            else
            {
                this.textBoxMember.Text = "";  //会员信息
            }
        }


        /// <summary>
        /// 加载卡片核销的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ricket_write_off_button(object sender, RoutedEventArgs e)
        {
            // Keeps the ticket record chosen in RicketWriteOffWindow and shows its goods name.
            // Cancelling the window keeps any earlier record. The next Add uses the record and
            // then clears it.
            RicketWriteOffWindow ricketWriteOffWindow = new RicketWriteOffWindow();
            ricketWriteOffWindow.Owner = PublicVariables.CurrentWindow;
            ricketWriteOffWindow.ShowDialog();
            if (ricketWriteOffWindow.SelectRecordModel != null)
            {
                this.recordModel = ricketWriteOffWindow.SelectRecordModel;
                ticket_infor_surface ricketModel = TicketInfoManager.Instance.GetTicketInforModel(recordModel.i_ticket_info_surface_pk.Value);

                if (ricketModel != null)
                {
                    this.TextBoxRicketWriteOff.Text = ricketModel.v_goods_name;
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles Enter on the deposit entry. It follows the same flow as
        /// onKeyDownEnterPresseEvent, except that it always raises Add. It loads a hand-type item
        /// only when itemType already names a type whose field is still empty.
        /// </summary>
        private void onDepositKeyDownEvent(object sender, KeyEventArgs e)
        {
            if (gridGroupList.Visibility == System.Windows.Visibility.Collapsed) return;

            if (e.Key == Key.Return)
            {
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.KTV:
                        tzxButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        break;
                    case SoftVersionType.Chess_Hand:
                    case SoftVersionType.HookAh:
                    case SoftVersionType.SteamRoom:
                    case SoftVersionType.Parlour:
                        if (!string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))//输入了手牌号则上添加列表
                        {
                            base_hand_info handModel = HandManager.Instance.GetNoHandModel(TextBoxHandNo.Text.Trim());
                            if (handModel == null)
                            {
                                MessageBoxHelper.ShowException("对不起，未知该手牌信息，请检查手牌号是否正确", "提示");
                                return;
                            }
                            //如果当前的手牌和列表的最后一条一样则保存
                            if (DataGridModelList != null && DataGridModelList.Count > 0)
                            {
                                ZenrarenDataGridModel tzxDataGridModel = DataGridModelList.Last();
                                if (handModel.pk == tzxDataGridModel.HandInfoData.pk)
                                {
                                    tzxButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                                    return;
                                }
                            }

                            if (m_ItemModel == null && itemType == 0)
                            {
                                base_hand_type handType = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
                                if (handType != null && handType.i_goods_pk > 0)
                                {
                                    base_server_item_info item = GoodsManagement.Instance.GetServiceItemModel(handType.i_goods_pk.Value);
                                    if (item != null)
                                    {
                                        m_ItemModel = item;
                                        itemType = 0;
                                    }
                                }
                            }
                            else if (m_GoodsModel == null && itemType == 1)
                            {
                                base_hand_type handType = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
                                if (handType != null && handType.i_goods_pk > 0)
                                {
                                    base_goods_info model = GoodsManagement.Instance.GetGoodsModel(handType.i_goods_pk.Value);
                                    if (model != null)
                                    {
                                        m_GoodsModel = model;
                                        itemType = 1;
                                    }
                                }
                            }
                            else if (m_SalePackageModel == null && itemType == 2)
                            {
                                base_hand_type handType = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
                                if (handType != null && handType.i_goods_pk > 0)
                                {
                                    sale_package_data model = MarketingProgramManager.Instance.GetPackageDataModel(handType.i_goods_pk.Value);
                                    if (model != null)
                                    {
                                        m_SalePackageModel = model;
                                        itemType = 2;
                                    }
                                }
                            }
                            TzxButtonExAdd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                        else
                        {
                            if (DataGridModelList != null && DataGridModelList.Count > 0)
                            {
                                tzxButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            }
                            else
                            {
                                MessageBoxHelper.ShowException("请正确输入手牌号", "提示");
                            }
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// 读取手牌信息并带出手牌类型的开单项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonExReadHandStart_Click(object sender, RoutedEventArgs e)
        {
            // Finds a hand, then loads its hand type's default item and quantity into the form.
            // The hand comes from the typed number, or, when a smart lock is enabled, from the
            // card code the lock reads. This handler neither adds a row nor changes TextBoxHandNo.
            base_hand_info handModel = null;
            decimal newStart = 0.0M;
            bool hasSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out newStart);
            if (!hasSmartLock)
            {
                if (string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))
                {
                    MessageBoxHelper.ShowException("请正确输入手牌号", "提示");
                    return;
                }
                else
                {
                    handModel = HandManager.Instance.GetNoHandModel(TextBoxHandNo.Text.Trim());
                    if (handModel == null)
                    {
                        MessageBoxHelper.ShowException("手牌不存在，请检查手牌号【" + TextBoxHandNo.Text.Trim() + "】", "提示");
                        return;
                    }
                }

            }
            else
            {
                // With a lock enabled, the hand is found only by the card code. TextBoxHandNo
                // appears only in the not-found message.
                string ss = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(ss))
                {
                    MessageBoxHelper.ShowException("读取智能柜锁卡片失败，请重试", "提示");
                    return;
                }
                else
                {
                    handModel = HandManager.Instance.GetLockHandModel(ss);
                    if (handModel == null)
                    {
                        MessageBoxHelper.ShowException("手牌不存在，请检查输入信息【" + TextBoxHandNo.Text.Trim() + "】", "提示");
                        return;
                    }
                }
            }


            //读取成功

            base_hand_type hand_type_model = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
            if (hand_type_model != null && hand_type_model.i_goods_pk > 0)
            {
                itemType = hand_type_model.i_item_type.Value;
                if (hand_type_model.i_item_type == 0)
                {
                    m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(hand_type_model.i_goods_pk.Value);
                    if (m_ItemModel != null)
                    {
                        this.TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                        TextBoxOpenBillItemAmount.Text = hand_type_model.f_goods_amount.ToString();
                    }
                }
                else if (hand_type_model.i_item_type == 1)
                {
                    m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(hand_type_model.i_goods_pk.Value);
                    if (m_GoodsModel != null)
                    {
                        this.TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                        TextBoxOpenBillItemAmount.Text = hand_type_model.f_goods_amount.ToString();
                    }
                }
                else if (hand_type_model.i_item_type == 2)
                {
                    m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(hand_type_model.i_goods_pk.Value);
                    if (m_SalePackageModel != null)
                    {
                        this.TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                        TextBoxOpenBillItemAmount.Text = hand_type_model.f_goods_amount.ToString();
                    }
                }
            }
        }

        #region 备注

        /// <summary>
        /// 将备注写入选中的手牌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonExAddNotes_Click(object sender, RoutedEventArgs e)
        {
            // Writes the remark box onto the selected row's hand object, found again by pk, and
            // then empties the box. Items.Refresh redraws the grid so the new remark shows.
            if (SelectDataGridModel == null)
            {
                MessageBoxHelper.ShowMsgTipFail("请选择需要添加备注的手牌", "提示");
                return;
            }
            ZenrarenDataGridModel gridModel = DataGridModelList.FirstOrDefault(a => a.HandInfoData.pk == SelectDataGridModel.HandInfoData.pk);
            if (gridModel != null)
            {
                gridModel.HandInfoData.v_remark = TextBoxMark.Text;
            }
            tzxDataGrid.Items.Refresh();
            TextBoxMark.Text = "";
        }

        /// <summary>
        /// Shows the selected row's remark in the box, so it can be edited and written back with
        /// the notes button.
        /// </summary>
        private void tzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectDataGridModel != null)
            {
                TextBoxMark.Text = SelectDataGridModel.HandInfoData.v_remark;
            }
        }

        #endregion

        #region 子项

        /// <summary>
        /// 增加子项数量
        /// </summary>
        private void ChildItemAdd_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries the row's hand. The row is selected by hand number if
            // needed, and gets the child service item on first use. Its count then rises by one,
            // up to 99: 98 becomes 99, and a count at 99 or above is set to 99. e.Handled stops
            // the click from bubbling further up to the grid.
            ZenrarenButtonEx button = sender as ZenrarenButtonEx;
            if (button == null)
            {
                return;
            }
            base_hand_info handInfo = button.Tag as base_hand_info;
            if (handInfo == null)
            {
                return;
            }
            if (SelectDataGridModel == null || SelectDataGridModel.HandInfoData.v_no != handInfo.v_no)
            {
                SelectDataGridModel = DataGridModelList.FirstOrDefault(a => a.HandInfoData != null && a.HandInfoData.v_no == handInfo.v_no);
            }
            // A row gets the child service item the first time either child button touches it.
            if (SelectDataGridModel.ChildServerItem == null)
            {
                SelectDataGridModel.ChildServerItem = getChildServerItem();
            }
            if (SelectDataGridModel.ChildItemCount < 99)
            {
                if (SelectDataGridModel != null)
                {
                    SelectDataGridModel.ChildItemCount++;
                }
                e.Handled = true;
            }
            else
            {
                SelectDataGridModel.ChildItemCount = 99;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 减少子项数量
        /// </summary>
        private void ChildItemMinus_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same row lookup as ChildItemAdd_Click. The count falls by one, down to 0: 1
            // becomes 0, and a count of 0 or below is set to 0.
            ZenrarenButtonEx button = sender as ZenrarenButtonEx;
            if (button == null)
            {
                return;
            }
            base_hand_info handInfo = button.Tag as base_hand_info;
            if (handInfo == null)
            {
                return;
            }
            if (SelectDataGridModel == null || SelectDataGridModel.HandInfoData.v_no != handInfo.v_no)
            {
                SelectDataGridModel = DataGridModelList.FirstOrDefault(a => a.HandInfoData != null && a.HandInfoData.v_no == handInfo.v_no);
            }
            if (SelectDataGridModel.ChildServerItem == null)
            {
                SelectDataGridModel.ChildServerItem = getChildServerItem();
            }
            if (SelectDataGridModel.ChildItemCount > 0)
            {
                if (SelectDataGridModel != null)
                {
                    SelectDataGridModel.ChildItemCount--;
                }
                e.Handled = true;
            }
            else
            {
                SelectDataGridModel.ChildItemCount = 0;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 存在子项服务时显示子项列
        /// </summary>
        private void onLoadChildItemColumn()
        {
            // The child column is shown only when some hand type is marked as a child type and its
            // service item is found.
            base_server_item_info childItem = getChildServerItem();
            if (childItem == null)
            {
                ChildItemColumn.Visibility = Visibility.Collapsed;
            }
            else
            {
                ChildItemColumn.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取子项手牌类型对应的服务项目
        /// </summary>
        private base_server_item_info getChildServerItem()
        {
            // Takes the first hand type whose i_child is 1, counting null as 0, and returns the
            // service item for its i_goods_pk. Returns null when there is no such type, no goods
            // key, or no item.
            base_server_item_info childItem = null;
            List<base_hand_type> handTypeList = HandManager.Instance.GetHandTypeModelList();
            base_hand_type childHandType = handTypeList.FirstOrDefault(a => a.i_child.GetValueOrDefault() == 1);
            if (childHandType != null && childHandType.i_goods_pk.HasValue)
            {
                childItem = GoodsManagement.Instance.GetServiceItemModel(childHandType.i_goods_pk.Value);
            }
            return childItem;
        }

        /// <summary>
        /// Selects the whole count when the box gains focus, so typing replaces it.
        /// </summary>
        private void ChildItemCount_GotFocus(object sender, RoutedEventArgs e)
        {
            ZenrarenDecmalTextBoxEx textBox = sender as ZenrarenDecmalTextBoxEx;
            if (textBox != null)
            {
                textBox.Focus();
                textBox.SelectedText = textBox.Text;
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Applies a typed count to the selected row when the box loses focus. ConvertObjectToInt
        /// turns the text into an int, and a positive count also attaches the child service item.
        /// </summary>
        private void ChildItemCount_LostFocus(object sender, RoutedEventArgs e)
        {
            ZenrarenDecmalTextBoxEx textBox = sender as ZenrarenDecmalTextBoxEx;
            if (SelectDataGridModel != null && textBox != null)
            {
                int count = DataExtensions.ConvertObjectToInt(textBox.Text);
                SelectDataGridModel.ChildItemCount = count;
                if (SelectDataGridModel.ChildItemCount > 0)
                {
                    SelectDataGridModel.ChildServerItem = getChildServerItem();
                }
            }
        }

        #endregion

        #region 加载智能柜锁


        /// <summary>
        /// 加载智能柜锁信息
        /// </summary>
        private void loadReadSmartLockCard()
        {
            // Registers receiveReadSmartLockCard as the single global card-read callback, but only
            // when a smart lock is enabled. The assignment replaces any earlier handler.
            decimal newStart = 0.0M;
            bool hasSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out newStart);
            if (!hasSmartLock)
            {
                return;
            }
            //注册读卡事件
            PublicDelegate.ReadSmartLockCompletedEvent = receiveReadSmartLockCard;
        }
        /// <summary>
        /// 读取智能柜锁卡片并将数据放入表格内
        /// </summary>
        /// <param name="e"></param>

        void receiveReadSmartLockCard(string e)
        {
            // Handles a card code read by the lock. An unknown code is ignored, and a card whose
            // hand is already listed saves. Otherwise the hand number goes into TextBoxHandNo and
            // a simulated Enter is raised, so the same Enter handling applies as when the number
            // is typed.
            base_hand_info handModel = HandManager.Instance.GetLockHandModel(e);
            if (handModel != null)
            {
                //如果当前的手牌已在列表中则保存
                if (DataGridModelList != null && DataGridModelList.Count > 0)
                {
                    ZenrarenDataGridModel tzxDataGridModel = DataGridModelList.LastOrDefault(a => a.HandInfoData != null && a.HandInfoData.v_no == handModel.v_no);
                    if (tzxDataGridModel != null && handModel.v_no == tzxDataGridModel.HandInfoData.v_no)
                    {
                        tzxButtonSave.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        return;
                    }
                }
                //将卡的信息写入到主界面，然后自动添加至表格内

                TextBoxHandNo.Text = handModel.v_no;
                // The simulated Enter is raised on TextBoxHandNo itself, so only key-down handlers
                // on that box and its route receive it.
                raiseKeyDownEvent(Key.Return, TextBoxHandNo);
            }
        }

        /// <summary>
        /// 模拟控件按键
        /// </summary>
        private void raiseKeyDownEvent(Key key, Control target)
        {
            // Builds a KeyDown event for the primary keyboard with timestamp 0, sourced from the
            // target's presentation source, and raises it directly on target. No real key press
            // takes place.
            KeyEventArgs arg = new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(target), 0, key)
            {
                RoutedEvent = Keyboard.KeyDownEvent
            };
            target.RaiseEvent(arg);
        }

        /// <summary>
        /// The shared callback is cleared both while closing and after closing, so card reads stop
        /// reaching this window once it is gone.
        /// </summary>
        void SerPortHald_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            PublicDelegate.ReadSmartLockCompletedEvent = null;
        }

        void Window_Closed(object sender, EventArgs e)
        {
            PublicDelegate.ReadSmartLockCompletedEvent = null;
        }
        #endregion

        #region 代金券

        /// <summary>
        /// Issues the selected row at once after a voucher payment. It needs a selected row and the
        /// third-party coupon check switched on. One new bill number serves the voucher window, a
        /// possible type 15 deposit, SendOutHand and openAddDishesPackage. The row is then removed,
        /// and the window closes once no rows remain.
        /// </summary>
        private void TzxButtonExCoupon_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataGridModel == null)
            {
                MessageBoxHelper.ShowMsgTipFail("选择需要使用优惠劵的，表格行数据", "提示");
            }
            else if (!ThirdPartyCouponVerification.GetThirdPartyCouponStatus())
            {
                MessageBoxHelper.ShowMsgTipFail("请先在【参数设置-->前台-->预约参数设置】开启【开台前台优惠劵验证】", "提示");
            }
            else
            {

                // The group is created on first use and stored in m_strHandGropuNo. Later coupon
                // issues and the final save therefore reuse it rather than fetching a new one.
                if (string.IsNullOrEmpty(m_strHandGropuNo))
                {
                    //刚开台时做代金券使用的情况
                    m_strHandGropuNo = HandManager.Instance.GetHandGroup();
                    LabGroup = m_strHandGropuNo;
                }
                else
                {
                    //已经开台了，此时再操作代金券就不需要获取新的组号
                    LabGroup = m_strHandGropuNo;
                }

                base_cashier_way sysSyfsModel = McbCashierWayManager.getSyfsModel();
                if (sysSyfsModel == null)
                {
                    sysSyfsModel = McbCashierWayManager.getSyfsModel();
                }
                string serviceNo = OrderBillManager.createOrderNo();
                DJQZXHXPaymentWindow syfsWindow = new DJQZXHXPaymentWindow();
                syfsWindow.Owner = this;
                syfsWindow.ddNo = serviceNo;
                syfsWindow.syfsModel = sysSyfsModel;
                syfsWindow.m_couponVerificationType = CouponVerificationType.NotVerifySource;
                syfsWindow.ShowDialog();
                if (syfsWindow.IsSaveTuanGou)
                {
                    //开台时进行代金券支付押金单
                    if (SelectDataGridModel.CashierWay != null && SelectDataGridModel.CashierWay.i_payment_type == 15)
                    {
                        // The row's deposit is set to 0 when the deposit is zero, the pay window
                        // cannot be created, or payment fails; the hand is still issued. For
                        // example, a cancelled payment of 50 issues the hand with YajinMoney 0,
                        // and no slip prints.
                        if (!saveOpenTableDevicePayMoney(serviceNo, SelectDataGridModel.YajinMoney))
                        {
                            //不用保存
                            SelectDataGridModel.YajinMoney = 0;
                        }
                    }

                    string resultMsg = "";
                    // The hand is issued under serviceNo, the same number used for the voucher
                    // payment.
                    HandInfoManager.SendOutHand(SelectDataGridModel, LabGroup, ref resultMsg, serviceNo);
                    if (!string.IsNullOrEmpty(resultMsg))
                    {
                        MessageBoxHelper.ShowMsgTipFail(resultMsg, "提示");
                    }

                    if (SelectDataGridModel != null && SelectDataGridModel.HandInfoData != null && SelectDataGridModel.HandInfoData.i_room_pk > 0)
                    {
                        BellMessageManager.Instance.SendMainScreenInfo(SelectDataGridModel.HandInfoData.i_room_pk.Value);
                    }


                    //打印
                    #region  押金打印
                    if (SelectDataGridModel.YajinMoney > 0)
                    {
                        base_hand_info handInfo = HandManager.Instance.GetNoHandModel(SelectDataGridModel.HandInfoData.v_no);
                        if (handInfo != null)
                        {
                            //押金打印
                            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                            parameters.Add("handInfoModel", handInfo);
                            parameters.Add("depositMoney", SelectDataGridModel.YajinMoney);
                            parameters.Add("shopInfoModel", shopInfo);
                            parameters.Add("paymentWayXZPK", SelectDataGridModel.CashierWay?.pk);
                            PrintManager.OpenTableDepositPrint(QuaviNex.Common.JsonHelper.ToJson(parameters));
                        }
                    }
                    #endregion
                    VeltaVia.Modules.EmpManage.ItemsComNewManager.openAddDishesPackage(serviceNo);

                    //移除列表
                    DataGridModelList.Remove(SelectDataGridModel);
                    //如果为0在关闭该界面
                    if (DataGridModelList == null || DataGridModelList.Count == 0)
                    {
                        Close();
                    }
                }

            }
        }

        bool saveOpenTableDevicePayMoney(string ddNo, decimal payMoney)
        {
            // Returns true only when a non-zero amount was paid in TZXPayWindow under ddNo. A zero
            // amount returns false without opening any window.
            if (payMoney == 0)
            {
                return false;
            }
            TZXPayWindow tzxPayWindow = TzxPayManager.Instance.initTzxPayWindow();
            if (tzxPayWindow == null)
            {
                return false;
            }
            tzxPayWindow.m_payMoney = payMoney;
            tzxPayWindow.m_InCheckout = false;
            tzxPayWindow.currentBillsNo = ddNo;
            tzxPayWindow.Owner = this;
            tzxPayWindow.ShowDialog();
            if (!tzxPayWindow.isPaySuccess)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// 收银方式编号（base_cashier_way.v_no 为数字编号）：按押金参数的取值转换后取其文字与 v_no 比较，故不列成员
    /// </summary>
    public enum ECashierWayCode
    {
    }
}

/*
 * A front-desk dialog that gathers hand cards into a pending grid and then, on Save, sends each
 * one out through HandInfoManager.SendOutHand, or opens a table directly when only a room number
 * is entered. The caller sets the public fields (m_handType, m_handModel, m_strRoomNo,
 * m_DataGridModelList, isGuestRoomSendHand) before the window loads, because Window_Loaded and
 * CheckHandAndRoomNo read them to prefill inputs or adopt a preloaded grid. CheckCheckoutInfo is
 * the single path that turns the typed hand, room, deposit, staff, member, ticket and pending item
 * into a grid row. The pending item is held in m_ItemModel, m_GoodsModel or m_SalePackageModel,
 * with itemType choosing which one, and these are cleared once a row takes them. Deposits are
 * collected through the TzxPay payment window under a bill number that is shared with the send-out
 * call and the receipt. Smart cabinet lock cards are written before any hand is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.ThirdParty;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Modules.Classes;
using VeltaVia.Modules.StaticVariables;
using StaticVariables = VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using GarviTro;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using System.Collections.ObjectModel;
using VeltaVia.Modules.EmpManage;
using ElmeVia.Modules.BaseManager;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.TicketManagement;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using ElmeVia.Modules.HandManagers;
using GarviTro.Common;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.ShoeCabinetLock;
using GarviTro.VersionManager;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// SendOutHandWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SendOutHandWindow : WindowBase
    {
        #region 属性
        /// <summary>
        /// Time rule chosen in the combobox; CheckCheckoutInfo copies its pk and name onto the
        /// hand, and the direct table-open path passes it to StartOpenTable.
        /// </summary>
        private base_time_rules _SelectTimeWayData;
        public base_time_rules SelectTimeWayData
        {
            get { return _SelectTimeWayData; }
            set
            {
                _SelectTimeWayData = value;
                this.OnPropertyChanged("SelectTimeWayData");
            }
        }
        /// <summary>
        /// Filled by GetItemsTimeWayData. Double-click editing looks up entries by pk to restore a
        /// row's rule.
        /// </summary>
        private List<base_time_rules> _AllItemsTimeWayData = new List<base_time_rules>(); //时间规则
        public List<base_time_rules> AllItemsTimeWayData
        {
            get { return _AllItemsTimeWayData; }
            set
            {
                _AllItemsTimeWayData = value;
                this.OnPropertyChanged("AllItemsTimeWayData");
            }
        }
        /// <summary>
        /// Defaults to the blank placeholder (pk 0) that GetDestClerkData puts at index 0, so rows
        /// added without a choice carry Yxpk 0 and an empty name rather than null.
        /// </summary>
        private emp_staff_info _SelectDestClerkData;
        public emp_staff_info SelectDestClerkData
        {
            get { return _SelectDestClerkData; }
            set
            {
                _SelectDestClerkData = value;
                this.OnPropertyChanged("SelectDestClerkData");
            }
        }
        /// <summary>
        /// Index 0 is always the blank placeholder entry; the real on-clock staff follow in the
        /// order the employee manager returns them.
        /// </summary>
        private List<emp_staff_info> _AllDestClerkDataList = new List<emp_staff_info>(); //上钟员工
        public List<emp_staff_info> AllDestClerkDataList
        {
            get { return _AllDestClerkDataList; }
            set
            {
                _AllDestClerkDataList = value;
                this.OnPropertyChanged("AllDestClerkDataList");
            }
        }

        /// <summary>
        /// The grid row that the remove, remark, double-click edit, coupon and count +/- handlers
        /// act on. CheckCheckoutInfo selects the newest row after each add.
        /// </summary>
        private ZenrarenDataGridModel _SelectDataGridModel;
        public ZenrarenDataGridModel SelectDataGridModel
        {
            get { return _SelectDataGridModel; }
            set { _SelectDataGridModel = value; this.OnPropertyChanged("SelectDataGridModel"); }
        }
        /// <summary>
        /// Each row is one hand waiting to be sent out. Save walks the rows in insertion order, and
        /// a row leaves only through Remove, double-click editing or a successful coupon send.
        /// </summary>
        private ObservableCollection<ZenrarenDataGridModel> _DataGridModelList = new ObservableCollection<ZenrarenDataGridModel>();
        public ObservableCollection<ZenrarenDataGridModel> DataGridModelList
        {
            get { return _DataGridModelList; }
            set { _DataGridModelList = value; this.OnPropertyChanged("DataGridModelList"); }
        }

        /// <summary>
        /// Group number shared by every hand sent in one batch. It is filled from
        /// HandManager.GetHandGroup when empty; in MergeHandSplit mode it is taken from the first
        /// preloaded row.
        /// </summary>
        private string _LabGroup = "";
        public string LabGroup
        {
            get { return _LabGroup; }
            set { _LabGroup = value; this.OnPropertyChanged("LabGroup"); }
        }

        /// <summary>
        /// Only deposit-capable payment methods, as returned by GetDepositCashierWay.
        /// </summary>
        private List<base_cashier_way> _CashierWayList = new List<base_cashier_way>();
        public List<base_cashier_way> CashierWayList
        {
            get { return _CashierWayList; }
            set { _CashierWayList = value; this.OnPropertyChanged("CashierWayList"); }
        }
        /// <summary>
        /// Copied into each new row only when the payment combobox has a selection, so a row can
        /// carry a null CashierWay and then skip deposit payment.
        /// </summary>
        private base_cashier_way _SelectCashierWay;
        public base_cashier_way SelectCashierWay
        {
            get { return _SelectCashierWay; }
            set { _SelectCashierWay = value; this.OnPropertyChanged("SelectCashierWay"); }
        }
        #endregion

        #region MyRegion
        /// <summary>
        /// 出手牌操作类型
        /// </summary>
        public HandType m_handType = HandType.SendOutHand;

        /// <summary>
        /// 出手牌
        /// </summary>
        public base_hand_info m_handModel = null;

        /// <summary>
        /// 打开台桌
        /// </summary>
        public string m_strRoomNo = "";
        /// <summary>
        /// 开单操作的商品项目
        /// </summary>
        public base_server_item_info m_ItemModel = null;
        /// <summary>
        /// 开单操作的商品
        /// </summary>
        public base_goods_info m_GoodsModel = null;
        /// <summary>
        /// 开单操作的消费套餐
        /// </summary>
        public sale_package_data m_SalePackageModel = null;

        /// <summary>
        /// 当前操作类型：0：商品项目，1：商品，2：消费套餐
        /// </summary>
        public int itemType = -1;
        /// <summary>
        /// 当前选择的消票的记录
        /// </summary>
        public ticket_record_surface recordModel = null;

        /// <summary>
        /// 出手牌操作对象列表
        /// </summary>
        public ObservableCollection<ZenrarenDataGridModel> m_DataGridModelList = null;

        /// <summary>
        /// 会员资料
        /// </summary>
        public mem_data m_memData = null;
        /// <summary>
        /// Set only when the deposit flag setting is "1"; otherwise it stays 0. btnAdd_Click resets
        /// the deposit box to this value after each add.
        /// </summary>
        public decimal m_i_open_start_deposit_money = 0; //系统开台开局开机押金设置金额（是否开启押金）
        public int m_i_deposit_money_cashier_way = 0; //押金支付方式 0:现金
        /// <summary>
        /// 是否酒店发牌
        /// </summary>
        public bool isGuestRoomSendHand = false;
        #endregion

        #region 构造函数

        /// <summary>
        /// DataContext is the window itself, so the XAML bindings resolve against the properties
        /// above. The version-specific layout is applied here, before Loaded runs, so later
        /// visibility checks already see it.
        /// </summary>
        public SendOutHandWindow()
        {
            InitializeComponent();
            this.DataContext = this;

            UpdateFormStructureForSoftVersion();
        }


        #endregion
        #region 事件

        #region 窗口加载事件
        /// <summary>
        /// Order matters: the staff, time rule and payment lists are filled first, because
        /// CheckHandAndRoomNo can raise the Add button and CheckCheckoutInfo then reads those
        /// selections. The deposit box is also set before that call, so an auto-added row takes the
        /// configured deposit.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridModelList.Clear();
            GetDestClerkData(); //绑定上钟员工
            GetItemsTimeWayData(); //给开单时间规则给赋值
            GetCashierWays(); //绑定可选择的付款方式
            SetFoodWineItem(); //根据配置项目显示配置数量列
            // Hand-only reception and guest-room sending hide both the room input panel and the
            // grid's item name column.
            if (StaticVariables.PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.HandPattern || isGuestRoomSendHand)
            {
                wpHourseInfo.Visibility = Visibility.Collapsed; //如果是开手牌操作 隐藏台桌的文本框
                this.columnItemName.Visibility = Visibility.Collapsed;
            }
            TextBoxOpenBillStaff.Text = StaticVariables.PublicVariables.CurrentUser.v_name; //操作员

            #region 根据参数设置是否开启押金、押金方式、押金金额开关
            // Only the exact string "1" turns on the default opening deposit; any other value,
            // including null, leaves the deposit box untouched.
            string strDepositFlag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_flag);
            if (strDepositFlag == "1" //系统参数中开启开机开台开局押金为开启
                )
            {
                m_i_open_start_deposit_money = GarviTro.Common.DataExtensions.ConvertStringToDecimal(
                    FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.
                        i_open_start_deposit_money));//系统开台开局开机押金设置金额（是否开启押金）
                TextBoxYJMoney.Text = m_i_open_start_deposit_money.ToString();
                int cashierWayIndex;
                // If the payment-way setting does not parse as an int, the combobox keeps whatever
                // GetCashierWays selected and the stored payment way stays 0.
                if (int.TryParse(
                    FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.
                        i_deposit_money_cashier_way), out cashierWayIndex))
                {
                    m_i_deposit_money_cashier_way = cashierWayIndex;//押金支付方式 0:现金
                    // GetCashierWays has already matched the setting to a payment method by v_no.
                    TzxComboBoxCashierWay.SelectedItem = SelectCashierWay;
                }
            }
            #endregion

            #region 查看是否加载锁柜
            CheckHandAndRoomNo();//查看检测锁柜
            #endregion
            #region 查看是否存在智能锁柜 显示界面场景
            decimal lockNo = 0;
            // lockNo is only needed on Save and on card writes; here only the presence of a smart
            // lock matters, and the title tip is hidden without one.
            bool isHasLockCabinet = SmartCabinetLockManagment.HasEnableSmartLock(out lockNo);//查看是否存在智能柜
            if (!isHasLockCabinet)
            {
                lbTitleTip.Visibility = Visibility.Hidden;
            }
            #endregion

            TextBoxOpenBillItemAmount.Text = "1";

            // The coupon button is offered only when sending out hands, not in MergeHandSplit
            // mode.
            if (this.m_handType != HandType.SendOutHand)
            {
                this.TzxButtonExCoupon.Visibility = Visibility.Hidden;
            }

        }
        #endregion

        #region 检测开手牌针对台桌显示
        /// <summary>
        /// Prefills the room from m_strRoomNo, then branches on mode. SendOutHand with a preset
        /// hand fills the hand number and the item bound to its hand type, then may auto-add the
        /// row. MergeHandSplit relabels the buttons and adopts the caller's row list, so
        /// m_DataGridModelList must be non-null in that mode because its Count is read.
        /// </summary>
        private void CheckHandAndRoomNo()//查看检测锁柜
        {
            TextBoxRoomNo.Text = m_strRoomNo;
            switch (m_handType)
            {
                case HandType.SendOutHand:
                    #region 查看手牌锁柜设置和台桌设置检查
                    // A group number is fetched up front so that rows sent in this batch share it;
                    // btnSave_Click fetches one again only if this is still empty.
                    LabGroup = HandManager.Instance.GetHandGroup();//查找最大编码的手牌组号
                    if (this.m_handModel != null)
                    {
                        TextBoxHandNo.Text = this.m_handModel.v_no;
                        var handType = HandManager.Instance.GetHandTypeModel(this.m_handModel.i_type_pk);
                        // A nullable i_goods_pk that is null compares as not greater than 0, so
                        // hand types without a bound item are skipped. When it is positive,
                        // i_item_type must have a value, or .Value throws.
                        if (handType != null && handType.i_goods_pk > 0)
                        {
                            // i_item_type picks the model: 0 loads a service item, 1 goods and 2 a
                            // consumption package, matching the itemType codes. The hand type's
                            // f_goods_amount becomes the quantity.
                            this.itemType = handType.i_item_type.Value;
                            if (handType.i_item_type == 0)
                            {
                                m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(handType.i_goods_pk.Value);
                                if (m_ItemModel != null)
                                {
                                    TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                                    TextBoxOpenBillItemAmount.Text = handType.f_goods_amount.ToString();
                                }
                            }
                            else if (handType.i_item_type == 1)
                            {
                                m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(handType.i_goods_pk.Value);
                                if (m_GoodsModel != null)
                                {
                                    TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                                    TextBoxOpenBillItemAmount.Text = handType.f_goods_amount.ToString();
                                }
                            }
                            else if (handType.i_item_type == 2)
                            {
                                m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(handType.i_goods_pk.Value);
                                if (m_SalePackageModel != null)
                                {
                                    TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                                    TextBoxOpenBillItemAmount.Text = handType.f_goods_amount.ToString();
                                }
                            }
                        }

                        // gridGroupList is collapsed in the MineZo layout, so the preset hand is
                        // auto-added only in other versions.
                        if (this.gridGroupList.Visibility != Visibility.Collapsed)
                        {
                            //是否开启了开机手牌费
                            string strDeposit = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_flag);
                            if (strDeposit != "1")
                            {
                                // Raising Click on the add button runs its handlers as if it were
                                // pressed, so the preset hand goes through CheckCheckoutInfo into
                                // the grid. This is skipped when the opening deposit is on,
                                // leaving the operator to confirm the deposit first.
                                this.TzxButtonExAdd.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                            }
                        }

                    }
                    #endregion
                    break;
                case HandType.MergeHandSplit:
                    this.Title = "修改提成";
                    TzxButtonExAdd.Content = "保存新提成手牌";
                    TzxButtonExRemove.Content = "移除";
                    tzxButtonSave.Content = "保存";
                    // Assigning the caller's collection shares the same instance, so removals made
                    // in this window are visible to the caller.
                    DataGridModelList = this.m_DataGridModelList;
                    if (DataGridModelList.Count > 0)
                    {
                        // All preloaded hands are treated as one group; the first row's group
                        // number becomes the reference that btnRemove_Click compares against.
                        LabGroup = DataGridModelList[0].HandInfoData.v_zuhao_no;
                    }
                    this.WrapPanelLabGroup.Visibility = Visibility.Visible;
                    break;
            }

            TextBoxHandNo.Focus();
        }
        #endregion

        #region 上钟员工绑定
        /// <summary>
        /// 上钟员工绑定
        /// </summary>
        private void GetDestClerkData()
        {
            // Rebuilt on every load: a blank entry with pk 0 comes first so that "no staff" is a
            // selectable choice, followed by the active employees.
            AllDestClerkDataList.Clear();
            emp_staff_info currentUesr = new emp_staff_info();
            currentUesr.pk = 0;
            currentUesr.v_name = "";
            AllDestClerkDataList.Add(currentUesr);
            AllDestClerkDataList.AddRange(GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
            TzxComboBoxEmployee.SelectedIndex = 0;
        }
        /// <summary>
        /// 获取所有时间规则
        /// </summary>
        private void GetItemsTimeWayData()
        {
            AllItemsTimeWayData.Clear();
            AllItemsTimeWayData.AddRange(TimeRulesManager.Instance.GetTimeRulesModelList());
            // The first rule is preselected, so rows get a time rule unless the operator changes
            // it or double-click editing clears it.
            TzxComboBoxTimeMoneyRule.SelectedIndex = 0;
        }
        /// <summary>
        /// 渲染付款对象
        /// </summary>
        private void GetCashierWays()
        {
            // Chooses the default deposit payment from the device setting. Codes "0" to "4" map to
            // fixed v_no values; any other string is matched directly as a v_no, so a setting of
            // "NO07" selects the row whose v_no is "NO07". No match leaves SelectCashierWay null,
            // and a missing setting falls back to the first method.
            CashierWayList = CashierWayManager.Instance.GetDepositCashierWay();
            // With no deposit methods returned, SelectCashierWay keeps its previous value, which
            // is null on first load.
            if (CashierWayList != null && CashierWayList.Count > 0)
            {
                string strListText = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_deposit_money_cashier_way);
                if (strListText != null)
                {
                    switch (strListText)
                    {
                        case "0":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "NO01");//现金
                            break;
                        case "1":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "NO03");//支付宝
                            break;
                        case "2":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "NO05");//微信
                            break;
                        case "3":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "NO13");//刷卡
                            break;
                        case "4":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "NO15");//银联六合一
                            break;
                        default:
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == strListText);//其他
                            break;
                    }
                }
                else
                {
                    SelectCashierWay = CashierWayList.FirstOrDefault();
                }
            }
        }
        #endregion

        #region 保存事件
        /// <summary>
        /// Runs in stages: make sure a group exists, apply version-specific validation, write the
        /// smart cabinet card, then either open a table or send every row, then print deposit
        /// receipts, update the big screen and close. An early return at any stage leaves the
        /// window open. Rows sent before a failed payment stay sent.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string roomHandMessage = null, handMessage = null;
            switch (this.m_handType)
            {
                case HandType.SendOutHand:
                    if (String.IsNullOrEmpty(this.LabGroup))
                    {
                        this.LabGroup = HandManager.Instance.GetHandGroup();//查找最大编码的手牌组号
                    }
                    break;
                case HandType.MergeHandSplit:
                    break;
            }

            switch (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // In MineZo the grid panels are hidden, so Save itself validates the typed hand
                // and adds it as the row through CheckCheckoutInfo before continuing.
                case SoftVersionType.MineZo:
                    if (string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))
                    {
                        MessageBoxHelper.Show("请输入手牌号", "提示");
                        return;
                    }
                    if (!CheckCheckoutInfo())
                    {
                        return;
                    }
                    break;
                case SoftVersionType.LannoTor:
                    break;
                default:
                    break;
            }
            #region 看是否安装智能锁柜
            decimal lockNo = 0;
            bool isHasLockCabinet = SmartCabinetLockManagment.HasEnableSmartLock(out lockNo);//查看是否存在智能柜
            // With a smart lock present exactly one row is allowed, because one card write and one
            // cabinet open go with one hand.
            if (isHasLockCabinet)
            {
                if (DataGridModelList.Count > 1)
                {
                    MessageBoxHelper.Show("请选择1个手牌进行储物柜开柜操作", "提示");
                    return;
                }
                var m_dataGridModel = DataGridModelList.FirstOrDefault();
                if (m_dataGridModel == null || m_dataGridModel.HandInfoData == null)
                {
                    MessageBoxHelper.Show("请选择一个手牌进行储物柜开柜操作", "提示");
                    return;
                }
                // The hand is re-read by number from storage so the current cabinet lock binding
                // is checked, not the copy held in the row.
                var model = HandManager.Instance.GetNoHandModel(m_dataGridModel.HandInfoData.v_no);
                if (model == null)
                {
                    MessageBoxHelper.Show("获取手牌信息失败", "提示");
                    return;
                }
                // Only hands bound to a cabinet lock get a card written and a locker opened;
                // unbound hands carry on without a lock step.
                if (!string.IsNullOrEmpty(model.v_cabinet_lock_isn))
                {
                    string cabinetLockNoDevice = "操作员[" + StaticVariables.PublicVariables.CurrentUser.v_name + "]手牌[" + model.v_name + "]开柜";//柜子开柜指令
                    string uniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                    // An empty code from the device aborts the save before anything is logged or
                    // written.
                    if (string.IsNullOrEmpty(uniqueCode))
                    {
                        MessageBoxHelper.Show("获取服务器的唯一身份标识失败", "提示");
                        return;
                    }
                    SystemLogger.InsertLoggerToSystem("智能锁柜", cabinetLockNoDevice);
                    //构建生成写入锁柜客户卡号
                    bool isWrite = WriteLockCabinet(model, lockNo);
                    // A failed card write cancels the whole save, so no hand is sent out without
                    // its locker card.
                    if (!isWrite)
                    {
                        MessageBoxHelper.Show("写入锁柜卡号失败，取消牌操作，请检查设备是否接入", "提示");
                        return;
                    }
                    ShoeCabinetLockManagment.OpenOnlineShoeLock(model.v_no, true);
                }
            }


            #endregion

            // A room number with no hand number means a table operation. Rows already in the grid
            // are sent with their own data; with no rows the table is opened directly.
            if (!string.IsNullOrEmpty(TextBoxRoomNo.Text.Trim()) && string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))//开台
            {
                #region 直接开台
                // This branch sends rows that were added with a room filled in, while the hand box
                // was emptied after adding.
                if (DataGridModelList.Count > 0 && DataGridModelList != null)
                {
                    // In this branch any idle row with a payment method counts toward the
                    // one-deposit limit, whatever the method's payment type.
                    if (DataGridModelList.Where(m => m.CashierWay != null && m.HandInfoData.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian).ToList().Count > 1)
                    {
                        MessageBoxHelper.ShowWarning("每次只能为一个闲置手牌收取押金", "提示");
                        return;
                    }
                    foreach (var item in DataGridModelList)
                    {
                        // A new bill number per row, handed to both the payment window and
                        // SendOutHand, so the deposit and the sent hand refer to the same bill.
                        string billsNo = OrderBillManager.createOrderNo();
                        // The payment window opens only for an idle hand with a deposit-type
                        // method and a positive deposit; other rows are sent without taking
                        // payment.
                        if (item.HandInfoData.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian &&
    item.CashierWay != null && item.CashierWay.i_payment_type == (int)PublicVariables.TzxPayType.TpayDeposit && item.YajinMoney > 0)
                        {
                            TzxPayManager payManager = TzxPayManager.Instance;
                            var PayWindow = payManager.initTzxPayWindow();
                            // A null pay window or a failed payment returns at once; rows
                            // processed in earlier iterations have already been sent.
                            if (PayWindow == null)
                            {
                                return;
                            }
                            PayWindow.m_payMoney = item.YajinMoney;
                            PayWindow.m_InCheckout = false;
                            PayWindow.currentBillsNo = billsNo;
                            PayWindow.Owner = this;
                            PayWindow.ShowDialog();
                            if (!PayWindow.isPaySuccess)
                            {
                                return;
                            }
                        }
                        // SendOutHand reports its result through the ref message, which is shown
                        // after each row, so several rows produce several prompts.
                        HandInfoManager.SendOutHand(item, LabGroup, ref roomHandMessage, billsNo);
                        MessageBoxHelper.Show(roomHandMessage, "提示");
                    }
                }
                else
                {
                    //开台
                    base_room_Info model = RoomInfoManager.Instance.getCzzlLbModelByNo(TextBoxRoomNo.Text.Trim());
                    if (model == null)
                    {
                        MessageBoxHelper.ShowWarning("该台桌不存在，无法进行开台操作", "提示");
                        return;
                    }
                    // Only a free (TableStateKongXian) table can be opened directly.
                    if (model.i_status != (int)RoomTableState.TableStateKongXian)
                    {
                        MessageBoxHelper.ShowWarning("该台桌不是闲置状态，无法开台", "提示");
                        return;
                    }
                    //酒店发牌的时候判断房间类型是否属于房间租赁（酒店返牌的时候先返牌再返款）
                    var roomType = RoomInfoManager.Instance.GetRoomTypeModel(model.i_czlx_pk.Value);
                    if (roomType != null && roomType.i_guest_room_rule_pk > 0)
                    {
                        model = null;
                        MessageBoxHelper.ShowWarning("该台桌为客房，无法直接开台", "提示");
                        return;
                    }
                    // Created before payment so the deposit payment and StartOpenTable share the
                    // same bill number.
                    string orderNo = OrderBillManager.createOrderNo();
                    // The deposit is taken only when the selected method is deposit-type and the
                    // box holds a positive amount; otherwise the table opens with the typed
                    // deposit amount recorded but nothing collected.
                    if (SelectCashierWay != null && SelectCashierWay.i_payment_type == (int)PublicVariables.TzxPayType.TpayDeposit && TextBoxYJMoney.InputValue > 0)
                    {
                        TzxPayManager payManager = TzxPayManager.Instance;
                        var PayWindow = payManager.initTzxPayWindow();
                        if (PayWindow == null)
                        {
                            return;
                        }
                        PayWindow.m_payMoney = TextBoxYJMoney.InputValue;
                        PayWindow.m_InCheckout = false;
                        PayWindow.currentBillsNo = orderNo;
                        PayWindow.Owner = this;
                        PayWindow.ShowDialog();
                        if (!PayWindow.isPaySuccess)
                        {
                            return;
                        }
                    }
                    // Carries the table, staff, member, time rule, remark, pending item, deposit
                    // and payment method to StartOpenTable in one object.
                    StartOpenTableClass methodParameterStartTable = new StartOpenTableClass();
                    methodParameterStartTable.roomInfo = model;
                    methodParameterStartTable.yxEmpModel = SelectDestClerkData;
                    methodParameterStartTable.member = m_memData;
                    methodParameterStartTable.timeRulesModel = SelectTimeWayData;
                    methodParameterStartTable.strMark = TextBoxMark.Text;
                    methodParameterStartTable.strBillNo = orderNo;//单号需要保持一致
                    methodParameterStartTable.serverItemModel = m_ItemModel;
                    methodParameterStartTable.goodsItemModel = m_GoodsModel;
                    methodParameterStartTable.packageItemModel = m_SalePackageModel;
                    methodParameterStartTable.depositMoney = TextBoxYJMoney.InputValue;
                    methodParameterStartTable.paymentMethod = SelectCashierWay;
                    TableInfoManager.StartOpenTable(methodParameterStartTable);
                }
                #endregion
            }
            else
            {
                // Sending hands requires at least one row; a typed hand number alone is not sent
                // unless it was added first, or unless MineZo added it above.
                if (DataGridModelList.Count == 0 || DataGridModelList == null)
                {
                    MessageBoxHelper.ShowWarning("请先添加手牌信息", "提示");
                    return;
                }
                // Here only rows whose method is deposit-type count toward the one-deposit limit.
                if (DataGridModelList.Where(m => m.CashierWay != null && m.CashierWay.i_payment_type == (int)PublicVariables.TzxPayType.TpayDeposit && m.HandInfoData.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian).ToList().Count > 1)
                {
                    MessageBoxHelper.ShowWarning("每次只能为一个闲置手牌收取押金", "提示");
                    return;
                }
                foreach (var item in DataGridModelList)
                {

                    string billsNo = OrderBillManager.createOrderNo();
                    if (item.HandInfoData.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian &&
item.CashierWay != null && item.CashierWay.i_payment_type == (int)PublicVariables.TzxPayType.TpayDeposit && item.YajinMoney > 0)
                    {
                        TzxPayManager payManager = TzxPayManager.Instance;
                        var PayWindow = payManager.initTzxPayWindow();

                        if (PayWindow == null)
                        {
                            return;
                        }

                        PayWindow.m_payMoney = item.YajinMoney;
                        PayWindow.m_InCheckout = false;
                        PayWindow.currentBillsNo = billsNo;
                        PayWindow.Owner = this;
                        PayWindow.ShowDialog();
                        if (!PayWindow.isPaySuccess)
                        {
                            return;
                        }
                    }
                    // Each row is sent with the shared LabGroup; the message comes back by ref and
                    // is shown once per row.
                    HandInfoManager.SendOutHand(item, LabGroup, ref handMessage, billsNo);
                    MessageBoxHelper.Show(handMessage, "提示");
                }
            }
            // Receipts are printed for every row with a positive deposit, whichever branch ran.
            // The hand is re-read after sending so the receipt reflects the stored state.
            if (DataGridModelList.Count > 0 && DataGridModelList != null)
            {
                foreach (var item in DataGridModelList)
                {
                    if (item.YajinMoney > 0)
                    {
                        var HandInfoModel = HandManager.Instance.GetNoHandModel(item.HandInfoData.v_no);
                        if (HandInfoModel != null)
                        {
                            sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
                            Dictionary<string, Object> data = new Dictionary<string, object>();
                            data.Add("handmodel", HandInfoModel);
                            data.Add("m_Money", item.YajinMoney);
                            data.Add("shopInfo", shopInfoModel);
                            // The null-conditional pk puts null in the receipt data when a row has
                            // no payment method.
                            data.Add("cashierway", item.CashierWay?.pk);
                            ElmeVia.Modules.PrintManagerHelper.PrintManager.OpenTableDepositPrint(
                                QuaviNex.Common.JsonHelper.ToJson(data));
                        }
                    }
                }
            }

            // When the single-point setting is "1", the first row's freshly loaded hand is pushed
            // to the big screen; with no rows, for example after a direct table open, null is
            // pushed.
            string strDeposit = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_hand_Single_Point);
            if (strDeposit != null && strDeposit == "1")
            {
                //发送大屏幕数据
                if (this.DataGridModelList != null && this.DataGridModelList.Count > 0)
                {
                    var handmodel = HandManager.Instance.GetHandModel(this.DataGridModelList[0].HandInfoData.pk);
                    OperateShowManager.HandConsumptionBooked(handmodel);
                }
                else
                {
                    OperateShowManager.HandConsumptionBooked(null);
                }
            }
            this.Close();
        }

        /// <summary>
        /// Adds the typed hand as a row through CheckCheckoutInfo, then logs and resets the inputs
        /// for the next hand. The room returns to m_strRoomNo and the deposit to the configured
        /// default, so consecutive hands keep the same table and default deposit.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckCheckoutInfo())
            {
                return;
            }
            string messag = string.Format("操作员[{0}]{1},添加牌信息。台桌：{2}，手牌：{3}，押金：{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, TextBoxHandNo.Text, TextBoxRoomNo.Text, TextBoxYJMoney.Text);
            SystemLogger.InsertLoggerToSystem(Constants.HandOperationLog, messag);
            TextBoxHandNo.Text = "";
            TextBoxRoomNo.Text = m_strRoomNo;
            TextBoxYJMoney.Text = m_i_open_start_deposit_money.ToString();
            TextBoxMark.Text = "";
            textBoxMember.Text = "";
            this.recordModel = null;
            TextBoxHandNo.Focus();
            m_memData = null;//会员资料
            // The time rule combobox goes back to its first entry so each new hand starts from the
            // default rule.
            if (AllItemsTimeWayData != null)
            {
                TzxComboBoxTimeMoneyRule.SelectedIndex = 0;
            }
        }
        #endregion

        #region 验证手牌关联台桌
        /// <summary>
        /// Validates the typed hand and optional room, rejects duplicates, applies the mode's
        /// status rules, writes room, time rule and remark onto the hand model, then builds and
        /// appends a grid row. Returns true only when a row was added, and clears the pending item
        /// afterwards.
        /// </summary>
        private bool CheckCheckoutInfo()
        {
            if (string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))
            {
                MessageBoxHelper.ShowWarning("请输入手牌号", "提示");
                return false;
            }
            // Hands are looked up by their number; the same number always resolves to the same
            // stored hand, which the duplicate check relies on.
            var handModel = HandManager.Instance.GetNoHandModel(TextBoxHandNo.Text.Trim());
            if (handModel == null)
            {
                MessageBoxHelper.ShowWarning("该手牌不存在，无法进行牌操作", "提示");
                return false;
            }
            base_room_Info roomModel = null;
            // The room is optional. When given, it must exist, must not be occupied (ZaiZhu) and
            // must not be a guest-room type.
            if (!string.IsNullOrEmpty(TextBoxRoomNo.Text.Trim()))
            {
                roomModel = RoomInfoManager.Instance.getCzzlLbModelByNo(TextBoxRoomNo.Text.Trim());
                if (roomModel == null)
                {
                    MessageBoxHelper.ShowWarning("该台桌不存在，无法进行开台操作", "提示");
                    return false;
                }
                if (roomModel.i_status == (int)RoomTableState.TableStateZaiZhu)
                {
                    MessageBoxHelper.ShowWarning("该台桌正在被使用，无法关联手牌", "提示");
                    return false;
                }
                var roomType = RoomInfoManager.Instance.GetRoomTypeModel(roomModel.i_czlx_pk.Value);
                if (roomType != null && roomType.i_guest_room_rule_pk > 0)
                {
                    roomModel = null;
                    MessageBoxHelper.ShowWarning("该台桌为客房，无法关联手牌", "提示");
                    return false;
                }
            }
            // Duplicates are detected by hand pk, so the same hand cannot appear twice in the
            // batch.
            if (DataGridModelList.ToList().Where(e => e.HandInfoData.pk == handModel.pk).ToList().Count > 0)
            {
                MessageBoxHelper.ShowWarning("该手牌已经添加", "提示");
                return false;
            }
            switch (m_handType)
            {
                case HandType.SendOutHand:
                    // Sending out requires an idle hand; the remark is taken from the box at add
                    // time.
                    if (handModel.i_status != (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian)
                    {
                        MessageBoxHelper.ShowWarning("该手牌不是闲置状态，无法进行牌操作", "提示");
                        return false;
                    }
                    handModel.v_remark = TextBoxMark.Text.Trim();
                    if (roomModel != null)
                    {
                        // Guest-room sending records the room in i_guest_room_pk and leaves
                        // i_room_pk as it was; normal sending sets i_room_pk.
                        if (isGuestRoomSendHand)
                        {
                            handModel.i_guest_room_pk = roomModel.pk;
                            handModel.v_room_name = roomModel.v_name;
                            handModel.v_room_no = roomModel.v_no;
                        }
                        else
                        {
                            handModel.i_room_pk = roomModel.pk;
                            handModel.v_room_name = roomModel.v_name;
                            handModel.v_room_no = roomModel.v_no;
                        }
                    }

                    if (SelectTimeWayData != null)
                    {
                        handModel.i_jfgz_pk = SelectTimeWayData.pk;
                        handModel.v_jfgz_name = SelectTimeWayData.v_name;
                    }

                    break;
                case HandType.MergeHandSplit:
                    // MergeHandSplit rejects the two hand_info_status values, and in lobby
                    // reception it also rejects idle hands that were never sent out.
                    if (handModel.i_status == (int)hand_info_status.GuestRoomNoUse || handModel.i_status == (int)hand_info_status.WholeRoomUse)
                    {
                        MessageBoxHelper.ShowWarning("该手牌当前状态无法修改提成", "提示");
                        return false;
                    }
                    if (StaticVariables.PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.HandLobbyPattern &&
                        handModel.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian
                        )
                    {
                        MessageBoxHelper.ShowWarning("该手牌未出牌，无法修改提成", "提示");
                        return false;
                    }
                    if (roomModel != null)
                    {
                        // An in-use hand already tied to a different table is moved only if the
                        // operator confirms; declining keeps its old room. Hands not in use also
                        // take the current time rule and remark.
                        bool isCoverRoomInfo = true;
                        if (handModel.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong)
                        {
                            if (handModel.i_room_pk > 0 && handModel.i_room_pk != roomModel.pk)
                            {
                                isCoverRoomInfo = MessageBoxHelper.ShowQuestion("该手牌已经存在其他台桌,是否覆盖原有台桌", "提示");
                            }
                        }
                        else
                        {
                            if (SelectTimeWayData != null)
                            {
                                handModel.i_jfgz_pk = SelectTimeWayData.pk;
                                handModel.v_jfgz_name = SelectTimeWayData.v_name;
                            }
                            handModel.v_remark = TextBoxMark.Text.Trim();
                        }

                        if (isCoverRoomInfo)
                        {
                            handModel.i_room_pk = roomModel.pk;
                            handModel.v_room_name = roomModel.v_name;
                            handModel.v_room_no = roomModel.v_no;
                        }
                    }
                    break;
            }
            ZenrarenDataGridModel gridModel = new ZenrarenDataGridModel();
            gridModel.HandInfoData = handModel;
            // The deposit is read from the numeric box at add time, so later edits to the box do
            // not change rows already added.
            gridModel.YajinMoney = Convert.ToDecimal(TextBoxYJMoney.InputValue);
            if (SelectDestClerkData != null)
            {
                gridModel.Yxpk = SelectDestClerkData.pk;
                gridModel.YxName = SelectDestClerkData.v_name;
            }
            if (TzxComboBoxCashierWay.SelectedItem != null)
            {
                gridModel.CashierWay = SelectCashierWay;
            }
            gridModel.MemData = m_memData;
            // itemType picks which pending model is copied. The matching model must be non-null
            // whenever itemType is 0, 1 or 2, because its v_name is read directly.
            if (itemType == 0)
            {
                gridModel.ServerItem = m_ItemModel;
                gridModel.MpItemName = m_ItemModel.v_name;
            }
            else if (itemType == 1)
            {
                gridModel.GoodsItem = m_GoodsModel;
                gridModel.MpItemName = m_GoodsModel.v_name;
            }
            else if (itemType == 2)
            {
                gridModel.PackageItem = m_SalePackageModel;
                gridModel.MpItemName = m_SalePackageModel.v_name;

            }

            // Any written-off ticket chosen through OnWrittenOffClick goes with this row, and its
            // goods name is looked up for display.
            gridModel.RecordItem = this.recordModel;
            if (this.recordModel != null)
            {
                var ticketModel = TicketInfoManager.Instance.GetTicketInforModel(this.recordModel.i_ticket_info_surface_pk.Value);
                if (ticketModel != null)
                {
                    gridModel.TicketName = ticketModel.v_goods_name;
                }
            }
            // The quantity box value is stored as ServerItemAmount regardless of which kind of
            // item is pending.
            gridModel.ServerItemAmount = TextBoxOpenBillItemAmount.InputValue;
            gridModel.OpenBillingStaffName = StaticVariables.PublicVariables.CurrentUser.v_name;
            DataGridModelList.Add(gridModel);
            if (DataGridModelList != null && DataGridModelList.Count > 0)
            {
                // The newest row becomes the selection so the remark, +/- and coupon actions
                // target it at once.
                SelectDataGridModel = DataGridModelList[DataGridModelList.Count - 1];
            }
            // Clears the pending item so the next hand does not inherit it; the quantity returns
            // to 1.
            m_ItemModel = null;
            m_GoodsModel = null;
            m_SalePackageModel = null;
            itemType = -1;
            TextBoxOpenBillItem.Text = "";
            TextBoxOpenBillItemAmount.Text = "1";
            return true;
        }


        #endregion

        #region 移除操作
        /// <summary>
        /// Takes the selected row out of the batch. In MergeHandSplit, an in-use hand that belonged
        /// to the current group is also given a new group number and saved at once, so that change
        /// persists even if the dialog is never saved.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataGridModel == null)
            {
                MessageBoxHelper.ShowWarning("请选择要移除的手牌信息", "提示");
                return;
            }
            switch (m_handType)
            {
                case HandType.SendOutHand:
                    string messag = string.Format("操作员[{0}]{1},移除牌信息。手牌：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectDataGridModel.HandInfoData.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.HandOperationLog, messag);
                    DataGridModelList.Remove(SelectDataGridModel);
                    break;
                case HandType.MergeHandSplit:
                    var handInfoModel = SelectDataGridModel.HandInfoData;
                    DataGridModelList.Remove(SelectDataGridModel);
                    //删除
                    string messag2 = string.Format("操作员[{0}]{1},移除牌信息。手牌：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.HandOperationLog, messag2);
                    // Only hands still in use and still in this dialog's group are regrouped;
                    // hands from other groups are just dropped from the grid.
                    if (handInfoModel.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong && handInfoModel.v_zuhao_no == LabGroup)
                    {
                        handInfoModel.v_zuhao_no = HandManager.Instance.GetHandGroup();
                        HandManager.Instance.UpdateHand(handInfoModel);
                        string mesagk2 = string.Format("操作员[{0}]{1},修改手牌牌组信息。手牌：{2},新组号：{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handInfoModel.v_no, handInfoModel.v_zuhao_no);
                        SystemLogger.InsertLoggerToSystem(Constants.HandOperationLog, mesagk2);
                    }
                    break;
            }
        } 
        #endregion
        #endregion
        /// <summary>
        /// 根据版本界面
        /// </summary>
        private void UpdateFormStructureForSoftVersion()
        {
            switch (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.MineZo:
                    this.gridGroup.Visibility = Visibility.Collapsed;
                    this.wpHourseInfo.Visibility = Visibility.Collapsed;
                    this.gridGroupList.Visibility = Visibility.Collapsed;
                    this.Height -= 210;
                    break;
                case SoftVersionType.LannoTor:
                    break;
                default:
                    break;
            }
        }
        #region 锁柜开柜写入手牌信息
        /// <summary>
        /// Builds a card code from the current local time formatted as yyyyMMddHHmmss, read as a
        /// decimal, plus the lock number i. For example, if the formatted time reads as T and i is
        /// 5, the code is the decimal T+5 as a string. Success requires the device to return
        /// exactly the hand's v_cabinet_lock_isn. The code is then stored on the passed hand and on
        /// a freshly loaded copy saved through UpdateHand.
        /// </summary>
        private bool WriteLockCabinet(base_hand_info e, decimal i)
        {
            bool Wreturn = false;

            //开始时间加开柜时间
            decimal dtSecond = decimal.Parse(DateTime.Now.ToString("yyyyMMddHHmmss")) + i;
            string uniqueCode = dtSecond.ToString();
            string writeCardNo = SmartCabinetLockManagment.WriteCabinetLockCode(uniqueCode);//写入锁柜卡
            string messagestr = "";
            // A null or empty return, or a card number that differs from the hand's bound lock,
            // counts as failure and leaves both hand models unchanged.
            if (!string.IsNullOrEmpty(writeCardNo) && writeCardNo == e.v_cabinet_lock_isn)
            {
                Wreturn = true;
                e.v_cabinet_lock_card_isn = uniqueCode;
                messagestr = "操作员[" + StaticVariables.PublicVariables.CurrentUser.v_name + "]手牌[" + e.v_name + "]写入锁柜卡号：" + uniqueCode;
                SystemLogger.InsertLoggerToSystem("智能锁柜", messagestr);
                var model = HandManager.Instance.GetHandModel(e.pk);
                if (model != null)
                {
                    model.v_cabinet_lock_card_isn = uniqueCode;
                    HandManager.Instance.UpdateHand(model);
                    messagestr = "操作员[" + StaticVariables.PublicVariables.CurrentUser.v_name + "]更新手牌锁柜卡号：" + uniqueCode;
                    SystemLogger.InsertLoggerToSystem("智能锁柜", messagestr);
                }
            }
            else
            {
                messagestr = "操作员[" + StaticVariables.PublicVariables.CurrentUser.v_name + "]手牌[" + e.v_name + "]写入锁柜卡号失败：" + writeCardNo;
            }
            // On failure this is the only log entry; on success it logs the update message a
            // second time after the entries above.
            SystemLogger.InsertLoggerToSystem("智能锁柜", messagestr);
            return Wreturn;
        }
        #endregion

        #region 选择台桌号按钮
        /// <summary>
        /// Opens the room picker modally and copies its SelectRoomNo into the room box after it
        /// closes, whatever that property holds at that point.
        /// </summary>
        private void btnSelectRoom_Click(object sender, RoutedEventArgs e)
        {
            RoomStateWindow SurfaceWindow = new RoomStateWindow();
            SurfaceWindow.Owner = this;
            SurfaceWindow.isSelectRoom = false;
            SurfaceWindow.Title = "选择台桌";
            SurfaceWindow.ShowDialog();
            TextBoxRoomNo.Text = SurfaceWindow.SelectRoomNo;
        } 
        #endregion
        #region 选择其他消费项目
        /// <summary>
        /// Sets the pending item from the selector. The result's type (0, 1 or 2) becomes itemType,
        /// and a found model clears the other two kinds. A cancelled selector, signalled by a null
        /// result, clears every pending item.
        /// </summary>
        private void btnSelectOtherItem_Click(object sender, RoutedEventArgs e)
        {
            ServeCommoditySelect ServeItemWindowWindow = new ServeCommoditySelect();
            ServeItemWindowWindow.Isbealone = true;
            ServeItemWindowWindow.Owner = this;
            ServeItemWindowWindow.ShowDialog();
            if (ServeItemWindowWindow.m_currentSelectpk != null)
            {
                this.itemType = ServeItemWindowWindow.m_currentSelectpk.type;
                if (ServeItemWindowWindow.m_currentSelectpk.type == 0)
                {
                    m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(ServeItemWindowWindow.m_currentSelectpk.pk);
                    if (m_ItemModel != null)
                    {
                        m_GoodsModel = null;
                        m_SalePackageModel = null;
                        TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                    }
                }
                else if (ServeItemWindowWindow.m_currentSelectpk.type == 1)
                {
                    m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(ServeItemWindowWindow.m_currentSelectpk.pk);
                    if (m_GoodsModel != null)
                    {
                        m_SalePackageModel = null;
                        m_ItemModel = null;
                        TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                    }
                }
                else if (ServeItemWindowWindow.m_currentSelectpk.type == 2)
                {
                    m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(ServeItemWindowWindow.m_currentSelectpk.pk);
                    if (m_SalePackageModel != null)
                    {
                        m_ItemModel = null;
                        m_GoodsModel = null;
                        TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                    }
                }
            }
            else
            {
                m_ItemModel = null;
                m_GoodsModel = null;
                m_SalePackageModel = null;
                itemType = -1;
                TextBoxOpenBillItem.Text = "";
            }
        }
        #endregion

        #region 检测链台桌编号、手牌的数据来兼容检测开台
        /// <summary>
        /// Enter in the hand box drives scanning. An empty box saves if rows exist, or warns
        /// otherwise. Scanning the last-added hand again saves. Any other hand fills the pending
        /// item from its hand type, but only if none of that kind is already chosen, and is then
        /// added.
        /// </summary>
        private void TextBoxHandNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is ignored when the grid is collapsed, which is the MineZo layout.
            if (gridGroupList.Visibility == Visibility.Collapsed) return;
            if (e.Key == Key.Return)
            {
                switch (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.MineZo:
                        tzxButtonSave.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                        break;
                    case SoftVersionType.LannoTor:
                    // The arithmetic on the enum covers the two values after LannoTor with the
                    // same handling.
                    case SoftVersionType.LannoTor + 1:
                    case SoftVersionType.LannoTor + 2:
                        if (string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))
                        {
                            if (DataGridModelList != null && DataGridModelList.Count > 0)
                            {
                                tzxButtonSave.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                            }
                            else
                            {
                                MessageBoxHelper.ShowWarning("请输入手牌号", "提示");
                            }
                            return;
                        }
                        var handModel = HandManager.Instance.GetNoHandModel(TextBoxHandNo.Text.Trim());
                        if (handModel == null)
                        {
                            MessageBoxHelper.ShowWarning("该手牌不存在，无法进行牌操作", "提示");
                            return;
                        }
                        // Comparing against the last row by pk lets a repeated scan act as
                        // confirmation instead of tripping the duplicate warning in
                        // CheckCheckoutInfo.
                        if (DataGridModelList != null && DataGridModelList.Count > 0)
                        {
                            var model = DataGridModelList.Last();
                            if (handModel.pk == model.HandInfoData.pk)
                            {
                                tzxButtonSave.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                return;
                            }
                        }
                        // itemType is overwritten only when the hand type has a bound item;
                        // otherwise an item chosen earlier stays pending.
                        var handType = HandManager.Instance.GetHandTypeModel(handModel.i_type_pk);
                        if (handType != null && handType.i_goods_pk > 0)
                        {
                            this.itemType = handType.i_item_type.Value;
                        }
                        if (m_ItemModel == null && itemType == 0)
                        {
                            if (handType != null && handType.i_goods_pk > 0)
                            {
                                var itemModel = GoodsManagement.Instance.GetServiceItemModel((int)handType.i_goods_pk);
                                if (itemModel != null)
                                {
                                    this.m_ItemModel = itemModel;
                                    this.itemType = 0;
                                }
                            }
                        }
                        else if (m_GoodsModel == null && itemType == 1)
                        {
                            if (handType != null && handType.i_goods_pk > 0)
                            {
                                var goodsModel = GoodsManagement.Instance.GetGoodsModel((int)handType.i_goods_pk);
                                if (goodsModel != null)
                                {
                                    this.m_GoodsModel = goodsModel;
                                    this.itemType = 1;
                                }
                            }
                        }
                        else if (m_SalePackageModel == null && itemType == 2)
                        {
                            if (handType != null && handType.i_goods_pk > 0)
                            {
                                var pkgModel = MarketingProgramManager.Instance.GetPackageDataModel((int)handType.i_goods_pk);
                                if (pkgModel != null)
                                {
                                    this.m_SalePackageModel = pkgModel;
                                    this.itemType = 2;
                                }
                            }
                        }
                        // The add button's handlers then run CheckCheckoutInfo, which copies and
                        // clears the pending item just loaded.
                        this.TzxButtonExAdd.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region 先读取手牌效验手牌有效性
        /// <summary>
        /// Identifies a hand and loads the item bound to its hand type into the pending fields,
        /// without adding a row. Without a smart lock the typed number is used; with one, the card
        /// code read from the device is used to find the hand through GetLockHandModel.
        /// </summary>
        private void btnReadHand_Click(object sender, RoutedEventArgs e)
        {
            #region 后续读取卡中信息查询是否能出牌
            base_hand_info handInfo = null;
            #region 通过磁卡到的卡号直接查询对应手牌的状态或是传参退牌
            decimal lockNo = 0;
            bool isHasLockCabinet = SmartCabinetLockManagment.HasEnableSmartLock(out lockNo);//查看是否存在智能柜
            if (!isHasLockCabinet)
            {
                if (string.IsNullOrEmpty(TextBoxHandNo.Text.Trim()))
                {
                    MessageBoxHelper.ShowWarning("请输入手牌号", "提示");
                    return;
                }
                handInfo = HandManager.Instance.GetNoHandModel(TextBoxHandNo.Text.Trim());
                if (handInfo == null)
                {
                    MessageBoxHelper.ShowWarning("手牌[" + TextBoxHandNo.Text.Trim() + "]不存在", "提示");
                    return;
                }
            }
            else
            {
                string cabinetLockNoDevice = SmartCabinetLockManagment.GetCabinetLockUniqueCode();//是通过读取的卡号去查询的模糊键值查询
                if (string.IsNullOrEmpty(cabinetLockNoDevice))
                {
                    MessageBoxHelper.ShowWarning("读取锁柜卡号失败", "提示");
                    return;
                }

                handInfo = HandManager.Instance.GetLockHandModel(cabinetLockNoDevice);
                if (handInfo == null)
                {
                    MessageBoxHelper.ShowWarning("未找到锁柜卡号对应的手牌[" + TextBoxHandNo.Text.Trim() + "]", "提示");
                    return;
                }
            }

            #endregion 通过磁卡到的卡号直接查询对应手牌的状态或是传参退牌
            // Same mapping as in CheckHandAndRoomNo: i_item_type 0, 1 or 2 loads a service item,
            // goods or package, and f_goods_amount becomes the quantity.
            var type = HandManager.Instance.GetHandTypeModel(handInfo.i_type_pk);
            if (type != null && type.i_goods_pk > 0)
            {
                this.itemType = type.i_item_type.Value;
                if (type.i_item_type == 0)
                {
                    m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(type.i_goods_pk.Value);
                    if (m_ItemModel != null)
                    {
                        TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                        TextBoxOpenBillItemAmount.Text = type.f_goods_amount.ToString();
                    }
                }
                else if (type.i_item_type == 1)
                {
                    m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(type.i_goods_pk.Value);
                    if (m_GoodsModel != null)
                    {
                        TextBoxOpenBillItem.Text = m_GoodsModel.v_name;

                        TextBoxOpenBillItemAmount.Text = type.f_goods_amount.ToString();
                    }
                }
                else if (type.i_item_type == 2)
                {
                    m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(type.i_goods_pk.Value);
                    if (m_SalePackageModel != null)
                    {
                        TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                        TextBoxOpenBillItemAmount.Text = type.f_goods_amount.ToString();
                    }
                }
            }
            #endregion
        }
        #endregion

        #region 备注
        /// <summary>
        /// Writes the remark box onto the selected row's hand, found again by pk. The grid refresh
        /// redraws the row so the new remark shows, and the box is then cleared.
        /// </summary>
        private void TzxButtonExAddNotes_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataGridModel == null)
            {
                MessageBoxHelper.Show("请选择一条操作信息", "提示");
                return;
            }
            ZenrarenDataGridModel tzxDataGridModel = DataGridModelList.FirstOrDefault(m => m.HandInfoData.pk == SelectDataGridModel.HandInfoData.pk);
            if (tzxDataGridModel != null)
            {
                tzxDataGridModel.HandInfoData.v_remark = TextBoxMark.Text;
            }
            this.tzxDataGrid.Items.Refresh();
            TextBoxMark.Text = "";
        }
        #endregion
        #region 项目备注修改
        /// <summary>
        /// Shows the selected row's current remark in the box so it can be edited and applied with
        /// the remark button.
        /// </summary>
        private void tzxDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectDataGridModel == null) return;
            TextBoxMark.Text = SelectDataGridModel.HandInfoData.v_remark;
        }
        /// <summary>
        /// Moves the selected row back into the input fields for editing and removes it from the
        /// grid, so it returns only when added again. The hand, room, remark, time rule (matched by
        /// pk), pending item, quantity, member, deposit and payment method are restored.
        /// </summary>
        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectDataGridModel == null)
            {
                return;
            }
            SelectTimeWayData = null;
            TextBoxHandNo.Text = "";
            TextBoxRoomNo.Text = "";
            TextBoxMark.Text = "";
            if (SelectDataGridModel.HandInfoData != null)
            {
                TextBoxHandNo.Text = SelectDataGridModel.HandInfoData.v_no;
                TextBoxRoomNo.Text = SelectDataGridModel.HandInfoData.v_room_no;
                TextBoxMark.Text = SelectDataGridModel.HandInfoData.v_remark;
                if (AllItemsTimeWayData != null)

                    SelectTimeWayData = AllItemsTimeWayData.FirstOrDefault(m => m.pk == SelectDataGridModel.HandInfoData.i_jfgz_pk);
            }
            // Pending items are cleared first, so a row without any item leaves itemType at -1.
            m_ItemModel = null;
            m_GoodsModel = null;
            m_SalePackageModel = null;
            itemType = -1;
            TextBoxOpenBillItem.Text = "";

            if (SelectDataGridModel.ServerItem != null)
            {
                itemType = 0;
                TextBoxOpenBillItem.Text = SelectDataGridModel.ServerItem.v_name;
                m_ItemModel = SelectDataGridModel.ServerItem;
                TextBoxOpenBillItemAmount.Text = SelectDataGridModel.ServerItemAmount.ToString();
            }
            else if (SelectDataGridModel.GoodsItem != null)
            {
                itemType = 1;
                TextBoxOpenBillItem.Text = SelectDataGridModel.GoodsItem.v_name;
                m_GoodsModel = SelectDataGridModel.GoodsItem;
                TextBoxOpenBillItemAmount.Text = SelectDataGridModel.ServerItemAmount.ToString();
            }
            else if (SelectDataGridModel.PackageItem != null)
            {
                itemType = 2;
                TextBoxOpenBillItem.Text = SelectDataGridModel.PackageItem.v_name;
                m_SalePackageModel = SelectDataGridModel.PackageItem;
                TextBoxOpenBillItemAmount.Text = SelectDataGridModel.ServerItemAmount.ToString();
            }
            this.textBoxMember.Text = "";//会员资料
            this.m_memData = SelectDataGridModel.MemData;
            if (this.m_memData != null)
            {
                this.textBoxMember.Text = "";
            }
            TzxComboBoxTimeMoneyRule.SelectedItem = 0;//时间规则
            TextBoxYJMoney.Text = SelectDataGridModel.YajinMoney.ToString();//押金
            SelectCashierWay = SelectDataGridModel.CashierWay;//付款方式
            // Removal comes last because the code above still reads from SelectDataGridModel.
            this.DataGridModelList.Remove(SelectDataGridModel);
        }
        #endregion

        #region 选择会员删除会员按钮事件
        /// <summary>
        /// Opens the member search with the current member; the chosen member comes back through
        /// the SelectMemberData callback rather than a return value.
        /// </summary>
        private void btnMemberSlotCard_Click(object sender, RoutedEventArgs e)
        {
            string consumermsg = string.Format("操作员[{0}]{1},查看会员", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.HandOperationLog, consumermsg);
            SeekMemberWindow selectmember = new SeekMemberWindow();
            selectmember.Owner = PublicVariables.CurrentWindow;
            selectmember.MemberData = m_memData;
            selectmember.delegateMemberSelection = SelectMemberData;//委托访问方法
            selectmember.ShowDialog();
        }
        /// <summary>
        /// Clears the member so the next added row has none; rows already added keep theirs.
        /// </summary>
        private void btnEliminateMember_Click(object sender, RoutedEventArgs e)
        {
            string memberinfomsg = string.Format("操作员[{0}]{1},取消会员", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.HandOperationLog, memberinfomsg);
            this.textBoxMember.Text = "";
            m_memData = null;
        }
        /// <summary>
        /// 选择会员匹配
        /// </summary>
        /// <param name="MemberDta"></param>
        private void SelectMemberData(mem_data MemberDta)
        {
            m_memData = MemberDta;
            if (m_memData != null)
            {
                textBoxMember.Text = m_memData.v_name + @"[会员卡号:" + m_memData.v_card_no + @"]";
            }
            else
            {
                textBoxMember.Text = "";
            }
        }
        #endregion
        /// <summary>
        /// 核销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWrittenOffClick(object sender, RoutedEventArgs e)
        {
            // Picks a ticket record to write off; it stays in recordModel and is attached to the
            // next row that CheckCheckoutInfo adds, and btnAdd_Click then clears it.
            RicketWriteOffWindow window = new RicketWriteOffWindow();
            window.Owner = PublicVariables.CurrentWindow;
            window.ShowDialog();
            if (window.SelectRecordModel != null)
            {
                this.recordModel = window.SelectRecordModel;
                // i_ticket_info_surface_pk must have a value, or .Value throws.
                var ticketModel = TicketInfoManager.Instance.GetTicketInforModel(this.recordModel.i_ticket_info_surface_pk.Value);
                if (ticketModel != null)
                {
                    this.TextBoxRicketWriteOff.Text = ticketModel.v_goods_name;
                }
            }
        }

        #region 酒水配置
        /// <summary>
        /// 加配
        /// </summary>
        private void TzxButtonExAdd_Click_1(object sender, RoutedEventArgs e)
        {
            var model = sender as ZenrarenButtonEx;
            if (model == null)
            {
                return;
            }
            var handInfo = model.Tag as base_hand_info;
            if (handInfo == null)
            {
                return;
            }
            if (SelectDataGridModel == null || SelectDataGridModel.HandInfoData.v_no != handInfo.v_no)
            {
                SelectDataGridModel = DataGridModelList.FirstOrDefault(m => m.HandInfoData != null && m.HandInfoData.v_no == handInfo.v_no);
            }
            if (SelectDataGridModel.ChildServerItem == null)
            {
                SelectDataGridModel.ChildServerItem = this.GetFoodWineItem();
            }
            if (SelectDataGridModel.ChildItemCount >= 99)
            {
                SelectDataGridModel.ChildItemCount = 99;
                e.Handled = true; return;
            }
            if (SelectDataGridModel != null)
            {
                SelectDataGridModel.ChildItemCount++;
            }
            e.Handled = true;
        }
        /// <summary>
        /// 减配
        /// </summary>
        private void TzxButtonExSubtraction_Click(object sender, RoutedEventArgs e)
        {
            var model = sender as ZenrarenButtonEx;
            if (model == null)
            {
                return;
            }
            var handInfo = model.Tag as base_hand_info;
            if (handInfo == null)
            {
                return;
            }
            if (SelectDataGridModel == null || SelectDataGridModel.HandInfoData.v_no != handInfo.v_no)
            {
                SelectDataGridModel = DataGridModelList.FirstOrDefault(m => m.HandInfoData != null && m.HandInfoData.v_no == handInfo.v_no);
            }
            if (SelectDataGridModel.ChildServerItem == null)
            {
                SelectDataGridModel.ChildServerItem = this.GetFoodWineItem();
            }
            if (SelectDataGridModel.ChildItemCount <= 0)
            {
                SelectDataGridModel.ChildItemCount = 0;
                e.Handled = true;
                return;
            }
            if (SelectDataGridModel != null)
            {
                SelectDataGridModel.ChildItemCount--;
            }
            e.Handled = true;
        }
        /// <summary>
        /// 根据配置项目显示配置数量列
        /// </summary>
        private void SetFoodWineItem()
        {
            var serverItemModel = this.GetFoodWineItem();//从数据字典获取餐费餐饮费
            if (serverItemModel == null)
            {
                this.columnChildCount.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.columnChildCount.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 从数据字典获取餐费餐饮费
        /// </summary>
        /// <returns></returns>
        private base_server_item_info GetFoodWineItem()
        {
            base_server_item_info serverItemModel = null;
            var handtypes = HandManager.Instance.GetHandTypeModelList();
            var findhandType = handtypes.FirstOrDefault(e => e.i_child == 1);
            if (findhandType != null && findhandType.i_goods_pk != null)
            {
                serverItemModel = GoodsManagement.Instance.GetServiceItemModel(findhandType.i_goods_pk.Value);
            }
            return serverItemModel;
        }
        /// <summary>
        /// 加载聚焦时候的选值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextSelected(object sender, RoutedEventArgs e)
        {
            var model = sender as ZenrarenDecmalTextBoxEx;
            if (model != null)
            {
                model.Focus();
                model.SelectedText = model.Text;
                model.SelectAll();
            }
        }
        /// <summary>
        /// 焦点离开的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextLostFocus(object sender, RoutedEventArgs e)
        {
            var model = sender as ZenrarenDecmalTextBoxEx;
            if (SelectDataGridModel != null && model != null)
            {
                int count = GarviTro.Common.DataExtensions.ConvertObjectToInt(model.Text);
                SelectDataGridModel.ChildItemCount = count;
                if (SelectDataGridModel.ChildItemCount > 0)
                {
                    SelectDataGridModel.ChildServerItem = GetFoodWineItem();
                }
            }
        }
        #endregion
        #region 选择优惠券
        /// <summary>
        /// Verifies a third-party coupon for the selected row and, if the coupon is saved, sends
        /// that single hand at once under the coupon's bill number. It then collects any deposit,
        /// notifies the main screen, prints the deposit receipt, opens the added-dishes package and
        /// removes the row. The window closes when no rows remain.
        /// </summary>
        private void TzxButtonExCoupon_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectDataGridModel == null)
            {
                MessageBoxHelper.Show("请选择手牌操作信息", "提示");
                return;
            }

            if (!ThirdPartyCouponVerification.GetThirdPartyCouponStatus())
            {
                MessageBoxHelper.Show("未启用三方券验券模式", "提示");
                return;
            }

            if (string.IsNullOrEmpty(LabGroup))
            {
                LabGroup = HandManager.Instance.GetHandGroup();//查找最大编码的手牌组号
            }

            base_cashier_way margCashWayModel = McbCashierWayManager.getSyfsModel();
            if (margCashWayModel == null)
            {
                margCashWayModel = McbCashierWayManager.getSyfsModel();
            }

            // One bill number links the coupon payment, the deposit, the send-out and the
            // added-dishes package.
            string BillNo = OrderBillManager.createOrderNo();
            DJQZXHXPaymentWindow miniSmalBillPayCust = new DJQZXHXPaymentWindow();
            miniSmalBillPayCust.Owner = this;
            miniSmalBillPayCust.ddNo = BillNo;
            miniSmalBillPayCust.syfsModel = margCashWayModel;
            miniSmalBillPayCust.m_couponVerificationType = CouponVerificationType.THandCode;
            miniSmalBillPayCust.ShowDialog();

            #region 优惠券与接直接开牌搞一块儿，因为如果开牌不成功，优惠券的钱还是扣了
            if (miniSmalBillPayCust.IsSaveTuanGou)
            {
                if (SelectDataGridModel.CashierWay != null
               && SelectDataGridModel.CashierWay.i_payment_type == (int)PublicVariables.TzxPayType.TpayDeposit)
                {
                    // A deposit is taken only for deposit-type methods; a failed or cancelled
                    // payment sets the row's deposit to 0, so the hand is still sent but no
                    // deposit receipt is printed.
                    bool isPaySuccess = PayDepositMoney(BillNo, SelectDataGridModel.YajinMoney);
                    if (!isPaySuccess)
                    {
                        SelectDataGridModel.YajinMoney = 0;
                    }
                }

                string msg = "";
                HandInfoManager.SendOutHand(SelectDataGridModel, LabGroup, ref msg, BillNo);
                if (!string.IsNullOrEmpty(msg))
                {
                    MessageBoxHelper.Show(msg, "提示");
                }
                // A nullable i_room_pk that is null compares as not greater than 0, so only hands
                // tied to a table update the main screen.
                if (SelectDataGridModel != null && SelectDataGridModel.HandInfoData != null && SelectDataGridModel.HandInfoData.i_room_pk > 0)
                {
                    ElmeVia.Modules.BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(SelectDataGridModel.HandInfoData.i_room_pk.Value);
                }
                #region 手牌出牌押金

                if (SelectDataGridModel.YajinMoney > 0)
                {
                    var HandInfoModel = HandManager.Instance.GetNoHandModel(SelectDataGridModel.HandInfoData.v_no);

                    if (HandInfoModel != null)
                    {
                        sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
                        Dictionary<string, Object> data = new Dictionary<string, object>();
                        data.Add("handmodel", HandInfoModel);
                        data.Add("m_Money", SelectDataGridModel.YajinMoney);
                        data.Add("shopInfo", shopInfoModel);
                        data.Add("cashierway", SelectDataGridModel.CashierWay?.pk);
                        ElmeVia.Modules.PrintManagerHelper.PrintManager.SendHandDepositPrint(
                            QuaviNex.Common.JsonHelper.ToJson(data));
                    }

                }
                #endregion
                // Called with the coupon's bill number, so the package opened here belongs to the
                // same bill as the coupon.
                ItemsComNewManager.openAddDishesPackage(BillNo);
                this.DataGridModelList.Remove(SelectDataGridModel);
                if (this.DataGridModelList == null || this.DataGridModelList.Count == 0)
                {
                    this.Close();
                }
            }
            #endregion
        }

        /// <summary>
        /// Collects a deposit of x under the given bill number through the TzxPay window. It
        /// returns false without showing a window when x is 0 or no window can be created, and
        /// otherwise returns whether the payment succeeded.
        /// </summary>
        private bool PayDepositMoney(string v_bill_source_no, decimal x)
        {
            if (x == 0)
            {
                return false;
            }
            TzxPayManager payManager = TzxPayManager.Instance;
            var PayWindow = payManager.initTzxPayWindow();
            if (PayWindow == null)
            {
                return false;
            }
            PayWindow.m_payMoney = x;
            PayWindow.m_InCheckout = false;
            PayWindow.currentBillsNo = v_bill_source_no;
            PayWindow.Owner = this;
            PayWindow.ShowDialog();
            if (!PayWindow.isPaySuccess)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// 出手牌操作类型
        /// </summary>
        public enum HandType
        {
            /// <summary>
            /// Default mode: idle hands are validated, added to the grid and sent out on Save.
            /// </summary>
            SendOutHand = 0,
            /// <summary>
            /// Edit mode working on a caller-supplied list of hands; it relabels the window and
            /// changes the status checks in CheckCheckoutInfo and the regrouping in
            /// btnRemove_Click.
            /// </summary>
            MergeHandSplit = 1,
        }
    }

    /// <summary>
    /// 手牌状态（base_hand_info.i_status）：合单拆分时拒收的两种状态，取 SendOutHandView 同一检查的 3 与 2
    /// </summary>
    public enum hand_info_status
    {
        WholeRoomUse = 2,
        GuestRoomNoUse = 3
    }
}

/*
 * Collects the settings for opening a room or table, or for changing one that is already open, and
 * passes them to TableInfoManager. The parameterless constructor binds the window to itself and
 * adapts the layout to the running software version; the other constructor switches the window
 * into modify mode for an existing room. The Loaded handler fills the staff, billing-rule,
 * cashier-way and control-mode lists, then fills the controls either with defaults and a new bill
 * number (opening) or from the stored order (modify). Saving validates the control-mode input
 * first, then either opens the table, possibly after a deposit payment or a coupon check, or saves
 * the changes. Closing releases the serial number held in m_billNo. m_roomModel, m_billNo, the
 * selected item fields with itemType, and the ladder player lists are shared between these
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using QuaviNex;
using ElmeVia.Models.Model;
using ElmeVia.Modules.BaseManager;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.ThirdParty;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Modules.EmpManage;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using System.Xml.Serialization;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    public partial class TableSelectionWindow
    {
        /// <summary>
        /// Signature of the callback that saveNoamalOpenTable invokes with the refreshed room model
        /// after a table has been opened.
        /// </summary>
        public delegate void RoomTableSelectionDelegate(base_room_Info roomModel);

        /// <summary>
        /// Set to Visible just before the open-table call and collapsed when loading or opening
        /// finishes, raising a change notification so bound elements follow.
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }
        private System.Windows.Visibility _IsBusyVisibility;

        /// <summary>
        /// 支付方式
        /// </summary>
        public List<base_cashier_way> CashierWayList
        {
            get { return _CashierWayList; }
            set { _CashierWayList = value; base.OnPropertyChanged("CashierWayList"); }
        }
        /// <summary>
        /// Filled by LoadCityWayData from the deposit cashier ways; the setter replaces the whole
        /// list rather than adding to it.
        /// </summary>
        private List<base_cashier_way> _CashierWayList = new List<base_cashier_way>();

        /// <summary>
        /// 当前支付方式
        /// </summary>
        public base_cashier_way SelectCashierWay
        {
            get { return _SelectCashierWay; }
            set { _SelectCashierWay = value; base.OnPropertyChanged("SelectCashierWay"); }
        }
        private base_cashier_way _SelectCashierWay = null;

        /// <summary>
        /// 计费规则列表
        /// </summary>
        public List<base_time_rules> TimeRulesDataList
        {
            get { return timeRulesDataList; }
            set { timeRulesDataList = value; base.OnPropertyChanged("TimeRulesDataList"); }
        }
        /// <summary>
        /// OpenRoomHandInfo adds rules straight to this list instance, so those adds raise no
        /// change notification of their own.
        /// </summary>
        public List<base_time_rules> timeRulesDataList = new List<base_time_rules>();

        /// <summary>
        /// 当前计费规则
        /// </summary>
        public base_time_rules TimeRulesDataModel
        {
            get { return timeRulesDataModel; }
            set { timeRulesDataModel = value; base.OnPropertyChanged("TimeRulesDataModel"); }
        }
        /// <summary>
        /// Read by both save paths; in modify mode it is replaced by the rule whose pk matches the
        /// order's accounting rule.
        /// </summary>
        public base_time_rules timeRulesDataModel = new base_time_rules();


        /// <summary>
        /// 员工列表
        /// </summary>
        public List<emp_staff_info> StaffDataList
        {
            get { return staffDataList; }
            set { staffDataList = value; base.OnPropertyChanged("StaffDataList"); }
        }
        /// <summary>
        /// After LoadYxEmpsData this is the same instance as _staffLists, until a search replaces
        /// it with a filtered copy.
        /// </summary>
        public List<emp_staff_info> staffDataList = new List<emp_staff_info>();

        /// <summary>
        /// 当前员工
        /// </summary>
        public emp_staff_info StaffDataModel
        {
            get { return staffDataModel; }
            set { staffDataModel = value; base.OnPropertyChanged("StaffDataModel"); }
        }
        /// <summary>
        /// Starts as an empty instance, not null, and is passed as-is to the open and edit calls
        /// when no staff is picked.
        /// </summary>
        public emp_staff_info staffDataModel = new emp_staff_info();

        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; base.OnPropertyChanged("PlaceHolderString"); }
        }
        /// <summary>
        /// When SearchString equals this text the staff filter uses an empty string, which every
        /// name and number contains, so the full list is shown.
        /// </summary>
        public string placeHolderString = "";//搜索框的默认文字

        /// <summary>
        /// Filters _staffLists by name or number. For example, typing "12" keeps each staff whose
        /// v_name or v_no contains "12". Filtering always starts from the full _staffLists, so
        /// deleting characters brings back entries that an earlier search removed.
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set
            {
                _SearchString = value;
                string searchText = "";
                if (SearchString != placeHolderString)
                {
                    searchText = _SearchString;
                }
                // The contains-check is case-sensitive, as string.Contains is by default.
                var Searchlist = (from item in _staffLists
                                  where item.v_name.Contains(searchText) || item.v_no.Contains(searchText)
                                  select item).ToList();
                // A new filtered list is assigned only when StaffDataList is not null.
                if (StaffDataList != null)
                {
                    StaffDataList = new List<emp_staff_info>(Searchlist);
                }
                base.OnPropertyChanged("SearchString");
            }
        }
        private string _SearchString;


        /// <summary>
        /// May stay null; it is checked before being invoked.
        /// </summary>
        public TableSelectionWindow.RoomTableSelectionDelegate delegateRoomTableSelection = null;
        private List<emp_staff_info> _staffLists = new List<emp_staff_info>();//员工列表

        public base_room_Info m_roomModel = null;//当前选择的房台
        public mem_data m_memData = null;//会员信息
        public base_server_item_info m_ItemModel = null;//项目模型
        public base_goods_info m_GoodsModel = null;//商品
        public sale_package_data m_SalePackageModel = null;//套餐
        /// <summary>
        /// Set from the item picker in TzxButtonExItem_Click; it selects which of the three item
        /// models saveNoamalOpenTable passes on, and -1 means none.
        /// </summary>
        public int itemType = -1;//项目类型  0项目 1商品 2套餐 3特殊 4包房

        /// <summary>
        /// One entry per ladder player added, passed as empTimeRuleList when opening; it is filled
        /// and cleared together with ladderPlayerList.
        /// </summary>
        public List<bill_order_emp_time_rules> orderEmpList = new List<bill_order_emp_time_rules>();

        /// <summary>
        /// Set to true only by the edit constructor; it chooses the branch in the Loaded handler,
        /// LoadZfLxData, the save button and comboBoxBillWay_SelectionChanged.
        /// </summary>
        public bool m_bModifyTableInfo = false;//是否是修改房台


        public string OpenRoomTableIcon
        {
            get { return _OpenRoomTableIcon; }
            set { _OpenRoomTableIcon = value; OnPropertyChanged("OpenRoomTableIcon"); }
        }
        /// <summary>
        /// Default icon color string; ADDHeigot swaps it for two of the software version types.
        /// </summary>
        private string _OpenRoomTableIcon = "#FF1DA4EB";

        /// <summary>
        /// 订单号，编辑的时候使用桌台当前的订单号
        /// </summary>
        public string m_billNo = null;


        /// <summary>
        /// Passed to the ladder player window as its selectModel.
        /// </summary>
        public ListBoxsModel RoomDataModel = null; //桌台模型
        /// <summary>
        /// Passed by reference to AddLaddderPlayerWindow as selectLadderPlayer, so the window sees
        /// the players already added.
        /// </summary>
        private List<emp_staff_info> ladderPlayerList = new List<emp_staff_info>();//添加梯台小姐集合

        /// <summary>
        /// In modify mode this is the same object as m_roomModel; SaveEditOpenTable writes the
        /// control settings onto it.
        /// </summary>
        public base_room_Info editRoomData;
        /// <summary>
        /// DataContext is set to the window itself so bindings resolve to the properties above.
        /// ADDHeigot runs after InitializeComponent because it changes named controls.
        /// </summary>
        public TableSelectionWindow()
        {
            InitializeComponent();
            this.DataContext = this;
            ADDHeigot();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the version layout is applied first, then
        /// marks modify mode and changes the three titles.
        /// </summary>
        public TableSelectionWindow(base_room_Info editModel)
            : this()
        {
            editRoomData = editModel;
            this.m_roomModel = editModel;
            this.m_bModifyTableInfo = true;
            this.Title = "桌台修改";
            this.WindowTitle = "桌台修改";
            lbTitle.Content = "桌台修改";
        }

        #region 加载数据
        /// <summary>
        /// 单独一个方法进行数据初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void WindowBaseOpenTable_Loaded(object sender, RoutedEventArgs args)
        {
            // Without a room model nothing is loaded and IsBusyVisibility keeps its current value.
            if (m_roomModel == null)
                return;
            // Order matters: staff and billing rules must be loaded before the branches below look
            // up StaffDataModel and TimeRulesDataModel in them, and cashier ways before
            // SelectCashierWay is matched. LoadZfLxData sets control-mode defaults that the modify
            // branch then overwrites from editRoomData.
            LoadYxEmpsData();
            OpenRoomHandInfo();
            LoadCityWayData();
            LoadZfLxData();
            // A general setting of "1" checks the box; any other value, including null, unchecks
            // it. In modify mode both boxes are set again from the room's own values.
            string ifTips = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_front_msg_tips);
            if (ifTips == "1")
            {
                FrontMsgTips.IsChecked = true;
            }
            else
            {
                FrontMsgTips.IsChecked = false;
            }
            string ifRoomLightTips = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_room_flash_light_tips);

            if (ifRoomLightTips == "1")
            {
                RoomFlashLightTips.IsChecked = true;
            }
            else
            {
                RoomFlashLightTips.IsChecked = false;
            }

            textBoxNo.Text = m_roomModel.v_no;
            textBoxName.Text = m_roomModel.v_name;
            if (!m_bModifyTableInfo)
            {
                tzxSearchComboBoxEx.Text = "";
                textBoxRemark.Text = "";
                // Opening mode takes a fresh bill number here; the Closing handler passes it to
                // deleteSerialNumber.
                m_billNo = OrderBillManager.createOrderNo();
                textBoxPeople.Text = m_roomModel.i_number_people.ToString();
                // Picks the room's default rule by pk; FirstOrDefault gives null when the rule is
                // not in the list. SelectTimeRule then copies that rule's minutes into
                // textBoxTzjf, but only when control mode index 1 is selected.
                comboBoxBillWay.SelectedItem = timeRulesDataList.Where(e=>e.pk==m_roomModel.i_mr_jfgz_pk).FirstOrDefault();
                SelectTimeRule();
            }
            else  //房台已经营业的话话，
            {
                // Modify mode hides the coupon button and the ladder player panel and keeps the
                // table's existing order number.
                TzxButtonExCoupon.IsEnabled = false;
                TzxButtonExCoupon.Visibility = Visibility.Hidden;

                wpLadderPlayer.Visibility = Visibility.Collapsed;

                m_billNo = editRoomData.v_dd_no;
                wpDeposit.IsEnabled = false;//修改的时候，不修改押金等信息

                bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(editRoomData.v_dd_no);
                // If no order row is found, the method returns early: IsBusyVisibility is not
                // collapsed and the remaining controls keep their defaults.
                if (orderData == null)
                    return;

                if (timeRulesDataList != null)
                {
                    base_time_rules timeRules = timeRulesDataList.FirstOrDefault(e => e.pk == orderData.i_accounting_rules_pk);
                    if (timeRules != null)
                    {
                        TimeRulesDataModel = timeRules;
                    }
                }
                // A missing opening time falls back to the current time.
                dtpStartDate.SelectedDateTime = editRoomData.t_kaitai_time.HasValue ? editRoomData.t_kaitai_time.Value : DateTime.Now;
                textBoxPeople.Text = orderData.i_people.Value.ToString();
                // Staff is looked up only for a positive pk; when no match is found,
                // StaffDataModel becomes null.
                if (orderData.i_yx_pk > 0)
                {
                    StaffDataModel = staffDataList.FirstOrDefault(e => e.pk == orderData.i_yx_pk);
                }
                textBoxStaffMoney.Text = orderData.f_oper_money.Value.ToString();
                // Of the order's prestore items, the first one with i_ydc equal to 1 supplies the
                // opening item name shown.
                List<bill_prestore_item> itemlist = BillsManager.Instance.GetPrestoreItemsDDModel(orderData.v_no, false);
                bill_prestore_item preitem = itemlist.Where(e => e.i_ydc == 1).FirstOrDefault();
                if (preitem != null)
                {
                    TextBoxOpenBillItem.Text = preitem.v_item_name;
                }
                this.txtDepositMoney.Text = orderData.f_deposit_money.Value.ToString();
                // The deposit payment type is matched by pk; no match, or an empty list, clears
                // the selection.
                if (CashierWayList != null && CashierWayList.Count > 0)
                {
                    base_cashier_way cashierWay = CashierWayList.FirstOrDefault(e => e.pk == orderData.i_deposit_payment_type.Value);
                    if (cashierWay != null)
                    {
                        SelectCashierWay = cashierWay;
                    }
                    else
                    {
                        SelectCashierWay = null;
                    }
                }
                else
                {
                    SelectCashierWay = null;
                }

                textBoxRemark.Text = orderData.v_mark;

                // The member is loaded by pk, and the box shows the order's member number rather
                // than the name and card format that Delegate_MemberSelection uses.
                m_memData = orderData.i_member_pk.HasValue ? MemberProfileManager.Instance.getZLModel(orderData.i_member_pk.Value) : null;
                if (m_memData != null)
                    textBoxMember.Text = orderData.v_member_no;

                // A nonzero i_tzjf or i_gbdk means the matching box is checked.
                textBoxTzjf.Text = editRoomData.i_tzjfsc.ToString();
                if (editRoomData.i_tzjf == 0)
                {
                    cbxStopStime.IsChecked = false;
                }
                else
                {
                    cbxStopStime.IsChecked = true;
                }
                if (editRoomData.i_gbdk == 0)
                {
                    cbxCloseLight.IsChecked = false;
                }
                else
                {
                    cbxCloseLight.IsChecked = true;
                }

                #region 窗口信息初始化
                if (editRoomData.i_front_msg_tips == 1)
                {
                    FrontMsgTips.IsChecked = true;
                }
                else
                {
                    FrontMsgTips.IsChecked = false;
                }
                if (editRoomData.i_room_flash_light_tips == 1)
                {
                    RoomFlashLightTips.IsChecked = true;
                }
                else
                {
                    RoomFlashLightTips.IsChecked = false;
                }
                // Changing SelectedIndex fires TzxComboBoxCZKZ_SelectionChanged, which resets
                // textBoxRemind to "5" or TextBoxSyyj to empty. The stored remind value is written
                // back afterwards so it survives that reset.
                TzxComboBoxCZKZ.SelectedIndex = (int)(editRoomData.i_czkz_type);
                // Type 1 keeps minutes in textBoxRemind. Type 2 shows the amount only when it is 0
                // or more, because UpdateCzkzTypeInfo stores -1 for an empty amount.
                if (editRoomData.i_czkz_type == 1)
                {
                    textBoxRemind.Text = editRoomData.i_remind.ToString();
                }
                else if (editRoomData.i_czkz_type == 2 && editRoomData.i_remind >= 0)
                {
                    TextBoxSyyj.Text = editRoomData.i_remind.ToString();
                }

                #endregion


                // Deposit, payment way and opening item are locked in modify mode;
                // SaveEditOpenTable does not send them.
                txtDepositMoney.IsEnabled = false;
                TzxComboBoxCashierWay.IsEnabled = false;
                TextBoxOpenBillItem.IsEnabled = false;
                TzxButtonExItem.Visibility = Visibility.Collapsed;

            }
            // Reached only when loading completes without an early return.
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 加载支付方式
        /// </summary>
        private void LoadCityWayData()
        {
            // The device setting chooses the default way: codes "1" to "5" map to fixed v_no
            // constants, and any other non-null value is compared with v_no directly. For example,
            // "2" selects the entry whose v_no equals C_WEIXIN. A null setting picks the first
            // entry, and an unmatched code leaves the selection null.
            CashierWayList = CashierWayManager.Instance.GetDepositCashierWay();
            if (CashierWayList != null && CashierWayList.Count > 0)
            {
                string defaultCashier = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_deposit_money_cashier_way);
                if (defaultCashier != null)
                {
                    switch (defaultCashier)
                    {
                        case "1":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == base_cashier_way.C_XJ);//现金
                            break;
                        case "2":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == base_cashier_way.C_WEIXIN);//微信
                            break;
                        case "3":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == base_cashier_way.C_ZHIFUBAO);//支付宝
                            break;
                        case "4":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == base_cashier_way.C_CXZF);//CXZF
                            break;

                        case "5":
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == base_cashier_way.C_SLCZK);//系统类CZK
                            break;
                       
                        default:
                            SelectCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == defaultCashier);
                            break;
                    }
                }
                else
                {
                    SelectCashierWay = CashierWayList.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 加载控制方式及其参数
        /// </summary>
        private void LoadZfLxData()
        {
            // The item order fixes indexes 0, 1 and 2, which the selection handler,
            // UpdateCzkzTypeInfo and UpdateCzkzValidate rely on.
            TzxComboBoxCZKZ.Items.Clear();
            TzxComboBoxCZKZ.Items.Add("手动控制时间");
            TzxComboBoxCZKZ.Items.Add("通知到点剩余时间");
            TzxComboBoxCZKZ.Items.Add("通知剩余金额");
            if (!m_bModifyTableInfo)
            {
                // Opening mode starts at index 0; a stored general setting then overrides it in
                // both modes, and modify mode overwrites it again from the room.
                TzxComboBoxCZKZ.SelectedIndex = 0;
            }
            //读取超载控制参数
            string i_czkt_czkz = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_czkz);
            if (i_czkt_czkz != null)
            {
                TzxComboBoxCZKZ.SelectedIndex = i_czkt_czkz.ConvertStringToInt();
            }
            // A stop-billing or close-light setting of "1" checks the matching box; other values
            // uncheck it.
            string i_czkt_ztjf = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_ztjf);
            if (i_czkt_ztjf != null)
            {
                cbxStopStime.IsChecked = i_czkt_ztjf.ConvertStringToInt() == 1 ? true : false;
            }
            string i_czkt_gbdk = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_gbdk);
            if (i_czkt_gbdk != null)
            {
                cbxCloseLight.IsChecked = i_czkt_gbdk.ConvertStringToInt() == 1 ? true : false;
            }
            // The default remind value goes into whichever box the current index uses; an amount
            // is used only when it is 0 or more.
            string i_czkt_czkz_remind = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_czkz_remind);
            if (i_czkt_czkz_remind != null)
            {
                int remind = i_czkt_czkz_remind.ConvertStringToInt();
                if (TzxComboBoxCZKZ.SelectedIndex == 1)
                {
                    textBoxRemind.Text = i_czkt_czkz_remind;
                }
                else if (TzxComboBoxCZKZ.SelectedIndex == 2 && remind >= 0)
                {
                    TextBoxSyyj.Text = i_czkt_czkz_remind;
                }
            }
        }

        /// <summary>
        /// 开房时，加载 开台员工
        /// </summary>
        private void LoadYxEmpsData()
        {
            try
            {
                // A blank entry with pk -1 is put first so the list offers a choice of no staff.
                // Orders loaded in modify mode only match staff with a positive pk.
                emp_staff_info empNo = new emp_staff_info();
                empNo.v_no = "     ";
                empNo.v_name = "     ";
                empNo.pk = -1;
                _staffLists.Add(empNo);

                // Employees are appended after the blank entry. If loading throws, the error is
                // logged with the inner message preferred, and the list keeps what was added
                // before the failure.
                _staffLists.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
                StaffDataList = _staffLists;
            }
            catch (Exception ex)
            {
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "开房时，加载 开台员工出错：" + message, ex);
            }
        }

        /// <summary>
        /// 加载包房的规则
        /// </summary>
        private void OpenRoomHandInfo()
        {
            try
            {
                // Builds timeRulesDataList with the room type's default rule first, then the
                // optional rules from the comma-separated pk string. The default pk is skipped so
                // it is not added twice. For example, with default 3 and "3,5,7", the result is
                // rules 3, 5 and 7 if all are found.
                List<base_time_rules> timeRulesLists = TimeRulesManager.Instance.GetTimeRulesModelList();
                base_room_type roomType = RoomInfoManager.Instance.GetRoomTypeModel((int)m_roomModel.i_czlx_pk);
                // A missing room type or rule list leaves timeRulesDataList empty.
                if (roomType == null || timeRulesLists == null)
                {
                    return;
                }
                base_time_rules timeRulesModel = null;
                timeRulesModel = timeRulesLists.FirstOrDefault(e => e.pk == roomType.i_mr_jfgz_pk);
                if (timeRulesModel != null)
                {
                    timeRulesDataList.Add(timeRulesModel);
                }
                if (!string.IsNullOrEmpty(roomType.v_kx_jfgz_pk) && !string.IsNullOrEmpty(roomType.v_kx_jfgz_name))
                {
                    string[] pkArr = roomType.v_kx_jfgz_pk.Split(',');
                    if (pkArr.Length > 0)
                    {
                        for (int x = 0; x < pkArr.Length; x++)
                        {
                            // A piece that int.Parse cannot read throws; the catch below logs it
                            // and keeps the rules added so far. Unknown pks are skipped.
                            int pk = int.Parse(pkArr[x]);
                            if (roomType.i_mr_jfgz_pk == pk)
                            {
                                continue;
                            }
                            timeRulesModel = timeRulesLists.FirstOrDefault(e => e.pk == pk);
                            if (timeRulesModel != null)
                            {
                                timeRulesDataList.Add(timeRulesModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "开房时，加载规则出错：" + message, ex);
            }
        }
        #endregion

        #region 事件
        private void WindowBaseOpenTable_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close when m_billNo is set, whether or not a table was opened or
            // saved.
            if (!string.IsNullOrEmpty(m_billNo))
                OrderBillManager.deleteSerialNumber(0, m_billNo);
        }

        //开台
        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // A failed validation shows its own warning and keeps the window open.
            if (!UpdateCzkzValidate())
            {
                return;
            }
            if (!m_bModifyTableInfo)
            {
                saveNoamalOpenTable();//正常开房
            }
            else
            {
                SaveEditOpenTable();
            }
        }

        /// <summary>
        /// 正常开台  普通开台
        /// </summary>
        private void saveNoamalOpenTable()
        {
            // The room is fetched again by pk so its status is current; only a room in the Frees
            // state can be opened. The coupon path repeats this check.
            m_roomModel = RoomInfoManager.Instance.GetRoomInfoModel(m_roomModel.pk);
            if (m_roomModel == null || m_roomModel.i_status != (int)RoomWorkState.Frees)
            {
                MessageBoxHelper.MessageBox("房台不是空台，不能开台！", "CAIBAI.BMP");
                return;
            }
            string strMark = textBoxRemark.Text;
            m_roomModel.i_people = int.Parse(textBoxPeople.Text.Trim());
            // A DJQ-type payment with a positive deposit is taken first in a modal pay window. A
            // missing window or a failed payment returns before any table state is changed,
            // leaving this window open.
            if (this.SelectCashierWay != null && this.SelectCashierWay.i_payment_type == (int)CashierWayPayTypeEnum.DJQ && this.txtDepositMoney.InputValue > 0)
            {
                TZXPayWindow payWindow = TzxPayManager.Instance.initTzxPayWindow();
                if (payWindow == null)
                {
                    return;
                }
                payWindow.m_payMoney = this.txtDepositMoney.InputValue;
                payWindow.m_InCheckout = false;
                payWindow.currentBillsNo = m_billNo;
                payWindow.Owner = this;
                payWindow.ShowDialog();
                if (!payWindow.isPaySuccess)
                {
                    return;
                }
            }
            // Control settings are written onto m_roomModel before it goes into the parameter
            // object.
            UpdateCzkzTypeInfo(ref m_roomModel);
            decimal staffMoney = textBoxStaffMoney.InputValue; //开台提成金额
            decimal money = this.txtDepositMoney.InputValue;//押金金额
            int czkz_ztjf = cbxStopStime.IsChecked.GetValueOrDefault() ? 1 : 0;
            int czkz_tzjfsc = textBoxTzjf.Text.ConvertStringToInt();
            int czkz_gbdk = cbxCloseLight.IsChecked.GetValueOrDefault() ? 1 : 0;
            IsBusyVisibility = Visibility.Visible;
            ElmeVia.Models.Model.MethodParameterClass.StartOpenTableClass openTableParameter = new ElmeVia.Models.Model.MethodParameterClass.StartOpenTableClass();
            openTableParameter.roomInfo = m_roomModel;
            openTableParameter.yxEmpModel = StaffDataModel;
            openTableParameter.member = m_memData;
            openTableParameter.timeRulesModel = timeRulesDataModel;
            openTableParameter.strMark = strMark;
            openTableParameter.strBillNo = m_billNo;
            // Only the model that matches itemType is passed on. For example, itemType 1 sets
            // goodsItemModel to m_GoodsModel; -1 leaves all three unset.
            if (itemType == 0)
            {
                openTableParameter.serverItemModel = m_ItemModel;
            }
            else if (itemType == 1)
            {
                openTableParameter.goodsItemModel = m_GoodsModel;
            }
            else if (itemType == 2)
                openTableParameter.packageItemModel = m_SalePackageModel;
            openTableParameter.staffMoney = staffMoney;
            openTableParameter.depositMoney = money;
            openTableParameter.paymentMethod = SelectCashierWay;
            openTableParameter.empTimeRuleList = orderEmpList;
            openTableParameter.ztjf = czkz_ztjf;
            openTableParameter.i_tzjfsc = czkz_tzjfsc;
            openTableParameter.gbdk = czkz_gbdk;
            // The package dishes are added afterwards using m_roomModel.v_dd_no, read after
            // StartOpenTable has run.
            TableInfoManager.StartOpenTable(openTableParameter);

            //加载套餐
            ItemsComNewManager.openAddDishesPackage(m_roomModel.v_dd_no);//添加热销包菜

            string i_open_table_Single_Point = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_Single_Point);
            // A device setting of 1 hides this window and opens the consumption window modally
            // before the callback runs and this window closes; the setting is read with int.Parse.
            if (i_open_table_Single_Point != null && int.Parse(i_open_table_Single_Point) == 1)
            {
                WindowBaseOpenTable.Visibility = Visibility.Collapsed;
                // Retries until the consumption window shows: a closed or missing instance is
                // replaced, and if ShowDialog throws on a reused instance, the shared instance is
                // dropped and a new one is made on the next pass; a new instance that throws is logged.
                while (true)
                {
                    bool isNewView = false;
                    if (PublicVariables.RoomTableConsView == null || PublicVariables.RoomTableConsView.CurrentViewState == ItemOperation.ViewState.VideClosed)
                    {
                        PublicVariables.RoomTableConsView = new ItemOperation.RoomTableConsumptionWindow();
                        isNewView = true;
                    }

                    PublicVariables.RoomTableConsView.Owner = this;
                    // clearBillsUIInfo is passed to the consumption window as its callback
                    // argument.
                    PublicVariables.RoomTableConsView.LoadConsumptionWindow(m_roomModel, clearBillsUIInfo, false);
                    try
                    {
                        PublicVariables.RoomTableConsView.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        PublicVariables.RoomTableConsView = null;
                        if (!isNewView)
                            continue;
                        string errMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "开台后打开消费窗口出错：" + errMessage, ex);
                    }
                    break;
                }
            }
            // The callback receives the refreshed room model, after the consumption window has
            // closed if it was shown.
            if (delegateRoomTableSelection != null)
                delegateRoomTableSelection(m_roomModel);
            IsBusyVisibility = Visibility.Collapsed;
            this.Close();
        }

        /// <summary>
        /// 保存编辑开台
        /// </summary>
        private void SaveEditOpenTable()
        {
            // Control settings are written onto editRoomData, then sent with the remark, the
            // people count (truncated to int), staff money, rule, staff and member. Deposit,
            // payment way, opening item and ladder players are not part of the edit.
            editRoomData.i_tzjf = cbxStopStime.IsChecked.GetValueOrDefault() ? 1 : 0;
            editRoomData.i_tzjfsc = textBoxTzjf.Text.ConvertStringToInt();
            editRoomData.i_gbdk = cbxCloseLight.IsChecked.GetValueOrDefault() ? 1 : 0;
            UpdateCzkzTypeInfo(ref editRoomData);
            string message = "";
            bool option = TableInfoManager.EditTableOrderInfo(editRoomData, textBoxRemark.Text, (int)textBoxPeople.InputValue,
                textBoxStaffMoney.InputValue, timeRulesDataModel, staffDataModel, m_memData, out message);
            // On failure the message from the out parameter is shown and the window stays open; on
            // success the change is logged and the window closes.
            if (!option)
            {
                MessageBoxHelper.MessageBox(message, "CAIBAI.BMP");
            }
            else
            {
                MessageBoxHelper.MessageBox("房台信息修改成功！", "CAIBAI.BMP");
                string s = string.Format("操作员：{0}({1}) 修改了房台 {2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, editRoomData.v_no);
                SystemLogger.InsertLoggerToSystem("修改房台", s, 0);
                this.Close();
            }
        }

        /// <summary>
        /// 开台失败，将本次计费开台释放掉
        /// </summary>
        public void clearBillsUIInfo()
        {
            // Resets the table through InitTableInfo with the current user and shift, then sends
            // main screen info for the room pk when a room model exists.
            TableInfoManager.InitTableInfo(m_roomModel, PublicVariables.CurrentUser, PublicVariables.CurrentShiftModel.pk, "");
            if (m_roomModel != null)
            {
                BellMessageManager.Instance.SendMainScreenInfo(m_roomModel.pk);
            }
        }

        /// <summary>
        /// 会员卡搜索
        /// </summary>
        private void btnMemberSlotCard_Click(object sender, RoutedEventArgs e)
        {
            // The search is logged, and the search window is owned by
            // PublicVariables.CurrentWindow rather than this window; the chosen member comes back
            // through Delegate_MemberSelection.
            string s = string.Format("操作员：{0}({1}) 点击会员卡搜索", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("会员卡搜索", s, 0);
            SeekMemberWindow mw = new SeekMemberWindow();
            mw.Owner = PublicVariables.CurrentWindow;
            mw.MemberData = m_memData;
            mw.delegateMemberSelection = Delegate_MemberSelection;
            mw.ShowDialog();
        }
        void Delegate_MemberSelection(mem_data e)
        {
            // A null selection clears m_memData but leaves the text box as it was. Otherwise the
            // text reads as the name followed by the card number in full-width brackets.
            m_memData = e;
            if (m_memData != null)
            {
                textBoxMember.Text = m_memData.v_name + "（" + m_memData.v_card_no + "）";
            }
        }

        /// <summary>
        /// 清除会员信息
        /// </summary>
        private void btnEliminateMember_Click(object sender, RoutedEventArgs e)
        {
            // Logged under the same category as the member search; it also resets the shared
            // MemberManager.BuiltCodeNo.
            string s = string.Format("操作员：{0}({1}) 点击清除会员信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("会员卡搜索", s, 0);
            textBoxMember.Text = "";
            m_memData = null;
            MemberManager.BuiltCodeNo = "";
        }

        //搜服务项目
        private void TzxButtonExItem_Click(object sender, RoutedEventArgs e)
        {
            // Shown as a modal picker. If nothing is selected, all three models are cleared and
            // itemType becomes -1.
            ServeCommoditySelect psw = new ServeCommoditySelect();
            psw.Isbealone = true;
            psw.Owner = this;
            psw.ShowDialog();
            if (psw.m_currentSelectpk != null)
            {
                // itemType is assigned before the lookup. When a lookup returns null, the other
                // two models and the text box keep their earlier values.
                itemType = psw.m_currentSelectpk.type;
                if (psw.m_currentSelectpk.type == 0)
                {
                    m_ItemModel = GoodsManagement.Instance.GetServiceItemModel(psw.m_currentSelectpk.pk);
                    if (m_ItemModel != null)
                    {
                        TextBoxOpenBillItem.Text = m_ItemModel.v_name;
                        m_GoodsModel = null;
                        m_SalePackageModel = null;
                    }
                }
                else if (psw.m_currentSelectpk.type == 1)
                {
                    m_GoodsModel = GoodsManagement.Instance.GetGoodsModel(psw.m_currentSelectpk.pk);
                    if (m_GoodsModel != null)
                    {
                        TextBoxOpenBillItem.Text = m_GoodsModel.v_name;
                        m_SalePackageModel = null;
                        m_ItemModel = null;
                    }
                }
                else if (psw.m_currentSelectpk.type == 2)
                {
                    m_SalePackageModel = MarketingProgramManager.Instance.GetPackageDataModel(psw.m_currentSelectpk.pk);
                    if (m_SalePackageModel != null)
                    {
                        TextBoxOpenBillItem.Text = m_SalePackageModel.v_name;
                        m_GoodsModel = null;
                        m_ItemModel = null;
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
        #region 
        private void ADDHeigot()
        {
            // Four version types take 150 off the height; TzxVipTt and TzxVipTmt also switch the
            // icon color. TzxVipTmt hides the opening item, relabels the tip as a reservation
            // time, shows the date picker set to now along with the stop-time and ladder player
            // panels, and adds 30 to the height. Other versions keep the layout unchanged.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.TzxVipHx:
                    this.Height -= 150;
                    break;
                case SoftVersionType.TzxVipTt:
                    OpenRoomTableIcon = "#FF4FCA7E";
                    this.Height -= 150;
                    break;
                case SoftVersionType.TzxVipDj:
                    this.Height -= 150;
                    break;
                case SoftVersionType.TzxVipKge:
                    this.Height -= 150;
                    break;
                case SoftVersionType.TzxVipTmt:
                    OpenRoomTableIcon = "#FF4FCA7E";
                    this.TextBoxOpenBillItem.Visibility = Visibility.Collapsed;
                    this.TzxButtonExItem.Visibility = Visibility.Collapsed;
                    this.lbTips.Content = "预约时间:";
                    this.dtpStartDate.Visibility = Visibility.Visible;
                    this.textTickets.Visibility = Visibility.Collapsed;
                    wpStopTime.Visibility = Visibility.Visible;
                    this.dtpStartDate.SelectedDateTime = DateTime.Now;
                    wpLadderPlayer.Visibility = Visibility.Visible;
                    Height += 30;
                    break;
            }
        }
        #endregion

        //添加梯台小姐
        private void btnAddLadderPlayer_Click(object sender, RoutedEventArgs e)
        {
            // The window gets the shared player list and RoomDataModel. Only a confirmed result
            // with both a staff and a rule is recorded, as an emp rule carrying the current
            // operator.
            AddLaddderPlayerWindow aw = new AddLaddderPlayerWindow();
            aw.Owner = this;
            aw.selectLadderPlayer = ladderPlayerList;
            aw.selectModel = RoomDataModel;
            aw.ShowDialog();
            if (aw.isFlag)
            {
                if (aw.selectStaffModel != null && aw.selectTimeModel != null)
                {
                    bill_order_emp_time_rules orderModel = new bill_order_emp_time_rules();
                    orderModel.i_emp_pk = aw.selectStaffModel.pk;
                    orderModel.v_operator = PublicVariables.CurrentUser.v_name;
                    orderModel.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
                    orderModel.i_jfgz_pk = aw.selectTimeModel.pk;
                    orderModel.v_jfgz_name = aw.selectTimeModel.v_name;
                    orderEmpList.Add(orderModel);
                    ladderPlayerList.Add(aw.selectStaffModel);
                    // Each player is appended as name, number in full-width brackets and a comma.
                    // For example, two adds give "X（01）,Y（02）,".
                    textBoxLadderPlayer.Text = textBoxLadderPlayer.Text+aw.selectStaffModel.v_name +"（"+aw.selectStaffModel.v_no+"）"+",";
                }
            }
        }

        //清除添加的梯台小姐
        private void btnClearLadderPlayer_Click(object sender, RoutedEventArgs e)
        {
            // Both lists are cleared together so they stay aligned entry for entry.
            ladderPlayerList.Clear();
            orderEmpList.Clear();
            textBoxLadderPlayer.Text = "";
        }

        #endregion

        #region 窗口控制相关事件

        //窗口信息化
        private void TzxComboBoxCZKZ_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index 0 hides the stop-billing box, its labels and the stop panel, and clears the
            // remind text. Index 1 shows the stop-billing minutes and a remind box reset to "5".
            // Index 2 shows an emptied amount box and hides the stop-billing controls. Each change
            // resets the input, which is why the Loaded handler restores stored values after
            // setting the index.
            switch (TzxComboBoxCZKZ.SelectedIndex)
            {
                case 0:
                    Labelsxfkz.Visibility = Visibility.Collapsed;
                    textBoxTzjf.Visibility = Visibility.Collapsed;
                    Labelsxfkzfz.Visibility = Visibility.Collapsed;
                    textBoxRemind.Text = "";
                    WrapPanelStop.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    WrapPanelStop.Visibility = Visibility.Visible;
                    Labelsxfkz.Visibility = Visibility.Visible;
                    textBoxTzjf.Visibility = Visibility.Visible;
                    Labelsxfkzfz.Visibility = Visibility.Visible;
                    TextBoxSyyj.Visibility = Visibility.Collapsed;
                    textBoxRemind.Visibility = Visibility.Visible;
                    textBoxRemind.Text = "5";
                    this.LabelsRemind1.Content = "结束前";
                    this.LabelsRemind2.Content = "提示，提示消费完当前项目";
                    break;
                case 2:
                    WrapPanelStop.Visibility = Visibility.Visible;
                    Labelsxfkz.Visibility = Visibility.Collapsed;
                    textBoxTzjf.Visibility = Visibility.Collapsed;
                    Labelsxfkzfz.Visibility = Visibility.Collapsed;
                    TextBoxSyyj.Text = "";
                    TextBoxSyyj.Visibility = Visibility.Visible;
                    textBoxRemind.Visibility = Visibility.Collapsed;
                    this.LabelsRemind1.Content = "会员余额小于";
                    this.LabelsRemind2.Content = "会员充值提示";
                    break;
            }
        }

        /// <summary>
        /// 更新窗口控制参数到model
        /// </summary>
        /// <param name="model"></param>
        private void UpdateCzkzTypeInfo(ref base_room_Info model)
        {
            // Writes the index as the control type. i_remind becomes 0 for type 0, the minutes for
            // type 1, and the amount (or -1 when it is empty) for type 2. Any other index leaves
            // i_remind as it was. Both tip flags are stored as 1 or 0.
            model.i_czkz_type = TzxComboBoxCZKZ.SelectedIndex;
            switch (TzxComboBoxCZKZ.SelectedIndex)
            {
                case 0:
                    model.i_remind = 0;
                    break;
                case 1:
                    model.i_remind = (int)textBoxRemind.InputValue;
                    break;
                case 2:
                    if (string.IsNullOrEmpty(TextBoxSyyj.Text))
                    {
                        model.i_remind = -1;
                    }
                    else
                    {
                        model.i_remind = (int)TextBoxSyyj.InputValue;
                    }
                    break;
            }
            model.i_front_msg_tips = FrontMsgTips.IsChecked.GetValueOrDefault() ? 1 : 0;
            model.i_room_flash_light_tips = RoomFlashLightTips.IsChecked.GetValueOrDefault() ? 1 : 0;
        }
        //验证窗口提醒信息
        private bool UpdateCzkzValidate()
        {
            // Type 1 requires the stop-billing minutes to be at least the remind minutes: remind 5
            // with 3 warns and fails, while 10 passes. Type 2 passes when the amount is empty and
            // fails when the deposit is below it, for example 50 against 100.
            bool option = false;
            switch (TzxComboBoxCZKZ.SelectedIndex)
            {
                case 0:
                    option = true;
                    break;
                case 1:
                    int remind = textBoxRemind.Text.ConvertStringToInt();
                    int czkz_tzjfsc = this.textBoxTzjf.Text.Trim().ConvertStringToInt();
                    if (czkz_tzjfsc < remind)
                    {
                        MessageBoxHelper.MessageBoxWarning("停止计费时间较消费完当期项目的提示时间，请修改！", "CAIBAI.BMP");
                    }
                    else
                    {
                        option = true;
                    }
                    break;
                case 2:
                    if (string.IsNullOrEmpty(TextBoxSyyj.Text))
                    {
                        return true;
                    }
                    if (txtDepositMoney.InputValue < TextBoxSyyj.Text.ConvertStringToDecimal())
                    {
                        MessageBoxHelper.MessageBoxWarning("押金小于提示金额，如不修改提示金额，会在开台后自动消费一次！", "CAIBAI.BMP");
                    }
                    else
                    {
                        option = true;
                    }
                    break;
                default:
                    // Any other index, such as -1 with nothing selected, passes and is reset to 0.
                    // This fires the selection handler, and saving then stores type 0.
                    option = true;
                    TzxComboBoxCZKZ.SelectedIndex = 0;
                    break;
            }

            return option;
        }

        private void comboBoxBillWay_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only opening mode re-applies a chosen rule's minutes; modify mode keeps the stored
            // stop-billing time.
            if (!m_bModifyTableInfo)
            {
                SelectTimeRule();
            }
        }

        private void SelectTimeRule()
        {
            // The local TimeRulesDataModel hides the property of the same name, so the selected
            // rule property is not changed here. Minutes are copied only when control index 1 is
            // selected and the rule gives more than 0.
            if (TzxComboBoxCZKZ.SelectedIndex == 1)
            {
                //设置通知到点自动切换计费规则时间
                if (comboBoxBillWay.SelectedItem != null)
                {
                    base_time_rules TimeRulesDataModel = comboBoxBillWay.SelectedItem as base_time_rules;
                    if (TimeRulesDataModel.i_ztjf_or_gbdk_fzs > 0)
                    {
                        textBoxTzjf.Text = TimeRulesDataModel.i_ztjf_or_gbdk_fzs.ToString();
                    }
                }
            }
        }

        private void TzxButtonExCoupon_Click(object sender, RoutedEventArgs e)
        {

            // Checks the control settings, that the room is free and that coupon verification is
            // available, before the coupon window opens for the current bill number.
            if (!UpdateCzkzValidate())
            {
                return;
            }

            m_roomModel = RoomInfoManager.Instance.GetRoomInfoModel(m_roomModel.pk);
            if (m_roomModel == null || m_roomModel.i_status != (int)RoomWorkState.Frees)
            {
                MessageBoxHelper.MessageBox("房台不是空台，不能开台！", "CAIBAI.BMP");
                return;
            }
            if (!ThirdPartyCouponVerification.GetThirdPartyCouponStatus())
            {
                MessageBoxHelper.MessageBox("无法验证优惠券信息，请联系管理员配置优惠券验证密钥！", "CAIBAI.BMP");
                return;
            }
            base_cashier_way payModel = McbCashierWayManager.getSyfsModel();
            if (payModel == null)
            {
                payModel = McbCashierWayManager.getSyfsModel();
            }

            DJQZXHXPaymentWindow _DJQZXHXPaymentWindow = new DJQZXHXPaymentWindow();
            _DJQZXHXPaymentWindow.Owner = this;
            _DJQZXHXPaymentWindow.ddNo = m_billNo;
            _DJQZXHXPaymentWindow.syfsModel = payModel;
            _DJQZXHXPaymentWindow.m_couponVerificationType = CouponVerificationType.OpendRoom;
            _DJQZXHXPaymentWindow.ShowDialog();
            // Only a saved coupon result opens the table, through the same path as the save
            // button. That path fetches the room again and may still ask for a DJQ deposit
            // payment.
            if (_DJQZXHXPaymentWindow.IsSaveTuanGou)
            {
                saveNoamalOpenTable();//正常开房
            }
        }

        #endregion
    }
}

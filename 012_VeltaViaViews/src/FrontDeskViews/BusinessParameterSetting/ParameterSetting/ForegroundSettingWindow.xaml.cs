/*
 * Loads the front-desk business settings into a WPF settings window, then writes the changed ones
 * back when the operator saves. Window_Loaded runs one loader per settings group: checkout and
 * member options, the service clock, re-checkout verification, appointments, clock and lamp
 * control, and queue calling. Each loader copies stored strings from FrontOfficeParameterSetting
 * into m_ fields and controls. setParameterInterfaceByVersion then hides or shows groups by
 * software version and reception pattern. btnSave_Click runs the matching savers in a fixed order.
 * Most of them write a key only when the control state differs from the field captured at load,
 * and some also pass the key to WebServiceManager.AddSysParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using QuaviNex;
using GarviTro;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// ForegroundSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ForegroundSettingWindow : WindowBase
    {
        /// <summary>
        /// Signature of the callback that SaveParameter invokes when automatic IC card reading is
        /// switched on. It takes no arguments and returns nothing.
        /// </summary>
        public delegate void ReadICCardAutoDelegate();
        // 收银方式
        public List<base_cashier_way> cashierWayList = new List<base_cashier_way>();
        /// <summary>
        /// Assigning through this property raises OnPropertyChanged("CashierWayList"), so anything
        /// bound to it is notified. Writing the public field directly raises nothing.
        /// </summary>
        public List<base_cashier_way> CashierWayList
        {
            get
            {
                return cashierWayList;
            }
            set
            {
                cashierWayList = value;
                this.OnPropertyChanged("CashierWayList");
            }
        }
        /// <summary>
        /// Deposit payment method shown as chosen. InitControl sets it from the stored number, and
        /// SaveParameter saves its v_no, or an empty string when it is null.
        /// </summary>
        public base_cashier_way selectedCashierWay;
        public base_cashier_way SelectedCashierWay
        {
            get
            {
                return selectedCashierWay;
            }
            set
            {
                selectedCashierWay = value;
                this.OnPropertyChanged("SelectedCashierWay");
            }
        }

        /// <summary>
        /// Each m_ field below keeps the value a loader read from the settings store, or its
        /// initializer when the key was missing. Savers compare the current control state with the
        /// field, write the key only when they differ, and usually update the field. The
        /// initializer therefore decides the first save: with m_memberAutoDeductionFee at 1 and no
        /// stored key, an unchecked box writes 0 while a checked box writes nothing.
        /// </summary>
        private int m_memberCardAllowElsePay = 0;
        private int m_memberAutoDeductionFee = 1;
        private int m_HandSwipeEnterCheckout = 0;
        private int m_iMarketingServerEmp = 0;
        private int m_iIsServerStaff = 0;
        private int mTechniciannItemSet = 0;
        private int m_memberJZJM = 0;
        private int m_SelectItemsType_Show = 0;
        private int m_UpdateRoomMoney = 0;
        private int m_ChangePriceNotYouhui = 0;
        private int m_ShowPortion = 0;
        private int m_DefaultPortion = 0;
        private int m_ShowPartCheckout = 0;
        private int m_ShowMergeOverItem = 0;
        private int m_ClearCheckout = 0;
        private int m_ShowCheckoutInterface = 0;
        private int m_PaymentTimeoutConfirm = 0;
        /// <summary>
        /// Holds the stored deposit payment method number. It starts as "", so a null selection,
        /// which saves as "", causes no write when no number was ever stored.
        /// </summary>
        private string m_DepositCashierWayNo = "";
        private int m_DepartLeaveShopAutoTransferGuestRoom = 0;
        /// <summary>
        /// Balance-reminder switch. It becomes 1 only when the general setting is exactly "1"; any
        /// other value, or a missing key, leaves it at 0.
        /// </summary>
        public int m_i_enable_card_brush_remind = 0;
        public decimal m_i_enable_card_brush_remind_money = 0;
        /// <summary>
        /// Holds 0 or 1 in a decimal. InitControl sets it to 1 when the general setting is missing
        /// or "1", so the option counts as on until a save stores 0.
        /// </summary>
        public decimal m_i_member_checkout_close = 0;
        // 时钟设置
        private int m_EnabledServeArrivalTimeTheClock = 0;
        private int m_ResidueServeMinuteTheClock = 0;
        private int m_BackServeItemOverTime = 0;
        private int m_ClockDownAuthorization = 0;
        private int m_NoAutomaticTheClock = 0;
        /// <summary>
        /// Holds this machine's MAC address only when the stored arrival-time clock key equals it,
        /// and stays "" otherwise. Unchecking the box here therefore cannot clear a value that
        /// another machine saved.
        /// </summary>
        private string m_ArrivalTimeLowerClockMac = "";
        // 指定验证再结账
        private int m_EnabledReCheckout = 0;
        private int m_ReCheckoutVerifyMode = 0;
        // 预约设置
        private int m_EnableNativeAppointmentRemind = 0;
        /// <summary>
        /// With no stored remind time, the default 5 selects item 5 of the 1–30 remind list at
        /// index 4. m_AppointmentRemindTimeInterval's default of 1 likewise selects index 0.
        /// </summary>
        private int m_AppointmentRemindTime = 5;
        private int m_AppointmentRemindTimeInterval = 1;
        private int m_EnableAppointmentShowHome = 0;
        /// <summary>
        /// With nothing stored, the default 0 turns into SelectedIndex -1 on the reserve list, and
        /// m_AppointmentAcquiescereServeTime does the same on the serve-time list. Neither list
        /// then shows a selection.
        /// </summary>
        private int m_AppointmentReserveTime = 0;
        private int m_NoAppointmentOpenTable = 0;
        private int m_AppointmentAcquiescereServeTime = 0;
        private int m_AppointmentSelectSalesman = 0;
        private decimal m_AppointmentAcquiesceTime = 0;
        private int m_AppointmentIntervaTime = 0;
        /// <summary>
        /// With no stored interval number, the default 60 is the value the save compares against.
        /// The text box is filled only when a value exists.
        /// </summary>
        private int m_AppointmentIntervaTimeNum = 60;
        // 钟控、灯控
        public int m_i_ztjs_gbdk = 0;
        /// <summary>
        /// Index into the clock-control list that ProportionSetup fills: 0 means no clock control,
        /// 1 countdown and 2 remaining time. The default 1 is selected before the stored value is
        /// read.
        /// </summary>
        private int m_czkt_czkz = 1;
        private int m_czkt_ztjf = 0;
        private int m_czkt_gbdk = 0;
        private int m_LampDurationControl = 0;
        private string m_LampDuration = "";
        private int m_FrontMsgTips = 0;
        private int m_RoomFlashLightTips = 0;
        // 语音播报
        private string m_VoiceItemMac = "";
        /// <summary>
        /// The initial -1 differs from both 0 and 1. When a key is missing, the first save
        /// therefore writes whatever the control shows. m_iVoiceTimes, m_iVoiceRoomNameNo,
        /// m_ShowItemRole and m_DoubleClickBealone start the same way.
        /// </summary>
        private int m_iVoiceItemType = -1;
        private int m_iVoiceTimes = -1;
        private int m_iVoiceRoomNameNo = -1;
        private int m_ShowItemRole = -1;
        // 排队叫号
        private int m_CallTimes = 0;
        private int m_OutmodedAutoStop = 0;
        private string m_OutmodedTime = "";
        private int m_DoubleClickBealone = -1;

        /// <summary>
        /// Set by the code that opens the window. When auto reading is checked on save,
        /// SaveParameter calls it if it is set; if it is null, SaveParameter sets
        /// PublicVariables.StopAutoReadICCard instead.
        /// </summary>
        public ReadICCardAutoDelegate ReadICCardCallback = null;

        /// <summary>
        /// ZenrarenComBoxSet runs here, before Loaded, so the starting tab and the visibility of the
        /// "基础参数" tab are fixed before the loaders run.
        /// </summary>
        public ForegroundSettingWindow()
        {
            // InitializeComponent must run first because ZenrarenComBoxSet touches the tab control
            // and tab items it creates.
            InitializeComponent();
            ZenrarenComBoxSet();
        }

        /// <summary>
        /// Fills the fixed interval list, then runs the loaders. setParameterInterfaceByVersion
        /// runs after InitControl and getTheClockParameter, so its hiding applies to controls that
        /// are already loaded. Hidden controls keep their loaded values, and the savers still read
        /// and save them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared before the four interval choices are added, so they appear once. Adding
            // items does not select one, so TextBoxsAppointmentIntervaTime keeps whatever the
            // appointment loader puts there.
            ZenrarenComboBoxAppointmentIntervaTime.Items.Clear();
            ZenrarenComboBoxAppointmentIntervaTime.Items.Add(10);
            ZenrarenComboBoxAppointmentIntervaTime.Items.Add(30);
            ZenrarenComboBoxAppointmentIntervaTime.Items.Add(60);
            ZenrarenComboBoxAppointmentIntervaTime.Items.Add(120);
            InitControl();
            getTheClockParameter();
            setParameterInterfaceByVersion();
            getReCheckoutParameter();
            appointmentSetInitControl();
            ProportionSetup();
            InitWenKanParameter();
            // The portion-checkout handlers are attached only after InitControl has set IsChecked,
            // so loading does not raise them. InitControl sets the default-portion box's
            // visibility itself.
            zenrarenCheckBoxPortionCheckout.Checked += ProportionChecked;
            zenrarenCheckBoxPortionCheckout.Unchecked += ZenrarenCheckBoxPortionCheckout_Unchecked;
        }

        /// <summary>
        /// Hides the default-portion option when portion checkout is turned off. The option's
        /// checked state is kept, and SaveParameter still saves it.
        /// </summary>
        private void ZenrarenCheckBoxPortionCheckout_Unchecked(object sender, RoutedEventArgs e)
        {
            zenrarenCheckBoxDefaultChecked.Visibility = Visibility.Collapsed;
        }

        private void ProportionChecked(object sender, RoutedEventArgs e)
        {
            zenrarenCheckBoxDefaultChecked.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 保存业务参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Every step writes to the settings store as it goes. An exception in any step stops
            // the remaining steps and keeps the window open, but values already written stay
            // written. The error message is shown to the operator.
            try
            {
                // SaveParameter sets its result to true just before it returns, so when it returns
                // normally every step below runs. saveTheClockParameter sits before the check and
                // runs in either case.
                bool result=SaveParameter();
                saveTheClockParameter();
                if (!result)
                {
                    return;
                }
                // When SMS mode has no phone number, setReCheckoutParameter shows a message and
                // returns. That return ends only that step; the appointment, queue and
                // clock-control savers, the log entry and Close still run.
                setReCheckoutParameter();
                btnAppointmentParameterSave();
                SaveWenKanParameter();
                ZENRARENMessageTipsSave();
                // The log entry is written only when every step has returned without throwing,
                // right before the window closes.
                string Logger = string.Format("操作员：{0}({1})，前台页面设置【业务参数设置】保存参数【保存业务参数设置】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("业务参数-结账设置", Logger,0);
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBoxHelper.Instance.ShowMessageBox(ex.Message, "系统提示");
            }
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControl()
        {
            // Reads the checkout, member, voice and related settings into fields and controls.
            // Most keys go through int.Parse, which throws FormatException on a non-numeric stored
            // string. Nothing here catches that exception, so it leaves Window_Loaded. A missing
            // key leaves the field at its initializer and the control as XAML set it.
            CashierWayList = CashierWayManager.Instance.GetDepositCashierWay();

            //会员储值余额是否允许其它方式支付
            string SaveMemberBalanceType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_card_balance_allow_else_pay);
            if (SaveMemberBalanceType != null)
            {
                m_memberCardAllowElsePay = int.Parse(SaveMemberBalanceType);
                zenrarenCheckBoxMemberCardAllowElsePay.IsChecked = m_memberCardAllowElsePay == 1 ? true : false;
            }
            //会员自动扣费
            string StrAutoDeductionFee = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_auto_deduction_fee);
            if (StrAutoDeductionFee != null)
            {
                m_memberAutoDeductionFee = int.Parse(StrAutoDeductionFee);
                zenrarenCheckBoxMmberAutoFee.IsChecked = m_memberAutoDeductionFee == 1 ? true : false;
            }
            //手输房号结账
            string StrHandSwipeEnterCheckout = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_swipe_enter_checkout);
            if (StrHandSwipeEnterCheckout != null)
            {
                m_HandSwipeEnterCheckout = int.Parse(StrHandSwipeEnterCheckout);
                zenrarenCheckBoxHandSwipeEnterCheckout.IsChecked = m_HandSwipeEnterCheckout == 1 ? true : false;
            }
            //会籍检测
            string StrMemberJJJY = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_enable_member_jzjm);
            if (StrMemberJJJY != null)
            {
                m_memberJZJM = int.Parse(StrMemberJJJY);
                // A value other than 0 or 1 leaves the checkbox as it was, while the field keeps
                // the parsed number. For example, a stored "2" gives a field of 2, which differs
                // from both 0 and 1, so the save step compares against it as a change.
                if (m_memberJZJM == 1)
                {
                    zenrarenCheckBoxMemberInterface.IsChecked = true;
                }
                else if (m_memberJZJM == 0)
                {
                    zenrarenCheckBoxMemberInterface.IsChecked = false;
                }
            }
            //结账改价清优惠
            string Strresult = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_change_price_not_youhui);
            if (Strresult != null)
            {
                m_ChangePriceNotYouhui = int.Parse(Strresult);
                zenrarenCheckChangePriceNotYouhui.IsChecked = m_ChangePriceNotYouhui == 1 ? true : false;
            }
            //显示分结
            string StrPortion = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout);
            if (StrPortion != null)
            {
                m_ShowPortion = int.Parse(StrPortion);
                zenrarenCheckBoxPortionCheckout.IsChecked = m_ShowPortion == 1 ? true : false;
                // Shown here because the Checked handler is attached only after InitControl
                // returns.
                if (m_ShowPortion==1)
                {
                    zenrarenCheckBoxDefaultChecked.Visibility = Visibility.Visible;
                }
            }
            //默认分结
            string StrPortionCheck = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_portion_check);
            if (StrPortionCheck != null)
            {
                m_DefaultPortion = int.Parse(StrPortionCheck);
                zenrarenCheckBoxDefaultChecked.IsChecked = m_DefaultPortion == 1 ? true : false;
            }
            //显示部结
            string StrShowPartCheckout = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_part_checkout);
            if (StrShowPartCheckout != null)
            {
                m_ShowPartCheckout = int.Parse(StrShowPartCheckout);
                zenrarenCheckBoxPartCheckout.IsChecked = m_ShowPartCheckout == 1 ? true : false;
            }
            //显示清消记录
            string StrShowClearCheckout = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_clear_checkout);
            if (StrShowClearCheckout != null)
            {
                m_ClearCheckout = int.Parse(StrShowClearCheckout);
                zenrarenCheckBoxClearCheckout.IsChecked = m_ClearCheckout == 1 ? true : false;
            }
            //显示超时合并
            string strShowMergeOverItem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_merge_overitem);
            if (strShowMergeOverItem != null)
            {
                m_ShowMergeOverItem = int.Parse(strShowMergeOverItem);
                zenrarenCheckBoxMergeOverTimeItem.IsChecked = m_ShowMergeOverItem == 1 ? true : false;
            }

            //显示结账界面
            string strShowCheckoutInterface = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_checkout_interface);
            if (strShowCheckoutInterface != null)
            {
                // Only the field is loaded. No control in this window is set from it, and
                // SaveParameter does not write this key.
                m_ShowCheckoutInterface = int.Parse(strShowCheckoutInterface);
            }
            //结账和分扣超时提示重新收银
            string paymentTimeoutConfirm = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_payment_timeout_confirm_flag);
            if (paymentTimeoutConfirm != null)
            {
                m_PaymentTimeoutConfirm = int.Parse(paymentTimeoutConfirm);
                if (m_PaymentTimeoutConfirm == 1)
                {
                    cbZenrarenPaymentConfirmReminder.IsChecked = true;
                }
                else if (m_PaymentTimeoutConfirm == 0)
                {
                    cbZenrarenPaymentConfirmReminder.IsChecked = false;
                }
            }
            //押金默认付款方式
            string strDepositCashierWayNo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_deposit_money_cashier_way);
            // Every case, the default included, selects the CashierWayList entry whose v_no equals
            // the stored number. If none matches, SelectedCashierWay becomes null, and the next
            // save writes an empty string because "" differs from the stored number.
            if (strDepositCashierWayNo!=null)
            {
                m_DepositCashierWayNo = strDepositCashierWayNo;
                switch (m_DepositCashierWayNo)
                {
                    case "0001":
                        SelectedCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "0001");
                        break;
                    case "0002":
                        SelectedCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "0002");
                        break;
                    case "0004":
                        SelectedCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "0004");
                        break;
                    case "0005":
                        SelectedCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "0005");
                        break;
                    case "0006":
                        SelectedCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == "0006");
                        break;
                    default:
                        SelectedCashierWay = CashierWayList.FirstOrDefault(e => e.v_no == m_DepositCashierWayNo);
                        break;
                }
            }
            
            //离店自动转换客房
            m_DepartLeaveShopAutoTransferGuestRoom = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_checkout_auto_hand_transfer_guest_room));
            if (m_DepartLeaveShopAutoTransferGuestRoom == 1)
            {
                zenrarenCheckBoxGuestHnadTransfer.IsChecked = true;
            }
            else
            {
                zenrarenCheckBoxGuestHnadTransfer.IsChecked = false;
            }
            //开机自动读卡
            string strICCardReadAuto = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_iccard_read_auto);
            // Only an exact "1" checks the box; anything else leaves it as XAML set it.
            // SaveParameter writes this key on every save, changed or not.
            if (strICCardReadAuto == "1")
            {
                zenrarenCheckICCardAutoRead.IsChecked = true;
            }
            //是否启用温馨提示功能
            string strCardBrushRemind = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_enable_card_brush_remind);
            if (strCardBrushRemind == "1")
            {
                m_i_enable_card_brush_remind = 1;
                zenrarenCheckCardBrushRemind.IsChecked = true;
            }
            //会员储值余额金额
            string strCardBrushRemindMoney = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_enable_card_brush_remind_money);
            // The amount is loaded as a decimal and shown via its ToString. SaveParameter later
            // compares the box's InputValue against this decimal, not against the text.
            if (strCardBrushRemindMoney != null)
            {
                m_i_enable_card_brush_remind_money = DataExtensions.ConvertStringToDecimal(strCardBrushRemindMoney);
                this.ZenrarenDecmalTextBoxExMemberMoney.Text = m_i_enable_card_brush_remind_money.ToString();
            }
            string strMemberCheckOutClose = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_member_checkout_close);
            // A missing key counts as on: null or "1" checks the box and sets the field to 1. A
            // stored "0" leaves the field at 0.
            if (strMemberCheckOutClose == null || strMemberCheckOutClose == "1")
            {
                m_i_member_checkout_close = 1;
                zenrarenCheckBoxMemberCheckoutClose.IsChecked = true;
            }

            //消费商品商品开单时选择营销员
            string strGoodselectServerMarketingEmp = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp);
            if (strGoodselectServerMarketingEmp != null)
            {
                // The string is parsed before it is compared, so a non-numeric value throws here.
                // Only "0" and "1" then change the box.
                m_iMarketingServerEmp = int.Parse(strGoodselectServerMarketingEmp);
                if (strGoodselectServerMarketingEmp == "0")
                {
                    cbGoodChoiceMarket.IsChecked = false;
                }
                else if (strGoodselectServerMarketingEmp == "1")
                {
                    cbGoodChoiceMarket.IsChecked = true;
                }
            }
            // 技师开台是否为服务员
            string strIsServerStaff = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_is_server_staff);
            if (strIsServerStaff != null)
            {
                m_iIsServerStaff = int.Parse(strIsServerStaff);
                if (strIsServerStaff == "0")
                {
                    cbOpenTableIsServerStaff.IsChecked = false;
                }
                else if (strIsServerStaff == "1")
                {
                    cbOpenTableIsServerStaff.IsChecked = true;
                }
            }
            //初始化消费项目发生设置
            string strTechniciannSelect = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set );
            // TryParse leaves 0 when the value is not numeric, so such a setting selects index 0.
            // The list index itself is what is stored and saved back.
            if (!string.IsNullOrEmpty(strTechniciannSelect))
            {
                int iTechniciannSelect;
                int.TryParse(strTechniciannSelect, out iTechniciannSelect);
                mTechniciannItemSet = iTechniciannSelect;
                cbServerChoiceTechnician.SelectedIndex = iTechniciannSelect;
            }
            //前台选择物料时显示分类开关
            string selectItemsTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
            if (!string.IsNullOrEmpty(selectItemsTypeShow))
            {
                m_SelectItemsType_Show = int.Parse(selectItemsTypeShow);
                ZenrarenCheckBoxSelectTypeShow.IsChecked = (m_SelectItemsType_Show == 1) ? true : false;
                // The item-type settings button is shown here only when the option is on.
                // ZenrarenCheckBoxSelectTypeShow_Click keeps it in step after that.
                if (m_SelectItemsType_Show == 1)
                {
                    ButtonConsumptionType.Visibility = Visibility.Visible;
                }
            }
            //多次开房是否修改房价
            string strUpdateRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_update_room_money);
            if (strUpdateRoomMoney != null)
            {
                m_UpdateRoomMoney = int.Parse(strUpdateRoomMoney);
                cbUpdateRoomMoney.IsChecked = (m_UpdateRoomMoney == 1) ? true : false;
            }
            //前台是否显示角色项目
            string strShowItemRole = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_role);
            if (strShowItemRole != null)
            {
                m_ShowItemRole = int.Parse(strShowItemRole);
                cbShowItemRole.IsChecked = (m_ShowItemRole == 1) ? true : false;
            }
            //双击、单击
            string strDoubleClickBealone = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_double_click_bealone);
            if (strDoubleClickBealone != null)
            {
                m_DoubleClickBealone = int.Parse(strDoubleClickBealone);
                // A stored 1 means single click, and any other number selects the double-click
                // radio. SaveParameter maps back: double-click checked gives 0, otherwise 1.
                if (m_DoubleClickBealone == 1)
                {
                    RadioButtonClick.IsChecked = true;
                }
                else
                {
                    RadioButtonDoubleClick.IsChecked = true;
                }
            }
            // 语音播报开关
            string strVoiceItem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item);
            if (strVoiceItem != null)
            {
                // The stored value is a MAC address, not a flag. The box is checked only on the
                // machine whose address was saved, so other machines see the option as off.
                string mac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
                if (mac==strVoiceItem)
                {
                    m_VoiceItemMac = strVoiceItem;
                    cbVoiceItem.IsChecked = true;
                }
            }
            // 语音播报选定播报交班单
            string strVoiceItemType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item_type);
            if (strVoiceItemType != null)
            {
                m_iVoiceItemType = int.Parse(strVoiceItemType);
                cbVoiceItemType.IsChecked = (m_iVoiceItemType == 1) ? true : false;
            }
            // 语音播报次数
            string strVoiceTimes = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_times);
            if (strVoiceTimes != null)
            {
                m_iVoiceTimes = int.Parse(strVoiceTimes);
                // The stored number is used directly as the list index, and SaveParameter saves
                // SelectedIndex back. With no selection that index is -1, and -1 is what gets
                // compared and saved.
                cmbcbVoiceItemTimes.SelectedIndex = m_iVoiceTimes;
            }
            //语音播报房引用房号还是房引用名
            string strVoiceRoomNameNo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_room_name_no);
            // Any value other than "1", including a missing key, selects the room-name radio and
            // sets the field to 0. "1" selects room number.
            if (strVoiceRoomNameNo == "1")
            {
                m_iVoiceRoomNameNo = 1;
                RadioButtonRoomNo.IsChecked = true;
            }
            else
            {
                m_iVoiceRoomNameNo = 0;
                RadioButtonRoomName.IsChecked = true;
            }
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <returns></returns>
        private bool SaveParameter()
        {
            // Writes each checkout, member and voice option whose control state differs from its
            // load-time field, and updates most of those fields. Two keys can be written without a
            // difference check: the IC card auto-read flag on every call, and the voice MAC
            // whenever its box is checked. iResult is set to true at the end regardless of what
            // was written.
            bool iResult = false;
            int iMemberCardAllowElsePay = zenrarenCheckBoxMemberCardAllowElsePay.IsChecked == true ? 1 : 0;
            if (m_memberCardAllowElsePay != iMemberCardAllowElsePay)
            {
                m_memberCardAllowElsePay = iMemberCardAllowElsePay;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_card_balance_allow_else_pay, m_memberCardAllowElsePay.ToString());
                iResult = true;
            }

            int iMemberAutoDeductionFee = zenrarenCheckBoxMmberAutoFee.IsChecked == true ? 1 : 0;
            if (m_memberAutoDeductionFee != iMemberAutoDeductionFee)
            {
                m_memberAutoDeductionFee = iMemberAutoDeductionFee;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_auto_deduction_fee, m_memberAutoDeductionFee.ToString());
                iResult = true;
            }

            //结账提示超时重新付款
            int iPaymentTimeoutConfirm = cbZenrarenPaymentConfirmReminder.IsChecked == true ? 1 : 0;
            // This key goes to the general settings, unlike the device settings around it, which
            // matches where InitControl read it from.
            if (m_PaymentTimeoutConfirm != iPaymentTimeoutConfirm)
            {
                m_PaymentTimeoutConfirm = iPaymentTimeoutConfirm;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_payment_timeout_confirm_flag, iPaymentTimeoutConfirm.ToString());
            }

            //手输房号结账
            int iHandSwipeEnterCheckout = zenrarenCheckBoxHandSwipeEnterCheckout.IsChecked == true ? 1 : 0;
            if (m_HandSwipeEnterCheckout != iHandSwipeEnterCheckout)
            {
                m_HandSwipeEnterCheckout = iHandSwipeEnterCheckout;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_swipe_enter_checkout, m_HandSwipeEnterCheckout.ToString());
            }
            //收银-会员改价清优惠 
            int iChangePriceNotYouhui = zenrarenCheckChangePriceNotYouhui.IsChecked == true ? 1 : 0;
            if (m_ChangePriceNotYouhui != iChangePriceNotYouhui)
            {
                m_ChangePriceNotYouhui = iChangePriceNotYouhui;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_change_price_not_youhui, m_ChangePriceNotYouhui.ToString());
            }
            //设置分结
            int iShowPortion = zenrarenCheckBoxPortionCheckout.IsChecked == true ? 1 : 0;
            if (m_ShowPortion != iShowPortion)
            {
                m_ShowPortion = iShowPortion;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout, iShowPortion.ToString());
                // After the device write, the key is also passed to
                // WebServiceManager.AddSysParams. The same pairing appears for several keys below
                // and in the appointment and clock savers.
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_show_portion_checkout,1);
            }
            //默认分结
            int iDefaultPortionCheck = zenrarenCheckBoxDefaultChecked.IsChecked == true ? 1 : 0;
            if (m_DefaultPortion != iDefaultPortionCheck)
            {
                m_DefaultPortion = iDefaultPortionCheck;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_portion_check, iDefaultPortionCheck.ToString());

            }
            //设置部结(显示)
            int iShowPartCheckout = zenrarenCheckBoxPartCheckout.IsChecked == true ? 1 : 0;
            if (m_ShowPartCheckout != iShowPartCheckout)
            {
                m_ShowPartCheckout = iShowPartCheckout;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_part_checkout, iShowPartCheckout.ToString());

            }
            //显示超时合并
            int iShowMergeOverItem = zenrarenCheckBoxMergeOverTimeItem.IsChecked == true ? 1 : 0;
            if (m_ShowMergeOverItem != iShowMergeOverItem)
            {
                m_ShowMergeOverItem = iShowMergeOverItem;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_merge_overitem, iShowMergeOverItem.ToString());

            }
            //显示清消记录
            int iClearCheckout = zenrarenCheckBoxClearCheckout.IsChecked == true ? 1 : 0;
            if (m_ClearCheckout != iClearCheckout)
            {
                m_ClearCheckout = iClearCheckout;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_clear_checkout, iClearCheckout.ToString());
            }
            // These refresh calls run on every save, changed or not, on whichever of the two front
            // windows exists. They come after the checkout display keys above have been stored.
            if (App.m_RoomTableModelFrontMainWindow != null)
            {
                App.m_RoomTableModelFrontMainWindow.ConfigurePageTileItemDisplay();
            }
            if (App.m_HandManagementFrontMainWindow != null)
            {
                App.m_HandManagementFrontMainWindow.handToolsControl.InitControl();
            }
            //消费商品商品开单时选择营销员
            int iMarketingServerEmp = cbGoodChoiceMarket.IsChecked == true ? 1 : 0;
            if (m_iMarketingServerEmp != iMarketingServerEmp)
            {
                m_iMarketingServerEmp = iMarketingServerEmp;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp, m_iMarketingServerEmp.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp, 1);
                iResult = true;
            }
            // 技师开台是否为服务员
            int iIsServerStaff = cbOpenTableIsServerStaff.IsChecked == true ? 1 : 0;
            if (m_iIsServerStaff != iIsServerStaff)
            {
                m_iIsServerStaff = iIsServerStaff;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_is_server_staff, m_iIsServerStaff.ToString());
                iResult = true;
            }
            // 物料详情播报
            int iVoiceItem = cbVoiceItem.IsChecked == true ? 1 : 0;
            // Checked: this machine's MAC is written, replacing any other machine's value.
            // Unchecked: the key is cleared only if it held this machine's MAC at load. Example:
            // with machine A's MAC stored, saving unchecked on machine B leaves A's value in
            // place.
            string mac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            if (iVoiceItem == 1)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item, mac);
                iResult = true;
            }
            else
            {
                if (m_VoiceItemMac== mac)
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item, "");
                }
                iResult = true;
            }
            // 语音播报选定播报交班单
            int iVoiceItemType = cbVoiceItemType.IsChecked == true ? 1 : 0;
            if (m_iVoiceItemType != iVoiceItemType)
            {
                m_iVoiceItemType = iVoiceItemType;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item_type, m_iVoiceItemType.ToString());
                iResult = true;
            }
            // 语音播报次数
            int iVoiceTimes = cmbcbVoiceItemTimes.SelectedIndex;
            if (m_iVoiceTimes != iVoiceTimes)
            {
                m_iVoiceTimes = iVoiceTimes;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_times, m_iVoiceTimes.ToString());
                iResult = true;
            }
            // 语音播报房引用房号还是房引用名
            int itemRoomNameNoFalge = RadioButtonRoomName.IsChecked == true ? 0 : 1;
            if (m_iVoiceRoomNameNo != itemRoomNameNoFalge)
            {
                m_iVoiceRoomNameNo = itemRoomNameNoFalge;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_room_name_no, m_iVoiceRoomNameNo.ToString());
                iResult = true;
            }

            // 服务员选择技师发生选择
            int iTechniciannSelect = cbServerChoiceTechnician.SelectedIndex;
            if (mTechniciannItemSet != iTechniciannSelect)
            {
                mTechniciannItemSet = iTechniciannSelect;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set, mTechniciannItemSet.ToString());
                iResult = true;
            }
            //前台选择物料时显示分类开关
            int i_select_Items_type_show = ZenrarenCheckBoxSelectTypeShow.IsChecked == true ? 1 : 0;
            if (i_select_Items_type_show != m_SelectItemsType_Show)
            {
                m_SelectItemsType_Show = i_select_Items_type_show;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show, m_SelectItemsType_Show.ToString());
            }
            // 返菜超时时间
            int iBackItemTime = (int)zenrarenCheckBackTime.InputValue;
            if (m_BackServeItemOverTime != iBackItemTime)
            {
                m_BackServeItemOverTime = iBackItemTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_back_serve_item_over_time, iBackItemTime.ToString());
            }
            //多次开房是否修改房价
            int iUpdateRoomMoney = cbUpdateRoomMoney.IsChecked == true ? 1 : 0;
            if (iUpdateRoomMoney != m_UpdateRoomMoney)
            {
                m_UpdateRoomMoney = iUpdateRoomMoney;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_update_room_money, m_UpdateRoomMoney.ToString());
            }
            //前台是否显示角色项目
            int iShowItemRole = cbShowItemRole.IsChecked == true ? 1 : 0;
            if (iShowItemRole != m_ShowItemRole)
            {
                m_ShowItemRole = iShowItemRole;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_item_role, m_ShowItemRole.ToString());
            }
            //双击、单击
            int strDoubleClickBealone = RadioButtonDoubleClick.IsChecked == true ? 0 : 1;
            if (strDoubleClickBealone != m_DoubleClickBealone)
            {
                m_DoubleClickBealone = strDoubleClickBealone;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_double_click_bealone, m_DoubleClickBealone.ToString());
            }
            //会籍检测开关
            int memberJZJMFalge = zenrarenCheckBoxMemberInterface.IsChecked == true ? 1 : 0;
            if (m_memberJZJM != memberJZJMFalge)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_enable_member_jzjm, memberJZJMFalge.ToString());
            }

            // 开机自动读卡
            int iStrICCardReadAuto = zenrarenCheckICCardAutoRead.IsChecked == true ? 1 : 0;
            // Written on every save, whether or not the box changed.
            FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_iccard_read_auto, iStrICCardReadAuto.ToString());
            // With the box checked, a non-null callback is invoked and the stop flag cleared; with
            // no callback, the stop flag is set instead. Unchecking leaves
            // PublicVariables.StopAutoReadICCard as it was.
            if (zenrarenCheckICCardAutoRead.IsChecked == true)
            {
                if (ReadICCardCallback != null)
                {
                    ReadICCardCallback();
                    PublicVariables.StopAutoReadICCard = false;
                }
                else
                {
                    PublicVariables.StopAutoReadICCard = true;
                }
            }
            //是否启用温馨提示功能
            int StrCardBrushRemind = zenrarenCheckCardBrushRemind.IsChecked == true ? 1 : 0;
            if (StrCardBrushRemind != m_i_enable_card_brush_remind)
            {
                m_i_enable_card_brush_remind = StrCardBrushRemind;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_enable_card_brush_remind, StrCardBrushRemind.ToString());
            }
            //会员储值余额金额
            decimal StrCardBrushRemindMoney = ZenrarenDecmalTextBoxExMemberMoney.InputValue;
            // Compared as decimals, so an amount equal in value to the loaded one writes nothing.
            // The saved text is InputValue's ToString.
            if (StrCardBrushRemindMoney != m_i_enable_card_brush_remind_money)
            {
                m_i_enable_card_brush_remind_money = StrCardBrushRemindMoney;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_enable_card_brush_remind_money, StrCardBrushRemindMoney.ToString());
            }
            //会员账户余额为0，账户清理
            int StrMemberCheckoutClose = zenrarenCheckBoxMemberCheckoutClose.IsChecked == true ? 1 : 0;
            if (StrMemberCheckoutClose != m_i_member_checkout_close)
            {
                m_i_member_checkout_close = StrMemberCheckoutClose;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_member_checkout_close, StrMemberCheckoutClose.ToString());
            }
            
            //押金默认付款方式
            string strCashierNo = SelectedCashierWay != null ? SelectedCashierWay.v_no : "";
            if (m_DepositCashierWayNo != strCashierNo)
            {
                m_DepositCashierWayNo = strCashierNo;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_deposit_money_cashier_way, strCashierNo.ToString());
            }

            //离店自动转换客房
            int iCheckoutAutoHandTransferGuestRoom = zenrarenCheckBoxGuestHnadTransfer.IsChecked == true ? 1 : 0;
            if (m_DepartLeaveShopAutoTransferGuestRoom != iCheckoutAutoHandTransferGuestRoom)
            {
                m_DepartLeaveShopAutoTransferGuestRoom = iCheckoutAutoHandTransferGuestRoom;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_checkout_auto_hand_transfer_guest_room, iCheckoutAutoHandTransferGuestRoom.ToString());
            }
            iResult = true;
            return iResult;
        }


        #region 时钟设置
        /// <summary>
        /// 根据不同版本 装载参数
        /// </summary>
        private void setParameterInterfaceByVersion()
        {
            // Starts by collapsing four groups so that only the version cases below bring them
            // back. A version the switch does not list falls to the default case, which also hides
            // the manual room-number checkout box.
            groupHandComms.Visibility = Visibility.Collapsed;
            TabItemTheClock.Visibility = Visibility.Collapsed;
            zenrarenCheckICCardAutoRead.Visibility = Visibility.Collapsed;
            TabItemComsumptionPartment.Visibility = Visibility.Collapsed;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.洗浴宝典:
                    // For this version, the IC card auto-read box appears only when the
                    // SignOnCheck config value is exactly "0".
                    string str = ConfigManager.Instance.GetSettingValueByKey("SignOnCheck");
                    if (str == "0")
                    {
                        zenrarenCheckICCardAutoRead.Visibility = Visibility.Visible;
                    }
                    TabItemComsumptionPartment.Visibility = Visibility.Visible;
                    cbOpenTableIsServerStaff.Visibility = Visibility.Collapsed;
                    wpTechniciannSelect.Visibility = Visibility.Collapsed;
                    SelectItemsType.Visibility = Visibility.Collapsed;
                    goodBroadcastGP.Visibility = Visibility.Collapsed;
                    groupHandComms.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.足到行云:
                    wpTechniciannSelect.Visibility = Visibility.Collapsed;
                    TabItemComsumptionPartment.Visibility = Visibility.Visible;
                    SelectItemsType.Visibility = Visibility.Visible;
                    // In this version the item-type button becomes the role-item settings button
                    // only in one reception pattern, which also reveals the show-role box.
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                    {
                        ButtonConsumptionType.Content = "角色项目设置";
                        cbShowItemRole.Visibility = Visibility.Visible;
                    }
                    TabItemTheClock.Visibility = Visibility.Visible;
                    break;
                case SoftVersionType.会所管理MC:
                    TabItemComsumptionPartment.Visibility = Visibility.Visible;
                    SelectItemsType.Visibility = Visibility.Visible;
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
                    {
                        ButtonConsumptionType.Content = "角色项目设置";
                        cbShowItemRole.Visibility = Visibility.Visible;
                    }
                    TabItemTheClock.Visibility = Visibility.Visible;
                    LineUpSetting.Visibility = Visibility.Visible;
                    break;
                case SoftVersionType.温馨港湾:
                    wpBufen.Visibility = Visibility.Visible;
                    wpHeBing.Visibility = Visibility.Collapsed;

                    TabItemComsumptionPartment.Visibility = Visibility.Visible;
                    SelectItemsType.Visibility = Visibility.Visible;
                    LineUpSetting.Visibility = Visibility.Visible;
                    TabItemTheClock.Visibility = Visibility.Visible;
                    // When the guest room manager window exists, the guest transfer panel is shown
                    // and wpBufen is collapsed again.
                    if (App.m_GuestRoomManagerWinodw != null)
                    {
                        WrapPanelGuestHnadTransfer.Visibility = Visibility.Visible;
                        wpBufen.Visibility = Visibility.Collapsed;
                    }
                    break;

                case SoftVersionType.酒店管理MC:
                    TabItemComsumptionPartment.Visibility = Visibility.Visible;
                    wpTechniciannSelect.Visibility = Visibility.Collapsed;
                    groupHandComms.Visibility = Visibility.Collapsed;
                    wpBrushHand.Visibility = Visibility.Collapsed;
                    break;
                default:
                    zenrarenCheckBoxHandSwipeEnterCheckout.Visibility = Visibility.Collapsed;
                    break;
            }
            // Runs after the version switch, so these two reception patterns show the hand-card
            // group even where a version case collapsed it.
            switch (PublicVariables.CurrentReceptionPattern)
            {
                case PublicVariables.RoomHandPattern.FootTechHelpPattern:
                    groupHandComms.Visibility = Visibility.Visible;
                    break;
                case PublicVariables.RoomHandPattern.HandLobbyPattern:
                    groupHandComms.Visibility = Visibility.Visible;
                    break;
            }

            // After both switches, a non-null guest room manager window hides these two panels,
            // whatever the cases above set.
            if (App.m_GuestRoomManagerWinodw != null)
            {
                wpBrushHand.Visibility = Visibility.Collapsed;
                wpPartialSettlement.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens the item-type list dialog in its item-type mode. ShowDialog blocks until the
        /// dialog closes, and nothing in this window reads its result.
        /// </summary>
        private void ButtonConsumptionType_Click(object sender, RoutedEventArgs e)
        {
            SelectItemsTypeSetting selectItemsTypeSetting = new SelectItemsTypeSetting();
            selectItemsTypeSetting.m_showType = SelectItemsTypeSetting.showType.ItemsType;
            selectItemsTypeSetting.ShowDialog();
        }

        /// <summary>
        /// Hidden keeps the button's layout space, unlike the Collapsed state the other toggles
        /// use.
        /// </summary>
        private void ZenrarenCheckBoxSelectTypeShow_Click(object sender, RoutedEventArgs e)
        {
            if (ZenrarenCheckBoxSelectTypeShow.IsChecked == true)
            {
                ButtonConsumptionType.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonConsumptionType.Visibility = Visibility.Hidden;
            }
        }

        private void zenrarenCheckNoAutomaticTheClock_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles both states by reading IsChecked, which lets getTheClockParameter call it with
        /// null arguments to match the dependent controls to the loaded value. Off hides the
        /// reminder label while keeping its space, and collapses the authorization box and the
        /// clock-down panel.
        /// </summary>
        private void zenrarenCheckEnabledServeArrivalTimeTheClock_Checked(object sender, RoutedEventArgs e)
        {
            if (zenrarenCheckEnabledServeArrivalTimeTheClock.IsChecked == true)
            {
                LabelsTheClockRemind.Visibility = Visibility.Visible;
                cbClockDownAuthorization.Visibility = Visibility.Visible;
                wpClockDown.Visibility = Visibility.Visible;
            }
            else
            {
                LabelsTheClockRemind.Visibility = Visibility.Hidden;
                cbClockDownAuthorization.Visibility = Visibility.Collapsed;
                wpClockDown.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 初始化 Parameter时钟参数
        /// </summary>
        public void getTheClockParameter()
        {
            // Loads the service clock keys from device settings through
            // DataExtensions.ConvertStringToInt, then sets the dependent controls' visibility from
            // the loaded switch.
            string strEnabled = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_check_enabled_serve_arrival_time_the_clock);
            if (strEnabled != null)
            {
                m_EnabledServeArrivalTimeTheClock = DataExtensions.ConvertStringToInt(strEnabled);
                zenrarenCheckEnabledServeArrivalTimeTheClock.IsChecked = m_EnabledServeArrivalTimeTheClock == 1;
            }
            string strResidueServeMinute = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_residue_serve_minute_the_clock);
            if (strResidueServeMinute != null)
            {
                m_ResidueServeMinuteTheClock = DataExtensions.ConvertStringToInt(strResidueServeMinute);
                zenrarenCheckResidueServeMinuteTheClock.Text = strResidueServeMinute;
            }
            string strBackTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_back_serve_item_over_time);
            if (strBackTime != null)
            {
                // oldTime is the field before this load, which is 0 the first time. A log entry is
                // written each time the key is found: a stored 15 logs a change from 0 to 15.
                int oldTime = m_BackServeItemOverTime;
                m_BackServeItemOverTime = DataExtensions.ConvertStringToInt(strBackTime);
                zenrarenCheckBackTime.Text = strBackTime;
                string Logger = string.Format("操作员：{0}({1})，前台页面业务参数设置设置了【返菜超时时间】从{2}变为{3}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, oldTime.ToString(), m_BackServeItemOverTime.ToString());
                SystemLogger.InsertLoggerToSystem("业务参数-返菜超时时间", Logger, 0);
            }
            string strClockDownAuthorization = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_clock_down_authorization);
            if (strClockDownAuthorization != null)
            {
                m_ClockDownAuthorization = DataExtensions.ConvertStringToInt(strClockDownAuthorization);
                cbClockDownAuthorization.IsChecked = m_ClockDownAuthorization == 1;
            }
            string strNoAutomaticTheClock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_check_noAutomatic_theClock);
            if (strNoAutomaticTheClock != null)
            {
                m_NoAutomaticTheClock = DataExtensions.ConvertStringToInt(strNoAutomaticTheClock);
                zenrarenCheckNoAutomaticTheClock.IsChecked = m_NoAutomaticTheClock == 1;
            }

            // Reset before reading, so the box is checked only when the stored MAC matches this
            // machine.
            cbArrivalTimeLowerClock.IsChecked = false;
            string strArrivalTimeTheClockMAC = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_arrival_time_lower_clock);
            if (strArrivalTimeTheClockMAC != null)
            {
                string mac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
                if (mac==strArrivalTimeTheClockMAC)
                {
                    m_ArrivalTimeLowerClockMac= strArrivalTimeTheClockMAC;
                    cbArrivalTimeLowerClock.IsChecked = true;
                }
            }

            // Called directly because setting IsChecked above does not raise Checked when the
            // value is already false, and the dependent controls must match either way.
            zenrarenCheckEnabledServeArrivalTimeTheClock_Checked(null, null);
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <returns></returns>
        public void saveTheClockParameter()
        {
            // 技师到点是否开启
            int iCheckEnabledServeArrivalTimeTheClock = zenrarenCheckEnabledServeArrivalTimeTheClock.IsChecked == true ? 1 : 0;
            // Writes the clock keys whose control state differs from the load-time fields. The
            // enable switch and the reminder minutes are also passed to AddSysParams. The
            // clock-down authorization and no-automatic keys are written without their fields
            // being updated.
            if (m_EnabledServeArrivalTimeTheClock != iCheckEnabledServeArrivalTimeTheClock)
            {
                m_EnabledServeArrivalTimeTheClock = iCheckEnabledServeArrivalTimeTheClock;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_check_enabled_serve_arrival_time_the_clock, iCheckEnabledServeArrivalTimeTheClock.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_check_enabled_serve_arrival_time_the_clock, 0);
            }
            // 技师离店提前X分钟提示 
            int iResidueServeMinuteTheClock = (int)zenrarenCheckResidueServeMinuteTheClock.InputValue;
            if (m_ResidueServeMinuteTheClock != iResidueServeMinuteTheClock)
            {
                m_ResidueServeMinuteTheClock = iResidueServeMinuteTheClock;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_residue_serve_minute_the_clock, iResidueServeMinuteTheClock.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_residue_serve_minute_the_clock, 0);
            }

            // 时钟下钟授权
            int iClockDownAuthorization = cbClockDownAuthorization.IsChecked == true ? 1 : 0;
            if (m_ClockDownAuthorization != iClockDownAuthorization)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_clock_down_authorization, iClockDownAuthorization.ToString());
            }
            //未启用时钟前是否允许技师计时 
            int iCheckNoAutomaticTheClock = zenrarenCheckNoAutomaticTheClock.IsChecked == true ? 1 : 0;
            if (m_NoAutomaticTheClock != iCheckNoAutomaticTheClock)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_check_noAutomatic_theClock, iCheckNoAutomaticTheClock.ToString());
            }

            // Same MAC rule as the voice key in SaveParameter: checked writes this machine's
            // address, unchecked clears the key only if it held this machine's address at load.
            int iArrivalTimeLowerClock = cbArrivalTimeLowerClock.IsChecked == true ? 1 : 0;
            string mac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            if (iArrivalTimeLowerClock == 1)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_arrival_time_lower_clock, mac);
            }
            else
            {
                if (m_ArrivalTimeLowerClockMac == mac)
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_arrival_time_lower_clock, "");
                }
            }
        }
        #endregion



        #region 指定验证再结账
        /// <summary>
        /// Loads the re-checkout verification switch, the verification mode and the SMS phone, then
        /// makes sure the SMS template for this feature exists.
        /// </summary>
        public void getReCheckoutParameter()
        {
            //开启指定验证再结账
            string strEnabledReCheckout = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify);
            if (strEnabledReCheckout != null)
            {
                m_EnabledReCheckout = DataExtensions.ConvertStringToInt(strEnabledReCheckout);
                zenrarenCheckReCheckout.IsChecked = m_EnabledReCheckout == 1;
            }

            //指定结账验证方式
            string strReCheckoutVerifyMode = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify_mode);
            if (strReCheckoutVerifyMode != null)
            {
                m_ReCheckoutVerifyMode = DataExtensions.ConvertStringToInt(strReCheckoutVerifyMode);
                // 0 selects system verification. Any other value selects SMS, shows the phone box
                // and hides lbInfo.
                if (m_ReCheckoutVerifyMode == 0)
                {
                    radioSystemVerifyCode.IsChecked = true;
                }
                else
                {
                    radioSMSVerifyCode.IsChecked = true;
                    zenrarenSMSVerifyCode.Visibility = Visibility.Visible;
                    lbInfo.Visibility = Visibility.Collapsed;
                }
            }
            //指定结账短信验证
            string strReCheckoutSmsPhone = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify_sms_phone);
            if (strReCheckoutSmsPhone != null)
            {
                zenrarenSMSVerifyCode.Text = strReCheckoutSmsPhone;
            }
            //读取短信模板
            List<mem_sms_parameter> smsCsModelList = SmsGroupSendManager.Instance.getAllSmsCsModelList();
            // The template is created only when the list is non-null and non-empty; an empty list
            // skips creation. The lookup is by v_code, so an existing template with that code is
            // left untouched.
            if (smsCsModelList != null && smsCsModelList.Count > 0)
            {
                var smsCsModel = smsCsModelList.Where(e => e.v_code== "指定短信验证").FirstOrDefault();
                if (smsCsModel == null)
                {
                    // 短信模板不存在，创建短信模板
                    mem_sms_parameter smsCsModelNew = new mem_sms_parameter();
                    smsCsModelNew.v_code = "指定短信验证";
                    smsCsModelNew.v_description = "点击获取指定结账短信验证码!";
                    smsCsModelNew.v_name = "您本次操作的验证码是{0}，如非本人操作请谨慎处理";
                    SmsGroupSendManager.Instance.smsCsAdd(smsCsModelNew);
                }
            }
        }
        /// <summary>
        /// 保存参数
        /// </summary>
        /// <returns></returns>
        public void setReCheckoutParameter()
        {
            // Writes the switch first. When it is off, the mode and phone stay as stored and
            // nothing else is checked.
            int iEnabledReCheckout = zenrarenCheckReCheckout.IsChecked == true ? 1 : 0;
            if (m_EnabledReCheckout != iEnabledReCheckout)
            {
                m_EnabledReCheckout = iEnabledReCheckout;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify, iEnabledReCheckout.ToString());
            }
            if (iEnabledReCheckout == 0)
            {
                return;
            }
            string xzfVerifySmsPhone = "";
            int iVerifyMode = 0;
            if (radioSystemVerifyCode.IsChecked == true)
            {
                iVerifyMode = 0;
            }
            else
            {
                iVerifyMode = 1;
                xzfVerifySmsPhone = zenrarenSMSVerifyCode.Text;
                // An empty number shows a message, moves focus to the phone box and ends this
                // method before the mode is written.
                if (string.IsNullOrEmpty(xzfVerifySmsPhone))
                {
                    MessageBoxHelper.Instance.ShowMessageBox("指定结账验证手机号码不能为空", "系统提示");
                    zenrarenSMSVerifyCode.Focus();
                    return;
                }
            }
            // The mode is written when it changes. The phone is written whenever SMS mode is
            // selected, so editing only the number is saved too.
            if (m_ReCheckoutVerifyMode != iVerifyMode)
            {
                m_ReCheckoutVerifyMode = iVerifyMode;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify_mode, iVerifyMode.ToString());
            }
            if (iVerifyMode == 1 && !string.IsNullOrEmpty(xzfVerifySmsPhone))
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify_sms_phone, xzfVerifySmsPhone.ToString());
            }
        }

        /// <summary>
        /// Shows the mode choices while re-checkout verification is on; the Unchecked handler below
        /// collapses them.
        /// </summary>
        private void zenrarenCheckBoxReCheckout_Checked(object sender, RoutedEventArgs e)
        {
            wpVerifyMode.Visibility = Visibility.Visible;
        }

        private void zenrarenCheckBoxReCheckout_UnChecked(object sender, RoutedEventArgs e)
        {
            wpVerifyMode.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Selecting SMS shows the phone box and lbInfo; unselecting it collapses both.
        /// </summary>
        private void radioSMSVerifyCode_Checked(object sender, RoutedEventArgs e)
        {
            zenrarenSMSVerifyCode.Visibility = Visibility.Visible;
            lbInfo.Visibility = Visibility.Visible;
        }

        private void radioSMSVerifyCode_Unchecked(object sender, RoutedEventArgs e)
        {
            zenrarenSMSVerifyCode.Visibility = Visibility.Collapsed;
            lbInfo.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 首次预约设置
        /// <summary>
        /// The number lists are built first because the loaded values are applied as indexes: item
        /// n sits at index n-1, so a stored 5 selects index 4. A stored 0, or a missing key with a
        /// 0 default, gives index -1 and no selection.
        /// </summary>
        private void appointmentSetInitControl()
        {
            ZenrarenComboBoxTiXingTime.Items.Clear();
            ZenrarenComboBoxJianGeTime.Items.Clear();
            // One loop fills both lists: the remind list gets 1–30 and the interval list only
            // 1–10.
            for (int i = 1; i <= 30; i++)
            {
                ZenrarenComboBoxTiXingTime.Items.Add(i);
                if (i <= 10)
                {
                    ZenrarenComboBoxJianGeTime.Items.Add(i);
                }
            }
            ZenrarenComboBoxAppointmentReserveTime.Items.Clear();
            ZenrarenComboBoxAppointmentAcquiescereServeTime.Items.Clear();
            // The reserve list and the default-serve list both hold 1–60.
            for (int i = 1; i <= 60; i++)
            {
                ZenrarenComboBoxAppointmentReserveTime.Items.Add(i);
                ZenrarenComboBoxAppointmentAcquiescereServeTime.Items.Add(i);
            }
            string strEnableNativeAppointmentRemind = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_native_appointment_remind);
            if (strEnableNativeAppointmentRemind != null)
            {
                m_EnableNativeAppointmentRemind = DataExtensions.ConvertStringToInt(strEnableNativeAppointmentRemind);
                ZenrarenCheckBoxNativeAppointmentRemind.IsChecked = m_EnableNativeAppointmentRemind == 1 ? true : false;
            }
            string strAppointmentRemindTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_remind_time);
            if (strAppointmentRemindTime != null)
            {
                m_AppointmentRemindTime = DataExtensions.ConvertStringToInt(strAppointmentRemindTime);
            }
            ZenrarenComboBoxTiXingTime.SelectedIndex = m_AppointmentRemindTime - 1;
            string strAppointmentRemindTimeInterval = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_remind_time_interval);
            if (strAppointmentRemindTimeInterval != null)
            {
                m_AppointmentRemindTimeInterval = DataExtensions.ConvertStringToInt(strAppointmentRemindTimeInterval);
            }
            ZenrarenComboBoxJianGeTime.SelectedIndex = m_AppointmentRemindTimeInterval - 1;

            string strEnableAppoinmentShowHome = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_show_home);
            if (strEnableAppoinmentShowHome != null)
            {
                m_EnableAppointmentShowHome = DataExtensions.ConvertStringToInt(strEnableAppoinmentShowHome);
                ZenrarenCheckBoxAppointmentShowHome.IsChecked = m_EnableAppointmentShowHome == 1 ? true : false;
            }
            string strAppointmentReserveTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_reserve_time);
            if (strAppointmentReserveTime != null)
            {
                m_AppointmentReserveTime = DataExtensions.ConvertStringToInt(strAppointmentReserveTime);
            }
            ZenrarenComboBoxAppointmentReserveTime.SelectedIndex = m_AppointmentReserveTime - 1;
            string strNoAppointmentOpenTable = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_no_appointment_open_table);
            if (strNoAppointmentOpenTable != null)
            {
                m_NoAppointmentOpenTable = DataExtensions.ConvertStringToInt(strNoAppointmentOpenTable);
                ZenrarenCheckBoxNoAppointmentOpenTable.IsChecked = m_NoAppointmentOpenTable == 1 ? true : false;
            }
            string strAppointmentAcquiescereServeTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_acquiescere_serve_time);
            if (strAppointmentAcquiescereServeTime != null)
            {
                m_AppointmentAcquiescereServeTime = DataExtensions.ConvertStringToInt(strAppointmentAcquiescereServeTime);
            }
            ZenrarenComboBoxAppointmentAcquiescereServeTime.SelectedIndex = m_AppointmentAcquiescereServeTime - 1;
            string strAppointmentAcquiesceSalesman = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_select_salesman);
            if (strAppointmentAcquiesceSalesman != null)
            {
                m_AppointmentSelectSalesman = DataExtensions.ConvertStringToInt(strAppointmentAcquiesceSalesman);
                ZenrarenCheckBoxAppointmentSelectSalesman.IsChecked = m_AppointmentSelectSalesman == 1 ? true : false;
            }
            string strAppointmentAcquiesceTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_acquiesce_time);
            if (strAppointmentAcquiesceTime != null)
            {
                m_AppointmentAcquiesceTime = DataExtensions.ConvertStringToDecimal(strAppointmentAcquiesceTime);
                // The box gets the raw stored string, while the decimal field is what saving
                // compares against.
                ZenrarenComboBoxAppointmentAcquiesceTime.Text = strAppointmentAcquiesceTime;
            }
            string strAppointmentAcquiesceIntervaTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_interva_time);
            if (strAppointmentAcquiesceIntervaTime != null)
            {
                m_AppointmentIntervaTime = DataExtensions.ConvertStringToInt(strAppointmentAcquiesceIntervaTime);
                ZenrarenCheckBoxAppointmentIntervaTime.IsChecked = m_AppointmentIntervaTime == 1 ? true : false;
            }
            string strAppointmentAcquiesceIntervaTimeNum = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_interva_time_num);
            if (strAppointmentAcquiesceIntervaTimeNum != null)
            {
                m_AppointmentIntervaTimeNum = DataExtensions.ConvertStringToInt(strAppointmentAcquiesceIntervaTimeNum);
                TextBoxsAppointmentIntervaTime.Text = m_AppointmentIntervaTimeNum.ToString();
            }
        }

        /// <summary>
        /// List values are read back through SelectedValue, which is the int item itself and not
        /// its index, so load and save agree: choosing 12 saves "12". From the show-home switch
        /// onward, each written key is also passed to AddSysParams.
        /// </summary>
        private void btnAppointmentParameterSave()
        {
            int iEnableNativeAppointmentRemind = ZenrarenCheckBoxNativeAppointmentRemind.IsChecked == true ? 1 : 0;
            if (m_EnableNativeAppointmentRemind != iEnableNativeAppointmentRemind)
            {
                m_EnableNativeAppointmentRemind = iEnableNativeAppointmentRemind;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_native_appointment_remind, iEnableNativeAppointmentRemind.ToString());
            }
            int iAppointmentRemindTime = DataExtensions.ConvertObjectToInt(ZenrarenComboBoxTiXingTime.SelectedValue);
            if (m_AppointmentRemindTime != iAppointmentRemindTime)
            {
                m_AppointmentRemindTime = iAppointmentRemindTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_remind_time, iAppointmentRemindTime.ToString());
            }
            int iAppointmentRemindTimeInterval = DataExtensions.ConvertObjectToInt(ZenrarenComboBoxJianGeTime.SelectedValue);
            if (m_AppointmentRemindTimeInterval != iAppointmentRemindTimeInterval)
            {
                m_AppointmentRemindTimeInterval = iAppointmentRemindTimeInterval;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_remind_time_interval, iAppointmentRemindTimeInterval.ToString());
            }
            //预约设置（是否显示到首页）
            int iEableAppointMentShowHome = ZenrarenCheckBoxAppointmentShowHome.IsChecked == true ? 1 : 0;
            if (m_EnableAppointmentShowHome != iEableAppointMentShowHome)
            {
                m_EnableAppointmentShowHome = iEableAppointMentShowHome;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_show_home, iEableAppointMentShowHome.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_enable_appointment_show_home, 1);
            }
            //预约设置（预约保留时间）
            int iAppointmentReserveTime = DataExtensions.ConvertObjectToInt(ZenrarenComboBoxAppointmentReserveTime.SelectedValue);
            if (m_AppointmentReserveTime != iAppointmentReserveTime)
            {
                m_AppointmentReserveTime = iAppointmentReserveTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_reserve_time, iAppointmentReserveTime.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_appointment_reserve_time, 1);
            }
            //预约是否允许单独开台
            int i_NoAppointmentOpenTable = ZenrarenCheckBoxNoAppointmentOpenTable.IsChecked == true ? 1 : 0;
            if (m_NoAppointmentOpenTable != i_NoAppointmentOpenTable)
            {
                m_NoAppointmentOpenTable = i_NoAppointmentOpenTable;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_no_appointment_open_table, i_NoAppointmentOpenTable.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_enable_no_appointment_open_table, 1);
            }
            //预约设置（默认服务时间）
            int iAppointmentAcquiescereServeTime = DataExtensions.ConvertObjectToInt(ZenrarenComboBoxAppointmentAcquiescereServeTime.SelectedValue);
            if (m_AppointmentAcquiescereServeTime != iAppointmentAcquiescereServeTime)
            {
                m_AppointmentAcquiescereServeTime = iAppointmentAcquiescereServeTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_acquiescere_serve_time, iAppointmentAcquiescereServeTime.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_appointment_acquiescere_serve_time, 1);
            }
            //是否默认选择营销员
            int iAppointmentSelectSalesman = ZenrarenCheckBoxAppointmentSelectSalesman.IsChecked == true ? 1 : 0;
            if (m_AppointmentSelectSalesman != iAppointmentSelectSalesman)
            {
                m_AppointmentSelectSalesman = iAppointmentSelectSalesman;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_select_salesman, iAppointmentSelectSalesman.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_enable_appointment_select_salesman, 1);
            }
            //预约设置（预约缺省时间）
            decimal strAppointmentAcquiesceTime = ZenrarenComboBoxAppointmentAcquiesceTime.InputValue;
            if (m_AppointmentAcquiesceTime != strAppointmentAcquiesceTime)
            {
                m_AppointmentAcquiesceTime = strAppointmentAcquiesceTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_appointment_acquiesce_time, strAppointmentAcquiesceTime.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_appointment_acquiesce_time, 1);
            }
            //预约设置（预约间隔时间）
            int strAppointmentIntervalTime = ZenrarenCheckBoxAppointmentIntervaTime.IsChecked == true ? 1 : 0;
            if (m_AppointmentIntervaTime != strAppointmentIntervalTime)
            {
                m_AppointmentIntervaTime = strAppointmentIntervalTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_interva_time, strAppointmentIntervalTime.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_enable_appointment_interva_time, 1);
            }
            // The trimmed text is compared by its ConvertStringToInt value but saved as the
            // trimmed text itself.
            string intervaTimeNum = TextBoxsAppointmentIntervaTime.Text.Trim();
            if (m_AppointmentIntervaTimeNum != DataExtensions.ConvertStringToInt(intervaTimeNum))
            {
                m_AppointmentIntervaTimeNum = DataExtensions.ConvertStringToInt(intervaTimeNum);
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_appointment_interva_time_num, intervaTimeNum.ToString());
                WebServiceManager.Instance.AddSysParams(FrontOfficeParameterSetting.i_enable_appointment_interva_time_num, 1);
            }
        }
        #endregion

        #region 消费分提成
        /// <summary>
        /// Index 0 hides all reminder inputs and clears the countdown text. Index 1 shows the
        /// countdown box, resets it to "0" and sets labels for a repeating interval. Index 2 shows
        /// the remaining-time box, cleared. Because selecting resets these texts, ProportionSetup
        /// fills in the reminder value only after setting the index.
        /// </summary>
        private void ZenrarenComboBoxCZKZ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (ZenrarenComboBoxCZKZ.SelectedIndex)
            {
                case 0:
                    textBoxRemind.Text = "";
                    WrapPanelStop.Visibility = Visibility.Collapsed;
                    WrapPanelRemind.Visibility = Visibility.Collapsed;
                    LabelsRemind1.Visibility = Visibility.Collapsed;
                    LabelsRemind2.Visibility = Visibility.Collapsed;
                    TextBoxSyyj.Visibility = Visibility.Collapsed;
                    textBoxRemind.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    LabelsRemind1.Visibility = Visibility.Visible;
                    LabelsRemind2.Visibility = Visibility.Visible;
                    WrapPanelStop.Visibility = Visibility.Visible;
                    WrapPanelRemind.Visibility = Visibility.Visible;
                    TextBoxSyyj.Visibility = Visibility.Collapsed;
                    textBoxRemind.Visibility = Visibility.Visible;
                    textBoxRemind.Text = "0";
                    LabelsRemind1.Content = "消费累计时间每达到";
                    LabelsRemind2.Content = "分钟倒计时灯自动闪烁一次";
                    break;
                case 2:
                    LabelsRemind1.Visibility = Visibility.Visible;
                    LabelsRemind2.Visibility = Visibility.Visible;
                    WrapPanelStop.Visibility = Visibility.Visible;
                    WrapPanelRemind.Visibility = Visibility.Visible;
                    TextBoxSyyj.Text = "";
                    TextBoxSyyj.Visibility = Visibility.Visible;
                    textBoxRemind.Visibility = Visibility.Collapsed;
                    LabelsRemind1.Content = "消费剩余时间为";
                    LabelsRemind2.Content = "分钟倒计时灯自动闪烁一次";
                    break;
            }
        }

        /// <summary>
        /// Loads the total-commission switch, the clock-control mode, and the lamp and tip options
        /// from the general settings.
        /// </summary>
        private void ProportionSetup()
        {
            //总提成开关按钮
            string strzttcbdk = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_ztjs_gbdk);
            if (strzttcbdk != null)
            {
                m_i_ztjs_gbdk = DataExtensions.ConvertStringToInt(strzttcbdk);
                zenrarenCheckBoxZTJSGBDK.IsChecked = m_i_ztjs_gbdk == 1 ? true : false;
            }
            ZenrarenComboBoxCZKZ.Items.Clear();
            ZenrarenComboBoxCZKZ.Items.Add("不使用钟控");
            ZenrarenComboBoxCZKZ.Items.Add("倒计时");
            ZenrarenComboBoxCZKZ.Items.Add("剩余时间");
            // The default index 1 is selected before the stored mode is read, so with no stored
            // mode the countdown layout is shown.
            ZenrarenComboBoxCZKZ.SelectedIndex = m_czkt_czkz;
            string strczztkz = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_czkz);
            if (strczztkz != null)
            {
                m_czkt_czkz = DataExtensions.ConvertStringToInt(strczztkz);
                ZenrarenComboBoxCZKZ.SelectedIndex = m_czkt_czkz;
            }
            //设置钟控暂停时是否继续计算
            string strzkzt = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_ztjf);
            if (strzkzt != null)
            {
                m_czkt_ztjf = DataExtensions.ConvertStringToInt(strzkzt);
                cbxStopStime.IsChecked = (m_czkt_ztjf == 1) ? true : false;
            }
            //设置钟控关闭灯控
            string strdkfglkj = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_gbdk);
            if (strdkfglkj != null)
            {
                m_czkt_gbdk = DataExtensions.ConvertStringToInt(strdkfglkj);
                cbxCloseLight.IsChecked = (m_czkt_gbdk == 1) ? true : false;
            }
            //设置钟控提示 
            string strtc = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_czkz_remind);
            // One reminder key serves both modes. In mode 1 it goes into the countdown box; in
            // mode 2 it goes into the remaining-time box only when it is 0 or more. -1 is how an
            // empty remaining-time box is saved, so it loads back empty. In mode 0 it is not
            // shown.
            if (strtc != null)
            {
                int tempRemindIng = DataExtensions.ConvertStringToInt(strtc);
                if (m_czkt_czkz == 1)
                {
                    textBoxRemind.Text = strtc;
                }
                else if (m_czkt_czkz == 2)
                {
                    if (tempRemindIng >= 0)
                    {
                        TextBoxSyyj.Text = strtc;
                    }
                }
            }
            //控制灯光时长
            string lampDurationControl = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_lamp_duration_control);
            if (lampDurationControl != null)
            {
                m_LampDurationControl = DataExtensions.ConvertStringToInt(lampDurationControl);
                zenrarenCheckBoxLampDurationControl.IsChecked = (m_LampDurationControl == 1) ? true : false;
            }
            //灯光时长
            string strLampDuration = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_lamp_duration);
            if (strLampDuration != null)
            {
                m_LampDuration = strLampDuration;
                textBoxLampDuration.Text = m_LampDuration;
            }
            //前台消息提示
            string frontMsgTips = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_front_msg_tips);
            if (frontMsgTips != null)
            {
                m_FrontMsgTips = DataExtensions.ConvertStringToInt(frontMsgTips);
                cbFrontMsgTips.IsChecked = (m_FrontMsgTips == 1) ? true : false;
            }
            //房台灯光操作提示
            string roomFlashLightTips = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_room_flash_light_tips);
            if (roomFlashLightTips != null)
            {
                m_RoomFlashLightTips = DataExtensions.ConvertStringToInt(roomFlashLightTips);
                cbRoomFlashLightTips.IsChecked = (m_RoomFlashLightTips == 1) ? true : false;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        private void ZENRARENMessageTipsSave()
        {
            //总提成开关
            int zztcbdk = zenrarenCheckBoxZTJSGBDK.IsChecked == true ? 1 : 0;
            // Writes the clock and lamp keys that differ from their load-time fields, without
            // updating those fields, and always writes the reminder key.
            if (m_i_ztjs_gbdk != zztcbdk)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_ztjs_gbdk, zztcbdk.ToString());
            }
            //设置配置于钟控
            int czztkz = ZenrarenComboBoxCZKZ.SelectedIndex;
            if (m_czkt_czkz != czztkz)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_czkz, czztkz.ToString());
            }
            //设置钟控暂停时是否继续计算
            int zkzt = cbxStopStime.IsChecked == true ? 1 : 0;
            if (m_czkt_ztjf != zkzt)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_ztjf, zkzt.ToString());
            }
            //设置钟控关闭灯控
            int dkfglkj = cbxCloseLight.IsChecked == true ? 1 : 0;
            if (m_czkt_gbdk != dkfglkj)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_gbdk, dkfglkj.ToString());
            }
            //设置钟控提示 
            int tc = 0;
            if (czztkz == 1)
            {
                tc = System.Convert.ToInt32(textBoxRemind.Text);
            }
            else if (czztkz == 2)
            {
                if (string.IsNullOrEmpty(TextBoxSyyj.Text))
                {
                    tc = -1;
                }
                else
                {
                    tc = DataExtensions.ConvertStringToInt(TextBoxSyyj.Text);
                }
            }

            // Written on every save, whether or not the mode or text changed.
            FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_czkt_czkz_remind, tc.ToString());
            //控制灯光时长
            int iLampDurationControl = zenrarenCheckBoxLampDurationControl.IsChecked == true ? 1 : 0;
            if (m_LampDurationControl != iLampDurationControl)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_lamp_duration_control, iLampDurationControl.ToString());
            }
            //灯光时长
            string tempLampDuration = textBoxLampDuration.Text;
            // Compared as raw text, so "10" and "010" count as different.
            if (m_LampDuration != tempLampDuration)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_lamp_duration, tempLampDuration.ToString());
            }
            //前台消息提示
            int iFrontMsgTips = cbFrontMsgTips.IsChecked == true ? 1 : 0;
            if (m_FrontMsgTips != iFrontMsgTips)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_front_msg_tips, iFrontMsgTips.ToString());
            }
            //房台灯光操作提示
            int iRoomFlashLightTips = cbRoomFlashLightTips.IsChecked == true ? 1 : 0;
            if (m_RoomFlashLightTips != iRoomFlashLightTips)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_room_flash_light_tips, iRoomFlashLightTips.ToString());
            }
        }
        #endregion

        #region 温馨港湾
        /// <summary>
        /// The 基础参数 tab is collapsed for every version except one, which shows it and opens on tab
        /// 0. The other listed versions open on tab 1, and the default case leaves the selected tab
        /// as XAML set it.
        /// </summary>
        private void ZenrarenComBoxSet()
        {
            TabItemJccs.Visibility = Visibility.Collapsed;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.洗浴宝典:
                    tabControlParameterSetting.SelectedIndex = 1;
                    break;
                case SoftVersionType.足到行云:
                case SoftVersionType.帮浴宝典:
                case SoftVersionType.会所管理MC:
                case SoftVersionType.温馨港湾:
                    tabControlParameterSetting.SelectedIndex = 1;
                    break;
                case SoftVersionType.酒店管理MC:
                    TabItemJccs.Visibility = Visibility.Visible;
                    tabControlParameterSetting.SelectedIndex = 0;
                    break;
                default:
                    break;

            }
        }

        private void InitWenKanParameter()
        {
            // The call-count list holds 1–6, and the stored value is an index into it, so a stored
            // 2 selects 3 calls.
            ZenrarenComboBoxCallTimes.Items.Add(1);
            ZenrarenComboBoxCallTimes.Items.Add(2);
            ZenrarenComboBoxCallTimes.Items.Add(3);
            ZenrarenComboBoxCallTimes.Items.Add(4);
            ZenrarenComboBoxCallTimes.Items.Add(5);
            ZenrarenComboBoxCallTimes.Items.Add(6);
            // 设置呼叫次数
            string strZenrarenComboBoxCallTimes = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_call_times);
            if (strZenrarenComboBoxCallTimes != null)
            {
                // int.Parse throws on a non-numeric stored value, like the keys in InitControl.
                m_CallTimes = int.Parse(strZenrarenComboBoxCallTimes);
                ZenrarenComboBoxCallTimes.SelectedIndex = m_CallTimes;
            }
            //设置超时自动停止
            string strAutoStop = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_auto_stop);
            if (strAutoStop != null)
            {
                m_OutmodedAutoStop = int.Parse(strAutoStop);
                ZenrarenCheckBoxOutmodedAutoStop.IsChecked = m_OutmodedAutoStop == 1 ? true : false;
            }
            //设置超时时间
            string strOutmodedTime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_time);
            if (strOutmodedTime != null)
            {
                m_OutmodedTime = strOutmodedTime;
                zenrarenCheckOutmodedTime.Text = m_OutmodedTime;
            }
        }

        private void SaveWenKanParameter()
        {
            // 设置呼叫次数
            int iZenrarenComboBoxCallTimes = ZenrarenComboBoxCallTimes.SelectedIndex;
            if (m_CallTimes != iZenrarenComboBoxCallTimes)
            {
                m_CallTimes = iZenrarenComboBoxCallTimes;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_call_times, iZenrarenComboBoxCallTimes.ToString());
            }
            //设置超时自动停止
            int iCheckAutoStop = ZenrarenCheckBoxOutmodedAutoStop.IsChecked == true ? 1 : 0;
            if (m_OutmodedAutoStop != iCheckAutoStop)
            {
                m_OutmodedAutoStop = iCheckAutoStop;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_auto_stop, iCheckAutoStop.ToString());
            }
            //设置超时时间
            string iCheckOutmodedTime = zenrarenCheckOutmodedTime.Text;
            // Compared and saved as raw text; no numeric check is made here.
            if (iCheckOutmodedTime != m_OutmodedTime)
            {
                m_OutmodedTime = iCheckOutmodedTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_bath_center_outmoded_time, iCheckOutmodedTime.ToString());
            }
        }

        /// <summary>
        /// Opens the same dialog as ButtonConsumptionType_Click, but in its voice item-type mode.
        /// </summary>
        private void cbVoiceItem1_Click(object sender, RoutedEventArgs e)
        {
            SelectItemsTypeSetting selectItemsTypeSetting = new SelectItemsTypeSetting();
            selectItemsTypeSetting.m_showType = SelectItemsTypeSetting.showType.ItemTypeVoice;
            selectItemsTypeSetting.ShowDialog();
        }

        /// <summary>
        /// Shows the timeout label, the time box and the stop label while auto stop is on; the
        /// Unchecked handler collapses all three.
        /// </summary>
        private void zenrarenCheckBoxOutmodedAutoStop_Checked(object sender, RoutedEventArgs e)
        {
            labCallCS.Visibility = Visibility.Visible;
            zenrarenCheckOutmodedTime.Visibility = Visibility.Visible;
            labCallStop.Visibility = Visibility.Visible;
        }

        private void zenrarenCheckBoxOutmodedAutoStop_Unchecked(object sender, RoutedEventArgs e)
        {
            labCallCS.Visibility = Visibility.Collapsed;
            zenrarenCheckOutmodedTime.Visibility = Visibility.Collapsed;
            labCallStop.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Tests the current text with the new input appended against a digits-only pattern. For
        /// example, "12" plus "a" is rejected by setting Handled to true. Because only digits are
        /// allowed anywhere, appending is enough for the check.
        /// </summary>
        private void ZenrarenComboBoxAppointmentAcquiesceTime_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string text = ZenrarenComboBoxAppointmentAcquiesceTime.Text + e.Text;
            string regular = "^[0-9]*$";
            if (System.Text.RegularExpressions.Regex.IsMatch(text, regular))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Presets: indexes 0, 1 and 2 put 1, 10 and 30 into the lamp duration box, and any other
        /// index leaves it unchanged.
        /// </summary>
        private void ZenrarenComboBoxLampDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (ZenrarenComboBoxLampDuration.SelectedIndex)
            {
                case 0:
                    textBoxLampDuration.Text = "1";
                    break;
                case 1:
                    textBoxLampDuration.Text = "10";
                    break;
                case 2:
                    textBoxLampDuration.Text = "30";
                    break;
            }
        }

        /// <summary>
        /// Empty text is allowed. A value of 0 or less is replaced with "1"; setting Text raises
        /// this handler again, which then finds 1 and stops.
        /// </summary>
        private void textBoxLampDuration_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(textBoxLampDuration.Text))
            {
                if (textBoxLampDuration.InputValue <= 0)
                {
                    textBoxLampDuration.Text = "1";
                }
            }
        }

        /// <summary>
        /// Copies the chosen preset into the interval text box, which is what
        /// btnAppointmentParameterSave reads. The field is null only until InitializeComponent has
        /// connected it.
        /// </summary>
        private void ZenrarenComboBoxAppointmentIntervaTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ZenrarenComboBoxAppointmentIntervaTime != null)
            {
                TextBoxsAppointmentIntervaTime.Text = ZenrarenComboBoxAppointmentIntervaTime.SelectedValue.ToString();
            }
        }
        #endregion


    }
}

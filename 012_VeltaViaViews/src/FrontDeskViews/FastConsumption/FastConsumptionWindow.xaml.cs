/*
 * Runs a quick-charge checkout window. The cashier enters an amount, an optional discounted
 * amount, points and a remark, can attach a member found by search or by card read, and then pays
 * through one chosen payment way. A single placeholder line item, rebuilt on load and on every
 * reset, carries the amount and the staff commission into the CheckoutManager singleton; the
 * chosen payment window reaches that singleton through the ExcutePreFastCheckOut callback stored
 * on a CheckOutObject. Member state is shared between the static MemberManager.MemberData and
 * fastConsumptionUCtrl.MemberData, and both are cleared on reset and on close. After checkout,
 * UnionPayView_ClearMethod resets the form, issues a new bill number to the main front window and
 * closes this window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using QuaviNex.Common;
using QuaviNex.Device;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using static VeltaVia.Modules.CheckoutManager.CheckoutManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.FastConsumption
{
    /// <summary>
    /// FastConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FastConsumptionWindow
    {

        #region ====== 委托 ======

        /// <summary>
        /// Callback for clearing member info kept outside this window; it is invoked before every
        /// member search, and before the union pay cashier opens when no member is attached.
        /// </summary>
        public delegate void DelegateClearMainMemberInfo();

        public delegate void PayableDelegate(decimal money);

        /// <summary>
        /// Matches the staff commission control's method that loads the commission staff for one
        /// line item, given the item's Pk and Type.
        /// </summary>
        public delegate void SetStaffInfoDelegate(List<StaffCommissionModel> StaffCommissionModelList, int itemPk, int type);

        #endregion ====== 委托 ======

        #region ====== 属性 ======

        /// <summary>
        /// Backing field for MemberData; the setter raises OnPropertyChanged so bound controls
        /// refresh.
        /// </summary>
        private mem_data memberData;
        /// <summary>
        /// 会员数据
        /// </summary>
        public mem_data MemberData {
            get { return memberData; }
            set {
                memberData = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to consumeMoney at the start of each payment attempt; ExcutePreFastCheckOut uses it
        /// as needPay and xiaoFeiMoney and as the base of the discount amount.
        /// </summary>
        private decimal payableMoney;
        /// <summary>
        /// consumeMoney, afterDiscountMoney, integralMoney and remark are copied from the input
        /// controls by VerifyInput; the payment handler can then adjust the two amounts further.
        /// </summary>
        private decimal consumeMoney;
        private decimal afterDiscountMoney;
        private decimal integralMoney;
        private string remark;
        /// <summary>
        /// Built anew for each payment attempt; the fingerprint callback needs it to be non-null
        /// before it opens the member pay window.
        /// </summary>
        private CheckOutObject checkOutObject;
        /// <summary>
        /// Null until the window loads, then it holds the single placeholder item built by
        /// InitializeStaffInfo.
        /// </summary>
        private List<SellProductInfoModel> commodityList;
        public PayableDelegate payableDelegate;
        public SetStaffInfoDelegate setStaffInfoDelegate;
        /// <summary>
        /// The same object as commodityList[0], so commission data written by SetStaffInfoStr lands
        /// on the item that is handed to checkout.
        /// </summary>
        private SellProductInfoModel sellProductInfoModel;

        private string billNo;
        public string BillNo {
            get { return billNo; }
            set { billNo = value; OnPropertyChanged(); }
        }

        public DelegateClearMainMemberInfo delegateClearMainMemberInfo;
        /// <summary>
        /// Set true only when the union pay cashier is entered; UnionPayView_ClearMethod shows the
        /// success message only while it is true, then resets it.
        /// </summary>
        private bool IsSuccess;
        #endregion ====== 属性 ======

        #region ====== 构造函数 ======

        /// <summary>
        /// 构造函数
        /// </summary>
        public FastConsumptionWindow()
        {
            // Field defaults are set before InitializeComponent, because handlers such as
            // RbtnGuest_Checked can run while the XAML controls are still being created.
            InitializeMembers();
            InitializeComponent();
        }

        #endregion ====== 构造函数 ======

        #region ====== 事件处理 ======

        /// <summary>
        /// 窗体加载触发的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A click on a payment way in the payment control routes into
            // UnionPayUCtrl_ClickDelegate with that way's number.
            PayMentPayUCtrl.clickDelegate = UnionPayUCtrl_ClickDelegate;
            // Builds the placeholder item and links it to the staff commission control before any
            // payment can start.
            SetStaffCommissionInfo();
            PayMentPayUCtrl.clickUnionPayDalegate = PayMentPayUCtrl_ClickUnionPayDalegate;
            // Focus starts in the member search box.
            txtSearch.GetFocus();
        }

        /// <summary>
        /// 窗体关闭时清空会员并释放指纹识别
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Clears the shared member so the next front-desk screen does not inherit this
            // window's member.
            MemberManager.MemberData = null;
            FingerReaderManager.FreeFingerprintDelegate();
        }

        /// <summary>
        /// 窗体加载设置会员卡员工服务信息
        /// </summary>
        private void SetStaffCommissionInfo()
        {
            // Rebuilds the placeholder item every time, so each reset gets a new Guid and an empty
            // commission list.
            InitializeStaffInfo();
            // The commission control reports the chosen staff back through SetStaffInfoStr, which
            // stores them on the current placeholder item.
            staffCommissionUCtrl.SetStaffInfoStrDelegate = SetStaffInfoStr;
            setStaffInfoDelegate = staffCommissionUCtrl.setStaffInfoDelegateMethod;
            // Pushes the new item's empty commission list, Pk -1 and Type -1 to the control, so
            // its selection matches the fresh item.
            if (sellProductInfoModel != null && setStaffInfoDelegate != null)
            {
                setStaffInfoDelegate(sellProductInfoModel.CommissionStaffList, sellProductInfoModel.Pk, sellProductInfoModel.Type);
            }
        }

        /// <summary>
        /// Creates a one-item list whose item has Pk and Type -1, quantity 1 and price 0;
        /// VerifyInput fills in the real prices just before payment.
        /// </summary>
        private void InitializeStaffInfo()
        {
            sellProductInfoModel = new SellProductInfoModel();
            sellProductInfoModel.Pk = -1;
            sellProductInfoModel.Name = "扣费";
            sellProductInfoModel.Price = 0;
            sellProductInfoModel.SelectAllProductInfo = new AllProductInfoModel();
            sellProductInfoModel.SelectAllProductInfo.Name = "扣费";
            sellProductInfoModel.SelectAllProductInfo.type = -1;
            sellProductInfoModel.Type = -1;
            sellProductInfoModel.Guid = Guid.NewGuid().ToString();
            sellProductInfoModel.Quantity = 1;
            commodityList = new List<SellProductInfoModel>();
            commodityList.Add(sellProductInfoModel);
        }

        /// <summary>
        /// 设置商品员工信息
        /// </summary>
        /// <param name="name"></param>
        public void SetStaffInfoStr(string name, List<StaffCommissionModel> CommissionStaffList)
        {
            // Stores both the display text and the staff list on the shared placeholder item.
            sellProductInfoModel.StrCommissionStaff = name;
            sellProductInfoModel.CommissionStaffList = CommissionStaffList;
        }

        /// <summary>
        /// 判断金额是否满足消费要求
        /// </summary>
        private bool VerifyInput()
        {
            // Rejects a zero or negative amount before any field is changed.
            if (txtConsumeMoney.InputValue <= 0)
            {
                MessageBoxHelper.ShowMessage("消费金额必须大于0！", MessageType.Warning);
                return false;
            }
            else if (txtConsumeMoney.InputValue < txtAfterDiscountMoney.InputValue)
            {
                // A discounted amount above the consumption amount is rejected; an equal amount
                // passes. For example, consume 100 with discounted 120 is refused.
                MessageBoxHelper.ShowMessage("优惠后金额必须小于消费金额", MessageType.Warning);
                return false;
            }
            else
            {
                // Only input that passed the checks is copied into the fields that the payment
                // path and checkout use.
                consumeMoney = txtConsumeMoney.InputValue;
                afterDiscountMoney = txtAfterDiscountMoney.InputValue;
                integralMoney = txtIntegratingIntegral.InputValue;
                remark = txtRemark.Text;
                // A discounted amount of 0 means no discount, so the full amount is used; for
                // example, consume 80 with the discount left at 0 gives 80.
                if (afterDiscountMoney == 0)
                {
                    afterDiscountMoney = consumeMoney;
                }
                if (commodityList != null && commodityList.Count > 0)
                {
                    // All three price fields start at the full amount; a positive discounted
                    // amount then overrides AfterDiscountPrice only.
                    commodityList[0].AfterDiscountPrice = consumeMoney;
                    commodityList[0].Price = consumeMoney;
                    commodityList[0].MrPrice = consumeMoney;
                    if (afterDiscountMoney > 0)
                    {
                        commodityList[0].Price = consumeMoney;
                        commodityList[0].AfterDiscountPrice = afterDiscountMoney;
                        if (consumeMoney == 0)
                        {
                            commodityList[0].Discount = 100;
                        }
                        else
                        {
                            // Discount is a whole percentage. Math.Round on a decimal rounds
                            // halves to even, so 125 of 200 gives 62.5 and is stored as 62, while
                            // 80 of 100 gives 80.
                            commodityList[0].Discount = Math.Round((afterDiscountMoney / consumeMoney) * 100);
                        }
                    }
                    // Points are recorded on the item only when a member is attached to the
                    // control.
                    if (fastConsumptionUCtrl.MemberData != null)
                    {
                        commodityList[0].Integral = integralMoney;
                    }
                }
                return true;
            }
        }



        #region ======= 指纹验证会员结算 =========
        /// <summary>
        /// Delegate type used to move the fingerprint result onto the UI thread.
        /// </summary>
        private delegate void CallBackVerificationSuccess(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
        /// <summary>
        /// The reader's callback is marshalled with Dispatcher.Invoke, which blocks the caller
        /// until FingerprintVerificationComplete finishes, because that method shows message boxes
        /// and dialogs.
        /// </summary>
        private void FingerprintVerificationCompleteDelegateMethod(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            this.Dispatcher.Invoke(new CallBackVerificationSuccess(FingerprintVerificationComplete), new object[] { bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore });
        }

        /// <summary>
        /// Continues the MemberPayment path for fingerprint-password members. After a successful
        /// scan it looks up the member, repeats the web and use-status checks, and then opens
        /// MemberPayWindow with the same amount rule as the other payment windows.
        /// </summary>
        private void FingerprintVerificationComplete(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            if (!bVerificationSuccess)
            {
                MessageBoxHelper.ShowMessage("指纹验证失败，请使用其他结算方式", MessageType.Warning);
            }
            else
            {
                // With no pending checkout there is nothing to pay, so the result is ignored.
                if (checkOutObject == null)
                {
                    return;
                }
                if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                {
                    // The lookup pairs the scanned print with the shared member's card number, so
                    // MemberManager.MemberData must still be set at this point.
                    mem_data memberModel = MemberProfileManager.Instance.getNormalZLModelByFinger(
                        strIdentifyFingerprintBase64, MemberManager.MemberData.v_card_no);
                    if (memberModel == null)
                    {
                        MessageBoxHelper.ShowMessage("会员卡识别失败，请使用其他结算方式", MessageType.Warning);
                        return;
                    }
                    // Both checks receive memberModel, the first by ref; each returns silently on
                    // failure.
                    if (!MemberManager.IsWebMemberInfo(ref memberModel))
                    {
                        return;
                    }
                    if (!MemberManager.Instance.checkMemberUseStatus(memberModel))
                    {
                        return;
                    }
                    var window = new MemberPayWindow();
                    window.ShouldIncomeMoney = consumeMoney;
                    // A positive discounted amount takes precedence over the consumption amount as
                    // the sum due.
                    if (afterDiscountMoney > 0)
                    {
                        window.ShouldIncomeMoney = afterDiscountMoney;
                    }
                    window.checkOutObject = this.checkOutObject;
                    window.MemberData = MemberManager.MemberData;
                    window.ShowDialog();
                }
            }
        }

        #region ========委托========
        /// <summary>
        /// 指纹识别设备打开委托
        /// </summary>
        private delegate void DelegateDeviceOpenComplete(FingerReaderManager.FingerprintDeviceOpenCode openCode);
        /// <summary>
        /// 指纹识别设备打开完成回调的方法
        /// </summary>
        /// <param name="openCode"></param>
        private void FingerprintOpenDeviceCallBackMethod(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Marshals the device-open result onto the UI thread in the same way as the
            // verification result.
            this.Dispatcher.Invoke(new DelegateDeviceOpenComplete(FingerprintDeviceOpenCompleteMethod), new object[] { openCode });
        }
        /// <summary>
        /// 指纹识别设备打开完成的方法
        /// </summary>
        /// <param name="openCode"></param>
        private void FingerprintDeviceOpenCompleteMethod(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // On an open failure the user is only warned; verification is not retried.
            if (FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess != openCode)
            {
                MessageBoxHelper.ShowMessage("指纹识别仪打开失败，验证方式退出使用指纹验证", MessageType.Warning);
                return;
            }
            MessageBoxHelper.ShowMessage("请验证指纹", MessageType.Warning);
        }
        #endregion

        #endregion



        #region ======= 支付方式公共方法 =========
        ///在指定支付利弊选中的情况下直接处理支付操作，并生成支付窗口
        /// <summary>
        /// 在指定支付利弊选中的情况下直接处理支付操作，并生成支付窗口
        /// </summary>
        /// <param name="PaymentNo">付款方式编号</param>
        private void UnionPayUCtrl_ClickDelegate(string PaymentNo)
        {
            // Cleared at the start of every attempt; only the limit-type branch below sets it
            // again, so a value from an earlier attempt does not carry over.
            MemberManager.Instance.onlyMemberIntegral = false;
            // VerifyInput refreshes the amount fields and the placeholder item's prices; on
            // failure nothing else changes.
            if (!VerifyInput())
            {
                return;
            }
            //总应收金额
            payableMoney = consumeMoney;
            //赠送后的金额
            if (afterDiscountMoney > 0)
            {
                // The discounted amount goes through CheckoutManager.calCheckOutMoney, the same
                // adjustment the mouse-leave handlers apply for display.
                afterDiscountMoney = CheckoutManager.Instance().calCheckOutMoney((afterDiscountMoney));
                if (afterDiscountMoney <= 0)
                {
                    consumeMoney = afterDiscountMoney;
                }
            }
            // Ends as the adjusted discounted amount when it is positive, otherwise the
            // consumption amount; the member minimum-consumption check uses this value.
            decimal uctrlPayableMoney = consumeMoney;
            PayMentPayUCtrl.SetPayableMoney(consumeMoney);
            if (afterDiscountMoney > 0)
            {
                uctrlPayableMoney = afterDiscountMoney;
                PayMentPayUCtrl.SetPayableMoney(afterDiscountMoney);
            }

            // An empty payment number only refreshes the payable display.
            if (string.IsNullOrEmpty(PaymentNo))
            {
                return;
            }
            // An unknown payment number returns without a message.
            var paymentModel = CashierWayManager.Instance.GetCashierWayModelByNo(PaymentNo);
            if (paymentModel == null)
            {
                return;
            }

            //禁用状态不让使用
            if (paymentModel.i_disable_flag == 1)
            {
                MessageBoxHelper.ShowMessage(paymentModel.v_payment_way + "已被管理员禁用，不能使用！", MessageType.Warning);
                return;
            }
            // Member checks run only when a member is attached; a guest goes straight to building
            // the checkout.
            if (MemberManager.MemberData != null)
            {
                // A member whose level record is missing stops here without a message.
                var islx = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
                if (islx == null)
                {
                    return;
                }
                // May replace the shared MemberData through ref before the card check reads it.
                if (!MemberManager.IsWebMemberInfo(ref MemberManager.MemberData))
                {
                    return;
                }
                // Card type 1 requires the physical card in the reader, and the card read must
                // resolve to the same card number as the selected member.
                if (MemberManager.MemberData.i_card_type == 1)
                {
                    var isFlag = ICCardFunction.ReadInfoFromICCard(true, true);
                    if (!isFlag)
                    {
                        return;
                    }
                    var member = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                    if (member == null || member.v_card_no != MemberManager.MemberData.v_card_no)
                    {
                        MessageBoxHelper.ShowMessage("请刷你当前使用的会员卡！", MessageType.Warning);
                        return;
                    }
                }

                // Payment ways other than the member balance consult the front-office setting for
                // whether other ways may be combined with a member card.
                if (paymentModel.i_payment_type != (int)EnumCashierWayType.MemberPayment)
                {

                    //同等级卡之间不限次数消费
                    //判断是否其他方式不允许会员卡余额支付

                    var other_deal_version = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                        FrontOfficeParameterSetting.i_member_card_balance_allow_else_pay);
                    if (other_deal_version != "2")
                    {
                        //检查账户余额是否足够
                        var zsMoney = consumeMoney;
                        if (afterDiscountMoney > 0)
                        {
                            zsMoney = afterDiscountMoney;
                        }
                        if (MemberManager.MemberData.f_total_money < zsMoney)
                        {
                            MessageBoxHelper.ShowMessage("会员账户余额不足，不能使用该支付方式结算", MessageType.Warning);
                            return;
                        }
                        else
                        {
                            MessageBoxHelper.ShowMessage("已开启会员卡余额和积分同时抵扣开关", MessageType.Success);
                            return;
                        }
                    }
                    else
                    {
                        // With the setting equal to "2", a swipe limit type of 4 blocks the
                        // payment; any other type sets onlyMemberIntegral true for this attempt.
                        var member = MemberManager.Instance.swipingCardLimitType(islx);
                        if (member == 4)
                        {
                            MessageBoxHelper.ShowMessage("卡种禁止使用积分", MessageType.Warning);
                            return;
                        }
                        //同卡种便携刷卡使用非余额结算
                        MemberManager.Instance.onlyMemberIntegral = true;
                    }
                }
                else
                {
                    //判断最低消费
                    var min = 0.0m;
                    // memberCheckoutUsable receives the amount due for both money arguments and
                    // fills min and checkFlag through ref; a false result stops the payment.
                    var checkFlag = false;
                    if (!MemberManager.Instance.memberCheckoutUsable(islx, uctrlPayableMoney, false, uctrlPayableMoney, ref min, ref checkFlag))
                    {
                        return;
                    }
                }
            }
            // One CheckOutObject carries the clear callback, the one-item list, the chosen way,
            // the remark and ExcutePreFastCheckOut to whichever payment window opens.
            checkOutObject = new CheckOutObject();
            checkOutObject.ClearMethod = UnionPayView_ClearMethod;
            checkOutObject.CommodityList = commodityList;
            checkOutObject.PaymentModel = paymentModel;
            checkOutObject.remake = remark;
            checkOutObject.prepareCheckoutDataMethod = ExcutePreFastCheckOut;
            // Payment types without a case here open no window.
            switch (paymentModel.i_payment_type)
            {
                case (int)EnumCashierWayType.CashPayment:
                    {
                        // Cash uses the discounted amount when it is positive, otherwise the
                        // consumption amount.
                        var window = new CashPaymentWindow();
                        window.ShouldIncomeMoney = consumeMoney;
                        if (afterDiscountMoney > 0)
                        {
                            window.ShouldIncomeMoney = afterDiscountMoney;
                        }
                        window.checkOutObject = checkOutObject;
                        window.ShowDialog();
                    }
                    break;
                case (int)EnumCashierWayType.MemberPayment:
                    // The member balance requires a member both in the shared MemberManager and in
                    // this window's control.
                    if (MemberManager.MemberData == null || fastConsumptionUCtrl.MemberData == null)
                    {
                        MessageBoxHelper.ShowMessage("未选择会员，不能使用储值卡结算", MessageType.Warning);
                        return;
                    }
                    // Only OrdinaryPwd members with a non-empty stored password are prompted; a
                    // null password type, or another type, skips straight to the pay window.
                    if (MemberManager.MemberData.i_pwd_type != null)
                    {
                        if (MemberManager.MemberData.i_pwd_type == (int)MemberProfileManager.EMemberPasswordType.OrdinaryPwd)
                        {
                            if (!string.IsNullOrEmpty(MemberManager.MemberData.v_password))
                            {
                                var memberPasswordWin = new MemberPasswordWindow();
                                memberPasswordWin.Owner = this;
                                memberPasswordWin.ShowDialog();
                                if (!memberPasswordWin.IsConfirm)
                                {
                                    return;
                                }
                                // The stored password is passed through CEncoder.Decode before it
                                // is compared with the entry.
                                if (CEncoder.Decode(MemberManager.MemberData.v_password) != memberPasswordWin.PassWord && memberPasswordWin.IsConfirm)
                                {
                                    MessageBoxHelper.ShowMessage("支付密码错误！请重试", MessageType.FAIL);
                                    return;
                                }
                            }
                        }
                        else if (MemberManager.MemberData.i_pwd_type == (int)MemberProfileManager.EMemberPasswordType.FingerPwd)
                        {
                            // Collects up to three enrolled fingerprints, skipping empty ones.
                            List<string> fingerprintList = new List<string>();
                            if (!string.IsNullOrEmpty(MemberManager.MemberData.v_zhiwen1))
                            {
                                fingerprintList.Add(MemberManager.MemberData.v_zhiwen1);
                            }
                            if (!string.IsNullOrEmpty(MemberManager.MemberData.v_zhiwen2))
                            {
                                fingerprintList.Add(MemberManager.MemberData.v_zhiwen2);
                            }
                            if (!string.IsNullOrEmpty(MemberManager.MemberData.v_zhiwen3))
                            {
                                fingerprintList.Add(MemberManager.MemberData.v_zhiwen3);
                            }
                            // With prints enrolled, verification starts and the break skips the
                            // pay window below; FingerprintVerificationComplete opens it after a
                            // match. With no prints enrolled, control falls through and the window
                            // opens at once.
                            if (fingerprintList != null && fingerprintList.Count > 0)
                            {
                                FingerReaderManager.FingerprintVerification(fingerprintList, FingerprintVerificationCompleteDelegateMethod, FingerprintOpenDeviceCallBackMethod);
                                MessageBoxHelper.ShowMessage("请验证指纹", MessageType.Warning);
                                break;
                            }
                        }
                    }
                    // Reached for members without a password type, with an accepted ordinary
                    // password, or with no enrolled fingerprints.
                    var memberPayWindow = new MemberPayWindow();
                    memberPayWindow.ShouldIncomeMoney = consumeMoney;
                    if (afterDiscountMoney > 0)
                    {
                        memberPayWindow.ShouldIncomeMoney = afterDiscountMoney;
                    }
                    memberPayWindow.checkOutObject = checkOutObject;
                    memberPayWindow.MemberData = MemberManager.MemberData;
                    memberPayWindow.ShowDialog();
                    break;
                case (int)EnumCashierWayType.WeXinPay:
                    {
                        // The WeXinPay and AliPay cases share one window and differ only in their
                        // label and title.
                        var window = new WechatOrAilPayWindow();
                        window.ShouldIncomeMoney = consumeMoney;
                        if (afterDiscountMoney > 0)
                        {
                            window.ShouldIncomeMoney = afterDiscountMoney;
                        }
                        window.StrPayment = "微信";
                        window.Title = "微信";
                        window.checkOutObject = checkOutObject;
                        window.ShowDialog();
                    }
                    break;
                case (int)EnumCashierWayType.AliPay:
                    {
                        var window = new WechatOrAilPayWindow();
                        window.ShouldIncomeMoney = consumeMoney;
                        if (afterDiscountMoney > 0)
                        {
                            window.ShouldIncomeMoney = afterDiscountMoney;
                        }
                        window.StrPayment = "支付宝";
                        window.Title = "支付宝";
                        window.checkOutObject = checkOutObject;
                        window.ShowDialog();
                    }
                    break;
                case (int)EnumCashierWayType.ZenrarenPay:
                    {
                        // ZenrarenPay hands the same CheckOutObject to the Tzx payment window.
                        analysisTzxPay(checkOutObject);
                    }
                    break;
            }
        }

        /// <summary>
        /// 调用Tzx支付方法
        /// </summary>
        private void analysisTzxPay(CheckOutObject param)
        {
            // A null window from TzxPayManager ends the attempt silently.
            TZXPayWindow window = TzxPayManager.Instance.initTzxPayWindow();
            if (window == null)
            {
                return;
            }
            // Ties the payment to the current bill number and marks it as part of an ongoing
            // checkout.
            window.currentBillsNo = OrderBillManager.CurrentBillsNo;
            window.m_payMoney = txtAfterDiscountMoney.InputValue;
            window.m_InCheckout = true;
            window.checkOutObject = param;
            window.Owner = this;
            window.ShowDialog();
        }

        ///统一结算处理方法
        /// <summary>
        /// 统一结算处理方法
        /// </summary>param name="clearMethod">对回调的方法类的指定</paramparam name="multiCommodity">具体商品信息列表</paramparam name="checkoutway">结算方式对象</paramparam name="money">应收入的金额</param
        private bool ExcutePreFastCheckOut(Action clearMethod, List<SellProductInfoModel> multiCommodity, base_cashier_way checkoutway, decimal money,
            decimal dxMoney, decimal scMoeny = 0, decimal zsMoney = 0, string sourceData = "", decimal memZsMoney = 0)
        {
            // Builds the single payment line from the way and the amounts passed back by the
            // payment window.
            var paymentMethod = new CheckOutPaymentWayModel();
            paymentMethod.PaymentWayName = checkoutway.v_payment_way;
            paymentMethod.Money = money;
            paymentMethod.PaymentWayNo = checkoutway.v_no;
            paymentMethod.ChangeMoney = dxMoney;
            paymentMethod.baseCashierWay = checkoutway;
            paymentMethod.MemZsMoney = money;
            paymentMethod.ScMoney = scMoeny;
            paymentMethod.ZsMoney = zsMoney;

            // Clears checkOutPaymentWayList, which comes from the CheckoutManager static import,
            // so only this payment line reaches checkout.
            checkOutPaymentWayList.Clear();
            checkOutPaymentWayList.Add(paymentMethod);
            // The singleton's counters are reset here because it is shared with other checkouts;
            // values from an earlier bill would otherwise carry over.
            CheckoutManager.Instance().needPay = payableMoney;
            CheckoutManager.Instance().dishesCount = 0;
            CheckoutManager.Instance().youhuiMoney = 0;
            CheckoutManager.Instance().zhekouMoney = 0;
            CheckoutManager.Instance().remark = sourceData;
            CheckoutManager.orderRemark = sourceData;
            if (afterDiscountMoney > 0)
            {
                // Discount is full minus discounted minus the singleton's molingMoney, which is
                // not reset here. For example, 100 with a discounted amount of 80 and a moling of
                // 0 gives 20.
                CheckoutManager.Instance().zhekouMoney = payableMoney - afterDiscountMoney - CheckoutManager.Instance().molingMoney;
            }
            CheckoutManager.Instance().xiaoFeiMoney = payableMoney;
            CheckoutManager.Instance().memberConsumeMoney = CheckoutManager.Instance().xiaoFeiMoney;
            // Checkout reads the item list from CommodityManger, so the placeholder list is
            // published there before it begins.
            ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList = commodityList;

            // Returns BeginCheckOut's result to the payment window; clearMethod is passed through
            // so it can run after checkout.
            return CheckoutManager.Instance().BeginCheckOut(clearMethod, SpecialPayment.SpecialPaymentNormalBills);
        }

        /// <summary>
        /// 重置页面状态
        /// </summary>
        private void ResetPageStatus()
        {
            // Clears every input so the next charge starts empty.
            txtConsumeMoney.Text = "";
            txtAfterDiscountMoney.Text = "";
            txtIntegratingIntegral.Text = "";
            txtRemark.Text = "";
            // Both member references are cleared, because the payment path reads the shared one
            // and several checks read the control's.
            MemberManager.MemberData = null;
            fastConsumptionUCtrl.MemberData = null;
            // Builds a fresh placeholder item and resets the commission control to match it.
            SetStaffCommissionInfo();
            PayMentPayUCtrl.SetPayableMoney(0);
        }

        /// <summary>
        /// 快捷键处理函数事件（仿照前台快捷键）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The pressed key's name is looked up as a payment-way shortcut; keys that match no
            // way do nothing.
            base_cashier_way baseCashierWay = CashierWayManager.Instance.GetCashierWayModelByShortcutKey(e.Key.ToString());
            if (baseCashierWay != null)
            {
                // Disabled ways are refused here with a warning before the payment handler runs.
                if (baseCashierWay.i_disable_flag == 1)
                {
                    MessageBoxHelper.ShowMessage(baseCashierWay.v_payment_way + "已被管理员禁用，不能使用！", MessageType.Warning);
                }
                else
                {
                    // Takes the same path as clicking that payment way.
                    UnionPayUCtrl_ClickDelegate(baseCashierWay.v_no);
                }
            }
        }
        #endregion

        #region ======== 顾客 或 会员选择 ========


        /// <summary>
        /// 选择顾客时清空已选会员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RbtnGuest_Checked(object sender, RoutedEventArgs e)
        {
            // The handler can run during XAML loading, before this control exists.
            if (fastConsumptionUCtrl == null)
            {
                return;
            }
            // Switching to guest resets the page only when a member was attached, which also
            // clears the amounts already typed.
            if (fastConsumptionUCtrl.MemberData != null)
            {
                ResetPageStatus();
            }
        }

        /// <summary>
        /// 搜索会员信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_OnSearch(object sender, SearchEventArgs e)
        {
            //鼠标会员录入时，解除受否自由换卡限制，以防会员丢失等情况
            MemberLockManager.Instance.UnLockMemeber();

            // In guest mode, members cannot be searched.
            if (rbtnGuest.IsChecked == true)
            {
                //顾客信息禁用
                MessageBoxHelper.ShowMessage("您选中的客户为顾客，不允许查找！", MessageType.Warning);
                return;
            }

            // A false result means the search was handled elsewhere or failed, so no lock or
            // status check runs.
            if (!SearchMember())
            {
                return;
            }

            // Runs even when no member was found, so the shared member is also cleared in that
            // case.
            CalculateMemberConsume();

        }

        /// <summary>
        /// 校验会员锁定与使用状态
        /// </summary>
        private void CalculateMemberConsume()
        {
            #region ======锁定会员 & 自由换卡 检测=========
            // Checks the member's lock status for settlement; on failure only the control's member
            // is cleared.
            mem_data queryModel = fastConsumptionUCtrl.MemberData;
            if (queryModel != null)
            {
                string memberNo = queryModel.v_no;
                string card_no = queryModel.v_card_no;
                // The lock service is queried by member number and card number for the settlement
                // status.
                bool lockSearchSuccess = MemberLockManager.Instance.GetMemberStatus(memberNo, card_no, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.结算);
                if (lockSearchSuccess == false)
                {
                    fastConsumptionUCtrl.MemberData = null;
                    return;
                }
            }
            #endregion

            // A member passing the use-status check becomes the shared MemberData; otherwise both
            // references are cleared.
            if (MemberManager.Instance.checkMemberUseStatus(fastConsumptionUCtrl.MemberData))
            {
                MemberManager.MemberData = fastConsumptionUCtrl.MemberData;
            }
            else {
                fastConsumptionUCtrl.MemberData = null;
                MemberManager.MemberData = null;
            }
            // Focus returns to search when no member is attached; otherwise it moves to the amount
            // box.
            if (MemberManager.MemberData == null)
            {
                txtSearch.GetFocus();
            }
            else
            {
                txtConsumeMoney.Focus();
            }
        }

        #endregion

        #region 计算优惠后金额
        /// <summary>
        /// Updates only the payable display; the fields used for payment are not touched. For
        /// example, consume 100 with discounted 0 shows calCheckOutMoney(100).
        /// </summary>
        private void txtConsumeMoney_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (txtConsumeMoney.InputValue > 0)
            {
                decimal afterDiscountMoney = txtConsumeMoney.InputValue;
                if (txtAfterDiscountMoney.InputValue > 0)
                {
                    afterDiscountMoney = txtAfterDiscountMoney.InputValue;
                }
                afterDiscountMoney = CheckoutManager.Instance().calCheckOutMoney((afterDiscountMoney));
                PayMentPayUCtrl.SetPayableMoney(afterDiscountMoney);
            }


        }

        /// <summary>
        /// Each key release copies the amount into the discounted box, replacing any discount typed
        /// earlier, so the discount must be entered after the amount.
        /// </summary>
        private void txtConsumeMoney_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //消费金额手动变赠送后的金额改变
            txtAfterDiscountMoney.Text = txtConsumeMoney.InputValue.ToString();
        }

        /// <summary>
        /// Blanks the discounted box when there is no amount, then shows the adjusted discounted
        /// amount when it is positive.
        /// </summary>
        private void txtAfterDiscountMoney_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //没金额了清空赠送后金额
            if (txtConsumeMoney.InputValue <= 0)
            {
                txtAfterDiscountMoney.Text = "";
            }
            //优惠后金额变化后动态计算应付金额
            if (txtAfterDiscountMoney.InputValue > 0)
            {
                // Applies the same calCheckOutMoney adjustment that the payment handler uses.
                decimal afterDiscountMoney = txtAfterDiscountMoney.InputValue;
                afterDiscountMoney = CheckoutManager.Instance().calCheckOutMoney((afterDiscountMoney));
                PayMentPayUCtrl.SetPayableMoney(afterDiscountMoney);
            }
        }
        #endregion

        #region ========银联结算录入========

        /// <summary>
        /// 银联支付界面的时间处理监听
        /// </summary>
        private void PayMentPayUCtrl_ClickUnionPayDalegate()
        {
            // Validation also writes the current prices onto the placeholder item that the cashier
            // view receives.
            if (!VerifyInput())
            {
                return;
            }
            // With no member attached, the owner's member info is cleared before the cashier
            // opens.
            if (fastConsumptionUCtrl.MemberData == null)
            {
                if (delegateClearMainMemberInfo != null)
                {
                    delegateClearMainMemberInfo();
                }
            }

            // Marks this route so that UnionPayView_ClearMethod reports success.
            IsSuccess = true;
            // Logs the operator's name and number with the current bill number.
            string logStr = string.Format("操作员：{0}(工号:{1})进入银联收银台(单号{2})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                OrderBillManager.CurrentBillsNo);
            SystemLogger.InsertLoggerToSystem("前台", logStr, 0);
            UnionPayView unionPayWinodw = new UnionPayView();
            unionPayWinodw.Owner = PublicVariables.CurrentWindow;
            // The list is wrapped in a new ObservableCollection that holds the same item objects.
            unionPayWinodw.Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(commodityList);
            unionPayWinodw.Checkout_ProductListUCtrl.BillNo = OrderBillManager.CurrentBillsNo;
            // The cashier view calls this when it finishes, which resets and closes this window.
            unionPayWinodw.clearMethod = UnionPayView_ClearMethod;
            unionPayWinodw.ShowDialog();

            // Brings this window back to the front after the modal cashier closes.
            this.Activate();
        }

        #endregion


        #endregion ====== 事件处理 ======

        #region ====== 私有方法 ======

        #region ======= 工具方法 ========
        /// <summary>
        /// 初始化实例
        /// </summary>
        private void InitializeMembers()
        {
            // Sets the defaults that must exist before InitializeComponent runs.
            memberData = null;
            consumeMoney = 0;
            afterDiscountMoney = 0;
            integralMoney = 0;
            remark = null;
            checkOutObject = null;
            commodityList = null;
        }

        /// <summary>
        /// 消费结束后清空
        /// </summary>
        private void UnionPayView_ClearMethod()
        {
            // Posted at Background priority rather than run inline, so the reset and Close happen
            // after the caller's current work on the dispatcher.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                ResetPageStatus();
                if (PublicVariables.CurrentWindow != null)
                {
                    // A new bill number is issued only when a main window is set, and it is pushed
                    // to whichever of the two front-window types that window is.
                    OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
                    GeneralModelFrontMainWindow generalModelFrontMainWindow = PublicVariables.CurrentWindow as GeneralModelFrontMainWindow;
                    if (generalModelFrontMainWindow != null)
                    {
                        ((GeneralModelFrontMainWindow)PublicVariables.CurrentWindow).BillNo = OrderBillManager.CurrentBillsNo;
                    }
                    TouchScreenModelFrontMainWindow touchScreenModelFrontMainWindow = PublicVariables.CurrentWindow as TouchScreenModelFrontMainWindow;
                    if (touchScreenModelFrontMainWindow != null)
                    {
                        ((TouchScreenModelFrontMainWindow)PublicVariables.CurrentWindow).BillNo = OrderBillManager.CurrentBillsNo;
                    }
                }
                // The success message appears only for the route that set IsSuccess; the flag is
                // then reset.
                if (IsSuccess)
                {
                    MessageBoxHelper.ShowMessage("快捷消费成功", MessageType.Success);
                    IsSuccess = false;
                }
                // Closing fires Window_Closed, which clears the shared member and releases the
                // fingerprint callback.
                this.Close();
            }));
        }

        /// <summary>
        /// 搜索会员信息
        /// </summary>
        /// <returns>是否继续处理搜索结果</returns>
        private bool SearchMember()
        {
            // Any member held by the owner is cleared before each search, so old and new results
            // never mix.
            if (delegateClearMainMemberInfo != null)
            {
                delegateClearMainMemberInfo();
            }
            // Starts from no member, so a failed lookup leaves the control empty.
            fastConsumptionUCtrl.MemberData = null;
            // 若会员信息填写为空时，自动调插卡器判断
            if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
            {
                // A blank search box reads the IC card reader instead; the card read fills
                // MwrfCard.vipCardID.
                bool isFlag = ICCardFunction.ReadInfoFromICCard(true, true);
                if (isFlag)
                {
                    //联网会员
                    if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, (int)MemberManager.ConditionalSale.cardNo, true))
                    {
                        // A failed online member lookup stops processing with false.
                        return false;
                    }
                    fastConsumptionUCtrl.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                }
            }
            else
            {
                //选会员搜索，限制消费再做处理
                bool isSearchMember = false;

                // searchMemberModel may handle the selection itself and set isSearchMember, in
                // which case this method stops with false.
                fastConsumptionUCtrl.MemberData = MemberManager.searchMemberModel(txtSearch.Text.Trim(), this, ref isSearchMember);

                if (isSearchMember)
                {
                    return false;
                }

                //搜索人员是否存在？
                if (fastConsumptionUCtrl.MemberData != null)
                {
                    // Card type 1 results from a text search are discarded, leaving no member.
                    if (fastConsumptionUCtrl.MemberData.i_card_type == 1)
                    { //选择会员搜索结果不支持人员卡
                        fastConsumptionUCtrl.MemberData = null;
                    }
                }


            }

            // Returns true even when no member was found; CalculateMemberConsume then clears the
            // shared member.
            return true;
        }

        #endregion

        #endregion ====== 私有方法 ======

    }
}

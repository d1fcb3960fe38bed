/*
 * Completes a combined-payment checkout window in WPF: it switches the window into hand-card mode
 * once a bill is opened, resets and recalculates payment state whenever the payable items change,
 * computes member points, and builds print requests as JSON for PrintManager. Shared state runs
 * through the static CheckoutManager (m_handInfoList, checkoutType, m_DataHandInfo),
 * MemberManager.MemberData and the window's m_UnionPayMode, where 3 selects
 * Checkout_HandProductListUCtrl and any other value selects Checkout_ProductListUCtrl. Key presses
 * go from the key handlers to ShortCutKeysToolStripManager, which maps them to an action code, and
 * CheckOutButton then dispatches that code to the matching button handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ForegroundManager;
using BribeRo.Model;
using CalneZa.UI;
using FenteTia.Template;
using static VeltaVia.Modules.CheckoutManager.CheckoutManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using WPFMediaKit.DirectShow.Controls;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        #region 封装方法

        /// <summary>
        /// 判断是否有积分，刷新本次积分
        /// </summary>
        private void JudgeInt()
        {
            // Points are only computed for a member whose type resolves; otherwise IntegralTotal
            // keeps whatever value it already had.
            if (MemberManager.MemberData == null)
            {
                return;
            }
            mem_type memtypeModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);  //获得会员类型对象
            if (memtypeModel == null)
                return;
            mem_integration_rule mir = MemberProfileManager.Instance.getLxJfgzModel(memtypeModel.v_no);  //获得会员积分规则对象

            // Only member types with i_integral_kind 1 that also have a points rule earn points
            // here; other types leave IntegralTotal untouched.
            if ((memtypeModel.i_integral_kind == 1) && (mir != null))
            {
                // Both rule values must be positive, which also avoids dividing by zero; if either
                // is zero, IntegralTotal keeps its previous value and is still passed on to
                // calJifenDouble below.
                if ((mir.f_xiaofei_money > 0.00m) && (mir.f_jifei_value > 0.00m))
                {
                    // Points scale with the amount spent, for example LastMoney 250 with
                    // f_xiaofei_money 100 and f_jifei_value 10 gives 250 / 100 * 10 = 25.
                    IntegralTotal = Convert.ToDecimal((LastMoney / mir.f_xiaofei_money) * mir.f_jifei_value);
                }
                // The base points are adjusted once more by IntegralManager using the rule and the
                // current member before any rounding.
                IntegralTotal = ElmeVia.Modules.MemberManager.IntegralManager.Instance.calJifenDouble(IntegralTotal, mir, MemberManager.MemberData);
                if (memtypeModel.i_jfqz == 1)
                {
                    decimal dJifen = IntegralTotal;
                    // Formatting with F0 and parsing the text back gives a whole number, so 25.4
                    // becomes 25.
                    IntegralTotal = Convert.ToDecimal(dJifen.ToString("F0"));  //积分取整,四舍五入
                }
            }
        }
        /// <summary>
        /// 开单完成设置
        /// </summary>
        /// <param name="e"></param>
        private void SingleCompleted(base_hand_info e)
        {
            // A null argument adds nothing, so the existing hand list is reused; the list must
            // still hold at least one entry, because index 0 is read below.
            if (e != null)
                CheckoutManager.m_handInfoList.Add(e);
            // The bill number and current hand are taken from the first entry only on the first
            // switch into mode 3; later calls keep the values already set.
            if (m_UnionPayMode != 3)
            {
                this.Checkout_HandProductListUCtrl.BillNo = CheckoutManager.m_handInfoList[0].v_dd_no;
                this.Checkout_HandProductListUCtrl.m_handInfoList = CheckoutManager.m_handInfoList;
                CheckoutManager.m_DataHandInfo = CheckoutManager.m_handInfoList[0];
            }
            Checkout_HandProductListUCtrl.Visibility = Visibility.Visible;
            m_UnionPayMode = 3;
            Checkout_ProductListUCtrl.Visibility = Visibility.Collapsed;
            Checkout_HandProductListUCtrl.Visibility = Visibility.Visible;
            Checkout_HandProductListUCtrl.ResetReadSmartLockCompleted();
            // The total-recalculation callback is reassigned on every call, while the change
            // callback below is attached only once and kept after that.
            Checkout_HandProductListUCtrl.moreHandDalegate = this.delegateMoreHandCalTotal;
            if (Checkout_HandProductListUCtrl.delegateChangeCheckoutItem == null)
            {
                // Item changes in the hand list re-run the matching PaymentCompleted overload,
                // chosen by the delegate's signature, so payment state is rebuilt each time the
                // list changes.
                Checkout_HandProductListUCtrl.delegateChangeCheckoutItem = new Checkout_NewHandProductListUCtrl.ChangeCheckoutItemDelegate(PaymentCompleted);
            }
            Checkout_HandProductListUCtrl.loadDataControl();
            Checkout_HandProductListUCtrl.txtCommoditySearch.GetFocus();
            // Totals are recalculated first and then passed through the multi-hand callback with
            // code "6".
            CalTotalData(true);
            delegateMoreHandCalTotal("6");
        }

        /// <summary>
        /// 快捷键选择支付方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnionPayView_CashierWayKeyUp(object sender, KeyEventArgs e)
        {
            // The pressed key's name, for example "F5", is looked up as a cashier way shortcut;
            // keys with no matching way do nothing.
            base_cashier_way _CashierWayManager = CashierWayManager.Instance.GetCashierWayModelByShortcutKey(e.Key.ToString());
            if (_CashierWayManager != null)
            {
                // A way with i_disable_flag 1 is reported to the user and not opened.
                if (_CashierWayManager.i_disable_flag == 1)
                {
                    MessageBoxHelper.ShowTipMessageBox(_CashierWayManager.v_payment_way + "不可用，不能执行该操作。", "友情提示");
                }
                else
                {
                    UnionPayCashierWayShow(_CashierWayManager);
                }
            }
        }

        /// <summary>
        /// 读取卡加载菜品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void P_ProductListUCtrl_BackFormCollectionInfo_ReadMeberEvent(object sender, RoutedEventArgs e)
        {
            // Picks the print path by mode: hand-card mode prints from the hand list, and any
            // other mode prints from the product list.
            if (m_UnionPayMode == 3)
            {
                SendToPrintInfo();
            }
            else
            {
                PayLoadSendToPrintInfo();
            }
        }
        /// <summary>
        /// 获取打印信息
        /// </summary>
        private void PayLoadSendToPrintInfo()
        {
            // Stores a copy of the product list in the shared
            // CommodityManger.CurrentCommodityList, which SendToPrintInfo also sends.
            CommodityManger.CurrentCommodityList = this.Checkout_ProductListUCtrl.SellProductInfoList.ToList().ToList();
            List<string> printerList = new List<string>();
            List<string> paymentTrandingNolist = new List<string>();

            // The printer and transaction lists stay empty and checkoutStatus is false, so this
            // request carries only the bill, member, discount and items.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {"billNo", this.Checkout_ProductListUCtrl.BillNo},
                {"checkoutStatus", false},
                {"printerDeviceList", printerList},
                {"memberModel", MemberManager.MemberData},
                {"paymentTranding", paymentTrandingNolist},
                {"discountTotal", this.DiscountsTotal},  //优惠
                {"advance", true},  //是否是预留
                {"productInfoList", CommodityManger.CurrentCommodityList}
            };
            PrintManager.PrintBillAdvance(JsonHelper.ToJson(param));
        }


        /// <summary>
        /// 获取打印信息
        /// </summary>
        private void SendToPrintInfo()
        {
            // The bill number comes from the product list control; if it is empty, the first
            // hand's order number is used instead.
            string billNo = this.Checkout_ProductListUCtrl.BillNo;
            List<string> paymentTrandingNolist = new List<string>();
            List<string> ips = new List<string>();

            foreach (base_hand_info item in CheckoutManager.m_handInfoList)
            {
                // Group numbers are kept once each, so two hands in group "A" yield a printer list
                // ["A"], while both of their order numbers are still added to the transaction
                // list.
                if (!ips.Contains(item.v_zuhao_no))
                {
                    ips.Add(item.v_zuhao_no);
                }
                if (string.IsNullOrEmpty(billNo))
                {
                    billNo = item.v_dd_no;
                }
                paymentTrandingNolist.Add(item.v_dd_no);
            }
            // With no hands in the list, nothing is printed.
            if (CheckoutManager.m_handInfoList == null || CheckoutManager.m_handInfoList.Count < 1)
            {
                return;
            }
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {"billNo", billNo},
                {"checkoutStatus", true},
                {"printerDeviceList", ips},
                {"memberModel", MemberManager.MemberData},
                {"paymentTranding", paymentTrandingNolist},
                {"discountTotal", this.DiscountsTotal},  //优惠
                {"advance", true},  //是否是预留
                {"productInfoList", CommodityManger.CurrentCommodityList}
            };

            // The items sent are whatever CommodityManger.CurrentCommodityList last held; this
            // method does not refresh it.
            PrintManager.PrintBillAdvance(JsonHelper.ToJson(param));
        }
        /// <summary>
        /// 结账完成设置
        /// </summary>
        /// <param name="PayMode"></param>
        private void PaymentCompleted(string PayMode = "")
        {
            // Previous payment rows and the received amount are cleared so the totals below are
            // rebuilt from zero.
            CheckOutPaymentWayModelDataSource.Clear();
            checkOutPaymentWayList.Clear();
            AmountReceivedMoney = 0;
            // The window's own checkout type is kept only when every item is selected and the
            // leave-hand box is unchecked; any partial selection falls back to immediate payment.
            if (Checkout_ProductListUCtrl.IsCheckedAllItem && ZenrarenCheckBoxLeaveHand.IsChecked == false)
            {
                CheckoutManager.checkoutType = this.checkoutType;
            }
            else
            {
                CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNowPayment;
                string deviceSchedule = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout);
                if (deviceSchedule == "True" && ZenrarenCheckBoxLeaveHand.IsChecked == false)
                {
                    ZenrarenCheckBoxLeaveHand.IsChecked = false;
                }
            }
            // Setting isFist before CalTimeTotalData tells the product list to recalculate its
            // time-based totals afresh ahead of the window totals.
            Checkout_ProductListUCtrl.isFist = true;
            Checkout_ProductListUCtrl.CalTimeTotalData();
            CalTotalData(true);
            RefreshPaymentInfo();
            if (MemberManager.MemberData != null)
            {
                // Only pay mode "6" with a member present recalculates the member's preferential
                // scheme against the checkout's cashier ways.
                if (PayMode == "6")
                {
                    mem_type memtypeModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
                    List<base_cashier_way> cashierWayList = GetCheckoutCashierWays();
                    CheckOutNewCalYHFAValue(memtypeModel, cashierWayList);
                }
            }
            // Paid deposits and coupons are reloaded after the reset so they reappear among the
            // payments, and the member display is refreshed last.
            InitAndRefreshCashiers();
            SetMemberType();
        }
        /// <summary>
        /// 结账完成设置
        /// </summary>
        private void PaymentCompleted()
        {
            CheckOutPaymentWayModelDataSource.Clear();
            checkOutPaymentWayList.Clear();
            AmountReceivedMoney = 0;

            // Where never returns null, so a count of zero means every item in the hand list is a
            // hand product.
            IEnumerable<SellProductInfoModel> unHandCommoditys = Checkout_HandProductListUCtrl.m_SellProductInfoModelList.Where(item => !item.IsHandProduct);
            // Full checkout keeps the window's type only when no non-hand items remain and the
            // leave-hand box is unchecked; unlike the other overload, time totals and the member
            // scheme are not recalculated here.
            if ((unHandCommoditys == null || unHandCommoditys.Count() == 0) && ZenrarenCheckBoxLeaveHand.IsChecked == false)
            {
                CheckoutManager.checkoutType = this.checkoutType;
            }
            else
            {
                CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNowPayment;
                string deviceSchedule = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout);
                if (deviceSchedule == "True" && ZenrarenCheckBoxLeaveHand.IsChecked == false)
                {
                    ZenrarenCheckBoxLeaveHand.IsChecked = false;
                }
            }

            CalTotalData(true);
            RefreshPaymentInfo();
            InitAndRefreshCashiers();
            SetMemberType();
        }
        /// <summary>
        /// 加载账单已付的押金与优惠券支付方式并刷新收银信息
        /// </summary>
        private void InitAndRefreshCashiers()
        {
            // Both loaders run before RefreshPaymentInfo, so the refreshed summary includes the
            // payment ways they add.
            ydZhanghu();
            YdtoHY();
            RefreshPaymentInfo();
        }

        /// <summary>
        /// 重新显示当前会员信息
        /// </summary>
        private void SetMemberType()
        {
            // Copies the global member into MemData, which the update routine reads.
            MemData = MemberManager.MemberData;
            MemData_MemInfo_UpdateEvent();
        }

        /// <summary>
        /// 设置会员显示信息
        /// </summary>
        private void MemData_MemInfo_UpdateEvent()
        {
            // With no member, the mobile text is cleared and SMS is enabled and checked.
            if (MemData == null)
            {
                TextBlockMobile.Text = "";
                ZenrarenCheckBoxSendSms.IsEnabled = true;
                ZenrarenCheckBoxSendSms.IsChecked = true;
            }
            else if (MemData.v_mobile != null && MemData.v_mobile.Length > 9)
            {
                // Numbers longer than nine characters are masked as the first two characters,
                // eight stars, then everything from index 7, so "13812345678" shows as
                // "13********5678"; shorter numbers are shown unmasked.
                TextBlockMobile.Text = MemData.v_mobile.Substring(0, 2) + "********" + MemData.v_mobile.Substring(7);
            }
            else
            {
                TextBlockMobile.Text = MemData.v_mobile;
            }
            if (MemData != null)
            {
                // A member without a mobile number cannot receive SMS, so the box is disabled and
                // cleared.
                if (String.IsNullOrEmpty(MemData.v_mobile))
                {
                    ZenrarenCheckBoxSendSms.IsEnabled = false;
                    ZenrarenCheckBoxSendSms.IsChecked = false;
                }
                else
                {
                    // Members with i_send_sms 1 get the box unchecked; any other value leaves the
                    // box as it was.
                    if (MemData != null && MemData.i_send_sms == 1)
                    {
                        ZenrarenCheckBoxSendSms.IsChecked = false;
                    }
                }
            }
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// 处理键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnionPayView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is ignored here and never reaches the shortcut mapping.
            if (e.Key == Key.Return)
            {
                return;
            }
            var resultShor = ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e);
            CheckOutButton(resultShor);
        }
        /// <summary>
        /// PC快捷键操作按钮
        /// </summary>
        private void CheckOutButton(string shortcutKeyType)
        {
            // A null value means the key matched no toolbar shortcut.
            if (shortcutKeyType == null)
            {
                return;
            }
            // Converts the shortcut type into an action code; unknown codes fall through the
            // switch and do nothing.
            string result = ShortCutKeysToolStripManager.responseShortcutKey(shortcutKeyType, 2);
            switch (result)
            {
                // Every case except "yzf" runs only if PressToolStripButtonKey returns true, and
                // otherwise returns at once.
                case "wxzf":
                    /* 读会员卡加载需要结算菜品 */
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    // Card reading goes to whichever list control is active in the current mode.
                    if (m_UnionPayMode == 3)
                    {
                        Checkout_HandProductListUCtrl.BtnReadCard_Click(null, null);
                    }
                    else
                    {
                        Checkout_ProductListUCtrl.BtnReadCard_Click(null, null);
                    }
                    break;
                case "yezf":
                    /* 打印 */
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    P_ProductListUCtrl_BackFormCollectionInfo_ReadMeberEvent(null, null);
                    break;
                case "pvzf":
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    ZenrarenButtonEx_AddCheckout_Click(null, null);
                    break;
                case "jszd":
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    CheckoutWithCheckOutMethod(SpecialPayment.SpecialPaymentNormalBills);
                    break;
                case "mdzf":
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    ZenrarenButtonEx_XJPay_Click(null, null);
                    break;
                case "grzf":
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    payMoney();
                    break;
                case "gjyh":
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    _PrintReview(null, null);
                    break;
                case "zzzf":
                    if (!ShortCutKeysToolStripManager.PressToolStripButtonKey(result)) return;
                    ZenrarenButtonEx_XZF_Click(null, null);
                    break;

                // Closing the window skips the PressToolStripButtonKey check.
                case "yzf":
                    this.Close();
                    break;
            }

        }
        /// <summary>
        /// 返回手牌编号字符串
        /// </summary>
        /// <param name="vers"></param>
        /// <returns></returns>
        private string ReceWxIdsOne(List<base_hand_info> vers)
        {
            // Joins each hand's v_no with commas and drops the trailing comma, so "A1" and "B2"
            // give "A1,B2" and an empty list gives "".
            string allStr = "";
            foreach (base_hand_info item in vers)
            {
                allStr = allStr + item.v_no + ",";
            }
            allStr = allStr.TrimEnd(',');
            return allStr;
        }
        private void ZenrarenCheckBoxLeaveHand_Click(object sender, RoutedEventArgs e)
        {
            // Checking leave-hand turns a checkout type of value 0 or clear-table into immediate
            // payment; other types are kept.
            if (ZenrarenCheckBoxLeaveHand.IsChecked == true)
            {
                int checkoutTypeMode = (int)CheckoutManager.checkoutType;
                if (checkoutTypeMode == 0 || CheckoutManager.checkoutType == CheckoutType.CheckoutTypeClearTable)
                {
                    CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNowPayment;
                }
            }
            // Recalculates with the overload that matches the active list: the parameterless one
            // for hand mode, and the string one with an empty pay mode otherwise.
            if (m_UnionPayMode == 3)
            {
                PaymentCompleted();
            }
            else
            {
                PaymentCompleted("");
            }
        }

        private void ZenrarenButtonEx_XZF_Click(object sender, RoutedEventArgs e)
        {
            if (m_UnionPayMode == 3)
            {
                PaymentCompleted();
            }
            else
            {
                PaymentCompleted("");
            }
        }
        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonEx_AddCheckout_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds its preset cashier way; without one, the user is asked to
            // choose a way.
            base_cashier_way cashierWay = ZenrarenButtonExCheckout.Tag as base_cashier_way;
            if (cashierWay == null)
            {
                SettingPaymentMethodWindow window = new SettingPaymentMethodWindow();
                window.Owner = this;
                // ShowDialog blocks until the chooser closes; if nothing was chosen, payment stops
                // here.
                window.ShowDialog();

                if (window.cashierWay == null)
                {
                    return;
                }
                cashierWay = window.cashierWay;
            }

            UnionPayCashierWayShow(cashierWay);
        }
        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonEx_XJPay_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other payment button, there is no chooser fallback here; the Tag value is
            // passed on as is.
            base_cashier_way cashierWay = ZenrarenButtonExXZFCheckout.Tag as base_cashier_way;
            UnionPayCashierWayShow(cashierWay);
        }
        /// <summary>
        /// 处理键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnionPayView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs the same Enter filter and shortcut dispatch as UnionPayView_KeyDown, but in the
            // preview (tunnelling) phase of the key event.
            if (e.Key == Key.Return)
            {
                return;
            }
            var resultShor = ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e);
            CheckOutButton(resultShor);
        }
        #endregion
    }
}

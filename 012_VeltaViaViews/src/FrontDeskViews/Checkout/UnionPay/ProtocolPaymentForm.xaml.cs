/*
 * Lets a cashier settle an amount against a protocol (credit) account, either a member card or a
 * unit, and reports the result back to the caller. Window_Loaded reads syfsModel, yingshouMoney
 * and lastMoney, so the caller must set them before the window loads; delegatePaymentProtocol is
 * optional. For the member path, ReadCardForm's callback fills crrentHYInfo through
 * ReadCardResult. For the unit path, the unit combo's index is mapped through unitArray to a pk
 * and then through unitDicDic to crrentDWInfo. Save checks the input, caps the amount at limit
 * minus current debt, writes a system log entry, fills syfsModel and passes the trimmed amount
 * text and the model to the delegate.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using GarviTro;
using System.Collections.Generic;
using GarviTro.BLL.BusinessManager;
using ElmeVia.Modules.CheckoutManager;
using FenteTia.Template;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.ComboBoxs;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using FenteTia.Controls.Labels;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// PaymentProtocolForm.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentProtocolForm : WindowBase
    {
        /// <summary>
        /// Callback signature: the amount is passed as the trimmed input text, not as a parsed
        /// decimal, together with the updated payment-way model.
        /// </summary>
        public delegate void PaymentProtocolDelegate(string moneyString, base_cashier_way model);
        public PaymentProtocolDelegate delegatePaymentProtocol = null;
        /// <summary>
        /// Payment way being settled; it is read on load and written on save, and the same instance
        /// is passed back through the delegate.
        /// </summary>
        public base_cashier_way syfsModel;
        public decimal yingshouMoney=0; //应收金额
        public decimal lastMoney=0; //支付金额
        /// <summary>
        /// Holds settlement-type codes in the same order as the items of cmbProtocolPayment; the
        /// handlers in this class test SelectedIndex directly rather than reading this list.
        /// </summary>
        public ArrayList protocolTypeArray=new ArrayList();
        /// <summary>
        /// Parallel to comboBoxExUProtocolPay.Items: entry i is the pk of item i, and 0 marks the
        /// leading blank item meaning no unit is selected.
        /// </summary>
        public ArrayList unitArray=new ArrayList();
        /// <summary>
        /// Unit records keyed by pk, used to turn the pk from unitArray into the full record.
        /// </summary>
        Dictionary<int, mem_protocol_info> unitDicDic = new Dictionary<int, mem_protocol_info>();
        /// <summary>
        /// Unit chosen in the combo; it is set only when a selected pk is found in unitDicDic and
        /// is read by the unit path of save.
        /// </summary>
        mem_protocol_info crrentDWInfo = null;
        /// <summary>
        /// Member returned by the card reader; it stays null until a card is read.
        /// </summary>
        mem_data crrentHYInfo = null;
        public PaymentProtocolForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills both combos, expires out-of-date units, then shows the amounts and the payment-way
        /// number and name.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            protocolTypeArray.Clear();
            cmbProtocolPayment.Items.Add("会员协议结算");
            protocolTypeArray.Add(0);
            cmbProtocolPayment.Items.Add("单位协议结算");
            protocolTypeArray.Add(1);
            // Selecting index 0 raises cmbProtocolPayment_SelectionChanged; the unit combo is
            // still empty at that point, which is why that handler checks Items.Count before
            // resetting it.
            cmbProtocolPayment.SelectedIndex = 0;
            unitArray.Clear();
            // The blank first entry and pk 0 are added together so that combo indexes and
            // unitArray indexes stay aligned.
            unitArray.Add(0);
            comboBoxExUProtocolPay.Items.Add("");
            List<mem_protocol_info> list = ProtocolAccountManager.Instance.GetDWModelList();
            if (list != null&&list.Count>0)
            {
                foreach (var test in list)
                {
                    // Only units with i_enabletime set to 1 and not already at status 3 are
                    // checked for expiry.
                    if (test.i_enabletime.GetValueOrDefault() == 1 && test.i_status.GetValueOrDefault() != 3)
                    {
                        // Time elapsed since t_validity; it is negative while the validity date is
                        // still in the future.
                        var date = new TimeSpan(DateTime.Now.Ticks - test.t_validity.Value.Ticks);
                        // Whole minutes elapsed, for example 1 day 2 h 5 min gives 1440+120+5 =
                        // 1565. Less than one minute past the date gives 0, so the unit is not
                        // expired yet.
                        int m = date.Days * 24 * 60 + date.Hours * 60 + date.Minutes;
                        if (m > 0)
                        {
                            // Status 3 is what save rejects as no longer valid; it is written back
                            // through UpdateDW so the expiry is stored, not only shown.
                            test.i_status = 3;
                            ProtocolAccountManager.Instance.UpdateDW(test);
                        }
                    }
                    // Each unit is added to the combo, even a duplicate pk, so that index and
                    // unitArray stay in step; only the first record per pk goes into the
                    // dictionary.
                    comboBoxExUProtocolPay.Items.Add(test.v_name);
                    unitArray.Add(test.pk);
                    if (unitDicDic.Keys.Contains(test.pk) == false)
                    {
                        unitDicDic.Add(test.pk, test);
                    }
                }
            }
            comboBoxExUProtocolPay.SelectedIndex = 0;
            tzxTextBoxYingshou.Text = yingshouMoney.ToString("F2");
            tzxTextBoxYue.Text = lastMoney.ToString("F2");
            int paymentType = syfsModel.i_payment_type.Value;
            // Payment type 3 is shown as number "9"; any other type is shown as its own value.
            if (paymentType == 3)
            {
                tzxTextBoxNo.Text = "9";  //协议支付
            }
            else
            {
                tzxTextBoxNo.Text =syfsModel.i_payment_type.ToString();
            }
            tzxTextBoxName.Text = syfsModel.v_payment_way;
            groupBoxInfo.Content = "会员信息";
            labelXPayName.Visibility = Visibility.Collapsed;
            tzxTextBoxPayName.Visibility= Visibility.Collapsed;
            // Member details stay hidden until a card is read or a unit is picked.
            ShowMemberInfo(false);
            tzxTextBoxInput.Text = lastMoney.ToString("F2");
            tzxTextBoxInput.Focus();
        }

        /// <summary>
        /// Shows or hides all sixteen caption and value labels of the info panel together; true
        /// shows them, false collapses them.
        /// </summary>
        private void ShowMemberInfo(bool flag)
        {
            if (flag == false)
            {
                labelXNo.Visibility = Visibility.Collapsed;
                labelNo.Visibility = Visibility.Collapsed;
                labelXNumber.Visibility = Visibility.Collapsed;
                labelNumber.Visibility = Visibility.Collapsed;
                labelXType.Visibility = Visibility.Collapsed;
                labelType.Visibility = Visibility.Collapsed;
                labelXName.Visibility = Visibility.Collapsed;
                labelName.Visibility = Visibility.Collapsed;
                labelXPhone.Visibility = Visibility.Collapsed;
                labelPhone.Visibility = Visibility.Collapsed;
                labelXLimit.Visibility = Visibility.Collapsed;
                labelLimit.Visibility = Visibility.Collapsed;
                labelXDebt.Visibility = Visibility.Collapsed;
                labelDebt.Visibility = Visibility.Collapsed;
                labelXResidue.Visibility = Visibility.Collapsed;
                labelResidue.Visibility = Visibility.Collapsed;
            }
            else
            {
                labelXNo.Visibility = Visibility.Visible;
                labelNo.Visibility = Visibility.Visible;
                labelXNumber.Visibility = Visibility.Visible;
                labelNumber.Visibility = Visibility.Visible;
                labelXType.Visibility = Visibility.Visible;
                labelType.Visibility = Visibility.Visible;
                labelXName.Visibility = Visibility.Visible;
                labelName.Visibility = Visibility.Visible;
                labelXPhone.Visibility = Visibility.Visible;
                labelPhone.Visibility = Visibility.Visible;
                labelXLimit.Visibility = Visibility.Visible;
                labelLimit.Visibility = Visibility.Visible;
                labelXDebt.Visibility = Visibility.Visible;
                labelDebt.Visibility = Visibility.Visible;
                labelXResidue.Visibility = Visibility.Visible;
                labelResidue.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Resolves the selected index to a unit pk and fills the info panel from that unit's
        /// record; the blank entry or an unknown pk hides the panel instead.
        /// </summary>
        private void comboBoxExUProtocolPay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int unit = Convert.ToInt32(unitArray[comboBoxExUProtocolPay.SelectedIndex]);
            if (unit == 0)
            {
                ShowMemberInfo(false);
            }
            else
            {
                if (unitDicDic.Keys.Contains(unit) == false)
                {
                    ShowMemberInfo(false);
                }
                else
                {
                    crrentDWInfo = unitDicDic[unit];
                    ShowMemberInfo(true);
                    labelNo.Content = crrentDWInfo.v_no;
                    // The same labels serve both paths, so captions that differ between member and
                    // unit are set again on each fill.
                    labelXNumber.Content = "档案卡号";
                    labelNumber.Content = crrentDWInfo.v_name;
                    // Maps i_xytype 0 to 4 to a type caption; any other value leaves the previous
                    // caption in place.
                    switch (crrentDWInfo.i_xytype)
                    {
                        case 0:
                            labelType.Content = "协议";
                            break;
                        case 1:
                            labelType.Content = "VIP";
                            break;
                        case 2:
                            labelType.Content = "至尊";
                            break;
                        case 3:
                            labelType.Content = "年卡";
                            break;
                        case 4:
                            labelType.Content = "其他";
                            break;
                    }
                    labelXName.Content = "联系人";
                    labelName.Content = crrentDWInfo.v_contact;
                    labelPhone.Content = crrentDWInfo.v_telphone;
                    // Limit, debt and balance are shown with two decimals; these are the same
                    // fields that save uses to compute the remaining credit.
                    labelLimit.Content = crrentDWInfo.f_gz_xe.Value.ToString("F2");
                    labelDebt.Content = crrentDWInfo.f_qk_money.Value.ToString("F2");
                    labelResidue.Content = crrentDWInfo.f_account_money.Value.ToString("F2");
                }
            }
        }

        /// <summary>
        /// Opens the card reader modally; its result arrives through ReadCardResult before
        /// ShowDialog returns.
        /// </summary>
        private void tzxRoundedButtonMember_Click(object sender, RoutedEventArgs e)
        {
            ReadCardForm neworderform = new ReadCardForm();
            neworderform.delegateReadCardForm = new ReadCardForm.ReadCardFormDelegate(ReadCardResult);
            neworderform.Owner = this;
            neworderform.ShowDialog();
        }

        /// <summary>
        /// Index 0 switches to the member path (card number and read button); otherwise it switches
        /// to the unit path (unit combo and contact name). Either way the info panel is hidden
        /// until a new selection is made.
        /// </summary>
        private void cmbProtocolPayment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbProtocolPayment.SelectedIndex == 0)
            {
                labelXUnitOrMumber.Content = "会员卡号";
                tzxTextBoxHyNo.Visibility = Visibility.Visible;
                tzxRoundedButtonMember.Visibility = Visibility.Visible;

                labelXPayName.Visibility = Visibility.Collapsed;
                tzxTextBoxPayName.Visibility = Visibility.Collapsed;
                comboBoxExUProtocolPay.Visibility = Visibility.Collapsed;
                if (comboBoxExUProtocolPay.Items.Count != 0)
                {
                    // Resetting to the blank unit hides any previous unit's details when switching
                    // back to the member path.
                    comboBoxExUProtocolPay.SelectedIndex = 0;
                }
                groupBoxInfo.Content = "会员信息";
                ShowMemberInfo(false);
            }
            else
            {
                labelXUnitOrMumber.Content = "单位名称";
                comboBoxExUProtocolPay.Visibility = Visibility.Visible;

                labelXPayName.Visibility = Visibility.Visible;
                tzxTextBoxPayName.Visibility = Visibility.Visible;

                tzxTextBoxHyNo.Visibility = Visibility.Collapsed;
                // The typed card number is cleared when switching to the unit path.
                tzxTextBoxHyNo.Text = "";
                tzxRoundedButtonMember.Visibility = Visibility.Collapsed;
                groupBoxInfo.Content = "单位信息";
                ShowMemberInfo(false);
            }
        }

        //读卡结果
        void ReadCardResult(mem_data knHyxx)
        {
            // A null result means no card was read; the panel keeps its current state.
            if (knHyxx == null)
            {
                return;
            }
            crrentHYInfo = knHyxx;
            tzxTextBoxHyNo.Text = knHyxx.v_card_no;
            ShowMemberInfo(true);
            labelNo.Content = knHyxx.v_no;
            labelXNumber.Content = "档案卡号";
            labelNumber.Content = knHyxx.v_card_no;
            labelType.Content = knHyxx.v_hy_lx_name;
            labelXName.Content = "姓名";
            labelName.Content = knHyxx.v_name;
            labelPhone.Content = knHyxx.v_mobile;
            labelLimit.Content = knHyxx.f_max_qk_money.Value.ToString("F2");
            labelDebt.Content = knHyxx.f_current_qk_money.Value.ToString("F2");
            labelResidue.Content = knHyxx.f_total_money.Value.ToString("F2");
        }

        /// <summary>
        /// Validates the input for the active path and computes the remaining credit. It rejects an
        /// amount of zero or above that credit, logs the operation, then fills syfsModel and passes
        /// it to the delegate. Every rejection shows a warning and leaves the window open.
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            //结算类型  1：会员协议  2：团体协议
            if (string.IsNullOrEmpty(tzxTextBoxInput.Text.Trim()))
            {
                MessageBoxHelper.ShowYewuWarningMsg("支付金额不能为空!");
                return;
            }
            int type = 0;
            decimal res = 0;
            if (cmbProtocolPayment.SelectedIndex == 0)
            {
                if (tzxTextBoxHyNo.Text.Trim() == null || tzxTextBoxHyNo.Text.Trim() == "")
                {
                    MessageBoxHelper.ShowYewuWarningMsg("请输入会员卡号!");
                    return;
                }
                // i_gzlx is 1 for a member protocol and 2 for a unit protocol.
                type = 1;
                syfsModel.v_hy_no = tzxTextBoxHyNo.Text.Trim();
                syfsModel.i_gs_pk = crrentHYInfo.pk;
                // Remaining credit equals the maximum debt minus the current debt, for example
                // 5000 minus 1200 gives 3800.
                res = crrentHYInfo.f_max_qk_money.Value - crrentHYInfo.f_current_qk_money.Value;
            }
            else
            {
                if (tzxTextBoxPayName.Text.Trim().Length == 0)
                {
                    MessageBoxHelper.ShowYewuWarningMsg("联系人不能为空!");
                    return;
                }
                int dw = Convert.ToInt32(unitArray[comboBoxExUProtocolPay.SelectedIndex]);
                // pk 0 is the blank combo entry, so no unit has been chosen.
                if (dw == 0)
                {
                    MessageBoxHelper.ShowYewuWarningMsg("请选择单位!");
                    return;
                }
                // Status 2 (frozen) and status 3 (expired, possibly set on load) both block
                // settlement.
                if (crrentDWInfo.i_status == 2)
                {
                    MessageBoxHelper.ShowYewuWarningMsg("单位信息被冻结!");
                    return;
                }
                if (crrentDWInfo.i_status == 3)
                {
                    MessageBoxHelper.ShowYewuWarningMsg("单位信息已失效!");
                    return;
                }
                type = 2;
                syfsModel.i_gs_pk = dw;
                // Unit credit equals the fixed limit minus the debt owed, for example 2000 minus
                // 500 gives 1500, so an entry of 1600 is refused below.
                res = crrentDWInfo.f_gz_xe.Value - crrentDWInfo.f_qk_money.Value;
            }
            decimal money = decimal.Parse(tzxTextBoxInput.Text.Trim());
            if (money == 0)
            {
                MessageBoxHelper.ShowYewuWarningMsg("支付金额为零!");
                return;
            }
            // The comparison is strict, so an amount exactly equal to the remaining credit is
            // accepted.
            if (money > res)
            {
                MessageBoxHelper.ShowYewuWarningMsg("支付金额大于剩余限额!");
                return;
            }
            // The log entry is written before syfsModel is updated, so its last field holds
            // whatever v_gz_mark the model had on entry.
            if (cmbProtocolPayment.SelectedIndex == 0)
            {
                //会员协议
                if (crrentHYInfo != null)
                {
                    string theme = string.Format("经手人员：{0} 工号：{1} 会员：{2} {3} 账单号：{4} 应收：{5} 支付：{6} 操作：{7}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, crrentHYInfo.v_name, crrentHYInfo.v_no, OrderBillManager.CurrentBillsNo, yingshouMoney, money, syfsModel.v_gz_mark);
                    SystemLogger.InsertLoggerToSystem(Constants.SYSTEM_CASH_MINUS.ToString(), theme,0);
                }
            }
            else
            {
                //团体协议
                string theme = string.Format("经手人员：{0} 工号：{1} 单位：{2} 联系人：{3} 账单号：{4} 应收：{5} 支付：{6} 操作：{7}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, crrentDWInfo.v_name, tzxTextBoxPayName.Text.Trim(), OrderBillManager.CurrentBillsNo, yingshouMoney, money, syfsModel.v_gz_mark);
                SystemLogger.InsertLoggerToSystem(Constants.SYSTEM_CASH_MINUS.ToString(), theme,0);
            }
            // The model fields are set only when a callback is attached; the window closes either
            // way.
            if (delegatePaymentProtocol != null)
            {
                syfsModel.i_gzlx = type;
                syfsModel.v_gz_mark = tzxTextBoxRemake.Text.Trim();
                syfsModel.v_gs_lxr = tzxTextBoxPayName.Text.Trim();
                delegatePaymentProtocol(tzxTextBoxInput.Text.Trim(), syfsModel);
            }
            this.Close();
        }

        //清除
        private void InputNumberCtrl_ClearClick(object sender, RoutedEventArgs e)
        {
            tzxTextBoxInput.Text = "";
        }

        /// <summary>
        /// Enter runs the same save path as the button; the save handler does not use its sender or
        /// args, so null is passed.
        /// </summary>
        private void WindowBase_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                tzxButtonSave_Click(null, null);
            }
        }
    }
}

/*
 * Edits and stores the merchant number, code and key for one fixed payment platform type as a
 * single zenraren_pay_other record. A host calls loadPaymentInfo to fill the three text boxes,
 * either from a stored record or with a fallback merchant number when none exists. It may also
 * call LoadEnabled to lock the merchant number. savePaymentInfo first runs judgePaymentInfo, which
 * reports the first empty field and returns false, and otherwise updates the stored record or
 * inserts a new one. Input handlers keep the code box to digits and strip CRLF pairs from the key
 * box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// AiShouYinControl.xaml 的交互逻辑
    /// </summary>
    public partial class AiShouYinControl : UserControl
    {

        public AiShouYinControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载支付信息数据
        /// </summary>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            #region 加载支付信息       
            // getOtherModel returns a list for this platform type, and only its first entry is
            // shown in the boxes.
            List<GarviTro.zenraren_pay_other> mdl = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin);
            if (mdl != null && mdl.Count > 0)
            {
                GarviTro.zenraren_pay_other mdlFst = mdl.FirstOrDefault();
                tzxTextBoxExMerchantNo.Text = mdlFst.v_merchant_no;
                tzxTextBoxExCode.Text = mdlFst.v_app_id;
                tzxTextBoxExKey.Text = mdlFst.v_private_key;
            }
            else
            {
                // With no stored record, the caller's value is shown as the merchant number so a
                // new record starts from it; the code and key boxes keep whatever they already
                // hold.
                tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
            #endregion
        }

        /// <summary>
        /// Fields are checked in the order merchant number, code, key, each after trimming, so
        /// whitespace alone counts as empty; only the first missing field is reported, e.g. a blank
        /// merchant number and a blank key yield just the TMC102 message.
        /// </summary>
        public bool judgePaymentInfo()
        {
            // 商户号为空
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.ShowMessageBox(Constants.TMC102, Constants.HINT_TITLE);
                return false;
            }
            // 三方平台code为空
            else if (string.IsNullOrEmpty(tzxTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.ShowMessageBox(Constants.TMC106, Constants.HINT_TITLE);
                return false;
            }
            // 交易密钥为空
            else if (string.IsNullOrEmpty(tzxTextBoxExKey.Text.Trim()))
            {
                MessageBoxHelper.ShowMessageBox(Constants.TMC107, Constants.HINT_TITLE);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the merchant number box is disabled, and nothing in this control enables it again.
        /// </summary>
        public void LoadEnabled()
        {
            tzxTextBoxExMerchantNo.IsEnabled = false;
        }

        /// <summary>
        /// 保存支付信息数据
        /// </summary>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            // On failed validation the message has already been shown, nothing is written and
            // false is returned.
            if (judgePaymentInfo())
            {
                #region 将支付信息插入数据库
                bool isAdd = false;
                // Saving fetches a single record by type; null means none exists yet, so a new one
                // is built and isAdd selects insert instead of update.
                GarviTro.zenraren_pay_other mdl = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin);
                if (mdl == null)
                {
                    mdl = new GarviTro.zenraren_pay_other();
                    isAdd = true;
                }

                // Trimmed text is stored, matching the trimmed values that validation accepted.
                mdl.v_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
                mdl.v_app_id = tzxTextBoxExCode.Text.Trim();
                mdl.v_private_key = tzxTextBoxExKey.Text.Trim();
                mdl.i_operator_pk = PublicVariables.CurrentUser.pk;
                // Creation time and operator are overwritten on every save, updates included.
                mdl.t_create_time = DateTime.Now;
                mdl.v_operator_name = PublicVariables.CurrentUser.v_name;
                mdl.i_type = (int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_AiShouYin;
                // The address is taken from the caller, not read by this control.
                mdl.v_mac = m_strLocalMacAddress;

                // 看情况更新和插入
                if (isAdd)
                {
                    GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(mdl);
                }
                else
                {
                    GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(mdl);
                }
                #endregion
                // True means validation passed and the add or update call was made.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 让只能输入数字
        /// </summary>
        private void tzxTextBoxExCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digit characters, and marking the event handled
            // stops that text from being inserted; typing "a" is dropped, while "7" goes through.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);/// 非数字 为不可见，true
        }

        /// <summary>
        /// After each key release, text that does not match the check pattern has every non-digit
        /// run removed, e.g. "12 ab3" becomes "123", and the caret is moved to the end because
        /// replacing Text resets it.
        /// </summary>
        private void tzxTextBoxExCode_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Regex regex = new Regex(@"^\d*![\.(0-9)]*$");
            if (!regex.IsMatch(textBox.Text))
            {
                // 如果输入框内容不匹配正则表达式，就把非法字符去除  
                textBox.Text = Regex.Replace(textBox.Text, @"[^\d]+", "");
                // 定位焦点为输入框尾部从头部开始 
                textBox.CaretIndex = textBox.Text.Length;
            }
        }

        /// <summary>
        /// 去除回车
        /// </summary>
        private void tzxTextBoxExKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the "\r\n" pair is removed, so a lone "\r" or "\n" stays; assigning Text raises
            // TextChanged again, but that second pass finds no pair and stops.
            TextBox textBox = sender as TextBox;
            // 如果输入框内容包含回车，就把回车去除  
            if (textBox.Text.Contains("\r\n"))
            {
                textBox.Text = textBox.Text.Replace("\r\n", "");
                // 定位焦点为输入框尾部从头部开始 
                textBox.CaretIndex = textBox.Text.Length;
            }
        }
    }
}

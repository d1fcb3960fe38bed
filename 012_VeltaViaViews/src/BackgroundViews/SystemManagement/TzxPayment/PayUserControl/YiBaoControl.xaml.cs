/*
 * Edits merchant number and code for stored record type 21, and restricts typing and pasting in
 * its text boxes to digits. savePaymentInfo validates, copies the values, then inserts or updates
 * the type-21 record with the user, time and MAC address. It returns true only if private key, app
 * ID and public key already exist on the stored record.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// YiBaoControl.xaml 的交互逻辑
    /// </summary>
    public partial class YiBaoControl
    {
        /// <summary>
        /// Both fields change only when judgePaymentInfo passes, and m_code may be stored as an
        /// empty string.
        /// </summary>
        public string m_code;
        public string m_merchant_no;
        public YiBaoControl()
        {
            InitializeComponent();
            m_code = "";
            m_merchant_no = "";
        }
        
        /// <summary>
        /// 加载支付信息
        /// </summary>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Type 21 matches the lookup and i_type in savePaymentInfo.
            var paymentLists = ZENRARENPaymentManager.Instance.getOtherModel(21);
            if (paymentLists != null && paymentLists.Count > 0)
            {
                var item = paymentLists.FirstOrDefault();
                tzxTextBoxExMerchantNo.Text = item.v_merchant_no;
                tzxTextBoxExCode.Text = item.v_code;
            }
            else
            {
                tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }
        /// <summary>
        /// 判断支付信息完整性
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Only the merchant box is required, so a blank code box still passes and saves an
            // empty code.
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.PMag("机构号不可为空", "提示");
                return false;
            }
            m_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
            m_code = tzxTextBoxExCode.Text.Trim();
            return true;
        }
        /// <summary>
        /// 变成不可写
        /// </summary>
        public void LoadEnabled()
        {
            tzxTextBoxExMerchantNo.IsEnabled = false;
        }
        /// <summary>
        /// 根据输入项更新最新支付信息
        /// </summary>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            bool judge = judgePaymentInfo();
            if (!judge)
                return judge;
            // With no type-21 record a new one is created and added; otherwise the fetched one is
            // updated.
            var model = ZENRARENPaymentManager.Instance.getTypeOtherModel(21);
            bool insertFlag = false;
            if (model == null)
            {
                model = new GarviTro.zenraren_pay_other();
                insertFlag = true;
            }
            // v_app_id is not assigned here, so the completeness check below depends on a value
            // already on the stored record.
            model.v_merchant_no = m_merchant_no;
            model.v_code = m_code;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.t_create_time = System.DateTime.Now;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_type = 21;
            model.v_mac = m_strLocalMacAddress;

            if (insertFlag)//插入记录
                ZENRARENPaymentManager.Instance.AddPayOther(model);
            else//更改记录
                ZENRARENPaymentManager.Instance.UpdatePayOther(model);
            // The write has already happened, so false here means the values were saved but the
            // record is not yet usable.
            if (string.IsNullOrEmpty(model.v_private_key) || string.IsNullOrEmpty(model.v_app_id) || string.IsNullOrEmpty(model.v_public_key))
            {
                MessageBoxHelper.PMag("请后台确认支付信息是否完善，联系客服处理", "提示");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs before typed text reaches a box; marking the event handled drops the input.
        /// </summary>
        private void TextBoxEx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //输入是否为非数字类型
            Regex re = new Regex("[^0-9]+");
            // The pattern matches any non-digit run, so typing "a" sets Handled true and discards
            // it, while "7" passes through.
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        /// After a key is released, this cleans text that bypassed the input filter, such as pasted
        /// content.
        /// </summary>
        private void TextBoxs_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            //粘贴功能
            Regex re = new Regex("^[0-9]\\d*$");
            // The pattern requires one or more digits, so an empty box fails the match too;
            // Replace then leaves it empty.
            if (!re.IsMatch(tb.Text))    //判断输入框内容是否数字
            {
                // For example, a pasted "12-3a4" becomes "1234".
                tb.Text = Regex.Replace(tb.Text, "[^0-9]", "");//如果不是数字，替换这些字符
                // Replacing Text resets the caret, so it is moved to the end, position 4 in the
                // example above.
                tb.CaretIndex = tb.Text.Length;
            }
        }
    }
}

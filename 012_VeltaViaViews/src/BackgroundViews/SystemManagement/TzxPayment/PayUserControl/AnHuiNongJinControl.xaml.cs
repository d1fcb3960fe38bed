/*
 * Edits the merchant settings for payment type 5 on this machine. loadPaymentInfo fills the code,
 * key and merchant-number boxes from the stored record found by type and MAC address.
 * judgePaymentInfo validates those boxes and copies their trimmed values into the public fields.
 * LoadEnabled locks the merchant number. A caller reads the m_ fields after judgePaymentInfo
 * returns true.
 */
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// AnHuiNongJinControl.xaml的交互逻辑
    /// </summary>
    public partial class AnHuiNongJinControl : UserControl
    {
        #region 成员变量
        /// <summary>
        /// All five start as empty strings; judgePaymentInfo overwrites m_code, m_key and
        /// m_merchant_no when it succeeds.
        /// </summary>
        public string m_code;
        public string m_key;
        public string m_merchant_no;
        public string m_terminal_no;
        public string m_terminal_key;
        #endregion

        #region 构造
        public AnHuiNongJinControl()
        {
            InitializeComponent();

            m_code = "";
            m_key = "";
            m_merchant_no = "";
            m_terminal_no = "";
            m_terminal_key = "";
        }

        public void loadPaymentInfo(string strLocalMacAddress, string m_str_i_enabled_payment_platform_paycode)
        {
            // Looks up a single record by type 5 and this machine's MAC address. When there is
            // none, only the merchant number is prefilled, from the paycode the caller passes, and
            // the code and key boxes keep whatever they held.
            GarviTro.zenraren_pay_other otherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel(5, strLocalMacAddress);
            if (otherModel != null)
            {
                tzxTextBoxExMchid.Text = otherModel.v_code;
                tzxTextBoxExKey.Text = otherModel.v_key;
                tzxTextBoxExMerchantNo.Text = otherModel.v_merchant_no;
            }
            else
            {
                tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }

        }
        #endregion

        #region 判断信息
        public bool judgePaymentInfo()
        {
            // The checks run in the order merchant number, key, code, and stop at the first blank
            // box, so only one prompt shows. For example, with all three blank only the
            // merchant-number prompt appears. Whitespace-only input counts as blank.
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.Show("商户编号必填！", "提示");
                return false;
            }
            else if (string.IsNullOrEmpty(tzxTextBoxExKey.Text.Trim()))
            {
                MessageBoxHelper.Show("收款密钥必填！", "提示");
                return false;
            }
            else if (string.IsNullOrEmpty(tzxTextBoxExMchid.Text.Trim()))
            {
                MessageBoxHelper.Show("商户code必填！", "提示");
                return false;
            }
            else
            {
                // The fields change only when all three checks pass, so a failed check leaves the
                // previous values; " 123 " is stored as "123".
                m_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
                m_key = tzxTextBoxExKey.Text.Trim();
                m_code = tzxTextBoxExMchid.Text.Trim();
                return true;
            }
        }
        #endregion

        #region 启用状态
        public void LoadEnabled()
        {
            // Only the merchant number box is locked; the code and key stay editable.
            tzxTextBoxExMerchantNo.IsEnabled = false;
        }
        #endregion
    }
}

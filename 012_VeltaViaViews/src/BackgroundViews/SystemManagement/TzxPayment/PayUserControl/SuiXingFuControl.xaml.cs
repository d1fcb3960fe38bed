/*
 * Edits the settings for one payment platform whose stored record type is the enum value passed to
 * loadPaymentInfo. loadPaymentInfo fills the code, merchant and terminal boxes from the first
 * stored record, or puts the given pay code in the merchant box when there is none.
 * judgePaymentInfo requires only the merchant box and then copies all three trimmed boxes into the
 * public fields. LoadEnabled locks the merchant box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;
using BelleRa;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// SuiXingFuControl.xaml 的交互逻辑
    /// </summary>
    public partial class SuiXingFuControl
    {
        /// <summary>
        /// These public fields start as empty strings and change only when judgePaymentInfo passes,
        /// so they keep their last accepted values after a failed check.
        /// </summary>
        public string m_code;
        public string m_merchant_no;
        public string m_terminal_no;

        public SuiXingFuControl()
        {
            InitializeComponent();
            m_code = "";
            m_merchant_no = "";
            m_terminal_no = "";
        }
        
        /// <summary>
        /// 加载支付信息
        /// </summary>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode, ZENRARENPaymentPlatformEnum m_PaymentType)
        {
            // The enum is cast to its integer value, which selects the stored record type to read.
            var paymentLists = ZENRARENPaymentManager.Instance.getOtherModel((int)m_PaymentType);
            if (paymentLists != null && paymentLists.Count > 0)
            {
                // Only the first record is shown, even if several exist for this type.
                var item = paymentLists.FirstOrDefault();
                tzxTextBoxExMchid.Text = item.v_code;
                tzxTextBoxExMerchantNo.Text = item.v_merchant_no;
                tzxTextBoxExTerminalNo.Text = item.v_terminal_no;
            }
            else
            {
                // With no stored record, only the merchant box is filled, and the code and
                // terminal boxes keep whatever text they already had.
                tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }
        /// <summary>
        /// 判断支付信息完整性
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Trim makes a whitespace-only entry count as blank, while code and terminal may be
            // left empty.
            if (string.IsNullOrEmpty(tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.PMag("机构号不可为空", "提示");
                return false;
            }
            m_merchant_no = tzxTextBoxExMerchantNo.Text.Trim();
            m_code = tzxTextBoxExMchid.Text.Trim();
            m_terminal_no = tzxTextBoxExTerminalNo.Text.Trim();
            return true;
        }
        
        /// <summary>
        /// 变成不可写
        /// </summary>
        public void LoadEnabled()
        {
            tzxTextBoxExMerchantNo.IsEnabled = false;
        }
    }
}

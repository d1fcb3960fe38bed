/*
 * Edits the HeZiHaoDa payment settings, a merchant number and a value entered in the mchid box.
 * loadPaymentInfo fills both boxes from the first stored pay record for this platform type, or
 * puts the caller's value into the merchant number box when none exists. judgePaymentInfo requires
 * both boxes to be filled and copies their trimmed text into m_merchant_no and m_code. No save
 * method exists here, so callers read those fields after a successful check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.TzxPayment.PayUserControl
{
    /// <summary>
    /// HeZiHaoDaControl.xaml 的交互逻辑
    /// </summary>
    public partial class HeZiHaoDaControl : UserControl
    {
        /// <summary>
        /// Only a successful judgePaymentInfo sets these two fields; on failure they keep their
        /// earlier values.
        /// </summary>
        public string m_code = "";
        public string m_merchant_no = "";
        public string m_appid="YOUR_APP_ID";
        public string m_key="YOUR_APP_KEY";
        public HeZiHaoDaControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="m_str_i_enabled_payment_platform_paycode"></param>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Only the first record returned for this type is shown.
            List<GarviTro.zenraren_pay_other> mList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_HeZiHaoDa);
            if (mList != null && mList.Count > 0)
            {
                var model = mList.FirstOrDefault() as zenraren_pay_other;
          
                // The mchid box holds the record's v_code, which judgePaymentInfo later copies
                // into m_code under the payment key prompt.
                this.tzxTextBoxExMchid.Text = model.v_code;
                this.tzxTextBoxExMerchantNo.Text = model.v_merchant_no;
            }
            else
            {
                // With no stored record, the mchid box is left as it was.
                this.tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 判断支付信息是否符合要求
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            if (string.IsNullOrEmpty(this.tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.error("请输入商户号！", null);
                return false;
            }
            // The merchant number is checked first, so an empty mchid box is reported only once a
            // merchant number is present.
            if (string.IsNullOrEmpty(this.tzxTextBoxExMchid.Text.Trim()))
            {
                MessageBoxHelper.error("请输入商户支付密钥！", null);
                return false;
            }
            m_merchant_no = this.tzxTextBoxExMerchantNo.Text.Trim();
            m_code = this.tzxTextBoxExMchid.Text.Trim();
            return true;
        }

        /// <summary>
        /// 是否加载默认值
        /// </summary>
        public void LoadEnabled()
        {
            // Locks only the merchant number box.
            this.tzxTextBoxExMerchantNo.IsEnabled = false;
        }
    }
}

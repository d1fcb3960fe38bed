/*
 * Edits and stores the JingDong payment settings: merchant number, terminal number, public key and
 * K value. loadPaymentInfo fills the four boxes from the first stored pay record for this
 * platform, or only the merchant number from the caller's value. judgePaymentInfo checks all four
 * boxes in order and copies their trimmed text into the public fields. savePaymentInfo depends on
 * that copy: it calls the check first, then writes those fields into the single record for this
 * platform type, inserting it when none exists.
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
    /// JingDongControl.xaml 的交互逻辑
    /// </summary>
    public partial class JingDongControl : UserControl
    {
        /// <summary>
        /// Trimmed field values set only by a successful judgePaymentInfo; savePaymentInfo writes
        /// these, not the raw box text.
        /// </summary>
        public string m_code = "";
        public string m_merchant_no = "";
        public string m_public_key = "";
        public string m_private_key = "";

        public JingDongControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="m_str_i_enabled_payment_platform_paycode"></param>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            List<GarviTro.zenraren_pay_other> mList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong);
            if (mList != null && mList.Count > 0)
            {
                // Only the first record of this type is shown.
                var model = mList.FirstOrDefault() as zenraren_pay_other;
                this.tzxTextBoxExMerchantNo.Text = model.v_merchant_no;
                this.tzxTextBoxExCode.Text = model.v_code;
                // The public key box maps to v_terminal_key and the K value box maps to v_key;
                // savePaymentInfo writes them back the same way.
                this.tzxTextBoxExPublicKey.Text = model.v_terminal_key;
                this.tzxTextBoxExPrivateKey.Text = model.v_key;
            }
            else
            {
                // With no stored record, the terminal number and both key boxes keep their current
                // text.
                this.tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 判断支付信息是否符合要求
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Fields are checked in order (merchant number, terminal number, public key, K value),
            // and the first empty one stops the check with its own message.
            if (string.IsNullOrEmpty(this.tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.error("请输入商户号！", null);
                return false;
            }
            if (string.IsNullOrEmpty(this.tzxTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.error("请输入终端号！", null);
                return false;
            }
            if (string.IsNullOrEmpty(this.tzxTextBoxExPublicKey.Text.Trim()))
            {
                MessageBoxHelper.error("请输入公钥！", null);
                return false;
            }
            if (string.IsNullOrEmpty(this.tzxTextBoxExPrivateKey.Text.Trim()))
            {
                MessageBoxHelper.error("请输入K值！", null);
                return false;
            }
            m_merchant_no = this.tzxTextBoxExMerchantNo.Text.Trim();
            m_code = this.tzxTextBoxExCode.Text.Trim();
            m_public_key = this.tzxTextBoxExPublicKey.Text.Trim();
            m_private_key = this.tzxTextBoxExPrivateKey.Text.Trim();
            return true;
        }

        /// <summary>
        /// 是否加载默认值
        /// </summary>
        public void LoadEnabled()
        {
            this.tzxTextBoxExMerchantNo.IsEnabled = false;
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <returns></returns>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            // The check must run first because the lines below read the m_ fields it fills; if it
            // fails, nothing is stored.
            bool flag = judgePaymentInfo();
            if (!flag)
            {
                return flag;
            }
            // One record per platform type is looked up; a null result means a new record is built
            // and inserted.
            GarviTro.zenraren_pay_other model =GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong);
            bool isNewModel = false;
            if (model == null) //如果数据库中没有 那么新建
            {
                model = new GarviTro.zenraren_pay_other();
                isNewModel = true;
            }
            // Values come from the fields set by judgePaymentInfo just above, so they match the
            // trimmed box text.
            model.v_merchant_no = this.m_merchant_no;
            model.v_code = this.m_code;
            model.v_terminal_key = this.m_public_key;
            model.v_key = this.m_private_key;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Create time and operator are overwritten on every save, updates included.
            model.t_create_time = DateTime.Now;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_type = (int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_JingDong;
            model.v_mac = m_strLocalMacAddress;
            if (isNewModel)
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(model);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(model);
            }
            // Returns true once the add or update call is made; no stored values are checked after
            // writing.
            return true;
        }
    }
}

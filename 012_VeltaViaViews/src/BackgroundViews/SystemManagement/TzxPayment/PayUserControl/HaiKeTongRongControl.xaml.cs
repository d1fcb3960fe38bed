/*
 * Edits and stores the HaiKeTongRong payment settings, a merchant number and a card code.
 * loadPaymentInfo fills the two text boxes from the stored pay record for this platform, or falls
 * back to a value the caller passes in. judgePaymentInfo checks both boxes and copies their
 * trimmed text into the public fields. savePaymentInfo runs that check first, then inserts or
 * updates the single record for this platform type, stamping it with the current user, time and
 * the caller's MAC address.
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
    /// HaiKeTongRongControl.xaml 的交互逻辑
    /// </summary>
    public partial class HaiKeTongRongControl : UserControl
    {
        /// <summary>
        /// Trimmed copies of the code and merchant number. Only a successful judgePaymentInfo sets
        /// them; a failed check leaves their previous values.
        /// </summary>
        public string m_code = "";
        public string m_merchant_no = "";
        public HaiKeTongRongControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="m_str_i_enabled_payment_platform_paycode"></param>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Records are fetched by platform type alone and only the first is shown, so any
            // further records for this type are ignored here.
            List<GarviTro.zenraren_pay_other> mList = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong);
            if (mList != null && mList.Count > 0)
            {
                var model = mList.FirstOrDefault() as zenraren_pay_other;
                this.tzxTextBoxExMerchantNo.Text = model.v_merchant_no;
                this.tzxTextBoxExCode.Text = model.v_code;
            }
            else
            {
                // With no stored record, the merchant number falls back to the caller's value and
                // the code box keeps whatever it already held.
                this.tzxTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 判断支付信息是否符合要求
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Checks stop at the first empty field, so only one message shows at a time; input of
            // spaces alone counts as empty.
            if (string.IsNullOrEmpty(this.tzxTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.error("请输入商户号！", null);
                return false;
            }
            if (string.IsNullOrEmpty(this.tzxTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.error("请输入储蓄卡编码！", null);
                return false;
            }
            m_merchant_no = this.tzxTextBoxExMerchantNo.Text.Trim();
            m_code = this.tzxTextBoxExCode.Text.Trim();
            return true;
        }

        /// <summary>
        /// 是否加载默认值
        /// </summary>
        public void LoadEnabled()
        {
            // Only the merchant number box is locked; the code box stays editable.
            this.tzxTextBoxExMerchantNo.IsEnabled = false;
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <param name="m_strLocalMacAddress"></param>
        /// <returns></returns>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            // On a failed check, storage is neither read nor written.
            bool flag = judgePaymentInfo();
            if (!flag)
            {
                return flag;
            }
            // One record per platform type is looked up; when none exists, a new one is built and
            // then inserted instead of updated.
            GarviTro.zenraren_pay_other model = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong);
            bool isNewModel = false;
            if (model == null) //如果数据库中没有 那么新建
            {
                model = new GarviTro.zenraren_pay_other();
                isNewModel = true;
            }
            model.v_merchant_no = this.tzxTextBoxExMerchantNo.Text.Trim();
            model.v_code = this.tzxTextBoxExCode.Text.Trim();
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Create time and operator are overwritten on every save, updates included, so they
            // reflect the latest save.
            model.t_create_time = DateTime.Now;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_type = (int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_HaiKeTongRong;
            model.v_mac = m_strLocalMacAddress;
            if (isNewModel)
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(model);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(model);
            }
            // This runs after the add or update, so a false return does not undo the write. This
            // control never sets the app id or private key, so this passes only if the stored
            // record already held both.
            if (string.IsNullOrEmpty(model.v_app_id) || string.IsNullOrEmpty(model.v_private_key) || string.IsNullOrEmpty(model.v_code))
            {
                MessageBoxHelper.error("缺少Appid、Key或appsecret，无法完成客户端配置，请重新配置！", null);
                return false;
            }
            return true;
        }
    }
}

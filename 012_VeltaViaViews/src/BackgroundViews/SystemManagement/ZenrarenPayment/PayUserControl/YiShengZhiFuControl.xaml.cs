/*
 * Edits the merchant number and institution code of the payment record stored under type 18.
 * loadPaymentInfo fills the two text boxes from the first stored record, or puts the caller's pay
 * code into the merchant number box when there is none. judgePaymentInfo checks both boxes and
 * copies their trimmed text into m_merchant_no and m_code. savePaymentInfo runs that check, then
 * adds or updates the record with those values, the current user, the time and the caller's MAC
 * address. LoadEnabled can lock the merchant number box so that only the code stays editable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteTia.Controls.TextBoxs;
using CalneZa.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.BLL.SystemManagement;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// YiShengZhiFuControl.xaml 的交互逻辑
    /// </summary>
    public partial class YiShengZhiFuControl : UserControl
    {
        /// <summary>
        /// These hold the trimmed values from the last judgePaymentInfo that passed, and
        /// savePaymentInfo writes them to the record.
        /// </summary>
        public string m_code;
        public string m_merchant_no;
        public YiShengZhiFuControl()
        {
            InitializeComponent();
            m_code = "";
            m_merchant_no = "";
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            //初始化程序 YiShengZhiFuControl
            List<zenraren_pay_other> otherModels = ZENRARENPaymentManager.Instance.getOtherModel(18);
            // When nothing is stored, the merchant number box gets the passed pay code and the
            // code box is left as it was.
            if (otherModels != null && otherModels.Count > 0)
            {
                zenraren_pay_other otherModel = otherModels.FirstOrDefault();
                zenrarenTextBoxExMerchantNo.Text = otherModel.v_merchant_no;
                zenrarenTextBoxExCode.Text = otherModel.v_code;
            }
            else
            {
                zenrarenTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 验证信息
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // The checks stop at the first empty box, so only one warning shows. Text made only of
            // spaces counts as empty because of Trim.
            if (string.IsNullOrEmpty(zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.ZenrarenMessageBoxWaringOk("商家号不能为空");
                return false;
            }
            else if (string.IsNullOrEmpty(zenrarenTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.ZenrarenMessageBoxWaringOk("机构代码不能为空");
                return false;
            }

            this.m_merchant_no = zenrarenTextBoxExMerchantNo.Text.Trim();
            this.m_code = zenrarenTextBoxExCode.Text.Trim();
            return true;
        }

        /// <summary>
        /// 将控件设置为只读
        /// </summary>
        public void LoadEnabled()
        {
            //将支付平台信息进行置灰 不可编辑
            zenrarenTextBoxExMerchantNo.IsEnabled = false;
        }
        /// <summary>
        /// 保存信息
        /// </summary>
        /// <returns></returns>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            bool b_is_true = judgePaymentInfo();
            if (!b_is_true)
            {
                return b_is_true;
            }

            // The lookup uses the same type 18 as loadPaymentInfo. A null result means nothing is
            // stored yet, so a new model is built and added instead of updated.
            GarviTro.zenraren_pay_other otherModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(18);
            bool b_is_new = false;
            if (otherModel == null)
            {
                otherModel = new zenraren_pay_other();
                b_is_new = true;
            }

            otherModel.v_merchant_no = m_merchant_no;
            otherModel.v_code = m_code;
            otherModel.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            otherModel.i_type = 18;
            otherModel.v_mac = m_strLocalMacAddress;
            if (b_is_new)
            {
                ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            else
            {
                ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }

            // This control never sets v_udid or the two keys, so the result depends on what the
            // stored record already holds. If any of them is empty, the caller gets false even
            // though the add or update above has already run.
            if (String.IsNullOrEmpty(otherModel.v_udid) || String.IsNullOrEmpty(otherModel.v_private_key) || String.IsNullOrEmpty(otherModel.v_public_key))
            {
                MessageBoxHelper.ZenrarenMessageBoxWaringOk("易生支付正考试激活注册流程，待激活成功后，才能进行正式的绑定操作");
                return false;
            }

            return true;
        }
    }
}

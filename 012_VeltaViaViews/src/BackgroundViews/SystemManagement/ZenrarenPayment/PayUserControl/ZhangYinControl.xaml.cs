/*
 * Edits three settings of the payment record stored under type 16: merchant number, store number
 * and table number, kept in v_merchant_no, v_code and v_key. loadPaymentInfo fills the boxes from
 * the first stored record, or puts the caller's pay code into the merchant number box when there
 * is none. judgePaymentInfo requires all three boxes and copies their trimmed text into the
 * fields. savePaymentInfo runs that check first, then adds or updates the record with those
 * values, the current user, the time and the caller's MAC address.
 */
using System;
using FenteTia.Controls.TextBoxs;
using CalneZa.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using System.Collections.Generic;
using System.Linq;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// ZhangYinControl.xaml 的交互逻辑
    /// </summary>
    public partial class ZhangYinControl : UserControl
    {
        /// <summary>
        /// judgePaymentInfo fills these with trimmed box text, and savePaymentInfo writes
        /// m_merchant_no, m_code and m_key to the record.
        /// </summary>
        public string m_code;
        public string m_merchant_no;
        public string m_key;
        public string m_appCode;
        public ZhangYinControl()
        {
            InitializeComponent();
            m_code = "";
            m_merchant_no = "";
            m_key = "";
            m_appCode = "";
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            //初始化程序 ZhangYinControl
            List<zenraren_pay_other> otherModels = ZENRARENPaymentManager.Instance.getOtherModel(16);
            // A null list and an empty list both take the else branch. When there are several
            // records, only the first is shown.
            if (otherModels != null && otherModels.Count > 0)
            {
                zenraren_pay_other otherModel = otherModels.FirstOrDefault();
                zenrarenTextBoxExMerchantNo.Text = otherModel.v_merchant_no;//商户号
                zenrarenTextBoxExCode.Text = otherModel.v_code;//商户门店号
                zenrarenTextBoxExKey.Text = otherModel.v_key;//桌号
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
            // The boxes are checked in order: merchant number, then store number, then table
            // number. The first empty one shows its warning and returns false before any field is
            // assigned, so the fields keep their earlier values.
            if (string.IsNullOrEmpty(zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.ZenrarenMessageBoxWaringOk("商家号不能为空");
                return false;
            }
            else if (string.IsNullOrEmpty(zenrarenTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.ZenrarenMessageBoxWaringOk("商家门店号不能为空");
                return false;
            }
            else if (string.IsNullOrEmpty(zenrarenTextBoxExKey.Text.Trim()))
            {
                MessageBoxHelper.ZenrarenMessageBoxWaringOk("桌号不能为空");
                return false;
            }
            this.m_merchant_no = zenrarenTextBoxExMerchantNo.Text.Trim();
            this.m_code = zenrarenTextBoxExCode.Text.Trim();
            this.m_key = zenrarenTextBoxExKey.Text.Trim();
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

            // Type 16 has to match the value used in loadPaymentInfo and in i_type below. When no
            // record is found, a new model is built and added rather than updated.
            GarviTro.zenraren_pay_other otherModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(16);
            bool b_is_new = false;//是否为新建
            if (otherModel == null)
            {
                otherModel = new zenraren_pay_other();
                b_is_new = true;
            }

            otherModel.v_merchant_no = m_merchant_no;
            otherModel.v_code = m_code;
            otherModel.v_key = m_key;
            otherModel.i_operator_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            // t_create_time is reset to the current time on every save, including updates to an
            // existing record.
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            otherModel.i_type = 16;
            otherModel.v_mac = m_strLocalMacAddress;
            if (b_is_new)
            {
                ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            else
            {
                ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }
            // No activation field check follows the save, so any call that passes validation
            // returns true.
            return true;
        }
    }
}

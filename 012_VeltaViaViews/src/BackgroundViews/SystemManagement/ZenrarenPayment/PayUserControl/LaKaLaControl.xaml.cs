/*
 * Edits and saves the pay-other record stored under type code 15, which holds a store ID and a
 * secret key. loadPaymentInfo keeps the looked-up model in the otherModel field and fills both
 * boxes from it, or fills only the store ID box from the caller's paycode when nothing is stored.
 * judgePaymentInfo validates both boxes and copies them into m_memchart_no and m_code.
 * savePaymentInfo validates, then writes the record through ZENRARENPaymentManager.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// Interaction logic for LaKaLaControl.xaml
    /// </summary>
    public partial class LaKaLaControl : System.Windows.Controls.UserControl
    {
        #region 字段以及属性

        //门店ID
        public string m_memchart_no;
        //密钥
        public string m_code;
        //其他支付数据
        public zenraren_pay_other otherModel;
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public LaKaLaControl()
        {
            this.InitializeComponent();
            m_memchart_no = "";
            m_code = "";
            otherModel = null;
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="i_enabled_payment_platform_paycode"></param>
        public void loadPaymentInfo(string i_enabled_payment_platform_paycode)
        {
            // When a record exists both boxes are filled; otherwise the key box keeps whatever
            // text it already has.
            otherModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(15);

            if (otherModel != null)
            {
                this.zenrarenTextBoxExMerchantNo.Text = otherModel.v_merchant_no;
                this.zenrarenTextBoxExCode.Text = otherModel.v_code;
            }
            else
            {
                this.zenrarenTextBoxExMerchantNo.Text = i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 判断支付页面信息的正确性
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Checks stop at the first empty field, so only one message is shown. Both fields are
            // assigned only after both checks pass.
            if (string.IsNullOrEmpty(this.zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.Show("门店ID不能为空", "提示");
                return false;
            }
            if (string.IsNullOrEmpty(this.zenrarenTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.Show("密钥不能为空", "提示");
                return false;
            }

            m_code = this.zenrarenTextBoxExCode.Text.Trim();
            m_memchart_no = this.zenrarenTextBoxExMerchantNo.Text.Trim();
            return true;
        }
        /// <summary>
        /// 主扫被扫是否启用
        /// </summary>
        public void LoadEnabled()
        {
            this.zenrarenTextBoxExMerchantNo.IsEnabled = false;
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <param name="m_strLocalMacAddress"></param>
        /// <returns></returns>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            bool result = judgePaymentInfo();
            if (!result)
            {
                return false;
            }
            // This is a fresh lookup into a local variable; the otherModel field set by
            // loadPaymentInfo is neither read nor changed here.
            zenraren_pay_other otherModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(15);
            if (otherModel == null)
            {
                otherModel = new zenraren_pay_other();
            }
            otherModel.v_merchant_no = m_memchart_no;
            otherModel.v_code = m_code;
            otherModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Create time and operator are overwritten on each save, updates included.
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            otherModel.i_type = 15;
            otherModel.v_mac = m_strLocalMacAddress;

            // Add versus update is chosen by pk rather than by the null check above: a row with a
            // positive pk is updated, and anything else is added.
            if (otherModel.pk > 0)
            {
                ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }
            else
            {
                ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            // Returns true once the write call returns; the outcome of the add or update is not
            // inspected.
            return true;
        }

        #endregion
    }
}

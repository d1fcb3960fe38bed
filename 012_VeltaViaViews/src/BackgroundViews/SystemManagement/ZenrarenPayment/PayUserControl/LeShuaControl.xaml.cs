/*
 * Edits and saves the pay-other record stored under type code 22, which holds only a store ID.
 * loadPaymentInfo shows the first stored row's store ID, or falls back to the caller's paycode.
 * judgePaymentInfo copies the trimmed box text into m_merchant_no. savePaymentInfo validates
 * first, then adds a new record or updates the existing one through ZENRARENPaymentManager and
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// Interaction logic for LeShuaControl.xaml
    /// </summary>
    public partial class LeShuaControl : System.Windows.Controls.UserControl
    {
        #region 字段以及属性

        //门店ID
        public string m_merchant_no;
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public LeShuaControl()
        {
            this.InitializeComponent();
            m_merchant_no = "";
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="m_str_i_enabled_payment_platform_paycode"></param>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Loading reads the list of type 22 rows and shows only the first, while
            // savePaymentInfo looks up a single model with getTypeOtherModel.
            List<zenraren_pay_other> otherModels = ZENRARENPaymentManager.Instance.getOtherModel(22);

            if (otherModels != null && otherModels.Count > 0)
            {
                zenraren_pay_other otherModel = otherModels.FirstOrDefault();
                this.zenrarenTextBoxExMerchantNo.Text = otherModel.v_merchant_no;
            }
            else
            {
                this.zenrarenTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }


        }

        /// <summary>
        /// 判断支付页面信息的正确性
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {
            // Whitespace-only input counts as empty, and m_merchant_no changes only when the check
            // passes.
            if (string.IsNullOrEmpty(this.zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.Show("门店ID不能为空", "提示");
                return false;
            }
            m_merchant_no = this.zenrarenTextBoxExMerchantNo.Text.Trim();
            return true;
        }
        /// <summary>
        /// 主扫被扫是否启用
        /// </summary>
        public void LoadEnabled()
        {
            // Locks the store ID box so the loaded value cannot be edited; nothing in this class
            // re-enables it.
            this.zenrarenTextBoxExMerchantNo.IsEnabled = false;
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <param name="m_strLocalMacAddress"></param>
        /// <returns></returns>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            // Must run before the model is filled, since it is the step that copies the box into
            // m_merchant_no.
            bool result = judgePaymentInfo();
            if (!result)
            {
                return result;
            }
            // A null result means no record yet, so a new model is created and isAdd sends it to
            // AddPayOther.
            zenraren_pay_other otherModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(22);
            bool isAdd = false;
            if (otherModel == null)
            {
                otherModel = new zenraren_pay_other();
                isAdd = true;
            }
            otherModel.v_merchant_no = m_merchant_no;
            otherModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Create time is reset to now on every save, updates included, so it holds the latest
            // save time.
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            otherModel.i_type = 22;
            otherModel.v_mac = m_strLocalMacAddress;

            if (isAdd)
            {
                ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            else
            {
                ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }
            return true;
        }

        #endregion
    }
}

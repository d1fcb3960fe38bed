/*
 * Edits and saves the pay-other record stored under type code 17, which holds only a store ID.
 * loadPaymentInfo fills the store ID box from the stored record, or from the caller's paycode when
 * nothing is stored. judgePaymentInfo validates the box and copies its trimmed text into
 * m_merchant_no, and savePaymentInfo runs that check before adding or updating the record through
 * ZENRARENPaymentManager. A save also fails when the written record lacks a udid or either key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Interaction logic for KaiDianBaoControl.xaml
    /// </summary>
    public partial class KaiDianBaoControl : System.Windows.Controls.UserControl
    {
        #region 字段以及属性

        //门店ID
        public string m_merchant_no;
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public KaiDianBaoControl()
        {
            this.InitializeComponent();
            // Stays empty until judgePaymentInfo succeeds.
            m_merchant_no = "";           
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="m_str_i_enabled_payment_platform_paycode"></param>
        public void loadPaymentInfo(string m_str_i_enabled_payment_platform_paycode)
        {
            // Reads every type 17 row but shows only the first, so with two rows the second is
            // ignored.
            List<zenraren_pay_other> listotherModel = ZENRARENPaymentManager.Instance.getOtherModel(17);

            if (listotherModel != null && listotherModel.Count > 0)
            {
                zenraren_pay_other otherModel = listotherModel.FirstOrDefault();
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
            // Whitespace-only input counts as empty, and m_merchant_no keeps its previous value
            // because it is assigned only after the check passes.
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
            this.zenrarenTextBoxExMerchantNo.IsEnabled = false;
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <param name="m_strLocalMacAddress"></param>
        /// <returns></returns>
        public bool savePaymentInfo(string m_strLocalMacAddress)
        {
            // Validation must run first because it is the step that refreshes m_merchant_no from
            // the text box, and the rest of this method reads only that field.
            bool result = judgePaymentInfo();
            if (!result)
            {
                return result;
            }
            // A null result means nothing is stored yet, so a new model is built and isAdd routes
            // it to AddPayOther instead of UpdatePayOther.
            zenraren_pay_other otherModel = ZENRARENPaymentManager.Instance.getTypeOtherModel(17);
            bool isAdd = false;
            if (otherModel == null)
            {
                otherModel = new zenraren_pay_other();
                isAdd = true;
            }
            otherModel.v_merchant_no = m_merchant_no;
            otherModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Create time and operator are overwritten on every save, so after an update they
            // record the latest save.
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            otherModel.i_type = 17;
            otherModel.v_mac = m_strLocalMacAddress;

            if (isAdd)
            {
                ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            else
            {
                ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }

            // Checked after the write, on the same object handed to the manager: an empty udid or
            // key makes the method report activation failure and return false, though the row has
            // already been added or updated.
            if (string.IsNullOrEmpty(otherModel.v_udid) || string.IsNullOrEmpty(otherModel.v_private_key) || string.IsNullOrEmpty(otherModel.v_public_key))
            {
                MessageBoxHelper.Show("激活失败，请检查门店ID是否正确或未长时间操作", "提示");
                return false;
            }
            return true;
        }

        #endregion
    }
}

/*
 * Edits and saves the single merchant number for one payment platform. loadPaymentInfo shows the
 * merchant number from the first stored record of that platform type, or the caller's pay code if
 * none exists. judgePaymentInfo requires that number to be non-blank and copies it to
 * m_merchant_no. savePaymentInfo validates, inserts or updates the record, and then checks that
 * the record carries both a private and a public key. LoadEnabled disables the box so the number
 * can't be edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// ShengFuTongControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShengFuTongControl : UserControl
    {
        /// <summary>
        /// Trimmed merchant number, set only when judgePaymentInfo succeeds.
        /// </summary>
        public string m_merchant_no;

        public ShengFuTongControl()
        {
            InitializeComponent();
            this.m_merchant_no = "";
        }

        /// <summary>
        /// 加载支付信息
        /// </summary>
        public void loadPaymentInfo(String m_str_i_enabled_payment_platform_paycode)
        {
            List<GarviTro.zenraren_pay_other> otherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong);


            if (otherModel != null && otherModel.Count > 0)
            {

                // The list was checked as non-empty, so p is its first record.
                GarviTro.zenraren_pay_other p = otherModel.FirstOrDefault();
                // 中教商户号
                zenrarenTextBoxExMerchantNo.Text = p.v_merchant_no;
            }
            else
            {
                zenrarenTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            }
        }

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {

            // Trim makes a whitespace-only entry count as blank.
            if (string.IsNullOrEmpty(zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0098, Constants.msgTipCaption);

                return false;
            }

            this.m_merchant_no = zenrarenTextBoxExMerchantNo.Text.Trim();

            return true;

        }

        /// <summary>
        /// 加载失效信息
        /// </summary>
        public void LoadEnabled()
        {
            zenrarenTextBoxExMerchantNo.IsEnabled = false;
        }


        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <param name="m_strLocalMacAddress"></param>
        /// <returns></returns>
        public bool savePaymentInfo(String m_strLocalMacAddress)
        {
            bool result = judgePaymentInfo();
            if (!result)
            {
                return result;
            }

            // Returns one record for the type; null leads to an insert, otherwise the existing
            // record is updated and keeps the fields this method does not touch, such as the two
            // keys.
            GarviTro.zenraren_pay_other otherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong);
            bool isAdd = false;
            if (otherModel == null)
            {
                otherModel = new GarviTro.zenraren_pay_other();
                isAdd = true;
            }

            otherModel.v_merchant_no = m_merchant_no;


            // Operator, time and MAC are rewritten on every save, so they always reflect the
            // latest save.
            otherModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            otherModel.i_type = (int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_ShengFuTong;
            otherModel.v_mac = m_strLocalMacAddress;

            if (isAdd)
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }


            // 还要判断文件的秘钥是否存在
            if (string.IsNullOrEmpty(otherModel.v_private_key) || string.IsNullOrEmpty(otherModel.v_public_key))
            {

                // The key check runs after the add or update, so a false result here still means
                // the merchant number has been stored; for a record created above, the keys are
                // whatever zenraren_pay_other starts with, since this method never sets them.
                MessageBoxHelper.ShowWarningMessage(Constants.ui_Tip_01_0257, Constants.msgTipCaption);

                return false;
            }

            // True means the record is saved and both key fields are non-empty.
            return true;
        }



    }
}

/*
 * Edits and saves the settings for one bank payment platform. loadPaymentInfo fills four text
 * boxes from the first stored record of that platform type; when no record exists, it seeds only
 * the merchant-number box with a code passed in by the caller. judgePaymentInfo checks that all
 * four boxes are filled and copies their trimmed text into public fields. savePaymentInfo runs
 * that check first, then writes the fields, the current user and the MAC address into a new or
 * existing record through ZENRARENPaymentManager. LoadEnabled disables the merchant-number box so
 * it can't be edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.BLL.SystemManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;


namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// QinHuangDaoBankControl.xaml 的交互逻辑
    /// </summary>
    public partial class QinHuangDaoBankControl : UserControl
    {

        #region 变量

        /// <summary>
        /// 支付码
        /// </summary>
        public string m_code;

        /// <summary>
        /// Merchant number as typed; it is set together with the other three fields only when
        /// judgePaymentInfo returns true.
        /// </summary>
        public string m_merchant_no;

        /// <summary>
        /// 渠道编码
        /// </summary>
        public string m_channel_id;

        /// <summary>
        /// Text of the Wlkj key box, stored as v_key on save.
        /// </summary>
        public string m_key;


        #endregion


        public QinHuangDaoBankControl()
        {
            InitializeComponent();
            this.m_code = "";
            this.m_merchant_no = "";
            this.m_channel_id = "";
            this.m_key = "";
        }


        /// <summary>
        /// 加载支付信息
        /// </summary>
        public void loadPaymentInfo(String m_str_i_enabled_payment_platform_paycode)
        {
            // This lookup takes only the platform type and returns a list, unlike the MAC-keyed
            // one; only its first entry is shown.
            List<GarviTro.zenraren_pay_other> otherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank);


            if (otherModel != null && otherModel.Count > 0)
            {

                // Count > 0 was checked above, so FirstOrDefault yields the first record rather
                // than null here.
                GarviTro.zenraren_pay_other p =  otherModel.FirstOrDefault();


                // 商户ID
                zenrarenTextBoxExMchid.Text = p.v_code;

                // 中教商户号
                zenrarenTextBoxExMerchantNo.Text = p.v_merchant_no;

                // 渠道编码
                zenrarenTextBoxExChannelId.Text = p.v_app_id;

                //KEY
                zenrarenTextBoxExWlkjKey.Text = p.v_key;


            }
            else
            {
                // With no stored record the caller's pay code becomes the merchant number, so a
                // later save passes the first check whenever that code is non-blank.
                zenrarenTextBoxExMerchantNo.Text = m_str_i_enabled_payment_platform_paycode;
            } 
        }


        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {

            // Checks go in the order merchant number, merchant ID, channel code, key, and stop at
            // the first blank one with its own message; whitespace-only text counts as blank.
            if (string.IsNullOrEmpty(zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0098, Constants.msgTipCaption);

                return false;
            }

            if (string.IsNullOrEmpty(zenrarenTextBoxExMchid.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0255, Constants.msgTipCaption);

                return false;

            }

            if (string.IsNullOrEmpty(zenrarenTextBoxExChannelId.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0277, Constants.msgTipCaption);

                return false;

            }

            if (string.IsNullOrEmpty(zenrarenTextBoxExWlkjKey.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0278, Constants.msgTipCaption);

                return false;

            }

            // All four fields are assigned only after every check passes, so a failed call leaves
            // them unchanged.
            this.m_merchant_no = zenrarenTextBoxExMerchantNo.Text.Trim();

            // 商户ID
            this.m_code = zenrarenTextBoxExMchid.Text.Trim();

            // 渠道编码
            this.m_channel_id = zenrarenTextBoxExChannelId.Text.Trim();

            this.m_key = zenrarenTextBoxExWlkjKey.Text.Trim();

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
            // Validation comes first: on false, nothing is read from or written to storage, and
            // the user has already seen the error message.
            bool result = judgePaymentInfo();
            if (!result)
            {
                return result;
            }

            // Looks up the single record for this platform type; null means none exists yet, so a
            // fresh one is built and later inserted instead of updated.
            GarviTro.zenraren_pay_other otherModel =  GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank);
            bool isAdd = false;
            if (otherModel == null)
            {
                otherModel = new GarviTro.zenraren_pay_other();
                isAdd = true;
            }

            // v_app_id carries the channel code, matching how loadPaymentInfo reads it back into
            // the channel box.
            otherModel.v_merchant_no = m_merchant_no;
            otherModel.v_code = m_code;
            otherModel.v_app_id = m_channel_id;
            otherModel.v_key = m_key;


            // Operator, time and MAC are overwritten on every save, so t_create_time holds the
            // time of the latest save rather than the first.
            otherModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            otherModel.t_create_time = DateTime.Now;
            otherModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            // i_type is set on every save so that a newly created record is tagged with this
            // platform and is found by the type lookups above.
            otherModel.i_type = (int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_QinHuangDaoBank;
            otherModel.v_mac = m_strLocalMacAddress;

            if (isAdd)
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.AddPayOther(otherModel);
            }
            else
            {
                GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.UpdatePayOther(otherModel);
            }
            // Returns true as soon as the add or update call has been made.
            return true;
        }
    }
}

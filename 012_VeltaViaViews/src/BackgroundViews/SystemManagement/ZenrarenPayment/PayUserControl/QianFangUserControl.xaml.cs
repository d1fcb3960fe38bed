/*
 * Shows and checks the settings for one payment platform. loadPaymentInfo fetches the stored
 * record for that platform and the given MAC address and fills four text boxes. judgePaymentInfo
 * checks those boxes and copies their trimmed values into the public fields. The caller should
 * read m_code, m_key, m_mchid and m_udid only after judgePaymentInfo returns true, because the
 * control itself writes nothing back to storage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// QianFangUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class QianFangUserControl : UserControl
    {
        #region MyRegion

        /// <summary>
        /// Public fields that are filled only by a successful judgePaymentInfo; until then they
        /// hold the empty strings set in the constructor.
        /// </summary>
        public string m_code;
        public string m_key;
        public string m_mchid;

        public string m_udid;

        #endregion

        #region QianFangUserControl

        /// <summary>
        /// QianFangUserControl
        /// </summary>
        public QianFangUserControl()
        {
            InitializeComponent();
            this.m_code = "";
            this.m_key = "";
            this.m_mchid = "";
            this.m_udid = "";
        }

        #endregion

        #region loadPaymentInfo

        /// <summary>
        /// 加载支付信息
        /// </summary>
        /// <param name="strLocalMacAddress"></param>
        public void loadPaymentInfo(string strLocalMacAddress)
        {
            // The lookup is keyed by both the platform enum value and the MAC address, so each
            // machine reads its own record; on null the boxes keep whatever they already show.
            GarviTro.zenraren_pay_other otherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_QianFang, strLocalMacAddress);
            if (otherModel != null)
            {
                // The stored v_code fills the MerchantNo box and v_merchant_no fills the Mchid
                // box; judgePaymentInfo maps them back to m_code and m_mchid in the same pairing.
                zenrarenTextBoxExMerchantNo.Text = otherModel.v_code;
                zenrarenTextBoxExKey.Text = otherModel.v_key;
                zenrarenTextBoxExMchid.Text = otherModel.v_merchant_no;
                zenrarenTextBoxExUdid.Text = otherModel.v_udid;
            }
        }

        #endregion

        #region judgePaymentInfo

        /// <summary>
        /// 保存支付信息
        /// </summary>
        /// <returns></returns>
        public bool judgePaymentInfo()
        {

            // Checks run in order and stop at the first blank box, so only one error shows at a
            // time; whitespace-only text counts as blank because of Trim, and the udid box has no
            // check, so m_udid may end up empty.
            if (string.IsNullOrEmpty(zenrarenTextBoxExMerchantNo.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0222, Constants.msgTipCaption);

                return false;
            }

            if (string.IsNullOrEmpty(zenrarenTextBoxExKey.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0223, Constants.msgTipCaption);

                return false;
            }

            if (string.IsNullOrEmpty(zenrarenTextBoxExMchid.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0224, Constants.msgTipCaption);

                return false;
            }

            // The fields are assigned only after all three checks pass, so a failed call leaves
            // the previous values in place.
            this.m_code = zenrarenTextBoxExMerchantNo.Text.Trim();
            this.m_key = zenrarenTextBoxExKey.Text.Trim();
            this.m_mchid = zenrarenTextBoxExMchid.Text.Trim();
            this.m_udid = zenrarenTextBoxExUdid.Text.Trim();

            return true;
        }
        #endregion
    }
}

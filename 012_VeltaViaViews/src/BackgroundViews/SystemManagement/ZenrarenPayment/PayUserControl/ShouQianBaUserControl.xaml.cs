/*
 * Holds the settings for one payment platform in which the code box is the only field the user
 * edits; the other parameters are produced in code. The constructor fills the key, merchant number
 * and app id from PayParameter generators. loadPaymentInfo fills the code box and the terminal
 * values from the stored record of this type, builds m_udid from the software version, the MAC
 * address and a timestamp, and replaces m_appid for some software versions. judgePaymentInfo then
 * checks the code and copies it to m_code; the control saves nothing itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment.PayUserControl
{
    /// <summary>
    /// ShouQianBaUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShouQianBaUserControl : UserControl
    {

        #region 第三方参数

        public string m_code;

        public string m_key;

        public string m_merchant_no;

        public string m_appid;

        public string m_udid;

        public string m_terminal_no;

        public string m_terminal_key;

        /// <summary>
        /// Record from the last loadPaymentInfo call; it is null before that call or when no record
        /// of this type exists.
        /// </summary>
        public GarviTro.zenraren_pay_other otherModel;

        #endregion

        #region 收钱吧
        public ShouQianBaUserControl()
        {
            InitializeComponent();
            this.m_code = "";
            // These three defaults come from PayParameter; m_appid may be replaced in
            // loadPaymentInfo, while the other two are never changed in this control.
            this.m_key = PayParameter.GenerateMergeInterKey();
            this.m_merchant_no = PayParameter.GenerateMergeInterNumber();
            this.m_appid = PayParameter.GenerateShouQianBANumber();
            this.m_udid = "";
            this.m_terminal_no = "";
            this.m_terminal_key = "";
            this.otherModel = null;
        }
        #endregion

        #region loadPaymentInfo

        /// <summary>
        /// 加载支付信息
        /// </summary>
        public void loadPaymentInfo(String i_enabled_payment_platform_paycode)
        {

            otherModel = GarviTro.BLL.SystemManagement.ZENRARENPaymentManager.Instance.getTypeOtherModel((int)BelleRa.ZENRARENPaymentPlatformEnum.ZENRARENPay_ShouQianBa);
            if (otherModel != null)
            {
                zenrarenTextBoxExCode.Text = otherModel.v_code;
                // Terminal number and key come only from the stored record and stay empty when
                // there is none.
                this.m_terminal_no = otherModel.v_terminal_no;
                this.m_terminal_key = otherModel.v_terminal_key;
            }
            else
            {
                zenrarenTextBoxExCode.Text = i_enabled_payment_platform_paycode;
            }

            string strSoftVersion = GarviTro.VersionManager.IxdeViaVersion.getCurrentSoftVersionTypeName(PublicVariables.CurrentVersion.CurrentSoftVersion);

            // Colons are removed so the MAC address adds only its hex digits to the udid, e.g.
            // 00:11:22 becomes 001122.
            string strLocalMacAddress = QuaviNex.Common.GetSystemInfo.GetMacAddress().Replace(@":",@"");

            string strUnixTimestamp = QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(null, false).ToString();

            // Joins the version name, the stripped MAC and the timestamp with underscores, e.g. V,
            // 001122AABBCC and 1234567890 give V_001122AABBCC_1234567890; loads at different times
            // therefore yield different udids.
            this.m_udid = String.Format(@"{0}_{1}_{2}", strSoftVersion, strLocalMacAddress, strUnixTimestamp);

            // Only these four software versions get a fixed app id; any other version keeps the
            // value generated in the constructor.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.Version_USA:
                    {
                        m_appid = @"tzxsvusa";
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.Version_HK:
                    {
                        m_appid = @"tzxsvhk";
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.Version_TW:
                    {
                        m_appid = @"tzxsvtw";
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.Version_CA:
                    {
                        m_appid = @"tzxsvca";
                        break;
                    }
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

            // Whitespace-only text counts as blank; on failure m_code keeps its earlier value.
            if (string.IsNullOrEmpty(zenrarenTextBoxExCode.Text.Trim()))
            {
                MessageBoxHelper.ShowErrorMessage(Constants.ui_Tip_01_0097, Constants.msgTipCaption);

                return false;
            }

            this.m_code = zenrarenTextBoxExCode.Text.Trim();

            return true;

        }

        /// <summary>
        /// 加载失效信息
        /// </summary>
        public void LoadEnabled()
        {
            zenrarenTextBoxExCode.IsEnabled = false;
        }

        #endregion

    }
}

/*
 * Asks for an authorization password, decodes the trimmed input with CEncoder.Decode and maps the
 * decoded text to a payment platform. On a match it sets isPass and m_PaymentType and then closes
 * the window. Otherwise it shows a message and stays open for another try. Both public fields are
 * set before Close, so they hold the outcome once the window has closed.
 */
using FenteTia.Template;
using QuaviNex.Common;
using BelleRa;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ZenrarenPayment
{
    /// <summary>
    /// AuthPasswordForm.xaml 的交互逻辑
    /// </summary>
    public partial class AuthPasswordForm : WindowBase
    {
        /// <summary>
        /// Stays false unless a decoded password matches; only saveBtn_Click sets it to true.
        /// </summary>
        public bool isPass = false;
        /// <summary>
        /// Starts as OneCard, which is also what decoded "1" selects, so this value means a chosen
        /// platform only when isPass is true.
        /// </summary>
        public ZENRARENPaymentPlatformEnum m_PaymentType = ZENRARENPaymentPlatformEnum.OneCard;
        public AuthPasswordForm()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Puts the cursor in the password box when the window loads, so the user can type at
            // once.
            ZenrarenTextBoxExPassword.Focus();
        }

        private void saveBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Trimming drops surrounding whitespace, so an input of only spaces becomes empty and
            // is rejected below.
            string getPwd = ZenrarenTextBoxExPassword.Text.Trim();
            if (string.IsNullOrEmpty(getPwd))
            {
                MessageBoxHelper.information("请输入授权密码");
                return;
            }

            bool isCanPass = false;

            // The switch compares the decoded text, never the typed text, so a typed "5" matches
            // only if it decodes to "5".
            string inputPwd = CEncoder.Decode(getPwd);

            // The decoded text must equal one of "1" through "18" exactly; each selects one
            // platform. For example, a decoded "7" gives Jifenbao, while "07" or "7 " falls to
            // default because the decoded text is not trimmed.
            switch (inputPwd)
            {
                case "1":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.OneCard;
                    break;
                case "2":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.ActivateGift;
                    break;
                case "3":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.FreeGift;
                    break;
                case "4":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.One;
                    break;
                case "5":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.YoushengGift;
                    break;
                case "6":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.LiuxingRefund;
                    break;
                case "7":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Jifenbao;
                    break;
                case "8":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Yuyin;
                    break;
                case "9":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Chuangwei;
                    break;
                case "10":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Ningying;
                    break;
                case "11":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.ZENRARENPay_FuYou;
                    break;
                case "12":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Iyou;
                    break;
                case "13":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.XinghuiGift;
                    break;
                case "14":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Jilie;
                    break;
                case "15":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Zhuanwang;
                    break;
                case "16":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Xinka;
                    break;
                case "17":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Youka;
                    break;
                case "18":
                    isCanPass = true;
                    m_PaymentType = ZENRARENPaymentPlatformEnum.Cukia;
                    break;
                // Any unmatched text leaves m_PaymentType at its current value and isPass false.
                default:
                    isCanPass = false;
                    break;
            }

            if (isCanPass)
            {
                isPass = true;
                Close();
            }
            else
            {
                // The window stays open, so the user can retry; a failed attempt changes neither
                // public field.
                MessageBoxHelper.information("授权密码不正确");
            }
        }
    }
}

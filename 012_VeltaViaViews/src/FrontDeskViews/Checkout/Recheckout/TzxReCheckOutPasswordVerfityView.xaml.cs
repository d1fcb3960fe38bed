/*
 * Asks for a code and compares what was typed with the code given to the constructor. On a match
 * it sets VerfityPassed and closes; otherwise it shows a message and reselects the input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout
{
   /// <summary>
    /// TzxReCheckOutPasswordVerfityView.xaml 的交互逻辑
   /// </summary>
    public partial class TzxReCheckOutPasswordVerfityView : WindowBase
    {
        //是否验证通过验证
        public bool VerfityPassed = false;
        //验证码
        private string m_Code = "";

        public TzxReCheckOutPasswordVerfityView(string code)
        {
            VerfityPassed = false;
            m_Code = "";
            InitializeComponent();
            // The expected code is kept only after InitializeComponent has run.
            m_Code = code;
        }

        /// <summary>
        /// Cancelling leaves VerfityPassed false.
        /// </summary>
        private void CancleBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ConfirmBtn_Click(object sender, RoutedEventArgs e)
        {
            string enruestCode = m_Code;
            // Surrounding spaces are trimmed from the input, and the comparison is exact and
            // case-sensitive.
            if (tdxtPwd.Text.Trim() == enruestCode)
            {
                this.VerfityPassed = true;
                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowInfo("验证码不正确，请重试", "提示");
                tdxtPwd.SelectAll();
                tdxtPwd.Focus();
            }
        }
    }
}

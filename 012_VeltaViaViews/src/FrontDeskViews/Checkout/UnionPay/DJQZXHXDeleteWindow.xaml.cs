/*
 * Confirmation dialog that asks the user to retype a random code. When the input matches, it sets
 * IsSaveFlag to true and closes, so the caller reads IsSaveFlag after the dialog closes to learn
 * whether the action was confirmed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// DJQZXHXDeleteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DJQZXHXDeleteWindow : WindowBase
    {
        public string strRandom = "";
        public bool IsSaveFlag = false;
        public DJQZXHXDeleteWindow()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Random random = new Random();
            // Random.Next excludes its upper bound, so the code is between 1000 and 9998.
            strRandom = random.Next(1000, 9999).ToString();
            LabelMsg.Text = string.Format("识别码: [ {0} ]", strRandom);
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Exact string comparison with no trimming, so any stray space causes a failure and
            // the dialog stays open.
            if (strRandom != tzxTextBoxAmount.Text)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("验证失败!", "错误");
                return;
            }
            IsSaveFlag = true;
            this.Close();
        }

        private void tzxTextBoxAmount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Pressing Enter submits the same way as the button.
                tzxButtonSave_Click(null, null);
            }
        }
    }
}

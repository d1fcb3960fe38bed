/*
 * Message window that shows a text and one of two images chosen by a flag. It can close itself
 * after 1.5 seconds when system parameter "202" has the value "是". The parameterless constructor
 * only sets DataContext and shows no message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro.BLL.SystemManagement;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// DJQZXHXMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class DJQZXHXMessageBox : WindowBase
    {
        public DJQZXHXMessageBox()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        public DJQZXHXMessageBox(bool isFlag, string msg)
        {
            InitializeComponent();
            // Any exception during setup, including from the parameter lookup, is swallowed. The
            // window still opens with whatever was set before the failure, and the auto-close
            // timer may not start.
            try
            {
                this.LabelMsg.Text = msg;
                // When isFlag is true, ImageCg is shown and ImageSb is hidden; when it is false,
                // the reverse.
                if (isFlag)
                {
                    this.ImageSb.Visibility = System.Windows.Visibility.Hidden;
                    this.ImageCg.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.ImageSb.Visibility = System.Windows.Visibility.Visible;
                    this.ImageCg.Visibility = System.Windows.Visibility.Hidden;
                }

                var qyGbcz = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel("202");

                // Auto-close is enabled only when the parameter exists and its value is exactly
                // "是".
                var qyfz = qyGbcz != null && qyGbcz.v_value == "是";

                if (qyfz)
                {
                    StartMyTimer();
                }
            }
            catch
            {

            }
        }
        private void StartMyTimer()
        {
            // DispatcherTimer raises Tick on the window's dispatcher thread, so Close can be
            // called directly from the handler.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(1500);
            timer.Tick += Timer_Tick;
            timer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window; the user can do this before the timer fires.
            this.Close();
        }
    }
}

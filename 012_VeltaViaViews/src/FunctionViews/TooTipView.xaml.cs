/*
 * Shows a short message in its own window, which closes itself two seconds after it is created
 * with text. The content constructor starts a DispatcherTimer whose tick handler stops the timer,
 * clears it and closes the window. The parameterless constructor starts no timer, so that window
 * stays open until it is closed elsewhere.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// TooTipView.xaml 的交互逻辑
    /// </summary>
    public partial class TooTipView : Window
    {
        /// <summary>
        /// 计时器 
        /// </summary>
        private DispatcherTimer CountDownTimer = null;
        /// <summary>
        /// 消息提示框
        /// </summary>
        public TooTipView()
        {
            CountDownTimer = null;
            InitializeComponent();
        }

        public TooTipView(string content)
            : this()
        {
            this.tbMessgae.Text = content;
            CountDownTimer = new DispatcherTimer();
            CountDownTimer.Tick += new EventHandler(hidePromptMessages);
            // Two seconds: TimeSpan(0, 0, 0, 2, 0) is 0 days, 0 hours, 0 minutes, 2 seconds and 0
            // ms. Counting starts here in the constructor, before the window is shown.
            CountDownTimer.Interval = new TimeSpan(0, 0, 0, 2, 0);//参数：days, hours, minutes, seconds, milliseconds
            CountDownTimer.Start();
        }

        /// <summary>
        /// 隐藏信息提示框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void hidePromptMessages(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Setting the field to null after Stop makes the close run at most once, even if
                // another tick was queued before this posted action ran.
                if (CountDownTimer != null)
                {
                    CountDownTimer.Stop();
                    CountDownTimer = null;
                    Close();
                }
            }));
        }
    }
}

/*
 * Provides a borderless-style modal message box with a title, message text and Yes/No buttons,
 * whose choice is read from YesBtnSelected after ShowDialog returns. Type 0 hides No and centres
 * Yes, giving a single-button notice. Enter counts as Yes, Escape as No, and holding the left
 * button drags the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaVan.Views
{
    /// <summary>
    /// MessageAlert.xaml 的交互逻辑
    /// </summary>
    public partial class MessageAlert : Window
    {
        /// <summary>
        /// Starts false, so closing the window without a button or key reports No.
        /// </summary>
        public bool YesBtnSelected;
        public System.Windows.Threading.DispatcherTimer timerRefresh;
        public MessageAlert()
        {
            InitializeComponent();
        }
        public MessageAlert(int type,string title, string msg)
        {
            this.InitializeComponent();
            // Only type 0 collapses No; any other type keeps both buttons.
            if (type == 0)
            {
                btnNo.Visibility = Visibility.Collapsed;
                btnYes.Margin = new Thickness(0, 0, 0, 0);
                btnYes.HorizontalAlignment = HorizontalAlignment.Center;
            }
            // Text and button handlers are set in Loaded, so they only take effect once the window
            // is shown.
            this.Loaded += (object sl, RoutedEventArgs el) =>
            {
                txtMsg.Text =msg;
                txtTitle.Text = title;
                btnYes.Click += (object sender, RoutedEventArgs e) =>
                {
                    //确定
                    this.YesBtnSelected = true; 
                    this.Close();
                };
                btnNo.Click += (object sender, RoutedEventArgs e) =>
                {
                    //取消
                    this.YesBtnSelected = false; 
                    this.Close();
                };
            };
        }
        /// <summary>
        /// Ticks every second on the UI dispatcher; the handler currently does nothing.
        /// </summary>
        public void InitTimeTicks()
        {
            this.timerRefresh = new System.Windows.Threading.DispatcherTimer();
            this.timerRefresh.Interval = TimeSpan.FromMilliseconds(1000);
            this.timerRefresh.Tick += TimerRefresh_Tick;
            this.timerRefresh.Start();

        }

        private void TimerRefresh_Tick(object sender, EventArgs e)
        {
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, otherwise it throws.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.YesBtnSelected = false;
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.YesBtnSelected = true;
                this.Close();
            }
            else if (e.Key == Key.Escape)
            {
                this.YesBtnSelected = false;
                this.Close();
            }
        }
    }
}

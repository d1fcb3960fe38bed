/*
 * Provides an on-screen numeric keypad whose digit, quick-amount, backspace and decimal buttons
 * are turned into virtual-key codes and posted as WM_KEYDOWN messages to the window holding
 * keyboard focus. The checkout and discount buttons are passed on to the hosting view as public
 * events. Each keystroke attaches this thread's input to the foreground window's thread, reads the
 * focus, posts, then detaches.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.Common;
using Keys = System.Windows.Forms.Keys;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// KeyboardUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class KeyboardUCtrl : UserControl
    {
        /// <summary>
        /// 是否显示折扣按钮
        /// </summary>
        public static readonly DependencyProperty IsShowDiscountsProperty =
            DependencyProperty.Register("IsShowDiscountsBtn", typeof(bool), typeof(KeyboardUCtrl), new PropertyMetadata(true));
        /// <summary>
        /// Wrapper for the registered name IsShowDiscountsBtn, which defaults to true; XAML sets
        /// this name, not the field name.
        /// </summary>
        public bool IsShowDiscountsBtn
        {
            get { return (bool)GetValue(IsShowDiscountsProperty); }
            set { SetValue(IsShowDiscountsProperty, value); }
        }
        public KeyboardUCtrl()
        {
            InitializeComponent();
            this.Loaded += KeyboardUCtrl_Loaded;
        }

        void KeyboardUCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Read only once when the control loads, so changing the property afterwards neither
            // hides nor restores the discount button.
            if (!IsShowDiscountsBtn)
            {
                BtnDiscounts.Visibility = Visibility.Collapsed;
                btnCheckout.Height = 194;
            }
        }

        #region 按键点击事件
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;
            // The button's displayed text selects the keystrokes; any content not listed below
            // falls to the default case and sends Keys.Decimal.
            string key = btn.Content.ToString();
            switch (key)
            {
                case "🡰":
                    // 8 is Keys.Back; the literals 96 to 105 below equal Keys.NumPad0 to
                    // Keys.NumPad9.
                    SendKeys(8);
                    break;
                case "0":
                    SendKeys(96);
                    break;
                case "1":
                    SendKeys(97);
                    break;
                case "2":
                    SendKeys(98);
                    break;
                case "3":
                    SendKeys(99);
                    break;
                case "4":
                    SendKeys(100);
                    break;
                case "5":
                    SendKeys(101);
                    break;
                case "6":
                    SendKeys(102);
                    break;
                case "7":
                    SendKeys(103);
                    break;
                case "8":
                    SendKeys(104);
                    break;
                case "9":
                    SendKeys(105);
                    break;
                case "00":
                    SendKeys((byte)Keys.NumPad0);
                    SendKeys((byte)Keys.NumPad0);
                    break;
                case "10":
                    SendKeys((byte)Keys.NumPad1);
                    SendKeys((byte)Keys.NumPad0);
                    break;
                case "20":
                    SendKeys((byte)Keys.NumPad2);
                    SendKeys((byte)Keys.NumPad0);
                    break;
                case "50":
                    SendKeys((byte)Keys.NumPad5);
                    SendKeys((byte)Keys.NumPad0);
                    break;
                case "100":
                    // Quick amounts are typed digit by digit, so "100" posts NumPad1, NumPad0,
                    // NumPad0 in that order.
                    SendKeys((byte)Keys.NumPad1);
                    SendKeys((byte)Keys.NumPad0);
                    SendKeys((byte)Keys.NumPad0);
                    break;
                default:
                    SendKeys((byte)Keys.Decimal);
                    break;
            }
        }
        #endregion

        #region SendKeys to the focused control windows
        private void SendKeys(byte key)
        {
            // Attaching to the foreground thread lets GetFocus return that thread's focused window
            // instead of only this thread's.
            AttachThread(true);
            int hwnd = Win32API.GetFocus();
            // PostMessage queues the key-down without waiting, so the target handles it later;
            // lParam 0 carries no repeat count or scan code.
            Win32API.PostMessage(hwnd, Win32API.WM_KEYDOWN, key, 0);
            AttachThread(false);
        }

        private void AttachThread(bool isAttack)
        {
            // The bool becomes 1 to attach or 0 to detach.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(isAttack));
        }
        #endregion

        #region CheckOut Click Event
        public event EventHandler<RoutedEventArgs> CheckOutClick;
        private void btnCheckout_Click(object sender, RoutedEventArgs e)
        {
            // Raised only when a handler is subscribed; the sender passed on is the inner button,
            // not this control.
            if (CheckOutClick != null)
            {
                this.CheckOutClick(sender, e);
            }
        }
        #endregion

        #region Discounts click event
        public event EventHandler<RoutedEventArgs> DiscountsClick;
        private void BtnDiscounts_Click(object sender, RoutedEventArgs e)
        {
            if (DiscountsClick != null)
            {
                this.DiscountsClick(sender, e);
            }
        }
        #endregion

    }
}

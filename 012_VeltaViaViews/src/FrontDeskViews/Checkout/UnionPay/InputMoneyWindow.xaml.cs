/*
 * Provides a money-entry dialog for one payment method. The caller sets ShouldIncomeMoney and
 * PaymentModel before the window loads. On load, the dialog pre-fills the amount due, caps the
 * box, and turns the text red when the CashierInterference setting is "Y". While the user types, a
 * change amount is shown whenever the entry exceeds the amount due. Confirming through the
 * keypad's check-out button or the Enter key passes the entered value and the payment method to
 * delegatePayKindForm and then closes the window. When the payment way's i_fksx is 2 and
 * InputMoney is over the amount due, confirmation is refused.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// InputMoneyWindow.xaml 的互动逻辑
    /// </summary>
    public partial class InputMoneyWindow : WindowBase
    {
        #region 属性
        private decimal _ShouldIncomeMoney;
        private decimal _LastMoney;
        private decimal _InputMoney;
        private GarviTro.base_cashier_way _PaymentModel;
        /// <summary>
        /// Both visibilities start Collapsed. Only the CashierInterference setting turns the
        /// interference panel on.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Collapsed;
        private Visibility _CashierInterferenceShow = Visibility.Collapsed;
        #endregion

        #region 公有属性
        /// <summary>
        /// 实收
        /// </summary>
        public decimal ShouldIncomeMoney
        {
            get
            {
                return _ShouldIncomeMoney;
            }

            set
            {
                _ShouldIncomeMoney = value;
                OnPropertyChanged("ShouldIncomeMoney");
            }
        }
        /// <summary>
        /// 剩余金额
        /// </summary>
        public decimal LastMoney
        {
            get
            {
                return _LastMoney;
            }

            set
            {
                _LastMoney = value;
                OnPropertyChanged("LastMoney");
            }
        }
        /// <summary>
        /// 输入
        /// </summary>
        public decimal InputMoney
        {
            get
            {
                return _InputMoney;
            }

            set
            {
                _InputMoney = value;
                OnPropertyChanged("InputMoney");
            }
        }

        /// <summary>
        /// 结算方式
        /// </summary>
        public GarviTro.base_cashier_way PaymentModel
        {
            get
            {
                return _PaymentModel;
            }

            set
            {
                _PaymentModel = value;
                OnPropertyChanged("PaymentModel");
            }
        }

        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }

            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        public Visibility CashierInterferenceShow
        {
            get
            {
                return _CashierInterferenceShow;
            }

            set
            {
                _CashierInterferenceShow = value;
                OnPropertyChanged("CashierInterferenceShow");
            }
        }
        #endregion

        public delegate void PayKindFormDelegate(decimal moneyString, GarviTro.base_cashier_way model);
        public PayKindFormDelegate delegatePayKindForm = null;
        /// <summary>
        /// Only builds the UI. WindowBase_Loaded reads ShouldIncomeMoney and PaymentModel, so they
        /// must be set before the window is shown.
        /// </summary>
        public InputMoneyWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows two decimals, for example 123.456 appears as "123.46".
            textMoney.Text = ShouldIncomeMoney.ToString("f2");
            // The cast truncates, so a due amount of 123.99 gives a maximum of 123 + 99 = 222.
            textMoney.Max = (int)ShouldIncomeMoney + 99;
            textMoney.Focus();
            textMoney.SelectAll();

            // Only the exact string "Y" switches this on. Any other value leaves the default look.
            string StrSystemSetting = SystemParameterSetting.GetSystemParameterSettingForKey("CashierInterference");
            if (StrSystemSetting == "Y")
            {
                CashierInterferenceShow = Visibility.Visible;

                // When the style resource is not found, the panel still becomes visible but no
                // text is restyled.
                Style styletextchange = TryFindResource("RedTextBlockStyle") as Style;
                if (styletextchange != null)
                {
                    textChangeMoney.Style = styletextchange;
                    txtRemandMoney.Style = styletextchange;

                    textMoney.Background = System.Windows.Media.Brushes.Transparent;
                    // Both gradient stops are red, so the entered text is drawn in solid red.
                    System.Windows.Media.LinearGradientBrush LinBrush
                        = new System.Windows.Media.LinearGradientBrush();
                    LinBrush.StartPoint = new System.Windows.Point(0.5, 0);
                    LinBrush.EndPoint = new System.Windows.Point(0.5, 0.5);
                    LinBrush.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Red, 0));
                    LinBrush.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Red, 0.75));
                    textMoney.Foreground = LinBrush;
                }
            }
        }

        private void KeyboardUCtrl_CheckOutClick(object sender, RoutedEventArgs e)
        {
            decimal MoneyInputEmuney = this.textMoney.InputValue;

            // The check uses the InputMoney property, while the value passed on is read from
            // textMoney.InputValue.
            if (_PaymentModel.i_fksx == 2 && _InputMoney > _ShouldIncomeMoney)
            {
                //操作对话框
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("输入金额大于实际付款金额，请检查！", "金额错误");

                this.textMoney.SelectAll();
                return;
            }
            if (delegatePayKindForm != null)
            {
                delegatePayKindForm(MoneyInputEmuney, _PaymentModel);
            }
            // Close runs after the delegate, so the callback runs while this window is still open.
            Close();
            e.Handled = true;
        }

        /// <summary>
        /// Set only around the Enter-key confirmation, so a second Enter that arrives while the
        /// callback runs does not confirm twice.
        /// </summary>
        private bool _isConfirming = false;
        /// <summary>
        /// TextChanged can fire while the XAML is still loading, before the named elements are
        /// assigned, which is why every control is null-checked.
        /// </summary>
        private void textMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (textMoney == null)
                return;
            decimal smoney = this.textMoney.InputValue;
            if (smoney > _ShouldIncomeMoney)
            {
                if (lableGiceChange != null)
                    lableGiceChange.Visibility = System.Windows.Visibility.Visible;
                if (giveChangeMoney != null)
                {
                    giveChangeMoney.Visibility = System.Windows.Visibility.Visible;
                    // For example, 80.00 due and 100 entered shows a change of 20.00.
                    giveChangeMoney.Text = (smoney - _ShouldIncomeMoney).ToString("f2");
                }

            }
            else
            {
                if (lableGiceChange != null)
                    lableGiceChange.Visibility = System.Windows.Visibility.Collapsed;
                if (giveChangeMoney != null)
                    giveChangeMoney.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void MoneyBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.textMoney.SelectAll();
        }


        /// <summary>
        /// PreviewKeyDown tunnels, so Enter is handled here before the input box sees it. This path
        /// repeats the check-out button's check and callback.
        /// </summary>
        private void WindowBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && _isConfirming == false)
            {
                decimal MoneyInputEmuney = this.textMoney.InputValue;
                if (_PaymentModel.i_fksx == 2 && _InputMoney > _ShouldIncomeMoney)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("输入金额大于实际付款金额，请检查！", "金额错误");

                    this.textMoney.SelectAll();
                    return;
                }
                this._isConfirming = true;
                if (delegatePayKindForm != null)
                {
                    delegatePayKindForm(MoneyInputEmuney, _PaymentModel);
                }
                Close();
                // The flag is reset after Close, so the guard covers the callback and the closing.
                this._isConfirming = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Repeats the TextChanged logic without null checks. Key events only arrive after the
        /// window has loaded, so the named controls already exist.
        /// </summary>
        private void MoneyBox_KeyUp(object sender, KeyEventArgs e)
        {
            decimal smoney = this.textMoney.InputValue;
            if (smoney > _ShouldIncomeMoney)
            {
                lableGiceChange.Visibility = System.Windows.Visibility.Visible;
                giveChangeMoney.Visibility = System.Windows.Visibility.Visible;
                giveChangeMoney.Text = (smoney - _ShouldIncomeMoney).ToString("f2");
            }
            else
            {
                lableGiceChange.Visibility = System.Windows.Visibility.Collapsed;
                giveChangeMoney.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}

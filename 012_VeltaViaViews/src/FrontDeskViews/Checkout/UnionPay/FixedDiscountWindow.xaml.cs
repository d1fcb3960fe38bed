/*
 * A dialog where the cashier enters a fixed discount amount and confirms it with the confirm
 * button or Enter. The amount is checked against the amount due, and then against the current
 * operator's limit unless the user is "administrator". A valid amount is passed to the caller
 * through delegateDiscountsMethod, and the window closes. The three properties raise change
 * notifications, and a system parameter read on load decides whether an extra element is shown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.KeyBoard;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using QuaviNex;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// FixedDiscountWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FixedDiscountWindow : WindowBase
    {
        #region 属性
        private decimal _ShouldIncomeMoney;
        /// <summary>
        /// Upper bound for InputMoney, checked in ConfirmMethod.
        /// </summary>
        public decimal ShouldIncomeMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ShouldIncomeMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ShouldIncomeMoney = value;
                this.OnPropertyChanged(nameof(ShouldIncomeMoney));
            }
        }

        private decimal _InputMoney;
        public decimal InputMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _InputMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _InputMoney = value;
                this.OnPropertyChanged(nameof(InputMoney));
            }
        }

        /// <summary>
        /// Starts collapsed and is set to Visible in Window_Loaded only when the parameter is "1".
        /// </summary>
        private Visibility _CashierInterferenceShow = Visibility.Collapsed;
        public Visibility CashierInterferenceShow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CashierInterferenceShow; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _CashierInterferenceShow = value;
                this.OnPropertyChanged(nameof(CashierInterferenceShow));
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedDiscountWindow()
        {
            InitializeComponent();
        }

        #region 委托
        /// <summary>
        /// The caller sets this before showing the window; it gets InputMoney only when every check
        /// passes. If it is null, the window just closes.
        /// </summary>
        public Action<decimal> delegateDiscountsMethod = null;
        #endregion

        #region 事件
        //确定按钮事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InputNumberCtrl_ConfirmClick(object sender, RoutedEventArgs e)
        {
            ConfirmMethod();
        }

        //清空按钮事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InputNumberCtrl_ClearClick(object sender, RoutedEventArgs e)
        {
            textMoney.Text = "";
            textMoney.Focus();
        }

        //显示界面时事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //聚焦折扣文本框，并且选中文本
            textMoney.Focus();
            textMoney.SelectAll();

            // Any value other than "1" leaves the element collapsed and the default style in
            // place.
            string FixedMode = SystemParameterSetting.GetSystemParameterSettingForKey("CashierInterference");
            if (FixedMode == "1")
            {
                this.CashierInterferenceShow = Visibility.Visible;
                var style = TryFindResource("ZenrarenDecmalReadonlyTextBoxStyleYellow") as Style;
                // If the style resource is missing, txtMoney keeps its current style.
                if (style != null)
                {
                    this.txtMoney.Style = style;
                }
            }
        }

        //回车键触发确定按钮事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textMoney_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A zero InputMoney is replaced by textMoney.InputValue, so Enter confirms the
                // typed amount even when InputMoney has not been set yet.
                if (this.InputMoney == 0)
                {
                    this.InputMoney = textMoney.InputValue;
                }

                this.ConfirmMethod();
            }
        }

        //确认方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfirmMethod()
        {
            //判断输入的折扣额是否超出范围
            if (InputMoney > ShouldIncomeMoney)
            {
                // Example: with 100 due, an input of 120 stops here. The text stays and the window
                // stays open.
                MessageBoxHelper.ShowWarn("折扣额不能大于应收金额！");
            }
            else if (PublicVariables.CurrentUser.v_no != "administrator" && PublicVariables.CurrentOperator.f_free_money.Value < this.InputMoney)
            {
                // Example: a non-administrator with a limit of 20 who enters 30 is warned, the
                // input is cleared and refocused, and the window stays open.
                MessageBoxHelper.ShowWarn("抹零额不能超过授权额度" + PublicVariables.CurrentOperator.f_free_money.ToString() + "！");
                textMoney.Text = "";
                textMoney.Focus();
            }
            else
            {
                #region 委托
                if (this.delegateDiscountsMethod != null)
                    this.delegateDiscountsMethod(InputMoney);
                #endregion
                // The window closes only on this branch, after the delegate has run.
                this.Close();
            }
        }
        #endregion
    }
}

/*
 * Asks for one discount value for the whole bill, checks it and passes it back through
 * delegateDiscountsMethod before closing the window. The opener sets the delegate before showing
 * the window. On confirm, the value must be above zero. Unless the current user has the super
 * employee number, the value also must not fall below the operator's i_zk_money.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// BillDiscountWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BillDiscountWindow : WindowBase
    {
        /// <summary>
        /// Callback that receives the accepted InputMoney on confirm; if it is left null, confirm
        /// just closes the window.
        /// </summary>
        public Action<decimal> delegateDiscountsMethod;



        private decimal _InputMoney;

        public decimal InputMoney
        {
            get { return _InputMoney; }
            set
            {
                _InputMoney = value;
                // Raises change notification so anything bound to InputMoney refreshes.
                base.OnPropertyChanged("InputMoney");
            }
        }



        public BillDiscountWindow()
        {
            this.delegateDiscountsMethod = null;

            this.InitializeComponent();
        }



        private void KeyboardBoard_ConfirmClick(object sender, RoutedEventArgs e)
        {
            if (this.InputMoney <= 0)
            {
                MessageBoxHelper.DialogResult("折扣值应大于零！", "提示");
                return;
            }

            // A value below the operator's i_zk_money is refused, for example a limit of 90 with
            // an input of 80; the super employee number skips this check.
            if (PublicVariables.CurrentUser.v_no != Constants.SupperEmpno && (decimal)PublicVariables.CurrentOperator.i_zk_money > this.InputMoney)
            {
                MessageBoxHelper.DialogResult("员工整单折扣额度为：" + PublicVariables.CurrentOperator.i_zk_money.ToString() + "%", "提示");
                // Clears the entry and refocuses it so a new value can be typed at once.
                this.textMoney.Text = "";
                this.textMoney.Focus();
                return;
            }

            if (this.delegateDiscountsMethod != null)
            {
                this.delegateDiscountsMethod(this.InputMoney);
            }

            this.Close();
        }



        private void KeyboardBoard_ClearClick(object sender, RoutedEventArgs e)
        {
            this.textMoney.Text = "";
            this.textMoney.Focus();
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing and selecting all lets the first keystroke replace any existing text.
            this.textMoney.Focus();
            this.textMoney.SelectAll();
        }
    }
}

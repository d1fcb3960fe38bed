/*
 * Collects a cash amount for a checkout, shows the change due, and runs the checkout delegate held
 * in checkOutObject on a background task. The caller must set ShouldIncomeMoney and checkOutObject
 * before the window loads, because Loaded copies the amount into textMoney. _TextChanged keeps
 * ChangeMoeny in step with the typed amount, and the checkout click passes both values to the
 * delegate. The result comes back on the UI thread, which shows a success or failure tooltip. A
 * one-second DispatcherTimer then calls hidePromptMessages, which closes the window.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using FenteTia.Template;
using GarviTro;

using VeltaVia.Modules.StaticVariables;
using static VeltaVia.Modules.CheckoutManager.CheckoutManager;
using BelleRa;
using BribeRo;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// CashPaymentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CashPaymentWindow : WindowBase
    {
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ShouldIncomeMoney
        {
            get { return shouldIncomeMoney; }
            set { shouldIncomeMoney = value; OnPropertyChanged("ShouldIncomeMoney"); }
        }
        private decimal shouldIncomeMoney;

        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal ChangeMoeny = 0M;

        /// <summary>
        /// 是否忙
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        private System.Windows.Visibility isBusyVisibility = Visibility.Collapsed;

        /// <summary>
        /// Created anew for each checkout result; hidePromptMessages uses it being non-null as the
        /// sign that the window should still be closed.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer VipTimer = null;

        /// <summary>
        /// 接收结账类 ，以便结账结束调用
        /// </summary>
        public CheckOutObject checkOutObject = null;

        public CashPaymentWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.textMoney.Text = ShouldIncomeMoney.ToString("F2");
            // The cap is the whole-number part of the amount due plus 99, e.g. 123.45 due gives a
            // maximum of 222.
            this.textMoney.Max = (decimal)((long)ShouldIncomeMoney+99);
            this.textMoney.Focus();
            this.textMoney.SelectAll();
        }

        private void KeyboardUCtrl_CheckOutClick(object sender, RoutedEventArgs e)
        {
            //金额不足
            if (this.textMoney.InputValue < ShouldIncomeMoney)
            {
                MessageBoxHelper.Show("输入金额不足", "提示");
                return;
            }

            //没有结账方法
            if (checkOutObject == null || checkOutObject.prepareCheckoutDataMethod == null)
            {
                return;
            }

            // The button state guards against a second checkout while one is running; it is
            // disabled before the task starts and re-enabled on the UI thread once the task ends.
            if (!this.btnPay.IsEnabled)
            {
                return;
            }

            this.btnPay.IsEnabled = false;

            // The typed amount is read here on the UI thread, so the background lambda uses this
            // copy instead of touching the control.
            decimal crurrentInputMoney = this.textMoney.InputValue;

            this.IsBusyVisibility = System.Windows.Visibility.Visible;

            Task.Factory.StartNew(
                new Action(() =>
                {
                    bool isFinished = false;
                    try
                    {
                        // The delegate receives the typed cash and the computed change, plus three
                        // fixed zeros; any exception it throws is treated as a failed checkout.
                        isFinished = this.checkOutObject.prepareCheckoutDataMethod(checkOutObject.ClearMethod, checkOutObject.CommodityList,
                                                                                          checkOutObject.PaymentModel, crurrentInputMoney, ChangeMoeny, 0, 0, checkOutObject.remake, 0);
                    }
                    catch (Exception)
                    {
                        isFinished = false;
                    }

                    // WPF controls may only be changed on the UI thread, so the outcome is handled
                    // through the application dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(
                        delegate
                        {
                            if (isFinished)
                            {
                                //提示信息
                                TooltipEx.ShowScuuess("结账成功", "应收金额：" + textMoney.InputValue);

                                string strLogMessage = string.Format("{0}({1}).现金 {2} 结账", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.textMoney.InputValue);
                                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("结账管理", strLogMessage);

                                TooltipEx.Visibility = Visibility.Visible;

                                // After one second the tick calls hidePromptMessages, which closes
                                // the window; on this path the busy indicator stays visible until
                                // then.
                                this.VipTimer = new System.Windows.Threading.DispatcherTimer();
                                this.VipTimer.Tick += new EventHandler(hidePromptMessages);
                                this.VipTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                                this.VipTimer.Start();
                            }
                            else
                            {
                                TooltipEx.ShowFailure("结账失败", "应收金额：" + textMoney.InputValue);
                                TooltipEx.Visibility = Visibility.Visible;

                                // The window also closes one second after a failure, with the busy
                                // indicator hidden first.
                                this.VipTimer = new System.Windows.Threading.DispatcherTimer();
                                this.VipTimer.Tick += new EventHandler(hidePromptMessages);
                                this.VipTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                                this.VipTimer.Start();

                                this.IsBusyVisibility = System.Windows.Visibility.Collapsed;
                            }

                            this.btnPay.IsEnabled = true;
                        }
                    ));
                }));            
        }

        private void _TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire during InitializeComponent, before the named controls are
            // assigned, so both controls are null-checked.
            if (this.textMoney == null)
            {
                return;
            }

            // The change is the typed amount minus the amount due, floored at zero, e.g. 100 typed
            // for 87.50 due gives 12.50, and 50 typed gives 0.
            this.ChangeMoeny = this.textMoney.InputValue - ShouldIncomeMoney;

            if (this.ChangeMoeny <= 0)
            {
                this.ChangeMoeny = 0;
            }

            if (this.textChangeMoney != null)
            {
                this.textChangeMoney.Text = this.ChangeMoeny.ToString("F2");
            }
        }

        private void textMoney_GotFocus(object sender, RoutedEventArgs e)
        {
            this.textMoney.SelectAll();
        }

        /// <summary>
        /// 隐藏提示信息
        /// </summary>
        public void hidePromptMessages(object sender, EventArgs e)
        {
            // The null check and reset mean only the first tick stops the timer and closes the
            // window.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.VipTimer != null)
                {
                    this.VipTimer.Stop();
                    this.VipTimer = null;
                    this.Close();
                }
            }));
        }
    }
}

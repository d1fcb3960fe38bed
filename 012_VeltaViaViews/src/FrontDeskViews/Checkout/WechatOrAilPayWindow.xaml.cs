/*
 * Confirms a non-cash payment of the full amount due, labelled by StrPayment, by running the
 * checkout delegate from checkOutObject on a background task. The caller sets ShouldIncomeMoney,
 * StrPayment and checkOutObject before showing the window. DoCheckOutWork reports the result on
 * the UI thread: on success it logs the payment, and on either outcome it shows a tooltip and
 * starts a one-second timer whose tick closes the window through hidePromptMessages.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;
using GarviTro;
using static VeltaVia.Modules.CheckoutManager.CheckoutManager;
using BelleRa;
using BribeRo;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// WechatOrAilPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WechatOrAilPayWindow : WindowBase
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
        /// 支付方式
        /// </summary>
        public string StrPayment
        {
            get { return strPayment; }
            set { strPayment = value; OnPropertyChanged("StrPayment"); }
        }
        private string strPayment;

        public System.Windows.Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        private System.Windows.Visibility isBusyVisibility = Visibility.Collapsed;

        /// <summary>
        /// Each checkout result sets this; hidePromptMessages clears it when it closes the window.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer VipTimer = null;       

        /// <summary>
        /// 接收结账类 ，以便结账结束调用
        /// </summary>
        public CheckOutObject checkOutObject = null;

        public WechatOrAilPayWindow()
        {
            InitializeComponent();
        }

        //结账方法
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (checkOutObject == null || checkOutObject.prepareCheckoutDataMethod == null)
            {
                return;
            }

            // The disabled button blocks repeat confirmations while a checkout task is still
            // running.
            if (!BtnConfirm.IsEnabled)
            {
                return;
            }

            BtnConfirm.IsEnabled = false;

            this.IsBusyVisibility = System.Windows.Visibility.Visible;

            // The work runs off the UI thread so the busy indicator can show while the delegate
            // runs.
            Task.Factory.StartNew(new Action(DoCheckOutWork));
        }

        /// <summary>
        /// 执行结账工作
        /// </summary>
        private void DoCheckOutWork()
        {
            bool isFinished = false;
            try
            {
                // The full amount due is passed as the payment, with zero change; an exception
                // from the delegate counts as a failure.
                isFinished = this.checkOutObject.prepareCheckoutDataMethod(checkOutObject.ClearMethod, checkOutObject.CommodityList,
                                                                                        checkOutObject.PaymentModel, this.ShouldIncomeMoney, 0, 0, 0,checkOutObject.remake, 0);
            }
            catch (Exception)
            {
                isFinished = false;
            }

            // The result is applied through the application dispatcher because the tooltip, log
            // call and controls belong to the UI thread.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(
                delegate
                {
                    if (isFinished)
                    {
                        //提示信息
                        TooltipEx.ShowScuuess("结账成功", "应收金额：" + Math.Round(this.ShouldIncomeMoney, 2));
                        TooltipEx.Visibility = Visibility.Visible;

                        // StrPayment is joined into the format text itself, so the log line
                        // carries the payment label between the user details and the amount.
                        string strLogMessage = string.Format("{0}({1})." + StrPayment + " {2} 结账", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.ShouldIncomeMoney);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("结账管理", strLogMessage);

                        VipTimer = new System.Windows.Threading.DispatcherTimer();
                        VipTimer.Tick += new EventHandler(hidePromptMessages);
                        VipTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                        VipTimer.Start();
                    }
                    else
                    {
                        TooltipEx.ShowFailure("结账失败", "应收金额：" + Math.Round(this.ShouldIncomeMoney, 2));
                        TooltipEx.Visibility = Visibility.Visible;

                        VipTimer = new System.Windows.Threading.DispatcherTimer();
                        VipTimer.Tick += new EventHandler(hidePromptMessages);
                        VipTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                        VipTimer.Start();

                        // Only the failure path hides the busy indicator and re-enables the
                        // button; the timer started above still closes the window one second
                        // later.
                        this.IsBusyVisibility = System.Windows.Visibility.Collapsed;

                        BtnConfirm.IsEnabled = true;
                    }
                }));
        }

        /// <summary>
        /// 隐藏提示信息
        /// </summary>
        public void hidePromptMessages(object sender, EventArgs e)
        {
            // Only the first tick closes the window, because VipTimer is stopped and cleared here.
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

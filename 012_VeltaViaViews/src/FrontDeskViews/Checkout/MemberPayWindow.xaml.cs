/*
 * Settles a checkout against a member card in a WPF window. On load it previews the card balance
 * left after paying the amount due and the points after adding each item's integral. Confirming
 * disables the button and asks MemberManager to split the amount into gift money and ordinary
 * balance. It then runs the checkout delegate held in checkOutObject on a background task and
 * hands the result back to the UI dispatcher. The dispatcher shows a tooltip and starts a
 * one-second timer whose tick closes the window.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.CheckoutManager;
using FenteTia.Template;
using System.Windows.Threading;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.LogManager;
using GarviTro;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    public partial class MemberPayWindow : WindowBase
    {
        #region Private Members

        private decimal _ShouldIncomeMoney = 0;
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ShouldIncomeMoney
        {
            get { return _ShouldIncomeMoney; }
            // Raising the change notification here is what lets bindings refresh when the amount
            // due is set after the window is built.
            set { _ShouldIncomeMoney = value; OnPropertyChanged("ShouldIncomeMoney"); }
        }

        private mem_data _MemberData = null;
        /// <summary>
        /// 会员数据
        /// </summary>
        public mem_data MemberData
        {
            get { return _MemberData; }
            set { _MemberData = value; OnPropertyChanged("MemberData"); }
        }

        private System.Windows.Visibility _IsBusyVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 加载中可见
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// 隐藏提示消息消息
        /// </summary>
        private System.Windows.Threading.DispatcherTimer HidePromptTimer = null;

        /// <summary>
        /// 结账类
        /// </summary>
        public CheckoutManager.CheckOutObject checkOutObject = null;
        /// <summary>
        /// 会员赠送金额
        /// </summary>
        public decimal memZsMoney = 0;//会员现有赠送余额
        #endregion
        /// <summary>
        /// 界面展示加载
        /// </summary>
        void MemberPayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // checkOutObject must already be set whenever MemberData is, because the points line
            // below reads its commodity list.
            if (MemberData == null)
            {
                return;
            }
            // A card total of 100 with 30 due shows "70.00".
            this.textPayedMoney.Text = (MemberData.f_total_money.Value - ShouldIncomeMoney).ToString("N2");

            decimal allJT = checkOutObject.CommodityList.Sum(p => p.Integral);
            // Current points plus the sum of every commodity's Integral, so 50 points with items
            // worth 2 and 3 shows "55.00".
            this.textPayedIntegral.Text = (MemberData.f_total_jifen.Value + allJT).ToString("N2");
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberPayWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 确认消费
        /// </summary>
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a checkout object or delegate the click does nothing and the button
                // stays enabled.
                if (checkOutObject == null || checkOutObject.prepareCheckoutDataMethod == null)
                    return;

                // Disabling the button first means a repeated click during processing returns
                // here.
                if (!this.BtnConfirm.IsEnabled)
                    return;

                this.BtnConfirm.IsEnabled = false;

                #region 计算会员业务需要操作参数

                // Starts at the amount due; the calculation below receives it, the gift money used
                // and the balance used by ref, and reads the static MemberManager.MemberData
                // rather than this window's property.
                decimal shouldIncomeMoney_ = ShouldIncomeMoney;//需要消费的金额

                decimal UsedZSMoney = 0;//使用的赠送金额
                decimal UsedYEMoney = 0;//使用的余额

                //填充会员数据:使用会员卡或者积分消费
                if (!MemberManager.Instance.calMemberXFMoneyOfKFTouch(MemberManager.MemberData, ShouldIncomeMoney,
                    ref shouldIncomeMoney_, ref UsedZSMoney, ref UsedYEMoney))
                {
                    // A refused calculation closes the window without running the checkout.
                    base.Close();
                    return;
                }

                #endregion

                IsBusyVisibility=System.Windows.Visibility.Visible;

                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // The member-checkout flag is set on the worker thread just before the
                    // delegate runs.
                    MemberManager.Instance.IsMemberCheckout = true;
                    // Passes the full amount due, a zero, the gift and balance amounts from the
                    // calculation, the remark and memZsMoney.
                    bool success = checkOutObject.prepareCheckoutDataMethod.Invoke(checkOutObject.ClearMethod,
                        checkOutObject.CommodityList, checkOutObject.PaymentModel, ShouldIncomeMoney, decimal.Zero, UsedZSMoney,
                        UsedYEMoney, checkOutObject.remake, memZsMoney);

                    // Tooltip, timer and button are UI objects, so the result handling is queued
                    // back on the application dispatcher.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() =>
                    {
                        if (success)
                        {
                            TooltipEx.ShowScuuess("操作成功", string.Format("收款成功，应收金额为{0}元。", ShouldIncomeMoney));

                            // The log line records the current operator's name and number, the
                            // amount due and the card number from this window's MemberData.
                            string logStr = string.Format("会员支付：操作员：{0} [{1}]; 应收现金：{2} ,使用会员卡 【{3}】",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, ShouldIncomeMoney, MemberData.v_card_no);

                            SystemLogger.InsertLoggerToSystem(Constants.LoggerType.INFO.ToString(), logStr, 0);

                            TooltipEx.Visibility = System.Windows.Visibility.Visible;
                            HidePromptTimer = new DispatcherTimer();
                            HidePromptTimer.Tick += new EventHandler(hidePromptMessages);
                            HidePromptTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                            HidePromptTimer.Start();
                        }
                        else
                        {
                            TooltipEx.ShowFailure("操作失败", "订单结账金额错误");
                            TooltipEx.Visibility = System.Windows.Visibility.Visible;

                            HidePromptTimer = new DispatcherTimer();
                            HidePromptTimer.Tick += new EventHandler(hidePromptMessages);
                            HidePromptTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                            HidePromptTimer.Start();

                            // Overlay and button are restored, but the timer started above still
                            // closes the window after one second.
                            this.IsBusyVisibility = System.Windows.Visibility.Collapsed;
                            this.BtnConfirm.IsEnabled = true;
                        }
                    }));
                });
            }
            catch
            {
                // Only exceptions thrown before the task starts reach this handler; failures
                // inside the task do not.
                this.BtnConfirm.IsEnabled = true;
            }
        }

        /// <summary>
        /// 隐藏提示消息消息
        /// </summary>
        public void hidePromptMessages(object sender, EventArgs e)
        {
            // Queues the parameterless overload, which does the actual stop and close.
            this.Dispatcher.BeginInvoke(new Action(hidePromptMessages), null);
        }
        /// <summary>
        /// 隐藏提示消息
        /// </summary>
        private void hidePromptMessages()
        {
            // Nulling the timer makes the close run once even if another queued tick arrives.
            if (HidePromptTimer != null)
            {
                HidePromptTimer.Stop();
                HidePromptTimer = null;

                this.Close();
            }
        }
    }
}

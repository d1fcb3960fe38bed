/*
 * Edits one remark in a dialog, and RemarkType picks where the text comes from and where it goes.
 * For a checkout remark, the text is read from the current order, or from the checkout manager's
 * stored remark when there is no order, and saving writes it back to each of those. For a time
 * remark, the text goes in and out through the public Remark field. The caller sets RemarkType and
 * Remark before showing the window, because Loaded reads them, and checks IsSaveRemake after it
 * closes.
 */
using System.Windows;
using FenteTia.Template;
using VeltaVia.Modules.CheckoutManager;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// 订单备注窗体。
    /// </summary>
    public partial class OrederRemarkWindow : WindowBase
    {
        public enum OrderRemarkType
        {
            CheckOutRemark,
            TimeRemake
        }
        public OrderRemarkType RemarkType;
        public string Remark;
        /// <summary>
        /// Set to true only by Save, so a caller can tell a saved remark from Cancel or closing the
        /// window.
        /// </summary>
        public bool IsSaveRemake = false;
        public OrederRemarkWindow()
        {
            RemarkType = OrderRemarkType.CheckOutRemark;
            Remark = "";
            InitializeComponent();
        }

        #region 事件
        /// <summary>
        /// 显示后委托事件。
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            switch (this.RemarkType)
            {
                case OrderRemarkType.CheckOutRemark:
                    if (CheckoutManager.m_OrderDataModel != null)
                    {
                        this.textBoxOrderRemark.Text = CheckoutManager.m_OrderDataModel.v_mark;
                    }
                    else
                    {
                        // With no current order, the remark kept on CheckoutManager itself is
                        // edited instead.
                        this.textBoxOrderRemark.Text = CheckoutManager.orderRemark;
                    }
                    break;
                case OrderRemarkType.TimeRemake:
                    this.textBoxOrderRemark.Text = this.Remark;
                    break;
            }
        }
        /// <summary>
        /// 保存修改按钮事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            switch (this.RemarkType)
            {
                case OrderRemarkType.CheckOutRemark:
                    // The same text goes to the manager instance, the static remark and the
                    // current order if there is one, so whichever of these is read later returns
                    // the edited text.
                    CheckoutManager.Instance().remark = this.textBoxOrderRemark.Text;
                    CheckoutManager.orderRemark = this.textBoxOrderRemark.Text;
                    if (CheckoutManager.m_OrderDataModel != null)
                    {
                        CheckoutManager.m_OrderDataModel.v_mark = this.textBoxOrderRemark.Text;
                    }
                    break;
                case OrderRemarkType.TimeRemake:
                    // For a time remark only the Remark field changes, and the caller reads it
                    // after the window closes.
                    this.Remark = this.textBoxOrderRemark.Text;
                    break;
            }
            this.IsSaveRemake = true;
            this.Close();
        }
        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves IsSaveRemake false and Remark unchanged.
            this.Close();
        }
        #endregion
    }
}

/*
 * Lets the cashier pick a payment method for the current order, then, after confirmation, marks it
 * as default with i_default_pay = 1, saves it through CashierWayManager and sends its v_no to
 * WebServiceManager. The chosen record is left in cashierWay for the caller to read after the
 * window closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.BaseDataManagement;
using Winform = System.Windows.Forms;
using Microsoft.Win32;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// SettingPaymentMethodWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettingPaymentMethodWindow : WindowBase
    {

        #region 参数
        /// <summary>
        /// Result for the caller: it stays null unless the cashier confirms a choice before
        /// closing.
        /// </summary>
        public base_cashier_way cashierWay;
        private List<base_cashier_way> _cashierWayList;
        private base_cashier_way _selectedCashierWay;
        /// <summary>
        /// 付款方式下拉集合
        /// </summary>
        public List<base_cashier_way> CashierWayList
        {
            get { return _cashierWayList; }
            set
            {
                _cashierWayList = value;
                OnPropertyChanged("CashierWayList");
            }
        }
        public base_cashier_way SelectedCashierWay
        {
            get
            {
                return _selectedCashierWay;
            }

            set
            {
                _selectedCashierWay = value;
                OnPropertyChanged("SelectedCashierWay");
            }
        }
        #endregion
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public SettingPaymentMethodWindow()
        {
            VeltaVia.Modules.Voice.SpeechManager.Stop();
            // Cleared here, so closing the window without saving leaves the result null.
            cashierWay = null;
            InitializeComponent();
        }
        #endregion
        #region 加载初始化
        /// <summary>
        /// 加载收银方式
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Filled on Loaded, through the setter, so a property-changed notification is raised
            // for the new list.
            CashierWayList = CashierWayManager.Instance.GetCashierWayNoStopModelList();
        }
        /// <summary>
        ///保存按钮
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing can be saved with no selection, and the window stays open.
            if (SelectedCashierWay == null)
            {
                MessageBoxHelper.Show("请选择收银方式", Constants.MSGTITLE_INFORMATION);
                return;
            }
            // Only a confirmed prompt changes data; if the cashier declines, the window stays open
            // and nothing is saved.
            if (MessageBoxHelper.Show("是否将" + SelectedCashierWay.v_payment_way + "设置为此筆订单继续支付流程", Constants.MSGTITLE_INFORMATION))
            {
                // The flag is set on the selected object before the local update, so the saved
                // record carries it.
                SelectedCashierWay.i_default_pay = 1;
                CashierWayManager.Instance.UpdateCashierWay(SelectedCashierWay);
                WebServiceManager.Instance.UpdateCashierWay(SelectedCashierWay.v_no);
                // Assigned only after both updates, just before Close, so the caller sees a saved
                // choice.
                cashierWay = SelectedCashierWay;
                this.Close();
            }
        }

        #endregion
    }
}

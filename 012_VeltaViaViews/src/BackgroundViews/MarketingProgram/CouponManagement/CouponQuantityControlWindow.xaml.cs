/*
 * Edits the issuance limit record that belongs to one cashier payment way. On load it looks the
 * record up by the payment way's pk. If a record is found, it fills the form and switches to
 * update mode. On save it validates the dates and ticket numbers, copies the form back into the
 * record, and either updates or adds it. Both load and save read m_cashierWay, so the opener
 * assigns it before showing the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.CouponManagement
{
    /// <summary>
    /// CouponQuantityControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CouponQuantityControlWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Payment way whose record is edited; its pk keys the lookup and is stored as i_coupons_pk
        /// on save.
        /// </summary>
        public base_cashier_way m_cashierWay = null;
        public sale_coupons_quantity_control m_CouponsQuantityControl = null;
        /// <summary>
        /// Becomes true only when load finds an existing record, and decides between update and add
        /// on save.
        /// </summary>
        public bool isEdit = false;

        private System.Windows.Visibility _IsBusyVisibility = System.Windows.Visibility.Collapsed;

        public System.Windows.Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                // Raising the change notification lets bindings to the busy indicator refresh.
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        public CouponQuantityControlWindow()
        {
            WindowStyle = WindowStyle.None;
            _IsBusyVisibility = Visibility.Collapsed;
            InitializeComponent();
        }

        private void Control_Type_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void Loaded_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Quantity control is the default, so a new record starts as type 0 unless an
                // existing record overrides it below.
                rdbQuantityControl.IsChecked = true;
                // Without a payment way nothing is looked up, the name stays empty and isEdit
                // stays false.
                if (m_cashierWay == null)
                {
                    return;
                }
                textName.Text = m_cashierWay.v_payment_way;

                // A null result means no record exists yet; the form stays blank and a later save
                // adds one.
                m_CouponsQuantityControl = MarketingProgramManager.Instance.GetCouponsQuantityControlModelBySyfsPk(m_cashierWay.pk);
                if (m_CouponsQuantityControl != null)
                {
                    // Type 0 maps to the quantity radio button, and any other value maps to ticket
                    // control.
                    isEdit = true;
                    //0代表数量控制，1代表票号控制--使用rdb选择
                    if (m_CouponsQuantityControl.i_control_type == 0)
                    {
                        rdbQuantityControl.IsChecked = true;
                    }
                    else
                    {
                        rdbTicketControl.IsChecked = true;
                    }

                    DateStartTime.SelectedDate = m_CouponsQuantityControl.t_start_date;
                    DateEndTime.SelectedDate = m_CouponsQuantityControl.t_end_date;
                    ReleaseTime.SelectedDate = m_CouponsQuantityControl.t_grant_date;

                    textQuantity.Text = m_CouponsQuantityControl.i_total_quantity.Value.ToString();
                    tbStartCode.Text = m_CouponsQuantityControl.v_no_prefix;
                    tbStartNum.Text = m_CouponsQuantityControl.v_no_start;
                    tbEndNum.Text = m_CouponsQuantityControl.v_no_end;
                    tbEndCode.Text = m_CouponsQuantityControl.v_no_suffix;
                    tbNoExitsCode.Text = m_CouponsQuantityControl.v_no_jump_list;
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present, and the full exception
                // is still passed to the log.
                String errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CouponQuantityControlWindow), "加载优惠券管理阈值数据异常" + errMsg, ex);
            }
        }

        private void SaveEvent(object sender, RoutedEventArgs e)
        {
            // Comparison of nullable dates is false when either is empty, so missing dates are
            // checked explicitly here.
            if (DateStartTime.SelectedDate == null || DateEndTime.SelectedDate == null || ReleaseTime.SelectedDate == null
                || DateStartTime.SelectedDate > DateEndTime.SelectedDate)
            {
                // Shown when any of the three dates is missing or the start is later than the end;
                // equal start and end dates pass, e.g. start and end both on the same day.
                MessageBoxHelper.Show(Constants.StartEndTime, Constants.Information);
                return;
            }
            else if ((rdbTicketControl.IsChecked ?? false) && (tbStartNum.InputValue == 0 || tbEndNum.InputValue == 0))
            {
                // Only ticket control requires nonzero start and end numbers; quantity control
                // skips this check.
                MessageBoxHelper.Show(Constants.TicketNumberControl, Constants.Information);
                return;
            }

            if (m_CouponsQuantityControl == null)
            {
                // Reached only when load found no record, so isEdit is still false and the record
                // will be added.
                m_CouponsQuantityControl = new sale_coupons_quantity_control();
            }

            // All three dates were checked as non-null above, so Value can be read here.
            m_CouponsQuantityControl.t_start_date = DateStartTime.SelectedDate.Value;
            m_CouponsQuantityControl.t_end_date = DateEndTime.SelectedDate.Value;
            m_CouponsQuantityControl.t_grant_date = ReleaseTime.SelectedDate.Value;
            // The quantity is written for both control types.
            m_CouponsQuantityControl.i_total_quantity = (int?)textQuantity.InputValue;
            m_CouponsQuantityControl.v_no_prefix = tbStartCode.InputValue;
            m_CouponsQuantityControl.v_no_start = tbStartNum.InputValue.ToString();
            m_CouponsQuantityControl.v_no_end = tbEndNum.InputValue.ToString();
            m_CouponsQuantityControl.v_no_suffix = tbEndCode.InputValue;
            m_CouponsQuantityControl.v_no_jump_list = tbNoExitsCode.InputValue;
            // Quantity control saves 0 and ticket control saves 1, matching the mapping used on
            // load.
            m_CouponsQuantityControl.i_control_type = (rdbQuantityControl.IsChecked ?? false) ? 0 : 1;
            m_CouponsQuantityControl.i_coupons_pk = m_cashierWay.pk;
            m_CouponsQuantityControl.i_operator_pk = PublicVariables.CurrentUser.pk;
            // The create time is reset to now on every save, including updates.
            m_CouponsQuantityControl.t_create_time = DateTime.Now;
            m_CouponsQuantityControl.v_operator_name = PublicVariables.CurrentUser.v_name;

            if (m_CouponsQuantityControl.i_control_type == 0)
            {
                m_CouponsQuantityControl.i_total_quantity = (int?)textQuantity.InputValue;
            }

            bool result = false;

            // Update or add is chosen by whether load found a record, not by whether
            // m_CouponsQuantityControl was created here.
            if (isEdit)
            {
                result = MarketingProgramManager.Instance.UpdateCouponsQuantityControl(m_CouponsQuantityControl);
            }
            else
            {
                result = MarketingProgramManager.Instance.AddCouponsQuantityControl(m_CouponsQuantityControl);
            }

            // On a false result no message is shown and the window stays open.
            if (result)
            {
                MessageBoxHelper.Show(Constants.SaveSuccessfully, Constants.Information);

                //添加系统日志
                var logstr = String.Format(Constants.SystemLog_ModifyCouponsQuantityControl,
                                                                        PublicVariables.CurrentUser.v_name,
                                                                        PublicVariables.CurrentUser.v_no,
                                                                        m_CouponsQuantityControl.i_total_quantity);
                
                // The log text records the operator's name and number and the saved total
                // quantity.
                SystemLogger.InsertLoggerToSystem(Constants.SystemLog_ModifyCouponsPayment, logstr, 0);
            }
            
        }
    }
}

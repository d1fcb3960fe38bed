/*
 * Edits either one staff member's time fee on an order or a room's box fee and service fee,
 * depending on UpdateType. The caller sets UpdateType and fills the matching model field before
 * the window loads. On load, the window shows the panel for that mode and prefills the inputs from
 * the model. Each fee's combo box picks a fixed amount (index 0) or a percentage of the current
 * value. On save, the new amounts are worked out, confirmed with the user, written into the model
 * and stored, and then the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// UpdateTimeMoneyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateTimeMoneyWindow : FenteTia.Template.WindowBase
    {

        /// <summary>
        /// Picks which model the window edits and which panels are shown. UpdateTimeMoney uses
        /// SelectTimeMoneyModel; UpdateTimeRuleMoney uses SelectTimeRuleInfoModel.
        /// </summary>
        public enum UpdateTimeMoneyWindowType {
            /// <summary>
            /// 修改费用
            /// </summary>
            UpdateTimeMoney,
            /// <summary>
            /// 修改包房费用
            /// </summary>
            UpdateTimeRuleMoney
        }

        /// <summary>
        /// Starts with no model selected and in time-fee mode, so a caller that sets nothing gets
        /// an empty time-fee window.
        /// </summary>
        public UpdateTimeMoneyWindow()
        {
            InitializeComponent();

            SelectTimeMoneyModel = null;
            SelectTimeRuleInfoModel = null;
            UpdateType = UpdateTimeMoneyWindowType.UpdateTimeMoney;
        }
        /// <summary>
        /// 选择的时间费用4
        /// </summary>
        public OrderEmpTimeRuleModel SelectTimeMoneyModel;
        /// <summary>
        /// 选择的时间费用
        /// </summary>
        public TimeRuleInfoModel SelectTimeRuleInfoModel;
        /// <summary>
        /// 修改类型
        /// </summary>
        public UpdateTimeMoneyWindowType UpdateType;
        
        /// <summary>
        /// Reads UpdateType and the selected model, so both must be set before the window is shown.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached before the inputs are prefilled, and prefilling only sets
            // Text, so the prefilled values stay until the user changes a combo box.
            this.cmbUpdateType.SelectionChanged += CmbUpdateType_SelectionChanged;
            this.cmbfwfType.SelectionChanged += CmbfwfType_SelectionChanged;

            switch (UpdateType)
            {
                case UpdateTimeMoneyWindowType.UpdateTimeMoney:
                    {
                        // Time-fee mode has no service fee, so both service-fee rows are hidden.
                        this.wpfwf.Visibility = Visibility.Collapsed;
                        this.wpFwf.Visibility = Visibility.Collapsed;

                        if (SelectTimeMoneyModel != null)
                        {
                            // The staff panel is filled only when the record has a staff member;
                            // otherwise every panel keeps its XAML default.
                            if (SelectTimeMoneyModel.StaffInfoModel!=null)
                            {
                                this.wpZJ.Visibility = Visibility.Visible;
                                this.wpTimeRule.Visibility = Visibility.Collapsed;
                                this.txtName.Content = SelectTimeMoneyModel.StaffInfoModel.v_name + "(" + SelectTimeMoneyModel.StaffInfoModel.v_no + ")";
                                this.txtTime.Content = SelectTimeMoneyModel.JfscTimes;
                                this.txtMoney.Content = SelectTimeMoneyModel.OrderEmpTimeModel.f_room_money.Value.ToString("0.00");

                                // The input starts at the current amount, which suits the
                                // fixed-amount mode at index 0.
                                this.textboxtimeMoney.Text = SelectTimeMoneyModel.OrderEmpTimeModel.f_room_money.Value.ToString("0.00");
                            }
                        }
                    }
                    break;
                case UpdateTimeMoneyWindowType.UpdateTimeRuleMoney:
                    {
                        this.wpfwf.Visibility = Visibility.Visible;
                        this.wpFwf.Visibility = Visibility.Visible;

                        // The box fee and the service fee are each prefilled with two decimals,
                        // for example 150 becomes "150.00".
                        if (SelectTimeRuleInfoModel!=null)
                        {
                            this.wpZJ.Visibility = Visibility.Collapsed;
                            this.wpTimeRule.Visibility = Visibility.Visible;
                            this.txtTableName.Content = SelectTimeRuleInfoModel.DataModel.v_czzl_name;
                            this.txtTimeMoney.Content = SelectTimeRuleInfoModel.DataModel.f_bj_money.Value.ToString("0.00");
                            this.txtFWFMoney.Content = SelectTimeRuleInfoModel.DataModel.f_fwf_money.Value.ToString("0.00");

                            this.textboxtimeMoney.Text = SelectTimeRuleInfoModel.DataModel.f_bj_money.Value.ToString("0.00");
                            this.textboxFWFMoney.Text = SelectTimeRuleInfoModel.DataModel.f_fwf_money.Value.ToString("0.00");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The mode decides which model is read and written; any other UpdateType does nothing.
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (UpdateType==UpdateTimeMoneyWindowType.UpdateTimeMoney)
            {
                if (SelectTimeMoneyModel == null)
                {
                    return;
                }
                decimal newMoney = 0;
                // At index 0 the input is the new amount. Otherwise it is a percentage of the
                // current room fee, so 80 with a fee of 150.00 gives 80 * 150 / 100 = 120.
                if (this.cmbUpdateType.SelectedIndex == 0)
                {
                    newMoney = this.textboxtimeMoney.InputValue;
                }
                else
                {
                    newMoney = (this.textboxtimeMoney.InputValue * SelectTimeMoneyModel.OrderEmpTimeModel.f_room_money.Value) / 100;
                }
                string msg = string.Format("修改费用是{0}，是否修改时间费用？", newMoney);
                if (!FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(msg))
                {
                    return;
                }
                // The checkout total is rebuilt from the room, service and tip parts. With
                // nullable decimals, a null part makes the sum null.
                SelectTimeMoneyModel.OrderEmpTimeModel.f_room_money = newMoney;
                SelectTimeMoneyModel.OrderEmpTimeModel.f_checkout_money = SelectTimeMoneyModel.OrderEmpTimeModel.f_room_money + SelectTimeMoneyModel.OrderEmpTimeModel.f_fwf_money + SelectTimeMoneyModel.OrderEmpTimeModel.f_tipping_money;
                // A time-fee record is always stored once the user confirms.
                BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(SelectTimeMoneyModel.OrderEmpTimeModel);
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("修改时间费用成功");
                this.Close();
            }
            
            else if (UpdateType == UpdateTimeMoneyWindowType.UpdateTimeRuleMoney)
            {
                decimal newbjMoney = 0;
                if (this.cmbUpdateType.SelectedIndex == 0)
                {
                    newbjMoney = this.textboxtimeMoney.InputValue;
                }
                else
                {
                    // The box fee follows cmbUpdateType, and the service fee below follows its own
                    // cmbfwfType. This lets one be a fixed amount while the other is a percentage.
                    newbjMoney = this.textboxtimeMoney.InputValue * SelectTimeRuleInfoModel.DataModel.f_bj_money.Value / 100;
                }

                decimal newfwfMoney = 0;
                if (this.cmbfwfType.SelectedIndex == 0)
                {
                    newfwfMoney = this.textboxFWFMoney.InputValue;
                }
                else
                {
                    newfwfMoney = (this.textboxFWFMoney.InputValue * SelectTimeRuleInfoModel.DataModel.f_fwf_money.Value) / 100;
                }


                string msg = string.Format("包厢费是{0},服务费是{1}，是否修改时间费用？", newbjMoney, newfwfMoney);
                if (!FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(msg))
                {
                    return;
                }
                SelectTimeRuleInfoModel.DataModel.f_bj_money = newbjMoney;
                SelectTimeRuleInfoModel.DataModel.f_fwf_money = newfwfMoney;
                // Only a record with a positive key is stored. Otherwise the new amounts stay in
                // the caller's model object only.
                if (SelectTimeRuleInfoModel.DataModel.pk>0)
                {
                    BillsManager.Instance.UpdateBillRoomMoney(SelectTimeRuleInfoModel.DataModel);
                }
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("修改包房费用成功");
                this.Close();
            }
            
        }

        /// <summary>
        /// Switching mode sets the input to "0", which drops any prefilled amount. The input's
        /// limit becomes 99999999 for an amount or 100 for a percentage.
        /// </summary>
        private void CmbUpdateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var maxPrice = 99999999;
            var maxPress = 100;
            if (this.cmbUpdateType.SelectedIndex == 0)
            {
                this.lbCompany.Content = Constants.CompanyMoney;
                this.textboxtimeMoney.Text = "0";
                this.textboxtimeMoney.Max = maxPrice;
            }
            else
            {
                this.lbCompany.Content = "%";
                this.textboxtimeMoney.Text = "0";
                this.textboxtimeMoney.Max = maxPress;
            }
        }

        /// <summary>
        /// Does the same for the service-fee input: "0", and a limit of 99999999 for an amount or
        /// 100 for a percent.
        /// </summary>
        private void CmbfwfType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var maxPrice = 99999999;
            var maxPress = 100;
            if (this.cmbfwfType.SelectedIndex == 0)
            {
                this.lbFWFCompany.Content = Constants.CompanyMoney;
                this.textboxFWFMoney.Text = "0";
                this.textboxFWFMoney.Max = maxPrice;
            }
            else
            {
                this.lbFWFCompany.Content = "%";
                this.textboxFWFMoney.Text = "0";
                this.textboxFWFMoney.Max = maxPress;
            }
        }
    }
}

/*
 * A batch editor for service items: whatever the user sets on the form is copied onto every item
 * in serverItemList, each item is saved through GoodsManagement, and one JSON summary goes to the
 * web service. The caller must fill serverItemList, and usually typeNo, before the user saves;
 * otherwise saving does nothing. Six commission rows each pair a combo box with a number box, and
 * each row's handler switches it between amount mode and percentage mode. When the window loads,
 * the software version decides which options are shown, and then Fix may lock every commission row
 * based on a staff parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;
using QuaviNex;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.VersionManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo
{
    /// <summary>
    /// BatchUpdateService.xaml 的交互逻辑
    /// </summary>
    public partial class BatchUpdateService : WindowBase
    {
        /// <summary>
        /// 一级业态
        /// </summary>
        public string typeNo = "";

        public BatchUpdateService()
        {
            // Building the XAML can raise SelectionChanged on the combo boxes before the rate
            // labels below them exist, which is why each handler first checks its label for null.
            InitializeComponent();
        }

        /// <summary>
        /// 需要批量更新的项数据集合
        /// </summary>
        public List<base_server_item_info> serverItemList;

        /// <summary>
        /// Switches the "fzdk" commission row between a fixed amount (index 0, no upper limit) and
        /// a percentage (any other index, limited to 0–100). The same SelectedIndex is later saved
        /// as the item's commission type.
        /// </summary>
        private void comboBoxfzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 100 is the upper limit used in percentage mode.
            int x = 100;
            if (labfzdkRate == null)
                return;
            // Index 0 means a money amount: the money label is shown and the range limit is
            // removed.
            if (comboBoxfzdk.SelectedIndex == 0)
            {
                labfzdkMoney.Visibility = Visibility.Visible;
                labfzdkRate.Visibility = Visibility.Collapsed;
                // Setting Max to null clears any 100 cap left over from percentage mode.
                textboxfzdk.Max = null;
                textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.CommonNumber;
            }
            else
            {
                labfzdkMoney.Visibility = Visibility.Collapsed;
                labfzdkRate.Visibility = Visibility.Visible;
                // In percentage mode the box becomes a RangeNumber input capped at 100.
                textboxfzdk.Max = x;
                textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.RangeNumber;
            }
            // The value is reset to "0" so a number typed in one mode is not reused in the other,
            // for example 250 as an amount turning into 250%. Because the text is then non-empty,
            // the save handler will write this row.
            textboxfzdk.Text = "0";
        }

        /// <summary>
        /// Same amount-or-percentage switch as the fzdk row, for the zdk commission row.
        /// </summary>
        private void comboboxzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int x = 100;
            if (labzdkRate == null)
                return;
            if (comboboxzdk.SelectedIndex == 0)
            {
                labzdkMoney.Visibility = Visibility.Visible;
                labzdkRate.Visibility = Visibility.Collapsed;
                textboxzdk.Max = null;
                textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.CommonNumber;
            }
            else
            {
                labzdkMoney.Visibility = Visibility.Collapsed;
                labzdkRate.Visibility = Visibility.Visible;
                textboxzdk.Max = x;
                textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.RangeNumber;
            }
            textboxzdk.Text = "0";
        }

        /// <summary>
        /// Same switch for the overtime commission row.
        /// </summary>
        private void comboboxOvertime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int x = 100;
            if (labOvertimeRate == null)
                return;
            if (comboboxOvertime.SelectedIndex == 0)
            {
                labOvertimeMoney.Visibility = Visibility.Visible;
                labOvertimeRate.Visibility = Visibility.Collapsed;
                textboxOvertime.Max = null;
                textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.CommonNumber;
            }
            else
            {
                labOvertimeMoney.Visibility = Visibility.Collapsed;
                labOvertimeRate.Visibility = Visibility.Visible;
                textboxOvertime.Max = x;
                textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.RangeNumber;
            }
            textboxOvertime.Text = "0";
        }

        /// <summary>
        /// Same switch for the call-clock commission row; in some versions this row's panel is made
        /// visible in Window_Loaded.
        /// </summary>
        private void comboboxCallClock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int x = 100;
            if (labCallClockRate == null)
                return;
            if (comboboxCallClock.SelectedIndex == 0)
            {
                labCallClockMoney.Visibility = Visibility.Visible;
                labCallClockRate.Visibility = Visibility.Collapsed;
                textboxCallClock.Max = null;
                textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.CommonNumber;
            }
            else
            {
                labCallClockMoney.Visibility = Visibility.Collapsed;
                labCallClockRate.Visibility = Visibility.Visible;
                textboxCallClock.Max = x;
                textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.RangeNumber;
            }
            textboxCallClock.Text = "0";
        }

        /// <summary>
        /// Same switch for the selected-clock commission row.
        /// </summary>
        private void comboboxClockSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int x = 100;
            if (labClockSelectRate == null)
                return;
            if (comboboxClockSelect.SelectedIndex == 0)
            {
                labClockSelectMoney.Visibility = Visibility.Visible;
                labClockSelectRate.Visibility = Visibility.Collapsed;
                textboxClockSelect.Max = null;
                textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.CommonNumber;
            }
            else
            {
                labClockSelectMoney.Visibility = Visibility.Collapsed;
                labClockSelectRate.Visibility = Visibility.Visible;
                textboxClockSelect.Max = x;
                textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.RangeNumber;
            }
            textboxClockSelect.Text = "0";
        }

        /// <summary>
        /// Same switch for the add-bell commission row.
        /// </summary>
        private void comboboxClockAddBell_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int x = 100;
            if (labClockAddBellRate == null)
                return;
            if (comboboxClockAddBell.SelectedIndex == 0)
            {
                labClockAddBellMoney.Visibility = Visibility.Visible;
                labClockAddBellRate.Visibility = Visibility.Collapsed;
                textboxClockAddBell.Max = null;
                textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.CommonNumber;
            }
            else
            {
                labClockAddBellMoney.Visibility = Visibility.Collapsed;
                labClockAddBellRate.Visibility = Visibility.Visible;
                textboxClockAddBell.Max = x;
                textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.RangeNumber;
            }
            textboxClockAddBell.Text = "0";
        }

        /// <summary>
        /// 批量保存选中项目信息
        /// </summary>  
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // With no items the handler returns without saving, sending anything or closing the
            // window.
            if (serverItemList == null || serverItemList.Count == 0)
                return;
            // Holds the single payload sent to the web service; it is filled from the first item
            // only.
            Dictionary<string, object> list = new Dictionary<string, object>();
            foreach (var child in serverItemList)
            {
                // Every flag is stored as 1 when its box is checked and 0 otherwise, so an
                // unchecked or indeterminate (null) box both give 0. Every item receives the same
                // flags, overwriting what it had before.
                child.i_edit_price_sale = checkBoxEditPrice.IsChecked == true ? 1 : 0;
                child.i_rebate_sale = checkBoxTebate.IsChecked == true ? 1 : 0;
                child.i_select_emp = checkboxSelectTechnician.IsChecked == true ? 1 : 0;
                child.i_txy_tc_modify = checkboxModifyTc.IsChecked == true ? 1 : 0;
                child.i_mem_zsmoney = checkboxMemZsMoney.IsChecked == true ? 1 : 0;
                child.i_derate_tickets_flag = checkboxDerateTickets.IsChecked == true ? 1 : 0;
                child.i_item_in_bells = checkboxParticipateinBell.IsChecked == true ? 1 : 0;
                child.i_synchronous_bzq = checkboxSynchronousBZQ.IsChecked == true ? 1 : 0;
                child.i_zdxf = checkboxZuiDiXiaoFei.IsChecked == true ? 1 : 0;
                child.i_cost_premise = checkboxCostPremise.IsChecked == true ? 1 : 0;
                child.i_kq_dstx = ZenrarenCheckBoxDaoshiTX.IsChecked == true ? 1 : 0;
                // The reminder time is taken from the remind-time box and turned into an integer
                // with Convert.ToInt32.
                child.i_dstx_time = Convert.ToInt32(txtRemindTime.InputValue);
                child.i_kq_yybb = ZenrarenCheckBoxVoiceRemind.IsChecked == true ? 1 : 0;
                // A commission row is written only when its box has text. An empty box leaves each
                // item's existing type and value unchanged. The stored type is the combo index (0
                // = amount, otherwise percentage).
                if (!string.IsNullOrEmpty(textboxfzdk.Text))
                {
                    child.i_fzdktc_type = comboBoxfzdk.SelectedIndex;
                    child.f_fzdktc_params = textboxfzdk.InputValue;
                }
                if (!string.IsNullOrEmpty(textboxzdk.Text))
                {
                    child.i_zdktc_type = comboboxzdk.SelectedIndex;
                    child.f_zdktc_params = textboxzdk.InputValue;

                }
                if (!string.IsNullOrEmpty(textboxOvertime.Text))
                {
                    child.i_overtime_tc_type = comboboxOvertime.SelectedIndex;
                    child.f_overtime_params = textboxOvertime.InputValue;
                }
                if (!string.IsNullOrEmpty(textboxCallClock.Text))
                {
                    child.i_call_type = comboboxCallClock.SelectedIndex;
                    child.f_call_params = textboxCallClock.InputValue;
                }
                if (!string.IsNullOrEmpty(textboxClockSelect.Text))
                {
                    child.i_select_type = comboboxClockSelect.SelectedIndex;
                    child.f_select_params = textboxClockSelect.InputValue;

                }
                if(!string.IsNullOrEmpty(textboxClockAddBell.Text))
                {
                    child.i_addbell_type = comboboxClockAddBell.SelectedIndex;
                    child.f_addbell_params = textboxClockAddBell.InputValue;
                }
                // When member-price modification is checked, any member price equal to 0 is filled
                // with the retail price and non-zero prices are left alone. Example: retail 88,
                // price1 0, price2 70 gives price1 88 and price2 70.
                if (checkboxMemModify.IsChecked == true)
                {
                    if (child.f_mem_price1 == 0)
                        child.f_mem_price1 = child.f_retail_price;
                    if (child.f_mem_price2 == 0)
                        child.f_mem_price2 = child.f_retail_price;
                    if (child.f_mem_price3 == 0)
                        child.f_mem_price3 = child.f_retail_price;
                }
                // Each item is saved locally one by one, before and apart from the single web call
                // made after the loop.
                GoodsManagement.Instance.UpdateServiceItem(child); //关联更新
                // This is a reference comparison, so the payload is filled once, from the first
                // item. That is enough because every item was given the same form values; member
                // prices differ per item and are not sent.
                if (child == serverItemList[0])
                {
                    // The scode and typeNo identify which batch the server should apply the
                    // settings to.
                    list.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
                    list.Add("typeNo", typeNo);
                    list.Add("i_edit_price_sale", child.i_edit_price_sale);
                    list.Add("i_rebate_sale", child.i_rebate_sale);
                    list.Add("i_select_emp", child.i_select_emp);
                    list.Add("i_txy_tc_modify", child.i_txy_tc_modify);
                    list.Add("i_mem_zsmoney", child.i_mem_zsmoney);
                    list.Add("i_derate_tickets_flag", child.i_derate_tickets_flag);
                    list.Add("i_item_in_bells", child.i_item_in_bells);
                    list.Add("i_synchronous_bzq", child.i_synchronous_bzq);
                    list.Add("i_zdxf", child.i_zdxf);
                    list.Add("i_cost_premise", child.i_cost_premise);
                    list.Add("i_kq_dstx", child.i_kq_dstx);
                    list.Add("i_dstx_time", child.i_dstx_time);
                    list.Add("i_kq_yybb", child.i_kq_yybb);

                    // The same empty-text checks as above decide which commission fields go into
                    // the payload, so the server only gets the rows that were written to the
                    // items.
                    if (!string.IsNullOrEmpty(textboxfzdk.Text))
                    {
                        list.Add("i_fzdktc_type", child.i_fzdktc_type);
                        // The nullable value is formatted with two decimals, for example 12.5
                        // becomes "12.50".
                        list.Add("f_fzdktc_params", child.f_fzdktc_params.Value.ToString("0.00"));
                    }
                    if (!string.IsNullOrEmpty(textboxzdk.Text))
                    {
                        list.Add("i_zdktc_type", child.i_zdktc_type);
                        list.Add("f_zdktc_params", child.f_zdktc_params.Value.ToString("0.00"));
                    }
                    if (!string.IsNullOrEmpty(textboxOvertime.Text))
                    {
                        list.Add("i_overtime_tc_type", child.i_overtime_tc_type);
                        list.Add("f_overtime_params", child.f_overtime_params.Value.ToString("0.00"));
                    }
                    if (!string.IsNullOrEmpty(textboxCallClock.Text))
                    {
                        list.Add("i_call_type", child.i_call_type);
                        list.Add("f_call_params", child.f_call_params.Value.ToString("0.00"));
                    }
                    if (!string.IsNullOrEmpty(textboxClockSelect.Text))
                    {
                        list.Add("i_select_type", child.i_select_type);
                        list.Add("f_select_params", child.f_select_params.Value.ToString("0.00"));
                    }
                    if (!string.IsNullOrEmpty(textboxClockAddBell.Text))
                    {
                        list.Add("i_addbell_type", child.i_addbell_type);
                        list.Add("f_addbell_params", child.f_addbell_params.Value.ToString("0.00"));
                    }

                    // The current user's key and name are sent along with the change.
                    list.Add("userPk", PublicVariables.CurrentUser.pk);
                    list.Add("userName", PublicVariables.CurrentUser.v_name);
                    // Only a 1/0 flag tells the server whether member prices were filled; the
                    // filled prices themselves are not included.
                    list.Add("modifyMemPrice", checkboxMemModify.IsChecked == true ? 1 : 0);
                }
            }
            // The payload is serialized once after all items are saved, and the window closes
            // right after sending it.
            var jsonString = JsonHelper.ToJson(list);
            WebServiceManager.Instance.BatchUpdateServiceInfo(jsonString);
            Close();
        }



        /// <summary>
        /// 加载窗体时根据参数是否启用义工提成改变某些控件的禁用状态
        /// </summary>
        private void Fix()
        {
            // 2 is the default used when the parameter is missing, and it keeps all commission
            // rows editable.
            int dutyCommissionOnAll = 2;

            string strTemp = EmployeeParameterSetting.GetStaffManagerSettingForKey(
                                   EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
            if (strTemp != null)
            {
                // int.Parse throws on text that is not a number. Since Fix is called inside the
                // try in Window_Loaded, that exception is logged there.
                dutyCommissionOnAll = int.Parse(strTemp);
            }

            // Any value other than 2 disables all six commission combo boxes and number boxes.
            // Disabling only stops editing: the boxes keep their text, and the save handler still
            // reads them.
            if (dutyCommissionOnAll != 2)
            {
                comboBoxfzdk.IsEnabled = false;
                textboxfzdk.IsEnabled = false;

                comboboxzdk.IsEnabled = false;
                textboxzdk.IsEnabled = false;

                comboboxOvertime.IsEnabled = false;
                textboxOvertime.IsEnabled = false;

                comboboxCallClock.IsEnabled = false;
                textboxCallClock.IsEnabled = false;

                comboboxClockSelect.IsEnabled = false;
                textboxClockSelect.IsEnabled = false;

                comboboxClockAddBell.IsEnabled = false;
                textboxClockAddBell.IsEnabled = false;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The current software version decides which options appear and what one checkbox
                // says; versions not listed here keep the layout from the XAML.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    // The common version hides the bell options and relabels the technician
                    // checkbox.
                    case GarviTro.VersionManager.SoftVersionType.Common:
                        //普通版本
                        this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;//项目报钟
                        this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;//同步报钟器
                        this.checkboxSelectTechnician.Content = "手工工资";
                        break;
                    // This version also hides the minimum-consumption option.
                    case SoftVersionType.ManicurePedicureLliabrary:
                        //美甲/美足图书馆版本
                        this.checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;//项目最低消费
                        this.checkboxSelectTechnician.Content = "手工工资";
                        this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;//项目报钟
                        this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;//同步报钟器
                        break;
                    // This version also hides the derate-ticket option.
                    case SoftVersionType.StandardWithFinancialManagement:
                        //专业标准版专业标准版
                        this.checkboxDerateTickets.Visibility = Visibility.Collapsed;//减免券
                        this.checkboxParticipateinBell.Visibility = Visibility.Collapsed;//项目报钟
                        this.checkboxSynchronousBZQ.Visibility = Visibility.Collapsed;//同步报钟器
                        this.checkboxZuiDiXiaoFei.Visibility = Visibility.Collapsed;//项目最低消费
                        this.checkboxSelectTechnician.Content = "手工工资";
                        break;
                    // These three versions share one branch: the cost-premise option is hidden,
                    // and the call-clock, select-clock and add-bell panels are shown.
                    case SoftVersionType.FootMassage:
                    case SoftVersionType.SoftVersionTypeBathCenter:
                    case SoftVersionType.HealthClub:
                        this.checkboxCostPremise.Visibility = Visibility.Collapsed;//项目成本单价                 
                        this.wpCallClock.Visibility = Visibility.Visible;//呼钟
                        this.wpSelectClock.Visibility = Visibility.Visible;//点钟
                        this.wpAddBellClock.Visibility = Visibility.Visible;//加钟
                        break;
                }
                // Fix runs after the version layout and inside the same try, so an exception in
                // the switch also skips Fix, leaving the commission rows enabled.
                this.Fix();
            }
            catch (Exception ex)
            {
                // The log message uses the inner exception's message when there is one, and the
                // exception's own message otherwise; the full exception is logged as well.
                var inner = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(BatchUpdateService), "加载批量修改窗体记录日志异常。 " + inner, ex);
            }
        }
    }
}

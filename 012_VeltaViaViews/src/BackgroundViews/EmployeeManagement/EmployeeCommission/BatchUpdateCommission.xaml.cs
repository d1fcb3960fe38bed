/*
 * Collects one set of commission settings in a window, writes it onto every entry of
 * EmployeeItemDataLists, persists each entry, logs the change and uploads it. Nothing in the
 * window fills the public fields SelectEmployeeData, SelectDutyData and EmployeeItemDataLists, so
 * the caller must assign them before saving. On load all six commission inputs start at 0, and for
 * two software versions the call, select and add-bell rows are shown. For each commission kind, a
 * combo box chooses fixed money (index 0) or a percentage, and its handler switches the input's
 * type and limit and clears it. Saving stores the chosen mode and value in every entry, then logs,
 * uploads from the first entry and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.StaticVariables;
using BelleRa.Model;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// BatchUpdateCommission.xaml 的交互逻辑
    /// </summary>
    public partial class BatchUpdateCommission : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 被点击的员工对象
        /// </summary>
        public GarviTro.emp_staff_info SelectEmployeeData;
        /// <summary>
        /// 选中的职务对象
        /// </summary>
        public GarviTro.base_duty_info SelectDutyData;
        /// <summary>
        /// 员工抽成Item数据列表
        /// </summary>
        public ObservableCollection<GarviTro.emp_goods_push_money> EmployeeItemDataLists;

        /// <summary>
        /// 区分卡
        /// </summary>
        private string StaffCommisionDifferentiateDivideCard;

        public BatchUpdateCommission()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once the window has loaded, so every named control exists by the time the panels
        /// and inputs are set here.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The setting, the panel setup and the zero defaults share one try block, so a
                // failure while reading the setting also skips the two steps after it.
                StaffCommisionDifferentiateDivideCard = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
                SetCommissionPanel();
                // Starting each input at "0" means any kind the user leaves untouched is saved as
                // 0 money or 0 percent rather than as an empty value.
                textboxfzdk.Text = "0";
                textboxzdk.Text = "0";
                textboxOvertime.Text = "0";
                textboxCallClock.Text = "0";
                textboxClockSelect.Text = "0";
                textboxClockAddBell.Text = "0";
            }
            catch (Exception exception)
            {
                // Takes the inner exception's message when there is one; the full exception object
                // is still passed to the error log.
                string error = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(BatchUpdateCommission), "人员更新抽成出现错误：" + error, exception);
            }
        }

        /// <summary>
        /// MacDragonLowe and FootBathTechnicianDuty share one block that reveals the call-clock,
        /// select-clock and add-bell panels. SocialBallRoom, CashTicket and any other version leave
        /// those panels as the markup declares them. Saving still writes all six kinds whether or
        /// not a panel is visible, using the hidden inputs' values, which are 0 after load.
        /// </summary>
        private void SetCommissionPanel()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.SocialBallRoom:
                    break;
                case GarviTro.VersionManager.SoftVersionType.CashTicket:
                    break;
                case GarviTro.VersionManager.SoftVersionType.MacDragonLowe:
                case GarviTro.VersionManager.SoftVersionType.FootBathTechnicianDuty:
                    {
                        wpCallClock.Visibility = Visibility.Visible;
                        wpSelectClock.Visibility = Visibility.Visible;
                        wpAddBellClock.Visibility = Visibility.Visible;
                        break;
                    }
            }
        }


        /// <summary>
        /// 房费抽成
        /// </summary>
        private void ComboBoxfzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is fixed-money mode: the money label shows, the input takes decimals and has
            // no upper limit. Any other index is percentage mode: the rate label shows, the input
            // takes integers and is capped at maxValue, 100.
            int maxValue = 100;
            // Returns when the rate label is still null, which is the case if the event fires
            // while InitializeComponent has not yet created it; touching the controls below would
            // then throw a NullReferenceException.
            if (labfzdkRate == null)
                return;

            if (comboBoxfzdk.SelectedIndex == 0)
            {
                labfzdkMoney.Visibility = Visibility.Visible;
                labfzdkRate.Visibility = Visibility.Collapsed;
                textboxfzdk.Max = null;
                textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decmal;
            }
            else
            {
                labfzdkMoney.Visibility = Visibility.Collapsed;
                labfzdkRate.Visibility = Visibility.Visible;
                textboxfzdk.Max = maxValue;
                if (textboxfzdk.InputValue > 100)
                {
                    textboxfzdk.Text = "0";
                }
                textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Intenger;
            }
            // The text is reset to "0" after every switch, so a value typed in one mode never
            // carries over: 250 entered as money would otherwise become a 250 percent rate.
            textboxfzdk.Text = "0";
        }

        /// <summary>
        /// 钟点部/卡台抽成
        /// </summary>
        private void ComboBoxzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same money/percentage switch as the room-fee handler, applied to the zdk combo box,
            // labels and input.
            int maxValue = 100;
            if (labzdkRate == null)
                return;

            if (comboboxzdk.SelectedIndex == 0)
            {
                labzdkMoney.Visibility = Visibility.Visible;
                labzdkRate.Visibility = Visibility.Collapsed;
                textboxzdk.Max = null;
                textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decmal;
            }
            else
            {
                labzdkMoney.Visibility = Visibility.Collapsed;
                labzdkRate.Visibility = Visibility.Visible;
                textboxzdk.Max = maxValue;
                if (textboxzdk.InputValue > 100)
                {
                    textboxzdk.Text = "0";
                }
                textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Intenger;
            }
            // Cleared after either branch, so the zdk value always restarts at 0 when its mode
            // changes.
            textboxzdk.Text = "0";
        }



        /// <summary>
        /// 加班抽成
        /// </summary>
        private void ComboboxOvertime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same money/percentage switch as the room-fee handler, applied to the overtime
            // controls.
            int maxValue = 100;
            if (labOvertimeRate == null)
                return;
            if (comboboxOvertime.SelectedIndex == 0)
            {
                labOvertimeMoney.Visibility = Visibility.Visible;
                labOvertimeRate.Visibility = Visibility.Collapsed;
                textboxOvertime.Max = null;
                textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decmal;
            }
            else
            {
                labOvertimeMoney.Visibility = Visibility.Collapsed;
                labOvertimeRate.Visibility = Visibility.Visible;
                textboxOvertime.Max = maxValue;
                if (textboxOvertime.InputValue > 100)
                {
                    textboxOvertime.Text = "0";
                }
                textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Intenger;
            }
            // Cleared after either branch, so the overtime value always restarts at 0 when its
            // mode changes.
            textboxOvertime.Text = "0";
        }

        /// <summary>
        /// 叫钟抽成
        /// </summary>
        private void ComboboxCallClock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same money/percentage switch as the room-fee handler, applied to the call-clock
            // controls.
            int maxValue = 100;
            if (labCallClockRate == null)
                return;
            if (comboboxCallClock.SelectedIndex == 0)
            {
                labCallClockMoney.Visibility = Visibility.Visible;
                labCallClockRate.Visibility = Visibility.Collapsed;
                textboxCallClock.Max = null;
                textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decmal;
            }
            else
            {
                labCallClockMoney.Visibility = Visibility.Collapsed;
                labCallClockRate.Visibility = Visibility.Visible;
                textboxCallClock.Max = maxValue;
                if (textboxCallClock.InputValue > 100)
                {
                    textboxCallClock.Text = "0";
                }
                textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Intenger;
            }
            textboxCallClock.Text = "0";
        }

        /// <summary>
        /// 点钟抽成
        /// </summary>
        private void ComboboxClockSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same money/percentage switch as the room-fee handler, applied to the select-clock
            // controls.
            int maxValue = 100;
            if (labClockSelectRate == null)
                return;
            if (comboboxClockSelect.SelectedIndex == 0)
            {
                labClockSelectMoney.Visibility = Visibility.Visible;
                labClockSelectRate.Visibility = Visibility.Collapsed;
                textboxClockSelect.Max = null;
                textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decmal;
            }
            else
            {
                labClockSelectMoney.Visibility = Visibility.Collapsed;
                labClockSelectRate.Visibility = Visibility.Visible;
                textboxClockSelect.Max = maxValue;
                if (textboxClockSelect.InputValue > 100)
                {
                    textboxClockSelect.Text = "0";
                }
                textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Intenger;
            }
            textboxClockSelect.Text = "0";
        }

        /// <summary>
        /// 加钟抽成
        /// </summary>
        private void ComboboxClockAddBell_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same money/percentage switch as the room-fee handler, applied to the add-bell
            // controls.
            int maxValue = 100;
            if (labClockAddBellRate == null)
                return;
            if (comboboxClockAddBell.SelectedIndex == 0)
            {
                labClockAddBellMoney.Visibility = Visibility.Visible;
                labClockAddBellRate.Visibility = Visibility.Collapsed;
                textboxClockAddBell.Max = null;
                textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Decmal;
            }
            else
            {
                labClockAddBellMoney.Visibility = Visibility.Collapsed;
                labClockAddBellRate.Visibility = Visibility.Visible;
                textboxClockAddBell.Max = maxValue;
                textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Intenger;
            }
            // This unconditional reset is what keeps a value above 100 out of percentage mode
            // here, since the rate branch sets the cap but does not clear the text itself.
            textboxClockAddBell.Text = "0";
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // With a null or empty list the method returns at once: nothing is saved, logged or
            // uploaded, and the window stays open.
            if (EmployeeItemDataLists == null || EmployeeItemDataLists.Count <= 0)
            {
                return;
            }

            // Every entry receives the same values from the same controls; only fields this loop
            // does not assign, such as i_model_type, can differ between entries.
            foreach (var item in EmployeeItemDataLists)
            {
                /** 房费抽成**/
                item.i_fzdktc_type = comboBoxfzdk.SelectedIndex;
                // The combo index is stored as the type, and exactly one of the rate/money pair
                // takes the input while the other is zeroed. For example, money mode with 30 gives
                // money 30 and rate 0, and percentage mode with 15 gives rate 15 and money 0. The
                // five blocks below follow the same rule.
                if (comboBoxfzdk.SelectedIndex == 0)
                {
                    item.f_fzdktc_rato = 0;
                    item.f_fzdktc_money = textboxfzdk.InputValue;
                }
                else
                {
                    item.f_fzdktc_rato = textboxfzdk.InputValue;
                    item.f_fzdktc_money = 0;
                }
                /** 钟点抽成**/
                item.i_zdktc_type = comboboxzdk.SelectedIndex;
                if (comboboxzdk.SelectedIndex == 0)
                {
                    item.f_zdktc_rato = 0;
                    item.f_zdktc_money = textboxzdk.InputValue;
                }
                else
                {
                    item.f_zdktc_rato = textboxzdk.InputValue;
                    item.f_zdktc_money = 0;
                }
                /** 加班抽成**/
                item.i_jbtc_type = comboboxOvertime.SelectedIndex;
                if (comboboxOvertime.SelectedIndex == 0)
                {
                    item.f_jbtc_rato = 0;
                    item.f_jbtc_money = textboxOvertime.InputValue;
                }
                else
                {
                    item.f_jbtc_rato = textboxOvertime.InputValue;
                    item.f_jbtc_money = 0;
                }
                /** 叫钟抽成**/
                item.i_call_type = comboboxCallClock.SelectedIndex;
                if (comboboxCallClock.SelectedIndex == 0)
                {
                    item.f_call_rato = 0;
                    item.f_call_money = textboxCallClock.InputValue;
                }
                else
                {
                    item.f_call_rato = textboxCallClock.InputValue;
                    item.f_call_money = 0;
                }

                /** 点钟抽成 **/
                item.i_select_type = comboboxClockSelect.SelectedIndex;
                if (comboboxClockSelect.SelectedIndex == 0)
                {
                    item.f_select_rato = 0;
                    item.f_select_money = textboxClockSelect.InputValue;
                }
                else
                {
                    item.f_select_rato = textboxClockSelect.InputValue;
                    item.f_select_money = 0;
                }


                /** 加钟抽成**/
                item.i_addbell_type = comboboxClockAddBell.SelectedIndex;
                if (comboboxClockAddBell.SelectedIndex == 0)
                {
                    item.f_addbell_rato = 0;
                    item.f_addbell_money = textboxClockAddBell.InputValue;
                }
                else
                {
                    item.f_addbell_rato = textboxClockAddBell.InputValue;
                    item.f_addbell_money = 0;
                }
                // Each entry is persisted as soon as it is filled. If a call throws, the earlier
                // entries are already stored, and logging, upload and closing do not run.
                EmployeeManager.Instance.UpdateItemPushMoney(item);
            }

            //记录操作日志
            RecordOperateLogMessage();
            //上传服务器
            UploadCommission();
            // Closing comes last, so the window closes only if the log and the upload both return
            // without throwing.
            this.Close();
        }

        /// <summary>
        /// 操作日志记录
        /// </summary>
        private void RecordOperateLogMessage()
        {
            // SelectEmployeeData is dereferenced here whatever the entries' i_model_type is, so it
            // must be assigned even when the commission belongs to a duty.
            string messageStr = "批量修改 【" + SelectEmployeeData.v_name + "】 抽成设置：" + LanauageManager.GetStringByKey(Constants.Home_PersonalCenter_UploadingLogOperations, "[按日、月、季度]") + "   ";
            // Both branches append the same text, so the log records the value entered for this
            // kind but not the mode chosen for it; the same holds for every kind below.
            if (comboBoxfzdk.SelectedIndex == 0)
            {
                messageStr += "小费抽成(";
            }
            else
            {
                messageStr += "小费抽成(";
            }
            messageStr = messageStr + "：" + textboxfzdk.InputValue.ToString() + "%" + LanauageManager.GetStringByKey(Constants.下卡抽成, "下卡抽成") + "   ";
            if (comboboxzdk.SelectedIndex == 0)
            {
                messageStr += "小费抽成(";
            }
            else
            {
                messageStr += "小费抽成(";
            }
            messageStr = messageStr + "：" + textboxzdk.InputValue.ToString() + "%[加班抽成](";
            if (comboboxOvertime.SelectedIndex == 0)
            {
                messageStr += "小费抽成(";
            }
            else
            {
                messageStr += "小费抽成(";
            }
            messageStr = messageStr + "：" + textboxOvertime.InputValue.ToString();
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.SocialBallRoom || !(PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.CashTicket))
            {
                messageStr += "[叫钟抽成](";
                if (comboboxCallClock.SelectedIndex == 0)
                {
                    messageStr += "小费抽成(";
                }
                else
                {
                    messageStr += "小费抽成(";
                }
                messageStr = messageStr + "：" + textboxCallClock.InputValue.ToString() + "人民币/%[点钟抽成](";
                if (comboboxClockSelect.SelectedIndex == 0)
                {
                    messageStr += "小费抽成(";
                }
                else
                {
                    messageStr += "小费抽成(";
                }
                messageStr = messageStr + "：" + textboxClockSelect.InputValue.ToString() + "人民币/%[加钟抽成](";
                if (comboboxClockAddBell.SelectedIndex == 0)
                {
                    messageStr += "小费抽成(";
                }
                else
                {
                    messageStr += "小费抽成(";
                }
                messageStr = messageStr + "：" + textboxClockAddBell.InputValue.ToString();
            }

            // The operator named in the log is the signed-in user from
            // PublicVariables.CurrentUser, not the employee whose commission was changed.
            string message = string.Format("设置人员【 {0}({1})】操作:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, messageStr);
            SystemLogger.InsertLoggerToSystem("人员抽成", message, 0);
        }

        /// <summary>
        /// 上传服务器
        /// </summary>
        private void UploadCommission()
        {
            // Upload is skipped when the web service does not allow it or when there is nothing to
            // send; the local updates already made in the save handler stand either way.
            if (!WebServiceManager.Instance.isAllowUpload() || EmployeeItemDataLists == null || EmployeeItemDataLists.Count == 0)
            {
                return;
            }
            // Only the first entry is sent. The save handler wrote the same type, money and rate
            // values into every entry, so this one carries the batch's settings.
            var item = EmployeeItemDataLists[0];
            if (item == null)
                return;

            var dict = new Dictionary<string, object>();
            dict.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            dict.Add("ccode", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            // emp_pkid and emp_name identify the operator, the current user, while emp_code below
            // identifies whose commission was changed.
            dict.Add("emp_pkid", PublicVariables.CurrentUser.pk);
            dict.Add("emp_name", PublicVariables.CurrentUser.v_name);

            dict.Add("i_model_type", item.i_model_type);

            // When i_model_type is 1, emp_code is the duty's number and SelectDutyData must be
            // set. Any other value sends the selected employee's number instead.
            if (item.i_model_type == 1)
            {
                dict.Add("emp_code", SelectDutyData.v_no);
            }
            else
            {
                dict.Add("emp_code", SelectEmployeeData.v_no);
            }
            dict.Add("i_zdktc_type", item.i_zdktc_type);
            // The nullable amounts are read with .Value and formatted to two decimals in the
            // current culture, so 12.5 becomes "12.50" and a rate of 15 becomes "15.00". The save
            // handler has just assigned every one of them, so each holds a value here.
            dict.Add("f_zdktc_money", item.f_zdktc_money.Value.ToString("0.00"));
            dict.Add("f_zdktc_rato", item.f_zdktc_rato.Value.ToString("0.00"));


            dict.Add("i_fzdktc_type", item.i_fzdktc_type);
            dict.Add("f_fzdktc_money", item.f_fzdktc_money.Value.ToString("0.00"));
            dict.Add("f_fzdktc_rato", item.f_fzdktc_rato.Value.ToString("0.00"));


            dict.Add("i_jbtc_type", item.i_jbtc_type);
            dict.Add("f_jbtc_money", item.f_jbtc_money.Value.ToString("0.00"));
            dict.Add("f_jbtc_rato", item.f_jbtc_rato.Value.ToString("0.00"));

            dict.Add("i_call_type", item.i_call_type);
            dict.Add("f_call_money", item.f_call_money.Value.ToString("0.00"));
            dict.Add("f_call_rato", item.f_call_rato.Value.ToString("0.00"));

            dict.Add("i_select_type", item.i_select_type);
            dict.Add("f_select_money", item.f_select_money.Value.ToString("0.00"));
            dict.Add("f_select_rato", item.f_select_rato.Value.ToString("0.00"));

            dict.Add("i_addbell_type", item.i_addbell_type);
            dict.Add("f_addbell_money", item.f_addbell_money.Value.ToString("0.00"));
            dict.Add("f_addbell_rato", item.f_addbell_rato.Value.ToString("0.00"));
            // The whole dictionary is serialized to a single JSON string and handed to
            // BatchEmpUpdateServerCommission in one call.
            var str = JsonHelper.ToJson(dict);
            WebServiceManager.Instance.BatchEmpUpdateServerCommission(str);
        }


    }
}

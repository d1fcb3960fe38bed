/*
 * Applies one set of commission values to every item in EmployeeItemDataLists. The caller fills
 * that list, plus SelectEmployeeData or SelectDutyData, before the window is used. Twelve combo
 * box and text box pairs each choose between a fixed amount (index 0) and a rate capped at 100.
 * One set covers the plain commissions; a second "hk" set is written only when the divide-card
 * setting read on load equals "1". Saving runs in a fixed order: each item is filled and stored,
 * two log entries are written, the first item is sent to the server when uploads are allowed, and
 * the window closes. The software version decides on load which extra panels show and how tall the
 * window is.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using FenteTia.Template;
using VeltaVia.Modules.LogManager;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.StaticVariables;
using System.Collections.ObjectModel;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    public partial class BatchUpdateCommissions : WindowBase
    {
        #region 变量

        /// <summary>
        /// 选择的员工
        /// </summary>
        public emp_staff_info SelectEmployeeData;

        /// <summary>
        /// 选择的岗位
        /// </summary>
        public base_duty_info SelectDutyData;

        /// <summary>
        /// 员工Item数据
        /// </summary>
        public ObservableCollection<emp_goods_push_money> EmployeeItemDataLists;

        /// <summary>
        /// 分卡方式
        /// </summary>
        string hi_staff_commission_differentiate_divide_card;

        #endregion

        #region 方法

        public BatchUpdateCommissions()
        {
            // If a combo box raises SelectionChanged while this runs, controls declared later may
            // not exist yet; the null label checks at the top of each handler guard against that.
            InitializeComponent();
        }

        /// <summary>
        /// 分卡提成选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxfzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This cap is applied to the text box only in rate mode; money mode sets Max back to
            // null, so the 100 no longer applies.
            int max = 100;
            // Returns before touching any control while the rate label is still null, so the
            // handler does nothing if it fires before all the window's controls are created.
            if (labfzdkRate == null)
            {
                return;
            }
            // Index 0 means a fixed amount; any other index, including -1 when nothing is
            // selected, is treated as a rate. saveDatabase and AddLog use the same test, so all
            // three must stay in step if the combo box items change.
            if (this.comboBoxfzdk.SelectedIndex == 0)
            {
                this.labfzdkMoney.Visibility = Visibility.Visible;
                this.labfzdkRate.Visibility = Visibility.Hidden;
                // Clearing Max removes the 100 cap a previous rate selection set, so money amounts
                // above 100 can be typed.
                this.textboxfzdk.Max = null;
                this.textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labfzdkMoney.Visibility = Visibility.Hidden;
                this.labfzdkRate.Visibility = Visibility.Visible;
                // Rates are capped at 100, e.g. a 12 percent commission is typed as 12.
                this.textboxfzdk.Max = (Decimal)max;
                this.textboxfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the value on every switch so a number typed for one mode is not carried into
            // the other; for example, 250 typed as money would exceed the 100 cap once the box
            // becomes a rate.
            this.textboxfzdk.Text = "0";

        }

        /// <summary>
        /// 正定卡提成选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Same null guard as the fzdk handler, keyed on labzdkRate.
            if (labzdkRate == null)
            {
                return;
            }
            // Index 0 shows the money label and lifts the cap; otherwise the rate label shows and
            // Max becomes 100. This matches how saveDatabase fills i_zdktc_type and picks the rate
            // or money field.
            if (this.comboboxzdk.SelectedIndex == 0)
            {
                this.labzdkMoney.Visibility = Visibility.Visible;
                this.labzdkRate.Visibility = Visibility.Hidden;
                this.textboxzdk.Max = null;
                this.textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labzdkMoney.Visibility = Visibility.Hidden;
                this.labzdkRate.Visibility = Visibility.Visible;
                this.textboxzdk.Max = (Decimal)max;
                this.textboxzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Zeroed on every change so the stored value always belongs to the mode now shown.
            this.textboxzdk.Text = "0";
        }

        /// <summary>
        /// 加班提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxOvertime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Skips the handler until labOvertimeRate exists.
            if (labOvertimeRate == null)
            {
                return;
            }
            // The index chosen here becomes i_jbtc_type in saveDatabase: 0 stores f_jbtc_money,
            // anything else stores f_jbtc_rato.
            if (this.comboboxOvertime.SelectedIndex == 0)
            {
                this.labOvertimeMoney.Visibility = Visibility.Visible;
                this.labOvertimeRate.Visibility = Visibility.Hidden;
                this.textboxOvertime.Max = null;
                this.textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labOvertimeMoney.Visibility = Visibility.Hidden;
                this.labOvertimeRate.Visibility = Visibility.Visible;
                this.textboxOvertime.Max = (Decimal)max;
                this.textboxOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the overtime value whenever the mode changes.
            this.textboxOvertime.Text = "0";
        }

        /// <summary>
        /// 叫钟提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxCallClock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labCallClockRate is created.
            if (labCallClockRate == null)
            {
                return;
            }
            // This pair's panel is made visible by initSoftView only for T2Pub and T5Pub. The mode
            // still drives i_call_type and the call money or rate when saving.
            if (this.comboboxCallClock.SelectedIndex == 0)
            {
                this.labCallClockMoney.Visibility = Visibility.Visible;
                this.labCallClockRate.Visibility = Visibility.Hidden;
                this.textboxCallClock.Max = null;
                this.textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labCallClockMoney.Visibility = Visibility.Hidden;
                this.labCallClockRate.Visibility = Visibility.Visible;
                this.textboxCallClock.Max = (Decimal)max;
                this.textboxCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the call value whenever the mode changes.
            this.textboxCallClock.Text = "0";
        }

        /// <summary>
        /// 指定钟提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxClockSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labClockSelectRate is created.
            if (labClockSelectRate == null)
            {
                return;
            }
            // Index 0 is money with no cap; any other index is a rate capped at 100. saveDatabase
            // stores it as i_select_type.
            if (this.comboboxClockSelect.SelectedIndex == 0)
            {
                this.labClockSelectMoney.Visibility = Visibility.Visible;
                this.labClockSelectRate.Visibility = Visibility.Hidden;
                this.textboxClockSelect.Max = null;
                this.textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labClockSelectMoney.Visibility = Visibility.Hidden;
                this.labClockSelectRate.Visibility = Visibility.Visible;
                this.textboxClockSelect.Max = (Decimal)max;
                this.textboxClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the select value whenever the mode changes.
            this.textboxClockSelect.Text = "0";
        }

        /// <summary>
        /// 钟加钟钟提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxClockAddBell_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labClockAddBellRate is created.
            if (labClockAddBellRate == null)
            {
                return;
            }
            // The mode chosen here feeds i_addbell_type; saveDatabase zeroes whichever of the
            // money and rate fields is not in use.
            if (this.comboboxClockAddBell.SelectedIndex == 0)
            {
                this.labClockAddBellMoney.Visibility = Visibility.Visible;
                this.labClockAddBellRate.Visibility = Visibility.Hidden;
                this.textboxClockAddBell.Max = null;
                this.textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labClockAddBellMoney.Visibility = Visibility.Hidden;
                this.labClockAddBellRate.Visibility = Visibility.Visible;
                this.textboxClockAddBell.Max = (Decimal)max;
                this.textboxClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the add-bell value whenever the mode changes.
            this.textboxClockAddBell.Text = "0";
        }

        /// <summary>
        /// 货款分卡提成选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxhkfzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // First of the six hk handlers; they mirror the plain ones, but their values are
            // stored only when the divide-card setting is "1".
            if (labhkfzdkRate == null)
            {
                return;
            }
            // Index 0 is money, any other index is a rate capped at 100, and saveDatabase stores
            // it as i_hk_fzdktc_type.
            if (this.comboBoxhkfzdk.SelectedIndex == 0)
            {
                this.labhkfzdkMoney.Visibility = Visibility.Visible;
                this.labhkfzdkRate.Visibility = Visibility.Hidden;
                this.textboxhkfzdk.Max = null;
                this.textboxhkfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labhkfzdkMoney.Visibility = Visibility.Hidden;
                this.labhkfzdkRate.Visibility = Visibility.Visible;
                this.textboxhkfzdk.Max = (Decimal)max;
                this.textboxhkfzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the hk fzdk value whenever the mode changes.
            this.textboxhkfzdk.Text = "0";
        }

        /// <summary>
        /// 正钟钟货款提成选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxhkzdk_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labhkzdkRate is created.
            if (labhkzdkRate == null)
            {
                return;
            }
            // Drives i_hk_zdktc_type and the choice between f_hk_zdktc_money and f_hk_zdktc_rato.
            if (this.comboboxhkzdk.SelectedIndex == 0)
            {
                this.labhkzdkMoney.Visibility = Visibility.Visible;
                this.labhkzdkRate.Visibility = Visibility.Hidden;
                this.textboxhkzdk.Max = null;
                this.textboxhkzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labhkzdkMoney.Visibility = Visibility.Hidden;
                this.labhkzdkRate.Visibility = Visibility.Visible;
                this.textboxhkzdk.Max = (Decimal)max;
                this.textboxhkzdk.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the hk zdk value whenever the mode changes.
            this.textboxhkzdk.Text = "0";
        }

        /// <summary>
        /// 货款加班提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxhkOvertime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labhkOvertimeRate is created.
            if (labhkOvertimeRate == null)
            {
                return;
            }
            // Drives i_hk_jbtc_type; a rate is capped at 100, money has no cap.
            if (this.comboboxhkOvertime.SelectedIndex == 0)
            {
                this.labhkOvertimeMoney.Visibility = Visibility.Visible;
                this.labhkOvertimeRate.Visibility = Visibility.Hidden;
                this.textboxhkOvertime.Max = null;
                this.textboxhkOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labhkOvertimeMoney.Visibility = Visibility.Hidden;
                this.labhkOvertimeRate.Visibility = Visibility.Visible;
                this.textboxhkOvertime.Max = (Decimal)max;
                this.textboxhkOvertime.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the hk overtime value whenever the mode changes.
            this.textboxhkOvertime.Text = "0";
        }

        /// <summary>
        ///叫钟提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxhkCallClock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labhkCallClockRate is created.
            if (labhkCallClockRate == null)
            {
                return;
            }
            // Its panel, wphkCallClock, is shown only for T2Pub and T5Pub; the mode drives
            // i_hk_call_type.
            if (this.comboboxhkCallClock.SelectedIndex == 0)
            {
                this.labhkCallClockMoney.Visibility = Visibility.Visible;
                this.labhkCallClockRate.Visibility = Visibility.Hidden;
                this.textboxhkCallClock.Max = null;
                this.textboxhkCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labhkCallClockMoney.Visibility = Visibility.Hidden;
                this.labhkCallClockRate.Visibility = Visibility.Visible;
                this.textboxhkCallClock.Max = (Decimal)max;
                this.textboxhkCallClock.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the hk call value whenever the mode changes.
            this.textboxhkCallClock.Text = "0";
        }

        /// <summary>
        ///指定钟
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxhkClockSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labhkClockSelectRate is created.
            if (labhkClockSelectRate == null)
            {
                return;
            }
            // Drives i_hk_select_type and which of the two hk select fields receives the typed
            // value.
            if (this.comboboxhkClockSelect.SelectedIndex == 0)
            {
                this.labhkClockSelectMoney.Visibility = Visibility.Visible;
                this.labhkClockSelectRate.Visibility = Visibility.Hidden;
                this.textboxhkClockSelect.Max = null;
                this.textboxhkClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labhkClockSelectMoney.Visibility = Visibility.Hidden;
                this.labhkClockSelectRate.Visibility = Visibility.Visible;
                this.textboxhkClockSelect.Max = (Decimal)max;
                this.textboxhkClockSelect.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the hk select value whenever the mode changes.
            this.textboxhkClockSelect.Text = "0";
        }

        /// <summary>
        /// 钟加钟提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboboxhkClockAddBell_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int max = 100;
            // Guard against firing before labhkClockAddBellRate is created.
            if (labhkClockAddBellRate == null)
            {
                return;
            }
            // Drives i_hk_addbell_type; its panel, wphkAddBellClock, shows only for T2Pub and
            // T5Pub.
            if (this.comboboxhkClockAddBell.SelectedIndex == 0)
            {
                this.labhkClockAddBellMoney.Visibility = Visibility.Visible;
                this.labhkClockAddBellRate.Visibility = Visibility.Hidden;
                this.textboxhkClockAddBell.Max = null;
                this.textboxhkClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Money;
            }
            else
            {
                this.labhkClockAddBellMoney.Visibility = Visibility.Hidden;
                this.labhkClockAddBellRate.Visibility = Visibility.Visible;
                this.textboxhkClockAddBell.Max = (Decimal)max;
                this.textboxhkClockAddBell.InputBoxType = FenteTia.Controls.TextBoxs.InputType.Rate;
            }
            // Resets the hk add-bell value whenever the mode changes.
            this.textboxhkClockAddBell.Text = "0";
        }
        #region 保存按钮

        /// <summary>
        /// 保存按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty list returns at once and the window stays open, so nothing is
            // stored, logged or uploaded.
            if (this.EmployeeItemDataLists == null || this.EmployeeItemDataLists.Count == 0)
            {
                return;
            }
            // Order matters: saveDatabase writes the on-screen values into the items, and
            // updateEmpCommissionToServer reads them back from the first item, so uploading before
            // saving would send the old values.
            this.saveDatabase();
            // AddLog reads SelectEmployeeData.v_name, so the caller must set SelectEmployeeData
            // before Save is clicked.
            this.AddLog();
            this.updateEmpCommissionToServer();
            this.Close();
        }

        /// <summary>
        /// 保存入库
        /// </summary>
        private void saveDatabase()
        {
            // Repeats the caller's list check so the method does nothing when called with no
            // items.
            if (this.EmployeeItemDataLists != null && this.EmployeeItemDataLists.Count > 0)
            {
                // Every item receives identical values, so any per-item differences in these
                // fields are overwritten.
                foreach (emp_goods_push_money item in this.EmployeeItemDataLists)
                {
                    // The type field stores the raw SelectedIndex, and the unused field of each
                    // pair is set to 0. Example: index 1 with 15 typed stores type 1, rate 15,
                    // money 0; index 0 with 30 stores type 0, rate 0, money 30.
                    item.i_fzdktc_type = this.comboBoxfzdk.SelectedIndex;
                    if (this.comboBoxfzdk.SelectedIndex == 0)
                    {
                        item.f_fzdktc_rato = 0;
                        item.f_fzdktc_money = this.textboxfzdk.InputValue;
                    }
                    else
                    {
                        item.f_fzdktc_rato = this.textboxfzdk.InputValue;
                        item.f_fzdktc_money = 0;
                    }

                    item.i_zdktc_type = this.comboboxzdk.SelectedIndex;
                    if (this.comboboxzdk.SelectedIndex == 0)
                    {
                        item.f_zdktc_rato = 0;
                        item.f_zdktc_money = this.textboxzdk.InputValue;
                    }
                    else
                    {
                        item.f_zdktc_rato = this.textboxzdk.InputValue;
                        item.f_zdktc_money = 0;
                    }

                    item.i_jbtc_type = this.comboboxOvertime.SelectedIndex;
                    if (this.comboboxOvertime.SelectedIndex == 0)
                    {
                        item.f_jbtc_rato = 0;
                        item.f_jbtc_money = this.textboxOvertime.InputValue;
                    }
                    else
                    {
                        item.f_jbtc_rato = this.textboxOvertime.InputValue;
                        item.f_jbtc_money = 0;
                    }

                    item.i_call_type = this.comboboxCallClock.SelectedIndex;
                    if (this.comboboxCallClock.SelectedIndex == 0)
                    {
                        item.f_call_rato = 0;
                        item.f_call_money = this.textboxCallClock.InputValue;
                    }
                    else
                    {
                        item.f_call_rato = this.textboxCallClock.InputValue;
                        item.f_call_money = 0;
                    }

                    item.i_select_type = this.comboboxClockSelect.SelectedIndex;
                    if (this.comboboxClockSelect.SelectedIndex == 0)
                    {
                        item.f_select_rato = 0;
                        item.f_select_money = this.textboxClockSelect.InputValue;
                    }
                    else
                    {
                        item.f_select_rato = this.textboxClockSelect.InputValue;
                        item.f_select_money = 0;
                    }

                    item.i_addbell_type = this.comboboxClockAddBell.SelectedIndex;
                    if (this.comboboxClockAddBell.SelectedIndex == 0)
                    {
                        item.f_addbell_rato = 0;
                        item.f_addbell_money = this.textboxClockAddBell.InputValue;
                    }
                    else
                    {
                        item.f_addbell_rato = this.textboxClockAddBell.InputValue;
                        item.f_addbell_money = 0;
                    }
                    // The hk fields are written only when the setting read in Window_Loaded is
                    // exactly "1". For any other value, including null if loading failed before it
                    // was read, the items keep the hk values they already had.
                    if (this.hi_staff_commission_differentiate_divide_card == "1")
                    {
                        item.i_hk_fzdktc_type = this.comboBoxhkfzdk.SelectedIndex;
                        if (this.comboBoxhkfzdk.SelectedIndex == 0)
                        {
                            item.f_hk_fzdktc_rato = 0;
                            item.f_hk_fzdktc_money = this.textboxhkfzdk.InputValue;
                        }
                        else
                        {
                            item.f_hk_fzdktc_rato = this.textboxhkfzdk.InputValue;
                            item.f_hk_fzdktc_money = 0;
                        }

                        item.i_hk_zdktc_type = this.comboboxhkzdk.SelectedIndex;
                        if (this.comboboxhkzdk.SelectedIndex == 0)
                        {
                            item.f_hk_zdktc_rato = 0;
                            item.f_hk_zdktc_money = this.textboxhkzdk.InputValue;
                        }
                        else
                        {
                            item.f_hk_zdktc_rato = this.textboxhkzdk.InputValue;
                            item.f_hk_zdktc_money = 0;
                        }

                        item.i_hk_jbtc_type = this.comboboxhkOvertime.SelectedIndex;
                        if (this.comboboxhkOvertime.SelectedIndex == 0)
                        {
                            item.f_hk_jbtc_rato = 0;
                            item.f_hk_jbtc_money = this.textboxhkOvertime.InputValue;
                        }
                        else
                        {
                            item.f_hk_jbtc_rato = this.textboxhkOvertime.InputValue;
                            item.f_hk_jbtc_money = 0;
                        }

                        item.i_hk_call_type = this.comboboxhkCallClock.SelectedIndex;
                        if (this.comboboxhkCallClock.SelectedIndex == 0)
                        {
                            item.f_hk_call_rato = 0;
                            item.f_hk_call_money = this.textboxhkCallClock.InputValue;
                        }
                        else
                        {
                            item.f_hk_call_rato = this.textboxhkCallClock.InputValue;
                            item.f_hk_call_money = 0;
                        }

                        item.i_hk_select_type = this.comboboxhkClockSelect.SelectedIndex;
                        if (this.comboboxhkClockSelect.SelectedIndex == 0)
                        {
                            item.f_hk_select_rato = 0;
                            item.f_hk_select_money = this.textboxhkClockSelect.InputValue;
                        }
                        else
                        {
                            item.f_hk_select_rato = this.textboxhkClockSelect.InputValue;
                            item.f_hk_select_money = 0;
                        }

                        item.i_hk_addbell_type = this.comboboxhkClockAddBell.SelectedIndex;
                        if (this.comboboxhkClockAddBell.SelectedIndex == 0)
                        {
                            item.f_hk_addbell_rato = 0;
                            item.f_hk_addbell_money = this.textboxhkClockAddBell.InputValue;
                        }
                        else
                        {
                            item.f_hk_addbell_rato = this.textboxhkClockAddBell.InputValue;
                            item.f_hk_addbell_money = 0;
                        }
                    }

                    // Stores each item right after it is filled, one call per item inside the
                    // loop.
                    EmployeeManager.Instance.UpdateItemPushMoney(item);
                }
            }
        }

       
        /// <summary>
        /// 添加日志
        /// </summary>
        private void AddLog()
        {
            // Builds the first log entry from the plain pairs. Each part is the fixed or real
            // label chosen by the same index-0 test, a full-width colon, and the typed value.
            string colValue = "修改员工" + this.SelectEmployeeData.v_name + "Item提成:(";
            if (this.comboBoxfzdk.SelectedIndex == 0)
            {
                colValue += LanauageManager.GetStringByKey("d_Fix", "d_Deposit");
            }
            else
            {
                colValue += LanauageManager.GetStringByKey("d_Real", "d_Strike");
            }
            // Only the fzdk part gets the extra Strikethgrough text before its comma.
            colValue = colValue + "：" + this.textboxfzdk.InputValue.ToString() + LanauageManager.GetStringByKey("DepositManager", "Strikethgrough") + ",";
            if (this.comboboxzdk.SelectedIndex == 0)
            {
                colValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
            }
            else
            {
                colValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
            }
            colValue = colValue + "：" + this.textboxzdk.InputValue.ToString() + ",";
            if (this.comboboxOvertime.SelectedIndex == 0)
            {
                colValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
            }
            else
            {
                colValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
            }
            // Example on T3Pub: fzdk index 0 with 5 typed, zdk index 1 with 10 and overtime index
            // 0 with 0 give the prefix, the fixed label, "：5", the strikethrough text and a comma,
            // then the real label, "：10,", then the fixed label and "：0".
            colValue = colValue + "：" + this.textboxOvertime.InputValue.ToString();

            // The three clock parts are skipped for T3Pub and T4Pub, the versions for which
            // initSoftView leaves the clock panels as XAML sets them.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.T3Pub
                && PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.T4Pub)
            {
                // This comma separates the overtime part from the clock parts, which is why it is
                // added only inside this branch.
                colValue += ",";
                if (this.comboboxCallClock.SelectedIndex == 0)
                {
                    colValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
                }
                else
                {
                    colValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
                }
                colValue = colValue + "：" + this.textboxCallClock.InputValue.ToString() + ",";
                if (this.comboboxClockSelect.SelectedIndex == 0)
                {
                    colValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
                }
                else
                {
                    colValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
                }
                colValue = colValue + "：" + this.textboxClockSelect.InputValue.ToString() + ",";
                if (this.comboboxClockAddBell.SelectedIndex == 0)
                {
                    colValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
                }
                else
                {
                    colValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
                }
                colValue = colValue + "：" + this.textboxClockAddBell.InputValue.ToString();
            }
            // Wraps the details with the current operator's name and number.
            string text = string.Format("操作员：{0},操作员编号：{1},保存信息:{2}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, colValue);
            // Written under ConfigLogger with 0 as the last argument, the same call used for the
            // hk entry below.
            SystemLogger.InsertLoggerToSystem("ConfigLogger", text, 0);


            // The hk entry is built the same way from the hk controls and is logged regardless of
            // the divide-card setting.
            string hkcolValue = "修改员工" + this.SelectEmployeeData.v_name + "Item提成:(";

            if (this.comboBoxhkfzdk.SelectedIndex == 0)
            {
                hkcolValue += LanauageManager.GetStringByKey("d_Fix", "d_Deposit");
            }
            else
            {
                hkcolValue += LanauageManager.GetStringByKey("d_Real", "d_Strike");
            }
            // As in the first entry, only the fzdk part carries the strikethrough text.
            hkcolValue = hkcolValue + "：" + this.textboxhkfzdk.InputValue.ToString() + LanauageManager.GetStringByKey("DepositManager", "Strikethgrough") + ",";
            if (this.comboboxhkzdk.SelectedIndex == 0)
            {
                hkcolValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
            }
            else
            {
                hkcolValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
            }
            hkcolValue = hkcolValue + "：" + this.textboxhkzdk.InputValue.ToString() + ",";
            if (this.comboboxhkOvertime.SelectedIndex == 0)
            {
                hkcolValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
            }
            else
            {
                hkcolValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
            }
            hkcolValue = hkcolValue + "：" + this.textboxhkOvertime.InputValue.ToString();

            // Same version rule as the first entry: the hk clock parts are left out for T3Pub and
            // T4Pub.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.T3Pub
                && PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.T4Pub)
            {
                hkcolValue += ",";
                if (this.comboboxhkCallClock.SelectedIndex == 0)
                {
                    hkcolValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
                }
                else
                {
                    hkcolValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
                }
                hkcolValue = hkcolValue + "：" + this.textboxhkCallClock.InputValue.ToString() + ",";
                if (this.comboboxhkClockSelect.SelectedIndex == 0)
                {
                    hkcolValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
                }
                else
                {
                    hkcolValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
                }
                hkcolValue = hkcolValue + "：" + this.textboxhkClockSelect.InputValue.ToString() + ",";
                if (this.comboboxhkClockAddBell.SelectedIndex == 0)
                {
                    hkcolValue += (LanauageManager.GetStringByKey("d_Fix", "d_Deposit"));
                }
                else
                {
                    hkcolValue += (LanauageManager.GetStringByKey("d_Real", "d_Strike"));
                }
                hkcolValue = hkcolValue + "：" + this.textboxhkClockAddBell.InputValue.ToString();
            }
            // Same format as the first entry, so both lines name the operator who saved.
            string hktext = string.Format("操作员：{0},操作员编号：{1},保存信息:{2}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, hkcolValue);
            // A second, separate log line; each save therefore writes two entries.
            SystemLogger.InsertLoggerToSystem("ConfigLogger", hktext, 0);
        }
        #endregion

        #region 界面初始化
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
              // Read once per load and kept in the field that saveDatabase checks. It is compared
              // as a string, so only "1" turns on the hk write.
              this.hi_staff_commission_differentiate_divide_card = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
              // Runs before the text boxes are zeroed, so the version-based panels and height are
              // set first; an exception here skips the zeroing below.
              this.initSoftView();
              // Starts every value at 0, the same value the combo handlers reset to, so an
              // untouched field saves as 0.
              this.textboxfzdk.Text = "0";
              this.textboxzdk.Text = "0";
              this.textboxOvertime.Text = "0";
              this.textboxCallClock.Text = "0";
              this.textboxClockSelect.Text = "0";
              this.textboxClockAddBell.Text = "0";
              this.textboxhkfzdk.Text = "0";
              this.textboxhkzdk.Text = "0";
              this.textboxhkOvertime.Text = "0";
              this.textboxhkCallClock.Text = "0";
              this.textboxhkClockSelect.Text = "0";
              this.textboxhkClockAddBell.Text = "0";
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one, otherwise the outer
                // message, and also passes the full exception. The window stays open after the
                // error.
                string exCeptionXXX = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(BatchUpdateCommissions), "员工提成修改异常:" + exCeptionXXX, ex);
            }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void initSoftView()
        {
            // T3Pub, T4Pub and any version without a case leave the panels and height as XAML
            // defines them.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.T3Pub:
                case GarviTro.VersionManager.SoftVersionType.T4Pub:
                    break;
                case GarviTro.VersionManager.SoftVersionType.T2Pub:
                case GarviTro.VersionManager.SoftVersionType.T5Pub:
                    // T2Pub and T5Pub show the three clock pairs for both commission sets, six
                    // panels in all, and need the taller window.
                    this.wphkCallClock.Visibility = Visibility.Visible;
                    this.wphkSelectClock.Visibility = Visibility.Visible;
                    this.wpCallClock.Visibility = Visibility.Visible;
                    this.wpSelectClock.Visibility = Visibility.Visible;
                    this.wpAddBellClock.Visibility = Visibility.Visible;
                    this.wphkAddBellClock.Visibility = Visibility.Visible;
                    // The height is set to 730 before recentering because the centering math uses
                    // the new Height.
                    this.Height = 730;
                    this.moveLayoutSettingWindow2Center();
                    break;
            }
        }

        /// <summary>
        /// 设置居中
        /// </summary>
        private void moveLayoutSettingWindow2Center()
        {
            // Centers in the work area, which excludes the taskbar. Example: a 1920 by 1040 area
            // and a 600 by 730 window give Left 960 − 300 = 660 and Top 520 − 365 = 155.
            double screenWidth = SystemParameters.WorkArea.Width;
            double screenHeigth = SystemParameters.WorkArea.Height;
            this.Left = screenWidth / 2 - this.Width / 2;
            this.Top = screenHeigth / 2 - this.Height / 2;
        }
        #endregion


        /// <summary>
        /// 更新到服务器
        /// </summary>
        private void updateEmpCommissionToServer()
        {
            // Skips the upload when the web service disallows it or the list is null or empty.
            if (!WebServiceManager.Instance.isAllowUpload() || this.EmployeeItemDataLists == null || this.EmployeeItemDataLists.Count == 0)
            {
                return;
            }
            // Only the first item is sent. The fields saveDatabase writes are the same on every
            // item, so this one item stands for the batch.
            emp_goods_push_money item = this.EmployeeItemDataLists[0];
            if (item == null)
            {
                return;
            }
            // Each key is added once; Dictionary.Add throws on a repeated key, so a new field
            // needs a new name.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("storeNo", ObleTra.EvsaNo.WebSystemManager.Instance.getScode()); 
            dic.Add("branchStoreNo",  ObleTra.EvsaNo.WebSystemManager.Instance.getCcode()); 
            // operatorNo carries the user's pk, not the v_no used in the log text.
            dic.Add("operatorNo", PublicVariables.CurrentUser.pk); 
            dic.Add("operatorName",  PublicVariables.CurrentUser.v_name);
            dic.Add("i_model_type", item.i_model_type);
            // A null i_model_type becomes 0 and takes the default branch. Model type 1 sends the
            // duty's v_no, so SelectDutyData must be set in that case; any other value sends
            // SelectEmployeeData's v_no.
            switch (item.i_model_type.GetValueOrDefault())
            {
                case 1:
                    dic.Add("v_no", this.SelectDutyData.v_no);
                    break;
                default:
                    dic.Add("v_no", this.SelectEmployeeData.v_no);
                    break;
            }
            // The cbqtc fields are not set by saveDatabase, so they go out with whatever values
            // the first item already held.
            dic.Add("i_cbqtc_type", item.i_cbqtc_type);
            // Amounts and rates are sent as strings with two decimals through "f2", so 12.5
            // becomes "12.50"; the type fields are sent as their raw values.
            dic.Add("f_cbqtc_money", item.f_cbqtc_money.Value.ToString("f2"));
            dic.Add("f_cbqtc_rato", item.f_cbqtc_rato.Value.ToString("f2"));
            dic.Add("i_hk_cbqtc_type", item.i_hk_cbqtc_type );
            dic.Add("f_hk_cbqtc_money",item.f_hk_cbqtc_money.Value.ToString("f2"));
            dic.Add("f_hk_cbqtc_rato",item.f_hk_cbqtc_rato.Value.ToString("f2"));
            dic.Add("i_zdktc_type",item.i_zdktc_type);
            dic.Add("f_zdktc_money",item.f_zdktc_money.Value.ToString("f2"));
            dic.Add("f_zdktc_rato",item.f_zdktc_rato.Value.ToString("f2"));
            dic.Add("i_hk_zdktc_type",item.i_hk_zdktc_type);
            dic.Add("f_hk_zdktc_rato",item.f_hk_zdktc_rato.Value.ToString("f2"));
            dic.Add("f_hk_zdktc_money",item.f_hk_zdktc_money.Value.ToString("f2"));
            dic.Add("i_fzdktc_type",item.i_fzdktc_type);
            dic.Add("f_fzdktc_money",item.f_fzdktc_money.Value.ToString("f2"));
            dic.Add("f_fzdktc_rato",item.f_fzdktc_rato.Value.ToString("f2"));
            dic.Add("i_hk_fzdktc_type",item.i_hk_fzdktc_type );
            dic.Add("f_hk_fzdktc_rato",item.f_hk_fzdktc_rato.Value.ToString("f2"));
            dic.Add("f_hk_fzdktc_money",item.f_hk_fzdktc_money.Value.ToString("f2"));
            dic.Add("i_jbtc_type",item.i_jbtc_type);
            dic.Add("f_jbtc_money",item.f_jbtc_money.Value.ToString("f2"));
            dic.Add("f_jbtc_rato",item.f_jbtc_rato.Value.ToString("f2"));
            dic.Add("i_hk_jbtc_type",item.i_hk_jbtc_type);
            dic.Add("f_hk_jbtc_money",item.f_hk_jbtc_money.Value.ToString("f2"));
            dic.Add("f_hk_jbtc_rato",item.f_hk_jbtc_rato.Value.ToString("f2"));
            dic.Add("i_call_type",item.i_call_type);
            dic.Add("f_call_money",item.f_call_money.Value.ToString("f2"));
            dic.Add("f_call_rato",item.f_call_rato.Value.ToString("f2"));
            dic.Add("i_hk_call_type",item.i_hk_call_type);
            dic.Add("f_hk_call_money",item.f_hk_call_money.Value.ToString("f2"));
            dic.Add("f_hk_call_rato",item.f_hk_call_rato.Value.ToString("f2"));
            dic.Add("i_select_type",item.i_select_type);
            dic.Add("f_select_money",item.f_select_money.Value.ToString("f2"));
            dic.Add("f_select_rato",item.f_select_rato.Value.ToString("f2"));
            dic.Add("i_hk_select_type",item.i_hk_select_type );
            dic.Add("f_hk_select_money",item.f_hk_select_money.Value.ToString("f2"));
            dic.Add("f_hk_select_rato",item.f_hk_select_rato.Value.ToString("f2"));
            dic.Add("i_addbell_type",item.i_addbell_type);
            dic.Add("f_addbell_money",item.f_addbell_money.Value.ToString("f2"));
            dic.Add("f_addbell_rato",item.f_addbell_rato.Value.ToString("f2"));
            dic.Add("i_hk_addbell_type",item.i_hk_addbell_type);
            dic.Add("f_hk_addbell_money",item.f_hk_addbell_money.Value.ToString("f2"));
            dic.Add("f_hk_addbell_rato",item.f_hk_addbell_rato.Value.ToString("f2"));
            // The dictionary is serialized to one JSON object and handed to the batch update call
            // in a single request.
            string json = QuaviNex.Common.JsonHelper.ToJson(dic);
            WebServiceManager.Instance.BatchEmpUpdateServerCommission(json);
        }

        #endregion
    }
}

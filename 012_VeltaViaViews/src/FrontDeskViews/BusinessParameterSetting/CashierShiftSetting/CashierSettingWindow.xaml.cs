/*
 * Shows checkout reminder flags and amount rounding/wipe-change options from the general settings
 * store as checkboxes and radio buttons, and writes back only what the user changed. On load it
 * refreshes the store, reads each key, parses it to an integer kept in a field, and ticks the
 * matching control. Three radio buttons also switch which of three option panels is visible. On
 * save it checks three rules, compares each control with its field and writes only the
 * differences, then reloads the store, has the open main window recalculate its totals, logs the
 * change and closes.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using FenteTia.Template;
using Log = QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.CashierShiftSetting
{
    /// <summary>
    /// Interaction logic for CashierSettingWindow.xaml
    /// </summary>
    public partial class CashierSettingWindow :WindowBase
    {
        #region 字段

        /// <summary>
        /// Each field below holds the integer read from or written to the store for one key. The -1
        /// start means the key was absent. This field starts at 0 instead, so if the voice flag key
        /// is missing and its box stays unchecked, the save computes 0, sees no difference and
        /// writes nothing.
        /// </summary>
        private int ignore_a_times_cje = 0;
        /// <summary>
        /// Amount group: 0 or 1 picks one of two radio buttons. A stored value outside the switch
        /// cases is still kept here, so the next save sees a difference and writes over it.
        /// </summary>
        private int cpje_Setting = -1;
        /// <summary>
        /// Values 0 to 3 map to the four radio buttons in order: No, Dime, Dollar and TenDollar, as
        /// named in initWipeChangeToForm.
        /// </summary>
        private int cpje_Wipe_Change_Setting = -1;
        private int cpje_Round_Setting = -1;
        /// <summary>
        /// Checkout mode: 0 is wipe change, 1 is round and 2 is fraction carry. The same index
        /// picks which option panel is visible.
        /// </summary>
        private int jzzl_Setting = -1;
        /// <summary>
        /// moling_Setting, rounding_Off_Setting and fraction_Carry_Setting each hold a 0 to 3
        /// choice for one of the three checkout panels.
        /// </summary>
        private int moling_Setting = -1;
        private int rounding_Off_Setting = -1;
        private int fraction_Carry_Setting = -1;
        /// <summary>
        /// Reminder flags use 1 for ticked and 0 for cleared. A missing key leaves -1, so the first
        /// save always writes 0 or 1 for it.
        /// </summary>
        private int reminder_mem_info = -1;
        private int reminder_mem_name = -1;
        private int reminder_mem_card_no = -1;
        private int reminder_mem_phone = -1;
        private int reminder_consumption_info = -1;
        private int reminder_consumption_money = -1;
        private int reminder_remaining_money = -1;
        private int reminder_finish = -1;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CashierSettingWindow()
        {
            // Creates the named controls. Nothing is read from the store until the Loaded event
            // fires.
            InitializeComponent();
        }

        #region 操作

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reloads settings from the database before any GetGeneralSettingForKey read below, so
            // the form shows the current stored values.
            FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();

            //切换页面设置
            rbtnCheckOutWipeChange.Checked += new RoutedEventHandler(rbtnCheckOutWipeChange_Checked);
            // The handlers are attached before initWipeChangeToForm runs. When that method sets a
            // checkout-mode radio button from the stored value, the Checked event fires here and
            // switches the panels.
            rbtnCheckOutRound.Checked += new RoutedEventHandler(rbtnCheckOutRound_Checked);
            // No matching Unchecked handlers are attached. In a radio group, checking one button
            // is enough to set the visibility of all three panels.
            rbtnCheckOutFractionCarry.Checked += new RoutedEventHandler(rbtnCheckOutFractionCarry_Checked);

            //初始化结账语音提示至界面
            initCheckoutPromptVoiceToForm();

            //初始化抹零至界面
            initWipeChangeToForm();

            //初始化该页面设置显示
            initSetLayoutVisibility();



        }
        /// <summary>
        /// Fraction carry (stored mode 2) shows only spZeroCarrySetting.
        /// </summary>
        private void rbtnCheckOutFractionCarry_Checked(object sender, RoutedEventArgs e)
        {
            // All three panels are set on every call, so the last checked button decides what is
            // shown, whatever was visible before.
            this.spMLSetting.Visibility = Visibility.Collapsed;
            this.spRoundUpSetting.Visibility = Visibility.Collapsed;
            this.spZeroCarrySetting.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Round (stored mode 1) shows only spRoundUpSetting.
        /// </summary>
        private void rbtnCheckOutRound_Checked(object sender, RoutedEventArgs e)
        {
            this.spMLSetting.Visibility = Visibility.Collapsed;
            this.spRoundUpSetting.Visibility = Visibility.Visible;
            this.spZeroCarrySetting.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Wipe change (stored mode 0) shows only spMLSetting.
        /// </summary>
        private void rbtnCheckOutWipeChange_Checked(object sender, RoutedEventArgs e)
        {
            this.spMLSetting.Visibility = Visibility.Visible;
            this.spRoundUpSetting.Visibility = Visibility.Collapsed;
            this.spZeroCarrySetting.Visibility = Visibility.Collapsed;
        }





        /// <summary>
        /// 初始化该页面设置显示
        /// </summary>
        private void initSetLayoutVisibility()
        {
            // Covers the case where no Checked event fired during load. WPF raises Checked only on
            // a change, so a button already checked in XAML, or a missing mode key, would leave
            // the panels unset. If no button is checked, the XAML visibility stays as it is.
            if (rbtnCheckOutFractionCarry.IsChecked == true) {
                this.spMLSetting.Visibility = Visibility.Collapsed;
                this.spRoundUpSetting.Visibility = Visibility.Collapsed;
                this.spZeroCarrySetting.Visibility = Visibility.Visible;
            }
            else if (rbtnCheckOutRound.IsChecked == true) {
                this.spMLSetting.Visibility = Visibility.Collapsed;
                this.spRoundUpSetting.Visibility = Visibility.Visible;
                this.spZeroCarrySetting.Visibility = Visibility.Collapsed;
            }
            else if (rbtnCheckOutWipeChange.IsChecked == true) {
                this.spMLSetting.Visibility = Visibility.Visible;
                this.spRoundUpSetting.Visibility = Visibility.Collapsed;
                this.spZeroCarrySetting.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 初始化结账语音提示至界面
        /// </summary>
        private void initCheckoutPromptVoiceToForm() {
            // One try covers every read. If int.Parse throws on the first bad value, the remaining
            // keys are skipped: their fields stay -1 and their checkboxes keep the XAML state. The
            // error is then logged.
            try {
                // A null result means the key is absent. The field keeps its start value and the
                // checkbox keeps its XAML default.
                string checkout_prompt_voice_flag = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_prompt_voice_flag);
                if (checkout_prompt_voice_flag != null) {
                    // Only 0 and 1 move the checkbox. A stored "2", for example, sets the field to
                    // 2 and leaves the box alone. On save the box gives 0 or 1, which differs from
                    // 2, so the key is rewritten.
                    this.ignore_a_times_cje = int.Parse(checkout_prompt_voice_flag);
                    if (this.ignore_a_times_cje == 1) {
                        this.cbCheckoutReminder.IsChecked = true;
                    } else if (this.ignore_a_times_cje == 0) {
                        this.cbCheckoutReminder.IsChecked = false;
                    }
                }

                // The local variable has the same name as the field. The this. prefix marks the
                // field that the save later compares against.
                string reminder_mem_info = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_info);
                if (reminder_mem_info != null) {
                    this.reminder_mem_info = int.Parse(reminder_mem_info);
                    if (this.reminder_mem_info == 1) {
                        this.cbCheckoutReminderMemInfo.IsChecked = true;
                    } else if (this.reminder_mem_info == 0) {
                        this.cbCheckoutReminderMemInfo.IsChecked = false;
                    }
                }

                string reminder_mem_name = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_name);
                if (reminder_mem_name != null) {
                    this.reminder_mem_name = int.Parse(reminder_mem_name);
                    if (this.reminder_mem_name == 1) {
                        this.cbCheckoutReminderMemName.IsChecked = true;
                    } else if (this.reminder_mem_name == 0) {
                        this.cbCheckoutReminderMemName.IsChecked = false;
                    }
                }


                // This block and the ones after it repeat the same pattern: read the key, parse
                // it, store it in the field, and tick or clear the checkbox only for 0 or 1.
                string reminder_mem_card_no = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_card_no);
                if (reminder_mem_card_no != null) {
                    this.reminder_mem_card_no = int.Parse(reminder_mem_card_no);
                    if (this.reminder_mem_card_no == 1) {
                        this.cbCheckoutReminderMemCardNo.IsChecked = true;
                    } else if (this.reminder_mem_card_no == 0) {
                        this.cbCheckoutReminderMemCardNo.IsChecked = false;
                    }
                }


                // Here the field is named reminder_mem_phone but the control is
                // cbCheckoutReminderPhone. The save uses the same pairing.
                string reminder_mem_phone = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_phone);
                if (reminder_mem_phone != null) {
                    this.reminder_mem_phone = int.Parse(reminder_mem_phone);
                    if (this.reminder_mem_phone == 1) {
                        this.cbCheckoutReminderPhone.IsChecked = true;
                    } else if (this.reminder_mem_phone == 0) {
                        this.cbCheckoutReminderPhone.IsChecked = false;
                    }
                }


                string reminder_consumption_info = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_consumption_info);
                if (reminder_consumption_info != null) {
                    this.reminder_consumption_info = int.Parse(reminder_consumption_info);
                    if (this.reminder_consumption_info == 1) {
                        this.cbCheckoutReminderConsumptionInfo.IsChecked = true;
                    } else if (this.reminder_consumption_info == 0) {
                        this.cbCheckoutReminderConsumptionInfo.IsChecked = false;
                    }
                }

                string reminder_consumption_money = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_consumption_money);
                if (reminder_consumption_money != null) {
                    this.reminder_consumption_money = int.Parse(reminder_consumption_money);
                    if (this.reminder_consumption_money == 1) {
                        this.cbCheckoutReminderConsumptionMoney.IsChecked = true;
                    } else if (this.reminder_consumption_money == 0) {
                        this.cbCheckoutReminderConsumptionMoney.IsChecked = false;
                    }
                }

                string reminder_remaining_money = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_remaining_money);
                if (reminder_remaining_money != null) {
                    this.reminder_remaining_money = int.Parse(reminder_remaining_money);
                    if (this.reminder_remaining_money == 1) {
                        this.cbCheckoutReminderRemainingMoney.IsChecked = true;
                    } else if (this.reminder_remaining_money == 0) {
                        this.cbCheckoutReminderRemainingMoney.IsChecked = false;
                    }
                }

                string reminder_finish = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_finish);
                if (reminder_finish != null) {
                    this.reminder_finish = int.Parse(reminder_finish);
                    if (this.reminder_finish == 1) {
                        this.cbCheckoutReminderFinish.IsChecked = true;
                    } else if (this.reminder_finish == 0) {
                        this.cbCheckoutReminderFinish.IsChecked = false;
                    }
                }

                // The finish text is applied only when non-empty. An empty or missing value leaves
                // the XAML text in the box.
                string v_reminder_finish_info = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.v_checkout_reminder_finish_info);
                if (!string.IsNullOrEmpty(v_reminder_finish_info)) {
                    this.ZenrarenTextBoxExFinish.Text = v_reminder_finish_info;
                }
            } catch (Exception ex) {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message. The whole exception is also passed along.
                string errorInfo = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                Log.LogHelper.WriteErrorLog(GetType(), "结账提醒界面参数获取失败" + errorInfo, ex);
            }
        }

        /// <summary>
        /// Turns each checkbox into 1 or 0, with an indeterminate (null) box counting as 0. A key
        /// is written only when that number differs from its field. The field is then updated, so a
        /// second call with no edits writes nothing.
        /// </summary>
        private void saveCheckoutReminderToSaveValue() {
            int i_cbCheckoutReminder = this.cbCheckoutReminder.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Example: the flag was loaded as 1 and the user clears the box. That gives 0, which
            // is not 1, so the field becomes 0 and "0" is written.
            if (ignore_a_times_cje != i_cbCheckoutReminder) {
                ignore_a_times_cje = i_cbCheckoutReminder;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_prompt_voice_flag, i_cbCheckoutReminder.ToString());
            }
            int i_cbCheckoutReminderMemInfo = this.cbCheckoutReminderMemInfo.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_mem_info != i_cbCheckoutReminderMemInfo) {
                reminder_mem_info = i_cbCheckoutReminderMemInfo;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_info, i_cbCheckoutReminderMemInfo.ToString());
            }

            // The member sub-options are saved on their own. btnSave_Click has already required
            // that at least one of them is ticked when member info is on.
            int i_cbCheckoutReminderMemName = this.cbCheckoutReminderMemName.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_mem_name != i_cbCheckoutReminderMemName) {
                reminder_mem_name = i_cbCheckoutReminderMemName;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_name, i_cbCheckoutReminderMemName.ToString());
            }

            int i_cbCheckoutReminderMemCardNo = this.cbCheckoutReminderMemCardNo.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_mem_card_no != i_cbCheckoutReminderMemCardNo) {
                reminder_mem_card_no = i_cbCheckoutReminderMemCardNo;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_card_no, i_cbCheckoutReminderMemCardNo.ToString());
            }
            int i_cbCheckoutReminderMemPhone = this.cbCheckoutReminderPhone.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_mem_phone != i_cbCheckoutReminderMemPhone) {
                reminder_mem_phone = i_cbCheckoutReminderMemPhone;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_mem_phone, i_cbCheckoutReminderMemPhone.ToString());
            }

            // The consumption group follows the same rule. btnSave_Click has already checked that
            // at least one of money or remaining money is on.
            int i_cbCheckoutReminderConsumptionInfo = this.cbCheckoutReminderConsumptionInfo.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_consumption_info != i_cbCheckoutReminderConsumptionInfo) {
                reminder_consumption_info = i_cbCheckoutReminderConsumptionInfo;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_consumption_info, i_cbCheckoutReminderConsumptionInfo.ToString());
            }

            int i_cbCheckoutReminderConsumptionMoney = this.cbCheckoutReminderConsumptionMoney.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_consumption_money != i_cbCheckoutReminderConsumptionMoney) {
                reminder_consumption_money = i_cbCheckoutReminderConsumptionMoney;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_consumption_money, i_cbCheckoutReminderConsumptionMoney.ToString());
            }

            int i_cbCheckoutReminderRemainingMoney = this.cbCheckoutReminderRemainingMoney.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_remaining_money != i_cbCheckoutReminderRemainingMoney) {
                reminder_remaining_money = i_cbCheckoutReminderRemainingMoney;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_remaining_money, i_cbCheckoutReminderRemainingMoney.ToString());
            }

            int i_cbCheckoutReminderFinish = this.cbCheckoutReminderFinish.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (reminder_finish != i_cbCheckoutReminderFinish) {
                reminder_finish = i_cbCheckoutReminderFinish;
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_checkout_reminder_finish, i_cbCheckoutReminderFinish.ToString());
            }

            // The finish text has no stored copy to compare with. It is written on every save,
            // even when empty, which btnSave_Click allows only while the finish reminder is off.
            string v_cbCheckoutReminderFinish = this.ZenrarenTextBoxExFinish.Text;
            FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.v_checkout_reminder_finish_info, v_cbCheckoutReminderFinish);

        }

        /// <summary>
        /// 初始化抹零至界面
        /// </summary>
        private void initWipeChangeToForm()
        {
            // Unlike the reminder loader, this method has no try. A non-numeric stored value makes
            // int.Parse throw out of Window_Loaded, so initSetLayoutVisibility does not run.
            string cpje_setting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_cpje_setting);
            if (cpje_setting != null) {
                this.cpje_Setting = int.Parse(cpje_setting);
                // Values outside the switch cases match no button. The field keeps the value and
                // every radio button in the group stays as in XAML.
                switch (this.cpje_Setting) {
                    case 0:
                        rbGoodsMoneyWipeChange.IsChecked = true;
                        break;
                    case 1:
                        rbtnGoodsMoneyRound.IsChecked = true;
                        break;
                }
            }

            // Groups with four options map 0 to 3 to the No, Dime, Dollar and TenDollar buttons,
            // in the order listed.
            string cpje_wipe_change_setting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_cpje_wipe_change_setting);
            if (cpje_wipe_change_setting != null) {
                this.cpje_Wipe_Change_Setting = int.Parse(cpje_wipe_change_setting);
                switch (this.cpje_Wipe_Change_Setting) {
                    case 0:
                        rbtnGoodsNoWipeChange.IsChecked = true;
                        break;
                    case 1:
                        rbtnGoodsWipeChangeDime.IsChecked = true;
                        break;
                    case 2:
                        rbtnGoodsWipeChangeDollar.IsChecked = true;
                        break;
                    case 3:
                        rbtnGoodsWipeChangeTenDollar.IsChecked = true;
                        break;
                }

            }
            string cpje_round_setting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_cpje_round_setting);
            if (cpje_round_setting != null) {
                this.cpje_Round_Setting = int.Parse(cpje_round_setting);
                switch (this.cpje_Round_Setting) {
                    case 0:
                        rbtnGoodsNoRound.IsChecked = true;
                        break;
                    case 1:
                        rbtnGoodsRoundDime.IsChecked = true;
                        break;
                    case 2:
                        rbtnGoodsRoundDollar.IsChecked = true;
                        break;
                    case 3:
                        rbtnGoodsRoundTenDollar.IsChecked = true;
                        break;
                }

            }
            // Setting one of these three buttons fires the Checked handler attached in
            // Window_Loaded, so the matching panel appears.
            string jzzl_setting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_jzzl_setting);
            if (jzzl_setting != null) {
                this.jzzl_Setting = int.Parse(jzzl_setting);
                switch (this.jzzl_Setting) {
                    case 0:
                        rbtnCheckOutWipeChange.IsChecked = true;
                        break;
                    case 1:
                        rbtnCheckOutRound.IsChecked = true;
                        break;
                    case 2:
                        rbtnCheckOutFractionCarry.IsChecked = true;
                        break;
                }
            }

            // moling, rounding_off and fraction_carry each fill the radio group inside one
            // checkout panel. All three are filled whichever mode is active, so switching modes
            // shows stored choices.
            string moling_setting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_moling_setting);
            if (moling_setting != null) {
                this.moling_Setting = int.Parse(moling_setting);
                switch (this.moling_Setting) {
                    case 0:
                        rbtnCheckOutNoWipeChang.IsChecked = true;
                        break;
                    case 1:
                        rbtnCheckOutWipeChangDime.IsChecked = true;
                        break;
                    case 2:
                        rbtnCheckOutWipeChangDollar.IsChecked = true;
                        break;
                    case 3:
                        rbtnCheckOutWipeChangTenDollar.IsChecked = true;
                        break;

                }
            }
            // Same 0 to 3 mapping for the round panel's buttons.
            string rounding_off_setting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_rounding_off_setting);
            if (rounding_off_setting != null) {
                this.rounding_Off_Setting = int.Parse(rounding_off_setting);
                switch (this.rounding_Off_Setting) {
                    case 0:
                        rbtnCheckOutNoRound.IsChecked = true;
                        break;
                    case 1:
                        rbtnCheckOutRoundDime.IsChecked = true;
                        break;
                    case 2:
                        rbtnCheckOutRoundDollar.IsChecked = true;
                        break;
                    case 3:
                        rbtnCheckOutRoundTenDollar.IsChecked = true;
                        break;
                }
            }

            // Same 0 to 3 mapping for the fraction carry panel's buttons.
            string fraction_carry_setting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_fraction_carry_setting);
            if (fraction_carry_setting != null) {
                this.fraction_Carry_Setting = int.Parse(fraction_carry_setting);
                switch (this.fraction_Carry_Setting) {
                    case 0:
                        rbtnNoFractionCarry.IsChecked = true;
                        break;
                    case 1:
                        rbtnFractionCarryDime.IsChecked = true;
                        break;
                    case 2:
                        rbtnFractionCarryDollar.IsChecked = true;
                        break;
                    case 3:
                        rbtnFractionCarryTenDollar.IsChecked = true;
                        break;

                }
            }
        }

        /// <summary>
        /// 保存抹零至数据库
        /// </summary>
        private void saveWipeChangeToSaveValue()
        {
            // For each group, the index of the first checked button is used, or -1 if none is
            // checked. A key is written only when that index differs from the value loaded when
            // the window opened. Unlike saveCheckoutReminderToSaveValue, this method does not
            // reassign the fields.
            int cpje_Setting_radio = -1;
            if (this.rbGoodsMoneyWipeChange.IsChecked.GetValueOrDefault()) {
                cpje_Setting_radio = 0;
            } else if (this.rbtnGoodsMoneyRound.IsChecked.GetValueOrDefault()) {
                cpje_Setting_radio = 1;
            }
            // If the key was missing (field -1) and no button is checked (-1), nothing is written.
            // If a value was loaded and every button is now cleared, "-1" is written.
            if (this.cpje_Setting != cpje_Setting_radio) {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_cpje_setting, cpje_Setting_radio.ToString());
            }

            int cpje_Wipe_Change_Setting_radio = -1;
            if (this.rbtnGoodsNoWipeChange.IsChecked.GetValueOrDefault()) {
                cpje_Wipe_Change_Setting_radio = 0;
            } else if (this.rbtnGoodsWipeChangeDime.IsChecked.GetValueOrDefault()) {
                cpje_Wipe_Change_Setting_radio = 1;
            } else if (this.rbtnGoodsWipeChangeDollar.IsChecked.GetValueOrDefault()) {
                cpje_Wipe_Change_Setting_radio = 2;
            } else if (this.rbtnGoodsWipeChangeTenDollar.IsChecked.GetValueOrDefault()) {
                cpje_Wipe_Change_Setting_radio = 3;
            }
            if (this.cpje_Wipe_Change_Setting != cpje_Wipe_Change_Setting_radio) {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_cpje_wipe_change_setting, cpje_Wipe_Change_Setting_radio.ToString());
            }

            int cpje_Round_Setting_radio = -1;
            if (this.rbtnGoodsNoRound.IsChecked.GetValueOrDefault()) {
                cpje_Round_Setting_radio = 0;
            } else if (this.rbtnGoodsRoundDime.IsChecked.GetValueOrDefault()) {
                cpje_Round_Setting_radio = 1;
            } else if (this.rbtnGoodsRoundDollar.IsChecked.GetValueOrDefault()) {
                cpje_Round_Setting_radio = 2;
            } else if (this.rbtnGoodsRoundTenDollar.IsChecked.GetValueOrDefault()) {
                cpje_Round_Setting_radio = 3;
            }
            if (this.cpje_Round_Setting != cpje_Round_Setting_radio) {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_cpje_round_setting, cpje_Round_Setting_radio.ToString());
            }

            // Example: the mode was loaded as 1 (round) and the user picks fraction carry. The
            // index is 2, which is not 1, so "2" is written to i_jzzl_setting.
            int jzzl_Setting_radio = -1;
            if (this.rbtnCheckOutWipeChange.IsChecked.GetValueOrDefault()) {
                jzzl_Setting_radio = 0;
            } else if (this.rbtnCheckOutRound.IsChecked.GetValueOrDefault()) {
                jzzl_Setting_radio = 1;
            } else if (this.rbtnCheckOutFractionCarry.IsChecked.GetValueOrDefault()) {
                jzzl_Setting_radio = 2;
            }
            if (this.jzzl_Setting != jzzl_Setting_radio) {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_jzzl_setting, jzzl_Setting_radio.ToString());
            }

            // The groups of all three panels are saved whichever mode is selected, so settings in
            // hidden panels are stored too.
            int moling_Setting_radio = -1;
            if (this.rbtnCheckOutNoWipeChang.IsChecked.GetValueOrDefault()) {
                moling_Setting_radio = 0;
            } else if (this.rbtnCheckOutWipeChangDime.IsChecked.GetValueOrDefault()) {
                moling_Setting_radio = 1;
            } else if (this.rbtnCheckOutWipeChangDollar.IsChecked.GetValueOrDefault()) {
                moling_Setting_radio = 2;
            } else if (this.rbtnCheckOutWipeChangTenDollar.IsChecked.GetValueOrDefault()) {
                moling_Setting_radio = 3;
            }
            if (this.moling_Setting != moling_Setting_radio) {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_moling_setting, moling_Setting_radio.ToString());
            }

            int rounding_Off_Setting_radio = -1;
            if (this.rbtnCheckOutNoRound.IsChecked.GetValueOrDefault()) {
                rounding_Off_Setting_radio = 0;
            } else if (this.rbtnCheckOutRoundDime.IsChecked.GetValueOrDefault()) {
                rounding_Off_Setting_radio = 1;
            } else if (this.rbtnCheckOutRoundDollar.IsChecked.GetValueOrDefault()) {
                rounding_Off_Setting_radio = 2;
            } else if (this.rbtnCheckOutRoundTenDollar.IsChecked.GetValueOrDefault()) {
                rounding_Off_Setting_radio = 3;
            }
            if (this.rounding_Off_Setting != rounding_Off_Setting_radio) {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_rounding_off_setting, rounding_Off_Setting_radio.ToString());
            }

            // Last group. The index order here matches the switch cases in initWipeChangeToForm,
            // so a saved value loads back onto the same button.
            int fraction_Carry_Setting_radio = -1;
            if (this.rbtnNoFractionCarry.IsChecked.GetValueOrDefault()) {
                fraction_Carry_Setting_radio = 0;
            } else if (this.rbtnFractionCarryDime.IsChecked.GetValueOrDefault()) {
                fraction_Carry_Setting_radio = 1;
            } else if (this.rbtnFractionCarryDollar.IsChecked.GetValueOrDefault()) {
                fraction_Carry_Setting_radio = 2;
            } else if (this.rbtnFractionCarryTenDollar.IsChecked.GetValueOrDefault()) {
                fraction_Carry_Setting_radio = 3;
            }
            if (this.fraction_Carry_Setting != fraction_Carry_Setting_radio) {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_fraction_carry_setting, fraction_Carry_Setting_radio.ToString());
            }
        }
        #endregion
        /// <summary>
        /// Checks three rules first. Each failure shows a message and returns before anything is
        /// written. Only when all pass does it save, reload, recalculate, log and close.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Uses == true and == false, so an indeterminate (null) sub-box is neither and does
            // not trigger this rule.
            if (this.cbCheckoutReminderMemInfo.IsChecked == true && this.cbCheckoutReminderMemName.IsChecked == false
                && this.cbCheckoutReminderMemCardNo.IsChecked == false && this.cbCheckoutReminderPhone.IsChecked == false) {
                MessageBoxHelper.Info("请至少选择1种会员信息", "提示");
                return;
            }
            // When consumption info is on, at least one of consumption money or remaining money
            // must be ticked.
            if (this.cbCheckoutReminderConsumptionInfo.IsChecked == true && this.cbCheckoutReminderConsumptionMoney.IsChecked == false
               && this.cbCheckoutReminderRemainingMoney.IsChecked == false) {
                MessageBoxHelper.Info("请至少选择1种消费信息", "提示");
                return;
            }
            // An enabled finish reminder needs non-empty text. Whitespace counts as content here.
            if (this.cbCheckoutReminderFinish.IsChecked == true && string.IsNullOrEmpty(this.ZenrarenTextBoxExFinish.Text)) {
                MessageBoxHelper.Info("结帐完成提示开启请输入内容", "提示");
                return;
            }

            // Both save methods run before the reload below, so the refreshed settings include
            // these writes.
            saveCheckoutReminderToSaveValue();
            saveWipeChangeToSaveValue();

            FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();

            // Only one main window is recalculated: the general-mode window if it exists,
            // otherwise the touch-screen one. This lets changed rounding settings take effect on
            // the open product list at once.
            if (App.m_GeneralModelFrontMainWindow != null) {
                App.m_GeneralModelFrontMainWindow.ProductListUCtrl.calTotalData();
            } else if (App.m_TouchScreenModelFrontMainWindow != null) {
                App.m_TouchScreenModelFrontMainWindow.touchCommodityListControl.calTotalData();
            }

            MessageBoxHelper.Success("修改成功", "提示");
            // Records the current user's name and number in the system log entry for this change.
            string str = string.Format("员工：{0}工号{1}，修改收银换班设置", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("业态参数设置", str, 0);

            // Closing throws away the remembered fields. The next window reads everything fresh in
            // Window_Loaded.
            this.Close();
        }
    }
}

/*
 * Edits five broadcast and bell settings held by ClockTelegraphSetting. When the window loads,
 * each stored value is read, shown in a checkbox, text box or radio button, and cached in a
 * matching public field. On save, each control's current value is compared with its cached field.
 * Only the settings that differ are written back, cached again and passed to
 * WebServiceManager.AddSysParamsHardware. The window then closes. The cache must be filled by
 * loading before saving, because the comparison is only against the cached fields.
 */
namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    using System;
    using System.Collections.Generic;

    using FenteTia.Controls.TextBoxs;
    using System.Windows;
    using System.Windows.Controls;
    using FenteTia.Template;
    using GarviTro.Common;
    using ElmeVia.Common;
    using ElmeVia.Modules.ParameterSetting;
    using ElmeVia.Modules.WebManager;
    using System.Windows.Threading;

    /// <summary>
    /// BroadcastParameterSettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BroadcastParameterSettingsWindow : WindowBase
    {
        /// <summary>
        /// 工字整点报时音乐号
        /// </summary>
        public string m_v_clock_call_bell;

        /// <summary>
        /// 是否整点报时
        /// </summary>
        public int m_i_clock_Automatic_Alarm;

        /// <summary>
        /// 值班铃声语音提醒
        /// </summary>
        public int m_i_clock_voice_remind;

        /// <summary>
        /// 呼服务员声音提醒
        /// </summary>
        public int m_i_call_server_remind;

        /// <summary>
        /// 呼叫是否立即播报
        /// </summary>
        public int m_i_call_bell_soon;

        public BroadcastParameterSettingsWindow()
        {
            // These defaults are the baseline for the save comparison until the load handler
            // replaces them with stored values.
            m_v_clock_call_bell = "";
            m_i_clock_Automatic_Alarm = 0;
            m_i_clock_voice_remind = 0;
            m_i_call_server_remind = 0;
            m_i_call_bell_soon = 0;
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Reading happens on Loaded rather than in the constructor, so the named controls set
            // below already exist.
            this.GetBellareadt();
        }


        /// <summary>
        /// 获取音乐铃设置
        /// </summary>
        private void GetBellareadt()
        {
            // 是否整点报时
            string v_i_clock_Automatic_Alarm = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_clock_Automatic_Alarm"); 
            // Only this key is checked for null. The other keys are compared with "1", so a
            // missing value falls to the else branch and counts as 0.
            if (v_i_clock_Automatic_Alarm != null)
            {
                m_i_clock_Automatic_Alarm = DataExtensions.ConvertStringToInt(v_i_clock_Automatic_Alarm);
                // Only a converted value of 1 ticks the box. For example, a stored "2" caches 2
                // but leaves the box unticked. On save that reads as 0, which differs from 2, so 0
                // is written.
                TzxCheckBoxClockAutomaticAlarm.IsChecked = m_i_clock_Automatic_Alarm == 1 ? true : false;
            }
            // 工字整点报时音乐
            string v_v_clock_call_bell = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("v_clock_call_bell");
            // The raw stored string is cached without trimming, while the save path trims the text
            // box. A stored " 5" is therefore saved as "5" even if the user changes nothing.
            m_v_clock_call_bell = v_v_clock_call_bell;
            TzxDecmalTextBoxTime.Text = v_v_clock_call_bell;

            // 值班语音提醒
            string v_i_clock_voice_remind = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_clock_voice_remind");
            if (v_i_clock_voice_remind == "1")
            {
                m_i_clock_voice_remind = 1;
                TzxCheckBoxVoiceRemind.IsChecked = true;
            }
            else
            {
                m_i_clock_voice_remind = 0;
                TzxCheckBoxVoiceRemind.IsChecked = false;
            }

            // 呼叫是否立即播报
            string v_i_call_bell_soon = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_call_bell_soon");
            // The two radio buttons are both set explicitly, so exactly one shows as chosen
            // whatever was stored.
            if (v_i_call_bell_soon == "1")
            {
                m_i_call_bell_soon = 1;
                RadioButtonSoon.IsChecked = true;
                RadioButtonLastTimeLength.IsChecked = false;
            }
            else
            {
                m_i_call_bell_soon = 0;
                RadioButtonSoon.IsChecked = false;
                RadioButtonLastTimeLength.IsChecked = true;
            }

            // 呼服务员声音提醒
            string v_i_call_server_remind = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_call_server_remind");
            // A stored "1" selects the room-name option. Anything else, including a missing value,
            // selects the room-number option.
            if (v_i_call_server_remind == "1")
            {
                m_i_call_server_remind = 1;
                this.RadioButtonRoomName.IsChecked = true;
            }
            else
            {
                m_i_call_server_remind = 0;
                this.RadioButtonRoomNo.IsChecked = true;
            }

        }


        /// <summary>
        /// 修改铃声设置
        /// </summary>
        private bool UpdateBellSettings()
        {
            bool v_dispalyreselt = false;
            // 整点报时
            int clock_Automatic_Alarm = TzxCheckBoxClockAutomaticAlarm.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Each block follows the same order: compare with the cache, update the cache, write
            // the setting locally, then pass the key on. Unchanged settings are neither written
            // nor passed on.
            if (clock_Automatic_Alarm != m_i_clock_Automatic_Alarm)
            {
                m_i_clock_Automatic_Alarm = clock_Automatic_Alarm;
                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_clock_Automatic_Alarm, clock_Automatic_Alarm.ToString());
                v_dispalyreselt = true;

                // The key passed on is the ClockTelegraphSetting constant, not the value; the
                // value was stored just above.
                WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_clock_Automatic_Alarm); // 上传灵敏钟参数
            }
            // 工字整点报时音乐
            string clock_call_bell = this.TzxDecmalTextBoxTime.Text.Trim();
            if (clock_call_bell != m_v_clock_call_bell)
            {
                m_v_clock_call_bell = clock_call_bell;
                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.v_clock_call_bell, clock_call_bell.ToString());
                v_dispalyreselt = true;
                WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.v_clock_call_bell); // 上传灵敏钟参数
            }
            // 值班铃声语音提醒
            int clock_voice_remind = TzxCheckBoxVoiceRemind.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (m_i_clock_voice_remind != clock_voice_remind)
            {
                m_i_clock_voice_remind = clock_voice_remind;
                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_clock_voice_remind, clock_voice_remind.ToString());
                v_dispalyreselt = true;

                WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_clock_voice_remind); // 上传灵敏钟参数
            }
            // 呼叫服务员语音提醒
            int call_server_remind = RadioButtonRoomName.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (m_i_call_server_remind != call_server_remind)
            {
                m_i_call_server_remind = call_server_remind;
                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_call_server_remind, call_server_remind.ToString());
                v_dispalyreselt = true;
                WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_call_server_remind); // 上传灵敏钟参数
            }

            // 呼叫播报
            int v_i_call_bell_soon = RadioButtonSoon.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (m_i_call_bell_soon != v_i_call_bell_soon)
            {
                m_i_call_bell_soon = v_i_call_bell_soon;
                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_call_bell_soon, v_i_call_bell_soon.ToString());
                v_dispalyreselt = true;
                WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_call_bell_soon); // 上传灵敏钟参数
            }

            // The message is shown whether or not any setting differed.
            MessageBoxHelper.OK("保存成功！", "提示");

            // 更改结果显示
            v_dispalyreselt = true;
            return v_dispalyreselt;
        }

        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The return value is not used, and the window closes straight after saving.
            this.UpdateBellSettings();
            this.Close();
        }
    }
}

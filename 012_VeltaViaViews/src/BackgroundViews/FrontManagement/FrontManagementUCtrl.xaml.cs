/*
 * Acts as a launch hub for front-desk tools. When the control is constructed, it reloads the
 * ClockTelegraphSetting manager parameters from the database. One click handler serves every
 * button: it branches on the clicked button's Name to either start an external front-end
 * executable or open a modal management window. Some branches first check a feature flag or the
 * audio devices, and each successful branch writes a system log entry with the current user's name
 * and number. When the control loads, it hides or shows sections according to the current software
 * version.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using FenteTia.Controls.Buttons;
using System.IO;

using GarviTro.VersionManager;
using System.Windows.Threading;
using VeltaVia.Modules;
using VeltaVia.Views.BackgroundViews.FrontManagement.FrontSettings;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;
using VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate;
using VeltaVia.Views.BackgroundViews.FrontManagement.IPSound;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.FrontManagement {
    /// <summary>
    ///  交互逻辑
    /// </summary>
    public partial class FrontManagementUCtrl : UserControl {

        /// <summary>
        ///  默认构造器
        /// </summary>
        public FrontManagementUCtrl() {
            InitializeComponent();

            // Runs once for each instance, before any click can happen; the btnParameter branch
            // later reads a key through this same ClockTelegraphSetting class.
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.UpdateClockTelegraphManagerParameterSettingFromDatabase();
     
        }

        /// <summary>
        ///  打开前台事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Click(object sender, RoutedEventArgs e) {
            // Several buttons share this handler, so only ZenrarenButtonEx senders are processed
            // and any other sender is silently ignored.
            ZenrarenButtonEx button = sender as ZenrarenButtonEx;
            if (button == null) {
                return;
            }
            string buttonName = button.Name;
            // Dispatch depends on the x:Name strings set in XAML; if a button is renamed there but
            // not here, its clicks fall into the default branch and do nothing.
            switch (buttonName) {
                case "btnOpenFront":
                    // The executable path is built from the application base directory, not the
                    // current working directory, so launching does not depend on where the process
                    // was started.
                    string frontPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenrarenVipSimplified.exe");
                    // Process.Start throws if the file cannot be started; the exception then
                    // propagates and the log entry below is never written.
                    Process.Start(frontPath, "/fullScreen");
                    string strContent = string.Format("{0}-{1}進入前台系統。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("前台系統進入日誌", strContent, 0);
                    break;
                case "btnFrontSettings":
                    //前台相關設定
                    FrontParamsSettings frontParamsSettings = new FrontParamsSettings();
                    // Owner ties the dialog to the current main window. The log entry is written
                    // before ShowDialog blocks, so an entry is recorded even if the user closes
                    // the dialog immediately.
                    frontParamsSettings.Owner = PublicVariables.CurrentWindow;
                    string strContent4 = string.Format("{0}-{1}進入前台系統設定。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("前台系統設定進入日誌", strContent4, 0);
                    frontParamsSettings.ShowDialog();
                    break;
                case "btnParameter":
                    //大债台管控   
                    string ifAlarmManager = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_start_clock_treasure_function);
                    // Only the exact string "1" enables this branch; null, "0" or any other value
                    // falls to the message and return.
                    if (ifAlarmManager != null && ifAlarmManager == "1") {
                        AlarmManagementWindow alarmManagementWindow = new AlarmManagementWindow();
                        alarmManagementWindow.Owner = PublicVariables.CurrentWindow;                      
                        string strContent2 = string.Format("{0}-{1}進入大债台管控。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("大债台业务管控进入日誌", strContent2, 0);
                        alarmManagementWindow.ShowDialog();

                    } else {
                        MessageBoxHelper.ZenrarenInfoWindow("大债台提醒功能尚未启用不能进入大债台管控，请联系示例科技技术人员开启此功能后再进行尝试。", "错误");
                        // Returning here instead of breaking has the same effect, because nothing
                        // runs after the switch.
                        return;
                    }
                    break;
                case "btnPrintSetting":
                    //打印机设定
                    PrintSettingWindow printSettingWindow = new PrintSettingWindow();                 
                    printSettingWindow.Owner = PublicVariables.CurrentWindow;
                    string strContent3 = string.Format("{0}-{1}進入打印機系統設定。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("打印机设定進入日誌", strContent3, 0);
                    printSettingWindow.ShowDialog();
                    break;
                case "btnPassageGateManage":
                    //通道闸机
                    string passageGateDevice = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_enable_passage_gate);
                    // This is a plain string comparison, so a null or missing setting counts as
                    // disabled, just like "0".
                    if (passageGateDevice != "1") {
                        MessageBoxHelper.ZenrarenInfoWindow("通道闸机启动功能尚未启用不能进入通道闸机管控，请联系示例科技技术人员开启此功能后再进行尝试。", "错误");
                        return;
                    }
                    PassageGateManageWindow passageWindow = new PassageGateManageWindow();
                    passageWindow.Owner = PublicVariables.CurrentWindow;
                    string passageWindowMessage = string.Format("{0}-{1}進入通道闸机管控。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("通道闸机业务管控进入日誌", passageWindowMessage, 0);
                    passageWindow.ShowDialog();

                    break;
                case "btnIPSoundManage":
                    #region IP音柱相关
                    // Two gates run in order: first, at least one audio device must be enabled;
                    // then the bell device count must pass verification.
                    bool verticationCount = Modules.AudioDevice.AudioDeviceManager.HasEnabelAudioDevice();
                    if (!verticationCount) {
                        MessageBoxHelper.ZenrarenInfoWindow("IP音柱管控功能尚未启用不能进入IP音柱管控，请联系示例科技技术人员开启此功能后再进行尝试。", "错误");
                        return;
                    }
                    // The message starts empty; when verification fails, the callee fills it
                    // through the ref parameter, and that text is what the user sees.
                    var message = "";
                    bool isCorrect = Modules.AudioDevice.AudioDeviceManager.VerificationCurrentBellDevcieCount(ref message, false);
                    if (!isCorrect) {
                        MessageBoxHelper.ZenrarenInfoWindow(message, "错误");
                        return;
                    }
                    #endregion 

                    IPSoundManagerWindow soundManagerWindow = new IPSoundManagerWindow();
                    soundManagerWindow.Owner = PublicVariables.CurrentWindow;
                    string ipSoundString = string.Format("{0}-{1}進入IP音柱管控系统。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("IP音柱业务管控系统进入日誌", ipSoundString, 0);
                    soundManagerWindow.ShowDialog();

                    break;     
                // Unknown button names are ignored on purpose, with no logging or message.
                default:
                    break;
            }
        }

        /// <summary>
        ///  用户控件载入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // Collapses controls according to the software version; the default branch leaves the
            // layout exactly as XAML defines it. For example, TvpInformation hides the front grid,
            // its label and the settings button, and makes wpDevice visible.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion) {
                case SoftVersionType.TvpSimplifie://简化版Tzx2.6
                    btnParameter.Visibility = Visibility.Collapsed;//大债台
                    break;
                case SoftVersionType.TvpInformation://圆盘信息屏
                    gridFrontSet.Visibility = Visibility.Collapsed;
                    lbFrontInfo.Visibility = Visibility.Collapsed;
                    btnFrontSettings.Visibility = Visibility.Collapsed;
                    // Only the TvpInformation and TvpLed cases make wpDevice visible, so the
                    // device panel must start hidden in XAML for the other versions.
                    wpDevice.Visibility = Visibility.Visible;
                    break;
                // TvpVideo hides the most: the front section, the settings button and
                // btnParameter, and it never reveals wpDevice.
                case SoftVersionType.TvpVideo://視頻效果
                    gridFrontSet.Visibility = Visibility.Collapsed;
                    lbFrontInfo.Visibility = Visibility.Collapsed;
                    btnFrontSettings.Visibility = Visibility.Collapsed;
                    btnParameter.Visibility = Visibility.Collapsed;
                    break;
                case SoftVersionType.TvpLed:
                    gridFrontSet.Visibility = Visibility.Collapsed;
                    lbFrontInfo.Visibility = Visibility.Collapsed;
                    btnFrontSettings.Visibility = Visibility.Collapsed;
                    wpDevice.Visibility = Visibility.Visible;
                    break;
                // TvpCustom keeps lbFrontInfo and btnFrontSettings visible while hiding the front
                // grid and btnParameter.
                case SoftVersionType.TvpCustom:
                    gridFrontSet.Visibility = Visibility.Collapsed;
                    btnParameter.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }

        }
    }
}

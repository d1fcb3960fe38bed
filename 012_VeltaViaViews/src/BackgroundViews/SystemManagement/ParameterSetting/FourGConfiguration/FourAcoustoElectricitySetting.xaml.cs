/*
 * A dialog that edits five settings of a device and tests it through web-service calls. On load it
 * fills three preset dropdowns and then applies any saved values from paramList, keyed by the same
 * five strings the save handler writes. The two relay buttons and three speaker buttons send test
 * commands immediately. The speaker buttons share a busy flag, kept in each button's Tag, so only
 * one announcement plays at a time. Saving posts all five values and closes the window only on
 * success.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FenteTia.Template;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.FourGConfiguration
{
    /// <summary>
    /// FourAcoustoElectricitySetting.xaml 的交互逻辑
    /// </summary>
    public partial class FourAcoustoElectricitySetting : WindowBase
    {
        /// <summary>
        /// The device record passed to every web-service call in this window; the caller must set
        /// it before any button is used.
        /// </summary>
        public base_four_lamp_association m_dksbModel = null;
        /// <summary>
        /// Saved settings supplied by the caller before the window loads; if it is null, the
        /// controls keep their defaults.
        /// </summary>
        public List<DeviceGetSettingParam> paramList = null;

        public FourAcoustoElectricitySetting()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The preset lists are filled and index 0 is selected before the saved values are applied.
        /// This lets a stored text replace the preset text rather than be overwritten by it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ZenrarenComboBoxKmhytsy.Items.Clear();
            ZenrarenComboBoxKmhytsy.Items.Add("出门欢迎");
          
            ZenrarenComboBoxKmhytsy.SelectedIndex = 0;

            ZenrarenComboBoxSksjds.Items.Clear();
            ZenrarenComboBoxSksjds.Items.Add("给我识别证件");
            ZenrarenComboBoxSksjds.Items.Add("请出示身份证");
            ZenrarenComboBoxSksjds.Items.Add("驾驶证通行");
        
            ZenrarenComboBoxSksjds.SelectedIndex = 0;

            ZenrarenComboBoxSkyebz.Items.Clear();
            ZenrarenComboBoxSkyebz.Items.Add("禁止乘坐");
            ZenrarenComboBoxSkyebz.Items.Add("请扣安全带");

            ZenrarenComboBoxSkyebz.SelectedIndex = 0;

            // Unknown keys fall to the default case and are ignored. If a key appears more than
            // once, the later entry wins because each match overwrites the control.
            if (paramList != null)
            {
                foreach (var it in paramList)
                {
                    switch (it.paramKey)
                    {
                        case "4torch"://开启手电筒
                            // Only the exact string "1" counts as checked; any other value,
                            // including an empty one, clears the box.
                            zenrarenCheckBoxEKZDL.IsChecked = (it.paramValue == "1");
                            break;
                        case "4voice"://语音播报
                            zenrarenCheckBoxYy.IsChecked = (it.paramValue == "1");
                            break;
                        case "4welcomeStr":
                            comboBoxKmhytsy.Text = it.paramValue;
                            break;
                        case "4requestText":
                            comboBoxSksjds.Text = it.paramValue;
                            break;
                        case "4seatbel":
                            comboBoxSkyebz.Text = it.paramValue;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        private void zenrarenButtonExK_Click(object sender, RoutedEventArgs e)
        {
            SendInstruction(1);
        }
        private void zenrarenButtonExG_Click(object sender, RoutedEventArgs e)
        {
            SendInstruction(2);
        }
        /// <summary>
        /// Sends a relay test command: type 1 comes from the ExK button and type 2 from the ExG
        /// button, always with the single parameter "1". On failure the service's error text is
        /// shown and nothing else changes.
        /// </summary>
        private void SendInstruction(int type)
        {
            List<string> param = new List<string>();
            param.Add("1");
            String errMessage = "";
            bool ret = WebServiceManager.Instance.testHardwareFourControlRelay(m_dksbModel, type, param, ref errMessage);
            if (!ret)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(errMessage, "提示");
            }
        }

        /// <summary>
        /// Copies the chosen preset into the matching comboBox text so it can be played or saved.
        /// The three handlers below follow the same pattern for their own pair of controls.
        /// </summary>
        private void ZenrarenComboBoxSkyebz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxSkyebz.Text = ZenrarenComboBoxSkyebz.SelectedValue.ToString();
        }

        private void ZenrarenComboBoxKmhytsy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxKmhytsy.Text = ZenrarenComboBoxKmhytsy.SelectedValue.ToString();
        }

        private void ZenrarenComboBoxSksjds_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxSksjds.Text = ZenrarenComboBoxSksjds.SelectedValue.ToString();
        }

        /// <summary>
        /// Plays the first announcement text on the device. Empty text is ignored, and so is a
        /// click while any of the three speakers is marked as playing.
        /// </summary>
        private void zenrarenButtonExKmhytsy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (comboBoxKmhytsy.Text.Length == 0)
                return;
            if (!IsPalyFinished())
                return;
            // The text is captured here so the timer thread does not read the control from off the
            // UI thread.
            string voiceStr = comboBoxKmhytsy.Text;
            // This call runs on the UI thread, so the window is blocked until the request returns
            // plus the extra second it sleeps on success.
            signPlayTextVoice(comboBoxKmhytsy.Text);
            // A background thread approximates playback time and then resets the button through
            // the Dispatcher, because WPF controls may only be touched on their owning thread.
            Thread exitThread = new Thread(() =>
            {
                // Estimates roughly four characters per second, rounded up by one second; for
                // example, a 10-character text gives 10/4 = 2, plus 1, so the thread waits 3000
                // ms.
                Thread.Sleep((voiceStr.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(() =>
                {
                    this.zenrarenButtonExKmhytsy.Source = new BitmapImage(new System.Uri("/Image/BackgroundManagement/loudspeaker_tb.png", UriKind.Relative));
                    this.zenrarenButtonExKmhytsy.Tag = "0";
                });
            });
            exitThread.Start();
            // Marks the button busy with the play icon and Tag "1". The thread sleeps at least one
            // second, so these assignments land before its reset.
            this.zenrarenButtonExKmhytsy.Source = new BitmapImage(new System.Uri("/Image/BackgroundManagement/loudspeaker_play.png", UriKind.Relative));
            this.zenrarenButtonExKmhytsy.Tag = "1";
        }

        /// <summary>
        /// Same flow as the first speaker button, but for the request text and the Dsst button.
        /// </summary>
        private void zenrarenButtonExDsst_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (comboBoxSksjds.Text.Length == 0)
                return;
            if (!IsPalyFinished())
                return;
            string voiceStr = comboBoxSksjds.Text;
            signPlayTextVoice(comboBoxSksjds.Text);
            Thread exitThread = new Thread(() =>
            {
                Thread.Sleep((voiceStr.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(() =>
                {
                    this.zenrarenButtonExDsst.Source = new BitmapImage(new System.Uri("/Image/BackgroundManagement/loudspeaker_tb.png", UriKind.Relative));
                    this.zenrarenButtonExDsst.Tag = "0";
                });
            });
            exitThread.Start();
            this.zenrarenButtonExDsst.Source = new BitmapImage(new System.Uri("/Image/BackgroundManagement/loudspeaker_play.png", UriKind.Relative));
            this.zenrarenButtonExDsst.Tag = "1";
        }

        /// <summary>
        /// Same flow again, for the seat-belt text and the Yjst button.
        /// </summary>
        private void zenrarenButtonExYjst_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (comboBoxSkyebz.Text.Length == 0)
                return;
            if (!IsPalyFinished())
                return;
            string voiceStr = comboBoxSkyebz.Text;
            signPlayTextVoice(comboBoxSkyebz.Text);
            Thread exitThread = new Thread(() =>
            {
                Thread.Sleep((voiceStr.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(() =>
                {
                    this.zenrarenButtonExYjst.Source = new BitmapImage(new System.Uri("/Image/BackgroundManagement/loudspeaker_tb.png", UriKind.Relative));
                    this.zenrarenButtonExYjst.Tag = "0";
                });
            });
            exitThread.Start();
            this.zenrarenButtonExYjst.Source = new BitmapImage(new System.Uri("/Image/BackgroundManagement/loudspeaker_play.png", UriKind.Relative));
            this.zenrarenButtonExYjst.Tag = "1";
        }
        /// <summary>
        /// Asks the service to speak the text on the device, showing a warning on failure and
        /// pausing one second on success.
        /// </summary>
        private void signPlayTextVoice(string voiceStr)
        {
            String errMessage = "";
            bool ret = WebServiceManager.Instance.testHardwareFourControlPlayVoice(m_dksbModel, voiceStr, ref errMessage);
            if (!ret)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(errMessage, "提示");
            }
            else
                Thread.Sleep(1000);
        }
        /// <summary>
        /// Returns false while any speaker button's Tag is "1". Each Tag must already hold a value,
        /// because ToString is called on it directly.
        /// </summary>
        private bool IsPalyFinished()
        {
            bool isRet = false;
            if (zenrarenButtonExKmhytsy.Tag.ToString() == "1")
                return isRet;

            if (zenrarenButtonExDsst.Tag.ToString() == "1")
                return isRet;

            if (zenrarenButtonExYjst.Tag.ToString() == "1")
                return isRet;

            return true;
        }

        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // This local list shadows the field of the same name, so the caller's paramList is not
            // modified by saving.
            List<DeviceGetSettingParam> paramList = new List<DeviceGetSettingParam>();

            DeviceGetSettingParam param = new DeviceGetSettingParam();
            param.paramKey = "4torch";
            // An indeterminate (null) checkbox state is saved as "0".
            param.paramValue = zenrarenCheckBoxEKZDL.IsChecked.GetValueOrDefault() ? "1" : "0"; 
            paramList.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "4voice";
            param.paramValue = zenrarenCheckBoxYy.IsChecked.GetValueOrDefault() ? "1" : "0";
            paramList.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "4welcomeStr";
            param.paramValue = comboBoxKmhytsy.Text;
            paramList.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "4requestText";
            param.paramValue = comboBoxSksjds.Text;
            paramList.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "4seatbel";
            param.paramValue = comboBoxSkyebz.Text;
            paramList.Add(param);

            String errMessage = "";
            // On failure the window stays open with the user's edits intact, so they can try
            // again.
            bool ret = WebServiceManager.Instance.UpdateHardwareFourSaveSetting(m_dksbModel, paramList, ref errMessage);
            if (!ret)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning(errMessage, "提示");
                return;
            }
            else
                this.Close();
        }
    }
}

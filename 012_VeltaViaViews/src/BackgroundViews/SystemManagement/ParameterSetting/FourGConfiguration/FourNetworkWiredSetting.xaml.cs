/*
 * Edits the simulated-lamp enable flag for the device record in m_dksbModel, and sends relay
 * on/off tests for one switch number. A caller may fill paramList before the window loads to
 * preset the checkbox. Save sends a one-item parameter list through UpdateHardwareFourSaveSetting
 * and closes the window only when that call succeeds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.FourGConfiguration
{
    /// <summary>
    /// FourNetworkWiredSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FourNetworkWiredSetting
    {
        /// <summary>
        /// Passed to both web-service calls; set it before the window is used.
        /// </summary>
        public base_four_lamp_association m_dksbModel = null;

        public FourNetworkWiredSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Optional preset values; only the simulated-lamp key is read, and other keys are ignored.
        /// </summary>
        public List<DeviceGetSettingParam> paramList = null;

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (paramList != null)
            {
                foreach (var param in paramList)
                {
                    switch (param.paramKey)
                    {
                        // The value "1" checks the box; any other value unchecks it.
                        case "Enabled_AnalogLamp_IHK5IOZL": this.tzxCheckBoxEKZDL.IsChecked = (param.paramValue == "1"); break;//模拟灯使能
                    }
                }
            }
        }
        /// <summary>
        /// 控灯 开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExK_Click(object sender, RoutedEventArgs e)
        {
            // Mode 1 is sent for on and mode 2 for off.
            this.hardTestHardwareFourFourControlRelay(1);
        }

        /// <summary>
        /// 控灯 关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExG_Click(object sender, RoutedEventArgs e)
        {
            this.hardTestHardwareFourFourControlRelay(2);
        }
        /// <summary>
        /// 测试控灯
        /// </summary>
        /// <param name="netMode"></param>
        private void hardTestHardwareFourFourControlRelay(int netMode)
        {
            // An empty box aborts silently. The length is tested before trimming, so
            // whitespace-only input passes and sends an empty switch number.
            if (this.TzxTextBoxExLampSwithNo.Text.Length==0)
            {
                return;
            }
            List<string> lampSwitch = new List<string>();
            lampSwitch.Add(this.TzxTextBoxExLampSwithNo.Text.Trim());
            string errMsg = "";
            // Success gives no feedback; only a failure shows errMsg.
            if (!ElmeVia.Modules.WebManager.WebServiceManager.Instance.testHardwareFourControlRelay(m_dksbModel, netMode, lampSwitch, ref errMsg))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(errMsg, "错误提示");
                return;
            }
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // This local list shadows the paramList field, which save leaves unchanged.
            List<DeviceGetSettingParam> paramList = new List<DeviceGetSettingParam>();
            DeviceGetSettingParam paramModel = new DeviceGetSettingParam();
            //设置模拟灯
            paramModel.paramKey = "Enabled_AnalogLamp_IHK5IOZL";
            // An indeterminate (null) checkbox counts as unchecked and sends "0".
            paramModel.paramValue = this.tzxCheckBoxEKZDL.IsChecked.GetValueOrDefault() ? "1" : "0";
            paramList.Add(paramModel);
            string errMsg = "";
            // On failure the window stays open, so the user can retry without losing the edit.
            if (!ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateHardwareFourSaveSetting(m_dksbModel, paramList, ref errMsg))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(errMsg, "错误提示");
            }
            else
                this.Close();
        }
    }
}

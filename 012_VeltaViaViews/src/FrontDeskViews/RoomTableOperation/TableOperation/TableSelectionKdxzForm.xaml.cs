/*
 * Lets a user set how long a room's lamp stays on, then switches the lamp on. Loading the window
 * fills the duration box from the front-office general setting, and the combo box can overwrite it
 * with 5, 10 or 15. Saving checks the duration only when the current-time option is selected. It
 * then drives the lamp hardware, stamps the room record with the time, mode and duration, stores
 * it and writes a log entry. The caller must assign roomModel before saving, because the save
 * handler dereferences it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using GarviTro;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL;
using QuaviNex;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation
{
    /// <summary>
    /// TableSelectionKdxzForm.xaml 的交互逻辑
    /// </summary>
    public partial class TableSelectionKdxzForm : WindowBase
    {
        /// <summary>
        /// Room being operated on, assigned by the caller after construction.
        /// </summary>
        public base_room_Info roomModel=null;
        /// <summary>
        /// Lamp mode saved to the room: 1 when the current-time option is checked, otherwise 0.
        /// </summary>
        int pc_exec_type = 0;
        /// <summary>
        /// Duration saved to the room, which the log message reports in minutes; it stays 5 unless
        /// the stored setting or a validated entry replaces it.
        /// </summary>
        int time_lenth_val = 5;
        public TableSelectionKdxzForm()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string kdxzsc = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_lamp_duration);
            if (!string.IsNullOrEmpty(kdxzsc))
            {
                textBoxLampDuration.Text= kdxzsc;
                // int.Parse throws if the stored setting is not a whole number, while an empty
                // setting leaves the default 5.
                time_lenth_val = int.Parse(kdxzsc);
            }
        }

        private void TzxComboBoxLampDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 or any index above 2 leaves the text unchanged.
            switch (TzxComboBoxLampDuration.SelectedIndex)
            {
                case 0: textBoxLampDuration.Text = "5"; break;
                case 1: textBoxLampDuration.Text = "10"; break;
                case 2: textBoxLampDuration.Text = "15"; break;
            }
        }


        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (radioButtonCurrentTime.IsChecked == true)
            {
                if (string.IsNullOrEmpty(textBoxLampDuration.Text))
                {
                    MessageBoxHelper.ShowMessage("开灯时长不能为空！", "提示");
                    return;
                }

                // Text that is not a whole number, such as "5.5" or a value too large for an int,
                // is rejected.
                int parsedDuration;
                if (!int.TryParse(textBoxLampDuration.Text, out parsedDuration))
                {
                    MessageBoxHelper.ShowMessage("开灯时长必须为整数！", "提示");
                    return;
                }
                time_lenth_val = parsedDuration;

                // For example, "0" parses successfully but is stopped here.
                if (time_lenth_val == 0)
                {
                    MessageBoxHelper.ShowMessage("开灯时长不能为 0", "提示");
                    return;
                }
            }
            
            // In the other mode the box is never read, so the loaded or default duration is what
            // gets saved.
            pc_exec_type = radioButtonCurrentTime.IsChecked == true ? 1 : 0;

            TableInfoManager.IsRoomLightControlDevice(roomModel, true, false);
            FourHardwareClass.Instance.IsToFourHardware(roomModel, FourHardwareOperateEnum.OpenLamp, 1, 1,0);

            roomModel.t_bkt_kdtime = DateTime.Now;
            roomModel.i_bkt_kdlx = pc_exec_type;//0为定时,1 为当前
            roomModel.i_bkt_kdsc = time_lenth_val;
            // The three fields are set first so the stored record carries the new time, mode and
            // duration together.
            RoomInfoManager.Instance.UpdateCzzlBktKdkz(roomModel);

            if (pc_exec_type == 1)
            {
                SystemLogger.InsertLoggerToSystem("开灯", "房间 " + roomModel.v_name + " " + roomModel.v_no + "执行开灯限制立即开灯" + time_lenth_val + " 分钟", 0);
            }
            else 
            {
                SystemLogger.InsertLoggerToSystem("开灯", "房间 " + roomModel.v_name + " " + roomModel.v_no + "执行开灯限制", 0);
            }

            this.Close();
        }
    }
}

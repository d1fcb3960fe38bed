/*
 * Lists the line associations of the device record in m_dksbModel, and lets the user add
 * associations through a modal selection window or delete the selected one through the web
 * service. The grid is reloaded after each change. The caller must set m_dksbModel before the
 * window loads, because the grid query reads its device ID and vendor number. A deletion is logged
 * with code "1022" only after the web service reports success.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.BackgroundViews.CommonForm;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.FourGConfiguration
{
    /// <summary>
    /// FourGHardwareLineForm.xaml 的交互逻辑
    /// </summary>
    public partial class FourGHardwareLineForm
    {
        /// <summary>
        /// Assign before showing the window; a null value throws when Window_Loaded builds the
        /// grid.
        /// </summary>
        public base_four_lamp_association m_dksbModel = null;

        public FourGHardwareLineForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadFourGInfo();//载入4G信息
        }

        /// <summary>
        /// 载入4G信息
        /// </summary>
        private void LoadFourGInfo()
        {
            // Assigns a freshly built list each time, so every reload replaces the whole grid
            // rather than updating rows in place.
            this.DataGridFourLampInfo.ItemsSource = getFourLampModel();
        }

        /// <summary>
        /// 获取四路信息
        /// </summary>
        /// <returns></returns>
        List<ElmeVia.Models.Model.FourGLampModel> getFourLampModel()
        {
            List<ElmeVia.Models.Model.FourGLampModel> list = new List<ElmeVia.Models.Model.FourGLampModel>();
            // Queries by the record's device ID and vendor number, with a fixed third argument of
            // 1.
            List<base_four_lamp_association> obList = GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.getDksbLBTypeList(m_dksbModel.v_device_id, m_dksbModel.v_vendor_no, 1);
            if (obList == null || obList.Count == 0)
            {
                // Returns an empty list, not null, so a device with no associations shows an empty
                // grid.
                return list;
            }
            ElmeVia.Models.Model.FourGLampModel newMode = null;
            foreach (var m in obList)
            {
                newMode = new ElmeVia.Models.Model.FourGLampModel();
                // Keeps the source record on the row so the delete handler can pass it back to the
                // web service.
                newMode.FourModel = m;
                // Example: a name "A" and number "3" are displayed as "A(3)".
                newMode.RoomNo = string.Format("{0}({1})", m.v_czzl_name, m.v_czzl_no);
                newMode.DeviceName = m.v_device_name;
                // Example: line number 2 is displayed as "2路".
                newMode.LineNumber = string.Format("{0}路", m.i_line_number);
                list.Add(newMode);
            }
            return list;
        }

        /// <summary>
        /// 添加路标牌信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Content_AddBtn(object sender, RoutedEventArgs e)
        {
            SelectTableInfoWindow form = new SelectTableInfoWindow();
            form.m_dksbModel = m_dksbModel;
            form.IsLineAssociation = true;
            form.Owner = this;
            // ShowDialog blocks until the selection window closes, so the reload that follows
            // always runs, whether or not anything was added.
            form.ShowDialog();
            LoadFourGInfo();
        }

        /// <summary>
        /// 删除路信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Content_DeleteBtn(object sender, RoutedEventArgs e)
        {
            var newModel = this.DataGridFourLampInfo.SelectedItem as ElmeVia.Models.Model.FourGLampModel;
            if (newModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择要删除的信息", "操作提示");
                return;
            }
            base_four_lamp_association dkbsModel = newModel.FourModel;
            bool flag = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("请问是否要删除该采集项信息[删除完成后，请重启该4G设备，使配置信息生效]", "询问");
            if (flag)
            {
                // Built from the record before the delete call, for the log entry written on
                // success.
                string keyDes = string.Format("设备ID:{0} 设备名称:{1} 线路编号:{2} 转换器编号:{3}", dkbsModel.v_device_id, dkbsModel.v_device_name, dkbsModel.i_line_number, dkbsModel.v_czzl_no);
                string errMsg = "";
                flag = ElmeVia.Modules.WebManager.WebServiceManager.Instance.deleteHardwareFourRoom(dkbsModel, ref errMsg);
                if (!flag)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show(errMsg, "错误提示");
                    return;
                }
                // Only reached after a successful delete; on failure the error is shown and the
                // grid is left unchanged.
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("1022", keyDes, 0);
                LoadFourGInfo();
            }
        }

        private void Content_Refresh(object sender, RoutedEventArgs e)
        {
            LoadFourGInfo();
        }

        private void Content_EscBtn(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
    }
}

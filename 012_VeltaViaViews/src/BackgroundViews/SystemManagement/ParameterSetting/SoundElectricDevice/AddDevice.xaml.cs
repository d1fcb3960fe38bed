/*
 * Dialog for adding a new audio-video device record or editing an existing one, depending on
 * whether a device object was passed to the constructor. Window_Loaded copies that object's
 * number, IP address and remark into the text boxes, or clears them in add mode. The save handler
 * checks the boxes and rejects a device number already held by another record. It then either
 * inserts a new record or writes the edits onto the passed object and updates it, and closes the
 * window only when the manager reports success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.SoundElectricDevice
{
    /// <summary>
    /// AddDevice.xaml 的交互逻辑
    /// </summary>
    public partial class AddDevice : WindowBase
    {
        /// <summary>
        /// Null means add mode; otherwise this is the record being edited, and saving changes its
        /// fields in place.
        /// </summary>
        GarviTro.base_device_info m_device;
        public AddDevice()
        {
            InitializeComponent();
            this.m_device = null;
        }
        /// <summary>
        /// The chained parameterless constructor first sets the field to null, and this body then
        /// replaces it with the given device.
        /// </summary>
        public AddDevice(GarviTro.base_device_info m_device)
            : this()
        {
            this.m_device = m_device;
        }
        /// <summary>
        /// 保存音视设备信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks use trimmed text, so a box holding only spaces counts as empty. Only the
            // first failing box is reported and focused.
            if (String.IsNullOrEmpty(this.TzxTextBoxDeviceNo.Text.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("设备编码不能为空", "提示");
                this.TzxTextBoxDeviceNo.Focus();
            }
            else if (string.IsNullOrEmpty(this.TextBoxDeviceIP.Text.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("设备IP地址不能为空", "提示");
                this.TextBoxDeviceIP.Focus();
            }
            else
            {
                GarviTro.base_device_info m_device_d = GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.GetDeviceModel(this.TzxTextBoxDeviceNo.Text.Trim());
                // A match is a conflict when adding, or when it is a different record from the one
                // being edited. For example, editing pk 5 and finding pk 5 is allowed, but finding
                // pk 7 is rejected.
                if (m_device_d != null && (this.m_device == null || this.m_device.pk != m_device_d.pk))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("设备编码：" + this.TzxTextBoxDeviceNo.Text.Trim() + "已经存在,请换为别的编码！", "提示");
                    return;
                }
                bool breturn = false;
                if (this.m_device == null)
                {
                    // New records get state 0, type 0 and the current time. The number and IP are
                    // stored as the raw box text, not the trimmed text used for the checks.
                    GarviTro.base_device_info newDevice = new GarviTro.base_device_info();
                    newDevice.t_create = DateTime.Now;
                    newDevice.v_no = this.TzxTextBoxDeviceNo.Text;
                    newDevice.v_ip_address = this.TextBoxDeviceIP.Text;
                    newDevice.i_state = 0;
                    newDevice.i_type = 0;
                    newDevice.v_remark = this.TextBoxDeviceRemark.Text;
                    breturn = GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.AddDevice(newDevice);
                }
                else
                {
                    // The edits are written onto the caller's object before UpdateDevice runs, so
                    // that object holds the new values even if the update returns false.
                    this.m_device.v_no = this.TzxTextBoxDeviceNo.Text;
                    this.m_device.v_remark = this.TextBoxDeviceRemark.Text;
                    this.m_device.v_ip_address = this.TextBoxDeviceIP.Text;
                    breturn = GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.UpdateDevice(this.m_device);
                }
                if (breturn)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowWarning("保存成功", "提示");
                    this.Close();
                }
                else
                {
                    // On failure the window stays open with the entered values so the user can
                    // correct them.
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("保存失败，请确认信息是否填写完整。", "提示");
                }
            }
        }
        /// <summary>
        /// 窗体初始加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.m_device == null)
            {
                this.TzxTextBoxDeviceNo.Text = "";
                this.TextBoxDeviceRemark.Text = "";
                this.TextBoxDeviceIP.Text = "";
            }
            else
            {
                this.TzxTextBoxDeviceNo.Text = this.m_device.v_no;
                this.TextBoxDeviceRemark.Text = this.m_device.v_remark;
                this.TextBoxDeviceIP.Text = this.m_device.v_ip_address;
            }
        }
    }
}

/*
 * Dialog that adds or edits one face recognition device record (name, IP, account and password)
 * through FaceDeviceManager. A caller leaves deviceInfo null to add a device, or sets it before
 * the window loads to edit one. On load the four text boxes are filled from that record, or a new
 * device gets a blank name and IP with a preset account and password. Save requires all four
 * fields to be non-blank after trimming and reports only the first missing one. It then writes the
 * trimmed values into the record and adds or updates it, and the window closes on success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    /// <summary>
    /// AddFaceDeviceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddFaceDeviceWindow : WindowBase
    {
        #region  字段和属性

        /// <summary>
        /// The record being edited, or null in add mode. After a successful add it holds the new
        /// object until the window closes.
        /// </summary>
        public base_face_device_info deviceInfo;
    
        #endregion

        #region 构造函数

        public AddFaceDeviceWindow()
        {
            deviceInfo = null;
            InitializeComponent();
        }

        #endregion
        #region 事件处理
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The else-if chain shows one prompt per click, for the first empty field in the order
            // name, IP, account, password. Nothing is saved in that case.
            if(string.IsNullOrEmpty(TextBoxDeviceName.Text.Trim()))
            {
                MessageBox.Show(Application.Current.MainWindow, "请输入设备姓名", "友情提示");
            }
            else if (string.IsNullOrEmpty(TextBoxDeviceIP.Text.Trim()))
            {
                MessageBox.Show(Application.Current.MainWindow, "请输入设备IP", "友情提示");
            }
            else if (string.IsNullOrEmpty(TextBoxDeviceAccount.Text.Trim()))
            {
                MessageBox.Show(Application.Current.MainWindow, "请输入设备账号", "友情提示");
            }
            else if (string.IsNullOrEmpty(TextBoxDevicePassword.Text.Trim()))
            {
                MessageBox.Show(Application.Current.MainWindow, "请输入设备密码", "友情提示");
            }
            else 
            {
                if (deviceInfo == null)
                {
                    deviceInfo = new base_face_device_info();
                    deviceInfo.v_device_name = TextBoxDeviceName.Text.Trim();
                    deviceInfo.v_device_ip = TextBoxDeviceIP.Text.Trim();
                    deviceInfo.v_device_account = TextBoxDeviceAccount.Text.Trim();
                    deviceInfo.v_device_pwd = TextBoxDevicePassword.Text.Trim();
                    deviceInfo.t_create_time = DateTime.Now;
                    deviceInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                    deviceInfo.v_operator = PublicVariables.CurrentUser.v_name;
                    bool ok = FaceDeviceManager.Instance.AddFaceDeviceInfoSet(deviceInfo);
                    if (ok)
                    {
                        MessageBox.Show(this, "添加成功", "友情提示");
                        Close();
                    }
                    else
                    {
                        // Reset to null so the next click retries as an add instead of updating a
                        // record that was never stored.
                        deviceInfo = null;
                        MessageBox.Show(this, "添加失败", "友情提示");
                    }
                }
                else 
                {
                    deviceInfo.v_device_name = TextBoxDeviceName.Text.Trim();
                    deviceInfo.v_device_ip = TextBoxDeviceIP.Text.Trim();
                    deviceInfo.v_device_account = TextBoxDeviceAccount.Text.Trim();
                    deviceInfo.v_device_pwd = TextBoxDevicePassword.Text.Trim();
                    // An update also stamps the current time and current user into the creation
                    // and operator fields, replacing the values loaded with the record.
                    deviceInfo.t_create_time = DateTime.Now;
                    deviceInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
                    deviceInfo.v_operator = PublicVariables.CurrentUser.v_name;
                    bool ok = FaceDeviceManager.Instance.UpdateFaceDeviceInfoSet(deviceInfo);
                    if (ok)
                    {
                        MessageBox.Show(this, "更新成功", "友情提示");
                        Close();
                    }
                    else
                    {
                        MessageBox.Show(this, "更新失败", "友情提示");
                    }
                }
            }

        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (deviceInfo == null)
            {
                TextBoxDeviceName.Text = "";
                TextBoxDeviceIP.Text = "";
                // A new device starts with both account and password set to admin, and the user
                // can overwrite either before saving.
                TextBoxDeviceAccount.Text = "admin";
                TextBoxDevicePassword.Text = "admin";
            }
            else
            {
                // In edit mode the boxes show the stored values, so pressing Save without changes
                // writes the same values back, trimmed.
                TextBoxDeviceName.Text = deviceInfo.v_device_name;
                TextBoxDeviceIP.Text = deviceInfo.v_device_ip;
                TextBoxDeviceAccount.Text = deviceInfo.v_device_account;
                TextBoxDevicePassword.Text = deviceInfo.v_device_pwd;
            }	
        }
    
        #endregion



    }
}

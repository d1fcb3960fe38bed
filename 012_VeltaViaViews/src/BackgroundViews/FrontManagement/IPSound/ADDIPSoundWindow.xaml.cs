/*
 * Adds or edits one IP speaker device record that is bound to a room. When the caller sets
 * selectModel before showing the window, Loaded fills the form from it and Save updates that same
 * object. When selectModel is null, Save builds a new record instead. Before any write, Save
 * checks the inputs and then runs BusinessRuleCheck, which resolves the typed room number into
 * roomModel and checks uniqueness against the full device list. Each successful write is logged;
 * an add clears the form for the next entry, and an edit closes the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.IPSound
{
    /// <summary>
    /// 新增IP音响设备
    /// </summary>
    public partial class ADDIPSoundWindow : WindowBase
    {
        /// <summary>
        /// Null means add mode. Non-null means edit mode: this object is changed in place and
        /// passed to UpdateIPSound, so the caller's reference sees the new values.
        /// </summary>
        public base_ip_sound_device selectModel = null;
        /// <summary>
        /// Set only by BusinessRuleCheck from the typed room number. Save reads its pk, name and
        /// number, so BusinessRuleCheck must succeed before the model is filled. The room name
        /// shown in the form is never saved.
        /// </summary>
        private base_room_Info roomModel = null;
        public ADDIPSoundWindow()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // In add mode the controls keep their XAML defaults.
            if (selectModel != null)
            {
                // The checkbox is ticked only when i_flag is exactly 1.
                cbxFlagDevice.IsChecked = selectModel.i_flag == 1;
                textboxName.Text = selectModel.v_terminal_name;
                textboxAddress.Text = selectModel.v_terminal_address;
                textboxPWD.Text = selectModel.v_terminal_pwd;
                textboxNo.Text = selectModel.v_callout_no;
                txtRoomID.Text = selectModel.v_room_no;
                textboxRoomName.Text = selectModel.v_room_name;
            }            
        }

        /// <summary>
        /// 选择房间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChoiceRoom_Click(object sender, RoutedEventArgs e)
        {
            RoomStateWindow rs = new RoomStateWindow();
            rs.Owner = this;
            rs.isSelectRoom = true;
            // ShowDialog blocks until the room window closes, so SelectRoomNo is read only after
            // the user has finished choosing.
            rs.ShowDialog();
            // An empty SelectRoomNo, as after a cancel, leaves the current room fields unchanged.
            if (!string.IsNullOrEmpty(rs.SelectRoomNo))
            {
                txtRoomID.Text = rs.SelectRoomNo;
                // If the lookup finds nothing, the room number is still filled in but the name
                // keeps its old text. The save-time check then rejects the unknown room.
                base_room_Info model = RoomInfoManager.Instance.getCzzlLbModelByNo(rs.SelectRoomNo);
                if (model != null)
                {
                    textboxRoomName.Text = model.v_name;
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Required fields are checked in this order, and the first empty one shows a message
            // and stops. Whitespace-only text counts as empty. The IP address is optional.
            if (string.IsNullOrEmpty(textboxName.Text.Trim()))
            {
                MessageBoxHelper.ShowDialog("请输入终端名称", "提示");
                return;
            }
            if (string.IsNullOrEmpty(textboxPWD.Text.Trim()))
            {
                MessageBoxHelper.ShowDialog("请输入终端密码", "提示");
                return;
            }
            if (string.IsNullOrEmpty(textboxNo.Text.Trim()))
            {
                MessageBoxHelper.ShowDialog("请输入呼出号码", "提示");
                return;
            }

            if (string.IsNullOrEmpty(txtRoomID.Text.Trim()))
            {
                MessageBoxHelper.ShowDialog("请输入房间号码", "提示");
                return;
            }

            if (!string.IsNullOrEmpty(textboxAddress.Text.Trim()))
            {
                string addressPattern = @"^((?:(?:25[0-5]|2[0-4]\d|[01]?\d?\d)\.){3}(?:25[0-5]|2[0-4]\d|[01]?\d?\d))$";
                if (!System.Text.RegularExpressions.Regex.IsMatch(textboxAddress.Text.Trim(), addressPattern))
                {
                    MessageBoxHelper.ShowDialog("请输入正确IP地址", "提示");
                    return;
                }
            }
            
            if (selectModel == null)
            {
                bool flag = BusinessRuleCheck(true);
                // A false result has already shown its own message, so Save just stops.
                if (!flag) return;
                base_ip_sound_device model = new base_ip_sound_device();
                model.i_flag = cbxFlagDevice.IsChecked == true ? 1 : 0;
                model.v_terminal_address = textboxAddress.Text.Trim();
                model.v_callout_no = textboxNo.Text.Trim();
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                // roomModel is non-null here because BusinessRuleCheck returns true only after
                // finding the room.
                model.i_room_pk = roomModel.pk;
                model.t_create_time = DateTime.Now;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
                model.v_room_name = roomModel.v_name;
                model.v_room_no = roomModel.v_no;
                model.v_terminal_name = textboxName.Text.Trim();
                model.v_terminal_pwd = textboxPWD.Text.Trim();
                bool info = IPSoundManager.Instance.AddIPSound(model);
                // On a false result nothing is shown, and the form keeps its input so the user can
                // retry.
                if (info)
                {
                    MessageBoxHelper.ShowDialog("添加成功", "提示");
                
                    string log = string.Format("操作员{0}[{1}]添加了IP音响设备，设备名称:[{2}]，设备IP地址:[{3}],呼出号码:[{4}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_terminal_name, model.v_terminal_address, model.v_callout_no);
                    SystemLogger.InsertLoggerToSystem("IP音响管理", log, 0);

                    //清空数据
                    cbxFlagDevice.IsChecked = true;
                    // Resets the form for the next device and ticks the checkbox again.
                    textboxName.Text = "";
                    textboxAddress.Text = "";
                    textboxPWD.Text = "";
                    textboxNo.Text = "";
                    txtRoomID.Text = "";
                    textboxRoomName.Text = "";
                }
            }
            else
            {
                bool flag = BusinessRuleCheck(false);
                if (!flag) return;
                selectModel.i_flag = cbxFlagDevice.IsChecked == true ? 1 : 0;
                selectModel.v_terminal_address = textboxAddress.Text.Trim();
                selectModel.v_callout_no = textboxNo.Text.Trim();
                // Editing also replaces the operator with the current user and overwrites
                // t_create_time with the current time.
                selectModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                selectModel.i_room_pk = roomModel.pk;
                selectModel.t_create_time = DateTime.Now;
                selectModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                selectModel.v_room_name = roomModel.v_name;
                selectModel.v_room_no = roomModel.v_no;
                selectModel.v_terminal_name = textboxName.Text.Trim();
                selectModel.v_terminal_pwd = textboxPWD.Text.Trim();
                
                bool info = IPSoundManager.Instance.UpdateIPSound(selectModel);
                if (info)
                {
                    MessageBoxHelper.ShowDialog("修改成功", "提示");

                    string log = string.Format("操作员{0}[{1}]修改了IP音响设备，设备名称:[{2}]，设备IP地址:[{3}],呼出号码:[{4}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectModel.v_terminal_name, selectModel.v_terminal_address, selectModel.v_callout_no);
                    SystemLogger.InsertLoggerToSystem("IP音响管理", log, 0);

                    // The window closes only after a successful update.
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 业务规则验证
        /// </summary>
        /// <returns></returns>
        private bool BusinessRuleCheck(bool isAdd)
        {
            // flag is never set to true, so every early return reports failure.
            bool flag = false;
            // Re-reads the room on every call, so a number typed by hand is checked just like one
            // picked in the dialog.
            roomModel = RoomInfoManager.Instance.getCzzlLbModelByNo(txtRoomID.Text.Trim());
            if (roomModel == null)
            {
                MessageBoxHelper.ShowDialog("房间号码不存在", "提示");
                return flag;
            }
            base_ip_sound_device model = null;
            var list = IPSoundManager.Instance.GetIPSoundModelList();
            // A null or empty list skips every duplicate check, and the method returns true once
            // the room exists.
            if (list != null && list.Count > 0)
            {
                if (isAdd)
                {
                    // Add-mode checks run in this order: name, callout number, address (only when
                    // one is entered), then room binding. Any existing device with the same value
                    // rejects the add, and the first conflict stops the check.
                    model = list.Where(e => e.v_terminal_name == textboxName.Text.Trim()).FirstOrDefault();
                    if (model != null)
                    {
                        MessageBoxHelper.ShowDialog("终端名称重复", "提示");
                        return flag;
                    }
                    model = list.Where(e => e.v_callout_no == textboxNo.Text.Trim()).FirstOrDefault();
                    if (model != null)
                    {
                        MessageBoxHelper.ShowDialog("呼出号码重复", "提示");
                        return flag;
                    }
                    if (!string.IsNullOrEmpty(textboxAddress.Text.Trim()))
                    {
                        model = list.Where(e => e.v_terminal_address == textboxAddress.Text.Trim()).FirstOrDefault();
                        if (model != null)
                        {
                            MessageBoxHelper.ShowDialog("终端IP地址重复", "提示");
                            return flag;
                        }
                    }
                    // A room may be bound to at most one speaker device.
                    model = list.Where(e => e.i_room_pk == roomModel.pk).FirstOrDefault();
                    if (model != null)
                    {
                        MessageBoxHelper.ShowDialog("该房间号已绑定音响", "提示");
                        return flag;
                    }
                }
                else
                {
                    // In edit mode a match counts as a duplicate only when it belongs to a
                    // different record. For example, editing pk 5 with its name unchanged finds pk
                    // 5 and passes, but using pk 7's name is rejected.
                    model = list.Where(e => e.v_terminal_name == textboxName.Text.Trim()).FirstOrDefault();
                    if (model != null && selectModel.pk != model.pk)
                    {
                        MessageBoxHelper.ShowDialog("终端名称重复", "提示");
                        return flag;
                    }
                    model = list.Where(e => e.v_callout_no == textboxNo.Text.Trim()).FirstOrDefault();
                    if (model != null && selectModel.pk != model.pk)
                    {
                        MessageBoxHelper.ShowDialog("呼出号码重复", "提示");
                        return flag;
                    }
                    if (!string.IsNullOrEmpty(textboxAddress.Text.Trim()))
                    {
                        model = list.Where(e => e.v_terminal_address == textboxAddress.Text.Trim()).FirstOrDefault();
                        if (model != null && selectModel.pk != model.pk)
                        {
                            MessageBoxHelper.ShowDialog("终端IP地址重复", "提示");
                            return flag;
                        }
                    }
                    // Moving the device to another room fails when that room already holds a
                    // different device.
                    model = list.Where(e => e.i_room_pk == roomModel.pk).FirstOrDefault();
                    if (model != null && selectModel.pk != model.pk)
                    {
                        MessageBoxHelper.ShowDialog("该房间号已绑定音响", "提示");
                        return flag;
                    }
                }
                
            }
            // Reached only when the room exists and no conflict was found.
            return true;
        }

    }
}

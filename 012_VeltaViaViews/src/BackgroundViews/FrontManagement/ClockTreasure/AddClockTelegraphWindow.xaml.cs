/*
 * Backs a WPF dialog that either registers a new clock device or edits an existing one, chosen by
 * whether clockTelegraphDataModel was set before the window opens. On load it reads two settings
 * to decide between networked mode, which needs a valid IP address, and local-only mode, which
 * hides the IP panel. Saving first checks the form, then calls ValidationClockTreaserChcek, which
 * fills the shared roomModel field that the save code then reads. Adding also checks the
 * device-count limit and clears the form on success so another device can be entered, while
 * editing closes the window on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.ClockRowRulesManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure {
    /// <summary>
    /// AddClockTelegraphWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddClockTelegraphWindow : WindowBase {

        /// <summary>
        /// Set by the caller before the window is shown to enter edit mode; when it stays null,
        /// btnSave_Click takes the add path.
        /// </summary>
        private ClockTelegraphData _clockTelegraphDataModel;
        public ClockTelegraphData clockTelegraphDataModel {
            get { return _clockTelegraphDataModel; }
            set { _clockTelegraphDataModel = value; }
        }

        //是否纯本地钟磬提醒器设置
        bool _isLocalClockTreasure = false;

        public AddClockTelegraphWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// The settings check runs first so that local mode and the hidden IP panel are in place
        /// before the fields are filled. In edit mode the room number shown comes from a lookup by
        /// the stored room key, not from the saved room name.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            VerificationClockTelegraphSetting();
            if (clockTelegraphDataModel != null) {
                txtDeverNo.Text = clockTelegraphDataModel.DataSource.v_id;
                txtIPAdress.Text = clockTelegraphDataModel.DataSource.v_ip_address;
                // Any stored value other than 1, including null, leaves the checkbox unchecked.
                if (clockTelegraphDataModel.DataSource.i_allow_alert.GetValueOrDefault() == 1) {
                    cbAllowAlert.IsChecked = true;
                }
                else {
                    cbAllowAlert.IsChecked = false;
                }

                base_room_Info roomModel;
                roomModel = RoomInfoManager.Instance.GetRoomInfoModel(clockTelegraphDataModel.DataSource.i_room_pk.Value);
                if (roomModel != null) {
                    txtRoomID.Text = roomModel.v_no;
                }
            }
            txtDeverNo.Focus();
        }

        /// <summary>
        /// Written by ValidationClockTreaserChcek and read by both save branches, so validation
        /// must run before the record is built.
        /// </summary>
        private base_room_Info roomModel;
        /// <summary>
        /// Checks run in order: device number, room, then IP address in networked mode. Only after
        /// those does the add or edit branch run its own checks.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e) {

            if (string.IsNullOrEmpty(txtDeverNo.Text.Trim())) {
                MessageBoxHelper.Show("请先录入钟磬编号", "提示");
                return;
            }
            if (string.IsNullOrEmpty(txtRoomID.Text.Trim())) {
                MessageBoxHelper.Show("请先选择钟磬所在房间", "提示");
                return;
            }
            if (!_isLocalClockTreasure) {
                if (string.IsNullOrEmpty(txtIPAdress.Text.Trim())) {
                    MessageBoxHelper.Show("请先录入钟磬IP地址", "提示");
                    return;
                }
                string pattern = @"^(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)\.(25[0-5]|2[0-4]\d|[0-1]\d{2}|[1-9]?\d)$";
                bool ipAdressState = Regex.IsMatch(txtIPAdress.Text, pattern);
                if (!ipAdressState) {
                    MessageBoxHelper.Show("ip地址格式错误", "提示");
                    return;
                }
            }
            else  {
                //本处理是传递给后台币对比处理实用
                txtIPAdress.Text = txtDeverNo.Text;
            }

            // Add path. When the device-count limit is reached, the message is shown and the
            // window closes without saving.
            if (clockTelegraphDataModel == null) {
                string errMsg = "";
                //店面钟磬台账数超出合同约定钟磬台账数
                bool state = ClockRowRulesManagment.VerificationCurrentBellDevcieCount(ref errMsg, true);
                if (!state) {
                    MessageBoxHelper.Show(errMsg, "提示");
                    Close();
                    return;
                }
                // Passing true checks the device number, IP address and room against every
                // existing record. In local mode the IP field already holds the device number, so
                // it is compared the same way.
                if (!ValidationClockTreaserChcek(true)) {
                    return;
                }
                base_bzq_info db = new base_bzq_info();
                db.t_create_time = DateTime.Now;
                db.i_operator_pk = PublicVariables.CurrentUser.pk;
                db.v_operator = PublicVariables.CurrentUser.v_name;
                db.v_id = txtDeverNo.Text;
                db.v_ip_address = txtIPAdress.Text;
                db.i_room_pk = roomModel.pk;
                db.v_room_name = roomModel.v_name;
                // New and edited records are both saved with status 0.
                db.i_status = 0;
                if (cbAllowAlert.IsChecked.GetValueOrDefault()) {
                    db.i_allow_alert = 1;
                }
                else {
                    db.i_allow_alert = 0;
                }

                bool isSuccess = ClockTelegraphManager.Instance.AddClockTreasure(db);
                if (isSuccess) {
                    MessageBoxHelper.Show("添加成功", "提示");
                    string strLoggerContent = string.Format("用户:{0}[{1}]添加钟磬设备IP地址：{2}[{3}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, db.v_id, db.v_ip_address);
                    SystemLogger.InsertLoggerToSystem("系统事件", strLoggerContent, 0);
                    // The window stays open after a successful add so the next device can be
                    // entered. The allow-alert checkbox keeps its value.
                    txtDeverNo.Text = "";
                    txtIPAdress.Text = "";
                    txtRoomID.Text = "";
                }
            }
            else {
                // Edit path. Passing false lets a duplicate match the record being edited, found
                // by its primary key.
                if (!ValidationClockTreaserChcek(false)) {
                    return;
                }
                base_bzq_info db = new base_bzq_info();
                // Only the primary key comes from the existing record. Every other field is
                // rebuilt from the form and the current user, so the creation time is reset to
                // now.
                db.pk = clockTelegraphDataModel.DataSource.pk;
                db.t_create_time = DateTime.Now;
                db.i_operator_pk = PublicVariables.CurrentUser.pk;
                db.v_operator = PublicVariables.CurrentUser.v_name;
                db.v_id = txtDeverNo.Text;
                db.v_ip_address = txtIPAdress.Text;
                db.i_room_pk = roomModel.pk;
                db.v_room_name = roomModel.v_name;
                db.i_status = 0;
                if (cbAllowAlert.IsChecked.GetValueOrDefault()) {
                    db.i_allow_alert = 1;
                }
                else {
                    db.i_allow_alert = 0;
                }

                bool isSuccess = ClockTelegraphManager.Instance.UpdateClockTreasure(db);
                if (isSuccess) {
                    MessageBoxHelper.Show("修改成功", "提示");

                    string strLoggerContent = string.Format("用户:{0}[{1}]修改钟纂设备IP地址：{2}[{3}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, db.v_id, db.v_ip_address);
                    SystemLogger.InsertLoggerToSystem("系统事件", strLoggerContent, 0);
                    Close();
                }
            }

        }

        /// <summary>
        /// Local mode applies only when the feature flag is "1" and the networking status setting
        /// is also "1". Any other combination leaves the window in networked mode with the IP panel
        /// visible.
        /// </summary>
        private void VerificationClockTelegraphSetting() {
            string clockTelegraphStarFlag = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_function);
            if (clockTelegraphStarFlag != null && clockTelegraphStarFlag == "1") {
                string networkingState = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_networking_status);
                if (networkingState == "1") {
                    _isLocalClockTreasure = true;
                    wpIPContent.Visibility = Visibility.Collapsed;
                }
            }

        }
        /// <summary>
        /// 验证前台钟磬的录入信息
        /// true:验证通过
        /// false:验证未通过
        /// </summary>
        bool ValidationClockTreaserChcek(bool isPostBack) {
            // Resolves the room from the typed room number and fails when there is no match. It
            // then tests device number, IP address and room in turn, so only the first conflict is
            // reported.
            bool returnState = false;
            base_bzq_info clockModel = null;
            roomModel = RoomInfoManager.Instance.getCzzlLbModelByNo(txtRoomID.Text.Trim());
            if (roomModel == null) {
                MessageBoxHelper.Show("选择房台错误", "提示");
                return returnState;
            }

            List<base_bzq_info> dataSource = ClockTelegraphManager.Instance.GetClockTreasureModelList();
            // When no records exist, nothing can conflict and the method returns true.
            if (dataSource != null && dataSource.Count > 0) {
                if (isPostBack) {
                    //逐步验证：先验证钟磬录入编号
                    clockModel = dataSource.Where(u => u.v_id == txtDeverNo.Text.Trim()).FirstOrDefault();
                    // On the add path any match is a conflict. For example, entering device number
                    // "A01" when a record already uses "A01" is rejected before the IP address is
                    // checked.
                    if (clockModel != null) {
                        MessageBoxHelper.Show("钟磬录入编号已存在请重新录入", "提示");
                        return returnState;
                    }

                    //逐步验证：再验证钟磬录入IP地址
                    clockModel = dataSource.Where(u => u.v_ip_address == txtIPAdress.Text.Trim()).FirstOrDefault();
                    if (clockModel != null) {
                        MessageBoxHelper.Show("钟磬录入IP地址已存在请重新录入", "提示");
                        return returnState;
                    }

                    //验证钟磬所在房间
                    clockModel = dataSource.Where(u => u.i_room_pk == roomModel.pk).FirstOrDefault();
                    if (clockModel != null) {
                        MessageBoxHelper.Show("钟磬要选择的房间已经存在钟磬，请重新选择", "提示");
                        return returnState;
                    }
                }
                else {
                    // Each lookup takes only the first matching record. A match is allowed only
                    // when its primary key equals the key of the record being edited.
                    clockModel = dataSource.Where(u => u.v_id == txtDeverNo.Text.Trim()).FirstOrDefault();

                    if (clockModel != null) {
                        if (clockTelegraphDataModel.DataSource.pk != clockModel.pk) {
                            MessageBoxHelper.Show("钟磬录入编号已存在请重新录入", "提示");
                            return returnState;
                        }
                    }
                    //逐步验证：再验证钟磬录入IP地址

                    clockModel = dataSource.Where(u => u.v_ip_address == txtIPAdress.Text.Trim()).FirstOrDefault();
                    if (clockModel != null) {
                        if (clockTelegraphDataModel.DataSource.pk != clockModel.pk) {
                            MessageBoxHelper.Show("钟磬录入IP地址已存在请重新录入", "提示");
                            return returnState;
                        }
                    }

                    //验证钟磬所在房间
                    clockModel = dataSource.Where(u => u.i_room_pk == roomModel.pk).FirstOrDefault();
                    if (clockModel != null) {
                        if (clockTelegraphDataModel.DataSource.pk != clockModel.pk) {
                            MessageBoxHelper.Show("钟磬要选择的房间已经存在钟磬，请重新选择", "提示");
                            return returnState;
                        }
                    }
                }
            }
            // Reached only when no conflict was found. By this point roomModel holds the resolved
            // room.
            return true;
        }

        /// <summary>
        /// Opens the room-state window in selection mode as a modal dialog owned by this window,
        /// then copies its SelectRoomNo into the room field once it closes.
        /// </summary>
        private void btnChoiceRoom_Click(object sender, RoutedEventArgs e) {
            RoomStateWindow rWin = new RoomStateWindow();
            rWin.Owner = this;
            rWin.isSelectRoom = true;
            rWin.ShowDialog();
            txtRoomID.Text = rWin.SelectRoomNo;
        }
    }
}

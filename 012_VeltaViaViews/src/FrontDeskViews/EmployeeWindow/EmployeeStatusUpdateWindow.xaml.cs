/*
 * Runs a dialog that turns a typed number into an employee record and decides whether that
 * employee may be put on the clock. The caller presets staffInfoModel and isNextbell. Loading
 * shows a prompt and prefills the employee number, and saving, by button or by the box's search
 * event, looks the employee up again and stores the result in staffInfoModel. In isNextbell mode
 * three front-office settings add a waiting-time check that can reject the employee or call for
 * authorization. The caller learns the outcome from DialogResult.
 */
using FenteTia.Controls.Buttons;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using System;
using System.Windows;
using System.Windows.Controls;
using GarviTro.Common;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow {
    /// <summary>
    /// 员工上钟更新界面
    /// </summary>
    public partial class EmployeeStatusUpdateWindow : WindowBase {
        /// <summary>
        /// 提示框标题
        /// </summary>
        private string caption = "提示";
        /// <summary>
        /// 员工信息
        /// </summary>
        public emp_staff_info staffInfoModel;
        /// <summary>
        /// 是否为手牌上钟
        /// </summary>
        public bool isNextbell = false;
        /// <summary>
        /// The window must be opened with ShowDialog, because the save handler sets DialogResult,
        /// which WPF allows only on modal windows.
        /// </summary>
        public EmployeeStatusUpdateWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // The two branches differ only in the label text; both prefill the box with the preset
            // staff number when one exists.
            if(isNextbell) {
                labelName.Content = "请输入手牌号";
                zenrarenTextBoxExSearch.Text = staffInfoModel != null ? staffInfoModel.v_no : "";
            } else {
                labelName.Content = "请选择员工";
                zenrarenTextBoxExSearch.Text = staffInfoModel != null ? staffInfoModel.v_no : "";
            }
            // Focus goes to the box so the user can type or scan at once.
            zenrarenTextBoxExSearch.GetFocus();
        }
        /// <summary>
        /// 保存事件
        /// </summary>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e) {
            string v_no = zenrarenTextBoxExSearch.Text.Trim();
            if(v_no == null) {
                MessageBoxHelper.mShowError("没有查询到员工！", caption);
                this.DialogResult = false; return;
            }
            // This overwrites the caller's preset record, so after the dialog staffInfoModel holds
            // the looked-up employee.
            staffInfoModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(v_no);
            if(staffInfoModel == null) {
                MessageBoxHelper.mShowError("没有查询到员工信息！", caption);
                this.DialogResult = false; return;
            }
            // The timing check applies only in isNextbell mode; otherwise a found employee is
            // accepted at once.
            if(isNextbell) {
                //判断上钟是否等待了足够长的时间，点钟台集中等钟不受限制
                string IsCheck = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_check_enabled_serve_arrival_time_the_clock);
                string IsCheck1 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_residue_serve_minute_the_clock);
                string IsCheck2 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_clock_down_authorization);
                // "1" turns the check on; IsCheck1 holds a margin in minutes, and IsCheck2 == "1"
                // allows authorization instead of outright refusal.
                if(IsCheck == "1") {
                    if(staffInfoModel.t_alone_time.HasValue == false) {
                        MessageBoxHelper.mShowError("员工没有下钟时间，请重新选择员工！", caption);
                        this.DialogResult = false; return;
                    }
                    DateTime sertime = staffInfoModel.t_alone_time.Value;
                    sertime = sertime.AddMinutes((double)staffInfoModel.i_service_time.Value);
                    // Example: with an alone time of 14:00, a service time of 60 and a margin of
                    // 10, the clock end is 15:00 and CheckTime is 14:50; before 14:50 the employee
                    // is refused or must be authorized.
                    var CheckTime = sertime.AddMinutes(-IsCheck1.ConvertStringToInt());//换钟要的最小时间
                    if(CheckTime > DateTime.Now) {
                        if(IsCheck2 != "1") {
                            MessageBoxHelper.mShowError("等待时间太短,下钟时间：", caption);
                            this.DialogResult = false;
                            this.Close();
                        } else {
                            if(MessageBoxHelper.mShowQuestion("下钟时间至,是否重新安排钟？", caption)) {
                                var f = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
                                f.Owner = PublicVariables.CurrentWindow;
                                f.ShowDialog();
                                // A failed or cancelled authorization rejects the assignment.
                                if(f.IsFlag == false) {
                                    this.DialogResult = false;
                                    this.Close(); return;
                                } else {
                                    this.DialogResult = true;
                                    // A log entry is written only when the authorization window
                                    // returned the authorizing employee.
                                    if(f.authorization != null) {
                                        var s = $"员工：【{f.authorization.v_no} {f.authorization.v_name}】对员工:【{staffInfoModel.v_name}】安排上钟进行授权。";
                                        SystemLogger.InsertLoggerToSystem(Constants.HandOperationClockView, s, 0);
                                    }
                                    this.Close();
                                }
                            } else {
                                this.DialogResult = false;
                                this.Close();
                            }
                        }
                        return;
                    }
                }
            }
            this.DialogResult = true; this.Close();
        }

        private void zenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e) {
            // Pressing search runs the same save logic; null arguments are fine because the
            // handler never reads sender or e.
            zenrarenButtonSave_Click(null, null);
        }
    }
}

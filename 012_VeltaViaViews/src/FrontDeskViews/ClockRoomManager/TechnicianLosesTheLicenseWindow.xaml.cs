/*
 * Takes technicians off the clock and resets their service state, for one technician found by a
 * typed number or for every staff member linked to a chosen attendance shift. The window's base
 * receives a PasswordWindow keyed by "TechnicianLosesTheLicenseWindow". The search handler fills
 * EmpStaffInfoModel, and a single-mode save re-runs it before reading the field. 中途下钟 goes to
 * EmployeeManipulation.HandleMidwayOffClock, and a 上钟员工 holding a v_prestore_item_key is refused.
 * Anyone else is reset and saved, and on success is logged with an attendance record of type 下钟.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.EmployeeManagerMCB;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;


namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// TechnicianLosesTheLicenseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianLosesTheLicenseWindow : WindowBase
    {
        /// <summary>
        /// Optional input from the caller; its StaffModel.v_no pre-fills the search box when the
        /// window loads.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;


        /// <summary>
        /// Result of the last search; null after a miss, which stops a single-mode save.
        /// </summary>
        private emp_staff_info EmpStaffInfoModel;


        /// <summary>
        /// Builds the base with a PasswordWindow using this window's function code, then creates
        /// the controls.
        /// </summary>
        public TechnicianLosesTheLicenseWindow()
            :base(new PasswordWindow("TechnicianLosesTheLicenseWindow"))
        {
            InitializeComponent();
        }


        private void TechnicianLosesTheLicenseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.zenrarenTextBoxExSearch.GetFocus();
            if (EmpStaffModel != null)
            {

                this.zenrarenTextBoxExSearch.Text = this.EmpStaffModel.StaffModel.v_no;
            }

            // The shift list feeds the combo, and the first shift is selected only when the list
            // is non-empty.
            List< GarviTro.base_attendance_shift > ItemsList = AttendanceShiftManager.Instance.GetAllCouponsModelList();
            this.ComboBoxsAttendanceItems.ItemsSource = ItemsList;

            if(ItemsList != null && ItemsList.Count > 0)
            {

                this.ComboBoxsAttendanceItems.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Looks up the employee by the trimmed search text and shows a reminder when there is no
        /// match. The save handler calls it with null arguments.
        /// </summary>
        private void ZenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            string strSearch = this.zenrarenTextBoxExSearch.Text.Trim();
            if (strSearch == null)
            {
                MessageBoxHelper.ShowMessage(Constants.Message_RemindInput, Constants.Message_RemindTitleText);
                return;
            }
            EmpStaffInfoModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(strSearch);
            if (EmpStaffInfoModel == null)
            {
                MessageBoxHelper.ShowMessage(Constants.Message_RemindInquireEmpTypeNull, Constants.Message_RemindTitleText);

            }
        }

        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {

            // Tab index 0 handles the searched technician and index 1 the whole selected shift;
            // any other index does nothing.
            if (this.TabControlType.SelectedIndex == 0)
            {
                //单选进行查询数据
                ZenrarenTextBoxExSearch_OnSearch(null,null);

                if (EmpStaffInfoModel == null)
                {

                    return;
                }

                // 中途下钟 is handed off and the window stays open.
                if (EmpStaffInfoModel.i_status == (int)ZenrarenAttendCalculation.中途下钟)
                {
                    EmployeeManipulation.HandleMidwayOffClock(this.EmpStaffInfoModel);
                    return;
                }
                else if (!string.IsNullOrEmpty(EmpStaffInfoModel.v_prestore_item_key)
                      && EmpStaffInfoModel.i_type == (int)ZenrarenEmploeeTypesCatalog.上钟员工)
                {
                    // Holding a prestore key as a 上钟员工 blocks the reset, so the key and type stay
                    // as they are.
                    MessageBoxHelper.ShowMessage(Constants.Message_RemindInquireWhetherLesson, Constants.Message_RemindTitleText);
                    return;

                }
                // Any other status reaches this reset, including one that is already 未工作.
                EmpStaffInfoModel.i_type = (int)ZenrarenEmploeeTypesCatalog.下钟员工;
                EmpStaffInfoModel.i_status = (int)ZenrarenAttendCalculation.未工作;
                // t_xb_time takes the current time, while t_alone_time and the prestore key are
                // cleared, the serve state returns to 空闲 and the service time goes to 0.
                EmpStaffInfoModel.t_xb_time = DateTime.Now;
                EmpStaffInfoModel.t_alone_time = null;
                //取消预约消费标识
                EmpStaffInfoModel.v_prestore_item_key = null;
                //技师服务状态恢复初始状态
                EmpStaffInfoModel.i_serve_state = (int)ZenrarenServiceStates.空闲;
                //技师服务时长初始化
                EmpStaffInfoModel.i_service_time = 0;
                // Every step below depends on this update returning true; on false the window
                // stays open without a message.
                bool Flag = EmployeeManager.Instance.UpdateEmployeeInfo(EmpStaffInfoModel);

                if (Flag)
                {

                    EmpMcbManager.EmpSystemLoggerMessage(EmpStaffInfoModel,null, "技师手动恢复");


                    //添加日志记录
                    string strLog = string.Format(Constants.Info_LogEmployeeLooseService,
                                                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                                                    EmpStaffInfoModel.v_name, EmpStaffInfoModel.v_no);

                    //记录操作日志
                    SystemLogger.InsertLoggerToSystem(
                        Constants.ModuleEmployeeManagerTitle,
                        strLog);
                    // The 下钟 attendance record is written after the operation log, and then the
                    // window closes.
                    EmpMcbManager.AddAttendanceRecord(EmpStaffInfoModel, (int)ZenrarenEmploeeTypesCatalog.下钟, 0, "", true);
                    this.Close();


                }

            }
            else if (this.TabControlType.SelectedIndex == 1)
            {

                // With no shift selected, the save does nothing.
                if (this.ComboBoxsAttendanceItems.SelectedValue == null)
                {
                    return;
                }
                // The cast requires the selected value to be an int; the result lists that shift's
                // staff links.
                List<GarviTro.base_attendance_shift_user> staffUserList = AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList((int)this.ComboBoxsAttendanceItems.SelectedValue);

                if (staffUserList != null && staffUserList.Count > 0)
                {
                    foreach (GarviTro.base_attendance_shift_user item in staffUserList)
                    {
                        // Each link's i_staff_pk is cast to int to load the employee, and
                        // employees that are not found are skipped.
                        GarviTro.emp_staff_info StaffCardInfoModel = EmployeeManager.Instance.GetEmployeeInfoModel((int)item.i_staff_pk);
                        if (StaffCardInfoModel == null)
                        {

                            continue;
                        }
                        // Midway-off staff are handed off one at a time inside the loop, and the
                        // loop continues.
                        if (StaffCardInfoModel.i_status == (int)ZenrarenAttendCalculation.中途下钟)
                        {
                            EmployeeManipulation.HandleMidwayOffClock(StaffCardInfoModel);
                            continue;
                        }
                        else if (!string.IsNullOrEmpty(StaffCardInfoModel.v_prestore_item_key)
                            && StaffCardInfoModel.i_type == (int)ZenrarenEmploeeTypesCatalog.上钟员工)
                        {
                            // In shift mode the refusal names the technician's v_no and the loop
                            // continues, so one message can appear for each blocked technician.
                            MessageBoxHelper.ShowMessage("工牌号：[" + StaffCardInfoModel.v_no + "]存在正在上课的商品，无法执行下钟operations.", Constants.Message_RemindTitleText);
                            continue;

                        }

                        StaffCardInfoModel.i_type = (int)ZenrarenEmploeeTypesCatalog.下钟员工;
                        StaffCardInfoModel.i_status = (int)ZenrarenAttendCalculation.未工作;
                        StaffCardInfoModel.t_xb_time = DateTime.Now;
                        StaffCardInfoModel.t_alone_time = null;
                        StaffCardInfoModel.v_prestore_item_key = null;
                        //技师服务状态恢复初始状态
                        StaffCardInfoModel.i_serve_state = (int)ZenrarenServiceStates.空闲;
                        //技师服务时长初始化
                        StaffCardInfoModel.i_service_time = 0;
                        // A failed update skips this person's logs and record, and the loop moves
                        // on.
                        bool Flag = EmployeeManager.Instance.UpdateEmployeeInfo(StaffCardInfoModel);

                        if (Flag)
                        {

                            //记录
                            EmpMcbManager.EmpSystemLoggerMessage(StaffCardInfoModel,null, "技师手动恢复");

                            //添加日志记录
                            string strLog = string.Format(Constants.Info_LogEmployeeLooseService,
                                                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                                                            StaffCardInfoModel.v_name, StaffCardInfoModel.v_no);

                            //记录操作日志
                            SystemLogger.InsertLoggerToSystem(
                                Constants.ModuleEmployeeManagerTitle,
                                strLog);

                            EmpMcbManager.AddAttendanceRecord(StaffCardInfoModel, (int)ZenrarenEmploeeTypesCatalog.下钟, 0, "", true);
                        }


                    }
                    // The close happens only when the shift had staff; with none, the window stays
                    // open and shows no message.
                    this.Close();


                }

            }


        }
    }
}

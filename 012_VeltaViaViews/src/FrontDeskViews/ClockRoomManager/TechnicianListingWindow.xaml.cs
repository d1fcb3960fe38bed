/*
 * Puts technicians on the clock, either one technician found by a typed number or every staff
 * member linked to a chosen attendance shift. The window's base is given a PasswordWindow keyed by
 * "TechnicianClock". The search handler stores the match in EmpStaffInfoModel, and a single-mode
 * save re-runs that search before reading it. Each candidate goes through the same checks: 正在工作 is
 * refused or skipped, and 中途下钟 goes to EmployeeManipulation.HandleMidwayOffClock. Anyone else is
 * set to working and saved, and is logged and given an attendance record only if the save
 * succeeds.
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
    /// TechnicianListingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianListingWindow : WindowBase
    {
        /// <summary>
        /// Set by the caller before the window loads; when it is present, its StaffModel.v_no
        /// pre-fills the search box. Left null, the box starts empty.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;

        /// <summary>
        /// Employee found by the last search, or null when there was no match; single-mode save
        /// stops on null.
        /// </summary>
        private emp_staff_info EmpStaffInfoModel;

        /// <summary>
        /// Builds the base with a PasswordWindow using the function code "TechnicianClock", then
        /// creates the controls.
        /// </summary>
        public TechnicianListingWindow()
            : base(new PasswordWindow("TechnicianClock"))
        {
            GC.Collect();
            InitializeComponent();
        }

        /// <summary>
        /// Focuses the search box, pre-fills it from EmpStaffModel and binds the shift combo.
        /// </summary>
        private void TechnicianListingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.zenrarenTextBoxExSearch.GetFocus();
            if (EmpStaffModel != null)
            {

                this.zenrarenTextBoxExSearch.Text = this.EmpStaffModel.StaffModel.v_no;
            }

            List<GarviTro.base_attendance_shift> ItemsList = AttendanceShiftManager.Instance.GetAllCouponsModelList();
            this.ComboBoxsAttendanceItems.ItemsSource = ItemsList;

            // A null or empty shift list leaves the combo without a selection, so a shift-mode
            // save returns at once.
            if (ItemsList != null && ItemsList.Count > 0)
            {

                this.ComboBoxsAttendanceItems.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Looks up the employee by the trimmed search text and caches the result for the save
        /// handler. A miss shows a reminder and leaves the field null. The save handler also calls
        /// this directly with null arguments.
        /// </summary>
        private void ZenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            string strSearch = this.zenrarenTextBoxExSearch.Text.Trim();
            if (strSearch == null)
            {
                MessageBoxHelper.ShowMessage(Constants.Message_RemindInput, Constants.Message_RemindTitleText);
                return;
            }
            this.EmpStaffInfoModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(strSearch);
            if (this.EmpStaffInfoModel == null)
            {
                MessageBoxHelper.ShowMessage(Constants.Message_RemindInquireEmpTypeNull, Constants.Message_RemindTitleText);

            }
        }

        /// <summary>
        /// Tab index 0 clocks in the one searched technician, and index 1 clocks in every staff
        /// member of the selected shift; any other index does nothing.
        /// </summary>
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {

            if (this.TabControlName.SelectedIndex == 0)
            {
                //单选进行查询数据
                ZenrarenTextBoxExSearch_OnSearch(null, null);

                // The search has already shown the not-found message, so the handler just returns.
                if (this.EmpStaffInfoModel == null)
                {

                    return;
                }

                // A technician who is already working is refused with a message, and a 中途下钟
                // technician is handed off; in both cases the window stays open.
                if (EmpStaffInfoModel.i_status == (int)ZenrarenAttendCalculation.正在工作)
                {
                    MessageBoxHelper.ShowMessage(Constants.Message_RemindInquireEmpTypeScrollBar, Constants.Message_RemindTitleText);
                    return;
                }
                else if (EmpStaffInfoModel.i_status == (int)ZenrarenAttendCalculation.中途下钟)
                {
                    EmployeeManipulation.HandleMidwayOffClock(this.EmpStaffInfoModel);
                    return;
                }
                EmpStaffInfoModel.i_status = (int)ZenrarenAttendCalculation.正在工作;
                // Type values above 1 fall back to 普通员工, so 2 or 3 become 普通员工 while 0 or 1 keep
                // their value.
                if (EmpStaffInfoModel.i_type > 1)
                {
                    EmpStaffInfoModel.i_type = (int)ZenrarenEmploeeTypesCatalog.普通员工;
                }

                // The start time becomes now and t_xx_time is cleared before the save.
                EmpStaffInfoModel.t_sb_time = DateTime.Now;
                EmpStaffInfoModel.t_xx_time = null;
                // Logging, the attendance record and closing happen only when the update returns
                // true. On false, the window stays open with no message.
                bool Flag = EmployeeManager.Instance.UpdateEmployeeInfo(EmpStaffInfoModel);

                if (Flag)
                {
                    EmpMcbManager.EmpSystemLoggerMessage(EmpStaffInfoModel, null, "技师点钟");
                    //添加上下钟记录
                    EmpMcbManager.AddAttendanceRecord(EmpStaffInfoModel, (int)ZenrarenEmploeeTypesCatalog.工作, 0, "", true);


                    //添加日志记录
                    string strLog = string.Format(Constants.Info_LogEmployeeSetJobTurn,
                                                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                                                    EmpStaffInfoModel.v_no, EmpStaffInfoModel.v_name);

                    //记录操作日志
                    SystemLogger.InsertLoggerToSystem(
                        Constants.ModuleEmployeeManagerTitle,
                        strLog);

                    MessageBoxHelper.ShowMessage(Constants.Message_RemindInquirePitchEmp, Constants.Message_RemindTitleText);
                   

                    this.Close();

                }
            }
            else if (this.TabControlName.SelectedIndex == 1)
            {

                // With no shift selected there is nothing to clock in.
                if (this.ComboBoxsAttendanceItems.SelectedValue == null)
                {
                    return;
                }
                // The cast needs the combo's selected value to be an int; the result lists the
                // links from that shift to its staff.
                List<GarviTro.base_attendance_shift_user> staffUserList = AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList((int)this.ComboBoxsAttendanceItems.SelectedValue);

                if (staffUserList != null && staffUserList.Count > 0)
                {
                    foreach (GarviTro.base_attendance_shift_user item in staffUserList)
                    {
                        // Each link's i_staff_pk loads the full employee, and employees that are
                        // not found are skipped.
                        GarviTro.emp_staff_info StaffCardInfoModel = EmployeeManager.Instance.GetEmployeeInfoModel(item.i_staff_pk.Value);
                        if (StaffCardInfoModel == null)
                        {

                            continue;
                        }
                        // Unlike single mode, a technician who is already working is skipped
                        // without a message and the loop goes on.
                        if (StaffCardInfoModel.i_status == (int)ZenrarenAttendCalculation.正在工作)
                        {
                            continue;
                        }
                        else if (StaffCardInfoModel.i_status == (int)ZenrarenAttendCalculation.中途下钟)
                        {
                            // Midway-off technicians are handed off one by one inside the loop,
                            // and the loop continues.
                            EmployeeManipulation.HandleMidwayOffClock(StaffCardInfoModel);
                            continue;
                        }
                        StaffCardInfoModel.i_status = (int)ZenrarenAttendCalculation.正在工作;
                        if (StaffCardInfoModel.i_type > 1)
                        {
                            StaffCardInfoModel.i_type = (int)ZenrarenEmploeeTypesCatalog.普通员工;
                        }

                        StaffCardInfoModel.t_sb_time = DateTime.Now;
                        StaffCardInfoModel.t_xx_time = null;
                        // A failed update skips this person's logs and record but does not stop
                        // the loop.
                        bool Flag = EmployeeManager.Instance.UpdateEmployeeInfo(StaffCardInfoModel);

                        if (Flag)
                        {

                            //记录
                            EmpMcbManager.EmpSystemLoggerMessage(StaffCardInfoModel, null, "技师点钟");

                            //添加上下钟记录
                            EmpMcbManager.AddAttendanceRecord(StaffCardInfoModel, (int)ZenrarenEmploeeTypesCatalog.工作, 0, "", true);


                            //添加日志记录
                            string strLog = string.Format(Constants.Info_LogEmployeeSetJobTurn,
                                                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                                                            StaffCardInfoModel.v_no, StaffCardInfoModel.v_name);

                            //记录操作日志
                            SystemLogger.InsertLoggerToSystem(
                                Constants.ModuleEmployeeManagerTitle,
                                strLog);
                        }


                    }

                }
                // The completion message and the close run even when the shift had no staff or
                // every person was skipped.
                MessageBoxHelper.ShowMessage(Constants.Message_RemindInquirePitchEmp, Constants.Message_RemindTitleText);
                this.Close();

            }





        }
    }

    /// <summary>
    /// 打开窗口前的密码窗口：以功能编码核对录入账号的权限（InputSystemPWDWindow），核对通过时 ShowDialog 返回 true
    /// </summary>
    public class PasswordWindow : VeltaVia.Views.FunctionViews.InputSystemPWDWindow
    {
        /// <summary>
        /// okSave is read when the window is closing, so it must already be set by then for
        /// DialogResult to become true.
        /// </summary>
        public PasswordWindow(string functionCode)
        {
            this.functionCode = functionCode;
            Closing += (sender, e) =>
            {
                if (okSave)
                {
                    DialogResult = true;
                }
            };
        }
    }
}

/*
 * Cancels an employee's leave from a front-desk window. The operator enters an employee number, or
 * the caller supplies one. The save handler re-runs the lookup, accepts only a record whose status
 * is 3, switches it to status 1 and persists it. After a successful update it repositions the
 * employee in the server work queue according to the checked radio button, adds an attendance
 * record and writes two log entries. The record is shared between handlers through staffInfoModel.
 * The reason text is assigned only in ReGetWordOption, so that call must stay before the log
 * message is built.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// ReportonLeaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportonLeaveWindow : WindowBase
    {
        /// <summary>
        /// Optional caller-supplied record; when set, its StaffModel number pre-fills the search
        /// box on load, taking priority over staffInfoModel.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;
        /// <summary>
        /// Holds the employee found by the last search and is the record the save handler edits and
        /// persists; a caller may set it before loading to pre-fill the number.
        /// </summary>
        public emp_staff_info staffInfoModel;
        /// <summary>
        /// Text of the checked reposition option, quoted in the log; stays empty if ReGetWordOption
        /// returns early or no option is checked.
        /// </summary>
        private string reason = "";
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportonLeaveWindow()
        {
            InitializeComponent();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Empty text returns before the lookup, so staffInfoModel keeps whatever it already
            // held; a failed lookup instead sets it to null, which stops the save handler.
            string searchString = zenrarenTextBoxExSearch.Text.Trim();
            if (searchString == "")
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入您要取消休假的员工", "提示");
                return;
            }
            staffInfoModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(searchString);
            if (staffInfoModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有找到指定编号的员工！", "提示");
                return;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Re-runs the lookup so a number edited after the last search is used; the handler
            // ignores its arguments, so nulls are passed.
            ZenrarenTextBoxExSearch_OnSearch(null, null);
            if (staffInfoModel == null)
            {
                return;
            }
            // A null status counts as 0 and is rejected like every value other than 3.
            if (staffInfoModel.i_status.GetValueOrDefault() != 3)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该员工目前状态不是休假状态，请重新设置！", "提示");
                return;
            }
            staffInfoModel.i_type = 0;
            staffInfoModel.i_status = 1;
            // After this copy both time fields hold the same value in the saved record.
            staffInfoModel.t_qj_ks_time = staffInfoModel.t_qj_js_time;
            bool result = EmployeeManager
                .Instance.UpdateEmployeeInfo(staffInfoModel);
            if (result)
            {
                EmpMcbManager.EmpSystemLoggerMessage(staffInfoModel, (bill_prestore_item)null, "销休");
                // Must run before the message below, because it is what assigns reason.
                ReGetWordOption();
                EmpMcbManager.AddAttendanceRecord(staffInfoModel,
                    1,
                    decimal.Zero, "", true);
                string message = string.Format("操作员【{0}】（编号：{1}）执行了编号为【{2}】" +
                    "的员工【{3}】的取消休假操作，处理原因：{4}",
                PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no,
                staffInfoModel.v_no, staffInfoModel.v_name,
                reason);
                Modules.LogManager.SystemLogger.InsertLoggerToSystem("EmployeeManagementWindow.xaml.cs 5206 行", message, 0);
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("执行成功！", "提示");
                this.Close();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReGetWordOption()
        {
            // Without a server list or an entry matching the employee's pk, nothing is
            // repositioned and reason is left unchanged.
            var serverList = AttendanceShiftManager.Instance.GetServerWorkModelList();
            if (serverList == null || serverList.Count == 0)
            {
                return;
            }
            var model = serverList.FirstOrDefault(t => t.i_emp_pk == staffInfoModel.pk);
            if (model == null)
            {
                return;
            }
            // Stays 0 when no radio button is checked, in which case reason is not reassigned.
            int option = 0;
            if (ZenrarenRadioButtonBuDong.IsChecked == true)
            {
                option = 0;
                reason = ZenrarenRadioButtonBuDong.Content.ToString();
            }
            else if (ZenrarenRadioButtonPaiTou.IsChecked == true)
            {
                option = 1;
                reason = ZenrarenRadioButtonPaiTou.Content.ToString();
            }
            else if (ZenrarenRadioButtonLessPaiWei.IsChecked == true)
            {
                option = 2;
                reason = ZenrarenRadioButtonLessPaiWei.Content.ToString();
            }
            else if (ZenrarenRadioButtonHighPaiWei.IsChecked == true)
            {
                option = 3;
                reason = ZenrarenRadioButtonHighPaiWei.Content.ToString();
            }
            switch (option)
            {
                case 0:
                    break;
                case 1:
                    // Queue position becomes 0; the turn number is left as it is.
                    model.i_now_number = 0;
                    break;
                case 2:
                    // Places the employee after every entry: with 4 entries the position becomes
                    // 5. The turn number is copied from the lowest in the scheduling list when it
                    // has items, else from the lowest in serverList, which includes this
                    // employee's own entry.
                    model.i_now_number = serverList.Count + 1;
                    if (SchedulingWorkManager.m_trueWorkList != null && SchedulingWorkManager.m_trueWorkList.Count > 0)
                    {
                        var model1 = SchedulingWorkManager.m_trueWorkList.OrderBy(t => t.ItemData.i_turn_number).FirstOrDefault();
                        if (model1 != null)
                        {
                            model.i_turn_number = model1.ItemData.i_turn_number;
                        }
                    }
                    else
                    {
                        var model1 = serverList.OrderBy(t => t.i_turn_number).FirstOrDefault();
                        if (model1 != null)
                        {
                            model.i_turn_number = model1.i_turn_number;
                        }
                    }
                    AttendanceShiftManager.Instance.UpdateTurnNumber(model);
                    break;
                case 3:
                    // Mirrors the previous case but copies the highest turn number: with
                    // serverList turn numbers 2, 5 and 9 and an empty scheduling list, the
                    // employee gets 9.
                    model.i_now_number = serverList.Count + 1;
                    if (SchedulingWorkManager.m_trueWorkList != null && SchedulingWorkManager.m_trueWorkList.Count > 0)
                    {
                        var model1 = SchedulingWorkManager.m_trueWorkList.OrderByDescending(t => t.ItemData.i_turn_number).FirstOrDefault();
                        if (model1 != null)
                        {
                            model.i_turn_number = model1.ItemData.i_turn_number;
                        }
                    }
                    else
                    {
                        var model1 = serverList.OrderByDescending(t => t.i_turn_number).FirstOrDefault();
                        if (model1 != null)
                        {
                            model.i_turn_number = model1.i_turn_number;
                        }
                    }
                    AttendanceShiftManager.Instance.UpdateTurnNumber(model);
                    break;
            }
            // Runs for every option, including 0 where the model is unchanged.
            AttendanceShiftManager.Instance.UpdateNowNumber(model);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportonLeaveWindow_Loaded(object sender, RoutedEventArgs e)
        {
            zenrarenTextBoxExSearch.GetFocus();
            // If neither model is set the box stays empty, and saving then shows the empty-input
            // prompt and stops.
            if (EmpStaffModel != null)
            {
                zenrarenTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
            }
            else if (staffInfoModel != null)
            {
                zenrarenTextBoxExSearch.Text = staffInfoModel.v_no;
            }
        }
    }
}

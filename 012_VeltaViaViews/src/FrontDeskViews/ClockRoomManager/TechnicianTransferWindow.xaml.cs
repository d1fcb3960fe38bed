/*
 * Lets a front-desk user move an employee from their bound attendance shift to a different one. On
 * load, both shift combo boxes are filled from one shift list fetched from AttendanceShiftManager.
 * If the opener set EmpStaffModel, that employee's number is searched at once. The search resolves
 * the typed number to an employee and their shift binding, then shows and locks the current shift.
 * Save repeats the search, checks that a binding exists and that the chosen shift differs, and
 * persists the change. It then patches the matching entry in SchedulingWorkManager.m_trueWorkList,
 * writes a system log and closes.
 */
using System;
using System.Windows;
using FenteTia.Controls.TextBoxs;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.SchedulingManager;
using System.Linq;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using System.Collections.Generic;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    ///<summary>
    /// 调整技师班次
    /// </summary>
    public partial class TechnicianTransferWindow
    {
        //员工信息

        #region 变量
        public AttendanceStaffInfo EmpStaffModel;

        /// <summary>
        /// Set by each search and used by save for the on-duty list lookup and the log text.
        /// </summary>
        private emp_staff_info empStaffModel;
        /// <summary>
        /// The found employee's shift binding, or null when no employee or binding was found. Save
        /// changes this object and passes it to the update call.
        /// </summary>
        private base_attendance_shift_user base_attendance_shiftUserModel;

        /// <summary>
        /// 班次数据
        /// </summary>
        private List<base_attendance_shift> baseCouponsModelList;

        #endregion

        #region 构造函数

        public TechnicianTransferWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region 事件

        #region 加载事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both boxes share this one list, so index 0 selects the first shift returned in each.
            baseCouponsModelList = AttendanceShiftManager.Instance.GetAllCouponsModelList();
            cmbOldAttendance.ItemsSource = baseCouponsModelList;
            cmbOldAttendance.SelectedIndex = 0;
            cmbNewAttendance.ItemsSource = baseCouponsModelList;
            cmbNewAttendance.SelectedIndex = 0;
            tzxTextBoxExSearch.GetFocus();

            // The opener fills EmpStaffModel before showing the window. When it is set, the search
            // runs immediately so the current shift appears without user input.
            if (EmpStaffModel != null)
            {
                this.tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
                tzxTextBoxExSearch_OnSearch(null, null);
            }
        }
        #endregion

        #region 搜索员工事件

        /// <summary>
        /// 搜索员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {

            // Reset before every lookup so that a previous employee's locked box and binding do
            // not carry over to a number that has no binding.
            cmbOldAttendance.IsEnabled = true;
            base_attendance_shiftUserModel = null;

            var vipNumber = this.tzxTextBoxExSearch.Text.Trim();

            if (vipNumber == null)
                MessageBoxHelper.ShowError("工号无效");
            else
            {
                empStaffModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(vipNumber);
                if (empStaffModel == null)
                    MessageBoxHelper.ShowError("当前搜索工号不存在");
                else
                {
                    base_attendance_shiftUserModel = AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(empStaffModel.pk);
                    if (base_attendance_shiftUserModel != null)
                    {
                        // If the bound shift pk is not in the loaded list, the selection becomes
                        // null while the box is still locked.
                        var shif = baseCouponsModelList.FirstOrDefault(x => x.pk == base_attendance_shiftUserModel.i_attendance_pk);
                        this.cmbOldAttendance.SelectedItem = shif;
                        cmbOldAttendance.IsEnabled = false;
                    }
                }
            }
        }
        #endregion

        #region 保存
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Save repeats the search on the current text, so the employee and binding match what
            // is typed even if the box was edited after the last search.
            tzxTextBoxExSearch_OnSearch(null, null);
            if (base_attendance_shiftUserModel == null)
            {
                MessageBoxHelper.ShowError("此员工暂未绑定班次关系!");
                return;
            }

            // The chosen shift is compared with the pk stored in the binding, not with the
            // old-shift combo box. Picking the bound shift again is rejected.
            var newswhiftpk = cmbNewAttendance.SelectedValue.ConvertObjectToInt();
            if (base_attendance_shiftUserModel.i_attendance_pk == newswhiftpk)
            {
                MessageBoxHelper.ShowError("当前选择班次没有发生改变!");
                return;
            }
            // The full shift record is looked up to get its name, which is copied into the binding
            // alongside the pk.
            var newAttendance = baseCouponsModelList.FirstOrDefault(x => x.pk == cmbNewAttendance.SelectedValue.ConvertObjectToInt());
            if (newAttendance == null)
            {
                MessageBoxHelper.ShowError("选择的新班次无效!");
                return;
            }
            else
            {
                // The binding is changed in memory before the update call. If the update fails,
                // the next search reassigns this field from the manager.
                base_attendance_shiftUserModel.i_attendance_pk = newAttendance.pk;
                base_attendance_shiftUserModel.v_attendance_name = newAttendance.v_name;
                var state = AttendanceShiftManager.Instance.UpdateAttendanceShiftUser(base_attendance_shiftUserModel);
                if (state)
                {
                    //更新缓存中的班次
                    var bcwModel = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == empStaffModel.pk);
                    // The employee may not be in the on-duty list. In that case only the stored
                    // binding changes.
                    if (bcwModel != null)
                    {
                        bcwModel.ItemData.i_bc_pk = base_attendance_shiftUserModel.i_attendance_pk;
                        bcwModel.ItemData.v_bc_name = base_attendance_shiftUserModel.v_attendance_name;
                    }
                    var loggerStr = string.Format(@"{0}-{1}成功将{2}:{3}班次更改为{4}",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                        empStaffModel.v_no, empStaffModel.v_name, base_attendance_shiftUserModel.v_attendance_name);
                    // The log line records the acting user, the employee and the new shift name.
                    SystemLogger.InsertLoggerToSystem("调整摸钟房班次", loggerStr, 0);
                    MessageBoxHelper.ShowSuccess("保存成功!");
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowError("班次修改失败!");
                }
            }
        }
        #endregion

        #endregion

    }
}

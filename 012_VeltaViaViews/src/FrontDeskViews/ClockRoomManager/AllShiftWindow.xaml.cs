/*
 * A dialog that swaps two attendance shifts, moving every user on the first shift to the second
 * and every user on the second to the first. The load handler fills both combo boxes from one
 * shift list and keeps a reference to the scheduling list held by SchedulingWorkManager. The save
 * handler validates the two choices, then rewrites the stored shift-user records through
 * AttendanceShiftManager. It then edits the matching in-memory schedule entries in place, shows a
 * message, writes a system log entry and closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.SchedulingManager;
using GarviTro;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using static VeltaVia.Modules.StaticVariables.PublicVariables;
using static ElmeVia.Modules.StaticVariables.PublicVariables;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// AllShiftWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AllShiftWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Set on load to the same list object as SchedulingWorkManager.m_trueWorkList, so item
        /// edits made here are seen by any other code holding that list.
        /// </summary>
        List<WordStaffInfo> m_lstWordTrueStaff = new List<WordStaffInfo>();
        List<base_attendance_shift> m_AttendanceList = new List<base_attendance_shift>();
        public AllShiftWindow()
        {
            InitializeComponent();
        }

        private void AllShiftWindow_OnLoad(object sender, RoutedEventArgs e)
        {
            m_AttendanceList = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllCouponsModelList();
            // Both combo boxes bind to one list, so the primary keys they return can be looked up
            // in m_AttendanceList when saving.
            cmbOldAttendance.ItemsSource = m_AttendanceList;
            cmbOldAttendance.SelectedIndex = 0;
            cmbNewAttendance.ItemsSource = m_AttendanceList;
            cmbNewAttendance.SelectedIndex = 0;
            m_lstWordTrueStaff = SchedulingWorkManager.m_trueWorkList;

        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (cmbOldAttendance.SelectedValue == null || cmbNewAttendance.SelectedValue == null)
            {
                MessageBoxHelper.ShowTipMessage("请选择班次替换", "提示");
                return;
            }
            else if (Equals(cmbOldAttendance.SelectedValue, cmbNewAttendance.SelectedValue))
            {
                MessageBoxHelper.ShowTipMessage("所选班次相同", "提示");
                return;
            }
            else
            {
                // FirstOrDefault yields null when no loaded shift has that pk; the null check
                // below then routes to the error message.
                var oldmodel = m_AttendanceList.FirstOrDefault(_ => _.pk == cmbOldAttendance.SelectedValue.ConvertObjectToInt());
                var newmodel = m_AttendanceList.FirstOrDefault(_ => _.pk == cmbNewAttendance.SelectedValue.ConvertObjectToInt());
                if (oldmodel != null && newmodel != null)
                {
                    // Both user lists are read before any update. If the second list were fetched
                    // after the first loop, it would contain the users just moved and send them
                    // back, undoing the swap.
                    var lstUser = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList(cmbOldAttendance.SelectedValue.ConvertObjectToInt());
                    var lstUserNew = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList(cmbNewAttendance.SelectedValue.ConvertObjectToInt());
                    if (lstUser != null && lstUser.Count > 0)
                    {
                        foreach (var item in lstUser)
                        {
                            item.i_attendance_pk = newmodel.pk;
                            item.v_attendance_name = newmodel.v_name;
                            GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.UpdateAttendanceShiftUser(item);
                        }
                    }
                    if (lstUserNew != null && lstUserNew.Count > 0)
                    {
                        foreach (var item in lstUserNew)
                        {
                            item.i_attendance_pk = oldmodel.pk;
                            item.v_attendance_name = oldmodel.v_name;
                            GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.UpdateAttendanceShiftUser(item);
                        }
                    }
                    // ToList takes both snapshots before anything is changed. For the same reason
                    // as above, this stops the second loop from catching entries the first loop
                    // has just reassigned.
                    var OldWordList = m_lstWordTrueStaff.Where(_ => _.ItemData.i_bc_pk == cmbOldAttendance.SelectedValue.ConvertObjectToInt()).ToList();
                    var NewWordList = m_lstWordTrueStaff.Where(_ => _.ItemData.i_bc_pk == cmbNewAttendance.SelectedValue.ConvertObjectToInt()).ToList();
                    if (OldWordList != null && OldWordList.Count > 0)
                    {
                        foreach (var item in OldWordList)
                        {
                            // Changes the shared schedule entries in place; nothing here saves
                            // them.
                            item.ItemData.i_bc_pk = newmodel.pk;
                            item.ItemData.v_bc_name = newmodel.v_name;
                        }
                    }
                    if (NewWordList != null && NewWordList.Count > 0)
                    {
                        foreach (var item in NewWordList)
                        {
                            item.ItemData.i_bc_pk = oldmodel.pk;
                            item.ItemData.v_bc_name = oldmodel.v_name;
                        }
                    }
                    MessageBoxHelper.ShowTipMessage("班次替换成功", "提示");
                    // The log text records the operator's name and number and the names of the two
                    // shifts that were swapped.
                    string message = string.Format("操作员{0},工号{1},成功将班表由{2}替换为{3}", CurrentUser.v_name, CurrentUser.v_no, oldmodel.v_name, newmodel.v_name);
                    SystemLogger.InsertLoggerToSystem("班表批量替换", message);
                    this.Close();
                }
                else
                {
                    // Reached when a selected pk is not in the list loaded when the window opened.
                    MessageBoxHelper.ShowTipMessage("班表获取异常,请刷新后替换", "提示");
                    return;
                }
            }
        }
    }
}

/*
 * A dialog that edits one employee's current service clock in one of three modes picked at
 * construction: the clock category, the end time, or the service length counted from the start
 * time. Before showing the window, the caller assigns StaffModel and ClockModel. On load,
 * Window_Loaded shows only the panel for the chosen mode and fills it from those models. On save,
 * btnSave_Click writes the edited values back to those same objects, saves them through the
 * employee, bill and scheduling managers, logs the change and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.Labels;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.WebManager;
using GarviTro.Common;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow.ClockUpControl
{
    /// <summary>
    /// Interaction logic for UpdateClockWindow.xaml
    /// </summary>
    public partial class UpdateClockWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Selects which of the three panels is shown and which branch of the save handler runs.
        /// </summary>
        public enum ClockType
        {
            /// <summary>
            /// 更改钟类
            /// </summary>
            updateClockType,
            /// <summary>
            /// 更改钟时
            /// </summary>
            updateClockTime,
            /// <summary>
            /// 更改声音时间
            /// </summary>
            updateSyTime
        }

        /// <summary>
        /// The parameterless constructor defaults to category editing, and the other constructor
        /// chains to it, so InitializeComponent always runs before a mode-specific title is set.
        /// </summary>
        public UpdateClockWindow()
        {
            clockTypeModel = ClockType.updateClockType;
            InitializeComponent();
        }

        public UpdateClockWindow(ClockType model)
            : this()
        {
            // This overwrites the default mode from the chained constructor, and the title is set
            // to match it.
            clockTypeModel = model;
            switch (clockTypeModel)
            {
                case ClockType.updateClockType:
                    this.Title = "更改钟类";
                    break;
                case ClockType.updateClockTime:
                    this.Title = "更改钟时";
                    break;
                case ClockType.updateSyTime:
                    this.Title = "更改声音";
                    break;
            }
        }

        /// <summary>
        /// Callers must set this and ClockModel before the window loads, because Window_Loaded
        /// reads them without null checks.
        /// </summary>
        public emp_staff_info StaffModel;
        public EmpUpClockClassModel ClockModel;
        public ClockType clockTypeModel;

        /// <summary>
        /// Each branch shows exactly one of the three panels and collapses the other two, so XAML
        /// defaults for visibility do not matter.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (clockTypeModel == ClockType.updateClockType)
            {
                wpClockType.Visibility = Visibility.Visible;
                wpSelectTime.Visibility = Visibility.Collapsed;
                wpSyTime.Visibility = Visibility.Collapsed;
                lbName.Content = StaffModel.v_name;

                // A non-null hand-tag number takes priority over a room number. If both are null,
                // or there is no prestore record, the two labels keep their XAML content.
                if (ClockModel.PrestoreModel != null && ClockModel.PrestoreModel.v_sp_no != null)
                {
                    lbHandOrRoom.Content = "手牌号：";
                    lbHandNo.Content = ClockModel.PrestoreModel.v_sp_no;
                }
                else if (ClockModel.PrestoreModel != null && ClockModel.PrestoreModel.v_room_no != null)
                {
                    lbHandOrRoom.Content = "房间号：";
                    lbHandNo.Content = ClockModel.PrestoreModel.v_room_no;
                }

                // Serve states 1 to 6 each map to one label text and one radio button. Any other
                // value leaves every radio button unchecked and the type label unchanged.
                switch (StaffModel.i_serve_state)
                {
                    case 1:
                        lbType.Content = "立钟";
                        RadioButtonLZ.IsChecked = true;
                        break;
                    case 2:
                        lbType.Content = "磁钟";
                        RadioButtonDZ.IsChecked = true;
                        break;
                    case 3:
                        lbType.Content = "特钟";
                        RadioButtonJB.IsChecked = true;
                        break;
                    case 4:
                        lbType.Content = "点钟";
                        RadioButtonCALL.IsChecked = true;
                        break;
                    case 5:
                        lbType.Content = "休钟";
                        RadioButtonXZ.IsChecked = true;
                        break;
                    case 6:
                        lbType.Content = "机钟";
                        RadioButtonJZ.IsChecked = true;
                        break;
                }
            }
            else if (clockTypeModel == ClockType.updateClockTime)
            {
                wpClockType.Visibility = Visibility.Collapsed;
                wpSelectTime.Visibility = Visibility.Visible;
                wpSyTime.Visibility = Visibility.Collapsed;
                lbClockType.Content = "钟类：";
                lbName.Content = StaffModel.v_name;

                if (ClockModel.PrestoreModel != null && ClockModel.PrestoreModel.v_sp_no != null)
                {
                    lbHandOrRoom.Content = "手牌号：";
                    lbHandNo.Content = ClockModel.PrestoreModel.v_sp_no;
                }
                else if (ClockModel.PrestoreModel != null && ClockModel.PrestoreModel.v_room_no != null)
                {
                    lbHandOrRoom.Content = "房间号：";
                    lbHandNo.Content = ClockModel.PrestoreModel.v_room_no;
                }
                if (ClockModel.PrestoreModel != null)
                {
                    lbType.Content = ClockModel.PrestoreModel.v_item_name;
                }
                // t_alone_time must hold a value here, because reading Value on an empty nullable
                // throws.
                dtpEndDate.SelectedDateTime = StaffModel.t_alone_time.Value;
            }
            else if (clockTypeModel == ClockType.updateSyTime)
            {
                wpClockType.Visibility = Visibility.Collapsed;
                wpSelectTime.Visibility = Visibility.Collapsed;
                wpSyTime.Visibility = Visibility.Visible;
                lbName.Content = StaffModel.v_name;
                lbClockType.Content = "钟类：";
                // When a prestore record exists, the item name assigned a few lines below replaces
                // this content.
                lbType.Content = StaffModel.v_name;

                if (ClockModel.PrestoreModel != null && ClockModel.PrestoreModel.v_sp_no != null)
                {
                    lbHandOrRoom.Content = "手牌号：";
                    lbHandNo.Content = ClockModel.PrestoreModel.v_sp_no;
                }
                else if (ClockModel.PrestoreModel != null && ClockModel.PrestoreModel.v_room_no != null)
                {
                    lbHandOrRoom.Content = "房间号：";
                    lbHandNo.Content = ClockModel.PrestoreModel.v_room_no;
                }
                if (ClockModel.PrestoreModel != null)
                {
                    lbType.Content = ClockModel.PrestoreModel.v_item_name;
                }
                // The suggested end is the start time plus the stored service minutes. For
                // example, a start of 14:00 with 90 minutes gives 15:30. This reads
                // ClockModel.StaffModel, not the StaffModel field.
                dtpLZtime.SelectedDateTime = ClockModel.ServerModel.t_sz_time.Value.AddMinutes(ClockModel.StaffModel.i_service_time.Value);
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (clockTypeModel == ClockType.updateClockType)
            {
                // The old category name is captured before StaffModel is changed, so the operation
                // log can show both the previous and the new category.
                string oldClockType = "";
                if (StaffModel.i_serve_state.Value == 1)
                {
                    oldClockType = "立钟";
                }
                else if (StaffModel.i_serve_state.Value == 2)
                {
                    oldClockType = "磁钟";
                }
                else if (StaffModel.i_serve_state.Value == 3)
                {
                    oldClockType = "特钟";
                }
                else if (StaffModel.i_serve_state.Value == 4)
                {
                    oldClockType = "点钟";
                }
                else if (StaffModel.i_serve_state.Value == 5)
                {
                    oldClockType = "休钟";
                }
                else if (StaffModel.i_serve_state.Value == 6)
                {
                    oldClockType = "机钟";
                }
                // 变更之前的员工
                var oldEmpModel = StaffModel.DeepCloneObject();
                // 记录变更
                string newClockType = "";
                // If no radio button is checked, i_serve_state stays as it was and newClockType
                // stays empty.
                if (RadioButtonLZ.IsChecked == true)
                {
                    StaffModel.i_serve_state = 1;
                    newClockType = "立钟";
                }
                else if (RadioButtonDZ.IsChecked == true)
                {
                    StaffModel.i_serve_state = 2;
                    newClockType = "磁钟";
                }
                else if (RadioButtonJB.IsChecked == true)
                {
                    StaffModel.i_serve_state = 3;
                    newClockType = "特钟";
                }
                else if (RadioButtonCALL.IsChecked == true)
                {
                    StaffModel.i_serve_state = 4;
                    newClockType = "点钟";
                }
                else if (RadioButtonXZ.IsChecked == true)
                {
                    StaffModel.i_serve_state = 5;
                    newClockType = "休钟";
                }
                else if (RadioButtonJZ.IsChecked == true)
                {
                    StaffModel.i_serve_state = 6;
                    newClockType = "机钟";
                }
                // 吧当前钟放到第一位
                List<emp_staff_info> empList = ItemsComManager.tuiPrestoreEmployee(ClockModel.PrestoreModel);
                if (empList != null && empList.Count > 0)
                {
                    // This counts the employees on the prestore record who already have the newly
                    // chosen state. When the count is above 2, the save stops and the window stays
                    // open. StaffModel has already been given the new state at that point.
                    var clickEmpModel = empList.Where(emp => emp.i_serve_state == StaffModel.i_serve_state).ToList();
                    if (clickEmpModel.Count > 2)
                    {
                        MessageBoxHelper.Show("班钟", "该钟类已选满不能继续添加！", MessageBoxButton.OK);
                        return;
                    }
                    // The entry with the same pk is replaced by the edited StaffModel. List.Add
                    // places it at the end of the list.
                    emp_staff_info empTemp = empList.FirstOrDefault(emp => emp.pk == StaffModel.pk);
                    if (empTemp != null)
                    {
                        empList.Remove(empTemp);
                        empList.Add(StaffModel);
                    }
                }

                var itemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(ClockModel.PrestoreModel.i_item_pk.Value);
                // The scheduling adjustment applies only when the prestore op status is 1 and the
                // service item is either not found or has i_item_in_bells set to 1.
                if (ClockModel.PrestoreModel.i_op_status == 1 && (itemModel == null || itemModel.i_item_in_bells == 1))
                {
                    var value = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                    // This step is skipped only when the system setting equals the yes value and
                    // the record is flagged as an added clock.
                    if (!(value == "是" && ClockModel.PrestoreModel.i_add_clock_flag == 1))
                    {
                        // The old copy is released from scheduling first, and then the edited
                        // employee is booked under the new category.
                        SchedulingWorkManager.EditWorkInfo(oldEmpModel as emp_staff_info, StaffClockType.dowmStaff, false, true, false);
                        SchedulingWorkManager.EditWorkInfo(StaffModel, StaffClockType.订钟, false, true, false);
                    }
                }
                   

                // The reordered list is written back to the prestore record before the record and
                // the employee are saved, so both saves reflect the new assignment.
                ItemsComManager.AssignmentPrestoreItemEmp(empList, ClockModel.PrestoreModel);
                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(ClockModel.PrestoreModel);
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(StaffModel);
                EmpMcbManager.EmpSystemLoggerMessage(StaffModel, ClockModel.PrestoreModel, "员工服务项目修改");
                EmpMcbManager.AddEmpServeItem(StaffModel, ClockModel.PrestoreModel, 1);
                SystemLogger.InsertLoggerToSystem(Constants.NormalOperationLog, "操作员" + PublicVariables.CurrentUser.v_name + "，修改了员工：" + ClockModel.StaffModel.v_name + "的钟类，由原来的：" + oldClockType + "变更为：" + newClockType, 0);
            }
            else if (clockTypeModel == ClockType.updateClockTime)
            {
                // The previous end time is kept only for the log message, because the model is
                // overwritten on the next line.
                var oldEndDate = StaffModel.t_alone_time.Value;
                // Only the employee record is saved in this mode. The prestore item and the
                // scheduling data are not touched.
                StaffModel.t_alone_time = this.dtpEndDate.SelectedDateTime;
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(StaffModel);
                EmpMcbManager.EmpSystemLoggerMessage(StaffModel, ClockModel.PrestoreModel, "员工服务项目修改");
                EmpMcbManager.AddEmpServeItem(StaffModel, ClockModel.PrestoreModel, 1);
                SystemLogger.InsertLoggerToSystem(Constants.NormalOperationLog, "操作员" + PublicVariables.CurrentUser.v_name + "，修改了员工：" + StaffModel.v_name + "的钟时，由原来的：" + oldEndDate.ToString() + "变更为：" + this.dtpEndDate.SelectedDateTime.ToString(), 0);
            }
            else if (clockTypeModel == ClockType.updateSyTime)
            {
                // An end earlier than the clock start is rejected and the window stays open. An
                // equal time passes the check and gives a service time of 0 minutes.
                if (this.dtpLZtime.SelectedDateTime < ClockModel.ServerModel.t_sz_time)
                {
                    MessageBoxHelper.Show("音频", "当前时间不能小于上钟时间！", MessageBoxButton.OK);
                    return;
                }
                int oldTime = ClockModel.StaffModel.i_service_time.Value;

                TimeSpan timeSpan = (this.dtpLZtime.SelectedDateTime - ClockModel.ServerModel.t_sz_time).Value;
                // The cast drops partial minutes. For example, a start of 14:00 and a chosen time
                // of 15:45:30 give TotalMinutes 105.5, which becomes 105.
                int newTime = (int)timeSpan.TotalMinutes;
                // The same minute count goes onto both the staff model and the serve-item model,
                // so the two stored durations stay equal.
                ClockModel.StaffModel.i_service_time = newTime;
                ClockModel.ServerModel.i_item_serve_time = newTime;
                EmployeeManager.Instance.UpdateEmpServeItem(ClockModel.ServerModel);
                // The web service is called after the serve item is saved and is passed that
                // item's pk.
                WebServiceManager.Instance.UpdateEmpWorkClock(ClockModel.ServerModel.pk);
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(ClockModel.StaffModel);
                EmpMcbManager.EmpSystemLoggerMessage(ClockModel.StaffModel, ClockModel.PrestoreModel, "员工服务项目修改");
                EmpMcbManager.AddEmpServeItem(ClockModel.StaffModel, ClockModel.PrestoreModel, 1);

                SystemLogger.InsertLoggerToSystem(Constants.NormalOperationLog, "操作员" + PublicVariables.CurrentUser.v_name + "，修改了员工：" + ClockModel.StaffModel.v_name + "的上钟时间，由原来的：" + oldTime.ToString() + "变更为：" + newTime.ToString(), 0);

            }
            // This is reached only when no branch returned early, so a rejected save leaves the
            // dialog open for correction.
            this.Close();
        }
    }
}

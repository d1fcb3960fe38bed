/*
 * Builds the clock-room desk: one card group per department, filled with a card for each working
 * technician and each resting attendance-shift employee, and keeps a sorted bottom list of idle
 * staff in step. SetDeskDatas reloads settings and scheduling data, then builds the groups in two
 * passes and publishes them to the bound collections. Settings read there stay in fields for later
 * refreshes. remainingServeiceTime turns a start time and a duration in minutes into
 * remaining-time text, and RefreshBottomGrid adds or removes one employee in EmpStaffList as that
 * employee's status changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// ClockRoomManageMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClockRoomManageMainWindow : WindowBase
    {
        // 部门卡片刷新时读取的显示设置
        private string m_showWheelClock;   // 轮钟
        private string m_showSelectClock;   // 选钟
        private string m_showCallClock;   // call钟
        private string m_showOClock;   // 点钟
        private string m_showJiaBan;   // 加班
        private string m_showJiaClock;   // 加钟
        private string m_showStaffResting;   // 员工休息
        private string m_showStaffOnLeave;   // 员工请假
        private string m_showStaffIdle;   // 员工空闲
        private string m_showStaffOffWork;   // 员工下班
        private string m_showStaffDispatched;   // 员工派工
        private string m_showStaffOnClock;   // 员工上钟
        private int m_nameOrNoShow;      // 0 显示编号，其他显示姓名
        private int m_selectDepartmentShow;      // 1 按部门分组过滤
        private string[] m_selectDepartments; // 分组过滤的部门
        /// <summary>
        /// Primary key of the employee selected before a rebuild; 0 means nothing was selected, and
        /// the rebuild then skips the search for a card to reselect.
        /// </summary>
        private int m_selectedStaffPk;      // 选中员工的主键
        /// <summary>
        /// Working-staff list copied from SchedulingWorkManager on each rebuild; when the rebuild
        /// type is not 0 it holds only the staff whose work types include that type.
        /// </summary>
        private List<WordStaffInfo> m_trueWorkStaffList;
        /// <summary>
        /// Department groups from the most recent type 0 rebuild, which shows every work type.
        /// </summary>
        private List<ClockRoomAttendance> m_clockRoomAttendanceList;
        // 语音播报
        private EmpStaffSpeakInfo m_currentStaffRecord;
        private List<EmpStaffSpeakInfo> m_speakInfoList = new List<EmpStaffSpeakInfo>();
        private string m_empSpeakMsg;
        private int m_speakCount;
        // 列表选择与拖拽
        private int m_lastSelectedDepartmentPk;
        private bool m_isDragging;

        /// <summary>
        /// Rebuilds every department card for the given type, where 0 means all work types;
        /// isRefEmp decides whether the waiting-staff refresh timer is started afterwards. Any
        /// exception ends the rebuild early with no message, and the busy indicator is still
        /// collapsed at the end.
        /// </summary>
        private void SetDeskDatas(int type, bool isRefEmp = true)
        {
            // The busy indicator stays visible while the rebuild runs and is hidden at the end of
            // the method whether or not the try block finished.
            this.IsBusyVisibility = Visibility.Visible;
            try
            {
                // Both bound lists are emptied first, so if no department qualifies the desk stays
                // empty.
                this.ClockRoomAttendanceList.Clear();
                this.EmpStaffList.Clear();
                if (this.SelectEmpStaffModel != null)
                {
                    // The selected pk is saved before the cards are replaced, so the same employee
                    // can be selected again on the newly built card objects.
                    this.m_selectedStaffPk = this.SelectEmpStaffModel.StaffModel.pk;
                }
                //获取所有配置
                LoadDepartmentSetting();
                // Scheduling data must be loaded here before SchedulingWorkManager.m_trueWorkList
                // is read further down, or the cards would be built from stale working-staff data.
                SchedulingWorkManager.LoadWorkInfo();
                #region 初始化界面
                string v_server_sort_mode = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_clock_identical_sort_mode);
                // The button is hidden when the sort-mode setting equals resource key 57 and shown
                // for any other value, including a missing setting.
                if (v_server_sort_mode == StringTable.Get(57))
                {
                    this.ZenrarenButtonExCXPZ.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.ZenrarenButtonExCXPZ.Visibility = Visibility.Visible;
                }

                List<ClockRoomAttendance> clockRoomAttendanceList =
                    new List<ClockRoomAttendance>();
                // Only departments whose v_department_type is exactly the string "2" get a card
                // group; others are never shown.
                List<base_department_info> deptList = DepartmentManager.Instance.GetDepartmentModelList().Where(x => x.v_department_type.Equals(2.ToString())).ToList();

                // Every attendance-shift record is loaded here and drives the second pass, which
                // builds the resting cards.
                List<base_attendance_shift_user> allAttendanceModelList = AttendanceShiftManager.Instance.GetAllAttendanceModelList();

                string i_staff_area_size_width =
                    WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting
                        .i_staff_area_size_width);
                // Every card built below gets the same configured width and height.
                int staffAreaWidth = i_staff_area_size_width.ConvertStringToInt();
                string i_staff_area_size_height =
                    WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting
                        .i_staff_area_size_height);
                int staffAreaHeight = i_staff_area_size_height.ConvertStringToInt();

                this.m_showStaffIdle = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_kx);//值-不显示

                // These staff-state flags are kept in fields; the card building below reads only
                // the clock display flags.
                this.m_showStaffDispatched = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_pg);
                this.m_showStaffOnClock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_sz);
                this.m_showStaffOffWork = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_xb);
                this.m_showStaffOnLeave = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_xj);
                this.m_showStaffResting = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_xx);

                string v_nameorno_show = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_nameorno_show);//技师显示（工号或者姓名显示）
                // When the setting is missing, m_nameOrNoShow keeps its previous value.
                if (v_nameorno_show != null)
                {
                    this.m_nameOrNoShow = v_nameorno_show.ConvertStringToInt();
                }

                this.m_showWheelClock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_lun_clock);
                this.m_showOClock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_dian_clock);
                this.m_showJiaBan = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_jia_ban);
                this.m_showCallClock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_call_clock);
                this.m_showSelectClock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_select_clock);
                this.m_showJiaClock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_jia_clock);

                this.m_trueWorkStaffList = SchedulingWorkManager.m_trueWorkList;
                // Type 0 keeps the full working list; any other type keeps only staff whose
                // v_staff_work, split on commas, contains that type.
                if (type != 0)
                {
                    this.m_trueWorkStaffList = this.m_trueWorkStaffList.Where(x =>
                    {
                        // The match is on whole comma-separated items: with v_staff_work "1,13",
                        // type 1 and type 13 match but type 3 does not.
                        return x.empData.v_staff_work.Split(',').Contains(type.ToString());
                    }).ToList();
                }
                if (deptList != null && deptList.Count > 0)
                {
                    AttendanceStaffInfo selectEmpStaffModel = null;

                    // j is assigned again before each use, so this starting value is never read.
                    int j = 1;
                    //初始化班牌
                    foreach (var dept in deptList)
                    {
                        // When grouping is on, a department is built only if its pk appears in
                        // m_selectDepartments; a null list hides every department.
                        if (this.m_selectDepartmentShow == 1)
                        {
                            if (this.m_selectDepartments == null || !this.m_selectDepartments.Contains(dept.pk.ToString()))//分组过滤  是否在这一组中
                            {
                                continue;
                            }
                        }
                        // Each department gets an empty group first; staff are added to it below,
                        // and groups that stay empty are removed at the end.
                        ClockRoomAttendance clockRoomAttendance = new ClockRoomAttendance();
                        clockRoomAttendance.DepartmentModel = dept;
                        clockRoomAttendance.AttendanceStaffInfoList = new ObservableCollection<AttendanceStaffInfo>();
                        clockRoomAttendanceList.Add(clockRoomAttendance);
                    }
                    // Type 2 skips the working-staff pass entirely, so only resting cards can
                    // appear for it.
                    if (type != 2)
                    {
                        //更新班牌信息
                        foreach (var staffModel in this.m_trueWorkStaffList)
                        {
                            //加班状态
                            if (staffModel.empData.i_state_type == 1)
                            {
                                continue;
                            }
                            //技师离职 不显示班牌
                            if (staffModel.empData.i_js_flag == 0)
                            {
                                continue;
                            }
                            // Department pks are converted to int to compare with the employee's
                            // department; staff whose department has no group (wrong type or
                            // filtered out by grouping) get no card.
                            var departmentClock = clockRoomAttendanceList.FirstOrDefault(x => Convert.ToInt32(x.DepartmentModel.pk) == staffModel.empData.i_department_pk);
                            if (departmentClock == null)
                            {
                                continue;
                            }
                            AttendanceStaffInfo attendanceStaffInfo = new AttendanceStaffInfo();
                            attendanceStaffInfo.Height = staffAreaHeight;
                            attendanceStaffInfo.Width = staffAreaWidth;

                            attendanceStaffInfo.AttendanceName = staffModel.ItemData.v_bc_name;
                            attendanceStaffInfo.Gender = (int)staffModel.empData.i_gender == 0 ? "男" : "女";
                            // The card number is its 1-based position in its department: a
                            // department that already has two cards gives the next one No 3.
                            j = departmentClock.AttendanceStaffInfoList.Count + 1;
                            attendanceStaffInfo.No = j;
                            attendanceStaffInfo.OClock = "-";
                            attendanceStaffInfo.SelectClock = "-";
                            if (this.m_nameOrNoShow == 0)
                            {
                                // The "(0)" suffix is always a literal zero here; m_nameOrNoShow equal
                                // to 0 shows the staff number, and any other value shows the name.
                                attendanceStaffInfo.StaffNo = staffModel.empData.v_no + string.Format("({0}", 0) + ")";
                            }
                            else
                            {
                                attendanceStaffInfo.StaffNo = staffModel.empData.v_name + string.Format("({0}", 0) + ")";
                            }
                            // Working-staff cards start as a placeholder with a light grey colour
                            // and dashes for every clock count; the time fields are not set here.
                            attendanceStaffInfo.State = "空钟";
                            attendanceStaffInfo.StateColor = "#EEEEEE";
                            attendanceStaffInfo.ServerName = "";
                            attendanceStaffInfo.RoomNameAndHandNo = "";
                            attendanceStaffInfo.WheelClock = "-";
                            attendanceStaffInfo.JiaBan = "-";
                            attendanceStaffInfo.JiaClock = "-";
                            attendanceStaffInfo.CallClock = "-";

                            // Each card's show flags are true only when the matching setting
                            // equals resource key 57, the same value that hides ZenrarenButtonExCXPZ
                            // above.
                            attendanceStaffInfo.IsShowWheelClock = this.m_showWheelClock == StringTable.Get(57);
                            attendanceStaffInfo.IsShowOClock = this.m_showOClock == StringTable.Get(57);
                            attendanceStaffInfo.IsShowJiaBan = this.m_showJiaBan == StringTable.Get(57);
                            attendanceStaffInfo.IsShowCallClock = this.m_showCallClock == StringTable.Get(57);
                            attendanceStaffInfo.IsShowSelectClock = this.m_showSelectClock == StringTable.Get(57);
                            attendanceStaffInfo.IsShowJiaClock = this.m_showJiaClock == StringTable.Get(57);


                            attendanceStaffInfo.StaffModel = staffModel.empData;
                            // The search runs only while no match has been found, and it looks
                            // only at cards already added to this department, before the current
                            // card is added.
                            if (this.m_selectedStaffPk != 0)
                            {
                                if (selectEmpStaffModel == null)
                                {
                                    selectEmpStaffModel =
                                        departmentClock.AttendanceStaffInfoList.FirstOrDefault(x =>
                                            x.StaffModel.pk == this.m_selectedStaffPk);
                                }
                            }

                            departmentClock.AttendanceStaffInfoList.Add(attendanceStaffInfo);
                        }
                    }

                    // Second pass: one resting card for each attendance-shift record whose
                    // employee exists, has i_js_flag 1 and has i_state_type 0.
                    foreach (var item in allAttendanceModelList)
                    {
                        //是否在职
                        var empInfo = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel((int)item.i_staff_pk);
                        if (empInfo == null || empInfo.i_js_flag != 1 || empInfo.i_state_type != 0)
                        {
                            continue;
                        }

                        // Resting employees are grouped by department the same way as working
                        // staff and are dropped when their department has no group.
                        var departmentClock = clockRoomAttendanceList.FirstOrDefault(x => Convert.ToInt32(x.DepartmentModel.pk) == empInfo.i_department_pk);
                        if (departmentClock == null)
                        {
                            continue;
                        }
                        // For type 0 an employee who already has a working card is skipped, so
                        // nobody gets two cards in the full view.
                        if (type == 0)
                        {
                            //是否显示上钟人员
                            var tt = this.m_trueWorkStaffList.FirstOrDefault(acv => acv.empData.pk == item.i_staff_pk);

                            //上钟人员
                            if (tt != null)
                            {
                                continue;
                            }
                        }
                        else if ((type == 2 && empInfo.i_status == 1) || type == 5 || type == 6 || type == 7)
                        {
                            continue;
                        }

                        AttendanceStaffInfo attendanceStaffInfo = new AttendanceStaffInfo();
                        attendanceStaffInfo.Height = staffAreaHeight;
                        attendanceStaffInfo.Width = staffAreaWidth;

                        attendanceStaffInfo.AttendanceName = item.v_attendance_name;
                        attendanceStaffInfo.Gender = (int)empInfo.i_gender == 0 ? "男" : "女";
                        j = departmentClock.AttendanceStaffInfoList.Count + 1;
                        attendanceStaffInfo.No = j;
                        attendanceStaffInfo.OClock = "-";
                        attendanceStaffInfo.SelectClock = "-";
                        if (this.m_nameOrNoShow == 0)
                        {
                            attendanceStaffInfo.StaffNo = empInfo.v_no + string.Format("({0}", 0) + ")";
                        }
                        else
                        {
                            attendanceStaffInfo.StaffNo = empInfo.v_name + string.Format("({0}", 0) + ")";
                        }
                        // Resting cards use a darker grey than the working-staff placeholder cards
                        // so the two kinds can be told apart.
                        attendanceStaffInfo.State = "休息";
                        attendanceStaffInfo.StateColor = "#B5B5B5";
                        attendanceStaffInfo.ServerName = "";
                        attendanceStaffInfo.RoomNameAndHandNo = "";
                        attendanceStaffInfo.WheelClock = "-";
                        attendanceStaffInfo.JiaBan = "-";
                        attendanceStaffInfo.JiaClock = "-";
                        attendanceStaffInfo.CallClock = "-";

                        attendanceStaffInfo.IsShowWheelClock = this.m_showWheelClock == StringTable.Get(57);
                        attendanceStaffInfo.IsShowOClock = this.m_showOClock == StringTable.Get(57);
                        attendanceStaffInfo.IsShowJiaBan = this.m_showJiaBan == StringTable.Get(57);
                        attendanceStaffInfo.IsShowCallClock = this.m_showCallClock == StringTable.Get(57);
                        attendanceStaffInfo.IsShowSelectClock = this.m_showSelectClock == StringTable.Get(57);
                        attendanceStaffInfo.IsShowJiaClock = this.m_showJiaClock == StringTable.Get(57);


                        attendanceStaffInfo.StaffModel = empInfo;
                        if (this.m_selectedStaffPk != 0)
                        {
                            if (selectEmpStaffModel == null)
                            {
                                selectEmpStaffModel =
                                    departmentClock.AttendanceStaffInfoList.FirstOrDefault(x =>
                                        x.StaffModel.pk == this.m_selectedStaffPk);
                            }
                        }
                        departmentClock.AttendanceStaffInfoList.Add(attendanceStaffInfo);

                    }


                    //过滤没有选中员工监控的部门
                    clockRoomAttendanceList = clockRoomAttendanceList.Where(x => x.AttendanceStaffInfoList.Count > 0).ToList();
                    // Only the unfiltered type 0 result is kept in m_clockRoomAttendanceList.
                    if (type == 0)
                    {
                        this.m_clockRoomAttendanceList = clockRoomAttendanceList;
                    }
                    // A new collection is assigned instead of filling the old one, so the view is
                    // rebound once with the finished groups.
                    this.ClockRoomAttendanceList = new ObservableCollection<ClockRoomAttendance>(clockRoomAttendanceList);
                    // If the earlier selection was not found among the new cards,
                    // SelectEmpStaffModel keeps its previous value.
                    if (selectEmpStaffModel != null)
                    {
                        this.SelectEmpStaffModel = selectEmpStaffModel;
                    }
                }
                #endregion

                // The refresh timer starts only when isRefEmp is true; the counts are refreshed on
                // every rebuild that reaches this point.
                if (isRefEmp)
                {
                    StartRefreshTime();//开启等候员工刷新，自动开启定时
                }
                RefreshCountsAsync();
            }
            catch
            {

            }
            this.IsBusyVisibility = Visibility.Collapsed;
        }
        //判断技师上钟剩余时间
        public static string remainingServeiceTime(DateTime aloneTime, int serverTime)
        {
            string strTime = ("");
            try
            {
                DateTime moveTime = aloneTime.AddMinutes(serverTime);
                // Comparing Ticks treats the end moment as reached once the current time equals or
                // passes it, ignoring DateTime.Kind.
                if (DateTime.Now.Ticks >= moveTime.Ticks)
                {
                    #region 服务时间到
                    strTime = (StringTable.Get(1661));
                    #endregion
                }
                else
                {
                    strTime = (DataExtensions.execDateDiff(moveTime,
                        DateTime.Now, true));
                }
            }
            catch
            { }
            return strTime;
        }
        /// <summary>
        ///玩家状态改变实时更新空闲中在钟员工
        /// </summary>
        /// <param name="workStaffInfo">员工信息</param>
        /// <param name="attendanceStaffInfo">需要显示的班牌信息</param>
        private void RefreshBottomGrid(WordStaffInfo workStaffInfo, AttendanceStaffInfo attendanceStaffInfo)
        {
            try
            {
                // The employee is matched by the pk on the card's StaffModel, so
                // attendanceStaffInfo and its StaffModel must not be null or the catch ends the
                // call.
                var empIno = EmpStaffList.FirstOrDefault(x => x.StaffInfoModel.pk == attendanceStaffInfo.StaffModel.pk);
                int Status = 0;
                if (workStaffInfo != null)
                {
                    Status = workStaffInfo.Status;
                }
                switch (Status)
                {
                    case 7://空钟
                        {
                            if (empIno != null)
                            {
                                // An employee already in the list is not added twice; returning
                                // here also skips the renumbering below, since nothing changed.
                                return;
                            }
                            EmpStaffItemInfo emp = new EmpStaffItemInfo();
                            emp.Gender = workStaffInfo.empData.i_gender.Value == 0 ? "男" : "女";
                            emp.StaffInfoModel = workStaffInfo.empData;
                            // This number is temporary; the list is sorted and renumbered below.
                            emp.No = EmpStaffList.Count + 1;
                            emp.State = attendanceStaffInfo.State;
                            emp.Time = attendanceStaffInfo.Time;
                            // The room name is filled only when a prestored item is found for the
                            // employee's key; otherwise it stays unset.
                            var pi = this.GetPrestoreItemModel(workStaffInfo.empData.v_prestore_item_key);
                            if (pi != null)
                            {
                                emp.RoomName = pi.v_room_name;
                            }
                            EmpStaffList.Add(emp);
                            // Assigning a new collection sorted by Time ascending puts the new
                            // employee in time order; OrderBy keeps the existing order among equal
                            // times.
                            EmpStaffList =
                                        new ObservableCollection<EmpStaffItemInfo>(EmpStaffList.OrderBy(t => t.Time).ToList());
                            break;
                        }
                    default:
                        {
                            if (empIno == null)
                            {
                                // Removing an employee who is not in the list does nothing and
                                // leaves the numbering as it is.
                                return;
                            }
                            EmpStaffList.Remove(empIno);
                            break;
                        }
                }
                // Numbers are rewritten as 1..n in list order after any change, so removing the
                // second of four entries leaves 1, 2, 3 with no gap.
                int i = 1;
                foreach (var item in this.EmpStaffList)
                {
                    item.No = i;
                    i++;
                }
            }
            catch
            { }
        }
    }


}

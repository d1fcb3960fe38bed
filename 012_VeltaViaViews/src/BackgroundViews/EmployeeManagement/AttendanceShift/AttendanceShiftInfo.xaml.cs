/*
 * Shows attendance shifts in a grid and the staff assigned to the selected shift, and lets the
 * user add, edit and delete shifts, assign staff to a shift and remove them. GetAllCoupons reloads
 * the shift list after each dialog or change, and dataGridData_SelectionChanged rebuilds the staff
 * list for SelectAttendanceModel. Each assignment is held in two places through
 * AttendanceShiftManager: a base_attendance_shift_user link row, and the shift pk and name stored
 * on the staff member's base_new_server_work record. Assigning writes both, and removing clears
 * the work record's shift to 0 and an empty name before deleting link rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift
{
    /// <summary>
    /// AttendanceShiftInfo.xaml 的交互逻辑
    /// </summary>
    public partial class AttendanceShiftInfo : WindowBase
    {
        /// <summary>
        /// 定义模型数据集合
        /// </summary>
        private ObservableCollection<AttendanceShiftClass> _attendanceShiftModelList;

        /// <summary>
        /// Bound list of shift rows; GetAllCoupons clears and refills this same instance, so the
        /// setter's notification is raised only when a different collection is assigned.
        /// </summary>
        public ObservableCollection<AttendanceShiftClass> AttendanceShiftModelList
        {
            get => _attendanceShiftModelList;
            set
            {
                _attendanceShiftModelList = value;
                OnPropertyChanged("AttendanceShiftModelList");
            }
        }

        /// <summary>
        /// 选择的班次
        /// </summary>
        private AttendanceShiftClass _selectAttendanceModel;

        /// <summary>
        /// Currently selected shift row; GetAllCoupons resets it to the first row after each
        /// reload, and editing, staff assignment and the staff list read it rather than the grid's
        /// selected item.
        /// </summary>
        public AttendanceShiftClass SelectAttendanceModel
        {
            get => _selectAttendanceModel;
            set
            {
                _selectAttendanceModel = value;
                OnPropertyChanged("SelectAttendanceModel");
            }
        }
        /// <summary>
        /// 定义模型数据集合
        /// </summary>
        private ObservableCollection<emp_staff_info> _attendanceShiftUserModelList;

        /// <summary>
        /// Staff shown for the selected shift, cleared and refilled in place by
        /// dataGridData_SelectionChanged.
        /// </summary>
        public ObservableCollection<emp_staff_info> AttendanceShiftUserModelList
        {
            get => _attendanceShiftUserModelList;
            set
            {
                _attendanceShiftUserModelList = value;
                OnPropertyChanged("AttendanceShiftUserModelList");
            }
        }

        /// <summary>
        /// 选择的人员
        /// </summary>
        private emp_staff_info _selectAttendanceUser;

        /// <summary>
        /// Selected staff member in the lower list; btnDelStaff requires it to be non-null.
        /// </summary>
        public emp_staff_info SelectAttendanceUser
        {
            get => _selectAttendanceUser;
            set
            {
                _selectAttendanceUser = value;
                OnPropertyChanged("SelectAttendanceUser");
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public AttendanceShiftInfo()
        {
            // Backing fields are set directly, without change notification, so both collections
            // already exist when InitializeComponent loads the markup.
            _attendanceShiftModelList = new ObservableCollection<AttendanceShiftClass>();
            _attendanceShiftUserModelList = new ObservableCollection<emp_staff_info>();
            InitializeComponent();
        }

        #region 事件

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AttendanceShiftInfo_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The first load runs on Loaded rather than in the constructor.
            GetAllCoupons();
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetAllCoupons()
        {
            try
            {
                // Because the list is cleared first, an exception during the fetch or conversion
                // leaves only the rows added before it, and the catch below logs it without
                // rethrowing.
                AttendanceShiftModelList.Clear();
                // A null or empty result leaves the grid empty and SelectAttendanceModel
                // unchanged.
                List<base_attendance_shift> models=AttendanceShiftManager.Instance.GetAllCouponsModelList();
                if (models != null && models.Count > 0)
                {
                    foreach (base_attendance_shift model in models)
                    {
                        // Flags become display text: 0 gives "否" and any other value gives "是", so
                        // i_cross_day 1 shows "是". TermValidity appends "天" to the number, so 30
                        // shows "30天"; a null i_term_validity throws at .Value and ends the loop
                        // through the catch.
                        AttendanceShiftClass attendanceShift = new AttendanceShiftClass()
                        {
                            AttendanceShiftModel = model,
                            IsCrossDay = model.i_cross_day == 0 ? "否" : "是",
                            IsAutomaticAfterwork = model.i_automatic_afterwork == 0 ? "否" : "是",
                            TermValidity = model.i_term_validity.Value.ToString() + "天",
                        };
                        AttendanceShiftModelList.Add(attendanceShift);
                    }

                    // After a reload the selection returns to the first shift, even if another
                    // shift was selected before the dialog.
                    SelectAttendanceModel = AttendanceShiftModelList.FirstOrDefault();
                }
            }
            catch (Exception error)
            {
                // The inner exception's message is preferred when there is one, while the full
                // exception still goes to the log.
                string message = error.InnerException == null ? error.Message : error.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "获取班次信息异常" + message, error);
            }
        }

        /// <summary>
        /// 添加班次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddAttendanceShiftInfo addAttendanceShiftInfo = new AddAttendanceShiftInfo();
            addAttendanceShiftInfo.Owner = this;
            // ShowDialog blocks until the dialog closes, so the reload below sees whatever it
            // saved; the list is reloaded whether or not anything was added.
            addAttendanceShiftInfo.ShowDialog();
            GetAllCoupons();
        }

        /// <summary>
        /// 修改班次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Both the row and its wrapped model must exist, because the dialog is handed the
            // model itself.
            if (SelectAttendanceModel == null || SelectAttendanceModel.AttendanceShiftModel == null)
            {
                MessageBoxHelper.ShowDialog("请选择要修改的班次！");
                return;
            }

            AddAttendanceShiftInfo addAttendanceShiftInfo = new AddAttendanceShiftInfo();
            // The same dialog type as btnAdd_Click, here given the selected shift's model through
            // AttendanceShiftModel.
            addAttendanceShiftInfo.AttendanceShiftModel = SelectAttendanceModel.AttendanceShiftModel;
            addAttendanceShiftInfo.Owner = this;
            addAttendanceShiftInfo.ShowDialog();
            GetAllCoupons();
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, deletion reads the grid's selected item directly rather
            // than SelectAttendanceModel.
            AttendanceShiftClass attendance=dataGridData.SelectedItem as AttendanceShiftClass;
            if (attendance == null || attendance.AttendanceShiftModel == null)
            {
                MessageBoxHelper.ShowDialog("请选择要删除的班次信息！");
                return;
            }
            // Nothing is deleted unless the user confirms; on cancel the method falls through to
            // the reload at the end.
            if (MessageBoxHelper.ShowQuestion("确认删除该班次信息？并且删除该员工的该班次信息！", "操作提示"))
            {
                //班次下有人员。直接删除。
                List<base_attendance_shift_user> models=AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList(attendance.AttendanceShiftModel.pk);
                if (models != null && models.Count > 0)
                {
                    foreach (base_attendance_shift_user shiftUser in models)
                    {
                        if (shiftUser.i_staff_pk.HasValue)
                        {
                            base_new_server_work serverWork = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(shiftUser.i_staff_pk.Value);
                            // The work record is reset only when it still names this shift, so a
                            // record pointing at another shift keeps it; pk 0 and an empty name
                            // are the same values btnDelStaff writes.
                            if (serverWork != null && serverWork.i_bc_pk == attendance.AttendanceShiftModel.pk)
                            {
                                serverWork.i_bc_pk = 0;
                                serverWork.v_bc_name = "";
                                AttendanceShiftManager.Instance.UpdateBcName(serverWork);
                            }
                        }
                        // The link row is deleted even when i_staff_pk is null or no matching work
                        // record exists.
                        AttendanceShiftManager.Instance.DeleteAttendanceShiftUser(shiftUser.pk);
                    }
                }
                // The shift is deleted after its link rows; the results of the link-row deletions
                // are not checked.
                bool success=AttendanceShiftManager.Instance.DeleteAttendanceShift(attendance.AttendanceShiftModel.pk);
                if (success)
                {
                    string str = string.Format("操作人用户：[{0}]工号：[{1}]删除了班次名称为：[{2}]的班次。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, attendance.AttendanceShiftModel.v_name);
                    SystemLogger.InsertLoggerToSystem("班次管理", str);
                    MessageBoxHelper.ShowDialog("删除班次成功！");
                }
                else
                {
                    // On failure the method returns before the reload, so the grid still shows the
                    // shift.
                    MessageBoxHelper.ShowDialog("删除班次失败！");
                    return;
                }
            }
            // Reached after a successful delete or a declined confirmation.
            GetAllCoupons();
        }

        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            GetAllCoupons();
        }

        /// <summary>
        /// 双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // btnUpdate_Click already reloads after its dialog, so a double click reloads the list
            // twice; passing nulls works because that handler never reads sender or e.
            btnUpdate_Click(null,null);
            GetAllCoupons();
        }

        /// <summary>
        /// 班次排班
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddStaff_Click(object sender, RoutedEventArgs e)
        {
            // The click is logged before the selection check, so it is recorded even when no shift
            // is selected.
            string str = string.Format("操作人用户：[{0}]工号：[{1}]点击了班次界面的班次排班按钮。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("班次管理", str);
            if (SelectAttendanceModel == null || SelectAttendanceModel.AttendanceShiftModel == null)
            {
                MessageBoxHelper.ShowDialog("请先选择一个班次！");
                return;
            }
            EmployeeCommissionCopy copy = new EmployeeCommissionCopy();
            copy.m_strName = "";
            copy.m_comParameter = EmployeeCommissionCopy.comParameter.AddWordRole;
            copy.IsTechnician = true;
            copy.Owner = this;
            // Collects the staff pk of every link row across all shifts, not only the selected
            // one, and hands them to the picker as HasSelectedStaffs.
            List<int> PlatformPks = new List<int>();
            List<base_attendance_shift_user> models = new List<base_attendance_shift_user>();
            models = AttendanceShiftManager.Instance.GetAllAttendanceModelList();
            foreach (var model in models)
            {
                PlatformPks.Add(model.i_staff_pk.Value);
            }
            copy.HasSelectedStaffs = PlatformPks;
            copy.ShowDialog();
            // A null SelectStaffList skips all writes, but the list is still reloaded afterwards.
            if (copy.SelectStaffList != null)
            {
                int bcpk = SelectAttendanceModel.AttendanceShiftModel.pk;
                foreach (emp_staff_info staffInfoModel in copy.SelectStaffList)
                {
                    // Each picked staff member's work record is pointed at the selected shift: a
                    // new record is created when none exists, otherwise the existing record's
                    // shift pk and name are overwritten, replacing whatever shift it named.
                    base_new_server_work serverWordNewModel =
                        AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(staffInfoModel.pk);
                    if(serverWordNewModel==null)
                    {
                        // A new record gets both t_create_time and t_pz_clock_time set to now, and
                        // the current user as operator.
                        base_new_server_work serverwork = new base_new_server_work();
                        serverwork.i_bc_pk = SelectAttendanceModel.AttendanceShiftModel.pk;
                        serverwork.v_bc_name = SelectAttendanceModel.AttendanceShiftModel.v_name;
                        serverwork.i_emp_pk = staffInfoModel.pk;
                        serverwork.v_emp_name = staffInfoModel.v_name;
                        serverwork.t_create_time = DateTime.Now;
                        serverwork.i_operater_pk = PublicVariables.CurrentUser.pk; //操作员
                        serverwork.v_operater = PublicVariables.CurrentUser.v_name; //操作员名称
                        serverwork.i_gender = staffInfoModel.i_gender; //性别
                        serverwork.t_pz_clock_time = DateTime.Now;
                        AttendanceShiftManager.Instance.AddServerWork(serverwork);
                    }
                    else{
                        serverWordNewModel.i_bc_pk = SelectAttendanceModel.AttendanceShiftModel.pk;
                        serverWordNewModel.v_bc_name = SelectAttendanceModel.AttendanceShiftModel.v_name;
                        AttendanceShiftManager.Instance.UpdateBcName(serverWordNewModel);
                    }
                    #region 班次人员
                    //选择完之后要在相应的班次添加对应的员工

                        #region 班次人员加入数据库
                        base_attendance_shift_user model = new base_attendance_shift_user();
                        // The link row is added whatever the outcome of AddServerWork or
                        // UpdateBcName; only the link row's own success is logged.
                        model.i_staff_pk = staffInfoModel.pk;
                        model.v_staff_name = staffInfoModel.v_name;
                        model.i_operate_pk = PublicVariables.CurrentUser.pk;;//操作者主键,用户名主键
                        model.t_create_time = DateTime.Now;//操作时间
                        model.v_operator_name = PublicVariables.CurrentUser.v_name;//添加人名称
                        model.i_attendance_pk = SelectAttendanceModel.AttendanceShiftModel.pk;
                        model.v_attendance_name = SelectAttendanceModel.AttendanceShiftModel.v_name;

                        bool success=AttendanceShiftManager.Instance.AddAttendanceShiftUser(model);
                        if (success)
                        {
                            str = string.Format("操作人用户：[{0}]工号：[{1}]把班次名称：[{2}],对应人员名称：[{3}]，对应的员工号：[{4}]," +
                                                "添加成功！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,SelectAttendanceModel.AttendanceShiftModel.v_name,staffInfoModel.v_name,staffInfoModel.v_no);
                            SystemLogger.InsertLoggerToSystem("班次管理", str);
                        }
                        #endregion
                    #endregion
                }
            }

            // The shift list is reloaded whether or not any staff were picked.
            GetAllCoupons();
        }

        /// <summary>
        /// 删除员工班次信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelStaff_Click(object sender, RoutedEventArgs e)
        {
            // Both a staff member in the lower list and a shift row must be selected.
            if (SelectAttendanceUser == null || SelectAttendanceModel == null)
            {
                MessageBoxHelper.ShowDialog("请先选择一个班次下的员工！");
                return;
            }

            // The work record is reset to pk 0 and an empty name without checking which shift it
            // currently names.
            base_new_server_work serverWordNewModel =
                AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(SelectAttendanceUser.pk);
            if(serverWordNewModel!=null)
            {
                serverWordNewModel.i_bc_pk = 0;
                serverWordNewModel.v_bc_name = "";
                AttendanceShiftManager.Instance.UpdateBcName(serverWordNewModel);
            }
            // This overload takes the staff pk and the shift pk, whereas the loops elsewhere
            // delete by the link row's own pk.
            bool success = AttendanceShiftManager.Instance.DeleteAttendanceShiftUser(SelectAttendanceUser.pk,SelectAttendanceModel.AttendanceShiftModel.pk);
            if (success)
            {
                string str = string.Format("操作人用户：[{0}]工号：[{1}]把班次名称：[{2}],对应的员工号：[{3}]，对应人员名称：[{4}]," +
                                           "删除成功！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectAttendanceModel.AttendanceShiftModel.v_name, SelectAttendanceUser.v_no,SelectAttendanceUser.v_name);
                SystemLogger.InsertLoggerToSystem("班次管理", str);
                MessageBoxHelper.ShowDialog("删除成功！");
            }
            // The reload runs even when the deletion fails, and no failure message is shown.
            GetAllCoupons();
        }


        /// <summary>
        /// 选择班次时获取该班次的人员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The staff list is emptied first, so with no selection, or a row without a model, it
            // stays empty.
            AttendanceShiftUserModelList.Clear();
            if (SelectAttendanceModel == null||SelectAttendanceModel.AttendanceShiftModel==null)
            {
                return;
            }
            //用来检测是否存在员工记录
            List<emp_staff_info> empModelList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            // Stale link rows are cleaned up while they are listed, so selecting a shift can
            // itself delete data.
            List<base_attendance_shift_user> models=AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList(SelectAttendanceModel.AttendanceShiftModel.pk);
            if (models != null && models.Count > 0)
            {
                foreach (base_attendance_shift_user model in models)
                {
                    // A null i_staff_pk never equals a staff pk, so such rows fall into the
                    // deleted-staff branch, and the .Value read in the other branch only runs for
                    // rows that matched.
                    emp_staff_info staffInfoModel = empModelList.FirstOrDefault(staff => staff.pk == model.i_staff_pk);
                    if (staffInfoModel == null)
                    {
                        //员工已经被删除
                        string str = "员工被删除，班次记录从服务器班次员工信息表中自动删除：" + model.v_staff_name + ",";
                        SystemLogger.InsertLoggerToSystem("服务器人员班次", str);
                        AttendanceShiftManager.Instance.DeleteAttendanceShiftUser(model.pk);
                    }
                    else
                    {
                        //判断是否是离职人员
                        base_new_server_work baseNewServerWordModel = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(model.i_staff_pk.Value);
                        // A staff member with no work record is treated as having left, and the
                        // link row is deleted without the log line written for deleted staff.
                        if (baseNewServerWordModel == null)
                        {
                            //员工已经离职
                            AttendanceShiftManager.Instance.DeleteAttendanceShiftUser(model.pk);
                        }
                        else
                        {
                            // Only staff who still exist and have a work record are shown; the
                            // work record's own shift pk is not compared with the selected shift.
                            AttendanceShiftUserModelList.Add(staffInfoModel);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Logs the click and opens the technician skills dialog modally; the shift list is not
        /// reloaded afterwards.
        /// </summary>
        private void btnStaffSkill_Click(object sender, RoutedEventArgs e)
        {
            string str = string.Format("操作人用户：[{0}]工号：[{1}]点击了班次界面的员工技能按钮。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("班次管理", str);
            TechnicianSkills technicianSkills = new TechnicianSkills();
            technicianSkills.Owner = this;
            technicianSkills.ShowDialog();
        }
    }
}

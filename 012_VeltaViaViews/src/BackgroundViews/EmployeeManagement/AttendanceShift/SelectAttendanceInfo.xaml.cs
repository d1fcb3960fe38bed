/*
 * A dialog that lists every attendance shift and applies the chosen one in one of two ways, picked
 * by AddStaffAttendanceFlag, which the opener sets before showing it. On load it fills
 * AttendanceShiftModelList, preselects the first row and hides the busy indicator. In add mode,
 * confirming assigns the shift to staffModel by creating or updating that employee's server-work
 * row, adds a shift-user record, logs the change and closes. In update mode, confirming renumbers
 * every server-work row already on the selected shift, using the scheduling mode to choose how.
 * staffModel must be set before confirming in add mode.
 */
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules;
using LogManager = VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift
{
    /// <summary>
    /// SelectAttendanceInfo.xaml 的交互逻辑
    /// </summary>
    public partial class SelectAttendanceInfo : WindowBase
    {
        /// <summary>
        /// The busy indicator starts Visible and is collapsed only at the end of a successful load,
        /// so after an exception it stays visible.
        /// </summary>
        private System.Windows.Visibility _IsBusyVisibility = System.Windows.Visibility.Visible;
        /// <summary>
        /// The collection is created once in the constructor and is cleared and refilled on each
        /// load, so bindings keep the same instance.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AttendanceShiftClass> _AttendanceShiftModelList;
        public System.Collections.ObjectModel.ObservableCollection<AttendanceShiftClass> AttendanceShiftModelList
        {
            get { return _AttendanceShiftModelList; }
            set { _AttendanceShiftModelList = value; base.OnPropertyChanged("AttendanceShiftModelList"); }
        }


        /// <summary> 
        /// isbusy跳动
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get
            {
                return this._IsBusyVisibility;
            }
            set
            {
                this._IsBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }

        private AttendanceShiftClass _SelectAttendanceModel;
        /// <summary>
        /// 当前选中的班次
        /// </summary>
        public AttendanceShiftClass SelectAttendanceModel
        {
            get { return _SelectAttendanceModel; }
            set { _SelectAttendanceModel = value; base.OnPropertyChanged("SelectAttendanceModel"); }
        }


        /// <summary>
        /// 员工实体
        /// </summary>
        public emp_staff_info staffModel = null;
        /// <summary>
        /// true 添加班次 false 修改班次
        /// </summary>
        public bool AddStaffAttendanceFlag = true;

        public SelectAttendanceInfo()
        {
            // The list is created before InitializeComponent and before DataContext is set, so the
            // XAML never sees a null collection.
            this.AttendanceShiftModelList = new System.Collections.ObjectModel.ObservableCollection<AttendanceShiftClass>();
            InitializeComponent();
            // The window is its own binding source, so the XAML binds to the properties declared
            // above.
            base.DataContext = this;
        }

        private void WindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Clearing first keeps a repeated Loaded event from adding duplicate rows.
                AttendanceShiftModelList.Clear();
                // When the result is null or empty, the list stays empty and SelectAttendanceModel
                // keeps its earlier value, which is null on first load.
                System.Collections.Generic.List<base_attendance_shift> up_list = AttendanceShiftManager.Instance.GetAllCouponsModelList();
                if (up_list != null && up_list.Count > 0)
                {
                    foreach (base_attendance_shift item in up_list)
                    {
                        // Both flags map 0 to "否" and any other value to "是"; an i_term_validity
                        // of 30 becomes "30天". Calling .Value on an empty i_term_validity throws,
                        // and the catch below then leaves the list partly filled.
                        AttendanceShiftModelList.Add(new AttendanceShiftClass()
                        {
                            AttendanceShiftModel = item,
                            IsCrossDay = item.i_cross_day == 0 ? "否" : "是",
                            IsAutomaticAfterwork = item.i_automatic_afterwork == 0 ? "否" : "是",
                            TermValidity = item.i_term_validity.Value + "天"
                        });
                    }

                    // Preselecting the first row lets the user confirm without clicking a row.
                    this.SelectAttendanceModel = AttendanceShiftModelList.FirstOrDefault();
                }
                IsBusyVisibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when there is one, since the outer
                // exception may only wrap it.
                var message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "班次弹框错误：" + message, ex);
            }
        }

        private void btnConfirm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // This is null only when loading produced no rows, because nothing got preselected.
            if (SelectAttendanceModel == null)
            {
                MessageBoxHelper.ShowError("无班次可选择", "温馨提示");
                return;
            }
            if (this.AddStaffAttendanceFlag)
            {
                this.ClickAddStaffAttendance();
            }
            else
            {
                this.ClickUpdateStaffAttendance();
            }
        }

        /// <summary>
        /// 添加员工班次
        /// </summary>
        private void ClickAddStaffAttendance()
        {
            // This looks up the employee's existing server-work row. staffModel is dereferenced
            // here, so the opener must have assigned it.
            base_new_server_work cyDeskModel = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(staffModel.pk);
            if (cyDeskModel == null)
            {
                // A new row records the shift, the employee, the current user as operator and the
                // employee's gender, and uses the current time for both timestamps.
                cyDeskModel = new base_new_server_work();
                cyDeskModel.i_bc_pk = SelectAttendanceModel.AttendanceShiftModel.pk;
                cyDeskModel.v_bc_name = SelectAttendanceModel.AttendanceShiftModel.v_name;
                cyDeskModel.i_emp_pk = this.staffModel.pk;
                cyDeskModel.v_emp_name = this.staffModel.v_name;
                cyDeskModel.t_create_time = System.DateTime.Now;
                cyDeskModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                cyDeskModel.v_operater = PublicVariables.CurrentUser.v_name;
                cyDeskModel.i_gender = this.staffModel.i_gender;
                cyDeskModel.t_pz_clock_time = System.DateTime.Now;
                AttendanceShiftManager.Instance.AddServerWork(cyDeskModel);
            }
            else
            {
                // For an existing row only the shift key and name change; its other fields are
                // left as stored.
                cyDeskModel.i_bc_pk = SelectAttendanceModel.AttendanceShiftModel.pk;
                cyDeskModel.v_bc_name = SelectAttendanceModel.AttendanceShiftModel.v_name;
                AttendanceShiftManager.Instance.UpdateBcName(cyDeskModel);
            }

            // A shift-user record is added on every confirm, whether the server-work row was
            // created or updated.
            base_attendance_shift_user model = new base_attendance_shift_user();
            model.i_staff_pk = this.staffModel.pk;
            model.v_staff_name = this.staffModel.v_name;
            model.i_operate_pk = PublicVariables.CurrentUser.pk;
            model.t_create_time = System.DateTime.Now;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_attendance_pk = this.SelectAttendanceModel.AttendanceShiftModel.pk;
            model.v_attendance_name = this.SelectAttendanceModel.AttendanceShiftModel.v_name;

            bool f = AttendanceShiftManager.Instance.AddAttendanceShiftUser(model);

            // The log entry is written only when adding the record succeeded, but the window
            // closes either way.
            if (f)
            {
                // The arguments do not follow the text order: {0} and {1} are the operator's name
                // and number, {4} is the staff number, {3} is the staff name and {2} is the shift
                // name.
                var msg = string.Format("{0}（{1}）为员工（{4}）{3}添加班次{2}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectAttendanceModel.AttendanceShiftModel.v_name, staffModel.v_name, staffModel.v_no);
                LogManager.SystemLogger.InsertLoggerToSystem("员工管理", msg, 0);
            }

            this.Close();
        }

        /// <summary>
        /// 更新员工班次
        /// </summary>
        private void ClickUpdateStaffAttendance()
        {
            // This fetches every server-work row on the selected shift; update mode does not use
            // staffModel.
            List<base_new_server_work> cyDeskModelList = AttendanceShiftManager.Instance.GetServerWorkModelListByBcPk(SelectAttendanceModel.AttendanceShiftModel.pk);
            if (cyDeskModelList == null || cyDeskModelList.Count == 0)
            {
                // The window stays open here, because Close is called only in the else branch.
                MessageBoxHelper.ShowError("修改生效班次的没有员工，不需要修改", "温馨提示");
            }
            else
            {
                // Sorting ascending by i_now_number makes the renumbering below follow the current
                // order.
                cyDeskModelList = cyDeskModelList.OrderBy(a => a.i_now_number).ToList();
                // Only modes 4 and 5 get their own handling; every other value falls to default.
                switch (ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_i_row_clock_mode)
                {
                    case 4:
                        // Mode 4 sets i_now_number to 0 and moves t_create_time back one day for
                        // every row, so 10:00 today becomes 10:00 yesterday. All rows are saved in
                        // one transaction.
                        if (MessageBoxHelper.ShowYesNo("当前班次将重新开始排序，确定修改班次？", "温馨提示") == true)
                        {
                            LogManager.SystemLogger.InsertLoggerToSystem("员工管理", "修改生效班次为桌号序--将、桌号序设置为初始状态--修改班次生效员工为：", 0);
                            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
                            {
                                using (var txScope = dbContext.Database.BeginTransaction())
                                {
                                    try
                                    {
                                        foreach (var cyDeskItem in cyDeskModelList)
                                        {
                                            cyDeskItem.i_now_number = 0;
                                            cyDeskItem.t_create_time = cyDeskItem.t_create_time.Value.AddDays(-1);//调整时间到昨天
                                            // The rows come from an earlier query, so each one is
                                            // attached to this context and marked Modified for
                                            // SaveChanges to write it.
                                            dbContext.base_new_server_work.Attach(cyDeskItem);
                                            dbContext.Entry<base_new_server_work>(cyDeskItem).State = System.Data.Entity.EntityState.Modified;
                                        }
                                        dbContext.SaveChanges();
                                        txScope.Commit();
                                    }
                                    catch (Exception ex)
                                    {
                                        QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "选择班次弹框中，修改生效班次为桌号序--将、桌号序设置为初始状态的错误：" + ex.Message, ex);
                                        txScope.Rollback();
                                        // Returning after a rollback skips the Close below, so the
                                        // window stays open.
                                        return;
                                    }
                                }
                            }
                        }
                        break;
                    case 5:
                        // The prompt names the first employee in the sorted order. Rows then get
                        // i_fixed_number 0, 1, 2…; three rows with now-numbers 2, 5 and 7 get 0, 1
                        // and 2.
                        if (MessageBoxHelper.ShowYesNo("当前班次将 " + cyDeskModelList[0].v_emp_name + " 开始排序，确定修改班次？", "温馨提示") == true)
                        {
                            string msg = "修改生效班次为固定号序--将固定号序--修改班次生效员工为：";
                            int number = 0;
                            foreach (var item in cyDeskModelList)
                            {
                                item.i_fixed_number = number++;
                                // Each row is saved by its own call, outside any shared
                                // transaction, so a failure partway leaves the earlier rows
                                // updated.
                                AttendanceShiftManager.Instance.UpdateFixedNumber(item);
                                msg += string.Format("“{0}”员工，", item.v_emp_name);
                            }
                            LogManager.SystemLogger.InsertLoggerToSystem("员工管理", msg, 0);
                        }
                        break;
                    default:
                        // The default branch renumbers the rows the same way as mode 5, with a
                        // different prompt and log text.
                        if (MessageBoxHelper.ShowYesNo("当前班次将重新开始排序，确定修改班次？", "温馨提示") == true)
                        {
                            string msg = "修改生效班次为顺序--将固定号序设置为初始状态--修改班次生效员工为：";
                            int number = 0;
                            foreach (var item in cyDeskModelList)
                            {
                                item.i_fixed_number = number++;
                                AttendanceShiftManager.Instance.UpdateFixedNumber(item);
                                msg += string.Format("“{0}”员工，", item.v_emp_name);
                            }
                            LogManager.SystemLogger.InsertLoggerToSystem("员工管理", msg, 0);
                        }
                        break;
                }
                // The window closes even when the user answered No in the prompt above.
                this.Close();
            }
        }

        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
        }
    }
}

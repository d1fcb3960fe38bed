/*
 * Shows employees in a grid filtered by attendance status and opens leave, rest, punch-in and
 * punch-out dialogs for the selected row. On load a tree of four status labels is built and the
 * grid is filled. Picking a tree node stores its tag in selectType, and RefreshDataGrid reloads
 * every employee from EmployeeManager, keeps those whose i_status matches the label, and wraps
 * each in a DataGridPaySetting with a display text. Each action button opens a modal dialog owned
 * by the application's current window and reloads the grid once the dialog closes, so edits made
 * there show up. Employees with i_status 3 are sent to ShowQingJiaInfo instead of the rest,
 * punch-in or punch-out dialogs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance
{
    /// <summary>
    /// 员工考勤管理
    /// </summary>
    public partial class EmpAttendanceManage : WindowBase
    {
        #region [字段]

        /// <summary>
        /// Backing collection for the grid; RefreshDataGrid clears and refills this same instance
        /// rather than assigning a new one.
        /// </summary>
        private ObservableCollection<DataGridPaySetting> _datLists = new ObservableCollection<DataGridPaySetting>();
        public ObservableCollection<DataGridPaySetting> DataLists
        {
            get
            {
                return this._datLists;
            }
            set
            {
                this._datLists = value;
                this.OnPropertyChanged("DataLists");
            }
        }

        private DataGridPaySetting _selectDataModel;
        /// <summary>
        /// Row the action buttons act on; null when no employee is selected.
        /// </summary>
        public DataGridPaySetting SelectDataModel
        {
            get
            {
                return this._selectDataModel;
            }
            set
            {
                this._selectDataModel = value;
                this.OnPropertyChanged("SelectDataModel");
            }
        }

        /// <summary>
        /// Status label taken from the tree; null or empty matches no case in RefreshDataGrid, so
        /// no filter is applied.
        /// </summary>
        private string selectType = null;
        #endregion

        #region [构造]
        /// <summary>
        /// 员工考勤管理
        /// </summary>
        public EmpAttendanceManage()
        {
            this.InitializeComponent();
            // The window is its own DataContext so XAML bindings resolve to DataLists and
            // SelectDataModel.
            this.DataContext = this;
        }
        #endregion

        #region [加载]
        /// <summary>
        /// 页面加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // On first load selectType is still null, so the grid lists all employees.
            this.LoadStatusInfo();
            this.RefreshDataGrid();
        }
        #endregion

        #region [加载状态]
        private void LoadStatusInfo()
        {
            try
            {
                // Each label is also the node's Tag and must match a case string in
                // RefreshDataGrid exactly; otherwise selecting it falls through to default and
                // shows everyone.
                List<string> employeeList = new List<string> { "已上班", "已下班", "已休息", "已请假" };

                TreeViewItem item = null;
                foreach (string employeeModel in employeeList)
                {
                    item = new TreeViewItem();
                    item.Header = employeeModel;
                    item.Tag = employeeModel;
                    EmpTreeView.Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present; errors are only logged,
                // so the tree may be left partly filled.
                string errMsg = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "LoadEmpInfo=Error:" + errMsg, ex);
            }
        }
        #endregion

        #region [treeView的事件]
        private void StatusTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Reset first so that clearing the selection, or a node without a Tag, shows all
            // employees.
            selectType = "";
            if (this.StatusTreeView.SelectedItem != null)
            {
                TreeViewItem item = this.StatusTreeView.SelectedItem as TreeViewItem;
                if (item != null && item.Tag != null)
                {

                    selectType = item.Tag.ToString(); 
                }
            }
            this.RefreshDataGrid();
        }
        #endregion

        #region [加载员工]
        private void RefreshDataGrid()
        {
            try
            {
                // Cleared before the fetch, so if loading throws the grid stays empty and the
                // error is only logged.
                this.DataLists.Clear();
                List<GarviTro.emp_staff_info> model = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList();

                // Label-to-code mapping: 1 on duty, 0 off duty, 2 resting, 3 on leave. Example:
                // selecting "已休息" keeps only rows with i_status 2.
                switch (this.selectType)
                {
                    case "已上班":
                        model = model.Where(e => e.i_status == 1).ToList();
                        break;
                    case "已下班":
                        model = model.Where(e => e.i_status == 0).ToList();
                        break;
                    case "已休息":
                        model = model.Where(e => e.i_status == 2).ToList();
                        break;
                    case "已请假":
                        model = model.Where(e => e.i_status == 3).ToList();
                        break;
                    default:
                        break;
                }

                if (model != null && model.Count > 0)
                {
                    DataGridPaySetting info = null;
                    foreach (GarviTro.emp_staff_info staffInfo in model)
                    {
                        info = new DataGridPaySetting();
                        info.StaffModel = staffInfo;

                        // Display text follows the same codes; any other value leaves Yuar at its
                        // default.
                        if (staffInfo.i_status == 0)
                        {
                            info.Yuar = "已下班";
                        }
                        else if (staffInfo.i_status == 1)
                        {
                            info.Yuar = "已上班";
                        }
                        else if (staffInfo.i_status == 2)
                        {
                            info.Yuar = "已休息";
                        }
                        else if (staffInfo.i_status == 3)
                        {
                            info.Yuar = "请假";
                        }

                        this.DataLists.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                string errMsg = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "LoadEmpInfo=Error:" + errMsg, ex);
            }
        }
        #endregion

        #region [刷新]
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshDataGrid();
        }
        #endregion

        #region [取消按钮]
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region [请假]
        /// <summary>
        /// 请假
        /// </summary>
        private void btnLeave_Click(object sender, RoutedEventArgs e)
        {
            // Leave is only recorded for a selected employee, since the dialog writes into that
            // row's staff object.
            if (this.SelectDataModel == null || this.SelectDataModel.StaffModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择员工", "提示");
                return;
            }
            EmpLeaveWindow win = new EmpLeaveWindow();
            win.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            win.m_empInfo = SelectDataModel.StaffModel;
            win.ShowDialog();

            // Runs after the dialog closes, whether or not a leave was saved.
            this.RefreshDataGrid();
        }
        #endregion

        #region [休息]
        /// <summary>
        /// 休息
        /// </summary>
        private void btnRest_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectDataModel == null || this.SelectDataModel.StaffModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请选择员工", "提示");
                return;
            }
            if (this.SelectDataModel != null && this.SelectDataModel.StaffModel != null)
            {
                GarviTro.emp_staff_info info = this.SelectDataModel.StaffModel;
                // An employee already on leave is shown their leave details instead of the rest
                // dialog.
                if (info.i_status == 3)
                {
                    Helper.EmpAttendanceHelper.Instance.ShowQingJiaInfo(info);
                    return;
                }
            }
            EmpRestWindow win = new EmpRestWindow();
            win.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            win.m_empInfo = SelectDataModel.StaffModel;
            win.ShowDialog();

            this.RefreshDataGrid();
        }
        #endregion

        #region [下班窗体]
        /// <summary>
        /// 下班
        /// </summary>
        private void btnPunchOut_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectDataModel != null && this.SelectDataModel.StaffModel != null)
            {
                GarviTro.emp_staff_info info = this.SelectDataModel.StaffModel;
                if (info.i_status == 3)
                {
                    Helper.EmpAttendanceHelper.Instance.ShowQingJiaInfo(info);
                    return;
                }
            }
            EmpPunchOutWindow win = null;
            // Punch-out can open with no selection; the employee number is passed only when a row
            // is selected, otherwise the parameterless dialog is used.
            if (this.SelectDataModel != null && this.SelectDataModel.StaffModel != null)
            {
                win = new EmpPunchOutWindow(this.SelectDataModel.StaffModel.v_no);
            }
            else
            {
                win = new EmpPunchOutWindow();
            }
            win.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            win.ShowDialog();

            this.RefreshDataGrid();
        }
        #endregion

        #region [上班]
        /// <summary>
        /// 上班
        /// </summary>
        private void btnPunchIn_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectDataModel != null && this.SelectDataModel.StaffModel != null)
            {
                GarviTro.emp_staff_info info = this.SelectDataModel.StaffModel;
                if (info.i_status == 3)
                {
                    Helper.EmpAttendanceHelper.Instance.ShowQingJiaInfo(info);
                    return;
                }
            }
            EmpPunchInWindow win =null;
            // Same as punch-out: preselects the chosen employee's number when there is one.
            if (this.SelectDataModel != null && this.SelectDataModel.StaffModel != null)
            {
                 win = new EmpPunchInWindow(this.SelectDataModel.StaffModel.v_no);
            }
            else
            {
                 win = new EmpPunchInWindow();
            }
            win.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            win.ShowDialog();

            this.RefreshDataGrid();
        }
        #endregion
    }
}

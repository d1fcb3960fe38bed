/*
 * Lists employees that have a rule in i_mr_jfgz_pk/v_mr_jfgz_name, and lets the user add, edit or
 * clear those rules. LoadData fetches the employees through EmployeeManager, keeps the matching
 * ones and publishes them through EmpDataLists, which the grid reads because the window is its own
 * DataContext. The add, edit and delete handlers each end by calling LoadData, so the grid shows
 * the saved change. The settings button opens a separate dialog and does not reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.SparringFunction
{
    public partial class SparringFunctionWindow : WindowBase
    {
        /// <summary>
        /// 显示提示
        /// </summary>
        private void ShowMessageBox(string message)
        {
            MessageBoxHelper.Show(message);
        }

        /// <summary>
        /// Drives the busy indicator. It starts Visible, and LoadData collapses it in both its
        /// success and failure paths.
        /// </summary>
        private Visibility isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        private List<emp_staff_info> empDataLists;
        public List<emp_staff_info> EmpDataLists
        {
            get { return empDataLists; }
            set { empDataLists = value; OnPropertyChanged("EmpDataLists"); }
        }

        public SparringFunctionWindow()
        {
            InitializeComponent();
            // Binding to the window itself lets XAML reach IsBusyVisibility and EmpDataLists. Both
            // raise OnPropertyChanged, so replacing the list refreshes the grid.
            this.DataContext = this;
            isBusyVisibility = Visibility.Visible;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                var empList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
                // An employee is kept when i_mr_jfgz_pk is positive, or when it is 0 and the name
                // is exactly 计件规则. For example, pk 0 with an empty name is dropped, which is how
                // cleared rows disappear.
                EmpDataLists = empList.Where(e => (e.i_mr_jfgz_pk > 0 || (e.i_mr_jfgz_pk == 0 && e.v_mr_jfgz_name == "计件规则"))).ToList();
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                // Prefers the inner exception's message for the log. The error is only logged, not
                // shown, and EmpDataLists keeps its previous contents.
                var err = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "陪打功能加载数据错误：" + err, ex);
            }
        }

        private void btnUpData_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// 删除陪打功能
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            emp_staff_info empModel = zenrarenDataGrid.SelectedItem as emp_staff_info;

            if (empModel == null)
            {
                this.ShowMessageBox("请选中要删除的陪打功能！");
                return;
            }
            // Clearing the four rule fields sets pk to 0 and the name to empty, so after the
            // reload the row no longer passes the LoadData filter.
            empModel.i_mr_jfgz_pk = 0;
            empModel.v_mr_jfgz_name = "";
            empModel.v_kx_jfgz_pk = "";
            empModel.v_kx_jfgz_name = "";
            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
            EmpMcbManager.EmpSystemLoggerMessage(empModel, (bill_prestore_item)null, "【员工管理】操作代客设定陪打功能进行删除操作。");
            LoadData();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            EditSparringTimeRuleWindow empWindow = new EditSparringTimeRuleWindow();
            empWindow.Owner = this;
            empWindow.ShowDialog();
            LoadData();
        }

        /// <summary>
        /// 编辑员工
        /// </summary>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            emp_staff_info empStaffModify = zenrarenDataGrid.SelectedItem as emp_staff_info;

            if (empStaffModify == null)
            {
                this.ShowMessageBox("请选中要修改的陪打功能！");
                return;
            }

            EditSparringTimeRuleWindow editEmp = new EditSparringTimeRuleWindow("修改");
            editEmp.Owner = this;
            // The editor receives the grid's own object, not a copy. LoadData afterwards replaces
            // the list, whatever the dialog did.
            editEmp.empModel = empStaffModify;
            editEmp.ShowDialog();

            LoadData();
        }

        private void zenrarenDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same flow as btnModify_Click, so keep the two in step when changing either.
            emp_staff_info empStaffModify = zenrarenDataGrid.SelectedItem as emp_staff_info;

            if (empStaffModify == null)
            {
                this.ShowMessageBox("请选中要修改的陪打功能！");
                return;
            }

            EditSparringTimeRuleWindow editEmp = new EditSparringTimeRuleWindow("修改");
            editEmp.Owner = this;
            editEmp.empModel = empStaffModify;
            editEmp.ShowDialog();

            LoadData();
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // No LoadData follows, because this dialog writes a device setting rather than
            // employee data.
            SparringSettingWindow editEmp = new SparringSettingWindow();
            editEmp.Owner = this;
            editEmp.ShowDialog();
        }
    }
}

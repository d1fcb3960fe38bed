/*
 * Manages employee records in a window: a tree of duties filters a grid of staff, and buttons add,
 * edit, delete, dismiss, reinstate and export them. On load, the duty list from DutyManager fills
 * the tree, then LoadDepartmentMemberInfoList fills StaffInfoDataLists, which the grid reads
 * through bindings because the window is its own DataContext. The pk field holds the duty chosen
 * in the tree (0 for none). The add, edit, delete, dismiss and reinstate paths reload the list
 * with pk once they finish or succeed. Changes to one employee re-fetch the record from
 * EmployeeManager, write it locally, then notify WebServiceManager and write an operator log
 * entry. Export runs on a background delegate and reports back through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.DepartmentInfo;
using VeltaVia.Views.BackgroundViews.BaseInfo.DutyInfo;
using Visibility = System.Windows.Visibility;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeInfo
{
    /// <summary>
    /// EmployeeInfo.xaml 的交互逻辑
    /// </summary>
    public partial class EmployeeInfos : WindowBase
    {
        /// <summary>
        /// Drives the busy indicator. It is set to Visible before a load or export starts and back
        /// to Collapsed when that work ends, including on the error path.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        private Visibility _isBusyVisibility;

        /// <summary>
        /// 员工基本信息数据
        /// </summary>
        public List<emp_staff_info> StaffInfoDataLists
        {
            get { return _staffInfoDataLists; }
            set
            {
                // The notification fires only when the whole list is replaced, not when its items
                // change. The loader assigns a new list each time it succeeds, so the grid
                // refreshes.
                _staffInfoDataLists = value;
                OnPropertyChanged("StaffInfoDataLists");
            }
        }
        private List<emp_staff_info> _staffInfoDataLists;

        /// <summary>
        /// 选中数据
        /// </summary>
        public emp_staff_info SelecedStaffData
        {
            get { return selecedStaffData; }
            set
            {
                selecedStaffData = value;
                OnPropertyChanged("SelecedStaffData");
            }
        }
        /// <summary>
        /// Writing this field directly skips OnPropertyChanged; only the property setter notifies
        /// bindings.
        /// </summary>
        public emp_staff_info selecedStaffData;

        /// <summary>
        /// Primary key of the duty chosen in the tree, or 0 when nothing usable is selected. It is
        /// passed to the loader on every refresh and to AddEmployee's constructor when adding.
        /// </summary>
        private int pk = 0;
        public EmployeeInfos()
        {
            InitializeComponent();
            // With the window as its own DataContext, the XAML bindings resolve against these
            // properties, whose setters raise OnPropertyChanged.
            this.DataContext = this;
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            Load();
        }

        /// <summary>
        /// 加载员工档案列表
        /// </summary>
        /// <param name="departmentPk"></param>
        private void LoadDepartmentMemberInfoList(int departmentPk)
        {
            // A non-empty keyword overrides the duty filter: departmentPk is forced to 0 before
            // the fetch, so the tree selection is ignored while a keyword is present. The keyword
            // filter is then applied to whatever that fetch returned.
            this.IsBusyVisibility = Visibility.Visible;
            try
            {
                string strWhere = tbMemberKeyWord.Text;
                if (!string.IsNullOrEmpty(strWhere))
                {
                    departmentPk = 0;
                }
                StaffInfoDataLists = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(departmentPk);

                if (!string.IsNullOrEmpty(strWhere))
                {
                    // Matching is exact equality on name, mobile number or job card number, so a
                    // partial name or extra spaces match nothing. With no keyword, the fetched
                    // list is kept as is.
                    StaffInfoDataLists = StaffInfoDataLists.Where(e => e.v_name == strWhere
                    || e.v_mobile_telephone == strWhere || e.v_job_card == strWhere).ToList();
                }

                this.IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown. The busy indicator is cleared so the window does
                // not stay blocked, and the grid keeps the list from the last assignment.
                this.IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message when there is one, otherwise the outer
                // message; the full exception is passed along as well.
                string exceptionStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载员工档案列表出错: " + exceptionStr, ex);
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        private void Load()
        {
            try
            {
                // A null duty list stops here, so neither the tree nor the employee list is
                // filled. An empty list still reaches the loader, just with no tree items.
                var dutyInfos = DutyManager.Instance.GetDutyInfoModelList();
                if (dutyInfos == null)
                {
                    return;
                }

                TreeViewItem treeViewItem = null;
                // Each duty becomes one tree item showing its name, with the duty object kept in
                // Tag so a selection handler can read its pk back as a base_duty_info.
                foreach (var item in dutyInfos)
                {
                    treeViewItem = new TreeViewItem();
                    treeViewItem.Header = item.v_name;
                    treeViewItem.Tag = item;
                    DutyTreeView.Items.Add(treeViewItem);
                }

                // The first load uses pk, which is still 0 unless a selection event has already
                // changed it.
                LoadDepartmentMemberInfoList(pk);
            }
            catch (Exception ex)
            {
                string exceptionStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载员工档案列表出错：" + exceptionStr, ex);
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            // Adding needs at least one duty and one qualifying department. Each missing
            // prerequisite leads to a dialog offering to create it instead of opening AddEmployee.
            var duty = DutyManager.Instance.GetDutyInfoModelList();                  //岗位
            if (duty == null || duty.Count == 0)
            {
                bool bo = MessageBoxHelper.ShowDialog("当前系统中没有发现岗位!立即构建?");
                if (bo)
                {
                    EditDuty editDuty = new EditDuty();
                    editDuty.Owner = this;
                    editDuty.ShowDialog();
                    // Load runs again after the duty dialog closes, so newly created duties get
                    // tree items and the list is refreshed.
                    Load();
                }
            }
            else
            {
                // Duties found in storage are not enough on their own; adding is also refused
                // while DutyTreeView has no items.
                if (this.DutyTreeView.Items.Count == 0)
                {
                    MessageBoxHelper.Show("请先添加岗位");
                }
                else
                {
                    //查找单位部门
                    var department = DepartmentManager.Instance.GetDepartmentModelList().Where(d => d.v_parent_no != "0" && d.i_czy_flag != 1).ToList();
                    // Only departments whose v_parent_no is not "0" and whose i_czy_flag is not 1
                    // count here. If none pass, the user is offered EditDepartment, and
                    // AddEmployee does not open in that click.
                    if (department == null || department.Count == 0)
                    {
                        bool bo = MessageBoxHelper.ShowDialog("当前系统中没有发现单位部门!立即构建?");
                        if (bo)
                        {
                            var editBaseOrg = new EditDepartment("修改单位部门");
                            editBaseOrg.Owner = this;
                            editBaseOrg.ShowDialog();
                        }
                    }
                    else
                    {
                        // AddEmployee receives the current duty key. The list is reloaded after
                        // the modal dialog closes, whatever the user did in it.
                        var ae = new AddEmployee(pk);
                        ae.Owner = this;
                        ae.ShowDialog();
                        //重新加载
                        LoadDepartmentMemberInfoList(pk);
                    }
                }
            }
        }


        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnModify_OnClick(object sender, RoutedEventArgs e)
        {
            // Editing checks the same prerequisites as adding, with the same department filter,
            // but only reports what is missing instead of offering to create it.
            if (SelecedStaffData == null)
            {
                MessageBoxHelper.Show("请先选中员工");
            }
            else
            {
                var duty = DutyManager.Instance.GetDutyInfoModelList();           //岗位
                if (duty == null || duty.Count == 0)
                {
                    MessageBoxHelper.Show("请先添加岗位");
                }
                else
                {
                    //查找单位部门
                    var department = DepartmentManager.Instance.GetDepartmentModelList().Where(d => d.v_parent_no != "0" && d.i_czy_flag != 1).ToList();
                    if (department == null || department.Count == 0)
                    {
                        MessageBoxHelper.Show("请先添加单位部门");
                    }
                    else
                    {
                        // The edit dialog gets the selected row object itself, not a freshly
                        // fetched record.
                        var ae = new AddEmployee(SelecedStaffData);
                        ae.Owner = this;
                        ae.ShowDialog();
                        LoadDepartmentMemberInfoList(pk);
                    }
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            if (SelecedStaffData == null)
            {
                MessageBoxHelper.Show("请先选中数据");
            }
            else
            {
                bool bo = MessageBoxHelper.ShowDialog("确定删除吗?");
                if (bo)
                {
                    // The record is re-read by pk before deleting so the super-administrator check
                    // uses stored data. If the lookup returns null, nothing happens and no message
                    // is shown.
                    var empData = EmployeeManager.Instance.GetEmployeeInfoModel(SelecedStaffData.pk);  //获取员工信息
                    if (empData != null)
                    {
                        // An i_type of 1 marks the super administrator, which this window refuses
                        // to delete.
                        if (empData.i_type == 1)
                        {
                            MessageBoxHelper.Show("超级管理员不允许删除");
                            return;
                        }
                        // Order matters: the web-side record and the employee's related member
                        // entries are removed only after the local delete reports success.
                        bo = EmployeeManager.Instance.DeleteEmployeeInfo(empData.pk);
                        if (bo)
                        {
                            WebServiceManager.Instance.DeleteBusinessEmpInfo(empData.v_no);
                            //删除员工相关券
                            EmployeeManager.Instance.DeleteEmpMemberModelLists(empData.pk);
                            MessageBoxHelper.Show("删除成功");
                            // The log entry names the current operator and the deleted employee,
                            // each by name and number.
                            string logContent = string.Format("员工[{0}/{1}]删除了员工[{2}/{3}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empData.v_name, empData.v_no);
                            SystemLogger.InsertLoggerToSystem("操作员日志", logContent, 0);
                            LoadDepartmentMemberInfoList(pk);
                        }
                        else
                        {
                            MessageBoxHelper.Show("删除失败");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenHandTreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            //等于空置默认为零
            if (zenrarenHandTreeView.SelectedItem == null)
            {
                pk = 0;
            }
            else
            {
                // A selected item that is a TreeViewItem without a base_duty_info in its Tag
                // resets pk to 0. A selected item that is not a TreeViewItem at all leaves pk at
                // its previous value.
                TreeViewItem selectedTvi = zenrarenHandTreeView.SelectedItem as TreeViewItem;
                if (selectedTvi != null)
                {
                    //等于空置默认为零
                    if (selectedTvi.Tag == null)
                    {
                        pk = 0;
                    }
                    else
                    {
                        base_duty_info departmentInfo = selectedTvi.Tag as base_duty_info;
                        if (departmentInfo == null)
                        {
                            pk = 0;
                        }
                        else
                        {
                            pk = departmentInfo.pk;
                        }
                    }
                }
            }
            // The list is reloaded on every selection change, even when pk ends up unchanged.
            LoadDepartmentMemberInfoList(pk);
        }

        /// <summary>
        /// 双击编辑用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // 获取单击的点对应的元素
            Point controlMousePoint = e.GetPosition(zenrarenDataGrid);
            // Hit-testing at the click point, then walking up the visual tree with
            // VisualTreeHelper.GetParent, tells whether the double-click landed inside a
            // DataGridRow. Clicks on headers or empty space reach a null parent and do nothing.
            IInputElement inputElement = this.zenrarenDataGrid.InputHitTest(controlMousePoint);
            // 向上递归找到这个元素属于哪一行（DataGridRow）的元素
            DependencyObject dependencyObj = inputElement as DependencyObject;
            bool flag = false;
            while (dependencyObj != null)
            {
                if (dependencyObj is DataGridRow)
                {
                    flag = true;
                    break;
                }

                dependencyObj = VisualTreeHelper.GetParent(dependencyObj);
            }

            if (flag)
            {
                // Reuses the edit path, whose sender and event arguments are unused, so nulls are
                // passed. It acts on SelecedStaffData, not on the row under the pointer.
                BtnModify_OnClick(null, null);
            }
        }

        /// <summary>
        /// 解职
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDimission_OnClick(object sender, RoutedEventArgs e)
        {
            if (SelecedStaffData == null)
            {
                MessageBoxHelper.Show("请先选中员工");
                return;
            }

            // Judging by the messages, an i_state_type of 1 means dismissed and 0 means active.
            // This check reads the cached grid row, while the update below works on a freshly
            // fetched record.
            if (SelecedStaffData.i_state_type == 1)
            {
                MessageBoxHelper.Show("此员工已解职,若要恢复员工,请点击‘复职’按钮");
                return;
            }

            bool flag = MessageBoxHelper.ShowDialog("是否解职此员工?");
            if (flag)
            {
                var empData = EmployeeManager.Instance.GetEmployeeInfoModel(SelecedStaffData.pk);
                if (empData != null)
                {
                    // Only the state field is changed on the fetched copy before it is written
                    // back with UpdateEmployeeInfoNoStatus.
                    empData.i_state_type = 1;
                    // The web service is told about the state change only when the local update
                    // succeeds. A null record from the lookup ends the action silently.
                    flag = EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empData);
                    if (flag)
                    {
                        //更新企业员工的职务状态
                        WebServiceManager.Instance.UpdateBusinessEmpInfoStateType(empData.v_no);
                        MessageBoxHelper.ShowDialog("解职成功");
                        LoadDepartmentMemberInfoList(pk);
                        string logContent = string.Format("员工[{0}/{1}]对员工[{2}/{3}]的职务状态做了解职操作!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empData.v_name, empData.v_no);
                        SystemLogger.InsertLoggerToSystem("操作员日志", logContent, 0);
                    }
                    else
                    {
                        MessageBoxHelper.ShowDialog("解职失败");
                    }
                }
            }
        }

        /// <summary>
        /// 复职
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPositive_OnClick(object sender, RoutedEventArgs e)
        {
            if (SelecedStaffData == null)
            {
                MessageBoxHelper.Show("请先选中员工");
                return;
            }

            // Reinstating mirrors dismissal with the state values swapped: it requires state 1 and
            // writes 0.
            if (SelecedStaffData.i_state_type == 0)
            {
                MessageBoxHelper.Show("此员工已復职,若要解职员工,请先点击‘解职’按钮");
                return;
            }

            bool flag = MessageBoxHelper.ShowDialog("是否复职此员工?");
            if (flag)
            {
                var empData = EmployeeManager.Instance.GetEmployeeInfoModel(SelecedStaffData.pk);
                if (empData != null)
                {
                    empData.i_state_type = 0;
                    flag = EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empData);
                    if (flag)
                    {
                        //更新企业员工的职务状态
                        WebServiceManager.Instance.UpdateBusinessEmpInfoStateType(empData.v_no);
                        MessageBoxHelper.ShowDialog("复职成功");
                        LoadDepartmentMemberInfoList(pk);
                        string logContent = string.Format("员工[{0}/{1}]对员工[{2}/{3}]的职务状态做了复职操作!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empData.v_name, empData.v_no);
                        SystemLogger.InsertLoggerToSystem("操作员日志", logContent, 0);
                    }
                    else
                    {
                        MessageBoxHelper.ShowDialog("复職失败");
                    }
                }
            }
        }

        /// <summary>
        /// 数据导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_OnClick(object sender, RoutedEventArgs e)
        {
            // Export works on the currently displayed list, so any duty or keyword filter in
            // effect also limits what is written.
            if (this.StaffInfoDataLists == null || this.StaffInfoDataLists.Count == 0)
            {
                MessageBoxHelper.Show("没有可导出的数据");
                return;
            }

            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = "数据文件(*.xlsx,*.xls,)|*.xlsx;*.xls;*";
            // Cancelling the save dialog ends the action before the busy indicator is shown.
            bool bo = (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK);
            if (!bo)
            {
                return;
            }

            // Wrapping the export routine in a delegate lets BeginInvoke run it off the UI thread.
            // The delegate itself is passed as the async state so the callback can call EndInvoke
            // on it and get the return value.
            ExportHandler dele = VeltaVia.Modules.SubjectManager.BallManager.ExportEmployeeToExcel;
            //开辟一个异步线程进行调用,如果直接调用程序会挂掉
            if (dele != null)
            {
                IsBusyVisibility = Visibility.Visible;
                dele.BeginInvoke(sfd.FileName, StaffInfoDataLists, ExportCallBack, dele);
            }
        }

        /// <summary>
        /// 导出回调的方法
        /// </summary>
        /// <param name="result"></param>
        private void ExportCallBack(IAsyncResult result)
        {
            //获取方法的返回值
            int iReturn = (result.AsyncState as ExportHandler).EndInvoke(result);
            //Dispactcher负责切换到UI线程中执行
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The callback runs on the worker thread, so UI state is touched only inside
                // Dispatcher.Invoke. A return value of 0 or less clears the busy indicator without
                // any message or log entry.
                IsBusyVisibility = Visibility.Collapsed;
                if (iReturn > 0)
                {
                    MessageBoxHelper.Show("导出成功");
                    string str = string.Format("员工导出了员工信息档案");
                    SystemLogger.InsertLoggerToSystem("操作员日志", str, 0);
                }
            }));
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="str"></param>
        /// <param name="memberList"></param>
        private delegate int ExportHandler(string str, List<emp_staff_info> memberList);

        /// <summary>
        /// 导入员工密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPwdReset_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the window modally and reloads the list once it closes, keeping the current
            // duty filter.
            var exportEmployee = new ExportEmployeeWindow();
            exportEmployee.Owner = this;
            exportEmployee.ShowDialog();
            LoadDepartmentMemberInfoList(pk);
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbMemberKeyWord_OnOnSearch(object sender, SearchEventArgs e)
        {
            // Pressing search in the keyword box and clicking the search button both reload with
            // the current pk. The keyword itself is read inside the loader, which decides whether
            // the duty filter applies.
            LoadDepartmentMemberInfoList(pk);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            LoadDepartmentMemberInfoList(pk);
        }
    }
}

/*
 * Shows a window for managing departments: a tree of active departments (those with i_czy_flag 0)
 * and a grid of the departments directly under the selected tree node. The tree is built from the
 * department list, starting at the department whose v_parent_no is "0". Selecting a node reloads
 * the grid from that node's v_no and remembers the node. The add, modify and delete actions each
 * rebuild the tree afterwards and then try to select the remembered node again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using OperatorManager = GarviTro.BLL.SystemManagement.OperatorManager;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.DepartmentInfo
{
    /// <summary>
    /// 部门信息
    /// </summary>
    public partial class Department
    {

        /// <summary>
        /// 为true时则忙碌
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// 部门树列表
        /// </summary>
        private ObservableCollection<TreeViewModel> _departmentInfoTreeLists;

        /// <summary>
        /// 部门表里面的信息
        /// </summary>
        private List<base_department_info> _departmentInfoDataLists;

        /// <summary>
        /// 修改节点时的节点
        /// </summary>
        private TreeViewModel _modifySelectedHotel = null;

        public Department()
        {
            InitializeComponent();
            // The window is its own binding source, so the XAML binds straight to the properties
            // below.
            this.DataContext = this;
            // Shows the busy state until the deferred load queued in Window_Loaded finishes.
            this.IsBusyVisibility = Visibility.Visible;

        }

        /// <summary>
        ///     为true时则忙碌
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get => _isBusyVisibility;
            set
            {
                _isBusyVisibility = value;
                // Raises change notification so bound controls pick up the new value.
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        ///     部门树列表
        /// </summary>
        public ObservableCollection<TreeViewModel> DepartmentInfoTreeLists
        {
            get => _departmentInfoTreeLists;
            set
            {
                _departmentInfoTreeLists = value;
                // The whole collection is replaced on each reload, so this notification is what
                // rebinds the tree.
                OnPropertyChanged("DepartmentInfoTreeLists");
            }
        }

        /// <summary>
        ///     部门表里面的信息
        /// </summary>
        public List<base_department_info> DepartmentInfoDataLists
        {
            get => _departmentInfoDataLists;
            set
            {
                _departmentInfoDataLists = value;
                // The grid list is replaced rather than changed in place, so this notification is
                // needed for the grid to refresh.
                OnPropertyChanged("DepartmentInfoDataLists");
            }
        }

        /// <summary>
        /// 增加部门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            // A new department is added under the selected tree node, so a selection is required.
            TreeViewModel request = zenrarenDepartmentTreeView.SelectedItem as TreeViewModel;
            if (request == null)
            {
                MessageBoxHelper.ShowMessageTooltip("请选择一节点增加部门", "_warningMessageShow");
                return;
            }
            // Child nodes get ItemType from i_czy_flag, which the tree filters to 0. A value of 1
            // therefore comes only from how the node was created.
            if (request.ItemType == 1)
            {
                MessageBoxHelper.ShowMessageTooltip("添加一级部门是系统级别操作请您联系您公司当地运维人员,感谢您配合", "_warningMessageShow");
                return;
            }
            // Remembered so the same node can be selected again after the rebuild below.
            _modifySelectedHotel = zenrarenDepartmentTreeView.SelectedItem as TreeViewModel;
            EditDepartment editDepartment = new EditDepartment(request.No) { Owner = this };
            // Runs modally, so the reload below starts only after the dialog closes.
            editDepartment.ShowDialog();
            // Rebuilds the whole tree from the database; the old node objects are discarded.
            _QueryModelListToDepartmentInfo();    
            if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
            {
                // The saved node is matched by No in the new tree, because the old node object is
                // no longer part of it.
                _RecursionTreeView(DepartmentInfoTreeLists.FirstOrDefault());
            }
        }

        /// <summary>
        /// 递归节点,修改节点
        /// </summary>
        /// <param name="_treeModel"></param>
        private void _RecursionTreeView(TreeViewModel _treeModel)
        {
            // Nothing was remembered, so the selection stays as the reload left it.
            if (_modifySelectedHotel == null)
            {
                return;
            }

            // Only the children are compared, not the node passed in. If the remembered node is
            // the root, nothing is selected here.
            foreach (TreeViewModel item in _treeModel.ChildList)
            {
                if (item.No == _modifySelectedHotel.No)
                {
                    item.IsSelected = true;
                    // Stops scanning this level once a match is found. The matching node is not
                    // searched further.
                    break;
                }
                else
                {
                    // Goes deeper only through non-matching nodes that have children. For example,
                    // if 0101 is remembered under 01, scanning the root's children reaches 01 and
                    // then finds 0101 in its list.
                    if (item.ChildList != null && item.ChildList.Count > 0)
                    {
                        _RecursionTreeView(item);
                    }
                }

            }
        }

        /// <summary>
        /// 修改部门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Modify_Button_Click(object sender, RoutedEventArgs e)
        {
            // Modify works on the grid row, not on the tree node; the tree node only sets which
            // rows the grid lists.
            base_department_info modelInfo = this.zenrarenDataGrid.SelectedItem as base_department_info;
            if (modelInfo == null)
            {
                MessageBoxHelper.ShowMessageTooltip("请先选中某行", "_warningMessageShow");
                return;
            }
            EditDepartment editDepartment = new EditDepartment(modelInfo) { Owner = this };
            editDepartment.ShowDialog();
            _QueryModelListToDepartmentInfo();
            if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
            {
                _RecursionTreeView(DepartmentInfoTreeLists.FirstOrDefault());
            }
        }

        /// <summary>
        /// 刷新,选中根节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
            {
                DepartmentInfoTreeLists.FirstOrDefault().IsSelected = true;
            }
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Button_Click(object sender, RoutedEventArgs e)
        {
            // The checks below run in order: child departments, then employees, then operators,
            // and the first hit stops the delete.
            base_department_info modelInfo = this.zenrarenDataGrid.SelectedItem as base_department_info;
            if (modelInfo == null)
            {
                MessageBoxHelper.ShowMessageTooltip("请先选中某行", "_warningMessageShow");
                return;
            }

            // The same lookup that fills the grid with a node's children, so any result means
            // subdepartments exist.
            List<base_department_info> departmentInfowheres = DepartmentManager.Instance.GetDepartmentInfoModelList(modelInfo.v_no);
            if (departmentInfowheres != null && departmentInfowheres.Count > 0)
            {
                MessageBoxHelper.ShowMessageTooltip("该部门下有子部门，请先删除子部门", "_warningMessageShow");
                return;
            }

            // Loads every employee and filters in memory by the department's pk.
            List<emp_staff_info> wheres = EmployeeManager.Instance.GetEmployeeInfoModelList().Where(tmp => tmp.i_department_pk == modelInfo.pk).ToList();
            if (wheres != null && wheres.Count > 0)
            {
                MessageBoxHelper.ShowMessageTooltip("请先移动该部门的员工，再进行删除", "_warningMessageShow");
                return;
            }
            List<sys_oper_info> sysInfos = OperatorManager.Instance.GetDepartmentAllOperInfoModelLists(modelInfo.pk);
            if (sysInfos != null && sysInfos.Count > 0)
            {
                MessageBoxHelper.ShowMessageTooltip("该部门下有用户,请先删除所有用户", "_warningMessageShow");
                return;
            }
            // The confirmation is asked only after all the blocking checks have passed.
            bool isDel = MessageBoxHelper.ShowMessageConfirm("您确定要删除吗？", "_warningMessageShow");
            if (isDel)
            {
                // The record is read again by pk before deleting. If it is no longer found, the
                // method ends without any message.
                var entityModel = DepartmentManager.Instance.GetDepartmentModel(modelInfo.pk);
                if (entityModel != null)
                {
                    isDel = DepartmentManager.Instance.DeleteDepartment(entityModel.pk);
                    if (isDel)
                    {
                        // The web service is called with v_no and only after the local delete
                        // succeeds.
                        WebServiceManager.Instance.DeleteDepartment(entityModel.v_no);
                        MessageBoxHelper.ShowMessageTooltip("删除成功", "_warningMessageShow");
                        // The log text holds the current user's name and number and the deleted
                        // department's name.
                        var logContent = string.Format("{0} 在 {1} 删除部门 {2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, entityModel.v_name);
                        SystemLogger.InsertLoggerToSystem(Constants.LOG_OPERATION, logContent, 0);

                        _QueryModelListToDepartmentInfo();
                        if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
                        {
                            _RecursionTreeView(DepartmentInfoTreeLists.FirstOrDefault());
                        }
                    }
                    else
                    {
                        MessageBoxHelper.ShowMessageTooltip("删除失败", "_warningMessageShow");
                    }
                }
            }
        }

        /// <summary>
        /// 便数据GRIDVIEW的行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1. The header is set each time a row
            // container is loaded.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 节点选择事件后根据ID查找下面的明细信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenDepartmentTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewModel selectTreeModel = (TreeViewModel)this.zenrarenDepartmentTreeView.SelectedItem;
            if (selectTreeModel == null)
            {
                return;
            }
            _QueryMergerDataList(selectTreeModel.No);
            _modifySelectedHotel = selectTreeModel;
        }

        /// <summary>
        /// 双击数据列表处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests at the mouse position so a double click on headers or empty grid space
            // does not open the editor.
            Point p = e.GetPosition(this.zenrarenDataGrid);
            IInputElement elementAt = this.zenrarenDataGrid.InputHitTest(p);

            bool isInDataGridRow = false;
            DependencyObject obj = elementAt as DependencyObject;

            // 遍历可视树
            while (obj != null)
            {
                if (obj is DataGridRow)
                {
                    isInDataGridRow = true;
                    break;
                }
                // Walks up the visual tree from the hit element until it reaches a DataGridRow or
                // runs out of parents.
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }

            if (isInDataGridRow)
            {
                // Modify_Button_Click does not use its arguments, so passing nulls is enough.
                Modify_Button_Click(null, null);
            }
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The load is queued on the UI dispatcher, so it runs after Loaded returns and the
            // busy indicator can show first. It still runs on the UI thread.
            var thread = new Action(_QueryModelListToDepartmentInfo);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(thread);
        }

        /// <summary>
        /// 去数据库中读取,查询见关系表
        /// </summary>
        private void _QueryModelListToDepartmentInfo()
        {
            try
            {
                // The root is the first active department with parent number "0". Any others like
                // it are left out of the tree.
                base_department_info fristModelInfo = DepartmentManager.Instance.GetDepartmentModelList().Where(tmp => tmp.v_parent_no == "0" && tmp.i_czy_flag == 0).FirstOrDefault();
                // All active departments are read once and passed into the recursion, which
                // filters them in memory for each level.
                List<base_department_info> wheres = DepartmentManager.Instance.GetDepartmentModelList().Where(tmp => tmp.i_czy_flag == 0).ToList();

                this.DepartmentInfoTreeLists = new ObservableCollection<TreeViewModel>();

                if (fristModelInfo != null)
                {
                    TreeViewModel firstTreeModel = new TreeViewModel();
                    firstTreeModel.Name = fristModelInfo.v_name;
                    firstTreeModel.No = fristModelInfo.v_no;
                    firstTreeModel.Pk = fristModelInfo.pk;
                    firstTreeModel.TreeMode = fristModelInfo;
                    // The root's ChildList is created before recursing so children can be added to
                    // it.
                    firstTreeModel.ChildList = new ObservableCollection<TreeViewModel>();

                    _RecursionLteViewModel(fristModelInfo, wheres, firstTreeModel);

                    this.DepartmentInfoTreeLists.Add(firstTreeModel);

                    // Fills the grid with the root's children, matching the root being selected
                    // below.
                    _QueryMergerDataList(fristModelInfo.v_no);
                }
                // If no root was found the collection stays empty, nothing is selected and the
                // grid keeps its previous rows.
                TreeViewModel selectedTreeModel = this.DepartmentInfoTreeLists.FirstOrDefault();
                if (selectedTreeModel != null)
                {
                    selectedTreeModel.IsSelected = true;
                }
                this.IsBusyVisibility = Visibility.Collapsed;

            }
            catch (Exception ex)
            {
                this.IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message when there is one, otherwise the exception's
                // own message.
                string excetpion = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(Department), "加载部门管理出现异常,具体: " + excetpion, ex);
            }
        }

        /// <summary>
        /// 递归查询子节点
        /// </summary>
        /// <param name="_fristModel"></param>
        /// <param name="_wheres"></param>
        /// <param name="_treeModel"></param>
        private void _RecursionLteViewModel(base_department_info _fristModel, List<base_department_info> _wheres, TreeViewModel _treeModel)
        {
            // Takes the direct children of the given department by matching v_parent_no to its
            // v_no. For example, with root 01 and departments A (parent 01, sort 2), B (parent 01,
            // sort 1) and C (parent B), the root lists B then A, and B holds C.
            List<base_department_info> secondWheres = _wheres.Where(tmp => tmp.v_parent_no == _fristModel.v_no && tmp.i_czy_flag == 0).ToList();
            secondWheres = secondWheres.OrderBy(tmp2 => tmp2.i_sort_num).ToList();

            foreach (base_department_info item in secondWheres)
            {
                TreeViewModel treeModel = new TreeViewModel();
                treeModel.Name = item.v_name;
                treeModel.No = item.v_no;
                treeModel.Pk = item.pk;
                treeModel.TreeMode = item;
                // Value cannot be null here, since the filter above kept only flags equal to 0.
                treeModel.ItemType = item.i_czy_flag.Value;
                treeModel.ChildList = new ObservableCollection<TreeViewModel>();
                _treeModel.ChildList.Add(treeModel);
                // Depth-first: each child's subtree is built before its next sibling is added.
                _RecursionLteViewModel(item, _wheres, treeModel);
            }
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="_parentNo"></param>
        private void _QueryMergerDataList(string _parentNo)
        {
            // The rows come from the department lookup for the given parent number; a null result
            // is treated as no rows.
            List<base_department_info> filterInfos = DepartmentManager.Instance.GetDepartmentInfoModelList(_parentNo);
            if (filterInfos == null)
            {
                filterInfos = new List<base_department_info>();
            }
            // Only active departments are shown, ordered by i_sort_num like the tree.
            this.DepartmentInfoDataLists = filterInfos.Where(tmp => tmp.i_czy_flag == 0).ToList();
            if (this.DepartmentInfoDataLists != null)
            {
                this.DepartmentInfoDataLists = this.DepartmentInfoDataLists.OrderBy(tmp2 => tmp2.i_sort_num).ToList();
            }
        }

        /// <summary>
        /// 退出当前界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnESC_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}

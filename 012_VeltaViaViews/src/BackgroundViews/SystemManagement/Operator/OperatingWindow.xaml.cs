/*
 * Shows a department tree and a grid of the selected node's child departments, and lets the user
 * add, edit and delete those departments. Loading takes the department whose parent number is "0"
 * as the single root and builds its descendants recursively, keeping only records with i_czy_flag
 * == 1. Each reload selects the root node, and changing the tree selection refills the grid from
 * that node's number. Every add, edit, double-click or successful delete opens or finishes its
 * work, then rebuilds the whole tree and tries to reselect a node. IsBusyVisibility is visible
 * from construction until the first load completes or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using GarviTro;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Models.Model;
using GarviTro.BLL.SystemManagement;
using FenteTia.Controls;
using ElmeVia.Modules.WebManager;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Operator
{
    /// <summary>
    /// OperatingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OperatingWindow : WindowBase
    {
        // 提示框标题（原文本不在源码中，存放它自己的名字）
        private const string Caption = "Caption";

        /// <summary>
        /// Backing field for the busy indicator; the setter raises a change notification so bound
        /// controls update.
        /// </summary>
        private Visibility _IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; base.OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Holds at most one root entry, because loading adds only the single department whose
        /// parent number is "0".
        /// </summary>
        private ObservableCollection<TreeViewModel> _DepartmentInfoTreeLists;
        public ObservableCollection<TreeViewModel> DepartmentInfoTreeLists
        {
            get { return _DepartmentInfoTreeLists; }
            set { _DepartmentInfoTreeLists = value; base.OnPropertyChanged("DepartmentInfoTreeLists"); }
        }

        /// <summary>
        /// Grid source: child departments of the selected tree node, filtered by i_czy_flag == 1
        /// and sorted by i_sort_num.
        /// </summary>
        private List<base_department_info> _DepartmentInfoDataLists;
        public List<base_department_info> DepartmentInfoDataLists
        {
            get { return _DepartmentInfoDataLists; }
            set { _DepartmentInfoDataLists = value; base.OnPropertyChanged("DepartmentInfoDataLists"); }
        }

        /// <summary>
        /// Read by SeletedCurrent; while it stays null, that method returns without doing anything.
        /// </summary>
        private TreeViewModel _currentSelectTreeMode = null;
        public OperatingWindow()
        {
            InitializeComponent();

            // Starts visible so the indicator shows until the Loaded handler finishes building the
            // tree.
            IsBusyVisibility = Visibility.Visible;

        }

        /// <summary>
        /// Walks the children of the given node depth first and marks the first child whose No
        /// matches the remembered node. The node passed in is never compared itself. The break only
        /// ends the scan at the current level, so the levels above keep searching their remaining
        /// siblings.
        /// </summary>
        private void SeletedCurrent(TreeViewModel e)
        {
            if (_currentSelectTreeMode == null)
            {
                return;
            }

            foreach (var item in e.ChildList)
            {
                if (item.No == _currentSelectTreeMode.No)
                {
                    item.IsSelected = true;
                    break;
                }

                if (item.ChildList != null && item.ChildList.Count > 0)
                {
                    SeletedCurrent(item);
                }
            }
        }

        private void BackgroundView_Loaded(object sender, RoutedEventArgs e)
        {
            LoadOperatorDepartmentTreeView();
        }

        private void LoadOperatorDepartmentTreeView()
        {
            try
            {
                // The root is looked up in the unfiltered list, so it appears whatever its
                // i_czy_flag, while every descendant must have flag 1.
                var departmentInfos = DepartmentManager.Instance.GetDepartmentModelList();
                var mgmtList = departmentInfos.Where(x => x.i_czy_flag == 1).ToList();

                var _root = DepartmentManager.Instance.GetDepartmentModelList().Where(x => x.v_parent_no == "0").FirstOrDefault();

                // A new collection is created on every reload, so any previous tree selection is
                // lost.
                DepartmentInfoTreeLists = new ObservableCollection<TreeViewModel>();

                if (_root != null)
                {
                    var model = new TreeViewModel();
                    model.Name = _root.v_name;
                    model.No = _root.v_no;
                    model.Pk = _root.pk;
                    model.TreeMode = _root;
                    model.ChildList = new ObservableCollection<TreeViewModel>();

                    // Fills the root's children recursively before the root is added, so the bound
                    // tree receives a complete structure.
                    InitChildList(mgmtList, _root, model);
                    DepartmentInfoTreeLists.Add(model);

                    // Fills the grid with the root's children straight away instead of waiting for
                    // a selection change.
                    LoadDepartmentDataInfo(_root.v_no);
                }

                // Marks the root entry as selected, so the tree has a highlighted node after each
                // reload.
                var first = DepartmentInfoTreeLists.FirstOrDefault();
                if (first != null)
                {
                    first.IsSelected = true;
                }

                IsBusyVisibility = Visibility.Collapsed;

            }
            catch (Exception ex)
            {
                // Hides the indicator here as well, so a failed load does not leave the busy
                // overlay showing.
                IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message when there is one, otherwise the outer
                // message.
                string sMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(OperatingWindow), "部门操作员加载失败,原因:" + sMsg, ex);
            }
        }

        private void LoadDepartmentDataInfo(string deptNo)
        {
            var departmentInfos = DepartmentManager.Instance.GetDepartmentInfoModelList(deptNo);
            // On a null result the method returns and the grid keeps the rows it showed before.
            if (departmentInfos == null)
            {
                return;
            }

            DepartmentInfoDataLists = departmentInfos.Where(x => x.i_czy_flag == 1).ToList();
            if (DepartmentInfoDataLists != null)
            {
                DepartmentInfoDataLists = DepartmentInfoDataLists.OrderBy(x => x.i_sort_num).ToList();
            }
        }

        /// <summary>
        /// Adds to convert one node for each record whose parent number equals pid.v_no, in
        /// i_sort_num order, then recurses into each new node. Example: root "A" with B (sort 2)
        /// and C (sort 1) yields C, then B.
        /// </summary>
        private void InitChildList(List<base_department_info> root, base_department_info pid, TreeViewModel convert)
        {
            var xList = root.Where(x => x.v_parent_no == pid.v_no && x.i_czy_flag == 1).ToList();

            xList = xList.OrderBy(x => x.i_sort_num).ToList();

            foreach (var item in xList)
            {
                var model = new TreeViewModel();
                model.Name = item.v_name;
                model.No = item.v_no;
                model.Pk = item.pk;
                model.TreeMode = item;
                model.ChildList = new ObservableCollection<TreeViewModel>();
                convert.ChildList.Add(model);
                InitChildList(root, item, model);

            }

        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The selected tree node is the parent for the new department, so its No is passed and
            // no existing record is.
            var select = tzxDepartmentTreeView.SelectedItem as TreeViewModel;
            if (select == null)
            {
                MessageBoxHelper.ShowWarningMessage("请选择父节点,然后添加数据！", Caption);
                return;
            }
            AddOperatorDepartment window = new AddOperatorDepartment(select.No, null);
            window.Owner = this;
            // ShowDialog blocks until the dialog closes, so the reload that follows sees whatever
            // the dialog saved.
            window.ShowDialog();

            LoadOperatorDepartmentTreeView();

            if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
            {
                SeletedCurrent(DepartmentInfoTreeLists.FirstOrDefault());
            }
        }


        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            var select = this.tzxDataGrid.SelectedItem as base_department_info;
            if (select == null)
            {
                MessageBoxHelper.ShowWarningMessage("请选择要修改的数据！", Caption);
                return;
            }
            // Edit mode: no parent number is passed, only the selected grid record.
            AddOperatorDepartment window = new AddOperatorDepartment(null, select);
            window.Owner = this;
            window.ShowDialog();

            LoadOperatorDepartmentTreeView();

            if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
            {
                SeletedCurrent(DepartmentInfoTreeLists.FirstOrDefault());
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var select = this.tzxDataGrid.SelectedItem as base_department_info;
            if (select == null)
            {
                MessageBoxHelper.ShowWarningMessage("请选择要删除的数据！", Caption);
                return;
            }

            // This lookup is the same one that fills the grid for a parent number, so a non-empty
            // result means the department still has sub-departments.
            var department = DepartmentManager.Instance.GetDepartmentInfoModelList(select.v_no);
            if (department != null && department.Count > 0)
            {
                MessageBoxHelper.ShowWarningMessage("部门下有部门，请先删除部门!", Caption);
                return;
            }

            // Operators are looked up by the department's pk, not by its number.
            var models = OperatorManager.Instance.GetDepartmentAllOperInfoModelLists(select.pk);
            if (models != null && models.Count > 0)
            {
                MessageBoxHelper.ShowWarningMessage("部门下存在操作员，无法删除!", "信息提示");
                return;
            }

            var flag = MessageBoxHelper.ShowQueryMessage("是否要删除选定的数据？", Caption);
            if (flag)
            {
                // The server is told about the delete only after the local delete reports success.
                flag = DepartmentManager.Instance.DeleteDepartment(select.pk);
                if (flag)
                {
                    //同步到服务器
                    WebServiceManager.Instance.DeleteOperDepartment(select.v_no);

                    MessageBoxHelper.ShowWarningMessage("数据删除成功！", Caption);

                    LoadOperatorDepartmentTreeView();

                    if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
                    {
                        SeletedCurrent(DepartmentInfoTreeLists.FirstOrDefault());
                    }

                    return;
                }
                MessageBoxHelper.ShowWarningMessage("数据删除失败！", Caption);
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadOperatorDepartmentTreeView();
        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element to a DataGridRow, so a
            // double-click on a header or on empty space opens no editor.
            Point GetPosition = e.GetPosition(tzxDataGrid);
            IInputElement element = tzxDataGrid.InputHitTest(GetPosition);
            DependencyObject depObj = element as DependencyObject;
            bool bConvert = false;
            while (depObj != null)
            {
                if (depObj is System.Windows.Controls.DataGridRow)
                {
                    bConvert = true;
                    break;
                }
                else
                {
                    depObj = VisualTreeHelper.GetParent(depObj);
                }
            }

            if (bConvert)
            {
                var select = this.tzxDataGrid.SelectedItem as base_department_info;

                AddOperatorDepartment window = new AddOperatorDepartment(null, select);
                window.Owner = this;
                window.ShowDialog();

                LoadOperatorDepartmentTreeView();

                if (DepartmentInfoTreeLists != null && DepartmentInfoTreeLists.Count > 0)
                {
                    SeletedCurrent(DepartmentInfoTreeLists.FirstOrDefault());
                }
            }


        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions: the row at index 0 is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void tzxDepartmentTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var select = tzxDepartmentTreeView.SelectedItem as TreeViewModel;
            // The selected item is null when the selection is cleared, for example when the tree
            // is rebuilt.
            if (select == null)
            {
                return;
            }
            LoadDepartmentDataInfo(select.No);
        }

    }
}

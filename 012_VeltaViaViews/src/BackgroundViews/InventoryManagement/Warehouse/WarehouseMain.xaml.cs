/*
 * Shows a warehouse hierarchy as a tree and, in a grid, the warehouses under the chosen node, with
 * add, modify and delete actions. On load, RefreshData takes the full warehouse list from
 * InventoryManager, picks the first record whose parent number is "0" as root, builds the tree
 * below it by matching parent numbers recursively, and fills the grid. Selecting a tree node
 * reloads the grid with that node's direct children inside a Task, while IsBusyVisibility drives
 * the busy indicator. Each edit dialog is modal and is followed by RefreshData, which rebuilds the
 * tree from freshly fetched data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FenteTia.Template;
using ElmeVia.Models.Model;
using QuaviNex.Log;
using GarviTro.BLL.InventoryManagement;
using System.Data;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using System.Collections.Concurrent;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Warehouse
{
    /// <summary>
    /// 仓库列表
    /// </summary>
    public partial class WarehouseMain : WindowBase
    {
        /// <summary>
        /// 加载忙碌
        /// </summary>
        private Visibility busyVisibility;
        /// <summary>
        /// Raises change notification so the bound busy indicator follows it; LoadWarehouseData
        /// also sets it from inside its Task.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return busyVisibility; }
            set
            {
                busyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// RefreshData replaces this whole collection on every call, and it never holds more than
        /// one root node.
        /// </summary>
        private ObservableCollection<TreeViewModel> warehouseTypeTreeLists;//仓库种类
        /// <summary>
        /// 仓库种类
        /// </summary>
        public ObservableCollection<TreeViewModel> WarehouseTypeTreeLists
        {
            get { return warehouseTypeTreeLists; }
            set
            {
                warehouseTypeTreeLists = value;
                OnPropertyChanged("WarehouseTypeTreeLists");
            }
        }
        /// <summary>
        /// The grid rows; the list is always replaced rather than changed in place, so this
        /// setter's notification is what refreshes the grid.
        /// </summary>
        private List<inv_warehouse_info> warehouseDataLists;
        public List<inv_warehouse_info> WarehouseDataLists
        {
            get { return warehouseDataLists; }
            set
            {
                warehouseDataLists = value;
                OnPropertyChanged("WarehouseDataLists");
            }
        }
        /// <summary>
        /// The grid row used by modify, delete and double-click; when it is null those actions only
        /// show a tip.
        /// </summary>
        private inv_warehouse_info selecedWarehouseData;
        public inv_warehouse_info SelecedWarehouseData
        {
            get { return selecedWarehouseData; }
            set
            {
                selecedWarehouseData = value;
                OnPropertyChanged("SelecedWarehouseData");
            }
        }
        /// <summary>
        /// The chosen tree node, whose No becomes the parent number for a new warehouse.
        /// RefreshData does not reset it, so after a rebuild it still holds the node object from
        /// the previous tree.
        /// </summary>
        private TreeViewModel selecedWarehouseTreeItem;
        public TreeViewModel SelecedWarehouseTreeItem
        {
            get { return selecedWarehouseTreeItem; }
            set
            {
                selecedWarehouseTreeItem = value;
                OnPropertyChanged("SelecedWarehouseTreeItem");
            }
        }
        public WarehouseMain()
        {
            InitializeComponent();
        }
        /// <summary>
        ///加载仓库列表
        /// </summary>
        private void LoadWarehouseData(string parentNo)
        {
            // Shown before the Task starts; both the success path and the catch collapse it, so a
            // failed load does not leave the indicator visible.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Keeps direct children only: for parentNo "A1" the grid gets records whose
                    // v_parent_no is "A1", minus any record numbered "11111111", and no
                    // grandchildren.
                    WarehouseDataLists = InventoryManager.Instance.GetWarehouseAllModelList().Where(e => e.v_no != "11111111" && e.v_parent_no == parentNo).ToList();
                    IsBusyVisibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    // The inner exception's message is preferred because it usually carries the
                    // underlying cause.
                    var errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "加载仓库失败:" + errorMsg, ex);
                }
            });
        }
        /// <summary>
        ///初始化仓库类型树
        /// </summary>
        private void RefreshData()
        {
            try
            {
                // If several records have parent "0", only the first becomes the tree root.
                var module = InventoryManager.Instance.GetWarehouseAllModelList().Where(e => e.v_parent_no == "0").FirstOrDefault();
                // The list is fetched a second time here, and the tree is built from this copy.
                var allList = InventoryManager.Instance.GetWarehouseAllModelList();
                // Created before the null check, so when no root record exists the tree is shown
                // empty.
                WarehouseTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (module != null)
                {
                    TreeViewModel itemViewModel = new TreeViewModel();
                    itemViewModel.Name = module.v_name;
                    itemViewModel.No = module.v_no;
                    itemViewModel.Pk = module.pk;
                    itemViewModel.TreeMode = module;
                    itemViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                    InitGetOrgChildNode(module, allList, itemViewModel);
                    WarehouseTypeTreeLists.Add(itemViewModel);
                    // Passes the root's own parent number, which is "0", so the grid lists the
                    // top-level records beside the root rather than the root's children.
                    LoadWarehouseData(module.v_parent_no);
                }
            }
            catch (Exception ex)
            {
                var errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化仓库失败:" + errorMsg, ex);
            }
        }
        /// <summary>
        /// 新增仓库
        /// </summary>
        private void btnAddDL_Click(object e, RoutedEventArgs i)
        {
            WarehouseEdit winEdit = null;
            // "0" is the same parent number RefreshData treats as top level, so with no tree
            // selection the new warehouse is created at the top.
            var pkNo = "0";
            if (SelecedWarehouseTreeItem == null)
            {
                winEdit = new WarehouseEdit(pkNo);
            }
            else
            {
                pkNo = SelecedWarehouseTreeItem.No;
                winEdit = new WarehouseEdit(pkNo);
            }
            winEdit.Owner = this;
            // ShowDialog blocks until the editor closes, so RefreshData runs afterwards whether
            // the edit was saved or cancelled.
            winEdit.ShowDialog();
            RefreshData();
        }
        /// <summary>
        /// btnUpdateModify_Click
        /// </summary>
        private void btnUpdateModify_Click(object e, RoutedEventArgs i)
        {
            if (SelecedWarehouseData == null)
            {
                MessageBoxHelper.Tip("请选择一条数据", "信息");
                return;
            }
            WarehouseEdit winEdit = new WarehouseEdit(SelecedWarehouseData);
            winEdit.Owner = this;
            winEdit.ShowDialog();
            RefreshData();
        }
        /// <summary>
        /// btnDelete_Click
        /// </summary>
        private void btnDelete_Click(object e, RoutedEventArgs i)
        {
            if (SelecedWarehouseData == null)
            {
                MessageBoxHelper.Tip("请选择一条数据", "信息");
            }
            else
            {
                // Confirmation comes first; the stock check and deletion only run once the user
                // agrees.
                if (MessageBoxHelper.Confirm("确定要删除选中的数据吗？", "信息") == false) return;
                // A warehouse that still has data is refused, and the list is not refreshed in
                // that case.
                if (InventoryManager.Instance.HasWarehouseData(SelecedWarehouseData.pk) == true)
                {
                    MessageBoxHelper.Tip("该仓库已有数据，不能删除", "信息");
                }
                else
                {
                    // A failed delete shows no message, but the refresh below still runs.
                    if (InventoryManager.Instance.DeleteWarehouse(SelecedWarehouseData.pk) == true)
                    {
                        MessageBoxHelper.Tip("删除成功", "信息");
                        // Writes an audit entry naming the current user and the deleted warehouse
                        // by name and number.
                        var msg = string.Format("用户{0}({1})删除了仓库{2}({3})", PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no, SelecedWarehouseData.v_name, SelecedWarehouseData.v_no);
                        SystemLogger.InsertLoggerToSystem("删除仓库", msg);
                    }
                    //刷新列表
                    RefreshData();
                }
            }
        }
        /// <summary>
        /// btnRefresh_Click
        /// </summary>
        private void btnRefresh_Click(object e, RoutedEventArgs i)
        {
            RefreshData();
        }
        /// <summary>
        /// btnCancle_Click
        /// </summary>
        private void btnCancle_Click(object e, RoutedEventArgs i)
        {
            this.Close();
        }
        /// <summary>
        /// dgrid_MouseDoubleClick
        /// </summary>
        private void zenrarenDataGrid_MouseDoubleClick(object e, MouseButtonEventArgs i)
        {
            // Walks up the visual tree from the clicked element so that only double-clicks inside
            // a row open the editor; clicks on headers or empty space find no DataGridRow and do
            // nothing.
            Point p = i.GetPosition(zenrarenDataGrid);
            var hitObj = zenrarenDataGrid.InputHitTest(p);
            DependencyObject obj = hitObj as DependencyObject;
            bool clickDataItem = false;
            while (obj != null)
            {
                if (obj is DataGridRow)
                {
                    clickDataItem = true;
                    break;
                }
                else
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }
            }
            if (clickDataItem)
            {
                if (SelecedWarehouseData == null)
                {
                    MessageBoxHelper.Tip("请选择一条数据", "信息");
                    return;
                }
                WarehouseEdit winEdit = new WarehouseEdit(SelecedWarehouseData);
                winEdit.Owner = this;
                winEdit.ShowDialog();
                RefreshData();
            }
        }
        /// <summary>
        /// 仓库类型选中事件
        /// </summary>
        private void treeWarehouseType_SelectedItemChanged(object e, RoutedPropertyChangedEventArgs<object> i)
        {
            // Reads the tree's SelectedItem instead of the event arguments; anything that is not a
            // TreeViewModel, including a cleared selection, is ignored.
            TreeViewModel seledItem = treeWarehouseType.SelectedItem as TreeViewModel;
            if (seledItem == null) return;
            SelecedWarehouseTreeItem = seledItem;
            this.LoadWarehouseData(seledItem.No);
        }
        /// <summary>
        /// 获取树形层次
        /// </summary>
        private void InitGetOrgChildNode(inv_warehouse_info warehouseModel, List<inv_warehouse_info> supplierList, TreeViewModel treeItem)
        {
            // Children are records whose parent number equals this record's number; for node "A",
            // each record with v_parent_no "A" is added and then expanded the same way, so depth
            // follows the data.
            var curlist = supplierList.Where(z => z.v_parent_no == warehouseModel.v_no).ToList();
            foreach (var item in curlist)
            {
                TreeViewModel model = new TreeViewModel();
                model.Name = item.v_name;
                model.No = item.v_no;
                model.Pk = item.pk;
                model.TreeMode = item;
                model.ChildList = new ObservableCollection<TreeViewModel>();
                treeItem.ChildList.Add(model);
                InitGetOrgChildNode(item, supplierList, model);
            }
        }
        /// <summary>
        /// 选中
        /// </summary>
        private void SelectTreeItem(TreeViewModel item)
        {
            // Searches depth-first from item for the node whose No equals the stored selection and
            // sets IsSelected on it; with no stored selection nothing changes.
            if (SelecedWarehouseTreeItem == null) return;
            if (SelecedWarehouseTreeItem.No == item.No)
            {
                item.IsSelected = true;
            }
            else
            {
                foreach (var childItem in item.ChildList)
                {
                    if (childItem.No == SelecedWarehouseTreeItem.No)
                    {
                        childItem.IsSelected = true;
                        break;
                    }
                    if (childItem.ChildList != null && childItem.ChildList.Count > 0)
                    {
                        // The recursion starts again at the child, whose own No has already failed
                        // to match, so only its descendants can be marked.
                        SelectTreeItem(childItem);
                    }
                }
            }
        }
        /// <summary>
        ///当Window 这个控件被展示给用户的时候发生
        /// </summary>
        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            // RefreshData builds the tree synchronously, while the grid fill it starts runs on in
            // its Task.
            RefreshData();
            IsBusyVisibility = Visibility.Collapsed;
        }
    }
}

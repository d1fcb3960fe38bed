/*
 * Manages a tree of service item categories and a grid of the selected category's direct
 * subcategories. LoadCommodityType rebuilds the whole tree from the stored category list, starting
 * at the single entry whose parent number is "root". Selecting a tree node fills the grid and
 * remembers that node in _selectTreeViewModel. After each add, edit, delete or refresh, the tree
 * is rebuilt and SelectTreeView tries to select the remembered node again by its number. Adding
 * and editing go through the EditGoodsType dialog in service mode, and deleting also notifies the
 * web service and writes a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Collections.ObjectModel;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo
{
    /// <summary>
    /// ServicesProjectClassify.xaml 的交互逻辑
    /// </summary>
    public partial class ServicesProjectClassify : FenteTia.Template.WindowBase
    {
        #region 窗体创建
        /// <summary>
        /// Starts as Visible in the constructor and is collapsed by LoadCommodityType on both
        /// success and failure, so the busy indicator clears even when loading throws.
        /// </summary>
        private Visibility _isbusyVisibility;

        public Visibility IsBusyVisibility
        {
            get { return _isbusyVisibility; }
            set { _isbusyVisibility = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Holds at most one root node; the rest of the hierarchy lives in each node's ChildList.
        /// </summary>
        private ObservableCollection<TreeViewModel> _goodsTypeTreeLists;

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _goodsTypeTreeLists; }
            set { _goodsTypeTreeLists = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Rows for the grid, which are the direct children of the selected tree node, ordered by
        /// i_sort_num.
        /// </summary>
        private ObservableCollection<base_goods_type> _goodsTypeDataLists;

        public ObservableCollection<base_goods_type> GoodsTypeDataLists
        {
            get { return _goodsTypeDataLists; }
            set { _goodsTypeDataLists = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Remembers the last selected tree node so the same category, matched by No, can be
        /// selected again after the tree is rebuilt with new node objects.
        /// </summary>
        private TreeViewModel _selectTreeViewModel = null;

        public ServicesProjectClassify()
        {
            InitializeComponent();
            this.DataContext = this;

            // Shows the busy indicator until the deferred load started in Window_Loaded finishes.
            IsBusyVisibility = Visibility.Visible;

        }

        /// <summary>
        /// 新增服务项目类别
        /// </summary>
        private void btnAddDL_Click(object sender, RoutedEventArgs e)
        {
            // A tree node must be selected because its No is passed to the dialog for the new
            // category.
            TreeViewModel treeViewModel = treeGoodsType.SelectedItem as TreeViewModel;

            if (treeViewModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请选择类别", "提示");
                return;
            }

            // Records the selected node so SelectTreeView can restore it once the tree is rebuilt.
            _selectTreeViewModel = treeGoodsType.SelectedItem as TreeViewModel;
            //此处创建服务类别窗体即可
            EditGoodsType editGoodsType = new EditGoodsType(treeViewModel.No);
            // Puts the shared category editor in service-type mode.
            editGoodsType.m_serverType = true;
            editGoodsType.Owner = this;
            editGoodsType.ShowDialog();

            // Rebuilds the tree after the modal dialog closes, whether or not anything was saved.
            LoadCommodityType();

            // Searches below the single root for the remembered node; the root is already selected
            // by LoadCommodityType.
            if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
            {
                TreeViewModel FirstRoot = GoodsTypeTreeLists.FirstOrDefault();
                SelectTreeView(FirstRoot);
            }

        }

        /// <summary>
        /// 修改服务项目类别
        /// </summary>
        private void btnUpdateModify_Click(object sender, RoutedEventArgs e)
        {
            // Editing works on the grid row, not on the tree node, so it changes a subcategory of
            // the selected node.
            base_goods_type selectNoteType = tzxDataGrid.SelectedItem as base_goods_type;

            if (selectNoteType == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请选择类别", "提示");
                return;
            }
            
            //此处创建服务类别窗体即可
            EditGoodsType editGoodsType = new EditGoodsType(selectNoteType);
            // Same service-mode dialog as for adding, but here it is given the existing record.
            editGoodsType.m_serverType = true;
            editGoodsType.Owner = this;
            editGoodsType.ShowDialog();

            // The tree is rebuilt and the remembered node is selected again, which in turn reloads
            // the grid.
            LoadCommodityType();

            if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
            {
                TreeViewModel FirstRoot = GoodsTypeTreeLists.FirstOrDefault();
                SelectTreeView(FirstRoot);
            }

        }


        /// <summary>
        /// 删除服务类型
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletion works on the grid row and refuses the root, any category with
            // subcategories, and any category with service items.
            base_goods_type goodsTypeModel = tzxDataGrid.SelectedItem as base_goods_type;

            if (goodsTypeModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("请选择类别", "提示");
                return;
            }
            else if (goodsTypeModel.v_parent_no == "root")
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("根节点无法删除", "提示");
                return;
            }
            else
            {
                // 是否存在子类别
                List<base_goods_type> childrenList = GoodsManagement.Instance.GetParentNoTypeModelList(goodsTypeModel.v_no, 0);
                // A null or empty list counts as having no subcategories.
                if (childrenList != null && childrenList.Count > 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("该类别下存在子类别，无法删除", "提示");
                    return;
                }

                // 是否存在物品
                List<base_server_item_info> goodsList = GoodsManagement.Instance.GetServerItemModelList(goodsTypeModel.v_no);
                // A category that still owns service items cannot be deleted.
                if (goodsList != null && goodsList.Count > 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("该类别下存在服务物品，无法删除", "提示");
                    return;
                }

                // The local result variable is reused from here on, first as the confirmation
                // answer and then as the result of the delete.
                bool isDelete = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("确定删除选中类别吗", "提示");
                if (isDelete)
                {

                    // Reads the record again by primary key; if it no longer exists, no delete is
                    // attempted and no message is shown, but the tree is still reloaded.
                    base_goods_type deleteModel = GoodsManagement.Instance.GetGoodsTypeModel(goodsTypeModel.pk);

                    if (deleteModel != null)
                    {
                        // Deletes the local record first; the web service call and the log entry
                        // follow only when this returns true.
                        isDelete = GoodsManagement.Instance.DeleteGoodsType(deleteModel.pk);

                        if (isDelete)
                        {
                            // The remote call is made with the category number, and its result is
                            // not checked.
                            WebServiceManager.Instance.DeleteServiceType(deleteModel.v_no);
                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("删除成功", "提示");

                            // The log text names the current user's name and number and the
                            // deleted category's name.
                            string contentText = string.Format("{0}：员工({1})进入'服务类别'中删除'{2}'类别",
                               PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, deleteModel.v_name);
                            SystemLogger.InsertLoggerToSystem("服务类别_删除", contentText, 0);
                        }
                        else
                        {
                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("删除失败", "提示");
                        }
                    }
                    
                    // Runs after every confirmed delete attempt, successful or not.
                    LoadCommodityType();

                    if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
                    {
                        TreeViewModel FirstRoot = GoodsTypeTreeLists.FirstOrDefault();
                        SelectTreeView(FirstRoot);
                    }

                }
            }

        }


        /// <summary>
        /// 刷新按钮
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh reloads the tree and restores the remembered selection, which brings the
            // grid up to date as well.
            LoadCommodityType();

            if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
            {
                TreeViewModel FirstRoot = GoodsTypeTreeLists.FirstOrDefault();
                SelectTreeView(FirstRoot);
            }

        }

        /// <summary>
        /// Opens the editor only when the double click lands inside a data row, so clicks on
        /// headers or on empty grid space are ignored.
        /// </summary>
        private void tzxDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //获取DataGridRow
            Point HitPoint = e.GetPosition(tzxDataGrid);
            // Hit-tests at the click point, then walks up the visual tree until it meets a
            // DataGridRow or runs out of parents.
            System.Windows.IInputElement HitElement = tzxDataGrid.InputHitTest(HitPoint);

            DependencyObject parent = HitElement as DependencyObject;
            bool IsJudge = false;
            while (null != parent)
            {
                if ((parent as DataGridRow) != null)
                {
                    IsJudge = true;
                    break;
                }

                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            // 如果双击的是DataGridRow才弹窗 
            if (IsJudge == true)
            {
                // The row under the mouse is expected to be selected by the time the double click
                // arrives, so SelectedItem is used.
                base_goods_type goodsTypeModel = tzxDataGrid.SelectedItem as base_goods_type;

                //此处创建服务类别窗体即可
                EditGoodsType editGoodsType = new EditGoodsType(goodsTypeModel);
                editGoodsType.m_serverType = true;
                editGoodsType.Owner = this;
                editGoodsType.ShowDialog();

                LoadCommodityType();

                if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
                {
                    TreeViewModel FirstRoot = GoodsTypeTreeLists.FirstOrDefault();
                    SelectTreeView(FirstRoot);
                }

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Queues the load on the dispatcher so the Loaded handler returns first and the busy
            // indicator set in the constructor can be shown.
            Application.Current.Dispatcher.BeginInvoke(new Action(LoadCommodityType));

        }

        #endregion


        #region 方法

        /// <summary>
        /// 加载商品类型
        /// 初始化分类
        /// </summary>
        private void LoadCommodityType()
        {
            // Errors are logged with the inner exception's message when one exists, and the tree
            // is left empty.
            try
            {
                //获取根节点
                var parentTypeList = GoodsManagement.Instance.GetTypeModelList(0)
                    .Where(t => t.v_parent_no == "root").FirstOrDefault();

                // The full list, ordered by i_sort_num, so children are added to the tree in sort
                // order.
                List<base_goods_type> goodsTypeLists =
                    GoodsManagement.Instance.GetTypeModelList(0)
                    .OrderBy(t => t.i_sort_num).ToList();

                // A new collection replaces the old one, so the bound tree redraws from scratch
                // and earlier selection flags are lost.
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();

                // With no entry whose parent is "root", the tree stays empty and the grid is not
                // reloaded.
                if (parentTypeList != null)
                {
                    TreeViewModel treeViewModel = new TreeViewModel();
                    treeViewModel.Name = parentTypeList.v_name;
                    treeViewModel.No = parentTypeList.v_no;
                    treeViewModel.Pk = parentTypeList.pk;
                    treeViewModel.TreeMode = parentTypeList;
                    treeViewModel.ChildList = new ObservableCollection<TreeViewModel>();

                    GetTreeChildList(parentTypeList, goodsTypeLists, treeViewModel);
                    GoodsTypeTreeLists.Add(treeViewModel);

                    //默认TreeView第一个节点是选中的
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }

                // Hides the busy indicator once the tree has been built.
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                IsBusyVisibility = System.Windows.Visibility.Collapsed;

                // For example, a wrapped database error is logged with its inner message rather
                // than with the outer wrapper's message.
                string strErr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), ("加载类别列表错误:") + strErr, ex);
            }
        }

        /// <summary>
        /// 根据分类编号获取子节点
        /// </summary>
        private void GetTreeChildList(base_goods_type goodsTypeModel,
            List<base_goods_type> goodsTypeLists,
            TreeViewModel cTreeViewModel)
        {
            // Direct children are those whose v_parent_no equals this node's v_no; they keep the
            // list's i_sort_num order.
            List<base_goods_type> goodsTypeModels = goodsTypeLists.Where
                (t => t.v_parent_no == goodsTypeModel.v_no).ToList();

            // An empty match ends the recursion, so leaves keep an empty ChildList.
            if (goodsTypeModels.Count > 0)
            {
                foreach (var item in goodsTypeModels)
                {
                    // Each child node keeps the source record in TreeMode, along with its name,
                    // number and key.
                    TreeViewModel treeViewModel = new TreeViewModel();
                    treeViewModel.Name = item.v_name;
                    treeViewModel.No = item.v_no;
                    treeViewModel.Pk = item.pk;
                    treeViewModel.TreeMode = item;
                    treeViewModel.ChildList = new ObservableCollection<TreeViewModel>();

                    // The child is attached before its own subtree is built, in depth-first order.
                    cTreeViewModel.ChildList.Add(treeViewModel);
                    //递归调用
                    GetTreeChildList(item, goodsTypeLists, treeViewModel);
                }
            }
        }

        /// <summary>
        /// 行号
        /// </summary>
        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labeled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 加载商品类别
        /// </summary>
        /// <param name="goodsTypeNo">分类类别</param>
        private void LoadGoodsData(string goodsTypeNo)
        {
            // The grid is filled only from here, and only when the tree selection changes.
            GoodsTypeDataLists = new ObservableCollection<base_goods_type>();

            //数据显示
            List<base_goods_type> GoodsDataList = GoodsManagement.Instance.GetParentNoTypeModelList(goodsTypeNo, 0)
                .OrderBy(t => t.i_sort_num).ToList();

            // For example, selecting a node numbered A shows every type whose parent number is A,
            // with sort number 1 before sort number 2.
            GoodsTypeDataLists = new ObservableCollection<base_goods_type>(GoodsDataList);
        }

        /// <summary>
        /// 选中TreeView行
        /// 根据分类编号(No) 选中某一行
        /// </summary>
        private void SelectTreeView(TreeViewModel cTreeViewModel)
        {
            // Nothing happens until a node has been selected at least once in this window.
            if (_selectTreeViewModel == null) return;

            // Only children are compared, so the node passed in is never matched itself.
            foreach (TreeViewModel treeViewModel in cTreeViewModel.ChildList)
            {
                // Nodes are matched by number, because the rebuilt tree holds new objects.
                if (treeViewModel.No == _selectTreeViewModel.No)
                {
                    treeViewModel.IsSelected = true;
                    // Stops scanning this level once a match is selected.
                    break;
                }
                else
                {
                    // Searches deeper only through nodes that did not match.
                    if (treeViewModel.ChildList != null && treeViewModel.ChildList.Count > 0)
                    {
                        //递归查询
                        SelectTreeView(treeViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// TreeView选中行发生变化
        /// </summary>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedItem can be null while the tree is being replaced, so there is nothing to
            // load then.
            TreeViewModel treeViewModel = treeGoodsType.SelectedItem as TreeViewModel;
            if (treeViewModel == null)
            {
                return;
            }
            else
            {
                // Loads the grid with the direct children of the selected node.
                LoadGoodsData(treeViewModel.No);
                // Stores the node so later reloads can select it again.
                _selectTreeViewModel = treeViewModel;
            }
        }
        #endregion


    }
}

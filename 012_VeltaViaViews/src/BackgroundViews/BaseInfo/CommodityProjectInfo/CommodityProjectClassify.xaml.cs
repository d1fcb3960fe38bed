/*
 * Shows goods categories as a tree and, for the chosen tree node, lists its child categories in a
 * grid, with buttons to add, edit, delete and refresh them. The tree is built from the full
 * category list, starting at the first type-1 record whose parent number is "0" and adding
 * children recursively. Selecting a node stores it in the model field and fills GoodsTypeDataLists
 * with its children. Each add, edit, delete or refresh rebuilds the tree, which selects the root
 * again, then searches the new tree for the remembered node's No and marks it selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// CommodityProjectClassify.xaml 的交互逻辑
    /// </summary>
    public partial class CommodityProjectClassify : WindowBase
    {
        /// <summary>
        /// Backing field for the busy indicator; the constructor sets it to Visible, and
        /// LoadGoodsTypeTree sets it to Collapsed whether the load succeeds or fails.
        /// </summary>
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// 等待
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return this._IsBusyVisibility;
            }
            set
            {
                this._IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Replaced with a new collection on every LoadGoodsTypeTree call and holds at most one
        /// root node.
        /// </summary>
        private ObservableCollection<TreeViewModel> _GoodsTypeTreeLists;
        /// <summary>
        /// 分类数据
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _GoodsTypeTreeLists; }
            set
            {
                _GoodsTypeTreeLists = value;
                this.OnPropertyChanged("GoodsTypeTreeLists");
            }
        }

        /// <summary>
        /// Replaced on each InitializeDataBind call; if that fetch throws, the previous rows stay
        /// in place.
        /// </summary>
        private ObservableCollection<base_goods_type> _GoodsTypeDataLists;
        /// <summary>
        /// 商品分类数据
        /// </summary>
        public ObservableCollection<base_goods_type> GoodsTypeDataLists
        {
            get { return _GoodsTypeDataLists; }
            set
            {
                _GoodsTypeDataLists = value;
                this.OnPropertyChanged("GoodsTypeDataLists");
            }
        }

        /// <summary>
        /// Last tree node chosen, set by a selection change or the add button; TreeViewModelGetData
        /// uses its No to find the node again after a rebuild, and while it is still null no node
        /// is reselected.
        /// </summary>
        private TreeViewModel model;

        /// <summary>
        /// Lets LoadGoodsTypeTree be handed to Dispatcher.BeginInvoke as a delegate.
        /// </summary>
        private delegate void LoadTreeHandler();

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CommodityProjectClassify()
        {
            model = null;
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties.
            this.DataContext = this;
            IsBusyVisibility = Visibility.Visible;
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the load instead of running it here, so it runs on the UI thread
            // after this handler returns.
            Application.Current.Dispatcher.BeginInvoke(new LoadTreeHandler(LoadGoodsTypeTree), null);
        }

        /// <summary>
        /// 加载商品类型树状数据
        /// </summary>
        private void LoadGoodsTypeTree()
        {
            try
            {
                // Only the first matching root is used; any other records with parent "0" and type
                // 1 are left out of the tree.
                base_goods_type base_Goods_Type = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList().Where(s1 => s1.v_parent_no == "0" && s1.i_type == 1).FirstOrDefault();
                // This flat list is what GenerateTreeViewModels searches for the children of every
                // node.
                List<base_goods_type> base_Goods_Types = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList();
                //使用递归实现
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                // With no root record the tree stays empty and no node gets selected.
                if(base_Goods_Type!=null)
                {
                    TreeViewModel firstTree = new TreeViewModel();
                    firstTree.Name = base_Goods_Type.v_name;
                    firstTree.No = base_Goods_Type.v_no;
                    firstTree.Pk = base_Goods_Type.pk;
                    firstTree.TreeMode = base_Goods_Type;
                    firstTree.ChildList = new ObservableCollection<TreeViewModel>();
                    GenerateTreeViewModels(base_Goods_Type, base_Goods_Types, firstTree);
                    GoodsTypeTreeLists.Add(firstTree);
                    // Marks the new root as selected each time the tree is rebuilt.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message when there is one, otherwise the exception's
                // own message.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "获取商品类型树状数据失败，错误信息:" + message, ex);
            }
        }

        /// <summary>
        /// 获取Tree数据
        /// </summary>
        private void GenerateTreeViewModels(base_goods_type wKind,List<base_goods_type> lists, TreeViewModel model)
        {
            // A record is a child when its v_parent_no equals this node's v_no and its i_type is
            // 1; for example, a node with v_no "A" gets every type-1 record whose parent is "A",
            // and each of those is searched in turn, so the parent links must not loop.
            List<base_goods_type> childGroupType = lists.Where(s => s.v_parent_no == wKind.v_no && s.i_type == 1).ToList();

            foreach (base_goods_type nKind in childGroupType)
            {
                TreeViewModel childTree = new TreeViewModel();
                childTree.Name = nKind.v_name;
                childTree.No = nKind.v_no;
                childTree.Pk = nKind.pk;
                childTree.TreeMode = nKind;
                childTree.ChildList = new ObservableCollection<TreeViewModel>();
                model.ChildList.Add(childTree);
                // Each child is added to its parent before its own children are filled in, so the
                // tree is built depth first in list order.
                GenerateTreeViewModels(nKind,lists, childTree);
            }
        }

        private void zenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row index 0 shows header 1, so the numbering is one-based.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        /// <summary>
        /// 获取选择商品类型数据
        /// </summary>
        /// <param name="treeID"></param>
        private void InitializeDataBind(string treeID)
        {
            LogHelper.WriteInfoLog(this.GetType(), "Enter:获取选择商品类型数据");
            try
            {
                // Same call that btnDelete_Click uses to find sub-categories, so the grid lists
                // the direct children of the node numbered treeID.
                List<base_goods_type> goodTypes  = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetParentNoTypeModelList(treeID, 1);
                GoodsTypeDataLists = new ObservableCollection<base_goods_type>(goodTypes);
            }
            catch (Exception ex)
            {
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "获取选择商品类型数据，错误信息:" + message, ex);
            }
            LogHelper.WriteInfoLog(this.GetType(), "Exit:获取选择商品类型数据");
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 树数据改变选项，加载DataGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var gt = treeGoodsType.SelectedItem as TreeViewModel;
            if (gt == null)
            {
                return;
            }
            // The grid is reloaded before the node is stored in model, which later rebuilds use to
            // find it again.
            InitializeDataBind(gt.No);
            this.model = gt;
        }

        /// <summary>
        /// 修改类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateModify_Click(object sender, RoutedEventArgs e)
        {
            base_goods_type wKind = zenrarenDataGrid.SelectedItem as base_goods_type;
            if(wKind==null)
            {
                MessageBoxHelper.ShowMessageDialogBox("请选择数据", "提示");
                return;
            }
            // Opens the edit dialog for the chosen record; ShowDialog blocks until it closes, and
            // only then are the tree and grid reloaded.
            EditGoodsType subType = new EditGoodsType(wKind);
            subType.Owner = this;
            subType.ShowDialog();
            LoadGoodsTypeTree();
            if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
            {
                this.TreeViewModelGetData(GoodsTypeTreeLists.FirstOrDefault());
            }
        }

        /// <summary>
        /// Depth-first search below treeViewModels for the node whose No matches model.No; the node
        /// passed in is never compared itself, so when model is the root, only the root selection
        /// made by LoadGoodsTypeTree applies.
        /// </summary>
        private void TreeViewModelGetData(TreeViewModel treeViewModels)
        {
            if (this.model == null) return;
            foreach (TreeViewModel child in treeViewModels.ChildList)
            {
                if (child.No == this.model.No)
                {
                    child.IsSelected = true;
                    // break ends only the loop at this depth; loops in the calling levels go on
                    // with their remaining siblings.
                    break;
                }
                if(child.ChildList!=null && child.ChildList.Count>0)
                {
                    TreeViewModelGetData(child);
                }
            }
        }

        /// <summary>
        /// 删除类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            base_goods_type wKind = zenrarenDataGrid.SelectedItem as base_goods_type;
            if (wKind == null)
            {
                MessageBoxHelper.ShowMessageDialogBox("请选择数据", "提示");
                return;
            }

            // A category that still has type-1 child categories cannot be deleted.
            List<base_goods_type> base_Goods_Types = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetParentNoTypeModelList(wKind.v_no, 1);
            if(base_Goods_Types!=null && base_Goods_Types.Count>0)
            {
                MessageBoxHelper.ShowMessageDialogBox("此分类存在其他二级分类，请先删除二级分类", "提示");
                return;
            }

            //判断商品里面是否还有在使用分类
            List<base_goods_info> base_Goods_Infos = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList(wKind.v_no, "");
            // A category that goods still point to by v_no cannot be deleted either.
            if (base_Goods_Infos != null && base_Goods_Infos.Count > 0)
            {
                MessageBoxHelper.ShowMessageDialogBox("此分类存在商品数据，不能删除操作", "提示");
                return;
            }
            bool result = MessageBoxHelper.ShowMessageBox("确认要删除分类吗？", "提示");
            if (result == false) return;

            //删除本地WebApi数据
            base_goods_type base_Goods_Type = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(wKind.pk);
            // The record is read again by pk; if it is no longer found, the remote delete, local
            // delete and log entry are all skipped, but the tree is still reloaded.
            if(base_Goods_Type!=null)
            {
                // The remote copy is deleted by v_no first, then the local record by pk; neither
                // call's result is checked.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteGoodType(wKind.v_no);
                GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.DeleteGoodsType(base_Goods_Type.pk);
                //插入系统日志表
                string message = string.Format("【 用户:{0}，工号:{1} 】操作系统【菜单栏-》系统界面-》商品分类界面】，{2}分类数据成功", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, wKind.v_name);
                // Records the current user's name and number together with the deleted category's
                // name.
                SystemLogger.InsertLoggerToSystem("商品分类操作", message, 0);
            }

            //重新刷新DataGrid数据和树状数据
            LoadGoodsTypeTree();
            if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
            {
                this.TreeViewModelGetData(GoodsTypeTreeLists.FirstOrDefault());
            }
        }

        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadGoodsTypeTree();
            if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
            {
                this.TreeViewModelGetData(GoodsTypeTreeLists.FirstOrDefault());
            }
        }

        private void btnAddDL_Click(object sender, RoutedEventArgs e)
        {
            // The add button needs a tree node to act as the parent of the new category.
            var gt = treeGoodsType.SelectedItem as TreeViewModel;
            if (gt == null)
            {
                MessageBoxHelper.ShowMessageDialogBox("请选择某一项", "提示");
            }
            else
            {
                this.model = treeGoodsType.SelectedItem as TreeViewModel;
                // Passes the parent node's number, whereas the edit paths pass an existing record.
                var u0 = new EditGoodsType(gt.No);
                u0.Owner = this;
                u0.ShowDialog();
                //重新初始化树状数据
                LoadGoodsTypeTree();
                //刷新DataGrid数据
                if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
                {
                    TreeViewModelGetData(GoodsTypeTreeLists.FirstOrDefault());
                }
            }
        }
        /// <summary>
        /// 双击DataGrid行数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // 执行命中测试以获取当前鼠标位置下的元素
            Point hitPoint = e.GetPosition(zenrarenDataGrid);
            // Finds the element under the mouse at the double-click position, relative to the
            // grid.
            IInputElement hitElement = zenrarenDataGrid.InputHitTest(hitPoint);

            // 判断是否点击在某一行上
            DependencyObject rowElement = hitElement as DependencyObject;
            bool isOnRow = false;

            // Walks up the visual tree until it reaches a DataGridRow or the top; double-clicks on
            // column headers or empty space find no row and do nothing.
            while (rowElement != null)
            {
                if (rowElement is DataGridRow)
                {
                    isOnRow = true;
                    break;
                }
                rowElement = VisualTreeHelper.GetParent(rowElement);
            }

            if (isOnRow)
            {
                // 在此处执行双击处理逻辑  
                var wKind = zenrarenDataGrid.SelectedItem as base_goods_type;

                // Edits whatever item the grid has selected, which the double-click on the row is
                // taken to have selected.
                EditGoodsType subType = new EditGoodsType(wKind);
                subType.Owner = this;
                subType.ShowDialog();

                //重新初始化树状数据
                LoadGoodsTypeTree();
                //刷新DataGrid数据
                if (GoodsTypeTreeLists != null && GoodsTypeTreeLists.Count > 0)
                {
                    TreeViewModelGetData(GoodsTypeTreeLists.FirstOrDefault());
                }
            }
        }
    }
}

//system
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using System.Threading.Tasks;
//command
using GarviTro;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Log;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using System.Collections.ObjectModel;
using ElmeVia.Models.Model;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
using System.Data;
using System.Data.Entity;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Authority
{
    public partial class AuthorityManagerWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// The busy indicator is made visible before anything loads, and WindowBase_Loaded
        /// collapses it again once both trees and the operator grid have been filled.
        /// </summary>
        public AuthorityManagerWindow()
        {
            InitializeComponent();
            IsBusyVisibility = Visibility.Visible;

            this.WindowState = WindowState.Maximized;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        #region DataSources
        /// <summary>
        /// A value of 0 means no operator is selected yet, and both btnSave_Click and
        /// btnPrint_Click refuse to act while it is 0. It is set whenever a grid row becomes the
        /// current operator.
        /// </summary>
        private int m_OperatorPk = 0;//当前操作的员工主键
        /// <summary>
        /// Kept only so that btnSave_Click can put the operator's name and number into the
        /// operation log after a save.
        /// </summary>
        private base_user_account m_OperatorInfo = new base_user_account();//当前操作的员工信息
        //设置背景目录集合
        private List<string> m_BackCodeList = new List<string>();
        //设置前端页面集合
        private List<string> m_FrontendCodeList = new List<string>();
        //存储操作员信息
        private List<base_user_account> m_OperatorInfoList = new List<base_user_account>();
        /// <summary>
        /// m_BackCodeList holds the codes saved in the database for the current operator, across
        /// both trees, and m_FrontendCodeList is rebuilt on each save from the nodes ticked now.
        /// btnSave_Click writes the difference between the two.
        /// </summary>
        private Visibility m_IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return m_IsBusyVisibility; }
            set { m_IsBusyVisibility = value; this.OnPropertyChanged("IsBusyVisibility"); }
        }
        /// <summary>
        /// Holds at most one root node, built by InitBackManagementAuthorityStep. Most methods
        /// below reach the tree only through its FirstOrDefault() and then walk ChildList downward.
        /// </summary>
        private ObservableCollection<TreeViewModel> m_BackCodeTypeList;
        public ObservableCollection<TreeViewModel> BackCodeTypeTreeLists
        {
            get { return m_BackCodeTypeList; }
            set { m_BackCodeTypeList = value; this.OnPropertyChanged("BackCodeTypeTreeLists"); }
        }
        /// <summary>
        /// Front-tree counterpart of BackCodeTypeTreeLists, holding at most one root built by
        /// InitFrontendAuthorityStep.
        /// </summary>
        private ObservableCollection<TreeViewModel> m_FrontCodeTypeList;
        public ObservableCollection<TreeViewModel> FrontCodeTypeTreeLists
        {
            get { return m_FrontCodeTypeList; }
            set { m_FrontCodeTypeList = value; this.OnPropertyChanged("FrontCodeTypeTreeLists"); }
        }
        #endregion
        #region Events
        /// <summary>
        /// 数据加载完成事件
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // InitSystemAuthority runs on a pool thread, and the rest is posted back to the
            // dispatcher because it assigns bound collections and touches DataGridOperatorInfo.
            // The order inside matters: LoadingOperatorInfo reads the first node of both trees, so
            // both trees must be built before it runs.
            Task.Factory.StartNew(() =>
            {
                InitSystemAuthority();
                //加载菜单权限树形结构
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                  {
                      ////加载背景管理权限数据初始化数据
                      InitBackManagementAuthorityStep();
                      //加载前台权限数据初始化数据
                      InitFrontendAuthorityStep();
                      //加载员工信息
                      LoadingOperatorInfo();
                      // Each of the three steps catches and logs its own exceptions, so this line
                      // is reached and the indicator collapses even if one step fails.
                      IsBusyVisibility = Visibility.Collapsed;
                  }));
            });
        }
        /// <summary>
        /// 加载操作员信息表
        /// </summary>
        private void LoadingOperatorInfo()
        {
            try
            {
                //获取操作员信息列表
                m_OperatorInfoList = LoginManager.Instance.GetModelList();
                // With no operators the grid is not bound, nothing is selected and m_OperatorPk
                // stays 0, so the save and copy buttons only prompt.
                if (m_OperatorInfoList == null || m_OperatorInfoList.Count == 0) return;
                //将操作员信息绑定到DataGrid控件上

                DataGridOperatorInfo.AutoGenerateColumns = false;
                // Binds the same list instance that m_OperatorInfoList holds, and selecting index
                // 0 makes the first operator current by default.
                this.DataGridOperatorInfo.ItemsSource = m_OperatorInfoList;
                //将第一条数据设置成选中状态
                this.DataGridOperatorInfo.SelectedIndex = 0;
                //绑定操作员权限信息
                base_user_account itemInfo = (base_user_account)this.DataGridOperatorInfo.SelectedItem;
                // The first row's operator becomes current and its saved codes are applied to both
                // trees through SettingOperatorRoleInfoStep.
                if (itemInfo != null)
                {
                    m_OperatorInfo = itemInfo;
                    m_OperatorPk = itemInfo.pk;
                    SettingOperatorRoleInfoStep(itemInfo.pk);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message, and the full exception is passed along as well.
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载员工信息出错" + errorMsg, ex);
            }

        }
        /// <summary>
        /// 绑定操作员角色权限相关信息
        /// </summary>
        /// <param name="operatorPk"></param>
        private void SettingOperatorRoleInfoStep(int operatorPk)
        {
            try
            {
                // m_BackCodeList is emptied and then refilled from the database for this operator.
                // It mixes codes of both trees, and btnSave_Click later treats it as the saved
                // state to compare against.
                m_BackCodeList.Clear();
                var backCodes = BackCodeTypeTreeLists.FirstOrDefault();
                var fronCodes = FrontCodeTypeTreeLists.FirstOrDefault();
                // Both roots must exist. If either tree failed to build, no codes are loaded and
                // the trees keep whatever ticks they had.
                if (backCodes != null && fronCodes != null)
                {
                    #region 绑定操作员背景管理权限

                    //获取操作人员的后台管理权限记录
                    List<sys_oper_auth> qxNos = AuthorityManager.Instance.GetCzyQXList(operatorPk);
                    //操作员操作权限没有分配初始化树形结构里面的权限记录
                    if (qxNos == null || qxNos.Count == 0)
                    {
                        // With no saved records, every node of both trees is unticked here. The
                        // code below reaches the same result, because m_BackCodeList stays empty.
                        backCodes.IsChecked = false;
                        InitBackTreeViewNode(backCodes);
                        fronCodes.IsChecked = false;
                        InitFrontTreeViewNode(fronCodes);
                    }
                    //将操作员菜单权限记录保存到全局变量中
                    foreach (sys_oper_auth item in qxNos)
                    {
                        // Codes are added as stored. A code appearing in two records is added
                        // twice, which does not change any Contains check below.
                        m_BackCodeList.Add(item.v_qx_no);
                    }
                    //初始化顶级菜单目录权限获取
                    if (m_BackCodeList.Contains(backCodes.No))
                    {
                        backCodes.IsChecked = true;
                        InitBackTreeViewNode(backCodes);
                    }
                    else
                    {
                        backCodes.IsChecked = false;
                        InitBackTreeViewNode(backCodes);
                    }
                    // Front nodes are matched against the same m_BackCodeList, because one
                    // operator's saved records hold the codes of both trees together.
                    if (m_BackCodeList.Contains(fronCodes.No))
                    {
                        fronCodes.IsChecked = true;
                        InitFrontTreeViewNode(fronCodes);
                    }
                    else
                    {
                        fronCodes.IsChecked = false;
                        InitFrontTreeViewNode(fronCodes);
                    }
                    #endregion
                }


            }
            catch (Exception ex)
            {

                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载员工角色相信信息出错" + errorMsg, ex);
            }

        }
        /// <summary>
        /// 初始化菜单权限二级菜单信息
        /// </summary>
        private void InitBackTreeViewNode(TreeViewModel parentModel)
        {
            // Sets every descendant, depth first, to whether its No appears in m_BackCodeList. For
            // example, with saved codes {A1, A2} and root A having children A1 and A3, A1 is
            // ticked and A3 unticked, while A's own state comes from the caller.
            List<TreeViewModel> treeList = parentModel.ChildList.ToList();
            if (treeList == null || treeList.Count == 0) return;
            foreach (var treeModel in treeList)
            {
                // An empty list gives the same result as a failed Contains, so this branch only
                // skips the lookup.
                if (m_BackCodeList == null || m_BackCodeList.Count == 0)
                {
                    treeModel.IsChecked = false;
                    InitBackTreeViewNode(treeModel);
                    continue;
                }
                if (m_BackCodeList.Contains(treeModel.No))
                {
                    treeModel.IsChecked = true;
                    InitBackTreeViewNode(treeModel);
                }
                else
                {
                    treeModel.IsChecked = false;
                    InitBackTreeViewNode(treeModel);
                }
            }

        }
        /// <summary>
        /// 初始化菜单权限二级菜单信息
        /// </summary>
        private void InitFrontTreeViewNode(TreeViewModel parentModel)
        {
            // Same depth-first walk as InitBackTreeViewNode but over the front tree, and it also
            // reads m_BackCodeList.
            List<TreeViewModel> treeList = parentModel.ChildList.ToList();
            if (treeList == null || treeList.Count == 0) return;
            foreach (var treeModel in treeList)
            {
                if (m_BackCodeList == null || m_BackCodeList.Count == 0)
                {
                    treeModel.IsChecked = false;
                    InitFrontTreeViewNode(treeModel);
                    continue;
                }
                if (m_BackCodeList.Contains(treeModel.No))
                {
                    treeModel.IsChecked = true;
                    InitFrontTreeViewNode(treeModel);
                }
                else
                {
                    treeModel.IsChecked = false;
                    InitFrontTreeViewNode(treeModel);
                }
            }
        }
        /// <summary>
        /// DataGrid控件选择发生变化时触发此事件
        /// </summary>
        private void DataGridOperatorInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as-cast yields null when the selection is cleared, and that case leaves the
            // current operator and the trees unchanged.
            base_user_account itemInfo = this.DataGridOperatorInfo.SelectedItem as base_user_account;
            if (itemInfo != null)
            {
                m_OperatorInfo = itemInfo;
                m_OperatorPk = itemInfo.pk;
                // Saved codes are reloaded from the database on every change of row, so unsaved
                // ticks made for the previous operator are overwritten.
                SettingOperatorRoleInfoStep(itemInfo.pk);
            }
        }
        /// <summary>
        /// DataGrid行表头初始化
        /// </summary>
        private void DataGridOperatorInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row's header shows 1, the second shows 2, and
            // so on.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion
        #region Interfaces
        #region 初始化权限信息
        /// <summary>
        /// 初始化系统前台及后台权限专用
        /// </summary>
        private void InitSystemAuthority()
        {
            //初始化背景权限
            AuthorityManager.Instance.InitBackgroundAuthority();
            //初始化前台权限
            AuthorityManager.Instance.InitFrontAuthority();
        }
        /// <summary>
        /// 初始化顶级背景权限目录信息
        /// </summary>
        private void InitBackManagementAuthorityStep()
        {
            try
            {
                #region 初始化所有的背景权限目录信息
                //获一级背景权限目录信息
                var parentHTQX = AuthorityManager.Instance.GetHtqxList().Where(r => r.v_parent_no == "0").FirstOrDefault();

                List<sys_back_func_code> allHtqx = AuthorityManager.Instance.GetHtqxList();
                // The collection is replaced rather than cleared, so the setter's change
                // notification rebinds the view. If no root record exists the tree stays empty,
                // and SettingOperatorRoleInfoStep then skips loading codes.
                BackCodeTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (parentHTQX != null)
                {
                    TreeViewModel parentModel = new TreeViewModel();
                    parentModel.Name = parentHTQX.v_name;
                    parentModel.No = parentHTQX.v_no;
                    parentModel.Pk = parentHTQX.pk;
                    parentModel.TreeMode = parentHTQX;
                    parentModel.ChildList = new ObservableCollection<TreeViewModel>();
                    //加载二级背景权限目录信息
                    LoadHTChildBackTreeInfo(parentHTQX, allHtqx, parentModel);
                    BackCodeTypeTreeLists.Add(parentModel);
                    // Selecting the root gives the view an initial selected item. The check state
                    // is set later by SettingOperatorRoleInfoStep.
                    BackCodeTypeTreeLists.FirstOrDefault().IsSelected = true;
                }

                #endregion
            }
            catch (Exception ex)
            {
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化背景权限目录信息出错" + errorMsg, ex);
            }

        }
        /// <summary>
        /// 加载菜单权限二级菜单信息
        /// </summary>
        private void LoadHTChildBackTreeInfo(sys_back_func_code parentHTQX, List<sys_back_func_code> allHtqx, TreeViewModel parentModel)
        {
            // Children are the records whose v_parent_no equals the parent's v_no, and each child
            // recurses, so the whole subtree is built. The records must form a tree, because a
            // parent chain that loops back would recurse without end. Records not reachable from
            // the root never appear.
            var childsHTQX = allHtqx.Where(r => r.v_parent_no == parentHTQX.v_no).ToList();
            foreach (var child in childsHTQX)
            {
                TreeViewModel treeViewModel = new TreeViewModel();
                treeViewModel.Name = child.v_name;
                treeViewModel.No = child.v_no;
                treeViewModel.Pk = child.pk;
                treeViewModel.TreeMode = child;
                treeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                parentModel.ChildList.Add(treeViewModel);
                LoadHTChildBackTreeInfo(child, allHtqx, treeViewModel);
            }
        }
        /// <summary>
        /// 初始化顶级前端权限目录信息
        /// </summary>
        private void InitFrontendAuthorityStep()
        {
            try
            {
                #region 初始化所有的前端权限目录信息
                //获一级前端权限目录信息
                var parentQTQX = AuthorityManager.Instance.GetQtqxList().Where(r => r.v_parent_no == "0").FirstOrDefault();

                List<sys_front_func_code> allQtqx = AuthorityManager.Instance.GetQtqxList();
                // Replaced, not cleared, so the bound front tree view refreshes through the
                // setter's notification.
                FrontCodeTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (parentQTQX != null)
                {
                    TreeViewModel parentModel = new TreeViewModel();
                    parentModel.Name = parentQTQX.v_name;
                    parentModel.No = parentQTQX.v_no;
                    parentModel.Pk = parentQTQX.pk;
                    parentModel.TreeMode = parentQTQX;
                    parentModel.ChildList = new ObservableCollection<TreeViewModel>();
                    //加载二级前端权限目录信息
                    LoadQTChildBackTreeInfo(parentQTQX, allQtqx, parentModel);
                    FrontCodeTypeTreeLists.Add(parentModel);
                    FrontCodeTypeTreeLists.FirstOrDefault().IsSelected = true;
                }

                #endregion
            }
            catch (Exception ex)
            {
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化背景权限目录信息出错" + errorMsg, ex);
            }

        }
        /// <summary>
        /// 加载菜单权限二级菜单信息
        /// </summary>
        private void LoadQTChildBackTreeInfo(sys_front_func_code parentQTQX, List<sys_front_func_code> allQtqx, TreeViewModel parentModel)
        {
            // Builds the front subtree by the same parent-code matching and recursion as
            // LoadHTChildBackTreeInfo.
            var childsQTQX = allQtqx.Where(r => r.v_parent_no == parentQTQX.v_no).ToList();
            foreach (var child in childsQTQX)
            {
                TreeViewModel treeViewModel = new TreeViewModel();
                treeViewModel.Name = child.v_name;
                treeViewModel.No = child.v_no;
                treeViewModel.Pk = child.pk;
                treeViewModel.TreeMode = child;
                treeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                parentModel.ChildList.Add(treeViewModel);
                LoadQTChildBackTreeInfo(child, allQtqx, treeViewModel);
            }
        }
        #endregion
        #region 前台权限管理操作
        /// <summary>
        /// 菜单权限MenuItem单击事件
        /// </summary>
        private void ck_Click(object sender, RoutedEventArgs e)
        {
            // Each check box carries its node's code in Tag. IsChecked.Value reads the box's new
            // state, so the box is expected to be two-state.
            CheckBox treeViewItem = sender as CheckBox;
            if (treeViewItem == null) return;
            string no = treeViewItem.Tag.ToString();
            bool isCheck = treeViewItem.IsChecked.Value;
            //加载当前代码
            var htModel = AuthorityManager.Instance.GetHTModelByNo(no);
            TreeViewModel itemModel = null;
            // Only the top level is searched, so a node is found here only when the root itself
            // was clicked. In that case all of its descendants take the root's new state.
            itemModel = this.BackCodeTypeTreeLists.FirstOrDefault(r => r.No == no);
            //菜单树形结构中没有数据
            if (itemModel == null)
            {
                // For any other node the search starts from the root: LoadAllChild locates the
                // node by the record's v_no, applies the new state to its descendants, then ticks
                // its ancestors.
                itemModel = BackCodeTypeTreeLists.FirstOrDefault();
                //加载所有子集
                LoadAllChild(itemModel, htModel, isCheck);
            }
            else//不为空
            {
                SelectedAllChildNoStep(itemModel, isCheck);
            }
        }
        /// <summary>
        /// 加载所有的下级节点设置
        /// </summary>
        private void LoadAllChild(TreeViewModel nodeModel, sys_back_func_code itemModel, bool isCheck)
        {
            // Guards the recursion as well as the first call, since an empty tree gives a null
            // root.
            if (nodeModel == null) return;
            //查找树形结构
            TreeViewModel viewModel = nodeModel.ChildList.FirstOrDefault(r => r.No == itemModel.v_no);
            // When the node is not a direct child, each child subtree is searched in turn, depth
            // first.
            if (viewModel == null)
            {
                foreach (var node in nodeModel.ChildList)
                {

                    LoadAllChild(node, itemModel, isCheck);
                }
            }
            else
            {
                // Descendants take the new state first. The ancestor walk then restarts from the
                // root, because nodes are only reached downward through ChildList.
                SelectedAllChildNoStep(viewModel, isCheck);
                viewModel = BackCodeTypeTreeLists.FirstOrDefault();
                CheckParentNodeStep(viewModel, itemModel, isCheck);

            }
        }
        /// <summary>
        /// 选中此节点下所有的子集
        /// </summary>
        private void SelectedAllChildNoStep(TreeViewModel nodeModel, bool isChecked)
        {
            // Every descendant at any depth gets the same state. The node passed in is not changed
            // here.
            List<TreeViewModel> lists = nodeModel.ChildList.ToList();
            foreach (TreeViewModel item in lists)
            {
                item.IsChecked = isChecked;
                SelectedAllChildNoStep(item, isChecked);
            }
        }
        /// <summary>
        /// 选中此节点的所有上级节点
        /// </summary>
        private void CheckParentNodeStep(TreeViewModel nodeModel, sys_back_func_code oldModel, bool isChecked)
        {
            //如果选中的值为False则返回
            if (!isChecked) return;
            //树形结构显示的信息
            if (nodeModel == null) return;
            //查找菜单信息
            if (nodeModel.No != oldModel.v_parent_no)
            {
                // Depth-first search for the node whose No equals the record's parent code.
                foreach (var item in nodeModel.ChildList)
                {
                    CheckParentNodeStep(item, oldModel, isChecked);
                }
            }
            else
            {
                // For example, with root A, child B and grandchild C, ticking C finds B as C's
                // parent and ticks it. It then loads B's record and restarts from A, which matches
                // B's parent and is ticked. A's record is loaded next, and a scan that finds no
                // node with A's parent code ends the walk. Unticking returns at the top, so
                // ancestors stay ticked.
                nodeModel.IsChecked = true;
                var parentHTQX = AuthorityManager.Instance.GetHTModelByNo(oldModel.v_parent_no);
                CheckParentNodeStep(BackCodeTypeTreeLists.FirstOrDefault(), parentHTQX, isChecked);
            }
        }
        /// <summary>
        /// 菜单权限MenuItem单击事件
        /// </summary>
        private void QX_Click(object sender, RoutedEventArgs e)
        {
            // Front-tree twin of ck_Click, using GetQTModelByNo and FrontCodeTypeTreeLists in the
            // same two cases: the root clicked, or any deeper node.
            CheckBox cbItem = sender as CheckBox;
            if (cbItem == null) return;
            string no = cbItem.Tag.ToString();
            bool isCheck = cbItem.IsChecked.Value;
            //加载当前代码
            var htModel = AuthorityManager.Instance.GetQTModelByNo(no);
            TreeViewModel itemModel = null;
            itemModel = this.FrontCodeTypeTreeLists.FirstOrDefault(r => r.No == no);
            //菜单树形结构中没有数据
            if (itemModel == null)
            {
                itemModel = FrontCodeTypeTreeLists.FirstOrDefault();
                //加载所有子集
                LoadQTAllChild(itemModel, htModel, isCheck);
            }
            else//不为空
            {
                SelectedAllChildQTStep(itemModel, isCheck);
            }

        }
        /// <summary>
        /// 加载所有的下级节点设置
        /// </summary>
        private void LoadQTAllChild(TreeViewModel nodeModel, sys_front_func_code itemModel, bool isCheck)
        {
            // Same depth-first search as LoadAllChild, but over the front tree and matched by the
            // front record's v_no.
            if (nodeModel == null) return;
            //查找树形结构
            TreeViewModel viewModel = nodeModel.ChildList.FirstOrDefault(r => r.No == itemModel.v_no);
            if (viewModel == null)
            {
                foreach (var node in nodeModel.ChildList)
                {

                    LoadQTAllChild(node, itemModel, isCheck);
                }
            }
            else
            {
                //选中此节点下所有的子集
                SelectedAllChildQTStep(viewModel, isCheck);
                //选中父节点记录
                viewModel = FrontCodeTypeTreeLists.FirstOrDefault();
                // The ancestor walk restarts from the front root, mirroring LoadAllChild.
                CheckQTParentNodeStep(viewModel, itemModel, isCheck);

            }
        }
        /// <summary>
        /// 选中此节点下所有的子集
        /// </summary>
        private void SelectedAllChildQTStep(TreeViewModel nodeModel, bool isChecked)
        {
            // Applies the state to every front descendant at any depth, leaving the starting node
            // unchanged.
            List<TreeViewModel> lists = nodeModel.ChildList.ToList();
            foreach (TreeViewModel item in lists)
            {
                item.IsChecked = isChecked;
                SelectedAllChildQTStep(item, isChecked);
            }
        }
        /// <summary>
        /// 选中此节点的所有上级节点
        /// </summary>
        private void CheckQTParentNodeStep(TreeViewModel nodeModel, sys_front_func_code oldModel, bool isChecked)
        {
            //如果选中的值为False则返回
            if (!isChecked) return;
            //树形结构显示的信息
            if (nodeModel == null) return;
            //查找菜单信息
            if (nodeModel.No != oldModel.v_parent_no)
            {
                // Searches for the node whose No equals the front record's parent code.
                foreach (var item in nodeModel.ChildList)
                {
                    CheckQTParentNodeStep(item, oldModel, isChecked);
                }
            }
            else
            {
                // Ticks that parent, then repeats the search from the root for the parent's own
                // parent, until no node matches. Unticking never reaches here.
                nodeModel.IsChecked = true;
                var parentModel = AuthorityManager.Instance.GetQTModelByNo(oldModel.v_parent_no);
                CheckQTParentNodeStep(FrontCodeTypeTreeLists.FirstOrDefault(), parentModel, isChecked);
            }
        }
        #endregion
        /// <summary>
        /// 保存操作员权限信息
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Without a current operator there is nothing to compare against, so the save stops at
            // a prompt.
            if (m_OperatorPk == 0)
            {
                MessageBoxHelper.ShowPrompt("请选择要操作的操作员信息", "系统提示");
                return;
            }
            // m_FrontendCodeList is rebuilt as the set of codes ticked right now, across both
            // trees.
            m_FrontendCodeList.Clear();
            //加载选中的权限代码
            var htModel = BackCodeTypeTreeLists.FirstOrDefault(r => r.IsChecked);
            // A root is collected only when it is ticked, and LoadChildZtChecked descends only
            // through ticked nodes. A ticked node below an unticked parent is therefore not
            // collected.
            if (htModel != null)
            {
                m_FrontendCodeList.Add(htModel.No);
                LoadChildZtChecked(htModel);
            }
            var qtModel = FrontCodeTypeTreeLists.FirstOrDefault(r => r.IsChecked);
            if (qtModel != null)
            {
                m_FrontendCodeList.Add(qtModel.No);
                LoadChildQTChecked(qtModel);
            }
            // Saved and ticked codes are compared: codes in m_BackCodeList that are no longer
            // ticked are deleted, and ticked codes not yet saved are inserted. For example, saved
            // {A, B} and ticked {A, C} deletes B, inserts C and leaves A untouched.
            using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
            {
                using (var tran = context.Database.BeginTransaction())
                {
                    try
                    {
                        List<sys_oper_auth> list = new List<sys_oper_auth>();
                        foreach (string item in m_BackCodeList)
                        {


                            if (m_FrontendCodeList.Contains(item)) continue;
                            // Finds this operator's row for the code. A code with no row is simply
                            // skipped.
                            var oldItem = context.sys_oper_auth.Where(r => r.v_qx_no == item && r.i_operator_pk == m_OperatorPk).FirstOrDefault();
                            if (oldItem != null)
                            {
                                list.Add(oldItem);
                            }
                        }
                        //循环删除旧数据
                        context.BulkDelete(list);
                        List<sys_oper_auth> itemList = new List<sys_oper_auth>();
                        foreach (var item in m_FrontendCodeList)
                        {
                            if (m_BackCodeList.Contains(item)) continue;
                            // Each new row gets its own timestamp, taken as it is built.
                            var dateNow = DateTime.Now;
                            sys_oper_auth item1 = new sys_oper_auth()
                            {
                                i_operator_pk = m_OperatorPk,
                                v_qx_no = item,
                                t_create_time = dateNow
                            };
                            itemList.Add(item1);
                        }
                        context.BulkInsert(itemList);
                        // SaveChanges and Commit finish the transaction. An exception from any
                        // step in the try rolls the whole transaction back, and the catch neither
                        // logs nor reports it.
                        context.SaveChanges();
                        tran.Commit();
                    }
                    catch
                    {
                        tran.Rollback();
                    }

                }
            }
            // The prompt and the operation log depend only on the two code lists having entries.
            if (m_FrontendCodeList.Count > 0 || m_BackCodeList.Count > 0)
            {
                MessageBoxHelper.ShowSuccessPrompt("修改操作员权限信息成功！", "系统提示");
                //记录操作日志
                string msg = string.Format("操作员【{0}】，工号【{1}】修改权限信息", m_OperatorInfo.v_name, m_OperatorInfo.v_no);
                // The log names both the signed-in user and the operator whose rights changed.
                SystemLogger.InsertLoggerToSystem(Constants.QXGL, PublicVariables.CurrentUser.v_name + "修改了操作员权限信息。" + msg);
            }

        }
        /// <summary>
        /// 加载下级选中的数据
        /// </summary>
        private void LoadChildZtChecked(TreeViewModel parentModel)
        {
            // Collects ticked children and recurses only into those, so the walk stops at the
            // first unticked node on each branch.
            if (parentModel == null) return;
            List<TreeViewModel> treeList = parentModel.ChildList.Where(r => r.IsChecked).ToList();
            foreach (var item in treeList)
            {
                m_FrontendCodeList.Add(item.No);
                LoadChildZtChecked(item);
            }
        }
        /// <summary>
        /// 加载下级选中的数据
        /// </summary>
        private void LoadChildQTChecked(TreeViewModel parentModel)
        {
            // Same collection as LoadChildZtChecked but for the front tree, adding into the same
            // m_FrontendCodeList.
            if (parentModel == null) return;
            List<TreeViewModel> treeList = parentModel.ChildList.Where(r => r.IsChecked).ToList();
            foreach (var item in treeList)
            {
                m_FrontendCodeList.Add(item.No);
                LoadChildQTChecked(item);
            }
        }
        #region 操作员权限复制
        /// <summary>
        /// 操作员权限复制按钮单击事件
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Copies the current operator's saved rights onto the operators picked in
            // OperatorListWindow, so a source must be selected first.
            if (m_OperatorPk == 0)
            {
                MessageBoxHelper.ShowPrompt("请选择操作员信息！", "系统提示");
                return;
            }
            //弹框选择要绑定权限的操作员
            OperatorListWindow menuListWindow = new OperatorListWindow();
            // The dialog receives the source operator's key. Its m_SelectItemInfo is read after
            // ShowDialog returns, and an empty selection ends here.
            menuListWindow.m_OperatorPk = m_OperatorPk;
            menuListWindow.ShowDialog();
            if (menuListWindow.m_SelectItemInfo == null || menuListWindow.m_SelectItemInfo.Count == 0) return;
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                // Although started through a task, the body is posted back to the dispatcher. The
                // database work and message boxes therefore run on the UI thread, at a priority
                // below rendering, so the busy indicator shown above can appear first.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    bool isSuccess = false;
                    using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
                    {
                        using (var tran = context.Database.BeginTransaction())
                        {
                            try
                            {
                                List<int> selectedPks = new List<int>();
                                //获取删除已有的操作员权限数据
                                List<sys_oper_auth> oldModels = context.sys_oper_auth.Where(r => r.i_operator_pk == m_OperatorPk).ToList();
                                foreach (var item in menuListWindow.m_SelectItemInfo)
                                {
                                    // The source operator is skipped so that its own rows are
                                    // neither deleted nor duplicated.
                                    if (item.pk == m_OperatorPk) continue;
                                    selectedPks.Add(item.pk);
                                }
                                //反复删除旧的结果记录
                                List<sys_oper_auth> deleModels = context.sys_oper_auth.Where(r => r.i_operator_pk != m_OperatorPk && selectedPks.Contains((int)r.i_operator_pk)).ToList();
                                context.BulkDelete(deleModels);
                                //反复循环添加记录
                                List<sys_oper_auth> auths = SetNewOperatorBinQxStep(oldModels, menuListWindow.m_SelectItemInfo);
                                //循环添加操作员权限记录
                                context.BulkInsert(auths);
                                //执行插入操作
                                context.SaveChanges();
                                tran.Commit();
                                // Set only after Commit, so the success prompt and log entry below
                                // follow a committed copy.
                                isSuccess = true;
                            }
                            catch (Exception ex)
                            {
                                string errorMsg = "操作员权限绑定出错" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
                                LogHelper.WriteErrorLog(this.GetType(), errorMsg, ex);
                                tran.Rollback();
                            }
                        }
                    }
                    if (isSuccess)
                    {
                        MessageBoxHelper.ShowPrompt("操作员权限成功！到处完成！", "系统提示");
                        //记录操作日志
                        string msg = string.Format("操作员【{0}】，工号【{1}】操作员权限绑定,权限绑定成功！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.QXGL, msg);
                    }
                    // Collapsed on both success and failure, since exceptions inside the
                    // transaction are caught above.
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });

        }
        /// <summary>
        /// 设置新的操作员的权限信息
        /// </summary>
        private List<sys_oper_auth> SetNewOperatorBinQxStep(List<sys_oper_auth> oldModels, List<OperatorItemInfo> selectedItems)
        {
            // Builds one new row for each target and each source code, keyed by the target. For
            // example, 2 targets and 3 source codes give 6 rows.
            List<sys_oper_auth> rtnAuths = new List<sys_oper_auth>();
            //菜单权限设置

            if (oldModels == null || oldModels.Count == 0) return null;
            sys_oper_auth newModel = null;
            //循环选择的操作主键信息
            foreach (var operItem in selectedItems)
            {
                //绑定权限初选设置的操作员与添加的操作员一致则不绑定权限信息
                if (operItem.pk == m_OperatorPk) continue;
                //循环添加旧的操作员权限记录
                foreach (sys_oper_auth sysAuth in oldModels)
                {
                    // Each row reads DateTime.Now separately, so timestamps within one copy can
                    // differ slightly.
                    newModel = new sys_oper_auth
                    {
                        i_operator_pk = operItem.pk,
                        v_qx_no = sysAuth.v_qx_no,
                        t_create_time = DateTime.Now
                    };
                    rtnAuths.Add(newModel);
                }
            }
            // Rows are only built here. Deleting old rows and inserting these happen in
            // btnPrint_Click's transaction.
            return rtnAuths;
        }
        #endregion
        #endregion
    }
}

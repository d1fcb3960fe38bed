/*
 * Lets a user view and edit the rights granted to each operator, and copy one operator's rights to
 * others. On load, a worker task initialises authority data and then queues LoadAuthorityData on
 * the UI thread. That method builds the OperAuthInfoList groups, fills the operator grid, and
 * applies the first operator's rights through InitTreeView. Choosing another row reapplies rights.
 * Saving passes every shown code to DeleteAuthorityByFunctionNo and then adds a row for each
 * checked one. Copying replaces the target operators' rights inside one database transaction. The
 * tempIsLoaded flag stops the select-all handlers from cascading while InitTreeView sets that box.
 */
namespace VeltaVia.Views.BackgroundViews.SystemManagement.Authority
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using FenteTia.Controls.CheckBoxs;
    using FenteTia.Template;
    using GarviTro.BLL.Login;
    using GarviTro.BLL.SystemManagement;
    using ElmeVia.Models.Model;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
    using base_user_account = GarviTro.base_user_account;
    using sys_back_func_code = GarviTro.sys_back_func_code;
    using sys_oper_auth = GarviTro.sys_oper_auth;
    using zenraren_vip_proEntitiesConn = GarviTro.zenraren_vip_proEntitiesConn;
    using Log = QuaviNex.Log;
    using LogManager = VeltaVia.Modules.LogManager;
    using StaticVariables = VeltaVia.Modules.StaticVariables;
    // ReSharper disable All
    /// <summary>
    ///     AuthorityManagerWindow_HT.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorityManagerWindow_HT : WindowBase
    {
        /// <summary>
        ///     选择员工操作pk
        /// </summary>
        private int m_OperatorPk;

        /// <summary>
        ///     操作员
        /// </summary>
        private base_user_account m_sys_user_account;

        /// <summary>
        ///     选择的分类序列号
        /// </summary>
        private List<string> BackSelectedCode;

        /// <summary>
        ///     选择的分类序列号
        /// </summary>
        private List<string> m_BackAllCode;

        /// <summary>
        ///     员工信息
        /// </summary>
        private List<base_user_account> m_operatorModels;

        /// <summary>
        ///     是否繁忙
        /// </summary>
        private Visibility m_IsSatSysUserPermissionTreeState;

        /// <summary>
        ///     权限信息!
        /// </summary>
        private ObservableCollection<OperAuthInfo> m_OperAuthInfoList;

        /// <summary>
        ///     操作权限列表!
        /// </summary>
        public List<sys_oper_auth> SaveOperAuthList;

        /// <summary>
        ///     分类列表
        /// </summary>
        private ObservableCollection<TreeViewModel> tempBackCodeTypeTreeLists;

        /// <summary>
        ///     是否加载完成
        /// </summary>
        private bool tempIsLoaded;

        /// <summary>
        /// Fields are set before InitializeComponent, so XAML bindings that read OperAuthInfoList
        /// or IsBusyVisibility during initialisation find a non-null collection.
        /// </summary>
        public AuthorityManagerWindow_HT()
        {
            // Zero means no operator is chosen; BtnSave_Click and BtnPrint_Click refuse to act
            // while it is zero.
            m_OperatorPk = 0;
            m_sys_user_account = new base_user_account();
            BackSelectedCode = new List<string>();
            m_BackAllCode = new List<string>();
            m_operatorModels = new List<base_user_account>();
            m_OperAuthInfoList = new ObservableCollection<OperAuthInfo>();
            SaveOperAuthList = new List<sys_oper_auth>();
            tempIsLoaded = false;
            InitializeComponent();
            // The busy indicator stays visible until LoadAuthorityData collapses it after the
            // groups and the operator grid are filled.
            IsBusyVisibility = Visibility.Visible;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // This must follow InitializeComponent, because the named element listBoxTable only
            // exists once the XAML has been loaded.
            UseTheScrollViewerScrolling(listBoxTable);
        }

        /// <summary>
        ///     是否繁忙
        /// </summary>
        public Visibility IsBusyVisibility
        {
            // Backing field for the busy indicator that bindings read; the setter raises a change
            // notification on every assignment, even when the value is unchanged.
            get => m_IsSatSysUserPermissionTreeState;
            set
            {
                m_IsSatSysUserPermissionTreeState = value;
                // The string must match the bound property name exactly, or the view will not
                // refresh.
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        ///     权限信息!
        /// </summary>
        public ObservableCollection<OperAuthInfo> OperAuthInfoList
        {
            get => m_OperAuthInfoList;
            set
            {
                m_OperAuthInfoList = value;
                OnPropertyChanged("OperAuthInfoList");
            }
        }

        /// <summary>
        ///     增强UI集合一定要放在UI主线程执行
        /// </summary>
        /// <param name="element"></param>
        public void UseTheScrollViewerScrolling(FrameworkElement element)
        {
            // Each call creates one forwarder object; the delegate subscribed below keeps it alive
            // for as long as the element lives.
            var actionEventRouteWnd = new RaiseMouseWheelWayEvent
            {
                routeElment = element
            };
            // The preview handler does not mark the event handled, so the original wheel event
            // keeps routing as well as the forwarded one.
            actionEventRouteWnd.routeElment.PreviewMouseWheel += new
               MouseWheelEventHandler(actionEventRouteWnd.NewMouseWheelEvent);
        }

        /// <summary>
        ///     初始化后台权限。
        /// </summary>
        private void InitBackgroundAuthority()
        {
            // Called from DelayedTask on a worker thread, so the work here runs off the UI thread.
            AuthorityManager.Instance.InitBackgroundAuthority();
        }

        /// <summary>
        ///     分类列表
        /// </summary>
        public ObservableCollection<TreeViewModel> BackCodeTypeTreeLists
        {
            // Callers that build or walk the back-office tree take its first element as the root
            // node.
            get => tempBackCodeTypeTreeLists;
            set
            {
                tempBackCodeTypeTreeLists = value;
                OnPropertyChanged("BackCodeTypeTreeLists");
            }
        }

        /// <summary>
        /// The checkbox handlers are attached here in code, so toggles made before the window has
        /// loaded do not reach them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBoxSelect.Checked += ZenrarenCheckBoxSelect_Checked;
            ZenrarenCheckBoxSelect.Unchecked += ZenrarenCheckBoxSelect_Unchecked;
            ZenrarenCheckBoxUnfoldOrShrink.Checked += ZenrarenCheckBoxUnfoldOrShrink_Checked;
            ZenrarenCheckBoxUnfoldOrShrink.Unchecked += ZenrarenCheckBoxUnfoldOrShrink_Unchecked;

            //初始化后台权限
            Task.Factory.StartNew(DelayedTask);
        }

        /// <summary>
        ///     后台初始化权限后在界面线程加载数据
        /// </summary>
        private void DelayedTask()
        {
            // This runs on a thread-pool thread; everything that touches controls or bound
            // collections is deferred to the dispatcher below.
            InitBackgroundAuthority();
            // Background priority lets pending layout and render work finish before the lists are
            // filled.
            Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                new Action(LoadAuthorityData));
        }

        /// <summary>
        ///     加载权限菜单与员工
        /// </summary>
        private void LoadAuthorityData()
        {
            // Groups must be built before the operator is chosen, because InitTreeView only
            // updates items that already exist in OperAuthInfoList.
            InitHtBackCodeType();
            GetOperatorStaff();
            // The indicator is hidden even when no operators were returned or an exception was
            // logged inside either step.
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        ///     折叠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxUnfoldOrShrink_Unchecked(object sender, RoutedEventArgs e)
        {
            // This handler has no tempIsLoaded guard, so setting the expand box from InitTreeView
            // collapses or expands every group as well.
            foreach (var item in OperAuthInfoList)
            {
                item.IsShow = false;
            }
        }

        /// <summary>
        ///     展开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxUnfoldOrShrink_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var item in OperAuthInfoList)
            {
                item.IsShow = true;
            }
        }

        /// <summary>
        ///     全不选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            // The first event after InitTreeView clears the flag only re-arms it. For example,
            // when InitTreeView sets the select-all box to false, its item states survive instead
            // of being wiped. Later user toggles reach the loop.
            if (!tempIsLoaded)
            {
                tempIsLoaded = true;
            }
            else
            {
                // Clears every group and every child, including groups that are currently
                // collapsed.
                foreach (var t in OperAuthInfoList)
                {
                    t.IsChecked = false;
                    foreach (var item in t.ChildFuncCodeList)
                    {
                        item.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        ///     全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Same one-shot guard as the Unchecked handler; see that handler for the reason.
            if (!tempIsLoaded)
            {
                tempIsLoaded = true;
            }
            else
            {
                // Checks every group and every child. Each group becomes true rather than partial
                // because all of its children are checked.
                foreach (var t in OperAuthInfoList)
                {
                    t.IsChecked = true;
                    foreach (var item in t.ChildFuncCodeList)
                    {
                        item.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        ///     获取员工
        /// </summary>
        private void GetOperatorStaff()
        {
            try
            {
                // The returned list becomes the grid's source directly, so row objects are the
                // same instances kept in m_sys_user_account.
                m_operatorModels = LoginManager.Instance.GetModelList();
                // With no operators, the grid is left empty and m_OperatorPk keeps its previous
                // value (zero on first load).
                if (m_operatorModels == null || m_operatorModels.Count == 0)
                {
                    return;
                }
                // Columns are declared in XAML; automatic generation would add a column for every
                // entity property.
                DataGridOperatorInfo.AutoGenerateColumns = false;
                DataGridOperatorInfo.ItemsSource = m_operatorModels;
                // Selecting row 0 can itself raise SelectionChanged, which also calls InitTreeView
                // for the same operator before the explicit call below.
                DataGridOperatorInfo.SelectedIndex = 0;
                if (DataGridOperatorInfo.SelectedItem is base_user_account item)
                {
                    m_sys_user_account = item;
                    m_OperatorPk = item.pk;
                    InitTreeView(item.pk);
                }
            }
            catch (Exception exception)
            {
                // The inner exception's message is preferred because it usually carries the
                // underlying database error text.
                var innerMes = exception.InnerException == null
                    ? exception.Message
                    : exception.InnerException.Message;
                Log.LogHelper.WriteErrorLog(GetType(), "获取员工-出现异常-错误提示:" + innerMes, exception);
            }
        }

        /// <summary>
        ///     加载员工的权限勾选状态
        /// </summary>
        /// <param name="pk">员工唯一标识!</param>
        private void InitTreeView(int pk)
        {
            try
            {
                // The list is emptied whenever an operator's rights are reloaded, so entries from
                // a previous operator do not remain.
                SaveOperAuthList.Clear();
                // Cleared so that the first select-all event raised while this method sets
                // ZenrarenCheckBoxSelect only re-arms the flag rather than overwriting the states
                // set here.
                tempIsLoaded = false;
                var temp_loginoperatorAuth = new List<sys_oper_auth>();
                // Each loaded right is copied into a local list; the two-character prefix taken
                // below is computed but not used; a code shorter than 2 characters is taken whole.
                var operatorAuth = AuthorityManager.Instance.GetCzyQXList(pk);
                if (operatorAuth != null && operatorAuth.Count > 0)
                {
                    foreach (var item in operatorAuth)
                    {
                        var number = item.v_qx_no.Length >= 2 ? item.v_qx_no.Substring(0, 2) : item.v_qx_no;
                        temp_loginoperatorAuth.Add(item);
                    }
                }
                var parentLevelList = AuthorityManager.Instance.getHtqxParentLevelList();
                var first = parentLevelList.FirstOrDefault(x => x.v_no == "1");
                if (first != null)
                {
                    parentLevelList.Remove(first);
                }

                // An operator with no rights gets every group and child unchecked, and all groups
                // are expanded.
                if (temp_loginoperatorAuth == null || temp_loginoperatorAuth.Count == 0)
                {
                    ZenrarenCheckBoxSelect.IsChecked = false;
                    // Setting the box to true raises its Checked handler when the value changes,
                    // which sets IsShow on every group.
                    ZenrarenCheckBoxUnfoldOrShrink.IsChecked = true;
                    foreach (var item in OperAuthInfoList)
                    {
                        item.IsChecked = false;
                        foreach (var subs in item.ChildFuncCodeList)
                        {
                            subs.IsChecked = false;
                        }
                    }
                }
                else
                {
                    // Codes "522837" and "1" are handled apart from the normal matching. The group
                    // whose header code is "522837" is checked, with its child "1", only when the
                    // operator holds "1". Holding only "522837" unchecks both.
                    var seleopa = temp_loginoperatorAuth
                        .Where(x => x.v_qx_no == "522837" || x.v_qx_no == "1").ToList();
                    // When the operator holds neither code, this block leaves that group's state
                    // as it was.
                    if (seleopa != null && seleopa.Count > 0)
                    {
                        var isadmin = seleopa.FirstOrDefault(x => x.v_qx_no == "1");
                        if (isadmin == null)
                        {
                            var vipmenu = OperAuthInfoList.FirstOrDefault(x => x.FuncCode.v_no == "522837");
                            if (vipmenu != null)
                            {
                                vipmenu.IsChecked = false;
                                var phoneItem = vipmenu.ChildFuncCodeList.FirstOrDefault(x => x.ChildFuncCodeModel.v_no == "1");
                                if (phoneItem != null)
                                {
                                    phoneItem.IsChecked = false;
                                }
                            }
                        }
                        else
                        {
                            var vipmenu = OperAuthInfoList.FirstOrDefault(x => x.FuncCode.v_no == "522837");
                            if (vipmenu != null)
                            {
                                vipmenu.IsChecked = true;
                                var phoneItem = vipmenu.ChildFuncCodeList.FirstOrDefault(x => x.ChildFuncCodeModel.v_no == "1");
                                if (phoneItem != null)
                                {
                                    phoneItem.IsChecked = true;
                                }
                            }
                        }
                    }

                    // Each child checkbox in the remaining groups is matched by code against this
                    // list.
                    var selectOperatorAuth =
                        temp_loginoperatorAuth.Where(x => x.v_qx_no != "522837" || x.v_qx_no != "1").ToList();
                    if (selectOperatorAuth == null || selectOperatorAuth.Count == 0)
                    {
                        //判断是否是全部操作权限
                        foreach (var item in OperAuthInfoList)
                        {
                            // The group with header code "522837" keeps the state set in the block
                            // above.
                            if (item.FuncCode.v_no == "522837")
                            {
                                continue;
                            }
                            item.IsChecked = false;
                            foreach (var subs in item.ChildFuncCodeList)
                            {
                                subs.IsChecked = false;
                            }
                        }
                    }
                    else
                    { 
                        //判断是否是全部操作权限
                        foreach (var item in OperAuthInfoList)
                        {
                            if (item.FuncCode.v_no == "522837")
                            {
                                continue;
                            }
                            foreach (var subs in item.ChildFuncCodeList)
                            {
                                // A child is checked when some right has the same code. For
                                // example, rights {A, C} against children A, B, C check A and C
                                // and uncheck B.
                                var result = selectOperatorAuth.FirstOrDefault(x => x.v_qx_no == subs.ChildFuncCodeModel.v_no);
                                if (result != null)
                                {
                                    subs.IsChecked = true;
                                }
                                else
                                {
                                    subs.IsChecked = false;
                                }
                            }

                            // The group state is three-valued from its children: none checked
                            // gives false, a mix gives null (partial), and all checked gives true.
                            // With A and C checked and B not, the group becomes null. A group with
                            // no children ends up false.
                            var selectOne = item.ChildFuncCodeList.FirstOrDefault(x => x.IsChecked);
                            var selectTow = item.ChildFuncCodeList.FirstOrDefault(x => !x.IsChecked);

                            if (selectOne == null)
                            {
                                item.IsChecked = false;
                            }
                            else if (selectOne != null && selectTow != null)
                            {
                                item.IsChecked = null;
                            }
                            else if (selectTow == null)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }

                    // The select-all box is shown checked when at least one group is fully or
                    // partly checked.
                    var exentities = OperAuthInfoList.FirstOrDefault(x => x.IsChecked == null || x.IsChecked == true);
                    if (exentities != null)
                    {
                        ZenrarenCheckBoxSelect.IsChecked = true;
                    }
                    else
                    {
                        ZenrarenCheckBoxSelect.IsChecked = false;
                    }
                
                    // The expand box reads true only when every group is expanded. Setting it to
                    // false when it was true raises the Unchecked handler, which collapses every
                    // group.
                    exentities = OperAuthInfoList.FirstOrDefault(x => x.IsShow == false);
                    if (exentities == null)
                    {
                        ZenrarenCheckBoxUnfoldOrShrink.IsChecked = true;
                    }
                    else
                    {
                        ZenrarenCheckBoxUnfoldOrShrink.IsChecked = false;
                    }
                }

                // Set again here in case neither box changed value, since no event fires to re-arm
                // the flag in that case.
                tempIsLoaded = true;
            }
            catch (Exception e)
            {
                // Only the message is written, at debug level, with no inner exception or stack
                // trace.
                Log.LogHelper.WriteDebugLog(GetType(), "操作员员工权限-出现异常-错误提示:" + e.Message);
            }
        }

        /// <summary>
        ///     加载员工的后台权限树状态
        /// </summary>
        /// <param name="userNo">员工唯一标识!</param>
        private void InitUserData(int userNo)
        {
            try
            {
                // Both lists are rebuilt from the operator's stored rights on every call.
                BackSelectedCode.Clear();
                SaveOperAuthList.Clear();
                // The first element of BackCodeTypeTreeLists is the root whose descendants are
                // updated.
                var rootModel = BackCodeTypeTreeLists.FirstOrDefault();
                if (rootModel != null)
                {
                    //判断员工是否拥有后台权限
                    var operatorAuth = AuthorityManager.Instance.GetCzyQXList(userNo);
                    if (operatorAuth == null || operatorAuth.Count == 0)
                    {
                        rootModel.IsChecked = false;
                        SetTreeViewCheckBoxStates2(rootModel);
                    }
                    // Only rights whose code starts with "52" are collected. For example, rights
                    // "52xx" and "31xx" give BackSelectedCode = ["52xx"], and SaveOperAuthList
                    // gets the same single entity.
                    var tempPrefix = "";
                    foreach (var item in operatorAuth)
                    {
                        tempPrefix = item.v_qx_no.Substring(0, 2);
                        if (tempPrefix == "52")
                        {
                            BackSelectedCode.Add(item.v_qx_no);
                            SaveOperAuthList.Add(item);
                        }
                    }
                    // The root's state depends only on whether its own code is held, not on its
                    // descendants.
                    if (BackSelectedCode.Contains(rootModel.No))
                    {
                        rootModel.IsChecked = true;
                        SetTreeViewCheckBoxStates2(rootModel);
                    }
                    else
                    {
                        rootModel.IsChecked = false;
                        SetTreeViewCheckBoxStates2(rootModel);
                    }
                }
            }
            catch (Exception exception)
            {
                var innerMes = exception.InnerException == null
                    ? exception.Message
                    : exception.InnerException.Message;
                Log.LogHelper.WriteErrorLog(GetType(), "初始化后台权限-出现异常-错误提示:" + innerMes, exception);
            }
        }

        /// <summary>
        ///     设置权限复选框状态!
        /// </summary>
        /// <param name="treeViewModel"></param>
        private void SetTreeViewCheckBoxStates2(TreeViewModel treeViewModel)
        {
            // Each child's checkbox is set purely by whether its code is in BackSelectedCode, then
            // the same rule is applied to its own children. A checked parent therefore does not
            // force its children on.
            var customerBackCodeTypes = treeViewModel.ChildList.ToList();
            if (customerBackCodeTypes == null || customerBackCodeTypes.Count == 0)
            {
                return;
            }
            foreach (var backCodeTree in customerBackCodeTypes)
            {
                // An empty selection and a code that is not present both end up unchecked; only a
                // matching code checks a node.
                if (BackSelectedCode == null || BackSelectedCode.Count == 0)
                {
                    backCodeTree.IsChecked = false;
                    SetTreeViewCheckBoxStates2(backCodeTree);
                }
                else if (BackSelectedCode.Contains(backCodeTree.No))
                {
                    backCodeTree.IsChecked = true;
                    SetTreeViewCheckBoxStates2(backCodeTree);
                }
                else
                {
                    backCodeTree.IsChecked = false;
                    SetTreeViewCheckBoxStates2(backCodeTree);
                }
            }
        }

        /// <summary>
        ///     设置权限复选框状态!
        /// </summary>
        /// <param name="treeViewModel"></param>
        private void SetTreeViewCheckBoxStates(TreeViewModel treeViewModel)
        {
            // Same membership rule as SetTreeViewCheckBoxStates2: every descendant is checked
            // exactly when its code is in BackSelectedCode.
            var customerBackCodeTypes = treeViewModel.ChildList.ToList();
            if (customerBackCodeTypes == null || customerBackCodeTypes.Count == 0)
            {
                return;
            }
            foreach (var backCodeTree in customerBackCodeTypes)
            {
                if (BackSelectedCode == null || BackSelectedCode.Count == 0)
                {
                    backCodeTree.IsChecked = false;
                    SetTreeViewCheckBoxStates(backCodeTree);
                }
                else if (BackSelectedCode.Contains(backCodeTree.No))
                {
                    backCodeTree.IsChecked = true;
                    SetTreeViewCheckBoxStates(backCodeTree);
                }
                else
                {
                    backCodeTree.IsChecked = false;
                    SetTreeViewCheckBoxStates(backCodeTree);
                }
            }
        }

        /// <summary>
        ///     设置菜单及其子菜单、父菜单的选中状态
        /// </summary>
        private void SetTreeViewCheckBoxStates3(TreeViewModel treeViewModel, sys_back_func_code model, bool ischecked)
        {
            // The search is depth-first for the node whose code equals model.v_no. It descends
            // into every child only when no direct child matches at this level.
            if (treeViewModel == null)
            {
                return;
            }

            var backCodeTree = treeViewModel.ChildList.FirstOrDefault(x => x.No == model.v_no);
            if (backCodeTree == null)
            {
                foreach (var item in treeViewModel.ChildList)
                {
                    SetTreeViewCheckBoxStates3(item, model, ischecked);
                }
            }
            else
            {
                // Once found, every descendant of the matched node takes the new state.
                SetPerent(backCodeTree, ischecked);
                // The parent walk restarts from the root because tree nodes hold no link to their
                // parent.
                backCodeTree = BackCodeTypeTreeLists.FirstOrDefault();
                SetPerentTreeItem(backCodeTree, model, ischecked);
            }
        }

        /// <summary>
        ///     设置客户分配权限!
        /// </summary>
        /// <param name="treeViewModel"></param>
        private void SetPerent(TreeViewModel treeViewModel, bool b)
        {
            // Sets every descendant, but not the node passed in, to b, recursing until nodes have
            // no children.
            var customerBackCodeTypes = treeViewModel.ChildList.ToList();
            foreach (var customerBackCodeType in customerBackCodeTypes)
            {
                customerBackCodeType.IsChecked = b;
                SetPerent(customerBackCodeType, b);
            }
        }

        /// <summary>
        ///     强制父菜单权限
        /// </summary>
        /// <param name="iTreeItem"></param>
        /// <param name="ischecked"></param>
        private void SetPerentTreeItem(TreeViewModel iTreeItem, sys_back_func_code model, bool ischecked)
        {
            // Unchecking never changes ancestors; only checking forces parents on.
            if (!ischecked)
            {
                return;
            }
            if (iTreeItem == null)
            {
                return;
            }
            // The node whose code equals model.v_parent_no is searched for from the given node
            // downward.
            if (iTreeItem.No != model.v_parent_no)
            {
                foreach (var item in iTreeItem.ChildList)
                {
                    SetPerentTreeItem(item, model, ischecked);
                }
            }
            else
            {
                // For chain A under B under C, checking A first checks B here, then loads B's
                // model and repeats the search for C.
                iTreeItem.IsChecked = true;
                //判断是否还是子菜单
                var model1 = AuthorityManager.Instance.GetHTModelByNo(model.v_parent_no);
                var backCodeTree = BackCodeTypeTreeLists.FirstOrDefault();
                // The climb stops when no node in the tree has the code the current model names as
                // its parent.
                SetPerentTreeItem(backCodeTree, model1, ischecked);
            }
        }

        /// <summary>
        ///     选择员工之后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridOperatorInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A click that clears the selection, or a non-account row, leaves the current operator
            // and checkboxes unchanged.
            if (!(DataGridOperatorInfo.SelectedItem is base_user_account item))
            {
                return;
            }
            m_sys_user_account = item;
            m_OperatorPk = item.pk;
            // Rights are reloaded for each newly selected operator; unsaved checkbox edits for the
            // previous one are discarded.
            InitTreeView(item.pk);
        }

        /// <summary>
        ///     获取纯后台权限编码!
        /// </summary>
        private void InitHtBackCodeType()
        {
            try
            {
                // Cleared before fetching, so a failed or empty fetch leaves no groups on screen.
                OperAuthInfoList.Clear();
                var htBackCodeTypes = AuthorityManager.Instance.getHtqxParentLevelList(); //获取父节点菜单
                var iHtBackCodeTypes = AuthorityManager.Instance.GetHtqxList(); //全部菜单
                // Either list being empty stops the build, leaving OperAuthInfoList empty.
                if (htBackCodeTypes == null || htBackCodeTypes.Count == 0)
                {
                    return;
                }
                if (iHtBackCodeTypes == null || iHtBackCodeTypes.Count == 0)
                {
                    return;
                }
                foreach (var ht in htBackCodeTypes)
                {
                    OperAuthInfo tempOperAuthInfo = new OperAuthInfo();
                    // The parent-level entry with code "1" does not become its own group. It
                    // becomes the only child of a group whose header is the first code with parent
                    // "522837". Without such a code, entry "1" is left out.
                    if (ht.v_no == "1")
                    {
                        var topMenu = iHtBackCodeTypes.Where(e => e.v_parent_no == "522837")?.FirstOrDefault();
                        if (topMenu != null)
                        {
                            tempOperAuthInfo.FuncCode = topMenu;
                            tempOperAuthInfo.IsChecked = false;
                            tempOperAuthInfo.IsShow = true;
                            var tempPhoneOperAuthInfo = new OperAuthSubsetInfo();
                            tempPhoneOperAuthInfo.IsChecked = false;
                            tempPhoneOperAuthInfo.ChildFuncCodeModel = ht;
                            tempOperAuthInfo.ChildFuncCodeList.Add(tempPhoneOperAuthInfo);
                            OperAuthInfoList.Add(tempOperAuthInfo);
                        }
                    }
                    else
                    {
                        // Every other parent-level entry becomes a group header, initially
                        // unchecked and expanded.
                        tempOperAuthInfo.FuncCode = ht;
                        tempOperAuthInfo.IsChecked = false;
                        tempOperAuthInfo.IsShow = true;
                        // Children are all codes whose v_parent_no equals this header's code, kept
                        // in the order returned by GetHtqxList. A header with no such codes still
                        // gets a group with an empty child list.
                        var htList = iHtBackCodeTypes.Where(e => e.v_parent_no == ht.v_no).ToList();
                        if (htList != null && htList.Count > 0)
                        {
                            foreach (var item1 in htList)
                            {
                                OperAuthSubsetInfo tempsubsetInfo = new OperAuthSubsetInfo();
                                tempsubsetInfo.IsChecked = false;
                                tempsubsetInfo.ChildFuncCodeModel = item1;
                                tempOperAuthInfo.ChildFuncCodeList.Add(tempsubsetInfo);
                            }
                        }
                        OperAuthInfoList.Add(tempOperAuthInfo);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///     造TreeView根节点
        /// </summary>
        /// <param name="model">父菜单唯一标识!</param>
        /// <param name="backList">所有功能菜单</param>
        /// <param name="rootNode">根节点菜单!</param>
        private void MakeTreeList(sys_back_func_code model, List<sys_back_func_code> backList, TreeViewModel rootNode)
        {
            // Builds the subtree below rootNode from the flat code list by matching v_parent_no to
            // v_no. The codes must form a tree; recursion stops only at codes with no children.
            var customerRoots = backList.Where(x => x.v_parent_no == model.v_no).ToList();
            foreach (var customerBackCodeType in customerRoots)
            {
                var childNode = new TreeViewModel();
                childNode.Name = customerBackCodeType.v_name;
                childNode.No = customerBackCodeType.v_no;
                childNode.Pk = customerBackCodeType.pk;
                childNode.TreeMode = customerBackCodeType;
                // Each node gets its own empty child collection before recursion, so the recursive
                // call can add to it.
                childNode.ChildList = new ObservableCollection<TreeViewModel>();
                rootNode.ChildList.Add(childNode);
                MakeTreeList(customerBackCodeType, backList, childNode);
            }
        }

        /// <summary>
        ///     收集已勾选的权限编号
        /// </summary>
        /// <param name="treeViewModel"></param>
        private void GetHtBackCodeTypeTreeListsIsChekced(TreeViewModel treeViewModel)
        {
            // Appends the codes of checked nodes to m_BackAllCode without clearing it first, so
            // repeated calls accumulate duplicates.
            if (treeViewModel == null)
            {
                return;
            }
            // Only checked nodes are descended into, so a checked node under an unchecked parent
            // is not collected.
            var item = treeViewModel.ChildList.Where(x => x.IsChecked).ToList();
            foreach (var str in item)
            {
                m_BackAllCode.Add(str.No);
                GetHtBackCodeTypeTreeListsIsChekced(str);
            }
        }

        /// <summary>
        ///     行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        ///     收集已勾选的权限编号
        /// </summary>
        /// <param name="treeViewModel"></param>
        private void GetBackCodeTypeTreeListsIsChekced(TreeViewModel treeViewModel)
        {
            if (treeViewModel == null)
            {
                return;
            }
            // Same collection rule as GetHtBackCodeTypeTreeListsIsChekced: the list is appended
            // to, and only checked branches are walked.
            var item = treeViewModel.ChildList.Where(x => x.IsChecked).ToList();
            foreach (var str in item)
            {
                m_BackAllCode.Add(str.No);
                GetBackCodeTypeTreeListsIsChekced(str);
            }
        }

        /// <summary>
        ///     保存当前操作员的权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Zero means no operator has been chosen in the grid.
            if (m_OperatorPk == 0)
            {
                MessageBoxHelper.MessageBoxShowError("请选择操作员！");
                return;
            }
            // Every group code and child code on screen is gathered, checked or not. Rights for
            // codes that are not shown are not passed to the delete call.
            var functionNos = new List<string>();
            foreach (var item in OperAuthInfoList)
            {
                functionNos.Add(item.FuncCode.v_no);
                if (item.ChildFuncCodeList == null)
                {
                    continue;
                }
                foreach (var subs in item.ChildFuncCodeList)
                {
                    functionNos.Add(subs.ChildFuncCodeModel.v_no);
                }
            }
            // The deletion runs before the inserts, so each shown code ends up stored only if it
            // is checked now.
            AuthorityManager.Instance.DeleteAuthorityByFunctionNo(m_OperatorPk, functionNos);
            foreach (var item in OperAuthInfoList)
            {
                // Only false skips a group, so a partly checked group (null) is stored as well.
                // For example, a group G with child a checked and b unchecked stores rows for G
                // and a.
                if (item.IsChecked == false)
                {
                    continue;
                }
                var parentAuth = new sys_oper_auth();
                parentAuth.v_qx_no = item.FuncCode.v_no;
                parentAuth.t_create_time = DateTime.Now;
                parentAuth.i_operator_pk = m_OperatorPk;
                // Each right is added by its own call, so a failure partway through can leave some
                // rows added.
                AuthorityManager.Instance.CzyQXAdd(parentAuth);
                foreach (var subs in item.ChildFuncCodeList)
                {
                    // Unchecked children are skipped even when their group header was stored.
                    if (!subs.IsChecked)
                    {
                        continue;
                    }
                    var childAuth = new sys_oper_auth();
                    childAuth.v_qx_no = subs.ChildFuncCodeModel.v_no;
                    childAuth.t_create_time = DateTime.Now;
                    childAuth.i_operator_pk = m_OperatorPk;
                    AuthorityManager.Instance.CzyQXAdd(childAuth);
                }
            }
            // The success message and log entry follow the calls without checking a result, since
            // those calls return nothing here.
            MessageBoxHelper.MessageBoxShowSuccess("保存成功");
            var operMsg = string.Format("修改操作员 【{0}-{1}】 的操作权限;", m_sys_user_account.v_name, m_sys_user_account.v_no);
            LogManager.SystemLogger.InsertLoggerToSystem("系统操作日记",
                PublicVariables.CurrentUser.v_name + " " + operMsg, 0);
            // Reloading reflects what was stored, including the tri-state recalculation of each
            // group.
            InitTreeView(m_OperatorPk);
        }

        /// <summary>
        ///     将当前操作员权限复制给其他操作员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            // A source operator must be chosen before its rights can be copied.
            if (m_OperatorPk == 0)
            {
                MessageBoxHelper.MessageBoxShowError("请选择操作员！");
                return;
            }
            // The dialog is modal; its selection is read only after it closes.
            OperatorListWindow operatorListWindow = new OperatorListWindow();
            operatorListWindow.m_OperatorPk = m_OperatorPk;
            operatorListWindow.ShowDialog();
            // Closing without choosing anyone leaves every operator's rights unchanged.
            if (operatorListWindow.m_SelectItemInfo == null || operatorListWindow.m_SelectItemInfo.Count == 0)
            {
                return;
            }

            // The indicator is shown before the work is queued, and is hidden at the end of the
            // queued action.
            IsBusyVisibility = Visibility.Visible;
            // The task only queues the action back onto the dispatcher, so the database work
            // itself runs on the UI thread at Background priority.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() =>
                    {
                        // This becomes true only after the commit, and gates the success message
                        // and log entry.
                        var isSaveSuccess = false;
                        using (var db = new zenraren_vip_proEntitiesConn())
                        using (var ctx = db.Database.BeginTransaction())
                        {
                            try
                            {
                                // Target keys exclude the source operator, so the source's own
                                // rows are never deleted here.
                                List<int> s = new List<int>();
                                foreach (var ariten in operatorListWindow.m_SelectItemInfo)
                                {
                                    if (ariten.pk == m_OperatorPk)
                                    {
                                        continue;
                                    }
                                    s.Add(ariten.pk);
                                }
                                // The source's rights are read through AuthorityManager, not
                                // through the db context that holds the transaction.
                                var tempoperatorAuth = AuthorityManager.Instance.GetCzyQXList(m_OperatorPk);
                                // All stored rights of the target operators are loaded, and the
                                // code filter is then applied in memory.
                                var tempDp1 = db.sys_oper_auth.Where(x => x.i_operator_pk != m_OperatorPk && s.Contains((int)x.i_operator_pk)).ToList();
                                // Only target rows whose code contains "52" anywhere are deleted.
                                tempDp1 = tempDp1.Where(x => x.v_qx_no.Contains("52")).ToList();
                                db.BulkDelete(tempDp1);
                                // New rows are built for every target except the source, one per
                                // source right.
                                var alis = BuildCopyAuthList(tempoperatorAuth, operatorListWindow.m_SelectItemInfo);
                                db.BulkInsert(alis);
                                // The commit follows SaveChanges, so the delete and insert are
                                // kept or rolled back together.
                                db.SaveChanges();
                                ctx.Commit();
                                isSaveSuccess = true;
                            }
                            catch (Exception exception)
                            {
                                var innerexception =
                                    exception.InnerException == null
                                        ? exception.Message
                                        : exception.InnerException.Message;
                                Log.LogHelper.WriteErrorLog(GetType(), "同步当前操作员权限 " + innerexception, exception);
                                // On any error the transaction is rolled back and no message is
                                // shown to the user; the error is only logged.
                                ctx.Rollback();
                            }
                        }
                        if (isSaveSuccess)
                        {
                            MessageBoxHelper.MessageBoxShowError("批量复制权限成功");
                            var trsMsg = string.Format("操作员 【{0}-{1}】 同步其操作权限;", PublicVariables.CurrentUser.v_name,
                                PublicVariables.CurrentUser.v_no);
                            LogManager.SystemLogger.InsertLoggerToSystem("系统操作日记", trsMsg, 0);
                        }
                        // Runs whether or not the copy succeeded, so the window never stays busy.
                        IsBusyVisibility = Visibility.Collapsed;
                    })
                );
            });
        }

        /// <summary>
        ///     为所选操作员生成复制的权限
        /// </summary>
        /// <returns></returns>
        private List<sys_oper_auth> BuildCopyAuthList(List<sys_oper_auth> entities, List<OperatorItemInfo> pks)
        {
            // For each target operator except the source, one new row is created per source right,
            // with the target's key and the current time. Two targets and three rights give six
            // rows.
            List<sys_oper_auth> tempsys_oper_auth = new List<sys_oper_auth>();
            // No source rights yields null rather than an empty list; no eligible targets yields
            // an empty list.
            if (entities == null || entities.Count == 0)
            {
                return null;
            }
            sys_oper_auth tmpsys_oper_auth = null;
            foreach (var pitem in pks)
            {
                if (pitem.pk == m_OperatorPk)
                {
                    continue;
                }
                foreach (var aentity in entities)
                {
                    tmpsys_oper_auth = new sys_oper_auth();
                    tmpsys_oper_auth.i_operator_pk = pitem.pk;
                    tmpsys_oper_auth.v_qx_no = aentity.v_qx_no;
                    tmpsys_oper_auth.t_create_time = DateTime.Now;
                    tempsys_oper_auth.Add(tmpsys_oper_auth);
                }
            }
            return tempsys_oper_auth;
        }

        /// <summary>
        ///     展开与收缩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender must be the group's WrapPanel, and its Tag holds the group header code.
            var grid = sender as WrapPanel;
            if (grid == null)
            {
                return;
            }
            var menuasd = grid.Tag.ToString();
            // The group is found by header code; a code with no matching group does nothing.
            var childFuncCodeModel = OperAuthInfoList.FirstOrDefault(x => x.FuncCode.v_no == menuasd);
            if (childFuncCodeModel == null)
            {
                return;
            }
            // Flips only this group's expanded state; the expand-all box is not updated.
            if (childFuncCodeModel.IsShow)
            {
                childFuncCodeModel.IsShow = false;
            }
            else if (!childFuncCodeModel.IsShow)
            {
                childFuncCodeModel.IsShow = true;
            }
        }

        /// <summary>
        ///     子权限勾选后更新所属分组状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The sender's Tag holds a child code; other sender types are ignored.
            var ss = sender as ZenrarenCheckBox;
            if (ss == null)
            {
                return;
            }
            var menuasd = ss.Tag.ToString();
            // Every group that contains that code is updated, not just the first one.
            foreach (var vipmenu in OperAuthInfoList)
            {
                var phoneItem = vipmenu.ChildFuncCodeList.FirstOrDefault(x => x.ChildFuncCodeModel.v_no == menuasd);
                if (phoneItem == null)
                {
                    continue;
                }

                // All children checked gives true; any unchecked child leaves the group partial
                // (null). For example, two of three checked gives null.
                var tempid = vipmenu.ChildFuncCodeList.FirstOrDefault(x => !x.IsChecked);
                if (tempid == null)
                {
                    vipmenu.IsChecked = true;
                }
                else
                {
                    vipmenu.IsChecked = null;
                }
            }

        }

        /// <summary>
        ///     子权限取消勾选后更新所属分组状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The Tag again holds the child code whose state changed.
            var ss = sender as ZenrarenCheckBox;
            if (ss == null)
            {
                return;
            }
            var menuasd = ss.Tag.ToString();
            foreach (var vipmenu in OperAuthInfoList)
            {
                var phoneItem = vipmenu.ChildFuncCodeList.FirstOrDefault(x => x.ChildFuncCodeModel.v_no == menuasd);
                if (phoneItem == null)
                {
                    continue;
                }

                // No child checked gives false; any remaining checked child leaves the group
                // partial (null).
                var tempid = vipmenu.ChildFuncCodeList.FirstOrDefault(x => x.IsChecked);
                if (tempid == null)
                {
                    vipmenu.IsChecked = false;
                }
                else
                {
                    vipmenu.IsChecked = null;
                }
            }

        }

        /// <summary>
        ///     勾选或取消整组权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender's Tag holds the group header code for the group being toggled.
            var grid = sender as WrapPanel;
            if (grid == null)
            {
                return;
            }
            var menuasd = grid.Tag.ToString();
            var childFuncCodeModel = OperAuthInfoList.FirstOrDefault(x => x.FuncCode.v_no == menuasd);
            // False or partial turns the whole group on, and fully checked turns it off. A partial
            // group therefore goes to all checked on one click.
            if (childFuncCodeModel.IsChecked == false || childFuncCodeModel.IsChecked == null)
            {
                childFuncCodeModel.IsChecked = true;
                foreach (var item in childFuncCodeModel.ChildFuncCodeList)
                {
                    item.IsChecked = true;
                }
            }
            else if (childFuncCodeModel.IsChecked == true)
            {
                childFuncCodeModel.IsChecked = false;
                foreach (var item in childFuncCodeModel.ChildFuncCodeList)
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        ///     将预览滚轮事件转发为滚轮事件
        /// </summary>
        private sealed class RaiseMouseWheelWayEvent
        {
            /// <summary>
            /// The element on which the forwarded wheel event is raised, set once by
            /// UseTheScrollViewerScrolling.
            /// </summary>
            public FrameworkElement routeElment;

            /// <summary>
            /// Turns each preview wheel notification into a MouseWheel event raised on the element,
            /// which then routes from there to its ancestors.
            /// </summary>
            public void NewMouseWheelEvent(object sender, MouseWheelEventArgs e)
            {
                try
                {
                    // A fresh argument object is needed because routed event arguments carry their
                    // own routing state; device, timestamp and delta are copied from the original.
                    var eventArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArgs.RoutedEvent = UIElement.MouseWheelEvent;
                    eventArgs.Source = sender;
                    // Any exception from the raise is swallowed, so the original wheel event
                    // continues whether or not forwarding works.
                    routeElment.RaiseEvent(eventArgs);
                }
                catch
                {
                }
            }
        }
    }
}

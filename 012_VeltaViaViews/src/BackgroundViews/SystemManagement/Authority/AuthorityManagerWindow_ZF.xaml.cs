/*
 * Lets a user edit which front-end menu functions each operator may use. On load, a background
 * task runs the BLL's front-authority setup; the dispatcher then builds OperAuthInfoList (groups,
 * each with one level of child function codes), fills the operator grid and shows the first
 * operator's stored rights as tri-state checkboxes. Selecting an operator reloads those checks.
 * Save rewrites the operator's sys_oper_auth records from the checkbox state. Copy replaces chosen
 * operators' records that contain "seller." with the current operator's records in one
 * transaction. A separate tree model (FrontCodeTypeTreeLists with listString and listStringMode)
 * has its own recursive check helpers, and _IsAllowedTreeViewItemEvent keeps the select-all
 * handlers from cascading while stored state is written into the checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Template;
using ElmeVia.Models.Model;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
using BLL = GarviTro.BLL;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Authority
{
    /// <summary>
    /// AuthorityManagerWindow_ZF.xaml 的交互逻辑
    /// </summary>
    public partial class AuthorityManagerWindow_ZF : WindowBase
    {
        /// <summary>
        /// 保存 操作员pk
        /// </summary>
        private int mOperatorPk = 0;
        /// <summary>
        /// 保存的 操作员 Model
        /// </summary>
        private GarviTro.base_user_account mOperatorModel = new GarviTro.base_user_account();
        /// <summary>
        /// 保存 前台菜单列表
        /// </summary>
        List<string> listString = new List<string>();
        /// <summary>
        /// 保存 前台选中的菜单列表
        /// </summary>
        List<string> listStringMode = new List<string>();
        /// <summary>
        /// 操作员数据列表
        /// </summary>
        List<GarviTro.base_user_account> m_OperatorModelList = new List<GarviTro.base_user_account>();
        /// <summary>
        /// 窗体加载时 打开繁忙标识
        /// </summary>
        private Visibility _IsBusyVisibility;
        /// <summary>
        /// Bound from XAML through OnPropertyChanged. The constructor sets it to Visible, and it is
        /// collapsed again only at the end of the work that Window_Loaded or btnPrint_Click posts
        /// to the dispatcher.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 操作员权限信息类
        /// </summary>
        private ObservableCollection<OperAuthInfo> _OperAuthInfoList = new ObservableCollection<OperAuthInfo>();
        /// <summary>
        /// 操作员权限信息类
        /// </summary>
        public ObservableCollection<OperAuthInfo> OperAuthInfoList
        {
            get { return _OperAuthInfoList; }
            set
            {
                // LoadNewMenu clears and refills the existing instance instead of calling this
                // setter, so bindings keep pointing at the same collection; the change
                // notification here fires only if the whole collection is replaced.
                _OperAuthInfoList = value;
                OnPropertyChanged("OperAuthInfoList");
            }
        }
        /// <summary>
        /// 是否启用前台tree的点击事件
        /// </summary>
        private bool _IsAllowedTreeViewItemEvent = false;

        /// <summary>
        /// 保存的权限列表(用于保存)
        /// </summary>
        public List<GarviTro.sys_oper_auth> SaveOperAuthList = new List<GarviTro.sys_oper_auth>();

        /// <summary>
        /// 前台菜单树
        /// </summary>
        private ObservableCollection<TreeViewModel> _FrontCodeTypeTreeLists;
        /// <summary>
        /// 前台菜单树
        /// </summary>
        public ObservableCollection<TreeViewModel> FrontCodeTypeTreeLists
        {
            get { return _FrontCodeTypeTreeLists; }
            set
            {
                // The tree stays null until CreateQTTreeList assigns a fresh collection;
                // checkBoxTitle_Click, setParentTreeSelecte, setGrandfatherTreeSelecte and
                // SaveOperatorTree all start from its first element.
                _FrontCodeTypeTreeLists = value;
                OnPropertyChanged("FrontCodeTypeTreeLists");
            }
        }

        public AuthorityManagerWindow_ZF()
        {
            InitializeComponent();
            // The busy indicator shows from the moment the window is created until Window_Loaded's
            // dispatched block has loaded the menu and the operators.
            IsBusyVisibility = Visibility.Visible;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Only listBoxTable gets the wheel forwarding; other lists keep their default
            // scrolling.
            UseTheScrollViewerScrolling(this.listBoxTable);
        }

        /// <summary>
        /// 让listbox使用 scrollviewer的滚动条滚动
        /// </summary>
        /// <param name="fElement"></param>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            // On every tunnelling PreviewMouseWheel the element raises a second, bubbling
            // MouseWheel event carrying the same input, so ancestors such as an outer ScrollViewer
            // also receive a wheel event. The original preview event is not marked handled.
            fElement.PreviewMouseWheel += (_s, e) =>
            {
                try
                {
                    // The device, timestamp and delta are copied from the original event, so the
                    // forwarded event scrolls by the same amount, for example a delta of 120 for
                    // one notch.
                    var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    // A newly built MouseWheelEventArgs has no routed event, and RaiseEvent throws
                    // without one, so the bubbling MouseWheelEvent is assigned here.
                    eventArg.RoutedEvent = MouseWheelEvent;
                    eventArg.Source = _s;
                    // The event is raised on the element itself and bubbles up from there. Any
                    // exception while raising it is swallowed by the empty catch, so the wheel
                    // simply has no extra effect.
                    fElement.RaiseEvent(eventArg);
                }
                catch { }
            };
        }

        /// <summary>
        /// 线程执行的函数
        /// </summary>
        private void ThreadTaskRun()
        {
            //创建功能权限
            BLL.SystemManagement.AuthorityManager.Instance.InitFrontAuthority();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // These handlers are attached in Loaded, not in the constructor, so they react only
            // after the window is on screen. LoadNewOperatorAuth later sets both checkboxes and
            // depends on these handlers and on the _IsAllowedTreeViewItemEvent flag.
            ZenrarenCheckBoxSelect.Checked += ZenrarenCheckBoxSelect_Checked;
            ZenrarenCheckBoxSelect.Unchecked += ZenrarenCheckBoxSelect_Unchecked;
            ZenrarenCheckBoxUnfoldOrShrink.Checked += ZenrarenCheckBoxUnfoldOrShrink_Checked;
            ZenrarenCheckBoxUnfoldOrShrink.Unchecked += ZenrarenCheckBoxUnfoldOrShrink_Unchecked;

            // InitFrontAuthority runs on a pool thread so the window can paint while it works.
            // Everything that touches bound collections and controls is then posted back to the UI
            // dispatcher.
            Task.Factory.StartNew(() =>
            {
                ThreadTaskRun();
                // Order matters: LoadNewMenu must fill OperAuthInfoList before LoadNewOperator,
                // because LoadNewOperatorAuth only updates groups that already exist; with an
                // empty list nothing would appear checked. The busy indicator is hidden last.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    LoadNewMenu();
                    LoadNewOperator();
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });
        }

        /// <summary>
        /// 收起所有权限分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxUnfoldOrShrink_Unchecked(object sender, RoutedEventArgs e)
        {
            // Collapses every group. This handler has no guard flag, so it also runs when
            // LoadNewOperatorAuth sets ZenrarenCheckBoxUnfoldOrShrink to false.
            foreach (OperAuthInfo item in this.OperAuthInfoList)
            {
                item.IsShow = false;
            }
        }

        /// <summary>
        /// 展开所有权限分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxUnfoldOrShrink_Checked(object sender, RoutedEventArgs e)
        {
            // Expands every group, including when LoadNewOperatorAuth sets the checkbox to true
            // for an operator with no stored rights.
            foreach (OperAuthInfo item in this.OperAuthInfoList)
            {
                item.IsShow = true;
            }
        }

        /// <summary>
        /// 加载操作员列表
        /// </summary>
        private void LoadNewOperator()
        {
            try
            {
                //获取收银员数据模型集合
                m_OperatorModelList = BLL.Login.LoginManager.Instance.GetModelList();
                // With a null or empty list the grid stays unbound and no operator is selected, so
                // mOperatorPk stays 0 and both Save and Copy refuse to run.
                if (m_OperatorModelList == null || m_OperatorModelList.Count == 0)
                {
                    return;
                }
                // Columns are defined in XAML; auto-generation is turned off before the source is
                // bound so the entity's properties don't add columns of their own.
                this.DataGridOperatorInfo.AutoGenerateColumns = false;
                this.DataGridOperatorInfo.ItemsSource = m_OperatorModelList;
                // Selects the first operator. The lines below read SelectedItem and load that
                // operator's rights directly.
                this.DataGridOperatorInfo.SelectedIndex = 0;
                GarviTro.base_user_account model = this.DataGridOperatorInfo.SelectedItem as GarviTro.base_user_account;
                if (model != null)
                {
                    mOperatorModel = model;
                    mOperatorPk = model.pk;
                    this.LoadNewOperatorAuth(model.pk);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, since it usually
                // holds the underlying data error. The log entry is written under the
                // OperatorListWindow type.
                string ex_message = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(OperatorListWindow), "获取操作员出错：" + ex_message, ex);
            }
        }

        /// <summary>
        /// 新的 加载操作员权限
        /// </summary>
        /// <param name="czypk"></param>
        private void LoadNewOperatorAuth(int czypk)
        {
            try
            {
                _IsAllowedTreeViewItemEvent = false;
                List<GarviTro.sys_oper_auth> QxModel = new List<GarviTro.sys_oper_auth>();
                // Reads every stored sys_oper_auth record for this operator; these records are the
                // only source of the check state built below.
                List<GarviTro.sys_oper_auth> QxModelList = BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(czypk);
                string qxno_parent = "";
                if (QxModelList != null && QxModelList.Count > 0)
                {
                    // Copies each stored record into QxModel. An empty or null result leaves
                    // QxModel empty and takes the "no rights" branch.
                    foreach (GarviTro.sys_oper_auth item in QxModelList)
                    {
                        qxno_parent = item.v_qx_no.Length >= 2 ? item.v_qx_no.Substring(0, 2) : item.v_qx_no;
                        QxModel.Add(item);
                    }
                }
                List<GarviTro.sys_front_func_code> qtFrontModelParentList = BLL.SystemManagement.AuthorityManager.Instance.getQtqxParentLevelList();
                if (QxModel == null || QxModel.Count == 0)
                {//如果当前操作员没有权限，全部设置为非选中状态
                    // The operator has no records: select-all is cleared and the expand checkbox
                    // is set, so its Checked handler shows every group, then every group and child
                    // is unchecked.
                    ZenrarenCheckBoxSelect.IsChecked = false;
                    ZenrarenCheckBoxUnfoldOrShrink.IsChecked = true;
                    foreach (OperAuthInfo item in this.OperAuthInfoList)
                    {
                        item.IsChecked = false;
                        foreach (var item2 in item.ChildFuncCodeList)
                        {
                            item2.IsChecked = false;
                        }
                    }
                }
                else
                {
                    var lelsb1 = QxModel.Where(e => e.v_qx_no != "seller" || e.v_qx_no != "13020300").ToList();

                    //如果当前操作员有权限，再根据数据设置子节点
                    if (lelsb1 == null || lelsb1.Count == 0)
                    {
                        foreach (OperAuthInfo item in this.OperAuthInfoList)
                        {
                            item.IsChecked = false;
                            foreach (var item2 in item.ChildFuncCodeList)
                            {
                                item2.IsChecked = false;
                            }
                        }
                    }
                    else
                    {
                        // Each child is checked exactly when some record's v_qx_no equals the
                        // child's function code v_no. FirstOrDefault is used, so duplicate records
                        // count once, and codes with no matching child are ignored.
                        foreach (OperAuthInfo item in this.OperAuthInfoList)
                        {
                            foreach (var itemSub in item.ChildFuncCodeList)
                            {
                                var AuthModel = lelsb1.FirstOrDefault(e => e.v_qx_no == itemSub.ChildFrontFuncCodeModel.v_no);
                                if (AuthModel != null)
                                {
                                    itemSub.IsChecked = true;
                                }
                                else
                                {
                                    itemSub.IsChecked = false;
                                }
                            }

                            #region 父菜单的设置
                            // Group state comes from its children. No child checked gives false,
                            // which includes a group with no children. Some checked and some not
                            // gives null (indeterminate). All checked gives true. Example: three
                            // children with two checked leaves allList set and nolsit set, so the
                            // group becomes null.
                            var allList = item.ChildFuncCodeList.FirstOrDefault(e => e.IsChecked);
                            var nolsit = item.ChildFuncCodeList.FirstOrDefault(e => !e.IsChecked);

                            if (allList == null)
                            {
                                item.IsChecked = false;
                            }
                            else if (nolsit != null && allList != null)
                            {
                                item.IsChecked = null;
                            }
                            else if (nolsit == null)
                            {
                                item.IsChecked = true;
                            }
                            #endregion
                        }
                    }

                    // Select-all is checked when any group is checked or indeterminate. Example:
                    // one partial group and the rest unchecked still gives true. If this changes
                    // the checkbox, the guarded handler consumes the event without cascading.
                    var allexp = OperAuthInfoList.FirstOrDefault(e => e.IsChecked == true || e.IsChecked == null);
                    if (allexp != null)
                    {
                        ZenrarenCheckBoxSelect.IsChecked = true;
                    }
                    else
                    {
                        ZenrarenCheckBoxSelect.IsChecked = false;
                    }

                    // The expand checkbox is true only when every group is shown. Setting it to
                    // false raises Unchecked, and that handler, which has no guard, collapses
                    // every group.
                    var expandAll = OperAuthInfoList.FirstOrDefault(e => e.IsShow == false);
                    if (expandAll == null)
                    {
                        ZenrarenCheckBoxUnfoldOrShrink.IsChecked = true;
                    }
                    else
                    {
                        ZenrarenCheckBoxUnfoldOrShrink.IsChecked = false;
                    }



                }//如果当前操作员有权限，再根据数据设置子节点

                // Re-enables the select-all cascade. Exceptions above are swallowed by the empty
                // catch, which leaves the flag false until the next change of that checkbox flips
                // it.
                _IsAllowedTreeViewItemEvent = true;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 创建前台菜单树
        /// </summary>
        private void CreateQTTreeList()
        {
            // The root is the first front-menu record whose v_parent_no is "seller1". The full
            // list is then fetched by a second GetQtqxList call.
            try
            {
                //获取 前台菜单的根节点
                GarviTro.sys_front_func_code oneQT = BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList().Where(e => e.v_parent_no == "seller1").FirstOrDefault();

                //获取所有的前台菜单
                List<GarviTro.sys_front_func_code> QTModelList = BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList();
                // Each call builds a new collection, replacing any previous tree and raising the
                // property change for the bound TreeView.
                FrontCodeTypeTreeLists = new ObservableCollection<TreeViewModel>();

                //遍历列表菜单TreeList->TreeViewModel
                if (oneQT != null)
                {
                    // The root node copies name, code and pk from its record and keeps the record
                    // itself in TreeMode for later lookups.
                    TreeViewModel tempPTreeViewModel = new TreeViewModel();
                    tempPTreeViewModel.Name = oneQT.v_name;
                    tempPTreeViewModel.No = oneQT.v_no;
                    tempPTreeViewModel.Pk = oneQT.pk;
                    tempPTreeViewModel.TreeMode = oneQT;
                    tempPTreeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                    // getXXXX fills the root's descendants depth-first before the root is added.
                    // An exception there skips the Add and goes to the catch, so no tree is shown.
                    getXXXX(oneQT, QTModelList, tempPTreeViewModel);
                    //使前台值累加至FrontCodeTypeTreeLists
                    FrontCodeTypeTreeLists.Add(tempPTreeViewModel);
                    // The root is the only top-level node; marking it selected gives the tree an
                    // initial selection.
                    FrontCodeTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                // Logged under the OperatorListWindow type with the inner exception's message when
                // present.
                string ex_message = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(OperatorListWindow), "加载前台菜单出错："+ ex_message, ex);
            }
        }

        /// <summary>
        /// 前台菜单树形结构
        /// </summary>
        /// <param name="pmodel"></param>
        /// <param name="qtList"></param>
        private void getXXXX(GarviTro.sys_front_func_code pmodel, List<GarviTro.sys_front_func_code> qtList, TreeViewModel treeModel)
        {
            // Direct children are the records whose v_parent_no equals this node's v_no. They are
            // added in the order they appear in qtList.
            var objs = qtList.Where(e => e.v_parent_no == pmodel.v_no).ToList();
            foreach (GarviTro.sys_front_func_code item in objs)
            {
                // Only children whose first four characters pass this test become nodes. A skipped
                // child's own descendants are never visited. A code shorter than four characters
                // makes Substring throw ArgumentOutOfRangeException, which ends the whole build in
                // CreateQTTreeList's catch.
                if (item.v_no.Substring(0, 4) != "seller.")
                {
                    continue;
                }
                TreeViewModel tempTreeViewModel = new TreeViewModel();
                tempTreeViewModel.Name = item.v_name;
                tempTreeViewModel.No = item.v_no;
                tempTreeViewModel.Pk = item.pk;
                tempTreeViewModel.TreeMode = item;
                tempTreeViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                // The node is attached to its parent before recursing, so each subtree is complete
                // by the time the loop moves to the next sibling.
                treeModel.ChildList.Add(tempTreeViewModel);
                getXXXX(item, qtList, tempTreeViewModel);
            }
        }

        #region 操作员列表
        /// <summary>
        /// 操作员数据集合改变后执行的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridOperatorInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared. The previous operator's pk and
            // model are then kept, so Save still targets that operator.
            GarviTro.base_user_account model = this.DataGridOperatorInfo.SelectedItem as GarviTro.base_user_account;
            if (model != null)
            {
                mOperatorModel = model;
                mOperatorPk = model.pk;
                // Reloading rewrites every group and child check from the store, discarding
                // unsaved edits made for the previous operator.
                this.LoadNewOperatorAuth(model.pk);
            }
        }

        /// <summary>
        /// 设置 行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridOperatorInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row gets header 1 and row index 4 shows 5.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region 加载菜单
        /// <summary>
        /// 加载菜单
        /// </summary>
        private void LoadNewMenu()
        {
            try
            {
                // Clearing keeps the same collection instance that the XAML is bound to.
                OperAuthInfoList.Clear();
                //前台菜单的父级分组
                List<GarviTro.sys_front_func_code> parentList = BLL.SystemManagement.AuthorityManager.Instance.getQtqxParentLevelList().Where(e => e.v_no == "seller2").ToList();
                //所有的前台菜单
                List<GarviTro.sys_front_func_code> allList = BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList();
                // If the parent lookup finds no "seller2" record or the full list is empty, the
                // menu stays empty, and LoadNewOperatorAuth then has nothing to mark.
                if (parentList == null || parentList.Count == 0)
                {
                    return;
                }
                if (allList == null || allList.Count == 0)
                {
                    return;
                }
                OperAuthInfo authInfo;
                foreach (GarviTro.sys_front_func_code parent in parentList)
                {
                    // Every group starts unchecked and expanded; LoadNewOperatorAuth sets the real
                    // state afterwards.
                    authInfo = new OperAuthInfo();
                    authInfo.FrontfuncCode = parent;
                    authInfo.IsChecked = false;
                    authInfo.IsShow = true;
                    // Only direct children of the group become OperAuthSubsetInfo entries; deeper
                    // levels are not represented in this model. A group with no children is still
                    // added.
                    List<GarviTro.sys_front_func_code> childList = allList.Where(e => e.v_parent_no == parent.v_no).ToList();
                    if (childList != null && childList.Count > 0)
                    {
                        foreach (GarviTro.sys_front_func_code child in childList)
                        {
                            OperAuthSubsetInfo subInfo = new OperAuthSubsetInfo();
                            subInfo.IsChecked = false;
                            subInfo.ChildFrontFuncCodeModel = child;
                            authInfo.ChildFuncCodeList.Add(subInfo);
                        }
                    }
                    OperAuthInfoList.Add(authInfo);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 树形图
        /// <summary>
        /// 保存操作员
        /// </summary>
        /// <param name="currTreeModel"></param>
        private void SaveOperatorTree(int czypk)
        {
            try
            {
                // listString is shared with getTreeList and treeCheckedShow. It is cleared first
                // so codes from an earlier operator don't leak into this one's checks.
                // SaveOperAuthList is refilled alongside it.
                listString.Clear();
                SaveOperAuthList.Clear();
                // Only the first root node is considered.
                TreeViewModel one = FrontCodeTypeTreeLists.FirstOrDefault();
                if(one != null)
                {
                    // Loads the operator's stored records, whose v_qx_no values decide which tree
                    // nodes are checked.
                    List<GarviTro.sys_oper_auth> QxModelList = BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(czypk);
                    #region 如果操作员没有权限，则设置所有菜单为非选中
                    // With no records, listString stays empty, so treeCheckedShow unchecks every
                    // descendant of the root.
                    if (QxModelList == null || QxModelList.Count == 0)
                    {
                        one.IsChecked = false;
                        treeCheckedShow(one);
                    }
                    #endregion
                    string qxno_seller = "";
                    string qxno_seller_07 = "";
                    foreach (GarviTro.sys_oper_auth item in QxModelList)
                    {
                        // Both substrings need codes of at least two and four characters. A
                        // shorter code throws, and the catch below logs it, leaving listString
                        // only partly filled.
                        qxno_seller = item.v_qx_no.Substring(0, 2);
                        qxno_seller_07 = item.v_qx_no.Substring(0, 4);
                        //前台菜单权限
                        if (qxno_seller == "seller" && qxno_seller_07 == "seller.")
                        {
                            listString.Add(item.v_qx_no);
                            SaveOperAuthList.Add(item);
                        }else if(item.v_qx_no == "seller1")
                        {
                            listString.Add(item.v_qx_no);
                            SaveOperAuthList.Add(item);
                        }
                    }
                    #region 是否选中菜单父节点
                    // The root is checked exactly when its own code was collected. treeCheckedShow
                    // then sets each descendant by its own membership, independent of the root's
                    // state.
                    if (listString.Contains(one.No))
                    {
                        one.IsChecked = true;
                        treeCheckedShow(one);
                    }
                    else
                    {
                        one.IsChecked = false;
                        treeCheckedShow(one);
                    }
                    #endregion
                }
            }
            catch(Exception ex)
            {
                // Logged under the OperatorListWindow type with the inner exception's message when
                // present.
                string ex_message = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(OperatorListWindow), "保存前台菜单出错：" + ex_message, ex);
            }
        }

        /// <summary>
        /// 递归显示（菜单）树形结构
        /// </summary>
        /// <param name="currTreeModel"></param>
        private void getTreeList(TreeViewModel currTreeModel)
        {
            // Sets every descendant of the node (not the node itself) to checked exactly when its
            // code is in listString, recursing into each child whatever its state. Example:
            // listString {"A","C"} and tree A→B→C checks C and unchecks B.
            List<TreeViewModel> endTreeModel = currTreeModel.ChildList.ToList();
            if (endTreeModel == null || endTreeModel.Count == 0)
            {
                return;
            }
            foreach (TreeViewModel item in endTreeModel)
            {
                if (listString == null || listString.Count == 0)
                {//如果权限为空，全部为非选中
                    item.IsChecked = false;
                    getTreeList(item);
                }
                else if (listString.Contains(item.No))
                {//如果当前菜单在权限当中
                    item.IsChecked = true;
                    getTreeList(item);
                }
                else
                {
                    item.IsChecked = false;
                    getTreeList(item);
                }
            }
        }

        /// <summary>
        /// 递归 显示选中 菜单列表
        /// </summary>
        /// <param name="currTreeModel"></param>
        private void treeCheckedShow(TreeViewModel currTreeModel)
        {
            // Applies the same membership rule as getTreeList: each descendant is checked when
            // listString contains its No, and an empty listString unchecks them all.
            List<TreeViewModel> endTreeModel = currTreeModel.ChildList.ToList();
            if (endTreeModel == null || endTreeModel.Count == 0)
            {
                return;
            }
            foreach (TreeViewModel item in endTreeModel)
            {
                if (listString == null || listString.Count == 0)
                {//如果权限为空，全部为非选中
                    item.IsChecked = false;
                    treeCheckedShow(item);
                }
                else if (listString.Contains(item.No))
                {//如果当前菜单在权限当中
                    item.IsChecked = true;
                    treeCheckedShow(item);
                }
                else
                {
                    item.IsChecked = false;
                    treeCheckedShow(item);
                }
            }
        }

        /// <summary>
        /// 再次递归选中菜单
        /// </summary>
        /// <param name="currTreeModel"></param>
        private void treeCheckedAgain(TreeViewModel currTreeModel)
        {
            if(currTreeModel == null)
            {
                return;
            }
            // Collects the codes of checked descendants into listStringMode, descending only
            // through checked children, so a checked node under an unchecked parent is not
            // collected. Nothing here clears listStringMode, so repeated calls add duplicates.
            List<TreeViewModel> endTreeModel = currTreeModel.ChildList.Where(e => e.IsChecked == true).ToList();
            if (endTreeModel == null || endTreeModel.Count == 0)
            {
                return;
            }
            foreach (TreeViewModel item in endTreeModel)
            {
                listStringMode.Add(item.No);
                treeCheckedAgain(item);
            }
        }

        /// <summary>
        /// 标准操作员模式 菜单的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxTitle_Click(object sender, RoutedEventArgs e)
        {
            // Click handler for a tree node's checkbox; it pushes the new state down to
            // descendants and, when checking, up to ancestors.
            CheckBox currCheckbox = sender as CheckBox;
            if (currCheckbox == null)
            {
                return;
            }
            // The checkbox's Tag must hold the node's menu code, which is used both for the BLL
            // lookup and for the tree search.
            string currFrontModelNo = currCheckbox.Tag.ToString();//当前点击菜单的编号
            // Reading Value throws InvalidOperationException if the checkbox is indeterminate, so
            // it must hold true or false at this point.
            bool isChecked = currCheckbox.IsChecked.Value; //菜单的 check值
            GarviTro.sys_front_func_code currFrontModel = BLL.SystemManagement.AuthorityManager.Instance.GetQTModelByNo(currFrontModelNo);//菜单模型
            // Only the top-level nodes are searched here; deeper nodes are found by
            // setParentTreeSelecte below.
            TreeViewModel currTreeModel = FrontCodeTypeTreeLists.FirstOrDefault(Items => Items.No == currFrontModelNo);//获取点击前台菜单列表
            if (currTreeModel == null)
            {//假如当前节点没在菜单列表当中，递归调用查找菜单列表
                currTreeModel = FrontCodeTypeTreeLists.FirstOrDefault();//所有的前台菜单
                // For a non-root node the search starts from the first root and also marks
                // ancestors when checking.
                setParentTreeSelecte(currTreeModel, currFrontModel, isChecked);
            }
            else
            {
                // A top-level node has no ancestors in the tree, so only its descendants take the
                // new value.
                treeChildOperator(currTreeModel, isChecked);
            }
        }

        /// <summary>
        /// 设置父菜单的状态
        /// </summary>
        /// <param name="parentTreeModel">菜单</param>
        /// <param name="currFrontModel">当前菜单List</param>
        /// <param name="isChecked">菜单check</param>
        private void setParentTreeSelecte(TreeViewModel parentTreeModel, GarviTro.sys_front_func_code currFrontModel, bool isChecked)
        {
            if(parentTreeModel == null)
            {
                return;
            }
            // Looks for the clicked code among this node's direct children; otherwise it recurses
            // into every child. All branches are searched, so a code that appears twice is handled
            // at each occurrence.
            TreeViewModel currTreeModel = parentTreeModel.ChildList.FirstOrDefault(e => e.No == currFrontModel.v_no);
            if (currTreeModel == null)
            {
                //查找其他子节点菜单
                foreach (TreeViewModel item in parentTreeModel.ChildList)
                {
                    setParentTreeSelecte(item, currFrontModel, isChecked);
                }
            }
            else
            {
                // Descendants take the clicked value. The clicked node's own state is not set
                // here. Ancestor marking then restarts from the first root.
                treeChildOperator(currTreeModel, isChecked);
                currTreeModel = FrontCodeTypeTreeLists.FirstOrDefault();
                setGrandfatherTreeSelecte(currTreeModel, currFrontModel, isChecked);
            }
        }

        /// <summary>
        /// 设置递归的check
        /// </summary>
        /// <param name="currTreeModel"></param>
        /// <param name="isChecked"></param>
        private void treeChildOperator(TreeViewModel currTreeModel, bool isChecked)
        {
            // Sets every descendant, depth-first, to the same value; the node passed in is left as
            // it is.
            List<TreeViewModel> childTreeModelList = currTreeModel.ChildList.ToList();//子节点菜单模型
            foreach (TreeViewModel item in childTreeModelList)
            {
                item.IsChecked = isChecked;
                treeChildOperator(item, isChecked);
            }
        }

        /// <summary>
        /// 设置父菜单的check值
        /// </summary>
        /// <param name="parentTreeModel"></param>
        /// <param name="currFrontModel"></param>
        /// <param name="isChecked"></param>
        private void setGrandfatherTreeSelecte(TreeViewModel parentTreeModel, GarviTro.sys_front_func_code currFrontModel, bool isChecked)
        {
            // Unchecking never changes ancestors, so a parent stays checked even after all its
            // children are cleared.
            if (!isChecked)
            {//如果当前菜单没有选中不用做处理了！
                return;
            }
            if(parentTreeModel == null)
            {
                return;
            }
            // Walks the whole tree until it reaches the node whose code equals the current
            // record's parent code.
            if (parentTreeModel.No != currFrontModel.v_parent_no)
            {
                //查找父节点菜单
                foreach (TreeViewModel item in parentTreeModel.ChildList)
                {
                    setGrandfatherTreeSelecte(item, currFrontModel, isChecked);
                }
            }
            else
            {//查找到 父级菜单
                // Marks the parent, loads the parent's own record, and restarts from the root to
                // mark the grandparent. Example: checking C under B under A marks B, then A; the
                // climb stops when no node matches A's parent code.
                parentTreeModel.IsChecked = true;
                GarviTro.sys_front_func_code oneParentFrontModel = BLL.SystemManagement.AuthorityManager.Instance.GetQTModelByNo(currFrontModel.v_parent_no);
                setGrandfatherTreeSelecte(FrontCodeTypeTreeLists.FirstOrDefault(), oneParentFrontModel, isChecked);
            }
        }

        /// <summary>
        /// 保存权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A pk of 0 means no operator has been selected, either because the grid was empty or
            // because no row was ever selected.
            if (mOperatorPk == 0)
            {
                MessageBoxHelper.ShowNotice("请选中操作员", "温馨提示");
                return;
            }
            List<GarviTro.sys_oper_auth> currOperAuthList = new List<GarviTro.sys_oper_auth>();
            List<string> DelFrontCodeList = new List<string>();
            //所有前台菜单
            foreach (OperAuthInfo item in this.OperAuthInfoList)
            {
                // Collects the function code of every child in every group. These codes are
                // deleted for the operator in one call before anything is written back.
                if (item.ChildFuncCodeList != null)
                {
                    foreach (var itemSub in item.ChildFuncCodeList)
                    {
                        DelFrontCodeList.Add(itemSub.ChildFrontFuncCodeModel.v_no);
                    }
                }

            }

            //删除所有的前台菜单权限
            BLL.SystemManagement.AuthorityManager.Instance.DeleteAuthorityByFunctionNo(mOperatorPk, DelFrontCodeList);
            // Re-reads the operator's records after the delete so the lookups below see what
            // remains; a null result becomes an empty list.
            currOperAuthList = BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(mOperatorPk) ?? new List<GarviTro.sys_oper_auth>();

            // The "seller1" record is kept exactly when at least one group is checked or
            // indeterminate, and removed when all groups are unchecked.
            var firstItem = this.OperAuthInfoList.FirstOrDefault(Items => Items.IsChecked == null || Items.IsChecked == true);
            if (firstItem == null)
            {
                var model = currOperAuthList.FirstOrDefault(Items => Items.v_qx_no == "seller1");
                if (model != null)
                {
                    BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(model.pk);
                }
            }
            else
            {
                // The record is added only when missing, so saving twice does not duplicate it.
                var model = currOperAuthList.FirstOrDefault(Items => Items.v_qx_no == "seller1");
                if (model == null)
                {
                    GarviTro.sys_oper_auth newOperator = new GarviTro.sys_oper_auth();
                    newOperator.v_qx_no = "seller1";
                    newOperator.t_create_time = DateTime.Now;
                    newOperator.i_operator_pk = mOperatorPk;
                    BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(newOperator);
                }
            }

            #region 前台菜单
            // Each group's record and its children's records are brought in line with the
            // checkboxes.
            foreach (OperAuthInfo itemone in this.OperAuthInfoList)
            {
                // Unchecked group: its own record and any child records still in currOperAuthList
                // are deleted. With an empty list there is nothing to delete.
                if(itemone.IsChecked == false)
                {


                    if (currOperAuthList != null && currOperAuthList.Count > 0)
                    {
                        var modelone = currOperAuthList.FirstOrDefault(Items => Items.v_qx_no == itemone.FrontfuncCode.v_no);
                        if (modelone != null)
                        {
                            BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(modelone.pk);
                        }
                        foreach (var item in itemone.ChildFuncCodeList)
                        {
                            var model = currOperAuthList.FirstOrDefault(Items => Items.v_qx_no == item.ChildFrontFuncCodeModel.v_no);
                            if (model != null)
                            {
                                BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(model.pk);
                            }
                        }
                    }
                }
                else
                {
                    // Checked or indeterminate group: its own record is added if missing, because
                    // a partial group still needs its group code stored.
                    if (currOperAuthList != null && currOperAuthList.Count > 0)
                    {
                        var model = currOperAuthList.FirstOrDefault(Items => Items.v_qx_no == itemone.FrontfuncCode.v_no);
                        if (model == null)
                        {
                            GarviTro.sys_oper_auth operAuth = new GarviTro.sys_oper_auth();
                            operAuth.v_qx_no = itemone.FrontfuncCode.v_no;
                            operAuth.t_create_time = DateTime.Now;
                            operAuth.i_operator_pk = mOperatorPk;
                            BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(operAuth);
                        }

                        foreach (var item in itemone.ChildFuncCodeList)
                        {
                            // Per child: a checked child with no record is added, and an unchecked
                            // child with a record is deleted. A child whose stored state already
                            // matches is left alone.
                            var model2 = currOperAuthList.FirstOrDefault(Items => Items.v_qx_no == item.ChildFrontFuncCodeModel.v_no);
                            if (model2 == null)
                            {
                                if (item.IsChecked == true)
                                {
                                    GarviTro.sys_oper_auth operAuth = new GarviTro.sys_oper_auth();
                                    operAuth.v_qx_no = item.ChildFrontFuncCodeModel.v_no;
                                    operAuth.t_create_time = DateTime.Now;
                                    operAuth.i_operator_pk = mOperatorPk;
                                    BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(operAuth);
                                }
                            }
                            else
                            {
                                if (item.IsChecked == false)
                                {
                                    BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(model2.pk);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The operator had no records left after the delete, so no lookups are
                        // needed: the group record and every checked child are inserted directly.
                        GarviTro.sys_oper_auth operAuth = new GarviTro.sys_oper_auth();
                        operAuth.v_qx_no = itemone.FrontfuncCode.v_no;
                        operAuth.t_create_time = DateTime.Now;
                        operAuth.i_operator_pk = mOperatorPk;
                        BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(operAuth);

                        foreach (var item in itemone.ChildFuncCodeList)
                        {
                            if (item.IsChecked == true)
                            {
                                operAuth = new GarviTro.sys_oper_auth();
                                operAuth.v_qx_no = item.ChildFrontFuncCodeModel.v_no;
                                operAuth.t_create_time = DateTime.Now;
                                operAuth.i_operator_pk = mOperatorPk;
                                BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(operAuth);
                            }

                        }
                    }


                }
            }

            #endregion


            // Confirms and logs the change with the edited operator's name and code, then reloads
            // from the store so the checkboxes show what was actually saved.
            MessageBoxHelper.ShowSuccess("保存成功", "温馨提示");
            string lines = string.Format("修改{0}({1})的权限", mOperatorModel.v_name, mOperatorModel.v_no);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("SysSetting", PublicVariables.CurrentUser.v_name + "修改操作员权限：" + lines, 0);
            this.LoadNewOperatorAuth(mOperatorPk);

        }

        /// <summary>
        /// 将节点添加至list
        /// </summary>
        /// <param name="currTreeModel"></param>
        private void insertFrontChild(TreeViewModel currTreeModel)
        {
            if(currTreeModel == null)
            {
                return;
            }
            List<TreeViewModel> childList = currTreeModel.ChildList.Where(e => e.IsChecked == true).ToList();
            foreach (TreeViewModel item in childList)
            {
                listStringMode.Add(item.No);
                insertFrontChild(item);
            }
        }

        /// <summary>
        /// 复制操作员权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Copying needs a source operator, so the same pk guard as Save applies.
            if (mOperatorPk == 0)
            { 
                MessageBoxHelper.ShowNotice("请选中操作员", "温馨提示");
                return;
            }

            // The operator picker runs modally with the source pk passed in. Its m_SelectItemInfo
            // holds the chosen targets once ShowDialog returns, and an empty choice cancels the
            // copy.
            OperatorListWindow operatorWindow = new OperatorListWindow();
            operatorWindow.m_OperatorPk = mOperatorPk;
            operatorWindow.ShowDialog();

            if (operatorWindow.m_SelectItemInfo == null || operatorWindow.m_SelectItemInfo.Count == 0)
            {
                return;
            }

            // Shown before the work is queued; the work is posted at Background priority, below
            // rendering, so the indicator can be drawn first.
            IsBusyVisibility = Visibility.Visible;

            // The task only posts back to the dispatcher, so the database work itself runs on the
            // UI thread.
            Task.Factory.StartNew(() => 
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => 
                {
                    bool isSuccessed = false;
                    // The delete and insert share one context and transaction, so both commit
                    // together. Any exception rolls back and leaves all target operators
                    // unchanged.
                    using (var context = new GarviTro.zenraren_vip_proEntitiesConn())
                    {
                        using (var transaction = context.Database.BeginTransaction())
                        {
                            try
                            {
                                //复制权限
                                List<int> operPk = new List<int>();
                                // The source records are read through the BLL, outside this
                                // transaction's context.
                                List<GarviTro.sys_oper_auth> qxList = BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(mOperatorPk);
                                // The source operator is skipped even if it was chosen in the
                                // picker, so its own records are never deleted.
                                foreach (var itemPk in operatorWindow.m_SelectItemInfo)
                                {
                                    if (itemPk.pk == mOperatorPk)
                                        continue;
                                    operPk.Add(itemPk.pk);         
                                }
                                //先全部删除
                                List<GarviTro.sys_oper_auth> delList = context.sys_oper_auth.Where(Items => Items.i_operator_pk != this.mOperatorPk && operPk.Contains(((int)Items.i_operator_pk))).ToList();
                                // The second filter runs in memory: only target records whose code
                                // contains "seller." are deleted, and all other records stay.
                                delList = delList.Where(Items => Items.v_qx_no.Contains("seller.")).ToList();
                                DbContextExtensions.BulkDelete(context, delList);
                                //重新插入
                                List<GarviTro.sys_oper_auth> newList = GetCopyAuthList(qxList, operatorWindow.m_SelectItemInfo);
                                DbContextExtensions.BulkInsert(context, newList);
                                // isSuccessed is set only after SaveChanges and Commit both
                                // succeed.
                                context.SaveChanges();
                                transaction.Commit();
                                isSuccessed = true;
                            }
                            catch (Exception ex)
                            {
                                string ex_message = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(OperatorListWindow), "复制权限出错：" + ex_message, ex);
                                transaction.Rollback();
                            }
                        }
                    }
                    // The message and log entry appear only on success. The busy indicator is
                    // collapsed whether the copy succeeded or was rolled back.
                    if (isSuccessed)
                    {
                        MessageBoxHelper.ShowNotice("复制权限成功", "温馨提示");
                        string lines = string.Format("复制权限至全部操作员", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem("SysSetting", lines, 0);
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });
        }

        /// <summary>
        /// 获取复制权限列表
        /// </summary>
        /// <param name="auth"></param>
        /// <param name="operList"></param>
        /// <returns></returns>
        private List<GarviTro.sys_oper_auth> GetCopyAuthList(List<GarviTro.sys_oper_auth> auth, List<VeltaVia.Views.BackgroundViews.SystemManagement.Operator.OperatorItemInfo> operList)
        {
            List<GarviTro.sys_oper_auth> newAuth = new List<GarviTro.sys_oper_auth>();
            // A source with no records yields null rather than an empty list.
            if (auth == null || auth.Count == 0)
            {
                return null;
            }
            GarviTro.sys_oper_auth model = null;
            // Builds one new record per target and source record, skipping the source operator.
            // Example: two targets and three source records give six new records with the current
            // time.
            foreach (var item in operList)
            {
                if (item.pk == mOperatorPk)
                    continue;
                foreach (var item2 in auth)
                {
                    model = new GarviTro.sys_oper_auth();
                    model.i_operator_pk = item.pk;
                    model.v_qx_no = item2.v_qx_no;
                    model.t_create_time = DateTime.Now;
                    newAuth.Add(model);
                }
            }
            return newAuth;
        }

        /// <summary>
        /// 前台操作员 的 expander菜单的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WrapPanelCommandTitleOperatorSupper_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking a group header toggles that group and all its children as a unit.
            WrapPanel currWrapPanel = sender as WrapPanel;
            if (currWrapPanel == null)
            {
                return;
            }
            // The panel's Tag must hold the group's function code; the group is looked up by it in
            // OperAuthInfoList.
            string FrontFuncCodeStr = currWrapPanel.Tag.ToString();
            OperAuthInfo opAuthModel = this.OperAuthInfoList.FirstOrDefault(Items => Items.FrontfuncCode.v_no == FrontFuncCodeStr);
            // An unchecked or indeterminate group becomes fully checked, and a checked group
            // becomes fully unchecked. Example: a partial group with one of three children checked
            // ends with all three checked.
            if (opAuthModel.IsChecked == false || opAuthModel.IsChecked == null)
            {
                opAuthModel.IsChecked = true;
                foreach (var item in opAuthModel.ChildFuncCodeList)
                {
                    item.IsChecked = true;
                }
            }
            else if (opAuthModel.IsChecked == true)
            {
                opAuthModel.IsChecked = false;
                foreach (var item in opAuthModel.ChildFuncCodeList)
                {
                    item.IsChecked = false;
                }
            }
        }


        /// <summary>
        /// 点击权限的父节点 显示此权限下的子节点权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WrapPanelCommandTitleFront_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WrapPanel currWrapPanel = sender as WrapPanel;
            if (currWrapPanel == null)
            {
                return;
            }
            // The panel's Tag holds the group code; a tag that matches no group leaves everything
            // unchanged.
            string FrontFuncCodeStr = currWrapPanel.Tag.ToString();
            OperAuthInfo opAuthModel = this.OperAuthInfoList.FirstOrDefault(Items => Items.FrontfuncCode.v_no == FrontFuncCodeStr);
            if (opAuthModel == null)
            {
                return;
            }
            // Toggles whether the group's children are shown, without touching any check state.
            if (opAuthModel.IsShow)
            {
                opAuthModel.IsShow = false;
            }
            else if (!opAuthModel.IsShow)
            {
                opAuthModel.IsShow = true;
            }

        }

        /// <summary>
        /// 选中 菜单 所有操作员权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxSelect_Checked(object sender, RoutedEventArgs e)
        {
            // With the flag false, the event comes from LoadNewOperatorAuth: it is consumed, the
            // flag is set to true, and no group is changed. Any later change of this checkbox in
            // the same load would then cascade.
            if (_IsAllowedTreeViewItemEvent == false)
            {
                _IsAllowedTreeViewItemEvent = true;
                return;
            }
            if (_IsAllowedTreeViewItemEvent == true)
            {
                // A user check selects every group and every child.
                foreach (var Front in this.OperAuthInfoList)
                {
                    Front.IsChecked = true;
                    foreach (var Sub in Front.ChildFuncCodeList)
                    {
                        Sub.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// 取消 菜单 所有操作员权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same one-shot guard as the Checked handler, so a programmatic clear does not uncheck
            // every group.
            if (_IsAllowedTreeViewItemEvent == false)
            {
                _IsAllowedTreeViewItemEvent = true;
                return;
            }
            if (_IsAllowedTreeViewItemEvent == true)
            {
                // A user uncheck clears every group and every child.
                foreach (var Front in this.OperAuthInfoList)
                {
                    Front.IsChecked = false;
                    foreach (var Sub in Front.ChildFuncCodeList)
                    {
                        Sub.IsChecked = false;
                    }
                }
            }
        }
        #endregion

        #region 前台菜单操作员权限功能

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxSelectFrontTPO_Checked(object sender, RoutedEventArgs e)
        {
            // Handler for a single child checkbox. Its Tag holds the child's function code, and
            // each group that contains that code recomputes its tri-state.
            ZenrarenCheckBox checkbox = sender as ZenrarenCheckBox;
            if (checkbox == null)
            {
                return;
            }
            string frontCode = checkbox.Tag.ToString();
            foreach (var item in this.OperAuthInfoList)
            {
                var subModel = item.ChildFuncCodeList.FirstOrDefault(Items => Items.ChildFrontFuncCodeModel.v_no == frontCode);
                if (subModel == null)
                {
                    continue;
                }
                else
                {
                    // Reads the children's model state, so the child's IsChecked must already hold
                    // the new value. No unchecked child makes the group true; otherwise it becomes
                    // indeterminate. Example: three children, all now checked, gives true.
                    var subModelNoChecked = item.ChildFuncCodeList.FirstOrDefault(Items => Items.IsChecked == false);
                    if (subModelNoChecked == null)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = null;
                    }
                }
            }
        }

        /// <summary>
        /// 取消选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenCheckBoxSelectFrontTPO_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirror of the Checked handler: it finds every group containing the unchecked child's
            // code.
            ZenrarenCheckBox checkbox = sender as ZenrarenCheckBox;
            if (checkbox == null)
            {
                return;
            }
            string frontCode = checkbox.Tag.ToString();
            foreach (var item in this.OperAuthInfoList)
            {
                var subModel = item.ChildFuncCodeList.FirstOrDefault(Items => Items.ChildFrontFuncCodeModel.v_no == frontCode);
                if (subModel == null)
                {
                    continue;
                }
                else
                {
                    // No checked child left makes the group false; otherwise it becomes
                    // indeterminate. Example: unchecking the last checked child gives false.
                    var subModelChecked = item.ChildFuncCodeList.FirstOrDefault(Items => Items.IsChecked == true);
                    if (subModelChecked == null)
                    {
                        item.IsChecked = false;
                    }
                    else
                    {
                        item.IsChecked = null;
                    }
                }
            }
        }



        #endregion


    }
}

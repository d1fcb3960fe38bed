/*
 * Lets a user pick an operator from a grid and edit which front-end function codes that operator
 * holds, shown as parent modules with ticked child functions, then save the changes or copy the
 * operator's whole set to other operators. On Loaded, a background task asks AuthorityManager to
 * initialise front authority, then posts work to the dispatcher that builds the master module list
 * and then binds and selects the first operator. InitOperCheck turns stored sys_oper_auth rows
 * into ticks: a module is true when every child is ticked, null when mixed and false when none is.
 * Saving compares ticks with the stored rows, adds and deletes rows code by code, and then reloads
 * the ticks from storage. The ShouldSelectChange flag lets code set the select-all toggle without
 * its handlers ticking or clearing everything.
 */
#pragma warning disable 1591

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Authority {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using QuaviNex.Log;
    using global::ElmeVia.Models.Model;
    using FenteTia.Template;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using GarviTro.BLL.Login;
    using GarviTro.BLL.SystemManagement;
    using GarviTro;
    using ElmeVia.Models;
    using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;
    using FenteTia.Controls.Buttons;
    using System.Threading.Tasks;
    using GarviTro.Common;
    using FenteTia.Controls.DataGrids;
    using FenteTia.Controls.TextBoxs;
    using VeltaVia.Modules.ResourceManager;
    
    
    /// <summary>
    /// AuthorityManagerWindow_QT
    /// </summary>
    public partial class AuthorityManagerWindow_QT : WindowBase {

        /// <summary>
        /// IsBusyVisibility Busy显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            // Raising OnPropertyChanged lets a bound busy overlay follow this value; the
            // constructor shows it, and both the load path and the copy path collapse it once
            // their dispatcher work ends.
            set { _isBusyVisibility = value; this.OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Busy 状态
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// Zero means no operator is selected; BtnSave_OnClick and Print_OnClick show a warning and
        /// stop while it is zero. InitOperInfo and the grid's selection handler set it.
        /// </summary>
        private int m_OperatorPk = 0;
        /// <summary>
        /// Its v_name and v_no fill the log message written after a successful save.
        /// </summary>
        private base_user_account m_CurrentOperator = new base_user_account();
        /// <summary>
        /// Holds the codes that InitOperCheckForTreeList keeps for the operator, and ShowNextTree
        /// ticks a tree node only when its No is in this list.
        /// </summary>
        private List<string> m_ContainsNo = new List<string>();
        /// <summary>
        /// GetAllFrontTreeCheck and GetBrackTreeCheck append the codes of ticked tree nodes here.
        /// The shown code only appends to it.
        /// </summary>
        private List<string> m_ContainsNo1 = new List<string>();
        /// <summary>
        /// Accounts returned by LoginManager; this list is the operator grid's ItemsSource.
        /// </summary>
        private List<base_user_account> m_OperatorInfoList = new List<base_user_account>();
        /// <summary>
        /// Gets every parent and child code that InitModuleList loads. Print_OnClick uses these
        /// codes to limit which of the target operators' rows it deletes.
        /// </summary>
        private List<sys_front_func_code> m_QTFuncCode = new List<sys_front_func_code>();
        //保存用户的权限
        public List<sys_oper_auth> SaveOperAuthList = new List<sys_oper_auth>();
        // 功能代码树形结构
        private ObservableCollection<TreeViewModel> _frontCodeTypeTreeLists;
        /// <summary>
        /// 前台功能树形结构
        /// </summary>
        public ObservableCollection<TreeViewModel> FrontCodeTypeTreeLists
        {
            get { return _frontCodeTypeTreeLists; }
            // The root node built by InitOperInfo1 is the only element. CheckBox_Click and the
            // tree walks start from FirstOrDefault of this collection.
            set { _frontCodeTypeTreeLists = value; this.OnPropertyChanged("FrontCodeTypeTreeLists"); }
        }
        /// <summary>
        /// Master list of module entries. Every tick handler, the toggles and the save logic work
        /// on these objects. OperAuthInfoList holds either these same objects or filtered copies of
        /// them.
        /// </summary>
        public List<OperAuthInfo> m_AllOperAuthInfoList = new List<OperAuthInfo>();
        /// <summary>
        /// Starts empty so the view has a collection to bind to before InitModuleList replaces it.
        /// </summary>
        private ObservableCollection<OperAuthInfo> _operAuthInfoList = new ObservableCollection<OperAuthInfo>();

        /// <summary>
        /// 功能操作权限列表
        /// </summary>
        public ObservableCollection<OperAuthInfo> OperAuthInfoList
        {
            get { return _operAuthInfoList; }
            // Assigning a new collection raises the change notification, so the view rebinds.
            // Search and load replace the collection rather than editing it.
            set { _operAuthInfoList = value; this.OnPropertyChanged("OperAuthInfoList"); }
        }
        /// <summary>
        /// 不进行触发的判断
        /// </summary>
        private bool ShouldSelectChange { get; set; } = false;

        /// <summary>
        /// The busy overlay stays visible from construction until the dispatcher work queued in
        /// Loaded has run.
        /// </summary>
        public AuthorityManagerWindow_QT() {
            this.InitializeComponent();
            this.IsBusyVisibility = Visibility.Visible;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Wheel events over listBoxTable are passed on so that an enclosing scroll area still
            // scrolls.
            UseTheScrollViewerScrolling(listBoxTable);
        }

        /// <summary>
        /// On every PreviewMouseWheel over the element, raises a new MouseWheel event with the same
        /// device, timestamp and delta on that element. That event bubbles to its ancestors, so an
        /// outer ScrollViewer receives the wheel delta. Any exception while building or raising the
        /// event is swallowed.
        /// </summary>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            fElement.PreviewMouseWheel += (e, je) => {
                try
                {
                    //通知外层的ScrollViewer滚动
                    MouseWheelEventArgs me = new MouseWheelEventArgs(je.MouseDevice, je.Timestamp, je.Delta);
                    // MouseWheelEvent here is the static routed event that the window inherits
                    // from UIElement, the same event that a ScrollViewer listens for.
                    me.RoutedEvent = MouseWheelEvent;
                    me.Source = e;
                    fElement.RaiseEvent(me);
                }
                catch
                {
                }
            };//防止嵌套的ScrollViewer无法滑动的问题
        }
        /// <summary>
        /// 初始化菜单
        /// </summary>
        private void InitFrontCodeTypeTree()
        {
            // Runs on the background task started in Loaded, before any list is built on the
            // dispatcher.
            AuthorityManager.Instance.InitFrontAuthority();
        }

        /// <summary>
        /// Wires the two toggles here, so their handlers only exist once the window has loaded. The
        /// authority initialisation runs off the UI thread. The list building and grid binding
        /// touch controls, so they are posted back to the dispatcher at Background priority.
        /// </summary>
        private void AuthorityManagerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.TzxCheckBoxSelect.Checked += ToggleSwitchSelect_Checked;
            this.TzxCheckBoxSelect.Unchecked += ToggleSwitchSelect_Unchecked;
            this.TzxCheckBoxUnfoldOrShrink.Checked += ToggleSwitchShrink_Checked;
            this.TzxCheckBoxUnfoldOrShrink.Unchecked += ToggleSwitchShrink_Unchecked;
            Task.Factory.StartNew(() => {
              InitFrontCodeTypeTree();
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                   new Action(() =>
                   {
                      // Order matters: InitOperInfo selects the first operator and InitOperCheck
                      // sets ticks on the module entries that InitModuleList creates. Run the
                      // other way round, there would be nothing to tick.
                      InitModuleList();
                       InitOperInfo();
                       IsBusyVisibility = Visibility.Collapsed;
                   }));
                
            });
        
            
        }

        /// <summary>
        /// Collapses every module in the master list by clearing IsShow. This handler has no
        /// ShouldSelectChange guard, so it also runs when InitOperCheck sets the toggle.
        /// </summary>
        private void ToggleSwitchShrink_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (var item in m_AllOperAuthInfoList)
            {
                item.IsShow = false;
            }
        }

        /// <summary>
        /// Expands every module in the master list by setting IsShow.
        /// </summary>
        private void ToggleSwitchShrink_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var item in m_AllOperAuthInfoList)
            {
                item.IsShow = true;
            }
        }

        /// <summary>
        /// Clears the tick of every module and child when the user turns select-all off. It assumes
        /// every module has a non-null ChildFuncCodeList.
        /// </summary>
        private void ToggleSwitchSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            // InitOperCheck sets the flag to false before it assigns the toggle. The first event
            // raised by that assignment is therefore swallowed here and the flag goes back to
            // true, instead of clearing every tick. InitOperCheck also sets it true at its end, in
            // case no event fired.
            if (!ShouldSelectChange)
            {
                ShouldSelectChange = true;
                return;
            }
            
            foreach (var item in m_AllOperAuthInfoList)
            {
                item.IsChecked = false;
                foreach (var item1 in item.ChildFuncCodeList)
                {
                    item1.IsChecked = false;
                }
            }
        }

        private void ToggleSwitchSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Same suppression as the Unchecked handler, so a select-all state set by code does
            // not tick every function.
            if (!ShouldSelectChange)
            {
                ShouldSelectChange = true;
                return;
            }
            foreach (var item in m_AllOperAuthInfoList)
            {
                item.IsChecked = true;
                foreach (var item1 in item.ChildFuncCodeList)
                {
                    item1.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Loads the accounts, binds them, selects the first row and applies that operator's codes.
        /// If there are no accounts it returns before binding, so m_OperatorPk stays zero and save
        /// and copy only warn. Any exception is logged, using the inner exception's message when
        /// there is one.
        /// </summary>
        private void InitOperInfo()
        {
            try
            {
                m_OperatorInfoList = LoginManager.Instance.GetModelList();
                if (m_OperatorInfoList == null || m_OperatorInfoList.Count == 0)
                {
                    return;
                }
                this.DataGridOperatorInfo.AutoGenerateColumns = false;
                DataGridOperatorInfo.ItemsSource = m_OperatorInfoList;
                // Setting SelectedIndex can raise SelectionChanged, which already runs
                // InitOperCheck for this row. The explicit call below then applies the same ticks
                // a second time.
                DataGridOperatorInfo.SelectedIndex = 0;
                var item = DataGridOperatorInfo.SelectedItem as base_user_account;
                if (item == null)
                {
                    return;
                }
                m_CurrentOperator = item;
                m_OperatorPk = item.pk;
                InitOperCheck(item.pk);
            }
            catch (Exception ex)
            {
                var Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_QT), "Load OperatorInfo error" + Error, ex);
            }
        }


        /// <summary>
        /// 根据操作员的pk 查找权限
        /// </summary>
        /// <param name="operatorPk"></param>
        private void InitOperCheck(int operatorPk)
        {
            // Applies the operator's stored rows as ticks. A child is ticked when some stored
            // v_qx_no equals its code. A module becomes false with no ticked child, null when its
            // children are mixed, and true when all are ticked; a module without children always
            // ends false. It then sets select-all on when any module is true or null, and sets the
            // expand toggle on only when every module is shown.
            try
            {
                //查找对应操作员的前台功能
                ShouldSelectChange = false;
                List<sys_oper_auth> operautList = new List<sys_oper_auth>();
                List<sys_oper_auth> myList = AuthorityManager.Instance.GetCzyQXList(operatorPk);
                if (myList != null && myList.Count > 0)
                {
                    foreach (var item in myList)
                    {
                        string firstStr = item.v_qx_no.Length >= 2 ? item.v_qx_no.Substring(0, 2) : item.v_qx_no;
                        operautList.Add(item);
                    }
                }
                // With no stored rows, every tick is cleared. Setting the expand toggle to true
                // also runs its unguarded Checked handler, which marks every module shown.
                if (operautList == null || operautList.Count == 0)
                {
                    TzxCheckBoxSelect.IsChecked = false;
                    TzxCheckBoxUnfoldOrShrink.IsChecked = true;
                    foreach (var item in m_AllOperAuthInfoList)
                    {
                        item.IsChecked = false;
                        foreach (var item1 in item.ChildFuncCodeList)
                        {
                            item1.IsChecked = false;
                        }
                    }
                }
                else
                {
                    // Leaves out the root marker "00000000" and the all-zero sixteen-character
                    // code. If only those remain, nothing is granted, so every tick is cleared.
                    var tmpFunctionList = operautList.Where(e => e.v_qx_no != "00000000" && e.v_qx_no != "0000000000000000").ToList();
                    if (tmpFunctionList == null || tmpFunctionList.Count == 0)
                    {
                        foreach (var item in m_AllOperAuthInfoList)
                        {
                            item.IsChecked = false;
                            foreach (var item1 in item.ChildFuncCodeList)
                            {
                                item1.IsChecked = false;
                            }
                        }
                    }
                    else
                    {
                        
                        foreach (var item in m_AllOperAuthInfoList)
                        {
                            foreach (var item1 in item.ChildFuncCodeList)
                            {
                                // Matches on the exact code string. For example, with stored rows
                                // {"0101"} and a module with children "0101" and "0102", the first
                                // is ticked and the second cleared, so the module below becomes
                                // null.
                                var operatorc = tmpFunctionList.FirstOrDefault(e => e.v_qx_no == item1.ChildFrontFuncCodeModel.v_no);
                                if (operatorc != null)
                                {
                                    item1.IsChecked = true;
                                }
                                else
                                {
                                    item1.IsChecked = false;
                                }
                            }
                            OperAuthSubsetInfo firstCheckedFun = item.ChildFuncCodeList.FirstOrDefault(e => e.IsChecked);
                            OperAuthSubsetInfo unCheckedFun = item.ChildFuncCodeList.FirstOrDefault(e => !e.IsChecked);
                            if (firstCheckedFun == null)
                            {
                                item.IsChecked = false;
                            }
                            else if (unCheckedFun != null && firstCheckedFun != null)
                            {
                                item.IsChecked = null;
                            }
                            else if (unCheckedFun == null)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }

                    // A module that is true or null counts as granted, so any partial grant
                    // switches select-all on. The flag is still false here, so that handler
                    // swallows the event.
                    var tmpOperaterAuthInfo = m_AllOperAuthInfoList.FirstOrDefault(e => e.IsChecked == true || e.IsChecked == null);
                    if (tmpOperaterAuthInfo != null)
                    {
                        TzxCheckBoxSelect.IsChecked = true;
                    }
                    else
                    {
                        TzxCheckBoxSelect.IsChecked = false;

                    }

                    // If any module is collapsed, the toggle is set to false. Its unguarded
                    // Unchecked handler then clears IsShow on every module, so all of them end up
                    // collapsed.
                    tmpOperaterAuthInfo = m_AllOperAuthInfoList.FirstOrDefault(e => e.IsShow == false);
                    if (tmpOperaterAuthInfo == null)
                    {
                        TzxCheckBoxUnfoldOrShrink.IsChecked = true;
                    }
                    else
                    {
                        TzxCheckBoxUnfoldOrShrink.IsChecked = false;
                    }

                }
                // Lets later user clicks on select-all take effect, whether or not the assignments
                // above raised an event.
                ShouldSelectChange = true;
            }
            catch (Exception ex)
            {
                // This log uses only the outer exception message, unlike the other handlers here.
                LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_QT), "Load OperatorInfo error" + ex.Message, ex);
            }
        }
        /// <summary>
        /// 初始化菜单下的checkBox
        /// </summary>
        /// <param name="operatorPk"></param>
        private void InitOperCheckForTreeList(int operatorPk)
        {
            // Tree-based variant of applying ticks. It reads the operator's rows, keeps those
            // whose code starts with "00", then ticks the first root and each of its descendants
            // only if their No is among the kept codes. For example, "00010203" is kept while
            // "01020304" is dropped because its prefix is "01". Errors are logged with the inner
            // message preferred.
            try
            {
                m_ContainsNo.Clear();
                // SaveOperAuthList receives the same rows that are kept in m_ContainsNo.
                SaveOperAuthList.Clear();
                var treeListQT = FrontCodeTypeTreeLists.FirstOrDefault();
                if (treeListQT != null)
                {
                    //查找对应操作员的前台功能
                    List<sys_oper_auth> myList = AuthorityManager.Instance.GetCzyQXList(operatorPk);
                    if (myList == null || myList.Count == 0)
                    {
                        treeListQT.IsChecked = false;
                        // With no stored rows the root is cleared and ShowNextTree, which sees an
                        // empty code list, clears every descendant.
                        ShowNextTree(treeListQT);
                    }
                    string firstStr = "";
                    string secondStr = "";
                    foreach (var item in myList)
                    {
                        firstStr = item.v_qx_no.Substring(0, 2);
                        secondStr = item.v_qx_no.Substring(0, 4);
                        if (firstStr == "00" && secondStr != "0500")
                        {
                            m_ContainsNo.Add(item.v_qx_no);
                            SaveOperAuthList.Add(item);
                        }
                    }
                    if (m_ContainsNo.Contains(treeListQT.No))
                    {
                        treeListQT.IsChecked = true;
                        ShowNextTree(treeListQT);
                    }
                    else
                    {
                        treeListQT.IsChecked = false;
                        ShowNextTree(treeListQT);
                    }
                }
            }
            catch (Exception ex)
            {
                var Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_QT), "Load InitOperInfo error" + Error, ex);
            }
        }

        private void ShowNextTree(TreeViewModel tree)
        {
            // The child list is copied before it is walked. The recursion is depth-first and
            // visits every descendant, ticking each one whose No is in m_ContainsNo and clearing
            // the rest.
            List<TreeViewModel> tmpChildListTree = tree.ChildList.ToList();
            if (tmpChildListTree == null || tmpChildListTree.Count == 0)
            {
                return;
            }
            foreach (var item in tmpChildListTree)
            {
                if (m_ContainsNo == null || m_ContainsNo.Count == 0)
                {
                    item.IsChecked = false;
                    ShowNextTree(item);
                    continue;
                }
                else if (m_ContainsNo.Contains(item.No))
                {
                    item.IsChecked = true;
                    ShowNextTree(item);
                }
                else
                {
                    item.IsChecked = false;
                    ShowNextTree(item);
                }
            }
        }
        /// <summary>
        /// 加载所属的模块
        /// </summary>
        private void InitModuleList()
        {
            // Rebuilds the master module list. Parents come from the parent-level query, excluding
            // "00000000" and "0500". Children are grouped under the parent whose v_no equals their
            // v_parent_no. If either query returns nothing, it stops and leaves the view
            // unchanged. Any exception is swallowed without logging.
            try
            {
                // Cleared first so that a second load does not duplicate module entries.
                m_AllOperAuthInfoList.Clear();
                List<sys_front_func_code> listParent = AuthorityManager.Instance.getQtqxParentLevelList().Where(e => e.v_no != "00000000" && e.v_no != "0500").ToList();
                List<sys_front_func_code> listChild = AuthorityManager.Instance.GetQtqxList();
                if (listParent == null || listParent.Count == 0)
                {
                    return;
                }
                if (listChild == null || listChild.Count == 0)
                {
                    return;
                }
                foreach (var item in listParent)
                {
                    OperAuthInfo single = new OperAuthInfo();

                    single.FrontfuncCode = item;
                    single.IsChecked = false;
                    // New modules start unticked and expanded, and InitOperCheck applies the real
                    // ticks afterwards.
                    single.IsShow = true;
                    m_QTFuncCode.Add(item);

                    // Children whose parent code is not in listParent never appear, because the
                    // grouping is driven by the parent list.
                    var childList = listChild.Where(e => e.v_parent_no == item.v_no).ToList();
                    if (childList != null && childList.Count > 0)
                    {
                        foreach (var smallItem in childList)
                        {
                            // A child with code "0500" is passed to DeleteQtqx and left out of the
                            // list. Loading the modules therefore also triggers that call whenever
                            // such a child exists.
                            if (smallItem.v_no == "0500")
                            {
                                AuthorityManager.Instance.DeleteQtqx(smallItem.v_no);
                                continue;
                            }
                            OperAuthSubsetInfo singleChild = new OperAuthSubsetInfo();
                            singleChild.IsChecked = false;
                            singleChild.ChildFrontFuncCodeModel = smallItem;
                            single.ChildFuncCodeList.Add(singleChild);
                            m_QTFuncCode.Add(smallItem);
                        }
                    }
                    m_AllOperAuthInfoList.Add(single);
                }
                // The view gets a new collection holding the same module objects, so ticks made
                // through the view change the master entries directly.
                OperAuthInfoList = new ObservableCollection<OperAuthInfo>(m_AllOperAuthInfoList);
            }
            catch (Exception)
            {
            }
        }

        private void InitOperInfo1()
        {
            try
            {
                // The root is the first code whose parent is "00000000". Without one,
                // FrontCodeTypeTreeLists is left as an empty collection.
                sys_front_func_code itemFirst = AuthorityManager.Instance.GetQtqxList().Where(e => e.v_parent_no == "00000000").FirstOrDefault();
                List<sys_front_func_code> init = AuthorityManager.Instance.GetQtqxList();
                FrontCodeTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (itemFirst != null)
                {
                    TreeViewModel single = new TreeViewModel();
                    single.Name = itemFirst.v_name;
                    single.No = itemFirst.v_no;
                    single.Pk = itemFirst.pk;
                    single.TreeMode = itemFirst;
                    single.ChildList = new ObservableCollection<TreeViewModel>();
                    GetFrontFunction1(itemFirst, init, single);
                    FrontCodeTypeTreeLists.Add(single);
                    // Selects the root so the tree opens with it highlighted.
                    FrontCodeTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                var Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_QT), "Load InitOperInfo1 error" + Error, ex);
            }
        }

        private void GetFrontFunction1(sys_front_func_code etitityItem, List<sys_front_func_code> init, TreeViewModel singleinitTreeItem)
        {
            // Adds, depth-first, every code whose v_parent_no equals this item's v_no. Codes
            // "00000000" and "0500" are skipped together with everything beneath them.
            List<sys_front_func_code> listParentMode = init.Where(e => e.v_parent_no == etitityItem.v_no).ToList();
            foreach (var item in listParentMode)
            {
                if (item.v_no == "00000000" || item.v_no == "0500")
                {
                    continue;
                }
                TreeViewModel tmpSingle = new TreeViewModel();
                tmpSingle.Name = item.v_name;
                tmpSingle.No = item.v_no;
                tmpSingle.Pk = item.pk;
                tmpSingle.TreeMode = item;
                tmpSingle.ChildList = new ObservableCollection<TreeViewModel>();
                singleinitTreeItem.ChildList.Add(tmpSingle);
                GetFrontFunction1(item, init, tmpSingle);
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox Tag holds a function code. If that code is a root-level node, the new
            // state is copied down its subtree. Otherwise ShowNextTreeCheck searches for it from
            // the first root.
            CheckBox button = sender as CheckBox;
            if (button == null)
            {
                return;
            }
            string tagNo = button.Tag.ToString();
            //选中的checkBox
            bool IsChecked = button.IsChecked.Value;
            sys_front_func_code functionitem = AuthorityManager.Instance.GetQTModelByNo(tagNo);
            var toggledItem = FrontCodeTypeTreeLists.FirstOrDefault(e => e.No == tagNo);
            if (toggledItem == null)
            {
                //执行选择的父级
                var parentToggleItem = FrontCodeTypeTreeLists.FirstOrDefault();
                ShowNextTreeCheck(parentToggleItem, functionitem, IsChecked);
              
            }
            else
            {
                SelectPerforming(toggledItem, IsChecked);
            }
        }

        /// <summary>
        /// 编辑选中树的折叠状态和下级选择状态；
        /// </summary>
        /// <param name="TreeItem"></param>
        /// <param name="functionitem"></param>
        private void ShowNextTreeCheck(TreeViewModel TreeItem, sys_front_func_code functionitem,bool mycheck)
        {
            // Searches each level's direct children for the code, and descends into every child
            // when there is no match. At the node that matches, it copies the state to all
            // descendants and then calls ShowNextGetTreeCheck from the root to tick the ancestors.
            if (TreeItem == null)
            {
                return;
            }
            var getTreeCheck = TreeItem.ChildList.FirstOrDefault(e => e.No == functionitem.v_no);
            if (getTreeCheck == null)
            {
                foreach (var item in TreeItem.ChildList)
                {
                    ShowNextTreeCheck(item, functionitem, mycheck);
                }
                return;
            }

            SelectPerforming(getTreeCheck, mycheck);  //调用子级和折叠状态更改

            getTreeCheck = FrontCodeTypeTreeLists.FirstOrDefault();
            ShowNextGetTreeCheck(getTreeCheck, functionitem, mycheck);

        }

        /// <summary>
        /// 将下级的选择状态于选择的一致，
        /// </summary>
        /// <param name="TreeItem"></param>
        /// <param name="mycheck"></param>
        private void SelectPerforming(TreeViewModel TreeItem, bool mycheck)
        {
            // Sets only the descendants, not TreeItem itself, because the clicked checkbox already
            // holds the new state. The recursion goes to every depth.
            List<TreeViewModel> TreeChildList = TreeItem.ChildList.ToList();

            foreach (var item in TreeChildList)
            {

                item.IsChecked = mycheck;
                SelectPerforming(item, mycheck);
            }
        }


        /// <summary>
        /// 从树结构顶层开始找到对应的子级选中状态
        /// </summary>
        /// <param name="TreeItem"></param>
        /// <param name="functionitem"></param>
        /// <param name="mycheck"></param>
        private void ShowNextGetTreeCheck(TreeViewModel TreeItem, sys_front_func_code functionitem, bool mycheck)
        {
            // Ticks each ancestor when a node is ticked. It finds the node whose No equals the
            // item's parent code, ticks it, fetches that parent's model and starts again from the
            // root. For child C under P under G, this ticks P, then G, and stops when no node
            // carries the next parent code. Unticking never clears ancestors.
            if (!mycheck)
            {
                return;//未选中的话；证明在折叠状态
            }
            if (TreeItem == null)
            {
                return;
            }

            if (TreeItem.No != functionitem.v_parent_no)
            {
                foreach (var item in TreeItem.ChildList)
                {
                    ShowNextGetTreeCheck(item, functionitem, mycheck);
                }
            }
            else    //选中
            {
                TreeItem.IsChecked = true;

                sys_front_func_code parentfunctionitem = AuthorityManager.Instance.GetQTModelByNo(functionitem.v_parent_no);//找到父级功能
                ShowNextGetTreeCheck(FrontCodeTypeTreeLists.FirstOrDefault(),  parentfunctionitem,  mycheck);

            }
        }
        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            // Saving needs a selected operator.
            if (m_OperatorPk == 0)
            {
                MessageBoxHelper.ShowWarningMessage(LanauageManager.GetStringByKey("yghzgzzsc"), "");
                return;
            }
            List<sys_oper_auth> tmpOperaterAuthInfo = new List<sys_oper_auth>();
            List<string> myContains = new List<string>();
            // Gathers the code of every child across all modules and passes the whole list to
            // DeleteAuthorityByFunctionNo before the stored rows are read again.
            foreach (var item in m_AllOperAuthInfoList)
            {
                if (item.ChildFuncCodeList == null)
                {
                    continue;
                }
                foreach (var child in item.ChildFuncCodeList)
                {
                    myContains.Add(child.ChildFrontFuncCodeModel.v_no);
                }
            }
            AuthorityManager.Instance.DeleteAuthorityByFunctionNo(m_OperatorPk,myContains);
            // A null result becomes an empty list, so the lookups below never run on null.
            tmpOperaterAuthInfo = AuthorityManager.Instance.GetCzyQXList(m_OperatorPk) ?? new List<sys_oper_auth>();
            // Any module that is true or null needs the root marker row "00000000", which is added
            // when it is missing. When every module is false, an existing root marker row is
            // deleted.
            var firstCheckFunc = m_AllOperAuthInfoList.FirstOrDefault(e => e.IsChecked != false);
            if (firstCheckFunc == null)
            {
                 var deleteFirstFunc = tmpOperaterAuthInfo.FirstOrDefault(e => e.v_qx_no == "00000000");
                if (deleteFirstFunc != null)
                {
                    AuthorityManager.Instance.CzyQXDel(deleteFirstFunc.pk);
                }
            }
            else
            {
                var RootPerMiss = tmpOperaterAuthInfo.FirstOrDefault(e => e.v_qx_no == "00000000");
                if (RootPerMiss == null)
                {
                    sys_oper_auth single = new sys_oper_auth();
                    single.v_qx_no = "00000000";
                    single.t_create_time = DateTime.Now;
                    single.i_operator_pk = m_OperatorPk;
                    AuthorityManager.Instance.CzyQXAdd(single);
                }
            }

            // Works module by module against the snapshot read above. A false module has its own
            // row and any stored child rows deleted. A true or null module gets its row added if
            // missing, and each child row is added when ticked and missing or deleted when stored
            // but unticked. For example, a null module with A ticked and B unticked, and only the
            // root stored, gains its module row and A's row.
            foreach (var item in m_AllOperAuthInfoList)
            {
                if(item.IsChecked == false)
                {
                  
                    if (tmpOperaterAuthInfo != null && tmpOperaterAuthInfo.Count > 0)
                    {
                        var deleteData = tmpOperaterAuthInfo.FirstOrDefault(e => e.v_qx_no == item.FrontfuncCode.v_no);
                        if (deleteData != null)
                        {
                            AuthorityManager.Instance.CzyQXDel(deleteData.pk);
                        }
                        foreach (var items in item.ChildFuncCodeList)
                        {
                            var deleteDatas = tmpOperaterAuthInfo.FirstOrDefault(e => e.v_qx_no == items.ChildFrontFuncCodeModel.v_no);
                            if (deleteDatas != null)
                            {
                                AuthorityManager.Instance.CzyQXDel(deleteDatas.pk);
                            }
                        }
                    }
                }
                else
                {
                    // A root marker added above is not in this snapshot. This branch is taken only
                    // when the snapshot already held rows.
                    if (tmpOperaterAuthInfo != null && tmpOperaterAuthInfo.Count > 0)
                    {
                        var ExitDatas1 = tmpOperaterAuthInfo.FirstOrDefault(e => e.v_qx_no == item.FrontfuncCode.v_no);
                        if (ExitDatas1 == null)
                        {
                            sys_oper_auth saveOperauth1 = new sys_oper_auth();
                            saveOperauth1.v_qx_no = item.FrontfuncCode.v_no;
                            saveOperauth1.t_create_time = DateTime.Now;
                            saveOperauth1.i_operator_pk = m_OperatorPk;
                            AuthorityManager.Instance.CzyQXAdd(saveOperauth1);
                        }
                        foreach (var items in item.ChildFuncCodeList)
                        {
                            var ExitDatas = tmpOperaterAuthInfo.FirstOrDefault(e => e.v_qx_no == items.ChildFrontFuncCodeModel.v_no);
                            if (ExitDatas == null)
                            {
                                if (items.IsChecked)
                                {
                                    sys_oper_auth saveOperauth = new sys_oper_auth();
                                    saveOperauth.v_qx_no = items.ChildFrontFuncCodeModel.v_no;
                                    saveOperauth.t_create_time = DateTime.Now;
                                    saveOperauth.i_operator_pk = m_OperatorPk;
                                    AuthorityManager.Instance.CzyQXAdd(saveOperauth);
                                }
                            }
                            else
                            {
                                if (items.IsChecked == false)
                                {
                                    AuthorityManager.Instance.CzyQXDel(ExitDatas.pk);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With an empty snapshot nothing can be stored yet, so the module row and
                        // the ticked children's rows are added without any lookups.
                        sys_oper_auth saveOperauth = new sys_oper_auth();
                        saveOperauth.v_qx_no = item.FrontfuncCode.v_no;
                        saveOperauth.t_create_time = DateTime.Now;
                        saveOperauth.i_operator_pk = m_OperatorPk;
                        AuthorityManager.Instance.CzyQXAdd(saveOperauth);
                        foreach (var items in item.ChildFuncCodeList)
                        {
                            if (items.IsChecked)
                            {
                                saveOperauth = new sys_oper_auth();
                                saveOperauth.v_qx_no = items.ChildFrontFuncCodeModel.v_no;
                                saveOperauth.t_create_time = DateTime.Now;
                                saveOperauth.i_operator_pk = m_OperatorPk;
                                AuthorityManager.Instance.CzyQXAdd(saveOperauth);
                            }
                        }
                    }

                }
              
            }


            // After the confirmation and the system log entry, the ticks are reloaded from storage
            // so the view shows what was actually saved.
            MessageBoxHelper.ShowInfoMessage(LanauageManager.GetStringByKey("ygqxbccg"), "");
            string Message = string.Format(LanauageManager.GetStringByKey("xgyhqx"), m_CurrentOperator.v_name, m_CurrentOperator.v_no);
            SystemLogger.InsertLoggerToSystem(LanauageManager.GetStringByKey("xitonggli"), PublicVariables.CurrentUser.v_name + LanauageManager.GetStringByKey("tongguo") + Message, 0);
            InitOperCheck(m_OperatorPk);
        }


        /// <summary>
        /// 循环菜单树，找到所有选中的值
        /// </summary>
        /// <param name="TreeItem"></param>
        private void GetAllFrontTreeCheck(TreeViewModel TreeItem)
        {
            // Descends only through ticked children, adding each of their codes to m_ContainsNo1.
            // A ticked node under an unticked one is never reached, and TreeItem's own code is not
            // added.
            if (TreeItem == null)
            {
                return;
            }
            List<TreeViewModel> TreeChildList = TreeItem.ChildList.Where(e => e.IsChecked).ToList();

            foreach (var item in TreeChildList)
            {
                m_ContainsNo1.Add(item.No);
                GetAllFrontTreeCheck(item);
            }
        }

        private void DataGridOperatorInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridOperatorInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the operator reloads the ticks. When a real search text is present, rather
            // than the placeholder, the search is raised again because filtered entries copy each
            // module's IsChecked at filter time. Without this they would keep the previous
            // operator's module state.
            var item = DataGridOperatorInfo.SelectedItem as base_user_account;
            if (item != null)
            {
                m_CurrentOperator = item;
                m_OperatorPk = item.pk;
                InitOperCheck(item.pk);
                var tmpText = this.txtSearch.Text.Trim();
                if (!string.IsNullOrEmpty(tmpText) && tmpText != this.txtSearch.PlaceHolder)
                {
                    //查询
                    BtnSearch.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
            }
        }
        /// <summary>
        /// 循环菜单树，收集选中的节点
        /// </summary>
        /// <param name="TreeItem"></param>
        private void GetBrackTreeCheck(TreeViewModel TreeItem)
        {
            // Walks the tree the same way as GetAllFrontTreeCheck and appends to the same
            // m_ContainsNo1 list.
            if (TreeItem == null)
            {
                return;
            }
            List<TreeViewModel> parentTreeChildList = TreeItem.ChildList.Where(e => e.IsChecked).ToList();

            foreach (var item in parentTreeChildList)
            {
                m_ContainsNo1.Add(item.No);
                GetBrackTreeCheck(item);
            }
        }


        private void Print_OnClick(object sender, RoutedEventArgs e)
        {
            // Copies the current operator's rows to the operators chosen in OperatorListWindow. An
            // empty choice or a cancelled dialog leaves everything unchanged.
            if (m_OperatorPk == 0)
            {
                MessageBoxHelper.ShowWarningMessage(LanauageManager.GetStringByKey("yghzgzzsc"), "");
                return;
            }
            OperatorListWindow single = new OperatorListWindow();
            single.m_OperatorPk = m_OperatorPk;
            single.ShowDialog();
            if (single.m_SelectItemInfo == null || single.m_SelectItemInfo.Count == 0)
            {
                return;
            }
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {

                // The task only posts this work back to the dispatcher, so the database work runs
                // on the UI thread while the busy overlay is shown.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                  new Action(() =>
                  {
                      bool shouldShowMsg = false;
                      using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
                      {
                          using (var tran = conn.Database.BeginTransaction())
                          {
                              try
                              {
                                  // The source rows are read through AuthorityManager, outside
                                  // this transaction's context, before any delete.
                                  List<sys_oper_auth> myList = AuthorityManager.Instance.GetCzyQXList(this.m_OperatorPk);
                                  List<int> operatorPkList = new List<int>();
                                  foreach (var item in single.m_SelectItemInfo)
                                  {
                                      // The source operator is skipped if it was also chosen, so
                                      // its own rows are neither deleted nor copied onto itself.
                                      if (item.pk == m_OperatorPk)
                                      {
                                          continue;
                                      }
                                      operatorPkList.Add(item.pk);
                                  }
                                  List<string> vqxNoList = new List<string>();

                                  foreach (var item in m_QTFuncCode)
                                  {
                                      vqxNoList.Add(item.v_no);
                                  }
                                  //======开始删除操作
                                  var rrr = conn.sys_oper_auth.Where(e => e.i_operator_pk != m_OperatorPk && operatorPkList.Contains(e.i_operator_pk.Value) && vqxNoList.Contains(e.v_qx_no)).ToList();
                                  conn.BulkDelete(rrr);
                                  // Builds one new row per target operator and source row.
                                  List<sys_oper_auth> saveOperAuthInfo = CreateCopiedOperAuthList(myList, single.m_SelectItemInfo);
                                  conn.BulkInsert(saveOperAuthInfo);
                                  conn.SaveChanges();
                                  tran.Commit();
                                  shouldShowMsg = true;
                              }
                              catch (Exception ex)
                              {
                                  var Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                                  LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_QT), "Save operate Auth error" + Error, ex);
                                  // On failure the error is logged and the transaction rolled
                                  // back, so shouldShowMsg stays false and no message or log entry
                                  // is written.
                                  tran.Rollback();
                              }
                          }
                      }

                      if (shouldShowMsg)
                      {

                          MessageBoxHelper.ShowWarningMessage(LanauageManager.GetStringByKey("qdqxpgcg"), "");

                          string Message = string.Format(LanauageManager.GetStringByKey("xgyhqx"), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                          SystemLogger.InsertLoggerToSystem(LanauageManager.GetStringByKey("xitonggli"), Message, 0);
                      }
                      // Runs whether the copy succeeded or failed, so the overlay never stays up.
                      IsBusyVisibility = Visibility.Collapsed;
                  }));
            });

        }
        /// <summary>
        /// 需要赋值权限的操作员信息
        /// </summary>
        /// <param name="singleOperData"></param>
        /// <param name="operatorInfoAll"></param>
        /// <returns></returns>
        private List<sys_oper_auth> CreateCopiedOperAuthList(List<sys_oper_auth> singleOperData, List<OperatorItemInfo> operatorInfoAll)
        {
            // Returns null when the source operator has no rows. Otherwise it returns the cross
            // product: for example, two targets and three source rows give six rows, each carrying
            // the source code and a fresh creation time.
            List<sys_oper_auth> tmpSaverList = new List<sys_oper_auth>();
            if (singleOperData == null || singleOperData.Count == 0)
            {
                return null;
            }
            sys_oper_auth singal = null;
            foreach (var item in operatorInfoAll)
            {
                if (item.pk == m_OperatorPk)
                {
                    continue;
                }
                foreach (var smallItem in singleOperData)
                {
                    singal = new sys_oper_auth();
                    singal.i_operator_pk = item.pk;
                    singal.v_qx_no = smallItem.v_qx_no;
                    singal.t_create_time = DateTime.Now;
                    tmpSaverList.Add(singal);
                }
            }
            return tmpSaverList;
        }

        /// <summary>
        /// 将对应的权限选择状态反馈到checkbox(点击切换状态)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WrapPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on a module header toggles the whole group. A false or null module and all
            // its children become ticked, and a true module and all its children become cleared.
            // The Tag holds the module's code, which is looked up in the master list.
            var tag = sender as WrapPanel;
            if (tag == null)
            {
                return;
            }
            string tagout = tag.Tag.ToString();
            var tmpItem = m_AllOperAuthInfoList.FirstOrDefault(a => a.FrontfuncCode.v_no == tagout);

            if(tmpItem.IsChecked == false || tmpItem.IsChecked == null)
            {
                tmpItem.IsChecked = true;
                foreach (var item in tmpItem.ChildFuncCodeList)
                {
                    item.IsChecked = true;
                }
            }
            else if (tmpItem.IsChecked == true)
            {
                tmpItem.IsChecked = false;
                foreach (var item in tmpItem.ChildFuncCodeList)
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// wrap的ui是否隐藏的控制，OperAuthInfo .IsShow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WrapPanel1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Flips IsShow for the one module whose code is in the Tag. An unknown code does
            // nothing.
            var tag = sender as WrapPanel;
            if (tag == null)
            {
                return;
            }
            string tagout = tag.Tag.ToString();
            var tmpItem = m_AllOperAuthInfoList.FirstOrDefault(a => a.FrontfuncCode.v_no == tagout);
            if (tmpItem == null)
            {
                return;
            }
            if (tmpItem.IsShow == true)
            {
                tmpItem.IsShow = false;
            }
            else if (tmpItem.IsShow == false)
            {
                tmpItem.IsShow = true;
            }

        }

        /// <summary>
        /// checkbox显示序号权限的选择状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_Checked(object sender, RoutedEventArgs e)
        {
            // After a child is ticked (its Tag holds the child code), each module that contains
            // that code is recomputed: true if no child is left unticked, otherwise null. For
            // example, ticking B while its sibling A is unticked makes the module null.
            var checkBox = sender as FenteTia.Controls.CheckBoxs.ZenrarenCheckBox;
            if (checkBox == null)
            {
                return;
            }
            string tagoit =  checkBox.Tag.ToString();

            foreach (var item in m_AllOperAuthInfoList)
            {
                var returnChange = item.ChildFuncCodeList.FirstOrDefault(a => a.ChildFrontFuncCodeModel.v_no == tagoit);
                if (returnChange == null)
                {
                    continue;
                }
                var unreturnChange = item.ChildFuncCodeList.FirstOrDefault(a => a.IsChecked == false);

                if (unreturnChange == null)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = null;
                }
            }
        }

        /// <summary>
        /// checkbox隐藏序号权限的选择状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_UnChecked(object sender, RoutedEventArgs e)
        {
            // After a child is unticked, each module that contains that code becomes false if no
            // child is still ticked, and null otherwise. A missing Tag returns early.
            var checkBox = sender as FenteTia.Controls.CheckBoxs.ZenrarenCheckBox;
            if (checkBox == null || checkBox.Tag == null)
            {
                return;
            }
            string tagoit = checkBox.Tag.ToString();

            foreach (var item in m_AllOperAuthInfoList)
            {
                var returnChange = item.ChildFuncCodeList.FirstOrDefault(a => a.ChildFrontFuncCodeModel.v_no == tagoit);
                if (returnChange == null)
                {
                    continue;
                }
                var unreturnChange = item.ChildFuncCodeList.FirstOrDefault(a => a.IsChecked == true);

                if (unreturnChange == null)
                {
                    item.IsChecked = false;
                }
                else
                {
                    item.IsChecked = null;
                }
            }
        }

        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            // An empty text or the placeholder text shows the full master list again. Otherwise
            // only matching children are shown.
            var searchResult = this.txtSearch.Text.Trim();
            if (string.IsNullOrEmpty(searchResult) || searchResult == this.txtSearch.PlaceHolder)
            {
                this.OperAuthInfoList = new ObservableCollection<OperAuthInfo>(m_AllOperAuthInfoList);
            }
            else
            {
                // Filtering builds new module entries whose reduced child lists share the master
                // child items, so the master module list is not changed and ticks reach it.
                var queryResult = m_AllOperAuthInfoList;
                var afterQueryModelList = QueryModelList(searchResult, queryResult.ToList());
                this.OperAuthInfoList = new ObservableCollection<OperAuthInfo>(afterQueryModelList);
            }
        }
        /// <summary>
        /// 根据查询结果过滤权限列表
        /// </summary>
        /// <param name="searchResult"></param>
        /// <param name="operAuthInfos"></param>
        /// <returns></returns>
        private List<OperAuthInfo> QueryModelList(string searchResult, List<OperAuthInfo> operAuthInfos)
        {
            // Keeps, for each module, only the children whose v_name contains the text, using an
            // ordinal, case-sensitive match; module names themselves are not searched. A module
            // appears only if at least one child matches. For example, "Print" over children
            // "Print receipt" and "Refund" yields one entry holding only "Print receipt".
            List<OperAuthInfo> resultPrint = new List<OperAuthInfo>();
            foreach (var item in operAuthInfos)
            {
                OperAuthInfo single = null;
                if (item.ChildFuncCodeList != null)
                {
                    // Walks a snapshot of the child list while the matching children are gathered
                    // into the new entry.
                    foreach (var childItem in item.ChildFuncCodeList.ToList())
                    {
                        OperAuthSubsetInfo single1 = null;
                        if (childItem.ChildFrontFuncCodeModel.v_name.Contains(searchResult))
                        {
                            if (single == null)
                            {
                                // The new entry copies the module's fields, including IsChecked
                                // and IsShow, as they are at filter time. Later changes to the
                                // master module do not reach this copy.
                                single = new OperAuthInfo();
                                single.ChildFuncCodeList = new ObservableCollection<OperAuthSubsetInfo>();
                                single.FrontfuncCode = item.FrontfuncCode;
                                single.FuncCode = item.FuncCode;
                                single.IsChecked = item.IsChecked;
                                single.IsShow = item.IsShow;
                            }
                            // The child object itself is reused, not copied, so ticking it in the
                            // filtered view ticks the master child.
                            single1 = childItem;
                            single.ChildFuncCodeList.Add(single1);
                        }
                    }
                }

                if (single != null)
                {
                    resultPrint.Add(single);
                }
            }
            return resultPrint;
        }
    }
}

#pragma warning restore 1591

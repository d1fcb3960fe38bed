/*
 * Lets the user pick an operator from a grid, edit which front-end function codes that operator
 * holds, then save the result or copy it to other operators. WindowBase_Loaded runs the manager's
 * initialisation on a worker task. It then posts LoadTreeView and LoadOp to the dispatcher:
 * LoadTreeView builds OperAuthInfoList as parent rows that each hold child rows, and LoadOp binds
 * the accounts. Selecting an operator runs InitCodeType, which checks child rows from that
 * operator's sys_oper_auth records and gives each parent a tri-state value. BtnSave_Click compares
 * the checkboxes with the stored records and adds or deletes through AuthorityManager, while
 * BtnPrint_Click replaces other operators' RF01 records inside one database transaction. A
 * separate recursive tree (FrontCodeTypeTreeLists) of RF01 codes has its own check propagation,
 * and the shared _IsChecked flag stops InitCodeType's programmatic master-checkbox change from
 * cascading to every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using QuaviNex.Log;
using GarviTro;
using ElmeVia.Models.Model;
using GarviTro.BLL.SystemManagement;
using System.Collections.ObjectModel;
using GarviTro.BLL.Login;
using FenteTia.Controls.DataGrids;
using System.Windows.Threading;
using FenteTia.Controls.CheckBoxs;
using VeltaVia.Modules;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Authority
{
	/// <summary>
	/// Interaction logic for AuthorityManagerWindow_KF.xaml
	/// </summary>
	public partial class AuthorityManagerWindow_KF : WindowBase
	{
        /// <summary>
        /// Busy state raised with change notification; set Visible in the constructor and in
        /// BtnPrint_Click, and set Collapsed when the work each of them dispatches has finished.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Parent rows of the rights panel, each carrying its child function rows in
        /// ChildFuncCodeList. Every check, expand and save operation in this window reads or writes
        /// through this collection, so LoadTreeView must fill it before InitCodeType applies an
        /// operator's rights.
        /// </summary>
        public ObservableCollection<OperAuthInfo> OperAuthInfoList
        {
            get
            {
                return _OperAuthInfoList;
            }
            set
            {
                _OperAuthInfoList = value;
                OnPropertyChanged("OperAuthInfoList");
            }
        }
        public AuthorityManagerWindow_KF()
		{
            InitializeComponent();
            // Stays visible until the load posted from WindowBase_Loaded ends.
            IsBusyVisibility = Visibility.Visible;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Wheel input over the list box is forwarded so it can also scroll an enclosing
            // container.
            UseTheScrollViewerScrolling(listBoxTable);
        }
        /// <summary>
        /// Hooks PreviewMouseWheel on the element. Each wheel movement is copied (device, timestamp
        /// and delta) into a new MouseWheel event that is raised from the element itself, so it
        /// bubbles to the element's ancestors. The original event is not marked handled, and any
        /// exception while raising is swallowed.
        /// </summary>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            fElement.PreviewMouseWheel += (ss, ee) =>
            {
                try
                {
                    System.Windows.Input.MouseWheelEventArgs eventArg = new System.Windows.Input.MouseWheelEventArgs(ee.MouseDevice, ee.Timestamp, ee.Delta);
                    eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                    eventArg.Source = ss;
                    fElement.RaiseEvent(eventArg);
                }
                catch
                { }
            };
        }

        /// <summary>
        /// Primary key of the selected operator; 0 means no operator is selected, and both
        /// BtnSave_Click and BtnPrint_Click refuse to run in that case.
        /// </summary>
        int _i_operator_pk = 0;
        /// <summary>
        /// Selected account; here it supplies only the name and number written to the system log
        /// after a save.
        /// </summary>
        base_user_account mBaseUserAccontModel = new base_user_account();

        /// <summary>
        /// Receives function numbers appended by DealCheckTreeView and DealCopyFrontTreeView;
        /// nothing in this class clears it, so repeated calls keep appending.
        /// </summary>
        List<string> listForChild = new List<string>();
        /// <summary>
        /// Current operator's numbers that are RF00 or start with RF01, rebuilt by
        /// GetAuthorityByOperPk; TraverseTree and DealChildNode check each tree node's No against
        /// it.
        /// </summary>
        List<string> listForParent = new List<string>();

        /// <summary>
        /// Accounts bound as the operator grid's items source.
        /// </summary>
        List<base_user_account> mlistBaseUserAccont = new List<base_user_account>();

        Visibility _IsBusyVisibility;
        ObservableCollection<OperAuthInfo> _OperAuthInfoList = new ObservableCollection<OperAuthInfo>();
        /// <summary>
        /// The sys_oper_auth records behind listForParent, refilled alongside it in
        /// GetAuthorityByOperPk.
        /// </summary>
        public List<sys_oper_auth> SaveOperAuthList = new List<sys_oper_auth>();
        ObservableCollection<TreeViewModel> _FrontCodeTypeTreeLists;

        /// <summary>
        /// Runs on the worker task started in WindowBase_Loaded, before any list is read, so it
        /// must not touch UI elements.
        /// </summary>
        void Init_User_Authority()
        {
            GarviTro.BLL.SystemManagement.AuthorityManager.Instance.InitFrontAuthority();
        }

        /// <summary>
        /// Root nodes of the recursive function tree built by LoadData; FindAndCheckNode and
        /// CheckParentNode start their searches from its first node.
        /// </summary>
        public ObservableCollection<TreeViewModel> FrontCodeTypeTreeLists
        {
            get
            {
                return _FrontCodeTypeTreeLists;
            }

            set
            {
                _FrontCodeTypeTreeLists = value;
                OnPropertyChanged("FrontCodeTypeTreeLists");
            }
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached before LoadOp runs, so InitCodeType's programmatic changes to
            // these boxes reach them; _IsChecked keeps the select box's handlers from acting on
            // that change.
            ZenrarenCheckBoxSelect.Checked += new RoutedEventHandler(MyZenrarenCheckBoxSelect_Checked);
            ZenrarenCheckBoxSelect.Unchecked += new RoutedEventHandler(MyZenrarenCheckBoxSelect_Unchecked);

            ZenrarenCheckBoxUnfoldOrShrink.Checked += new RoutedEventHandler(MyZenrarenCheckBoxUnfoldOrShrink_Checked);
            ZenrarenCheckBoxUnfoldOrShrink.Unchecked += new RoutedEventHandler(MyZenrarenCheckBoxUnfoldOrShrink_Unchecked);

            // Initialisation runs off the UI thread; the rest is posted back because it fills
            // bound collections and the grid. LoadTreeView must come before LoadOp, since LoadOp's
            // InitCodeType marks the rows LoadTreeView creates.
            Task.Factory.StartNew(() => 
            {
                Init_User_Authority();
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    LoadTreeView();
                    LoadOp();
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });  
        }

        /// <summary>
        /// Collapses every parent row; its counterpart below expands them all.
        /// </summary>
        void MyZenrarenCheckBoxUnfoldOrShrink_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                item.IsShow = false;
            }
        }

        void MyZenrarenCheckBoxUnfoldOrShrink_Checked(object sender, RoutedEventArgs e)
        {
            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                item.IsShow = true;
            }
        }

        /// <summary>
        /// Gate shared with InitCodeType: InitCodeType sets it false before changing the master box
        /// and true when finished. A select handler that finds it false only re-arms it, so one
        /// programmatic change is absorbed instead of overwriting every row.
        /// </summary>
        bool _IsChecked = false;

        /// <summary>
        /// When the gate is armed, unchecking the master box clears every parent and every child.
        /// </summary>
        void MyZenrarenCheckBoxSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!_IsChecked)
            {
                _IsChecked = true;
                return;
            }
            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                item.IsChecked = false;
                foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                {
                    itemInfo.IsChecked = false;
                }
            }
        }

        void MyZenrarenCheckBoxSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Same gate as the unchecked handler; an armed gate means the user checked the box, so
            // every parent and child becomes checked.
            if (!_IsChecked)
            {
                _IsChecked = true;
                return;
            }
            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                item.IsChecked = true;
                foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                {
                    itemInfo.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Binds all accounts to the grid, selects the first one and loads its rights. When there
        /// are no accounts the grid is left unbound and _i_operator_pk stays 0, so save and copy
        /// will refuse to run.
        /// </summary>
        void LoadOp()
        {
            try
            {
                mlistBaseUserAccont = LoginManager.Instance.GetModelList();
                if (mlistBaseUserAccont == null || mlistBaseUserAccont.Count == 0)
                { return; }
                DataGridOperatorInfo.AutoGenerateColumns = false;
                DataGridOperatorInfo.ItemsSource = mlistBaseUserAccont;
                DataGridOperatorInfo.SelectedIndex = 0;

                base_user_account info = DataGridOperatorInfo.SelectedItem as base_user_account;
                if (info != null)
                {
                    mBaseUserAccontModel = info;
                    _i_operator_pk = info.pk;

                    InitCodeType(info.pk);
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one; the full exception is
                // still passed to the log.
                string temper = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_KF), "操作员信息加载异常:" + temper, ex);

            }
        }

        /// <summary>
        /// Applies an operator's stored rights to OperAuthInfoList and the two master boxes.
        /// Children come straight from the records, parents are derived from their children, and
        /// the master boxes are derived from the parents. Any exception is swallowed.
        /// </summary>
        void InitCodeType(int i_operator_pk)
        {
            try
            {
                // Disarms the gate so the master-box change below is absorbed by its handler
                // rather than cascading.
                _IsChecked = false;
                List<sys_oper_auth> resultList = new List<sys_oper_auth>();
                List<sys_oper_auth> list = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(i_operator_pk);
                // Every returned record is copied into resultList.
                if (list != null && list.Count > 0)//过来数据
                {
                    foreach (sys_oper_auth item in list)
                    {
                        string temp = item.v_qx_no.Length >= 2 ? item.v_qx_no.Substring(0, 2) : item.v_qx_no;
                        resultList.Add(item);
                    }
                }
                List<sys_front_func_code> mlistQtqx = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.getQtqxParentLevelList();
                // No stored rights: every row is unchecked, the master box is turned off, and
                // checking the unfold box expands every row through its handler whenever that
                // value actually changes.
                if (resultList == null || resultList.Count == 0)
                {
                    ZenrarenCheckBoxSelect.IsChecked = false;
                    ZenrarenCheckBoxUnfoldOrShrink.IsChecked = true;

                    foreach (OperAuthInfo item in OperAuthInfoList)
                    {
                        item.IsChecked = false;
                        foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                        {
                            itemInfo.IsChecked = false;
                        }
                    }
                }
                else
                {
                    List<sys_oper_auth> tempList = resultList.Where(e => e.v_qx_no != "RF00" || e.v_qx_no != "RF0102").ToList();
                    if (tempList == null || tempList.Count == 0)
                    {
                        foreach (OperAuthInfo item in OperAuthInfoList)
                        {
                            item.IsChecked = false;
                            foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                            {
                                itemInfo.IsChecked = false;
                            }
                        }
                    }
                    else
                    {
                        // A child is checked exactly when the operator holds a record with its
                        // function number.
                        foreach (OperAuthInfo item in OperAuthInfoList)
                        {
                            foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                            {
                                sys_oper_auth oper_auth = tempList.FirstOrDefault(e => e.v_qx_no == itemInfo.ChildFrontFuncCodeModel.v_no);
                                if (oper_auth != null)
                                {
                                    itemInfo.IsChecked = true;
                                }
                                else
                                {
                                    itemInfo.IsChecked = false;
                                }
                            }
                            // Parent state comes from its children: none checked gives false, a
                            // mix gives null (partial), all checked gives true. For example,
                            // children {checked, unchecked} give null and {checked, checked} give
                            // true. A parent with no children has no checked child and so becomes
                            // false.
                            var itemInfoIn = item.ChildFuncCodeList.FirstOrDefault(e => e.IsChecked == true);
                            var itemInfoNo = item.ChildFuncCodeList.FirstOrDefault(e => e.IsChecked == false);
                            if (itemInfoIn == null)
                            {
                                item.IsChecked = false;
                            }
                            else if (itemInfoNo != null && itemInfoIn != null)
                            {
                                item.IsChecked = null;
                            }
                            else if (itemInfoNo == null)
                            {
                                item.IsChecked = true;
                            }
                        }
                    }

                    // The master box is on when at least one parent is fully or partly checked.
                    var itemExistIfn = OperAuthInfoList.FirstOrDefault(e => e.IsChecked == true || e.IsChecked == null);
                    if (itemExistIfn != null)
                    {
                        ZenrarenCheckBoxSelect.IsChecked = true;
                    }
                    else
                    {
                        ZenrarenCheckBoxSelect.IsChecked = false;
                    }


                    // The unfold box is on only when no parent row is collapsed.
                    var itemExistIfn2 = OperAuthInfoList.FirstOrDefault(e => e.IsShow == false);
                    if (itemExistIfn2 == null)
                    {
                        ZenrarenCheckBoxUnfoldOrShrink.IsChecked = true;
                    }
                    else
                    {
                        ZenrarenCheckBoxUnfoldOrShrink.IsChecked = false;
                    }

                }

                // Re-arms the gate so later user clicks on the master box cascade normally.
                _IsChecked = true;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Fills listForParent and SaveOperAuthList with the operator's RF00 and RF01 records, then
        /// sets the tree's check marks from them, starting at the first root node.
        /// </summary>
        void GetAuthorityByOperPk(int i_operator_pk)
        {
            try
            {
                // Both lists are rebuilt on every call, so a previous operator's numbers never
                // carry over.
                listForParent.Clear();
                SaveOperAuthList.Clear();
                TreeViewModel tvModel = FrontCodeTypeTreeLists.FirstOrDefault();
                if (tvModel == null) return;
                List<sys_oper_auth> list = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(i_operator_pk);
                if (list == null || list.Count == 0)
                {
                    tvModel.IsChecked = false;
                    TraverseTree(tvModel);
                }

                string temp = "";
                string temp2 = "";
                foreach (sys_oper_auth item in list)
                {
                    temp = item.v_qx_no.Substring(0, 2);//截取前两个字符
                    temp2 = item.v_qx_no.Substring(0, 4);
                    // The two tests together keep numbers whose first four characters are RF01,
                    // plus RF00 itself; other records affect neither list.
                    if ((temp == "RF" && temp2 == "RF01") || item.v_qx_no == "RF00")//2级菜单
                    {
                        listForParent.Add(item.v_qx_no);
                        SaveOperAuthList.Add(item);
                    }
                }

                // The root is checked only when its own number is held; TraverseTree then sets
                // every descendant by the same membership test.
                if (listForParent.Contains(tvModel.No))
                {
                    tvModel.IsChecked = true;
                    TraverseTree(tvModel);
                }
                else
                {
                    tvModel.IsChecked = false;
                    TraverseTree(tvModel);
                }
            }
            catch (Exception ex)
            {
                string temper = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_KF), "加载当前字典权限异常" + temper, ex);

            }
        }

        /// <summary>
        /// Walks the subtree recursively and sets each descendant's check to whether its No is in
        /// listForParent; with listForParent empty, every descendant becomes unchecked. The node
        /// passed in is left unchanged.
        /// </summary>
        void DealChildNode(TreeViewModel tvModel)
        {
            List<TreeViewModel> treeViewModelList = tvModel.ChildList.ToList();
            if (treeViewModelList == null || treeViewModelList.Count == 0) return;
            foreach (TreeViewModel item in treeViewModelList)
            {
                if (listForParent == null || listForParent.Count == 0)
                {
                    item.IsChecked = false;
                    DealChildNode(item);
                }
                else if (listForParent.Contains(item.No) == true)
                {
                    item.IsChecked = true;
                    DealChildNode(item);
                }
                else
                {
                    item.IsChecked = false;
                    DealChildNode(item);
                }
            }
        }


        /// <summary>
        /// Same membership rule as DealChildNode, and the one GetAuthorityByOperPk uses: each
        /// descendant is checked when its No is in listForParent, and recursion continues under
        /// every child whatever its state.
        /// </summary>
        void TraverseTree(TreeViewModel tvModel)
        {
            List<TreeViewModel> treeViewModelList = tvModel.ChildList.ToList();
            if (treeViewModelList == null || treeViewModelList.Count == 0) return;
            foreach (TreeViewModel item in treeViewModelList)
            {
                if (listForParent == null || listForParent.Count == 0)
                {
                    item.IsChecked = false;
                    TraverseTree(item);
                }
                else if (listForParent.Contains(item.No) == true)
                {
                    item.IsChecked = true;
                    TraverseTree(item);
                }
                else
                {
                    item.IsChecked = false;
                    TraverseTree(item);
                }
            }
        }

        private void DataGridOperatorInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that is not a base_user_account, such as null, is ignored, so the
            // previously chosen operator stays current.
            base_user_account info = DataGridOperatorInfo.SelectedItem as base_user_account;
            if (info != null)
            {
                mBaseUserAccontModel = info;
                _i_operator_pk = info.pk;

                InitCodeType(info.pk);
            }
        }

        void LoadTreeView()
        {
            try
            {
                // Cleared first; if either source list comes back empty, the early returns below
                // leave the panel with no rows.
                OperAuthInfoList.Clear();
                // Parent-level codes are filtered on v_no; the full code list supplies their
                // children.
                List<sys_front_func_code> mlistQtqx = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.getQtqxParentLevelList().Where(e => e.v_no == "").ToList();
                List<sys_front_func_code> mlistQtqx2 = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList();

                if (mlistQtqx == null || mlistQtqx.Count == 0)
                {
                    return;
                }
                if (mlistQtqx2 == null || mlistQtqx2.Count == 0)
                {
                    return;
                }

                foreach (sys_front_func_code item in mlistQtqx)
                {
                    // Each new parent row starts unchecked and expanded; InitCodeType sets the
                    // real states afterwards.
                    OperAuthInfo operinfo = new OperAuthInfo();
                    operinfo.FrontfuncCode = item;
                    operinfo.IsChecked = false;
                    operinfo.IsShow = true;
                    // Children are the codes whose v_parent_no equals this parent's v_no; a parent
                    // with none still gets a row with an empty child list.
                    List<sys_front_func_code> tempList = mlistQtqx2.Where(e => e.v_parent_no == item.v_no).ToList();
                    if (tempList != null && tempList.Count > 0)
                    {
                        foreach (sys_front_func_code itemInfo in tempList)
                        {
                            OperAuthSubsetInfo operInfo = new OperAuthSubsetInfo();
                            operInfo.IsChecked = false;
                            operInfo.ChildFrontFuncCodeModel = itemInfo;
                            operinfo.ChildFuncCodeList.Add(operInfo);
                        }
                    }
                    OperAuthInfoList.Add(operinfo);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Builds FrontCodeTypeTreeLists with a single root: the first code whose v_parent_no is
        /// empty. GetNextLv adds that root's RF01 descendants, and the root is marked selected. If
        /// no such code exists, the collection is left empty.
        /// </summary>
        void LoadData()
        {
            try
            {
                sys_front_func_code sys_front_func_code_model = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList().Where(e => e.v_parent_no == "").FirstOrDefault();
                List<sys_front_func_code> list = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList();
                // A new collection is assigned rather than the old one cleared, so the property
                // raises a change notification for the replacement.
                FrontCodeTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (sys_front_func_code_model != null)
                {
                    TreeViewModel tvModel = new TreeViewModel();
                    tvModel.Name = sys_front_func_code_model.v_name;
                    tvModel.No = sys_front_func_code_model.v_no;
                    tvModel.Pk = sys_front_func_code_model.pk;
                    tvModel.TreeMode = sys_front_func_code_model;
                    tvModel.ChildList = new ObservableCollection<TreeViewModel>();

                    GetNextLv(sys_front_func_code_model, list, tvModel);
                    FrontCodeTypeTreeLists.Add(tvModel);


                    FrontCodeTypeTreeLists.FirstOrDefault().IsSelected = true;
                }

            }
            catch (Exception ex)
            {
                string temper = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_KF), "权限模块加载异常" + temper, ex);
            }
        }

        /// <summary>
        /// 权限模块层次递归
        /// </summary>
        /// <param name="sys_code_type_model"></param>
        /// <param name="sys_code_type"></param>
        /// <param name="tree"></param>
        private void GetNextLv(sys_front_func_code sys_code_type_model, List<sys_front_func_code> sys_code_type, TreeViewModel tree)
        {
            // Children of a node are the codes whose v_parent_no equals its v_no. Only those whose
            // first four characters are RF01 are added, and a skipped code's whole subtree is
            // skipped with it. Recursion depth equals tree depth.
            List<sys_front_func_code> sys_code_type_tree_list = sys_code_type.Where(e => e.v_parent_no == sys_code_type_model.v_no).ToList();

            foreach (sys_front_func_code item in sys_code_type_tree_list)
            {
                if (item.v_no.Substring(0, 4) != "RF01")
                {
                    continue;
                }

                TreeViewModel tvModel = new TreeViewModel();
                tvModel.Name = item.v_name;
                tvModel.No = item.v_no;
                tvModel.Pk = item.pk;
                tvModel.TreeMode = item;
                tvModel.ChildList = new ObservableCollection<TreeViewModel>();

                tree.ChildList.Add(tvModel);

                GetNextLv(item, sys_code_type, tvModel);
            }
        }

        /// <summary>
        /// The checkbox Tag carries a function number. If it names a root node, only that node's
        /// descendants are set. Otherwise the node is searched for under the first root, its
        /// descendants are set, and a check also propagates up to its ancestors.
        /// </summary>
        private void CheckBoxTree_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null) return;
            string noStr = checkBox.Tag.ToString();
            bool isChecked = checkBox.IsChecked.Value;
            sys_front_func_code funcCode = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetQTModelByNo(noStr);
            TreeViewModel tvModel = FrontCodeTypeTreeLists.FirstOrDefault(e1 => e1.No == noStr);
            if (tvModel == null)
            {
                tvModel = FrontCodeTypeTreeLists.FirstOrDefault();
                FindAndCheckNode(tvModel, funcCode, isChecked);
            }
            else
            {
                SetChildChecked(tvModel, isChecked);
            }
        }

        /// <summary>
        /// Depth-first search below tvModel for the child whose No matches funcCode; a match has
        /// its descendants set, then the ancestor update starts again from the first root.
        /// </summary>
        void FindAndCheckNode(TreeViewModel tvModel, sys_front_func_code funcCode, bool isChecked)
        {
            if (tvModel == null) return;
            TreeViewModel childModel = tvModel.ChildList.FirstOrDefault(e => e.No == funcCode.v_no);
            if (childModel == null)
            {
                foreach (TreeViewModel item in tvModel.ChildList)
                {
                    FindAndCheckNode(item, funcCode, isChecked);
                }
            }
            else
            {
                SetChildChecked(childModel, isChecked);
                childModel = FrontCodeTypeTreeLists.FirstOrDefault();
                CheckParentNode(childModel, funcCode, isChecked);
            }
        }

        /// <summary>
        /// Sets every descendant of tvModel, but not tvModel itself, to isChecked.
        /// </summary>
        void SetChildChecked(TreeViewModel tvModel, bool isChecked)
        {
            List<TreeViewModel> treeViewModelList = tvModel.ChildList.ToList();
            foreach (TreeViewModel item in treeViewModelList)
            {
                item.IsChecked = isChecked;
                SetChildChecked(item, isChecked);
            }
        }

        /// <summary>
        /// Used only for checking; unchecking never changes ancestors. It searches from the given
        /// node for the one whose No equals funcCode's parent number, checks that node, then
        /// repeats from the root with the parent's own code. For example, checking C under B under
        /// A checks B and then A, and the climb stops once no node carries the next parent number.
        /// </summary>
        void CheckParentNode(TreeViewModel tvModel, sys_front_func_code funcCode, bool isChecked)
        {
            if (!isChecked) return;
            if (tvModel == null) return;
            if (tvModel.No != funcCode.v_parent_no)
            {
                foreach (TreeViewModel item in tvModel.ChildList)
                {
                    CheckParentNode(item, funcCode, isChecked);
                }
            }
            else
            {
                tvModel.IsChecked = true;
                sys_front_func_code parentCode = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetQTModelByNo(funcCode.v_parent_no);
                CheckParentNode(FrontCodeTypeTreeLists.FirstOrDefault(), parentCode, isChecked);
            }
        }


        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written until an operator is selected.
            if (_i_operator_pk == 0)
            {
                MessageBoxHelper.ShowWarning("情先择操作员，谢谢！", "");
                return;
            }
            // Collects the function number of every child row, whatever its check state.
            List<sys_oper_auth> list = new List<sys_oper_auth>();
            List<string> listNo = new List<string>();
            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                if (item.ChildFuncCodeList != null)
                {
                    foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                    {
                        listNo.Add(itemInfo.ChildFrontFuncCodeModel.v_no);
                    }
                }
            }
            // Stored records for those child numbers are deleted through the manager before list
            // is read, and every add or delete below is decided against this list.
            GarviTro.BLL.SystemManagement.AuthorityManager.Instance.DeleteAuthorityByFunctionNo(_i_operator_pk, listNo);
            list = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(_i_operator_pk) ?? new List<sys_oper_auth>();

            // RF00 is kept in step with the panel as a whole: it is deleted when no parent is
            // checked or partial, and added when one is and the record is missing.
            OperAuthInfo operInfo = OperAuthInfoList.FirstOrDefault(e1 => e1.IsChecked != false);
            if (operInfo == null)
            {
                sys_oper_auth model = list.FirstOrDefault(e1 => e1.v_qx_no == "RF00");
                if (model != null)
                {
                    GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(model.pk);
                }
            }
            else
            {
                sys_oper_auth model = list.FirstOrDefault(e1 => e1.v_qx_no == "RF00");
                if (model == null)
                {
                    sys_oper_auth model_temp = new sys_oper_auth();
                    model_temp.v_qx_no = "RF00";
                    model_temp.t_create_time = DateTime.Now;
                    model_temp.i_operator_pk = _i_operator_pk;
                    GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(model_temp);
                }
            }

            // Per-parent comparison with the stored list. An unchecked parent has its own record
            // and any listed child records deleted. A checked or partial parent gets a missing
            // parent record added, each checked child without a record added, and each unchecked
            // child with a record deleted. For example, partial P with C1 checked and C2
            // unchecked: P is added if missing, C1 is added if missing, and C2 is deleted if
            // present.
            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                if (item.IsChecked == false)
                {
                    if (list != null && list.Count > 0)
                    {

                        //1级菜单
                        sys_oper_auth oper_auth = list.FirstOrDefault(e1 => e1.v_qx_no == item.FrontfuncCode.v_no);
                        if (oper_auth != null)
                        {
                            GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(oper_auth.pk);
                        }

                        //2级菜单
                        foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                        {
                            oper_auth = list.FirstOrDefault(e1 => e1.v_qx_no == itemInfo.ChildFrontFuncCodeModel.v_no);
                            if (oper_auth != null)
                            {
                                GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(oper_auth.pk);
                            }
                        }
                    }
                }
                else
                {

                    if (list != null && list.Count > 0)
                    {
                        sys_oper_auth oper_auth = list.FirstOrDefault(e1 => e1.v_qx_no == item.FrontfuncCode.v_no);
                        if (oper_auth == null)
                        {
                            sys_oper_auth model = new sys_oper_auth();
                            model.v_qx_no = item.FrontfuncCode.v_no;
                            model.t_create_time = DateTime.Now;
                            model.i_operator_pk = _i_operator_pk;
                            GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(model);
                        }

                        //2级菜单
                        foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                        {
                            oper_auth = list.FirstOrDefault(e1 => e1.v_qx_no == itemInfo.ChildFrontFuncCodeModel.v_no);
                            if (oper_auth == null)
                            {
                                if (itemInfo.IsChecked == true)
                                {
                                    sys_oper_auth model = new sys_oper_auth();

                                    model.v_qx_no = itemInfo.ChildFrontFuncCodeModel.v_no;
                                    model.t_create_time = DateTime.Now;
                                    model.i_operator_pk = _i_operator_pk;
                                    GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(model);
                                }
                            }
                            else
                            {
                                if (itemInfo.IsChecked == false)
                                {
                                    GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXDel(oper_auth.pk);
                                }
                            }
                        }
                    }
                    else
                    {

                        //1级菜单
                        sys_oper_auth model = new sys_oper_auth();
                        // No stored records at all: the parent record and a record for each
                        // checked child are added without lookups.
                        model.v_qx_no = item.FrontfuncCode.v_no;
                        model.t_create_time = DateTime.Now;
                        model.i_operator_pk = _i_operator_pk;
                        GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(model);

                        //2级菜单
                        foreach (OperAuthSubsetInfo itemInfo in item.ChildFuncCodeList)
                        {
                            if (itemInfo.IsChecked == true)
                            {
                                model = new sys_oper_auth();
                                model.v_qx_no = itemInfo.ChildFrontFuncCodeModel.v_no;
                                model.t_create_time = DateTime.Now;
                                model.i_operator_pk = _i_operator_pk;
                                GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CzyQXAdd(model);
                            }
                        }
                    }
                }
            }

            // The growl is shown and the log entry is written after the loop without inspecting
            // the manager calls' results.
            MessageBoxHelper.ShowGrowl("成功！", "");

            string content = string.Format("对{0}（编号：{1}）赋予权限操作", mBaseUserAccontModel.v_name, mBaseUserAccontModel.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.InsertLogger, PublicVariables.CurrentUser.v_name + "用户" + content, 0);

            // Reloads from storage so the panel shows what was actually saved.
            InitCodeType(_i_operator_pk);
        }

        /// <summary>
        /// Appends the No of every checked descendant to listForChild, depth-first; recursion
        /// continues only through checked nodes, so anything below an unchecked node is never
        /// visited.
        /// </summary>
        void DealCheckTreeView(TreeViewModel tvModel)
        {
            if (tvModel == null)
            { return; }
            List<TreeViewModel> tempLiat = tvModel.ChildList.Where(e => e.IsChecked == true).ToList();
            foreach (TreeViewModel itemInfo in tempLiat)
            {
                listForChild.Add(itemInfo.No);
                DealCheckTreeView(itemInfo);
            }
        }

        private void DataGridOperatorInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 处理前端权限复制
        /// </summary>
        /// <param name="tvModel"></param>
        private void DealCopyFrontTreeView(TreeViewModel tvModel)
        {
            // Same walk as DealCheckTreeView: appends the No of each checked descendant to
            // listForChild, descending only through checked nodes.
            if (tvModel == null)
            { return; }
            List<TreeViewModel> tempLiat = tvModel.ChildList.Where(e => e.IsChecked == true).ToList();
            foreach (TreeViewModel itemInfo in tempLiat)
            {
                listForChild.Add(itemInfo.No);
                DealCopyFrontTreeView(itemInfo);
            }
        }

        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Copying needs a source operator, so it requires a selection just as saving does.
            if (_i_operator_pk == 0)
            {
                MessageBoxHelper.ShowWarning("请先选择操作员，谢谢！", "");
                return;
            }

            // The dialog receives the source operator's key and, after it closes, exposes the
            // chosen target operators in m_SelectItemInfo; an empty or null selection ends here.
            OperatorListWindow operatorListWindow = new OperatorListWindow();
            operatorListWindow.m_OperatorPk = _i_operator_pk;
            operatorListWindow.ShowDialog();
            if (operatorListWindow.m_SelectItemInfo == null || operatorListWindow.m_SelectItemInfo.Count == 0)
            {
                return;
            }
            IsBusyVisibility = Visibility.Visible;

            // The task immediately posts the work back to the dispatcher at Background priority,
            // so the database work runs on the UI thread after the busy state can render.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
               {
                   bool isSuccess = false;
                   using (zenraren_vip_proEntitiesConn context = new zenraren_vip_proEntitiesConn())
                   {
                       using (var tran = context.Database.BeginTransaction())
                       {
                           try
                           {
                               // Targets exclude the source operator, so its own records are never
                               // deleted or duplicated here.
                               List<int> listOper = new List<int>();
                               List<sys_oper_auth> list = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetCzyQXList(_i_operator_pk);
                               foreach (OperatorItemInfo item in operatorListWindow.m_SelectItemInfo)
                               {
                                   if (item.pk == _i_operator_pk)
                                   {
                                       continue;
                                   }
                                   listOper.Add(item.pk);
                               }
                               // Removes the targets' records whose number contains RF01; any
                               // other records the targets hold are kept.
                               List<sys_oper_auth> tempList = context.sys_oper_auth.Where(e1 => e1.i_operator_pk != _i_operator_pk && listOper.Contains((int)e1.i_operator_pk)).ToList();
                               tempList = tempList.Where(e1 => e1.v_qx_no.Contains("RF01")).ToList();

                               context.BulkDelete(tempList);

                               // Inserts one copy of every source record for every target;
                               // deletion and insertion are committed together in one transaction.
                               List<sys_oper_auth> list_sys_oper_auth = this.AddSaveData(list, operatorListWindow.m_SelectItemInfo);
                               context.BulkInsert(list_sys_oper_auth);

                               context.SaveChanges();
                               tran.Commit();
                               isSuccess = true;
                           }
                           catch (Exception ex)
                           {
                               // On failure the transaction is rolled back, isSuccess stays false
                               // and no success message or system log entry is produced.
                               string temper = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                               LogHelper.WriteErrorLog(typeof(AuthorityManagerWindow_KF), "操作权限赋值异常:" + temper, ex);
                               tran.Rollback();
                           }
                       }
                   }
                   if (isSuccess)
                   {
                       MessageBoxHelper.ShowWarning("成功", "");

                       string content = string.Format("操作员【{0}（编号：{1}）】赋予权限操作", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                       SystemLogger.InsertLoggerToSystem(Constants.InsertLogger, content, 0);
                   }

                   // Collapsed whether the copy succeeded or failed.
                   IsBusyVisibility = Visibility.Collapsed;
               }));
           });

        }

        /// <summary>
        /// Builds the copy set as a cross product: for each target other than the current operator,
        /// one new record per source record with the same number and a fresh timestamp. For
        /// example, 3 source records and 2 targets give 6 records. Returns null when the source
        /// list is null or empty.
        /// </summary>
        List<sys_oper_auth> AddSaveData(List<sys_oper_auth> listOriginal, List<OperatorItemInfo> operatorItemInfoList)
        {
            List<sys_oper_auth> resultList = new List<sys_oper_auth>();
            if (listOriginal == null || listOriginal.Count == 0) return null;
            sys_oper_auth model = null;
            foreach (OperatorItemInfo item in operatorItemInfoList)
            {
                if (item.pk == _i_operator_pk) continue;
                foreach (sys_oper_auth itemInfo in listOriginal)
                {
                    model = new sys_oper_auth();
                    model.i_operator_pk = item.pk;
                    model.v_qx_no = itemInfo.v_qx_no;
                    model.t_create_time = DateTime.Now;
                    resultList.Add(model);
                }
            }
            return resultList;
        }


        /// <summary>
        /// Clicking a parent row's panel toggles the whole group: an unchecked or partial parent
        /// and all its children become checked, and a checked one becomes unchecked along with its
        /// children. The panel's Tag holds the parent's function number.
        /// </summary>
        private void border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WrapPanel fe = sender as WrapPanel;
            if (fe == null) return;
            string noStr = fe.Tag.ToString();

            OperAuthInfo itemModel = OperAuthInfoList.FirstOrDefault(e1 => e1.FrontfuncCode.v_no == noStr);
            if (itemModel.IsChecked == false || itemModel.IsChecked == null)
            {
                itemModel.IsChecked = true;
                foreach (OperAuthSubsetInfo itemInfo in itemModel.ChildFuncCodeList)
                {
                    itemInfo.IsChecked = true;
                }
            }
            else if (itemModel.IsChecked == true)
            {
                itemModel.IsChecked = false;
                foreach (OperAuthSubsetInfo itemInfo in itemModel.ChildFuncCodeList)
                {
                    itemInfo.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Clicking this panel flips the matching parent row between expanded and collapsed; an
        /// unknown number does nothing.
        /// </summary>
        private void border_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            WrapPanel fe = sender as WrapPanel;
            if (fe == null) return;
            string noStr = fe.Tag.ToString();

            OperAuthInfo itemModel = OperAuthInfoList.FirstOrDefault(e1 => e1.FrontfuncCode.v_no == noStr);
            if (itemModel == null) return;
            if (itemModel.IsShow == true)
            {
                itemModel.IsShow = false;
            }
            else if (itemModel.IsShow == false)
            {
                itemModel.IsShow = true;
            }
        }

        /// <summary>
        /// After a child checkbox is clicked, finds the parent row that owns the child number in
        /// the Tag and re-derives the parent's state: true when no child is unchecked, otherwise
        /// null (partial). This handler never sets the parent to false.
        /// </summary>
        private void ZenrarenXzjsqx_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox zenrarenCb = sender as ZenrarenCheckBox;
            if (zenrarenCb == null) return;
            string noStr = zenrarenCb.Tag.ToString();

            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                OperAuthSubsetInfo operinfo = item.ChildFuncCodeList.FirstOrDefault(e1 => e1.ChildFrontFuncCodeModel.v_no == noStr);
                if (operinfo == null) continue;
                OperAuthSubsetInfo existOperinfo = item.ChildFuncCodeList.FirstOrDefault(e1 => e1.IsChecked == false);
                if (existOperinfo == null)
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
        /// Counterpart of ZenrarenXzjsqx_Click: the owning parent becomes false when no child is
        /// checked and null (partial) otherwise, so this handler never sets it to true.
        /// </summary>
        private void ZenrarenQcjsqx_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox zenrarenCb = sender as ZenrarenCheckBox;
            if (zenrarenCb == null)
            {
                return;
            }
            string noStr = zenrarenCb.Tag.ToString();

            foreach (OperAuthInfo item in OperAuthInfoList)
            {
                OperAuthSubsetInfo operinfo = item.ChildFuncCodeList.FirstOrDefault(e1 => e1.ChildFrontFuncCodeModel.v_no == noStr);
                if (operinfo == null) continue;
                OperAuthSubsetInfo existOperinfo = item.ChildFuncCodeList.FirstOrDefault(e1 => e1.IsChecked == true);
                if (existOperinfo == null)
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
}

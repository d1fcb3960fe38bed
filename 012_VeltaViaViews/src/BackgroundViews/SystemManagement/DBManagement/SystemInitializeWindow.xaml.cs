/*
 * Runs a database initialization window in which the user ticks tables, grouped into named lists,
 * and clears their data after a password check and a confirmation. The window is its own
 * DataContext, so the XAML binds to TabelInitList and BackCodeTypeTreeLists, and each property
 * setter raises a change notification when a new collection replaces the old one. Group and table
 * checkboxes keep each other in step through the TableList.Checkeds and TableInfo.Selected flags.
 * A separate back-office authority tree, keyed by code numbers, is built recursively and cascades
 * its check state down to children and, when checking, up to ancestors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using VeltaVia.Modules.InitSysManager;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Modules.LogManager;
using GarviTro.Common;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement
{
    /// <summary>
    /// SystemInitializeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemInitializeWindow : WindowBase
    {
        #region 属性
        private ObservableCollection<TreeViewModel> backCodeTypeTreeLists;

        public ObservableCollection<TreeViewModel> BackCodeTypeTreeLists
        {
            get
            {
                return this.backCodeTypeTreeLists;
            }
            set
            {
                this.backCodeTypeTreeLists = value;
                // Raising the notification here matters because both the Loaded handler and a
                // successful initialization assign a whole new collection rather than editing the
                // existing one.
                base.OnPropertyChanged("BackCodeTypeTreeLists");
            }
        }

        private ObservableCollection<TableList> tabelInitList = new ObservableCollection<TableList>();

        public ObservableCollection<TableList> TabelInitList
        {
            get
            {
                return this.tabelInitList;
            }
            set
            {
                this.tabelInitList = value;
                base.OnPropertyChanged("TabelInitList");
            }
        }

        /// <summary>
        /// Holds the state of the most recently clicked group checkbox, written in Check_Clicked.
        /// </summary>
        private bool IsEnableSelectAll = true;



        #endregion


        
        #region 构造函数
       public SystemInitializeWindow()
       {
            InitializeComponent();

            // Setting the window itself as DataContext lets the XAML bind straight to the
            // collection properties declared above.
            this.DataContext = this;
            this.ShowMaximize = false;
            this.ShowMin = false;

            // Authority initialization runs in the constructor, before the Loaded event fills the
            // table list.
            WinLoad();

            UseTheScrollViewerScrolling(listBoxTable);
        }
        #endregion

        /// <summary>
        /// 处理listbox滚动动作
        /// </summary>
        /// <param name="fElement"></param>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            // Each wheel preview on the element raises a new MouseWheel event with the same
            // device, timestamp and delta on that same element, with the sender as Source. The
            // preview event is not marked handled, and any exception thrown while re-raising is
            // swallowed.
            fElement.PreviewMouseWheel += (s, e) =>
            {
                try
                {
                    var eventAgr = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventAgr.RoutedEvent = UIElement.MouseWheelEvent;
                    eventAgr.Source = s;
                    fElement.RaiseEvent(eventAgr);
                }
                catch
                {

                }
            };
        }

        #region 初始化加载数据
        /// <summary>
        /// 初始化后台权限
        /// </summary>
        private void WinLoad()
        {
            GarviTro.BLL.SystemManagement.AuthorityManager.Instance.InitBackgroundAuthority();
        }

        /// <summary>
        /// 初始化加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winSystemInitialize_Loaded(object sender, RoutedEventArgs e)
        {
            // The table groups are loaded only when the window fires Loaded; until then
            // TabelInitList is the empty collection created with the field.
            List<TableList> tbl = TableListManager.GetInitTableList();
            //表
            this.TabelInitList = new ObservableCollection<TableList>(tbl);
        }

        /// <summary>
        /// 后台权限列表
        /// </summary>
        private void BackCodeTypeTreeDataBind()
        {
            try
            {
                // The root is the first record whose v_parent_no is "00"; the same list is fetched
                // again below to find its descendants.
                sys_back_func_code parent = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetHtqxList()
                            .FirstOrDefault(item => item.v_parent_no == "00");

                List<sys_back_func_code> backCodeTypeList = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetHtqxList();

                // Only a single root node is ever added, so the tree has at most one top-level
                // entry; if no "00" record exists, the bound collection is left empty.
                BackCodeTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (parent != null)
                {
                    TreeViewModel t = new TreeViewModel();
                    t.Name = parent.v_name;
                    t.No = parent.v_no;
                    t.Pk = parent.pk;
                    t.TreeMode = parent;
                    t.ChildList = new ObservableCollection<TreeViewModel>();

                    RecursionTreeViewModel(parent, backCodeTypeList, t);
                    BackCodeTypeTreeLists.Add(t);

                    BackCodeTypeTreeLists.FirstOrDefault().IsSelected = true;
                }

            }
            catch (Exception ex)
            {
                // The inner exception's message is logged in preference to the outer one when
                // there is one.
                string innerMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(SystemInitializeWindow), "初始化权限树失败，" + innerMsg, ex);
            }
        }

        /// <summary>
        /// 递归生成tree
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="backCodeTypeList"></param>
        /// <param name="parentViewModel"></param>
        void RecursionTreeViewModel(sys_back_func_code parent, List<sys_back_func_code> backCodeTypeList, TreeViewModel parentViewModel)
        {
            // Depth-first construction: a record becomes a child when its v_parent_no equals the
            // parent's v_no, and children keep their order from the source list.
            var result = backCodeTypeList.Where(item => item.v_parent_no == parent.v_no).ToList();
            foreach (var item in result)
            {
                TreeViewModel t = new TreeViewModel();
                t.Name = item.v_name;
                t.No = item.v_no;
                t.Pk = item.pk;
                t.TreeMode = item;
                t.ChildList = new ObservableCollection<TreeViewModel>();
                parentViewModel.ChildList.Add(t);

                //递归 
                RecursionTreeViewModel(item, backCodeTypeList, t);
            }
        }
        #endregion

        void Tree_CheckBoxClick(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null) return;
            // The checkbox Tag carries the node's No, and IsChecked.Value assumes a two-state box.
            string tvNo = checkBox.Tag.ToString();
            bool treeStatus = checkBox.IsChecked.Value;

            sys_back_func_code data_model = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetHTModelByNo(tvNo);

            TreeViewModel rootNode = null;
            // Only the top-level node is matched here; if the clicked node is the root, just its
            // descendants are cascaded, otherwise the node is searched for beneath the root, which
            // also updates its ancestors.
            rootNode = BackCodeTypeTreeLists.FirstOrDefault(t => t.No == tvNo);
            if (rootNode == null)
            {
                rootNode = BackCodeTypeTreeLists.FirstOrDefault();
                RecursionTreeCheckedChange(rootNode, data_model, treeStatus);
            }
            else
            {
                RecursionTreeChecked(rootNode, treeStatus);
            }
        }

        /// <summary>
        /// 先根据父栏目来递归找子栏目【全选该栏目下,所有的子栏目】
        /// </summary>
        /// <param name="tvm"></param>
        void RecursionTreeCheckedChange(TreeViewModel tvm, sys_back_func_code childNode, bool treeViewGetVal)
        {
            if (tvm == null)
            {
            }
            else
            {
                // Only the direct children of tvm are compared; when none matches, the search
                // descends into each child in turn.
                var listItem = tvm.ChildList.FirstOrDefault(t => t.No == childNode.v_no);
                if (listItem == null)
                {
                    foreach (var item in tvm.ChildList)
                    {
                        RecursionTreeCheckedChange(item, childNode, treeViewGetVal);
                    }
                }
                else
                {
                    // Once found, all descendants of the clicked node take its state, and the
                    // ancestor walk then restarts from the root of the tree.
                    RecursionTreeChecked(listItem, treeViewGetVal);

                    listItem = BackCodeTypeTreeLists.FirstOrDefault();
                    RecursionCheckedTreeFromChildNode(listItem, childNode, treeViewGetVal);
                }
            }
        }

        /// <summary>
        /// 再根据子栏目找父栏目[只能全选]
        /// </summary>
        /// <param name="tvm"></param>
        void RecursionCheckedTreeFromChildNode(TreeViewModel tvm, sys_back_func_code childNode, bool treeViewGetVal)
        {
            // Unchecking a node leaves its ancestors unchanged; only checking propagates upward.
            if (treeViewGetVal == false)
            {
            }
            else
            {
                if (tvm == null)
                {
                    return;
                }
                else
                {
                    // Example: checking C, whose parent is B under root A, finds B here and checks
                    // it, then loads B's record and searches again from the root, this time
                    // finding A. The walk goes on while some node's No equals the sought parent
                    // number.
                    if (tvm.No == childNode.v_parent_no)  //如果找到了数据，修改该选择框值【因为上级栏目必须为被选中才能选择子栏目】
                    {
                        tvm.IsChecked = true;

                        //下一级
                        var data_model_new = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetHTModelByNo(childNode.v_parent_no);
                        RecursionCheckedTreeFromChildNode(BackCodeTypeTreeLists.FirstOrDefault(), data_model_new, treeViewGetVal);
                    }
                    else  //递归
                    {
                        foreach (var item in tvm.ChildList)
                        {
                            RecursionCheckedTreeFromChildNode(item, childNode, treeViewGetVal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 全选子级选框
        /// </summary>
        /// <param name="tvm"></param>
        /// <param name="s_bool"></param>
        void RecursionTreeChecked(TreeViewModel tvm, bool s_bool)
        {
            // The children are copied to a list before the loop, and every descendant at any depth
            // receives s_bool.
            List<TreeViewModel> tvmList = tvm.ChildList.ToList();
            foreach (var item in tvmList)
            {
                item.IsChecked = s_bool;
                RecursionTreeChecked(item, s_bool);
            }
        }

        void CheckBox_Click(object sender, RoutedEventArgs e)
        {


        }

        #region 初始化
        /// <summary>
        /// 数据库表选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Check_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox ckb = sender as ZenrarenCheckBox;
            if (ckb == null || ckb.Tag == null) return;
            bool t_bool = ckb.IsChecked.Value;
            string sTableName = ckb.Tag.ToString();

            //根据表名查找表对象
            TableList parentobj = null;
            foreach (var item in TabelInitList)
            {
                // The first group containing a table with this name is taken as its owner.
                TableInfo childObj = item.TabelList.Where(x => x.TableName == sTableName).FirstOrDefault();
                if (childObj != null)
                {
                    parentobj = item;
                    break;
                }
            }
            //验证查找到的对象是否为null 如果不为null 验证子对象是否全部为真，
            if (parentobj != null)
            {
                // The group is checked only if every table's Selected equals the clicked state and
                // that state is true. For example, with three tables of which two are selected,
                // checking the third checks the group; in every other case the group ends up
                // unchecked.
                bool b_f = true;
                foreach (var item in parentobj.TabelList)
                {
                    if (t_bool != item.Selected)
                    {
                        b_f = false;
                        break;
                    }
                }
                if (b_f)
                {
                    parentobj.Checkeds = t_bool;
                }
                else
                {
                    parentobj.Checkeds = false;
                }

            }
        }

        /// <summary>
        /// 全选父按钮【全选父对象里面的子对象】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Check_Clicked(object sender, RoutedEventArgs e)
        {
            CheckBox c = sender as CheckBox;
            bool cb = false;
            if (c != null && c.Tag != null)
            {
                cb = c.IsChecked.Value;
                IsEnableSelectAll = cb;
                // The group checkbox's Tag is expected to hold that group's List<TableInfo>; a
                // different Tag type leaves the tables untouched.
                List<TableInfo> t = c.Tag as List<TableInfo>;
                if (t != null)
                {
                    foreach (var item in t)
                    {
                        item.Selected = cb;
                    }
                }
            }
        }

        /// <summary>
        /// 数据库初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonsaveconfig_Click(object sender, RoutedEventArgs e)
        {
            // The typed password is compared with a value computed from DateTime.Now, so the
            // expected input depends on the local clock; a mismatch shows a message and returns
            // focus to the box.
            if (zenrarenInitPwd.Password != DateTime.Now.ToString("yyyyMMdd"))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("密码错误.", "提示!");
                zenrarenInitPwd.Focus();
            }
            else
            {
                List<string> tablist = new List<string>();
                foreach (var item in TabelInitList)
                {
                    foreach (var obj in item.TabelList)
                    {
                        if (obj.Selected)
                        {
                            // A table listed in more than one group is added to the list only
                            // once.
                            if (!tablist.Contains(obj.TableName))
                            {
                                tablist.Add(obj.TableName);
                            }
                        }
                    }
                }
                if (tablist == null || tablist.Count == 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请在列表中勾选需要初始化的表.", "提示!");
                    return;
                }
                bool isok = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion("确定要初始化所选表的数据吗,初始化后将不可恢复,是否继续?", "提示");
                if (!isok) return;
                //存储初始化的主表
                List<string> parentTable = null;
                // parentTable is filled through ref by the initialization call and then used to
                // choose which tables to sync; on failure nothing further happens and no message
                // is shown.
                isok = SystemDataManager.Instance.InitDataBaseFormTable(tablist, ref parentTable);
                if (isok)
                {
                    //同步后台修改数据
                    WebServiceManager.Instance.InitDataSync(DataBaseClearManager.Instance.GetTableList(parentTable));
                    // A failed database reconfiguration is logged but does not stop the success
                    // path that follows.
                    bool sqlConfigResult = MySqlHelper.UpdateDatabase(true);
                    if (!sqlConfigResult)
                    {
                        string op = string.Format("用户:{0}({1}) ,重新配置数据库失败!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("4020305", op, 0);
                    }

                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("数据库初始化成功.", "提示!");
                    zenrarenInitPwd.Text = "";
                    string oplog = string.Format("用户:{0}({1}) ,初始化数据库成功!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("4020305", oplog, 0);

                    // Reloading replaces the collection, which clears all current checkbox
                    // selections in the window.
                    List<TableList> tbl = TableListManager.GetInitTableList();
                    //表
                    this.TabelInitList = new ObservableCollection<TableList>(tbl);
                    // The member manager settings are written again only when that specific table
                    // was among the ones selected.
                    if (tablist.Contains("SYS_MemberManager"))
                    {
                        MemberManagerParameterSetting.InitAllMemberManagerSettingToDatabase();
                    }    
                }
            }
        }
        #endregion

    }
}

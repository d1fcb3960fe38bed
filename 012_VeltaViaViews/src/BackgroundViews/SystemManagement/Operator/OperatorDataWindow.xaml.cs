/*
 * Manages operator (staff) records in a maximized window that shows a department tree beside a
 * grid of operators, with buttons to add, edit, delete and reset passwords. On load, it first
 * makes sure a department with i_czy_flag 1 exists when operators exist, creating one and moving
 * every operator into it if none does. It then builds the tree from the department whose parent
 * number is "-1", refreshes the department and discount dictionaries in PublicVariables, and
 * fetches operators on a background task. m_CurrentDepartmentPK is the shared filter: tree
 * selection writes it, each operator reload reads it, and 0 means no filter. After dialogs report
 * a change, LoadDiscountList runs again, which refreshes the grid but does not rebuild the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using System.Threading.Tasks;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Operator
{
    /// <summary>
    /// OperatorDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OperatorDataWindow : WindowBase
    {
        #region Constructor and Member Variables

        /// <summary>
        /// Initializes a new instance of the <see cref="OperatorDataWindow"/> class.
        /// 构造函数
        /// </summary>
        public OperatorDataWindow()
        {
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WindowState = System.Windows.WindowState.Maximized;

            // Binding the window to itself lets the XAML bind straight to OperInfoDataLists,
            // DepartmentInfoTreeLists and IsBusyVisibility, whose setters raise OnPropertyChanged.
            DataContext = this;

            // Zero is the "all departments" value that LoadDiscountList treats as no filter.
            m_CurrentDepartmentPK = 0;
        }

        /// <summary>
        /// 当前员工选择的部门编号
        /// </summary>
        private int m_CurrentDepartmentPK;

        /// <summary>
        /// 员工列表
        /// </summary>
        private List<sys_oper_info> m_OperInfoDataLists;

        /// <summary>
        /// 部门树
        /// </summary>
        private ObservableCollection<TreeViewModel> m_DepartmentInfoTreeLists;

        /// <summary>
        /// 加载中遮罩是否显示
        /// </summary>
        private Visibility m_IsBusyVisibility;

        /// <summary>
        /// 员工列表
        /// </summary>
        public List<sys_oper_info> OperInfoDataLists
        {
            get { return m_OperInfoDataLists; }
            set
            {
                m_OperInfoDataLists = value;
                // Only replacing the whole list notifies the grid; List<T> raises no change
                // events, so editing items inside it would not refresh the view.
                OnPropertyChanged(nameof(OperInfoDataLists));
            }
        }

        /// <summary>
        /// 部门树
        /// </summary>
        public ObservableCollection<TreeViewModel> DepartmentInfoTreeLists
        {
            get { return m_DepartmentInfoTreeLists; }
            set
            {
                m_DepartmentInfoTreeLists = value;
                // The tree is replaced as a new collection on each build; nodes added to it
                // afterwards notify through ObservableCollection itself.
                OnPropertyChanged(nameof(DepartmentInfoTreeLists));
            }
        }

        /// <summary>
        /// 加载中遮罩是否显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return m_IsBusyVisibility; }
            set
            {
                // Also set from the background task in LoadDiscountList, both to show and to hide
                // the loading mask.
                m_IsBusyVisibility = value;
                OnPropertyChanged(nameof(IsBusyVisibility));
            }
        }

        #endregion

        #region Update UI

        /// <summary>
        /// UI 更新
        /// </summary>
        private void UpdateUI()
        {
            // Order matters: LoadOperInfo may create the default department and reassign
            // operators, so it runs first and the tree and operator list then both see that
            // change.
            LoadOperInfo();		//加载员工数据
            LoadDepartmentTree();	//加载部门树
            LoadDiscountList();		//加载折扣信息

        }
        #endregion


        #region Load Oper

        /// <summary>
        /// 加载业务员  加载部门
        /// </summary>
        private void LoadOperInfo()
        {
            // Nothing is done when there are no operators, and nothing is done when the department
            // list is null or empty.
            List<sys_oper_info> OperatorLists = OperatorManager.Instance.GetOperatorModelList();
            if (OperatorLists != null && OperatorLists.Count > 0)
            {
                List<base_department_info> departmentLists = DepartmentManager.Instance.GetDepartmentModelList();
                int departmentNo = 0;
                base_department_info departmentInfo = null;
                //将部门信息排序
                if (departmentLists != null && departmentLists.Count > 0)
                {
                    // Picks the department with the largest v_no so the new default store gets the
                    // next number. The order is by number, so "10" sorts above "9"; if the top
                    // v_no is not numeric, TryParse leaves 0 and the new number is 1.
                    departmentInfo = departmentLists.OrderByDescending(e => GarviTro.Common.DataExtensions.ConvertStringToInt(e.v_no)).FirstOrDefault();
                    // Example: with v_no values "3", "9" and "10", the top record is "10", so
                    // departmentNo becomes 10 and then 11 after the increment.
                    int.TryParse(departmentInfo.v_no, out departmentNo);
                    departmentNo += 1;
                    // Only departments flagged with i_czy_flag 1 count here; a default department
                    // is created only when none of them has that flag.
                    departmentLists = departmentLists.Where((base_department_info e) => e.i_czy_flag == 1).ToList();
                    if (departmentLists == null || departmentLists.Count == 0)
                    {
                        //添加第一个部门
                        base_department_info model = new base_department_info();
                        model.i_sort_num = 1;
                        model.t_create_time = DateTime.Now;
                        model.v_name = "第一门店";
                        model.v_no = departmentNo.ToString();
                        model.v_operater = PublicVariables.CurrentUser.v_name;
                        model.i_operater_pk = PublicVariables.CurrentUser.pk;
                        model.v_remark = "";
                        // A parent number of "-1" is the same marker LoadDepartmentTree uses to
                        // find the top of the tree.
                        model.v_parent_no = "-1";
                        model.i_czy_flag = 1;

                        // The department is saved locally first, then its number is sent to the
                        // web service.
                        DepartmentManager.Instance.AddDepartment(model);
                        WebServiceManager.Instance.AddDepartment(model.v_no);

                        // The list is read back so the stored pk of the flagged department is
                        // known before operators are pointed at it.
                        List<base_department_info> newDepartmentLists = DepartmentManager.Instance.GetDepartmentModelList();
                        base_department_info newDepartmentInfo = newDepartmentLists.FirstOrDefault(e => e.i_czy_flag == 1);
                        if (newDepartmentInfo != null)
                        {
                            // Every operator, whatever department it had, is moved into that
                            // department and saved one by one.
                            foreach (var item in OperatorLists)
                            {
                                item.i_xzbm_pk = newDepartmentInfo.pk;
                                OperatorManager.Instance.UpdateOperatorModel(item);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Load Department List

        /// <summary>
        /// 加载部门信息树
        /// </summary>
        private void LoadDepartmentTree()
        {
            try
            {
                // The root is the first department with parent number "-1". Its own i_czy_flag is
                // not checked, and the department list is read a second time on the next line.
                base_department_info topDepartmentModel = DepartmentManager.Instance.GetDepartmentModelList().Where(e => e.v_parent_no == "-1").FirstOrDefault();
                List<base_department_info> allDepartmentModels = DepartmentManager.Instance.GetDepartmentModelList();
                // The tree starts empty each time, so with no root department the view shows an
                // empty tree.
                DepartmentInfoTreeLists = new ObservableCollection<TreeViewModel>();
                if (topDepartmentModel != null)
                {
                    var topTreeViewModel = new TreeViewModel();
                    topTreeViewModel.Name = topDepartmentModel.v_name;
                    topTreeViewModel.No = topDepartmentModel.v_no;
                    topTreeViewModel.Pk = topDepartmentModel.pk;
                    topTreeViewModel.TreeMode = topDepartmentModel;
                    topTreeViewModel.ChildList = new ObservableCollection<TreeViewModel>();

                    //调用递归方法绑定子类节点
                    BindChild(topDepartmentModel, allDepartmentModels, topTreeViewModel);

                    DepartmentInfoTreeLists.Add(topTreeViewModel);
                }
            }
            catch (Exception ex)
            {
                // The logged message prefers the inner exception's text when there is one.
                string exStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(OperatorDataWindow), "获取部门树出错：" + exStr, ex);
            }
        }

        /// <summary>
        /// 加载部门数信息  递归方法绑定子类节点
        /// </summary>
        /// <param name="departmentModel">当前的部门对象</param>
        /// <param name="allDepartmentModels">所有部门对象</param>
        /// <param name="TreeModel">当前树状结构</param>
        private void BindChild(base_department_info departmentModel, List<base_department_info> allDepartmentModels, TreeViewModel TreeModel)
        {
            // Children are matched by the parent's department number (v_no), not its pk, and are
            // listed in ascending i_sort_num order.
            List<base_department_info> childList = allDepartmentModels.Where(e => e.v_parent_no == departmentModel.v_no).ToList();
            childList = childList.OrderBy(e => e.i_sort_num).ToList();

            foreach (var item in childList)
            {
                // Skipping a department with flag 0 also skips its whole subtree, because the
                // recursion below never runs for it.
                if (item.i_czy_flag == 0)
                {
                    continue;
                }

                TreeViewModel childTreeModel = new TreeViewModel();
                childTreeModel.Name = item.v_name;
                childTreeModel.No = item.v_no;
                childTreeModel.Pk = item.pk;
                childTreeModel.TreeMode = item;
                childTreeModel.ChildList = new ObservableCollection<TreeViewModel>();

                //Binding 至父类
                TreeModel.ChildList.Add(childTreeModel);

                //递归
                BindChild(item, allDepartmentModels, childTreeModel);
            }


        }

        #endregion

        #region Load Discount

        /// <summary>
        /// 获取员工折扣
        /// </summary>
        private void LoadDiscountList()
        {
            try
            {
                List<base_department_info> depAllInfo = DepartmentManager.Instance.GetDepartmentModelList();
                if (depAllInfo != null)
                {
                    // Keys are department pks; a duplicate pk makes ToDictionary throw, the outer
                    // catch logs it, and the operator list below is then not reloaded.
                    PublicVariables.dicDepartInfoAll = depAllInfo.ToDictionary(e => e.pk);

                }
                List<sys_oper_dis_control> operDescInfo = OperatorManager.Instance.GetDiscountModelList();
                // Discount rows without an employee pk are dropped because i_yg_pk.Value is the
                // dictionary key; two rows for the same employee would throw as above.
                operDescInfo = operDescInfo.Where(e => e.i_yg_pk != null).ToList();
                if (operDescInfo != null)
                {
                    PublicVariables.dicDiscount = operDescInfo.ToDictionary(e => e.i_yg_pk.Value
                        );
                }
                //加载员工信息
                IsBusyVisibility = Visibility.Visible;
                // m_CurrentDepartmentPK is read when the task runs, so a tree selection made
                // before then is applied.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The property is set twice when a department is selected, first to the
                        // full list and then to the filtered one, so the grid rebinds twice.
                        OperInfoDataLists = OperatorManager.Instance.GetOperatorModelList();
                        if (m_CurrentDepartmentPK != 0)
                        {
                            // Example: with m_CurrentDepartmentPK 5, only operators whose
                            // i_xzbm_pk is 5 remain.
                            OperInfoDataLists = OperInfoDataLists.Where(e => e.i_xzbm_pk == m_CurrentDepartmentPK).ToList();
                        }
                    }
                    catch (Exception taskEx)
                    {
                        string taskExStr = taskEx.InnerException == null ? taskEx.Message : taskEx.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(OperatorDataWindow), "绑定员工列表出错：" + taskExStr, taskEx);
                    }
                    finally
                    {
                        // The mask is hidden whether or not the query succeeds.
                        IsBusyVisibility = Visibility.Collapsed;
                    }
                });

            }
            catch (Exception ex)
            {
                string exStr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(OperatorDataWindow), "绑定员工列表出错：" + exStr, ex);
            }
        }

        #endregion

        #region Control Event

        /// <summary>
        /// 窗体 UI 初始化时触发
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Argument</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //更新UI
            UpdateUI();

        }


        #region 增加员工

        /// <summary>
        /// 增加员工
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Argument</param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            base_department_info currentDepartmentModel = null;

            //获取选中的部门对象
            TreeViewModel selectDepartTreeModel = (TreeViewModel)zenrarenDepartmentTreeView.SelectedItem;
            // A department is preset only when a node is selected and its number is not "-1". It
            // is read again by pk so the dialog gets the stored record rather than the tree's
            // copy.
            if ((selectDepartTreeModel != null) && (selectDepartTreeModel.No != "-1"))
            {
                currentDepartmentModel = DepartmentManager.Instance.GetDepartmentModel(selectDepartTreeModel.Pk);
            }

            AddOperatorWindow window = new AddOperatorWindow();
            if (currentDepartmentModel != null)
            {
                window.m_DepartmentModel = currentDepartmentModel;
            }
            // ShowDialog blocks until the dialog closes, so m_IsRefresh is read after the user is
            // done.
            window.ShowDialog();
            if (window.m_IsRefresh)
            {
                //更新UI
                LoadDiscountList();
            }
        }

        #endregion

        #region 重置密码

        /// <summary>
        /// 重置员工密码
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Argument</param>
        private void btnPwdReset_Click(object sender, RoutedEventArgs e)
        {
            sys_oper_info OperatorModel = (sys_oper_info)DataGridOperatorInfo.SelectedItem;
            if (OperatorModel == null)
            {
                MessageBoxHelper.Show("请选中要修改的行", "提示");
                return;
            }

            // The login account is looked up by the operator's pk; with no account the click does
            // nothing and shows no message.
            base_user_account accountModel = LoginManager.Instance.GetModelByUserPK(OperatorModel.pk);
            if (accountModel == null)
            {
                return;
            }

            OperatorPwdReset window = new OperatorPwdReset();
            window.m_AccountModel = accountModel;
            // The reset dialog is told not to end the current login session.
            window.m_QuitLogin = false;
            window.ShowDialog();
        }

        #endregion

        #region 刷新DataGrid下标

        /// <summary>
        /// 刷新DataGrid下标
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Argument</param>
        private void DataGridOperatorInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based numbers from each row's position, set as the row is loaded.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        #endregion

        #region 修改资料

        /// <summary>
        /// 修改资料
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Argument</param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            sys_oper_info OperatorModel = (sys_oper_info)DataGridOperatorInfo.SelectedItem;
            if (OperatorModel == null)
            {
                MessageBoxHelper.Show("请选中要修改的行", "提示");
                return;
            }

            AddOperatorWindow window = new AddOperatorWindow();
            window.m_OperatorModel = OperatorModel;
            window.ShowDialog();
            if (window.m_IsRefresh)
            {
                //更新UI
                LoadDiscountList();
            }
        }

        #endregion

        #region 删除员工

        /// <summary>
        /// 删除员工
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Argument</param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            sys_oper_info OperatorModel = (sys_oper_info)DataGridOperatorInfo.SelectedItem;
            if (OperatorModel == null)
            {
                MessageBoxHelper.Show("请选中要删除的行", "提示");
                return;
            }

            // The signed-in user's own operator record cannot be deleted.
            if (OperatorModel.pk == PublicVariables.CurrentUser.i_operator_pk)
            {
                MessageBoxHelper.Show("当前用户无法删除", "提示");
                return;
            }

            string strShow = string.Format("确定要删除操作员 {0} (编号：{1}) 吗？", OperatorModel.v_name, OperatorModel.v_no);
            if (!MessageBoxHelper.Confirm(strShow, "提示"))
            {
                return;
            }
            // The follow-up deletions run only if the operator row itself was deleted.
            bool flag = OperatorManager.Instance.DeleteOperatorModel(OperatorModel.pk);
            if (flag)
            {
                try
                {
                    OperatorManager.Instance.DeleteByUserPK(OperatorModel.pk);//删除会员折扣表数据
                    base_user_account tuser = LoginManager.Instance.GetModelByUserPK(OperatorModel.pk);
                    if (tuser != null)
                    {
                        // Permissions are removed here by the account's pk, not the operator's pk.
                        AuthorityManager.Instance.DeleteAuthorityByUserPk(tuser.pk);
                    }
                    flag = LoginManager.Instance.DeleteAccountByUserPK(OperatorModel.pk);
                    WebServiceManager.Instance.DeleteOper(OperatorModel.v_no);
                }
                catch
                {
                    // Any failure in these steps is rethrown, so the success message, the log
                    // entry and the reload below are skipped.
                    throw;
                }
                // Permissions are deleted a second time, now keyed by the operator's pk.
                AuthorityManager.Instance.DeleteAuthorityByUserPk(OperatorModel.pk);
                MessageBoxHelper.Show("删除成功", "提示");
                string str = string.Format("操作员【{0}({1})】删除了操作员【{2}({3})】",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, OperatorModel.v_name, OperatorModel.v_no);
                // The audit entry records both the acting user and the deleted operator by name
                // and number.
                SystemLogger.InsertLoggerToSystem("操作员管理", str, 0);//记录日志
                LoadDiscountList();	//刷新UI
            }
        }

        #endregion

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the grid under the current department filter; the tree is not rebuilt.
            LoadDiscountList();
        }

        #region 根据部门加载员工

        /// <summary>
        /// 根据部门加载员工
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Argument</param>
        private void zenrarenDepartmentTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewModel selectDepartTreeModel = (TreeViewModel)zenrarenDepartmentTreeView.SelectedItem;
            if (selectDepartTreeModel == null)
            {
                // With no selection the filter is cleared and the list is not reloaded.
                m_CurrentDepartmentPK = 0;
                return;
            }
            // Selecting the root clears the filter so every operator is shown; any other node
            // filters by its pk.
            if (((base_department_info)(selectDepartTreeModel.TreeMode)).v_parent_no == "-1")
            {
                m_CurrentDepartmentPK = 0;
            }
            else
            {
                m_CurrentDepartmentPK = selectDepartTreeModel.Pk;
            }
            //加载折扣列表
            LoadDiscountList();
        }

        #endregion

        private void DataGridOperatorInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking reuses the edit handler, which ignores its arguments and reads the
            // grid's selected row, showing the prompt when no row is selected.
            btnUpdate_Click(null, null);
        }

        #endregion
    }
}

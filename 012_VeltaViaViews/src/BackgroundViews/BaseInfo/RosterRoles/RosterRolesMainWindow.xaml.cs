/*
 * Runs a window that lists work roles and the staff assigned to each one. It loads the roles when
 * the window opens and picks the first role if none is selected. Setting SelectedRole always
 * rebuilds the staff grid, so every action that changes roles or members funnels back through
 * GetRoleInformation or GetRoleUserInfos. RulesManager and EmployeeManager supply and store the
 * records. RoleUserModel joins an employee's display fields with the role-user link record that a
 * delete needs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.ServerRulesManagment;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RosterRoles
{
    /// <summary>
    /// RosterRolesMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RosterRolesMainWindow
    {
        private ObservableCollection<base_server_work_role> _rolesDataList;
        /// <summary>
        /// 角色列表
        /// </summary>
        public ObservableCollection<base_server_work_role> RolesDataList
        {
            get { return _rolesDataList; }
            set
            {
                _rolesDataList = value;
                OnPropertyChanged("RolesDataList");
            }
        }

        private base_server_work_role _selectedRole;
        /// <summary>
        /// 被选中的角色
        /// </summary>
        public base_server_work_role SelectedRole
        {
            get { return _selectedRole; }
            set
            {
                _selectedRole = value;
                OnPropertyChanged("SelectedRole");
                // Every assignment reloads the staff list, even the same role again or null. Null
                // leaves an empty list, so the staff grid clears whenever the selection is lost.
                GetRoleUserInfos();
            }
        }

        private ObservableCollection<RoleUserModel> _rolesUserDataList;
        /// <summary>
        /// 角色下的人员列表
        /// </summary>
        public ObservableCollection<RoleUserModel> RolesUserDataList
        {
            get { return _rolesUserDataList; }
            set
            {
                _rolesUserDataList = value;
                OnPropertyChanged("RolesUserDataList");
            }
        }

        /// <summary>
        /// 选中的角色中的成员
        /// </summary>
        private RoleUserModel _selectedRoleStaff;
        public RoleUserModel SelectedRoleStaff
        {
            get { return _selectedRoleStaff; }
            set
            {
                _selectedRoleStaff = value;
                OnPropertyChanged("SelectedRoleStaff");
            }
        }

        public RosterRolesMainWindow()
        {
            // Both lists start out null. Data is loaded only in Window_Loaded, after the XAML
            // bindings exist.
            RolesDataList = null;
            RolesUserDataList = null;

            InitializeComponent();
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnAdd_Click(object sender, RoutedEventArgs e)
        {
          
            var addRoster = new AddWorkRoster();
            addRoster.Owner = this;
            addRoster.ShowDialog();
            // The dialog is modal, so this reload runs only after it closes, whether or not a role
            // was saved.
            GetRoleInformation();
        }

        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedRole == null)
            {
                MessageBoxHelper.PopInfoMessage("请选择要删除的角色","提示");
                return;
            }
            var result = MessageBoxHelper.OkOrNO("确认删除选中的角色", "提示");
            if (result)
            {
                // The role is deleted by its primary key after the user confirms. The role list
                // reloads only when the manager reports success.
                int pk = SelectedRole.pk;
                result =RulesManager.Instance.DeleteReservationInfo(pk);
                if (result)
                {
                    GetRoleInformation();
                }
            }
        }

        /// <summary>
        /// 添加人员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnAddStaff_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedRole == null)
            {
                MessageBoxHelper.PopInfoMessage("请选择角色", "提示");
                return;
            }
            var addstaff = new Views.BackgroundViews.EmployeeManagement.EmployeeCommission.EmployeeCommissionCopy();
            addstaff.m_strName = "";
            addstaff.m_comParameter = Views.BackgroundViews.EmployeeManagement.EmployeeCommission.EmployeeCommissionCopy.comParameter.AddWordRole;
            addstaff.IsTechnician = true;
            addstaff.Owner = this;
            // Ids of staff already in this role are handed to the picker. RolesUserDataList is
            // never null here, because a non-null SelectedRole has already run GetRoleUserInfos
            // through its setter.
            List<int>m_selectstaffs = new List<int>();
            foreach (var item in RolesUserDataList)
            {
                m_selectstaffs.Add(item.i_staff);
            }
            addstaff.HasSelectedStaffs = m_selectstaffs;
            addstaff.ShowDialog();
            // SelectStaffList stays null when the picker is closed without a choice, and then
            // nothing is saved.
            if (addstaff.SelectStaffList != null)
            {
                int roleid = _selectedRole.pk;
                foreach (var item in addstaff.SelectStaffList)
                {
                    // Each picked employee is checked against existing links for this role, so
                    // duplicates are skipped. For example, if staff 5 and 7 are picked and 5 is
                    // already linked, only a record for 7 is created.
                    var addwotkuser = RulesManager.Instance.GetUserRoleModel(item.pk, roleid);//查询一下是否已经添加
                    if (addwotkuser == null)
                    {
                        base_server_work_user addworkroleuser = new base_server_work_user();//保存表单实体
                        addworkroleuser.i_staff = item.pk;//保存员工的id;
                        addworkroleuser.i_role = roleid;//保存角色的id;
                        // The operator id and name come from the logged-in user and are stored
                        // with the link.
                        addworkroleuser.i_operate = Modules.StaticVariables.PublicVariables.CurrentUser.pk;//保存操作者的id;
                        addworkroleuser.t_create = System.DateTime.Now;//保存创造时间;
                        addworkroleuser.v_operator = Modules.StaticVariables.PublicVariables.CurrentUser.v_name; ;//保存操作者名字;
                        addworkroleuser.v_role_name = _selectedRole.v_nmae;//保存角色名字;
                        addworkroleuser.v_staff_name = item.v_name;//保存员工名字;

                        var resultN =RulesManager.Instance.AddUserReservationInfo(addworkroleuser);
                    }
                }
                // The member grid is rebuilt once after all inserts, not after each one.
                GetRoleUserInfos();
               
            }
        }

        /// <summary>
        /// 删除人员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnDelStaff_Click(object sender, RoutedEventArgs e)
        {
            // role_user must also be set, because the delete works on the link record's key and
            // not on the employee id.
            if (SelectedRoleStaff == null || SelectedRoleStaff.role_user == null)
            {
                MessageBoxHelper.PopInfoMessage("请选择要删除的人员", "提示");
                return;
            }
            var result = MessageBoxHelper.OkOrNO("确认删除选中的员工人员", "提示");
            if (result)
            {
                // This is the pk of the role-user link record, so only the membership is removed
                // and the employee stays. The grid reloads only on success.
                int id = SelectedRoleStaff.role_user.pk;
                result = RulesManager.Instance.DeleteUserReservationInfo(id);
                if (result)
                {
                    GetRoleUserInfos();
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            GetRoleInformation();
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void dataGridData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void dataGridData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dataGridDataStaff_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void dataGridDataStaff_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }



        /// <summary>
        /// 获取角色
        /// </summary>
        private void GetRoleInformation()
        {
            try
            {
                // The role list is replaced with a new collection rather than edited in place. A
                // null result from the manager makes the ObservableCollection constructor throw,
                // and that exception is caught below.
                RolesDataList = new ObservableCollection<base_server_work_role>(
                  RulesManager.Instance.GetReservationInfoModelList());

                // A role is auto-selected only when nothing is selected yet. An existing selection
                // is kept as is, so this method does not reload the staff list in that case.
                if (RolesDataList != null && RolesDataList.Count > 0 && SelectedRole == null)
                {
                    SelectedRole = RolesDataList.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, because it usually
                // holds the underlying data-layer error.
                var messageex = ex.InnerException == null
                   ? ex.Message
                   : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(
                    typeof(MessageBoxHelper),
                    "获取预定规则设置：" + messageex, ex);
            }
        }

        /// <summary>
        /// 页面是加载成功之后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GetRoleInformation();
        }


        /// <summary>
        /// 得到角色包含的员工信息
        /// </summary>
        private void GetRoleUserInfos()
        {
            // A fresh empty collection is assigned before the null check. A missing role therefore
            // still clears the grid.
            RolesUserDataList = new ObservableCollection<RoleUserModel>();
            if (SelectedRole == null) return;
            // All employees are fetched once. Each link row for the role is then matched to its
            // employee in memory by comparing pk with i_staff.
            var list = EmployeeManager.Instance.GetEmployeeInfoModelList();
            var rulslist = RulesManager.Instance.GetRoleUserModelList(SelectedRole.pk);
            foreach (var item in rulslist)
            {
                var staff = list.FirstOrDefault(e => e.pk == item.i_staff);
                // Link rows whose employee is not in the employee list are dropped. For example,
                // with three link rows where one employee has gone, the grid shows two rows.
                if (staff != null)
                {
                    var ust = new RoleUserModel();
                    ust.v_no = staff.v_no;
                    ust.v_name = staff.v_name;
                    ust.v_dep = staff.v_department_name;
                    ust.v_duty = staff.v_duty_name;
                    ust.role_user = item;
                    ust.i_staff = staff.pk;
                    // Each link row must have i_role set, because Value on an empty nullable
                    // throws.
                    ust.i_role = item.i_role.Value;
                    // Rows are added after the collection is assigned to the property. The bound
                    // grid is updated by the collection's own change notifications.
                    RolesUserDataList.Add(ust);
                }
            }

            
        }

        /// <summary>
        /// 修改角色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The role being edited is passed into the same dialog used for adding. The list
            // reloads once it closes.
            var addRoster = new AddWorkRoster(SelectedRole);
            addRoster.Owner = this;
            addRoster.ShowDialog();
            GetRoleInformation();
        }

    }


    /// <summary>
    /// A row in the staff grid. It copies an employee's number, name, department and duty, and
    /// keeps the role-user link record whose pk is used for deletion.
    /// </summary>
    public class RoleUserModel : ViewModelBase
    {
        private int _i_staff;
        /// <summary>
        /// The employee's primary key. btnAddStaff collects it to tell the picker who is already in
        /// the role.
        /// </summary>
        public int i_staff
        {
            get { return _i_staff; }
            set
            {
                _i_staff = value;
                OnPropertyChanged("i_staff");
            }
        }

        private int _i_role;
        /// <summary>
        /// Copied from the link record's i_role, so it is the id of the role this row belongs to.
        /// </summary>
        public int i_role
        {
            get { return _i_role; }
            set
            {
                _i_role = value;
                OnPropertyChanged("i_role");
            }
        }

        private string _v_no;
        public string v_no
        {
            get { return _v_no; }
            set
            {
                _v_no = value;
                OnPropertyChanged("v_no");
            }
        }

        private string _v_name;
        public string v_name
        {
            get { return _v_name; }
            set
            {
                _v_name = value;
                OnPropertyChanged("v_name");
            }
        }

        private string _v_dep;
        public string v_dep
        {
            get { return _v_dep; }
            set
            {
                _v_dep = value;
                OnPropertyChanged("v_dep");
            }
        }

        private string _v_duty;
        public string v_duty
        {
            get { return _v_duty; }
            set
            {
                _v_duty = value;
                OnPropertyChanged("v_duty");
            }
        }

        private GarviTro.base_server_work_user _role_user;
        /// <summary>
        /// The stored link between staff and role. btnDelStaff deletes by its pk.
        /// </summary>
        public GarviTro.base_server_work_user role_user
        {
            get { return _role_user; }
            set
            {
                _role_user = value;
                OnPropertyChanged("role_user");
            }
        }
    }
}

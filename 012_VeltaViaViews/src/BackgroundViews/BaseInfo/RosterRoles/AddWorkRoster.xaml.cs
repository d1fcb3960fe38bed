/*
 * Lets the user add a work role or edit an existing one, saving it through RulesManager. Passing a
 * role to the constructor switches the window to edit mode. Window_Loaded calls InitData, which
 * either copies that role into the controls or proposes the next role number. saveBtn_Click checks
 * the inputs and writes the controls back onto that role or a new one. It then adds or updates
 * depending on whether pk is zero.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.ServerRulesManagment;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RosterRoles
{
    /// <summary>
    /// 添加角色窗体
    /// </summary>
    public partial class AddWorkRoster : WindowBase
    {
        /// <summary>
        /// 编辑的角色数据
        /// </summary>
        base_server_work_role menuItem = null;

        public AddWorkRoster()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The given object is kept and changed in place on save, so the caller's instance carries
        /// the edits.
        /// </summary>
        public AddWorkRoster(base_server_work_role editMode) : this()
        {
            this.menuItem = editMode;
        }

        /// <summary>
        /// 获取下一个角色编号
        /// </summary>
        private decimal GetMaxNo()
        {
            // 1000 is the number proposed when the list is null or empty.
            decimal maxNo = 1000;
            var list = RulesManager.Instance.GetReservationInfoModelList();
            if (list != null && list.Count > 0)
            {
                // Takes the entry whose v_no sorts last as a string, parses it and adds one, so
                // "1005" gives 1006. If parsing fails, TryParse leaves 0 and the result is 1.
                var item = (from c in list orderby c.v_no descending select c).FirstOrDefault();
                decimal.TryParse(item.v_no, out maxNo);
                maxNo += 1;
            }
            else
            {
                maxNo = 1000;
            }

            return maxNo;
        }
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            var no = txtRolesNo.InputValue.ToString();
            if (string.IsNullOrEmpty(no))
            {
                this.ShowMsgBox("角色编号不能为空");
                return;
            }
            string roleName = txtRolesName.InputValue;

            if (string.IsNullOrEmpty(roleName))
            {
                this.ShowMsgBox("角色名称不能为空");
                return;
            }
            base_server_work_role menu = null;
            if (menuItem == null)
            {
                menu = new base_server_work_role();
            }
            else
            {
                // In edit mode the caller's role itself is overwritten rather than a copy.
                menu = menuItem;
            }

            // A null IsChecked (indeterminate) counts as enabled, giving 1.
            menu.i_enable_clockin = cbEnableAttendance.IsChecked == false ? 0 : 1;
            // The combo's item position is stored as the roster type, so the order of its items
            // must match the stored values.
            menu.i_roster_type = comAttendanceType.SelectedIndex;
            menu.v_no = no;
            menu.v_nmae = roleName;
            menu.v_operater = PublicVariables.CurrentUser.v_name;
            menu.i_operate_pk = PublicVariables.CurrentUser.pk;
            menu.t_create = DateTime.Now;
            bool ifSuccess = false;

            // A pk of 0 marks a record that has not been saved yet.
            if (menu.pk == 0)
            {
                ifSuccess = RulesManager.Instance.AddReservationInfo(menu);
                if (ifSuccess)
                {
                    this.ShowMsgBox("保存角色信息成功");
                    // After a successful add the window stays open and proposes the next number
                    // for another entry. A failed save shows no message.
                    txtRolesNo.Text = GetMaxNo().ToString();
                    txtRolesName.Text = "";
                    txtRolesName.Focus();
                }
            }
            else
            {
                ifSuccess = RulesManager.Instance.UpdateReservationInfo(menu);
                if (ifSuccess)
                {
                    this.ShowMsgBox("编辑角色信息成功");
                    this.Close();
                }
            }
        }
        private void InitData()
        {
            try
            {
                if (menuItem != null)
                {
                    // The role number cannot be changed while editing.
                    this.txtRolesNo.IsReadOnly = true;
                    // Value throws if the stored flag or roster type is null. The catch below only
                    // logs it, leaving any fields already set in place.
                    this.cbEnableAttendance.IsChecked = menuItem.i_enable_clockin.Value == 0 ? false : true;
                    this.txtRolesNo.Text = menuItem.v_no;
                    this.txtRolesName.Text = menuItem.v_nmae;
                    this.comAttendanceType.SelectedIndex = menuItem.i_roster_type.Value;
                }
                else
                {
                    this.txtRolesNo.Text = GetMaxNo().ToString();
                }
            }
            catch (Exception ex)
            {
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "角色信息初始化失败:(" + errorMsg + ")", ex);
            }
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitData();
        }
    }
}

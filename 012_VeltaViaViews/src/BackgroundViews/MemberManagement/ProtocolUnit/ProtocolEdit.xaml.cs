/*
 * A WPF window creates a new protocol unit record or edits an existing one, depending on whether a
 * record was passed to its constructor. On load it fills the salesperson list. For a new record it
 * proposes a number; for an existing one it copies the record's fields into the controls. Saving
 * runs VerifyInput, then GetUnitInfo builds a fresh record from the controls, and EditProtocolUnit
 * or AddNewUnit passes it to ProtocolAccountManager. The status combo box is 0-based while
 * i_status is 1-based, and status 1 is the only one that enables the limit amount box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    /// <summary>
    /// AddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProtocolEdit : WindowBase
    {
        /// <summary>
        /// 协议单位信息
        /// </summary>
        private mem_protocol_info _currentProtocolUnitInfo;
        public ProtocolEdit()
        {
            InitializeComponent();
            // Loading waits for the Loaded event because the model constructor chains to this one
            // and sets _currentProtocolUnitInfo only afterwards, so the field is ready by the time
            // the handler reads it.
            this.Loaded += ProtocolEdit_Loaded;
        }
        /// <summary>
        /// 界面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ProtocolEdit_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // LoadEmpNames reads _currentProtocolUnitInfo to choose between selecting the
                // stored salesperson and the first item.
                LoadEmpNames();
                // The default expiry is one year from now, and the edit branch below overrides it.
                dateTimePickerValidTime.SelectedDate = DateTime.Now.AddYears(1);
                if (_currentProtocolUnitInfo == null)
                {
                    txtNo.Text = GetProtocalUnitCode();

                    // Index 0 maps to i_status 1, the status that enables the limit amount box,
                    // matching what the SelectionChanged handler would do.
                    cbxUnitType.SelectedIndex = 0;
                    cbxUnitStatus.SelectedIndex = 0;
                    txtLimitAmount.IsEnabled = true;
                }
                else
                {

                    // The number is locked when editing, since VerifyInput checks for duplicate
                    // numbers only when adding.
                    txtNo.IsEnabled = false;
                    txtNo.Text = _currentProtocolUnitInfo.v_no;
                    txtAddress.Text = _currentProtocolUnitInfo.v_address;
                    txtContact.Text = _currentProtocolUnitInfo.v_contact;
                    txtName.Text = _currentProtocolUnitInfo.v_name;
                    txtPhoneNo.Text = _currentProtocolUnitInfo.v_telphone;
                    txtRemark.Text = _currentProtocolUnitInfo.v_remark;
                    // A record with a null type or status throws here; the catch logs it and the
                    // remaining fields stay unfilled.
                    cbxUnitType.SelectedIndex = _currentProtocolUnitInfo.i_xytype.Value;
                    // Stored status 1 becomes index 0, status 2 becomes index 1, and so on.
                    cbxUnitStatus.SelectedIndex = _currentProtocolUnitInfo.i_status.Value - 1;

                    if (_currentProtocolUnitInfo.i_status.Value == 1)
                    {
                        txtLimitAmount.IsEnabled = true;

                    }
                    // The salesperson is selected by pk value, matching the selection made in
                    // LoadEmpNames.
                    cbxUserInfo.SelectedValue = _currentProtocolUnitInfo.i_sale_pk;
                    txtLimitAmount.Text = _currentProtocolUnitInfo.f_gz_xe.ToString();

                    // i_enabletime of 1 marks the expiry date as in use; any other value leaves
                    // the box unchecked.
                    zenrarenCheckEnableValidity.IsChecked = _currentProtocolUnitInfo.i_enabletime == 1;
                    if (_currentProtocolUnitInfo.i_enabletime == 1)
                    {
                        dateTimePickerValidTime.SelectedDate = _currentProtocolUnitInfo.t_validity;
                        dateTimePickerValidTime.IsEnabled = true;
                    }
                    else
                    {
                        // With validity off, the picker shows today, but GetUnitInfo still saves
                        // whatever date it holds.
                        dateTimePickerValidTime.SelectedDate = DateTime.Now;
                    }

                }
                // The handler is attached only after the initial selections, so those assignments
                // do not run it. If an exception occurred above, it is never attached.
                cbxUnitStatus.SelectionChanged += cbxUnitStatus_SelectionChanged;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because it usually carries the
                // underlying cause.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(ProtocolEdit), "界面加载错误:" + error, ex);
            }
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="model">协议单位</param>
        public ProtocolEdit(mem_protocol_info model)
            : this()
        {
            _currentProtocolUnitInfo = model;
        }

        /// <summary>
        /// 添加协议单位
        /// </summary>
        /// <param name="protocolUnit"></param>
        private void AddNewUnit(mem_protocol_info protocolUnit)
        {
            var status = ProtocolAccountManager.Instance.AddDW(protocolUnit);
            if (status == true)
            {
                MessageBoxHelper.Show("协议单位信息添加成功！");
                // On success the window stays open for the next entry. Only the text fields are
                // cleared; type, status, salesperson, limit and validity keep their values.
                txtNo.Text = GetProtocalUnitCode();//继续操作
                txtAddress.Text = "";
                txtContact.Text = "";
                txtName.Text = "";
                txtPhoneNo.Text = "";
                txtRemark.Text = "";
                // The log entry is written only when AddDW reports success.
                SystemLogger.InsertLoggerToSystem("系统管理员日志", "添加协议单位信息：" + protocolUnit.v_name, 0);
            }
        }
        /// <summary>
        /// 编辑协议单位
        /// </summary>
        /// <param name="model"></param>
        private void EditProtocolUnit(mem_protocol_info model)
        {
            // GetUnitInfo builds a new object with no key or balances, so these are copied from
            // the loaded record to target the same row and keep its money values.
            model.pk = _currentProtocolUnitInfo.pk;
            model.f_account_money = _currentProtocolUnitInfo.f_account_money;
            model.f_qk_money = _currentProtocolUnitInfo.f_qk_money;
            var status = ProtocolAccountManager.Instance.UpdateDW(model);
            if (status == true)
            {
                // The window closes only on success; on failure it stays open with no message.
                Close();
            }
        }

        /// <summary>
        /// 获取界面数据
        /// </summary>
        /// <returns></returns>
        private mem_protocol_info GetUnitInfo()
        {
            // The discount field is always set to 1 here, whatever the unit type.
            decimal minZkValue = 1;
            mem_protocol_info model = new mem_protocol_info();
            model.v_no = txtNo.Text.Trim();
            model.v_name = txtName.Text.Trim();
            model.i_operater_pk = 0;
            model.v_contact = txtContact.Text.Trim();
            model.v_address = txtAddress.Text.Trim();
            model.v_telphone = txtPhoneNo.Text.Trim();
            // The creation time is set to now on edits too, because one method builds the record
            // for both paths.
            model.t_create = DateTime.Now;
            model.f_gz_xe = txtLimitAmount.InputValue;
            model.i_xytype = cbxUnitType.SelectedIndex;
            model.f_zk = minZkValue;

            // Index 0 saves status 1, index 1 saves status 2. The expiry check below may replace
            // this with 3.
            model.i_status = cbxUnitStatus.SelectedIndex + 1;
            model.v_operater = "管理员";
            model.v_salename = cbxUserInfo.Text;
            model.i_sale_pk = cbxUserInfo.SelectedValue.ConvertObjectToInt();
            // The date is stored even when validity is off; i_enabletime of 0 marks it as unused.
            model.t_validity = dateTimePickerValidTime.SelectedDate;
            model.i_enabletime = 0;
            if (zenrarenCheckEnableValidity.IsChecked.GetValueOrDefault())
            {
                model.i_enabletime = 1;
                // An expiry at or before now, or an empty one, is only accepted as closing the entry: confirming
                // sets status 3, declining returns null and btnCreate_Click stops without saving.
                if (dateTimePickerValidTime.SelectedDate.GetValueOrDefault() <= DateTime.Now)
                {
                    var result = MessageBoxHelper.Show("您设置的过期时间小于当前时间，是否要关闭此协议单位？");
                    if (!result)
                    {
                        return null;
                    }
                    else
                    {
                        model.i_status = 3;
                    }
                }
               
            }

            return model;
       
        }
        /// <summary>
        /// 保存数据验证
        /// </summary>
        /// <returns></returns>
        bool VerifyInput()
        {
            // Checks run in order and stop at the first failure, focusing the field that needs
            // input.
            bool status = true;
            if (string.IsNullOrEmpty(txtNo.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入协议单位编号！");
                txtNo.Focus();
                status = false;
                return status;
            }

            if (_currentProtocolUnitInfo == null)
            {
                // The duplicate check compares the trimmed number exactly against every returned
                // record, including those with i_delete set, unlike number generation.
                var modelList = ProtocolAccountManager.Instance.GetDWModelList();
                var model = modelList.Where(e => e.v_no == txtNo.Text.Trim()).FirstOrDefault();
                if (model != null)
                {
                    MessageBoxHelper.Show("协议单位编号已存在！");
                    txtNo.Focus();
                    status = false;
                    return status;
                }
            }
            if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入协议单位！");
                txtName.Focus();
                status = false;
                return status;
            }

            if (string.IsNullOrEmpty(txtContact.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入联系人姓名！");
                txtContact.Focus();
                status = false;
                return status;
            }

            if (string.IsNullOrEmpty(txtPhoneNo.Text.Trim()))
            {
                MessageBoxHelper.Show("请输入联系人电话！");
                txtPhoneNo.Focus();
                status = false;
                return status;
            }


            return status;
        }
        /// <summary>
        /// 获取协员工姓名
        /// </summary>
        private void LoadEmpNames()
        {
            var employeeList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            if (employeeList != null)
            {
                // Only employees with i_state_type 0 are offered as salespeople.
                employeeList = employeeList.Where(e => e.i_state_type == 0).ToList();
            }
            // A null list leaves the combo box empty, and GetUnitInfo then reads its empty text
            // and selected value.
            cbxUserInfo.ItemsSource = employeeList;
            if (_currentProtocolUnitInfo != null)
                cbxUserInfo.SelectedValue = _currentProtocolUnitInfo.i_sale_pk;
            else
                cbxUserInfo.SelectedIndex = 0;

        }
        /// <summary>
        /// 获取协议单位编号
        /// </summary>
        /// <returns></returns>
        private string GetProtocalUnitCode()
        {
            // The next number comes from the non-deleted record with the highest pk. For example,
            // "07" becomes 8 and then "08", "49" becomes "50", and an empty list yields "50".
            string v_code;
            var protocolList = ProtocolAccountManager.Instance.GetDWModelList();
            if (protocolList == null || protocolList.Count == 0)
            {
                v_code = "50";
                return v_code;
            }
            else
            {
                var model = protocolList.Where(e => e.i_delete == 0).OrderByDescending(e => e.pk).FirstOrDefault();
                if (model != null)
                {
                    int i = 0;
                    if (int.TryParse(model.v_no, out i))
                    {
                        i = i + 1;
                        // Only one zero is added: 8 gives "08", while 10 and 123 stay as "10" and
                        // "123".
                        if (i >= 10)
                        {
                            v_code = i.ToString();
                        }
                        else
                        {
                            v_code = "0" + i.ToString();
                        }
                    }
                    else
                    {
                        // A non-numeric number gets the text "1" appended, so "AB" becomes "AB1"
                        // and "A9" becomes "A91".
                        v_code = model.v_no + 1.ToString();
                    }

                }
                else
                {
                    // When every record is deleted, numbering restarts at "50".
                    v_code = "50";
                }
                return v_code;
            }
        }

        #region 窗口事件
        #region 界面按钮事件
        void cbxUnitStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Despite its name, this value is the 1-based status, the same mapping GetUnitInfo
            // uses.
            var unitType = cbxUnitStatus.SelectedIndex + 1;
            if (unitType == 1)
            {
                txtLimitAmount.IsEnabled = true;
            }
            else
            {
                txtLimitAmount.IsEnabled = false;
            }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void zenrarenCheckEnableValidity_Checked(object sender, EventArgs e)
        {
            // The picker follows the box's current state, so this one handler serves both checking
            // and unchecking.
            if (zenrarenCheckEnableValidity.IsChecked.GetValueOrDefault())
            {
                dateTimePickerValidTime.IsEnabled = true;
            }
            else
            {
                dateTimePickerValidTime.IsEnabled = false;
            }
        }
        #endregion 界面按钮事件
        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs before the record is built, so GetUnitInfo's expiry prompt appears
            // only for otherwise valid input.
            if (!VerifyInput()) return;
            var protocolUnit = GetUnitInfo();
            // Null means the user declined to close the unit over a past expiry, so nothing is
            // saved.
            if (protocolUnit == null) return;
            if (_currentProtocolUnitInfo != null)
                EditProtocolUnit(protocolUnit);
            else
                AddNewUnit(protocolUnit);
        }

        private void EnableValidityChecked(object sender, RoutedEventArgs e)
        {
            // Enabling and disabling are split across two handlers here, one per event.
            dateTimePickerValidTime.IsEnabled = true;
        }

        private void EnableValidityUnchecked(object sender, RoutedEventArgs e)
        {
            dateTimePickerValidTime.IsEnabled = false;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without saving; any edits in the controls are discarded.
            Close();
        }
        #endregion
    }
}

/*
 * Provides a WPF dialog that adds a new cashier or edits an existing one, depending on whether
 * m_OperatorModel is set before the window loads. On load it fetches every operator and a filtered
 * department list. It then fills the form either from the existing record or with defaults,
 * including a generated next job number. Saving validates the form, copies the fields onto a
 * sys_oper_info and writes the operator, its discount-control record and a login account through
 * the manager singletons. Only when both the operator write and the account write succeed does it
 * notify the web service, set m_IsRefresh and write a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using VeltaVia.Modules.Common;
using GarviTro.BLL.Login;
using GarviTro.BLL.BaseDataManagement;
using System.Windows.Controls;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Operator
{
    /// <summary>
    /// 修改收费员信息
    /// </summary>
    public partial class AddOperatorWindow : WindowBase
    {
        /// <summary>
        /// 收费员实体类
        /// </summary>
        public sys_oper_info m_OperatorModel;

        /// <summary>
        /// 收费员列表
        /// </summary>
        private List<sys_oper_info> operaterlist;

        /// <summary>
        /// 部门列表
        /// </summary>
        private List<base_department_info> _DepartmentList;

        /// <summary>
        /// 部门列表
        /// </summary>
        public List<base_department_info> DepartmentList
        {
            get { return _DepartmentList; }
            set 
            {
                _DepartmentList = value;
                // Raises change notification so anything bound to DepartmentList picks up the new
                // list; the window is its own DataContext.
                OnPropertyChanged("DepartmentList");
            }
        }

        /// <summary>
        /// 用来指示是否需要对界面进行刷新
        /// </summary>
        public bool m_IsRefresh;

        /// <summary>
        /// 部门实体类，用来修改收费员所属部门之后，自动添加对应的用户信息列表中
        /// </summary>
        public base_department_info m_DepartmentModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AddOperatorWindow()
        {
            // m_OperatorModel and m_DepartmentModel are only read in the Loaded handler, so they
            // take effect if assigned after construction but before the window loads.
            m_OperatorModel = null;
            operaterlist = null;
            m_IsRefresh = false;
            m_DepartmentModel = null;
            InitializeComponent();
            ShowMaximize = false;
            ShowMin = false;
            MinHeight = 700;
            MinWidth = 800;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // XAML bindings resolve against this window's own properties, such as DepartmentList.
            DataContext = this;
        }

        /// <summary>
        /// Loaded事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void winBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded before LoadWindowsDate because GetOrderCode and, later, OperatorVerify both
            // read operaterlist.
            operaterlist = (List<sys_oper_info>)OperatorManager.Instance.GetOperatorModelList();
            LoadWindowsDate();
        }

        /// <summary>
        /// 加载主界面数据
        /// </summary>
        private void LoadWindowsDate()
        {
            try
            {
                // Keeps only departments with i_czy_flag equal to 1 whose v_parent_no is not
                // "100".
                DepartmentList =
                    DepartmentManager.Instance.GetDepartmentModelList().Where(e => e.v_parent_no !=
                    "100" && e.i_czy_flag == 1).ToList();

                // Closes the dialog when no department qualifies, because GetOperatorInfoModel
                // parses the department combo box's SelectedValue and needs an item to be
                // selected.
                if (DepartmentList == null || DepartmentList.Count == 0)
                {
                    MessageBoxHelper.Promote("请先到基础数据管理系统添加部门数据", "提示");
                    Close();
                    return;
                }
                if (m_OperatorModel != null)//修改操作
                {
                    // Edit mode: the form is filled from the existing record instead of from
                    // defaults.
                    ModifyLoadWindowsDate(); //修改操作
                }
                else
                {
                    // The generated job number is also used as the default password on the next
                    // line, so a new cashier starts with a password equal to their number.
                    TextBoxNo.Text = GetOrderCode();
                    TextBoxName.Text = "";
                    DatePickerBirth.SelectedDate = DateTime.Now;
                    TextBoxPwd.Text = GetOrderCode();
                    // The first department is selected as a fallback, then replaced by the preset
                    // department's pk when m_DepartmentModel was supplied.
                    ComboBoxDepartment.SelectedIndex = 0;
                    if (m_DepartmentModel != null)
                    {
                        ComboBoxDepartment.SelectedValue = m_DepartmentModel.pk;
                    }
                    TextBoxPhone.Text = "";
                    TextBoxIdCard.Text = "";
                    TextBoxAddress.Text = "";
                    RadioButtonMan.IsChecked = true;
                    RadioButtonOnJob.IsChecked = true;
                    // Defaults for a new cashier are a discount control of 95 and zero free and
                    // gift amounts, the same values edit mode uses when no discount record exists.
                    TextBoxDiscountControl.Text = "95";
                    TextBoxDiscountMoney.InputValue = 0;
                    TextBoxGiveMoney.InputValue = 0;
                    CheckBoxBusinessDocuments.IsChecked = true;
                    CheckBoxPromptAuth.IsChecked = false;
                    CheckBoxComsAuth.IsChecked = true;
                    CheckBoxChaKanTaRenDianDan.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one; the error is only logged
                // and the window stays open.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType,
                    "加载收费员类型数据发现异常" + "，详细信息" + msg, ex);
            }
        }

        /// <summary>
        /// 获取最大的订单编号(计算最大的数字索引的形式)
        /// </summary>
        /// <returns>最大的订单编号</returns>
        private string GetOrderCode()
        {
            // With no existing operators the first job number is "1".
            string model = "1";
            if (operaterlist == null || operaterlist.Count == 0)
            {
                return model;
            }
            else
            {
                // Sorting by length first and then by string gives numeric order for digit-only
                // numbers without parsing, e.g. "9", "10", "2" puts "10" first and the method
                // returns "11"; a null v_no sorts as an empty string.
                sys_oper_info maxOperator = operaterlist.OrderByDescending(e => (e.v_no ?? "").Length)
                    .ThenByDescending(e => e.v_no).FirstOrDefault();

                if (maxOperator != null)
                {
                    model = (Convert.ToInt32(maxOperator.v_no) + 1).ToString();
                }

                return model;
            }
        }

        /// <summary>
        /// 修改信息
        /// </summary>
        private void ModifyLoadWindowsDate()
        {
            TextBoxNo.Text = m_OperatorModel.v_no;//工号
            // The job number cannot change in edit mode.
            TextBoxNo.IsReadOnly = true;
            TextBoxName.Text = m_OperatorModel.v_name;//姓名
            // t_birthday is nullable, so a null birthday becomes empty text.
            DatePickerBirth.Text = m_OperatorModel.t_birthday.ToString();//出生日期
            // The password box is disabled because the edit path never writes a new password to
            // the account.
            TextBoxPwd.IsEnabled = false;
            ComboBoxDepartment.SelectedValue = m_OperatorModel.i_xzbm_pk;//部门主键
            TextBoxPhone.Text = m_OperatorModel.v_phone;//电话号码
            TextBoxIdCard.Text = m_OperatorModel.v_id_card;//身份证号
            TextBoxAddress.Text = m_OperatorModel.v_address;//地址
            // Sex and state are stored as 0 or 1; any other stored value leaves both radio buttons
            // unchecked.
            RadioButtonMan.IsChecked = m_OperatorModel.i_sex == 0;//性别
            RadioButtonWoman.IsChecked = m_OperatorModel.i_sex == 1;
            RadioButtonOnJob.IsChecked = m_OperatorModel.i_state == 0;//退休状态
            RadioButtonDimission.IsChecked = m_OperatorModel.i_state == 1;
            // The discount-control record is looked up by the operator's pk and may be absent.
            sys_oper_dis_control sys_oper_dis_controlModel = OperatorManager.Instance.GetUserZKByUserPK(m_OperatorModel.pk);
            if (sys_oper_dis_controlModel != null)
            {
                TextBoxDiscountControl.Text = sys_oper_dis_controlModel.i_zk_money.ToString();
                TextBoxDiscountMoney.Text = sys_oper_dis_controlModel.f_free_money.ToString();
                TextBoxGiveMoney.Text = sys_oper_dis_controlModel.f_zs_money.ToString();
            }
            else
            {
                TextBoxDiscountControl.Text = "95";
                TextBoxDiscountMoney.InputValue = 0;
                TextBoxGiveMoney.InputValue = 0;
            }

            CheckBoxChaKanTaRenDianDan.IsChecked = m_OperatorModel.i_cktrdd_flag == 1;
            CheckBoxBusinessDocuments.IsChecked = m_OperatorModel.i_cklsjl_flag == 1;
            CheckBoxPromptAuth.IsChecked = m_OperatorModel.i_tssq_flag == 1;
            // Discount authorisation is stored inverted: 0 means the box is checked, and
            // GetOperatorInfoModel writes it back the same way.
            CheckBoxComsAuth.IsChecked = m_OperatorModel.i_zksq_flag == 0;
        }

        /// <summary>
        /// 保存操作
        /// </summary>
        /// <param name="e">事件源</param>
        /// <param name="i">事件参数</param>
        private void zenrarenButtonSave_Click(object e, RoutedEventArgs i)
        {
            bool result = OperatorVerify();
            if (!result)
            {
                return;
            }
            if (m_OperatorModel == null)//添加
            {
                sys_oper_info addOperatorModel = new sys_oper_info();
                // GetOperatorInfoModel fills and returns the same instance it is given.
                addOperatorModel = GetOperatorInfoModel(addOperatorModel);
                bool isAddOperator = OperatorManager.Instance.AddOperatorModel(addOperatorModel);
                bool isAddAccount = false;
                if (isAddOperator == true)
                {
                    // Re-reads the saved operator by job number and uses that record's pk to link
                    // the discount record and the login account.
                    sys_oper_info operatormodel = OperatorManager.Instance.GetOperatorModel(addOperatorModel.v_no);
                    if (operatormodel != null)//操作员已添加成功，开始添加账户信息
                    {
                        sys_oper_dis_control sys_oper_dis_controlModel = new sys_oper_dis_control();
                        sys_oper_dis_controlModel.i_yg_pk = operatormodel.pk;
                        sys_oper_dis_controlModel.f_free_money = TextBoxDiscountMoney.InputValue;
                        sys_oper_dis_controlModel.f_zs_money = TextBoxGiveMoney.InputValue;
                        sys_oper_dis_controlModel.i_zk_money = Convert.ToInt32(TextBoxDiscountControl.InputValue);
                        // The result of adding the discount record is not checked, so it does not
                        // affect the success message.
                        OperatorManager.Instance.YgzkAdd(sys_oper_dis_controlModel);
                        base_user_account account = new base_user_account();
                        account.i_operator_pk = operatormodel.pk;
                        account.v_guid_no = Guid.NewGuid().ToString();
                        account.v_no = TextBoxNo.Text.Trim();
                        account.v_name = TextBoxName.Text.Trim();
                        // The account stores the MD5 of the trimmed password text, not the plain
                        // text.
                        account.v_password = MD5Helper.MD5ToString(TextBoxPwd.Text.Trim());
                        isAddAccount = LoginManager.Instance.AddAccount(account);
                    }
                }

                // If the operator row was added but the account was not, the operator row stays in
                // place and only the failure message is shown.
                if (isAddOperator && isAddAccount)
                {
                    WebServiceManager.Instance.AddOper(addOperatorModel.v_no);
                    MessageBoxHelper.Promote("添加收费员信息成功", "提示");
                    m_IsRefresh = true;
                    // Code after Close still runs, so the system log entry is written once the
                    // dialog has closed.
                    Close();
                    string logcontent = string.Format("操作员（{0},{1}）添加收费员信息（{2},{3}）",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, addOperatorModel.v_name, addOperatorModel.v_no);
                    SystemLogger.InsertLoggerToSystem("添加收费员信息", logcontent, 0);
                }
                else
                {
                    MessageBoxHelper.Promote("添加收费员信息失败，请检查输入是否正确", "提示");
                }
            }
            else//修改
            {
                // The caller's m_OperatorModel instance is overwritten with the form values even
                // if the update then fails.
                m_OperatorModel = GetOperatorInfoModel(m_OperatorModel);
                bool isUpdate = OperatorManager.Instance.UpdateOperatorModel(m_OperatorModel);

                // Edit mode only updates an existing discount record; it does not create one if
                // none is found.
                sys_oper_dis_control sys_oper_dis_controlModel = OperatorManager.Instance.GetUserZKByUserPK(m_OperatorModel.pk);
                if (sys_oper_dis_controlModel != null)
                {
                    sys_oper_dis_controlModel.f_free_money = TextBoxDiscountMoney.InputValue;
                    sys_oper_dis_controlModel.f_zs_money = TextBoxGiveMoney.InputValue;
                    sys_oper_dis_controlModel.i_zk_money = Convert.ToInt32(TextBoxDiscountControl.InputValue);
                    // This update result is not part of the success test below.
                    bool isYgZkModel = OperatorManager.Instance.YgzkUpdate(sys_oper_dis_controlModel);
                }

                base_user_account account = LoginManager.Instance.GetModelByUserPK(m_OperatorModel.pk);
                bool isAccount = false;
                // An operator with no account gets one here, with the MD5 of its job number as the
                // password.
                if (account == null)
                {
                    account = new base_user_account();
                    account.i_operator_pk = m_OperatorModel.pk;
                    account.v_guid_no = Guid.NewGuid().ToString();
                    account.v_no = m_OperatorModel.v_no;
                    account.v_name = m_OperatorModel.v_name;
                    account.v_password = MD5Helper.MD5ToString(m_OperatorModel.v_no);
                    isAccount = LoginManager.Instance.AddAccount(account);
                }
                else
                {
                    // Every edit assigns the account a new GUID; the stored password is left as it
                    // was.
                    account.v_guid_no = Guid.NewGuid().ToString();
                    account.v_no = TextBoxNo.Text.Trim();
                    account.v_name = TextBoxName.Text.Trim();
                    isAccount = LoginManager.Instance.UpdateAccount(account);
                }

                // After a successful edit the dialog stays open, unlike the add path, which closes
                // it.
                if (isUpdate && isAccount)
                {
                    WebServiceManager.Instance.UpdateOper(m_OperatorModel.v_no);
                    MessageBoxHelper.Promote("修改收费员信息成功", "提示");
                    m_IsRefresh = true;
                    string logcontent = string.Format("操作员（{0},{1}）修改收费员信息（{2},{3}）",
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_OperatorModel.v_name, m_OperatorModel.v_no);
                    SystemLogger.InsertLoggerToSystem("添加收费员信息", logcontent, 0);
                }
                else
                {
                    MessageBoxHelper.Promote("修改收费员信息失败，请检查输入是否正确", "提示");
                }
            }
        }

        /// <summary>
        /// 输入检查
        /// </summary>
        /// <returns>结果</returns>
        private bool OperatorVerify()
        {
            bool result = true;
            // Each check shows its own prompt and returns false at the first failure, so only one
            // message appears per save.
            if (TextBoxNo.Text.Trim() == "")
            {
                MessageBoxHelper.Promote("工号不能为空", "提示");
                return false;
            }
            // Checks for a duplicate job number against the list loaded at window load; the check
            // only blocks saving in add mode.
            sys_oper_info v_no = operaterlist.FirstOrDefault(e => e.v_no == TextBoxNo.Text.Trim());
            if (v_no != null && m_OperatorModel == null)
            {
                MessageBoxHelper.Promote("工号已存在", "提示");
                return false;
            }
            if (string.IsNullOrEmpty(TextBoxName.Text.Trim()))
            {
                MessageBoxHelper.Promote("姓名不能为空", "提示");
                return false;
            }
            // This check runs in both modes, including edit mode where the password box is
            // disabled.
            if (TextBoxPwd.InputValue.ToString().Length == 0)
            {
                MessageBoxHelper.Promote("密码不能为空", "提示");
                return false;
            }
            return result;
        }

        /// <summary>
        /// 获取本地收费员信息实体类
        /// </summary>
        /// <param name="sysOperInfo">sysOperInfo</param>
        /// <returns>获取本地收费员信息实体类</returns>
        private sys_oper_info GetOperatorInfoModel(sys_oper_info sysOperInfo)
        {
            // The number and name are stored untrimmed, although the checks above trim them.
            sysOperInfo.v_no = TextBoxNo.Text;//收费员工号
            sysOperInfo.v_name = TextBoxName.Text;//收费员姓名
            try
            {
                // Empty or unparseable date text results in a null birthday instead of an error.
                sysOperInfo.t_birthday = Convert.ToDateTime(DatePickerBirth.Text.Trim());
            }
            catch (Exception)
            {
                sysOperInfo.t_birthday = null;
            }
            // Throws if no department is selected; LoadWindowsDate closes the dialog when the list
            // is empty, so a selection normally exists.
            sysOperInfo.i_xzbm_pk = int.Parse(ComboBoxDepartment.SelectedValue.ToString());//部门
            sysOperInfo.v_phone = TextBoxPhone.Text;//电话信息
            sysOperInfo.v_id_card = TextBoxIdCard.Text;//身份证号码
            sysOperInfo.v_address = TextBoxAddress.Text;//地址
            sysOperInfo.i_sex = RadioButtonMan.IsChecked == true ? 0 : 1;//性别
            sysOperInfo.i_state = RadioButtonOnJob.IsChecked == true ? 0 : 1; //状态
            sysOperInfo.v_remark = TextBoxRemark.Text;//备注
            sysOperInfo.i_cklsjl_flag = CheckBoxBusinessDocuments.IsChecked == true ? 1 : 0;
            sysOperInfo.i_cktrdd_flag = CheckBoxChaKanTaRenDianDan.IsChecked == true ? 1 : 0;//查看他人点单权限
            sysOperInfo.i_tssq_flag = CheckBoxPromptAuth.IsChecked == true ? 1 : 0;
            sysOperInfo.i_zksq_flag = CheckBoxComsAuth.IsChecked == true ? 0 : 1;// 折扣授权
            // The create time is set only when adding, so edits keep the original value.
            if (m_OperatorModel == null)//添加的是否对创建时间进行取值
            {
                sysOperInfo.t_create_time = DateTime.Now;
            }
            return sysOperInfo;
        }
    }
}

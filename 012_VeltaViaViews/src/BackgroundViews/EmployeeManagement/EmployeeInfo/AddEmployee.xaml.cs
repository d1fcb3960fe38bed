/*
 * Window for creating a new employee record or editing an existing one, chosen by constructor: the
 * parameterless and int constructors leave m_editModel null (create mode, the int preselecting a
 * duty by pk), while the emp_staff_info constructor sets m_editModel (edit mode). On load,
 * loadData fetches the department and duty lists and picks the selections, loadNewNo and loadModel
 * or the edit branch fill the fields, and InitForm then adjusts visibility and labels for the
 * running software version. Save validates the input, checks for duplicate number, phone and job
 * card, then adds or updates through EmployeeManager, calls WebServiceManager with the employee
 * number and writes a system log. A successful add resets the form and keeps the window open, and
 * adds a shift assignment for technicians; a successful edit closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeInfo
{
    /// <summary>
    /// 新增员工档案
    /// </summary>
    public partial class AddEmployee : WindowBase
    {
        /// <summary>
        /// 部门集合
        /// </summary>
        private List<base_department_info> DepartmentNameLists = null;

        /// <summary>
        /// 部门集合
        /// </summary>
        public List<base_department_info> DepartmentDataLists
        {
            get { return DepartmentNameLists; }
            // Raises the change notification under the property name so bindings resolve against
            // this window, which is its own DataContext.
            set { DepartmentNameLists = value; OnPropertyChanged("DepartmentDataLists"); }
        }
        /// <summary>
        /// 岗位集合
        /// </summary>
        private List<base_duty_info> DutyNameLists = null;

        /// <summary>
        /// 岗位集合
        /// </summary>
        public List<base_duty_info> DutyDataLists
        {
            get { return DutyNameLists; }
            // Same notify pattern as DepartmentDataLists; the duty combo box binds to this list.
            set { DutyNameLists = value; OnPropertyChanged("DutyDataLists"); }
        }

        /// <summary>
        /// 选择的岗位实体
        /// </summary>
        public base_duty_info selectDutyModel = null;

        /// <summary>
        /// 选择的岗位实体
        /// </summary>
        public base_duty_info SelectDutyModel
        {
            get { return selectDutyModel; }
            // Save reads this selection for the duty name and pk, and rejects the save when it is
            // null.
            set { selectDutyModel = value; OnPropertyChanged("SelectDutyModel"); }
        }

        /// <summary>
        /// Backing field for SelectDepartmentModel; loadData fills it and save copies its name and
        /// pk into the record.
        /// </summary>
        private base_department_info selectDepartmentMode = null;

        /// <summary>
        /// Save rejects the entry when this is null, which happens when loadData found no usable
        /// departments.
        /// </summary>
        public base_department_info SelectDepartmentModel
        {
            get { return selectDepartmentMode; }
            set { selectDepartmentMode = value; OnPropertyChanged("SelectDepartmentModel"); }
        }

        /// <summary>
        /// Null means create mode; otherwise the record being edited, whose fields save writes into
        /// directly before calling the update.
        /// </summary>
        public emp_staff_info m_editModel = null;


        /// <summary>
        /// Duty pk to preselect in create mode; loadData ignores it unless it is above zero.
        /// </summary>
        public int index;
        /// <summary>
        /// 构造函数
        /// </summary>
        public AddEmployee()
        {
            InitializeComponent();
            // Makes the window its own binding source, so the list and selection properties above
            // drive the combo boxes.
            this.DataContext = this;
        }

        public AddEmployee(int pk)
            : this()
        {
            // Only affects duty preselection in loadData; m_editModel stays null, so the window
            // opens in create mode.
            index = pk;
        }

        public AddEmployee(emp_staff_info bType)
            : this()
        {
            // Setting the record here switches every later step (loadData, loadNewNo,
            // Window_Loaded, save) to edit mode.
            m_editModel = bType;
        }

        /// <summary>
        /// 窗体加载完毕后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Any exception during loading is only logged, so the window can still open with
            // fields partly filled.
            try
            {
                //数据初始化
                loadData();


                // Runs in both modes, before the field filling, so the number box is set up
                // whether or not a record is being edited.
                loadNewNo();

                if (m_editModel == null)
                {
                    loadModel();
                }
                else
                {
                    // Edit mode locks the number; save also skips the duplicate-number check in
                    // this mode because the key cannot change.
                    TextBoxNO.IsReadOnly = true;
                    TextBoxName.Text = m_editModel.v_name;
                    TextBoxPhone.Text = m_editModel.v_mobile_telephone;
                    TextBoxCardNumber.Text = m_editModel.v_job_card;

                    TextBoxID.Text = m_editModel.v_id_number;
                    // The stored integer is used directly as the combo index, and save writes
                    // SelectedIndex back, so the item order in the combo box defines the stored
                    // gender and state codes.
                    tzxComboBoxGender.SelectedIndex = m_editModel.i_gender.Value;
                    // The date is passed as text and the DatePicker parses it; save later reads
                    // SelectedDate, not Text.
                    datePickerBirth.Text = m_editModel.t_datetime_birth.ToString();
                    tzxComboBoxState.SelectedIndex = m_editModel.i_state_type.Value;
                    TextBoxAddress.Text = m_editModel.v_dwell_address;
                    // Flags are stored as 1 or 0; any other stored value leaves the box unchecked,
                    // and save then writes 0.
                    TzxCheckBoxBz.IsChecked = m_editModel.i_bz_flag == 1;
                    TzxCheckBoxMarketing.IsChecked = m_editModel.i_txy_flag == 1;
                    TzxCheckBoxTechnician.IsChecked = m_editModel.i_js_flag == 1;
                    datePickerEntry.Text = m_editModel.t_datetime_entry.ToString();
                    // Relies on loadData having already chosen the department and duty from the
                    // record's pks, falling back to the first item when no match exists.
                    tzxComboBoxDepartment.Text = SelectDepartmentModel.v_name;
                    tzxComboBoxDuty.Text = SelectDutyModel.v_name;
                    TextBoxPay.Text = m_editModel.f_base_pay.ToString();
                    TzxTextBoxExPXXH.Text = m_editModel.i_sort_number.ToString();
                    // Same 1/0 flag convention as the other check boxes.
                    TzxDTViewCom.IsChecked = m_editModel.i_front_view_commission == 1;
                }

                // Called after the fields are filled because for SaaS and ZT versions it overrides
                // the Marketing and Technician check states, forcing them to true.
                InitForm();

                TextBoxName.Focus();
            }
            catch (Exception err)
            {
                // Prefers the inner exception's message, since wrapped errors usually carry the
                // useful text there.
                string strMessage = err.InnerException == null ? err.Message : err.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "窗体加载出错：" + strMessage, err);
            }
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        private void loadData()
        {
            //获取部门列表
            DepartmentDataLists = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModelList().Where(e => e.v_parent_no != "-1" && !(e.i_czy_flag == 1)).ToList();
            // The query above keeps only departments whose v_parent_no is not "-1" and whose
            // i_czy_flag is not 1; if none remain the selection stays null and save refuses with a
            // warning.
            if (DepartmentDataLists != null && DepartmentDataLists.Count > 0)
            {
                if (m_editModel == null)
                {
                    SelectDepartmentModel = DepartmentDataLists.FirstOrDefault();
                }
                else
                {
                    // Edit mode looks for the record's own department by pk; a deleted or
                    // filtered-out department falls back to the first entry.
                    SelectDepartmentModel = DepartmentDataLists.Where(e => e.pk == m_editModel.i_department_pk).FirstOrDefault();

                    if (SelectDepartmentModel == null)
                    {
                        //如果没有查到当前的部门，则设置第一个部门
                        SelectDepartmentModel = DepartmentDataLists.FirstOrDefault();
                    }
                }

            }

            //获取职级列表
            DutyDataLists = DutyManager.Instance.GetDutyInfoModelList();
            if (DutyDataLists != null && DutyDataLists.Count > 0)
            {
                if (m_editModel == null)
                {
                    // Create mode starts from the first duty so the combo box is never empty when
                    // duties exist.
                    SelectDutyModel = DutyDataLists.FirstOrDefault();

                    if (index > 0)
                    {
                        // Overrides the default when a pk was passed in; for example
                        // AddEmployee(5) selects the duty with pk 5, and if none has that pk the
                        // selection becomes null and save warns that the duty is empty.
                        SelectDutyModel = DutyDataLists.Where(e => e.pk == index).FirstOrDefault();
                    }
                }
                else
                {
                    // Edit mode matches on the record's duty pk, falling back to the first duty
                    // below when it is not found.
                    SelectDutyModel = DutyDataLists.Where(e => e.pk == m_editModel.i_duty_pk).FirstOrDefault();
                    if (SelectDutyModel == null)
                    {
                        //如果没有查到当前的岗位，则设置第一个岗位
                        SelectDutyModel = DutyDataLists.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        private void loadNewNo()
        {
            // Create mode clears and enables the number box for manual entry; edit mode shows the
            // existing number and disables it.
            if (m_editModel == null)
            {
                TextBoxNO.Text = "";

                TextBoxNO.IsEnabled = true;
            }
            else
            {
                TextBoxNO.Text = m_editModel.v_no;
                TextBoxNO.IsEnabled = false;
            }
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        public void loadModel()
        {
            // Defaults for a fresh entry: empty text, first gender and state, today's birth and
            // entry dates, and a sort number from EmployeeManager.
            TextBoxName.Text = "";
            TextBoxPhone.Text = "";
            TextBoxCardNumber.Text = "";
            TextBoxID.Text = "";
            tzxComboBoxGender.SelectedIndex = 0;
            datePickerBirth.Text = DateTime.Now.ToString();
            tzxComboBoxState.SelectedIndex = 0;
            TextBoxAddress.Text = "";
            // Marketing and Technician start checked and Bz and front-view commission start
            // unchecked; InitForm may still override these for some versions.
            TzxCheckBoxMarketing.IsChecked = true;
            TzxCheckBoxTechnician.IsChecked = true;
            TzxCheckBoxBz.IsChecked = false;
            TzxDTViewCom.IsChecked = false;
            datePickerEntry.Text = DateTime.Now.ToString();
            // Index 0 matches loadData's create-mode choice of the first department.
            tzxComboBoxDepartment.SelectedIndex = 0;
            TextBoxPay.Text = "";
            TzxTextBoxExPXXH.Text = EmployeeManager.Instance.getEmpSortNumber().ToString();
        }

        /// <summary>
        /// 界面数据添加
        /// </summary>
        public void AddModel()
        {
            // Used after a successful add: clears only the text fields and fetches a new sort
            // number, leaving gender, state, dates, check boxes, department and duty as they were
            // for the next entry.
            TextBoxName.Text = "";
            TextBoxPhone.Text = "";
            TextBoxCardNumber.Text = "";
            TextBoxID.Text = "";
            TextBoxAddress.Text = "";
            TextBoxPay.Text = "";
            TzxTextBoxExPXXH.Text = EmployeeManager.Instance.getEmpSortNumber().ToString();
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            #region 输入有效性验证

            // The number is trimmed for this check, so a value of only spaces counts as missing.
            if (string.IsNullOrEmpty(TextBoxNO.Text.Trim()))
            {
                //请输入员工号
                TextBoxNO.Focus();

                MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_tb_MessageBox_EmployeeCode1"), MessageType.Warning);
                return;
            }

            // The name is checked without trimming, so a name made only of spaces passes this
            // check.
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                //请输入姓名
                TextBoxName.Focus();
                MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManageMessage13"), MessageType.Warning);
                return;
            }

            //工卡验证
            if (!string.IsNullOrEmpty(TextBoxCardNumber.Text.Trim()))
            {
                decimal num = 0;
                //数据有效性验证
                if (!decimal.TryParse(TextBoxCardNumber.Text.Trim(), out num) || TextBoxCardNumber.Text.Trim().Contains("."))
                {
                    MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaaffJobCardVerifyPrompt"), MessageType.Warning);
                    TextBoxCardNumber.Focus();
                    return;
                }
            }

            // Null when no duties were loaded or the preselected pk in index matched nothing.
            if (SelectDutyModel == null)
            {
                //岗位不能为空
                MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManageMessage5"), MessageType.Warning);
                return;
            }

            if (SelectDepartmentModel == null)
            {
                //部门不能为空
                MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManageMessage4"), MessageType.Warning);
                return;
            }

            // Both values are nullable dates; when either is empty the comparison is false and
            // this check passes.
            if (datePickerEntry.SelectedDate < datePickerBirth.SelectedDate)
            {
                //入职时间不能小于出生时间
                MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManageMessage16"), MessageType.Warning);
                return;
            }

            // Only new records are checked for a duplicate number, since edit mode cannot change
            // it.
            if (m_editModel == null)
            {
                //编号验证
                emp_staff_info isstuff = EmployeeManager.Instance.GetNoEmployeeInfoModel(TextBoxNO.Text.Trim());
                if (isstuff != null)
                {
                    //该员工号已存在
                    MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManageMessage9"), MessageType.Warning);
                    return;
                }
            }

            //电话验证
            if (!string.IsNullOrEmpty(TextBoxPhone.Text))
            {
                // Create mode rejects any existing match; edit mode passes only when the single
                // match is this same record, so one match with the same pk passes while two
                // matches always fail.
                var employeemodel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeMobileTelephoneList(TextBoxPhone.Text.Trim());
                if (employeemodel != null && employeemodel.Count > 0)
                {
                    if (m_editModel == null)
                    {
                        MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffMessage16"), MessageType.Warning);
                        return;
                    }
                    else
                    {
                        if (employeemodel.Count > 1 || employeemodel[0].pk != m_editModel.pk)
                        {
                            MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffMessage16"), MessageType.Warning);
                            return;
                        }
                    }
                }
            }

            // In edit mode itab is m_editModel itself, so the assignments below change that object
            // before the job-card check and the update call run.
            emp_staff_info itab = null;
            if (m_editModel == null)
            {
                itab = new emp_staff_info();
                itab.v_no = TextBoxNO.Text;
            }
            else
            {
                itab = m_editModel;
            }

            //记录旧数据
            string oldName = itab.v_name;

            // oldName was read before this assignment so the change log can show the name before
            // and after the edit.
            itab.v_name = TextBoxName.Text;
            itab.v_mobile_telephone = TextBoxPhone.Text.ToString();
            itab.v_job_card = TextBoxCardNumber.Text;
            itab.v_id_number = TextBoxID.Text;
            // Combo indexes are stored as the gender and state codes, mirroring how Window_Loaded
            // restores them.
            itab.i_gender = tzxComboBoxGender.SelectedIndex;
            itab.t_datetime_birth = datePickerBirth.SelectedDate;
            itab.i_state_type = tzxComboBoxState.SelectedIndex;
            itab.v_dwell_address = TextBoxAddress.Text;
            // Check boxes map to 1 for checked and 0 for unchecked or indeterminate.
            itab.i_txy_flag = TzxCheckBoxMarketing.IsChecked == true ? 1 : 0;
            itab.i_js_flag = TzxCheckBoxTechnician.IsChecked == true ? 1 : 0;
            itab.i_bz_flag = TzxCheckBoxBz.IsChecked == true ? 1 : 0;
            itab.t_datetime_entry = datePickerEntry.SelectedDate;
            itab.v_department_name = SelectDepartmentModel.v_name;
            itab.i_department_pk = SelectDepartmentModel.pk;
            itab.v_duty_name = SelectDutyModel.v_name;
            itab.i_duty_pk = SelectDutyModel.pk;
            itab.f_base_pay = this.TextBoxPay.InputValue;
            // The sort box value is converted to int through DataExtensions before storing.
            itab.i_sort_number = DataExtensions.ConvertObjectToInt(this.TzxTextBoxExPXXH.InputValue);

            itab.i_front_view_commission = TzxDTViewCom.IsChecked == true ? 1 : 0;

            // Reused below first as the "job card already exists" result and then as the save
            // result.
            bool success = false;

            if (m_editModel == null)
            {
                // New records get status 1 and the current time in all five time fields.
                itab.i_status = 1;
                itab.t_sb_time = DateTime.Now;
                itab.t_xb_time = DateTime.Now;
                itab.t_qj_ks_time = DateTime.Now;
                itab.t_qj_js_time = DateTime.Now;
                itab.t_xx_time = DateTime.Now;

                if (!string.IsNullOrEmpty(itab.v_job_card))
                {
                    // Here success means the card is already taken, which blocks the add and
                    // selects the card text for correction.
                    success = EmployeeManager.Instance.EmployeeJobCardExits(itab.v_job_card);
                    if (success)
                    {
                        MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffWorkCardVerify"), MessageType.Warning);
                        TextBoxCardNumber.Focus();
                        TextBoxCardNumber.SelectAll();
                        return;
                    }
                }

                #region 插入到数据库

                // Insert happens only after every validation above has passed.
                success = EmployeeManager.Instance.AddEmployeeInfo(itab);
                if (success)
                {
                    //添加成功
                    MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManageMessage17"), MessageType.Success);

                    //自动同步员工到WEB网站
                    WebServiceManager.Instance.AddBusinessEmpInfo(itab.v_no);
                    
                    // Only technicians (i_js_flag 1) get a shift assignment after being added.
                    if (itab.i_js_flag==1)
                    {
                        AddSchedulingPlanData(itab);
                    }

                    // The log text is formatted with the operator's name and number followed by
                    // the new employee's name and number.
                    string LogContent = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("Str_hey_add_employee"),
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, itab.v_name, itab.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.EmployeeOperationalManagement, LogContent);

                    // Resets the number box and clears the personal fields, keeping the window
                    // open for the next employee.
                    loadNewNo();
                    AddModel();

                    return;
                }
                else
                {
                    //添加失败
                    MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.STR_TZX_ShowMsgFail), MessageType.Warning);
                }


                #endregion
            }
            else
            {
                //修改 却员工信息

                if (!string.IsNullOrEmpty(TextBoxCardNumber.Text.Trim()))
                {
                    //修改前的员工实体
                    emp_staff_info itabold = EmployeeManager.Instance.GetEmployeeInfoModel(m_editModel.pk);
                    // The stored record is reloaded because itab, being m_editModel, already holds
                    // the new card number and cannot be used for the old one.
                    if (itabold != null)
                    {
                        if (itabold.v_job_card != TextBoxCardNumber.Text.Trim())
                        {
                            // Uniqueness is checked only when the card changed; otherwise the
                            // employee's own card would be reported as taken.
                            success = EmployeeManager.Instance.EmployeeJobCardExits(TextBoxCardNumber.Text.Trim());
                            if (success)
                            {
                                MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffWorkCardVerify"), MessageType.Warning);

                                TextBoxCardNumber.Focus();
                                TextBoxCardNumber.SelectAll();
                                return;
                            }
                        }
                    }
                }


                #region 修改

                // Goes through UpdateEmployeeInfoNoStatus, and the edit path never sets i_status.
                success = EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(itab);
                // The success branch runs only when the update returned true and the record had a
                // name before editing.
                if (success && oldName != null)
                {
                    #region 消息提醒

                    // Sends an employee message through EmpMcbManager with the updated record.
                    EmpMcbManager.EmpSystemLoggerMessage(itab, null, VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManageMessage1"));

                    //自动同步员工到WEB网站
                    WebServiceManager.Instance.UpdateBusinessEmpInfo(itab.v_no);

                    //修改成功
                    MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_StaffManaege_EditSuccessMessage0"), MessageType.Success);

                    // The change log is formatted with the operator, the employee's current name,
                    // the old name and the new name.
                    string newLogContent = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_hey_employee_information_changes"),
                    PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, itab.v_name, oldName, TextBoxName.Text);
                    SystemLogger.InsertLoggerToSystem(Constants.EmployeeOperationalManagement, newLogContent);


                    // Unlike the add path, a successful edit closes the window.
                    this.Close();
                    return;

                    #endregion
                }
                else
                {
                    //修改失败
                    MessageBoxHelper.ShowMessage(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Constants.STR_TZX_EditErrorMessage0), MessageType.Warning);
                }
                #endregion
            }




            #endregion
        }

        private void InitForm()
        {
            // The QXKZGrid section is hidden by default and shown only for the Paddle and HBEWer
            // versions below; other versions not listed keep the defaults.
            QXKZGrid.Visibility = System.Windows.Visibility.Collapsed;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.SaaSVersion:
                case GarviTro.VersionManager.SoftVersionType.ZTVersion:
                    // SaaS and ZT hide the role panel and flag boxes but force Marketing and
                    // Technician to checked, so saves in these versions always store both flags as
                    // 1.
                    wpRole.Visibility = System.Windows.Visibility.Collapsed;
                    TzxCheckBoxMarketing.Visibility = System.Windows.Visibility.Collapsed;
                    TzxCheckBoxMarketing.IsChecked = true;
                    TzxCheckBoxTechnician.Visibility = System.Windows.Visibility.Collapsed;
                    TzxCheckBoxBz.Visibility = System.Windows.Visibility.Collapsed;
                    TzxCheckBoxTechnician.IsChecked = true;
                    break;
                case GarviTro.VersionManager.SoftVersionType.StandardProfessionalEdition:
                    // Standard Professional hides the Bz box and relabels the technician box.
                    TzxCheckBoxBz.Visibility = System.Windows.Visibility.Collapsed;
                    this.TzxCheckBoxTechnician.Content = "技师前台显示";
                    break;
                case GarviTro.VersionManager.SoftVersionType.PaddleVersion:
                    // Paddle and HBEWer show the extra grid and relabel the front-view commission
                    // box.
                    this.TzxDTViewCom.Content = "首页显示";
                    this.QXKZGrid.Visibility = System.Windows.Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.HBEWerVersion:
                    this.TzxDTViewCom.Content = "后台app显示";
                    this.QXKZGrid.Visibility = System.Windows.Visibility.Visible;
                    break;
            }

            if (QXKZGrid.Visibility == System.Windows.Visibility.Collapsed)
            {
                // The window is shortened to 700 when the extra grid is hidden.
                this.Height = 700;
            }
        }

        private void AddSchedulingPlanData(emp_staff_info e)
        {
            // Nothing is scheduled unless loadOpenClockRoomParament returns true, and nothing is
            // scheduled when no shifts exist.
            if (!SchedulingWorkManager.loadOpenClockRoomParament())
            {
                return;
            }
            //查询所有的班次
            var model = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllCouponsModelList();
            if (model == null || model.Count == 0)
            {
                return;
            }

            // Reloads the saved employee by number so the pk and fields used below come from
            // storage, not from the object built in the form.
            e = EmployeeManager.Instance.GetEmployeeInfoVNoModel(e.v_no);
            if (e == null)
            {
                return;
            }

            // With several shifts the operator picks one in a modal dialog that receives the
            // employee; with exactly one it is assigned automatically below.
            if (model.Count > 1)
            {
                //选择班次
                SelectAttendanceInfo wiondow = new SelectAttendanceInfo();
                wiondow.Owner = PublicVariables.CurrentWindow;
                wiondow.staffModel = e;
                wiondow.ShowDialog();
            }
            else
            {
                var pkserward = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(e.pk);
                // Creates a server-work row for the employee when none exists, otherwise points
                // the existing row at the single shift.
                if (pkserward == null)
                {
                    //添加
                    base_new_server_work itab = new base_new_server_work();
                    itab.i_bc_pk = model[0].pk;
                    itab.v_bc_name = model[0].v_name;
                    itab.i_emp_pk = e.pk;
                    itab.v_emp_name = e.v_name;
                    itab.t_create_time = DateTime.Now;
                    itab.i_operater_pk = PublicVariables.CurrentUser.pk;
                    itab.v_operater = PublicVariables.CurrentUser.v_name;
                    itab.i_gender = e.i_gender;
                    itab.t_pz_clock_time = DateTime.Now;

                    AttendanceShiftManager.Instance.AddServerWork(itab);
                }
                else
                {
                    // Only the shift pk and name change on an existing row; its other fields keep
                    // their values.
                    pkserward.i_bc_pk = model[0].pk;
                    pkserward.v_bc_name = model[0].v_name;

                    AttendanceShiftManager.Instance.UpdateBcName(pkserward);

                }

                // Also links the employee to the shift in the attendance-shift user records.
                base_attendance_shift_user info = new base_attendance_shift_user();

                info.i_staff_pk = e.pk;
                info.v_staff_name = e.v_name;
                info.i_operate_pk = PublicVariables.CurrentUser.pk;
                info.t_create_time = DateTime.Now;
                info.v_operator_name = PublicVariables.CurrentUser.v_name;
                info.i_attendance_pk = model[0].pk;
                info.v_attendance_name = model[0].v_name;
                bool success = AttendanceShiftManager.Instance.AddAttendanceShiftUser(info);
                // The attendance log is written only when the link was added, naming the operator,
                // shift and employee.
                if (success)
                {
                    string strLogContent = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("str_hey_employee_AddSchedulingPlanData"),
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model[0].v_name, e.v_name, e.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.AttendancePin, strLogContent);
                }
            }
        }
    }
}

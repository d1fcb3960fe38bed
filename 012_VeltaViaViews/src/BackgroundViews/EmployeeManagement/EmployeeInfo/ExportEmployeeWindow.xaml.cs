/*
 * Imports employee records from a CSV template into the database, with a WPF window for the whole
 * flow. Choosing a file reads and checks it on a worker delegate. The dispatcher then stores the
 * table in dt and the rows with distinct employee numbers in validRows, and btnSave_Click relies
 * on both fields. Saving runs on a new thread inside one transaction and creates any duty or
 * department named in the file that does not yet exist, numbering it through ImportDuty or
 * ImportDepartment. After the commit, the UI thread fills in missing keys, notifies the web
 * service of each new employee, duty and department, and closes the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using System.Windows.Forms;
using System.Data;
using GarviTro.Common;
using GarviTro;
using System.Data.Entity;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using QuaviNex.Log;
using VeltaVia.Modules.DataOperation;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeInfo
{
    /// <summary>
    /// 导出上传Excel员工数据档案窗口
    /// </summary>
    public partial class ExportEmployeeWindow : WindowBase
    {
        #region 字段&属性

        /// <summary>
        /// 等待指示器的可见性
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Collapsed;

        /// <summary>
        /// 指示等待指示器是否可见
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                // Raises the change notification so anything bound to IsBusyVisibility picks up
                // the new value, including values set later from dispatcher callbacks.
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 档案类型
        /// </summary>
        private string Type_No = "";

        /// <summary>
        /// 导入的数据表
        /// </summary>
        private DataTable dt;
        /// <summary>
        /// 导入的有效的数据行
        /// </summary>
        private List<DataRow> validRows;
        #endregion

        #region 委托
        /// <summary>
        /// 上传数据回调委托
        /// </summary>
        /// <param name="importCount"></param>
        /// <param name="repeatCount"></param>
        private delegate void UploadDataCallBack(int importCount,int repeatCount);
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化
        /// </summary>
        public ExportEmployeeWindow()
        {
            // Resets the import state so that btnSave_Click refuses to save until a file has been
            // read.
            this.Type_No = "";
            this.dt = null;
            this.validRows = null;
            InitializeComponent();
            // Runs after InitializeComponent so the notification reaches bindings that already
            // exist.
            this.IsBusyVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="type_no"></param>
        public ExportEmployeeWindow(string type_no)
            : this()
        {
            // Chains to the parameterless constructor first, so the fields are reset and the
            // components exist before Type_No is set.
            Type_No = type_no;
        }
        #endregion

        #region 方法

        /// <summary>
        /// 加载部门信息列表
        /// </summary>
        private void LoadBaseInfoList()
        {
            // Closes the window when no duties or no departments exist, because btnSave_Click
            // needs at least one of each as a fallback. Duties are checked first, so only one
            // message is shown. An exception is only logged and leaves the window open.
            try
            {
                //1.职位信息
                List<base_duty_info> DutyDataLists = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
                if (DutyDataLists == null || DutyDataLists.Count == 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("暂无职位信息、请先添加职位信息", "提示");
                    this.Close();
                    return;
                }
                //2.部门信息列表
                List<base_department_info> sData = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetAllDepartmentModelList();
                if (sData == null || sData.Count == 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("暂无部门信息、请先添加部门信息", "提示");
                    this.Close();
                    return;
                }
            }
            catch (Exception EX)
            {
                // Prefers the inner exception's message when there is one, so the log holds the
                // underlying error text.
                string WriteMsg = EX.InnerException == null ? EX.Message : EX.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载部门职位信息列表出现错误" + WriteMsg, EX);
            }
        }

        /// <summary>
        /// 选择导入的员工档案文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeType_Click(object sender, RoutedEventArgs e)
        {
            // 显示
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "CSV(*.csv)|*.csv";
            dialog.Multiselect = false;
            // Cancelling returns before the busy indicator is shown, so nothing needs to be reset.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            IsBusyVisibility = Visibility.Visible;
            // Reading the file runs in this delegate, started asynchronously at the end of the
            // method, so the UI stays responsive. Every UI and field update inside it goes through
            // the Dispatcher.
            Action bc = new Action(() =>
            {
                try
                {
                    string FileName = dialog.FileName;

                    //从文件中读取数据
                    ExcelDataExportHelper _excelHelper = new ExcelDataExportHelper(FileName);
                    // The rows are read from the sheet named "员工导入模板"; this local dt shadows the
                    // field until it is assigned below.
                    DataTable dt = _excelHelper.ExeclToDataTableMember("员工导入模板", true); //Sheet名我们就默认有一个了

                    // A table lacking any of the 工号, 姓名 or 性别 columns is discarded, which leads to
                    // the same "no valid data" message as an empty file.
                    if (!dt.Columns.Contains("工号") || !dt.Columns.Contains("姓名") || !dt.Columns.Contains("性别"))
                    {
                        dt = null;
                    }
                    // 使用完毕
                    _excelHelper.Dispose();
                    _excelHelper = null;

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //设置文件路径
                        zenrarenTextBoxCardNo.Text = FileName;
                        // An empty or rejected table keeps any previously loaded field values and
                        // only hides the indicator.
                        if (dt == null || dt.Rows.Count == 0)
                        {
                            FenteTia.MessageBoxs.ZenrarenMessageBox.Show("读取数据文件中没有符合标准的数据！", "提示");
                            IsBusyVisibility = Visibility.Collapsed;
                            return;
                        }
                        // The field must be set before GetCurrentMembers runs, because that method
                        // reads this.dt rather than taking the table as an argument.
                        this.dt = dt;

                        if (dt != null || dt.Rows.Count > 0)
                        {
                            //读取的时候查询的有效行
                            bool isOk = false;
                            // Drops rows with an empty employee number and keeps the first row of
                            // each number; duplicates trigger a warning but still return the
                            // reduced list.
                            List<DataRow> rows = GetCurrentMembers(out isOk);
                            if (rows == null || rows.Count == 0)
                            {
                                // Clearing both fields makes btnSave_Click report that there is no
                                // data.
                                this.dt = null;
                                validRows = null;
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }
                            // Runs the same grouping again on the already-grouped rows; validRows
                            // is what btnSave_Click iterates.
                            validRows = CheckCurrentMembers(rows, out isOk);
                            if (rows == null || rows.Count == 0)
                            {
                                IsBusyVisibility = Visibility.Collapsed;
                                return;
                            }
                            //记录系统日志
                            string msg = string.Format("管理员:{0} 工号:{1} 选择了人员信息档案导入文件:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, FileName);
                            SystemLogger.InsertLoggerToSystem("EmployeeInfoFileInput", msg, 0);
                        }

                        //将数据表绑定到界面表格上
                        DataGridMemInfo.ItemsSource = dt.DefaultView;
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception EX)
                {
                    // Any exception while reading shows the same message as the no-data case and
                    // is not logged.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("读取数据文件中没有符合标准的数据！", "提示");
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
            bc.BeginInvoke(null, null);
        }
        /// <summary>
        /// 加载事件-检查职位和部门信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Checks for duties and departments on load, so an empty setup closes the window
            // before a file is chosen.
            LoadBaseInfoList();
        }

        /// <summary>
        /// 上传选择的Excel文件数据信息
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            #region 判断
            // Only dt is checked here; the save loop itself walks validRows.
            if (this.dt == null || this.dt.Rows.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有读取到员工档案数据", "提示");
                return;
            }
            #endregion

            //已存在的员工信息
            List<emp_staff_info> existEmpList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);
            //职位信息
            List<base_duty_info> DutyDataLists = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
            // Repeats the load-time checks, because duties or departments may have been removed
            // since the window opened.
            if (DutyDataLists == null || DutyDataLists.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("暂无职位信息、请先添加职位信息", "提示");
                this.Close();
                return;
            }
            //部门信息
            List<base_department_info> sData = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetAllDepartmentModelList();
            if (sData == null || sData.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("暂无部门信息、请先添加部门信息", "提示");
                this.Close();
                return;
            }

            // correctMemCount counts rows skipped because their number already exists. errorCount
            // counts rows skipped for a missing number, name or sex. Both are read by the
            // completion message.
            int correctMemCount = 0;
            IsBusyVisibility = Visibility.Visible;
            // The window stays disabled until either the success or the failure callback
            // re-enables it or closes it.
            this.IsEnabled = false;
            int errorCount = 0;

            Thread thread = new Thread((ThreadStart)delegate
            {
                using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
                {
                    // All bulk inserts share this transaction, so a failure in any of them rolls
                    // back the employees, duties and departments together.
                    using (DbContextTransaction transaction = dbContext.Database.BeginTransaction())   // 开始多个数据库操作的事务，如果存在sql语句出错，将不会执行任何sql语句修改数据库数据
                    {
                        try
                        {
                            // empList collects new employees, so numbers repeated within the file
                            // can be caught below.
                            List<emp_staff_info> empList = new List<emp_staff_info>();

                            // zhiji_model holds the department match and bumen_model the duty
                            // match. They are declared outside the loop because the completion
                            // callback reuses them.
                            base_department_info zhiji_model = null;
                            base_duty_info bumen_model = null;
                            //1.循环添加员工信息到数据表
                            foreach (DataRow dr in validRows)
                            {
                                // The number is lowercased here and stored lowercased, so "A01"
                                // and "a01" count as the same employee.
                                string v_no = "";
                                if (dr.Table.Columns.Contains("工号"))
                                    v_no = dr["工号"] != null ? dr["工号"].ToString().ToLower() : "";
                                if (string.IsNullOrEmpty(v_no))
                                {
                                    ++errorCount;
                                    continue;
                                }

                                // A number already in the database is skipped and counted in
                                // correctMemCount, not updated.
                                var oldmodel = existEmpList.Where(x => x.v_no.ToLower() == v_no).FirstOrDefault();//查询数据库中的员工信息
                                if (oldmodel != null)
                                {
                                    ++correctMemCount;
                                    continue;
                                }
                                // Catches numbers that differ only by case, such as "A01" and
                                // "a01". The earlier grouping compared exact text, so both of
                                // those rows reach this loop.
                                var oldmodel2 = empList.Where(x => x.v_no.ToLower() == v_no).FirstOrDefault();//在一批新写入的数据中查询内存中数据
                                if (oldmodel2 != null)
                                {
                                    ++correctMemCount;
                                    continue;
                                }

                                string v_name = "";
                                if (dr.Table.Columns.Contains("姓名"))
                                    v_name = dr["姓名"] != null ? dr["姓名"].ToString().ToLower() : "";
                                // The name is lowercased only for this emptiness check; the stored
                                // name below keeps its original case.
                                if (string.IsNullOrEmpty(v_name))
                                {
                                    ++errorCount;
                                    continue;
                                }

                                string v_sex = "";
                                if (dr.Table.Columns.Contains("性别"))
                                    v_sex = dr["性别"] != null ? dr["性别"].ToString().ToLower() : "";
                                if (string.IsNullOrEmpty(v_sex))
                                {
                                    ++errorCount;
                                    continue;
                                }

                                emp_staff_info model = new emp_staff_info();
                                model.v_no = v_no;
                                if (dr.Table.Columns.Contains("姓名"))
                                    model.v_name = dr["姓名"].ToString();
                                if (dr.Table.Columns.Contains("工卡号"))
                                    model.v_job_card = dr["工卡号"].ToString();

                                if (string.IsNullOrEmpty(dr["姓名"].ToString()))
                                {
                                    ++errorCount;
                                    continue;
                                }
                                if (string.IsNullOrEmpty(dr["工号"].ToString()))
                                {
                                    ++errorCount;
                                    continue;
                                }
                                if (string.IsNullOrEmpty(dr["性别"].ToString()))
                                {
                                    ++errorCount;
                                    continue;
                                }
                                //性别1男 0女

                                if (dr.Table.Columns.Contains("性别"))
                                {
                                    // Only the exact text "女" maps to 0. Any other non-empty
                                    // value, such as "男" or "M", maps to 1.
                                    if (dr["性别"] == null || dr["性别"].ToString() == "女")
                                        model.i_gender = 0;
                                    else
                                        model.i_gender = 1;
                                }
                                if (dr.Table.Columns.Contains("身份证"))
                                    model.v_id_number = dr["身份证"].ToString();
                                if (dr.Table.Columns.Contains("手机"))
                                    model.v_mobile_telephone = dr["手机"].ToString();
                                // A missing 底薪 column leaves the default value, while an
                                // unparsable value such as "abc" becomes 0.
                                try
                                {
                                    if (dr.Table.Columns.Contains("底薪"))
                                        model.f_base_pay = Convert.ToDecimal(dr["底薪"].ToString());
                                }
                                catch
                                {
                                    model.f_base_pay = 0;
                                }
                                if (dr.Table.Columns.Contains("地址"))
                                    model.v_dwell_address = dr["地址"].ToString();
                                if (dr.Table.Columns.Contains("职位"))
                                    model.v_duty_name = dr["职位"].ToString();

                                //职位信息
                                if (!string.IsNullOrEmpty(model.v_duty_name))
                                {
                                    bumen_model = DutyDataLists.FirstOrDefault(x => x.v_name == model.v_duty_name);
                                    if (bumen_model != null)
                                    {
                                        model.v_duty_name = bumen_model.v_name;
                                        model.i_duty_pk = bumen_model.pk;
                                    }
                                }
                                else
                                {
                                    bumen_model = DutyDataLists.FirstOrDefault();
                                    if (bumen_model != null)
                                    {
                                        model.v_duty_name = bumen_model.v_name;
                                        model.i_duty_pk = bumen_model.pk;
                                    }
                                }
                                // Reached only when a named duty was not found. The new duty keeps
                                // the file's name and has pk 0, so the employee's i_duty_pk stays
                                // 0 until the completion callback. Adding it to DutyDataLists lets
                                // later rows with the same name match it instead of creating a
                                // second one.
                                if (bumen_model == null)
                                {
                                    //添加职位信息
                                    bumen_model = new base_duty_info();
                                    bumen_model.v_name = model.v_duty_name;
                                    // ImportDuty sees duties added earlier in this loop, so two
                                    // new duties get consecutive numbers, for example 1004 and
                                    // then 1005.
                                    bumen_model.i_sort_num = ImportDuty(DutyDataLists);
                                    bumen_model.t_create_time = DateTime.Now;
                                    bumen_model.v_no = bumen_model.i_sort_num.ToString();
                                    bumen_model.v_operater = PublicVariables.CurrentUser.v_name;
                                    bumen_model.i_operater_pk = PublicVariables.CurrentUser.pk;
                                    DutyDataLists.Add(bumen_model);
                                }
                                if (dr.Table.Columns.Contains("部门"))
                                    model.v_department_name = dr["部门"].ToString();

                                //部门信息
                                if (!string.IsNullOrEmpty(model.v_department_name))
                                {
                                    zhiji_model = sData.FirstOrDefault(x => x.v_name == model.v_department_name);
                                    if (zhiji_model != null)
                                    {
                                        model.v_department_name = zhiji_model.v_name;
                                        model.i_department_pk = zhiji_model.pk;
                                    }
                                }
                                else
                                {
                                    zhiji_model = sData.FirstOrDefault();
                                    if (zhiji_model != null)
                                    {
                                        model.v_department_name = zhiji_model.v_name;
                                        model.i_department_pk = zhiji_model.pk;
                                    }
                                }
                                if (zhiji_model == null)
                                {
                                    //添加部门信息
                                    zhiji_model = new base_department_info();
                                    zhiji_model.v_name = model.v_department_name;
                                    zhiji_model.i_sort_num = ImportDepartment(sData);
                                    zhiji_model.v_no = zhiji_model.i_sort_num.ToString();
                                    zhiji_model.i_czy_flag = 0;
                                    zhiji_model.t_create_time = DateTime.Now;
                                    zhiji_model.v_operater = PublicVariables.CurrentUser.v_name;
                                    zhiji_model.i_operater_pk = PublicVariables.CurrentUser.pk;
                                    // New departments are placed under the parent number
                                    // "InitDataTree" with i_czy_flag 0.
                                    zhiji_model.v_parent_no = "InitDataTree";
                                    sData.Add(zhiji_model);
                                }

                                // Fixed defaults for each imported employee: status 1, i_js_flag
                                // 1, and the other flags 0.
                                model.i_app_enable = 0;
                                model.i_bz_flag = 0;
                                model.i_error_state = 0;
                                model.i_front_view_commission = 0;
                                model.i_js_flag = 1;
                                model.i_sort_number = DataExtensions.ConvertStringToInt(model.v_no);
                                model.i_state_type = 0;
                                model.i_status = 1;
                                model.i_type = 0;
                                model.v_prestore_item_key = "";
                                model.t_alone_time = null;
                                // Birth and entry dates are not read from the file; both are set
                                // to the day of the import.
                                model.t_datetime_birth = DateTime.Today;
                                model.t_datetime_entry = DateTime.Today;
                                model.t_qj_ks_time = DateTime.Now;
                                model.t_qj_js_time = DateTime.Now;
                                model.t_sb_time = DateTime.Now;
                                model.t_xb_time = DateTime.Now;
                                model.t_xx_time = DateTime.Now;
                                empList.Add(model);//用于插入数据库
                            }

                            // Employees, then departments, then duties are bulk-inserted inside
                            // the transaction opened above.
                            dbContext.BulkInsert(empList);

                            //部门信息
                            sData = sData.Where(x => x.pk == 0).ToList();
                            dbContext.BulkInsert(sData);
                            //职位信息
                            DutyDataLists = DutyDataLists.Where(x => x.pk == 0).ToList();
                            dbContext.BulkInsert(DutyDataLists);

                            // A throw from SaveChanges or Commit lands in the catch, which rolls
                            // back the transaction.
                            int i = dbContext.SaveChanges();
                            transaction.Commit();
                            //生成日志
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // The message depends on both counters; for example, errorCount 2
                                // with correctMemCount 0 gives the "incomplete data" message.
                                if (errorCount > 0 && correctMemCount > 0)
                                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("部分数据不完整未导入，部分员工已存在未导入，其余员工档案导入完成！", "提示");
                                else if (errorCount > 0)
                                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("部分数据不完整未导入，其余员工档案导入完成！", "提示");
                                else if (correctMemCount > 0)
                                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("部分员工已存在未导入，其余员工档案导入完成！", "提示");
                                else
                                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("员工档案导入完成！", "提示");

                                string msg = string.Format("管理员:{0} 工号:{1} 导入了员工信息档案数据", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("EmployeeInfoDataInput", msg, 0);
                                IsBusyVisibility = Visibility.Collapsed;
                                this.IsEnabled = true;

                                // Only employees whose duty or department was created during this
                                // import still have key 0. Each is matched by name against the
                                // filtered new lists and updated individually, after the commit
                                // and outside the transaction.
                                foreach (emp_staff_info emp in empList)
                                {
                                    if (emp.i_duty_pk == 0)
                                    {
                                        bumen_model = DutyDataLists.FirstOrDefault(x => x.v_name == emp.v_duty_name);
                                        if (bumen_model != null)
                                        {
                                            emp.i_duty_pk = bumen_model.pk;
                                            GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(emp);
                                        }
                                    }
                                    if (emp.i_department_pk == 0)
                                    {
                                        zhiji_model = sData.FirstOrDefault(x => x.v_name == emp.v_department_name);
                                        if (zhiji_model != null)
                                        {
                                            emp.i_department_pk = zhiji_model.pk;
                                            GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(emp);
                                        }
                                    }
                                    // The web service is told about every inserted employee,
                                    // whether or not its keys were back-filled.
                                    WebServiceManager.Instance.AddBusinessEmpInfo(emp.v_no);
                                }
                                // These lists were filtered to the new entries, so only duties and
                                // departments created by this import are sent.
                                foreach (base_duty_info duty in DutyDataLists)
                                {
                                    WebServiceManager.Instance.AddDuty(duty.v_no);
                                }
                                foreach (base_department_info department in sData)
                                {
                                    WebServiceManager.Instance.AddDepartment(department.v_no);
                                }
                                // The window closes only on success; the failure path leaves it
                                // open so the import can be retried.
                                this.Close();
                            }));
                        }

                        catch (Exception EX)
                        {
                            //事务-回滚
                            transaction.Rollback();
                            // After the rollback, the error is logged with the inner exception's
                            // message when there is one, and the window is re-enabled.
                            string WriteMsg = EX.InnerException == null ? EX.Message : EX.InnerException.Message;
                            LogHelper.WriteErrorLog(this.GetType(), "导入员工档案数据出现错误" + WriteMsg, EX);
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("员工档案导入失败！", "提示");
                                IsBusyVisibility = Visibility.Collapsed;
                                this.IsEnabled = true;
                            }));
                        }
                    }
                }
            });
            thread.Start();
        }

        /// <summary>
        /// 获取新增部门的编号
        /// </summary>
        /// <param name="valueary"></param>
        /// <returns></returns>
        private int ImportDepartment(List<base_department_info> valueary)
        {
            // Returns the highest numeric v_no plus one, or 1000 for an empty list. For example,
            // v_no values "1000" and "1002" give 1003.
            int curr_sort_num = 0;
            if (valueary != null && valueary.Count > 0)
            {
                // v_no is sorted as a number. A v_no that does not parse counts as 0.
                base_department_info model = valueary.OrderByDescending(e => DataExtensions.ConvertStringToInt(e.v_no)).FirstOrDefault();
                int i_codeNumber = 0;
                // The number is parsed again from the winning entry; a v_no that fails
                // int.TryParse yields 0, so the result would be 1.
                int.TryParse(model.v_no, out i_codeNumber);
                curr_sort_num = i_codeNumber + 1;
            }
            else
            {
                curr_sort_num = 1000;//数据初始化
            }
            return curr_sort_num;
        }
          
        /// <summary>
        /// Numbers new duties the same way ImportDepartment numbers departments: highest numeric
        /// v_no plus one, or 1000 when the list is empty.
        /// </summary>
        private int ImportDuty(List<base_duty_info> valueary) 
        {
            int curr_sort_num = 0;
            if (valueary != null && valueary.Count > 0)
            {
                // Same numeric ordering and parse rules as ImportDepartment.
                base_duty_info model = valueary.OrderByDescending(e => DataExtensions.ConvertStringToInt(e.v_no)).FirstOrDefault();
                int i_codeNumber = 0;
                int.TryParse(model.v_no, out i_codeNumber);
                curr_sort_num = i_codeNumber + 1;
            }
            else
            {
                curr_sort_num = 1000;//数据初始化
            }
            return curr_sort_num;
        }

        /// <summary>
        /// 导出模板、供用户选择，保存文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void indbtnDown_Click(object sender, RoutedEventArgs e)
        {
            // Writes the embedded template bytes to the chosen path; the file dialog limits the
            // choice to the CSV filter.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CSV(*.csv)|*.csv";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fullPath = saveFileDialog.FileName;
                byte[] exceldata = Properties.Resources.EmployeeImportsDataTemplates;
                if (exceldata != null)
                {
                    try
                    {
                        // A failed write is swallowed without a message or log entry, and the
                        // download log line below is then skipped.
                        File.WriteAllBytes(fullPath, exceldata);
                        string msg = string.Format("管理员:{0} 工号:{1} 下载了档案数据导入模板文件", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("EmployeeInfoTempInfo", msg, 0);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 获取有效的数据
        /// </summary>
        /// <param name="isOK"></param>
        /// <returns></returns>
        private List<DataRow> GetCurrentMembers(out bool isOK)
        {
            // Reads this.dt, so the field must already hold the table. Rows with an empty 工号 are
            // dropped, and only the first row of each number is kept.
            isOK = true;
            List<DataRow> rows = (from a in dt.AsEnumerable()
                                  where string.IsNullOrEmpty(a.Field<string>("工号")) == false
                                  group a by a.Field<string>("工号") into g
                                  select g.FirstOrDefault()
                ).ToList();
            // The count falls when numbers repeat or are empty. For numbers A01, A02, A01 and "",
            // two rows remain out of four, so the warning is shown.
            if (rows.Count < dt.Rows.Count)
            {
                isOK = false;
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("工号存在重复,请检查", "提示");
                if (rows != null && rows.Count > 0)
                {
                    string memberNos = "";
                    foreach (var r in rows)
                    {
                        // Counts all rows sharing this number; only numbers appearing more than
                        // once are listed, so the example above logs "A01".
                        IEnumerable<DataRow> result = dt.AsEnumerable().Where(e => e.Field<string>("工号") == r.Field<string>("工号"));
                        if (result != null && result.Count() > 1)
                        {
                            memberNos = memberNos + r["工号"]?.ToString() + ",";
                        }
                    }
                    // Removes the trailing comma left by the loop before the numbers go into the
                    // log text.
                    memberNos = memberNos.TrimEnd(',');
                    string msg = string.Format("管理员:{0} 工号:{1} 导入员工信息档案失败，提示，车牌号码重复{2}！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memberNos);
                    SystemLogger.InsertLoggerToSystem("EmployeeInfoTempInfo", msg, 0);
                }
            }
            return rows;
        }

        /// <summary>
        /// 检查中重复的记录
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        private List<DataRow> CheckCurrentMembers(List<DataRow> rows, out bool isOK)
        {
            // Applies the same empty-number filter and first-row grouping to the given rows. On
            // the output of GetCurrentMembers every number is already unique, so the count is
            // unchanged and isOK stays true.
            isOK = true;
            List<DataRow> validRows = (from a in rows
                                       where string.IsNullOrEmpty(a.Field<string>("工号")) == false
                                       group a by a.Field<string>("工号") into g
                                       select g.FirstOrDefault()).ToList();
            if (validRows.Count < rows.Count)
            {
                isOK = false;
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("工号存在重复,请检查", "提示");
            }
            return validRows;
        }
        #endregion

        #region 事件
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes without saving; any file that was read is simply discarded.
            this.Close();
        }
        #endregion
    }
}

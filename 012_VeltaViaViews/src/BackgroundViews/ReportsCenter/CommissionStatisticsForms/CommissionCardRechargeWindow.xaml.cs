/*
 * Shows membership card sale and recharge commission records for a date range, filtered by
 * department, employment status, staff member, statistic type and card type, and lets the user
 * export or print the grid. On load it fills the fixed combo items and dates, then loads
 * departments, staff and member types, and finally runs one search. Department and status changes
 * reload the staff list, which reselects its first entry, the 全部 placeholder with pk -1. A staff
 * selection change refills itemList with every listed pk, so a search on 全部 covers all listed
 * staff. The search rebuilds CommissionRecordDataLists in place and writes the commission total
 * into a label, with IsBusyVisibility raised while it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;

using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;

using VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms;
using FenteTia.Template;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// CommissionCardRechargeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CommissionCardRechargeWindow : WindowBase
    {

        #region Fields and Properties
        /// <summary>
        /// 繁忙状态属性
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// 繁忙状态属性
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return this._isBusyVisibility;
            }
            set
            {
                this._isBusyVisibility = value;
                // Raising the change lets the bound loading mask show or hide; search and export
                // set this to Visible before their work and Collapsed after it.
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 选择的会员类型
        /// </summary>
        private GarviTro.mem_type _selectMemType;
        /// <summary>
        /// 选择的会员类型
        /// </summary>
        public GarviTro.mem_type SelectMemType
        {
            get
            {
                return this._selectMemType;
            }
            set
            {
                this._selectMemType = value;
                // Search filters by this type's v_no only when its pk is above 0, so the inserted
                // 全部 entry with pk 0 applies no card filter.
                this.OnPropertyChanged("SelectMemType");
            }
        }
        /// <summary>
        /// 会员类型记录
        /// </summary>
        private List<GarviTro.mem_type> _memTypeList;
        /// <summary>
        /// 会员类型记录
        /// </summary>
        public List<GarviTro.mem_type> MemTypeList
        {
            get
            {
                return this._memTypeList;
            }
            set
            {
                this._memTypeList = value;
                this.OnPropertyChanged("MemTypeList");
            }
        }
        /// <summary>
        /// 员工基础档案表数据
        /// </summary>
        private List<GarviTro.emp_staff_info> _staffInfoList = 
            new List<GarviTro.emp_staff_info>();
        /// <summary>
        /// 员工基础档案表数据
        /// </summary>
        public List<GarviTro.emp_staff_info> StaffInfoList
        {
            get { return _staffInfoList; }
            set
            {
                // loadEmployeeData clears the old list and then assigns a new one whose first
                // entry is the 全部 placeholder, so bindings see a fresh list on every reload.
                _staffInfoList = value;
                this.OnPropertyChanged("StaffInfoList");
            }
        }
        /// <summary>
        /// 选择的员工
        /// </summary>
        private GarviTro.emp_staff_info _selectStaffModel;
        /// <summary>
        /// 选择的员工
        /// </summary>
        public GarviTro.emp_staff_info SelectStaffModel
        {
            get { return _selectStaffModel; }
            set
            {
                // Search returns early while this is null; a pk of -1 marks the 全部 placeholder,
                // which makes the search query by itemList instead of one employee.
                _selectStaffModel = value;
                this.OnPropertyChanged("SelectStaffModel");
            }
        }

        /// <summary>
        /// 员工部门
        /// </summary>
        private List<GarviTro.base_department_info> _employeeDepartmentDatas = 
            new List<GarviTro.base_department_info>();
        /// <summary>
        /// 员工部门
        /// </summary>
        public List<GarviTro.base_department_info> EmployeeDepartmentDatas
        {
            get { return _employeeDepartmentDatas; }
            set
            {
                _employeeDepartmentDatas = value;
                this.OnPropertyChanged("EmployeeDepartmentDatas");
            }
        }

        /// <summary>
        /// 选择的部门类型
        /// </summary>
        private GarviTro.base_department_info _selectEmployeeDepartment;
        /// <summary>
        /// 选择的部门类型
        /// </summary>
        public GarviTro.base_department_info SelectEmployeeDepartment
        {
            get { return _selectEmployeeDepartment; }
            set
            {
                // loadEmployeeDepartmentData sets this to the first department, or to null when no
                // departments are returned.
                _selectEmployeeDepartment = value;
                this.OnPropertyChanged("SelectEmployeeDepartment");
            }
        }

        /// <summary>
        /// 提成记录数据
        /// </summary>
        private ObservableCollection<DatagridCommissionRecordModel> _commissionRecordDataLists =
            new ObservableCollection<DatagridCommissionRecordModel>();
        /// <summary>
        /// 提成记录数据
        /// </summary>
        public ObservableCollection<DatagridCommissionRecordModel> CommissionRecordDataLists
        {
            get { return _commissionRecordDataLists; }
            set
            {
                // Search clears and refills this collection in place rather than assigning a new
                // one through this setter.
                _commissionRecordDataLists = value;
                this.OnPropertyChanged("CommissionRecordDataLists");
            }
        }

        /// <summary>
        /// 选择全部员工时的员工编号集合
        /// </summary>
        private List<int> itemList = new List<int>();

        #endregion

        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        public CommissionCardRechargeWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Button Event

        /// <summary>
        /// 窗体加载函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            #region 加载在职状态项

            // Selecting index 0 here makes the first staff load use status -1, the 全体 entry.
            TzxComboBoxGender.Items.Add("全体");
            TzxComboBoxGender.Items.Add("在职");
            TzxComboBoxGender.Items.Add("离职");
            TzxComboBoxGender.SelectedIndex = 0;

            #endregion

            #region 加载统计类型

            // Search reads only the selected index: 0 keeps operation types 0 and 1, 1 keeps only
            // type 0 and 2 keeps only type 1.
            TzxComboBoxGoodsType.Items.Add("全部");
            TzxComboBoxGoodsType.Items.Add("会员卡销售");
            TzxComboBoxGoodsType.Items.Add("会员卡充值");
            TzxComboBoxGoodsType.SelectedIndex = 0;

            #endregion

            #region 加载时间
            // Start and end are passed through GetMarketingTime, with true for the start and false
            // for the end.
            dtpStartDate.SelectedDateTime =
                MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime =
                MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            // The end time is then replaced with the current time, so the adjusted end value from
            // the line above is not kept.
            dtpEndDate.SelectedDateTime = DateTime.Now;
            #endregion


            //加载员工部门
            this.loadEmployeeDepartmentData();

            #region 加载员工数据

            // Staff are loaded for department number 0 with the status chosen above. This puts the
            // 全部 entry first and selects it, and the final search needs a staff selection because
            // BtnSearch_Click returns at once while SelectStaffModel is null.
            this.loadEmployeeData(0);

            #endregion
            #region 加载会员类型

            // The final search reads SelectMemType, which this sets to the 全部 entry whenever any
            // member types exist.
            this.loadMemType();
            #endregion

            //搜索数据
            this.BtnSearch_Click(null, null);
        }

        /// <summary>
        /// 导出按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            //判断当前数据
            if (this.CommissionRecordDataLists == null
                || this.CommissionRecordDataLists.Count == 0)
            {
                MessageBoxHelper.ShowMessage("当前列表中无数据，请手动导入再进行导出吧！", MessageType.HINT);

                return;
            }

            // bl stays true below 2000 rows. From 2000 rows up, the user's answer to the question
            // decides whether the export goes on.
            bool bl = true;
            if (this.CommissionRecordDataLists.Count >= 2000)
            {
                bl = MessageBoxHelper.ShowMessage("数据量超过2000条，会影响导出速度，确定导出吗？", MessageType.QUESTION);
            }

            if (bl == false)
            {
                return;
            }

            //设置忙碌状态
            IsBusyVisibility = Visibility.Visible;

            //执行导出
            Task.Factory.StartNew(ThreadExport);
        }

        /// <summary>
        /// 执行导出
        /// </summary>
        private void ThreadExport()
        {
            //向当前线程发送异步消息
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
            {
                //调用导出方法
                ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridStaffCommissionList, LoadingMask);

                // The task started by BtnExport_Click only queues this work back onto the UI
                // dispatcher at Background priority, because the export reads
                // dataGridStaffCommissionList. The busy state is cleared once ExportDataGridSaveAs
                // returns.
                this.IsBusyVisibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// 打印按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            //获取窗体名称
            string windowName = this.Title;

            //判断当前数据
            if (this.CommissionRecordDataLists == null
                || this.CommissionRecordDataLists.Count == 0)
            {
                MessageBoxHelper.ShowMessage("当前记录数据为空，无法执行打印操作", MessageType.HINT);

                return;
            }

            // The subtitle reads 从 start 到 end. In the format strings each slash is the culture's
            // date separator, and the print call takes the grid itself rather than the record
            // list.
            string strDate = "";
            DateTime dtStart = this.dtpStartDate.SelectedDateTime;
            DateTime dtEnd = this.dtpEndDate.SelectedDateTime;
            strDate = "从 " + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd // HH:mm:ss");
            strDate += " 到 " + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd // HH:mm:ss");

            //开始打印
            PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, windowName, strDate, "", false, true);
        }

        #endregion

        #region Grid Event
        /// <summary>
        /// 搜索按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Without a staff selection nothing is queried, and the grid keeps its previous rows.
            if (this.SelectStaffModel == null) { return; }

            //当前忙碌状态
            this.IsBusyVisibility = Visibility.Visible;

            //提成记录集合
            List<GarviTro.emp_commission_record> rechargeInfoModelList = null;

            //判断员工id
            if (this.SelectStaffModel.pk > 0)
            {
                // A real staff pk queries only that employee's records between the two selected
                // times.
                rechargeInfoModelList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, SelectStaffModel.pk).ToList();
            }
            else
            {
                // Any non-positive pk, in practice the 全部 placeholder, queries by itemList, the
                // pks collected when the placeholder was selected.
                rechargeInfoModelList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(this.dtpStartDate.SelectedDateTime, this.dtpEndDate.SelectedDateTime, this.itemList).ToList();
            }

            //指定销售类型
            if (this.TzxComboBoxGoodsType.SelectedIndex == 0)
            {
                // Each branch also drops records without a member number. A selected index outside
                // 0 to 2 leaves the list unfiltered by type.
                rechargeInfoModelList = rechargeInfoModelList.Where(e1 => ((e1.i_operation_type == 0 || e1.i_operation_type == 1) && e1.v_mem_no != null)).ToList();
            }
            else if (this.TzxComboBoxGoodsType.SelectedIndex == 1)
            {
                rechargeInfoModelList = rechargeInfoModelList.Where(e1 => (e1.i_operation_type == 0 && e1.v_mem_no != null)).ToList();
            }
            else if (this.TzxComboBoxGoodsType.SelectedIndex == 2)
            {
                rechargeInfoModelList = rechargeInfoModelList.Where(e1 => (e1.i_operation_type == 1 && e1.v_mem_no != null)).ToList();
            }

            //指定提成数额不为0的
            if (rechargeInfoModelList != null)
            {
                // Records whose f_money is null or 0 are dropped, because GetValueOrDefault turns
                // null into 0.
                rechargeInfoModelList = rechargeInfoModelList.Where(e1 => e1.f_money.GetValueOrDefault() != 0).ToList();
            }

            //判断卡的类型
            if (this.SelectMemType != null
                && this.SelectMemType.pk > 0)
            {
                // The card filter compares each record's v_mem_type_no with the chosen type's
                // v_no.
                rechargeInfoModelList = rechargeInfoModelList.Where(e1 => (e1.v_mem_type_no == this.SelectMemType.v_no)).ToList();
            }
            //清除数据
            CommissionRecordDataLists.Clear();

            DatagridCommissionRecordModel model = null;
            //遍历提成记录
            foreach (GarviTro.emp_commission_record modelTemp in rechargeInfoModelList)
            {
                model = new DatagridCommissionRecordModel();
                //设置记录
                model.DataSource = modelTemp;
                // OperationType text is set only for types 0 and 1, which are the only types the
                // filters above keep.
                if (modelTemp.i_operation_type == 0)
                {
                    model.OperationType = "会员卡销售";
                }
                else if (modelTemp.i_operation_type == 1)
                {
                    model.OperationType = "会员卡充值";
                }

                // For commission way 0 the rate is recomputed from the amounts and written back
                // into the record: f_money 15 on a total of 300 gives 15 / 300 * 100 = 5, shown as
                // 按比例5%. With a zero total, the stored rate is shown unchanged.
                if (modelTemp.i_commission_way == 0)
                {
                    if (modelTemp.f_goods_total_money != 0)
                    {
                        modelTemp.i_commission_rate = Convert.ToInt32((modelTemp.f_money / modelTemp.f_goods_total_money) * 100);
                    }
                    model.StrCommissionType = "按比例" + modelTemp.i_commission_rate + "%";
                }
                else
                {
                    // Any other way shows the fixed commission amount in yuan instead of a rate.
                    model.StrCommissionType = "按金额" + modelTemp.f_commission_money + "元";
                }

                // i_commission_type is overwritten on the record according to the operation type.
                // Type 3 maps to 中医开具卡, and types 0 and 1 both map to 会员卡销售.
                if (model.DataSource.i_operation_type == 3)
                {
                    model.DataSource.i_commission_type = Convert.ToInt32(GarviTro.Enums.CommissionTypeEnum.中医开具卡);
                }
                if (model.DataSource.i_operation_type == 0)
                {
                    model.DataSource.i_commission_type = Convert.ToInt32(GarviTro.Enums.CommissionTypeEnum.会员卡销售);
                }
                if (model.DataSource.i_operation_type == 1)
                {
                    model.DataSource.i_commission_type = Convert.ToInt32(GarviTro.Enums.CommissionTypeEnum.会员卡销售);
                }
                //添加集合
                this.CommissionRecordDataLists.Add(model);
            }

            // f_money.Value is safe here because the non-zero filter already removed null amounts.
            // The total is formatted as fixed-point with the culture's default decimal digits.
            this.lblTotalCommission.Text = this.CommissionRecordDataLists.Sum(e1 => e1.DataSource.f_money.Value).ToString("F");

            //当前执行完毕
            this.IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 部门切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxComboBoxDepartment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //得到部门选项
            if (SelectEmployeeDepartment == null)
            {
                // With no department selected, staff of every department are loaded through
                // department number 0.
                this.loadEmployeeData(0);
            }
            else
            {
                int deptNo = 0;
                // A department whose v_parent_no is "0" falls back to 0 like no selection. Any
                // other department passes its own pk.
                if (this.SelectEmployeeDepartment.v_parent_no != "0")
                {
                    deptNo = SelectEmployeeDepartment.pk;
                }
                this.loadEmployeeData(deptNo);
            }
        }

        /// <summary>
        /// 在职状态切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxComboBoxGender_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int deptNo = 0;
            // The same department rule as the department handler is applied, so a status change
            // alters only the status filter.
            if(SelectEmployeeDepartment != null&&SelectEmployeeDepartment.v_parent_no != "0")
            {
                deptNo = SelectEmployeeDepartment.pk;
            }
            //调用职员选择方法
            this.loadEmployeeData(deptNo);
        }

        /// <summary>
        /// 选择职员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxStaff_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // itemList is emptied on every change, so it holds pks only while the 全部 placeholder
            // is selected.
            itemList.Clear();
            if (this.SelectStaffModel == null)
            {
                return;
            }
            if (SelectStaffModel.pk == -1)
            {
                // The placeholder's own -1 is included, since it is the first item of
                // StaffInfoList.
                foreach (GarviTro.emp_staff_info ii in StaffInfoList)
                {
                    itemList.Add(ii.pk);
                }
            }
        }

        #endregion

        #region Loading Methods

        /// <summary>
        /// 执行加载会员类型方法
        /// </summary>
        private void loadMemType()
        {
            //获取会员类型列表
            List<GarviTro.mem_type> staffModelList =
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetAllLxModelList();

            // With no member types, only the base busy indicator is hidden. MemTypeList and
            // SelectMemType are left unset, so the search then applies no card filter.
            if (staffModelList == null || staffModelList.Count == 0)
            {
                //设置繁忙属性
                base.IsNowBusyVisibility = Visibility.Hidden; 

                return;
            }

            // Placeholder with pk 0, which the search treats as no card filter.
            GarviTro.mem_type model = new GarviTro.mem_type();
            model.pk = 0;
            model.v_no = "0";
            model.v_name = "全部";
            //插入全部选项
            staffModelList.Insert(0, model);

            //加载集合
            this.MemTypeList = staffModelList;
            
                // The combo shows v_name, and its selected value is the type's v_no.
                this.cbxCardType.DisplayMemberPath = "v_name";
                this.cbxCardType.SelectedValuePath = "v_no";
   
            //默认第一个选中
            this.SelectMemType = this.MemTypeList.FirstOrDefault();

        }

        /// <summary>
        /// 执行加载员工方法
        /// </summary>
        private void loadEmployeeData(int deptNo)
        {
            #region 加载员工

            // The old list is cleared first, so if the query below throws, StaffInfoList stays
            // empty and the error is only logged.
            this.StaffInfoList.Clear();

            // Status is the selected index minus one: 全体 gives -1, 在职 0 and 离职 1. With no
            // selection, -1 is used as well.
            int isRegularManager = -1;
            if (this.TzxComboBoxGender.SelectedIndex > -1)
            {
                isRegularManager = this.TzxComboBoxGender.SelectedIndex;
                isRegularManager = isRegularManager - 1;
            }

            try
            {
                List<GarviTro.emp_staff_info> employeeInfoList =
                    new List<GarviTro.emp_staff_info>();
                // A placeholder with pk -1 heads the list; ComboBoxStaff_SelectionChanged and the
                // search treat that pk as all listed staff.
                GarviTro.emp_staff_info model = new GarviTro.emp_staff_info();
                model.pk = -1;
                model.v_name = "全部";
                model.v_no = "全部";
                employeeInfoList.Add(model);

                //查询员工
                List<GarviTro.emp_staff_info> staffInfoList =
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance
                        .GetDepartmentEmployeeInfos(deptNo, isRegularManager);

                // AddRange throws on a null result, and the catch below logs it.
                employeeInfoList.AddRange(staffInfoList);
                this.StaffInfoList = employeeInfoList;
                // Every reload reselects the first entry, the 全部 placeholder.
                ComboBoxStaff.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message.
                string sqlError = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载员工方法执行异常：" + sqlError, ex);
            }
            #endregion

        }

        /// <summary>
        /// 加载部门
        /// </summary>
        private void loadEmployeeDepartmentData()
        {
            List<GarviTro.base_department_info> departmentList = new List<GarviTro.base_department_info>();
            //获取部门数据
            List<GarviTro.base_department_info> employeeAreaModelList =
                DepartmentManager.Instance.GetEmpDepartmentModelList();

            // A null or empty result leaves the list empty, so SelectEmployeeDepartment becomes
            // null.
            if (employeeAreaModelList != null && employeeAreaModelList.Count > 0)
            {
                departmentList.AddRange(employeeAreaModelList);
            }

            //加载集合
            this.EmployeeDepartmentDatas = departmentList;
            this.SelectEmployeeDepartment = departmentList.FirstOrDefault();
        }
        #endregion
    }
}

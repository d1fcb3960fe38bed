/*
 * Shows employee commission records for a chosen time range and lets the user narrow them by
 * department, gender, employee, goods type, member or non-member consumption and hand type, then
 * export, print or add records. The Loaded handler fills the department list and every combo box,
 * then runs the first search. Department and gender changes rebuild the employee list through
 * EmpSelectLoad, which keeps an unfiltered master copy in metalEmployeeList for the search box to
 * filter. A search reads all filter values on the UI thread, then queries and builds grid rows on
 * a background task and posts progress text, the finished list, a total row and the summary labels
 * back through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using QuaviNex.Log;
using ElmeVia.Modules;
using MarketingTimeHelper = ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using CalneZa.UI;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms
{
    /// <summary>
    /// EmpComDetail.xaml 的交互逻辑
    /// </summary>
    public partial class EmpComDetailWindow : WindowBase
    {
        public EmpComDetailWindow()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties, so each setter
            // below must raise OnPropertyChanged for the view to refresh.
            DataContext = this;
        }

        #region ModelProperty
        private System.Windows.Visibility isBusyVisibility;
        /// <summary>
        /// Set to Visible while a search or export is running and to Collapsed when it ends.
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        #region 员工数据相关属性
        public emp_staff_info selectEmployeeData;
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
        }

        /// <summary>
        /// The list actually bound to the staff combo box; it is replaced, not edited, whenever the
        /// search text changes, so it can be a filtered subset of metalEmployeeList.
        /// </summary>
        private ObservableCollection<emp_staff_info> employeeDataLists = new ObservableCollection<emp_staff_info>();
        public ObservableCollection<emp_staff_info> EmployeeDataLists
        {
            get { return employeeDataLists; }
            set
            {
                employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        private List<base_department_info> employeeDepartmentDatas = new List<base_department_info>();
        public List<base_department_info> EmployeeDepartmentDatas
        {
            get { return employeeDepartmentDatas; }
            set { employeeDepartmentDatas = value; OnPropertyChanged("EmployeeDepartmentDatas"); }
        }

        public base_department_info selectEmployeeDepartment;
        public base_department_info SelectEmployeeDepartment
        {
            get { return selectEmployeeDepartment; }
            set { selectEmployeeDepartment = value; OnPropertyChanged("SelectEmployeeDepartment"); }
        }

        /// <summary>
        /// Text treated as "no filter" by the SearchString setter.
        /// </summary>
        public string placeHolderString = "无";
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; OnPropertyChanged("PlaceHolderString"); }
        }

        private string searchString;
        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
                string searchStr = "";
                // When the box holds the placeholder, searchStr stays empty, and Contains("") is
                // true for every name, so the whole master list comes back.
                if (SearchString != placeHolderString)
                {
                    searchStr = searchString;
                }
                // Filters the master list rather than the displayed one, so deleting characters
                // widens the result again. For example, "12" keeps every employee whose name or
                // number contains "12".
                List<emp_staff_info> collection = metalEmployeeList.Where(e => e.v_name.Contains(searchStr) || e.v_no.Contains(searchStr)).ToList();//输入框查询
                if (EmployeeDataLists != null)
                {
                    // A new collection is assigned so the setter raises the change notification
                    // and the combo box rebinds.
                    this.EmployeeDataLists = new ObservableCollection<emp_staff_info>(collection);
                }
                OnPropertyChanged("SearchString");
            }
        }
        #endregion

        #region 商品类型相关属性
        public base_goods_type selectGoodsTypeData;
        public base_goods_type SelectGoodsTypeData
        {
            get { return selectGoodsTypeData; }
            set
            {
                selectGoodsTypeData = value;
                OnPropertyChanged("SelectGoodsTypeData");
            }
        }

        private List<base_goods_type> goodsTypeDataLists = new List<base_goods_type>();
        public List<base_goods_type> GoodsTypeDataLists
        {
            get { return goodsTypeDataLists; }
            set { goodsTypeDataLists = value; OnPropertyChanged("GoodsTypeDataLists"); }
        }

        public string placeHolderStringType = "无";
        public string PlaceHolderStringType
        {
            get { return placeHolderStringType; }
            set { placeHolderStringType = value; OnPropertyChanged("PlaceHolderStringType"); }
        }

        private string searchStringType;
        public string SearchStringType
        {
            get { return searchStringType; }
            set
            {
                searchStringType = value;
                string searchStr = "";
                if (SearchStringType != placeHolderString)
                {
                    searchStr = searchStringType;
                }
                // Same filtering as SearchString, but over the master goods-type list
                // metalTypeList, matching on name or number.
                List<base_goods_type> collection = metalTypeList.Where(e => e.v_name.Contains(searchStr)
                || e.v_no.Contains(searchStr)).ToList();//输入框查询
                if (GoodsTypeDataLists != null)
                {
                    this.GoodsTypeDataLists = new List<base_goods_type>(collection);
                }
                OnPropertyChanged("SearchStringType");
            }
        }
        #endregion

        /// <summary>
        /// Grid rows for the current search; after a search it ends with one extra total row added
        /// by addTotalCommissionRow.
        /// </summary>
        private ObservableCollection<DatagridCommissionRecordModel> commissionRecordDataLists = new ObservableCollection<DatagridCommissionRecordModel>();
        public ObservableCollection<DatagridCommissionRecordModel> CommissionRecordDataLists
        {
            get { return commissionRecordDataLists; }
            set
            {
                commissionRecordDataLists = value;
                OnPropertyChanged("CommissionRecordDataLists");
            }
        }

        #region 打击相关属性
        private List<base_hand_type> handTypeList = new List<base_hand_type>();
        public List<base_hand_type> HandTypeList
        {
            get { return handTypeList; }
            set
            {
                handTypeList = value;
                OnPropertyChanged("HandTypeList");
            }
        }

        private base_hand_type selectHandTypeModel;
        public base_hand_type SelectHandTypeModel
        {
            get { return selectHandTypeModel; }
            set
            {
                selectHandTypeModel = value;
                OnPropertyChanged("SelectHandTypeModel");
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// Filled by ComboBoxStaff_SelectionChanged with the pk of every entry in EmployeeDataLists
        /// when the "全部" entry is chosen, and passed to the list-based record query.
        /// </summary>
        private List<int> departmentIdList = new List<int>();
        /// <summary>
        /// Master copy of the employees for the current department and gender, including the "全部"
        /// row; only EmpSelectLoad rebuilds it.
        /// </summary>
        private List<emp_staff_info> metalEmployeeList = new List<emp_staff_info>();
        /// <summary>
        /// Master copy used by the goods-type search filter.
        /// </summary>
        private List<base_goods_type> metalTypeList=new List<base_goods_type>();

        #region 初始化相关
        /// <summary>
        /// 员工提成详细记录窗口加载事件
        /// </summary>
        private void EmployeeComDetailWindows_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Departments are loaded first so SelectEmployeeDepartment holds a value before
                // the combo boxes that rebuild the employee list are filled.
                getEmployeeDepartment();
                // The start and end dates are adjusted by the marketing-time helper, with true for
                // the start of the range and false for the end.
                this.dtpStartDate.SelectedDateTime = MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
                this.dtpEndDate.SelectedDateTime = MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
                // The end date is then set to the current moment, which replaces the adjusted
                // value from the line above.
                this.dtpEndDate.SelectedDateTime = DateTime.Now;
                this.loadedSelectData();
                loadComboBoxGender();
                loadComboBoxGoodsType();
                loadComboBoxConsumeType();
                loadComboBoxHandType();
                // Runs last, because the search reads every combo box and the selected hand type
                // filled by the calls above.
                getEmployeeCommissionListInfo();
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, because it usually
                // carries the underlying cause; the full exception is passed along too.
                string exMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载提点详情页面出现异常:" + exMsg, ex);
            }

        }
        /// <summary>
        /// 员工下拉框初始化
        /// </summary>
        /// <param name="departmentId"></param>
        private void EmpSelectLoad(int departmentId)
        {
            // Both lists are cleared first, so if the department query throws, the staff combo box
            // is left empty rather than stale.
            this.EmployeeDataLists.Clear();
            this.metalEmployeeList.Clear();
            int gender = -1;
            if (this.ZenrarenComboBoxGender.SelectedIndex > -1)
            {
                gender = this.ZenrarenComboBoxGender.SelectedIndex;
                // The gender box holds "其他", "男", "女" in that order, so index 0 becomes -1, index
                // 1 becomes 0 and index 2 becomes 1. No selection also gives -1.
                gender--;//因为有其他这一个所以要减去1
            }
            try
            {
                // In the HotelCloudDesktop mode, a logged-in employee whose
                // i_front_view_commission is 1 sees only their own records: the list holds just
                // that employee and no "全部" entry is added.
                if (App.m_formArgs == "HotelCloudDesktop" && PublicVariables.CurrentLoginEmp != null
                    && PublicVariables.CurrentLoginEmp.i_front_view_commission == 1)
                {
                    metalEmployeeList.Add(PublicVariables.CurrentLoginEmp);
                    this.EmployeeDataLists = new ObservableCollection<emp_staff_info>(metalEmployeeList);
                    this.ComboBoxStaff.SelectedIndex = 0;
                    return;
                }
                //添加一个特殊值作为全部
                emp_staff_info empInfoModel = new emp_staff_info();
                // pk -1 marks the "全部" row; the staff selection handler checks for it, and because
                // the search only queries by a single employee when pk is above 0, it takes the
                // other branch.
                empInfoModel.pk = -1;
                empInfoModel.v_name = "全部";
                empInfoModel.v_no = "QuanBu";
                metalEmployeeList.Add(empInfoModel);
                //获得部门查询获得的所有的员工信息
                List<emp_staff_info> empInfoModelList = EmployeeManager.Instance.GetDepartmentEmployeeInfos(departmentId, gender);
                metalEmployeeList.AddRange(empInfoModelList);
                this.EmployeeDataLists = new ObservableCollection<emp_staff_info>(metalEmployeeList);
                // Selecting index 0 picks "全部" by default, or the single employee in the branch
                // above.
                this.ComboBoxStaff.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string exMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "加载员工列表出现异常:" + exMsg, ex);
            }
        }
        /// <summary>
        /// 加载商品类型下拉框数据源
        /// </summary>
        private void loadComboBoxGoodsType()
        {
            // The order of these items matters: searchEmployeeCommissionListInfo filters by
            // SelectedIndex, so index 0 through 9 must stay in step with its goods-type switch.
            this.ZenrarenComboBoxGoodsType.Items.Add("全部");
            this.ZenrarenComboBoxGoodsType.Items.Add("开房收益");
            this.ZenrarenComboBoxGoodsType.Items.Add("台位费");
            this.ZenrarenComboBoxGoodsType.Items.Add("茶水费");
            this.ZenrarenComboBoxGoodsType.Items.Add("服务费");
            this.ZenrarenComboBoxGoodsType.Items.Add("房费");
            this.ZenrarenComboBoxGoodsType.Items.Add("押金");
            this.ZenrarenComboBoxGoodsType.Items.Add("续住费");
            this.ZenrarenComboBoxGoodsType.Items.Add("服务员点钟");
            this.ZenrarenComboBoxGoodsType.Items.Add("外卖业绩");
            this.ZenrarenComboBoxGoodsType.SelectedIndex = 0;
        }
        /// <summary>
        /// 加载消费类型下拉框数据源
        /// </summary>
        private void loadComboBoxConsumeType()
        {
            // Index 0 keeps all records, 1 keeps those with a member number and 2 those without,
            // as handled by the consume-type switch in the search.
            this.ZenrarenComboBoxConsumeType.Items.Add("全部");
            this.ZenrarenComboBoxConsumeType.Items.Add("会员消费");
            this.ZenrarenComboBoxConsumeType.Items.Add("非会员消费");
            this.ZenrarenComboBoxConsumeType.SelectedIndex = 0;
        }
        /// <summary>
        /// 加载打击名称
        /// </summary>
        private void loadComboBoxHandType()
        {
            List<base_hand_type> handTypeListModel = new List<base_hand_type>();
            base_hand_type handTypeModelAll = new base_hand_type();
            // pk -1 marks "全部"; the search skips the hand filter for it.
            handTypeModelAll.pk = -1;
            handTypeModelAll.v_name = "全部";
            handTypeModelAll.v_no = "QuanBu";
            handTypeListModel.Add(handTypeModelAll);
            List<base_hand_type> dataLists = HandManager.Instance.GetHandTypeModelList();
            handTypeListModel.AddRange(dataLists);
            HandTypeList = handTypeListModel;
            // Selects the "全部" entry, which is always first in the list.
            SelectHandTypeModel = HandTypeList.FirstOrDefault();
        }
        #endregion

        #region 查询
        /// <summary>
        /// 查询员工提点详细情况
        /// </summary>
        private void searchEmployeeCommissionListInfo()
        {
            // Clearing the grid and running the summary at once resets the count and money labels
            // to zero before the background work starts.
            LoadingMask.TextBlockShowText.Text = "正在获取数据...";
            CommissionRecordDataLists.Clear();
            this.summaryOfCommissionStatistics();//计算界面统计数据
            // With no employee selected there is nothing to query, so the grid stays empty.
            if (SelectEmployeeData == null)
            {
                return;
            }
            IsBusyVisibility = Visibility.Visible;
            // Every control value is read here on the UI thread, because WPF controls can't be
            // accessed from the worker thread started below.
            DateTime startTime = dtpStartDate.SelectedDateTime;
            DateTime endTime = dtpEndDate.SelectedDateTime;
            int selectedEmpId = SelectEmployeeData.pk;
            int goodsTypeselectedIndex = this.ZenrarenComboBoxGoodsType.SelectedIndex;
            int consumeType = this.ZenrarenComboBoxConsumeType.SelectedIndex;
            int departmentIndex = this.ZenrarenComboBoxDepartment.SelectedIndex;
            int searGender = this.ZenrarenComboBoxGender.SelectedIndex;
            //打击类型
            var handTypeTemp = this.SelectHandTypeModel;

            //新增临时列表
            ObservableCollection<DatagridCommissionRecordModel> EmpCommissionInfodataLists = new ObservableCollection<DatagridCommissionRecordModel>();

            Task.Factory.StartNew(() =>
            {
                // Background priority queues this update behind pending UI work; the task goes on
                // without waiting for it.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                {
                    this.IsBusyVisibility = Visibility.Visible;
                }));


                List<emp_commission_record> commInfoList;
                // Uses the single-id query when a specific employee is chosen, or when department
                // index 0 and gender index 0 are both selected; in that case a "全部" pick passes -1
                // as the id. Every other case queries by the ids in departmentIdList.
                if (selectedEmpId > 0 || (departmentIndex == 0 && searGender == 0))
                {
                    commInfoList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(startTime, endTime,
                        selectedEmpId).ToList();

                }
                else
                {
                    commInfoList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(startTime, endTime,
                         departmentIdList).ToList();
                }

                //数据筛选按商品类型筛选
                switch (goodsTypeselectedIndex)
                {
                    case 0:
                        break;
                    case 1:
                        commInfoList = commInfoList.Where(e => e.i_good_type == 0 && e.i_operation_type == 2).ToList();
                        break;
                    case 2:
                        commInfoList = commInfoList.Where(e => e.i_good_type == 1 && e.i_operation_type == 2).ToList();
                        break;
                    case 3:
                        commInfoList = commInfoList.Where(e => e.i_good_type == 2 && e.i_operation_type == 2).ToList();
                        break;
                    case 4:
                        commInfoList = commInfoList.Where(e => e.i_operation_type == 0).ToList();
                        break;
                    case 5:
                        commInfoList = commInfoList.Where(e => e.i_operation_type == 1).ToList();
                        break;
                    case 6:
                        commInfoList = commInfoList.Where(e => e.i_operation_type == 3).ToList();
                        break;
                    case 7:
                        commInfoList = commInfoList.Where(e => e.i_operation_type == 4).ToList();
                        break;
                    case 8:
                        commInfoList = commInfoList.Where(e => e.i_operation_type == 5).ToList();
                        break;
                    case 9:
                        commInfoList = commInfoList.Where(e => e.i_operation_type == 6).ToList();
                        break;
                    default: break;
                }
                //数据筛选按消费类型筛选
                switch (consumeType)
                {
                    case 0: break;
                    case 1:
                        // A record counts as member consumption only when v_mem_no is not null; an
                        // empty string still counts as member.
                        commInfoList = commInfoList.Where(e => null != e.v_mem_no).ToList();
                        break;
                    case 2:
                        commInfoList = commInfoList.Where(e => null == e.v_mem_no).ToList();
                        break;
                    default: break;
                }
                //按照打击筛选
                List<base_hand_info> handInfoList = null;
                // handInfoList stays null for "全部" or no selection, and a null list switches off
                // the hand filter in the loop below.
                if (handTypeTemp != null && handTypeTemp.pk != -1)
                {
                    handInfoList = HandManager.Instance.GetHandInfoModelList(handTypeTemp.pk);
                }
                DatagridCommissionRecordModel commissionRecordModel;

                //获得这个时段的账单商品 获得其中对应的账单分类组别的项目号
                List<bill_order_item> billOrderItems = BillsManager.Instance.GetTimeBillOrderItemModelList(startTime, endTime, 0);
                //获得这个时段的账单数据项目号
                List<bill_order_data> billOrderDatas = BillsManager.Instance.GetTimeBillOrderDataModelList(startTime, endTime);

                int currentIndex = 0;
                // When there are no records the loop body never runs, so the progress division by
                // totalOrder below never sees zero.
                int totalOrder = commInfoList.Count;

                foreach (var item in commInfoList)
                {
                    commissionRecordModel = new DatagridCommissionRecordModel();
                    commissionRecordModel.DataSource = item;

                    // Commission way 0 is shown as a percentage rate; any other way is shown as a
                    // fixed amount.
                    if (item.i_commission_way == 0)
                    {
                        if (item.f_money != null && item.f_goods_total_money != null && item.f_goods_total_money != 0)
                        {
                            // Recomputes the rate from the actual amounts and writes it back into
                            // the record itself. For example, f_money 15 and f_goods_total_money
                            // 100 give 0.15 × 100 = 15. A null or zero total keeps the stored
                            // rate.
                            item.i_commission_rate = Convert.ToInt32((item.f_money / item.f_goods_total_money).Value * 100);
                        }
                        commissionRecordModel.StrCommissionType = " 按比例:" + item.i_commission_rate + "";
                    }
                    else
                    {
                        commissionRecordModel.StrCommissionType = "按定额:" + item.f_commission_money + "";
                    }
                    //新增商品类型
                    if (commissionRecordModel.DataSource.i_operation_type == 3)//点钟台
                    {
                        // These assignments change i_commission_type on the record object itself,
                        // which the grid then shows through DataSource.
                        commissionRecordModel.DataSource.i_commission_type = 10;
                    }
                    if (commissionRecordModel.DataSource.i_operation_type == 0)//开架
                    {
                        commissionRecordModel.DataSource.i_commission_type = 11;
                    }
                    if (commissionRecordModel.DataSource.i_operation_type == 1)//续钟
                    {
                        commissionRecordModel.DataSource.i_commission_type = 11;
                    }
                    //查询房间号信息
                    var order = billOrderDatas.FirstOrDefault(o => o.v_no == item.v_dd_no);
                    if (null != order)
                    {
                        bill_order_item orderItem = billOrderItems.FirstOrDefault(p => p.v_guid == item.v_guid);
                        // When the bill item found by the record's v_guid carries a different
                        // order number than the matched bill, the item's own room and v_sp_no are
                        // used; otherwise the bill's room and hand numbers are used.
                        if (orderItem != null && orderItem.v_order_no != order.v_no)
                        {
                            commissionRecordModel.RoomNo = orderItem.v_room_no;
                            commissionRecordModel.HandNo = orderItem.v_sp_no;
                        }
                        else
                        {
                            commissionRecordModel.RoomNo = order.v_room_no;
                            commissionRecordModel.HandNo = order.v_hand_no;
                        }
                    }
                    currentIndex++;
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                    {
                        // Percentage of records handled so far, rounded to two places. For
                        // example, 50 of 200 gives 25.00.
                        decimal schedule = Math.Round((decimal)currentIndex * 100 / totalOrder, 2);
                        this.LoadingMask.TextBlockShowText.Text = "已加载" + schedule.ToString() + "%数据";
                    }));

                    //筛选鼓手数据，是否加到表格集合里面去
                    if (handInfoList != null)
                    {
                        // Only records whose HandNo equals the v_no of a hand entry of the chosen
                        // type are kept, so records with no hand number are dropped whenever a
                        // specific hand type is chosen.
                        var handInfo = handInfoList.FirstOrDefault(handType => handType.v_no == commissionRecordModel.HandNo);
                        if (handInfo == null)
                        {
                            continue;
                        }
                    }
                    EmpCommissionInfodataLists.Add(commissionRecordModel);
                }

                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                {
                    // The list is assigned first because addTotalCommissionRow sums whatever
                    // CommissionRecordDataLists holds at that moment; the summary afterwards
                    // leaves out the total row it adds.
                    this.CommissionRecordDataLists = EmpCommissionInfodataLists;
                    this.addTotalCommissionRow();
                    this.summaryOfCommissionStatistics();//计算界面统计数据
                    this.IsBusyVisibility = Visibility.Collapsed;
                }));

            });
        }
        /// <summary>
        /// 计算统计数据
        /// </summary>
        private void summaryOfCommissionStatistics()
        {
            // Leaves out the total row, which carries "QuanBu" as its staff number, so the count
            // and sums cover only real records.
            List<DatagridCommissionRecordModel> selectData = this.CommissionRecordDataLists.Where(e => e.DataSource.v_staff_no != "QuanBu").ToList();//调用赋值，该方法添加特殊处理
            if (selectData == null)
            {
                return;
            }
            this.labelNumber.Content = selectData.Count;
            // "C2" formats the sums as currency with two decimals in the current culture; null
            // amounts are skipped rather than counted as zero.
            this.labelMoney.Content = selectData.Where(e => e.DataSource.f_money != null).Sum(e => e.DataSource.f_money.Value).ToString("C2");
            this.totalMoney.Content = selectData.Where(e => e.DataSource.f_goods_total_money != null).Sum(e => e.DataSource.f_goods_total_money.Value).ToString("C2");
        }
        #endregion

        #region 按鈕事件
        /// <summary>
        /// 查询
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            getEmployeeCommissionListInfo();
        }
        /// <summary>
        /// 导出
        /// </summary>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            if (this.CommissionRecordDataLists == null || this.CommissionRecordDataLists.Count == 0)
            {
                MessageBoxHelper.Show("无导出数据.", "友情提示");
                return;
            }
            else
            {
                bool isConfirm = true;
                // At 2000 rows or more the user must confirm first; the count includes the total
                // row.
                if (this.CommissionRecordDataLists.Count >= 2000)
                {
                    isConfirm = MessageBoxHelper.Show("数据记录较多,导出时间可能会比较长,请稍后.", "友情提示");
                }
                if (isConfirm == false)
                {
                    return;
                }
                IsBusyVisibility = Visibility.Visible;
                LoadingMask.TextBlockShowText.Text = "正在导出数据...";
                // The export itself is posted back to the dispatcher, because it reads the
                // DataGrid, which only the UI thread may touch; the task only lets the busy mask
                // appear first.
                Task.Factory.StartNew(() =>
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                    {
                        ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridStaffCommissionList, LoadingMask);
                        IsBusyVisibility = Visibility.Collapsed;
                    }));

                });
            }
        }
        /// <summary>
        /// 打印
        /// </summary>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            string content = "";
            // The time range goes into the printed header, formatted down to the minute.
            content = "开始时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy.MM.dd HH:mm");
            content += "   结束时间:" + dtpEndDate.SelectedDateTime.ToString("yyyy.MM.dd HH:mm");
            if (this.CommissionRecordDataLists == null || this.CommissionRecordDataLists.Count == 0)
            {
                MessageBoxHelper.ShowMessageBox("无打印数据.", "友情提示");
                return;
            }
            // Prints the grid as shown, so the total row is printed with it.
            PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, title, content, "", false, true);
        }
        #endregion

        #region 统计界面相关事件
        /// <summary>
        /// 添加合计行
        /// </summary>
        private void addTotalCommissionRow()
        {
            DatagridCommissionRecordModel commissionRecordModel = new DatagridCommissionRecordModel();
            commissionRecordModel.DataSource = new emp_commission_record();
            // v_staff_no "QuanBu" is the marker that summaryOfCommissionStatistics uses to leave
            // this row out of the totals.
            commissionRecordModel.DataSource.v_staff_name = "1";
            commissionRecordModel.DataSource.v_staff_no = "QuanBu";
            commissionRecordModel.DataSource.v_goods_name = "QuanBu";
            // Each sum skips null values; an empty list gives zero for each column.
            commissionRecordModel.DataSource.f_money = this.CommissionRecordDataLists.Where(e1 => e1.DataSource.f_money != null).Sum(e1 => e1.DataSource.f_money.Value);
            commissionRecordModel.DataSource.f_goods_amount = this.CommissionRecordDataLists.Where(e1 => e1.DataSource.f_goods_amount != null).Sum(e1 => e1.DataSource.f_goods_amount.Value);
            commissionRecordModel.DataSource.f_goods_total_money = this.CommissionRecordDataLists.Where(e1 => e1.DataSource.f_goods_total_money != null).Sum(e1 => e1.DataSource.f_goods_total_money.Value);
            commissionRecordModel.DataSource.f_goods_money = this.CommissionRecordDataLists.Where(e1 => e1.DataSource.f_goods_money != null).Sum(e1 => e1.DataSource.f_goods_money.Value);
            commissionRecordModel.StrCommissionType = "QuanBu";
            commissionRecordModel.DataSource.v_mem_no = "QuanBu";
            commissionRecordModel.DataSource.v_mem_name = "QuanBu";
            // Fixed values set only on this synthetic total row.
            commissionRecordModel.DataSource.i_commission_type = 25;
            commissionRecordModel.DataSource.t_create_time = DateTime.Now;
            commissionRecordModel.DataSource.i_commission_way = 2;
            commissionRecordModel.DataSource.i_deduct_cost = 2;
            // Must run only once per search, after the rows are assigned; a second call would fold
            // the previous total into the new sums.
            this.CommissionRecordDataLists.Add(commissionRecordModel);
        }
        /// <summary>
        /// 添加提点信息
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddEmpComWindow addEmpComWindow = new AddEmpComWindow();
            addEmpComWindow.Owner = PublicVariables.CurrentWindow;
            // ShowDialog blocks until the add window closes, so the reload below picks up whatever
            // was just added.
            addEmpComWindow.ShowDialog();
            getEmployeeCommissionListInfo();
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// 加载时间段下拉框数据源
        /// </summary>
        public void loadedSelectData()
        {
            #region 开始时间
            // These strings must match the case labels in
            // ZenrarenComboBoxSelectData_SelectionChanged exactly, because that switch compares
            // the text of the selected item.
            this.ZenrarenComboBoxSelectData.Items.Add("今日收益");
            this.ZenrarenComboBoxSelectData.Items.Add("昨日收益");

            this.ZenrarenComboBoxSelectData.Items.Add("本周收益");
            this.ZenrarenComboBoxSelectData.Items.Add("上周收益");

            this.ZenrarenComboBoxSelectData.Items.Add("本月收益");
            this.ZenrarenComboBoxSelectData.Items.Add("上月收益");
            this.ZenrarenComboBoxSelectData.Items.Add("自定义");
            this.ZenrarenComboBoxSelectData.SelectedIndex = 0;
            #endregion
        }

        /// <summary>
        /// 加载性别下拉框数据源
        /// </summary>
        private void loadComboBoxGender()
        {
            // EmpSelectLoad subtracts one from this index, so this item order decides the gender
            // value sent to the employee query.
            this.ZenrarenComboBoxGender.Items.Add("其他");
            this.ZenrarenComboBoxGender.Items.Add("男");
            this.ZenrarenComboBoxGender.Items.Add("女");
            this.ZenrarenComboBoxGender.SelectedIndex = 0;
        }

        private void ZenrarenComboBoxGender_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // With no department selected, department id 0 is used.
            if (SelectEmployeeDepartment == null)
            {
                EmpSelectLoad(0);
                return;
            }
            int departmentId = 0;
            // A department whose v_parent_no is "-1" is treated like no department and sends id 0;
            // any other passes its own pk.
            if (SelectEmployeeDepartment.v_parent_no != "-1")
            {
                departmentId = SelectEmployeeDepartment.pk;
            }
            EmpSelectLoad(departmentId);
        }

        private void ZenrarenComboBoxSelectData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // With nothing selected, the range falls back to today.
            string selectStr = ZenrarenComboBoxSelectData.SelectedItem == null ? "今日收益" : ZenrarenComboBoxSelectData.SelectedItem.ToString();
            // Converts .NET's Sunday-is-0 numbering into Monday 1 through Sunday 7, so the week
            // ranges below start on Monday.
            int dayOfWeek = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek;
            switch (selectStr)
            {
                case "今日收益":
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "昨日收益":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "本周收益":
                    // Adding 1 - dayOfWeek days lands on Monday; on a Wednesday (3) that is two
                    // days back.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(1 - dayOfWeek).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上周收益":
                    // Last week runs from the Monday seven days before this week's Monday to the
                    // day before this week's Monday. On a Wednesday that is AddDays(-9) through
                    // AddDays(-3) at 23:59:59.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble((1 - dayOfWeek)) - 7).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble((0 - dayOfWeek))).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "本月收益":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上月收益":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTimeExtension.FirstDayOfPreviousMonth(DateTime.Now).ToString("yyyy-MM-01"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTimeExtension.LastDayOfPreviousMonth(DateTime.Now).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "自定义":
                    // A custom range starts at the current time, truncated to whole seconds, and
                    // ends at the end of today, for the user to edit.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                default:
                    break;
            }

            // Every preset is passed through the marketing-time helper last, so the range actually
            // queried can differ from the plain calendar dates set above.
            this.dtpStartDate.SelectedDateTime = MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
        }

        private void ComboBoxStaff_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Cleared on every change, so the list-based query only gets ids while "全部" is
            // selected.
            departmentIdList.Clear();
            if (SelectEmployeeData == null)
            {
                return;
            }
            else if (SelectEmployeeData.pk == -1)
            {
                // Collects the pk of every entry currently bound, including the -1 of the "全部" row
                // itself; when the search box has filtered the list, only the visible employees
                // are included.
                foreach (var item in EmployeeDataLists)
                {
                    departmentIdList.Add(item.pk);
                }
            }
        }

        private void ZenrarenComboBoxDepartment_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // As in the gender handler, no department or a department whose v_parent_no is "-1"
            // gives id 0.
            int departmentId = 0;
            if (SelectEmployeeDepartment != null && SelectEmployeeDepartment.v_parent_no != "-1")
            {
                departmentId = SelectEmployeeDepartment.pk;
            }
            EmpSelectLoad(departmentId);
        }

        /// <summary>
        /// 加载员工提成记录
        /// </summary>
        private void getEmployeeCommissionListInfo()
        {
            // searchEmployeeCommissionListInfo returns as soon as its task is started, so the
            // Collapsed below runs before the work finishes; the task's own dispatched updates
            // show the mask again and hide it at the end.
            IsBusyVisibility = Visibility.Visible;
            searchEmployeeCommissionListInfo();
            IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion

        #region 辅助方法
        private void getEmployeeDepartment()
        {
            List<base_department_info> dataLists = new List<base_department_info>();
            // A null or empty result leaves an empty list, and then the selected department is
            // null.
            List<base_department_info> zXDepartmentModelList = DepartmentManager.Instance.GetEmpDepartmentModelList();
            if (zXDepartmentModelList != null && zXDepartmentModelList.Count > 0)
            {
                dataLists.AddRange(zXDepartmentModelList);
            }
            EmployeeDepartmentDatas = dataLists;
            SelectEmployeeDepartment = EmployeeDepartmentDatas.FirstOrDefault();
        }
        #endregion


    }
}

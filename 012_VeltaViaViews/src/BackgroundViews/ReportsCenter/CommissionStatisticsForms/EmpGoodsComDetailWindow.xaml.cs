/*
 * Shows a per-employee commission detail report: the window's filters narrow commission records
 * fetched for a date range, and the grid and two total labels display the result. On load the date
 * pickers are set to the start of the current month through now, each combo box is filled, and a
 * first query runs. QueryData reads every filter on the UI thread, fetches and filters records on
 * a background task, and then posts the final list back to the dispatcher to replace the grid
 * source and recompute the totals. In order-time mode, small-bill items are turned into extra
 * commission records by GetDividedIntoList and BinarySplittingLittle before filtering. The
 * employee list gmlist is shared state: the duty combo rebuilds it, the search box filters it, and
 * the query uses it to limit rows to the listed employees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data;
using System.Collections.ObjectModel;

using Microsoft.Win32;

using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BillsManagement;

using VeltaVia.Modules;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using QuaviNex.Log;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpGoodsComDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpGoodsComDetailWindow : WindowBase
    {
        /// <summary>
        /// 代表“正在加载中”的空白遮盖方块的可见性属性对象
        /// 您可以设置此属性来管理遮盖方块的可见性效果
        /// 
        /// 可见性枚举资料介绍
        /// Collapsed：完全隐藏
        /// Visible：显示可见
        /// Hidden：隐藏，但保留占位
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// Set to Visible while a query runs and to Collapsed when it finishes or fails. The change
        /// notification lets the XAML loading mask follow it.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// 员工选择
        /// </summary>
        public emp_staff_info selectEmployeeData;
        /// <summary>
        /// QueryData reads its pk, and a null selection counts as 0. The 全部 entry built in
        /// InitEmployeeDataLists has pk -1, which is not above 0, so the query then keeps rows for
        /// every employee in gmlist instead of one employee.
        /// </summary>
        public emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set { selectEmployeeData = value; this.OnPropertyChanged("SelectEmployeeData"); }
        }

        private List<emp_staff_info> employeeDataLists = new List<emp_staff_info>();
        /// <summary>
        /// 员工显示列表
        /// </summary>
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return employeeDataLists; }
            set { employeeDataLists = value; this.OnPropertyChanged("EmployeeDataLists"); }
        }

        /// <summary>
        /// The SearchString setter compares the typed text with this value, and a match is treated
        /// as an empty search.
        /// </summary>
        public string placeHolderString = "全部";
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set { placeHolderString = value; this.OnPropertyChanged("PlaceHolderString"); }
        }

        private string _searchString;
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                // An empty term matches every item, because Contains("") is true. So the
                // placeholder text or an empty box restores the full list.
                var SearchStr = "";
                if (this.SearchString != placeHolderString)
                {
                    SearchStr = _searchString;
                }
                // Filters gmlist by name or number. Typing "01" keeps staff whose name or number
                // contains "01", and it also keeps the 全部 entry because its v_no is "001".
                var ss = gmlist.Where(p => p.v_name.Contains(SearchStr) || p.v_no.Contains(SearchStr)).ToList();
                if (this.EmployeeDataLists != null)
                {
                    // A new list is assigned rather than gmlist being changed, so clearing the
                    // search can restore every employee, and the binding receives a fresh
                    // reference.
                    this.EmployeeDataLists = new List<emp_staff_info>(ss);
                }
                this.OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// 商品类型选择
        /// </summary>
        public base_goods_type selectGoodsTypeData;
        public base_goods_type SelectGoodsTypeData
        {
            get { return this.selectGoodsTypeData; }
            set { this.selectGoodsTypeData = value; this.OnPropertyChanged("SelectGoodsTypeData"); }
        }

        private List<base_goods_type> goodsTypeDataLists = new List<base_goods_type>();
        /// <summary>
        /// 商品类型显示列表
        /// </summary>
        public List<base_goods_type> GoodsTypeDataLists
        {
            get { return goodsTypeDataLists; }
            set { goodsTypeDataLists = value; this.OnPropertyChanged("GoodsTypeDataLists"); }
        }

        public string placeHolderStringType = "全部";
        public string PlaceHolderStringType
        {
            get { return placeHolderStringType; }
            set { placeHolderStringType = value; this.OnPropertyChanged("PlaceHolderStringType"); }
        }

        private string _searchStringType;
        public string SearchStringType
        {
            get { return _searchStringType; }
            set
            {
                _searchStringType = value;
                var SearchStr = "";
                // The text is compared with placeHolderString, which also starts as 全部, so
                // entering 全部 clears the type filter.
                if (this.SearchStringType != placeHolderString)
                {
                    SearchStr = _searchStringType;
                }
                // Filters the full goodsTypeList by name or number. The unfiltered source stays
                // intact for the next search.
                var ss = goodsTypeList.Where(p => p.v_name.Contains(SearchStr) || p.v_no.Contains(SearchStr)).ToList();
                if (this.GoodsTypeDataLists != null)
                {
                    this.GoodsTypeDataLists = new List<base_goods_type>(ss);
                }
                this.OnPropertyChanged("SearchStringType");
            }
        }

        /// <summary>
        /// 商品类型提成数据本地容器
        /// </summary>
        private ObservableCollection<emp_commission_record> commissionRecordDataLists = new ObservableCollection<emp_commission_record>();
        /// <summary>
        /// Bound to the result grid. QueryData clears it at the start of a query and then replaces
        /// it with a new collection on the dispatcher. TbCommissionStatistics sums it, so it must
        /// not be null when the totals are refreshed.
        /// </summary>
        public ObservableCollection<emp_commission_record> CommissionRecordDataLists
        {
            get { return commissionRecordDataLists; }
            set { commissionRecordDataLists = value; this.OnPropertyChanged("CommissionRecordDataLists"); }
        }

        /// <summary>
        /// 商品类型列表数据容器
        /// </summary>
        private List<base_goods_type> goodsTypeList = new List<base_goods_type>();

        public EmpGoodsComDetailWindow()
        {
            this.InitializeComponent();
            // The window is its own binding source, so the XAML bindings resolve to the properties
            // declared here.
            this.DataContext = this;
        }

        /// <summary>
        /// emp班组下拉列表数据容器
        /// </summary>
        public List<base_duty_info> cmbDutyDataList;
        /// <summary>
        /// Built by InitCmbDutyData with a 全部 entry of pk 0 at index 0, followed by the duties that
        /// were fetched.
        /// </summary>
        public List<base_duty_info> CmbDutyDataList
        {
            get { return cmbDutyDataList; }
            set { cmbDutyDataList = value; this.OnPropertyChanged("CmbDutyDataList"); }
        }

        public base_duty_info cmbDutyData;
        /// <summary>
        /// InitEmployeeDataLists filters staff by this duty only when its pk is above 0, so the 全部
        /// entry (pk 0) keeps all staff.
        /// </summary>
        public base_duty_info CmbDutyData
        {
            get { return cmbDutyData; }
            set { cmbDutyData = value; this.OnPropertyChanged("CmbDutyData"); }
        }

        /// <summary>
        /// 员工选择列表数据容器
        /// </summary>
        private List<emp_staff_info> gmlist = new List<emp_staff_info>();
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Example: on the 17th, Today.AddDays(-17 + 1) gives midnight on the 1st, while the
            // end stays at the current time.
            var endTime = DateTime.Today;

            dtpEndDate.SelectedDateTime = DateTime.Now;
            //开始时间：从这个月的开始时间开始
            dtpStartDate.SelectedDateTime = endTime.AddDays(-endTime.Day + 1);

            // Both pickers are passed through GetMarketingTime, with true for the start and false
            // for the end. Their adjusted values are what the queries later read.
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            //提成角色
            TzxComboBoxRoleTypeRoleList();

            //班组数据
            InitCmbDutyData();

            //员工数据初始化
            InitEmployeeDataLists();

            //商品类型数据初始化
            GetGoodsTypeDataLists();

            //消费类型
            InitConsumeTypeComboBox();

            //初始化的时候也执行查询
            QueryData();

            //关闭可见性
            IsBusyVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化员工可用列表数据
        /// </summary>
        private void InitEmployeeDataLists()
        {
            // Rebuilds gmlist from scratch, with the placeholder first and then the fetched staff,
            // optionally limited to the selected duty. Exceptions are logged and swallowed, which
            // can leave the list with only the placeholder.
            try
            {
                gmlist.Clear();
                emp_staff_info noString = new emp_staff_info();
                // pk -1 matches no real staff record, so this entry adds no rows when the query
                // filters by gmlist.
                noString.pk = -1;
                noString.v_name = "全部";
                noString.v_no = "001";
                gmlist.Add(noString);
                //查询所有员工
                var EmployeeDataList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                //查询班组
                if (CmbDutyData != null && CmbDutyData.pk > 0)
                {
                    // The duty filter must run before AddRange, because gmlist feeds both the
                    // dropdown and the query's employee filter.
                    EmployeeDataList = EmployeeDataList.Where(p => p.i_duty_pk == CmbDutyData.pk).ToList();
                }
                gmlist.AddRange(EmployeeDataList);
                //查询所以可用员工，并且显示到下拉列表
                this.EmployeeDataLists = new List<emp_staff_info>(gmlist);
                // Index 0 is the 全部 placeholder, so a rebuilt list always resets the choice to all
                // employees.
                this.ComboBoxStaff.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message.
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "初始化员工列表数据发生异常信息：" + exceptionMessage, ex);
            }
        }

        /// <summary>
        /// 商品类型数据初始化
        /// </summary>
        private void GetGoodsTypeDataLists()
        {
            try
            {
                // The same list object becomes both the search source and the display list.
                // SearchStringType later assigns filtered copies to the display list only.
                var goodsTypeList = GoodsManagement.Instance.GetTypeModelList(1);
                this.goodsTypeList = goodsTypeList;
                this.GoodsTypeDataLists = goodsTypeList;
                // No placeholder is added here, so index 0 selects whatever type the manager
                // returns first.
                this.ComboBoxGoodsType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "商品类型数据初始化发生异常信息：" + exceptionMessage, ex);
            }
        }

        /// <summary>
        /// 消费类型下拉列表
        /// </summary>
        private void InitConsumeTypeComboBox()
        {
            // QueryData's consume-type switch relies on this order: 0 all, 1 member, 2 walk-in.
            this.TzxComboBoxConsumeType.Items.Add("全部");
            this.TzxComboBoxConsumeType.Items.Add("会员");
            this.TzxComboBoxConsumeType.Items.Add("散客");
            this.TzxComboBoxConsumeType.SelectedIndex = 0;
        }

        /// <summary>
        /// 查询提成明细数据
        /// </summary>
        private void QueryData()
        {
            // Both flags are 0 when TzxRadioButtonDD is checked and 1 otherwise. Every control
            // value is read here, on the UI thread, before the background task starts.
            var isRadioButtonDDCheck = this.TzxRadioButtonDD.IsChecked.GetValueOrDefault() ? 0 : 1;
            var radioButtonDDCheck = this.TzxRadioButtonDD.IsChecked.GetValueOrDefault() ? 0 : 1;
            var selectEmployeeDataPk = this.SelectEmployeeData != null ? SelectEmployeeData.pk : 0;
            var selectGoodsTypeDataPk = this.SelectGoodsTypeData != null ? SelectGoodsTypeData.pk : 0;
            var selectGoodsTypeDataNo = this.SelectGoodsTypeData != null ? SelectGoodsTypeData.v_no : "";
            var handNo = this.TzxTextBoxExBillNo.Text;
            var TzxComboBoxConsumeTypeIndex = this.TzxComboBoxConsumeType.SelectedIndex;
            var TzxComboBoxRoleIndex = this.TzxComboBoxRole.SelectedIndex;
            var startTime = this.dtpStartDate.SelectedDateTime;
            var endTime = this.dtpEndDate.SelectedDateTime;
            //清空容器
            if (CommissionRecordDataLists != null)
            {
                // Clearing the list and recomputing the totals makes the labels show 0 while the
                // new query runs.
                CommissionRecordDataLists.Clear();
                TbCommissionStatistics();
            }
            try
            {
                IsBusyVisibility = Visibility.Visible;
                // Runs the fetching and filtering on a thread-pool task. The results are handed
                // back to the UI through the dispatcher.
                Task.Factory.StartNew(() =>
                {
                    List<emp_commission_record> TheList = null;
                    // A checked radio button uses the order-time query, and an unchecked one uses
                    // the date-time query.
                    if (isRadioButtonDDCheck == 0)
                    {
                        TheList = EmployeeManager.Instance.GetAllOrderTimeEommissionServer(startTime, endTime,
                            selectEmployeeDataPk).ToList();
                    }
                    else
                    {
                        TheList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(startTime, endTime,
                            selectEmployeeDataPk);
                    }
                    // Small-bill items are merged in only in order-time mode, when the radio
                    // button is checked.
                    if (radioButtonDDCheck != 1)
                    {
                        //小单查询
                        var SelItemList = BillsManager.Instance.GetXDPrestoreGoodsItemModelList(startTime, endTime);
                        //过滤当前选择无数据
                        if (SelItemList != null && selectGoodsTypeDataPk != 0 && selectGoodsTypeDataNo != "全部")
                        {
                            SelItemList = SelItemList.Where(p => p.v_item_type_no == selectGoodsTypeDataNo).ToList();
                        }
                        //有数据，则需要计算提成，并填充到TheList
                        if (SelItemList != null && SelItemList.Count > 0)
                        {
                            // The full staff and goods lists are loaded once and passed in, so
                            // each item's lookups run against memory.
                            var alllist = EmployeeManager.Instance.GetEmployeeAllInfoModelList();
                            var goodlist = GoodsManagement.Instance.GetGoodsModelList();
                            var theonlyList = GetDividedIntoList(SelItemList, alllist, goodlist);
                            if (TheList == null)
                            {
                                TheList = new List<emp_commission_record>();
                            }
                            TheList.AddRange(theonlyList);
                        }
                    }
                    if (TheList != null)
                    {
                        // Rows whose f_money is zero are dropped before any other filter runs.
                        TheList = TheList.Where(p => p.f_money != 0).ToList();
                    }
                    //角色过滤
                    switch (TzxComboBoxRoleIndex)
                    {
                        // The role index follows TzxComboBoxRoleTypeRoleList: 全部 keeps operation
                        // types 2 and 3, while the other two entries keep one type each. Every
                        // case also requires i_good_type 1. Any other index, such as -1 with
                        // nothing selected, applies no role filter.
                        case 0:
                            TheList =
                                TheList.Where(c => (c.i_operation_type == 2 || c.i_operation_type == 3) && c.i_good_type == 1)
                                    .ToList();
                            break;
                        //0 点钟，只有点钟消费会出现
                        case 1:
                            TheList =
                                TheList.Where(c => c.i_operation_type == 3 && c.i_good_type == 1)
                                    .ToList();
                            break;
                        //1：辅助，只有抢钟消费这样角色辅助员工才能存在
                        case 2:
                            TheList =
                                TheList.Where(
                                    c => c.i_operation_type == 2 && c.i_good_type == 1)
                                    .ToList();
                            break;
                    }
                    //商品类型过滤查询
                    if (selectGoodsTypeDataPk != 0 && selectGoodsTypeDataNo != "全部")
                    {
                        // Matches on i_item_type. Records built from small bills set this field to
                        // the goods' i_type_pk, so they are filtered by the same key.
                        TheList = TheList.Where(p => p.i_item_type == selectGoodsTypeDataPk).ToList();
                    }
                    //消费类型过滤
                    switch (TzxComboBoxConsumeTypeIndex)
                    {
                        case 1: //会员 过滤
                            // Members are recognised by a positive i_mem_pk, and walk-in rows by a
                            // null v_mem_no.
                            TheList = TheList.Where(p => p.i_mem_pk > 0).ToList();
                            break;
                        case 2://散客过滤，没有会员编号
                            TheList = TheList.Where(p => p.v_mem_no == null).ToList();
                            break;
                    }
                    //指定过滤老逻辑有的
                    if (selectEmployeeDataPk > 0)
                    {
                        // A real employee was chosen, so only that employee's rows are kept.
                        TheList = TheList.Where(c => c.i_staff_pk == selectEmployeeDataPk).ToList();
                    }
                    else
                    {
                        //新逻辑
                        var ts = new List<emp_commission_record>();
                        // With 全部 selected, only rows for staff now listed in gmlist are kept,
                        // which limits them to the chosen duty. Rows are gathered in gmlist order,
                        // so each employee's records sit together.
                        foreach (var item in this.gmlist)
                        {
                            ts.AddRange(TheList.Where(c => c.i_staff_pk == item.pk).ToList());
                        }
                        TheList = ts;
                    }
                    //手牌号
                    if (!string.IsNullOrEmpty(handNo))
                    {
                        // Substring match on the hand number. Rows without a hand number are
                        // excluded whenever a search term is given.
                        TheList = TheList.Where(c => !string.IsNullOrEmpty(c.v_hand_no) && c.v_hand_no.Contains(handNo)).ToList();
                    }
                    // Results are applied on the UI thread at Background priority, and a new
                    // collection replaces the old one for the grid.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {

                        if (TheList == null || TheList.Count == 0)
                        {
                            this.CommissionRecordDataLists = new ObservableCollection<emp_commission_record>();
                        }
                        else
                        {
                            this.CommissionRecordDataLists = new ObservableCollection<emp_commission_record>(TheList);
                        }
                        TbCommissionStatistics();
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }).ContinueWith(t =>
                {
                    // This continuation runs only when the task faults. GetBaseException gives the
                    // innermost cause, and the mask is hidden on the dispatcher.
                    var taskEx = t.Exception.GetBaseException();
                    string taskExceptionMessage = taskEx.InnerException == null ? taskEx.Message : taskEx.InnerException.Message;
                    LogHelper.WriteErrorLog(GetType(), "提成查询时候发生异常信息：" + taskExceptionMessage, taskEx);
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception ex)
            {
                // This handler only covers failures while the task is being started. Failures
                // inside the task reach the continuation above.
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "提成查询时候发生异常信息：" + exceptionMessage, ex);
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(() =>
                    {

                        //信息读取完成之后或者失败，清除显示状态
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
            }
        }

        /// <summary>
        /// 角色类型容器
        /// </summary>
        private void TzxComboBoxRoleTypeRoleList()
        {
            // QueryData's role switch relies on this order: 0 all, 1 main, 2 assistant.
            this.TzxComboBoxRole.Items.Clear();
            this.TzxComboBoxRole.Items.Add("全部");
            this.TzxComboBoxRole.Items.Add("主点员工");
            this.TzxComboBoxRole.Items.Add("副点员工");
            this.TzxComboBoxRole.SelectedIndex = 0;
        }

        /// <summary>
        /// 班组数据初始化
        /// </summary>
        private void InitCmbDutyData()
        {
            try
            {
                // The 全部 entry (pk 0) goes first. The combo's index is set before the fetched
                // duties are appended.
                CmbDutyDataList = new List<base_duty_info>();
                base_duty_info noString = new base_duty_info();
                noString.pk = 0;
                noString.v_name = "全部";
                noString.v_no = "001";
                CmbDutyDataList.Add(noString);
                this.comoboxDutyList.SelectedIndex = 0;
                // A null result leaves the 全部 entry as the only choice.
                var dialist = DutyManager.Instance.GetDutyInfoModelList();
                if (dialist != null)
                {
                    CmbDutyDataList.AddRange(dialist);
                }
            }
            catch (Exception ex)
            {
                string exceptionMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "初始化员工班组数据发生异常信息：" + exceptionMessage, ex);
            }
        }

        /// <summary>
        /// 明细统计
        /// </summary>
        private void TbCommissionStatistics()
        {
            // A null goods amount or money counts as zero. Both totals are shown rounded to
            // whole numbers.
            this.labelNumber.Content = this.CommissionRecordDataLists.Sum(p => p.f_goods_amount.GetValueOrDefault()).ToString("0");
            this.labelMoney.Content = this.CommissionRecordDataLists.Sum(p => p.f_money.GetValueOrDefault()).ToString("0");
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The background task only posts QueryData back to the dispatcher, so QueryData runs
            // on the UI thread, where it can read the controls.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        QueryData();
                        // Runs as soon as QueryData returns, while QueryData's own background work
                        // may still be in progress.
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
            });
        }

        /// <summary>
        /// 导出Excel/PDF
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it is currently filtered, and passes the loading mask to the
            // helper.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridStaffCommissionList, this.LoadingMask);
            // Writes an entry to the system log under the current user's name after the export.
            SystemLogger.InsertLoggerToSystem("人员提成明细统计", PublicVariables.CurrentUser.v_name + "退钟操作成功", 0);
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing an empty report is refused with a message box.
            if (this.CommissionRecordDataLists == null || this.CommissionRecordDataLists.Count == 0)
            {
                MessageBoxHelper.ShowDialog("暂无数据可打印", "提示");
                return;
            }
            string content = "";
            var startTime = this.dtpStartDate.SelectedDateTime;
            var endTime = this.dtpEndDate.SelectedDateTime;
            // The printed subheading states the date range, with each date formatted as
            // yyyy-MM-dd.
            content = "查询日期范围是：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            content += "，到" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            PrintReportManager.PrintDataTableForA4(this.dataGridStaffCommissionList, title, content, "", false, true);
        }

        /// <summary>
        /// 回车查询
        /// </summary>
        private void TzxTextBoxExBillNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the bill-number box takes the same path as the query button. The
                // handler does not use the sender or arguments, so passing null is fine.
                this.btnQuery_Click(null, null);
            }
        }

        /// <summary>
        /// 职务变化
        /// </summary>
        private void TzxComboBoxRole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void comoboxDutyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A duty change rebuilds the employee list and resets the selection to 全部, but it does
            // not run a new query.
            InitEmployeeDataLists();
        }

        /// <summary>
        /// 小单数据计算并将其放入一个模型中
        /// </summary>
        /// <param name="bpiList"></param>
        /// <returns></returns>
        private List<emp_commission_record> GetDividedIntoList(List<bill_prestore_item> bpiList, List<emp_staff_info> emplist, List<base_goods_info> goodlist)
        {
            // Each item can produce several records. Every non-empty staff field is split into
            // staff ids, and each field has its own commission class. Example: v_specify_guest_pk
            // "12,15" with v_overtime_pk "15" gives three records: staff 12 with class 1, staff 15
            // with class 1, and staff 15 with class 2. A null result from BinarySplittingLittle is
            // skipped.
            var allList = new List<emp_commission_record>();
            foreach (var bpi in bpiList)
            {
                //处理指定倒钟
                if (!string.IsNullOrEmpty(bpi.v_no_specify_guest_pk))
                {
                    var list = BinarySplittingLittle(bpi, bpi.v_no_specify_guest_pk, 0, emplist, goodlist);
                    if (list != null)
                    {
                        allList.AddRange(list);
                    }
                }
                //处理指定的钟
                if (!string.IsNullOrEmpty(bpi.v_specify_guest_pk))
                {
                    var list = BinarySplittingLittle(bpi, bpi.v_specify_guest_pk, 1, emplist, goodlist);
                    if (list != null)
                    {
                        allList.AddRange(list);
                    }
                }
                //处理加钟
                if (!string.IsNullOrEmpty(bpi.v_overtime_pk))
                {
                    var list = BinarySplittingLittle(bpi, bpi.v_overtime_pk, 2, emplist, goodlist);
                    if (list != null)
                    {
                        allList.AddRange(list);
                    }
                }
                //接钟
                if (!string.IsNullOrEmpty(bpi.v_call_clock_pk))
                {
                    var list = BinarySplittingLittle(bpi, bpi.v_call_clock_pk, 3, emplist, goodlist);
                    if (list != null)
                    {
                        allList.AddRange(list);
                    }
                }
                //点钟
                if (!string.IsNullOrEmpty(bpi.v_select_clock_pk))
                {
                    var list = BinarySplittingLittle(bpi, bpi.v_select_clock_pk, 4, emplist, goodlist);
                    if (list != null)
                    {
                        allList.AddRange(list);
                    }
                }
                //翻钟
                if (!string.IsNullOrEmpty(bpi.v_addbell_clock_pk))
                {
                    var list = BinarySplittingLittle(bpi, bpi.v_addbell_clock_pk, 5, emplist, goodlist);
                    if (list != null)
                    {
                        allList.AddRange(list);
                    }
                }
                //判断是否为业务员处理，如果是业务员则进行处理
                if (bpi.i_salesman_pk.HasValue)
                {
                    // The salesman is passed with class 5 and IsSaleMen true, and
                    // BinarySplittingLittle then overrides the type and class on those records.
                    var list = BinarySplittingLittle(bpi, bpi.i_salesman_pk.Value.ToString(), 5, emplist, goodlist, true);
                    if (list != null)
                    {
                        allList.AddRange(list);
                    }
                }
            }
            return allList;
        }

        /// <summary>
        /// 利益分成计算并将其放入一个模型中
        /// </summary>
        /// <param name="bpi"></param>
        /// <param name="emplist"></param>
        /// <param name="goodlist"></param>
        /// <param name="itm"></param>
        /// <param name="commissionClass">类型：
        /// 0是倒钟服务员，
        /// 1是指定服务员，
        /// 2是加钟服务员，
        /// 3是为接钟服务员，
        /// 4是点钟服务员，
        /// 5是翻钟服务员</param>
        /// <returns></returns>
        private List<emp_commission_record> BinarySplittingLittle(bill_prestore_item bpi, string itm, int commissionClass, List<emp_staff_info> emplist, List<base_goods_info> goodlist, bool IsSaleMen = false)
        {
            // Every record built here stores this 100 in f_discount_amount.
            int ticheng = 100;
            var strRe = new List<emp_commission_record>();
            if (!string.IsNullOrEmpty(itm))
            {
                string[] arr = null;
                // Empty entries are dropped, so "3,,7," yields 3 and 7, and an input made only of
                // commas returns null.
                arr = itm.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (arr == null || arr.Length == 0)
                {
                    return null;
                }

                var arrInt = new List<int>();

                foreach (var s in arr)
                {
                    arrInt.Add(GarviTro.Common.DataExtensions.ConvertObjectToInt(s));
                }

                if (arrInt == null && arrInt.Count == 0)
                {
                    return null;
                }

                #region 当前小单的商品类型取消需求变更传统方式进行计算
                // If the item's goods record is not found, the whole item produces no records, and
                // the caller skips the null.
                var ITEMModel = goodlist.FirstOrDefault(p => p.pk == bpi.i_item_pk);
                if (ITEMModel == null)
                {
                    return null;
                }
                #endregion

                for (int i = 0; i < arrInt.Count; i++)
                {
                    int value = arrInt[i];

                    //组装单注数据模型
                    var model1 = emplist.FirstOrDefault(m => m.pk == value);
                    if (model1 != null)
                    {
                        var modelIn = new emp_commission_record
                        {
                            i_operation_type = 2,
                            f_goods_total_money = bpi.f_total_money,
                            i_add_clock_flag = bpi.i_add_clock_flag,
                            i_commission_type = commissionClass,
                            i_correlate_type = 0,
                            i_good_type = bpi.i_item_classify,
                            i_goods_pk = ITEMModel.pk,
                            t_create_time = bpi.t_place_order_time,
                            t_checkout = Common.GlobalConstant.DATABASE_NOW_TIME.ToString("yyyy-MM-dd HH:mm:ss"),
                            v_dd_no = bpi.v_bills_no,
                            v_goods_name = bpi.v_item_name,
                            v_staff_name = model1.v_name,
                            v_staff_no = model1.v_no,
                            i_item_type = ITEMModel.i_type_pk,
                            i_staff_pk = model1.pk,
                        };

                        //业务员统计
                        if (IsSaleMen)
                        {
                            // Salesman records use operation type 3 and commission type 10 instead
                            // of 2 and the class that was passed in.
                            modelIn.i_operation_type = 3;
                            modelIn.i_commission_type = 10;
                        }

                        // calMemberIntegral fills both values by ref. Salesman records take
                        // f_salesman_money, and their way stays 0, so they always use the per-unit
                        // amount path.
                        int commissionWay = 0;
                        decimal calcCommission = 0;

                        if (IsSaleMen)
                        {
                            //业务员提成
                            calcCommission = bpi.f_salesman_money.Value;
                        }
                        else
                        {
                            //利益分成
                            CommissionManger.Instance.calMemberIntegral(model1, ITEMModel, bpi.i_item_classify.Value, commissionClass, ref commissionWay, ref calcCommission);
                        }

                        modelIn.i_commission_way = commissionWay;
                        modelIn.f_discount_amount = ticheng;
                        modelIn.f_goods_amount = bpi.f_amount;
                        modelIn.f_goods_money = bpi.f_total_money;
                        modelIn.v_mem_name = "";
                        modelIn.v_remark = "";
                        modelIn.v_order_no = bpi.v_order_no;
                        modelIn.t_commission_operate = bpi.t_place_order_time.Value;
                        // Way 0 means a fixed amount per unit: a commission of 20 on 3 units gives
                        // f_money 60. The stored i_commission_way is the reverse of the returned
                        // way, with 1 for amount-based and 0 for rate-based.
                        if (commissionWay == 0) //按照金额计算
                        {
                            modelIn.i_commission_way = 1;
                            modelIn.f_commission_money = calcCommission;
                            modelIn.f_money = calcCommission * modelIn.f_goods_amount;
                            modelIn.v_commission = calcCommission.ToString();
                        }
                        else
                        {
                            modelIn.i_commission_way = 0;
                            modelIn.f_commission_rate_money = calcCommission;
                            // Rate path: the percentage is applied to the item's total money and
                            // rounded to 2 places with decimal Math.Round's default to-even rule.
                            // Example: 15 on 298 gives 44.70, and a result of 12.345 rounds to
                            // 12.34.
                            modelIn.f_money = Math.Round((decimal)((calcCommission / 100m) * modelIn.f_goods_total_money), 2);
                            // The displayed rate is rounded to a whole percent the same way, so
                            // 12.5 shows as "12%".
                            modelIn.v_commission = Math.Round(calcCommission, 0).ToString() + "%";
                        }

                        strRe.Add(modelIn);
                    }
                }
            }

            // Returns an empty list when itm is empty or no staff matched. It returns null earlier
            // only when splitting yields nothing or the goods lookup fails.
            return strRe;
        }

    }
}

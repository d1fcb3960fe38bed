/*
 * Shows one employee's service clock records over a chosen time range. The records can be filtered
 * by employee and by record status. The window also resolves room names, shows totals, and can
 * export the grid, print it on A4 or reprint the slip for the selected row. On load it sets the
 * date range, fills both combo boxes and queues DataDisplay, which runs ClsDayList on the UI
 * dispatcher. CurrentSoftVersion drives the wording everywhere: combo items, the title and
 * columns, and the DDHStatus label mapping that btnPrint_Click later switches on. tempEmpInfoList
 * keeps the full staff list with a leading "全部" entry, and SearchString filters it into
 * EmployeeDataLists.
 */
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.MarketingTimeHelper;
using ElmeVia.Modules.PrintManagerHelper;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// Interaction logic for EmpWorkServeWindow.xaml
    /// </summary>
    public partial class EmpWorkServeWindow : WindowBase
    {
        /// <summary>
        /// Backing field for the busy indicator, made Visible before DataDisplay is queued and
        /// Collapsed once ClsDayList returns.
        /// </summary>
        private Visibility isBusyVisibility;
        public emp_staff_info selectEmployeeData;
        private List<emp_staff_info> employeeDataLists = new List<emp_staff_info>();
        /// <summary>
        /// Prompt text for the search box; when SearchString equals it, the setter treats the
        /// search as empty and lists every employee.
        /// </summary>
        public string placeHolderString = "查询您要搜索的用户";
        private string searchString;
        private ObservableCollection<DataGridEmpAttendance> dataGridEmpAttendanceLists = new ObservableCollection<DataGridEmpAttendance>();
        private DataGridEmpAttendance selectDataGridModel;
        /// <summary>
        /// Full staff list, filled once by ComboBoxStaffBind with the "全部" entry (pk -1) first; the
        /// SearchString filter reads it and replaces EmployeeDataLists instead of changing it.
        /// </summary>
        private List<emp_staff_info> tempEmpInfoList = new List<emp_staff_info>();

        #region Public properties

        public Visibility IsBusyVisibility
        {
            get => isBusyVisibility;
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        public emp_staff_info SelectEmployeeData
        {
            get => selectEmployeeData;
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
        }

        public List<emp_staff_info> EmployeeDataLists
        {
            get => employeeDataLists;
            set
            {
                employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        public string PlaceHolderString
        {
            get => placeHolderString;
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }

        public string SearchString
        {
            get => searchString;
            set
            {
                searchString = value;

                // Starts as an empty term; Contains with an empty string matches any non-null
                // text, so the placeholder case keeps every entry, "全部" included.
                var searchData = "";

                if (SearchString != placeHolderString)
                {
                    searchData = searchString;
                }

                // An employee matches when the term occurs in either v_name or v_no,
                // case-sensitive; for example "01" matches v_no "A01".
                var filteredResult = tempEmpInfoList.Where(info => info.v_name.Contains(searchData) || info.v_no.Contains(searchData)).ToList();

                // Assigns a new list rather than editing the old one, so the property setter
                // raises change notification and bound controls reload.
                if (EmployeeDataLists != null)
                    EmployeeDataLists = new List<emp_staff_info>(filteredResult);

                OnPropertyChanged("SearchString");
            }
        }

        public ObservableCollection<DataGridEmpAttendance> DataGridEmpAttendanceLists
        {
            get => dataGridEmpAttendanceLists;
            set
            {
                dataGridEmpAttendanceLists = value;
                OnPropertyChanged("DataGridEmpAttendanceLists");
            }
        }

        public DataGridEmpAttendance SelectDataGridModel
        {
            get => selectDataGridModel;
            set
            {
                selectDataGridModel = value;
                OnPropertyChanged("SelectDataGridModel");
            }
        }

        #endregion Public properties

        /// <summary>
        /// ReAlterTitle has to follow InitializeComponent because it edits named grid columns;
        /// DataContext is this window so XAML bindings resolve against the properties above.
        /// </summary>
        public EmpWorkServeWindow()
        {
            InitializeComponent();

            ReAlterTitle();

            DataContext = this;
        }

        /// <summary>
        /// 窗口绘画完时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The start picker gets midnight today and the end picker gets the current moment.
            // Both are then passed through MarketingTime.GetMarketingTime, with true for the start
            // bound and false for the end bound.
            DateTime now = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            dtpStartDate.SelectedDateTime = now;

            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // Both combos are filled before the query runs because ClsDayList reads
            // SelectEmployeeData and TzxComboBoxConsumeType.SelectedIndex.
            ComboBoxStaffBind();

            ComboBoxConsumeTypeBind();

            IsBusyVisibility = Visibility.Visible;

            Task.Factory.StartNew(DataDisplay);
        }

        private void ComboBoxStaffBind()
        {
            // Sentinel "全部" entry with pk -1 and number "ALL"; it is added first so index 0
            // selects it.
            emp_staff_info alladd = new emp_staff_info();
            alladd.pk = -1;
            alladd.v_name = "全部";
            alladd.v_no = "ALL";
            tempEmpInfoList.Add(alladd);

            // EmployeeDataLists then points at the same list instance as tempEmpInfoList until the
            // first search assigns a filtered copy.
            List<emp_staff_info> tempList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
            tempEmpInfoList.AddRange(tempList);
            EmployeeDataLists = tempEmpInfoList;

            ComboBoxStaff.SelectedIndex = 0;
        }

        /// <summary>
        /// Item order matters: ClsDayList keeps records whose i_status equals SelectedIndex minus
        /// one. With the default list, picking "上钟" at index 2 keeps status 1 and picking "全部" at
        /// index 0 keeps everything. The CSP, TRIAL and YBB list holds the same positions with that
        /// version's wording.
        /// </summary>
        private void ComboBoxConsumeTypeBind()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.CSP:
                case SoftVersionType.TRIAL:
                case SoftVersionType.YBB:
                    TzxComboBoxConsumeType.Items.Add("全部");
                    TzxComboBoxConsumeType.Items.Add("预划");
                    TzxComboBoxConsumeType.Items.Add("开钟");
                    TzxComboBoxConsumeType.Items.Add("换牌");
                    TzxComboBoxConsumeType.Items.Add("取消");
                    break;

                default:
                    TzxComboBoxConsumeType.Items.Add("全部");
                    TzxComboBoxConsumeType.Items.Add("派钟");
                    TzxComboBoxConsumeType.Items.Add("上钟");
                    TzxComboBoxConsumeType.Items.Add("下钟");
                    TzxComboBoxConsumeType.Items.Add("加钟");
                    break;
            }

            TzxComboBoxConsumeType.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the grid and the three total labels from scratch for the selected employee and
        /// picker range. Any exception is only logged, so the grid may be left holding the rows
        /// built before the failure.
        /// </summary>
        private void ClsDayList()
        {
            try
            {
                if (DataGridEmpAttendanceLists == null)
                {
                    DataGridEmpAttendanceLists = new ObservableCollection<DataGridEmpAttendance>();
                }

                DataGridEmpAttendanceLists.Clear();

                labelsTotalNum.Content = "0";
                labelsTotalItem.Content = "0";
                labelsWorkItem.Content = "0";

                // Passes the selected employee's pk as is, so the "全部" entry sends -1.
                var empServeLists = EmployeeManager.Instance.getEmpServeItemList(SelectEmployeeData.pk, dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);

                // Bulk-loads prestore and time-bill order items over the range widened by five
                // hours on each side. For example, a 10:00–22:00 range loads 05:00 to 03:00 the
                // next day, so bills near the edges can still be matched by guid.
                var allPrestoreLists =
                    BillsManager.Instance.GetPrestoreItemModelList(dtpStartDate.SelectedDateTime.AddHours(-5),
                        dtpEndDate.SelectedDateTime.AddHours(5));

                var allOrderItemLists =
                    BillsManager.Instance.GetTimeBillOrderItemModelList(dtpStartDate.SelectedDateTime.AddHours(-5),
                        dtpEndDate.SelectedDateTime.AddHours(5), 0);

                // Status filter: combo index minus one is the i_status code, and index 0 applies
                // no filter.
                if (TzxComboBoxConsumeType.SelectedIndex > 0 && empServeLists != null)
                {
                    empServeLists = empServeLists.Where(e => e.i_status == TzxComboBoxConsumeType.SelectedIndex - 1).ToList();
                }

                if (empServeLists != null && empServeLists.Count > 0)
                {
                    if (TzxComboBoxConsumeType.SelectedIndex != 0)
                    {
                        empServeLists = empServeLists.Where(e => e.i_status == TzxComboBoxConsumeType.SelectedIndex - 1)
                            .ToList();
                    }
                    DataGridEmpAttendance tempModel = null;

                    // Each serve record becomes one row; ItemDuration comes from i_item_serve_time
                    // and feeds the item total.
                    foreach (var serveItem in empServeLists)
                    {
                        tempModel = new DataGridEmpAttendance()
                        {
                            EmpServeItem = serveItem,
                            V_no = serveItem.v_emp_no,
                            V_name = serveItem.v_emp_name,
                            ItemDuration = (decimal)serveItem.i_item_serve_time
                        };

                        // Looks up the room first in the bulk prestore list, matching v_dishes_key
                        // to the record guid, and then in the bulk order list by v_guid. The bulk
                        // lists are only used when the prestore list is non-empty.
                        if (allPrestoreLists != null && allPrestoreLists.Count > 0)
                        {
                            var prestoreModel =
                                allPrestoreLists.FirstOrDefault(e => e.v_dishes_key == serveItem.v_guid);
                            if (prestoreModel != null)
                            {
                                // Room text is the room name and room number joined by a space.
                                tempModel.V_roomName = $"{prestoreModel.v_room_name} {prestoreModel.v_room_no}";
                            }
                            else
                            {
                                var orderModel =
                                    allOrderItemLists.FirstOrDefault(e => e.v_guid == serveItem.v_guid);
                                if (orderModel != null)
                                {
                                    tempModel.V_roomName =
                                        $"{orderModel.v_room_name} {orderModel.v_room_no}";
                                }
                            }
                        }

                        // If the room is still unresolved, the code queries a single prestore item
                        // and then a single order item by guid. That can cost up to two extra
                        // calls per row.
                        if (string.IsNullOrEmpty(tempModel.V_roomName))
                        {
                            var prestoreModel =
                                BillsManager.Instance.GetPrestoreItemModel(serveItem.v_guid);
                            if (prestoreModel != null)
                            {
                                tempModel.V_roomName = $"{prestoreModel.v_room_name} {prestoreModel.v_room_no}";
                            }
                            else
                            {
                                var orderModel =
                                    BillsManager.Instance.GetGuidBillOrderItemModel(serveItem.v_guid);
                                if (orderModel != null)
                                {
                                    tempModel.V_roomName =
                                        $"{orderModel.v_room_name} {orderModel.v_room_no}";
                                }
                            }
                        }

                        //状态
                        switch (serveItem.i_status)
                        {
                            // Status 0 is dispatch only, so only the dispatch time is shown. Any
                            // status code outside 0–3 leaves all the time columns unset.
                            case 0:
                                tempModel.T_dk_time = DDHStatus("派钟");
                                tempModel.F_time = "-";
                                // The nullable times are read with .Value; a missing time throws
                                // InvalidOperationException, which ends the loop in the catch
                                // block.
                                tempModel.DispatchTime = serveItem.t_pg_time.Value.ToString("HH:mm:ss");
                                tempModel.UpclockTime = "-";
                                tempModel.DownclockTime = "-";
                                break;

                            case 1:
                                tempModel.T_dk_time = DDHStatus("上钟");
                                tempModel.DispatchTime = serveItem.t_pg_time.Value.ToString("HH:mm:ss");
                                tempModel.F_time = "-";
                                tempModel.UpclockTime = serveItem.t_sz_time.Value.ToString("HH:mm:ss");
                                tempModel.DownclockTime = "-";
                                break;

                            case 2:
                                tempModel.T_dk_time = DDHStatus("下钟");
                                // Worked example: up-clock at 14:00:00 and down-clock at 15:30:00
                                // gives 90 minutes, so WorkDuration is 90 and F_time is "90". With
                                // the "#####.##" format, 90.5 becomes "90.5" and a zero span
                                // becomes an empty string.
                                var span = serveItem.t_xz_time.Value - serveItem.t_sz_time.Value;
                                tempModel.WorkDuration = (decimal)span.TotalMinutes;
                                tempModel.F_time = span.TotalMinutes.ToString("#####.##");
                                tempModel.DispatchTime = serveItem.t_pg_time.Value.ToString("HH:mm:ss");
                                tempModel.UpclockTime = serveItem.t_sz_time.Value.ToString("HH:mm:ss");
                                tempModel.DownclockTime = serveItem.t_xz_time.Value.ToString("HH:mm:ss");
                                break;

                            case 3:
                                tempModel.T_dk_time = DDHStatus("加钟");
                                tempModel.F_time = "-";
                                // Add-clock rows show "-" for F_time but still set WorkDuration,
                                // so they count toward the work total; only this case fills
                                // T_ks_time.
                                var remainSpan = serveItem.t_xz_time.Value - serveItem.t_sz_time.Value;
                                tempModel.WorkDuration = (decimal)remainSpan.TotalMinutes;
                                tempModel.T_ks_time = serveItem.t_sz_time.Value.ToString("HH:mm:ss");
                                tempModel.DispatchTime = serveItem.t_pg_time.Value.ToString("HH:mm:ss");
                                tempModel.UpclockTime = serveItem.t_sz_time.Value.ToString("HH:mm:ss");
                                tempModel.DownclockTime = serveItem.t_xz_time.Value.ToString("HH:mm:ss");
                                break;
                        }

                        tempModel.V_operater_name = serveItem.v_item_name;
                        // Remark shows the item serve time formatted with no decimal places.
                        tempModel.Remark = serveItem.i_item_serve_time.Value.ToString("0");
                        // lunNumber keeps the raw i_clock_way code. V_status maps codes 0–5 to
                        // labels through DDHStatus, and any other code falls back to the "排钟"
                        // label.
                        tempModel.lunNumber = (decimal)serveItem.i_clock_way;
                        switch (serveItem.i_clock_way)
                        {
                            case 0:
                                tempModel.V_status = DDHStatus("排钟");
                                break;

                            case 1:
                                tempModel.V_status = DDHStatus("钟次");
                                break;

                            case 2:
                                tempModel.V_status = DDHStatus("钟数");
                                break;

                            case 3:
                                tempModel.V_status = DDHStatus("特殊服务");
                                break;

                            case 4:
                                tempModel.V_status = DDHStatus("备注");
                                break;

                            case 5:
                                tempModel.V_status = DDHStatus("加钟");
                                break;

                            default:
                                tempModel.V_status = DDHStatus("排钟");
                                break;
                        }

                        DataGridEmpAttendanceLists.Add(tempModel);
                    }

                    // Totals are the row count, the sum of ItemDuration and the sum of
                    // WorkDuration rounded to two places; rows of 60 and 45.5 minutes give 105.5.
                    // When no records come back, the labels keep the "0" set earlier.
                    if (DataGridEmpAttendanceLists != null)
                    {
                        labelsTotalNum.Content = DataGridEmpAttendanceLists.Count();
                        labelsTotalItem.Content = DataGridEmpAttendanceLists.Sum(e => e.ItemDuration);
                        labelsWorkItem.Content =
                            Math.Round(DataGridEmpAttendanceLists.Sum(e => e.WorkDuration), 2);
                    }
                    else
                    {
                        labelsTotalNum.Content = "0";
                        labelsTotalItem.Content = "0";
                        labelsWorkItem.Content = "0";
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message, together with the full exception.
                string innerException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "打印员工服务项目列表发生意外：" + innerException, ex);
            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Visible;

            Task.Factory.StartNew(DataDisplay);
        }

        /// <summary>
        /// Runs on a worker task but only posts to the UI dispatcher at Background priority,
        /// because ClsDayList touches controls. ClsDayList catches its own errors, so the busy
        /// indicator is always collapsed afterward.
        /// </summary>
        private void DataDisplay()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                (Action)(() =>
            {
                ClsDayList();
                IsBusyVisibility = Visibility.Collapsed;
            }));
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as shown, then records the user's name in the system log.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionList, null);
            SystemLogger.InsertLoggerToSystem("导出员工上钟花名册按钮", PublicVariables.CurrentUser.v_name + " 执行导出员工上钟花名册");
        }

        /// <summary>
        /// Reprints the slip for the selected row. Dispatch-only rows are refused. The prestore
        /// item is found by guid, or else an order item is found by guid and item pk and converted
        /// to prestore form. The print call depends on the row's label.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataGridModel == null)
            {
                MessageBoxHelper.ShowMessage("请先选中有效的数据行", "提示");
                return;
            }
            // DDHStatus never rewrites "派钟", so this check works under every version.
            if (SelectDataGridModel.T_dk_time == "派钟")
            {
                MessageBoxHelper.ShowMessage("钟数为派钟不允许补打", "提示");
                return;
            }

            var prestoreItem = BillsManager.Instance.GetPrestoreItemModel(SelectDataGridModel.EmpServeItem.v_guid);
            if (prestoreItem == null)
            {
                var orderItem = BillsManager.Instance.GetBillOrderItemModelByGoodsPkGuid(
                    SelectDataGridModel.EmpServeItem.v_guid, SelectDataGridModel.EmpServeItem.i_item_pk.Value);
                if (orderItem != null)
                {
                    prestoreItem = ItemsComManager.getOrderItemTransitionPrestoreItem(orderItem);
                }
            }

            if (prestoreItem == null)
            {
                MessageBoxHelper.ShowMessage("没有找到要补打的钟数信息", "提示");
                return;
            }

            // Each case pairs the default label with its CSP, TRIAL or YBB equivalent produced by
            // DDHStatus, for example "下钟" and "换牌".
            switch (SelectDataGridModel.T_dk_time)
            {
                case "上钟":
                case "开钟":
                    List<bill_prestore_item> printItems = new List<bill_prestore_item>();
                    printItems.Add(prestoreItem);
                    Dictionary<string, object> printDics = new Dictionary<string, object>();
                    // The bill number is taken from the single item being reprinted.
                    printDics.Add("v_bills_no", printItems[0].v_bills_no);
                    printDics.Add("customList", printItems);
                    printDics.Add("validatePrint", true);
                    PrintManager.FrontUpClockPrint(JsonHelper.ToJson(printDics));
                    break;

                case "下钟":
                case "换牌":
                    var emp = EmployeeManager.Instance.GetEmployeeInfoModel(SelectDataGridModel.EmpServeItem.i_emp_pk.Value);
                    if (emp == null)
                    {
                        MessageBoxHelper.ShowMessage("没有找到要补打的员工信息", "提示");
                        return;
                    }
                    var shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
                    // goingValue is the clock-way code plus one; for example code 2 sends 3.
                    var going = SelectDataGridModel.EmpServeItem.i_clock_way.Value + 1;
                    Dictionary<string, object> pcPrintJson = new Dictionary<string, object>();
                    pcPrintJson.Add("prestoreItem", prestoreItem);
                    pcPrintJson.Add("employeeData", emp);
                    pcPrintJson.Add("shopModel", shopInfo);
                    pcPrintJson.Add("goingValue", going);
                    pcPrintJson.Add("validatePrint", true);
                    pcPrintJson.Add("serveItem", SelectDataGridModel.EmpServeItem);
                    PrintManager.NextBellPrint(JsonHelper.ToJson(pcPrintJson));
                    break;

                case "加钟":
                case "取消":
                    Dictionary<string, object> dicJson = new Dictionary<string, object>();
                    dicJson.Add("prestoreItem", prestoreItem);
                    dicJson.Add("validatePrint", true);
                    PrintManager.AddClockPrint(JsonHelper.ToJson(dicJson));
                    break;
            }
        }

        /// <summary>
        /// 打印导出方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrintReport_Click(object sender, RoutedEventArgs e)
        {
            // The report title is the window title, which ReAlterTitle may have replaced. The
            // header line shows only the start and end dates in yyyy/MM/dd form.
            var name = this.Title;
            if (DataGridEmpAttendanceLists == null || DataGridEmpAttendanceLists.Count == 0)
            {
                MessageBoxHelper.ShowError("没有数据生成报表", "提示");
                return;
            }

            string printString = "";
            printString = "营业日：" + dtpStartDate.SelectedDateTime.ToString("yyyy/MM/dd");
            printString = printString + "       到       " + dtpEndDate.SelectedDateTime.ToString("yyyy/MM/dd");

            PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, name, printString, "", false, true);
        }

        /// <summary>
        ///  修改标题
        /// </summary>
        private void ReAlterTitle()
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.CSP:
                case SoftVersionType.YBB:
                    if (this.columnClockStatus != null)
                    {
                        this.columnClockWay.Header = "钟数";
                        this.columnClockStatus.Visibility = Visibility.Collapsed;
                    }
                    this.Title = "员工钟数明细";
                    break;
                default:
                    if (this.columnClockWay != null)
                    {
                        this.columnClockWay.Header = "方式";
                    }
                    break;
            }
        }

        /// <summary>
        /// 按软件版本转换状态名称
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private string DDHStatus(string status)
        {
            string newStatus = status;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.CSP:
                case SoftVersionType.TRIAL:
                case SoftVersionType.YBB:
                    newStatus = newStatus.ToLower().Replace("上钟", "开钟");
                    newStatus = newStatus.ToLower().Replace("下钟", "换牌");
                    newStatus = newStatus.ToLower().Replace("加钟", "取消");

                    newStatus = newStatus.ToLower().Replace("排钟", "正常");
                    newStatus = newStatus.ToLower().Replace("钟次", "钟数");
                    newStatus = newStatus.ToLower().Replace("开始", "钟数");
                    newStatus = newStatus.ToLower().Replace("备注", "钟数");
                    break;
            }
            return newStatus;
        }
    }
}

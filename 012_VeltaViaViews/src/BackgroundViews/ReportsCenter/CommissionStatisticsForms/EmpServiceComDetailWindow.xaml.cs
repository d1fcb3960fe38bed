/*
 * Shows a per-employee commission detail report. The window binds to its own properties and fills
 * the staff, goods-type and consume-type pickers on load, then queries commission records for the
 * chosen date range and lists them with totals. DoSearch filters records by employee, bill number,
 * goods type, non-zero money and consume type, and joins each record to a bill order item by guid
 * to get room and hand numbers. DoStatistic sums the resulting collection, so it must run after
 * DoSearch. Searches started by the button or the Enter key show a busy mask, and the query itself
 * runs back on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;

using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.MarketingTimeHelper;

using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpServiceComDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmpServiceComDetailWindow : WindowBase
    {
        public EmpServiceComDetailWindow()
        {
            InitializeComponent();
            // Setting the window as its own DataContext lets the XAML bind to the properties
            // below, and each setter raises OnPropertyChanged so the bound controls refresh.
            this.DataContext = this;
        }

        private Visibility busyVisibility;
        /// <summary>
        /// 遮罩层的Visibility
        /// </summary>
        public Visibility IsBusyVisibility
        {
            set
            {
                busyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }

            get { return busyVisibility; }
        }

        public emp_staff_info selectEmployeeData;
        public emp_staff_info SelectEmployeeData
        {
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
            get { return selectEmployeeData; }
        }

        private List<emp_staff_info> employeeDataLists = new List<emp_staff_info>();
        public List<emp_staff_info> EmployeeDataLists
        {
            get { return employeeDataLists; }
            set
            {
                employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        public string placeHolderString = "全部";
        public string PlaceHolderString
        {
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }
        private string searchString;
        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
                string txt = "";
                // Text equal to the placeholder counts as no filter: txt stays empty, and Contains
                // with an empty string matches every entry, so the full list comes back, including
                // the synthetic all-staff entry.
                if (SearchString != placeHolderString)
                {
                    txt = searchString;
                }
                // The search always runs over EmpList, the full loaded list, rather than the shown
                // subset, so both narrowing and widening the text work; for example "Li" keeps any
                // employee whose name or number contains it.
                List<emp_staff_info> searchResult = EmpList.Where(a => a.v_name.Contains(txt) || a.v_no.Contains(txt)).ToList();
                if (EmployeeDataLists != null)
                {
                    // Assigning a new list instance makes the setter raise a change notification,
                    // so the combo box rebinds.
                    EmployeeDataLists = new List<emp_staff_info>(searchResult);
                }
                OnPropertyChanged("SearchString");
            }
        }

        public base_goods_type selectGoodsTypeData;
        public base_goods_type SelectGoodsTypeData
        {
            set
            {
                selectGoodsTypeData = value;
                OnPropertyChanged("SelectGoodsTypeData");
            }
            get { return selectGoodsTypeData; }
        }

        private List<base_goods_type> goodsTypeDataLists = new List<base_goods_type>();
        public List<base_goods_type> GoodsTypeDataLists
        {
            get { return goodsTypeDataLists; }
            set
            {
                goodsTypeDataLists = value;
                OnPropertyChanged("GoodsTypeDataLists");
            }
        }

        public string placeHolderStringType = "全部";
        public string PlaceHolderStringType
        {
            get { return placeHolderStringType; }
            set
            {
                placeHolderStringType = value;
                OnPropertyChanged("PlaceHolderStringType");
            }
        }

        private string searchStringType;
        public string SearchStringType
        {
            get { return searchStringType; }
            set
            {
                searchStringType = value;
                string txt = "";
                if (SearchStringType != placeHolderString)
                {
                    txt = searchStringType;
                }
                // Same placeholder and empty-text matching as SearchString, applied to the full
                // GoodsTypeList on type name or type number.
                List<base_goods_type> searchResult = GoodsTypeList.Where(a => a.v_name.Contains(txt) || a.v_no.Contains(txt)).ToList();
                if (GoodsTypeDataLists != null)
                {
                    GoodsTypeDataLists = new List<base_goods_type>(searchResult);
                }
                OnPropertyChanged("SearchStringType");
            }
        }

        private ObservableCollection<CommissionRecordModel> commissionRecordDataList = new ObservableCollection<CommissionRecordModel>();
        public ObservableCollection<CommissionRecordModel> CommissionRecordDataList
        {
            get { return commissionRecordDataList; }
            set
            {
                commissionRecordDataList = value;
                OnPropertyChanged("CommissionRecordDataList");
            }
        }
        /// <summary>
        /// These are the unfiltered sources for the two search setters; after the first search, the
        /// bound DataLists properties hold filtered copies.
        /// </summary>
        private List<base_goods_type> GoodsTypeList = new List<base_goods_type>();
        List<emp_staff_info> EmpList = new List<GarviTro.emp_staff_info>();

        #region 窗体事件
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The start date becomes the first day of the current month: on the 17th, AddDays(-17
            // + 1) steps back 16 days to the 1st. The end date starts at the current time.
            DateTime startOfMonth = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            dtpStartDate.SelectedDateTime = startOfMonth.AddDays(-startOfMonth.Day + 1);

            //当前营业日
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // The pickers are filled and their first items selected before DoSearch runs, because
            // DoSearch returns without querying while either selection is null.
            InitEmployee();
            InitCommissionType();
            InitConsumeType();

            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // The first load searches directly on the UI thread and then hides the busy mask
            // itself.
            DoSearch();

            DoStatistic();

            IsBusyVisibility = Visibility.Collapsed;
        }

        private void InitEmployee()
        {
            // A synthetic entry with pk -1 goes first, so index 0 of the staff combo box is the
            // "all" choice; when it is the selected employee, DoSearch passes -1 as the employee
            // key.
            emp_staff_info allStaffInfo = new emp_staff_info();
            allStaffInfo.pk = -1;
            allStaffInfo.v_name = "全部";
            allStaffInfo.v_no = "ALLSTAFF";
            EmpList.Add(allStaffInfo);

            List<emp_staff_info> returnDataLists = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);

            EmpList.AddRange(returnDataLists);

            // EmployeeDataLists and EmpList share one list instance until a search assigns a new
            // one.
            this.EmployeeDataLists = EmpList;
            this.ComboBoxStaff.SelectedIndex = 0;
        }

        private void InitCommissionType()
        {
            // Unlike the staff list, no "all" entry is added: index 0 is whatever type the manager
            // returns first. DoSearch skips the type filter only for a type whose v_parent_no is
            // GOODSECTGRY.
            List<base_goods_type> list = GoodsManagement.Instance.GetTypeModelList(0);
            GoodsTypeList = list;
            this.GoodsTypeDataLists = list;

            this.ComboBoxGoodsType.SelectedIndex = 0;

        }

        private void InitConsumeType()
        {
            // Item order matters because DoSearch switches on SelectedIndex: 0 applies no filter,
            // 1 keeps records with a positive member key and 2 keeps records with no member
            // number.
            this.TzxComboBoxConsumeType.Items.Add("全部");
            this.TzxComboBoxConsumeType.Items.Add("商品销售");
            this.TzxComboBoxConsumeType.Items.Add("商品赠送");

            this.TzxComboBoxConsumeType.SelectedIndex = 0;
        }

        private void DoSearch()
        {
            try
            {
                if (this.SelectGoodsTypeData == null || this.SelectEmployeeData == null)
                {
                    return;
                }

                // The grid is cleared before querying, so if a later step throws, it shows only
                // the rows added before the failure.
                CommissionRecordDataList.Clear();

                // Fetches the records for the date range and the selected employee key, narrowed
                // to those with good type 0 and operation type 2.
                List<emp_commission_record> empComDataList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, SelectEmployeeData.pk).
                    Where(a => a.i_good_type == 0 && a.i_operation_type == 2).ToList();

                List<bill_order_item> itemList = new List<bill_order_item>();
                // All bill order items in the same range are loaded once here and used below to
                // look up room and hand numbers.
                itemList = BillsManager.Instance.GetTimeBillOrderItemModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, 0);

                //单据号过滤
                string handNo = TzxTextBoxExBillNo.Text;
                if (!string.IsNullOrEmpty(handNo))
                {
                    // Substring match on the hand number; once any bill number is typed, records
                    // without a hand number are dropped.
                    empComDataList = empComDataList.Where(a => !string.IsNullOrWhiteSpace(a.v_hand_no) && a.v_hand_no.Contains(handNo)).ToList();
                }              

                // A selected type whose parent number is GOODSECTGRY applies no type filter; any
                // other type keeps only records whose i_item_type equals its pk.
                if (this.SelectGoodsTypeData.v_parent_no != "GOODSECTGRY")
                {
                    empComDataList = empComDataList.Where(a => a.i_item_type == this.SelectGoodsTypeData.pk).ToList();
                }

                if (empComDataList != null)
                {
                    // Records with zero money are dropped; a null f_money is not equal to 0 under
                    // the lifted comparison, so it is kept.
                    empComDataList = empComDataList.Where(a => a.f_money != 0).ToList();
                }
                switch (TzxComboBoxConsumeType.SelectedIndex)
                {
                    case 0:
                        {

                        }
                        break;
                    case 1:
                        {
                            // Case 1 keeps records with a member key above zero; a null key fails
                            // the lifted comparison and is dropped.
                            empComDataList = empComDataList.Where(a => a.i_mem_pk != null && a.i_mem_pk > 0).ToList();
                        }
                        break;
                    case 2:
                        {
                            // Case 2 tests the member number instead: only records whose v_mem_no
                            // is null survive, so an empty string does not count as missing.
                            empComDataList = empComDataList.Where(a => a.v_mem_no == null).ToList();
                        }
                        break;
                }

                if (empComDataList != null && empComDataList.Count > 0)
                {

                    CommissionRecordModel model = null;
                    foreach (emp_commission_record commisionModel in empComDataList)
                    {
                        model = new CommissionRecordModel();
                        model.EmpCommissionRecordModel = commisionModel;
                        // Each record is joined to an order item by v_guid, taking the first
                        // match. With no match, RoomNo and HandNO keep their defaults, but the row
                        // is still listed.
                        var itemModel = itemList.FirstOrDefault(a=>a.v_guid == commisionModel.v_guid);
                        if (itemModel != null)
                        {
                            model.RoomNo = itemModel.v_room_no;
                            model.HandNO = itemModel.v_sp_no;
                        }                     

                        CommissionRecordDataList.Add(model);
                    }
                }


            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message. The exception is not rethrown, so the window stays open with whatever
                // rows were added.
                string err = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "单据查询：" + err, ex);
            }
        }

        private void DoStatistic()
        {
            // Each total counts a null amount field as zero. An empty list sums to 0, shown as
            // "0.000".
            this.labelNumber.Content = (CommissionRecordDataList.Sum(a => a.EmpCommissionRecordModel.f_goods_amount.GetValueOrDefault())).ToString("F3");
            this.labelMoney.Content = (CommissionRecordDataList.Sum(a => a.EmpCommissionRecordModel.f_money.GetValueOrDefault())).ToString("F3");
            this.labelItemTotalMoney.Content = (CommissionRecordDataList.Sum(a => a.EmpCommissionRecordModel.f_goods_money.GetValueOrDefault())).ToString("F3");
            this.labelXfTotalMoney.Content = (CommissionRecordDataList.Sum(a => a.EmpCommissionRecordModel.f_goods_total_money.GetValueOrDefault())).ToString("F3");

        }

        private void tzxLinkButtonSelectAndSearch_Click(object sender, RoutedEventArgs e)
        {
            this.IsBusyVisibility = Visibility.Visible;
            // The task does no work itself: DoWork posts the search back to the UI dispatcher, so
            // this handler returns first.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this.DoWork();
            });
        }

        private void ButtonExcle_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current rows, using LoadingMask during the export. The system log
            // entry below is written unconditionally after the call returns.
            ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridStaffCommissionList, this.LoadingMask);

            SystemLogger.InsertLoggerToSystem(Constants.Area_Ddit, PublicVariables.CurrentUser.v_name + "提成导出成功！", 0);
        }


        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            string titleText = this.Title;
            // Printing needs at least one row; otherwise a message box is shown and nothing is
            // printed.
            if (CommissionRecordDataList == null || CommissionRecordDataList.Count == 0)
            {
                MessageBoxHelper.Show("打印数据为空", "没有可打印的数据！");

                return;
            }
            else
            {
                string searchTimeText = "";
                DateTime startDate = dtpStartDate.SelectedDateTime;
                DateTime endDate = dtpEndDate.SelectedDateTime;

                // Both times are formatted as year, month, day and hour with Chinese unit
                // characters; minutes are not shown.
                searchTimeText = "统计开始时间：" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日HH时");
                searchTimeText = searchTimeText + "      统计结束时间：" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日HH时");

                PrintReportManager.PrintDataTableForA4(this.dataGridStaffCommissionList, titleText, searchTimeText, "", false, true);
            }
        }

        private void TzxTextBoxExBillNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter runs the same search as the button; the null arguments are harmless
                // because the handler ignores them.
                tzxLinkButtonSelectAndSearch_Click(null, null);
            }
        }
        #endregion

        private void DoWork()
        {
            // Background priority queues the search below rendering, so the busy mask set in the
            // click handler is drawn before the blocking query. The mask is hidden only after both
            // DoSearch and DoStatistic finish.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(delegate ()
            {
                this.DoSearch();
                this.DoStatistic();

                IsBusyVisibility = Visibility.Collapsed;
            }));
        }
    }
}

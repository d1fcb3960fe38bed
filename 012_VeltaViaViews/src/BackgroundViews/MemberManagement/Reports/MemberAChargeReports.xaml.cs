/*
 * Shows a report of member time-recharge records that are not revoked, for a chosen time range,
 * with optional text and payment-way filters. Loading the window sets the range, fills the
 * payment-way list and runs a first search. The search button and the Enter key run the search
 * again. DoSearch fetches the records and filters them by text, DataModelList turns each record
 * into a grid row with summed detail times and staff commission text, and ComputeAddItem appends a
 * totals row. Selecting a row loads that record's details into the second grid, and the main grid
 * can be exported or printed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    public partial class MemberAChargeReports : WindowBase
    {
        /// <summary>
        /// Starts as Visible, so the busy indicator shows until the first search finishes and
        /// DoSearch sets it to Collapsed.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        /// <summary>
        /// Holds the rows of the main grid. DoSearch replaces this instance with a sorted copy, so
        /// bindings only see the new list through the setter's change notification.
        /// </summary>
        private ObservableCollection<DataGridMemberRevocationSetting> _MemModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>();
        public ObservableCollection<DataGridMemberRevocationSetting> MemModelDataLists
        {
            get { return _MemModelDataLists; }
            set { _MemModelDataLists = value; OnPropertyChanged("MemModelDataLists"); }
        }

        private DataGridMemberRevocationSetting selectMemModelData = new DataGridMemberRevocationSetting();
        public DataGridMemberRevocationSetting SelectMemModelData
        {
            get { return selectMemModelData; }
            set { selectMemModelData = value; OnPropertyChanged("SelectMemModelData"); }
        }

        List<mem_data> m_MemDataList = new List<mem_data>();
        public List<mem_data> m_MemDateLists = null;

        /// <summary>
        /// Window_Loaded uses startData and endData instead of the default range only when
        /// m_IsDateTime is true, so a caller must set all three before the window loads.
        /// </summary>
        public DateTime startData = DateTime.Today;
        public DateTime endData = DateTime.Now;
        public bool m_IsDateTime = false;
        public MemberAChargeReports()
        {
            InitializeComponent();
            DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            m_MemDataList = MemberProfileManager.Instance.getAllZLList();
            // The range is first set to the start of today and the current time. Each end is then
            // passed through MarketingTime, with true for the start and false for the end.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            if (m_IsDateTime)
            {
                dtpStartDate.SelectedDateTime = startData;
                dtpEndDate.SelectedDateTime = endData;
            }

            // Selects index 0 of the payment-way list before the first search, so the initial load
            // is not filtered by payment way.
            LoadingPaymentWay();
            DoSearch(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, "");
        }
        
        private void LoadingPaymentWay()
        {
            // Index 0 means no filter, because DataModelList applies the payment filter only when
            // the selected index is above 0. Running this method a second time would add every
            // entry twice.
            comboBoxPaymentWay.Items.Add("全部");
            List<base_cashier_way> cashierWayList = CashierWayManager.Instance.GetCashierWayModelList();
            if (cashierWayList != null && cashierWayList.Count > 0)
            {
                // Ways with payment type 6 are left out. The names that remain are the text that
                // the row filter matches against.
                cashierWayList = cashierWayList.Where(e => e.i_payment_type != 6).ToList();
                if (cashierWayList != null && cashierWayList.Count > 0)
                {
                    foreach (var item in cashierWayList)
                    {
                        comboBoxPaymentWay.Items.Add(item.v_payment_way);
                    }
                }
            }
            comboBoxPaymentWay.SelectedIndex = 0;
        }
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="name"></param>
        private void DoSearch(DateTime srear, DateTime end, string name)
        {


            MemModelDataLists.Clear();
            var dataLists = new List<mem_recharge_time_record>();

            // Only records with revocation type 0 are kept. This fetch and the text filter run on
            // the calling thread.
            var mem_recharge_time_recordList = MemberProfileManager.Instance.GetTimeRechargeModelList(srear, end).Where(e => e.i_revocation_type == 0).ToList();

            dataLists = mem_recharge_time_recordList;
            if (!string.IsNullOrEmpty(name))
            {
                // Keeps a record when its type number, name or card number contains the search
                // text (case-sensitive). A null field counts as empty, so it never matches a
                // non-empty search.
                dataLists = dataLists.Where(s => (s.v_hy_lx_no ?? "").Contains(name) || (s.v_hy_name ?? "").Contains(name) || (s.v_card_no ?? "").Contains(name)).ToList();
            }

            IsBusyVisibility = System.Windows.Visibility.Visible;
            // The task only queues the row building back onto the UI dispatcher at Background
            // priority. DataModelList therefore still runs on the UI thread, after pending input
            // and render work, so the busy indicator can show first.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                {
                    MemModelDataLists.Clear();
                    if (dataLists != null && dataLists.Count > 0)
                    {
                        DataModelList(dataLists, srear, end);
                    }

                    // Replaces the collection with a copy ordered newest first by DateTime. The
                    // totals row from ComputeAddItem is part of this sort, and its DateTime is
                    // never set.
                    MemModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>(MemModelDataLists.OrderByDescending(e => e.DateTime));

                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }));
            });
        }

        private void DataModelList(List<mem_recharge_time_record> dataLists, DateTime srear, DateTime end)
        {
            // Read once before the loop. When it is above 0, a record is kept only if its payment
            // kind contains the text of the selected way.
            int comboBoxSelectedIndex = comboBoxPaymentWay.SelectedIndex;
            DataGridMemberRevocationSetting ms = null;
            List<emp_commission_record> commissionList = null;

            // The details for the whole range are fetched once, then matched to each record in
            // memory by i_correlate_pk.
            var mem_recharge_time_detail_recordList = MemberProfileManager.Instance.GetModelListRechargeForTimeDetail(srear, end);
            foreach (var item in dataLists)
            {
                //筛选支付方式
                if (comboBoxSelectedIndex > 0)
                {
                    string paymentModel = comboBoxPaymentWay.Text;
                    // A record with no payment kind name is never skipped. Matching is by
                    // substring, so a kind name that contains the selected way among other text
                    // also passes.
                    if (item.v_pay_kind_name!=null&&!item.v_pay_kind_name.Contains(paymentModel))
                    {
                        continue;
                    }
                }


                ms = new DataGridMemberRevocationSetting();
                ms.No = item.v_hy_no;
                ms.Name = item.v_hy_name;
                ms.LxName = item.v_hy_lx_name;
                // Every record needs t_pay_time and f_pay_money, because .Value throws on an empty
                // nullable.
                ms.DateTime = item.t_pay_time.Value;
                ms.DateTimeStr = item.t_pay_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                ms.CardNo = item.v_card_no;
                // CzMoney is the text shown with two decimals, while CcMoney keeps the number that
                // the totals row sums.
                ms.CzMoney = item.f_pay_money.Value.ToString("f2");
                ms.CcMoney = item.f_pay_money.Value;

                ms.CzTotal = "0";
                if (mem_recharge_time_detail_recordList != null && mem_recharge_time_detail_recordList.Count > 0)
                {
                    // Where followed by ToList gives an empty list, never null, so a record
                    // without details sums to 0. With details of 30 and 60, CzTotal becomes "90"
                    // and CzTotalTime becomes 90.
                    var mem_recharge_time_detail_record = mem_recharge_time_detail_recordList.Where(e => e.i_correlate_pk == item.pk).ToList();
                    if (mem_recharge_time_detail_record != null)
                    {
                        ms.CzTotal = mem_recharge_time_detail_record.Sum(e => e.i_good_time.Value).ToString();
                        ms.CzTotalTime = mem_recharge_time_detail_record.Sum(e => e.i_good_time.Value);
                    }
                }
                ms.PayMentStyle = item.v_pay_kind_name;
                // Only types 0 and 3 get a Revocation text and a staff list. Records of any other
                // type leave both unset.
                if (item.i_type == 0)//开卡充值
                {
                    ms.Revocation = StringTable.Get(3443);
                    // Each commission record is appended as name(amount) with a trailing space, so
                    // two staff give "A(10) B(5) ". Commission type 2 is queried here, and type 3
                    // in the branch below.
                    commissionList = EmployeeManager.Instance.GetEommissionRecordCorrelatePkModelList(item.pk, 2);
                    foreach (var itemll in commissionList)
                    {
                        ms.StaffName = ms.StaffName + itemll.v_staff_name + "(" + itemll.f_money.ToString() + ") ";
                    }
                }
                else if (item.i_type == 3)//充值续费
                {
                    ms.Revocation = StringTable.Get(3444);
                    commissionList = EmployeeManager.Instance.GetEommissionRecordCorrelatePkModelList(item.pk, 3);
                    foreach (var itemll in commissionList)
                    {
                        ms.StaffName = ms.StaffName + itemll.v_staff_name + "(" + itemll.f_money.ToString() + ") ";
                    }
                }

                // Keeping the source record lets dataGrid_SelectionChanged load its details. The
                // totals row has no source record.
                ms.MemItemRecord = item;
                ms.OperationName = item.v_operator_name;
                ms.Remark = item.v_mark;
                MemModelDataLists.Add(ms);
            }
            if (MemModelDataLists != null && MemModelDataLists.Count > 0)
            {
                // The first row is selected before the totals row is appended.
                dataGrid.SelectedIndex = 0;
                ComputeAddItem();
            }
        }

        /// <summary>
        /// 计算添加用户金额集合
        /// </summary>
        /// <returns></returns>
        private void ComputeAddItem()
        {
            // The sums are taken before the totals row is added, so it does not count itself. Rows
            // of 100 and 50 with times 30 and 60 give a totals row of 150 and 90. Its CzMoney uses
            // the default ToString, not the two-decimal format of the other rows.
            if (MemModelDataLists != null && MemModelDataLists.Count > 0)
            {
                DataGridMemberRevocationSetting ms = new DataGridMemberRevocationSetting();
                ms.CardNo = "合计";
                ms.CcMoney = MemModelDataLists.Sum(e => e.CcMoney);
                ms.CzTotal = MemModelDataLists.Sum(e => e.CzTotalTime).ToString();
                ms.CzMoney = ms.CcMoney.ToString();
                ms.DateTimeStr = "";
                MemModelDataLists.Add(ms);
            }
        }

        /// <summary>
        /// 保存导出EXCEL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
        }

       
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The search text is trimmed, so spaces before or after it do not stop a match.
            DoSearch(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                DoSearch(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A row without a source record, such as the totals row, clears the detail grid
            // instead of running a query.
            if (SelectMemModelData == null || SelectMemModelData.MemItemRecord == null)
            {
                ZenrarenDataGrid.ItemsSource = null;
                return;
            }

            // The details are fetched again, by the selected record's pk, on every selection
            // change.
            var modelist = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(SelectMemModelData.MemItemRecord.pk);
            ZenrarenDataGrid.ItemsSource = modelist;
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void ok_Click(object sender, RoutedEventArgs e)
        {

            String title = this.Title;     //标题
            // After a search that matches any record, the totals row is always present as well.
            if (MemModelDataLists == null || MemModelDataLists.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxDialog("暂时无数据，无法打印！", "提示");
                return;
            }
            string tjstr = "";
            if (dtpStartDate.SelectedDateTime != null && dtpEndDate.SelectedDateTime != null)
            {
                // The filter line shows the range as start-end, both in yyyy-MM-dd HH:mm:ss.
                tjstr = "筛选时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                tjstr = tjstr + "-" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            // Prints the main grid on A4, with the window title and the filter line.
            PrintReportManager.PrintDataTableForA4(dataGrid, title, tjstr, "", false, true);
        }
    }
}

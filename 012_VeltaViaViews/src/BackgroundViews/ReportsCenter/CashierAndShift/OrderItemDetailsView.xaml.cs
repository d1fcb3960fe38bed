/*
 * Shows the line items of one order bill in a window, along with the bill's money totals. The
 * caller passes the order record to the constructor. When the window loads, its bill number drives
 * InitValue, which writes the totals to labels, then builds one grid row per item from the bill's
 * items and commission records, plus a closing totals row. Commission records are matched to items
 * by guid and split by operation type: type 3 fills the salesman name and f_price, and type 2
 * fills the commission staff name and f_total_money.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// OrderItemDetailsView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderItemDetailsView : WindowBase
    {
        private ObservableCollection<DataGridItemWater> _categoryDataLists;
        /// <summary>
        /// Set only by the second constructor; while it is null, loading the window shows nothing.
        /// </summary>
        private bill_order_data cOrderData;

        public OrderItemDetailsView()
        {
            CategoryDataLists = new ObservableCollection<DataGridItemWater>();
            cOrderData= null;
            
            InitializeComponent();
        }
        public OrderItemDetailsView(bill_order_data cOrderData):this()
        {
            this.cOrderData = cOrderData;
        }
        public ObservableCollection<DataGridItemWater> CategoryDataLists
        {
            get { return _categoryDataLists; }
            set
            {
                _categoryDataLists = value;
                OnPropertyChanged("CategoryDataLists");
            }
        }
        private void InitValue(string v_bill_no)
        {
            if (cOrderData != null)
            {
                // Each amount is shown with two decimals, so 12.5 becomes 12.50 and 0 becomes
                // 0.00.
                lbRoomMoney.Content = cOrderData.f_kt_room_money.Value.ToString(@"#0.00");
                lbTimeMoney.Content = cOrderData.f_room_money.Value.ToString(@"#0.00");
                lbServerMoney.Content = cOrderData.f_fwf_money.Value.ToString(@"#0.00");
                lbItemTotalMoney.Content = cOrderData.f_items_money.Value.ToString(@"#0.00");
                lbOrderTotalMoney.Content = cOrderData.f_money.Value.ToString(@"#0.00");
            }
            // A null result is replaced by an empty list, so the filters below give empty names
            // and zero sums.
            var listEommissionRecords = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(v_bill_no) ?? new List<emp_commission_record>();
            List<bill_order_item> v_order_items = BillsManager.Instance.GetBillOrderItemModelList(v_bill_no);
            // With no items the method returns early, so no rows or totals row are added and the
            // grid's ItemsSource is not set.
            if (v_order_items == null || v_order_items.Count == 0)
            {
                return;
            }
            DataGridItemWater dataGridItemWater = null;
            foreach (bill_order_item v_order_item in v_order_items)
            {
                dataGridItemWater = new DataGridItemWater();
                dataGridItemWater.BillItem = v_order_item;
                dataGridItemWater.v_bill_no = v_bill_no;
                // Several matching records are joined with commas: two type-3 records for this
                // guid with amounts 10 and 5 give two names and an f_price of 15.
                dataGridItemWater.v_salesman_name =string.Join(",",listEommissionRecords.Where(e=>e.i_operation_type==3&&e.v_guid==v_order_item.v_guid).Select(e=>e.v_staff_name));
                dataGridItemWater.f_price =listEommissionRecords.Where(e => e.i_operation_type == 3 && e.v_guid == v_order_item.v_guid).Sum(e=>e.f_money.Value);
                dataGridItemWater.v_commission_staff_name = string.Join(",", listEommissionRecords.Where(e => e.i_operation_type == 2 && e.v_guid == v_order_item.v_guid).Select(e=>e.v_staff_name));
                dataGridItemWater.f_total_money =listEommissionRecords.Where(e => e.i_operation_type == 2 && e.v_guid == v_order_item.v_guid).Sum(e=>e.f_money.Value);
               CategoryDataLists.Add(dataGridItemWater);
            }
            // The totals row sums every record of each type across the whole bill, not only the
            // records that match a listed item.
            dataGridItemWater = new DataGridItemWater();
            dataGridItemWater.v_bill_no ="无";
            dataGridItemWater.v_salesman_name ="";
            dataGridItemWater.f_price = listEommissionRecords.Where(e => e.i_operation_type == 3 ).Sum(e => e.f_money.Value);
            dataGridItemWater.v_commission_staff_name = "";
            dataGridItemWater.f_total_money = listEommissionRecords.Where(e => e.i_operation_type == 2 ).Sum(e => e.f_money.Value);
            CategoryDataLists.Add(dataGridItemWater);
            dataGrid.ItemsSource = CategoryDataLists;
        }
        private void OrderItemDetailsView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (cOrderData != null)
            {
                InitValue(cOrderData.v_no);
            }
        }
    }
}

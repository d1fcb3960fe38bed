/*
 * Lists the held bills from BillsManager in a grid and loads the line items of whichever bill is
 * selected. The user can merge the selected bill through CheckoutManager or revoke it. Loading
 * fills BillOrderModelLists and selects the first row, which triggers the selection handler that
 * fills BillOrderitemLists. The merge button passes the selected bill, a copy of those items and
 * the GetHangBillMethod callback to CheckoutManager.GetHangBillOperation. A successful merge is
 * logged and closes the window. A successful revoke is logged and re-runs the load handler so the
 * grid drops the deleted bill.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.OrderBills
{
    /// <summary>
    /// EntryOrdersBillsListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EntryOrdersBillsListWindow : WindowBase
    {
        #region < - 属性列表 - >
        /// <summary>
        /// V_属性:挂单账单列表
        /// </summary>
        private ObservableCollection<bill_order_data> _BillOrderModelLists;
        /// <summary>
        /// The setter raises PropertyChanged, so the bill grid only sees a new list when the whole
        /// collection is replaced, as the load handler does.
        /// </summary>
        public ObservableCollection<bill_order_data> BillOrderModelLists
        {
            get { return _BillOrderModelLists; }
            set
            {
                this._BillOrderModelLists = value;
                this.OnPropertyChanged("BillOrderModelLists");
            }
        }

        /// <summary>
        /// V_属性:挂单账单明细列表
        /// </summary>
        private List<bill_order_item> _BillOrderitemLists;
        /// <summary>
        /// List&lt;T&gt; raises no change notifications, so the item grid refreshes only when a new
        /// list is assigned through this setter. Adding to or removing from the existing list would
        /// not update the view.
        /// </summary>
        public List<bill_order_item> BillOrderitemLists
        {
            get { return _BillOrderitemLists; }
            set
            {
                this._BillOrderitemLists = value;
                this.OnPropertyChanged("BillOrderitemLists");
            }
        }
        #endregion

        #region < - 属性值 - >
        /// <summary>
        /// 合单方法
        /// </summary>
        public Action<bill_order_data, List<bill_order_item>> GetHangBillMethod = null;   
        #endregion

        #region < - 构造函数 - >
        public EntryOrdersBillsListWindow()
        {
            InitializeComponent();
            // Both lists start empty so the bindings have a non-null source before the Loaded
            // handler replaces them.
            this.BillOrderModelLists = new ObservableCollection<bill_order_data>();
            this.BillOrderitemLists = new List<bill_order_item>();
        } 
        #endregion

        #region < - 窗体事件 - >
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        private void winBusinessDocuments_Loaded(object sender, RoutedEventArgs e)
        {
            //挂单账单数据
            List<bill_order_data> billOrderDataModelList = BillsManager.Instance.GetHangBillOrderDataModelList();
            // A new collection is built from the fetched list and assigned through the property,
            // so the grid rebinds on every load, including the reload after a revoke.
            this.BillOrderModelLists = new ObservableCollection<bill_order_data>(billOrderDataModelList);
            // Selecting row 0 raises SelectionChanged, which loads the first bill's items without
            // the user clicking.
            this.dataGridConsumptionList.SelectedIndex = 0;
        }
        #endregion

        #region < - 挂单账单列表 - >
        /// <summary>
        /// 选中集合数据转换事件
        /// </summary>
        private void dataGridConsumptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bill_order_data orderData = this.dataGridConsumptionList.SelectedItem as bill_order_data;
            if (orderData == null)
            {
                // With no bill selected, the item list becomes null instead of still showing the
                // previous bill's lines.
                this.BillOrderitemLists = null;
                return;
            }

            // The bill's v_no is the key BillsManager uses to fetch its items, and the result
            // replaces BillOrderitemLists wholesale.
            this.LoadBillOrderItemList(orderData.v_no);
        }

        /// <summary>
        /// 获取挂单账单明细数据
        /// </summary>
        /// <param name="entryOrderNo"></param>
        private void LoadBillOrderItemList(string entryOrderNo)
        {
            //挂单账单数据
            this.BillOrderitemLists = BillsManager.Instance.GetBillOrderItemModelList(entryOrderNo); 
        }
        #endregion

        #region < - 命令事件 - >
        /// <summary>
        /// 合单事件
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            bill_order_data orderBillsData = this.dataGridConsumptionList.SelectedItem as bill_order_data;
            if (orderBillsData == null)
            {
                MessageBox.Show("请选择要挂单的账单数据", "提示");
                return;
            }

            //合单操作
            if (CheckoutManager.GetHangBillOperation(GetHangBillMethod, orderBillsData, this.BillOrderitemLists.ToList()))
            {
                // Only a true result from GetHangBillOperation logs the merge and closes the
                // window. On false, the window stays open with the same selection.
                string logMsg = string.Format("员工【{0}】【{1}】合单了账单数据,【账单中心账单号：{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, orderBillsData.v_no);
                //进入系统日志
                SystemLogger.InsertLoggerToSystem(Constants.ENTRY_BILLS_DATA, logMsg);
                this.Close(); 
                return;
            }
        }

        /// <summary>
        /// 删除操作事件
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            //获取当前选择项
            bill_order_data consumptionBillModel = this.dataGridConsumptionList.SelectedItem as bill_order_data;
            if (consumptionBillModel == null)
            {
                MessageBox.Show("请选择要挂单的账单数据", "提示");
                return;
            }
             
            // Any result other than OK, including dismissing the dialog, cancels the revoke.
            if (!MessageBox.Show("确定要撤销当前挂单账单数据吗?", "提示", MessageBoxButton.OKCancel).Equals(MessageBoxResult.OK))
            {
                return;
            }
             
            // The bill is deleted by its v_no. If the delete fails, nothing is shown or logged and
            // the grid is not reloaded.
            if (CheckoutManager.DeleteHangBillInfo(consumptionBillModel.v_no))
            {
                MessageBox.Show("已成功撤销账单数据!", "提示");
                string logMsg = string.Format("员工【{0}】【{1}】作废了账单数据,【账单中心账单号：{2}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, consumptionBillModel.v_no);
                //进入系统日志
                SystemLogger.InsertLoggerToSystem(Constants.ENTRY_BILLS_DATA, logMsg); 
                //数据源重新加载
                this.winBusinessDocuments_Loaded(null, null);
            } 
        }
        #endregion
         
    }
}

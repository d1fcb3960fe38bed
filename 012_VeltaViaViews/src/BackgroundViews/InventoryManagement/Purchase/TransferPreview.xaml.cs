/*
 * A window that lists stock transfer orders and lets the user filter, view, add, delete, audit,
 * revoke and export them. Every refresh goes through loadData, which queues work on the UI
 * dispatcher. There it reloads the warehouses if needed, then fetches all transfers and narrows
 * them by date range, number, input and output warehouse, and state. Selecting a transfer queues a
 * second dispatcher call that loads its line items. Auditing saves the new state and then posts
 * stock movements for each item through InventoryRecordHelper before reloading the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;
using GarviTro.BLL.InventoryManagement;
using GarviTro;
using System.Data;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase
{
    /// <summary>
    /// TransferPreview.xaml 的交互逻辑
    /// </summary>
    public partial class TransferPreview : WindowBase
    {
        /// <summary>
        /// Each bound collection is replaced wholesale rather than edited, and the setter raises
        /// OnPropertyChanged so the bindings pick up the new instance.
        /// </summary>
        private ObservableCollection<inv_warehouse_info> _WarehouseDatas;
        public ObservableCollection<inv_warehouse_info> WarehouseDatas
        {
            get
            {
                return _WarehouseDatas;
            }
            set
            {
                _WarehouseDatas = value;
                OnPropertyChanged("WarehouseDatas");
            }
        }
        /// <summary>
        /// The input-warehouse filter; loadData sets it to the first warehouse when the list is
        /// first built.
        /// </summary>
        private inv_warehouse_info _SelectWarehouseItemInput;
        public inv_warehouse_info SelectWarehouseItemInput
        {
            get
            {
                return _SelectWarehouseItemInput;
            }
            set
            {
                _SelectWarehouseItemInput = value;
                OnPropertyChanged("SelectWarehouseItemInput");
            }
        }

        private ObservableCollection<inv_transfer> _TransferDatas;
        public ObservableCollection<inv_transfer> TransferDatas
        {
            get
            {
                return _TransferDatas;
            }
            set
            {
                _TransferDatas = value;
                OnPropertyChanged("TransferDatas");
            }
        }

        private ObservableCollection<inv_transfer_item> _TransferItmeDatas;
        public ObservableCollection<inv_transfer_item> TransferItmeDatas
        {
            get
            {
                return _TransferItmeDatas;
            }
            set
            {
                _TransferItmeDatas = value;
                OnPropertyChanged("TransferItmeDatas");
            }
        }

        /// <summary>
        /// The setter stores the selection at once but loads the item list later, on a
        /// background-priority dispatcher call.
        /// </summary>
        private inv_transfer _SelectTransferModel;
        public inv_transfer SelectTransferModel
        {
            get
            {
                return _SelectTransferModel;
            }
            set
            {
                _SelectTransferModel = value;
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                {
                    // The queued call re-reads SelectTransferModel when it runs rather than using
                    // the assigned value, so after several quick changes it loads the items of the
                    // latest selection. Setting null leaves the previous item list in place.
                    if (SelectTransferModel != null)
                    {
                        List<inv_transfer_item> lst = InventoryManager.Instance.GetInvTransferItemModelList(SelectTransferModel.pk);
                        TransferItmeDatas = new ObservableCollection<inv_transfer_item>(lst);
                    }
                }));
                OnPropertyChanged("SelectTransferModel");
            }
        }


        private inv_transfer_item _SelectTransferItemModel;
        public inv_transfer_item SelectTransferItemModel
        {
            get
            {
                return _SelectTransferItemModel;
            }
            set
            {
                _SelectTransferItemModel = value;
                OnPropertyChanged("SelectTransferItemModel");
            }
        }


        /// <summary>
        /// The output-warehouse filter, chosen from the same WarehouseDatas list as the input
        /// filter.
        /// </summary>
        private inv_warehouse_info _SelectWarehouseItemOut;
        public inv_warehouse_info SelectWarehouseItemOut
        {
            get
            {
                return _SelectWarehouseItemOut;
            }
            set
            {
                _SelectWarehouseItemOut = value;
                OnPropertyChanged("SelectWarehouseItemOut");
            }
        }


        public TransferPreview()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        public void loadData()
        {
            // The body is marshalled onto the UI thread at background priority, so callers can
            // start loadData from a Task and it still reads the pickers and text box and sets
            // bound properties on the dispatcher thread.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
            {
                try
                {

                    //仓库
                    List<inv_warehouse_info> models = InventoryManager.Instance.GetWarehouseModelList();
                    // The warehouse list is rebuilt only while one of the two selections is still
                    // null, so later refreshes keep the user's warehouse choices.
                    if (SelectWarehouseItemInput == null || SelectWarehouseItemOut == null)
                    {
                        WarehouseDatas = new ObservableCollection<inv_warehouse_info>(models);
                        if (WarehouseDatas != null && WarehouseDatas.Count > 0)
                        {
                            SelectWarehouseItemInput = WarehouseDatas.FirstOrDefault();
                            SelectWarehouseItemOut = WarehouseDatas.FirstOrDefault();
                        }
                    }
                    List<inv_transfer> dts = InventoryManager.Instance.GetInvTransferModelList();
                    if (dts != null)
                    {
                        // The "d" short-date string plus a time covers whole days: the start
                        // picker's day from 00:00:00 through the end picker's day at 23:59:59.
                        // With the defaults set in Window_Loaded, this spans the last seven days
                        // plus today.
                        DateTime TStart = Convert.ToDateTime(dateStart.SelectedDate.Value.ToString("d").ToString() + " 00:00:00");
                        DateTime TEnd = Convert.ToDateTime(dateEnd.SelectedDate.Value.ToString("d").ToString() + " 23:59:59");
                        string TextBoxNo = txbNo.Text.Trim();
                        // A non-empty number box adds a substring match on v_no. String.Contains
                        // is ordinal, so the match is case-sensitive.
                        if (!string.IsNullOrEmpty(TextBoxNo))
                        {
                            dts = dts.Where(e => e.t_mark >= TStart && e.t_mark <= TEnd && e.v_no.Contains(TextBoxNo)).ToList();
                        }
                        else
                        {
                            dts = dts.Where(e => e.t_mark >= TStart && e.t_mark <= TEnd).ToList();
                        }

                        // A warehouse whose v_parent_no is "0" applies no filter, so choosing it
                        // keeps transfers into every warehouse; any other choice keeps only
                        // transfers whose i_input_warehouse equals its pk.
                        if (SelectWarehouseItemInput.v_parent_no != "0")
                        {
                            int i_input_warehouse_id = SelectWarehouseItemInput.pk;
                            dts = dts.Where(e => e.i_input_warehouse == i_input_warehouse_id).ToList();
                        }

                        // The same rule applies to the output side, comparing i_output_warehouse
                        // with the selected warehouse's pk.
                        if (SelectWarehouseItemOut.v_parent_no != "0")
        {
                            int i_output_warehouse_id = SelectWarehouseItemOut.pk;
                            dts = dts.Where(e => e.i_output_warehouse == i_output_warehouse_id).ToList();
                        }

                        // Combo index 0 means all states; any other index maps to state index
                        // minus one. For example, index 2 keeps transfers with i_state 1.
                        if (cmbxState.SelectedIndex > 0 && dts != null && dts.Count > 0)
                        {
                            int state = cmbxState.SelectedIndex - 1;
                            dts = dts.Where(e => e.i_state == state).ToList();
                        }
                    }


                    TransferDatas = new ObservableCollection<inv_transfer>(dts);
                    if (TransferDatas != null && TransferDatas.Count > 0)
                    {
                        // Selecting the first row triggers the item-list load queued by the
                        // SelectTransferModel setter.
                        SelectTransferModel = TransferDatas.FirstOrDefault();
                    }

                }
                catch (Exception ex)
                {
                    // The inner exception's message is logged when there is one, since it usually
                    // carries the underlying cause; the full exception is passed along as well.
                    string extMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "调出调拨错误:" + extMessage, ex);
                }
            }));
        }
        

        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            // The pickers get their defaults before loadData runs, because loadData reads their
            // SelectedDate values.
            dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            dateEnd.SelectedDate = DateTime.Now;
            Task.Factory.StartNew(() => { loadData(); });
        }


        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void btnCancle_Click(object e, RoutedEventArgs i)
        {
            this.Close();
        }
       
        /// <summary>
        /// 查看
        /// </summary>
        private void btnShow_Click(object e, RoutedEventArgs i)
        {
            if (SelectTransferModel == null)
            {
                MessageBoxHelper.Show("请先选中要查看的调拨单", "提示");
                return;
            }
            // The detail dialog is modal, so the reload and the log entry happen only after it
            // closes.
            TransferOrder win = new TransferOrder(SelectTransferModel);
            win.ShowDialog();
            Task.Factory.StartNew(() => { loadData(); });
            string content = string.Format("{0}[{1}]查看的调出调拨单信息!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.SpecialOperation.ToString(), content, 0);
        }

        /// <summary>
        /// 新增调拨
        /// </summary>
        private void btnAdd_Click(object e, RoutedEventArgs i)
        {
            TransferOrder win = new TransferOrder();
            // The shared current window becomes the dialog's owner only when one is set.
            if (PublicVariables.CurrentWindow != null)
            {
                win.Owner = PublicVariables.CurrentWindow;
            }
            win.ShowDialog();
            Task.Factory.StartNew(() => { loadData(); });
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void btnExport_Click(object e, RoutedEventArgs i)
        {
            // Export works from the visible grid, so an empty filtered list is rejected first.
            if (TransferDatas == null || TransferDatas.Count == 0)
            {
                MessageBoxHelper.Show("没有数据可以导出", "提示");
                return;
            }

            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid, null);
            SystemLogger.InsertLoggerToSystem(Constants.SpecialOperation.ToString(), PublicVariables.CurrentUser.v_name + "浏览导调出调拨记录表！", 0);
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void btnDelete_Click(object e, RoutedEventArgs i)
        {
            if (SelectTransferModel == null)
            {
                MessageBoxHelper.Show("请先选中调拨单", "提示");
                return;
            }

            // Only state 0 can be deleted. State 1 gets its own message; any other non-zero state
            // gets the general one.
            if (SelectTransferModel.i_state > 0)
            {
                if (SelectTransferModel.i_state == 1)
                {
                    MessageBoxHelper.Show("已审核的调拨单不能删除!", "提示");
                }
                else
                {
                    MessageBoxHelper.Show("只能删除未撤销未审核的调拨单!", "提示");
                }
                return;
            }
            else
            {
                if (MessageBoxHelper.Show("请确认删除调拨单!", "提示", MessageBoxButton.OKCancel) == true)
                {
                    // The number is read before the delete so the log entry can still name the
                    // removed transfer.
                    string codeStr = SelectTransferModel.v_no;
                    bool isOkk = InventoryManager.Instance.DeleteInvTransfer(SelectTransferModel.pk);
                    string content = string.Format("{0}[{1}]删除了调出调拨单[{2}]!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, codeStr);
                    SystemLogger.InsertLoggerToSystem(Constants.SpecialOperation.ToString(), content, 0);
                    Task.Factory.StartNew(() => { loadData(); });
                }
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        private void btnAudit_Click(object e, RoutedEventArgs i)
        {
            if (SelectTransferModel == null)
            {
                MessageBoxHelper.Show("请先选中调拨单", "提示");
                return;
            }

            // Auditing is allowed only from state 0, so a transfer is audited once and its stock
            // is posted once.
            if (SelectTransferModel.i_state > 0)
            {
                MessageBoxHelper.Show("只能操作未撤销未审核的调拨单!", "提示");
                return;
            }
            else
            {
                UpdateTransferState(SelectTransferModel, 1);
                string content = string.Format("{0}[{1}]审核了调出调拨单[{2}]!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectTransferModel.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.SpecialOperation.ToString(), content, 0);
            }
        }

        /// <summary>
        /// 修改调拨单状态，审核时变动库存
        /// </summary>
        private bool UpdateTransferState(inv_transfer model, int state)
        {
            bool isOkk = false;
            model.i_state = state;
            model.i_audit = PublicVariables.CurrentUser.pk;
            model.v_audit = PublicVariables.CurrentUser.v_name;
            model.t_audit = DateTime.Now;
            isOkk = InventoryManager.Instance.UpdataInvTransfer(model);
            if (isOkk)
            {
                if (state == 1)
                {
                    ChangeTransferInventory(model);
                }
            }
            Task.Factory.StartNew(() => { loadData(); });
            return isOkk;
        }

        /// <summary>
        /// 修改调出和调入仓库库存
        /// </summary>
        private void ChangeTransferInventory(inv_transfer model)
        {
            List<inv_transfer_item> lisInoutItems = InventoryManager.Instance.GetInvTransferItemModelList(model.pk);
            foreach (var item in lisInoutItems)
            {
                //出库
                InventoryRecordHelper.ChangeInvertoryRecord(item.v_transfer_no, model.i_output_warehouse.Value,
                      item.i_goods.Value, item.i_input_unit.Value, item.f_input_conv_num.Value, EInvRecordsType.TransferType, item.pk, item.f_input_price.Value, item.f_input_price.Value * item.f_input_price.Value, item.v_goods_guid, item.v_goods, "", "");
                //入库
                InventoryRecordHelper.ChangeInvertoryRecord(item.v_transfer_no, model.i_input_warehouse.Value,
                    item.i_goods.Value, item.i_input_unit.Value, -item.f_input_conv_num.Value, EInvRecordsType.TransferType, item.pk, item.f_input_price.Value, -item.f_input_price.Value * item.f_input_price.Value, item.v_goods_guid, item.v_goods, "", "");
            }
        }

        /// <summary>
        /// 撤销审核
        /// </summary>
        private void btnRepeal_Click(object e, RoutedEventArgs i)
        {
            if (SelectTransferModel == null)
            {
                MessageBoxHelper.Show("请先选中调拨单", "提示");
                return;
            }

            // Revoking uses the same state-0 gate as auditing, so a transfer that is already
            // audited or revoked is refused.
            if (SelectTransferModel.i_state > 0)
            {
                MessageBoxHelper.Show("只能操作未撤销未审核的调拨单!", "提示");
                return;
            }
            else
            {
                UpdateTransferState(SelectTransferModel, 2);
                string content = string.Format("{0}[{1}]撤销了调出调拨单[{2}]!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectTransferModel.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.SpecialOperation.ToString(), content, 0);
            }
        }



        /// <summary>
        /// 查询
        /// </summary>
        private void btnSearch_Click(object e, RoutedEventArgs i)
        {
            // Search only re-runs loadData; the filters themselves are read from the controls when
            // that call runs on the dispatcher.
            Task.Factory.StartNew(() => { loadData(); });
        }

        /// <summary>
        /// 表格双击
        /// </summary>
        private void TzxDataGridTransferMouseDefultDoubleClick(object e, MouseButtonEventArgs i)
        {
        }
    }
}

/*
 * Shows inventory suppliers in a grid and lets the user add, edit, delete and refresh them. The
 * add, edit, double-click and delete paths end by calling GetSupplierList, which reloads the full
 * list from InventoryManager and replaces SupplierDataList so the grid binding sees a new
 * collection. IsBusyVisibility is made visible before each reload and collapsed once the list is
 * assigned or loading fails. SelectSupplierItem is the shared selection read by the edit,
 * double-click and delete handlers, and each of them checks it for null first. The first load runs
 * when the window's Loaded event fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarviTro;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Common;
using QuaviNex.Log;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Supplier
{
    /// <summary>
    /// 物品供应商
    /// </summary>
    public partial class SupplierMain : WindowBase
    {
        #region 公共成员

        /// <summary>
        /// Backing field for the busy indicator; assign through IsBusyVisibility instead, because
        /// writing this field directly skips the change notification.
        /// </summary>
        public Visibility isBusyVisibility = Visibility.Collapsed;
        public Visibility IsBusyVisibility
        {
            get
            {
                return isBusyVisibility;
            }
            set
            {
                isBusyVisibility = value;
                // The string must match the property name exactly, or bindings on IsBusyVisibility
                // will not refresh.
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 供应商数据列表
        /// </summary>
        private ObservableCollection<inv_supplier_info> supplierDataList;
        /// <summary>
        /// 供应商数据列表
        /// </summary>
        public ObservableCollection<inv_supplier_info> SupplierDataList
        {
            get
            {
                return supplierDataList;
            }
            set
            {
                supplierDataList = value;
                // Each reload assigns a new collection instead of editing the old one, so this
                // notification is what makes the grid show the new rows.
                OnPropertyChanged("SupplierDataList");
            }
        }

        /// <summary>
        /// 供应商选择项
        /// </summary>
        private inv_supplier_info selectSupplierItem;
        /// <summary>
        /// 供应商选择项
        /// </summary>
        public inv_supplier_info SelectSupplierItem
        {
            get
            {
                return selectSupplierItem;
            }
            set
            {
                selectSupplierItem = value;
                // Null when nothing is selected, which is why every handler that uses it checks
                // for null first.
                OnPropertyChanged("SelectSupplierItem");
            }
        }
        #endregion

        #region 初始化
        public SupplierMain()
        {
            RuntimeSupport.RuntimeInitializer.Initialize();
            this.InitializeComponent();
        }
        #endregion

        #region 页面事件处理
        /// <summary>
        /// 编辑供应商
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateModify_Click(object sender, RoutedEventArgs e)
        {
            if (SelectSupplierItem == null)
            {
                MessageBoxHelper.ShowAlarmMessageEx("未选中供应商！", "提示");
                return;
            }
            SupplierEdit supplierEdit = new SupplierEdit(SelectSupplierItem);
            supplierEdit.Owner = this;
            // ShowDialog blocks until the editor closes, so the reload below runs after any save;
            // it also runs if the user cancels.
            supplierEdit.ShowDialog();
            GetSupplierList();
        }

        /// <summary>
        /// 新增供应商
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddDL_Click(object sender, RoutedEventArgs e)
        {
            SupplierEdit supplierEdit = new SupplierEdit();
            supplierEdit.Owner = this;
            supplierEdit.ShowDialog();
            GetSupplierList();
        }

        /// <summary>
        /// 删除供应商
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (SelectSupplierItem == null)
            {
                MessageBoxHelper.ShowAlarmMessageEx("未选中供应商！", "提示");
                return;
            }
            // A primary key of 0 is treated as a damaged record and is never sent to the delete
            // call.
            if (SelectSupplierItem.pk == 0)
            {
                MessageBoxHelper.ShowAlarmMessageEx("供应商数据损坏！", "提示");
                return;
            }
            var result = MessageBoxHelper.ShowAffirmMessage("是否删除供应商？", "提示");
            if (result)
            {
                // A supplier still referenced by inbound stock records is refused here, before any
                // delete is attempted.
                var isExist = InventoryManager.Instance.HasSupplierInfoData(SelectSupplierItem.pk);
                if (isExist)
                {
                    MessageBoxHelper.ShowAlarmMessageEx("所选供应商已绑定入库信息，删除失败", "提示");
                    return;
                }
                var isResult = InventoryManager.Instance.DeleteSupplierInfo(SelectSupplierItem.pk);
                // When the delete returns false, no message is shown and the list is not reloaded.
                if (isResult)
                {
                    MessageBoxHelper.ShowAlarmMessageEx("删除成功", "提示");
                    // The log text is built from the current selection before the reload replaces
                    // the list.
                    string message = string.Format("操作人:{0}({1}),删除供应商:{2}({3})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectSupplierItem.v_name, SelectSupplierItem.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.PA_SupplierManage, message);
                    GetSupplierList();
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            GetSupplierList();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DataGrid 行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 供应商双击进入编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click point and walks up the visual tree to a DataGridRow, so
            // double-clicks on the header, scrollbar or empty space do not open the editor.
            var pos = e.GetPosition(tzxDataGrid);
            var hitTestResult = tzxDataGrid.InputHitTest(pos);
            DependencyObject dependency = hitTestResult as DependencyObject;
            bool isRow = false;
            while (dependency != null)
            {
                if (dependency is DataGridRow)
                {
                    isRow = true;
                    break;
                }
                else
                    dependency = System.Windows.Media.VisualTreeHelper.GetParent(dependency);
            }
            if (isRow)
            {
                if (SelectSupplierItem == null)
                {
                    MessageBoxHelper.ShowAlarmMessageEx("未选中供应商！", "提示");
                    return;
                }
                SupplierEdit supplierEdit = new SupplierEdit(SelectSupplierItem);
                supplierEdit.Owner = this;
                supplierEdit.ShowDialog();
                GetSupplierList();
            }
        }
        #endregion

        #region 数据处理

        /// <summary>
        /// 获取供应商列表
        /// </summary>
        private void GetSupplierList()
        {
            IsBusyVisibility = Visibility.Visible;
            // BeginInvoke on the delegate runs GetSupplierList_Thread on a thread-pool thread and
            // returns at once, leaving the busy indicator visible.
            System.Windows.Forms.MethodInvoker InvokeMethod = new System.Windows.Forms.MethodInvoker(GetSupplierList_Thread);
            IAsyncResult result = InvokeMethod.BeginInvoke(null, null);
        }

        /// <summary>
        /// 获取供应商列表
        /// </summary>
        private void GetSupplierList_Thread()
        {
            // The worker thread only posts back to the UI dispatcher. Background priority is below
            // rendering, so the visible busy state can be drawn before the query runs.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
            {
                try
                {
                    // This code already runs on the UI dispatcher, so Invoke executes at once, and
                    // the supplier query below runs on the UI thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        List<inv_supplier_info> supplierModels = InventoryManager.Instance.GetSupplierInfoModelList();
                        SupplierDataList = new ObservableCollection<inv_supplier_info>(supplierModels);
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                
                catch (Exception ex)
                {
                    // On failure the indicator is hidden and SupplierDataList keeps its previous
                    // contents.
                    IsBusyVisibility = Visibility.Collapsed;
                    // Logs the inner exception's message when there is one, because it usually
                    // holds the underlying cause.
                    string innerException = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(this.GetType(), "获取供应商列表失败：" + innerException, ex);
                }
            }));
        }
        #endregion

        #region 页面加载
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the first load once the window has loaded.
            GetSupplierList();
        }
        #endregion
    }
}

/*
 * Shows the storage item locations in a grid and lets the user add, edit or delete them. The list
 * is fetched from StorageServiceManager when the window loads and again after each change that
 * reports success. Add and edit both open StorageSettingsEditWindow as a modal dialog owned by
 * this window, and reload only if the dialog sets m_refresh. Each action writes a system log entry
 * under the storage-area settings category with the current user's details. Double-clicking a row
 * takes the edit path.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using GarviTro.BLL.StorageServiceManagement;
using FenteTia.Controls;
using FenteTia.Template;


namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    /// <summary>
    /// StorageLocationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StorageLocationWindow : WindowBase
    {
        /// <summary>
        /// Null until the Loaded handler fetches the first list.
        /// </summary>
        private List<GarviTro.storage_items_location> _LocationDataLists = null;

        public List<GarviTro.storage_items_location> LocationDataLists
        {
            get { return _LocationDataLists; }
            // Only assignment raises the change notification, so a reload must assign a new list
            // rather than change this one in place.
            set
            {
                _LocationDataLists = value;
                base.OnPropertyChanged("LocationDataLists");
            }
        }

        public StorageLocationWindow()
        {
            InitializeComponent();
        }

        private void StorageLocationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InintData();
        }

        /// <summary>
        /// Replaces the whole list with a fresh fetch.
        /// </summary>
        private void InintData()
        {
            LocationDataLists = StorageServiceManager.Instance.getItemsLocationList();
        }


        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // No m_StorageLocation is set, so the dialog starts without an existing row.
            StorageSettingsEditWindow wnd = new StorageSettingsEditWindow();

            wnd.Owner = this;
            // ShowDialog blocks until the dialog closes, so m_refresh below holds the dialog's
            // final state.
            wnd.ShowDialog();
            // This log entry is written after the dialog closes, whether or not anything was
            // saved.
            string message = string.Format("工號【{0}】名稱【{1}】新增暫存位置。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("暫存區設置", message);

            if (wnd.m_refresh)
            {
                InintData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // The cast gives null when no row is selected, and that case stops with a prompt.
            GarviTro.storage_items_location Storage_location = this.tzxDataGrid.SelectedItem as GarviTro.storage_items_location;
            if (Storage_location == null)
            {
                MessageBoxHelper.Show("未選中任何數據！", "提示");
                return;
            }
            
            // In the edit path the log entry is written before the dialog opens.
            string message = string.Format("工號【{0}】名稱【{1}】修改暫存位置。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("暫存區設置", message);
            StorageSettingsEditWindow wnd = new StorageSettingsEditWindow();

            wnd.m_StorageLocation = Storage_location;
            wnd.Owner = this;
            wnd.ShowDialog();
            if (wnd.m_refresh)
            {
                InintData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            GarviTro.storage_items_location Storage_location = this.tzxDataGrid.SelectedItem as GarviTro.storage_items_location;

            if (Storage_location == null)
            {
                MessageBoxHelper.Show("未選中任何數據！", "提示");
                return;
            }
            // Show returns true only for OK, so Cancel ends the method with nothing logged or
            // deleted.
            if (!MessageBoxHelper.Show("確認刪除?", "提示", MessageBoxButton.OKCancel))
            {
                return;
            }

            string message = string.Format("工號【{0}】名稱【{1}】刪除暫存位置【{2}-{3}】。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                Storage_location.v_no,
                Storage_location.v_name);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("暫存區設置", message);
            // Deletes by pk; on false no message is shown and the list is not reloaded.
            bool bResult = StorageServiceManager.Instance.DeleteItemsLocation(Storage_location.pk);
            if (bResult)
            {
                MessageBoxHelper.Show("刪除成功!", "提示");
                InintData();
            }

        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Neither argument is used by btnModify_Click, so nulls work, and a double-click with
            // nothing selected gets the same prompt.
            btnModify_Click(null, null);
        }
    }
}

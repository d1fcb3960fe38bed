/*
 * Shows the storage item types and lets the user add, edit or delete them. The list comes from
 * StorageServiceManager through TypeDataLists when the grid loads, and is fetched again after a
 * successful change. Add and edit open StorageSettingsEditWindow modally in type mode and reload
 * only when that dialog sets m_refresh. Delete asks for confirmation, writes a log entry, then
 * removes the selected record by its pk.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia;
using FenteTia.Template;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.StorageServiceManagement;
using GarviTro;
using System.Windows.Controls.Primitives;
using FenteTia.MessageBoxs;

namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    /// <summary>
    /// StorageTypeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StorageTypeWindow : WindowBase
    {
        /// <summary>
        /// Each reload replaces the whole list; the setter raises OnPropertyChanged so bindings
        /// pick up the new instance.
        /// </summary>
        private List<storage_items_type> m_TypeDataLists;

        public List<storage_items_type> TypeDataLists
        {
            get { return m_TypeDataLists; }
            set { m_TypeDataLists = value; OnPropertyChanged("TypeDataLists"); }
        }

        public StorageTypeWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            GetStorageData();
        }
        /// <summary>
        /// 加载
        /// </summary>
        private void GetStorageData()
        {
            TypeDataLists = StorageServiceManager.Instance.getItemsTypeList();
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnItemType_Click(object sender, RoutedEventArgs e)
        {
            // No m_StorageType is passed, so the dialog creates a new type and proposes its
            // number.
            StorageSettingsEditWindow psw = new StorageSettingsEditWindow();
            psw.Owner = this;
            psw.m_EditMode = 1;
            // ShowDialog blocks until the dialog closes, so m_refresh is read only after all
            // saving has finished.
            psw.ShowDialog();
            // This entry is logged after the dialog closes, whether or not anything was saved.
            string strDesc = string.Format("操作员[{0}]<{1}>进入了设置存货类型界面", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("存货类型设置", strDesc, 0);
            if (psw.m_refresh)
            {
                GetStorageData();
            }
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected, and the cast gives null.
            storage_items_type tempdata = zenrarenDataGrid.SelectedItem as storage_items_type;
            if (tempdata == null)
            {
                ZenrarenMessageBox.Show("请选择要修改的存货类型!", "消息提示");
                return;
            }
            StorageSettingsEditWindow psw = new StorageSettingsEditWindow();
            // The grid's own object is passed, so the dialog edits that row's data in place even
            // before the reload.
            psw.m_StorageType = tempdata;
            psw.m_EditMode = 1;
            psw.Owner = this;
            psw.ShowDialog();
            string strDesc = string.Format("操作员[{0}]<{1}>进入了修改存货类型界面", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("存货类型设置", strDesc, 0);
            if (psw.m_refresh)
            {
                GetStorageData();
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            storage_items_type tempdata = zenrarenDataGrid.SelectedItem as storage_items_type;
            if (tempdata == null)
            {
                ZenrarenMessageBox.Show("请选择要删除的存货类型!", "消息提示");
                return;
            }
            if (ZenrarenMessageBox.ShowQuestion("是否确认要删除吗?", "消息提示"))
            {
                string strDesc = string.Format("操作员[{0}]<{1}>删除存货类型[{2}:{3}]", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, tempdata.v_no, tempdata.v_name);
                // The log entry is written before the delete call, so it is recorded even if
                // DeleteItemsType returns false.
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("存货类型设置", strDesc, 0);
                // On false, no message is shown and the list is left as it was.
                bool isdel = StorageServiceManager.Instance.DeleteItemsType(tempdata.pk);
                if (isdel)
                {
                    ZenrarenMessageBox.Show("删除成功", "消息提示");
                    GetStorageData();
                }
            }
        }

        private void zenrarenDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler, which does not read its arguments; with no
            // row selected it shows the same selection prompt.
            btnModify_Click(null, null);
        }
    }
}

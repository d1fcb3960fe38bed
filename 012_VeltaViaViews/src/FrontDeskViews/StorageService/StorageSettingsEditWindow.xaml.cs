/*
 * Edits one storage location or one storage item type in a single dialog. The caller first sets
 * m_EditMode (0 for locations, 1 for types) and, to edit an existing record, the matching record
 * field, then shows the window. The Loaded handler fills the number and name boxes from that
 * record, or, when it is null, with a new number from StorageServiceManager. The save handler
 * checks both boxes, then either adds a new record or writes the boxes onto the passed record and
 * updates it. It then logs the operator's action and sets m_refresh so the caller knows to reload
 * its list. Adding closes the dialog on success; editing leaves it open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenteTia.Template;
using GarviTro.BLL.StorageServiceManagement;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    /// <summary>
    /// StorageSettingsEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StorageSettingsEditWindow : WindowBase
    {
        /// <summary>
        /// Backing field for WinTitle; the setter raises OnPropertyChanged so anything bound to
        /// WinTitle sees each new title.
        /// </summary>
        private string m_WinTitle;

        public string WinTitle
        {
            get { return m_WinTitle; }
            set { m_WinTitle = value; OnPropertyChanged("WinTitle"); }
        }
        /// <summary>
        /// Location being edited in mode 0; null means a new one is created. The save handler
        /// writes the boxes straight onto this object, so the caller's own instance changes in
        /// place.
        /// </summary>
        public storage_items_location m_StorageLocation;
        /// <summary>
        /// Type being edited in mode 1; null means create, and like the location it is changed in
        /// place on save.
        /// </summary>
        public storage_items_type m_StorageType;

        /// <summary>
        /// Chooses the record kind: Loaded acts only on 0 and 1, while the save handler treats
        /// every value other than 0 as type mode.
        /// </summary>
        public int m_EditMode;

        /// <summary>
        /// 是否刷新
        /// </summary>
        public bool m_refresh;

        public StorageSettingsEditWindow()
        {
            InitializeComponent();
            // Defaults mean location mode, create and no refresh. Callers must set these fields
            // before ShowDialog, because Loaded reads them when the window appears.
            m_StorageLocation=null;
            m_StorageType=null;
            m_EditMode=0;
            m_refresh=false;
        }
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winStorageSettingsEdit_Loaded(object sender, RoutedEventArgs e)
        {
            switch (m_EditMode)
            {
                //编辑存货位置设置
                case 0:
                    {
                        if (m_StorageLocation == null)
                        {
                            WinTitle = "新建位置";
                            // The number becomes editable only when creating; for existing records
                            // the box keeps the read-only state it started with.
                            txtNo.IsReadOnly = false;
                            // The manager supplies a proposed next number, which the user may
                            // still overwrite.
                            txtNo.Text = StorageServiceManager.Instance.GetItemsLocationMaxNo();
                            txtName.Text = "";
                        }
                        else
                        {
                            WinTitle = "编辑位置";
                            txtNo.Text = m_StorageLocation.v_no;
                            txtName.Text = m_StorageLocation.v_name;
                        }
                    }
                    break;
                //编辑存货类型设置
                case 1:
                    {
                        if (m_StorageType == null)
                        {
                            WinTitle = "新建类型";
                            txtNo.IsReadOnly = false;
                            txtNo.Text = StorageServiceManager.Instance.GetItemsTypeMaxNo();
                            txtName.Text = "";
                        }
                        else
                        {
                            WinTitle = "编辑类型";
                            txtNo.Text = m_StorageType.v_no;
                            txtName.Text = m_StorageType.v_name;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 保存按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The number is tested as typed, so spaces alone pass this check and are saved
            // untrimmed; the name must contain non-space text.
            if (string.IsNullOrEmpty(txtNo.Text))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入编号信息!", "消息提示");
                return;
            }
            if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入名称信息!", "消息提示");
                return;
            }
            //保存存货位置
            if (m_EditMode == 0)
            {
                if (m_StorageLocation == null)
                {
                    storage_items_location model = new storage_items_location();
                    model.v_no = txtNo.Text;
                    model.v_name = txtName.Text.Trim();
                    // The manager reports success as a bool; on false nothing is shown and the
                    // dialog stays open with the entered values.
                    bool result = StorageServiceManager.Instance.AddItemsLocation(model);
                    if (result)
                    {
                        string strDesc = string.Format("操作员[{0}]<{1}>新增存货位置[{2}:{3}]", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, txtNo.Text, txtName.Text);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("存货类型设置", strDesc, 0);
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("新增成功!", "消息提示");
                        // The caller reads m_refresh after ShowDialog returns to decide whether to
                        // reload.
                        m_refresh = true;
                        this.Close();
                    }
                }
                else
                {
                    // The values are assigned before the update call, so if UpdateItemsLocation
                    // returns false the passed object still holds the new values.
                    m_StorageLocation.v_no = txtNo.Text;
                    m_StorageLocation.v_name = txtName.Text.Trim();
                    bool result = StorageServiceManager.Instance.UpdateItemsLocation(m_StorageLocation);
                    if (result)
                    {
                        string strDesc = string.Format("操作员[{0}]<{1}>编辑存货位置[{2}:{3}]", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, txtNo.Text, txtName.Text);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("存货类型设置", strDesc, 0);
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("操作成功!", "消息提示");
                        // The window is not closed here, but m_refresh is set, so the caller
                        // reloads once the user closes it.
                        m_refresh = true;
                    }
                }
            }
            //保存存货类型
            else
            {
                // Type mode repeats the location steps against the type methods of
                // StorageServiceManager.
                if (m_StorageType == null)
                {
                    storage_items_type model = new storage_items_type();
                    model.v_no = txtNo.Text;
                    model.v_name = txtName.Text.Trim();
                    bool result = StorageServiceManager.Instance.AddItemsType(model);
                    if (result)
                    {
                        string strDesc = string.Format("操作员[{0}]<{1}>新增存货类型[{2}:{3}]", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, txtNo.Text, txtName.Text);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("存货类型设置", strDesc, 0);
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("新增成功!", "消息提示");
                        m_refresh = true;
                        this.Close();
                    }
                }
                else
                {
                    // As with locations, the caller's type object takes the new values before the
                    // update result is known.
                    m_StorageType.v_no = txtNo.Text;
                    m_StorageType.v_name = txtName.Text.Trim();
                    bool result = StorageServiceManager.Instance.UpdateItemsType(m_StorageType);
                    if (result)
                    {
                        string strDesc = string.Format("操作员[{0}]<{1}>编辑存货类型[{2}:{3}]", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, txtNo.Text, txtName.Text);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("存货类型设置", strDesc, 0);
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("操作成功!", "消息提示");
                        m_refresh = true;
                    }
                }
            }
        }
    }
}

/*
 * A window that lists member types in a data grid and lets the operator add, edit, delete or
 * refresh them. BindTypeData rebuilds the grid from MemberProfileManager, and every action that
 * can change data calls it again afterwards. Add and edit both open MemberTypeAddWindow as a modal
 * dialog. Edit passes the selected type's number to it, and the Edit button and a grid
 * double-click share one handler. Delete first checks that the type is unused and asks for
 * confirmation. It then deletes locally, and only on success calls the web service, writes a
 * system log entry and reloads.
 */
using System;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using System.Linq;
using QuaviNex;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MemberTypeManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberTypeManagerWindow : WindowBase
    {
        #region 构造函数

        public MemberTypeManagerWindow()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region 窗口事件

        private void MemberTypeManagerWindow_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            BindTypeData();
        }

        #endregion

        #region 会员类型绑定

        /// <summary>
        /// 绑定会员类型数据
        /// </summary>
        private void BindTypeData()
        {
            // Any exception is logged with GetType() and swallowed, so the grid keeps whatever it
            // showed before.
            try
            {
                //获取数据
                string shopName = "bc2508cc237742e8";
                // The shop name from the shop info model replaces the fallback only when the model
                // exists and its name is non-empty.
                var shopModel = SoftShopManagement.Instance.GetShopInfoModel();
                if (shopModel != null && !string.IsNullOrEmpty(shopModel.v_shop_name))
                {
                    shopName = shopModel.v_shop_name;
                }
                var dataList = MemberProfileManager.Instance.GetAllLxModelList();
                // A null or empty list returns before ItemsSource is touched, so rows bound
                // earlier stay shown.
                if (dataList == null || dataList.Count == 0)
                {
                    return;
                }
                // Keeps only rows whose i_delete is 0.
                dataList = dataList.Where(t => t.i_delete == 0).ToList();
                foreach (var item in dataList)
                {
                    // Rows with i_web_store equal to 0 take the local shop name. Other rows keep
                    // their own v_shop_name.
                    if (item.i_web_store == 0)
                    {
                        item.v_shop_name = shopName;
                    }
                }

                //绑定数据
                memTypeDataGrid.AutoGenerateColumns = false;
                // With AutoGenerateColumns off, only the columns declared in the window's markup
                // are shown.
                memTypeDataGrid.ItemsSource = dataList;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message.
                var errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "绑定会员类型数据发生异常：" + errMsg, ex);
            }
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// 按钮 新增 事件
        /// </summary>
        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new MemberTypeAddWindow { Owner = this };
            dlg.ShowDialog();
            // Reloads after the dialog closes, whatever its result.
            BindTypeData();
        }

        /// <summary>
        /// 按钮 修改 事件
        /// </summary>
        private void btnUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reuses the double-click handler with null arguments, which that handler never reads.
            DataGrid_OnMouseDoubleClick(null, null);
        }

        /// <summary>
        /// 按钮 删除 事件
        /// </summary>
        private void btnDel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (memTypeDataGrid.SelectedItems.Count == 0)
            {
                MessageBoxHelper.ShowWarning("请选择要删除的行", "提示");
                return;
            }
            // Only SelectedItem is deleted, even when several rows are selected.
            var model = memTypeDataGrid.SelectedItem as mem_type;
            if (model == null) return;
            var typeNo = model.v_no;
            if (typeNo == null) return;

            // Any member record returned for this type number, queried with 0 as the second
            // argument, blocks the delete.
            var dataList = MemberProfileManager.Instance.getZLModelListByLxNo(typeNo, 0);
            if (dataList.Count > 0)
            {
                MessageBoxHelper.ShowWarning("会员类型已被使用，不能删除！", "提示");
                return;
            }
            //删除前确认
            var isOk = MessageBoxHelper.ShowConfirm("是否确定删除该条数据?", "提示");
            // Any result other than true cancels.
            if (isOk != true)
            {
                return;
            }

            //删除
            var isDelete = MemberProfileManager.Instance.DeleteType(typeNo);
            // The web service call, success message, log entry and reload all run only when the
            // local delete reports success.
            if (isDelete)
            {
                WebServiceManager.Instance.DeleteMemberType(typeNo);
                MessageBoxHelper.ShowSuccess("删除成功!", "提示");
                // The log text records the current operator's name and number and the deleted
                // type's name and number.
                var logMsg = string.Format("操作员[{0}][{1}]删除了类型名称为[{2}]编号为[{3}]的会员类型",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no, model.v_name, model.v_no);
                SystemLogger.InsertLoggerToSystem("会员类型删除", logMsg, 0);
                BindTypeData();
            }
        }

        /// <summary>
        /// 按钮 刷新 事件
        /// </summary>
        private void btnRefresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BindTypeData();
        }

        /// <summary>
        /// 按钮 退出 事件
        /// </summary>
        private void btnExit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region 表格事件

        private void TypeDataGrid_OnLoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // Row headers are 1-based, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }


        /// <summary>
        /// 表格双击事件
        /// </summary>
        private void DataGrid_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (memTypeDataGrid.SelectedItem == null)
            {
                MessageBoxHelper.ShowWarning("请选择要编辑的行", "提示");
                return;
            }
            var model = memTypeDataGrid.SelectedItem as mem_type;
            if (model == null) return;
            var dlg = new MemberTypeAddWindow();
            // Setting m_sType_no before ShowDialog opens the dialog on an existing type. The Add
            // button leaves it unset.
            dlg.m_sType_no = model.v_no;
            dlg.Owner = this;
            dlg.ShowDialog();
            // Reloads after editing so the grid reflects any changes saved in the dialog.
            BindTypeData();
        }


        #endregion

    }
}

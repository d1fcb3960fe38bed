/*
 * Shows the hand-type records in a grid and lets the user add, edit or delete them, or open the
 * consumption-rules dialog. The window is its own binding source, and the setters of
 * HandTypeDataLists and IsBusyVisibility raise change notifications so the view redraws. The
 * Loaded handler fills the list through GetDataList, and both the add and edit dialogs are shown
 * modally and followed by another GetDataList. Double-clicking a row reuses the modify handler.
 * Deletion runs two blocking checks and a confirmation before removing the type's parameters, the
 * type, and its web copy, then writes an operation log.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// 档位分类信息
    /// </summary>
    public partial class HandTypeInfo : WindowBase
    {
        /// <summary>
        /// 忙碌界面
        /// </summary>
        private Visibility _IsBusyVisibility;

        /// <summary>
        /// GetDataList replaces the whole list through the property rather than changing it in
        /// place, so the setter's notification is what rebinds the grid.
        /// </summary>
        private List<base_hand_type> _HandTypeDataLists;
        /// <summary>
        /// 档位大类信息
        /// </summary>
        public List<base_hand_type> HandTypeDataLists
        {
            get { return _HandTypeDataLists; }
            set { _HandTypeDataLists = value; OnPropertyChanged("HandTypeDataLists"); }
        }
        /// <summary>
        /// 忙碌界面
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }

        public HandTypeInfo()
        {
            this.InitializeComponent();
            // The XAML bindings resolve against this window's own properties, so without this they
            // would have no source.
            this.DataContext = this;
        }
        /// <summary>
        /// Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            GetDataList();
        }
        /// <summary>
        /// 查询所有档位信息
        /// </summary>
        private void GetDataList()
        {
            // The indicator is collapsed on both the success and the error path, so a failed query
            // does not leave it showing.
            IsBusyVisibility = Visibility.Visible;
            try
            {
                // If this throws, HandTypeDataLists keeps its previous value and the grid still
                // shows the last loaded rows.
                HandTypeDataLists = HandManager.Instance.GetHandTypeModelList();
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                // Only one level is unwrapped: the inner exception's message is used when there is
                // one, otherwise the outer message. The error is logged and not shown to the user.
                string errormsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "查询所有档位类型信息出错：" + errormsg, ex);
            }
        }
        /// <summary>
        /// 行加载 显示行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Data_Grid_Service_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row gets header 1, the second gets 2, and so
            // on.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 双击 触发修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The hit test at the click point, followed by the walk up the visual tree, ignores
            // double-clicks on headers, scrollbars or empty space, because none of these lie under
            // a DataGridRow.
            Point mousePosition = e.GetPosition(zenrarenDataGrid);
            IInputElement element = zenrarenDataGrid.InputHitTest(mousePosition);
            DependencyObject dep = element as DependencyObject;

            bool isDataGridRow = false;
            while (dep != null)
            {
                if (dep is DataGridRow)
                {
                    isDataGridRow = true;
                    break;
                }
                dep = VisualTreeHelper.GetParent(dep);
            }

            // 只在点击到行时执行相应操作
            if (isDataGridRow)
            {
                // Null arguments are fine because the modify handler reads only SelectedItem,
                // which the first click of the double-click has already set.
                btnModify_Click(null, null);
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            EditHandTypeInfo edit = new EditHandTypeInfo();
            // Setting the owner keeps the modal dialog above this window.
            edit.Owner = this;
            edit.ShowDialog();
            GetDataList();
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null when nothing is selected or the selection is not a
            // base_hand_type, and this leads to the prompt below.
            base_hand_type handtype = zenrarenDataGrid.SelectedItem as base_hand_type;
            if (handtype == null)
            {
                //没有选中档位数据 提示用户选择
                MessageBoxHelper.ShowInformationMessageBox("请先选中要修改的数据", "提示");
                return;
            }
            EditHandTypeInfo edit = new EditHandTypeInfo(handtype);
            edit.Owner = this;
            edit.ShowDialog();
            GetDataList();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            base_hand_type handtype = zenrarenDataGrid.SelectedItem as base_hand_type;
            if (handtype == null)
            {
                //没有选中档位数据 提示用户选择
                MessageBoxHelper.ShowInformationMessageBox("请先选中要删除的数据", "提示");
                return;
            }
            //查询该大类下的档位信息
            List<base_hand_info> handInfolist = HandManager.Instance.GetHandInfoModelListNoDisable(handtype.pk);
            if (handInfolist != null && handInfolist.Count > 0)
            {
                MessageBoxHelper.ShowInformationMessageBox("请先删除该档位大类下的档位", "提示");
                return;
            }
            //查询档位角色是否存在
            base_hand_role handRole = handtype.i_hand_role.HasValue ? HandManager.Instance.GetHandRoleModel(handtype.i_hand_role.Value) : null;
            if (handRole != null)
            {
                MessageBoxHelper.ShowInformationMessageBox("该大类的档位角色对象已经添加用户关联，请先删除关联后再做操作", "提示");
                return;
            }
            // The user is asked to confirm only after both blocking checks pass.
            bool isdel = MessageBoxHelper.ShowAskingDialogBox("确定要删除吗？", "提示");
            if (isdel)
            {
                // The parameter list is deleted first, with a second argument of 0. If that fails
                // the type is left untouched, but if DeleteHandType fails afterwards the
                // parameters have already been removed.
                isdel = HandManager.Instance.DeleteHandTypeParameterList(handtype.pk, 0);
                if (!isdel)
                {
                    MessageBoxHelper.ShowInformationMessageBox("删除失败", "提示");
                    return;
                }
                isdel = HandManager.Instance.DeleteHandType(handtype.pk);
                if (isdel)
                {
                    //删除web档位分类数据
                    WebServiceManager.Instance.DeleteHandType(handtype.v_no);
                    MessageBoxHelper.ShowInformationMessageBox("删除成功", "提示");
                    // The log entry names the current user's name and number and the deleted
                    // type's name.
                    string content = string.Format("操作人[{0}],工号[{1}],删除档位分类数据,分类名称[{2}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handtype.v_name);
                    SystemLogger.InsertLoggerToSystem(Constants.DESKTOPLOG, content);
                    GetDataList();
                    return;
                }
                MessageBoxHelper.ShowInformationMessageBox("删除失败", "提示");
            }
        }
        /// <summary>
        /// 耗材规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConsumptionRules_Click(object sender, RoutedEventArgs e)
        {
            // The rules dialog is shown modally with this window as owner, and the list is not
            // reloaded after it closes.
            HandConsumptionRules edit = new HandConsumptionRules();
            edit.Owner = this;
            edit.ShowDialog();
        }
    }
}

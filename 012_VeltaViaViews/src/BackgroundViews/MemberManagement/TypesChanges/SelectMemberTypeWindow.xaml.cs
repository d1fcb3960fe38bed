/*
 * Lists every member type in a grid and lets the user pick one, either with the confirm button or
 * by double-clicking a row. On confirm, the chosen type's number, name and object are copied into
 * public fields, a log entry is written and the window closes. The caller reads those fields after
 * the window closes. Empty strings and a null object mean nothing was chosen, which is what cancel
 * or closing the window leaves.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.TypesChanges
{
    /// <summary>
    /// SelectMemberTypeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectMemberTypeWindow : WindowBase
    {
        /// <summary>
        /// 选中的会员类型编号
        /// </summary>
        public string m_strSelectMemberTypeNo;
        /// <summary>
        /// 选中的会员类型名称
        /// </summary>
        public string m_strSelectMemberTypeName;
        /// <summary>
        /// 会员类型对象
        /// </summary>
        public mem_type m_memType;
        public SelectMemberTypeWindow()
        {
            this.InitializeComponent();
            // These empty defaults are what a caller sees if the window is cancelled or closed
            // without confirming.
            this.m_strSelectMemberTypeNo = "";
            this.m_strSelectMemberTypeName = "";
            this.m_memType = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //加载会员类型
            this.LoadDateForDataGridMemType();
        }
        /// <summary>
        /// 加载会员类型列表
        /// </summary>
        private void LoadDateForDataGridMemType()
        {
            // The whole list from MemberProfileManager is bound with no filtering, and it is
            // reloaded each time the window loads.
            List<mem_type> mem_TypeList = MemberProfileManager.Instance.GetAllLxModelList();
            this.DataGridMemType.ItemsSource = mem_TypeList;
        }
        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // If nothing is selected, a warning is shown and the window stays open so the user can
            // pick again.
            if (this.DataGridMemType.SelectedItems.Count == 0 || this.DataGridMemType.SelectedItem == null)
            {
                MessageBoxHelper.ShowMessageBoxWarring("请选择会员类型！", "会员类型转换");
                return;
            }
            // If the selected item is not a mem_type, the cast gives null, so no field is set and
            // the window stays open without a message.
            mem_type memType = this.DataGridMemType.SelectedItem as mem_type;
            if (memType != null)
            {
                m_strSelectMemberTypeNo = memType.v_no;
                m_strSelectMemberTypeName = memType.v_name;
                m_memType = memType;

                // The log text names the current operator by name and number from
                // PublicVariables.CurrentUser, followed by the chosen type's number and name.
                string loggerStr = String.Format("操作员{0}[{1}],将贵宾卡类型转换为:{2}--{3}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memType.v_no, memType.v_name);
                SystemLogger.InsertLoggerToSystem("会员转换111", loggerStr);

                // The window closes only after the fields are set, so the caller always reads a
                // complete selection.
                this.Close();
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DataGridMemType_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void DataGridMemType_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the confirm logic, and passing null is harmless because
            // saveBtn_Click never reads its arguments.
            saveBtn_Click(null, null);
        }
    }
}

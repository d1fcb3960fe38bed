/*
 * Window that lists guest room rules and lets the user add, edit, delete and reload them through
 * GuestRoomManager.Instance. The list lives in GuestRoomRuleList and the current rule in
 * GuestRoomRuleModel; both setters raise OnPropertyChanged. Add, Modify and double-click open the
 * modal AddGuestRoomRules dialog. After the dialog closes, or after a successful delete, the
 * handlers fetch the whole list again and assign it back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.GuestRoomRule
{
    /// <summary>
    /// GuestRoomRulesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomRulesWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 提示图标
        /// </summary>
        public enum MyMessageBoxIconEnum
        {
            Information,
            Warning,
            Error
        }

        /// <summary>
        /// 按图标显示提示
        /// </summary>
        private void MessageBoxShow(string message, MyMessageBoxIconEnum icon)
        {
            // Information, and any value not named in a case, falls to the default branch and uses
            // the plain MessageBoxHelper.Show.
            switch (icon)
            {
                case MyMessageBoxIconEnum.Warning:
                    MessageBoxHelper.ShowWarning(message);
                    break;
                case MyMessageBoxIconEnum.Error:
                    MessageBoxHelper.ShowError(message);
                    break;
                default:
                    MessageBoxHelper.Show(message);
                    break;
            }
        }

        #region  客房规则
        private List<guest_room_rule_info> _GuestRoomRuleList = new List<guest_room_rule_info>();

        /// <summary>
        /// Every refresh assigns a new list from GetGuestRoomRuleList through this setter, which
        /// raises the notification. Changes made inside the current list raise none from here.
        /// </summary>
        public List<guest_room_rule_info> GuestRoomRuleList
        {
            get { return _GuestRoomRuleList; }
            set { _GuestRoomRuleList = value; OnPropertyChanged("GuestRoomRuleList"); }
        }

        /// <summary>
        /// Starts as null. With nothing selected yet, Modify and Delete show a warning instead of
        /// acting.
        /// </summary>
        private guest_room_rule_info _GuestRoomRuleModel = null;

        /// <summary>
        /// The setter raises OnPropertyChanged, so anything bound to this property sees each new
        /// value.
        /// </summary>
        public guest_room_rule_info GuestRoomRuleModel
        {
            get { return _GuestRoomRuleModel; }
            set { _GuestRoomRuleModel = value; OnPropertyChanged("GuestRoomRuleModel"); }
        }


        #endregion

        #region  菜单项

        public GuestRoomRulesWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If loading fails, the error is only logged and GuestRoomRuleList keeps its initial empty
        /// list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                GuestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred. For example, a wrapper exception
                // with an inner one logs the inner text, while the full exception is still passed
                // to the logger.
                string strMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(GuestRoomRulesWindow), "查询客户规则数据异常: " + strMsg, ex);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

            // No GuestRoomRuleModel is assigned here, unlike in Modify and double-click.
            AddGuestRoomRules frm = new AddGuestRoomRules();
            frm.Owner = this;
            // ShowDialog blocks until the dialog closes. The list is queried again afterwards,
            // whatever the dialog did.
            frm.ShowDialog();
            GuestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (GuestRoomRuleModel == null)
            {
                MessageBoxShow("请选择客户数据", MyMessageBoxIconEnum.Warning);
            }
            else
            {
                AddGuestRoomRules frm = new AddGuestRoomRules();
                frm.Owner = this;
                frm.GuestRoomRuleModel = GuestRoomRuleModel;
                frm.ShowDialog();
                GuestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (GuestRoomRuleModel == null)
            {
                MessageBoxShow("请选择客户数据", MyMessageBoxIconEnum.Warning);
            }
            else
            {
                // Deletes by the pk of the current rule and reports success as a bool.
                bool IsSuccess = GuestRoomManager.Instance.DeleteGuestRoomRule(GuestRoomRuleModel.pk);
                if (!IsSuccess)
                {
                    MessageBoxShow("删除数据失败", MyMessageBoxIconEnum.Warning);
                }
                else
                {
                    MessageBoxShow("删除数据成功", MyMessageBoxIconEnum.Warning);
                    // The list is reloaded only after a successful delete. On failure the shown
                    // list stays as it was.
                    GuestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();
                }
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            GuestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();
        }

        #endregion

        /// <summary>
        /// Does the same as Modify, but when no rule is current it does nothing instead of warning.
        /// </summary>
        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (GuestRoomRuleModel != null)
            {
                AddGuestRoomRules frm = new AddGuestRoomRules();
                frm.Owner = this;
                frm.GuestRoomRuleModel = GuestRoomRuleModel;
                frm.ShowDialog();
                GuestRoomRuleList = GuestRoomManager.Instance.GetGuestRoomRuleList();
            }
        }

    }
}

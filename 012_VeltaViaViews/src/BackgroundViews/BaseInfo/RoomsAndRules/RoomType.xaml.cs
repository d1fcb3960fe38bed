/*
 * Shows the room types in a grid and lets the user add, edit, delete and refresh them, and open
 * two rule dialogs. On load, the window first shows or hides the rule buttons by software version,
 * then fetches the list from RoomInfoManager. Add and edit open EditRoomType as a modal dialog and
 * reload the list only when that dialog sets m_IsRefresh. Delete passes several checks before
 * removing anything, and a successful delete is mirrored to the web service and written to the
 * system log. Each reload replaces RoomTypeDataLists as a whole list, so bindings see one change
 * notification per reload.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.ConsumeRule;
using VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules.GuestRoomRule;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.RoomsAndRules
{
    /// <summary>
    /// RoomType.xaml 的交互逻辑
    /// </summary>
    public partial class RoomType : WindowBase
    {
        /// <summary>
        /// Backing field for a busy-indicator visibility; nothing in this class sets it, so only
        /// the XAML or other callers can change it.
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// Holds the whole room type list. It is swapped for a new list on each reload, never
        /// edited in place, so the setter's notification is the only signal bindings get.
        /// </summary>
        private List<base_room_type> _roomTypeDataLists;

        public Visibility IsBusyVisibility
        {
            get
            {
                return _isBusyVisibility;
            }
            set
            {
                _isBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }

        public List<base_room_type> RoomTypeDataLists
        {
            get
            {
                return _roomTypeDataLists;
            }
            set
            {
                _roomTypeDataLists = value;
                base.OnPropertyChanged("RoomTypeDataLists");
            }
        }

        public RoomType()
        {
            InitializeComponent();
            // Binds the XAML to this window, so IsBusyVisibility and RoomTypeDataLists resolve
            // against these properties.
            base.DataContext = this;
        }

        private void windowBase_Loaded(object s_, RoutedEventArgs e)
        {
            // Sets the button visibility before the data loads, so the buttons are right even if
            // loading fails.
            this.SetButton();
            this.GetRoomTypeModelList();
        }

        /// <summary>
        /// Reloads the list from RoomInfoManager. On an exception the error is only logged, and the
        /// grid keeps whatever list it had before.
        /// </summary>
        private void GetRoomTypeModelList()
        {
            try
            {
                this.RoomTypeDataLists = RoomInfoManager.Instance.GetRoomTypeModelList();
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which usually carries the underlying
                // cause, and falls back to the outer one.
                string text = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomType), "获取房态时出现异常：" + text, ex);
            }
        }

        private void OnAddDataClick(object s_, RoutedEventArgs e)
        {
            EditRoomType editRoomType = new EditRoomType();
            editRoomType.Owner = this;
            editRoomType.ShowDialog();
            // Reloads only when the dialog reports a change, so cancelling it costs no round trip.
            if (editRoomType.m_IsRefresh)
            {
                this.GetRoomTypeModelList();
            }
        }

        private void ModifyClick(object sender, RoutedEventArgs e)
        {
            // Editing works on the grid's current selection. Nothing is selected, or an item that
            // is not a base_room_type, gives the same prompt.
            base_room_type base_room_type = this.tzxDataGrid.SelectedItem as base_room_type;
            if (base_room_type == null)
            {
                MessageBoxHelper.Show("请选择一行！", "提示");
                return;
            }
            EditRoomType editRoomType = new EditRoomType();
            // Passing the selected item makes the dialog edit an existing room type. Without it,
            // as in OnAddDataClick, the dialog creates a new one.
            editRoomType.m_RoomType = base_room_type;
            editRoomType.Owner = this;
            editRoomType.ShowDialog();
            if (editRoomType.m_IsRefresh)
            {
                this.GetRoomTypeModelList();
            }
        }

        private void DeleteRoomText(object sender, RoutedEventArgs e)
        {
            base_room_type base_room_type = this.tzxDataGrid.SelectedItem as base_room_type;
            if (base_room_type == null)
            {
                MessageBoxHelper.Show("请选择一行！", "提示");
                return;
            }
            bool flag = MessageBoxHelper.ShowBoolDialog("确认删除吗！", "提示");
            if (!flag)
            {
                return;
            }
            // Blocks deleting a room type that still has rooms. A null result and an empty list
            // both let the delete go on.
            var temList = RoomInfoManager.Instance.getCzzlLBListByLXPK(base_room_type.pk);
            if (temList != null && temList.Count > 0)
            {
                MessageBoxHelper.Show("该房型下面存在房间,不允许删除!","提示");
                return;
            }
            // The related parameters are deleted before the room type itself. If that step fails,
            // the room type stays and the user is told the delete failed.
            flag = HandManager.Instance.DeleteHandTypeParameterList(base_room_type.pk,1);
            if (!flag)
            {
                MessageBoxHelper.Show("删除失败！", "提示");
                return;
            }
            flag = RoomInfoManager.Instance.DeleteRoomType(base_room_type.pk);
            if (flag)
            {
                #region 房间类型
                // Runs only after the local delete succeeds and is keyed by the room type's v_no,
                // not its pk. Its return value is not checked, so the success message shows either
                // way.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteRoomType(base_room_type.v_no);
                #endregion
                MessageBoxHelper.Show("删除成功！", "提示");

                //添加系统日志
                string m_remark = string.Format("操作人：{0}【{1}】,进行【{2}】【{3}】房型删除操作!", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, base_room_type.v_name, base_room_type.v_no);
                // The log remark records the current user's name and number and the deleted room
                // type's name and number.
                SystemLogger.InsertLoggerToSystem("房间类型操作", m_remark);
                // Reloads the list so the deleted row disappears from the grid.
                this.GetRoomTypeModelList();
                return;
            }
            MessageBoxHelper.Show("删除失败！", "提示");
        }

        private void OnSelectRefreshClick(object s_, RoutedEventArgs e)
        {
            this.GetRoomTypeModelList();
        }

        private void OnButtonEscClick(object s_, RoutedEventArgs e)
        {
            base.Close();
        }

        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based: the row at index 0 shows 1 and the row at index 4 shows 5.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click point and walks up the visual tree. This way a double-click on a
            // header or on empty space does not start an edit.
            Point position = e.GetPosition(this.tzxDataGrid);
            IInputElement inputElement = this.tzxDataGrid.InputHitTest(position);
            DependencyObject dependencyObject = inputElement as DependencyObject;
            bool flag = false;
            while (dependencyObject != null)
            {
                if (dependencyObject is DataGridRow)
                {
                    flag = true;
                    break;
                }
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
            // ModifyClick ignores its arguments and reads the grid's SelectedItem, so the edit
            // applies to whatever row is selected when the double-click lands.
            if (flag)
            {
                this.ModifyClick(null, null);
            }
        }

        /// <summary>
        /// 消费规则按钮点击事件
        /// </summary>
        /// <param name="s_"></param>
        /// <param name="e"></param>
        private void OnSetButtonRuleClick(object s_, RoutedEventArgs e)
        {
            // The consumption rules dialog is modal and nothing is reloaded afterwards.
            RoomConsumptionRules st = new RoomConsumptionRules();
            st.Owner = this;
            st.ShowDialog();
        }

        private void btnGuestRoomRules_Click(object sender, RoutedEventArgs e)
        {
            // Modal like the consumption rules dialog, and the room type list is not refreshed
            // after it closes.
            GuestRoomRulesWindow st = new GuestRoomRulesWindow();
            st.Owner = this;
            st.ShowDialog();
        }

        /// <summary>
        /// 版本隐藏/显示上面的按钮
        /// </summary>
        private void SetButton()
        {
            try
            {
                // Each version case sets both buttons. For example, DorleRa shows the guest room
                // rules button and hides the consumption rules button, while QuaviRix hides both.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.WelroTix:
                    case SoftVersionType.BraveNex:
                    case SoftVersionType.VeldeBex:
                    case SoftVersionType.LorbeTec:
                        btnGuestRoomRules.Visibility = Visibility.Collapsed;
                        btnConsumptionRules.Visibility = Visibility.Visible;
                        break;
                    case SoftVersionType.DorleRa:
                        btnGuestRoomRules.Visibility = Visibility.Visible;
                        btnConsumptionRules.Visibility = Visibility.Collapsed;
                        break;
                    case SoftVersionType.QuaviRix:
                        btnConsumptionRules.Visibility = Visibility.Collapsed;
                        btnGuestRoomRules.Visibility = Visibility.Collapsed;
                        break;
                    // Versions not listed fall back to the same layout as WelroTix and the others:
                    // consumption rules visible, guest room rules hidden.
                    default:
                        btnGuestRoomRules.Visibility = Visibility.Collapsed;
                        btnConsumptionRules.Visibility = Visibility.Visible;
                        break;
                }

            }
            catch (Exception ex)
            {
                // Any failure here is only logged, so the buttons keep the visibility they had in
                // the XAML.
                string text = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomType), "获取房态时出现异常：" + text, ex);
            }
        }
    }
}

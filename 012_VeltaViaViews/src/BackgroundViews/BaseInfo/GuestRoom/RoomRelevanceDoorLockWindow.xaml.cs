/*
 * Shows all rooms so that a door lock can be tied to a room, with the selected room bound through
 * SelectItemRoom. When the edited field loses focus, the selected room is saved locally and then
 * pushed to the web service by its room number. Both buttons only close the window.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.WebManager;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.GuestRoom
{
    /// <summary>
    /// 门锁锁控--门锁-房间关联
    /// </summary>
    public partial class RoomRelevanceDoorLockWindow : WindowBase
    {
        /// <summary>
        /// 房间信息列表
        /// </summary>
        private ObservableCollection<base_room_Info> _RoomDataLists = new ObservableCollection<base_room_Info>();
        public ObservableCollection<base_room_Info> RoomDataLists
        {
            get { return _RoomDataLists; }
            // The setter raises a change notification, so bindings pick up a replaced collection
            // and not only changes to its items.
            set { _RoomDataLists = value; OnPropertyChanged("RoomDataLists"); }
        }
        private base_room_Info _selectItemRoom;
        public base_room_Info SelectItemRoom
        {
            get { return _selectItemRoom; }
            set { _selectItemRoom = value; OnPropertyChanged("SelectItemRoom"); }
        }

        public RoomRelevanceDoorLockWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RoomDataLists.Clear();
                // The list is replaced as a whole through the property, so the notification fires
                // for the new instance.
                RoomDataLists = new ObservableCollection<base_room_Info>(RoomInfoManager.Instance.GetRoomInfoModelList());
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred for the log; the window stays open
                // with whatever list it has.
                string exceptionError = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(RoomRelevanceDoorLockWindow), "门锁锁控--门锁-房间关联加载窗体失败！" + exceptionError, ex);
            }
        }

        private void TextBoxWiFiName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Nothing is saved while no room is selected; the local update runs first, then the
            // web service is told the room number.
            if (SelectItemRoom != null)
            {
                RoomInfoManager.Instance.UpdateRoomInfo(SelectItemRoom);
                //修改WebService服务器的房间绑定关系
                WebServiceManager.Instance.UpdateRoomInfo(SelectItemRoom.v_no);
            }
        }

        private void ButtonAddHolidaysTime_Click(object sender, RoutedEventArgs e)
        {
            // This button saves nothing itself and only closes, because edits were already saved
            // on lost focus.
            this.Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * Lets the user pick another room as the target of a room transfer. The caller sets selectRoomData
 * before the window loads. Window_Loaded then builds RoomInfoModelsList from every other room
 * whose type and area can be resolved, adds display names and a head count to each, and preselects
 * the first entry. The confirm button copies the selection into SelectRoomInfo and sets IsFlag
 * before closing, so the caller reads those two fields after the dialog returns to learn whether
 * and where to transfer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VeltaVia.ViewModel;
using FenteTia.Template;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTransferAccountsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTransferAccountsWindow : WindowBase
    {

        /// <summary>
        /// Room being transferred from. It must be set before the window loads, because a null
        /// value stops loading with the list empty and nothing selected.
        /// </summary>
        public GarviTro.base_room_Info selectRoomData = null;

        /// <summary>
        /// Starts as an empty list so bindings have a valid collection before loading completes. It
        /// is replaced whole rather than changed in place, so only the setter's change notification
        /// refreshes the view.
        /// </summary>
        private List<RoomInfoModelClass> _roomInfoModelsList = new List<RoomInfoModelClass>();
        public List<RoomInfoModelClass> RoomInfoModelsList
        {
            get
            {
                return _roomInfoModelsList;
            }
            set
            {
                _roomInfoModelsList = value;
                OnPropertyChanged(nameof(RoomInfoModelsList));
            }
        }

        private RoomInfoModelClass _selectRoomInfoModel;
        public RoomInfoModelClass SelectRoomInfoModel
        {
            get
            {
                return _selectRoomInfoModel;
            }
            set
            {
                _selectRoomInfoModel = value;
                OnPropertyChanged(nameof(SelectRoomInfoModel));
            }
        }

        /// <summary>
        /// 是否转房
        /// </summary>
        public bool IsFlag = false;

        /// <summary>
        /// Copy of the selection taken when the user confirms. It stays null if the window closes
        /// any other way, and IsFlag then stays false.
        /// </summary>
        public RoomInfoModelClass SelectRoomInfo = null;

        public RoomTransferAccountsWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without the source room there is nothing to exclude, so loading stops and the list
            // stays empty.
            if (selectRoomData == null)
            {
                return;
            }

            List<GarviTro.base_room_Info> roomInfoModels = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoStateModelList();
            List<GarviTro.base_room_type> roomTypeModels = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelList();
            List<GarviTro.base_room_area> roomAreaModels = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();

            // All three lookups must return data. If any of them is null or empty, the list is not
            // built at all, even when rooms exist.
            if (roomInfoModels == null || roomInfoModels.Count == 0)
            {
                return;
            }
            if (roomTypeModels == null || roomTypeModels.Count == 0)
            {
                return;
            }
            if (roomAreaModels == null || roomAreaModels.Count == 0)
            {
                return;
            }

            List<RoomInfoModelClass> roomInfoModelClasses = new List<RoomInfoModelClass>();

            foreach (var item in roomInfoModels)
            {
                // The source room is left out so it cannot be chosen as its own target.
                if (item.pk == selectRoomData.pk)
                {
                    continue;
                }
                // Rooms whose type or area key has no match are dropped silently rather than shown
                // with blank names. For example, a room with i_czlx_pk 5 is skipped if no room
                // type has pk 5.
                base_room_type base_Room_Type = roomTypeModels.FirstOrDefault(x => x.pk == item.i_czlx_pk);
                if (base_Room_Type == null)
                {
                    continue;
                }
                base_room_area base_Room_Area = roomAreaModels.FirstOrDefault(x => x.pk == item.i_czqy_pk);
                if (base_Room_Area == null)
                {
                    continue;
                }

                RoomInfoModelClass roomInfo = new RoomInfoModelClass();
                roomInfo.RoomInfoModel = item;
                roomInfo.RoomTypeName = base_Room_Type.v_name;
                roomInfo.RoomAreaName = base_Room_Area.v_name;
                // A room with a null head count shows zero.
                // The order-level count below overrides it when an order exists.
                roomInfo.People = item.i_number_people.GetValueOrDefault();
                // Makes one order lookup for each listed room, keyed by that room's v_dd_no.
                GarviTro.bill_order_data bill_Order_Data = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                if (bill_Order_Data != null)
                {
                    // If the order's i_people is 3, the list shows 3. If it is null, the room's
                    // own count (or 0) is kept.
                    roomInfo.People = bill_Order_Data.i_people ?? roomInfo.People;
                }
                roomInfoModelClasses.Add(roomInfo);
            }
            // Assigning through the property raises the change notification for the new list.
            RoomInfoModelsList = roomInfoModelClasses;

            if (RoomInfoModelsList.Count > 0)
            {
                // The first room is preselected and its number shown, so confirming straight away
                // picks that room.
                SelectRoomInfoModel = RoomInfoModelsList.FirstOrDefault();
                if (SelectRoomInfoModel != null)
                {
                    TextBoxRoomNo.Text = SelectRoomInfoModel.RoomInfoModel.v_no;
                }
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Refuses to close without a selection, and IsFlag stays false.
            if (SelectRoomInfoModel == null)
            {
                MessageBoxHelper.Show("请选择要转房的房台", "提交");
                return;
            }
            // Both fields are set before Close so the caller sees them once the dialog returns.
            IsFlag = true;
            this.SelectRoomInfo = SelectRoomInfoModel;

            Close();
        }

        private void zenrarenDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads the SelectRoomInfoModel property, not the event args. When that property is
            // null, the room number box is left as it was.
            if (SelectRoomInfoModel != null)
            {
                TextBoxRoomNo.Text = SelectRoomInfoModel.RoomInfoModel.v_no;
            }
        }
    }

    /// <summary>
    /// Row of the transfer list: the raw room record plus the type name, area name and head count
    /// filled in by Window_Loaded. Each setter raises a change notification.
    /// </summary>
    public class RoomInfoModelClass : ViewModelBase
    {
        private GarviTro.base_room_Info _roomInfoModel;
        public GarviTro.base_room_Info RoomInfoModel
        {
            get
            {
                return _roomInfoModel;
            }
            set
            {
                _roomInfoModel = value;
                OnPropertyChanged(nameof(RoomInfoModel));
            }
        }

        private string _roomTypeName;
        public string RoomTypeName
        {
            get
            {
                return _roomTypeName;
            }
            set
            {
                _roomTypeName = value;
                OnPropertyChanged(nameof(RoomTypeName));
            }
        }

        private string _roomAreaName;
        public string RoomAreaName
        {
            get
            {
                return _roomAreaName;
            }
            set
            {
                _roomAreaName = value;
                OnPropertyChanged(nameof(RoomAreaName));
            }
        }

        private int _people = 0;
        public int People
        {
            get
            {
                return _people;
            }
            set
            {
                _people = value;
                OnPropertyChanged(nameof(People));
            }
        }
    }
}

/*
 * Holds the data and display values for one room in the front-desk views: the room record, its
 * type, its check-in record, order data, sold products, and display values such as state text,
 * color, prices and totals. Each property stores its field and then raises OnPropertyChanged with
 * its own name, so bound views refresh after any assignment. Setters don't compare old and new
 * values, so assigning an unchanged value still notifies. No property is derived from another, so
 * callers must set related values together.
 */
using GarviTro;
using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;
using System.Collections.ObjectModel;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// Derives from ViewModelBase, which supplies the OnPropertyChanged used by every setter below.
    /// </summary>
    public class RoomInforClass : ViewModel.ViewModelBase
    {
        /// <summary>
        /// Created in the constructor, so RoomInfoModel is non-null unless a caller assigns null.
        /// </summary>
        private base_room_Info roomInfoModel;
        public base_room_Info RoomInfoModel
        {
            get { return roomInfoModel; }
            set { roomInfoModel = value; OnPropertyChanged(nameof(RoomInfoModel)); }
        }

        /// <summary>
        /// The constructor doesn't set this, so RoomCheckInfo stays null until a caller assigns it,
        /// and readers should check for null before using it.
        /// </summary>
        private guest_room_checking_in_info roomCheckInfo;
        public guest_room_checking_in_info RoomCheckInfo
        {
            get { return roomCheckInfo; }
            set { roomCheckInfo = value; OnPropertyChanged(nameof(RoomCheckInfo)); }
        }

        private base_room_type roomTypeInfo;
        public base_room_type RoomTypeInfo
        {
            get { return roomTypeInfo; }
            set { roomTypeInfo = value; OnPropertyChanged(nameof(RoomTypeInfo)); }
        }


        /// <summary>
        /// Writes the backing fields directly rather than through the properties, so no change
        /// notifications are raised during construction. RoomInfoModel and RoomTypeInfo start as
        /// new empty objects, RoomInTypeState as 0, RoomOpType as the empty string and
        /// ShowRoommoneyDiscount as 100. Every other reference field, including RoomCheckInfo,
        /// OrderData and SellProductInfoModelList, starts null, other numbers start at 0 and bools
        /// at false.
        /// </summary>
        public RoomInforClass()
        {
            roomInfoModel = new base_room_Info();
            roomTypeInfo = new base_room_type();
            roomInTypeState = 0;
            roomOpType = "";
            showRoommoneyDiscount = 100;
        }

        private string roomState;
        public string RoomState
        {
            get { return roomState; }
            set { roomState = value; OnPropertyChanged(nameof(RoomState)); }
        }

        /// <summary>
        /// Integer value stored beside the RoomState text; the two are separate fields and nothing
        /// here keeps them in step.
        /// </summary>
        private int roomStateVaule;
        public int RoomStateVaule
        {
            get { return roomStateVaule; }
            set { roomStateVaule = value; OnPropertyChanged(nameof(RoomStateVaule)); }
        }

        private int roomInTypeState;
        public int RoomInTypeState
        {
            get { return roomInTypeState; }
            set { roomInTypeState = value; OnPropertyChanged(nameof(RoomInTypeState)); }
        }

        private string roomColor;
        public string RoomColor
        {
            get { return roomColor; }
            set { roomColor = value; OnPropertyChanged(nameof(RoomColor)); }
        }

        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged(nameof(IsChecked)); }
        }

        /// <summary>
        /// RoomPrice, ScheduledMoney and Days hold text, unlike the decimal TotalMoney and
        /// ArrearsMoney, so this class does no parsing or arithmetic on them.
        /// </summary>
        private string roomPrice;
        public string RoomPrice
        {
            get { return roomPrice; }
            set { roomPrice = value; OnPropertyChanged(nameof(RoomPrice)); }
        }

        private string scheduledMoney;
        public string ScheduledMoney
        {
            get { return scheduledMoney; }
            set { scheduledMoney = value; OnPropertyChanged(nameof(ScheduledMoney)); }
        }

        private string guestType;
        public string GuestType
        {
            get { return guestType; }
            set { guestType = value; OnPropertyChanged(nameof(GuestType)); }
        }

        private bool isDisplayGuestType;
        public bool IsDisplayGuestType
        {
            get { return isDisplayGuestType; }
            set { isDisplayGuestType = value; OnPropertyChanged(nameof(IsDisplayGuestType)); }
        }

        private string roomTypeName;
        public string RoomTypeName
        {
            get { return roomTypeName; }
            set { roomTypeName = value; OnPropertyChanged(nameof(RoomTypeName)); }
        }

        /// <summary>
        /// Assigning a new collection raises a notification for SellProductInfoModelList, while
        /// adding or removing items raises only the collection's own change events.
        /// </summary>
        private ObservableCollection<SellProductInfoModel> sellProductInfoModelList;
        public ObservableCollection<SellProductInfoModel> SellProductInfoModelList
        {
            get { return sellProductInfoModelList; }
            set { sellProductInfoModelList = value; OnPropertyChanged(nameof(SellProductInfoModelList)); }
        }

        private bill_order_data orderData;
        public bill_order_data OrderData
        {
            get { return orderData; }
            set { orderData = value; OnPropertyChanged(nameof(OrderData)); }
        }

        private string days;
        public string Days
        {
            get { return days; }
            set { days = value; OnPropertyChanged(nameof(Days)); }
        }

        private decimal totalMoney;
        public decimal TotalMoney
        {
            get { return totalMoney; }
            set { totalMoney = value; OnPropertyChanged(nameof(TotalMoney)); }
        }

        private decimal arrearsMoney;
        public decimal ArrearsMoney
        {
            get { return arrearsMoney; }
            set { arrearsMoney = value; OnPropertyChanged(nameof(ArrearsMoney)); }
        }

        private string handInfoNo;
        public string HandInfoNo
        {
            get { return handInfoNo; }
            set { handInfoNo = value; OnPropertyChanged(nameof(HandInfoNo)); }
        }

        private string roomOpType;
        public string RoomOpType
        {
            get { return roomOpType; }
            set { roomOpType = value; OnPropertyChanged(nameof(RoomOpType)); }
        }

        private decimal showRoomMoney;
        public decimal ShowRoomMoney
        {
            get { return showRoomMoney; }
            set { showRoomMoney = value; OnPropertyChanged(nameof(ShowRoomMoney)); }
        }

        /// <summary>
        /// Starts at 100 from the constructor rather than 0, and this class never applies it to
        /// ShowRoomMoney, so any combination of the two is done by the code that reads them.
        /// </summary>
        private decimal showRoommoneyDiscount;
        public decimal ShowRoommoneyDiscount
        {
            get { return showRoommoneyDiscount; }
            set { showRoommoneyDiscount = value; OnPropertyChanged(nameof(ShowRoommoneyDiscount)); }
        }

        private string roomRemark;
        public string RoomRemark
        {
            get { return roomRemark; }
            set { roomRemark = value; OnPropertyChanged(nameof(RoomRemark)); }
        }

        private decimal roomKtMoney;
        public decimal RoomKtMoney
        {
            get { return roomKtMoney; }
            set { roomKtMoney = value; OnPropertyChanged(nameof(RoomKtMoney)); }
        }

        private decimal guestRoomMoney;
        public decimal GuestRoomMoney
        {
            get { return guestRoomMoney; }
            set { guestRoomMoney = value; OnPropertyChanged(nameof(GuestRoomMoney)); }
        }

        /// <summary>
        /// RoomNo and RoomName are stored on their own and are not filled from RoomInfoModel here.
        /// </summary>
        private string roomNo;
        public string RoomNo
        {
            get { return roomNo; }
            set { roomNo = value; OnPropertyChanged(nameof(RoomNo)); }
        }
        private string roomName;

        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; OnPropertyChanged(nameof(RoomName)); }
        }

    }
}

/*
 * Pairs a bill_order_data with a base_room_Info that are set independently. Each setter stores its
 * value and calls OnPropertyChanged with its own name, and nothing here ties the two together.
 */
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    public  class PendingOrderBillInfo : ViewModel.ViewModelBase
    {
        private bill_order_data _OrderData;
        private base_room_Info _RoomData;

        public bill_order_data OrderData
        {
            get { return _OrderData; }
            set { _OrderData = value; this.OnPropertyChanged(nameof(OrderData)); }
        }


        public base_room_Info RoomData
        {
            get { return _RoomData; }
            set { _RoomData = value; this.OnPropertyChanged(nameof(RoomData)); }
        }

    }
}

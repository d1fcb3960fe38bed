/*
 * Holds one bill prestore item for a bound view, along with a checked flag, guest names and
 * pre-settle time text. Each setter stores its value, then raises a change notice under its own
 * property name. The constructor starts these with an empty item and empty strings, not null.
 */
using NPOI.SS.Formula.Functions;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public class BillItemModel : VeltaVia.ViewModel.ViewModelBase
    {
        GarviTro.bill_prestore_item itemModel;
        /// <summary>
        /// 账目项
        /// </summary>
        public GarviTro.bill_prestore_item ItemModel
        {
            get { return itemModel; }
            // This fires even if the same item is assigned again; edits inside the item raise
            // nothing here.
            set { itemModel = value;OnPropertyChanged(nameof(ItemModel)); }
        }

        /// <summary>
        /// Defaults to false, so new rows start unchecked.
        /// </summary>
        bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged(nameof(IsChecked)); }
        }

        string guestNames;
        /// <summary>
        /// 此账目项涉及到的客人名称
        /// </summary>
        public string GuestNames
        {
            get { return guestNames; }
            set { guestNames = value; OnPropertyChanged(nameof(GuestNames)); }
        }

        string placeTime;
        /// <summary>
        /// 此账目项的预结时间
        /// </summary>
        public string PlaceTime
        {
            get { return placeTime; }
            set { placeTime = value; OnPropertyChanged(nameof(PlaceTime)); }
        }


        public BillItemModel()
        {
            // Fields are set directly, so construction raises no change notices.
            itemModel = new GarviTro.bill_prestore_item();
            guestNames = "";
            placeTime = "";
        }

    }
}

/*
 * Holds a room record, its check-in record and a selection flag, calling OnPropertyChanged with
 * the matching property name whenever any of the three is assigned.
 */
namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    using GarviTro;
    using ElmeVia;
    using VallaNia.Models.Model;

    public class RoomCheckInforClass : ViewModelBase
    {

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            // There is no equality check, so the notification fires on every assignment, even when
            // the same value is set again.
            set { _IsChecked = value;
            OnPropertyChanged("IsChecked");
           }
        }

        private base_room_Info _RoomInfoModel;
        public base_room_Info RoomInfoModel
        {
            get { return _RoomInfoModel; }
            set { _RoomInfoModel = value;
            OnPropertyChanged("RoomInfoModel");
            }
        }


        private guest_room_checking_in_info _CheckInfoModel;
        public guest_room_checking_in_info CheckInfoModel
        {
            get { return _CheckInfoModel; }
            // Neither model is checked for null.
            set { _CheckInfoModel = value;
            OnPropertyChanged("CheckInfoModel");
            }
        }

    }
}

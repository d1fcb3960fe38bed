/*
 * Pairs a base_reservation_info with the string StrType. Each setter stores its value and then
 * calls OnPropertyChanged with its property name.
 */
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    public class ReserveInfoModel : ViewModel.ViewModelBase
    {

        private base_reservation_info _ReservationInfo;
        private string _strType;

        /// <summary>
        /// 预约信息
        /// </summary>
        public base_reservation_info ReservationInfo
        {
            get { return _ReservationInfo; }
            set { _ReservationInfo = value; this.OnPropertyChanged(nameof(ReservationInfo)); }
        }

        /// <summary>
        /// The field is assigned before OnPropertyChanged runs, so anything reading StrType during
        /// that call sees the new value.
        /// </summary>
        public string StrType { get { return _strType; } set { _strType = value; this.OnPropertyChanged(nameof(StrType)); } }
    }
}

/*
 * Holds the values behind one list entry: references to room, goods, service-item and staff
 * records, plus text, colour, size, ordering and timer fields used to show it. Every property is a
 * field-backed accessor whose setter stores the value and then calls the inherited
 * OnPropertyChanged with the property's own name as a string literal. No setter validates,
 * converts or compares its input, so assigning an equal value still raises a notification, and
 * null is stored as given. No property reads or changes another, so callers may set them in any
 * order.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// Inherits from ViewModelBase to reach OnPropertyChanged; each literal passed there must match
    /// its property name exactly, because renaming a property without its literal leaves listeners
    /// waiting on a name that is never raised.
    /// </summary>
    public class ListBoxsModel : ViewModelBase
    {
        private string _RoomId;

        public string RoomId
        {
            get { return _RoomId; }
            set
            {
                _RoomId = value;
                // The field is written before the notification so that a listener reading RoomId
                // while handling the change sees the new value; swapping these two lines would
                // hand it the old one.
                OnPropertyChanged("RoomId");
            }
        }

        private string _RoomName;

        public string RoomName
        {
            get { return _RoomName; }
            set
            {
                _RoomName = value;
                OnPropertyChanged("RoomName");
            }
        }

        /// <summary>
        /// Any int is accepted with no range check, and the value is 0 until first assigned.
        /// </summary>
        private int _BusyStatus;

        public int BusyStatus
        {
            get { return _BusyStatus; }
            set
            {
                _BusyStatus = value;
                OnPropertyChanged("BusyStatus");
            }
        }

        private string _ConsInfo;

        public string ConsInfo
        {
            get { return _ConsInfo; }
            set
            {
                _ConsInfo = value;
                OnPropertyChanged("ConsInfo");
            }
        }

        /// <summary>
        /// Held as a string like PeopleNumber below, so any parsing or formatting of durations and
        /// counts is left to whoever sets or reads it.
        /// </summary>
        private string _UseDuration;

        public string UseDuration
        {
            get { return _UseDuration; }
            set
            {
                _UseDuration = value;
                OnPropertyChanged("UseDuration");
            }
        }

        private string _PeopleNumber;

        public string PeopleNumber
        {
            get { return _PeopleNumber; }
            set
            {
                _PeopleNumber = value;
                OnPropertyChanged("PeopleNumber");
            }
        }

        private string _ColorStr;

        public string ColorStr
        {
            get { return _ColorStr; }
            set
            {
                _ColorStr = value;
                OnPropertyChanged("ColorStr");
            }
        }

        /// <summary>
        /// Width and Height default to 0 until set, and negative values pass through unchanged.
        /// </summary>
        private int _Width;

        public int Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                OnPropertyChanged("Width");
            }
        }

        private string _FontColor;

        public string FontColor
        {
            get { return _FontColor; }
            set
            {
                _FontColor = value;
                OnPropertyChanged("FontColor");
            }
        }

        private int _Height;

        public int Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                OnPropertyChanged("Height");
            }
        }

        private int _ItemsType;

        public int ItemsType
        {
            get { return _ItemsType; }
            set
            {
                _ItemsType = value;
                OnPropertyChanged("ItemsType");
            }
        }

        /// <summary>
        /// Only the reference is stored, so the notification fires when a different object is
        /// assigned, not when fields inside the current object change; a caller that edits it in
        /// place must reassign it to notify listeners.
        /// </summary>
        private base_server_item_info _ServeItemData;

        public base_server_item_info ServeItemData
        {
            get { return _ServeItemData; }
            set
            {
                _ServeItemData = value;
                OnPropertyChanged("ServeItemData");
            }
        }

        private base_goods_info _GoodsInfoData;

        public base_goods_info GoodsInfoData
        {
            get { return _GoodsInfoData; }
            set
            {
                _GoodsInfoData = value;
                OnPropertyChanged("GoodsInfoData");
            }
        }

        /// <summary>
        /// Kept as text rather than a number, so a value such as "14" reaches listeners exactly as
        /// it was assigned.
        /// </summary>
        private string _FontSize;

        public string FontSize
        {
            get { return _FontSize; }
            set
            {
                _FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        private string _TextConsInfo;

        public string TextConsInfo
        {
            get { return _TextConsInfo; }
            set
            {
                _TextConsInfo = value;
                OnPropertyChanged("TextConsInfo");
            }
        }

        private string _ItemsPinyin;

        public string ItemsPinyin
        {
            get { return _ItemsPinyin; }
            set
            {
                _ItemsPinyin = value;
                OnPropertyChanged("ItemsPinyin");
            }
        }

        private string _ItemsBarcode;

        public string ItemsBarcode
        {
            get { return _ItemsBarcode; }
            set
            {
                _ItemsBarcode = value;
                OnPropertyChanged("ItemsBarcode");
            }
        }

        /// <summary>
        /// Colour is a separate field from ColorStr and FontColor; setting one never updates the
        /// others.
        /// </summary>
        private string _Colour;

        public string Colour
        {
            get { return _Colour; }
            set
            {
                _Colour = value;
                OnPropertyChanged("Colour");
            }
        }

        private int _CornerRadius;

        public int CornerRadius
        {
            get { return _CornerRadius; }
            set
            {
                _CornerRadius = value;
                OnPropertyChanged("CornerRadius");
            }
        }

        private string _TableBackgroundImage;

        public string TableBackgroundImage
        {
            get { return _TableBackgroundImage; }
            set
            {
                _TableBackgroundImage = value;
                OnPropertyChanged("TableBackgroundImage");
            }
        }

        /// <summary>
        /// An int that starts at 0 and notifies on every assignment, including an assignment of the
        /// same number.
        /// </summary>
        private int _Number;

        public int Number
        {
            get { return _Number; }
            set
            {
                _Number = value;
                OnPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Stored as given with no format check; an empty string and null are both kept.
        /// </summary>
        private string _V_prestore_item_key;

        public string V_prestore_item_key
        {
            get { return _V_prestore_item_key; }
            set
            {
                _V_prestore_item_key = value;
                OnPropertyChanged("V_prestore_item_key");
            }
        }

        private string _YsTime;

        public string YsTime
        {
            get { return _YsTime; }
            set
            {
                _YsTime = value;
                OnPropertyChanged("YsTime");
            }
        }

        /// <summary>
        /// IsPause, PauseTime and IsTimeFlag are independent, so setting IsPause to true leaves
        /// PauseTime as it was until a caller sets it too.
        /// </summary>
        private bool _IsPause;

        public bool IsPause
        {
            get { return _IsPause; }
            set
            {
                _IsPause = value;
                OnPropertyChanged("IsPause");
            }
        }

        private string _PauseTime;

        public string PauseTime
        {
            get { return _PauseTime; }
            set
            {
                _PauseTime = value;
                OnPropertyChanged("PauseTime");
            }
        }

        private bool _IsTimeFlag;

        public bool IsTimeFlag
        {
            get { return _IsTimeFlag; }
            set
            {
                _IsTimeFlag = value;
                OnPropertyChanged("IsTimeFlag");
            }
        }

        /// <summary>
        /// The false initializer matches the bool default; unlike the other setters this one is
        /// written on a single line but stores and notifies in the same order.
        /// </summary>
        private bool _HideRoomMoney = false;

        public bool HideRoomMoney
        {
            get { return _HideRoomMoney; }
            set { _HideRoomMoney = value; OnPropertyChanged("HideRoomMoney"); }
        }
        private string _RoomNo;

        public string RoomNo
        {
            get { return _RoomNo; }
            set
            {
                _RoomNo = value;
                OnPropertyChanged("RoomNo");
            }
        }

        /// <summary>
        /// Like ServeItemData, this and StaffData hold only references, so changes inside the
        /// referenced objects raise no notification from this model.
        /// </summary>
        private base_room_Info _Data;

        public base_room_Info Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        private emp_staff_info _StaffData;

        public emp_staff_info StaffData
        {
            get { return _StaffData; }
            set
            {
                _StaffData = value;
                OnPropertyChanged("StaffData");
            }
        }
    }
}

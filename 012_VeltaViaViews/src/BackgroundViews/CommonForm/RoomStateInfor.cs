/*
 * Holds one room's base_room_Info row together with a numeric state and a colour string for
 * display. Each setter stores the value and raises OnPropertyChanged with the property's own name,
 * so bound views update.
 */
using VallaNia.Models.Model;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.CommonForm
{
    /// <summary>
    /// 房间状态数据
    /// </summary>
    public class RoomStateInfor : ViewModelBase
    {
        /// <summary>
        /// 房间数据
        /// </summary>
        private base_room_Info _roomModel;
        public base_room_Info roomModel
        {
            get { return _roomModel; }
            set
            {
                _roomModel = value;
                OnPropertyChanged("roomModel");
            }
        }
        /// <summary>
        /// 房间状态颜色值
        /// </summary>
        private string roomStateColor_;
        public string roomStateColor
        {
            get { return roomStateColor_; }
            set
            {
                // The event is raised on every set, even when the new value equals the old one.
                roomStateColor_ = value;
                OnPropertyChanged("roomStateColor");
            }
        }
        /// <summary>
        /// 房间状态值
        /// </summary>
        private int roomState_;
        public int roomState
        {
            get { return roomState_; }
            set
            {
                roomState_ = value;
                OnPropertyChanged("roomState");
            }
        }
    }
}

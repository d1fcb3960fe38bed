/*
 * Wraps one room record with a display colour string and a numeric state; each setter stores the
 * value and then calls the inherited OnPropertyChanged with the public property's name.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    public class RoomStateInfor : ViewModelBase
    {
        private base_room_Info roomModel1;
        public base_room_Info roomModel
        {
            get { return roomModel1; }
            set
            {
                roomModel1 = value;
                // The string literal is the only link between this notification and the property,
                // so it has to be edited along with any rename.
                OnPropertyChanged("roomModel");
            }
        }

        private string roomStateColor1;
        public string roomStateColor
        {
            get { return roomStateColor1; }
            set
            {
                roomStateColor1 = value;
                OnPropertyChanged("roomStateColor");
            }
        }

        /// <summary>
        /// In the room window, 0 marks a free room shown in green and 1 an occupied one shown in
        /// orange; the colour is always set alongside the state.
        /// </summary>
        private int roomState1;
        public int roomState
        {
            get { return roomState1; }
            set
            {
                roomState1 = value;
                OnPropertyChanged("roomState");
            }
        }
    }
}

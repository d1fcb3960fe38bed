/*
 * Holds bindable staff display values around an emp_staff_info record: number, state text and
 * colour, gender, room name, time and corner radius. Each setter stores its value and calls
 * OnPropertyChanged with the property name, even when the value is unchanged.
 */
using System;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews
{
    public class EmpStaffItemInfo: ViewModelBase
    {
        private int no;

        public int No
        {
            get { return no; }
            set { no = value; OnPropertyChanged("No"); }
        }
        private string state;

        public string State
        {
            get { return state; }
            set { state = value; OnPropertyChanged("State"); }
        }
        private string gender;

        public string Gender
        {
            get { return gender; }
            set { gender = value; OnPropertyChanged("Gender"); }
        }
        private emp_staff_info staffInfoModel;

        public emp_staff_info StaffInfoModel
        {
            get { return staffInfoModel; }
            set { staffInfoModel = value;OnPropertyChanged("StaffInfoModel"); }
        }

        private DateTime time;

        public DateTime Time
        {
            get { return time; }
            set { time = value; OnPropertyChanged("Time"); }
        }
        /// <summary>
        /// Defaults to 3, smaller than the 5 used in AttendanceStaffInfo.
        /// </summary>
        private int cornerRadius = 3;

        public int CornerRadius
        {
            get { return cornerRadius; }
            set { cornerRadius = value; OnPropertyChanged("CornerRadius"); }
        }
        private string roomName;

        public string RoomName

        {
            get { return roomName; }
            set { roomName = value;OnPropertyChanged("RoomName"); }
        }

		/// <summary>
		/// Plain text that is not updated when State changes, so callers must keep the two in step.
		/// </summary>
		private string _StateColor;

		public string StateColor
		{
			get { return _StateColor; }
			set { _StateColor = value;OnPropertyChanged("StateColor"); }
		}

	}
}

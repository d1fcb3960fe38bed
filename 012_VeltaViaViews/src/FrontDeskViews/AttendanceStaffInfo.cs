/*
 * Holds one staff member's display values for a front-desk attendance view as a bindable object.
 * It wraps three model objects (StaffInfor, ServerWorkModel, StaffModel) and flat copies of values
 * such as number, state, gender, names and several clock texts, each text paired with a show flag.
 * Every setter stores the value and then calls OnPropertyChanged from ViewModelBase with the
 * property name as a string literal. There is no equality check, so assigning an unchanged value
 * still notifies. No property is derived from another, so whatever fills the object must keep the
 * models and flat fields in step.
 */
using System;
using ElmeVia.Modules.SchedulingManager;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews
{
    public class AttendanceStaffInfo: ViewModelBase
    {
        private WordStaffInfo staffInfor;

        /// <summary>
        /// The literal passed to OnPropertyChanged must match this exact spelling, StaffInfor;
        /// renaming the property does not update the string.
        /// </summary>
        public WordStaffInfo StaffInfor
        {
            get { return staffInfor; }
            set { staffInfor = value; OnPropertyChanged("StaffInfor"); }
        }

        /// <summary>
        /// Assigned independently of StaffInfor and StaffModel; nothing here checks that the three
        /// objects refer to the same staff member.
        /// </summary>
        private base_new_server_work serverWorkModel;

        public base_new_server_work ServerWorkModel
        {
            get { return serverWorkModel; }
            set { serverWorkModel = value; OnPropertyChanged("ServerWorkModel"); }
        }

        private emp_staff_info staffModel;

        public emp_staff_info StaffModel
        {
            get { return staffModel; }
            set { staffModel = value; OnPropertyChanged("StaffModel"); }
        }


        /// <summary>
        /// Width and Height are plain ints that start at 0 until assigned.
        /// </summary>
        private int width;

        public int Width
        {
            get { return width; }
            set { width = value; OnPropertyChanged("Width"); }
        }

        private int height;

        public int Height
        {
            get { return height; }
            set { height = value; OnPropertyChanged("Height"); }
        }

        private int no;

        public int No
        {
            get { return no; }
            set { no = value;OnPropertyChanged("No"); }
        }

        /// <summary>
        /// Held as a string rather than a colour type, and it is not recomputed when State, i_State
        /// or StatusType change.
        /// </summary>
        private string stateColor;

        public string StateColor
        {
            get { return stateColor; }
            set { stateColor = value; OnPropertyChanged("StateColor"); }
        }

        private string staffNo;

        public string StaffNo
        {
            get { return staffNo; }
            set { staffNo = value; OnPropertyChanged("StaffNo"); }
        }

        private string gender;

        public string Gender
        {
            get { return gender; }
            set { gender = value; OnPropertyChanged("Gender"); }
        }

        private string attendanceName;

        public string AttendanceName
        {
            get { return attendanceName; }
            set { attendanceName = value; OnPropertyChanged("AttendanceName"); }
        }

        /// <summary>
        /// State (text) and i_State (int) are separate fields; setting one leaves the other
        /// unchanged.
        /// </summary>
        private string state;

        public string State
        {
            get { return state; }
            set { state = value; OnPropertyChanged("State"); }
        }

        private int i_state;

        public int i_State
        {
            get { return i_state; }
            set { i_state = value; OnPropertyChanged("i_State"); }
        }

        private string serverName;

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; OnPropertyChanged("ServerName"); }
        }


        /// <summary>
        /// Starts as DateTime.MinValue until assigned, because DateTime is a struct.
        /// </summary>
        private DateTime time;

        public DateTime Time
        {
            get { return time; }
            set { time = value; OnPropertyChanged("Time"); }
        }

        /// <summary>
        /// Like the other five clock texts below, this starts as String.Empty rather than null, so
        /// it is never null before first assignment.
        /// </summary>
        private string wheelClock=String.Empty;

        public string WheelClock
        {
            get { return wheelClock; }
            set { wheelClock = value; OnPropertyChanged("WheelClock"); }
        }

        /// <summary>
        /// Independent of WheelClock: setting the text does not set this flag, and the flag starts
        /// false, so callers must set both.
        /// </summary>
        private bool _isShowWheelClock;

        public bool IsShowWheelClock
        {
            get { return _isShowWheelClock; }
            set { _isShowWheelClock = value;OnPropertyChanged("IsShowWheelClock"); }
        }

        private string oClock = String.Empty;

        public string OClock
        {
            get { return oClock; }
            set { oClock = value; OnPropertyChanged("OClock"); }
        }

        private bool isShowOClock;

        public bool IsShowOClock
        {
            get { return isShowOClock; }
            set { isShowOClock = value; OnPropertyChanged("IsShowOClock"); }
        }

        /// <summary>
        /// Follows the same text-plus-flag pattern as WheelClock; IsShowJiaBan starts false.
        /// </summary>
        private string jiaBan = String.Empty;

        public string JiaBan
        {
            get { return jiaBan; }
            set { jiaBan = value;OnPropertyChanged("JiaBan");}
        }

        private bool isShowJiaBan;

        public bool IsShowJiaBan
        {
            get { return isShowJiaBan; }
            set { isShowJiaBan = value;OnPropertyChanged("IsShowJiaBan"); }
        }

        private string callClock = String.Empty;

        public string CallClock
        {
            get { return callClock; }
            set { callClock = value;OnPropertyChanged("CallClock"); }
        }

        private bool isShowCallClock;

        public bool IsShowCallClock
        {
            get { return isShowCallClock; }
            set { isShowCallClock = value; OnPropertyChanged("IsShowCallClock"); }
        }

        /// <summary>
        /// SelectClock and JiaClock also follow the pattern, each with its own IsShow flag that
        /// defaults to false.
        /// </summary>
        private string selectClock = String.Empty;

        public string SelectClock
        {
            get { return selectClock; }
            set { selectClock = value;OnPropertyChanged("SelectClock"); }
        }


        private bool isShowSelectClock;

        public bool IsShowSelectClock
        {
            get { return isShowSelectClock; }
            set { isShowSelectClock = value; OnPropertyChanged("IsShowSelectClock"); }
        }


        private string jiaClock=String.Empty;

        public string JiaClock
        {
            get { return jiaClock; }
            set { jiaClock = value; OnPropertyChanged("JiaClock"); }
        }

        private bool isShowJiaClock;

        public bool IsShowJiaClock
        {
            get { return isShowJiaClock; }
            set { isShowJiaClock = value;OnPropertyChanged("IsShowJiaClock"); }
        }

        /// <summary>
        /// Number is separate from No; neither int is derived from the other.
        /// </summary>
        private int number;

        public int Number
        {
            get { return number; }
            set { number = value;OnPropertyChanged("Number"); }
        }
        /// <summary>
        /// Defaults to 5, whereas EmpStaffItemInfo defaults to 3.
        /// </summary>
        private int cornerRadius=5;

        public int CornerRadius
        {
            get { return cornerRadius; }
            set { cornerRadius = value;OnPropertyChanged("CornerRadius"); }
        }

        /// <summary>
        /// A single combined string; nothing in this class builds it from separate room and hand
        /// values.
        /// </summary>
        private string roomNameAndHandNo;

        public string RoomNameAndHandNo
        {
            get { return roomNameAndHandNo; }
            set { roomNameAndHandNo = value; OnPropertyChanged("RoomNameAndHandNo"); }
        }

        /// <summary>
        /// A third status value alongside State and i_State, also set independently.
        /// </summary>
        private int statusType;

        public int StatusType
        {
            get { return statusType; }
            set { statusType = value; OnPropertyChanged("StatusType"); }
        }
    }
}

/*
 * Represents one row in an employee status list as a view-model. It wraps an emp_staff_info record
 * and adds display fields such as the number, state colour, gender, attendance, state, server
 * name, clock texts and service time. Every setter raises OnPropertyChanged without comparing the
 * old value, so each assignment notifies bindings, even an unchanged one.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow {
    /// <summary>
    /// 员工状态显示信息
    /// </summary>
    public class EmpStaffModelInfo : ViewModelBase {
        private emp_staff_info staffModel;
        private int no;
        private string stateColor;
        private string gender;
        private string attendanceName;
        private string state;
        private string serverName;
        private string wheelClock;
        private string oClock;
        private double serverTimes;

        /// <summary>
        /// Other code reads StaffModel.pk from this property, so replacing the record also changes
        /// which employee the row stands for.
        /// </summary>
        public emp_staff_info StaffModel { get { return staffModel; } set { staffModel = value; OnPropertyChanged(); } }
        public int No { get { return no; } set { no = value; OnPropertyChanged(); } }
        public string StateColor { get { return stateColor; } set { stateColor = value; OnPropertyChanged(); } }
        public string Gender { get { return gender; } set { gender = value; OnPropertyChanged(); } }
        public string AttendanceName { get { return attendanceName; } set { attendanceName = value; OnPropertyChanged(); } }
        public string State { get { return state; } set { state = value; OnPropertyChanged(); } }
        public string ServerName { get { return serverName; } set { serverName = value; OnPropertyChanged(); } }
        public string WheelClock { get { return wheelClock; } set { wheelClock = value; OnPropertyChanged(); } }
        public string OClock { get { return oClock; } set { oClock = value; OnPropertyChanged(); } }
        public double ServerTimes { get { return serverTimes; } set { serverTimes = value; OnPropertyChanged(); } }

        /// <summary>
        /// The constructor seeds an empty record, so StaffModel is non-null until a caller sets it
        /// to null.
        /// </summary>
        public EmpStaffModelInfo() {
            staffModel = new emp_staff_info();
        }
    }
}

/*
 * A bindable grid row that carries either a staff record or a duty record, plus a checked flag and
 * display fields. Every setter stores the value and then raises OnPropertyChanged with the
 * property's name, so bound controls refresh. No setter compares old and new values, so assigning
 * the same value still raises a notification.
 */
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    public class DataGridSelectModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// Defaults: IsBase is false and both StaffModel and DutyModel are null, so a new row
        /// carries neither record until one is assigned.
        /// </summary>
        bool _IsBase = false;
        /// <summary>
        /// 员工还是岗位
        /// </summary>
        public bool IsBase
        {
            get
            {
                return _IsBase;
            }
            set
            {
                _IsBase = value;
                // The string passed to OnPropertyChanged must match the property name exactly;
                // with a mismatched name, bound views would not refresh.
                OnPropertyChanged("IsBase");
            }
        }
        emp_staff_info _staffModel = null;
        /// <summary>
        /// 员工实例
        /// </summary>
        public emp_staff_info StaffModel
        {
            get
            {
                return _staffModel;
            }
            set
            {
                _staffModel = value;
                OnPropertyChanged("StaffModel");
            }
        }
        base_duty_info _dutyModel = null;
        /// <summary>
        /// 岗位实例
        /// </summary>
        public base_duty_info DutyModel
        {
            get
            {
                return _dutyModel;
            }
            set
            {
                _dutyModel = value;
                OnPropertyChanged("DutyModel");
            }
        }
        private bool _IsChecked = false;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        private string _empstate;
        /// <summary>
        /// 状态
        /// </summary>
        public string EmpState
        {
            get { return _empstate; }
            set
            {
                _empstate = value;
                OnPropertyChanged("EmpState");
            }
        }

        /// <summary>
        /// Colour and state are kept as plain strings; nothing here parses or validates them.
        /// </summary>
        private string _staffColor;
        /// <summary>
        /// 员工展示颜色
        /// </summary>
        public string StaffColor
        {
            get { return _staffColor; }
            set
            {
                _staffColor = value;
                OnPropertyChanged("StaffColor");
            }
        }

        private string _empGender;
        /// <summary>
        /// 性别
        /// </summary>
        public string EmpGender
        {
            get { return _empGender; }
            set
            {
                _empGender = value;
                OnPropertyChanged("EmpGender");
            }
        }

        /// <summary>
        /// IsDisplayName and IsDisplayNo are ints, not bools, and both start at 0, so bindings
        /// receive numbers.
        /// </summary>
        private int _isDisplayName;

        public int IsDisplayName
        {
            get { return _isDisplayName; }
            set { _isDisplayName = value; OnPropertyChanged("IsDisplayName"); }
        }
        private int _isDisplayNo;

        public int IsDisplayNo
        {
            get { return _isDisplayNo; }
            set { _isDisplayNo = value; OnPropertyChanged("IsDisplayNo"); }
        }
    }
}

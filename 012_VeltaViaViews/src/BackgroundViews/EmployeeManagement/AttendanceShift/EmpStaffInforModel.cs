/*
 * Wraps an emp_staff_info record as one bindable list row and adds a gender display text and a
 * check flag. Each setter stores the value and raises a change notice named after its property, so
 * bound WPF controls refresh.
 */
using System.Data.Entity;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift
{
    /// <summary>
    /// 员工信息
    /// </summary>
    public class EmpStaffInforModel: ViewModelBase
    {
        public EmpStaffInforModel() { }

        private emp_staff_info _empstaffModel;
        /// <summary>
        /// 员工信息
        /// </summary>
        public emp_staff_info EmpstaffModel 
        { 
            get { return _empstaffModel; }
            set 
            {
                _empstaffModel = value;
                // The notice string must match the property name exactly; if the property is
                // renamed without it, bound controls stop updating.
                OnPropertyChanged("EmpstaffModel");
            }
        }

        private string _genger;
        /// <summary>
        /// 性别名称
        /// </summary>
        public string Genger
        {
            get { return _genger; }
            set 
            {
                _genger = value;
                OnPropertyChanged("Genger");
            }
        }

        private bool _isChecked;
        /// <summary>
        /// 选择
        /// </summary>
        public bool IsChecked 
        {
            get { return _isChecked; }
            set 
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

    }
}

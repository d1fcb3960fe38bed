/*
 * Holds one order-employee time-rule record, one staff record and two strings as properties for
 * data binding. Each setter stores the new value and then calls OnPropertyChanged with that
 * property's own name as a string, so views bound to these properties can refresh.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    public class OrderEmpTimeRuleModel: ViewModelBase
    { 
        private bill_order_emp_time_rules _OrderEmpTimeModel; 
        public bill_order_emp_time_rules OrderEmpTimeModel
        {
            get { return _OrderEmpTimeModel; }
            set
            {
                // No equality check is made, so assigning the same value again still raises a
                // change notification.
                _OrderEmpTimeModel = value;
                OnPropertyChanged("OrderEmpTimeModel");
            }
        }

        private string _States;
        public string States
        {
            get { return _States; }
            set
            {
                _States = value;
                OnPropertyChanged("States");
            }
        }

        private string _JfscTimes;
        public string JfscTimes
        {
            get { return _JfscTimes; }
            set
            {
                _JfscTimes = value;
                OnPropertyChanged("JfscTimes");
            }
        }
        private emp_staff_info _StaffInfoModel;
        public emp_staff_info StaffInfoModel
        {
            get { return _StaffInfoModel; }
            set
            {
                _StaffInfoModel = value;
                OnPropertyChanged("StaffInfoModel");
            }
        }

    }
}

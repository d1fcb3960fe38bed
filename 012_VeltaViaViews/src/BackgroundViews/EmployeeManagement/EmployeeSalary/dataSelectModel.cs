/*
 * A bindable list item that holds a display name and a checked flag. Each setter stores the value
 * and then raises a change notification with the property name.
 */
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary
{
    public class DataSelectModel : ViewModelBase
    {

        string name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // The notification fires even when the new value equals the old one.
                OnPropertyChanged("Name");
            }
        }

        bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DataSelectModel()
        {
        }
    }
}

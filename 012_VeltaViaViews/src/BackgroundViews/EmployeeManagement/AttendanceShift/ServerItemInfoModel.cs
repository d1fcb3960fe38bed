/*
 * Wraps a base_server_item_info record as one bindable row and adds a check flag and a colour text
 * for display. Each setter stores the value and then raises a change notice under its property's
 * name, which lets bound WPF controls pick up the new value.
 */
using System.Data.Entity;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift
{
    /// <summary>
    /// 员工班次信息
    /// </summary>
    public class ServerItemInfoModel: ViewModelBase
    {
        public ServerItemInfoModel() { }

        private base_server_item_info _serverItemModel;
        /// <summary>
        /// 员工班次
        /// </summary>
        public base_server_item_info ServerItemModel 
        { 
            get { return _serverItemModel; }
            set 
            {
                _serverItemModel = value;
                // Replacing the wrapped record raises one notice for ServerItemModel; bindings to
                // fields inside it refresh through that notice.
                OnPropertyChanged("ServerItemModel");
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

        private string _selectColor;
        /// <summary>
        /// 颜色
        /// </summary>
        public string SelectColor
        {
            get { return _selectColor; }
            set
            {
                _selectColor = value;
                // The name passed here must match the property name, or bindings to SelectColor
                // will not update.
                OnPropertyChanged("SelectColor");
            }
        }

    }
}

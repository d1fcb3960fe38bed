/*
 * Bindable row model for a selection list: each property setter stores its value and raises
 * OnPropertyChanged with that property's name. Rows carry a key, code, name and checked state.
 */
using VeltaVia.ViewModel;
namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    public class DataSelectModel:ViewModelBase
    {
        private int pk;
        public int PK
        {
            get { return pk; }
            set { pk = value; this.OnPropertyChanged("PK"); }
        }

        private string _no;
        /// <summary>
        /// 编码
        /// </summary>
        public string No
        {
            get { return _no; }
            set { _no = value; this.OnPropertyChanged("No"); }
        }

        /// <summary>
        /// Checked state of the row; the selection window turns the checked rows' PK values into
        /// the saved comma-separated list.
        /// </summary>
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; this.OnPropertyChanged("IsChecked"); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; this.OnPropertyChanged("Name"); }
        }
    }
}

/*
 * Wraps one door record and a display name as bindable properties, raising a change notice after
 * each assignment.
 */
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate
{
    public class MdzInfoMode : ViewModelBase
    {
        /// <summary>
        /// Backs MdzInfo; the notice uses the property name, not this field's name.
        /// </summary>
        private GarviTro.base_mdz_info MdzInfoEnty;
        public GarviTro.base_mdz_info MdzInfo
        {
            get { return MdzInfoEnty; }
            set { MdzInfoEnty = value;  OnPropertyChanged("MdzInfo"); }
        }

        private string mdzInfoName;

        public string MdzInfoName
        {
            get { return mdzInfoName; }
            set { mdzInfoName = value; OnPropertyChanged("MdzInfoName"); }
        }
    }
}

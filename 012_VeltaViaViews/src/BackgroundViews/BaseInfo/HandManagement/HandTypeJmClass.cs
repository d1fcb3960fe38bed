/*
 * Wraps a GarviTro base_hand_type_jm record and a base_hand_type record in one object whose
 * setters call the inherited OnPropertyChanged.
 */
using System.Windows;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    public class HandTypeJmClass : ViewModelBase
    {
        private GarviTro.base_hand_type_jm handTypeJmModel;
        public GarviTro.base_hand_type_jm HandTypeJmModel
        {
            get { return handTypeJmModel; }
            set
            {
                // The old value is not compared, so assigning the same record again still calls
                // OnPropertyChanged.
                handTypeJmModel = value;
                OnPropertyChanged("HandTypeJmModel");
            }
        }

        private GarviTro.base_hand_type handTypeModel;
        public GarviTro.base_hand_type HandTypeModel
        {
            get { return handTypeModel; }
            set
            {
                handTypeModel = value;
                OnPropertyChanged("HandTypeModel");
            }
        }


    }
}

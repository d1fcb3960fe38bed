/*
 * Defines a bindable row for the points report grid, with five properties that each raise a change
 * notification when set.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointReportFroms
{
    public class DataGridIntegralReport : ViewModelBase
    {
        private string columnOne;
        private mem_integral columnTwo;
        private string columnThree;
        private string amount;
        private string columnFive;

        /// <summary>
        /// Public property names differ from the private fields behind them, and each setter
        /// notifies under its own property name, so a rename must change both the property and its
        /// string. Notification fires even when the new value equals the old.
        /// </summary>
        public string IntegralWay { get => columnOne; set { columnOne = value; OnPropertyChanged("IntegralWay"); } }
        public mem_integral IntegralModels { get => columnTwo; set { columnTwo = value; OnPropertyChanged("IntegralModels"); } }
        public string PayTypeName { get => columnThree; set { columnThree = value; OnPropertyChanged("PayTypeName"); } }
        public string Amount { get => amount; set { amount = value; OnPropertyChanged("Amount"); } }
        public string DjjName { get => columnFive; set { columnFive = value; OnPropertyChanged("DjjName"); } }
    }
}

/*
 * Holds one commission record entity together with a hand number and a room number as bindable
 * properties, and each setter stores the value and then reports the change by property name.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public class CommissionRecordModel : VeltaVia.ViewModel.ViewModelBase
    {
        public CommissionRecordModel() { }
        private GarviTro.emp_commission_record _EmpCommissionRecordModel;
        public GarviTro.emp_commission_record EmpCommissionRecordModel
        {
            get { return _EmpCommissionRecordModel; }
            // The change is reported on every assignment, even when the new value equals the old
            // one, because there is no comparison before the call.
            set { _EmpCommissionRecordModel = value; OnPropertyChanged(nameof(EmpCommissionRecordModel)); }
        }

        private string handNo;
        public string HandNO
        {
            get { return handNo; }
            set { handNo = value; OnPropertyChanged(nameof(HandNO)); }
        }

        private string roomNo;
        public string RoomNo
        {
            get { return roomNo; }
            set { roomNo = value; OnPropertyChanged(nameof(RoomNo)); }
        }
    }
}

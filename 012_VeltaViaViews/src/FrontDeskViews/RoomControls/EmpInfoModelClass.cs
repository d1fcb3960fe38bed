/*
 * Pairs one emp_staff_info record with a Status string. Each setter stores the value, null
 * included, and then calls OnPropertyChanged with nameof of the property, so the name passed
 * follows any rename.
 */
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    public class EmpInfoModelClass : ViewModel.ViewModelBase
    {


        private emp_staff_info _StaffInfoModel;
        private string _Status;

        /// <summary>
        /// 员工信息
        /// </summary>
        public emp_staff_info StaffInfoModel
        {
            get { return _StaffInfoModel; }
            set { _StaffInfoModel = value; this.OnPropertyChanged(nameof(StaffInfoModel)); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; this.OnPropertyChanged(nameof(Status)); }
        }
    }
}

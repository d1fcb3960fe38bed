using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 服务员选择列表中的一个员工格子（员工与格子的背景色、边框色）
    /// </summary>
    public class DataGridStaffModel : ViewModelBase
    {
        private emp_staff_info staffModel;
        private string backgroundColor;
        private string borderColor;

        public emp_staff_info StaffModel { get { return staffModel; } set { staffModel = value; OnPropertyChanged("StaffModel"); } }
        public string BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; OnPropertyChanged("BackgroundColor"); } }
        public string BorderColor { get { return borderColor; } set { borderColor = value; OnPropertyChanged("BorderColor"); } }
    }
}

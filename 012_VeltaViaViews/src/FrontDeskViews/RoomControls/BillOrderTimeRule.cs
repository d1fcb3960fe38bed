/*
 * Holds one bill_order_emp_time_rules record, one emp_staff_info record and two strings. Each
 * property setter stores its value and then calls OnPropertyChanged with that property's name.
 * There is no equality check, so reassigning the same value still makes the call.
 */
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    public class BillOrderTimeRule : ViewModel.ViewModelBase
    {

        private bill_order_emp_time_rules _OrderEmpModel;
        private emp_staff_info _StaffInfoModel;
        private string _StrTime;
        /// <summary>
        /// Backing field of StrState. Because it is public, writing it directly changes the value
        /// without calling OnPropertyChanged.
        /// </summary>
        public string strState;

        /// <summary>
        /// 订单服务员规则
        /// </summary>
        public bill_order_emp_time_rules OrderEmpModel
        {
            get { return _OrderEmpModel; }
            set { _OrderEmpModel = value; this.OnPropertyChanged(nameof(OrderEmpModel)); }
        }

        /// <summary>
        /// 员工信息
        /// </summary>
        public emp_staff_info StaffInfoModel
        {
            get { return _StaffInfoModel; }
            set { _StaffInfoModel = value; this.OnPropertyChanged(nameof(StaffInfoModel)); }
        }

        public string StrTime { get { return _StrTime; } set { _StrTime = value; this.OnPropertyChanged(nameof(StrTime)); } }

        public string StrState { get { return strState; } set { strState = value; this.OnPropertyChanged(nameof(StrState)); } }


    }
}

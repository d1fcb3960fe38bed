/*
 * Holds one row of the ladder player detail grid, pairing an order with one of its employee
 * time-rule records, the looked-up staff record and the duration in minutes. LoadData creates and
 * fills each row; every setter calls OnPropertyChanged, so a bound cell refreshes when its whole
 * property is replaced.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord
{
    public class EmpLadderPlayerClass : VeltaVia.ViewModel.ViewModelBase
    {
        /// <summary>
        /// Source of the row's f_checkout_money, which the window sums into its money total.
        /// </summary>
        private GarviTro.bill_order_emp_time_rules orderTimeRuleModel;
        private GarviTro.bill_order_data orderDataModel;
        private GarviTro.emp_staff_info staffInfoModel;
        /// <summary>
        /// Whole minutes taken from the record's i_jfsc seconds, with any fraction dropped.
        /// </summary>
        private int jfscTime;

        #region 属性 点钟员工Model

        /// <summary>
        /// 点钟员工Model
        /// </summary>
        public GarviTro.bill_order_emp_time_rules OrderTimeRuleModel
        {
            get { return orderTimeRuleModel; }
            set
            {
                orderTimeRuleModel = value;
                OnPropertyChanged("OrderTimeRuleModel");
            }
        }
        /// <summary>
        /// 订单Model
        /// </summary>
        public GarviTro.bill_order_data OrderDataModel
        {
            get { return orderDataModel; }
            set
            {
                orderDataModel = value;
                OnPropertyChanged("OrderDataModel");
            }
        }
        /// <summary>
        /// 员工Model
        /// </summary>
        public GarviTro.emp_staff_info StaffInfoModel
        {
            get { return staffInfoModel; }
            set
            {
                staffInfoModel = value;
                OnPropertyChanged("StaffInfoModel");
            }
        }
        /// <summary>
        /// 计时时长
        /// </summary>
        public int JfscTime
        {
            get { return jfscTime; }
            set
            {
                jfscTime = value;
                OnPropertyChanged("JfscTime");
            }
        }
        #endregion 属性 点钟员工Model

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public EmpLadderPlayerClass()
        {
        }
        #endregion
    }
}

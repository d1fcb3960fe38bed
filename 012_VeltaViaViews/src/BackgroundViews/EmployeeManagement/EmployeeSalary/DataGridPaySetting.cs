/*
 * Holds one row of an employee pay grid as a bindable object. Each property stores its value in a
 * private field and then raises a change notification through the inherited OnPropertyChanged,
 * passing a name fetched from fLIYIYyCOPf by numeric key. The row carries an employee record, a
 * salary record and a performance-commission record, plus decimal commission and money amounts and
 * the index, year, month and start date that place it. No property is computed from another:
 * totals are stored exactly as assigned, so whatever fills the row must keep them consistent. The
 * constructor sets only the row size and the other-money flag.
 */
namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeSalary
{
    using global::VeltaVia.ViewModel;
    using global::GarviTro;
    using System;

    /// <summary>
    /// Deriving from ViewModelBase lets bound grid cells refresh whenever any setter below runs.
    /// </summary>
    public class DataGridPaySetting : ViewModelBase
    {
        /// <summary>
        /// Starts at 16, set in the constructor.
        /// </summary>
        private double rowSize;
        private string index;
        private string year;
        private string month;
        /// <summary>
        /// This field is public and backs StaffModel, so writing it directly skips the change
        /// notification and bound views are not refreshed.
        /// </summary>
        public emp_staff_info staffModel;
        private decimal memDoCardCommission;
        private decimal memRechargeCommission;
        private decimal serveItemCommission;
        private decimal goodsItemCommission;
        private decimal frontPerformanceCommission;
        private decimal memRechargePerformanceCommission;
        private decimal rewardsPunishMoney;
        private decimal elseMoney;
        private decimal totalMoney;
        /// <summary>
        /// Exposed through StaffModels, not through StaffModel.
        /// </summary>
        private emp_salary_money salaryMoney;
        private emp_performance_commission performanceModels;
        private decimal comboItemCommission;
        private decimal jichuCommission;
        private int staffPk;
        private DateTime startDateTime;
        private bool elseMoneyFlag;
        private decimal performanceCommissionTotal;
        private decimal recommendItemCommission;
        private decimal openRoomCommission;
        private decimal openBillCommission;

        /// <summary>
        /// Every setter assigns without comparing old and new values, so a notification fires even
        /// when the value is unchanged. The name passed on is looked up on each set rather than
        /// cached.
        /// </summary>
        public double RowSize { get => this.rowSize; set { this.rowSize = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362120)); } }




        public string Index { get => this.index; set { this.index = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347608)); } }



        /// <summary>
        /// Held apart from StaffModel; nothing in this class keeps the two in step.
        /// </summary>
        public int StaffPk { get => this.staffPk; set { this.staffPk = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362138)); } }

        public decimal ComboItemCommission { get => this.comboItemCommission; set { this.comboItemCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362156)); } }


        public emp_performance_commission PerformanceModels { get => this.performanceModels; set { this.performanceModels = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362198)); } }

        /// <summary>
        /// Yuar reads and writes the year field. Like Month it is a plain string, so neither is
        /// checked for range or format.
        /// </summary>
        public string Yuar { get => this.year; set { this.year = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362236)); } }


        public string Month { get => this.month; set { this.month = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362248)); } }







        public emp_staff_info StaffModel { get { return staffModel; } set { staffModel = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21920)); } }

        public decimal MemDoCardCommission { get => this.memDoCardCommission; set { this.memDoCardCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362262)); } }

        public decimal MemRechargeCommission { get => this.memRechargeCommission; set { this.memRechargeCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362304)); } }

        public decimal ServeItemCommission { get => this.serveItemCommission; set { this.serveItemCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362350)); } }

        public decimal GoodsItemCommission { get => this.goodsItemCommission; set { this.goodsItemCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362392)); } }

        public decimal FrontPerformanceCommission { get => this.frontPerformanceCommission; set { this.frontPerformanceCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362434)); } }
        /// <summary>
        /// Stored as given, not summed from the separate commissions, so changing one commission
        /// leaves this value as it was.
        /// </summary>
        public decimal PerformanceCommissionTotal { get => this.performanceCommissionTotal; set { this.performanceCommissionTotal = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362490)); } }

        public decimal MemRechargePerformanceCommission { get => this.memRechargePerformanceCommission; set { this.memRechargePerformanceCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362546)); } }

        public decimal RewardsPunishMoney { get => this.rewardsPunishMoney; set { this.rewardsPunishMoney = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362614)); } }

        public decimal ElseMoney { get => this.elseMoney; set { this.elseMoney = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234016)); } }

        /// <summary>
        /// Also stored as given: setting any commission, ElseMoney or RewardsPunishMoney does not
        /// update it.
        /// </summary>
        public decimal TotalMoney { get => this.totalMoney; set { this.totalMoney = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(29270)); } }


        /// <summary>
        /// Stores the salary record in salaryMoney.
        /// </summary>
        public emp_salary_money StaffModels { get => this.salaryMoney; set { this.salaryMoney = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362654)); } }

        public decimal RecommendItemCommission { get => this.recommendItemCommission; set { this.recommendItemCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362680)); } }

        public decimal OpenRoomCommission { get => this.openRoomCommission; set { this.openRoomCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362156)); } }
        public decimal OpenBillCommission { get => this.openBillCommission; set { this.openBillCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362730)); } }
        public decimal JichuCommission { get => this.jichuCommission; set { this.jichuCommission = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362770)); } }

        /// <summary>
        /// Keeps the DateTime default, MinValue, until a caller assigns it.
        /// </summary>
        public DateTime StartDateTime { get => this.startDateTime; set { this.startDateTime = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362804)); } }







        public bool ElseMoneyFlag { get => this.elseMoneyFlag; set { this.elseMoneyFlag = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(362834)); } }


        /// <summary>
        /// Writes the fields directly, so construction raises no change notifications.
        /// </summary>
        public DataGridPaySetting()
        {
            this.rowSize = 16;
            this.elseMoneyFlag = false;
        }
    }
}

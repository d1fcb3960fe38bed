/*
 * Holds one row of employee statistics for a report grid: strings for identity, status, room and
 * times, plus decimal counters, money totals and service item details. The string properties and
 * EmpServeItem store into backing fields and pass their own property name to OnPropertyChanged,
 * inherited from ViewModelBase, whenever set. The decimal, int and remaining string members are
 * auto-properties that make no such call, so changes to them are not announced through that path.
 * The class only holds values and derives none of them.
 */
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public class DataGridEmpAttendance : ViewModelBase
    {
        /// <summary>
        /// Each notifying property passes a literal string equal to its own name, so renaming a
        /// property does not update the string and the two must be changed together.
        /// </summary>
        public string V_no { get { return this.v_no; } set { this.v_no = value; OnPropertyChanged("V_no"); } }

        private string v_no;

        public string V_name { get { return this.v_name; } set { this.v_name = value; OnPropertyChanged("V_name"); } }
        private string v_name;

        /// <summary>
        /// V_status is backed by v_state, so searching for a field named after the property will
        /// not find it.
        /// </summary>
        public string V_status { get { return this.v_state; } set { this.v_state = value; OnPropertyChanged("V_status"); } }
        private string v_state;

        /// <summary>
        /// V_roomName is backed by t_roomName.
        /// </summary>
        public string V_roomName { get { return this.t_roomName; } set { this.t_roomName = value; OnPropertyChanged("V_roomName"); } }
        private string t_roomName;

        /// <summary>
        /// F_time is backed by t_state; despite that field's name, it holds only the F_time value.
        /// </summary>
        public string F_time { get { return this.t_state; } set { this.t_state = value; OnPropertyChanged("F_time"); } }
        private string t_state;

        public string T_dk_time { get { return this.t_dk_time; } set { this.t_dk_time = value; OnPropertyChanged("T_dk_time"); } }
        private string t_dk_time;

        public string T_ks_time { get { return this.t_ks_time; } set { this.t_ks_time = value; OnPropertyChanged("T_ks_time"); } }
        private string t_ks_time;

        public string T_js_time { get { return this.t_js_time; } set { this.t_js_time = value; OnPropertyChanged("T_js_time"); } }
        private string t_js_time;

        /// <summary>
        /// Remark is backed by t_sumtime; that field holds the remark string, and nothing in this
        /// class adds or sums into it.
        /// </summary>
        public string Remark { get { return this.t_sumtime; } set { this.t_sumtime = value; OnPropertyChanged("Remark"); } }
        private string t_sumtime;

        public string V_operater_name { get { return this.v_operaterName; } set { this.v_operaterName = value; OnPropertyChanged("V_operater_name"); } }
        private string v_operaterName;

        /// <summary>
        /// 序数
        /// </summary>
        public decimal lunNumber { get; set; }

        /// <summary>
        /// 点数
        /// </summary>
        public decimal dianNumber { get; set; }

        /// <summary>
        /// 加数
        /// </summary>
        public decimal jiaNumber { get; set; }

        /// <summary>
        /// 召钟数
        /// </summary>
        public decimal callNumber { get; set; }

        /// <summary>
        /// 选钟数
        /// </summary>
        public decimal xuanNumber { get; set; }

        /// <summary>
        /// 加钟数
        /// </summary>
        public decimal addbellNumber { get; set; }

        /// <summary>
        /// 推销数
        /// </summary>
        public decimal salesmanNumber { get; set; }

        //技工项目总金额
        public decimal itemTotalMoney { get; set; }
        //技工项目总原价
        public decimal itemOriginalMoney { get; set; }
        //佣金的总金额
        public decimal itemComTotalMoney { get; set; }

        /// <summary>
        /// 技工类型名称
        /// </summary>
        public string empTypeName { get; set; }

        /// <summary>
        /// 技师唯一编号
        /// </summary>
        public int empPK { get; set; }
        /// <summary>
        /// 技师项目名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 技师项目类型
        /// </summary>
        public string itemTypeName { get; set; }

        /// <summary>
        /// 技工的服务项目
        /// </summary>
        public GarviTro.emp_serve_item EmpServeItem
        {
            get
            {
                return this.serveItem;
            }
            // EmpServeItem wraps the public field serveItem, so code that assigns serveItem
            // directly skips the OnPropertyChanged call made in this setter.
            set
            {
                this.serveItem = value;
                // The notification is raised only after the field is assigned, so a handler that
                // reads EmpServeItem during the call already gets the new value.
                OnPropertyChanged("EmpServeItem");
            }
        }

        /// <summary>
        /// 技工的服务项目
        /// </summary>
        public GarviTro.emp_serve_item serveItem;

        /// <summary>
        /// 钟钟名称
        /// </summary>
        public string clockName { get; set; }

        /// <summary>
        /// 使用钟数
        /// </summary>
        public decimal clockNum { get; set; }

        /// <summary>
        /// 完成数
        /// </summary>
        public decimal checkOutNum { get; set; }

        /// <summary>
        /// 未完成数
        /// </summary>
        public decimal noCheckOutNum { get; set; }

        /// <summary>
        /// 派钟时间
        /// </summary>
        public string DispatchTime { get; set; }

        /// <summary>
        /// 上钟时间
        /// </summary>
        public string UpclockTime { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public string DownclockTime { get; set; }

        /// <summary>
        /// 项目时长
        /// </summary>
        public decimal ItemDuration { get; set; }

        #region 计算总值

        /// <summary>
        /// 上钟时长
        /// </summary>
        public decimal WorkDuration { get; set; }

        #endregion 计算总值
    }
}

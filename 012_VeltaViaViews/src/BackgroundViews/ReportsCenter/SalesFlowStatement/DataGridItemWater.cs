/*
 * Holds one row of the sales flow statement grid, combining the bill's payment, order item,
 * checkout and commission entities with flat display columns. It derives from ViewModelBase and,
 * for the eight properties backed by private fields, stores the value and then calls
 * OnPropertyChanged with the property's name, so a bound grid refreshes those cells. The other
 * members are auto-properties that store values without notification. The class does no
 * computation or validation of its own.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement {
    /// <summary>
    /// DataGridItemWater
    /// </summary>
    public class DataGridItemWater : VeltaVia.ViewModel.ViewModelBase {

        /// <summary>
        /// 市场类型
        /// </summary>
        private string marketType;
        public string MarketType {
            get {
                return marketType;
            }
            set {
                marketType = value;
                // The string passed must match the property name exactly; if the property is
                // renamed and this string is not, bound cells keep showing the old value.
                OnPropertyChanged("MarketType");
            }
        }


        /// <summary>
        /// 付款信息
        /// </summary>
        private GarviTro.bill_payment billPayment;
        public GarviTro.bill_payment BillPayment {
            get {
                return billPayment;
            }
            set {
                billPayment = value;
                // The setter has no equality check, so a notification fires on every assignment,
                // including one that assigns the value it already holds.
                OnPropertyChanged("BillPayment");
            }
        }

        /// <summary>
        /// 点单信息
        /// </summary>
        private GarviTro.bill_order_item billItem;
        public GarviTro.bill_order_item BillItem {
            get {
                return billItem;
            }
            set {
                billItem = value; OnPropertyChanged("BillItem");
            }
        }

        /// <summary>
        /// 账单退转信息
        /// </summary>
        private GarviTro.bill_checkout_info billCheckout;
        public GarviTro.bill_checkout_info BillCheckout {
            get {
                return billCheckout;
            }
            set {
                billCheckout = value; OnPropertyChanged("BillCheckout");
            }
        }


        /// <summary>
        /// 备注
        /// </summary>
        private string remark;
        public string Remark {
            get {
                return remark;
            }
            set {
                remark = value; OnPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// 提成记录
        /// </summary>
        private GarviTro.emp_commission_record commissionRecord;
        public GarviTro.emp_commission_record CommissionRecord {
            get {
                return commissionRecord;
            }
            set {
                commissionRecord = value; OnPropertyChanged("CommissionRecord");
            }
        }


        /// <summary>
        /// 人数
        /// </summary>
        private string peopleNumber;
        /// <summary>
        /// Held as text rather than a number, so an empty or non-numeric value is stored as given.
        /// </summary>
        public string PeopleNumber {
            get {
                return peopleNumber;
            }
            set {
                peopleNumber = value; OnPropertyChanged("PeopleNumber");
            }
        }

        /// <summary>
        /// 稽考单号
        /// </summary>
        private string handWork;
        public string HandWork {
            get {
                return handWork;
            }
            set {
                handWork = value; OnPropertyChanged("HandWork");
            }
        }

        /// <summary>
        /// From here on, the auto-properties raise no PropertyChanged, so a grid bound to them
        /// shows whatever value was present when it read the row; set them before the row is handed
        /// to the grid.
        /// </summary>
        public string v_bill_no { get; set;
        }
        
        public string v_order_no { get; set; }
        
        public string v_operator_name { get; set; }
        
        public string v_cashierway_name { get; set; }
        
        public string t_order_operator_time { get; set; }
        
        public string v_goods_no { get; set; }
        
        public string v_dd_status { get; set; }
        
        public string v_goods_name { get; set; }
        
        public string v_remark { get; set; }
        
        public string v_type_name { get; set; }
        
        /// <summary>
        /// The four f_ members are decimal and can be summed or formatted numerically, unlike the
        /// money members further down.
        /// </summary>
        public decimal f_amount { get; set; }
        
        public decimal f_price { get; set; }
        
        public decimal f_modify_price { get; set; }
        
        public decimal f_total_money { get; set; }
        
        public string i_discount { get; set; }
        
        public string v_hand_no { get; set; }
        
        public string v_room_no { get; set; }
        
        public string v_commission_staff_name { get; set; }
        
        public string v_commission_staff_no { get; set; }
        
        public string v_salesman_name { get; set; }
        
        public string v_mem_no { get; set; }
        
        public string v_mem_name { get; set; }
        
        public string v_mem_card { get; set; }
        
        /// <summary>
        /// The members below are strings, so any formatting or rounding has to happen before
        /// assignment; this class keeps the text exactly as given.
        /// </summary>
        public string YouHuiMoney { get; set; }
        
        public string SsMoney { get; set; }
        
        public string MoLingMoney { get; set; }
        
        public string ZhaoLingMoney { get; set; }
        
        public string CheckoutTime { get; set; }
        
        public string RoomMoney { get; set; }
        
        public string JsMoney { get; set; }
        
        public string FwMoney { get; set; }
        
        public string ZjMoney { get; set; }
        
        public string ZjxfMoney { get; set; }
        
        public string QcczMoney { get; set; }
        
        public string Jfsc { get; set; }
        
        public string Ztsc {
            get; set;
        }
    }
}

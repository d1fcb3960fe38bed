namespace VeltaVia.Modules.RulesManager
{
    /// <summary>
    /// 账单时间结构
    /// </summary>
    public class DataGridTimeSetting : ViewModel.ViewModelBase
    {
        /// <summary>
        /// Only BillData raises change notification; the other properties use plain setters, so a
        /// bound grid does not refresh when they are changed from code after binding.
        /// </summary>
        private string _tiemName;
        /// <summary>
        /// 时间
        /// </summary>
        public string tiemName { get { return _tiemName; } set { _tiemName = value; } }

        private string _HourString;
        /// <summary>
        /// 时长
        /// </summary>
        public string strHour { get { return _HourString; } set { _HourString = value; } }
        /// <summary>
        /// 加时赠送
        /// </summary>
        public int jfsc { get; set; }
        /// <summary>
        /// 时账
        /// </summary>
        public decimal RoomMoney { get; set; }
        /// <summary>
        /// 小费
        /// </summary>
        public decimal SSFWFMoney { get; set; }
		    //打折房费
        public decimal SSRoomMoney { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal FWFMoney { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal PLMoney { get; set; }
        /// <summary>
        /// 时账房号
        /// </summary>
        public string strRoomNo { get; set; }
        /// <summary>
        /// 账单编号
        /// </summary>
        public string strBillNo { get; set; }
        /// <summary>
        /// 营业点名字
        /// </summary>
        public string strMarketName { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 账单
        /// </summary>
        private GarviTro.bill_order_data _BillData;
        /// <summary>
        /// 账单数据
        /// </summary>
        public GarviTro.bill_order_data BillData
        {
            // No equality check in the setter, so reassigning the same bill still raises the
            // event.
            get { return _BillData; }
            set
            {
                // Assigns the field before raising the event, so bindings that re-read BillData on
                // notification get the new bill.
                _BillData = value;
                OnPropertyChanged("BillData");
            }
        }
        /// <summary>
        /// Starts with an empty bill rather than null, so a bound grid cell or code reading
        /// BillData before any assignment gets a bill object instead of a null reference.
        /// </summary>
        public DataGridTimeSetting()
        {
            _BillData = new GarviTro.bill_order_data();
        }
    }
}

/*
 * Holds one grid row of order data: the order header and item objects, plus display fields for
 * salesman, status, totals, room, payment method and member name. Every setter stores its value,
 * then calls the inherited OnPropertyChanged with the property name as a string literal. No setter
 * checks whether the value changed, so assigning the same value again still makes the call.
 */
using System.Runtime.CompilerServices;
using GarviTro;

namespace ElmeVia.Models.Model
{
    public class DataGridSetting : VallaNia.Models.Model.ViewModelBase
    {
        /// <summary>
        /// 订单主信息
        /// </summary>
        private bill_order_data _BillData;
        /// <summary>
        /// BillData and BillItems keep whatever object reference is assigned. Only replacing the
        /// whole object goes through these setters; changing a member inside that object does not.
        /// </summary>
        public bill_order_data BillData
        {
            get { return _BillData; }
            set { _BillData = value; OnPropertyChanged("BillData"); }
        }
        /// <summary>
        /// 订单详情信息
        /// </summary>
        private bill_order_item _BillItems;
        public bill_order_item BillItems
        {
            get { return _BillItems; }
            set { _BillItems = value;OnPropertyChanged("BillItems"); }
        }
        
        /// <summary>
        /// 销售员姓名
        /// </summary>
        private string _v_salesman_name;
        /// <summary>
        /// The property keeps its lowercase underscore spelling. If it is renamed, the literal
        /// passed to OnPropertyChanged must be changed to match exactly.
        /// </summary>
        public  string v_salesman_name
        {
            get { return _v_salesman_name; }
            set { _v_salesman_name = value; OnPropertyChanged("v_salesman_name"); }
        }
        private string _Status;
        /// <summary>
        /// 账单状态
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }
        /// <summary>
        /// TotalMoney, ZhekouMoney and TotalAmount are separate decimals that start at zero.
        /// Nothing here derives one from another, so the code that fills the row must set each one.
        /// </summary>
        private decimal  _TotalMoney;
        /// <summary>
        /// 消费总计
        /// </summary>
        public decimal TotalMoney
        {
            get { return _TotalMoney; }
            set { _TotalMoney = value; OnPropertyChanged("TotalMoney"); }
        }

        private decimal _ZhekouMoney;
        /// <summary>
        /// 优惠总计
        /// </summary>
        public decimal ZhekouMoney
        {
            get { return _ZhekouMoney; }
            set { _ZhekouMoney = value; OnPropertyChanged("ZhekouMoney"); }
        }
        /// <summary>
        /// 房间号
        /// </summary>
        private string _RoomNo;
        public string RoomNo
        {
            get { return _RoomNo; }
            set { _RoomNo = value; OnPropertyChanged("RoomNo"); }
        }
        /// <summary>
        /// 付款方式
        /// 现金,微信,支付宝
        /// </summary>
        private string _PayMentStyle;
        public string PayMentStyle
        {
            get { return _PayMentStyle; }
            set { _PayMentStyle = value; OnPropertyChanged("PayMentStyle"); }
        }
        
        private string _No;
        /// <summary>
        /// No and Fkime work like the other string fields: each is null until set.
        /// </summary>
        public string No
        {
            get { return _No; }
            set { _No = value; OnPropertyChanged("No"); }
        }
        /// <summary>
        /// 会员姓名
        /// </summary>
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// 待付金额
        /// </summary>
        private decimal _TotalAmount;
        public decimal TotalAmount
        {
            get { return _TotalAmount; }
            set { _TotalAmount = value; OnPropertyChanged("TotalAmount"); }
        }
        /// <summary>
        /// 消费次数
        /// </summary>
        private int _OrderAmount;
        /// <summary>
        /// OrderAmount is an int count that starts at zero.
        /// </summary>
        public int OrderAmount
        {
            get { return _OrderAmount; }
            set { _OrderAmount = value; OnPropertyChanged("OrderAmount"); }
        }
        private string _Fkime;
        public string Fkime
        {
            get { return _Fkime; }
            set { _Fkime = value; OnPropertyChanged("Fkime"); }
        }
    }
}

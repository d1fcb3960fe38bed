/*
 * Holds one order's display values as settable properties: a reference to an order record and one
 * to an order item, plus status, totals, discount, room number, payment method, code, name,
 * quantity and registrant. Each setter first stores the new value in its backing field and then
 * calls the inherited OnPropertyChanged with that property's name, so a listener reading the
 * property sees the updated value. No property depends on another, and nothing here computes
 * totals or discounts, so callers must set each value themselves.
 */
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Modules.RoomManager
{
    public class DataGridSetting:ViewModelBase
    {
        /// <summary>
        /// 订单基本信息
        /// </summary>
        private bill_order_data billData;

        public bill_order_data BillData
        {
            get { return billData; }
            // The notification fires on every assignment, including when the same value or null is
            // assigned again. The string passed must match the property name exactly, or listeners
            // keyed on the name will not pick up the change.
            set { billData = value; OnPropertyChanged("BillData"); }
        }
        /// <summary>
        /// 订单下的订单详情信息
        /// </summary>
        private bill_order_item billItems;

        public bill_order_item BillItems
        {
            get { return billItems; }
            set { billItems = value; OnPropertyChanged("BillItems"); }
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        private string status;

        public string Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged("Status"); }
        }
        /// <summary>
        /// 订单总金额
        /// </summary>
        private decimal total_money;

        public decimal TotalMoney
        {
            get { return total_money; }
            set { total_money = value; OnPropertyChanged("TotalMoney"); }
        }
        /// <summary>
        /// 折扣金额
        /// </summary>
        private decimal zhekou_money;

        public decimal ZhekouMoney
        {
            get { return zhekou_money; }
            // Setting the discount leaves TotalMoney unchanged; the two amounts are stored
            // independently.
            set { zhekou_money = value; OnPropertyChanged("ZhekouMoney"); }
        }
        /// <summary>
        /// 房间编号
        /// </summary>
        private string code;

        /// <summary>
        /// The backing field is named code, but it is exposed and announced as RoomNo.
        /// </summary>
        public string RoomNo
        {
            get { return code; }
            set { code = value; OnPropertyChanged("RoomNo"); }
        }
        /// <summary>
        /// 支付方式
        /// </summary>
        private string payment_style;

        public string PayMentStyle
        {
            get { return payment_style; }
            set { payment_style = value; OnPropertyChanged("PayMentStyle"); }
        }
        /// <summary>
        /// 编号
        /// </summary>
        private string no;

        public string No
        {
            get { return no; }
            set { no = value; OnPropertyChanged("No"); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// 总金额
        /// </summary>
        private decimal total_amount;

        public decimal TotalAmount
        {
            get { return total_amount; }
            set { total_amount = value; OnPropertyChanged("TotalAmount"); }
        }
        /// <summary>
        /// 订单数量
        /// </summary>
        private int amount;

        /// <summary>
        /// This property is backed by the field amount and is an integer count, separate from
        /// TotalAmount, which holds a decimal money value.
        /// </summary>
        public int OrderAmount
        {
            get { return amount; }
            set { amount = value; OnPropertyChanged("OrderAmount"); }
        }
        private string _fk_ime;

        /// <summary>
        /// 登记人
        /// </summary>
        public string Fkime
        {
            get { return _fk_ime; }
            // The notification uses the property name Fkime exactly as declared.
            set { _fk_ime = value; OnPropertyChanged("Fkime"); }
        }


    }
}

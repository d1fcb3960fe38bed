/*
 * Holds one selected sale or return line, together with its discount state, for binding. Price,
 * Quantity, Discount, IsDiscount and AfterDiscountPrice are each stored independently and
 * announced through OnPropertyChanged from ViewModelBase. Nothing here derives the after-discount
 * price from the other values. Guid and Type are exceptions to full notification: guid and Type
 * are public fields, so callers can write them without raising any event.
 */
using System;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary> 
    /// 选中的明细信息折扣 
    /// </summary> 

    public class SelectItemDiscounts : ViewModelBase
    {
        private int _pk;
        private string _no;
        private string _name;
        /// <summary>
        /// The class does not define what each DisType code means; the value is only stored and
        /// announced.
        /// </summary>
        private int _distype;
        private Decimal _price;
        private Decimal _quantity;
        private Decimal _discount;
        private Boolean _isdiscount;
        private Decimal _afterdiscountprice;
        /// <summary>
        /// The Guid property reads and writes this same public field, so assigning guid directly
        /// changes Guid without notifying listeners.
        /// </summary>
        public string guid;
        /// <summary>
        /// Type has no property wrapper, so changing it raises no notification.
        /// </summary>
        public Int32 Type;//0销售，1退货
        /// <summary> 
        /// 序号 
        /// </summary> 
        public int Pk
        {
            get { return _pk; }
            set
            {
                _pk = value;
                OnPropertyChanged("Pk");
            }
        }
        /// <summary> 
        /// 编号 
        /// </summary> 
        public string No
        {
            get { return _no; }
            set
            {
                _no = value;
                OnPropertyChanged("No");
            }
        }
        /// <summary> 
        /// 名称 
        /// </summary> 
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary> 
        /// 折扣类型 
        /// </summary> 
        public int DisType
        {
            get { return _distype; }
            set
            {
                _distype = value;
                OnPropertyChanged("DisType");
            }
        }
        /// <summary> 
        /// 价格 
        /// </summary> 
        public decimal Price
        {
            get { return _price; }
            set
            {
                _price = value;
                OnPropertyChanged("Price");
            }
        }
        /// <summary> 
        /// 数量 
        /// </summary> 
        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged("Quantity");
            }
        }
        /// <summary> 
        /// 折扣金额 
        /// </summary> 
        public decimal Discount
        {
            get { return _discount; }
            set
            {
                _discount = value;
                OnPropertyChanged("Discount");
            }
        }
        /// <summary> 
        /// 是否折扣 
        /// </summary> 
        public bool IsDiscount
        {
            get { return _isdiscount; }
            set
            {
                _isdiscount = value;
                OnPropertyChanged("IsDiscount");
            }
        }
        /// <summary> 
        /// 折后价格 
        /// </summary> 
        public decimal AfterDiscountPrice
        {
            get { return _afterdiscountprice; }
            set
            {
                // The caller must keep this value consistent. With Price 10 and Discount 2,
                // nothing here sets 8; whatever is assigned is the value that is stored and
                // announced.
                _afterdiscountprice = value;
                OnPropertyChanged("AfterDiscountPrice");
            }
        }
        /// <summary> 
        /// 标识 
        /// </summary> 
        public string Guid
        {
            get { return guid; }
            set
            {
                guid = value;
                OnPropertyChanged("Guid");
            }
        } 
    }
}

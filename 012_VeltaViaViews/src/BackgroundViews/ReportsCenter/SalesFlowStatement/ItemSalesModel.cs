/*
 * Holds one goods row of a sales flow report as properties that can be bound. Each property keeps
 * a private backing field. Its setter stores the new value and then calls the inherited
 * OnPropertyChanged with the property's name. Setters do not compare the old and new values, so
 * assigning the same value still raises a notification. No setter checks ranges or nulls, so any
 * value is accepted as given.
 */
using GarviTro;
using VeltaVia.ViewModel;
using System;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// 商品出售模型
    /// </summary>
    public class ItemSalesModel : ViewModelBase
    {
        /// <summary>
        /// Assigns the two backing fields directly rather than through the properties, so
        /// construction raises no change notification. Decimal fields already default to zero, so
        /// this leaves their values unchanged.
        /// </summary>
        public ItemSalesModel()
        {
            _YjAmount = 0;
            _WjAmount = 0;
        }
        private string _GoodName;
        public string GoodName
        {
            get { return _GoodName; }
            set
            {
                _GoodName = value;
                // The string passed must match the property name exactly. Renaming the property
                // without updating this string would send notifications under the old name.
                OnPropertyChanged("GoodName");
            }
        }


        private string _GoodNo;
        public string GoodNo
        {
            get { return _GoodNo; }
            set
            {
                _GoodNo = value;
                OnPropertyChanged("GoodNo");
            }
        }

        private decimal _GoodPrice;
        public decimal GoodPrice
        {
            get { return _GoodPrice; }
            set
            {
                _GoodPrice = value;
                OnPropertyChanged("GoodPrice");
            }
        }

        private int _Type;
        public int Type
        {
            get { return _Type; }
            set {
                // Type and Status accept any int; nothing here limits them to particular codes.
                _Type = value;
                OnPropertyChanged("Type");
            }
        }
        private int _Status;
        public int Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }
        private decimal _YjAmount;
        public decimal YjAmount
        {
            get { return _YjAmount; }
            set
            {
                _YjAmount = value;
                OnPropertyChanged("YjAmount");
            }
        }

        private decimal _WjAmount;
        public decimal WjAmount
        {
            get { return _WjAmount; }
            set
            {
                _WjAmount = value;
                OnPropertyChanged("WjAmount");
            }
        }

        /// <summary>
        /// Unlike the other amounts, Amount is a string, so it keeps whatever text is assigned and
        /// no numeric parsing or formatting happens here.
        /// </summary>
        private string _Amount;
        public string Amount
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                OnPropertyChanged("Amount");
            }
        }
        private decimal _YsMoney;
        public decimal YsMoney
        {
            get { return _YsMoney; }
            set
            {
                _YsMoney = value;
                OnPropertyChanged("YsMoney");
            }
        }

        private decimal _YmMoney;
        public decimal YmMoney
        {
            get { return _YmMoney; }
            set
            {
                _YmMoney = value;
                OnPropertyChanged("YmMoney");
            }
        }
        private decimal _SsMoney;
        public decimal SsMoney
        {
            get { return _SsMoney; }
            set
            {
                _SsMoney = value;
                OnPropertyChanged("SsMoney");
            }
        }
    }
}

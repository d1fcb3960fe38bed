/*
 * A bindable row for one order item in a return list. It holds a check flag, returned amount and
 * money values, a display string and the underlying bill_order_item. Every setter raises a change
 * notification with its property name, even when the value is unchanged, so bound views refresh.
 * No field is derived from another here, so callers must keep the amounts, money and string
 * consistent.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout
{
    public class OrderItemModel:ViewModelBase
    {
        private bool _IsChecked = false;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; OnPropertyChanged("IsChecked"); }
        }

        private decimal _ReturnGoodsAmount = 0;
        public decimal ReturnGoodsAmount
        {
            get { return _ReturnGoodsAmount; }
            set { _ReturnGoodsAmount = value; OnPropertyChanged("ReturnGoodsAmount"); }
        }

        private decimal _ReturnGoodsMoney = 0;
        public decimal ReturnGoodsMoney
        {
            get { return _ReturnGoodsMoney; }
            set { _ReturnGoodsMoney = value; OnPropertyChanged("ReturnGoodsMoney"); }
        }

        private decimal _ShiShouGoodsMoney = 0;
        public decimal ShiShouGoodsMoney
        {
            get { return _ShiShouGoodsMoney; }
            set { _ShiShouGoodsMoney = value; OnPropertyChanged("ShiShouGoodsMoney"); }
        }

        private string _ReturnGoodsMoneyStr;
        public string ReturnGoodsMoneyStr
        {
            get { return _ReturnGoodsMoneyStr; }
            set { _ReturnGoodsMoneyStr = value; OnPropertyChanged("ReturnGoodsMoneyStr"); }
        }

        /// <summary>
        /// Holds the source order item record; replacing it notifies bindings, but editing its
        /// members through this reference does not.
        /// </summary>
        private bill_order_item _BillOrderItemModel;
        public bill_order_item BillOrderItemModel
        {
            get { return _BillOrderItemModel; }
            set { _BillOrderItemModel = value; OnPropertyChanged("BillOrderItemModel"); }
        }
    }
}

/*
 * Holds one row of per-category figures: a base_goods_type reference plus eight decimal values.
 * Each is exposed as a property whose setter stores the value and then calls the inherited
 * OnPropertyChanged with that property's name. No totals are computed and nothing is validated
 * here; callers set every value.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    public class DataGridCategorySell : ViewModelBase
    {
        private base_goods_type _GoodsType;
        private decimal _XSCount;
        private decimal _XSMoney;
        private decimal _THCount;
        private decimal _THMoney;
        private decimal _JMCount;
        private decimal _ZSCount;
        private decimal _SXCount;
        private decimal _SXMoney;
        /// <summary>
        /// A new row starts with all eight decimals at 0 and GoodsType null until a caller assigns
        /// them.
        /// </summary>
        public DataGridCategorySell()
        {
        }
        public base_goods_type GoodsType
        {
            get { return _GoodsType; }
            // Every assignment raises the notification, even when the value is unchanged. Each
            // string literal must match its property name exactly, so renaming a property means
            // updating its string too.
            set { _GoodsType = value; OnPropertyChanged("GoodsType"); }
        }
        public decimal XSCount
        {
            get { return _XSCount; }
            set { _XSCount = value; OnPropertyChanged("XSCount"); }
        }
        public decimal XSMoney
        {
            get { return _XSMoney; }
            set { _XSMoney = value; OnPropertyChanged("XSMoney"); }
        }
        public decimal THCount
        {
            get { return _THCount; }
            set { _THCount = value; OnPropertyChanged("THCount"); }
        }
        public decimal THMoney
        {
            get { return _THMoney; }
            set { _THMoney = value; OnPropertyChanged("THMoney"); }
        }
        public decimal JMCount
        {
            get { return _JMCount; }
            set { _JMCount = value; OnPropertyChanged("JMCount"); }
        }
        public decimal ZSCount
        {
            get { return _ZSCount; }
            set { _ZSCount = value; OnPropertyChanged("ZSCount"); }
        }
        public decimal SXCount
        {
            get { return _SXCount; }
            set { _SXCount = value; OnPropertyChanged("SXCount"); }
        }
        public decimal SXMoney
        {
            get { return _SXMoney; }
            set { _SXMoney = value; OnPropertyChanged("SXMoney"); }
        }
    }
}

/*
 * Holds one row of the goods gross-margin report as a bindable object. Each property stores its
 * value in its own backing field and then raises a property-changed notification, through
 * ViewModelBase.OnPropertyChanged, naming that property. No property computes or validates
 * anything. GoodsSellMarginWindow derives the cost, margin and margin-percentage figures and
 * assigns them to the row together with the source BillOrderItem. Setters notify even when the new
 * value equals the old one, and the three bool query flags start out false.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// 销售统计单项对象
    /// </summary>
    public class DataGridGoodsSellMargin : ViewModelBase
    {
        /// <summary>
        /// 单品统计对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataGridGoodsSellMargin()
        {
            // Bool fields already default to false, so these three assignments leave the state
            // exactly as the defaults would; they only make the starting value of each flag
            // explicit.
            _isModify = false;
            _isClick = false;
            _isTwoClick = false;
        }



        /// <summary>
        /// 订单详情
        /// </summary>
        public bill_order_item BillOrderItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _BillOrderItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The row keeps a reference to the bill_order_item it was built from, so fields
                // not copied into the row's own properties can still be reached through it.
                _BillOrderItem = value;
                // The string must match the property name exactly; a misspelling raises no error,
                // but bindings to BillOrderItem would then silently stop refreshing.
                this.OnPropertyChanged("BillOrderItem");
            }
        }
        private bill_order_item _BillOrderItem;


        /// <summary>
        /// 订单循环
        /// </summary>
        public List<bill_order_item> BillOrderItemList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _BillOrderItemList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only replacing the whole list raises a notification; adding to or removing from
                // the same List instance does not, because List<T> has no change events.
                _BillOrderItemList = value;
                this.OnPropertyChanged("BillOrderItemList");
            }
        }
        private List<bill_order_item> _BillOrderItemList;


        /// <summary>
        /// 商品编码
        /// </summary>
        public string StrNo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strNo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _strNo = value;
                this.OnPropertyChanged("StrNo");
            }
        }
        private string _strNo;


        /// <summary>
        /// 商品名称
        /// </summary>
        public string StrName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _strName = value;
                this.OnPropertyChanged("StrName");
            }
        }
        private string _strName;


        /// <summary>
        /// 助记码
        /// </summary>
        public string Assistantcode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _assistantcode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _assistantcode = value;
                this.OnPropertyChanged("Assistantcode");
            }
        }
        private string _assistantcode;


        /// <summary>
        /// 规格
        /// </summary>
        public string Specs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strSpecs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _strSpecs = value;
                this.OnPropertyChanged("Specs");
            }
        }
        private string _strSpecs;

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _strCount = value;
                // The backing field _strCount holds a decimal quantity despite its prefix, so
                // fractional amounts are kept as-is.
                this.OnPropertyChanged("Amount");
            }
        }
        private decimal _strCount;


        /// <summary>
        /// 售价金额
        /// </summary>
        public decimal SXAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strSXAuomnt; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // SXAmount and Totalmoney are separate fields with the same description; setting
                // one does not update the other.
                _strSXAuomnt = value;
                this.OnPropertyChanged("SXAmount");
            }
        }
        private decimal _strSXAuomnt;

        /// <summary>
        /// 具体金额
        /// </summary>
        public decimal JMAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strJMAmount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _strJMAmount = value;
                this.OnPropertyChanged("JMAmount");
            }
        }
        private decimal _strJMAmount;

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _unitName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _unitName = value;
                this.OnPropertyChanged("UnitName");
            }
        }
        private string _unitName;


        /// <summary>
        /// 中西药名称
        /// </summary>
        public string TypeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _typeName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _typeName = value;
                this.OnPropertyChanged("TypeName");
            }
        }
        private string _typeName;


        /// <summary>
        /// 进价金额
        /// </summary>
        public decimal PurchasePrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _decpurchasePrice; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // LoadDatas stores the extended cost here, unit purchase price times quantity, not
                // a unit price: a price of 8 and an amount of 10 gives 80.
                _decpurchasePrice = value;
                this.OnPropertyChanged("PurchasePrice");
            }
        }
        private decimal _decpurchasePrice;


        /// <summary>
        /// 售价金额
        /// </summary>
        public decimal Totalmoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Totalmoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting this does not recompute GrossMargin or GrossProfitMargin; those are
                // assigned independently by the code that builds the row.
                _Totalmoney = value;
                this.OnPropertyChanged("Totalmoney");
            }
        }
        private decimal _Totalmoney;


        /// <summary>
        /// 毛利
        /// </summary>
        public decimal GrossMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _grossMargin; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Margin is sale total minus extended cost: a total of 120 and a cost of 80 gives
                // 40. A sale below cost makes it negative.
                _grossMargin = value;
                this.OnPropertyChanged("GrossMargin");
            }
        }
        private decimal _grossMargin;


        /// <summary>
        /// 毛利率
        /// </summary>
        public decimal GrossProfitMargin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _grossProfitMargin; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value is a percentage on a 0–100 scale, not a fraction. For example, 40 /
                // 120 * 100 gives 33.33…, kept unrounded as a decimal. It is 0 when the sale total
                // is zero, and it is negative when the margin is.
                _grossProfitMargin = value;
                this.OnPropertyChanged("GrossProfitMargin");
            }
        }
        private decimal _grossProfitMargin;


        /// <summary>
        /// 是否是第一次查询
        /// </summary>
        public bool IsModify
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isModify; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Like IsClick and IsTwoClick, this flag only stores and announces its value; the
                // row applies no logic of its own on it.
                _isModify = value;
                this.OnPropertyChanged("IsModify");
            }
        }
        private bool _isModify;

        /// <summary>
        /// 点击查询按钮一次
        /// </summary>
        public bool IsClick
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isClick; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isClick = value;
                this.OnPropertyChanged("IsClick");
            }
        }
        private bool _isClick;

        /// <summary>
        /// 第二次查询
        /// </summary>
        public bool IsTwoClick
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isTwoClick; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isTwoClick = value;
                this.OnPropertyChanged("IsTwoClick");
            }
        }
        private bool _isTwoClick;


        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal YingShouMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _YingShouMoney; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Stored independently of Totalmoney and SXAmount; no relation between them is
                // enforced here.
                _YingShouMoney = value;
                this.OnPropertyChanged("YingShouMoney");
            }
        }
        private decimal _YingShouMoney;
    }
}

/*
 * Holds one row of a report as bindable state: item identity text, money figures as decimals with
 * separate string twins, purchase price, totals, margins and three edit/click flags, plus the bill
 * item and the bill item list it came from. Most setters store the value and then call the
 * inherited OnPropertyChanged with a literal name, so the view hears of changes one property at a
 * time. The string twins are the exception, since their setters only store the text. Nothing here
 * derives one value from another. Whoever fills the model must set each decimal, its string twin,
 * the totals and the margins so that they agree.
 */
using GarviTro;
using System.Collections.Generic;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{  
    /// <summary>
    /// 最优自由报表数据信息(nETDataTable.GET_ZYZYBBXX)
    /// </summary>
    public class OptimalFreeReportModel : ViewModelBase
    {
        //是否编辑
        private bool _isModify = false;
        //是否点击
        private bool _isClick = false;
        //是否二次点击
        private bool _isTwoClick = false;
        //单条数据信息
        private bill_order_item _billOrderItem;
        //结账项目单集合
        private List<bill_order_item> _billOrderItemList;
        //商品编号
        private string _strNo;
        //商品名称
        private string _strName;
        //助记码
        private string _assistantcode;
        //规格型号
        private string _specs;
        //金额
        private decimal _amount;
        //string金额
        private string _strAmount;
        //实销金额
        private decimal _sxAmount;
        //string金额
        private string _strSxAmount;
        //减免金额
        private decimal _jmAmount;
        //string金额
        private string _strJmAmount;
        //单位名称
        private string _unitName;
        //类型系列
        private string _typeName;
        //进价
        private decimal _purchasePrice;
        //string进价
        private string _strPurchasePrice;
        //合计金额 
        private decimal _totalmoney;
        //毛利
        private decimal _grossMargin;
        //strgrossMargin
        private string _strGrossMargin;
        //毛利率
        private decimal _grossProfitMargin;
        //应收金额
        private decimal _yingshouMoney;
        /// <summary>
        /// 单条数据信息的属性
        /// </summary>
        public bill_order_item BillOrderItem
        {
            get { return _billOrderItem; }
            set
            {
                _billOrderItem = value;
                // The literal must match the property name exactly, or a binding on BillOrderItem
                // gets no update. The notice fires even when the same item is assigned again.
                OnPropertyChanged("BillOrderItem");
            }
        }
        /// <summary>
        /// 结账项目单集合属性
        /// </summary>
        public List<bill_order_item> BillOrderItemList
        {
            get { return _billOrderItemList; }
            set
            {
                // Stores the caller's list reference, so a later Add or Remove on that list
                // changes what this property returns without any notice. Only assigning a new list
                // raises one.
                _billOrderItemList = value;
                OnPropertyChanged("BillOrderItemList");
            }
        }

        /// <summary>
        /// 商品编号属性
        /// </summary>
        public string StrNo
        {
            get { return _strNo; }
            set
            {
                _strNo = value;
                OnPropertyChanged("StrNo");
            }
        }
        /// <summary>
        /// 商品名称属性
        /// </summary>
        public string StrName
        {
            get { return _strName; }
            set
            {
                _strName = value;
                OnPropertyChanged("StrName");
            }
        }
        /// <summary>
        /// 助记码属性
        /// </summary>
        public string Assistantcode
        {
            get { return _assistantcode; }
            set
            {
                _assistantcode = value;
                OnPropertyChanged("Assistantcode");
            }
        }
        /// <summary>
        /// 规格型号属性
        /// </summary>
        public string Specs
        {
            get { return _specs; }
            set
            {
                _specs = value;
                OnPropertyChanged("Specs");
            }
        }
        /// <summary>
        /// 金额属性
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                // Amount and strAmount are stored separately. Setting Amount to 150.5 leaves
                // strAmount unchanged, so the two can disagree until the caller sets both.
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }
        /// <summary>
        /// strAmount属性
        /// </summary>
        public string strAmount
        {
            get { return _strAmount; }
            set
            {
                // Unlike Amount, this setter raises no OnPropertyChanged, so a view bound to
                // strAmount keeps showing the old text after it changes.
                _strAmount = value;
            }
        }
        /// <summary>
        /// 实销属性
        /// </summary>
        public decimal SXAmount
        {
            get { return _sxAmount; }
            set
            {
                // SXAmount is stored as given and is not computed from Amount or JMAmount.
                _sxAmount = value;
                OnPropertyChanged("SXAmount");
            }
        }
        /// <summary>
        /// strSxAmount属性
        /// </summary>
        public string strSxAmount
        {
            get { return _strSxAmount; }
            set
            {
                // Like strAmount, this stores the text with no change notice, and SXAmount is not
                // updated from it.
                _strSxAmount = value;
            }
        }

        /// <summary>
        /// 减免属性
        /// </summary>
        public decimal JMAmount
        {
            get { return _jmAmount; }
            set
            {
                // JMAmount is a plain stored figure. Nothing here subtracts it from Amount to
                // produce SXAmount.
                _jmAmount = value;
                OnPropertyChanged("JMAmount");
            }
        }
        /// <summary>
        /// strJMAmount属性
        /// </summary>
        public string strJMAmount
        {
            get { return _strJmAmount; }
            set
            {
                // Stores the text only, with no notice and no parsing into JMAmount.
                _strJmAmount = value;
            }
        }
        /// <summary>
        /// 单位名称属性
        /// </summary>
        public string UnitName
        {
            get { return _unitName; }
            set
            {
                _unitName = value;
                OnPropertyChanged("UnitName");
            }
        }
        /// <summary>
        /// 类型系列属性
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
            set
            {
                _typeName = value;
                OnPropertyChanged("TypeName");
            }
        }

        /// <summary>
        /// 进价属性
        /// </summary>
        public decimal PurchasePrice
        {
            get { return _purchasePrice; }
            set
            {
                // PurchasePrice is independent of GrossMargin. Changing it here does not recompute
                // the margin.
                _purchasePrice = value;
                OnPropertyChanged("PurchasePrice");
            }
        }
        /// <summary>
        /// strPurchasePrice属性
        /// </summary>
        public string strPurchasePrice
        {
            get { return _strPurchasePrice; }
            set
            {
                // Same pattern as the other string twins: the value is stored with no notice and
                // no link to PurchasePrice.
                _strPurchasePrice = value;
            }
        }
        /// <summary>
        /// 合计金额属性 
        /// </summary>
        public decimal Totalmoney
        {
            get { return _totalmoney; }
            set
            {
                // Totalmoney is a plain stored figure. Nothing in this class sums the amount
                // fields into it.
                _totalmoney = value;
                OnPropertyChanged("Totalmoney");
            }
        }
        /// <summary>
        /// 毛利属性
        /// </summary>
        public decimal GrossMargin
        {
            get { return _grossMargin; }
            set
            {
                // GrossMargin is not derived from the price fields. With PurchasePrice 8 and
                // Amount 10, GrossMargin stays 0 until the caller stores 2.
                _grossMargin = value;
                OnPropertyChanged("GrossMargin");
            }
        }
        /// <summary>
        /// strGrossMargin属性
        /// </summary>
        public string strGrossMargin
        {
            get { return _strGrossMargin; }
            set
            {
                // Raises no change notice, unlike GrossMargin, so bound text will not refresh from
                // this setter.
                _strGrossMargin = value;
            }
        }
        /// <summary>
        /// 毛利率属性
        /// </summary>
        public decimal GrossProfitMargin
        {
            get { return _grossProfitMargin; }
            set
            {
                // GrossProfitMargin is independent of GrossMargin and Totalmoney. Its scale is
                // whatever the caller stores.
                _grossProfitMargin = value;
                OnPropertyChanged("GrossProfitMargin");
            }
        }
        /// <summary>
        /// 是否编辑属性
        /// </summary>
        public bool IsModify
        {
            get { return _isModify; }
            set
            {
                // Starts false from the field initializer and changes only through this setter.
                _isModify = value;
                OnPropertyChanged("IsModify");
            }
        }
        /// <summary>
        /// 是否点击属性
        /// </summary>
        public bool IsClick
        {
            get { return _isClick; }
            set
            {
                // IsClick and IsTwoClick are separate flags. Setting one does not set or clear the
                // other.
                _isClick = value;
                OnPropertyChanged("IsClick");
            }
        }
        /// <summary>
        /// 是否二次点击属性
        /// </summary>
        public bool IsTwoClick
        {
            get { return _isTwoClick; }
            set
            {
                // Also starts false. The caller decides when a second click turns it on and when
                // to reset it.
                _isTwoClick = value;
                OnPropertyChanged("IsTwoClick");
            }
        }
        /// <summary>
        /// 应收金额属性
        /// </summary>
        public decimal YingShouMoney
        {
            get { return _yingshouMoney; }
            set
            {
                // Starts at 0 and, like the other totals, is set by the caller rather than derived
                // here.
                _yingshouMoney = value;
                OnPropertyChanged("YingShouMoney");
            }
        }
    }
}

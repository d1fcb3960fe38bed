/*
 * Holds one member-report row as a bindable object: a member record, an operation record, and
 * separate money totals, counts and display strings that a view can bind to. Each setter stores
 * the value in its backing field and then raises OnPropertyChanged from ViewModelBase with the
 * property's name, so bound controls refresh. No property is computed from another, so whoever
 * fills the object must keep the amounts and counts consistent. The constructor seeds the member
 * record and the recharge time before any binding attaches.
 */
using System;
using System.Windows;
using GarviTro;
using VeltaVia.Common;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// model对接层
    /// </summary>
    public class MemberModelList : ViewModelBase
    {
        #region 类属性
        /// <summary>
        /// Only the constructor writes backing fields directly; elsewhere go through the
        /// properties, or bound views will not see the change.
        /// </summary>
        private mem_data _MemberModel;
        /// <summary>
        /// 会员数据类
        /// </summary>
        public mem_data MemberModel
        {
            get { return _MemberModel; }
            // Notification fires on every assignment, even when the new value equals the old one.
            // The string passed must match the property name exactly, so renaming a property means
            // renaming this literal too, or its bindings stop updating.
            set { _MemberModel = value; OnPropertyChanged("MemberModel"); }
        }

        /// <summary>
        /// Starts as null, unlike the member record, so bindings into its members show nothing
        /// until a caller assigns one.
        /// </summary>
        private mem_manage_operation _MemberOperationModel;
        /// <summary>
        /// 会员操作类
        /// </summary>
        public mem_manage_operation MemberOperationModel
        {
            get { return _MemberOperationModel; }
            set { _MemberOperationModel = value; OnPropertyChanged("MemberOperationModel"); }
        }

        private decimal _ActualAmount;
        /// <summary>
        /// 实际金额
        /// </summary>
        public decimal ActualAmount
        {
            get { return _ActualAmount; }
            set { _ActualAmount = value; OnPropertyChanged("ActualAmount"); }
        }

        private decimal _GiftAmount;
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal GiftAmount
        {
            get { return _GiftAmount; }
            set { _GiftAmount = value; OnPropertyChanged("GiftAmount"); }
        }

        /// <summary>
        /// Not derived from ActualAmount and GiftAmount here; for example, setting 100 actual and
        /// 20 gift leaves this at 0 until a caller sets 120 itself.
        /// </summary>
        private decimal _TotalAmount;
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount
        {
            get { return _TotalAmount; }
            set { _TotalAmount = value; OnPropertyChanged("TotalAmount"); }
        }

        private decimal _ConsumptionAmount;
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumptionAmount
        {
            get { return _ConsumptionAmount; }
            set { _ConsumptionAmount = value; OnPropertyChanged("ConsumptionAmount"); }
        }

        /// <summary>
        /// Counts are plain int values with no range checks, so a negative or overflowing count is
        /// stored as given.
        /// </summary>
        private int _ChongZhiTime;
        /// <summary>
        /// 充值次数
        /// </summary>
        public int ChongZhiTime
        {
            get { return _ChongZhiTime; }
            set { _ChongZhiTime = value; OnPropertyChanged("ChongZhiTime"); }
        }

        private decimal _ChongZhiMoney;
        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal ChongZhiMoney
        {
            get { return _ChongZhiMoney; }
            set { _ChongZhiMoney = value; OnPropertyChanged("ChongZhiMoney"); }
        }

        private int _ConsumptionTime;
        /// <summary>
        /// 消费次数
        /// </summary>
        public int ConsumptionTime
        {
            get { return _ConsumptionTime; }
            set { _ConsumptionTime = value; OnPropertyChanged("ConsumptionTime"); }
        }

        private int _CongCiTime;
        /// <summary>
        /// 充值赠送次数
        /// </summary>
        public int CongCiTime
        {
            get { return _CongCiTime; }
            set { _CongCiTime = value; OnPropertyChanged("CongCiTime"); }
        }

        private decimal _CongCiMoney;
        /// <summary>
        /// 充值赠送金额
        /// </summary>
        public decimal CongCiMoney
        {
            get { return _CongCiMoney; }
            set { _CongCiMoney = value; OnPropertyChanged("CongCiMoney"); }
        }

        private int _ConsumptionCongCiTime;
        /// <summary>
        /// 消费赠送次数
        /// </summary>
        public int ConsumptionCongCiTime
        {
            get { return _ConsumptionCongCiTime; }
            set { _ConsumptionCongCiTime = value; OnPropertyChanged("ConsumptionCongCiTime"); }
        }

        private int _CongHongTime;
        /// <summary>
        /// 充值赠送红包次数
        /// </summary>
        public int CongHongTime
        {
            get { return _CongHongTime; }
            set { _CongHongTime = value; OnPropertyChanged("CongHongTime"); }
        }

        private decimal _CongHongMoney;
        /// <summary>
        /// 充值赠送红包
        /// </summary>
        public decimal CongHongMoney
        {
            get { return _CongHongMoney; }
            set { _CongHongMoney = value; OnPropertyChanged("CongHongMoney"); }
        }

        private string _StrMark;
        /// <summary>
        /// 备注
        /// </summary>
        public string StrMark
        {
            get { return _StrMark; }
            set { _StrMark = value; OnPropertyChanged("StrMark"); }
        }

        /// <summary>
        /// Balance and original amount are kept as strings, so any formatting happens before
        /// assignment and nothing here parses or validates them.
        /// </summary>
        private string _StrBalance;
        /// <summary>
        /// 余额
        /// </summary>
        public string StrBalance
        {
            get { return _StrBalance; }
            set
            {
                _StrBalance = value;
                OnPropertyChanged("StrBalance");
            }
        }

        private string _StrOriginalAmount;
        /// <summary>
        /// 原始金额
        /// </summary>
        public string StrOriginalAmount
        {
            get { return _StrOriginalAmount; }
            set
            {
                _StrOriginalAmount = value;
                OnPropertyChanged("StrOriginalAmount");
            }
        }

        private DateTime _czDateTime;
        /// <summary>
        /// 充值时间
        /// </summary>
        public DateTime CzDateTime
        {
            get { return _czDateTime; }
            set { _czDateTime = value; OnPropertyChanged("CzDateTime"); }
        }

        private string _typeName;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; OnPropertyChanged("TypeName"); }
        }

        private string _vOperatorName;
        /// <summary>
        /// 操作员名称
        /// </summary>
        public string VOperatorName
        {
            get { return _vOperatorName; }
            set { _vOperatorName = value; OnPropertyChanged("VOperatorName"); }
        }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberModelList()
        {
            // Creating the member record here means code and bindings that read MemberModel get an
            // object instead of null until a caller replaces it.
            _MemberModel = new mem_data();
            // Local time is read once at construction and does not track later time, so a caller
            // wanting a specific recharge time must set CzDateTime. Assigning the fields directly
            // skips notification, which is harmless because nothing has subscribed yet.
            _czDateTime = DateTime.Now;
        }
    }

}

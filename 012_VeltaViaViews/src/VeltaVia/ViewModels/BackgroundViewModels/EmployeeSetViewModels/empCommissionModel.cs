/*
 * Holds values for binding to a view: one staff record, a fixed amount, a rate with a matching
 * amount, a base number and a list of staff records. Each setter stores its value and raises
 * OnPropertyChanged with the property's name so bound controls refresh, except i_base, which
 * raises nothing. The rate and amount getters round the stored value to two places and keep the
 * rounded result.
 */
using System;
using System.Collections.ObjectModel;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels
{
   public class empCommissionModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 员工信息
        /// </summary>
        private emp_staff_info _empMemModel;
        /// <summary>
        /// 员工基础信息
        /// </summary>
        public emp_staff_info empMemModel
        {
            get
            {
                // Null until a caller assigns a record, since the constructor leaves it unset.
                return _empMemModel;
            }
            set
            {
                _empMemModel = value;
                OnPropertyChanged("empMemModel");
            }
        }
        /// <summary>
        /// 固定金额
        /// </summary>
        private decimal _fixedMoney;
        /// <summary>
        /// 固定金额
        /// </summary>
        public decimal fixedMoney
        {
            get
            {
                return this._fixedMoney;
            }
            set
            {
                _fixedMoney = value;
                OnPropertyChanged("fixedMoney");
            }
        }
        /// <summary>
        /// 工资比例金额
        /// </summary>
        private decimal _rateMoney;
        /// <summary>
        /// 工资比例金额
        /// </summary>
        public decimal rateMoney
        {
            get {
                // Math.Round to two digits rounds halves to even, so 2.345 becomes 2.34 and 2.355
                // becomes 2.36; the rounded value overwrites the field without raising a change.
                _rateMoney = Math.Round(_rateMoney, 2);
                return _rateMoney;
            }
            set
            {
                _rateMoney = value;
                OnPropertyChanged("rateMoney");
            }
        }
        /// <summary>
        ///工资比例
        /// </summary>
        private decimal _rate;
        /// <summary>
        /// 工资比例
        /// </summary>
        public decimal rate
        {
            get {
                // Same rounding as the amount, so a rate set to 0.3333 reads back, and stays
                // stored, as 0.33.
                _rate = Math.Round(_rate, 2);
                return _rate;
            }
            set
            {
                _rate = value;
                OnPropertyChanged("rate");
            }
        }
        /// <summary>
        /// 基数
        /// </summary>
        private int _i_base;
        /// <summary>
        /// 基数
        /// </summary>
        public int i_base
        {
            get
            {
                return this._i_base;
            }
            set
            {
                // No change notification here, so a bound view is not refreshed when code changes
                // the base.
                this._i_base = value;
            }
        }
        /// <summary>
        /// 员工信息
        /// </summary>
        private ObservableCollection<emp_staff_info> _Datalists;
        /// <summary>
        /// 员工信息
        /// </summary>
        public ObservableCollection<emp_staff_info> Datalists
        {
            get { return _Datalists; }
            set
            {
                _Datalists = value;
                OnPropertyChanged("Datalists");
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public empCommissionModel()
        {
            // Sets the field directly, so no change is raised at construction; the list starts
            // empty rather than null.
            _Datalists = new ObservableCollection<emp_staff_info>();
        }
        #endregion
    }
}

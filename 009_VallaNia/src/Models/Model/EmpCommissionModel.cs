/*
 * Holds one employee's commission figures for data binding: the staff record, a fixed amount, a
 * consumption amount and ratio, an index, and a list of staff. Every setter except i_base stores
 * the value and then calls OnPropertyChanged with the property's name. There is no equality test,
 * so assigning the current value still notifies. The getters for the consumption amount and ratio
 * round their stored field to two places on each read and keep the rounded value. Nothing here
 * computes one figure from another, so callers set each value themselves.
 */
using System;
using System.Collections.ObjectModel;
using GarviTro;

namespace VallaNia.Models.Model
{

    /// <summary>
    /// 员工提成模型
    /// </summary>
    public class EmpCommissionModel : ViewModelBase
    {
        /// <summary>
        /// 员工模型
        /// </summary>
        private emp_staff_info  _empMemModel;
        /// <summary>
        /// 固定金额
        /// </summary>
        private decimal _fixedMoney;
        /// <summary>
        /// 消耗金额
        /// </summary>
        private decimal _rateMoney;
        /// <summary>
        /// 消耗比例
        /// </summary>
        private decimal _rate;
        /// <summary>
        /// 存储下标
        /// </summary>
        private int _i_base;
        /// <summary>
        /// 列表元素
        /// </summary>
        private ObservableCollection<emp_staff_info> _Datalists;

        /// <summary>
        /// 员工模型
        /// </summary>
        public emp_staff_info empMemModel
        {
            get
            {
                return this._empMemModel;
            }
            set
            {
                this._empMemModel = value;
                this.OnPropertyChanged("empMemModel");
            }
        }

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
                this._fixedMoney = value;
                this.OnPropertyChanged("fixedMoney");
            }
        }

        /// <summary>
        /// 消耗金额
        /// </summary>
        public decimal rateMoney
        {
            get
            {
                // Math.Round with no mode rounds halves to even, so a stored 12.345 reads as 12.34
                // and 12.355 as 12.36. The rounded result is written back to the field without a
                // notification, so the unrounded input is gone after the first read.
                _rateMoney = Math.Round(_rateMoney, 2);
                return this._rateMoney;
            }
            set
            {
                this._rateMoney = value;
                this.OnPropertyChanged("rateMoney");
            }
        }

        /// <summary>
        /// 消耗比例
        /// </summary>
        public decimal rate
        {
            get
            {
                // Uses the same two-place, half-to-even rounding as rateMoney, so a ratio of 0.125
                // is read and kept as 0.12, and 0.135 as 0.14.
                _rate = Math.Round(_rate, 2);
                return this._rate;
            }
            set
            {
                this._rate = value;
                this.OnPropertyChanged("rate");
            }
        }

        /// <summary>
        /// 存储下标
        /// </summary>
        public int i_base
        {
            get
            {
                return this._i_base;
            }
            set
            {
                // Unlike the other setters, this one calls no OnPropertyChanged, so a binding on
                // i_base only shows the value present when it last refreshed.
                this._i_base = value;
            }
        }
        /// <summary>
        /// 列表元素
        /// </summary>
        public ObservableCollection<emp_staff_info> Datalists
        {
            get
            {
                return this._Datalists;
            }
            set
            {
                this._Datalists = value;
                // Replacing the whole collection raises a notification here, while adding or
                // removing items inside it is reported by the ObservableCollection itself rather
                // than through this property.
                this.OnPropertyChanged("Datalists"); 
            }
        }
    }
}

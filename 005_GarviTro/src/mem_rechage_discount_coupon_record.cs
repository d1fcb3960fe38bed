/*
 * Carries the fields of one discount-coupon record linked to a member recharge: the operator, the
 * creation time, the member card, the coupon, its amount and the matching recharge record. Each
 * value sits in a private field behind a plain property with no logic, so whatever is set is read
 * back unchanged. Validation attributes mark pk as required and cap the text fields at 255
 * characters. These attributes take effect only when a DataAnnotations validator checks the
 * object. The constructor starts the nullable numbers at zero and leaves the strings and the
 * creation time null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class mem_rechage_discount_coupon_record
    {
        #region 属性
        #region pk:
        private int _pk;
        /// <summary>
        /// An int can never be null, so this Required check passes for every value, 0 included. pk
        /// stays 0 until something assigns it, because the constructor leaves it alone.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return this._pk; }
            set
            {
                this._pk = value;
            }
        }   
        #endregion

        #region i_operater_pk:充值操作员PK
        private Nullable<int> _i_operater_pk;
        /// <summary>
        /// 充值操作员PK
        /// </summary>
        public Nullable<int> i_operater_pk
        {
            get { return this._i_operater_pk; }
            set
            {
                this._i_operater_pk = value;
            }
        }
        #endregion

        #region t_create_time:充值创建时间
        private Nullable<DateTime> _t_create_time;
        /// <summary>
        /// 充值创建时间
        /// </summary>
        public Nullable<DateTime> t_create_time
        {
            get { return this._t_create_time; }
            set
            {
                this._t_create_time = value;
            }
        }
        #endregion

        #region v_operater:充值操作员
        /// <summary>
        /// The 255-character cap below applies only when a validator runs. The setter stores longer
        /// strings as given, and a null value passes the length check.
        /// </summary>
        private string _v_operater;
        /// <summary>
        /// 充值操作员
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get { return this._v_operater; }
            set
            {
                this._v_operater = value;
            }
        }
        #endregion

        #region v_mem_card_no:会员卡号
        private string _v_mem_card_no;
        /// <summary>
        /// 会员卡号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mem_card_no
        {
            get { return this._v_mem_card_no; }
            set
            {
                this._v_mem_card_no = value;
            }
        }
        #endregion

        #region i_discount_coupon_pk:优惠券PK
        private Nullable<int> _i_discount_coupon_pk;
        /// <summary>
        /// 优惠券PK
        /// </summary>
        public Nullable<int> i_discount_coupon_pk
        {
            get { return this._i_discount_coupon_pk; }
            set
            {
                this._i_discount_coupon_pk = value;
            }
        }
        #endregion

        #region v_discount_coupon_name:优惠券名字
        private string _v_discount_coupon_name;
        /// <summary>
        /// 优惠券名字
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_discount_coupon_name
        {
            get { return this._v_discount_coupon_name; }
            set
            {
                this._v_discount_coupon_name = value;
            }
        }
        #endregion

        #region f_amount:优惠券金额
        private Nullable<decimal> _f_amount;
        /// <summary>
        /// 优惠券金额
        /// </summary>
        public Nullable<decimal> f_amount
        {
            get { return this._f_amount; }
            set
            {
                this._f_amount = value;
            }
        }
        #endregion

        #region i_rechage_record_pk:对应充值记录pk
        private Nullable<int> _i_rechage_record_pk;
        /// <summary>
        /// 对应充值记录pk
        /// </summary>
        public Nullable<int> i_rechage_record_pk
        {
            get { return this._i_rechage_record_pk; }
            set
            {
                this._i_rechage_record_pk = value;
            }
        }
        #endregion
        #endregion
        #region 初始化
        public mem_rechage_discount_coupon_record()
        {
            // Starting these at 0 means a fresh record reports HasValue true with value 0 instead
            // of null. Code that reads .Value on a new record therefore gets 0 rather than an
            // exception.
            this._i_operater_pk = 0;
            this._i_discount_coupon_pk = 0;
            // default(decimal) is 0m, so f_amount starts as a non-null 0m. The temporary adds
            // nothing beyond that value.
            decimal temp = default(decimal);
            this._f_amount =  temp;
            this._i_rechage_record_pk = 0;
        }
        #endregion
    }
}

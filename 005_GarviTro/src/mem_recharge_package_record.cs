/*
 * Carries one member recharge-package record: the package, the member and card, the operator, time
 * values and three money amounts. Every property is a plain wrapper over a private field, and
 * nothing links the properties to each other. For example, f_money is not computed here from
 * f_price or f_modify_price, so whatever fills the record must set each one. Text fields are
 * capped at 256 characters, except the package number and name at 4000, and pk is marked required.
 * These limits apply only when a DataAnnotations validator runs. The constructor sets every
 * nullable number to zero and leaves the strings and the creation time null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class mem_recharge_package_record
    {
        #region 属性
        #region v_hy_no:HY单号
        /// <summary>
        /// StringLength counts characters, and a null value passes it. The setter itself stores any
        /// string.
        /// </summary>
        private string _v_hy_no;
        /// <summary>
        /// HY单号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no
        {
            get { return this._v_hy_no; }
            set
            {
                this._v_hy_no = value;
            }
        }
        #endregion

        #region i_package_pk:当前套餐的PK
        private Nullable<int> _i_package_pk;
        /// <summary>
        /// 当前套餐的PK
        /// </summary>
        public Nullable<int> i_package_pk
        {
            get { return this._i_package_pk; }
            set
            {
                this._i_package_pk = value;
            }
        }
        #endregion

        #region v_package_no:套餐号
        /// <summary>
        /// Unlike the 256-character text fields in this class, the package number and name accept
        /// up to 4000 characters when validated.
        /// </summary>
        private string _v_package_no;
        /// <summary>
        /// 套餐号
        /// </summary>
        [StringLength(4000, ErrorMessage = "{0}长度不能超过4000")]
        public string v_package_no
        {
            get { return this._v_package_no; }
            set
            {
                this._v_package_no = value;
            }
        }
        #endregion

        #region v_package_name:套餐名
        private string _v_package_name;
        /// <summary>
        /// 套餐名
        /// </summary>
        [StringLength(4000, ErrorMessage = "{0}长度不能超过4000")]
        public string v_package_name
        {
            get { return this._v_package_name; }
            set
            {
                this._v_package_name = value;
            }
        }
        #endregion

        #region v_mark:备注
        private string _v_mark;
        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark
        {
            get { return this._v_mark; }
            set
            {
                this._v_mark = value;
            }
        }
        #endregion

        #region i_operator_pk:操作员PK
        private Nullable<int> _i_operator_pk;
        /// <summary>
        /// 操作员PK
        /// </summary>
        public Nullable<int> i_operator_pk
        {
            get { return this._i_operator_pk; }
            set
            {
                this._i_operator_pk = value;
            }
        }
        #endregion

        #region pk:s_id
        private int _pk;
        /// <summary>
        /// An int can never be null, so this Required check passes for any value. The constructor
        /// does not set pk, so it stays 0 until something assigns it.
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

        #region i_delete:删除人PK
        /// <summary>
        /// Like the other keys, this is a nullable int, so a record can carry null, 0 or a key
        /// here. The constructor picks 0.
        /// </summary>
        private Nullable<int> _i_delete;
        /// <summary>
        /// 删除人PK
        /// </summary>
        public Nullable<int> i_delete
        {
            get { return this._i_delete; }
            set
            {
                this._i_delete = value;
            }
        }
        #endregion

        #region v_operator_name:操作员名
        private string _v_operator_name;
        /// <summary>
        /// 操作员名
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get { return this._v_operator_name; }
            set
            {
                this._v_operator_name = value;
            }
        }
        #endregion

        #region v_mem_name:会员名
        private string _v_mem_name;
        /// <summary>
        /// 会员名
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mem_name
        {
            get { return this._v_mem_name; }
            set
            {
                this._v_mem_name = value;
            }
        }
        #endregion

        #region v_card_no:会员卡号
        private string _v_card_no;
        /// <summary>
        /// 会员卡号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no
        {
            get { return this._v_card_no; }
            set
            {
                this._v_card_no = value;
            }
        }
        #endregion

        #region i_package_time:套餐时长
        private Nullable<int> _i_package_time;
        /// <summary>
        /// 套餐时长
        /// </summary>
        public Nullable<int> i_package_time
        {
            get { return this._i_package_time; }
            set
            {
                this._i_package_time = value;
            }
        }
        #endregion

        #region t_create_time:创建时间
        /// <summary>
        /// t_create_time is the only date in this class, and the constructor does not set it. A new
        /// record has no time until one is assigned.
        /// </summary>
        private Nullable<DateTime> _t_create_time;
        /// <summary>
        /// 创建时间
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

        #region i_correlate_pk:对应mem_rechage_record表的充值记录PK
        private Nullable<int> _i_correlate_pk;
        /// <summary>
        /// 对应mem_rechage_record表的充值记录PK
        /// </summary>
        public Nullable<int> i_correlate_pk
        {
            get { return this._i_correlate_pk; }
            set
            {
                this._i_correlate_pk = value;
            }
        }
        #endregion

        #region i_now_total_time:享受该套餐时会员的当前总里程
        /// <summary>
        /// Stored as a nullable int, so only whole values fit. The class does not relate this value
        /// to i_package_time.
        /// </summary>
        private Nullable<int> _i_now_total_time;
        /// <summary>
        /// 享受该套餐时会员的当前总里程
        /// </summary>
        public Nullable<int> i_now_total_time
        {
            get { return this._i_now_total_time; }
            set
            {
                this._i_now_total_time = value;
            }
        }
        #endregion

        #region f_price:套餐金额
        /// <summary>
        /// The three decimal amounts are independent, and setting one never updates another. For
        /// example, setting f_price to 100 and f_modify_price to 80 leaves f_money at whatever was
        /// last set, which is 0 on a new record.
        /// </summary>
        private Nullable<decimal> _f_price;
        /// <summary>
        /// 套餐金额
        /// </summary>
        public Nullable<decimal> f_price
        {
            get { return this._f_price; }
            set
            {
                this._f_price = value;
            }
        }
        #endregion

        #region f_money:实际充值金额
        private Nullable<decimal> _f_money;
        /// <summary>
        /// 实际充值金额
        /// </summary>
        public Nullable<decimal> f_money
        {
            get { return this._f_money; }
            set
            {
                this._f_money = value;
            }
        }
        #endregion

        #region f_modify_price:改价金额
        private Nullable<decimal> _f_modify_price;
        /// <summary>
        /// 改价金额
        /// </summary>
        public Nullable<decimal> f_modify_price
        {
            get { return this._f_modify_price; }
            set
            {
                this._f_modify_price = value;
            }
        }
        #endregion
        #endregion

        #region 初始化
        public mem_recharge_package_record()
        {
            // Each nullable number starts at 0, so a new record reads HasValue true with value 0.
            // pk, the strings and t_create_time keep their defaults of 0 and null.
            this._i_package_pk = 0;
            this._i_operator_pk = 0;
            this._i_delete = 0;
            this._i_package_time = 0;
            this._i_correlate_pk = 0;
            this._i_now_total_time = 0;
            // A single default(decimal), which is 0m, seeds all three amounts, so each starts as a
            // non-null 0m.
            decimal temp = default(decimal);
            this._f_price = temp;
            this._f_money = temp;
            this._f_modify_price = temp;
        }
        #endregion
    }
}

/*
 * Holds one emp_shift_payment record as get/set properties over private backing fields, with no
 * logic beyond storing values. Most members are nullable, so a row can carry missing values.
 * DataAnnotations attributes let a validator cap strings at 256 characters and mark pk as
 * required. The constructor seeds the numeric members with zero and leaves the strings and the
 * timestamp null, so a new instance reads as a zero-valued record rather than an empty one.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class emp_shift_payment
    {
        /// <summary>
        /// Each backing field serves exactly one public property. Nullable types let a value be
        /// absent, but the constructor replaces that null with 0 for the numeric fields.
        /// </summary>
        private int? _i_shouyin_pk;
        private string _v_shouyin_name;
        private string _v_zhifu_type;
        private DateTime? _t_create_time;
        private string _v_juan_no;
        private int? _i_operator_pk;
        private string _v_operator_name;
        private string _v_juan_name;
        private decimal? _f_yingshou_money;
        private decimal? _f_shishou_money;
        private decimal? _f_zhaoling_money;
        private decimal? _f_amount;
        private int? _i_jb_pk;
        private decimal? _f_pj_amount;
        /// <summary>
        /// _pk is the only non-nullable backing field, so it starts at 0 even though the
        /// constructor never assigns it.
        /// </summary>
        private int _pk;
        private decimal? _f_djq_money;
        private decimal? _f_djq_dk_money;
        private int? _i_type;

        public int? i_shouyin_pk
        {
            get{return this._i_shouyin_pk;}
            set{this._i_shouyin_pk = value;}
        }

        /// <summary>
        /// StringLength rejects values over 256 characters and lets null through. The {0} in the
        /// message is replaced with the member's display name, which is v_shouyin_name unless a
        /// Display attribute sets another.
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_shouyin_name
        {
            get{return this._v_shouyin_name;}
            set{this._v_shouyin_name = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_zhifu_type
        {
            get{return this._v_zhifu_type;}
            set{this._v_zhifu_type = value;}
        }

        /// <summary>
        /// The constructor does not set this field, so it reads null until it is assigned.
        /// </summary>
        public DateTime? t_create_time
        {
            get{return this._t_create_time;}
            set{this._t_create_time = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_juan_no
        {
            get{return this._v_juan_no;}
            set{this._v_juan_no = value;}
        }

        public int? i_operator_pk
        {
            get{return this._i_operator_pk;}
            set{this._i_operator_pk = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_operator_name
        {
            get{return this._v_operator_name;}
            set{this._v_operator_name = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_juan_name
        {
            get{return this._v_juan_name;}
            set{this._v_juan_name = value;}
        }

        /// <summary>
        /// The nullable decimal setters accept null, which would undo the zero set by the
        /// constructor. Code that adds these values up has to handle null.
        /// </summary>
        public decimal? f_yingshou_money
        {
            get{return this._f_yingshou_money;}
            set{this._f_yingshou_money = value;}
        }

        public decimal? f_shishou_money
        {
            get{return this._f_shishou_money;}
            set{this._f_shishou_money = value;}
        }

        public decimal? f_zhaoling_money
        {
            get{return this._f_zhaoling_money;}
            set{this._f_zhaoling_money = value;}
        }

        public decimal? f_amount
        {
            get{return this._f_amount;}
            set{this._f_amount = value;}
        }

        public int? i_jb_pk
        {
            get{return this._i_jb_pk;}
            set{this._i_jb_pk = value;}
        }

        public decimal? f_pj_amount
        {
            get{return this._f_pj_amount;}
            set{this._f_pj_amount = value;}
        }

        /// <summary>
        /// Required tests for a null value. Because pk is a plain int it is never null, and it
        /// holds 0 until it is assigned.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk
        {
            get{return this._pk;}
            set{this._pk = value;}
        }

        public decimal? f_djq_money
        {
            get{return this._f_djq_money;}
            set{this._f_djq_money = value;}
        }

        public decimal? f_djq_dk_money
        {
            get{return this._f_djq_dk_money;}
            set{this._f_djq_dk_money = value;}
        }

        public int? i_type
        {
            get{return this._i_type;}
            set{this._i_type = value;}
        }

        /// <summary>
        /// Assigns 0 to every nullable numeric field, int and decimal alike. The decimal fields
        /// take 0 through implicit int-to-decimal conversion. For example, new emp_shift_payment()
        /// gives f_yingshou_money as 0m and i_type as 0, while v_zhifu_type and t_create_time stay
        /// null.
        /// </summary>
        public emp_shift_payment()
        {
            this._i_shouyin_pk = 0;
            this._i_operator_pk = 0;
            this._f_yingshou_money = 0;
            this._f_shishou_money = 0;
            this._f_zhaoling_money = 0;
            this._f_amount = 0;
            this._i_jb_pk = 0;
            this._f_pj_amount = 0;
            this._f_djq_money = 0;
            this._f_djq_dk_money = 0;
            this._i_type = 0;
        }
    }
}

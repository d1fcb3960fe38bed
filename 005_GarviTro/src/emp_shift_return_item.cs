/*
 * Holds one emp_shift_return_item record as get/set properties over private backing fields, with
 * no behaviour beyond storing values. Its int?, decimal? and DateTime? members are nullable. Every
 * string property carries a 256-character StringLength limit for DataAnnotations validation, and
 * pk is marked Required. The constructor zeroes the int and decimal fields but leaves the strings
 * and t_time null, so callers must still expect null for those.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class emp_shift_return_item
    {
        /// <summary>
        /// Each backing field serves exactly one property. Nullability lets a missing value be
        /// stored as null.
        /// </summary>
        private int? _i_jb_pk;
        private int? _i_goods_pk;
        private DateTime? _t_time;
        private string _v_mark;
        private int? _i_operator_pk;
        private string _v_operator_name;
        private string _v_goods_name;
        private decimal? _f_price;
        private decimal? _f_total_money;
        private decimal? _f_amount;
        private string _v_specs;
        private string _v_dl_no;
        private string _v_dl_name;
        private string _v_xl_no;
        private string _v_xl_name;
        /// <summary>
        /// _pk is not nullable, so it is 0 after construction even though the constructor never
        /// assigns it.
        /// </summary>
        private int _pk;
        private string _v_dd_no;
        private string _v_goods_no;

        public int? i_jb_pk
        {
            get{return this._i_jb_pk;}
            set{this._i_jb_pk = value;}
        }

        public int? i_goods_pk
        {
            get{return this._i_goods_pk;}
            set{this._i_goods_pk = value;}
        }

        /// <summary>
        /// The constructor leaves t_time null, unlike the numeric fields.
        /// </summary>
        public DateTime? t_time
        {
            get{return this._t_time;}
            set{this._t_time = value;}
        }

        /// <summary>
        /// Validation rejects a v_mark longer than 256 characters, while null or empty values pass.
        /// The {0} in the message becomes the member's display name.
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_mark
        {
            get{return this._v_mark;}
            set{this._v_mark = value;}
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
        public string v_goods_name
        {
            get{return this._v_goods_name;}
            set{this._v_goods_name = value;}
        }

        /// <summary>
        /// f_price, f_total_money and f_amount are stored independently. Nothing in this class
        /// computes one from the others, so a setter changes only its own value.
        /// </summary>
        public decimal? f_price
        {
            get{return this._f_price;}
            set{this._f_price = value;}
        }

        public decimal? f_total_money
        {
            get{return this._f_total_money;}
            set{this._f_total_money = value;}
        }

        public decimal? f_amount
        {
            get{return this._f_amount;}
            set{this._f_amount = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_specs
        {
            get{return this._v_specs;}
            set{this._v_specs = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_dl_no
        {
            get{return this._v_dl_no;}
            set{this._v_dl_no = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_dl_name
        {
            get{return this._v_dl_name;}
            set{this._v_dl_name = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_xl_no
        {
            get{return this._v_xl_no;}
            set{this._v_xl_no = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_xl_name
        {
            get{return this._v_xl_name;}
            set{this._v_xl_name = value;}
        }

        /// <summary>
        /// Required checks for null. As a plain int, pk is never null and is 0 until it is
        /// assigned.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk
        {
            get{return this._pk;}
            set{this._pk = value;}
        }

        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_dd_no
        {
            get{return this._v_dd_no;}
            set{this._v_dd_no = value;}
        }

        /// <summary>
        /// This is the last string property, with the same 256-character cap and null allowed.
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_goods_no
        {
            get{return this._v_goods_no;}
            set{this._v_goods_no = value;}
        }

        /// <summary>
        /// Sets six nullable fields to 0: the three int? fields and the three decimal? fields. A
        /// new instance therefore returns 0 for i_goods_pk and 0m for f_price. v_goods_name,
        /// v_dd_no and the other strings return null, and so does t_time.
        /// </summary>
        public emp_shift_return_item()
        {
            this._i_jb_pk = 0;
            this._i_goods_pk = 0;
            this._i_operator_pk = 0;
            this._f_price = 0;
            this._f_total_money = 0;
            this._f_amount = 0;
        }
    }
}

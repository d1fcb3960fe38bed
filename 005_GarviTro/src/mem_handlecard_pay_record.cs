/*
 * Holds one record as a mutable data object, where every explicit property wraps a private field
 * and has no logic of its own. The string length and required attributes take effect only when a
 * DataAnnotations validator checks the object, so direct assignments are never checked. The
 * constructor sets the nullable numeric fields to zero, while the three auto-properties at the end
 * have no backing field declared here and are left null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace GarviTro
{
    public class mem_handlecard_pay_record
    {
        private string _v_hy_no;
        private decimal? _f_pay_money;
        private int? _i_pay_kind;
        private DateTime? _t_pay_time;
        private int? _i_operator_pk;
        private int _pk;
        private int? _i_delete;
        private string _v_operator_name;
        private string _v_hy_name;
        private string _v_hy_lx_no;
        private string _v_hy_lx_name;
        private string _v_pay_kind_name;
        private string _v_card_no;
        private int? _i_jb_pk;
        private string _v_jb_name;

        /// <summary>
        /// Each 256 limit allows null and rejects only longer strings during validation.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no { get => _v_hy_no; set => _v_hy_no = value; }
        public decimal? f_pay_money { get => _f_pay_money; set => _f_pay_money = value; }
        public int? i_pay_kind { get => _i_pay_kind; set => _i_pay_kind = value; }
        public DateTime? t_pay_time { get => _t_pay_time; set => _t_pay_time = value; }
        public int? i_operator_pk { get => _i_operator_pk; set => _i_operator_pk = value; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get => _pk; set => this._pk = value; }
        public int? i_delete { get => _i_delete; set => _i_delete = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get => _v_operator_name; set => _v_operator_name = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_name { get => _v_hy_name; set => _v_hy_name = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get => _v_hy_lx_no; set => _v_hy_lx_no = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_name { get => _v_hy_lx_name; set => _v_hy_lx_name = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_pay_kind_name { get => _v_pay_kind_name; set => _v_pay_kind_name = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no { get => _v_card_no; set => _v_card_no = value; }
        public int? i_jb_pk { get => _i_jb_pk; set => _i_jb_pk = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_jb_name { get => _v_jb_name; set => _v_jb_name = value; }

        /// <summary>
        /// NoInlining stops the JIT from inlining this constructor into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_handlecard_pay_record()
        {
            // The amount, kind, operator, delete flag and i_jb_pk start at 0, but t_pay_time and
            // every string stay null.
            f_pay_money = (decimal)0;
            this.i_pay_kind = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.i_jb_pk = 0;
        }
        /// <summary>
        /// These properties are not set by the constructor, so they stay null until they are
        /// assigned. They carry no validation attributes.
        /// </summary>
        public decimal? f_realitys { get; set; }
        public int? i_payway { get; set; }
        public int? i_tj_type { get; set; }
    }
}

/*
 * Holds one record of money-related fields as a plain data object. Each property reads and writes
 * a private field directly, and validation rules are DataAnnotations attributes that apply only
 * when a validator checks the instance. Several members are non-nullable ints marked Required.
 * Only the two nullable decimals get a starting value of 0 in the constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace GarviTro
{
    public class bill_data_room_money
    {
        int _pk;
        string _v_dd_no;
        /// <summary>
        /// Non-nullable int fields default to 0 and can never be null, so i_jfgz_pk, i_jfsc,
        /// i_operator_pk and i_delete always hold a number.
        /// </summary>
        int _i_jfgz_pk;
        string _v_czzl_name;
        /// <summary>
        /// The two nullable decimals are the only fields the constructor sets, so they read as 0 on
        /// a new instance.
        /// </summary>
        decimal? _f_bj_money;
        decimal? _f_fwf_money;
        int _i_jfsc;
        DateTime? _t_create_time;
        string _v_mark;
        int _i_operator_pk;
        int _i_delete;
        string _v_czzl_no;
        string _v_operator_name;
        DateTime? _t_kt_time;
        string _v_jfgz_name;


        /// <summary>
        /// Required on a non-nullable int is always satisfied, since the value is never null. A new
        /// record with pk 0 passes this check.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _pk = value;
            }
        }
        /// <summary>
        /// Every string limit in this class is 255. Null passes StringLength, so v_dd_no may stay
        /// unset.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_dd_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_dd_no = value;
            }
        }
        /// <summary>
        /// As with pk, Required on this int always passes. A record that never sets i_jfgz_pk keeps
        /// 0 and still validates.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_jfgz_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_jfgz_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_jfgz_pk = value;
            }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_czzl_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_czzl_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_czzl_name = value;
            }
        }
        public decimal? f_bj_money
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _f_bj_money;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _f_bj_money = value;
            }
        }
        public decimal? f_fwf_money
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _f_fwf_money;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _f_fwf_money = value;
            }
        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_jfsc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_jfsc;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_jfsc = value;
            }
        }
        public DateTime? t_create_time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _t_create_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _t_create_time = value;
            }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_mark;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_mark = value;
            }
        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_operator_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_operator_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_operator_pk = value;
            }
        }
        /// <summary>
        /// i_delete has no range attribute, so validation accepts any int, and the setter stores
        /// whatever it is given.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_delete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_delete;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_delete = value;
            }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_czzl_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_czzl_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_czzl_no = value;
            }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_operator_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_operator_name = value;
            }
        }
        /// <summary>
        /// t_kt_time, like t_create_time, is left null by the constructor and stays unset until
        /// assigned.
        /// </summary>
        public DateTime? t_kt_time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _t_kt_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _t_kt_time = value;
            }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_jfgz_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_jfgz_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_jfgz_name = value;
            }
        }



        /// <summary>
        /// Only f_bj_money and f_fwf_money are set to 0 here. The strings and dates start as null,
        /// and the int fields already default to 0 without any assignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_data_room_money()
        {
            this._f_bj_money = 0;
            this._f_fwf_money = 0;
        }
        /// <summary>
        /// l_room_pk is an auto-property outside the attribute pattern. It is a nullable int that
        /// starts as null, not 0, and has no validation rule.
        /// </summary>
        public int? l_room_pk { get; set; }
    }
}

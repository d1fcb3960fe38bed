/*
 * Holds one coupon verification record as a plain data object. Each private field is exposed
 * through a property whose getter and setter only read or write that field, with no checks or side
 * effects. Length and required rules are declared as DataAnnotations attributes, so they take
 * effect only when a validator runs over the instance; assigning an over-long string through a
 * setter still succeeds. The constructor gives the nullable numeric fields a starting value of 0,
 * while strings and dates start as null. Four auto-properties at the end sit outside this
 * field-and-attribute pattern.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace GarviTro
{
    public class bill_coupon_verification_record
    {
        /// <summary>
        /// Backing fields carry no initializers, and only the constructor below assigns some of
        /// them, so any field it skips keeps its type default: null for strings and nullable types,
        /// 0 for pk.
        /// </summary>
        int _pk;
        string _v_no;
        int? _i_platform_type;
        int? _i_way_pk;
        string _v_way_name;
        string _v_coupon_no;
        string _v_coupon_name;
        int? _i_coupon_type;
        string _v_info;
        decimal? _f_dk_money;
        decimal? _f_ss_money;
        /// <summary>
        /// Date fields are nullable and the constructor leaves them null, so a new record has no
        /// order time until one is assigned.
        /// </summary>
        DateTime? _t_order_time;
        int? _i_operater_pk;
        string _v_operater;
        DateTime? _t_create_time;
        string _v_remark;
        int? _i_status;
        decimal? _f_sjdk_money;
        string _v_trade_no;
        string _v_return_no;
        int? _i_tg_type;
        string _v_gl_no;
        string _v_gl_name;
        string _v_coupon_info;
        decimal? _f_quanmian_money;


        /// <summary>
        /// Because pk is a non-nullable int, this Required check cannot fail: the default 0 and any
        /// other value count as present. The message reads "You need to fill in {0}!", where {0}
        /// becomes the member's display name.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            // Every accessor in this class is marked NoInlining, which stops the JIT from inlining
            // it, so each property read or write stays a real method call.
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
        /// StringLength sets a maximum of 256 characters and no minimum. A null string passes this
        /// check, so v_no may be left unset. The message says {0} may not be longer than 256.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_no = value;
            }
        }
        public int? i_platform_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_platform_type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_platform_type = value;
            }
        }
        public int? i_way_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_way_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_way_pk = value;
            }
        }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_way_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_way_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_way_name = value;
            }
        }
        /// <summary>
        /// Each string's own attribute sets its limit. The coupon strings here allow 256
        /// characters, while several later ones allow only 255.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_coupon_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_coupon_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_coupon_no = value;
            }
        }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_coupon_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_coupon_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_coupon_name = value;
            }
        }
        public int? i_coupon_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_coupon_type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_coupon_type = value;
            }
        }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_info
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_info;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_info = value;
            }
        }
        /// <summary>
        /// The constructor starts this nullable decimal at 0 rather than null, so reading
        /// f_dk_money on a fresh record gives 0. Null appears only if it is assigned explicitly.
        /// </summary>
        public decimal? f_dk_money
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _f_dk_money;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _f_dk_money = value;
            }
        }
        public decimal? f_ss_money
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _f_ss_money;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _f_ss_money = value;
            }
        }
        public DateTime? t_order_time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _t_order_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _t_order_time = value;
            }
        }
        public int? i_operater_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_operater_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_operater_pk = value;
            }
        }
        /// <summary>
        /// From here several strings are capped at 255 instead of 256. For example, a 256-character
        /// v_operater fails validation, while the same text in v_no passes.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_operater;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_operater = value;
            }
        } 
        /// <summary>
        /// t_create_time is not set by the constructor, so it stays null until a caller assigns it.
        /// </summary>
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
        public string v_remark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_remark;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_remark = value;
            }
        }
        /// <summary>
        /// i_status starts at 0 from the constructor. No attribute restricts its values, and the
        /// setter stores any int or null.
        /// </summary>
        public int? i_status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_status;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_status = value;
            }
        }
        public decimal? f_sjdk_money
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _f_sjdk_money;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _f_sjdk_money = value;
            }
        }
        /// <summary>
        /// v_trade_no allows 255 characters, while v_return_no just below allows 256.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_trade_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_trade_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_trade_no = value;
            }
        }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_return_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_return_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_return_no = value;
            }
        }
        public int? i_tg_type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _i_tg_type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _i_tg_type = value;
            }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_gl_no
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_gl_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_gl_no = value;
            }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_gl_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_gl_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_gl_name = value;
            }
        }
        /// <summary>
        /// v_coupon_info allows up to 65535 characters, far more than the other strings. As with
        /// the rest, the limit applies only during validation.
        /// </summary>
        [StringLength(65535, ErrorMessage = "{0}长度不能超过65535")]
        public string v_coupon_info
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _v_coupon_info;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _v_coupon_info = value;
            }
        }
        public decimal? f_quanmian_money
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _f_quanmian_money;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _f_quanmian_money = value;
            }
        }



        /// <summary>
        /// The constructor sets ten nullable numeric fields to 0: six ints and four decimals. Every
        /// string and DateTime? field is left null, and pk keeps its default 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_coupon_verification_record()
        {
            this._i_platform_type = 0;
            this._i_way_pk = 0;
            this._i_coupon_type = 0;
            // The int literal 0 converts implicitly to decimal? here, giving a non-null decimal 0.
            this._f_dk_money = 0;
            this._f_ss_money = 0;
            this._i_operater_pk = 0;
            this._i_status = 0;
            this._f_sjdk_money = 0;
            this._i_tg_type = 0;
            this._f_quanmian_money = 0;
        }
        /// <summary>
        /// The trailing auto-properties have no separate backing field, no validation attributes
        /// and no NoInlining marks. f_cost_money is a non-nullable decimal, so it is 0 until set
        /// and cannot hold null, unlike the nullable amounts above.
        /// </summary>
        public decimal f_cost_money { get; set; }
        /// <summary>
        /// v_coupon_pk, v_order_no and v_trade_name start as null and carry no length limit, so
        /// validation accepts strings of any length for them.
        /// </summary>
        public string v_coupon_pk { get; set; }
        public string v_order_no { get; set; }
        public string v_trade_name { get; set; }
    }
}

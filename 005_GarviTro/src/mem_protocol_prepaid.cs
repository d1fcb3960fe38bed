/*
 * Holds one mem_protocol_prepaid record as get/set properties with DataAnnotations metadata,
 * shaped like mem_protocol_info beside it. Setters perform no checks, so the 256-character limits
 * and the Required rule apply only when a validator reads the attributes. The constructor sets
 * every nullable numeric backing field to zero and leaves strings and t_create null. Required sits
 * only on the non-nullable pk, and null strings pass StringLength, so a newly constructed instance
 * passes attribute validation as it stands.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Backing fields are touched only by their matching property and by the constructor.
    /// </summary>
    public class mem_protocol_prepaid
    {
        private int? _p_pk;
        private DateTime? _t_create;
        private decimal? _f_yf_money;
        private string _v_xyname;
        private string _v_xyno;
        private decimal? _f_totalmoney;
        private decimal? _f_lastmoney;
        private int? _i_operate_pk;
        private string _i_operate;
        private int? _i_delete;
        private string _v_pay_uname;
        private string _v_remark;
        private string _v_payno;
        private int? _i_paytype;
        private string _v_paytype;
        private int? _i_tickettype;

        /// <summary>
        /// pk is an auto-property with no constructor assignment, so it starts at 0, while p_pk is
        /// set to 0 explicitly in its nullable backing field.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }

        public int? p_pk
        {
            get
            {
                return this._p_pk;
            }
            set
            {
                this._p_pk = value;
            }
        }

        public DateTime? t_create
        {
            get
            {
                return this._t_create;
            }
            set
            {
                this._t_create = value;
            }
        }

        /// <summary>
        /// The three decimal amounts f_yf_money, f_totalmoney and f_lastmoney all start at 0m; the
        /// class does not compute or check any relation between them.
        /// </summary>
        public decimal? f_yf_money
        {
            get
            {
                return this._f_yf_money;
            }
            set
            {
                this._f_yf_money = value;
            }
        }

        /// <summary>
        /// v_xyname and v_xyno start null and must not exceed 0x100, which is 256 characters, when
        /// validated.
        /// </summary>
        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_xyname
        {
            get
            {
                return this._v_xyname;
            }
            set
            {
                this._v_xyname = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_xyno
        {
            get
            {
                return this._v_xyno;
            }
            set
            {
                this._v_xyno = value;
            }
        }

        public decimal? f_totalmoney
        {
            get
            {
                return this._f_totalmoney;
            }
            set
            {
                this._f_totalmoney = value;
            }
        }

        public decimal? f_lastmoney
        {
            get
            {
                return this._f_lastmoney;
            }
            set
            {
                this._f_lastmoney = value;
            }
        }

        public int? i_operate_pk
        {
            get
            {
                return this._i_operate_pk;
            }
            set
            {
                this._i_operate_pk = value;
            }
        }

        /// <summary>
        /// Despite sitting next to the int? i_operate_pk, this property holds a string and carries
        /// the 256-character limit.
        /// </summary>
        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string i_operate
        {
            get
            {
                return this._i_operate;
            }
            set
            {
                this._i_operate = value;
            }
        }

        public int? i_delete
        {
            get
            {
                return this._i_delete;
            }
            set
            {
                this._i_delete = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_pay_uname
        {
            get
            {
                return this._v_pay_uname;
            }
            set
            {
                this._v_pay_uname = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_remark
        {
            get
            {
                return this._v_remark;
            }
            set
            {
                this._v_remark = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_payno
        {
            get
            {
                return this._v_payno;
            }
            set
            {
                this._v_payno = value;
            }
        }

        /// <summary>
        /// i_paytype starts at 0, while the string v_paytype beside it starts null; the class does
        /// not keep the two in step.
        /// </summary>
        public int? i_paytype
        {
            get
            {
                return this._i_paytype;
            }
            set
            {
                this._i_paytype = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_paytype
        {
            get
            {
                return this._v_paytype;
            }
            set
            {
                this._v_paytype = value;
            }
        }

        /// <summary>
        /// Starts at 0 from the constructor.
        /// </summary>
        public int? i_tickettype
        {
            get
            {
                return this._i_tickettype;
            }
            set
            {
                this._i_tickettype = value;
            }
        }

        /// <summary>
        /// Assigns only the numeric fields; t_create and all strings keep their null defaults.
        /// </summary>
        public mem_protocol_prepaid()
        {
            this._p_pk = 0;
            // num is one decimal local reused for each field; decimal is a value type, so each
            // field receives its own copy of 0m.
            decimal num = new decimal();
            this._f_yf_money = num;
            num = new decimal();
            this._f_totalmoney = num;
            num = new decimal();
            this._f_lastmoney = num;
            this._i_operate_pk = 0;
            this._i_delete = 0;
            this._i_paytype = 0;
            this._i_tickettype = 0;
        }
    }
}

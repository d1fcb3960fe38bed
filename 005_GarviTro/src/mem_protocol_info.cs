/*
 * Holds one mem_protocol_info record as plain get/set properties, with DataAnnotations attributes
 * that describe its validation rules. Setters store whatever they receive, so the limits are
 * checked only when a validator reads the attributes, such as
 * System.ComponentModel.DataAnnotations.Validator or a framework's model binding. The constructor
 * sets every nullable numeric backing field to zero. It leaves string and date fields null. A new
 * instance therefore reports zeros for the numbers, and it fails the Required check on t_validity
 * until a date is assigned.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Each underscored field is read and written only through the property of the same name, and
    /// the constructor is the only place that gives any of them a starting value.
    /// </summary>
    public class mem_protocol_info
    {
        private int? _i_xytype;
        private decimal? _f_zk;
        private int? _i_status;
        private decimal? _f_gz_xe;
        private string _v_contact;
        private string _v_address;
        private string _v_telphone;
        private string _v_fax;
        private string _v_remark;
        private DateTime? _t_create;
        private int? _i_sale_pk;
        private string _v_salename;
        private int? _i_operater_pk;
        private string _v_operater;
        private int? _i_delete;
        private decimal? _f_qk_money;
        private decimal? _f_account_money;
        private int? _i_enabletime;
        private DateTime? _t_validity;

        /// <summary>
        /// pk has no explicit backing field and no constructor assignment, so it starts at the int
        /// default of 0.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 0x100 is 256 characters; StringLengthAttribute treats null as valid, so v_no and v_name
        /// pass validation while unset.
        /// </summary>
        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_no { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_name { get; set; }

        /// <summary>
        /// The constructor seeds this with 0, so a new instance reads 0 rather than null; it
        /// becomes null only if null is assigned explicitly.
        /// </summary>
        public int? i_xytype
        {
            get
            {
                return this._i_xytype;
            }
            set
            {
                this._i_xytype = value;
            }
        }

        /// <summary>
        /// The constructor starts this at decimal zero, so arithmetic on a new instance sees 0m,
        /// not an empty value.
        /// </summary>
        public decimal? f_zk
        {
            get
            {
                return this._f_zk;
            }
            set
            {
                this._f_zk = value;
            }
        }

        public int? i_status
        {
            get
            {
                return this._i_status;
            }
            set
            {
                this._i_status = value;
            }
        }

        public decimal? f_gz_xe
        {
            get
            {
                return this._f_gz_xe;
            }
            set
            {
                this._f_gz_xe = value;
            }
        }

        /// <summary>
        /// Like every string property here, this starts null and carries the same 256-character
        /// limit; a 257-character value is stored by the setter and rejected only at validation
        /// time.
        /// </summary>
        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_contact
        {
            get
            {
                return this._v_contact;
            }
            set
            {
                this._v_contact = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_address
        {
            get
            {
                return this._v_address;
            }
            set
            {
                this._v_address = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_telphone
        {
            get
            {
                return this._v_telphone;
            }
            set
            {
                this._v_telphone = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_fax
        {
            get
            {
                return this._v_fax;
            }
            set
            {
                this._v_fax = value;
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

        /// <summary>
        /// The constructor does not set t_create, so it stays null until a caller supplies a time.
        /// </summary>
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
        /// i_sale_pk and i_operater_pk both start at 0, while their paired name strings v_salename
        /// and v_operater start null.
        /// </summary>
        public int? i_sale_pk
        {
            get
            {
                return this._i_sale_pk;
            }
            set
            {
                this._i_sale_pk = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_salename
        {
            get
            {
                return this._v_salename;
            }
            set
            {
                this._v_salename = value;
            }
        }

        public int? i_operater_pk
        {
            get
            {
                return this._i_operater_pk;
            }
            set
            {
                this._i_operater_pk = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_operater
        {
            get
            {
                return this._v_operater;
            }
            set
            {
                this._v_operater = value;
            }
        }

        /// <summary>
        /// Starts at 0 from the constructor, like the other int? fields.
        /// </summary>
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

        public decimal? f_qk_money
        {
            get
            {
                return this._f_qk_money;
            }
            set
            {
                this._f_qk_money = value;
            }
        }

        public decimal? f_account_money
        {
            get
            {
                return this._f_account_money;
            }
            set
            {
                this._f_account_money = value;
            }
        }

        public int? i_enabletime
        {
            get
            {
                return this._i_enabletime;
            }
            set
            {
                this._i_enabletime = value;
            }
        }

        /// <summary>
        /// For a nullable DateTime, Required fails only when the value is null; since the
        /// constructor never sets _t_validity, a freshly built instance is invalid until this is
        /// assigned.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public DateTime? t_validity
        {
            get
            {
                return this._t_validity;
            }
            set
            {
                this._t_validity = value;
            }
        }

        /// <summary>
        /// Sets only the numeric fields; strings and dates keep their null defaults.
        /// </summary>
        public mem_protocol_info()
        {
            this._i_xytype = 0;
            // new decimal() is 0m; the local num is reused for each decimal field, and because
            // decimal is a value type each assignment copies the zero into the field rather than
            // sharing it.
            decimal num = new decimal();
            this._f_zk = num;
            this._i_status = 0;
            num = new decimal();
            this._f_gz_xe = num;
            this._i_sale_pk = 0;
            this._i_operater_pk = 0;
            this._i_delete = 0;
            num = new decimal();
            this._f_qk_money = num;
            num = new decimal();
            this._f_account_money = num;
            this._i_enabletime = 0;
        }
    }
}

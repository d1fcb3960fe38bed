/*
 * Holds one discount package detail record as plain properties over private fields, with setters
 * that assign without checks. Its data-annotation attributes apply only when a validator runs over
 * the instance. The constructor sets the four nullable ints to 0 and leaves the strings and
 * t_create_time null.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public  class sale_discount_package_detail
    {
        /// <summary>
        /// Because v_discount_scheme_no starts null, an instance built by this constructor fails
        /// validation until that property is assigned.
        /// </summary>
        public sale_discount_package_detail()
        {
            this.i_discount_value = 0;
            this.i_operator_pk = 0;
            this.i_type = 0;
            this.i_type_pk = 0;
        }
        private int _pk;
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        private string _v_discount_scheme_no;
        /// <summary>
        /// Required rejects null, an empty string and, with AllowEmptyStrings left false, a
        /// whitespace-only string. StringLength then caps the value at 256 characters.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_discount_scheme_no
        {
            get { return _v_discount_scheme_no; }
            set { _v_discount_scheme_no = value; }
        }

        private string _v_type_no;
        /// <summary>
        /// Unlike v_discount_scheme_no, this has no Required, so null passes and only a length over
        /// 256 fails.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_type_no
        {
            get { return _v_type_no; }
            set { _v_type_no = value; }
        }

        private int? _i_discount_value;
        public int? i_discount_value
        {
            get { return _i_discount_value; }
            set { _i_discount_value = value; }
        }

        private int? _i_operator_pk;
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }

        private DateTime? _t_create_time;
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }

        private string _v_operator_name;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set { _v_operator_name = value; }
        }

        private string _v_type_name;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_type_name
        {
            get { return _v_type_name; }
            set { _v_type_name = value; }
        }

        private int? _i_type;
        public int? i_type
        {
            get { return _i_type; }
            set { _i_type = value; }
        }

        private int? _i_type_pk;
        public int? i_type_pk
        {
            get { return _i_type_pk; }
            set { _i_type_pk = value; }
        }

    }
}

/*
 * Holds one discount package record as plain properties, each backed by a private field whose
 * setter assigns without checks. The data-annotation attributes take effect only when a validator
 * such as Validator.TryValidateObject runs over an instance. It then reports the attribute's
 * message template with {0} filled by the member name. The constructor gives every nullable int a
 * starting 0, while the strings and the three DateTime? values stay null.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public  class sale_discount_package
    {
        /// <summary>
        /// Setting the nine nullable ints to 0 makes a fresh instance read 0 rather than null for
        /// them, so HasValue is true. pk and i_room_money_discount are plain ints and already start
        /// at 0.
        /// </summary>
        public sale_discount_package()
        {
            this.i_discount_property_flag = 0;
            this.i_discount_service_charge = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.i_discount_use_flag = 0;
            this.i_discount_room_charge = 0;
            this.i_aging_type = 0;
            this.i_version = 0;
            this.i_discount_equipment_charge = 0;
        }
        private int _pk;
        /// <summary>
        /// Required never fails on a non-nullable int, because the boxed value is never null, so a
        /// pk left at 0 still validates.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        private string _v_no;
        /// <summary>
        /// StringLength(256) accepts null and any length up to 256: 256 characters pass and 257
        /// fail. The same holds for v_name.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no
        {
            get { return _v_no; }
            set { _v_no = value; }
        }

        private string _v_name;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
        }

        private int? _i_discount_property_flag;
        public int? i_discount_property_flag
        {
            get { return _i_discount_property_flag; }
            set { _i_discount_property_flag = value; }
        }

        private int? _i_discount_service_charge;
        public int? i_discount_service_charge
        {
            get { return _i_discount_service_charge; }
            set { _i_discount_service_charge = value; }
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

        private int? _i_delete;
        public int? i_delete
        {
            get { return _i_delete; }
            set { _i_delete = value; }
        }

        private int? _i_discount_use_flag;
        public int? i_discount_use_flag
        {
            get { return _i_discount_use_flag; }
            set { _i_discount_use_flag = value; }
        }

        private int? _i_discount_room_charge;
        public int? i_discount_room_charge
        {
            get { return _i_discount_room_charge; }
            set { _i_discount_room_charge = value; }
        }

        private int _i_room_money_discount;
        /// <summary>
        /// As with pk, this Required check is met by any int, including the default 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_room_money_discount
        {
            get { return _i_room_money_discount; }
            set { _i_room_money_discount = value; }
        }

        private int? _i_aging_type;
        public int? i_aging_type
        {
            get { return _i_aging_type; }
            set { _i_aging_type = value; }
        }

        /// <summary>
        /// This and t_end_time begin null and accept any value, and this class does not compare
        /// them with each other.
        /// </summary>
        private DateTime? _t_start_time;
        public DateTime? t_start_time
        {
            get { return _t_start_time; }
            set { _t_start_time = value; }
        }

        private DateTime? _t_end_time;
        public DateTime? t_end_time
        {
            get { return _t_end_time; }
            set { _t_end_time = value; }
        }

        private int? _i_version;
        public int? i_version
        {
            get { return _i_version; }
            set { _i_version = value; }
        }

        private int? _i_discount_equipment_charge;
        public int? i_discount_equipment_charge
        {
            get { return _i_discount_equipment_charge; }
            set { _i_discount_equipment_charge = value; }
        }

    }
}

/*
 * Holds one check-in record as a flat set of properties. The DataAnnotations limits are enforced
 * only when a validator runs over the object, such as Validator.ValidateObject or MVC model
 * binding; setting a property checks nothing. The constructor zeroes every nullable number, while
 * dates, strings and photo bytes start as null. Money is kept as decimal, but the room price is
 * kept as text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class guest_room_checking_in_info
    {
        /// <summary>
        /// Because pk is a non-nullable int, Required is met by any value, including the default 0;
        /// {0} in the message is filled with the member name.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public System.Nullable<System.DateTime> t_create_time { get; set; }
        public System.Nullable<int> i_operater_pk { get; set; }
        /// <summary>
        /// StringLength passes a null string, so an unset text field never fails this check.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }
        public System.Nullable<int> i_type { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mobile_phone { get; set; }
        public System.Nullable<int> i_sex { get; set; }
        public System.Nullable<int> i_id_type { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_id_no { get; set; }
        public System.Nullable<System.DateTime> t_birth_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_state_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_district { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_id_address { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_port_entry { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_type_name { get; set; }
        public System.Nullable<int> i_room_type_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_no { get; set; }
        public System.Nullable<int> i_room_pk { get; set; }
        public System.Nullable<int> i_in_type { get; set; }
        public System.Nullable<System.DateTime> t_start_time { get; set; }
        public System.Nullable<System.DateTime> t_end_time { get; set; }
        /// <summary>
        /// f_dd_money, f_add_cot_money and f_In_number_days are decimal, so a day count such as 1.5
        /// is kept exactly.
        /// </summary>
        public System.Nullable<decimal> f_dd_money { get; set; }
        public System.Nullable<int> i_zhekou { get; set; }
        public System.Nullable<int> i_breakfast_flag { get; set; }
        public System.Nullable<int> i_breakfast_number { get; set; }
        public System.Nullable<int> i_add_cot_flag { get; set; }
        public System.Nullable<decimal> f_add_cot_money { get; set; }
        public System.Nullable<int> i_guest_source_type { get; set; }
        public System.Nullable<int> i_yx_pk { get; set; }
        /// <summary>
        /// Only this field allows 256 characters; the other text limits are 255.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_yx_name { get; set; }
        public System.Nullable<int> i_Individual_type { get; set; }
        public System.Nullable<int> i_yd_order_status { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_yd_dd_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_yd_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_yd_mobile { get; set; }
        public System.Nullable<decimal> f_In_number_days { get; set; }
        /// <summary>
        /// No length attribute applies to the photo bytes.
        /// </summary>
        public byte[] v_photo_data { get; set; }
        /// <summary>
        /// The price is a string under the 255-character limit, so nothing checks it as a number.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_price { get; set; }

        /// <summary>
        /// After construction a reader sees 0, not null, for each nullable number; for example,
        /// i_breakfast_number stays 0 until set, though a caller may still assign null.
        /// </summary>
        public guest_room_checking_in_info()
        {
            this.i_operater_pk = 0;
            this.i_type = 0;
            this.i_breakfast_flag = 0;
            this.i_breakfast_number = 0;
            this.i_add_cot_flag = 0;
            this.i_yx_pk = 0;
            this.i_Individual_type = 0;
            this.i_yd_order_status = 0;
            this.i_sex = 0;
            this.i_id_type = 0;
            this.i_room_type_pk = 0;
            this.i_room_pk = 0;
            this.i_in_type = 0;
            this.f_dd_money = 0;
            this.i_zhekou = 0;
            this.f_add_cot_money = 0;
            this.i_guest_source_type = 0;
            this.f_In_number_days = 0;
        }
    }
}

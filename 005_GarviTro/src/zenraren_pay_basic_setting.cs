/*
 * Holds one settings record as plain properties that DataAnnotations validation can check: an
 * integer key marked required and string fields capped at 255 characters. The nullable numbers are
 * set to 0 when the object is built, but the creation time and every string start out null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlClient;

namespace GarviTro
{
    public class zenraren_pay_basic_setting
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_merchant_no{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_terminal_id{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_lp_no{ get; set; }
        public Nullable<int> i_pt_type{ get; set; }
        public Nullable<System.DateTime> t_create_time{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name{ get; set; }
        public Nullable<int> i_operator_pk{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac{ get; set; }
        public Nullable<int> i_version{ get; set; }
        public Nullable<int> i_web_id{ get; set; }

        /// <summary>
        /// A new object therefore has 0 for i_pt_type, i_operator_pk, i_version and i_web_id
        /// instead of null.
        /// </summary>
        public zenraren_pay_basic_setting()
        {
            this.i_pt_type = 0;
            this.i_operator_pk = 0;
            this.i_version = 0;
            this.i_web_id = 0;
        }
    }
}

/*
 * Carries one record of codes, keys and identifiers as plain properties checked by data
 * annotations when a validator runs. The constructor sets all four integer fields to 0, so a new
 * instance keeps null only in its strings and creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class zenraren_pay_other
    {
        public zenraren_pay_other()
        {
            this.i_type = 0;
            this.i_operator_pk = 0;
            this.i_version = 0;
            this.i_web_id = 0;

        }
        /// <summary>
        /// pk has no constructor default, so it starts at 0 like any int.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// int? here and Nullable&lt;int&gt; below are the same type, so all four integer fields
        /// behave alike.
        /// </summary>
        public int? i_type { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_code { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_key { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_merchant_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_udid { get; set; }
        public Nullable<System.DateTime> t_create_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac { get; set; }
        public int? i_operator_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_terminal_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_terminal_key { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_app_id { get; set; }
        /// <summary>
        /// Only v_private_key and v_public_key take up to 65535 characters; every other string here
        /// fails validation beyond 255.
        /// </summary>
        [StringLength(65535, ErrorMessage = "{0}长度不能超过65535")]
        public string v_private_key { get; set; }
        [StringLength(65535, ErrorMessage = "{0}长度不能超过65535")]
        public string v_public_key { get; set; }
        public Nullable<int> i_version { get; set; }
        public Nullable<int> i_web_id { get; set; }
    }
}

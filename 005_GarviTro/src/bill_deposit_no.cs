/*
 * Holds one deposit-number record with two strings, each capped at 256 characters for validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bill_deposit_no
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public DateTime? t_create_time { get; set; }
        public int? i_type { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_value { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mac { get; set; }
        /// <summary>
        /// Only i_type gets a default. Both strings and t_create_time stay null.
        /// </summary>
        public bill_deposit_no()
        {

            i_type = 0;

        }
    }
}

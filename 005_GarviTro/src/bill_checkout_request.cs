/*
 * Carries the data for a checkout request: a required key, an optional creation time and two text
 * identifiers, each capped at 255 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bill_checkout_request
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public DateTime? t_create_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_request_id { get; set; }

        public bill_checkout_request()
        {
        }
    }
}

/*
 * Holds one station record as a plain data class, with a key, an operator, MAC and IP addresses, a
 * status, a type, a number, a name, and login, logout and keepalive times. DataAnnotations
 * validation checks the length rules on these values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class base_serve_station
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { set; get; }
        public Nullable<int> i_operater_pk { set; get; }
        public Nullable<System.DateTime> t_create_time { set; get; }
        /// <summary>
        /// StringLength allows null and fails only past 255 characters; the {0} in the message is
        /// filled with the member's display name.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac_address { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_ip_address { set; get; }
        public Nullable<int> i_status { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_type { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { set; get; }
        public Nullable<System.DateTime> t_login_time { set; get; }
        public Nullable<System.DateTime> t_logout_time { set; get; }
        public Nullable<System.DateTime> t_last_keepalive_time { set; get; }
        /// <summary>
        /// New records start with the operator key and status at 0 rather than null.
        /// </summary>
        public base_serve_station()
        {
            this.i_operater_pk = 0;
            this.i_status = 0;
        }
    }
}

/*
 * Holds one record as a plain data class, tying v_gnmk_no and v_kjj to a MAC address, an operator,
 * a name and a creation time, with each text value limited to 255 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class base_shortcut_key_set
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { set; get; }
        public Nullable<System.DateTime> t_create_time { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_gnmk_no { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac_address { set; get; }
        public Nullable<int> i_operater_pk { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_kjj { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { set; get; }
        /// <summary>
        /// Only the operator key is preset to 0; the creation time stays null until it is set.
        /// </summary>
        public base_shortcut_key_set()
        {
            this.i_operater_pk = 0;
        }
    }
}

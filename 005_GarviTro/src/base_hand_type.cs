/*
 * Holds one record as a plain class whose string fields carry DataAnnotations length limits and
 * whose other fields are nullable numbers and a nullable timestamp. The constructor starts every
 * nullable number at zero, so a new instance reads 0 there rather than null, while the strings and
 * t_create_time stay null until set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
 
namespace GarviTro
{
    public class base_hand_type
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// StringLength only reports longer values when validation runs; it does not cut the
        /// string, and {0} in the message is filled with the property's display name.
        /// </summary>
        [StringLength(50,ErrorMessage = "{0}长度不能超过50")]
        public string v_no { get; set; }

        [StringLength(255,ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }

        [StringLength(255,ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }

        /// <summary>
        /// The constructor leaves this null, unlike the nullable numbers below.
        /// </summary>
        public DateTime? t_create_time { get; set; }

        public int? i_operater_pk { get; set; }

        [StringLength(255,ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { get; set; }

        public int? i_sort_num { get; set; }

        public int? i_goods_pk { get; set; }

        [StringLength(255,ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_name { get; set; }

        public int? i_xf_flag { get; set; }

        public decimal? f_goods_amount { get; set; }

        public int? i_hand_role { get; set; }

        public int? i_tickets_server_cycle { get; set; }

        public int? i_version { get; set; }

        public int? i_child { get; set; }

        public int? i_item_type { get; set; }

        public int? i_gender { get; set; }

        public base_hand_type()
        {
            this.i_operater_pk = 0;
            this.i_sort_num = 0;
            this.i_goods_pk = 0;
            this.i_xf_flag = 0;
            // The int literal 0 converts implicitly to decimal?, so the amount starts at 0m.
            this.f_goods_amount = 0;
            this.i_hand_role = 0;
            this.i_tickets_server_cycle = 0;
            this.i_version = 0;
            this.i_child = 0;
            this.i_item_type = 0;
            this.i_gender = 0;
        }
    }
}

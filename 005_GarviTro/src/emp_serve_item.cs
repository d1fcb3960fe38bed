/*
 * Holds one record linking an operator, an employee and an item with status, timing and type
 * values, and declares DataAnnotations rules that are checked only when a validator runs, not when
 * a property is set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class emp_serve_item
    {        
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        public DateTime? t_create_time { get; set; }

        public int? i_operater_pk { get; set; }

        /// <summary>
        /// Each 255-character limit is checked only during validation; a null string passes, and
        /// {0} in the message is replaced with the member's name.
        /// </summary>
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_operater { get; set; }

        public int? i_emp_pk { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_emp_no { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_emp_name { get; set; }

        public int? i_item_pk { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_no { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_name { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_guid { get; set; }

        public int? i_item_serve_time { get; set; }

        public int? i_status { get; set; }

        public int? i_clock_way { get; set; }

        public DateTime? t_pg_time { get; set; }

        public DateTime? t_sz_time { get; set; }

        public DateTime? t_xz_time { get; set; }

        public int? i_item_type { get; set; }

        /// <summary>
        /// Sets each nullable integer to 0 so a new record starts with zeros rather than nulls; the
        /// dates and strings stay null and pk keeps its default of 0.
        /// </summary>
        public emp_serve_item()
        {
            this.i_operater_pk = 0;
            this.i_emp_pk = 0;
            this.i_item_pk = 0;
            this.i_item_serve_time = 0;
            this.i_status = 0;
            this.i_clock_way = 0;
            this.i_item_type = 0;
        }
    }
}

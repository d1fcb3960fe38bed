/*
 * Holds a rule record checked through data annotations, where only the integer key is marked
 * required and each string is capped at 255 characters. Timestamps, nullable integers and paired
 * integer and name fields make up the rest. A second partial declaration supplies a constructor
 * that sets five nullable integers to zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public partial class base_room_consume_rule
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// With no Required attribute, a null or empty name passes validation, and StringLength
        /// only rejects strings longer than 255.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }

        public Nullable<System.DateTime> t_kf_time { get; set; }

        public Nullable<System.DateTime> t_time_bt { get; set; }

        public Nullable<System.DateTime> t_time_zt { get; set; }

        public Nullable<int> i_kx_time { get; set; }

        public Nullable<int> i_px_pk_bt { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_px_name_bt { get; set; }

        public Nullable<int> i_zt_px_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_zt_px_name { get; set; }

        public Nullable<System.DateTime> t_create_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operate_name { get; set; }

        public Nullable<int> i_operater_pk { get; set; }

        public Nullable<int> i_version { get; set; }

            }
    public partial class base_room_consume_rule
    {
        public base_room_consume_rule()
        {

            // The date fields and all strings stay null, and only these five integers start at 0.
            this.i_kx_time = 0;
            this.i_px_pk_bt = 0;
            this.i_zt_px_pk = 0;
            this.i_operater_pk = 0;
            this.i_version = 0;
        }
    }
}

/*
 * Holds one role record as a plain data class, with a number, v_nmae, roster type,
 * i_enable_clockin, operator and creation time, whose lengths DataAnnotations validation checks.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class base_server_work_role
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_nmae { set; get; }
        public Nullable<int> i_roster_type { set; get; }
        public Nullable<int> i_enable_clockin { set; get; }
        public Nullable<int> i_operate_pk { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { set; get; }
        public Nullable<System.DateTime> t_create { set; get; }
        /// <summary>
        /// Roster type, i_enable_clockin and the operator key start at 0, so an unset record reads
        /// 0 rather than null.
        /// </summary>
        public base_server_work_role()
        {
            this.i_roster_type = 0;
            this.i_enable_clockin = 0;
            this.i_operate_pk = 0;
        }
    }
}

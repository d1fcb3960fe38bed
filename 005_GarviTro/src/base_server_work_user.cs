/*
 * Holds one record as a plain data class, pairing a staff key and name with a role key and name,
 * plus the operator and creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class base_server_work_user
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { set; get; }
        public Nullable<int> i_staff { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_staff_name { set; get; }
        public Nullable<int> i_role { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_role_name { set; get; }
        public Nullable<int> i_operate { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator { set; get; }
        public Nullable<System.DateTime> t_create { set; get; }
        /// <summary>
        /// The staff, role and operator keys start at 0, so a new record reads 0 rather than null
        /// until they are assigned.
        /// </summary>
        public base_server_work_user()
        {
            this.i_staff = 0;
            this.i_role = 0;
            this.i_operate = 0;
        }
    }

}

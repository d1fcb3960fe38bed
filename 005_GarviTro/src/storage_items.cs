/*
 * Holds one record of item data as a plain class with get/set properties: integer keys, strings,
 * two decimal amounts and several timestamps, and no behaviour beyond its constructor. Data
 * annotations let a DataAnnotations validator check an instance: every string property has a
 * 255-character limit and pk is marked required. The constructor presets every nullable numeric
 * field to zero, so only the string and date fields start out null.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public class storage_items
    {
        /// <summary>
        /// Setting these in the constructor means a new object reads 0 rather than null for these
        /// fields; a caller or model binder can still assign null later, because the types stay
        /// Nullable.
        /// </summary>
        public storage_items()
        {
            this.i_status = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            // The M suffix makes these decimal literals, matching the Nullable<decimal> type of
            // f_money and f_amount.
            this.f_money = 0M;
            this.f_amount = 0M;
            this.i_chuli_pk = 0;
            this.i_czzl_pk = 0;
            this.i_wp_lx_pk = 0;
            this.i_wp_wz_pk = 0;
            this.i_lq_operator_pk = 0;
            this.i_cl_operator_pk = 0;
        }
    
        /// <summary>
        /// When validation fails, the {0} placeholder in the message is replaced with the
        /// property's display name, here pk.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// A string longer than 255 characters fails validation with this message; a null string
        /// passes, so the limit does not make the field mandatory.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_no { get; set; }
        public Nullable<int> i_status { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_specs { get; set; }
        /// <summary>
        /// Date fields get no default in the constructor and stay null until set.
        /// </summary>
        public Nullable<System.DateTime> t_start_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_mark { get; set; }
        public Nullable<int> i_operator_pk { get; set; }
        public Nullable<int> i_delete { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_phone { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_kh_name { get; set; }
        public Nullable<decimal> f_money { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_color { get; set; }
        public Nullable<System.DateTime> t_lq_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }
        public Nullable<decimal> f_amount { get; set; }
        public Nullable<System.DateTime> t_end_time { get; set; }
        public Nullable<System.DateTime> t_chuli_time { get; set; }
        public Nullable<System.DateTime> t_baocun_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_chuli_name { get; set; }
        public Nullable<int> i_chuli_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_czzl_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_czzl_no { get; set; }
        public Nullable<int> i_czzl_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_lx_name { get; set; }
        public Nullable<int> i_wp_lx_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_wz_name { get; set; }
        public Nullable<int> i_wp_wz_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_chuli_reason { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_wp_jc_mark { get; set; }
        public Nullable<int> i_lq_operator_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_lq_operator_name { get; set; }
        public Nullable<int> i_cl_operator_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_cl_operator_name { get; set; }
    }
}

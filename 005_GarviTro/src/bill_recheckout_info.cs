/*
 * Holds one record of money amounts, identifiers, operator names and timestamps as plain
 * properties, with DataAnnotations attributes that a validator checks against each value. The
 * constructor gives every nullable number a starting value of zero, so only the string and
 * DateTime properties start out null. No method here computes or links the amounts; callers fill
 * and read the properties directly.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;
    
    public class bill_recheckout_info
    {
        /// <summary>
        /// Zeroing each nullable decimal and int means a new instance reports 0 for these amounts
        /// and ids rather than null; pk is a plain int and already defaults to 0.
        /// </summary>
        public bill_recheckout_info()
        {
            this.f_yingshou_money = 0M;

            this.i_donate_kind = 0;

            this.f_youhui_money = 0M;

            this.f_shishou_money = 0M;

            this.f_service_money = 0M;

            this.f_zhaoling_money = 0M;

            this.i_operator_pk = 0;

            this.i_youhui_pk = 0;

            this.i_delete = 0;

            this.i_status = 0;

            this.f_moling_money = 0M;

            this.f_zhekou_money = 0M;

            this.f_miandan_money = 0M;

            this.f_zengsong_money = 0M;
        }
        
        /// <summary>
        /// Validation messages format the member's name into {0}.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// A value longer than 255 characters fails validation, for example 256; a null string
        /// passes this attribute.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hy_no { get; set; }
        /// <summary>
        /// This property can still become null, but only if a caller assigns null after
        /// construction.
        /// </summary>
        public Nullable<decimal> f_yingshou_money { get; set; }
        public Nullable<int> i_donate_kind { get; set; }
        public Nullable<decimal> f_youhui_money { get; set; }
        public Nullable<decimal> f_shishou_money { get; set; }
        public Nullable<decimal> f_service_money { get; set; }
        public Nullable<decimal> f_zhaoling_money { get; set; }
        /// <summary>
        /// The constructor leaves this DateTime null, as it does t_tuidan_time, until a caller
        /// assigns it.
        /// </summary>
        public Nullable<System.DateTime> t_create_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mark { get; set; }
        public Nullable<int> i_operator_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_bills_no { get; set; }
        public Nullable<int> i_youhui_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no { get; set; }
        public Nullable<int> i_delete { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_youhui_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_youhui_operator_name { get; set; }
        public Nullable<int> i_status { get; set; }
        public Nullable<System.DateTime> t_tuidan_time { get; set; }
        public Nullable<decimal> f_moling_money { get; set; }
        public Nullable<decimal> f_zhekou_money { get; set; }
        public Nullable<decimal> f_miandan_money { get; set; }
        public Nullable<decimal> f_zengsong_money { get; set; }
    }
}

/*
 * Plain data holder for one detail row: attributes set length and required rules that a
 * DataAnnotations validator checks, and the constructor sets most nullable numeric properties to
 * zero, so a new instance reads 0 for them instead of null. Properties declared after the
 * constructor are not set and keep the language defaults.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class mem_recharge_time_detail_record
    {
        /// <summary>
        /// StringLength limits apply only when a validator or model binder runs; a null string
        /// passes, and {0} in the message is replaced by the property's display name.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no { get; set; }
        public int? i_good_pk { get; set; }
        [StringLength(4000, ErrorMessage = "{0}长度不能超过4000")]
        public string v_good_no { get; set; }
        [StringLength(4000, ErrorMessage = "{0}长度不能超过4000")]
        public string v_good_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }
        public int? i_operator_pk { get; set; }
        /// <summary>
        /// pk is a non-nullable int, so it is 0 on a new instance unless assigned.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public int? i_delete { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mem_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no { get; set; }
        public int? i_good_time { get; set; }
        [StringLength(4000, ErrorMessage = "{0}长度不能超过4000")]
        public string v_good_type_name { get; set; }
        public DateTime? t_create_time { get; set; }
        public int? i_type { get; set; }
        public int? i_correlate_pk { get; set; }
        public int? i_now_total_time { get; set; }
        public int? i_package_pk { get; set; }
        public int? i_operation_type { get; set; }
        public decimal? f_price { get; set; }
        public decimal? f_money { get; set; }
        public decimal? f_modify_price { get; set; }
        public decimal? f_integral { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_guid { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public mem_recharge_time_detail_record()
        {
            SetDefaultValueByConstructor();
        }

        /// <summary>
        /// Called only from the constructor; after it, for example, f_price reads 0 rather than
        /// null, while the string properties and t_create_time stay null.
        /// </summary>
        private void SetDefaultValueByConstructor()
        {
            i_good_pk = 0;
            i_operator_pk = 0;
            i_delete = 0;
            i_good_time = 0;
            i_type = 0;
            i_correlate_pk = 0;
            i_now_total_time = 0;
            i_package_pk = 0;
            i_operation_type = 0;
            f_price = 0;
            f_money = 0;
            f_modify_price = 0;
            f_integral = 0;
        }
        /// <summary>
        /// Not set by the constructor: f_amount, v_good_pk and i_g_time start as null, i_count and
        /// f_realitys start at 0 because they are non-nullable, and the strings start as null.
        /// </summary>
        public decimal? f_amount { get; set; }
        public int i_count { get; set; }
        public string v_detail_information { get; set; }
        public int? v_good_pk { get; set; }
        public string v_mem_pk { get; set; }
        public decimal f_realitys { get; set; }
        public int? i_g_time { get; set; }
    }
}

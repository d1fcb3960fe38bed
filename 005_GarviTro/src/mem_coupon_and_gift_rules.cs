/*
 * Four plain data classes hold member coupon records, gift items, gift item rules and given rules,
 * with lengths and required fields checked by DataAnnotations attributes. Each constructor sets
 * chosen nullable numeric properties to zero, so they start as 0 rather than null. Strings, dates
 * and any property not set in a constructor start as null. The classes have no methods and no
 * shared state.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class mem_discount_coupon
    {
        /// <summary>
        /// Only three properties get defaults here; i_source, t_create_time and the strings stay
        /// null, so code reading them must handle null.
        /// </summary>
        public mem_discount_coupon()
        {
            this.i_operater_pk = 0;
            this.i_discount_coupon_pk = 0;
            this.f_amount = 0m;
        }

        /// <summary>
        /// When validation runs, {0} is replaced with the property's display name, which is the
        /// property name unless a display attribute says otherwise.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public int? i_operater_pk { get; set; }
        public DateTime? t_create_time { get; set; }
        /// <summary>
        /// StringLength treats null as valid, so an unset value passes; a 256-character string
        /// fails this 255 limit.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mem_card_no { get; set; }
        public int? i_discount_coupon_pk { get; set; }
        public decimal? f_amount { get; set; }
        public int? i_source { get; set; }
        public string v_code_num { get; set; }
        public string v_junmp_id { get; set; }
    }

    public class mem_gift_item
    {
        /// <summary>
        /// All nine nullable numeric properties start at zero, so summing f_total_money or f_amount
        /// over new items needs no null check until a caller assigns null.
        /// </summary>
        public mem_gift_item()
        {
            this.i_good_type = 0;
            this.i_goods_pk = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.f_total_money = 0m;
            this.i_dalei_pk = 0;
            this.f_amount = 0m;
            this.i_danwei_pk = 0;
            this.i_gift_rule_pk = 0;
        }

        public int? i_good_type { get; set; }
        /// <summary>
        /// The limit in this class is 256, one more than in mem_discount_coupon, so a 256-character
        /// value passes here but fails there.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get; set; }
        public int? i_goods_pk { get; set; }
        public DateTime? t_create_time { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }
        public int? i_operator_pk { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public int? i_delete { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_specs { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_goods_name { get; set; }
        public decimal? f_total_money { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_danwei_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dalei_name { get; set; }
        public int? i_dalei_pk { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_goods_no { get; set; }
        public decimal? f_amount { get; set; }
        public int? i_danwei_pk { get; set; }
        public int? i_gift_rule_pk { get; set; }
    }

    public class mem_gift_item_rule
    {
        /// <summary>
        /// f_ks_money and f_js_money both start at 0m, and nothing here checks that one is not
        /// greater than the other.
        /// </summary>
        public mem_gift_item_rule()
        {
            this.f_ks_money = 0m;
            this.f_js_money = 0m;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.f_total_money = 0m;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get; set; }
        public decimal? f_ks_money { get; set; }
        public decimal? f_js_money { get; set; }
        public DateTime? t_create_time { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }
        public int? i_operator_pk { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public int? i_delete { get; set; }
        public decimal? f_total_money { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
    }

    public class mem_given_rules
    {
        public mem_given_rules()
        {
            // f_send_rate starts at 0m like the money fields, so a new rule carries zero amounts
            // and a zero rate rather than null.
            this.f_start_money = 0m;
            this.f_send_money = 0m;
            this.i_delete = 0;
            this.f_end_money = 0m;
            this.f_send_rate = 0m;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get; set; }
        public decimal? f_start_money { get; set; }
        public decimal? f_send_money { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public int? i_delete { get; set; }
        public DateTime? t_create_time { get; set; }
        public decimal? f_end_money { get; set; }
        public decimal? f_send_rate { get; set; }
    }
}

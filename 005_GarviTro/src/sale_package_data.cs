using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// data
    public class sale_package_data
    {
        /// v_no
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no { get; set; }

        /// v_name
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name { get; set; }

        /// t_create_time
        public DateTime? t_create_time { get; set; }

        /// i_operator_pk
        public int? i_operator_pk { get; set; } = 0;

        /// pk
		[Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// v_operator_name
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// v_shortcodes
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_shortcodes { get; set; }

        /// f_price
		[Required(ErrorMessage = "您需要填写{0}！")]
        public decimal f_price { get; set; }

        /// f_mem_price
		[Required(ErrorMessage = "您需要填写{0}！")]
        public decimal f_mem_price { get; set; }

        /// f_cost_price
		[Required(ErrorMessage = "您需要填写{0}！")]
        public decimal f_cost_price { get; set; }

        /// f_integral_number
		[Required(ErrorMessage = "您需要填写{0}！")]
        public decimal f_integral_number { get; set; }

        /// i_enable_integral
        public int? i_enable_integral { get; set; } = 0;

        /// f_mem_price2
		[Required(ErrorMessage = "您需要填写{0}！")]
        public decimal f_mem_price2 { get; set; }

        /// f_mem_price3
		[Required(ErrorMessage = "您需要填写{0}！")]
        public decimal f_mem_price3 { get; set; }

        /// i_zengsong_flag
        public int? i_zengsong_flag { get; set; } = 0;

        /// i_checkout_modif_price_flag
        public int? i_checkout_modif_price_flag { get; set; } = 0;

        /// i_checkout_combination_flag
        public int? i_checkout_combination_flag { get; set; } = 0;

        /// i_checkout_coupons_flag
        public int? i_checkout_coupons_flag { get; set; } = 0;

        /// i_auto_combination_combo_number
        public int? i_auto_combination_combo_number { get; set; } = 0;

        /// i_enabled_item_auto_combination_combo_flag
        public int? i_enabled_item_auto_combination_combo_flag { get; set; } = 0;

        /// i_enabled_item_auto_combination_combo_amount
        public int? i_enabled_item_auto_combination_combo_amount { get; set; } = 0;

        /// i_combination_time_Package
        public int? i_combination_time_Package { get; set; } = 0;

        /// i_zdxf
        public int? i_zdxf { get; set; } = 0;

        /// i_jm_tickets
        public int? i_jm_tickets { get; set; } = 0;

        /// i_checkout_combination_type
        public int? i_checkout_combination_type { get; set; } = 0;

        /// i_version
        public int? i_version { get; set; } = 0;
    }
}

using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// detail
    public class sale_package_detail
    {
        /// v_package_no
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_package_no { get; set; }

        /// i_good_pk
        public int? i_good_pk { get; set; } = 0;

        /// v_good_no
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_good_no { get; set; }

        /// v_good_name
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_good_name { get; set; }

        /// i_operator_pk
        public int? i_operator_pk { get; set; } = 0;

        /// pk
		[Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// v_operator_name
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// i_count
        public int? i_count { get; set; } = 0;

        /// v_good_type_name
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_good_type_name { get; set; }

        /// t_create_time
        public DateTime? t_create_time { get; set; }

        /// i_type
        public int? i_type { get; set; } = 0;

        /// i_good_type_pk
        public int? i_good_type_pk { get; set; } = 0;

        /// f_price
        public decimal? f_price { get; set; } = 0;

        /// f_fzdk_tc
        public decimal? f_fzdk_tc { get; set; } = 0;

        /// f_zdk_tc
        public decimal? f_zdk_tc { get; set; } = 0;

        /// f_jb_tc
        public decimal? f_jb_tc { get; set; } = 0;

        /// i_default
        public int? i_default { get; set; } = 0;

        /// f_call_tc
        public decimal? f_call_tc { get; set; } = 0;

        /// f_select_tc
        public decimal? f_select_tc { get; set; } = 0;

        /// f_addBell_tc
        public decimal? f_addBell_tc { get; set; } = 0;
    }
}

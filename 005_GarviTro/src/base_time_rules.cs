using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 计费规则 (time rule); its fee, session and exceed-billing rows point back through i_jfgz_pk.
    /// </summary>
    public class base_time_rules
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }
        public DateTime? t_create_time { get; set; }
        public int? i_version { get; set; } = 0;
        public int? i_jfgz_type { get; set; } = 0;
        public int? i_fsdjf_type { get; set; } = 0;
        public int? i_jfgz_discount { get; set; } = 0;
        public int? i_bd_xs { get; set; } = 0;
        public decimal? f_bd_xs_money { get; set; } = 0m;
        public int? i_bd_djjf { get; set; } = 0;
        public int? i_bd_djxs { get; set; } = 0;
        public decimal? f_mxs_money { get; set; } = 0m;
        public int? i_djj { get; set; } = 0;
        public int? i_ztjf_or_gbdk_fzs { get; set; } = 0;
        public int? i_fz_mfz { get; set; } = 0;
        public decimal? f_fz_mfz_money { get; set; } = 0m;
        public int? i_fyfd { get; set; } = 0;
        public decimal? f_fyfd_money { get; set; } = 0m;
        public int? i_ktfz { get; set; } = 0;
        public decimal? f_ktfz_money { get; set; } = 0m;
        public int? i_fwf_zdxf { get; set; } = 0;
        public int? i_xs_zdxf { get; set; } = 0;
        public int? i_fwf_ztsbjf { get; set; } = 0;
        public int? i_xs_fwf { get; set; } = 0;
        public int? i_bdn_bsfwf { get; set; } = 0;
        public int? i_kq_dstx { get; set; } = 0;
        public int? i_dstx_time { get; set; } = 0;
        public int? i_kq_yybb { get; set; } = 0;
        public int? i_hy_jf { get; set; } = 0;
        public int? i_hy_bjf { get; set; } = 0;
        public int? i_hy_fwf { get; set; } = 0;
        public int? i_hy_jsf_kyzs { get; set; } = 0;
        public int? i_hy_fwf_kyzs { get; set; } = 0;
        public DateTime? i_start_date { get; set; }
        public DateTime? i_end_date { get; set; }
    }
}

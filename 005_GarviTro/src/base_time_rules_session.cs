using System.ComponentModel.DataAnnotations;
using System;

namespace GarviTro
{
    /// <summary>
    /// 规则套餐
    /// </summary>
    public class base_time_rules_session
    {
        /// <summary>
        /// pk
        /// </summary>
         [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time { get; set; }
        /// <summary>
        /// 操作员pk
        /// </summary>
        public int? i_operator_pk { get; set; } = 0;
        /// <summary>
        /// 操作员名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public int? i_start { get; set; } = 0;
        /// <summary>
        /// 结束时间
        /// </summary>
        public int? i_end { get; set; } = 0;
        /// <summary>
        /// 车场类型
        /// </summary>
        public int? i_cclx { get; set; } = 0;
        /// <summary>
        /// 免费分钟
        /// </summary>
        public int? i_mmfz { get; set; } = 0;
        /// <summary>
        /// 满x送金额
        /// </summary>
        public decimal? f_mxs_money { get; set; } = 0m;
        /// <summary>
        /// 返送的镑数
        /// </summary>
        public decimal? f_fzd_money { get; set; } = 0m;
        /// <summary>
        /// 分钟数
        /// </summary>
        public int? i_fzd { get; set; } = 0;
        /// <summary>
        /// 是否带续时段
        /// </summary>
        public int? i_xsd { get; set; } = 0;
        /// <summary>
        /// 计费规则pk
        /// </summary>
        public int? i_jfgz_pk { get; set; } = 0;
        /// <summary>
        /// 计费规则类型
        /// </summary>
        public int? i_jfgz_type { get; set; } = 0;
        /// <summary>
        /// 续时段金额
        /// </summary>
        public decimal? f_xsd_money { get; set; } = 0m;
        /// <summary>
        /// 活用计费（为1时计算）
        /// </summary>
        public int? i_hyjf { get; set; } = 0;
        /// <summary>
        /// 最大消费（为1计算）
        /// </summary>
        public int? i_zdxf { get; set; } = 0;
    }
}

/*
 * Holds one record linking a web order number to a local order number, along with its processing
 * status, pull time, creation time and remark. Data-annotation attributes cap each string at 256
 * characters and mark the key, status and both times as required.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class bill_web_order
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 对应的订单no
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_web_dd_no { get; set; }

        /// <summary>
        /// 对应的订单no
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dd_no { get; set; }

        /// <summary>
        /// 状态: 0未处理, 1已拉取, 2已确认处理订单
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_status { get; set; }

        /// <summary>
        /// 拉单时间
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_pulling_time { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_create_time { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_remark { get; set; }

        /// <summary>
        /// The constructor assigns nothing. i_status therefore starts at 0, which its comment
        /// defines as unprocessed, the strings start as null, and both DateTime fields start at
        /// DateTime.MinValue.
        /// </summary>
        public bill_web_order()
        {

        }

    }
}

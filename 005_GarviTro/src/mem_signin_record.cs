using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// A sign-in entry that awards points to a member card. Strings here are limited to 256
    /// characters, not the 255 used in the service log, so values copied between the two can fail
    /// validation at 256.
    /// </summary>
    public class mem_signin_record
    {
        /// <summary>
        /// 会员卡号
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no { get; set; }

        /// <summary>
        /// 签到积分
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_integral { get; set; }

        /// <summary>
        /// 创建时间
        /// mysql类型:datetime, 字段注释:
        /// </summary>
        public DateTime? t_create_time { get; set; }

        /// <summary>
        /// 操作人
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_operator_pk { get; set; }

        /// <summary>
        /// 操作人编号
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 操作人姓名
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// v_hy_name
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_name { get; set; }

        /// <summary>
        /// v_hy_lx_no
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get; set; }

        /// <summary>
        /// v_hy_lx_name
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_name { get; set; }

        /// <summary>
        /// v_card_no
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no { get; set; }
        /// <summary>
        /// Points and operator default to zero, so an entry saved without them awards nothing and
        /// carries no operator, instead of holding null.
        /// </summary>
        public mem_signin_record()
        {
            this.i_integral = 0;
            this.i_operator_pk = 0;
        }
    }
}

using System.ComponentModel.DataAnnotations;
using System;

namespace GarviTro
{
    /// <summary>
    /// 系统登陆账号
    /// </summary>
    public class base_user_account
    {
        /// <summary>
        /// 本地主键
        /// </summary>
         [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// 云guid，用于升级，或迁移
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_guid_no { get; set; }
        /// <summary>
        /// 用户名 ，登陆用的用户名称
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }
        /// <summary>
        /// 操作员pk
        /// </summary>
        public int? i_operator_pk { get; set; } = 0;
        /// <summary>
        /// 初始化密码
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_password { get; set; }
        /// <summary>
        /// 店铺编号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_shop_no { get; set; }
        /// <summary>
        /// 店铺名
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_shop_name { get; set; }
        /// <summary>
        /// 公司编号（营业执照）
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_enterprise_no { get; set; }
        /// <summary>
        /// 公司名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_enterprise_name { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_telphone { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_email { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_createtime { get; set; }
    }
}

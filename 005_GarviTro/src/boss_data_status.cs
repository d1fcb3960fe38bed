/*
 * Holds one status record for a client, identified by its dongle id, dongle business id and
 * terminal number. It records creation and last login times, the last MAC and IP addresses, the
 * protection type, a stop or normal state, the linked stop_service key, an expiry date kept as
 * text and a new-version flag. Data annotations cap every string at 256 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class boss_data_status
    {
        /// <summary>
        /// 加密狗编号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dog_id { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_create_time { get; set; }

        /// <summary>
        /// 上次登陆时间
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_login_time { get; set; }

        /// <summary>
        /// Last MAC address recorded for this client; it may be null and can hold up to 256
        /// characters.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_last_mac_address { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_last_ip_address { get; set; }

        /// <summary>
        /// 类型： 软加密：1  硬加密2 无加密：0
        /// </summary>
        public int? i_type { get; set; }

        /// <summary>
        /// 关闭：stop  正常: normal
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_status { get; set; }

        /// <summary>
        /// pk is a non-nullable int, so the Required check always passes. An unassigned key reads
        /// as 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        public int? i_operator_pk { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// boss.stop_service 表中 主键
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_ss_id { get; set; }

        /// <summary>
        /// 终端机编号
        /// </summary>
        public int? i_client { get; set; }

        /// <summary>
        /// 加密狗里的 business_id 
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_business_id { get; set; }

        /// <summary>
        /// 客户端软件过期日期
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_out_date { get; set; }

        /// <summary>
        /// 0没有 1有 提示更新新版本程序 utilite分配
        /// </summary>
        public int? i_new_ver { get; set; }

        /// <summary>
        /// The constructor sets the four nullable ints to 0. By their comments, i_type therefore
        /// starts as no encryption and i_new_ver as no update prompt.
        /// </summary>
        public boss_data_status()
        {
            i_type = 0;
            i_operator_pk = 0;
            i_client = 0;
            i_new_ver = 0;
        }

    }
}

using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro{
    /// <summary>
    ///base_mdz_device_info_mem数据实体类
    /// </summary>
    public class base_mdz_device_info_mem
    {
        /// <summary>
        /// The constructor sets the nullable numeric fields to zero, so a new record holds 0 rather
        /// than null unless a caller clears them. Text fields and t_create_time stay null.
        /// </summary>
        public base_mdz_device_info_mem()
        {
            this.i_operator_pk=0;
            this.i_mdz_device_pk=0;
            // The decimal literal 0m sets the settlement price to zero, so a freshly created row
            // reads as free until a price is assigned.
            this.f_member_money=0m;
            this.i_mem_type_pk=0;
            this.i_server_item_pk=0;
            // This member service time is kept in minutes as a decimal, which allows fractional
            // values such as 0.5.
            this.f_member_time=0m;
        }
        #region 属性
        ///<summary>
        ///编码
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }
        ///<summary>
        ///操作员编码
        /// </summary>
        public int? i_operator_pk { get; set; }
        ///<summary>
        ///操作时间
        /// </summary>
        public DateTime? t_create_time { get; set; }
        ///<summary>
        ///操作名称
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_operator { get; set; }
        ///<summary>
        ///木岛通设备表
        /// </summary>
        public int? i_mdz_device_pk { get; set; }
        ///<summary>
        ///结算价格
        /// </summary>
        public decimal? f_member_money { get; set; }
        ///<summary>
        ///会员类型
        /// </summary>
        public int? i_mem_type_pk { get; set; }
        ///<summary>
        ///会员编号号码
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_mem_type_no { get; set; }
        ///<summary>
        ///服务项目ID
        /// </summary>
        public int? i_server_item_pk { get; set; }
        ///<summary>
        ///服务项目名称
        /// </summary>
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_server_item_name { get; set; }
        ///<summary>
        ///服务项目时间（分钟）
        /// </summary>
        public decimal? f_member_time { get; set; }
        #endregion
    }
}

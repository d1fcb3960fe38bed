using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro{
    /// <summary>
    ///base_mdz_info数据实体类
    /// </summary>
    public class base_mdz_info
    {
        /// <summary>
        /// Only the numeric fields start at zero. v_id, v_ip_address, v_operator and v_remark stay
        /// null, so string columns may be empty after construction.
        /// </summary>
        public base_mdz_info()
        {
            this.i_operator_pk=0;
            // A port of 0 here means no port has been set yet. Callers that open a connection need
            // a real port assigned first.
            this.i_port=0;
            this.i_web_id=0;
            // i_version starts at 0 and nothing in this class raises it, so any versioning has to
            // be done by whoever saves the record.
            this.i_version=0;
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
        ///设备ID
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_id { get; set; }
        ///<summary>
        ///访问IP
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_ip_address { get; set; }
        ///<summary>
        ///操作者
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_operator { get; set; }
        ///<summary>
        ///访问端口
        /// </summary>
        public int? i_port { get; set; }
        ///<summary>
        ///备注
        /// </summary>
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_remark { get; set; }
        ///<summary>
        ///网段ID
        /// </summary>
        public int? i_web_id { get; set; }
        ///<summary>
        ///版本
        /// </summary>
        public int? i_version { get; set; }
        #endregion
    }
}

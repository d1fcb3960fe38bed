using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    ///  机房设备记录表
    /// </summary>
    public class base_equipment_record
    {
        /// <summary>
        /// 自增编号
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 单点号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dd_no { get; set; }

        /// <summary>
        /// 机房编号
        /// </summary>
        public int? i_room_pk { get; set; }

        /// <summary>
        /// 机房号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_no { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public int? i_equipment_pk { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_equipment_name { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int? i_state { get; set; }

        /// <summary>
        /// 开机人员编号
        /// </summary>
        public int? i_start_operator_pk { get; set; }

        /// <summary>
        /// 开机人员
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_start_operator_name { get; set; }

        /// <summary>
        /// 开机时间
        /// </summary>
        public DateTime? t_start_time { get; set; }

        /// <summary>
        /// 关机人员编号
        /// </summary>
        public int? i_end_operator_pk { get; set; }

        /// <summary>
        /// 关机人员
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_end_operator_name { get; set; }

        /// <summary>
        /// 币值
        /// </summary>
        public decimal? f_price { get; set; }

        /// <summary>
        /// 禁分时长
        /// </summary>
        public int? i_jfsc { get; set; }

        /// <summary>
        /// 关机时间
        /// </summary>
        public DateTime? t_end_time { get; set; }

        /// <summary>
        /// 房间名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_name { get; set; }

        /// <summary>
        /// 原始邦定币值
        /// </summary>
        public decimal? f_original_price { get; set; }

        /// <summary>
        /// Every numeric field starts at zero, while the text fields and both start and end times
        /// stay null, so a new record has no session times.
        /// </summary>
        public base_equipment_record()
        {
            i_room_pk = 0;
            i_equipment_pk = 0;
            // State 0 is the starting state for a new record; the other state values are not
            // defined in this class.
            i_state = 0;
            i_start_operator_pk = 0;
            // The end operator id is 0 from the start, so a stop operator cannot be told apart
            // from an unset one by this id alone.
            i_end_operator_pk = 0;
            // Price and original price start at 0 rather than null, so sums over records count an
            // unpriced row as zero instead of skipping it.
            f_price = 0;
            i_jfsc = 0;
            f_original_price = 0;
        }
        public decimal f_cost_money { get; set; }
        public decimal f_amount { get; set; }
    }
}

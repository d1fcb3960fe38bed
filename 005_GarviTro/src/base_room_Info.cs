/*
 * Holds one room record as a flat set of nullable properties. The DataAnnotations attributes set
 * length and presence rules, but these are checked only when something like
 * Validator.TryValidateObject or model binding runs; plain assignment enforces nothing. Most int?
 * and decimal? members start at zero on a new instance, while the DateTime? members and the
 * trailing properties start as null. The nested enum names the integer codes stored in i_status.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class base_room_Info
    {
        /// <summary>
        /// 房台状态 i_status 的取值（与 TableStatus 同值）：0空闲，1占用，2预搭，3请扫，4预订
        /// </summary>
        public enum i_status_state
        {
            /// <summary>
            /// i_status is typed int?, not this enum, so comparisons need a cast such as
            /// (int)i_status_state.occupy, and null or values outside 0 to 4 can still be stored.
            /// </summary>
            idle = 0,
            occupy = 1,
            beddingroom = 2,
            repair = 3,
            reserve = 4
        }

        /// <summary>
        /// During validation, {0} in each ErrorMessage is replaced by the member's display name,
        /// which is the property name here since no Display attribute is given. Since pk is a
        /// non-nullable int, it always holds a value when validated, zero by default.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// StringLength checks only the maximum and lets null pass, so v_no may be unset, while a
        /// 257-character value fails with the message above.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name { get; set; }

        /// <summary>
        /// The initializer only sets the starting value; the setter still accepts null, so readers
        /// must handle both 0 and null.
        /// </summary>
        public int? i_czlx_pk { get; set; } = 0;

        public int? i_czqy_pk { get; set; } = 0;

        public int? i_number_people { get; set; } = 0;
        public int? i_disable { get; set; } = 0;

        public int? i_operator_pk { get; set; } = 0;

        /// <summary>
        /// With no initializer, this stays null until assigned, like the other DateTime? members.
        /// </summary>
        public DateTime? t_create_time { get; set; }

        public int? i_delete { get; set; } = 0;

        /// <summary>
        /// Starts at 0, which matches i_status_state.idle.
        /// </summary>
        public int? i_status { get; set; } = 0;

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dd_no { get; set; }

        public int? i_people { get; set; } = 0;

        public DateTime? t_kaitai_time { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_op_dd_no { get; set; }

        public int? i_temp { get; set; } = 0;

        public int? i_op_status { get; set; } = 0;

        public int? i_op_type { get; set; } = 0;

        /// <summary>
        /// The limit here is 400 characters, unlike the 256 on most strings in the class.
        /// </summary>
        [StringLength(400, ErrorMessage = "{0}长度不能超过400")]
        public string v_gl_no { get; set; }

        public int? i_qingsao { get; set; } = 0;

        public int? i_qingsao_time { get; set; } = 0;

        /// <summary>
        /// Decimal amounts start at 0m rather than null on a new instance.
        /// </summary>
        public decimal? f_dd_money { get; set; } = 0m;

        public decimal? f_cwf_cz_money { get; set; } = 0m;

        public decimal? f_cwf_people_money { get; set; } = 0m;

        public int? i_cwf_type { get; set; } = 0;

        public int? i_ktsp { get; set; } = 0;

        public int? i_mr_jfgz_pk { get; set; } = 0;

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mr_jfgz_name { get; set; }

        public int? i_zdxf { get; set; } = 0;

        public decimal? f_zdxf_money { get; set; } = 0m;

        public int? i_jfgz_pk { get; set; } = 0;

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_jfgz_name { get; set; }

        public decimal? f_room_money { get; set; } = 0m;

        public decimal? f_sp_money { get; set; } = 0m;

        public int? i_jfsc { get; set; } = 0;

        public int? i_ztjf { get; set; } = 0;

        public decimal? f_fwf_money { get; set; } = 0m;

        public int? i_ktcd { get; set; } = 0;

        public int? i_jfjz { get; set; } = 0;

        public decimal? f_yf_money { get; set; } = 0m;

        public int? i_pxxh { get; set; } = 0;

        public int? i_ztsc { get; set; } = 0;

        public DateTime? t_zanting_time { get; set; }

        public int? i_fwf_ztsc { get; set; } = 0;

        public int? i_zhuanzhang { get; set; } = 0;

        public int? i_cwf_discount { get; set; } = 0;

        public int? i_zdxf_free_min { get; set; } = 0;

        public decimal? f_mr_kt_room_money { get; set; } = 0m;

        public decimal? f_kt_room_money { get; set; } = 0m;

        public decimal? f_mfj_money { get; set; } = 0m;

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_lamp_facility_no { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_lamp_switch_no { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_door_lock_floor_code { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_door_lock_room_no_code { get; set; }

        public decimal? f_guest_room_money { get; set; } = 0m;

        public int? i_jfgz_pk_wait { get; set; } = 0;

        public int? i_kt_fjf_discount { get; set; } = 0;

        public int? i_tzjfsc { get; set; } = 0;

        public int? i_tzjf { get; set; } = 0;

        public int? i_gbdk { get; set; } = 0;

        public int? i_czkz_type { get; set; } = 0;

        public int? i_remind { get; set; } = 0;

        public int? i_version { get; set; } = 0;

        /// <summary>
        /// At 1000 characters, this is the longest limit in the class.
        /// </summary>
        [StringLength(1000, ErrorMessage = "{0}长度不能超过1000")]
        public string v_fast_server_content { get; set; }

        public DateTime? t_call { get; set; }

        /// <summary>
        /// The limit is 255, one less than on most other strings here.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }

        public int? i_auto_gbdk { get; set; } = 0;

        public int? i_front_msg_tips { get; set; } = 0;

        public int? i_room_flash_light_tips { get; set; } = 0;

        /// <summary>
        /// 非零时段停房收费
        /// </summary>
        public int? i_zc_ftsdts { get; set; } = 0;

        /// <summary>
        /// 搬卡拖开锁时间
        /// </summary>
        public DateTime? t_bkt_kdtime { get; set; }

        /// <summary>
        /// 搬卡拖开锁类型（0:闭合光控开灯,1:J2,2://Y01）
        /// </summary>
        public int? i_bkt_kdlx { get; set; } = 0;

        /// <summary>
        /// 搬卡拖开锁常开时间（单位：分钟）
        /// </summary>
        public int? i_bkt_kdsc { get; set; } = 0;

        /// <summary>
        /// 灯具状态(1表示灯具处于无客状态，2表示灯具处于入住状态，)
        /// </summary>
        public int? i_lamp_status { get; set; } = 0;

        /// <summary>
        /// From here on there are no initializers or attributes, so the numeric members start as
        /// null rather than 0, and the strings have no length limit during validation.
        /// </summary>
        public int? i_room_state { get; set; }
        public int? i_state { get; set; }
        public decimal? l_ls_price { get; set; }
        public int? v_type_pk { get; set; }
        public int? is_trusteeship { get; set; }
        public string room_guid { get; set; }
        public string v_hand_key { get; set; }
        public string v_kaitai_admin { get; set; }
        public string v_card_no { get; set; }
    }
}

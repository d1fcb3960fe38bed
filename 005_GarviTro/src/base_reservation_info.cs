using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    ///<summary>
    /// 预订信息
    /// </summary>
    public class base_reservation_info
    {
        /// <summary>
        ///主键
        ///</summary>

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// Creation time has no default here, so it stays null until a value is assigned; the
        /// constructor below sets only the int? fields.
        /// </summary>
        public DateTime? t_create_time { get; set; }

        /// <summary>
        ///创建人主键
        ///</summary>

        public int? i_operator_pk { get; set; }

        /// <summary>
        ///创建人姓名
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// 订房单号
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }

        /// <summary>
        ///删除状态
        ///</summary>

        public int? i_delete { get; set; }

        /// <summary>
        /// 预订人姓名
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_yd_name { get; set; }

        /// <summary>
        ///预订人手机
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_yd_mobile { get; set; }

        /// <summary>
        /// 预订时间
        ///</summary>

        public DateTime? t_yd_time { get; set; }

        /// <summary>
        /// 预抵店时间
        ///</summary>

        public int? i_ycfz { get; set; }

        /// <summary>
        /// 人数
        ///</summary>

        public int? i_people { get; set; }

        /// <summary>
        /// 预订单状态
        ///</summary>

        public int? i_yd_order_status { get; set; }

        /// <summary>
        ///预订员主键
        ///</summary>

        public int? i_salesman_pk { get; set; }

        /// <summary>
        /// 预订员姓名
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_salesman_name { get; set; }

        /// <summary>
        /// 预订单号
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no { get; set; }

        /// <summary>
        /// 接待员主键
        ///</summary>

        public int? i_reception_pk { get; set; }

        /// <summary>
        /// 接待员姓名
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_reception_name { get; set; }

        /// <summary>
        /// 特区预离抵时间
        ///</summary>

        public int? i_tqylfz { get; set; }

        /// <summary>
        /// 预订确认时间
        ///</summary>

        public int? i_ydscfz { get; set; }

        /// <summary>
        /// 会员主键
        ///</summary>

        public int? i_member_pk { get; set; }

        /// <summary>
        /// 会员姓名
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_member_name { get; set; }

        /// <summary>
        /// 房单类型
        ///</summary>

        public int? i_type { get; set; }

        /// <summary>
        /// 预订项目名称
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_yd_item_name { get; set; }

        /// <summary>
        /// 房间类型主键
        ///</summary>

        public int? i_room_pk { get; set; }

        /// <summary>
        /// 房间类型
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_name { get; set; }

        /// <summary>
        ///房间编号
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_no { get; set; }

        /// <summary>
        /// 房间区号主键
        ///</summary>

        public int? i_room_area_pk { get; set; }

        /// <summary>
        /// 房间区号
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_area_name { get; set; }

        /// <summary>
        /// The constructor starts every nullable int field at 0 instead of null, so a new
        /// reservation has zero keys, counts and status until they are set. String fields and the
        /// two times are left null.
        /// </summary>
        public base_reservation_info()
            {
            // 0 is the value a new instance carries when no operator is assigned, distinct from a
            // null loaded from storage.
            this.i_operator_pk = 0;
            // A new reservation starts with a delete state of 0; any other meaning of the values
            // is decided outside this class.
            this.i_delete = 0;
            this.i_ycfz = 0;
            // Headcount starts at 0, so code that reads i_people sees zero rather than null on a
            // reservation that was never filled in.
            this.i_people = 0;
            this.i_yd_order_status = 0;
            this.i_salesman_pk = 0;
            this.i_reception_pk = 0;
            this.i_tqylfz = 0;
            this.i_ydscfz = 0;
            // Key fields such as member, salesman, reception, room and area start at 0, so a check
            // for "no link" has to treat 0 as well as null.
            this.i_member_pk = 0;
            this.i_type = 0;
            this.i_room_pk = 0;
            this.i_room_area_pk = 0;
            }
    }
}

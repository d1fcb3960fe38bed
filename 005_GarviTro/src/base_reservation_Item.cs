using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    ///<summary>
    /// 预订信息项目
    /// </summary>
    public class base_reservation_Item
    {
        /// <summary>
        ///主键
        ///</summary>

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 物品主键
        ///</summary>

        public int? i_good_pk { get; set; }

        /// <summary>
        /// 物品编号
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_good_no { get; set; }

        /// <summary>
        /// 物品名称
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_good_name { get; set; }

        /// <summary>
        /// 物品类型
        ///</summary>

        public int? i_type { get; set; }

        /// <summary>
        /// 单价
        ///</summary>

        public decimal? f_price { get; set; }

        /// <summary>
        /// 数量
        ///</summary>

        public decimal? f_quantity { get; set; }

        /// <summary>
        /// 积分
        ///</summary>

        public decimal? f_integral { get; set; }

        /// <summary>
        /// 折扣
        ///</summary>

        public decimal? f_discount { get; set; }

        /// <summary>
        /// 折后单价
        ///</summary>

        public decimal? f_afterDiscountPrice { get; set; }

        /// <summary>
        /// 提成员工
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_strCommissionStaff { get; set; }

        /// <summary>
        ///GUID
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_guid { get; set; }

        /// <summary>
        ///预约号
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_yyh_no { get; set; }

        /// <summary>
        /// 操作人主键
        ///</summary>

        public int? i_operator_pk { get; set; }

        /// <summary>
        /// 操作人姓名
        ///</summary>

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }

        /// <summary>
        ///操作时间
        ///</summary>

        public DateTime? t_create_time { get; set; }

        /// <summary>
        /// As with the reservation, the constructor sets every nullable numeric field to 0, so
        /// price, quantity, points and discount are zero, not null, on a new item. Strings and the
        /// creation time stay null.
        /// </summary>
        public base_reservation_Item()
            {
            this.i_good_pk = 0;
            this.i_type = 0;
            // These decimals start at 0 independently. No field is computed from another here, so
            // f_afterDiscountPrice does not follow from f_price and f_discount unless some caller
            // sets it.
            this.f_price = 0;
            this.f_quantity = 0;
            this.f_integral = 0;
            // A discount of 0 is only the starting value. Nothing in this class says whether 0
            // means no discount or full discount.
            this.f_discount = 0;
            this.f_afterDiscountPrice = 0;
            this.i_operator_pk = 0;
            }
    }
}

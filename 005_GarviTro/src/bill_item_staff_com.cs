/*
 * Holds one staff member's commission entry for a bill item, linking the staff, duty, bill item
 * and bill number. i_commission_type selects between a ratio and a fixed amount. The constructor
 * zeroes every nullable number except t_create_time, so either commission path reads 0 until
 * filled.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bill_item_staff_com
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// 员工pk
        /// </summary>
        public int? i_staff_pk { get; set; }
        /// <summary>
        /// 员工号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_staff_no { get; set; }
        /// <summary>
        /// 员工名
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_staff_name { get; set; }
        /// <summary>
        /// 职位pk
        /// </summary>
        public int? i_duty_pk { get; set; }
        /// <summary>
        /// 职位名
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_duty_name { get; set; }
        /// <summary>
        /// 0按比例 1按固定金额
        /// </summary>
        public int? i_commission_type { get; set; }
        /// <summary>
        /// 员工订单提成比例(1-100)
        /// </summary>
        public decimal? f_commission_ratio { get; set; }
        /// <summary>
        /// 员工订单提成固定金额
        /// </summary>
        public decimal? f_commission_fixedMoney { get; set; }
        /// <summary>
        /// 账单子项目pk
        /// </summary>
        public int? i_bill_item_pk { get; set; }
        public DateTime? t_create_time { get; set; }
        /// <summary>
        /// 账单号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_bill_no { get; set; }
        /// <summary>
        /// 0/1是否指定提成
        /// </summary>
        public int? i_assign_guest { get; set; }
        /// <summary>
        /// The strings v_staff_no, v_staff_name, v_duty_name and v_bill_no are left null.
        /// </summary>
        public bill_item_staff_com()
        {

            i_staff_pk = 0;
            i_duty_pk = 0;
            // 0 selects the ratio path, per the field's own note.
            i_commission_type = 0;
            // One local is reused to put 0 into both decimal commission fields. With both set, an
            // unfilled ratio or fixed amount reads 0 and not null.
            decimal f_Empty;
            f_Empty = 0; f_commission_ratio = f_Empty;
            f_Empty = 0; f_commission_fixedMoney = f_Empty;
            i_bill_item_pk = 0;
            // 0 marks the commission as not assigned under the field's 0/1 flag.
            i_assign_guest = 0;

        }
    }
}

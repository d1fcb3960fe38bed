/*
 * Adds a settable selection flag and three extra record fields to the inherited
 * mem_items_time_data type, all as plain auto-properties with no logic of their own.
 */
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    public class GoodsOrServerItemInfo : mem_items_time_data
    {
        /// <summary>
        /// Starts as false, and nothing in this class changes it.
        /// </summary>
        public bool IsSelect { get; set; }
        /// <summary>
        /// 续费次数
        /// </summary>
        public int i_recharge_count { get; set; }

        /// <summary>
        /// 开卡类型
        /// </summary>
        public string v_type_name { get; set; }

        /// <summary>
        /// 产品备注
        /// </summary>
        public string v_mark { get; set; }

    }
}

using System;
using GarviTro;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 技师钟示器显示内容：空闲时为空，否则显示时间，或预约项目的下单时间与房间
    /// </summary>
    public static class ZenrarenSMILHelper
    {
        /// <summary>
        /// 技师显示内容：状态 0 或没有时间时为空（空闲），否则显示时间（时:分）
        /// </summary>
        /// <param name="time">显示的时间</param>
        /// <param name="state">0 空闲，1 显示时间</param>
        public static string GetJishiSmil(DateTime? time, int state)
        {
            if (time == null || state == 0)
            {
                return string.Empty;
            }
            return time.Value.ToString("HH:mm");
        }

        /// <summary>
        /// 技师预约显示内容：预约项目的下单时间（时:分）与房间
        /// </summary>
        /// <param name="item">预约的预结项目</param>
        public static string GetJishiSmil(bill_prestore_item item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            string time = item.t_place_order_time.HasValue ? item.t_place_order_time.Value.ToString("HH:mm") : string.Empty;
            return string.Format("{0} {1}", time, string.IsNullOrEmpty(item.v_room_name) ? item.v_room_no : item.v_room_name).Trim();
        }
    }
}

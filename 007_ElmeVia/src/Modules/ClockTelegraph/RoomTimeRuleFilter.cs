using GarviTro;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 房台计时规则筛选：房台默认计时规则对应的规则
    /// </summary>
    public class RoomTimeRuleFilter
    {
        public base_room_Info RoomInfo { get; set; }

        public bool IsMatch(base_time_rules rule)
        {
            return rule != null && RoomInfo != null && rule.pk == RoomInfo.i_jfgz_pk;
        }
    }
}

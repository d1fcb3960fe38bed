using GarviTro;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 房台状态复位
    /// </summary>
    public static class RoomStatusHelper
    {
        /// <summary>
        /// 清除房台的开台状态（开台时间、暂停时间、关联单号、计费规则名称、灯控状态），
        /// 与撤台、报钟器退房时的复位相同；房台状态（空闲/待清洁）由调用方先定好，这里不改。
        /// </summary>
        public static void ResetRoomStatus(base_room_Info roomInfo)
        {
            if (roomInfo == null)
            {
                return;
            }
            roomInfo.t_kaitai_time = null;
            roomInfo.t_zanting_time = null;
            roomInfo.v_op_dd_no = null;
            roomInfo.v_jfgz_name = null;
            roomInfo.i_lamp_status = 0;
        }
    }
}

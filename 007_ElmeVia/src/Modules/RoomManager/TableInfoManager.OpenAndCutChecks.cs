/*
 * Validates whether a room record may be started or cut offline, returning true or false with a
 * reason string through an out parameter. IsStartOpenTable checks only the passed-in model.
 * CutTableMessage reloads the record through the data layer by its pk, then checks its status,
 * operating status and temporary flag in a fixed order.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using System.Dynamic;
using QuaviNex;
using ElmeVia.Modules.StaticVariables;
using WebSocketSharp;
using Newtonsoft.Json;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 房间信息操作类
    /// </summary>
    public partial class TableInfoManager
    {
        /// <summary>
        ///  检测是否可以启台
        /// </summary>
        /// <param name="roomInfoModel">房间实体</param>
        /// <param name="message">信息</param>
        /// <returns></returns>
        public static bool IsStartOpenTable(base_room_Info roomInfoModel, out string message)
        {
            // Callers get an empty message on success, and every failing branch overwrites it
            // before returning false.
            message = "";
            if (roomInfoModel == null)
            {
                message = "房台信息不存在！";
                return false;
            }

            // Only i_status values 3 and 5 are rejected, so any other value, including 0, passes.
            if (roomInfoModel.i_status == 3)
            {
                message = "房台当前状态不能启台！";
                return false;
            }

            if (roomInfoModel.i_status == 5)
            {
                message = "房台已停用，不能启台！";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 切下线
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <returns></returns>
        public static bool CutTableMessage(base_room_Info roomInfo, out string message)
        {
            message = "";
            if (roomInfo == null)
            {
                message = "房台信息为空！";
                return false;
            }

            // The checks below use the stored record, not the caller's copy, and a null reload
            // gives the same message as a null argument.
            roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(roomInfo.pk);
            if (roomInfo == null)
            {
                message = "房台信息为空！";
                return false;
            }

            if (roomInfo.i_status == 0)
            {
                message = "房台未启用！";
                return false;
            }

            // After the 0 check, only statuses 1 and 2 go on; for example, 4 fails here.
            if (roomInfo.i_status != 1 && roomInfo.i_status != 2)
            {
                message = "房台当前状态不能切下线！";
                return false;
            }

            if (roomInfo.i_op_status == 0)
            {
                message = "房台未上线，不能切下线！";
                return false;
            }

            // The temporary flag is checked last, so a temporary room whose i_op_status is 0 gets
            // the operating-status message instead.
            if (roomInfo.i_temp == 1)
            {
                message = "临时房台不能切下线！";
                return false;
            }

            return true;
        }
    }
}

/*
 * Carries out room and table operations requested by the mobile app: merging tables, undoing a
 * merge, cancelling a reservation, setting or clearing maintenance, and a scan-triggered status
 * change. Each handler receives an untyped request object, casts it to its own model class and
 * looks up the room by number. It then runs a check from MergeRoomManager or TableInfoManager,
 * which reports a reason through an out message, and changes the room only if that check passes.
 * Every path shown ends by pushing a reply built by GetResultData, carrying the request's bizNo so
 * the app can match the reply to its request. The handlers return nothing, so the pushed message
 * is their only output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GarviTro;

using WebSocketSharp;
using Newtonsoft.Json;

using ElmeVia.Modules.RoomManager;
using ElmeVia.Models.Model.APPManagerParameter;
using ElmeVia.Models.Model;

using QuaviNex;
using VallaNia;
using System.Windows;
using ZXing;
using System.Drawing.Imaging;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using BribeRo;
using ElmeVia.Modules.APPManager;

namespace ElmeVia.Modules.APPManager
{
    /// <summary>
    /// 提供给官方的移动应用的WEBAPI
    /// </summary>
    public partial class WebManagerAPP
    {
        /// <summary>
        /// 合并房间
        /// </summary>
        private static void MergeRoom(object e)
        {
            string msg = "";
            Dictionary<string, object> data = null;

            // The lookup result is passed to the check unverified, so handling a room number that
            // is not found is left to MergeTablesMessage.
            base_room_Info roomInfo = AssistantFunction.GetBaseRoomInfo(((MergeRoomModelClass)e).roomNo);
            #region 合并插台 房台
            // If the main room fails the check, the method replies with a failure and returns
            // before any secondary room is looked up or changed.
            if (!MergeRoomManager.MergeTablesMessage(roomInfo, out msg, false))
            {
                data = GetResultData(((MergeRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleDataServiceMessage(data));
                return;
            }

            List<base_room_Info> ownList = new List<base_room_Info>();
            if (((MergeRoomModelClass)e).roomList != null)
            {
                if (((MergeRoomModelClass)e).roomList.Count > 0)
                {
                    foreach (MergeRoomModelClassList tableNo in ((MergeRoomModelClass)e).roomList)
                    {
                        // Rooms are compared by number, so the main room is skipped if the request
                        // also lists it among the rooms to merge.
                        if (tableNo.no == AssistantFunction.GetRoomNo(roomInfo))
                            continue;

                        // Unknown room numbers are skipped silently and produce no error in the
                        // reply.
                        var room = AssistantFunction.GetBaseRoomInfo(tableNo.no);
                        if (room == null)
                            continue;

                        // Only rooms with i_status 1 or 2 are merged; any other listed room is
                        // dropped without an error, so the reply may name fewer rooms than were
                        // requested.
                        if (room.i_status == 1 || room.i_status == 2)
                            ownList.Add(room);
                    }
                }
            }
            // The merge is called even when ownList is empty, for example when roomList is null or
            // every listed room was filtered out.
            MergeRoomManager.MergeUsingSelectTable(roomInfo, ownList);
            #endregion

            msg = "";
            // The reply lists the main room first and then each merged room; main A01 merged with
            // A02 and A03 gives "A01,A02,A03".
            List<string> tables = new List<string>();
            tables.Add(AssistantFunction.GetRoomNo(roomInfo));
            foreach (var room in ownList)
            {
                tables.Add(AssistantFunction.GetRoomNo(room));
            }

            data = GetResultData(((MergeRoomModelClass)e).bizNo, InfoStatusType.success, msg);
            data.Add("secondaryRoomNo", string.Join(",", tables));

            WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleDataServiceMessage(data));
        }

        /// <summary>
        /// 取消合并台
        /// </summary>
        private static void CancelMerge(object e)
        {
            string msg = "";
            Dictionary<string, object> data = null;
            List<base_room_Info> ownList = null;

            #region 取消合并插台
            // A null or empty room list gets a failure reply with a fixed message, and no room is
            // touched.
            if (((MergeRoomModelClass)e).roomList == null || 0 == ((MergeRoomModelClass)e).roomList.Count)
            {
                msg = "取消合并失败";
                data = GetResultData(((MergeRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleCancelMergeServiceMessage(data));
                return;
            }

            string errorMsg = "";
            ownList = new List<base_room_Info>();
            // Every listed room is checked before any is released, and the loop goes on after a
            // failure so that all reasons are gathered, one "name：reason" line per failed room.
            foreach (MergeRoomModelClassList tableNo in ((MergeRoomModelClass)e).roomList)
            {
                base_room_Info room = AssistantFunction.GetBaseRoomInfo(tableNo.no);
                if (!TableInfoManager.CutTableMessage(room, out msg))
                {
                    errorMsg += string.Format("{0}：{1}\r\n", tableNo.name, msg);
                    continue;
                }
                ownList.Add(room);
            }
            // The cancel is all-or-nothing: with 3 listed rooms of which 1 fails its check, 2 !=
            // 3, so the collected errors are sent and none of the rooms is released.
            if (ownList.Count != ((MergeRoomModelClass)e).roomList.Count)
            {
                data = GetResultData(((MergeRoomModelClass)e).bizNo, InfoStatusType.fail, errorMsg);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleCancelMergeServiceMessage(data));
                return;
            }
            #endregion

            #region 取消合并
            // Unlike MergeRoom, secondaryRoomNo here lists only the released rooms, in the order
            // of the request's list.
            List<string> tables = new List<string>();
            foreach (base_room_Info room in ownList)
            {
                tables.Add(AssistantFunction.GetRoomNo(room));
                TableInfoManager.UsingSelectTable(room);
            }
            #endregion

            data = GetResultData(((MergeRoomModelClass)e).bizNo, InfoStatusType.success, "");
            data.Add("secondaryRoomNo", string.Join(",", tables));
            WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleCancelMergeServiceMessage(data));
        }

        /// <summary>
        /// 取消预定
        /// </summary>
        private static void CancelRoom(object e)
        {
            string msg = "";
            Dictionary<string, object> data = null;

            base_room_Info roomInfo = AssistantFunction.GetBaseRoomInfo(((CancelRoomModelClass)e).roomNo);

            // The reservation is cancelled only when IsCancelRoomMessage passes; otherwise its
            // message is returned as the failure reason.
            if (!TableInfoManager.IsCancelRoomMessage(roomInfo, out msg))
            {
                data = GetResultData(((CancelRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleCancelRoomServiceMessage(data));
            }
            else
            {
                // The room name is read before UsingCancelReserveTable runs, while the room number
                // in the reply is read after it.
                string roomName = AssistantFunction.GetRoomName(roomInfo);
                TableInfoManager.UsingCancelReserveTable(roomInfo);
                data = GetResultData(((CancelRoomModelClass)e).bizNo, InfoStatusType.success, "取消预定成功");
                data.Add("roomNo", AssistantFunction.GetRoomNo(roomInfo));
                data.Add("roomName", roomName);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleCancelRoomServiceMessage(data));
            }
        }

        /// <summary>
        /// 维修处理
        /// </summary>
        private static void MaintenanceRoom(object e)
        {
            string msg = "";
            Dictionary<string, object> data = null;

            base_room_Info roomInfo = AssistantFunction.GetBaseRoomInfo(((MaintenanceRoomModelClass)e).roomNo);
            RoomOperationType roomOperationType;
            //房台维修
            if (((MaintenanceRoomModelClass)e).type == "maintenance")
            {
                if (!TableInfoManager.IsRoomMaintenance(roomInfo, out msg))
                {
                    data = GetResultData(((MaintenanceRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                    WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleMaintenanceServiceMessage(data));
                }
                else
                {
                    roomOperationType = RoomOperationType.repairOperation;
                    msg = "设置维修成功";

                    // The request's mark is passed through with the operation type; the reply
                    // echoes the room number and the request's type.
                    TableInfoManager.UsingRepairTable(roomInfo, roomOperationType, ((MaintenanceRoomModelClass)e).mark);
                    data = GetResultData(((MaintenanceRoomModelClass)e).bizNo, InfoStatusType.success, msg);
                    data.Add("roomNo", AssistantFunction.GetRoomNo(roomInfo));
                    data.Add("type", ((MaintenanceRoomModelClass)e).type);
                    WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleMaintenanceServiceMessage(data));
                }
            }
            //解除维修
            else if (!TableInfoManager.IsRoomNotMaintenance(roomInfo, out msg))
            {
                data = GetResultData(((MaintenanceRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleMaintenanceServiceMessage(data));
            }
            else
            {
                roomOperationType = RoomOperationType.relieveRepairOperation;
                msg = "解除维修成功";

                TableInfoManager.UsingRepairTable(roomInfo, roomOperationType, ((MaintenanceRoomModelClass)e).mark);
                data = GetResultData(((MaintenanceRoomModelClass)e).bizNo, InfoStatusType.success, msg);
                data.Add("roomNo", AssistantFunction.GetRoomNo(roomInfo));
                data.Add("type", ((MaintenanceRoomModelClass)e).type);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleMaintenanceServiceMessage(data));
            }
        }

        /// <summary>
        ///扫码改变房台状态
        /// </summary>
        private static void StripSweepRoom(object e)
        {
            string msg = "";
            Dictionary<string, object> data = null;

            base_room_Info roomInfo = AssistantFunction.GetBaseRoomInfo(((StripSweepRoomModelClass)e).roomNo);

            // The same check-then-act pattern applies: StripButtonSweep runs only when
            // IsStripButtonSweepTable passes, and otherwise its message becomes the failure
            // reason.
            if (!TableInfoManager.IsStripButtonSweepTable(roomInfo, out msg))
            {
                data = GetResultData(((StripSweepRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleStripSweepServiceMessage(data));
            }
            else
            {
                TableInfoManager.StripButtonSweep(roomInfo);
                data = GetResultData(((StripSweepRoomModelClass)e).bizNo, InfoStatusType.success, "该单钮扣洗完成");
                data.Add("roomNo", AssistantFunction.GetRoomNo(roomInfo));
                WebAPIServiceHelper.PushMessage(AssembleMessageAPP.AssembleStripSweepServiceMessage(data));
            }
        }
    }
}

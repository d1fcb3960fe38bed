/*
 * Keeps timing reminders for rooms and does nothing unless the running software version is
 * tzx_fjk. A scan over the room list filters out rooms that should not be reminded. It starts a
 * separate thread for each room that meets the i_bkt_kd conditions, then refreshes each room's
 * time and the time display. Four static collections keyed by the same ddNo string hold the
 * reminder state: addRemindTable fills them and deleteRemindTable clears only remindList.
 * findStopTableBilling checks one room against its i_czkz_type rule, either stopping billing or
 * adding a reminder, and then switches the room's lamp off once when automatic switching is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using QuaviNex;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.VersionManager;
using QuaviNex.Log;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 房间信息管理类
    /// </summary>
    public partial class TableInfoManager
    {
        #region 倒计时中间类，记录倒计时房台

        /// <summary>
        /// 提醒倒计时
        /// </summary>
        private static Dictionary<string, base_room_Info> remindList = new Dictionary<string, base_room_Info>();

        /// <summary>
        /// 临时倒计时列表
        /// </summary>
        private static List<string> lssjlist = new List<string>();

        /// <summary>
        /// 刷新开门大开门倒计时
        /// </summary>
        private static Dictionary<string, base_room_Info> _timerdgmkmList = new Dictionary<string, base_room_Info>();

        /// <summary>
        /// 新增一次性刷新时间显示方法
        /// </summary>
        private static Dictionary<string, base_room_Info> _timerList = new Dictionary<string, base_room_Info>();

        /// <summary>
        /// 查找需要倒计时提醒的房台
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void startFindRemindTable(object a)
        {
            // The version check comes first, so on any other version the scan reads no rooms and
            // starts no threads.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.tzx_fjk)
            {
                return;
            }
            List<base_room_Info> roomList = StaticVariableHelper.RoomInfoHelper.getCzzlLBListByLXPK(0);
            if (roomList == null || roomList.Count == 0)
            {
                return;
            }
            // isRemindRoom decides which rooms stay, and the filtered copy replaces roomList for
            // every later step.
            roomList = roomList.Where(isRemindRoom).ToList();
            string[] noRemindTypes = PublicVariables.NoRemindRoomTypes;
            if (noRemindTypes != null && noRemindTypes.Count() > 0)
            {
                List<base_room_type> roomTypes = StaticVariableHelper.RoomInfoHelper.GetRoomTypeModelList();
                if (roomTypes != null)
                {
                    List<int> typeIds = new List<int>();
                    foreach (base_room_type roomType in roomTypes)
                    {
                        // Type ids are compared as text against roomType.id.ToString(), so an
                        // entry in NoRemindRoomTypes must match the id's decimal text exactly to
                        // exclude that type.
                        if (noRemindTypes.Contains(roomType.id.ToString()))
                        {
                            continue;
                        }
                        // Types with an id of 0 or below never enter typeIds, even when they are
                        // not excluded.
                        if (roomType.id > 0)
                        {
                            typeIds.Add(roomType.id);
                        }
                    }
                    // getShowDeleteRoomInfo receives the kept type ids together with this same
                    // roomList instance. When roomTypes is null this step is skipped, and the list
                    // stays as filtered by isRemindRoom alone.
                    getShowDeleteRoomInfo(typeIds, roomList);
                }
            }
            // Checked again after the type step so that an empty list returns before the loop and
            // both refresh calls.
            if (roomList == null || roomList.Count == 0)
            {
                return;
            }
            foreach (base_room_Info room in roomList)
            {
                // Rooms with i_op_type 1 and i_op_status 0 or 2 get no thread and no per-room time
                // refresh, though they remain in the list passed to refreshRoomTimeShow.
                if (room.i_op_type == 1 && (room.i_op_status == 0 || room.i_op_status == 2))
                {
                    continue;
                }
                // Example: i_bkt_kdsc 30, i_bkt_kdlx 1 and i_status 3 start a thread, while
                // i_status 1 or 2 does not. A qualifying room gets a new thread on every scan,
                // with the room object as the argument to fiexdBktKdkz, running alongside the rest
                // of this loop.
                if (room.i_bkt_kdsc > 0 && room.i_bkt_kdlx == 1 && room.i_status != 1 && room.i_status != 2)
                {
                    Thread thread = new Thread(new ParameterizedThreadStart(fiexdBktKdkz));
                    thread.Start(room);
                }
                RoomTimeHelper.refreshRoomTime(room);
            }
            // Both display refreshes run once per scan, after every room has been handled.
            refreshRoomTimeShow(roomList);
            RoomTimeHelper.refreshAllRoomTime();
        }

        /// <summary>
        /// 加入提醒倒计时
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void addRemindTable(object ddNo, object roomInfo)
        {
            // A null ddNo survives the cast and is rejected here. An argument that is not a string
            // makes the cast throw InvalidCastException.
            if (string.IsNullOrEmpty((string)ddNo))
            {
                return;
            }
            string key = (string)ddNo;
            base_room_Info room = (base_room_Info)roomInfo;
            // remindList is the gate: a key already present returns before any collection changes,
            // so a repeat call neither overwrites the stored room nor touches the other
            // collections.
            if (remindList.ContainsKey(key))
            {
                return;
            }
            // lssjlist is a List, so this Contains check is what keeps its keys unique. Only rooms
            // with i_front_msg_tips 1 are added to it.
            if (!lssjlist.Contains(key) && room.i_front_msg_tips == 1)
            {
                lssjlist.Add(key);
            }
            if (!_timerdgmkmList.ContainsKey(key))
            {
                _timerdgmkmList.Add(key, room);
            }
            remindList.Add(key, room);
            // Both i_room_flash_light_tips and i_zc_ftsdts must equal 1 for the room to enter
            // _timerList.
            if (room.i_room_flash_light_tips == 1 && room.i_zc_ftsdts == 1 && !_timerList.ContainsKey(key))
            {
                _timerList.Add(key, room);
            }
        }

        /// <summary>
        /// 删除提醒倒计时
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void deleteRemindTable(string ddNo)
        {
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.tzx_fjk)
            {
                return;
            }
            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if (remindList == null || remindList.Count == 0)
            {
                return;
            }
            // Only remindList loses the key, while lssjlist, _timerdgmkmList and _timerList keep
            // it. A later addRemindTable with the same key therefore adds it back to remindList,
            // but the ContainsKey checks leave the room objects already stored in the other
            // dictionaries unchanged.
            if (remindList.ContainsKey(ddNo))
            {
                remindList.Remove(ddNo);
            }
        }

        #endregion

        #region 时间倒计时显示方法

        /// <summary>
        /// 查找拒付单 进行提醒或刷新
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void findStopTableBilling(base_room_Info czzlModel)
        {
            // Every guard returns without side effects. A room goes on only with a non-zero
            // i_czkz_type, i_status 1 or 2, i_op_type other than 1 and a non-empty crate_dd. For a
            // nullable field, a null value makes == and > false, so it is not rejected by these
            // tests.
            if (czzlModel == null)
            {
                return;
            }
            if (czzlModel.i_czkz_type == 0)
            {
                return;
            }
            if (czzlModel.i_status == 0 || czzlModel.i_status > 2)
            {
                return;
            }
            if (czzlModel.i_op_type == 1)
            {
                return;
            }
            if (string.IsNullOrEmpty(czzlModel.crate_dd))
            {
                return;
            }
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.tzx_fjk)
            {
                return;
            }
            decimal jfs = 0m;
            bool isStop = false;
            int? type = czzlModel.i_czkz_type;
            // A null i_czkz_type skips the switch and goes straight to the lamp step, and any
            // value other than 1 or 2 does the same.
            if (type.HasValue)
            {
                switch (type.GetValueOrDefault())
                {
                    //续时
                    case 1:
                        // Returning here, or at the order and deposit checks in case 2, also skips
                        // the lamp step at the end.
                        if (czzlModel.i_tzjfsc == 0)
                        {
                            return;
                        }
                        // Example: i_tzjfsc 30 gives 1800, so with i_jfsc at 1800 or more, billing
                        // for crate_dd is stopped and its reminder removed. If either value is
                        // null, the lifted comparison is false and nothing stops.
                        int? sum = czzlModel.i_tzjfsc * 60;
                        if (sum <= czzlModel.i_jfsc)
                        {
                            isStop = true;
                            BillingHelper.stopBilling(czzlModel.crate_dd);
                            RemindHelper.removeRemindRoom(czzlModel.crate_dd);
                        }
                        // Example: i_tzjfsc 30 and i_remind 5 give (30 - 5) * 60 = 1500, so a
                        // reminder is added once i_jfsc passes 1500 while still under 1800. A null
                        // i_remind passes the != 0 test but makes difftime null, so no reminder is
                        // added.
                        if (!isStop && czzlModel.i_remind != 0)
                        {
                            int? difftime = (czzlModel.i_tzjfsc - czzlModel.i_remind) * 60;
                            if (difftime < czzlModel.i_jfsc)
                            {
                                RemindHelper.addRemindRoom(czzlModel.crate_dd, czzlModel);
                            }
                        }
                        isStop = false;
                        break;
                    //退款补款
                    case 2:
                        bill_order_data currentOrder = StaticVariableHelper.BillOrderHelper.getOrderDataModel(czzlModel.crate_dd);
                        if (currentOrder == null)
                        {
                            return;
                        }
                        if (!currentOrder.f_deposit_money.HasValue || currentOrder.f_deposit_money == 0m)
                        {
                            return;
                        }
                        // A null or zero deposit returns at the check above, so .Value is set here.
                        jfs = currentOrder.f_deposit_money.Value;
                        // Example: f_dd_money 10 and i_remind 3 give 30, which against a deposit
                        // of 25 adds the room to reminders. jfs keeps the deposit only for the log
                        // below.
                        if (czzlModel.i_remind > 0)
                        {
                            decimal? usedMoney = czzlModel.f_dd_money * czzlModel.i_remind;
                            if (usedMoney >= currentOrder.f_deposit_money)
                            {
                                RemindHelper.addRemindRoom(czzlModel.crate_dd, czzlModel);
                            }
                        }
                        break;
                }
            }
            // i_auto_gbdk is set to 2 both in memory and through updateRoomAutoGbdk, so this block
            // runs once per room until that value becomes 1 again. The lamp status 0 is then saved
            // with updateRoomInfo.
            if (czzlModel.i_gbdk == 1 && czzlModel.i_auto_gbdk == 1)
            {
                IsRoomLightControlDevice(czzlModel, false, false);
                LogHelper.WriteLog("", string.Format("", czzlModel.room_no, czzlModel.room_name, czzlModel.crate_dd, czzlModel.i_jfsc.Value.ToString(""), czzlModel.f_dd_money, jfs), 0);
                czzlModel.i_auto_gbdk = 2;
                StaticVariableHelper.RoomInfoHelper.updateRoomAutoGbdk(czzlModel.id, czzlModel.i_auto_gbdk.Value);
                czzlModel.i_lamp_status = 0;
                StaticVariableHelper.RoomInfoHelper.updateRoomInfo(czzlModel);
            }
        }

        #endregion
    }
}

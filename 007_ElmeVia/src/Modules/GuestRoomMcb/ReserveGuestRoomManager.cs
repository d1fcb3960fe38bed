/*
 * Turns today's reservation records into room states on a timer, and pairs comma-separated room
 * numbers with prices. StartCheckReserveInfoTimer creates one timer that calls
 * CheckCurrentReserveTableInfo once a minute. That method loads reservations for today and passes
 * each to executeReserve. executeReserve expires reservations past their end time, refreshes
 * cached copies of records no longer in the reserved state, or marks free rooms as reserved. The
 * static m_reserveInfoDic, keyed by room number, holds the reservation seen for each room and is
 * shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex.Log;

namespace ElmeVia.Modules.GuestRoomMcb
{
    /// <summary>
    /// 预定管理
    /// </summary>
    public class ReserveGuestRoomManager
    {
        /// <summary>
        /// Timer period in milliseconds, so 60000 gives one check per minute.
        /// </summary>
        private static int delayTime = 60000;
        /// <summary>
        /// A non-null value means a timer already exists, so later start calls create no second
        /// timer.
        /// </summary>
        private static System.Threading.Timer checkTimer = null;
        /// <summary>
        /// Maps room number to reservation record. A room keeps the first reservation cached for
        /// it, and step 2 refreshes that record by pk.
        /// </summary>
        public static Dictionary<string, guest_room_checking_in_info> m_reserveInfoDic;

        /// <summary>
        /// 预定管理
        /// </summary>
        public ReserveGuestRoomManager()
        {
        }
        static ReserveGuestRoomManager()
        {
            m_reserveInfoDic = new Dictionary<string, guest_room_checking_in_info>();
        }

        /// <summary>
        /// 启动查找预约信息的系统
        /// </summary>
        public static bool StartCheckReserveInfoTimer()
        {
            bool ret = false;
            if (checkTimer != null)
            {
                LogHelper.WriteDebugLog(typeof(ReserveGuestRoomManager), "StartCheckReserveInfoTimer end");
                return ret;
            }
            LogHelper.WriteDebugLog(typeof(ReserveGuestRoomManager), "StartCheckReserveInfoTimer begin");
            // A due time of 0 runs the first check at once, then every delayTime milliseconds.
            checkTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CheckCurrentReserveTableInfo), null, 0, delayTime);
            return ret;
        }

        /// <summary>
        /// 检查系统中的预约信息
        /// </summary>
        /// <param name="obj"></param>
        public static void CheckCurrentReserveTableInfo(object obj)
        {
            DateTime timeBegin;
            DateTime timeEnd;
            timeBegin = DateTime.Now;
            timeBegin = timeBegin.Date;
            // The window runs from midnight today to midnight tomorrow, whatever the current time.
            timeEnd = DateTime.Now.Date.AddDays(1);

            List<guest_room_checking_in_info> infos = GuestRoomManager.Instance.GetReserveGuestRoomInfoModelLists(timeBegin, timeEnd);
            if(infos == null || infos.Count == 0)
            {
                return;
            }
            foreach (guest_room_checking_in_info ddxxModel in infos)
            {
                executeReserve(ddxxModel);
            }
        }

        /// <summary>
        /// 处理指定的入住信息(此只修改房间状态，后续交给系统监听处理)
        /// </summary>
        /// <param name="ddxxModel"></param>
        /// <returns></returns>
        public static void executeReserve(guest_room_checking_in_info ddxxModel)
        {
            #region 1) 检测预约状态
            if (ddxxModel == null)
            {
                return;
            }

            // 已预约
            if (ddxxModel.i_yd_order_status == (int)ZENRARENYdRoomOrderStatus.YiYuYue &&
                ddxxModel.t_end_time < DateTime.Now)
            {
                //变成预约过期状态
                ddxxModel.i_yd_order_status = (int)ZENRARENYdRoomOrderStatus.YuYueGuoQi;

                //将预约状态再保存一遍
                GuestRoomManager.Instance.UpdateGuestRoomInfo(ddxxModel);

                // Returning here keeps an expired reservation from reaching the room update in
                // step 3.
                return;
            }
            #endregion

            #region 2) 检查该预定单子是否保存，如果没有保存则不处理
            // Any other status only replaces cached entries whose record has the same pk. A record
            // with no cached entry is ignored.
            if (ddxxModel.i_yd_order_status != (int)ZENRARENYdRoomOrderStatus.YiYuYue)
            {
                // Matches are copied first so the loop does not enumerate the dictionary it writes
                // to. One reservation can sit under several room keys.
                List<KeyValuePair<string, guest_room_checking_in_info>> lists = m_reserveInfoDic.Where(e => e.Value.pk == ddxxModel.pk).ToList();
                if (lists != null && lists.Count > 0)
                {
                    foreach (var item in lists)
                    {
                        m_reserveInfoDic[item.Key] = ddxxModel;
                    }
                }
                return;
            }
            #endregion

            #region 3）获取预定的房间,更新房间状态
            //获取预约房间号
            List<base_room_Info> rooms = getRoomInfoListThroughNo(ddxxModel.v_room_no);
            // No matching rooms means nothing is cached or updated.
            if (rooms == null || rooms.Count == 0)
            {
                return;
            }

            foreach (base_room_Info room in rooms)
            {
                // break, not continue: the first null or disabled room stops handling of all rooms
                // after it.
                if (room == null || room.i_disable != 0)
                {
                    break;
                }
                int? status = room.i_status;
                // Only free (Kxy) or already reserved (YuDing) rooms go on. Any other status also
                // ends the loop.
                if (status != (int)ZENRARENRoomStatus.Kxy && status != (int)ZENRARENRoomStatus.YuDing)
                {
                    break;
                }
                // Already-reserved rooms are cached too. An existing entry for the room is not
                // replaced.
                if (!m_reserveInfoDic.ContainsKey(room.v_no))
                {
                    m_reserveInfoDic.Add(room.v_no, ddxxModel);
                }
                status = room.i_status;
                if (status == (int)ZENRARENRoomStatus.Kxy)
                {
                    //人数
                    room.i_people = ddxxModel.i_breakfast_number;
                    // The guest count comes from i_breakfast_number. Rooms already in YuDing keep
                    // their data unchanged.
                    room.i_status = (int)ZENRARENRoomStatus.YuDing;
                    RoomInfoManager.Instance.UpdateRoomInfo(room);
                }
            }
            #endregion

            return;
        }

        /// <summary>
        ///  获取预约房间列表
        /// </summary>
        /// <param name="strRoomNo"></param>
        /// <returns></returns>
        public static List<base_room_Info> getRoomInfoListThroughNo(string strRoomNo)
        {
            // The method returns an empty list, not null, so callers only need to check Count.
            List<base_room_Info> rooms = new List<base_room_Info>();

            if (string.IsNullOrEmpty(strRoomNo))
            {
                return rooms;
            }

            base_room_Info room = null;
            // For example, " 101, ,102" looks up "101" and "102". Blank parts and numbers with no
            // room record are skipped.
            string[] arrSplit = strRoomNo.Split(',');
            foreach (var item in arrSplit)
            {
                string tempStr = item.Trim();
                if (!string.IsNullOrEmpty(tempStr))
                {
                    room = RoomInfoManager.Instance.getCzzlLbModelByNo(tempStr);
                    if (room != null)
                    {
                        rooms.Add(room);
                    }
                }
            }
            return rooms;               
        }

        /// <summary>
        /// 返回预定房间的价格（roomno与price是对应的）
        /// </summary>
        /// <param name="strRoomNo"></param>
        /// <param name="strRoomPrice"></param>
        /// <returns></returns>
        public static Dictionary<string, string> getYdRoomInfoPrice(string strRoomNo, string strRoomPrice)
        {
            // Prices pair with room numbers by position. For example, "101,102" with "200,300"
            // gives 101→200 and 102→300.
            if (string.IsNullOrEmpty(strRoomPrice))
            {
                return null;
            }
            Dictionary<string, string> dicRoomPrice = new Dictionary<string, string>();
            string[] arrRoomNo = strRoomNo.Split(',');
            string[] arrRoomPrice = strRoomPrice.Split(',');
            for (int i = 0; i < arrRoomNo.Length; ++i)
            {
                string roomNo = arrRoomNo[i].Trim();
                // A blank room number is skipped, but i still advances, so pairing stays
                // positional. For example, "101,,102" with "200,250,300" maps 102 to 300.
                if (!string.IsNullOrEmpty(roomNo))
                {
                    dicRoomPrice.Add(roomNo, arrRoomPrice[i].Trim());
                }
            }
            return dicRoomPrice;
        }

    }
}

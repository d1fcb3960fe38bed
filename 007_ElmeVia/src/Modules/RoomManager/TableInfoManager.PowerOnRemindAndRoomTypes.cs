/*
 * Keeps two static room dictionaries and drives panel light control from them.
 * fiexdRemindTableOfSD snapshots the remind dictionary and starts one task per room; each task
 * flashes the room's lights, then reloads the room and decides whether to leave them on.
 * fiexdBktKdkz clears an expired timed setting on a room and switches its lights off. The
 * room-type methods form a chain: a front-office setting lists the room types to show,
 * getNotShowSelectRoomType turns it into the type keys to hide, and getShowDeleteRoomInfo strips
 * rooms with those keys from a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using System.Threading;
using System.Threading.Tasks;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.RoomManager
{
    public partial class TableInfoManager
    {

        /// <summary>
        /// Keyed by the ddNo string; only removal by deleteRemindTableFromIpSound happens here.
        /// </summary>
        private static Dictionary<string, base_room_Info> _MemroyCacheTable;


        /// <summary>
        /// Rooms awaiting the power-on remind, keyed by ddNo; fiexdRemindTableOfSD reads it and
        /// deleteRemindTableFromSD removes from it.
        /// </summary>
        private static Dictionary<string, base_room_Info> _RemindTableFromSDDict;


        public static void deleteRemindTableFromIpSound(string ddNo)
        {
            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if (_MemroyCacheTable==null || _MemroyCacheTable.Count <=0)
            {
                return;
            }
            if (_MemroyCacheTable.ContainsKey(ddNo))
            {
                _MemroyCacheTable.Remove(ddNo);
            }

        }

        /// <summary>
        /// 一取电提醒时固定住面板 
        /// </summary>
        public static void fiexdRemindTableOfSD()
        {
            List<base_room_Info> infoList = getRemindTableListFormSD();
            if (infoList==null)
            {
                return;
            }
			foreach (base_room_Info item in infoList)
            {
                // Each room gets its own task, so the roughly three-second flash loop runs for all
                // rooms at once instead of one after another.
                Task.Factory.StartNew(() => remindTableOfSDThread(item));
			}
        }

        /// <summary>
        /// 一取电提醒时的获取查询到需要提醒的房间列表
        /// </summary>
        /// <returns></returns>
        public static List<base_room_Info> getRemindTableListFormSD()
        {
            if (_RemindTableFromSDDict==null || _RemindTableFromSDDict.Count==0)
            {
                return null;
            }
            // Returns a copied list, so later changes to the dictionary don't alter a list already
            // being iterated.
            return _RemindTableFromSDDict.Values.ToList();
        }

        public static void deleteRemindTableFromSD(string ddNo)
        {
            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if (_RemindTableFromSDDict == null || _RemindTableFromSDDict.Count == 0)
            {
                return;
            }
            if (!_RemindTableFromSDDict.ContainsKey(ddNo))
            {
                return;
            }
            // Removal locks the dictionary instance itself; any other writer must lock the same
            // object to be coordinated with this one.
            lock (_RemindTableFromSDDict)
            {
                _RemindTableFromSDDict.Remove(ddNo);
			}           
        }

        /// <summary>
        /// 一取电提醒时防止面板上电后复位
        /// </summary>
        /// <param name="threadObject"></param>
        public static void remindTableOfSDThread(Object threadObject)
        {
            if (threadObject == null)
            {
                return;
            }
            base_room_Info item = (base_room_Info)threadObject;
            if (item == null)
            {
                return;
            }

            new FourHardwareClass().IsToFourHardware(item, FourHardwareOperateEnum.DodgeLamp, 1, 1, 0);

            int i = 0;
            // Three off/on cycles with 500 ms pauses block this task for about 3 seconds and end
            // with the lights on.
            while (i < 3)
            {
                IsRoomLightControlDevice(item, false, true);
                Thread.Sleep(500);

                IsRoomLightControlDevice(item, true, true);
                Thread.Sleep(500);
                i++;
            }

            // Reloads the room by pk so the final decision uses its current status, not the
            // snapshot taken when the task started.
            item = RoomInfoManager.Instance.GetRoomInfoModel(item.pk);
            // For status 1, 2 or 3 the lights stay on from the last loop step; any other status,
            // null included, falls through to switch them off.
            if (item.i_status == 1)
            {
                return;
            }
            if (item.i_status == 2)
            {
                return;
            }
            if (item.i_status == 3)
            {
                return;
            }
            IsRoomLightControlDevice(item, false, false);
        }

        /// <summary>
        /// 固定霸王凯撒卡
        /// </summary>
        /// <param name="threadObject"></param>
        public static void fiexdBktKdkz(object threadObject)
        {
            if (threadObject == null)
            {
                return;
            }
            base_room_Info item = (base_room_Info)threadObject;
            if (item == null)
            {
                return;
            }
            int? i_status = item.i_status;
            // A null status passes this check and the method continues.
            if (i_status == 1 || i_status == 2)
            {
                return;
            }
            DateTime tTime;

            if (!item.t_bkt_kdtime.HasValue)
            {
                return;
            }
            tTime = item.t_bkt_kdtime.Value;

            i_status = item.i_bkt_kdlx;
            // A null i_bkt_kdlx does not equal 0, so only an explicit 0 stops here.
            if (i_status == 0)
            {
                return;
            }

            // Example: t_bkt_kdtime 10:00 with i_bkt_kdsc 30 gives 10:30; at 10:20 the method
            // returns, and at 10:45 it goes on to reset.
            if (tTime.AddMinutes(item.i_bkt_kdsc.Value) > DateTime.Now)
            {
                return;
            }

            #region 都是默认状态

            // After this reset i_bkt_kdlx is 0, so a later call on the same room returns early.
            item.t_bkt_kdtime = DateTime.Now;
            item.i_bkt_kdlx = 0;
            item.i_bkt_kdsc = 0;
            RoomInfoManager.Instance.UpdateRoomInfo(item);
            #endregion

            IsRoomLightControlDevice(item, false, false);
        }
        /// <summary>
        /// 展示的房间类型
        /// </summary>
        /// <returns></returns>
        public static string[] getShowSelectRoomType()
        {
            string[] strList = null;
            try
            {
                string isShowRoomType = null;
                string showRoomTypeList = null;
                isShowRoomType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_room_type_show);
                // A value that isn't a number makes Convert.ToInt32 throw; the catch then returns
                // null.
                if (isShowRoomType==null || Convert.ToInt32(isShowRoomType) != 1)
                {
                    return strList;
                }
                showRoomTypeList = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_room_type_show);
               
                if (!string.IsNullOrEmpty(showRoomTypeList))
                {
                    // Example: "3,5" gives ["3","5"]. Entries are not trimmed, so "3, 5" yields "
                    // 5", which will not match type key 5 later.
                    strList = showRoomTypeList.Split(',');
                }
                
            }
            catch (Exception ex)
            {

            }

             return strList;
        }
        /// <summary>
        /// 得到不用展示的房间类型列表
        /// </summary>
        /// <returns></returns>
        public static List<int> getNotShowSelectRoomType()
        {
            List<int> notShowRoomTypeList = null;
            try
            {
                string[] showRoomTypeList = getShowSelectRoomType();
                if (showRoomTypeList == null || showRoomTypeList.Count()==0)
                {
                    //没有设置的情况下  全部都可以选择
                    return notShowRoomTypeList;
                }
                List<base_room_type> roomTypeList = RoomInfoManager.Instance.GetRoomTypeModelList();
                if (roomTypeList == null || roomTypeList.Count == 0)
                {
                    return notShowRoomTypeList;
                }
                    // Example: room types 1, 2 and 3 with shown types ["2"] give [1, 3].
                    notShowRoomTypeList = new List<int>();
                    foreach (base_room_type item in roomTypeList)
                    {
                        if (showRoomTypeList.Contains(item.pk.ToString()))
                        {
                            continue;
                        }
                        notShowRoomTypeList.Add(item.pk);
                    }
                
            }
            catch (Exception ex)
            {

            }


            // Returns null if the setting is off, if no room types exist or if an exception came
            // before the list was created. If one came after, the list may be partly filled.
            return notShowRoomTypeList;
        }
        /// <summary>
        /// 去掉不用展示的房间类型的房间
        /// </summary>
        /// <param name="notSelectList"></param>
        /// <param name="roomInfoList"></param>
        /// <returns></returns>
        public static List<base_room_Info> getShowDeleteRoomInfo(List<int> notSelectList, List<base_room_Info> roomInfoList)
        {
            // With nothing to hide or no rooms, the input list is returned as is, even when it is
            // null.
            if (notSelectList == null || notSelectList.Count == 0 || roomInfoList == null || roomInfoList.Count == 0)
            {
                return roomInfoList;
            }
            foreach (int item in notSelectList)
            {
                // Filters the caller's list in place and returns that same instance, so the
                // caller's own list loses these rooms too.
                roomInfoList.RemoveAll(s => s.i_czlx_pk == item);
            }
            return roomInfoList;
        }
    }
}

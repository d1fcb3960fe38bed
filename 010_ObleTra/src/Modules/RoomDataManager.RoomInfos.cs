/*
 * Keeps the local room table in step with a remote list in three steps.
 * parseUpdateDataVersionRoomInfoResult compares remote room numbers and versions with the local
 * rows, deletes local rooms the remote no longer lists, and returns the numbers whose full data is
 * still needed. parseUpdateDataResultRoomInfo then inserts or updates rooms from that full data,
 * and deleteRoomInfo removes rooms by number. All three read the current rows from
 * RoomInfoManager.Instance, match on room number (v_no against no), and write a system log entry
 * for each add, edit or delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using GarviTro;
using NPOI;
using NPOI.HSSF;
using ObleTra.Common;
using ObleTra.API.DataManager.Param;
using ObleTra.ParamManager.ResultParam;


namespace ObleTra.Modules
{
    public partial class RoomDataManager
    {
        /// <summary>
        /// Returns the remote numbers that are newer than the local copy, followed by those not yet
        /// stored locally. For example, remote [A v3, B v1] and local [A v2, C v5] give intoDb [A],
        /// newRemote [B] and willDel [C], so the result is [A, B] and C is deleted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> parseUpdateDataVersionRoomInfoResult(string dataString)
        {
            List<String> result = new List<String>();

            List<base_room_Info> localList = RoomInfoManager.Instance.GetRoomInfoModelList();
            // With no data, the remote side is treated as listing no rooms, so every eligible
            // local room is deleted and an empty list is returned.
            if (dataString == null)
            {
                deleteLocalRoomInfoList(localList);
                return result;
            }

            List<VersionParam> remoteList = JsonHelper.FromJson<List<VersionParam>>(dataString);

            // An empty or unparsable remote list is handled the same way as null data.
            if (remoteList == null || remoteList.Count == 0)
            {
                deleteLocalRoomInfoList(localList);
                return result;
            }
            if (localList == null)
            {
                localList = new List<base_room_Info>();
            }

            // Pairs remote and local entries with the same number and keeps only those where the
            // converted remote version is strictly greater, so equal versions are not fetched
            // again.
            var intoDb = (from info in remoteList.Join(localList, x => x.no, y => y.v_no, (x, y) => new { remote = x, local = y }) where GarviTro.Common.DataExtensions.ConvertStringToInt(info.remote.version) > info.local.i_version select info.remote.no).ToList();
            // Except is a set operation, so a number repeated in the remote list appears only once
            // here.
            var newRemote = (from ccInfo in remoteList select ccInfo.no).Except(from info in localList select info.v_no).ToList();
            var willDel = (from info in localList select info.v_no).Except(from ccInfo in remoteList select ccInfo.no).ToList();
            // localList is narrowed to just the rows whose numbers the remote side no longer
            // lists, and this narrowed list is what gets deleted below.
            localList = localList.Where(s => willDel.Contains(s.v_no)).ToList();
            result.AddRange(intoDb);
            result.AddRange(newRemote);

            // 根据删除本地的数据
            deleteLocalRoomInfoList(localList);
            
            return result;
        }
        
        /// <summary>
        /// Deletes only rooms whose i_version is positive; rows with version zero or less are
        /// always kept, even when passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void deleteLocalRoomInfoList(List<base_room_Info> infoList)
        {
            if (infoList == null || infoList.Count == 0)
            {
                return;
            }
            
            foreach (var info in infoList)
            {
                if (info.i_version > 0)
                {
                    // del
                    RoomInfoManager.Instance.DeleteRoomInfo(info.pk);

                    string strLog = string.Format("{0} {1}:{2}", "房间信息", "删除房间", info.v_name, info.v_no);
                    SystemLogger.InsertLoggerToSystem("delroominfo", strLog, 0);
                }
            }
        }
        
        /// <summary>
        /// Upserts each remote room by number, resolving its type and area numbers to local keys
        /// from the local type and area tables.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultRoomInfo(string dataString)
        {
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            List<RoomInfoParam> remoteList = JsonHelper.FromJson<List<RoomInfoParam>>(dataString);
            if (remoteList == null || remoteList.Count == 0)
            {
                return;
            }

            var localList = (RoomInfoManager.Instance.GetRoomInfoModelList());
            if (localList == null)
            {
                localList = new List<base_room_Info>();
            }

            var typeList = RoomInfoManager.Instance.GetRoomTypeModelList();
            
            if (typeList == null)
            {
                typeList = new List<base_room_type>();
            }

            var areaList = RoomInfoManager.Instance.GetRoomAreaModelList();
            
            if (areaList == null)
            {
                areaList = new List<base_room_area>();
            }

            foreach (var remote in remoteList)
            {
                // Matches on the room number, as the version comparison does (the cloud
                // sends no local key).
                var roomInfo = localList.FirstOrDefault(local => local.v_no == remote.no);

                // Only a newly created room gets its three timestamps set to the current time; an
                // existing row keeps its stored times.
                if (roomInfo == null)
                {
                    roomInfo = new base_room_Info();
                    roomInfo.t_create_time = DateTime.Now;
                    roomInfo.t_kaitai_time = DateTime.Now;
                    roomInfo.t_zanting_time = DateTime.Now;
                }

                roomInfo.v_no = remote.no;
                roomInfo.v_name = remote.name;

                // When no local type has this number, i_czlx_pk is left as it was, which is the
                // default for a new room; the area lookup below works the same way.
                var roomType = typeList.FirstOrDefault(type => type.v_no == remote.czlxNo);
                if (roomType != null)
                {
                    roomInfo.i_czlx_pk = roomType.pk;
                }

                var roomArea = areaList.FirstOrDefault(area => area.v_no == remote.czqyNo);
                if (roomArea != null)
                {
                    roomInfo.i_czqy_pk = roomArea.pk;
                }

                roomInfo.i_number_people = Convert.ToInt32(remote.numberPeople);
                roomInfo.i_pxxh = Convert.ToInt32(remote.pxxh);
                roomInfo.i_version = Convert.ToInt32(remote.version);
                roomInfo.i_disable = Convert.ToInt32(remote.disable);
                roomInfo.i_kt_fjf_discount = Convert.ToInt32(remote.ktFjfDiscount);

                roomInfo.f_mfj_money = Convert.ToDecimal(remote.mfjMoney);
                roomInfo.f_mr_kt_room_money = Convert.ToDecimal(remote.mrKtRoomMoney);
                roomInfo.v_lamp_switch_no = remote.lampSwitchNo;
                // An empty qingsao leaves the room's previous value in place instead of
                // overwriting it.
                if (!string.IsNullOrEmpty(remote.qingsao))
                {
                    roomInfo.i_qingsao = Convert.ToInt32(remote.qingsao);
                }

                // A positive pk means the row came from the local list, so it is updated;
                // otherwise it is added as a new row.
                if (roomInfo.pk > 0)
                {
                    // edit roomInfo
                    string strLog = string.Format("房间信息:修改房间 name:{0} no:{1}", remote.name, remote.no);
                    SystemLogger.InsertLoggerToSystem("editroominfo", strLog, 0);
                    RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
                }
                else
                {
                    // add roomInfo
                    
                    string strLog = string.Format("房间信息:新增房间 name:{0} no:{1}", remote.name, remote.no);
                    
                    SystemLogger.InsertLoggerToSystem("addroominfo", strLog, 0);
                    RoomInfoManager.Instance.AddRoomInfo(roomInfo);
                }
            }
        }
        
        /// <summary>
        /// Deletes every local room whose number appears in the list, whatever its version, unlike
        /// deleteLocalRoomInfoList; numbers with no local match are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deleteRoomInfo(string dataString)
        {
            List<VersionParam> remoteList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (remoteList == null || remoteList.Count == 0)
            {
                return;
            }
            var localList = RoomInfoManager.Instance.GetRoomInfoModelList();
            if (localList == null)
            {
                localList = new List<base_room_Info>();
            }

            foreach (var remote in remoteList)
            {
                var roomInfo = localList.FirstOrDefault(local => local.v_no == remote.no);

                if (roomInfo != null)
                {
                    string strLog = string.Format("房间信息:删除房间 name:{0} no:{1}", roomInfo.v_name, roomInfo.v_no);
                    SystemLogger.InsertLoggerToSystem("delroominfo", strLog, 0);

                    RoomInfoManager.Instance.DeleteRoomInfo(roomInfo.pk);
                }
            }
        }
    }
}

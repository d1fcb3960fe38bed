/*
 * Keeps the locally stored room types in step with server data, with every read and write going
 * through RoomInfoManager.Instance. parseUpdateDataVersionRoomTypeResult compares the server's
 * number and version pairs with the local rows. It deletes local version-tracked rows the server
 * no longer lists, and returns the numbers that still need full records.
 * parseUpdateDataResultRoomType turns full records into inserts or updates and resolves rule
 * references against the local rule tables. deleteRoomType removes every local row whose number
 * appears in a given version list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using ObleTra.API.DataManager.Param;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.Modules
{
    /// <summary>
    ///  基础数据管理模块
    /// </summary>
    public partial class RoomDataManager
    {
        /// <summary>
        ///  解析更新基础数据下载结果
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        public static List<string> parseUpdateDataVersionRoomTypeResult(string dataString)
        {
            // Collects room type numbers whose full records must be downloaded: changed ones
            // first, then ones only the server has.
            List<string> resultList = new List<string>();
            List<base_room_type> localremoteDataList = RoomInfoManager.Instance.GetRoomTypeListWebVersion();
            // A null payload, or an empty server list, is treated as "the server has no room
            // types", so local version-tracked rows are removed.
            if (dataString == null)
            {
                DeleteRoomTypesByVersion(localremoteDataList);
                return resultList;
            }
            List<VersionParam> serverDataList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (serverDataList == null || serverDataList.Count == 0)
            {
                DeleteRoomTypesByVersion(localremoteDataList);
                return resultList;
            }
            // Substitutes an empty list so the Join and Except calls below get a sequence instead
            // of null.
            if (localremoteDataList == null) localremoteDataList = new List<base_room_type>();


            //修改的
            List<string> modifyEntitys = serverDataList.Join(localremoteDataList, p => p.no, q => q.v_no, (p, q) => new { Local = q, Server = p }).Where(r => GarviTro.Common.DataExtensions.ConvertStringToInt(r.Server.version) != r.Local.i_version).Select(r => r.Server.no).ToList();
            //服务端多的
            List<string> addEntitys = serverDataList.Select(p => p.no).Except(localremoteDataList.Select(q => q.v_no)).ToList();
            //本地多的
            List<string> delNos = localremoteDataList.Select(p => p.v_no).Except(serverDataList.Select(q => q.no)).ToList();
            // Maps the surplus numbers back to entities, so every local row sharing such a number
            // is passed on for deletion.
            List<base_room_type> delEntitys = localremoteDataList.Where(p => delNos.Contains(p.v_no)).ToList();

            //====进入本地版本不对最大的请求===
            DeleteRoomTypesByVersion(delEntitys);

            //添加服务器独有的
            resultList.AddRange(modifyEntitys);
            resultList.AddRange(addEntitys);
            // A number cannot appear in both lists, because a join match needs a local row and
            // Except removes local numbers.
            return resultList;
        }


        /// <summary>
        ///  检查直接把自己 pk 删除了,然后再次新建 这里要仔细,不能删除本地其他数据
        /// </summary>
        /// <param name="delEntitys"></param>
        private static void DeleteRoomTypesByVersion(List<base_room_type> delEntitys)
        {
            // A null or empty list is a no-op.
            if (delEntitys == null || delEntitys.Count == 0) return;
            foreach (base_room_type ee in delEntitys)
            {
                // Only rows with a positive version are deleted, so rows whose version is null or
                // 0 survive the sync.
                int v = ee.i_version ?? 0;
                if (v > 0)
                {
                    //删除
                    RoomInfoManager.Instance.DeleteRoomType(ee.pk);
                    String content = String.Format("房间类型最大版本查询不到,自动删除不符合条件的信息:[no:{0}][name:{1}][version:{2}]", ee.v_name, ee.v_no, ee.v_name);
                    SystemLogger.InsertLoggerToSystem("房间基础数据", content, 0);
                }
            }
        }

        /// <summary>
        ///  解析更新基础数据下载结果 房间类型
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        public static void parseUpdateDataResultRoomType(string dataString)
        {
            // An empty payload leaves storage untouched.
            if (string.IsNullOrWhiteSpace(dataString)) return;
            List<RoomTypeParam> dataList = JsonHelper.FromJson<List<RoomTypeParam>>(dataString);
            if (dataList == null || dataList.Count == 0) return;
            // Local rows and both rule tables are loaded once, and all lookups in the loop run
            // against these in-memory lists.
            List<base_room_type> localList = RoomInfoManager.Instance.GetRoomTypeModelList();
            if (localList == null)
            {
                localList = new List<base_room_type>();
            }
            List<base_room_consume_rule> rulelist = RoomInfoManager.Instance.GetRoomConsumeRuleModelList();
            if (rulelist == null)
            {
                rulelist = new List<base_room_consume_rule>();
            }
            List<base_time_rules> timelist = TimeRulesManager.Instance.GetTimeRulesModelList();
            if (timelist == null)
            {
                timelist = new List<base_time_rules>();
            }
            base_room_consume_rule rule = null;
            base_room_type roomType = null;
            List<base_time_rules> timeRules = null;
            base_time_rules timeRule = null;
            foreach (var item in dataList)
            {
                // Matches by number; an existing row keeps its pk, so it is updated rather than
                // duplicated.
                roomType = localList.FirstOrDefault(p => p.v_no == item.no);

                if (roomType == null)
                {
                    roomType = new base_room_type();
                    // Only new rows get a creation time; updates keep the stored one.
                    roomType.t_create_time = DateTime.Now;
                }
                roomType.v_name = item.name;
                roomType.v_no = item.no;
                // The consume rule is matched by name, not by pk.
                rule = rulelist.FirstOrDefault(p => p.v_name == item.consumRuleName);
                // An unknown consume rule is stored as 0 instead of being kept as a dangling
                // reference.
                roomType.i_consum_rule_pk = rule == null ? 0 : rule.pk;

                string timeRuleString = item.kxJfgzId;
                if (string.IsNullOrWhiteSpace(timeRuleString))
                {
                    timeRuleString = "";
                }

                timeRules = new List<base_time_rules>();
                // Splits the comma-separated optional rule pks, skips blank entries and drops pks
                // with no local time rule. Example: "3,,9,12" with only 3 and 12 known is stored
                // as "3,12".
                string[] timeRulePks = timeRuleString.Split(',');
                foreach (string pkString in timeRulePks)
                {
                    if (string.IsNullOrWhiteSpace(pkString)) continue;
                    timeRule = timelist.FirstOrDefault(p => p.pk == int.Parse(pkString));
                    if (timeRule == null) continue;
                    timeRules.Add(timeRule);
                }
                roomType.v_kx_jfgz_pk = string.Join(",", timeRules.Select(p => p.pk));

                roomType.i_mr_jfgz_add_way = item.mrJfgzAddWay.ToInt(0);
                roomType.i_mr_jfgz_add_wait_time = item.mrJfgzAddWaitTime.ToInt(0);

                string jfgzPkString = item.mrJfgzId;
                if (string.IsNullOrWhiteSpace(jfgzPkString)) jfgzPkString = "";
                string[] jfgzPks = jfgzPkString.Split(',');
                // Clears the value left by the optional-rule loop, otherwise a blank default list
                // would inherit the last optional rule.
                timeRule = null;
                if (jfgzPks.Length > 0)
                {
                    // The default rule is the first listed pk that exists locally. Example: "7,4"
                    // with 7 unknown gives 4; if no pk is known, 0 is stored.
                    foreach (string pkString in jfgzPks)
                    {
                        string p = pkString;
                        if (string.IsNullOrWhiteSpace(p)) continue;
                        timeRule = timelist.FirstOrDefault(p2 => p2.pk == int.Parse(p));
                        if (timeRule != null)
                        {
                            break;
                        }
                    }
                }
                roomType.i_mr_jfgz_pk = timeRule == null ? 0 : timeRule.pk;

                // Stores the server version so the next version comparison sees this row as
                // current.
                roomType.i_version = item.version.ToInt(0);
                // A positive pk means the row came from localList and already exists in storage.
                if (roomType.pk > 0)
                {
                    RoomInfoManager.Instance.UpdateRoomType(roomType);
                    string content = string.Format("本地数据库更新房间类型:[no:{0}][name:{1}]", roomType.v_no, roomType.v_name);
                    SystemLogger.InsertLoggerToSystem("房间基础数据", content, 0);
                }
                else
                {
                    RoomInfoManager.Instance.AddRoomType(roomType);
                    string content = string.Format("本地数据库插入房间类型:[no:{0}][name:{1}]", roomType.v_no, roomType.v_name);
                    SystemLogger.InsertLoggerToSystem("房间基础数据", content, 0);
                }
            }
        }

        /// <summary>
        /// 解析请求最新版本房间类型
        /// </summary>
        /// <param name="dataString"></param>
        public static void deleteRoomType(String dataString)
        {
            // Unlike the version-based deletion, every matched row is removed whatever its
            // version.
            List<VersionParam> dataList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (dataList == null || dataList.Count == 0) return;
            List<base_room_type> localList = RoomInfoManager.Instance.GetRoomTypeModelList();
            if (localList == null)
            {
                localList = new List<base_room_type>();
            }

            foreach (var item in dataList)
            {

                base_room_type roomType = localList.FirstOrDefault(p => p.v_no == item.no);
                // Numbers with no local row are skipped silently.
                if (roomType == null)
                {
                    continue;
                }

                // The log entry is written before the delete, while the row's number and name are
                // still at hand.
                string content = string.Format("本地数据库删除房间类型:[no:{0}][name:{1}]", roomType.v_no, roomType.v_name);
                SystemLogger.InsertLoggerToSystem("房间基础数据", content, 0);

                RoomInfoManager.Instance.DeleteRoomType(roomType.pk);
            }
        }
    }
}

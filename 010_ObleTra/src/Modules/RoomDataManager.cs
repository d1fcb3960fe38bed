using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.API.DataManager.Param;
using QuaviNex.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.Common;

namespace ObleTra.Modules
{
    public partial class RoomDataManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionRoomRuleResult(string dataString)
        {
            List<string> deleteList = new List<string>();
            // The returned list names the rules to fetch from the cloud: those with a newer cloud
            // version plus those missing locally. For example, cloud {A v3, B v1} and local {A v2,
            // C v5} return [A, B], and C is deleted.
            List<base_room_consume_rule> roomRules = RoomInfoManager.Instance.GetRoomConsumeRuleListWebVersion();
            if (dataString == null)
            {
                // A null payload means the cloud lists no rules. Every local web-version rule goes
                // to deletion, and nothing is fetched.
                DeleteLocalUnusedRoomRule(roomRules);
                return deleteList;
            }

            //反序列化数据，解析获得数据
            List<VersionParam> roomRuleParamList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (roomRuleParamList == null || roomRuleParamList.Count == 0)
            {
                // An empty or unparsable list is treated like a null payload, so all local
                // web-version rules are passed to deletion.
                DeleteLocalUnusedRoomRule(roomRules);
                return deleteList;
            }

            //如果本地房间规则列表为空
            if (roomRules == null)
            {
                //创建一个空列表
                roomRules = new List<base_room_consume_rule>();
            }

            //有交集的（web端有的，本地端也有的）
            List<string> ishave = (
                from sv in roomRuleParamList
                join dv in roomRules on sv.name equals dv.v_name
                where Convert.ToInt32(sv.version) > dv.i_version
                select sv.name
                ).ToList();
            //web端有的，本地端没有的
            List<string> notHave = (

                from sv in roomRuleParamList
                select sv.name
                ).Except(
                    from dv in roomRules
                    select dv.v_name
                ).ToList();
            //本地端有的， web端没有的
            List<string> nohaveList =
                (from dv in roomRules
                 select dv.v_name).Except(
                    from sv in roomRuleParamList
                    select sv.name
                 ).ToList();

            //筛选出来的web端没有的本地端拥有的
            roomRules = (from r in roomRules
                         where nohaveList.Contains(r.v_name)
                         select r).
                        ToList();
            //把不用更新的和需要新增的整合在一个列表中
            deleteList.AddRange(ishave);
            deleteList.AddRange(notHave);
            // At this point roomRules holds only the local rules whose pk is absent from the cloud
            // list.
            DeleteLocalUnusedRoomRule(roomRules);
            return deleteList;
        }

        /// <summary>
        /// 删除本地端需要删除的房间消费规则
        /// </summary>
        /// <param name="roomRules">需要删除的房间消费规则</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DeleteLocalUnusedRoomRule(List<base_room_consume_rule> roomRules)
        {
            if (roomRules == null || roomRules.Count == 0)
            {
                return;
            }
            foreach (var unused in roomRules)
            {
                // Only rules with a positive version are deleted and logged. Rules at version 0 or
                // below are kept even when the cloud lacks them.
                if (unused.i_version > 0)
                {
                    RoomInfoManager.Instance.DeleteRoomConsumeRule(unused.pk);
                    string loggerInfo = string.Format("{0} {1}：[{2}]", "新-网络接口-数据更新", "云端无此数据", unused.v_name);
                    SystemLogger.InsertLoggerToSystem("网络接口", loggerInfo, 0);
                }
            }
        }

        /// <summary>
        /// 房间消费规则json字符串解析
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultRoomRule(string dataString)
        {
            #region  更新房间规则 列表（2个）
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            //获取房间规则参数列表
            List<RoomRuleParam> roomRuleParamList = JsonHelper.FromJson<List<RoomRuleParam>>(dataString);
            if (roomRuleParamList == null || roomRuleParamList.Count == 0)
            {
                return;
            }
            //获取本地服务器上房间规则列表
            List<base_room_consume_rule> roomRules = RoomInfoManager.Instance.GetRoomConsumeRuleModelList();
            if (roomRules == null)
            {
                roomRules = new List<base_room_consume_rule>();
            }
            base_room_consume_rule roomRule = null;
            foreach (var roomRuleParam in roomRuleParamList)
            {
                // Cloud rules are matched to local rows by name. A row that is found
                // is changed in place, so t_create_time is set only for new rows.
                roomRule = roomRules.FirstOrDefault(u => u.v_name == roomRuleParam.name);
                if (roomRule == null)
                {
                    roomRule = new base_room_consume_rule();
                    roomRule.t_create_time = DateTime.Now;
                }
                roomRule.v_name = roomRuleParam.name;
                // Convert.ToDateTime throws on a string it cannot parse. That stops the loop, and
                // rules earlier in the list stay saved.
                roomRule.t_kf_time = Convert.ToDateTime(roomRuleParam.kfTime);
                roomRule.t_time_bt = Convert.ToDateTime(roomRuleParam.timeBt);
                roomRule.t_time_zt = Convert.ToDateTime(roomRuleParam.timeZt);
                roomRule.i_kx_time = Convert.ToInt32(roomRuleParam.kxTime);
                // When the item number does not resolve, the rule is saved with i_px_pk_bt 0 and an
                // empty item name.
                base_server_item_info serverItem = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemNoModel(roomRuleParam.pxNoBt);
                if (serverItem != null)
                {
                    roomRule.i_px_pk_bt = serverItem.pk;
                    roomRule.v_px_name_bt = serverItem.v_name;
                }
                else
                {
                    roomRule.i_px_pk_bt = 0;
                    roomRule.v_px_name_bt = "";
                }
                // The stored version is what the next version comparison reads. Writing it is what
                // keeps an unchanged rule from being fetched again.
                roomRule.i_version = Convert.ToInt32(roomRuleParam.version);
                // A positive i_id marks a row already stored, so it is updated. A new object keeps
                // i_id at its default and is inserted.
                if (roomRule.pk > 0)
                {
                    string loggerInfo = string.Format("网络接口-数据更新：[{0}]", roomRule.v_name);
                    SystemLogger.InsertLoggerToSystem("网络接口", loggerInfo, 0);
                    RoomInfoManager.Instance.UpdateRoomConsumeRule(roomRule);
                }
                else
                {
                    string loggerInfo = string.Format("网络接口-数据新增：[{0}]", roomRule.v_name);
                    SystemLogger.InsertLoggerToSystem("网络接口", loggerInfo, 0);
                    RoomInfoManager.Instance.AddRoomConsumeRule(roomRule);
                }
            }
            #endregion
        }

        /// <summary>
        /// 删除房间消费规则
        /// </summary>
        /// <param name="dataString">删除的数据，只需包含主键值和版本号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deleteRoomRule(string dataString)
        {
            List<VersionParam> roomRuleParamList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (roomRuleParamList == null || roomRuleParamList.Count == 0)
            {
                return;
            }
            List<base_room_consume_rule> deleteList = RoomInfoManager.Instance.GetRoomConsumeRuleModelList();

            //逐一删除房间消费规则
            if (deleteList == null)
            {
                deleteList = new List<base_room_consume_rule>();
            }
            foreach (var room in roomRuleParamList)
            {
                // Names with no local row are skipped. Unlike the unused-rule deletion, nothing is
                // logged here.
                base_room_consume_rule roomRule = deleteList.FirstOrDefault(u => u.v_name == room.name);
                if (roomRule != null)
                {
                    RoomInfoManager.Instance.DeleteRoomConsumeRule(roomRule.pk);
                }
            }
        }
    }
}

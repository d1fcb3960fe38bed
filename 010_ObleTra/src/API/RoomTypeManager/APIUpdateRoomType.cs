/*
 * Builds a JSON update for the room type named by one upload record, posts it to the remote
 * room-type update endpoint, and on success writes the returned version back onto the local room
 * type. UpdateRoomType is the entry point. It wraps the record in an HttpRequestParam, asks
 * getUpdateRoomTypeParam for the payload, and then either sends it through
 * UpdateRoomTypeDataThreadMethod or deletes the record when no payload can be built. On a success
 * reply, the reply's "no" value goes to parseAddDataResult, which looks the room type up again and
 * stores the version.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.RoomTypeManager
{
    /// <summary>
    /// 【更新房型数据】
    /// </summary>
    public class APIUpdateRoomType
    {
        #region 更新房型数据
        /// <summary>
        /// 更新房型数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateRoomType(web_sjscjl jlModel)
        {
            // A null record ends the call with nothing sent and nothing deleted.
            if (jlModel == null) return;

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // jlModel must be set before this call, because the payload builder reads the room
            // number and the operator from it.
            param.jsonParam = getUpdateRoomTypeParam(param);
            if (param.jsonParam != null)
            {
                // The sender runs on the calling thread here, so this call blocks until the HTTP
                // reply has been handled.
                APIUpdateRoomType.UpdateRoomTypeDataThreadMethod(param);
            }
            else
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);//无需订阅的时候删除采集记录
        }

        /// <summary>
        /// 更新房型数据参数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getUpdateRoomTypeParam(HttpRequestParam param)
        {
            if (param == null || param.jlModel == null) 
                return null;

            // The record's v_info is used as the room type number. If no room type matches, the
            // method returns null and the caller deletes the upload record instead of sending.
            base_room_type room = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelByNo(param.jlModel.v_info);
            base_room_consume_rule ruleModel = null;
            guest_room_rule_info jfgzModel = null;
            
            //*检查消费规则和积分规则
            if (room == null) return null;
            //第一步：检查消费规则
            if (room.i_consum_rule_pk.HasValue)
            {
                // Only the consume rule's v_name is used, for jfgz_value_lx. If there is no pk or
                // the lookup returns null, that field is an empty string.
                ruleModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomConsumeRuleModel(room.i_consum_rule_pk.Value);
            }
            //第二步：检查会员积分规则
            if (room.i_guest_room_rule_pk.HasValue)
            {
                // Only the guest room rule's v_no is used, for jfgz_pk, and it falls back to an
                // empty string in the same way.
                jfgzModel = GuestRoomManager.Instance.GetGuestRoomRuleModel(room.i_guest_room_rule_pk.Value);
            }
            Dictionary<string, object> dicPostData = new Dictionary<string, object>();
            dicPostData.Add("scode", WebSystemManager.Instance.getScode());
            dicPostData.Add("no", room.v_no);//房型编码
            dicPostData.Add("name", room.v_name);//房型名称
            dicPostData.Add("mrjfgz_pk", room.i_mr_jfgz_pk);//默认入账规则
            // mrjfgz_name is always present in the payload, as an empty string when the room has
            // no name for it.
            if (!string.IsNullOrEmpty(room.v_mr_jfgz_name))
                dicPostData.Add("mrjfgz_name", room.v_mr_jfgz_name);
            else
                dicPostData.Add("mrjfgz_name", "");

            // The pk list is split on an ASCII comma and the name list on a full-width comma.
            // Empty entries are then dropped, so "1,2," becomes ["1","2"].
            if (!string.IsNullOrEmpty(room.v_kx_jfgz_name))
            {
                string[] pkParts = room.v_kx_jfgz_pk.Split(',');
                string[] nameParts = room.v_kx_jfgz_name.Split('，');
                List<string> rulePks = new List<string>(pkParts);
                List<string> ruleNames = new List<string>(nameParts);
                if (rulePks.Exists(p => p == "")) rulePks.RemoveAll(p => p == "");//去除空值
                if (ruleNames.Exists(p => p == "")) ruleNames.RemoveAll(p => p == "");//去除空值

                dicPostData.Add("important_word_list", rulePks);
                dicPostData.Add("important_word_id_list", ruleNames);
            }
            else
            {
                // Without optional rules, both keys carry an empty string instead of a list, so
                // the JSON type of these fields depends on the case.
                dicPostData.Add("important_word_list", "");
                dicPostData.Add("important_word_id_list", "");
            }

            dicPostData.Add("mrjfgz_add_way", room.i_mr_jfgz_add_way);//入账方式
            dicPostData.Add("mrjfgz_add_wait_time", room.i_mr_jfgz_add_wait_time);//等待入账时间

            dicPostData.Add("jfgz_value_lx", ruleModel == null ? "" : ruleModel.v_name);//消费金额计算规则
            dicPostData.Add("jfgz_pk", jfgzModel == null ? "" : jfgzModel.v_no);//会员积分规则           
            // The operator comes from the upload record, not from the room type.
            dicPostData.Add("operator_id", param.jlModel.i_operator_pk);//操作员
            dicPostData.Add("operator_name", param.jlModel.v_operator_name);//操作员名称

            return JsonHelper.ToJson(dicPostData);
        }

        /// <summary>
        /// 更新房型数据 线程方法
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateRoomTypeDataThreadMethod(HttpRequestParam param)
        {
            if (param == null) return;
                        
            string s_json = param.jsonParam;
            // The address is built from WebSystemManager's protocol and host constants plus a
            // fixed path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/roomtype/update";
            LogHelper.WriteDebugLog(typeof(APIUpdateRoomType), "【请求地址】" + url + "，【请求参数】" + s_json);
            
            //发送请求
            string responseData = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateRoomType), "【请求地址】" + url + "，【返回结果】" + responseData);

            //解析数据
            Dictionary<string, object> dicResult = JsonHelper.FromJson<Dictionary<string, object>>(responseData);
            // A reply that yields null or an empty dictionary leaves only the debug logs behind,
            // and nothing is parsed or stored.
            if (dicResult != null && dicResult.Count > 0)
            {
                // Every non-empty reply is passed to parseResponseData before its status is
                // checked.
                WebSystemManager.Instance.parseResponseData(responseData, param);
                string srvState = WebSystemManager.getDicValue(dicResult, "srvstate");
                
                // Only srvstate "100" leads to the version write-back. Any other value is just
                // logged together with srvinfo.
                if (srvState == "100")
                {
                    // The reply's "no" field is itself treated as JSON text, which
                    // parseAddDataResult deserialises into a VersionParam holding no and version.
                    string version = WebSystemManager.getDicValue(dicResult, "no");
                    parseAddDataResult(version);
                }
                else
                {
                    string srvinfo = WebSystemManager.getDicValue(dicResult, "srvinfo");
                    LogHelper.WriteDebugLog(typeof(APIUpdateRoomType), $"【返回结果】srvState:{srvState},srvinfo:{srvinfo}");
                }
            }
        }
        #endregion


        #region 解析返回值：需要插入版本到数据库中去
        /// <summary>
        /// 解析返回值：需要插入版本到数据库中去
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseAddDataResult(string dataString)
        {
            //基础数据参数
            VersionParam param = JsonHelper.FromJson<VersionParam>(dataString);
            //查询
            base_room_type model = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModelByNo(param.no);
            // If the room type is no longer found locally, the version is dropped without any
            // message.
            if (model != null)//如果不为空那么更新
            {
                // The returned version replaces the local i_version, and UpdateRoomType then
                // persists the whole model.
                model.i_version = param.version.ConvertStringToInt();//版本是唯一证明   
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomType(model);
            }
        }
        #endregion
        
    }
}

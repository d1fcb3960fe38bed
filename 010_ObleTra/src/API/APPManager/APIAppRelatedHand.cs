/*
 * Turns a record's v_info JSON into a request body and posts it synchronously to a remote sync
 * endpoint. AppRelatedHand is the entry point: it builds the body with GetAppRelatedHandParam,
 * wraps the record and body in an HttpRequestParam, then calls SendRequest. When jw_scgnametype is
 * not "1", the body holds only the type and v_sjwyno. When it is "1", the body also carries the
 * room number, the room name and the hand entries matched from v_jwytype. SendRequest builds the
 * URL from the code returned by getScode and the record's jw_version, posts, and logs any reply
 * whose code is not "1".
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Linq;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using static ObleTra.EvsaNo.WebSystemManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// APP 关联手牌
    /// </summary>
    public class APIAppRelatedHand
    {
        /// <summary>
        /// APP 关联手牌
        /// </summary>
        /// <param name="jlModel">记录对象</param>
        public static void AppRelatedHand(web_sjscjl jlModel)
        {
            // A null record sends nothing and raises no error.
            if (jlModel == null)
            {
                return;
            }

            string jsonParam = GetAppRelatedHandParam(jlModel);

            // A null body means a type "1" prerequisite failed (no room, unknown room or no hand
            // data), so no request is made.
            if (jsonParam == null)
            {
                return;
            }

            HttpRequestParam sendModel = new HttpRequestParam();

            sendModel.jlModel = jlModel;
            sendModel.jsonParam = jsonParam;

            SendRequest(sendModel);
        }
        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="HttpParam">参数</param>
        private static void SendRequest(object HttpParam)
        {
            // The parameter is typed object but is cast directly, so callers must pass an
            // HttpRequestParam. v_info is parsed again here to read jw_version.
            Dictionary<string, object> modelDic = JsonHelper.FromJson<Dictionary<string, object>>(((HttpRequestParam)HttpParam).jlModel.v_info);
            string jsonParam = ((HttpRequestParam)HttpParam).jsonParam;

            string version = WebSystemManager.getDicValue(modelDic, "jw_version");

            //请求地址
            string requestUrl = ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS + "ZenrarenSCSYN_API/SynData/";
            // For example, if getScode returns "A1" and jw_version is "3", the URL ends in
            // "SynData/A1/3".
            requestUrl += Instance.getScode() + "/" + version;

            LogHelper.WriteDebugLog(typeof(APIAppRelatedHand), "RequestUrl：" + requestUrl + "RequestJson：" + jsonParam);

            //发送请求
            string result = HttpRequestManager.HttpPostRequest((HttpRequestParam)HttpParam, requestUrl);
            LogHelper.WriteDebugLog(typeof(APIAppRelatedHand), "RequestUrl：" + requestUrl + "返回结果：" + result);

            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A null or empty reply ends the call without logging a failure.
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            string code = WebSystemManager.getDicValue(resultDic, "code");
            // Only code "1" counts as success. Any other code, including a missing one, is logged
            // together with msg.
            if (code == "1")
            {
                return;
            }

            string msg = WebSystemManager.getDicValue(resultDic, "msg");
            LogHelper.WriteDebugLog(typeof(APIAppRelatedHand), "关联手牌失败，code：" + code + "，msg：" + msg);
        }

        /// <summary>
        /// 获取请求参数
        /// </summary>
        /// <param name="jlModel">记录对象</param>
        /// <returns>jsonString</returns>
        private static string GetAppRelatedHandParam(web_sjscjl jlModel)
        {
            Dictionary<string, object> modelDic = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);

            string scgType = WebSystemManager.getDicValue(modelDic, "jw_scgnametype");

            Dictionary<string, object> reqParamDic = new Dictionary<string, object>();

            //非关联手牌类型
            if (string.IsNullOrEmpty(scgType) || scgType != "1")
            {
                // Every type other than "1", including an empty one, gets this minimal body and
                // skips the room and hand lookups.
                reqParamDic.Add("jw_scgnametype", scgType);
                reqParamDic.Add("v_sjwyno", WebSystemManager.getDicValue(modelDic, "v_sjwyno"));
                return JsonHelper.ToJson(reqParamDic);
            }

            string v_room = WebSystemManager.getDicValue(modelDic, "v_room");
            if (string.IsNullOrEmpty(v_room))
            {
                return null;
            }

            // The room number must resolve to a known room, because its v_name is sent as
            // v_roomname.
            base_room_Info roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByNo(v_room);
            if (roomInfo == null)
            {
                return null;
            }

            string v_jwytype = WebSystemManager.getDicValue(modelDic, "v_jwytype");
            string[] wzType = v_jwytype.Split(',');
            if (wzType.Length == 0)
            {
                return null;
            }

            reqParamDic.Add("jw_scgnametype", scgType);
            reqParamDic.Add("v_sjwyno", WebSystemManager.getDicValue(modelDic, "v_sjwyno"));

            Dictionary<string, object> roomParamDic = new Dictionary<string, object>();
            roomParamDic.Add("v_room", v_room);
            roomParamDic.Add("v_roomname", roomInfo.v_name);

            List<base_hand_info> handList = HandManager.Instance.GetHandModelList();
            if (handList == null || handList.Count() == 0)
            {
                // Without hand master data no entries can be matched, so the request is abandoned.
                return null;
            }
            List<Dictionary<string, object>> handParamList = new List<Dictionary<string, object>>();

            foreach(string type in wzType)
            {
                // Each comma-separated code is matched to a hand by v_no. Unknown codes are
                // skipped, so a list may be sent empty. For example, "H1,H9" with only H1 known
                // yields one entry.
                base_hand_info handModel = handList.FirstOrDefault(o => o.v_no == type);
                if (handModel == null)
                {
                    continue;
                }

                Dictionary<string, object> handParam = new Dictionary<string, object>();
                handParam.Add("v_no", type);
                handParam.Add("v_hand", handModel.v_name);

                handParamList.Add(handParam);
            }

            roomParamDic.Add("v_jwytype", handParamList);
            // The final shape is {jw_scgnametype, v_sjwyno, data:{v_room, v_roomname,
            // v_jwytype:[{v_no, v_hand}]}}.
            reqParamDic.Add("data", roomParamDic);

            return JsonHelper.ToJson(reqParamDic);
        }
    }
}

/*
 * Asks a remote HTTP API to delete one room info entry described by an upload record, then logs
 * the outcome. DeleteRoomInfo builds the JSON body through getDeleteRoomInfoParam and either posts
 * it through DeleteRoomInfoDataThreadMethod or, when no body was built, removes the local record
 * instead.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.RoomInfoManager
{
    public class APIDeleteRoomInfo
    {
        public static void DeleteRoomInfo(web_sjscjl jlModel)
        {
            //新增层级，如果系统没有对应的数据，则不需要做删除
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The builder reads jlModel from param, so the record must be assigned first.
            param.jsonParam = getDeleteRoomInfoParam(param);

            // With no request body, only the local upload record with this pk is deleted and no
            // request is sent.
            if (param.jsonParam == null)
            {
                #region 删除操作记录本地
                {
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
                #endregion
                return;
            }
            DeleteRoomInfoDataThreadMethod(param);
        }

        /// <summary>
        /// The body holds scode, delete_info as a one-element array of v_info, and the operator pk
        /// and name; a v_info of "A" gives delete_info ["A"].
        /// </summary>
        public static string getDeleteRoomInfoParam(HttpRequestParam param)
        {
            Dictionary<string, object> jsonDict = new Dictionary<string, object>();
            List<string> delist = new List<string>();
            if (param != null && param.jlModel != null)
            {
                jsonDict.Add("scode", WebSystemManager.Instance.getScode());
                delist.Add(param.jlModel.v_info);
                string[] strData = delist.ToArray();
                jsonDict.Add("delete_info", strData);
                jsonDict.Add("i_operator_pk", param.jlModel.i_operator_pk);
                jsonDict.Add("v_operator_name", param.jlModel.v_operator_name);
                string jsonString = JsonHelper.ToJson(jsonDict);
                return jsonString;
            }
            return null;
        }

        public static void DeleteRoomInfoDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }
            string jsonParam = param.jsonParam;

            // The endpoint is protocol plus address plus a fixed API path.
            string api_address = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/scsyndata.api.delete_room_info";
            LogHelper.WriteDebugLog(typeof(APIDeleteRoomInfo), "DeleteRoomInfo url:" + api_address + " param:" + jsonParam);
            string resString = HttpRequestManager.HttpPostRequest(param, api_address);
            LogHelper.WriteDebugLog(typeof(APIDeleteRoomInfo), "DeleteRoomInfo url:" + api_address + " response:" + resString);

            Dictionary<string, object> recjsonDict = JsonHelper.FromJson<Dictionary<string, object>>(resString);
            // An empty or unparsed response ends the call before parseResponseData, and no failure
            // is logged.
            if (recjsonDict == null || recjsonDict.Count == 0)
            {
                return;
            }
            //组装返回数据
            WebSystemManager.Instance.parseResponseData(resString, param);

            string rcCode = WebSystemManager.getDicValue(recjsonDict, "code");
            // Only the code "0" counts as success; any other code is just logged with its reason,
            // and nothing is retried or thrown.
            if (rcCode != "0")
            {
                string reason = WebSystemManager.getDicValue(recjsonDict, "reason");
                LogHelper.WriteDebugLog(typeof(APIDeleteRoomInfo), "DeleteRoomInfo failed, code:" + rcCode + " reason:" + reason);
            }
        }
    }
}

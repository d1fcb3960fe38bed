/*
 * Builds a JSON request from a record whose v_info field holds JSON, posts it to the remote
 * clear-room-table endpoint, and logs the request, the reply and any failure code. AppClearTable
 * is the entry point: GetJsonParam builds the body and returns null when nothing should be sent.
 * SendRequest parses v_info again for v_key, which it sends as the stable query value.
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.APPManager
{
    public class APIAppClearTable
    {
        /// <summary>
        /// 清客房表
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppClearTable(web_sjscjl jlModel)
        {
            // A null record ends the call silently and nothing is posted.
            if (jlModel == null)
                return;

            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            httpRequestParam.jsonParam = GetJsonParam(jlModel);
            // A null body comes only from the room branch, when the room number or its room record
            // is missing, so the request is skipped.
            if (httpRequestParam.jsonParam != null)
            {
                SendRequest(httpRequestParam);
            }
        }

        private static void SendRequest(object obj)
        {
            // The argument must be an HttpRequestParam; any other type makes this cast throw.
            HttpRequestParam httpRequestParam = (HttpRequestParam)obj;
            Dictionary<string, object> dicInfo = JsonHelper.FromJson<Dictionary<string, object>>(httpRequestParam.jlModel.v_info);

            string sTable = WebSystemManager.getDicValue(dicInfo, "v_key");
            string sJsonParam = httpRequestParam.jsonParam;
            // The URL is protocol + address + endpoint path + getScode() + "?stable=" + v_key, so
            // v_key "1" ends in "?stable=1".
            string sUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/APP应用基础数据/清除房间表/" + WebSystemManager.Instance.getScode() + "?stable=" + sTable;

            LogHelper.WriteDebugLog(typeof(APIAppClearTable), "===>提交数据地址：" + sUrl + "，提交数据：" + sJsonParam);
            string sReqRtn = HttpRequestManager.HttpPostRequest(httpRequestParam, sUrl);
            LogHelper.WriteDebugLog(typeof(APIAppClearTable), "===>提交数据地址：" + sUrl + "，返回数据：" + sReqRtn);

            Dictionary<string, object> dicRtn = JsonHelper.FromJson<Dictionary<string, object>>(sReqRtn);
            // A null or empty reply dictionary ends the call without a failure log.
            if (dicRtn == null || dicRtn.Count == 0)
                return;

            string sCode = WebSystemManager.getDicValue(dicRtn, "code");
            // Only code "1" counts as success; any other code, including a missing one, is logged
            // with its msg.
            if (sCode == "1")
                return;

            string sMsg = WebSystemManager.getDicValue(dicRtn, "msg");
            LogHelper.WriteDebugLog(typeof(APIAppClearTable), "清除房间表失败，返回代码：" + sCode + "，返回信息：" + sMsg);
        }

        private static string GetJsonParam(web_sjscjl jlModel)
        {
            Dictionary<string, object> dicInfo = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);
            string sTable = WebSystemManager.getDicValue(dicInfo, "v_key");
            Dictionary<string, object> dicParam = new Dictionary<string, object>();

            // Any v_key other than "1", including empty, sends only v_key and v_value, with no
            // v_data.
            if (string.IsNullOrEmpty(sTable) || sTable != "1")
            {
                dicParam.Add("v_key", sTable);
                dicParam.Add("v_value", WebSystemManager.getDicValue(dicInfo, "v_value"));
                return JsonHelper.ToJson(dicParam);
            }

            #region 房间表
            // The room branch needs v_roomno and a matching room record; if either is missing,
            // null is returned.
            string sRoomNo = WebSystemManager.getDicValue(dicInfo, "v_roomno");
            if (string.IsNullOrEmpty(sRoomNo))
                return null;

            base_room_Info item = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByNo(sRoomNo);
            if (item == null)
                return null;

            dicParam.Add("v_key", sTable);
            dicParam.Add("v_value", WebSystemManager.getDicValue(dicInfo, "v_value"));

            // v_data nests the code from getScode(), the room number and the room name taken from
            // the record.
            Dictionary<string, object> dicData = new Dictionary<string, object>();
            dicData.Add("v_code", WebSystemManager.Instance.getScode());
            dicData.Add("v_roomno", sRoomNo);
            dicData.Add("v_roomname", item.v_name);
            dicParam.Add("v_data", dicData);
            #endregion

            string sJsonParam = JsonHelper.ToJson(dicParam);
            return sJsonParam;
        }
    }
}

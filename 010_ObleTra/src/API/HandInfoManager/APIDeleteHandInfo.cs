/*
 * Deletes one hand-info record, either by posting a delete request to the remote API or by
 * removing it locally. DeleteHandInfo wraps the record in an HttpRequestParam and asks
 * getDeleteHandInfoParam for a JSON body. If a body comes back, the POST path runs on the calling
 * thread. Otherwise the local record is deleted by its pk. The response is parsed and logged, and
 * failures are only written to the debug log.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.HandInfoManager
{
    public class APIDeleteHandInfo
    {
        public static void DeleteHandInfo(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The record and its JSON travel together in param, which is handed whole to the POST
            // helper and the response parser.
            param.jsonParam = getDeleteHandInfoParam(param);

            if (param.jsonParam != null)
            {
                DeleteHandInfoDataThreadMethod(param);
                return;
            }

            // This runs only when no JSON body was produced. The remote path deletes nothing
            // locally itself.
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 获取删除监管数据
        /// </summary>
        /// <returns></returns>
        public static string getDeleteHandInfoParam(HttpRequestParam param)
        {
            if (param == null || param.jlModel == null)
                return null;

            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("scode", WebSystemManager.Instance.getScode());

            List<string> values = new List<string>();
            // The record's v_info is the only entry, sent as a one-element array under "arr".
            values.Add(param.jlModel.v_info);

            Array arr = values.ToArray();
            dic.Add("arr", arr);
            dic.Add("i_operator_pk", param.jlModel.i_operator_pk);
            dic.Add("v_operator_name", param.jlModel.v_operator_name);

            string json = JsonHelper.ToJson(dic);
            return json;
        }

        public static void DeleteHandInfoDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
                return;

            string json = param.jsonParam;

            string url = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, "/apidelhandinfo");
            LogHelper.WriteDebugLog(typeof(APIDeleteHandInfo), "POST  url>>" + url + "  json>>" + json);
            string content = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIDeleteHandInfo), "POST  url>>" + url + "  content>>" + content);

            Dictionary<string, object> dicResults = JsonHelper.FromJson<Dictionary<string, object>>(content);
            // A null or empty response stops here, before parseResponseData sees the content.
            if (dicResults == null || dicResults.Count == 0)
                return;

            WebSystemManager.Instance.parseResponseData(content, param);

            string ret = WebSystemManager.getDicValue(dicResults, "ret");
            // Only the exact string "true" counts as success. A missing or different ret falls
            // through to logging msg.
            if (ret == "true")
                return;

            string msg = WebSystemManager.getDicValue(dicResults, "msg");
            LogHelper.WriteDebugLog(typeof(APIDeleteHandInfo), "ret>>" + ret + "  msg>>" + msg);
        }
    }
}

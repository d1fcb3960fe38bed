/*
 * Sends a stored upload record's payload to the remote removeTeacher endpoint.
 * DeleteTeachingAssistant wraps the record in an HttpRequestParam, GetParam builds the JSON body
 * from it, and NewMethod posts the body, logs the request and reply, and passes any non-empty JSON
 * reply to WebSystemManager.parseResponseData. A null record is ignored.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.BossUploadManager.TeachingAssistantManager
{
    public class APIDeleteTeachingAssistant
    {
        public static void DeleteTeachingAssistant(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam httpParam = new HttpRequestParam();
            httpParam.jlModel = jlModel;
            // GetParam reads httpParam.jlModel, so jlModel must be assigned before this call.
            httpParam.jsonParam = GetParam(httpParam);
            // If no body is produced, the record is deleted locally by its pk and no request is
            // sent.
            if (httpParam.jsonParam == null)
            {
                //删除本地数据
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            NewMethod(httpParam);
        }
        private static void NewMethod(HttpRequestParam httpParam)
        {
            string param = httpParam.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
             WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
             "api/schedule/removeTeacher/";
            LogHelper.WriteDebugLog(typeof(APIDeleteTeachingAssistant), "url:" + url + " param:" + param);
            string result = HttpRequestManager.HttpPostRequest(httpParam, url);
            LogHelper.WriteDebugLog(typeof(APIDeleteTeachingAssistant), "url:" + url + " result:" + result);

            #region 解析数据
            // A reply that parses to null or to an empty dictionary stops here, before
            // parseResponseData is called.
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            WebSystemManager.Instance.parseResponseData(result, httpParam);
            string code = WebSystemManager.getDicValue(dic, "code");
            // A code of "0" ends quietly, and any other value has its message written to the debug
            // log.
            if (code == "0")
            {
                return;
            }
            string message = WebSystemManager.getDicValue(dic, "message");
            LogHelper.WriteDebugLog(typeof(APIDeleteTeachingAssistant), "code:" + code + " message:" + message);
            #endregion
        }
        private static string GetParam(HttpRequestParam httpParam)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // The body has four keys: direct from a new message ID, time, sign, and param, which
            // is the record's v_info.
            dic.Add("direct", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));
            dic.Add("time", WebSystemManager.Instance.getTimeSpanTicks());
            dic.Add("sign", WebSystemManager.Instance.getScode());
            dic.Add("param", httpParam.jlModel.v_info);
            string s = JsonHelper.ToJson(dic);
            string s1 = s;
            return s1;
        }
    }
}

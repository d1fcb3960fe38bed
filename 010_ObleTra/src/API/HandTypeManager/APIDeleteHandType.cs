/*
 * Sends a delete request for one web_sjscjl record to the remote DeleteHandType service.
 * DeleteHandType wraps the record in an HttpRequestParam and has getDeleteHandTypeParam serialize
 * it to JSON. It then posts that JSON through DeleteHandTypeDataThreadMethod, which logs the
 * request and reply and passes the reply to WebSystemManager.parseResponseData. The record is
 * deleted locally only when no JSON payload was produced. All methods are static and share no
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.HandTypeManager
{
    public class APIDeleteHandType
    {
        public static void DeleteHandType(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // The payload is stored on param because HttpPostRequest and parseResponseData receive
            // the whole param object, not the JSON string.
            param.jsonParam = getDeleteHandTypeParam(param);
            if (param.jsonParam != null)
            {
                DeleteHandTypeDataThreadMethod(param);
                return;
            }
            // Reached only when no JSON was produced; the record is then removed locally by its pk
            // without contacting the service.
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        public static string getDeleteHandTypeParam(HttpRequestParam param)
        {
            if (param == null || param.jlModel == null)
            {
                return null;
            }
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("scode", WebSystemManager.Instance.getScode());
            List<string> list = new List<string>();
            // v_info is sent as a one-element array under callStrings; for example, a v_info of
            // "A" becomes callStrings ["A"].
            list.Add(param.jlModel.v_info);
            object[] value = list.ToArray();
            dictionary.Add("callStrings", value);
            dictionary.Add("sysUserPk", param.jlModel.i_operator_pk);
            dictionary.Add("sysUserName", param.jlModel.v_operator_name);
            return JsonHelper.ToJson(dictionary);
        }

        public static void DeleteHandTypeDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            string jsonParam = param.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/Service/API/WCF_DeleteHandType.svc/DeleteHandType";
            string context = $"\n【发送请求】API地址：{url}\nparam:{jsonParam}";
            LogHelper.WriteDebugLog(typeof(HttpRequestManager), context);

            string json = HttpRequestManager.HttpPostRequest(param, url);
            string resultContext = $"\n【发送请求】API地址：{url}\nresult:{json}";
            LogHelper.WriteDebugLog(typeof(HttpRequestManager), resultContext);
            // A null or empty parsed reply ends the method before parseResponseData, so nothing is
            // processed and no failure is logged.
            Dictionary<string, object> dictionary = JsonHelper.FromJson<Dictionary<string, object>>(json);
            if (dictionary == null || dictionary.Count == 0)
            {
                return;
            }
            WebSystemManager.Instance.parseResponseData(json, param);
            string getValueLabel = WebSystemManager.getDicValue(dictionary, "statusCode");
            // A statusCode of "1" counts as success; any other value is logged together with the
            // reply's info text.
            if (getValueLabel == "1")
            {
                return;
            }
            string getValueInfo = WebSystemManager.getDicValue(dictionary, "info");
            string sendGWContext = $"\n【发送失败】statusCode:{getValueLabel},info:{getValueInfo}";
            LogHelper.WriteDebugLog(typeof(HttpRequestManager), sendGWContext);
        }
    }
}

/*
 * Sends a delete request for one combination package record to the remote painting API and logs
 * the outcome. DeleteCombinationPackage wraps the record in an HttpRequestParam and has
 * GetJsonParam serialize the operator, the department code and the record's v_info into JSON. It
 * then calls ReceiveResponseCallback directly to post that JSON. When serialization yields null,
 * only the local upload record is deleted, by its pk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;

using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using QuaviNex.Log;
using ObleTra.EvsaNo;

namespace ObleTra.API.PackageManager
{
    public class APIDeleteCombinationPackage
    {
        public static void DeleteCombinationPackage(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            // The record and its JSON travel together in one param object, so the callback gets
            // everything through a single object argument.
            Common.HttpRequestParam httpPostParam = new Common.HttpRequestParam();
            httpPostParam.jlModel = jlModel;
            httpPostParam.jsonParam = GetJsonParam(httpPostParam);
            if (httpPostParam.jsonParam != null)
            {
                ReceiveResponseCallback(httpPostParam);
            }
            else
            {
                //处理本地记录的删除
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// Takes object to fit a state-callback signature, but here it is called directly, so the
        /// HTTP post blocks the caller.
        /// </summary>
        private static void ReceiveResponseCallback(System.Object state)
        {
            string jsonParam = ((Common.HttpRequestParam)state).jsonParam;
            string requestUrl =  WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
                + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                + "api/zenraren/painting/deletepk";
            LogHelper.WriteDebugLog(typeof(APIDeleteCombinationPackage), "[url]" + requestUrl + "\n[param]" + jsonParam);
            string response = Common.HttpRequestManager.HttpPostRequest((Common.HttpRequestParam)state, requestUrl);
            LogHelper.WriteDebugLog(typeof(APIDeleteCombinationPackage), "[url]" + requestUrl + "\n[response]" + response);
            Dictionary<string, object> dicRespons = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(response);
            // A null or empty dictionary ends here, and the response is never passed to
            // parseResponseData.
            if (dicRespons == null || dicRespons.Count == 0)
            {
                return;
            }

            // This runs before the result check, so it gets failed responses as well as successful
            // ones.
            WebSystemManager.Instance.parseResponseData(response, (Common.HttpRequestParam)state);
            string result = WebSystemManager.getDicValue(dicRespons, "result");
            // Only a result of exactly "1" counts as success; any other value falls through to log
            // msg.
            if (result == "1")
            {
                return;
            }
            string info = WebSystemManager.getDicValue(dicRespons, "msg");
            LogHelper.WriteDebugLog(typeof(APIDeleteCombinationPackage), "[result]" + result + "\n[msg]" + info);
        }

        private static string GetJsonParam(object o)
        {
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("op_id", ((Common.HttpRequestParam)o).jlModel.i_operator_pk);
            dicParams.Add("op_name", ((Common.HttpRequestParam)o).jlModel.v_operator_name);
            dicParams.Add("dept_code", WebSystemManager.Instance.getScode());

            // pkgsKeys is sent as an array with the single element v_info.
            List<string> packages = new List<string>();
            packages.Add(((Common.HttpRequestParam)o).jlModel.v_info);
            Array artPackages = packages.ToArray();
            dicParams.Add("pkgsKeys", artPackages);

            string jsonString = QuaviNex.Common.JsonHelper.ToJson(dicParams);
            return jsonString;
        }

    }
}

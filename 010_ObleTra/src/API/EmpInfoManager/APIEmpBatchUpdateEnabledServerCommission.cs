/*
 * Sends a stored upload record's JSON payload to a web API and applies the reply.
 * UploadDataInfoWeb is the entry point: it wraps the record in an HttpRequestParam, reads the
 * payload from it, and either posts it through SendRequest or deletes the record when there is no
 * payload. SendRequest logs the URL, payload and reply. It hands the reply to shared response
 * handling and then applies any commission data in the reply's message.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.API.ServiceInfoManager;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.EmpInfoManager
{
    public class APIEmpBatchUpdateEnabledServerCommission
    {
        /// <summary>
        /// A null record is ignored. A record whose v_info is null is deleted by its pk and not
        /// sent, while a record that is sent is not deleted here.
        /// </summary>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            httpRequestParam.jsonParam = GetJsonParam(httpRequestParam);

            if (httpRequestParam.jsonParam != null)
            {
                SendRequest(httpRequestParam);
                return;
            }

            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// param is typed object but must be an HttpRequestParam, or the cast throws.
        /// </summary>
        private static void SendRequest(object param)
        {
            HttpRequestParam httpRequestParam = (HttpRequestParam)param;
            string paramDataJson = httpRequestParam.jsonParam;
            {
                string urlStr = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "";
                LogHelper.WriteDebugLog(typeof(APIEmpBatchUpdateEnabledServerCommission), "UploadDataInfoWeb【URL】:" + urlStr
                        + " ; 【参数】：" + paramDataJson);

                string ret = HttpRequestManager.HttpPostRequest(httpRequestParam, urlStr);
                LogHelper.WriteDebugLog(typeof(APIEmpBatchUpdateEnabledServerCommission), "UploadDataInfoWeb【URL】:" + urlStr
                        + " ; 【返回结果】：" + ret);

                // An empty or unparsable reply ends the call, so neither response parser below
                // runs.
                Dictionary<string, object> retDic = JsonHelper.FromJson<Dictionary<string, object>>(ret);
                if (retDic == null || retDic.Count == 0)
                {
                    return;
                }

                // The full reply goes to WebSystemManager's parser first, whatever its code.
                WebSystemManager.Instance.parseResponseData(ret, httpRequestParam);

                string code = WebSystemManager.getDicValue(retDic, "code");

                // Any code other than "500" has its message, when there is one, treated as
                // commission data in JSON form and applied locally; a "500" code is only logged.
                if (code != "500")
                {
                    String message = WebSystemManager.getDicValue(retDic, "message");
                    if (!string.IsNullOrEmpty(message))
                        parseResponseData(message, httpRequestParam);
                    return;
                }

                // Only a "500" code reaches this point, and nothing is applied for it.
                string success = WebSystemManager.getDicValue(retDic, "success");
                LogHelper.WriteDebugLog(typeof(APIEmpBatchUpdateEnabledServerCommission), "【返回结果code】:" + code + " ; 【返回结果success】:" + success);
            }
        }

        private static void parseResponseData(object data, object param)
        {
            //JSON格式
            APIServerCommissionCopy.parseDataResult((string)data);
        }

        private static string GetJsonParam(object param)
        {
            // v_info is used unchanged as the request body, so a null v_info makes
            // UploadDataInfoWeb delete the record.
            return ((HttpRequestParam)param).jlModel.v_info;
        }
    }
}

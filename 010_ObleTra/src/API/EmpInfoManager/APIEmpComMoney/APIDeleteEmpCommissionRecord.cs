/*
 * Sends an HTTP POST for one record model and logs the outcome, with no return value to the
 * caller. UploadDataInfoWeb wraps the model in an HttpRequestParam with an empty JSON body and
 * passes the model's v_info as the last URL path segment. sendHttpPostRequest builds the URL, logs
 * the request and reply, and passes any non-empty JSON reply to WebSystemManager.parseResponseData
 * before checking its result field.
 */
using System;
using System.Collections.Generic;
using ObleTra.EvsaNo;
using ObleTra.Common;
using System.Reflection;
using JalneLio;
using QuaviNex.Common;
using GarviTro;

namespace ObleTra.API.EmpInfoManager.APIEmpComMoney
{
    /// <summary>
    /// 删除计件记录API接口
    /// </summary>
    public class APIDeleteEmpCommissionRecord
    {
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null model ends the call without any request being sent.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam vParam = new HttpRequestParam();
            vParam.jlModel = jlModel;
            // The body stays empty, so v_info in the URL path is the only per-record value sent.
            vParam.jsonParam = "";

            sendHttpPostRequest(vParam, vParam.jlModel.v_info);
        }



        private static void sendHttpPostRequest(object o, object param)
        {
            string vJson = ((HttpRequestParam)o).jsonParam;

            // For example, scode "A1" and v_info "x" give protocol + address + "/A1/x".
            string vHostAddress = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                        WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                        string.Format("/{0}/{1}", WebSystemManager.Instance.getScode(), param);

            QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, "【删除计件记录】地址：" + vHostAddress + "\n参数：" + vJson);

            string vMessage = (string)HttpRequestManager.HttpPostRequest((HttpRequestParam)o, vHostAddress);

            QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, "【删除计件记录】地址：" + vHostAddress + "\n返回：" + vMessage);

            Dictionary<string, object> vDict = JsonHelper.FromJson<Dictionary<string, object>>(vMessage);
            // A reply that parses to null or to no keys stops here, so parseResponseData is
            // skipped.
            if (vDict == null || vDict.Count == 0)
            {
                return;
            }

            // This runs for every non-empty reply, whatever its result value.
            WebSystemManager.Instance.parseResponseData(vMessage, (HttpRequestParam)o);

            string vResult = WebSystemManager.getDicValue(vDict, "result");

            // A result of "0" ends quietly, while any other value is logged together with
            // resultMessage.
            if ("0".Equals(vResult))
            {
                return;
            }

            string vResultMessage = WebSystemManager.getDicValue(vDict, "resultMessage");

            QuaviNex.Log.LogHelper.WriteDebugLog(MethodInfo.GetCurrentMethod().DeclaringType, "【删除计件记录】执行数据错误：" + vResult + "\n" + vResultMessage);
        }
    }
}

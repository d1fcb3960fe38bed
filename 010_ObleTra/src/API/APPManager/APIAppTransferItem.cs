/*
 * Sends one station data record to a remote HTTP endpoint and only logs the outcome.
 * AppTransferItem wraps the record and a JSON body built by buildJson in an HttpRequestParam, then
 * hands it to APPTransferItem. APPTransferItem reads customerID from the record's v_info JSON,
 * builds the endpoint URL, posts the body and checks the reply. Nothing is returned to the caller,
 * so failures appear only in the debug log.
 */
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using ObleTra.EvsaNo;
using GarviTro;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    public class APIAppTransferItem
    {
        #region 站点上报数据接口
        public static void AppTransferItem(web_sjscjl jlModel)
        {
            // A null record is ignored without logging anything.
            if (jlModel != null)
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = jlModel;
                param.jsonParam = buildJson(jlModel);

                // The request is posted only when buildJson produced a body.
                if (param != null && param.jsonParam != null)
                    APPTransferItem(param);
            }
        }
        #endregion

        #region 上传数据到政府服务平台
        
        /// <summary>
        /// The argument must be an HttpRequestParam whose jlModel carries the v_info JSON, because
        /// the cast and the customerID lookup depend on both.
        /// </summary>
        private static void APPTransferItem(object o)
        {
            Dictionary<string, object> jsonDic = JsonHelper.FromJson<Dictionary<string, object>>(((HttpRequestParam)o).jlModel.v_info);
            string customerID = WebSystemManager.getDicValue(jsonDic, "customerID");
            string jsonParam = ((HttpRequestParam)o).jsonParam;

            // Both scode and customerID are appended to the query string as they are, without
            // escaping.
            string urlJiekou = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, "/runcloud/sData/addSjscjl?scode=", WebSystemManager.Instance.getScode(), "&customerID=", customerID);

            LogHelper.WriteDebugLog(typeof(APIAppTransferItem), "TransferItem:调用数据接口" + urlJiekou + "，参数:" + jsonParam);
            //发送请求   
            string resultJson = (string)HttpRequestManager.HttpPostRequest(((HttpRequestParam)o), urlJiekou);
            LogHelper.WriteDebugLog(typeof(APIAppTransferItem), "TransferItem:调用数据接口" + urlJiekou + "，接口返回:" + resultJson);

            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(resultJson);
            // An empty or unparseable reply ends the method without logging an error.
            if (resultDic == null || resultDic.Count == 0)
                return;

            string code = WebSystemManager.getDicValue(resultDic, "code");
            //接口响应结果没有错误
            if (code == "1")
                return;

            string message = WebSystemManager.getDicValue(resultDic, "message");
            // Any code other than "1", including a missing one, is logged together with the
            // reply's message.
            LogHelper.WriteDebugLog(typeof(APIAppTransferItem), "TransferItem:返回的响应结果中有错误，code=" + code + " ;message=" + message);
        }
        #endregion

        #region 组织上报数据接口body 体
        private static string buildJson(object o)
        {
            Dictionary<string, object> webInfoDic = JsonHelper.FromJson<Dictionary<string, object>>(((web_sjscjl)o).v_info);
            string dataType = WebSystemManager.getDicValue(webInfoDic, "dataType");
            Dictionary<string, object> sendinginfoContentDic = new Dictionary<string, object>();

            // Any dataType other than "1", including an empty or missing one, produces a body
            // holding only dataType and stationCode.
            if (string.IsNullOrEmpty(dataType) || dataType != "1")
            {
                sendinginfoContentDic.Add("dataType", dataType);
                sendinginfoContentDic.Add("stationCode", WebSystemManager.getDicValue(webInfoDic, "stationCode"));
            }
            else
            {
                string scFlow = WebSystemManager.getDicValue(webInfoDic, "SCFlow");
                string recordsCol = WebSystemManager.getDicValue(webInfoDic, "recordsCol");
                string recordsTime = WebSystemManager.getDicValue(webInfoDic, "recordsTime");

                sendinginfoContentDic.Add("dataType", dataType);
                sendinginfoContentDic.Add("stationCode", WebSystemManager.getDicValue(webInfoDic, "stationCode"));
                // For dataType "1", a curLast object is nested in the body. For example, v_info
                // {"dataType":"1","stationCode":"S1","SCFlow":"5"} gives
                // {"dataType":"1","stationCode":"S1","curLast":{"scode":…,"SCFlow":"5",…}}.
                Dictionary<string, object> curlast = new Dictionary<string, object>();
                curlast.Add("scode", WebSystemManager.Instance.getScode());
                curlast.Add("SCFlow", scFlow);
                curlast.Add("recordsCol", recordsCol);
                curlast.Add("recordsTime", recordsTime);
                sendinginfoContentDic.Add("curLast", curlast);
            }

            return JsonHelper.ToJson(sendinginfoContentDic);
        }
        #endregion
    }
}

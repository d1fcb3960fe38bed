/*
 * Sends a refund request for one record to a remote HTTP API. AppRefundItem reads the record's
 * v_info JSON and has BuildJsonParam turn it into a request body. It then hands the body and the
 * record, packed in an HttpRequestParam, to AppRefundItem_Inner. That method posts them to the
 * RefundItem endpoint, with scode and appid in the query, and logs the request, the response and
 * any result code other than "20". Nothing is returned, so the outcome shows only in the debug
 * log.
 */
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    public class APIAppRefundItem
    {
        /// <summary>
        /// appid的退款
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppRefundItem(web_sjscjl jlModel)
        {
            // A null record sends no request.
            if (jlModel == null) return;
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            httpRequestParam.jsonParam = BuildJsonParam(jlModel);
            // The post is skipped when no body was produced.
            if (httpRequestParam.jsonParam != null)
            {
                AppRefundItem_Inner(httpRequestParam);
            }
        }

        private static string BuildJsonParam(object o)
        {
            // v_info must hold a JSON object string; its members are read by key through
            // getDicValue.
            Dictionary<string, object> dicMember = JsonHelper.FromJson<Dictionary<string, object>>((string)((web_sjscjl)o).v_info);
            string eOrderType = WebSystemManager.getDicValue(dicMember, "eOrderType");
            Dictionary<string, object> jsonMap = new Dictionary<string, object>();
            // Only order type "20" gets the nested Request object. Any other value, including
            // empty, gives a flat body: v_info {"eOrderType":"10","cpayid":"A1"} becomes
            // {"eOrderType":"10","cpayid":"A1"}.
            if (string.IsNullOrEmpty(eOrderType) || eOrderType != "20")
            {
                jsonMap.Add("eOrderType", eOrderType);
                jsonMap.Add("cpayid", WebSystemManager.getDicValue(dicMember, "cpayid"));
                return JsonHelper.ToJson(jsonMap);
            }
            string links = WebSystemManager.getDicValue(dicMember, "Links");
            string cAPPout_trade_no = WebSystemManager.getDicValue(dicMember, "cAPPout_trade_no");
            jsonMap.Add("eOrderType", eOrderType);
            jsonMap.Add("cpayid", WebSystemManager.getDicValue(dicMember, "cpayid"));
            Dictionary<string, object> dicRequest = new Dictionary<string, object>();
            dicRequest.Add("scode", WebSystemManager.Instance.getScode());
            dicRequest.Add("Links", links);
            dicRequest.Add("cAPPout_trade_no", cAPPout_trade_no);
            jsonMap.Add("Request", dicRequest);

            string res = JsonHelper.ToJson(jsonMap);
            return res;
        }
        private static void AppRefundItem_Inner(object o)
        {
            // v_info is parsed again here, this time to get appid for the query string.
            Dictionary<string, object> dicMember = JsonHelper.FromJson<Dictionary<string, object>>((string)(o as HttpRequestParam).jlModel.v_info);
            string appid = WebSystemManager.getDicValue(dicMember, "appid");
            string jsonParam = (o as HttpRequestParam).jsonParam;
            ///url
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/API/APP/RefundItem?scode=" + WebSystemManager.Instance.getScode() + "&appid=" + appid;

            LogHelper.WriteDebugLog(typeof(APIAppRefundItem), "退款请求:" + url + " 参数:" + jsonParam);
            string responeJsonString = HttpRequestManager.HttpPostRequest((o as HttpRequestParam), url);
            LogHelper.WriteDebugLog(typeof(APIAppRefundItem), "退款请求:" + url + " 返回:" + responeJsonString);

            Dictionary<string, object> dicResult = JsonHelper.FromJson<Dictionary<string, object>>(responeJsonString);
            // A null or empty parsed response ends without logging a failure.
            if (dicResult == null || dicResult.Count == 0) return;
            string code = WebSystemManager.getDicValue(dicResult, "code");
            // Code "20" counts as success; any other code, including a missing one, is logged
            // along with msg.
            if (code == "20") return;
            string msg = WebSystemManager.getDicValue(dicResult, "msg");
            LogHelper.WriteDebugLog(typeof(APIAppRefundItem), "退款失败,code:" + code + " msg:" + msg);
        }
    }
}

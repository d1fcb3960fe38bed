/*
 * Sends one cashier-deletion record to the remote HTTP API. DeleteCashier wraps the record in a
 * HttpRequestParam and builds its JSON body with getRequestJSON. If no body results, it deletes
 * the stored upload record; otherwise it hands the parameter to networkTask. networkTask posts the
 * body to the tb_cashier_del endpoint and reads the reply as a dictionary. It then passes the raw
 * reply to WebSystemManager.parseResponseData and logs the result and bssid unless result is "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.WebUploadRecordManagement;
using System.Xml.Serialization;
using GarviTro;
using QuaviNex.Common;
using static ObleTra.Common.HttpRequestManager;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;

namespace ObleTra.API.CashierManager
{
    /// <summary>
    /// 删除收银员基础信息
    /// </summary>
    public class APIDeleteCashier
    {
        /**
         * 删除收银员方法
         * jlModel：实体模型
         * tb_cashier_del(jlModel) 
         **/
        public static void DeleteCashier(web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam requestParam = new HttpRequestParam();
            requestParam.jlModel = jlModel;

            requestParam.jsonParam = getRequestJSON(requestParam);
            if (requestParam.jsonParam == null)
            {
                // With no JSON body, the stored upload record is deleted by its pk instead of
                // being posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            // This runs on the calling thread, so DeleteCashier returns only after the POST and
            // reply handling finish.
            networkTask(requestParam);
        }

        /**
         *  网络传输任务
         * */
        private static void networkTask(object state)
        {
            HttpRequestParam requestParam = (HttpRequestParam)state;
            String jsonParam = requestParam.jsonParam;


            // The URL is protocol plus address plus "/tb_cashier_del", read from WebSystemManager
            // static fields on each call.
            String requestUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/tb_cashier_del";
            LogHelper.WriteDebugLog(typeof(APIDeleteCashier), "requestUrl" + requestUrl + ",jsonparam:" + jsonParam);

            string responseData = HttpPostRequest(requestParam, requestUrl);
            LogHelper.WriteDebugLog(typeof(APIDeleteCashier), "requestUrl" + requestUrl + ",responseData:" + responseData);

            //解析返回结果
            Dictionary<string, object> responseDic = JsonHelper.FromJson<Dictionary<string, object>>(responseData);
            // A null or empty reply dictionary stops here, so parseResponseData never sees it.
            if (responseDic == null || responseDic.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(responseData, requestParam);

            string result = WebSystemManager.getDicValue(responseDic, "result");

            // Result "0" returns without logging; any other value goes on to the bssid debug log.
            if (result == "0")
            {
                return;
            }

            string bssid = WebSystemManager.getDicValue(responseDic, "bssid");
            LogHelper.WriteDebugLog(typeof(APIDeleteCashier), "deleteCashier result:" + result + ",bssid:" + bssid);
        }


        /**
         *  获取请求数据
         * */
        private static String getRequestJSON(object state)
        {
            HttpRequestParam requestParam = (HttpRequestParam)state;
            web_sjscjl jlModel = requestParam.jlModel;

            Dictionary<String, object> reqDic = new Dictionary<String, object>();
            // The body has the keys user, user_name, token and data, and the token is fetched
            // fresh from getScode per request.
            reqDic.Add("user", jlModel.i_operator_pk);
            reqDic.Add("user_name", jlModel.v_operator_name);
            reqDic.Add("token", WebSystemManager.Instance.getScode());
            List<string> infoList = new List<string>();
            {
                // Only the record's single v_info string is sent, as a one-element array under
                // "data".
                infoList.Add(jlModel.v_info);
            }
            reqDic.Add("data", infoList.ToArray());

            string reqString = JsonHelper.ToJson(reqDic);
            return reqString;
        }
    }
}

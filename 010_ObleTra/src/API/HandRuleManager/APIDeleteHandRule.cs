/*
 * Builds and sends a delete request for one upload record over HTTP. DeleteHandRule wraps the
 * record in an HttpRequestParam and asks getDeleteHandRuleParam for a JSON body. When no body
 * results, it removes the local record by pk; otherwise it hands the param to
 * DeleteHandRuleDataThreadMethod. That method posts to the deletelog/v10 endpoint and logs both
 * request and reply. It passes any non-empty reply to WebSystemManager.parseResponseData, and logs
 * the code and prompt when the code is not 200.
 */
using System;
using System.Collections.Generic;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.HandRuleManager
{
    public class APIDeleteHandRule
    {
        //删除接口
        /// <summary>
        /// 删除接口
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteHandRule(GarviTro.web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // jlModel must be assigned first, because the body is built from param.jlModel.
            param.jsonParam = getDeleteHandRuleParam(param);

            if (param.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
            else
            {
                DeleteHandRuleDataThreadMethod(param);
            }

        }

        // 删除接口请求数据
        public static string getDeleteHandRuleParam(HttpRequestParam param)
        {
            if (param == null || param.jlModel == null)
            {
                return null;
            }

            Dictionary<String,Object> d = new Dictionary<String,Object>();
            d.Add("v_scode", WebSystemManager.Instance.getScode());

            // 删除json参数
            List<string> deleteJsonParam = new List<string>();
            // The record's v_info is sent as the single element of the v_data array.
            deleteJsonParam.Add(param.jlModel.v_info);

            d.Add("v_data", deleteJsonParam.ToArray());
            d.Add("i_operator_pk", param.jlModel.i_operator_pk);
            d.Add("v_operator_name", param.jlModel.v_operator_name);

            String str = JsonHelper.ToJson(d);
            return str;
        }

        //删除线程方法
        public static void DeleteHandRuleDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }

            string jsonData = param.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "deletelog/v10";

            LogHelper.WriteDebugLog(typeof(APIDeleteHandRule), "请求地址：" + url + ",json参数：" + jsonData);

            // The whole param is passed, including the jsonParam that DeleteHandRule set.
            string data = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIDeleteHandRule), "请求地址：" + url + ",返回：" + data);

            Dictionary<string, object> d = JsonHelper.FromJson<Dictionary<string, object>>(data);
            // A null or empty dictionary skips all further handling, so the raw reply appears only
            // in the log line above.
            if (d != null && d.Count != 0)
            {
                WebSystemManager.Instance.parseResponseData(data, param);

                string result = WebSystemManager.getDicValue(d, "code");
                // Any code other than "200" falls through to logging the code and v_prompt.
                if (result == "200")
                {
                    // 成功
                    return;
                }

                string resultMessage = WebSystemManager.getDicValue(d, "v_prompt");
                LogHelper.WriteDebugLog(typeof(APIDeleteHandRule), "插入结果：" + result + ",数据：" + resultMessage);
            }
        }
    }
}

/*
 * Turns a record's v_info JSON into an app-processing request and posts it to a remote HTTP API.
 * AppRelevanceHand builds the payload with GenRequestParam and wraps it, together with the record,
 * in an HttpRequestParam. It then hands that to ActionApp, which reads v_info again for the
 * "method" that ends the URL, posts the payload and logs the response.
 */
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// APP相关只能接口
    /// </summary>
    public class APIAppRelevanceHand
    {
        /// <summary>
        /// 1.1.3.	APP相关智能处理接口 
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppRelevanceHand(web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is sent or logged.
            if (jlModel != null)
            {
                HttpRequestParam param = new HttpRequestParam();

                string jsonParam;
                // ActionApp needs the record as well as the JSON, because it reads "method" from
                // the record's v_info to build the URL.
                param.jlModel = jlModel;
                jsonParam = GenRequestParam(jlModel);
                param.jsonParam = jsonParam;

                // When no JSON was produced, the request is skipped and ActionApp is never called.
                if (param.jsonParam == null)
                {
                    return;
                }
                ActionApp(param);
            }

        }

        /// <summary>
        /// 发送请求并记录返回结果
        /// </summary>
        /// <param name="o"></param>
        private static void ActionApp(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(param.jlModel.v_info);
            string method = WebSystemManager.getDicValue(dic, "method");

            String protocol = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL;
            String host = WebSystemManager.ZENRAREN_HTTP_API_ADDRESS;
            String module = "";
            String code = WebSystemManager.Instance.getScode();
            String action = "/api/app/deal";

            // Module is empty and the pieces are joined with no separators. So the code follows
            // the host directly, and the method is appended right after "/api/app/deal": a method
            // of "/x" gives protocol + host + code + "/api/app/deal/x".
            String url = string.Concat(new string[] { protocol, host, module, code, action, method });

            string jsonParam = param.jsonParam;
            LogHelper.WriteDebugLog(typeof(APIAppRelevanceHand), "APPManager.APIAppRelevanceHand.ActionApp 【url=" + url + "】【jsonParam.Length=" + (jsonParam == null ? 0 : jsonParam.Length) + "】");

            string result = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIAppRelevanceHand), "APPManager.APIAppRelevanceHand.ActionApp 【url=" + url + "】【result=" + result + "】");

            // The raw result has already been logged, so a null or empty response dictionary
            // simply ends the call.
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            string resultCode = WebSystemManager.getDicValue(resultDic, "code");
            // A response whose code equals the alarm-positioning action name returns without its
            // code and msg being logged.
            if (resultCode == "app_equip_alarm_positioning_type_map")
            {
                return;
            }

            string msg = WebSystemManager.getDicValue(resultDic, "msg");
            LogHelper.WriteDebugLog(typeof(APIAppRelevanceHand), "APPManager.APIAppRelevanceHand.ActionApp 【code=" + resultCode + "】【msg=" + msg + "】");
        }

        /// <summary>
        /// 生成请求参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>

        private static string GenRequestParam(object o)
        {
            // The cast means callers must pass a web_sjscjl; any other type throws
            // InvalidCastException.
            string data = ((web_sjscjl)o).v_info;
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(data);

            string action = WebSystemManager.getDicValue(dic, "action");
            Dictionary<string, object> param_dic = new Dictionary<string, object>();

            // For the alarm-positioning action, the payload holds only action and route, with no
            // nested "p" object.
            if (!string.IsNullOrEmpty(action) && action == "app_equip_alarm_positioning_type_map")
            {
                param_dic.Add("action", action);
                param_dic.Add("route", WebSystemManager.getDicValue(dic, "route"));
                return JsonHelper.ToJson(param_dic);
            }

            string fews_user_id = WebSystemManager.getDicValue(dic, "fews_user_id");
            string fsafeCode = WebSystemManager.getDicValue(dic, "fsafeCode");
            string fac_id = WebSystemManager.getDicValue(dic, "fac_id");
            string fac_name = WebSystemManager.getDicValue(dic, "fac_name");

            // Every other action, including an empty one, gets action and route plus a nested "p"
            // object holding the four user and facility fields read from v_info.
            param_dic.Add("action", action);
            param_dic.Add("route", WebSystemManager.getDicValue(dic, "route"));

            Dictionary<string, object> sub_dic = new Dictionary<string, object>();
            sub_dic.Add("fews_user_id", fews_user_id);
            sub_dic.Add("fsafeCode", fsafeCode);
            sub_dic.Add("fac_id", fac_id);
            sub_dic.Add("fac_name", fac_name);

            param_dic.Add("p", sub_dic);

            return JsonHelper.ToJson(param_dic);
        }
    }
}

/*
 * Forwards a menu-update record to the platform. The record's v_info JSON is read twice: once to
 * build the POST body and once to get the code placed at the end of the request URL. The HTTP
 * reply is then parsed and logged. AppUpdateItem is the only public entry point; it builds the
 * request parameter and calls SendAppMessage synchronously, but only when a body was produced.
 * Nothing is returned to the caller, so the outcome shows only in the debug log.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    public class APIAppUpdateItem
    {
        /// <summary>
        /// APP更新菜单数据
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppUpdateItem(web_sjscjl jlModel)
        {
            // A null record does nothing and sends no request.
            if (jlModel != null)
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = jlModel;
                // The body must be set here because HttpPostRequest is handed the whole param,
                // body and record together.
                param.jsonParam = gainJsonParam(jlModel);


                if (param.jsonParam != null)
                {
                    SendAppMessage(param);
                }
            }
            return;
        }


        /// <summary>
        /// 处理推送菜单更新消息
        /// </summary>
        /// <param name="o"></param>
        private static void SendAppMessage(Object o)
        {

            HttpRequestParam param = (HttpRequestParam)o;
            Dictionary<string, object> dicResult = null;
            // v_info is parsed again here, apart from gainJsonParam, to get the code that ends the
            // URL.
            dicResult = JsonHelper.FromJson<Dictionary<string, object>>(((GarviTro.web_sjscjl)param.jlModel).v_info);
            string code = WebSystemManager.getDicValue(dicResult, "code");

            // For example, code A1 gives a URL ending in /api/{scode}/updRecord/A1, and an empty
            // code leaves it ending in updRecord/.
            string httpUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/" + WebSystemManager.Instance.getScode() + "/updRecord/" + code;

            LogHelper.WriteDebugLog(typeof(APIAppUpdateItem), "APP向平台发送菜单更新消息>" + httpUrl + " param:" + param.jsonParam);
            string ret = HttpRequestManager.HttpPostRequest(param, httpUrl);
            LogHelper.WriteDebugLog(typeof(APIAppUpdateItem), "APP向平台发送菜单更新消息>" + httpUrl + " ret:" + ret);

            Dictionary<string, object> dicRet = JsonHelper.FromJson<Dictionary<string, object>>(ret);
            // A null or empty reply dictionary ends the call without logging any result.
            if (dicRet == null || dicRet.Count == 0)
            {
                return;
            }
            string result = WebSystemManager.getDicValue(dicRet, "result");
            // A result of 1555 returns early; any other result is logged together with its msg.
            if (result == "1555")
            {
                return;
            }
            string msg = WebSystemManager.getDicValue(dicRet, "msg");
            LogHelper.WriteDebugLog(typeof(APIAppUpdateItem), "APP密码修改向用户设备推送" + result + " msg:" + msg);

        }
        private static string gainJsonParam(object param)
        {
            Dictionary<string, object> dicResult = null;
            dicResult = JsonHelper.FromJson<Dictionary<string, object>>(((GarviTro.web_sjscjl)param).v_info);
            string flag = WebSystemManager.getDicValue(dicResult, "flag");
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // Any flag other than 1555, including a missing one, sends a reduced body holding only
            // the flag and data entries, so v_info with flag 0, data x and code A1 becomes a body
            // with just flag 0 and data x.
            if (string.IsNullOrEmpty(flag) || flag != "1555")
            {
                dicParam.Add("flag", flag);
                dicParam.Add("data", WebSystemManager.getDicValue(dicResult, "data"));
                return JsonHelper.ToJson(dicParam);
            }
            // With flag 1555 the original v_info text is sent unchanged, code included.
            return ((GarviTro.web_sjscjl)param).v_info;

        }
    }
}

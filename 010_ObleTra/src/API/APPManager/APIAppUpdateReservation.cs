/*
 * Pushes a reservation-update record to the platform. The record's v_info text is wrapped as the
 * msg of a one-element JSON array and POSTed to a psIn/updItem path that ends with the scode. The
 * parsed reply is then logged. AppUpdateReservation builds the request parameter and calls
 * SendAppMessage synchronously when a body exists. AppPullingReservation stands apart and returns
 * an empty string.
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
    public class APIAppUpdateReservation
    {
        /// <summary>
        /// APP更新预约数据
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AppUpdateReservation(web_sjscjl jlModel)
        {
            // A null record does nothing and sends no request.
            if (jlModel != null)
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = jlModel;
                param.jsonParam = gainJsonParam(jlModel);

                if (param.jsonParam != null)
                {
                    SendAppMessage(param);
                }
            }
            return;
        }


        /// <summary>
        /// 处理推送预约消息
        /// </summary>
        /// <param name="o"></param>
        private static void SendAppMessage(Object o)
        {

            HttpRequestParam param = (HttpRequestParam)o;
            Dictionary<string, object> dicResult;
            dicResult = JsonHelper.FromJson<Dictionary<string, object>>(((GarviTro.web_sjscjl)param.jlModel).v_info);

            string code = WebSystemManager.getDicValue(dicResult, "code");

            // Unlike the menu update, this path carries no record code; only the scode ends it.
            string httpUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/psIn/updItem/" + WebSystemManager.Instance.getScode();

            LogHelper.WriteDebugLog(typeof(APIAppUpdateReservation), "消息推送到平台>" + httpUrl + " param:" + param.jsonParam);
            string ret = HttpRequestManager.HttpPostRequest(param, httpUrl);
            LogHelper.WriteDebugLog(typeof(APIAppUpdateReservation), "消息推送到平台>" + httpUrl + " ret:" + ret);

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
            LogHelper.WriteDebugLog(typeof(APIAppUpdateReservation), "APP修改密码向用户设备推送" + result + " msg:" + msg);

        }
        private static string gainJsonParam(object param)
        {
            List<Dictionary<string, object>> dicParam;
            Dictionary<string, object> jsonTask;
            dicParam = new List<Dictionary<string, object>>();
            jsonTask = new Dictionary<string, object>();
            // v_info goes in as a string value, not as a parsed object, so the body looks like
            // [{"msg": "<v_info text>"}] with the record JSON nested as text.
            jsonTask.Add("msg", ((GarviTro.web_sjscjl)param).v_info);
            dicParam.Add(jsonTask);
            return JsonHelper.ToJson(dicParam);

        }

        /// <summary>
        /// 提供APP端拉取预约数据
        /// </summary>
        public static string AppPullingReservation()
        {


            // No data is fetched; the caller always receives an empty string.
            string ret = "";
            return ret;
        }
    }
}

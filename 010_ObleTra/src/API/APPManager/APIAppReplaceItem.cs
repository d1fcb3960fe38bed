/*
 * Sends a replace-item request for one data record. AppReplaceItem builds a JSON body from the
 * record's v_info JSON, then SendRequest posts it to a URL built from configured settings, the
 * scode and the reqfunc value in that same v_info. Each step parses v_info on its own. The reply
 * is always logged; an empty reply or rspcode "411" ends quietly, and any other code is logged
 * with its rspsign.
 */
using System.Collections.Generic;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.APPManager
{
    public class APIAppReplaceItem
    {
        public static void AppReplaceItem(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam Param = new HttpRequestParam();

            //数据记录对象
            Param.jlModel = jlModel;
            Param.jsonParam = BuildJsonParam(jlModel);

            // Skips the remote call when no JSON body came back from BuildJsonParam.
            if (Param.jsonParam != null)
            {
                SendRequest(Param);
            }
        }

        private static void SendRequest(HttpRequestParam Param)
        {
            //解析dic
            Dictionary<string, object> dicHttp = JsonHelper.FromJson<Dictionary<string, object>>(Param.jlModel.v_info);
            string reqfunc = WebSystemManager.getDicValue(dicHttp, "reqfunc");
            string jsonParam = Param.jsonParam;

            //远程调用地址
            string _requrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/jkpt/" + WebSystemManager.Instance.getScode() + "/w_dljsc" + reqfunc;
            LogHelper.WriteDebugLog(typeof(APIAppReplaceItem), "APP_MANAGER_SIGN_REQ_INFO 通信于：" + _requrl + " 请求信息：" + jsonParam);

            //远程调用
            string result = HttpRequestManager.HttpPostRequest(Param, _requrl);
            LogHelper.WriteDebugLog(typeof(APIAppReplaceItem), "APP_MANAGER_SIGN_REQ_INFO 通信于：" + _requrl + " 返回信息：" + result);

            //解析返回值
            Dictionary<string, object> resultDic = JsonHelper.FromJson<Dictionary<string, object>>(result);

            //为空判断
            if (resultDic == null || resultDic.Count == 0)
            {
                return;
            }

            //返回状态码
            string rspcode = WebSystemManager.getDicValue(resultDic, "rspcode");
            // Only "411" counts as done; every other code, whatever it is, falls through to the
            // error log below.
            if (rspcode == "411")
            {
                return;
            }

            string rspsign = WebSystemManager.getDicValue(resultDic, "rspsign");
            LogHelper.WriteDebugLog(typeof(APIAppReplaceItem), "APP_MANAGER_SIGN_REQ_INFO 远程调用返回状态码错误：" + rspcode + " 返回标识：" + rspsign);
        }

        private static string BuildJsonParam(web_sjscjl jlModel)
        {
            //解析dic
            Dictionary<string, object> dicHttp = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);

            //重采标识
            string reqsign = WebSystemManager.getDicValue(dicHttp, "reqsign");

            Dictionary<string, object> request = new Dictionary<string, object>();
            // Only a reqsign of exactly "411" adds the nested jsondata block; any other value,
            // such as "1", yields just {"reqsign":"1","replydatacollect":...}.
            if (string.IsNullOrEmpty(reqsign) || reqsign != "411")
            {
                request.Add("reqsign", reqsign);
                request.Add("replydatacollect", WebSystemManager.getDicValue(dicHttp, "replydatacollect"));
                return JsonHelper.ToJson(request);
            }

            string usnid = WebSystemManager.getDicValue(dicHttp, "usnid");
            string usncode = WebSystemManager.getDicValue(dicHttp, "usncode");
            string itemid = WebSystemManager.getDicValue(dicHttp, "itemid");

            request.Add("reqsign", reqsign);
            request.Add("replydatacollect", WebSystemManager.getDicValue(dicHttp, "replydatacollect"));

            // The nested block mixes the local scode with the usnid, usncode and itemid read from
            // v_info.
            Dictionary<string, object> jsondata = new Dictionary<string, object>();
            jsondata.Add("scode", WebSystemManager.Instance.getScode());
            jsondata.Add("usnid", usnid);
            jsondata.Add("usncode", usncode);
            jsondata.Add("itemid", itemid);
            request.Add("jsondata", jsondata);

            return JsonHelper.ToJson(request);
        }
    }
}

/*
 * Turns the JSON held in a record's v_info into a request body, posts it to a remote endpoint and
 * logs the reply. AppUpdateEmp wraps the record in an HttpRequestParam, upFunc builds the body,
 * and updateFunc sends it only when a body exists. Both helpers parse v_info on their own, so it
 * must be JSON carrying state and empcode, plus version and personal fields where they are used.
 * Nothing is returned; failures show only in debug logs.
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using QuaviNex.Common;
using GarviTro;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using System.Runtime.CompilerServices;

namespace ObleTra.API.APPManager
{
    public class APIAppUpdateEmp
    {
        /**
            * 功能:设置app人员状态
            * 时间:20180712
            */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AppUpdateEmp(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam hrp = new HttpRequestParam();
            hrp.jlModel = jlModel;
            // A null body skips the request entirely.
            hrp.jsonParam = upFunc(jlModel);

            if (hrp.jsonParam != null)
            {
                updateFunc(hrp);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void updateFunc(object o)
        {
            // The version goes into the query string and is read from v_info, not from the built
            // body.
            Dictionary<string, object> jsonObj = JsonHelper.FromJson<Dictionary<string, object>>(((HttpRequestParam)o).jlModel.v_info);
            string version = WebSystemManager.getDicValue(jsonObj, "version");
            string param = ((HttpRequestParam)o).jsonParam;

            //ApiUrl地址
            string apiUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/ydscsyn/getscsyndata.js?scode=" +
                WebSystemManager.Instance.getScode() + "&version=" + version;
            LogHelper.WriteDebugLog(typeof(APIAppUpdateEmp), "[CODE](" + apiUrl + ")" + ",parameters--->" + param);
            // The whole parameter object is passed, not just the JSON body string.
            String str = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, apiUrl);
            LogHelper.WriteDebugLog(typeof(APIAppUpdateEmp), "[CODE](" + apiUrl + ")" + "=" + str);

            Dictionary<string, object> re = JsonHelper.FromJson<Dictionary<string, object>>(str);

            // A null or empty parsed reply ends the call without logging an error.
            if (re == null || re.Count == 0)
            {
                return;
            }

            string code = WebSystemManager.getDicValue(re, "code");
            // Code "0" counts as success; any other code, including a missing one, falls through
            // to the error log.
            if (code == "0")
            {
                return;
            }

            string er = WebSystemManager.getDicValue(re, "error");
            LogHelper.WriteDebugLog(typeof(APIAppUpdateEmp), "[TZXSEND](" + code + ")" + "[ERROR]" + er);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string upFunc(object inJson)
        {
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(((web_sjscjl)inJson).v_info);
            string state = WebSystemManager.getDicValue(dic, "state");
            Dictionary<string, object> newDic = new Dictionary<string, object>();

            // Only state "0" gets personal details. For example, state "1", null or "" yields just
            // {"state":…,"empcode":…}.
            if (string.IsNullOrEmpty(state) || state != "0")
            {
                newDic.Add("state", state);
                newDic.Add("empcode", WebSystemManager.getDicValue(dic, "empcode"));
                return JsonHelper.ToJson(newDic);
            }

            string name = WebSystemManager.getDicValue(dic, "name");
            string phone = WebSystemManager.getDicValue(dic, "phone");
            string sex = WebSystemManager.getDicValue(dic, "sex");
            string dept = WebSystemManager.getDicValue(dic, "dept");
            string post = WebSystemManager.getDicValue(dic, "post");

            newDic.Add("state", state);
            newDic.Add("empcode", WebSystemManager.getDicValue(dic, "empcode"));

            Dictionary<string, object> empDic = new Dictionary<string, object>();
            // The username is the local scode, not a value from the record.
            empDic.Add("username", WebSystemManager.Instance.getScode());
            empDic.Add("name", name);
            empDic.Add("phone", phone);
            empDic.Add("sex", sex);
            empDic.Add("post", post);
            empDic.Add("dept", dept);
            newDic.Add("parameter", empDic);

            return JsonHelper.ToJson(newDic);
        }
    }
}

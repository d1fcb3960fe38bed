/*
 * Converts one stored upload record into a JSON request and posts it to the remote
 * "common_web_save" endpoint. The public entry point wraps the record in an HttpRequestParam and
 * builds jsonParam from the record's v_info JSON. If that JSON parses to null, the record is
 * deleted by its pk instead of being sent. A non-empty response goes to
 * WebSystemManager.parseResponseData before its rcode is checked, and any rcode other than "a0000"
 * is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex.Log;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.SystemManager
{
    public class APIDataBaseOrderClearManager
    {
        /// <summary>
        /// API清除数据
        /// </summary>
        /// <param name="jlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DataBaseOrderClearManager(GarviTro.web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam requestParam = new HttpRequestParam();
            // jlModel must be set before loadRequestParam runs, because that method reads v_info
            // through it.
            requestParam.jlModel = jlModel;
            // 将上传记录中的数据转为请求参数
            requestParam.jsonParam = loadRequestParam(requestParam);
            if (requestParam.jsonParam != null)
            {
                loadHttpRequest(requestParam);
                return;
            }
            // 无法解析的记录直接删除
            GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }


        #region  请求参数
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string loadRequestParam(object obj)
        {
            Dictionary<string, object> jsonDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(((HttpRequestParam)obj).jlModel.v_info);
            if (jsonDic == null)
            {
                return null;
            }

            // Dictionary.Add throws if v_info already holds a "scode", "ext_param" or
            // "@fields_date" key.
            jsonDic.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            jsonDic.Add("ext_param", "");

            List<string> fieldsList = new List<string>();
            fieldsList.Add("check_date");
            jsonDic.Add("@fields_date", fieldsList.ToArray());

            // as
            if (jsonDic["as"].ToString() == "webtemp_jcl")
            {
                // Only for "webtemp_jcl" records, cur_time and parms are parsed as date strings
                // and replaced by long timestamps. A record without an "as" key throws
                // KeyNotFoundException here.
                jsonDic["cur_time"] = HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Parse(jsonDic["cur_time"].ToString()));
                jsonDic["parms"] = HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Parse(jsonDic["parms"].ToString()));
            }

            string rString = QuaviNex.Common.JsonHelper.ToJson(jsonDic);
            return rString;
        }
        #endregion


        /// <summary>
        /// 通过http请求提交数据
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void loadHttpRequest(object obj)
        {
            HttpRequestParam requestParam = (HttpRequestParam)obj;
            string paramString = requestParam.jsonParam;

            string methodName = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "common_web_save";
            LogHelper.WriteDebugLog(typeof(APIDataBaseOrderClearManager), "[" + methodName + "] requestParam=" + paramString);

            // The whole requestParam is passed, not just paramString, so the sender can use the
            // record as well as the JSON.
            string responseString = HttpRequestManager.HttpPostRequest(requestParam, methodName);
            LogHelper.WriteDebugLog(typeof(APIDataBaseOrderClearManager), "[" + methodName + "] responseString=" + responseString);

            Dictionary<string, object> jsonDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseString);

            // 如果返回值为空
            if (jsonDic == null || jsonDic.Count == 0)
            {
                // An empty or unparseable response ends here without parseResponseData, so only
                // the raw response is logged.
                return;
            }

            // 解析返回的数据
            ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(responseString, requestParam);

            string rcodeString = ObleTra.EvsaNo.WebSystemManager.getDicValue(jsonDic, "rcode");
            // "a0000" counts as success and needs no further logging.
            if (rcodeString == "a0000")
            {
                return;
            }

            string msgString = ObleTra.EvsaNo.WebSystemManager.getDicValue(jsonDic, "msg");
            // A failing rcode is logged with its msg, but the record is neither deleted nor
            // retried here.
            LogHelper.WriteDebugLog(typeof(APIDataBaseOrderClearManager), "[rcodeString:" + rcodeString + "][msg:" + msgString);
        }
    }
}

/*
 * Sends a database-clear request to the remote API for an upload record, or deletes the record
 * locally when no request body is produced. DataBaseClearManager wraps the record in an
 * HttpRequestParam. getDataBaseClearParam turns the record's v_info JSON into the request body,
 * and parseResposeinfo posts that body and reads the reply. parseResposeinfo is internal so the
 * member-data variant can reuse the same posting and response handling.
 */
using System.Collections.Generic;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using ObleTra.EvsaNo;
using ObleTra.Common;

namespace ObleTra.API.SystemManager
{
    public  class APIDataBaseClearManager
    {

      

        /// <summary>
        /// 删除数据库数据
        /// </summary>
        /// <returns></returns>
        public static void DataBaseClearManager(web_sjscjl jlModel)
        {
            
            HttpRequestParam Param;
            Param = new HttpRequestParam();

            if (jlModel == null)
            {
                return;
            }

            Param.jlModel = jlModel;

            // The body is built from the record's v_info; a null result skips the remote call.
            Param.jsonParam = getDataBaseClearParam(Param);

            if (Param.jsonParam != null)
            {
                parseResposeinfo(Param);
                return;
            }

            //进行数据删除
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);

            return;
        }



        internal static void parseResposeinfo(object obj)
        {

            var Param = (HttpRequestParam)obj;
            string resString;
            string respScode;//返回状态
            string respMsg;
            string strAPIUrl;

            strAPIUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/databaseclear";

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDataBaseClearManager), "数据库删除请求地址：" + strAPIUrl + "，请求参数：" + Param.jsonParam);

            resString = (string)HttpRequestManager.HttpPostRequest(Param, strAPIUrl);

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDataBaseClearManager), "数据库删除请求地址：" + strAPIUrl + "，返回结果：" + resString);

            Dictionary<string, object> resInfo;

            resInfo = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(resString);

            // An unparsable or empty reply ends handling silently, without calling
            // parseResponseData or logging a failure.
            if (resInfo == null || resInfo.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(resString, Param);

            respScode = WebSystemManager.getDicValue(resInfo, "resp_code");


            // "00" marks success; any other code falls through to the failure log together with
            // resp_msg.
            if (respScode == "00")
            {
                return;
            }

            respMsg = WebSystemManager.getDicValue(resInfo, "resp_msg");

            //记录日志
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIDataBaseClearManager), "数据库删除操作响应状态失败：" + respScode + "，错误信息：" + respMsg);

        }

        private static string getDataBaseClearParam(object o)
        {
            HttpRequestParam Param;

            Param = (HttpRequestParam)o;

            Dictionary<string, object> dicParam;

            // The record's v_info must hold a JSON object; only its memSerialNoCollection entry is
            // forwarded.
            dicParam = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(Param.jlModel.v_info);

            Dictionary<string, object> reqParam;

            reqParam = new Dictionary<string, object>();

            reqParam.Add("scode", WebSystemManager.Instance.getScode());

            if (dicParam.ContainsKey("memSerialNoCollection"))
            {
                // This entry is renamed to memberInfos in the request; if it is absent, the body
                // carries only scode.
                reqParam.Add("memberInfos", dicParam["memSerialNoCollection"]);
            }

            string resJsonParam;

            resJsonParam = (string)QuaviNex.Common.JsonHelper.ToJson(reqParam);


            return resJsonParam;
        }
    }
}

/*
 * Builds a JSON request from a web_sjscjl record and posts it to the department-deletion HTTP
 * endpoint. DeleteDepartment wraps the record in an HttpRequestParam, SendMQTasksJsonParam
 * serializes operator fields, a code from getScode and the record's v_info into JSON, and
 * SendMQTasksRequest posts that JSON, logs the exchange and passes the response to
 * parseResponseData. When serialization yields null, the record is removed locally through
 * DeleteWebSjscjl instead. A non-success return code is only logged.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;


namespace ObleTra.API.DepartmentManager
{
    public class APIDeleteDepartment
    {


        /// <summary>
        /// 删除机构
        /// </summary>
        /// <param name="jlModel">web_sjscjl实体</param>
        public static void DeleteDepartment(web_sjscjl jlModel)
        {
            HttpRequestParam HttpRequestParam = new HttpRequestParam();
            // A null record returns at once, so nothing is sent or deleted.
            if (null == jlModel)
            {
                return;
            }
            HttpRequestParam.jlModel = jlModel;

            // The JSON must be stored on the shared parameter object before the request, because
            // SendMQTasksRequest reads it back from there.
            HttpRequestParam.jsonParam = SendMQTasksJsonParam(HttpRequestParam);
            if (null != HttpRequestParam.jsonParam)
            {

                SendMQTasksRequest(HttpRequestParam);
            }
            else
            {
                // Reached only when SendMQTasksJsonParam returns null.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 发送删除机构请求
        /// </summary>
        /// <param name="o">HttpRequestParam</param>
        private static void SendMQTasksRequest(object o)
        {
            string strJsonParam = ((HttpRequestParam)o).jsonParam;
            // Protocol, address and endpoint constants are joined with no separator, so any
            // slashes must already be in the constants.
            string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + App_Method.ZENRAREN_HTTP_API_Delete_DepartMent;
            LogHelper.WriteDebugLog(typeof(APIDeleteDepartment), $"{App_Method.SendMQTasksRequest}:{" 请求链接:"}{strUrl}{" 请求参数:"}{strJsonParam}");
            string strRequestResult = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, strUrl);
            LogHelper.WriteDebugLog(typeof(APIDeleteDepartment), $"{App_Method.SendMQTasksRequest}:{" 请求链接:"}{strUrl}{" 返回响应:"}{strRequestResult}");
            //解析获得的结果
            Dictionary<string, object> jResult = JsonHelper.FromJson<Dictionary<string, object>>(strRequestResult);
            // An empty or unparsable response returns here, so neither parseResponseData nor the
            // return-code log runs.
            if ((null == jResult) || (jResult.Count == 0))
            {
                return;
            }
            //解析删除结果
            WebSystemManager.Instance.parseResponseData(strRequestResult, (HttpRequestParam)o);

            // The return code is compared as a string, and a mismatch only writes the code and
            // message to the debug log.
            string v_retCode = WebSystemManager.getDicValue(jResult, App_Method.V_RETCODE);
            if (v_retCode != App_Method.V_RETCODE_SUCCESS)
            {
                string v_message = WebSystemManager.getDicValue(jResult, App_Method.V_MESSAGE);
                LogHelper.WriteDebugLog(typeof(APIDeleteDepartment), App_Method.V_ERROR + v_retCode + App_Method.V_ERROR_CODE + v_message);
            }

        }
        /// <summary>
        ///获取传送数据
        /// </summary>
        /// <param name="o">HttpRequestParam</param>
        /// <returns>JSON参数</returns>
        private static string SendMQTasksJsonParam(object o)
        {

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            //操作人代码
            dicParam.Add(App_Method.I_OPERATED, ((HttpRequestParam)o).jlModel.i_operator_pk);
            //放入参数
            dicParam.Add(App_Method.I_DELETEKEY, ((HttpRequestParam)o).jlModel.v_operator_name);
            dicParam.Add(App_Method.I_OPERMEMO, WebSystemManager.Instance.getScode());
            List<string> garyPks = new List<string>();
            // v_info is sent as a one-element string array under I_OPERATIONKEY.
            garyPks.Add(((HttpRequestParam)o).jlModel.v_info);
            string[] commands = garyPks.ToArray();

            dicParam.Add(App_Method.I_OPERATIONKEY, commands);
            // Despite its name, filePath holds the serialized JSON text.
            string filePath = JsonHelper.ToJson(dicParam);
            return filePath;


        }
    }
}

/*
 * Sends an area-deletion upload record to a remote HTTP API. DeleteArea wraps the record in an
 * HttpRequestParam, and GetParamJson builds the JSON payload from the record's operator fields,
 * the system code and the record's info text. DealParam then posts the payload, logs the request
 * and the response, and passes any non-empty parsed response to
 * WebSystemManager.parseResponseData. The HttpRequestParam carries both the record and the JSON
 * between these steps, so jsonParam must be set before DealParam runs.
 */
using System.Collections.Generic;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using QuaviNex.Log;
using GarviTro;

namespace ObleTra.API.AreaManager
{
    /// <summary>
    /// 删除区域
    /// </summary>
    public class APIDeleteArea
    {
        private const string DeleteAreaApiPath = "/scsyn/deletearea";

        /// <summary>
        /// The service returns this value in result_state on success; it is compared as a string.
        /// </summary>
        private const string ResultStateSuccess = "0";

        /// <summary>
        /// 将删除区域的上传记录提交给RC接口
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteArea(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }

            HttpRequestParam ApiParam = new HttpRequestParam()
            {
                jlModel = jlModel,
            };

            ApiParam.jsonParam = GetParamJson(ApiParam);

            // With no JSON to send, the local upload record is deleted and no request is made.
            if (ApiParam.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            //调用RC接口
            DealParam(ApiParam);
        }

        /// <summary>
        /// 获取传递给RC的josn参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetParamJson(object o)
        {
            string jsonParam = null;
            Dictionary<string, object> dict = new Dictionary<string, object>();

            // The reference to the record is the shared HttpRequestParam, so each value is read
            // from the record passed to DeleteArea.
            dict.Add("func", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dict.Add("operator", ((HttpRequestParam)o).jlModel.v_operator_name);
            dict.Add("parentid", WebSystemManager.Instance.getScode());

            //数据
            List<string> bodytxt = new List<string>();
            bodytxt.Add(((HttpRequestParam)o).jlModel.v_info);

            // Body is an array with exactly one element, the record's v_info.
            dict.Add("body", bodytxt.ToArray());

            jsonParam = JsonHelper.ToJson(dict);
            return jsonParam;
        }

        /// <summary>
        /// 处理参数
        /// </summary>
        /// <param name="ApiParam"></param>
        private static void DealParam(object ApiParam)
        {
            string apiUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
              + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
              + DeleteAreaApiPath;

            string jsonParam = ((HttpRequestParam)ApiParam).jsonParam;
            LogHelper.WriteDebugLog(typeof(APIDeleteArea), "[POST_PARAM]: " + apiUrl + ": " + jsonParam);
            string response = HttpRequestManager.HttpPostRequest((HttpRequestParam)ApiParam, apiUrl);
            LogHelper.WriteDebugLog(typeof(APIDeleteArea), "[POST_RESULT]: " + apiUrl + ": " + response);

            var parseObj = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(response);
            // Unparsable or empty responses end here, so parseResponseData is skipped and only the
            // raw response log line remains.
            if (parseObj == null || parseObj.Count == 0)
            {
                return;
            }

            WebSystemManager wm = WebSystemManager.Instance;
            wm.parseResponseData(response, (HttpRequestParam)ApiParam);

            string result_state = WebSystemManager.getDicValue(parseObj, "result_state");
            // Any other state is logged with its message. No exception is thrown and nothing is
            // retried.
            if (result_state == ResultStateSuccess)
            {
                return;
            }

            string result_msg = WebSystemManager.getDicValue(parseObj, "result_msg");
            LogHelper.WriteDebugLog(typeof(APIDeleteArea), "[RESULT_STATE]: " + result_state + ": " + result_msg);
        }
    }
}

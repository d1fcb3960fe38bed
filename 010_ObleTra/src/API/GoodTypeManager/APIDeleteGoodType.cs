/*
 * Sends one upload record to the remote HTTP API as a delete request and logs the outcome.
 * DeleteGoodType wraps the record in an HttpRequestParam, BuildJsonParam turns its operator
 * fields, an scode and its info into a JSON body, and SendDeleteRequest posts that body and reads
 * the reply. The record must be attached to the request object before the body is built, because
 * the builder reads it from there.
 */
using System.Collections.Generic;
using ObleTra.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
namespace ObleTra.API.GoodTypeManager
{
    public class APIDeleteGoodType
    {
        private const string DeleteGoodTypePath = "DELETE_GOOD_TYPE_PATH";
        private const string OperatorPkKey = "OPERATOR_PK_KEY";
        private const string OperatorNameKey = "OPERATOR_NAME_KEY";
        private const string ScodeKey = "SCODE_KEY";
        private const string InfoListKey = "INFO_LIST_KEY";
        private const string CodeKey = "CODE_KEY";
        private const string MessageKey = "MESSAGE_KEY";
        private const string SuccessCode = "SUCCESS_CODE";
        private const string LogUrlPrefix = "LOG_URL_PREFIX";
        private const string LogParamLabel = "LOG_PARAM_LABEL";
        private const string LogResultLabel = "LOG_RESULT_LABEL";
        private const string LogFailPrefix = "LOG_FAIL_PREFIX";
        private const string LogMessageLabel = "LOG_MESSAGE_LABEL";

        /// <summary>
        /// A null record is ignored. When the built body is null, no request is sent, and
        /// DeleteWebSjscjl is called with the record's pk instead.
        /// </summary>
        public static void DeleteGoodType(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            HttpRequestParam hrp = new HttpRequestParam();
            hrp.jlModel = jlModel;
            hrp.jsonParam = BuildJsonParam(hrp);

            if (hrp.jsonParam != null)
                SendDeleteRequest(hrp);
            else
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        private static void SendDeleteRequest(HttpRequestParam hrp)
        {
            string jsonParam = hrp.jsonParam;
            // The endpoint is the configured protocol, then the address, then the path constant,
            // joined directly with no separator added between them.
            string strUrl = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + DeleteGoodTypePath;
            LogHelper.WriteDebugLog(typeof(APIDeleteGoodType), LogUrlPrefix + strUrl + LogParamLabel + jsonParam);

            string result = HttpRequestManager.HttpPostRequest(hrp, strUrl);
            LogHelper.WriteDebugLog(typeof(APIDeleteGoodType), LogUrlPrefix + strUrl + LogResultLabel + result);

            Dictionary<string, object> dicRes = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A reply that does not parse, or parses to no entries, ends here. So
            // parseResponseData and the code check run only on a non-empty dictionary.
            if (dicRes == null || dicRes.Count == 0)
                return;

            WebSystemManager.Instance.parseResponseData(result, hrp);

            string code = WebSystemManager.getDicValue(dicRes, CodeKey);
            // Only an exact string match with SuccessCode counts as success; any other code falls
            // through to the failure log with the reply's message.
            if (code == SuccessCode)
                return;

            string message = WebSystemManager.getDicValue(dicRes, MessageKey);
            LogHelper.WriteDebugLog(typeof(APIDeleteGoodType), LogFailPrefix + code + LogMessageLabel + message);
        }

        private static string BuildJsonParam(HttpRequestParam hrp)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(OperatorPkKey, hrp.jlModel.i_operator_pk);
            dicParam.Add(OperatorNameKey, hrp.jlModel.v_operator_name);
            dicParam.Add(ScodeKey, WebSystemManager.Instance.getScode());

            List<string> infoList = new List<string>();
            // The single info value is sent as a one-element string array under InfoListKey.
            infoList.Add(hrp.jlModel.v_info);
            dicParam.Add(InfoListKey, infoList.ToArray());

            return JsonHelper.ToJson(dicParam);
        }
    }
}

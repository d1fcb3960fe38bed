/*
 * Uploads one employee basic-parameter record to a remote HTTP API and writes the returned version
 * numbers back to local parameter rows. AddBaseEmpParams wraps the upload record in a request
 * object, builds a JSON body from the parameter row keyed by the record's v_info, and posts it. If
 * no body can be built, the upload record is deleted instead. When the response code is "100", its
 * "version" field is read as a list of key/version pairs, and each matching local row gets its
 * i_version updated.
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.EmpInfoManager
{
    /// <summary>
    /// 添加员工参数API处理类
    /// </summary>
    public class APIAddBaseEmpParams
    {
        /// <summary>
        /// 上传员工信息方法
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AddBaseEmpParams(GarviTro.web_sjscjl jlModel)
        {
            // A null record does nothing at all: nothing is sent and nothing is deleted.
            if (jlModel != null)
            {
                HttpRequestParam requestData = new HttpRequestParam();
                requestData.jlModel = jlModel;
                // jsonParam must be set before SendMessage2 runs, because HttpPostRequest receives
                // the whole requestData object.
                requestData.jsonParam = GetJsonParam(requestData);
                if (requestData.jsonParam != null)
                {
                    SendMessage2(requestData);
                }
                else
                {
                    // A null body means the parameter row was not found, so the upload record is
                    // removed by its pk instead of being sent.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }

        /// <summary>
        /// 获得发送json字符串
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        private static string GetJsonParam(HttpRequestParam requestData)
        {
            string jsonParam = null;
            if (requestData == null || requestData.jlModel == null)
            {
                return jsonParam;
            }

            // v_info serves twice: here it is the lookup key, and below it is sent as tableName.
            emp_basic_parameter eModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJccsModel(requestData.jlModel.v_info, "");
            if (eModel == null)
            {
                return jsonParam;
            }

            Dictionary<string, object> argDic = new Dictionary<string, object>();

            argDic.Add("Scode", WebSystemManager.Instance.getScode());

            argDic.Add("Ccode", WebSystemManager.Instance.getCcode());

            argDic.Add("i_operator_pk", requestData.jlModel.i_operator_pk);
            argDic.Add("v_operator_name", requestData.jlModel.v_operator_name);

            // tableArr always holds exactly one entry. For example, v_info "X" with v_value "a,b"
            // gives {"tableName":"X","fields":"a,b"}, with fields passed through exactly as
            // stored.
            List<Dictionary<string, string>> tableArr = new List<Dictionary<string, string>>();

            Dictionary<string, string> data1 = new Dictionary<string, string>();
            data1.Add("tableName", requestData.jlModel.v_info);
            data1.Add("fields", eModel.v_value);

            tableArr.Add(data1);
            argDic.Add("tableArr", tableArr);

            jsonParam = JsonHelper.ToJson(argDic);

            return jsonParam;
        }

        /// <summary>
        /// 发送json字符串方法
        /// </summary>
        /// <param name="requestData"></param>
        private static void SendMessage2(HttpRequestParam requestData)
        {
            if (requestData == null)
            {
                return;
            }

            string jsonParam = requestData.jsonParam;
            // The URL is the protocol prefix, then the configured address, then the fixed path.
            string routerout = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/sjcj/upjccs";
            LogHelper.WriteDebugLog(typeof(APIAddBaseEmpParams), "请求地址:" + routerout + ",请求参数:" + jsonParam);

            string content = HttpRequestManager.HttpPostRequest(requestData, routerout);
            LogHelper.WriteDebugLog(typeof(APIAddBaseEmpParams), "请求地址:" + routerout + ",响应内容:" + content);

            Dictionary<string, object> responseDic = JsonHelper.FromJson<Dictionary<string, object>>(content);
            // An empty response, or one that parses to null, is only recorded in the debug log
            // above and triggers no further handling.
            if (responseDic != null && responseDic.Count != 0)
            {
                // This runs for every non-empty response, before the code check, so it also sees
                // error responses.
                WebSystemManager.Instance.parseResponseData(content, requestData);

                string code = WebSystemManager.getDicValue(responseDic, "code");//响应代码，成功为100
                // Any code other than "100", including a missing code, is logged and ends
                // processing without updating versions.
                if (code != "100")
                {
                    string error = WebSystemManager.getDicValue(responseDic, "error");
                    LogHelper.WriteDebugLog(typeof(APIAddBaseEmpParams), "API返回错误代码:" + code + ",error:" + error);
                    return;
                }
                else
                {
                    string version = WebSystemManager.getDicValue(responseDic, "version");
                    parseResponseData2(version);
                }
            }
        }

        private static void parseResponseData2(object responseData)
        {
            // The version string is expected to be a JSON array of objects carrying paramKey and
            // version; a null or empty list updates nothing.
            List<VersionParam> versionList = JsonHelper.FromJson<List<VersionParam>>((string)responseData);
            if (versionList != null && versionList.Count > 0)
            {
                foreach (VersionParam vinfo in versionList)
                {
                    // Keys with no matching local parameter row are skipped.
                    emp_basic_parameter eModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJccsModel(vinfo.paramKey, "");

                    if (eModel != null)
                    {
                        // The version string is converted to an int and persisted through
                        // Updatejccs.
                        eModel.i_version = vinfo.version.ConvertStringToInt();
                        GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.Updatejccs(eModel);
                    }
                }
            }
        }
    }
}

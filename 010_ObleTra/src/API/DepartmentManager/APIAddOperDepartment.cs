/*
 * Uploads one department record to a remote hospital service and stores the version number that
 * the service sends back. AddOperDepartment looks up the department named by the record's v_info.
 * MakeJson builds a JSON body from that department, the operator and the system code.
 * ProcParamResult posts the body, logs the request and the reply, and hands the reply to the
 * shared WebSystemManager parser. On the success code, UpdateDB saves the returned version on the
 * local department; if no department matches the record, the upload record is deleted instead.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.DepartmentManager
{
    /// <summary>
    /// 添加科室
    /// </summary>
    public class APIAddOperDepartment
    {
        private const string ResultCodeKey = "RESULT_CODE_KEY";
        private const string ResultMsgKey = "RESULT_MSG_KEY";
        private const string ResultDataKey = "RESULT_DATA_KEY";
        private const string SuccessCode = "SUCCESS_CODE";

        /// <summary>
        /// 添加科室
        /// </summary>
        public static void AddOperDepartment(GarviTro.web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }

            var param = new HttpRequestParam();
            param.jlModel = jlModel;
            // MakeJson reads jlModel through param, so jlModel must be assigned before this call.
            param.jsonParam = MakeJson(param);

            if (param.jsonParam != null)
            {
                ProcParamResult(param);
            }
            else
            {
                // A null body only happens when no department matched v_info, so the upload record
                // is removed rather than left waiting.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 处理JSON参数格式
        /// </summary>
        private static string MakeJson(object oParam)
        {
            // The record's v_info serves as the department key here; a miss makes the method
            // return null.
            base_department_info dInfo = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(((HttpRequestParam)oParam).jlModel.v_info, 1);
            if (dInfo == null)
            {
                return null;
            }

            Dictionary<string, object> dicStr = new Dictionary<string, object>();

            dicStr.Add("v_operator", ((HttpRequestParam)oParam).jlModel.i_operator_pk);
            dicStr.Add("v_operator_name", ((HttpRequestParam)oParam).jlModel.v_operator_name);
            dicStr.Add("v_scode", WebSystemManager.Instance.getScode());
            dicStr.Add("v_department_no", dInfo.v_no);
            dicStr.Add("v_department_name", dInfo.v_name);
            dicStr.Add("v_parent_no", dInfo.v_parent_no);
            dicStr.Add("i_sort_num", dInfo.i_sort_num);
            dicStr.Add("v_remark", dInfo.v_remark);

            var JsonStr = JsonHelper.ToJson(dicStr);

            return JsonStr;
        }

        /// <summary>
        /// 处理返回数据
        /// </summary>
        private static void ProcParamResult(object oParam)
        {
            HttpRequestParam parm = ((HttpRequestParam)oParam);

            var jsonStr = parm.jsonParam;

            var resultHttp = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
                + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/hospital-app/cjnursDepart/cjnursDepart-upload-data";

            LogHelper.WriteDebugLog(typeof(APIAddOperDepartment), "请求地址：" + resultHttp + "，请求参数：" + jsonStr);

            // The whole param object goes to the post helper, not just the JSON text.
            var resultStr = HttpRequestManager.HttpPostRequest(parm, resultHttp);

            LogHelper.WriteDebugLog(typeof(APIAddOperDepartment), "请求地址：" + resultHttp + "，返回数据：" + resultStr);

            var dicResult = JsonHelper.FromJson<Dictionary<string, object>>(resultStr);
            // A reply that yields no entries returns early, so neither the shared parser nor the
            // database is touched.
            if (dicResult == null || dicResult.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(resultStr, parm);

            // The code is compared as a string with SuccessCode; any other value only logs the
            // code and message and leaves the database unchanged.
            var code = WebSystemManager.getDicValue(dicResult, ResultCodeKey);
            if (code == SuccessCode)
            {
                UpdateDB(WebSystemManager.getDicValue(dicResult, ResultDataKey));
            }
            else
            {
                var msg = WebSystemManager.getDicValue(dicResult, ResultMsgKey);
                LogHelper.WriteDebugLog(typeof(APIAddOperDepartment), "返回编码：" + code + "，返回信息：" + msg);
            }
        }

        /// <summary>
        /// 更新数据库
        /// </summary>
        private static void UpdateDB(object oParam)
        {
            // The result data is cast to a string and read as JSON holding the department number
            // and version.
            VersionParam obj = JsonHelper.FromJson<VersionParam>((string)oParam);

            base_department_info dInfo = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(obj.no, 1);
            // If the returned number matches no local department, the version is dropped without
            // logging.
            if (dInfo == null)
            {
                return;
            }

            // The returned version text is converted to an integer before the whole department row
            // is saved back.
            dInfo.i_version = obj.version.ConvertStringToInt();
            GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.UpdateDepartment(dInfo);
        }
    }
}

/*
 * Sends a locally changed department to the remote editDepartment endpoint and stores the version
 * it returns. UpdateDepartment builds the request from the department currently stored locally
 * under the record's v_info. If no such department exists, it deletes the upload record instead of
 * posting. On an "ok" reply, GetResultLogic passes the data payload to UpdateData2DB, which uses
 * its no and version to set i_version on the matching local department.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.DepartmentManager
{
    /// <summary>
    /// 修改部门信息
    /// </summary>
    public class APIUpdateDepartment
    {
        /// <summary>
        /// 修改一个部门信息
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateDepartment(web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is posted and no upload record is deleted.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            // BuildRequestParams returns null only when the department no longer exists locally,
            // and that null picks between posting and deleting below.
            httpRequestParam.jsonParam = BuildRequestParams(httpRequestParam);
            if (httpRequestParam.jsonParam != null)
            {
                GetResultLogic(httpRequestParam);
            }
            else
            {
                // Drops the pending upload record by its pk, since there is no local department
                // left to send.
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        private static void GetResultLogic(HttpRequestParam o)
        {
            string jsonParam = o.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "ws/department/editDepartment";
            LogHelper.WriteDebugLog(typeof(APIUpdateDepartment), string.Format("APIUrl={0};jsonParam={1}", url, jsonParam));
            string responseData = HttpRequestManager.HttpPostRequest(o, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateDepartment), string.Format("APIUrl={0};responseData={1}", url, responseData));
            Dictionary<string, object> resultDic = responseData.FromJson<Dictionary<string, object>>();
            // A reply that deserializes to null or to an empty dictionary returns here, so
            // parseResponseData and the version update are skipped.
            if ((resultDic == null) || 0 == resultDic.Count)
            {
                return;
            }

            // Runs before the status check, so it also sees replies that fail.
            WebSystemManager.Instance.parseResponseData(responseData, o);
            // Only the exact string "ok" counts as success; any other value, including null, only
            // gets logged with the retCode value.
            string status = WebSystemManager.getDicValue(resultDic, "#D2*3E@FS");
            if (status == "ok")
            {
                //成功
                UpdateData2DB(WebSystemManager.getDicValue(resultDic, "data"));
            }
            else
            {
                string retCode = WebSystemManager.getDicValue(resultDic, "#D2*3F@FS");
                LogHelper.WriteDebugLog(typeof(APIUpdateDepartment), string.Format("status={0};retCode={1}", status, retCode));
            }
        }

        private static string BuildRequestParams(HttpRequestParam o)
        {
            web_sjscjl jlModel = o.jlModel;
            base_department_info node = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(jlModel.v_info, 0);
            Dictionary<string, object> jsonData = null;
            string r = null;
            if (node == null)
            {
                //数据库中已经不存在了，就不用上传了，返回空参数后会删除多余本地上传数据

            }
            else
            {
                jsonData = new Dictionary<string, object>();
                jsonData.Add("@TI99", jlModel.i_operator_pk);
                jsonData.Add("@TV97", jlModel.v_operator_name);
                jsonData.Add("@TS01", WebSystemManager.Instance.getScode());
                jsonData.Add("@TV00", node.v_no);
                jsonData.Add("@TV01", node.v_name);
                jsonData.Add("@TV02", node.v_parent_no);
                jsonData.Add("@TI00", node.i_sort_num);
                // The request carries the operator pk and name, the getScode value, and the
                // department's v_no, v_name, v_parent_no and i_sort_num.
                r = jsonData.ToJson();
            }
            return r;
        }

        private static void UpdateData2DB(string result)
        {
            VersionParam versionModel = result.FromJson<VersionParam>();
            // The department is looked up by the no returned in the reply, not by the record's
            // v_info.
            base_department_info jl = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(versionModel.no, 0);
            if (jl != null)
            {
                // The version arrives as a string and is converted before saving; if no local
                // department matches, nothing is written.
                jl.i_version = DataExtensions.ConvertStringToInt(versionModel.version);
                GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.UpdateDepartment(jl);
            }
        }
    }
}

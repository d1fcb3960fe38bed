/*
 * Sends a local department's data to a remote HTTP API and stores the version number the server
 * returns. UpdateOperDepartment wraps the upload record in an HttpRequestParam. getParamData
 * builds the JSON body from that record and from the local department found by its v_info.
 * SendRequest posts the body, and on a success code updatedepartmentInfor writes the returned
 * version back to the local department. When no department matches, the upload record is deleted
 * instead of sent.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.Common;
namespace ObleTra.API.DepartmentManager
{
    public class APIUpdateOperDepartment
    {
        /// <summary>
        /// 更新经营主体
        /// </summary>
        public static void UpdateOperDepartment(web_sjscjl jlModel)
        {
            // A null record returns at once, so nothing is sent and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam paramdata = new HttpRequestParam();
            paramdata.jlModel = jlModel;
            // getParamData returns null only when no local department matches the record's v_info.
            paramdata.jsonParam = getParamData(paramdata);
            if (paramdata.jsonParam != null)
            {
                SendRequest(paramdata);
            }
            else
            {
                // Removes the upload record by its pk when its department cannot be found, so no
                // request is made for it.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                
                return;
            }
        }
        /// <summary>
        /// 组装json参数
        /// </summary>
        private static string getParamData(object o)
        {
            HttpRequestParam paramdata =(HttpRequestParam)o;
            Dictionary<string, Object> dictext = new Dictionary<string, Object>();
            dictext.Add("scode", WebSystemManager.Instance.getScode());
            dictext.Add("v_operator_name", paramdata.jlModel.v_operator_name);
            GarviTro.BLL.BaseDataManagement.DepartmentManager baseMgr = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance;
            base_department_info baseDepartm = baseMgr.GetDepartmentModel(paramdata.jlModel.v_info, 1);
            if (baseDepartm == null)
            {
                return null;
            }
            // The department fields come from the local department row, not the upload record.
            // Only the operator name and operator pk come from the record.
            dictext.Add("v_no", baseDepartm.v_no);
            dictext.Add("v_name", baseDepartm.v_name);
            dictext.Add("v_parent_no", baseDepartm.v_parent_no);
            dictext.Add("v_remark", baseDepartm.v_remark);
            dictext.Add("i_sort_num", baseDepartm.i_sort_num);
            dictext.Add("i_operator_pk", paramdata.jlModel.i_operator_pk);
            // Every entry goes into one flat JSON object. scode and the operator name were added
            // before the lookup, but they are dropped if the lookup fails.
            string remoteDataStr = JsonHelper.ToJson(dictext);
            return remoteDataStr;
        }
        /// <summary>
        /// 发送请求并处理返回结果
        /// </summary>
        private static void SendRequest(object o)
        {
            string jsonParam = ((HttpRequestParam)o).jsonParam;
            // The URL is the protocol, address and department path joined directly, with no
            // separator added between them.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + ProtocolConstants.DEPARTMENT_PROTOCOL;
            LogHelper.WriteDebugLog(typeof(APIUpdateOperDepartment), "request url:" + url + " param:" + jsonParam);
            
            string result = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateOperDepartment), "request url:" + url + " result:" + result);
            // A null or empty parsed response skips all further handling, and nothing is logged
            // beyond the raw result.
            Dictionary<string, Object> resultDic = JsonHelper.FromJson<Dictionary<string, Object>>(result);
            if (resultDic != null && resultDic.Count > 0)
            {
                // This runs on the raw response before the code is checked, so it also runs for
                // failure codes.
                WebSystemManager.Instance.parseResponseData(result, (HttpRequestParam)o);
                string code = WebSystemManager.getDicValue(resultDic, ResultConstants.RESULT_CODE);
                if(code == ResultConstants.RESULT_SUCCESS_CODE)
                {
                    string info = WebSystemManager.getDicValue(resultDic, ResultConstants.RESULT_INFO);
                    // The info field is itself a JSON string, which updatedepartmentInfor parses
                    // again.
                    updatedepartmentInfor(info);
                }
                else
                {
                    LogHelper.WriteDebugLog(typeof(APIUpdateOperDepartment), "update department fail code:" + code + " msg:" + WebSystemManager.getDicValue(resultDic, ResultConstants.RESULT_MSG));
                    return;
                }
            }
        }
        private static void updatedepartmentInfor(object o)
        {
            // The department is looked up again by the no returned by the server, not by the value
            // that was sent.
            VersionParam param = JsonHelper.FromJson<VersionParam>((string)o);
            base_department_info baseDept = null;
            
            if (null != param)
            {
                GarviTro.BLL.BaseDataManagement.DepartmentManager baseMgr = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance;
                baseDept = baseMgr.GetDepartmentModel(param.no, 1);  
                if(baseDept != null)
                {
                    // Only i_version is changed, using the version string after ConvertStringToInt
                    // converts it.
                    baseDept.i_version =  DataExtensions.ConvertStringToInt(param.version);
                }
            }
            // Nothing is saved if info cannot be parsed or the returned no matches no local
            // department.
            if (null == baseDept)
            {
                return;
            }
            GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.UpdateDepartment(baseDept);
        }
    }
}

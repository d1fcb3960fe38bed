/*
 * Pushes an employee's state change from an upload record to the remote staff service, then stores
 * the version the server sends back. UpdateBusinessEmpInfoStateType builds the JSON payload from
 * the local employee found through the record's v_info. If no payload can be built, the upload
 * record is deleted by its pk. Otherwise SendRequestString posts the payload. On a "0000" response
 * code, parseFirstResponseData writes the returned version onto the matching local employee.
 */
using System;
using System.Collections.Generic;
using GarviTro.Common;

namespace ObleTra.API.EmpInfoManager.APIEmployeeInfo
{
    public class APIUpdateBusinessEmpInfoStateType {
        public static void UpdateBusinessEmpInfoStateType(GarviTro.web_sjscjl jlModel) {
            // A null record is ignored: nothing is sent and nothing is deleted.
            if (jlModel == null) return;
            ObleTra.Common.HttpRequestParam param = new ObleTra.Common.HttpRequestParam();
            param.jlModel = jlModel;
            // The builder returns null when the record is missing or no employee matches its
            // v_info, and that null chooses the delete branch below.
            param.jsonParam = getEmpInfoStateTypeJsonString(param);
            if (param.jsonParam != null) {
                SendRequestString(param);
            } else {
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        static string getEmpInfoStateTypeJsonString(object o) {
            if (o == null) { return null; }
            if (((ObleTra.Common.HttpRequestParam)o).jlModel == null) { return null; }
            // The record's v_info is the key used to find the employee whose current number and
            // state type are sent.
            GarviTro.emp_staff_info info = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoVNoModel(((ObleTra.Common.HttpRequestParam)o).jlModel.v_info);
            if (info == null) {
                return null;
            }
            Dictionary<string, object> pairsParams = new Dictionary<string, object>();
            // The apply operator id comes from the system manager's getScode, while the operator
            // pk and name come from the upload record.
            pairsParams.Add("v_apply_operator_id", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            pairsParams.Add("i_operator_pk", ((ObleTra.Common.HttpRequestParam)o).jlModel.i_operator_pk);
            pairsParams.Add("v_operator_name", ((ObleTra.Common.HttpRequestParam)o).jlModel.v_operator_name);
            pairsParams.Add("v_no", info.v_no);
            pairsParams.Add("i_state_type", info.i_state_type);
            return QuaviNex.Common.JsonHelper.ToJson(pairsParams);
        }


        /**
         * 函数6-1-2:将修改后的员工状态同步到服务器中
         */
        static void SendRequestString(object o) {
            if (o == null) return;
            string jsonParam = ((ObleTra.Common.HttpRequestParam)o).jsonParam;
            string url = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/zxt_basic/staffController/updateWebStaffInfoState.do";
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpInfoStateType), "Request Url:" + url + " Request Param:" + jsonParam);
            // The whole param object is passed, so the post carries the JSON payload together with
            // the upload record.
            string responseString = ObleTra.Common.HttpRequestManager.HttpPostRequest(((ObleTra.Common.HttpRequestParam)o), url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpInfoStateType), "Request Url:" + url + " Response String:" + responseString);
            Dictionary<string, object> responseData = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseString);
            // If the response is empty or does not parse into a dictionary, the method returns
            // before any result handling.
            if (responseData == null || responseData.Count == 0) {
                return;
            }
            // The raw response and the param are handed to parseResponseData before the code is
            // checked, so this runs whatever the code is.
            ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(responseString, ((ObleTra.Common.HttpRequestParam)o));
            string code = ObleTra.EvsaNo.WebSystemManager.getDicValue(responseData, "code");
            if (code == "0000") {
                parseFirstResponseData(ObleTra.EvsaNo.WebSystemManager.getDicValue(responseData, "data"));
            } else {
                string msg = ObleTra.EvsaNo.WebSystemManager.getDicValue(responseData, "msg");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpInfoStateType), "Error Code:" + code + " Message:" + msg);
            }
        }

        static void parseFirstResponseData(object o)
        {
            // The response's data value is read as a JSON string holding the employee number and
            // version.
            ObleTra.ParamManager.ResultParam.VersionParam param = QuaviNex.Common.JsonHelper.FromJson<ObleTra.ParamManager.ResultParam.VersionParam>((string)o);
            if (param == null) {
                return;
            }
            GarviTro.emp_staff_info info = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoVNoModel(param.no);
            if (info == null) {
                return;
            }
            // The version string is converted to an int before the local employee row is updated.
            info.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(param.version);
            GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateWebEmployeeInfo(info);
        }
    }
}

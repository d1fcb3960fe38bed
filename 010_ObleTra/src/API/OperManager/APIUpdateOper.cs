/*
 * Sends an operator's profile to a remote HTTP endpoint and saves the version number the server
 * sends back. UpdateOper wraps an upload record in an HttpRequestParam, and CreateJsonParam builds
 * the JSON body from the operator, department, discount control and login account data. If that
 * body cannot be built, the record is deleted instead of posted. PostJsonParam posts the body,
 * logs the exchange, and on success passes the response's data field to parseResponseData, which
 * updates the operator's i_version.
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.Login;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.OperManager
{
    public class APIUpdateOper
    {
        /// <summary>
        /// A null record returns at once. A record whose payload cannot be built is deleted by its
        /// pk rather than posted.
        /// </summary>
        public static void UpdateOper(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam requestParam = new HttpRequestParam();
            requestParam.jlModel = jlModel;
            // jlModel has to be set first, because CreateJsonParam reads the operator key v_info
            // from it.
            requestParam.jsonParam = CreateJsonParam(requestParam);
            if (requestParam.jsonParam != null)
            {
                PostJsonParam(requestParam);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        /// <summary>
        /// Takes object and casts it to HttpRequestParam, so any other argument type throws
        /// InvalidCastException.
        /// </summary>
        private static void PostJsonParam(object o)
        {
            HttpRequestParam para = (HttpRequestParam)o;
            string data = para.jsonParam;
            // The URL is the configured protocol, then the configured address, then the fixed
            // path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/boss/refreshSaleClerkOrBarberInfo.shtml";
            LogHelper.WriteDebugLog(typeof(APIUpdateOper), "url--" + url);
            string response_data = HttpRequestManager.HttpPostRequest(para, url); 
            LogHelper.WriteDebugLog(typeof(APIUpdateOper), "url--" + url + "--response_data--" + response_data);
            Dictionary<string, object> dicJsonObject = JsonHelper.FromJson<Dictionary<string, object>>(response_data);
            // A null or empty dictionary means the response is ignored after the debug logs.
            if (dicJsonObject != null && dicJsonObject.Count > 0)
            {
                // Called for any non-empty response, before the code is checked.
                WebSystemManager.Instance.parseResponseData(response_data, para);
                string response_code = WebSystemManager.getDicValue(dicJsonObject, "code");
                string response_message = WebSystemManager.getDicValue(dicJsonObject, "message");
                // Only the exact string "1" counts as success. Any other code, including a missing
                // one, is only logged.
                if (response_code != "1")
                {
                    // 上传失败 错误记录
                    LogHelper.WriteDebugLog(typeof(APIUpdateOper), "response_code--" + response_code + "--response_message--" + response_message);
                }
                else
                {
                    parseResponseData(WebSystemManager.getDicValue(dicJsonObject, "data"));
                }
            }
        }
        /// <summary>
        /// The data value is read as a VersionParam, and its no selects the operator. If no
        /// operator matches, nothing is written.
        /// </summary>
        private static void parseResponseData(string response_data)
        {
            VersionParam param = JsonHelper.FromJson<VersionParam>(response_data);
            sys_oper_info info = (sys_oper_info)OperatorManager.Instance.GetOperatorModel(param.no);
            if (info != null)
            {
                // The version string is converted to an int, for example "12" becomes 12, and the
                // operator is saved again.
                info.i_version = DataExtensions.ConvertStringToInt(param.version);
                OperatorManager.Instance.UpdateOperatorModel(info);
            }
        }
        /// <summary>
        /// Returns null in three cases: no operator for v_info, an operator with no i_xzbm_pk, or
        /// no department for that key.
        /// </summary>
        private static string CreateJsonParam(object o)
        {
            sys_oper_info info = (sys_oper_info)OperatorManager.Instance.GetOperatorModel(((HttpRequestParam)o).jlModel.v_info);
            base_department_info department = null;
            Dictionary<string, object> dict;
            if (info == null)
            {
                string str = null;
                return str;
            }
            if (info.i_xzbm_pk == null)
            {
                return null;
            }
            department = (base_department_info)GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel(info.i_xzbm_pk.Value);
            if (department == null)
            {
                return null;
            }
            dict = new Dictionary<string, object>();
            // user_id and username come from the record's operator fields. The remaining keys
            // describe the operator found through v_info.
            dict.Add("user_id", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dict.Add("username", ((HttpRequestParam)o).jlModel.v_operator_name);
            dict.Add("scode", WebSystemManager.Instance.getScode());
            dict.Add("no", info.v_no);
            dict.Add("name", info.v_name);
            dict.Add("department_no", department.v_no);
            dict.Add("oper_pk", info.pk);
            dict.Add("duty", info.v_duty);
            dict.Add("phone", info.v_phone);
            dict.Add("sex", info.i_sex);
            // The birthday is sent as a long timestamp, or as an empty string when it is not set.
            dict.Add("birthday", info.t_birthday.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(info.t_birthday.Value) : String.Empty);
            dict.Add("idcard", info.v_id_card);
            dict.Add("address", info.v_address);
            dict.Add("email", info.v_email);
            dict.Add("state", info.i_state);
            dict.Add("service_log_auth", info.i_cklsjl_flag);
            dict.Add("create_appointment_auth", info.i_tssq_flag);
            dict.Add("exist_appointment_auth", info.i_zksq_flag);
            dict.Add("remark", info.v_remark);
            sys_oper_dis_control dis_control = (sys_oper_dis_control)OperatorManager.Instance.GetUserZKByUserPK(info.pk);
            bool isParam_dis = (dis_control != null);
            // Money values are formatted to two decimals, for example 12.5 becomes "12.50". With
            // no discount control row, the defaults are extract 100 and income and free "0.00".
            if (isParam_dis)
            {
                dict.Add("extract", dis_control.i_zk_money);
                dict.Add("income", dis_control.f_zs_money.Value.ToString("0.00"));
                dict.Add("free", dis_control.f_free_money.Value.ToString("0.00"));
            }
            else
            {
                dict.Add("extract", 100);
                dict.Add("income", "0.00");
                dict.Add("free", "0.00");
            }
            base_user_account user = (base_user_account)LoginManager.Instance.GetModelByUserPK(info.pk);
            bool isParam_user = (user != null);
            // Sends the account's stored v_password. If no account exists, it sends
            // MD5ToString("1") instead.
            dict.Add("password", isParam_user ? user.v_password : HttpRequestManager.MD5ToString("1"));
            // The serialized dictionary becomes the jsonParam that PostJsonParam sends.
            string json_obj = JsonHelper.ToJson(dict);
            return json_obj;
        }
    }
}

/*
 * Pushes one employee's changed "other salary" amount to a remote HTTP API and stores the
 * identifiers the API sends back. UpdateBusinessEmpOtherSalary wraps the upload record in an
 * HttpRequestParam. GetJsonParam looks up the salary and staff rows the record points to and
 * builds the JSON body. UpdateBusinessData posts that body to edit_emp_salary_collect, and on code
 * "1" UpdateDataClientClientId writes the returned web id and version onto the local salary row.
 * Each method catches and logs its own exceptions, so none of them throws to its caller.
 */
using System;
using System.Collections.Generic;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;

namespace ObleTra.API.EmpOtherSalaryManager.APIEmployeeInfo {
    public class APIUpdateBusinessEmpOtherSalary {
        public static void UpdateBusinessEmpOtherSalary(GarviTro.web_sjscjl jlModel) {
            try {
                if (jlModel == null) {
                    return;
                }

                HttpRequestParam request = new HttpRequestParam();
                request.jlModel = jlModel;
                // jlModel must be set before this call, because GetJsonParam reads the record back
                // out of the request object it is given.
                request.jsonParam = GetJsonParam(request);

                if (request.jsonParam != null) {
                    UpdateBusinessData(request);
                    return;
                }

                // Reached only when no JSON could be built, so the upload record's pk is passed to
                // DeleteWebSjscjl instead of posting anything.
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);

            } catch (Exception e) {
                string methodInfo = Common.ZenrarenScsyndataExFunction.GetCurrentFilePath() + Common.ZenrarenScsyndataExFunction.GetCurrentClassAndMethod();
                LogHelper.WriteErrorLog(e, methodInfo);
            }
            return;
        }

        /// <summary>
        /// Returns null when the record, its salary row or that row's staff is missing, and also
        /// when a lookup or formatting step throws, because the catch falls through to the last
        /// return.
        /// </summary>
        private static string GetJsonParam(object o) {
            try {
                string result = null;
                GarviTro.emp_salary_money salary = null;
                GarviTro.emp_staff_info staff = null;

                if (o != null && ((HttpRequestParam)o).jlModel != null) {
                    // v_info on the upload record is converted to the int key of the salary row.
                    salary = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetSalaryMoneyModel(((HttpRequestParam)o).jlModel.v_info.ConvertObjectToInt());
                    if (salary != null) {
                        staff = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(salary.i_staff_pk.Value);
                    }
                } else {
                    result = null;
                }

                if (staff != null) {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("Scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
                    param.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
                    param.Add("v_operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);
                    param.Add("v_no", staff.v_no);
                    // Year and month come from the salary row's creation time; a null
                    // t_create_time or f_else_money makes .Value throw, which ends in a null
                    // result.
                    param.Add("i_year", salary.t_create_time.Value.Year);
                    param.Add("i_month", salary.t_create_time.Value.Month);
                    // Sent as a string with two decimals, so 12.5 becomes "12.50".
                    param.Add("f_else_money", salary.f_else_money.Value.ToString("0.00"));
                    // The local salary pk goes out as clientId, and UpdateDataClientClientId uses
                    // the clientId in the response to find the same row again.
                    param.Add("clientId", salary.pk);

                    result = QuaviNex.Common.JsonHelper.ToJson(param);
                }

                return result;
            } catch (Exception e) {
                string methodInfo = Common.ZenrarenScsyndataExFunction.GetCurrentFilePath() + Common.ZenrarenScsyndataExFunction.GetCurrentClassAndMethod();
                LogHelper.WriteErrorLog(e, methodInfo);
            }
            return null;
        }

        private static void UpdateBusinessData(object o) {
            try {
                if (o == null) {
                    return;
                }
                string param = null;
                string webAddress = null;
                string logContent = null;
                string code = null;
                string message = null;

                param = ((HttpRequestParam)o).jsonParam;

                webAddress = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "edit_emp_salary_collect";

                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpOtherSalary), "url:" + webAddress + " param:" + param);

                // HttpPostRequest receives the whole request object, which carries the jsonParam
                // built earlier.
                logContent = ObleTra.Common.HttpRequestManager.HttpPostRequest((HttpRequestParam)o, webAddress);

                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpOtherSalary), "url:" + webAddress + " result:" + logContent);

                Dictionary<string, object> dicParam = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(logContent);
                // A null or empty parsed response ends here without calling parseResponseData or
                // changing the salary row.
                if (dicParam == null || dicParam.Count == 0) {
                    return;
                }

                // parseResponseData gets the raw response before the code check, so it runs for
                // failed codes as well as successful ones.
                WebSystemManager.Instance.parseResponseData(logContent, (HttpRequestParam)o);

                code = WebSystemManager.getDicValue(dicParam, "code");
                // Only code "1" leads to the write-back; any other code, or none at all, is only
                // logged together with msg.
                if (code == "1") {
                    UpdateDataClientClientId(WebSystemManager.getDicValue(dicParam, "data"));
                    return;
                }

                message = WebSystemManager.getDicValue(dicParam, "msg");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpOtherSalary), "code:" + code + " msg:" + message);

            } catch (Exception e) {
                string methodInfo = Common.ZenrarenScsyndataExFunction.GetCurrentFilePath() + Common.ZenrarenScsyndataExFunction.GetCurrentClassAndMethod();
                LogHelper.WriteErrorLog(e, methodInfo);
            }
        }

        /// <summary>
        /// Expects o to be the JSON string from the response's data field, holding clientId, webId
        /// and version; a value that is not a string makes the cast throw, which is caught and
        /// logged.
        /// </summary>
        private static void UpdateDataClientClientId(object o) {
            try {
                GarviTro.emp_salary_money model = null;
                DataClientIdParam param = QuaviNex.Common.JsonHelper.FromJson<DataClientIdParam>((string)o);
                if (param == null) {
                    return;
                }
                model = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetSalaryMoneyModel(param.clientId.ConvertStringToInt());
                if (model != null) {
                    model.i_web_id = param.webId.ConvertStringToInt();
                    model.i_version = param.version.ConvertStringToInt();
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateSalaryMoney(model);
                }
            } catch (Exception e) {
                string methodInfo = Common.ZenrarenScsyndataExFunction.GetCurrentFilePath() + Common.ZenrarenScsyndataExFunction.GetCurrentClassAndMethod();
                LogHelper.WriteErrorLog(e, methodInfo);
            }
        }
    }
}

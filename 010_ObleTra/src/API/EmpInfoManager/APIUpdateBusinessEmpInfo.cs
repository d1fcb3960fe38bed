/*
 * Given an upload record, this looks up the employee the record names and flattens that employee's
 * fields into a dictionary. It posts the dictionary as JSON to a remote business-system endpoint
 * whose path ends with the same employee number. When the reply has the OK status, it writes the
 * version number from the reply back onto the local employee row. If the employee cannot be found,
 * the upload record is deleted and nothing is sent. An HttpRequestParam carries the record and the
 * JSON text between the steps: UpdateBusinessEmpInfo, then GetEmpHttpParam, CreateDicEmpInfo,
 * EmpToBsHttp and finally VersionManage.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using static ObleTra.EvsaNo.WebSystemManager;

namespace ObleTra.API.EmpInfoManager
{
    /// <summary>
    /// 通知商务系统同步制定员工信息
    /// </summary>
    public class APIUpdateBusinessEmpInfo

    {
        /// <summary>
        /// 通知商务系统同步制定的员工信息
        /// </summary>
        /// <param name="jlModel">数据上传记录</param>
        public static void UpdateBusinessEmpInfo(web_sjscjl jlModel)
        {
            // A null record is ignored: no request is sent and no record is deleted.
            if (jlModel != null)
            {
                // 创建httpRequest对象
                HttpRequestParam httpRequest = new HttpRequestParam();
                // The record has to be set before GetEmpHttpParam runs, because that method reads
                // jlModel.v_info to find the employee.
                httpRequest.jlModel = jlModel;

                // 将生成的json字符串赋值 json请求对象
                httpRequest.jsonParam = GetEmpHttpParam(httpRequest);
                // Null JSON here can only mean the employee lookup found nothing, since both the
                // param and the record are known to be set.
                if (httpRequest.jsonParam != null)
                {
                    // 发起http请求及获取接口返回的数据，并解析返回的数据
                    EmpToBsHttp(httpRequest);
                }
                else
                {
                    // 员工信息不存在时删除webSjscjl表中的记录
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }
        /// <summary>
        /// Returns null when the param, its record or the employee is missing; otherwise returns
        /// the JSON text of CreateDicEmpInfo. The argument is cast to HttpRequestParam, so any
        /// other type throws.
        /// </summary>
        private static string GetEmpHttpParam(object o)
        {
            string result = null;
            HttpRequestParam httpRequest = (HttpRequestParam)o;
            if (httpRequest == null || httpRequest.jlModel == null)
            {
                return result;
            }
            // The record's v_info is the lookup key here, and EmpToBsHttp also uses it as the last
            // segment of the request URL.
            emp_staff_info emp_staff = EmployeeManager.Instance.GetEmployeeInfoVNoModel(httpRequest.jlModel.v_info);
            if (emp_staff == null)
            {
                return result;
            }

            // 将员工实体转换成json格式字符串
            result = JsonHelper.ToJson(CreateDicEmpInfo(emp_staff, httpRequest.jlModel));
            return result;
        }
        /// <summary>
        /// 调用商务API后台接口同步制定员工信息
        /// </summary>
        /// <param name="o"></param>
        private static void EmpToBsHttp(object o)
        {
            if (o == null)
            {
                return;
            }
            HttpRequestParam httpRequest = (HttpRequestParam)o;

            // 请求地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("updateEmpInfoFromZenraren/{0}", httpRequest.jlModel.v_info);
            LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpInfo), "url:" + url + " param:" + httpRequest.jsonParam);

            // 发起http请求及获取接口返回的数据，并解析返回的数据
            string resData = HttpRequestManager.HttpPostRequest(httpRequest, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpInfo), "url:" + url + " result:" + resData);

            // 解析返回的json字符串为字典对象
            var dicData = resData.FromJson<Dictionary<string, object>>();

            // An empty reply object stops processing here, so parseResponseData and the version
            // update are both skipped.
            if (dicData == null || dicData.Count == 0)
            {
                return;
            }

            // This runs on every non-empty reply before the status is checked, so it also sees
            // failed replies.
            WebSystemManager.Instance.parseResponseData(resData, httpRequest);

            // 返回的api状态
            var status = EvsaNo.WebSystemManager.getDicValue(dicData, EvsaNo.WebSystemManager.RTZXAPI_STATUS);
            // Only the OK status leads to a version update. Any other status is just logged
            // together with the reply's message.
            if (status == EvsaNo.WebSystemManager.RTZXAPI_STATUS_OK)
            {
                // 获取返回的数据data值
                string datast = EvsaNo.WebSystemManager.getDicValue(dicData, EvsaNo.WebSystemManager.RTZXAPI_DATA);

                // 处理返回版本
                VersionManage(datast);
            }
            else
            {
                string msg = EvsaNo.WebSystemManager.getDicValue(dicData, EvsaNo.WebSystemManager.RTZXAPI_MSG);

                LogHelper.WriteDebugLog(typeof(APIUpdateBusinessEmpInfo), "status:" + status + " msg:" + msg);
            }
        }

        /// <summary>
        /// Parses the reply's data string as a VersionParam. Example: data
        /// {"no":"E01","version":"7"} sets employee E01's i_version to 7 and saves the row. The row
        /// to update is chosen by the number in the reply, not by the original record. A null parse
        /// or an unknown employee changes nothing.
        /// </summary>
        private static void VersionManage(object o)
        {
            VersionParam pam = ((string)o).FromJson<VersionParam>();
            if (pam != null)
            {
                var empInfo = EmployeeManager.Instance.GetEmployeeInfoVNoModel(pam.no);

                if (empInfo != null)
                {
                    empInfo.i_version = pam.version.ConvertStringToInt();

                    EmployeeManager.Instance.UpdateWebEmployeeInfo(empInfo);
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 创建dic对象
        /// </summary>
        /// <param name="emp_staff">员工信息</param>
        /// <param name="jlModel">数据上传记录</param>
        /// <returns></returns>
        static Dictionary<string, object> CreateDicEmpInfo(emp_staff_info emp_staff, web_sjscjl jlModel)
        {
            // Dictionary.Add throws on a repeated key, so each key is added at most once on every
            // path below.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("scode", WebSystemManager.Instance.getScode());
            dic.Add("ccode", WebSystemManager.Instance.getCcode());
            dic.Add("i_operator_pk", jlModel.i_operator_pk);
            dic.Add("v_operator_name", jlModel.v_operator_name);
            dic.Add("v_name", emp_staff.v_name);
            dic.Add("v_no", emp_staff.v_no);
            dic.Add("i_gender", emp_staff.i_gender);
            dic.Add("i_state_type", emp_staff.i_state_type);
            // Birth and entry dates are not defaulted like the later times; a missing value is
            // sent as null.
            dic.Add("t_datetime_birth", emp_staff.t_datetime_birth.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(emp_staff.t_datetime_birth.Value) : null);
            dic.Add("v_mobile_telephone", emp_staff.v_mobile_telephone);
            dic.Add("v_job_card", emp_staff.v_job_card);
            dic.Add("v_dwell_address", emp_staff.v_dwell_address);
            dic.Add("t_datetime_entry", emp_staff.t_datetime_entry.HasValue ? (object)HttpRequestManager.DateTimeToLongTimeStamp(emp_staff.t_datetime_entry.Value) : null);
            dic.Add("v_id_number", emp_staff.v_id_number);

            // When the department is found, its v_no goes out as v_department_pk and its name
            // replaces the name stored on the employee. When it is missing, only the stored name
            // is sent and the v_department_pk key is left out.
            base_department_info department = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetDepartmentModel((int)emp_staff.i_department_pk);
            if (department == null)
            {
                dic.Add("v_department_name", emp_staff.v_department_name);
            }
            else
            {
                dic.Add("v_department_pk", department.v_no);
                dic.Add("v_department_name", department.v_name);
            }

            // The duty fields follow the same rule as the department: a found duty sends v_duty_pk
            // and its own name, a missing one sends only the name stored on the employee.
            base_duty_info duty = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel((int)emp_staff.i_duty_pk);
            if (duty == null)
            {
                dic.Add("v_duty_name", emp_staff.v_duty_name);
            }
            else
            {
                dic.Add("v_duty_pk", duty.v_no);
                dic.Add("v_duty_name", duty.v_name);
            }

            // Base pay is sent as a string with two decimals, for example 1500 becomes "1500.00".
            // Reading .Value requires the pay to be set.
            dic.Add("f_base_pay", emp_staff.f_base_pay.Value.ToString("0.00"));
            dic.Add("i_txy_flag", emp_staff.i_txy_flag);
            dic.Add("i_js_flag", emp_staff.i_js_flag);
            dic.Add("i_bz_flag", emp_staff.i_bz_flag);
            dic.Add("i_sort_number", emp_staff.i_sort_number);
            dic.Add("i_service_time", emp_staff.i_service_time);
            dic.Add("i_type", emp_staff.i_type);
            dic.Add("v_prestore_item_key", emp_staff.v_prestore_item_key);
            dic.Add("i_serve_state", emp_staff.i_serve_state);
            dic.Add("i_status", emp_staff.i_status);

            // 时间为空时取当前时间
            if (!emp_staff.t_sb_time.HasValue)
            {
                // Missing shift and leave times are written back onto the emp_staff object itself,
                // so the caller's entity changes. These five fields are always sent as timestamps,
                // unlike the birth and entry dates.
                emp_staff.t_sb_time = DateTime.Now;
            }
            dic.Add("t_sb_time", HttpRequestManager.DateTimeToLongTimeStamp(emp_staff.t_sb_time.Value));

            if (!emp_staff.t_xb_time.HasValue)
            {
                emp_staff.t_xb_time = DateTime.Now;
            }
            dic.Add("t_xb_time", HttpRequestManager.DateTimeToLongTimeStamp(emp_staff.t_xb_time.Value));

            if (!emp_staff.t_qj_ks_time.HasValue)
            {
                emp_staff.t_qj_ks_time = DateTime.Now;
            }
            dic.Add("t_qj_ks_time", HttpRequestManager.DateTimeToLongTimeStamp(emp_staff.t_qj_ks_time.Value));

            if (!emp_staff.t_qj_js_time.HasValue)
            {
                emp_staff.t_qj_js_time = DateTime.Now;
            }
            dic.Add("t_qj_js_time", HttpRequestManager.DateTimeToLongTimeStamp(emp_staff.t_qj_js_time.Value));

            if (!emp_staff.t_xx_time.HasValue)
            {
                emp_staff.t_xx_time = DateTime.Now;
            }
            dic.Add("t_xx_time", HttpRequestManager.DateTimeToLongTimeStamp(emp_staff.t_xx_time.Value));

            dic.Add("i_overtime_flag", emp_staff.i_overtime_flag);
            dic.Add("v_no_dd_no", emp_staff.v_no_dd_no);
            dic.Add("i_error_state", emp_staff.i_error_state);
            dic.Add("i_mr_jfgz_pk", emp_staff.i_mr_jfgz_pk);
            dic.Add("v_mr_jfgz_name", emp_staff.v_mr_jfgz_name);
            dic.Add("v_kx_jfgz_pk", emp_staff.v_kx_jfgz_pk);
            dic.Add("v_kx_jfgz_name", emp_staff.v_kx_jfgz_name);
            dic.Add("v_sparring_dd_no", emp_staff.v_sparring_dd_no);
            dic.Add("i_tc_type", emp_staff.i_tc_type);
            // Commission money uses the same two-decimal string format as base pay and also
            // requires a value.
            dic.Add("f_tc_money", emp_staff.f_tc_money.Value.ToString("0.00"));
            dic.Add("i_tc_bl", emp_staff.i_tc_bl);

            // The dictionary keeps the keys in the order they were added, but the receiving API
            // matches fields by key name.
            return dic;
        }
    }
}

/*
 * Sends one employee recharge-commission setting to a remote web API and records the
 * server-assigned id and version locally. The public UploadDataInfoWeb takes a pending upload
 * record, and HandlejsonParam turns it into a JSON body by loading the commission row whose key is
 * the record's v_info. The private overload then posts that body, and on success code "1"
 * HandleResult writes the returned webId and version back onto the same commission row. A record
 * whose commission row, employee or duty cannot be found is deleted instead of being posted.
 */
using System;
using GarviTro;
using ObleTra.ParamManager.ResultParam;
using System.Collections.Generic;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using GarviTro.BLL.EmployeeManagement;
using Newtonsoft.Json;
using GarviTro.BLL.BaseDataManagement;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.EmpInfoManager.APIEmpCardCom
{
    /// <summary>
    /// 人员充值佣金设置
    /// </summary>
    public class APIAddEmpCardRechargeCommission
    {
        /// <summary>
        /// 上传单条数据
        /// </summary>
        /// <param name="jlModel">上传的数据</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is posted and nothing is deleted.
            if (jlModel == null)
                return;
            var httpParam = new HttpRequestParam();
            httpParam.jlModel = jlModel;
            // A null body means the commission row, or the employee or duty it points to, was not
            // found.
            httpParam.jsonParam = HandlejsonParam(httpParam);
            if (httpParam.jsonParam == null)
            {
                // Such a record cannot produce a body, so its upload record is deleted by pk
                // rather than posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            // This resolves to the private object overload, because the argument is an
            // HttpRequestParam and not a web_sjscjl.
            UploadDataInfoWeb(httpParam);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UploadDataInfoWeb(object o)
        {
            var httpParam = ((HttpRequestParam)o);
            var result_org_str = httpParam.jsonParam;
            // The URL is the configured protocol and address followed by a fixed API path.
            var result_action_str = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "ScHiZenrarenWebScApi/api/RCscg/GetVersionNo";
            LogHelper.WriteDebugLog(typeof(APIAddEmpCardRechargeCommission), "结果 action_str:" + result_action_str + ",result_org_str:" + result_org_str);
            var result_http_result = HttpRequestManager.HttpPostRequest(httpParam, result_action_str);
            LogHelper.WriteDebugLog(typeof(APIAddEmpCardRechargeCommission), "结果 action_str:" + result_action_str + ",result_http_result:" + result_http_result);
            var resultDic = JsonHelper.FromJson<Dictionary<string, object>>(result_http_result);
            // An empty or null response ends processing with only the debug log written, so the
            // commission row keeps its old web id and version.
            if (resultDic == null || resultDic.Count == 0)
                return;
            // Runs for every non-empty response, before the result code is checked.
            WebSystemManager.Instance.parseResponseData(result_http_result, httpParam);
            var id = WebSystemManager.getDicValue(resultDic, WebSystemManager.ZENRAREN_HTTP_CODE);
            // Only the code "1" is treated as success; any other code is logged together with the
            // server message.
            if (id == "1")
            {
                var resultList = WebSystemManager.getDicValue(resultDic, WebSystemManager.ZENRAREN_HTTP_DATA);
                HandleResult(resultList, httpParam);
                return;
            }
            var msg = WebSystemManager.getDicValue(resultDic, WebSystemManager.ZENRAREN_HTTP_MSG);
            LogHelper.WriteDebugLog(typeof(APIAddEmpCardRechargeCommission), "错误编码：" + id + "，错误消息：" + msg);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleResult(object resultObj, object param)
        {
            // The data value is cast to string, so it must arrive as a JSON string holding webId
            // and version.
            var result = JsonConvert.DeserializeObject<VersionParam>((string)(resultObj));
            // Reloads the commission row by the same v_info key that HandlejsonParam used, so the
            // returned ids go onto the row that was sent.
            var emp_member_commission = EmployeeManager.Instance.GetEmpMemberModel(((HttpRequestParam)param).jlModel.v_info.ConvertStringToInt());
            if (emp_member_commission == null)
                return;
            emp_member_commission.i_web_id = result.webId.ConvertStringToInt();
            emp_member_commission.i_version = result.version.ConvertStringToInt();
            EmployeeManager.Instance.UpdateEmpMember(emp_member_commission);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string HandlejsonParam(Object o)
        {
            var cm = EmployeeManager.Instance.GetEmpMemberModel(((HttpRequestParam)o).jlModel.v_info.ConvertStringToInt());
            if (cm == null)
            {
                return null;
            }
            var staff_no = "";
            // A type of 0 takes the number from the employee record; any other type takes it from
            // the duty record.
            if (cm.i_type == 0)
            {
                var model = EmployeeManager.Instance.GetEmployeeInfoModel(cm.i_staff_pk.Value);
                if (model == null)
                {
                    return null;
                }
                staff_no = model.v_no;
            }
            else
            {
                var duty = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel(cm.i_staff_pk.Value);
                if (duty == null)
                {
                    return null;
                }
                staff_no = duty.v_no;
            }

            var dataparam = new Dictionary<string, object>();
            dataparam.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            dataparam.Add("v_info", ((HttpRequestParam)o).jlModel.v_operator_name);
            dataparam.Add("scode", WebSystemManager.Instance.getScode());
            dataparam.Add("i_type", cm.i_type);
            dataparam.Add("v_no_list", staff_no);
            // Amounts are sent as text with two decimals in the current culture, e.g. 12.5 becomes
            // "12.50".
            dataparam.Add("f_start_money", cm.f_start_money.Value.ToString("f2"));
            dataparam.Add("f_end_money", cm.f_end_money.Value.ToString("f2"));
            dataparam.Add("f_bktc_money", cm.f_bktc_money.Value.ToString("f2"));
            dataparam.Add("f_bktc_rate", cm.f_bktc_rate.Value.ToString("f2"));
            dataparam.Add("f_cztc_money", cm.f_cztc_money.Value.ToString("f2"));
            dataparam.Add("f_cztc_rate", cm.f_cztc_rate.Value.ToString("f2"));
            // The dictionary keys become the JSON field names that the remote API receives.
            var jsonStr = JsonHelper.ToJson(dataparam);
            return jsonStr;
        }
    }
}

/*
 * Pushes one performance-commission record to the web API and writes back the version and web id
 * that the server returns. UploadDataInfoWeb first has formatJsonParam build the JSON body from
 * the commission row named by the upload record, and saveApiInvokeResult then posts it. On a
 * success status, exchangeValue stores the returned values on the same commission row. The web id
 * is carried from formatJsonParam to the URL through the ref retCode, so formatJsonParam must run
 * before the post.
 */
using System.Collections.Generic;
using ObleTra.ParamManager.ResultParam;
using Newtonsoft.Json;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using ObleTra.Common;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using GarviTro.BLL.WebUploadRecordManagement;


namespace ObleTra.API.EmpInfoManager.APIEmpAchievementCom
{
    public class APIUpdateEmpAchievementComminssion
    {
        /// <summary>
        /// 同步web端数据.
        /// </summary>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {            
            if (jlModel == null) return;
            int retCode = 0;
            var hrp = new HttpRequestParam
            {
                jlModel= jlModel
            };
            //参数转json.
            hrp.jsonParam = formatJsonParam(hrp, ref retCode);
            // A non-null body means the commission row and its staff or duty record were all
            // found, so the data is posted. A null body means a lookup failed, and the upload
            // record is deleted instead of being kept for later.
            if (hrp.jsonParam != null)
            {
                saveApiInvokeResult(hrp, retCode);
                return;
            }
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            return;
        }
        private static void saveApiInvokeResult(object o, int s)
        {
            var e = o as HttpRequestParam;
            var json = e.jsonParam;
            // The web id is appended to the token text. For example, web id 37 ends the URL with
            // "token=dif-api37", and a new row ends it with "dif-api0".
            var url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/v1/ef/sj/update?token=dif-api" + s.ToString();
            LogHelper.WriteDebugLog(typeof(APIUpdateEmpAchievementComminssion), "请求API[" + url + "]参数:" + json);
            var resp = (string)HttpRequestManager.HttpPostRequest(e, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateEmpAchievementComminssion), "请求API[" + url + "]返回:" + resp);
            Dictionary<string, object> res = resp.FromJson<Dictionary<string, object>>();
            // A response that parses to nothing or to an empty object ends the call with no
            // failure logged.
            if (res == null || res.Count == 0) return;
            //API接口处理数据.
            EvsaNo.WebSystemManager.Instance.parseResponseData(resp, e);
            var status = WebSystemManager.getDicValue(res, "s");
            // Only status "1" counts as success. Its "d" value carries the version data that is
            // written back.
            if (status == "1")
            {
                exchangeValue(WebSystemManager.getDicValue(res, "d"), o);
                return;
            }
            // Any other status logs the "t" text as the failure message.
            var message = WebSystemManager.getDicValue(res, "t");
            LogHelper.WriteDebugLog(typeof(APIUpdateEmpAchievementComminssion), "同步数据失败,状态[" + status + "],信息:" + message);
        }
        private static void exchangeValue(object response, object parameter)
        {
            // The "d" value must be a JSON string. The cast throws on any other type.
            var https = (string)response;
            var param = parameter as HttpRequestParam;
            var versionParam = JsonConvert.DeserializeObject<VersionParam>(https);
            // This is the same v_info-to-int lookup that formatJsonParam used to build the
            // request, so the reply updates the row that was sent.
            var em = EmployeeManager.Instance.GetPerformanceCommissionModel(DataExtensions.ConvertStringToInt(((web_sjscjl)param.jlModel).v_info));
            if (em == null) return;
            // Saving the returned web id means the next upload of this row sends that id in the
            // URL instead of 0.
            em.i_version = DataExtensions.ConvertStringToInt(versionParam.version);
            em.i_web_id = DataExtensions.ConvertStringToInt(versionParam.webId);
            EmployeeManager.Instance.UpdatePerformanceCommission(em);
        }
        private static string formatJsonParam(object o, ref int s)
        {
            string res = null;
            var hrp = o as HttpRequestParam;
            var p = EmployeeManager.Instance.GetPerformanceCommissionModel(DataExtensions.ConvertStringToInt(hrp.jlModel.v_info));
            if (p == null) return res;
            // The web id read here is carried through retCode and appended to the URL token in
            // saveApiInvokeResult; a row with no web id yet sends 0, as a new row does.
            s = p.i_web_id.GetValueOrDefault();
            string no = "";
            // i_type 0 means i_staff_pk points to an employee. Any other value looks it up as a
            // duty record, and staffNO takes that record's number.
            if (p.i_type == 0)
            {
                var emp = EmployeeManager.Instance.GetEmployeeInfoModel(p.i_staff_pk.Value);
                if (emp == null) return res;
                no = emp.v_no;
            }
            else
            {
                var tdm = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel(p.i_staff_pk.Value);
                if (tdm == null) return res;
                no = tdm.v_no;
            }
            var dic = new Dictionary<string, object>();
            dic.Add("personCommissionType", p.i_tc_type);
            dic.Add("personStaffType", p.i_type);
            dic.Add("belongingUser", hrp.jlModel.i_operator_pk);
            dic.Add("belongingUserName", hrp.jlModel.v_operator_name);
            dic.Add("staffNO", no);
            // Money and rate values go out as text with two decimals, so 12.5 is sent as "12.50".
            dic.Add("amount", p.f_tc_money.Value.ToString("0.00"));
            dic.Add("commissionRate", p.f_tc_rate.Value.ToString("0.00"));
            dic.Add("startMoney",p.f_start_money.Value.ToString("0.00"));
            dic.Add("endMoney", p.f_end_money.Value.ToString("0.00"));
            dic.Add("deviceNo", WebSystemManager.Instance.getScode());
            res = dic.ToJson();
            return res;
        }
    }
}

/*
 * Sends one pending upload record's attendance entry to a web API. UploadDataInfoWeb passes the
 * record through an HttpRequestParam, has getSms_c build JSON from the attendance record it points
 * to, and then either deletes the upload record or hands the JSON to uploadData. uploadData posts
 * the JSON, logs the request and the reply, passes the reply to
 * WebSystemManager.parseResponseData, and logs the code and message when the reply's code is not
 * the success value.
 */
using GarviTro;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using QuaviNex.Common;
using JalneLio;
using QuaviNex.Log;

using NPOI.POIFS.FileSystem;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.EmpInfoManager.APIEmpClockIn
{
    public class APIEmpTechnicianClockIn
    {
        #region 服务端调用的-立即上传实时考情
        /// <summary>
        /// 服务端调用的-立即上传实时考情
        /// </summary>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null) return;

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;

            //在这里需要组装jsonParam数据
            param.jsonParam = getSms_c(param);
            // Null means the attendance record was not found or its status is outside 0–4, so the
            // upload record is deleted instead of posted.
            if (param.jsonParam == null)
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            //Web请求相关
            uploadData(param);
        }
        #endregion


        /// <summary>
        /// 拼接考勤上传数据
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string getSms_c(object o)
        {
            // v_info holds the attendance record's id as a string and is converted to an int for
            // the lookup.
            emp_attendance_record modelRecord = EmployeeManager.Instance.getEmpAttendanceRecordModel(((HttpRequestParam)o).jlModel.v_info.ConvertStringToInt());
            if (modelRecord == null) return null;

            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("scode", WebSystemManager.Instance.getScode());
            dic.Add("vEmpno", modelRecord.v_emp_no);
            dic.Add("dkTime", HttpRequestManager.DateTimeToLongTimeStamp(modelRecord.t_dk_time.Value));

            //备注
            dic.Add("remark", modelRecord.v_remark);

            // Local status values are remapped for the API: 0→1, 1→0, 4→2, 2→3, 3→4. For example,
            // a record with i_status 4 is sent with iStatus 2.
            if (modelRecord.i_status == 0)
            {
                dic.Add("iStatus", 1);
            }
            else if (modelRecord.i_status == 1)
            {
                dic.Add("iStatus", 0);
            }
            else if (modelRecord.i_status == 4)
            {
                dic.Add("iStatus", 2);
            }
            else if (modelRecord.i_status == 2)
            {
                dic.Add("iStatus", 3);
                // Only this branch sends a formatted date-time string; the other time fields go
                // out as long timestamps.
                dic.Add("qjTime", modelRecord.f_qj_time.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if (modelRecord.i_status == 3)
            {
                dic.Add("iStatus", 4);
                // Status 3 sends both a start and an end timestamp.
                dic.Add("qjKstime", HttpRequestManager.DateTimeToLongTimeStamp(modelRecord.t_qj_ks_time.Value));
                dic.Add("qjJstime", HttpRequestManager.DateTimeToLongTimeStamp(modelRecord.t_qj_js_time.Value));
            }
            else
            {
                // Any other status value builds no payload.
                return null;
            }

            string details = JsonHelper.ToJson(dic);

            return details;
        }

        /// <summary>
        /// 上传考勤数据并处理返回结果
        /// </summary>
        /// <param name="o"></param>
        private static void uploadData(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            string jsonParam = param.jsonParam;

            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "UNREADABLE_URL_PATH";
            LogHelper.WriteDebugLog(typeof(APIEmpTechnicianClockIn), "上传考勤数据，地址：" + url + "，参数：" + jsonParam);

            // The whole param is posted, and it carries jsonParam as well as the upload record.
            string result = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIEmpTechnicianClockIn), "上传考勤数据，地址：" + url + "，返回：" + result);

            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A null or empty reply stops here, so parseResponseData is not called and no failure
            // is logged.
            if (dic == null || dic.Count == 0) return;

            // This runs before the code check, so it sees both success and failure replies.
            WebSystemManager.Instance.parseResponseData(result, param);

            string code = WebSystemManager.getDicValue(dic, "UNREADABLE_CODE_KEY");
            if (code == "UNREADABLE_SUCCESS_CODE") return;

            string msg = WebSystemManager.getDicValue(dic, "UNREADABLE_MESSAGE_KEY");
            LogHelper.WriteDebugLog(typeof(APIEmpTechnicianClockIn), "上传考勤数据失败，状态码：" + code + "，信息：" + msg);
        }
    }
}

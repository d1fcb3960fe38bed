/*
 * Builds a JSON list of assistant timeline entries for one upload record and posts it to a remote
 * push endpoint. UpdateTeachingAssistant wraps the record in an HttpRequestParam. APIParam then
 * reads the billing time rules keyed by the record's v_info and builds one entry per rule, adding
 * employee and room details. APIResponse posts the JSON, logs the request and the reply, and
 * passes any non-empty reply to parseResponseData. When APIParam returns null, the upload record
 * is deleted and nothing is posted.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;

using QuaviNex.Common;
using QuaviNex.Log;

using ObleTra.EvsaNo;

namespace ObleTra.API.BossUploadManager.TeachingAssistantManager
{
    /// <summary>
    /// 助教业绩更新接口
    /// </summary>
    public class APIUpdateTeachingAssistant
    {
        /// <summary>
        /// 助教时间轴数据更新
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateTeachingAssistant(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam hrp = new HttpRequestParam();
            hrp.jlModel = jlModel;

            // 请求接口
            hrp.jsonParam = APIParam(hrp);

            // A null payload comes from an empty rule list or from a rule whose employee or room
            // lookup found nothing; both lead to the delete branch.
            if (hrp.jsonParam != null)
            {
                APIResponse(hrp);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        #region 组织请求接口体

        private static string APIParam(Object o)
        {
            HttpRequestParam hrp = (HttpRequestParam)o;

            var employeeRuleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(hrp.jlModel.v_info);

            // Null here is not an error to the caller; it makes UpdateTeachingAssistant delete the
            // upload record.
            if (employeeRuleList == null || employeeRuleList.Count <= 0)
            {
                return null;
            }
            // Top-level envelope with message id, upload time ticks and sender SCode; the per-rule
            // list is added under the timeline key only after every rule has been built.
            Dictionary<String, Object> parameters = new Dictionary<String, Object>();
            parameters.Add("消息ID", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));
            parameters.Add(EvsaNo.WebSystemManager.HTTP_UPLOAD_TIME, WebSystemManager.Instance.getTimeSpanTicks());
            parameters.Add("发起方SCode", WebSystemManager.Instance.getScode());

            var list = new List<Dictionary<String, Object>>();

            foreach (var rule in employeeRuleList)
            {
                var addPara = new Dictionary<String, Object>();

                addPara.Add("发起方SCode", WebSystemManager.Instance.getScode());
                addPara.Add("操作员", rule.i_operator_pk);
                addPara.Add("操作员姓名", rule.v_operator);
                addPara.Add("订单号", rule.v_dd_no);

                // i_emp_pk must hold a value, since Nullable.Value throws
                // InvalidOperationException when it is empty.
                var employee = EmployeeManager.Instance.GetEmployeeInfoModel(rule.i_emp_pk.Value);
                // One missing employee abandons the whole payload, discarding entries already
                // built for earlier rules.
                if (employee == null)
                {
                    return null;
                }
                addPara.Add("员工编码", employee.v_no);
                addPara.Add("助教姓名", employee.v_name);
                addPara.Add("工作类别", rule.i_jfgz_pk);
                addPara.Add("技师工种", rule.v_jfgz_name);
                // Amounts are sent as two-decimal strings, for example 12.5 becomes "12.50".
                addPara.Add("房费", DataExtensions.ConvertObjectToDecimal(rule.f_room_money).ToString("0.00"));
                addPara.Add("结账时间", DataExtensions.ConvertObjectToDecimal(rule.f_checkout_money).ToString("0.00"));
                addPara.Add("服务费", DataExtensions.ConvertObjectToDecimal(rule.f_fwf_money.Value).ToString("0.00"));
                addPara.Add("计费时长", rule.i_jfsc);
                addPara.Add("助教加分", rule.i_ztjf);
                addPara.Add("打卡时长", rule.i_ztsc);
                // The pause and open times are optional, so their keys are left out rather than
                // sent as null when the rule has no value.
                if (rule.t_zanting_time != null) addPara.Add("暂停时间", HttpRequestManager.DateTimeToLongTimeStamp(rule.t_zanting_time.Value));
                addPara.Add("服务费打卡时长", rule.i_fwf_ztsc);
                if (rule.t_kaitai_time != null) addPara.Add("开台时间", HttpRequestManager.DateTimeToLongTimeStamp(rule.t_kaitai_time.Value));

                // Same rule as the employee lookup: i_room_pk must have a value, and a missing
                // room cancels the entire payload.
                var room = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(rule.i_room_pk.Value);
                if (room == null)
                {
                    return null;
                }
                addPara.Add("房间编号", room.v_no);
                addPara.Add("房间名称", room.v_name);
                addPara.Add("状态", rule.i_state);
                addPara.Add("小费", DataExtensions.ConvertObjectToDecimal(rule.f_tipping_money).ToString("0.00"));
                // t_create_time must have a value; unlike the pause and open times it is sent for
                // every entry.
                addPara.Add("服务时间", HttpRequestManager.DateTimeToLongTimeStamp(rule.t_create_time.Value));
                addPara.Add("经理NO", rule.v_guid);

                list.Add(addPara);
            }

            parameters.Add("助教时间轴", list);

            return JsonHelper.ToJson(parameters);
        }
        #endregion


        #region 响应方法

        private static void APIResponse(object o)
        {
            if (o == null)
            {
                return;
            }
            // The argument must be an HttpRequestParam whose jsonParam is already filled in by
            // APIParam.
            HttpRequestParam hrp = (HttpRequestParam)o;
            // Endpoint is the configured protocol plus address plus a fixed versioned path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "API/DataBasePush/TeachingAssistant/v1";

            LogHelper.WriteDebugLog(typeof(APIUpdateTeachingAssistant), "请求服务器URL:" + url + ",请求数据:" + hrp.jsonParam);

            var str = HttpRequestManager.HttpPostRequest(hrp, url);

            LogHelper.WriteDebugLog(typeof(APIUpdateTeachingAssistant), "请求服务器URL:" + url + ",返回数据:" + str);

            var dic = JsonHelper.FromJson<Dictionary<string, Object>>(str);

            // An empty or unparsable reply ends here, so parseResponseData is not called and no
            // status is logged.
            if (dic == null || dic.Count <= 0)
            {
                return;
            }
            // Runs before the status check, so the reply is parsed for both success and failure
            // codes.
            WebSystemManager.Instance.parseResponseData(str, hrp);

            var statusCode = WebSystemManager.getDicValue(dic, WebSystemManager.RESPOND_RESULT_CODE_KEY);
            // On success the method returns quietly; only non-success codes get their code and
            // message logged.
            if (statusCode == WebSystemManager.RESPOND_RESULT_CODE_SUCCESS)
            {
                return;
            }
            var msg = WebSystemManager.getDicValue(dic, WebSystemManager.RESPOND_RESULT_MSG_KEY);
            LogHelper.WriteDebugLog(typeof(APIUpdateTeachingAssistant), "返回状态码:" + statusCode + ",返回信息:" + msg);
        }

        #endregion
    }
}

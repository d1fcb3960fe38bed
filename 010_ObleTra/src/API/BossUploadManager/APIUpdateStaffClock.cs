/*
 * Uploads one staff clock record to the remote API. The record's v_info is read as an employee
 * key, and that employee's serve item is looked up and flattened into a JSON body, which is then
 * posted. If no serve item is found, DeleteWebSjscjl is called with the record's pk and nothing is
 * sent. A response that parses to a non-empty dictionary goes to
 * WebSystemManager.parseResponseData, and a code other than "0" is only logged.
 */
using System;
using System.Collections.Generic;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.BossUploadManager
{
    public class APIUpdateStaffClock
    {
        /// <summary>
        /// A null record returns without any call. A null JSON body, which ConvertReqParamToJson
        /// returns when no serve item exists, leads to the delete branch instead of a request.
        /// </summary>
        public static void UpdateStaffClockInfo(GarviTro.web_sjscjl jlModel)
        {
            if (jlModel == null) return;
            HttpRequestParam reqParam = new HttpRequestParam();
            reqParam.jlModel = jlModel;
            reqParam.jsonParam = ConvertReqParamToJson(jlModel);
            bool isReqParamNotNull=reqParam.jsonParam!=null;
            if (isReqParamNotNull)
            {
                PermitIntoRequestBossAPI(reqParam);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        #region 请求api

        /// <summary>
        /// The argument is cast to HttpRequestParam, so passing any other type throws
        /// InvalidCastException. The URL is built as protocol + address + "/api/UploadStaffClock".
        /// Both the request and the response are written to the debug log.
        /// </summary>
        private static void PermitIntoRequestBossAPI(Object o)
        {
            HttpRequestParam reqParam = (HttpRequestParam)o;
            string jsonParam = reqParam.jsonParam;
            string requestDestination = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL
                                            + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS
                                            + "/api/UploadStaffClock";
            LogHelper.WriteDebugLog(typeof(APIUpdateStaffClock), "请求API考勤：" + requestDestination + "，参数：" + jsonParam);
            string returnStr = HttpRequestManager.HttpPostRequest(reqParam, requestDestination);
            LogHelper.WriteDebugLog(typeof(APIUpdateStaffClock), "请求API考勤：" + requestDestination + "，返回：" + returnStr);
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(returnStr);
            // A response that yields null or an empty dictionary ends here, so parseResponseData
            // is not called for it.
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            else
            {
                // This runs before the code check, so parseResponseData receives both successful
                // and failed responses.
                WebSystemManager.Instance.parseResponseData(returnStr, reqParam);
                string status = WebSystemManager.getDicValue(dic, "code");
                // "0" counts as success and returns quietly. Any other code is logged together
                // with the response's msg value.
                if (status == "0")
                {
                    return;
                }
                else
                {
                    string msg = WebSystemManager.getDicValue(dic, "msg");
                    LogHelper.WriteDebugLog(typeof(APIUpdateStaffClock), "考勤上传失败：" + status + "，" + msg);
                }
            }
        }
        #endregion
        #region 将实体转为对应json格式
        /// <summary>
        /// Builds two levels: top-level operator fields from the clock record plus scode and ccode
        /// from WebSystemManager, and a nested "clockItem" dictionary holding the serve item's
        /// fields. Returns null when no serve item exists for the employee key.
        /// </summary>
        private static string ConvertReqParamToJson(Object o)
        {
            string jlJson = null;
            GarviTro.web_sjscjl userClock= (GarviTro.web_sjscjl)o;
            GarviTro.emp_serve_item serverItem = null;
            // v_info is converted to an int and used as the employee pk for the serve item lookup.
            int emppk = GarviTro.Common.DataExtensions.ConvertStringToInt(userClock.v_info);
            serverItem = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmpServerItem(emppk);
            if (serverItem == null)//没有付钟明细则不上传
            {
                return jlJson;
            }
            IDictionary<string, object> dict = new Dictionary<string, object>();
            // These keys, including the spelling "i_operater_pk", form the body the endpoint
            // receives, so renaming one changes the payload.
            dict.Add("i_operater_pk", userClock.i_operator_pk);
            dict.Add("v_operator", userClock.v_operator_name);
            dict.Add("scode", WebSystemManager.Instance.getScode());
            dict.Add("ccode", WebSystemManager.Instance.getCcode());
            IDictionary<string, object> dict_msg = new Dictionary<string, object>();
            dict_msg.Add("i_operater_pk", serverItem.i_operater_pk);
            dict_msg.Add("v_operator", serverItem.v_operater);
            dict_msg.Add("v_emp_no", serverItem.v_emp_no);
            dict_msg.Add("v_emp_name", serverItem.v_emp_name);
            dict_msg.Add("v_item_no", serverItem.v_item_no);
            dict_msg.Add("v_item_name", serverItem.v_item_name);
            dict_msg.Add("v_guid", serverItem.v_guid);
            dict_msg.Add("i_item_serve_time", serverItem.i_item_serve_time);
            dict_msg.Add("i_status", serverItem.i_status);
            dict_msg.Add("i_clock_way", serverItem.i_clock_way);
            // Any of the three times that is not set is sent as an empty string.
            dict_msg.Add("t_pg_time", serverItem.t_pg_time.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(serverItem.t_pg_time.Value) : "");
            dict_msg.Add("t_sz_time", serverItem.t_sz_time.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(serverItem.t_sz_time.Value) : "");
            dict_msg.Add("t_xz_time", serverItem.t_xz_time.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(serverItem.t_xz_time.Value) : "");
            // The key "v_item_type" carries the value of i_item_type.
            dict_msg.Add("v_item_type",serverItem.i_item_type);
            dict.Add("clockItem", dict_msg);
            // Serializes the nested dictionary as a single JSON object, with clockItem as an inner
            // object.
            jlJson = QuaviNex.Common.JsonHelper.ToJson(dict);
            return jlJson;
        }
        #endregion
    }
}

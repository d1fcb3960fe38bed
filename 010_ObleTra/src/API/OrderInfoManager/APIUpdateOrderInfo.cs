/*
 * Builds a JSON body from a stored open-table or open-room bill order and posts it to a remote
 * REST endpoint, or deletes the upload record when no matching order exists. UpdateOpenOrderInfo
 * wraps the record in a HttpRequestParam, and parseOpenOrderJsonParam reads the order and the
 * employee list into that object's jsonParam. sendRequestData then posts the same object and hands
 * the raw response to WebSystemManager.parseResponseData. jsonParam must be filled before sending,
 * because the request is built from the whole param object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;

namespace ObleTra.API.OrderInfoManager
{
    //*功能描述 ：订单解析 */
    public class APIUpdateOrderInfo
    {
        #region 开台开房单
        /*开台开房单 */
        public static void UpdateOpenOrderInfo(web_sjscjl jlModel)
        {
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            // A null result comes only from a failed order lookup by jlModel.v_info; that record
            // is then deleted by pk instead of being sent.
            httpRequestParam.jsonParam = parseOpenOrderJsonParam(httpRequestParam);
            if (httpRequestParam.jsonParam != null)
            {
                //*【发起请求】 */
                sendRequestData(httpRequestParam);
            }
            else
            {
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        #region 发起解析数据请求
        private static void sendRequestData(object o)
        {
            // A null argument ends the call without any request or log.
            if (o == null)
            {
                return;
            }
            HttpRequestParam httpRequestParam = o as HttpRequestParam;
            /*【开台、开房单】*/
            string csApi = "store.order.create";
            /*【发起请求】*/
            string api = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/rest/" + csApi + ".php?feiowuiownogh=" + WebSystemManager.Instance.getScode();

            LogHelper.WriteDebugLog(typeof(APIUpdateOrderInfo), "-[发起开台开房解析请求]: " + api + "\n-[传入参数]: " + httpRequestParam.jsonParam);

            var responseData = HttpRequestManager.HttpPostRequest(httpRequestParam, api);

            LogHelper.WriteDebugLog(typeof(APIUpdateOrderInfo), "-[发起开台开房解析请求]: " + api + "\n-[返回参数]: " + responseData);

            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseData);

            // A null or empty dictionary ends the method before parseResponseData runs, so such
            // responses are only logged.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            // This runs for every non-empty response, before and regardless of the customer_id
            // check below.
            WebSystemManager.Instance.parseResponseData(responseData,httpRequestParam);

            string customer_id = WebSystemManager.getDicValue(dic, "customer_id");
            // Only an exact match of this literal skips the log; any other value, including an
            // empty one, logs customer_id and msg.
            bool repeat = customer_id == "R-99900";
            if (!repeat)
            {
                string msg = WebSystemManager.getDicValue(dic, "msg");

                LogHelper.WriteDebugLog(typeof(APIUpdateOrderInfo), "客史记录失败" + customer_id + " msg: " + msg);
            }
        }
        #endregion

        #region 解析开台开房单参数
        private static string parseOpenOrderJsonParam(object o)
        {
            HttpRequestParam httpRequestParam = o as HttpRequestParam;

            /*【开台、开房单】*/
            GarviTro.bill_order_data bill_Order_Data_Model = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(httpRequestParam.jlModel.v_info);
            if (bill_Order_Data_Model == null)
            {
                return null;
            }

            /*【员工列表】*/
            List<GarviTro.emp_staff_info> emp_Staff_Info = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetYXEmployeeInfoModelLists();

            /*【请求参数】*/
            Dictionary<String, Object> dic = new Dictionary<string, object>();
            dic.Add("wfs_customer_id", bill_Order_Data_Model.v_room_no);
            dic.Add("staff_no", bill_Order_Data_Model.v_hand_no);
            dic.Add("session_cate", bill_Order_Data_Model.v_accounting_rules_name);
            dic.Add("number_tables", bill_Order_Data_Model.i_people);
            dic.Add("open_time", HttpRequestManager.DateTimeToLongTimeStamp(bill_Order_Data_Model.t_open_room_time));

            // staff_id, staff_name and order_total_price are added only when some employee's pk
            // equals i_yx_pk; otherwise those keys are absent from the JSON.
            if (emp_Staff_Info != null && emp_Staff_Info.Count > 0)
            {
                var emp_Staff_InfoItem = emp_Staff_Info.FirstOrDefault(item => item.pk == bill_Order_Data_Model.i_yx_pk);
                if (emp_Staff_InfoItem != null)
                {
                    dic.Add("staff_id", emp_Staff_InfoItem.v_no);
                    dic.Add("staff_name", emp_Staff_InfoItem.v_name);
                    // Amounts go out as two-decimal strings, e.g. 12.5 becomes "12.50".
                    dic.Add("order_total_price", bill_Order_Data_Model.f_oper_money.Value.ToString("0.00"));
                }
            }
            // customer_total_price is added whether or not a matching employee was found.
            dic.Add("customer_total_price", bill_Order_Data_Model.f_deposit_money.Value.ToString("0.00"));

            // Both hand_no and room_no set gives "ALL", only hand_no gives "YES", and an empty
            // hand_no gives "NO" whatever room_no holds.
            if (!string.IsNullOrEmpty(bill_Order_Data_Model.v_hand_no) && !string.IsNullOrEmpty(bill_Order_Data_Model.v_room_no))
            {
                dic.Add("repeat", "ALL");
            }
            else if (!string.IsNullOrEmpty(bill_Order_Data_Model.v_hand_no) && string.IsNullOrEmpty(bill_Order_Data_Model.v_room_no))
            {
                dic.Add("repeat", "YES");
            }
            else
            {
                dic.Add("repeat", "NO");
            }

            dic.Add("mark", bill_Order_Data_Model.v_mark);
            /*【会员卡号】*/
            dic.Add("wfs_member_card_id", bill_Order_Data_Model.v_member_card);
            /*【会员编号】*/
            dic.Add("wfs_member_no", bill_Order_Data_Model.v_member_no);
            /*【会员姓名】*/
            dic.Add("wfs_member_name", bill_Order_Data_Model.v_member_name);

            // The serialized string becomes jsonParam, which the caller tests for null before
            // sending.
            string bodyStr = QuaviNex.Common.JsonHelper.ToJson(dic);

            return bodyStr;
        }
        #endregion
        #endregion
    }
}

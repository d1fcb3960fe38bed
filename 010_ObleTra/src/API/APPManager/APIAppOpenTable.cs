/*
 * Reports a room opened by QR scan to a remote POS API. AppOpenTable first builds a JSON request
 * body from the record's v_info JSON through queryGetOpenTableJson. A null body stops the call
 * before any request is made. Otherwise getOpenTable posts the body to getRoomBillDetail, with the
 * store code and the room number in the query string, and logs the result. The body holds only the
 * order and trade numbers, unless the order number is exactly "0". In that case the room's current
 * bill, type, area, employee and deposit details are added under "data".
 */
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// 扫码开台接口管理类
    /// </summary>
    public static class APIAppOpenTable
    {
        /// <summary>
        /// 获取账单数据
        /// </summary>
        /// <param name="jlModel">下载源</param>
        public static void AppOpenTable(web_sjscjl jlModel)
        {
            if (jlModel == null) return;

            HttpRequestParam httpParam = new HttpRequestParam();
            httpParam.jsonParam = queryGetOpenTableJson(jlModel);
            // A null body means the room, bill, type or area could not be resolved, so nothing is
            // posted.
            if (httpParam.jsonParam == null) return;

            // getOpenTable reads v_info from jlModel again to get the room number, so the record
            // must be attached before the call.
            httpParam.jlModel = jlModel;

            getOpenTable(httpParam);
        }


        /// <summary>
        /// 获取状态信息
        /// </summary>
        /// <param name="parm">请求参数</param>
        private static void getOpenTable(object parm)
        {
            HttpRequestParam httpParam = (HttpRequestParam)parm;

            Dictionary<string, object> jsonDic = JsonHelper.FromJson<Dictionary<string, object>>(httpParam.jlModel.v_info);
            // The room number goes into the URL query string, while the parsed body travels in
            // jsonParam.
            string room_no = WebSystemManager.getDicValue(jsonDic, "v_room_no");

            // The room number is appended as it is, without URL escaping.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                  WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "api/pos/getRoomBillDetail?store_id=" + WebSystemManager.Instance.getScode() + "&room_no=" + room_no;

            LogHelper.WriteDebugLog(typeof(APIAppOpenTable), "扫码开台请求地址：" + url + "，请求参数：" + httpParam.jsonParam);
            string currentJSonString = HttpRequestManager.HttpPostRequest(httpParam, url);
            LogHelper.WriteDebugLog(typeof(APIAppOpenTable), "扫码开台请求地址：" + url + "，返回数据：" + currentJSonString);

            Dictionary<string, object> dicResult = null;
            if (!string.IsNullOrEmpty(currentJSonString))
            {
                dicResult = JsonHelper.FromJson<Dictionary<string, object>>(currentJSonString);
            }
            // An empty response, or one that parses to nothing, ends the call with no failure log.
            if (dicResult == null || dicResult.Count == 0) return;

            string code = WebSystemManager.getDicValue(dicResult, "code");
            // Code "0" is taken as success and needs no further handling.
            if (code == "0") return;

            // Any other code, including a missing one, is logged with the server's error_msg.
            string error_msg = WebSystemManager.getDicValue(dicResult, "error_msg");
            LogHelper.WriteDebugLog(typeof(APIAppOpenTable), "扫码开台信息获取失败！code:" + code + "，error_msg:" + error_msg);
        }


        /// <summary>
        /// Builds the request body from the record's v_info, or returns null when the room's open
        /// bill cannot be fully resolved.
        /// </summary>
        private static string queryGetOpenTableJson(object o)
        {
            Dictionary<string, object> jsonDic = JsonHelper.FromJson<Dictionary<string, object>>(((web_sjscjl)o).v_info);

            string order_no = WebSystemManager.getDicValue(jsonDic, "v_order_no");

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // The short body is used for an empty order number or any value except "0". For
            // example, "A123" gives {"v_order_no":"A123","v_trade_no":...}.
            if (string.IsNullOrEmpty(order_no) || order_no != "0")
            {
                dicParam.Add("v_order_no", order_no);
                dicParam.Add("v_trade_no", WebSystemManager.getDicValue(jsonDic, "v_trade_no"));
                return JsonHelper.ToJson(dicParam);
            }

            string loc_no = WebSystemManager.getDicValue(jsonDic, "v_room_no");

            // The room must have status 1 and a current bill number in v_dd_no. Otherwise no body
            // is built.
            base_room_Info roomInfo = (base_room_Info)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByNo(loc_no);
            if (roomInfo == null) return null;
            if (roomInfo.i_status != 1 || string.IsNullOrEmpty(roomInfo.v_dd_no)) return null;

            bill_order_data billOrderData = (bill_order_data)BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);
            if (billOrderData == null) return null;

            // The type and area are resolved from the room's own keys. A failed lookup for either
            // one drops the whole body.
            base_room_type roomType = (base_room_type)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModel(roomInfo.i_czlx_pk.Value);
            if (roomType == null) return null;

            base_room_area roomArea = (base_room_area)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(roomInfo.i_czqy_pk.Value);
            if (roomArea == null) return null;

            // order_no is always "0" at this point.
            dicParam.Add("v_order_no", order_no);
            dicParam.Add("v_trade_no", WebSystemManager.getDicValue(jsonDic, "v_trade_no"));

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("v_store_id", WebSystemManager.Instance.getScode());
            dic.Add("v_service_mobile", roomInfo.v_no);
            dic.Add("v_service_name", roomInfo.v_name);
            dic.Add("v_bill_no", billOrderData.v_no);
            dic.Add("i_number_people", billOrderData.i_people);
            // The room opening time is sent as a timestamp from DateTimeToLongTimeStamp.
            dic.Add("d_start_date", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(billOrderData.t_open_room_time));
            dic.Add("i_employee_id", billOrderData.i_yx_pk.ToString());
            dic.Add("v_sale_employee_name", billOrderData.v_yx_name == null ? "" : billOrderData.v_yx_name);
            // The end date, point status, back flag and remark are always sent as empty strings.
            dic.Add("d_end_date", "");
            dic.Add("v_point_status_flag", "");
            dic.Add("v_back_flag", "");
            dic.Add("v_room_type_no", roomType.v_no);
            dic.Add("v_room_type_name", roomType.v_name);
            dic.Add("v_room_level_no", roomArea.v_no);
            dic.Add("v_room_level_name", roomArea.v_name);
            dic.Add("i_room_people", roomInfo.i_number_people);
            dic.Add("v_remark", "");

            emp_staff_info employeeInfo = null;
            base_cashier_way depositPayType = null;
            // A null or non-positive employee key compares false, so the employee fields and
            // f_oper_amount are left out. They are also left out when the employee lookup finds
            // nothing.
            if (billOrderData.i_yx_pk > 0)
            {
                employeeInfo = (emp_staff_info)EmployeeManager.Instance.GetEmployeeInfoModel(billOrderData.i_yx_pk.Value);
                if (employeeInfo != null)
                {
                    dic.Add("v_employee_no", employeeInfo.v_no);
                    dic.Add("v_employee_name", employeeInfo.v_name);
                    // Amounts use six integer digits and two decimals, so 12.5 becomes
                    // "000012.50".
                    dic.Add("f_oper_amount", billOrderData.f_oper_money.Value.ToString("000000.00"));
                }
            }

            // A missing deposit is sent as "000000.00".
            dic.Add("f_deposit_amount", billOrderData.f_deposit_money.GetValueOrDefault().ToString("000000.00"));
            dic.Add("v_deposit_cashier_way_no", billOrderData.i_deposit_payment_type);

            // The deposit payment type is looked up only when the bill has one.
            // The way code and name are sent only when the type resolves.
            if (billOrderData.i_deposit_payment_type.HasValue)
                depositPayType = (base_cashier_way)CashierWayManager.Instance.GetCashierWayModel(billOrderData.i_deposit_payment_type.Value);
            if (depositPayType != null)
            {
                dic.Add("v_deposit_cashier_way_code", depositPayType.v_no);
                dic.Add("v_deposit_cashier_way_name", depositPayType.v_payment_way);
            }
            // The deposit status is always sent as 0.
            dic.Add("i_deposit_status", 0);

            // The bill note, package, member, shift, reservation and opening-source fields are
            // copied from the bill as they are and may be null.
            dic.Add("v_bill_info", billOrderData.v_mark);
            dic.Add("v_package_print_name", billOrderData.v_accounting_rules_name);
            dic.Add("v_member_card", billOrderData.v_member_card);
            dic.Add("v_member_mobile", billOrderData.v_member_no);
            dic.Add("v_member_name", billOrderData.v_member_name);
            dic.Add("v_shift_code", billOrderData.i_shift_pk);
            dic.Add("v_shift_no", billOrderData.v_shift_name);
            dic.Add("v_scene_no", billOrderData.v_reserve_no);
            dic.Add("v_source_type_code", billOrderData.i_kt_type);
            dic.Add("v_point_employee_no", billOrderData.v_kt_no);
            dic.Add("v_point_employee_name", billOrderData.v_kt_name);

            // The room and bill details are nested under "data", next to the order and trade
            // numbers.
            dicParam.Add("data", dic);
            return JsonHelper.ToJson(dicParam);
        }


    }
}

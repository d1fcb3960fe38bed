/*
 * Builds and sends an open-table record to an HTTP endpoint. OpenTable takes an upload record and
 * asks BuildJsonParam for a JSON body. It posts the body through PostOpenTable, or deletes the
 * record when no body can be built. BuildJsonParam reads the bill number and open type from the
 * record's v_info JSON, loads the bill, and then loads either room data or hand data.
 * PostOpenTable logs the URL and the reply, passes a non-empty reply to
 * WebSystemManager.parseResponseData, and logs any code other than "200".
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Common;
using ObleTra.EvsaNo;
using GarviTro.BLL.BossManagerment;

namespace ObleTra.API.BossUploadManager
{
    public class APIOpenTable
    {
        /// <summary>
        /// A null record returns at once, with no request and no deletion.
        /// </summary>
        public static void OpenTable(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // A null body means the bill or one of its room or hand lookups was not found; in that
            // case the record is deleted instead of posted.
            param.jsonParam = BuildJsonParam(jlModel);
            if (param.jsonParam != null)
            {
                PostOpenTable(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// The argument is cast to HttpRequestParam, so any other object type throws
        /// InvalidCastException.
        /// </summary>
        private static void PostOpenTable(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            string jsonParam = param.jsonParam;
            string _url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/muacc/yx/openTable";
            LogHelper.WriteDebugLog(typeof(APIOpenTable), "云平台接口地址-" + _url + "====param=" + jsonParam);
            string _result = HttpRequestManager.HttpPostRequest(param, _url);
            LogHelper.WriteDebugLog(typeof(APIOpenTable), "云平台接口地址-" + _url + "====_result=" + _result);

            Dictionary<string, Object> replyDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(_result);

            // A null or empty reply skips both response parsing and the code check. Otherwise
            // parseResponseData runs before the code check, so it also receives replies whose code
            // is not "200".
            if (replyDic != null && replyDic.Count > 0)
            {
                WebSystemManager.Instance.parseResponseData(_result, param);
                string code = WebSystemManager.getDicValue(replyDic, "code");
                // The code is compared as a string, so a missing code, or a numeric 200 that
                // getDicValue does not turn into "200", is logged as an error.
                if (!string.Equals(code, "200"))
                {
                    string message = WebSystemManager.getDicValue(replyDic, "message");
                    LogHelper.WriteDebugLog(typeof(APIOpenTable), "云平台接口编号-" + "muacc/yx/openTable" + "-上传状态异常====Code=" + code + "====Message=" + message);
                }
            }
        }

        private static string BuildJsonParam(object o)
        {
            web_sjscjl jlModel = (web_sjscjl)o;
            // The bill number comes from the "v_no" key of the record's v_info JSON.
            Dictionary<string, Object> infoDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, Object>>(jlModel.v_info);
            string billNo = WebSystemManager.getDicValue(infoDic, "v_no");
            bill_order_data vo = BillsManager.Instance.GetBillOrderDataModel(billNo);
            if (vo == null)
            {
                return null;
            }

            base_room_Info room = null;
            base_room_type roomType = null;
            base_room_area roomArea = null;
            base_hand_info hand = null;
            base_hand_type handType = null;
            base_room_area handArea = null;
            Dictionary<string, Object> paramDic = new Dictionary<string, Object>();

            // Open type "200" takes the room path and "0" takes the hand path. Any other value
            // does neither lookup and sends no room or hand fields, but v_type and the remaining
            // fields are still sent.
            string openType = WebSystemManager.getDicValue(infoDic, "v_open_type");
            if (string.Equals(openType, "200"))
            {
                room = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel((int)vo.i_room_pk);
                if (room == null)
                {
                    return null;
                }
                roomType = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomTypeModel((int)room.i_czlx_pk);
                if (roomType == null)
                {
                    return null;
                }
                roomArea = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel((int)room.i_czqy_pk);
                if (roomArea == null)
                {
                    return null;
                }
            }
            else if (string.Equals(openType, "0"))
            {
                hand = HandManager.Instance.GetHandModel((int)vo.i_hand_pk);
                if (hand == null)
                {
                    return null;
                }
                handType = HandManager.Instance.GetHandTypeModel((int)hand.i_type_pk);
                if (handType == null)
                {
                    return null;
                }
                handArea = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel((int)hand.i_room_area_pk);
                if (handArea == null)
                {
                    return null;
                }
            }

            // These three fields are sent for every open type. The timestamp comes from the
            // record's creation time, not from the current time.
            paramDic.Add("v_scode", WebSystemManager.Instance.getScode());
            paramDic.Add("t_time", TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString());
            paramDic.Add("v_msgid", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));

            if (string.Equals(openType, "200"))
            {
                paramDic.Add("v_room", room.v_no);
                paramDic.Add("v_room_name", vo.v_room_name);
                paramDic.Add("v_czlx", roomType.v_no);
                paramDic.Add("v_czlx_name", roomType.v_name);
                paramDic.Add("v_czqy", roomArea.v_no);
                paramDic.Add("v_czqy_name", roomArea.v_name);
            }
            else if (string.Equals(openType, "0"))
            {
                paramDic.Add("v_kt", hand.v_no);
                paramDic.Add("v_kt_name", hand.v_name);
            }

            paramDic.Add("v_type", openType);
            paramDic.Add("v_no", vo.v_no);
            paramDic.Add("v_people", vo.i_people.ToString());
            paramDic.Add("t_open_room_time", HttpRequestManager.DateTimeToLongTimeStamp(vo.t_open_room_time));
            paramDic.Add("v_yx", vo.i_yx_pk.ToString());
            paramDic.Add("v_yxxm", vo.v_yx_name == null ? "" : vo.v_yx_name);

            // room is non-null only on the "200" path, so the hand path and unknown types send "0"
            // people and "0.00" money.
            if (room != null)
            {
                paramDic.Add("v_room_people", room.i_people.ToString());
                // Amounts use the "0.00" format, so 12.5 becomes "12.50". Value throws
                // InvalidOperationException if the nullable amount has no value.
                paramDic.Add("v_money", room.f_kt_room_money.Value.ToString("0.00"));
            }
            else
            {
                paramDic.Add("v_room_people", "0");
                paramDic.Add("v_money", "0.00");
            }

            paramDic.Add("v_yj", vo.f_deposit_money.Value.ToString("0.00"));
            // The two deposit payment-way fields are added only when a payment way is found for
            // the deposit type; otherwise both keys are left out.
            base_cashier_way depWay = CashierWayManager.Instance.GetCashierWayModel((int)vo.i_deposit_payment_type);
            if (depWay != null)
            {
                paramDic.Add("v_yjjsfs", depWay.v_no);
                paramDic.Add("v_yjjsfs_name", depWay.v_payment_way);
            }

            paramDic.Add("v_remark", vo.v_mark);
            paramDic.Add("v_jfgz", vo.v_accounting_rules_name);
            paramDic.Add("v_cyr", vo.v_member_card);
            paramDic.Add("v_cyrq", vo.v_member_no);
            paramDic.Add("v_cyrxm", vo.v_member_name);
            paramDic.Add("v_bbid", vo.i_shift_pk);
            paramDic.Add("v_bb", vo.v_shift_name);
            paramDic.Add("v_jzlx", vo.i_kt_type);
            paramDic.Add("v_jzbh", vo.v_kt_no);
            paramDic.Add("v_jzxm", vo.v_kt_name);

            // The staff number, staff name and v_oper_money are added only when i_yx_pk is
            // positive and the employee exists. v_yx and v_yxxm are always sent, with v_yxxm as ""
            // when the name is null.
            if (vo.i_yx_pk > 0)
            {
                emp_staff_info yxEmp = EmployeeManager.Instance.GetEmployeeInfoModel((int)vo.i_yx_pk);
                if (yxEmp != null)
                {
                    paramDic.Add("v_yx_no", yxEmp.v_no);
                    paramDic.Add("v_yx_name", yxEmp.v_name);
                    paramDic.Add("v_oper_money", vo.f_oper_money.Value.ToString("0.00"));
                }
            }

            // Values added here are a mix of strings and raw bill fields such as i_shift_pk and
            // i_kt_type, which JsonHelper serializes as they are.
            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(paramDic);
            return jsonParam;
        }

        public APIOpenTable() { }
    }
}

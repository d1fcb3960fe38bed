/*
 * Builds a JSON description of a reservation and its items and posts it to the boss HTTP API,
 * logging the request and the reply. UpdateReservationInfo starts from a stored upload record: the
 * one-argument GetJSONStr reloads the reservation by the record's v_info, and UploadData posts the
 * result. If that reservation is gone, the record is deleted instead. WebUpdateReservationInfo
 * takes the reservation and item list from the caller and builds the body with the three-argument
 * GetJSONStr, which uses a different key set. It then posts to a path ending in the scode and
 * returns success plus an error message. Both paths pass the raw reply to parseResponseData before
 * checking "results".
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.ReserveManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// 预约信息上传boss接口
    /// </summary>
    public class APIReservationInfo
    {
        /// <summary>
        /// 预约信息上传
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateReservationInfo(web_sjscjl jlModel)
        {
            // A null record returns straight away, so nothing is sent and no record is deleted.
            if (jlModel == null) return;
            HttpRequestParam request = new HttpRequestParam();
            request.jlModel = jlModel;
            // GetJSONStr reads request.jlModel, so jlModel must be assigned first. It returns null
            // when no reservation matches v_info.
            request.jsonParam = GetJSONStr(request);
            if (request.jsonParam != null)
            {
                // The upload runs synchronously. Its outcome is only logged, so this method gives
                // its caller no signal of success or failure.
                UploadData(request);
            }
            else
            {
                // Null JSON means the reservation no longer exists, so the upload record is
                // removed rather than left to be sent again.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 上传数据到boss
        /// </summary>
        /// <param name="o"></param>
        private static void UploadData(object o)
        {
            // The parameter is typed object but must be an HttpRequestParam, or the cast throws
            // InvalidCastException.
            HttpRequestParam request = (HttpRequestParam)o;
            string jsonParam = request.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/reservation/upload";

            LogHelper.WriteDebugLog(typeof(APIReservationInfo), "请求boss【" + url + "】参数：" + jsonParam);
            // The whole request object is passed, so the call receives both the JSON and the
            // upload record.
            string returnStr = HttpRequestManager.HttpPostRequest(request, url);
            LogHelper.WriteDebugLog(typeof(APIReservationInfo), "请求boss【" + url + "】返回结果：" + returnStr);

            // A reply that parses to null or to an empty dictionary ends the method here, and
            // parseResponseData is skipped.
            var returnList = JsonHelper.FromJson<Dictionary<string, object>>(returnStr);
            //检查返回数据
            if (returnList == null || returnList.Count == 0)
            {
                return;
            }
            // This runs for every non-empty reply, before "results" is checked, so it sees
            // failures as well as successes.
            WebSystemManager.Instance.parseResponseData(returnStr, request);

            string tempStrRes = WebSystemManager.getDicValue(returnList, "results");
            // Only the exact string "success" counts as success. Any other value is treated as a
            // failure and logged with the reply's "message".
            if (tempStrRes == "success")
            {
                return;
            }
            string message = WebSystemManager.getDicValue(returnList, "message");
            LogHelper.WriteDebugLog(typeof(APIReservationInfo), "Boss上传结果：" + tempStrRes + "消息提示" + message);
        }

        /// <summary>
        /// 根据上传记录得到预约信息JSON串
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetJSONStr(object o)
        {
            HttpRequestParam request = (HttpRequestParam)o;
            Dictionary<string, object> parmDic = new Dictionary<string, object>();
            // Dictionary.Add throws ArgumentException on a repeated key, so each key may be added
            // only once per payload.
            parmDic.Add("scode", WebSystemManager.Instance.getScode());
            parmDic.Add("v_no", request.jlModel.v_info);

            // A null here is the signal UpdateReservationInfo uses to delete the upload record.
            base_reservation_info info = ReserveManager.Instance.GetReservationInfoModel(request.jlModel.v_info);
            if (info == null)
            {
                return null;
            }

            parmDic.Add("i_delete", info.i_delete);
            parmDic.Add("v_yd_name", info.v_yd_name);
            parmDic.Add("v_yd_mobile", info.v_yd_mobile);
            parmDic.Add("i_ycfz", info.i_ycfz);
            parmDic.Add("i_people", info.i_people);
            parmDic.Add("i_yd_order_status", info.i_yd_order_status);

            // i_salesman_pk.Value throws InvalidOperationException when the key has no value. If
            // no employee is found, both salesman keys are left out of the JSON rather than sent
            // empty.
            emp_staff_info staff = EmployeeManager.Instance.GetYXEmployeeInfoModel(info.i_salesman_pk.Value);
            if (staff != null)
            {
                parmDic.Add("v_saleman_no", staff.v_no);
                parmDic.Add("v_saleman_name", staff.v_name);
            }

            parmDic.Add("v_dd_no", info.v_dd_no);
            parmDic.Add("i_tqylfz", info.i_tqylfz);
            parmDic.Add("i_ydscfz", info.i_ydscfz);

            #region 会员
            // Only i_type 1 triggers a member lookup. In every other case both member keys are
            // still present, holding empty strings.
            if (info.i_type == 1)
            {
                mem_data mem = MemberProfileManager.Instance.getZLModel(info.i_member_pk.Value);
                if (mem != null)
                {
                    parmDic.Add("v_mem_no", mem.v_no);
                    parmDic.Add("v_mem_name", mem.v_name);
                }
                else
                {
                    parmDic.Add("v_mem_no", "");
                    parmDic.Add("v_mem_name", "");
                }
            }
            else
            {
                parmDic.Add("v_mem_no", "");
                parmDic.Add("v_mem_name", "");
            }
            #endregion

            parmDic.Add("i_type", info.i_type);
            parmDic.Add("v_yd_item_name", info.v_yd_item_name);
            // Both times must have values for .Value, and each is sent as a long produced by
            // DateTimeToLongTimeStamp.
            parmDic.Add("t_create_time", HttpRequestManager.DateTimeToLongTimeStamp(info.t_create_time.Value));
            parmDic.Add("t_yd_time", HttpRequestManager.DateTimeToLongTimeStamp(info.t_yd_time.Value));
            parmDic.Add("v_room_no", info.v_room_no);
            parmDic.Add("v_room_name", info.v_room_name);

            // As with the salesman, the area keys are left out when no area record matches
            // i_room_area_pk.
            base_room_area area = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(info.i_room_area_pk.Value);
            if (area != null)
            {
                parmDic.Add("v_room_area_no", area.v_no);
                parmDic.Add("v_room_area_name", area.v_name);
            }

            List<Dictionary<string, object>> itemList = new List<Dictionary<string, object>>();
            // Items are reloaded by the same v_info used for the reservation, so the payload
            // reflects stored data, not in-memory edits.
            List<base_reservation_Item> items = ReserveManager.Instance.GetNoReservationItemModelList(request.jlModel.v_info);
            if (items != null && items.Count > 0)
            {
                foreach (base_reservation_Item rri in items)
                {
                    // Items with a null or empty v_good_no are dropped from the list without
                    // notice.
                    if (string.IsNullOrEmpty(rri.v_good_no))
                    {
                        continue;
                    }
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("v_good_no", rri.v_good_no);
                    dic.Add("v_good_name", rri.v_good_name);
                    dic.Add("i_type", rri.i_type);
                    // The "0.00" format sends each number as a string with two decimals, so 12.5
                    // becomes "12.50". The decimal separator follows the current culture, and all
                    // five nullable amounts must have values.
                    dic.Add("f_price", rri.f_price.Value.ToString("0.00"));
                    dic.Add("f_quantity", rri.f_quantity.Value.ToString("0.00"));
                    dic.Add("f_integral", rri.f_integral.Value.ToString("0.00"));
                    dic.Add("f_discount", rri.f_discount.Value.ToString("0.00"));
                    dic.Add("f_afterDiscountPrice", rri.f_afterDiscountPrice.Value.ToString("0.00"));
                    dic.Add("v_strCommissionStaff", rri.v_strCommissionStaff);
                    dic.Add("v_guid", rri.v_guid);
                    dic.Add("v_yyh_no", rri.v_yyh_no);
                    itemList.Add(dic);
                }
            }
            // The key is always present; with no usable items it serialises as an empty array.
            parmDic.Add("itemList", itemList);

            string jsonParam = JsonHelper.ToJson(parmDic);

            return jsonParam;
        }

        /// <summary>
        /// Web端预约信息上传
        /// </summary>
        public static bool WebUpdateReservationInfo(base_reservation_info reservationInfoModel, List<base_reservation_Item> reservationItemList, ref string message)
        {
            // The result stays false on every early exit. It becomes true only when the reply's
            // "results" is "success".
            bool bl = false;

            web_sjscjl jlModel = null;
            if (jlModel == null)
                jlModel = WebSystemManager.Instance.GetWebSjscj(120, reservationInfoModel.v_dd_no, 1);
            HttpRequestParam param = new HttpRequestParam
            {
                jlModel = jlModel,
            };
            // This overload builds the body from the models the caller passed in, not from stored
            // data.
            param.jsonParam = GetJSONStr(param, reservationInfoModel, reservationItemList);
            if (param.jsonParam == null)
            {
                //消息被删除
                WebUploadRecordManager.Instance.DeleteWebSjscjl(param.jlModel.pk);
                return bl;
            }

            // Unlike UploadData, the scode goes at the end of the URL path; the body built by the
            // three-argument GetJSONStr carries no scode key.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                         HttpAddressManager.API_ADDRESS_ROOTURL_UPLOAD_RESERVATIONINFO +
                         WebSystemManager.Instance.getScode();

            LogHelper.WriteDebugLog(typeof(APIReservationInfo), "请求boss示例CRM【"+ url + "】参数：" + param.jsonParam);
            string returnStr = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIReservationInfo), "请求boss示例CRM【" + url + "】返回结果：" + returnStr);
            // A null reply sets message to "消息异常" and returns false before any parsing.
            if (returnStr == null)
            {
                message = "消息异常";
                return bl;
            }

            var returnList = JsonHelper.FromJson<Dictionary<string, object>>(returnStr);
            //检查返回数据  
            if (returnList == null || returnList.Count == 0)
            {
                message = "消息异常";
                LogHelper.WriteDebugLog(typeof(APIReservationInfo), "Boss返回参数不完整：" + returnList + "!!!");
                return bl;
            }
            // As in UploadData, the raw reply reaches parseResponseData before success is checked.
            WebSystemManager.Instance.parseResponseData(returnStr, param);

            //设置返回文本
            string tempStrRes = WebSystemManager.getDicValue(returnList, "results");
            // On success, message keeps whatever value the caller passed in.
            if (tempStrRes == "success")
            {

                bl = true;
            }
            else
            {
                // On failure, the caller receives the boss's own message text.
                message = WebSystemManager.getDicValue(returnList, "message");
                LogHelper.WriteDebugLog(typeof(APIReservationInfo), "消息出错Boss上传结果：" + tempStrRes + "消息提示" + message);
            }

            return bl;
        }

        /// <summary>
        /// 得到预约信息JSON串
        /// </summary>
        /// <param name="o"></param>
        /// <param name="s"></param>
        /// <param name="ss"></param>
        /// <returns></returns>
        private static string GetJSONStr(object o, object s, List<base_reservation_Item> ss)
        {
            Dictionary<string, object> parmDic = new Dictionary<string, object>();
            // The key set differs from the first overload. The member number is "v_memno", not
            // "v_mem_no", and the reservation's v_no is sent as "v_yyh_no". There is no scode,
            // v_no, i_delete, order status, v_dd_no, creation time or item name.
            parmDic.Add("i_type", ((base_reservation_info)s).i_type);

            #region 会员
            if (((base_reservation_info)s).i_type == 1)
            {
                // The member lookup rule matches the first overload: only i_type 1 looks up a
                // member, and missing members give empty strings.
                mem_data mem = MemberProfileManager.Instance.getZLModel(((base_reservation_info)s).i_member_pk.Value);
                if (mem != null)//预已到
                {
                    parmDic.Add("v_memno", mem.v_no);
                    parmDic.Add("v_mem_name", mem.v_name);
                }
                else
                {
                    parmDic.Add("v_memno", "");
                    parmDic.Add("v_mem_name", "");
                }
            }
            else
            {
                parmDic.Add("v_memno", "");
                parmDic.Add("v_mem_name", "");
            }
            #endregion

            parmDic.Add("v_yyh_no", ((base_reservation_info)s).v_no);
            parmDic.Add("v_yd_name", ((base_reservation_info)s).v_yd_name);
            parmDic.Add("v_yd_mobile", ((base_reservation_info)s).v_yd_mobile);
            parmDic.Add("i_people", ((base_reservation_info)s).i_people);

            // i_room_area_pk must have a value. If no area is found, the area keys are left out.
            base_room_area gjl = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModel(((base_reservation_info)s).i_room_area_pk.Value);
            if (gjl != null)
            {
                parmDic.Add("v_room_area_no", gjl.v_no);
                parmDic.Add("v_room_area_name", gjl.v_name);
            }

            parmDic.Add("v_room_no", ((base_reservation_info)s).v_room_no);
            parmDic.Add("v_room_name", ((base_reservation_info)s).v_room_name);
            parmDic.Add("i_ydscfz", ((base_reservation_info)s).i_ydscfz);
            // Only the reservation time is sent here; the creation time is not.
            parmDic.Add("t_yd_time", HttpRequestManager.DateTimeToLongTimeStamp(((base_reservation_info)s).t_yd_time.Value));
            parmDic.Add("i_tqylfz", ((base_reservation_info)s).i_tqylfz);
            parmDic.Add("i_ycfz", ((base_reservation_info)s).i_ycfz);

            EmployeeManager emp = EmployeeManager.Instance;
            // i_salesman_pk must have a value or .Value throws. If no employee is found, the
            // salesman keys are left out.
            emp_staff_info bb = emp.GetYXEmployeeInfoModel(((base_reservation_info)s).i_salesman_pk.Value);
            if (bb != null)
            {
                parmDic.Add("v_saleman_no", bb.v_no);
                parmDic.Add("v_saleman_name", bb.v_name);
            }

            List<Dictionary<string, object>> itemList = new List<Dictionary<string, object>>();
            // A null or empty item list still yields "itemList" as an empty array.
            if (ss != null && ss.Count > 0)
            {
                foreach (base_reservation_Item rri in ss)
                {
                    // Items without a v_good_no are skipped, the same as in the first overload.
                    if (string.IsNullOrEmpty(rri.v_good_no))
                    {
                        continue;
                    }
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("v_good_no", rri.v_good_no);
                    dic.Add("v_good_name", rri.v_good_name);
                    dic.Add("i_type", rri.i_type);
                    // Amounts get the same two-decimal, culture-dependent string formatting, and
                    // each must have a value.
                    dic.Add("f_price", rri.f_price.Value.ToString("0.00"));
                    dic.Add("f_quantity", rri.f_quantity.Value.ToString("0.00"));
                    dic.Add("f_integral", rri.f_integral.Value.ToString("0.00"));
                    dic.Add("f_discount", rri.f_discount.Value.ToString("0.00"));
                    dic.Add("f_afterDiscountPrice", rri.f_afterDiscountPrice.Value.ToString("0.00"));
                    dic.Add("v_strCommissionStaff", rri.v_strCommissionStaff);
                    dic.Add("v_guid", rri.v_guid);
                    dic.Add("v_yyh_no", rri.v_yyh_no);
                    itemList.Add(dic);
                }
            }
            parmDic.Add("itemList", itemList);

            string jsonParam = JsonHelper.ToJson(parmDic);

            return jsonParam;
        }
    }
}

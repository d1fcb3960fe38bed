/*
 * Sends a notice about an app record to a remote HTTP API. AppUpdateInfo passes the record's
 * v_info JSON to GetInfoModel, which builds the request body. Only a non-null body is handed to
 * Post_Upload_App_Update_Notice, which posts it to a URL carrying a token read from the same
 * v_info. When the type field does not match a fixed value, the body holds just two fields.
 * Otherwise GetInfoModel loads order, room and optional staff data and adds them as a nested
 * object, returning null if any required lookup fails.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using QuaviNex.Common;

namespace ObleTra.API.APPManager
{
    public class APIAppUpdateInfo
    {
        /// <summary>
        /// A null record does nothing, and a null body from GetInfoModel means the notice is
        /// dropped without logging.
        /// </summary>
        public static void AppUpdateInfo(web_sjscjl jlModel)
        {
            if (jlModel != null)
            {
                HttpRequestParam param = new HttpRequestParam();
                // Both fields must be set before posting, because the post reads its token from
                // jlModel and its body from jsonParam.
                param.jlModel = jlModel;
                param.jsonParam = GetInfoModel(jlModel);

                if (param.jsonParam != null)
                {
                    Post_Upload_App_Update_Notice(param);
                }
            }
            return;
        }

        /// <summary>
        /// The argument is cast to HttpRequestParam, so any other type throws InvalidCastException.
        /// </summary>
        private static void Post_Upload_App_Update_Notice(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            Dictionary<string, object> dic1 = JsonHelper.FromJson<Dictionary<string, object>>(param.jlModel.v_info);

            string v_tokenValue = WebSystemManager.getDicValue(dic1, GetString(86056));
            string v_jsonParam = param.jsonParam;
            // The URL is built as protocol, address, a fixed path, the scode, a fixed separator,
            // and then the token from v_info.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + GetString(96242) + WebSystemManager.Instance.getScode() + GetString(22744) + v_tokenValue;
            LogHelper.WriteDebugLog(typeof(APIAppUpdateInfo), GetString(96320) + url + GetString(5838) + v_jsonParam);
            string result = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIAppUpdateInfo), GetString(96320) + url + GetString(7586) + result);

            Dictionary<string, object> post_dic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A null or empty parsed response ends the call, leaving only the raw result in the
            // debug log.
            if (post_dic == null || post_dic.Count == 0)
            {
                return;
            }

            string post_v_code = WebSystemManager.getDicValue(post_dic, GetString(5990));
            // A code equal to the fixed value counts as success and is not logged again. Any other
            // code is logged with its message.
            if (post_v_code == GetString(1856))
            {
                return;
            }

            string post_v_message = WebSystemManager.getDicValue(post_dic, GetString(6138));
            LogHelper.WriteDebugLog(typeof(APIAppUpdateInfo), GetString(96388) + post_v_code + GetString(6202) + post_v_message);
        }

        /// <summary>
        /// Returns the serialized body, or null when the order number, order or room is missing.
        /// </summary>
        private static string GetInfoModel(object o)
        {
            web_sjscjl jlModel = (web_sjscjl)o;
            Dictionary<string, object> dic1 = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);

            string v_type = WebSystemManager.getDicValue(dic1, GetString(16922));
            Dictionary<string, object> dicMessage = new Dictionary<string, object>();

            // An empty type, or one that differs from the fixed value, skips all database lookups
            // and sends only the type plus one copied field.
            if (string.IsNullOrEmpty(v_type) || v_type != GetString(1856))
            {
                dicMessage.Add(GetString(16922), v_type);
                dicMessage.Add(GetString(91860), WebSystemManager.getDicValue(dic1, GetString(91860)));
                return JsonHelper.ToJson(dicMessage);
            }

            string v_billOrderNo = WebSystemManager.getDicValue(dic1, GetString(58028));
            if (string.IsNullOrEmpty(v_billOrderNo))
            {
                return null;
            }

            bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(v_billOrderNo);
            if (orderModel == null)
            {
                return null;
            }

            // The room is found by the same order number as the order, so both must exist.
            base_room_Info roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLbModelByDDNo(v_billOrderNo);
            if (roomModel == null)
            {
                return null;
            }

            dicMessage.Add(GetString(16922), v_type);
            dicMessage.Add(GetString(91860), WebSystemManager.getDicValue(dic1, GetString(91860)));

            Dictionary<string, object> dicContent1 = new Dictionary<string, object>();
            dicContent1.Add(GetString(6900), roomModel.v_no);
            dicContent1.Add(GetString(52230), orderModel.v_accounting_rules_name);
            dicContent1.Add(GetString(6862), orderModel.i_people);
            dicContent1.Add(GetString(52246), HttpRequestManager.DateTimeToLongTimeStamp(orderModel.t_open_room_time));

            // i_yx_pk is nullable; a null or non-positive id skips the staff block, and so do the
            // staff fields and the operator money.
            if (orderModel.i_yx_pk > 0)
            {
                emp_staff_info staffModel = EmployeeManager.Instance.GetEmployeeInfoModel(orderModel.i_yx_pk.Value);
                if (staffModel != null)
                {
                    dicContent1.Add(GetString(52262), staffModel.v_no);
                    dicContent1.Add(GetString(52278), staffModel.v_name);
                    dicContent1.Add(GetString(52298), orderModel.f_oper_money.Value.ToString(GetString(14946)));
                }
            }

            dicContent1.Add(GetString(52330), orderModel.f_deposit_money.Value.ToString(GetString(14946)));
            dicContent1.Add(GetString(78866), orderModel.i_deposit_payment_type);
            // This field is always sent as zero.
            dicContent1.Add(GetString(52348), 0);
            dicContent1.Add(GetString(120), orderModel.v_mark);
            dicContent1.Add(GetString(52368), orderModel.v_member_card);
            dicContent1.Add(GetString(52392), orderModel.v_member_no);
            dicContent1.Add(GetString(52412), orderModel.v_member_name);

            // The content dictionary is serialized as a nested JSON object under its key.
            dicMessage.Add(GetString(6002), dicContent1);

            return JsonHelper.ToJson(dicMessage);
        }

        /// <summary>
        /// Every key, path segment and log prefix in this class comes from this numeric-id lookup.
        /// </summary>
        private static string GetString(int id)
        {
            return bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(id);
        }
    }
}

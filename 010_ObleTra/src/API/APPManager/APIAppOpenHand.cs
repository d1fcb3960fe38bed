/*
 * Builds a JSON payload from an app record's v_info JSON and posts it to a remote HTTP endpoint.
 * AppOpenHand calls JsonMaker first, and only if it returns a payload does it call WebServer,
 * which posts it and logs the reply. JsonMaker sends one of two payload shapes, chosen by a key
 * read from v_info. Either a two-field payload, or one that also carries a detail list with an
 * entry per listed room found in the local hand, type, area and order data. Any step yielding
 * nothing ends the flow silently.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;
using static ObleTra.Common.HttpRequestManager;

namespace ObleTra.API.APPManager
{
    /// <summary>
    /// App接口接收开台数据类
    /// </summary>
    public class APIAppOpenHand
    {
        /// <summary>
        ///开台
        /// </summary>
        public static void AppOpenHand(GarviTro.web_sjscjl jlModel)
        {
            // A null record yields no request and no log entry.
            if (jlModel == null) return;

            // The same parameter object carries the record and the built JSON into WebServer and
            // then into HttpPostRequest.
            HttpRequestParam httpRequestParam = new HttpRequestParam();
            httpRequestParam.jlModel = jlModel;

            // A null result means JsonMaker could not build a detail list, so nothing is posted.
            httpRequestParam.jsonParam = JsonMaker(jlModel);

            if (httpRequestParam.jsonParam == null) return;

            // Runs on the calling thread; the object parameter is cast straight back to
            // HttpRequestParam.
            WebServer(httpRequestParam);
        }

        private static void WebServer(object o)
        {
            HttpRequestParam httpRequestParam = (HttpRequestParam)o;

            // v_info is parsed again here, separately from JsonMaker, to pick the value that ends
            // the URL.
            Dictionary<string, object> d = JsonHelper.FromJson<Dictionary<string, object>>(httpRequestParam.jlModel.v_info);

            string type = WebSystemManager.getDicValue(d, Lan.Get(86056));

            string jsonParam = httpRequestParam.jsonParam;

            //网站url
            string url = string.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, Lan.Get(93512), WebSystemManager.Instance.getScode(), Lan.Get(22744), type);

            // Logs the target URL with the outgoing JSON before the call, so a failed post still
            // leaves the request in the debug log.
            LogHelper.WriteDebugLog(typeof(APIAppOpenHand), Lan.Get(93586) + url + Lan.Get(5838) + jsonParam);

            string result = HttpRequestManager.HttpPostRequest(httpRequestParam, url);

            LogHelper.WriteDebugLog(typeof(APIAppOpenHand), Lan.Get(93586) + url + Lan.Get(7586) + result);

            Dictionary<string, object> dic_result = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // An empty or unparseable reply ends processing without any log entry beyond the
            // raw-reply line above.
            if (dic_result == null || dic_result.Count == 0) return;

            string i_code = WebSystemManager.getDicValue(dic_result, Lan.Get(5990));

            // When the returned code equals this text, the call returns quietly; any other code is
            // logged together with the reply's message.
            if (i_code == Lan.Get(1856)) return;

            string v_msg = WebSystemManager.getDicValue(dic_result, Lan.Get(6138));

            LogHelper.WriteDebugLog(typeof(APIAppOpenHand), Lan.Get(93650) + i_code + Lan.Get(6202) + v_msg);
        }

        private static string JsonMaker(object o)
        {
            // Loop index declared up front and used by the for loop over the split room numbers.
            int i;

            GarviTro.web_sjscjl jlModel = (GarviTro.web_sjscjl)o;

            Dictionary<string, object> d = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);

            // This value decides which payload shape is built and is copied into both shapes
            // unchanged.
            string i_kt_pk = WebSystemManager.getDicValue(d, Lan.Get(16922));

            Dictionary<string, object> dicOrder = new Dictionary<string, object>();

            // Taken when the value is empty or differs from the text of Lan.Get(1856). Only the
            // key value and one other v_info field are sent, with no room lookups.
            if (string.IsNullOrEmpty(i_kt_pk) || i_kt_pk != Lan.Get(1856))
            {
                dicOrder.Add(Lan.Get(16922), i_kt_pk);
                dicOrder.Add(Lan.Get(91860), WebSystemManager.getDicValue(d, Lan.Get(91860)));
                return JsonHelper.ToJson(dicOrder);
            }

            string v_room_nos = WebSystemManager.getDicValue(d, Lan.Get(91878));
            if (string.IsNullOrEmpty(v_room_nos)) return null;

            // Entries are used exactly as split, with no trimming, so "A01, B02" yields " B02",
            // which will not match any v_no.
            string[] m_SJJl = v_room_nos.Split(new char[] { ',' });
            if (m_SJJl == null || m_SJJl.Length == 0) return null;

            //查询所有酒店房台
            List<GarviTro.base_hand_info> handInfoList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModelList();
            // All three lists are loaded once before the loop, and an empty list aborts the whole
            // payload.
            if (handInfoList == null || handInfoList.Count == 0) return null;

            //查询所有房台类型
            List<GarviTro.base_hand_type> handTypeList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModelList();
            if (handTypeList == null || handTypeList.Count == 0) return null;

            //查询所有房台区域
            List<GarviTro.base_room_area> roomAreaList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();
            if (roomAreaList == null || roomAreaList.Count == 0) return null;

            dicOrder.Add(Lan.Get(16922), i_kt_pk);
            dicOrder.Add(Lan.Get(91860), WebSystemManager.getDicValue(d, Lan.Get(91860)));

            List<Dictionary<string, object>> plistOrderDetail = new List<Dictionary<string, object>>();

            for (i = 0; i < m_SJJl.Length; i++)
            {
                string v_room_no = m_SJJl[i];

                // A room number with no matching hand is skipped. For "A01,B02" where only A01
                // exists, the detail list gets one entry.
                GarviTro.base_hand_info HandInfoModel = handInfoList.FirstOrDefault(x => x.v_no == v_room_no);
                if (HandInfoModel == null) continue;

                //房台类型
                GarviTro.base_hand_type HandTypeModel = handTypeList.FirstOrDefault(x => x.pk == HandInfoModel.i_type_pk);
                // A matched hand whose type or area cannot be found aborts the whole payload
                // rather than skipping the room.
                if (HandTypeModel == null) return null;

                //房台区域
                GarviTro.base_room_area RoomAreaModel = roomAreaList.FirstOrDefault(x => x.pk == HandInfoModel.i_room_area_pk);
                if (RoomAreaModel == null) return null;

                // The order record is looked up through the hand's v_dd_no.
                GarviTro.bill_order_data m_DDJL = (GarviTro.bill_order_data)BillsManager.Instance.GetBillOrderDataModel(HandInfoModel.v_dd_no);

                Dictionary<string, object> d_item = new Dictionary<string, object>();

                d_item.Add(Lan.Get(14870), WebSystemManager.Instance.getScode());
                d_item.Add(Lan.Get(6900), HandInfoModel.v_room_no);
                d_item.Add(Lan.Get(6916), HandInfoModel.v_room_name);
                d_item.Add(Lan.Get(6936), HandInfoModel.v_no);
                d_item.Add(Lan.Get(6952), HandInfoModel.v_name);
                d_item.Add(Lan.Get(58028), HandInfoModel.v_dd_no);
                d_item.Add(Lan.Get(52246), HttpRequestManager.DateTimeToLongTimeStamp(m_DDJL.t_open_room_time));
                d_item.Add(Lan.Get(6972), m_DDJL.i_yx_pk.ToString());
                d_item.Add(Lan.Get(6992), m_DDJL.v_yx_name == null ? "" : m_DDJL.v_yx_name);
                d_item.Add(Lan.Get(7358), "");
                d_item.Add(Lan.Get(7386), m_DDJL.v_operator_name);
                d_item.Add(Lan.Get(82498), HandTypeModel.v_no);
                d_item.Add(Lan.Get(82522), HandTypeModel.v_name);
                d_item.Add(Lan.Get(64804), RoomAreaModel.v_no);
                d_item.Add(Lan.Get(82550), RoomAreaModel.v_name);
                d_item.Add(Lan.Get(82578), 1);
                d_item.Add(Lan.Get(93712), "");

                // Staff number, name and amount are added only when i_yx_pk is positive and the
                // employee exists, so detail entries can differ in their key sets.
                if (m_DDJL.i_yx_pk > 0)
                {
                    var model = (GarviTro.emp_staff_info)GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(m_DDJL.i_yx_pk.Value);

                    if (model != null)
                    {
                        d_item.Add(Lan.Get(52262), model.v_no);
                        d_item.Add(Lan.Get(52278), model.v_name);
                        d_item.Add(Lan.Get(52298), m_DDJL.f_oper_money.Value.ToString(Lan.Get(14946)));
                    }
                }

                // Money values are formatted with the format string returned by Lan.Get(14946).
                d_item.Add(Lan.Get(52330), m_DDJL.f_deposit_money.Value.ToString(Lan.Get(14946)));
                d_item.Add(Lan.Get(78866), m_DDJL.i_deposit_payment_type);
                d_item.Add(Lan.Get(52348), 1);
                d_item.Add(Lan.Get(120), m_DDJL.v_mark);
                d_item.Add(Lan.Get(82632), m_DDJL.v_accounting_rules_name);
                d_item.Add(Lan.Get(52368), m_DDJL.v_member_card);
                d_item.Add(Lan.Get(52392), m_DDJL.v_member_no);
                d_item.Add(Lan.Get(52412), m_DDJL.v_member_name);
                d_item.Add(Lan.Get(57918), m_DDJL.i_shift_pk);
                d_item.Add(Lan.Get(57930), m_DDJL.v_shift_name);
                d_item.Add(Lan.Get(84720), HandInfoModel.v_zuhao_no);
                d_item.Add(Lan.Get(82652), m_DDJL.i_kt_type);
                d_item.Add(Lan.Get(82672), m_DDJL.v_kt_no);
                d_item.Add(Lan.Get(82688), m_DDJL.v_kt_name);

                plistOrderDetail.Add(d_item);
            }

            // If every listed room was skipped, null is returned and AppOpenHand posts nothing.
            if (plistOrderDetail == null || plistOrderDetail.Count == 0)
            {
                return null;
            }

            // The detail list is added after the loop, beneath the same two top-level fields the
            // short payload uses.
            dicOrder.Add(Lan.Get(6002), plistOrderDetail);

            return JsonHelper.ToJson(dicOrder);
        }
    }
}

/*
 * Builds a JSON upload describing one bill's current state from an upload record and posts it to
 * the remote order_info route. UpdateOrderInfo passes the record to getOrderInfoJsonDataParam,
 * which gathers data from the bill, its room, hand, responsible employee, timing segments and
 * prestore items. When a payload comes back it goes to ParseResponseData; when none does, the
 * record is deleted. getBillItemJsonParam flattens the prestore items into the "items" array.
 * Building the payload also writes back: segments get new guids saved to storage, and item name
 * fields are trimmed in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.EvsaNo;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// 营业上报接口
    /// </summary>
    public class APIUpdateOrderInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public APIUpdateOrderInfo()
        {

        }
        /// <summary>
        /// 修改订单信息接口
        /// </summary>
        public static void UpdateOrderInfo(web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is built, sent or deleted.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam requestParam = new HttpRequestParam();
            // The record travels with the payload so the HTTP call and
            // WebSystemManager.parseResponseData can both reach it.
            requestParam.jlModel = jlModel;
            requestParam.jsonParam = getOrderInfoJsonDataParam(jlModel);
            if (requestParam.jsonParam != null)
            {
                // Called directly, so the post and response handling run on the calling thread
                // before this method returns.
                ParseResponseData(requestParam);
                return;
            }
            // A null payload means the bill was not found or its i_status is 2. The record is then
            // deleted by its pk and nothing is posted for it.
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 接收返回数据
        /// </summary>
        /// <param name="o"></param>
        static void ParseResponseData(object o)
        {
            // The parameter is typed object, so anything other than an HttpRequestParam fails this
            // cast.
            HttpRequestParam requestParam = (HttpRequestParam)o;
            string jsonParam = requestParam.jsonParam;
            // The URL is the protocol and address held by WebSystemManager followed by the fixed
            // order_info route.
            string path = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/boss_upload/order_info";
            LogHelper.WriteDebugLog(typeof(APIUpdateOrderInfo), path + "\r\n" + jsonParam);
            // The whole request parameter is passed, not only the JSON string, so the post reads
            // its body from requestParam.
            string response = HttpRequestManager.HttpPostRequest(requestParam, path);
            LogHelper.WriteDebugLog(typeof(APIUpdateOrderInfo), path + "\r\n" + response);
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(response);
            // A response that yields a null or empty dictionary stops here, before
            // parseResponseData sees it.
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            // The raw response and the record are handed over as they are; the code and msg read
            // below are only logged.
            WebSystemManager.Instance.parseResponseData(response, requestParam);
            string code = WebSystemManager.getDicValue(dic, "code");
            if (code == "")
            {
                return;
            }
            string msg = WebSystemManager.getDicValue(dic, "msg");
            LogHelper.WriteDebugLog(typeof(APIUpdateOrderInfo), code + "\r\n" + msg);
        }

        /// <summary>
        /// 获取订单数据接口请求参数
        /// </summary>
        private static string getOrderInfoJsonDataParam(web_sjscjl jlModel)
        {
            // ztjfsc starts at 0 and only grows when a room record is found. zanting_time stays
            // empty when the room has no pause time.
            int ztjfsc = 0;
            string zanting_time = "";
            string room_no = "";
            string room_name = "";
            string hand_no = "";
            string hand_name = "";
            // The record's v_info JSON supplies data_type, os_no, action_type and os_code; every
            // other field comes from local data.
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);

            Dictionary<string, object> resultDic = new Dictionary<string, object>();
            // appid, channel and timestamp head every payload, whatever the bill.
            resultDic.Add("appid", WebSystemManager.Instance.getScode());
            resultDic.Add("channel", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));
            resultDic.Add("timestamp", WebSystemManager.Instance.getTimeSpanTicks());
            resultDic.Add("data_type", WebSystemManager.getDicValue(dic, "data_type"));
            string os_no = WebSystemManager.getDicValue(dic, "os_no");
            resultDic.Add("os_no", os_no);
            GarviTro.bill_order_data dj = BillsManager.Instance.GetBillOrderDataModel(os_no);
            // Returning null here is what makes UpdateOrderInfo delete the record instead of
            // posting.
            if (dj == null || dj.i_status == 2)
            {
                return null;
            }
            // data_type becomes "1" only when the bill has a hand number and the record gave no
            // data_type. For example, v_hand_no "A12" with an empty data_type sends "1"; any given
            // data_type is kept.
            if (!string.IsNullOrEmpty(dj.v_hand_no) && string.IsNullOrEmpty(WebSystemManager.getDicValue(dic, "data_type")))
            {
                resultDic["data_type"] = "1";
            }
            // The bill's hand number is the fallback; it is replaced by the hand record's number
            // only if that record is found.
            hand_no = dj.v_hand_no;
            resultDic.Add("ban_pk", dj.i_shift_pk);
            resultDic.Add("ban_name", dj.v_shift_name);
            // room_pk stays 0 for a bill without a room, and that skips the room lookup below.
            int room_pk = 0;
            if (dj.i_room_pk.HasValue)
            {
                room_pk = dj.i_room_pk.Value;
            }
            // The room name and number stored on the bill are used unless a room record overrides
            // them.
            room_name = dj.v_room_name;
            room_no = dj.v_room_no;
            List<GarviTro.base_equipment_record> rentoutList = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(dj.v_no);
            if (rentoutList != null && rentoutList.Count > 0)
            {
                // Rental prices are added to dj.f_money in memory only. For example, 100.00 plus
                // rentals of 20 and 15 reports money as "135.00".
                dj.f_money = dj.f_money + rentoutList.Sum(o => o.f_price.Value);
            }
            base_room_Info roomModel = null;
            if (room_pk != 0)
            {
                roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(room_pk);
                if (roomModel != null)
                {
                    room_no = roomModel.v_no;
                    room_name = roomModel.v_name;
                    // The bill's stored ztjfsc is read only inside this branch, so a bill whose
                    // room record is missing reports ztjfsc 0.
                    if (dj.i_ztjfsc.HasValue)
                    {
                        ztjfsc = dj.i_ztjfsc.Value;
                    }
                    if (roomModel.i_ztjf == 1 && roomModel.t_zanting_time.HasValue)
                    {
                        // When the room's i_ztjf is 1 and it has a pause time, GetZtjfsc of that
                        // time is added to the stored value. For example, a stored 30 plus a
                        // returned 10 sends 40.
                        ztjfsc = ztjfsc + TimeHepler.GetZtjfsc(roomModel.t_zanting_time.Value);
                    }
                    if (roomModel.t_zanting_time.HasValue)
                    {
                        // The pause time is sent whenever the room has one, whether or not i_ztjf
                        // is 1.
                        zanting_time = HttpRequestManager.DateTimeToLongTimeStamp(roomModel.t_zanting_time.Value);
                    }
                }
            }
            if (!string.IsNullOrEmpty(hand_no))
            {
                HandManager handmanager = HandManager.Instance;
                // If no hand record matches, the bill's number is kept and hand_name stays empty.
                base_hand_info model = handmanager.GetHandInfoModelToNo(hand_no);
                if (model != null)
                {
                    hand_no = model.v_no;
                    hand_name = model.v_name;
                }
            }
            resultDic.Add("hand_no", hand_no);
            resultDic.Add("hand_name", hand_name);
            resultDic.Add("room_no", room_no);
            resultDic.Add("room_name", room_name);
            // pay_status cannot be 2 here, because such bills returned null above.
            resultDic.Add("pay_status", dj.i_status);
            resultDic.Add("renshu", dj.i_people);
            resultDic.Add("operator_pk", dj.i_operator_pk);
            resultDic.Add("op_name", dj.v_operator_name);
            // money includes the rental additions made above. Amounts go out as strings with two
            // decimals.
            resultDic.Add("money", dj.f_money.Value.ToString("0.00"));
            resultDic.Add("item_money", dj.f_items_money.Value.ToString("0.00"));
            resultDic.Add("room_money", dj.f_room_money.Value.ToString("0.00"));
            resultDic.Add("reserve_no", dj.v_reserve_no);
            // These segments are looked up by os_no. checkout_money is added only when any exist
            // and is their sum: for example, 50.5 and 20 give "70.50".
            List<bill_order_emp_time_rules> ruleSList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList(os_no);
            if (ruleSList != null && ruleSList.Count > 0)
            {
                resultDic.Add("checkout_money", ruleSList.Sum(o => o.f_checkout_money.Value).ToString("0.00"));
            }
            resultDic.Add("service_money", dj.f_fwf_money.Value.ToString("0.00"));
            resultDic.Add("kaifang_time", HttpRequestManager.DateTimeToLongTimeStamp(dj.t_open_room_time));
            resultDic.Add("bill_jfsc", dj.i_jfsc);
            resultDic.Add("ztjfsc", ztjfsc);
            resultDic.Add("room_zanting_time", zanting_time);
            resultDic.Add("member_card", dj.v_member_card);
            resultDic.Add("member_no", dj.v_member_no);
            resultDic.Add("member_name", dj.v_member_name);
            resultDic.Add("rule_name", dj.v_accounting_rules_name);
            resultDic.Add("deposit_money", dj.f_deposit_money.Value.ToString("0.00"));
            // A null i_yx_pk compares as false. The yx_no, yx_name and oper_money keys appear only
            // when the employee record is found.
            if (dj.i_yx_pk > 0)
            {
                EmployeeManager manager = EmployeeManager.Instance;
                GarviTro.emp_staff_info model = manager.GetEmployeeInfoModel(dj.i_yx_pk.Value);
                if (model != null)
                {
                    resultDic.Add("yx_no", model.v_no);
                    resultDic.Add("yx_name", model.v_name);
                    resultDic.Add("oper_money", dj.f_oper_money.Value.ToString("0.00"));
                }
            }
            // Goods are loaded once and passed to the item builder, which uses them for cost
            // lookups.
            List<GarviTro.base_goods_info> goodsList = GoodsManagement.Instance.GetGoodsModelList();
            string action_type = WebSystemManager.getDicValue(dic, "action_type");
            // action_type is sent only when it is "1"; any other value is left out of the payload.
            if (action_type == "1")
            {
                resultDic.Add("action_type", action_type);
            }
            List<GarviTro.bill_prestore_item> list = BillsManager.Instance.GetPrestoreItemsDDModel(os_no, false);
            if (list != null && list.Count > 0)
            {
                resultDic.Add("items", getBillItemJsonParam(list, goodsList));
            }
            //增加计时段落
            string os_code = WebSystemManager.getDicValue(dic, "os_code");
            // Timing segments are sent only when os_code is "1". The "duanluo" key is then always
            // present, even as an empty list.
            if (os_code == "1")
            {
                resultDic.Add("os_code", os_code);
                List<Dictionary<string, object>> duanluo = new List<Dictionary<string, object>>();
                // Unlike the checkout_money list above, this list is looked up by the bill's v_no.
                List<bill_order_emp_time_rules> ruleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(dj.v_no);
                if (ruleList != null && ruleList.Count > 0)
                {
                    // Employees and rooms are loaded once for all segments. A null list becomes an
                    // empty one so the per-segment FirstOrDefault lookups still run.
                    List<emp_staff_info> empList = EmployeeManager.Instance.GetEmployeeInfoModelList();
                    if (empList == null)
                    {
                        empList = new List<emp_staff_info>();
                    }
                    List<base_room_Info> roomList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
                    if (roomList == null)
                    {
                        roomList = new List<base_room_Info>();
                    }
                    foreach (bill_order_emp_time_rules duanluoModel in ruleList)
                    {
                        Dictionary<string, object> dicduanluo = new Dictionary<string, object>();
                        dicduanluo.Add("op_pk", duanluoModel.i_operator_pk);
                        dicduanluo.Add("operator", duanluoModel.v_operator);
                        dicduanluo.Add("os_no", duanluoModel.v_dd_no);
                        // A segment whose employee is not found is dropped entirely, including the
                        // fields already added to its dictionary.
                        emp_staff_info empModel = empList.FirstOrDefault(e => e.pk == duanluoModel.i_emp_pk);
                        if (empModel == null)
                        {
                            continue;
                        }
                        dicduanluo.Add("emp_no", empModel.v_no);
                        dicduanluo.Add("emp_name", empModel.v_name);
                        dicduanluo.Add("jfgz_pk", duanluoModel.i_jfgz_pk);
                        dicduanluo.Add("rule_name", duanluoModel.v_jfgz_name);
                        // Segment money fields go through ConvertObjectToDecimal, while the bill's
                        // money fields above read .Value directly.
                        dicduanluo.Add("room_money", duanluoModel.f_room_money.ConvertObjectToDecimal().ToString("0.00"));
                        dicduanluo.Add("settle_money", duanluoModel.f_checkout_money.ConvertObjectToDecimal().ToString("0.00"));
                        dicduanluo.Add("fwf_money", duanluoModel.f_fwf_money.ConvertObjectToDecimal().ToString("0.00"));
                        dicduanluo.Add("jfsc", duanluoModel.i_jfsc);
                        dicduanluo.Add("ztjf", duanluoModel.i_ztjf);
                        dicduanluo.Add("ztjfsc", duanluoModel.i_ztsc);
                        if (duanluoModel.t_zanting_time.HasValue)
                        {
                            dicduanluo.Add("zanting_time", HttpRequestManager.DateTimeToLongTimeStamp(duanluoModel.t_zanting_time.Value));
                        }
                        dicduanluo.Add("fwf_ztsc", duanluoModel.i_fwf_ztsc);
                        if (duanluoModel.t_kaitai_time.HasValue)
                        {
                            dicduanluo.Add("kaitai_time", HttpRequestManager.DateTimeToLongTimeStamp(duanluoModel.t_kaitai_time.Value));
                        }
                        // room_no and room_name are left out of a segment whose room pk matches no
                        // room.
                        base_room_Info roomInfo = roomList.FirstOrDefault(r => r.pk == duanluoModel.i_room_pk);
                        if (roomInfo != null)
                        {
                            dicduanluo.Add("room_no", roomInfo.v_no);
                            dicduanluo.Add("room_name", roomInfo.v_name);
                        }
                        dicduanluo.Add("state", duanluoModel.i_state);
                        dicduanluo.Add("tipping_money", duanluoModel.f_tipping_money.ConvertObjectToDecimal().ToString("0.00"));
                        if (duanluoModel.t_create_time.HasValue)
                        {
                            dicduanluo.Add("create_time", HttpRequestManager.DateTimeToLongTimeStamp(duanluoModel.t_create_time.Value));
                        }
                        else
                        {
                            // A missing create time is replaced by the current time, so this value
                            // can differ between uploads of the same segment.
                            dicduanluo.Add("create_time", HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Now));
                        }
                        // A guid is generated and saved only once per segment, so later uploads
                        // send the same guid for it.
                        if (string.IsNullOrEmpty(duanluoModel.v_guid))
                        {
                            duanluoModel.v_guid = Guid.NewGuid().ToString();
                            BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(duanluoModel);
                        }
                        dicduanluo.Add("guid", duanluoModel.v_guid);
                        duanluo.Add(dicduanluo);
                    }
                }
                resultDic.Add("duanluo", duanluo);
            }

            // Serializes the payload, with nested dictionaries and lists, into the string that
            // UpdateOrderInfo checks for null.
            return JsonHelper.ToJson(resultDic);
        }

        /// <summary>
        /// 转换账单预存商品项目信息接口请求参数格式
        /// </summary>
        private static List<Dictionary<string, object>> getBillItemJsonParam(List<GarviTro.bill_prestore_item> list, List<GarviTro.base_goods_info> goodsList)
        {
            // Produces one dictionary per item, in list order, for items whose i_op_status is not
            // 0.
            List<Dictionary<string, object>> resultList = new List<Dictionary<string, object>>();
            foreach (GarviTro.bill_prestore_item item in list)
            {
                if (item.i_op_status == 0)
                {
                    continue;
                }
                Dictionary<string, object> dicItem = new Dictionary<string, object>();
                dicItem.Add("status", item.i_status);
                dicItem.Add("amount", item.f_amount.Value.ToString("0.00"));
                dicItem.Add("price", item.f_price.Value.ToString("0.00"));
                dicItem.Add("discount", item.i_discount);
                if (!string.IsNullOrEmpty(item.v_specs))
                {
                    dicItem.Add("specs", item.v_specs);
                }
                dicItem.Add("item_type_name", item.v_item_type_name);
                dicItem.Add("role", item.v_danwei_name);
                dicItem.Add("item_type_no", item.v_item_type_no);
                dicItem.Add("total_money", item.f_total_money.Value.ToString("0.00"));
                dicItem.Add("modify_price", item.f_modify_price.Value.ToString("0.00"));
                dicItem.Add("mark", item.v_mark);
                dicItem.Add("classify", item.i_item_classify);
                string item_name = item.v_item_name;
                if (item.i_item_list_type == "1")
                {
                    // Each prefix is built from v_item_name rather than item_name, so a status
                    // prefix replaces the set prefix. For example, list type "1" with status 1
                    // gives "[退]Name", not "[退][套]Name".
                    item_name = "[套]" + item.v_item_name;
                }
                if (item.i_status == 1)
                {
                    item_name = "[退]" + item.v_item_name;
                }
                else if (item.i_status == 2)
                {
                    item_name = "[赠]" + item.v_item_name;
                }
                dicItem.Add("item_name", item_name);
                dicItem.Add("item_no", item.v_item_no);
                dicItem.Add("item_hand_no", item.v_hand_no);
                // The package is the item in the same list whose dishes_key equals this item's
                // relevance_key and whose classify is 2. package_no and package_name appear only
                // when both that item and its package data are found.
                GarviTro.bill_prestore_item packageItem = list.FirstOrDefault(j => j.v_dishes_key == item.v_relevance_key && j.i_item_classify == 2);
                if (packageItem != null)
                {
                    GarviTro.sale_package_data p = MarketingProgramManager.Instance.GetPackageDataModel(packageItem.i_item_pk.Value);
                    if (p != null)
                    {
                        dicItem.Add("package_no", p.v_no.ToString());
                        dicItem.Add("package_name", p.v_name.ToString());
                    }
                }
                dicItem.Add("relevance_key", item.v_relevance_key);
                // jf_no is always sent as an empty string.
                dicItem.Add("jf_no", "");
                dicItem.Add("f_member_price", item.f_member_price.Value.ToString("0.00"));
                dicItem.Add("salesman_name", item.v_salesman_name);
                dicItem.Add("salesman_no", item.v_salesman_no);
                dicItem.Add("op_pk", item.i_operator_pk);
                dicItem.Add("operator", item.v_operator_name);
                dicItem.Add("left_no", item.v_specify_guest_no);
                dicItem.Add("dishes_key", item.v_dishes_key);
                if (!string.IsNullOrEmpty(item.v_specify_guest_name))
                {
                    // TrimEnd writes back to the item object, so anyone else holding this list
                    // sees the trimmed name. For example, "A,B," becomes "A,B".
                    item.v_specify_guest_name = item.v_specify_guest_name.TrimEnd(',');
                }
                dicItem.Add("left_name", item.v_specify_guest_name);
                dicItem.Add("unspecify_no", item.v_no_specify_guest_no);
                if (!string.IsNullOrEmpty(item.v_no_specify_guest_name))
                {
                    item.v_no_specify_guest_name = item.v_no_specify_guest_name.TrimEnd(',');
                }
                dicItem.Add("unspecify_name", item.v_no_specify_guest_name);
                dicItem.Add("overtime_no", item.v_overtime_no);
                if (!string.IsNullOrEmpty(item.v_overtime_name))
                {
                    item.v_overtime_name = item.v_overtime_name.TrimEnd(',');
                }
                dicItem.Add("overtime_name", item.v_overtime_name);
                dicItem.Add("call_clock_no", item.v_call_clock_no);
                if (!string.IsNullOrEmpty(item.v_call_clock_name))
                {
                    item.v_call_clock_name = item.v_call_clock_name.TrimEnd(',');
                }
                dicItem.Add("call_clock_name", item.v_call_clock_name);
                dicItem.Add("select_clock_no", item.v_select_clock_no);
                if (!string.IsNullOrEmpty(item.v_select_clock_name))
                {
                    item.v_select_clock_name = item.v_select_clock_name.TrimEnd(',');
                }
                dicItem.Add("select_clock_name", item.v_select_clock_name);
                dicItem.Add("addbell_clock_no", item.v_addbell_clock_no);
                if (!string.IsNullOrEmpty(item.v_addbell_clock_name))
                {
                    item.v_addbell_clock_name = item.v_addbell_clock_name.TrimEnd(',');
                }
                dicItem.Add("addbell_clock_name", item.v_addbell_clock_name);
                dicItem.Add("order_no", item.v_order_no);
                dicItem.Add("deposit_price", item.f_return_amount);
                dicItem.Add("service_duration", item.i_service_duration);
                // An item without an order time is stamped with the current time.
                if (item.t_place_order_time != null)
                {
                    dicItem.Add("operation_time", HttpRequestManager.DateTimeToLongTimeStamp(item.t_place_order_time.Value));
                }
                else
                {
                    dicItem.Add("operation_time", HttpRequestManager.DateTimeToLongTimeStamp(DateTime.Now));
                }
                dicItem.Add("profit_money", item.f_salesman_money);
                dicItem.Add("add_clock_flag", item.i_add_clock_flag);
                dicItem.Add("item_pay_status", item.i_pay_status);
                if (item.i_item_classify == 1)
                {
                    // cost_money is sent only for items of classify 1 whose pk matches a loaded
                    // goods record.
                    GarviTro.base_goods_info goods = goodsList.FirstOrDefault(g => g.pk == item.i_item_pk);
                    if (goods != null)
                    {
                        dicItem.Add("cost_money", goods.f_purchase_price.Value.ToString("0.00"));
                    }
                }
                // Items with i_passage_gate_item 1 are sent as item_type "2"; all others use their
                // list type.
                if (item.i_passage_gate_item == 1)
                {
                    dicItem.Add("item_type", "2");
                }
                else
                {
                    dicItem.Add("item_type", item.i_item_list_type);
                }
                resultList.Add(dicItem);
            }
            return resultList;
        }


    }
}

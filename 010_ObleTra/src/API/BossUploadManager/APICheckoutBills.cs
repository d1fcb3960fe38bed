/*
 * Builds a checkout report for one bill and sends it to a remote API by HTTP POST. CheckoutBills
 * is the entry point: it takes a queued web_sjscjl record and asks getJsonParam for a JSON body.
 * getJsonParam reads the bill number, shift id and operator from the record's v_info JSON, then
 * loads the shift, order items, payments, checkout totals, order data, room and hand records
 * through the business managers. post sends that body, logs the request and response, and reports
 * back to CheckoutBills only whether the reply was empty. Any exception along this path is caught
 * and logged in CheckoutBills, so callers never see it thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.PointManagement;
using GarviTro.BLL.BossManagerment;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// 过账类
    /// </summary>
    public class APICheckoutBills
    {
        /// <summary>
        /// 过账处理
        /// </summary>
        /// <param name="jlModel">断网续传过账单据</param>
        /// <param name="isEnptyRes">Boss返回的数据是否为空</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckoutBills(web_sjscjl jlModel, out bool  isEnptyRes)
        {
            // isEnptyRes is true only when post got a reply that parsed to a null or empty
            // dictionary; a null record, a null body, an exception or any non-empty reply all
            // leave it false.
            if (jlModel == null)
            {
                isEnptyRes = false;
                return;
            }

            try
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = jlModel;
                // getJsonParam reads many nullable fields through .Value and takes a
                // four-character substring of the bill number, so a missing value or a short bill
                // number throws here and ends in the catch below with isEnptyRes false.
                param.jsonParam = getJsonParam(jlModel);
                bool resBool = false;
                // post is skipped when no body was built, and resBool keeps its false default.
                if (param.jsonParam != null)
                {
                    post(param, out resBool);
                }
                isEnptyRes = resBool;
            }
            catch (System.Exception ex)
            {
                // The exception is logged by message only and not rethrown, so the caller learns
                // of the failure only through the false flag.
                isEnptyRes = false;
                LogHelper.WriteDebugLog(typeof(APICheckoutBills), "APICheckoutBills方法执行异常" + ex.Message);
            }
        }

        #region 请求过账处理
        /// <summary>
        /// 发送过账请求
        /// </summary>
        /// <param name="o">请求参数</param>
        /// <param name="s">Boss返回的数据是否为空</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void post(object o,out bool s)
        {
            // s starts false and is set to true only on the empty-reply path, so a reply with code
            // "0" and a reply with an error code both report false.
            s = false;
            // o is cast back to HttpRequestParam here and below, so passing any other type throws
            // InvalidCastException.
            string jsonParam = ((HttpRequestParam)o).jsonParam;
            // The endpoint is the configured protocol and address from WebSystemManager with the
            // fixed path /api/checkoutBills appended.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/checkoutBills";
            LogHelper.WriteDebugLog(typeof(APICheckoutBills), "【同步Boss数据上传】" + url + "|报文内容:" + jsonParam);

            // The whole HttpRequestParam is passed, not just the JSON body, so the request helper
            // also has the source record.
            string result = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, url);
            LogHelper.WriteDebugLog(typeof(APICheckoutBills), "【同步Boss数据上传】" + url + "|返回内容:" + result);

            #region 数据处理
            Dictionary<string, object> result_dict = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A reply that does not parse to a dictionary, or parses to one with no keys, is
            // treated as an empty reply and stops here before parseResponseData is called.
            if (result_dict == null || result_dict.Count == 0)
            {
                s = true;
                return;
            }

            // The full reply is handed to parseResponseData before the code is checked, so it runs
            // for success and error codes alike.
            WebSystemManager.Instance.parseResponseData(result, (HttpRequestParam)o);
            string code = WebSystemManager.getDicValue(result_dict, "code");
            // Code "0" returns without further logging; any other code falls through and is logged
            // together with the msg field.
            if (code == "0")
            {
                return;
            }
            string msg = WebSystemManager.getDicValue(result_dict, "msg");
            LogHelper.WriteDebugLog(typeof(APICheckoutBills), "【过账处理】返回状态:" + code + "，验证校验Boss返回的提示信息:" + msg);
            #endregion
        }
        #endregion

        #region 数据组合生成json格式
        /// <summary>
        /// Turns one queued record into the request envelope: scode, timestamp and messageId at the
        /// top, and a data object holding shiftInfo, billlist, paylist and billinfo. Every section
        /// is added even when empty, so the receiver always gets the four keys.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string getJsonParam(object o)
        {
            var jlModel = (web_sjscjl)o;
            // v_info holds the JSON from which shiftId, billNo, operatorName and operatorNo are
            // read below; all bill lookups key on the billNo found here.
            Dictionary<string, object> json_dict = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(jlModel.v_info);

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("scode", WebSystemManager.Instance.getScode());
            // The timestamp comes from the record's own t_create_time, not the current clock, so a
            // record sent late still carries the time it was created.
            dic.Add("timestamp", QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(jlModel.t_create_time, true).ToString());
            dic.Add("messageId", WebSystemManager.getMsgId(BossManager.Instance.getMessageID()));

            Dictionary<string, object> data = new Dictionary<string, object>();

            #region 班次信息
            Dictionary<string, object> shiftDic = new Dictionary<string, object>();
            // With no shiftId, or no shift found for it, shiftInfo is sent as an empty object.
            string shiftId = WebSystemManager.getDicValue(json_dict, "shiftId");
            if (!string.IsNullOrEmpty(shiftId))
            {
                // The shiftId text is converted to an int before the lookup; the key sent is the
                // shift's own pk.
                emp_shift shiftModel = ShiftManager.Instance.GetShiftModelJBPk(GarviTro.Common.DataExtensions.ConvertStringToInt(shiftId));
                if (shiftModel != null)
                {
                    shiftDic.Add("shiftId", shiftModel.pk);
                    shiftDic.Add("shiftName", shiftModel.v_jiaoban_name);
                    shiftDic.Add("account", shiftModel.v_account);
                }
            }
            data.Add("shiftInfo", shiftDic);
            #endregion

            #region 商品列表
            List<Dictionary<string, object>> itemList = new List<Dictionary<string, object>>();
            string billNo = WebSystemManager.getDicValue(json_dict, "billNo");
            if (!string.IsNullOrEmpty(billNo))
            {
                List<bill_order_item> listItems = BillsManager.Instance.GetBillOrderItemModelList(billNo);
                if (listItems != null && listItems.Count > 0)
                {
                    //商品类型
                    List<base_goods_type> goodsTypeModels = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList();
                    //业绩记录
                    List<emp_commission_record> commission_records = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(billNo);
                    // An empty list replaces a null result so the FirstOrDefault lookup inside the
                    // loop below can run without a null check.
                    if (commission_records == null || commission_records.Count == 0)
                    {
                        commission_records = new List<emp_commission_record>();
                    }

                    // Each item dictionary is filled step by step, and a continue part-way through
                    // drops the whole row, including the fields already added; only rows that
                    // reach itemList.Add appear in billlist.
                    foreach (bill_order_item listItem in listItems)
                    {
                        Dictionary<string, object> item = new Dictionary<string, object>();
                        item.Add("num", listItem.f_amount.Value.ToString("0.00"));//数量
                        // num and optime are read before any skip check, so a row with a null
                        // amount or operator time throws even if it would later be skipped.
                        item.Add("optime", QuaviNex.Common.ToolsFunction.timeToTimeStamp(listItem.t_order_operator_time.Value));//操作时间
                        item.Add("billNo", listItem.v_bill_no);

                        // Rows with no goods pk, a zero pk, or an empty goods number or name are
                        // left out of the report.
                        if (listItem.i_goods_pk == 0 || !listItem.i_goods_pk.HasValue || string.IsNullOrEmpty(listItem.v_goods_no) || string.IsNullOrEmpty(listItem.v_goods_name))
                        {
                            continue;
                        }
                        // If the goods type list is empty every row is dropped, including rows of
                        // list type 1 that do not need a type lookup.
                        if (goodsTypeModels == null || goodsTypeModels.Count == 0)
                        {
                            continue;
                        }

                        // Rows with i_item_list_type 1 use their own v_type_name and get no
                        // typeNo; other rows must find a goods type by i_type_pk or they are
                        // dropped.
                        if (listItem.i_item_list_type != 1)
                        {
                            base_goods_type goodsType = goodsTypeModels.FirstOrDefault(c => c.pk == listItem.i_type_pk);
                            if (goodsType == null)
                            {
                                continue;
                            }
                            item.Add("typeName", goodsType.v_name);//商品类型
                            item.Add("typeNo", goodsType.v_no);
                        }
                        else
                        {
                            item.Add("typeName", listItem.v_type_name);
                        }
                        item.Add("unitName", listItem.v_unit_name);

                        // Rows without t_create_time are dropped at this point, after type and
                        // unit fields were already added to the discarded dictionary.
                        if (!listItem.t_create_time.HasValue)
                        {
                            continue;
                        }
                        item.Add("createTime", HttpRequestManager.DateTimeToLongTimeStamp(listItem.t_create_time.Value));//生成时间
                        item.Add("memberPrice", listItem.f_member_price.Value.ToString("0.00"));
                        item.Add("modifyPrice", listItem.f_modify_price.Value.ToString("0.00"));

                        // Status 1 prefixes the name with "(赠)"; status 2 prefixes "(退)" unless
                        // the name already contains it, so "可乐" becomes "(退)可乐" but "(退)可乐" is not
                        // doubled.
                        if (listItem.i_status == 1)
                        {
                            item.Add("name", "(赠)" + listItem.v_goods_name);
                        }
                        else if (listItem.i_status == 2)
                        {
                            if (!listItem.v_goods_name.Contains("(退)"))
                            {
                                item.Add("name", "(退)" + listItem.v_goods_name);
                            }
                            else
                            {
                                item.Add("name", listItem.v_goods_name);
                            }
                        }
                        else
                        {
                            item.Add("name", listItem.v_goods_name);//商品名称
                        }
                        item.Add("no", listItem.v_goods_no);//商品编号
                        item.Add("price", listItem.f_price.Value.ToString("0.00"));
                        if (!string.IsNullOrEmpty(listItem.v_specs))
                        {
                            item.Add("specs", listItem.v_specs);//多规格菜品
                        }
                        item.Add("v_hand_no", listItem.v_hand_no);//手牌号
                        item.Add("status", listItem.i_status.ToString());

                        // goodstype is "0" or "1" for those i_goods_type values; any other value,
                        // including null, is sent as "2".
                        if (listItem.i_goods_type == 0)
                        {
                            item.Add("goodstype", "0");
                        }
                        else if (listItem.i_goods_type == 1)
                        {
                            item.Add("goodstype", "1");
                        }
                        else
                        {
                            sale_package_data packageData = MarketingProgramManager.Instance.GetPackageDataModel(listItem.i_goods_pk.Value);
                            if (packageData != null)
                            {
                                item.Add("goodstype", "2");
                            }
                            else
                            {
                                item.Add("goodstype", "2");
                            }
                        }

                        // Rows of list type 2 point at a parent row whose v_guid equals their
                        // v_relevance_key; the parent is looked up among this bill's items only,
                        // and if none matches the parent fields are omitted.
                        if (listItem.i_item_list_type == 2)
                        {
                            bill_order_item parentItem = listItems.FirstOrDefault(a => a.v_guid == listItem.v_relevance_key);
                            if (parentItem != null)
                            {
                                item.Add("parentGoodsNo", parentItem.v_goods_no);
                                item.Add("parentGoodsName", parentItem.v_goods_name);
                            }
                        }

                        item.Add("totalMoney", listItem.f_total_money.Value.ToString("0.00"));
                        item.Add("discount", listItem.i_discount.ToString());//折扣
                        // Only a name that is exactly "临时菜" is flagged; a prefixed name such as
                        // "(赠)临时菜" in the source data would not match.
                        if (listItem.v_goods_name != null && listItem.v_goods_name.Equals("临时菜"))
                        {
                            item.Add("isTempGoods", "临时菜");
                        }
                        // discountMoney is the amount taken off the list price: with i_discount
                        // 80, amount 2 and price 15.00, the rate is 0.2 and the result is 2 × 0.2
                        // × 15.00 = 6.00. A null discount fails both comparisons, and 100 or more
                        // means no discount, so the key is left out.
                        if (listItem.i_discount < 100 && listItem.i_discount >= 0)
                        {
                            // The division is done in double and then converted, so the rate
                            // carries binary rounding until the decimal.Round that follows, which
                            // rounds to two places.
                            decimal discountRate = (decimal)((100 - listItem.i_discount) / 100d).Value;
                            decimal discountMoney = decimal.Round((listItem.f_amount * (discountRate * listItem.f_price)).Value, 2);
                            item.Add("discountMoney", discountMoney.ToString("0.00"));
                        }

                        // Staff fields come from the first commission record with operation type 3
                        // whose v_guid matches this row; rows without one get no staffName or
                        // staffNo.
                        emp_commission_record commissionRecord = commission_records.FirstOrDefault(r => r.i_operation_type == 3 && r.v_guid == listItem.v_guid);
                        if (commissionRecord != null)
                        {
                            item.Add("staffName", commissionRecord.v_staff_name);
                            item.Add("staffNo", commissionRecord.v_staff_no);
                        }

                        item.Add("guid", listItem.v_guid);
                        item.Add("relevancekey", listItem.v_relevance_key);
                        item.Add("commission_staff_name", listItem.v_commission_staff_name);//服务员姓名
                        item.Add("operatorTime", HttpRequestManager.DateTimeToLongTimeStamp(listItem.t_order_operator_time.Value));
                        item.Add("ordertype", listItem.i_order_item_type);
                        item.Add("orderNo", listItem.v_order_no);
                        item.Add("purchasePrice", listItem.f_purchase_price.Value.ToString("0.00"));
                        // The operator name and number come from the queued record, not the item,
                        // so every row in the bill carries the same operator.
                        if (!string.IsNullOrEmpty(WebSystemManager.getDicValue(json_dict, "operatorName")))
                        {
                            item.Add("operator", WebSystemManager.getDicValue(json_dict, "operatorName"));//操作员
                        }
                        if (!string.IsNullOrEmpty(WebSystemManager.getDicValue(json_dict, "operatorNo")))
                        {
                            item.Add("operatorId", WebSystemManager.getDicValue(json_dict, "operatorNo"));
                        }
                        item.Add("remark", listItem.v_mark);
                        itemList.Add(item);
                    }
                }
            }
            data.Add("billlist", itemList);
            #endregion

            #region 支付信息
            List<Dictionary<string, object>> payList = new List<Dictionary<string, object>>();
            // Payments are looked up by the same billNo even when v_info had none; the result
            // decides whether paylist has entries.
            List<bill_payment> payments = BillsManager.Instance.GetBillPaymentModelList(billNo);
            List<base_cashier_way> cashierWays = CashierWayManager.Instance.GetCashierWayModelList();
            if (payments != null && payments.Count > 0)
            {
                foreach (bill_payment payment in payments)
                {
                    Dictionary<string, object> dt = new Dictionary<string, object>();
                    dt.Add("billNo", billNo);
                    dt.Add("name", payment.v_cashierway_name);
                    // When the cashier way is unknown locally, its pk is sent as the "no" value
                    // instead of a cashier way number.
                    base_cashier_way cashierWay = cashierWays.FirstOrDefault(c => c.pk == payment.i_cashierway_pk);
                    if (cashierWay != null)
                    {
                        dt.Add("no", cashierWay.v_no);
                    }
                    else
                    {
                        dt.Add("no", payment.i_cashierway_pk.ToString());
                    }
                    if (!string.IsNullOrEmpty(payment.v_member_no))
                    {
                        dt.Add("memberNo", payment.v_member_no);
                    }
                    if (!string.IsNullOrEmpty(payment.v_member_name))
                    {
                        dt.Add("memberName", payment.v_member_name);
                    }
                    dt.Add("payType", payment.v_zhifu_type);
                    dt.Add("zsMoney", payment.f_mem_zs_money.Value.ToString("0.00"));
                    dt.Add("scMoney", payment.f_mem_sc_money.Value.ToString("0.00"));
                    dt.Add("receivableMoney", payment.f_should_income_money.Value.ToString("0.00"));
                    dt.Add("actualMoney", payment.f_realized_income_money.Value.ToString("0.00"));
                    dt.Add("changeMoney", payment.f_change_money.Value.ToString("0.00"));
                    dt.Add("djqMoney", payment.f_djq_ss_money.Value.ToString("0.00"));
                    dt.Add("djqDeductMoney", payment.f_djq_dikou_money.Value.ToString("0.00"));
                    dt.Add("amount", payment.f_amount.Value.ToString("0.00"));
                    if (!string.IsNullOrEmpty(payment.v_ticket_no))
                    {
                        dt.Add("ticketNo", payment.v_ticket_no);
                    }
                    if (!string.IsNullOrEmpty(payment.v_ticket_name))
                    {
                        dt.Add("ticketName", payment.v_ticket_name);
                    }
                    dt.Add("tradeNo", payment.v_trade_no);
                    dt.Add("createTime", HttpRequestManager.DateTimeToLongTimeStamp(payment.t_time));
                    dt.Add("operator", payment.v_operator_name);
                    dt.Add("operatorId", payment.i_operator_pk.ToString());

                    #region 会员消费及积分
                    // For member payments the bill's consumption record, if found, supplies the
                    // stored and gift money and the points.
                    if (!string.IsNullOrEmpty(payment.v_member_no))
                    {
                        mem_consumption consumption = MemberProfileManager.Instance.GetConsumptionModel(billNo, payment.v_member_no);
                        if (consumption != null)
                        {
                            // scMoney and zsMoney were already added above, so these branches
                            // overwrite the payment's figures with the consumption figures rather
                            // than adding new keys.
                            if (!dt.ContainsKey("scMoney"))
                            {
                                dt.Add("scMoney", consumption.f_sc_money.Value.ToString("0.00"));
                            }
                            else
                            {
                                dt["scMoney"] = consumption.f_sc_money.Value.ToString("0.00");
                            }
                            if (!dt.ContainsKey("zsMoney"))
                            {
                                dt.Add("zsMoney", consumption.f_zs_money.Value.ToString("0.00"));
                            }
                            else
                            {
                                dt["zsMoney"] = consumption.f_zs_money.Value.ToString("0.00");
                            }
                            dt.Add("integral", consumption.f_jifen.Value.ToString("0.00"));
                            // The points record is found by the consumption's v_dd_no, not by the
                            // bill number; integralKind is sent only when one exists.
                            mem_integral integral = IntegralManager.Instance.GetIntegralModel(consumption.v_dd_no);
                            if (integral != null)
                            {
                                dt.Add("integralKind", integral.i_kind);
                            }
                        }
                    }
                    #endregion

                    payList.Add(dt);
                }
            }
            data.Add("paylist", payList);
            #endregion

            #region 账单信息
            // Without a checkout record billinfo is sent as an empty object, and order, room and
            // hand details are skipped as well.
            Dictionary<string, object> billDic = new Dictionary<string, object>();
            bill_checkout_info checkoutInfo = BillsManager.Instance.GetBillCheckoutInfoModel(billNo);
            if (checkoutInfo != null)
            {
                bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(billNo);
                billDic.Add("discount", checkoutInfo.i_discount.ToString());
                billDic.Add("billNo", billNo);
                billDic.Add("actualMoney", checkoutInfo.f_actual_income_money.Value.ToString("0.00"));
                billDic.Add("receivableMoney", checkoutInfo.f_receivable_money.Value.ToString("0.00"));
                billDic.Add("concessionsMoney", checkoutInfo.f_concessions_money.Value.ToString("0.00"));
                billDic.Add("fixedDiscount", checkoutInfo.f_fixed_discount.Value.ToString("0.00"));
                billDic.Add("serviceMoney", checkoutInfo.f_service_money.Value.ToString("0.00"));
                billDic.Add("changeMoney", checkoutInfo.f_change_money.Value.ToString("0.00"));
                billDic.Add("discountMoney", checkoutInfo.f_discount_money.Value.ToString("0.00"));
                billDic.Add("freeBillMoney", checkoutInfo.f_free_bill_money.Value.ToString("0.00"));
                billDic.Add("giveMoney", checkoutInfo.f_give_money.Value.ToString("0.00"));
                billDic.Add("molingMoney", checkoutInfo.f_moling_money.Value.ToString("0.00"));
                billDic.Add("dxcMoney", checkoutInfo.f_dxc_money.Value.ToString("0.00"));
                // otherMoney and couponMoney are always sent as fixed "0.00".
                billDic.Add("otherMoney", "0.00");
                billDic.Add("couponMoney", "0.00");
                billDic.Add("yhqDiscount", checkoutInfo.f_yhq_discount_money.Value.ToString("0.00"));
                billDic.Add("roomYhMoney", checkoutInfo.f_room_yh_money.Value.ToString("0.00"));
                billDic.Add("operatorName", checkoutInfo.v_operator_name);
                // operatorNo again comes from the queued record, while operatorName comes from the
                // checkout record.
                if (!string.IsNullOrEmpty(WebSystemManager.getDicValue(json_dict, "operatorNo")))
                {
                    billDic.Add("operatorNo", WebSystemManager.getDicValue(json_dict, "operatorNo"));
                }
                billDic.Add("roomConcessions", checkoutInfo.v_concessions_info);
                billDic.Add("createTime", HttpRequestManager.DateTimeToLongTimeStamp(checkoutInfo.t_create_time.Value));

                // The order-data fields, room, short bill number, hand and status keys are sent
                // only when order data exists for the bill.
                if (orderData != null)
                {
                    billDic.Add("itemsMoney", orderData.f_items_money.Value.ToString("0.00"));
                    billDic.Add("roomMoney", orderData.f_room_money.Value.ToString("0.00"));
                    billDic.Add("fwfMoney", orderData.f_fwf_money.Value.ToString("0.00"));
                    billDic.Add("checkoutRoomMoney", checkoutInfo.f_checkout_room_money.Value.ToString("0.00"));
                    billDic.Add("checkoutFwfMoney", checkoutInfo.f_checkout_fwf_money.Value.ToString("0.00"));
                    // ktRoomTotalMoney adds f_kt_room_money and f_jm_kt_room_money, so 100.00 and
                    // 20.00 give "120.00"; if either is null the sum is null and .Value throws.
                    billDic.Add("ktRoomTotalMoney", (orderData.f_kt_room_money + orderData.f_jm_kt_room_money).Value.ToString("0.00"));
                    billDic.Add("ktRoomMoney", orderData.f_kt_room_money.Value.ToString("0.00"));
                    billDic.Add("jfsc", orderData.i_jfsc);
                    billDic.Add("ztjfsc", orderData.i_ztjfsc);
                    billDic.Add("memo", "");

                    #region 房台信息
                    List<base_room_Info> roomInfos = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
                    // A matching room sets billType to "0" along with the room number, name and
                    // zdxf money.
                    base_room_Info roomInfo = roomInfos.Where(r => r.pk == orderData.i_room_pk).FirstOrDefault();
                    if (roomInfo != null)
                    {
                        billDic.Add("billType", "0");
                        billDic.Add("roomNo", roomInfo.v_no);
                        billDic.Add("roomName", roomInfo.v_name);
                        billDic.Add("zdxfMoney", roomInfo.f_zdxf_money.Value.ToString("0.00"));
                    }
                    #endregion

                    // shortBillNo is the last four characters of billNo, so "AB123456" gives
                    // "3456"; a bill number shorter than four characters throws.
                    billDic.Add("shortBillNo", billNo.Substring(billNo.Length - 4, 4));

                    #region 手牌信息
                    // A hand number overrides the room: billType becomes "1" whether or not a room
                    // was found, so billType is "0" for room only, "1" when a hand is set, and
                    // absent when neither applies.
                    if (!string.IsNullOrEmpty(orderData.v_hand_no))
                    {
                        billDic.Add("handNo", orderData.v_hand_no);
                        base_hand_info handInfo = HandManager.Instance.GetHandInfoModelByNo(orderData.v_hand_no);
                        if (handInfo != null)
                        {
                            billDic.Add("handName", handInfo.v_name);
                        }
                        if (!billDic.ContainsKey("billType"))
                        {
                            billDic.Add("billType", "1");
                        }
                        else
                        {
                            billDic["billType"] = "1";
                        }
                    }
                    #endregion

                    billDic.Add("recheckout", orderData.i_recheckout.ToString());
                    billDic.Add("people", orderData.i_people.ToString());
                    // Only order status 3 adds isCancel "1"; for other statuses the key is absent
                    // rather than "0".
                    if (orderData.i_status == 3)
                    {
                        billDic.Add("isCancel", "1");
                    }
                }
            }
            data.Add("billinfo", billDic);
            #endregion

            dic.Add("data", data);

            // The assembled dictionary is serialized as the request body that CheckoutBills stores
            // in jsonParam for post.
            return QuaviNex.Common.JsonHelper.ToJson(dic);
        }
        #endregion
    }
}

/*
 * Builds a JSON payload of payment rows for the bills named in an upload record and posts it to a
 * remote payments endpoint. UpdatePaymentInfo is the entry point. It asks initPaymentJsonParam to
 * read bill numbers from the record's v_info JSON, load each bill's payment rows and enrich them
 * with cashier way code, member consumption, integral kind and shift data. The rows are then
 * serialized together with a message id and create time. If the payment rows cannot be loaded, the
 * upload record is deleted instead of sent; otherwise sendZenrarenPaymentApi posts the payload and
 * hands the reply to WebSystemManager.parseResponseData.
 */
using System.Collections.Generic;
using System.Linq;
using ObleTra.EvsaNo;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// 支付通道
    /// </summary>
    public class ApiUpdatePaymentInfo
    {
        public static void UpdatePaymentInfo(GarviTro.web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is built, sent or deleted.
            if (null == jlModel)
            {
                return;
            }
            Common.HttpRequestParam o = new Common.HttpRequestParam();
            // 1. 解析jsonString
            // 2. 组装数据
            string jsonParam = initPaymentJsonParam(jlModel);
            // A null payload only comes from GetBillPaymentModelList returning null; the upload
            // record is then deleted and no request is made. An empty list is not null and still
            // produces a payload with an empty paylist.
            if (null == jsonParam)
            {
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }
            // 3. 调用HttpRequestParam
            o.jsonParam = jsonParam;
            // The record travels in the request object with the JSON, and the same object is
            // passed to parseResponseData once a reply arrives.
            o.jlModel = jlModel;
            sendZenrarenPaymentApi(o);
        }

        /// <summary>
        /// 支付
        /// </summary>
        private static void sendZenrarenPaymentApi(ObleTra.Common.HttpRequestParam o)
        {
            string jsonParam = o.jsonParam;
            // The endpoint is the configured protocol, then the configured address, then the fixed
            // payments path.
            string url = string.Concat(ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, "/cb_api/payment/paymentsinfo");
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(ApiUpdatePaymentInfo), "[" + url + "]上传消费信息请求" + jsonParam);
            string response = ObleTra.Common.HttpRequestManager.HttpPostRequest(o, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(ApiUpdatePaymentInfo), "[" + url + "] 服务器返回" + response);

            Dictionary<string, object> responseDic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(response);
            // A reply that deserializes to null or to an empty dictionary stops here, so
            // parseResponseData is not called for it.
            if (null == responseDic || responseDic.Count == 0)
            {
                return;
            }
            WebSystemManager.Instance.parseResponseData(response, o);
            string rvalue = WebSystemManager.getDicValue(responseDic, "rvalue");
            // An rvalue of "200" is treated as success. Any other value is only logged with rdesc,
            // and parseResponseData has already run on that reply.
            if (rvalue == "200")
            {
                return;
            }
            string rdesc = WebSystemManager.getDicValue(responseDic, "rdesc");
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(ApiUpdatePaymentInfo), "上传消费信息返回数据" + rvalue + " " + rdesc);
        }

        /// <summary>
        /// 支付
        /// </summary>
        private static string initPaymentJsonParam(object o)
        {
            #region 构建待支付数据
            // The argument must be a web_sjscjl; any other type makes this cast throw.
            GarviTro.web_sjscjl recordModel = (GarviTro.web_sjscjl)o;

            // v_info holds JSON whose bill_nos string is passed whole to the payment lookup and
            // echoed as the top-level bill_no.
            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(recordModel.v_info);
            string bill_nos = WebSystemManager.getDicValue(dic, "bill_nos");

            List<GarviTro.bill_payment> paymentModels = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillPaymentModelList(bill_nos);
            if (paymentModels == null)
            {
                return null;
            }

            List<GarviTro.base_cashier_way> wayModels = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelList();

            List<System.Collections.Generic.Dictionary<string, string>> paylist = new List<System.Collections.Generic.Dictionary<string, string>>();
            GarviTro.emp_shift shiftModel = null;
            // ledger_o is optional. When present it is converted to an int to find a shift, and
            // that shift's number and name are copied into every payment entry.
            string ledger_o = WebSystemManager.getDicValue(dic, "ledger_o");
            if (!string.IsNullOrEmpty(ledger_o))
            {
                shiftModel = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.GetShiftModelJBPk(GarviTro.Common.DataExtensions.ConvertStringToInt(ledger_o));
            }
            foreach (GarviTro.bill_payment item in paymentModels)
            {
                System.Collections.Generic.Dictionary<string, string> paymentDic = new Dictionary<string, string>();
                paymentDic.Add("bill_no", item.v_bill_no);
                paymentDic.Add("cashierway_name", item.v_cashierway_name);
                // When no cashier way matches, cashierway_no falls back to the raw key as text;
                // for example, key 7 with no match sends "7".
                GarviTro.base_cashier_way wayModel = wayModels.FirstOrDefault(o2 => o2.pk == item.i_cashierway_pk);
                paymentDic.Add("cashierway_no", (null != wayModel) ? wayModel.v_no : item.i_cashierway_pk.ToString());
                paymentDic.Add("member_no", item.v_member_no);
                paymentDic.Add("member_name", item.v_member_name);
                paymentDic.Add("zhifu_type", item.v_zhifu_type);
                // Each amount here is read with .Value, so every one must be non-null on each
                // payment row. All amounts are formatted with the shared Decimal_Format.
                paymentDic.Add("zs_money", item.f_mem_zs_money.Value.ToString(WebSystemManager.Decimal_Format));
                paymentDic.Add("sc_money", item.f_mem_sc_money.Value.ToString(WebSystemManager.Decimal_Format));
                paymentDic.Add("should_income_money", item.f_should_income_money.Value.ToString(WebSystemManager.Decimal_Format));
                paymentDic.Add("realized_income_money", item.f_realized_income_money.Value.ToString(WebSystemManager.Decimal_Format));
                paymentDic.Add("change_money", item.f_change_money.Value.ToString(WebSystemManager.Decimal_Format));
                paymentDic.Add("djq_ss_money", item.f_djq_ss_money.Value.ToString(WebSystemManager.Decimal_Format));
                paymentDic.Add("djq_dikou_money", item.f_djq_dikou_money.Value.ToString(WebSystemManager.Decimal_Format));

                // For a member payment with a matching consumption record, the consumption's
                // sc_money and zs_money replace the values taken from the payment row, and its
                // f_jifen is added.
                if (!string.IsNullOrEmpty(item.v_member_no))
                {
                    GarviTro.mem_consumption memConsModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetConsumptionModel(item.v_bill_no, item.v_member_no);
                    if (null != memConsModel)
                    {
                        if (!paymentDic.ContainsKey("sc_money"))
                        {
                            paymentDic.Add("sc_money", memConsModel.f_sc_money.Value.ToString(WebSystemManager.Decimal_Format));
                        }
                        else
                        {
                            paymentDic["sc_money"] = memConsModel.f_sc_money.Value.ToString(WebSystemManager.Decimal_Format);
                        }
                        if (!paymentDic.ContainsKey("zs_money"))
                        {
                            paymentDic.Add("zs_money", memConsModel.f_zs_money.Value.ToString(WebSystemManager.Decimal_Format));
                        }
                        else
                        {
                            paymentDic["zs_money"] = memConsModel.f_zs_money.Value.ToString(WebSystemManager.Decimal_Format);
                        }
                        paymentDic.Add("f_jifen", memConsModel.f_jifen.Value.ToString(WebSystemManager.Decimal_Format));

                        // kind is added only when an integral record exists for the consumption's
                        // v_dd_no; otherwise the key is absent.
                        GarviTro.mem_integral integralModel = GarviTro.BLL.PointManagement.IntegralManager.Instance.GetIntegralModel(memConsModel.v_dd_no);
                        if (null != integralModel)
                        {
                            paymentDic.Add("kind", integralModel.i_kind.ToString());
                        }
                    }
                }

                paymentDic.Add("f_amount", item.f_amount.Value.ToString(WebSystemManager.Decimal_Format));
                // The ticket fields are added only when non-empty, so a payment without a ticket
                // has no ticket_no or ticket_name key at all.
                if (!string.IsNullOrEmpty(item.v_ticket_no))
                {
                    paymentDic.Add("ticket_no", item.v_ticket_no);
                }
                if (!string.IsNullOrEmpty(item.v_ticket_name))
                {
                    paymentDic.Add("ticket_name", item.v_ticket_name);
                }
                // The payment time is sent as a timestamp string produced by
                // DateTimeToLongTimeStamp, not as a formatted date.
                paymentDic.Add("time", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(item.t_time));
                paymentDic.Add("operator_no", item.i_operator_pk.ToString());
                paymentDic.Add("operator_name", item.v_operator_name);
                paymentDic.Add("trade_no", item.v_trade_no);
                if (null != shiftModel)
                {
                    paymentDic.Add("jiaoban_no", shiftModel.pk.ToString());
                    paymentDic.Add("jiaoban_name", shiftModel.v_jiaoban_name);
                }

                paylist.Add(paymentDic);
            }
            #region 支付数据Dictionary
            // The envelope carries the store code, a message id, the record's creation time and
            // all bill numbers. paylist holds one dictionary per payment row, in lookup order.
            Dictionary<string, object> paymentstatisticsinfoData = new Dictionary<string, object>();
            paymentstatisticsinfoData.Add("scode", WebSystemManager.Instance.getScode());
            string msgId = ObleTra.EvsaNo.WebSystemManager.getMsgId(GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID());
            paymentstatisticsinfoData.Add("msg_id", msgId);
            // The creation time comes from the upload record rather than the current clock, so the
            // value stays the same each time this record is built.
            paymentstatisticsinfoData.Add("t_create_time", QuaviNex.Common.TimeStampHelper.CurrentTimeStamp(recordModel.t_create_time, true).ToString());
            paymentstatisticsinfoData.Add("bill_no", bill_nos);
            paymentstatisticsinfoData.Add("paylist", paylist);

            #endregion
            // Serialization yields the string that UpdatePaymentInfo null-checks and that is
            // logged and posted as the request body.
            string jsonParam = QuaviNex.Common.JsonHelper.ToJson(paymentstatisticsinfoData);
            #endregion
            return jsonParam;
        }


    }
}

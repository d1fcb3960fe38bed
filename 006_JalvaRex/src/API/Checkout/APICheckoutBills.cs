/*
 * Builds a checkout bill upload for the boss server and posts it. checkoutBills filters out null
 * records and times when BossManager.isAllowUpload refuses, then fills an HttpRequestParam. Its
 * JSON body comes from jsonParamCheckBill, which gathers the bill's checkout totals, payments and
 * ordered items by order number through BillsManager and related managers.
 * uploadBillsDataThreadMethod posts that JSON to the cashCollection endpoint and passes the
 * success flag to BossManager.fixedUploadBossDataResponse, or deletes the upload record when there
 * is no body. All members are static and the class holds no fields.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using QuaviNex.Core;
using QuaviNex.Common;
using GarviTro.BLL.BossManagerment;
using System;
using JalvaRex.API.Common;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using QuaviNex.Log;
using JalvaRex.API.ShiftWork;

namespace JalvaRex.API.Checkout
{
	public class APICheckoutBills
	{
		/// <summary>
		/// 账单数据上传老板接口
		/// </summary>
		public static void checkoutBills(boss_data_update_records jlModel)
		{
			// A null record or a refused upload ends the call quietly, with no log entry and no
			// change to the record.
			if (jlModel == null)
			{
                return;
			}
            
            if (!BossManager.Instance.isAllowUpload()) {
                return;
            }

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShiftWork), "执行checkoutBills()方法开始.");
            
            HttpRequestParam httpRequestParam = new HttpRequestParam();

            // Fixed type code for a checkout-bill upload. The message id is derived from the
            // record's own v_msg_id.
            httpRequestParam.uploadDataType = 1;
            httpRequestParam.msgId = BossManager.Instance.getMsgId(jlModel.v_msg_id);
            // jlModel must be set before building the JSON, because jsonParamCheckBill reads the
            // record back through this same HttpRequestParam for the message id, sort number and
            // shift info.
            httpRequestParam.jlModel = jlModel;
            httpRequestParam.jsonParam = APICheckoutBills.jsonParamCheckBill(jlModel.v_dd_no, httpRequestParam);


            // Runs the upload on the calling thread, so this method returns only after the HTTP
            // post and the response handling finish.
            uploadBillsDataThreadMethod(httpRequestParam);

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShiftWork), "执行checkoutBills()方法结束.");
        }

        private static String jsonParamCheckBill(object oddNo, object obj)
        {
            // The order number arrives as object and is cast to string. An empty number yields
            // null JSON, and uploadBillsDataThreadMethod then deletes the upload record instead of
            // posting.
            if (string.IsNullOrEmpty((string)oddNo))
            {
                return null;
            }
            
            BillslInfoParam billslInfoParam = new BillslInfoParam();
            CheckoutBillsParam checkoutBillsParam = new CheckoutBillsParam();
            checkoutBillsParam.msgId = BossManager.Instance.getMsgId(((HttpRequestParam)obj).jlModel.v_msg_id);
            checkoutBillsParam.sessionId = BossManager.Instance.getSessionId();
            checkoutBillsParam.billsInfo = billslInfoParam;

           // sortNum is the timestamp of the record's creation time, sent as a string.
           checkoutBillsParam.sortNum = TimeStampHelper.CurrentTimeStamp(((HttpRequestParam)obj).jlModel.t_create_time,true).ToString();
            billslInfoParam.jbInfo = BossManager.getCurrentJBInfo(((HttpRequestParam)obj).jlModel);
            // All three sections are looked up by the same order number, so bills, pays and goods
            // in one body always describe one bill.
            billslInfoParam.bills = getBillslDataParam(oddNo);
            billslInfoParam.pays = getPaysDataParams(oddNo);
            billslInfoParam.goods = getGoodsDataParams(oddNo);

            return JsonHelper.ToJson(checkoutBillsParam);
        }

        private static BillsParam getBillslDataParam(object oddNo)
        {
            // An empty BillsParam, not null, is returned when there is no order number or no
            // checkout info, so the JSON still carries a bills object.
            BillsParam param = new BillsParam();

            if (oddNo == null)
            {
                return param;
            }
            bill_checkout_info checkout_info = BillsManager.Instance.GetBillCheckoutInfoModel((string)oddNo);
            if (checkout_info == null )
            {
                return param;
            }
            bill_order_data bill_order_data = BillsManager.Instance.GetBillOrderDataModel((string)oddNo);

            BillsParam billsParam = param;
            param.ddNo = (string)oddNo;
            // Checkout time is converted to a timestamp from t_create_time.Value.
            billsParam.jzTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(checkout_info.t_create_time.Value);
            billsParam.tcMoney = "";  //这个字段暂时没有
            billsParam.csjfMoney = "";
            
 
            billsParam.ssMoney = checkout_info.f_actual_income_money.ToString();
            billsParam.ysMoney = checkout_info.f_receivable_money.ToString();
            billsParam.serviceMoney = checkout_info.f_service_money.ToString();
            billsParam.zlMoney = checkout_info.f_change_money.ToString();
            billsParam.yhMoney = checkout_info.f_fixed_discount.ToString();
            billsParam.zsMoney = checkout_info.f_give_money.ToString();
            billsParam.zkMoney = checkout_info.f_discount_money.ToString();
            billsParam.mlMoney = checkout_info.f_moling_money.ToString();
            billsParam.dxcMoney = checkout_info.f_dxc_money.ToString();
            // All money fields are sent as strings produced by ToString on the stored values.
            billsParam.zk = checkout_info.i_discount.ToString();
            billsParam.mdMoney = checkout_info.f_free_bill_money.ToString();
            billsParam.operatorName = checkout_info.v_operator_name;
            billsParam.operatorNo = BossManager.getOperatorNo(checkout_info.i_operator_pk.Value);
            billsParam.yhInfo = checkout_info.v_concessions_info;

            // The room is matched by name: the order's v_room_name against the full room list,
            // taking the first match. With no match, the czzl and room money fields stay unset.
            base_room_Info room_info = RoomInfoManager.Instance.GetRoomInfoModelList().Where<base_room_Info>(o => o.v_name == bill_order_data.v_room_name).FirstOrDefault();
            if (room_info != null)
            {
                billsParam.czzlNo = room_info.v_no;
                billsParam.czzlName = room_info.v_name;
                billsParam.zdxfMoney = room_info.f_zdxf_money.ToString();
                billsParam.spMoney = room_info.f_sp_money.ToString();
                billsParam.roomMoney = room_info.f_room_money.ToString();
                billsParam.fwfMoney = room_info.f_fwf_money.ToString();
            }

            // lsh is the last four characters of the order number. For example, an order number
            // ending in "0123" gives "0123".
            billsParam.lsh = ((string)oddNo).Substring(((string)oddNo).Length - 4, 4);
            // paiNo is only filled when the order has a non-empty hand number. Otherwise it keeps
            // its default.
            if (!string.IsNullOrEmpty(bill_order_data.v_hand_no))
            {
                billsParam.paiNo = bill_order_data.v_hand_no;
            }
            billsParam.fjz = bill_order_data.i_recheckout.ToString();
            billsParam.people = bill_order_data.i_people.ToString();

            return param;
        }

        private static List<PaysParam> getPaysDataParams(object oddNo)
        {
            // Returns an empty list, never null, when the order number is null or the bill has no
            // payments.
            List<PaysParam> list = new List<PaysParam> ();

            if (oddNo == null)
            {
                return list;
            }


            List <bill_payment> bill_payment_list = BillsManager.Instance.GetBillPaymentModelList((string)oddNo);

            if (bill_payment_list == null||bill_payment_list.Count==0)
            {
                return list;
            }
            PaysParam param = null;


            // Each payment row becomes one PaysParam, in the order the manager returns them.
            foreach (bill_payment item in bill_payment_list)
            {
                param = new PaysParam();
                param.ddNo = (string)oddNo;
                param.name = item.v_cashierway_name;
                param.no = item.i_cashierway_pk.ToString();
                // A non-empty member number on the payment triggers a lookup of that member's
                // consumption record for this order.
                param.hyNo = item.v_member_no;
                param.hyName = item.v_member_name;
                param.zfType = item.v_zhifu_type;    //支付类型(1、储值付款2、记账付款。3、支付金额)
                param.mzsMoney = item.f_mem_zs_money.ToString();
                param.mscMoney = item.f_mem_sc_money.ToString();
                param.ysMoney = item.f_should_income_money.ToString();
                param.ssMoney = item.f_realized_income_money.ToString();
                param.zlMoney = item.f_change_money.ToString();
                param.djqSSMoney = item.f_djq_ss_money.ToString();
                param.djqDKMoney = item.f_djq_dikou_money.ToString();
                param.jifen = "";
                param.djqAmount = item.f_amount.ToString();
                param.djqNo = item.v_ticket_no;
                param.djqName = item.v_ticket_name;
                param.jzTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(item.t_time);
                param.operatorName = item.v_operator_name;
                param.operatorNo = BossManager.getOperatorNo(item.i_operator_pk.Value);

                //这里还需要把顾客剩余储值金额，积分统计出来
                if (!string.IsNullOrEmpty(param.hyNo))
                {
                    mem_consumption consumption_model = MemberProfileManager.Instance.GetConsumptionModel((string)oddNo, param.hyNo);
                    if (consumption_model != null)
                    {
                        // When the consumption record exists, the member money values from the
                        // payment row are replaced by the remaining balances from that record, and
                        // points are filled in. Otherwise jifen stays an empty string.
                        param.mscMoney = consumption_model.f_sc_money.ToString();  //剩余储值
                        param.mzsMoney = consumption_model.f_zs_money.ToString(); //剩余赠送
                        param.jifen = consumption_model.f_jifen.ToString();
                    }
                }
               

                list.Add(param);
            }

            return list;
        }
        private static List<GoodsParam> getGoodsDataParams(object oddNo)
        {
            // The list is also empty, never null, when the order number is empty or the bill has
            // no items.
            List<GoodsParam> list = new List<GoodsParam>();

            if (string.IsNullOrEmpty((string)oddNo))
            {
                return list;
            }

            List<bill_order_item> bill_order_item_list = BillsManager.Instance.GetBillOrderItemModelList((string)oddNo);

            if (bill_order_item_list == null || bill_order_item_list.Count == 0)
            {
                return list;
            }
            GoodsParam param = null;
            // Remembers the most recent package number across loop iterations. It starts as null.
            string saleTaocaiNo = null;
            foreach (bill_order_item item in bill_order_item_list)
            {
                param = new GoodsParam();
                param.amount = item.f_amount.ToString();

                param.dcTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(item.t_order_operator_time.Value);
                param.ddNo = item.v_bill_no;
                param.dlName = item.v_type_name;
                param.dlNo = item.i_type_pk.ToString();
                param.dwName = item.v_unit_name;
                param.jzTime = QuaviNex.Common.ToolsFunction.timeToTimeStamp(item.t_create_time.Value);
                param.memberPrice = item.f_member_price.ToString();
                param.modifyPrice = item.f_modify_price.ToString();
                param.name = item.v_goods_name;
                param.no = item.v_goods_no;
                param.price = item.f_price.ToString();
                param.specs = item.v_specs;
                param.status = item.i_status.ToString();
                param.taocaiNo = "";  //酒楼无

                // Goods types 0 and 1 get an empty goodsType. Any other type is checked against
                // the package data by its goods pk.
                if (item.i_goods_type == 1 || item.i_goods_type == 0)
                {
                    param.goodsType = "";
                }
                else
                {
                    sale_package_data sale_package_data = MarketingProgramManager.Instance.GetPackageDataModel(item.i_goods_pk.Value);
                    if (sale_package_data != null)
                    {
                        // A found package marks this item as the package entry and stores its
                        // number for the items that follow.
                        param.taocaiNo = sale_package_data.v_no.ToString();
                        param.goodsType = "套菜";
                        saleTaocaiNo = sale_package_data.v_no;
                    }
                    else
                    {
                        // When no package is found, the item takes the last stored package number.
                        // The result therefore depends on the order of items from
                        // GetBillOrderItemModelList, and an item seen before any package gets a
                        // null taocaiNo.
                        param.taocaiNo = saleTaocaiNo;
                        param.goodsType = "套菜非最后一道";
                    }
           
                }

               

                param.totalMoney = item.f_total_money.ToString();
                param.zk = item.i_discount.ToString();  //商品的折扣
                param.zkMoney = "";  //无

                // A service-fee line gets the service-fee label in both xlName and dlName,
                // replacing the type name set earlier.
                if( item.v_goods_name != null && item.v_goods_name.Equals("服务费"))
                {
                    param.xlName= "服务费";
                    param.dlName = "服务费";
                }
              

                // zkMoney is only computed for discounts from 0 to 99. For 100 and above it stays
                // an empty string.
                if (item.i_discount < 100 &&item.i_discount >= 0)
                {
                    // Discount amount is quantity × (100 − discount)/100 × price, rounded to 2
                    // places. For example, amount 2, discount 80 and price 10 give 2 × 0.2 × 10 =
                    // 4.00.
                    param.zkMoney = decimal.Round( (decimal)item.f_amount * ((decimal)((100-item.i_discount) /100.0)  * (decimal)item.f_price),2).ToString() ;
                }

                list.Add(param);
            }

            return list;
        }
        /*
       * Function: uploadBillsDataThreadMethod
       * Notes: 上传账单信息线程方法
       *  Param： object参数
       *  Return：无
       */
        public static void uploadBillsDataThreadMethod(object obj)
        {
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShiftWork), "执行uploadBillsDataThreadMethod()方法开始.");


            // The endpoint URL is protocol + address + path from BossManager, followed by
            // /cashCollection.
            string httpUrl = BossManager.ZENRAREN_HTTP_API_PROTOCOL + BossManager.ZENRAREN_HTTP_API_ADDRESS + BossManager.ZENRAREN_HTTP_API_PATH + "/cashCollection";
            HttpRequestParam httpParam = (HttpRequestParam)obj;

            if (httpParam == null)
            {
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShiftWork), "执行uploadBillsDataThreadMethod()方法结束,obj is null.");
                return;
            }

            string param = httpParam.jsonParam;

            if (string.IsNullOrEmpty(param))
            {
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShiftWork), "执行uploadBillsDataThreadMethod()方法结束,param is null.");
                // With no JSON body there is nothing to send, so the pending upload record is
                // removed by its pk and nothing is reported to fixedUploadBossDataResponse.
                GarviTro.BLL.BossManagerment.BossManager.Instance.DeleteBossRecord(httpParam.jlModel.pk);
                return;
            }

            // The third argument of PostDataGetHtml is passed as true.
            string result = HttpHelper.PostDataGetHtml(httpUrl, param, true);

            Boolean isSuccess = false;

            // An empty response is treated as a network failure and leaves isSuccess false.
            if (string.IsNullOrEmpty(result) == false) //处理网络异常情况
            {
                Dictionary<string, object> resultDic = null;

                resultDic = JsonHelper.FromJson<Dictionary<string, Object>>(result);


                // A response that parses to a null or empty dictionary counts as failure.
                // Otherwise success depends on BossManager.isHttpResponseSuccess applied to one
                // status field.
                if( resultDic == null || resultDic.Count <=0) 
                {
                    isSuccess = false;
                } else if(BossManager.isHttpResponseSuccess(BossManager.getDicValue(resultDic,"XYxxgyWtmFuXssYggYoA"))== true) {

                    isSuccess = true;

                }
            }
          

            // Called for both outcomes, so BossManager decides how to update or keep the record
            // based on isSuccess.
            BossManager.fixedUploadBossDataResponse(httpParam, isSuccess);

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIShiftWork), "执行uploadBillsDataThreadMethod()方法结束.");
        }

      }


}

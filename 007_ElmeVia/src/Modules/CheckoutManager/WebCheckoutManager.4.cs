/*
 * Builds the order line items for a web checkout from the request's goods detail list. Each line
 * is filled from the catalog (service items, goods or packages), from member integral rules, and
 * from the prestore row whose guid matches the line's itemKey, looked up by the original bill
 * number. Matched prestore rows are changed in place to paid with the payment batch and collected
 * into the caller's ref list. Each line not in status 1 holds the room through NetClockManager on
 * the current thread's dispatcher. A separate check requires every prestore row of the original
 * bill to have a matching detail whose zhekou is not "0".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using QuaviNex;
using ElmeVia.Modules.MemberManager;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using BelleRa;

namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// 网络订单管理
    /// </summary>
    public partial class WebCheckoutManager
    {

        #region ---------网络订单结算
        /// <summary>
        /// 生成台面账单结算数据
        /// </summary>
        /// <param name="paramObj">结算参数</param>
        /// <param name="orderObj">账单主数据</param>
        /// <param name="fkpc">付款批次</param>
        /// <param name="preStoreList">已结算的预存单数据</param>
        /// <param name="setting">包厢信息</param>
        /// <param name="memData">会员信息</param>
        /// <returns>台面账单结算数据</returns>
        private static List<bill_order_item> GenerateWebOrderItemList(object paramObj, object orderObj, int fkpc, ref List<bill_prestore_item> preStoreList, object setting, object memData)
        {
            // Divisor that turns a percentage purchase price into a fraction. For example, retail
            // 200 with f_purchase_price 30 gives a cost of 200 * (30 / 100) = 60.
            int preValue = 100;
            // Both casts throw if the objects are of another type, but a null passes. A null order
            // is only reached at the first detail line, where reading v_no throws, so order must
            // be set whenever details exist.
            WebChectoutInfoParam param = (WebChectoutInfoParam)paramObj;
            bill_order_data order = (bill_order_data)orderObj;
            string originalNo = param?.originalNo;
            List<bill_order_item> resultOrderDetailList = new List<bill_order_item>(); ;
            // With no details the method returns an empty list and leaves preStoreList untouched,
            // so no prestore rows are marked paid.
            if (param == null || param.orderGoodsDetail == null || param.orderGoodsDetail.Count == 0)
            {
                return resultOrderDetailList;
            }
            // Catalogs are loaded once per call, and each line then searches them linearly by
            // comparing the pk's string form with goodsKey.
            List<base_goods_info> goodsInfoList = GoodsManagement.Instance.GetGoodsModelList();
            List<base_server_item_info> fwPriceList = GoodsManagement.Instance.GetServiceItemModelList();
            List<sale_package_data> packageList = MarketingProgramManager.Instance.GetPackageDataModelList();
            base_server_item_info serviceItem = null;
            base_goods_info gooditem = null;
            sale_package_data packageItem = null;

            //查询预存单汇总数据            
            List<bill_prestore_item> preItemList = BillsManager.Instance.GetPrestoreItemsDDModel(originalNo);
            if (preItemList == null)
            {
                preItemList = new List<bill_prestore_item>();
            }
            bill_prestore_item preItem = null;
            foreach (WebChectoutInfoParamOrderGoodsDetail billDetail in param.orderGoodsDetail)
            {
                if (billDetail != null)
                {
                    // Only the first prestore row with the same guid is used. Several details
                    // sharing an itemKey get the same row instance.
                    preItem = preItemList.FirstOrDefault(x => x.v_guid == billDetail.itemKey);

                    bill_order_item item = new bill_order_item();
                    item.f_amount = DataExtensions.ConvertStringToDecimal(billDetail.amount);
                    item.v_bill_no = order.v_no;
                    item.t_create_time = DateTimeFromUnixTimestampMillis(param.payTime);
                    item.i_operator_pk = order.i_checkout_pk;
                    item.v_operator_name =order.v_checkout_name;
                    item.i_delete = 0;
                    item.i_status = DataExtensions.ConvertStringToInt(billDetail.status);
                    item.i_discount = DataExtensions.ConvertStringToInt(billDetail.zhekou);
                    item.f_total_money = DataExtensions.ConvertStringToDecimal(billDetail.totalMoney);
                    item.f_modify_price = DataExtensions.ConvertStringToDecimal(billDetail.modifyMoney);
                    item.f_price = DataExtensions.ConvertStringToDecimal(billDetail.price);
                    item.v_relevance_key = billDetail.tcKey;
                    item.v_guid = billDetail.itemKey;
                    item.t_return_operator_time = DateTime.Now;
                    item.v_commission_staff_pk = billDetail.serviceNo;
                    item.v_commission_staff_name = billDetail.serviceName;

                    //如果有次卡编号，说明为次卡结算
                    if (!string.IsNullOrEmpty(billDetail.tcNo))
                    {
                        item.i_item_list_type = (int)OrderItemListType.CiCheck;
                    }
                    else if (billDetail.goodsType==("H"))
                    {
                        item.i_item_list_type = (int)OrderItemListType.FouthCost;
                    }
                    item.f_integral = 0;
                    item.v_mark = billDetail.remark;
                    item.f_order_operator_money = DataExtensions.ConvertStringToDecimal(billDetail.yxyMoney);
                    item.i_fkpc = fkpc;

                    item.v_goods_name = billDetail.goodsName;
                    //如果是预存结算，那么行数据就添加预存的相关信息
                    if (preItem != null)
                    {
                        item.i_passage_gate_item = preItem.i_passage_gate_item;
                        item.v_order_no = preItem.v_order_no;
                        item.v_return_operator_name = preItem.v_tcry_name;
                        item.i_return_operator_pk = preItem.i_tcry_pk;
                        item.v_hand_no = preItem.v_hand_no;
                        item.v_sp_no = preItem.v_sp_no;
                        item.v_sp_name = preItem.v_sp_name;
                        item.v_room_no = preItem.v_room_no;
                        item.v_room_name = preItem.v_room_name;
                        item.i_order_operator_pk = preItem.i_operator_pk;
                        item.i_order_operator_name = preItem.v_operator_name;
                        if (string.IsNullOrEmpty(item.v_order_no))
                        {
                            item.v_order_no = item.v_bill_no;                            
                        }
                        item.i_ydc = preItem.i_ydc;
                        // Uses the place-order time when present, otherwise the creation time. If
                        // both are null, .Value throws InvalidOperationException.
                        item.t_order_operator_time = preItem.t_place_order_time ?? preItem.t_create_time.Value;
                        item.i_add_clock_flag = preItem.i_add_clock_flag;
                        item.i_ldpc = preItem.i_ldpc;
                        // The list is created lazily through the ref parameter, so the caller
                        // receives it even if it passed null.
                        if (preStoreList == null)
                        {
                            preStoreList = new List<bill_prestore_item>();
                        }
                        // This changes the cached prestore row itself. Because repeated matches
                        // return the same instance, the Contains check keeps it from being added
                        // twice.
                        preItem.i_pay_status = 1;
                        preItem.i_fkpc = fkpc;
                        if (!preStoreList.Contains(preItem))
                        {
                            preStoreList.Add(preItem);
                        }
                    }
                    else
                    {
                        // Without a prestore row the line is treated as ordered now by the
                        // checkout operator in the order's own room, with its bill number as the
                        // order number.
                        item.i_passage_gate_item = 0;
                        item.v_order_no = item.v_bill_no;
                        item.v_sp_no = "";
                        item.v_sp_name = "";
                        item.v_room_no = order.v_room_no;
                        item.v_room_name =order.v_room_name;
                        item.i_order_operator_pk = order.i_checkout_pk;
                        item.i_order_operator_name =order.v_checkout_name;
                        item.t_order_operator_time = DateTime.Now;
                        item.i_add_clock_flag = 0;
                        item.i_ldpc = 0;
                    }
                    // Only "A", "D" and "H" fill catalog data. Any other goodsType, or a failed
                    // lookup, leaves those fields unset and f_integral at 0.
                    switch (billDetail.goodsType)
                    {
                        case "A":
                            // The activityId test sits inside the lambda, so a service line that
                            // carries an activityId never matches and gets no catalog data or
                            // integral.
                            serviceItem = fwPriceList.FirstOrDefault(s => s.pk.ToString() == billDetail.goodsKey&&billDetail.activityId==null);                            
                            if (serviceItem != null)
                            {

                                item.v_specs = serviceItem.v_specis;
                                item.v_unit_name = serviceItem.v_unit_name;
                                item.i_goods_type = 0;
                                item.i_type_pk = serviceItem.i_type_pk;
                                item.v_type_name = serviceItem.v_type_name;
                                item.f_member_price = serviceItem.f_mem_price1;
                                item.i_goods_pk = serviceItem.pk;
                                item.v_goods_no = serviceItem.v_no;
                                item.v_pinyin_code = serviceItem.v_short_code;
                                item.v_assistant_code = serviceItem.v_barcode;
                                //如果服务项目是标准单位时，按百分率计算成本价方便毛利统计
                                if (serviceItem.i_purchase_type == 1)
                                {
                                    // Here f_purchase_price is a percentage of retail, for example
                                    // 30 meaning 30%. Otherwise it is an absolute cost.
                                    item.f_purchase_price = serviceItem.f_retail_price * (serviceItem.f_purchase_price / preValue);
                                }
                                else
                                {
                                    item.f_purchase_price = serviceItem.f_purchase_price;
                                }
                                // Profit is total minus unit cost times amount. For example, total
                                // 150, cost 60 and amount 2 give 150 - 120 = 30.
                                item.f_gross_profit = item.f_total_money - (item.f_purchase_price * item.f_amount);
                                // memData is cast to mem_data, and a null cast passes. The total
                                // is passed as the amount the integral is based on.
                                item.f_integral = IntegralManager.Instance.calMemberIntegral((mem_data)memData, serviceItem, 0, (decimal)item.f_total_money);
                            }
                            break;
                        case "D":
                            gooditem = goodsInfoList.FirstOrDefault(s => s.pk.ToString() == billDetail.goodsKey);
                            if (gooditem != null)
                            {
                                item.v_specs = gooditem.v_specis;
                                item.v_unit_name = gooditem.v_unit_name;
                                item.i_goods_type = 1;
                                item.i_type_pk = gooditem.i_type_pk;
                                item.v_type_name = gooditem.v_type_name;
                                item.f_member_price = gooditem.f_mem_price1;
                                item.i_goods_pk = gooditem.pk;
                                item.v_goods_no = gooditem.v_no;
                                item.v_pinyin_code = gooditem.v_short_code;
                                item.v_assistant_code = gooditem.v_barcode;
                                item.f_purchase_price = gooditem.f_purchase_price;
                                item.f_gross_profit = item.f_total_money - (item.f_purchase_price * item.f_amount);
                                // Lines settled by tcNo get the "次卡" prefix on the catalog name
                                // unless the name already contains it. This replaces the goodsName
                                // from the request.
                                if (item.i_item_list_type== (int)OrderItemListType.CiCheck && !gooditem.v_name.Contains("次卡"))
                                {
                                    item.v_goods_name = "次卡" + gooditem.v_name;
                                }
                                item.f_integral = IntegralManager.Instance.calMemberIntegral((mem_data)memData, gooditem, (int)GoodType.Goods, (decimal)item.f_total_money);
                            }
                            break;
                        case "H":
                            packageItem = packageList.FirstOrDefault(s => s.pk.ToString() == billDetail.goodsKey);
                            if (packageItem != null)
                            {
                                item.i_goods_type = 2;
                                item.v_type_name = "套餐";
                                item.f_member_price = packageItem.f_mem_price;
                                // For packages the catalog price replaces the price sent in the
                                // request, while f_total_money stays as sent.
                                item.f_price = packageItem.f_price;
                                item.i_goods_pk = packageItem.pk;
                                item.v_goods_no = packageItem.v_no;
                                item.v_pinyin_code = packageItem.v_shortcodes;
                                item.f_purchase_price = packageItem.f_cost_price;
                                item.f_gross_profit = item.f_total_money - (item.f_purchase_price * item.f_amount);
                                item.f_integral = IntegralManager.Instance.calMemberIntegral((mem_data)memData, packageItem, (int)GoodType.Package, (decimal)item.f_total_money);
                            }
                            break;
                    }
                 
                    // Any deductTimeType other than "A", including null, is counted as the women's
                    // clock type.
                    if (billDetail.deductTime == "D" )
                    {
                        //新增加了男女钟的区分报表报表统计，如果不是营销计时就看看是哪种钟
                        if (billDetail.deductTimeType=="A")
                        {
                            item.i_order_item_type = (int)OrderItemTypeVal.MenClockType;
                        }
                        else
                        {   //如果不是男钟就是女钟
                            item.i_order_item_type = (int)OrderItemTypeVal.WomenClockType;
                        }
                        
                    }
                    else
                    {
                        item.i_order_item_type = (int)OrderItemTypeVal.GoodItem;
                    }

                    // Status 1 lines are marked as returned. Every other status holds the room,
                    // once per line, keyed by that line's guid.
                    if (item.i_status == 1)
                    {
                        item.i_return_item_status = (int)RefundStatus.HadReturned;
                    }
                    if (item.i_status!=1)
                    {
                        string tempGuid = item.v_guid;
                        holdTable(tempGuid,setting);
                    }                    
                    resultOrderDetailList.Add(item);
                }               
            }
            return resultOrderDetailList;
        }

        // 保留包厢状态
        private static void holdTable(object tempGuid, object setting)
        {
            // The setting object must be a base_room_Info or null.
            var holdTableData = (base_room_Info)setting;
            var guid = (string)tempGuid;
            // CurrentDispatcher gives the dispatcher of the calling thread, creating one if
            // needed. Invoke on that same thread runs the delegate synchronously before returning.
            Dispatcher.CurrentDispatcher.Invoke(() => 
            {
                NetClockManager.Instance.HoldTable(guid,  holdTableData);
            });
        }


        /// <summary>
        /// 校验折扣信息
        /// </summary>
        /// <param name="param">结算参数</param>
        /// <returns></returns>
        private static bool UpdateZhekouInfo(object param)
        {
            bool result = true;
            WebChectoutInfoParam checkoutParam = (WebChectoutInfoParam)param;
            // checkoutParam is not null-checked, so a null param throws here. A null prestore
            // result is treated as empty, which makes the method return true.
            List<bill_prestore_item> prestrList = BillsManager.Instance.GetPrestoreItemsDDModel(checkoutParam.originalNo);
            if (prestrList == null)
            {
                prestrList = new List<bill_prestore_item>();
            }
            foreach (bill_prestore_item item in prestrList)
            {
                if (item == null)
                {
                    continue;
                }
                // An empty detail list fails only when at least one non-null prestore row exists.
                // A bill with no prestore rows always passes.
                if (checkoutParam.orderGoodsDetail == null || checkoutParam.orderGoodsDetail.Count == 0)
                {
                    return false;
                }
                // Each prestore row needs a detail with the same guid whose zhekou is not "0", and
                // a null zhekou also counts. For example, two prestore rows with a matching detail
                // only for the first return false.
                WebChectoutInfoParamOrderGoodsDetail detail = checkoutParam.orderGoodsDetail.FirstOrDefault(x => x.itemKey == item.v_guid && x.zhekou != "0");
                if (detail == null)
                {
                    return false;
                }
            }
            return result;
        }
        #endregion
    }
}

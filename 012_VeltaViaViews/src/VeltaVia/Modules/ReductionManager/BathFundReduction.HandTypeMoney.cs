/*
 * Adds negative "【减】" offset lines to a checkout when the wristbands of one hand type reach that
 * type's money threshold in base_hand_type_jm. The sale items arrive either as a flat list or
 * grouped per wristband, and are flattened into one list. Each order is matched to a selected
 * wristband or, failing that, to wristbands found in the order's hand-operate records. These two
 * sets are then processed in two passes with the same rule. Each pass totals limits and open item
 * money per hand type and, at or over the threshold, adds one offset line per eligible IsDerate
 * item. It then clears that item's IsDerate flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.CheckoutManager;

namespace VeltaVia.Modules.ReductionManager
{
    public partial class BathFundReduction
    {
        /// <summary>
        /// isHand chooses the input shape: true reads items from the per-wristband
        /// SellProductInfoList, false reads the flat sellItemList. Offset lines are added back into
        /// whichever shape was passed in.
        /// </summary>
        public static void ReductionHandTypeForConsMoneryMoney(List<base_hand_info> m_SelectHandInfoList, System.Collections.ObjectModel.ObservableCollection<SellProductInfoModel> sellItemList, System.Collections.ObjectModel.ObservableCollection<ElmeVia.Models.Model.ListHandModel> SellProductInfoList, bool isHand = false)
        {

            // Nothing can be matched without selected wristbands, so an empty or null selection
            // ends the call with no change.
            if (m_SelectHandInfoList == null || m_SelectHandInfoList.Count == 0)
            {
                return;
            }
            // Only the collection that isHand selects is checked here; the other one may be null.
            if (isHand)
            {
                if (SellProductInfoList == null || SellProductInfoList.Count == 0)
                {
                    return;
                }
            }
            else
            {
                if (sellItemList == null || sellItemList.Count == 0)
                {
                    return;
                }
            }
            if (isHand)
            {
                //转为列表
                sellItemList = new System.Collections.ObjectModel.ObservableCollection<SellProductInfoModel>();
                // Flattening reassigns the local sellItemList to a new collection, so in grouped
                // mode the caller's flat list is neither read nor changed. Wristband groups whose
                // SellProductInfoModelList is null or empty add nothing.
                foreach (var item in SellProductInfoList)
                {
                    if (item.SellProductInfoModelList != null && item.SellProductInfoModelList.Count > 0)
                    {
                        foreach (var sell in item.SellProductInfoModelList)
                        {
                            sellItemList.Add(sell);
                        }
                    }
                }
            }
            // With no hand-type thresholds configured no hand type can qualify, so the call ends
            // here.
            List<base_hand_type_jm> handTypejm = HandManager.Instance.GetHandTypeJMmodelList();
            if (handTypejm == null || handTypejm.Count == 0)
            {
                return;
            }
            //获取按照订单分组 
            List<SellProductInfoModel> listGroupingSymbol = sellItemList.GroupBy(c => c.Symbol).Select(c => c.FirstOrDefault()).ToList();
            if (listGroupingSymbol == null || listGroupingSymbol.Count == 0)
            {
                return;
            }
            List<base_hand_info> SourceData = new List<base_hand_info>();
            List<base_hand_info> NewList = new List<base_hand_info>();

            // Only the first item of each Symbol group is kept, and its PrestoreItem.v_order_no
            // stands for that order when matching wristbands.
            foreach (var itemGrition in listGroupingSymbol)
            {
                //是否已经结账
                base_hand_info conGroupModel = m_SelectHandInfoList.FirstOrDefault(c => c.v_dd_no == itemGrition.PrestoreItem.v_order_no);

                // When no selected wristband has this order number in v_dd_no, the order's
                // wristbands are looked up in the hand-operate records. Otherwise the selected
                // wristband goes into SourceData for the first pass.
                if (conGroupModel == null)
                {
                    List<base_hand_operate> handOperate = HandOperateManager.Instance.GetHandOperateModelList(itemGrition.PrestoreItem.v_order_no);

                    if (handOperate != null && handOperate.Count() > 0)
                    {
                        // Distinct keeps each outgoing hand number once, even when several operate
                        // records for the order use it.
                        var result = new { handNo = handOperate.Select(c => c.v_out_hand_no).Distinct().ToList() };
                        if (result.handNo != null && result.handNo.Count > 0)
                        {
                            for (int j = 0; j < result.handNo.Count; j++)
                            {
                                //查询是否已结账但是未消费完毕的手牌  
                                base_hand_info handMode = HandManager.Instance.GetHandInfoModelToNo(result.handNo[j]);

                                // Hand numbers with no hand record are skipped, so they never
                                // enter NewList.
                                if (handMode == null)
                                {
                                    continue;
                                }
                                // The first operate record for this hand number supplies the bill
                                // number.
                                base_hand_operate hand = handOperate.FirstOrDefault(c => c.v_out_hand_no == result.handNo[j]);
                                if (hand != null)
                                {
                                    // This overwrites v_dd_no on the record returned by
                                    // GetHandInfoModelToNo with that record's v_out_bill_no, so
                                    // the hand carries the bill number before it joins NewList.
                                    handMode.v_dd_no = hand.v_out_bill_no;
                                    NewList.Add(handMode);
                                }
                            }
                        }


                    }

                }
                else
                {
                    SourceData.Add(conGroupModel);
                }
            }

            //已结账
            if (SourceData != null && SourceData.Count > 0)
            {
                // Wristbands are grouped by i_type_pk because the threshold belongs to a hand
                // type, not to a single wristband.
                var listHandType = SourceData.GroupBy(c => c.i_type_pk).Select(c => new { handType = c.Key, listAll = c.ToList() }).ToList();
                if (listHandType == null || listHandType.Count == 0)
                {
                    return;
                }

                //廊多少张手牌 循环这些手牌
                foreach (var itemhandtype in listHandType)
                {
                    //取出手牌中的金额
                    base_hand_type_jm handtypejm = handTypejm.FirstOrDefault(c => c.i_hand_type_pk == itemhandtype.handType);


                    // A hand type with no base_hand_type_jm row has no threshold, and its
                    // wristbands get no offset lines.
                    if (handtypejm == null)
                    {
                        continue;
                    }

                    // The total starts from consumer_limit and charge_limit, with missing values
                    // read as 0. It then adds TotalMoney of each item whose PrestoreItem.v_hand_no
                    // matches a wristband in the group.
                    decimal totalMoney = 0;
                    foreach (var item in itemhandtype.listAll)
                    {

                        //效果；一张手牌对应对多个订单
                        totalMoney += itemhandtype.listAll.Sum(c => c.consumer_limit.GetValueOrDefault()) + itemhandtype.listAll.Sum(c => c.charge_limit.GetValueOrDefault());
                        //hand_type_jm 取手上金额

                        var consGroup = sellItemList.Where(c => c.PrestoreItem.v_hand_no == item.v_no)
                                                .ToList();
                        if (consGroup == null || consGroup.Count == 0)
                        {
                            continue;
                        }
                        else
                        {
                            // Items with Status greater than 0 are not counted; Status 0 and
                            // negative values are.
                            totalMoney += consGroup.Where(c => c.Status <= 0).Sum(c => c.TotalMoney);
                        }
                    }


                    // The test is totalMoney >= f_total_money. For one wristband with
                    // consumer_limit 50, charge_limit 0 and open items worth 160, the total is
                    // 210, so a threshold of 200 qualifies and 250 does not.
                    if (!(totalMoney < handtypejm.f_total_money))
                    {
                        //需要减的商品数量
                        foreach (var itemhand in itemhandtype.listAll)
                        {
                            //消费和不计入金额
                            var consGroupali = sellItemList.Where(c => c.PrestoreItem.v_hand_no == itemhand.v_no).ToList();
                            // A wristband with no items in the list is passed over before the
                            // narrower IsDerate query.
                            if (consGroupali == null || consGroupali.Count == 0)
                            {
                                continue;
                            }
                            // Only items still flagged IsDerate are offset. ToList takes a
                            // snapshot, so adding lines to sellItemList inside the loop below does
                            // not disturb this enumeration.
                            var consGroup = sellItemList.Where(c => c.PrestoreItem.v_hand_no == itemhand.v_no && c.IsDerate).ToList();

                            if (consGroup == null || consGroup.Count == 0)
                            {
                                continue;
                            }
                            foreach (var itemCon in consGroup)
                            {

                                // Items with a nonzero Status or a non-empty VTradeNo are left
                                // alone, so only Status 0 items without a trade number get an
                                // offset.
                                if (itemCon.Status != 0 || !string.IsNullOrEmpty(itemCon.VTradeNo))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (itemCon.PrestoreItem == null)
                                    {
                                        continue;
                                    }
                                }
                                var name = "【减】" + itemCon.Name;


                                // The check looks for an existing line with the same "【减】" name
                                // anywhere in sellItemList, across all wristbands, not just this
                                // one. In grouped mode sellItemList is the flattened copy, so it
                                // only holds lines that existed before this call.
                                SellProductInfoModel sellMode = sellItemList.FirstOrDefault(c => c.Name == name);

                                if (sellMode != null)
                                {
                                    // Only this item is skipped; the rest of this wristband's
                                    // items are still reduced.
                                    continue;
                                }

                                SellProductInfoModel model = new SellProductInfoModel();


                                // An item with zero quantity or zero discounted price is skipped.
                                if (itemCon.Quantity == 0 || itemCon.AfterDiscountPrice == 0)
                                {
                                    continue;
                                }
                                // Each offset line is always one unit, quantity -1, whatever the
                                // source item's quantity. AfterDiscountPrice is negated, so a 68
                                // item gives -68.
                                model.Quantity = -1;
                                model.Price = itemCon.Price;
                                model.Pk = itemCon.Pk;
                                model.Name = "【减】" + itemCon.Name;
                                model.AfterDiscountPrice = -itemCon.AfterDiscountPrice;
                                model.Discount = itemCon.Discount;
                                model.StrDiscount = itemCon.StrDiscount;
                                model.StrHandName = itemCon.StrHandName;
                                model.StrHandNo = itemCon.StrHandNo;
                                model.StrRoomName = itemCon.StrRoomName;
                                model.StrRoomNo = itemCon.StrRoomNo;
                                model.StrType = itemCon.StrType;
                                model.LuoDanTime = itemCon.LuoDanTime;
                                model.StrCommissionStaff = "";
                                model.ItemType = itemCon.ItemType;
                                model.Status = 0;
                                model.Guid = itemCon.Guid;
                                // Offset lines are created with IsDerate false, Status 0 and an
                                // empty StrCommissionStaff. This means a later pass or call does
                                // not pick the offset line itself for another reduction.
                                model.ccsumstatic = 2;
                                model.Tickets = 1;
                                model.IsDerate = false;
                                model.IsZDXF = itemCon.IsZDXF;
                                model.IsReductionOvertime = false;
                                model.IsMemZsMoney = itemCon.IsMemZsMoney;
                                model.SelectAllProductInfo = itemCon.SelectAllProductInfo;
                                model.MrPrice = itemCon.MrPrice;
                                // Missing t_tc_time and t_place_order_time are filled with the
                                // current time on the source item before cloning. Both the source
                                // item and the clone then carry the same values.
                                if (!itemCon.PrestoreItem.t_tc_time.HasValue)
                                {
                                    itemCon.PrestoreItem.t_tc_time = DateTime.Now;
                                }
                                if (!itemCon.PrestoreItem.t_place_order_time.HasValue)
                                {
                                    itemCon.PrestoreItem.t_place_order_time = DateTime.Now;
                                }
                                // The offset's PrestoreItem is a deep clone, so the changes below
                                // do not reach the source item's record.
                                var pre = itemCon.PrestoreItem.DeepCloneObject();
                                pre.v_item_name = model.Name;
                                pre.f_amount = model.Quantity;
                                // f_total_money is f_amount times f_modify_price; with f_amount -1
                                // and f_modify_price 88 it becomes -88.
                                pre.f_total_money = pre.f_amount * pre.f_modify_price;

                                model.PrestoreItem = pre;

                                // In grouped mode the line goes under the first wristband group
                                // whose HandData.v_no matches. If no group matches, the line is
                                // not added anywhere.
                                if (isHand)
                                {
                                    //添加到手牌下
                                    var list = SellProductInfoList.FirstOrDefault(c => c.HandData.v_no == itemhand.v_no);
                                    if (list != null)
                                    {
                                        list.SellProductInfoModelList.Add(model);
                                    }
                                }
                                else
                                {
                                    sellItemList.Add(model);
                                }

                                // Clearing IsDerate on the source item stops the second pass, or a
                                // later call, from offsetting it again.
                                itemCon.IsDerate = false;


                            }
                        }

                    }
                }

            }



            //未结账
            //解决一张手牌对应多个单的情况
            if (NewList != null && NewList.Count > 0)
            {
                // This second pass applies the same rule to wristbands found through operate
                // records, using the bill numbers set on them above.
                var listHandType = NewList.GroupBy(c => c.i_type_pk).Select(c => new { handType = c.Key, listAll = c.ToList() }).ToList();
                if (listHandType == null || listHandType.Count == 0)
                {
                    return;
                }

                //廊多少张手牌 循环这些手牌
                foreach (var itemhandtype in listHandType)
                {
                    //取出手牌中的金额
                    base_hand_type_jm handtypejm = handTypejm.FirstOrDefault(c => c.i_hand_type_pk == itemhandtype.handType);

                    // As in the first pass, a hand type without a threshold row is skipped.
                    if (handtypejm == null)
                    {
                        continue;
                    }

                    // The total is built the same way as in the first pass, from the limits plus
                    // the TotalMoney of items with Status 0 or below.
                    decimal totalMoney = 0;
                    foreach (var item in itemhandtype.listAll)
                    {

                        //效果；一张手牌对应对多个订单
                        totalMoney += itemhandtype.listAll.Sum(c => c.consumer_limit.GetValueOrDefault()) + itemhandtype.listAll.Sum(c => c.charge_limit.GetValueOrDefault());
                        //hand_type_jm 取手上金额

                        var consGroup = sellItemList.Where(c => c.PrestoreItem.v_hand_no == item.v_no)
                                                .ToList();
                        if (consGroup == null || consGroup.Count == 0)
                        {
                            continue;
                        }
                        else
                        {
                            totalMoney += consGroup.Where(c => c.Status <= 0).Sum(c => c.TotalMoney);
                        }
                    }



                    // Again the test is totalMoney >= f_total_money for this hand type.
                    if (!(totalMoney < handtypejm.f_total_money))
                    {
                        //需要减的商品数量
                        foreach (var itemhand in itemhandtype.listAll)
                        {
                            //消费和不计入金额
                            var consGroupali = sellItemList.Where(c => c.PrestoreItem.v_hand_no == itemhand.v_no).ToList();
                            if (consGroupali == null || consGroupali.Count == 0)
                            {
                                continue;
                            }

                            // Items already offset in the first pass no longer have IsDerate set,
                            // so this query leaves them out.
                            var consGroup = sellItemList.Where(c => c.PrestoreItem.v_hand_no == itemhand.v_no && c.IsDerate).ToList();
                            if (consGroup == null || consGroup.Count == 0)
                            {
                                continue;
                            }
                            foreach (var itemCon in consGroup)
                            {

                                // As in the first pass, only Status 0 items without a VTradeNo are
                                // offset.
                                if (itemCon.Status != 0 || !string.IsNullOrEmpty(itemCon.VTradeNo))
                                {
                                    continue;
                                }
                                else
                                {
                                    if (itemCon.PrestoreItem == null)
                                    {
                                        continue;
                                    }
                                }
                                var name = "【减】" + itemCon.Name;


                                // This name check again searches the whole of sellItemList, so an
                                // existing "【减】" line for the same product name blocks a new one
                                // on any wristband.
                                SellProductInfoModel sellMode = sellItemList.FirstOrDefault(c => c.Name == name);


                                if (sellMode != null)
                                {
                                    // Only this item is skipped; the rest of this wristband's
                                    // items are still reduced.
                                    continue;
                                }


                                SellProductInfoModel model = new SellProductInfoModel();

                                // As before, items with zero quantity or zero discounted price are
                                // skipped.
                                if (itemCon.Quantity == 0 || itemCon.AfterDiscountPrice == 0)
                                {
                                    continue;
                                }
                                model.Quantity = -1;
                                model.Price = itemCon.Price;
                                model.Pk = itemCon.Pk;
                                model.Name = "【减】" + itemCon.Name;
                                model.AfterDiscountPrice = -itemCon.AfterDiscountPrice;
                                model.Discount = itemCon.Discount;
                                model.StrDiscount = itemCon.StrDiscount;
                                model.StrHandName = itemCon.StrHandName;
                                model.StrHandNo = itemCon.StrHandNo;
                                model.StrRoomName = itemCon.StrRoomName;
                                model.StrRoomNo = itemCon.StrRoomNo;
                                model.StrType = itemCon.StrType;
                                model.LuoDanTime = itemCon.LuoDanTime;
                                model.StrCommissionStaff = "";
                                model.ItemType = itemCon.ItemType;
                                model.Status = 0;
                                model.Guid = itemCon.Guid;
                                model.ccsumstatic = 2;
                                model.Tickets = 1;
                                model.IsDerate = false;
                                model.IsZDXF = itemCon.IsZDXF;
                                model.IsReductionOvertime = false;
                                model.IsMemZsMoney = itemCon.IsMemZsMoney;
                                model.SelectAllProductInfo = itemCon.SelectAllProductInfo;
                                model.MrPrice = itemCon.MrPrice;
                                if (!itemCon.PrestoreItem.t_tc_time.HasValue)
                                {
                                    itemCon.PrestoreItem.t_tc_time = DateTime.Now;
                                }
                                if (!itemCon.PrestoreItem.t_place_order_time.HasValue)
                                {
                                    itemCon.PrestoreItem.t_place_order_time = DateTime.Now;
                                }
                                // The clone is given the "【减】" name, quantity -1 and a total equal
                                // to minus f_modify_price.
                                var pre = itemCon.PrestoreItem.DeepCloneObject();
                                pre.v_item_name = model.Name;
                                pre.f_amount = model.Quantity;
                                pre.f_total_money = pre.f_amount * pre.f_modify_price;
                                model.PrestoreItem = pre;
                                // In grouped mode the line goes under the matching wristband group
                                // or is dropped; in flat mode it is appended to sellItemList.
                                if (isHand)
                                {
                                    //添加到手牌下
                                    var list = SellProductInfoList.FirstOrDefault(c => c.HandData.v_no == itemhand.v_no);
                                    if (list != null)
                                    {
                                        list.SellProductInfoModelList.Add(model);
                                    }
                                }
                                else
                                {
                                    sellItemList.Add(model);
                                }

                                // Clearing IsDerate here keeps a repeat call from adding a second
                                // offset for this item.
                                itemCon.IsDerate = false;


                            }
                        }

                    }
                }
            }
        }
    }
}

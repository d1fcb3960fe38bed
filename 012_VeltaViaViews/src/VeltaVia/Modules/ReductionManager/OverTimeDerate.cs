using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.GoodsManagement;


using GarviTro.BLL.MemberManagement;
using ElmeVia.Models.Model;

namespace VeltaVia.Modules.ReductionManager
{
    /// <summary>
    /// Holds no fields and all members are static, so nothing is shared between calls; each method
    /// changes the collections it is given in place and returns nothing.
    /// </summary>
    public class OverTimeDerate
    {
        /// <summary>
        /// Waives at most one package row when checked goods plus room and service money reach the
        /// threshold. For example, goods of 3 x 40 = 120 plus room money 60 and service money 20
        /// give 200, which reaches a threshold of 180, so the first qualifying package row gets one
        /// offset row.
        /// </summary>
        public static void HandOverTimeDerate(ObservableCollection<SellProductInfoModel> sellItemList, decimal m_i_free_entry_consumption_Over_Time_money, decimal f_room_money, decimal f_fwf_money)
        {
            // This step runs over the whole list, including unchecked rows, and before any early
            // return, so every row with a PrestoreItem ends up with an order number even when
            // nothing is waived. Offset rows clone these items later and inherit that number.
            var contractProductRoomChecked = sellItemList.Where(e => e.PrestoreItem != null && string.IsNullOrEmpty(e.PrestoreItem.v_order_no));
            foreach (var temp in contractProductRoomChecked)
            {
                temp.PrestoreItem.v_order_no = temp.PrestoreItem.v_bills_no;
            }

            // ToList takes a snapshot, so rows added to sellItemList later in this method do not
            // change this list or the loops over lists built from it. When nothing is checked the
            // method ends, and only the order-number copy above has taken effect.
            var listSellProductInfoModel = sellItemList.Where(e => e.IsChecked).ToList();
            if (listSellProductInfoModel == null || listSellProductInfoModel.Count == 0)
            {
                return;
            }

            // i_item_list_type and I_item_list_type are separate properties, and the filter tests
            // both. Because offset rows get ccsumstatic 2 and IsDerate false, they never match
            // this filter on a later call.
            var contractProductRoom = listSellProductInfoModel.Where(e => e.i_item_list_type == 4 && e.Status != -1 && e.IsDerate && e.ccsumstatic == 0 && e.I_item_list_type != 2).ToList();
            if (contractProductRoom == null)
            {
                return;
            }

            // Goods are all checked rows other than type 4 with Status 0, whatever their IsDerate
            // flag. This query is deferred, but it is read only once, in the next statement,
            // before any row is added to the list.
            var goodsRoom = listSellProductInfoModel.Where(e => e.i_item_list_type != 4 && e.Status == 0 && e.I_item_list_type != 2);

            // Uses Quantity times Price rather than AfterDiscountPrice, so discounts on goods do
            // not lower the spending counted toward the threshold. For example, 2 x 50 plus 1 x 30
            // gives 130 before room and service money are added.
            decimal goodsRoomPrice = goodsRoom.Sum(e => e.Quantity * e.Price) + f_room_money + f_fwf_money;

            // The test uses >=, so spending exactly equal to the threshold qualifies.
            if (goodsRoomPrice >= m_i_free_entry_consumption_Over_Time_money)
            {
                // Set after the first offset is built. The next row that passes the inner test
                // then hits the break, so one offset at most is added per call. Rows that fail the
                // inner test do not set the flag.
                bool bool_tc = false;
                foreach (var temp in contractProductRoom)
                {
                    // The filter above lets through every status except -1, but only Status 0 rows
                    // are waived here.
                    if (temp.Status != 0)
                        continue;

                    SellProductInfoModel newSellProductInfoModel = new SellProductInfoModel();

                    {
                        // A nonzero Quantity keeps the per-unit division below from dividing by
                        // zero. Rows with a zero price have nothing to waive, and rows that
                        // already carry a VTradeNo are left alone.
                        if (temp.Quantity != 0 && temp.AfterDiscountPrice != 0 && string.IsNullOrEmpty(temp.VTradeNo))
                        {
                            if (bool_tc)
                                break;
                            bool_tc = true;
                            // Only one unit is offset, whatever the source quantity. With a source
                            // Quantity of 2 and AfterDiscountPrice of 300, the offset row is
                            // Quantity -1 with AfterDiscountPrice -150.
                            newSellProductInfoModel.Quantity = -1;
                            newSellProductInfoModel.Price = temp.Price;
                            newSellProductInfoModel.MrPrice = temp.MrPrice;
                            newSellProductInfoModel.Pk = temp.Pk;
                            newSellProductInfoModel.Name = Constants.strCF + temp.Name;
                            newSellProductInfoModel.AfterDiscountPrice = -(temp.AfterDiscountPrice / temp.Quantity);
                            newSellProductInfoModel.Discount = temp.Discount;
                            newSellProductInfoModel.StrDiscount = temp.StrDiscount;
                            newSellProductInfoModel.StrHandName = temp.StrHandName;
                            newSellProductInfoModel.StrHandNo = temp.StrHandNo;
                            newSellProductInfoModel.StrRoomName = temp.StrRoomName;
                            newSellProductInfoModel.StrRoomNo = temp.StrRoomNo;
                            newSellProductInfoModel.StrType = temp.StrType;
                            newSellProductInfoModel.LuoDanTime = temp.LuoDanTime;
                            newSellProductInfoModel.StrCommissionStaff = "";
                            newSellProductInfoModel.ItemType = temp.ItemType;
                            newSellProductInfoModel.Status = 0;
                            // Reuses the source row's Guid, so the offset and the row it waives
                            // share an identifier.
                            newSellProductInfoModel.Guid = temp.Guid;
                            // ccsumstatic 2 and IsDerate false keep this new row out of every
                            // package filter in this class.
                            newSellProductInfoModel.ccsumstatic = 2;
                            newSellProductInfoModel.Tickets = 0;
                            newSellProductInfoModel.IsDerate = false;
                            newSellProductInfoModel.IsZDXF = temp.IsZDXF;
                            newSellProductInfoModel.IsReductionOvertime = false;
                            newSellProductInfoModel.i_item_list_type = 4;

                            // The missing timestamps are filled on the source PrestoreItem before
                            // it is cloned, so the source and the clone both carry them. Each fill
                            // reads the clock separately.
                            if (!temp.PrestoreItem.t_tc_time.HasValue)
                            {
                                temp.PrestoreItem.t_tc_time = DateTime.Now;
                            }

                            if (!temp.PrestoreItem.t_place_order_time.HasValue)
                            {
                                temp.PrestoreItem.t_place_order_time = DateTime.Now;

                            }


                            if (!temp.PrestoreItem.t_dc_time.HasValue)
                            {
                                temp.PrestoreItem.t_dc_time = DateTime.Now;
                            }

                            // The clone carries the order number and timestamps set above. Its
                            // name and amount are then changed to match the offset row and its
                            // total is zeroed, so the offset's money comes from the row fields,
                            // not from the item.
                            var item = temp.PrestoreItem.DeepCloneObject();
                            item.v_item_name = newSellProductInfoModel.Name;
                            item.f_amount = newSellProductInfoModel.Quantity;
                            item.f_total_money = 0;
                            newSellProductInfoModel.PrestoreItem = item;


                            newSellProductInfoModel.SelectAllProductInfo = temp.SelectAllProductInfo;//进房的商品信息保留
                            // The loop walks the contractProductRoom snapshot, so adding to
                            // sellItemList here does not disturb it.
                            sellItemList.Add(newSellProductInfoModel);


                            // Clearing both flags on the source removes it from the IsDerate and
                            // IsReductionOvertime filters in this class.
                            temp.IsReductionOvertime = false;
                            temp.IsDerate = false;
                        }
                    }

                }
            }

        }


        /// <summary>
        /// Offsets every qualifying package row, not just one. If the package total then exceeds
        /// the goods total, it adds one charge row for the difference, priced from the service item
        /// whose key is m_i_overnight_fee_item.
        /// </summary>
        public static void HandOverTimeFromMoneyDerate(ObservableCollection<SellProductInfoModel> sellItemList, int m_i_overnight_fee_item, decimal f_room_money, decimal f_fwf_money)
        {
            var contractProductRoomChecked = sellItemList.Where(e => e.PrestoreItem != null && string.IsNullOrEmpty(e.PrestoreItem.v_order_no));
            foreach (var temp in contractProductRoomChecked)
            {
                temp.PrestoreItem.v_order_no = temp.PrestoreItem.v_bills_no;
            }

            var listSellProductInfoModel = sellItemList.Where(e => e.IsChecked).ToList();
            if (listSellProductInfoModel == null || listSellProductInfoModel.Count == 0)
            {
                return;
            }
            // Unlike the first method, package rows here need IsReductionOvertime rather than
            // IsDerate, and rows with a VTradeNo are excluded up front.
            var contractProductRoom = listSellProductInfoModel.Where(e => e.i_item_list_type == 4 && e.Status != -1 && e.IsReductionOvertime && e.ccsumstatic == 0 && e.I_item_list_type != 2 && (e.VTradeNo == null || e.VTradeNo == "")).ToList();
            if (contractProductRoom == null)
            {
                return;
            }

            // Goods here must also carry IsReductionOvertime and ccsumstatic 0, so unflagged goods
            // are not counted.
            var goodsRoom = listSellProductInfoModel.Where(e => e.i_item_list_type != 4 && e.Status != -1 && e.IsReductionOvertime && e.ccsumstatic == 0 && e.I_item_list_type != 2);

            // Both totals add the same f_room_money and f_fwf_money, so those amounts cancel out
            // of the comparison and the charge price below.
            decimal goodsRoomPrice = goodsRoom.Where(e => e.i_item_list_type != 4 && e.Status == 0 && e.I_item_list_type != 2).Sum(e => e.Quantity * e.Price) + f_room_money + f_fwf_money;
            // Computed before the offset loop, so this total reflects the package rows as they
            // stand before any offset is added.
            decimal contractProductRoomPrice = contractProductRoom.Where(e => e.i_item_list_type == 4 && e.Status == 0 && e.I_item_list_type != 2).Sum(e => e.Quantity * e.Price) + f_room_money + f_fwf_money;
            // There is no one-row limit here: each package row that passes the inner test gets its
            // own offset.
            foreach (var temp in contractProductRoom)
            {
                if (temp.Status != 0)
                    continue;

                SellProductInfoModel newSellProductInfoModel = new SellProductInfoModel();

                {
                    if (temp.Quantity != 0 && temp.AfterDiscountPrice != 0 && string.IsNullOrEmpty(temp.VTradeNo))
                    {
                        newSellProductInfoModel.Quantity = -1;
                        newSellProductInfoModel.Price = temp.Price;
                        newSellProductInfoModel.MrPrice = temp.MrPrice;
                        newSellProductInfoModel.Pk = temp.Pk;
                        newSellProductInfoModel.Name = Constants.strCF + temp.Name;
                        newSellProductInfoModel.AfterDiscountPrice = -(temp.AfterDiscountPrice / temp.Quantity);
                        newSellProductInfoModel.Discount = temp.Discount;
                        newSellProductInfoModel.StrDiscount = temp.StrDiscount;
                        newSellProductInfoModel.StrHandName = temp.StrHandName;
                        newSellProductInfoModel.StrHandNo = temp.StrHandNo;
                        newSellProductInfoModel.StrRoomName = temp.StrRoomName;
                        newSellProductInfoModel.StrRoomNo = temp.StrRoomNo;
                        newSellProductInfoModel.StrType = temp.StrType;
                        newSellProductInfoModel.LuoDanTime = temp.LuoDanTime;
                        newSellProductInfoModel.StrCommissionStaff = "";
                        newSellProductInfoModel.ItemType = temp.ItemType;
                        newSellProductInfoModel.Status = 0;
                        newSellProductInfoModel.Guid = temp.Guid;
                        newSellProductInfoModel.ccsumstatic = 2;
                        newSellProductInfoModel.Tickets = 0;
                        newSellProductInfoModel.IsDerate = false;
                        newSellProductInfoModel.IsZDXF = temp.IsZDXF;
                        newSellProductInfoModel.IsReductionOvertime = false;
                        newSellProductInfoModel.i_item_list_type = 4;

                        // Only these two timestamps are filled in this loop, and t_dc_time is left
                        // as it is.
                        if (!temp.PrestoreItem.t_tc_time.HasValue)
                        {
                            temp.PrestoreItem.t_tc_time = DateTime.Now;
                        }

                        if (!temp.PrestoreItem.t_place_order_time.HasValue)
                        {
                            temp.PrestoreItem.t_place_order_time = DateTime.Now;

                        }


                        var item = temp.PrestoreItem.DeepCloneObject();
                        item.v_item_name = newSellProductInfoModel.Name;
                        item.f_amount = newSellProductInfoModel.Quantity;
                        item.f_total_money = 0;
                        newSellProductInfoModel.PrestoreItem = item;

                        newSellProductInfoModel.SelectAllProductInfo = temp.SelectAllProductInfo;//进房的商品信息保留
                        sellItemList.Add(newSellProductInfoModel);

                        temp.IsDerate = false;
                        temp.IsReductionOvertime = false;
                    }
                }
            }

            // For example, package rows of 2 x 150 = 300 and goods of 1 x 120 = 120, each plus
            // room 50 and service 10, compare 180 < 360, so a charge row of 360 - 180 = 180 is
            // added.
            if (goodsRoomPrice < contractProductRoomPrice)
            {
                // With no package row selected there is no row to take hand, room and item details
                // from, so no charge is added.
                if (contractProductRoom == null || contractProductRoom.Count <= 0)
                {
                    return;
                }

                // When the service item cannot be found, the method returns, but the offsets added
                // above stay in the list.
                GarviTro.base_server_item_info ServerItemInfo = GoodsManagement.Instance.GetServiceItemModel(m_i_overnight_fee_item);

                if (ServerItemInfo == null)
                    return;

                // The first selected package row supplies the hand, room, IsZDXF flag and
                // PrestoreItem template. It is picked whether or not its status let it be offset.
                SellProductInfoModel endtemp = contractProductRoom.FirstOrDefault();
                SellProductInfoModel newSellProductInfoModel = new SellProductInfoModel();
                // The charge is a single unit at the shortfall price. AfterDiscountPrice equals
                // Price and Discount is 100, so the whole difference is charged.
                newSellProductInfoModel.Quantity = 1;
                newSellProductInfoModel.Price = contractProductRoomPrice - goodsRoomPrice;
                newSellProductInfoModel.Pk = ServerItemInfo.pk;
                newSellProductInfoModel.Name = Constants.strCF + ServerItemInfo.v_name;
                newSellProductInfoModel.AfterDiscountPrice = newSellProductInfoModel.Price;
                newSellProductInfoModel.MrPrice = newSellProductInfoModel.MrPrice;
                newSellProductInfoModel.Discount = 100;
                newSellProductInfoModel.StrHandName = endtemp.StrHandName;
                newSellProductInfoModel.StrHandNo = endtemp.StrHandNo;
                newSellProductInfoModel.StrRoomName = endtemp.StrRoomName;
                newSellProductInfoModel.StrRoomNo = endtemp.StrRoomNo;
                newSellProductInfoModel.StrType = ServerItemInfo.v_type_name;
                newSellProductInfoModel.LuoDanTime = DateTime.Now;
                newSellProductInfoModel.StrCommissionStaff = "";
                newSellProductInfoModel.ItemType = ServerItemInfo.i_type_pk;
                newSellProductInfoModel.Status = 0;
                // A fresh Guid, unlike the offset rows, so the charge is not tied to any one
                // package row.
                newSellProductInfoModel.Guid = Guid.NewGuid().ToString();
                newSellProductInfoModel.ccsumstatic = 2;
                newSellProductInfoModel.Tickets = 0;
                newSellProductInfoModel.IsDerate = false;
                newSellProductInfoModel.IsZDXF = endtemp.IsZDXF;
                newSellProductInfoModel.IsReductionOvertime = false;
                newSellProductInfoModel.i_item_list_type = 4;

                // All three timestamps are filled on the template row's item before it is cloned
                // for the charge row.
                if (!endtemp.PrestoreItem.t_tc_time.HasValue)
                {
                    endtemp.PrestoreItem.t_tc_time = DateTime.Now;
                }

                if (!endtemp.PrestoreItem.t_place_order_time.HasValue)
                {
                    endtemp.PrestoreItem.t_place_order_time = DateTime.Now;

                }

                if (!endtemp.PrestoreItem.t_dc_time.HasValue)
                {
                    endtemp.PrestoreItem.t_dc_time = DateTime.Now;
                }


                // The clone takes the service item's prefixed name and an amount of 1, and its
                // total is zeroed like the offset clones.
                var item = endtemp.PrestoreItem.DeepCloneObject();
                item.v_item_name = newSellProductInfoModel.Name;
                item.f_amount = newSellProductInfoModel.Quantity;
                item.f_total_money = 0;
                newSellProductInfoModel.PrestoreItem = item;

                // Points the new row's own product info at the service item instead of sharing a
                // package row's SelectAllProductInfo.
                newSellProductInfoModel.SelectAllProductInfo.Productinfo = ServerItemInfo;//进房的商品信息保留
                sellItemList.Add(newSellProductInfoModel);
            }


        }


        /// <summary>
        /// Offsets package rows when a marketing plan's conditions are met by the checked goods.
        /// Plans are read in order, and the first plan whose condition holds does its offsets and
        /// ends the method, so one plan at most applies per call.
        /// </summary>
        public static void HandOverTimeDprogrammeDerate(ObservableCollection<SellProductInfoModel> sellItemList)
        {
            var contractProductRoomChecked = sellItemList.Where(e => e.PrestoreItem != null && string.IsNullOrEmpty(e.PrestoreItem.v_order_no));
            foreach (var temp in contractProductRoomChecked)
            {
                temp.PrestoreItem.v_order_no = temp.PrestoreItem.v_bills_no;
            }

            // Starts from the plans fetched with 0 as the second argument. Plans for the current
            // member's type are appended after them, so the general plans are tried first.
            var planbreaks = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(2, 0);

            // When no member is loaded, or the member's type cannot be found, only the general
            // plans are used.
            var memdata = MemberManager.MemberManager.MemberData;
            if (memdata != null)
            {
                mem_type memType = MemberProfileManager.Instance.getLxModel(memdata.v_hy_lx_no);
                if (memType != null)
                {
                    List<sale_plan_breaks> breakList = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(2, memType.pk);
                    if (breakList != null && breakList.Count > 0)
                    {
                        planbreaks.AddRange(breakList);
                    }
                }
            }
            if (planbreaks == null)
                return;

            // With no plans, the method returns before the checked rows are even read.
            if (planbreaks.Count == 0)
            {
                return;
            }



            var listSellProductInfoModel = sellItemList.Where(e => e.IsChecked).ToList();
            if (listSellProductInfoModel == null || listSellProductInfoModel.Count == 0)
            {
                return;
            }

            // Both package rows and goods must have Status 0, IsReductionOvertime set and
            // ccsumstatic 0. Both are snapshots, so rows added to sellItemList below do not affect
            // them.
            var contractProductRoom = listSellProductInfoModel.Where(e => e.i_item_list_type == 4 && e.Status == 0 && e.IsReductionOvertime && e.ccsumstatic == 0 && e.I_item_list_type != 2).ToList();

            var goodsRoom = listSellProductInfoModel.Where(e => e.i_item_list_type != 4 && e.Status == 0 && e.IsReductionOvertime && e.ccsumstatic == 0 && e.I_item_list_type != 2).ToList();
            // Each branch ends in a return once its condition is met, and the cap check also
            // returns, so later plans are reached only when earlier ones do not fire.
            foreach (var planbreakItem in planbreaks)
            {
                // Plans whose detail list is null or empty are skipped.
                var planbreakDetai = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(planbreakItem.pk);//方案明细
                if (planbreakDetai == null || planbreakDetai.Count == 0)
                {
                    continue;
                }

                // Mode 1: a single goods row that matches any detail of the plan is enough.
                if (planbreakItem.i_break_mode.GetValueOrDefault() == 1)
                {
                    foreach (var temp in goodsRoom)
                    {
                        if (temp.PrestoreItem == null)
                            continue;

                        // A detail matches a goods row when its goods type equals the row's
                        // PrestoreItem.i_item_classify, its good key equals the row's Pk, and its
                        // type key equals the row's ItemType.
                        var detail = planbreakDetai.FirstOrDefault(e => e.i_goods_type == temp.PrestoreItem.i_item_classify && e.i_good_pk == temp.Pk && e.i_type_pk == temp.ItemType);
                        if (detail == null)
                            continue;
                        // The counter starts at 0 and is checked before it is incremented, so with
                        // a cap of N at most N rows are offset. A cap of 0 or null means no limit.
                        int breakCount = 0;
                        foreach (var sellItem in contractProductRoom)
                        {
                            // Rows already carrying a VTradeNo are not waived.
                            if (sellItem.Status != 0 || !string.IsNullOrEmpty(sellItem.VTradeNo))
                            {
                                continue;
                            }
                            // This return ends the whole method, not just this loop, so no other
                            // plan or goods row is tried once the cap is reached.
                            if (planbreakItem.f_max_jm_amount > 0 && breakCount >= planbreakItem.f_max_jm_amount.Value)
                            {
                                return;
                            }
                            SellProductInfoModel newSellProductInfoModel = new SellProductInfoModel();

                            // A zero quantity or zero price skips just this row, so later package
                            // rows are still waived.
                            if (sellItem.Quantity == 0 || sellItem.AfterDiscountPrice == 0)
                            {
                                continue;
                            }
                            // The full quantity is reversed, unlike the one-unit offsets in the
                            // other methods. For example, Quantity 3 with AfterDiscountPrice 270
                            // gives an offset of Quantity -3 at AfterDiscountPrice -90.
                            newSellProductInfoModel.Quantity = -sellItem.Quantity;
                            newSellProductInfoModel.Price = sellItem.Price;
                            newSellProductInfoModel.MrPrice = sellItem.MrPrice;
                            newSellProductInfoModel.Pk = sellItem.Pk;
                            newSellProductInfoModel.Name = Constants.strCF + sellItem.Name;
                            newSellProductInfoModel.AfterDiscountPrice = -(sellItem.AfterDiscountPrice / sellItem.Quantity);
                            newSellProductInfoModel.Discount = sellItem.Discount;
                            newSellProductInfoModel.StrDiscount = sellItem.StrDiscount;
                            newSellProductInfoModel.StrHandName = sellItem.StrHandName;
                            newSellProductInfoModel.StrHandNo = sellItem.StrHandNo;
                            newSellProductInfoModel.StrRoomName = sellItem.StrRoomName;
                            newSellProductInfoModel.StrRoomNo = sellItem.StrRoomNo;
                            newSellProductInfoModel.StrType = sellItem.StrType;
                            newSellProductInfoModel.LuoDanTime = sellItem.LuoDanTime;
                            newSellProductInfoModel.StrCommissionStaff = "";
                            newSellProductInfoModel.ItemType = sellItem.ItemType;
                            newSellProductInfoModel.Status = 0;
                            newSellProductInfoModel.Guid = sellItem.Guid;
                            newSellProductInfoModel.ccsumstatic = 2;
                            // Plan offsets set Tickets to 1, where the threshold-based offsets set
                            // 0.
                            newSellProductInfoModel.Tickets = 1;
                            newSellProductInfoModel.IsDerate = false;
                            newSellProductInfoModel.IsZDXF = sellItem.IsZDXF;
                            newSellProductInfoModel.IsReductionOvertime = false;

                            if (!sellItem.PrestoreItem.t_tc_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_tc_time = DateTime.Now;
                            }

                            if (!sellItem.PrestoreItem.t_place_order_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_place_order_time = DateTime.Now;
                            }


                            if (!sellItem.PrestoreItem.t_dc_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_dc_time = DateTime.Now;
                            }

                            var item = sellItem.PrestoreItem.DeepCloneObject();
                            item.v_item_name = newSellProductInfoModel.Name;
                            item.f_amount = newSellProductInfoModel.Quantity;
                            item.f_total_money = 0;
                            newSellProductInfoModel.PrestoreItem = item;

                            newSellProductInfoModel.SelectAllProductInfo = sellItem.SelectAllProductInfo;//进房的商品信息保留
                            sellItemList.Add(newSellProductInfoModel);

                            sellItem.IsReductionOvertime = false;
                            sellItem.IsDerate = false;
                            // Counts only offsets actually added; skipped rows do not count toward
                            // the cap.
                            breakCount++;
                        }
                        // Returns after the first goods row that matches a detail, even if no
                        // package row was offset, so later goods rows and later plans are never
                        // examined.
                        return;

                    }
                }
                else if (planbreakItem.i_break_mode.GetValueOrDefault() == 2)
                {
                    // Mode 2: the flag stays true only if every detail of the plan has a matching
                    // goods row, using the same three-key match as mode 1.
                    bool bFBuChai = true;

                    foreach (var detail in planbreakDetai)
                    {
                        if (!bFBuChai)
                        {
                            break;
                        }
                        var nowContract = goodsRoom.FirstOrDefault(e => e.PrestoreItem != null && e.PrestoreItem.i_item_classify == detail.i_goods_type && e.ItemType == detail.i_type_pk && e.Pk == detail.i_good_pk);
                        if (nowContract == null)
                        {
                            bFBuChai = false;
                            break;
                        }
                    }
                    // When any detail is unmatched, this plan does nothing and the outer loop
                    // moves on to the next plan.
                    if (bFBuChai)
                    {
                        int breakCount = 0;
                        foreach (var sellItem in contractProductRoom)
                        {
                            if (sellItem.Status != 0 || !string.IsNullOrEmpty(sellItem.VTradeNo))
                            {
                                continue;
                            }
                            if (planbreakItem.f_max_jm_amount > 0 && breakCount >= planbreakItem.f_max_jm_amount.Value)
                            {
                                return;
                            }
                            SellProductInfoModel newSellProductInfoModel = new SellProductInfoModel();

                            if (sellItem.Quantity == 0 || sellItem.AfterDiscountPrice == 0)
                            {
                                continue;
                            }
                            newSellProductInfoModel.Quantity = -sellItem.Quantity;
                            newSellProductInfoModel.Price = sellItem.Price;
                            newSellProductInfoModel.MrPrice = sellItem.MrPrice;
                            newSellProductInfoModel.Pk = sellItem.Pk;
                            newSellProductInfoModel.Name = Constants.strCF + sellItem.Name;
                            newSellProductInfoModel.AfterDiscountPrice = -(sellItem.AfterDiscountPrice / sellItem.Quantity);
                            newSellProductInfoModel.Discount = sellItem.Discount;
                            newSellProductInfoModel.StrDiscount = sellItem.StrDiscount;
                            newSellProductInfoModel.StrHandName = sellItem.StrHandName;
                            newSellProductInfoModel.StrHandNo = sellItem.StrHandNo;
                            newSellProductInfoModel.StrRoomName = sellItem.StrRoomName;
                            newSellProductInfoModel.StrRoomNo = sellItem.StrRoomNo;
                            newSellProductInfoModel.StrType = sellItem.StrType;
                            newSellProductInfoModel.LuoDanTime = sellItem.LuoDanTime;
                            newSellProductInfoModel.StrCommissionStaff = "";
                            newSellProductInfoModel.ItemType = sellItem.ItemType;
                            newSellProductInfoModel.Status = 0;
                            newSellProductInfoModel.Guid = sellItem.Guid;
                            newSellProductInfoModel.ccsumstatic = 2;
                            newSellProductInfoModel.Tickets = 1;
                            newSellProductInfoModel.IsDerate = false;
                            newSellProductInfoModel.IsZDXF = sellItem.IsZDXF;
                            newSellProductInfoModel.IsReductionOvertime = false;

                            if (!sellItem.PrestoreItem.t_tc_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_tc_time = DateTime.Now;
                            }

                            if (!sellItem.PrestoreItem.t_place_order_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_place_order_time = DateTime.Now;

                            }


                            if (!sellItem.PrestoreItem.t_dc_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_dc_time = DateTime.Now;
                            }

                            var item = sellItem.PrestoreItem.DeepCloneObject();
                            item.v_item_name = newSellProductInfoModel.Name;
                            item.f_amount = newSellProductInfoModel.Quantity;
                            item.f_total_money = 0;
                            newSellProductInfoModel.PrestoreItem = item;

                            newSellProductInfoModel.SelectAllProductInfo = sellItem.SelectAllProductInfo;//进房的商品信息保留
                            sellItemList.Add(newSellProductInfoModel);


                            sellItem.IsReductionOvertime = false;
                            sellItem.IsDerate = false;
                            breakCount++;

                        }
                        // Returns once the plan's offsets are done, even if every package row was
                        // skipped.
                        return;

                    }

                }
                else if (planbreakItem.i_break_mode.GetValueOrDefault() == 3)
                {
                    // Mode 3: counts the details that have a matching goods row. Each detail
                    // counts at most once, but one goods row can satisfy several details.
                    int nowCount = 0;
                    foreach (var detail in planbreakDetai)
                    {
                        var nowContract = goodsRoom.FirstOrDefault(e => e.PrestoreItem != null && e.PrestoreItem.i_item_classify == detail.i_goods_type && e.ItemType == detail.i_type_pk && e.Pk == detail.i_good_pk);
                        if (nowContract != null)
                        {
                            nowCount++;
                        }
                    }
                    // For example, a plan with 4 details, 2 of them matched and f_amount 2,
                    // qualifies, while f_amount 3 would send the loop on to the next plan.
                    if (nowCount >= planbreakItem.f_amount)
                    {
                        int breakCount = 0;
                        foreach (var sellItem in contractProductRoom)
                        {
                            if (sellItem.Status != 0 || !string.IsNullOrEmpty(sellItem.VTradeNo))
                            {
                                continue;
                            }
                            if (planbreakItem.f_max_jm_amount > 0 && breakCount >= planbreakItem.f_max_jm_amount.Value)
                            {
                                return;
                            }
                            SellProductInfoModel newSellProductInfoModel = new SellProductInfoModel();

                            if (sellItem.Quantity == 0 || sellItem.AfterDiscountPrice == 0)
                            {
                                continue;
                            }
                            newSellProductInfoModel.Quantity = -sellItem.Quantity;
                            newSellProductInfoModel.Price = sellItem.Price;
                            newSellProductInfoModel.MrPrice = sellItem.MrPrice;
                            newSellProductInfoModel.Pk = sellItem.Pk;
                            newSellProductInfoModel.Name = Constants.strCF + sellItem.Name;
                            newSellProductInfoModel.AfterDiscountPrice = -(sellItem.AfterDiscountPrice / sellItem.Quantity);
                            newSellProductInfoModel.Discount = sellItem.Discount;
                            newSellProductInfoModel.StrDiscount = sellItem.StrDiscount;
                            newSellProductInfoModel.StrHandName = sellItem.StrHandName;
                            newSellProductInfoModel.StrHandNo = sellItem.StrHandNo;
                            newSellProductInfoModel.StrRoomName = sellItem.StrRoomName;
                            newSellProductInfoModel.StrRoomNo = sellItem.StrRoomNo;
                            newSellProductInfoModel.StrType = sellItem.StrType;
                            newSellProductInfoModel.LuoDanTime = sellItem.LuoDanTime;
                            newSellProductInfoModel.StrCommissionStaff = "";
                            newSellProductInfoModel.ItemType = sellItem.ItemType;
                            newSellProductInfoModel.Status = 0;
                            newSellProductInfoModel.Guid = sellItem.Guid;
                            newSellProductInfoModel.ccsumstatic = 2;
                            newSellProductInfoModel.Tickets = 1;
                            newSellProductInfoModel.IsDerate = false;
                            newSellProductInfoModel.IsZDXF = sellItem.IsZDXF;
                            newSellProductInfoModel.IsReductionOvertime = false;

                            if (!sellItem.PrestoreItem.t_tc_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_tc_time = DateTime.Now;
                            }

                            if (!sellItem.PrestoreItem.t_place_order_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_place_order_time = DateTime.Now;

                            }


                            if (!sellItem.PrestoreItem.t_dc_time.HasValue)
                            {
                                sellItem.PrestoreItem.t_dc_time = DateTime.Now;
                            }

                            var item = sellItem.PrestoreItem.DeepCloneObject();
                            item.v_item_name = newSellProductInfoModel.Name;
                            item.f_amount = newSellProductInfoModel.Quantity;
                            item.f_total_money = 0;
                            newSellProductInfoModel.PrestoreItem = item;

                            newSellProductInfoModel.SelectAllProductInfo = sellItem.SelectAllProductInfo;//进房的商品信息保留
                            sellItemList.Add(newSellProductInfoModel);


                            sellItem.IsReductionOvertime = false;
                            sellItem.IsDerate = false;
                            breakCount++;

                        }
                        // As in the other modes, a plan that qualifies ends the method here.
                        return;
                    }

                }
            }
        }


        /// <summary>
        /// Works on a plain list and also pushes each offset into the matching hand's own list in
        /// SellProductInfoList. The ratio of spending to threshold sets how many package rows may
        /// be waived, with one offset at most per vDdNo.
        /// </summary>
        public static void HandOverTimeCheckMoneyDerate(List<SellProductInfoModel> m_SellProductInfoModelList, decimal m_i_free_entry_consumption_Over_Time_money, decimal roomMoney, decimal fwfMoney, ObservableCollection<ListHandModel> SellProductInfoList)
        {
            // A zero threshold ends the method at once, which also keeps the division further down
            // from dividing by zero.
            if (m_i_free_entry_consumption_Over_Time_money == 0)
            {
                return;
            }

            var contractProductRoomChecked = m_SellProductInfoModelList.Where(e => e.PrestoreItem != null && string.IsNullOrEmpty(e.PrestoreItem.v_order_no));
            foreach (var temp in contractProductRoomChecked)
            {
                temp.PrestoreItem.v_order_no = temp.PrestoreItem.v_bills_no;
            }

            var listSellProductInfoModel = m_SellProductInfoModelList.Where(e => e.IsChecked).ToList();
            if (listSellProductInfoModel == null || listSellProductInfoModel.Count == 0)
            {
                return;
            }

            // This filter excludes Status 1 rather than -1, but the loop below still acts only on
            // Status 0 rows.
            var contractProductRoom = listSellProductInfoModel.Where(e => e.i_item_list_type == 4 && e.Status != 1 && e.IsDerate && e.ccsumstatic == 0 && e.I_item_list_type != 2).ToList();
            if (contractProductRoom == null)
            {
                return;
            }

            var goodsRoom = listSellProductInfoModel.Where(e => e.i_item_list_type != 4 && e.Status == 0 && e.I_item_list_type != 2);
            decimal goodsRoomPrice = goodsRoom.Sum(e => e.Quantity * e.Price) + roomMoney + fwfMoney;

            // Records each vDdNo already handled, so that two package rows sharing a vDdNo produce
            // one offset at most.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (goodsRoomPrice >= m_i_free_entry_consumption_Over_Time_money)
            {
                // The ratio is not rounded, and the loop test is breakCount >= 1, so ratio k
                // allows floor(k) offsets. For example, spending 250 over threshold 100 gives
                // 2.5, so offsets run at 2.5 and 1.5, which is two.
                decimal breakCount = goodsRoomPrice / m_i_free_entry_consumption_Over_Time_money;
                foreach (var temp in contractProductRoom)
                {
                    if (temp.Status != 0)
                        continue;

                    // The key is recorded before the inner test, so a row that fails that test
                    // still claims its vDdNo, and later rows with the same vDdNo are skipped.
                    if (dic.ContainsKey(temp.vDdNo))
                        continue;
                    else
                        dic.Add(temp.vDdNo, temp.Guid);

                    SellProductInfoModel newSellProductInfoModel = new SellProductInfoModel();

                    {
                        if (temp.Quantity != 0 && temp.AfterDiscountPrice != 0 && breakCount >= 1 && string.IsNullOrEmpty(temp.VTradeNo))
                        {
                            // The allowance is used up before the hand lookup below, so a row
                            // whose hand is not found still costs one unit of allowance without
                            // getting an offset.
                            breakCount -= 1;
                            // One unit is offset at minus the per-unit price, as in the first
                            // method.
                            newSellProductInfoModel.Quantity = -1;
                            newSellProductInfoModel.Price = temp.Price;
                            newSellProductInfoModel.MrPrice = temp.MrPrice;
                            newSellProductInfoModel.Pk = temp.Pk;
                            newSellProductInfoModel.Name = Constants.strCF + temp.Name;
                            newSellProductInfoModel.AfterDiscountPrice = -(temp.AfterDiscountPrice / temp.Quantity);
                            newSellProductInfoModel.Discount = temp.Discount;
                            newSellProductInfoModel.StrDiscount = temp.StrDiscount;
                            newSellProductInfoModel.StrHandName = temp.StrHandName;
                            newSellProductInfoModel.StrHandNo = temp.StrHandNo;
                            newSellProductInfoModel.StrRoomName = temp.StrRoomName;
                            newSellProductInfoModel.StrRoomNo = temp.StrRoomNo;
                            newSellProductInfoModel.StrType = temp.StrType;
                            newSellProductInfoModel.LuoDanTime = temp.LuoDanTime;
                            newSellProductInfoModel.StrCommissionStaff = "";
                            newSellProductInfoModel.ItemType = temp.ItemType;
                            newSellProductInfoModel.Status = 0;
                            newSellProductInfoModel.Guid = temp.Guid;
                            newSellProductInfoModel.IsZDXF = temp.IsZDXF;
                            newSellProductInfoModel.ccsumstatic = 2;
                            newSellProductInfoModel.Tickets = 0;
                            newSellProductInfoModel.i_item_list_type = 4;


                            if (!temp.PrestoreItem.t_tc_time.HasValue)
                            {
                                temp.PrestoreItem.t_tc_time = DateTime.Now;
                            }

                            if (!temp.PrestoreItem.t_place_order_time.HasValue)
                            {
                                temp.PrestoreItem.t_place_order_time = DateTime.Now;

                            }


                            if (!temp.PrestoreItem.t_dc_time.HasValue)
                            {
                                temp.PrestoreItem.t_dc_time = DateTime.Now;
                            }

                            var item = temp.PrestoreItem.DeepCloneObject();
                            item.v_item_name = newSellProductInfoModel.Name;
                            item.f_amount = newSellProductInfoModel.Quantity;
                            item.f_total_money = 0;
                            newSellProductInfoModel.PrestoreItem = item;

                            newSellProductInfoModel.SelectAllProductInfo = temp.SelectAllProductInfo;//进房的商品信息保留
                            // The offset is kept only when a hand with v_no equal to the row's
                            // StrHandNo exists. Otherwise the built row is dropped and the source
                            // flags stay set.
                            if (SellProductInfoList.FirstOrDefault(e => e.HandData.v_no == temp.StrHandNo) != null)
                            {
                                temp.IsDerate = false;
                                temp.IsReductionOvertime = false;
                                // The same offset object goes into the hand's own list and into
                                // the flat list, so both views show it.
                                SellProductInfoList.FirstOrDefault(e => e.HandData.v_no == temp.StrHandNo).SellProductInfoModelList.Add(newSellProductInfoModel);
                                // The loop walks the contractProductRoom snapshot, so adding to
                                // m_SellProductInfoModelList here does not disturb it.
                                m_SellProductInfoModelList.Add(newSellProductInfoModel);
                            }


                        }
                    }
                }
            }
        }

    }
}

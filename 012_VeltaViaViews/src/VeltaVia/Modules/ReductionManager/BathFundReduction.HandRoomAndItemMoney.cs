/*
 * Builds negative lines on a checkout's sale list. One routine cancels unsettled room charges, one
 * per selected hand entry; the other gives product lines away as gifts once room spending reaches
 * a threshold. Each new line copies a source line with Quantity -1, a negated unit price,
 * ccsumstatic 2 and a "(房)" or "(赠)" prefix on the name. It also carries a clone of the source's
 * PrestoreItem, renamed and repriced to match. The prefixed names are how each routine finds lines
 * it made earlier, and lines are tied to their hand by Guid. Both routines change the passed
 * collections and source items in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using ElmeVia.Modules.CheckoutManager;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Models.Model;

namespace VeltaVia.Modules.ReductionManager
{
    public partial class BathFundReduction
    {
        /// <summary>
        /// Cancels room charges (ItemType 1) for the selected attendants by adding one negative
        /// "(房)" offset line per unsettled room item. The list it works on is mutated in place;
        /// when isHand is true, sellItemList is rebuilt from SellProductInfoList and each offset
        /// is also added to the hand with the same Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReductionHandCorrelationRoom(List<GarviTro.base_hand_info> m_SelectHandInfoList, ObservableCollection<SellProductInfoModel> sellItemList, ObservableCollection<ListHandModel> SellProductInfoList, bool isHand = false)
        {
            // Nothing is done without a selected hand entry, since the entry count sets how many
            // passes run below.
            if (m_SelectHandInfoList == null || m_SelectHandInfoList.Count == 0)
            { return; }
            // The emptiness check follows the mode: in hand mode the per-hand lists are the source
            // and sellItemList is ignored, otherwise sellItemList is the only input.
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
                // Reassigning the parameter makes a local flat list, and the caller's sellItemList
                // is not touched. In hand mode, new offsets reach the caller only through the hand
                // lists in the isHand branch further down. The flat list holds the same item
                // objects as the hands, so field changes on an item show in both.
                sellItemList = new ObservableCollection<SellProductInfoModel>();
                foreach (var item in SellProductInfoList)
                {
                    if (item.SellProductInfoModelList != null && item.SellProductInfoModelList.Count > 0)
                    {
                        foreach (var itemsells in item.SellProductInfoModelList)
                        {
                            sellItemList.Add(itemsells);
                        }

                    }
                }
            }

            // The attendant values themselves are never read, so each pass repeats the same scan;
            // the name check below keeps later passes from adding a second offset for an item
            // already covered. An offset already in the list stands for one attendant, so running
            // this again adds none for the same attendants.
            var coveredNames = new List<string>();
            // Each pass adds at most one offset, because both making one and meeting an older,
            // uncounted one end the pass. With two entries and unsettled room lines A, B and C
            // that have no offsets, pass one offsets A, pass two steps over A as covered and
            // offsets B, and C is left alone.
            foreach (var items in m_SelectHandInfoList)
            {
                // Where never returns null, so this check never skips. Offset lines (ccsumstatic
                // 2) are left out, so no offset is made of an offset.
                var cnotall = sellItemList.Where(x => x.ItemType == 1 && x.ccsumstatic != 2).ToList();
                if (cnotall == null)
                { continue; }

                foreach (var tt in cnotall)
                {

                    // Lines with a non-zero Status or a trade number get no offset.
                    if (tt.Status != 0 || !string.IsNullOrEmpty(tt.VTradeNo))
                    {

                        continue; ;
                    }
                    // The offset needs the source's PrestoreItem to clone, so lines without one
                    // are passed over.
                    if (tt.PrestoreItem == null)
                    { continue; }
                    string name = "(房)" + tt.Name;
                    // Offsets are found again by their "(房)" name, so an existing offset for this
                    // item is not duplicated; one not yet counted in this call ends the pass.
                    var getone = sellItemList.FirstOrDefault(x => x.Name == name);
                    if (getone == null)
                    {
                        SellProductInfoModel mto = new SellProductInfoModel();
                        // A zero Quantity would divide by zero in the unit price below, and a zero
                        // price would give a zero offset.
                        if (tt.Quantity == 0 || tt.AfterDiscountPrice == 0)
                        { continue; }
                        mto.Quantity = -1;
                        mto.Price = tt.Price;
                        mto.Pk = tt.Pk;
                        mto.Name = "(房)" + tt.Name;
                        // The offset takes back one unit: AfterDiscountPrice 300 over Quantity 2
                        // gives -150, matching Quantity -1.
                        mto.AfterDiscountPrice = -(tt.AfterDiscountPrice / tt.Quantity);
                        mto.Discount = tt.Discount;
                        mto.StrDiscount = tt.StrDiscount;
                        mto.StrHandName = tt.StrHandName;
                        mto.StrHandNo = tt.StrHandNo;
                        mto.StrRoomName = tt.StrRoomName;
                        mto.StrRoomNo = tt.StrRoomNo;
                        mto.StrType = tt.StrType;
                        mto.LuoDanTime = tt.LuoDanTime;
                        mto.StrCommissionStaff = "";
                        mto.ItemType = tt.ItemType;
                        mto.Status = tt.Status;
                        mto.Guid = tt.Guid;
                        mto.ccsumstatic = 2;
                        mto.Tickets = 1;
                        mto.IsDerate = false;
                        mto.IsZDXF = tt.IsZDXF;
                        mto.IsReductionOvertime = false;
                        mto.IsMemZsMoney = tt.IsMemZsMoney;
                        mto.SelectAllProductInfo = tt.SelectAllProductInfo;
                        mto.MrPrice = tt.MrPrice;
                        // Missing times are written onto the source item itself before cloning, so
                        // the clone carries them too.
                        if (!tt.PrestoreItem.t_tc_time.HasValue)
                        {
                            tt.PrestoreItem.t_tc_time = DateTime.Now;
                        }
                        if (!tt.PrestoreItem.t_place_order_time.HasValue)
                        {
                            tt.PrestoreItem.t_place_order_time = DateTime.Now;
                        }
                        // Only the returned object is renamed and set to one negative unit; its
                        // total is -1 times the modify price, so f_modify_price 150 gives
                        // f_total_money -150.
                        var en = tt.PrestoreItem.DeepCloneObject();
                        en.v_item_name = mto.Name;
                        en.f_amount = mto.Quantity;
                        en.f_total_money = en.f_amount * en.f_modify_price;
                        mto.PrestoreItem = en;
                        sellItemList.Add(mto);
                        // Recording the name lets later passes step over this item instead of
                        // stopping on its new offset.
                        coveredNames.Add(name);
                        if (isHand)
                        {
                            // The hand is matched by the source's Guid, which the offset shares;
                            // with no match the offset stays only in the local flat list.
                            var hand = SellProductInfoList.FirstOrDefault(p => p.Guid == tt.Guid);
                            if (hand != null && hand.SellProductInfoModelList != null)
                            {
                                hand.SellProductInfoModelList.Add(mto);
                            }
                        }
                        // Ending the pass here keeps it to one new offset; the next entry's pass
                        // starts a fresh scan from the first room line.
                        tt.IsDerate = false;
                        break;


                    }
                    else if (coveredNames.Contains(name))
                    {
                        // A name recorded earlier in this call means this item is done, so
                        // scanning moves on to the next room line.
                        continue;
                    }
                    else
                    {
                        // An offset from before this call, met for the first time, uses up the
                        // pass without adding anything, so it stands for one entry.
                        coveredNames.Add(name);
                        break;
                    }
                  
                }
            }


        }
     
        /// <summary>
        /// Gives product lines (ItemType 0) away as "(赠)" lines once room spending reaches
        /// m_i_free_entry_consumption_money. Mode 1 frees one unit on each of as many lines as
        /// there are whole multiples of the threshold in spending; mode 2 frees one unit of the
        /// first product line. Other freeEntryWay values add nothing. New lines go to both
        /// m_SellProductInfoModelList and the hand with the matching Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReductionBatnItemForConsMonryToMoney(List<SellProductInfoModel> m_SellProductInfoModelList, decimal m_i_free_entry_consumption_money, decimal roomMoney, decimal fwfMoney, ObservableCollection<ListHandModel> SellProductInfoList, int freeEntryWay)
        {
            // Any exception inside is caught and dropped, so a throw partway through leaves the
            // lines added so far in place, and the caller sees a normal return.
            try
            {

                // A zero threshold returns early; mode 1 would also divide by it.
                if (m_i_free_entry_consumption_money == 0)
                {
                    return;
                }

                // Gift lines (ccsumstatic 2) are left out, so no gift is made of a gift.
                var m_SellCustom = m_SellProductInfoModelList.Where(x => x.ItemType == 0 && x.ccsumstatic != 2).ToList();
                if (m_SellCustom == null)
                { return; }
                var consum = m_SellProductInfoModelList.Where(p => p.ItemType == 1).Sum(p => p.AfterDiscountPrice) + roomMoney + fwfMoney;

                // Below the threshold nothing is given.
                if (consum >= m_i_free_entry_consumption_money)
                {
                    if (freeEntryWay == 1)
                    {
                        // The count is rounded down, so 250 / 100 gives 2, and items are freed
                        // only while the count is above zero, which is two items.
                        Decimal Countsldcpmary = Math.Floor(consum / m_i_free_entry_consumption_money);
                        // Lines are taken in list order, so earlier product lines use the
                        // allowance first.
                        foreach (var items in m_SellCustom)
                        {


                            // Lines with a non-zero Status or a trade number are never given away.
                            if (items.Status != 0 || !string.IsNullOrEmpty(items.VTradeNo))
                            {

                                continue;
                            }
                            var mto = new SellProductInfoModel();

                            // Lines with a zero Quantity or price are skipped before the allowance
                            // check, so they use none of it.
                            if (items.Quantity == 0 || items.AfterDiscountPrice == 0)
                            { continue; }
                            // Once the allowance is spent the remaining lines are still walked,
                            // but none are freed.
                            if (Countsldcpmary <= 0)
                            {
                                continue;
                            }

                            // An existing "(赠)" line with the same name counts against the allowance,
                            // so running this again does not free a second copy.
                            string name = "(赠)" + items.Name;
                            var getone = m_SellProductInfoModelList.FirstOrDefault(x => x.Name == name);
                            if (getone == null)
                            {
                                // The allowance drops as soon as a gift is built, even if no hand
                                // matches below and the gift is never added.
                                Countsldcpmary = Countsldcpmary - 1;
                                mto.Quantity = -1;
                                mto.Price = items.Price;
                                mto.Pk = items.Pk;
                                mto.Name = "(赠)" + items.Name;
                                // One unit is freed: AfterDiscountPrice 90 over Quantity 3 gives
                                // -30.
                                mto.AfterDiscountPrice = -(items.AfterDiscountPrice / items.Quantity);
                                mto.Discount = items.Discount;
                                mto.StrDiscount = items.StrDiscount;
                                mto.StrHandName = items.StrHandName;
                                mto.StrHandNo = items.StrHandNo;
                                mto.StrRoomName = items.StrRoomName;
                                mto.StrRoomNo = items.StrRoomNo;
                                mto.StrType = items.StrType;
                                mto.LuoDanTime = items.LuoDanTime;
                                mto.StrCommissionStaff = "";
                                mto.ItemType = items.ItemType;
                                mto.Status = items.Status;
                                mto.Guid = items.Guid;
                                mto.ccsumstatic = 2;
                                mto.Tickets = 1;
                                mto.IsZDXF = items.IsZDXF;
                                mto.IsMemZsMoney = items.IsMemZsMoney;
                                mto.SelectAllProductInfo = items.SelectAllProductInfo;
                                mto.MrPrice = items.MrPrice;

                                if (!items.PrestoreItem.t_tc_time.HasValue)
                                {
                                    items.PrestoreItem.t_tc_time = DateTime.Now;
                                }
                                if (!items.PrestoreItem.t_place_order_time.HasValue)
                                {
                                    items.PrestoreItem.t_place_order_time = DateTime.Now;
                                }
                                var en = items.PrestoreItem.DeepCloneObject();
                                en.v_item_name = mto.Name;
                                en.f_amount = mto.Quantity;
                                en.f_total_money = en.f_amount * en.f_modify_price;
                                mto.PrestoreItem = en;
                                // The gift is added only when a hand shares the source's Guid. The
                                // hand's list and the flat list then get the same object, and the
                                // source's IsDerate and IsReductionOvertime are cleared.
                                var tol = SellProductInfoList.FirstOrDefault(p => p.Guid == items.Guid);
                                if (tol != null)
                                {
                                    items.IsDerate = false;
                                    items.IsReductionOvertime = false;
                                    SellProductInfoList.FirstOrDefault(p => p.Guid == items.Guid).SellProductInfoModelList.Add(mto);
                                    m_SellProductInfoModelList.Add(mto);

                                }


                            }
                            else
                            {
                                // A gift already present for this name uses one unit of the
                                // allowance without adding a line.
                                Countsldcpmary = Countsldcpmary - 1;
                            }
                        }






                    }
                    else if (freeEntryWay == 2)
                    {

                        //根据顺序赠送目前只赠送一个
                        var a = m_SellCustom.Where(x => x.ItemType == 0).FirstOrDefault();

                        // Mode 2 uses only the first product line, whatever its Status or trade
                        // number, and gives at most one gift however far spending exceeds the
                        // threshold.
                        if (a != null)
                        {
                            var mto = new SellProductInfoModel();
                            string name = "(赠)" + a.Name;
                            var getone = m_SellProductInfoModelList.FirstOrDefault(x => x.Name == name);
                            // An existing gift for this line ends the method, so mode 2 gives once
                            // per name.
                            if (getone != null)
                            {
                                return;
                            }
                            mto.Quantity = -1;
                            mto.Price = a.Price;
                            mto.Pk = a.Pk;
                            mto.Name = "(赠)" + a.Name;
                            // Same one-unit price as mode 1; a zero Quantity throws
                            // DivideByZeroException here, which the outer catch absorbs, so no
                            // gift is added.
                            mto.AfterDiscountPrice = -(a.AfterDiscountPrice / a.Quantity);
                            mto.Discount = a.Discount;
                            mto.StrDiscount = a.StrDiscount;
                            mto.StrHandName = a.StrHandName;
                            mto.StrHandNo = a.StrHandNo;
                            mto.StrRoomName = a.StrRoomName;
                            mto.StrRoomNo = a.StrRoomNo;
                            mto.StrType = a.StrType;
                            mto.LuoDanTime = a.LuoDanTime;
                            mto.StrCommissionStaff = "";
                            mto.ItemType = a.ItemType;
                            mto.Status = a.Status;
                            mto.Guid = a.Guid;
                            mto.ccsumstatic = 2;
                            mto.Tickets = 1;
                            mto.IsZDXF = a.IsZDXF;
                            mto.IsMemZsMoney = a.IsMemZsMoney;
                            mto.SelectAllProductInfo = a.SelectAllProductInfo;
                            mto.MrPrice = a.MrPrice;
                            if (!a.PrestoreItem.t_tc_time.HasValue)
                            {
                                a.PrestoreItem.t_tc_time = DateTime.Now;
                            }
                            if (!a.PrestoreItem.t_place_order_time.HasValue)
                            {
                                a.PrestoreItem.t_place_order_time = DateTime.Now;
                            }
                            var en = a.PrestoreItem.DeepCloneObject();
                            en.v_item_name = mto.Name;
                            en.f_amount = mto.Quantity;
                            en.f_total_money = en.f_amount * en.f_modify_price;
                            mto.PrestoreItem = en;
                            // As in mode 1, without a matching hand the built gift is dropped and
                            // neither list changes, though the source's PrestoreItem times may
                            // already be filled.
                            var tol = SellProductInfoList.FirstOrDefault(p => p.Guid == a.Guid);
                            if (tol != null)
                            {
                                a.IsDerate = false;
                                a.IsReductionOvertime = false;
                                SellProductInfoList.FirstOrDefault(p => p.Guid == a.Guid).SellProductInfoModelList.Add(mto);
                                m_SellProductInfoModelList.Add(mto);

                            }
                        }



                    }

                }
            }
            catch
            {

            }


        }
    }
}

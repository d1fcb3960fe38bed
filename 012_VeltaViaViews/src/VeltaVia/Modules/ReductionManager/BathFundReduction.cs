/*
 * Adds negative "赠送-" gift lines to a shared sale list when an order's spending reaches a
 * threshold, so the gifted item's price is cancelled on the bill. Both methods copy each IsZDXF
 * line's bill number into its order number and keep the lines not flagged IsReductionOvertime.
 * They then take one line per LuoDanTime and use its order number to gather that order's lines. An
 * order's sum is its prestore totals plus the room and fwf amounts passed in. The first method
 * compares that sum with a caller-supplied amount, the second with the total of the hand type
 * looked up from the hand record, and both append gift lines to the collection they read from.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using System.Windows;
using Newtonsoft.Json;

namespace VeltaVia.Modules.ReductionManager
{
    //洗浴基金
    public partial class BathFundReduction
    {
        /// <summary>
        /// 消费赠送项目活动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReductionBathItemForConsMonry(ObservableCollection<SellProductInfoModel> sellItemList, decimal m_i_free_entry_consumption_money, decimal f_room_money, decimal f_fwf_money)
        {
            // For each qualifying order, at most one unpaid line gets a one-unit gift line. Any
            // exception is caught and dropped, so order numbers rewritten or lines added before a
            // failure stay in place and the caller sees no error.
            try
            {
                // IsZDXF lines take their bill number as order number, so the order-number match
                // below groups them by bill; each such line is read through its PrestoreItem.
                var otherData = sellItemList.Where(p => p.IsZDXF == true);
                foreach (var item in otherData)
                {
                    item.PrestoreItem.v_order_no = item.PrestoreItem.v_bills_no;
                }

                // Lines already flagged IsReductionOvertime take no part in the sum or the
                // gifting.
                var itemList = sellItemList.Where(p => p.IsReductionOvertime == false).ToList();
                if (itemList == null || itemList.Count == 0)
                {
                    return;
                }

                //先根据时间节点
                var groupdate = itemList.GroupBy(g1 => g1.LuoDanTime).Select(p => p.First()).ToList();

                if (groupdate == null && groupdate.Count == 0)
                {
                    return;
                }

                // Only the representative's order number is used. If two times share an order
                // number, the same order is evaluated twice, and the gift-name check below stops
                // the second pass from adding another gift.
                foreach (var wan in groupdate)
                {

                    // A representative without PrestoreItem has no order number to match, so its
                    // time slot is skipped.
                    if (wan.PrestoreItem == null)
                    {
                        continue;
                    }

                    var data = itemList.Where(p =>
                     p.PrestoreItem != null && p.PrestoreItem.v_order_no == wan.PrestoreItem.v_order_no
                     ).ToList();

                    if (data == null && data.Count == 0)
                    {
                        continue;
                    }

                    var data1 = data.Where(p => p.IsReductionOvertime == false).ToList();

                    if (data1 == null)
                    {
                        return;
                    }

                    // Example: prestore totals 120 and 80 (a null total counts as 0), room 50 and
                    // fwf 0 give a sum of 250. The order qualifies against a threshold of 200 but
                    // not against 300.
                    var sum = data.Where(p => p.PrestoreItem != null).Sum(p => p.PrestoreItem.f_total_money ?? 0m) + f_room_money + f_fwf_money;

                    if (sum >= m_i_free_entry_consumption_money)
                    {
                        //开始减
                        foreach (var v in data1)
                        {
                            var name = "赠送-" + v.Name;

                            // Only unpaid lines without a trade number can be gifted; other lines
                            // are passed over and the next line is tried.
                            if (v.Status != SellProductStatus.NoPay || string.IsNullOrEmpty(v.VTradeNo) == false)
                            {
                                continue;
                            }

                            if (v.PrestoreItem == null)
                            {
                                continue;
                            }

                            // The search covers the whole sale list, including gifts added earlier
                            // in this call. Once "赠送-" plus this name exists, gifting ends for
                            // this order instead of trying another line.
                            var types = sellItemList.FirstOrDefault(c => c.Name == name);

                            if (types != null)
                            {
                                break;
                            }

                            var model = new SellProductInfoModel();

                            // A zero quantity would divide by zero in the unit-price step, and a
                            // zero price leaves nothing to give.
                            if (v.Quantity == 0m || v.AfterDiscountPrice == 0m)
                            {
                                continue;
                            }

                            // The gift is one unit with a negative unit price. For example,
                            // quantity 2 with AfterDiscountPrice 200 gives quantity -1 and
                            // AfterDiscountPrice -100, cancelling one of the two units.
                            model.Quantity = -1m;
                            model.Price = v.Price;
                            model.Pk = v.Pk;
                            model.Name = "赠送-" + v.Name;
                            model.AfterDiscountPrice = -(v.AfterDiscountPrice/v.Quantity);
                            model.Discount = v.Discount;
                            model.StrDiscount = v.StrDiscount;
                            model.StrHandName = v.StrHandName;
                            model.StrHandNo = v.StrHandNo;
                            model.StrRoomName = v.StrRoomName;
                            model.StrRoomNo = v.StrRoomNo;
                            model.StrType = v.StrType;
                            model.LuoDanTime = v.LuoDanTime;
                            model.StrCommissionStaff = "";
                            model.ItemType = v.ItemType;
                            // The gift is itself unpaid and not IsReductionOvertime, and it
                            // carries its source's Guid, room, hand and type fields so it appears
                            // alongside that line.
                            model.Status = SellProductStatus.NoPay;
                            model.Guid = v.Guid;
                            model.ccsumstatic = 2;
                            model.Tickets = 1;
                            model.IsDerate = false;
                            model.IsZDXF = v.IsZDXF;
                            model.IsReductionOvertime = false;
                            model.IsMemZsMoney = v.IsMemZsMoney;
                            model.SelectAllProductInfo = v.SelectAllProductInfo;
                            model.MrPrice = v.MrPrice;

                            // Missing times on the source's PrestoreItem are set to now before
                            // cloning, so the clone below carries them too.
                            if (v.PrestoreItem.t_tc_time == null)
                            {
                                v.PrestoreItem.t_tc_time = DateTime.Now;
                            }

                            if (v.PrestoreItem.t_place_order_time == null)
                            {
                                v.PrestoreItem.t_place_order_time = DateTime.Now;
                            }

                            //记录打印
                            var nItemLog = v.PrestoreItem.DeepCloneObject();
                            // The clone becomes the gift's print record: its amount is the gift
                            // quantity and its total is amount times f_modify_price, e.g. -1 × 100
                            // = -100.
                            nItemLog.v_item_name = model.Name;
                            nItemLog.f_amount = model.Quantity;
                            nItemLog.f_total_money = nItemLog.f_amount * nItemLog.f_modify_price;
                            model.PrestoreItem = nItemLog;
                            // Appending to sellItemList leaves the loop intact because the loop
                            // walks the separate data1 list; the break then limits this order to
                            // one gift.
                            sellItemList.Add(model);
                            v.IsDerate = false;
                            break;
                        }
                    }
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 点钟费赠送项目(项目必须有点钟费的金额相加之和大于有赠送时长的项目)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReductionHandTypeForConsMoneryHandMoney(base_hand_info handData, ObservableCollection<SellProductInfoModel> sellItemList, decimal f_room_money, decimal f_fwf_money)
        {
            // This method checks its inputs up front and rethrows exceptions. For a qualifying
            // order, it gifts the full quantity of each eligible line rather than one unit of a
            // single line.
            try
            {
                if (handData == null)
                {
                    return;
                }

                if (sellItemList == null || sellItemList.Count == 0)
                {
                    return;
                }

                // This rewrite runs before the hand-type lookup, so it happens even when no hand
                // type is found.
                var otherData = sellItemList.Where(p => p.IsZDXF == true);
                foreach (var item in otherData)
                {
                    item.PrestoreItem.v_order_no = item.PrestoreItem.v_bills_no;
                }

                var itemList = sellItemList.Where(p => p.IsReductionOvertime == false).ToList();
                if (itemList == null || itemList.Count == 0)
                {
                    return;
                }

                // The threshold is the total of the hand type found from the hand record's
                // i_type_pk; without a hand type, no gift is considered.
                var handType = HandManager.Instance.GetHandTypeToJMmodel(handData.i_type_pk);

                if (handType == null)
                {
                    return;
                }

                //先根据时间节点
                var groupdate = sellItemList.GroupBy(g1 => g1.LuoDanTime).Select(p => p.First()).ToList();

                if (groupdate == null || groupdate.Count == 0)
                {
                    return;
                }

                // Representatives here come from the whole sale list, including
                // IsReductionOvertime lines, but each order's lines come only from the filtered
                // list.
                foreach (var v1 in groupdate)
                {

                    if (v1.PrestoreItem == null)
                    {
                        continue;
                    }

                    var data = itemList.Where(p =>
                    p.PrestoreItem != null && p.PrestoreItem.v_order_no == v1.PrestoreItem.v_order_no
                     ).ToList();
                    if (data == null && data.Count == 0)
                    {
                        continue;
                    }

                    var data1 = data.Where(p => p.IsReductionOvertime == false).ToList();

                    if (data1 == null)
                    {
                        return;
                    }

                    // Example: prestore totals 300, room 100 and fwf 20 give 420, which qualifies
                    // against a hand-type total of 400.
                    var sum = data.Where(p => p.IsReductionOvertime == false).Sum(p => p.PrestoreItem.f_total_money ?? 0m) + f_room_money + f_fwf_money;

                    if (sum >= handType.f_total_money)
                    {
                        foreach (var v in data1)
                        {
                            var name = "赠送-" + v.Name;

                            if (v.Status != SellProductStatus.NoPay || string.IsNullOrEmpty(v.VTradeNo) == false)
                            {
                                continue;
                            }

                            if (v.PrestoreItem == null)
                            {
                                continue;
                            }

                            // A line whose gift name already exists ends gifting for this order,
                            // while lines handled earlier in data1 keep their gifts.
                            var types = sellItemList.FirstOrDefault(c => c.Name == name);

                            if (types != null)
                            {
                                break;
                            }

                            var model = new SellProductInfoModel();

                            if (v.Quantity == 0m || v.AfterDiscountPrice == 0m)
                            {
                                continue;
                            }

                            // Example: quantity 3 with AfterDiscountPrice 240 gives quantity -3
                            // and unit price -80, cancelling the whole line.
                            model.Quantity = -v.Quantity;
                            model.Price = v.Price;
                            model.Pk = v.Pk;
                            model.Name = "赠送-" + v.Name;
                            model.AfterDiscountPrice = -(v.AfterDiscountPrice/v.Quantity);
                            model.Discount = v.Discount;
                            model.StrDiscount = v.StrDiscount;
                            model.StrHandName = v.StrHandName;
                            model.StrHandNo = v.StrHandNo;
                            model.StrRoomName = v.StrRoomName;
                            model.StrRoomNo = v.StrRoomNo;
                            model.StrType = v.StrType;
                            model.LuoDanTime = v.LuoDanTime;
                            model.StrCommissionStaff = "";
                            model.ItemType = v.ItemType;
                            model.Status = SellProductStatus.NoPay;
                            model.Guid = v.Guid;
                            model.ccsumstatic = 2;
                            model.Tickets = 1;
                            model.IsDerate = false;
                            model.IsZDXF = v.IsZDXF;
                            model.IsReductionOvertime = false;
                            model.IsMemZsMoney = v.IsMemZsMoney;
                            model.SelectAllProductInfo = v.SelectAllProductInfo;
                            model.MrPrice = v.MrPrice;

                            if (v.PrestoreItem.t_tc_time == null)
                            {
                                v.PrestoreItem.t_tc_time = DateTime.Now;
                            }

                            if (v.PrestoreItem.t_place_order_time == null)
                            {
                                v.PrestoreItem.t_place_order_time = DateTime.Now;
                            }

                            //记录打印
                            var nItemLog = v.PrestoreItem.DeepCloneObject();
                            nItemLog.v_item_name = model.Name;
                            // The print record's amount is the full negated quantity, so its total
                            // is, for example, -3 × f_modify_price.
                            nItemLog.f_amount = model.Quantity;
                            nItemLog.f_total_money = nItemLog.f_amount * nItemLog.f_modify_price;
                            model.PrestoreItem = nItemLog;
                            // No break follows, so each further unpaid line with nonzero quantity
                            // and price gets its own gift until a line whose gift name already
                            // exists is met.
                            sellItemList.Add(model);
                            v.IsDerate = false;
                        }
                    }
                }
            }
            catch(Exception)
            {
                // The failure reaches the caller, and any lines added before it remain in
                // sellItemList.
                throw;
            }
        }

    }
}

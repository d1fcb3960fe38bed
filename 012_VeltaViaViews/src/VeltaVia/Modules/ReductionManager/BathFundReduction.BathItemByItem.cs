/*
 * For each product flagged for reduction in a sale list, adds one negative line named with the 共
 * prefix, worth one unit of its discounted price. Lines flagged IsMemZsMoney first get their bill
 * number copied into their order number. Candidates are grouped by product key. In each group, the
 * first line's order number picks the matching lines, and the first of those with Status 0 becomes
 * the source. The new line copies the source's display fields and gets a copied prestore record
 * with amount -1. The source then loses its derate and overtime flags, and the list passed in is
 * changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;
using GarviTro.Common;

namespace VeltaVia.Modules.ReductionManager
{
    public partial class BathFundReduction
    {

        /// <summary>
        /// 洗浴消费项共享减免
        /// </summary>
        /// <param name="sellItemList">销售项</param>
        public static void ReductionBathItemForConsItem(ObservableCollection<SellProductInfoModel> sellItemList)
        {
            // Any exception ends the method without a signal, and offset lines already added stay
            // in the list.
            try
            {
                IEnumerable<SellProductInfoModel> sellItemListOdz = from item in sellItemList where item.IsMemZsMoney select item;



                // Copying the bill number into the order number lets the order-number match
                // further down group these lines by bill.
                foreach (SellProductInfoModel item in sellItemListOdz)
                {
                    item.PrestoreItem.v_order_no = item.PrestoreItem.v_bills_no;
                }




                // Only IsDerate lines are candidates, and ToList fixes the set so offset lines
                // added later are not picked up.
                List<SellProductInfoModel> sellItemListo = (from item in sellItemList where item.IsDerate select item).ToList();

                if (sellItemListo == null || sellItemListo.Count == 0)
                {
                    return;
                }
                //根据商品主键分组
                List<SellProductInfoModel> sellItemListt = sellItemListo.GroupBy(x => x.Pk).Select(y => y.First()).ToList();
                if (sellItemListt == null || sellItemListt.Count == 0)
                {
                    return;
                }

                foreach (SellProductInfoModel itemd in sellItemListt)
                {
                    if (itemd.PrestoreItem == null)
                    {
                        continue;
                    }

                    // Only lines with the representative's order number match, so a product spread
                    // over several orders gets an offset for the first-seen order only.
                    List<SellProductInfoModel> sellItemListi = (from item in sellItemListo where item.Pk == itemd.Pk && item.PrestoreItem != null && item.PrestoreItem.v_order_no == itemd.PrestoreItem.v_order_no select item).ToList();
                    if (sellItemListi == null && sellItemListi.Count == 0)
                    {
                        continue;
                    }
                    // The source line is the first match with Status 0, and one offset is made per
                    // product whatever the matching quantity.
                    SellProductInfoModel itemItem = sellItemListi.FirstOrDefault(item => item.Status == 0);
                    if (itemItem == null || itemItem.PrestoreItem == null)
                    {
                        continue;
                    }
                    int ltss = sellItemListi.Where(item => item.Status == 0).Count();
                    if (ltss == 0)
                    {
                        continue;
                    }

                    SellProductInfoModel itemq = new SellProductInfoModel();

                    // Guards the per-unit division below; a zero quantity or zero discounted price
                    // skips just this product.
                    if (itemItem.Quantity == 0m || itemItem.AfterDiscountPrice == 0m)
                    {
                        continue;
                    }

                    string name = "共" + itemItem.Name;

                    // A line already named with the shared prefix means the offset was added on an
                    // earlier pass, so this product is skipped and later products are still handled.
                    SellProductInfoModel itemIf = sellItemList.FirstOrDefault(x => x.Name == name);
                    if (itemIf != null)
                    {

                        continue;
                    }

                    itemq.Quantity = -1m;
                    itemq.Price = itemItem.Price;
                    itemq.Pk = itemItem.Pk;
                    itemq.Name = "共" + itemItem.Name;
                    // The offset carries the negated per-unit discounted price: AfterDiscountPrice
                    // 90 over Quantity 3 gives -30.
                    itemq.AfterDiscountPrice = -(itemItem.AfterDiscountPrice / itemItem.Quantity);
                    itemq.Discount = itemItem.Discount;
                    itemq.StrDiscount = itemItem.StrDiscount;
                    itemq.StrHandName = itemItem.StrHandName;
                    itemq.StrHandNo = itemItem.StrHandNo;
                    itemq.StrRoomName = itemItem.StrRoomName;
                    itemq.StrRoomNo = itemItem.StrRoomNo;
                    itemq.StrType = itemItem.StrType;
                    itemq.LuoDanTime = itemItem.LuoDanTime;
                    itemq.StrCommissionStaff = "";
                    itemq.ItemType = itemItem.ItemType;
                    itemq.Status = 0;
                    itemq.IsZDXF = itemItem.IsZDXF;
                    itemq.Guid = itemItem.Guid;
                    itemq.ccsumstatic = 2;
                    itemq.Tickets = 1;
                    // Clearing IsDerate on the offset keeps it out of the candidate filter on a
                    // later call.
                    itemq.IsDerate = false;
                    itemq.IsReductionOvertime = false;
                    itemq.IsMemZsMoney = itemItem.IsMemZsMoney;
                    itemq.SelectAllProductInfo = itemItem.SelectAllProductInfo;
                    itemq.MrPrice = itemItem.MrPrice;

                    // Missing times are filled on the source record before it is copied, so the
                    // source and the offset's record both carry them.
                    if (!itemItem.PrestoreItem.t_tc_time.HasValue)
                    {
                        itemItem.PrestoreItem.t_tc_time = DateTime.Now;
                    }
                    if (!itemItem.PrestoreItem.t_place_order_time.HasValue)
                    {
                        itemItem.PrestoreItem.t_place_order_time = DateTime.Now;
                    }

                    var model = itemItem.PrestoreItem.DeepCloneObject();
                    model.v_item_name = itemq.Name;
                    model.f_amount = itemq.Quantity;
                    // The total follows the amount of -1: a modify price of 30 gives -30.
                    model.f_total_money = model.f_amount * model.f_modify_price;

                    itemq.PrestoreItem = model;
                    // With its flags cleared, the source line no longer passes the IsDerate
                    // filter, so a repeat call does not offset it again.
                    itemItem.IsReductionOvertime = false;
                    itemItem.IsDerate = false;

                    // Adding here does not disturb the loop, which runs over a separate list built
                    // with ToList.
                    sellItemList.Add(itemq);
                }

            }
            catch
            {

            }
        }
    }
}

/*
 * Adds negative offset lines to a sale list for service items that active promotion plans cover.
 * Plans are fetched from MarketingProgramManager, with plans for the current member's type
 * appended to those fetched with 0, and the positive-quantity lines of ItemType 2 are grouped by
 * Name. For each plan and each name group, i_break_mode decides whether the group qualifies: mode
 * 1 looks at ticket-joined lines, mode 2 needs every plan detail to be present, and mode 3 needs a
 * minimum count of matching details. A qualifying group gets a line copied from its first
 * ccsumstatic 2 line, with the quantity negated and the amount scaled and negated, and that source
 * line has three flags cleared. Any exception ends the run silently, and lines already appended
 * stay in the list.
 */
namespace VeltaVia.Modules.ReductionManager
{
    using GarviTro.BLL.MarketingProgramManagement;
    using GarviTro.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class BathFundReduction
    {
        /// <summary>
        /// Mutates sellItemList in place by appending offset lines and changing flags and times on
        /// existing lines. It returns nothing, so callers see the result only through the
        /// collection. Plans are applied one after another, so two plans that both match a group
        /// each add their own offset line for it.
        /// </summary>
        public static void ReductionServerItemForProgramme(System.Collections.ObjectModel.ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> sellItemList)
        {
            // Any exception, from a manager call, a null returned list or an empty Value read,
            // falls into the empty catch below. The method then stops with whatever lines were
            // already added.
            try
            {
                // The first argument is passed as 4 in both fetches. The second is 0 here and the
                // member type's pk below, and the two results are merged into one list.
                var planBreakTakeEffectList = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(4, 0);
                // MemberData is static. When no member is set, only the plans fetched with 0
                // apply.
                var mem_Data = VeltaVia.Modules.MemberManager.MemberManager.MemberData;
                if (mem_Data != null)
                {
                    // getLxModel maps the member's v_hy_lx_no to a type model, and only its pk is
                    // used.
                    var mem_Type = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(mem_Data.v_hy_lx_no);
                    if (mem_Type != null)
                    {
                        var memberTypePlans = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(4, mem_Type.pk);
                        if ((memberTypePlans != null) && (memberTypePlans.Count > 0))
                        {
                            // AddRange mutates the list returned by the first fetch, so
                            // member-type plans follow the general ones in processing order.
                            planBreakTakeEffectList.AddRange(memberTypePlans);
                        }
                    }
                }
                // With no plans, the sale list is left untouched.
                if ((planBreakTakeEffectList != null) && (planBreakTakeEffectList.Count != 0))
                {
                    // Quantity > 0 keeps out the negative offset lines this method appends, so a
                    // rerun does not group or offset its own output. ToList snapshots the lines,
                    // so appending to sellItemList later does not disturb the loops.
                    var list = sellItemList.Where(m => (m.ItemType == 2) && (m.Quantity > 0M)).ToList();
                    if ((list != null) && (list.Count != 0))
                    {
                        // This guard passes whenever list is non-empty, because every group yields
                        // its first element.
                        var firstOfEachName = list.GroupBy(m => m.Name).Select(m => m.FirstOrDefault()).ToList();
                        if ((firstOfEachName != null) && (firstOfEachName.Count != 0))
                        {
                            // Each group is materialised as its own list, so the loops below read
                            // a fixed set even as sellItemList grows. Lines with equal Name fall
                            // in one group even if their Pk differs.
                            var nameGroups = list.GroupBy(m => m.Name).Select(m => m.ToList()).ToList();
                            // In mode 1 this flag limits each name group to one offset per plan.
                            // It is reset before each group's inner loop.
                            bool offsetAdded = false;
                            foreach (var plan_break in planBreakTakeEffectList)
                            {
                                // Details are fetched per plan. A plan with no details is skipped
                                // in every mode.
                                var planBreakDetailModelList = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(plan_break.pk);
                                if ((planBreakDetailModelList != null) && (planBreakDetailModelList.Count != 0))
                                {
                                    List<VallaNia.Models.Model.SellProductInfoModel> ticketLines;
                                    decimal coveredQuantity;
                                    VallaNia.Models.Model.SellProductInfoModel model2;
                                    decimal? nullable2;
                                    decimal num;
                                    // Only modes 1, 2 and 3 have branches. A plan with any other
                                    // mode adds nothing.
                                    if (plan_break.i_break_mode == 1)
                                    {
                                        foreach (var nameGroup in nameGroups)
                                        {
                                            // Mode 1 considers only active lines (Status 0) that
                                            // have a prestore record and take part in tickets
                                            // (IsJoinTickets non-zero).
                                            ticketLines = nameGroup.Where(m => ((m.Status == 0) && (m.PrestoreItem != null)) && (m.IsJoinTickets != 0)).ToList();
                                            // Only ccsumstatic 2 lines count toward the group
                                            // total, even though the offset later copies just the
                                            // first of them.
                                            decimal groupQuantity = ticketLines.Where(it => it.ccsumstatic == 2).Sum(it => it.Quantity);
                                            coveredQuantity = 1M;
                                            nullable2 = plan_break.f_max_jm_amount;
                                            num = 0M;
                                            // A cap of 0 or a cap larger than the group total
                                            // covers the whole total; otherwise the cap is used.
                                            // For a total of 3: cap 0 gives 3, cap 5 gives 3, cap
                                            // 3 gives 3 via the else branch, and cap 2 gives 2.
                                            if (((nullable2.GetValueOrDefault() == num) && nullable2.HasValue) || ((nullable2.GetValueOrDefault() > groupQuantity) && nullable2.HasValue))
                                            {
                                                coveredQuantity = groupQuantity;
                                            }
                                            else
                                            {
                                                // When f_max_jm_amount is null, neither test above
                                                // holds, so Value is read here and throws. The outer
                                                // catch then ends the whole method.
                                                nullable2 = plan_break.f_max_jm_amount;
                                                coveredQuantity = nullable2.Value;
                                            }
                                            if ((ticketLines != null) && (ticketLines.Count != 0))
                                            {
                                                // The first ccsumstatic 2 line is the template for
                                                // the offset and the source of its unit amount.
                                                model2 = ticketLines.FirstOrDefault(it => it.ccsumstatic == 2);
                                                if ((model2 != null) && (model2.PrestoreItem != null))
                                                {
                                                    offsetAdded = false;
                                                    // This loop only searches for one line whose Pk is
                                                    // named by a plan detail. Whatever line matches, the
                                                    // offset is always built from model2.
                                                    foreach (var model in nameGroup.Where(m => ((m.Status == 0) && (m.PrestoreItem != null)) && (m.IsJoinTickets != 0)).ToList())
                                                    {
                                                        // After one offset is added for this group, the
                                                        // remaining lines are not examined.
                                                        if (offsetAdded)
                                                        {
                                                            break;
                                                        }
                                                        // Mode 1 matches details on i_good_pk against
                                                        // the line's Pk. Mode 3 matches on i_good_pk too.
                                                        var detailByPk = planBreakDetailModelList.FirstOrDefault(it => it.i_good_pk == model.Pk);
                                                        // The IsJoinTickets test repeats the filter above,
                                                        // so here only the detail lookup decides.
                                                        if ((detailByPk != null) && (model.IsJoinTickets != 0))
                                                        {
                                                            // A zero quantity would divide by zero below, and a
                                                            // zero amount has nothing to offset. Either case
                                                            // skips this group, leaving the remaining groups
                                                            // and promotions to be processed.
                                                            if ((model2.Quantity == 0M) || (model2.AfterDiscountPrice == 0M))
                                                            {
                                                                break;
                                                            }
                                                            // For example, an amount of 120 over 3 units with
                                                            // coveredQuantity = 2 gives a line of quantity -2 and amount
                                                            // -80. Room, hand and staff details are copied so
                                                            // that the offset sits with the original on the
                                                            // bill, while commission staff is cleared.
                                                            var info1 = new VallaNia.Models.Model.SellProductInfoModel
                                                            {
                                                                Quantity = -coveredQuantity,
                                                                Price = model2.Price,
                                                                Pk = model2.Pk,
                                                                Name = "â€»" + model2.Name,
                                                                AfterDiscountPrice = -((model2.AfterDiscountPrice / model2.Quantity) * coveredQuantity),
                                                                Discount = model2.Discount,
                                                                StrDiscount = model2.StrDiscount,
                                                                StrHandName = model2.StrHandName,
                                                                StrHandNo = model2.StrHandNo,
                                                                StrRoomName = model2.StrRoomName,
                                                                StrRoomNo = model2.StrRoomNo,
                                                                StrType = model2.StrType,
                                                                LuoDanTime = model2.LuoDanTime,
                                                                StrCommissionStaff = "",
                                                                ItemType = model2.ItemType,
                                                                Status = 0,
                                                                Guid = model2.Guid,
                                                                ccsumstatic = 2,
                                                                Tickets = 0,
                                                                IsDerate = false,
                                                                IsZDXF = model2.IsZDXF,
                                                                IsReductionOvertime = false,
                                                                IsZDServerItem = false,
                                                                IsMemZsMoney = model2.IsMemZsMoney,
                                                                SelectAllProductInfo = model2.SelectAllProductInfo,
                                                                MrPrice = model2.MrPrice
                                                            };
                                                            // Missing times are filled on the original prestore
                                                            // record before cloning, so both the original and
                                                            // the offset's copy carry them.
                                                            if (!model2.PrestoreItem.t_tc_time.HasValue)
                                                            {
                                                                model2.PrestoreItem.t_tc_time = new DateTime?(DateTime.Now);
                                                            }
                                                            if (!model2.PrestoreItem.t_place_order_time.HasValue)
                                                            {
                                                                model2.PrestoreItem.t_place_order_time = new DateTime?(DateTime.Now);
                                                            }
                                                            {
                                                                // A deep clone gives the offset its own prestore
                                                                // record, so the edits below leave model2's record
                                                                // unchanged.
                                                                var model3 = model2.PrestoreItem.DeepCloneObject<GarviTro.bill_prestore_item>();
                                                                model3.v_item_name = info1.Name;
                                                                model3.f_amount = new decimal?(info1.Quantity);
                                                                // Nullable arithmetic gives null when f_modify_price
                                                                // is null. Otherwise, with f_amount -2 and
                                                                // f_modify_price 40, f_total_money is -80.
                                                                model3.f_total_money = (model3.f_amount * model3.f_modify_price);
                                                                info1.PrestoreItem = model3;
                                                            }
                                                            // Appending is safe during the loops because they
                                                            // walk the materialised name groups rather than
                                                            // sellItemList.
                                                            sellItemList.Add(info1);
                                                            // Clearing these flags on model2 marks the original
                                                            // line as handled. The offset line also has all
                                                            // three set to false.
                                                            model2.IsReductionOvertime = false;
                                                            model2.IsDerate = false;
                                                            model2.IsZDServerItem = false;
                                                            offsetAdded = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // After a mode 1 plan, processing moves to the next plan.
                                        continue;
                                    }
                                    // Mode 2 works on lines outside tickets (IsJoinTickets 0) and
                                    // offsets a group only if it holds every detail's item.
                                    if (plan_break.i_break_mode == 2)
                                    {
                                        foreach (var nameGroup in nameGroups)
                                        {
                                            var nonTicketLines = nameGroup.Where(m => ((m.Status == 0) && (m.PrestoreItem != null)) && (m.IsJoinTickets == 0)).ToList();
                                            // A group with no active non-ticket lines gets no
                                            // offset from this plan.
                                            if ((nonTicketLines != null) && (nonTicketLines.Count != 0))
                                            {
                                                // The coverage calculation matches mode 1, including
                                                // the throw when the cap is null and nonzero-free.
                                                decimal groupQuantity = nonTicketLines.Where(it => it.ccsumstatic == 2).Sum(it => it.Quantity);
                                                coveredQuantity = 1M;
                                                nullable2 = plan_break.f_max_jm_amount;
                                                num = 0M;
                                                if (((nullable2.GetValueOrDefault() == num) && nullable2.HasValue) || ((nullable2.GetValueOrDefault() > groupQuantity) && nullable2.HasValue))
                                                {
                                                    coveredQuantity = groupQuantity;
                                                }
                                                else
                                                {
                                                    nullable2 = plan_break.f_max_jm_amount;
                                                    coveredQuantity = nullable2.Value;
                                                }
                                                model2 = nonTicketLines.FirstOrDefault(it => it.ccsumstatic == 2);
                                                if ((model2 != null) && (model2.PrestoreItem != null))
                                                {
                                                    // This starts true and turns false at the first
                                                    // detail with no match, so an all-match is needed.
                                                    // For details {A, B} and a group holding only A, no
                                                    // offset is added.
                                                    var allItemsFound = true;
                                                    using (var enumerator = planBreakDetailModelList.GetEnumerator())
                                                    {
                                                        while (enumerator.MoveNext())
                                                        {
                                                            var info = enumerator.Current;
                                                            // Checking at the top of each pass stops the scan on
                                                            // the pass after a miss.
                                                            if (!allItemsFound)
                                                            {
                                                                break;
                                                            }
                                                            // Matches on Pk across the whole name group,
                                                            // regardless of Status or IsJoinTickets, but the
                                                            // matched line must have a prestore record.
                                                            var model4 = nameGroup.FirstOrDefault(it => it.Pk == info.i_good_pk);
                                                            if ((model4 != null) && (model4.PrestoreItem != null))
                                                            {
                                                                continue;
                                                            }
                                                            allItemsFound = false;
                                                        }
                                                    }
                                                    if (allItemsFound)
                                                    {
                                                        // The offset is built field by field with the same
                                                        // values that mode 1 sets in its initializer.
                                                        var info3 = new VallaNia.Models.Model.SellProductInfoModel();
                                                        // As in mode 1, a zero quantity or zero amount
                                                        // skips this group.
                                                        if ((model2.Quantity == 0M) || (model2.AfterDiscountPrice == 0M))
                                                        {
                                                            // continue moves on to the next name group under the
                                                            // same plan.
                                                            continue;
                                                        }
                                                        info3.Quantity = -coveredQuantity;
                                                        info3.Price = model2.Price;
                                                        info3.Pk = model2.Pk;
                                                        info3.Name = "â€»" + model2.Name;
                                                        // The per-unit amount of model2 times the covered
                                                        // quantity, negated. For example, 90 over 3 units
                                                        // with coveredQuantity 1 gives -30.
                                                        info3.AfterDiscountPrice = -((model2.AfterDiscountPrice / model2.Quantity) * coveredQuantity);
                                                        info3.Discount = model2.Discount;
                                                        info3.StrDiscount = model2.StrDiscount;
                                                        info3.StrHandName = model2.StrHandName;
                                                        info3.StrHandNo = model2.StrHandNo;
                                                        info3.StrRoomName = model2.StrRoomName;
                                                        info3.StrRoomNo = model2.StrRoomNo;
                                                        info3.StrType = model2.StrType;
                                                        info3.LuoDanTime = model2.LuoDanTime;
                                                        // Commission staff is blanked on the offset, while
                                                        // room, hand and type fields are copied from model2.
                                                        info3.StrCommissionStaff = "";
                                                        info3.ItemType = model2.ItemType;
                                                        info3.Status = 0;
                                                        info3.Guid = model2.Guid;
                                                        info3.ccsumstatic = 2;
                                                        info3.Tickets = 0;
                                                        info3.IsDerate = false;
                                                        info3.IsZDXF = model2.IsZDXF;
                                                        info3.IsReductionOvertime = false;
                                                        info3.IsMemZsMoney = model2.IsMemZsMoney;
                                                        info3.SelectAllProductInfo = model2.SelectAllProductInfo;
                                                        info3.IsZDServerItem = false;
                                                        info3.MrPrice = model2.MrPrice;
                                                        if (!model2.PrestoreItem.t_tc_time.HasValue)
                                                        {
                                                            model2.PrestoreItem.t_tc_time = new DateTime?(DateTime.Now);
                                                        }
                                                        if (!model2.PrestoreItem.t_place_order_time.HasValue)
                                                        {
                                                            model2.PrestoreItem.t_place_order_time = new DateTime?(DateTime.Now);
                                                        }
                                                        {
                                                            // As in mode 1, a deep-cloned prestore record with
                                                            // the offset's name and negative amount is attached.
                                                            var model5 = model2.PrestoreItem.DeepCloneObject<GarviTro.bill_prestore_item>();
                                                            model5.v_item_name = info3.Name;
                                                            model5.f_amount = new decimal?(info3.Quantity);
                                                            model5.f_total_money = (model5.f_amount * model5.f_modify_price);
                                                            info3.PrestoreItem = model5;
                                                        }
                                                        // Unlike mode 1, there is no one-per-group flag, but
                                                        // each group is visited once per plan, so it gets at
                                                        // most one offset here.
                                                        sellItemList.Add(info3);
                                                        model2.IsReductionOvertime = false;
                                                        model2.IsDerate = false;
                                                        model2.IsZDServerItem = false;
                                                    }
                                                }
                                            }
                                        }
                                        // After a mode 2 plan, processing moves to the next plan.
                                        continue;
                                    }
                                    // Mode 3 counts how many details match a line in the group by
                                    // i_good_pk, and offsets once that count reaches the
                                    // promotion's f_amount.
                                    if (plan_break.i_break_mode == 3)
                                    {
                                        foreach (var nameGroup in nameGroups)
                                        {
                                            // Mode 3 uses the same non-ticket filter as mode 2 for
                                            // the template and the quantity.
                                            var nonTicketLines = nameGroup.Where(m => ((m.Status == 0) && (m.PrestoreItem != null)) && (m.IsJoinTickets == 0)).ToList();
                                            if ((nonTicketLines != null) && (nonTicketLines.Count != 0))
                                            {
                                                // Here, too, the cap rule sets coveredQuantity, and
                                                // a null cap throws and ends the method.
                                                decimal groupQuantity = nonTicketLines.Where(it => it.ccsumstatic == 2).Sum(it => it.Quantity);
                                                coveredQuantity = 1M;
                                                nullable2 = plan_break.f_max_jm_amount;
                                                num = 0M;
                                                if (((nullable2.GetValueOrDefault() == num) && nullable2.HasValue) || ((nullable2.GetValueOrDefault() > groupQuantity) && nullable2.HasValue))
                                                {
                                                    coveredQuantity = groupQuantity;
                                                }
                                                else
                                                {
                                                    nullable2 = plan_break.f_max_jm_amount;
                                                    coveredQuantity = nullable2.Value;
                                                }
                                                model2 = nonTicketLines.FirstOrDefault(it => it.ccsumstatic == 2);
                                                if ((model2 != null) && (model2.PrestoreItem != null))
                                                {
                                                    // Counts details, not lines. Two details naming the
                                                    // same Pk both count if that Pk is in the group.
                                                    int matchCount = 0;
                                                    using (var enumerator = planBreakDetailModelList.GetEnumerator())
                                                    {
                                                        while (enumerator.MoveNext())
                                                        {
                                                            var info = enumerator.Current;
                                                            // Unlike mode 2, a match needs no prestore record
                                                            // and is not limited to active lines.
                                                            var model4 = nameGroup.FirstOrDefault(it => it.Pk == info.i_good_pk);
                                                            if (model4 != null)
                                                            {
                                                                matchCount++;
                                                            }
                                                        }
                                                    }
                                                    // If f_amount is null the condition fails and no
                                                    // offset is added. If it is 0, any group with a
                                                    // template line qualifies.
                                                    nullable2 = plan_break.f_amount;
                                                    // For a plan with 3 details and f_amount 2, a group
                                                    // holding two of those items gets an offset, but a
                                                    // group holding one does not.
                                                    if (matchCount >= nullable2.GetValueOrDefault() && nullable2.HasValue)
                                                    {
                                                        var info5 = new VallaNia.Models.Model.SellProductInfoModel();
                                                        // Again, a zero quantity or zero amount skips this
                                                        // group.
                                                        if ((model2.Quantity == 0M) || (model2.AfterDiscountPrice == 0M))
                                                        {
                                                            // As in mode 2, continue moves on to the next name
                                                            // group.
                                                            continue;
                                                        }
                                                        // The quantity, name prefix and amount scaling are
                                                        // the same as in the other modes.
                                                        info5.Quantity = -coveredQuantity;
                                                        info5.Price = model2.Price;
                                                        info5.Pk = model2.Pk;
                                                        info5.Name = "â€»" + model2.Name;
                                                        info5.AfterDiscountPrice = -((model2.AfterDiscountPrice / model2.Quantity) * coveredQuantity);
                                                        info5.Discount = model2.Discount;
                                                        info5.StrDiscount = model2.StrDiscount;
                                                        info5.StrHandName = model2.StrHandName;
                                                        info5.StrHandNo = model2.StrHandNo;
                                                        info5.StrRoomName = model2.StrRoomName;
                                                        info5.StrRoomNo = model2.StrRoomNo;
                                                        info5.StrType = model2.StrType;
                                                        info5.LuoDanTime = model2.LuoDanTime;
                                                        info5.StrCommissionStaff = "";
                                                        info5.ItemType = model2.ItemType;
                                                        info5.Status = 0;
                                                        info5.Guid = model2.Guid;
                                                        info5.ccsumstatic = 2;
                                                        info5.Tickets = 0;
                                                        info5.IsDerate = false;
                                                        info5.IsZDXF = model2.IsZDXF;
                                                        info5.IsReductionOvertime = false;
                                                        info5.IsMemZsMoney = model2.IsMemZsMoney;
                                                        info5.SelectAllProductInfo = model2.SelectAllProductInfo;
                                                        info5.IsZDServerItem = false;
                                                        info5.MrPrice = model2.MrPrice;
                                                        if (!model2.PrestoreItem.t_tc_time.HasValue)
                                                        {
                                                            model2.PrestoreItem.t_tc_time = new DateTime?(DateTime.Now);
                                                        }
                                                        if (!model2.PrestoreItem.t_place_order_time.HasValue)
                                                        {
                                                            model2.PrestoreItem.t_place_order_time = new DateTime?(DateTime.Now);
                                                        }
                                                        {
                                                            // The cloned prestore record keeps the offset's
                                                            // bookkeeping apart from the original line's record.
                                                            var model6 = model2.PrestoreItem.DeepCloneObject<GarviTro.bill_prestore_item>();
                                                            model6.v_item_name = info5.Name;
                                                            model6.f_amount = new decimal?(info5.Quantity);
                                                            model6.f_total_money = (model6.f_amount * model6.f_modify_price);
                                                            info5.PrestoreItem = model6;
                                                        }
                                                        // Only this append and the flag changes below alter
                                                        // sellItemList in mode 3. Mode 3 is the last branch,
                                                        // so the plan loop simply continues.
                                                        sellItemList.Add(info5);
                                                        model2.IsReductionOvertime = false;
                                                        model2.IsDerate = false;
                                                        model2.IsZDServerItem = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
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

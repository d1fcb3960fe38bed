/*
 * Appends negative reduction lines to a checkout's line list for items covered by marketing plans
 * that are in effect. It collects the general plans and, when a member with a known member type is
 * loaded, that type's plans too. It keeps the lines whose prestore record has i_trans_type 1 and
 * whose i_play_class is 3, and groups them by item number. Each plan's break mode (1, 2 or 3) then
 * decides which groups qualify. A qualifying group gets one new line built from its first line,
 * unless a line with the same reduction name and item number is already in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using rx3yOOWEHP65iZQubr8;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using ElmeVia.Modules.CheckoutManager;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;

namespace VeltaVia.Modules.ReductionManager
{
    public partial class BathFundReduction
    {
        /// <summary>
        /// 当前项目：按项目计的减免只计项目编号（bill_prestore_item.v_project_no）与当前项目相同的消费行。
        /// 本程序不分项目，当前项目编号为空，与没有写项目编号的消费行相同，所以全部计入。
        /// </summary>
        private static class ProjectInfo
        {
            /// <summary>
            /// Read by the project filter in all three break modes and not assigned anywhere in
            /// this method.
            /// </summary>
            public static string v_project_no = null;
        }

		/// <summary>
		/// Works in place on sellItemList and returns nothing. The loops walk itemGroups, which are
		/// lists built before any line is added, so appending to the collection during the loops
		/// does not disturb them. Plans run in list order, general plans first. The first plan that
		/// adds a reduction for an item wins, because later plans find that line by name and item
		/// number and add nothing, so plan order decides which cap applies.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReductionBathItemForProgramme(ObservableCollection<SellProductInfoModel> sellItemList)
		{
			// Any exception is caught and discarded, so the method just stops. Lines already
			// appended stay in the list, and the remaining plans are not processed.
			try
			{
				List<sale_plan_breaks> list = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(1, 0);
				mem_data memberData = MemberManager.MemberManager.MemberData;
				if (memberData != null)
				{
					// Member-type plans are added only when a member is loaded and its type is
					// found; otherwise only the general plans from the first call apply.
					mem_type lxModel = MemberProfileManager.Instance.getLxModel(memberData.v_hy_lx_no);
					if (lxModel != null)
					{
						List<sale_plan_breaks> memberTypePlans = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(1, lxModel.pk);
						if (memberTypePlans != null && memberTypePlans.Count > 0)
						{
							list.AddRange(memberTypePlans);
						}
					}
				}
				if (list == null || list.Count == 0)
				{
					return;
				}
				// The new lines are built from these existing lines. Each new line's PrestoreItem
				// is a clone of the source line's record, so a later call can find it in the list.
				List<SellProductInfoModel> bathItemLines = sellItemList.Where((SellProductInfoModel c) => c.PrestoreItem != null && c.PrestoreItem.i_trans_type == 1 && c.i_play_class == 3).ToList<SellProductInfoModel>();
				if (bathItemLines == null || bathItemLines.Count == 0)
				{
					return;
				}
				List<SellProductInfoModel> firstOfEachItem = bathItemLines.GroupBy((SellProductInfoModel item) => item.PrestoreItem.v_item_no).Select((IGrouping<string, SellProductInfoModel> g) => g.First()).ToList<SellProductInfoModel>();
				if (firstOfEachItem == null && firstOfEachItem.Count == 0)
				{
					return;
				}
				// Grouping keeps the original order of lines within each group, so the first line
				// of a group is the earliest one in sellItemList.
				var itemGroups = (from item in bathItemLines
				group item by item.PrestoreItem.v_item_no into g
				select new { Key = g.Key, Items = g.ToList() }).ToList();
				bool added = false;
				foreach (sale_plan_breaks m in list)
				{
					List<sale_plan_breaks_detail> planBreakDetailModelList = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(m.pk);
					if (planBreakDetailModelList == null || planBreakDetailModelList.Count == 0)
					{
						continue;
					}
					// A null break mode becomes 0 and matches none of the branches, so that plan
					// adds nothing.
					if (m.i_break_mode.GetValueOrDefault() == 1)
					{
						foreach (var group in itemGroups)
						{
							// With ProjectInfo.v_project_no null, only lines whose v_project_no is
							// also null pass. A line with an empty-string project number is not
							// equal to null and is left out.
							List<SellProductInfoModel> projectLines = group.Items.Where((SellProductInfoModel p) => p.PrestoreItem.v_project_no == ProjectInfo.v_project_no).ToList<SellProductInfoModel>();
							if (projectLines == null || projectLines.Count == 0)
							{
								continue;
							}
							// The group total comes from the prestore records' f_amount, not from
							// the line's Quantity.
							decimal groupQuantity = projectLines.Sum((SellProductInfoModel p) => p.PrestoreItem.f_amount.Value);
							decimal coveredQuantity = 1m;
							// A cap of 0 means no cap. For example, lines with amounts 2 and 1
							// give a total of 3: a cap of 0 or 5 covers 3, and a cap of 2 covers
							// 2.
							if (m.f_max_jm_amount == 0m || m.f_max_jm_amount > groupQuantity)
							{
								coveredQuantity = groupQuantity;
							}
							else
							{
								coveredQuantity = m.f_max_jm_amount.Value;
							}
							SellProductInfoModel firstProduct = projectLines.FirstOrDefault<SellProductInfoModel>();
							if (firstProduct == null || firstProduct.PrestoreItem == null)
							{
								continue;
							}
							// Reset for each group, so each group can get at most one reduction
							// from this plan.
							added = false;
							foreach (SellProductInfoModel sploItem in group.Items)
							{
								// Once a reduction is added, the remaining lines of the group are
								// passed over.
								if (added)
								{
									continue;
								}
								// Mode 1 considers only lines with Status 0 and a non-zero
								// IsJoinTickets. The first such line whose item number appears in
								// the plan details triggers the reduction.
								if (sploItem.Status != 0 || sploItem.PrestoreItem == null || sploItem.IsJoinTickets == 0)
								{
									continue;
								}
								sale_plan_breaks_detail sale_plan_breaks_detail = planBreakDetailModelList.FirstOrDefault((sale_plan_breaks_detail d) => sploItem.PrestoreItem.v_item_no == d.v_no);
								if (sale_plan_breaks_detail == null)
								{
									continue;
								}
								// Created before the checks below; if a check breaks out, the
								// object is simply dropped.
								SellProductInfoModel sellProductInfoModel = new SellProductInfoModel();
								if (firstProduct.Quantity == 0m || firstProduct.AfterDiscountPrice == 0m)
								{
									// This skips this group, leaving the remaining groups and
									// plans to be processed.
									break;
								}
								// Must match the name assigned to the new line further down,
								// because that name together with the item number is how an
								// existing reduction is recognised.
								string name = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(162304) + firstProduct.Name;
								SellProductInfoModel sellProductInfoModel2 = sellItemList.FirstOrDefault((SellProductInfoModel a) => a.Name == name && a.PrestoreItem.v_item_no == sploItem.PrestoreItem.v_item_no);
								if (sellProductInfoModel2 != null)
								{
									// This item already has a reduction from an earlier plan or an
									// earlier call, so the group is left alone.
									break;
								}
								// The quantity is negative, so the new line offsets the covered
								// amount when the list is totalled.
								sellProductInfoModel.Quantity = -coveredQuantity;
								sellProductInfoModel.Price = firstProduct.Price;
								sellProductInfoModel.Pk = firstProduct.Pk;
								sellProductInfoModel.Name = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(162304) + firstProduct.Name;
								// The price is the source line's after-discount unit price times
								// the covered amount, negated. For example, AfterDiscountPrice 100
								// over Quantity 2 gives 50 per unit; covering 3 gives -150. The
								// zero check above keeps this division from dividing by zero.
								sellProductInfoModel.AfterDiscountPrice = -(firstProduct.AfterDiscountPrice / firstProduct.Quantity * coveredQuantity);
								sellProductInfoModel.Discount = firstProduct.Discount;
								sellProductInfoModel.StrDiscount = firstProduct.StrDiscount;
								sellProductInfoModel.StrHandName = firstProduct.StrHandName;
								sellProductInfoModel.StrHandNo = firstProduct.StrHandNo;
								sellProductInfoModel.StrRoomName = firstProduct.StrRoomName;
								sellProductInfoModel.StrRoomNo = firstProduct.StrRoomNo;
								sellProductInfoModel.StrType = firstProduct.StrType;
								sellProductInfoModel.LuoDanTime = firstProduct.LuoDanTime;
								sellProductInfoModel.StrCommissionStaff = "";
								sellProductInfoModel.ItemType = firstProduct.ItemType;
								sellProductInfoModel.Status = 0;
								// Pk and Guid are copied from the source line, so the reduction
								// shares its identifiers.
								sellProductInfoModel.Guid = firstProduct.Guid;
								sellProductInfoModel.ccsumstatic = 2;
								sellProductInfoModel.Tickets = 1;
								sellProductInfoModel.IsDerate = false;
								sellProductInfoModel.IsZDXF = firstProduct.IsZDXF;
								sellProductInfoModel.IsReductionOvertime = false;
								sellProductInfoModel.IsMemZsMoney = firstProduct.IsMemZsMoney;
								sellProductInfoModel.SelectAllProductInfo = firstProduct.SelectAllProductInfo;
								sellProductInfoModel.MrPrice = firstProduct.MrPrice;
								// The missing time stamps are written onto the source line itself
								// before cloning, so both the source record and the clone carry
								// them.
								if (firstProduct.PrestoreItem.t_tc_time == null)
								{
									firstProduct.PrestoreItem.t_tc_time = new DateTime?(DateTime.Now);
								}
								if (firstProduct.PrestoreItem.t_place_order_time == null)
								{
									firstProduct.PrestoreItem.t_place_order_time = new DateTime?(DateTime.Now);
								}
								// The clone takes the reduction's name and negative amount.
								// f_total_money is recomputed as amount times f_modify_price, or
								// null if either is null. For example, an amount of -2 at 30 gives
								// -60.
								bill_prestore_item bill_prestore_item = firstProduct.PrestoreItem.DeepCloneObject<bill_prestore_item>();
								bill_prestore_item.v_item_name = sellProductInfoModel.Name;
								bill_prestore_item.f_amount = new decimal?(sellProductInfoModel.Quantity);
								bill_prestore_item bill_prestore_item2 = bill_prestore_item;
								decimal? f_amount = bill_prestore_item.f_amount;
								decimal? f_modify_price = bill_prestore_item.f_modify_price;
								bill_prestore_item2.f_total_money = ((f_amount != null && f_modify_price != null) ? new decimal?(f_amount.GetValueOrDefault() * f_modify_price.GetValueOrDefault()) : default(decimal?));
								sellProductInfoModel.PrestoreItem = bill_prestore_item;
								sellItemList.Add(sellProductInfoModel);
								// The source line's IsReductionOvertime and IsDerate flags are
								// cleared as a side effect of adding the reduction.
								firstProduct.IsReductionOvertime = false;
								firstProduct.IsDerate = false;
								added = true;
							}
						}
					}
					else if (m.i_break_mode.GetValueOrDefault() == 2)
					{
						foreach (var group2 in itemGroups)
						{
							List<SellProductInfoModel> projectLines = group2.Items.Where((SellProductInfoModel p) => p.PrestoreItem.v_project_no == ProjectInfo.v_project_no).ToList<SellProductInfoModel>();
							if (projectLines == null || projectLines.Count == 0)
							{
								continue;
							}
							decimal groupQuantity = projectLines.Sum((SellProductInfoModel p) => p.PrestoreItem.f_amount.Value);
							decimal coveredQuantity = 1m;
							if (m.f_max_jm_amount == 0m || m.f_max_jm_amount > groupQuantity)
							{
								coveredQuantity = groupQuantity;
							}
							else
							{
								coveredQuantity = m.f_max_jm_amount.Value;
							}
							SellProductInfoModel firstProduct2 = projectLines.FirstOrDefault<SellProductInfoModel>();
							if (firstProduct2 == null || firstProduct2.PrestoreItem == null)
							{
								continue;
							}
							// Mode 2 needs every plan detail's item number among the group's
							// lines. All lines in a group share one item number, so this holds
							// only when every detail names the group's item. The detail list is
							// known to be non-empty here.
							bool allItemsFound = true;
							foreach (sale_plan_breaks_detail sale_plan_breaks_detail2 in planBreakDetailModelList)
							{
								// Once one detail is unmatched, the rest are skipped.
								if (!allItemsFound)
								{
									continue;
								}
								SellProductInfoModel sellProductInfoModel3 = group2.Items.FirstOrDefault((SellProductInfoModel d) => d.PrestoreItem.v_item_no == sale_plan_breaks_detail2.v_no);
								if (sellProductInfoModel3 == null || sellProductInfoModel3.PrestoreItem == null)
								{
									allItemsFound = false;
								}
							}
							if (allItemsFound)
							{
								string name2 = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(162304) + firstProduct2.Name;
								// Unlike mode 1, the duplicate check comes before the zero check.
								// Modes 2 and 3 also ignore Status and IsJoinTickets.
								SellProductInfoModel existing2 = sellItemList.FirstOrDefault((SellProductInfoModel a) => a.Name == name2 && a.PrestoreItem.v_item_no == firstProduct2.PrestoreItem.v_item_no);
								if (existing2 != null)
								{
									continue;
								}
								SellProductInfoModel sellProductInfoModel4 = new SellProductInfoModel();
								if (firstProduct2.Quantity == 0m || firstProduct2.AfterDiscountPrice == 0m)
								{
									continue;
								}
								// Built the same way as in mode 1; a change to how reduction lines
								// are formed must be made in all three branches.
								sellProductInfoModel4.Quantity = -coveredQuantity;
								sellProductInfoModel4.Price = firstProduct2.Price;
								sellProductInfoModel4.Pk = firstProduct2.Pk;
								sellProductInfoModel4.Name = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(162304) + firstProduct2.Name;
								sellProductInfoModel4.AfterDiscountPrice = -(firstProduct2.AfterDiscountPrice / firstProduct2.Quantity * coveredQuantity);
								sellProductInfoModel4.Discount = firstProduct2.Discount;
								sellProductInfoModel4.StrDiscount = firstProduct2.StrDiscount;
								sellProductInfoModel4.StrHandName = firstProduct2.StrHandName;
								sellProductInfoModel4.StrHandNo = firstProduct2.StrHandNo;
								sellProductInfoModel4.StrRoomName = firstProduct2.StrRoomName;
								sellProductInfoModel4.StrRoomNo = firstProduct2.StrRoomNo;
								sellProductInfoModel4.StrType = firstProduct2.StrType;
								sellProductInfoModel4.LuoDanTime = firstProduct2.LuoDanTime;
								sellProductInfoModel4.StrCommissionStaff = "";
								sellProductInfoModel4.ItemType = firstProduct2.ItemType;
								sellProductInfoModel4.Status = 0;
								sellProductInfoModel4.Guid = firstProduct2.Guid;
								sellProductInfoModel4.ccsumstatic = 2;
								sellProductInfoModel4.Tickets = 1;
								sellProductInfoModel4.IsDerate = false;
								sellProductInfoModel4.IsZDXF = firstProduct2.IsZDXF;
								sellProductInfoModel4.IsReductionOvertime = false;
								sellProductInfoModel4.IsMemZsMoney = firstProduct2.IsMemZsMoney;
								sellProductInfoModel4.SelectAllProductInfo = firstProduct2.SelectAllProductInfo;
								sellProductInfoModel4.MrPrice = firstProduct2.MrPrice;
								if (firstProduct2.PrestoreItem.t_tc_time == null)
								{
									firstProduct2.PrestoreItem.t_tc_time = new DateTime?(DateTime.Now);
								}
								if (firstProduct2.PrestoreItem.t_place_order_time == null)
								{
									firstProduct2.PrestoreItem.t_place_order_time = new DateTime?(DateTime.Now);
								}
								bill_prestore_item bill_prestore_item3 = firstProduct2.PrestoreItem.DeepCloneObject<bill_prestore_item>();
								bill_prestore_item3.v_item_name = sellProductInfoModel4.Name;
								bill_prestore_item3.f_amount = new decimal?(sellProductInfoModel4.Quantity);
								bill_prestore_item bill_prestore_item4 = bill_prestore_item3;
								decimal? f_amount = bill_prestore_item3.f_amount;
								decimal? f_modify_price = bill_prestore_item3.f_modify_price;
								bill_prestore_item4.f_total_money = ((f_amount != null && f_modify_price != null) ? new decimal?(f_amount.GetValueOrDefault() * f_modify_price.GetValueOrDefault()) : default(decimal?));
								sellProductInfoModel4.PrestoreItem = bill_prestore_item3;
								sellItemList.Add(sellProductInfoModel4);
								firstProduct2.IsReductionOvertime = false;
								firstProduct2.IsDerate = false;
							}
						}
					}
					else if (m.i_break_mode.GetValueOrDefault() == 3)
					{
						foreach (var group3 in itemGroups)
						{
							List<SellProductInfoModel> projectLines = group3.Items.Where((SellProductInfoModel p) => p.PrestoreItem.v_project_no == ProjectInfo.v_project_no).ToList<SellProductInfoModel>();
							if (projectLines == null || projectLines.Count == 0)
							{
								continue;
							}
							decimal groupQuantity = projectLines.Sum((SellProductInfoModel p) => p.PrestoreItem.f_amount.Value);
							decimal coveredQuantity = 1m;
							if (m.f_max_jm_amount == 0m || m.f_max_jm_amount > groupQuantity)
							{
								coveredQuantity = groupQuantity;
							}
							else
							{
								coveredQuantity = m.f_max_jm_amount.Value;
							}
							SellProductInfoModel firstProduct3 = projectLines.FirstOrDefault<SellProductInfoModel>();
							if (firstProduct3 == null || firstProduct3.PrestoreItem == null)
							{
								continue;
							}
							// Counts the details whose item number appears among the group's
							// lines. Since a group holds one item number, this equals the number
							// of details naming that item. For example, three details of which two
							// name the item give 2, which meets a plan f_amount of 2.
							int matchCount = 0;
							foreach (sale_plan_breaks_detail sale_plan_breaks_detail3 in planBreakDetailModelList)
							{
								SellProductInfoModel sellProductInfoModel5 = group3.Items.FirstOrDefault((SellProductInfoModel d) => d.PrestoreItem.v_item_no == sale_plan_breaks_detail3.v_no);
								if (sellProductInfoModel5 != null)
								{
									matchCount++;
								}
							}
							if (matchCount >= m.f_amount)
							{
								// Same reduction name and item-number check as the other modes, so
								// an item reduced by any earlier plan is skipped.
								string name3 = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(162304) + firstProduct3.Name;
								SellProductInfoModel existing3 = sellItemList.FirstOrDefault((SellProductInfoModel a) => a.Name == name3 && a.PrestoreItem.v_item_no == firstProduct3.PrestoreItem.v_item_no);
								if (existing3 != null)
								{
									continue;
								}
								SellProductInfoModel sellProductInfoModel6 = new SellProductInfoModel();
								// Skipping here avoids the division by the source line's Quantity
								// below.
								if (firstProduct3.Quantity == 0m || firstProduct3.AfterDiscountPrice == 0m)
								{
									continue;
								}
								sellProductInfoModel6.Quantity = -coveredQuantity;
								sellProductInfoModel6.Price = firstProduct3.Price;
								sellProductInfoModel6.Pk = firstProduct3.Pk;
								sellProductInfoModel6.Name = QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(162304) + firstProduct3.Name;
								sellProductInfoModel6.AfterDiscountPrice = -(firstProduct3.AfterDiscountPrice / firstProduct3.Quantity * coveredQuantity);
								sellProductInfoModel6.Discount = firstProduct3.Discount;
								sellProductInfoModel6.StrDiscount = firstProduct3.StrDiscount;
								sellProductInfoModel6.StrHandName = firstProduct3.StrHandName;
								sellProductInfoModel6.StrHandNo = firstProduct3.StrHandNo;
								sellProductInfoModel6.StrRoomName = firstProduct3.StrRoomName;
								sellProductInfoModel6.StrRoomNo = firstProduct3.StrRoomNo;
								sellProductInfoModel6.StrType = firstProduct3.StrType;
								sellProductInfoModel6.LuoDanTime = firstProduct3.LuoDanTime;
								sellProductInfoModel6.StrCommissionStaff = "";
								sellProductInfoModel6.ItemType = firstProduct3.ItemType;
								sellProductInfoModel6.Status = 0;
								sellProductInfoModel6.Guid = firstProduct3.Guid;
								sellProductInfoModel6.ccsumstatic = 2;
								sellProductInfoModel6.Tickets = 1;
								sellProductInfoModel6.IsDerate = false;
								sellProductInfoModel6.IsZDXF = firstProduct3.IsZDXF;
								sellProductInfoModel6.IsReductionOvertime = false;
								sellProductInfoModel6.IsMemZsMoney = firstProduct3.IsMemZsMoney;
								sellProductInfoModel6.SelectAllProductInfo = firstProduct3.SelectAllProductInfo;
								sellProductInfoModel6.MrPrice = firstProduct3.MrPrice;
								if (firstProduct3.PrestoreItem.t_tc_time == null)
								{
									firstProduct3.PrestoreItem.t_tc_time = new DateTime?(DateTime.Now);
								}
								if (firstProduct3.PrestoreItem.t_place_order_time == null)
								{
									firstProduct3.PrestoreItem.t_place_order_time = new DateTime?(DateTime.Now);
								}
								// As in the other branches, the clone carries the reduction's
								// name, its negative amount and a total recomputed from
								// f_modify_price.
								bill_prestore_item bill_prestore_item5 = firstProduct3.PrestoreItem.DeepCloneObject<bill_prestore_item>();
								bill_prestore_item5.v_item_name = sellProductInfoModel6.Name;
								bill_prestore_item5.f_amount = new decimal?(sellProductInfoModel6.Quantity);
								bill_prestore_item bill_prestore_item6 = bill_prestore_item5;
								decimal? f_amount = bill_prestore_item5.f_amount;
								decimal? f_modify_price = bill_prestore_item5.f_modify_price;
								bill_prestore_item6.f_total_money = ((f_amount != null && f_modify_price != null) ? new decimal?(f_amount.GetValueOrDefault() * f_modify_price.GetValueOrDefault()) : default(decimal?));
								sellProductInfoModel6.PrestoreItem = bill_prestore_item5;
								// Appending here leaves itemGroups unchanged, so the loop over the
								// remaining groups continues normally.
								sellItemList.Add(sellProductInfoModel6);
								firstProduct3.IsReductionOvertime = false;
								firstProduct3.IsDerate = false;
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

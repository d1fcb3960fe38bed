/*
 * Builds the goods summary for a shift from its order items. Items are first split by their
 * relevance keys into ordinary items, package items and top-relevance items. Each group becomes
 * ShiftGoodAndServerModel entries, each with a header line per type or package plus detail lines,
 * appended to one ShiftGoodsData. Ordinary card-record items go to ServiceGoodList or
 * CommodityGoodList and add to totalNum and totalMoney, packages with identical contents are
 * merged into PackageGoodList, and top-relevance items go to DeductionTimesGoodList and add to
 * totalTimeNum and totalTimeMoney. f_total_money and f_price are read with .Value, so a null on
 * any item that reaches a summary throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;


using System.Linq;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.EmployeeManagement
{
	public partial class ShiftManager
	{
		/// <summary>
		/// A null shiftModel or a null or empty item list returns a fresh ShiftGoodsData, and
		/// shiftModel is not read otherwise. The item list is reassigned to new local lists, so the
		/// caller's list is neither filtered nor reordered.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ShiftGoodsData GetShiftGoodsItemData(emp_shift shiftModel, List<bill_order_item> orderGoodItem)
		{
			ShiftGoodsData shiftGoodsData = new ShiftGoodsData();
			if (shiftModel == null)
			{
				return shiftGoodsData;
			}
			if (orderGoodItem == null || orderGoodItem.Count == 0)
			{
				return shiftGoodsData;
			}
			// Both totals are zeroed only once the input is known to be non-empty; the early
			// returns above leave them at whatever ShiftGoodsData starts with.
			shiftGoodsData.totalNum = 0m;
			shiftGoodsData.totalMoney = 0m;
			// Items with a relevance key belong to packages; this list holds both package heads
			// (i_item_list_type 0) and their contents, which are sorted out below.
			List<bill_order_item> packageOrderItemList = (from s in orderGoodItem
			where !string.IsNullOrEmpty(s.v_relevance_key)
			select s).ToList<bill_order_item>();
			// Items with no relevance key but a top-relevance key feed the deduction summaries at
			// the end of the method.
			List<bill_order_item> packageOrderItemList2 = (from s in orderGoodItem
			where string.IsNullOrEmpty(s.v_relevance_key) && s.v_top_relevance_key != null && s.v_top_relevance_key != ""
			select s).ToList<bill_order_item>();
			// Only items with neither key remain for the service and commodity summaries.
			orderGoodItem = (from s in orderGoodItem
			where string.IsNullOrEmpty(s.v_relevance_key) && string.IsNullOrEmpty(s.v_top_relevance_key)
			select s).ToList<bill_order_item>();
			// The second OrderBy is stable, so the final order is by i_goods_type, with ties kept
			// in i_item_list_type order.
			orderGoodItem = (from s in orderGoodItem
			orderby s.i_item_list_type
			select s).ToList<bill_order_item>();
			orderGoodItem = (from s in orderGoodItem
			orderby s.i_goods_type
			select s).ToList<bill_order_item>();
			// Only items with i_card_record_type 2 are summarised here, one pass per
			// i_shift_pattern_detail value; ordinary items with any other record type are dropped.
			foreach (IGrouping<int, bill_order_item> grouping in from s in orderGoodItem
			where s.i_card_record_type != null && s.i_card_record_type == 2
			group s by s.i_shift_pattern_detail)
			{
				List<bill_order_item> goodList = grouping.ToList<bill_order_item>();
				// Goods number "0000" and list types other than 0 and 1 are excluded before the
				// group is classified.
				goodList = (from s in goodList
				where s.v_goods_no != "0000" && (s.i_item_list_type == 0 || s.i_item_list_type == 1)
				select s).ToList<bill_order_item>();
				if (goodList != null && goodList.Count != 0)
				{
					goodList = goodList.OrderBy((bill_order_item s) => s.i_goods_type).ToList<bill_order_item>();
					// After the ascending sort the first item has the lowest i_goods_type, and it
					// alone picks the branch. A group holding both types 0 and 1 goes entirely to
					// the service branch, and a group whose lowest type is neither 0 nor 1 adds
					// nothing.
					if (goodList.FirstOrDefault<bill_order_item>().i_goods_type == 0)
					{
						// Lines are grouped by goods type. Each type becomes one entry whose
						// header name is the KX0HrYNeb(52106) text, then v_goods_type_name of the
						// type's first item, then the KX0HrYNeb(52114) text.
						var serviceTypeList = goodList.GroupBy((bill_order_item s) => s.i_goods_type_id).Select(s => new
						{
							typeKey = s.Key,
							typeName = s.FirstOrDefault<bill_order_item>().v_goods_type_name,
							goodList = s.ToList<bill_order_item>()
						}).ToList();
						if (serviceTypeList != null)
						{
							foreach (var serviceType in serviceTypeList)
							{
								ShiftGoodAndServerModel shiftGoodAndServerModel = new ShiftGoodAndServerModel();
								// The header sums i_amount and f_total_money across the whole type
								// but is not added to the shift totals; only the per-goods lines
								// below are, so nothing is counted twice.
								shiftGoodAndServerModel.CommodityShiftGood = new ShiftItemModel
								{
									v_name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52106) + serviceType.typeName + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52114),
									i_time = serviceType.goodList.Sum((bill_order_item x) => x.i_amount),
									f_money = serviceType.goodList.Sum((bill_order_item x) => x.f_total_money.Value)
								};
								shiftGoodAndServerModel.ServiceGoodList = new List<ShiftItemModel>();
								// Within a type there is one detail line per i_goods_id, with the
								// name of its first item, summed amount and money, and the highest
								// f_price. Example: two items of one goods with i_amount 1 and 2,
								// f_total_money 10 and 24, and f_price 10 and 12 give i_time 3,
								// f_money 34 and f_price 12.
								var serviceGoodGroupList = serviceType.goodList.GroupBy((bill_order_item s) => s.i_goods_id).Select(s => new
								{
									typeKey = s.Key,
									goodModelList = s.ToList<bill_order_item>()
								}).ToList();
								if (serviceGoodGroupList != null && serviceGoodGroupList.Count > 0)
								{
									foreach (var serviceGoodGroup in serviceGoodGroupList)
									{
										ShiftItemModel shiftItemModel = new ShiftItemModel();
										shiftItemModel.v_name = serviceGoodGroup.goodModelList.FirstOrDefault<bill_order_item>().v_goods_name;
										shiftItemModel.i_time = serviceGoodGroup.goodModelList.Sum((bill_order_item x) => x.i_amount);
										shiftItemModel.f_money = serviceGoodGroup.goodModelList.Sum((bill_order_item x) => x.f_total_money.Value);
										shiftItemModel.f_price = serviceGoodGroup.goodModelList.Max((bill_order_item x) => x.f_price.Value);
										shiftGoodAndServerModel.ServiceGoodList.Add(shiftItemModel);
										shiftGoodsData.totalNum += shiftItemModel.i_time;
										shiftGoodsData.totalMoney += shiftItemModel.f_money;
									}
								}
								shiftGoodsData.ServiceGoodList.Add(shiftGoodAndServerModel);
							}
						}
					}
					else if (goodList.FirstOrDefault<bill_order_item>().i_goods_type == 1)
					{
						// Same shape as the service branch, but the entries go to
						// CommodityGoodList.
						var commodityTypeList = goodList.GroupBy((bill_order_item s) => s.i_goods_type_id).Select(s => new
						{
							typeKey = s.Key,
							typeName = s.FirstOrDefault<bill_order_item>().v_goods_type_name,
							goodList = s.ToList<bill_order_item>()
						}).ToList();
						if (commodityTypeList != null)
						{
							foreach (var commodityType in commodityTypeList)
							{
								ShiftGoodAndServerModel commodityGoodModel = new ShiftGoodAndServerModel();
								commodityGoodModel.CommodityShiftGood = new ShiftItemModel
								{
									v_name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52106) + commodityType.typeName + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52114),
									i_time = commodityType.goodList.Sum((bill_order_item x) => x.i_amount),
									f_money = commodityType.goodList.Sum((bill_order_item x) => x.f_total_money.Value)
								};
								commodityGoodModel.ServiceGoodList = new List<ShiftItemModel>();
								var commodityGoodGroupList = commodityType.goodList.GroupBy((bill_order_item s) => s.i_goods_id).Select(s => new
								{
									typeKey = s.Key,
									goodModelList = s.ToList<bill_order_item>()
								}).ToList();
								if (commodityGoodGroupList != null && commodityGoodGroupList.Count > 0)
								{
									foreach (var commodityGoodGroup in commodityGoodGroupList)
									{
										ShiftItemModel commodityItemModel = new ShiftItemModel();
										commodityItemModel.v_name = commodityGoodGroup.goodModelList.FirstOrDefault<bill_order_item>().v_goods_name;
										commodityItemModel.i_time = commodityGoodGroup.goodModelList.Sum((bill_order_item x) => x.i_amount);
										commodityItemModel.f_money = commodityGoodGroup.goodModelList.Sum((bill_order_item x) => x.f_total_money.Value);
										commodityItemModel.f_price = commodityGoodGroup.goodModelList.Max((bill_order_item x) => x.f_price.Value);
										commodityGoodModel.ServiceGoodList.Add(commodityItemModel);
										shiftGoodsData.totalNum += commodityItemModel.i_time;
										shiftGoodsData.totalMoney += commodityItemModel.f_money;
									}
								}
								shiftGoodsData.CommodityGoodList.Add(commodityGoodModel);
							}
						}
					}
				}
			}
			// Package summary: heads are the items with i_item_list_type 0, and all packages of
			// the shift share one entry in PackageGoodList.
			if (packageOrderItemList != null && packageOrderItemList.Count > 0)
			{
				List<bill_order_item> packageList = (from s in packageOrderItemList
				where s.i_item_list_type == 0
				select s).ToList<bill_order_item>();
				if (packageList != null && packageList.Count > 0)
				{
					List<bill_order_item> relatedItemList = new List<bill_order_item>();
					// relatedItemList collects each head followed by the items whose
					// v_top_relevance_key equals that head's v_key; a content item that matches no
					// head is never summarised.
					foreach (bill_order_item item in packageList)
					{
						List<bill_order_item> topRelevanceList = (from s in packageOrderItemList
						where s.v_top_relevance_key == item.v_key
						select s).ToList<bill_order_item>();
						relatedItemList.Add(item);
						relatedItemList.AddRange(topRelevanceList);
					}
					// The package header counts heads only. Unlike the type headers above, its
					// sums are added to the shift totals, while the content lines added below are
					// not.
					ShiftGoodAndServerModel packageGoodModel = new ShiftGoodAndServerModel();
					packageGoodModel.CommodityShiftGood = new ShiftItemModel
					{
						v_name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52124),
						i_time = packageList.Sum((bill_order_item x) => x.i_amount),
						f_money = packageList.Sum((bill_order_item x) => x.f_total_money.Value)
					};
					shiftGoodsData.totalNum += packageGoodModel.CommodityShiftGood.i_time;
					shiftGoodsData.totalMoney += packageGoodModel.CommodityShiftGood.f_money;
					packageGoodModel.ServiceGoodList = new List<ShiftItemModel>();
					if (packageList != null && packageList.Count > 0)
					{
						foreach (bill_order_item item in packageList)
						{
							// The candidates for a head's detail lines are the collected items
							// that share its v_relevance_key. Because the head is itself in
							// relatedItemList, it also appears among its own detail lines.
							List<bill_order_item> relevanceList = (from s in relatedItemList
							where s.v_relevance_key == item.v_relevance_key
							select s).ToList<bill_order_item>();
							if (relevanceList == null && relevanceList.Count == 0)
							{
								continue;
							}
							// Existing lines with the head's goods number are candidates for
							// merging; detail lines also carry v_info, so they can be candidates
							// too.
							List<ShiftItemModel> sameGoodList = (from s in packageGoodModel.ServiceGoodList
							where s.v_info == item.v_goods_no
							select s).ToList<ShiftItemModel>();
							// For the first package of this goods number, add a head line keyed by
							// v_guid, then one line per relevance item whose v_relevance points
							// back at that v_guid.
							if (sameGoodList == null || sameGoodList.Count == 0)
							{
								ShiftItemModel packageItemModel = new ShiftItemModel
								{
									v_name = item.v_goods_name,
									i_time = item.f_amount.Value,
									f_money = item.f_total_money.Value,
									f_price = item.f_price.Value,
									v_info = item.v_goods_no,
									payType = item.i_item_list_type.Value,
									v_key = item.v_guid
								};
								packageGoodModel.ServiceGoodList.Add(packageItemModel);
								foreach (bill_order_item relevanceItem in relevanceList)
								{
									ShiftItemModel relevanceItemModel = new ShiftItemModel
									{
										v_name = relevanceItem.v_goods_name,
										i_time = relevanceItem.f_amount.Value,
										f_money = relevanceItem.f_total_money.Value,
										f_price = relevanceItem.f_price.Value,
										v_info = relevanceItem.v_goods_no,
										payType = relevanceItem.i_item_list_type.Value,
										v_key = relevanceItem.v_relevance_key,
										v_relevance = item.v_guid
									};
									packageGoodModel.ServiceGoodList.Add(relevanceItemModel);
								}
								continue;
							}
							// Otherwise look for an earlier head line with the same contents, so
							// that repeated identical packages become one line with summed
							// figures.
							bool isSame = false;
							ShiftItemModel shiftItemModel = null;
							// The first candidate whose detail count equals the count of
							// relevanceList decides the outcome and ends the search, whether or
							// not its goods numbers match.
							foreach (ShiftItemModel itemModel in sameGoodList)
							{
								List<ShiftItemModel> detailList = (from s in packageGoodModel.ServiceGoodList
								where s.v_relevance == itemModel.v_key
								select s).ToList<ShiftItemModel>();
								if (detailList != null && detailList.Count != 0 && detailList.Count == relevanceList.Count)
								{
									bool flag = true;
									foreach (ShiftItemModel detailModel in detailList)
									{
										// Each detail's goods number must appear in relevanceList;
										// equal counts plus this membership test are what count as
										// identical contents.
										if (flag && relevanceList.FirstOrDefault((bill_order_item x) => x.v_goods_no == detailModel.v_info) == null)
										{
											flag = false;
										}
									}
									isSame = flag;
									shiftItemModel = itemModel;
									break;
								}
							}
							if (isSame)
							{
								// Example: package P1 with content A is sold twice, each sale with
								// amount 1 and money 50. The first sale adds a P1 line (v_key g1)
								// with detail lines P1 and A. The second sale finds that line,
								// whose two details match its two relevance items, so the P1 line
								// ends with i_time 2 and f_money 100, and each detail line gains
								// the second sale's figures.
								shiftItemModel.f_money += item.f_total_money.Value;
								shiftItemModel.i_time += item.f_amount.Value;
								List<ShiftItemModel> detailItemList = (from s in packageGoodModel.ServiceGoodList
								where s.v_relevance == shiftItemModel.v_key
								select s).ToList<ShiftItemModel>();
								if (detailItemList != null && detailItemList.Count > 0)
								{
									foreach (ShiftItemModel detalItem in detailItemList)
									{
										// Each detail line takes the figures of the first
										// relevance item with its goods number; a detail line with
										// no such item keeps its figures unchanged.
										bill_order_item relevanceItem = relevanceList.FirstOrDefault((bill_order_item x) => x.v_goods_no == detalItem.v_info);
										if (relevanceItem != null)
										{
											detalItem.i_time += relevanceItem.f_amount.Value;
											detalItem.f_money += relevanceItem.f_total_money.Value;
										}
									}
								}
							}
							else
							{
								// When the contents differ, a separate head line and its detail
								// lines are added, just as for a first occurrence.
								ShiftItemModel newItemModel = new ShiftItemModel
								{
									v_name = item.v_goods_name,
									i_time = item.f_amount.Value,
									f_money = item.f_total_money.Value,
									f_price = item.f_price.Value,
									v_info = item.v_goods_no,
									payType = item.i_item_list_type.Value,
									v_key = item.v_guid
								};
								packageGoodModel.ServiceGoodList.Add(newItemModel);
								foreach (bill_order_item relevanceItem in relevanceList)
								{
									ShiftItemModel newRelevanceModel = new ShiftItemModel
									{
										v_name = relevanceItem.v_goods_name,
										i_time = relevanceItem.f_amount.Value,
										f_money = relevanceItem.f_total_money.Value,
										f_price = relevanceItem.f_price.Value,
										v_info = relevanceItem.v_goods_no,
										payType = relevanceItem.i_item_list_type.Value,
										v_key = relevanceItem.v_relevance_key,
										v_relevance = item.v_guid
									};
									packageGoodModel.ServiceGoodList.Add(newRelevanceModel);
								}
							}
						}
					}
					shiftGoodsData.PackageGoodList.Add(packageGoodModel);
				}
			}
			// Lines under each commodity and service header are put in ascending f_price order.
			// Package lines keep their insertion order, so each head stays next to its detail
			// lines.
			if (shiftGoodsData.CommodityGoodList != null && shiftGoodsData.CommodityGoodList.Count > 0)
			{
				foreach (ShiftGoodAndServerModel commodityGood in shiftGoodsData.CommodityGoodList)
				{
					commodityGood.ServiceGoodList = (from s in commodityGood.ServiceGoodList
					orderby s.f_price
					select s).ToList<ShiftItemModel>();
				}
			}
			if (shiftGoodsData.ServiceGoodList != null && shiftGoodsData.ServiceGoodList.Count > 0)
			{
				foreach (ShiftGoodAndServerModel serviceGood in shiftGoodsData.ServiceGoodList)
				{
					serviceGood.ServiceGoodList = (from s in serviceGood.ServiceGoodList
					orderby s.f_price
					select s).ToList<ShiftItemModel>();
				}
			}
			// Top-relevance items without a uid_relevance_key form the package deduction entry;
			// those that have one are grouped by goods type below.
			List<bill_order_item> packageGoodList = (from s in packageOrderItemList2
			where s.uid_relevance_key == null
			select s).ToList<bill_order_item>();
			// Sorting by i_item_list_type sets the order of items inside each goods-type group,
			// because GroupBy keeps the source order.
			packageOrderItemList2 = (from s in packageOrderItemList2
			where s.uid_relevance_key != null
			select s).OrderBy((bill_order_item t) => t.i_item_list_type).ToList<bill_order_item>();
			// Deduction entries follow the type-header pattern above, but their sums go to
			// totalTimeNum and totalTimeMoney rather than totalNum and totalMoney.
			var deductionTypeList = packageOrderItemList2.GroupBy((bill_order_item s) => s.i_goods_type_id).Select(s => new
			{
				typeKey = s.Key,
				typeName = s.FirstOrDefault<bill_order_item>().v_goods_type_name,
				goodList = s.ToList<bill_order_item>()
			}).ToList();
			if (deductionTypeList != null)
			{
				foreach (var deductionType in deductionTypeList)
				{
					ShiftGoodAndServerModel deductionGoodModel = new ShiftGoodAndServerModel();
					deductionGoodModel.CommodityShiftGood = new ShiftItemModel
					{
						v_name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52106) + deductionType.typeName + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52114),
						i_time = deductionType.goodList.Sum((bill_order_item x) => x.i_amount),
						f_money = deductionType.goodList.Sum((bill_order_item x) => x.f_total_money.Value)
					};
					deductionGoodModel.ServiceGoodList = new List<ShiftItemModel>();
					// Here detail lines are grouped by i_shift_pattern_detail instead of goods id.
					// Each line takes the name of its group's first item, which the
					// i_item_list_type sort above determines.
					var deductionGoodGroupList = deductionType.goodList.GroupBy((bill_order_item s) => s.i_shift_pattern_detail).Select(s => new
					{
						typeKey = s.Key,
						goodModelList = s.ToList<bill_order_item>()
					}).ToList();
					if (deductionGoodGroupList != null && deductionGoodGroupList.Count > 0)
					{
						foreach (var deductionGoodGroup in deductionGoodGroupList)
						{
							ShiftItemModel deductionItemModel = new ShiftItemModel();
							deductionItemModel.v_name = deductionGoodGroup.goodModelList.FirstOrDefault<bill_order_item>().v_goods_name;
							deductionItemModel.i_time = deductionGoodGroup.goodModelList.Sum((bill_order_item x) => x.i_amount);
							deductionItemModel.f_money = deductionGoodGroup.goodModelList.Sum((bill_order_item x) => x.f_total_money.Value);
							deductionItemModel.f_price = deductionGoodGroup.goodModelList.Max((bill_order_item x) => x.f_price.Value);
							deductionGoodModel.ServiceGoodList.Add(deductionItemModel);
							shiftGoodsData.totalTimeNum += deductionItemModel.i_time;
							shiftGoodsData.totalTimeMoney += deductionItemModel.f_money;
						}
					}
					shiftGoodsData.DeductionTimesGoodList.Add(deductionGoodModel);
				}
			}
			// ToList never returns null, so for any non-empty input this package deduction entry
			// is always added, with zero sums and no lines when no item qualifies.
			if (packageGoodList != null)
			{
				ShiftGoodAndServerModel packageDeductionModel = new ShiftGoodAndServerModel();
				packageDeductionModel.CommodityShiftGood = new ShiftItemModel
				{
					v_name = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52124),
					i_time = packageGoodList.Sum((bill_order_item x) => x.i_amount),
					f_money = packageGoodList.Sum((bill_order_item x) => x.f_total_money.Value)
				};
				packageDeductionModel.ServiceGoodList = new List<ShiftItemModel>();
				// As with the typed deductions, lines are grouped by i_shift_pattern_detail, and
				// their sums go only to the time totals.
				var packageGoodGroupList = packageGoodList.GroupBy((bill_order_item s) => s.i_shift_pattern_detail).Select(s => new
				{
					typeKey = s.Key,
					goodModelList = s.ToList<bill_order_item>()
				}).ToList();
				if (packageGoodGroupList != null && packageGoodGroupList.Count > 0)
				{
					foreach (var packageGoodGroup in packageGoodGroupList)
					{
						ShiftItemModel packageDeductionItem = new ShiftItemModel();
						packageDeductionItem.v_name = packageGoodGroup.goodModelList.FirstOrDefault<bill_order_item>().v_goods_name;
						packageDeductionItem.i_time = packageGoodGroup.goodModelList.Sum((bill_order_item x) => x.i_amount);
						packageDeductionItem.f_money = packageGoodGroup.goodModelList.Sum((bill_order_item x) => x.f_total_money.Value);
						packageDeductionItem.f_price = packageGoodGroup.goodModelList.Max((bill_order_item x) => x.f_price.Value);
						packageDeductionModel.ServiceGoodList.Add(packageDeductionItem);
						shiftGoodsData.totalTimeNum += packageDeductionItem.i_time;
						shiftGoodsData.totalTimeMoney += packageDeductionItem.f_money;
					}
				}
				shiftGoodsData.DeductionTimesGoodList.Add(packageDeductionModel);
			}
			return shiftGoodsData;
		}
	}
}

/*
 * Works out line prices, discount percentages and member points for bills under several member
 * pricing modes: a flat percentage, a tiered member price, a per-type discount scheme, manual
 * per-line or per-category percentages, and per-item price schemes. Entry points take a flat list
 * of SellProductInfoModel or a list of ListHandModel, walk each bill's lines, and hand each line
 * to a single-item method. That method checks the line's status, trade number, member-type scope,
 * goods-type member-card support and coupon limits before writing Price, Discount and
 * AfterDiscountPrice. SetGeneralMemberDiscount picks a mode from the member type's i_youhui_type
 * and then recomputes points, so points follow the final line totals. A parallel group of methods
 * does the same for one bill_prestore_item, fetching the product by key instead of reading it from
 * the line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;
using ElmeVia.Modules.MemberManager;

namespace ElmeVia.Modules.DiscountManager
{
    /// <summary>
    /// Besides the singleton it holds no mutable fields; results come from mutating the line
    /// objects passed in, and the price-scheme methods also reduce f_amount on the caller's scheme
    /// rows.
    /// </summary>
    public class DiscountManager
    {
        /// <summary>
        /// Type number passed to the scope lookup whenever a package is checked, so all packages
        /// share one scope entry instead of being checked by goods type like services and goods.
        /// </summary>
        private const string PackageTypeNo = "";

        /// <summary>
        /// Created eagerly on first use of the class; memberDiscount calls back through Instance,
        /// which is this same object.
        /// </summary>
        private static DiscountManager instance = new DiscountManager();
        public static DiscountManager Instance
        {
            get { return DiscountManager.instance; }
        }

        /// <summary>
        /// 多单点单，其他折扣逻辑不生效
        /// </summary>
        /// <param name="discountValue">整单折扣值</param>
        /// <param name="modelList">选中的挂起帐单</param>
        /// <param name="memData">当前会员</param>
        /// <param name="couponList">优惠券明细</param>
        public void SetMoreHandDiscountValue(int discountValue, ref ObservableCollection<ListHandModel> modelList, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // A negative percentage stops the call; 0 is accepted and prices discountable lines at
            // 0. The value reads as a percentage of full price, so 85 means 85% of Price ×
            // Quantity. Each pending bill's lines go one by one to SetDiscountToGood, so all of
            // its per-line rules apply here.
            if (discountValue < 0 || modelList == null || modelList.Count == 0)
            {
                return;
            }

            foreach (var pendingItemModel in modelList)
            {
                // Bills with a null or empty line list are skipped without affecting the other
                // bills.
                if (pendingItemModel.SellProductInfoModelList != null && pendingItemModel.SellProductInfoModelList.Count > 0)
                {
                    foreach (var item in pendingItemModel.SellProductInfoModelList)
                    {
                        SetDiscountToGood(item, discountValue, memData, couponList);
                    }
                }
            }
        }

        /// <summary>
        /// 整单折扣
        /// </summary>
        /// <param name="discountValue">折扣值</param>
        /// <param name="SellProductInfoList">帐单集合</param>
        /// <param name="memData">当前会员对象，当做参与折扣的优惠券类型，进行执行</param>
        /// <param name="couponList">整个帐单参与优惠券结算的列表</param>
        public void SetDiscountValue(int discountValue, ref ObservableCollection<SellProductInfoModel> SellProductInfoList, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // 校验数据
            if (discountValue < 0 || SellProductInfoList == null || SellProductInfoList.Count == 0)
            {
                return;
            }
            // Single-bill form of SetMoreHandDiscountValue. The member and coupon list are
            // forwarded so member-card support and coupon limits still gate each line.
            foreach (var item in SellProductInfoList)
            {
                // 进行折扣处理
                SetDiscountToGood(item, discountValue, memData, couponList);
            }
        }

        /// <summary>
        /// 单个商品折扣
        /// </summary>
        /// <param name="item">商品</param>
        /// <param name="discountValue">折扣值</param>
        /// <param name="memData">当前会员</param>
        /// <param name="couponList">优惠券明细</param>
        public void SetDiscountToGood(SellProductInfoModel item, int discountValue, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // 校验数据 ： 饿了么出单不允许折扣
            if (item == null || item.SelectAllProductInfo == null || !string.IsNullOrEmpty(item.VTradeNo))
            {
                return;
            }
            // Status 1 lines return unchanged. Status 2 lines continue and are zeroed at the end,
            // whatever the switch computes.
            if (item.Status == 1)
            {
                // 赠送菜不处理
                return;
            }
            // Type of SelectAllProductInfo selects the branch below, and Productinfo is then cast
            // to the class that branch expects.
            var commodityType = (CommodityType)item.SelectAllProductInfo.Type;
            mem_type lxModel = null;
            // The member type is looked up only when a member is given. An unknown type number
            // leaves lxModel null, which judgeDishesIsInHyLxFa treats as in scope.
            if (memData != null)
            {
                lxModel = MemberProfileManager.Instance.getLxModel(memData.v_hy_lx_no);
            }
            // A line outside the member type's scope returns early. Like the guards above, this
            // skips the rounding and reduction handling at the end.
            if (!judgeDishesIsInHyLxFa(lxModel, item))
            {
                return;
            }
            switch (commodityType)
            {
                case CommodityType.service:
                    // If Productinfo is not a base_server_item_info, the cast yields null and the
                    // line keeps its values but is still rounded below.
                    var serverItemInfo = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                    if (serverItemInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                        // With no member, the percentage can apply. With a member, it needs a
                        // known goods type, i_support_mem_card 1, and no payment-type-6 coupon in
                        // couponList that switches off member discount for this item or its type;
                        // otherwise break leaves the switch with the line untouched apart from
                        // rounding.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && isCouponEnableMemberDiscount(memData, couponList, serverItemInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                        {
                        }
                        else
                        {
                            if (memData != null)
                            {
                                break;
                            }
                        }
                        // i_rebate_sale 1 marks the item as discountable. Any other value leaves
                        // Price, Discount and the total as they were.
                        if (serverItemInfo.i_rebate_sale == 1)
                        {
                            // For member types with i_youhui_type 1, the price goes back to
                            // MrPrice first. The percentage then applies to that price, not to a
                            // member price written earlier by CalAllDishesMemberPriceToGood.
                            if (lxModel != null)
                            {
                                if (lxModel.i_youhui_type == 1)
                                {
                                    item.Price = item.MrPrice;
                                }
                            }
                            item.Discount = Convert.ToDecimal(discountValue);
                            // Worked example: Price 40, Quantity 2, discountValue 85 gives 40 ×
                            // 0.85 × 2 = 68 as AfterDiscountPrice. A value above 100 raises the
                            // total, since no upper bound is checked.
                            item.AfterDiscountPrice = Convert.ToDecimal(Convert.ToDecimal(item.Price * (discountValue * 0.01M) * item.Quantity));
                        }
                    }
                    break;
                case CommodityType.commodity:
                    // Goods follow the same rules as services, using base_goods_info for the
                    // rebate flag and the goods-type lookup.
                    var goodInfo = item.SelectAllProductInfo.Productinfo as base_goods_info;
                    if (goodInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodInfo.i_type_pk);
                        // Same member test as for services: a member whose goods type lacks
                        // member-card support, or whose coupons forbid member discount, leaves the
                        // line unchanged.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && isCouponEnableMemberDiscount(memData, couponList, goodInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                        {
                        }
                        else
                        {
                            if (memData != null)
                            {
                                break;
                            }
                        }
                        if (goodInfo.i_rebate_sale == 1)
                        {
                            if (lxModel != null)
                            {
                                if (lxModel.i_youhui_type == 1)
                                {
                                    item.Price = item.MrPrice;
                                }
                            }
                            item.Discount = discountValue;
                            item.AfterDiscountPrice = Convert.ToDecimal(item.Price * (discountValue * 0.01M) * item.Quantity);
                        }
                    }
                    break;
                case CommodityType.package:
                    // Packages skip the goods-type and coupon checks. Only i_checkout_coupons_flag
                    // 1 makes them discountable, with or without a member.
                    var packageInfo = item.SelectAllProductInfo.Productinfo as sale_package_data;
                    if (packageInfo != null)
                    {
                        if (packageInfo.i_checkout_coupons_flag == 1)
                        {
                            if (lxModel != null)
                            {
                                if (lxModel.i_youhui_type == 1)
                                {
                                    item.Price = item.MrPrice;
                                }
                            }
                            item.Discount = discountValue;
                            // Same formula as the other branches. For example, package Price 120,
                            // Quantity 1, discountValue 90 gives 108.
                            item.AfterDiscountPrice = Convert.ToDecimal(item.Price * (discountValue * 0.01M)* item.Quantity);
                        }
                    }
                    break;
            }
            // Every line that reaches this point is rounded to two decimals by formatting with f2
            // and parsing back; for example, 12.3456 becomes 12.35. This includes lines the switch
            // left unchanged.
            item.AfterDiscountPrice = Convert.ToDecimal(item.AfterDiscountPrice.ToString("f2")); // 保留2位小数
            // 减免计算
            if (item.Status == 2 || item.I_item_list_type == 2)
            {
                //减免项目金额均为0
                item.AfterDiscountPrice = 0.00M;
                item.Discount = 100; //折扣改为100
            }
        }

        /// <summary>
        /// 计算折扣方案
        /// </summary>
        /// <param name="i_zkfa_pk">折扣方案</param>
        /// <param name="SellProductInfoList">帐单集合</param>
        /// <param name="memData">当前会员对象，当做参与折扣的优惠券类型，进行执行</param>
        /// <param name="couponList">当前帐单参与优惠券结算的列表</param>
        public void CalDiscountFA(int i_zkfa_pk, ref ObservableCollection<SellProductInfoModel> SellProductInfoList, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // 校验数据
            if (i_zkfa_pk < 0 || SellProductInfoList == null || SellProductInfoList.Count == 0)
            {
                // A negative scheme key stops the call, while 0 is still looked up. An empty list
                // ends the call with nothing looked up.
                return;
            }
            // 方案数据
            var faLBModel = MarketingProgramManager.Instance.getFaLBModel(i_zkfa_pk);
            // With no scheme header, or no detail rows for its v_no, no line changes.
            if (faLBModel == null)
            {
                return;
            }
            // 方案明细
            var packageDetailModelList = MarketingProgramManager.Instance.getMxLBList(faLBModel.v_no);
            if (packageDetailModelList == null || packageDetailModelList.Count == 0)
            {
                return;
            }
            // The header's i_discount_property_flag is passed as flag to every line. There it
            // decides whether items marked non-discountable are skipped or priced by the scheme
            // anyway.
            foreach (var item in SellProductInfoList)
            {
                // 执行折扣
                CalDiscountFAToGood(item, packageDetailModelList, memData, faLBModel.i_discount_property_flag.Value, couponList);
            }
        }

        /// <summary>
        /// 计算折扣方案 -- 多行点单转台
        /// </summary>
        /// <param name="i_zkfa_pk">折扣方案</param>
        /// <param name="modelList">多行点单集合</param>
        /// <param name="memData">当前会员对象，当做参与折扣的优惠券类型，进行执行</param>
        /// <param name="couponList">当前帐单参与优惠券结算的列表</param>
        public void CalMoreHandDiscountFA(int i_zkfa_pk, ref ObservableCollection<ListHandModel> modelList, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // 校验数据
            if (i_zkfa_pk < 0 || modelList == null || modelList.Count == 0)
            {
                // Same checks and lookups as CalDiscountFA, applied across every line of every
                // pending bill instead of one list.
                return;
            }
            // 方案数据
            var faLBModel = MarketingProgramManager.Instance.getFaLBModel(i_zkfa_pk);
            if (faLBModel == null)
            {
                return;
            }
            // 方案明细
            var packageDetailModelList = MarketingProgramManager.Instance.getMxLBList(faLBModel.v_no);
            if (packageDetailModelList == null || packageDetailModelList.Count == 0)
            {
                return;
            }
            // Bills with a null or empty line list are passed over. Lines in the other bills all
            // share the one set of detail rows.
            foreach (ListHandModel pendingItemModel in modelList)
            {
                if (pendingItemModel.SellProductInfoModelList != null && pendingItemModel.SellProductInfoModelList.Count > 0)
                {
                    foreach (var item in pendingItemModel.SellProductInfoModelList)
                    {
                        // 执行折扣
                        CalDiscountFAToGood(item, packageDetailModelList, memData, faLBModel.i_discount_property_flag.Value, couponList);
                    }
                }
            }
        }

        /// <summary>
        /// 单品折扣方案
        /// </summary>
        /// <param name="item">商品</param>
        /// <param name="packageDetailModelList">折扣方案明细</param>
        /// <param name="memData">当前会员对象，当做参与折扣的优惠券类型，进行执行</param>
        /// <param name="flag">折扣方案属性  1--高于会员方案，0--低于会员方案</param>
        /// <param name="couponList">整个帐单参与优惠券结算的列表</param>
        public void CalDiscountFAToGood(SellProductInfoModel item, List<sale_discount_package_detail> packageDetailModelList, mem_data memData = null, int flag = 0, List<base_cashier_way> couponList = null)
        {
            // 校验数据
            if (item == null || item.SelectAllProductInfo == null || !string.IsNullOrEmpty(item.VTradeNo))
            {
                return;
            }
            if (item.Status == 1)
            {
                // 赠送菜不处理
                return;
            }
            // 会员类型
            mem_type lxModel = null;
            // Here the member type only decides scope. Unlike SetDiscountToGood, Price is not
            // reset to MrPrice, so the scheme percentage applies to whatever Price the line
            // currently holds.
            if (memData != null)
            {
                lxModel = MemberProfileManager.Instance.getLxModel(memData.v_hy_lx_no);
            }
            if (!judgeDishesIsInHyLxFa(lxModel, item))
            {
                return;
            }
            var commodityType = (CommodityType)item.SelectAllProductInfo.Type;
            // The switch only has service and goods branches. Packages, and any other type, get no
            // scheme percentage and only pass through the rounding and reduction handling.
            switch (commodityType)
            {
                case CommodityType.service:
                    var serverItemInfo = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                    if (serverItemInfo != null)
                    {
                        // With flag 0, an item with i_rebate_sale 0 returns at once, skipping
                        // rounding. With any other flag the rebate setting is not consulted, and
                        // the scheme applies to every item whose type has a detail row.
                        if (flag == 0)
                        {
                            // 不允许折扣
                            if (serverItemInfo.i_rebate_sale == 0)
                            {
                                return;
                            }
                            // 商品类型
                            var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                            // A member whose goods type lacks member-card support, or whose
                            // coupons forbid member discount, leaves the line unchanged apart from
                            // rounding.
                            if (memData != null && goodsTypemodel != null &&
                                        goodsTypemodel.i_support_mem_card == 1 && isCouponEnableMemberDiscount(memData, couponList, serverItemInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                            {
                            }
                            else
                            {
                                if (memData != null)
                                {
                                    break;
                                }
                            }
                            // Service items match a detail row by commodity type and v_type_no.
                            // The first matching row wins, so later rows for the same type are
                            // never used.
                            var goodsDetailModel = packageDetailModelList.FirstOrDefault(e => e.i_type == (int)commodityType && e.v_type_no == serverItemInfo.v_type_no);
                            if (goodsDetailModel != null)
                            {
                                item.Discount = goodsDetailModel.i_discount_value.Value;
                                // Worked example: Price 50, Quantity 3, row value 90 gives 50 ×
                                // 0.9 × 3 = 135. When no row matches, the line keeps its earlier
                                // Discount and total.
                                item.AfterDiscountPrice = Convert.ToDecimal(item.Price * (goodsDetailModel.i_discount_value.Value * 0.01M) * item.Quantity);
                            }
                        }
                        else
                        {
                            // 商品类型
                            var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                            // This is the flag-1 path. It keeps the member-card and coupon test
                            // but does not consult i_rebate_sale.
                            if (memData != null && goodsTypemodel != null &&
                                        goodsTypemodel.i_support_mem_card == 1 && isCouponEnableMemberDiscount(memData, couponList, serverItemInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                            {
                            }
                            else
                            {
                                if (memData != null)
                                {
                                    break;
                                }
                            }
                            // Row matching is the same as in the flag-0 path, so both paths differ
                            // only in the rebate check.
                            var goodsDetailModel = packageDetailModelList.FirstOrDefault(e => e.i_type == (int)commodityType && e.v_type_no == serverItemInfo.v_type_no);
                            if (goodsDetailModel != null)
                            {
                                item.Discount = goodsDetailModel.i_discount_value.Value;
                                item.AfterDiscountPrice = Convert.ToDecimal(item.Price * (goodsDetailModel.i_discount_value.Value * 0.01M) * item.Quantity);
                            }
                        }
                    }
                    break;
                case CommodityType.commodity:
                    // If Productinfo is not a base_goods_info, nothing changes here, and the line
                    // is only rounded and checked for reduction.
                    var goodsInfo = item.SelectAllProductInfo.Productinfo as base_goods_info;
                    if (goodsInfo != null)
                    {
                        if (flag == 0)
                        {
                            // 不允许折扣
                            if (goodsInfo.i_rebate_sale == 0)
                            {
                                return;
                            }
                            // 商品类型
                            var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodsInfo.i_type_pk);
                            if (memData != null && goodsTypemodel != null &&
                                        goodsTypemodel.i_support_mem_card == 1 && isCouponEnableMemberDiscount(memData, couponList, goodsInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                            {
                            }
                            else
                            {
                                if (memData != null)
                                {
                                    break;
                                }
                            }
                            // Goods match a detail row by commodity type and i_type_pk, not by
                            // v_type_no as services do.
                            var goodsDetailModel = packageDetailModelList.FirstOrDefault(e => e.i_type == (int)commodityType && e.i_type_pk == goodsInfo.i_type_pk);
                            if (goodsDetailModel != null)
                            {
                                item.Discount = goodsDetailModel.i_discount_value.Value;
                                // For example, Price 18, Quantity 4, row value 75 gives 18 × 0.75
                                // × 4 = 54.
                                item.AfterDiscountPrice = Convert.ToDecimal(item.Price * (goodsDetailModel.i_discount_value.Value * 0.01M) * item.Quantity);
                            }
                        }
                        else
                        {
                            // 商品类型
                            var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodsInfo.i_type_pk);
                            if (memData != null && goodsTypemodel != null &&
                                        goodsTypemodel.i_support_mem_card == 1 && isCouponEnableMemberDiscount(memData, couponList, goodsInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                            {
                            }
                            else
                            {
                                if (memData != null)
                                {
                                    break;
                                }
                            }
                            // The flag-1 goods path uses the same i_type_pk match. It still
                            // applies the row to items whose i_rebate_sale is 0.
                            var goodsDetailModel = packageDetailModelList.FirstOrDefault(e => e.i_type == (int)commodityType && e.i_type_pk == goodsInfo.i_type_pk);
                            if (goodsDetailModel != null)
                            {
                                item.Discount = goodsDetailModel.i_discount_value.Value;
                                item.AfterDiscountPrice = Convert.ToDecimal(item.Price * (goodsDetailModel.i_discount_value.Value * 0.01M) * item.Quantity);
                            }
                        }
                    }
                    break;
            }
            // Rounding to two decimals happens for every line that got past the guards, including
            // those with no matching row.
            item.AfterDiscountPrice = Convert.ToDecimal(item.AfterDiscountPrice.ToString("f2")); // 保留2位小数
            // 减免计算
            if (item.Status == 2 || item.i_item_list_type == 2)
            {
                //减免项目金额均为0
                item.AfterDiscountPrice = 0.00M;
                item.Discount = 100; //折扣改为100
            }
        }

        /// <summary>
        /// 手动修改折扣计算份帐单内不同的帐单
        /// </summary>
        /// <param name="lists">手动修改折扣的帐单列表</param>
        /// <param name="modelList">多行点单集合</param>
        /// <param name="memData">会员信息</param>
        public void SetMoreItemDiscountValue(List<SelectItemDiscounts> lists, ref ObservableCollection<ListHandModel> modelList, mem_data memData = null)
        {
            // Nothing happens if either list is null or empty. Each line is then matched against
            // the manual entries by SetItemDiscountOrPriceOrGuid.
            if (lists == null || lists.Count == 0 || modelList == null || modelList.Count == 0)
            {
                return;
            }
            // 循环帐单明细
            foreach (var pendingItemModel in modelList)
            {
                if (pendingItemModel.SellProductInfoModelList != null && pendingItemModel.SellProductInfoModelList.Count > 0)
                {
                    foreach (var item in pendingItemModel.SellProductInfoModelList)
                    {
                        SetItemDiscountOrPriceOrGuid(item, lists);
                    }
                }
            }
        }

        /// <summary>
        /// 折扣、改价（价格调整）
        /// </summary>
        /// <param name="item">帐单</param>
        /// <param name="discountList">临时数据</param>
        private void SetItemDiscountOrPriceOrGuid(SellProductInfoModel item, List<SelectItemDiscounts> discountList)
        {
            // Lines with no product info, or with a trade number, are left alone before the manual
            // list is even read.
            if (item == null || item.SelectAllProductInfo == null || !string.IsNullOrEmpty(item.VTradeNo))
            {
                return;
            }
            // Only the first entry's DisType picks the mode for the whole list. DisType 0 matches
            // lines by guid, DisType 1 matches the line's ItemType against Pk, and any other value
            // changes nothing.
            if (discountList[0].DisType == 0) /* 按照单价折扣 */
            {
                // Lines with no entry for their guid keep their current values. When several
                // entries share a guid, the first one wins.
                var guidItem = discountList.FirstOrDefault(g => g.guid == item.guid);
                if (guidItem != null)
                {
                    // SetDiscountToGood is called with no member or coupons. So the percentage
                    // applies to any discountable item in scope, and the MrPrice reset for member
                    // types does not happen. If Discount carries a fraction, the int cast drops
                    // it.
                    SetDiscountToGood(item, (int)guidItem.Discount);
                }
            }
            else if (discountList[0].DisType == 1)/* 按照类别整体折扣 */
            {
                // In category mode, every line of a matching ItemType gets the same percentage.
                // For example, an entry with Pk 3 and Discount 80 sets all type-3 lines to 80.
                int type = item.ItemType;
                var itemType = discountList.FirstOrDefault(t => t.Pk == type);
                if (itemType != null)
                {
                    SetDiscountToGood(item, (int)itemType.Discount);
                }
            }
        }

        /// <summary>
        /// 手动修改折扣计算份帐单内不同的帐单
        /// </summary>
        /// <param name="lists">手动修改折扣的帐单列表</param>
        /// <param name="modelList">结算菜类列表</param>
        /// <param name="memData">会员信息</param>
        public void SetMoreItemDiscountValue(List<SelectItemDiscounts> lists, ref ObservableCollection<SellProductInfoModel> modelList, mem_data memData = null)
        {
            // Single-bill form of the multi-bill overload above. It uses the same first-entry mode
            // rule through SetItemDiscountOrPriceOrGuid.
            if (lists == null || lists.Count == 0 || modelList == null || modelList.Count == 0)
            {
                return;
            }
            foreach (var item in modelList)
            {
                SetItemDiscountOrPriceOrGuid(item, lists);
            }
        }

        /// <summary>
        /// 价格方案
        /// </summary>
        /// <param name="lists">价格方案明细</param>
        /// <param name="modelList">帐单集合</param>
        /// <param name="zhifuDictionary">自动支付的金额集合</param>
        public void SetMorePriceSchemeDiscountValue(List<base_item_price_scheme> lists, ref ObservableCollection<ListHandModel> modelList, ref Dictionary<int, decimal> zhifuDictionary)
        {
            // The scheme rows in lists are modified in place: their f_amount drops as lines use
            // them. A second call with the same list therefore starts from the reduced amounts.
            if (lists == null || lists.Count == 0 || modelList == null || modelList.Count == 0)
            {
                return;
            }
            // 价格方案
            base_item_price_scheme itemPriceSchemeModel = null;
            // 循环帐单明细
            foreach (var pendingItemModel in modelList)
            {
                if (pendingItemModel.SellProductInfoModelList != null && pendingItemModel.SellProductInfoModelList.Count > 0)
                {
                    foreach (var item in pendingItemModel.SellProductInfoModelList)
                    {
                        // A line is considered only if no other line in the same bill shares its
                        // Guid, so lines in a shared-Guid group never take a price scheme.
                        IEnumerable<SellProductInfoModel> items = pendingItemModel.SellProductInfoModelList.Where(e => e.Guid == item.Guid);
                        if (items == null || items.Count() <= 1)
                        {
                            // The scheme row is found by the line's Pk, and the first match wins.
                            // Lines with no row keep their values.
                            itemPriceSchemeModel = lists.FirstOrDefault(e => e.i_item_pk == item.Pk);
                            if (itemPriceSchemeModel != null)
                            {
                                // The row must still have a positive remaining f_amount, and the
                                // line's Tickets must not be 2.
                                if (!(itemPriceSchemeModel.f_amount <= 0) && item.Tickets != 2)
                                {
                                    // The line must fit within what remains, have Status 0 and no
                                    // trade number. For example, with f_amount 5, a line of 3
                                    // qualifies and leaves 2, and a later line of 3 for the same
                                    // item is refused.
                                    if (!(item.Quantity > itemPriceSchemeModel.f_amount) && item.Status == 0 && string.IsNullOrEmpty(item.VTradeNo))
                                    {
                                        // Name and Price are replaced by the scheme's. The line's
                                        // existing Discount is kept and applied, so scheme price
                                        // 30, Quantity 2, Discount 90 gives 54. This total is not
                                        // rounded to two decimals.
                                        item.Name = itemPriceSchemeModel.v_item_other_name;
                                        item.Price = itemPriceSchemeModel.f_item_scheme_price.Value;
                                        item.AfterDiscountPrice = item.Price * item.Quantity * (item.Discount / 100);
                                        // The quota shrinks by the line's quantity after
                                        // conversion by ConvertObjectToInt. It carries over to
                                        // later lines and later bills in the same loop.
                                        itemPriceSchemeModel.f_amount = itemPriceSchemeModel.f_amount.Value - item.Quantity.ConvertObjectToInt();
                                        // A flag of 0 switches off salesperson commission for the
                                        // line. A flag of 1 leaves the current setting as it is
                                        // rather than forcing it on.
                                        if (itemPriceSchemeModel.i_enable_mark_comm == 0)
                                        {
                                            item.HasSalespersonMoney = false;
                                        }
                                        // Service commission follows the same rule as salesperson
                                        // commission: 0 turns it off, 1 leaves it alone.
                                        if (itemPriceSchemeModel.i_enable_server_comm == 0)
                                        {
                                            item.HasServiceCommMoney = false;
                                        }
                                        // 收银方式
                                        if (itemPriceSchemeModel.i_pay_auto_mode == 1)
                                        {
                                            // Auto-pay needs i_pay_auto_mode 1 and a positive
                                            // i_pay_type. A null pay type fails the comparison and
                                            // adds nothing.
                                            if (itemPriceSchemeModel.i_pay_type > 0)
                                            {
                                                // 收银方式
                                                if (zhifuDictionary.ContainsKey(itemPriceSchemeModel.i_pay_type.Value))
                                                {
                                                    // Totals add up per pay type on top of whatever the
                                                    // caller already put in zhifuDictionary. For
                                                    // example, lines of 54 and 20 under pay type 3 leave
                                                    // 74 under key 3.
                                                    zhifuDictionary[itemPriceSchemeModel.i_pay_type.Value] += item.AfterDiscountPrice;
                                                }
                                                else
                                                {
                                                    zhifuDictionary.Add(itemPriceSchemeModel.i_pay_type.Value, item.AfterDiscountPrice);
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

        /// <summary>
        /// 价格方案--结算
        /// </summary>
        /// <param name="lists">价格方案明细</param>
        /// <param name="modelList">结算菜类列表</param>
        /// <param name="zhifuDictionary">自动支付的金额集合</param>
        public void SetMorePriceSchemeValue(List<base_item_price_scheme> lists, ref ObservableCollection<SellProductInfoModel> modelList, ref Dictionary<int, decimal> zhifuDictionary)
        {
            // Single-bill form of SetMorePriceSchemeDiscountValue with the same quota, status and
            // auto-pay rules. The scheme rows are likewise reduced in place.
            if (lists == null || lists.Count == 0 || modelList == null || modelList.Count == 0)
            {
                return;
            }
            // 价格方案
            base_item_price_scheme itemPriceSchemeModel = null;
            foreach (var item in modelList)
            {
                // The Guid uniqueness check covers the whole list here, since there is no per-bill
                // grouping.
                IEnumerable<SellProductInfoModel> items = modelList.Where(e => e.Guid == item.Guid);
                if (items == null || items.Count() <= 1)
                {
                    itemPriceSchemeModel = lists.FirstOrDefault(e => e.i_item_pk == item.Pk);
                    if (itemPriceSchemeModel != null)
                    {
                        if (!(itemPriceSchemeModel.f_amount <= 0) && item.Tickets != 2)
                        {
                            // For example, a row with f_amount 1 refuses a line of Quantity 2
                            // outright. Rows are never split across a line.
                            if (!(item.Quantity > itemPriceSchemeModel.f_amount) && item.Status == 0 && string.IsNullOrEmpty(item.VTradeNo))
                            {
                                item.Name = itemPriceSchemeModel.v_item_other_name;
                                item.Price = itemPriceSchemeModel.f_item_scheme_price.Value;
                                item.AfterDiscountPrice = item.Price * item.Quantity * (item.Discount / 100);
                                // Because the quota is held on the caller's row object, repeating
                                // this call on the same bill can be refused once the quota is used
                                // up.
                                itemPriceSchemeModel.f_amount = itemPriceSchemeModel.f_amount.Value - item.Quantity.ConvertObjectToInt();
                                if (itemPriceSchemeModel.i_enable_mark_comm == 0)
                                {
                                    item.HasSalespersonMoney = false;
                                }
                                if (itemPriceSchemeModel.i_enable_server_comm == 0)
                                {
                                    item.HasServiceCommMoney = false;
                                }
                                // 收银方式
                                if (itemPriceSchemeModel.i_pay_auto_mode == 1)
                                {
                                    // The pay type must be positive before the line's total is
                                    // booked to it. Lines not on auto-pay still get the scheme
                                    // price but add nothing to the dictionary.
                                    if (itemPriceSchemeModel.i_pay_type > 0)
                                    {
                                        // 收银方式
                                        if (zhifuDictionary.ContainsKey(itemPriceSchemeModel.i_pay_type.Value))
                                        {
                                            // Keys are pay-type numbers and values are running
                                            // sums of line totals. An existing key is added to,
                                            // never replaced.
                                            zhifuDictionary[itemPriceSchemeModel.i_pay_type.Value] += item.AfterDiscountPrice;
                                        }
                                        else
                                        {
                                            zhifuDictionary.Add(itemPriceSchemeModel.i_pay_type.Value, item.AfterDiscountPrice);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 计算全部菜品会员价
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="SellProductInfoList">当前正在结算的账单信息集合</param>
        /// <param name="memData">当前会员对象，当做参与折扣的优惠券类型，进行执行</param>
        /// <param name="couponList">当前帐单参与优惠券结算的列表</param>
        public void CalAllDishesMemberPrice(mem_type lxModel, ref ObservableCollection<SellProductInfoModel> SellProductInfoList, mem_data memData, List<base_cashier_way> couponList)
        {
            // Needs both a member type and a member; if either is missing, no line changes.
            if (lxModel == null || SellProductInfoList == null || SellProductInfoList.Count == 0 || memData == null)
            {
                return;
            }
            // 循环计算
            foreach (var item in SellProductInfoList)
            {
                // 执行会员折扣/会员价
                CalAllDishesMemberPriceToGood(item, lxModel, memData, couponList);
            }
        }
        
        /// <summary>
        /// 计算全部菜品会员价
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="modelList">当前正在结算的账单信息集合</param>
        /// <param name="memData">当前会员对象，当做参与折扣的优惠券类型，进行执行</param>
        /// <param name="couponList">当前帐单参与优惠券结算的列表</param>
        public void CalAllMoreHandDishesMemberPrice(mem_type lxModel, ref ObservableCollection<ListHandModel> modelList, mem_data memData, List<base_cashier_way> couponList)
        {
            // Multi-bill form of CalAllDishesMemberPrice with the same null guards. Bills with
            // null or empty line lists are skipped.
            if (lxModel == null || modelList == null || modelList.Count == 0 || memData == null)
            {
                return;
            }
            foreach (ListHandModel pendingItemModel in modelList)
            {
                if (pendingItemModel.SellProductInfoModelList != null && pendingItemModel.SellProductInfoModelList.Count > 0)
                {
                    foreach (var item in pendingItemModel.SellProductInfoModelList)
                    {
                        // 执行会员折扣/会员价
                        CalAllDishesMemberPriceToGood(item, lxModel, memData, couponList);
                    }
                }
            }
        }

        /// <summary>
        /// 计算全部菜品会员价
        /// </summary>
        /// <param name="item">单个菜名</param>
        /// <param name="lxModel">会员类型</param>
        /// <param name="memData">当前会员对象，当做参与折扣的优惠券类型，进行执行</param>
        /// <param name="couponList">当前帐单参与优惠券结算的列表</param>
        public void CalAllDishesMemberPriceToGood(SellProductInfoModel item, mem_type lxModel, mem_data memData, List<base_cashier_way> couponList = null)
        {
            // Unlike the percentage methods, gift lines (Status 1) are not skipped here. They
            // reach the pricing below, because judgeDishesIsInHyLxFa passes any non-zero Status as
            // in scope.
            if (item == null || item.SelectAllProductInfo == null || lxModel == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(item.VTradeNo))
            {
                // 拉取外卖平台后的帐单 不做折扣
                return;
            }
            // Out-of-scope lines return before AfterDiscountPrice is recomputed, so they keep
            // their current total.
            if (!judgeDishesIsInHyLxFa(lxModel, item))
            {
                return;
            }
            var commodityType = (CommodityType)item.SelectAllProductInfo.Type;
            // hyMemPrice holds the tier price. haveDisCount records that the member-price path was
            // taken, so a tier price of 0 is still written to an eligible line.
            decimal hyMemPrice = 0;
            bool haveDisCount = false;
            switch (commodityType)
            {
                case CommodityType.service:
                    var serverItemInfo = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                    if (serverItemInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                        // For services, a line with list type 2 is also kept out of member
                        // pricing. Such a line is zeroed at the end anyway.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && item.i_item_list_type != 2 && isCouponEnableMemberDiscount(memData, couponList, serverItemInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                        {
                            if (serverItemInfo.i_rebate_sale == 1)
                            {
                                haveDisCount = true;
                                // i_hy_price_type 0, 1 and 2 pick f_mem_price1, f_mem_price2 and
                                // f_mem_price3. A null or other value leaves hyMemPrice at 0,
                                // which is then written as the price because haveDisCount is
                                // already true.
                                if (lxModel.i_hy_price_type != null)
                                {
                                    switch (lxModel.i_hy_price_type.Value)
                                    {
                                        case 0:
                                            hyMemPrice = serverItemInfo.f_mem_price1.Value;
                                            break;
                                        case 1:
                                            hyMemPrice = serverItemInfo.f_mem_price2.Value;
                                            break;
                                        case 2:
                                            hyMemPrice = serverItemInfo.f_mem_price3.Value;
                                            break;
                                    }
                                }
                            }
                        }
                        // If the member-price path was not taken, Price and Discount stay as they
                        // were. Otherwise Price becomes the tier price, even 0, and Discount goes
                        // back to 100.
                        if (hyMemPrice <= 0 && !haveDisCount)
                        {
                            // 如果低于等于0默认为原价
                            hyMemPrice = serverItemInfo.f_retail_price.Value;
                        }
                        else
                        {
                            item.Price = hyMemPrice;
                            item.Discount = 100;//折扣默认为100
                        }
                    }
                    break;
                case CommodityType.commodity:
                    var goodInfo = item.SelectAllProductInfo.Productinfo as base_goods_info;
                    if (goodInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodInfo.i_type_pk);
                        // Goods use the same test as services, except that list type 2 is not
                        // checked here.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && isCouponEnableMemberDiscount(memData, couponList, goodInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value))
                        {
                            if (goodInfo.i_rebate_sale == 1)
                            {
                                haveDisCount = true;
                                if (lxModel.i_hy_price_type != null)
                                {
                                    switch (lxModel.i_hy_price_type.Value)
                                    {
                                        case 0:
                                            hyMemPrice = goodInfo.f_mem_price1.Value;
                                            break;
                                        case 1:
                                            hyMemPrice = goodInfo.f_mem_price2.Value;
                                            break;
                                        case 2:
                                            hyMemPrice = goodInfo.f_mem_price3.Value;
                                            break;
                                    }
                                }
                            }
                        }
                        // For example, an eligible item with f_mem_price2 38 under tier 1 ends
                        // with Price 38 and Discount 100. An ineligible one keeps its earlier
                        // price and discount.
                        if (hyMemPrice <= 0 && !haveDisCount)
                        {
                            // 如果低于等于0默认为原价
                            hyMemPrice = goodInfo.f_retail_price.Value;
                        }
                        else
                        {
                            item.Price = hyMemPrice;
                            item.Discount = 100;//折扣默认为100
                        }
                    }
                    break;
                case CommodityType.package:
                    var packageInfo = item.SelectAllProductInfo.Productinfo as sale_package_data;
                    if (packageInfo != null)
                    {
                        // Packages skip the member-card and coupon checks. Only
                        // i_checkout_coupons_flag 1 lets them take a member price; other packages
                        // keep their values.
                        if (packageInfo.i_checkout_coupons_flag == 1)
                        {
                            // 没有会员价的情况
                            if (packageInfo.f_mem_price < 0)
                            {
                                item.Price = packageInfo.f_price;
                            }
                            else
                            {
                                if (lxModel.i_hy_price_type != null)
                                {
                                    switch (lxModel.i_hy_price_type.Value)
                                    {
                                        case 0:
                                            item.Price = packageInfo.f_mem_price;
                                            break;
                                        case 1:
                                            item.Price = packageInfo.f_mem_price2;
                                            break;
                                        case 2:
                                            item.Price = packageInfo.f_mem_price3;
                                            break;
                                    }
                                }
                                // The tiers map as for items: 0 → f_mem_price, 1 → f_mem_price2, 2
                                // → f_mem_price3. An unknown tier keeps the old Price but still
                                // resets Discount to 100.
                                item.Discount = 100;//折扣默认为100
                            }
                        }
                    }
                    break;
            }
            // Every in-scope line is recomputed as Price × Quantity × Discount/100 without
            // two-decimal rounding. For example, tier price 45, Quantity 2, Discount 100 gives 90.
            item.AfterDiscountPrice = Convert.ToDecimal(Convert.ToDecimal(item.Price * item.Quantity * (item.Discount / 100)));
            // 减免计算
            if (item.Status == 2 || item.i_item_list_type == 2)
            {
                //减免项目金额均为0
                item.AfterDiscountPrice = 0.00M;
                item.Discount = 100; //折扣改为100
            }
        }

        /// <summary>
        /// 清除帐单折扣方案
        /// </summary>
        /// <param name="SellProductInfoList">帐单信息</param>
        /// <param name="isCheckout">是否结算</param>
        public void ClearDiscountInfo(ref ObservableCollection<SellProductInfoModel> SellProductInfoList, bool isCheckout = false)
        {
            // Undoes every pricing mode by going back to MrPrice. A null or empty list returns at
            // once.
            if (SellProductInfoList == null)
            {
                return;
            }
            if (SellProductInfoList.Count == 0)
            {
                return;
            }
            foreach (var item in SellProductInfoList)
            {
                // Lines with no product info, or with a trade number, are left exactly as they
                // are.
                if (item.SelectAllProductInfo == null)
                {
                    continue;
                }
                // 外卖平台帐单不处理
                if (!string.IsNullOrEmpty(item.VTradeNo))
                {
                    continue;
                }
                // 还原单价
                var type = item.SelectAllProductInfo.Type;
                var commodityType = (CommodityType)type;
                base_server_item_info sInfo = null;
                base_goods_info gInfo = null;
                sale_package_data packData = null;
                // Each of the three commodity types restores Price to MrPrice, provided
                // Productinfo casts to the class expected for that type. Any other type keeps its
                // Price.
                switch (commodityType)
                {
                    case CommodityType.service:
                        sInfo = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                        if (sInfo != null)
                        {
                            item.Price = item.MrPrice;
                        }
                        break;
                    case CommodityType.commodity:
                        gInfo = item.SelectAllProductInfo.Productinfo as base_goods_info;
                        if (gInfo != null)
                        {
                            item.Price = item.MrPrice;
                        }
                        break;
                    case CommodityType.package:
                        packData = item.SelectAllProductInfo.Productinfo as sale_package_data;
                        if (packData != null)
                        {
                            item.Price = item.MrPrice;
                        }
                        break;
                }
                // Outside checkout, Discount returns to 100 and the total becomes Price ×
                // Quantity; for example, MrPrice 25 × 3 = 75. At checkout only Price is restored,
                // so the old Discount and total remain.
                if (!isCheckout)
                {
                    //折扣默认为100
                    item.Discount = 100;
                    item.AfterDiscountPrice = Convert.ToDecimal(Convert.ToDecimal(item.Price * item.Quantity));
                }
                // 减免项目
                if (item.Status == 2)
                {
                    // Status 2 lines end at zero in either mode. List type is not checked here,
                    // unlike in the discount methods.
                    item.AfterDiscountPrice = 0.00M;
                    item.Discount = 100;
                }
            }
        }
        
        /// <summary>
        /// 会员方案折扣(会员段位)
        /// </summary>
        /// <param name="sellProductInfoList">帐单信息集合</param>
        /// <param name="couponList">帐单支付信息列表</param>
        /// <param name="memberData">会员信息</param>
        /// <param name="isCheckout">是否结算</param>
        public void SetGeneralMemberDiscount(ObservableCollection<SellProductInfoModel> sellProductInfoList, List<base_cashier_way> couponList, mem_data memberData, bool isCheckout = false)
        {
            // Lines without product info are ignored for this test. If none has it, neither
            // pricing nor points are computed.
            if (sellProductInfoList.Where(e => e.SelectAllProductInfo != null).ToList() == null || sellProductInfoList.Where(e => e.SelectAllProductInfo != null).ToList().Count == 0)
            {
                return;
            }
            // 会员类型
            var lxModel = MemberProfileManager.Instance.getLxModel(memberData.v_hy_lx_no);
            if (lxModel == null)
            {
                return;
            }
            // 会员折扣方案（进行折扣处理或者进行会员价处理）
            memberDiscount(lxModel, memberData, sellProductInfoList, couponList, isCheckout);
            
            // 会员积分计算
            memberIntegral(lxModel, sellProductInfoList, memberData);
        }

        /// <summary>
        /// 会员积分计算(根据配置计算出帐单的会员积分)
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="sellProductInfoList">帐单信息集合</param>
        /// <param name="memData">会员信息</param>
        public void memberIntegral(mem_type lxModel, ObservableCollection<SellProductInfoModel> sellProductInfoList, mem_data memData)
        {
            // With no lines or no member, every line keeps its current Integral. lxModel is passed
            // in but is not needed for the calculation below.
            if (sellProductInfoList == null || sellProductInfoList.Count == 0 || memData == null)
            {
                return;
            }
            foreach (var item in sellProductInfoList)
            {
                // Lines without product info keep their old points.
                if (item.SelectAllProductInfo == null)
                {
                    continue;
                }
                // 商品类型
                var commodityType = item.SelectAllProductInfo.Type;
                var goodsType = (CommodityType)commodityType;
                object info = null;
                // info stays null for any type outside the three handled ones, and is then passed
                // to calMemberIntegral as null.
                switch (goodsType)
                {
                    case CommodityType.service:
                        base_server_item_info serverItemInfo = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                        info = serverItemInfo;
                        break;
                    case CommodityType.commodity:
                        base_goods_info goodInfo = item.SelectAllProductInfo.Productinfo as base_goods_info;
                        info = goodInfo;
                        break;
                    case CommodityType.package:
                        sale_package_data packageInfo = item.SelectAllProductInfo.Productinfo as sale_package_data;
                        info = packageInfo;
                        break;
                }
                // Points come from the member, the product object, the raw type number and the
                // line's AfterDiscountPrice, and are then rounded to two decimals.
                item.Integral = IntegralManager.Instance.calMemberIntegral(memData, info, commodityType, item.AfterDiscountPrice);
                item.Integral = Convert.ToDecimal(item.Integral.ToString("f2"));//保留两位小数
                // 分配积分
                calculateItemsToCanIntegral(item);
            }
        }
        /// <summary>
        /// 计算套餐积分，套餐开启积分时按数量累计
        /// </summary>
        /// <param name="sellProductInfo">帐单</param>
        public void calculateItemsToCanIntegral(SellProductInfoModel sellProductInfo)
        {
            // Works only on the Integral already on the line and changes nothing unless the line
            // is a package.
            if (sellProductInfo == null)
            {
                return;
            }
            if (sellProductInfo.SelectAllProductInfo == null || sellProductInfo.SelectAllProductInfo.Productinfo == null)
            {
                return;
            }
            var commodityType = sellProductInfo.SelectAllProductInfo.Type;
            var goodsType = (CommodityType)commodityType;
            if (goodsType != CommodityType.package)
            {
                return;
            }
            sale_package_data packageInfo = sellProductInfo.SelectAllProductInfo.Productinfo as sale_package_data;
            if (packageInfo != null)
            {
                // 开启积分
                if (packageInfo.i_enable_integral == 1)
                {
                    sellProductInfo.Integral = sellProductInfo.Integral * sellProductInfo.Quantity;
                    sellProductInfo.Integral = Convert.ToDecimal(sellProductInfo.Integral.ToString("f2"));//保留两位小数
                }
            }
        }

        /// <summary>
        /// 会员折扣
        /// </summary>
        /// <param name="lxModel">会员类型数据</param>
        /// <param name="memberData">会员数据</param>
        /// <param name="sellProductInfoList">结算菜品列表</param>
        /// <param name="couponList">帐单优惠券集合</param>
        /// <param name="isCheckout">是否结算</param>
        public void memberDiscount(mem_type lxModel, mem_data memberData, ObservableCollection<SellProductInfoModel> sellProductInfoList, List<base_cashier_way> couponList, bool isCheckout = false)
        {
            // i_youhui_type picks the mode: 0 no preference, 1 member price, 2 fixed percentage
            // from i_guding_zhekou, 3 discount scheme from i_zkfa_pk. Any other value changes no
            // prices.
            switch (lxModel.i_youhui_type)
            {
                case 0: //不优惠 是否是在结算的时候
                    // Outside checkout, a no-preference member gets every line reset to MrPrice
                    // with Discount 100. At checkout the lines are left as they are.
                    if (!isCheckout)
                    {
                        Instance.ClearDiscountInfo(ref sellProductInfoList, isCheckout); //先清除折扣和减免的情况
                    }
                    break;
                case 1: //会员价
                    Instance.CalAllDishesMemberPrice(lxModel, ref sellProductInfoList, memberData, couponList);
                    break;
                case 2: //固定折扣
                    // The member's fixed percentage applies through SetDiscountValue, with the
                    // member and coupons forwarded, so member-card support and coupon limits still
                    // apply per line.
                    Instance.SetDiscountValue(lxModel.i_guding_zhekou.Value, ref sellProductInfoList, memberData, couponList);
                    break;
                case 3: // 单品折扣方案
                    // The scheme key comes from the member type. A negative key makes
                    // CalDiscountFA return without change.
                    Instance.CalDiscountFA(lxModel.i_zkfa_pk.Value, ref sellProductInfoList, memberData, couponList);
                    break;
            }
        }

        #region 预结帐单会员折扣处理
        /// <summary>
        /// 预结帐单会员折扣处理
        /// </summary>
        /// <param name="memModel">会员model</param>
        /// <param name="prestoreItemModel">预结帐单实体</param>
        public bill_prestore_item SetMemberDiscount(mem_data memModel, bill_prestore_item prestoreItemModel)
        {
            // A null member, a null line or an unknown member type returns the line unchanged,
            // with no points computed.
            if (memModel == null)
            {
                return prestoreItemModel;
            }

            if (prestoreItemModel == null)
            {
                return prestoreItemModel;
            }

            // 会员类型
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(memModel.v_hy_lx_no);
            if (lxModel == null)
            {
                return prestoreItemModel;
            }
            // The returned object is the same line that was passed in, updated in place by the
            // mode methods.
            prestoreItemModel = itemMemberDiscounts(lxModel, memModel, prestoreItemModel);
            return prestoreItemModel;
        }
        /// <summary>
        /// 会员折扣处理
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="memData">会员基本信息</param>
        /// <param name="item">预结账单（菜品）</param>
        private bill_prestore_item itemMemberDiscounts(mem_type lxModel, mem_data memData, bill_prestore_item item)
        {
            // An out-of-scope line is returned before any mode runs, so it gets no price change
            // and no points.
            if (!judgeDishesIsInHyLxFaItem(lxModel, item))
            {
                return item;
            }
            // Same four modes as memberDiscount, applied to one bill_prestore_item. Any other
            // i_youhui_type returns the line unchanged.
            switch (lxModel.i_youhui_type)
            {
                case 0: //不优惠
                    item = itemMemberIntegral(lxModel, memData, item);
                    break;
                case 1: //会员价
                    item = itemMemberPrice(lxModel, memData, item);
                    break;
                case 2: //固定折扣
                    item = itemMemberDiscount(lxModel, memData, item);
                    break;
                case 3: //折扣方案
                    item = itemMemberDiscountScheme(lxModel, memData, item);
                    break;
            }
            return item;
        }

        /// <summary>
        /// 预结账单不优惠 - 计算会员积分
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="memData">会员基本信息</param>
        /// <param name="item">预结账单（菜品）</param>
        private bill_prestore_item itemMemberIntegral(mem_type lxModel, mem_data memData, bill_prestore_item item)
        {
            if (item == null)
            {
                return item;
            }
            if (lxModel == null)
            {
                return item;
            }
            if (memData == null)
            {
                return item;
            }
            // i_item_classify gives the commodity type, and the product is fetched by i_item_pk
            // from the goods or marketing managers.
            int type = item.i_item_classify.Value;
            CommodityType studyType = (CommodityType)type;
            object info = null;
            switch (studyType)
            {
                case CommodityType.service:
                    var serverItemInfo = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                    if (serverItemInfo != null)
                    {
                        info = serverItemInfo;
                    }
                    break;
                case CommodityType.commodity:
                    var goodInfo = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                    if (goodInfo != null)
                    {
                        info = goodInfo;
                    }
                    break;
                case CommodityType.package:
                    var packageInfo = MarketingProgramManager.Instance.GetPackageDataModel(item.i_item_pk.Value);
                    if (packageInfo != null)
                    {
                        info = packageInfo;
                    }
                    break;
            }
            // Points use the stored f_total_money without changing it. A failed product lookup
            // passes a null info.
            item.f_item_integral = IntegralManager.Instance.calMemberIntegral(memData, info, type, item.f_total_money.Value);
            return item;
        }

        /// <summary>
        /// 预结帐单会员价方案 - 会员价折扣
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="memData">会员基本信息</param>
        /// <param name="item">预结账单（菜品）</param>
        public bill_prestore_item itemMemberPrice(mem_type lxModel, mem_data memData, bill_prestore_item item)
        {
            // Any null argument returns the line unchanged.
            if (item == null || lxModel == null || memData == null)
            {
                return item;
            }
            int type = item.i_item_classify.Value;
            CommodityType studyType = (CommodityType)type;
            decimal hyMemPrice = 0;
            bool haveDisCount = false;
            object info = null;
            switch (studyType)
            {
                case CommodityType.service:
                    var serverItemInfo = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                    if (serverItemInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                        // Member price applies when the goods type supports member cards. Unlike
                        // CalAllDishesMemberPriceToGood, coupons and i_rebate_sale are not
                        // consulted here.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1)
                        {
                            haveDisCount = true;
                            // 会员价
                            if (lxModel.i_hy_price_type != null)
                            {
                                switch (lxModel.i_hy_price_type.Value)
                                {
                                    case 0:
                                        hyMemPrice = serverItemInfo.f_mem_price1.Value;
                                        break;
                                    case 1:
                                        hyMemPrice = serverItemInfo.f_mem_price2.Value;
                                        break;
                                    case 2:
                                        hyMemPrice = serverItemInfo.f_mem_price3.Value;
                                        break;
                                }
                            }
                        }
                        // f_member_price is always written for a found service: the tier price
                        // (even 0) when supported, or the retail price when not. For example,
                        // retail 60 for a type without member-card support gives 60.
                        if (hyMemPrice <= 0 && !haveDisCount)
                        {
                            // 如果低于等于0默认为原价
                            hyMemPrice = serverItemInfo.f_retail_price.Value;
                        }
                        item.f_member_price = hyMemPrice;
                        info = serverItemInfo;
                    }
                    break;
                case CommodityType.commodity:
                    var goodInfo = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                    if (goodInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodInfo.i_type_pk);
                        // Goods follow the same rule as services, reading tier and retail prices
                        // from base_goods_info.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1)
                        {
                            haveDisCount = true;
                            // 会员价
                            if (lxModel.i_hy_price_type != null)
                            {
                                switch (lxModel.i_hy_price_type.Value)
                                {
                                    case 0:
                                        hyMemPrice = goodInfo.f_mem_price1.Value;
                                        break;
                                    case 1:
                                        hyMemPrice = goodInfo.f_mem_price2.Value;
                                        break;
                                    case 2:
                                        hyMemPrice = goodInfo.f_mem_price3.Value;
                                        break;
                                }
                            }
                        }
                        if (hyMemPrice <= 0 && !haveDisCount)
                        {
                            // 如果低于等于0默认为原价
                            hyMemPrice = goodInfo.f_retail_price.Value;
                        }
                        // For a found goods item, f_member_price ends as either the tier price or
                        // f_retail_price. An unknown tier on a supported type leaves 0.
                        item.f_member_price = hyMemPrice;
                        info = goodInfo;
                    }
                    break;
                case CommodityType.package:
                    var packageInfo = MarketingProgramManager.Instance.GetPackageDataModel(item.i_item_pk.Value);
                    if (packageInfo != null)
                    {
                        // 没有会员价的情况
                        if (packageInfo.f_mem_price < 0)
                        {
                            item.f_member_price = packageInfo.f_price;
                        }
                        else
                        {
                            // 会员价
                            if (lxModel.i_hy_price_type != null)
                            {
                                switch (lxModel.i_hy_price_type.Value)
                                {
                                    case 0:
                                        item.f_member_price = packageInfo.f_mem_price;
                                        break;
                                    case 1:
                                        item.f_member_price = packageInfo.f_mem_price2;
                                        break;
                                    case 2:
                                        item.f_member_price = packageInfo.f_mem_price3;
                                        break;
                                }
                            }
                        }
                        info = packageInfo;
                    }
                    break;
            }
            // Price and total follow f_member_price; for example, member price 45 × f_amount 2 =
            // 90. If the product lookup failed, the existing f_member_price is used. The total is
            // not rounded here.
            item.f_modify_price = item.f_member_price;
            item.f_total_money = item.f_member_price * item.f_amount;
            item.f_item_integral = IntegralManager.Instance.calMemberIntegral(memData, info, type, item.f_total_money.Value);
            return item;
        }

        /// <summary>
        /// 预结帐单固定折扣
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="memData">会员基本信息</param>
        /// <param name="item">预结账单（菜品）</param>
        public bill_prestore_item itemMemberDiscount(mem_type lxModel, mem_data memData, bill_prestore_item item)
        {
            // Any null argument returns the line unchanged.
            if (item == null || lxModel == null || memData == null)
            {
                return item;
            }
            int type = item.i_item_classify.Value;
            CommodityType studyType = (CommodityType)type;
            switch (studyType)
            {
                case CommodityType.service:
                    var serverItemInfo = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                    if (serverItemInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                        // Eligible service items are repriced from retail. For example, retail 80,
                        // fixed discount 85, f_amount 2 gives 80 × 0.85 × 2 = 136, and a null
                        // i_guding_zhekou means 100.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && serverItemInfo.i_rebate_sale == 1)
                        {
                            item.f_modify_price = serverItemInfo.f_retail_price.Value;
                            if (lxModel.i_guding_zhekou != null)
                            {
                                item.i_discount = lxModel.i_guding_zhekou.Value;
                            }
                            else
                            {
                                item.i_discount = 100;
                            }
                            item.f_total_money = serverItemInfo.f_retail_price.Value * (decimal)(item.i_discount * 0.01M) * item.f_amount;
                        }
                        // Points are computed even for ineligible items, on their existing
                        // f_total_money, which this method leaves alone in that case.
                        item.f_item_integral = IntegralManager.Instance.calMemberIntegral(memData, serverItemInfo, type, item.f_total_money.Value);
                    }
                    break;
                case CommodityType.commodity:
                    var goodInfo = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                    if (goodInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodInfo.i_type_pk);
                        // Goods need the same three conditions as services: a known goods type,
                        // member-card support and i_rebate_sale 1.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && goodInfo.i_rebate_sale == 1)
                        {
                            item.f_modify_price = goodInfo.f_retail_price.Value;
                            if (lxModel.i_guding_zhekou != null)
                            {
                                item.i_discount = lxModel.i_guding_zhekou.Value;
                            }
                            else
                            {
                                item.i_discount = 100;
                            }
                            item.f_total_money = goodInfo.f_retail_price.Value * (decimal)(item.i_discount * 0.01M) * item.f_amount;
                        }
                        // For ineligible goods, i_discount and f_modify_price keep their old
                        // values, and points follow the old total.
                        item.f_item_integral = IntegralManager.Instance.calMemberIntegral(memData, goodInfo, type, item.f_total_money.Value);
                    }
                    break;
                case CommodityType.package:
                    var packageInfo = MarketingProgramManager.Instance.GetPackageDataModel(item.i_item_pk.Value);
                    if (packageInfo != null)
                    {
                        // Packages always get f_modify_price set to f_price. The fixed percentage
                        // is used only when the member type has one and i_checkout_coupons_flag is
                        // 1; otherwise the total is full f_price × f_amount.
                        item.f_modify_price = packageInfo.f_price;
                        if (lxModel.i_guding_zhekou != null && packageInfo.i_checkout_coupons_flag == 1)
                        {
                            item.i_discount = lxModel.i_guding_zhekou.Value;
                        }
                        else
                        {
                            item.i_discount = 100;
                        }
                        item.f_total_money = packageInfo.f_price * (decimal)(item.i_discount * 0.01M) * item.f_amount;
                        item.f_item_integral = IntegralManager.Instance.calMemberIntegral(memData, packageInfo, type, item.f_total_money.Value);
                    }
                    break;
            }
            // The total is rounded to two decimals for every line that passed the null checks,
            // including lines whose product lookup failed.
            item.f_total_money = Convert.ToDecimal(item.f_total_money.Value.ToString("f2"));
            return item;
        }

        /// <summary>
        /// 预结帐单会员折扣方案 - 会员价折扣
        /// </summary>
        /// <param name="lxModel">会员类型</param>
        /// <param name="memData">会员基本信息</param>
        /// <param name="item">预结账单（菜品）</param>
        public bill_prestore_item itemMemberDiscountScheme(mem_type lxModel, mem_data memData, bill_prestore_item item)
        {
            // Needs a scheme key on the member type, a scheme header for it and at least one
            // detail row. Otherwise the line returns unchanged and without points.
            if (item == null || lxModel == null || memData == null || lxModel.i_zkfa_pk == null)
            {
                return item;
            }
            sale_discount_package faLBModel = MarketingProgramManager.Instance.getFaLBModel(lxModel.i_zkfa_pk.Value);
            if (faLBModel == null)
            {
                return item;
            }
            var packageDetailModelList = MarketingProgramManager.Instance.getMxLBList(faLBModel.v_no);
            if (packageDetailModelList == null || packageDetailModelList.Count == 0)
            {
                return item;
            }
            int type = item.i_item_classify.Value;
            CommodityType studyType = (CommodityType)type;
            switch (studyType)
            {
                case CommodityType.service:
                    var serverItemInfo = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                    if (serverItemInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && serverItemInfo.i_rebate_sale == 1)
                        {
                            // Services match a row by commodity type and v_type_no. With no row,
                            // i_discount becomes 100 and the total is full retail × f_amount.
                            var goodsDetailModel = packageDetailModelList.FirstOrDefault(e => e.i_type == (int)studyType && e.v_type_no == serverItemInfo.v_type_no);
                            item.f_modify_price = serverItemInfo.f_retail_price.Value;
                            if (goodsDetailModel != null)
                            {
                                item.i_discount = goodsDetailModel.i_discount_value.Value;
                            }
                            else
                            {
                                item.i_discount = 100;
                            }
                            // For example, retail 50, row value 90, f_amount 3 gives 50 × 0.9 × 3
                            // = 135.
                            item.f_total_money = serverItemInfo.f_retail_price.Value * (decimal)(item.i_discount * 0.01M) * item.f_amount;
                        }
                        item.f_item_integral = IntegralManager.Instance.calMemberIntegral(memData, serverItemInfo, type, item.f_total_money.Value);
                    }
                    break;
                case CommodityType.commodity:
                    var goodInfo = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                    if (goodInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodInfo.i_type_pk);
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1 && goodInfo.i_rebate_sale == 1)
                        {
                            // Goods match by i_type_pk. A row whose i_discount_value is null also
                            // falls back to 100.
                            var goodsDetailModel = packageDetailModelList.FirstOrDefault(e => e.i_type == (int)studyType && e.i_type_pk == goodInfo.i_type_pk);
                            item.f_modify_price = goodInfo.f_retail_price.Value;
                            if (goodsDetailModel != null && goodsDetailModel.i_discount_value != null)
                            {
                                item.i_discount = goodsDetailModel.i_discount_value.Value;
                            }
                            else
                            {
                                item.i_discount = 100;
                            }
                            item.f_total_money = goodInfo.f_retail_price.Value * (decimal)(item.i_discount * 0.01M) * item.f_amount;
                        }
                        // Ineligible goods keep their previous discount and total, and points are
                        // computed on that total.
                        item.f_item_integral = IntegralManager.Instance.calMemberIntegral(memData, goodInfo, type, item.f_total_money.Value);
                    }
                    break;
            }
            item.f_total_money = Convert.ToDecimal(item.f_total_money.Value.ToString("f2"));
            return item;
        }
        #endregion
        
        /// <summary>
        /// 计算代金券可抵扣的帐单金额
        /// </summary>
        /// <param name="syfsModel">收银方式</param>
        /// <param name="SellProductInfoList">帐单集合</param>
        /// <returns></returns>
        public decimal getDJQMoney(base_cashier_way syfsModel, ObservableCollection<SellProductInfoModel> SellProductInfoList)
        {
            // The voucher's restriction type is read once for the whole bill, and the amount
            // starts at 0.
            int djqType = syfsModel.i_djq_type.Value;
            decimal djqMoney = 0;
            bool flag = false;
            foreach (var item in SellProductInfoList)
            {
                // 跳过赠送以及减免项目
                if (item.Status == 2 || item.Status == 1)
                {
                    continue;
                }
                flag = false;
                // Type 0 covers every line. Type 1 asks whether the cashier way allows the line's
                // ItemType, and type 2 whether it allows the product's No with its Type. Any other
                // value covers nothing.
                switch (djqType)
                {
                    case 0:
                        flag = true;
                        break;
                    case 1:
                        flag = MarketingProgramManager.Instance.isExistSyflModelBySyfsPKAndCpxlPK(syfsModel.pk, item.ItemType);
                        break;
                    case 2:
                        flag = MarketingProgramManager.Instance.isExistSyflModelBySyfsPKAndCpzlPK(syfsModel.pk, item.SelectAllProductInfo.No, item.Type);
                        break;
                }
                if (flag)
                {
                    djqMoney += item.AfterDiscountPrice;
                }
            }

            return djqMoney;
        }

        /// <summary>
        /// 会员优惠券对折扣的影响
        /// </summary>
        /// <param name="memData">会员信息</param>
        /// <param name="couponList">帐单支付信息列表</param>
        /// <param name="itemNo">商品编号</param>
        /// <param name="typeNo">商品类型编号</param>
        /// <param name="itemType">商品类型</param>
        /// <returns></returns>
        private bool isCouponEnableMemberDiscount(mem_data memData, List<base_cashier_way> couponList, string itemNo, string typeNo, int itemType)
        {
            // Starts from allowed: no member, no coupon list or an empty one means member discount
            // is permitted.
            bool by = true;
            if (memData == null || couponList == null || couponList.Count == 0)
            {
                return by;
            }
            // Only entries with i_payment_type 6 are checked. The filter replaces the local
            // reference, not the caller's list.
            couponList = couponList.Where(e => e.i_payment_type == 6).ToList();
            if (couponList == null || couponList.Count == 0)
            {
                return by;
            }
            sale_coupons_astrict itemObj = null;
            foreach (var item in couponList)
            {
                if (item.i_djq_type != null)
                {
                    // Type 0 sets no limit. Type 1 looks up a limit by goods-type number, and type
                    // 2 by item number, both with the item's type. A found limit with
                    // i_enable_mem_discount 0 forbids member discount; no limit found allows it.
                    switch (item.i_djq_type.Value)
                    {
                        case 0:
                            break;
                        case 1:
                            // 商品类型
                            itemObj = MarketingProgramManager.Instance.GetCouponsAstrictModelBySyfsPkAndTypeNoAndType(item.pk, typeNo, itemType);
                            if (itemObj != null)
                            {
                                if (itemObj.i_enable_mem_discount == 0)
                                {
                                    by = false;
                                }
                            }
                            break;
                        case 2:
                            // 具体到某一个商品
                            itemObj = MarketingProgramManager.Instance.GetCouponsAstrictModelBySyfsPkAndGoodNoAndType(item.pk, itemNo, itemType);
                            if (itemObj != null)
                            {
                                if (itemObj.i_enable_mem_discount == 0)
                                {
                                    by = false;
                                }
                            }
                            break;
                    }
                }
                // The first coupon that forbids member discount ends the scan, so the result is
                // false if any payment-type-6 coupon forbids it.
                if (!by)
                {
                    break;
                }
            }
            return by;
        }

        /// <summary>
        /// 整单折扣 判断优惠券是否参与计算
        /// </summary>
        /// <param name="SellProductInfoList">商品信息</param>
        /// <param name="memData">会员</param>
        /// <param name="couponList">优惠券</param>
        public bool IsCouPonDiscountValue(List<SellProductInfoModel> SellProductInfoList, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // An empty or null list counts as allowed. Otherwise each line is checked in order,
            // and the first refusal ends the loop with false.
            if (SellProductInfoList == null || SellProductInfoList.Count == 0)
            {
                return true;
            }
            bool isValue = true;
            foreach (var item in SellProductInfoList)
            {
                isValue = iscouponItemHandDiscount(item, memData, couponList);
                if (!isValue)
                {
                    break;
                }
            }
            return isValue;
        }

        /// <summary>
        /// 整单折扣 判断优惠券是否参与计算
        /// </summary>
        /// <param name="modelList">商品信息</param>
        /// <param name="memData">会员</param>
        /// <param name="couponList">优惠券</param>
        public bool IsCouPonHnadDiscountValue(List<ListHandModel> modelList, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // Same test across all pending bills. A refusal breaks both the inner and outer loops,
            // so the false result is returned as is.
            if (modelList == null || modelList.Count == 0)
            {
                return true;
            }
            // 循环帐单明细
            bool isValue = true;
            foreach (var pendingItemModel in modelList)
            {
                if (pendingItemModel.SellProductInfoModelList != null && pendingItemModel.SellProductInfoModelList.Count > 0)
                {
                    foreach (var item in pendingItemModel.SellProductInfoModelList)
                    {
                        isValue = iscouponItemHandDiscount(item, memData, couponList);
                        if (!isValue)
                        {
                            break;
                        }
                    }
                    if (!isValue)
                    {
                        break;
                    }
                }
            }
            return isValue;
        }

        /// <summary>
        /// 优先权优惠券折扣 判断是否可以被权限所修改
        /// </summary>
        /// <param name="item">商品信息</param>
        /// <param name="memData">会员</param>
        /// <param name="couponList">优惠券</param>
        private bool iscouponItemHandDiscount(SellProductInfoModel item, mem_data memData = null, List<base_cashier_way> couponList = null)
        {
            // Null lines, lines without product info and gift lines count as allowed.
            bool isValue = true;
            if (item == null || item.SelectAllProductInfo == null)
            {
                return isValue;
            }
            if (item.Status == 1)
            {
                // 赠送菜不处理
                return isValue;
            }
            var commodityType = (CommodityType)item.SelectAllProductInfo.Type;
            mem_type lxModel = null;
            if (memData != null)
            {
                lxModel = MemberProfileManager.Instance.getLxModel(memData.v_hy_lx_no);
            }
            // Only services and goods can refuse; packages and other types always return true.
            switch (commodityType)
            {
                case CommodityType.service:
                    var serverItemInfo = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                    if (serverItemInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(serverItemInfo.i_type_pk);
                        // A member whose goods type lacks member-card support makes the line count
                        // as allowed, because no member discount would apply to it.
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1)
                        {
                        }
                        else
                        {
                            if (memData != null)
                            {
                                break;
                            }
                        }
                        // Only discountable items ask the coupons, so the answer is false only
                        // when a coupon limit forbids member discount on a discountable item.
                        if (serverItemInfo.i_rebate_sale == 1)
                        {
                            isValue = isCouponEnableMemberDiscount(memData, couponList, serverItemInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value);
                        }
                    }
                    break;
                case CommodityType.commodity:
                    var goodInfo = item.SelectAllProductInfo.Productinfo as base_goods_info;
                    if (goodInfo != null)
                    {
                        var goodsTypemodel = GoodsManagement.Instance.GetGoodsTypeModel(goodInfo.i_type_pk);
                        if (memData != null && goodsTypemodel != null &&
                                    goodsTypemodel.i_support_mem_card == 1)
                        {
                        }
                        else
                        {
                            if (memData != null)
                            {
                                break;
                            }
                        }
                        // Goods follow the same path as services, passing the goods number and
                        // goods-type number to the coupon check.
                        if (goodInfo.i_rebate_sale == 1)
                        {
                            isValue = isCouponEnableMemberDiscount(memData, couponList, goodInfo.v_no, goodsTypemodel.v_no, goodsTypemodel.i_type.Value);
                        }
                    }
                    break;
            }
            return isValue;
        }
        
        /// <summary>
        /// 判断菜品是否参与会员类型的方案 -- 全部、商品类型、商品单品
        /// </summary>
        /// <param name="lxModel">当前会员类型</param>
        /// <param name="infoItemModel">菜品类型</param>
        public bool judgeDishesIsInHyLxFa(mem_type lxModel, SellProductInfoModel infoItemModel)
        {
            // haveScope stays false when the product info fails its cast or its goods type cannot
            // be found, which makes that line out of scope.
            bool haveScope = false;
            // A null member type or line, a reduced line (list type 2) and any non-zero Status all
            // count as in scope, so gifts and reduced items always pass.
            if (lxModel == null || infoItemModel == null)
            {
                return true;
            }
            // 减免商品
            if (infoItemModel.I_item_list_type == 2)
            {
                return true;
            }
            if (infoItemModel.Status != 0)
            {
                return true;
            }
            // i_fa_syfl 0 means every product, 1 means scope by goods type, and 2 means scope by
            // single product. Any other value puts the line out of scope.
            if (lxModel.i_fa_syfl == 0) /** 表示全部商品 */
            {
                return true;
            }
            if (lxModel.i_fa_syfl == 1) /** 表示 指定商品类型 */
            {
                var commodityType = (CommodityType)infoItemModel.SelectAllProductInfo.type;
                base_server_item_info serverInfoItemModel = null;
                base_goods_info goodInfoItemModel = null;
                sale_package_data salePackageModel = null;
                base_goods_type goodTypeModel = null;
                switch (commodityType)
                {
                    case CommodityType.service:
                        serverInfoItemModel = infoItemModel.SelectAllProductInfo.Productinfo as base_server_item_info;
                        if (serverInfoItemModel != null)
                        {
                            goodTypeModel = GoodsManagement.Instance.GetGoodsTypeModel(serverInfoItemModel.i_type_pk);
                            if (goodTypeModel != null)
                            {
                                // In the type-level lookups the third argument is 0 for services,
                                // 1 for goods and 2 for packages, and the last argument is 0. The
                                // product-level lookup passes 1 there.
                                haveScope = MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, goodTypeModel.v_no, 0, 0);
                            }
                        }
                        break;
                    case CommodityType.commodity:
                        goodInfoItemModel = infoItemModel.SelectAllProductInfo.Productinfo as base_goods_info;
                        if (goodInfoItemModel != null)
                        {
                            goodTypeModel = GoodsManagement.Instance.GetGoodsTypeModel(goodInfoItemModel.i_type_pk);
                            if (goodTypeModel != null)
                            {
                                haveScope = MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, goodTypeModel.v_no, 1, 0);
                            }
                        }
                        break;
                    case CommodityType.package:
                        salePackageModel = infoItemModel.SelectAllProductInfo.Productinfo as sale_package_data;
                        if (salePackageModel != null)
                        {
                            // Packages are checked with the shared PackageTypeNo rather than a
                            // goods-type number, so one scope entry decides for all packages.
                            haveScope = MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, PackageTypeNo, 2, 0);
                        }
                        break;
                    default:
                        // Commodity types outside the three handled kinds count as in scope at
                        // type level.
                        haveScope = true;
                        break;
                }
                return haveScope;
            }
            if (lxModel.i_fa_syfl == 2) /** 商品库表示指定的商品单品*/
            {
                // At product level, the scope entry must match the product's No and its type
                // number.
                return MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, infoItemModel.SelectAllProductInfo.No, infoItemModel.SelectAllProductInfo.type, 1);
            }
            return false;
        }

        /// <summary>
        /// 判断菜品是否参与会员类型的方案 -- 全部、商品类型、商品单品
        /// </summary>
        /// <param name="lxModel">当前会员类型</param>
        /// <param name="infoItemModel">菜品类型</param>
        public bool judgeDishesIsInHyLxFaItem(mem_type lxModel, bill_prestore_item infoItemModel)
        {
            // Same decision as judgeDishesIsInHyLxFa, for a bill_prestore_item: a null type or
            // item, list type "2" or a non-zero i_status counts as in scope.
            bool haveScope = false;
            if (lxModel == null || infoItemModel == null)
            {
                return true;
            }
            // 减免商品
            if (infoItemModel.i_item_list_type == "2")
            {
                return true;
            }
            if (infoItemModel.i_status != 0)
            {
                return true;
            }
            if (lxModel.i_fa_syfl == 0) /** 表示全部商品 */
            {
                return true;
            }
            // At type level, the type number comes straight from v_item_type_no with no goods-type
            // lookup, so a missing type number is passed through as is.
            if (lxModel.i_fa_syfl == 1) /** 表示 指定商品类型 */
            {
                var commodityType = (CommodityType)infoItemModel.i_item_classify.Value;
                switch (commodityType)
                {
                    case CommodityType.service:
                        haveScope = MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, infoItemModel.v_item_type_no, 0, 0);
                        break;
                    case CommodityType.commodity:
                        haveScope = MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, infoItemModel.v_item_type_no, 1, 0);
                        break;
                    case CommodityType.package:
                        haveScope = MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, PackageTypeNo, 2, 0);
                        break;
                    default:
                        haveScope = true;
                        break;
                }
                return haveScope;
            }
            // At product level, the lookup uses v_item_no and i_item_classify. Any i_fa_syfl other
            // than 0, 1 or 2 gives false.
            if (lxModel.i_fa_syfl == 2) /** 商品库表示指定的商品单品*/
            {
                return MarketingProgramManager.Instance.isExistSyflModelByLxNoAndCpxlNo(lxModel.v_no, infoItemModel.v_item_no, infoItemModel.i_item_classify.Value, 1);
            }
            return false;
        }
    }
}

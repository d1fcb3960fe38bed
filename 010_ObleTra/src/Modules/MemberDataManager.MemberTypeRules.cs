using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.Modules
{
    public partial class MemberDataManager
    {
        /// <summary>
        /// Copies the member type's points settings from param onto memType and onto its time-based
        /// points rule, replaces that type's per-goods-category points rules, then saves the time
        /// rule. param must be a MemberTypeParam, or the cast throws InvalidCastException.
        /// NoInlining keeps the JIT from inlining this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ApplyIntegralRule(object param, ref mem_type memType, List<mem_integration_rule> integrationRules, List<base_goods_type> goodsTypes)
        {
            MemberTypeParam memTypeXml = (MemberTypeParam)param;
            // With no integralRule the method returns before anything is changed or deleted, so
            // the existing goods-category rules and the time rule stay as stored.
            if (memTypeXml.integralRule == null)
            {
                return;
            }

            // Copied into a local so the FirstOrDefault lambda below compares against a fixed
            // value.
            var memTypeNo = memType.v_no;
            // Takes the first rule whose v_hy_lx_no matches the type number, so any later
            // duplicates in integrationRules are ignored and never updated.
            var timeJfRule = integrationRules.FirstOrDefault(delegate (mem_integration_rule t)
            {

                return t.v_hy_lx_no == memTypeNo;
            });

            // With no match, a fresh rule gets a creation time, while an existing rule keeps its
            // original t_create_time.
            if (timeJfRule == null)
            {
                timeJfRule = new mem_integration_rule();
                timeJfRule.t_create_time = DateTime.Now;
            }

            // Set on both paths so a newly created rule is tied to this member type before it is
            // saved.
            timeJfRule.v_hy_lx_no = memType.v_no;

            // kind is written to two places, the rule's i_kind and the type's i_integral_kind, so
            // both hold the same value.
            timeJfRule.i_kind = memTypeXml.integralRule.kind.ConvertStringToInt();
            memType.i_integral_kind = memTypeXml.integralRule.kind.ConvertStringToInt();
            timeJfRule.f_xiaofei_money = memTypeXml.integralRule.xiaofeiMoney.ConvertStringToDecimal();
            timeJfRule.f_jifei_value = memTypeXml.integralRule.jifeiValue.ConvertStringToDecimal();

            // jfZcz, jfqz and zdzye go onto memType itself rather than onto the time rule; they
            // reach storage only if the caller saves memType.
            memType.f_jf_zcz = memTypeXml.integralRule.jfZcz.ConvertStringToDecimal();
            timeJfRule.i_tjcp_flag = memTypeXml.integralRule.tjcpFlag.ConvertStringToInt();
            timeJfRule.i_hyxf_bjf = memTypeXml.integralRule.hyxfBjf.ConvertStringToInt();
            memType.i_jfqz = memTypeXml.integralRule.jfqz.ConvertStringToInt();
            memType.i_zdzye = memTypeXml.integralRule.zdzye.ConvertStringToInt();

            // Birthday, month, week, time and date settings each come as a switch field plus a
            // points field. Every field is overwritten, so a value missing from param replaces the
            // stored one with whatever the conversion returns.
            timeJfRule.i_birthday_day = memTypeXml.integralRule.birthdayDay.ConvertStringToInt();
            timeJfRule.i_birthday_day_jf = memTypeXml.integralRule.birthdayDayJf.ConvertStringToInt();
            timeJfRule.i_birthday_month = memTypeXml.integralRule.birthdayMonth.ConvertStringToInt();
            timeJfRule.i_birthday_month_jf = memTypeXml.integralRule.birthdayMonthJf.ConvertStringToInt();

            timeJfRule.i_month = memTypeXml.integralRule.month.ConvertStringToInt();
            timeJfRule.i_month_day = memTypeXml.integralRule.monthDay.ConvertStringToInt();
            timeJfRule.i_month_day_jf = memTypeXml.integralRule.monthDayJf.ConvertStringToInt();

            timeJfRule.i_week = memTypeXml.integralRule.week.ConvertStringToInt();
            timeJfRule.i_week_day = memTypeXml.integralRule.weekDay.ConvertStringToInt();
            timeJfRule.i_week_day_jf = memTypeXml.integralRule.weekDayJf.ConvertStringToInt();


            timeJfRule.i_time = memTypeXml.integralRule.time.ConvertStringToInt();
            // Start and end values arrive as long timestamps and are converted to DateTime by
            // HttpRequestManager.LongTimeStampToDateTime.
            timeJfRule.t_start_time = HttpRequestManager.LongTimeStampToDateTime(memTypeXml.integralRule.startTime.ConvertStringTolong());
            timeJfRule.t_end_time = HttpRequestManager.LongTimeStampToDateTime(memTypeXml.integralRule.endTime.ConvertStringTolong());
            timeJfRule.i_time_jf = memTypeXml.integralRule.timeJf.ConvertStringToInt();

            timeJfRule.i_date = memTypeXml.integralRule.date.ConvertStringToInt();
            timeJfRule.t_start_date = HttpRequestManager.LongTimeStampToDateTime(memTypeXml.integralRule.startDate.ConvertStringTolong());
            timeJfRule.t_end_date = HttpRequestManager.LongTimeStampToDateTime(memTypeXml.integralRule.endDate.ConvertStringTolong());
            timeJfRule.i_date_jf = memTypeXml.integralRule.dateJf.ConvertStringToInt();

            // All goods-category points rules for this type are deleted before any are re-added,
            // so the list in param replaces the old set. An empty or null goodType list leaves the
            // type with none.
            MemberProfileManager.Instance.DeleteGoodsJiFen(memType.v_no);

            if (memTypeXml.integralRule.goodType != null && memTypeXml.integralRule.goodType.Count > 0)
            {
                mem_goodtype_integration_rule goodTypeJfModel = null;
                base_goods_type goodType = null;
                foreach (MemberTypeIntegralRulegGoodType v2 in memTypeXml.integralRule.goodType)
                {
                    // Category numbers are matched against goodsTypes by v_no. An entry whose
                    // typeNo is not in that list is skipped and nothing is stored for it.
                    goodType = goodsTypes.FirstOrDefault(delegate (base_goods_type t)
                    {
                        return t.v_no == v2.typeNo;
                    });

                    if (goodType == null)
                    {
                        continue;
                    }

                    // Each row copies the category's number, name, i_type and pk from goodsTypes,
                    // and takes only the two amounts from param.
                    goodTypeJfModel = new mem_goodtype_integration_rule();
                    goodTypeJfModel.t_create_time = DateTime.Now;
                    goodTypeJfModel.v_cpdl_no = goodType.v_no;
                    goodTypeJfModel.v_cpdl_name = goodType.v_name;
                    goodTypeJfModel.v_hy_lx_no = memType.v_no;
                    goodTypeJfModel.f_jifei_value = v2.jifeiValue.ConvertStringToDecimal();
                    goodTypeJfModel.f_xiaofei_money = v2.xiaofeiMoney.ConvertStringToDecimal();
                    goodTypeJfModel.i_type = goodType.i_type;
                    goodTypeJfModel.i_good_type_pk = goodType.pk;
                    MemberProfileManager.Instance.lxCplbgzAdd(goodTypeJfModel);
                }
            }

            // A rule found in integrationRules with a positive pk is updated in place. A rule with
            // any other pk is added as new. Either way one system log entry is written first.
            if (timeJfRule.pk > 0)
            {
                string logContent = string.Format("更新会员类型时间积分规则,会员类型名称:{0},编号{1}", memType.v_name, memType.v_no);
                SystemLogger.InsertLoggerToSystem("会员类型升级", logContent, 0);
                MemberProfileManager.Instance.lxUpdateTimeRules(timeJfRule);
            }
            else
            {
                string logContent = string.Format("新增会员类型时间积分规则,会员类型名称:{0},编号{1}", memType.v_name, memType.v_no);
                SystemLogger.InsertLoggerToSystem("会员类型升级", logContent, 0);
                MemberProfileManager.Instance.lxAddTimeRules(timeJfRule);
            }
        }
        /// <summary>
        /// Replaces the recharge bonus-money rules for the member type. Every stored rule for
        /// memType.v_no is deleted first, then one rule is added per entry in rechargeZsMoney.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ApplyRechargeGivenRules(object param, ref mem_type memType)
        {
            mem_given_rules givenRule = null;

            // The `?? new List` turns a null result into an empty loop. Deleting comes before the
            // emptiness check below, so an empty or null rechargeZsMoney clears every rule for the
            // type.
            foreach (mem_given_rules oldRule in MemberProfileManager.Instance.getLxCzzsgzModelList(memType.v_no) ?? new List<mem_given_rules>()) MemberProfileManager.Instance.lxCzzsgzDelete(oldRule.pk);

            if (((MemberTypeParam)param).rechargeZsMoney == null || ((MemberTypeParam)param).rechargeZsMoney.Count == 0)
            {
                return;
            }

            // Each entry becomes its own row with start, end, rate and money converted from
            // strings. Two identical entries give two identical rows.
            foreach (MemberTypeRechargeZsMoney v2 in ((MemberTypeParam)param).rechargeZsMoney)
            {

                givenRule = new mem_given_rules();
                givenRule.t_create_time = DateTime.Now;
                givenRule.f_start_money = v2.startMoney.ConvertStringToDecimal();
                givenRule.f_end_money = v2.endMoney.ConvertStringToDecimal();
                givenRule.f_send_rate = v2.sendRate.ConvertStringToDecimal();
                givenRule.f_send_money = v2.sendMoney.ConvertStringToDecimal();
                // The rule carries the type number. No check is made that ranges do not overlap or
                // that the start is below the end.
                givenRule.v_hy_lx_no = memType.v_no;
                MemberProfileManager.Instance.lxCzzsgzAdd(givenRule);
            }
        }
        /// <summary>
        /// Replaces the recharge coupon tiers for the member type. These rows are keyed by
        /// memType.pk, whereas the other rule sets in this class use v_no.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ApplyRechargeCoupons(object param, ref mem_type memType, List<base_cashier_way> cashierWays)
        {

            // Each old coupon's detail rows are deleted by that coupon's pk before the headers are
            // removed in one call by memType.pk, so details are gone before their headers.
            var oldCoupon = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemTypeDiscountCouponList(memType.pk);

            if (oldCoupon!= null&&oldCoupon.Count>0)
            {
                foreach (var item in oldCoupon)
                {
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.DeleteMemTypeDiscountCouponDetailData(item.pk);
                }
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.DeleteMemTypeDiscountCouponData(memType.pk);
            }


            // The old tiers are already removed by this point, so null or empty input leaves the
            // type with no coupon tiers.
            if (((MemberTypeParam)param).rechargeZsCouponV2 == null || ((MemberTypeParam)param).rechargeZsCouponV2.Count == 0)
            {
                return;
            }
            foreach (MemberTypeCoupon v in ((MemberTypeParam)param).rechargeZsCouponV2)
            {
                // A tier whose coupons list is null is skipped entirely and gets no header row. A
                // tier whose coupons all miss in cashierWays still gets a header, just with no
                // details.
                if (v.coupons == null)
                {
                    continue;
                }

                var couponRule = new mem_type_discount_coupon();
                couponRule.f_start_money = v.startMoney.ConvertStringToDecimal();
                couponRule.f_end_money = v.endMoney.ConvertStringToDecimal();
                couponRule.t_create_time = DateTime.Now;
                couponRule.i_mem_type_pk = memType.pk;
                couponRule.i_operater_pk = 0;
                couponRule.v_operater = "系统";

                // Detail rows below read couponRule.pk after this call. They point to the stored
                // header only if this add sets pk on the object.
                GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddMemTypeDiscountCoupon(couponRule);


                foreach (var couponItem in v.coupons)
                {
                    // Coupons are resolved through cashierWays by v_no. The matched cashier way's
                    // pk becomes i_discount_coupon_pk, and unmatched numbers are skipped.
                    var cashier = cashierWays.FirstOrDefault(delegate (base_cashier_way t)
                    {
                        return t.v_no == couponItem.cashierWayNo;
                    });

                    if (cashier == null)
                    {
                        continue;
                    }

                    mem_type_discount_coupon_detail depositDiscountCouponItem = new mem_type_discount_coupon_detail();
                    depositDiscountCouponItem.t_create_time = DateTime.Now;
                    depositDiscountCouponItem.i_discount_coupon_rule_pk = couponRule.pk;
                    depositDiscountCouponItem.f_amount = couponItem.amount.ConvertStringToDecimal();
                    depositDiscountCouponItem.i_discount_coupon_pk = cashier.pk;
                    depositDiscountCouponItem.i_operater_pk = 0;
                    depositDiscountCouponItem.v_operater = "系统";


                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.AddMemDiscountCouponDetail(depositDiscountCouponItem);

                }
            }


            
        }
        /// <summary>
        /// Replaces the recharge gift rules and their gift items for the member type. Each
        /// rechargeZsItem entry gives one rule row, and each of its goods, resolved against
        /// serverItems or goodsInfos, gives one item row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ApplyRechargeGiftItems(object param, ref mem_type memType, List<base_goods_info> goodsInfos, List<base_server_item_info> serverItems)
        {

            // Items and rules are both deleted by type number before the emptiness check, so empty
            // input clears all gifts for the type.
            MemberProfileManager.Instance.DeleteGiftItemData(memType.v_no);
            MemberProfileManager.Instance.DeleteGiftItemRuleData(memType.v_no);

            if (((MemberTypeParam)param).rechargeZsItem == null || ((MemberTypeParam)param).rechargeZsItem.Count == 0)
            {
                return;
            }
            base_goods_info goodsInfoModel = null;
            mem_gift_item_rule giftItemRule = null;
            mem_gift_item giftItemModel = null;
            base_server_item_info serItemInfo = null;

            foreach (MemberTypeRechargeZsItem v in ((MemberTypeParam)param).rechargeZsItem)
            {
                giftItemRule = new mem_gift_item_rule();
                giftItemRule.f_js_money = v.jsMoney.ConvertStringToDecimal();
                giftItemRule.f_ks_money = v.ksMoney.ConvertStringToDecimal();
                giftItemRule.v_hy_lx_no = memType.v_no;
                // The key returned by giveRuleAdd is stored on the rule so that each gift item
                // below can link to it through i_gift_rule_pk.
                giftItemRule.pk = MemberProfileManager.Instance.giveRuleAdd(giftItemRule);
                // A rule is still saved when its goods list is null or empty. It simply has no
                // items.
                if (v.goods != null && v.goods.Count > 0)
                {
                    foreach (MemberTypeRechargeZsItemGoods v2 in v.goods)
                    {
                        giftItemModel = new mem_gift_item();
                        // goodType "1" is looked up in serverItems and stored with i_good_type 0.
                        // Any other value, including null, is looked up in goodsInfos and stored
                        // with i_good_type 1. So input "1" becomes 0 and input "0" becomes 1.
                        if (v2.goodType=="1")
                        {
                            serItemInfo = serverItems.FirstOrDefault(delegate (base_server_item_info t)
                            {
                                return t.v_no == v2.goodsNo;
                            });
                            if (serItemInfo == null)
                            {
                                // Unmatched goods numbers are skipped without saving. The fresh
                                // giftItemModel made for that pass is discarded.
                                continue;
                            }
                            giftItemModel.t_create_time = DateTime.Now;
                            giftItemModel.i_dalei_pk = serItemInfo.i_type_pk;
                            giftItemModel.i_goods_pk = serItemInfo.pk;
                            giftItemModel.i_good_type = 0;
                            giftItemModel.v_goods_name = serItemInfo.v_name;
                            giftItemModel.v_danwei_name = serItemInfo.v_unit_name;
                            giftItemModel.i_danwei_pk = serItemInfo.i_unit_pk;
                            giftItemModel.v_dalei_name = serItemInfo.v_type_name;
                        }
                        else
                        {
                            goodsInfoModel = goodsInfos.FirstOrDefault(delegate (base_goods_info t)
                            {
                                return t.v_no == v2.goodsNo;
                            });

                            if (goodsInfoModel == null)
                            {
                                continue;
                            }

                            giftItemModel.t_create_time = DateTime.Now;
                            giftItemModel.i_dalei_pk = goodsInfoModel.i_type_pk;
                            giftItemModel.i_goods_pk = goodsInfoModel.pk;
                            giftItemModel.i_good_type = 1;
                            giftItemModel.v_goods_name = goodsInfoModel.v_name;
                            giftItemModel.v_danwei_name = goodsInfoModel.v_unit_name;
                            giftItemModel.i_danwei_pk = goodsInfoModel.i_unit_pk;
                            giftItemModel.v_dalei_name = goodsInfoModel.v_type_name;
                        }
                        
                        // Amount, type number, goods number, rule link and total are set the same
                        // way for both branches. v_goods_no takes the input number as given, not
                        // the matched record's field.
                        giftItemModel.f_amount = v2.amount.ConvertStringToDecimal();
                        giftItemModel.v_hy_lx_no = memType.v_no;
                        giftItemModel.v_goods_no = v2.goodsNo;
                        giftItemModel.i_gift_rule_pk = giftItemRule.pk;
                        giftItemModel.f_total_money = v2.totalMoney.ConvertStringToDecimal();

                        MemberProfileManager.Instance.zspxAdd(giftItemModel);

                    }
                }
            }
        }
    }
}

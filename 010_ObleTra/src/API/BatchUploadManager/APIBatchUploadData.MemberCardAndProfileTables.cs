/*
 * Builds the nested dictionary and list payloads for a batch upload of member-type rules, basic
 * parameter settings and member profiles. Each helper takes a source record (a mem_type, an
 * operator record or a mem_data, often passed as object and cast), loads related rows through
 * manager singletons, and maps each row to a string-keyed dictionary whose money values are
 * formatted as two-decimal strings. A lookup that returns null or no rows yields an empty list
 * instead of null, so results can be nested directly. getGiveRule nests getGiveItemList, which
 * nests getzspxModelListByRule for each rule. getMemberProfile combines several profile parts with
 * getGiftItems and getCouponsItems for each card, and can rewrite a member's number in storage
 * when it finds a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 获取顾客类别管理数据
        /// </summary>
        /// <param name="o">顾客类别对象</param>
        private static List<Dictionary<string,object>> getLxCplbgz(object o)
        {
            List<Dictionary<string,object>> ol = new List<Dictionary<string,object>>();
            Dictionary<string, object> oo = null;
            // The argument must be a mem_type, or the cast throws; rules are looked up by its
            // v_no.
            List<mem_goodtype_integration_rule> s = MemberProfileManager.Instance.getAllLxCplbgzModelList(((mem_type)o).v_no);
            if (s != null && s.Count > 0)
            {
                foreach (var item in s)
                {
                    oo = new Dictionary<string, object>();
                    // Output keys are not the model's field names, so this mapping fixes the
                    // upload field names; amounts must be set and are written as "0.00", e.g. 12.5
                    // becomes "12.50".
                    oo.Add("i_type",item.i_type);
                    oo.Add("v_goods_type_no",item.v_cpdl_no);
                    oo.Add("f_trade_money", item.f_xiaofei_money.Value.ToString("0.00"));
                    oo.Add("f_exchange_value", item.f_jifei_value.Value.ToString("0.00"));
                    ol.Add(oo);
                }
            }
            return ol;
        }
        /// <summary>
        /// 获取连续充值赠送管理数据
        /// </summary>
        /// <param name="o">顾客类别对象</param>
        private static List<Dictionary<string, object>> getLxCzzsgz(object o)
        {
            List<Dictionary<string, object>> ol = new List<Dictionary<string, object>>();
            Dictionary<string, object> oo = null;
            // Looked up by the member type's v_no, like the rules above.
            List<mem_given_rules> s = MemberProfileManager.Instance.getLxCzzsgzModelList(((mem_type)o).v_no);
            if (s != null && s.Count > 0)
            {
                foreach (var item in s)
                {
                    oo = new Dictionary<string, object>();
                    // Each amount must be set; f_send_money and f_send_rate are sent under the
                    // give names.
                    oo.Add("f_start_money", item.f_start_money.Value.ToString("0.00"));
                    oo.Add("f_give_money",item.f_send_money.Value.ToString("0.00"));
                    oo.Add("f_end_money", item.f_end_money.Value.ToString("0.00"));
                    oo.Add("f_give_ratio", item.f_send_rate.Value.ToString("0.00"));
                    ol.Add(oo);
                }
            }
            return ol;
        }
        /// <summary>
        /// 获取组合卡优惠管理数据
        /// </summary>
        /// <param name="o">顾客类别对象</param>
        private static List<Dictionary<string, object>> getCardSetCoupons(object o)
        {
            List<Dictionary<string, object>> ol = new List<Dictionary<string, object>>();
            // Coupon rules are keyed by the member type's pk, unlike the v_no lookups elsewhere;
            // the details are loaded for all rules at once and filtered in memory below.
            List<mem_type_discount_coupon> s = MemberProfileManager.Instance.GetMemTypeDiscountCouponList(((mem_type)o).pk);
            List<mem_type_discount_coupon_detail> sss = MemberProfileManager.Instance.GetMemDiscountCouponDetailList();
            // With no detail rows or no cashier ways at all, the result is empty even when rules
            // exist.
            if (sss == null || sss.Count == 0)
            {
                return ol;
            }
            List<base_cashier_way> cashierList = CashierWayManager.Instance.GetAllCouponsModelList();
            if (cashierList == null || cashierList.Count == 0)
            {
                return ol;
            }
            if (s != null && s.Count > 0)
            {
                foreach (var item in s)
                {

                    Dictionary<string, object> oo = new Dictionary<string, object>();
                    // Every rule entry repeats the same scode.
                    oo.Add("v_scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
                    oo.Add("f_start_money", item.f_start_money.Value.ToString("0.00"));
                    oo.Add("f_end_money", item.f_end_money.Value.ToString("0.00"));
                    // Details belong to a rule when i_discount_coupon_rule_pk equals the rule's
                    // pk; a rule with no details is dropped entirely.
                    List<mem_type_discount_coupon_detail> detail = sss.Where(c=>c.i_discount_coupon_rule_pk==item.pk).ToList();
                    if (detail == null || detail.Count == 0)
                    {
                        continue;
                    }
                    List<Dictionary<string, object>> oc = new List<Dictionary<string, object>>();
                    foreach (var ritem in detail)
                    {
                        Dictionary<string, object> w = new Dictionary<string, object>();
                        w.Add("v_amount", ritem.f_amount.Value.ToString("0.00"));
                        // A detail whose coupon pk matches no cashier way is skipped, so a rule
                        // with two details where only one matches is sent with one coupon, and a
                        // rule where none match is sent with an empty coupons_list.
                        base_cashier_way cshier = cashierList.FirstOrDefault(c=>c.pk==ritem.i_discount_coupon_pk);
                        if (cshier == null)
                        {
                            continue;
                        }
                        w.Add("v_payment_way_no", cshier.v_no);
                        oc.Add(w);
                    }
                    oo.Add("coupons_list", oc);
                    ol.Add(oo);
                }
            }
            return ol;
        }
        /// <summary>
        /// 获取顾客赠送规则设置数据
        /// </summary>
        /// <param name="o">顾客类别对象</param>
        private static Dictionary<string, object> getGiveRule(object o)
        {
            // Wraps the give items for the member type together with the scode.
            Dictionary<string, object> oo = new Dictionary<string, object>();
            oo.Add("v_scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            oo.Add("give_item_list", getGiveItemList(o));
            return oo;
        }
        /// <summary>
        /// 获取获取赠送项目管理数据
        /// </summary>
        /// <param name="o">顾客类别对象</param>
        private static List<Dictionary<string, object>> getGiveItemList(object o)
        {
            List<Dictionary<string, object>> ol = new List<Dictionary<string, object>>();

            // Gift rules are looked up by the member type's v_no.
            List<mem_gift_item_rule> s = MemberProfileManager.Instance.giveRuleGetModelListbyMemNo(((mem_type)o).v_no);
            if (s == null || s.Count == 0)
            {
                return ol;
            }
            Dictionary<string, object> oo = null;
            foreach (var item in s)
            {
                oo = new Dictionary<string, object>();
                oo.Add("f_ks_money", item.f_ks_money.Value.ToString("0.00"));
                oo.Add("f_js_money", item.f_js_money.Value.ToString("0.00"));
                // Each rule's goods are loaded by that rule's pk, one query per rule.
                oo.Add("item_list", getzspxModelListByRule(item.pk));
                ol.Add(oo);
            }
            return ol;
        }
        /// <summary>
        /// 获取获取赠送商品列表数据
        /// </summary>
        /// <param name="o">赠送规则主键</param>
        private static List<Dictionary<string, object>> getzspxModelListByRule(int o)
        {
            List<Dictionary<string, object>> ol = new List<Dictionary<string, object>>();
            Dictionary<string, object> oo = null;
            // The argument is a gift rule pk passed in from getGiveItemList.
            List<mem_gift_item> s = MemberProfileManager.Instance.getzspxModelListByRulePK(o);
            if (s == null || s.Count == 0)
            {
                return ol;
            }
            foreach (var item in s)
            {
                oo = new Dictionary<string, object>();
                oo.Add("i_good_type",item.i_good_type);
                oo.Add("v_goods_no", item.v_goods_no);
                // Both money fields must be set; f_amount goes out as v_amount.
                oo.Add("f_total_money", item.f_total_money.Value.ToString("0.00"));
                oo.Add("v_amount", item.f_amount.Value.ToString("0.00"));
                ol.Add(oo);
            }
            return ol;
        }
        /// <summary>
        /// 获取基础参数管理数据
        /// </summary>
        /// <param name="o">操作者对象</param>
        private static Dictionary<string,object> getBasicParameters(object o)
        {
            // Here the argument must be a web_sjscjl operator record rather than a mem_type.
            Dictionary<string, object> oo = new Dictionary<string, object>();
            oo.Add("v_ccode", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            oo.Add("v_scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            // v_operator_no carries the operator's pk, not a separate number.
            oo.Add("v_operator_no", ((web_sjscjl)o).i_operator_pk);
            oo.Add("v_operator_name", ((web_sjscjl)o).v_operator_name);
            List<mem_basic_parameter> s = MemberParameterSettingManager.Instance.jccsGetModelList("0");
            mem_basic_parameter mm = null;
            List<Dictionary<string, string>> ol = new List<Dictionary<string, string>>();
            Dictionary<string, string> oo3 = null;
            // The output follows the order of the configured key list, not database order, and a
            // key with no stored parameter is left out.
            foreach (var item in ObleTra.Common.ParameterSetting.m_strMemBasicParameter)
            {
                // An exception for one key silently drops only that key; if the parameter list
                // itself is null, FirstOrDefault throws on every key and param_list ends up empty.
                try
                {
                    mm = s.FirstOrDefault(c => c.v_key == item);
                    if (mm == null)
                    {
                        continue;
                    }
                    oo3 = new Dictionary<string, string>();
                    oo3.Add("v_param_no", item);
                    // Only C050012 is decoded and then RSA-encrypted before sending; an empty
                    // value or the literal text "null" in any casing is sent unchanged. The loaded
                    // object's v_value is overwritten in place.
                    if (item == "C050012" && !string.IsNullOrEmpty(mm.v_value) && mm.v_value.ToLower() !="null")
                    {
                        mm.v_value = QuaviNex.Common.CEncoder.Decode(mm.v_value);
                        mm.v_value = ObleTra.Common.ParamsSignUtil.RSAEncrypt(mm.v_value);
                        oo3.Add("v_param_value", mm.v_value);
                    }
                    else
                    {
                        oo3.Add("v_param_value", mm.v_value);
                    }
                    ol.Add(oo3);
                }
                catch (Exception)
                {
                }
            }
            oo.Add("param_list", ol);
            return oo;
        }
        /// <summary>
        /// 获取会员资料数据
        /// </summary>
        /// <param name="服务对象">服务对象</param>
        /// <param name="cards">cards</param>
        private static Array getMemberProfile(object 服务对象, List<mem_data> cards, List<mem_handlecard_pay_record> cardpay, List<mem_market_staff_record> 市场员工, List<mem_auxiliary_information> 附属资料)
        {
            // The result is a Dictionary array returned as Array; with no cards it is an empty
            // array.
            List<Dictionary<string, object>> ol = new List<Dictionary<string, object>>();
            if(cards == null || cards.Count == 0)
            {
                return ol.ToArray();
            }
            // Null side lists are replaced with empty ones so the lookups below cannot throw on
            // them.
            if (cardpay == null)
            {
                cardpay = new List<mem_handlecard_pay_record>();
            }
            if (市场员工 == null)
            {
                市场员工 = new List<mem_market_staff_record>();
            }
            if (附属资料 == null)
            {
                附属资料 = new List<mem_auxiliary_information>();
            }
            // Holds the member numbers already seen in this call, to detect duplicates between
            // cards.
            Dictionary<string, string> numbers = new Dictionary<string, string>(); 
            mem_handlecard_pay_record cradpay;
            mem_market_staff_record staff;
            mem_auxiliary_information info;
            Dictionary<string, object> oo = null;
            foreach (var zlModel in cards)
            {
                try
                {
                    // Cards with i_web_shop equal to 1 are not uploaded.
                    if (zlModel.i_web_shop == 1)
                    {
                        continue;
                    }
                    oo = new Dictionary<string, object>();
                    // Only the first matching record is used; pay and auxiliary records match on
                    // card number, staff on member number, using the number as it stands before
                    // any rewrite below.
                    cradpay=cardpay.FirstOrDefault(c=>c.v_card_no==zlModel.v_card_no);
                    staff = 市场员工.FirstOrDefault(c => c.v_mem_no == zlModel.v_no);
                    info = 附属资料.FirstOrDefault(c => c.v_card_no == zlModel.v_card_no);

                    // When a v_no repeats and differs from the card number, the card takes its
                    // card number as v_no, is logged and updated in storage, and the new number is
                    // recorded; a repeat that already equals its card number is uploaded
                    // unchanged. For example, two cards with v_no "A" and card numbers "A" and "B"
                    // end up as "A" and "B".
                    if (numbers.ContainsKey(zlModel.v_no))
                    {
                        if (zlModel.v_no != zlModel.v_card_no)
                        {
                            string s = string.Format("v_card_no:{0}v_no:{1}不符！", zlModel.v_no, zlModel.v_card_no);
                            ObleTra.Common.SystemLogger.InsertLoggerToSystem("顾客数据差异",s, 0);
                            zlModel.v_no = zlModel.v_card_no;
                            MemberProfileManager.Instance.UpdateMemDataNo(zlModel.pk, zlModel.v_no);
                            if (!numbers.ContainsKey(zlModel.v_no))
                            {
                                numbers.Add(zlModel.v_no, zlModel.v_no); 
                            }                                                    
                        }
                    }
                    else
                    {
                        numbers.Add(zlModel.v_no, zlModel.v_no);
                    }
                    // The gift items below are read with v_no after any rewrite above.
                    oo.Add("memberProfile", API.MemberManager.MemberData.APIAddMemberProfile.getBasicProfile(zlModel));
                    oo.Add("cardpay_record_list", API.MemberManager.MemberData.APIAddMemberProfile.getCardPay(cradpay));
                    oo.Add("marketStaff_list", API.MemberManager.MemberData.APIAddMemberProfile.getMarketStaff(staff));
                    oo.Add("subsidiaryData_list", API.MemberManager.MemberData.APIAddMemberProfile.getSubsidiaryData(info));
                    oo.Add("gift_item_list", getGiftItems(zlModel));
                    oo.Add("coupons_list", getCouponsItems(zlModel));
                    ol.Add(oo);
                }
                catch
                {
                    // A failure on one card is logged with its card number and only that card is
                    // omitted.
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIBatchUploadData), "顾客数据发送失败，v_no=" + zlModel.v_card_no);
                }
            }
            return ol.ToArray();
        }
        /// <summary>
        /// 获取优惠券列表数据
        /// </summary>
        /// <param name="zlModel">顾客对象</param>
        public static List<Dictionary<string, object>> getCouponsItems(mem_data zlModel)
        {
            List<Dictionary<string, object>> o = new List<Dictionary<string, object>>();
            if (zlModel == null)
            {
                return o;
            }
            // Coupons are looked up by card number; a null member yields an empty list.
            List<mem_discount_coupon> olist = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(zlModel.v_card_no);
            if (olist == null || olist.Count == 0)
            {
                return o;
            }
            // The cashier-way list is reloaded on every call, so once per member when called from
            // getMemberProfile.
            List<base_cashier_way> cashierList = CashierWayManager.Instance.GetAllCouponsModelList();
            if (cashierList == null || cashierList.Count == 0)
            {
                return o;
            }
            Dictionary<string, object> oo = null;
            foreach (var item in olist)
            {
                oo = new Dictionary<string, object>();
                // A coupon with no matching cashier way is skipped.
                base_cashier_way cashier = cashierList.FirstOrDefault(c=>c.pk==item.i_discount_coupon_pk);
                if (cashier == null)
                {
                    continue;
                }

                oo.Add("v_no", cashier.v_no);
                oo.Add("v_payment_way", cashier.v_payment_way);
                // The coupon amount must be set and is written with two decimals.
                oo.Add("v_amount", item.f_amount.Value.ToString("0.00"));
                o.Add(oo);
            }
            return o;
        }

        /// <summary>
        /// 获取赠送项目列表
        /// </summary>
        /// <param name="zlModel">顾客对象</param>
        public static List<Dictionary<string,object>> getGiftItems(mem_data zlModel)
        {
            List<Dictionary<string, object>> o = new List<Dictionary<string, object>>();
            if (zlModel == null)
            {
                return o;
            }
            // Gift items are looked up by member number, not card number.
            List<mem_items_time_data> omlist = MemberProfileManager.Instance.GetMemModelListItemsTimeData(zlModel.v_no);
            if(omlist==null || omlist.Count == 0)
            {
                return o;
            }
            Dictionary<string, object> oo = null;
            foreach (var item in omlist)
            {
                oo = new Dictionary<string, object>();
                oo.Add("i_type", item.i_type);
                oo.Add("v_goods_no", item.v_good_no);
                oo.Add("v_goods_name", item.v_good_name);
                // The unit is always sent empty.
                oo.Add("v_goods_unit", "");
                // The total count is sent as stored, without string formatting.
                oo.Add("v_amount", item.i_total_time);
                // The price must be set and uses the default ToString format, not "0.00" like the
                // other amounts.
                oo.Add("f_sale_amount",item.f_price.Value.ToString());
                o.Add(oo);
            }                
            return o;
        }
    }
}

/*
 * Turns one upload record into a JSON request that pushes a local member type to a remote HTTP
 * API, then writes the version the server returns back onto that member type. AddMemberType is the
 * entry point. It wraps the record in an HttpRequestParam, and BuildJsonParam finds the member
 * type by the record's v_info and calls a chain of Build* helpers; each returns a dictionary or a
 * list of dictionaries for one part of the payload. SendRequest posts the JSON, and on a reply
 * whose result is "1", UpdateMemberTypeVersion stores the returned version and upload flag. When
 * no member type is found, the record's pk goes to DeleteWebSjscjl instead of being sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.MemberManager.MemberType
{
  /// <summary>
  /// Declares no fields; each call builds its own HttpRequestParam, so calls share only the
  /// singleton managers they query.
  /// </summary>
  public class APIAddMemberType
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddMemberType(web_sjscjl jlModel)
    {
      // A null record is ignored: nothing is sent and nothing is passed to DeleteWebSjscjl.
      if (jlModel == null)
        return;
      // The same HttpRequestParam first carries the record into BuildJsonParam and then carries
      // the JSON into SendRequest, so jlModel must be set before the build.
      HttpRequestParam requestParam = new HttpRequestParam();
      requestParam.jlModel = jlModel;
      requestParam.jsonParam = APIAddMemberType.BuildJsonParam(requestParam);
      // A null payload means BuildJsonParam found no record or no member type for v_info; the
      // record is then passed to DeleteWebSjscjl rather than kept. Once a request is sent, this
      // method leaves the record alone whatever the reply.
      if (requestParam.jsonParam != null)
        APIAddMemberType.SendRequest(requestParam);
      else
        WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void SendRequest(object o)
    {
      // The parameter is typed object but cast to HttpRequestParam here and below; passing any
      // other type throws InvalidCastException.
      string jsonParam = ((HttpRequestParam) o).jsonParam;
      string url = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/addMemberType";
      // Logs the URL and the full JSON payload before the post, and the raw reply after it, both
      // at debug level.
      LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "EvsaNo addMemberType 同步开始,addMemberType url=" + url + " HttpRequestParam =" + jsonParam);
      // The whole param object is posted, not only jsonParam; the JSON logged above is the one
      // stored on that object.
      string replyJson = HttpRequestManager.HttpPostRequest((HttpRequestParam) o, url);
      LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "EvsaNo addMemberType 同步开始,addMemberType url=" + url + " 返回结果:" + replyJson);
      // The reply is read twice: here it is parsed into a dictionary to test it, and below it goes
      // as raw text to parseResponseData.
      Dictionary<string, object> reply = JsonHelper.FromJson<Dictionary<string, object>>(replyJson);
      // An unparsable or empty reply ends the call with no failure log beyond the debug line above
      // and no version update.
      if (reply == null || reply.Count == 0)
        return;
      // parseResponseData receives the raw reply and the same param before the result code is
      // checked, so it also runs for failed replies.
      WebSystemManager.Instance.parseResponseData(replyJson, (HttpRequestParam) o);
      string result = WebSystemManager.getDicValue(reply, "result");
      // Only the exact string "1" counts as success; any other value falls through to the failure
      // log.
      if (result == "1")
      {
        // The user field is passed on as text and read as the JSON of a VersionParam.
        APIAddMemberType.UpdateMemberTypeVersion(WebSystemManager.getDicValue(reply, "user"));
        return;
      }
      // On failure only a debug line with result and msg is written, and the local member type
      // keeps its old version and upload flag.
      string dicValue = WebSystemManager.getDicValue(reply, "msg");
      LogHelper.WriteDebugLog(MethodBase.GetCurrentMethod().DeclaringType, "失败 result:" + result + " resultMsg" + dicValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void UpdateMemberTypeVersion(object o)
    {
      // The value must be a string, or the cast throws. A null result from FromJson ends the
      // update with no change.
      VersionParam versionParam = JsonHelper.FromJson<VersionParam>((string) o);
      if (versionParam == null)
        return;
      // The member type is fetched again by the no the server returns, not by the object that was
      // sent, so a reply naming an unknown no changes nothing.
      mem_type memModel1 = MemberProfileManager.Instance.getLxModel(versionParam.no);
      if (memModel1 == null)
        return;
      // version arrives as text and is converted by ConvertStringToInt; for example "7" stores 7.
      memModel1.i_version = new int?(DataExtensions.ConvertStringToInt(versionParam.version));
      // Sets i_web_upload to 1 together with the version; lxUpdate then saves both to the local
      // member type.
      memModel1.i_web_upload = new int?(1);
      MemberProfileManager.Instance.lxUpdate(memModel1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string BuildJsonParam(object o)
    {
      // Returns null for a missing param or record, and AddMemberType reads null as nothing to
      // send.
      if (o == null || ((HttpRequestParam) o).jlModel == null)
        return null;
      // The record's v_info is the key used to fetch the member type that every sub-builder below
      // reads.
      mem_type lxModel = MemberProfileManager.Instance.getLxModel(((HttpRequestParam) o).jlModel.v_info);
      if (lxModel == null)
        return null;
      // The top level holds the operator pk and name from the record, two codes from
      // WebSystemManager, and one entry per sub-builder. The key web_sjscjl here holds the
      // dictionary from BuildIntegrationRule.
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("gui", ((HttpRequestParam) o).jlModel.i_operator_pk);
      dictionary.Add("v_operator_name", ((HttpRequestParam) o).jlModel.v_operator_name);
      dictionary.Add("v_store_no", WebSystemManager.Instance.getScode());
      dictionary.Add("jsRen", WebSystemManager.Instance.getCcode());
      dictionary.Add("upload1", BuildMemberTypeInfo(lxModel));
      dictionary.Add("web_sjscjl", BuildIntegrationRule(lxModel));
      dictionary.Add("glRenGZRule", BuildGivenRules(lxModel));
      dictionary.Add("mem_gift_item_rule_list", BuildGiftItemRules(lxModel));
      dictionary.Add("gzzsRule", BuildDiscountCouponRules(lxModel));
      // Every sub-builder runs before serialization. An exception in any of them escapes
      // BuildJsonParam and AddMemberType, so no request is sent and the record is not passed to
      // DeleteWebSjscjl.
      return JsonHelper.ToJson(dictionary);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Dictionary<string, object> BuildMemberTypeInfo(object o)
    {
            // Every other .Value in this method assumes the nullable column is set. A null money,
            // rate or time makes .Value throw before anything is sent.
            sale_discount_package faLBmodel = ((mem_type)o).i_zkfa_pk.HasValue ? MarketingProgramManager.Instance.getFaLBModel(((mem_type)o).i_zkfa_pk.Value) : (sale_discount_package)null;
            // Amounts and rates are sent as strings formatted "0.00" under the current culture, so
            // 12.5 becomes "12.50". Integer and code columns are added as their raw values.
            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                {
                    "no",
                    ((mem_type)o).v_no
                },
                {
                    "name",
                    ((mem_type)o).v_name
                },
                {
                    "i_card_type",
                    ((mem_type)o).i_card_type
                },
                {
                    "i_kind",
                    ((mem_type)o).i_kind
                },
                {
                    "f_card_money",
                    ((mem_type)o).f_card_money.Value.ToString("0.00")
                },
                {
                    "i_zs_type",
                    ((mem_type)o).i_zs_type
                },
                {
                    "f_zs_rate",
                    ((mem_type)o).f_zs_rate.Value.ToString("0.00")
                },
                {
                    "f_zs_money",
                    ((mem_type)o).f_zs_money.Value.ToString("0.00")
                },
                {
                    "f_sk_rate",
                    ((mem_type)o).f_sk_rate.Value.ToString("0.00")
                },
                {
                    "i_youhui_type",
                    ((mem_type)o).i_youhui_type
                },
                {
                    "i_hy_price_type",
                    ((mem_type)o).i_hy_price_type
                },
                {
                    "i_guding_zhekou",
                    ((mem_type)o).i_guding_zhekou
                }
            };
      // With no discount package pk, or no package found for it, v_zkfa_no is sent as an empty
      // string rather than left out.
      if (faLBmodel == null)
        dictionary.Add("v_zkfa_no", "");
      else
        dictionary.Add("v_zkfa_no", faLBmodel.v_no);
      dictionary.Add("i_time_counts", ((mem_type)o).i_time_counts);
      // Start and end times become numbers through DateTimeToLongTimeStamp, the same conversion
      // used for every timestamp in the payload.
      dictionary.Add("t_start_time", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_start_time.Value));
      dictionary.Add("t_end_time", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_end_time.Value));
      dictionary.Add("i_day_counts", ((mem_type)o).i_day_counts);
      dictionary.Add("f_money", ((mem_type)o).f_money.Value.ToString("0.00"));
      dictionary.Add("i_first_cons_limit", ((mem_type)o).i_first_cons_limit);
      // The key i_cslxf_money carries f_first_cons_limit_value formatted as money;
      // i_first_cons_limit goes separately above.
      dictionary.Add("i_cslxf_money", ((mem_type)o).f_first_cons_limit_value.Value.ToString("0.00"));
      dictionary.Add("i_balance_deficiency_hint", ((mem_type)o).i_balance_deficiency_hint);
      dictionary.Add("i_balance_no_slot_card", ((mem_type)o).i_balance_no_slot_card);
      dictionary.Add("i_qk_flag", ((mem_type)o).i_qk_flag);
      dictionary.Add("i_balance_no_discount", ((mem_type)o).i_balance_no_discount);
      dictionary.Add("i_xzfs", ((mem_type)o).i_xzfs);
      dictionary.Add("i_xzlx", ((mem_type)o).i_xzlx);
      // Three parallel time slots each send a flag, a two-decimal value, a start timestamp and an
      // end timestamp under keys numbered 1 to 3.
      dictionary.Add("i_time1", ((mem_type)o).i_time1);
      dictionary.Add("i_time2", ((mem_type)o).i_time2);
      dictionary.Add("i_time3", ((mem_type)o).i_time3);
      dictionary.Add("f_time1_value", ((mem_type)o).f_time1_value.Value.ToString("0.00"));
      dictionary.Add("f_time2_value", ((mem_type)o).f_time2_value.Value.ToString("0.00"));
      dictionary.Add("f_time3_value", ((mem_type)o).f_time3_value.Value.ToString("0.00"));
      dictionary.Add("t_time1_start", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_time1_start.Value));
      dictionary.Add("t_time2_start", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_time2_start.Value));
      dictionary.Add("t_time3_start", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_time3_start.Value));
      dictionary.Add("t_time1_end", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_time1_end.Value));
      dictionary.Add("t_time2_end", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_time2_end.Value));
      dictionary.Add("t_time3_end", HttpRequestManager.DateTimeToLongTimeStamp(((mem_type)o).t_time3_end.Value));
      dictionary.Add("i_sk_type", ((mem_type)o).i_sk_type);
      // v_boss_yuangong_ids is sent as the integer 0 and is not read from the model.
      dictionary.Add("v_boss_yuangong_ids", 0);
      dictionary.Add("f_day_money", ((mem_type)o).f_day_money.Value.ToString("0.00"));
      // deptids is a one-item list holding the same store code that getScode also supplies for
      // v_store_no.
      List<string> stringList = new List<string>();
      stringList.Add(ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
      dictionary.Add("deptids", stringList);
      return dictionary;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Dictionary<string, object> BuildIntegrationRule(object o)
    {
      // Returns an empty dictionary, not null, when the type has no rule, so web_sjscjl still gets
      // a value in the payload.
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      mem_integration_rule ruleModel = MemberProfileManager.Instance.getLxJfgzModel(((mem_type) o).v_no);
      if (ruleModel == null)
        return dictionary;
        // Mixes fields of the member type (i_integral_kind, f_jf_zcz, i_jfqz, i_zdzye) with fields
        // of the rule fetched by the type's v_no.
        dictionary.Add("i_kind", ((mem_type) o).i_integral_kind);
            dictionary.Add("f_xiaofei_money", ruleModel.f_xiaofei_money.Value.ToString("0.00"));
            dictionary.Add("f_jifei_value", ruleModel.f_jifei_value.Value.ToString("0.00"));
            dictionary.Add("f_jf_zcz", ((mem_type) o).f_jf_zcz.Value.ToString("0.00"));
            dictionary.Add("i_tjcp_flag", ruleModel.i_tjcp_flag);
            dictionary.Add("i_hyxf_bjf", ruleModel.i_hyxf_bjf);
            dictionary.Add("i_jfqz", ((mem_type) o).i_jfqz);
            dictionary.Add("i_zdzye", ((mem_type) o).i_zdzye);
            // The birthday, month, week, time and date groups each send their own fields from the
            // rule; the time and date groups also send start and end timestamps.
            dictionary.Add("i_birthday_day", ruleModel.i_birthday_day);
            dictionary.Add("i_birthday_day_jf", ruleModel.i_birthday_day_jf);
            dictionary.Add("i_birthday_month", ruleModel.i_birthday_month);
            dictionary.Add("i_birthday_month_jf", ruleModel.i_birthday_month_jf);
            dictionary.Add("i_month", ruleModel.i_month);
            dictionary.Add("i_month_day", ruleModel.i_month_day);
            dictionary.Add("i_month_day_jf", ruleModel.i_month_day_jf);
            dictionary.Add("i_week", ruleModel.i_week);
            dictionary.Add("i_week_day", ruleModel.i_week_day);
            dictionary.Add("i_week_day_jf", ruleModel.i_week_day_jf);
            dictionary.Add("i_time", ruleModel.i_time);
            dictionary.Add("t_start_time", HttpRequestManager.DateTimeToLongTimeStamp(ruleModel.t_start_time.Value));
            dictionary.Add("t_end_time", HttpRequestManager.DateTimeToLongTimeStamp(ruleModel.t_end_time.Value));
            dictionary.Add("i_time_jf", ruleModel.i_time_jf);
            dictionary.Add("i_date", ruleModel.i_date);
            dictionary.Add("t_start_date", HttpRequestManager.DateTimeToLongTimeStamp(ruleModel.t_start_date.Value));
            dictionary.Add("t_end_date", HttpRequestManager.DateTimeToLongTimeStamp(ruleModel.t_end_date.Value));
            dictionary.Add("i_date_jf", ruleModel.i_date_jf);
            // The per-goods-type list is nested under the key i_good_type, and its entries are
            // fetched again by the member type's v_no.
            dictionary.Add("i_good_type", BuildGoodTypeIntegrationRules(o));
            return dictionary;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static List<Dictionary<string, object>> BuildGoodTypeIntegrationRules(object o)
    {
            List<Dictionary<string, object>> dictionaryList = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictionary = null;
            // A null or empty list yields an empty list; otherwise each rule becomes one
            // dictionary, in the order the manager returns them.
            List<mem_goodtype_integration_rule> lxCplbgzModelList = MemberProfileManager.Instance.getAllLxCplbgzModelList(((mem_type)o).v_no);
            if (lxCplbgzModelList != null && lxCplbgzModelList.Count > 0)
            {
                foreach (mem_goodtype_integration_rule integrationRuleModel in lxCplbgzModelList)
                {
                    dictionary = new Dictionary<string, object>();
                    // Keys are renamed on the way out: i_type goes as i_goodtype and v_cpdl_no as
                    // v_goodtype_no.
                    dictionary.Add("i_goodtype", integrationRuleModel.i_type);
                    dictionary.Add("v_goodtype_no", integrationRuleModel.v_cpdl_no);
                    dictionary.Add("f_xiaofei_money", integrationRuleModel.f_xiaofei_money.Value.ToString("0.00"));
                    dictionary.Add("f_jifei_value", integrationRuleModel.f_jifei_value.Value.ToString("0.00"));
                    dictionaryList.Add(dictionary);
                }
            }
            return dictionaryList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static List<Dictionary<string, object>> BuildGivenRules(object o)
    {
            List<Dictionary<string, object>> dictionaryList = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictionary = null;
            // Rules are fetched by the member type's v_no; each becomes start money, send money,
            // end money and send rate as two-decimal strings.
            List<mem_given_rules> czzsgzModelList = MemberProfileManager.Instance.getLxCzzsgzModelList(((mem_type)o).v_no);
            if (czzsgzModelList != null && czzsgzModelList.Count > 0)
            {
                foreach (mem_given_rules memGivenRules in czzsgzModelList)
                {
                    dictionary = new Dictionary<string, object>();
                    dictionary.Add("f_start_money", memGivenRules.f_start_money.Value.ToString("0.00"));
                    dictionary.Add("f_send_money", memGivenRules.f_send_money.Value.ToString("0.00"));
                    dictionary.Add("f_end_money", memGivenRules.f_end_money.Value.ToString("0.00"));
                    dictionary.Add("f_send_rate", memGivenRules.f_send_rate.Value.ToString("0.00"));
                    dictionaryList.Add(dictionary);
                }
            }
            return dictionaryList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static List<Dictionary<string, object>> BuildGiftItemRules(object o)
    {
            List<Dictionary<string, object>> dictionaryList = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictionary = null;
            // Gift rules are fetched by the member type's v_no; each rule carries the store code,
            // its money range and its nested items.
            List<mem_gift_item_rule> givenRuleModelList = MemberProfileManager.Instance.giveRuleGetModelListbyMemNo(((mem_type)o).v_no);
            if (givenRuleModelList == null || givenRuleModelList.Count == 0)
                return dictionaryList;
            foreach (mem_gift_item_rule memGiftItemRule in givenRuleModelList)
            {
                dictionary = new Dictionary<string, object>();
                dictionary.Add("v_store_no", WebSystemManager.Instance.getScode());
                dictionary.Add("f_ks_money", memGiftItemRule.f_ks_money.Value.ToString("0.00"));
                dictionary.Add("f_js_money", memGiftItemRule.f_js_money.Value.ToString("0.00"));
                // Items are fetched per rule by the rule's pk, so each rule costs one further
                // lookup.
                dictionary.Add("mem_given_list", BuildGiftItems(memGiftItemRule.pk));
                dictionaryList.Add(dictionary);
            }
            return dictionaryList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static List<Dictionary<string, object>> BuildGiftItems(int o)
    {
            List<Dictionary<string, object>> dictionaryList = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictionary = null;
            // Returns an empty list, not null, when a rule has no items, so mem_given_list always
            // holds a list.
            List<mem_gift_item> itemModelListByRulePk = MemberProfileManager.Instance.getzspxModelListByRulePK(o);
            if (itemModelListByRulePk == null || itemModelListByRulePk.Count == 0)
                return dictionaryList;
            foreach (mem_gift_item memGiftItem in itemModelListByRulePk)
            {
                dictionary = new Dictionary<string, object>();
                dictionary.Add("i_good_type", memGiftItem.i_good_type);
                dictionary.Add("v_goods_no", memGiftItem.v_goods_no);
                dictionary.Add("f_total_money", memGiftItem.f_total_money.Value.ToString("0.00"));
                dictionary.Add("f_amount", memGiftItem.f_amount.Value.ToString("0.00"));
                dictionaryList.Add(dictionary);
            }
            return dictionaryList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static List<Dictionary<string, object>> BuildDiscountCouponRules(object o)
    {
      List<Dictionary<string, object>> rules = new List<Dictionary<string, object>>();
            // Coupon rules are looked up by the member type's pk, unlike the other builders, which
            // use v_no. The detail list is fetched without any key and matched to rules below.
            List<mem_type_discount_coupon> typeDiscountCouponList = MemberProfileManager.Instance.GetMemTypeDiscountCouponList(((mem_type)o).pk);
            List<mem_type_discount_coupon_detail> typeDiscountCouponDetailList = MemberProfileManager.Instance.GetMemDiscountCouponDetailList();
            // With no details or no coupon ways at all, no coupon rule is sent, even when the type
            // has coupon rules.
            if (typeDiscountCouponDetailList == null || typeDiscountCouponDetailList.Count == 0)
                return rules;
            List<base_cashier_way> allCouponsModelList = CashierWayManager.Instance.GetAllCouponsModelList();
            if (allCouponsModelList == null || allCouponsModelList.Count == 0)
                return rules;
            if (typeDiscountCouponList != null && typeDiscountCouponList.Count > 0)
            {
                foreach (mem_type_discount_coupon discountCoupon in typeDiscountCouponList)
                {
                    Dictionary<string, object> rule = new Dictionary<string, object>();
                    rule.Add("v_store_no", WebSystemManager.Instance.getScode());
                    rule.Add("f_start_money", discountCoupon.f_start_money.Value.ToString("0.00"));
                    rule.Add("f_end_money", discountCoupon.f_end_money.Value.ToString("0.00"));
                    // A detail belongs to this rule only when i_discount_coupon_rule_pk has a
                    // value equal to the rule's pk. For a null pk, GetValueOrDefault gives 0,
                    // which could equal a pk of 0, but HasValue is false, so the detail is
                    // excluded.
                    List<mem_type_discount_coupon_detail> list = typeDiscountCouponDetailList.Where<mem_type_discount_coupon_detail>((Func<mem_type_discount_coupon_detail, bool>)(detail =>
                    {
                        int? discountCouponRulePk = detail.i_discount_coupon_rule_pk;
                        int tpk = discountCoupon.pk;
                        return discountCouponRulePk.GetValueOrDefault() == tpk & discountCouponRulePk.HasValue;
                    })).ToList<mem_type_discount_coupon_detail>();

                    // Rules with no matching details are left out of the payload entirely.
                    if (list != null && list.Count != 0)
                    {
                        List<Dictionary<string, object>> couponEntries = new List<Dictionary<string, object>>();
                        foreach (mem_type_discount_coupon_detail discountCouponDetail in list)
                        {
                            Dictionary<string, object> couponEntry = new Dictionary<string, object>();
                            couponEntry.Add("f_amount", discountCouponDetail.f_amount.Value.ToString("0.00"));
                            // The coupon way is matched in the same null-excluding way on
                            // i_discount_coupon_pk; when several ways share that pk,
                            // FirstOrDefault takes the first.
                            base_cashier_way baseCashierWay = allCouponsModelList.FirstOrDefault<base_cashier_way>((Func<base_cashier_way, bool>)(
                                way =>
                                {
                                    int pk = way.pk;
                                    int? discountCouponPk = discountCouponDetail.i_discount_coupon_pk;
                                    return pk == discountCouponPk.GetValueOrDefault() & discountCouponPk.HasValue;
                                }));

                            // A detail whose coupon way is not found is dropped, so a rule can
                            // still be sent with an empty mem_coupon_list.
                            if (baseCashierWay != null)
                            {
                                couponEntry.Add("v_coupon_no", baseCashierWay.v_no);
                                couponEntries.Add(couponEntry);
                            }
                        }
                        rule.Add("mem_coupon_list", couponEntries);
                        rules.Add(rule);
                    }
                }
            }
      // Returns an empty list when nothing matched, and gzzsRule then carries that empty list.
      return rules;
    }
  }
}

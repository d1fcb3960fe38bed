/*
 * Turns stored commission rules, card-payment settings, third-party payment settings and packages
 * into upload records, one Dictionary<string, object> per source row, for the batch upload of
 * APIBatchUploadData. The methods share no state and need no call order, but each record also
 * carries the value of WebSystemManager.Instance.getScode(), read again for every row. The
 * commission method resolves each rule's target code from the staff or role list it is handed, and
 * drops rules whose target is not found. The third-party method picks the provider type from a
 * system parameter and writes a different key set per type. The package method hands each package
 * and its matching detail rows to BuildPackageContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common; //全局共用类
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>
    /// 上传数据集合类，返回的数据有一些特殊需求
    /// </summary>
    public partial class APIBatchUploadData
    {
        #region 创立者分成资料上传
        /// <summary>
        /// 会员提成比例
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="commissionList"></param>
        /// <param name="staffList"></param>
        /// <param name="dutyList"></param>
        /// <returns></returns>
        private static List<Dictionary<string, object>> GetMemberCommissionUploadData(object parameter, List<emp_member_commission> commissionList, List<emp_staff_info> staffList, List<base_duty_info> dutyList)
        {
            // Null inputs become empty lists, so a null commissionList returns an empty result,
            // and a null staffList or dutyList makes every rule of that kind fail its lookup and
            // be skipped.
            if (commissionList == null) { commissionList = new List<emp_member_commission>(); }
            if (staffList == null) { staffList = new List<emp_staff_info>(); }
            if (dutyList == null) { dutyList = new List<base_duty_info>(); }

            // Both are overwritten for every rule, so a value from an earlier row never carries
            // into a later one.
            emp_staff_info staff = null;
            base_duty_info duty = null;

            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            Dictionary<string, object> item = new Dictionary<string, object>();
            foreach (var commission in commissionList)
            {
                // A new dictionary per row is needed because result keeps references; reusing one
                // would make every entry the same object, and the second row's first Add would
                // throw on a duplicate key.
                item = new Dictionary<string, object>();
                // These first keys are written before the target lookup, so a rule whose staff or
                // role is missing leaves a half-filled dictionary that is simply dropped by the
                // continue.
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(39862), commission.pk);
                // getScode is called once per row, so every record in one call carries whatever it
                // returns at that moment.
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14870), WebSystemManager.Instance.getScode());
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14918), commission.i_type);
                // i_type 0 looks up i_staff_pk among staff. Every other value, not only 1, looks
                // it up among roles, so a new type value is matched against dutyList.
                if (commission.i_type == 0)
                {
                    // FirstOrDefault takes the first staff entry whose pk matches, so duplicate
                    // pks in staffList resolve to the earlier one.
                    staff = staffList.FirstOrDefault(o1 => o1.pk == commission.i_staff_pk);
                    // Rules pointing at an unknown staff pk produce no record at all rather than
                    // one with an empty code.
                    if (staff == null) continue;
                    item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(39686), staff.v_no);
                }
                else
                {
                    duty = dutyList.FirstOrDefault(o1 => o1.pk == commission.i_staff_pk);
                    if (duty == null) continue;
                    // The role code is stored under the same key as the staff code, so a consumer
                    // reads one code field and tells the two apart by the i_type value already
                    // added.
                    item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(39686), duty.v_no);
                }
                // All six amounts are read through .Value, so each nullable field must be set on
                // every rule or an InvalidOperationException stops the whole method; they all
                // share one format string.
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(74124), commission.f_bktc_money.Value.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(74146), commission.f_bktc_rate.Value.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(74166), commission.f_cztc_money.Value.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(74188), commission.f_cztc_rate.Value.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(54876), commission.f_start_money.Value.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(54922), commission.f_end_money.Value.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                // The operator id and name go under the same two keys that the payment-setting
                // methods below also use.
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7358), commission.i_operater_pk);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7386), commission.v_operater);
                // Only rules whose staff or role was found reach this point, so result.Count can
                // be smaller than commissionList.Count.
                result.Add(item);
            }
            return result;
        }
        #endregion

        #region 银联配置数据上传
        /// <summary>
        /// 银联配置数据上传
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="settingList"></param>
        /// <returns></returns>
        private static List<Dictionary<string, object>> GetUnionPaySettingUploadData(object parameter, List<zenraren_pay_basic_setting> settingList)
        {
            // A null list is replaced with an empty one, so the loop runs zero times and an empty
            // result is returned.
            if (settingList == null || settingList.Count == 0) { settingList = new List<zenraren_pay_basic_setting>(); }
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            Dictionary<string, object> item = new Dictionary<string, object>();

            foreach (var hdnord in settingList)
            {
                // Fresh per row for the same reason as in the commission method: result holds
                // references and Add would reject repeated keys.
                item = new Dictionary<string, object>();
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7358), hdnord.i_operator_pk);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7386), hdnord.v_operator_name);
                // Each card-payment record gets eight keys in all, with no filtering, so every
                // setting row becomes exactly one record.
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14870), WebSystemManager.Instance.getScode());
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), hdnord.v_merchant_no);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), hdnord.v_terminal_id);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42814), hdnord.v_lp_no);
                // The row's pk goes under the same key that the commission records use for their
                // pk.
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(39862), hdnord.pk);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42826), hdnord.v_mac);

                result.Add(item);
            }
            return result;
        }
        #endregion

        #region 第三方支付参数设置相关上传
        /// <summary>
        /// 第三方支付参数设置相关上传
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static List<Dictionary<string, object>> GetOtherPaySettingUploadData(object parameter)
        {
            // The provider type is read from a system parameter as a string and turned into an
            // int, and that one value then drives both the row query and the switch below.
            String OPAY_SET = SystemParameterSettingManager.Instance.xtszGetModelValue(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(20488), bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(11042));
            int payType = DataExtensions.ConvertStringToInt(OPAY_SET); ;
            Dictionary<string, object> item = null;
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            // Only rows for the configured type are fetched, so every row in this loop shares the
            // same payType.
            List<zenraren_pay_other> payOtherList = ZENRARENPaymentManager.Instance.getOtherModel(payType);
            // A null from the manager gives an empty result; an empty list gives the same result
            // through the loop.
            if (payOtherList == null)
            {
                return result;
            }
            foreach (var payOther in payOtherList)
            {
                item = new Dictionary<string, object>();
                // These five keys are common to every provider; keys added in a case must differ
                // from them and from each other, since Dictionary.Add throws ArgumentException on
                // a duplicate.
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7358), payOther.i_operator_pk);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7386), payOther.v_operator_name);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14870), WebSystemManager.Instance.getScode());
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42886), payType);
                item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42826), payOther.v_mac);
                // The flag starts true and only the default branch clears it, so any listed type
                // keeps the record.
                bool isSupported = true;
                // The same stored field lands under different keys per provider: v_code goes under
                // the key passed 42766 for types 3 and 14, 42926 for 4, 7, 8, 9 and 16, 42790 for
                // 11, 13, 15, 18, 20, 21 and 26, and 66 for 23.
                switch (payType)
                {
                    case 3://易生
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_terminal_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(66), payOther.v_udid);
                        // Key 42902 carries v_terminal_key here and for type 14, v_key for types
                        // 8, 9, 10, 13, 16 and 22, and v_private_key for the remaining types that
                        // set it.
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_terminal_key);
                        break;
                    case 8://图普科技
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42926), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_terminal_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_key);
                        break;
                    case 10://康民
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_terminal_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_key);
                        break;
                    case 4://融宝
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_terminal_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42926), payOther.v_code);
                        break;
                    case 12://银联商务
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_terminal_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42926), payOther.v_code);
                        // Types 11, 12, 17, 18, 19, 20, 21, 24 and 26 all put the public key under
                        // 42948, which other types fill with v_terminal_key.
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42970), payOther.v_udid);
                        break;
                    // Type 7 sends only the code and merchant number besides the common keys, the
                    // smallest set of all the listed types.
                    case 7://易生通道零费率扫码
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42926), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        break;
                    case 9://好程付贷记卡
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42926), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42992), payOther.v_app_id);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_key);
                        break;
                    case 11://优畅行
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(66), payOther.v_app_id);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42970), payOther.v_udid);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        break;
                    case 14://VIVO闪付
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_terminal_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_terminal_key);
                        break;
                    case 15://乐刷
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_code);
                        break;
                    case 16://ule
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42926), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_key);
                        break;
                    case 13://卡卡付
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_key);
                        break;
                    case 18://金益通
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42970), payOther.v_udid);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        break;
                    // Types 17 and 19 write the same four keys from the same four fields, so a
                    // change to one should be checked against the other.
                    case 17://平安付
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(43014), payOther.v_udid);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        break;
                    case 19://金益通三代  
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(43014), payOther.v_udid);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        break;
                    case 20://易联付
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42970), payOther.v_udid);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42992), payOther.v_app_id);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        break;
                    case 21://小白盒聚合
                        // Here v_app_id goes under key 42970, which types 11, 12, 18, 20 and 26
                        // fill with v_udid; type 26 puts v_app_id under the same key.
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42970), payOther.v_app_id);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        break;
                    case 23://天易收款
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_app_id);
                        // Type 23 sends v_code under key 66 and v_terminal_no under 42992, keys
                        // that other types fill with v_udid or v_app_id.
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(66), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42992), payOther.v_terminal_no);
                        break;
                    case 25://和融通
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_app_id);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        break;
                    case 22://图博科技新版
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_terminal_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        break;
                    // Type 24 writes the same three keys as type 25 from the same fields, plus the
                    // public key under 42948.
                    case 24:
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_app_id);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        break;
                    case 26://合利宝
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42790), payOther.v_code);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42902), payOther.v_private_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42766), payOther.v_merchant_no);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42948), payOther.v_public_key);
                        item.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(42970), payOther.v_app_id);
                        break;
                    // An unlisted type, including any value the parameter conversion yields that
                    // matches no case, marks the record unsupported.
                    default: isSupported = false; break;
                }
                // Because payType is the same for every row, either all rows are kept or all are
                // dropped, and an unlisted type returns an empty list.
                if (!isSupported)
                {
                    continue;
                }
                // The record is added only after the switch, so a supported type always holds the
                // five common keys plus its own set.
                result.Add(item);
            }
            return result;
        }
        #endregion

        #region 商品上传相关
        /// <summary>
        /// 商品上传相关
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="packageList"></param>
        /// <param name="goodsTypeList"></param>
        /// <param name="goodsSubTypeList"></param>
        /// <returns></returns>
        private static Array GetPackageUploadData(object parameter, List<sale_package_data> packageList, List<base_goods_type> goodsTypeList, List<base_goods_type> goodsSubTypeList)
        {
            // The result is built as a list and returned as an array, so an empty or null
            // packageList gives a zero-length array.
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            // Returning early also skips the detail query below, so no detail rows are loaded when
            // there is nothing to upload.
            if (packageList == null || packageList.Count == 0)
            {
                return result.ToArray();
            }
            // All package detail rows are loaded once per call and filtered in memory for each
            // package, rather than queried per package.
            List<sale_package_detail> allDetails = MarketingProgramManager.Instance.GetPackageDetailModelList();
            foreach (var package in packageList)
            {
                // A package with no details still produces a record, and BuildPackageContent receives an
                // empty list for it.
                List<sale_package_detail> details = allDetails.Where(r => r.v_package_no == package.v_no).ToList();
                // The package record is built by BuildPackageContent, and the type and subtype lists are
                // passed to it unchanged.
                result.Add(BuildPackageContent(parameter, package, goodsTypeList, goodsSubTypeList, details));
            }
            // ToArray copies the list in package order, one entry per package, whether or not it
            // had details.
            return result.ToArray();
        }
        #endregion
    }
}

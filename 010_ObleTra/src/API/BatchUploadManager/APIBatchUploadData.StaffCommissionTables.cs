/*
 * Builds upload payloads from commission settings. Each method turns a list of commission records
 * into string-keyed dictionaries, one per record. It resolves the record's operator key to a staff
 * number or a duty number taken from the lists it is given, and it drops any record whose operator
 * has no match. Money and rate values are sent as strings with two decimals, and shop or company
 * codes are read from WebSystemManager.Instance for each entry. UploadAmountByPersonal returns a
 * List, while the two goods methods return an Array of the same dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObleTra.API.BatchUploadManager;
using GarviTro;
using ObleTra.EvsaNo;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>
    /// 批量上传数据
    /// </summary>
    public partial class APIBatchUploadData
    {
        #region 上传提点数据接口
        /// <summary>
        /// 上传提点数据接口
        /// </summary>
        private static List<Dictionary<String, Object>> UploadAmountByPersonal(List<emp_performance_commission> Emp_PerformanceCommissions, List<emp_staff_info> Emp_Staffs, List<base_duty_info> Base_Duties)
        {
            // Null inputs become empty lists, so the loop and the FirstOrDefault lookups never run
            // on null. A null commission list therefore yields an empty result instead of an
            // exception.
            List<Dictionary<String, Object>> dataList = new List<Dictionary<String, Object>>();
            if (Emp_PerformanceCommissions == null)
            {
                Emp_PerformanceCommissions = new List<emp_performance_commission>();
            }
            if (Emp_Staffs == null)
            {
                Emp_Staffs = new List<emp_staff_info>();
            }
            if (Base_Duties == null)
            {
                Base_Duties = new List<base_duty_info>();
            }

            // Both holders are shared across loop passes, but each branch assigns one before
            // testing it, so a match from an earlier record cannot leak into a later one.
            emp_staff_info tempStaff = null;
            base_duty_info tempDuty = null;
            foreach (emp_performance_commission itemEmp_PerformanceCommission in Emp_PerformanceCommissions)
            {
                Dictionary<String, Object> dataItem = new Dictionary<String, Object>();
                dataItem.Add("PK", itemEmp_PerformanceCommission.pk);
                // The shop code is fetched again for every record rather than once before the
                // loop.
                dataItem.Add("ShopCode", WebSystemManager.Instance.getScode());
                dataItem.Add("Type", itemEmp_PerformanceCommission.i_type);

                // An i_type of 0 means i_operater_pk is matched against staff pk values, and any
                // other value matches it against duty pk values. For example, i_type 1 with
                // i_operater_pk 7 looks for the duty whose pk is 7 and sends that duty's v_no.
                if (itemEmp_PerformanceCommission.i_type == 0)
                {
                    tempStaff = Emp_Staffs.FirstOrDefault(m => m.pk == itemEmp_PerformanceCommission.i_operater_pk);
                    if (tempStaff == null)
                    {
                        // The half-built dictionary is dropped here and never added. The output
                        // can hold fewer entries than the input, and only the PK field ties a sent
                        // entry back to its source row.
                        continue;
                    }
                    dataItem.Add("OperatorNo", tempStaff.v_no);
                }
                else
                {
                    tempDuty = Base_Duties.FirstOrDefault(m => m.pk == itemEmp_PerformanceCommission.i_operater_pk);
                    if (tempDuty == null)
                    {
                        continue;
                    }
                    dataItem.Add("OperatorNo", tempDuty.v_no);
                }

                dataItem.Add("TcTypeEnabled", itemEmp_PerformanceCommission.i_tc_type);
                // The amounts are read through .Value and formatted with "F2", which rounds to two
                // decimals, so 12.5 is sent as "12.50" and 3.456 as "3.46".
                dataItem.Add("TcMoney", itemEmp_PerformanceCommission.f_tc_money.Value.ToString("F2"));
                dataItem.Add("TcRatePercentage", itemEmp_PerformanceCommission.f_tc_rate.Value.ToString("F2"));

                // StartMoney and EndMoney are copied as they are, with no check that the start is
                // below the end.
                dataItem.Add("StartMoney", itemEmp_PerformanceCommission.f_start_money.Value.ToString("F2"));
                dataItem.Add("EndMoney", itemEmp_PerformanceCommission.f_end_money.Value.ToString("F2"));

                // The raw operator pk and name are sent alongside the resolved OperatorNo, so the
                // receiver gets both the key and the number.
                dataItem.Add("OperatorPk", itemEmp_PerformanceCommission.i_operater_pk);
                dataItem.Add("OperatorName", itemEmp_PerformanceCommission.v_operater);
                
                dataList.Add(dataItem);
            }

            // Returns the list itself, while the two goods methods below return arrays built from
            // their lists.
            return dataList;
        }
        #endregion
        #region 上传档口商品数据接口
        /// <summary>
        /// 上传档口商品数据接口
        /// </summary>
        private static Array UploadItemByWorkShop(List<emp_goods_push_money> Emp_GoodsPushMoneys, List<emp_staff_info> Emp_Staffs, List<base_duty_info> Base_Duties)
        {
            List<Dictionary<String, Object>> dataList = new List<Dictionary<String, Object>>();
            // A null goods list returns an empty array at once. This differs from
            // UploadAmountByPersonal, which swaps in an empty list and then runs its loop over
            // nothing.
            if (Emp_GoodsPushMoneys == null)
            {
                return dataList.ToArray();
            }

            if (Emp_Staffs == null)
            {
                Emp_Staffs = new List<emp_staff_info>();
            }
            if (Base_Duties == null)
            {
                Base_Duties = new List<base_duty_info>();
            }

            emp_staff_info tempStaff = null;
            base_duty_info tempDuty = null;

            // Every field is added before the operator lookup, so a record whose operator is
            // missing still does all of the formatting work before it is discarded.
            foreach (emp_goods_push_money itemEmp_GoodsPushMoney in Emp_GoodsPushMoneys)
            {
                Dictionary<String, Object> dataItem = new Dictionary<String, Object>();
                dataItem.Add("PK", itemEmp_GoodsPushMoney.pk);

                // The commission kinds each take three keys: Money, RatePercentage and
                // TypeEnabled. The Hk-prefixed keys repeat the same kinds from their own hk_
                // fields.
                dataItem.Add("AddBellMoney", itemEmp_GoodsPushMoney.f_addbell_money.Value.ToString("F2"));
                dataItem.Add("AddBellRatePercentage", itemEmp_GoodsPushMoney.f_addbell_rato.Value.ToString("F2"));
                dataItem.Add("AddBellTypeEnabled", itemEmp_GoodsPushMoney.i_addbell_type);
                dataItem.Add("CallMoney", itemEmp_GoodsPushMoney.f_call_money.Value.ToString("F2"));
                dataItem.Add("CallRatePercentage", itemEmp_GoodsPushMoney.f_call_rato.Value.ToString("F2"));
                dataItem.Add("CallTypeEnabled", itemEmp_GoodsPushMoney.i_call_type);
                dataItem.Add("CbqtcMoney", itemEmp_GoodsPushMoney.f_cbqtc_money.Value.ToString("F2"));
                dataItem.Add("CbqtcRatePercentage", itemEmp_GoodsPushMoney.f_cbqtc_rato.Value.ToString("F2"));
                dataItem.Add("CbqtcTypeEnabled", itemEmp_GoodsPushMoney.i_cbqtc_type);
                // Only this method sends CompanyCode. The other two send ShopCode or no code at
                // all.
                dataItem.Add("CompanyCode", WebSystemManager.Instance.getCcode());
                dataItem.Add("Enabled", itemEmp_GoodsPushMoney.i_enabled);
                dataItem.Add("FzdktcMoney", itemEmp_GoodsPushMoney.f_fzdktc_money.Value.ToString("F2"));
                dataItem.Add("FzdktcRatePercentage", itemEmp_GoodsPushMoney.f_fzdktc_rato.Value.ToString("F2"));
                dataItem.Add("FzdktcTypeEnabled", itemEmp_GoodsPushMoney.i_fzdktc_type);
                dataItem.Add("HkAddBellMoney", itemEmp_GoodsPushMoney.f_hk_addbell_money.Value.ToString("F2"));
                dataItem.Add("HkAddBellRatePercentage", itemEmp_GoodsPushMoney.f_hk_addbell_rato.Value.ToString("F2"));
                dataItem.Add("HkAddBellTypeEnabled", itemEmp_GoodsPushMoney.i_hk_addbell_type);
                dataItem.Add("HkCallMoney", itemEmp_GoodsPushMoney.f_hk_call_money.Value.ToString("F2"));
                dataItem.Add("HkCallRatePercentage", itemEmp_GoodsPushMoney.f_hk_call_rato.Value.ToString("F2"));
                dataItem.Add("HkCallTypeEnabled", itemEmp_GoodsPushMoney.i_hk_call_type);
                dataItem.Add("HkCbqtcMoney", itemEmp_GoodsPushMoney.f_hk_cbqtc_money.Value.ToString("F2"));
                dataItem.Add("HkCbqtcRatePercentage", itemEmp_GoodsPushMoney.f_hk_cbqtc_rato.Value.ToString("F2"));
                dataItem.Add("HkCbqtcTypeEnabled", itemEmp_GoodsPushMoney.i_hk_cbqtc_type);
                dataItem.Add("HkFzdktcMoney", itemEmp_GoodsPushMoney.f_hk_fzdktc_money.Value.ToString("F2"));
                dataItem.Add("HkFzdktcRatePercentage", itemEmp_GoodsPushMoney.f_hk_fzdktc_rato.Value.ToString("F2"));
                dataItem.Add("HkFzdktcTypeEnabled", itemEmp_GoodsPushMoney.i_hk_fzdktc_type);
                dataItem.Add("HkJbtcMoney", itemEmp_GoodsPushMoney.f_hk_jbtc_money.Value.ToString("F2"));
                dataItem.Add("HkJbtcRatePercentage", itemEmp_GoodsPushMoney.f_hk_jbtc_rato.Value.ToString("F2"));
                dataItem.Add("HkJbtcTypeEnabled", itemEmp_GoodsPushMoney.i_hk_jbtc_type);
                dataItem.Add("HkSelectMoney", itemEmp_GoodsPushMoney.f_hk_select_money.Value.ToString("F2"));
                dataItem.Add("HkSelectRatePercentage", itemEmp_GoodsPushMoney.f_hk_select_rato.Value.ToString("F2"));
                dataItem.Add("HkSelectTypeEnabled", itemEmp_GoodsPushMoney.i_hk_select_type);
                dataItem.Add("HkZdktcMoney", itemEmp_GoodsPushMoney.f_hk_zdktc_money.Value.ToString("F2"));
                dataItem.Add("HkZdktcRatePercentage", itemEmp_GoodsPushMoney.f_hk_zdktc_rato.Value.ToString("F2"));
                dataItem.Add("HkZdktcTypeEnabled", itemEmp_GoodsPushMoney.i_hk_zdktc_type);

                // Item identity and category are passed through without formatting, and null
                // strings stay null in the dictionary.
                dataItem.Add("ItemName", itemEmp_GoodsPushMoney.v_item_name);
                dataItem.Add("ItemNo", itemEmp_GoodsPushMoney.v_item_no);
                dataItem.Add("ItemShortCode", itemEmp_GoodsPushMoney.v_item_short_code);
                dataItem.Add("ItemType", itemEmp_GoodsPushMoney.i_item_type);

                dataItem.Add("JbtcMoney", itemEmp_GoodsPushMoney.f_jbtc_money.Value.ToString("F2"));
                dataItem.Add("JbtcRatePercentage", itemEmp_GoodsPushMoney.f_jbtc_rato.Value.ToString("F2"));
                dataItem.Add("JbtcTypeEnabled", itemEmp_GoodsPushMoney.i_jbtc_type);

                // i_model_type and i_model_pk play the same role here that i_type and
                // i_operater_pk play in UploadAmountByPersonal. A value of 0 selects a staff
                // lookup and any other value selects a duty lookup.
                if (itemEmp_GoodsPushMoney.i_model_type == 0)
                {
                    tempStaff = Emp_Staffs.FirstOrDefault(m => m.pk == itemEmp_GoodsPushMoney.i_model_pk);
                    if (tempStaff == null)
                    {
                        // Skipping here leaves out the whole row, including the fields already
                        // added to the dictionary.
                        continue;
                    }
                    dataItem.Add("OperatorNo", tempStaff.v_no);
                }
                else
                {
                    tempDuty = Base_Duties.FirstOrDefault(m => m.pk == itemEmp_GoodsPushMoney.i_model_pk);
                    if (tempDuty == null)
                    {
                        continue;
                    }
                    dataItem.Add("OperatorNo", tempDuty.v_no);
                }

                // OperatorType is sent so the receiver knows whether OperatorNo is a staff number
                // or a duty number.
                dataItem.Add("OperatorType", itemEmp_GoodsPushMoney.i_model_type);
                // ShopCode is added after the lookup, so rows that are skipped never call
                // getScode.
                dataItem.Add("ShopCode", WebSystemManager.Instance.getScode());
                dataItem.Add("SelectMoney", itemEmp_GoodsPushMoney.f_select_money.Value.ToString("F2"));
                dataItem.Add("SelectRatePercentage", itemEmp_GoodsPushMoney.f_select_rato.Value.ToString("F2"));
                dataItem.Add("SelectTypeEnabled", itemEmp_GoodsPushMoney.i_select_type);
                dataItem.Add("ZdktcMoney", itemEmp_GoodsPushMoney.f_zdktc_money.Value.ToString("F2"));
                dataItem.Add("ZdktcRatePercentage", itemEmp_GoodsPushMoney.f_zdktc_rato.Value.ToString("F2"));
                dataItem.Add("ZdktcTypeEnabled", itemEmp_GoodsPushMoney.i_zdktc_type);
                
                dataList.Add(dataItem);
            }
            // ToArray makes an array of dictionaries, but the declared return type is the untyped
            // Array, so callers see only an Array.
            return dataList.ToArray();
        }
        #endregion
        #region 上传个人商品提成数据接口
        /// <summary>
        /// 上传个人商品提成数据接口
        /// </summary>
        private static Array UploadItemByPersonal(List<emp_goods_push_money> Emp_GoodsPushMoneys, List<emp_staff_info> Emp_Staffs, List<base_duty_info> Base_Duties)
        {
            // Shares its null handling and operator resolution with UploadItemByWorkShop, but it
            // sends a much smaller entry with no shop or company code.
            List<Dictionary<String, Object>> dataList = new List<Dictionary<String, Object>>();
            if (Emp_GoodsPushMoneys == null)
            {
                return dataList.ToArray();
            }

            if (Emp_Staffs == null)
            {
                Emp_Staffs = new List<emp_staff_info>();
            }
            if (Base_Duties == null)
            {
                Base_Duties = new List<base_duty_info>();
            }

            emp_staff_info tempStaff = null;
            base_duty_info tempDuty = null;

            foreach (emp_goods_push_money itemEmp_GoodsPushMoney in Emp_GoodsPushMoneys)
            {
                Dictionary<String, Object> dataItem = new Dictionary<String, Object>();
                dataItem.Add("PK", itemEmp_GoodsPushMoney.pk);
                // OperatorType is added before the lookup, unlike the workshop method, but the
                // order does not matter because the dictionary is thrown away if the lookup fails.
                dataItem.Add("OperatorType", itemEmp_GoodsPushMoney.i_model_type);

                // A value of 0 resolves through staff and any other value through duties. A pk
                // missing from either list drops the row at the continue below.
                if (itemEmp_GoodsPushMoney.i_model_type == 0)
                {
                    tempStaff = Emp_Staffs.FirstOrDefault(m => m.pk == itemEmp_GoodsPushMoney.i_model_pk);
                    if (tempStaff == null)
                    {
                        continue;
                    }
                    dataItem.Add("OperatorNo", tempStaff.v_no);
                }
                else
                {
                    tempDuty = Base_Duties.FirstOrDefault(m => m.pk == itemEmp_GoodsPushMoney.i_model_pk);
                    if (tempDuty == null)
                    {
                        continue;
                    }
                    dataItem.Add("OperatorNo", tempDuty.v_no);
                }

                // Only Enabled and the item identity fields are carried over. The rest of the
                // commission kinds are not sent by this method.
                dataItem.Add("Enabled", itemEmp_GoodsPushMoney.i_enabled);
                dataItem.Add("ItemName", itemEmp_GoodsPushMoney.v_item_name);
                dataItem.Add("ItemNo", itemEmp_GoodsPushMoney.v_item_no);
                dataItem.Add("ItemShortCode", itemEmp_GoodsPushMoney.v_item_short_code);

                // The personal payload uses the fzdktc money, rate and type fields under generic
                // Tc keys. The rate key is "TcRate" here, not "TcRatePercentage" as in
                // UploadAmountByPersonal.
                dataItem.Add("TcMoney", itemEmp_GoodsPushMoney.f_fzdktc_money.Value.ToString("F2"));
                dataItem.Add("TcRate", itemEmp_GoodsPushMoney.f_fzdktc_rato.Value.ToString("F2"));
                dataItem.Add("TcTypeEnabled", itemEmp_GoodsPushMoney.i_fzdktc_type);

                dataList.Add(dataItem);
            }
            // Returns an empty array both when the input is null and when every row was skipped,
            // so callers cannot tell these two cases apart from the result.
            return dataList.ToArray();
        }
        #endregion
    }
}

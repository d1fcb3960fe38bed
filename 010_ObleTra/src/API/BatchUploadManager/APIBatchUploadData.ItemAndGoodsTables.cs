/*
 * Turns local item, goods-type and goods records into request payloads for a batch upload sync,
 * one string-keyed dictionary per record, and returns them as an `Array`. Every item and goods
 * entry is stamped with the operator's pk and name, read by casting `o` to `web_sjscjl`, and with
 * the code from `WebSystemManager.Instance.getScode()`; goods-type entries carry the same operator
 * keys. Foreign keys are resolved against the passed lookup lists: item units and roles, goods
 * types, units, suppliers and unit relations. Each pk becomes that record's `v_no` code, so the
 * receiver gets codes rather than local keys. An empty or missing input list, or a missing
 * required lookup list, yields a zero-length array rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using ObleTra.EvsaNo;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>  
        /// 获取添加项目信息到同步单中请求格式的数据  
        /// </summary>  
        /// <returns></returns>  
        private static Array getApiItemInfoListData(Object o, List<base_server_item_info> list, List<base_goods_unit> unitlist, List<base_server_work_role> rolelist)
        {
            // Collects one dictionary per emitted item; converting it with `ToArray` means callers
            // always get an array, possibly empty.
            List<Dictionary<string, Object>> retList = new List<Dictionary<string, Object>>();

            // 没有单位就不让添加  
            if (unitlist == null || unitlist.Count == 0)
            {
                // With no units at all, nothing is emitted, even though the per-item unit lookup
                // below is otherwise optional.
                return retList.ToArray();
            }

            // 如果没有值就直接返回  
            if (list != null && list.Count > 0)
            {
                // Unlike the goods method, no item is skipped here: every entry in `list` produces
                // exactly one dictionary.
                foreach (var item in list)
                {
                    Dictionary<string, Object> retItem = new Dictionary<string, Object>();

                    // 操作员  
                    retItem.Add("i_operator", ((web_sjscjl)o).i_operator_pk);
                    retItem.Add("v_operator_name", ((web_sjscjl)o).v_operator_name);
                    retItem.Add("v_scode", WebSystemManager.Instance.getScode());
                    // 项目编号  
                    retItem.Add("v_no", item.v_no);
                    retItem.Add("v_name", item.v_name);
                    retItem.Add("v_short_code", item.v_short_code);
                    retItem.Add("v_barcode", item.v_barcode);
                    retItem.Add("v_type_no", item.v_type_no);

                    // 计量单位  
                    base_goods_unit unit = unitlist.FirstOrDefault(s => s.pk == item.i_unit_pk);
                    if (unit != null)
                    {
                        retItem.Add("v_unit_no", unit.v_no);
                    }

                    // Prices are read through `.Value`, so these nullable fields must hold values
                    // or `InvalidOperationException` is thrown; the "0.00" format rounds to two
                    // decimals, e.g. 12.5 becomes "12.50" and 3.456 becomes "3.46".
                    retItem.Add("f_retail_price", item.f_retail_price.Value.ToString("0.00"));
                    retItem.Add("f_mem_price1", item.f_mem_price1.Value.ToString("0.00"));
                    retItem.Add("f_mem_price2", item.f_mem_price2.Value.ToString("0.00"));
                    retItem.Add("f_mem_price3", item.f_mem_price3.Value.ToString("0.00"));
                    retItem.Add("f_txy_tc_money", item.f_txy_tc_money.Value.ToString("0.00"));
                    retItem.Add("i_pxxh", item.i_pxxh);
                    retItem.Add("v_remark", item.v_remark);
                    retItem.Add("i_employee_amount", item.i_employee_amount);

                    // Both role keys appear only when the role list is non-empty and a role's pk
                    // equals `i_work_role`; otherwise the entry has neither key.
                    if (rolelist != null && rolelist.Count > 0)
                    {
                        // 设置角色  
                        base_server_work_role role = rolelist.FirstOrDefault(s => s.pk == item.i_work_role);
                        if (role != null)
                        {
                            retItem.Add("v_work_role_no", role.v_no);
                            retItem.Add("v_work_role_name", role.v_nmae);
                        }
                    }

                    retItem.Add("i_add_bell_duration", item.i_add_bell_duration);
                    retItem.Add("f_addbell_price", item.f_addbell_price.Value.ToString("0.00"));
                    retItem.Add("i_edit_price_sale", item.i_edit_price_sale);
                    retItem.Add("i_rebate_sale", item.i_rebate_sale);
                    retItem.Add("i_select_emp", item.i_select_emp);
                    // Here the flag is unwrapped with `.Value`, so a null throws; the goods method
                    // adds the same field as-is, so a null there is sent as a null value.
                    retItem.Add("i_txy_tc_modify", item.i_txy_tc_modify.Value);
                    retItem.Add("i_mem_zsmoney", item.i_mem_zsmoney);
                    retItem.Add("i_derate_tickets_flag", item.i_derate_tickets_flag);
                    retItem.Add("i_item_in_bells", item.i_item_in_bells);
                    retItem.Add("i_synchronous_bzq", item.i_synchronous_bzq);
                    retItem.Add("i_zdxf", item.i_zdxf);
                    retItem.Add("i_cost_premise", item.i_cost_premise);
                    retItem.Add("i_kq_dstx", item.i_kq_dstx);
                    retItem.Add("i_dstx_time", item.i_dstx_time);
                    retItem.Add("i_kq_yybb", item.i_kq_yybb);
                    retItem.Add("i_fzdktc_type", item.i_fzdktc_type);
                    retItem.Add("f_fzdktc_params", item.f_fzdktc_params.Value.ToString("0.00"));
                    retItem.Add("i_call_type", item.i_call_type);
                    retItem.Add("f_call_params", item.f_call_params.Value.ToString("0.00"));
                    retItem.Add("i_zdktc_type", item.i_zdktc_type);
                    retItem.Add("f_zdktc_params", item.f_zdktc_params.Value.ToString("0.00"));
                    retItem.Add("i_select_type", item.i_select_type);
                    retItem.Add("f_select_params", item.f_select_params.Value.ToString("0.00"));
                    retItem.Add("i_addbell_type", item.i_addbell_type);
                    retItem.Add("f_addbell_params", item.f_addbell_params.Value.ToString("0.00"));
                    retItem.Add("i_overtime_tc_type", item.i_overtime_tc_type);
                    retItem.Add("f_overtime_params", item.f_overtime_params.Value.ToString("0.00"));
                    retItem.Add("i_duration", item.i_duration);

                    // `Dictionary.Add` throws on a repeated key, so each key must be added only
                    // once per entry; adding a field twice would break every call.
                    retList.Add(retItem);
                }
            }

            return retList.ToArray();
        }


        /// <summary>  
        /// 获取添加项目类型信息到同步单中请求格式的数据  
        /// </summary>  
        /// <returns></returns>  
        private static Array getApiGoodsTypeInfoListData(Object o, List<base_goods_type> list)
        {
            // Goods types need no lookups, so each record in `list` maps to one dictionary, copied
            // field by field.
            List<Dictionary<string, Object>> retList = new List<Dictionary<string, Object>>();
            // 如果没有值就直接返回  
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    Dictionary<string, Object> retItem = new Dictionary<string, Object>();

                    // 操作员  
                    retItem.Add("i_operator", ((web_sjscjl)o).i_operator_pk);
                    retItem.Add("v_operator_name", ((web_sjscjl)o).v_operator_name);
                    retItem.Add("v_scode", WebSystemManager.Instance.getScode());
                    retItem.Add("v_no", item.v_no);
                    retItem.Add("v_name", item.v_name);
                    // The parent is sent as the stored code `v_parent_no`, not resolved through
                    // any list.
                    retItem.Add("v_parent_no", item.v_parent_no);
                    retItem.Add("i_sort_num", item.i_sort_num);
                    retItem.Add("i_support_mem_card", item.i_support_mem_card);
                    retItem.Add("i_small_items", item.i_small_items);

                    retList.Add(retItem);
                }
            }

            return retList.ToArray();
        }

        /// <summary>  
        /// 获取添加货物信息到同步单中请求格式的数据  
        /// </summary>  
        /// <returns></returns>  
        private static Array getApiGoodsInfoListData(Object o, List<base_goods_info> list, List<base_goods_type> typelist, List<base_goods_unit> unitlist, List<inv_supplier_info> supplierlist, List<base_goods_unit_relation> relationlist)
        {
            // Same array-of-dictionaries shape as the item payload, but goods need both a type and
            // a basic unit to be sent.
            List<Dictionary<string, Object>> retList = new List<Dictionary<string, Object>>();
            // 没有类别就不让添加  
            if (typelist == null || typelist.Count == 0)
            {
                // A missing type list or unit list returns an empty array before any goods are
                // read.
                return retList.ToArray();
            }

            // 没有单位就不让添加  
            if (unitlist == null || unitlist.Count == 0)
            {
                return retList.ToArray();
            }

            // 如果没有值就直接返回  
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    // 设置类别  
                    base_goods_type type = typelist.FirstOrDefault(s => s.pk == item.i_type_pk);
                    if (type == null)
                    {
                        continue;
                    }

                    //设置基础单位  
                    base_goods_unit basicUnit = unitlist.FirstOrDefault(s => s.pk == item.i_unit_pk);
                    if (basicUnit == null)
                    {
                        continue;
                    }

                    // 设置供应商  
                    inv_supplier_info supplier = supplierlist.FirstOrDefault(s => s.pk == item.i_supplier_pk);

                    // The entry is built only after both required lookups succeed, so a skipped
                    // record leaves no partial dictionary behind.
                    Dictionary<string, Object> retItem = new Dictionary<string, Object>();
                    retItem.Add("v_scode", WebSystemManager.Instance.getScode());
                    retItem.Add("v_no", item.v_no);
                    retItem.Add("v_name", item.v_name);

                    retItem.Add("v_type_no", type.v_no);
                    retItem.Add("v_short_code", item.v_short_code);
                    retItem.Add("v_unit_no", basicUnit.v_no);
                    retItem.Add("v_specis", item.v_specis);
                    retItem.Add("f_retail_price", item.f_retail_price.Value.ToString("0.00"));
                    retItem.Add("f_purchase_price", item.f_purchase_price.Value.ToString("0.00"));
                    retItem.Add("f_mem_price1", item.f_mem_price1.Value.ToString("0.00"));
                    retItem.Add("f_mem_price2", item.f_mem_price2.Value.ToString("0.00"));
                    retItem.Add("f_mem_price3", item.f_mem_price3.Value.ToString("0.00"));

                    // Goods always send a duration of 0; the item payload sends the record's own
                    // `i_duration`.
                    retItem.Add("i_duration", 0);
                    retItem.Add("v_barcode", item.v_barcode);

                    // 供应商  
                    if (supplier != null)
                    {
                        // Unlike the item unit key, `v_supplier_no` is always present, holding
                        // either the supplier's code or "".
                        retItem.Add("v_supplier_no", supplier.v_no);
                    }
                    else
                    {
                        retItem.Add("v_supplier_no", "");
                    }

                    retItem.Add("v_output_addr", item.v_output_addr);
                    retItem.Add("i_deal_style", item.i_deal_style);
                    retItem.Add("f_gross_profit", item.f_gross_profit.Value.ToString("0.00"));
                    retItem.Add("i_brokerage_style", item.i_brokerage_style);
                    retItem.Add("f_brokerage_params", item.f_brokerage_params.Value.ToString("0.00"));
                    retItem.Add("f_txy_tc_money", item.f_txy_tc_money.Value.ToString("0.00"));
                    retItem.Add("i_pxxh", item.i_pxxh);
                    retItem.Add("f_inventory_uplimit", item.f_inventory_uplimit.Value.ToString("0.00"));
                    retItem.Add("f_inventory_downlimit", item.f_inventory_downlimit.Value.ToString("0.00"));
                    retItem.Add("i_manage_inv", item.i_manage_inv);
                    retItem.Add("i_txy_tc_modify", item.i_txy_tc_modify);
                    retItem.Add("i_edit_price_sale", item.i_edit_price_sale);
                    retItem.Add("i_rebate_sale", item.i_rebate_sale);
                    retItem.Add("i_synchronous_bzq", item.i_synchronous_bzq);
                    retItem.Add("i_derate_tickets_flag", item.i_derate_tickets_flag);
                    retItem.Add("i_zdxf", item.i_zdxf);
                    retItem.Add("i_deactivate", item.i_deactivate);
                    retItem.Add("i_mem_zsmoney", item.i_mem_zsmoney);
                    // The operator fields come after the product fields here, but key order does
                    // not affect how the dictionary is read by key.
                    retItem.Add("i_operator", ((web_sjscjl)o).i_operator_pk);
                    retItem.Add("v_operator_name", ((web_sjscjl)o).v_operator_name);
                    retItem.Add("i_show_touch", item.i_show_touch);

                    // A fresh child list per goods record keeps each record's sub-units separate.
                    List<Dictionary<string, Object>> childlist = new List<Dictionary<string, object>>();

                    // 子单位  
                    List<base_goods_unit_relation> unitRelationList = relationlist.Where(s => s.i_info_pk == item.pk).ToList();
                    if (unitRelationList != null && unitRelationList.Count > 0)
                    {
                        foreach (var subItem in unitRelationList)
                        {
                            Dictionary<string, Object> childitem = new Dictionary<string, Object>();
                            childitem.Add("v_barcode", subItem.v_barcode);
                            childitem.Add("v_unit_name", subItem.v_unit_name);
                            // The conversion rate is also rounded to two decimals, so 12 is sent
                            // as "12.00" and 0.125 as "0.13".
                            childitem.Add("f_conversionrate", subItem.f_conversionrate.Value.ToString("0.00"));
                            childitem.Add("f_purchase_price", subItem.f_purchase_price.Value.ToString("0.00"));
                            childitem.Add("f_retail_price", subItem.f_retail_price.Value.ToString("0.00"));
                            childitem.Add("f_mem_price1", subItem.f_mem_price1.Value.ToString("0.00"));
                            childitem.Add("i_base", subItem.i_base);
                            childlist.Add(childitem);
                        }
                    }

                    // `v_sub_unit` is always set, as an empty array when the record has no
                    // relations, so the receiver can rely on the key existing.
                    retItem.Add("v_sub_unit", childlist.ToArray());
                    retList.Add(retItem);
                }
            }

            // The result holds only goods that passed both lookups, in input order.
            return retList.ToArray();
        }

    }
}

/*
 * Turns package and discount-package records into lists of string-keyed dictionaries for a batch
 * upload. BuildPackageArray loads every package detail once, picks out each package's details and
 * passes them to BuildPackageContent, which copies the package fields and a nested list of detail
 * entries. BuildDiscountArray does the same for discount packages but hands each one to
 * BatchDiscountPackageUploadData, defined elsewhere in this partial class. The dictionary keys
 * come from numbered lookups through tPUHD9NtKT, and the same lookup number always gives the same
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using GarviTro;
using ObleTra.EvsaNo;
using GarviTro.BLL.MarketingProgramManagement;
using System.Runtime.CompilerServices;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// Builds one package entry. Header fields come from the upload record and the package, and
        /// a nested detail list is stored under a single key at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> BuildPackageContent(object record, object package, List<base_goods_type> goodsTypes, List<base_goods_type> itemTypes, List<sale_package_detail> details)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each lookup number
            // used below must give a distinct string.
            Dictionary<string, object> content = new Dictionary<string, object>();
            // The group and store codes come from the WebSystemManager singleton, not from the
            // arguments, so every package in a batch carries the same pair.
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(23768), WebSystemManager.Instance.getCcode());//集团编码
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14870), WebSystemManager.Instance.getScode());//店编码
            // Because of the as-cast, a record that is not a web_sjscjl becomes null, and reading
            // its member then throws NullReferenceException.
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7358), (record as web_sjscjl).i_operator_pk);//操作人用户主键
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7386), (record as web_sjscjl).v_operator_name);//操作员姓名
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(6828), (package as sale_package_data).v_no);//编码
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(6836), (package as sale_package_data).v_name);//名称
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49822), (package as sale_package_data).v_shortcodes);//套餐编码
            // Every price and the integral number go through the same lookup-14946 format string
            // and are sent as text, while flags and counts stay as raw values.
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49846), (package as sale_package_data).f_price.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));//零售价格
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49860), (package as sale_package_data).f_mem_price.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));//会员价格
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(37228), (package as sale_package_data).f_mem_price2.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));//会员价格2
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(37250), (package as sale_package_data).f_mem_price3.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));//会员价格3
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49880), (package as sale_package_data).f_cost_price.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));//成本价格
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49902), (package as sale_package_data).f_integral_number.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));//积分
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49934), (package as sale_package_data).i_enable_integral);//启用积分
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49966), (package as sale_package_data).i_checkout_combination_flag); //收银组合打折标志
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50016), (package as sale_package_data).i_checkout_coupons_flag); // 收银组卷方式标识
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50058), (package as sale_package_data).i_zengsong_flag);// 会员赠送标志
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50086), (package as sale_package_data).i_jm_tickets);
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50108), (package as sale_package_data).i_checkout_modif_price_flag);
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50156), (package as sale_package_data).i_enabled_item_auto_combination_combo_flag);
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50230), (package as sale_package_data).i_enabled_item_auto_combination_combo_amount);
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50308), (package as sale_package_data).i_auto_combination_combo_number);
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(37686), (package as sale_package_data).i_zdxf);
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50364), (package as sale_package_data).i_checkout_combination_type); //收银组合规则（0：按套餐价格比例折扣，1：不改变商品价格）
            // The detail list is added even when it is empty, so the detail key is always present
            // in the result.
            List<Dictionary<string, object>> packdetails = new List<Dictionary<string, object>>();
            if (details != null && details.Count > 0)
                foreach (var i in details)
                {
                    Dictionary<string, object> pc = new Dictionary<string, object>();
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50414), i.v_good_no);
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50430), i.v_good_name);
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50450), i.i_count);
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50464), i.v_good_type_name);
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14918), i.i_type);
                    base_goods_type bgt = null;
                    // i_type 1 resolves the type key against itemTypes, and any other value
                    // resolves it against goodsTypes. The list chosen must not be null once a
                    // detail exists, or FirstOrDefault throws.
                    if(i.i_type == 1)
                         bgt = itemTypes.FirstOrDefault(x => x.pk == i.i_good_type_pk);
                    else
                        bgt = goodsTypes.FirstOrDefault(x => x.pk == i.i_good_type_pk);
                    // A detail whose type pk matches nothing is dropped whole, including the
                    // fields already put in pc. For example, three details where one has i_type 1
                    // and a pk missing from itemTypes give a nested list of two entries.
                    if (bgt == null)
                        continue;
                    // The matched type's v_no is sent, not the pk stored on the detail.
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(37148), bgt.v_no);
                    // Each f_ value is nullable. A null price on a matched detail throws
                    // InvalidOperationException and stops the whole record; an unset split amount
                    // is sent as zero.
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(49846), i.f_price.Value.ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50492), i.f_fzdk_tc.GetValueOrDefault().ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50508), i.f_zdk_tc.GetValueOrDefault().ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50522), i.f_jb_tc.GetValueOrDefault().ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50534), i.f_call_tc.GetValueOrDefault().ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50550), i.f_select_tc.GetValueOrDefault().ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50570), i.f_addBell_tc.GetValueOrDefault().ToString(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(14946)));
                    // i_default is added last. Like the type flag, it is passed as a raw value and
                    // not formatted.
                    pc.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50592), i.i_default);
                    packdetails.Add(pc);
                }
            content.Add(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(50612), packdetails);
            return content;
        }

        /// <summary>
        /// Maps each package to its entry in input order and returns them as a
        /// Dictionary&lt;string, object&gt;[] typed as Array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Array BuildPackageArray(object record, List<sale_package_data> packages, List<base_goods_type> goodsTypes, List<base_goods_type> itemTypes)
        {
            List<Dictionary<string, object>> content = new List<Dictionary<string, object>>();
            // When the package list is null or empty, the method returns at once without loading
            // any details.
            if (packages == null || packages.Count == 0)
                return content.ToArray();
            // All package details are fetched in one call and then filtered in memory per package.
            // The work grows with packages times details, but only one fetch is made per call.
            List<sale_package_detail> sale_package_detail_list = MarketingProgramManager.Instance.GetPackageDetailModelList();
            foreach (var item in packages)
            {
                // Details belong to a package when their v_package_no equals the package v_no. A
                // package with no matches gets an empty detail list.
                List<sale_package_detail> detailLs = sale_package_detail_list.Where(x => x.v_package_no == item.v_no).ToList();
                // The same record and type lists are passed to every package, so each entry
                // repeats the same operator fields.
                content.Add(BuildPackageContent(record, item, goodsTypes, itemTypes, detailLs));
            }
            return content.ToArray();
        }

        /// <summary>
        /// Follows the same pattern as BuildPackageArray for discount packages, but builds each
        /// entry with BatchDiscountPackageUploadData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Array BuildDiscountArray(object record, List<sale_discount_package> packages, List<base_goods_type> goodsTypes, List<base_goods_type> itemTypes)
        {
            List<Dictionary<string, object>> content = new List<Dictionary<string, object>>();
            // Null or empty input gives an empty array and skips the detail query.
            if (packages == null || packages.Count == 0)
                return content.ToArray();
            // Details are again fetched once and matched per discount package, here by
            // v_discount_scheme_no against the package v_no.
            List<sale_discount_package_detail> sale_package_detail_list = MarketingProgramManager.Instance.getDiscountDetailList();
            foreach (var item in packages)
            {
                // Unlike the package path, detailLs stays null rather than empty when the fetched
                // detail list is null or has no rows. Whatever builds the entry receives that
                // null.
                List<sale_discount_package_detail> detailLs = null;
                if (sale_package_detail_list != null && sale_package_detail_list.Count > 0)
                    detailLs = sale_package_detail_list.Where(x => x.v_discount_scheme_no == item.v_no).ToList();
                // This direct cast throws InvalidCastException for a record of another type,
                // whereas the package path uses as and fails later with NullReferenceException.
                content.Add(BatchDiscountPackageUploadData((web_sjscjl)record, item, goodsTypes, itemTypes, detailLs));
            }
            // The result has one entry per discount package, in input order, whether or not any
            // details matched.
            return content.ToArray();
        }

    }
}

/*
 * Applies a JSON list of package (combo) records to local storage, creating or updating each
 * package header and rebuilding its detail rows. The method parses the payload, then loads the
 * current packages, package details, goods, service items and goods types once, before the loop.
 * For each incoming package it matches or creates a header, copies the scalar fields, removes the
 * stored details when new lines are supplied, and resolves each combination line against goods or
 * service items and their goods type. It then writes the header and the resolved detail rows,
 * logging each package. The loaded lists are snapshots and are not refreshed inside the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.ParamManager.ResultParam;
using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        /// <summary>
        /// 更新商品套餐信息
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultPackageCombination(string dataString)
        {
            // A null or empty payload changes nothing; an empty parsed list also returns at the
            // next check.
            if (string.IsNullOrEmpty(dataString)) return;

            List<PackageCombinationParam> packageDataObject = JsonHelper.FromJson<List<PackageCombinationParam>>(dataString);
            if (packageDataObject == null || packageDataObject.Count == 0) return;

            // The header snapshot is read once. A package created by an earlier iteration is not
            // added to it, so a number repeated in the payload that was not stored yet matches
            // nothing on either occurrence and is added twice.
            List<sale_package_data> lstPackageData = new MarketingProgramManager().GetPackageDataModelList(0);
            // A null result becomes an empty list so every incoming package simply falls through
            // to creation.
            if (lstPackageData == null) lstPackageData = new List<sale_package_data>();

            List<sale_package_detail> lstPackageDetailModel = new MarketingProgramManager().GetPackageDetailModelList();
            List<base_goods_info> lstGoodsInfo = new GoodsManagement().GetGoodsModelList();
            List<base_server_item_info> lstServiceItemInfo = new GoodsManagement().GetServiceItemModelList();
            List<base_goods_type> lstGoodsTypeInfo = new GoodsManagement().GetGoodsTypeModelList();

            foreach (PackageCombinationParam packageParam in packageDataObject)
            {
                // Packages are matched on their number; a package not found locally is
                // created.
                sale_package_data packageData = lstPackageData.FirstOrDefault(p => p.v_no == packageParam.no);

                if (packageData == null)
                {
                    packageData = new sale_package_data();
                    // The creation time is set only here, so an existing package keeps its stored
                    // creation time.
                    packageData.t_create_time = DateTime.Now;
                }

                // The number is assigned again so a newly created record carries it.
                packageData.v_no = packageParam.no;

                packageData.v_name = packageParam.name;
                packageData.v_shortcodes = packageParam.shortcodes;
                // The price and flag fields below are all converted from strings and overwrite the
                // stored values on both the new and the existing path.
                packageData.f_price = packageParam.price.ConvertStringToDecimal();
                packageData.f_mem_price = packageParam.memPrice.ConvertStringToDecimal();
                packageData.f_mem_price2 = packageParam.memPrice2.ConvertStringToDecimal();
                packageData.f_mem_price3 = packageParam.memPrice3.ConvertStringToDecimal();

                packageData.f_cost_price = packageParam.costPrice.ConvertStringToDecimal();
                packageData.f_integral_number = packageParam.integralNumber.ConvertStringToDecimal();

                packageData.i_enable_integral = packageParam.enableIntegral.ConvertStringToInt();
                packageData.i_checkout_coupons_flag = packageParam.checkoutCombinationFlag.ConvertStringToInt();
                packageData.i_checkout_combination_flag = packageParam.checkoutCouponsFlag.ConvertStringToInt();
                packageData.i_zengsong_flag = packageParam.zengsongFlag.ConvertStringToInt();
                packageData.i_jm_tickets = packageParam.jmTickets.ConvertStringToInt();
                packageData.i_checkout_modif_price_flag = packageParam.checkoutModifPriceFlag.ConvertStringToInt();
                packageData.i_enabled_item_auto_combination_combo_flag = packageParam.enabledItemAutoCombinationComboFlag.ConvertStringToInt();
                packageData.i_enabled_item_auto_combination_combo_amount = packageParam.enabledItemAutoCombinationComboAmount.ConvertStringToInt();
                packageData.i_auto_combination_combo_number = packageParam.autoCombinationComboNumber.ConvertStringToInt();
                packageData.i_zdxf = packageParam.zdxf.ConvertStringToInt();
                packageData.i_checkout_combination_type = packageParam.checkoutCombinationType.ConvertStringToInt();
                packageData.i_version = packageParam.version.ConvertStringToInt();

                // Stored details are removed only when lines are supplied. With a null or empty
                // combinationList, the existing details stay untouched and no new ones are
                // written.
                if (packageParam.combinationList != null && packageParam.combinationList.Count() > 0)
               {
                    // The check runs against the detail snapshot taken before the loop, while the
                    // delete itself is keyed on the package record.
                    List<sale_package_detail> lstDeleteData = (from p in lstPackageDetailModel where p.v_package_no == packageData.v_no select p).ToList();
                   if (lstDeleteData != null && lstDeleteData.Count() > 0) new MarketingProgramManager().DeletePacageDetial(packageData);
               }

                List<sale_package_detail> lstSaveData = new List<sale_package_detail>();
                // A null list is iterated as empty so the loop needs no separate guard.
                foreach (combinationModel combination in packageParam.combinationList ?? new List<combinationModel>())
                {
                    base_server_item_info serviceItemInfo = null;
                    base_goods_info goodsInfo = null;
                    base_goods_type goodsTypeInfo = null;

                    sale_package_detail packageDetail = new sale_package_detail();

                    // Without any goods types no line can be resolved, so every combination of
                    // every package is skipped.
                    if (lstGoodsTypeInfo == null || lstGoodsTypeInfo.Count == 0) continue;

                    // Lines are dropped silently, not reported, whenever the goods, service item
                    // or type lookup fails.
                    if (combination.type.ConvertStringToInt() == 1)
                    {
                        if (lstGoodsInfo == null || lstGoodsInfo.Count == 0) continue;

                        // Goods and goods types are matched on their numbers.
                        goodsInfo = lstGoodsInfo.FirstOrDefault(p => p.v_no == combination.goodNo);
                        if (goodsInfo == null) continue;

                        // For goods, the type comes from the line's own typeNo, not from the goods
                        // record.
                        goodsTypeInfo = lstGoodsTypeInfo.FirstOrDefault(p => p.v_no == combination.typeNo);
                        if (goodsTypeInfo == null) continue;
                    }
                    else
                    {
                        if (lstServiceItemInfo == null || lstServiceItemInfo.Count == 0) continue;

                        // Any type other than 1 is treated as a service item and matched on v_no
                        // rather than on a goods primary key.
                        serviceItemInfo = lstServiceItemInfo.FirstOrDefault(p => p.v_no == combination.goodNo);
                        if (serviceItemInfo == null) continue;

                        // For service items, the type is taken from the item's i_type_pk matched
                        // against the type's pk.
                        goodsTypeInfo = lstGoodsTypeInfo.FirstOrDefault(p => p.pk == serviceItemInfo.i_type_pk);
                        if (goodsTypeInfo == null) continue;
                    }

                    // Detail rows are always rebuilt, so each gets the current time rather than
                    // the time of the row it replaces.
                    packageDetail.t_create_time = DateTime.Now;
                    // The detail is linked by package number, not pk, so the link is available
                    // before a new header has been stored.
                    packageDetail.v_package_no = packageData.v_no;
                    packageDetail.f_price = combination.price.ConvertStringToDecimal();

                    packageDetail.i_default = combination.required.ConvertStringToInt();
                    packageDetail.i_count = combination.count.ConvertStringToInt();
                    packageDetail.f_zdk_tc = combination.zdkTc.ConvertStringToDecimal();
                    packageDetail.f_fzdk_tc = combination.fzdkTc.ConvertStringToDecimal();
                    packageDetail.f_select_tc = combination.selectTc.ConvertStringToDecimal();
                    packageDetail.f_addBell_tc = combination.addBellTc.ConvertStringToDecimal();
                    packageDetail.f_jb_tc = combination.jbTc.ConvertStringToDecimal();
                    packageDetail.f_call_tc = combination.callTc.ConvertStringToDecimal();
                    // Type "1" takes the goods branch above, and any other value takes the service
                    // item branch. Only 0 and 1 set the keys below. For example, a line with type
                    // "2" that matches a service item is still saved, but its i_good_pk and
                    // i_good_type_pk keep their defaults.
                    packageDetail.i_type = combination.type.ConvertStringToInt();

                    if (packageDetail.i_type == 0 && serviceItemInfo != null)
                    {
                        packageDetail.i_good_pk = serviceItemInfo.pk;
                        packageDetail.i_good_type_pk = goodsTypeInfo.pk;
                    }
                    else if (packageDetail.i_type == 1 && goodsTypeInfo != null)
                    {
                        packageDetail.i_good_pk = goodsInfo.pk;
                        packageDetail.i_good_type_pk = goodsTypeInfo.pk;
                    }

                    lstSaveData.Add(packageDetail);
                }

                // A package already stored is updated, a new one is added. The new detail rows
                // are added on either path.
                if (packageData.pk > 0)
                {
                    string content = string.Format("系统收到商品套餐更新数据[商品套餐ID;{0}][商品套餐名称:{1}]", packageData.pk, packageData.v_name);
                    LogHelper.WriteInfoLog(typeof(BaseDataManager), content);
                    new MarketingProgramManager().UpdatePackageData(packageData);

                    foreach (sale_package_detail packageDetail in lstSaveData)
                    {
                        new MarketingProgramManager().AddPackageDetail(packageDetail);
                    }
                }
                else
                {
                    // The ID in this message is read before AddPackageData runs, so it shows the
                    // header's pk as it was before insertion.
                    string content = string.Format("系统收到商品套餐新增数据[商品套餐ID;{0}][商品套餐名称:{1}]", packageData.pk, packageData.v_name);
                    LogHelper.WriteInfoLog(typeof(BaseDataManager), content);

                    // Each store call uses a fresh MarketingProgramManager. The header and its
                    // details are written in separate calls, so a failure partway leaves earlier
                    // writes in place.
                    new MarketingProgramManager().AddPackageData(packageData);

                    foreach (sale_package_detail packageDetail in lstSaveData)
                    {
                        new MarketingProgramManager().AddPackageDetail(packageDetail);
                    }
                }
            }
        }
    }
}

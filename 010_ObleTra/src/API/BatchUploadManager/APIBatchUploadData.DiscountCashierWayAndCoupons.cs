/*
 * Builds the dictionary payloads uploaded for discount packages, cashier ways with their coupon
 * limits, and coupon settings. Each cashier way or discount package payload carries the shop codes
 * from WebSystemManager and the operator from the sync record, while coupon settings take the
 * operator from each coupon row. For cashier ways, the list method fetches every coupon limit row
 * once and gives each way only the rows whose i_syfs_pk equals its pk. The per-way overload then
 * resolves each row against the passed category, goods and service lists and drops rows it cannot
 * resolve. The discount package builder also rewrites the package's own start and end times when
 * i_aging_type is 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.BatchUploadManager {
    /// <summary>
    /// API数据批量上传功能
    /// </summary>
    public partial class APIBatchUploadData {
        /// <summary>
        /// 构造上传优惠套餐信息数据集合
        /// </summary>
        /// <param name="web_sjscjl">营业数据上传同步记录</param>
        /// <param name="saleDiscountPackage">优惠套餐主表信息</param>
        /// <param name="baseServerTypeList">服务项目类别列表</param>
        /// <param name="baseGoodTypeList">商品类别列表</param>
        /// <param name="saleDiscountPackageDetailList">优惠套餐详细信息列表</param>
        /// <returns>优惠套餐上传数据</returns>
        private static Dictionary<string, object> BatchDiscountPackageUploadData(web_sjscjl web_sjscjl, sale_discount_package saleDiscountPackage, List<base_goods_type> baseServerTypeList, List<base_goods_type> baseGoodTypeList, List<sale_discount_package_detail> saleDiscountPackageDetailList) {
            // Only the package header and its detail rows are read here, and nested detail rows go
            // under the "data" key added at the end.
            Dictionary<string, object> saleDiscountPackageData = new Dictionary<string, object> {
                {"i_ccode",WebSystemManager.Instance.getCcode()},
                {"i_scode",WebSystemManager.Instance.getScode()},
                {"i_operator_pk",web_sjscjl.i_operator_pk},
                {"v_operator_name",web_sjscjl.v_operator_name},
                {"v_no",saleDiscountPackage.v_no},
                {"v_name",saleDiscountPackage.v_name},
                {"i_discount_property_flag",saleDiscountPackage.i_discount_property_flag},
                {"i_discount_service_charge",saleDiscountPackage.i_discount_service_charge},
                {"i_discount_use_flag",saleDiscountPackage.i_discount_use_flag},
                {"i_discount_room_charge",saleDiscountPackage.i_discount_room_charge},
                {"i_room_money_discount",saleDiscountPackage.i_room_money_discount},
                {"i_discount_equipment_charge",saleDiscountPackage.i_discount_equipment_charge},
                {"i_aging_type",saleDiscountPackage.i_aging_type},
            };

            //修改套餐时段时
            if (saleDiscountPackage.t_start_time.HasValue) {
                // With i_aging_type 2 only the time of day matters, so the stored date is replaced
                // by today's date: a stored start of 22:30:00 on any day becomes today at 22:30:00
                // before it is turned into a timestamp.
                if (saleDiscountPackage.i_aging_type == 2) {
                    //非绝对时段（按顾客入住时段）
                    DateTime tStartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                        saleDiscountPackage.t_start_time.Value.Hour,
                        saleDiscountPackage.t_start_time.Value.Minute,
                        saleDiscountPackage.t_start_time.Value.Second);

                    // The new value is written back onto the passed entity, so the caller's
                    // package object keeps today's date after this call.
                    saleDiscountPackage.t_start_time = tStartTime;
                }

                // The timestamp key is added only when a start time exists, so a package without
                // one has no i_t_start_time_timestamp key at all.
                saleDiscountPackageData.Add("i_t_start_time_timestamp", HttpRequestManager.DateTimeToLongTimeStamp(saleDiscountPackage.t_start_time.Value));
            }

            //修改套餐时段时
            if (saleDiscountPackage.t_end_time.HasValue) {
                // The end time is moved onto today on its own, so a window such as 22:00 to 02:00
                // gives an end timestamp earlier than the start timestamp on the same day.
                if (saleDiscountPackage.i_aging_type == 2) {
                    //非绝对时段（按顾客入住时段）
                    DateTime tStartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                        saleDiscountPackage.t_end_time.Value.Hour,
                        saleDiscountPackage.t_end_time.Value.Minute,
                        saleDiscountPackage.t_end_time.Value.Second);

                    saleDiscountPackage.t_end_time = tStartTime;
                }
                saleDiscountPackageData.Add("i_t_end_time_timestamp", HttpRequestManager.DateTimeToLongTimeStamp(saleDiscountPackage.t_end_time.Value));
            }

            // Starts empty so that "data" is always present, holding an empty list when there are
            // no detail rows.
            List<Dictionary<string, object>> dpdList = new List<Dictionary<string, object>>();
            //优惠套餐详细信息表不为空
            if (saleDiscountPackageDetailList != null && saleDiscountPackageDetailList.Count > 0) {
                foreach (sale_discount_package_detail saleDiscountPackageDetail in saleDiscountPackageDetailList) {
                    // Each detail row becomes its own flat dictionary, in the order of the input
                    // list.
                    Dictionary<string, object> spDetailData = new Dictionary<string, object> {
                        {"v_discount_scheme_no",saleDiscountPackageDetail.v_discount_scheme_no},
                        {"v_type_no",saleDiscountPackageDetail.v_type_no},
                        {"i_discount_value",saleDiscountPackageDetail.i_discount_value},
                        {"i_type",saleDiscountPackageDetail.i_type},
                        {"v_type_name",saleDiscountPackageDetail.v_type_name}
                    };

                    dpdList.Add(spDetailData);
                }
            }
            // Added after both optional timestamp keys, and each key is added once, so
            // Dictionary.Add never meets a duplicate here.
            saleDiscountPackageData.Add("data", dpdList);
            return saleDiscountPackageData;
        }

        /// <summary>
        ///  构建结账方式上传数据集合
        /// </summary>
        /// <param name="web_sjscjl">营业数据上传同步记录</param>
        /// <param name="baseCashierWayList">结账方式主表信息列表</param>
        /// <returns>结账方式上传数据集合</returns>
        private static Array GetCashierWayUploadData(web_sjscjl web_sjscjl, List<base_cashier_way> baseCashierWayList, List<base_server_item_info> baseServerItemInfoList, List<base_goods_info> baseGoodsInfoList, List<base_goods_type> baseServerTypeList, List<base_goods_type> baseGoodTypeList) {
            List<Dictionary<string, object>> dList = new List<Dictionary<string, object>>();

            //结账方式主表信息列表为空
            if (baseCashierWayList == null || baseCashierWayList.Count == 0) {
                // An empty array, not null, is returned when there are no cashier ways.
                return dList.ToArray();
            }

            //消费券格式
            List<sale_coupons_astrict> lsCouponsAstrict = MarketingProgramManager.Instance.GetCouponsAstrictModelList();
            // When no coupon limit rows exist at all, an empty list is used, so every cashier way
            // is still uploaded, including those whose i_djq_type is 0, which need no rows.
            if (lsCouponsAstrict == null || lsCouponsAstrict.Count == 0) {
                // Replacing a null result with an empty list lets the per-way filter below run
                // without a null check.
                lsCouponsAstrict = new List<sale_coupons_astrict>();
            }

            //遍历结账方式主表信息
            foreach (base_cashier_way baseCashierWay in baseCashierWayList) {
                // Matches coupon limit rows to this cashier way by i_syfs_pk against the way's pk,
                // filtering the list fetched once before the loop instead of querying per way.
                List<sale_coupons_astrict> lsItemAstrict = lsCouponsAstrict.Where(x => x.i_syfs_pk == baseCashierWay.pk).ToList();
                if (lsItemAstrict == null) {
                    lsItemAstrict = new List<sale_coupons_astrict>();
                }
                // Output order follows baseCashierWayList, with one dictionary per cashier way
                // even when it has no matching rows.
                dList.Add(GetCashierWayUploadData(web_sjscjl, baseCashierWay, lsItemAstrict, baseServerItemInfoList, baseGoodsInfoList, baseServerTypeList, baseGoodTypeList));
            }

            return dList.ToArray();
        }

        /// <summary>
        /// 构建结账方式详细上传信息
        /// </summary>
        /// <param name="web_sjscjl">营业数据上传同步记录</param>
        /// <param name="baseCashierWay">结算方式</param>
        /// <param name="lsCouponsAstrict">需要传的消费券格式</param>
        /// <returns>结账方式详细上传信息</returns>
        private static Dictionary<string, object> GetCashierWayUploadData(web_sjscjl web_sjscjl, base_cashier_way baseCashierWay, List<sale_coupons_astrict> lsCouponsAstrict, List<base_server_item_info> baseServerItemInfoList, List<base_goods_info> baseGoodsInfoList, List<base_goods_type> baseServerTypeList, List<base_goods_type> baseGoodTypeList) {
            //要返回的结算方式上传信息
            var baseCashierWayData = new Dictionary<string, object> {
                {"i_ccode",WebSystemManager.Instance.getCcode()},
                {"i_scode",WebSystemManager.Instance.getScode()},
                {"i_operator_pk",web_sjscjl.i_operator_pk},
                {"v_operator_name",web_sjscjl.v_operator_name},
                {"v_no",baseCashierWay.v_no},
                {"i_djq_type",baseCashierWay.i_djq_type},
                {"i_mem_integral_exchange",baseCashierWay.i_mem_integral_exchange},
                {"f_integral_exchange",baseCashierWay.f_integral_exchange}
            };
            // Collects only rows that resolve, so "data" can hold fewer entries than
            // lsCouponsAstrict.
            List<Dictionary<string, object>> itemAstrictList = new List<Dictionary<string, object>>();
            //是现金券
            if (baseCashierWay.i_djq_type == 0) {
                // For i_djq_type 0 any passed limit rows are ignored and "data" is sent as an
                // empty list.
                baseCashierWayData.Add("data", itemAstrictList);
                return baseCashierWayData;
            }
            // Any row whose category or item lookup fails is skipped with continue and adds
            // nothing to the payload.
            foreach (sale_coupons_astrict itemAstrict in lsCouponsAstrict) {
                Dictionary<string, object> saleCouponsAstrictData = new Dictionary<string, object> { { "i_type", itemAstrict.i_type } };

                base_goods_type baseGoodType = null;
                // For type 1, i_type_pk is a category pk, searched first among goods categories
                // and then among service categories, so a goods category wins when both lists hold
                // the same pk.
                if (baseCashierWay.i_djq_type == 1) {
                    //类型为商品类别
                    baseGoodType = baseGoodTypeList.FirstOrDefault(x => x.pk == itemAstrict.i_type_pk);
                    if (baseGoodType == null) {
                        baseGoodType = baseServerTypeList.FirstOrDefault(x => x.pk == itemAstrict.i_type_pk);
                    }
                    if (baseGoodType == null) {
                        continue;
                    }
                } else if (baseCashierWay.i_djq_type == 2) {
                    // For type 2, i_type_pk names one item: i_good_type 1 means a goods item, any
                    // other value a service item, and that item's own category is then resolved.
                    base_goods_info baseGoodsInfo = null;
                    base_server_item_info baseServerItemInfo = null;
                    // A goods item must exist and its category must be found in the goods category
                    // list, or the row is dropped.
                    if (itemAstrict.i_good_type == 1) {
                        baseGoodsInfo = baseGoodsInfoList.FirstOrDefault(x => x.pk == itemAstrict.i_type_pk);
                        if (baseGoodsInfo == null) {
                            continue;
                        }
                        baseGoodType = baseGoodTypeList.FirstOrDefault(x => x.pk == baseGoodsInfo.i_type_pk);
                        if (baseGoodType == null) {
                            continue;
                        }
                    } else {
                        baseServerItemInfo = baseServerItemInfoList.FirstOrDefault(x => x.pk == itemAstrict.i_type_pk);
                        if (baseServerItemInfo == null) {
                            continue;
                        }
                        // A service item links to its category through i_type_pk, as a goods item does.
                        baseGoodType = baseServerTypeList.FirstOrDefault(x => x.pk == baseServerItemInfo.i_type_pk);
                        if (baseGoodType == null) {
                            continue;
                        }
                    }

                    // The same i_good_type test as above picks which resolved object supplies the
                    // item number and name, so the one read here was checked non-null.
                    if (itemAstrict.i_good_type == 1) {
                        saleCouponsAstrictData.Add("v_no", baseGoodsInfo.v_no);
                        saleCouponsAstrictData.Add("v_name", baseGoodsInfo.v_name);
                        saleCouponsAstrictData.Add("i_good_type", itemAstrict.i_good_type);
                    } else {
                        saleCouponsAstrictData.Add("v_no", baseServerItemInfo.v_no);
                        saleCouponsAstrictData.Add("v_name", baseServerItemInfo.v_name);
                        saleCouponsAstrictData.Add("i_good_type", itemAstrict.i_good_type);
                    }
                }

                // For type 1 this is the matched category; for type 2 it is the category of the
                // matched goods or service item.
                saleCouponsAstrictData.Add("v_good_type_no", baseGoodType.v_no);
                saleCouponsAstrictData.Add("v_good_type_name", baseGoodType.v_name);
                saleCouponsAstrictData.Add("i_enable_server_comm", itemAstrict.i_enable_server_comm);
                saleCouponsAstrictData.Add("i_enable_mark_comm", itemAstrict.i_enable_mark_comm);
                saleCouponsAstrictData.Add("i_enable_mem_discount", itemAstrict.i_enable_mem_discount);
                // The cashier way's i_djq_type is repeated inside every row so each row can be
                // read without its parent.
                saleCouponsAstrictData.Add("i_djq_type", baseCashierWay.i_djq_type);
                itemAstrictList.Add(saleCouponsAstrictData);
            }
            baseCashierWayData.Add("data", itemAstrictList);
            return baseCashierWayData;
        }

        /// <summary>
        /// 构造获得优惠券设置信息的数据数组
        /// </summary>
        /// <param name="web_sjscjl">营业数据上传同步记录信息实体类</param>
        /// <param name="lsCouponsInfo">优惠券设置信息实体对象数组</param>
        /// <returns>优惠券设置信息上传数据数组</returns>
        private static Array GetCouponsInfoUploadData(web_sjscjl web_sjscjl, List<base_coupons_info> lsCouponsInfo) {
            // Rows are built in input order, one dictionary per coupon setting.
            var resultList = new List<Dictionary<string, object>>();
            //如果优惠券设置信息不存在则返回空数据数组
            if (lsCouponsInfo == null || lsCouponsInfo.Count == 0) {
                // An empty array, not null, is returned when there are no coupon settings.
                return resultList.ToArray();
            }

            Dictionary<string, object> couponsInfoData = null;
            foreach (base_coupons_info couponsInfo in lsCouponsInfo) {
                // Each pass makes a new dictionary, so rows already added to resultList are not
                // changed by later passes.
                couponsInfoData = new Dictionary<string, object> {
                    { "pk", couponsInfo.pk }
                };
                //获取消费券使用场景
                string useLocals = "";
                //使用场景为点单
                if (couponsInfo.i_dy_zxhx == 1) {
                    // The use scene text is joined from two flags: both set gives "点单,买单", only
                    // ordering gives "点单," with the trailing comma, only paying gives "买单", and
                    // neither gives an empty string.
                    useLocals += "点单,";
                }
                //使用场景为买单
                if (couponsInfo.i_mt_zxhx == 1) {
                    useLocals += "买单";
                }
                //数据存入要传的结果集合内
                couponsInfoData.Add("v_web_pk", couponsInfo.i_web_id);
                couponsInfoData.Add("v_use_local", useLocals);
                couponsInfoData.Add("v_coupon_name", couponsInfo.v_coupon_name);
                // Both money fields are sent as strings with two decimals, e.g. 12.5 becomes
                // "12.50" in the current culture's format, and .Value throws
                // InvalidOperationException if either amount is null.
                couponsInfoData.Add("i_real_money", couponsInfo.f_real_money.Value.ToString("F2"));
                couponsInfoData.Add("i_offset_money", couponsInfo.f_offset_money.Value.ToString("F2"));
                couponsInfoData.Add("i_relation_type", couponsInfo.i_relation_type);
                couponsInfoData.Add("v_item_code", couponsInfo.v_item_code);
                couponsInfoData.Add("v_sku_meituan_id", couponsInfo.v_sku_meituan_id);
                couponsInfoData.Add("v_sku_douyin_id", couponsInfo.v_sku_douyin_id);
                // Operator fields come from the coupon record itself, not from the sync record.
                couponsInfoData.Add("i_operator_pk", couponsInfo.i_operator_pk);
                couponsInfoData.Add("v_operator_name", couponsInfo.v_operator_name);
                resultList.Add(couponsInfoData);
            }
            //返回结果数据数组
            return resultList.ToArray();
        }
    }
}

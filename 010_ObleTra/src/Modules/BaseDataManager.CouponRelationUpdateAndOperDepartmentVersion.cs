/*
 * Two static parsers turn sync data from JSON text into local changes. The first reads a list of
 * coupon relations, matches each one to a cached coupon record by package code, fills in amounts
 * and per-platform flags, and looks up the item name among goods, service items or packages
 * according to the relation type. It then updates the record if one was found, or adds it. The
 * second compares a remote version list with the local operation departments. It returns the
 * department codes that need fetching and passes the local departments that no longer appear
 * remotely to deleteDepartmentVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Log;


namespace ObleTra.Modules
{
    /// <summary>
    /// 基础数据管理
    /// </summary>
    public partial class BaseDataManager
    {
        /// <summary>
        /// 解析券码关系
        /// </summary>
        /// <param name="dataString"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultCouponRelation(String dataString)
        {
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            // A null or empty deserialized list ends the method with nothing written, just as a
            // null or empty input string does.
            List<CouponRelationParam> couponRelationList = QuaviNex.Common.JsonHelper.FromJson<List<CouponRelationParam>>(dataString);
            if (couponRelationList == null || couponRelationList.Count == 0)
            {
                return;
            }
            // All four lookup lists are loaded once before the loop. A null result becomes an
            // empty list, so the FirstOrDefault lookups below find nothing instead of throwing.
            List<base_coupons_info> couponsInfoList = ThirdPartyPlatformManager.Instance.GetCouponsInfoModelList();
            if (couponsInfoList == null)
            {
                couponsInfoList = new List<base_coupons_info>();
            }
            List<base_goods_info> goodsInfoList = GoodsManagement.Instance.GetGoodsModelList();
            if (goodsInfoList == null)
            {
                goodsInfoList = new List<base_goods_info>();
            }
            List<base_server_item_info> serverItemInfoList = GoodsManagement.Instance.GetServiceItemModelList();
            if (serverItemInfoList == null)
            {
                serverItemInfoList = new List<base_server_item_info>();
            }
            List<sale_package_data> packageDataList = MarketingProgramManager.Instance.GetPackageDataModelList();
            if (packageDataList == null)
            {
                packageDataList = new List<sale_package_data>();
            }
            foreach (CouponRelationParam couponRelation in couponRelationList)
            {
                // The match is on v_item_code equal to packageCode. When no record matches, a
                // fresh record is filled instead, and it is saved through AddCouponsInfo further
                // down.
                base_coupons_info couponInfo = couponsInfoList.FirstOrDefault(item => item.v_item_code == couponRelation.packageCode);
                if (couponInfo == null)
                {
                    couponInfo = new base_coupons_info();
                }
                couponInfo.i_web_id = GarviTro.Common.DataExtensions.ConvertStringToInt(couponRelation.id);
                couponInfo.f_offset_money = GarviTro.Common.DataExtensions.ConvertStringToDecimal(couponRelation.offsetMoney);
                couponInfo.f_real_money = GarviTro.Common.DataExtensions.ConvertStringToDecimal(couponRelation.realMoney);
                // Both platform flags are reset to 0 first, so a relation with an empty platform
                // string ends with both flags cleared.
                couponInfo.i_dy_zxhx = 0;
                couponInfo.i_mt_zxhx = 0;
                if (!string.IsNullOrEmpty(couponRelation.platform))
                {
                    //处理逗号分隔的情况，拆分处理
                    string[] platforms = couponRelation.platform.Split(new Char[] { ',' });
                    // Each comma-separated piece is compared whole against the constant. For
                    // example, DOUYIN_PLATFORM and MEITUAN_PLATFORM joined by a comma sets both
                    // i_dy_zxhx and i_mt_zxhx to 1.
                    Boolean isDouyinInfo = platforms.Contains(Constants.DOUYIN_PLATFORM);
                    if (isDouyinInfo)
                    {
                        couponInfo.i_dy_zxhx = 1;
                    }
                    else
                    {
                        couponInfo.i_dy_zxhx = 0;
                    }
                    Boolean isMeituanInfo = platforms.Contains(Constants.MEITUAN_PLATFORM);
                    if (isMeituanInfo)
                    {
                        couponInfo.i_mt_zxhx = 1;
                    }
                    else
                    {
                        couponInfo.i_mt_zxhx = 0;
                    }
                }
                couponInfo.i_operator_pk = 0;
                couponInfo.i_relation_type = GarviTro.Common.DataExtensions.ConvertStringToInt(couponRelation.relationType);
                couponInfo.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(couponRelation.version);
                couponInfo.t_create_time = DateTime.Now;
                couponInfo.v_coupon_name = couponRelation.couponName;
                couponInfo.v_item_code = couponRelation.packageCode;
                // Relation types 1, 2 and 3 must resolve to a goods item, a service item or a
                // package with v_no equal to packageCode. Otherwise the relation is skipped
                // without being saved. Any other type skips the lookup and is saved with whatever
                // v_item_name the record already holds.
                if (couponInfo.i_relation_type == 1)
                {
                    //商品
                    base_goods_info goodsInfo = goodsInfoList.FirstOrDefault(item => item.v_no == couponRelation.packageCode);
                    if (goodsInfo == null)
                    {
                        continue;
                    }
                    couponInfo.v_item_name = goodsInfo.v_name;
                }
                else if (couponInfo.i_relation_type == 2)
                {
                    //服务项
                    base_server_item_info serverItemInfo = serverItemInfoList.FirstOrDefault(item => item.v_no == couponRelation.packageCode);
                    if (serverItemInfo == null)
                    {
                        continue;
                    }
                    couponInfo.v_item_name = serverItemInfo.v_name;
                }
                else if (couponInfo.i_relation_type == 3)
                {
                    //套餐
                    sale_package_data salePackageData = packageDataList.FirstOrDefault(item => item.v_no == couponRelation.packageCode);
                    if (salePackageData == null)
                    {
                        continue;
                    }
                    couponInfo.v_item_name = salePackageData.v_name;
                }
                couponInfo.v_sku_douyin_id = couponRelation.skuDouyinId;
                couponInfo.v_sku_meituan_id = couponRelation.skuMeituanId;
                // A record taken from the cached list with a positive pk is updated. Any other
                // record goes to AddCouponsInfo.
                if (couponInfo.pk > 0)
                {
                    LogHelper.YtLog("券码关系", "更新券码关系：" + couponInfo.v_coupon_name, 0);
                    ThirdPartyPlatformManager.Instance.UpdateCouponsInfo(couponInfo);
                }
                else
                {
                    LogHelper.YtLog("券码关系", "新增券码关系：" + couponInfo.v_coupon_name, 0);
                    ThirdPartyPlatformManager.Instance.AddCouponsInfo(couponInfo);
                }
            }
        }


        /// <summary>
        /// 解析字典数据版本
        /// </summary>
        /// <param name="dataString"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<String> parseUpdateDataVersionOperDepartmentResult(String dataString)
        {

            List<String> versionList = new List<string>();
            List<base_department_info> localDepartmentList = DepartmentManager.Instance.GetOperDepartmentModelList();
            if (dataString == null)
            {
                // The local list is handed to deleteDepartmentVersion on every return path.
                deleteDepartmentVersion(localDepartmentList);
                return versionList;
            }
            // A non-null string that deserializes to null or to an empty list counts as "nothing
            // remote". The local list is then passed to deleteDepartmentVersion unfiltered.
            List<VersionParam> versionParamList = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (versionParamList == null || versionParamList.Count == 0)
            {
                deleteDepartmentVersion(localDepartmentList);
                return versionList;
            }
            // A null local list is replaced with an empty one so the join and Except calls below
            // can run. With no local departments, every remote code lands in processingList.
            localDepartmentList = localDepartmentList == null ? new List<base_department_info>() : localDepartmentList;
            //交集中版本不一致的数据需要更新
            List<String> interestList = (from lo in versionParamList
                                         join lc in localDepartmentList on lo.no equals lc.v_no
                                         where GarviTro.Common.DataExtensions.ConvertStringToInt(lo.version) != lc.i_version
                                         select lo.no).ToList();
            //需要处理的区分表示获取的数据在本地数据里面不存在
            List<String> processingList = versionParamList.Select(item => item.no).Except(localDepartmentList.Select(item => item.v_no)).ToList();
            //需要删除的数据表示本地数据中多出来的需要删除此数据
            List<String> deleteList = localDepartmentList.Select(item => item.v_no).Except(versionParamList.Select(item => item.no)).ToList();
            // Narrows the local list to the surplus types before it is passed to deleteDepartmentVersion.
            localDepartmentList = localDepartmentList.Where(dataParam => deleteList.Contains(dataParam.v_no)).ToList();
            // Codes with a changed version come first, followed by codes that are new remotely.
            // Codes present on both sides with an equal version are left out of the result.
            versionList.AddRange(interestList);
            versionList.AddRange(processingList);
            // Only the local departments whose v_no is missing from the remote list reach
            // deleteDepartmentVersion on this path.
            deleteDepartmentVersion(localDepartmentList);
            return versionList;
        }
    }
}

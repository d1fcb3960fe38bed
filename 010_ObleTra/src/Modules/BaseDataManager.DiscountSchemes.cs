/*
 * Keeps the local discount packages in step with JSON payloads from the server, reading and
 * writing them through MarketingProgramManager. The version pass compares the server's
 * number/version list with local packages, deletes local versioned packages the server no longer
 * lists, and returns a list of scheme numbers. The delete pass removes the local packages the
 * server names. The update pass inserts or overwrites whole packages and rebuilds their goods-type
 * detail rows. Each add, change or delete is also written to the system log under the marketing
 * program category.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        #region 获取服务器优惠方案版本

        /// <summary>
        /// 比对服务器优惠方案版本，返回需要处理的方案编号
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionDiscountSchemeResult(string dataString)
        {
            // Result list; it stays empty when the payload is null or yields no entries, and in
            // those cases every local versioned package is deleted instead.
            var filterStr = new List<string>();

            // Read before the null check so that the delete-all branches below can use it.
            var faLBList = MarketingProgramManager.Instance.getFaLBWebVersionList();

            if (dataString == null)
            {
                //删除所有数据
                DeleteDiscountPackagesByVersion(faLBList);
                return filterStr;
            }

            //服务器优惠方案版本列表
            var itemResult = dataString.FromJson<List<VersionParam>>();

            // An empty server list is handled like a null payload, so all local versioned packages
            // are removed.
            if (itemResult == null || itemResult.Count == 0)
            {
                //删除所有数据
                DeleteDiscountPackagesByVersion(faLBList);
                return filterStr;
            }

            // Only reached after the delete branches, which accept null themselves; the queries
            // below need a non-null list.
            if (faLBList == null)
            {
                faLBList = new List<sale_discount_package>();
            }

            //提取版本未发生变化的数据
            var nochange = (from f in itemResult join fs in faLBList on f.no equals fs.v_no where fs.i_version.Value == f.version.ConvertStringToInt() select f.no).ToList();
            //提取本地不存在的数据
            var change = (from f in itemResult select f.no).Except(from fs in faLBList select fs.v_no).ToList();
            //提取需要删除的数据（服务器端不存在的数据）
            faLBList = (from fs in faLBList where !(from f in itemResult select f.no).Contains(fs.v_no) select fs).ToList();

            //提取版本未发生变化的数据
            filterStr.AddRange(nochange);
            // The result holds numbers whose local version equals the server version, then server
            // numbers with no local row, and Except also drops duplicate numbers. A number present
            // on both sides with a different version lands in neither list nor the delete set. For
            // example, server A v2, B v1, C v1 against local A v2, B v3, D v1 returns [A, C],
            // deletes D and leaves B untouched.
            filterStr.AddRange(change);

            // By now faLBList holds only the local rows whose number is absent from the server
            // list, so only those can be deleted.
            DeleteDiscountPackagesByVersion(faLBList);

            return filterStr;
        }

        /// <summary>
        /// Deletes each given package with a positive version and logs it. Rows whose version is
        /// null or not positive are skipped, because a lifted comparison with null is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DeleteDiscountPackagesByVersion(List<sale_discount_package> appItemList)
        {
            if (appItemList == null || appItemList.Count == 0) return;

            foreach (var item in appItemList)
            {
                if (item.i_version > 0)
                {
                    //删除服务器端不存在的数据  
                    MarketingProgramManager.Instance.DeleteDiscountPackage(item);
                    // The log entry is written after the delete and records the removed package's
                    // name and number.
                    var log = $"{CommandData.SYNC_DISCOUNT_PACKAGE_INFO}：删除{CommandData.SYNC_DISCOUNT_PACKAGE_INFO_NAME}：-{item.v_name}（{item.v_no}）";
                    SystemLogger.InsertLoggerToSystem(SystemLog.MARKETING_PROGRAM, log, 0);
                }
            }
        }

        #endregion

        #region 接收服务器删除的pos机金牛币优惠方案

        /// <summary>
        /// 接收服务器删除的pos机金牛币优惠方案
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deleteDiscount(string dataString)
        {
            // A missing payload means nothing to delete. Each entry is matched only by number, and
            // its version is ignored.
            if (null == dataString)
            {
                return;
            }

            var discountList = dataString.FromJson<List<VersionParam>>();
            if (discountList == null || discountList.Count == 0)
            {
                return;
            }

            // Unlike the version pass, this reads the local packages through getFaLBList.
            var faLBList = MarketingProgramManager.Instance.getFaLBList();
            if (faLBList == null)
            {
                faLBList = new List<sale_discount_package>();
            }

            foreach (var item in discountList)
            {
                // Only the first local package with that number is removed.
                var discount = faLBList.FirstOrDefault(l => l.v_no == item.no);
                if (discount != null)
                {
                    // Here the log entry is written before the delete.
                    var log = $"{CommandData.SYNC_DISCOUNT_PACKAGE_INFO}：删除{CommandData.SYNC_DISCOUNT_PACKAGE_INFO_NAME}：-{discount.v_name}（{discount.v_no}）";
                    SystemLogger.InsertLoggerToSystem(SystemLog.MARKETING_PROGRAM, log, 0);
                    //删除金牛币优惠方案
                    MarketingProgramManager.Instance.DeleteDiscountPackage(discount);
                }
            }
        }

        #endregion

        #region 接收服务器金牛币优惠方案

        /// <summary>
        /// 接收服务器金牛币优惠方案
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultDiscount(string dataString)
        {
            // Upserts each server package by number. Local packages, details and goods types are
            // loaded once before the loop, so packages added in this pass are not in faLBList for
            // later iterations.
            if (dataString == null) return;

            //返回模块列表
            var itemResult = dataString.FromJson<List<DiscountPackageParam>>();

            if (itemResult == null || itemResult.Count == 0) return;

            var faLBList = MarketingProgramManager.Instance.getFaLBList();

            if (faLBList == null)
            {
                faLBList = new List<sale_discount_package>();
            }

            var detailList = MarketingProgramManager.Instance.getDiscountDetailList();

            var goodsTypeList = GoodsManagement.Instance.GetGoodsTypeModelList();

            foreach (DiscountPackageParam goods2 in itemResult)
            {
                // Enabling a package first disables the first locally enabled one, which keeps a
                // single enabled scheme. If that is the package being received, the same object is
                // set back to 1 below and saved again.
                if (goods2.discountUseFlag.ConvertStringToInt() == 1)
                {
                    //停用当前已启用的优惠方案
                    var zenrarenDiscountInfo = faLBList.FirstOrDefault(s => s.i_discount_use_flag == 1);
                    if (zenrarenDiscountInfo != null)
                    {
                        zenrarenDiscountInfo.i_discount_use_flag = 0;
                        MarketingProgramManager.Instance.FaUpdate(zenrarenDiscountInfo);
                    }
                }

                // An existing package object is reused and overwritten in place; otherwise a new
                // row is built.
                var item = faLBList.FirstOrDefault(s => s.v_no == goods2.no);
                if (item == null)
                {
                    item = new sale_discount_package();
                }

                item.v_no = goods2.no;
                item.i_aging_type = goods2.agingType.ConvertStringToInt();
                // Received packages are always stored as not deleted.
                item.i_delete = 0;

                //折扣性质标识： 1，同时参与 2，二选一，3，都不参与
                item.i_discount_property_flag = goods2.discountPropertyFlag.ConvertStringToInt();

                /**折扣率**/
                item.i_discount_room_charge = goods2.discountRoomCharge.ConvertStringToInt();
                item.i_discount_service_charge = goods2.discountServiceCharge.ConvertStringToInt();
                // The equipment rate comes from the payload's qcDiscount field.
                item.i_discount_equipment_charge = goods2.qcDiscount.ConvertStringToInt();

                //'1 = 启用，0 = 不启用'; 金牛币优惠方案只有一个启用
                item.i_discount_use_flag = goods2.discountUseFlag.ConvertStringToInt();

                item.i_room_money_discount = goods2.roomMoneyDiscount.ConvertStringToInt();//1：房价打折 0优惠房费


                item.i_version = goods2.version.ConvertStringToInt();
                // The creation time is reset to now on updates as well as on adds.
                item.t_create_time = DateTime.Now;

                item.t_end_time = goods2.endTime.ConvertStringToDateTime();
                item.t_start_time = goods2.startTime.ConvertStringToDateTime();

                item.v_name = goods2.name;
                //折扣商品
                var faLBDetailForeachList = new List<sale_discount_package_detail>();
                // Detail rows are rebuilt only when the payload carries a details list; a null
                // list leaves the stored details as they are.
                if (goods2.details != null)
                {
                    // Checks the details loaded before the loop for this scheme number. Any match
                    // triggers DeleteDiscountPackage on the package before the new detail rows are
                    // added.
                    var item2Exists = detailList?.Where(m => m.v_discount_scheme_no == goods2.no).ToList();
                    if (item2Exists != null && item2Exists.Count() > 0)
                    {
                        //删除现有方案对应的商品信息集合
                        MarketingProgramManager.Instance.DeleteDiscountPackage(item);
                    }

                    foreach (var detail in goods2.details)
                    {
                        // Details whose category number matches no local goods type are dropped
                        // without a log entry, as are all details when the goods type list is
                        // null.
                        if (goodsTypeList == null) continue;

                        // The detail's typeNo is matched against the local goods type number. The
                        // pk, number and name are then copied from the local goods type, not from
                        // the payload.
                        var goodsType = goodsTypeList.FirstOrDefault(m => m.v_no == detail.typeNo);
                        if (goodsType == null) continue;

                        var item2 = new sale_discount_package_detail()
                        {
                            //1：商品小类商品   2：商品大类商品  3：增值类商品
                            i_type = detail.type.ConvertStringToInt(),
                            i_discount_value = detail.discountValue.ConvertStringToInt(),
                            i_type_pk = goodsType.pk,
                            v_type_no = goodsType.v_no,
                            v_type_name = goodsType.v_name,
                            //优惠方案编号
                            v_discount_scheme_no = goods2.no,
                            t_create_time = DateTime.Now
                        };
                        faLBDetailForeachList.Add(item2);
                    }

                }

                // Uses the same number test as the lookup above: a match means update, otherwise
                // add.
                if (faLBList.LongCount(m => m.v_no == goods2.no) > 0)
                {
                    var log = $"{CommandData.SYNC_DISCOUNT_PACKAGE_INFO}：收到修改{CommandData.SYNC_DISCOUNT_PACKAGE_INFO_NAME}：-{item.v_name}（{item.v_no}）";
                    SystemLogger.InsertLoggerToSystem(SystemLog.MARKETING_PROGRAM, log, 0);

                    //修改优惠方案
                    GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.FaUpdate(item);

                    foreach (var item2 in faLBDetailForeachList)
                    {
                        // Detail rows are inserted only after the package update has been saved.
                        MarketingProgramManager.Instance.MxAdd(item2);
                    }
                }
                else
                {
                    var log = $"{CommandData.SYNC_DISCOUNT_PACKAGE_INFO}：收到添加{CommandData.SYNC_DISCOUNT_PACKAGE_INFO_NAME}：+{item.v_name}（{item.v_no}）";
                    SystemLogger.InsertLoggerToSystem(SystemLog.MARKETING_PROGRAM, log, 0);

                    // The new package is saved before its detail rows, which refer to it by scheme
                    // number.
                    MarketingProgramManager.Instance.FaAdd(item);
                    foreach (var item2 in faLBDetailForeachList)
                    {
                        MarketingProgramManager.Instance.MxAdd(item2);
                    }
                }

            }
        }

        #endregion

    }
}

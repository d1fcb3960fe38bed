/*
 * Applies package sync data received as JSON strings to the locally stored packages.
 * parseUpdateDataResultPackageTime reads a list of package records, matches each to a stored
 * package by its number, copies the header fields across and builds detail rows by resolving each
 * entry's goods or service item and its goods type. It then updates or adds the package and
 * inserts the details, logging each change. deletePackage matches each listed number against the
 * stored packages and deletes those it finds. Both methods read the stored lists once, before
 * looping.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using ObleTra.ParamManager.ResultParam;
using System.Runtime.CompilerServices;

namespace ObleTra.Modules
{
    /// <summary>
    /// 管理基础数据
    /// </summary>
    public partial class BaseDataManager
    {
        #region 解析更新基础数据
        /// <summary>
        /// 解析时段包
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultPackageTime(string dataString)
        {
            // Null or empty input ends the call at once, so nothing is read from the managers.
            if (string.IsNullOrEmpty(dataString)) return;
            List<PackageTimeParam> mList = JsonHelper.FromJson<List<PackageTimeParam>>(dataString);
            // A list that fails to parse, or is empty, also leaves stored data untouched.
            if (mList == null || mList.Count == 0) return;

            // A null result becomes an empty list, so every incoming package is then treated as
            // new.
            List<sale_package_data> allPackageInfos = MarketingProgramManager.Instance.GetPackageDataModelList(1);
            if (allPackageInfos == null) allPackageInfos = new List<sale_package_data>();

            List<sale_package_detail> allPreferentialDetails = MarketingProgramManager.Instance.GetPackageDetailModelList();

            List<base_goods_info> allServicePackageInfo = GoodsManagement.Instance.GetGoodsModelList();

            List<base_server_item_info> allServiceItemInfos = GoodsManagement.Instance.GetServiceItemModelList();

            List<base_goods_type> allGoodsTypes = GoodsManagement.Instance.GetGoodsTypeModelList();

            foreach (PackageTimeParam model in mList)
            {
                // Matching is by package number against the list read before the loop, so packages
                // added earlier in this same call are not found here.
                sale_package_data newPackageModel = allPackageInfos.FirstOrDefault(m => m.v_no == model.no);
                if (newPackageModel == null)
                {
                    newPackageModel = new sale_package_data();
                    // The creation time is set only for new packages; an existing package keeps
                    // its own.
                    newPackageModel.t_create_time = DateTime.Now;
                }

                newPackageModel.v_no = model.no;
                newPackageModel.v_name = model.name;
                newPackageModel.v_shortcodes = model.shortcodes;
                // Prices, points and flags arrive as strings and are converted here, field by
                // field, with ConvertStringToDecimal or ConvertStringToInt.
                newPackageModel.f_price = model.price.ConvertStringToDecimal();
                newPackageModel.f_mem_price = model.memPrice.ConvertStringToDecimal();
                newPackageModel.f_cost_price = model.costPrice.ConvertStringToDecimal();
                newPackageModel.f_integral_number = model.integralNumber.ConvertStringToDecimal();
                newPackageModel.i_enable_integral = model.enableIntegral.ConvertStringToInt();
                // Every package written by this method is flagged as a time package, whatever the
                // input says.
                newPackageModel.i_combination_time_Package = 1;
                newPackageModel.i_version = model.version.ConvertStringToInt();
                // Existing details are removed only when the incoming package has entries and
                // stored details for its number exist. With a null or empty timeList the old
                // details stay, and no new ones are added.
                if (model.timeList != null && model.timeList.Count() > 0)
                {
                    List<sale_package_detail> preferential = allPreferentialDetails.Where(m => m.v_package_no == model.no).ToList();
                    if (preferential != null && preferential.Count > 0)
                    {
                        MarketingProgramManager.Instance.DeletePacageDetial(newPackageModel);
                    }
                }
                List<sale_package_detail> details = new List<sale_package_detail>();
                // A null timeList is treated as empty, so the loop is skipped.
                foreach (timeModel timeInfoModel in model.timeList ?? new List<timeModel>())
                {
                    base_server_item_info serviceItem = null;
                    sale_package_detail detail = new sale_package_detail();
                    base_goods_info good = null;
                    base_goods_type type_good = null;
                    // Without goods types no entry can be resolved, so every entry is skipped.
                    if (allGoodsTypes == null || allGoodsTypes.Count == 0) continue;

                    // Type 1 looks up a goods record; any other type value looks up a service
                    // item. Each entry is dropped if its record or the record's goods type is
                    // missing.
                    if (timeInfoModel.type.ConvertStringToInt() == 1)
                    {
                        if (allServicePackageInfo == null || allServicePackageInfo.Count == 0) continue;
                        good = allServicePackageInfo.FirstOrDefault(o => o.v_no == timeInfoModel.goodNo);
                        if (good == null) continue;
                        type_good = allGoodsTypes.FirstOrDefault(m => m.pk == good.i_type_pk);
                        if (type_good == null) continue;
                    }
                    else
                    {
                        if (allServiceItemInfos == null || allServiceItemInfos.Count == 0) continue;
                        serviceItem = allServiceItemInfos.FirstOrDefault(o => o.v_no == timeInfoModel.goodNo);
                        if (serviceItem == null) continue;
                        type_good = allGoodsTypes.FirstOrDefault(m => m.pk == serviceItem.i_type_pk);
                        if (type_good == null) continue;
                    }

                    detail.t_create_time = DateTime.Now;
                    detail.v_package_no = model.no;
                    detail.f_price = timeInfoModel.price.ConvertStringToDecimal();
                    detail.i_count = timeInfoModel.count.ConvertStringToInt();
                    detail.i_default = timeInfoModel.required.ConvertStringToInt();
                    detail.i_type = timeInfoModel.type.ConvertStringToInt();
                    // The goods fields are filled only for type 0 or type 1. For example, type "2"
                    // goes through the service item lookup, but neither branch matches, so the row
                    // keeps only the package number, price, count, default flag and type.
                    if (detail.i_type == 0 && serviceItem != null)
                    {
                        detail.i_good_pk = serviceItem.pk;
                        detail.v_good_no = serviceItem.v_no;
                        detail.v_good_name = serviceItem.v_name;
                        detail.i_good_type_pk = type_good.pk;
                        detail.v_good_type_name = type_good.v_name;
                    }
                    else if (detail.i_type == 1 && type_good != null)
                    {
                        detail.i_good_pk = good.pk;
                        detail.v_good_no = good.v_no;
                        detail.v_good_name = good.v_name;
                        detail.i_good_type_pk = type_good.pk;
                        detail.v_good_type_name = type_good.v_name;
                    }
                    details.Add(detail);
                }

                // A package loaded from the stored list is updated. One built above, expected to
                // have no positive pk, is added instead. In both cases every collected detail row
                // is then inserted.
                if (newPackageModel.pk > 0)
                {
                    // The log line names the package number and name so each sync change can be
                    // traced.
                    string text = "修改时段包：" + newPackageModel.v_no + ",时段包名称：" + newPackageModel.v_name;
                    Common.SystemLogger.InsertLoggerToSystem("系统同步信息", text, 0);
                    MarketingProgramManager.Instance.UpdatePackageData(newPackageModel);
                    foreach (sale_package_detail detail in details)
                    {
                        MarketingProgramManager.Instance.AddPackageDetail(detail);
                    }
                }
                else
                {
                    string text = "新增时段包：" + newPackageModel.v_no + ",时段包名称：" + newPackageModel.v_name;
                    Common.SystemLogger.InsertLoggerToSystem("系统同步信息", text, 0);
                    MarketingProgramManager.Instance.AddPackageData(newPackageModel);
                    foreach (sale_package_detail detail in details)
                    {
                        MarketingProgramManager.Instance.AddPackageDetail(detail);
                    }
                }
            }
        }
        #endregion

        #region 指令收发
        /// <summary>
        /// 更新基础数据处理,删除某一数据库信息
        /// </summary>
        /// <param name="dataString">json字符串</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deletePackage(String dataString)
        {
            // Each entry contributes only its number. Numbers with no stored package are passed
            // over.
            List<VersionParam> mList = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (mList == null || mList.Count == 0) return;
            List<sale_package_data> packageDatas = MarketingProgramManager.Instance.GetPackageDataModelList();
            // With no stored packages there is nothing to match, so the method returns.
            if (packageDatas == null || packageDatas.Count == 0) return;
            foreach (VersionParam model in mList)
            {
                sale_package_data packageData = packageDatas.FirstOrDefault(m => m.v_no == model.no);
                if (packageData != null)
                {
                    string text = "删除时段包：" + packageData.v_no + ",时段包名称：" + packageData.v_name;
                    Common.SystemLogger.InsertLoggerToSystem("系统同步信息", text, 0);
                }
                else //不删除此项
                {
                    // An unmatched number is skipped, and neither a log line nor a delete is
                    // issued for it.
                    continue;
                }

                // The delete happens only after the log line for a matched package, and it is
                // keyed by that package's pk.
                MarketingProgramManager.Instance.DeletePackageData(packageData.pk);
            }
        }
        #endregion
    }
}

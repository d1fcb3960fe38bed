/*
 * Combines a bill's loose single-quantity dish lines into combo-meal package lines, using package
 * definitions and their detail lines loaded from MarketingProgramManager. The in-place path,
 * mergeItemComboInfo, edits the given list: it appends a package line and turns the matched dishes
 * into zero-priced Gift lines linked to it, then repeats until a pass merges nothing. The newer
 * path, newMergeItemComboInfo, leaves its input untouched. It returns new package lines plus
 * deep-cloned Gift copies, built by listing combinations of matched dish pks and keeping only
 * those that fit the package's detail lines. Both paths reload package data into the two shared
 * static fields on every call, and both derive how many dishes a package needs with the same
 * combo-amount rule.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using VallaNia.Models.Model;

#endregion

namespace ElmeVia.Modules.ItemsManager
{
    public class PackageDataManager
    {
        /// <summary>
        /// Package definitions from the latest load. mergeItemComboInfo stores the full list here,
        /// while newMergeItemComboInfo replaces it with its filtered, ordered list; the field is
        /// shared by all callers and overwritten on each call.
        /// </summary>
        public static List<sale_package_data> m_packageDataList;

        /// <summary>
        /// All package detail lines from the latest load; a detail belongs to a package when its
        /// v_package_no equals the package's v_no.
        /// </summary>
        public static List<sale_package_detail> m_packageDetail;

        /// <summary>
        /// 合并套餐详情
        /// </summary>
        /// <param name="itemModelList"></param>
        public static void mergeItemComboInfo(List<bill_prestore_item> itemModelList)
        {
            // Does nothing when the list is empty or the manual-adjust combo device setting is
            // unset or "0".
            if(itemModelList == null || itemModelList.Count == 0) { return; }

            string flag = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_manual_adjust_combo_meal);

            if(string.IsNullOrEmpty(flag) || flag == "0") { return; }

            m_packageDataList = MarketingProgramManager.Instance.GetPackageDataModelList();

            m_packageDetail = MarketingProgramManager.Instance.GetPackageDetailModelList();

            if(m_packageDataList == null || m_packageDataList.Count == 0) { return; }

            // Only packages with i_checkout_combination_flag 1 take part, tried in ascending
            // i_auto_combination_combo_number, so a lower number gets first claim on dishes that
            // several packages could use.
            var packageDataList = m_packageDataList.Where(w => w.i_checkout_combination_flag == 1)
                .OrderBy(w => w.i_auto_combination_combo_number).ToList();

            List<sale_package_detail> packageDetailList = null;

            var m_mergeCount = 0;

            var m_mergeFlag = false;

            foreach(var row in packageDataList)
            {
                // Sorting by i_default descending puts required detail lines (i_default 1) first,
                // so a package missing a required dish is rejected as early as possible.
                packageDetailList = m_packageDetail.Where(w => w.v_package_no == row.v_no)
                    .OrderByDescending(w => w.i_default).ToList();

                if(packageDetailList == null || packageDetailList.Count == 0) { continue; }

                // A successful merge turns its matched dishes into Gift lines, which the
                // eligibility filter no longer accepts, so later packages in this pass only see
                // the remaining Order dishes.
                m_mergeFlag = m_mergeItemComboInfo(packageDetailList, itemModelList, row);

                if(m_mergeFlag)
                {
                    m_mergeCount += 1;
                }
            }

            // Recursing on the same list, with package data reloaded, lets leftover dishes form
            // further packages, for example a second full set of the same dishes; recursion ends
            // on the first pass in which no package merges.
            if(m_mergeCount > 0)
            {
                //重复合并
                mergeItemComboInfo(itemModelList);
            }
        }

        /// <summary>
        /// Tries to form one instance of rowModel, cast to sale_package_data, from itemModelList.
        /// It returns false without touching the list when the combo amount is out of range, a
        /// required dish is missing, or too few detail lines match; otherwise it appends a package
        /// line, converts the matched dishes and returns true.
        /// </summary>
        private static bool m_mergeItemComboInfo(List<sale_package_detail> packageDetailModelList,
            List<bill_prestore_item> itemModelList, object rowModel)
        {
            if(packageDetailModelList == null || packageDetailModelList.Count == 0 ||
                itemModelList == null || itemModelList.Count == 0)
            {
                return false;
            }

            var packageDetailModelListCount = packageDetailModelList.Count;

            // Count of required detail lines. With the combo flag on, the configured amount must
            // lie between this and the total detail count. Example: with 5 details, 2 of them
            // required, an amount of 3 passes, 1 fails (below 2) and 6 fails (above 5).
            var packageDetailComboCount = packageDetailModelList.Where(w => w.i_default == 1).ToList().Count;

            // A missing amount counts as zero; packages whose combo flag is not 1 then overwrite
            // it with the detail count.
            var packageComboAmount = ((sale_package_data)rowModel).i_enabled_item_auto_combination_combo_amount.GetValueOrDefault();

            if(((sale_package_data)rowModel).i_enabled_item_auto_combination_combo_flag == 1)
            {
                if(packageComboAmount < packageDetailComboCount)
                {
                    return false;
                }
                else if(packageComboAmount > packageDetailModelListCount)
                {
                    return false;
                }
            }
            else
            {
                // With the flag off, every detail line must be matched, so the needed amount
                // becomes the detail count.
                packageComboAmount = packageDetailModelListCount;
            }

            bill_prestore_item itemModel = null;

            // Counts detail lines that found an eligible dish; an optional line without one is
            // just skipped.
            var m_defaultItemCount = 0;

            foreach(var row in packageDetailModelList)
            {
                // Only unsettled, active, ordered (or untyped) single-quantity lines that are not
                // in the i_ydc state 2 or 3 count toward a match. Each detail line looks for one such
                // dish.
                itemModel = itemModelList.FirstOrDefault(w => (w.v_trade_no == null || w.v_trade_no == "") &&
                    w.i_status == 0 &&
                    (w.i_item_list_type == StatusManager.BillsItemType.Order.ToString() || w.i_item_list_type == null) &&
                    w.i_item_classify == row.i_type && w.f_amount == 1 && w.i_item_pk == row.i_good_pk &&
                    w.i_ydc != 2 && w.i_ydc != 3);

                if(itemModel != null)
                {
                    m_defaultItemCount += 1;

                    continue;
                }

                //必选的。表示必须存在
                if(row.i_default == 1)
                {
                    // A required detail line without an eligible dish rejects the whole package
                    // before anything is added.
                    return false;
                }
            }

            //可选的存在数量小于等于0时
            if(packageComboAmount > m_defaultItemCount || packageComboAmount < 1)
            {
                // Example: an amount of 3 with only 2 matched detail lines gives 3 > 2, so there
                // is no merge; an amount below 1 is also rejected.
                return false;
            }

            itemModel = new bill_prestore_item();

            // The package line is filled from the package definition with a quantity of one. It
            // then takes the bill, sp and room values of the first line in the list.
            ItemsComManager.Instance.AddPrestoreItem(itemModel, null, null, (sale_package_data)rowModel, decimal.One);

            //添加套餐数据
            itemModel.i_op_status = 1; //点菜状态
            itemModel.v_bills_no = itemModelList[0].v_bills_no;
            itemModel.v_sp_no = itemModelList[0].v_sp_no;
            itemModel.v_sp_name = itemModelList[0].v_sp_name;
            itemModel.v_room_no = itemModelList[0].v_room_no;
            itemModel.v_room_name = itemModelList[0].v_room_name;
            itemModelList.Add(itemModel);

            // Key of the new package line; each converted dish stores it in v_relevance_key to
            // link back to this package.
            var dishKey = itemModel.v_dishes_key;

            // Reused here as the count of dishes converted in this second pass.
            m_defaultItemCount = 0;

            //添加关联数据
            foreach(var row in packageDetailModelList)
            {
                // This filter also excludes i_ydc state 3, as the validation pass does, so the
                // same dishes that were validated are found here.
                itemModel = itemModelList.FirstOrDefault(w => (w.v_trade_no == null || w.v_trade_no == "") &&
                    w.i_status == 0 &&
                    (w.i_item_list_type == StatusManager.BillsItemType.Order.ToString() || w.i_item_list_type == null) &&
                    w.i_item_classify == row.i_type && w.f_amount == 1 && w.i_item_pk == row.i_good_pk &&
                    w.i_ydc != 2 && w.i_ydc != 3);

                if(itemModel != null)
                {
                    m_defaultItemCount += 1;

                    //存量大于自动合并数量直接结束
                    if(((sale_package_data)rowModel).i_checkout_combination_type == 1 &&
                        ((sale_package_data)rowModel).i_enabled_item_auto_combination_combo_amount < m_defaultItemCount)
                    {
                        // With i_checkout_combination_type 1, conversion stops once the count
                        // passes the configured amount. Example: with an amount of 3 and 4
                        // matching dishes, the fourth raises the count to 4, 3 < 4 breaks, and
                        // only three dishes become Gift lines. The comparison uses the raw
                        // nullable amount, and a null amount never triggers the break.
                        break;
                    }

                    // Removing and re-adding moves the dish to the end of the list. Once it is a
                    // Gift, the filter above skips it, so a later detail line with the same type
                    // and pk picks a different dish.
                    itemModelList.Remove(itemModel);

                    itemModel.i_item_list_type = StatusManager.BillsItemType.Gift.ToString();
                    itemModel.f_total_money = 0;
                    itemModel.v_relevance_key = dishKey;
                    itemModelList.Add(itemModel);

                    continue;
                }
            }

            return true;
        }

        /// <summary>
        /// 获得自动合并套餐详情
        /// </summary>
        /// <param name="sellProductInfoList">已生成套餐列表</param>
        public static List<bill_prestore_item> getPackageDetailModel(
            System.Collections.ObjectModel.ObservableCollection<SellProductInfoModel> sellProductInfoList)
        {
            // Returns null for an empty collection or when no line qualifies. Otherwise it returns
            // the PrestoreItem of each line that is unsettled, has status 0, is Order or untyped,
            // has quantity 1 and has i_ydc not 2; unlike the in-place merge filter, i_ydc 3 is not
            // excluded.
            if(sellProductInfoList == null || sellProductInfoList.Count == 0)
            {
                return null;
            }

            // Filtering runs on a List copy, so the observable collection itself is not changed.
            var sellProductInfoModel = new List<SellProductInfoModel>(sellProductInfoList);

            sellProductInfoModel = sellProductInfoModel.Where(w =>
                w.PrestoreItem != null &&
                (w.PrestoreItem.v_trade_no == null || w.PrestoreItem.v_trade_no == "") &&
                w.PrestoreItem.i_status == 0 &&
                (w.PrestoreItem.i_item_list_type == StatusManager.BillsItemType.Order.ToString() ||
                w.PrestoreItem.i_item_list_type == null) &&
                w.PrestoreItem.f_amount == 1 && w.PrestoreItem.i_ydc != 2).ToList();

            if(sellProductInfoModel == null || sellProductInfoModel.Count == 0)
            {
                return null;
            }

            // These are the same bill_prestore_item instances the collection holds, not copies.
            var itemModelList = sellProductInfoModel.Select(s => s.PrestoreItem).ToList();

            return itemModelList;
        }

        /// <summary>
        /// 合并套餐详情
        /// </summary>
        /// <param name="itemModelList"></param>
        public static List<bill_prestore_item> newMergeItemComboInfo(List<bill_prestore_item> itemModelList)
        {
            // Returns null on empty input or when there is no package data. Otherwise it returns a
            // list, possibly empty, of new package lines each followed by its Gift clones, and
            // itemModelList is not modified. Unlike mergeItemComboInfo, the device setting is not
            // consulted.
            if(itemModelList == null || itemModelList.Count == 0) { return null; }

            m_packageDataList = MarketingProgramManager.Instance.GetPackageDataModelList();

            m_packageDetail = MarketingProgramManager.Instance.GetPackageDetailModelList();

            if(m_packageDataList == null || m_packageDataList.Count == 0) { return null; }

            // Same filter and order as the in-place path, but the result is written back into the
            // static field.
            m_packageDataList = m_packageDataList.Where(w => w.i_checkout_combination_flag == 1)
                .OrderBy(w => w.i_auto_combination_combo_number).ToList();

            List<sale_package_detail> packageDetailList = null;

            List<bill_prestore_item> useItemModelList = new List<bill_prestore_item>();

            List<bill_prestore_item> packageItemList = null;

            foreach(var row in m_packageDataList)
            {
                packageDetailList = m_packageDetail.Where(w => w.v_package_no == row.v_no)
                    .OrderByDescending(w => w.i_default).ToList();

                if(packageDetailList == null || packageDetailList.Count == 0) { continue; }

                // Receives the number of dishes one package instance needs.
                var default_flag = 0;

                if(!use_newMergePackage(row, packageDetailList, out default_flag))
                {
                    continue;
                }

                // Skips packages whose configured amount is 0 while having no required lines, a
                // case use_newMergePackage accepts.
                if(default_flag == 0) { continue; }

                packageItemList = null;

                // Collects every line matching any detail line's type and pk; a line that matches
                // two detail lines is collected twice.
                if(_mergePackageValidateItem(packageDetailList, default_flag, itemModelList, ref packageItemList) &&
                    packageItemList != null)
                {
                    //已扫描菜品列表
                    var itemSaleList = packageItemList.Select(s => s.pk.ToString()).ToList();

                    //不合并原则：从前往后
                    //不同的套餐关联参数用来产生不同的套餐数据
                    List<List<string>> packageList = new List<List<string>>();

                    // With combination type 0 and more detail lines than needed, combinations of
                    // every size from the detail count down to default_flag are listed, largest
                    // first. Example: 4 details, default_flag 2 and item pks 7, 8 and 9. Size 4
                    // gives nothing, size 3 gives [7,8,9], and size 2 gives [7,8], [7,9] and
                    // [8,9].
                    if(row.i_checkout_combination_type == 0 && packageDetailList.Count > default_flag)
                    {
                        for(int i = packageDetailList.Count; i >= default_flag; i--)
                        {
                            packageList.AddRange(m_getSel<string>(itemSaleList, i));
                        }
                    }
                    else
                    {
                        // Otherwise only combinations of exactly default_flag dishes are listed.
                        packageList = m_getSel<string>(itemSaleList, default_flag);
                    }

                    //处理不同套餐包含相同菜品只生成一个数据
                    packageItemList = packageList_formatData(row, packageList, itemModelList, packageDetailList);

                    //产生的新数据直接使用添加
                    if(packageItemList != null && packageItemList.Count > 0)
                    {
                        useItemModelList.AddRange(packageItemList);
                    }
                }
            }

            // Output from every package is appended. Because the input list is never consumed,
            // different packages may each produce lines for the same dish.
            return useItemModelList;
        }

        //====产生计算套餐所需要的菜品数据===
        /// <summary>
        /// 物理菜品格式优化
        /// </summary>
        /// <param name="rowModel"></param>
        /// <param name="packageList"></param>
        /// <param name="itemModelList"></param>
        /// <param name="packageDetailModelList"></param>
        /// <returns></returns>
        private static List<bill_prestore_item> packageList_formatData(object rowModel, List<List<string>> packageList,
            List<bill_prestore_item> itemModelList, List<sale_package_detail> packageDetailModelList)
        {
            // Turns each accepted combination of pk strings into a new package line followed by
            // Gift clones of its dishes. Returns null when no combinations are given; otherwise
            // returns the list, which may be empty after filtering.
            if(packageList == null || packageList.Count == 0)
            {
                return null;
            }

            List<bill_prestore_item> m_packageDataList = new List<bill_prestore_item>();

            Dictionary<string, string> useItemDict = null;

            // Drops combinations that lack a required dish or hold two eligible dishes for one
            // detail line.
            packageList = packageList_Export(packageList, itemModelList, packageDetailModelList);

            for(int i = 0; i < packageList.Count; i++)
            {
                var packageItem = new bill_prestore_item();

                ItemsComManager.Instance.AddPrestoreItem(packageItem, null, null, (sale_package_data)rowModel, decimal.One);

                //添加套餐数据 详情
                packageItem.i_op_status = 1; //点菜状态
                packageItem.v_bills_no = itemModelList[0].v_bills_no;
                packageItem.v_sp_no = itemModelList[0].v_sp_no;
                packageItem.v_sp_name = itemModelList[0].v_sp_name;
                packageItem.v_room_no = itemModelList[0].v_room_no;
                packageItem.v_room_name = itemModelList[0].v_room_name;

                useItemDict = new Dictionary<string, string>();

                // The package line is added before its dishes, so a break below still leaves it in
                // the result, with only the clones added so far.
                m_packageDataList.Add(packageItem);

                foreach(var v in packageList[i])
                {
                    // The pk strings came from pk.ToString(), so parsing them back finds the
                    // original line.
                    var itemModel = itemModelList.FirstOrDefault(w => w.pk == (int.Parse(v)));

                    if(itemModel == null) { break; }

                    string itemString = itemModel.i_item_classify + "," + itemModel.v_item_no;

                    // Two dishes with the same classify and v_item_no in one combination end the
                    // loop, so only the first of them is cloned into this package.
                    if(useItemDict.ContainsKey(itemString)) { break; }

                    useItemDict.Add(itemString, itemString);

                    // Only the clone is changed, so the caller's original line keeps its Order
                    // type and price.
                    var tempItemModel = CloneExtends.DeepCloneObject(itemModel);
                    tempItemModel.i_item_list_type = StatusManager.BillsItemType.Gift.ToString();
                    tempItemModel.f_total_money = 0;
                    tempItemModel.v_relevance_key = packageItem.v_dishes_key;
                    m_packageDataList.Add(tempItemModel);
                }
            }

            return m_packageDataList;
        }

        /// <summary>
        /// 处理不同套餐包含相同菜品只生成一个数据，以最小子集为标准
        /// </summary>
        /// <param name="packageList"></param>
        /// <param name="itemModelList"></param>
        /// <param name="packageDetailModelList"></param>
        private static List<List<string>> packageList_Export(List<List<string>> packageList,
            List<bill_prestore_item> itemModelList, List<sale_package_detail> packageDetailModelList)
        {
            // A combination is kept only if, for every detail line, it holds at most one eligible
            // dish, and for each required line exactly one. Example: with details A (required) and
            // B (optional), [A-dish, B-dish] passes, while [A-dish, B-dish, second B-dish] fails
            // because B matches two.
            List<bill_prestore_item> m_itemModelList = null;

            List<bill_prestore_item> m_packageItemModelList = null;

            List<List<string>> m_packageDataList = new List<List<string>>();

            for(int i = 0; i < packageList.Count; i++)
            {
                m_itemModelList = new List<bill_prestore_item>();

                bill_prestore_item itemModel = null;

                foreach(var v in packageList[i])
                {
                    // A pk that matches no line is left out rather than failing the combination.
                    itemModel = itemModelList.FirstOrDefault(w => w.pk == (int.Parse(v)));
                    if(itemModel != null)
                    {
                        m_itemModelList.Add(itemModel);
                    }
                }

                var flag = true;

                foreach(var row in packageDetailModelList)
                {
                    // The filter needs an unsettled line with status 0, quantity 1 and type Order
                    // or untyped; unlike the in-place merge, it does not exclude i_ydc 3.
                    m_packageItemModelList = m_itemModelList.Where(w => (w.v_trade_no == null || w.v_trade_no == "") &&
                        w.i_status == 0 &&
                        (w.i_item_list_type == StatusManager.BillsItemType.Order.ToString() || w.i_item_list_type == null) &&
                        w.i_item_classify == row.i_type && w.f_amount == 1 && w.i_item_pk == row.i_good_pk &&
                        w.i_ydc != 2).ToList();

                    //没有必选菜品跳出
                    if(m_packageItemModelList == null || m_packageItemModelList.Count == 0)
                    {
                        if(row.i_default == 1)
                        {
                            flag = false;
                            break;
                        }
                    }

                    //防止下述数据中没有菜品
                    if(m_packageItemModelList == null || m_packageItemModelList.Count == 0)
                    {
                        continue;
                    }
                    else if(m_packageItemModelList.Count > 1)
                    {
                        flag = false;
                        break;
                    }
                }

                if(flag)
                {
                    m_packageDataList.Add(packageList[i]);
                }
            }

            return m_packageDataList;
        }

        /// <summary>
        /// 从数据中选择m个不同的元素，返回组合，
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="allArrayList"></param>
        /// <param name="countNumber"></param>
        private static List<List<T>> m_getSel<T>(List<T> allArrayList, int countNumber) where T : IComparable
        {
            // The in-place sort also reorders the caller's list and puts equal values next to each
            // other, which varCombination relies on to skip duplicates.
            allArrayList.Sort();//排序

            //中间变量
            List<List<T>> m_all_List = new List<List<T>>();
            List<T> m_list_temp = new List<T>();
            varCombination<T>(allArrayList, countNumber, 0, m_list_temp, m_all_List);

            return m_all_List;

        }

        /// <summary>
        /// 从数据中选择m个不同的元素，返回组合，
        /// allArrayList：全排列
        /// countNumber：选几个元素
        /// arrayListIndex：开始下标
        /// listTemp：中间组合结果 
        /// all_List:保存所有组合结果
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="allArrayList"></param>
        /// <param name="countNumber"></param>
        /// <param name="arrayListIndex"></param>
        /// <param name="listTemp"></param>
        /// <param name="all_List"></param>
        private static void varCombination<T>(List<T> allArrayList, int countNumber, int arrayListIndex,
            List<T> listTemp, List<List<T>> all_List) where T : IComparable
        {
            // Backtracking: listTemp holds the current partial pick, and a copy is stored once it
            // reaches countNumber. Example: ["1","2","3"] with a count of 2 yields [1,2], [1,3]
            // and [2,3]; ["1","1","2"] yields only [1,1] and [1,2], because the second "1" is
            // skipped as a choice at the same level. A countNumber larger than the list yields
            // nothing, and 0 yields one empty list.
            if(listTemp.Count == countNumber)
            {
                all_List.Add(new List<T>(listTemp));
                return;
            }

            for(int i = arrayListIndex; i < allArrayList.Count; i++)
            {
                if(i > arrayListIndex && allArrayList[i].CompareTo(allArrayList[i - 1]) == 0)
                    continue;//中间如果有相同的元素则不计算，避免重复

                listTemp.Add(allArrayList[i]);

                // The next pick starts at i + 1, so elements keep list order and each position is
                // used at most once.
                varCombination(allArrayList, countNumber, i + 1, listTemp, all_List);//递归的使用回溯算法

                // Removing the last pick restores listTemp before the next i is tried.
                listTemp.RemoveAt(listTemp.Count - 1);  //第归算法的层次非常重要，千万不要丢了，否则结果会出现重复
            }
        }
        //====产生计算套餐所需要的菜品数据===

        private static bool _mergePackageValidateItem(List<sale_package_detail> packageDetailModelList,
            int default_flag, List<bill_prestore_item> itemModelList,
            ref List<bill_prestore_item> packageItemList)
        {
            // Matching ignores status, type and quantity; any line with the detail's classify and
            // pk counts. The check succeeds when every required detail line has a match and at
            // least default_flag detail lines matched. Example: with default_flag 3 and 4 details
            // of which 3 matched, it returns true.
            List<bill_prestore_item> m_itemModelList = null;

            packageItemList = new List<bill_prestore_item>();

            var m_defaultItemCount = 0;

            foreach(var row in packageDetailModelList)
            {
                m_itemModelList = itemModelList.Where(w => w.i_item_classify == row.i_type &&
                    w.i_item_pk == row.i_good_pk).ToList();

                if(m_itemModelList != null && m_itemModelList.Count > 0)
                {
                    m_defaultItemCount += 1;

                    packageItemList.AddRange(m_itemModelList);

                    continue;
                }

                //必选的。表示必须存在
                if(row.i_default == 1)
                {
                    return false;
                }
            }

            if(default_flag > m_defaultItemCount || default_flag < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same range rule as m_mergeItemComboInfo. With the flag on, the configured
        /// amount must lie between the required count and the total count; with it off, every
        /// detail line is needed. Example: 5 details, 2 required, flag on and an amount of 4 give
        /// default_flag 4, while a null amount reads as 0 and fails whenever any line is required.
        /// </summary>
        private static bool use_newMergePackage(sale_package_data spdModel,
            List<sale_package_detail> packageDetailModelList, out int default_flag)
        {
            default_flag = 0;

            int packageDetailModelListCount = packageDetailModelList.Count,
                packageDetailComboCount = packageDetailModelList.Where(w => w.i_default == 1).ToList().Count,
                packageComboAmount = spdModel.i_enabled_item_auto_combination_combo_amount.GetValueOrDefault();

            if(spdModel.i_enabled_item_auto_combination_combo_flag == 1)
            {
                if(packageComboAmount < packageDetailComboCount)
                {
                    return false;
                }
                else if(packageComboAmount > packageDetailModelListCount)
                {
                    return false;
                }
            }
            else
            {
                packageComboAmount = packageDetailModelListCount;
            }

            default_flag = packageComboAmount;

            return true;
        }
    }
}

/*
 * Static helpers that sit between callers and EmployeeManager for staff commission rules, member
 * commission rules, versioned basic parameters and model data. Read helpers take lists of loaded
 * entity objects, cast each one to its entity type, copy selected fields into a result-param
 * object and serialize it with FastJSON, giving one JSON string per row. Write helpers build an
 * entity from a param object or from fixed seed rows and pass it to EmployeeManager inside a fresh
 * UnitOfWork over a new ZenrarenDatabaseEntities context, which is disposed as soon as that call
 * returns. The methods share no state. The seeding methods open one context per inserted row, and
 * the current-version marker depends on the empVersion app setting naming a basic-parameter row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using QuaviNex.Log;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.Modules
{
    /// <summary>
    /// 人事工资管理数据模块
    /// </summary>
    public partial class EmpDataManager
    {
        #region 工资周期参数
        /// <summary>
        /// 单一工资周期参数版本
        /// </summary>
        /// <returns></returns>
        public static string EmpSalarySingleParamter()
        {
            // There is no lookup or configuration read, so every call returns the same string, and
            // changing it changes the value seen by every caller at once.
            return "4";
        }
        #endregion

        #region 工号商品关联表

        #region 删除员工商品相关的提成配置信息

        /// <summary>
        /// 删除员工商品相关的提成配置信息
        /// </summary>
        private static void deleteGoodsItemPushMoneyListsByItemType()
        {

            // A new context and unit of work are built for this one call and disposed when the
            // using block ends, so the delete has to finish inside EmployeeManager before control
            // leaves the block. Nothing is returned, so a caller cannot tell from here how many
            // rows, if any, were removed.
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var inEmployeeManager = new EmployeeManager(unitOfWork);
                inEmployeeManager.deleteGoodsItemPushMoneyListsByItemType();
            }
        }

        #endregion

        #endregion

        #region 门店商品管理

        #region 获取门店商品信息

        /// <summary>
        /// 获取门店商品信息
        /// </summary>
        /// <param name="tempList"></param>
        /// <returns></returns>
        public static List<string> getStoreGoodsListsByJson(List<Object> tempList)
        {
            // The list is created before the guard, so a null or empty input gives an empty list
            // and never null.
            List<String> jsonList = new List<String>();
            if (tempList != null && tempList.Count > 0)
            {
                foreach (var temp in tempList)
                {
                    // This is a direct cast. An element of any other type throws
                    // InvalidCastException and the whole list is lost. A null element passes the
                    // cast but fails on the first member access below.
                    base_goods_info param = (base_goods_info)temp;
                    // Only the key, name, number and short code are exposed. pk is turned into
                    // text, so the JSON carries paramKey as a string: for example, pk 42 becomes
                    // "42".
                    StoreGoodsReturnParam paramOne = new StoreGoodsReturnParam
                    {
                        paramKey = param.pk.ToString(),
                        name = param.v_name,                      
                        no = param.v_no,
                        shortCode = param.v_short_code
                    };
                    // Each row is serialized on its own, so the result is a list of separate JSON
                    // objects in input order, not one JSON array.
                    string jsonString = FastJSON.JSON.ToJSON(paramOne);
                    jsonList.Add(jsonString);
                }
            }
            return jsonList;
        }

        #endregion

        #endregion

        #region 绩效提成管理

        #region 获取绩效提成信息

        /// <summary>
        /// 获取绩效提成信息
        /// </summary>
        /// <param name="tempList">数据集合</param>
        /// <returns></returns>
        public static List<String> getPerformanceCommissionListsByJson(List<Object> tempList)
        {
            // Same guard as the store-goods helper: a null or empty input gives an empty list,
            // never null.
            List<String> jsonList = new List<String>();
            if (tempList != null && tempList.Count > 0)
            {
                foreach (var temp in tempList)
                {
                    // The same direct-cast rule holds: every element must be an
                    // emp_performance_commission, or the loop throws partway and no list is
                    // returned.
                    emp_performance_commission param = (emp_performance_commission)temp;
                    // The mapping mirrors AddPerformanceCommission. v_staff_name is published as
                    // performanceName, the symbol, combination and state columns go out through
                    // ToString, and bounds, cost and sale money are copied as they are. paramKey
                    // carries pk as text so that UpdatePerformanceCommission can turn it back with
                    // Convert.ToInt32.
                    EmpAchievementCommissionParam paramOne = new EmpAchievementCommissionParam
                    {
                        paramKey = param.pk.ToString(),
                        performanceName = param.v_staff_name,
                        startTime = param.s_start_time_menu,
                        endTime = param.s_end_time_menu,
                        symbolOne = param.v_commision_percent_symbol_one.ToString(),
                        percentStart = param.n_commision_percent_start,
                        symbolTwo = param.v_commision_percent_symbol_two.ToString(),
                        percentEnd = param.n_commision_percent_end,
                        combinationOne = param.v_symbol_combination_one.ToString(),
                        symbolThree = param.v_commision_percent_symbol_three.ToString(),
                        cost = param.n_commision_cost,
                        symbolFour = param.v_commision_percent_symbol_four.ToString(),
                        money = param.n_sale_money,
                        combinationTwo = param.v_symbol_combination_two.ToString(),
                        stateFlag = param.v_state_flag.ToString()
                    };
                    // One JSON string per rule row, in the order the rows were given.
                    string jsonString = FastJSON.JSON.ToJSON(paramOne);
                    jsonList.Add(jsonString);
                }
            }
            return jsonList;
        }

        #endregion

        #region 删除提成信息

        /// <summary>
        /// 删除提成参数设置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool DeletePerformanceCommission(int id)
        {
            // The bool comes from EmployeeManager and is read before the context is disposed. The
            // id is passed on unchecked, so a zero or negative id reaches the manager unchanged.
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.DeletePerformanceCommission(id);
            }
        }

        #endregion

        #region 批量更新提成信息

        /// <summary>
        /// 批量更新提成信息
        /// </summary>
        /// <param name="performanceCommissionParam"></param>
        /// <returns></returns>
        public static bool UpdateBatchPerformanceCommission(EmpAchievementCommissionParam performanceCommissionParam)
        {
            // Only the name is set on the entity. The key, bounds, symbols, amounts and state flag
            // keep their defaults. How this name is used to pick and change rows is left to
            // EmployeeManager.UpdatePerformanceCommission, the same call that
            // UpdatePerformanceCommission below makes with a fully filled entity.
            emp_performance_commission param = new emp_performance_commission
            {
                v_staff_name = performanceCommissionParam.performanceName
            };
            // Fresh context per call; the manager's result is returned directly.
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.UpdatePerformanceCommission(param);
            }
        }

        #endregion

        #region 更新绩效提成信息

        /// <summary>
        /// 更新绩效提成信息
        /// </summary>
        /// <param name="performanceCommissionParam"></param>
        /// <returns></returns>
        public static bool UpdatePerformanceCommission(EmpAchievementCommissionParam performanceCommissionParam)
        {
            // Only the key and the rule's bounds, symbols, amounts and state flag are copied. Name,
            // dates and v_performance_ID stay at their defaults.
            emp_performance_commission param = new emp_performance_commission
            {
                pk = Convert.ToInt32(performanceCommissionParam.paramKey),
                v_commision_percent_symbol_one = performanceCommissionParam.symbolOne,
                n_commision_percent_start = performanceCommissionParam.percentStart,
                v_commision_percent_symbol_two = performanceCommissionParam.symbolTwo,
                n_commision_percent_end = performanceCommissionParam.percentEnd,
                v_symbol_combination_one = performanceCommissionParam.combinationOne,
                v_commision_percent_symbol_three = performanceCommissionParam.symbolThree,
                n_commision_cost = performanceCommissionParam.cost,
                v_commision_percent_symbol_four = performanceCommissionParam.symbolFour,
                n_sale_money = performanceCommissionParam.money,
                v_symbol_combination_two = performanceCommissionParam.combinationTwo,
                v_state_flag = performanceCommissionParam.stateFlag
            };
            // Convert.ToInt32 in the initializer runs before this block is entered. A null
            // paramKey therefore gives pk 0, and a non-numeric one throws FormatException before
            // any context is opened.
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.UpdatePerformanceCommission(param);
            }
        }

        #endregion

        #region 批量添加参数绩效数据

        /// <summary>
        /// 批量添加参数绩效数据
        /// </summary>
        /// <param name="newId"></param>
        /// <returns></returns>
        public static bool AddBatchPerformanceCommission(int newId)
        {
            // param is declared outside the lambdas and reassigned by each one. ForEach runs
            // synchronously, so each insert sees the entity built just before it.
            emp_performance_commission param;
            List<EmpAchievementCommissionParam> performanceCommissionParam;

            #region Performance

            // First group: two rows with zero bounds and the same first symbol. They differ in the
            // second comparison (<= versus <), in cost (0 versus 100) and in stateFlag (1 versus
            // 0).
            performanceCommissionParam = new List<EmpAchievementCommissionParam>
            {
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<=", percentEnd = 0, combinationOne = "0", symbolThree = "", symbolFour = "", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "1"},
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<", percentEnd = 0, combinationOne = "0", symbolThree = "", symbolFour = "", money = 0, combinationTwo = "0" , cost = 100, stateFlag = "0"},
            };

            #region Achievement

            // Every seeded row gets v_performance_ID set to newId as text. This ties all twelve
            // rows (2+2+2+3+3) to one parameter version, so calling again with the same newId adds
            // a second set unless the manager rejects it.
            performanceCommissionParam.ForEach(m =>
            {
                // The name and the two time strings are fixed for each group; only the rule fields
                // come from the list element m.
                param = new emp_performance_commission
                {
                    v_performance_ID = newId.ToString(),
                    v_staff_name = "销售额任务值达成提成按销售额",
                    s_start_time_menu = "2016-01-01",
                    s_end_time_menu = "2020-12-01",
                    v_commision_percent_symbol_one = m.symbolOne,
                    n_commision_percent_start = m.percentStart,
                    v_commision_percent_symbol_two = m.symbolTwo,
                    n_commision_percent_end = m.percentEnd,
                    v_symbol_combination_one = m.combinationOne,
                    v_commision_percent_symbol_three = m.symbolThree,
                    n_commision_cost = m.cost,
                    v_commision_percent_symbol_four = m.symbolFour,
                    n_sale_money = m.money,
                    v_symbol_combination_two = m.combinationTwo,
                    v_state_flag = m.stateFlag
                };
                // Each insert opens and disposes its own context, so the seed rows do not go
                // through one shared unit of work.
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    // The bool returned by the manager is discarded, so the loop moves on to the
                    // next row whatever it says.
                    empManager.AddPerformanceCommission(param);
                }
            });

            #endregion


            #region Commission

            // The second group reuses the same local list variable. Both rows have cost 0 and zero
            // bounds, with stateFlags 3 and 2.
            performanceCommissionParam = new List<EmpAchievementCommissionParam>
            {
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<=", percentEnd = 0, combinationOne = "0", symbolThree = "", symbolFour = "", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "3"},
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<", percentEnd = 0, combinationOne = "0", symbolThree = "", symbolFour = "", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "2"},
            };

            #region Achievement

            performanceCommissionParam.ForEach(m =>
            {
                // Same field mapping as the first group; only the fixed name differs.
                param = new emp_performance_commission
                {
                    v_performance_ID = newId.ToString(),
                    v_staff_name = "销售额达成提成按固定值",
                    s_start_time_menu = "2016-01-01",
                    s_end_time_menu = "2020-12-01",
                    v_commision_percent_symbol_one = m.symbolOne,
                    n_commision_percent_start = m.percentStart,
                    v_commision_percent_symbol_two = m.symbolTwo,
                    n_commision_percent_end = m.percentEnd,
                    v_symbol_combination_one = m.combinationOne,
                    v_commision_percent_symbol_three = m.symbolThree,
                    n_commision_cost = m.cost,
                    v_commision_percent_symbol_four = m.symbolFour,
                    n_sale_money = m.money,
                    v_symbol_combination_two = m.combinationTwo,
                    v_state_flag = m.stateFlag
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddPerformanceCommission(param);
                }
            });

            #endregion

            #region Commission

            // Third group: stateFlags 0 and 1, the same values the first group uses. Rows from
            // these two groups are therefore told apart by v_staff_name and not by stateFlag
            // alone.
            performanceCommissionParam = new List<EmpAchievementCommissionParam>
            {
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<=", percentEnd = 0, combinationOne = "0", symbolThree = "", symbolFour = "", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "0"},
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<", percentEnd = 0, combinationOne = "0", symbolThree = "", symbolFour = "", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "1"},
            };

            performanceCommissionParam.ForEach(m =>
            {
                // Built like the earlier groups, under this group's own fixed name.
                param = new emp_performance_commission
                {
                    v_performance_ID = newId.ToString(),
                    v_staff_name = "其他提成",
                    s_start_time_menu = "2016-01-01",
                    s_end_time_menu = "2020-12-01",
                    v_commision_percent_symbol_one = m.symbolOne,
                    n_commision_percent_start = m.percentStart,
                    v_commision_percent_symbol_two = m.symbolTwo,
                    n_commision_percent_end = m.percentEnd,
                    v_symbol_combination_one = m.combinationOne,
                    v_commision_percent_symbol_three = m.symbolThree,
                    n_commision_cost = m.cost,
                    v_commision_percent_symbol_four = m.symbolFour,
                    n_sale_money = m.money,
                    v_symbol_combination_two = m.combinationTwo,
                    v_state_flag = m.stateFlag
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddPerformanceCommission(param);
                }
            });

            #endregion

            #endregion

            #region Check Card

            // Tiered group: the percent ranges are 0 to 100, 100 to 200 and 200 to 999999999. The
            // second comparison and the third and fourth symbols vary by tier. StateFlags are 6, 4
            // and 5 in list order, so flag order does not follow tier order.
            performanceCommissionParam = new List<EmpAchievementCommissionParam>
            {
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<", percentEnd = 100, combinationOne = "0", symbolThree = "<", symbolFour = "<=", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "6"},
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 100, symbolTwo = "<=", percentEnd = 200, combinationOne = "0", symbolThree = "<", symbolFour = "<", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "4"},
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 200, symbolTwo = "<=", percentEnd = 999999999, combinationOne = "0", symbolThree = "<=", symbolFour = "<", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "5"},
            };
            // Three inserts, one per tier, each through its own context.
            performanceCommissionParam.ForEach(m =>
            {
                param = new emp_performance_commission
                {
                    v_performance_ID = newId.ToString(),
                    v_staff_name = "充卡提成按消耗",
                    s_start_time_menu = "2016-01-01",
                    s_end_time_menu = "2020-12-01",
                    v_commision_percent_symbol_one = m.symbolOne,
                    n_commision_percent_start = m.percentStart,
                    v_commision_percent_symbol_two = m.symbolTwo,
                    n_commision_percent_end = m.percentEnd,
                    v_symbol_combination_one = m.combinationOne,
                    v_commision_percent_symbol_three = m.symbolThree,
                    n_commision_cost = m.cost,
                    v_commision_percent_symbol_four = m.symbolFour,
                    n_sale_money = m.money,
                    v_symbol_combination_two = m.combinationTwo,
                    v_state_flag = m.stateFlag
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddPerformanceCommission(param);
                }
            });

            #endregion

            #region Goods Push Money

            // Same three percent tiers and symbols as the previous group, with stateFlags 9, 7 and
            // 8 and a different fixed name.
            performanceCommissionParam = new List<EmpAchievementCommissionParam>
            {
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 0, symbolTwo = "<", percentEnd = 100, combinationOne = "0", symbolThree = "<", symbolFour = "<=", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "9"},
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 100, symbolTwo = "<=", percentEnd = 200, combinationOne = "0", symbolThree = "<", symbolFour = "<", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "7"},
                new EmpAchievementCommissionParam { symbolOne = ">=", percentStart = 200, symbolTwo = "<=", percentEnd = 999999999, combinationOne = "0", symbolThree = "<=", symbolFour = "<", money = 0, combinationTwo = "0" , cost = 0, stateFlag = "8"},
            };
            // Mapped the same way as the tiered group above.
            performanceCommissionParam.ForEach(m =>
            {
                param = new emp_performance_commission
                {
                    v_performance_ID = newId.ToString(),
                    v_staff_name = "开抵用券/积分提成",
                    s_start_time_menu = "2016-01-01",
                    s_end_time_menu = "2020-12-01",
                    v_commision_percent_symbol_one = m.symbolOne,
                    n_commision_percent_start = m.percentStart,
                    v_commision_percent_symbol_two = m.symbolTwo,
                    n_commision_percent_end = m.percentEnd,
                    v_symbol_combination_one = m.combinationOne,
                    v_commision_percent_symbol_three = m.symbolThree,
                    n_commision_cost = m.cost,
                    v_commision_percent_symbol_four = m.symbolFour,
                    n_sale_money = m.money,
                    v_symbol_combination_two = m.combinationTwo,
                    v_state_flag = m.stateFlag
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddPerformanceCommission(param);
                }
            });

            #endregion

            #endregion

            // Reached once every group has been passed to the manager. An exception from any
            // insert leaves the method at that point, and the groups after it are not seeded.
            return true;
        }

        #endregion

        #region 新添绩效提成信息

        /// <summary>
        /// 新添绩效提成信息
        /// </summary>
        /// <param name="performanceCommissionParam"></param>
        /// <returns></returns>
        public static bool AddPerformanceCommission(EmpAchievementCommissionParam performanceCommissionParam)
        {
            // The param object is mapped field for field, including the name and both time
            // strings. pk and v_performance_ID stay at their defaults, unlike the rows
            // AddBatchPerformanceCommission writes, which all carry newId.
            emp_performance_commission param = new emp_performance_commission
            {
                v_staff_name = performanceCommissionParam.performanceName,
                s_start_time_menu = performanceCommissionParam.startTime,
                s_end_time_menu = performanceCommissionParam.endTime,
                v_commision_percent_symbol_one = performanceCommissionParam.symbolOne,
                n_commision_percent_start = performanceCommissionParam.percentStart,
                v_commision_percent_symbol_two = performanceCommissionParam.symbolTwo,
                n_commision_percent_end = performanceCommissionParam.percentEnd,
                v_symbol_combination_one = performanceCommissionParam.combinationOne,
                v_commision_percent_symbol_three = performanceCommissionParam.symbolThree,
                n_commision_cost = performanceCommissionParam.cost,
                v_commision_percent_symbol_four = performanceCommissionParam.symbolFour,
                n_sale_money = performanceCommissionParam.money,
                v_symbol_combination_two = performanceCommissionParam.combinationTwo,
                v_state_flag = performanceCommissionParam.stateFlag
            };
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                // Unlike the batch seeder, this returns the manager's result directly.
                return empManager.AddPerformanceCommission(param);
            }
        }

        #endregion

        #endregion

        #region 会员提成管理

        #region 获取会员提成信息

        /// <summary>
        /// 获取会员提成信息
        /// </summary>
        /// <param name="tempList">数据集合</param>
        /// <returns></returns>
        public static List<String> getEmpMemberListsByJson(List<Object> tempList)
        {
            // A null or empty input gives an empty list.
            List<String> jsonList = new List<String>();
            if (tempList != null && tempList.Count > 0)
            {
                foreach (var temp in tempList)
                {
                    // Each element must be an emp_member_commission; any other type throws
                    // InvalidCastException.
                    emp_member_commission param = (emp_member_commission)temp;
                    // All seven numeric columns and the remark are copied as they are, and
                    // paramKey carries pk as text: for example, pk 7 becomes "7".
                    EmpPersonCommissionParam paramOne = new EmpPersonCommissionParam
                    {
                        paramKey = param.pk.ToString(),
                        staffNo = param.v_staff_no,
                        staffName = param.v_staff_name,
                        percentOne = param.n_percent_discount_one,
                        percentTwo = param.n_percent_discount_two,
                        selfPurchaseCommission = param.n_self_purchase_commission,
                        minusCommission = param.n_minus_commission,
                        watchPerformance = param.n_watch_performance,
                        financePerformance = param.n_finance_performance,
                        expensePercent = param.n_expense_percent,
                        remark = param.v_remark
                    };
                    // Serialized per row, so the result holds one JSON object string per member
                    // commission record.
                    string jsonString = FastJSON.JSON.ToJSON(paramOne);
                    jsonList.Add(jsonString);
                }
            }
            return jsonList;
        }

        #endregion

        #region 删除会员提成

        /// <summary>
        /// 删除会员提成
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool DeleteEmpMember(int id)
        {
            // The id goes to EmployeeManager unchecked, and its bool is returned after the context
            // is disposed.
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.DeleteEmpMember(id);
            }
        }

        #endregion

        #region 批量更新会员提成信息

        /// <summary>
        /// 批量更新会员提成信息
        /// </summary>
        /// <param name="peCommonParam"></param>
        /// <returns></returns>
        public static bool UpdateBatchEmpMember(EmpPersonCommissionParam peCommonParam)
        {
            // Only staff number and name are set, and the rates and remark keep their defaults.
            // This entity and the one UpdateEmpMember builds carry disjoint sets of columns into
            // the same manager call.
            emp_member_commission param = new emp_member_commission
            {
                v_staff_no = peCommonParam.staffNo,
                v_staff_name = peCommonParam.staffName
            };
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.UpdateEmpMember(param);
            }
        }

        #endregion

        #region 更新会员提成信息

        /// <summary>
        /// 更新会员提成信息
        /// </summary>
        /// <param name="peCommonParam"></param>
        /// <returns></returns>
        public static bool UpdateEmpMember(EmpPersonCommissionParam peCommonParam)
        {
            // The seven rates and the remark are copied, but not pk, staff number or name. What
            // this update changes is therefore decided inside EmployeeManager.UpdateEmpMember from
            // the rate fields alone.
            emp_member_commission param = new emp_member_commission
            {
                n_percent_discount_one = peCommonParam.percentOne,
                n_percent_discount_two = peCommonParam.percentTwo,
                n_self_purchase_commission = peCommonParam.selfPurchaseCommission,
                n_minus_commission = peCommonParam.minusCommission,
                n_watch_performance = peCommonParam.watchPerformance,
                n_finance_performance = peCommonParam.financePerformance,
                n_expense_percent = peCommonParam.expensePercent,
                v_remark = peCommonParam.remark
            };
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.UpdateEmpMember(param);
            }
        }

        #endregion

        #region 批量添加参数会员数据

        /// <summary>
        /// 批量添加参数会员数据
        /// </summary>
        /// <returns></returns>
        public static bool AddBatchEmpMember()
        {
            // param is shared by the lambdas below in the same way as in
            // AddBatchPerformanceCommission.
            emp_member_commission param;
            List<EmpPersonCommissionParam> performanceCommissionParam;

            #region Performance

            // Two rows per group. In each group the second row differs from the first only in
            // staff number, name and percentOne (6 versus 5). Every other rate is the same in all
            // four seed rows.
            performanceCommissionParam = new List<EmpPersonCommissionParam>
            {
                new EmpPersonCommissionParam { staffNo = "WN", staffName = "管理提成", percentOne = 6, percentTwo = 0, selfPurchaseCommission = 1, minusCommission = 3, watchPerformance = 30, financePerformance = 6, expensePercent = 30, remark = "" },
                new EmpPersonCommissionParam { staffNo = "NWN", staffName = "管理提成2", percentOne = 5, percentTwo = 0, selfPurchaseCommission = 1, minusCommission = 3, watchPerformance = 30, financePerformance = 6, expensePercent = 30, remark = "" },
            };

            #region Achievement

            // Each row goes through its own context, and the manager's result is discarded. This
            // seeder takes no version key, so calling it twice passes the same four rows to the
            // manager again.
            performanceCommissionParam.ForEach(m =>
            {
                param = new emp_member_commission
                {
                    v_staff_no = m.staffNo,
                    v_staff_name = m.staffName,
                    n_percent_discount_one = m.percentOne,
                    n_percent_discount_two = m.percentTwo,
                    n_self_purchase_commission = m.selfPurchaseCommission,
                    n_minus_commission = m.minusCommission,
                    n_watch_performance = m.watchPerformance,
                    n_finance_performance = m.financePerformance,
                    n_expense_percent = m.expensePercent,
                    v_remark = m.remark
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmpMember(param);
                }
            });

            #endregion


            #region Commission

            // Second group: its own staff numbers and names, with the same rates as the first
            // group.
            performanceCommissionParam = new List<EmpPersonCommissionParam>
            {
                new EmpPersonCommissionParam { staffNo = "JS", staffName = "技师提成", percentOne = 6, percentTwo = 0, selfPurchaseCommission = 1, minusCommission = 3, watchPerformance = 30, financePerformance = 6, expensePercent = 30, remark = "" },
                new EmpPersonCommissionParam { staffNo = "NJS", staffName = "技师提成2", percentOne = 5, percentTwo = 0, selfPurchaseCommission = 1, minusCommission = 3, watchPerformance = 30, financePerformance = 6, expensePercent = 30, remark = "" },
            };

            #region Achievement

            performanceCommissionParam.ForEach(m =>
            {
                // Mapped field for field from the seed row, like the first group.
                param = new emp_member_commission
                {
                    v_staff_no = m.staffNo,
                    v_staff_name = m.staffName,
                    n_percent_discount_one = m.percentOne,
                    n_percent_discount_two = m.percentTwo,
                    n_self_purchase_commission = m.selfPurchaseCommission,
                    n_minus_commission = m.minusCommission,
                    n_watch_performance = m.watchPerformance,
                    n_finance_performance = m.financePerformance,
                    n_expense_percent = m.expensePercent,
                    v_remark = m.remark
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmpMember(param);
                }
            });

            #endregion


            #endregion

            #endregion

            // Returned once all four inserts have been passed to the manager, whatever they
            // returned.
            return true;
        }

        #endregion

        #region 新添会员提成信息

        /// <summary>
        /// 新添会员提成信息
        /// </summary>
        /// <param name="peCommonParam"></param>
        /// <returns></returns>
        public static bool AddEmpMember(EmpPersonCommissionParam peCommonParam)
        {
            // Full mapping of every column except pk.
            emp_member_commission param = new emp_member_commission
            {
                v_staff_no = peCommonParam.staffNo,
                v_staff_name = peCommonParam.staffName,
                n_percent_discount_one = peCommonParam.percentOne,
                n_percent_discount_two = peCommonParam.percentTwo,
                n_self_purchase_commission = peCommonParam.selfPurchaseCommission,
                n_minus_commission = peCommonParam.minusCommission,
                n_watch_performance = peCommonParam.watchPerformance,
                n_finance_performance = peCommonParam.financePerformance,
                n_expense_percent = peCommonParam.expensePercent,
                v_remark = peCommonParam.remark
            };
            // The manager's bool is returned as the result of the add.
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.AddEmpMember(param);
            }
        }

        #endregion

        #endregion

        #region 参数设置

        #region 获取基础参数版本号配置信息

        /// <summary>
        /// 获取基础参数版本号配置信息
        /// </summary>
        /// <param name="vervionList"></param>
        /// <param name="nowVersionList"></param>
        /// <returns></returns>
        public static List<String> getVersionListByJson(List<VersionParam> vervionList, List<emp_basic_parameter> nowVersionList)
        {
            // A null or empty version list gives an empty result. nowVersionList may be null here
            // because every later use of it is guarded.
            List<String> jsonList = new List<String>();
            if (vervionList != null && vervionList.Count > 0)
            {
                // The app setting names the basic-parameter row that holds the current version.
                // When the setting is missing, the list is not filtered and the first row passed
                // in is used as it stands.
                string paramKey = ConfigurationManager.AppSettings["empVersion"];
                int nowInversion = 0;
                if (paramKey != null && nowVersionList != null && nowVersionList.Count > 0)
                {
                    // The filter replaces only the local reference, so the caller's list is not
                    // changed. Example: with rows named A and K and a setting of K, only the K row
                    // is kept.
                    nowVersionList = nowVersionList.Where(p => p.v_parameter_name == paramKey).ToList();
                }
                // Checked again because the filter may leave nothing, in which case nowInversion
                // stays 0.
                if (nowVersionList != null && nowVersionList.Count > 0)
                {
                    // Only the first matching row counts, and a null i_version also gives 0.
                    // Example: i_version 3 gives 3, which is later compared as the string "3".
                    nowInversion = nowVersionList[0].i_version == null ? 0 : Convert.ToInt32(nowVersionList[0].i_version);
                }
                vervionList.ForEach(p =>
                {
                    // This writes into the caller's VersionParam objects. The match is a plain
                    // string comparison, so version "3" matches nowInversion 3 but "03" does not.
                    // When nowInversion fell back to 0, an entry whose version is "0" gets the
                    // marker text.
                    p.startInversion = p.version == nowInversion.ToString() ? "本版本" : "";
                });
                // Serialized after marking, so each JSON string includes the startInversion value
                // just set.
                vervionList.ForEach(m =>
                {
                    string jsonString = FastJSON.JSON.ToJSON(m);
                    jsonList.Add(jsonString);
                });
            }
            return jsonList;
        }

        #endregion

        #region 删除基础参数版本设置      

        /// <summary>
        /// 删除基础参数版本设置      
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool DeleteEmployeeInfo(int id)
        {
            // Same manager call that DeleteEmpModelData makes for its "Basic" case.
            using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
            {
                var empManager = new EmployeeManager(unitOfWork);
                return empManager.DeleteEmployeeInfo(id);
            }
        }

        #endregion

        #region 批量添加基础版本数据

        /// <summary>
        /// 批量添加基础版本数据
        /// </summary>
        /// <param name="newId"></param>
        /// <returns></returns>
        public static bool AddBatchVersionEmployeeInfo(int newId)
        {
            // All seven seeded rows carry newId twice, as text in v_version and as a number in
            // i_version. The number is what getVersionListByJson reads back from the row named by
            // its app setting.
            emp_basic_parameter param;
            List<EmpBasicParamter> empBasicParametersOne;
            List<EmpBasicParamter> empBasicParametersTwo;
            List<EmpBasicParamter> empBasicParametersThree;

            #region Paramter One

            // Group one: three name/value pairs stored as plain strings. The second value packs
            // several times into one string, and nothing here splits it.
            empBasicParametersOne = new List<EmpBasicParamter>
            {
                new EmpBasicParamter { parameterName = "上班时间", parameterValue = "8:30", dicServiceName = ""  },
                new EmpBasicParamter { parameterName = "通知时间", parameterValue = "20:10、20:20、20:30、20:40、20:50", dicServiceName = ""  },
                new EmpBasicParamter { parameterName = "是否无限制查询", parameterValue = "2", dicServiceName = ""  },
            };
            // Rows in this group get n_dic_service_id -1. The three groups differ only in that id,
            // and the ids are written as given without being interpreted.
            empBasicParametersOne.ForEach(m =>
            {
                param = new emp_basic_parameter
                {
                    v_version = newId.ToString(),
                    i_version = newId,
                    v_parameter_name = m.parameterName,
                    v_parameter_value = m.parameterValue,
                    n_dic_service_id = -1,
                    v_dic_service_name = m.dicServiceName
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmployeeInfo(param);
                }
            });

            #endregion

            #region Paramter Two

            // Group two: two rows written with n_dic_service_id 110.
            empBasicParametersTwo = new List<EmpBasicParamter>
            {
                new EmpBasicParamter { parameterName = "到岗率", parameterValue = "100", dicServiceName = ""  },
                new EmpBasicParamter { parameterName = "购物车剔除需求", parameterValue = "1", dicServiceName = ""  },
            };
            // One context per row; the manager's bool is ignored.
            empBasicParametersTwo.ForEach(m =>
            {
                param = new emp_basic_parameter
                {
                    v_version = newId.ToString(),
                    i_version = newId,
                    v_parameter_name = m.parameterName,
                    v_parameter_value = m.parameterValue,
                    n_dic_service_id = 110,
                    v_dic_service_name = m.dicServiceName
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmployeeInfo(param);
                }
            });

            #endregion

            #region Paramter Three

            // Group three: two rows written with n_dic_service_id 111.
            empBasicParametersThree = new List<EmpBasicParamter>
            {
                new EmpBasicParamter { parameterName = "计算工资参考-工资否比例", parameterValue = "60", dicServiceName = ""  },
                new EmpBasicParamter { parameterName = "计算奖发放参考-奖发放比例", parameterValue = "40", dicServiceName = ""  },
            };
            // Same insert pattern as the first two groups.
            empBasicParametersThree.ForEach(m =>
            {
                param = new emp_basic_parameter
                {
                    v_version = newId.ToString(),
                    i_version = newId,
                    v_parameter_name = m.parameterName,
                    v_parameter_value = m.parameterValue,
                    n_dic_service_id = 111,
                    v_dic_service_name = m.dicServiceName
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmployeeInfo(param);
                }
            });

            #endregion

            // Returned after all seven rows have been passed to the manager; the result of each
            // insert does not affect it.
            return true;
        }

        #endregion

        #region 新添加基础版本数据

        /// <summary>
        /// 新添加基础版本数据
        /// </summary>
        /// <param name="newId"></param>
        /// <param name="paramter"></param>
        /// <param name="paramterValue"></param>
        /// <returns></returns>
        public static bool AddVersionEmployeeInfo(int newId, String paramter, string paramterValue)
        {
            // The given name/value pair is written three times under newId, once for each
            // n_dic_service_id the batch seeder uses (-1, 110, 111). A lookup by parameter name
            // alone therefore sees three rows for this version.
            emp_basic_parameter param;
            List<EmpBasicParamter> empBasicParametersOne;
            List<EmpBasicParamter> empBasicParametersTwo;
            List<EmpBasicParamter> empBasicParametersThree;

            #region Paramter One

            // Each list holds exactly one element, so each block below makes exactly one insert.
            empBasicParametersOne = new List<EmpBasicParamter>
            {
                new EmpBasicParamter { parameterName = paramter, parameterValue = paramterValue, dicServiceName = ""  }
            };
            empBasicParametersOne.ForEach(m =>
            {
                // Same mapping as the batch seeder, with the caller's name and value.
                param = new emp_basic_parameter
                {
                    v_version = newId.ToString(),
                    i_version = newId,
                    v_parameter_name = m.parameterName,
                    v_parameter_value = m.parameterValue,
                    n_dic_service_id = -1,
                    v_dic_service_name = m.dicServiceName
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmployeeInfo(param);
                }
            });

            #endregion

            #region Paramter Two

            // Second copy, under n_dic_service_id 110.
            empBasicParametersTwo = new List<EmpBasicParamter>
            {
                new EmpBasicParamter { parameterName = paramter, parameterValue = paramterValue, dicServiceName = ""  }
            };
            empBasicParametersTwo.ForEach(m =>
            {
                param = new emp_basic_parameter
                {
                    v_version = newId.ToString(),
                    i_version = newId,
                    v_parameter_name = m.parameterName,
                    v_parameter_value = m.parameterValue,
                    n_dic_service_id = 110,
                    v_dic_service_name = m.dicServiceName
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmployeeInfo(param);
                }
            });

            #endregion

            #region Paramter Three

            // Third copy, under n_dic_service_id 111.
            empBasicParametersThree = new List<EmpBasicParamter>
            {
                new EmpBasicParamter { parameterName = paramter, parameterValue = paramterValue, dicServiceName = ""  },
            };
            empBasicParametersThree.ForEach(m =>
            {
                param = new emp_basic_parameter
                {
                    v_version = newId.ToString(),
                    i_version = newId,
                    v_parameter_name = m.parameterName,
                    v_parameter_value = m.parameterValue,
                    n_dic_service_id = 111,
                    v_dic_service_name = m.dicServiceName
                };
                using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                {
                    var empManager = new EmployeeManager(unitOfWork);
                    empManager.AddEmployeeInfo(param);
                }
            });

            #endregion

            // Returned once all three copies have been passed to the manager, whatever the manager
            // returned.
            return true;
        }

        #endregion

        #endregion

        #region 模型数据管理

        #region 删除模型数据  

        /// <summary>
        /// 删除模型数据  
        /// </summary>
        /// <param name="id"></param>
        /// <param name="modelParam"></param>
        /// <returns></returns>
        public static bool DeleteEmpModelData(int id, String modelParam)
        {
            // A switch on a string is an exact, case-sensitive comparison. A null or unrecognised
            // modelParam falls to default, and the method returns false without opening a context;
            // for example, "basic" in lower case returns false.
            switch (modelParam)
            {
                // "Basic" goes to the same manager call as DeleteEmployeeInfo above.
                case "Basic":
                    // Each case returns from inside its using block, so the result is read before
                    // the context is disposed and no case falls through to the next.
                    using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                    {
                        var empManager = new EmployeeManager(unitOfWork);
                        return empManager.DeleteEmployeeInfo(id);
                    }
                // Deletes member commission model rows for this id.
                case "EmpPerCommission":
                    using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                    {
                        var empManager = new EmployeeManager(unitOfWork);
                        return empManager.DeleteEmpMemberModelLists(id);
                    }
                // Deletes salary money model rows for this id.
                case "EmpSalaryMoney":
                    using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                    {
                        var empManager = new EmployeeManager(unitOfWork);
                        return empManager.DeleteEmpSalaryMoneyModelLists(id);
                    }
                // Deletes goods push money model rows for this id.
                case "EmpGoodsCommission":
                    using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                    {
                        var empManager = new EmployeeManager(unitOfWork);
                        return empManager.DeleteEmpGoodsPushMoneyModelLists(id);
                    }
                // Deletes performance commission model rows for this id.
                case "EmpPerformance":
                    using (var unitOfWork = new UnitOfWork(new ZenrarenDatabaseEntities()))
                    {
                        var empManager = new EmployeeManager(unitOfWork);
                        return empManager.DeleteEmpPerformanceCommissionModelLists(id);
                    }
                default:
                    break;
            }
            // Reached only through default, so false here always means the model name was not
            // recognised and never that a delete failed.
            return false;
        }

        #endregion

        #endregion
    }
}

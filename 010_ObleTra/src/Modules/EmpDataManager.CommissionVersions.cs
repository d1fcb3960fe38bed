/*
 * Compares a list of staff name and version pairs, parsed from JSON, with locally stored
 * commission rows for three kinds of commission: goods, performance and card recharge. Each parse
 * method returns two groups of names, concatenated in this order: names present on both sides
 * whose versions differ, then names in the input that have no local row. The performance and
 * recharge variants also delete local rows whose staff name is absent from the input, or every
 * local row when the input is null or empty. Rows whose i_version is 0 are never deleted, and each
 * successful deletion is written to the system log. For example, with input [A v2, B v1] and local
 * rows [A v3, C v1], the result is [A, B] and the C row is deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using GarviTro;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        #region 更新员工数据

        #region 版本号计算

        /// <summary>
        /// 解析版本号计算商品奖励结果
        /// </summary>
        /// <param name="dataString"></param>
        public static List<string> parseUpdateDataVersionGoodsCommissionResult(string dataString)
        {
            List<string> dataListString = new List<string>();

            // The input is checked before local rows are read, so unlike the other two parse
            // methods this one deletes nothing on null or empty input.
            if (dataString == null)
            {
                return dataListString;
            }

            List<VersionParam> transferModelListWeb = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (transferModelListWeb == null || transferModelListWeb.Count == 0)
            {
                return dataListString;
            }

            List<emp_goods_push_money> dataModelList = EmployeeManager.Instance.GetItemPushMoneyListWebVersion(1);

            // A missing or empty local list is replaced with an empty one, so every input name
            // falls into the second group of the result.
            if (dataModelList == null || dataModelList.Count == 0)
            {
                dataModelList = new List<emp_goods_push_money>();
            }

            // Staff whose name matches on both sides but whose version number differs; the
            // name comes from the local row. Duplicate keys on either side yield one entry per
            // matching pair.
            List<string> updateData = transferModelListWeb.Join(dataModelList, x => x.v_staff_name, y => y.v_model_name, (X, Y) => new { X, Y }).Where(p => p.X.version.ToInt(0) != p.Y.i_version).Select(p => p.Y.v_model_name).ToList();

            // Except returns distinct names, so an input name repeated several times appears only
            // once here, unlike the join above.
            List<string> deleteData = transferModelListWeb.Select(p => p.v_staff_name).Except(dataModelList.Select(p => p.v_model_name)).ToList();

            // The order of the two groups is fixed: version mismatches come first, then input
            // names with no local row.
            dataListString.AddRange(updateData);
            dataListString.AddRange(deleteData);

            return dataListString;
        }


        /// <summary>
        /// 解析版本号计算业绩奖励结果
        /// </summary>
        /// <param name="dataString"></param>
        public static List<string> parseUpdateDataVersionAchievementCommissionResult(string dataString)
        {
            List<string> dataListString = new List<string>();

            // Local rows are loaded before the input is examined, so the early returns below can
            // delete them.
            List<emp_performance_commission> dataModelList = EmployeeManager.Instance.GetPerformanceCommissionModelList();

            if (dataString == null)
            {
                // A null input is treated as an empty remote list, so every local row with a
                // nonzero version is deleted.
                DeletePerformanceCommission(dataModelList);
                return dataListString;
            }

            List<VersionParam> transferModelListWeb = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (transferModelListWeb == null || transferModelListWeb.Count == 0)
            {
                DeletePerformanceCommission(dataModelList);
                return dataListString;
            }

            // This null check comes after the early returns, which pass a possibly null list to
            // the delete helper; the helper returns immediately on null.
            if (dataModelList == null)
            {
                dataModelList = new List<emp_performance_commission>();
            }

            List<string> updateData = transferModelListWeb.Join(dataModelList, x => x.v_staff_name, y => y.v_staff_name, (X, Y) => new { X, Y }).Where(p => p.X.version.ToInt(0) != p.Y.i_version).Select(p => p.Y.v_staff_name).ToList();

            List<string> deleteData = transferModelListWeb.Select(p => p.v_staff_name).Except(dataModelList.Select(p => p.v_staff_name)).ToList();


            dataListString.AddRange(updateData);
            dataListString.AddRange(deleteData);

            // These are local staff names that do not occur in the input at all, for example C
            // when the input holds only A and B.
            List<string> addData = dataModelList.Select(p => p.v_staff_name).Except(transferModelListWeb.Select(p => p.v_staff_name)).ToList();

            // Every local row with one of those names is kept for deletion, so a staff member with
            // several interval rows loses all of them.
            dataModelList = dataModelList.Where(p => addData.Contains(p.v_staff_name)).ToList();

            DeletePerformanceCommission(dataModelList);

            return dataListString;
        }

        /// <summary>
        /// Deletes each given row by its pk and logs the deleted row's fields, but only when the
        /// delete call returns true.
        /// </summary>
        private static void DeletePerformanceCommission(List<emp_performance_commission> dataModelList)
        {
            if (dataModelList == null || dataModelList.Count == 0)
            {
                return;
            }
            foreach (var item in dataModelList)
            {
                // Rows with version 0 are left alone, so they survive even when their name is
                // missing from the input.
                if (item.i_version == 0)
                {
                    continue;
                }
                if (EmployeeManager.Instance.DeletePerformanceCommission(item.pk))
                {
                    // An i_type of 0 is labelled as fixed-amount commission, and any other value
                    // as percentage commission.
                    string content = string.Format("员工姓名：{0}，区间start：{1}，区间end：{2}，类型：{3}，百分比提成比例：{4}，固定金额：{5}。", item.v_staff_name, item.f_start_money, item.f_end_money, item.i_type == 0 ? "固定金额提成" : "百分比提成", item.f_tc_rate, item.f_tc_money);

                    SystemLogger.InsertLoggerToSystem("总控制器", content, 0);
                }
            }
        }
        #endregion

        #region 会员储值奖励更新

        /// <summary>
        /// 解析版本号计算储值奖励结果
        /// </summary>
        /// <param name="dataString"></param>
        public static List<string> parseUpdateDataVersionCardRechargeCommissionResult(string dataString)
        {
            // Follows the same steps as the performance variant, using member commission rows
            // instead.
            List<emp_member_commission> dataModelList = EmployeeManager.Instance.GetEmpMemberModelList();
            List<string> dataStringList = new List<string>();

            if (dataString == null)
            {
                DeleteEmpMemberModelLists(dataModelList);
                return dataStringList;
            }

            List<VersionParam> transferModelListWeb = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (transferModelListWeb == null || transferModelListWeb.Count == 0)
            {
                DeleteEmpMemberModelLists(dataModelList);
                return dataStringList;
            }

            if (dataModelList == null)
            {
                dataModelList = new List<emp_member_commission>();
            }

            List<string> updateData = transferModelListWeb.Join(dataModelList, x => x.v_staff_name, y => y.v_staff_name, (X, Y) => new { X, Y }).Where(p => p.X.version.ToInt(0) != p.Y.i_version).Select(p => p.Y.v_staff_name).ToList();

            List<string> deleteData = transferModelListWeb.Select(p => p.v_staff_name).Except(dataModelList.Select(p => p.v_staff_name)).ToList();


            dataStringList.AddRange(updateData);
            dataStringList.AddRange(deleteData);

            // These are local names absent from the input; their rows are removed below, apart
            // from rows with version 0.
            List<string> addData = dataModelList.Select(p => p.v_staff_name).Except(transferModelListWeb.Select(p => p.v_staff_name)).ToList();

            dataModelList = dataModelList.Where(p => addData.Contains(p.v_staff_name)).ToList();

            DeleteEmpMemberModelLists(dataModelList);

            return dataStringList;
        }

        /// <summary>
        /// Deletes each member commission row by pk, skipping rows whose version is 0.
        /// </summary>
        private static void DeleteEmpMemberModelLists(List<emp_member_commission> dataModelList)
        {
            if (dataModelList == null || dataModelList.Count == 0)
            {
                return;
            }

            bool isSuccess = false;
            foreach (var item in dataModelList)
            {
                if (item.i_version == 0)
                {
                    continue;
                }
                // The result is overwritten on every pass, so only the current row's outcome
                // decides whether a log entry is written.
                isSuccess = EmployeeManager.Instance.DeleteEmpMemberModelLists(item.pk);

                if (isSuccess)
                {
                    // Besides the interval bounds, the log entry records both the recharge and the
                    // card-opening rate and fixed amount.
                    string content = string.Format("员工姓名：{0}，区间start：{1}，区间end：{2}，类型：{3}，充值百分比提成比例：{4}，充值固定金额：{5}，办卡百分比：{6}，办卡固定金额：{7}。", item.v_staff_name, item.f_start_money, item.f_end_money, item.i_type == 0 ? "固定金额提成" : "百分比提成", item.f_cztc_rate, item.f_cztc_money, item.f_bktc_rate, item.f_bktc_money);

                    SystemLogger.InsertLoggerToSystem("总控制器", content, 0);
                }
            }

        }

        #endregion

        #endregion

    }
}

/*
 * Writes version numbers received as JSON onto existing local rows of several employee-pay tables
 * and the basic-parameter table. Each private static handler casts its argument to a JSON string,
 * turns it into a list of web id and version pairs (key and version pairs for parameters), and
 * loads every local row of one table once. For each incoming pair it takes the first local row
 * with the same web id or key, writes the incoming version onto it and saves it with its own
 * manager call. Pairs with no matching local row are skipped, so these handlers add no rows for
 * unknown ids. The handlers share no state and can run in any order.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 维护员工工资表
        /// </summary>
        private static void FuncEmpSalaryMoneyData(object o)
        {
            // The argument must be a string or null, since the cast throws InvalidCastException
            // for any other type; the JSON is read as an array of objects carrying webId and
            // version.
            List<DataClientIdParam> arrWeb = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)o);

            // A null or empty list ends the method before any table is read.
            if (arrWeb != null && arrWeb.Count > 0)
            {
                List<emp_salary_money> modelSm = new EmployeeManager().GetSalaryMoneyModelList();

                // A null result is replaced by an empty list, so every lookup below finds nothing
                // instead of throwing.
                if (modelSm == null)
                {
                    modelSm = new List<emp_salary_money>();
                }

                emp_salary_money modelSmInfo = null;

                foreach (DataClientIdParam p in arrWeb)
                {
                    // A linear search that keeps the first hit, so if two local rows share an
                    // i_web_id only the first is updated. Example: webId "42" converts to 42 and
                    // selects the row whose i_web_id is 42. A webId that Convert.ToInt32 cannot
                    // convert throws, and the rest of the batch is not processed.
                    modelSmInfo = modelSm.FirstOrDefault(s1 => s1.i_web_id == Convert.ToInt32(p.webId));

                    if (modelSmInfo != null)
                    {
                        // Only the version really changes; i_web_id is set back to the value the
                        // row was matched on.
                        modelSmInfo.i_version = (Convert.ToInt32(p.version));
                        modelSmInfo.i_web_id = (Convert.ToInt32(p.webId));
                        // One update call per matched row, each on a new EmployeeManager instance;
                        // there is no batching.
                        new EmployeeManager().UpdateSalaryMoney(modelSmInfo);
                    }
                }
            }
        }

        /// <summary>
        /// DataClient维护【商品提成表】
        /// </summary>
        private static void FuncItemPushMoneyListData(object o)
        {
            List<DataClientIdParam> arrWeb = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)o);

            if (arrWeb != null && arrWeb.Count > 0)
            {
                // The argument 0 here, against 1 in FuncItemPushMoneyMemberListData, is the only
                // difference between the two handlers; both save through UpdateItemPushMoney.
                List<emp_goods_push_money> modelGm = new EmployeeManager().GetItemPushMoneyModelList(0);

                if (modelGm == null)
                {
                    modelGm = new List<emp_goods_push_money>();
                }

                emp_goods_push_money modelGmInfo = null;

                foreach (DataClientIdParam p in arrWeb)
                {
                    // Same first-match rule on i_web_id as the salary handler.
                    modelGmInfo = modelGm.FirstOrDefault(g1 => g1.i_web_id == Convert.ToInt32(p.webId));

                    if (modelGmInfo != null)
                    {
                        modelGmInfo.i_version = (Convert.ToInt32(p.version));
                        modelGmInfo.i_web_id = (Convert.ToInt32(p.webId));
                        new EmployeeManager().UpdateItemPushMoney(modelGmInfo);
                    }
                }
            }
        }

        /// <summary>
        /// DataClient维护【商品会员提成表】
        /// </summary>
        private static void FuncItemPushMoneyMemberListData(object o)
        {
            List<DataClientIdParam> arrWeb = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)o);

            if (arrWeb != null && arrWeb.Count > 0)
            {
                // Loads the list for argument 1; the rows found are saved with the same
                // UpdateItemPushMoney call as the argument-0 list.
                List<emp_goods_push_money> modelGm = new EmployeeManager().GetItemPushMoneyModelList(1);

                if (modelGm == null)
                {
                    modelGm = new List<emp_goods_push_money>();
                }

                emp_goods_push_money modelGmInfo = null;

                foreach (DataClientIdParam p in arrWeb)
                {
                    modelGmInfo = modelGm.FirstOrDefault(g1 => g1.i_web_id == Convert.ToInt32(p.webId));

                    if (modelGmInfo != null)
                    {
                        modelGmInfo.i_version = (Convert.ToInt32(p.version));
                        modelGmInfo.i_web_id = (Convert.ToInt32(p.webId));
                        new EmployeeManager().UpdateItemPushMoney(modelGmInfo);
                    }
                }
            }
        }

        /// <summary>
        /// DataClient维护【业绩提成表】
        /// </summary>
        private static void FuncPerformanceCommissionData(object o)
        {
            List<DataClientIdParam> arrWeb = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)o);

            if (arrWeb != null && arrWeb.Count > 0)
            {
                // All performance commission rows are loaded once and searched in memory for every
                // incoming pair.
                List<emp_performance_commission> modelPc = new EmployeeManager().GetPerformanceCommissionModelList();

                if (modelPc == null)
                {
                    modelPc = new List<emp_performance_commission>();
                }

                emp_performance_commission modelPcInfo = null;

                foreach (DataClientIdParam p in arrWeb)
                {
                    // First row with the converted web id wins; pairs without a match are skipped
                    // silently.
                    modelPcInfo = modelPc.FirstOrDefault(mp1 => mp1.i_web_id == Convert.ToInt32(p.webId));

                    if (modelPcInfo != null)
                    {
                        modelPcInfo.i_version = (Convert.ToInt32(p.version));
                        modelPcInfo.i_web_id = (Convert.ToInt32(p.webId));
                        new EmployeeManager().UpdatePerformanceCommission(modelPcInfo);
                    }
                }
            }
        }

        /// <summary>
        /// DataClient维护【会员提成表】
        /// </summary>
        private static void FuncEmpMemberCommissionData(object o)
        {
            List<DataClientIdParam> arrWeb = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)o);

            if (arrWeb != null && arrWeb.Count > 0)
            {
                // Member commission rows are loaded once; a null result is treated as an empty
                // list below.
                List<emp_member_commission> modelMc = new EmployeeManager().GetEmpMemberModelList();

                if (modelMc == null)
                {
                    modelMc = new List<emp_member_commission>();
                }

                emp_member_commission modelMcInfo = null;

                foreach (DataClientIdParam p in arrWeb)
                {
                    modelMcInfo = modelMc.FirstOrDefault(mc1 => mc1.i_web_id == Convert.ToInt32(p.webId));

                    if (modelMcInfo != null)
                    {
                        modelMcInfo.i_version = (Convert.ToInt32(p.version));
                        modelMcInfo.i_web_id = (Convert.ToInt32(p.webId));
                        // Saved through UpdateEmpMember, one call per matched row.
                        new EmployeeManager().UpdateEmpMember(modelMcInfo);
                    }
                }
            }
        }

        /// <summary>
        /// DataClient维护【基础参数表】
        /// </summary>
        private static void FuncSystemParameterData(object o)
        {
            // Parameters arrive as paramKey and version pairs, not web ids.
            List<SettingParam> arrWeb = QuaviNex.Common.JsonHelper.FromJson<List<SettingParam>>((string)o);

            if (arrWeb != null && arrWeb.Count > 0)
            {
                List<sys_basic_parameter> modelBp = new SystemParameterSettingManager().jccsGetModelList("");

                if (modelBp == null)
                {
                    modelBp = new List<sys_basic_parameter>();
                }

                sys_basic_parameter modelBpInfo = null;

                foreach (SettingParam p in arrWeb)
                {
                    // Keys are compared with case-sensitive ordinal string equality; a null
                    // paramKey matches only a row whose v_key is also null.
                    modelBpInfo = modelBp.FirstOrDefault(bp1 => bp1.v_key == p.paramKey);

                    if (modelBpInfo != null)
                    {
                        modelBpInfo.v_key = p.paramKey;
                        // A version that cannot be converted to an int throws here and stops the
                        // remaining parameters.
                        modelBpInfo.i_version = (Convert.ToInt32(p.version));

                        // The row always comes from the loaded list, yet the result of
                        // GetStringLength on it decides the write path: 0 sends it to jccsAdd, any
                        // other value to jccsUpdate.
                        if (CheckDataExtension.GetStringLength(modelBpInfo) == 0)
                        {
                            new SystemParameterSettingManager().jccsAdd(modelBpInfo);
                        }
                        else
                        {
                            new SystemParameterSettingManager().jccsUpdate(modelBpInfo);
                        }
                    }
                }
            }
        }
    }
}

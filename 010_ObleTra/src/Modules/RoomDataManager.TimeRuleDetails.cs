/*
 * Saves the fee, time-period and over-limit sections of an edited billing rule, and deletes
 * billing rules by id, all through TimeRulesManager.Instance and keyed by the rule's pk. The three
 * update methods take plain object parameters and cast them to TimeRulesParam and base_time_rules,
 * so a caller must pass exactly those types. The fee section is a single record that is updated in
 * place or inserted. The period and over-limit sections are lists that are wiped and rebuilt for
 * the rule. Every step writes an operation log entry, and failures are logged rather than passed
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Log;
using ObleTra.Common;

namespace ObleTra.Modules
{
    /// <summary>
    /// 房费规则相关操作
    /// </summary>
    public partial class RoomDataManager
    {
        #region 规则类型-费用
        /// <summary>
        /// 更新规则类型-费用
        /// </summary>
        /// <param name="o">规则参数</param>
        /// <param name="s">计费规则</param>
        private static void UpdateTimeRulesFee(object o, object s)
        {
            // Cast outside the try, so a wrong type for s throws to the caller; the catch below
            // also needs rule.pk for its log text.
            base_time_rules rule = (base_time_rules)s;
            try
            {
                TimeRulesParam param = (TimeRulesParam)o;
                if (param.timeRulesFee != null)
                {
                    base_time_rules_fee feeModel = null;
                    List<base_time_rules_fee> feeList = null;
                    TimeRulesManager manager = TimeRulesManager.Instance;
                    // Only the first stored fee row is reused. If several exist, the others are
                    // left as they are.
                    feeList = manager.getFwfModelList(rule.pk);
                    bool isExisting = feeList != null && feeList.Count > 0;
                    if (!isExisting)
                    {
                        // The creation time is set only on insert, so an update keeps the original
                        // timestamp.
                        feeModel = new base_time_rules_fee();
                        feeModel.t_create_time = DateTime.Now;
                    }
                    else
                    {
                        feeModel = feeList[0];
                    }
                    // The foreign key is set again even on an existing row, so the record always
                    // points at the rule being edited.
                    feeModel.i_jfgz_pk = rule.pk;
                    // Int32.Parse throws on null, empty or non-numeric text, and that aborts the
                    // whole fee save before anything is written. Convert.ToDecimal turns a null
                    // amount into 0 instead of throwing.
                    feeModel.i_fwf_fz_start = Int32.Parse(param.timeRulesFee.fwfFzStart);
                    feeModel.i_fsdjf_type = Int32.Parse(param.timeRulesFee.fsdjfType);
                    feeModel.i_fwf_fz_end = Int32.Parse(param.timeRulesFee.fwfFzEnd);
                    feeModel.i_fwf_start = Int32.Parse(param.timeRulesFee.fwfStart);
                    feeModel.i_fwf_end = Int32.Parse(param.timeRulesFee.fwfEnd);
                    feeModel.f_fwf_mxs_money = Convert.ToDecimal(param.timeRulesFee.fwfMxsMoney);
                    feeModel.i_fwf_lx = Int32.Parse(param.timeRulesFee.fwfLx);
                    feeModel.f_fwf_mmfz_money = Convert.ToDecimal(param.timeRulesFee.fwfMmfzMoney);
                    feeModel.i_fwf_mmfz = Int32.Parse(param.timeRulesFee.fwfMmfz);
                    feeModel.i_jfgz_type = Int32.Parse(param.timeRulesFee.jfgzType);
                    feeModel.i_fzjf = Int32.Parse(param.timeRulesFee.fzjf);
                    if (isExisting)
                    {
                        // The log entry is written before the save, so a save that then throws
                        // leaves both this entry and the exception entry in the log.
                        string updateContent = string.Format("[{0}]服费规则更新", rule.pk);
                        LogHelper.WriteUserOperateLog(updateContent, 0);
                        manager.UpdateTimeRulesFee(feeModel);
                    }
                    else
                    {
                        string insertContent = string.Format("[{0}]服费规则新增", rule.pk);
                        LogHelper.WriteUserOperateLog(insertContent, 0);
                        manager.AddTimeRulesFee(feeModel);
                    }
                }
                else
                {
                    // A missing fee section means the rule has no fee any more, so its stored fee
                    // rows are removed.
                    string deleteContent = string.Format("[{0}]服费规则删除", rule.pk);
                    // Unlike the session and over-limit methods, where an empty section leaves
                    // stored rows untouched, a null fee section here actively deletes them.
                    LogHelper.WriteUserOperateLog(deleteContent, 0);
                    TimeRulesManager.Instance.DeleteTimeRulesFee(rule.pk);
                }
            }
            catch (Exception ex)
            {
                // Any parse or save failure ends here and is not rethrown, so the caller cannot
                // tell that the fee was not stored.
                string consoleContent2 = string.Format("[{0}]服费规则编辑异常", rule.pk);
                LogHelper.WriteUserOperateLog(consoleContent2, 0);
                LogHelper.WriteUserErrorLog("服费规则编辑异常", ex.ToPrintString());
            }
        }
        #endregion

        #region 规则类型-时段费用
        /// <summary>
        /// 更新时段
        /// </summary>
        /// <param name="o">规则参数</param>
        /// <param name="s">计费规则</param>
        private static void UpdateTimeRulesSession(object o, object s)
        {
            // These casts sit outside any try, so a wrong argument type throws to the caller.
            TimeRulesParam param = (TimeRulesParam)o;
            base_time_rules rule = (base_time_rules)s;
            // A null or empty list only logs and returns, so the rule's existing period rows stay
            // in place. An empty list cannot clear them.
            if (param.timeRulesSession == null || param.timeRulesSession.Count == 0)
            {
                string emptyContent = string.Format("[{0}]时段费用为空", rule.pk);
                LogHelper.WriteUserOperateLog(emptyContent, 0);
            }
            else
            {
                try
                {
                    TimeRulesManager manager = TimeRulesManager.Instance;
                    // All existing period rows for the rule are deleted before any new row is
                    // parsed. If every new row then fails, the rule is left with no periods.
                    manager.DeleteTimeSession(rule.pk);
                    string consoleContent = string.Format("[{0}]时段费用删除", rule.pk);
                    LogHelper.WriteUserOperateLog(consoleContent, 0);
                    foreach (timeRulesSessionParam child in param.timeRulesSession)
                    {
                        try
                        {
                            base_time_rules_session dataModel = new base_time_rules_session();
                            // The rule-type value comes from the saved rule, not from the
                            // submitted row. The over-limit rows take theirs from each row
                            // instead.
                            dataModel.i_jfgz_type = rule.i_jfgz_type;
                            dataModel.i_jfgz_pk = rule.pk;
                            // A row with any unparsable integer is skipped by the inner catch
                            // while later rows are still added. For example, if 3 periods are sent
                            // and the second has start "8a", only the first and third are stored.
                            dataModel.i_cclx = Int32.Parse(child.cclx);
                            dataModel.i_start = Int32.Parse(child.start);
                            dataModel.i_end = Int32.Parse(child.end);
                            dataModel.i_zdxf = Int32.Parse(child.zdxf);
                            dataModel.i_fzd = Int32.Parse(child.fzd);
                            dataModel.f_fzd_money = Convert.ToDecimal(child.fzdMoney);
                            dataModel.f_xsd_money = Convert.ToDecimal(child.xsdMoney);
                            dataModel.i_xsd = Int32.Parse(child.xsd);
                            dataModel.i_hyjf = Int32.Parse(child.hyjf);
                            dataModel.f_mxs_money = Convert.ToDecimal(child.mxsMoney);
                            manager.AddTimeSession(dataModel);
                            string consoleContent1 = string.Format("[{0}]时段开始时间{1}时段费用更新", rule.pk, child.start);
                            LogHelper.WriteUserOperateLog(consoleContent1, 0);
                        }
                        catch (Exception ex)
                        {
                            string consoleContent2 = string.Format("[{0}]时段开始时间{1}时段费用更新异常", rule.pk, child.start);
                            LogHelper.WriteUserOperateLog(consoleContent2, 0);
                            LogHelper.WriteUserErrorLog("更新时段费用异常", ex.ToPrintString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached when the manager lookup, the bulk delete or the enumeration throws.
                    // Per-row failures are handled by the inner catch.
                    LogHelper.WriteUserErrorLog("更新时段费用异常", ex.ToPrintString());
                }
            }
        }
        #endregion

        #region 规则类型-超出收费
        /// <summary>
        /// 更新超出收费
        /// </summary>
        /// <param name="o">规则参数</param>
        /// <param name="s">计费规则</param>
        private static void UpdateTimeRulesExceedBilling(object o, object s)
        {
            TimeRulesParam param = (TimeRulesParam)o;
            base_time_rules rule = (base_time_rules)s;
            // As with periods, an empty or missing list leaves the stored over-limit rows
            // unchanged.
            if (param.timeRulesExceedBilling == null || param.timeRulesExceedBilling.Count == 0)
            {
                string emptyContent = string.Format("[{0}]超出收费费用为空", rule.pk);
                LogHelper.WriteUserOperateLog(emptyContent, 0);
            }
            else
            {
                try
                {
                    TimeRulesManager manager = TimeRulesManager.Instance;
                    // A replace-all: existing over-limit rows are removed first, then each
                    // submitted row is inserted on its own.
                    manager.DeleteTimeExceedBilling(rule.pk);
                    string consoleContent = string.Format("[{0}]超出收费计费删除", rule.pk);
                    LogHelper.WriteUserOperateLog(consoleContent, 0);
                    foreach (timeRulesExceedBillingParam child in param.timeRulesExceedBilling)
                    {
                        try
                        {
                            base_time_rules_exceed_billing dataModel = new base_time_rules_exceed_billing();
                            dataModel.i_jfgz_pk = rule.pk;
                            dataModel.i_cc_lx = Int32.Parse(child.cclx);
                            dataModel.i_ccfz_start = Int32.Parse(child.ccfzStart);
                            dataModel.i_ccfz_end = Int32.Parse(child.ccfzEnd);
                            dataModel.i_cc_mfz = Int32.Parse(child.ccMfz);
                            dataModel.f_cc_mfz_money = Convert.ToDecimal(child.ccMfzMoney);
                            dataModel.i_cc_fzn = Int32.Parse(child.ccfzn);
                            dataModel.f_cc_fzn_mfz_money = Convert.ToDecimal(child.ccFznMfzMoney);
                            dataModel.f_cc_mxs_money = Convert.ToDecimal(child.ccMxsMoney);
                            dataModel.i_bc_cc_lx = Int32.Parse(child.bcCcLx);
                            dataModel.i_fzjf = Int32.Parse(child.fzjf);
                            dataModel.i_bc_fzn_free = Int32.Parse(child.bcFznFree);
                            dataModel.f_bc_mxs_fzd_money = Convert.ToDecimal(child.bcMxsFzdMoney);
                            // The rule type is parsed from each submitted row, so rows of one rule
                            // may carry different type values.
                            dataModel.i_jfgz_type = Int32.Parse(child.jfgzType);
                            // Each row is inserted separately, so a failure on one row does not
                            // roll back rows already added.
                            manager.AddTimeExceedBilling(dataModel);
                            string consoleContent1 = string.Format("[{0}]超出收费费用更新", rule.pk);
                            LogHelper.WriteUserOperateLog(consoleContent1, 0);
                        }
                        catch (Exception ex)
                        {
                            string consoleContent2 = string.Format("[{0}]超出收费费用更新异常", rule.pk);
                            LogHelper.WriteUserOperateLog(consoleContent2, 0);
                            LogHelper.WriteUserErrorLog("超出收费费用更新异常", ex.ToPrintString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteUserErrorLog("超出收费费用更新异常", ex.ToPrintString());
                }
            }
        }
        #endregion

        #region 删除费用规则
        /// <summary>
        /// 删除费用规则
        /// </summary>
        /// <param name="dataString"></param>
        public static void deleteTimeRule(string dataString)
        {
            // The input is a JSON array of rule ids as strings. A null or empty result makes the
            // method do nothing.
            List<string> dataList = JsonHelper.FromJson<List<string>>(dataString);
            if (dataList == null || dataList.Count == 0)
            {
                return;
            }
            List<base_time_rules> modelList = null;
            // All rules are loaded once and matched in memory. A null list is replaced by an empty
            // one, so then no id matches and nothing is deleted.
            modelList = TimeRulesManager.Instance.GetTimeRulesModelList();
            if (modelList == null)
            {
                modelList = new List<base_time_rules>();
            }
            foreach (string item in dataList)
            {
                // Only empty strings are skipped. A null entry passes this check and goes through
                // the same lookup as any other id.
                if (item != null && item.Equals(string.Empty))
                {
                    continue;
                }
                // Ids are matched as exact text against pk.ToString(). For example, " 12" with a
                // leading space does not match a rule whose pk is 12, and ids without a match are
                // ignored without a log entry.
                base_time_rules datum = modelList.FirstOrDefault(m => m.pk.ToString() == item);
                if (datum != null)
                {
                    string consoleContent = string.Format("[{0}]规则删除", datum.pk);
                    LogHelper.WriteUserOperateLog(consoleContent, 0);
                    // modelList is not changed after a delete, so an id that appears twice in the
                    // input leads to two delete calls for the same pk.
                    TimeRulesManager.Instance.DeleteTimeRules(datum.pk);
                }
            }
        }
        #endregion
    }
}

/*
 * Keeps the locally stored time-based billing rules in step with data that arrives as JSON
 * strings. parseUpdateDataVersionTimeRuleResult compares incoming rule names and versions with the
 * local rules. It deletes local rules the incoming list no longer contains and returns the names
 * whose full data must be fetched. parseUpdateDataResultTimeRule takes that full data and adds or
 * updates each rule by name, then writes its fees, sessions and overtime billing. Both work
 * through TimeRulesManager.Instance, and neither deletes nor writes the rule named
 * ConfigConst.DEFAULT.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.Modules
{
    public partial class RoomDataManager
    {
        /// <summary>
        /// Returns the names of rules whose version changed, followed by names missing locally.
        /// Example: incoming [A:2, B:1] against local [A:1, C:3] returns ["A","B"] and deletes C.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionTimeRuleResult(string dataString)
        {
            var getNeedUpdateTimeRuleVersions = new List<string>();
            var timeRuleList = TimeRulesManager.Instance.GetTimeRulesModelList();
            // A null payload, or one that parses to a null or empty list, counts as an empty
            // incoming list. Every deletable local rule is then removed and an empty list is
            // returned.
            if (dataString == null)
            {
                DeleteTimeRulesByVersion(timeRuleList);
                return getNeedUpdateTimeRuleVersions;
            }
            var getTimeRuleVersionParams = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (getTimeRuleVersionParams == null || getTimeRuleVersionParams.Count == 0)
            {
                DeleteTimeRulesByVersion(timeRuleList);
                return getNeedUpdateTimeRuleVersions;
            }
            // Only reached when the incoming list has entries; an empty local list makes every
            // incoming name count as new.
            if (timeRuleList == null)
            {
                timeRuleList = new List<base_time_rules>();
            }
            //获取版本号变化、需要更新的计费规则
            var getUpdateTimeRulesView = from post in getTimeRuleVersionParams
                                         join meta in timeRuleList on post.name equals meta.v_name
                                         where toInt(post.version) != meta.i_version
                                         select new { post, meta };
            //本地不存在、需要新增的计费规则
            var getUpdateTimeRules = getTimeRuleVersionParams.Select(a => a.name).Except(timeRuleList.Select(t => t.v_name)).ToList();
            //服务端已不存在、需要删除的本地计费规则
            var mapping = timeRuleList.Select(t => t.v_name).Except(getTimeRuleVersionParams.Select(p => p.name)).ToList();
            // The join was given the original list when the query was built. Narrowing
            // timeRuleList here to the rules absent from the incoming list therefore does not
            // change which rules are compared for versions, even though the query only runs when
            // its names are added below.
            timeRuleList = timeRuleList.Where(x => mapping.Contains(x.v_name)).ToList();
            //需要更新的计费规则
            getNeedUpdateTimeRuleVersions.AddRange(getUpdateTimeRulesView.Select(a => a.post.name));
            // Except yields distinct names, so each new name appears once; the join's names are
            // not deduplicated.
            getNeedUpdateTimeRuleVersions.AddRange(getUpdateTimeRules);
            //delete old time rule
            DeleteTimeRulesByVersion(timeRuleList);
            return getNeedUpdateTimeRuleVersions;
        }

        /// <summary>
        /// Deletes each listed rule by primary key, skipping the ConfigConst.DEFAULT rule and any
        /// rule whose i_version is zero or negative, and writes a system log entry for each
        /// deletion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DeleteTimeRulesByVersion(List<base_time_rules> timeRuleList)
        {
            if (timeRuleList == null || timeRuleList.Count == 0)
            {
                return;
            }
            foreach (var item in timeRuleList)
            {
                if (item != null && item.v_name == ConfigConst.DEFAULT)
                {
                    continue;
                }
                if (item.i_version > 0)
                {
                    TimeRulesManager.Instance.DeleteTimeRules(item.pk);
                    var msg = string.Format("本地计费规则逻辑模块变更[{0}][原版本号:{1},最新版本号:{2}]", "0", "0", item.v_name);
                    SystemLogger.InsertLoggerToSystem(ConfigConst.MODULE_NAME, msg, 0);
                }
            }
        }

        /// <summary>
        /// Rules are matched by v_name against the list loaded once before the loop. Rules added
        /// during the loop are not put into that list, so matching only sees rules that existed
        /// when the call began.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultTimeRule(string dataString)
        {
            // Blank input or an empty parsed list leaves the store untouched, unlike the version
            // check, which deletes local rules on empty input.
            if (string.IsNullOrWhiteSpace(dataString))
            {
                return;
            }
            var timeRulesParams = JsonHelper.FromJson<List<TimeRulesParam>>(dataString);
            if (timeRulesParams == null || timeRulesParams.Count == 0)
            {
                return;
            }
            var updateTimeRules = TimeRulesManager.Instance.GetTimeRulesModelList();
            if (updateTimeRules == null)
            {
                updateTimeRules = new List<base_time_rules>();
            }
            base_time_rules timeRuleEntity = null;

            foreach (var item in timeRulesParams)
            {
                try
                {
                    // The default rule is never written from incoming data.
                    if (item.name != null && item.name == ConfigConst.DEFAULT)
                    {
                        continue;
                    }
                    timeRuleEntity = updateTimeRules.FirstOrDefault(r => r.v_name != null && r.v_name == item.name);
                    // Only a new rule gets a creation time; an existing rule keeps its stored
                    // t_create_time. If createTime cannot be parsed, DateTime.Parse throws and the
                    // catch below skips this whole item.
                    if (timeRuleEntity == null)
                    {
                        timeRuleEntity = new base_time_rules();
                        if (!string.IsNullOrWhiteSpace(item.createTime))
                        {
                            timeRuleEntity.t_create_time = DateTime.Parse(item.createTime);
                        }
                        else
                        {
                            timeRuleEntity.t_create_time = DateTime.Now;
                        }
                    }
                    // Every field is overwritten from the payload, including i_version, which the
                    // next version check compares against the incoming version.
                    timeRuleEntity.v_name = item.name;
                    timeRuleEntity.i_bd_xs = toInt(item.bdXs);
                    timeRuleEntity.f_bd_xs_money = toDecimal(item.bdXsMoney);
                    timeRuleEntity.i_bd_djjf = toInt(item.bdDjjf);
                    timeRuleEntity.f_mxs_money = toDecimal(item.mxsMoney);
                    timeRuleEntity.i_djj = toInt(item.djj);
                    timeRuleEntity.i_bd_djxs = toInt(item.bdDjxs);
                    timeRuleEntity.i_ztjf_or_gbdk_fzs = toInt(item.ztjfOrGbdkFzs);
                    timeRuleEntity.i_fz_mfz = toInt(item.fzMfz);
                    timeRuleEntity.f_fz_mfz_money = toDecimal(item.fzMfzMoney);
                    timeRuleEntity.i_fyfd = toInt(item.fyfd);
                    timeRuleEntity.f_fyfd_money = toDecimal(item.fyfdMoney);
                    timeRuleEntity.i_fwf_zdxf = toInt(item.fwfZdxf);
                    timeRuleEntity.i_xs_zdxf = toInt(item.xsZdxf);
                    timeRuleEntity.i_fwf_ztsbjf = toInt(item.fwfZtsbjf);
                    timeRuleEntity.i_xs_fwf = toInt(item.xsFwf);
                    timeRuleEntity.i_kq_dstx = toInt(item.kqDstx);
                    timeRuleEntity.i_dstx_time = toInt(item.dstxTime);
                    timeRuleEntity.i_version = toInt(item.version);
                    timeRuleEntity.i_jfgz_type = toInt(item.jfgzType);
                    timeRuleEntity.i_jfgz_discount = toInt(item.jfgzDiscount);
                    timeRuleEntity.i_bdn_bsfwf = toInt(item.bdnBsfwf);
                    timeRuleEntity.i_kq_yybb = toInt(item.kqYybb);
                    timeRuleEntity.i_fsdjf_type = toInt(item.fsdjfType);
                    timeRuleEntity.i_ktfz = toInt(item.ktfz);
                    timeRuleEntity.f_ktfz_money = toDecimal(item.ktfzMoney);
                    timeRuleEntity.i_hy_jf = toInt(item.hyJf);
                    timeRuleEntity.i_hy_bjf = toInt(item.hyBjf);
                    timeRuleEntity.i_hy_jsf_kyzs = toInt(item.hyJsfKyzs);
                    timeRuleEntity.i_hy_fwf_kyzs = toInt(item.hyFwfKyzs);
                    timeRuleEntity.i_hy_fwf = toInt(item.hyFwf);

                    // A positive pk means the rule was loaded from the store. Otherwise the key
                    // returned by AddTimeRules is stored on the entity, so the child updates below
                    // receive an entity that carries its new key.
                    if (timeRuleEntity.pk > 0)
                    {
                        var updateMsg = string.Format("update time rule model=[{0}]", timeRuleEntity.v_name);
                        SystemLogger.InsertLoggerToSystem(ConfigConst.MODULE_NAME, updateMsg, 0);
                        TimeRulesManager.Instance.UpdateTimeRules(timeRuleEntity);
                    }
                    else
                    {
                        var addMsg = string.Format("add time rule model=[{0}]", timeRuleEntity.v_name);
                        SystemLogger.InsertLoggerToSystem(ConfigConst.MODULE_NAME, addMsg, 0);
                        timeRuleEntity.pk = TimeRulesManager.Instance.AddTimeRules(timeRuleEntity);
                    }

                    // Fees, time slots and overtime charges are saved only after the parent rule has been
                    // written.
                    UpdateTimeRulesFee(item, timeRuleEntity);
                    UpdateTimeRulesSession(item, timeRuleEntity);
                    UpdateTimeRulesExceedBilling(item, timeRuleEntity);
                }
                catch (Exception ex)
                {
                    // An exception anywhere in one rule, including its child updates, is logged
                    // with its stack trace, and the loop continues with the next rule.
                    var msg = $"update time rule model=[{item.name}] error";
                    SystemLogger.InsertLoggerToSystem(ConfigConst.MODULE_NAME, msg, 0);
                    QuaviNex.Log.LogHelper.WriteErrorLog("Exception", ConfigConst.MODULE_NAME + "::" + ex.StackTrace);
                }
            }
        }
    }
}

/*
 * Synchronises service-item commission settings from a JSON payload into local storage. The
 * existing commission records for item type 0 and the lookup lists of employees, duties and
 * service items are each loaded once before the loop, and every lookup after that happens in
 * memory. Each payload entry is resolved to an employee or a duty, and then to a service item; an
 * entry whose employee, duty or item cannot be found is skipped. A resolved entry either
 * overwrites a matched existing record or fills in a new one, which is then updated or inserted
 * and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.Modules
{
    /// <summary>
    /// 员工信息管理
    /// </summary>
    public partial class EmpDataManager
    {
        /// <summary>
        /// 同步员工业绩信息
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultServiceCommission(String dataString)
        {
            // A null or empty payload returns before any data is loaded.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            // A payload that deserialises to null or to an empty array also returns early, so no
            // lookup lists are fetched.
            var jsonArray = JsonHelper.FromJson<List<EmpServiceCommissionParam>>(dataString);
            if (jsonArray == null || jsonArray.Count == 0)
            {
                return;
            }

            // These are the records already stored for item type 0. If none come back, the empty
            // list means no entry can match, and every resolved entry is inserted.
            List<emp_goods_push_money> goodsPushMoneyList = EmployeeManager.Instance.GetItemPushMoneyListsByItemType(0);
            if (goodsPushMoneyList == null || goodsPushMoneyList.Count == 0)
            {
                goodsPushMoneyList = new List<emp_goods_push_money>();
            }

            // A null list is replaced by an empty one so the lookups in the loop never fail. With
            // no employees, every employee entry is skipped.
            var empList = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);
            if (empList == null)
            {
                empList = new List<emp_staff_info>();
            }

            var dutyInfoModelList = DutyManager.Instance.GetDutyInfoModelList();
            if (dutyInfoModelList == null)
            {
                dutyInfoModelList = new List<base_duty_info>();
            }

            var list = GoodsManagement.Instance.GetServiceItemModelList();
            if (list == null)
            {
                list = new List<base_server_item_info>();
            }

            // These variables are reused across iterations. Each branch below either sets modelPk
            // and modelName or continues, so no earlier entry's values reach a later record.
            base_server_item_info itemModel = null;
            base_duty_info duty = null;
            emp_staff_info staff = null;
            emp_goods_push_money info = null;
            int modelPk = 0;
            string modelName = "";

            foreach (var each in jsonArray)
            {
                // Any non-zero model type is treated as a job position, and modelNo then holds a
                // duty number. Only zero selects an employee.
                if (Convert.ToInt32(each.modelType) != 0)
                {
                    //职务
                    duty = dutyInfoModelList.FirstOrDefault(o => o.v_no == each.modelNo);
                    // An unknown duty number skips the entry without a log.
                    if (duty == null)
                    {
                        continue;
                    }

                    modelPk = duty.pk;
                    modelName = duty.v_name;
                }
                else
                {
                    //员工
                    staff = empList.FirstOrDefault(o => o.v_no == each.modelNo);
                    // An unknown employee number skips the entry without a log.
                    if (staff == null)
                    {
                        continue;
                    }

                    modelPk = staff.pk;
                    modelName = staff.v_name;
                }

                //项目
                itemModel = list.FirstOrDefault(o => o.v_no == each.itemNo);
                // Service items are matched on their number.
                // Entries with no matching item are skipped without a log.
                if (itemModel == null)
                {
                    continue;
                }

                // An existing record is matched on the resolved model pk and the payload id; the
                // item is not part of the key. If Convert cannot parse the id, it throws, which
                // ends the loop. Entries saved before that point stay saved.
                info = goodsPushMoneyList.FirstOrDefault(o => o.i_model_pk == modelPk && o.i_web_id == Convert.ToInt32(each.id));
                if (info == null)
                {
                    // With no match, a fresh record is filled in, and the pk test below decides
                    // whether it is inserted.
                    info = new emp_goods_push_money();
                }

                // Every mapped field is overwritten, so a matched record fully takes the payload's
                // values, including its model type and version.
                info.i_model_pk = modelPk;
                info.v_model_name = modelName;
                info.i_web_id = Convert.ToInt32(each.id);
                info.i_item_pk = itemModel.pk;
                info.v_item_no = itemModel.v_no;
                info.v_item_name = itemModel.v_name;

                // Each commission kind arrives as a money, ratio and type triple. The hk-prefixed
                // triples that follow repeat the same kinds as a second set.
                info.f_addbell_money = Convert.ToDecimal(each.addbellMoney);
                info.f_addbell_rato = Convert.ToDecimal(each.addbellRato);
                info.i_addbell_type = Convert.ToInt32(each.addbellType);
                info.f_zdktc_rato = Convert.ToDecimal(each.zdktcRato);
                info.f_zdktc_money = Convert.ToDecimal(each.zdktcMoney);
                info.i_zdktc_type = Convert.ToInt32(each.zdktcType);
                info.f_cbqtc_rato = Convert.ToDecimal(each.cbqtcRato);
                info.f_cbqtc_money = Convert.ToDecimal(each.cbqtcMoney);
                info.i_cbqtc_type = Convert.ToInt32(each.cbqtcType);
                info.f_jbtc_money = Convert.ToDecimal(each.jbtcMoney);
                info.f_jbtc_rato = Convert.ToDecimal(each.jbtcRato);
                info.i_jbtc_type = Convert.ToInt32(each.jbtcType);
                info.f_fzdktc_money = Convert.ToDecimal(each.fzdktcMoney);
                info.f_fzdktc_rato = Convert.ToDecimal(each.fzdktcRato);
                info.i_fzdktc_type = Convert.ToInt32(each.fzdktcType);
                info.f_select_money = Convert.ToDecimal(each.selectMoney);
                info.f_select_rato = Convert.ToDecimal(each.selectRato);
                info.i_select_type = Convert.ToInt32(each.selectType);
                info.f_call_money = Convert.ToDecimal(each.callMoney);
                info.f_call_rato = Convert.ToDecimal(each.callRato);
                info.i_call_type = Convert.ToInt32(each.callType);
                info.f_hk_addbell_money = Convert.ToDecimal(each.hkAddbellMoney);
                info.f_hk_addbell_rato = Convert.ToDecimal(each.hkAddbellRato);
                info.i_hk_addbell_type = Convert.ToInt32(each.hkAddbellType);
                info.f_hk_zdktc_rato = Convert.ToDecimal(each.hkZdktcRato);
                info.f_hk_zdktc_money = Convert.ToDecimal(each.hkZdktcMoney);
                info.i_hk_zdktc_type = Convert.ToInt32(each.hkZdktcType);
                info.f_hk_cbqtc_rato = Convert.ToDecimal(each.hkCbqtcRato);
                info.f_hk_cbqtc_money = Convert.ToDecimal(each.hkCbqtcMoney);
                info.i_hk_cbqtc_type = Convert.ToInt32(each.hkCbqtcType);
                info.f_hk_jbtc_money = Convert.ToDecimal(each.hkJbtcMoney);
                info.f_hk_jbtc_rato = Convert.ToDecimal(each.hkJbtcRato);
                info.i_hk_jbtc_type = Convert.ToInt32(each.hkJbtcType);
                info.f_hk_fzdktc_money = Convert.ToDecimal(each.hkFzdktcMoney);
                info.f_hk_fzdktc_rato = Convert.ToDecimal(each.hkFzdktcRato);
                info.i_hk_fzdktc_type = Convert.ToInt32(each.hkFzdktcType);
                info.f_hk_select_money = Convert.ToDecimal(each.hkSelectMoney);
                info.f_hk_select_rato = Convert.ToDecimal(each.hkSelectRato);
                info.i_hk_select_type = Convert.ToInt32(each.hkSelectType);
                info.f_hk_call_money = Convert.ToDecimal(each.hkCallMoney);
                info.f_hk_call_rato = Convert.ToDecimal(each.hkCallRato);
                info.i_hk_call_type = Convert.ToInt32(each.hkCallType);
                // Enabled and version are copied as sent. No version comparison is made, so an
                // older payload can overwrite newer local values.
                info.i_enabled = Convert.ToInt32(each.enabled);
                info.i_version = Convert.ToInt32(each.version);
                info.i_model_type = Convert.ToInt32(each.modelType);
                // The item type is fixed to 0, the same type the existing records were loaded
                // with, so a later sync finds these records again.
                info.i_item_type = 0;

                // A positive pk marks a record taken from the stored list, which is updated. Any
                // other record is inserted as new.
                if (info.pk > 0)
                {
                    EmployeeManager.Instance.UpdateItemPushMoney(info);
                    // The log text calls model type 0 an employee and any other value a duty,
                    // matching the branch used to resolve the model.
                    string updateMessage = string.Format("更新项目提成：{0}，{1}，{2}，{3}", info.v_item_no, info.v_item_name, info.i_model_type == 0 ? "员工" : "职务", info.v_model_name);
                    LogHelper.WriteLog("项目提成同步", updateMessage, 0);
                }
                else
                {
                    // The add message is logged before AddItemPushMoney runs, so it is written
                    // even if the insert then fails.
                    string addMessage = string.Format("新增项目提成：{0}，{1}，{2}，{3}", info.v_item_no, info.v_item_name, info.i_model_type == 0 ? "员工" : "职务", info.v_model_name);
                    LogHelper.WriteLog("项目提成同步", addMessage, 0);
                    EmployeeManager.Instance.AddItemPushMoney(info);
                }
            }
        }
    }
}

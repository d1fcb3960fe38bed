/*
 * Creates default commission rows for service items and passes the keys of the new rows to the web
 * service. LoeadEmpCommission loads the employees, the service items (sorted by item number) and
 * the duty positions, then reads a parameter that picks the owner kind. When the value is 0, rows
 * are made per employee; otherwise they are made per duty. For each owner, InitializeData builds
 * and saves a row for every item that lacks one, then returns the new keys as JSON.
 * AutoUpdateEmpServerCommission is then called with that JSON, so rows are always saved before the
 * update is sent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 员工服务项管理类
    /// </summary>
    public class InitializeEmpCommissionManager
    {
        #region 初始化员工提成信息
        /// <summary>
        /// 初始化员工提成信息
        /// </summary>
        public static void LoeadEmpCommission()
        {
            // The argument 0 is passed as given. A null or empty employee list simply means no
            // employee rows are built in the per-employee branch.
            List<emp_staff_info> empList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0); //员工列表

            // Sorting by v_no makes rows get created, and their keys listed, in item-number order.
            List<base_server_item_info> ItemLists = GoodsManagement.Instance.GetServiceItemModelList().OrderBy(t => t.v_no).ToList();
            List<base_duty_info> bwLists = DutyManager.Instance.GetDutyInfoModelList();
            // With no service items there is nothing to create, so the method returns before
            // reading the parameter.
            if (ItemLists == null || ItemLists.Count == 0)
                return;

            // If this parameter record is missing, the value stays 0 and the per-employee branch
            // runs.
            emp_basic_parameter allowStaffSelect = EmployeeManager.Instance.GetJccsModel(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission, "");
            int allowStaffSelectValue = 0;
            if (allowStaffSelect != null)
            {
                allowStaffSelectValue = allowStaffSelect.v_value.ConvertStringToInt();
            }
            // The parameter value selects the branch and is also reused as the model type of duty
            // rows. For example, a value of 1 makes duty rows with i_model_type 1, keyed by the
            // duty pk.
            if (allowStaffSelectValue == 0)
            {
                #region 初始化自己提成
                if (empList != null && empList.Count > 0)
                {
                    foreach (var item in empList)
                    {
                        // Employee rows use model type 0 with the employee's pk and name.
                        string value_str = InitializeData(ItemLists, 0, item.pk, item.v_name);
                        // Only a null or empty string from InitializeData skips the web update for
                        // this owner.
                        if (string.IsNullOrEmpty(value_str))
                            continue;

                        WebServiceManager.Instance.AutoUpdateEmpServerCommission(value_str);
                    }
                }
                #endregion
            }
            else
            {
                #region 初始化部位提成
                if (bwLists != null && bwLists.Count > 0)
                {
                    foreach (var item in bwLists)
                    {
                        // Duty rows use the parameter value itself as the model type, so they stay
                        // separate from the type 0 employee rows.
                        string value_str = InitializeData(ItemLists, allowStaffSelectValue, item.pk, item.v_name);
                        if (string.IsNullOrEmpty(value_str))
                            continue;

                        WebServiceManager.Instance.AutoUpdateEmpServerCommission(value_str);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 根据类型初始化相应的服务项提成
        /// </summary>
        /// <param name="ItemLists"></param>
        /// <param name="model_type"></param>
        /// <param name="model_pk"></param>
        /// <param name="model_name"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string InitializeData(List<base_server_item_info> ItemLists, int model_type, int model_pk, object model_name)
        {
            // Collects only the keys of rows created in this call. Existing rows never appear in
            // it.
            List<string> result = new List<string>();
            foreach (base_server_item_info item in ItemLists)
            {
                // A row is looked up by model type, owner pk and item pk, with 0 as the second
                // argument. Rows found here are left unchanged, so a rerun only fills gaps.
                emp_goods_push_money PushMoneyItem = EmployeeManager.Instance.GetItemPushMoneyModels(model_type, 0, model_pk, item.pk);//账号同一项目应只有一个指定项目的指定方式，所以不传入方式
                // Only a missing row is built and saved. Each one copies the item's default
                // commission settings.
                if (PushMoneyItem == null)
                {
                    PushMoneyItem = new emp_goods_push_money();

                    PushMoneyItem.i_item_type = 0;
                    PushMoneyItem.v_item_no = item.v_no;
                    PushMoneyItem.v_item_name = item.v_name;
                    PushMoneyItem.v_item_short_code = item.v_short_code;
                    PushMoneyItem.i_item_pk = item.pk;
                    PushMoneyItem.i_model_type = model_type;
                    PushMoneyItem.i_enabled = 1;
                    PushMoneyItem.i_model_pk = model_pk;
                    // The cast requires model_name to be a string or null; any other type throws
                    // InvalidCastException.
                    PushMoneyItem.v_model_name = (string)model_name;

                    // Each commission kind follows the same rule. Type 0 puts the item's value in
                    // the money field and zeroes the ratio; any other type puts it in the ratio
                    // and zeroes the money. For example, type 0 with price 5 gives money 5 and
                    // ratio 0, while type 1 with price 10 gives money 0 and ratio 10.
                    if (item.i_purchase_type == 0)
                    {
                        PushMoneyItem.f_cbqtc_money = item.f_purchase_price;
                        // Every hk_ field gets the same value as its plain counterpart, so both
                        // sets start out equal.
                        PushMoneyItem.f_hk_cbqtc_money = item.f_purchase_price;
                        PushMoneyItem.f_cbqtc_rato = 0;
                        PushMoneyItem.f_hk_cbqtc_rato = 0;
                    }
                    else
                    {
                        PushMoneyItem.f_cbqtc_money = 0;
                        PushMoneyItem.f_hk_cbqtc_money = 0;
                        PushMoneyItem.f_cbqtc_rato = item.f_purchase_price;
                        PushMoneyItem.f_hk_cbqtc_rato = item.f_purchase_price;
                    }
                    // The type is copied to both type fields, so it matches whichever of money or
                    // ratio was filled.
                    PushMoneyItem.i_cbqtc_type = item.i_purchase_type;
                    PushMoneyItem.i_hk_cbqtc_type = item.i_purchase_type;

                    // This kind is split by i_fzdktc_type and takes its value from
                    // f_fzdktc_params.
                    if (item.i_fzdktc_type == 0)
                    {
                        PushMoneyItem.f_fzdktc_money = item.f_fzdktc_params;
                        PushMoneyItem.f_hk_fzdktc_money = item.f_fzdktc_params;
                        PushMoneyItem.f_fzdktc_rato = 0;
                        PushMoneyItem.f_hk_fzdktc_rato = 0;
                    }
                    else
                    {
                        PushMoneyItem.f_fzdktc_money = 0;
                        PushMoneyItem.f_hk_fzdktc_money = 0;
                        PushMoneyItem.f_fzdktc_rato = item.f_fzdktc_params;
                        PushMoneyItem.f_hk_fzdktc_rato = item.f_fzdktc_params;
                    }
                    PushMoneyItem.i_fzdktc_type = item.i_fzdktc_type;
                    PushMoneyItem.i_hk_fzdktc_type = item.i_fzdktc_type;

                    // Here the split is by i_zdktc_type, with the value taken from f_zdktc_params.
                    if (item.i_zdktc_type == 0)
                    {
                        PushMoneyItem.f_zdktc_money = item.f_zdktc_params;
                        PushMoneyItem.f_hk_zdktc_money = item.f_zdktc_params;
                        PushMoneyItem.f_zdktc_rato = 0;
                        PushMoneyItem.f_hk_zdktc_rato = 0;
                    }
                    else
                    {
                        PushMoneyItem.f_zdktc_money = 0;
                        PushMoneyItem.f_hk_zdktc_money = 0;
                        PushMoneyItem.f_zdktc_rato = item.f_zdktc_params;
                        PushMoneyItem.f_hk_zdktc_rato = item.f_zdktc_params;
                    }
                    PushMoneyItem.i_zdktc_type = item.i_zdktc_type;
                    PushMoneyItem.i_hk_zdktc_type = item.i_zdktc_type;

                    // The item's overtime fields feed the jbtc commission fields, using the same
                    // money-or-ratio rule.
                    if (item.i_overtime_tc_type == 0)
                    {
                        PushMoneyItem.f_jbtc_money = item.f_overtime_params;
                        PushMoneyItem.f_hk_jbtc_money = item.f_overtime_params;
                        PushMoneyItem.f_jbtc_rato = 0;
                        PushMoneyItem.f_hk_jbtc_rato = 0;
                    }
                    else
                    {
                        PushMoneyItem.f_jbtc_money = 0;
                        PushMoneyItem.f_hk_jbtc_money = 0;
                        PushMoneyItem.f_jbtc_rato = item.f_overtime_params;
                        PushMoneyItem.f_hk_jbtc_rato = item.f_overtime_params;
                    }
                    PushMoneyItem.i_jbtc_type = item.i_overtime_tc_type;
                    PushMoneyItem.i_hk_jbtc_type = item.i_overtime_tc_type;

                    // The call commission follows the same rule, driven by i_call_type and
                    // f_call_params.
                    if (item.i_call_type == 0)
                    {
                        PushMoneyItem.f_call_money = item.f_call_params;
                        PushMoneyItem.f_hk_call_money = item.f_call_params;
                        PushMoneyItem.f_call_rato = 0;
                        PushMoneyItem.f_hk_call_rato = 0;
                    }
                    else
                    {
                        PushMoneyItem.f_call_money = 0;
                        PushMoneyItem.f_hk_call_money = 0;
                        PushMoneyItem.f_call_rato = item.f_call_params;
                        PushMoneyItem.f_hk_call_rato = item.f_call_params;
                    }
                    PushMoneyItem.i_call_type = item.i_call_type;
                    PushMoneyItem.i_hk_call_type = item.i_call_type;

                    // The select commission follows the same rule, driven by i_select_type and
                    // f_select_params.
                    if (item.i_select_type == 0)
                    {
                        PushMoneyItem.f_select_money = item.f_select_params;
                        PushMoneyItem.f_hk_select_money = item.f_select_params;
                        PushMoneyItem.f_select_rato = 0;
                        PushMoneyItem.f_hk_select_rato = 0;
                    }
                    else
                    {
                        PushMoneyItem.f_select_money = 0;
                        PushMoneyItem.f_hk_select_money = 0;
                        PushMoneyItem.f_select_rato = item.f_select_params;
                        PushMoneyItem.f_hk_select_rato = item.f_select_params;
                    }
                    PushMoneyItem.i_select_type = item.i_select_type;
                    PushMoneyItem.i_hk_select_type = item.i_select_type;

                    // The add-bell commission is the last kind, driven by i_addbell_type and
                    // f_addbell_params.
                    if (item.i_addbell_type == 0)
                    {
                        PushMoneyItem.f_addbell_money = item.f_addbell_params;
                        PushMoneyItem.f_hk_addbell_money = item.f_addbell_params;
                        PushMoneyItem.f_addbell_rato = 0;
                        PushMoneyItem.f_hk_addbell_rato = 0;
                    }
                    else
                    {
                        PushMoneyItem.f_addbell_money = 0;
                        PushMoneyItem.f_hk_addbell_money = 0;
                        PushMoneyItem.f_addbell_rato = item.f_addbell_params;
                        PushMoneyItem.f_hk_addbell_rato = item.f_addbell_params;
                    }
                    PushMoneyItem.i_addbell_type = item.i_addbell_type;
                    PushMoneyItem.i_hk_addbell_type = item.i_addbell_type;

                    // The row is saved before its pk is read, so the list holds the key the row
                    // has after saving.
                    EmployeeManager.Instance.AddItemPushMoney(PushMoneyItem);
                    result.Add(PushMoneyItem.pk.ToString());
                }
            }
            // Returns the new row keys as JSON, which the caller sends to
            // AutoUpdateEmpServerCommission for this owner.
            return JsonHelper.ToJson(result);
        }
        #endregion

    }
}

/*
 * Applies a JSON list of goods commission records pushed in as a string to the local commission
 * table. Existing item-type-1 commission rows are read first and then the delete call for that
 * item type is made. Each record is resolved to a position or staff primary key and a goods item
 * by their numbers. Records that cannot be resolved are logged and skipped, and the rest are
 * updated or added. Position, staff and goods lists are loaded once before the loop and then
 * searched in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        /// <summary>
        /// 接收分润信息
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultGoodsCommission(string dataString)
        {
            // Empty or null input does nothing, so no rows are read or deleted.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            // A payload that deserializes to null or to an empty list also returns before the
            // delete, leaving stored rows untouched.
            List<EmpGoodsCommissionParam> pmList = JsonHelper.FromJson<List<EmpGoodsCommissionParam>>(dataString);
            if (pmList == null || pmList.Count == 0)
            {
                return;
            }

            // This snapshot is taken before the delete below, so later matching of existing rows
            // uses the data as it was before this call.
            List<emp_goods_push_money> allPushMoneyList = new EmployeeManager().GetItemPushMoneyListsByItemType(1);
            if (allPushMoneyList == null || allPushMoneyList.Count == 0)
            {
                allPushMoneyList = new List<emp_goods_push_money>();
            }
            new EmployeeManager().deleteGoodsItemPushMoneyListsByItemType();

            List<emp_staff_info> allStaffList = new EmployeeManager().GetAllEmployeeInfoModelLists(0);
            // Null lookup lists are swapped for empty ones so that lookups return null and the
            // record is logged and skipped instead of throwing.
            if (allStaffList == null)
            {
                allStaffList = new List<emp_staff_info>();
            }
            List<base_duty_info> allDutyList = new DutyManager().GetDutyInfoModelList();
            if (allDutyList == null)
            {
                allDutyList = new List<base_duty_info>();
            }
            List<base_goods_info> allGoodsList = new GoodsManagement().GetGoodsModelList();
            if (allGoodsList == null)
            {
                allGoodsList = new List<base_goods_info>();
            }

            base_goods_info goodsInfo = null;
            base_duty_info dutyInfo = null;
            emp_staff_info staffInfo = null;
            emp_goods_push_money epm = null;
            // These are reused across iterations; each branch below overwrites modelPk before it
            // is read.
            int modelPk = 0;
            string modelPkText = "";

            foreach (EmpGoodsCommissionParam pm in pmList)
            {
                // Only the exact string "0" selects a position; any other value, including null,
                // is treated as a staff member.
                if (pm.modelType == "0")
                {
                    // Positions and staff are matched on their numbers.
                    dutyInfo = allDutyList.FirstOrDefault(t => t.v_no == pm.modelNo);
                    if (dutyInfo == null)
                    {
                        LogHelper.WriteLog(typeof(EmpDataManager), "分润反馈职位不存在,ID:" + pm.id);
                        continue;
                    }
                    modelPk = dutyInfo.pk;
                }
                else
                {
                    staffInfo = allStaffList.FirstOrDefault(t => t.v_no == pm.modelNo);
                    if (staffInfo == null)
                    {
                        LogHelper.WriteLog(typeof(EmpDataManager), "分润反馈员工不存在,ID:" + pm.id);
                        continue;
                    }
                    modelPk = staffInfo.pk;
                }

                // The goods item is matched on its number, and its pk, number and name are copied
                // into the commission row.
                goodsInfo = allGoodsList.FirstOrDefault(t => t.v_no == pm.itemNo);
                if (goodsInfo == null)
                {
                    LogHelper.WriteLog(typeof(EmpDataManager), "分润反馈商品不存在,ID:" + pm.id);
                    continue;
                }

                // An existing row matches only when both the web id and the resolved model pk
                // agree. Convert.ToInt32 runs once per candidate row, and a non-numeric id throws,
                // which stops the remaining records.
                epm = allPushMoneyList.FirstOrDefault(t => t.i_web_id == Convert.ToInt32(pm.id) && t.i_model_pk == modelPk);
                if (epm == null)
                {
                    epm = new emp_goods_push_money();
                }
                epm.i_model_pk = modelPk;
                epm.v_model_name = modelPkText;
                epm.i_web_id = Convert.ToInt32(pm.id);
                // A conversion failure in any of these fields throws out of the method, so records
                // after it are not processed.
                epm.i_enabled = Convert.ToInt32(pm.enabled);
                epm.i_item_pk = goodsInfo.pk;
                epm.i_item_type = 1;
                epm.i_model_type = Convert.ToInt32(pm.modelType);
                epm.i_version = Convert.ToInt32(pm.version);
                epm.v_item_no = goodsInfo.v_no;
                epm.v_item_name = goodsInfo.v_name;
                epm.i_fzdktc_type = Convert.ToInt32(pm.tcType);
                epm.f_fzdktc_money = Convert.ToDecimal(pm.tcMoney);
                epm.f_fzdktc_rato = Convert.ToDecimal(pm.tcRato);

                string modelTypeText = epm.i_model_type == 0 ? "职位" : "员工";
                // A pk above zero means the row came from the earlier snapshot and is updated in
                // place; a newly created row has no pk and is added.
                if (epm.pk > 0)
                {
                    new EmployeeManager().UpdateItemPushMoney(epm);
                    string info = string.Format("商品{0}/{1},{2}{3}分润更新成功", epm.v_item_no, epm.v_item_name, modelTypeText, epm.v_model_name);
                    LogHelper.WriteOperateLog("接收分润信息", info, 0);
                }
                else
                {
                    // The success message is logged before AddItemPushMoney runs, so it is written
                    // even if the add then fails.
                    string info = string.Format("商品{0}/{1},{2}{3}分润新增成功", epm.v_item_no, epm.v_item_name, modelTypeText, epm.v_model_name);
                    LogHelper.WriteOperateLog("接收分润信息", info, 0);
                    new EmployeeManager().AddItemPushMoney(epm);
                }
            }
        }
    }
}

/*
 * Builds the order lines for a checkout from the entries in CommodityManger.CurrentCommodityList
 * whose isChange flag is true. For each entry it fills a new bill_order_item, saves any attached
 * prestore row with the payment batch, then adds type-specific fields according to the commodity
 * type. It asks BillsManager whether the bill already holds a line with the same bill number, guid
 * and commission staff; if so, it logs the line, drops it and trims the shared commodity list.
 * Otherwise the line is added, and unless the checkout is a now-payment one, the employee serve
 * record is updated through one of the two UpdateHandGuidStatus overloads.
 */
#region using namespace

using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using QuaviNex.Log;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using static System.Boolean;
using static System.Convert;
using static System.Int32;
using static System.String;

#endregion

namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 具体的结算管理（一个结算相关的操作）
    /// </summary>
    public partial class CheckoutManager
    {
        /// <summary>
        /// 计算消费情况后返回商品集合
        /// </summary>
        /// <param name="db"></param>
        /// <param name="batch"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<bill_order_item> orderBillsProduct(zenraren_vip_proEntitiesConn db, int batch = 0)
        {
            // The result starts empty, so callers get an empty list rather than null when nothing
            // is built.
            List< bill_order_item> productitems = new List<bill_order_item>();
            var itemmodls = CommodityManger.CurrentCommodityList.Where(p => p.isChange == true)?.ToList();
            // When no changed entry exists, the method logs and returns the empty list without
            // touching the database.
            if (itemmodls == null || itemmodls.Count == 0)
            {
                LogHelper.WriteInfoLog(GetType(), "没有消费项目2023-05-04");
                return productitems;
            }

            // The loop walks this copy, not CurrentCommodityList, so the branches below can remove
            // entries from CurrentCommodityList without breaking the enumeration.
            var newitemsmodels = itemmodls.ToList();
            bill_order_item productitem = null;

            VeltaVia.Modules.Common.CommonFunction.PrintMethedRunTimeLog("orderBillsProduct开始处理商品数量: " + newitemsmodels.Count);
            foreach (var itemmodl in newitemsmodels)
            {
                // Entries without product info are skipped before any work, so they add no line
                // and change no prestore row.
                if (itemmodl == null || itemmodl.SelectAllProductInfo == null) continue;
         
                try
                {
                    bill_order_item productitemnew = new bill_order_item();
                    // Passed by ref so the method may replace the instance; common fields are set
                    // here, before the prestore and type-specific steps.
                    FillOrderItemFromSellProduct(ref productitemnew, itemmodl);

                    #region 预存更新  
                    //如果存在预存 更新预存表中的批次 
                    if (itemmodl.PrestoreItem != null)
                    {
                        // Pay status and batch are set on the model before saving so the stored
                        // row carries them. Example: batch 5 gives i_pay_status 1 and i_fkpc 5.
                        // These in-memory changes stay on the model even if the save below fails.
                        itemmodl.PrestoreItem.i_pay_status = 1;
                        itemmodl.PrestoreItem.i_fkpc = batch;
                        productitemnew.i_fkpc = batch;
                        // The order line takes this checkout's batch as i_fkpc but keeps i_ldpc
                        // from the prestore row.
                        productitemnew.i_ldpc = itemmodl.PrestoreItem.i_ldpc;
                        try
                        {
                            // A positive pk means the row already exists. It is attached and
                            // marked Modified so the update is written. A pk of 0 or less takes
                            // the Add branch and inserts a new row.
                            if (itemmodl.PrestoreItem.pk > 0)
                            {
                                db.bill_prestore_item.Attach(itemmodl.PrestoreItem);
                                db.Entry(itemmodl.PrestoreItem).State = System.Data.Entity.EntityState.Modified;
                                // Each prestore row is saved on its own with SaveChanges. A failed
                                // save is passed on to the item's outer catch, which logs it and
                                // leaves this order line out.
                                db.SaveChanges();
                            }
                            else
                            {
                                db.bill_prestore_item.Add(itemmodl.PrestoreItem);
                                db.SaveChanges();
                            }
                        }
                        catch (Exception )
                        {
                            throw;
                        }
                    }

                    #endregion


                    // Type is cast to CommodityType. A value that matches no case adds no line
                    // here, but it still reaches the status step after the switch.
                    switch ((ElmeVia.Modules.CheckoutManager.CommodityType) itemmodl.SelectAllProductInfo.Type) //商品分类
                    {
                        case ElmeVia.Modules.CheckoutManager.CommodityType.fastConsumption:
                            SellProductInfoModel tempmodle = itemmodl;
                            if (tempmodle != null)
                            {
                                productitemnew = AddCustomItemProperty(productitemnew, itemmodl);
                            }             

                            // Operator name and pk come from the entry's place fields, and every
                            // case sets them before the duplicate lookup.
                            productitemnew.i_order_operator_name = itemmodl.v_place_name;
                            productitemnew.i_order_operator_pk = itemmodl.i_place_pk;

                            // A non-null result means the bill already holds a line for this bill
                            // number, guid and commission staff name, so this line counts as
                            // already settled.
                            productitem =
                                BillsManager.Instance.GetGuidDdBillOrderItemModel(productitemnew.v_bill_no,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);

                            if (productitem != null)
                            {
                                //删除有guid的
                                var removeitem = CommodityManger.CurrentCommodityList.FirstOrDefault(m =>
                                    m.Type == 0 &&
                                    m.SelectAllProductInfo.Id == productitemnew.v_object_guid);
                                if (removeitem != null)
                                {
                                    // Only the first Type 0 entry whose product Id equals this
                                    // line's object guid is removed. In this fast-consumption case
                                    // the current entry is also removed from CurrentCommodityList.
                                    CommodityManger.CurrentCommodityList.Remove(removeitem);
                                }

                                //从本地订单中删除该自定义商品
                                CommodityManger.CurrentCommodityList.Remove(itemmodl);
                                var logmsg = string.Format("结算时商品已进行结算,不在计算中,商品单号:{0},商品名称:{1},guid:{2},计算服务员:{3}",
                                    productitemnew.v_bill_no, productitemnew.v_goods_name,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);
                                SystemLogger.InsertLoggerToSystem("消费日志", logmsg);

                                // continue skips both the add and the employee status step after
                                // the switch.
                                continue;
                            }
                            // Lines reach the result in the order of the changed entries, apart
                            // from package detail lines added further down.
                            productitems.Add(productitemnew);
                            break;
                        case ElmeVia.Modules.CheckoutManager.CommodityType.service: //服务项目
                            // If Productinfo is not a service item, the cast yields null. The line
                            // then keeps only the common fields and is still checked and added.
                            var serveritem = itemmodl.SelectAllProductInfo.Productinfo as base_server_item_info;  /// 注意！！！！！这是有类型的模型对象
                            if (serveritem != null)
                            {
                                // FillServiceItemInfo returns the line to use from here on, and
                                // the local is reassigned to it.
                                productitemnew = FillServiceItemInfo(productitemnew, serveritem);

                                if (itemmodl.Status == 0)
                                {
                                    productitemnew.v_goods_name = itemmodl.Name; ///这里不使用的Productinfo的数据，而是使用的这个自定义正在使用的名称值
                                }

                            }
                            productitemnew.i_order_operator_name = itemmodl.v_place_name;
                            productitemnew.i_order_operator_pk = itemmodl.i_place_pk;

                            productitem =
                                BillsManager.Instance.GetGuidDdBillOrderItemModel(productitemnew.v_bill_no,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);
                            // Same duplicate handling as the fast-consumption case, except that
                            // the current entry itself stays in CurrentCommodityList.
                            if (productitem != null)
                            {

                                //删除重复的消费量 
                                var removeitem = CommodityManger.CurrentCommodityList.FirstOrDefault(m =>
                                    m.Type == 0 &&
                                    m.SelectAllProductInfo.Id == productitemnew.v_object_guid);
                                if (removeitem != null)
                                {
                                    CommodityManger.CurrentCommodityList.Remove(removeitem);
                                }

                                var logmsg = string.Format("结算时商品已进行结算,不在计算中,商品单号:{0},商品名称:{1},guid:{2},计算服务员:{3}",
                                    productitemnew.v_bill_no, productitemnew.v_goods_name,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);
                                SystemLogger.InsertLoggerToSystem("消费日志", logmsg);
                                continue;

                            }
                            productitems.Add(productitemnew);
                            break;
                        case ElmeVia.Modules.CheckoutManager.CommodityType.commodity: //商品
                            // As with services, a Productinfo of another type leaves only the
                            // common fields on this goods line.
                            var goodsitem = itemmodl.SelectAllProductInfo.Productinfo as base_goods_info;   /// 注意！！！！！这是有类型的模型对象
                            if (goodsitem != null)
                            {
                                productitemnew = FillGoodsInfo(productitemnew, goodsitem);

                                if (itemmodl.Status == 0)
                                {
                                    productitemnew.v_goods_name = itemmodl.Name; ///这里不使用的Productinfo的数据，而是使用的这个自定义正在使用的名称值
                                }
                            }

                            productitemnew.i_order_operator_name = itemmodl.v_place_name;
                            productitemnew.i_order_operator_pk = itemmodl.i_place_pk;

                            productitem =
                                BillsManager.Instance.GetGuidDdBillOrderItemModel(productitemnew.v_bill_no,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);
                            if (productitem != null)
                            {

                                //删除重复的消费量 
                                var removeitem = CommodityManger.CurrentCommodityList.FirstOrDefault(m =>
                                    m.Type == 0 &&
                                    m.SelectAllProductInfo.Id == productitemnew.v_object_guid);
                                if (removeitem != null)
                                {
                                    CommodityManger.CurrentCommodityList.Remove(removeitem);
                                }

                                var logmsg = string.Format("结算时商品已进行结算,不在计算中,商品单号:{0},商品名称:{1},guid:{2},计算服务员:{3}",
                                    productitemnew.v_bill_no, productitemnew.v_goods_name,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);
                                SystemLogger.InsertLoggerToSystem("消费日志", logmsg);

                                continue;
                            }
                            productitems.Add(productitemnew);
                            break;
                        case ElmeVia.Modules.CheckoutManager.CommodityType.package: //套餐商品
                            // For packages, a failed cast also skips the detail expansion below,
                            // because that step requires salepackage to be non-null.
                            var salepackage = itemmodl.SelectAllProductInfo.Productinfo as sale_package_data;   /// 注意！！！！！这是有类型的模型对象
                            if (salepackage != null)
                            {
                                productitemnew = FillPackageInfo(productitemnew, salepackage);
                                // Unlike the service and goods cases, the package name is taken
                                // from the entry whatever its Status is.
                                productitemnew.v_goods_name = itemmodl.Name; ///自定义套餐名称
                            }

                            productitemnew.i_order_operator_name = itemmodl.v_place_name;
                            productitemnew.i_order_operator_pk = itemmodl.i_place_pk;

                            productitem =
                                BillsManager.Instance.GetGuidDdBillOrderItemModel(productitemnew.v_bill_no,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);
                            if (productitem != null)
                            {

                                //删除重复的消费量 
                                var removeitem = CommodityManger.CurrentCommodityList.FirstOrDefault(m =>
                                    m.Type == 0 &&
                                    m.SelectAllProductInfo.Id == productitemnew.v_object_guid);
                                if (removeitem != null)
                                {
                                    CommodityManger.CurrentCommodityList.Remove(removeitem);
                                }

                                var logmsg = string.Format("结算时商品已进行结算,不在计算中,商品单号:{0},商品名称:{1},guid:{2},计算服务员:{3}",
                                    productitemnew.v_bill_no, productitemnew.v_goods_name,
                                    productitemnew.v_guid, productitemnew.v_commission_staff_name);
                                SystemLogger.InsertLoggerToSystem("消费日志", logmsg);

                                continue;
                            }
                            // The package line is added before any detail lines, so the details
                            // follow it in the result.
                            productitems.Add(productitemnew);
                            // Details are expanded only when salepackage is set and both
                            // m_DataRoomTable and m_DataHandInfo are null.
                            if (salepackage != null && m_DataRoomTable == null && m_DataHandInfo == null)
                            {
                                //启用套餐服务时长 
                                productitemnew.i_order_operator_name = itemmodl.v_place_name;
                                productitemnew.i_order_operator_pk = itemmodl.i_place_pk;
                                // AddPackageDetailItems receives the result list itself, along
                                // with the package line and its data.
                                AddPackageDetailItems(productitemnew, salepackage, productitems);
                            }
                            break;
                    }
                    // For a now-payment checkout, every line skips the employee serve update. The
                    // line itself has already been added above.
                    if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
                        continue;
                   
                    //修改Guid对应服务信息状态
                    if (productitemnew.i_status != 1)
                    {
                        //如果是从预存挂上的商品，只更改预存商品的状态
                        if (itemmodl.PrestoreItem != null && itemmodl.PrestoreItem.i_item_emp_serve == 1)
                            UpdateHandGuidStatus(itemmodl.PrestoreItem);
                        else
                        {
                            // Lines with i_status 1 never get here. Prestore lines marked
                            // i_item_emp_serve 1 are keyed by the prestore row instead of this
                            // guid.
                            var guid = productitemnew.v_guid;
                            UpdateHandGuidStatus(guid);
                        }

                    }

                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop goes on to the next entry. A failure
                    // before the add, such as a prestore save, leaves the line out. A failure
                    // after it, such as in detail expansion or the status update, leaves the line
                    // in the result.
                    LogHelper.WriteErrorLog(GetType(),$"构建消费订单出现异常{ex.Message}", ex);
                }          
            }
            // The result may hold fewer lines than there were changed entries, because of skips,
            // duplicates and failures, or more when package details are expanded.
            return productitems;
        }      

        /// <summary>
        /// 结账后把预存项目对应的员工服务记录改为已下钟
        /// </summary>
        private void UpdateHandGuidStatus(bill_prestore_item prestoreItem)
        {
            // The prestore row's v_dishes_key is the key passed to the employee serve update, not
            // the order line's guid.
            ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.modifyBelongClockEmpServeItem(prestoreItem.v_dishes_key);
        }

        /// <summary>
        /// 结账后把该 guid 的员工服务记录改为已下钟
        /// </summary>
        private void UpdateHandGuidStatus(string guid)
        {
            // The order line's v_guid is passed as the key for the employee serve update.
            ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.modifyBelongClockEmpServeItem(guid);
        }

    }
}

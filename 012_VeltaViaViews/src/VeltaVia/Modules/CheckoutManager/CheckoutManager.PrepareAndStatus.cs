/*
 * Helper steps for the checkout flow. One marks timed rules as paused under an order number. One
 * totals member points over the current item list, and one releases staff tied to paid prestore
 * items. One maps the checkout type to a print type, and one marks other orders as merged into a
 * target order. The static helpers read shared state: CommodityManger.CurrentCommodityList and the
 * class's static checkoutType. UpDateBillsDDStatus is an instance method and walks the instance
 * list m_billOrderDataList, persisting and syncing each order it changes.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Windows.Controls;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro.Common;
using VeltaVia.Modules.PrintHelper;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using QuaviNex.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro.BLL.BossManagerment;
using ElmeVia.Modules.SchedulingManager;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.CheckOutPrint;
using BelleRa;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.CheckOutPrint;
using ElmeVia.Modules.WebManager;
using System.ServiceModel;
using VeltaVia.Modules.EmpManage;
using BribeRo;

namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 结账管理类  
    /// </summary>
    public partial class CheckoutManager
    {
        #region 方法

        /// <summary>
        /// 准备暂停结账 
        /// </summary>
        /// <param name="bill_order_emp_time_rule"></param>
        /// <param name="v_dd_no"></param>
        /// <returns></returns>
        private static List<bill_order_emp_time_rules> ZanTingDealPrepare(List<bill_order_emp_time_rules> bill_order_emp_time_rule, string v_dd_no)
        {
            // Null and empty input both return null, not an empty list, so callers must check for
            // null before using the result.
            if (bill_order_emp_time_rule == null)
            {
                return null;
            }
            if (bill_order_emp_time_rule.Count == 0)
            {
                return null;
            }
            List<bill_order_emp_time_rules> listResults = new List<bill_order_emp_time_rules>();
            // Each rule is changed in place and then added, so the returned list holds the same
            // objects as the input, all tagged with the given order number and marked paused.
            foreach (bill_order_emp_time_rules item in bill_order_emp_time_rule)
            {
                item.v_dd_no = v_dd_no;
                // The pause time is stamped only for rules not yet paused. A rule already at
                // i_ztjf 1 keeps its earlier t_zanting_time when prepared again.
                if (item.i_ztjf == 0)
                {
                    item.t_zanting_time = DateTime.Now;
                }
                item.i_ztjf = 1;
                listResults.Add(item);
            }
            return listResults;
        }


        /// <summary>
        /// 获取会员积分 
        /// </summary>
        /// <returns></returns>
        private static decimal getMemberIntegral(mem_type lxModel)
        {
            decimal result = 0;
            // Only items with a positive Integral or PushIntegral count. If none qualify, the
            // result is 0 before the member type is even checked.
            List<SellProductInfoModel> sellProductInfoModelList = CommodityManger.CurrentCommodityList.Where(p => p.Integral > 0 || p.PushIntegral > 0).ToList();
            if (sellProductInfoModelList == null || sellProductInfoModelList.Count == 0)
            {
                return result;

            }
            // Points are computed only when a member type is given and its i_integral_kind is 2.
            // Any other kind, or a null type, yields 0.
            if (lxModel == null || lxModel.i_integral_kind != 2)
            {
                return result;
            }
            // The points rule for the member type is looked up once and reused for every item.
            mem_integration_rule currentLxJfGzModel = MemberProfileManager.Instance.getLxJfgzModel(lxModel.v_no);

            foreach (SellProductInfoModel sellProductInfoModel in sellProductInfoModelList)
            {
                // Items with no product info are skipped and add nothing.
                if (sellProductInfoModel == null || sellProductInfoModel.SelectAllProductInfo == null)
                {
                    continue;
                }
                int type = sellProductInfoModel.SelectAllProductInfo.Type;
                // Specification-type items add their fixed Integral, ignoring quantity and price.
                // For example, two such items with Integral 5 and 3 add 8.
                if ((CommodityType)type == CommodityType.SpecificationType)
                {
                    //菜品的固定积分
                    result += sellProductInfoModel.Integral;
                    continue;
                }
                // Every other item's points come from the points manager, using its after-discount
                // price, quantity, product type and the shared rule. The per-item results are
                // summed.
                decimal sellQuantity = sellProductInfoModel.Quantity;
                decimal productAfterDiscountPrice = sellProductInfoModel.AfterDiscountPrice;

                result += IntegralManager.Instance.calCheckoutMemberTypeIntegral(lxModel,
                                                                                    sellProductInfoModel.SelectAllProductInfo.Productinfo,
                                                                                    type,
                                                                                    productAfterDiscountPrice,
                                                                                    sellQuantity,
                                                                                    currentLxJfGzModel);

            }
            return result;
        }



        /// <summary>
        /// 修改员工的订单状态
        /// </summary>
        /// <param name="billOrderData"></param>
        private static void setCheckOutEmpInfoStatus(bill_order_data billOrderData)
        {
            // Immediate-payment checkouts skip staff release entirely.
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                return;
            }
            List<bill_prestore_item> billBillPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(billOrderData.v_no);
            if (billBillPrestoreItems == null || billBillPrestoreItems.Count == 0)
            {
                return;
            }
            List<emp_staff_info> empStaffInfoDataList = EmployeeManager.Instance.GetEmployeeInfoModelsList();
            if (empStaffInfoDataList == null || empStaffInfoDataList.Count == 0)
            {
                return;
            }

            List<emp_staff_info> currentEmpStaffInfoDataList = null;
            foreach (bill_prestore_item billBillPrestoreItem in billBillPrestoreItems)
            {
                // Prestore items still at pay status 0 are skipped. Only paid items release their
                // staff.
                if (billBillPrestoreItem.i_pay_status == 0)
                {
                    continue;
                }
                // Staff are matched by their prestore item key equal to the item's dishes key.
                // Items with no matching staff are skipped before any update is made.
                currentEmpStaffInfoDataList = empStaffInfoDataList.Where(p => p.v_prestore_item_key == billBillPrestoreItem.v_dishes_key).ToList();
                if (currentEmpStaffInfoDataList == null || currentEmpStaffInfoDataList.Count == 0)
                {
                    continue;
                }

                // Runs once per paid, matched item, before that item's staff are processed one by
                // one.
                EmpMcbManager.modifyBelongClockEmpServeItem(billBillPrestoreItem.v_dishes_key);

                foreach (emp_staff_info emp_StaffInfo in currentEmpStaffInfoDataList)
                {
                    // Type 1 staff get t_alone_time stamped only if it is still empty. That
                    // first-time case also makes an extra EditWorkInfo call with flags false,
                    // true, false, before the common call below that passes true, true, false.
                    if (emp_StaffInfo.i_type == 1)
                    {
                        if (emp_StaffInfo.t_alone_time == null)
                        {
                            emp_StaffInfo.t_alone_time = DateTime.Now;
                            SchedulingWorkManager.EditWorkInfo(emp_StaffInfo, StaffClockType.ClockGeneral, false, true, false);
                        }
                    }
                    // Shop info is read again for every staff member, and it travels in the bell
                    // print payload.
                    sys_shop_reg_info shopRegInfo = SoftShopManagement.Instance.GetShopInfoModel();
                    // The payload bundles the prestore item, the staff record, the shop info and
                    // the serve state as an int. It is sent to the bell print as JSON.
                    Dictionary<string, object> dicData = new Dictionary<string, object>();
                    dicData.Add("v_belong_bill_serve_item", billBillPrestoreItem);
                    dicData.Add("v_emp_staff_info", emp_StaffInfo);
                    dicData.Add("v_shop_reg_info", shopRegInfo);
                    dicData.Add("i_serve_state", (int)emp_StaffInfo.i_serve_state);

                    ElmeVia.Modules.PrintManagerHelper.PrintManager.NextBellPrint(QuaviNex.Common.JsonHelper.ToJson(dicData));

                    // After printing, the work record is updated, the employee is reset through
                    // the sync task and a log entry is written, in that order.
                    SchedulingWorkManager.EditWorkInfo(emp_StaffInfo, StaffClockType.ClockGeneral, true, true, false);
                    EmpMcbManager.resetEmpInfos(emp_StaffInfo, RCSynEmpTask.ResetEmployee);
                    EmpMcbManager.EmpSystemLoggerMessage(emp_StaffInfo, null, "订台批量结账");
                }
            }
        }

        /// <summary>
        /// 结账类型转换
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckoutPrintType GetCheckoutPrintType(CheckoutType e)
        {
            // Normal is the default, so any checkout type not listed below maps to the normal
            // print type.
            ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckoutPrintType result = ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckoutPrintType.CheckoutTypeNormal;
            switch (e)
            {
                case CheckoutType.CheckoutTypeNormal:
                    {
                        result = ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckoutPrintType.CheckoutTypeNormal;
                        break;
                    }
                case CheckoutType.CheckoutTypeClearTable:
                    {
                        result = ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckoutPrintType.CheckoutTypeClearTable;
                        break;
                    }
                case CheckoutType.CheckoutTypeNowPayment:
                    {
                        result = ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckoutPrintType.CheckoutTypeNowPayment;
                        break;
                    }
            }
            return result;
        }


        /// <summary>
        /// 更新对应的占台单台号
        /// </summary>
        /// <param name="billOrderData"></param>
        private void UpDateBillsDDStatus(bill_order_data billOrderData)
        {
            // The order passed in is the surviving one. Each other order in m_billOrderDataList is
            // pointed at it and stored.
            if (m_billOrderDataList != null && m_billOrderDataList.Count > 0)
            {
                foreach (var i in m_billOrderDataList)
                {
                    // The target order itself is matched by v_no and left unchanged.
                    if (i.v_no == billOrderData.v_no)
                    {
                        continue;
                    }
                    // The mark text embeds the target order number, and v_relevance_no stores it
                    // for lookups.
                    i.v_mark = string.Format("已合并单台{0}", billOrderData.v_no);
                    i.v_relevance_no = billOrderData.v_no;
                    i.i_status = -2;//合台成功
                    // Each merged order is saved on its own before the sync message, so a failed
                    // sync does not undo the local update.
                    BillsManager.Instance.UpdateBillOrderData(i);
                    #region 通知同步
                    // The sync message is sent only when uploading is allowed. It carries a fresh
                    // message id, an empty belongId and the merged order's number, with opt_kind
                    // and h_time_belong both "10".
                    if (WebServiceManager.Instance.isBossAllowUpload())
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("messageId", BossManager.Instance.getMessageID());
                        dic.Add("belongId", "");
                        dic.Add("v_no", i.v_no);
                        dic.Add("opt_kind", "10");     //合台
                        dic.Add("h_time_belong", "10");     //合台
                        dic.Add("d_condition", "100");
                        WebServiceManager.Instance.BossUpdateOrderInfo(QuaviNex.Common.JsonHelper.ToJson(dic));

                    }
                    #endregion
                }
            }
        }


        #endregion

    }
}

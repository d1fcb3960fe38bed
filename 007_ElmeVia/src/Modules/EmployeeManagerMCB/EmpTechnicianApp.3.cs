/*
 * Moves a technician's pre-booked clock item, a bill_prestore_item found through the staff
 * record's emp_pk, onto a saved technician bill. Both methods resolve the staff with
 * EmpAccountMAppModel(e, true) and stop at the first missing or rejected record. On such a stop
 * they log the reason and report it through changeRCSynEmpTask. Otherwise they save with
 * addTechnicianBill and refresh the bill by s_prestore_pk only when that save succeeds. pushTask
 * makes the amounts positive, sets status 1 and clears the item's customer, room, order and
 * payment links; pushObj swaps in the service item named by o, recomputes the service duration and
 * sets status 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.ItemsManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 员工管理-技师
    /// </summary>
    public partial class EmpTechnicianApp
    {
        /// <summary>
        /// 技师上推
        /// </summary>
        /// <param name="e">员工表</param>
        private static Boolean pushTask(Object e)
        {
            // Every early exit returns this false; only the addTechnicianBill outcome can make it
            // true.
            Boolean result = false;
            String methodInfo = "";
            emp_staff_info emp = null;
            String items = "";
            bill_prestore_item prestore = null;
            List<emp_staff_info> prestoreList = null;
            items = "技师上推信息=" + e;
            emp = EmpAccountMAppModel(e, true);
            if (emp == null)
            {
                items += String.Format(",技师信息不存在");
                QuaviNex.LogErrorClass.writeLog(items);
                methodInfo = "技师信息不存在";
                // Failure exits in this method mark the task with RCSynEmpTask.doing, whereas
                // pushObj uses RCSynEmpTask.done; the success path makes no changeRCSynEmpTask
                // call at all.
                changeRCSynEmpTask(e, RCSynEmpTask.doing, null, false, methodInfo);
                return result;
            }
            //是否有预点钟
            if (string.IsNullOrEmpty(emp.emp_pk))
            {
                items += ",技师没有预点钟";
                QuaviNex.LogErrorClass.writeLog(items);
                methodInfo = ",技师没有预点钟";
                changeRCSynEmpTask(e, RCSynEmpTask.doing, null, false, methodInfo);
                return result;
            }
            // The lookup result is cast, so it must be a bill_prestore_item or null; null is
            // handled just below.
            prestore = (bill_prestore_item)ZenrarenOtherDaoModule.DaoPrestoreInfo.getPrestoreInfoByEmpPk(emp.emp_pk);
            if (prestore == null)
            {
                items += ",预点钟信息不存在";
                QuaviNex.LogErrorClass.writeLog(items);
                methodInfo = ",预点钟信息不存在";
                changeRCSynEmpTask(e, RCSynEmpTask.doing, null, false, methodInfo);
                return result;
            }
            // The employees returned for this prestore are passed, with the prestore, null and 0,
            // to updateStateEmployees before the item itself is rewritten.
            prestoreList = ItemsComManager.tuiPrestoreEmployee(prestore);
            ItemsComManager.updateStateEmployees(prestoreList, prestore, null, 0);
            items += ",预点钟编号=" + prestore.s_prestore_pk;
            items += ",预点钟上钟";
            // Amount and total are forced non-negative, e.g. -2 becomes 2. Reading .Value requires
            // both to be set, otherwise an InvalidOperationException is thrown.
            prestore.f_amount = Math.Abs(prestore.f_amount.Value);
            prestore.f_total_money = Math.Abs(prestore.f_total_money.Value);
            prestore.i_status = 1;
            prestore.t_tc_time = DateTime.Now;
            // Every link to a customer, hand number, room, bed, order, payment, salesman,
            // operator, add-clock, coupon or card is cleared. The saved bill keeps only the item,
            // technician and amount data, with salesman pk and money zeroed.
            prestore.s_customer_name = null;
            prestore.s_hand_no = null;
            prestore.s_room_pk = null;
            prestore.s_room_name = null;
            prestore.s_bed_pk = null;
            prestore.s_bed_name = null;
            prestore.s_order_pk = null;
            prestore.s_order_no = null;
            prestore.s_pay_pk = null;
            prestore.s_pay_type = null;
            prestore.s_remark = null;
            prestore.s_salesman_name = null;
            prestore.s_salesman_code = null;
            prestore.s_operator_pk = null;
            prestore.s_operator_name = null;
            prestore.s_add_clock_pk = null;
            prestore.s_coupon_pk = null;
            prestore.s_card_pk = null;
            prestore.s_section_card_pk = null;
            prestore.s_pre_operator_pk = null;
            prestore.s_pre_operator_name = null;
            prestore.i_salesman_pk = 0;
            prestore.f_salesman_money = 0;//清空钟钟费
            // The bill is refreshed only after a successful save; a failed save just returns
            // false.
            result = ZenrarenOtherDaoModule.DaoPrestoreInfo.addTechnicianBill(prestore);
            if (result)
            {
                ZenrarenOtherDaoModule.DaoBillInfo.refreshBillInfo(prestore.s_prestore_pk);
            }
            // Written whether or not the save succeeded, so the log always records the prestore
            // number.
            QuaviNex.LogErrorClass.writeLog(items);
            return result;
        }

        /// <summary>
        /// 技师上推
        /// </summary>
        /// <param name="e">emp表</param>
        /// <param name="o">项目信息</param>
        private static Boolean pushObj(Object e,Object o)
        {
            
            // As in pushTask, every early exit returns false and only the save result can be true.
            Boolean result = false;
            String methodInfo = "";
            String info = "";
            emp_staff_info emp = null;
            bill_prestore_item prestore = null;
            base_server_item_info server = null;
            base_server_item_info oldServer = null;
            String clockMode;
            info = "技师上钟信息=" + e;
            emp = EmpAccountMAppModel(e, true);
            if (emp == null)
            {
                info += String.Format(",技师信息不存在");
                QuaviNex.LogErrorClass.writeLog(info);
                methodInfo = "技师信息不存在";
                changeRCSynEmpTask(e, RCSynEmpTask.done, null, false, methodInfo);
                return result;
            }
            // o is cast to string, so a non-string argument throws InvalidCastException; the ref
            // parameter lets getServerInfo append its own details to info.
            server = new ClockTelegraphOperation().getServerInfo((string)o, ref info);
            if (server == null)
            {
                info += String.Format(",项目信息不存在");
                QuaviNex.LogErrorClass.writeLog(info);
                methodInfo = "项目信息不存在";
                changeRCSynEmpTask(e, RCSynEmpTask.done, null, false, methodInfo);
                return result;
            }
            if (string.IsNullOrEmpty(emp.emp_pk))
            {
                info += ",预点钟信息不存在";
                QuaviNex.LogErrorClass.writeLog(info);
                methodInfo = ",预点钟信息不存在";
                changeRCSynEmpTask(e, RCSynEmpTask.done, null, false, methodInfo);
                return result;
            }
            prestore = (bill_prestore_item)ZenrarenOtherDaoModule.DaoPrestoreInfo.getPrestoreInfoByEmpPk(emp.emp_pk);
            if (prestore == null)
            {
                info += ",预点钟信息不存在";
                QuaviNex.LogErrorClass.writeLog(info);
                methodInfo = ",预点钟信息不存在";
                changeRCSynEmpTask(e, RCSynEmpTask.done, null, false, methodInfo);
                return result;
            }
            // A prestore with i_pay_status 1 is rejected, and its card number is logged as already
            // settled.
            if (prestore.i_pay_status == 1)
            {
                info += ",手牌号:" + prestore.s_card_no + "已结账";
                QuaviNex.LogErrorClass.writeLog(info);
                methodInfo = ",手牌号:" + prestore.s_card_no + "已结账";
                changeRCSynEmpTask(e, RCSynEmpTask.done, null, false, methodInfo);
                return result;
            }
            // A successful run sets f_amount to exactly 1 further down, so an amount of 1 is
            // treated as already on the clock, and a repeated call for the same item stops here.
            if (prestore.f_amount == 1)
            {
                methodInfo = ",技师已上钟";
                info += methodInfo;
                QuaviNex.LogErrorClass.writeLog(info);
                changeRCSynEmpTask(e, RCSynEmpTask.done, null, false, methodInfo);
                return result;
            }
            // When the clock_start_mode setting is "1", the order time is restamped to now. The
            // staff's t_alone_time is also restamped when its string form is non-empty; that staff
            // change is saved only by updateEmployee after a successful bill save.
            clockMode = (string)DesXmlModule.DesXmlMConvert("clock_start_mode", null);
            if (clockMode == "1")
            {
                prestore.t_place_order_time = DateTime.Now;
                if (!string.IsNullOrEmpty(emp.t_alone_time.ToString()))
                {
                    emp.t_alone_time = DateTime.Now;
                }
            }
            // Built before any field is overwritten, so the log shows the previous item name and
            // amount.
            info += String.Format(",手牌号:{0},项目:{1},数量:{2}", prestore.s_card_no, prestore.s_item_name, prestore.f_amount);
            prestore.i_item_pk = server.item_pk;
            // The duration must be computed before f_amount is reset to 1 and before s_item_name
            // is replaced, because the old-item lookup and the multiplier both read the previous
            // values.
            if (prestore.i_item_classify == 0)
            {
                oldServer = (base_server_item_info)ZenrarenOtherDaoModule.DaoServerItemInfo.getServerInfoByName(prestore.s_item_name);
                if (oldServer != null)
                {
                    if (prestore.i_add_clock_flag == 0)
                    {
                        // Only the difference between the new and old item lengths is added per
                        // unit. Example: duration 120, amount 2, old i_duration 60, new 90 gives
                        // 120 + 30 × 2 = 180.
                        prestore.i_service_duration = prestore.i_service_duration + (server.i_duration - oldServer.i_duration) * (int)prestore.f_amount.Value;
                    }
                    else
                    {
                        // For an add-clock item the old length is taken from i_add_bell_duration
                        // instead of i_duration.
                        prestore.i_service_duration = prestore.i_service_duration + (server.i_duration - oldServer.i_add_bell_duration) * (int)prestore.f_amount.Value;
                    }
                    // The commission comes from the old item's f_txy_tc_money, overriding whatever
                    // the prestore held.
                    prestore.f_salesman_money = oldServer.f_txy_tc_money;
                }
                else
                {
                    // No old item matches the name, so the duration is rebuilt from scratch, e.g.
                    // a 45-minute item × amount 2 = 90.
                    prestore.i_service_duration = Convert.ToInt32(server.i_duration.Value) * (int)prestore.f_amount.Value;
                }
            }
            else
            {
                // Items whose classify value is not 0 are also rebuilt from the new item length
                // times the amount; classify is then forced to 0 below.
                prestore.i_service_duration = Convert.ToInt32(server.i_duration.Value) * (int)prestore.f_amount.Value;
            }
            prestore.s_item_name = server.s_item_name;
            prestore.i_kq_dstx = server.i_kq_dstx;
            prestore.i_kq_yybb = server.i_kq_yybb;
            prestore.i_dstx_time = server.i_dstx_time;
            prestore.s_item_code = server.s_item_code;
            prestore.s_item_unit = server.s_item_unit;
            prestore.s_item_type_pk = server.s_item_type_pk;
            prestore.s_item_type_name = server.s_item_type_name;
            prestore.f_price = server.f_retail_price;
            prestore.i_item_classify = 0;
            prestore.s_dept_pk = server.s_dept_pk;
            prestore.s_dept_name = server.s_dept_name;
            // The item becomes a single unit at the retail price with no member price. Status 0
            // here differs from pushTask's status 1.
            prestore.f_amount = 1;
            prestore.f_total_money = prestore.f_price;
            prestore.f_member_price = 0;
            prestore.f_modify_price = prestore.f_price;
            prestore.i_status = 0;
            result = ZenrarenOtherDaoModule.DaoPrestoreInfo.addTechnicianBill(prestore);
            if (result)
            {
                // After a successful save the staff's i_service_time takes the new duration and is
                // persisted. A "技师上钟" type log is written, the service is pushed with flag 1 and
                // the bill is refreshed, in that order.
                emp.i_service_time = prestore.i_service_duration;
                EmployeeDaoModule.DaoEmpInfo.updateEmployee(emp);
                //执行钟记录日志
                OwnerTypeLogAppModel.AddZenrarenEmployeeTypeLog(emp, prestore, "技师上钟");
                ItemsComManager.pushEmployeeService(emp, prestore, 1);
                ZenrarenOtherDaoModule.DaoBillInfo.refreshBillInfo(prestore.s_prestore_pk);
            }
            // Written whether or not the save succeeded, including any text getServerInfo
            // appended.
            QuaviNex.LogErrorClass.writeLog(info);
            return result;
        }
    }
}

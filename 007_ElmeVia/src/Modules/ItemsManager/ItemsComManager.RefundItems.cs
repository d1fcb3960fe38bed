/*
 * Returns (refunds) quantities of items from a bill's prestore item rows. tuiPrestoreItem either
 * splits a row into a reduced original plus a new negative row, or turns the whole row negative in
 * place, and applies the same change to a package's child rows. It then logs, prints and
 * recalculates the bill total. The touched rows are collected in the shared _operationItems field,
 * which each non-null call replaces and returns. tuiPrestoreItemPrint filters those rows by
 * configured item types and sends them as JSON to the back-item printer, while the static
 * IsRefundPrestoreItemMessage decides whether a row may be refunded at all.
 */
using System;
using System.Collections.Generic;
using ElmeVia.Modules.StaticVariables;
using GarviTro.BLL.BillsManagement;
using System.Text.RegularExpressions;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.EmployeeManagement;
using System.IO.Ports;
using System.IO.Pipes;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Net.Security;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using System.Drawing;   //图形
using System.Drawing.Imaging;   //图像
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Data.OleDb;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.LogManager;
using System.Windows.Resources;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using System.Printing;
using System.Data.SqlClient;
using QuaviNex.Log;

namespace ElmeVia.Modules.ItemsManager
{
    public partial class ItemsComManager
    {
        #region 退单项目
        /// <summary>
        /// 退单项目
        /// </summary>
        /// <param name="Amount"> 退单数量 </param>
        /// <param name="prestoreItem">预存项目</param>
        /// <returns></returns>
        public List<bill_prestore_item> tuiPrestoreItem(decimal Amount, bill_prestore_item prestoreItem, mem_data m_CurrentMemberModel)
        {
            // A null item yields null rather than an empty list, so callers must check for null
            // before using the result.
            if (prestoreItem == null)
            {
                return null;
            }
            // The returned list is this instance field, so a later call on the same instance
            // replaces what the field holds.
            _operationItems = new List<bill_prestore_item>();
            //部分退
            if (prestoreItem.f_amount > Amount)
            {

                // This branch runs only when more remains than is being returned. Returning
                // exactly the held quantity goes to the whole-item branch. Example: 3 held, Amount
                // 1, f_modify_price 20 leaves the original at 2 and 40.00, and the new row gets -1
                // and -20.00.
                prestoreItem.f_amount = prestoreItem.f_amount - Amount;
                // Money is based on f_modify_price, not f_price, and rounded to two decimals.
                // Either .Value throws if its nullable is empty.
                prestoreItem.f_total_money = Math.Round(prestoreItem.f_amount.Value * prestoreItem.f_modify_price.Value, 2);

                // A status 2 row keeps its reduced quantity but carries zero money.
                if (prestoreItem.i_status == 2) //退单 i_status等于2
                {
                    prestoreItem.f_total_money = 0;
                }

                //退单更新原数据
                bool b = BillsManager.Instance.UpdatePrestoreItem(prestoreItem);

                //退已退部分，产生新数据
                bill_prestore_item m_BillPrestoreItem = new bill_prestore_item();
                // The new row copies identity, prices, room, seat and bill number from the
                // original so it lands on the same bill.
                m_BillPrestoreItem.i_item_classify = prestoreItem.i_item_classify;
                m_BillPrestoreItem.i_item_pk = prestoreItem.i_item_pk;
                m_BillPrestoreItem.v_item_no = prestoreItem.v_item_no;
                m_BillPrestoreItem.v_item_name = prestoreItem.v_item_name;
                m_BillPrestoreItem.v_item_type_no = prestoreItem.v_item_type_no;
                m_BillPrestoreItem.v_item_type_name = prestoreItem.v_item_type_name;
                m_BillPrestoreItem.f_price = prestoreItem.f_price;
                m_BillPrestoreItem.f_modify_price = prestoreItem.f_modify_price;
                m_BillPrestoreItem.f_member_price = prestoreItem.f_member_price;
                // The negative quantity makes this row offset the returned part, so its total also
                // comes out negative.
                m_BillPrestoreItem.f_amount = -Amount;
                m_BillPrestoreItem.f_total_money = Math.Round((m_BillPrestoreItem.f_amount.Value * m_BillPrestoreItem.f_modify_price.Value), 2);
                m_BillPrestoreItem.f_item_integral = 0;

                if (m_BillPrestoreItem.i_status == 2)
                {
                    m_BillPrestoreItem.f_total_money = 0;
                }

                // Both the operator and the tcry fields record the currently logged-in user.
                m_BillPrestoreItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                m_BillPrestoreItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                m_BillPrestoreItem.i_tcry_pk = PublicVariables.CurrentUser.pk;
                m_BillPrestoreItem.v_tcry_name = PublicVariables.CurrentUser.v_name;
                // The new row is written with status 1. IsRefundPrestoreItemMessage rejects status
                // 1 before any other check, so this row cannot itself be refunded again.
                m_BillPrestoreItem.i_op_status = 1;
                m_BillPrestoreItem.i_pay_status = 0;
                m_BillPrestoreItem.i_status = 1;
                m_BillPrestoreItem.v_sp_no = prestoreItem.v_sp_no;
                m_BillPrestoreItem.v_sp_name = prestoreItem.v_sp_name;
                m_BillPrestoreItem.v_room_no = prestoreItem.v_room_no;
                m_BillPrestoreItem.v_room_name = prestoreItem.v_room_name;
                m_BillPrestoreItem.t_create_time = DateTime.Now;
                m_BillPrestoreItem.t_dc_time = prestoreItem.t_dc_time;
                m_BillPrestoreItem.t_tc_time = DateTime.Now;
                m_BillPrestoreItem.t_place_order_time = DateTime.Now;
                m_BillPrestoreItem.v_assistant_code = prestoreItem.v_assistant_code;
                m_BillPrestoreItem.v_pinyin_code = prestoreItem.v_pinyin_code;
                // A fresh GUID gives the new row its own dishes key. Package child rows below link
                // to it through v_relevance_key.
                m_BillPrestoreItem.v_dishes_key = System.Guid.NewGuid().ToString();
                m_BillPrestoreItem.v_bills_no = prestoreItem.v_bills_no;
                m_BillPrestoreItem.i_item_list_type = prestoreItem.i_item_list_type;
                BillsManager.Instance.AddPrestoreItem(m_BillPrestoreItem);

                // In this branch only the new negative row is collected. The reduced original is
                // saved but neither returned nor printed.
                _operationItems.Add(m_BillPrestoreItem);
                // Logging errors are swallowed so they cannot abort the refund after the database
                // writes have already happened.
                try
                {
                    string strLogText = String.Format("操作员：{0} {1} 退单 {2},单价{3}，项目房号{4},区域座位号{5},账单号{6}",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no, m_BillPrestoreItem.v_item_name,
                        Amount, m_BillPrestoreItem.v_room_no,
                        m_BillPrestoreItem.v_sp_no, m_BillPrestoreItem.v_bills_no);
                    SystemLogger.InsertLoggerToSystem(StaticValues.LogClass.LogSys_ItemManager, strLogText,
                        (int)StaticValues.LogLevel.LogLevel0);
                }
                catch
                {

                }
                //退套餐
                if (prestoreItem.i_item_list_type == StaticValues.PrestoreItemType.TaoCan)
                {
                    // Child rows are looked up by the original row's dishes key, not the new row's
                    // key.
                    List<bill_prestore_item> m_PrestoreItemList = BillsManager.Instance.GetPrestoreItemsTaoCanModel(prestoreItem.v_dishes_key);
                    if (m_PrestoreItemList != null && m_PrestoreItemList.Count > 0)
                    {
                        foreach (bill_prestore_item pModel in m_PrestoreItemList)
                        {
                            // Each child is first reduced by Amount and saved. The same object is
                            // then reshaped into a negative returned row and passed to
                            // AddPrestoreItem, so the reduction must be written before its fields
                            // are overwritten.
                            pModel.f_amount = pModel.f_amount - Amount;
                            BillsManager.Instance.UpdatePrestoreItem(pModel);
                            pModel.t_tc_time = DateTime.Now;
                            // The returned child copy drops all staff assignments and salesman
                            // money, so only the remaining quantity keeps them.
                            pModel.v_salesman_name = null;
                            pModel.v_salesman_no = null;
                            pModel.v_no_specify_guest_name = null;
                            pModel.v_no_specify_guest_no = null;
                            pModel.v_no_specify_guest_pk = null;
                            pModel.v_specify_guest_name = null;
                            pModel.v_specify_guest_no = null;
                            pModel.v_specify_guest_pk = null;
                            pModel.v_overtime_name = null;
                            pModel.v_overtime_no = null;
                            pModel.v_overtime_pk = null;
                            pModel.v_call_clock_name = null;
                            pModel.v_call_clock_no = null;
                            pModel.v_call_clock_pk = null;
                            pModel.v_select_clock_name = null;
                            pModel.v_select_clock_no = null;
                            pModel.v_select_clock_pk = null;
                            pModel.v_addbell_clock_name = null;
                            pModel.v_addbell_clock_no = null;
                            pModel.v_addbell_clock_pk = null;
                            pModel.v_waiter_status = null;
                            pModel.i_salesman_pk = 0;
                            pModel.f_salesman_money = 0;
                            pModel.f_amount = -Amount;
                            pModel.i_status = 1;
                            pModel.v_item_name = pModel.v_item_name;
                            // This ties each returned child to the new negative parent row rather
                            // than to the reduced original.
                            pModel.v_relevance_key = m_BillPrestoreItem.v_dishes_key;
                            pModel.i_tcry_pk = PublicVariables.CurrentUser.pk;
                            pModel.v_tcry_name = PublicVariables.CurrentUser.v_name;
                            BillsManager.Instance.AddPrestoreItem(pModel);

                            _operationItems.Add(pModel);
                        }
                    }
                }
                // Printing happens only after all database writes in this branch.
                tuiPrestoreItemPrint(_operationItems);
            }
            else
            {
                //退整个项目
                List<emp_staff_info> empStaffInfoList = tuiPrestoreEmployee(prestoreItem);
                // In the whole-item branch the row itself becomes the returned row. Its staff list
                // was captured just above, before the assignment fields below are blanked, for use
                // by updateStateEmployees later.
                prestoreItem.i_status = 1;
                // Example: 2 held, Amount 2, f_modify_price 15 gives -2 and -30.00.
                prestoreItem.f_amount = -Amount;
                prestoreItem.f_total_money = Math.Round(prestoreItem.f_amount.Value * prestoreItem.f_modify_price.Value, 2);
                // The main row's staff fields are set to empty strings here, whereas package
                // children below are set to null.
                prestoreItem.v_no_specify_guest_name = "";
                prestoreItem.v_no_specify_guest_no = "";
                prestoreItem.v_no_specify_guest_pk = "";
                prestoreItem.v_overtime_name = "";
                prestoreItem.v_overtime_no = "";
                prestoreItem.v_overtime_pk = "";
                prestoreItem.v_specify_guest_name = "";
                prestoreItem.v_specify_guest_no = "";
                prestoreItem.v_specify_guest_pk = "";
                prestoreItem.v_call_clock_name = "";
                prestoreItem.v_call_clock_no = "";
                prestoreItem.i_tcry_pk = PublicVariables.CurrentUser.pk;
                prestoreItem.v_tcry_name = PublicVariables.CurrentUser.v_name;
                prestoreItem.v_call_clock_pk = "";
                prestoreItem.v_select_clock_name = "";
                prestoreItem.v_select_clock_no = "";
                prestoreItem.v_select_clock_pk = "";
                prestoreItem.v_addbell_clock_name = "";
                prestoreItem.v_addbell_clock_no = "";
                prestoreItem.v_addbell_clock_pk = "";
                prestoreItem.v_waiter_status = "";

                // The result b gates only the log entry and employee update for the main row, not
                // the children or the printout.
                bool b = BillsManager.Instance.UpdatePrestoreItem(prestoreItem);
                _operationItems.Add(prestoreItem);

                //退套餐
                if (prestoreItem.i_item_list_type == StaticValues.PrestoreItemType.TaoCan)
                {
                    List<bill_prestore_item> m_PrestoreItemList = BillsManager.Instance.GetPrestoreItemsTaoCanModel(prestoreItem.v_dishes_key);
                    if (m_PrestoreItemList != null && m_PrestoreItemList.Count > 0)
                    {
                        foreach (bill_prestore_item pModel in m_PrestoreItemList)
                        {
                            // Each child's staff list is read before its assignment fields are
                            // cleared, for the same reason as the main row.
                            List<emp_staff_info> empStaffInfoListt = tuiPrestoreEmployee(pModel);

                            pModel.t_tc_time = DateTime.Now;
                            pModel.v_salesman_name = null;
                            pModel.v_salesman_no = null;
                            pModel.v_no_specify_guest_name = null;
                            pModel.v_no_specify_guest_no = null;
                            pModel.v_no_specify_guest_pk = null;
                            pModel.v_specify_guest_name = null;
                            pModel.v_specify_guest_no = null;
                            pModel.v_specify_guest_pk = null;
                            pModel.v_overtime_name = null;
                            pModel.v_overtime_no = null;
                            pModel.v_overtime_pk = null;
                            pModel.v_call_clock_name = null;
                            pModel.v_call_clock_no = null;
                            pModel.v_call_clock_pk = null;
                            pModel.v_select_clock_name = null;
                            pModel.v_select_clock_no = null;
                            pModel.v_select_clock_pk = null;
                            pModel.v_addbell_clock_name = null;
                            pModel.v_addbell_clock_no = null;
                            pModel.v_addbell_clock_pk = null;
                            pModel.v_waiter_status = null;
                            pModel.i_salesman_pk = 0;
                            pModel.f_salesman_money = 0;
                            pModel.f_amount = -Amount;
                            pModel.i_status = 1;
                            pModel.v_item_name = pModel.v_item_name;
                            pModel.i_tcry_pk = PublicVariables.CurrentUser.pk;
                            pModel.v_tcry_name = PublicVariables.CurrentUser.v_name;

                            // Unlike the partial branch, children here are updated in place rather
                            // than added as new rows.
                            BillsManager.Instance.UpdatePrestoreItem(pModel);
                            _operationItems.Add(pModel);

                            // i_item_emp_serve.Value throws if the child has no value there.
                            updateStateEmployees(empStaffInfoListt, pModel, null, pModel.i_item_emp_serve.Value);
                        }
                    }
                }

                // If the main update reports failure, its log and employee update are skipped.
                // Children already updated stay updated, and printing still runs.
                if (b)
                {
                    try
                    {
                        string strLogText = String.Format("操作员：{0} {1} 退单 {2},单价{3}，项目房号{4},区域座位号{5},账单号{6}",
                            PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no, prestoreItem.v_item_name,
                            Amount, prestoreItem.v_room_no,
                            prestoreItem.v_sp_no, prestoreItem.v_bills_no);
                        SystemLogger.InsertLoggerToSystem(StaticValues.LogClass.LogSys_ItemManager, strLogText,
                            (int)StaticValues.LogLevel.LogLevel0);
                    }
                    catch
                    {

                    }

                    // The staff list taken before clearing is passed here so those employees'
                    // states can be updated for the returned row.
                    updateStateEmployees(empStaffInfoList, prestoreItem, null, prestoreItem.i_item_emp_serve.Value);
                }

                tuiPrestoreItemPrint(_operationItems);
            }
			// Both branches end here. The bill total is recalculated once per call through the
			// shared Instance rather than through this object.
			Instance.calculateBillMoeny(prestoreItem.v_bills_no);
            return _operationItems;
        }

        //退项目打印
        public void tuiPrestoreItemPrint(List<bill_prestore_item> itemList)
        {
            try
            {
                // There is nothing to print for a null or empty list.
                if (itemList == null || itemList.Count == 0)
                {
                    return;
                }
                // Filtering applies only when the device type list is non-empty and this parameter
                // is true. Otherwise every row passed in is printed.
                bool i_project_tui_print = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_project_type_tui_print, "");
                string items_type_str = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_tui_item_type_show);
                if (!string.IsNullOrEmpty(items_type_str))
                {
                    if (i_project_tui_print == true)
                    {
                        // Rows are grouped in the order of the configured entries, so with entries
                        // "01,02" all 01 rows come before 02 rows. A repeated entry adds its
                        // matching rows again.
                        string[] ITypeList = items_type_str.Split(',');
                        List<bill_prestore_item> billItemList = new List<bill_prestore_item>();
                        for (int key = 0; key < ITypeList.Length; key++)
                        {
                            foreach (bill_prestore_item item in itemList)
                            {
                                // An entry equal to the package code selects every package and
                                // group row, regardless of that row's type number.
                                if (ITypeList[key] == StaticValues.PrestoreItemType.TaoCan)
                                {
                                    if (item.i_item_list_type == StaticValues.PrestoreItemType.TaoCan || item.i_item_list_type == StaticValues.PrestoreItemType.Group)
                                    {
                                        billItemList.Add(item);
                                        // Skipping the type-number test prevents a package row
                                        // from being added twice for the same entry.
                                        continue;
                                    }
                                }
                                // Other entries match on v_item_type_no, and only for rows that
                                // are neither package nor group.
                                if (item.v_item_type_no == ITypeList[key] &&
                                    item.i_item_list_type != StaticValues.PrestoreItemType.TaoCan &&
                                   item.i_item_list_type != StaticValues.PrestoreItemType.Group)
                                {
                                    billItemList.Add(item);
                                }
                            }
                        }
                        // If no row matches, an empty list still reaches the printer.
                        itemList = billItemList;
                    }
                }
                // The printer receives the rows serialized to JSON, not the objects themselves.
                PrintManager.BackItemPrint(JsonHelper.ToJson(itemList));
            }
            catch (Exception ex)
            {
                // Print errors never reach the caller: they are logged, and a failure while
                // logging is swallowed too.
                try
                {
                    LogHelper.WriteInfoLog(typeof(ItemsComManager), "调用退单项目打印错误:" + ex.Message);
                }
                catch
                {

                }
            }

        }

        /// <summary>
        /// 判断退项目操作权限
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool IsRefundPrestoreItemMessage(bill_prestore_item prestoreItemModel, out string message, bool isCoupon = false)
        {
            #region 预存项目处于退卡、罚金,抛账状态不可退    退单不可退     正在上钟,计时中项目不可退()
            // The message starts empty, so silent rejections and a successful check both leave it
            // as "".
            message = "";
            // A null item is rejected without a message.
            if (prestoreItemModel == null)
            {
                return false;
            }

            // A row already returned (status 1, as the refund writes it) cannot be refunded again.
            // This is checked before any message is set, so the rejection is silent.
            if (prestoreItemModel.i_status == 1)
            {
                return false;
            }
            // Any nonzero i_ydc blocks the refund, not just one particular value.
            var i_ydc = prestoreItemModel.i_ydc;
            if (i_ydc != 0)
            {
                message = "预存项目处于正在开启中状态,不可退";
                return false;
            }
            // The type number is trimmed through StringHelper.TrimNull before comparing with "CX",
            // so padded values are still caught.
            if (StringHelper.TrimNull(prestoreItemModel.v_item_type_no) == "CX")
            {
                message = "预存项目不支持退单操作,不可退";
                return false;
            }
            #endregion

            #region 退优惠券，只有i_pay_status=100可退
            // When refunding a coupon, only pay status 100 passes. Like the status 1 check, this
            // rejects without a message.
            if (isCoupon)
            {
                if (prestoreItemModel.i_pay_status != 100)
                {
                    return false;
                }
            }
            #endregion

            #region 退套餐
            // Status 2 rows are rejected silently, with no message.
            if (prestoreItemModel.i_status == 2) return false;
            // The checks run in order and the first match sets the message. For example, a row
            // with op status 1 and pay status 7 reports the cashiering message, not the
            // posted-to-account one.
            if (prestoreItemModel.i_op_status == 1)
            {
                message = "正在收银中,不可退项目";
                return false;
            }

            if (prestoreItemModel.i_pay_status == 7)//已抛账
            {
                message = "账单已抛账,不可退项目";
                return false;
            }

            if (prestoreItemModel.i_pay_status == 11)//已关闭
            {
                message = "账单已关闭,不可退项目";
                return false;
            }

            if (prestoreItemModel.i_pay_status == 1)//已挂账
            {
                message = "账单已挂账,不可退项目";
                return false;
            }
            // Op status 100 is checked after the pay status checks, so a row that also has pay
            // status 7, 11 or 1 gets that message instead.
            if (prestoreItemModel.i_op_status == 100)
            {
                message = "账单已退卡,不可退项目";
                return false;
            }
            if (prestoreItemModel.i_pay_status == 12)
            {
                message = "账单已经过夜结算，退项目请先反日结";
                return false;
            }
            // Overnight package-type rows are blocked even when every status check passed.
            if (prestoreItemModel.i_item_list_type == StaticValues.PrestoreItemType.OverNight)
            {
                message = "过夜项目不可退单";
                return false;
            }
            // This is reached only when none of the rejection conditions above matched.
            return true;
            #endregion
        }
        #endregion
    }
}

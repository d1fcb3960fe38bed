/*
 * Handles closing of the bath-hall window and recalculation of bill money. On close,
 * Window_Closing decides whether unsaved prestore items are discarded. It removes only the current
 * user's items through DeleteCurrentUserPrestoreItems, which also resets the employees named on
 * them, then clears the server bill, notifies the main screen and writes an exit log.
 * Window_Closed repeats that log and cleanup only while m_exitLogWritten is still false.
 * UpdateConsumptionMoney sums the current order's positive-amount prestore items into the room or
 * hand record and the order, and may upload the change. Escape in Window_KeyDown closes the
 * window, which starts the closing path.
 */
#pragma warning disable CS1591
#pragma warning disable CS1587

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using FenteTia;
    using FenteTia.Template;
    using CalneZa.UI;
    using GarviTro;
    using ElmeVia.Models.Model;
    using ElmeVia.Modules.HandManagers;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Views;
    using GarviTro.BLL.BillsManagement;
    using VeltaVia.Modules.DoubleScreenView;
    using QuaviNex.Core;
    using ElmeVia.Modules.CheckoutManager;
    using VeltaVia.Modules.ResourceManager;
    using ElmeVia.Modules.BellDeviceMsgManager;
    using GarviTro.BLL.BaseDataManagement;
    using System.Windows.Media.Animation;
    using VeltaVia.Modules.ServiceManager;
    using ElmeVia.Modules.WebManager;
    using GarviTro.Common;
    using ElmeVia.Modules.RoomManager;
    using ElmeVia.Modules.EmployeeManagerMCB;
    using QuaviNex.Common;
    using VeltaVia.Modules.ForegroundManager;

    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        /// <summary>
        /// 窗口关闭前处理未保存的登单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // All prestore rows currently loaded for this window decide the branch: with rows
            // present the user may be asked to confirm discarding them, without rows the window
            // closes without that question.
            List<bill_prestore_item> prestoreItems = GetPrestoreItemData(0, true);
            if (prestoreItems != null && prestoreItems.Count > 0)
            {
                // Once an order has been placed the rows are kept, so neither confirmation nor
                // deletion happens and the method goes straight to the shared steps below.
                if (!m_orderPlaced)
                {
                    // In self-service mode closing this window ends the whole process instead of
                    // only hiding the window.
                    if (m_isSelfService)
                    {
                        bool confirmExit = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Z7YIb4lB("REIZL"), Z7YIb4lB("FJFES")), Z7YIb4lB("CGN3K"));
                        if (confirmExit)
                        {
                            // Only rows entered by the current user are deleted; rows from other
                            // operators stay on the bill.
                            DeleteCurrentUserPrestoreItems();
                            try
                            {
                                // The logout is started asynchronously with no callback, and any
                                // exception from it is swallowed so the process exit below still
                                // happens.
                                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                            }
                            catch { }
                            SiteBillManager.DeleteServerBill();
                            // Exit ends the process here, so none of the shared steps after this
                            // block run in this case; if the user declines, e.Cancel is not set
                            // and the close continues with those shared steps.
                            System.Environment.Exit(0);
                        }
                    }
                    else
                    {
                        // Declining cancels the close and returns at once, so the window stays
                        // open and nothing after this point, including the exit log, runs.
                        if (!FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(Z7YIb4lB("PLMNS"), Z7YIb4lB("CGN3K")))
                        {
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            //进一步处理
                            DeleteCurrentUserPrestoreItems();
                        }
                        // The in-memory list is cleared and the window hidden before the server
                        // bill is dropped, so the view no longer shows the discarded rows.
                        PrestoreItemList.Clear();
                        base.Visibility = System.Windows.Visibility.Hidden;
                        SiteBillManager.DeleteServerBill();
                        empInfoPop.IsOpen = false;
                    }
                }
            }
            else
            {
                // Same self-service exit as above, used when there are no prestore rows or the
                // order was already placed.
                if (m_isSelfService)
                {
                    bool confirmExit = FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(Z7YIb4lB("REIZL"), Z7YIb4lB("FJFES")), Z7YIb4lB("CGN3K"));
                    if (confirmExit)
                    {
                        DeleteCurrentUserPrestoreItems();
                        try
                        {
                            DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                        }
                        catch { }
                        SiteBillManager.DeleteServerBill();
                        System.Environment.Exit(0);
                    }
                }
                else
                {
                    PrestoreItemList.Clear();
                    base.Visibility = System.Windows.Visibility.Hidden;
                    SiteBillManager.DeleteServerBill();
                    empInfoPop.IsOpen = false;
                }
            }

            // Commodity information is reloaded after any deletion so that later views see current
            // item data.
            ElmeVia.Modules.CheckoutManager.CommodityManger.LoadItemsInfo(false, false);

            // The main screen is told about the room this window served: the room record's pk when
            // there is one, otherwise the hand record's room pk, and nothing is sent when the hand
            // has no room.
            if (_roomInfo != null)
            {
                ElmeVia.Modules.BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(_roomInfo.pk);
            }
            else
            {
                if (_handInfo != null && _handInfo.i_room_pk.HasValue)
                {
                    ElmeVia.Modules.BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(_handInfo.i_room_pk.Value);
                }
            }
            // These two steps repeat on every path that reaches here, so the server bill and the
            // employee popup are cleared even when the branches above skipped them.
            SiteBillManager.DeleteServerBill();
            empInfoPop.IsOpen = false;

            //增加一条日志
            try
            {
                // The bill number and target text come from the room record when it exists and
                // from the hand record otherwise; any exception in building or writing the entry
                // is swallowed and leaves m_exitLogWritten false.
                string billNo = _roomInfo == null ? _handInfo.v_dd_no : _roomInfo.v_dd_no;
                string target = _roomInfo == null ? Z7YIb4lB("KCJLN") + _handInfo.v_no : Z7YIb4lB("KBO56") + _roomInfo.v_no + Z7YIb4lB("L1S2M") + _roomInfo.v_name + Z7YIb4lB("QBD4A");
                string logMessage = Z7YIb4lB("QQJ6D") + billNo + target + Z7YIb4lB("BBIQ0");
                SystemLogger.InsertLoggerToSystem(Z7YIb4lB("VZ3EW"), logMessage, 0);
                // Setting the flag only after a successful write lets Window_Closed write the
                // entry once more if this attempt failed.
                m_exitLogWritten = true;
            }
            catch { }

            // The secondary screen is shown again and the static reference to this view is
            // cleared, so other code no longer finds this window as the current hall view.
            DoubleScreenManager.ShowDoubleScreenView();
            CurrentViewState = ViewState.VideClosed;
            // A full garbage collection is forced as the window is released.
            GC.Collect();
            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView = null;
            return;
        }

        /// <summary>
        /// 窗口关闭后，未记录日志时补记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // State and the static reference are reset again here, because Window_Closed can
                // run after a Window_Closing that returned early or threw.
                CurrentViewState = ViewState.VideClosed;
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentHallAloneView = null;
                // The fallback cleanup and log run only when Window_Closing did not record the
                // exit, so the log entry is written at most once per close.
                if (!m_exitLogWritten)
                {
                    empInfoPop.IsOpen = false;
                    // An exception in the log step is swallowed by the inner catch, and any other
                    // exception by the outer catch, so closing never raises from here.
                    SiteBillManager.DeleteServerBill();
                    try
                    {
                        string billNo = _roomInfo == null ? _handInfo.v_dd_no : _roomInfo.v_dd_no;
                        string target = _roomInfo == null ? Z7YIb4lB("KCJLN") + _handInfo.v_no : Z7YIb4lB("KBO56") + _roomInfo.v_no + Z7YIb4lB("L1S2M") + _roomInfo.v_name + Z7YIb4lB("QBD4A");
                        string logMessage = Z7YIb4lB("QQJ6D") + billNo + target + Z7YIb4lB("BBIQ0");
                        SystemLogger.InsertLoggerToSystem(Z7YIb4lB("VZ3EW"), logMessage, 0);
                        m_exitLogWritten = true;
                    }
                    catch { }
                }
            }
            catch { }
        }


        /// <summary>
        /// Thin wrapper that lets callers refresh the bill totals without knowing which routine
        /// recalculates them.
        /// </summary>
        private void RefreshBillMoney()
        {
            UpdateConsumptionMoney();
        }

        /// <summary>
        /// 更新消费金额
        /// </summary>
        private void UpdateConsumptionMoney()
        {
            //1、查找当前单据
            bill_order_data orderData = GetBillOrderDataPK();
            // Without a current order there is nothing to total, so a message is shown and no
            // record is changed.
            if (orderData == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(Z7YIb4lB("TYPVDFQ"), Z7YIb4lB("CGN3K"));
                return;
            }

            List<bill_prestore_item> prestoreItems = null;

            // Rows are fetched by the order number, not by the window's in-memory list, so the
            // total reflects what is stored for the whole order.
            prestoreItems = (GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(orderData.v_no, false)).ToList();
            if (prestoreItems != null)
            {
                // Only rows with a positive f_amount count toward the item total.
                prestoreItems = prestoreItems.Where(o => o.f_amount > 0).ToList();
            }

            // When no positive rows are left, the item total is recalculated as zero.
            if (prestoreItems == null)
            {
                prestoreItems = new List<bill_prestore_item>();
            }

            // Example: rows with f_amount 2, 0 and -1 and f_total_money 30, 10 and -15 give
            // itemsMoney 30, since only the first row passes the filter.
            decimal itemsMoney = prestoreItems.Where(o => o.f_amount > 0).Sum(o => o.f_total_money.Value);
            switch (_patternType)
            {
                case PatternType.RoomPattern:
                    {
                        //1、更新单据明细
                        _roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(_roomInfo.pk);
                        // The room record is reloaded by pk before it is changed; when the reload
                        // returns null the field becomes null and no room, order or upload update
                        // happens.
                        if (_roomInfo != null)
                        {

                            _roomInfo.f_sp_money = itemsMoney;
                            // The room total adds five parts; for example items 30, service 5,
                            // room 100, kt 0 and guest room 20 give 155, before the extra amount
                            // below is added.
                            _roomInfo.f_dd_money = _roomInfo.f_sp_money + _roomInfo.f_fwf_money + _roomInfo.f_room_money + _roomInfo.f_kt_room_money + _roomInfo.f_guest_room_money;
                            // The extra amount from getStrringMoney is added only in the room
                            // pattern, so room totals can differ from the hand formula even with
                            // equal component values.
                            decimal extraMoney = ElmeVia.Modules.RoomManager.TableInfoManager.getStrringMoney(_roomInfo);
                            _roomInfo.f_dd_money = _roomInfo.f_dd_money + extraMoney;
                            // The room is saved first, and its freshly computed values are then
                            // copied into the order so both records carry the same totals.
                            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(_roomInfo);

                            //2、同步到单据信息
                            orderData.f_guest_room_money = _roomInfo.f_guest_room_money;
                            orderData.f_items_money = _roomInfo.f_sp_money;
                            orderData.f_room_money = _roomInfo.f_room_money;
                            orderData.f_fwf_money = _roomInfo.f_fwf_money;
                            orderData.f_money = _roomInfo.f_dd_money;
                            // Status 1 is written on every recalculation, whatever status the
                            // order had before.
                            orderData.i_status = 1;
                            GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(orderData);

                            //3、发送更新
                            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
                            {
                                // The upload payload carries a message ID, the current shift pk (0
                                // when no shift is open), the order number and the room number,
                                // with both type fields fixed to "MainTank".
                                ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossUpdateOrderInfo(
                                QuaviNex.Common.JsonHelper.ToJson(new Dictionary<string, object>()
                            {
                                { "MID", GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID()},
                                {"ZBPk",VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel==null?0:VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk },
                                {"DdNo",orderData.v_no },
                                {"ItemNo",_roomInfo.v_no },
                                {"ZMType","MainTank" },
                            {"ZDType","MainTank" },
                                }));
                            }

                        }
                        break;
                    }
                // The hand pattern uses the same order of steps as the room pattern: reload,
                // recompute, save the hand, then the order, then optionally upload.
                case PatternType.HandPattern:
                    {
                        //1、更新单据明细
                        _handInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(_handInfo.pk);
                        if (_handInfo != null)
                        {
                            _handInfo.f_sp_money = itemsMoney;
                            // Hand totals leave out the kt money, the guest room money and the
                            // extra amount used for rooms; for example items 30, service 5 and
                            // room 100 give 135.
                            _handInfo.f_dd_money = _handInfo.f_sp_money + _handInfo.f_fwf_money + _handInfo.f_room_money;
                            GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(_handInfo);

                            //2、同步到单据信息
                            orderData.f_items_money = itemsMoney;
                            orderData.f_room_money = _handInfo.f_room_money;
                            orderData.f_fwf_money = _handInfo.f_fwf_money;
                            // The order's money is rebuilt from the order's own fields just set,
                            // which hold the same values as the hand record's parts.
                            orderData.f_money = orderData.f_items_money + orderData.f_room_money + orderData.f_fwf_money;
                            orderData.i_status = 1;
                            GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(orderData);


                            //3、发送更新
                            if (orderData.i_room_pk.HasValue && orderData.i_room_pk != 0)
                            {
                                // A hand order is uploaded only when it is tied to a room, that
                                // is, when i_room_pk has a value other than 0, and then ItemNo is
                                // the order's room number.
                                if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
                                {
                                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossUpdateOrderInfo(
                                    QuaviNex.Common.JsonHelper.ToJson(new Dictionary<string, object>()
                                    {
                                {"MID", GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID()},
                                {"ZBPk",VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel==null?0:VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk },
                                {"DdNo",orderData.v_no },
                                {"ZMType","MainTank" },
                                {"ZDType","MainTank" },
                                {"ItemNo",orderData.v_room_no}
                                    }));
                                }
                            }


                        }
                        break;
                    }
            }

        }


        /// <summary>
        /// The result is never null: it is empty when no prestore rows are loaded or none were
        /// entered by the current user.
        /// </summary>
        private List<bill_prestore_item> GetCurrentUserPrestoreItems()
        {
            List<bill_prestore_item> result = new List<bill_prestore_item>();
            List<bill_prestore_item> prestoreItems = GetPrestoreItemData(0, true);

            // CurrentUser is read before the empty check, so a user must be signed in even when
            // there are no rows.
            var userId = PublicVariables.CurrentUser.pk;

            if (prestoreItems == null || prestoreItems.Count == 0)
            {
                return result;
            }

            // Matching is on i_operator_pk only, so rows entered by another operator on the same
            // bill are left out and survive deletion.
            var userItems = prestoreItems.Where(o => o.i_operator_pk == userId).ToList();

            foreach (var item in userItems)
            {
                result.Add(item);
            }

            return result;
        }


        /// <summary>
        /// 删除登单
        /// </summary>
        private void DeleteCurrentUserPrestoreItems()
        {
            // Employee numbers are collected from every deleted row before any employee is reset,
            // so each number is handled after all logs for the rows are written.
            List<string> employeeNos = new List<string>();//删除的员工信息

            // Returning early with no rows means no employee is reset and no delete call is made.
            List<bill_prestore_item> userItems = GetCurrentUserPrestoreItems();
            if (userItems == null || userItems.Count == 0)
            {
                return;
            }

            foreach (var item in userItems)
            {
                // Each of the six fields may hold several comma-separated numbers; duplicates are
                // kept, so "12,15" in one field and "15" in another give 12, 15, 15, and employee
                // 15 is looked up and reset twice.
                if (item.v_no_specify_guest_no != null)
                {
                    string[] noSpecifyNos = item.v_no_specify_guest_no.Split(',');
                    foreach (var no in noSpecifyNos)
                    {
                        employeeNos.Add(no);
                    }

                }
                if (item.v_specify_guest_no != null)
                {
                    string[] specifyNos = item.v_specify_guest_no.Split(',');
                    foreach (var no in specifyNos)
                    {
                        employeeNos.Add(no);
                    }
                }
                if (item.v_overtime_no != null)
                {
                    string[] overtimeNos = item.v_overtime_no.Split(',');
                    foreach (var no in overtimeNos)
                    {
                        employeeNos.Add(no);
                    }
                }
                if (item.v_select_clock_no != null)
                {
                    string[] selectClockNos = item.v_select_clock_no.Split(',');
                    foreach (var no in selectClockNos)
                    {
                        employeeNos.Add(no);
                    }
                }
                if (item.v_call_clock_no != null)
                {
                    string[] callClockNos = item.v_call_clock_no.Split(',');
                    foreach (var no in callClockNos)
                    {
                        employeeNos.Add(no);
                    }
                }
                if (item.v_addbell_clock_no != null)
                {
                    string[] addBellClockNos = item.v_addbell_clock_no.Split(',');
                    foreach (var no in addBellClockNos)
                    {
                        employeeNos.Add(no);
                    }
                }

                //记录LOG

                string MsgStr = string.Format(Z7YIb4lB("MFEBS"), VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                   item.v_bills_no, item.v_item_name,
                  item.v_item_no);
                SystemLogger.InsertLoggerToSystem(Z7YIb4lB("NO3AI"), MsgStr, 0);


            }

            // The collected numbers are looked up one by one; a number with no matching employee
            // is skipped without notice.
            GarviTro.emp_staff_info employee = null;
            if (employeeNos != null && employeeNos.Count > 0)
            {
                foreach (string employeeNo in employeeNos)
                {
                    employee = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(employeeNo);
                    if (employee != null)
                    {
                        // A found employee has its current task removed through resetEmpInfos with
                        // delete_current, and that change is then logged for the employee.
                        ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.resetEmpInfos(employee, RCSynEmpTask.delete_current);
                        ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(employee, null, Z7YIb4lB("OZ9DV"));
                    }
                }
            }



            // The rows are deleted only after the employees are reset, and only the current user's
            // rows are passed.
            GarviTro.BLL.BillsManagement.BillsManager.Instance.DeletePrestoreItemList(userItems);
        }


        /// <summary>
        /// 窗口键盘事件
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape calls Close, which raises Window_Closing, so the unsaved-row confirmation and
            // cleanup still apply and may cancel the close.
            if (e.Key == Key.Escape)
            {
                base.Close();
                return;
            }
            else
            {
                // Every other key is passed to the toolbar shortcut handler, and its result is
                // forwarded to the window's shortcut handler.
                string handled = ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e);
                __receiveAndHandlePluginKeyOperation(handled);
            }
        }
    }
}

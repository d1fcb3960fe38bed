/*
 * Handles three actions on the selected item row of a consumption bill: moving the item to another
 * room, editing it, and deleting it. Each action first checks that a row (PrestoreItemSelect with
 * its BillPrestoreItem) is selected and that the item allows the action, and shows a prompt and
 * stops if not. The actions share the selected row, the PrestoreItemList collection and the
 * current room, member and employee models. Database changes go through
 * BillsManager.DeletePrestoreItem and RoomInfoManager, and bill and room totals are recalculated
 * only for items whose i_op_status is not 0. Unless a check returns early, each action ends with
 * RefreshPrestoreModel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ItemsManager;
using VeltaVia.Modules;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// HandBathConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandBathConsumptionWindow
    {
        /// <summary>
        /// Moves the selected item to another room through a modal TransferItemOperationWindow,
        /// then removes it from this bill only if that window reports m_IsTransferItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_ChangeRoom_Click()
        {
            // A list row can exist without its BillPrestoreItem, so both the row and the item are
            // checked.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.PrompMessage("请选择一项", "提示");
                return;
            }
            string info = "";
            // IsChangeRoomItem decides whether the item may move and fills info with the reason
            // shown when it may not.
            if (!ItemsComManager.IsChangeRoomItem(PrestoreItemSelect.BillPrestoreItem, out info))
            {
                MessageBoxHelper.PrompMessage(info, "提示");
                return;
            }
            var transferItemOperationWindow = new TransferItemOperationWindow();
            // The owner is the application's current window, not this window.
            transferItemOperationWindow.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            transferItemOperationWindow.m_roomTableModel = this.m_CurrentRoomModel;
            transferItemOperationWindow.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
            transferItemOperationWindow.ShowDialog();
            // When the transfer window is closed without transferring, nothing below changes and
            // only the refresh at the end runs.
            if (transferItemOperationWindow.m_IsTransferItem)
            {

                // For an item with i_op_status 1, its f_total_money is taken off both of the
                // room's money fields. Example: f_sp_money 300 and f_total_money 80 give 220.
                if (PrestoreItemSelect.BillPrestoreItem.i_op_status == 1)
                {
                    // f_dd_money is nullable, and null minus a number stays null in C#, so it is
                    // set to 0 first. Example: null becomes 0, then 0 - 80 gives -80.
                    if (m_CurrentRoomModel.f_dd_money == null)
                        m_CurrentRoomModel.f_dd_money = 0;
                    m_CurrentRoomModel.f_sp_money = m_CurrentRoomModel.f_sp_money - PrestoreItemSelect.BillPrestoreItem.f_total_money;
                    m_CurrentRoomModel.f_dd_money = m_CurrentRoomModel.f_dd_money - PrestoreItemSelect.BillPrestoreItem.f_total_money;
                    // The room row is saved here, before the item row is deleted below.
                    GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(m_CurrentRoomModel);
                }
                // Deleting by pk removes the item from this bill; the list and totals change only
                // if the delete reports success.
                bool isSuccess = GarviTro.BLL.BillsManagement.BillsManager.Instance.DeletePrestoreItem(PrestoreItemSelect.BillPrestoreItem.pk);
                if (isSuccess)
                {
                    // The bill and room totals are recalculated only when the item had been
                    // ordered, since a not-ordered item (i_op_status 0) is not in those totals.
                    if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
                    {
                        ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney();
                    }
                    // The row leaves PrestoreItemList only after a successful delete, so the list
                    // matches what is stored.
                    PrestoreItemList.Remove(PrestoreItemSelect);
                }
            }

            // Runs whether or not the transfer happened.
            RefreshPrestoreModel();
        }

        /// <summary>
        /// Opens an editor for the selected item, chosen by i_item_classify (0, 1 or 2), the
        /// software version, a front office setting and the reception pattern. Every editor gets
        /// AddItemInfo as editItemDataDalegate. For any other classify value no window opens, but
        /// totals and the refresh still run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_UpdateItem_Click()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.PrompMessage("请选择一项", "提示");
                return;
            }
            string info = "";
            // IsModifyItemRow decides whether the row may be edited and fills info with the reason
            // for refusal.
            if (!ItemsComManager.IsModifyItemRow(PrestoreItemSelect.BillPrestoreItem, out info))
            {
                MessageBoxHelper.PrompMessage(info, "提示");
                return;
            }

            // Read once and used by both the BrabeRix/CommTechnician path and the non-technician
            // HallPoint path: "1" selects ServerUpdateWindow, any other value, including null,
            // selects ConsumerSeverUpdateWindows.
            string newOrOldOrderForFrontOfficeParameterSetting = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_new_or_old_Order);
            if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 0)
            {
                // BrabeRix and CommTechnician share one path; HallPoint adds a
                // technician-selection path; every other version uses ConsumerSeverUpdateWindow
                // regardless of the setting.
                switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case GarviTro.VersionManager.SoftVersionType.BrabeRix:
                    case GarviTro.VersionManager.SoftVersionType.CommTechnician:
                        if (newOrOldOrderForFrontOfficeParameterSetting != null && newOrOldOrderForFrontOfficeParameterSetting == "1")
                        {
                            ServerUpdateWindow serverUpdateWindowUpdate = new ServerUpdateWindow();
                            // m_IsAdd false makes the window work on the existing item passed in
                            // m_PrestoreItem.
                            serverUpdateWindowUpdate.m_IsAdd = false;
                            serverUpdateWindowUpdate.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                            serverUpdateWindowUpdate.m_CurrentMember = m_CurrentMemberModel;
                            serverUpdateWindowUpdate.editItemDataDalegate = AddItemInfo;
                            serverUpdateWindowUpdate.ShowDialog();
                        }
                        else
                        {
                            ConsumerSeverUpdateWindows serverUpdateWindowUpdate = new ConsumerSeverUpdateWindows();
                            serverUpdateWindowUpdate.m_IsAdd = false;
                            serverUpdateWindowUpdate.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                            serverUpdateWindowUpdate.m_CurrentMember = m_CurrentMemberModel;
                            serverUpdateWindowUpdate.editItemDataDalegate = AddItemInfo;
                            serverUpdateWindowUpdate.ShowDialog();
                        }
                        break;
                    case GarviTro.VersionManager.SoftVersionType.HallPoint:
                        // In FootTechHelpPattern the HallAloneSeverUpdateWindow is used, and it
                        // needs a technician in m_selectJISHI.
                        if (Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == Modules.StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern)
                        {
                            // With no logged-in employee, the technician is picked in
                            // HandSelectEmpWindow; cancelling that dialog returns before the
                            // totals and the refresh.
                            if (Modules.StaticVariables.PublicVariables.CurrentLoginEmp == null)
                            {
                                HandSelectEmpWindow handSelectEmpWindow = new HandSelectEmpWindow();
                                handSelectEmpWindow.m_crEmpInfo = this.m_CurrentEmpModel;
                                handSelectEmpWindow.ShowDialog();
                                if (handSelectEmpWindow.DialogResult == false)
                                    return;
                                var hallAloneSeverUpdateWindow = new HallAloneSeverUpdateWindow();
                                hallAloneSeverUpdateWindow.m_IsAdd = false;
                                // isSelectStaff is set only on this path, where the technician
                                // came from the selection dialog.
                                hallAloneSeverUpdateWindow.isSelectStaff = true;
                                hallAloneSeverUpdateWindow.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                                hallAloneSeverUpdateWindow.m_CurrentMember = m_CurrentMemberModel;
                                hallAloneSeverUpdateWindow.editItemDataDalegate = AddItemInfo;
                                hallAloneSeverUpdateWindow.m_selectJISHI = handSelectEmpWindow.m_empInfo;
                                hallAloneSeverUpdateWindow.ShowDialog();
                            }
                            else
                            {
                                var hallAloneSeverUpdateWindow = new HallAloneSeverUpdateWindow();
                                hallAloneSeverUpdateWindow.m_IsAdd = false;
                                hallAloneSeverUpdateWindow.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                                hallAloneSeverUpdateWindow.m_CurrentMember = m_CurrentMemberModel;
                                hallAloneSeverUpdateWindow.editItemDataDalegate = AddItemInfo;
                                // With a logged-in employee, that employee is used as the
                                // technician and no selection dialog is shown.
                                hallAloneSeverUpdateWindow.m_selectJISHI = Modules.StaticVariables.PublicVariables.CurrentLoginEmp;
                                hallAloneSeverUpdateWindow.ShowDialog();
                            }
                        }
                        else
                        {
                            // Other HallPoint reception patterns choose the window in the same way
                            // as BrabeRix and CommTechnician.
                            if (newOrOldOrderForFrontOfficeParameterSetting != null && newOrOldOrderForFrontOfficeParameterSetting == "1")
                            {
                                ServerUpdateWindow serverUpdateWindowUpdate = new ServerUpdateWindow();
                                serverUpdateWindowUpdate.m_IsAdd = false;
                                serverUpdateWindowUpdate.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                                serverUpdateWindowUpdate.m_CurrentMember = m_CurrentMemberModel;
                                serverUpdateWindowUpdate.editItemDataDalegate = AddItemInfo;
                                serverUpdateWindowUpdate.ShowDialog();
                            }
                            else
                            {
                                ConsumerSeverUpdateWindows serverUpdateWindowUpdate = new ConsumerSeverUpdateWindows();
                                serverUpdateWindowUpdate.m_IsAdd = false;
                                serverUpdateWindowUpdate.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                                serverUpdateWindowUpdate.m_CurrentMember = m_CurrentMemberModel;
                                serverUpdateWindowUpdate.editItemDataDalegate = AddItemInfo;
                                serverUpdateWindowUpdate.ShowDialog();
                            }
                        }
                        break;
                    // ConsumerSeverUpdateWindow here is a separate type from
                    // ConsumerSeverUpdateWindows used above.
                    default: {
                        ConsumerSeverUpdateWindow serverUpdateWindowUpdate = new ConsumerSeverUpdateWindow();
                        serverUpdateWindowUpdate.m_IsAdd = false;
                        serverUpdateWindowUpdate.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                        serverUpdateWindowUpdate.m_CurrentMember = m_CurrentMemberModel;
                        serverUpdateWindowUpdate.editItemDataDalegate = AddItemInfo;
                        serverUpdateWindowUpdate.ShowDialog();
                        break; }
                }

            }
            else if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 1)
            {
                // Classify 1 opens ConsumerGoodsUpdateWindow in edit mode, owned by this window.
                ConsumerGoodsUpdateWindow serverUpdateWindowUpdate = new ConsumerGoodsUpdateWindow();
                serverUpdateWindowUpdate.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                serverUpdateWindowUpdate.m_CurrentMember = m_CurrentMemberModel;
                serverUpdateWindowUpdate.isEditMode = true;
                serverUpdateWindowUpdate.editItemDataDalegate = AddItemInfo;
                serverUpdateWindowUpdate.Owner = this;
                serverUpdateWindowUpdate.ShowDialog();
            }
            else if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 2)
            {
                // Classify 2 looks up the package by i_item_pk; .Value throws
                // InvalidOperationException if i_item_pk has no value.
                var packageModel = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(PrestoreItemSelect.BillPrestoreItem.i_item_pk.Value);
                // Editing is refused when the package is not found or its
                // i_checkout_modif_price_flag is 0.
                if (packageModel == null || packageModel.i_checkout_modif_price_flag == 0)
                {
                    MessageBoxHelper.DeBugMessageBox("该项目不允许修改!", "提示");
                    return;
                }
                // The rows of the selected package are passed: package rows sold together share
                // the order time and the accounting unit.
                var selectPrestoreItemList = PrestoreItemList.Where((s) => s.BillPrestoreItem.i_item_classify == 2 && s.BillPrestoreItem.t_place_order_time == PrestoreItemSelect.BillPrestoreItem.t_place_order_time && s.BillPrestoreItem.i_accounting_unit_Key == PrestoreItemSelect.BillPrestoreItem.i_accounting_unit_Key).ToList();
                // The package editor also receives the current employee in
                // m_CurrentSelectEmpModel.
                ConsumerPackageUpdateWindow serverUpdateWindowUpdate = new ConsumerPackageUpdateWindow();
                serverUpdateWindowUpdate.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
                serverUpdateWindowUpdate.m_CurrentMember = m_CurrentMemberModel;
                serverUpdateWindowUpdate.isUpate = true;
                serverUpdateWindowUpdate.SelectPrestoreItemList = selectPrestoreItemList;
                serverUpdateWindowUpdate.m_CurrentSelectEmpModel = m_CurrentEmpModel;
                serverUpdateWindowUpdate.editItemDataDalegate = AddItemInfo;
                serverUpdateWindowUpdate.ShowDialog();
            }

            // Runs whether or not an editor window made changes, so the totals are recalculated
            // after every edit attempt on an ordered item.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
            {
                ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney();
            }
            // Invoked only when a handler is attached, before the list is refreshed.
            UpdatePackageDataSourceHandler?.Invoke();
            RefreshPrestoreModel();
        }


        /// <summary>
        /// Deletes the selected item after refusing items with i_op_status 1 and temporary items
        /// and asking for confirmation. It then releases technicians tied to the item, deletes the
        /// row and its dependent rows, and writes a system log entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_DeleteItem_Click()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.PrompMessage("请选择一项", "提示");
                return;
            }
            // Rows with i_op_status 1 are refused with a prompt.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status == 1)
            {
                MessageBoxHelper.PrompMessage("该项目已完成，不可删除!", "提示");
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == ItemListTypeConts.TemporaryItem)
            {
                MessageBoxHelper.PrompMessage("该项目属临时项目，不可删除!", "提示");
                return;
            }

            // Returning false from the question box cancels before anything is changed.
            if (!MessageBoxHelper.DeBugMessageQuestionBox("是否确认要删除选中的项目?", "提示"))
            {
                return;
            }

            //判断退项的员工是否是指定员工
            ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.deleteServeItem(PrestoreItemSelect.BillPrestoreItem.v_dishes_key);
            // Technicians are bound to an item when their v_prestore_item_key equals its
            // v_dishes_key; those in the PreJob state are left out.
            var empInfoList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists().Where((s) => s.JiShiState != (int)GarviTro.Common.RCEmpState.PreJob && s.v_prestore_item_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key).ToList();
            if (empInfoList!=null&&empInfoList.Count>0)
            {
                // For each bound technician the time for this item is removed, the technician is
                // reset with task None, and a log entry is written.
                foreach (var empInfo in empInfoList)
                {
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.eliminateTuiXiangEmployeeTime(PrestoreItemSelect.BillPrestoreItem, empInfo, PrestoreItemSelect.BillPrestoreItem.v_dishes_key);//退员工
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.resetEmpInfos(empInfo, GarviTro.Common.RCSynEmpTask.None);//重置员工
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, "项目在前台删除了");
                }
            }
            else
            {
                // With no bound technician, a classify 0 item in FootTechHelpPattern with a
                // current employee is handled as an added clock, per the inline note.
                if (Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == Modules.StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern && m_CurrentEmpModel != null && PrestoreItemSelect.BillPrestoreItem.i_item_classify == 0)/**说明是添加钟*/
                {
                    var timeAdd=ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time);
                    // The added-clock handling runs only when i_enable_add_clock_accumulate_time
                    // is "1".
                    if (timeAdd == "1")
                    {
                        // The employee's own v_prestore_item_key is passed, not the deleted row's
                        // key.
                        ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.eliminateTuiXiangEmployeeTime(PrestoreItemSelect.BillPrestoreItem, m_CurrentEmpModel, m_CurrentEmpModel.v_prestore_item_key);//退员工
                        // When the deleted row is not the employee's own item, that item's
                        // duration is reset from the employee. Example: i_service_time 60 gives
                        // i_service_duration 60 and ServicesDuration "60分钟".
                        if (PrestoreItemSelect.BillPrestoreItem.v_dishes_key != m_CurrentEmpModel.v_prestore_item_key)
                        {
                            var item = PrestoreItemList.FirstOrDefault((s) => s.BillPrestoreItem.v_dishes_key == m_CurrentEmpModel.v_prestore_item_key);//添加钟的项目
                            if (item != null)
                            {
                                item.BillPrestoreItem.i_service_duration = m_CurrentEmpModel.i_service_time;
                                item.ServicesDuration = m_CurrentEmpModel.i_service_time.Value + "分钟";
                            }
                        }
                    }
                }
            }
            // Everything below runs only if this delete reports success.
            var isSuccess = GarviTro.BLL.BillsManagement.BillsManager.Instance.DeletePrestoreItem(PrestoreItemSelect.BillPrestoreItem.pk);
            if (isSuccess)
            {
                // Rows whose i_checkout_adddouble_primarykey equals the deleted pk depend on it.
                // ToList builds a separate list, so removing from PrestoreItemList inside the loop
                // does not disturb the enumeration.
                var adddoubleItems = PrestoreItemList.Where((s) => s.BillPrestoreItem.i_checkout_adddouble_primarykey == PrestoreItemSelect.BillPrestoreItem.pk).ToList();
                if (adddoubleItems != null && adddoubleItems.Count > 0)
                {
                    foreach (var item in adddoubleItems)
                    {
                        // The result of each dependent delete is not checked; the row is removed
                        // from the list either way.
                        GarviTro.BLL.BillsManagement.BillsManager.Instance.DeletePrestoreItem(item.BillPrestoreItem.pk);
                        PrestoreItemList.Remove(item);
                    }
                }
                if (PrestoreItemSelect != null && PrestoreItemSelect.BillPrestoreItem != null)
                {
                    //前台删除了消费项目
                    string descriptions = string.Format(Modules.StaticVariables.PublicVariables.OperationDescription.DeleteExpenseProject, Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_bills_no, PrestoreItemSelect.BillPrestoreItem.v_item_name, PrestoreItemSelect.BillPrestoreItem.v_item_no);
                    // The format arguments are, in order: the current user's v_name and v_no, then
                    // the item's v_bills_no, v_item_name and v_item_no.
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Modules.StaticVariables.PublicVariables.OperationDescription.DeleteExpenseProjectTitle, descriptions, 0);


                    // Removed after the log entry is built, since the entry reads this row's
                    // fields.
                    PrestoreItemList.Remove(PrestoreItemSelect);
                }
            }
            // Runs after every path that passes the confirmation, even when the delete fails.
            RefreshPrestoreModel();
        }

    }
}

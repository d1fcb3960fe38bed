/*
 * Holds the edit, delete and quantity-change actions for the bill row currently selected in the
 * hall window (PrestoreItemSelect). Each action first checks that a row is selected and then
 * writes its changes through BillsManager. Editing picks a dialog by item classify, software
 * version, reception pattern and a device setting, and passes Update_List_Lisbox_Item to every
 * dialog as its callback. Deleting reverses technician service time before removing the row and
 * any child rows linked to it through v_dishes_key. Changing the quantity moves the amount by one,
 * recomputes the total, applies member discount and balance checks, and carries the change over to
 * linked child rows. Unless an action returns early, it ends by reloading the list with
 * GetPrestoreItemList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Models;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Models.Model;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using ElmeVia.Modules.DiscountManager;
using System.Linq.Expressions;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.InventoryOperation;
using System.Dynamic;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.ParamsSettingManagment;
using GarviTro.Common;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        /// <summary>
        /// Opens the edit dialog that fits the selected row and refreshes afterwards. It returns
        /// without refreshing when nothing is selected, when IsModifyItemRow rejects the row, when
        /// technician selection is cancelled, or when a package does not allow price changes.
        /// </summary>
        private void EditItem()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.TipInfo(x => x.Message = "未选择任何需要操作的项目").ShowMessageBox(Constants.WARNING);
                return;
            }

            // IsModifyItemRow reports its reason through msg, and that text is shown as-is when
            // the row may not be edited.
            var msg = "";            // 判断该项目是否可以修改
            if (!ItemsComManager.IsModifyItemRow(PrestoreItemSelect.BillPrestoreItem, out msg))
            {
                MessageBoxHelper.TipInfo(x => x.Message = msg).ShowMessageBox(Constants.WARNING);

                return;
            }

            // This device-level setting is read once here. Only the exact string "1" chooses
            // ServerUpdateWindow; null or any other value falls back to ConsumerSeverUpdateWindows
            // in both branches that read it.
            String value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);

            // Classify 0 is a service, 1 a goods item and 2 a package. Any other value opens no
            // dialog but still reaches the refresh calls at the end.
            switch (PrestoreItemSelect.BillPrestoreItem.i_item_classify)
            {
                // 项目
                case 0:     // 服务

                    // Service editing depends on the running software version. SQ_Team and
                    // PrivateHall use the setting read above, FootTech also depends on the
                    // reception pattern, and every other version goes to the default branch.
                    switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        case GarviTro.VersionManager.SoftVersionType.SQ_Team:
                        case GarviTro.VersionManager.SoftVersionType.PrivateHall:

                            if (value != null && value == "1")
                            {
                                ServerUpdateWindow serveWin = new ServerUpdateWindow();
                                serveWin.m_IsAdd = false;
                                serveWin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                                serveWin.m_CurrentMember = _memData;
                                // Each editor gets Update_List_Lisbox_Item as its delegate so the
                                // edited row can be pushed back into this window.
                                serveWin.editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item);
                                serveWin.ShowDialog();
                            }
                            else
                            {
                                ConsumerSeverUpdateWindows consumeSever = new ConsumerSeverUpdateWindows();
                                consumeSever.m_IsAdd = false;
                                consumeSever.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                                consumeSever.m_CurrentMember = _memData;
                                consumeSever.editItemDataDalegate = new ConsumerSeverUpdateWindows.EditItemDataDalegate(Update_List_Lisbox_Item);
                                consumeSever.ShowDialog();
                            }

                            break;

                        case GarviTro.VersionManager.SoftVersionType.FootTech:

                            // In the foot-tech helper pattern the editor is given a technician.
                            // That is the logged-in employee when there is one; otherwise it is
                            // the employee picked in HandSelectEmpWindow.
                            if (Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == Modules.StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern)
                            {
                                if (PublicVariables.CurrentLoginEmp == null)
                                {
                                    // 先选择技师，并设置技师
                                    HandSelectEmpWindow empWin = new HandSelectEmpWindow();
                                    // The window's current staff record is handed to the picker
                                    // before it is shown modally.
                                    empWin.m_crEmpInfo = _staffInfo;
                                    empWin.ShowDialog();

                                    // 如果点的是叉
                                    if (empWin.DialogResult == false)
                                    {
                                        // Closing the picker with a false result leaves the method
                                        // before any refresh, so the list stays as it was.
                                        return;
                                    }

                                    HallAloneSeverUpdateWindow serveWin = new HallAloneSeverUpdateWindow();
                                    serveWin.m_IsAdd = false;
                                    serveWin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                                    serveWin.m_CurrentMember = _memData;
                                    serveWin.editItemDataDalegate = new HallAloneSeverUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item);
                                    serveWin.m_selectJISHI = empWin.m_empInfo;  // 设置技师为当前技师
                                    serveWin.ShowDialog();
                                }
                                else
                                {
                                    HallAloneSeverUpdateWindow serveWin = new HallAloneSeverUpdateWindow();
                                    serveWin.m_IsAdd = false;
                                    serveWin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                                    serveWin.m_CurrentMember = _memData;
                                    serveWin.editItemDataDalegate = new HallAloneSeverUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item);
                                    serveWin.m_selectJISHI = PublicVariables.CurrentLoginEmp;  // 设置技师为当前技师
                                    serveWin.ShowDialog();
                                }
                            }
                            else
                            {
                                // Outside the helper pattern, FootTech takes the same path as
                                // SQ_Team and PrivateHall, choosing between the two dialogs by the
                                // device setting.
                                if (value != null && value == "1")
                                {
                                    ServerUpdateWindow serveWin = new ServerUpdateWindow();
                                    serveWin.m_IsAdd = false;
                                    serveWin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                                    serveWin.m_CurrentMember = _memData;
                                    serveWin.editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item);
                                    serveWin.ShowDialog();
                                }
                                else
                                {
                                    ConsumerSeverUpdateWindows consumeSever = new ConsumerSeverUpdateWindows();
                                    consumeSever.m_IsAdd = false;
                                    consumeSever.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                                    consumeSever.m_CurrentMember = _memData;
                                    consumeSever.editItemDataDalegate = new ConsumerSeverUpdateWindows.EditItemDataDalegate(Update_List_Lisbox_Item);
                                    consumeSever.ShowDialog();
                                }
                            }

                            break;

                        default:

                            // ConsumerSeverUpdateWindow (singular) is a separate type from
                            // ConsumerSeverUpdateWindows used in the branches above, and each has
                            // its own delegate type.
                            ConsumerSeverUpdateWindow consumeWin = new ConsumerSeverUpdateWindow();
                            consumeWin.m_IsAdd = false;
                            consumeWin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                            consumeWin.m_CurrentMember = _memData;
                            consumeWin.editItemDataDalegate = new ConsumerSeverUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item);
                            consumeWin.ShowDialog();

                            break;
                    }

                    break;
                // 商品
                case 1:
                    ConsumerGoodsUpdateWindow consumeGoods = new ConsumerGoodsUpdateWindow();
                    consumeGoods.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                    consumeGoods.m_CurrentMember = _memData;
                    // isEditMode marks the goods dialog as working on an existing row. No m_IsAdd
                    // flag is set here, unlike the service dialogs.
                    consumeGoods.isEditMode = true;
                    consumeGoods.editItemDataDalegate = new ConsumerGoodsUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item);
                    // 设置父容器
                    consumeGoods.Owner = this;
                    consumeGoods.ShowDialog();

                    break;
                // 套餐
                case 2:

                    // i_item_pk is read with .Value, so the package row must carry an item key.
                    // The package model fetched with it decides whether the price may be changed.
                    var basic_package = MarketingProgramManager.Instance.GetPackageDataModel(PrestoreItemSelect.BillPrestoreItem.i_item_pk.Value);

                    // A missing package, or an i_checkout_modif_price_flag of 0, shows a warning
                    // and returns before the refresh calls.
                    if (basic_package == null || basic_package.i_checkout_modif_price_flag == 0)
                    {
                        MessageBoxHelper.TipInfo(x => x.Message = "此项目不支持修改价格操作").ShowMessageBox(Constants.WARNING);
                        return;
                    }

                    // Package contents are the rows whose v_dishes_key equals the package row's pk
                    // as text. For example, pk 57 matches v_dishes_key "57". This is the same link
                    // that RemovePackage and the quantity change use for child rows.
                    var getT = PrestoreItemList.Where(x => x.BillPrestoreItem.v_dishes_key == PrestoreItemSelect.BillPrestoreItem.pk.ToString()).ToList();

                    ConsumerPackageUpdateWindow consumePackage = new ConsumerPackageUpdateWindow();
                    consumePackage.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                    consumePackage.m_CurrentMember = _memData;
                    consumePackage.isUpate = true;
                    consumePackage.SelectPrestoreItemList = getT;
                    consumePackage.m_CurrentSelectEmpModel = _staffInfo;
                    consumePackage.editItemDataDalegate = new ConsumerPackageUpdateWindow.EditItemDataDalegate(Update_List_Lisbox_Item);
                    consumePackage.ShowDialog();

                    break;
            }

            // The status is read after the dialog has closed. Any value other than 0 triggers
            // GetVipConsumeSpendMoney before the list is refreshed.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
            {
                GetVipConsumeSpendMoney();
            }

            // The selection handler runs first and the full list reload second, on every path that
            // reaches this point, including classify values that opened no dialog.
            BathHallAloneWindow_IndexChanged();
            GetPrestoreItemList();
        }

        /// <summary>
        /// 删除项目并更新数据
        /// </summary>
        private void RemovePackage()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.TipInfo(x => x.Message = "未选择任何需要操作的项目").ShowMessageBox(Constants.WARNING);
                return;
            }

            // An i_op_status of 1 marks a sold-out row. Such a row can be neither deleted here nor
            // changed in quantity.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status == 1)
            {
                MessageBoxHelper.TipInfo(x => x.Message = "沽清项目不能进行删除").ShowMessageBox(Constants.WARNING);
                return;
            }

            // List type "3" marks a member item. The same check appears in the quantity change.
            if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == "3")
            {
                MessageBoxHelper.TipInfo(x => x.Message = "会员项目不能进行删除").ShowMessageBox(Constants.WARNING);
                return;
            }

            // Only an OK answer goes on; Cancel returns before any technician or bill data is
            // touched.
            if (MessageBoxHelper.TipInfo(x => x.Message = "请核实是否删除项目").ShowMessageBox(Constants.INFORMATION, MessageBoxButton.OKCancel) == false)
            {
                return;
            }

            // 删除时-->撤销服务计算时间
            EmpMcbManager.deleteServeItem(PrestoreItemSelect.BillPrestoreItem.v_dishes_key);

            // 获取搭配的技师
            List<emp_staff_info> selectEmpList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0).Where(x => x.v_prestore_item_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key).ToList();

            // 不为空，则撤销上
            if (selectEmpList != null && selectEmpList.Count > 0)
            {
                // Each technician linked to the row through v_prestore_item_key has, in this
                // order, their time reversed, their state reset with RCSynEmpTask.delete_current,
                // and a log entry written. These updates happen before the bill row is deleted and
                // do not depend on whether that delete succeeds.
                foreach (var item in selectEmpList)
                {
                    // 预存项目
                    EmpMcbManager.eliminateTuiXiangEmployeeTime(PrestoreItemSelect.BillPrestoreItem, item, PrestoreItemSelect.BillPrestoreItem.v_dishes_key);
                    // 重置技师时间
                    EmpMcbManager.resetEmpInfos(item, RCSynEmpTask.delete_current);
                    // 记录项目的日志
                    EmpMcbManager.EmpSystemLoggerMessage(item, PrestoreItemSelect.BillPrestoreItem, "删除预存项目");
                }
            }
            else
            {
                // 如果是 方底房并且预存不为空  选中会员 并且判断是否是加钟项目
                if (Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == Modules.StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern && _staffInfo != null && PrestoreItemSelect.BillPrestoreItem.i_item_classify == 0)
                {
                    // 判断是否开启方底房加钟
                    string CurrentValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time);
                    // The window's own technician time is reversed only when add-clock time
                    // accumulation is set to "1". The reversal uses the technician's
                    // v_prestore_item_key, which may point at a row other than the one being
                    // deleted.
                    if (CurrentValue == "1")
                    {
                        EmpMcbManager.eliminateTuiXiangEmployeeTime(PrestoreItemSelect.BillPrestoreItem, _staffInfo, _staffInfo.v_prestore_item_key);
                        // 更新右侧技师显示
                        if (PrestoreItemSelect.BillPrestoreItem.v_dishes_key != _staffInfo.v_prestore_item_key)
                        {
                            // When the technician's time belongs to another row, that row's stored
                            // duration and its label are refreshed from i_service_time. For
                            // example, 90 becomes "90分钟".
                            var targetModel = PrestoreItemList.FirstOrDefault(f => f.BillPrestoreItem.v_dishes_key == _staffInfo.v_prestore_item_key);
                            if (targetModel != null)
                            {
                                targetModel.BillPrestoreItem.i_service_duration = _staffInfo.i_service_time;
                                targetModel.ServicesDuration = _staffInfo.i_service_time.Value + "分钟";
                            }
                        }
                    }
                }
            }

            // Deletes the selected row by pk. Child rows and the in-memory list are changed only
            // when this returns true, but the list reload at the end runs either way.
            bool isSusscss = BillsManager.Instance.DeletePrestoreItem(PrestoreItemSelect.BillPrestoreItem.pk);

            // 删除成功后 同时删除对应子项
            if (isSusscss == true)
            {
                // Children are rows whose v_dishes_key equals the deleted row's pk as text. Each
                // one is deleted in the store and removed from the list, and the results of those
                // deletes are not checked.
                var childrenItems = PrestoreItemList.Where(f => f.BillPrestoreItem.v_dishes_key == PrestoreItemSelect.BillPrestoreItem.pk.ToString()).ToList();
                if (childrenItems != null && childrenItems.Count > 0)
                {
                    foreach (var childrenItem in childrenItems)
                    {
                        BillsManager.Instance.DeletePrestoreItem(childrenItem.BillPrestoreItem.pk);
                        PrestoreItemList.Remove(childrenItem);
                    }
                }

                // The log line records the current user's name and number with the bill number,
                // item name and item number. The selected entry is then taken out of the list.
                if (PrestoreItemSelect != null && PrestoreItemSelect.BillPrestoreItem != null)
                {
                    // 记录删除日志
                    string m_strLine = String.Format("操作者{0}【{1}】对账单流水号{2}中的项目{3}({4})做了【删除项目操作】", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_bills_no, PrestoreItemSelect.BillPrestoreItem.v_item_name, PrestoreItemSelect.BillPrestoreItem.v_item_no);
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem("项目操作", m_strLine, 0);

                    PrestoreItemList.Remove(PrestoreItemSelect);
                }
            }

            // 刷新
            GetPrestoreItemList();
        }

        /// <summary>
        /// 增加或减少消费项目数量
        /// </summary>
        void AddOrReduceItemAmount(bool Isadd)
        {
            // The step is one unit in both directions. The same value is used to undo an increase
            // when the balance check fails.
            int iChangeAmount = 1;

            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.TipInfo(x => x.Message = "未选择任何需要操作的项目").ShowMessageBox(Constants.WARNING);
                return;
            }

            if (PrestoreItemSelect.BillPrestoreItem.i_op_status == 1)
            {
                MessageBoxHelper.TipInfo(x => x.Message = "沽清项目不能进行数量加减").ShowMessageBox(Constants.WARNING);
                return;
            }

            // i_status 1 (locked) and 2 (customer number printed) both block changes. A non-empty
            // v_trade_no, set on rows already settled as add-ons, blocks them too.
            if (PrestoreItemSelect.BillPrestoreItem.i_status == 1)
            {
                MessageBoxHelper.TipInfo(x => x.Message = "锁定项目，不能退项").ShowMessageBox(Constants.WARNING);

                return;
            }

            if (PrestoreItemSelect.BillPrestoreItem.i_status == 2)
            {
                MessageBoxHelper.TipInfo(x => x.Message = "打印过客号，退项前请先取消客号打印").ShowMessageBox(Constants.WARNING);

                return;
            }

            if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == "3")
            {
                MessageBoxHelper.TipInfo(x => x.Message = "会员项目不能进行删除").ShowMessageBox(Constants.WARNING);
                return;
            }

            if (!string.IsNullOrEmpty(PrestoreItemSelect.BillPrestoreItem.v_trade_no))
            {
                MessageBoxHelper.TipInfo(x => x.Message = "已增项结账项目不能修改数量").ShowMessageBox(Constants.WARNING);
                return;
            }

            // 如果是增加操作 
            if (Isadd)
            {
                // 如果项目为商品，并且启用库存，则判断  库存是否足够，不足的话 则进行 提示，点击是继续，否则 取消
                var currentInventoryEnable = BaseParamManager.Instance.GetBaseParameterModel("base_inventory_enable");
                // The goods record is found by item key. The stock check below also needs the row
                // to be goods (classify 1) with a matching item number, so rows that differ in
                // number or classify skip it.
                var currentGoodsModel = CommodityManger.AllGoodsModels.FirstOrDefault(f => f.pk == PrestoreItemSelect.BillPrestoreItem.i_item_pk);

                // Stock is checked only when base_inventory_enable is "1" and the goods record has
                // i_manage_inv set to 1. If CalItemInventory returns false, the method stops
                // before the amount changes.
                if (currentInventoryEnable != null
                    && currentInventoryEnable.v_value == "1"
                    && PrestoreItemSelect.BillPrestoreItem != null)
                {
                    if (currentGoodsModel != null && currentGoodsModel.i_manage_inv == 1 && PrestoreItemSelect.BillPrestoreItem.i_item_classify == 1 && PrestoreItemSelect.BillPrestoreItem.v_item_no == currentGoodsModel.v_no)
                    {
                        if (InventoryHelper.CalItemInventory(PrestoreItemSelect.BillPrestoreItem, 0) == false)
                        {
                            return;
                        }
                    }
                }

                // 当前数量加一
                PrestoreItemSelect.BillPrestoreItem.f_amount += iChangeAmount;

                // 操作日志
                string m_strLine = string.Format("操作者【{0}】【{1}】对项目【{2}】进行了数量加一操作", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_item_name);

                // 写入系统日志记录
                Modules.LogManager.SystemLogger.InsertLoggerToSystem("项目操作", m_strLine, 0);
            }
            else
            {
                // 当,当前数量大于1，同时 数量不为空 执行减操作
                if (PrestoreItemSelect.BillPrestoreItem.f_amount > 1 && PrestoreItemSelect.BillPrestoreItem.f_amount != null)
                {
                    // 当前数量减一
                    PrestoreItemSelect.BillPrestoreItem.f_amount -= iChangeAmount;

                    // 操作日志
                    string m_strLine = string.Format("操作者【{0}】【{1}】对项目【{2}】进行了数量减一操作", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_item_name);
                    // 写入系统日志记录
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem("项目操作", m_strLine, 0);
                }
                else
                {
                    // Reducing stops at 1. An amount of 1, or a null amount (a lifted comparison
                    // with null is false), returns without saving or refreshing.
                    return;
                }
            }

            // 总数量相乘
            PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.BillPrestoreItem.f_amount * PrestoreItemSelect.ItemModifyPrice;

            // The total is the amount times ItemModifyPrice; for example, raising 2 to 3 at a
            // price of 30 gives 90. When a member is present, the row that gets saved is whatever
            // SetMemberDiscount returns.
            var updatePrestoreItem = PrestoreItemSelect.BillPrestoreItem;

            // 判断是否存在会员 存在会员的话 进行 单项目计算 如果存在当前服务 则获取当前服务折扣
            if (_memData != null)
            {
                updatePrestoreItem = DiscountManager.Instance.SetMemberDiscount(_memData, updatePrestoreItem);
            }

            // 判断余额是否足够
            if (Isadd == true)
            {
                // Only increases check the balance. A failed check puts the previous amount and
                // total back in memory (3 back to 2, 90 back to 60) and returns before the store
                // is updated or the list reloaded.
                if (MemberManager.JudgeMemberMoney(_memData, updatePrestoreItem) == false)
                {
                    PrestoreItemSelect.BillPrestoreItem.f_amount -= iChangeAmount;
                    PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.BillPrestoreItem.f_amount * PrestoreItemSelect.ItemModifyPrice;
                    return;
                }
            }

            // 更新数量
            bool isSuccess = BillsManager.Instance.UpdatePrestoreItem(updatePrestoreItem);

            // List type "1" marks a row with linked sub-rows, whose v_dishes_key equals this row's
            // pk as text. Each sub-row's stored amount and displayed ItemAmount move by the same
            // one unit and are saved one at a time, without checking the results.
            if (isSuccess)
            {
                // 如果 项目为搭配的项目 则写入 搭配项目更改数量
                if (updatePrestoreItem.i_item_list_type == "1")
                {
                    var selectList = PrestoreItemList.Where(w => w.BillPrestoreItem.v_dishes_key == updatePrestoreItem.pk.ToString()).ToList();

                    if (selectList != null && selectList.Count > 0)
                    {
                        foreach (var item in selectList)
                        {
                            if (Isadd == true)
                            {
                                item.BillPrestoreItem.f_amount += iChangeAmount;
                                item.ItemAmount += 1;
                            }
                            else
                            {
                                item.BillPrestoreItem.f_amount -= iChangeAmount;
                                item.ItemAmount -= 1;
                            }

                            BillsManager.Instance.UpdatePrestoreItem(item.BillPrestoreItem);
                        }
                    }
                }

                // The bound display fields are copied from the bill row only when the save
                // succeeded. The reload below runs whether or not it did.
                PrestoreItemSelect.ItemAmount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
                PrestoreItemSelect.ItemTotalPrice = PrestoreItemSelect.BillPrestoreItem.f_total_money.Value;
            }

            // 刷新最下面的两栏
            GetPrestoreItemList();
        }
    }
}

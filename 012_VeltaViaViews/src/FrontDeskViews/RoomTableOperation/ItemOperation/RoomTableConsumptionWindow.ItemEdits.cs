/*
 * Runs the menu actions on the selected consumption row of a room or table bill: moving the row to
 * another room or table, editing it, deleting it, and stepping its quantity up or down. Each
 * action first checks PrestoreItemSelect and shows an error and stops if no row with a bill record
 * is selected. The work is then passed to a modal dialog or to BillsManager, and the window
 * refreshes through RefreshConsumptionMoney, TemplateBillProduct and RefreshCountAndTotal. The
 * actions share the window's PrestoreItemSelect, PrestoreItemList, Other_MemberInfo and
 * m_CurrentEmpModel, and the delete and quantity actions change PrestoreItemList in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.ParamsSettingManagment;
using GarviTro.Common;
using GarviTro.VersionManager;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.InventoryOperation;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableConsumptionWindow : FenteTia.Template.WindowBase
    {
        #region 菜单功能
        /// <summary>
        /// 转移项目
        /// </summary>
        private void TransferItem()
        {
            // Every action needs a selected row that carries its bill_prestore_item; the error
            // titles in all four actions reuse the "TRANSFERITEMS" key.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                // 请选择一个项目！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICKUP", "Please choose an item!"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            var msg = "";
            // ItemsComManager.IsChangeRoomItem decides whether this row may be moved, and its out
            // message is shown exactly as returned when it refuses.
            if (!ItemsComManager.IsChangeRoomItem(PrestoreItemSelect.BillPrestoreItem, out msg))
            {
                MessageBoxHelper.MessageBoxShowError(msg, Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            // The modal dialog gets the current room model, pattern type, hand table model and the
            // row's record, and reports back through m_IsTransferItem.
            TransferItemOperationWindow win = new TransferItemOperationWindow();
            win.Owner = PublicVariables.CurrentWindow 
                ;
            win.m_roomTableModel = this.m_CurrentRoomModel;
            win.m_PatternType = this.patternType;
            win.m_handTableModel = this.base_hand_info_model;
            win.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
            win.ShowDialog();
            
            // Consumption money and the bill product template are only rebuilt when the dialog
            // says a transfer took place; counts and totals are refreshed in either case.
            if (win.m_IsTransferItem)
            {
                RefreshConsumptionMoney();
                TemplateBillProduct();
            }
            RefreshCountAndTotal();
        }

        /// <summary>
        /// 修改项目
        /// </summary>
        private void UpdateItem()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                // 请选择一个项目！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICKUP", "Please choose an item!"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            var msg = "";
            // Same gate as for transfer, but through IsModifyItemRow; its out message explains a
            // refusal.
            if (!ItemsComManager.IsModifyItemRow(PrestoreItemSelect.BillPrestoreItem, out msg))
            {
                MessageBoxHelper.MessageBoxShowError(msg, Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
          
            // i_item_classify picks the editor: 0 opens a service editor, 1 the goods editor, 2
            // the package editor. Any other value opens no dialog, yet the refresh calls after the
            // branches still run.
            if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 0)
            {
                // Only these three software versions choose between two service editors. Every
                // other version uses ConsumerSeverUpdateWindow.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.NightGuardian:
                    case SoftVersionType.Masseur:
                    case SoftVersionType.YogaGym:
                        string newOrderType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);
                        // Only the exact string "1" selects ServerUpdateWindow; a null or any
                        // other value falls through to ConsumerSeverUpdateWindows.
                        if (newOrderType != null && newOrderType == "1")
                        {
                            ServerUpdateWindow adwin1 = new ServerUpdateWindow();
                            adwin1.m_IsAdd = false;
                            adwin1.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                            adwin1.m_CurrentMember = this.Other_MemberInfo;
                            // m_IsAdd false opens the editor in edit mode, and AddPrestoreItemInfo
                            // is the callback through which the edited row comes back to this
                            // window.
                            adwin1.editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                            adwin1.ShowDialog();
                        }
                        else
                        {
                            ConsumerSeverUpdateWindows adwin1 = new ConsumerSeverUpdateWindows();
                            adwin1.m_IsAdd = false;
                            adwin1.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                            adwin1.m_CurrentMember = this.Other_MemberInfo;
                            adwin1.editItemDataDalegate = new ConsumerSeverUpdateWindows.EditItemDataDalegate(AddPrestoreItemInfo);
                            adwin1.ShowDialog();
                        }
                        break;
                    default:
                        ConsumerSeverUpdateWindow adwin = new ConsumerSeverUpdateWindow();
                        adwin.m_IsAdd = false;
                        adwin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                        adwin.m_CurrentMember = this.Other_MemberInfo;
                        adwin.editItemDataDalegate = new ConsumerSeverUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                        adwin.ShowDialog();
                        break;
                }
               
            }
            else if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 1)
            {
                // The goods editor is switched to edit mode with isEditMode, and it is the only
                // editor here whose Owner is set to this window.
                ConsumerGoodsUpdateWindow adwin = new ConsumerGoodsUpdateWindow();
                adwin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                adwin.m_CurrentMember = this.Other_MemberInfo;
                adwin.isEditMode = true;
                adwin.editItemDataDalegate = new ConsumerGoodsUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                adwin.Owner = this;
                adwin.ShowDialog();
            }
            else if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 2)
            {
                // Package rows must carry an item key, because .Value is read from it. A missing
                // package model, or i_checkout_modif_price_flag equal to 0, blocks the edit.
                var model = MarketingProgramManager.Instance.GetPackageDataModel(PrestoreItemSelect.BillPrestoreItem.i_item_pk.Value);
                if (model == null || model.i_checkout_modif_price_flag == 0)
                {
                    //对不起, 该营销套餐不允许修改。
                    MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("MKTDIS04002", "对不起, 该营销套餐不允许修改。"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                    return;
                }
                // Rows of one package are found by matching classify 2, the same order time and
                // the same accounting unit key. When the selected row is in PrestoreItemList it
                // matches itself and is part of this list.
                var newPrestoreItemList = PrestoreItemList.Where(p => p.BillPrestoreItem.i_item_classify == 2 && p.BillPrestoreItem.t_place_order_time == PrestoreItemSelect.BillPrestoreItem.t_place_order_time && p.BillPrestoreItem.i_accounting_unit_Key == PrestoreItemSelect.BillPrestoreItem.i_accounting_unit_Key).ToList();
                ConsumerPackageUpdateWindow adwin = new ConsumerPackageUpdateWindow();
                adwin.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
                adwin.m_CurrentMember = this.Other_MemberInfo;
                adwin.isUpate = true;
                adwin.SelectPrestoreItemList = newPrestoreItemList;
                adwin.m_CurrentSelectEmpModel = m_CurrentEmpModel;
                adwin.editItemDataDalegate = new ConsumerPackageUpdateWindow.EditItemDataDalegate(AddPrestoreItemInfo);
                adwin.ShowDialog();
            }
            // If the edit left the record in delete status, the consumption money is not
            // recomputed, but the template and totals still are.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status != (int)PrestoreItemOpStatus.Delete)
            {
                RefreshConsumptionMoney();
            }
            TemplateBillProduct();
            RefreshCountAndTotal();
        }

        /// <summary>
        /// 删除项目
        /// </summary>
        private void DeleteItem()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                // 请选择一个项目！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICKUP", "Please choose an item!"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            // A row that is already in delete status cannot be deleted again.
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status == (int)PrestoreItemOpStatus.Delete)
            {
                // 该项目为删项状态！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICUPISYX", "该项目为删项状态！"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            // i_item_list_type is stored as text, so the enum's integer is turned into a string
            // before the comparison; Cpntrol_Sum rows are refused.
            if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == ((int)PrestoreItemTable.Cpntrol_Sum).ToString())
            {
                // 该项目为自控品项目不允许删除！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICUPISZK", "该项目为自控品项目不允许删除！"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            // The user must confirm, and answering no leaves everything unchanged.
            if (MessageBoxHelper.MessageBoxShowYesNo(Modules.ResourceManager.LanauageManager.GetStringByKey("IDC_MESSAGE2", "确认删除"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems")) == false)
            {
                return;
            }
            // The serve item is cleared in EmpMcbManager by the dish key before technicians are
            // released and before the database delete.
            EmpMcbManager.deleteServeItem(PrestoreItemSelect.BillPrestoreItem.v_dishes_key);
            { // 释放提成技师
               
                 // Technicians are tied to this row when their v_prestore_item_key equals the
                 // row's v_dishes_key.
                 var empList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists().Where(p =>  p.v_prestore_item_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key ).ToList();
                 if (empList != null && empList.Count > 0)
                 {
                     foreach (var emp in empList)
                     {
                         // Each linked technician has the time for this row removed, is reset to
                         // ServingComplete, and gets a "Delete" log entry.
                         EmpMcbManager.eliminateTuiXiangEmployeeTime(PrestoreItemSelect.BillPrestoreItem, emp, PrestoreItemSelect.BillPrestoreItem.v_dishes_key); // 退项

                         EmpMcbManager.resetEmpInfos(emp, RCSynEmpTask.ServingComplete);

                         ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(emp, null, Modules.ResourceManager.LanauageManager.GetStringByKey("TextDel", "Delete"));

                     }
                 }
                 else
                  { 
                      // 在 服务的情况下 服务组员 默认带上 提成的技师
                      if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern && m_CurrentEmpModel != null && PrestoreItemSelect.BillPrestoreItem.i_item_classify  == (int)PrestoreItemClassify.Prestore)
                      {
                          {
                              // Runs only when no technician is linked, the reception pattern is
                              // FootTechHelpPattern, a current employee is set and the row is a
                              // Prestore item. It then also needs the accumulate-clock-time
                              // setting to be "1" before it removes time from the current employee
                              // for that employee's own prestore key.
                              string accuTimes =  FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time);
                              if (accuTimes == "1")
                              {
                                  EmpMcbManager.eliminateTuiXiangEmployeeTime(PrestoreItemSelect.BillPrestoreItem, this.m_CurrentEmpModel, m_CurrentEmpModel.v_prestore_item_key); // 退项

                                   // When the employee's key points at a different row, that row
                                   // gets the employee's service time back. For example, 60 is
                                   // shown as "60" followed by the "Minsee" minutes suffix.
                                   // i_service_time must not be null here.
                                   if (PrestoreItemSelect.BillPrestoreItem.v_dishes_key != m_CurrentEmpModel.v_prestore_item_key)
                                   {

                                       var prestore = PrestoreItemList.FirstOrDefault(p => p.BillPrestoreItem.v_dishes_key == m_CurrentEmpModel.v_prestore_item_key);
                                       if (prestore != null)
                                       {
                                           prestore.BillPrestoreItem.i_service_duration = m_CurrentEmpModel.i_service_time;
                                           prestore.ServicesDuration = m_CurrentEmpModel.i_service_time.Value + Modules.ResourceManager.LanauageManager.GetStringByKey("Minsee", "分");
                                       }
                                   }
                              }

                          }
                      }
                  }
               
            }
          
            
              // The database delete uses the record's pk. If it returns false, PrestoreItemList is
              // left as it is, but counts and totals are still refreshed.
              bool reeusle=  BillsManager.Instance.DeletePrestoreItem(PrestoreItemSelect.BillPrestoreItem.pk);

              if (reeusle)
              {
                  // The package siblings are found with the same three-way match as in editing.
                  // When the deleted row is a package, each sibling is deleted from the database
                  // and removed from the list.
                  var newPrestoreItemList = PrestoreItemList.Where(p => p.BillPrestoreItem.i_item_classify == (int)PrestoreItemClassify.Package && p.BillPrestoreItem.t_place_order_time == PrestoreItemSelect.BillPrestoreItem.t_place_order_time && p.BillPrestoreItem.i_accounting_unit_Key == PrestoreItemSelect.BillPrestoreItem.i_accounting_unit_Key).ToList();
                  if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == (int)PrestoreItemClassify.Package && newPrestoreItemList != null && newPrestoreItemList.Count > 0)
                  {
                      foreach (var item in newPrestoreItemList)
                      {
                          BillsManager.Instance.DeletePrestoreItem(item.BillPrestoreItem.pk);
                          PrestoreItemList.Remove(item);
                      }
                  }
                  // The selection is checked again after the package removals before its fields
                  // are read for the log. If the selected row was already removed in the loop,
                  // Remove finds nothing and returns false.
                  if (PrestoreItemSelect != null && PrestoreItemSelect.BillPrestoreItem != null)
                  {
                      //刪除明细项目成功：操作员：{0},工号：{1}。账单号：{2}.项目名称:{3} .项目编号：{4}.
                      var okInfo = string.Format(Modules.ResourceManager.LanauageManager.GetStringByKey("OperatorDelInfo", "刪除项目成功：操作员：{0},工号：{1}。账单号：{2}.项目名称:{3} .项目编号：{4}."), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_bills_no, PrestoreItemSelect.BillPrestoreItem.v_item_name, PrestoreItemSelect.BillPrestoreItem.v_item_no);
                      // The log text holds the operator name and number, the bill number, the item
                      // name and the item number.
                      SystemLogger.InsertLoggerToSystem(Modules.ResourceManager.LanauageManager.GetStringByKey("DelItem", "删除项目"), okInfo, 0);
                      PrestoreItemList.Remove(PrestoreItemSelect);
                  }

              }
               
            
            RefreshCountAndTotal();
        }

        /// <summary>
        /// 更改数量
        /// </summary>
        /// <param name="isAdd"></param>
        private void UpdateNumorReduceNum(bool isAdd)
        {
            // The step is always one unit. isReduced records whether a decrease really took place,
            // which decides later whether child rows follow.
            int Num = 1;
            bool isReduced = false;
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                // 请选择一个项目！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICKUP", "Please choose an item!"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_op_status == (int)PrestoreItemOpStatus.Delete)
            {
                // 该项目为删项状态不允许修改数量！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICNOTNUMBER", "该项目为删项状态不允许修改数量！"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            // Rows that are ordered but not yet consumed, and rows whose technician is on the
            // clock, keep their quantity fixed.
            if (PrestoreItemSelect.BillPrestoreItem.i_status == (int)ProductStatus.SerItemAndUnUsered)
            {
                // 该项目为开单未生成消费状态不允许修改数量！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICCREATED", "该项目为开单未生成消费状态不允许修改数量！"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            if (PrestoreItemSelect.BillPrestoreItem.i_status == (int)ProductStatus.SerItemAndForTheService)
            {
                // 该项目为开单技师上钟状态不允许修改数量！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICCREATEDST", "该项目为开单技师上钟状态不允许修改数量！"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            // Cpntrol_Sum rows are refused here as in DeleteItem, and the message text is the one
            // used for delete.
            if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == ((int)PrestoreItemTable.Cpntrol_Sum).ToString())
            {
                // 该项目为自控品项目不允许删除！
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("PICUPISZK", "该项目为自控品项目不允许删除！"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
            // A row with a v_trade_no, which the message ties to a recharge card purchase, cannot
            // be changed.
            if (!String.IsNullOrEmpty(PrestoreItemSelect.BillPrestoreItem.v_trade_no))
            {
                // 当前项目使用过充值卡购买，不能删改
                MessageBoxHelper.MessageBoxShowError(Modules.ResourceManager.LanauageManager.GetStringByKey("SYSTEM00122", "当前项目使用过充值卡购买，不能删改！"), Modules.ResourceManager.LanauageManager.GetStringByKey("TRANSFERITEMS", "Transferitems"));
                return;
            }
         
            // The stock check and the member money check below apply only when the quantity is
            // increased.
            if (isAdd)
            {
               

                #region 库存报警提示

                // The row must carry an item key, because .Value is read from it to find the goods
                // model in CommodityManger.AllGoodsModels.
                var itemPk = PrestoreItemSelect.BillPrestoreItem.i_item_pk.Value;
                var itemMode = CommodityManger.AllGoodsModels.FirstOrDefault(p => p.pk == itemPk);
                var memBasicParamModel = BaseParamManager.Instance.GetBaseParameterModel(FrontOfficeParameterSetting.i_enable_settle_check_stock);
                // Stock is checked only when the settle-check-stock parameter is IS_TRUE, the
                // goods model manages inventory, the row is classify 1, and the row's item number
                // matches the model's number. If CalItemInventory returns false, the action stops
                // before any change.
                if (memBasicParamModel?.v_value == VeltaVia.Modules.StaticVariables.StringFlagLegend.IS_TRUE && PrestoreItemSelect.BillPrestoreItem != null && itemMode?.i_manage_inv == 1 && PrestoreItemSelect.BillPrestoreItem.i_item_classify == 1 && PrestoreItemSelect.BillPrestoreItem.v_item_no == itemMode.v_no)
                {
                    var flag = InventoryHelper.CalItemInventory(PrestoreItemSelect.BillPrestoreItem, 0);
                    if (!flag)
                    {
                        return;
                    }
                }
                #endregion
                // f_amount is nullable, so a null amount stays null after adding the step.
                PrestoreItemSelect.BillPrestoreItem.f_amount = PrestoreItemSelect.BillPrestoreItem.f_amount + Num;
                //用户：{0}，工号：{1}。在消费界面增加数量 .项目名称:{2}.
                var okInfo = string.Format(Modules.ResourceManager.LanauageManager.GetStringByKey("OperatorAdd", "用户：{0}，工号：{1}。在消费界面增加数量 .项目名称:{2}."), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_item_name);
                SystemLogger.InsertLoggerToSystem(Modules.ResourceManager.LanauageManager.GetStringByKey("DelItem", "删除项目"), okInfo, 0);
            }
            else
            {
                // The amount is only reduced while it is above one. For example, 3 becomes 2, but
                // 1 stays 1 with isReduced false, and the record is still recomputed and saved
                // below.
                if (PrestoreItemSelect.BillPrestoreItem.f_amount > Num)
                {
                    isReduced = true;
                    PrestoreItemSelect.BillPrestoreItem.f_amount = PrestoreItemSelect.BillPrestoreItem.f_amount - Num;
                    //用户：{0}，工号：{1}。在消费界面减少数量 .项目名称:{2}.
                    var okInfo = string.Format(Modules.ResourceManager.LanauageManager.GetStringByKey("OperatorReduce", "用户：{0}，工号：{1}。在消费界面减少数量 .项目名称:{2}."), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, PrestoreItemSelect.BillPrestoreItem.v_item_name);
                    SystemLogger.InsertLoggerToSystem(Modules.ResourceManager.LanauageManager.GetStringByKey("DelItem", "删除项目"), okInfo, 0);
                }
            }
            // The line total is amount times ItemModifyPrice; for example, 3 at 25 gives 75. This
            // runs for both directions, including a decrease that was refused.
            PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.BillPrestoreItem.f_amount * PrestoreItemSelect.ItemModifyPrice;

            bill_prestore_item currentBill = PrestoreItemSelect.BillPrestoreItem;
            if (Other_MemberInfo != null)
            {
                // With a member attached, the discount is applied by DiscountManager, and the
                // record it returns is the one checked and saved from here on.
                currentBill = DiscountManager.Instance.SetMemberDiscount(Other_MemberInfo, currentBill);
            }
           
            if (isAdd)
            {
                // On an increase, JudgeMemberMoney must accept the member and record. If it does
                // not, the added unit and the total are rolled back on the selected row and the
                // method returns without saving or refreshing the totals.
                if (!MemberManager.JudgeMemberMoney(Other_MemberInfo, currentBill))
                {
                    PrestoreItemSelect.BillPrestoreItem.f_amount = PrestoreItemSelect.BillPrestoreItem.f_amount - Num;
                    PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.BillPrestoreItem.f_amount * PrestoreItemSelect.ItemModifyPrice;
                    return;
                }
            }
          
            // Only the record is saved here; the row's displayed amount and total are updated
            // after a successful save.
            var modifyresult = BillsManager.Instance.UpdatePrestoreItem(currentBill);
            if (modifyresult)
            {
                // For list type "1" rows that really changed, every row whose i_item equals this
                // row's pk moves by one unit in the same direction, both in its record and in
                // ItemAmount, and is saved on its own.
                if (currentBill.i_item_list_type == "1" && (isAdd || isReduced))
                {
                    var toPal = PrestoreItemList.Where(p => p.BillPrestoreItem.i_item == currentBill.pk).ToList();
                    if (toPal != null && toPal.Count > 0)
                    {
                        foreach (var item in toPal)
                        {
                            if (isAdd)
                            {
                                item.BillPrestoreItem.f_amount += 1;
                                item.ItemAmount += 1;
                            }
                            else
                            {
                                item.BillPrestoreItem.f_amount -= 1;
                                item.ItemAmount -= 1;
                            }
                            BillsManager.Instance.UpdatePrestoreItem(item.BillPrestoreItem);
                        }

                    }
                }

                // The grid cells are copied from the record, whose amount and total must not be
                // null at this point.
                PrestoreItemSelect.ItemAmount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
                PrestoreItemSelect.ItemTotalPrice = PrestoreItemSelect.BillPrestoreItem.f_total_money.Value;
            }
            // Counts and totals are refreshed whether or not the save succeeded.
            RefreshCountAndTotal();
        }
        #endregion
    }
}

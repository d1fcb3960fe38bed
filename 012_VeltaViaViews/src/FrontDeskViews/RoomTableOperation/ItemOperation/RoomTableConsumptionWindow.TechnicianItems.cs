/*
 * Adds technician-counted items to a room or table's prestore bill and handles the front-desk
 * buttons that act on the selected item's technician. AddEmpTechnicianItemInfo resets the item's
 * price, salesman and discount fields and applies commission defaults and the member discount. It
 * then runs the hand, balance and optional inventory checks, saves the item through BillsManager
 * and re-reads it. For bell-counted service items it binds the current employee's clock, then
 * mirrors the item into PrestoreItemList through AddPrestoreItemInfo and PropertyAssignmentModel.
 * GeneralButtonClick_Click gates every button on a consumption-continue check and dispatches on
 * the button's Name, and the unbind paths share handleBoundItem. These methods share
 * PrestoreItemSelect, PrestoreItemList, m_CurrentEmpModel and Other_MemberInfo, and most changes
 * end by calling RefreshConsumptionMoney and TemplateBillProduct.
 */
using System;
using System.Linq;
using GarviTro;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xaml;
using FenteTia.Controls.Buttons;
using ElmeVia.Modules.CheckoutManager;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.ParamsSettingManagment;
using VeltaVia.Modules.InventoryOperation;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.DiscountManager;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.HandOperation;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        /// <summary>
        /// 添加 员工计数项目预点信息 到 项目列表
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        public void AddEmpTechnicianItemInfo(bill_prestore_item prestoreItemModel)
        {
            // PropertyAssignmentModel shows f_member_price instead of f_modify_price whenever it
            // is above zero, so zeroing it here makes the list show the modify price unless a
            // later step sets a member price again.
            prestoreItemModel.f_member_price = 0;
            //设置项目默认的销售
            if (PublicStr != "Y")
            {
                // Unless PublicStr is "Y", any salesman data already on the model is cleared, so
                // an incoming salesman survives only when that flag is "Y".
                prestoreItemModel.i_salesman_pk = 0;
                prestoreItemModel.v_salesman_no = null;
                prestoreItemModel.v_salesman_name = null;
                prestoreItemModel.f_salesman_money = 0;
            }
            // When the device setting is "Y" and the current employee has i_txy_flag 1, that
            // employee becomes the salesman. f_salesman_money is not set here, so it keeps its
            // earlier value (0 after the clearing above) unless the goods branch below sets it.
            string setting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_personnel);
            if (setting == "Y" && m_CurrentEmpModel != null && m_CurrentEmpModel.i_txy_flag == 1)
            {
                prestoreItemModel.i_salesman_pk = m_CurrentEmpModel.pk;
                prestoreItemModel.v_salesman_name = m_CurrentEmpModel.v_name;
                prestoreItemModel.v_salesman_no = m_CurrentEmpModel.v_no;
            }
            prestoreItemModel.f_item_integral = 0;
            // 100 is the same value PropertyAssignmentModel falls back to when i_discount is null.
            prestoreItemModel.i_discount = 100;
            //设置不限人
            if (prestoreItemModel.i_item_classify == 0 && m_CurrentEmpModel != null)
            {
                // For classify 0 items the current employee is written into the no-specify guest
                // fields with waiter status "H". PropertyAssignmentModel later concatenates these
                // fields into ItemWaiterNo and ItemWaiter. The log string has nine placeholders,
                // {0} to {8}, and nine arguments follow.
                prestoreItemModel.v_no_specify_guest_pk = m_CurrentEmpModel.pk.ToString();
                prestoreItemModel.v_no_specify_guest_no = m_CurrentEmpModel.v_no;
                prestoreItemModel.v_no_specify_guest_name = m_CurrentEmpModel.v_name;
                prestoreItemModel.v_waiter_status = "H";

                var sqlLog = string.Format("预点操作人【{0}】工号【{1}】,预点单号【{2}】,项目名称【{3}】,内部号【{4}】,工号【{5}】,"
                                          + "钟类型【{6}】,消费点号【{7}】,内部项目号【{8}】", PublicVariables.CurrentUser.v_name,
                             PublicVariables.CurrentUser.v_no, prestoreItemModel.v_bills_no, prestoreItemModel.v_item_name,
                             m_CurrentEmpModel.v_name, m_CurrentEmpModel.v_no, "H", prestoreItemModel.v_room_no, prestoreItemModel.v_sp_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("预点操作", sqlLog, 0);
            }

            // For classify 1 goods with a positive f_txy_tc_money, the current employee is made
            // salesman with that amount as f_salesman_money. This overrides the device-setting
            // assignment above for the same employee.
            if (prestoreItemModel.i_item_classify == 1 && m_CurrentEmpModel != null &&
                m_CurrentEmpModel.i_txy_flag == 1)
            {
                base_goods_info goodsInfoModel =
                    CommodityManger.AllGoodsModels.FirstOrDefault(it => it.v_no == prestoreItemModel.v_item_no);
                if (goodsInfoModel != null && goodsInfoModel.f_txy_tc_money > 0)
                {
                    prestoreItemModel.i_salesman_pk = m_CurrentEmpModel.pk;
                    prestoreItemModel.v_salesman_name = m_CurrentEmpModel.v_name;
                    prestoreItemModel.v_salesman_no = m_CurrentEmpModel.v_no;
                    prestoreItemModel.f_salesman_money = goodsInfoModel.f_txy_tc_money;
                }
            }

            if (Other_MemberInfo != null)
            {
                var tempEditPrestorItem =
                    ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMemberDiscount(
                        Other_MemberInfo, prestoreItemModel);
                // The model returned by SetMemberDiscount replaces the local reference, so every
                // later check and the save use the discounted model.
                prestoreItemModel = tempEditPrestorItem;
            }

            //判断手牌是否可以消费

            string message = "";
            // A false result shows the message and stops before anything is saved. A true result
            // with a non-empty message still shows it as a warning but continues.
            var isHandConsum = HandInfoManager.Instance.judgeHnadConsumption(prestoreItemModel, out message);
            if (!isHandConsum)
            {
                MessageBoxHelper.Show(message, MessageBoxHelper.PXMessageType.Warning);
                return;
            }
            if (!string.IsNullOrEmpty(message))
                MessageBoxHelper.Show(message, MessageBoxHelper.PXMessageType.Warning);
            //判断会员余额
            if (!MemberManager.JudgeMemberMoney(Other_MemberInfo, prestoreItemModel))
            {
                return;
            }

            // i_item_pk must have a value at this point; .Value throws InvalidOperationException
            // when it is null.
            var item1 = prestoreItemModel.i_item_pk.Value;
            // The inventory check runs only when the base parameter i_enable_inventory_sub_time is
            // "Y". The goods found by pk must also have i_manage_inv 1, be classify 1 and carry
            // the same number as the item.
            var mem_Parameter = BaseParamManager.Instance.GetBaseParameterModel("i_enable_inventory_sub_time");
            var goodsInfo = CommodityManger.AllGoodsModels.FirstOrDefault(it => it.pk == item1);



            //库存业务
            if (mem_Parameter != null && mem_Parameter.v_value == "Y" && prestoreItemModel != null)
            {
                if (goodsInfo != null && goodsInfo.i_manage_inv == 1 && prestoreItemModel.i_item_classify == 1 &&
                    prestoreItemModel.v_item_no == goodsInfo.v_no)
                {
                    //判断库存够么
                    bool isInventory = InventoryHelper.CalItemInventory(prestoreItemModel, 0);
                    if (!isInventory)
                    {
                        // Insufficient stock stops the add before BillsManager sees the item.
                        return;
                    }
                }
            }

            // After saving, the item is re-read by v_dishes_key, and that stored version replaces
            // the local model for the clock binding and the list row.
            BillsManager.Instance.AddPrestoreItem(prestoreItemModel);
            prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(prestoreItemModel.v_dishes_key);

            var serveritem =
               CommodityManger.AllServerModels.FirstOrDefault(it => it.v_no == prestoreItemModel.v_item_no);
            // Clock binding applies only to classify 0 items whose server item has i_item_in_bells
            // 1, and only when there is a current employee.
            if (prestoreItemModel != null && prestoreItemModel.i_item_classify == 0 && m_CurrentEmpModel != null && serveritem != null && serveritem.i_item_in_bells == 1)
            {
                var beforeempAccumulateTime = 0;
                // Accumulated minutes are fetched only when the device setting
                // i_enable_add_clock_accumulate_time is "Y"; otherwise they stay 0.
                string beforesetvalue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_add_clock_accumulate_time);
                if (beforesetvalue == "Y")
                {
                    beforeempAccumulateTime = EmpMcbManager.getEmployeeServeMinuteTime(m_CurrentEmpModel);
                }
                m_CurrentEmpModel.i_type = 1;
                // v_prestore_item_key links the employee to this item. counterClockItem finds the
                // employees to clock off by matching this key against v_dishes_key.
                m_CurrentEmpModel.v_prestore_item_key = prestoreItemModel.v_dishes_key;
                m_CurrentEmpModel.i_service_time = prestoreItemModel.i_service_duration;
                // In FootTechHelpPattern the employee's serve state becomes 1, and both the
                // employee's service time and the item's duration grow by the accumulated minutes.
                // For example, 60 minutes plus 15 accumulated gives 75 on both, and the item is
                // saved again.
                if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                {
                    m_CurrentEmpModel.i_serve_state = 1;
                    m_CurrentEmpModel.i_service_time = m_CurrentEmpModel.i_service_time + beforeempAccumulateTime;
                    prestoreItemModel.i_service_duration = prestoreItemModel.i_service_duration + beforeempAccumulateTime;
                    BillsManager.Instance.UpdatePrestoreItem(prestoreItemModel);
                }
                // The employee record is saved and the clock binding is logged as "点钟操作".
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(m_CurrentEmpModel);
                EmpMcbManager.EmpSystemLoggerMessage(m_CurrentEmpModel, prestoreItemModel, "点钟操作");
            }

            // Passing true appends a new row rather than overwriting the selected one.
            AddPrestoreItemInfo(prestoreItemModel, true);
            RefreshConsumptionMoney();
            TemplateBillProduct();
            if (PrestoreItemList != null && PrestoreItemList.Count > 0)
            {
                // The last row is selected after the refresh, so the new item becomes the
                // selection even if another row was selected before.
                PrestoreItemSelect = PrestoreItemList.LastOrDefault();
            }
        }

        /// <summary>
        /// 添加预点项目
        /// </summary>
        /// <param name="e"></param>
        /// <param name="isequal"></param>
        void AddPrestoreItemInfo(bill_prestore_item e, bool isequal)
        {
            // A null item adds nothing and leaves the selection unchanged.
            if (e == null) return;
            // True builds a new row, appends it and selects it only when nothing is selected.
            // False overwrites PrestoreItemSelect in place, so a selection must exist on that
            // path.
            if (isequal)
            {
                PrestoreItemModel prestoreItemInfo = new PrestoreItemModel();
                prestoreItemInfo = PropertyAssignmentModel(prestoreItemInfo, e);
                PrestoreItemList.Add(prestoreItemInfo);
                if (PrestoreItemSelect == null)
                {
                    PrestoreItemSelect = PrestoreItemList.LastOrDefault();
                }
            }
            else
            {
                PropertyAssignmentModel(PrestoreItemSelect, e);
            }
        }

        /// <summary>
        /// 参数赋值
        /// </summary>
        /// <param name="e"></param>
        /// <param name="temPrestoreItem"></param>
        /// <returns></returns>
        PrestoreItemModel PropertyAssignmentModel(PrestoreItemModel e, bill_prestore_item temPrestoreItem)
        {
            // Copies the bill item's fields into the given row and returns that same instance; the
            // bill item itself is kept by reference.
            e.BillPrestoreItem = temPrestoreItem;
            e.ItemName = temPrestoreItem.v_item_name;
            // Because ItemName was just reset from v_item_name, the check tests the raw name. A
            // status 2 item gets the "等" prefix unless its name already contains "等" anywhere.
            if (temPrestoreItem.i_status == 2 && !e.ItemName.Contains("等"))
            {
                e.ItemName = "等" + temPrestoreItem.v_item_name;
            }

            e.HandNo = temPrestoreItem.v_hand_no;
            e.ItemTypeName = temPrestoreItem.v_item_type_name;
            e.ItemNo = temPrestoreItem.v_item_no;
            // f_modify_price, f_amount and f_total_money must all be set, since .Value throws on
            // null. A member price above zero replaces the shown price.
            e.ItemModifyPrice = temPrestoreItem.f_modify_price.Value;
            if (temPrestoreItem.f_member_price != null && temPrestoreItem.f_member_price > 0)
            {
                e.ItemModifyPrice = temPrestoreItem.f_member_price.Value;
            }
            e.ItemAmount = temPrestoreItem.f_amount.Value;
            e.ItemTotalPrice = temPrestoreItem.f_total_money.Value;
            e.ItemDiscount = temPrestoreItem.i_discount == null ? 100 : temPrestoreItem.i_discount.Value;
            e.ItemIntegral = (temPrestoreItem.f_item_integral == null ? (decimal)0.0 : temPrestoreItem.f_item_integral.Value);
            // Salesman and remark are written only when non-null. When an existing row is
            // overwritten, a null leaves the previous value in place.
            if (temPrestoreItem.v_salesman_name != null)
            {
                e.ItemSalesman = temPrestoreItem.v_salesman_name;
            }
            if (temPrestoreItem.v_mark != null)
            {
                e.ItemRemark = temPrestoreItem.v_mark;
            }
            e.ItemWaiterStatus = temPrestoreItem.v_waiter_status;

            //钟号 钟名 赋值
            string no = "";
            // Waiter numbers and names are joined with no separator in a fixed order: no-specify,
            // specify, overtime, call, select and add-bell clock. Each pair is added only when
            // both its name and number are non-null, so numbers "08" and "12" give "0812".
            string name = "";
            if (temPrestoreItem.v_no_specify_guest_name != null && temPrestoreItem.v_no_specify_guest_no != null)
            {
                name += temPrestoreItem.v_no_specify_guest_name;
                no += temPrestoreItem.v_no_specify_guest_no;
            }
            if (temPrestoreItem.v_specify_guest_name != null && temPrestoreItem.v_specify_guest_no != null)
            {
                no += temPrestoreItem.v_specify_guest_no;
                name += temPrestoreItem.v_specify_guest_name;
            }
            if (temPrestoreItem.v_overtime_name != null && temPrestoreItem.v_overtime_no != null)
            {
                no += temPrestoreItem.v_overtime_no;
                name += temPrestoreItem.v_overtime_name;
            }
            if (temPrestoreItem.v_call_clock_name != null && temPrestoreItem.v_call_clock_no != null)
            {
                no += temPrestoreItem.v_call_clock_no;
                name += temPrestoreItem.v_call_clock_name;
            }
            if (temPrestoreItem.v_select_clock_name != null && temPrestoreItem.v_select_clock_no != null)
            {
                no += temPrestoreItem.v_select_clock_no;
                name += temPrestoreItem.v_select_clock_name;
            }
            if (temPrestoreItem.v_addbell_clock_name != null && temPrestoreItem.v_addbell_clock_no != null)
            {
                no += temPrestoreItem.v_addbell_clock_no;
                name += temPrestoreItem.v_addbell_clock_name;
            }
            e.ItemWaiterNo = no;
            e.ItemWaiter = name;
            // i_op_status 0 marks the row as not new and any other value marks it new. A missing
            // order time then forces the row to new regardless and shows "0".
            if (temPrestoreItem.i_op_status == 0)
            {
                e.IsNewPreStorItem = false;
            }
            else
            {
                e.IsNewPreStorItem = true;
            }
            //下单时间
            if (temPrestoreItem.t_place_order_time == null)
            {
                e.PlaceOrderTime = "0";
                e.IsNewPreStorItem = true;
            }
            else
            {
                e.PlaceOrderTime = temPrestoreItem.t_place_order_time.Value.ToString("MM-dd HH:mm:ss");
            }

            // Only classify 0 items with an item pk look up a server duration. A positive duration
            // such as 45 shows "45分钟", and every other case shows "永久".
            if (temPrestoreItem.i_item_classify == 0 && temPrestoreItem.i_item_pk != null)
            {
                var serveritemServer =
                   CommodityManger.AllServerModels.FirstOrDefault(it => it.pk == temPrestoreItem.i_item_pk);
                if (serveritemServer != null && serveritemServer.i_duration != null &&
                    serveritemServer.i_duration > 0)
                {
                    e.ServicesDuration = serveritemServer.i_duration.Value + "分钟";
                }
                else
                {
                    e.ServicesDuration = "永久";
                }
            }
            else
            {
                e.ServicesDuration = "永久";
            }

            //支付状态
            if (temPrestoreItem.i_pay_status == 0)
            {
                e.ItemPayStatue = "未结账";
            }
            else
            {
                e.ItemPayStatue = "已结账";
            }
            return e;
        }

        /// <summary>
        /// 消费按钮
        /// </summary>
        void GeneralButtonClick_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenButtonEx ba;
            ba = sender as ZenrarenButtonEx;
            // Clicks from anything other than a ZenrarenButtonEx are ignored.
            if (ba == null) return;
            // This gate applies to every button before dispatch, using the current room, hand
            // information and pattern type.
            if (!VeltaVia.Modules.CheckoutManager.CheckoutManager.judgeConsumptionContinue(m_CurrentRoomModel, base_hand_info_model, patternType))
            {
                return;
            }
            // Handlers are chosen by button Name, and some names share a handler: the two change
            // buttons call UpdateItem and the two replace buttons call replacedEmp. An unlisted
            // name does nothing.
            switch (ba.Name)
            {
                case "btn_AddConsumItem":
                    TzxAddServerGridButton_OnMouseDowen();
                    break;
                case "btn_doSales":
                    ClickConsumption(null, null);
                    break;
                case "btn_BacktoReturn":
                    RefundSelectedItem();
                    break;
                case "btn_AddChangeServers":
                    UpdateItem();
                    break;
                case "btn_ChangeServerClock":
                    UpdateItem();
                    break;
                case "btn_CounterClockItem":
                    counterClockItem();
                    break;
                case "btn_cancelTechnician":
                    cancelTechnician();
                    break;
                case "btn_ReplacedEmp":
                    replacedEmp();
                    break;
                case "btn_ChangeServer":
                    replacedEmp();
                    break;
                case "btn_DiscardItem":
                    DeleteItem();
                    break;
                case "btn_Refresh":
                    RefreshItem();
                    break;
                case "btn_cancelEmp":
                    // Runs the same checks as cancelTechnician, but a false result from
                    // handleBoundItem is not final here. It covers both the wait-for-clock case
                    // and a failed or empty unbind, and falls back to the branch below.
                    if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
                    {
                        MessageBoxHelper.Show("目前没有项目可操作", MessageBoxHelper.PXMessageType.Warning);
                        return;
                    }

                    string message = "";
                    if (!ItemsComManager.IsItemChangeEmployee(PrestoreItemSelect.BillPrestoreItem, out message, false))
                    {
                        MessageBoxHelper.Show(message, MessageBoxHelper.PXMessageType.Warning);
                        return;
                    }
                    bool iscacel = handleBoundItem(PrestoreItemSelect.BillPrestoreItem);
                    if (iscacel)
                    {
                        RefreshConsumptionMoney();
                    }
                    else
                    {
                        // If the work parameter i_waitfor_clock converts to 1 and the user
                        // confirms, the employees are unbound with the same ItemsComManager
                        // sequence handleBoundItem uses. Any other answer or value opens
                        // UpdateItem instead.
                        var i_waitfor_clock = GarviTro.Common.DataExtensions.ConvertStringToInt(AttendanceShiftManager.Instance.GetJccsValueByKey(WorkParamenterSetting.i_waitfor_clock));
                        if (i_waitfor_clock == 1 && MessageBoxHelper.ShowDialogResult("待钟状态下项目解绑后钟状态将会被取消是否解绑当前员工？", MessageBoxHelper.PXMessageType.Ask))
                        {
                            var emplist = ItemsComManager.tuiPrestoreEmployee(PrestoreItemSelect.BillPrestoreItem);
                            List<emp_staff_info> techlist = new List<emp_staff_info>();
                            var isJujdeEmp = ItemsComManager.ItemsPrestoreEmployees(PrestoreItemSelect.BillPrestoreItem, "", "", "", "", "", "", out techlist);
                            // updateStateEmployees receives the previous i_item_emp_serve, read
                            // with .Value, which requires it to be set. The item is then reset to
                            // 1 and saved, and unlike cancelTechnician this path does not call
                            // TemplateBillProduct.
                            ItemsComManager.updateStateEmployees(emplist, PrestoreItemSelect.BillPrestoreItem, techlist, PrestoreItemSelect.BillPrestoreItem.i_item_emp_serve.Value);
                            PrestoreItemSelect.BillPrestoreItem.i_item_emp_serve = 1;
                            BillsManager.Instance.UpdatePrestoreItem(PrestoreItemSelect.BillPrestoreItem);
                            RefreshConsumptionMoney();
                        }
                        else
                        {
                            UpdateItem();
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// 替岗
        /// </summary>
        void replacedEmp()
        {
            // Replacement requires a selected bill item and IsReplaceServer's approval. The item
            // is then handed to StaffSelectItemsWindow, and the bill is refreshed only when the
            // dialog sets flag.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.Show("目前没有项目可操作", MessageBoxHelper.PXMessageType.Warning);
                return;
            }

            string message = "";
            if (!ItemsComManager.IsReplaceServer(PrestoreItemSelect.BillPrestoreItem, out message))
            {
                MessageBoxHelper.Show(message, MessageBoxHelper.PXMessageType.Warning);
                return;
            }

            StaffSelectItemsWindow win = new StaffSelectItemsWindow();
            win.m_prestoreItem = PrestoreItemSelect.BillPrestoreItem;
            win.ShowDialog();
            if (win.flag)
            {
                TemplateBillProduct();
                RefreshConsumptionMoney();
            }
        }

        /// <summary>
        /// 报钟：选中项目上钟的员工下钟，员工恢复为服务完成状态
        /// </summary>
        void counterClockItem()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.Show("目前没有项目可操作", MessageBoxHelper.PXMessageType.Warning);
                return;
            }
            // Employees on the item are found by v_prestore_item_key equal to its v_dishes_key,
            // the link AddEmpTechnicianItemInfo sets when it binds a clock.
            var empList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists().Where(p => p.v_prestore_item_key == PrestoreItemSelect.BillPrestoreItem.v_dishes_key).ToList();
            if (empList.Count == 0)
            {
                MessageBoxHelper.Show("该项目没有上钟的员工", MessageBoxHelper.PXMessageType.Warning);
                return;
            }
            // Each matched employee is clocked off this item, reset to ServingComplete and logged
            // as "下钟" before the totals and list are refreshed once.
            foreach (var emp in empList)
            {
                EmpMcbManager.xiaClockEmpServeItem(PrestoreItemSelect.BillPrestoreItem.v_dishes_key, emp.pk);
                EmpMcbManager.resetEmpInfos(emp, GarviTro.Common.RCSynEmpTask.ServingComplete);
                EmpMcbManager.EmpSystemLoggerMessage(emp, PrestoreItemSelect.BillPrestoreItem, "下钟");
            }
            RefreshConsumptionMoney();
            TemplateBillProduct();
        }

        /// <summary>
        /// 取消技师：解绑选中项目的服务员工
        /// </summary>
        void cancelTechnician()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.Show("目前没有项目可操作", MessageBoxHelper.PXMessageType.Warning);
                return;
            }
            string message = "";
            if (!ItemsComManager.IsItemChangeEmployee(PrestoreItemSelect.BillPrestoreItem, out message, false))
            {
                MessageBoxHelper.Show(message, MessageBoxHelper.PXMessageType.Warning);
                return;
            }
            // When handleBoundItem returns false nothing is shown and no refresh happens; only
            // btn_cancelEmp falls back to other handling.
            if (handleBoundItem(PrestoreItemSelect.BillPrestoreItem))
            {
                RefreshConsumptionMoney();
                TemplateBillProduct();
            }
        }

        /// <summary>
        /// 直接解绑项目的服务员工（待钟参数开启或项目没有员工时不解绑，返回 false 由调用方处理）
        /// </summary>
        bool handleBoundItem(bill_prestore_item prestoreItem)
        {
            // An active wait-for-clock flag returns false before any state changes, leaving the
            // decision to the caller.
            if (ItemsComManager.getWaitforClockFlag())
            {
                return false;
            }
            // No employees to release, or a false result from ItemsPrestoreEmployees with six
            // empty strings, also return false without touching the item.
            var emplist = ItemsComManager.tuiPrestoreEmployee(prestoreItem);
            if (emplist == null || emplist.Count == 0)
            {
                return false;
            }
            List<emp_staff_info> techlist;
            if (!ItemsComManager.ItemsPrestoreEmployees(prestoreItem, "", "", "", "", "", "", out techlist))
            {
                return false;
            }
            // A null i_item_emp_serve is passed as 0. The item is then reset to 1, and the result
            // of saving it becomes the method's result.
            ItemsComManager.updateStateEmployees(emplist, prestoreItem, techlist, prestoreItem.i_item_emp_serve.GetValueOrDefault());
            prestoreItem.i_item_emp_serve = 1;
            return BillsManager.Instance.UpdatePrestoreItem(prestoreItem);
        }

        /// <summary>
        /// 刷新：重新载入消费明细并更新数量合计
        /// </summary>
        void RefreshItem()
        {
            // Reloads the bill list, then recomputes the count and total shown.
            TemplateBillProduct();
            RefreshCountAndTotal();
        }
    }
}

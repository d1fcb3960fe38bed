/*
 * Turns a chosen catalogue entry into a prestore item for the current hand card and shows it in
 * PrestoreItemList. The public AddItemInfo only opens a modal edit dialog chosen by
 * i_item_classify and the software version, and hands that dialog a delegate bound to AddItemInfo.
 * AddEmpTechnicianItemInfo fills in defaults, validates the item, saves and reloads it, may mark
 * the current employee as serving, and then appends it through the private AddItemInfo overload.
 * setPreitem maps a bill_prestore_item onto a display row, and ButtonBase_OnClick routes toolbar
 * clicks by button name. All of them share m_CurrentMemberModel, m_CurrentEmpModel,
 * PrestoreItemList and PrestoreItemSelect.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Common;
using ElmeVia.Modules;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using BelleRa;
using FenteTia.Components;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.ParamsSettingManagment;
using VeltaVia.Modules;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.InventoryOperation;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public partial class HandBathConsumptionWindow:WindowBase
    {
        /// <summary>
        /// Only picks and opens an edit dialog; nothing is saved or added to the list here. Each
        /// dialog gets m_PrestoreItem, m_CurrentMember and a delegate bound to AddItemInfo.
        /// ShowDialog is modal, so the method returns only after that dialog closes. An item whose
        /// i_item_classify is not 0, 1 or 2 opens nothing.
        /// </summary>
        public void AddItemInfo(bill_prestore_item prestoreItemModel)
        {
            // This device setting picks the dialog for the version cases that test it: "1" opens
            // ServerUpdateWindow, and any other value, null included, opens
            // ConsumerSeverUpdateWindows.
            String i_new_or_old_order = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);             
            // Classification 0 is looked up in the server catalogue elsewhere in this class, so
            // these branches handle service items.
            if (prestoreItemModel.i_item_classify == 0)
            {
                // The dialog for service items depends on the installed software version, so the
                // same click can open different windows on different installs.
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    // The version in this case uses only the device setting to choose between the
                    // two dialogs.
                    case GarviTro.VersionManager.SoftVersionType.JiaHaoEnterprise:
                        {
                            if (i_new_or_old_order != null && i_new_or_old_order == "1")
                            {
                                ServerUpdateWindow window = new ServerUpdateWindow();
                                // m_IsAdd is set for service dialogs only; the goods and package
                                // dialogs below are not given this flag.
                                window.m_IsAdd = true;
                                window.m_PrestoreItem = prestoreItemModel;
                                window.m_CurrentMember = this.m_CurrentMemberModel;
                                window.editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(AddItemInfo);
                                window.bMultipleSelected = bMultipleSelected;
                                window.ShowDialog();
                            }
                            else
                            {
                                ConsumerSeverUpdateWindows window = new ConsumerSeverUpdateWindows();
                                window.m_IsAdd = true;
                                window.m_PrestoreItem = prestoreItemModel;
                                window.m_CurrentMember = this.m_CurrentMemberModel;
                                window.editItemDataDalegate = new ConsumerSeverUpdateWindows.EditItemDataDalegate(AddItemInfo);
                                window.bMultipleSelected = bMultipleSelected;
                                window.ShowDialog();
                            }
						break;
                        }
                    // Both version types share the body below. It tests the reception pattern
                    // first and the device setting only outside the foot-technician help pattern.
                    case GarviTro.VersionManager.SoftVersionType.DouLeAuto:
                    case GarviTro.VersionManager.SoftVersionType.JiaZhaoAuto:
                        {
                            // In the foot-technician help pattern HallAloneSeverUpdateWindow is
                            // always used. Its two branches differ only in which employee goes
                            // into m_selectJISHI.
                            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                            {
                                if (PublicVariables.CurrentLoginEmp == null)
                                {
                                    // With no logged-in employee, the technician preset in the
                                    // dialog is the window's current employee, m_CurrentEmpModel.
                                    HallAloneSeverUpdateWindow newWindow = new HallAloneSeverUpdateWindow();
                                    newWindow.m_IsAdd = true;
                                    newWindow.m_PrestoreItem = prestoreItemModel;
                                    newWindow.m_CurrentMember = this.m_CurrentMemberModel;
                                    newWindow.editItemDataDalegate = new HallAloneSeverUpdateWindow.EditItemDataDalegate(AddItemInfo);
                                    newWindow.bMultipleSelected = bMultipleSelected;
                                    newWindow.m_selectJISHI = m_CurrentEmpModel;
                                    newWindow.ShowDialog();
                                }
                                else
                                {
                                    HallAloneSeverUpdateWindow newWindow = new HallAloneSeverUpdateWindow();
                                    newWindow.m_IsAdd = true;
                                    newWindow.m_PrestoreItem = prestoreItemModel;
                                    newWindow.m_CurrentMember = this.m_CurrentMemberModel;
                                    newWindow.editItemDataDalegate = new HallAloneSeverUpdateWindow.EditItemDataDalegate(AddItemInfo);
                                    newWindow.bMultipleSelected = bMultipleSelected;
                                    // When an employee is logged in, that employee is preset
                                    // instead of m_CurrentEmpModel.
                                    newWindow.m_selectJISHI = PublicVariables.CurrentLoginEmp;
                                    newWindow.ShowDialog();
                                }
                                break;
                            }
                            else
                            {
                                if (i_new_or_old_order != null && i_new_or_old_order == "1")
                                {
                                    ServerUpdateWindow window = new ServerUpdateWindow();
                                    window.m_IsAdd = true;
                                    window.m_PrestoreItem = prestoreItemModel;
                                    window.m_CurrentMember = this.m_CurrentMemberModel;
                                    window.editItemDataDalegate = new ServerUpdateWindow.EditItemDataDalegate(AddItemInfo);
                                    window.bMultipleSelected = bMultipleSelected;
                                    window.ShowDialog();
                                }
                                else
                                {
                                    ConsumerSeverUpdateWindows window = new ConsumerSeverUpdateWindows();
                                    window.m_IsAdd = true;
                                    window.m_PrestoreItem = prestoreItemModel;
                                    window.m_CurrentMember = this.m_CurrentMemberModel;
                                    window.editItemDataDalegate = new ConsumerSeverUpdateWindows.EditItemDataDalegate(AddItemInfo);
                                    window.bMultipleSelected = bMultipleSelected;
                                    window.ShowDialog();
                                }
                                break;
                            }
                        }
                    // Any other version always opens ConsumerSeverUpdateWindow, the singular form,
                    // and ignores the device setting.
                    default:
                        {
                            ConsumerSeverUpdateWindow window = new ConsumerSeverUpdateWindow();
                            window.m_IsAdd = true;
                            window.m_PrestoreItem = prestoreItemModel;
                            window.m_CurrentMember = this.m_CurrentMemberModel;
                            window.editItemDataDalegate = new ConsumerSeverUpdateWindow.EditItemDataDalegate(AddItemInfo);
                            window.bMultipleSelected = bMultipleSelected;
                            window.ShowDialog();
                            break;

                        }
                }



            }
            else if (prestoreItemModel.i_item_classify == 1)
            {
                // The goods dialog gets neither m_IsAdd nor bMultipleSelected; it gets only the
                // item, the member and the callback.
                ConsumerGoodsUpdateWindow window = new ConsumerGoodsUpdateWindow();
                window.m_PrestoreItem = prestoreItemModel;
                window.m_CurrentMember = this.m_CurrentMemberModel;
                window.editItemDataDalegate = new ConsumerGoodsUpdateWindow.EditItemDataDalegate(AddItemInfo);
                window.ShowDialog();
            }
            else if (prestoreItemModel.i_item_classify == 2)
            {
                ConsumerPackageUpdateWindow window = new ConsumerPackageUpdateWindow();
                window.m_PrestoreItem = prestoreItemModel;
                window.m_CurrentMember = this.m_CurrentMemberModel;
                // Only the package dialog also gets the window's current employee.
                window.m_CurrentSelectEmpModel = this.m_CurrentEmpModel;
                window.editItemDataDalegate = new ConsumerPackageUpdateWindow.EditItemDataDalegate(AddItemInfo);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// 添加技师服务（自动派单）
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        public void AddEmpTechnicianItemInfo(bill_prestore_item prestoreItemModel)
        {
            // The member price is cleared first. setPreitem then shows f_modify_price unless
            // SetMemberDiscount below sets a positive member price again.
            prestoreItemModel.f_member_price = 0;
            if (m_openTableIsServerStaff != "")
            {
                //不需要将服务员默认为提成人员，如果提成人员是服务员就用服务员的信息
                prestoreItemModel.i_salesman_pk = 0;
                // The salesman's pk, number, name and money are cleared together, so no salesman
                // value left on the item by an earlier step survives into the save.
                prestoreItemModel.v_salesman_no = null;
                prestoreItemModel.v_salesman_name = null;
                prestoreItemModel.f_salesman_money = 0;
            }

            // With this setting at "1" and a current employee whose i_txy_flag is 1, that employee
            // becomes the salesman. f_salesman_money is not set here; only the goods branch below
            // sets it.
            String i_default_commission_personnel = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_personnel);
            //手牌默认提成人员及职位信息(如果为手牌计算默认提成人员，将做提成人员默认提成人员)
            if (i_default_commission_personnel == "1" && m_CurrentEmpModel!=null && m_CurrentEmpModel.i_txy_flag == 1)
            {
                prestoreItemModel.i_salesman_pk = m_CurrentEmpModel.pk;
                prestoreItemModel.v_salesman_name = m_CurrentEmpModel.v_name;
                prestoreItemModel.v_salesman_no = m_CurrentEmpModel.v_no;
            }

            //积分
            prestoreItemModel.f_item_integral = 0;
            //折扣 20161213
            prestoreItemModel.i_discount = 100;

            //如果服务中技师，设置为指定 20180427
            if (prestoreItemModel.i_item_classify == 0 && m_CurrentEmpModel != null)
            {
                // The pk is turned into a string by concatenation. The employee is written to the
                // v_no_specify_guest_* fields, which setPreitem later joins into the waiter
                // columns.
                prestoreItemModel.v_no_specify_guest_pk = m_CurrentEmpModel.pk + "";
                prestoreItemModel.v_no_specify_guest_no = m_CurrentEmpModel.v_no;
                prestoreItemModel.v_no_specify_guest_name = m_CurrentEmpModel.v_name;
                prestoreItemModel.v_waiter_status = "已点钟";
                // The log text has nine placeholders: the operator's name and number, bill, item,
                // employee name and number, the fixed status, room and sequence number.
                string log = string.Format("员工{0}（{1})为手牌 {2}服务 {3} 指定 {4}（{5}） 状态为：{6}房号{7}序号：{8}"
                , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, prestoreItemModel.v_bills_no, prestoreItemModel.v_item_name, m_CurrentEmpModel.v_name, m_CurrentEmpModel.v_no, "已点钟", prestoreItemModel.v_room_no, prestoreItemModel.v_sp_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.HandManager, log);
            }



            //如果商品是提成商品，并且手牌是提成人员，设置提成人员
            if (prestoreItemModel.i_item_classify == 1 && m_CurrentEmpModel != null && m_CurrentEmpModel.i_txy_flag == 1)
            {
                //获取提成的商品信息
                base_goods_info goodsInfo = CommodityManger.AllGoodsModels.FirstOrDefault(t => t.pk == prestoreItemModel.i_item_pk);

                // Commission money is set only when the goods record has a positive
                // f_txy_tc_money. For example, 5 gives f_salesman_money 5, while null or 0 leaves
                // the salesman fields as the earlier steps set them.
                if (goodsInfo != null && goodsInfo.f_txy_tc_money.HasValue && goodsInfo.f_txy_tc_money.Value > 0)
                {
                    prestoreItemModel.i_salesman_pk = m_CurrentEmpModel.pk;
                    prestoreItemModel.v_salesman_name = m_CurrentEmpModel.v_name;
                    prestoreItemModel.v_salesman_no = m_CurrentEmpModel.v_no;
                    prestoreItemModel.f_salesman_money = goodsInfo.f_txy_tc_money;
                }
            }

            // SetMemberDiscount returns an item that replaces the local reference. Every later
            // step uses that returned object.
            if (m_CurrentMemberModel != null)
            {
                //商品，如果该商品是会员商品，并且存在会员折扣，则判断该商品为会员价
                prestoreItemModel = DiscountManager.Instance.SetMemberDiscount(m_CurrentMemberModel, prestoreItemModel);
            }

            //判断手牌消费信息
            string errorMsg = "";
            // errorMsg is shown on failure, and on success only when it carries a notice.
            if (!HandInfoManager.Instance.judgeHnadConsumption(prestoreItemModel, out errorMsg))//生成预存项信息
            {
                // On a failed check the message is shown and the method ends without saving
                // anything.
                MessageBoxHelper.DisPlayMessage(errorMsg);
            }
            else
            {
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    MessageBoxHelper.DisPlayMessage(errorMsg);
                }
                //判断会员余额是否足够
                if (!VeltaVia.Modules.MemberManager.MemberManager.JudgeMemberMoney(m_CurrentMemberModel, prestoreItemModel))
                {
                    // A failed balance check ends the method before inventory, save or list
                    // updates.
                    return;
                }
                // .Value throws InvalidOperationException when i_item_pk is null, so every item
                // reaching this point must have an item pk.
                int itemPk = prestoreItemModel.i_item_pk.Value;
                //获取参数设置
                mem_basic_parameter memberDistributionOrder = BaseParamManager.Instance.GetBaseParameterModel(ParamsKeys.GetParamKeyString(ParamsKeys.ROOM_HAND_MEMBER_DISTRIBUTION_ORDER));
                base_goods_info goodsInfo = CommodityManger.AllGoodsModels.FirstOrDefault(t => t.pk == itemPk);
                // The inventory check runs only when the ROOM_HAND_MEMBER_DISTRIBUTION_ORDER
                // parameter holds exactly "是".
                if (memberDistributionOrder != null && memberDistributionOrder.v_value == "是" && prestoreItemModel != null)//如果为添加会员商品，服务
                {
                    // Only goods with i_manage_inv 1, classification 1 and a v_item_no equal to
                    // the catalogue's v_no go through the inventory check. All other items skip
                    // it.
                    if (goodsInfo != null && goodsInfo.i_manage_inv == 1 && prestoreItemModel.i_item_classify == 1 && prestoreItemModel.v_item_no == goodsInfo.v_no)//如果添加的是会员商品
                    {
                        //减少技师商品余额
                        bool isSuccess = InventoryHelper.CalItemInventory(prestoreItemModel, 0);//计算添加到列表中商品的使用库存 
                        if (!isSuccess)//如果不满足，则不添加
                        {
                            return;
                        }
                    }
                }

                //生成预存项信息(更新到数据库中)
                BillsManager.Instance.AddPrestoreItem(prestoreItemModel);
                //从数据库中重新取出数据，保证能取到顺序都为-1的值
                prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(prestoreItemModel.v_dishes_key);
                //技师服务
                base_server_item_info serverInfo = CommodityManger.AllServerModels.FirstOrDefault(t => t.pk == prestoreItemModel.i_item_pk);
                // The employee is bound to the item only for a service item whose catalogue entry
                // has i_item_in_bells set to 1, and only when the window has a current employee.
                if (prestoreItemModel != null && prestoreItemModel.i_item_classify == 0 && m_CurrentEmpModel != null && serverInfo != null && serverInfo.i_item_in_bells == 1)
                {
                    //如果当前服务员是技师正在服务，则需要添加
                    //当前技师状态更新为正在服务

                    m_CurrentEmpModel.i_type = 1;
                    // Linking the employee to the saved item's v_dishes_key and i_service_duration
                    // ties the employee's serving record to this exact prestore row.
                    m_CurrentEmpModel.v_prestore_item_key = prestoreItemModel.v_dishes_key;
                    m_CurrentEmpModel.i_service_time = prestoreItemModel.i_service_duration;

                    // UpdateEmployeeInfoNoStatus saves the changed employee fields: i_type, the
                    // item key and the service time.
                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(m_CurrentEmpModel);

                    EmpMcbManager.EmpSystemLoggerMessage(m_CurrentEmpModel, prestoreItemModel, "添加技师服务信息");

                }



                //添加到预存项列表中
                AddItemInfo(prestoreItemModel, true);


                // This runs after the append, so the list is refreshed once the new row is in
                // place.
                AddPrestoreItemList();//刷新预存项信息



                // Selection then moves to the last entry of the list, but only when the list is
                // non-empty.
                if (PrestoreItemList != null && PrestoreItemList.Count > 0)
                {
                    this.PrestoreItemSelect = PrestoreItemList.LastOrDefault();
                }
            }
        }
        /// <summary>
        /// With true, a new display row is built and appended. With false, the row in
        /// PrestoreItemSelect is overwritten in place. A null item does nothing in either case.
        /// </summary>
        private void AddItemInfo(bill_prestore_item e, bool i)
        {
            if (e == null)
            {
                return;

            }
            if (i)
            {
                PrestoreItemModel preitem = new PrestoreItemModel();
                preitem = setPreitem(preitem, e);
                PrestoreItemList.Add(preitem);
                // A row is selected only when nothing was selected, so an existing selection is
                // kept.
                if (this.PrestoreItemSelect == null)
                {
                    this.PrestoreItemSelect = PrestoreItemList.LastOrDefault();
                }
            }
            else
            {
                // On this path PrestoreItemSelect must be non-null; otherwise setPreitem throws
                // NullReferenceException on its first assignment.
                setPreitem(PrestoreItemSelect, e);
            }
        }
        /// <summary>
        /// Copies an item into a row and returns the same row object. Callers may ignore the return
        /// value when they pass an existing row.
        /// </summary>
        private PrestoreItemModel setPreitem(PrestoreItemModel preitem, bill_prestore_item item)
        {

            preitem.BillPrestoreItem = item;
            preitem.ItemName = item.v_item_name;
            preitem.HandNo = item.v_hand_no;
            preitem.ItemTypeName = item.v_item_type_name;
            // f_modify_price, f_amount and f_total_money are read with .Value, so each must be
            // non-null or InvalidOperationException is thrown.
            preitem.ItemModifyPrice = item.f_modify_price.Value;
            // A positive member price replaces the shown price. For example, modify price 100 with
            // member price 80 shows 80, while member price 0 or null keeps 100.
            if(item.f_member_price!=null&&item.f_member_price>0)
            {
                preitem.ItemModifyPrice = item.f_member_price??0;
            }
            preitem.ItemAmount = item.f_amount.Value;
            preitem.ItemTotalPrice = item.f_total_money.Value;
            // A missing discount shows as 100 and a missing integral shows as 0.
            preitem.ItemDiscount = item.i_discount??100;
            preitem.ItemIntegral = item.f_item_integral??0;
            // Salesman and remark are written only when non-null. A row reused on the false path
            // therefore keeps its old values when the new item has none.
            if (item.v_salesman_name != null)
            {
                preitem.ItemSalesman = item.v_salesman_name;
            }
            if (item.v_mark != null)
            {
                preitem.ItemRemark = item.v_mark;
            }
            // The waiter status is copied as it is, null included.
            preitem.ItemWaiterStatus = item.v_waiter_status;
            string num = "";
            string str = "";
            // Six name and number pairs are joined with no separator, and each pair counts only
            // when both parts are non-null. For example, specify A/7 plus overtime B/9 gives
            // ItemWaiterNo "79" and ItemWaiter "AB".
            if (item.v_no_specify_guest_name != null && item.v_no_specify_guest_no != null)//如果为非指定
            {
                str += item.v_no_specify_guest_name;
                num += item.v_no_specify_guest_no;
            }
            if (item.v_specify_guest_name != null && item.v_specify_guest_no != null)//如果为指定
            {
                num += item.v_specify_guest_no;
                str += item.v_specify_guest_name;
            }
            if (item.v_overtime_name != null && item.v_overtime_no != null)//如果为超时
            {
                num += item.v_overtime_no;
                str += item.v_overtime_name;
            }
            if (item.v_call_clock_name != null && item.v_call_clock_no != null)
            {
                num += item.v_call_clock_no;
                str += item.v_call_clock_name;
            }
            if (item.v_select_clock_name != null && item.v_select_clock_no != null)
            {
                num += item.v_select_clock_no;
                str += item.v_select_clock_name;
            }
            if (item.v_addbell_clock_name != null && item.v_addbell_clock_no != null)
            {
                num += item.v_addbell_clock_no;
                str += item.v_addbell_clock_name;
            }
            preitem.ItemWaiterNo = num;
            preitem.ItemWaiter = str;
            // An i_op_status of 0 marks the row as not new; any other value marks it as new.
            if (item.i_op_status == 0)//判断项目状态
            {
                preitem.IsNewPreStorItem=false;
            }
            else
            {
                preitem.IsNewPreStorItem = true;
            }
            // A missing order time marks the row as new whatever i_op_status says, and shows "未下单"
            // in place of a time.
            if (item.t_place_order_time == null)//判断下单时间
            {
                preitem.PlaceOrderTime = "未下单";
                preitem.IsNewPreStorItem = true;
            }
            else
            {
                // The "HH" format gives a 24-hour time, for example 14:05:09.
                preitem.PlaceOrderTime = item.t_place_order_time.Value.ToString("HH:mm:ss");
            }
            // The duration comes from the server catalogue, not from the item. For example,
            // i_duration 90 shows "90分钟", while a missing entry, a null value, a zero value or a
            // non-service item shows "未知".
            if (item.i_item_classify == 0 && item.i_item_pk != null)
            {
                base_server_item_info server = CommodityManger.AllServerModels.FirstOrDefault(t => t.pk == item.i_item_pk);
                if (server != null && server.i_duration != null && server.i_duration > 0)//生成服务时长
                {
                    preitem.ServicesDuration = server.i_duration + "分钟";
                }
                else
                {
                    preitem.ServicesDuration = "未知";
                }
            }
            else
            {
                preitem.ServicesDuration = "未知";
            }
            // Only i_pay_status 0 counts as unpaid; any other value, null included, shows as paid.
            if (item.i_pay_status == 0)//判断是否结账
            {
                preitem.ItemPayStatue = "未结账";
            }
            else
            {
                preitem.ItemPayStatue = "已结账";
            }
            return preitem;
        }

        /// <summary>
        /// A shared click handler for several toolbar buttons, told apart by their Name.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Clicks from anything other than a ZenrarenButtonEx are ignored.
            ZenrarenButtonEx sender1 = sender as ZenrarenButtonEx;
            if(sender1==null)
            { return; }
            // judgeConsumptionContinue must pass for the current room, hand card and pattern
            // before any button acts.
            if (!VeltaVia.Modules.CheckoutManager.CheckoutManager.judgeConsumptionContinue(m_CurrentRoomModel,m_CurrentHnadModel,m_PatternType))
            {
                return;
            }
            // The action is chosen by the button's Name string; a name not listed below does
            // nothing.
            string s = sender1.Name;
            switch (s)
            {
                case "InvitationClockTimeButton":
                    // The checkout handler is called directly, with null for both sender and
                    // arguments.
                    btnCheckout_Click(null, null);
                    break;
                case "InvitationClockAmountButton":
                    // The same AutomaticAssign routine serves two buttons: true is passed here and
                    // false for the next one.
                    AutomaticAssign(true);
                    break;
                case "InvitationTechnicianTimeButton":
                    AutomaticAssign(false);
                    break;
                case "GiftGoodsButton":
                    WholeDesk();
                    break;
                case "ChangeClockButton":
                    loadthree();
                    break;
                case "UpdateAllClockTimeButton":
                    AddPrestoreItemList();
                    break;
                case "UpdateSpecificClockTimeButton":
                    btn_UpdateItem_Click();
                    break;
            }
        }
    }
}

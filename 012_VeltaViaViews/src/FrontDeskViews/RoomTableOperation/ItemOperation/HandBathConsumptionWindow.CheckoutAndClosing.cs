/*
 * 手工房搓澡消费界面
 */

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 手工房搓澡消费
    /// </summary>
    public partial class HandBathConsumptionWindow : WindowBase
    {
        /// <summary>
        /// 加钟
        /// </summary>
        private void btnCheckout_Click(object sender, RoutedEventArgs e)
        {
            //这里加个判断 避免少点消费的问题
            if (!VeltaVia.Modules.CheckoutManager.CheckoutManager.judgeConsumptionContinue(m_CurrentRoomModel, m_CurrentHnadModel, m_PatternType))
            {
                return;
            }
            // Set before the new-item check so that Window_Closing skips its pending-item prompt
            // from here on. This also holds if the user declines below or nothing new is found.
            m_checkoutStarted = true;
            // 获取新增商品
            List<bill_prestore_item> newItemList = AllPrestoreItemModels(0, false);
            // With nothing new, only a prompt is shown and the window stays open, so the user can
            // keep adding items.
            if (newItemList == null || newItemList.Count == 0)
            {
                MessageBoxHelper.ShowPromptMessage("没有需要新下的商品！");
            }
            else
            {
               // Filled by placeOrderItemDistribution with the text that is shown in the
               // confirmation dialog.
               string tipmsg =  "";
                //计算出新下的商品分配给所有技师
                List<VeltaVia.Modules.ClockRowRulesManager.ServerWordStaffInfo> serverWordList = new List<VeltaVia.Modules.ClockRowRulesManager.ServerWordStaffInfo>();
               // Spreads the new items over the technicians and returns the changed staff list
               // through serverWordList. A false result skips the confirmation and goes straight
               // on to printing and placing the order.
               bool result = VeltaVia.Modules.ClockRowRulesManager.ClockRowRulesManagment.placeOrderItemDistribution(newItemList, out serverWordList, out tipmsg);
                if (result)
                {
                    // The distribution result is reused to hold the user's answer. Only a true
                    // answer lets the flow go past this block.
                    result = MessageBoxHelper.ShowMessageBoxDialog("消费商品：" + tipmsg + "，是否继续结账下单？");
                    if (!result)
                    {
                        //如果选择否，那么久将各个绩效时间变为下单之前
                        VeltaVia.Modules.ClockRowRulesManager.ClockRowRulesManagment.resetPlaceOrderItem(serverWordList, newItemList);
                        // Leaves after the distribution has been rolled back, so nothing is
                        // printed or placed and the window stays open.
                        return;
                    }
                }


                    // Only items that carry order commission are printed here
                    // (AchievementMoneyMark with type 1), leaving out operation status 2 or 3 and
                    // promotion mark 3. For example, a type-4 item with promotion mark 2 is left
                    // out, while a type-3 item passes unless its status or mark excludes it.
                    List<bill_prestore_item> TcGoodPrestoreList = 
                        newItemList.Where(x => AchievementMoneyMark(x, 1) && 
                        x.i_op_status != 2 && 
                        x.i_op_status != 3 &&
                        x.i_promotion_mark != 3
                        ).ToList();
                    // Where() never yields null, so in practice this only checks for an empty
                    // list. No print job is sent when no item qualifies.
                    if (TcGoodPrestoreList != null && TcGoodPrestoreList.Count > 0)
                    {
                        Dictionary<string, object> print = new Dictionary<string, object>();
                        print.Add("srcWindow", DDNo());
                        // The standalone print and the goods-type print get the whole new list,
                        // not only the filtered subset.
                        print.Add("prestorelist", newItemList);
                        ElmeVia.Modules.PrintManagerHelper.PrintManager.BeAlonePrint(QuaviNex.Common.JsonHelper.ToJson(print));
                        ElmeVia.Modules.PrintManagerHelper.PrintManager.GoodTypePrint(QuaviNex.Common.JsonHelper.ToJson(print));

                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("bill_no", DDNo());
                        // The up-clock print gets only the commission subset, with a forced clock
                        // change turned off and added service items printed.
                        param.Add("newprestorelist", TcGoodPrestoreList);
                        param.Add("is_forcechangeclock", false);
                        param.Add("printaddserveitem", true);
                        ElmeVia.Modules.PrintManagerHelper.PrintManager.FrontUpClockPrint(QuaviNex.Common.JsonHelper.ToJson(param));
                    }

                    // Places the order for the new items. ComboxSettingSave filters the list again
                    // by its own rule, which keeps items with operation status 2, whereas the
                    // print filter above drops them.
                    ComboxSettingSave(newItemList);
                string logContent = string.Format("营业员【{0}】工牌号【{1}】操作加钟，搓澡单号【{2}】", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                   VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, DDNo());
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("[手工房-搓澡-加钟-结账下单]", logContent);
                // Closing runs Window_Closing. Because m_checkoutStarted is already true, no
                // pending-item prompt appears.
                Close();
                VeltaVia.Modules.DoubleScreenView.DoubleScreenManager.ShowDoubleScreenView();
            }
        }


        #region 方法 判断是否是下单提成的收入商品
        /// <summary>
        /// 判断是否是下单提成的收入商品
        /// </summary>
        /// <param name="bill_prestore_item"></param>
        /// <param name="achievementType">0-上钟 1-下单</param>
        /// <returns></returns>
        private bool AchievementMoneyMark(bill_prestore_item bill_prestore_item, int achievementType)
        {
            // Only item types 4 and 5 have special rules. Every other item type counts as a
            // commission item for both achievement types.
            switch (bill_prestore_item.i_item_type)
            {
                case 4:
                    // A type-4 item whose id matches the advertise id never counts, whichever
                    // achievement type is asked for.
                    if(bill_prestore_item.v_id.Equals(ElmeVia.Common.PublicDefine.AdvertiseID))
                    {
                        return false;
                    }
                    if (achievementType == 0)
                    {
                        // For up-clock commission, a type-4 item counts only when its item role is
                        // 1.
                        return (bill_prestore_item.i_item_role == 1);
                    }
                    else if (achievementType == 1)
                    {
                        // For order commission, a type-4 item counts when its promotion mark is 1
                        // or 4. With mark 2 it returns false.
                        return (bill_prestore_item.i_promotion_mark == 4 || bill_prestore_item.i_promotion_mark == 1);
                    }
                    // Any other achievementType value falls through to the final true, so the
                    // type-4 item counts.
                    break;
                case 5:
                    // Type-5 items are never commission items.
                    return false;
                default:
                    break;
            }
            return true;
        }
        #endregion


        /// <summary>
        /// 下单方法  --  实际消费的商品项
        /// </summary>
        private void ComboxSettingSave(List<bill_prestore_item> newItemList)
        {
            // This flag decides whether triggered staff get their alone time set to the order
            // time, and whether their serve action is 1 or 0.
            bool isManagmentMachine = IsCheckNoAutomaticClockOn();//是否打卡
            int i_serverWorkId = 0;
            if (newItemList != null && newItemList.Count > 0)
            {
                // The batch number is read from the first item's bill number before filtering.
                // Every placed item then gets this same i_ldpc value.
                i_serverWorkId = GarviTro.BLL.BillsManagement.BillsManager.Instance.getLDPCBatch(newItemList[0].v_bills_no);
            }

         


            // 获取新增的商品
            newItemList = newItemList.Where(x => AchievementMoneyMark(x, 1) &&
            x.i_op_status != 3 && x.i_promotion_mark != 3).ToList();//找出所有合法要打钟的商品项
            // Where() never returns null, so this stops only when no item qualifies. In that case
            // nothing is saved and the bill totals are not recalculated.
            if (newItemList == null || newItemList.Count == 0)
            {
                return;
            }

            // Rebuilt on each call, so it holds only the items placed by this call.
            m_GuestGoodCheckOutPrestoreList = new List<bill_prestore_item>();
            // 读取语音播报设置
            string voiceNum = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_voice_item);
            // Voice broadcast defaults to 1. Any non-empty device setting for the voice item
            // switches it to 0.
            int voiceOpen = 1;
            if (!string.IsNullOrEmpty(voiceNum))
            {
                voiceOpen = 0;
            }

            // LTCB新模式
            if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.LTCB || VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.LTCB_MS)
            {
                // In the LTCB and LTCB_MS versions the value goes back to 1, whatever the device
                // setting says.
                voiceOpen = 1;
            }

            foreach (bill_prestore_item model in newItemList)
            {
                // Each placed item is stamped with the shared batch, status 1 and the current time
                // before it is saved.
                model.i_ldpc = i_serverWorkId;
                model.i_op_status = 1;//状态改为已下单
                model.t_place_order_time = DateTime.Now;//转盘时间
               
                // Only items of classify 1 follow the voice setting; every other item gets 1. For
                // example, with a non-empty setting outside LTCB, a classify-1 item gets 0 and a
                // classify-2 item gets 1.
                if (model.i_item_classify == 1)
                {
                    model.i_voice_broadcast = voiceOpen;
                }
                else
                {
                    model.i_voice_broadcast = 1;
                }
                // Saved one item at a time, so if a later item fails, the items saved before it
                // stay placed.
                BillsManager.Instance.UpdatePrestoreItem(model);

                // Keeps the in-memory list that backs the window in step with the saved record and
                // clears its new flag.
                var m = this.PrestoreItemList.FirstOrDefault(x => x.BillPrestoreItem.pk == model.pk);
                if (m != null && m.BillPrestoreItem != null)
                {
                    m.BillPrestoreItem.i_op_status = 1;
                    m.BillPrestoreItem.t_place_order_time = DateTime.Now;
                    m.IsNewPreStorItem = false;
                }
                m_GuestGoodCheckOutPrestoreList.Add(model);

                // Finds staff with a non-zero turntable status whose first-wait mark points at
                // this item's pk, meaning staff who were waiting on this item.
                List<emp_staff_info> list_trigger = EmployeeManager.Instance.GetEmployeeInfoModelLists(0)
                    .Where(x => (x.i_turntable_status != 0 && x.i_first_wait_mark == model.pk)).ToList();

                if (list_trigger != null && list_trigger.Count > 0)
                {
                    foreach (emp_staff_info emp in list_trigger)
                    {
                        if (isManagmentMachine)
                        {
                            // On a managed (clock-in) setup, the staff member's alone time takes
                            // the item's order time and is saved without changing their status.
                            emp.t_alone_time = model.t_place_order_time;
                            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(emp);
                            ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(emp, model, "后端用户下单消费，员工被动触发绩效,下单时间：");
                        }

                        // Each triggered staff member gets a counted clock entry, whatever the
                        // clock-in flag says.
                        ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(emp,
                                    ElmeVia.Modules.SchedulingManager.StaffClockType.计数, false, true);

                        int actionType = isManagmentMachine ? 1 : 0;  //0空闲 1上钟 2工作

                        // Records the serve item for the staff member, with action 1 on a managed
                        // setup and 0 otherwise.
                        ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.AddEmpServeItem(emp, model, actionType);
                    }
                }
                else
                {
                    // Only runs when no staff were triggered, the reception is in foot-tech-help
                    // pattern, a current employee is set, and the item has no serving employee.
                    if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern && m_CurrentEmpModel != null && model.i_item_emp_serve == 0)
                    {

                        // The staff to credit come from tuiPrestoreEmployee for this item.
                        List<emp_staff_info> list_zebra_trigger = ElmeVia.Modules.ItemsManager.ItemsComManager.tuiPrestoreEmployee(model);

                        if (list_zebra_trigger != null && list_zebra_trigger.Count > 0)
                        {
                            foreach (emp_staff_info emp in list_zebra_trigger)
                            {
                                    // Here the alone time is the current time, not the item's
                                    // order time, and the serve action is always 2.
                                    emp.t_alone_time = DateTime.Now;
                                ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(emp,
                                            ElmeVia.Modules.SchedulingManager.StaffClockType.计数, false, true);

                                ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.AddEmpServeItem(emp, model, 2);

                            }
                        }
                    }
                }


                // Writes one log entry per placed item, with its quantity, salesman and total.
                string logContent = string.Format("营业员【{0}】工牌号【{1}】房间单号【{2}】商品[{3}] 数量[{4}] 项目技师[{5}] 总金额[{6}]",
                        VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                        model.v_bills_no, model.v_item_name, model.f_amount, model.v_salesman_name, model.f_total_money);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("[手工房-商品提成登记]", logContent);
            }

            // Bill and room totals are recalculated once, after every item has been saved.
            ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney();// 修改数据
        }


        /// <summary>
        /// 修改订单金额和房间信息
        /// </summary>
        private void ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney()
        {
            // Without a current bill, the user only gets a prompt and no totals change.
            bill_order_data bodModel = CurrBillOrderModel();
            if (bodModel == null)
            {
                MessageBoxHelper.ShowPromptMessage("未找到当前最新账单！");
                return;
            }
            // Uses the up-clock rule (type 0), unlike the order-commission rule used when placing.
            // Items with status 2 or 3 or promotion mark 3 are dropped.
            List<bill_prestore_item> billPrestoreItems =
                BillsManager.Instance.GetPrestoreItemsDDModel(bodModel.v_no).ToList()?.
                Where(x => AchievementMoneyMark(x, 0) &&
                x.i_op_status != 2 && x.i_op_status != 3 && x.i_promotion_mark != 3).ToList();

            if (billPrestoreItems == null || billPrestoreItems.Count == 0)
            {
                return;
            }
            // The item total sums f_total_money over the filtered items. Applying the same mark
            // again does not change the set.
            decimal itemMoney = billPrestoreItems.Where(x => AchievementMoneyMark(x, 0)).Sum(x => x.f_total_money.Value);
            // Only the room and hand patterns update totals; any other pattern value leaves
            // everything as it is.
            switch (m_PatternType)
            {
                case ElmeVia.Modules.HandManagers.PatternType.RoomPattern:
                    // The room is reloaded so that its other amounts are current before they are
                    // overwritten.
                    m_CurrentRoomModel = RoomInfoManager.Instance.GetRoomInfoModel(m_CurrentRoomModel.pk);
                    if (m_CurrentRoomModel != null)
                    {
                        m_CurrentRoomModel.f_sp_money = itemMoney;
                        // Room total is items + service fee + room + kt room + guest room, plus
                        // the value from getStrringMoney. For example, 100 + 10 + 50 + 0 + 0 plus
                        // 0 gives 160.
                        m_CurrentRoomModel.f_dd_money = m_CurrentRoomModel.f_sp_money + m_CurrentRoomModel.f_fwf_money + m_CurrentRoomModel.f_room_money + m_CurrentRoomModel.f_kt_room_money + m_CurrentRoomModel.f_guest_room_money;
                        m_CurrentRoomModel.f_dd_money = m_CurrentRoomModel.f_dd_money + ElmeVia.Modules.RoomManager.TableInfoManager.getStrringMoney(m_CurrentRoomModel);
                        RoomInfoManager.Instance.UpdateRoomInfo(m_CurrentRoomModel);

                        // The bill copies the room's amounts and is set to status 1.
                        bodModel.f_guest_room_money = m_CurrentRoomModel.f_guest_room_money;
                        bodModel.f_items_money = m_CurrentRoomModel.f_sp_money;
                        bodModel.f_room_money = m_CurrentRoomModel.f_room_money;
                        bodModel.f_fwf_money = m_CurrentRoomModel.f_fwf_money;
                        bodModel.f_money = m_CurrentRoomModel.f_dd_money;
                        bodModel.i_status = 1;
                        BillsManager.Instance.UpdateBillOrderData(bodModel);

                        // The order update is uploaded only when uploading is allowed, with
                        // pattern and type both sent as "1".
                        if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
                        {
                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            dic.Add("messageid", GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID());
                            dic.Add("i_shift_id", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk);
                            dic.Add("v_bills_id", bodModel.v_no);
                            dic.Add("v_pattern", "1");
                            dic.Add("v_type", "1");
                            dic.Add("v_room_no", bodModel.v_room_no);
                            ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossUpdateOrderInfo(QuaviNex.Common.JsonHelper.ToJson(dic));
                        }
                    }
                    break;
                case ElmeVia.Modules.HandManagers.PatternType.HandPattern:
                    // The hand record is reloaded before its totals are overwritten.
                    m_CurrentHnadModel = HandManager.Instance.GetHandModel(m_CurrentHnadModel.pk);
                    if (m_CurrentHnadModel != null)
                    {
                        m_CurrentHnadModel.f_sp_money = itemMoney;
                        // The hand total has only items + service fee + room. For example, 100 +
                        // 10 + 50 gives 160.
                        m_CurrentHnadModel.f_dd_money = m_CurrentHnadModel.f_sp_money + m_CurrentHnadModel.f_fwf_money + m_CurrentHnadModel.f_room_money;

                        HandManager.Instance.UpdateHand(m_CurrentHnadModel);

                        bodModel.f_items_money = itemMoney;
                        bodModel.f_room_money = m_CurrentHnadModel.f_room_money;
                        bodModel.f_fwf_money = m_CurrentHnadModel.f_fwf_money;
                        // The bill total is rebuilt from the bill's own fields, which hold the
                        // same three amounts just copied from the hand.
                        bodModel.f_money = bodModel.f_items_money + bodModel.f_room_money + bodModel.f_fwf_money;
                        bodModel.i_status = 1;
                        BillsManager.Instance.UpdateBillOrderData(bodModel);

                        // In hand pattern the upload runs only when the bill is linked to a
                        // non-zero room pk. The room number sent is the hand's v_no.
                        if (bodModel.i_room_pk != null && bodModel.i_room_pk != 0)
                        {
                            if (ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
                            {
                                Dictionary<string, object> dic = new Dictionary<string, object>();
                                dic.Add("messageid", GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID());
                                dic.Add("i_shift_id", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk);
                                dic.Add("v_bills_id", bodModel.v_no);
                                dic.Add("v_pattern", "1");
                                dic.Add("v_type", "1");
                                dic.Add("v_room_no", m_CurrentHnadModel.v_no);
                                ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossUpdateOrderInfo(QuaviNex.Common.JsonHelper.ToJson(dic));
                            }
                        }
                            
                    }
                    break;
            }
        }

        void RefreshBillOrderMoney()
        {
            // Recomputes and saves the bill and room or hand totals from the items currently
            // stored for the bill.
            ModifyBillOrderDataIsImportMoneyAndRoomInfoGuestImportMoney();
        }

        /// <summary>
        /// 关闭动画
        /// </summary>
        private void Window_CloseAnimationCompleted(object sender, EventArgs e)
        {
            // The room pk comes first; otherwise the hand's room pk is used when it has one. If
            // neither is present, no main-screen message is sent.
            if (m_CurrentRoomModel != null)
            {
                ElmeVia.Modules.BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(m_CurrentRoomModel.pk);
            }
            else if (m_CurrentHnadModel != null  && m_CurrentHnadModel.i_room_pk != null)
            {
                ElmeVia.Modules.BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo((int)m_CurrentHnadModel.i_room_pk);
            }
            // Runs the bill UI clearing callback only when one is set.
            delegateClearBillsUIInfo?.Invoke();
            VeltaVia.Modules.ServiceManager.SiteBillManager.DeleteServerBill();
            VeltaVia.Modules.DoubleScreenView.DoubleScreenManager.ShowDoubleScreenView();
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Collects the items still waiting to be placed that belong to the current operator.
            List<bill_prestore_item> prepoelist = WillPlaceOrderItemlist();
            if (prepoelist != null && prepoelist.Count > 0)
            {
                // The prompt appears only before a checkout has started. Answering no cancels the
                // close and keeps the window open.
                if (!m_checkoutStarted)
                {
                    if (!MessageBoxHelper.ShowMessageBoxDialog("新下商品已经计算提成，请先完成结账！"))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            // Runs on every close that is not cancelled, whether or not a checkout happened.
            VeltaVia.Modules.ServiceManager.SiteBillManager.DeleteServerBill();
            ElmeVia.Modules.CheckoutManager.CommodityManger.LoadItemsInfo(false,false);
        }

        #region MyRegion
        /// <summary>
        /// 获取当前营业员待下单的商品信息
        /// </summary>
        /// <returns></returns>
        private List<bill_prestore_item> WillPlaceOrderItemlist()
        {
            List<bill_prestore_item> GuestGoodPrestorelist = new List<bill_prestore_item>();
            List<GarviTro.bill_prestore_item> prestorelist = AllPrestoreItemModels(0, true);
            var currentUserPk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            // Keeps only items whose operator pk matches the logged-in user, so other operators'
            // pending items never block closing.
            List<bill_prestore_item> dynamicList = prestorelist.Where(x => x.i_operator_pk == currentUserPk).ToList();
            foreach (var item in dynamicList)
            {
                // Copied into a separate list, so callers get a list apart from dynamicList.
                GuestGoodPrestorelist.Add(item);
            }
            return GuestGoodPrestorelist;
        }

        #endregion
    }
}

/*
 * Places the window's pending consumption items as orders and then recomputes the money on the
 * affected hand, room and bill. InitTrendSheet stamps each item with positive quantity with the
 * batch number, order status and time, and saves it. It then links serving employees to each item
 * and logs it. Last, it either runs UpDataCuurentItems for every hand in m_HandModelsList or runs
 * PQUpDataCuurentItems once. RefreshConsumptionMoney repeats only that last recompute step. Both
 * recompute paths total the bill's non-top-up items and write the total into the hand or room
 * record and the bill order, then may upload order info.
 */
namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using FenteTia.Template;
    using CalneZa.UI;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.BossManagerment;
    using GarviTro.BLL.EmployeeManagement;
    using BribeRo;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;
    using ElmeVia.Modules.EmployeeManagerMCB;
    using ElmeVia.Modules.HandManagers;
    using ElmeVia.Modules.ItemsManager;
    using ElmeVia.Modules.ParameterSetting;
    using ElmeVia.Modules.SchedulingManager;
    using ElmeVia.Modules.WebManager;
    using ElmeVia.Models.Model;
    using ElmeVia.Modules.RoomManager;

    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        /// <summary>
        /// 消费、退单界面
        /// </summary>
        /// <param name="billPrestoreItemList"></param>
        private void InitTrendSheet(List<bill_prestore_item> billPrestoreItemList)
        {
            // True when the serving employee's alone time should be set and saved and
            // AddEmpServeItem should get 1 instead of 0; see isAllowNumberBellType for the truth
            // table.
            bool isNotAllowTableBell = isAllowNumberBellType();
            int ldpcBatch = 0;
            if (billPrestoreItemList != null && billPrestoreItemList.Count > 0)
            {
                // The batch is fetched from the first item of the unfiltered list, before
                // zero-quantity items are dropped, so it is read even when the filter below leaves
                // nothing.
                ldpcBatch = BillsManager.Instance.getLDPCBatch(billPrestoreItemList[0].v_bills_no);
            }

            // Items with f_amount of zero or less are neither updated nor logged, and if none
            // remain no money is recomputed either.
            billPrestoreItemList = billPrestoreItemList == null ? null : billPrestoreItemList.Where(t => t.f_amount > 0).ToList();
            if (billPrestoreItemList == null || billPrestoreItemList.Count == 0)
            {
                return;
            }
            //开启铃铛播报
            string isOpenSmartBell = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item);
            //没有开启默认铃铛播报
            int isOpen = 1;
            // Any non-empty value for the voice setting, not only a particular one, switches
            // broadcasting from the default 1 to 0.
            if (!String.IsNullOrEmpty(isOpenSmartBell))
            {
                isOpen = 0;
            }

            // These two versions override the setting, so isOpen ends as 1 whatever the voice
            // setting holds.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.TableBoard||PublicVariables.CurrentVersion.CurrentSoftVersion==GarviTro.VersionManager.SoftVersionType.MealandTableBoard)
            {  //V3.5映月版本都走铃铛播报
                isOpen = 1;
            }

            foreach (bill_prestore_item beModel in billPrestoreItemList)
            {
                beModel.i_ldpc = ldpcBatch;
                beModel.i_op_status = 1;
                beModel.t_place_order_time = DateTime.Now;
                // Only items with classify 1 take the computed flag; every other item gets 1 no
                // matter what the setting says.
                if (beModel.i_item_classify == 1)
                {
                    beModel.i_voice_broadcast = isOpen;
                }
                else
                {
                    //不判断是否播报  无需产生铃铛
                    beModel.i_voice_broadcast = 1;
                }


                // The item is saved first, and then the in-memory PrestoreItemList entry with the
                // same pk is updated to match. It is no longer flagged as new, so the window does
                // not treat it as unplaced. Its time comes from a separate DateTime.Now call and
                // can differ slightly from the saved one.
                BillsManager.Instance.UpdatePrestoreItem(beModel);
                var prestoreCalss = PrestoreItemList.FirstOrDefault(t => t.BillPrestoreItem.pk == beModel.pk);
                if (prestoreCalss != null && prestoreCalss.BillPrestoreItem != null)
                {
                    prestoreCalss.BillPrestoreItem.i_op_status = 1;
                    prestoreCalss.BillPrestoreItem.t_place_order_time = DateTime.Now;
                    prestoreCalss.IsNewPreStorItem = false;
                }

                // Employees are matched by staff number against the item's salesman number, so an
                // item with no salesman match falls through to the else branch.
                List<emp_staff_info> empModelList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0).Where(t => t.v_no == beModel.v_salesman_no).ToList();
                if (empModelList != null && empModelList.Count > 0)
                {
                    foreach (emp_staff_info empModel in empModelList)
                    {
                        if (isNotAllowTableBell)
                        {
                            // The employee's alone time is the item's placement time set above, so
                            // both share one timestamp.
                            empModel.t_alone_time = beModel.t_place_order_time;
                            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empModel);
                            EmpMcbManager.EmpSystemLoggerMessage(empModel, beModel, "点菜时员工上钟");

                        }
                        // Runs for every matched employee whether or not the bell flag is set;
                        // only the alone-time save and the serve-item flag depend on it.
                        SchedulingWorkManager.EditWorkInfo(empModel, StaffClockType.HandWork, false, true);

                        int isOperateRoomBell;
                        if (isNotAllowTableBell)
                        {
                            isOperateRoomBell = 1;
                        }
                        else
                        {
                            //不操作餐桌铃铛
                            isOperateRoomBell = 0;
                        }
                        EmpMcbManager.AddEmpServeItem(empModel, beModel, isOperateRoomBell);
                    }

                }
                else
                {
                    //如果是无人餐厅，这里需要查找当点餐项目的员工
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern
                      && (m_CurrentEmpModel != null) && beModel.i_item_emp_serve == 0)
                    {
                        //如果是选择了技师的时候，则在后台修改技师的状态
                        empModelList = ItemsComManager.tuiPrestoreEmployee(beModel);
                        if (empModelList != null && empModelList.Count > 0)
                        {
                            foreach (emp_staff_info empModel in empModelList)
                            {
                                // Here the alone time is set to the current time in memory, but
                                // UpdateEmployeeInfoNoStatus is not called, unlike the
                                // matched-salesman path.
                                empModel.t_alone_time = DateTime.Now;
                                SchedulingWorkManager.EditWorkInfo(empModel,
                                     StaffClockType.HandWork, false, true);
                                // Flag 2 marks serve records made by this fallback, as against the
                                // 1 or 0 used for matched salesmen.
                                EmpMcbManager.AddEmpServeItem(empModel, beModel, 2);

                            }
                        }
                    }
                }


                // One system log entry is written per placed item, with the current user, bill
                // number, item, quantity, salesman and total money filled into the MSG96 template.
                string empLogMessage = String.Format(Constants.MSG96, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, beModel.v_bills_no, beModel.v_item_name, beModel.f_amount, beModel.v_salesman_name, beModel.f_total_money);
               SystemLogger.InsertLoggerToSystem(Constants.MSG39, empLogMessage, 0);
            }

            //判断当前前台销售的模式是房务合一模式还是联系模式  UpDataCuurentItems  PQUpDataCuurentItems 
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.RoomPattern)
            {
                // In the combined room-hand pattern each hand in the room has its own bill order,
                // so each is recomputed on its own.
                foreach (var handModel in m_HandModelsList)
                {
                    UpDataCuurentItems(handModel);
                }
            }
            else
            {
                //需要重新计算Room全部的消费金额、房费 CalculationTimingZW
                PQUpDataCuurentItems();
            }
          
        }

        /// <summary>
        /// 语音播报设置
        /// </summary>
        /// <returns></returns>
        private bool isAllowNumberBellType()
        {
            //操作餐桌铃铛
            string isLdpcPrams = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_place_an_order_no_upper_bell);
            // Truth table: setting not "1" (including missing) gives true. Setting "1" on
            // MealBoard with i_consumption_item_set "1" gives true. Setting "1" in any other case
            // gives false.
            if (!string.IsNullOrEmpty(isLdpcPrams) && isLdpcPrams == "1")
            {
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.MealBoard)
                {
                    string isOpenRoomBell = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                    if (isOpenRoomBell != null && isOpenRoomBell == "1")
                    {
                        return true;
                    }
                    //修改状态
                    return false;
                }

                //点餐不上铃铛，无需播报  停止修改状态
                return false;
            }
            //允许点餐操作铃铛，默认照旧
            return true;


        }
        /// <summary>
        /// 前台接单模式时，消费服务记录走该方法
        /// </summary>
        /// <param name="model"></param>
        private void UpDataCuurentItems(base_hand_info model)
        {
            // The hand's v_dd_no links it to its bill order; without that order nothing can be
            // recomputed, so the user is shown an error and the hand is left unchanged.
            bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(model.v_dd_no);
            if (orderModel == null)
            {
                MessageBoxHelper.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("TipError"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SysteamnUseError"));
                return;
            }
            List<bill_prestore_item> billPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(orderModel.v_no, false).ToList();
            if (billPrestoreItems != null)
            {
                // Only items whose account state equals this fixed string are counted, so items in
                // any other state add nothing to the total.
                billPrestoreItems = billPrestoreItems.Where(t => t.f_account_state == "非赊账").ToList();
            }

            // If no qualifying item remains, the method returns before touching the hand or order,
            // so their stored amounts keep their old values rather than being reset to zero.
            if (billPrestoreItems == null || billPrestoreItems.Count == 0)
            {
                return;
            }

            // Example: items of 30 and 20 plus a top-up of 100 give a total of 50. A null
            // f_total_money on a counted item would make Value throw.
            decimal totalMoney = billPrestoreItems.Where(t => t.b_top_up == false).Sum(t => t.f_total_money.Value);

            //设置账单明细的金额
            //赋值餐饮的消费金额
            model.f_sp_money = totalMoney;
            // Example: total 50, service fee 10, room money 40 give a hand total of 100.
            model.f_dd_money = model.f_sp_money + model.f_fwf_money + model.f_room_money;
            HandManager.Instance.UpdateHand(model);
            //计算订单的金额
            orderModel.f_items_money = totalMoney;
            orderModel.f_room_money = model.f_room_money;
            orderModel.f_fwf_money = model.f_fwf_money;
            // The order's total is rebuilt from the same three parts copied from the hand, so hand
            // and order totals agree after this call.
            orderModel.f_money = orderModel.f_items_money + orderModel.f_room_money + orderModel.f_fwf_money;
            //因为房费算法需要根据 房费状态判断该订单是否进行计算操作，现修改账单状态为消费项目   2017/2/2
            orderModel.i_status = 1;
            BillsManager.Instance.UpdateBillOrderData(orderModel);
            //如果开启上传老板平台则上传消费金额
            if (orderModel.i_room_pk != null && orderModel.i_room_pk != 0 && WebServiceManager.Instance.isBossAllowUpload())
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("message_id", BossManager.Instance.getMessageID());
                dic.Add("shift_id", PublicVariables.CurrentShiftModel.pk);
                dic.Add("card_no", orderModel.v_no);
                dic.Add("table_status", "1");
                dic.Add("shop_id", "未开放");
                dic.Add("table_no", orderModel.v_room_no);
                // The payload is serialized to JSON and holds a new message id, the current shift
                // pk, the order number as card_no, a fixed table status and shop id, and the
                // order's room number.
                WebServiceManager.Instance.BossUpdateOrderInfo(QuaviNex.Common.JsonHelper.ToJson(dic));
            }
        }


        private void PQUpDataCuurentItems()
        {
            //2017/2/16 默认状态逻辑存在问题，麻烦钟永远不会走该方法。所以消费项目的算法直接取账单消费项目的总和。
            //2017/2/6  需求调整，计费算法计算后，计时套餐的金额和消费项目的金额分开计算。(算账单项目总和，不算模式总和)
            bill_order_data orderModel = GetBillOrderData();
            if (orderModel == null)
            {
                MessageBoxHelper.Info(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("TipError"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("SysteamnUseError"));
                return;
            }
            // Counting and the early return are the same as in UpDataCuurentItems; only the record
            // that receives the total differs by patternType.
            List<bill_prestore_item> billPrestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(orderModel.v_no, false).ToList();
            if (billPrestoreItems != null)
            {
                billPrestoreItems = billPrestoreItems.Where(t => t.f_account_state == "非赊账").ToList();
            }

            if (billPrestoreItems == null || billPrestoreItems.Count == 0)
            {
                return;
            }

            decimal totalMoney = billPrestoreItems.Where(t => t.b_top_up == false).Sum(t => t.f_total_money.Value);

            if (patternType == PatternType.RoomPattern)
            {//房间的计算
                // The room is reloaded by pk so that its fee fields are current; if the reload
                // gives null, the field is left null and the order is not updated.
                m_CurrentRoomModel = RoomInfoManager.Instance.GetRoomInfoModel(m_CurrentRoomModel.pk);
                if (m_CurrentRoomModel == null)
                {
                    return;
                }
                //设置账单明细的金额
                m_CurrentRoomModel.f_sp_money = totalMoney;
                // Unlike the hand formula, the room total also adds the kt room money, the guest
                // room money and the amount from getStrringMoney. Example: items 50, fee 10, room
                // 40, kt 0, guest 20 and an extra 5 give 125.
                m_CurrentRoomModel.f_dd_money = m_CurrentRoomModel.f_sp_money + m_CurrentRoomModel.f_fwf_money + m_CurrentRoomModel.f_room_money + m_CurrentRoomModel.f_kt_room_money + m_CurrentRoomModel.f_guest_room_money;
                m_CurrentRoomModel.f_dd_money = m_CurrentRoomModel.f_dd_money + TableInfoManager.getStrringMoney(m_CurrentRoomModel);
                RoomInfoManager.Instance.UpdateRoomInfo(m_CurrentRoomModel);
                //计算订单的金额
                orderModel.f_guest_room_money = m_CurrentRoomModel.f_guest_room_money;
                orderModel.f_items_money = m_CurrentRoomModel.f_sp_money;
                orderModel.f_room_money = m_CurrentRoomModel.f_room_money;
                orderModel.f_fwf_money = m_CurrentRoomModel.f_fwf_money;
                // The order total is copied from the room total, not summed from the three order
                // fields, so it carries the extra room amounts too.
                orderModel.f_money = m_CurrentRoomModel.f_dd_money;
                //因为房费算法需要根据 房费状态判断该订单是否进行计算操作，现修改账单状态为消费项目   2017/2/2
                orderModel.i_status = 1;
                BillsManager.Instance.UpdateBillOrderData(orderModel);
                //如果开启上传老板平台则上传消费金额
                if (WebServiceManager.Instance.isBossAllowUpload())
                {
                    Dictionary<string, object> dic1 = new Dictionary<string, object>();
                    dic1.Add("message_id", BossManager.Instance.getMessageID());
                    dic1.Add("shift_id", PublicVariables.CurrentShiftModel.pk);
                    dic1.Add("card_no", orderModel.v_no);
                    dic1.Add("table_status", "1");
                    dic1.Add("shop_id", "未开放");
                    dic1.Add("table_no", m_CurrentRoomModel.v_no);
                    WebServiceManager.Instance.BossUpdateOrderInfo(QuaviNex.Common.JsonHelper.ToJson(dic1));
                }
            }
            else if (patternType == PatternType.HandPattern)
            {
                //手牌的计算
                base_hand_info_model = HandManager.Instance.GetHandModel(base_hand_info_model.pk);
                // A null reload leaves base_hand_info_model null and skips the order update; a
                // later call here would then fail on the pk read.
                if (base_hand_info_model == null)
                {
                    return;
                }
                //改为房号派工记录的金额
                base_hand_info_model.f_sp_money = totalMoney;
                base_hand_info_model.f_dd_money = base_hand_info_model.f_sp_money + base_hand_info_model.f_fwf_money + base_hand_info_model.f_room_money;
                HandManager.Instance.UpdateHand(base_hand_info_model);
                //计算订单的金额
                orderModel.f_items_money = totalMoney;
                orderModel.f_room_money = base_hand_info_model.f_room_money;
                orderModel.f_fwf_money = base_hand_info_model.f_fwf_money;
                // Same three-part sum as UpDataCuurentItems. A patternType other than room or hand
                // computes the total but saves nothing.
                orderModel.f_money = orderModel.f_items_money + orderModel.f_room_money + orderModel.f_fwf_money;
                //因为房费算法需要根据 房费状态判断该订单是否进行计算操作，现修改账单状态为消费项目   2017/2/2
                orderModel.i_status = 1;
                BillsManager.Instance.UpdateBillOrderData(orderModel);
                if (orderModel.i_room_pk != null && orderModel.i_room_pk != 0)
                {
                    if (WebServiceManager.Instance.isBossAllowUpload())
                    {
                        Dictionary<string, object> dic2 = new Dictionary<string, object>();
                        dic2.Add("message_id", BossManager.Instance.getMessageID());
                        dic2.Add("shift_id", PublicVariables.CurrentShiftModel.pk);
                        dic2.Add("card_no", orderModel.v_no);
                        dic2.Add("table_status", "1");
                        dic2.Add("shop_id", "未开放");
                        dic2.Add("table_no", orderModel.v_room_no);
                        WebServiceManager.Instance.BossUpdateOrderInfo(QuaviNex.Common.JsonHelper.ToJson(dic2));
                    }
                }
            }
        }

        /// <summary>
        /// 重新计算当前消费金额
        /// </summary>
        private void RefreshConsumptionMoney()
        {
            // The same branching as the end of InitTrendSheet, so totals can be rebuilt without
            // placing or changing any item.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.RoomPattern)
            {
                foreach (var handModel in m_HandModelsList)
                {
                    UpDataCuurentItems(handModel);
                }
            }
            else
            {
                PQUpDataCuurentItems();
            }
        }
    }
}

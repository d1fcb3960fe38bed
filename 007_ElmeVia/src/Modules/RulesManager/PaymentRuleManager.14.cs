using System;
using System.Collections.Generic;
using System.Linq;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.VersionManager;
using ElmeVia.Modules.StaticVariables;
using ObleTra.Modules;
using QuaviNex.Common;


namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 付费规则管理器
    /// </summary>
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 获取点钟员工的服务数据
        /// 1如果没有点钟员工，则只用预存的服务数据
        /// 2如果有点钟员工，则去掉点钟所属员工的所有服务数据，在加上点钟员工的所有服务数据
        /// 3如果有多个点钟员工，则可以进行分段处理
        /// 注意：预存项目表是不可以被修改的
        /// </summary>
        /// <param name="clockEmpList"></param>
        /// <param name="currentRoom"></param>
        /// <param name="prestoreItemList"></param>
        /// <returns></returns>
        private List<bill_prestore_item> GetServiceData(List<base_hand_info> clockEmpList, base_room_Info currentRoom, List<bill_prestore_item> prestoreItemList)
        {
            List<bill_prestore_item> serviceItemList = new List<bill_prestore_item>();
            List<bill_prestore_item> subList = null;

            // Only clocked employees with n_sum above 0 add their prestored items; the others add
            // nothing.
            var clockEmpItemList = clockEmpList.Where(f => f.n_sum > 0).ToList();
            if (clockEmpItemList != null && clockEmpItemList.Count > 0)
            {
                foreach (var emp in clockEmpItemList)
                {
                    subList = prestoreItemList.Where(item => item.v_hand_key == emp.v_guid).ToList();
                    if (subList != null && subList.Count() > 0)
                    {
                        serviceItemList.AddRange(subList);
                    }
                }
            }

            // Items keyed to the room itself are always added after the employee items, so the
            // result lists employee items first.
            subList = prestoreItemList.Where(f => f.v_hand_key == currentRoom.v_guid).ToList();
            if (subList != null && subList.Count() > 0)
            {
                serviceItemList.AddRange(subList);
            }

            return serviceItemList;
        }

        /// <summary>
        /// 检测员工是否可以参与计时计费
        /// </summary>
        /// <param name="serviceItemList"></param>
        /// <param name="currentStaffList"></param>
        /// <param name="roomType"></param>
        /// <returns></returns>
        private bool CheckStaffWhetherOrNotToJoinTimekeeping(List<bill_prestore_item> serviceItemList, List<emp_staff_info> currentStaffList, base_room_type roomType)
        {
            if (serviceItemList == null || serviceItemList.Count == 0)
            {
                return true;
            }

            emp_serve_item item = null;
            List<emp_staff_info> nedEmpList = null;

            foreach (var serviceItem in serviceItemList)
            {
                // A service item marked as an employee service, or any item whose classification
                // is not 0, keeps the staff out of timed billing.
                if (serviceItem.i_item_emp_serve == 1 || serviceItem.i_item_classify != 0)
                {
                    return false;
                }

                // A serving employee who is already among the current staff also blocks timed
                // billing.
                nedEmpList = currentStaffList.Where(f => f.v_guid == serviceItem.v_item_emp_guid).ToList();
                if (nedEmpList != null && nedEmpList.Count > 0)
                {
                    return false;
                }

                item = EmployeeManager.Instance.getNewestEmpServeItemByGuid(serviceItem.v_dishes_key);
                // Timed billing waits until the grace minutes of the room type have passed since
                // the newest service record. For example, a record made at 10:00 with 15 minutes
                // of grace blocks billing until 10:15.
                if (item != null && item.t_create_time.Value.AddMinutes(roomType.i_mr_jfgz_add_wait_time.Value) > DateTime.Now)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 阶梯式收费
        /// </summary>
        /// <remarks>
        /// 处理类型:房间计费公式中存在阶梯收费项,进行阶梯收费处理。
        /// 处理规则:当包房持续计费时,进行阶梯收费的危险计算方式处理.
        /// 房间公式+服务项目费用之和
        /// 1.获取存客包房下 全部账单主表数据:status状态不为0（正在开房）且op_type状态不为１（未点台）的房间全部账单主表数据
        /// 2.计时到期且持续计费
        ///   a.获取时间公式表所有数据基础以及明细
        ///   b.计算房台开始时间至当前时间时长Ａ
        ///   c.判断长Ａ在时间公式中对应的ｉnd＿pk
        ///   d.use_time1＝Ｍin（开房时长减去上段公式开房时长+服务时长,计费公式对应的时长）
        ///   e.f_room_money1=计费公式对应的金额
        ///   f.use_time2=use_time1减去计费公式对应时长
        ///   f.最终应付金额＝房间金额合计和＋服务金额合计
        /// 3.计时费随服务费提升更改到房台billmain的checkout_money
        /// </remarks>
        public void LadderPlayerTimes()
        {
            // Both billing passes run only in the ladder mall software version.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.LadderMallSoftware)
            {
                return;
            }

            //房台数据
            List<base_room_Info> roomList = new RoomInfoManager().GetRoomInfoModelList();
            if(roomList == null || roomList.Count == 0)
            {
                return;
            }

            //房间数据
            foreach (var room in roomList)            
            {
                // Rooms are skipped when closed (status 0), when they are a child of another
                // ledger, or when op_type is 1, which marks them as not opened as a table.
                if (room.i_status != 0 && !CloudUtils.IsLedgerChild(room.v_guid))
                {
                    if (room.i_op_type != 1)
                    {
                        //将员工账单时间表中，需要计算阶梯式收费的数据获取
                        List<bill_order_emp_time_rules> billOrderEmpTimeRuleList = new BillOrderEmpTimeRuleManager().GetBillOrderEmpTimeRuleList(room.v_guid);

                        //没有阶梯式收费，退出
                        if (billOrderEmpTimeRuleList == null || billOrderEmpTimeRuleList.Count == 0)
                        {
                            continue;
                        }

                        RoomMoneyModel roomMon = new RoomMoneyModel();
                        bool enterFlag = false;

                        foreach (var item in billOrderEmpTimeRuleList)
                        {
                            try
                            {
                                if (item.i_ztjf != 1)
                                {
                                    var timeRules = TimeRuleManager.Instance.GetRuleByKeyIndex(item.i_jfgz_pk.Value);
                                    
                                    if (timeRules == null)
                                    {
                                        // A rule key that no longer resolves leaves this bill's
                                        // stored amounts as they were; they are still summed
                                        // below, and enterFlag stays false unless another bill was
                                        // recalculated.
                                        continue;
                                    }

                                    MoneyCalculatedOperation(item, timeRules);
                                    enterFlag = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                // An error is logged and the loop moves on, so one failing staff
                                // bill does not stop the other bills in the room from being
                                // priced.
                                string loginfo = $"员工账单计时计费关联错误记录 :主表guid{item.v_main_guid} : platform_{item.v_platform_guid} ：{ex.ToString()}";

                                Logger.AddLog((LogType.CloudStorageService | LogType.EmployeeManagement), loginfo);
                            }
                        }
                        if (enterFlag)
                        {
                            // Sums cover every bill in the list, including paused ones (i_ztjf ==
                            // 1) that were not recalculated this pass, so their stored amounts
                            // still count toward the room total.
                            roomMon.PublicTableMoney = billOrderEmpTimeRuleList.Sum(f => f.f_room_money.Value);
                            roomMon.FwfPublicTableMoney = billOrderEmpTimeRuleList.Sum(f => f.f_fwf_money.Value);

                            // The room row is read again here because it may have closed or been
                            // reopened under another bill while the staff bills were being priced.
                            var roomSq = new RoomInfoManager().Get(room.i_id) as base_room_Info;
                            if (roomSq != null)
                            {
                                if ((roomSq.i_status == 1 || roomSq.i_status == 2))
                                {
                                    // The guid check stops the totals from one opening being
                                    // written onto a room that has since been reopened under a
                                    // different guid.
                                    if (roomSq.v_guid == "" || roomSq.v_guid == room.v_guid)
                                    {
                                        // Total = staff room fees + staff service fees + the
                                        // room's own service fee, room fee and goods amount. For
                                        // example, 120 + 30 + 10 + 50 + 40 = 250.
                                        decimal totalMoney = roomMon.PublicTableMoney + roomMon.FwfPublicTableMoney + roomSq.f_fwf_money.Value + roomSq.f_room_money.Value + roomSq.f_sp_money.Value;

                                        new RoomInfoManager().ChangeRoomMainBillMoney(room.i_id,  roomSq.f_room_money.Value, totalMoney, roomSq.i_jfsc.Value, roomSq.f_fwf_money.Value);

                                        bill_order_data order = new BillOrderDataManager().Get(roomSq.v_guid) as bill_order_data;
                                        if (order != null)
                                        {
                                            // Only orders of type 0 or 1 take the new total;
                                            // orders of other types keep their amount.
                                            if (order.i_type == 0 || order.i_type == 1)
                                            {
                                                order.f_money = totalMoney;
                                                new BillOrderDataManager().Update(order);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 进行阶梯式数据计算并处理
        /// </summary>
        /// <param name="billOrderEmpTime"></param>
        /// <param name="empRule"></param>
        private void MoneyCalculatedOperation(bill_order_emp_time_rules billOrderEmpTime, base_time_rules empRule)
        {
            if (billOrderEmpTime == null || empRule == null)
            {
                return;
            }

            decimal roomMon = 0;
            decimal fwMon = 0;

            string realTime = DateTime.Now.ToString();
            string startTime = billOrderEmpTime.t_kaitai_time.Value.ToString();
            // Paused minutes (i_ztsc) are subtracted from the elapsed time, so a bill opened 90
            // minutes ago with 20 paused minutes is charged for 70.
            long useTimes = CloudUtils.CalculateUseTimes(realTime, startTime) - billOrderEmpTime.i_ztsc.Value;
            
            // An unknown rule type leaves the room fee at 0; the minimum fee below may still raise
            // it.
            switch (empRule.i_jfgz_type)
            {
                case 0:
                    roomMon = GetPlayerRoomMoney(useTimes, empRule);
                    break;
                case 1:
                    roomMon = GetPlayerRoomCycleMoney(useTimes, empRule);
                    break;
                case 2:
                    roomMon = GetPlayerRoomGradientMoney(useTimes, empRule, billOrderEmpTime.t_kaitai_time.Value);
                    break;
                case 3:
                    roomMon = GetPlayerRoomPeriodMoney(useTimes, empRule, billOrderEmpTime.t_kaitai_time.Value);
                    break;
                case 4:
                    roomMon = GetPlayerRoomFixedMoney(useTimes, empRule);
                    break;
            }

            if (empRule.i_xs_fwf.HasValue && empRule.i_xs_fwf == 1)
            {
                // The service fee uses its own paused minutes (i_fwf_ztsc) and starts from the
                // opening time, so it does not share the paused time used for the room fee.
                fwMon = GetPlayerServiceMoney(billOrderEmpTime.t_kaitai_time.Value, billOrderEmpTime.i_fwf_ztsc.Value, empRule); 
            }

            // The minimum fee acts as a floor: a computed 15 with a floor of 30 is charged as 30,
            // and a computed 45 stays 45.
            if (empRule.i_fyfd == 1 && empRule.f_fyfd_money.HasValue)
            {
                if (roomMon < empRule.f_fyfd_money.Value)
                {
                    roomMon = empRule.f_fyfd_money.Value;
                }
            }

            billOrderEmpTime.f_room_money = roomMon ;
            billOrderEmpTime.i_jfsc = (int)useTimes;
            billOrderEmpTime.f_fwf_money = fwMon;
            // Tips are carried over unchanged; only the room fee and service fee are recalculated
            // each pass.
            billOrderEmpTime.f_checkout_money = billOrderEmpTime.f_room_money + billOrderEmpTime.f_fwf_money + billOrderEmpTime.f_tipping_money;


            BillOrderEmpTimeRuleManager.Instance.Update(billOrderEmpTime);
        }

        /// <summary>
        /// 设备租用计时计费器
        /// </summary>
        /// <remarks>
        ///  处理类型:存客包房开启设备到排班租用中,并达到计时计费规则要求的时长.
        ///  处理规则:当存客包房连接排班设备的时长达到计时计费设置时长要求时,则进行设备的计时计费处理,最终结果计费到设备表与账单数据表.
        /// </remarks>
        public void EquipmentRentoutTime()
        {
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != SoftVersionType.LadderMallSoftware)
            {
                return;
            }

            //房台数据
            List<base_room_Info> roomList = new RoomInfoManager().GetRoomInfoModelList();

            if (roomList == null || roomList.Count == 0)
            {
                return;
            }

            //设备数据
            List<base_equipment_rentout> equipmentInfoList = new EquipmentRentoutManager().GetEquipmentModelList();
            if (equipmentInfoList == null || equipmentInfoList.Count == 0)
            {
                return;
            }

            //房间数据
            foreach (var item in roomList)
            {
                if (item.i_status != 0 && !CloudUtils.IsLedgerChild(item.v_guid))
                {
                    if (item.i_op_type != 1)
                    {
                        //获取房间开设备的记录
                        List<base_equipment_record> roomEquipmentRecordList = new EquipmentRentoutManager().GetEquipmentRecordModelList(item.v_guid);
                        if (roomEquipmentRecordList == null)
                        {
                            continue;
                        }

                        foreach (var itemx in roomEquipmentRecordList)
                        {
                            if (itemx.i_state != 0)
                            {
                                //设备应计费费用
                                base_equipment_rentout equipment = equipmentInfoList.FirstOrDefault(a => a.v_platform_guid == itemx.v_equipment_key);
                                if (equipment != null)
                                {
                                    if (equipment.i_type != 1)
                                    {
                                        //总时间：当前时间减去开时间
                                        TimeSpan ddx = DateTime.Now - itemx.t_start_time.Value;
                                        double min = ddx.TotalMinutes;

                                        // A start time in the future (negative minutes) or a unit
                                        // length of 0 skips pricing; the zero check prevents
                                        // division by zero.
                                        if (min >= 0 && equipment.i_minute_time != 0)
                                        {
                                            itemx.i_jfsc = (int)min;//时间
                                            // Only whole billing units are charged. With 10-minute
                                            // units at 5 each, 37 minutes gives 3 units, which is
                                            // 15.
                                            int count = (int)(min / equipment.i_minute_time.Value);
                                            itemx.f_price = count * equipment.f_minute_price.Value;//总价
                                            // The original price is reset to the computed price on
                                            // every pass.
                                            itemx.f_original_price = itemx.f_price;//原价
                                            new EquipmentRentoutManager().Update(itemx);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

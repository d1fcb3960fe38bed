/*
 * Works out which prestored service items count for a room and whether they let staff join timed
 * billing, and updates the running charges on rented equipment. GetServiceData gathers the items
 * tied to clock employees with a positive n_sum, plus the items tied to the room itself.
 * CheckStaffWhetherOrNotToJoinTimekeeping checks each of those items against the current staff and
 * recent serve records. EquipmentRentoutTime goes through occupied rooms and their open equipment
 * records. It recomputes each record's elapsed minutes and price from its start time and saves it.
 */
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

            // Only employees with a positive n_sum contribute items; the others are ignored.
            var clockEmpItemList = clockEmpList.Where(f => f.n_sum > 0).ToList();
            if (clockEmpItemList != null && clockEmpItemList.Count > 0)
            {
                foreach (var emp in clockEmpItemList)
                {
                    // Matches items whose v_hand_key equals the employee's v_guid. The results are
                    // gathered into a new list, and prestoreItemList itself is not modified.
                    subList = prestoreItemList.Where(item => item.v_hand_key == emp.v_guid).ToList();
                    if (subList != null && subList.Count() > 0)
                    {
                        serviceItemList.AddRange(subList);
                    }
                }
            }

            // Items keyed to the room's own v_guid are appended after all employee items, so the
            // result lists employee items first and then room items.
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
            // A null or empty item list has nothing that could block timekeeping, so it passes.
            if (serviceItemList == null || serviceItemList.Count == 0)
            {
                return true;
            }

            emp_serve_item item = null;
            List<emp_staff_info> nedEmpList = null;

            foreach (var serviceItem in serviceItemList)
            {
                // The first item with employee serve flag 1 or a non-zero classify ends the check
                // as false.
                if (serviceItem.i_item_emp_serve == 1 || serviceItem.i_item_classify != 0)
                {
                    return false;
                }

                // An item whose assigned employee is among the current staff also blocks
                // timekeeping.
                nedEmpList = currentStaffList.Where(f => f.v_guid == serviceItem.v_item_emp_guid).ToList();
                if (nedEmpList != null && nedEmpList.Count > 0)
                {
                    return false;
                }

                // Looks up the newest serve record for the item's dish key. If it was created
                // 10:00 and the wait time is 15, then at 10:10 the limit of 10:15 is still ahead,
                // so the result is false. Both nullable values must be set, because .Value on an
                // empty one throws.
                item = EmployeeManager.Instance.getNewestEmpServeItemByGuid(serviceItem.v_dishes_key);
                if (item != null && item.t_create_time.Value.AddMinutes(roomType.i_mr_jfgz_add_wait_time.Value) > DateTime.Now)
                {
                    return false;
                }
            }

            // Reached only when every item passes all three checks.
            return true;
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
            // Billing runs only under the LadderMallSoftware version.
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
                // Skips rooms with i_status 0 and rooms that are ledger children.
                if (item.i_status != 0 && !CloudUtils.IsLedgerChild(item.v_guid))
                {
                    // Rooms with operation type 1 are not billed here.
                    if (item.i_op_type != 1)
                    {
                        //获取房间开设备的记录
                        List<base_equipment_record> roomEquipmentRecordList = new EquipmentRentoutManager().GetEquipmentRecordModelList(item.v_guid);
                        // A null record list skips the room; an empty one simply loops zero times.
                        if (roomEquipmentRecordList == null)
                        {
                            continue;
                        }

                        foreach (var itemx in roomEquipmentRecordList)
                        {
                            // Only records whose state is non-zero are billed.
                            if (itemx.i_state != 0)
                            {
                                //设备应计费费用
                                base_equipment_rentout equipment = equipmentInfoList.FirstOrDefault(a => a.v_platform_guid == itemx.v_equipment_key);
                                if (equipment != null)
                                {
                                    // Equipment of type 1 is excluded from timed billing.
                                    if (equipment.i_type != 1)
                                    {
                                        //总时间：当前时间减去开时间
                                        TimeSpan ddx = DateTime.Now - itemx.t_start_time.Value;
                                        double min = ddx.TotalMinutes;

                                        // Skips a start time in the future and a billing unit of
                                        // zero, which also avoids dividing by zero below.
                                        if (min >= 0 && equipment.i_minute_time != 0)
                                        {
                                            itemx.i_jfsc = (int)min;//时间
                                            // Only whole units are charged: 47.5 minutes with a
                                            // 15-minute unit gives 3 units, so the price is 3
                                            // times f_minute_price and i_jfsc is stored as 47.
                                            int count = (int)(min / equipment.i_minute_time.Value);
                                            itemx.f_price = count * equipment.f_minute_price.Value;//总价
                                            // The original price is overwritten to match the new
                                            // total on each pass.
                                            itemx.f_original_price = itemx.f_price;//原价
                                            // The whole charge is recomputed from the start time
                                            // and saved on every run, so repeated runs replace the
                                            // price rather than add to it.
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

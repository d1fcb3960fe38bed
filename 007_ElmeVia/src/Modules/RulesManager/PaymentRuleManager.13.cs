/*
 * Moves eligible open rooms onto the time rule held in i_jfgz_pk_wait. It loads rooms, room types,
 * employees, prestore items with i_is_pd of 0, time rules and hand records once. Each room then
 * passes a chain of field checks. Whether the switch is due is decided by FAH1chvMmX on matched
 * prestore items, or else by the room type's wait minutes. For a due room it may add service time
 * to i_fwf_ztsc, reloads and re-checks the room, then saves it, updates the order's rule and calls
 * KtLEDFourHardware.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.DeviceManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        private void UAh1BIkydb()
        {
            List<base_room_Info> roomList = new RoomInfoManager().GetRoomInfoModelList();
            // A null or empty room list ends the pass before any other data is loaded.
            if(roomList == null)
            {
                return;
            }
            if(roomList.Count == 0)
            {
                return;
            }
            List<base_room_type> roomTypeList = new RoomInfoManager().GetRoomTypeModelList();
            List<emp_staff_info> employeeList = new EmployeeManager().GetJSEmployeeInfoModelLists(0);
            // Only prestore items whose i_is_pd is 0 are passed on to the matching step.
            List<bill_prestore_item> prestoreItemList = new BillsManager().GetPrestoreItemModelList().Where(c => c.i_is_pd == 0).ToList();
            // The time rules are stored in the Eat1mZ0WVY field, not a local, and are reloaded on
            // every call.
            Eat1mZ0WVY = new TimeRulesManager().GetTimeRulesModelList();
            List<base_hand_info> handList = new HandManager().GetHandModelList();
            foreach(base_room_Info room in roomList)
            {
                bool useWaitRule = false;
                if(room.i_ztjf == 1)
                {
                    continue;
                }
                if(room.i_op_type == 1)
                {
                    continue;
                }
                if(room.i_status == 0)
                {
                    continue;
                }
                if(room.i_mr_jfgz_pk == 0)
                {
                    continue;
                }
                // The value goes through a string before conversion; any positive current rule
                // means the room already has one and is skipped.
                if(Convert.ToInt32(room.i_jfgz_pk.ToString()) > 0)
                {
                    continue;
                }
                // A room with no waiting rule (0) has nothing to switch to; after a switch this
                // field is set to 0, so the same room is skipped on later passes.
                if(room.i_jfgz_pk_wait == 0)
                {
                    continue;
                }
                if(room.i_ztsc > 0)
                {
                    continue;
                }
                base_room_type roomType = roomTypeList.FirstOrDefault(m => m.i_room_type == room.i_room_type);
                if(roomType == null)
                {
                    continue;
                }
                if(roomType.i_mr_jfgz_add_way == 0)
                {
                    continue;
                }
                // When prestore items match this room, FAH1chvMmX alone decides whether the switch
                // is due, and the wait time is not consulted.
                List<bill_prestore_item> matchedPrestoreItems = wT11DmBDMk(handList, room, prestoreItemList);
                if(matchedPrestoreItems != null && matchedPrestoreItems.Count > 0)
                {
                    useWaitRule = FAH1chvMmX(matchedPrestoreItems, employeeList, roomType);
                }
                else
                {
                    DateTime openTime = room.t_kaitai_time.Value;
                    // The comparison is strict: a room opened at 14:00 with a 30-minute wait
                    // qualifies only once the current time is past 14:30.
                    if(openTime.AddMinutes((double)roomType.i_mr_jfgz_add_wait_time.Value) < DateTime.Now)
                    {
                        useWaitRule = true;
                    }
                }
                if(!useWaitRule)
                {
                    continue;
                }
                // A waiting rule that f0a1WvMHLs cannot resolve leaves the room unchanged.
                base_time_rules timeRule = f0a1WvMHLs(room.i_jfgz_pk_wait.Value);
                if(timeRule == null)
                {
                    continue;
                }
                // Both stamps are taken here, before the service-time work and the reload, so the
                // later difference is measured up to this moment.
                string nowStamp = (string)U8tP2BQy8XEcRYx2yK2(DateTime.Now);
                string openStamp = (string)U8tP2BQy8XEcRYx2yK2(room.t_kaitai_time.Value);
                // The pause time is set to the open time, so the service window below is measured
                // from when the room opened.
                room.t_zanting_time = room.t_kaitai_time.Value;
                if(timeRule.i_xs_fwf == 1)
                {
                    DateTime pauseTime = room.t_zanting_time.Value;
                    // Hours become decimals and seconds are dropped; 17:45:50 gives 17.75.
                    decimal pauseHour = Convert.ToDecimal(pauseTime.Hour.ToString()) + Convert.ToDecimal(pauseTime.Minute.ToString()) / 60;
                    decimal nowHour = Convert.ToDecimal(DateTime.Now.Hour.ToString()) + Convert.ToDecimal(DateTime.Now.Minute.ToString()) / 60;
                    base_time_rules_fee fee = (base_time_rules_fee)ml5rCE3vAKlE34bF9sK(new TimeRulesManager(), WX3Rqm33sGREGVrXxF4(timeRule), timeRule.i_jfgz_type.Value, timeRule.i_fsdjf_type.Value);
                    // With no fee record the service-time addition is skipped, but the rule switch
                    // below still goes ahead.
                    if(fee != null)
                    {
                        decimal chargeHours = 0;
                        // The day check compares the calendar dates. When it differs by one or
                        // more, the current time is moved into the next day, so 01:30 becomes
                        // 25.5.
                        if((DateTime.Now.Date - room.t_kaitai_time.Value.Date).Days >= 1)
                        {
                            // This shifts the fee object's own start and end by 24, not a copy. A
                            // window ending after midnight, such as 20 to 26, is already in
                            // next-day terms and stays as it is.
                            if(fee.i_fwf_end < 24)
                            {
                                fee.i_fwf_end += 24;
                                fee.i_fwf_start += 24;
                            }
                            nowHour += 24;
                            if(pauseHour < fee.i_fwf_start && nowHour >= fee.i_fwf_start && nowHour < fee.i_fwf_end)
                            {
                                chargeHours = nowHour - fee.i_fwf_start.Value;
                            }
                            else if(pauseHour >= fee.i_fwf_start && pauseHour < fee.i_fwf_end && nowHour >= fee.i_fwf_start && nowHour < fee.i_fwf_end)
                            {
                                // Example: window 20 to 26, opened at 21:30 the day before, now
                                // 01:00, so nowHour is 25. Both times fall inside the window, and
                                // 25 - 21.5 gives 3.5 hours.
                                chargeHours = nowHour - pauseHour;
                            }
                            else if(pauseHour >= fee.i_fwf_start && pauseHour < fee.i_fwf_end && nowHour >= fee.i_fwf_end)
                            {
                                chargeHours = fee.i_fwf_end.Value - pauseHour;
                            }
                            else if(pauseHour < fee.i_fwf_start && nowHour >= fee.i_fwf_end)
                            {
                                chargeHours = fee.i_fwf_end.Value - fee.i_fwf_start.Value;
                            }
                        }
                        else
                        {
                            if(pauseHour < fee.i_fwf_start && nowHour >= fee.i_fwf_start && nowHour < fee.i_fwf_end)
                            {
                                chargeHours = nowHour - fee.i_fwf_start.Value;
                            }
                            else if(pauseHour >= fee.i_fwf_start && pauseHour < fee.i_fwf_end && nowHour >= fee.i_fwf_start && nowHour < fee.i_fwf_end)
                            {
                                chargeHours = nowHour - pauseHour;
                            }
                            else if(pauseHour >= fee.i_fwf_start && pauseHour < fee.i_fwf_end && nowHour >= fee.i_fwf_end)
                            {
                                chargeHours = fee.i_fwf_end.Value - pauseHour;
                            }
                            else if(pauseHour < fee.i_fwf_start && nowHour >= fee.i_fwf_end)
                            {
                                chargeHours = fee.i_fwf_end.Value - fee.i_fwf_start.Value;
                            }
                            else if(fee.i_fwf_end > 24 && pauseHour + 24 >= fee.i_fwf_start && pauseHour + 24 < fee.i_fwf_end && nowHour + 24 >= fee.i_fwf_end)
                            {
                                chargeHours = fee.i_fwf_end.Value - (pauseHour + 24);
                            }
                        }
                        // Hours become seconds and are added to any existing total; 1.25 hours
                        // adds 4500. Convert.ToInt32 rounds the decimal to the nearest whole
                        // number.
                        room.i_fwf_ztsc = room.i_fwf_ztsc + Convert.ToInt32(chargeHours * 3600);
                    }
                }
                long elapsedSeconds = Convert.ToInt64(nowStamp) - Convert.ToInt64(openStamp);
                // The room is read again so that changes made since the list was loaded are not
                // overwritten. If it now has a rule, is closed, or fails the TP0AKfQNAD234KjGXeP
                // check, it is left alone.
                base_room_Info latestRoom = (base_room_Info)uKjk4nQqDOBuJCj4XHo(new RoomInfoManager(), EwpI5xQUI7xsl9WIsO1(room));
                if(latestRoom == null)
                {
                    continue;
                }
                if(latestRoom.i_jfgz_pk != 0)
                {
                    continue;
                }
                if(latestRoom.i_status == 0)
                {
                    continue;
                }
                if(!TP0AKfQNAD234KjGXeP(E5QNX7QvnCOHUx701UZ(latestRoom), E5QNX7QvnCOHUx701UZ(room)))
                {
                    continue;
                }
                latestRoom.i_ztjf = 0;
                // The difference between the two stamps is added to the reloaded room's i_ztsc.
                latestRoom.i_ztsc = latestRoom.i_ztsc + (int)elapsedSeconds;
                // The service-time total comes from the listed room, which is the one the
                // calculation above updated.
                latestRoom.i_fwf_ztsc = room.i_fwf_ztsc;
                latestRoom.i_jfgz_pk = WX3Rqm33sGREGVrXxF4(timeRule);
                L2MH5U3dPE5rqkwYSy4(latestRoom, zEFFFf3hvSFT8qyC2M5(timeRule));
                latestRoom.i_jfgz_pk_wait = 0;
                // Saving happens before the order and hardware steps, so the room keeps the new
                // rule even if no order data is found.
                AiN2H03GdXX1sPg5DyW(new RoomInfoManager(), latestRoom);
                // The order is found with the same value taken from the listed room, and it is
                // moved to the same rule as the room.
                bill_order_data orderData = (bill_order_data)Wlf0EuQg0RvWn9JTQCJ(new BillsManager(), E5QNX7QvnCOHUx701UZ(room));
                if(orderData != null)
                {
                    orderData.i_accounting_rules_pk = WX3Rqm33sGREGVrXxF4(timeRule);
                    I5tZ4e3218QpB3saHZf(orderData, zEFFFf3hvSFT8qyC2M5(timeRule));
                    q4hKx83FV8N3VgdwytV(new BillsManager(), orderData);
                }
                // Runs for every switched room, whether or not order data existed.
                new FourHardwareClass().KtLEDFourHardware(latestRoom, timeRule, 0);
            }
        }
    }
}

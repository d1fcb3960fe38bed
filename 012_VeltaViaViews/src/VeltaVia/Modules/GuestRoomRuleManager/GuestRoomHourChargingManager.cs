/*
 * Recalculates the room charge for occupied rooms on hourly stays, using the guest-room rule of
 * each room's type, and saves the new amounts to the room, the check-in record and the bill order.
 * Once a stay runs past the rule's longest time, the room switches to the full day price for the
 * current day type and its stay type is changed, so later passes skip it. Otherwise the code
 * charges the minimum-time fee plus an overtime fee in whole overtime units and a partial unit.
 * The overtime amount is written only when the leftover minutes fall in one of two windows and the
 * total has changed.
 */
using System;
using System.Collections.Generic;
using VeltaVia.Views.FrontDeskViews;

namespace VeltaVia.Modules.GuestRoomRuleManager
{
    /// <summary>
    /// 根据钟点并存计费信息
    /// </summary>
    public class GuestRoomHourChargingManager
    {
        /// <summary>
        /// 运算房间账单信息
        /// </summary>
        public static void GuestRoomBillInfo(List<RoomInforClass> allRoomModelList)
        {
            // A null or empty list is a no-op, so callers can pass the current room list without
            // checking it.
            if (allRoomModelList == null || allRoomModelList.Count == 0)
            {
                return;
            }
            //重新计费
            foreach (var item in allRoomModelList)
            {
                // Only rooms whose status is 1 are repriced.
                if (item.RoomInfoModel == null || item.RoomInfoModel.i_status != 1)
                {
                    continue;
                }
                // Only check-ins whose stay type is 1 are handled here, and the full-price branch
                // below sets it to 0, so each room leaves this path once it has switched.
                if (item.RoomCheckInfo == null || item.RoomCheckInfo.i_in_type != 1)
                {
                    continue;
                }
                // A room type with no rule key, or a key of 0, has no billing rule to apply.
                if (item.RoomTypeInfo == null || item.RoomTypeInfo.i_guest_room_rule_pk == null || item.RoomTypeInfo.i_guest_room_rule_pk == 0)
                {
                    continue;
                }
                // The rule supplies the minimum billing minutes, the longest time, the three day
                // prices and all the overtime settings used below.
                var roomRuleInfo = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.GetGuestRoomRuleModel((int)item.RoomTypeInfo.i_guest_room_rule_pk);
                if (roomRuleInfo == null)
                {
                    continue;
                }
                var dateTime = DateTime.Now;
                //钟点并存的模式开始,顺便算出时间差
                double timeLength = (dateTime - item.RoomCheckInfo.t_start_time).Value.TotalMinutes;
                // A start time later than now gives negative minutes, and the room is left
                // unchanged.
                if (timeLength < 0)
                {
                    continue;
                }
                // Before the minimum billing time has passed, the price already set at check-in
                // stands.
                if (timeLength < roomRuleInfo.i_billing_time)
                {//时间差小于最低消费时间跳过
                    continue;
                }
                // A stay past the longest time, or a rule whose minimum time equals its longest
                // time, is charged the flat day price.
                if (timeLength > roomRuleInfo.i_longest_time || roomRuleInfo.i_billing_time == roomRuleInfo.i_longest_time)
                {//时间差大于最长时间或最低消费时间等于最长时间走全价
                    decimal ddm = 0;
                    // The day type selects the price: 0 is a workday, 1 is a weekend and 2 is a
                    // holiday. Any other value leaves the price at 0.
                    switch (ElmeVia.Modules.GuestRoomMcb.GuestRoomClass.RoomType(DateTime.Now))
                    {//工作日时间
                        case 0:
                            ddm = (decimal)roomRuleInfo.f_normal_room_price;
                            break;
                        //周末时间
                        case 1:
                            ddm = (decimal)roomRuleInfo.f_weekend_room_price;
                            break;
                        //节假日时间
                        case 2:
                            ddm = (decimal)roomRuleInfo.f_holidays_room_price;
                            break;
                    }
                    // Changing the stay type to 0 makes the check at the top of the loop skip this
                    // room on later calls.
                    item.RoomCheckInfo.i_in_type = 0;//入住类型
                    item.RoomCheckInfo.f_dd_money = ddm;
                    item.RoomInfoModel.f_guest_room_money = ddm;
                    // The order total is rebuilt as the sum of its five parts, so it includes the
                    // new room charge.
                    item.RoomInfoModel.f_dd_money = item.RoomInfoModel.f_sp_money + item.RoomInfoModel.f_fwf_money + item.RoomInfoModel.f_room_money + item.RoomInfoModel.f_kt_room_money + item.RoomInfoModel.f_guest_room_money;
                    // The matching bill order is updated only if one exists for the order number.
                    // The room and check-in records are saved either way.
                    var billInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(item.RoomInfoModel.v_dd_no);
                    if (billInfo != null)
                    {
                        billInfo.f_money = item.RoomInfoModel.f_dd_money;
                        billInfo.f_guest_room_money = item.RoomInfoModel.f_guest_room_money;
                        GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(billInfo);
                    }
                    GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.UpdateGuestRoomInfo(item.RoomCheckInfo);
                    GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(item.RoomInfoModel);
                    continue;
                }
                //可以加收的钱数
                decimal yunSuanMoney = 0;
                //超出时间每分钟单价
                var unitPrice = roomRuleInfo.f_exceed_minute_price.Value / roomRuleInfo.i_exceed_minute_time.Value;
                //低消时间的费用
                var minMoney = ((decimal)roomRuleInfo.i_billing_time.Value / 60) * item.RoomCheckInfo.f_dd_money.Value;
                //超出时间分钟数
                var chaochu = (DateTime.Now - item.RoomCheckInfo.t_end_time).Value.TotalMinutes;
                // Minutes past the planned end time. Before the end time, no overtime is charged.
                if (chaochu < 0)
                {
                    continue;
                }
                // Overtime up to and including the free minutes is not charged.
                if (chaochu <= roomRuleInfo.i_exceed_minute_free_time)
                {
                    continue;
                }
                // Divides the overtime into units of the rule's overtime length. Example: 70
                // minutes with 30-minute units gives 2.33, so 2 full units are charged at the unit
                // price.
                var chaochu2 = chaochu / (double)roomRuleInfo.i_exceed_minute_time;
                if (Math.Floor(chaochu2) > 0)
                {
                    yunSuanMoney = (decimal)Math.Floor(chaochu2) * roomRuleInfo.f_exceed_minute_price.Value;
                }
                // Nothing is written when the overtime is an exact number of units, because all
                // updates happen in the leftover-minute branches below.
                if (chaochu2 > Math.Floor(chaochu2))
                {
                    chaochu -= Math.Floor(chaochu2) * (double)roomRuleInfo.i_exceed_minute_time;
                    // Leftover minutes in the first window are charged as if the full window end
                    // had passed. Example: a unit price of 15 over 30 minutes is 0.5 per minute.
                    // With a window of 0 to 15 and 10 leftover minutes, the charge is 2 × 15 + 0.5
                    // × 15 = 37.5.
                    if (chaochu > roomRuleInfo.i_exceed_minute_start_time && chaochu <= roomRuleInfo.i_exceed_minute_end_time)
                    {
                        yunSuanMoney += unitPrice * roomRuleInfo.i_exceed_minute_end_time.Value;
                        // The minimum-time fee is the minimum billing hours times the stay's
                        // price, for example 120 minutes at 60 gives 120, so the new room charge
                        // is 157.5.
                        var newMoney = yunSuanMoney + minMoney;
                        // Saving only when the amount differs avoids rewriting the bill on every
                        // pass with the same result.
                        if (newMoney != item.RoomInfoModel.f_guest_room_money)
                        {
                            item.RoomInfoModel.f_guest_room_money = newMoney;
                            item.RoomInfoModel.f_dd_money = item.RoomInfoModel.f_sp_money + item.RoomInfoModel.f_fwf_money + item.RoomInfoModel.f_room_money + item.RoomInfoModel.f_kt_room_money + item.RoomInfoModel.f_guest_room_money;
                            var billInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(item.RoomInfoModel.v_dd_no);
                            if (billInfo != null)
                            {
                                billInfo.f_money = item.RoomInfoModel.f_dd_money;
                                billInfo.f_guest_room_money = item.RoomInfoModel.f_guest_room_money;
                                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(billInfo);
                            }
                            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(item.RoomInfoModel);
                        }
                    }
                    else if (chaochu > roomRuleInfo.i_exceed_minute_starts_time && chaochu <= roomRuleInfo.i_exceed_minute_ends_time)
                    {
                        // The second window works like the first, charging per minute up to its
                        // own end value.
                        yunSuanMoney += unitPrice * roomRuleInfo.i_exceed_minute_ends_time.Value;
                        var newMoney = yunSuanMoney + minMoney;
                        if (newMoney != item.RoomInfoModel.f_guest_room_money)
                        {
                            item.RoomInfoModel.f_guest_room_money = newMoney;
                            item.RoomInfoModel.f_dd_money = item.RoomInfoModel.f_sp_money + item.RoomInfoModel.f_fwf_money + item.RoomInfoModel.f_room_money + item.RoomInfoModel.f_kt_room_money + item.RoomInfoModel.f_guest_room_money;
                            var billInfo = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(item.RoomInfoModel.v_dd_no);
                            if (billInfo != null)
                            {
                                billInfo.f_money = item.RoomInfoModel.f_dd_money;
                                billInfo.f_guest_room_money = item.RoomInfoModel.f_guest_room_money;
                                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(billInfo);
                            }
                            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(item.RoomInfoModel);
                        }
                    }
                }
            }
        }
    }
}

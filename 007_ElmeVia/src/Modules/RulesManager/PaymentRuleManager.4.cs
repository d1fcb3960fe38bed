/*
 * Works out the room fee, service fee and order total for a hand record from its elapsed time and
 * its time rule, then writes them back. CalculateHandPayMoney derives billable seconds and picks a
 * room-fee method by rule type. It caps the result, adds stored extra-charge records and sums the
 * total. It saves only if the stored hand and order are still in an open state.
 * GetRoomMoneyByHours bills whole hours at the hourly rate and passes leftover minutes to
 * GetExceedMinutesMoney.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;

namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 付款规则管理器
    /// </summary>
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 计算手牌的房费、服务费及订单金额并保存。
        /// </summary>
        private void CalculateHandPayMoney(base_hand_info hand_info, base_time_rules timeRules)
        {
            if (hand_info == null || timeRules == null || !hand_info.t_deal_time.HasValue)
            {
                return;
            }

            decimal room_money = 0;
            decimal fwf_money = 0;
            string now_stamp = GetTimeStamp(DateTime.Now);
            string deal_stamp = GetTimeStamp(hand_info.t_deal_time.Value);
            // Billable time is the gap between the two stamps, read as integers, less i_ztsc;
            // stamps 1000 and 4600 with i_ztsc 600 give 3000.
            long seconds = Convert.ToInt64(now_stamp) - Convert.ToInt64(deal_stamp) - hand_info.i_ztsc.Value;

            // Without a rule key, and for an i_jfgz_type outside 0–4, room and service fees stay
            // 0.
            if (hand_info.i_jfgz_pk > 0)
            {
                switch (timeRules.i_jfgz_type)
                {
                    case 0:
                        room_money = GetRoomMoneyByHours(seconds, timeRules);
                        break;
                    case 1:
                        room_money = GetRoomMoneyForRuleType1(seconds, timeRules);
                        break;
                    case 2:
                        room_money = GetRoomMoneyForRuleType2(seconds, timeRules, hand_info.t_deal_time.Value);
                        break;
                    case 3:
                        room_money = GetRoomMoneyForRuleType3(seconds, timeRules, hand_info.t_deal_time.Value);
                        break;
                    case 4:
                        room_money = GetRoomMoneyForRuleType4(seconds, timeRules);
                        break;
                }

                if (timeRules.i_xs_fwf == 1)
                {
                    fwf_money = GetFwfPayMoney(hand_info.t_deal_time.Value, hand_info.i_fwf_ztsc.Value, timeRules);
                }
            }

            // With i_fyfd set to 1, f_fyfd_money caps the computed room fee before extra charges
            // are added.
            if (timeRules.i_fyfd == 1 && room_money > timeRules.f_fyfd_money)
            {
                room_money = timeRules.f_fyfd_money.Value;
            }

            hand_info.f_room_money = room_money;
            hand_info.i_jfsc = (int)seconds;
            hand_info.f_fwf_money = fwf_money;

            // Each extra record for the order adds its f_bj_money to the room fee and its
            // f_fwf_money to the service fee, on top of the computed values.
            var billsManager = new BillsManager();
            List<bill_data_room_money> bdrm_list = billsManager.getAllfjfyModelList(hand_info.c_order_no);
            if (bdrm_list != null && bdrm_list.Count > 0)
            {
                foreach (var bdrm in bdrm_list)
                {
                    hand_info.f_room_money = hand_info.f_room_money + bdrm.f_bj_money;
                    hand_info.f_fwf_money = hand_info.f_fwf_money + bdrm.f_fwf_money;
                }
            }

            // The order total is room fee plus f_sp_money plus service fee, all after the extra
            // records.
            hand_info.f_dd_money = hand_info.f_room_money + hand_info.f_sp_money + hand_info.f_fwf_money;

            var handInfoManager = new HandInfoManager();
            // The hand is read again from storage, and nothing is saved unless that copy still has
            // i_ztjf 0 and i_status 1.
            base_hand_info current_hand = handInfoManager.getHandInfoById(hand_info.i_pk);
            if (current_hand == null || current_hand.i_ztjf != 0 || current_hand.i_status != 1)
            {
                return;
            }
            // A stored hand whose non-empty order number differs from this one is left unchanged.
            if (current_hand.c_order_no != "" && current_hand.c_order_no != hand_info.c_order_no)
            {
                return;
            }

            handInfoManager.updateHandRoomMoney(hand_info.i_pk, hand_info.f_room_money.Value, hand_info.f_dd_money.Value, hand_info.i_jfsc.Value, hand_info.f_fwf_money.Value);

            bill_order_data order_data = billsManager.getOrderDataByOrderNo(hand_info.c_order_no);
            if (order_data == null)
            {
                return;
            }
            // The order row is updated only while its i_status is 0 or 1; the hand row has already
            // been saved by then.
            if (order_data.i_status != 0 && order_data.i_status != 1)
            {
                return;
            }

            order_data.f_room_money = hand_info.f_room_money;
            order_data.f_items_money = hand_info.f_sp_money;
            order_data.f_money = hand_info.f_dd_money;
            order_data.i_jfsc = hand_info.i_jfsc;
            order_data.f_fwf_money = hand_info.f_fwf_money;
            billsManager.updateOrderData(order_data);
        }

        /// <summary>
        /// 按小时计算房费。
        /// </summary>
        private decimal GetRoomMoneyByHours(long seconds, base_time_rules timeRules)
        {
            if (timeRules == null)
            {
                return 0;
            }

            decimal room_money = 0;
            // Below i_ktfz minutes a flat f_ktfz_money is charged; with i_ktfz 15, 600 seconds is
            // 10 minutes and gets the flat fee.
            if (timeRules.i_ktfz > 0 && seconds / 60 < timeRules.i_ktfz)
            {
                room_money = timeRules.f_ktfz_money.Value;
                return Math.Round(room_money, 2);
            }

            // Seconds become fractional hours through a double formatted as a string and then
            // parsed as a decimal.
            decimal hours = Convert.ToDecimal(string.Format("{0}", seconds * 1d / 3600d));
            int minutes = 0;
            // For 5400 seconds, hours is 1.5, so one hour is billed at f_mxs_money and 30 minutes
            // go to GetExceedMinutesMoney. Exactly 1 hour takes the else branch and bills 60
            // minutes there.
            if (hours > 1)
            {
                room_money = room_money + (int)hours * timeRules.f_mxs_money.Value;
                minutes = (int)((hours - (int)hours) * 60);
            }
            else
            {
                minutes = (int)(hours * 60);
            }

            if (minutes > 0)
            {
                room_money = room_money + GetExceedMinutesMoney(minutes, timeRules);
            }
            return Math.Round(room_money, 2);
        }

        /// <summary>
        /// 计算超出整小时部分的分钟费用。
        /// </summary>
        private decimal GetExceedMinutesMoney(int minutes, base_time_rules timeRules)
        {
            if (timeRules == null)
            {
                return 0;
            }

            List<base_time_rules_exceed_billing> exceed_list = new TimeRulesManager().getCcjfModelList(timeRules.i_pk, 0, 0);
            if (exceed_list == null || exceed_list.Count == 0)
            {
                return 0;
            }

            decimal money = 0;
            // Only the first overtime record for the rule is used.
            base_time_rules_exceed_billing exceed = exceed_list[0];
            switch (exceed.i_cc_lx)
            {
                case 0:
                    // Type 0 bills minutes pro rata; an hourly rate of 60 for 30 minutes gives 30.
                    money = timeRules.f_mxs_money.Value / 60 * minutes;
                    break;
                case 1:
                    // Type 1 bills i_fzjf minutes' worth for minutes in the range (start, end],
                    // and a full hour past end. At or below start it bills nothing; with start 10,
                    // end 30 and i_fzjf 30, 20 minutes cost half an hour.
                    if (minutes > exceed.i_ccfz_start && minutes <= exceed.i_ccfz_end)
                    {
                        money = timeRules.f_mxs_money.Value / 60 * exceed.i_fzjf.Value;
                    }
                    else if (minutes > exceed.i_ccfz_end)
                    {
                        money = timeRules.f_mxs_money.Value;
                    }
                    break;
            }
            return money;
        }
    }
}

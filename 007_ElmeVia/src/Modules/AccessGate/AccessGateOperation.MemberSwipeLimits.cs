/*
 * Static helpers that decide whether a member's card swipe at the gate is allowed, using the
 * member record (mem_data) and its type settings (mem_type). One method classifies the current
 * time of day against up to three configured windows. Others pick a limit amount or check daily
 * and per-period swipe counts and daily spending. Usage counts and amounts come from
 * MemberProfileManager.Instance for the member's card number. The methods share no state and can
 * be called in any order.
 */
using System;
using GarviTro;
using QuaviNex;
using IxdaVio;
using GarviTro.BLL.MemberManagement;

namespace ElmeVia.Modules.AccessGate
{
    /// <summary>
    /// 闸机管理
    /// </summary> 
    public partial class AccessGateOperation
    {
        #region 出入时间限制 swipingCardLimitType
        /// <summary>
        /// 出入时间限制
        /// </summary> 
        /// <param name="lxModel"></param>
        /// <returns></returns> 
        public static int swipingCardLimitType(mem_type lxModel)
        {
            // Result codes: 0 means no time restriction, 1 to 3 name the enabled window that
            // contains the current time, and 4 means restricted but outside every enabled window.
            int lxType = 0;
            //休闲类型为空  刷卡无限制
            if (lxModel == null)
            {
                return 0;
            }

            if (lxModel.i_xzfs == 0)
            {
                return 0;
            }

            if (lxModel.i_xzlx == 0)
            {
                return 0;
            }

            // Formatting to "HH:mm:ss" and parsing back gives today's date with only the time of
            // day, so all the comparisons below ignore the calendar date.
            DateTime now_second = DateTime.Parse(DateTime.Now.ToString("HH:mm:ss"));

            //休闲类型有效期
            DateTime startTime = lxModel.t_start_time.Value;//有效期起
            // t_start_time and t_end_time must have values, since reading Value on an empty
            // nullable throws before any window is checked.
            DateTime s_second = DateTime.Parse(startTime.ToString("HH:mm:ss"));
            DateTime endTime = lxModel.t_end_time.Value;//有效期止
            DateTime e_second = DateTime.Parse(endTime.ToString("HH:mm:ss"));

            lxType = 4;

            // Windows are tested in order 1, 2, 3 and a later match overwrites an earlier one.
            // With window 1 at 08:00-12:00, window 3 at 10:00-14:00 and now 11:00, the result is
            // 3.
            if (lxModel.i_time1 == 1)
            {
                DateTime time1_start = lxModel.t_time1_start.Value;
                s_second = DateTime.Parse(time1_start.ToString("HH:mm:ss"));
                DateTime time1_end = lxModel.t_time1_end.Value;
                e_second = DateTime.Parse(time1_end.ToString("HH:mm:ss"));

                // Both bounds are inclusive. A window whose end is earlier than its start, such as
                // 22:00-02:00, matches no time.
                if (s_second <= now_second && now_second <= e_second)
                {
                    lxType = 1;
                }
            }

            if (lxModel.i_time2 == 1)
            {
                DateTime time2_start = lxModel.t_time2_start.Value;
                s_second = DateTime.Parse(time2_start.ToString("HH:mm:ss"));
                DateTime time2_end = lxModel.t_time2_end.Value;
                e_second = DateTime.Parse(time2_end.ToString("HH:mm:ss"));

                if (s_second <= now_second && now_second <= e_second)
                {
                    lxType = 2;
                }
            }

            if (lxModel.i_time3 == 1)
            {
                DateTime time3_start = lxModel.t_time3_start.Value;
                s_second = DateTime.Parse(time3_start.ToString("HH:mm:ss"));
                DateTime time3_end = lxModel.t_time3_end.Value;
                e_second = DateTime.Parse(time3_end.ToString("HH:mm:ss"));

                if (s_second <= now_second && now_second <= e_second)
                {
                    lxType = 3;
                }
            }

            return lxType;
        }
        #endregion  

        #region 检测会员消费卡刷卡 detectMemberSlotCardPayment 
        /// <summary>
        /// 检测会员消费刷卡
        /// return true 会员刷卡符合次数要求
        /// return false 会员刷卡超出次数限制
        /// </summary>
        /// <param name="zlModel"></param>
        /// <returns></returns>
        public static bool detectMemberSlotCardPayment(mem_data zlModel, mem_type lxModel)
        {
            bool consume;
            int mem_use_count;
            int mem_time_count;

            // A missing member or type denies the swipe, while both count limits at 0 mean
            // unlimited. Only limits above 0 are enforced.
            if (zlModel == null)
            {
                return false;
            }

            if (lxModel == null)
            {
                return false;
            }

            //未设置次数限制
            if (lxModel.i_day_counts == 0 && lxModel.i_time_counts == 0)
            {
                return true;
            }

            consume = true;

            #region 校验会员当天使用次数
            if (lxModel.i_day_counts > 0)
            {
                mem_time_count = MemberProfileManager.Instance.getSlotCardCountsOfCurrentDay(zlModel.v_card_no, DateTime.Now); //计算今天使用次数

                // The limit is reached, not just passed. With i_day_counts 3 and three swipes
                // today, 3 >= 3 denies the fourth.
                if (mem_time_count >= lxModel.i_day_counts)
                {
                    consume = false;
                }
            }
            #endregion

            #region 有效期内使用次数限制
            // The period query runs only if the daily check passed. It counts swipes between the
            // type's start and end times, so both must have values.
            if (consume && lxModel.i_time_counts > 0)
            {
                mem_use_count = MemberProfileManager.Instance.getSlotCardCountsOfDate(zlModel.v_card_no, lxModel.t_start_time.Value, lxModel.t_end_time.Value); //计算有效期内使用次数

                if (mem_use_count >= lxModel.i_time_counts)
                {
                    consume = false;
                }
            }
            #endregion

            return consume;
        }
        #endregion

        #region 检测会员是否允许欠款 checkQianKuanMoney
        /// <summary>
        /// Takes an object and casts it, so any non-null argument that is not a mem_data throws an
        /// InvalidCastException.
        /// </summary>
        private static bool checkQianKuanMoney(object zlModel)
        {
            if (zlModel == null)
            {
                return false;
            }

            mem_data member = (mem_data)zlModel;
            if (member.i_qiankuan != 1)
            {
                return false;
            }

            // Debt is allowed only while current debt is strictly below the maximum. With a
            // maximum of 100, a current debt of 50 passes and a current debt of 100 fails.
            return member.f_current_qk_money < member.f_max_qk_money;
        }
        #endregion
         
        #region 获取刷卡限额的消费金额 getShuaKaLimitMoney
        /**
         * 设置类型lxModel的不能为空
         * */
        public static decimal getShuaKaLimitMoney(mem_type lxModel, decimal xfMoney)
        {
            decimal newConsumeMoney; //
            if (lxModel == null)
            {
                return decimal.Zero;
            }
            // A missing i_sk_type counts as 0, and both 0 and any value other than 1 or 2 give
            // zero.
            int limitType = lxModel.i_sk_type ?? 0; //获取刷卡限额的类型
            if (limitType == 0)
            {
                newConsumeMoney = (decimal)0.00;
            }
            else if (limitType == 1)
            {
                newConsumeMoney = lxModel.f_money.Value;
            }
            else if (limitType == 2)
            {
                // f_sk_rate is a percentage of the spend. A spend of 200 with a rate of 15 gives
                // 200 * 0.15 = 30.
                newConsumeMoney = xfMoney * (lxModel.f_sk_rate.Value / 100);
            }
            else
            {
                newConsumeMoney = decimal.Zero;
            }
            return newConsumeMoney;
        }
        #endregion

        #region 获取休闲类型上的限额值 getLimitConsumeMoney
        /**
         * limitType = 1 表示休闲类型
         * limitType = 2 表示关联更衣柜休闲类型
         * */
        public static decimal getLimitConsumeMoney(int limitType, mem_type lxModel)
        {
            decimal consumeMoney;

            // limitType 1 to 3 selects f_time1_value to f_time3_value. The null check sits inside
            // each branch, so any other limitType returns zero without looking at lxModel.
            if (limitType == 1)
            {
                if (lxModel == null)
                {
                    return decimal.Zero;
                }

                consumeMoney = lxModel.f_time1_value.Value;
            }
            else if (limitType == 2)
            {
                if (lxModel == null)
                {
                    return decimal.Zero;
                }

                consumeMoney = lxModel.f_time2_value.Value;
            }
            else if (limitType == 3)
            {
                if (lxModel == null)
                {
                    return decimal.Zero;
                }

                consumeMoney = lxModel.f_time3_value.Value;
            }
            else
            {
                consumeMoney = default(decimal);
            }

            return consumeMoney;

        }
        #endregion

        #region 检测会员消费卡刷卡限额 detectMemberSlotCardLimitMoney
        /// <summary>
        /// true 会员刷卡未超出当天限额
        /// false 会员刷卡超出当天限额
        /// </summary>
        /// <param name="zlModel"></param>
        /// <returns></returns>
        public static bool detectMemberSlotCardLimitMoney(mem_data zlModel, mem_type lxModel, decimal payMoney)
        {
            bool consume;
            if (zlModel == null)
            {
                return false;
            }
            if (lxModel == null)
            {
                return false;
            }
            // This shortcut tests i_time_counts, not a money field. If f_day_money is 0 but
            // i_time_counts is not, the day's total is still fetched, yet the check below cannot
            // fail.
            if (lxModel.f_day_money == 0 && lxModel.i_time_counts == 0)
            {
                return true;
            }
            consume = true;
            #region 限额检测
            decimal mem_day_xf_money = MemberProfileManager.Instance.getSlotCardMoneyOfCurrentDay(zlModel.v_card_no, DateTime.Now); //计算一天的总金额
            // A payment that brings the day's total exactly to the limit is allowed. With a limit
            // of 500 and 420 spent, paying 80 passes (500) and paying 100 fails (520).
            if (lxModel.f_day_money > 0 && (mem_day_xf_money + payMoney) > lxModel.f_day_money)
            {
                consume = false;
            }
            #endregion

            return consume;
        }
        #endregion
    }
}

/*
 * Computes a fee, to two decimals, for a duration given in seconds under a base_time_rules record.
 * CalculateFee is the entry point. A duration under the free-minute limit gets a fixed amount. A
 * duration at or below the base hours goes to CalculateDefaultModeFee. Longer durations are
 * charged per base period, and leftover minutes are priced by CalculateExceedFee. Both helpers
 * load the rule's exceed-billing entries through TimeRulesManager on every call and return
 * unrounded amounts, so CalculateFee does all the rounding.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager //收费规则管理
    {
        #region 收费运算方法
        /// <summary>
        /// 收费运算方法
        /// </summary>
        /// <param name="seconds">计费秒数</param>
        /// <param name="rules">收费规则</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateFee(long seconds, base_time_rules rules)
        {
            // A null rule gives a zero fee instead of an exception.
            if (rules == null)
            {
                return decimal.Zero;
            }

            decimal money = default(decimal);

            // 免费时长内按免费时段金额收费
            if (rules.i_ktfz > 0 && seconds / 60L < rules.i_ktfz)
            {
                // seconds / 60L is integer division, so 179 seconds counts as 2 minutes; with
                // i_ktfz 3 that falls in the free window. f_ktfz_money must have a value here, or
                // .Value throws.
                money = rules.f_ktfz_money.Value;
                return Math.Round(money, 2);
            }

            // Holds the minutes left over beyond the charged base periods; when it stays 0, no
            // exceed fee is added.
            int overMinutes = 0;
            decimal hours = Convert.ToDecimal(string.Format("", seconds * 1d / 3600d));

            // 未超过基础时长按默认模式计费
            if (!(hours > rules.i_bd_xs))
            {
                // A duration equal to the base hours also lands here. This mode returns zero when
                // the rule has no exceed-billing entries.
                money = CalculateDefaultModeFee(rules, hours, rules.i_bd_xs.Value);
                return Math.Round(money, 2);
            }

            decimal periods = 0.0m;
            // With i_bd_djjf 0, one base period is charged once and everything past the base hours
            // becomes overtime minutes. For example, a 2-hour base at 10 with 3.5 hours gives
            // money 10 and overMinutes 90.
            if (rules.i_bd_djjf == 0)
            {
                money = rules.f_bd_xs_money.Value;
                overMinutes = Convert.ToInt32((hours - Convert.ToDecimal(rules.i_bd_xs.Value)) * 60m);
            }
            else
            {
                // This guards the division: with no positive base hours, periods stays 0, so money
                // and remainder are 0.
                if (rules.i_bd_xs.Value > 0)
                {
                    periods = hours / Convert.ToDecimal(rules.i_bd_xs.Value);
                }
                // decimal.ToInt32 drops the fractional part, so whole periods are cut off
                // rather than rounded. For
                // example, 4.5 hours on a 2-hour base at 10 gives periods 2.25, two periods and
                // money 20.
                money = Convert.ToDecimal(decimal.ToInt32(periods)) * rules.f_bd_xs_money.Value;

                // Continuing the 4.5-hour example, the remainder is 0.25, and 0.25 × 2 × 60 gives
                // 30 overMinutes.
                decimal remainder = periods - Convert.ToDecimal(decimal.ToInt32(periods));
                overMinutes = Convert.ToInt32(remainder * Convert.ToDecimal(rules.i_bd_xs.Value) * 60m);

                // 剩余时长达到进位时长按一个周期收费
                if (rules.i_bd_djxs > 0 && overMinutes >= rules.i_bd_djxs * 60)
                {
                    // When the leftover reaches the carry threshold (i_bd_djxs hours), a whole
                    // extra period is charged and the minutes are cleared, so no exceed fee
                    // follows.
                    money += rules.f_bd_xs_money.Value;
                    overMinutes = 0;
                }
            }

            if (overMinutes > 0)
            {
                // The leftover minutes are priced by the first exceed-billing entry only.
                money += CalculateExceedFee(overMinutes, rules, rules.i_bd_xs.Value);
            }
            // This is the only rounding step; helper results reach it unrounded.
            return Math.Round(money, 2);
        }

        /// <summary>
        /// 收费规则默认模式算法 
        /// </summary>
        /// <param name="rules">收费规则</param>
        /// <param name="hours">计费小时数</param>
        /// <param name="baseHours">基础时长(小时)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateDefaultModeFee(base_time_rules rules, decimal hours, int baseHours)
        {
            if (rules == null)
            {
                return decimal.Zero;
            }

            // Reloads the exceed entries for rules.pk on each call.
            List<base_time_rules_exceed_billing> exceedList = new TimeRulesManager().getCcjfModelList(rules.pk, 1, 0);
            if (exceedList == null || exceedList.Count == 0)
            {
                return decimal.Zero;
            }

            // The base price is the result when every entry is skipped.
            decimal money = rules.f_bd_xs_money.Value;
            foreach (base_time_rules_exceed_billing item in exceedList)
            {
                if (item.i_bc_cc_lx == 0)
                {
                    continue;
                }
                if (!item.i_cc_lx.HasValue)
                {
                    continue;
                }

                // Each applicable entry overwrites money rather than adding to it, so the last
                // applicable entry in list order decides the fee.
                int billingType = item.i_cc_lx.GetValueOrDefault();
                if (billingType == 0)
                {
                    money = rules.f_bd_xs_money.Value;
                }
                else if (billingType == 1)
                {
                    // Whole hours are charged at the per-hour price. For example, 1.5 hours at 6
                    // gives 6 and leaves 30 minutes.
                    money = Convert.ToDecimal(decimal.ToInt32(hours)) * item.f_cc_mxs_money.Value;
                    // These are the minutes past the truncated whole hours. The per-minute window
                    // only counts minutes strictly above its start and at or below its end.
                    int minutes = Convert.ToInt32((hours - Convert.ToDecimal(decimal.ToInt32(hours))) * 60m);

                    // With a window of 0 to 30 and i_fzjf 30, 30 minutes adds 6 / 60 × 30 = 3,
                    // giving 9. At 45 minutes, above the end, the full hourly price is added
                    // instead, giving 12.
                    if (minutes > item.i_ccfz_start && minutes <= item.i_ccfz_end)
                    {
                        money += item.f_cc_mxs_money.Value / 60m * Convert.ToDecimal(item.i_fzjf.Value);
                        // Coming from CalculateFee, hours never exceed the base hours. The test
                        // therefore holds within the last hour before the base, and there the
                        // charge becomes the base price.
                        if (Convert.ToDecimal(baseHours) - hours < decimal.One && item.i_fzjf == 60)
                        {
                            money = rules.f_bd_xs_money.Value;
                        }
                    }
                    else if (minutes > item.i_ccfz_end)
                    {
                        money += item.f_cc_mxs_money.Value;
                        // This is the same base-price replacement as above, but without the i_fzjf
                        // 60 condition.
                        if (Convert.ToDecimal(baseHours) - hours < decimal.One)
                        {
                            money = rules.f_bd_xs_money.Value;
                        }
                    }
                }
            }
            return money;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 辅助方法:超出时长计费
        /// </summary>
        /// <param name="minutes">超出分钟数</param>
        /// <param name="rules">收费规则</param>
        /// <param name="baseHours">基础时长(小时)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private decimal CalculateExceedFee(int minutes, base_time_rules rules, int baseHours)
        {
            if (rules == null)
            {
                return decimal.Zero;
            }

            List<base_time_rules_exceed_billing> exceedList = new TimeRulesManager().getCcjfModelList(rules.pk, 1, 0);
            if (exceedList == null || exceedList.Count == 0)
            {
                return decimal.Zero;
            }

            decimal money = default(decimal);
            base_time_rules_exceed_billing firstRule = exceedList[0];
            // An untyped first entry yields a zero fee.
            if (!firstRule.i_cc_lx.HasValue)
            {
                return money;
            }

            switch (firstRule.i_cc_lx.GetValueOrDefault())
            {
                case 0:
                    {
                        // 按分钟折算基础价格
                        if (rules.i_bd_xs.Value <= 0)
                        {
                            // Non-positive base hours return zero before the per-minute division.
                            return money;
                        }
                        // The base price is spread per minute. For example, a 2-hour base at 12
                        // with 30 minutes gives 12 / 120 × 30 = 3.
                        money = rules.f_bd_xs_money.Value / Convert.ToDecimal(rules.i_bd_xs.Value * 60) * Convert.ToDecimal(minutes);
                        break;
                    }
                case 1:
                    {
                        // 按小时及分钟时段收费
                        decimal hours = Convert.ToDecimal(string.Format("", minutes * 1d / 60d));
                        // This splits the overtime minutes into whole hours and leftover minutes,
                        // the same way the default mode splits the duration.
                        money = Convert.ToDecimal(decimal.ToInt32(hours)) * firstRule.f_cc_mxs_money.Value;
                        minutes = Convert.ToInt32((hours - Convert.ToDecimal(decimal.ToInt32(hours))) * 60m);

                        if (minutes > firstRule.i_ccfz_start && minutes <= firstRule.i_ccfz_end)
                        {
                            money += firstRule.f_cc_mxs_money.Value / 60m * Convert.ToDecimal(firstRule.i_fzjf.Value);
                            // Here hours is the overtime, so the replacement compares overtime
                            // with the base hours, and it applies only when i_bd_djjf is 1.
                            if (rules.i_bd_djjf == 1 && Convert.ToDecimal(baseHours) - hours < decimal.One && firstRule.i_fzjf == 60)
                            {
                                money = rules.f_bd_xs_money.Value;
                            }
                        }
                        else if (minutes > firstRule.i_ccfz_end)
                        {
                            money += firstRule.f_cc_mxs_money.Value;
                            if (rules.i_bd_djjf == 1 && Convert.ToDecimal(baseHours) - hours < decimal.One)
                            {
                                money = rules.f_bd_xs_money.Value;
                            }
                        }
                        break;
                    }
                case 2:
                    {
                        // 按基础价格收费
                        money = rules.f_bd_xs_money.Value;
                        // This is a flat base price, whatever the number of minutes.
                        break;
                    }
            }
            // Any other type value leaves the fee at zero.
            return money;
        }
        #endregion -
    }
}

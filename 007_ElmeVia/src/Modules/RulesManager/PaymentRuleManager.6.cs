/*
 * Computes parking or usage fees from a time rule. RegularPlat returns the starting price for
 * short stays and otherwise picks a calculation by the rule's i_fsdjf_type. RegularPlat4 prices
 * time segments: it turns the start time and the current clock time into decimal hours, adds the
 * full price of each segment it matches, and keeps one partly used segment. calculateMantissa then
 * prices that last segment using the rule's first exceed-billing record. Each path returns an
 * amount rounded to two decimals, and a null rule gives 0.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;


namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 收费规则管理
    /// </summary>
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 收费方式匹配(时间分段)
        /// </summary>
        /// <param name="e">计费时长(秒)</param>
        /// <param name="o">收费规则</param>
        /// <param name="s">计费开始时间</param>
        /// <returns>收费金额</returns>
        private decimal RegularPlat4(long e, base_time_rules o, DateTime s)
        {
            decimal x = 0;

            if (o == null) { return 0; }
            // A stay shorter than i_ktfz whole minutes costs only the starting price, so segments
            // are never looked up.
            if (o.i_ktfz > 0 && e / 60 < o.i_ktfz)
            {
                x = o.f_ktfz_money.Value;
                return Math.Round(x, 2);
            }

            List<base_time_rules_session> list = ((TimeRulesManager)BaseManager).getCCModelList(o, 0);
            if (list == null || list.Count == 0)
            {
                return 0;
            }

            // The Ticks of a DateTime give a TimeSpan whose Hours and Minutes are the time of day,
            // so 22:30 becomes n1 = 22.50.
            var ts1 = new TimeSpan(s.Ticks);
            var n1 = Convert.ToDecimal(((ts1.Hours + (ts1.Minutes / 60.0))).ToString("#0.00"));
            var ts2 = new TimeSpan(DateTime.Now.Ticks);
            decimal n2 = 0;
            // Days counts whole days since the DateTime epoch, so a later day adds 24 to the end
            // hour: a 22:30 start billed at 01:15 next day gives n2 = 25.25.
            if (ts2.Days - ts1.Days < 1)
            {
                n2 = Convert.ToDecimal(((ts2.Hours + (ts2.Minutes / 60.0))).ToString("#0.00"));
            }
            else
            {
                n2 = Convert.ToDecimal(((ts2.Hours + (ts2.Minutes / 60.0))).ToString("#0.00")) + 24;
            }

            // Both segment lists come from the start and end hours, and pricing needs a non-empty
            // first list.
            List<base_time_rules_session> list_xz = getStartSessionList(list, n1, n2);
            List<base_time_rules_session> list_yes = getEndSessionList(list, n1, n2);
            if (list_xz == null || list_xz.Count <= 0 || list_yes == null)
            {
                return Math.Round(x, 2);
            }

            base_time_rules_session sModel = null;
            foreach (var session in list_xz)
            {
                // With one start-side segment and no end-side ones, that segment is charged in
                // full.
                if (list_xz.Count == 1 && list_yes.Count == 0)
                {
                    x += session.f_xsd_money.Value;
                    continue;
                }
                // A segment starting after the start hour is charged in full if it ends by n2, and
                // is otherwise kept for tail pricing.
                if (session.i_start > n1)
                {
                    if (session.i_end <= n2)
                    {
                        x += session.f_xsd_money.Value;
                    }
                    else
                    {
                        sModel = session;
                    }
                    continue;
                }
                if (session.i_start <= n1 && session.i_end >= n1)
                {
                    x += session.f_xsd_money.Value;
                }
            }

            foreach (var session in list_yes)
            {
                // n2 goes back to a same-day clock hour, so 25.25 becomes 1.25. It is then at most
                // 24 and is never lowered again.
                if (n2 >= 24) { n2 -= 24; }
                if (n2 > session.i_end)
                {
                    x += session.f_xsd_money.Value;
                }
                else
                {
                    // If several segments are unfinished, the last one set here or in the first
                    // loop is the one priced as the tail.
                    sModel = session;
                }
            }

            //计算尾数金额
            if (sModel != null)
            {
                // n2 is still above 24 here if the end-side list was empty.
                x += calculateMantissa(sModel, o, n2);
            }

            return Math.Round(x, 2);

        }

        /// <summary>
        /// 计费尾数
        /// </summary>
        /// <param name="mode">最后的时段</param>
        /// <param name="o">收费规则</param>
        /// <param name="s">结束时间(小时)</param>
        /// <returns></returns>
        private decimal calculateMantissa(base_time_rules_session mode, base_time_rules o, decimal s)
        {
            decimal money = 0;
            if (o == null || mode == null) { return 0; }

            List<base_time_rules_exceed_billing> exceedBillings = ((TimeRulesManager)BaseManager).getCcjfModelList(o, 2, 0);
            if (exceedBillings == null || exceedBillings.Count == 0)
            {
                return 0;
            }

            //结束时间与时段开始时间相差的分钟数
            int minutes = (int)((s - mode.i_start) * 60).Value;
            base_time_rules_exceed_billing billing = exceedBillings[0];
            switch (billing.i_bc_cc_lx)
            {
                // Up to i_bc_fzn_free minutes are free, and beyond that the segment's full price
                // is charged.
                case 0:
                    if (minutes <= billing.i_bc_fzn_free)
                    {
                        return 0;
                    }
                    return mode.f_xsd_money.Value;
                case 1:
                    // Prorates the hourly rate by minute: with a rate of 6 and 90 minutes, this
                    // gives 9.
                    return (billing.f_cc_mxs_money.Value / 60) * minutes;
                case 2:
                    // Whole hours are charged at the hourly rate. The leftover minutes, 30 for s =
                    // 14.5, add i_fzj minutes' worth when they fall in (i_ccfz_start, i_ccfz_end],
                    // or a full hour when they go past the end. Other type values leave money at
                    // 0.
                    money = ((int)s - mode.i_start.Value) * billing.f_bc_mxs_fzd_money.Value;
                    int tail = (int)((s - (int)s) * 60);
                    if (tail > billing.i_ccfz_start && tail <= billing.i_ccfz_end)
                    {
                        money += (billing.f_bc_mxs_fzd_money.Value / 60) * billing.i_fzjf.Value;
                    }
                    else if (tail > billing.i_ccfz_end)
                    {
                        money += billing.f_bc_mxs_fzd_money.Value;
                    }
                    break;
            }

            return money;

        }

        //常规计费
        private decimal RegularPlat(long s, base_time_rules o, DateTime e)
        {
            decimal costMoney = 0;
            if (o == null) { return 0; }
            //开始受话首价格
            if (o.i_ktfz > 0)
            {
                long i_start = s / 60;
                if (i_start < o.i_ktfz)
                {

                    costMoney = o.f_ktfz_money.Value; //设置时间少于首价格时间

                    return Math.Round(costMoney, 2);
                }
            }

            // Any other type value leaves costMoney at 0.
            switch (o.i_fsdjf_type)
            {
                case 0: costMoney = RegularPlat1(s, o, e); break;
                case 1:
                    {
                        // For example, 5400 seconds gives 1.50 hours. Below i_bd_xs this is
                        // charged the flat f_mxs_money.
                        decimal hours = Convert.ToDecimal((s / 3600.0).ToString("#0.00"));
                        if (hours >= o.i_bd_xs)
                        {
                            costMoney = RegularPlat3(s, o, e);
                        }
                        else
                        {
                            costMoney = o.f_mxs_money.Value;
                        }
                        break;
                    }
                case 2:
                    costMoney = RegularPlatCCTwo(s, o, e);
                    break;
            }

            return Math.Round(costMoney, 2);
        }

    }
}

/*
 * Computes fees from time rules. GetTimeFee charges either a flat short-stay price or a base price
 * plus GetExceedFee for minutes past the base allowance. GetCrossPeriodFee prices the minutes
 * since a session's start hour. Both of those fee helpers read billing rows from the time rules
 * manager and use only the first row.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// 跨时段计费
        /// </summary>
        private decimal GetCrossPeriodFee(base_time_rules_session e, base_time_rules o, decimal s)
        {
            // A missing rule or session yields a fee of zero rather than an error.
            if (o == null || e == null)
            {
                return 0;
            }

            List<base_time_rules_exceed_billing> x = ((TimeRulesManager)GetTimeRulesManager()).getCcjfModelList(GetRuleKey(o), 3, 2);
            if (x == null || x.Count == 0)
            {
                return 0;
            }

            decimal r = 0;
            // End hours past 24 are folded back into a single day.
            if (s > 24)
            {
                s = s - 24;
            }
            decimal? hours = s - e.i_start;
            // A negative span means the end hour falls after midnight: s=1.5 with i_start=22 gives
            // -20.5+24=3.5 hours, or 210 minutes.
            if (hours < 0)
            {
                hours = hours + 24;
            }
            // The int cast drops fractional minutes.
            int minutes = (int)(hours * 60).Value;

            base_time_rules_exceed_billing db = x[0];
            // Only billing type 0 is priced here; any other type returns zero.
            if (db.i_cc_lx == 0)
            {
                if (minutes <= db.i_cc_fzn)
                {
                    r = minutes * db.f_cc_fzn_mfz_money.Value;
                }
                else if (e.i_fzd > 0)
                {
                    // Math.Round on a decimal rounds to a whole amount, using banker's rounding.
                    r = Math.Round((minutes / e.i_fzd.Value) * e.f_fzd_money.Value);
                }
            }

            return r;
        }

        /// <summary>
        /// 计时收费
        /// </summary>
        private decimal GetTimeFee(long e, base_time_rules o)
        {
            if (o == null)
            {
                return 0;
            }

            decimal r = 0;
            // e is turned into whole minutes; a stay shorter than i_ktfz pays only f_ktfz_money.
            if (o.i_ktfz > 0 && e / 60 < o.i_ktfz)
            {
                r = o.f_ktfz_money.Value;
            }
            else
            {
                // For example, e=3725 gives 62 minutes; with i_fz_mfz=60, 2 minutes go to
                // GetExceedFee.
                int overMinutes = (int)(e / 60) - o.i_fz_mfz.Value;
                r = o.f_fz_mfz_money.Value;
                if (overMinutes > 0)
                {
                    r = r + GetExceedFee(overMinutes, o);
                }
            }

            return Math.Round(r, 2);
        }

        /// <summary>
        /// 超出计费
        /// </summary>
        private decimal GetExceedFee(int e, base_time_rules o)
        {
            if (o == null)
            {
                return 0;
            }

            List<base_time_rules_exceed_billing> x = ((TimeRulesManager)GetTimeRulesManager()).getCcjfModelList(GetRuleKey(o), 4, 0);
            if (x == null || x.Count == 0)
            {
                return 0;
            }

            decimal r = 0;
            base_time_rules_exceed_billing db = x[0];
            if (db.i_cc_lx == 0)
            {
                // Below i_cc_fzn minutes, one flat amount applies.
                if (e < db.i_cc_fzn)
                {
                    r = db.f_cc_fzn_mfz_money.Value;
                }
                else if (db.i_cc_mfz > 0)
                {
                    // Partial units round up: 25 minutes with i_cc_mfz=10 bills 3 units.
                    r = Math.Round(Math.Ceiling(e / (decimal)db.i_cc_mfz.Value)) * db.f_cc_mfz_money.Value;
                }
            }
            else if (db.i_cc_mfz > 0)
            {
                r = (decimal)(e / db.i_cc_mfz.Value) * db.f_cc_fzn_mfz_money.Value;
                // Leftover minutes after whole units add a pro-rated i_fzjf share when they fall
                // in [i_ccfz_start, i_ccfz_end). They add a full unit at or past the end, and
                // nothing below the start.
                if (e % db.i_cc_mfz >= db.i_ccfz_start && e % db.i_cc_mfz < db.i_ccfz_end)
                {
                    r = r + (decimal)db.i_fzjf.Value / db.i_cc_mfz.Value * db.f_cc_fzn_mfz_money.Value;
                }
                else if (e % db.i_cc_mfz >= db.i_ccfz_end)
                {
                    r = r + db.f_cc_fzn_mfz_money.Value;
                }
            }

            return r;
        }
    }
}

/*
 * Works out the service fee for a stay from a time rule and the fee record that
 * TimeRulesFeeManager returns for it, and returns 0 if either is missing. When i_bdn_bsfwf is 1
 * and the rule type is 1 or 4, a free period of hours or minutes is skipped first. getFWTimeInDay
 * then gives the used seconds from the adjusted start until now. The fee record picks block
 * pricing or hourly pricing, and the result is clamped at zero and rounded to two places.
 */
using System;
using System.Data.Entity;
using GarviTro;

namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        private decimal GetServiceFee(DateTime dtGoInTime, int iCountInMins, base_time_rules btResult)
        {
            if (btResult == null) return 0;

            base_time_rules_fee btfResult = TimeRulesFeeManager.Instance.GetTimeRulesFee(btResult.id, btResult.i_jfgz_type.Value, 0);
            if (btfResult == null) return 0;

            DateTime dtCheckTime = dtGoInTime;
            if (btResult.i_bdn_bsfwf == 1 && (btResult.i_jfgz_type == 1 || btResult.i_jfgz_type == 4))
            {
                string sNowStamp = GetTimeStamp(DateTime.Now);
                string sGoInStamp = GetTimeStamp(dtCheckTime);
                // Both timestamps are parsed and subtracted, and the code treats the difference as
                // seconds.
                long lStaySeconds = Convert.ToInt64(sNowStamp) - Convert.ToInt64(sGoInStamp);

                if (btResult.i_jfgz_type == 1)
                {
                    decimal dStayHours = Convert.ToDecimal(string.Format("{0:F2}", lStaySeconds * 1.0 / 3600.0));
                    if (dStayHours < btResult.i_bd_xs) return 0;

                    long? lStartStamp = Convert.ToInt64(sGoInStamp) + btResult.i_bd_xs * 60 * 60;
                    dtCheckTime = GetTimeByStamp(lStartStamp.ToString());
                }
                else if (btResult.i_jfgz_type == 4)
                {
                    // Whole minutes stayed minus the free minutes, for example 130 − 30 = 100; a
                    // stay inside the free period costs nothing.
                    int iOverMins = (int)(lStaySeconds / 60) - btResult.i_fz_mfz.Value;
                    if (iOverMins <= 0) return 0;

                    long? lStartStamp = Convert.ToInt64(sGoInStamp) + btResult.i_fz_mfz * 60;
                    dtCheckTime = GetTimeByStamp(lStartStamp.ToString());
                }
            }

            long lRealUseSeconds = this.getFWTimeInDay(dtCheckTime, DateTime.Now, btResult);
            if (btResult.i_fwf_ztsbjf == 1)
            {
                lRealUseSeconds -= iCountInMins;
            }

            decimal dResult = 0;
            switch (btfResult.i_fwf_lx)
            {
                case 0:
                    if (btfResult.i_fwf_mmfz > 0)
                    {
                        // Integer division keeps only whole blocks, for example 1750 s → 29 min →
                        // 2 blocks of 10 minutes, times the block price.
                        dResult = lRealUseSeconds / 60 / btfResult.i_fwf_mmfz.Value *
                                  btfResult.f_fwf_mmfz_money.Value;
                    }
                    break;
                case 1:
                    {
                        decimal dHours = Convert.ToDecimal(string.Format("{0:F2}", lRealUseSeconds * 1.0 / 3600.0));
                        dResult = (int)dHours * btfResult.f_fwf_mxs_money.Value;

                        // For example, 2.50 h charges 2 full hours and leaves 30 minutes: inside
                        // (start, end] they are priced per minute times i_fzjf, and above end they
                        // cost a full hour.
                        int iRestMins = (int)((dHours - (int)dHours) * 60);
                        if (iRestMins > btfResult.i_fwf_fz_start && iRestMins <= btfResult.i_fwf_fz_end)
                        {
                            dResult += btfResult.f_fwf_mxs_money.Value / 60 * btfResult.i_fzjf.Value;
                        }
                        else if (iRestMins > btfResult.i_fwf_fz_end)
                        {
                            dResult += btfResult.f_fwf_mxs_money.Value;
                        }
                    }
                    break;
            }

            if (dResult < 0)
            {
                dResult = 0;
            }

            return Decimal.Round(dResult, 2);
        }
    }
}

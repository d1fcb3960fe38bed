/*
 * Applies member point-multiplier rules, checks whether a member card can cover a checkout amount,
 * and logs member operations against the current user. calJifenDouble keeps the highest multiplier
 * among the birthday, month-day, weekday, time-window and date rules. memberCheckoutUsable narrows
 * the usable balance through overdraft, first-consumption, card-deposit, maximum-pay, card-kind
 * and daily limits. It sets payMoney through ref and returns false with a message at the first
 * check that fails.
 */
using System;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.MemberManagement;

namespace ElmeVia.Modules.AccessGate
{
    public partial class AccessGateOperation
    {
        public static decimal calJifenDouble(decimal jifen, mem_integration_rule jfgzModel, mem_data zlModel)
        {
            // Each rule replaces multiple only when its value is larger, so the result is the
            // largest applicable multiplier and never below 1; weekday 2 and time 3 both active
            // give 3, not 6.
            int multiple = 1;

            // MinValue marks "no birthday"; the solar birthday string wins over the lunar one when
            // both are set.
            DateTime birthday = DateTime.MinValue;
            if (!string.IsNullOrEmpty(zlModel.s_birthday))
            {
                birthday = Convert.ToDateTime(zlModel.s_birthday);
            }
            else if (!string.IsNullOrEmpty(zlModel.s_lunar_birthday))
            {
                birthday = Convert.ToDateTime(zlModel.s_lunar_birthday);
            }

            // With neither birthday string set, both birthday rules are skipped.
            if (DateTime.Compare(birthday, DateTime.MinValue) != 0)
            {
                if (jfgzModel.i_birthday_day == 1
                    && birthday.ToString("") == DateTime.Now.ToString("")
                    && jfgzModel.i_birthday_day_jf > multiple)
                {
                    multiple = jfgzModel.i_birthday_day_jf.Value;
                }

                if (jfgzModel.i_birthday_month == 1
                    && birthday.Month == DateTime.Now.Month
                    && jfgzModel.i_birthday_month_jf > multiple)
                {
                    multiple = jfgzModel.i_birthday_month_jf.Value;
                }
            }

            if (jfgzModel.i_month == 1
                && jfgzModel.i_month_day == DateTime.Now.Day
                && jfgzModel.i_month_day_jf > multiple)
            {
                multiple = jfgzModel.i_month_day_jf.Value;
            }

            // DayOfWeek gives Sunday as 0, so it is remapped to 7 before comparing with
            // i_week_day; Monday stays 1.
            int week = (int)DateTime.Now.DayOfWeek;
            if (week == 0)
            {
                week = 7;
            }
            if (jfgzModel.i_week == 1
                && jfgzModel.i_week_day == week
                && jfgzModel.i_week_day_jf > multiple)
            {
                multiple = jfgzModel.i_week_day_jf.Value;
            }

            if (jfgzModel.i_time == 1
                && Convert.ToDateTime(jfgzModel.t_start_time.Value.ToString("")) <= Convert.ToDateTime(DateTime.Now.ToString(""))
                && Convert.ToDateTime(jfgzModel.t_end_time.Value.ToString("")) >= Convert.ToDateTime(DateTime.Now.ToString(""))
                && jfgzModel.i_time_jf > multiple)
            {
                multiple = jfgzModel.i_time_jf.Value;
            }

            if (jfgzModel.i_date == 1
                && Convert.ToDateTime(jfgzModel.t_start_time.Value.ToString("")) <= Convert.ToDateTime(DateTime.Now.ToString(""))
                && Convert.ToDateTime(jfgzModel.t_end_time.Value.ToString("")) >= Convert.ToDateTime(DateTime.Now.ToString(""))
                && jfgzModel.i_date_jf > multiple)
            {
                multiple = jfgzModel.i_date_jf.Value;
            }

            // For example, 10 points with multiple 3 returns 30.
            return jifen * multiple;
        }

        public static void addMemberOperatorRecord(mem_data hyModel, MemberProfileManager.MemberOperationType memberOperationType, bool onlyJiFen = false, decimal xiaoFeiMoney = 0m)
        {
            mem_manage_operation operation = new mem_manage_operation();
            operation.i_mem_pk = hyModel.i_pk;
            // The operator fields come from PublicVariables.CurrentUser, so a current user must be
            // set before calling.
            operation.s_operator_name = PublicVariables.CurrentUser.s_name;
            operation.i_operation_type = (int)memberOperationType;
            operation.i_operator_pk = PublicVariables.CurrentUser.i_pk;
            if (onlyJiFen)
            {
                operation.f_money = 0m;
                operation.s_remark = "";
            }
            else
            {
                // A negative amount such as -50 is stored as 50.
                operation.f_money = Math.Abs(xiaoFeiMoney);
            }
            operation.t_create_time = DateTime.Now;
            memberManager.AddMemberOperation(operation);
        }

        public static bool memberCheckoutUsable(mem_type lxModel, mem_data MemberData, decimal surplusConsumeMoney, bool isUnionPay, decimal NotsupportMemPayMoney, ref decimal payMoney, out string message)
        {
            message = "";

            // Card kind 4 is refused before any balance checks run.
            if (getMemTypeKind(lxModel) == 4)
            {
                message = "";
                return false;
            }

            if (!checkMemberUsable(MemberData, lxModel))
            {
                message = "";
                return false;
            }

            decimal usableMoney = MemberData.f_total_money.Value;
            // Overdraft adds the remaining headroom: balance 100, maximum 500, current overdraft
            // 200 gives 400.
            if (isAllowOverdraft(MemberData))
            {
                usableMoney = usableMoney + (MemberData.f_max_qk_money.Value - MemberData.f_current_qk_money.Value);
            }

            if (lxModel.i_first_cons_limit == 1)
            {
                mem_consumption consumption = memberManager.GetMemberConsumption(MemberData.i_pk);
                if (consumption == null && lxModel.f_first_cons_limit_value != 0m)
                {
                    // On a first consumption this replaces usableMoney with a percentage of the
                    // plain balance, dropping any overdraft headroom; balance 200 at 30 gives 60.
                    usableMoney = MemberData.f_total_money.Value * (lxModel.f_first_cons_limit_value.Value / 100);
                }
            }

            // When this system parameter is 0, the card deposit f_card_money is not spendable.
            string cardMoneyUsable = PublicVariables.SysParameter.GetParameterValue("");
            if (cardMoneyUsable != null && Convert.ToInt32(cardMoneyUsable) == 0)
            {
                usableMoney = usableMoney - lxModel.f_card_money.Value;
            }

            if (usableMoney < 0m)
            {
                usableMoney = 0m;
            }

            if (usableMoney < surplusConsumeMoney)
            {
                message = string.Format("", MemberData.f_total_money, lxModel.f_card_money);
                return false;
            }

            // payMoney becomes the smaller of surplusConsumeMoney and NotsupportMemPayMoney,
            // overwriting whatever the caller passed in.
            payMoney = surplusConsumeMoney;
            if (NotsupportMemPayMoney < surplusConsumeMoney)
            {
                payMoney = NotsupportMemPayMoney;
            }

            decimal maxPayMoney = calMemberMaxPayMoney(lxModel, NotsupportMemPayMoney);
            // A maximum of 0 means no maximum applies.
            if (maxPayMoney > 0m && maxPayMoney < payMoney)
            {
                message = string.Format("", payMoney.ToString(""), maxPayMoney.ToString(""));
                return false;
            }

            int cardKind = getMemTypeKind(lxModel);
            // Kinds 0 and 4 skip the kind limit. Otherwise payMoney is capped at that limit. A
            // non-union payment then fails when the cap is below the full amount, while a union
            // payment continues with the reduced payMoney.
            if (cardKind != 4 && cardKind != 0 && getMemTypeLimitMoney(cardKind, lxModel) < payMoney)
            {
                payMoney = getMemTypeLimitMoney(cardKind, lxModel);
                if (payMoney < surplusConsumeMoney && !isUnionPay)
                {
                    message = string.Format("", surplusConsumeMoney.ToString(""), payMoney.ToString(""));
                    return false;
                }
            }

            if (payMoney < 0m)
            {
                payMoney = 0m;
            }

            // If the daily limit check passes, payMoney is accepted as it stands.
            if (checkDayLimit(MemberData, lxModel, payMoney))
            {
                return true;
            }

            decimal dayConsumeMoney = memberManager.GetDayConsumeMoney(MemberData.s_card_no, DateTime.Now);
            // A daily limit of 300 with 250 already spent leaves 50; overspending is clamped to 0.
            decimal dayRemainMoney = lxModel.f_day_money.Value - dayConsumeMoney;
            if (dayRemainMoney < 0m)
            {
                dayRemainMoney = 0m;
            }

            // A union payment with daily room left succeeds with payMoney set to that remaining
            // amount.
            if (isUnionPay && dayRemainMoney != 0m)
            {
                payMoney = dayRemainMoney;
                return true;
            }

            // Reached when the daily limit blocks the payment and no union payment can take the
            // remainder.
            message = string.Format("", lxModel.f_day_money.Value.ToString(""), dayConsumeMoney.ToString(""), dayRemainMoney.ToString(""));
            return false;
        }
    }
}

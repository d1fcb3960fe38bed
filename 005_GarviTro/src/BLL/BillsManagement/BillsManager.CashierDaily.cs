/*
 * Builds one summary row per calendar day in a date range, optionally narrowed to a single
 * operator. Four record sets are read once for the whole range: checkout bills, paid orders,
 * member top-ups and timed top-ups. Bill payment rows are also read once for the range. It then
 * walks the range a day at a time and slices each set to that day in memory. Each row gets the
 * day's bill count, average spend, discount totals and per-method takings. Days with no bills and
 * no top-ups produce no row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro.BLL.Login;
namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 获取收支日汇总数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CashierDailyModel> GetCashierDaily(DateTime startTime, DateTime endTime, int operatorPk)
        {
            // A fresh instance is assigned each day before it is added, so rows already in the
            // list are never overwritten by later days.
            CashierDailyModel cashierDailyModel = null; ;
            // Returned as is, this list is empty rather than null when no day in the range has
            // bills or top-ups.
            List<CashierDailyModel> cashierDailyModelList = new List<CashierDailyModel>();

            // Every query inside ends in ToList, so the lists are filled before the context is
            // disposed at the end of this block. All per-day slicing below is in-memory LINQ over
            // those lists.
            using (zenraren_vip_proEntitiesConn zenraren_vip_proEntities = new zenraren_vip_proEntitiesConn())
            {
                // bill_checkout_info
                var getBillCheckoutInfo = zenraren_vip_proEntities.bill_checkout_info
                    .Where(w => w.t_create_time > startTime && w.t_create_time < endTime)
                    .OrderBy(o => o.t_create_time)
                    .ToList();

                // bill_order_data
                var getBillOrderDataList = zenraren_vip_proEntities.bill_order_data
                     .Where(w => w.t_pay_time > startTime && w.t_pay_time < endTime && w.i_status == 2)
                     .OrderBy(o => o.t_pay_time)
                     .ToList();

                // mem_recharge_record
                var getMemRechargeRecord = zenraren_vip_proEntities.mem_recharge_record
                    .Where(w => w.t_pay_time > startTime && w.t_pay_time < endTime && w.f_benci_money != null && w.i_revocation_type == 0 && ( 
                    w.i_operation_type == 4 || 
                    w.i_operation_type == 5 || 
                    w.i_operation_type == 6 || 
                    w.i_operation_type == 8 || 
                    w.i_operation_type == 9 || 
                    w.i_operation_type == 10 ))
                    .OrderBy(o => o.t_pay_time)
                    .ToList();

                // mem_recharge_time_record
                var getMemRechargeTimeRecord = zenraren_vip_proEntities.mem_recharge_time_record
                    .Where(w => w.t_pay_time > startTime && w.t_pay_time < endTime && w.f_pay_money != null && w.i_revocation_type == 0 && w.i_type != 1)
                    .OrderBy(o => o.t_pay_time)
                    .ToList();


                // This stays null when operatorPk is negative. Every day's UserNo and UserName are
                // then left unset.
                base_user_account userModel = null;
                // A negative operatorPk, such as -1, means all operators. Zero counts as a real pk
                // and is filtered on.
                if (operatorPk >= 0)
                {
                    // The operator filter runs in memory on rows already fetched for the whole
                    // range.
                    getBillCheckoutInfo = getBillCheckoutInfo.Where(w => w.i_operator_pk == operatorPk).ToList();
                    // This is null when no account has this pk. The per-day UserNo and UserName
                    // are then left unset.
                    userModel = LoginManager.Instance.GetAccountModelList().FirstOrDefault(f => f.pk == operatorPk);

                    // Paid orders are matched on i_operator_pk too.
                    getBillOrderDataList = getBillOrderDataList.Where(w => w.i_operator_pk == operatorPk).ToList();
                    // Member top-up records are matched on i_operator_pk as well.
                    getMemRechargeRecord = getMemRechargeRecord.Where(w => w.i_operator_pk == operatorPk).ToList();
                    // Only these four sets are narrowed by operator. The bill_payment rows loaded
                    // below are taken for every operator.
                    getMemRechargeTimeRecord = getMemRechargeTimeRecord.Where(w => w.i_operator_pk == operatorPk).ToList();
                }

                // These two variables hold the current day's top-up slices. They are reassigned at
                // the top of each pass and feed both the skip check and the payment-method totals.
                List<mem_recharge_record> memRechargeRecords1 = null;
                // A day is kept with zero bills when either this slice or memRechargeRecords1 has
                // at least one record.
                List<mem_recharge_time_record> getMemRechargeTimeRecord1 = null;
                
                // Payment rows are loaded for the whole range once. Each method total then slices
                // them by day and matches on v_cashierway_name.
                var getBillPayment = zenraren_vip_proEntities.bill_payment
                    .Where(w => w.t_time > startTime && w.t_time < endTime)
                    .ToList();
                // 遍历没天数据
                for (DateTime dt = startTime; dt <= endTime; dt = dt.AddDays(1))
                {
                    // The day bounds are rebuilt from dt's date alone, so a time of day in
                    // startTime does not shift them. If startTime is 14:30, dt stays at 14:30 on
                    // each step, but dayStart is midnight of that day. All comparisons against
                    // dayStart and dayEnd are strict. The loop runs while dt <= endTime, so with
                    // start 08:00 on one day and end 07:00 two days later, only the first two days
                    // get rows.
                    DateTime dayStart = Convert.ToDateTime(dt.ToString("yyyy-MM-dd") + " 00:00:00");

                    // This upper bound is used with a strict less-than in every slice below. A
                    // record stamped exactly at 23:59:59 falls outside the day.
                    DateTime dayEnd = Convert.ToDateTime(dt.ToString("yyyy-MM-dd") + " 23:59:59");

                    // 账单会员充值金额
                    memRechargeRecords1 = getMemRechargeRecord.Where(w => w.t_pay_time > dayStart && w.t_pay_time < dayEnd).ToList();
                    // 计时时长消费金额
                     getMemRechargeTimeRecord1 = getMemRechargeTimeRecord.Where(w => w.t_pay_time > dayStart && w.t_pay_time < dayEnd).ToList();
                    
                    // A new model per day keeps each list entry distinct. The early continue for
                    // an empty day happens after this, so that day's instance is simply discarded.
                    cashierDailyModel = new CashierDailyModel();

                    // The same operator number and name are copied onto every day's row when an
                    // operator was found.
                    if (userModel != null)
                    {
                        // The value is copied from the cached account list read through
                        // LoginManager.Instance.
                        cashierDailyModel.UserNo = userModel.v_no;
                        // UserName comes from v_name on the same account record.
                        cashierDailyModel.UserName = userModel.v_name;
                    }
                    // 日期
                    cashierDailyModel.Date = dt;
                    // 账单数量
                    cashierDailyModel.OrderCount = getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Count();
                    // 账单平均消费
                    if (cashierDailyModel.OrderCount > 0)
                    {
                        // Average spend is the day's f_actual_income_money total divided by bill count.
                        // Three bills totalling 300 give 100. It is computed only when the count
                        // is above zero, so there is no division by zero.
                        cashierDailyModel.OrderAveragePrice = getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Sum(s => s.f_actual_income_money ?? 0) / cashierDailyModel.OrderCount;
                    }
                    else
                    {
                        // 当某个时间区间内没有账单消费，但是有充值等操作时要运行此程序
                        if (memRechargeRecords1.Count <= 0 && getMemRechargeTimeRecord1.Count <= 0)
                            continue;
                    }
                    // 应收
                    cashierDailyModel.YSMoney = getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Sum(s => s.f_receivable_money ?? 0);
                    // 优惠金额
                    cashierDailyModel.YHMoney = getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Sum(s => s.f_fixed_discount ?? 0);
                    // 折扣
                    cashierDailyModel.ZKMoney = getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Sum(s => s.f_discount_money ?? 0);
                    // 抹零
                    cashierDailyModel.MLMoney = getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Sum(s => s.f_moling_money ?? 0);
                    // 赠送券
                    cashierDailyModel.FKMoney = getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Sum(s => s.f_yhq_discount_money ?? 0);
                    // 减免费用
                    cashierDailyModel.JmFjMoney = getBillOrderDataList.Where(w => w.t_pay_time > dayStart && w.t_pay_time < dayEnd).Sum(s => s.f_jm_kt_room_money ?? 0) +
                                                  getBillCheckoutInfo.Where(w => w.t_create_time > dayStart && w.t_create_time < dayEnd).Sum(s => s.f_guest_room_yh_money ?? 0);

                    // Each payment-method total adds up to three sources for the day. First come
                    // bill_payment rows matched on v_cashierway_name, summing
                    // f_should_income_money. Then come timed and member top-up records matched on
                    // v_pay_kind_name, summing f_pay_money. For example, 50 from cash bill
                    // payments, 20 from cash timed top-ups and 30 from cash member top-ups give
                    // XJMoney 100. The member card and coupon totals use bill_payment rows only.
                    // MemSCMoney sums f_pay_money for timed records but f_benci_money for member
                    // top-ups.
                    cashierDailyModel.PaymentModel = new PayModel();

                    // 现金
                    // 结账中市内消费应收 + 充值未开单（充值）+ 充值开单（续充）
                    // 计时开柜开单即时消费时 付款方式为不可修改现金付款
                    cashierDailyModel.PaymentModel.XJMoney = getBillPayment.Where(w => w.t_time > dayStart && w.t_time < dayEnd && w.v_cashierway_name == "现金付款").Sum(s => s.f_should_income_money ?? 0) +
                                                                getMemRechargeTimeRecord1.Where(w=> w.v_pay_kind_name == "现金付款").Sum(s => s.f_pay_money ?? 0) +
                                                             memRechargeRecords1.Where(w => w.v_pay_kind_name == "现金付款")
                                                             .Sum(s => s.f_pay_money ?? 0);
                    // 微信
                    // 计时开柜开单即时消费时 付款方式为不可修改微信付款
                    cashierDailyModel.PaymentModel.WXMoney = getBillPayment.Where(w => w.t_time > dayStart && w.t_time < dayEnd && w.v_cashierway_name == "微信付款").Sum(s => s.f_should_income_money ?? 0) +
                                                                getMemRechargeTimeRecord1.Where(w => w.v_pay_kind_name == "微信付款").Sum(s => s.f_pay_money ?? 0) +
                                                             memRechargeRecords1.Where(w => w.v_pay_kind_name == "微信付款")
                                                             .Sum(s => s.f_pay_money ?? 0);

                    // 支付宝
                    // 计时开单开柜即时消费时 付款方式为不可修改支付宝付款
                    cashierDailyModel.PaymentModel.ZFBMoney = getBillPayment.Where(w => w.t_time > dayStart && w.t_time < dayEnd && w.v_cashierway_name == "支付宝付款").Sum(s => s.f_should_income_money ?? 0) +
                                                                getMemRechargeTimeRecord1.Where(w=> w.v_pay_kind_name == "支付宝付款").Sum(s=>s.f_pay_money ?? 0) +
                                                                memRechargeRecords1.Where(w => w.v_pay_kind_name == "支付宝付款")
                                                                .Sum(s => s.f_pay_money ?? 0);
                    // 银联
                    cashierDailyModel.PaymentModel.YHKMoney = getBillPayment.Where(w => w.t_time > dayStart && w.t_time < dayEnd && w.v_cashierway_name == "银联付款").Sum(s => s.f_should_income_money ?? 0)+
                                                         getMemRechargeTimeRecord1.Where(w => w.v_pay_kind_name == "银联付款").Sum(s => s.f_pay_money ?? 0) +
                                                         memRechargeRecords1.Where(w => w.v_pay_kind_name == "银联付款")
                                                         .Sum(s => s.f_pay_money ?? 0);
                    // 会员卡
                    cashierDailyModel.PaymentModel.HYKMoney = getBillPayment.Where(w => w.t_time > dayStart && w.t_time < dayEnd && w.v_cashierway_name == "会员付款").Sum(s => s.f_should_income_money ?? 0);

                    // 小程序支付
                    // 计时开单小程序预支付 开柜不可用小程序支付
                    cashierDailyModel.PaymentModel.XZFMoney = getBillPayment.Where(w => w.t_time > dayStart && w.t_time < dayEnd && w.v_cashierway_name == "小程序支付").Sum(s => s.f_should_income_money ?? 0) +
                                                             getMemRechargeTimeRecord1.Where(w=> w.v_pay_kind_name == "小程序支付").Sum(s=>s.f_pay_money ?? 0) +
                                                             memRechargeRecords1.Where(w => w.v_pay_kind_name == "小程序支付")
                                                             .Sum(s => s.f_pay_money ?? 0);

                    // 优惠劵
                    cashierDailyModel.PaymentModel.YHJMoney = getBillPayment.Where(w => w.t_time > dayStart && w.t_time < dayEnd && w.v_cashierway_name == "优惠劵").Sum(s => s.f_should_income_money ?? 0);

                    // 会员名充值额 计时消费和会员充值金额
                    cashierDailyModel.MemSCMoney = getMemRechargeTimeRecord1.Sum(s => s.f_pay_money ?? 0) + memRechargeRecords1.Sum(s=> s.f_benci_money ?? 0);

                    // Rows are added in ascending day order, because dt only moves forward one day
                    // per pass.
                    cashierDailyModelList.Add(cashierDailyModel);
                }
            }

            // The list is returned after the context is disposed. Its entries are plain in-memory
            // models with no live database link.
            return cashierDailyModelList;
        }
    }
}

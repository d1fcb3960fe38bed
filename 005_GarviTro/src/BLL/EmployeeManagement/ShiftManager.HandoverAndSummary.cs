/*
 * Builds shift handover figures and closes a shift. The return-goods and timed-recharge lists are
 * built from data the caller passes in. Finishing a shift copies the caller's computed totals onto
 * the emp_shift row and writes one payment summary row per cashier way, all inside one database
 * transaction. A finished shift is given status 1, and the summary query filters on that status,
 * so finishedJBOperation must run before a shift can appear in GetShiftSummaryModelList. Each
 * database method shown here opens and disposes its own context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.MemberManagement;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class ShiftManager
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ShiftManager()
        {
            // Runs once, before the type is first used, so the shared instance field is filled
            // before any caller reads it.
            instance = new ShiftManager();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShiftManager()

        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ShiftReturnGoodModel> GetShiftReturnGoodModels(emp_shift shiftModel, List<bill_order_data> orderModelList, List<bill_order_item> orderGoodItem)
        {
            List<ShiftReturnGoodModel> resultList = new List<ShiftReturnGoodModel>();
            if (shiftModel == null)
            {
                return resultList;
            }
            if (orderModelList == null || orderModelList.Count == 0)
            {
                return resultList;
            }

            if (orderGoodItem == null || orderGoodItem.Count == 0)
            {
                return resultList;
            }
            // Keeps only lines returned in full: the returned count must equal the ordered count
            // and be positive, and the returned money must be positive. For example, a line with
            // amount 2 and return count 1 is dropped as a partial return.
            List<bill_order_item> returnGoodItemList = orderGoodItem.Where(p => p.f_return_num == p.f_amount && p.f_return_num > 0 && p.f_return_total_money > 0).ToList();


            if (orderGoodItem == null || orderGoodItem.Count == 0)
            {
                return resultList;
            }

            // Builds one output row for each fully returned line, in the order the caller supplied
            // the items.
            foreach (bill_order_item item in returnGoodItemList)
            {
                ShiftReturnGoodModel model = new ShiftReturnGoodModel();
                model.BillNo = item.v_bill_no;
                model.GoodName = item.v_goods_name;
                model.GoodNo = item.v_goods_no;
                // Money is the line's total money, not its returned money. For a full return these
                // two values are expected to describe the same goods.
                model.Money = item.f_total_money.Value;
                model.Quantity = item.f_amount.Value;
                // Only the two sell-goods types get a display label. Any other type value, or a
                // missing one, leaves StrGoodType at its default.
                if (item.i_goods_type.HasValue)
                {
                    switch (item.i_goods_type.Value)
                    {
                        case (int)SellGoodTypeEnum.ShangPin:
                            model.StrGoodType = "产品";
                            break;
                        case (int)SellGoodTypeEnum.ZengPin:
                            model.StrGoodType = "赠品";
                            break;
                    }
                }
                // Uses the return time when one was recorded. Otherwise it falls back to the
                // order's operator time, so every row has a time.
                if (item.t_return_operator_time == null)
                {
                    model.Time = item.t_order_operator_time.Value;
                }
                else
                {
                    model.Time = item.t_return_operator_time.Value;
                }
                resultList.Add(model);

            }

            return resultList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShiftMemTimeInfoModel GetMemTimeShiftModels(List<mem_recharge_time_record> rechageTimeList)
        {
            ShiftMemTimeInfoModel resultModel = new ShiftMemTimeInfoModel();
            resultModel.memTimeShiftList = new List<MemTimeShiftModel>();
            resultModel.memTimeWayShiftList = new List<ShiftItemModel>();
            // A null or empty record list gives a result with two empty lists, never null lists,
            // so callers can iterate without checks.
            if (rechageTimeList != null && rechageTimeList.Count > 0)
            {
                MemTimeShiftModel memTimeModel = null;
                foreach (mem_recharge_time_record item in rechageTimeList)
                {
                    memTimeModel = new MemTimeShiftModel();
                    memTimeModel.memName = item.v_hy_name;
                    // The amount starts at zero, so a record with no detail rows still appears
                    // with zero time and its payment money.
                    memTimeModel.amount = 0;
                    memTimeModel.wayName = item.v_pay_kind_name;
                    memTimeModel.money = item.f_pay_money.Value;
                    // Runs one detail lookup per recharge record, keyed by the record's pk. The
                    // cost of this method grows with the number of records.
                    List<mem_recharge_time_detail_record> detailModelList = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
                    if (detailModelList != null && detailModelList.Count > 0)
                    {
                        // The time amount is the sum of the detail rows' amounts. For example,
                        // details of 3 and 5 give amount 8.
                        memTimeModel.amount = detailModelList.Sum(p => p.f_amount.Value);
                    }
                    resultModel.memTimeShiftList.Add(memTimeModel);
                }
            }

            if (resultModel.memTimeShiftList != null && resultModel.memTimeShiftList.Count > 0)
            {
                // Groups the per-member rows by payment way name and totals time and money for
                // each way. For example, two rows paid by the same way, with amounts 3 and 5 and
                // money 100 and 150, become one row with time 8 and money 250. The time sum is
                // cast to int.
                var item = resultModel.memTimeShiftList.GroupBy(p => p.wayName).Select(p => new { wayName = p.Key, totalTime = (int)p.Sum(n => n.amount), totalMoney = p.Sum(n => n.money) }).ToList();
                if (item != null && item.Count > 0)
                {
                    ShiftItemModel itemModel = null;
                    foreach (var i in item)
                    {
                        itemModel = new ShiftItemModel();
                        itemModel.v_name = i.wayName;
                        itemModel.i_time = i.totalTime;
                        itemModel.f_money = i.totalMoney;
                        resultModel.memTimeWayShiftList.Add(itemModel);
                    }
                }
            }
            return resultModel;
        }



        /// <summary>
        /// Closes a shift. It returns true only when the shift update and all payment rows commit
        /// together. It returns false for a null shift, and on any exception, after rolling back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool finishedJBOperation(emp_shift model, ShiftDataModel shiftDataModel, List<bill_payment> paymentList)
        {

            if (model == null)
            {
                return false;
            }

            bool isSuccess = true;
            using (zenraren_vip_proEntitiesConn entitiy = new zenraren_vip_proEntitiesConn())
            {
                using (System.Data.Entity.DbContextTransaction transaction = entitiy.Database.BeginTransaction())
                {
                    try
                    {

                        // The totals must be copied before the entity is attached and marked
                        // Modified. Otherwise the new values would not be part of the tracked
                        // update.
                        model = saveShiftModel(model, shiftDataModel);
                        entitiy.emp_shift.Attach(model);

                        // Marking the entity Modified makes SaveChanges update every mapped column
                        // from this object, not only the ones changed above.
                        entitiy.Entry<emp_shift>(model).State = System.Data.Entity.EntityState.Modified;

                        List<emp_shift_payment> saveModelList = saveShiftPayment(model, paymentList);
                        // A null or empty payment list still lets the shift itself be closed, just
                        // with no payment rows.
                        if (saveModelList != null && saveModelList.Count > 0)
                        {
                            entitiy.emp_shift_payment.AddRange(saveModelList);
                        }


                        // Both the shift update and the payment inserts go through this one
                        // SaveChanges call, under the transaction opened above.
                        entitiy.SaveChanges();
                        transaction.Commit();
                    }
                    catch
                    {
                        transaction.Rollback();
                        isSuccess = false;
                    }
                }
            }

            return isSuccess;
        }
        /// <summary>
        /// Copies the caller's computed handover totals onto the shift row. It then sets status 1
        /// and stamps the end and record times with the current local time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private emp_shift saveShiftModel(emp_shift model, ShiftDataModel shiftDataModel)
        {
            model.f_miandan_money = shiftDataModel.f_miandan_money;
            model.f_moling_money = shiftDataModel.f_moling_money;
            model.f_m_cz_money = shiftDataModel.f_chongzhi_money;
            model.f_m_sc_money = shiftDataModel.f_shichong_money;
            model.f_m_zs_money = shiftDataModel.f_cz_zengsong_money;
            model.f_shishou_money = shiftDataModel.f_shishou_money;
            model.f_sy_amount = shiftDataModel.i_consumption_count;
            model.f_tuicai_money = shiftDataModel.f_tuicai_money;
            model.f_xianjin_money = shiftDataModel.f_cash_money;
            model.f_yingshou_money = shiftDataModel.i_should_income_money;
            model.f_youhui_money = shiftDataModel.f_youhui_money;
            model.f_zengsong_money = shiftDataModel.f_zengsong_money;
            model.f_zhekou_money = shiftDataModel.f_zhekou_money;


            model.f_jm_kt_room_money = shiftDataModel.f_jm_kt_room_money;

            // Status 1 is the value GetShiftSummaryModelList looks for when listing finished
            // shifts.
            model.i_status = 1;
            model.t_end_time = DateTime.Now;
            model.t_time = DateTime.Now;
            return model;
        }
        /// <summary>
        /// Builds one payment summary row per cashier way for the given shift. It returns null for
        /// a null list and an empty list for an empty one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<emp_shift_payment> saveShiftPayment(emp_shift model, List<bill_payment> paymentList)
        {
            if (paymentList == null)
            {
                return null;
            }
            List<emp_shift_payment> shiftPaymentModel = new List<emp_shift_payment>();

            // Payments are grouped by cashier way pk. For example, three payments made through the
            // same way become a single row with amount 3 and the sums of their three money values.
            var item = paymentList.GroupBy(p => p.i_cashierway_pk).Select(p => new { pk = p.Key, paymentModel = p });
            foreach (var group in item)
            {
                List<bill_payment> payList = group.paymentModel.ToList();
                if (payList == null || payList.Count == 0)
                {
                    continue;
                }
                emp_shift_payment paymentModel = new emp_shift_payment();
                // Links each summary row to the shift's pk and to the handover operator stored on
                // the shift.
                paymentModel.i_jb_pk = model.pk;
                paymentModel.i_shouyin_pk = payList.FirstOrDefault().i_cashierway_pk;
                paymentModel.i_operator_pk = model.i_jiaoban_pk;
                paymentModel.v_operator_name = model.v_jiaoban_name;
                paymentModel.t_create_time = DateTime.Now;
                paymentModel.f_amount = payList.Count;
                paymentModel.f_shishou_money = payList.Sum(p => p.f_realized_income_money);

				paymentModel.f_yingshou_money = payList.Sum(p => p.f_should_income_money);

				paymentModel.f_zhaoling_money = payList.Sum(p => p.f_change_money);
                // Ticket, cashier way name and payment type are taken from the first payment in
                // the group. Any differing values in later payments of the same way are not kept.
                paymentModel.v_juan_name = payList.FirstOrDefault().v_ticket_name;
                paymentModel.v_juan_no = payList.FirstOrDefault().v_ticket_no;
                paymentModel.v_shouyin_name = payList.FirstOrDefault().v_cashierway_name;
                paymentModel.v_zhifu_type = payList.FirstOrDefault().v_zhifu_type;
                shiftPaymentModel.Add(paymentModel);
            }
            return shiftPaymentModel;
        }
        /// <summary>
        /// Lists finished, non-deleted shifts whose end time lies strictly between the two bounds.
        /// The list is ordered by start time, newest first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ShiftSummaryModel> GetShiftSummaryModelList(DateTime startTime, DateTime endTime)
        {
            List<ShiftSummaryModel> resultMode = new List<ShiftSummaryModel>();
            ShiftSummaryModel model = null;
            using (zenraren_vip_proEntitiesConn entitiy = new zenraren_vip_proEntitiesConn())
            {

                // Both bounds are exclusive. A shift ending exactly at startTime or exactly at
                // endTime is left out.
                List<emp_shift> shiftList = entitiy.emp_shift.
                    Where(p => p.i_status == 1 && p.i_delete == 0 && p.t_end_time > startTime && p.t_end_time < endTime).
                    OrderByDescending(p => p.t_start_time).
                    ToList();

                foreach (emp_shift item in shiftList)
                {
                    model = new ShiftSummaryModel();
                    model.ShiftModel = item;
                    model.ShiftUser = item.v_jiaoban_name;
                    model.StartTime = item.t_start_time;
                    model.EndTime = item.t_end_time;
                    // Each nullable total is copied only when present. A missing value leaves the
                    // model's default in place.
                    if (item.f_sy_amount != null)
                    {
                        model.OrderCount = item.f_sy_amount.Value;
                    }
                    if (item.f_shishou_money != null)
                    {
                        if (item.f_sy_amount != null)
                        {
                            // The average is actual income divided by consumption count, and only
                            // when both are positive. For example, 300 over 4 orders gives 75. Any
                            // missing or non-positive value gives 0.
                            if (item.f_shishou_money.Value > 0 && item.f_sy_amount.Value > 0)
                            {
                                model.OrderAveragePrice = item.f_shishou_money.Value / item.f_sy_amount.Value;
                            }
                            else
                            {
                                model.OrderAveragePrice = 0;
                            }
                        }
                        else
                        {
                            model.OrderAveragePrice = 0;
                        }
                    }
                    else
                    {
                        model.OrderAveragePrice = 0;
                    }
                    if (item.f_yingshou_money != null)
                    {
                        model.YSMoney = item.f_yingshou_money.Value;
                    }
                    if (item.f_youhui_money != null)
                    {
                        model.YHMoney = item.f_youhui_money.Value;
                    }
                    if (item.f_zhekou_money != null)
                    {
                        model.ZKMoney = item.f_zhekou_money.Value;
                    }
                    if (item.f_moling_money != null)
                    {
                        model.MLMoney = item.f_moling_money.Value;
                    }
                    if (item.f_shishou_money != null)
                    {
                        model.FKMoney = item.f_shishou_money.Value;
                    }


                    if (item.f_jm_kt_room_money != null)
                    {
                        model.JmFjMoney = item.f_jm_kt_room_money.Value;
                    }

                    if (item.f_m_cz_money != null)
                    {
                        model.MemCZMoney = item.f_m_cz_money.Value;
                    }
                    if (item.f_m_sc_money != null)
                    {
                        model.MemSCMoney = item.f_m_sc_money.Value;
                    }
                    if (item.f_m_zs_money != null)
                    {
                        model.MemZSMoney = item.f_m_zs_money.Value;
                    }
                    resultMode.Add(model);
                }


            }
            return resultMode;
        }
        /// <summary>
        /// Reports whether a shift has any activity. It checks orders first, then member recharges,
        /// then timed recharges, and returns true as soon as one of them has a row linked to the
        /// shift's pk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool getHasShiftData(int shiftpk)
        {
            using (zenraren_vip_proEntitiesConn entitiy = new zenraren_vip_proEntitiesConn())
            {
                if (entitiy.bill_order_data.FirstOrDefault(p => p.i_shift_pk == shiftpk) != null)
                {
                    return true;
                }
                if (entitiy.mem_recharge_record.FirstOrDefault(p => p.i_jb_pk == shiftpk) != null)
                {
                    return true;
                }
                if (entitiy.mem_recharge_time_record.FirstOrDefault(p => p.i_jb_pk == shiftpk) != null)
                {
                    return true;
                }


            }
            // Reached only when none of the three tables has a row for the shift.
            return false;
        }




    }
}

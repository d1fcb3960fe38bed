/*
 * Builds a daily business report grid for a date range. It loads shift, bill, payment, member,
 * recharge, consumption, hand and cashier-way data once for the whole range, defines the grid's
 * columns, then fills one row per day plus a closing total row. Every column is declared in two
 * places that must stay aligned: a HeaderTemplate in headers1, whose PropertyName equals a
 * DataSource column name, and the column itself; headers0 gets one header spanning them all. Some
 * columns are dynamic, one per recharge type name, per cashier way and per hand type, so the
 * column set follows the loaded data. Each day's row re-filters the preloaded lists to that day's
 * bounds, and every value written to it is also added into the total row.
 */
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.BLL.MemberManagement;
    using GarviTro.Common;
    using Models.DataGrids;

    public partial class ViewMode : INotifyPropertyChanged
    {
        /// <summary>
        /// 加载日报统计报表动态列
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public void loadDailyBusinessStatisticsAllWindow(DateTime startTime,
            DateTime endTime)
        {
            //班次记录
            var shit_recordList = ShiftManager.Instance.GetShiftModelList().Where(shift => shift.t_end_time >= startTime && shift.t_end_time <= endTime).ToList();
            // Every source list is loaded once for the full range here, and the day loop below
            // only filters these lists in memory, so nothing outside startTime and endTime can
            // reach any row.
            var checkoutInfoModelList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startTime, endTime);
            // Orders with a negative i_status are dropped once here, so they are missing from
            // every day's order sums; the hand-order list below gets the same filter.
            var bill_OrderData = BillsManager.Instance.GetTimeBillOrderDataModelList(startTime, endTime).Where(orderData => orderData.i_status >= 0).ToList();
            // Hand orders feed only the per-hand-type counts; they are matched to hands by
            // v_hand_no and to days by pay time inside the loop.
            var bill_OrderData1 = BillsManager.Instance.GetHandOrderDataModelList(startTime, endTime);
            bill_OrderData1 = bill_OrderData1.Where(orderData => orderData.i_status >= 0).ToList();
            var bill_Payment = BillsManager.Instance.GetTimeBillPaymentModelList(startTime, endTime);
            // Members are kept only if created inside the range, using the same inclusive bounds
            // as the shift filter above.
            var mem_DataList = MemberProfileManager.Instance.getAllZLList().Where(mem => mem.t_create_time >= startTime && mem.t_create_time <= endTime).ToList();
            var mem_RechargeRecord = MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime);
            var mem_Recharge_Time_Record = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime);
            // Order items are the only source for the discount and cash income columns near the
            // end of each row.
            var bill_OrderItem = BillsManager.Instance.GetTimeBillOrderItemModelList(startTime, endTime, 0);
            var base_HandTypeModelList =
                HandManager.Instance.GetHandTypeModelList();
            var base_HandInfoModelList =
                HandManager.Instance.GetHandModelList();
            // Each cashier way loaded here becomes one amount column and is also checked by
            // i_payment_type when m_hyzfpay is reduced.
            var base_CashierWayModelList =
                CashierWayManager.Instance.GetCashierWayNoStopModelList();
            //会员充值记录分类
            var mem_RechargeRecordTypeName = mem_RechargeRecord.GroupBy(record => record.v_hy_lx_name)
                .Select(record => new {name = record.Key, recordList = record.ToList()}).ToList();
            //会员充值时长
            var mem_RechargeRecordTimeTypeName = mem_Recharge_Time_Record.GroupBy(record => record.v_hy_lx_name)
                .Select(record => new {name = record.Key, recordList = record.ToList()}).ToList();
            //会员充值时长详细数据
            var mem_RechargeRecordTimeTypeDetail = MemberProfileManager.Instance.GetModelListRechargeForTimeDetail(startTime, endTime);
            // Consumption records feed only the zs_time_money column.
            var mem_ConsumptionList = MemberProfileManager.Instance.getYearTimeHyxfModelList(startTime, endTime);

            // Reassigned for each hand type inside the day loop, holding the hands of that type.
            List<base_hand_info> hand_InfoList = null;


            // Rows, and with them the total row, cover only the days in this list, so records
            // dated on any other day are counted in no cell.
            var dayList = GetListOfDateTimeForData(shit_recordList, checkoutInfoModelList, bill_OrderData, bill_Payment, mem_DataList, mem_RechargeRecord, mem_Recharge_Time_Record);

            // These per-day lists are reassigned on each pass of the day loop and hold only that
            // day's records.
            List<emp_shift> shiftList = null;
            List<bill_checkout_info> checkoutInfoList = null;
            List<bill_order_data> order_dataList = null;
            List<bill_payment> paymentList = null;
            List<mem_data> mem_listData = null;
            List<mem_recharge_record> rechargeRecordList = null;
            List<mem_recharge_time_record> rechargeRecordTimeList = null;
            List<mem_consumption> consumptionList = null;
            List<bill_order_item> order_itemsList = null;
            List<mem_recharge_time_detail_record> rechargeRecordTimeDetailList = null;


            // A fresh table replaces the previous one on each call. Columns.Add with only a name
            // makes string columns, so the numbers stored later are kept as text, which is why
            // every total cell reads values back through ToString and ConvertStringToDecimal.
            DataSource = new DataTable();

            //设置header样式
            int ab = 0;
            // ab tracks the column position: the first column takes index 0 and each later one
            // takes ++ab, so after the last column ab equals the column count minus one. headers1
            // is cleared so a repeat call does not stack old headers.
            headers1.Clear();

            // Each column is added as a header template and then as a table column of the same
            // name, in the same order; the grid finds a column's data through PropertyName, so the
            // two names must match.
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ab,
                ColmunSpan = 0,
                PropertyName = "i_id",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "班次单号"
            });
            DataSource.Columns.Add("i_id");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "v_money",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "总金额"
            });
            DataSource.Columns.Add("v_money");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "v_other_money",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "其他账户"
            });
            DataSource.Columns.Add("v_other_money");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "v_c_other_money",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "现金"
            });
            DataSource.Columns.Add("v_c_other_money");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "v_sk_money",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "会员储值账户金额"
            });
            DataSource.Columns.Add("v_sk_money");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "v_zs_money",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "会员赠送账户金额"
            });
            DataSource.Columns.Add("v_zs_money");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "sk_time_money",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "会员储值账户时长金额"
            });
            DataSource.Columns.Add("sk_time_money");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "zs_time_money",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "会员赠送账户时长金额"
            });
            DataSource.Columns.Add("zs_time_money");
            // The nine fixed columns end here at index 8; the dynamic columns follow from index 9.
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "i_g_time",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "赠送时长"
            });
            DataSource.Columns.Add("i_g_time");

            //列头添加遍历根据会员充值类型增加
            foreach (var rechargeRecordTypeToDictionary in mem_RechargeRecordTypeName)
            {
                // The column name is the type name with " 时长" turned into "(时长)", while the header
                // text keeps the raw name; the row loop repeats this exact replacement so its keys
                // hit these columns. GroupBy gives one entry per distinct name, but Columns.Add
                // throws if two names become equal after the replacement, and a null type name
                // throws at Replace.
                var v_recharge_card_type =
                    rechargeRecordTypeToDictionary.name.Replace(" 时长", "(时长)");
                headers1.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++ab,
                    ColmunSpan = 0,
                    PropertyName = v_recharge_card_type,
                    ColmunUnitType = "",
                    ColmunWidth = 1,
                    HeaderName = $"{rechargeRecordTypeToDictionary.name}会员"
                });
                DataSource.Columns.Add(v_recharge_card_type);
            }

            //按支付渠道分类添加遍历根据支付方式增加
            foreach (var cashierWayModel in base_CashierWayModelList)
            {
                // Cashier columns are named by v_no, while payments are matched later by pk; both
                // come from the same cashier-way model, so each column receives its own channel's
                // sum.
                headers1.Add(new HeaderTemplate()
                {
                    ColmunIndex = ++ab,
                    ColmunSpan = 0,
                    PropertyName = $"cashier_{cashierWayModel.v_no}",
                    ColmunUnitType = "",
                    ColmunWidth = 1,
                    HeaderName = $"{cashierWayModel.v_payment_way}金额"
                });
                DataSource.Columns.Add($"cashier_{cashierWayModel.v_no}");
            }

            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "m_hyzfpay",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "会员总支付"
            });
            DataSource.Columns.Add("m_hyzfpay");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "i_totalorders",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "账单总数"
            });
            DataSource.Columns.Add("i_totalorders");

            // The version only picks the header text; the column name stays i_maleorfemale_class,
            // so the row fill below is the same in every version.
            switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.Musical:
                case GarviTro.VersionManager.SoftVersionType.SoftVersionTypeVipPro:
                case GarviTro.VersionManager.SoftVersionType.ZenrarenMcV7:
                    headers1.Add(new HeaderTemplate()
                    {
                        ColmunIndex = ++ab,
                        ColmunSpan = 0,
                        PropertyName = "i_maleorfemale_class",
                        ColmunUnitType = "",
                        ColmunWidth = 1,
                        HeaderName = $"买钟次数"
                    });
                    DataSource.Columns.Add("i_maleorfemale_class");
                    break;
                default:
                    headers1.Add(new HeaderTemplate()
                    {
                        ColmunIndex = ++ab,
                        ColmunSpan = 0,
                        PropertyName = "i_maleorfemale_class",
                        ColmunUnitType = "",
                        ColmunWidth = 1,
                        HeaderName = $"男/女"
                    });
                    DataSource.Columns.Add("i_maleorfemale_class");
                    break;
            }
            //列头添加遍历根据技师类型增加
            if (base_HandTypeModelList != null && base_HandTypeModelList.Count > 0)
            {
                foreach (var typeModel in base_HandTypeModelList)
                {
                    headers1.Add(new HeaderTemplate()
                    {
                        ColmunIndex = ++ab,
                        ColmunSpan = 0,
                        PropertyName = $"typeId_{typeModel.v_no}",
                        ColmunUnitType = "",
                        ColmunWidth = 1,
                        HeaderName = typeModel.v_name
                    });
                    DataSource.Columns.Add($"typeId_{typeModel.v_no}");
                }
            }
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "i_disCount",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "折扣金额"
            });
            DataSource.Columns.Add("i_disCount");
            headers1.Add(new HeaderTemplate()
            {
                ColmunIndex = ++ab,
                ColmunSpan = 0,
                PropertyName = "cash_income",
                ColmunUnitType = "",
                ColmunWidth = 1,
                HeaderName = "现金流水"
            });
            DataSource.Columns.Add("cash_income");

            // The single top header spans ab, the last column index. Example: with 2 recharge
            // types, 3 cashier ways and 2 hand types there are 9+2+3+2+1+2+2 = 21 columns, indices
            // 0 to 20, so ColmunSpan is 20.
            headers0.Add(new HeaderTemplate()
            {
                ColmunIndex = 0,
                ColmunSpan = ab,
                HeaderName = "日报统计详细信息",
            });

            // A null or empty day list leaves the table with columns but no rows, not even the
            // total row.
            if (dayList != null && dayList.Count > 0)
            {
                // The total row is filled alongside the day rows but added only after them, so it
                // ends up last; its i_id cell holds the label where day rows hold a day.
                var dataRowTotal = DataSource.NewRow();
                dataRowTotal["i_id"] = "总计";
                foreach (var day in dayList)
                {
                    var dataRow = DataSource.NewRow();
                    // The parameters are reused as the day's inclusive bounds by formatting the
                    // day as text and parsing it back. The full range is no longer needed, since
                    // all lists are already loaded. A time such as 23:59:59.5 falls after this end
                    // and before the next day's start, so it matches no day.
                    startTime = Convert.ToDateTime(Convert.ToDateTime(day).ToString("yyyy-MM-dd 00:00:00"));
                    endTime = Convert.ToDateTime(Convert.ToDateTime(day).ToString("yyyy-MM-dd 23:59:59"));

                    // Each list is filtered on its own time field: shifts by end time; checkouts,
                    // members, order items, time-detail records and consumption by create time;
                    // orders and both recharge lists by pay time; payments by t_time.
                    shiftList = shit_recordList.Where(shift => shift.t_end_time >= startTime && shift.t_end_time <= endTime)
                        .ToList();
                    checkoutInfoList = checkoutInfoModelList.Where(checkout =>
                        checkout.t_create_time >= startTime && checkout.t_create_time <= endTime).ToList();
                    order_dataList = bill_OrderData.Where(orderData =>
                        orderData.t_pay_time >= startTime && orderData.t_pay_time <= endTime).ToList();
                    paymentList = bill_Payment
                        .Where(payment => payment.t_time >= startTime && payment.t_time <= endTime).ToList();
                    mem_listData = mem_DataList.Where(mem => mem.t_create_time >= startTime && mem.t_create_time <= endTime)
                        .ToList();
                    rechargeRecordList = mem_RechargeRecord
                        .Where(memRechargeRecord => memRechargeRecord.t_pay_time >= startTime && memRechargeRecord.t_pay_time <= endTime).ToList();
                    rechargeRecordTimeList = mem_Recharge_Time_Record.Where(record =>
                            record.t_pay_time >= startTime && record.t_pay_time <= endTime)
                        .ToList();
                    order_itemsList = bill_OrderItem.Where(record =>
                            record.t_create_time >= startTime && record.t_create_time <= endTime)
                        .ToList();
                    rechargeRecordTimeDetailList = mem_RechargeRecordTimeTypeDetail.Where(record =>
                        record.t_create_time >= startTime &&
                        record.t_create_time <= endTime).ToList();
                    consumptionList = mem_ConsumptionList.Where(record =>
                        record.t_create_time >= startTime && record.t_create_time <= endTime).ToList();
                    // i_id holds the day value itself, not a shift number.
                    dataRow["i_id"] = day;
                    dataRow["v_money"] = checkoutInfoList.Sum(checkoutInfo => checkoutInfo.f_real_income);
                    // Each total cell is updated right after its day cell, by converting the
                    // running total and the day value from text and adding them. A new column
                    // needs both lines, or its total cell stays empty.
                    dataRowTotal["v_money"] = dataRowTotal["v_money"].ToString().ConvertStringToDecimal() + dataRow["v_money"].ToString().ConvertStringToDecimal();
                    dataRow["v_c_other_money"] = checkoutInfoList.Sum(checkoutInfo => checkoutInfo.v_other_money);
                    dataRowTotal["v_c_other_money"] = dataRowTotal["v_c_other_money"].ToString().ConvertStringToDecimal() + dataRow["v_c_other_money"].ToString().ConvertStringToDecimal();
                    // The cell is the checkouts' v_c_rh_money sum less their v_other_money sum;
                    // checkouts summing 500 and 120 give 380.
                    dataRow["v_other_money"] = (checkoutInfoList.Sum(checkoutInfo => checkoutInfo.v_c_rh_money) -
                                                checkoutInfoList.Sum(a => a.v_other_money));
                    dataRowTotal["v_other_money"] = dataRowTotal["v_other_money"].ToString().ConvertStringToDecimal() + dataRow["v_other_money"].ToString().ConvertStringToDecimal();
                    // Stored-value money adds three sums: recharge f_recharge_sum, recharge
                    // m_account_money and time-recharge f_realitys.
                    dataRow["v_sk_money"] = (rechargeRecordList.Sum(record => record.f_recharge_sum) +
                                             rechargeRecordList.Sum(record => record.m_account_money) +
                                             rechargeRecordTimeList.Sum(record => record.f_realitys));
                    dataRowTotal["v_sk_money"] = dataRowTotal["v_sk_money"].ToString().ConvertStringToDecimal() + dataRow["v_sk_money"].ToString().ConvertStringToDecimal();
                    dataRow["sk_time_money"] = rechargeRecordList.Sum(record => record.f_give_total);
                    dataRowTotal["sk_time_money"] = dataRowTotal["sk_time_money"].ToString().ConvertStringToDecimal() + dataRow["sk_time_money"].ToString().ConvertStringToDecimal();
                    // f_give_total is counted here and also alone in sk_time_money above; this
                    // cell adds the time-recharge m_other_account to it.
                    dataRow["v_zs_money"] = rechargeRecordList.Sum(record => record.f_give_total) +
                                            rechargeRecordTimeList.Sum(record => record.m_other_account);
                    dataRowTotal["v_zs_money"] = dataRowTotal["v_zs_money"].ToString().ConvertStringToDecimal() + dataRow["v_zs_money"].ToString().ConvertStringToDecimal();
                    // m_hyzfpay starts as checkout v_c_rh_money plus recharge f_give_total plus
                    // time-recharge m_other_account, and the cashier loop reduces it before it is
                    // written. m_hyzfpay1 swaps the last two terms for f_recharge_sum and
                    // m_cashier_money and becomes the i_totalorders cell.
                    var m_hyzfpay = checkoutInfoList.Sum(checkoutInfo => checkoutInfo.v_c_rh_money) +
                                    rechargeRecordList.Sum(record => record.f_give_total) +
                                    rechargeRecordTimeList.Sum(record => record.m_other_account);
                    var m_hyzfpay1 = checkoutInfoList.Sum(checkoutInfo => checkoutInfo.v_c_rh_money) +
                                     rechargeRecordList.Sum(record => record.f_recharge_sum) +
                                     rechargeRecordTimeList.Sum(record => record.m_cashier_money);
                    // The grouped record lists span the whole range, so each type's records are
                    // filtered to the day again. The day's time-recharge records are matched on
                    // the raw, unreplaced type name. A name found only in time-recharge records
                    // has no column, so its m_other_account lands in no type column. Example:
                    // f_give_total 50 plus m_other_account 30 writes 80.
                    foreach (var rechargeRecordTypeToDictionary in mem_RechargeRecordTypeName)
                    {
                        var v_recharge_card_type =
                            rechargeRecordTypeToDictionary.name.Replace(" 时长", "(时长)");
                        var recordList = rechargeRecordTypeToDictionary.recordList.Where(record =>
                                record.t_pay_time >= startTime && record.t_pay_time <= endTime)
                            .ToList();
                        var timeList = rechargeRecordTimeList.Where(record =>
                            record.v_hy_lx_name == rechargeRecordTypeToDictionary.name).Sum(record => record.m_other_account);
                        dataRow[v_recharge_card_type] = recordList.Sum(record => record.f_give_total) + timeList;
                        dataRowTotal[v_recharge_card_type] = dataRowTotal[v_recharge_card_type].ToString().ConvertStringToDecimal() + dataRow[v_recharge_card_type].ToString().ConvertStringToDecimal();
                    }

                    // The bill count column receives m_hyzfpay1, a sum of money amounts.
                    dataRow["i_totalorders"] = m_hyzfpay1;
                    dataRowTotal["i_totalorders"] = dataRowTotal["i_totalorders"].ToString().ConvertStringToDecimal() + dataRow["i_totalorders"].ToString().ConvertStringToDecimal();

                    //根据支付方式遍历增加
                    foreach (var cashierWay in base_CashierWayModelList)
                    {
                        // Payments are matched to a channel by its key (i_cashierway_pk).
                        var temp_cashier = paymentList
                            .Where(payment =>
                                payment.i_cashierway_pk == cashierWay.pk).Sum(record => record.f_real_money);
                        // Only channels with i_payment_type 1 reduce m_hyzfpay; 1000 with 300 paid
                        // through such a channel leaves 700. The m_hyzfpay cell is written after
                        // this loop, so the subtraction must stay ahead of that assignment.
                        if (cashierWay.i_payment_type == 1)
                        {
                            m_hyzfpay -= temp_cashier;
                        }

                        // Every channel gets its day sum, 0 when it has no payments, whether or
                        // not it reduced m_hyzfpay.
                        dataRow["cashier_" + cashierWay.v_no] = temp_cashier;
                        dataRowTotal["cashier_" + cashierWay.v_no] = dataRowTotal["cashier_" + cashierWay.v_no].ToString().ConvertStringToDecimal() + dataRow["cashier_" + cashierWay.v_no].ToString().ConvertStringToDecimal();
                    }

                    // Consumption i_total_count_chusu is summed here.
                    dataRow["zs_time_money"] = consumptionList.Sum(record => record.i_total_count_chusu);
                    dataRowTotal["zs_time_money"] = dataRowTotal["zs_time_money"].ToString().ConvertStringToDecimal() + dataRow["zs_time_money"].ToString().ConvertStringToDecimal();
                    // Given time is summed from the time-recharge detail records of the day.
                    dataRow["i_g_time"] = rechargeRecordTimeDetailList.Sum(record => record.i_g_time);
                    dataRowTotal["i_g_time"] = dataRowTotal["i_g_time"].ToString().ConvertStringToDecimal() + dataRow["i_g_time"].ToString().ConvertStringToDecimal();
                    dataRow["m_hyzfpay"] = m_hyzfpay;
                    dataRowTotal["m_hyzfpay"] = dataRowTotal["m_hyzfpay"].ToString().ConvertStringToDecimal() + dataRow["m_hyzfpay"].ToString().ConvertStringToDecimal();
                    // The cell holds the sum of i_totalorders over the day's non-negative-status
                    // orders, whichever header the version gave it.
                    dataRow["i_maleorfemale_class"] = order_dataList.Sum(orderData => orderData.i_totalorders);
                    dataRowTotal["i_maleorfemale_class"] = dataRowTotal["i_maleorfemale_class"].ToString().ConvertStringToDecimal() + dataRow["i_maleorfemale_class"].ToString().ConvertStringToDecimal();

                    if (base_HandTypeModelList != null && base_HandTypeModelList.Count > 0)
                    {
                        foreach (var typeModel in base_HandTypeModelList)
                        {
                            // Counts orders, not money, and restarts at 0 for each hand type.
                            var utilization_rate = 0;

                            // Hands are tied to a type by i_type_pk equal to the type's pk. Each
                            // hand's day orders are then counted and added; two hands with 3 and 2
                            // orders give 5.
                            hand_InfoList =
                                base_HandInfoModelList.Where(
                                        handInfo => handInfo.i_type_pk.Equals(typeModel.pk))
                                    .ToList();
                            if (hand_InfoList != null && hand_InfoList.Count > 0)
                            {
                                foreach (var t_hand_I in hand_InfoList)
                                {
                                    // The hand orders come from the whole requested range, so
                                    // they are filtered to the current day by pay time, as the
                                    // order list above is.
                                    var order_dataL = bill_OrderData1.Where(orderData => orderData.v_hand_no == t_hand_I.v_no && orderData.t_pay_time >= startTime && orderData.t_pay_time <= endTime);
                                    if (order_dataL != null)
                                    {
                                        utilization_rate += order_dataL.Count();
                                    }
                                }
                            }

                            // A type with no hands, or with hands that have no orders that day,
                            // writes 0.
                            dataRow["typeId_" + typeModel.v_no] = utilization_rate;
                            dataRowTotal["typeId_" + typeModel.v_no] = dataRowTotal["typeId_" + typeModel.v_no].ToString().ConvertStringToDecimal() + dataRow["typeId_" + typeModel.v_no].ToString().ConvertStringToDecimal();
                        }
                    }

                    // Order items with v_cashier_no set add their m_price to the discount column,
                    // and items with v_buyitemno set add theirs to cash income; an item with both
                    // set counts in both.
                    dataRow["i_disCount"] = order_itemsList.Where(records => records.v_cashier_no != null)
                        .Sum(record => record.m_price);
                    dataRowTotal["i_disCount"] = dataRowTotal["i_disCount"].ToString().ConvertStringToDecimal() + dataRow["i_disCount"].ToString().ConvertStringToDecimal();
                    dataRow["cash_income"] = order_itemsList.Where(records => records.v_buyitemno != null).Sum(record => record.m_price);
                    dataRowTotal["cash_income"] = dataRowTotal["cash_income"].ToString().ConvertStringToDecimal() + dataRow["cash_income"].ToString().ConvertStringToDecimal();
                    // Each day row is added once filled, so rows follow the order of the day list.
                    DataSource.Rows.Add(dataRow);
                }

                // Added after the loop, the total row is always the table's last row.
                DataSource.Rows.Add(dataRowTotal);
            }
        }
    }
}

/*
 * Builds the shift handover report (a ShiftDataModel) from the shift record, the lists the caller
 * passes in, and further lookups through the singleton managers for members, bills, operators,
 * cashier ways, tickets, rooms and goods. GetShiftData runs its sections in a fixed order and
 * writes all of them into one model. f_cash_money is a running total that several sections add to:
 * member recharges, time cards, deposits, bill payments, tickets and card payments. Later sections
 * merge into rows that earlier ones created, so reordering the sections changes the report. Some
 * passed-in items are changed in place, for example operator names and f_xiaofei_money.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex;
using System.Data;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.TicketManagement;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class ShiftManager
    {
        #region  获取软收入班报数据
        /// <summary>
        /// 获取软收入班报数据
        /// </summary>
        /// <returns></returns>
        public ShiftDataModel GetShiftData(emp_shift shiftModel,//交班记录
            List<bill_order_data> orderModelList, List<bill_checkout_info> checkoutInfoList, List<bill_payment> paymentList, List<bill_order_item> orderGoodList,
            List<mem_recharge_record> rechargeRecordList, List<mem_recharge_time_record> rechargeTimeList, //会员充值/自由充值/次卡充值集合
            List<mem_consumption> hyxfInfolist,//会员消费
            List<mem_handlecard_pay_record> memHandlecardList,//会员卡支付集合
            List<mem_recharge_time_record> rechargeTimeRecordModelList,//会员次卡缴费记录
            int i_jiaoban_show_shift_chage_time,
            List<base_hand_info> handInfoList, List<base_hand_type> handTypeList, List<bill_coupon_verification_record> m_couponVerificationList)
        {
            // Every section fills this one instance. The ticket section and the payment totals
            // look up rows added by earlier sections, so the model must collect results from start
            // to finish.
            ShiftDataModel model = new ShiftDataModel();
            #region 会员充值记录
            // A null or empty recharge list skips the whole member recharge block, and its totals
            // and lists keep the model's initial values. The time-card block below still adds its
            // own amounts.
            if (rechargeRecordList != null && rechargeRecordList.Count > 0)
            {
                // The three totals come from different columns: f_recharge_total, f_recharge_sum
                // and f_give_total. The time-card block later adds to the first two with += using
                // its own columns, so these assignments must come first.
                model.f_chongzhi_money = rechargeRecordList.Sum(m => m.f_recharge_total);
                model.f_shichong_money = rechargeRecordList.Sum(m => m.f_recharge_sum);
                model.f_cz_zengsong_money = rechargeRecordList.Sum(m => m.f_give_total);


                // One memRechangeWayList row is made per pay kind name. Its amount is the sum of
                // f_should_pay and its count is the number of records. Its payType is the
                // i_pay_kind of the first record in the group, so records that share a name but
                // differ in kind take the first record's kind.
                foreach (var item in rechargeRecordList.GroupBy(m => m.v_pay_kind_name, m => m))
                {
                    List<mem_recharge_record> memRechargelist = item.ToList();
                    if (memRechargelist != null && memRechargelist.Count != 0)
                    {
                        ShiftItemModel Item = new ShiftItemModel();
                        Item.f_money = memRechargelist.Sum(m => m.f_should_pay);
                        Item.i_time = memRechargelist.Count;
                        Item.v_name = memRechargelist[0].v_pay_kind_name;
                        Item.payType = (int)memRechargelist[0].i_pay_kind;
                        model.memRechangeWayList.Add(Item);

                        // temp is the group's first record. Its i_pay_kind alone decides whether
                        // the whole group counts as cash. For example, three records of 100, 50
                        // and 20 whose first record has kind 0 add 170 to f_cash_money.
                        var temp = memRechargelist.FirstOrDefault();
                        if (temp != null)
                        {
                            if (temp.i_pay_kind == 0)
                            {
                                model.f_cash_money += Item.f_money;
                            }
                        }
                    }
                }

                //会员充值类型
                foreach (var item in rechargeRecordList.GroupBy(m => m.v_recharged_name).ToList())
                {
                    // This second grouping is by v_recharged_name and fills memTypeList, again
                    // summing f_should_pay. The same records are counted once in each of the two
                    // lists.
                    ShiftItemModel Item = new ShiftItemModel();
                    Item.f_money = item.Sum(m => m.f_should_pay);
                    Item.i_time = item.ToList().Count;
                    Item.v_name = item.Key;
                    model.memTypeList.Add(Item);
                }
            }
            #endregion

            #region 次卡记录
            // Time-card amounts stack on the member recharge totals. f_should_pay goes into
            // f_chongzhi_money and f_realitys into f_shichong_money. Cash is chosen through the
            // PayWayType.xianjin enum value, not through the literal 0 used for member recharges.
            if (rechargeTimeList != null && rechargeTimeList.Count > 0)
            {
                model.f_chongzhi_money += rechargeTimeList.Sum(m => m.f_should_pay);
                model.f_shichong_money += rechargeTimeList.Sum(m => m.f_realitys);
                model.f_cash_money += rechargeTimeList.Where(m => m.i_pay_kind == (int)Enums.PayWayType.xianjin).ToList().Sum(n => n.f_should_pay);
            }

            if (rechargeTimeList != null && rechargeTimeList.Count > 0)
            {
                // The charge count sums i_count over the detail records of each time-card record
                // whose i_type is not 1, using one lookup per record. For example, two qualifying
                // records whose details hold 5 and 3 give 8, and a record with i_type 1 adds
                // nothing.
                int mem_charge_times = 0;
                foreach (var item in rechargeTimeList)
                {
                    if (item.i_type != 1)
                    {
                        List<mem_recharge_time_detail_record> mem_recharge_time_detail_List = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
                        mem_charge_times += mem_recharge_time_detail_List.Sum(m => m.i_count);
                    }
                }

                model.i_mem_charge_times = mem_charge_times;

                // The time-card records are grouped by pay kind name so they can be folded into
                // the same memRechangeWayList the member recharge block built.
                foreach (var item in rechargeTimeList.GroupBy(m => m.v_pay_kind_name, m => m).ToList())
                {
                    //会员支付方式）
                    List<mem_recharge_time_record> memRechargelist = item.ToList();
                    if (memRechargelist != null && memRechargelist.Count != 0)
                    {
                        // The match is by v_name only. When a member recharge row of the same name
                        // exists, it keeps its payType and f_should_pay-based amount and also
                        // receives this group's total and count. For example, a row at 200 and 2
                        // plus a group of 90 and 1 becomes 290 and 3.
                        ShiftItemModel TimeType = model.memRechangeWayList.FirstOrDefault(m => m.v_name == memRechargelist[0].v_pay_kind_name);
                        if (TimeType != null)
                        {
                            // An existing row grows by f_realitys, the same amount a new row below
                            // starts from.
                            TimeType.f_money += memRechargelist.Sum(m => m.f_realitys);
                            TimeType.i_time += memRechargelist.Count;
                        }
                        else
                        {
                            TimeType = new ShiftItemModel();
                            TimeType.f_money = memRechargelist.Sum(m => m.f_realitys);
                            TimeType.i_time = memRechargelist.Count();
                            TimeType.v_name = memRechargelist[0].v_pay_kind_name;
                            TimeType.payType = (int)memRechargelist[0].i_pay_kind;
                            model.memRechangeWayList.Add(TimeType);
                        }
                    }
                }

                //会员充值类型）
                foreach (var item in rechargeTimeList.GroupBy(m => m.v_recharged_name).ToList())
                {
                    // The group's first record carries the same v_recharged_name as item.Key. A
                    // matching memTypeList row from the member block is extended, and otherwise a
                    // new row is added with f_realitys as its amount.
                    ShiftItemModel TimeType = model.memTypeList.FirstOrDefault(m => m.v_name == item.ToList().FirstOrDefault().v_recharged_name);
                    if (TimeType != null)
                    {
                        TimeType.f_money += item.ToList().Sum(m => m.f_realitys);
                        TimeType.i_time += item.ToList().Count;
                    }
                    else
                    {
                        TimeType = new ShiftItemModel();
                        TimeType.f_money = item.ToList().Sum(m => m.f_realitys);
                        TimeType.i_time = item.ToList().Count;
                        TimeType.v_name = item.Key;
                        model.memTypeList.Add(TimeType);
                    }
                }
            }

            //增加统计el单个会员次卡使用次数
            if (rechargeTimeList != null && rechargeTimeList.Count > 0 && i_jiaoban_show_shift_chage_time == 1)
            {
                // When the per-member option equals 1, the charge count is worked out again with
                // the same rule and the same lookups as above, and i_mem_charge_times is
                // overwritten.
                int mem_charge_times = 0;
                foreach (var item in rechargeTimeList)
                {
                    if (item.i_type != 1)
                    {
                        List<mem_recharge_time_detail_record> mem_recharge_time_detail_List = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
                        mem_charge_times += mem_recharge_time_detail_List.Sum(m => m.i_count);
                    }
                }

                model.i_mem_charge_times = mem_charge_times;

                #region 会员次卡使用情况
                // Unlike the count above, this collects detail records for every time-card record,
                // including those with i_type 1. Lookups that return null or an empty list are
                // skipped.
                List<mem_recharge_time_detail_record> mem_recharge_time_detail_List_all = new List<mem_recharge_time_detail_record>();
                foreach (var item in rechargeTimeList)
                {
                    List<mem_recharge_time_detail_record> mem_recharge_time_detail_List = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
                    if (mem_recharge_time_detail_List != null && mem_recharge_time_detail_List.Count > 0)
                    {
                        mem_recharge_time_detail_List_all.AddRange(mem_recharge_time_detail_List);
                    }
                }

                if (mem_recharge_time_detail_List_all.Count > 0)
                {
                    // The details are grouped by v_mem_pk. Each member becomes one
                    // memChargeTimeRecordList row whose name is the member key, whose count is the
                    // sum of i_count and whose amount is the sum of the details' f_realitys.
                    var mem_recharge_time_detail_List_all2 = (from a in mem_recharge_time_detail_List_all
                                                              group a by a.v_mem_pk into g
                                                              select new
                                                              {
                                                                  memNo = g.Key,
                                                                  timeList = g.ToList()
                                                              }).ToList();

                    foreach (var item in mem_recharge_time_detail_List_all2)
                    {
                        ShiftItemModel mem_time_model = new ShiftItemModel();
                        mem_time_model.v_name = item.memNo;
                        mem_time_model.i_time = item.timeList.Sum(m => m.i_count);
                        mem_time_model.f_money = item.timeList.Sum(m => m.f_realitys);

                        model.memChargeTimeRecordList.Add(mem_time_model);
                    }
                }
                #endregion
            }

            // The member consumption figures are built only from consumptions that can be matched
            // to bill payments of type MemInfoXiaofei. The paymentList argument is filtered here
            // before the bill section's null checks.
            if (hyxfInfolist != null && hyxfInfolist.Count > 0)
            {
                List<bill_payment> m_bpList = paymentList.Where(m => m.i_type == (int)Enums.CashierYingshoukuanType.MemInfoXiaofei).ToList();

                if (m_bpList != null && m_bpList.Count > 0)
                {
                    List<mem_consumption> hyxfInfolist_seach = new List<mem_consumption>();
                    foreach (var item in hyxfInfolist)
                    {
                        // Each consumption's f_xiaofei_money is overwritten on the caller's object
                        // with the sum of the payments whose v_order_id equals its v_dd_no. For
                        // example, payments of 30 and 20 give 50. Consumptions with no matching
                        // payment are left out of the report.
                        string orderNo = item.v_dd_no;
                        List<bill_payment> hyxfInfolist_into = m_bpList.Where(m => m.v_order_id == orderNo).ToList();
                        if (hyxfInfolist_into != null && hyxfInfolist_into.Count > 0)
                        {
                            decimal sumMoney = 0;
                            hyxfInfolist_into.ForEach(s =>
                            {
                                sumMoney += s.f_money;
                            });
                            item.f_xiaofei_money = sumMoney;
                            hyxfInfolist_seach.Add(item);
                        }
                    }

                    if (hyxfInfolist_seach != null && hyxfInfolist_seach.Count > 0)
                    {
                        // The matched consumptions are grouped by v_guest_type. Each group becomes
                        // one memXfList row holding the recomputed amounts and the number of
                        // consumptions.
                        List<IGrouping<string, mem_consumption>> hyxfInfolist_group = hyxfInfolist_seach.GroupBy(m => m.v_guest_type).ToList();
                        if (hyxfInfolist_group != null && hyxfInfolist_group.Count > 0)
                        {
                            foreach (var item in hyxfInfolist_group)
                            {
                                ShiftItemModel Item_m = new ShiftItemModel();
                                Item_m.f_money = item.Sum(m => (decimal)m.f_xiaofei_money);
                                Item_m.i_time = item.ToList().Count;
                                Item_m.v_name = item.Key;
                                model.memXfList.Add(Item_m);
                            }
                        }
                    }
                }
            }
            #endregion

            #region 获取当前班次的押金
            // Deposits are not passed in but fetched by the shift's pk, so shiftModel is read here
            // even though the bill section below tests it for null.
            model.f_deposit_money = 0;
            List<bill_deposit_data> billDepositModels = BillsManager.Instance.GetBillDepositJBModelList(shiftModel.pk);
            if (billDepositModels != null && billDepositModels.Count > 0)
            {
                // f_deposit_money is summed before any pairs are removed, so it still includes the
                // deposits that the loop below drops from the per-way breakdown.
                model.f_deposit_money = billDepositModels.Sum(m => m.f_money);
                // The loop walks over a copy because it removes items from billDepositModels, and
                // removing from the list being enumerated would throw.
                List<bill_deposit_data> templist = new List<bill_deposit_data>(billDepositModels);//用来减少收支项目的现金支付,把已挂账的退回和转收入或支出从集合中移除
                bill_deposit_data depositModel = null;
                foreach (var item in templist)
                {
                    // A deposit with i_type 0 is paired with any record in the same room that has
                    // i_tzhz_type 1, and other deposits with one that has i_tzhz_type 2. The
                    // search runs over the current list, so records already removed are not
                    // matched again. When a match is found, both records leave the breakdown.
                    if (item.i_type == 0)
                    {
                        depositModel = billDepositModels.FirstOrDefault(m => m.i_tzhz_type == 1 && m.v_room_pk == item.v_room_pk);
                    }
                    else
                    {
                        depositModel = billDepositModels.FirstOrDefault(m => m.i_tzhz_type == 2 && m.v_room_pk == item.v_room_pk);
                    }
                    if (depositModel != null)
                    {
                        billDepositModels.Remove(item);
                        billDepositModels.Remove(depositModel);
                    }

                }
                // The remaining deposits are grouped by v_cashier_way_name. The count includes
                // only i_type 0 rows, while the amount sums every row. For example, a deposit of
                // 300 and an i_type 1 record of -100 give a count of 1 and an amount of 200.
                var modelList = from item in billDepositModels.ToList()
                                group item by item.v_cashier_way_name into o
                                select o;

                foreach (var item in modelList.ToList())
                {
                    List<bill_deposit_data> itemList = item.ToList();
                    if (itemList != null && itemList.Count != 0)
                    {
                        ShiftItemModel modelItem = new ShiftItemModel();
                        modelItem.i_time = itemList.Where(m => m.i_type == 0).ToList().Count;
                        modelItem.v_name = itemList[0].v_cashier_way_name;
                        modelItem.f_money = itemList.Sum(m => m.f_money);
                        // Deposit rows always carry payType 0. A group whose amounts cancel to
                        // zero is not listed.
                        modelItem.payType = 0;

                        if (modelItem.f_money != 0)
                        {
                            model.depositPaymentMethod.Add(modelItem);
                        }
                    }
                }
                // Only the remaining i_type 0 deposits paid by the Xianjin cashier way count as
                // cash, so paired deposits removed above add nothing.
                model.f_cash_money += billDepositModels.Where(m => { return m.i_type == 0 && m.i_cashier_way_type == (int)Enums.CashierYingshoukuanType.Xianjin; }).Sum(m => m.f_money);
            }
            #endregion

            #region 账单统计
            // Bill statistics need the shift plus non-empty orders, checkouts and payments. If any
            // is missing, every figure in this block keeps its default. The ticket section then
            // has no cashier way rows to merge into and creates its own.
            if (shiftModel != null && orderModelList != null && orderModelList.Count > 0
                       && checkoutInfoList != null && checkoutInfoList.Count > 0
                       && paymentList != null && paymentList.Count > 0)
            {
                model.i_consumption_count = orderModelList.Count;
                //顾客总数
                var consumption_person = orderModelList.Where(d => !d.v_room_no.StartsWith("crj")).Sum(m => m.i_person);
                // The head count leaves out orders whose room number starts with "crj", but the
                // income divided by it below comes from every order. For example, incomes of 100
                // and 150 with 2 and 3 people plus a "crj" order of 50 give 300 / 5 = 60.
                if (consumption_person == 0)
                {
                    model.f_consumption_per_person = 0;
                }
                else
                {
                    model.f_consumption_per_person = (decimal)(orderModelList.Sum(m => m.f_should_income_total) / consumption_person);
                }

                // A checkout gets a ladder person name only when its pk is non-empty, is not "0"
                // and its i_ladder_person_type is 0. The name is taken from the first column of
                // the first row that the operator lookup returns, with one lookup per checkout.
                checkoutInfoList.ForEach(item =>
                {
                    if (item.v_ladder_person_pk != null && item.v_ladder_person_pk != "" && item.v_ladder_person_pk != "0")
                    {
                        //分享人业绩信息
                        if (item.i_ladder_person_type == 0)
                        {
                            DataTable dt = OperatorManager.Instance.GetOperatorById(item.v_ladder_person_pk);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                item.v_ladder_person_name = dt.Rows[0][0].ToString();
                            }
                        }
                    }
                });

                // Dish person names are written onto the caller's order objects from the
                // v_real_name column, with one operator lookup per order that has a non-empty pk
                // other than "0".
                orderModelList.ForEach(m =>
                 {
                     if (m.v_dish_person_pk != null && m.v_dish_person_pk != "" && m.v_dish_person_pk != "0")
                     {
                         DataTable temp = GarviTro.BLL.EmployeeManagement.OperatorManager.Instance.GetOperatorById(m.v_dish_person_pk);
                         if (temp != null && temp.Rows.Count > 0)
                         {
                             m.v_dish_person_name = temp.Rows[0]["v_real_name"].ToString();
                         }
                     }
                 });

                if (orderModelList.Count == 0)
                {
                    model.f_consumption_per_bill = 0;
                }
                else
                {
                    // The per-bill average uses f_total, while the per-person figure uses
                    // f_should_income_total. For example, totals of 120 and 80 over two orders
                    // give 100.
                    model.f_consumption_per_bill = orderModelList.Sum(m => m.f_total) / orderModelList.Count;
                }
                // The head count is cast to int for the model, so any fractional part of the
                // summed i_person is dropped.
                model.i_consumption_person = (int)consumption_person;
                model.i_should_income_money = checkoutInfoList.Sum(m => m.f_should_income);
                model.f_shishou_money = checkoutInfoList.Sum(m => m.f_real_income);
                // The total discount adds the five checkout discount columns to the orders'
                // f_jiaomianling_money. The separate fields below hold only the checkout parts, so
                // their sum can be smaller than this total.
                model.f_discounts_sum_money = checkoutInfoList.Sum(m => m.f_dixiao_money) + checkoutInfoList.Sum(m => m.f_zhekou_money) + checkoutInfoList.Sum(m => m.f_youhui_money) + checkoutInfoList.Sum(m => m.f_miandan_money) + checkoutInfoList.Sum(m => m.f_zengsong_money) + orderModelList.Sum(m => m.f_jiaomianling_money);
                model.f_dixiao_money = checkoutInfoList.Sum(m => m.f_dixiao_money);
                model.f_zhekou_money = checkoutInfoList.Sum(m => m.f_zhekou_money);
                model.f_youhui_money = checkoutInfoList.Sum(m => m.f_youhui_money);
                model.f_miandan_money = checkoutInfoList.Sum(m => m.f_miandan_money);
                model.f_zengsong_money = checkoutInfoList.Sum(m => m.f_zengsong_money);
                // This figure mixes sources: the orders' room jiaomianling amount plus the
                // checkouts' kt jiaomianling amount.
                model.f_jm_kt_room_money = orderModelList.Sum(m => m.f_room_jiaomianling_money) + checkoutInfoList.Sum(m => m.f_jiaomianling_kt_money);
                model.f_moling_money = (decimal)checkoutInfoList.Sum(m => m.f_moling_money);
                model.f_ladder_money = checkoutInfoList.Sum(m => m.f_ladder_money);

                // Returned items that have a return person get that person's name written in
                // place. The returned amount on the next statement sums f_return_money over every
                // TUICAI item, whether or not a person is set.
                orderGoodList.Where(m => m.i_return_flag == (int)Enums.TuicaiTeshustatus.TUICAI && m.v_return_person_pk != null && m.v_return_person_pk != "").ToList().ForEach(m =>
                {
                    DataTable dt = OperatorManager.Instance.GetOperatorById(m.v_return_person_pk);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        m.v_return_good_name = dt.Rows[0]["v_real_name"].ToString();
                    }
                });
                model.f_tuicai_money = orderGoodList.Where(m => m.i_return_flag == (int)Enums.TuicaiTeshustatus.TUICAI).Sum(m => m.f_return_money);

                paymentList.Where(x => x.v_operator_id != "" && x.v_operator_id != "0").ToList().ForEach(m =>
                {
                    DataTable dt = OperatorManager.Instance.GetOperatorById(m.v_operator_id);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        m.v_person_name = dt.Rows[0]["v_real_name"].ToString();
                    }
                });

                // Payments are grouped by v_cashier_way_name, but each row's label is built from
                // v_cashierway_name on the group's first payment. The row's payType is that
                // payment's i_type.
                foreach (var item in paymentList.GroupBy(m => m.v_cashier_way_name, m => m).ToList())
                {
                    List<bill_payment> shiftCashierWay = item.ToList();
                    if (shiftCashierWay != null && shiftCashierWay.Count != 0)
                    {
                        ShiftItemModel Item = new ShiftItemModel();
                        Item.f_money = shiftCashierWay.Sum(m => m.f_money);
                        Item.i_time = shiftCashierWay.Count;
                        bill_payment tempModel = shiftCashierWay.FirstOrDefault();


                        // For payments of i_type 6, the label gets a count in brackets: the sum of
                        // f_money_real plus the number of rows with i_hb_fz_flag 1, truncated to a
                        // whole number. For example, 2 and 3 with one flagged row give 6.
                        if (tempModel.i_type == 6)
                        {
                            decimal realMoney = shiftCashierWay.Sum(m => m.f_money_real);
                            List<bill_payment> hclist = shiftCashierWay.Where(m => m.i_hb_fz_flag == 1).ToList();
                            if (hclist != null)
                            {
                                realMoney = realMoney + hclist.Count;
                            }
                            Item.v_name = tempModel.v_cashierway_name + "(" + ((long)realMoney).ToString() + "张)";
                        }
                        else
                        {
                            Item.v_name = tempModel.v_cashierway_name;
                        }

                        Item.payType = (int)tempModel.i_type;
                        model.shiftCashierWayList.Add(Item);
                    }
                }

                // Cash from bills includes only Xianjin payments that have an operator id other
                // than "" or "0", unlike the per-way rows above, which include every payment.
                var paymentList2 = paymentList.Where(m => m.v_operator_id != "" && m.v_operator_id != "0").ToList();
                if (paymentList2 != null && paymentList2.Count > 0)
                {
                    model.f_cash_money += paymentList2.Where(m => { return m.i_type == (int)Enums.CashierYingshoukuanType.Xianjin; }).Sum(m => m.f_money);
                }

                // Payments are split using the configured cashier ways. When the matched way has
                // i_fictitious_collection_flag 1 the payment goes to the virtual list, and
                // otherwise to the shop list. A payment whose v_cashierway_pk matches no
                // configured way goes into neither list, and a null configuration leaves both
                // empty.
                List<bill_payment> shopPaymentList = new List<bill_payment>();
                List<bill_payment> virtualPaymentList = new List<bill_payment>();
                List<base_cashier_way> cashierWayModelList = CashierWayManager.Instance.GetCashierWayModelList();
                if (cashierWayModelList == null)
                {
                    cashierWayModelList = new List<base_cashier_way>();
                }
                foreach (var item in paymentList)
                {
                    base_cashier_way cashierWay = cashierWayModelList.FirstOrDefault(m => m.pk == item.v_cashierway_pk);
                    if (cashierWay != null)
                    {
                        if (cashierWay.i_fictitious_collection_flag == 1)//虚模收款
                        {
                            virtualPaymentList.Add(item);
                        }
                        else //实付收款
                        {
                            shopPaymentList.Add(item);
                        }
                    }
                }
                //实收
                #region 实收
                var shopPaymentListGroup = from item in shopPaymentList
                                           group item by item.v_cashierway_name into o
                                           select o;

                // The shop payments are grouped and labelled by v_cashierway_name and fill
                // shiftSSCashierWayList. The i_type 6 bracketed count works the same way as in the
                // overall list.
                foreach (var item in shopPaymentListGroup.ToList())
                {
                    List<bill_payment> shiftSSCashierWayList = item.ToList();
                    if (shiftSSCashierWayList != null && shiftSSCashierWayList.Count != 0)
                    {
                        ShiftItemModel Item = new ShiftItemModel();
                        Item.f_money = shiftSSCashierWayList.Sum(m => m.f_money);
                        Item.i_time = shiftSSCashierWayList.Count;
                        bill_payment tempModel = shiftSSCashierWayList.FirstOrDefault();


                        if (tempModel.i_type == 6)
                        {
                            decimal realMoney = shiftSSCashierWayList.Sum(m => m.f_money_real);
                            List<bill_payment> hclist = shiftSSCashierWayList.Where(m => m.i_hb_fz_flag == 1).ToList();
                            if (hclist != null)
                            {
                                realMoney = realMoney + hclist.Count;
                            }
                            Item.v_name = tempModel.v_cashierway_name + "(" + ((long)realMoney).ToString() + "张)";
                        }
                        else
                        {
                            Item.v_name = tempModel.v_cashierway_name;
                        }

                        Item.payType = (int)tempModel.i_type;
                        model.shiftSSCashierWayList.Add(Item);
                    }
                }
                #endregion
                //虚收
                #region 虚收

                var virtualPaymentListGroup = from item in virtualPaymentList
                                              group item by item.v_cashierway_name into o
                                              select o;

                // The virtual payments fill shiftXSCashierWayList with the same grouping,
                // labelling and i_type 6 count as the shop payments.
                foreach (var item in virtualPaymentListGroup.ToList())
                {
                    List<bill_payment> shiftXSCashierWayList = item.ToList();
                    if (shiftXSCashierWayList != null && shiftXSCashierWayList.Count != 0)
                    {
                        ShiftItemModel Item = new ShiftItemModel();
                        Item.f_money = shiftXSCashierWayList.Sum(m => m.f_money);
                        Item.i_time = shiftXSCashierWayList.Count;
                        bill_payment tempModel = shiftXSCashierWayList.FirstOrDefault();

                        if (tempModel.i_type == 6)
                        {
                            decimal realMoney = shiftXSCashierWayList.Sum(m => m.f_money_real);
                            List<bill_payment> hclist = shiftXSCashierWayList.Where(m => m.i_hb_fz_flag == 1).ToList();
                            if (hclist != null)
                            {
                                realMoney = realMoney + hclist.Count;
                            }
                            Item.v_name = tempModel.v_cashierway_name + "(" + ((long)realMoney).ToString() + "张)";
                        }
                        else
                        {
                            Item.v_name = tempModel.v_cashierway_name;
                        }

                        Item.payType = (int)tempModel.i_type;
                        model.shiftXSCashierWayList.Add(Item);
                    }
                }
                #endregion
            }
            #endregion

            #region 宾客消费
            // The ticket total restarts at zero and grows only when the shift is present and
            // tickets are found for its pk. The Sum over the nullable money values is unwrapped
            // with Value.
            model.f_ticket_monry = 0;
            List<ticket_infor_surface> ticketList;

            if (shiftModel != null)
            {
                ticketList = TicketInfoManager.Instance.GetTicketInforList(shiftModel.pk);
                if (ticketList != null && ticketList.Count > 0)
                {
                    model.f_ticket_monry += ticketList.Sum(m => m.f_money).Value;
                    //实收账户
                    #region
                    foreach (ticket_infor_surface item in ticketList)
                    {
                        // The first pass over the tickets merges each one into shiftCashierWayList
                        // by payType, not by name. Ticket payment types 0 to 3 map to payType 0 to
                        // 3 and type 4 maps to payType 6. Any other type is ignored. A matching
                        // row grows by f_amount in its count and f_money in its amount.
                        var modelItem = new ShiftItemModel();
                        if (item.i_payment_type == 0) //备用金支付
                        {
                            // Only type 0 tickets add to f_cash_money, whether they merge into an
                            // existing payType 0 row or create one. For example, a ticket with an
                            // amount of 2 and money of 40 turns a row at 5 and 500 into 7 and 540
                            // and adds 40 to cash.
                            modelItem = model.shiftCashierWayList.Where(m => m.payType == 0).FirstOrDefault();
                            if (modelItem != null)
                            {
                                modelItem.i_time += item.f_amount.Value;
                                modelItem.f_money += item.f_money.Value;

                                model.f_cash_money += item.f_money.Value;
                            }
                            else
                            {
                                modelItem = new ShiftItemModel();
                                modelItem.f_money = item.f_money.Value;
                                modelItem.i_time = item.f_amount.Value;
                                modelItem.v_name = "备用金";
                                modelItem.payType = 0;
                                model.shiftCashierWayList.Add(modelItem);


                                model.f_cash_money += item.f_money.Value;
                            }

                        }
                        else if (item.i_payment_type == 1)//纸质免单
                        {
                            modelItem = model.shiftCashierWayList.Where(m => m.payType == 1).FirstOrDefault();
                            if (modelItem != null)
                            {
                                modelItem.i_time += item.f_amount.Value;
                                modelItem.f_money += item.f_money.Value;
                            }
                            else
                            {
                                modelItem = new ShiftItemModel();
                                modelItem.f_money = item.f_money.Value;
                                modelItem.i_time = item.f_amount.Value;
                                modelItem.v_name = "纸质免单";
                                modelItem.payType = 1;
                                model.shiftCashierWayList.Add(modelItem);
                            }

                        }
                        else if (item.i_payment_type == 2)//纸质赠送
                        {
                            modelItem = model.shiftCashierWayList.Where(m => m.payType == 2).FirstOrDefault();
                            if (modelItem != null)
                            {
                                modelItem.i_time += item.f_amount.Value;
                                modelItem.f_money += item.f_money.Value;
                            }
                            else
                            {
                                modelItem = new ShiftItemModel();
                                modelItem.f_money = item.f_money.Value;
                                modelItem.i_time = item.f_amount.Value;
                                modelItem.v_name = "纸质赠送";
                                modelItem.payType = 2;
                                model.shiftCashierWayList.Add(modelItem);
                            }

                        }
                        else if (item.i_payment_type == 3)//纸质折扣
                        {
                            modelItem = model.shiftCashierWayList.Where(m => m.payType == 3).FirstOrDefault();
                            if (modelItem != null)
                            {
                                modelItem.i_time += item.f_amount.Value;
                                modelItem.f_money += item.f_money.Value;
                            }
                            else
                            {
                                modelItem = new ShiftItemModel();
                                modelItem.f_money = item.f_money.Value;
                                modelItem.i_time = item.f_amount.Value;
                                modelItem.v_name = "纸质折扣";
                                modelItem.payType = 3;
                                model.shiftCashierWayList.Add(modelItem);
                            }

                        }
                        else if (item.i_payment_type == 4) //纸质俸金
                        {
                            // Ticket type 4 is matched against, and stored as, payType 6 rather
                            // than 4, and the second pass below does the same.
                            modelItem = model.shiftCashierWayList.Where(m => m.payType == 6).FirstOrDefault();
                            if (modelItem != null)
                            {
                                modelItem.i_time += item.f_amount.Value;
                                modelItem.f_money += item.f_money.Value;
                            }
                            else
                            {
                                modelItem = new ShiftItemModel();
                                modelItem.f_money = item.f_money.Value;
                                modelItem.i_time = item.f_amount.Value;
                                modelItem.v_name = "纸质俸金";
                                modelItem.payType = 6;
                                model.shiftCashierWayList.Add(modelItem);
                            }

                        }
                    }
                    #endregion
                    //虚收账户
                    #region 虚收账户
                    var modelList = CashierWayManager.Instance.GetCashierWayModelList();
                    if (modelList == null)
                    {
                        modelList = new List<base_cashier_way>();
                    }
                    foreach (ticket_infor_surface item in ticketList)
                    {
                        base_cashier_way modelItemw = null;
                        ShiftItemModel modelItem = null;
                        ShiftItemModel modelItem2 = null;
                        if (item.i_payment_type == 0)//备用金
                        {
                            // Each ticket type looks up the first configured cashier way with the
                            // same i_type: 0 to 3 directly, and 6 for ticket type 4. If no such
                            // way exists, the ticket is left out of both the real and virtual
                            // lists, although the first pass still counted it.
                            modelItemw = modelList.FirstOrDefault(m => m.i_type == 0);//找出备用金类型
                            if (modelItemw != null)
                            {
                                // A flag of 1 sends the ticket into shiftXSCashierWayList and any
                                // other value into shiftSSCashierWayList. Either way it merges
                                // into the row with the same payType or creates a row with a fixed
                                // label.
                                if (modelItemw.i_fictitious_collection_flag == 1)//虚收账户
                                {
                                    modelItem2 = model.shiftXSCashierWayList.Where(m => m.payType == 0).FirstOrDefault();
                                    if (modelItem2 != null)
                                    {
                                        modelItem2.i_time += item.f_amount.Value;
                                        modelItem2.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem2 = new ShiftItemModel();
                                        modelItem2.f_money = item.f_money.Value;
                                        modelItem2.i_time = item.f_amount.Value;
                                        modelItem2.v_name = "\u5907\u7528\u91d1";
                                        modelItem2.payType = 0;
                                        model.shiftXSCashierWayList.Add(modelItem2);
                                    }
                                }
                                else   //实收账户
                                {
                                    modelItem = model.shiftSSCashierWayList.Where(m => m.payType == 0).FirstOrDefault();
                                    if (modelItem != null)
                                    {
                                        modelItem.i_time += item.f_amount.Value;
                                        modelItem.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem = new ShiftItemModel();
                                        modelItem.f_money = item.f_money.Value;
                                        modelItem.i_time = item.f_amount.Value;
                                        modelItem.v_name = "\u5907\u7528\u91d1";
                                        modelItem.payType = 0;
                                        model.shiftSSCashierWayList.Add(modelItem);
                                    }
                                }
                            }
                        }
                        else if (item.i_payment_type == 1)//纸质免单
                        {
                            modelItemw = modelList.FirstOrDefault(m => m.i_type == 1);//找出纸质免单类型
                            if (modelItemw != null)
                            {
                                if (modelItemw.i_fictitious_collection_flag == 1)//虚收账户
                                {
                                    modelItem2 = model.shiftXSCashierWayList.Where(m => m.payType == 1).FirstOrDefault();
                                    if (modelItem2 != null)
                                    {
                                        modelItem2.i_time += item.f_amount.Value;
                                        modelItem2.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem2 = new ShiftItemModel();
                                        modelItem2.f_money = item.f_money.Value;
                                        modelItem2.i_time = item.f_amount.Value;
                                        modelItem2.v_name = "\u7eb8\u8d28\u514d\u5355";
                                        modelItem2.payType = 1;
                                        model.shiftXSCashierWayList.Add(modelItem2);
                                    }
                                }
                                else   //实收账户
                                {
                                    modelItem = model.shiftSSCashierWayList.Where(m => m.payType == 1).FirstOrDefault();
                                    if (modelItem != null)
                                    {
                                        modelItem.i_time += item.f_amount.Value;
                                        modelItem.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem = new ShiftItemModel();
                                        modelItem.f_money = item.f_money.Value;
                                        modelItem.i_time = item.f_amount.Value;
                                        modelItem.v_name = "\u7eb8\u8d28\u514d\u5355";
                                        modelItem.payType = 1;
                                        model.shiftSSCashierWayList.Add(modelItem);
                                    }
                                }
                            }
                        }
                        else if (item.i_payment_type == 2)//纸质赠送
                        {
                            modelItemw = modelList.FirstOrDefault(m => m.i_type == 2);//找出纸质赠送类型
                            if (modelItemw != null)
                            {
                                if (modelItemw.i_fictitious_collection_flag == 1)//虚收账户
                                {
                                    modelItem2 = model.shiftXSCashierWayList.Where(m => m.payType == 2).FirstOrDefault();
                                    if (modelItem2 != null)
                                    {
                                        modelItem2.i_time += item.f_amount.Value;
                                        modelItem2.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem2 = new ShiftItemModel();
                                        modelItem2.f_money = item.f_money.Value;
                                        modelItem2.i_time = item.f_amount.Value;
                                        modelItem2.v_name = "\u7eb8\u8d28\u8d60\u9001";
                                        modelItem2.payType = 2;
                                        model.shiftXSCashierWayList.Add(modelItem2);
                                    }
                                }
                                else   //实收账户
                                {
                                    modelItem = model.shiftSSCashierWayList.Where(m => m.payType == 2).FirstOrDefault();
                                    if (modelItem != null)
                                    {
                                        modelItem.i_time += item.f_amount.Value;
                                        modelItem.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem = new ShiftItemModel();
                                        modelItem.f_money = item.f_money.Value;
                                        modelItem.i_time = item.f_amount.Value;
                                        modelItem.v_name = "\u7eb8\u8d28\u8d60\u9001";
                                        modelItem.payType = 2;
                                        model.shiftSSCashierWayList.Add(modelItem);
                                    }
                                }
                            }
                        }
                        else if (item.i_payment_type == 3)//纸质折扣
                        {
                            modelItemw = modelList.FirstOrDefault(m => m.i_type == 3);//找出纸质折扣类型
                            if (modelItemw != null)
                            {
                                if (modelItemw.i_fictitious_collection_flag == 1)//虚收账户
                                {
                                    modelItem2 = model.shiftXSCashierWayList.Where(m => m.payType == 3).FirstOrDefault();
                                    if (modelItem2 != null)
                                    {
                                        modelItem2.i_time += item.f_amount.Value;
                                        modelItem2.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem2 = new ShiftItemModel();
                                        modelItem2.f_money = item.f_money.Value;
                                        modelItem2.i_time = item.f_amount.Value;
                                        modelItem2.v_name = "\u7eb8\u8d28\u6298\u6263";
                                        modelItem2.payType = 3;
                                        model.shiftXSCashierWayList.Add(modelItem2);
                                    }
                                }
                                else   //实收账户
                                {
                                    modelItem = model.shiftSSCashierWayList.Where(m => m.payType == 3).FirstOrDefault();
                                    if (modelItem != null)
                                    {
                                        modelItem.i_time += item.f_amount.Value;
                                        modelItem.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem = new ShiftItemModel();
                                        modelItem.f_money = item.f_money.Value;
                                        modelItem.i_time = item.f_amount.Value;
                                        modelItem.v_name = "\u7eb8\u8d28\u6298\u6263";
                                        modelItem.payType = 3;
                                        model.shiftSSCashierWayList.Add(modelItem);
                                    }
                                }
                            }
                        }
                        else if (item.i_payment_type == 4)//纸质俸金
                        {
                            // This is the only branch whose lookup value differs from the ticket
                            // type: type 4 looks for a cashier way of i_type 6 and merges into
                            // rows with payType 6.
                            modelItemw = modelList.FirstOrDefault(m => m.i_type == 6);//找出纸质俸金类型
                            if (modelItemw != null)
                            {
                                if (modelItemw.i_fictitious_collection_flag == 1)//虚收账户
                                {
                                    modelItem2 = model.shiftXSCashierWayList.Where(m => m.payType == 6).FirstOrDefault();
                                    if (modelItem2 != null)
                                    {
                                        modelItem2.i_time += item.f_amount.Value;
                                        modelItem2.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem2 = new ShiftItemModel();
                                        modelItem2.f_money = item.f_money.Value;
                                        modelItem2.i_time = item.f_amount.Value;
                                        modelItem2.v_name = "\u7eb8\u8d28\u4fb8\u91d1";
                                        modelItem2.payType = 6;
                                        model.shiftXSCashierWayList.Add(modelItem2);
                                    }
                                }
                                else   //实收账户
                                {
                                    modelItem = model.shiftSSCashierWayList.Where(m => m.payType == 6).FirstOrDefault();
                                    if (modelItem != null)
                                    {
                                        modelItem.i_time += item.f_amount.Value;
                                        modelItem.f_money += item.f_money.Value;
                                    }
                                    else
                                    {
                                        modelItem = new ShiftItemModel();
                                        modelItem.f_money = item.f_money.Value;
                                        modelItem.i_time = item.f_amount.Value;
                                        modelItem.v_name = "\u7eb8\u8d28\u4fb8\u91d1";
                                        modelItem.payType = 6;
                                        model.shiftSSCashierWayList.Add(modelItem);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            #endregion

            #region 会员卡支付记录
            // Member card payments make at most four rows, one each for cash, WeChat, Alipay and
            // bank card. Each row has a fixed payType from 0 to 3 and a fixed label. Payments with
            // any other payway are not reported, and a row whose amount sums to zero is omitted.
            if (memHandlecardList != null)
            {
                List<mem_handlecard_pay_record> CardPayCash = memHandlecardList.Where(m => m.i_payway == (int)Enums.HandleCardPaywayType.XianjinZhifu).ToList();
                if (CardPayCash != null && CardPayCash.Count > 0)//现金支付
                {
                    ShiftItemModel Item = new ShiftItemModel();
                    Item.i_time = CardPayCash.Count;
                    Item.v_name = "现金";
                    Item.f_money = CardPayCash.Sum(m => (decimal)m.f_realitys);
                    Item.payType = 0;

                    if (Item.f_money != 0)
                    {
                        model.memCardPayList.Add(Item);
                        // Cash from card payments counts only records with i_tj_type 0, and only
                        // when the cash row itself is non-zero. For example, cash records of 100
                        // with i_tj_type 0 and 50 with i_tj_type 1 list 150 but add 100 to
                        // f_cash_money.
                        model.f_cash_money += CardPayCash.Where(m => { return m.i_tj_type == 0; }).Sum(m => m.f_realitys).Value;
                    }

                }

                CardPayCash = memHandlecardList.Where(m => m.i_payway == (int)Enums.HandleCardPaywayType.WechatZhifu).ToList();
                if (CardPayCash != null && CardPayCash.Count > 0)//微信支付
                {
                    ShiftItemModel Item = new ShiftItemModel();
                    Item.i_time = CardPayCash.Count;
                    Item.v_name = "微信";
                    Item.f_money = CardPayCash.Sum(m => (decimal)m.f_realitys);
                    Item.payType = 1;

                    if (Item.f_money != 0)
                    {
                        model.memCardPayList.Add(Item);
                    }
                }

                CardPayCash = memHandlecardList.Where(m => m.i_payway == (int)Enums.HandleCardPaywayType.ZhifubaoZhifu).ToList();
                if (CardPayCash != null && CardPayCash.Count > 0)//支付宝支付
                {
                    ShiftItemModel Item = new ShiftItemModel();
                    Item.i_time = CardPayCash.Count;
                    Item.v_name = "支付宝";
                    Item.f_money = CardPayCash.Sum(m => (decimal)m.f_realitys);
                    Item.payType = 2;

                    if (Item.f_money != 0)
                    {
                        model.memCardPayList.Add(Item);
                    }
                }

                CardPayCash = memHandlecardList.Where(m => m.i_payway == (int)Enums.HandleCardPaywayType.BankCardZhifu).ToList();
                if (CardPayCash != null && CardPayCash.Count > 0)//银行卡支付
                {
                    ShiftItemModel Item = new ShiftItemModel();
                    Item.i_time = CardPayCash.Count;
                    Item.v_name = "银行卡";
                    Item.f_money = CardPayCash.Sum(m => (decimal)m.f_realitys);
                    Item.payType = 3;

                    if (Item.f_money != 0)
                    {
                        model.memCardPayList.Add(Item);
                    }
                }
            }
            #endregion

            #region 班次结账方式统计（会员充值、会员卡支付）
            //班次结账方式统计（会员充值、自由充值、次卡充值、押金充值、银行卡支付）
            List<ShiftItemModel> Pay = new List<ShiftItemModel>();
            // The combined payment summary joins recharge, deposit, cashier way and card rows, in
            // that order, and merges them by label. A merged row's payType comes from its first
            // member in that order, so a recharge row named like a cashier way gives its payType
            // to the merged row.
            Pay.AddRange(model.memRechangeWayList);
            Pay.AddRange(model.depositPaymentMethod);
            Pay.AddRange(model.shiftCashierWayList);
            Pay.AddRange(model.memCardPayList);
            var PayTotalList = from i in Pay
                               group i by i.v_name into o
                               select new ShiftItemModel
                               {
                                   f_money = o.Sum(m => m.f_money),
                                   i_time = o.Sum(m => m.i_time),
                                   v_name = o.Key,
                                   payType = o.FirstOrDefault().payType
                               };
            model.payTotalList = PayTotalList.ToList();

            //结账方式统计总计(会员充值、自由充值、次卡充值、宾客消费、押金充值、银行卡支付)
            List<ShiftItemModel> PayTotal = new List<ShiftItemModel>();
            // The payable totals leave out card payments and keep only cashier way rows whose
            // payType is cash, bank card, WeChat scan or Alipay scan. Recharge and deposit rows
            // are always included.
            List<ShiftItemModel> PayTotal2 = new List<ShiftItemModel>();
            PayTotal2.AddRange(model.memRechangeWayList);
            PayTotal2.AddRange(model.depositPaymentMethod);
            var shiftCashierWayList = model.shiftCashierWayList.Where(m => m.payType == (int)Enums.CashierYingshoukuanType.Xianjin || m.payType == (int)Enums.CashierYingshoukuanType.YinhangshouShua
                    || m.payType == (int)Enums.CashierYingshoukuanType.WeixinSaomaShouShua || m.payType == (int)Enums.CashierYingshoukuanType.ZhifubaoSaomaShouShua).ToList();
            PayTotal2.AddRange(shiftCashierWayList);
            if (PayTotal2 != null && PayTotal2.Count > 0)
            {
                // Rows are merged by label alone. The merged rows get no payType.
                var PayTotal2Group = PayTotal2.GroupBy(m => m.v_name);
                foreach (var item in PayTotal2Group)
                {
                    ShiftItemModel modelItem = new ShiftItemModel();
                    modelItem.f_money = item.Sum(m => m.f_money);
                    // The count here is the sum of the merged rows' i_time.
                    modelItem.i_time = item.Sum(m => m.i_time);
                    modelItem.v_name = item.Key;
                    PayTotal.Add(modelItem);
                }
            }
            model.payableTotalMoneyList = PayTotal;
            #endregion

            #region 零售统计信息
            // The retail statistics take only DIANCAISHANGPING items in three states: normal,
            // ZHEKOU and ZENGSONG. Returned items are excluded. Each state is grouped on its own
            // by i_type_pk, so one category can appear up to three times in itemTypeModelList.
            if (orderGoodList != null)
            {
                List<ItemTypeModel> itemTypeLists = new List<ItemTypeModel>();
                //添加商品统计
                List<bill_order_item> item_normalList = orderGoodList.Where(m => (m.i_type == (int)Enums.ItemType.DIANCAISHANGPING) && (m.i_return_flag == (int)Enums.TuicaiTeshustatus.NORMAL)).ToList();
                if (item_normalList != null && item_normalList.Count > 0)
                {
                    List<ItemTypeModel> itemTypeModels = new List<ItemTypeModel>();
                    foreach (var item in item_normalList)
                    {
                        ItemTypeModel itemType = itemTypeModels.FirstOrDefault(m => m.itemTypePk == (int)item.i_type_pk);
                        if (itemType == null)
                        {
                            ItemTypeModel typeModel = new ItemTypeModel();
                            typeModel.itemTypePk = (int)item.i_type_pk;
                            typeModel.itemTypeName = item.v_type_name;
                            // xfMoney rounds each item's amount times price to two places before
                            // summing, for example 2 × 12.5 = 25.00. ssMoney sums f_total_money
                            // without rounding.
                            typeModel.xfMoney = Math.Round((decimal)item.f_amount * (decimal)item.f_price, 2);
                            typeModel.ssMoney = (decimal)item.f_total_money;
                            itemTypeModels.Add(typeModel);
                        }
                        else
                        {
                            itemType.xfMoney += Math.Round((decimal)item.f_amount * (decimal)item.f_price, 2);
                            itemType.ssMoney += (decimal)item.f_total_money;
                        }
                    }
                    itemTypeLists.AddRange(itemTypeModels);
                }

                //添加折扣商品统计
                List<bill_order_item> item_zhekouList = orderGoodList.Where(m => (m.i_type == (int)Enums.ItemType.DIANCAISHANGPING) && (m.i_return_flag == (int)Enums.TuicaiTeshustatus.ZHEKOU)).ToList();
                if (item_zhekouList != null && item_zhekouList.Count > 0)
                {
                    List<ItemTypeModel> zhekoutypeModels = new List<ItemTypeModel>();
                    foreach (var item in item_zhekouList)
                    {
                        ItemTypeModel zhekouTypeModel = zhekoutypeModels.FirstOrDefault(m => m.itemTypePk == (int)item.i_type_pk);
                        if (zhekouTypeModel == null)
                        {
                            ItemTypeModel typeModel = new ItemTypeModel();
                            typeModel.itemTypePk = (int)item.i_type_pk;
                            typeModel.itemTypeName = item.v_type_name;
                            typeModel.xfMoney = Math.Round((decimal)item.f_amount * (decimal)item.f_price, 2);
                            typeModel.ssMoney = (decimal)item.f_total_money;
                            zhekoutypeModels.Add(typeModel);
                        }
                        else
                        {
                            zhekouTypeModel.xfMoney += Math.Round((decimal)item.f_amount * (decimal)item.f_price, 2);
                            zhekouTypeModel.ssMoney += (decimal)item.f_total_money;
                        }
                    }
                    itemTypeLists.AddRange(zhekoutypeModels);
                }

                //添加赠送商品统计
                List<bill_order_item> item_zengsongList = orderGoodList.Where(m => (m.i_type == (int)Enums.ItemType.DIANCAISHANGPING) && (m.i_return_flag == (int)Enums.TuicaiTeshustatus.ZENGSONG)).ToList();
                if (item_zengsongList != null && item_zengsongList.Count > 0)
                {
                    List<ItemTypeModel> zengsongtypeModels = new List<ItemTypeModel>();
                    foreach (var item in item_zengsongList)
                    {
                        ItemTypeModel zengsongTypeModel = zengsongtypeModels.FirstOrDefault(m => m.itemTypePk == (int)item.i_type_pk);
                        if (zengsongTypeModel == null)
                        {
                            ItemTypeModel typeModel = new ItemTypeModel();
                            typeModel.itemTypePk = (int)item.i_type_pk;
                            typeModel.itemTypeName = item.v_type_name;
                            typeModel.xfMoney = Math.Round((decimal)item.f_amount * (decimal)item.f_price, 2);
                            typeModel.ssMoney = (decimal)item.f_total_money;
                            zengsongtypeModels.Add(typeModel);
                        }
                        else
                        {
                            zengsongTypeModel.xfMoney += Math.Round((decimal)item.f_amount * (decimal)item.f_price, 2);
                            zengsongTypeModel.ssMoney += (decimal)item.f_total_money;
                        }
                    }
                    itemTypeLists.AddRange(zengsongtypeModels);
                }

                // Each row's percentage is its share of the summed ssMoney of every row in all
                // three states, rounded to two places. For example, 300 of 1200 gives 25. A zero
                // total sets every percentage to 0 and avoids division by zero.
                decimal ssmoneySum = itemTypeLists.Sum(m => m.ssMoney);
                foreach (var item in itemTypeLists)
                {
                    if (ssmoneySum != 0)
                    {
                        item.percentage = (double)Math.Round((double)(item.ssMoney / ssmoneySum * 100), 2);
                    }
                    else
                    {
                        item.percentage = 0;
                    }


                }

                model.itemTypeModelList = itemTypeLists;
            }
            #endregion

            #region 次卡缴费统计
            // The time-card payment statistics use rechargeTimeRecordModelList, not
            // rechargeTimeList, and fetch detail records for every entry, with one lookup each.
            if (rechargeTimeRecordModelList != null)
            {
                List<mem_recharge_time_detail_record> mem_recharge_time_detail_List_all = new List<mem_recharge_time_detail_record>();
                foreach (var item in rechargeTimeRecordModelList)
                {
                    List<mem_recharge_time_detail_record> mem_recharge_time_detail_List = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
                    if (mem_recharge_time_detail_List != null && mem_recharge_time_detail_List.Count > 0)
                    {
                        mem_recharge_time_detail_List_all.AddRange(mem_recharge_time_detail_List);
                    }
                }

                if (mem_recharge_time_detail_List_all.Count > 0)
                {
                    var v_mem_pk_List_all2 = (from a in mem_recharge_time_detail_List_all
                                              group a by a.v_mem_pk into g
                                              select new
                                              {
                                                  memNo = g.Key,
                                                  timeList = g.ToList()
                                              }).ToList();

                    // Each member becomes a memTimeRecordList row holding the member key and the
                    // summed i_count. Here payType holds the member's i_total_time, looked up by
                    // that key, and stays 0 when no member is found.
                    foreach (var item in v_mem_pk_List_all2)
                    {
                        mem_data m_mem_data_model = MemberProfileManager.Instance.getZLModelByNo(item.memNo);
                        ShiftItemModel mem_time_model = new ShiftItemModel();
                        mem_time_model.v_name = item.memNo;
                        mem_time_model.i_time = item.timeList.Sum(m => m.i_count);
                        mem_time_model.payType = 0;
                        if (m_mem_data_model != null)
                        {
                            mem_time_model.payType = (int)m_mem_data_model.i_total_time;
                        }

                        model.memTimeRecordList.Add(mem_time_model);
                    }
                }

                // The details are also grouped by v_good_pk cast to int. The label starts as the
                // first detail's v_good_name and is replaced by the service item's name when the
                // goods lookup finds one. Empty details add no rows.
                var memPkTimeDetailGroup = from a in mem_recharge_time_detail_List_all
                                           group a by a.v_good_pk into g
                                           select new
                                           {
                                               goodPk = (int)g.Key,
                                               timeList = g.ToList()
                                           };
                if (memPkTimeDetailGroup != null && memPkTimeDetailGroup.Count() > 0)
                {
                    foreach (var item in memPkTimeDetailGroup)
                    {
                        ShiftItemModel mem_time_model = new ShiftItemModel();
                        mem_time_model.v_name = item.timeList[0].v_good_name;
                        base_server_item_info boiModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(item.goodPk);
                        if (boiModel != null)
                        {
                            mem_time_model.v_name = boiModel.v_name;
                        }
                        mem_time_model.i_time = item.timeList.Sum(m => m.i_count);

                        model.memTimeInfoRecordList.Add(mem_time_model);
                    }
                }
            }
            #endregion

            #region 挂账统计
            // The hand-account statistics start from the orders fetched by the shift's pk.
            List<bill_order_data> billOrderList_Tt = BillsManager.Instance.GetBillOrderDataListByJBPk(shiftModel.pk);

            //将转账状态的未清账单提取出来 merge添加到pt挂账的集合  

            if (handInfoList != null && handInfoList.Count > 0)
            {
                // Hand records flagged i_have_turn_orderno 1 bring in their order by v_dd_no only
                // when it belongs to another shift, because orders of this shift are already in
                // the list.
                List<base_hand_info> handInfoList_zz = handInfoList.Where(m => m.i_have_turn_orderno == 1).ToList();
                if (handInfoList_zz != null && handInfoList_zz.Count > 0)
                {
                    foreach (var item in handInfoList_zz)
                    {
                        bill_order_data billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                        if (billOrderDataModel != null)
                        {
                            if (billOrderDataModel.i_shift_pk != shiftModel.pk)
                            {
                                billOrderList_Tt.Add(billOrderDataModel);
                            }
                        }
                    }
                }
            }

            List<base_room_Info> shiftUnkList = new List<base_room_Info>();

            List<base_room_Info> roomInfoList = RoomInfoManager.Instance.GetRoomInfoModelList();
            if (roomInfoList != null && roomInfoList.Count > 0)
            {
                // Rooms in the CHECKOUT state are kept, first for otherNoCheckTotal and later,
                // narrowed further, for the room type figures.
                shiftUnkList = roomInfoList.Where(m => m.i_state == (int)Enums.RoomSetState.CHECKOUT).ToList();
            }

            if (billOrderList_Tt != null && billOrderList_Tt.Count > 0)
            {
                var billOrderList_Pt = billOrderList_Tt.Where(m => m.i_hand_flag == (int)Enums.BillHandType.OPENHAND).ToList();
                int openHandTotal = 0;
                if (billOrderList_Pt != null && billOrderList_Pt.Count > 0)
                {
                    // Among the open-hand orders, only those with no payment type or XianjinZhifu
                    // are counted in openHandTotal and grouped by i_hand_pk. Each group keeps all
                    // its orders plus separate lists of checked-out and not-checked-out ones.
                    // Orders in other states appear only in the total.
                    var nohandZzorderList = billOrderList_Pt.Where(m => m.i_payment_type == null || m.i_payment_type == (int)Enums.PaymentType.XianjinZhifu).ToList();
                    openHandTotal = nohandZzorderList.Count;
                    var list = (from item in nohandZzorderList
                                group item by item.i_hand_pk into saber
                                select new
                                {
                                    handPk = saber.Key,
                                    orderList = saber.ToList(),
                                    handCheckList = saber.Where(m => m.i_state == (int)Enums.BillState.CHECKOUTED).ToList(),
                                    handNoCheckList = saber.Where(m => m.i_state == (int)Enums.BillState.NOCHECKOUT).ToList(),

                                }).ToList();

                    // Each hand group is mapped from hand pk to hand record to hand type, and the
                    // counts are added up per hand type. For example, two hands of one type with 3
                    // and 2 orders make one row with a total of 5. Groups whose hand or type is
                    // not found are dropped here but remain in openHandTotal.
                    if (list != null && handTypeList != null && handTypeList.Count > 0 && handInfoList != null && list.Count > 0)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            base_hand_info handModel = handInfoList.FirstOrDefault(m => m.pk == list[i].handPk);
                            if (handModel != null)
                            {
                                base_hand_type typeModel = handTypeList.FirstOrDefault(m => m.pk == handModel.i_type_pk);
                                if (typeModel != null)
                                {
                                    //肯定是挂账单
                                    ShiftHandInfo handInfoPtModel = model.shiftHandInfoList.FirstOrDefault(m => m.handTypePk == typeModel.pk);
                                    if (handInfoPtModel == null)
                                    {
                                        ShiftHandInfo thandInfo = new ShiftHandInfo();
                                        thandInfo.handTypePk = typeModel.pk;
                                        thandInfo.handTypeName = typeModel.v_name;
                                        thandInfo.handTotal = list[i].orderList.Count;
                                        thandInfo.handCheckTotal = list[i].handCheckList.Count;
                                        thandInfo.handNoCheckTotal = list[i].handNoCheckList.Count;
                                        model.shiftHandInfoList.Add(thandInfo);
                                    }
                                    else
                                    {
                                        handInfoPtModel.handTotal = handInfoPtModel.handTotal + list[i].orderList.Count;
                                        handInfoPtModel.handCheckTotal = handInfoPtModel.handCheckTotal + list[i].handCheckList.Count;
                                        handInfoPtModel.handNoCheckTotal = handInfoPtModel.handNoCheckTotal + list[i].handNoCheckList.Count;
                                    }
                                }
                            }
                        }
                    }
                }
                model.openHandTotal = openHandTotal;

                //没挂账的里面  剩下的  
                var billOrderList_Other = billOrderList_Tt.Where(m => m.i_hand_flag != (int)Enums.BillHandType.OPENHAND).ToList();
                if (billOrderList_Other != null && billOrderList_Other.Count > 0)
                {
                    model.otherCheckTotal = billOrderList_Other.Where(m => m.i_state == (int)Enums.BillState.CHECKOUTED).ToList().Count;
                    model.otherNoCheckTotal = shiftUnkList.Count;
                }
            }
            #endregion

            #region 优惠券核销统计
            // Coupon verifications are grouped by v_coupon_pk, then merged into rows keyed by
            // coupon name and platform label. Two coupon pks with the same name and label become
            // one row whose f_cost_money sums and counts add together.
            if (m_couponVerificationList != null)
            {
                // couponInfo is declared outside the loop. A group whose platform type is neither
                // 1 nor 2 reuses the label of the previous group, or the empty string if it is the
                // first.
                string couponInfo = "";
                foreach (var item in m_couponVerificationList.GroupBy(m => m.v_coupon_pk, m => m))
                {
                    List<bill_coupon_verification_record> memRechargelist = item.ToList();
                    if (memRechargelist != null && memRechargelist.Count != 0)
                    {
                        if (memRechargelist[0].i_platform_type == 1)
                        {
                            couponInfo = "充值会员电子优惠券";
                        }
                        else if (memRechargelist[0].i_platform_type == 2)
                        {
                            couponInfo = "非会员电子优惠券";
                        }

                        ShiftItemModel modelItem = model.couponVerificationList.FirstOrDefault(m => m.v_name == memRechargelist[0].v_coupon_name && m.v_info == couponInfo);
                        if (modelItem != null)
                        {
                            modelItem.f_money = modelItem.f_money + memRechargelist.Sum(m => m.f_cost_money);
                            modelItem.i_time = modelItem.i_time + memRechargelist.Count;
                        }
                        else
                        {
                            modelItem = new ShiftItemModel();
                            modelItem.f_money = memRechargelist.Sum(m => m.f_cost_money);
                            modelItem.i_time = memRechargelist.Count;
                            modelItem.v_name = memRechargelist[0].v_coupon_name;
                            modelItem.v_info = couponInfo;
                            model.couponVerificationList.Add(modelItem);
                        }
                    }
                }
            }

            #endregion

            #region 客房类型统计
            List<base_room_type> roomTypeList = RoomInfoManager.Instance.GetRoomTypeModelList();
            if (roomTypeList != null && roomTypeList.Count > 0)
            {
                // This reuses shiftUnkList and narrows it to rooms that are also in use.
                // shiftUnkList is empty if the room lookup returned nothing.
                shiftUnkList = shiftUnkList.Where(m => m.i_state == (int)Enums.RoomSetState.CHECKOUT && m.i_room_state == (int)Enums.RoomStateSet.YONGFANGZHONG).ToList();
                // Each room type with at least one matching room gets a row with the room count
                // and the sum of l_ls_price. Types with no such room are left out.
                foreach (var item in roomTypeList)
                {
                    List<base_room_Info> List1 = shiftUnkList.Where(m => m.v_type_pk == item.pk).ToList();
                    if (List1 != null && List1.Count > 0)
                    {
                        ShiftItemModel shiftrRoomTypeNotMoney = new ShiftItemModel();
                        shiftrRoomTypeNotMoney.i_time = List1.ToList().Count;
                        shiftrRoomTypeNotMoney.v_name = item.v_name;
                        shiftrRoomTypeNotMoney.f_money = List1.Sum(m => m.l_ls_price).Value;
                        model.shiftRoomTypeNotMoneyList.Add(shiftrRoomTypeNotMoney);
                    }
                }
            }
            #endregion

            #region 手牌类型统计
            // Each hand type with at least one hand record gets a row with the number of hands and
            // the sum of their f_deposit. This block reads handInfoList whenever hand types are
            // present.
            if (handTypeList != null && handTypeList.Count > 0)
            {
                foreach (var item in handTypeList)
                {
                    List<base_hand_info> List1 = handInfoList.Where(m => m.i_type_pk == item.pk).ToList();
                    if (List1 != null && List1.Count > 0)
                    {
                        ShiftItemModel shiftrHandTypeNotMoney = new ShiftItemModel();
                        shiftrHandTypeNotMoney.i_time = List1.ToList().Count;
                        shiftrHandTypeNotMoney.v_name = item.v_name;
                        shiftrHandTypeNotMoney.f_money = List1.Sum(m => m.f_deposit);
                        model.shiftHandTypeNotMoneyList.Add(shiftrHandTypeNotMoney);
                    }
                }
            }
            #endregion

            // The model returns with every section filled in. Lists from sections whose inputs
            // were empty or missing keep whatever the model started with.
            return model;
        }
        #endregion
    }
}

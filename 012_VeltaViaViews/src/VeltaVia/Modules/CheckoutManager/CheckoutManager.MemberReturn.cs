/*
 * Reverses a settled bill. memberReturnThread handles the member side. When the bill was paid from
 * the member balance (payment type 1), it puts the amount back on that balance. It then syncs the
 * member with the web service, saves the local balance columns, and writes consumption and
 * operation records. It writes a points record for every member bill. fixedReturnBills goes
 * through returnBillsFun, which writes a new bill with negated amounts and flags the original as
 * charged back. It then copies the original's items, member count records, payments and
 * commissions under the new bill number, optionally reports to the boss web service, and prints
 * the reversal by reading those rows back. Several steps read shared state:
 * PublicVariables.CurrentUser and CurrentShiftModel, OrderBillManager.CurrentBillsNo and
 * CommodityManger.CurrentCommodityList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Common;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.BossManagerment;
using VeltaVia.Modules.MemberManager;
using System.Windows.Threading;
using GarviTro.BLL.SystemManagement;
using System.Transactions;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.CheckoutManager;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.CheckOutPrint;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Models.Model;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// 反结账会员返现
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool memberReturnThread(mem_data zlModel, base_cashier_way cashierWayModel, string ddNo, decimal memReturnMoeny, decimal memIntegral, zenraren_vip_proEntitiesConn db)
        {
            // A missing member or payment way counts as nothing to reverse and returns true. Only
            // a failed web member update further down makes this method return false.
            if (zlModel == null || cashierWayModel == null)
            {
                return true;
            }
            // The member type supplies the points kind used in saveMemberJifenInfo. Without it the
            // method returns true before any balance or points are written.
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(zlModel.v_hy_lx_no);
            if (lxModel == null)
            {
                return true;
            }

            // Only payment type 1 returns money to the balance. For any other type this block is
            // skipped and only the points record at the end is written.
            if (cashierWayModel.i_payment_type == 1)//会员余额
            {
                decimal scMoney, zsMoney, qkMoney;

                scMoney = zlModel.f_sc_money.Value;
                zsMoney = 0;
                // qkMoney holds the full returned amount and is what the consumption record later
                // receives as its cash amount. zsMoney stays 0, so no gift part is recorded.
                qkMoney = memReturnMoeny;
                //设置会员赊欠
                zlModel.f_current_qk_money += 0;

                //保存会员充值金额
                zlModel.f_sc_money += memReturnMoeny;
                // The total is recomputed after the return is added. Example: f_sc_money 100,
                // return 30, f_zs_money 20 gives f_sc_money 130 and f_total_money 150.
                zlModel.f_total_money = zlModel.f_sc_money + zlModel.f_zs_money;

                // The web update runs before any local write. On failure the method logs and
                // returns false with no database row changed, though zlModel already holds the
                // raised balance in memory.
                if (MemberManager.MemberManager.IsUpdateWebMemberInfo(zlModel, false) == false)
                {
                    LogManager.SystemLogger.InsertLoggerToSystem(Constants.Checkout, "会员:" + zlModel.v_name + "[" + zlModel.v_card_no + "],单据(" + ddNo, 0);
                    return false;
                }

                // The member is re-read by primary key through the passed context so that this
                // context tracks the change. If no row is found, the local balance save is
                // skipped, but the consumption and operation records below are still written.
                mem_data fModel = db.mem_data.Find(zlModel.pk);
                if (fModel != null)
                {
                    fModel.f_current_qk_money = zlModel.f_current_qk_money;
                    fModel.f_sc_money = zlModel.f_sc_money;
                    fModel.f_total_money = zlModel.f_total_money;

                    // Only these three columns are flagged as modified, so SaveChanges writes just
                    // the balance fields of the member row.
                    db.Entry<mem_data>(fModel).Property(p => p.f_current_qk_money).IsModified = true;
                    db.Entry<mem_data>(fModel).Property(p => p.f_sc_money).IsModified = true;
                    db.Entry<mem_data>(fModel).Property(p => p.f_total_money).IsModified = true;

                    db.SaveChanges();
                }

                //记录会员消费信息
                saveMemberReturnConsumeInfo(zlModel, qkMoney, zsMoney, 0, memReturnMoeny, db);

                //添加会员操作记录
                MemberManager.MemberManager.Instance.addMemberOperatorRecord(zlModel, MemberProfileManager.MemberOperationType.MemberOperationTypeFJZPayment, db, memReturnMoeny, "", memReturnMoeny, 0m, memReturnMoeny, 0m);

                //更新总店会员信息
                WebServiceManager.Instance.UpdateBossWebMemberInfo(zlModel.v_card_no);
            }

            //保存会员积分
            saveMemberJifenInfo(zlModel, lxModel, ddNo, memIntegral, memReturnMoeny, db);
            // The points step returns nothing, so its outcome never changes this result. Reaching
            // here always yields true.
            return true;
        }

        /// <summary>
        /// 保存会员消费信息
        /// </summary>
        /// <param name="zlModel">会员模型</param>
        /// <param name="scMoney">现金</param>
        /// <param name="zsMoney">赠送</param>
        /// <param name="qkMoney">欠款</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void saveMemberReturnConsumeInfo(mem_data zlModel, decimal scMoney, decimal zsMoney, decimal qkMoney, decimal XiaoFei, zenraren_vip_proEntitiesConn db)
        {
            // Without a member no consumption row is written.
            if (zlModel == null)
            {
                return;
            }
            mem_consumption consumeModel = new mem_consumption();
            // The bill number comes from the shared OrderBillManager.CurrentBillsNo, not from the
            // caller's ddNo, so it must already point at the intended bill.
            consumeModel.v_dd_no = OrderBillManager.CurrentBillsNo;
            consumeModel.v_hy_lx_name = zlModel.v_hy_lx_name;
            consumeModel.v_hy_lx_no = zlModel.v_hy_lx_no;
            consumeModel.v_hy_name = zlModel.v_name;
            consumeModel.v_hy_no = zlModel.v_no;
            consumeModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            consumeModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            consumeModel.f_sc_money = scMoney;
            // The total and the consumption amount both take XiaoFei, and i_consume_type is fixed
            // at 0.
            consumeModel.f_total_money = XiaoFei;
            consumeModel.f_xiaofei_money = XiaoFei;
            consumeModel.f_zs_money = zsMoney;
            consumeModel.f_bc_qk_money = qkMoney;
            consumeModel.t_create_time = DateTime.Now;
            consumeModel.v_card_no = zlModel.v_card_no;
            consumeModel.v_mobile = zlModel.v_mobile;
            consumeModel.i_hy_cp_pc = zlModel.i_hy_cp_pc;
            consumeModel.i_consume_type = 0;
            // The nullable int count becomes a nullable decimal, so a null total time stays null.
            consumeModel.f_sum_time = zlModel.i_total_time == null ? null : (decimal?)zlModel.i_total_time.Value;
            // The content text comes from the shared current commodity list. v_consume_content
            // starts null, and string += treats null as empty. Example: Name "Tea", Quantity 2,
            // Unit "cup" gives "Tea2cup;". An item without SelectAllProductInfo uses "份" as its
            // unit. A null or empty list leaves the content null.
            List<SellProductInfoModel> commodityList = CommodityManger.CurrentCommodityList;
            if (commodityList != null)
            {
                foreach (SellProductInfoModel info in commodityList)
                {
                    if (info.SelectAllProductInfo != null)
                    {
                        consumeModel.v_consume_content += info.Name + info.Quantity.ToString() + info.SelectAllProductInfo.Unit + ";";
                    }
                    else
                    {
                        consumeModel.v_consume_content += info.Name + info.Quantity.ToString() + "份" + ";";
                    }
                }
            }
            db.mem_consumption.Add(consumeModel);
            // The consumption row is saved at once, independent of the steps the caller runs
            // afterwards.
            db.SaveChanges();
        }

        /// <summary>
        /// 保存会员积分信息
        /// </summary>
        /// <param name="zlModel">会员模型</param>
        /// <param name="lxModel">会员类型模型</param>
        /// <param name="jifen">积分</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void saveMemberJifenInfo(mem_data zlModel, mem_type lxModel, string ddNo, decimal jifen, decimal XiaoFei, zenraren_vip_proEntitiesConn db)
        {
            // There are no null checks here, so callers must pass a non-null zlModel and lxModel.
            // memberReturnThread checks both before calling.
            mem_integral jifenModel = new mem_integral();
            jifenModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            jifenModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            jifenModel.t_create_time = DateTime.Now;
            jifenModel.v_dd_no = ddNo;
            jifenModel.v_hy_no = zlModel.v_no;
            // The points kind is taken from the member type, not from the member.
            jifenModel.i_kind = lxModel.i_integral_kind;
            jifenModel.v_card_no = zlModel.v_card_no;
            jifenModel.v_hy_lx_name = zlModel.v_hy_lx_name;
            jifenModel.v_hy_lx_no = zlModel.v_hy_lx_no;
            jifenModel.f_xf_money = XiaoFei;
            jifenModel.v_hy_name = zlModel.v_name;
            jifenModel.f_value = jifen;
            // The points are added to the in-memory total first, so IsUpdateMemberIntegral
            // receives a member that already carries the new total.
            zlModel.f_total_jifen += jifen;
            // Points rows and the member total are written only when the integral update reports
            // true; otherwise nothing is added to db.
            if (MemberManager.MemberManager.IsUpdateMemberIntegral(zlModel, jifenModel) == true)
            {
                // The added points row is saved only by the SaveChanges further down, which runs
                // only when the member row is found. Otherwise it stays pending in the context
                // until its next save.
                db.mem_integral.Add(jifenModel);
                WebServiceManager.Instance.UpdateBossMemberIntegral(jifenModel.pk);
                // Only f_total_jifen is flagged modified, so the save touches no other member
                // column.
                mem_data fModel = db.mem_data.Find(zlModel.pk);
                if (fModel != null)
                {
                    fModel.f_total_jifen = zlModel.f_total_jifen;
                    db.Entry<mem_data>(fModel).Property(p => p.f_total_jifen).IsModified = true;
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// 反结账单据
        /// </summary>
        /// <param name="ddModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void fixedReturnBills(bill_order_data ddModel, zenraren_vip_proEntitiesConn db)
        {
            // A null bill is ignored; otherwise all reversal work is done by returnBillsFun.
            if (ddModel == null)
            {
                return;
            }
            returnBillsFun(ddModel, db);
        }

        /// <summary>
        /// 反操作订单金额
        /// </summary>
        /// <param name="orderModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void returnBillsFun (bill_order_data orderModel, zenraren_vip_proEntitiesConn db)
        {
            if (orderModel == null)
            {
                return;
            }
            // The new header mirrors the original bill, with negated amounts and the current user,
            // shift and time.
            bill_order_data model = new bill_order_data();
            // The current bill number is reused when set; otherwise a new one is created. That
            // number then keys every copied row and the reprint lookups below.
            if (!string.IsNullOrEmpty(OrderBillManager.CurrentBillsNo))
            {
                model.v_no = OrderBillManager.CurrentBillsNo;
            }
            else
            {
                model.v_no = OrderBillManager.createOrderNo();
            }
            // Money fields are negated, so an original of 200 becomes -200 and the pair nets to
            // zero.
            model.f_money = -orderModel.f_money;
            model.f_deposit_money = -orderModel.f_deposit_money;
            model.f_reserve_money = -orderModel.f_reserve_money;
            model.i_room_pk = orderModel.i_room_pk;
            model.i_delete = orderModel.i_delete;
            // The reversal bill and the original (flagged below) both get i_chargeback 1.
            // v_return_before_no links the new bill back to the original number.
            model.i_chargeback = 1;
            model.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
            model.i_people = orderModel.i_people;
            model.i_status = 3;
            model.i_type = 0;
            model.i_wm_type = 0;
            model.i_yx_pk = orderModel.i_yx_pk;
            // Start, open, pay and return times are all set to the moment of reversal, not copied
            // from the original.
            model.t_start_time = DateTime.Now;
            model.t_open_room_time = DateTime.Now;
            model.t_pay_time = DateTime.Now;
            model.t_return_back_time = DateTime.Now;
            model.v_room_name = orderModel.v_room_name;
            model.v_mark = "会员消费反结账单";
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.v_checkout_name = PublicVariables.CurrentUser.v_name;
            model.v_reserve_no = orderModel.v_reserve_no;
            model.v_yx_name = orderModel.v_yx_name;
            model.v_return_before_no = orderModel.v_no;
            model.i_kt_type = 0;
            model.v_kt_no = PublicVariables.CurrentUser.v_no;
            model.v_kt_name = PublicVariables.CurrentUser.v_name;
            // The header is added before any child rows that carry its number.
            BillsManager.Instance.AddBillOrderData(model);

            // The original is flagged and updated so it is marked as already reversed.
            orderModel.i_chargeback = 1;
            BillsManager.Instance.UpdateBillOrderData(orderModel);

            // Each copy step reads rows by the original number and writes them under the new
            // number. These calls must finish before the reprint reads below.
            returnBillOrderItems(orderModel.v_no, model.v_no);
            saveMemberTypeCheckDataForReturn(orderModel, model.v_no, db);
            returnBillPayments(orderModel.v_no, model.v_no);
            returnCommissionRecords(orderModel.v_no, model.v_no);

            // Only when upload is allowed is the boss service told about the new bill, with a
            // message id, shift, bill number and operator, sent as JSON.
            if (WebServiceManager.Instance.isBossAllowUpload() == true)
            {
                Dictionary<string, object> bossParam = new Dictionary<string, object>();
                bossParam.Add("f_message_id", GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID());
                bossParam.Add("i_shift_pk", PublicVariables.CurrentShiftModel.pk);
                bossParam.Add("v_dd_no", model.v_no);
                bossParam.Add("v_operator_name", model.v_operator_name);
                bossParam.Add("i_operator_pk", model.i_operator_pk);
                WebServiceManager.Instance.BossCheckOutBill(JsonHelper.ToJson(bossParam));
            }

            // These rows are read back by the new number, so the printout shows exactly what the
            // copy steps wrote.
            List<bill_order_item> billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(model.v_no);
            List<bill_payment> billPaymentList = BillsManager.Instance.GetBillPaymentModelList(model.v_no);
            bill_checkout_info billsCheckoutInfo = BillsManager.Instance.GetBillCheckoutInfoModel(model.v_no);

            BillCheckPrintModel reprintModel = CheckOutNewPrintManage.GetReturnReprintPrintInfoModel(model, billOrderItemList, billPaymentList, billsCheckoutInfo, CheckoutType.CheckoutTypeNormal, 0);

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("BillCheckPrintModel", reprintModel);
            param.Add("isNeedUploadPrintInfo", false);
            param.Add("PrintSource", ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckOutPrintSource.CheckOutSource_CS);
            param.Add("isNeedSummary", true);
            param.Add("i_type", 0);
            // The print settings are passed as a JSON string built from this dictionary.
            PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(param));
        }

        /// <summary>
        /// 反结账消费明细：原单的每条明细以负数量、负金额记到反结账单上
        /// </summary>
        /// <param name="billsNo">原单据号</param>
        /// <param name="returnBillsNo">反结账单据号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void returnBillOrderItems(string billsNo, string returnBillsNo)
        {
            // A bill with no items leaves nothing to copy.
            List<bill_order_item> itemList = BillsManager.Instance.GetBillOrderItemModelList(billsNo);
            if (itemList == null || itemList.Count == 0)
            {
                return;
            }
            foreach (bill_order_item item in itemList)
            {
                // The deep clone keeps all other item fields. pk is reset to 0 so the copy does
                // not carry the original row's key.
                bill_order_item newItem = GarviTro.Common.CloneExtends.DeepCloneObject(item);
                newItem.pk = 0;
                newItem.v_bill_no = returnBillsNo;
                newItem.t_create_time = DateTime.Now;
                newItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                newItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                // The quantity and both money totals are negated. Example: 3 items totalling 60
                // become -3 and -60 on the reversal bill.
                newItem.f_amount = -item.f_amount;
                newItem.f_total_money = -item.f_total_money;
                newItem.f_fact_total = -item.f_fact_total;
                BillsManager.Instance.AddBillOrderItem(newItem);
            }
        }

        /// <summary>
        /// 反结账会员扣次记录：原单结账时扣除的会员次数加回会员的次数项目，并在反结账单上记一条次数相反的扣次记录
        /// </summary>
        /// <param name="orderModel">原单</param>
        /// <param name="returnBillsNo">反结账单据号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveMemberTypeCheckDataForReturn(bill_order_data orderModel, string returnBillsNo, zenraren_vip_proEntitiesConn db)
        {
            // Count records are found by the original bill number. None means nothing was deducted
            // and nothing is restored.
            List<mem_recharge_time_record> recordList = MemberProfileManager.Instance.GetTimeRechargeModelListByDdno(orderModel.v_no);
            if (recordList == null || recordList.Count == 0)
            {
                return;
            }
            foreach (mem_recharge_time_record record in recordList)
            {
                // The detail rows are read through the original record's pk before that record is
                // cloned.
                List<mem_recharge_time_detail_record> detailList = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(record.pk);
                mem_recharge_time_record newRecord = GarviTro.Common.CloneExtends.DeepCloneObject(record);
                newRecord.pk = 0;
                newRecord.v_dd_no = returnBillsNo;
                newRecord.t_pay_time = DateTime.Now;
                newRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                newRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                // The new record is saved immediately so newRecord.pk holds the key the save
                // assigned before the details link to it through i_correlate_pk.
                db.mem_recharge_time_record.Add(newRecord);
                db.SaveChanges();
                // A record without details is still copied, but no counts are restored for it.
                if (detailList == null || detailList.Count == 0)
                {
                    continue;
                }
                // The member's count items are fetched once per record and reused for every
                // detail.
                List<mem_items_time_data> itemsTimeList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(record.v_hy_no);
                int backTimes = 0;
                foreach (mem_recharge_time_detail_record detail in detailList)
                {
                    // Deducted counts are stored as negative i_good_time, so subtracting them adds
                    // the counts back.
                    int goodTime = detail.i_good_time.GetValueOrDefault();
                    // Per the note above, a stored -2 adds 2 to backTimes. Details of -2 and -1
                    // give backTimes 3.
                    backTimes -= goodTime;
                    // A detail matches an item by good number and type; a null list or no match
                    // gives null.
                    mem_items_time_data itemTime = itemsTimeList == null ? null : itemsTimeList.FirstOrDefault(x => x.v_good_no == detail.v_good_no && x.i_type == detail.i_type);
                    if (itemTime != null)
                    {
                        // Example: an item total of 5 with goodTime -2 becomes 7.
                        itemTime.i_total_time = itemTime.i_total_time.GetValueOrDefault() - goodTime;
                        // The item row is attached to this context and marked fully modified, so
                        // the next SaveChanges writes the whole row.
                        db.mem_items_time_data.Attach(itemTime);
                        db.Entry(itemTime).State = System.Data.Entity.EntityState.Modified;
                    }
                    mem_recharge_time_detail_record newDetail = GarviTro.Common.CloneExtends.DeepCloneObject(detail);
                    newDetail.pk = 0;
                    newDetail.i_correlate_pk = newRecord.pk;
                    // The new detail has the opposite sign, here 2, so the original and reversal
                    // details cancel.
                    newDetail.i_good_time = -goodTime;
                    // The balance snapshot is the restored item total. With no matching item, the
                    // original detail's snapshot is kept.
                    newDetail.i_now_total_time = itemTime == null ? detail.i_now_total_time : itemTime.i_total_time;
                    newDetail.t_create_time = DateTime.Now;
                    newDetail.i_operator_pk = PublicVariables.CurrentUser.pk;
                    newDetail.v_operator_name = PublicVariables.CurrentUser.v_name;
                    db.mem_recharge_time_detail_record.Add(newDetail);
                    // Each save writes the new detail together with any attached item row changed
                    // above.
                    db.SaveChanges();
                }
                // The member row is found by member number and its overall count is raised by
                // backTimes; for example, 10 plus 3 gives 13.
                mem_data member = db.mem_data.FirstOrDefault(x => x.v_no == record.v_hy_no);
                if (member != null)
                {
                    member.i_total_time = member.i_total_time.GetValueOrDefault() + backTimes;
                    db.Entry(member).Property(x => x.i_total_time).IsModified = true;
                    db.SaveChanges();
                }
            }
        }

        /// <summary>
        /// 反结账付款记录：原单的每条付款以负金额记到反结账单上
        /// </summary>
        /// <param name="billsNo">原单据号</param>
        /// <param name="returnBillsNo">反结账单据号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void returnBillPayments(string billsNo, string returnBillsNo)
        {
            // A bill with no payments leaves nothing to reverse.
            List<bill_payment> paymentList = BillsManager.Instance.GetBillPaymentModelList(billsNo);
            if (paymentList == null || paymentList.Count == 0)
            {
                return;
            }
            foreach (bill_payment payment in paymentList)
            {
                bill_payment newPayment = GarviTro.Common.CloneExtends.DeepCloneObject(payment);
                newPayment.pk = 0;
                newPayment.v_bill_no = returnBillsNo;
                newPayment.t_time = DateTime.Now;
                newPayment.i_operator_pk = PublicVariables.CurrentUser.pk;
                newPayment.v_operator_name = PublicVariables.CurrentUser.v_name;
                // i_return_checkout 1 marks each copied payment as coming from a reversal.
                newPayment.i_return_checkout = 1;
                // The expected income, actual income and amount are negated; all other payment
                // fields come unchanged from the clone.
                newPayment.f_should_income_money = -payment.f_should_income_money;
                newPayment.f_realized_income_money = -payment.f_realized_income_money;
                newPayment.f_amount = -payment.f_amount;
                BillsManager.Instance.AddBillPayment(newPayment);
            }
        }

        /// <summary>
        /// 反结账员工提成记录
        /// </summary>
        /// <param name="billsNo">原单据号</param>
        /// <param name="returnBillsNo">反结账单据号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void returnCommissionRecords(string billsNo, string returnBillsNo)
        {
            // Commissions are read by the original bill number; none means nothing is written.
            List<emp_commission_record> recordList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(billsNo);
            if (recordList == null || recordList.Count == 0)
            {
                return;
            }
            emp_commission_record newRecord = null;
            foreach (emp_commission_record record in recordList)
            {
                // Each record is built field by field rather than cloned, so any field not
                // assigned here keeps its default value.
                newRecord = new emp_commission_record();
                newRecord.v_dd_no = returnBillsNo;
                newRecord.i_delete = 0;
                newRecord.i_operation_type = record.i_operation_type;
                newRecord.i_goods_pk = record.i_goods_pk;
                newRecord.v_goods_name = record.v_goods_name;
                newRecord.i_good_type = record.i_good_type;
                newRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                newRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                newRecord.t_create_time = DateTime.Now;
                newRecord.v_staff_name = record.v_staff_name;
                newRecord.v_staff_no = record.v_staff_no;
                newRecord.i_staff_pk = record.i_staff_pk;
                newRecord.i_commission_kind = record.i_commission_kind;
                newRecord.i_commission_rate = record.i_commission_rate;
                newRecord.f_commission_money = record.f_commission_money;
                newRecord.f_commission_rate_money = record.f_commission_rate_money;
                newRecord.v_guid = record.v_guid;
                newRecord.i_commission_way = record.i_commission_way;
                newRecord.v_duty_name = record.v_duty_name;
                newRecord.i_duty_pk = record.i_duty_pk;
                newRecord.i_commission_type = record.i_commission_type;
                // The goods quantity, goods total and f_money are negated. The rate fields,
                // f_goods_money and f_commission_money are copied as they are.
                newRecord.f_goods_amount = -record.f_goods_amount;
                newRecord.f_goods_money = record.f_goods_money;
                newRecord.f_goods_total_money = -record.f_goods_total_money;
                newRecord.f_money = -record.f_money;
                newRecord.i_mem_pk = record.i_mem_pk;
                newRecord.v_mem_name = record.v_mem_name;
                newRecord.v_mem_no = record.v_mem_no;
                newRecord.v_mem_type_name = record.v_mem_type_name;
                newRecord.v_mem_type_no = record.v_mem_type_no;
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddEommissionRecord(newRecord);
                // Each new record is pushed to the web service by its pk right after it is added.
                WebServiceManager.Instance.AddEmpCommissionRecord(newRecord.pk);
            }
        }
    }
}

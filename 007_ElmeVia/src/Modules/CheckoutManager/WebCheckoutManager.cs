/*
 * Settles a web order by turning a JSON checkout request into bill, payment, member and commission
 * records and saving them in one Entity Framework transaction. InitCheckout registers
 * WebOrderCheckout as CheckoutDataManager.delegateCheckoutAPI, so it must run before any web
 * checkout can reach this code. WebOrderCheckout first calls CheckBillOrderState to check the
 * target bill, then builds every record in memory through helper methods. Only after that does it
 * open a context to insert or update the records, commit, and then print and upload. The web order
 * object passed in as the second argument is updated on both the failure path and the success
 * path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.WebManager;
using ObleTra.Modules;
using QuaviNex.Log;

namespace ElmeVia.Modules.CheckoutManager
{
    public partial class WebCheckoutManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitCheckout()
        {
            CheckoutDataManager.delegateCheckoutAPI = new CheckoutDataManager.DelegateCheckoutAPI(WebOrderCheckout);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WebOrderCheckout(object e, object o)
        {
            if (e == null)
            {
                return;
            }
            WebChectoutInfoParam param = JsonHelper.FromJson<WebChectoutInfoParam>((string)e);
            if (param == null)
            {
                return;
            }
            bill_order_data existingOrder = null;
            // CheckBillOrderState fills existingOrder through ref. When the check fails, it has
            // already logged the reason and saved the web order, so this method only needs to
            // stop.
            if (!CheckBillOrderState(param.originalNo, ref existingOrder, o))
            {
                return;
            }
            base_room_Info roomInfo = BaseRoomManager.Instance.GetRoomInfoByBillCode(param.originalNo);
            base_user_account userAccount = BaseUserAccountManager.Instance.GetUserAccountByNo(param.webJbNo);
            // The current shift comes from the account looked up by webJbNo, and it is stamped
            // into the bill and the checkout info below.
            emp_shift empShift = EmpShiftManager.GetCurrentShift(userAccount);
            // A failed member lookup on the web service is only logged. Checkout continues, and
            // the local member lookup below decides which member fields are used.
            if (!string.IsNullOrEmpty(param.memberCard))
            {
                string memberMessage = "";
                if (!WebServiceManager.Instance.SelectWebMemberInfo(param.memberCard, 1, ref memberMessage))
                {
                    memberMessage = string.Format("会员信息：{0}，{1}，{2}，{3}", param.originalNo, param.no, param.memberCard, memberMessage);
                    LogHelper.WriteLog("网络订单结算", memberMessage, 0);
                }
            }
            mem_data member = MemberManage.Instance.GetMemberByCard(param.memberCard);
            // The returned bill can carry a different c_bill_code from existingOrder. The
            // comparison inside the transaction uses that to choose between inserting a new row
            // and updating the existing one.
            bill_order_data billOrder = BillManage.Instance.CreateBillOrderData(param, existingOrder, empShift, userAccount);
            if (member != null)
            {
                billOrder.i_member_pk = new int?(member.i_pk);
                billOrder.c_member_card = member.c_member_card;
                billOrder.c_member_name = member.c_member_name;
                billOrder.c_member_no = member.c_member_no;
            }
            else
            {
                billOrder.c_member_card = param.memberCard;
                billOrder.c_member_name = param.memberName;
                billOrder.c_member_no = param.memberNo;
            }
            // This one number is passed to the payment, checkout info and item builders and to
            // printing, so all of them carry the same value.
            int audioRecordNumber = BillManage.Instance.GetAddAudioRecordNumber(billOrder.c_bill_code);
            //优惠券记录
            List<sale_coupons_use_record> couponRecords = new List<sale_coupons_use_record>();
            // Every record is built before the context opens, so a helper that throws here leaves
            // the database untouched. The order matters: orderItems must exist before the
            // time-deduction and commission records, which read them.
            List<bill_payment> payments = hjDIJgmsNw(param, billOrder, ref couponRecords, audioRecordNumber, userAccount);
            List<zenraren_pay_orders> payOrders = ytSIaQxSgv(param, billOrder);
            bill_order_data_jfzd jfzdData = null;
            // billOrder is passed by ref, so this builder can replace or change the bill that is
            // saved later. It also sets jfzdData, which stays null unless the builder fills it.
            bill_checkout_info checkoutInfo = YqNIXuq6XX(payments, ref billOrder, ref jfzdData, audioRecordNumber, userAccount, empShift, param, member);
            List<bill_prestore_item> prestoreItems = null;
            List<bill_order_item> orderItems = HteIYxhXYY(param, billOrder, audioRecordNumber, ref prestoreItems, roomInfo, member);
            List<bill_order_emp_time_rules> empTimeRules = lqvIpwsp1T(billOrder.c_bill_code);
            List<base_equipment_record> equipmentRecords = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(billOrder.c_bill_code);
            List<mem_consumption> consumptions = null;
            List<mem_integral> integrals = null;
            //会员充值记录表
            List<mem_recharge_record> rechargeRecords = null;
            NbnIOWsrJe(param, billOrder, ref consumptions, ref integrals, ref rechargeRecords);
            mem_recharge_time_record rechargeTimeRecord = null;
            // rechargeTimeRecord is filled through ref. It is inserted only if it ends up
            // non-null.
            List<mem_recharge_time_detail_record> rechargeTimeDetails = orderMemberDeductionTimes(ref rechargeTimeRecord, param, orderItems, billOrder, member);
            //员工业绩
            List<emp_commission_record> commissionRecords = cEwIgmugwa(param, billOrder, orderItems);
            zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn();
            try
            {
                DbContextTransaction transaction = dbContext.Database.BeginTransaction();
                // This flag separates failures before the commit, which roll back, from failures
                // after it (recovery, printing, upload), which are only logged.
                bool committed = false;
                try
                {
                    bill_web_order webOrder = (bill_web_order)o;
                    // On success, the web order gets state 1 and the bill code, which is the same
                    // state CheckBillOrderState writes on failure. It is saved as a modified row
                    // through this context, so it commits together with the bill.
                    webOrder.i_state = 1;
                    webOrder.c_bill_code = param.originalNo;
                    webOrder.t_update_time = DateTime.Now;
                    dbContext.bill_web_order.Attach(webOrder);
                    dbContext.Entry(webOrder).State = System.Data.Entity.EntityState.Modified;
                    ElmeVia.Models.Model.BillCheckPrintModel printModel;
                    // A new bill code means CreateBillOrderData made a new bill, so the bill is
                    // inserted. Otherwise the existing row is attached and overwritten.
                    if (billOrder.c_bill_code != existingOrder.c_bill_code)
                    {
                        dbContext.bill_order_data.Add(billOrder);
                    }
                    else
                    {
                        if (roomInfo != null)
                        {
                            // Paused-time adjustment: it applies only when the room has a pause
                            // time, i_ztjf is 1 and i_op_type is not 1. Then the bill's i_ztjfsc
                            // gains the minutes that GetDiffMinutes returns for the pause. For
                            // example, 30 plus 15 gives 45. A null i_ztjfsc stays null.
                            if (roomInfo.t_zanting_time.HasValue)
                            {
                                int? eq = roomInfo.i_ztjf;

                                int er = 1;
                                // Comparing the value and also checking HasValue means a null
                                // i_ztjf counts as not equal to 1, so the adjustment is skipped.
                                if (eq.GetValueOrDefault() == er && eq.HasValue)
                                {
                                    eq = roomInfo.i_op_type;
                                    er = 1;

                                    if (!(eq.GetValueOrDefault() == er && eq.HasValue))
                                    {
                                        bill_order_data fh = billOrder;
                                        eq = fh.i_ztjfsc;
                                        er = TimeManage.GetDiffMinutes(roomInfo.t_zanting_time.Value);
                                        int? fi;
                                        if (!eq.HasValue)
                                        {
                                            int? es;
                                            es = new int? ();
                                            fi = es;
                                        }
                                        else
                                        {
                                            fi = eq.GetValueOrDefault() + er;
                                        }
                                        fh.i_ztjfsc = fi;
                                    }
                                }
                            }
                        }

                        dbContext.bill_order_data.Attach(billOrder);
                        //EntityState.Modified在此
                        dbContext.Entry(billOrder).State = System.Data.Entity.EntityState.Modified;
                    }
                    // Prestore items, employee time rules and equipment records are existing rows.
                    // They are attached and marked modified rather than inserted.
                    if (prestoreItems != null && prestoreItems.Count > 0)
                    {
                        foreach (bill_prestore_item prestoreItem in prestoreItems)
                        {
                            dbContext.bill_prestore_item.Attach(prestoreItem);
                            dbContext.Entry(prestoreItem).State = System.Data.Entity.EntityState.Modified;
                        }
                    }
                    // A positive primary key means the checkout info row already exists, so it is
                    // updated. Otherwise it is inserted.
                    if (checkoutInfo.i_pk > 0)
                    {
                        dbContext.bill_checkout_info.Attach(checkoutInfo);
                        dbContext.Entry(checkoutInfo).State = System.Data.Entity.EntityState.Modified;
                    }
                    else
                    {
                        dbContext.bill_checkout_info.Add(checkoutInfo);
                    }
                    if (jfzdData != null)
                    {
                        dbContext.bill_order_data_jfzd.Add(jfzdData);
                    }
                    // Payments are added without a null or count check, so the payment builder
                    // must return a list.
                    dbContext.bill_payment.AddRange(payments);
                    //添加优惠券记录
                    try
                    {
                        // Any exception from adding coupon records is discarded, so a problem
                        // there does not stop the rest of the checkout from saving.
                        dbContext.sale_coupons_use_record.AddRange(couponRecords);
                    }
                    catch (Exception)
                    {
                    }
                    if (empTimeRules != null && empTimeRules.Count > 0)
                    {
                        foreach (bill_order_emp_time_rules empTimeRule in empTimeRules)
                        {
                            dbContext.bill_order_emp_time_rules.Attach(empTimeRule);
                            dbContext.Entry(empTimeRule).State = System.Data.Entity.EntityState.Modified;
                        }
                    }
                    if (orderItems != null && orderItems.Count > 0)
                    {
                        dbContext.bill_order_item.AddRange(orderItems);
                    }
                    if ((payOrders != null) && (payOrders.Count > 0))
                    {
                        dbContext.zenraren_pay_orders.AddRange(payOrders);
                    }
                    if ((equipmentRecords != null) && (equipmentRecords.Count > 0))
                    {
                        foreach (base_equipment_record equipmentRecord in equipmentRecords)
                        {
                            dbContext.base_equipment_record.Attach(equipmentRecord);
                            dbContext.Entry(equipmentRecord).State = System.Data.Entity.EntityState.Modified;
                        }
                    }
                    if ((rechargeRecords != null) && (rechargeRecords.Count > 0))
                    {
                        dbContext.mem_recharge_record.AddRange(rechargeRecords);
                    }
                    if ((consumptions != null) && (consumptions.Count > 0))
                    {
                        dbContext.mem_consumption.AddRange(consumptions);
                    }
                    if ((integrals != null) && (integrals.Count > 0))
                    {
                        dbContext.mem_integral.AddRange(integrals);
                    }
                    if ((rechargeTimeDetails != null) && (rechargeTimeDetails.Count > 0))
                    {
                        dbContext.mem_recharge_time_detail_record.AddRange(rechargeTimeDetails);
                    }
                    if (rechargeTimeRecord != null)
                    {
                        dbContext.mem_recharge_time_record.Add(rechargeTimeRecord);
                    }
                    if ((commissionRecords != null) && (commissionRecords.Count > 0))
                    {
                        dbContext.emp_commission_record.AddRange(commissionRecords);
                    }
                    // All pending inserts and updates are written in a single SaveChanges call.
                    // The commit follows, so either every record lands or the rollback in the
                    // catch undoes them.
                    dbContext.SaveChanges();
                    transaction.Commit();
                    committed = true;
                    // Runs after the commit and outside the transaction. If it fails, the catch
                    // logs the error without a rollback, and printing and the upload are skipped.
                    affordableTimeRecoveryHandle(roomInfo, billOrder, userAccount);

                    // The print model is built from the in-memory objects that were just saved. It
                    // is sent as JSON, together with fixed options, to the print module registered
                    // on SystemInit.
                    printModel = CheckOutPrintManage.GetCheckPrintInfoModel(billOrder, orderItems, payments, checkoutInfo, CheckoutPrintType.CheckoutTypeNormal, CheckOutPrintSource.CheckOutSource_APP, audioRecordNumber);
                    if (printModel != null)
                    {
                        Dictionary<string, object> printParams = new Dictionary<string, object>() {
                            { "checkprintModel", printModel },
                            { "showPrintView", false},
                            { "isPrintRecord", true},
                            { "addAudioRecordNumber", audioRecordNumber},
                            { "showZfsToDatabase", false},
                            { "printNum", false },
                            { "roomPrintSource", CheckOutPrintSource.CheckOutSource_APP },
                        };
                        SystemInit.eventPrintModule(JsonHelper.ToJson(printParams));
                    }
                    // The upload comes after printing, so an exception while printing also skips
                    // the upload.
                    WebServiceManager.Instance.UploadCheckoutBill(billOrder.c_bill_code);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(typeof(WebCheckoutManager), "网络订单结算异常：" + ex.Message, ex);
                    // After a commit the saved data stays, because a rollback is no longer
                    // possible. The error is only logged.
                    if (!committed)
                    {
                        transaction.Rollback();
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
            finally
            {
                if (dbContext != null)
                {
                    dbContext.Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckBillOrderState(object e, ref bill_order_data o, object s)
        {
            bool result = false;
            string message = "";
            // The lookup result is assigned before the state checks, so the caller receives the
            // bill even when the check fails.
            o = BillManage.Instance.GetBillOrderData((string)e);
            if (o == null)
            {
                message = string.Format("该订单不存在：{0}", e);
            }
            else if (o.i_state == -1)
            {
                message = string.Format("该订单已经取消，不能结算：{0}", e);
            }
            else if (o.i_state == -2)
            {
                message = string.Format("该订单已经作废，不能结算：{0}", e);
            }
            else if (o.i_state == 2)
            {
                message = string.Format("该订单已经结算：{0}", e);
            }
            else if (o.i_state == 0 || o.i_state == 1)
            {
                result = true;
            }
            else
            {
                message = string.Format("订单状态出错：{0}", e);
            }
            if (result)
            {
                return result;
            }
            LogHelper.WriteLog("网络订单结算", "网络订单校验失败：" + message, 0);
            bill_web_order webOrder = (bill_web_order)s;
            webOrder.i_state = 1;
            webOrder.c_bill_code = (string)e;
            webOrder.t_update_time = DateTime.Now;
            webOrder.c_remark = message;
            // This save runs in its own call, outside any transaction opened by the caller.
            BillManage.Instance.UpdateWebOrder(webOrder);
            return result;
        }
    }
}

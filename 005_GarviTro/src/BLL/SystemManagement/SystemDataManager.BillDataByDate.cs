/*
 * Removes billing data whose payment time falls in a date range, all inside one database
 * transaction. Bills are loaded by pay time, and their numbers drive deletion of related item,
 * payment, prestore, checkout, deposit, room-money and employee-time-rule rows. Shifts in the
 * range with status 1 are flagged deleted rather than removed, and shift payments are deleted by
 * creation time. When clearEmp is set, commission, serve and operation records in the range are
 * also deleted. Rooms and hand records still pointing at a removed bill are reset before the
 * commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Data;
using MySql.Data.MySqlClient;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace GarviTro.BLL.SystemManagement
{
    public partial class SystemDataManager
    {
        /// <summary>
        /// Marked NoInlining so the JIT keeps this method as its own frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBllDataByDate(DateTime dtStart, DateTime dtEnd, bool clearEmp)
        {
            //结果
            bool resultValue = false;
            using (zenraren_vip_proEntitiesConn entitiesConn = new zenraren_vip_proEntitiesConn())
            {
                using (DbContextTransaction transaction = entitiesConn.Database.BeginTransaction())
                {
                    try
                    {
                        // Both ends of the range are inclusive, so a dtEnd at midnight excludes
                        // bills paid later that same day.
                        var bills = entitiesConn.bill_order_data.Where(p => p.t_pay_time >= dtStart && p.t_pay_time <= dtEnd).ToList();
                        if (bills == null || bills.Count() == 0)
                        {
                            // With no matching bill the method returns true at once, so shifts,
                            // shift payments and employee records in the range are left untouched.
                            return true;
                        }
                        // Bill numbers are the key that links every child table, though the column
                        // is named v_bill_no, v_bills_no or v_dd_no depending on the table.
                        var billsNo = new List<string>();
                        foreach (var item in bills)
                        {
                            billsNo.Add(item.v_no);
                        }

                        // These queries are not materialized here; each is filtered by membership
                        // in the bill-number list when it is passed to BulkDelete.
                        var billItems = entitiesConn.bill_order_item.Where(p => billsNo.Contains(p.v_bill_no));
                        var payItems = entitiesConn.bill_payment.Where(p => billsNo.Contains(p.v_bill_no));
                        var ys = entitiesConn.bill_prestore_item.Where(p => billsNo.Contains(p.v_bills_no));
                        var js = entitiesConn.bill_checkout_info.Where(p => billsNo.Contains(p.v_bills_no));
                        var dd = entitiesConn.bill_deposit_data.Where(p => billsNo.Contains(p.v_dd_no));
                        var ddf = entitiesConn.bill_data_room_money.Where(p => billsNo.Contains(p.v_dd_no));
                        var yxg = entitiesConn.bill_order_emp_time_rules.Where(p => billsNo.Contains(p.v_dd_no));

                        //删除账单
                        entitiesConn.bill_order_data.BulkDelete(bills);
                        entitiesConn.bill_order_item.BulkDelete(billItems);
                        entitiesConn.bill_payment.BulkDelete(payItems);
                        entitiesConn.bill_prestore_item.BulkDelete(ys);
                        entitiesConn.bill_checkout_info.BulkDelete(js);
                        entitiesConn.bill_deposit_data.BulkDelete(dd);
                        entitiesConn.bill_data_room_money.BulkDelete(ddf);
                        entitiesConn.bill_order_emp_time_rules.BulkDelete(yxg);

                        //删除上班
                        var shift = entitiesConn.emp_shift.Where(p => p.t_time >= dtStart && p.t_time <= dtEnd && p.i_status == 1).ToList();
                        foreach (var item in shift)
                        {
                            item.i_delete = 1;
                        }
                        entitiesConn.emp_shift.BulkUpdate(shift);

                        //删除提成
                        var yjitem = entitiesConn.emp_shift_payment.Where(p => p.t_create_time >= dtStart && p.t_create_time <= dtEnd);
                        entitiesConn.emp_shift_payment.BulkDelete(yjitem);

                        //删除员工数据
                        if (clearEmp == true)
                        {
                            var cjtcItem = entitiesConn.emp_commission_record.Where(p => p.t_create_time >= dtStart && p.t_create_time <= dtEnd);
                            entitiesConn.emp_commission_record.BulkDelete(cjtcItem);

                            var ygycItem = entitiesConn.emp_serve_item.Where(p => p.t_create_time >= dtStart && p.t_create_time <= dtEnd);
                            entitiesConn.emp_serve_item.BulkDelete(ygycItem);

                            var jszjgczdItem = entitiesConn.base_bzq_emp_operation_record.Where(p => p.t_create_time >= dtStart && p.t_create_time <= dtEnd);
                            entitiesConn.base_bzq_emp_operation_record.BulkDelete(jszjgczdItem);
                        }

                        // The bill-number list stays in memory after the bills are deleted, so the
                        // room and hand lookups below can still match on it.
                        entitiesConn.SaveChanges();

                        // A room matches if either its v_dd_no or its v_op_dd_no names a removed
                        // bill; it is then set to status 0 with its links and charge amounts
                        // cleared.
                        var rooms = entitiesConn.base_room_Info.Where(p => billsNo.Contains(p.v_dd_no) || billsNo.Contains(p.v_op_dd_no)).ToList();
                        foreach (var item in rooms)
                        {
                            item.i_status = 0;
                            item.v_dd_no = "";
                            item.v_gl_no = "";
                            item.v_op_dd_no = "";
                            item.f_cwf_people_money = 0;
                            item.f_fwf_money = 0;
                            item.f_zdxf_money = 0;
                            item.f_sp_money = 0;
                        }

                        // Hand records bound to a removed bill are unlinked from the bill and room
                        // and have their money fields zeroed.
                        var hands = entitiesConn.base_hand_info.Where(p => billsNo.Contains(p.v_dd_no)).ToList();
                        foreach (var item in hands)
                        {
                            item.i_status = 0;
                            item.v_dd_no = "";
                            item.f_dd_money = 0;
                            item.f_fwf_money = 0;
                            item.f_room_money = 0;
                            item.f_sp_money = 0;
                            item.i_room_pk = 0;
                            item.v_room_name = "";
                            item.v_room_no = "";
                        }

                        //清空当前账单
                        entitiesConn.base_hand_info.BulkUpdate(hands);
                        entitiesConn.base_room_Info.BulkUpdate(rooms);

                        // Nothing is committed until every delete and update has run, so a failure
                        // at any step leaves the data as it was.
                        transaction.Commit();
                        resultValue = true;
                    }
                    catch (Exception ex)
                    {
                        // The transaction is rolled back before the exception goes to the caller,
                        // so this path never returns false.
                        transaction.Rollback();
                        throw ex;
                    }
                }
            }

            // This line is reached only after a successful commit, so the value is true here.
            return resultValue;
        }
    }
}

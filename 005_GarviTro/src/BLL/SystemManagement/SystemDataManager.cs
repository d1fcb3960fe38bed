/*
 * Clears the system's business data in one database transaction. It bulk-deletes every row of the
 * billing and shift-payment sets and flags shifts whose i_status is 1 as deleted. When asked, it
 * also bulk-deletes employee commission, serve-item and point rows. It then resets every room and
 * hand record to status 0, with empty order numbers and zero amounts. All steps commit together;
 * otherwise the transaction is rolled back and false is returned.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using GarviTro.BLL.EmployeeManagement;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// 系统管理数据
    /// </summary>
    public partial class SystemDataManager
    {
        private static  SystemDataManager instance;

        /// <summary>
        /// Returns the shared static field as it stands; no instance is created here.
        /// </summary>
        public static SystemDataManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instance;
            }
        }
        //删除系统中的业务数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean DeleteAllBllData(Boolean clearEmpConsData)
        {
            // Stays false unless every step up to the commit succeeds; the catch block leaves it
            // unchanged.
            Boolean result = false;
            using (zenraren_vip_proEntitiesConn tvpe = new zenraren_vip_proEntitiesConn())
            {
                using (var tran = tvpe.Database.BeginTransaction())
                {
                    try
                    {
                        #region 删除相关数据
                        var bod = tvpe.bill_order_data;
                        tvpe.BulkDelete(bod);
                        var boi = tvpe.bill_order_item;
                        tvpe.BulkDelete(boi);
                        var bp = tvpe.bill_payment;
                        tvpe.BulkDelete(bp);
                        var bpi = tvpe.bill_prestore_item;
                        tvpe.BulkDelete(bpi);
                        var bci = tvpe.bill_checkout_info;
                        tvpe.BulkDelete(bci);
                        var bdd = tvpe.bill_deposit_data;
                        tvpe.BulkDelete(bdd);
                        var bdrm = tvpe.bill_data_room_money;
                        tvpe.BulkDelete(bdrm);
                        var boetr = tvpe.bill_order_emp_time_rules;
                        tvpe.BulkDelete(boetr);
                        var esso = tvpe.emp_shift;
                        // Shifts with i_status 1 are kept as rows and only flagged with i_delete =
                        // 1; shifts with any other status are not touched.
                        var essol = esso.Where(w => w.i_status == 1).ToList();
                        foreach (var t in essol)
                        {
                            t.i_delete = 1;
                        }
                        tvpe.BulkUpdate(essol);
                        var espp = tvpe.emp_shift_payment;
                        tvpe.BulkDelete(espp);
                        #endregion
                        #region 清除员工开钟数据
                        // When false, commission records, serve items and employee points remain
                        // after the reset.
                        if (clearEmpConsData)
                        {
                            var ecr = tvpe.emp_commission_record;
                            tvpe.BulkDelete(ecr);
                            var esi = tvpe.emp_serve_item;
                            tvpe.BulkDelete(esi);
                            var bep = tvpe.base_emp_point;
                            tvpe.BulkDelete(bep);
                        }
                        tvpe.SaveChanges();
                        #endregion
                        #region 设置包厢状态
                        // Every room and hand record is loaded and reset, whether or not it was in
                        // use, so each one ends with status 0 and empty order numbers.
                        var bri = tvpe.base_room_Info.ToList();
                        foreach (var t in bri)
                        {
                            t.i_status = 0;
                            t.v_dd_no = "";
                            t.v_gl_no = "";
                            t.v_op_dd_no = "";
                            t.f_dd_money = 0;
                            t.f_cwf_people_money = 0;
                            t.f_fwf_money = 0;
                            t.f_zdxf_money = 0;
                            t.f_sp_money = 0;
                        }
                        var bhi = tvpe.base_hand_info.ToList();
                        foreach (var t in bhi)
                        {
                            t.i_status = 0;
                            t.v_dd_no = "";
                            t.f_dd_money = 0;
                            t.f_fwf_money = 0;
                            t.f_room_money = 0;
                            t.f_sp_money = 0;
                            // Hand records also drop their room link, with key 0 and an empty room
                            // name and number.
                            t.i_room_pk = 0;
                            t.v_room_name = "";
                            t.v_room_no = "";
                        }
                        tvpe.BulkUpdate(bhi);
                        tvpe.BulkUpdate(bri);
                        #endregion
                        tran.Commit();
                        result = true;
                    }
                    catch(Exception e)
                    {
                        // Any exception from the steps above undoes the transaction and is not
                        // rethrown, so the caller sees only a false return.
                        tran.Rollback();
                    }
                }
            }
                return result;
        }
    }
}

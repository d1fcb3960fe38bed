/*
 * Fills blank or placeholder values in employee and sales-commission rows with raw SQL text, and
 * reads employee rows sorted by i_sort_number. Each method opens its own
 * zenraren_vip_proEntitiesConn in a using block, so calls share no state and need no order. Both
 * update methods work the same way. A null list targets the whole table. A list builds one
 * statement per element, keyed by that element's pk and joined by semicolons. The SQL is logged,
 * then run in one ExecuteNonQuery call, and a success line is logged when any row changed. The
 * read methods call ToList before the context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using QuaviNex.Log;

namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// 员工管理
    /// </summary>
    public partial class EmployeeManager
    {
        /// <summary>
        /// 批量更新员工信息
        /// </summary>
        /// <param name="list"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitEmployeeInfoModelList(List<emp_staff_info> list)
        {
            // Any exception from building or running the SQL is caught here and discarded. The
            // method returns normally either way, so callers cannot tell whether any row was
            // updated.
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    StringBuilder myInsertSQL = new StringBuilder();
                    // A null list means every row in emp_staff_info. Rows whose job number is
                    // null, empty or one of the listed symbol strings get their own pk, converted
                    // to text, as the job number.
                    if (list == null)
                    {
                        // Example: a row with pk 17 and job number '-' ends up with job number
                        // '17'.
                        myInsertSQL.Append("update emp_staff_info set v_employee_job_number = convert(pk, char(255))");
                        myInsertSQL.Append(" where v_employee_job_number is null ");
                        myInsertSQL.Append(" or v_employee_job_number = '' ");
                        myInsertSQL.Append(" or v_employee_job_number = '-' ");
                        myInsertSQL.Append(" or v_employee_job_number = '--' ");
                        myInsertSQL.Append(" or v_employee_job_number = '/' ");
                        myInsertSQL.Append(" or v_employee_job_number = '.' ");
                        myInsertSQL.Append(" or v_employee_job_number = '#' ");
                        myInsertSQL.Append(" or v_employee_job_number = '_' ");
                        myInsertSQL.Append(" or v_employee_job_number = '*' ");
                        myInsertSQL.Append(" or v_employee_job_number = '+' ");
                        myInsertSQL.Append(" or v_employee_job_number = '+' ");
                    }
                    else
                    {
                        // One update statement is appended per model, separated by semicolons,
                        // so the whole batch is sent as a single command text.
                        foreach (var model in list)
                        {
                            // The separator goes before every statement except the first. For
                            // models with pk 3 and 8 the text reads "update ... pk = 3);update ...
                            // pk = 8)", with no trailing semicolon.
                            if (myInsertSQL.Length > 0) myInsertSQL.Append(";");
                            // Every OR branch repeats the pk test, so only the row with this
                            // model's pk can match. No other field of the model is read.
                            myInsertSQL.Append("update emp_staff_info set v_employee_job_number = convert(" + model.pk.ToString() + ", char(255))");
                            myInsertSQL.Append(" where (v_employee_job_number is null and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '-' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '--' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '/' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '.' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '#' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '_' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '*' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '+' and pk = " + model.pk.ToString() + ")");
                            myInsertSQL.Append(" or (v_employee_job_number = '+' and pk = " + model.pk.ToString() + ")");
                        }
                    }
                    // The full SQL text is written through WriteErrorLog, prefixed "Param:",
                    // before it runs. With a non-null empty list the builder stays empty, and that
                    // empty text is what gets logged and executed.
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "Param:" + myInsertSQL.ToString());
                    // The success message is written only when at least one row was affected. If
                    // no row matched, nothing further is logged.
                    if (entity.Database.ExecuteNonQuery(myInsertSQL.ToString()) > 0)
                    {
                        LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "用工号初始化员工信息执行成功！");
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Fills defaults in emp_sales_commission, and type selects the column. Types 0 and 1 set
        /// d_ConsumeDate or d_CommissionDate to now() when the value is null or equals the literal
        /// '1970-01-01 08:00:00'. Types 2 and 3 set i_execution_act or i_execution_wb to 0 when
        /// null, and type 4 sets dec_commission_rt to 0.00. start and end are read only for type 4.
        /// Each list element's pk is compared with the pk column of emp_sales_commission.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void initEmployeeCommission(List<emp_staff_info> list, int type, DateTime start, DateTime end)
        {
            try
            {
                using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
                {
                    StringBuilder myInsertSQL = new StringBuilder();
                    // With a null list, one statement covers the whole table. A type outside 0 to
                    // 4 matches no case and leaves the text empty.
                    if (list == null)
                    {
                        switch (type)
                        {
                            case 0:
                                {
                                    myInsertSQL.Append(@"update emp_sales_commission set d_ConsumeDate = now() where d_ConsumeDate is null or d_ConsumeDate = '1970-01-01 08:00:00'");
                                }
                                break;
                            case 1:
                                {
                                    myInsertSQL.Append(@"update emp_sales_commission set d_CommissionDate = now() where d_CommissionDate is null or d_CommissionDate = '1970-01-01 08:00:00'");
                                }
                                break;
                            case 2:
                                {
                                    myInsertSQL.Append(@"update emp_sales_commission set i_execution_act = 0 where i_execution_act is null");
                                }
                                break;
                            case 3:
                                {
                                    myInsertSQL.Append(@"update emp_sales_commission set i_execution_wb = 0 where i_execution_wb is null");
                                }
                                break;
                            case 4:
                                {
                                    // start is compared only with d_ConsumeDate and end only with
                                    // d_CommissionDate, as exact matches rather than a range. Both
                                    // sides are formatted to the second, so a value that differs
                                    // by one second does not match.
                                    myInsertSQL.Append(@"update emp_sales_commission set dec_commission_rt = 0.00 where dec_commission_rt is null and date_format(d_ConsumeDate,'%Y-%m-%d %H:%i:%s') ='" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"' and date_format(d_CommissionDate,'%Y-%m-%d %H:%i:%s') ='" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"' ");
                                }
                                break;
                        }
                    }
                    else
                    {
                        foreach (var model in list)
                        {
                            // With a type outside 0 to 4 nothing is ever appended. The length
                            // check then never fires, and for any list size the text stays empty.
                            if (myInsertSQL.Length > 0) myInsertSQL.Append(";");
                            switch (type)
                            {
                                case 0:
                                    {
                                        myInsertSQL.Append(@"update emp_sales_commission set d_ConsumeDate = now()");
                                        // The parentheses keep the OR of the two date conditions
                                        // inside the pk test, so only this one row can change.
                                        myInsertSQL.Append(" where pk = " + model.pk.ToString() + " and (d_ConsumeDate is null or d_ConsumeDate = '1970-01-01 08:00:00')");
                                    }
                                    break;
                                case 1:
                                    {
                                        myInsertSQL.Append(@"update emp_sales_commission set d_CommissionDate = now()");
                                        myInsertSQL.Append(" where pk = " + model.pk.ToString() + " and (d_CommissionDate is null or d_CommissionDate = '1970-01-01 08:00:00')");
                                    }
                                    break;
                                case 2:
                                    {
                                        myInsertSQL.Append(@"update emp_sales_commission set i_execution_act = 0");
                                        myInsertSQL.Append(" where pk = " + model.pk.ToString() + " and i_execution_act is null");
                                    }
                                    break;
                                case 3:
                                    {
                                        myInsertSQL.Append(@"update emp_sales_commission set i_execution_wb = 0");
                                        myInsertSQL.Append(" where pk = " + model.pk.ToString() + " and i_execution_wb is null");
                                    }
                                    break;
                                case 4:
                                    {
                                        myInsertSQL.Append(@"update emp_sales_commission set dec_commission_rt = 0.00");
                                        // Unlike the whole-table branch, this filter also requires
                                        // i_execution_wb to be null.
                                        myInsertSQL.Append(" where pk = " + model.pk.ToString() + " and i_execution_wb is null and dec_commission_rt is null and date_format(d_ConsumeDate,'%Y-%m-%d %H:%i:%s') ='" + start.ToString("yyyy-MM-dd HH:mm:ss") + @"' and date_format(d_CommissionDate,'%Y-%m-%d %H:%i:%s') ='" + end.ToString("yyyy-MM-dd HH:mm:ss") + @"' ");
                                    }
                                    break;
                            }
                        }
                    }
                    // The log and success message are the same as in InitEmployeeInfoModelList, so
                    // the two methods cannot be told apart from the success line alone.
                    LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "Param:" + myInsertSQL.ToString());
                    if (entity.Database.ExecuteNonQuery(myInsertSQL.ToString()) > 0)
                    {
                        LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "用工号初始化员工信息执行成功！");
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 获取员工数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_staff_info> GetEmployeeAllInfoModelList()
        {
            // Returns every emp_staff_info row with no filter, in ascending i_sort_number order.
            // Unlike the update methods there is no try block, so database errors reach the
            // caller.
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open. The returned list is
                // already filled when the context is disposed.
                list = (from a in entity.emp_staff_info
                        orderby a.i_sort_number
                        select a).ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取员工数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_staff_info> GetEmployeeInfoModelsList()
        {
            // Keeps only rows with i_type 1 whose v_prestore_item_key is neither null nor empty,
            // sorted by i_sort_number.
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                list = (from a in entity.emp_staff_info
                        where a.i_type == 1 && a.v_prestore_item_key != null && a.v_prestore_item_key != ""
                        orderby a.i_sort_number
                        select a).ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取员工数据
        /// </summary>
        /// <param name="pk"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_staff_info> GetEmployeeInfoModelLists(int pk)
        {
            // The argument filters on i_duty_pk, not on the row's own pk, and only rows with
            // i_state_type 0 are returned.
            List<emp_staff_info> list = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Example: pk 5 returns the rows with i_duty_pk 5 and i_state_type 0. A pk of 0 or
                // below drops the duty filter and returns every row with i_state_type 0.
                if (pk > 0)
                {
                    list = (from a in entity.emp_staff_info
                            where (a.i_duty_pk == pk && a.i_state_type == 0)
                            orderby a.i_sort_number
                            select a).ToList();
                }
                else
                {
                    list = (from a in entity.emp_staff_info
                            where a.i_state_type == 0
                            orderby a.i_sort_number
                            select a).ToList();
                }
            }
            // Both branches assign the result of ToList, so when the query succeeds the return
            // value is a list, empty if nothing matched, rather than null.
            return list;
        }
    }
}

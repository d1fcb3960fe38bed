/*
 * Reads emp_serve_item rows through Entity Framework for single-record lookups and filtered lists.
 * Each method opens its own zenraren_vip_proEntitiesConn context, runs one query and disposes the
 * context before returning. Results are materialized with ToList or FirstOrDefault inside the
 * using block, so no deferred query runs against a disposed context. The methods share no state
 * and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using System.Runtime.CompilerServices;
using System.Data.Entity;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;
using MySqlX.XDevAPI.Relational;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_serve_item GetEmpServerItem(int pk)
        {
            emp_serve_item result = null;
            using ( var db = new zenraren_vip_proEntitiesConn() )
            {
                // Returns null when no row has the given pk, so callers must check before use.
                result = db.emp_serve_item.FirstOrDefault(t => t.pk == pk);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_serve_item> getEmpServeItemList(int pk, DateTime startTime, DateTime endTime)
        {
            List<emp_serve_item> result = null;
            using ( var db = new zenraren_vip_proEntitiesConn() )
            {
                // A pk of zero or below drops the employee filter and returns rows for every
                // employee; both bounds on t_create_time are inclusive.
                if ( pk > 0 )
                {
                    result = db.emp_serve_item.Where(t => t.t_create_time >= startTime && t.t_create_time <= endTime && t.i_emp_pk == pk).ToList();
                }
                else
                {
                    result = db.emp_serve_item.Where(t => t.t_create_time >= startTime && t.t_create_time <= endTime).ToList();
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_serve_item> getUpClockEmpServeItemList(int pk, DateTime startTime, DateTime endTime)
        {
            List<emp_serve_item> result = null;
            using ( var db = new zenraren_vip_proEntitiesConn() )
            {
                if ( pk > 0 )
                {
                    // Unlike getEmpServeItemList, the window is on t_sz_time, and only rows with
                    // i_item_type 0, a positive i_item_serve_time and i_clock_way other than 2 are
                    // kept.
                    result = db.emp_serve_item.Where(t => t.t_sz_time >= startTime && t.t_sz_time <= endTime && t.i_emp_pk == pk && t.i_item_type == 0 && t.i_item_serve_time > 0 && t.i_clock_way != 2).ToList();
                }
                else
                {
                    result = db.emp_serve_item.Where(t => t.t_sz_time >= startTime && t.t_sz_time <= endTime && t.i_item_type == 0 && t.i_item_serve_time > 0 && t.i_clock_way != 2).ToList();
                }
            }

            // Callers of this method always receive a list, empty when nothing matches.
            if ( result == null )
            {
                result = new List<emp_serve_item>();
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_serve_item> getEmpServerItemList(int empPk, string guid)
        {
            List<emp_serve_item> result = null;
            using ( var db = new zenraren_vip_proEntitiesConn() )
            {
                // Sorted by descending pk, so the row with the highest key comes first.
                result = db.emp_serve_item.Where(t => t.i_emp_pk == empPk && t.v_guid == guid).OrderByDescending(t => t.pk).ToList();
            }

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_serve_item getEmpServeItemModel(int pk, string guid)
        {
            emp_serve_item result = null;
            using ( var db = new zenraren_vip_proEntitiesConn() )
            {
                // No ordering is applied, so if several rows share this guid and employee, which
                // one is returned is left to the database.
                result = db.emp_serve_item.FirstOrDefault(t => t.v_guid == guid && t.i_emp_pk == pk);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_serve_item> getEmpServeItemListByGuid(string guid)
        {
            List<emp_serve_item> result = null;
            using ( var db = new zenraren_vip_proEntitiesConn() )
            {
                // Matches on guid alone across all employees, leaving out rows whose i_status is
                // 2.
                result = db.emp_serve_item.Where(t => t.v_guid == guid && t.i_status != 2).ToList();
            }
            return result;
        }
    }
}

/*
 * Removes stock-in, transfer, stocktake and warehouse-count change records whose timestamps fall
 * in a date range, all inside one database transaction. Most tables are filtered by their own date
 * column, but stocktake items are matched through the primary keys of the stocktake headers being
 * removed. The method returns true only after the commit, and false after rolling back on any
 * exception.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using QuaviNex;

namespace GarviTro.BLL.SystemManagement
{
    public partial class SystemDataManager
    {
        /// <summary>
        /// 根据时间，全部清除相关出入库数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteInvDataByDate(DateTime dtStart, DateTime dtEnd)
        {
            bool bSucceed = false;

            using (zenraren_vip_proEntitiesConn dbConn = new zenraren_vip_proEntitiesConn())
            {
                using (var transaction = dbConn.Database.BeginTransaction())
                {
                    try
                    {
                        // If dtEnd is midnight, this moves the range end to 23:59:59 of that day,
                        // so the whole end day is included by the <= comparisons below.
                        dtEnd = dtEnd.AddDays(1).AddSeconds(-1);

                        //入库
                        var data_stor_list = dbConn.inv_purchase_stor.Where(m => m.t_audit >= dtStart && m.t_audit <= dtEnd).Count();
                        dbConn.BulkDelete(dbConn.inv_purchase_stor.Where(m => m.t_audit >= dtStart && m.t_audit <= dtEnd));

                        var data_stor_item_list = dbConn.inv_purchase_stor_item.Where(m => m.t_create_time >= dtStart && m.t_create_time <= dtEnd).Count();
                        // Items are selected by their own creation time, not by whether their
                        // parent stock-in header was deleted.
                        dbConn.BulkDelete(dbConn.inv_purchase_stor_item.Where(m => m.t_create_time >= dtStart && m.t_create_time <= dtEnd));
                        //调拨
                        dbConn.BulkDelete(dbConn.inv_transfer.Where(m => m.t_audit >= dtStart && m.t_audit <= dtEnd));
                        dbConn.BulkDelete(dbConn.inv_transfer_item.Where(m => m.t_create >= dtStart && m.t_create <= dtEnd));
                        //盘点
                        var data_check_list = dbConn.inv_inventory_check.Where(m => m.t_audit >= dtStart && m.t_audit <= dtEnd);

                        // Header keys are read before the headers are deleted, because the item
                        // delete below depends on them and the header query would no longer match
                        // afterwards.
                        List<int> list_check = new List<int>();
                        foreach (var item in data_check_list)
                        {
                            list_check.Add(item.pk);
                        }
                        dbConn.BulkDelete(data_check_list);

                        dbConn.BulkDelete(dbConn.inv_inventory_check_item.Where(m => list_check.Contains((int)m.i_check_pk)));

                        //玻容，变动单
                        dbConn.BulkDelete(dbConn.inv_warehouse_num_records.Where(m => m.t_mark >= dtStart && m.t_mark <= dtEnd));

                        transaction.Commit();
                        bSucceed = true;
                    }
                    catch (Exception)
                    {
                        // The exception is not rethrown, so the caller only sees false, and none
                        // of this call's deletions remain.
                        transaction.Rollback();
                    }
                }
            }

            return bSucceed;
        }
    }
}

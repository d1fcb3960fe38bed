/*
 * Removes, inside one database transaction, goods-related inventory records whose timestamps fall
 * in an inclusive start-to-end range, then removes header rows that no longer have detail rows.
 * Purchase items and transfer items are filtered by goods number and creation time, inventory
 * check items by their check's audit time alone, and warehouse quantity records by goods number
 * and mark time. A single integer list is reused to gather header keys for each section. Any
 * exception rolls back every delete and yields false; only a full commit yields true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// 系统数据管理
    /// </summary>
    public partial class SystemDataManager
    {
        /// <summary>
        /// 根据日期清理商品库存数据
        /// </summary>
        /// <param name="goodsNos">商品编号</param>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <returns>成功/失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteGoodsInvDataByDate(List<int> goodsNos, DateTime dtStart, DateTime dtEnd)
        {
            // Stays false unless the commit below is reached.
            bool result = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // All bulk deletes share this transaction, so a failure in a later section undoes
                // the earlier ones.
                using (var dbTran = db.Database.BeginTransaction())
                {
                    try
                    {
                        List<int> list = new List<int>();

                        //进货单 - 详情
                        var query = db.inv_purchase_stor_item.Where(p => goodsNos.Contains(p.i_goods_pk.Value) && p.t_create_time >= dtStart && p.t_create_time <= dtEnd);
                        db.BulkDelete(query);

                        //进货单 - 主表
                        var query2 = db.inv_purchase_stor_item;
                        // Cleared before each section so that keys gathered for one header table
                        // are not applied to another.
                        list.Clear();
                        // The query is deferred, so enumerating it runs it again against the
                        // database. A header key is kept only when no purchase item still points
                        // to it.
                        foreach (var item in query)
                        {
                            var get = query2.Where(p => p.i_stor_pk == item.i_stor_pk).FirstOrDefault();
                            if (get == null)
                            {
                                list.Add(item.i_stor_pk.Value);
                            }
                        }
                        var query3 = db.inv_purchase_stor.Where(p => list.Contains(p.pk));
                        db.BulkDelete(query3);

                        //调出存取单 - 详情
                        var query4 = db.inv_transfer_item.Where(p => goodsNos.Contains(p.i_goods.Value) && p.t_create >= dtStart && p.t_create <= dtEnd);
                        db.BulkDelete(query4);

                        //转移的表
                        var query5 = db.inv_transfer_item;
                        list.Clear();
                        foreach (var item in query4)
                        {
                            var get = query5.Where(p => p.i_transfer_pk == item.i_transfer_pk).FirstOrDefault();
                            if (get == null)
                            {
                                list.Add(item.i_transfer_pk.Value);
                            }
                        }
                        var query6 = db.inv_transfer.Where(p => list.Contains(p.pk));
                        db.BulkDelete(query6);


                        //盘点表格
                        var query7 = db.inv_inventory_check.Where(p => p.t_audit >= dtStart && p.t_audit <= dtEnd);
                        var query8 = db.inv_inventory_check_item;
                        list.Clear();

                        List<inv_inventory_check_item> deleteItem = new List<inv_inventory_check_item>();
                        // Checks are chosen by audit time only, so every item of a matched check
                        // is deleted, whatever its goods number.
                        foreach (var item in query7)
                        {
                            var get = query8.Where(p => p.i_check_pk == item.pk).ToList();
                            if (get != null)
                            {
                                deleteItem.AddRange(get);
                            }
                        }
                        db.BulkDelete(deleteItem);

                        query8 = db.inv_inventory_check_item;
                        // Runs after the item delete, so a check with no items left is queued for
                        // removal.
                        foreach (var item in query7)
                        {
                            var get = query8.Where(p => p.i_check_pk == item.pk).FirstOrDefault();
                            if (get == null)
                            {
                                list.Add(item.pk);
                            }
                        }

                        var query9 = db.inv_inventory_check.Where(p => list.Contains(p.pk));
                        db.BulkDelete(query9);


                        // Quantity records use the same inclusive range, applied to their mark
                        // time.
                        var query10 = db.inv_warehouse_num_records.Where(p => goodsNos.Contains(p.i_goods.Value) && p.t_mark >= dtStart && p.t_mark <= dtEnd);
                        db.BulkDelete(query10);

                        dbTran.Commit();//提交到存储器

                        result = true;
                    }
                    catch
                    {
                        // Reached on any exception from the deletes or the commit, and result
                        // stays false.
                        dbTran.Rollback();//回滚事务
                    }
                }
            }
            return result;
        }
    }
}

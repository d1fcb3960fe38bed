/*
 * Clears inventory records from the database: purchase receipts, transfers and stock checks with
 * their item rows, plus warehouse quantity records. Each method opens its own context and a
 * database transaction, runs bulk deletes inside it and commits only after the last one, returning
 * true only once that commit has run. DeleteAllInvData empties all seven tables outright, while
 * DeleteAllInvDataForGoods deletes item rows and quantity records by goods key and gathers header
 * keys from the matched item rows to choose which header rows to delete. An exception inside the
 * transaction is rolled back and reported as false, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.SystemManagement
{
    /// <summary>
    /// 系统数据管理器
    /// </summary>
    public partial class SystemDataManager
    {
        #region 数据清理

        /// <summary>
        /// 删除库存数据
        /// </summary>
        /// <param name="lists"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteInvData(EInvType eType, List<base_goods_info> lists)
        {
            bool bRet = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Disposing this transaction without calling Commit leaves the database unchanged.
                using (var trans = db.Database.BeginTransaction())
                {
                    if (lists == null)
                    {
                        switch (eType)
                        {
                            case EInvType.All:
                                break;
                            case EInvType.Date:
                                break;
                            case EInvType.Depot:
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 删除所有有关系统数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteAllInvData()
        {
            // Becomes true only after every delete and the commit have run without throwing.
            bool bRet = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                using (var trans = db.Database.BeginTransaction())
                {
                    try
                    {
                        // Each table is passed whole, with no filter, so every row in it is
                        // targeted.
                        var purchaseStor = db.inv_purchase_stor;
                        db.BulkDelete(purchaseStor);

                        var purchaseStorItem = db.inv_purchase_stor_item;
                        db.BulkDelete(purchaseStorItem);

                        var transfer = db.inv_transfer;
                        db.BulkDelete(transfer);

                        var transferItem = db.inv_transfer_item;
                        db.BulkDelete(transferItem);

                        var invCheck = db.inv_inventory_check;
                        db.BulkDelete(invCheck);

                        var invCheckItem = db.inv_inventory_check_item;
                        db.BulkDelete(invCheckItem);

                        var numRecords = db.inv_warehouse_num_records;
                        db.BulkDelete(numRecords);

                        // Commit is reached only when all seven deletes returned without an
                        // exception.
                        trans.Commit();

                        bRet = true;
                    }
                    catch (Exception)
                    {
                        // The exception is swallowed; the caller sees the failure only through the
                        // false return.
                        trans.Rollback();
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 删除所有商品的库存数据
        /// </summary>
        /// <param name="goodsNos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteAllInvDataForGoods(List<int> goodsNos)
        {
            bool bRet = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                using (var trans = db.Database.BeginTransaction())
                {
                    try
                    {
                        // Item rows are matched by goods key; Entity Framework sends goodsNos into
                        // the query as an IN filter.
                        var items = db.inv_purchase_stor_item.Where(item => goodsNos.Contains(item.i_goods_pk.Value));
                        db.BulkDelete(items);
                        
                        var purchaseStor = db.inv_purchase_stor_item;
                        List<int> list = new List<int>();
                        // Enumerating items runs its filter against the table again; for each row
                        // found, its header key is kept only when no item row with that header key
                        // is found. A null i_stor_pk makes .Value throw, which lands in the catch
                        // and rolls back.
                        foreach (var item in items)
                        {
                            var purStor = purchaseStor.FirstOrDefault(it => it.i_stor_pk == item.i_stor_pk);
                            if(purStor == null)
                            {
                                list.Add(item.i_stor_pk.Value);
                            }
                        }

                        // Only headers whose key was gathered into list are deleted; an empty list
                        // matches no header.
                        var invPurStor = db.inv_purchase_stor.Where(item => list.Contains(item.pk));
                        db.BulkDelete(invPurStor);

                        // Transfers follow the purchase-receipt pattern: delete the item rows for
                        // the goods, then gather transfer keys from the matched rows.
                        var trans_items = db.inv_transfer_item.Where(item => goodsNos.Contains((int)item.i_goods));
                        db.BulkDelete(trans_items);

                        var transItems = db.inv_transfer_item;
                        // The same list is reused for each table, so it is cleared before each new
                        // pass.
                        list.Clear();
                        foreach (var item in trans_items)
                        {
                            var transItem = transItems.FirstOrDefault(it => it.i_transfer_pk == item.i_transfer_pk);
                            if (transItem == null)
                            {
                                list.Add(item.i_transfer_pk.Value);
                            }
                        }

                        var transfer = db.inv_transfer.Where(item => list.Contains(item.pk));
                        db.BulkDelete(transfer);

                        // Stock checks follow the same pattern, with i_check_pk linking item rows
                        // to their header.
                        var checkItems = db.inv_inventory_check_item.Where(item => goodsNos.Contains((int)item.i_goods));
                        db.BulkDelete(checkItems);

                        var check = db.inv_inventory_check_item;
                        list.Clear();
                        foreach (var item in checkItems)
                        {
                            var checkItem = check.FirstOrDefault(it => it.i_check_pk == item.i_check_pk);
                            if (checkItem == null)
                            {
                                list.Add(item.i_check_pk.Value);
                            }
                        }

                        var check_ = db.inv_inventory_check.Where(item => list.Contains(item.pk));
                        db.BulkDelete(check_);

                        // Warehouse quantity records have no header table here, so they are
                        // deleted directly by goods key.
                        var numRecords = db.inv_warehouse_num_records.Where(item => goodsNos.Contains((int)item.i_goods));
                        db.BulkDelete(numRecords);

                        trans.Commit();

                        bRet = true;
                    }
                    catch (Exception)
                    {
                        // Any failure inside the try ends here, and the method then returns false.
                        trans.Rollback();
                    }
                }
            }
            return bRet;
        }
        #endregion
    }
}

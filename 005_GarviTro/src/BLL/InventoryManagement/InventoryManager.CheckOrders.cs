/*
 * Reads and writes inventory-check orders (a header row plus item rows) and lists purchase-storage
 * items through the Entity Framework context zenraren_vip_proEntitiesConn. Each method opens its
 * own context and disposes it before returning, so the entities it returns are detached from any
 * context. The update methods reattach the entities passed in and mark them Modified, which writes
 * every mapped column. Adding, updating with items, and deleting all run in one transaction so the
 * header and its items succeed or fail together; those methods swallow exceptions and report
 * failure as null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.InventoryManagement
{
    public partial class InventoryManager
    {
        /// <summary>
        /// 查询具体的物品信息
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="warehouse">仓库pk，传0时查询所有仓库</param>
        /// <returns></returns>
        public List<GarviTro.inv_purchase_stor_item> GetStorItmeList(DateTime dtStart, DateTime dtEnd, int warehouse)
        {
            List<GarviTro.inv_purchase_stor_item> list = null;
            using (GarviTro.zenraren_vip_proEntitiesConn conn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // A warehouse of 0 or less drops the warehouse filter. Both branches keep only
                // items whose parent storage row has i_state == 1 and whose t_create_time falls
                // between dtStart and dtEnd, inclusive at both ends.
                if (warehouse>0)
                {
                    // Items are joined to their parent storage row on the storage number
                    // (v_stor_no to v_no). Distinct collapses repeated item rows, which appear
                    // when more than one storage row shares the same v_no.
                    var dbres = (from ips in conn.inv_purchase_stor_item
                                 join ip in conn.inv_purchase_stor on ips.v_stor_no equals ip.v_no
                                 where ips.t_create_time >= dtStart && ips.t_create_time <= dtEnd && ip.i_warehouse_pk == warehouse && ip.i_state == 1
                                 select ips).Distinct();
                    if (dbres!=null)
                    {
                        list = dbres.ToList();
                    }
                }
                else
                {
                    var dbres = (from ips in conn.inv_purchase_stor_item
                                 join ip in conn.inv_purchase_stor on ips.v_stor_no equals ip.v_no
                                 where ips.t_create_time >= dtStart && ips.t_create_time <= dtEnd && ip.i_state == 1
                                 select ips).Distinct();
                    if (dbres != null)
                    {
                        list = dbres.ToList();
                    }
                }

            }

            return list;
        }

        /// <summary>
        /// 添加盘点指令
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public GarviTro.inv_inventory_check AddCheckOrder(GarviTro.inv_inventory_check model, List<GarviTro.inv_inventory_check_item> items)
        {
            GarviTro.inv_inventory_check res = null;

            using (GarviTro.zenraren_vip_proEntitiesConn conn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                using (System.Data.Entity.DbContextTransaction tran = conn.Database.BeginTransaction())
                {
                    try
                    {
                        res = conn.inv_inventory_check.Add(model);
                        // The header is saved on its own first so res.pk and res.v_no hold the
                        // values of the stored row before the items copy them.
                        conn.SaveChanges();

                        foreach (var mitem in items)
                        {
                            mitem.v_check_no = res.v_no;
                            mitem.i_check_pk = res.pk;
                            // Every item gets a fresh GUID string as its v_check_guid.
                            mitem.v_check_guid = Guid.NewGuid().ToString();
                            conn.inv_inventory_check_item.Add(mitem);
                        }

                        conn.SaveChanges();
                        // The commit comes only after both saves, so a failure while saving the
                        // items also undoes the header insert.
                        tran.Commit();
                    }
                    catch
                    {
                        // On any exception the method returns null, and the caller cannot tell
                        // which step failed.
                        tran.Rollback();
                        res = null;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// 更新盘点指令
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdataCheckOrder(GarviTro.inv_inventory_check model, List<GarviTro.inv_inventory_check_item> items)
        {
            bool res = false;
            using (GarviTro.zenraren_vip_proEntitiesConn conn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                using (System.Data.Entity.DbContextTransaction tran = conn.Database.BeginTransaction())
                {
                    try
                    {
                        conn.inv_inventory_check.Attach(model);
                        // Marking the entity Modified writes all of its columns, so the model must
                        // carry complete values. Any property left at its default overwrites the
                        // stored value.
                        conn.Entry(model).State = System.Data.Entity.EntityState.Modified;

                        foreach (var mitem in items)
                        {
                            mitem.v_check_no = model.v_no;
                            mitem.i_check_pk = model.pk;
                            // A new GUID is assigned on every update, including to items that
                            // already exist, so their v_check_guid changes each time.
                            mitem.v_check_guid = Guid.NewGuid().ToString();
                            // An item with pk 0 is inserted; any other pk is attached and
                            // overwritten in full. Stored items missing from the list are left
                            // untouched, not deleted.
                            if (mitem.pk==0)
                            {
                                conn.inv_inventory_check_item.Add(mitem);
                            }
                            else
                            {
                                conn.inv_inventory_check_item.Attach(mitem);
                                conn.Entry(mitem).State = System.Data.Entity.EntityState.Modified; 
                            }
                        }

                        res = conn.SaveChanges() > 0;
                        tran.Commit();
                        // res is forced to true after the commit, so the method reports success
                        // whenever no exception occurs, even if SaveChanges affected no rows.
                        res = true;
                    }
                    catch
                    {
                        tran.Rollback();
                        res = false;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// 更新盘点指令
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdataCheckOrder(GarviTro.inv_inventory_check model)
        {
            // This overload updates only the header, with no transaction. It returns true only
            // when at least one row changed, and it does not catch exceptions, so they reach the
            // caller.
            if (model == null)
                return false;

            bool res = false;
            using (GarviTro.zenraren_vip_proEntitiesConn conn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                conn.inv_inventory_check.Attach(model);
                conn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                res = conn.SaveChanges() > 0;
            }
            return res;
        }

        /// <summary>
        /// 删除盘点指令
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteCheckOrder(int pk)
        {
            bool res = false;

            GarviTro.inv_inventory_check dbModel = null;

            using (GarviTro.zenraren_vip_proEntitiesConn conn =new GarviTro.zenraren_vip_proEntitiesConn())
            {

                {
                    dbModel = conn.inv_inventory_check.FirstOrDefault(n=>n.pk == pk); 
                }

                // Returning here still disposes the context through the using block. A pk that
                // matches no header yields false.
                if (dbModel == null)
                    return false;

                using (var tran = conn.Database.BeginTransaction())
                {
                    try
                    {
                        // The items are found by i_check_pk and removed along with the header. A
                        // single SaveChanges deletes them all, and the transaction is then
                        // committed.
                        var items = conn.inv_inventory_check_item.Where(n => n.i_check_pk == pk).ToList();

                        foreach (var item in items)
                        {
                            conn.inv_inventory_check_item.Remove(item);
                        }

                        conn.inv_inventory_check.Remove(dbModel);

                        conn.SaveChanges();
                        tran.Commit();
                        res = true;
                    }
                    catch
                    {
                        // After a rollback, res stays false.
                        tran.Rollback();
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// 获取盘点指令
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public GarviTro.inv_inventory_check GetCheckOrderModel(int pk)
        {
            GarviTro.inv_inventory_check res = null;

            using (GarviTro.zenraren_vip_proEntitiesConn conn =new GarviTro.zenraren_vip_proEntitiesConn())
            {
                res = conn.inv_inventory_check.FirstOrDefault(n => n.pk == pk);
                // Returns null when no header has this pk. Otherwise the entity is returned after
                // its context has been disposed.
                if (res == null)
                    return null;
            }

            return res;
        }

        /// <summary>
        /// 获取盘点指令
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public GarviTro.inv_inventory_check GetCheckOrderModel(string no)
        {
            GarviTro.inv_inventory_check res = null;

            using (GarviTro.zenraren_vip_proEntitiesConn conn = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Matches on v_no. If several headers share the number, the first one the query
                // returns is used; if none match, the result is null.
                res = conn.inv_inventory_check.FirstOrDefault(n => n.v_no == no);
                if (res == null)
                    return null;
            }

            return res;
        }
    }
}

/*
 * Reads warehouse records and creates, rewrites, deletes and looks up purchase inbound slips
 * together with their item rows. Every method opens its own zenraren_vip_proEntitiesConn and
 * disposes it before returning, so returned entities are detached and no state is shared between
 * calls. Writes that touch a header and its items run inside one database transaction, with items
 * always linked to the header through i_stor_pk and v_stor_no. Add and the item-replacing update
 * report failure through their return value, while delete rolls back and rethrows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace GarviTro.BLL.InventoryManagement
{
    /// <summary>
    /// 库存管理BLL层操作类
    /// </summary>
    public partial class InventoryManager
    {
        /// <summary>
        /// 是否已经对仓库做了库存操作
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool HasWarehouseData(int pk)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                //采购入入库单
                inv_purchase_stor store = db.inv_purchase_stor.FirstOrDefault(p => p.i_warehouse_pk == pk);
                if (store != null)
                {
                    return true;
                }
                //库存转移
                inv_transfer transfer = db.inv_transfer.Where(t => (t.i_input_warehouse == pk) || (t.i_output_warehouse == pk)).FirstOrDefault();
                if (transfer != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 根据pk查询仓库信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public inv_warehouse_info GetWarehouseModel(int pk)
        {
            inv_warehouse_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // When no row matches, the result is null; the entity comes back detached once db
                // is disposed.
                model = db.inv_warehouse_info.FirstOrDefault(w => w.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        } 

        /// <summary>
        /// 查询启用的仓库列表
        /// </summary>
        /// <returns></returns>
        public List<inv_warehouse_info> GetWarehouseModelList()
        {
            List<inv_warehouse_info> infos = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Only rows whose i_enable is exactly 1 are returned; any other value is left
                    // out. An empty table gives an empty list, not null.
                    infos = db.inv_warehouse_info.Where(w => w.i_enable == 1).ToList();
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
            return infos;
        }

        /// <summary>
        /// 查询所有仓库列表
        /// </summary>
        /// <returns></returns>
        public List<inv_warehouse_info> GetWarehouseAllModelList()
        {
            List<inv_warehouse_info> infos = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Enabled and disabled warehouses alike, with no filter or ordering.
                    infos = db.inv_warehouse_info.ToList();
                }
                catch(System.Exception ex)
                {
                    throw ex;
                }
            }
            return infos;
        }

        /// <summary>
        /// 根据代理ID查询仓库列表
        /// </summary>
        /// <param name="parent_no"></param>
        /// <returns></returns>
        public List<inv_warehouse_info> GetWarehouseModelList(string parent_no)
        {
            List<inv_warehouse_info> lst = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on v_parent_no; no matches yields an empty list.
                lst = db.inv_warehouse_info.Where(w => w.v_parent_no == parent_no).ToList();
            }
            return lst;
        }

        /// <summary>
        /// 新增采购入仓库单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public inv_purchase_stor AddPurchaseStor(inv_purchase_stor model, List<inv_purchase_stor_item> items)
        {
            inv_purchase_stor stor = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                using (var tx = db.Database.BeginTransaction())
                {
                    try
                    {
                        // DbSet.Add returns the same instance it is given, so stor is the caller's
                        // model object.
                        stor = db.inv_purchase_stor.Add(model);
                        // Saving the header before adding items means stor.pk holds the inserted
                        // row's key, which each item copies into i_stor_pk.
                        db.SaveChanges();
                        foreach (inv_purchase_stor_item item in items)
                        {
                            item.v_stor_no = stor.v_no;
                            item.i_stor_pk = stor.pk;
                            db.inv_purchase_stor_item.Add(item);
                        }
                        // Both saves share tx, so an item failure also removes the header insert
                        // when the transaction rolls back.
                        db.SaveChanges();
                        tx.Commit();
                    }
                    catch
                    {
                        // Any exception is swallowed here; callers see only a null result and
                        // never the cause.
                        tx.Rollback();
                        stor = null;
                    }
                }
            }
            return stor;
        }

        /// <summary>
        /// 修改采购入仓库单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public bool UpdataPurchaseStor(inv_purchase_stor model, List<inv_purchase_stor_item> items)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                using (var tx = db.Database.BeginTransaction())
                {
                    try
                    {
                        //更新采购入库单
                        model = db.inv_purchase_stor.Attach(model);
                        // Marking the attached header Modified makes SaveChanges write every
                        // mapped column from the caller's object, not only changed ones.
                        db.Entry<inv_purchase_stor>(model).State = System.Data.Entity.EntityState.Modified;
                        isSuccess = db.SaveChanges() > 0;
                        //清空子表数据
                        List<inv_purchase_stor_item> delItems = db.inv_purchase_stor_item.Where(p => p.i_stor_pk == model.pk).ToList();
                        if (delItems != null)
                        {
                            db.inv_purchase_stor_item.RemoveRange(delItems);
                        }
                        db.SaveChanges();
                        //新增采购入库单详细列表
                        foreach (inv_purchase_stor_item item in items)
                        {
                            // Each new item takes the header's number and key from model, so the
                            // caller need not set them.
                            item.v_stor_no = model.v_no;
                            item.i_stor_pk = model.pk;
                            db.inv_purchase_stor_item.Add(item);
                        }
                        isSuccess = db.SaveChanges() > 0;
                        tx.Commit();
                        // Success is forced to true once Commit returns, so an empty items list
                        // still reports success. The earlier SaveChanges counts do not affect the
                        // result.
                        isSuccess = true;
                    }
                    catch
                    {
                        // A null items list or any database error ends here: every step is undone
                        // and false is returned.
                        tx.Rollback();
                        isSuccess = false;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 修改采购入仓库单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdataPurchaseStor(inv_purchase_stor model)
        {
            // Header-only update without a transaction; item rows are left untouched.
            if (model == null)
            {
                return false;
            }
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                //更新采购入库单
                db.inv_purchase_stor.Attach(model);
                db.Entry<inv_purchase_stor>(model).State = System.Data.Entity.EntityState.Modified;
                // True only if SaveChanges reports at least one affected row; exceptions from
                // SaveChanges reach the caller.
                isSuccess = db.SaveChanges() > 0;
            }
            return isSuccess;
        }

        /// <summary>
        /// 删除采购入库单
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeletePurchaseStor(int pk)
        {
            bool isSuccess = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                //查询删除对象
                inv_purchase_stor model = db.inv_purchase_stor.FirstOrDefault(w => w.pk == pk);
                if (model == null)
                {
                    // A missing header returns false before any transaction is opened.
                    return false;
                }
                using (var tx = db.Database.BeginTransaction())
                {
                    try
                    {
                        //删除子表
                        List<inv_purchase_stor_item> items = GetPurchaseStorItemModelList(pk);
                        foreach (inv_purchase_stor_item item in items)
                        {
                            inv_purchase_stor_item delItem = db.inv_purchase_stor_item.FirstOrDefault(i => i.pk == item.pk);
                            if (delItem != null)
                            {
                                db.inv_purchase_stor_item.Remove(delItem);
                            }
                        }
                        //删除父表
                        db.inv_purchase_stor.Remove(model);
                        //提交
                        db.SaveChanges();
                        tx.Commit();
                        isSuccess = true;
                    }
                    catch (System.Exception ex)
                    {
                        // The rollback happens before rethrowing, so failures surface as
                        // exceptions and false is never returned from this path.
                        isSuccess = false;
                        tx.Rollback();
                        throw ex;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 根据pk查询采购入库单
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public inv_purchase_stor GetPurchaseStorModel(int pk)
        {
            inv_purchase_stor stor = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Lookup by primary key; null when absent.
                stor = db.inv_purchase_stor.FirstOrDefault(s => s.pk == pk);
                if (stor == null)
                {
                    return null;
                }
            }
            return stor;
        }

        /// <summary>
        /// 根据采购入库单号查询采购入库单
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public inv_purchase_stor GetPurchaseStorModel(string no)
        {
            inv_purchase_stor stor = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on the slip number; with several matches FirstOrDefault returns one
                // without a defined order.
                stor = db.inv_purchase_stor.FirstOrDefault(s => s.v_no == no);
                if (stor == null)
                {
                    return null;
                }
            }
            return stor;
        }

        /// <summary>
        /// 获取最新的采购入库单记录(销售中小代理商 - 库存扣减时需要)
        /// </summary>
        /// <returns></returns>
        public inv_purchase_stor GetPurchaseStorModel()
        {
            inv_purchase_stor stor = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                //单据号  当日新增序号
                string str = "IPO" + System.DateTime.Now.ToString("yyyyMMdd");
                // Contains matches the prefix anywhere in v_no. The descending string order picks
                // the highest number, which equals the latest sequence only while today's suffixes
                // have equal width. No slip today gives null.
                stor = db.inv_purchase_stor.Where(p => p.v_no.Contains(str)).OrderByDescending(p => p.v_no).FirstOrDefault();
                if (stor == null)
                {
                    return null;
                }
            }
            return stor;
        }
    }
}

/*
 * Reads and writes inventory check items, transfer headers (inv_transfer) and transfer lines
 * (inv_transfer_item) through Entity Framework. Every method opens its own
 * zenraren_vip_proEntitiesConn context and disposes it before returning, so the entities it hands
 * back are detached. The update methods then attach such objects to a fresh context and mark them
 * Modified. Writes that span headers and lines (create, update, delete) run inside one database
 * transaction. Any exception rolls that transaction back and becomes a null or false result.
 * Single-row writes save without a transaction and report success as SaveChanges writing at least
 * one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Linq.Expressions;
using GarviTro;

namespace GarviTro.BLL.InventoryManagement
{
    /// <summary>
    /// 现场库存管理类
    /// 以下相关中的guid主要作用是存储控件加载行的唯一的键值，这样在控件的按钮操作中，
    /// 可以直接获得对应的行的主键值，从而进行仓库、调拨单的相关操作
    /// </summary>
    public partial class InventoryManager
    {
        /// <summary>
        /// 根据盘点表的guid返回相应的盘点项模型
        /// </summary>
        /// <param name="guid">guid字符串</param>
        /// <returns></returns>
        public inv_inventory_check_item GetCheckItemModel(string guid)
        {
            inv_inventory_check_item model = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Returns the first check item whose goods guid equals the argument, or null when
                // none matches; if several items share the guid, which one comes back depends on
                // the database's row order.
                model = conn.inv_inventory_check_item.FirstOrDefault(c => c.v_goods_guid == guid);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取所有的盘点项模型
        /// </summary>
        /// <returns></returns>
        public List<inv_inventory_check_item> GetCheckItemModelList()
        {
            List<inv_inventory_check_item> checkItemModelList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole check item table into memory with no filter or ordering.
                checkItemModelList = conn.inv_inventory_check_item.ToList();
            }
            return checkItemModelList;
        }

        /// <summary>
        /// 根据盘点表的主键获取对应的盘点项列表
        /// </summary>
        /// <param name="check_pk">盘点表的主键</param>
        /// <returns></returns>
        public List<inv_inventory_check_item> GetCheckItemModelList(int check_pk)
        {
            List<inv_inventory_check_item> checkItemModelList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Items belong to a check through i_check_pk; an unknown key yields an empty list,
                // not null.
                checkItemModelList = conn.inv_inventory_check_item.Where(c => c.i_check_pk == check_pk).ToList();
            }
            return checkItemModelList;
        }

        /// <summary>
        /// 创建调拨单，调拨项集合
        /// </summary>
        /// <param name="model">调拨模型</param>
        /// <param name="items">调拨项集合</param>
        /// <returns></returns>
        public inv_transfer AddInvTransfer(inv_transfer model, List<inv_transfer_item> items)
        {
            inv_transfer addAfterModel = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                using (var trans = conn.Database.BeginTransaction())
                {
                    try
                    {
                        // Add returns the same instance it was given, so addAfterModel is the
                        // caller's object. The first SaveChanges is needed so that the
                        // database-generated pk is written back into it before the lines copy that
                        // key.
                        addAfterModel = conn.inv_transfer.Add(model);
                        conn.SaveChanges();
                        // Each line is tied to its header by copying both the header number and
                        // the new key. If items is null, the loop throws; the catch then rolls
                        // back the header that was already saved.
                        foreach (var item in items)
                        {
                            item.v_transfer_no = addAfterModel.v_no;
                            item.i_transfer_pk = addAfterModel.pk;
                            conn.inv_transfer_item.Add(item);
                        }
                        conn.SaveChanges();
                        // Header and lines become permanent together only here; before the commit,
                        // the first save is still inside the transaction and can be undone.
                        trans.Commit();
                    }
                    catch
                    {
                        // A failure in either save undoes both, and the caller gets null instead
                        // of a header without its lines.
                        trans.Rollback();
                        addAfterModel = null;
                    }
                }
            }
            return addAfterModel;
        }

        /// <summary>
        /// 调拨单，调拨项集合的修改
        /// </summary>
        /// <param name="model">调拨模型</param>
        /// <param name="items">调拨项集合</param>
        /// <returns></returns>
        public bool UpdataInvTransfer(inv_transfer model, List<inv_transfer_item> items)
        {
            bool flag = false;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                using (var trans = conn.Database.BeginTransaction())
                {
                    try
                    {
                        // Attaching the header and marking it Modified makes EF write every mapped
                        // column from this object. Any property the caller left at its default
                        // overwrites the stored value.
                        conn.inv_transfer.Attach(model);
                        conn.Entry(model).State = EntityState.Modified;
                        foreach (var item in items)
                        {
                            // A zero pk marks a line that was never saved, so it is inserted; any
                            // other pk is treated as an existing row and overwritten. Lines that
                            // are stored but missing from items stay in the database, because
                            // nothing here deletes.
                            if (item.pk == 0)
                            {
                                conn.inv_transfer_item.Add(item);
                            }
                            else
                            {
                                conn.inv_transfer_item.Attach(item);
                                conn.Entry(item).State = EntityState.Modified;
                            }
                        }
                        flag = conn.SaveChanges() > 0;
                        trans.Commit();
                        flag = true;
                    }
                    catch
                    {
                        // Rolls back the header update and every line insert or update together.
                        trans.Rollback();
                        flag = false;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 调拨单的修改（调拨项除外）
        /// </summary>
        /// <param name="model">调拨模型</param>
        /// <returns></returns>
        public bool UpdataInvTransfer(inv_transfer model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same attach-and-modify pattern as the overload above, but lines are not
                // touched. No transaction is opened because only one row is written.
                conn.inv_transfer.Attach(model);
                conn.Entry(model).State = EntityState.Modified;
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 调拨单，调拨项集合删除
        /// 事物控制
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteInvTransfer(int pk)
        {
            bool flag = false;
            inv_transfer model = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // The header is loaded in this context first, so an unknown pk returns false
                // before any transaction starts.
                model = conn.inv_transfer.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return false;
                }
                using (var trans = conn.Database.BeginTransaction())
                {
                    try
                    {
                        // GetInvTransferItemModelList reads the lines through its own context, so
                        // the entities it returns are not tracked by conn. Each line is fetched
                        // again here by pk so that Remove acts on an entity conn tracks; a line
                        // that has already vanished is skipped.
                        var itemModelList = GetInvTransferItemModelList(pk);
                        foreach (var item in itemModelList)
                        {
                            var itemModel = conn.inv_transfer_item.FirstOrDefault(c => c.pk == item.pk);
                            if (itemModel != null)
                            {
                                conn.inv_transfer_item.Remove(itemModel);
                            }
                        }
                        // Lines are marked before the header, and all the deletes go out in this
                        // single SaveChanges. They are committed together or rolled back together,
                        // in which case flag stays false.
                        conn.inv_transfer.Remove(model);
                        conn.SaveChanges();
                        trans.Commit();
                        flag = true;
                    }
                    catch
                    {
                        trans.Rollback();
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 通过调拨单的主键获取调拨模型
        /// 通过inv_transfer表的pk字段获取对应的调拨单模型
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns></returns>
        public inv_transfer GetInvTransferModel(int pk)
        {
            inv_transfer model = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Looks up a header by primary key; an unknown key gives null.
                model = conn.inv_transfer.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 通过调拨单的编号获取调拨模型
        /// 通过inv_transfer的v_no字段的内容进行查询获得所需的调拨单模型
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public inv_transfer GetInvTransferModel(string no)
        {
            inv_transfer model = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Matches the transfer number exactly and returns the first hit or null.
                model = conn.inv_transfer.FirstOrDefault(c => c.v_no == no);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取最后一条调拨单
        /// 即库存最后产生的调拨模型
        /// </summary>
        /// <returns></returns>
        public inv_transfer GetInvTransferModel()
        {
            inv_transfer model = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Today's numbers are expected to contain DB followed by the date in yyyyMMdd
                // form. Contains is matched anywhere within v_no, not only at the start.
                string str = "DB" + DateTime.Now.ToString("yyyyMMdd");
                // Sorting v_no descending as strings puts the largest suffix first among numbers
                // sharing today's prefix, for example one ending 0012 before one ending 0011. A
                // null result means no transfer carries today's prefix yet.
                model = conn.inv_transfer.Where(d => d.v_no.Contains(str)).OrderByDescending(d => d.v_no).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取所有的调拨单集合
        /// </summary>
        /// <returns></returns>
        public List<inv_transfer> GetInvTransferModelList()
        {
            List<inv_transfer> modelList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Returns every header, unfiltered and unordered.
                modelList = conn.inv_transfer.ToList();
            }
            return modelList;
        }
        /// <summary>
        /// 添加调拨项模型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddInvTransferItem(inv_transfer_item model)
        {
            bool flag = false;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // The line is inserted exactly as given. The caller must already have set
                // i_transfer_pk and v_transfer_no, which AddInvTransfer fills in but this method
                // does not.
                conn.inv_transfer_item.Add(model);
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 更新调拨项模型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateInvTransferItem(inv_transfer_item model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Every mapped column of the stored line is overwritten from this detached object.
                conn.inv_transfer_item.Attach(model);
                conn.Entry(model).State = EntityState.Modified;
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 通过主键删除调拨项
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteInvTransferItem(int pk)
        {
            bool flag = false;
            inv_transfer_item item = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // A missing pk returns false without writing anything.
                item = conn.inv_transfer_item.FirstOrDefault(c => c.pk == pk);
                if (item == null)
                {
                    return false;
                }
                conn.inv_transfer_item.Remove(item);
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 通过调拨项的主键返回调拨项模型
        /// </summary>
        /// <param name="pk">调拨项的主键</param>
        /// <returns></returns>
        public inv_transfer_item GetInvTransferItemModel(int pk)
        {
            inv_transfer_item model = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Looks up a single line by its own primary key, not by its header's key.
                model = conn.inv_transfer_item.FirstOrDefault(c => c.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// Finds a transfer line by v_guid, the per-row key that the class summary ties to control
        /// rows, and returns the first match or null.
        /// </summary>
        public inv_transfer_item GetInvTransferItemModel(string guid)
        {
            inv_transfer_item model = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                model = conn.inv_transfer_item.FirstOrDefault(c => c.v_guid == guid);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取所有的调拨项模型的集合
        /// </summary>
        /// <returns></returns>
        public List<inv_transfer_item> GetInvTransferItemModelList()
        {
            List<inv_transfer_item> itemModelList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads every line of every transfer into memory.
                itemModelList = conn.inv_transfer_item.ToList();
            }
            return itemModelList;
        }

        /// <summary>
        /// 通过调拨单的主键获取与其相关的调拨项
        /// </summary>
        /// <param name="transfer_pk">调拨单的主键</param>
        /// <returns></returns>
        public List<inv_transfer_item> GetInvTransferItemModelList(int transfer_pk)
        {
            List<inv_transfer_item> itemModelList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Lines belong to a header through i_transfer_pk; an unknown header key gives an
                // empty list. DeleteInvTransfer relies on this method to find the lines it
                // removes.
                itemModelList = conn.inv_transfer_item.Where(c => c.i_transfer_pk == transfer_pk).ToList();
            }
            return itemModelList;
        }
    }
}

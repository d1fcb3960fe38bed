/*
 * Provides add, update, delete and lookup operations for supplier types, supplier areas, supplier
 * records and warehouses through an Entity Framework context. Each data method opens its own
 * zenraren_vip_proEntitiesConn in a using block, does one unit of work and disposes it, so calls
 * share no context and every entity they return is detached. Write methods report success as
 * SaveChanges affecting at least one row. The Has...Data methods let a caller see whether a
 * supplier type, area or supplier is still referenced elsewhere before calling the matching Delete
 * method. The Delete methods themselves run no such check. One shared instance is reached through
 * Instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using QuaviNex;

namespace GarviTro.BLL.InventoryManagement
{
    public partial class InventoryManager
    {
        #region 进销存

        #region 供应商

        #region 供应商类别

        /// <summary>
        /// 新增供应商类别
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddSupplierType(inv_supplier_type model)
        {
            // Add marks the model as a new row, and SaveChanges inserts it and returns the count
            // of rows written. One inserted row gives 1, so the method returns true. If pk is
            // store-generated, Entity Framework writes the new key back onto the passed model
            // after the save.
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                t_zenraren_vip_proEntitiesConn.inv_supplier_type.Add(model);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateSupplierType(inv_supplier_type model)
        {
            // A null model is rejected before any context is created.
            if (model == null)
            {
                return false;
            }
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Attach tracks the detached model as Unchanged. Forcing the state to Modified
                // then makes SaveChanges issue an UPDATE of every mapped column, keyed on pk. Any
                // property the caller left unset therefore overwrites the stored value with
                // whatever the model holds, default values included.
                t_zenraren_vip_proEntitiesConn.inv_supplier_type.Attach(model);
                t_zenraren_vip_proEntitiesConn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                // If no row has the model's pk, Entity Framework 6 treats the zero-row update as a
                // DbUpdateConcurrencyException and throws rather than returning false.
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 删除供应商类别
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteSupplierType(int pk)
        {
            bool t_return = false;
            inv_supplier_type deleteModel = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity, so a delete costs
                // one SELECT and one DELETE.
                deleteModel = t_zenraren_vip_proEntitiesConn.inv_supplier_type.Where(u => u.pk == pk).FirstOrDefault();
                // A missing pk returns false. Returning inside the using block still disposes the
                // context.
                if (deleteModel == null)
                {
                    return false;
                }
                // No reference check happens here. If the database enforces a foreign key from
                // supplier rows, deleting a type still in use makes SaveChanges throw instead of
                // returning false.
                t_zenraren_vip_proEntitiesConn.inv_supplier_type.Remove(deleteModel);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 判断供应商类别pk是否存在于供应商信息之中
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool HasSupplierTypeData(int pk)
        {
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Fetches at most one supplier row whose i_supplier_type equals pk. Any match is
                // enough to return true, and no match leaves t_return false.
                if (t_zenraren_vip_proEntitiesConn.inv_supplier_info.Where(u => u.i_supplier_type == pk).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            return t_return;
        }

        /// <summary>
        /// 获得供应商类别model类
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public inv_supplier_type GetSupplierTypeModel(int pk)
        {
            inv_supplier_type t_return = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Yields null when no row has this pk. The entity outlives the disposed context,
                // so edits to it are not tracked and must be saved through UpdateSupplierType.
                t_return = t_zenraren_vip_proEntitiesConn.inv_supplier_type.Where(u => u.pk == pk).FirstOrDefault();
                if (t_return == null)
                {
                    return null;
                }
            }
            return t_return;
        }

        /// <summary>
        /// 获得供应商类别model列表
        /// </summary>
        /// <returns></returns>
        public List<inv_supplier_type> GetSupplierTypeModelList()
        {
            List<inv_supplier_type> t_return = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open. An empty table yields an
                // empty list, not null.
                t_return = t_zenraren_vip_proEntitiesConn.inv_supplier_type.ToList();
            }
            return t_return;
        }

        #endregion

        #region 供应商地区

        /// <summary>
        /// 新增供应商地区
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddSupplierArea(inv_supplier_area model)
        {
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Same insert pattern as AddSupplierType: true once the insert writes a row.
                t_zenraren_vip_proEntitiesConn.inv_supplier_area.Add(model);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateSupplierArea(inv_supplier_area model)
        {
            if (model == null)
            {
                return false;
            }
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and forcing Modified rewrites every column of the area row matched by
                // pk, using the values on model exactly as they stand.
                t_zenraren_vip_proEntitiesConn.inv_supplier_area.Attach(model);
                t_zenraren_vip_proEntitiesConn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 删除供应商地区
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteSupplierArea(int pk)
        {
            bool t_return = false;
            inv_supplier_area deleteModel = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns false when no area has this pk. Otherwise the loaded entity is removed
                // and deleted on save.
                deleteModel = t_zenraren_vip_proEntitiesConn.inv_supplier_area.Where(u => u.pk == pk).FirstOrDefault();
                if (deleteModel == null)
                {
                    return false;
                }
                t_zenraren_vip_proEntitiesConn.inv_supplier_area.Remove(deleteModel);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 判断供应商地区pk是否存在于供应商之中
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool HasSupplierAreaData(int pk)
        {
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Looks for any supplier whose i_supplier_area equals pk. One match means the area
                // is still in use.
                if (t_zenraren_vip_proEntitiesConn.inv_supplier_info.Where(u => u.i_supplier_area == pk).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            return t_return;
        }

        /// <summary>
        /// 获得供应商地区model类
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public inv_supplier_area GetSupplierAreaModel(int pk)
        {
            inv_supplier_area t_return = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Null when the pk is not found. The result is detached once the context is
                // disposed.
                t_return = t_zenraren_vip_proEntitiesConn.inv_supplier_area.Where(u => u.pk == pk).FirstOrDefault();
                if (t_return == null)
                {
                    return null;
                }
            }
            return t_return;
        }

        /// <summary>
        /// 获得供应商地区model列表
        /// </summary>
        /// <returns></returns>
        public List<inv_supplier_area> GetSupplierAreaModelList()
        {
            List<inv_supplier_area> t_return = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Materialised before disposal. An empty table gives an empty list.
                t_return = t_zenraren_vip_proEntitiesConn.inv_supplier_area.ToList();
            }
            return t_return;
        }

        #endregion

        #region 供应商信息

        /// <summary>
        /// 新增供应商信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddSupplierInfo(inv_supplier_info model)
        {
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Inserts the supplier record. Any referenced type or area keys are stored exactly
                // as set on model, since nothing here checks them.
                t_zenraren_vip_proEntitiesConn.inv_supplier_info.Add(model);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateSupplierInfo(inv_supplier_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Full-row update keyed on pk. Every column, including i_supplier_type and
                // i_supplier_area, is written from model.
                t_zenraren_vip_proEntitiesConn.inv_supplier_info.Attach(model);
                t_zenraren_vip_proEntitiesConn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 删除供应商信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteSupplierInfo(int pk)
        {
            bool t_return = false;
            inv_supplier_info deleteModel = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // A missing pk returns false. Otherwise the supplier row is loaded and then
                // deleted.
                deleteModel = t_zenraren_vip_proEntitiesConn.inv_supplier_info.Where(u => u.pk == pk).FirstOrDefault();
                if (deleteModel == null)
                {
                    return false;
                }
                t_zenraren_vip_proEntitiesConn.inv_supplier_info.Remove(deleteModel);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 判断供应商信息pk是否存在于商品信息和采购存根、调拨单之中
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool HasSupplierInfoData(int pk)
        {
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // The checks run in order and stop at the first match: goods records by
                // i_supplier_pk, then purchase records by i_supplier_pk. For example, a supplier
                // with no goods but one purchase record returns true at the second check without
                // querying further.
                if (t_zenraren_vip_proEntitiesConn.base_goods_info.FirstOrDefault(u => u.i_supplier_pk == pk) != null)
                {
                    return true;
                }
                if (t_zenraren_vip_proEntitiesConn.inv_purchase_stor.Where(u => u.i_supplier_pk == pk).FirstOrDefault() != null)
                {
                    return true;
                }
                if (t_zenraren_vip_proEntitiesConn.inv_transfer.Where(u => u.i_input_warehouse == pk || u.i_output_warehouse == pk).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            // Reached only when no query found a row, so the result is false.
            return t_return;
        }

        /// <summary>
        /// 获得供应商信息model类
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public inv_supplier_info GetSupplierInfoModel(int pk)
        {
            inv_supplier_info t_return = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Null for an unknown pk. The returned supplier is detached from the disposed
                // context.
                t_return = t_zenraren_vip_proEntitiesConn.inv_supplier_info.Where(u => u.pk == pk).FirstOrDefault();
                if (t_return == null)
                {
                    return null;
                }
            }
            return t_return;
        }

        /// <summary>
        /// 获得供应商信息model列表
        /// </summary>
        /// <returns></returns>
        public List<inv_supplier_info> GetSupplierInfoModelList()
        {
            List<inv_supplier_info> t_return = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Loads all supplier rows into memory in one query. No filtering or paging is
                // applied.
                t_return = t_zenraren_vip_proEntitiesConn.inv_supplier_info.ToList();
            }
            return t_return;
        }

        #endregion

        #endregion

        #region 仓库

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddWarehouse(inv_warehouse_info model)
        {
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Same insert pattern as the supplier methods: true once the warehouse row is
                // written.
                t_zenraren_vip_proEntitiesConn.inv_warehouse_info.Add(model);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateWarehouse(inv_warehouse_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool t_return = false;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // Marks every column of the warehouse row modified, so unset properties on model
                // overwrite stored values.
                t_zenraren_vip_proEntitiesConn.inv_warehouse_info.Attach(model);
                t_zenraren_vip_proEntitiesConn.Entry(model).State = System.Data.Entity.EntityState.Modified;
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }

        /// <summary>
        /// 删除仓库
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteWarehouse(int pk)
        {
            bool t_return = false;
            inv_warehouse_info deleteModel = null;
            using (zenraren_vip_proEntitiesConn t_zenraren_vip_proEntitiesConn = new zenraren_vip_proEntitiesConn())
            {
                // This method runs no reference test before removing the row. A missing pk returns
                // false.
                deleteModel = t_zenraren_vip_proEntitiesConn.inv_warehouse_info.Where(u => u.pk == pk).FirstOrDefault();
                if (deleteModel == null)
                {
                    return false;
                }
                t_zenraren_vip_proEntitiesConn.inv_warehouse_info.Remove(deleteModel);
                t_return = t_zenraren_vip_proEntitiesConn.SaveChanges() > 0;
            }
            return t_return;
        }
        #endregion

        #endregion


        /// <summary>
        /// Exposes one shared InventoryManager. Because each data method above creates and disposes
        /// its own context, concurrent callers using this instance do not share a context.
        /// </summary>
        public static InventoryManager Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// The static initialiser runs before the type's static members are first used, so the
        /// first read of Instance already sees the created object.
        /// </summary>
        private static InventoryManager instance = new InventoryManager();
    }
}

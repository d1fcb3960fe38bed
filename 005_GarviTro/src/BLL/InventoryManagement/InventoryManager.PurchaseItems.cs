/*
 * Reads and writes purchase document headers (inv_purchase_stor) and their line items
 * (inv_purchase_stor_item) through Entity Framework. Every method opens its own context in a using
 * block, runs one query or one save, and disposes the context before returning. As a result, no
 * state is shared between calls and the entities handed back are detached. Single-row lookups
 * return null when nothing matches, and list queries are run with ToList inside the block. Writes
 * report success as SaveChanges writing at least one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.InventoryManagement
{
    public partial class InventoryManager
    {
        /// <summary>
        /// 獲取最大編號的實體,按照單據類型
        /// </summary>
        ///<param name="eType">修改枚舉中的類型</param>
        /// <returns><see cref="inv_purchase_stor"/>對象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public inv_purchase_stor GetPurchaseStorMaxModel(EPurchaseType eType)
        {
            inv_purchase_stor model = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // The search text is a three-letter code picked by document type followed by the
                // current local year and month, so only numbers issued in the calling month can
                // match.
                string str = "";
                switch (eType)
                {
                    case EPurchaseType.InputOrderType: str = "IPO" + DateTime.Now.ToString("yyyyMM"); break;
                    case EPurchaseType.ReturnOrderType: str = "POO" + DateTime.Now.ToString("yyyyMM"); break;
                    case EPurchaseType.UseOrderType: str = "POU" + DateTime.Now.ToString("yyyyMM"); break;
                    case EPurchaseType.DamagedOrderType: str = "POD" + DateTime.Now.ToString("yyyyMM"); break;
                }
                // The enum's numeric value is compared directly with the stored i_document_type,
                // so each enum member's value has to equal the code kept in the table.
                int type = (int)eType;
                // Contains finds the prefix anywhere in v_no, and sorting v_no as text in
                // descending order puts the greatest number of the month first, so FirstOrDefault
                // yields that row or null when the month has none.
                var models = ctx.inv_purchase_stor.Where(x => x.v_no.Contains(str) && x.i_document_type == type).OrderByDescending(x => x.v_no);
                model = models.FirstOrDefault();
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 獲取採購單的實體列表
        /// </summary>
        /// <returns>返回<see cref="inv_purchase_stor"/>對象列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_purchase_stor> GetPurchaseStorModelList()
        {
            List<inv_purchase_stor> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Loads every header row with no filter; ToList runs the query while the context
                // is still open, before the using block disposes it.
                list = ctx.inv_purchase_stor.ToList();
            }
            return list;
        }

        /// <summary>
        /// 獲取<see cref="inv_purchase_stor"/>單據類型轉換實體列表
        /// </summary>
        /// <param name="document_type">單據類型</param>
        /// <returns>返回<see cref="inv_purchase_stor"/>對象列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_purchase_stor> GetPurchaseStorModelList(int document_type)
        {
            List<inv_purchase_stor> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // The Where only builds the query; it runs at ToList, which has to happen inside
                // the using block because the context is gone afterwards.
                var models = ctx.inv_purchase_stor.Where(x => x.i_document_type == document_type);
                list = models.ToList();
            }
            return list;
        }

        /// <summary>
        /// 獲取<see cref="inv_purchase_stor"/>根據日期和倉庫
        /// </summary>
        /// <param name="dtStart">時間段開始值</param>
        /// <param name="dtEnd">時間段結束值</param>
        /// <param name="warehouse">倉庫</param>
        /// <returns>返回<see cref="inv_purchase_stor"/>對象列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_purchase_stor> GetPurchaseStorModelList(DateTime dtStart, DateTime dtEnd, int warehouse)
        {
            List<inv_purchase_stor> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // A warehouse of 0 or less drops the warehouse filter, so every warehouse is
                // searched; both branches keep only rows whose document type is 0.
                if (warehouse > 0)
                {
                    // Both date bounds are inclusive, so if dtEnd is midnight at the start of a
                    // day, a row made at 15:00 on that day is left out.
                    var models = ctx.inv_purchase_stor.Where(x => x.t_make >= dtStart && x.t_make <= dtEnd && x.i_warehouse_pk == warehouse && x.i_document_type == 0);
                    if (models != null)
                    {
                        list = models.ToList();
                    }
                }
                else
                {
                    var models = ctx.inv_purchase_stor.Where(x => x.t_make >= dtStart && x.t_make <= dtEnd && x.i_document_type == 0);
                    if (models != null)
                    {
                        list = models.ToList();
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 增加採購單
        /// </summary>
        /// <param name="model">增加的採購單實體</param>
        /// <returns>返回true表示成功，否則失敗</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddPurchaseStorItem(inv_purchase_stor_item model)
        {
            bool flag = false;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the item for insert; with one new row SaveChanges returns 1, so the
                // method returns true.
                ctx.inv_purchase_stor_item.Add(model);
                flag = ctx.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 修改採購單
        /// </summary>
        /// <param name="model">修改的採購單實體</param>
        /// <returns>返回true表示成功，否則失敗</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdatePurchaseStorItem(inv_purchase_stor_item model)
        {
            // A null model returns false before any context is opened.
            if (model == null)
                return false;
            bool flag = false;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Attach followed by setting the state to Modified makes SaveChanges send an
                // update of all mapped columns keyed on the primary key, without reading the row
                // first; if no row has that key, Entity Framework throws on save instead of
                // returning false.
                ctx.inv_purchase_stor_item.Attach(model);
                ctx.Entry(model).State = EntityState.Modified;
                flag = ctx.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 刪除採購單
        /// </summary>
        /// <param name="pk">要刪除的採購單pk</param>
        /// <returns>返回true表示成功，否則失敗</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeletePurchaseStorItem(int pk)
        {
            bool flag = false;
            inv_purchase_stor_item model = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // The row has to be loaded into this same context before Remove can delete it; a
                // pk with no row returns false with no write.
                model = ctx.inv_purchase_stor_item.FirstOrDefault(x => x.pk == pk);
                if (model == null)
                    return false;
                ctx.inv_purchase_stor_item.Remove(model);
                flag = ctx.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 獲取採購單明細實體
        /// </summary>
        /// <returns><see cref="inv_purchase_stor_item"/>對象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public inv_purchase_stor_item GetPurchaseStorItemModel(int pk)
        {
            inv_purchase_stor_item model = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Returns a detached entity, or null when no item has this pk.
                model = ctx.inv_purchase_stor_item.FirstOrDefault(x => x.pk == pk);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 獲取單個實體
        /// </summary>
        /// <param name="guid">要獲取的guid</param>
        /// <returns>返回實體對象，否則返回空</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public inv_purchase_stor_item GetPurchaseStorItemModel(string guid)
        {
            inv_purchase_stor_item model = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // The string parameter is matched against v_no, and the first match is returned,
                // or null if none.
                model = ctx.inv_purchase_stor_item.FirstOrDefault(x => x.v_no == guid);
                if (model == null)
                    return null;
            }
            return model;
        }


        /// <summary>
        /// 獲取採購單明細實體列表
        /// </summary>
        /// <returns>返回採購單明細實體列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_purchase_stor_item> GetPurchaseStorItemModelList()
        {
            List<inv_purchase_stor_item> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Loads all item rows across every purchase document.
                list = ctx.inv_purchase_stor_item.ToList();
            }
            return list;
        }

        /// <summary>
        /// 根據單號獲取訂單實體明細列表
        /// </summary>
        /// <param name="stor_pk">採購PK</param>
        /// <returns>返回<see cref="inv_purchase_stor_item"/>的列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_purchase_stor_item> GetPurchaseStorItemModelList(int stor_pk)
        {
            List<inv_purchase_stor_item> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // i_stor_pk links an item to its header row, so this returns the lines of one
                // purchase document; an unknown pk yields an empty list, not null.
                var models = ctx.inv_purchase_stor_item.Where(x => x.i_stor_pk == stor_pk);
                list = models.ToList();
            }
            return list;
        }

        /// <summary>
        /// 根據物品ID獲取該物品的使用的量
        /// </summary>
        /// <param name="goods_pk">物品PK</param>
        /// <returns>返回<see cref="inv_purchase_stor_item"/>的列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_purchase_stor_item> GetGetAllItemModelList(int goods_pk)
        {
            List<inv_purchase_stor_item> list = null;
            using (var ctx = new zenraren_vip_proEntitiesConn())
            {
                // Returns the matching item rows themselves; no quantity is summed here.
                var models = ctx.inv_purchase_stor_item.Where(x => x.i_goods_pk == goods_pk);
                list = models.ToList();
            }
            return list;
        }
    }
}

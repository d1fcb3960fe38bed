/*
 * Reads and writes stock-check orders (inv_inventory_check) and their item rows
 * (inv_inventory_check_item) through the Entity Framework context zenraren_vip_proEntitiesConn.
 * Each method opens its own context in a using block, so calls share no context or change
 * tracking, and returned entities outlive the context that loaded them. Single-order lookups pick
 * one header by sorting and taking the first row. Item queries join each item to its header on
 * v_check_no = v_no and filter on header fields. Write methods return true only when SaveChanges
 * reports at least one affected row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.InventoryManagement
{
    public partial class InventoryManager
    {
        #region inv_inventory_check

        /// <summary>
        /// 获取当天单号最大的盘点单
        /// </summary>
        /// <returns>检查结果</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public inv_inventory_check GetCheckOrderModel()
        {
            inv_inventory_check result = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Today's date as eight digits in year-month-day order; Contains matches it
                // anywhere inside v_no, not only as a prefix.
                var yes_prefix_no = DateTime.Now.ToString("yyyyMMdd");

                // Descending string order takes the lexicographically largest match, which is the
                // highest number only while all matching v_no values share one length and layout.
                result = (from p in db.inv_inventory_check
                          where p.v_no.Contains(yes_prefix_no)
                          orderby p.v_no descending 
                          select p).FirstOrDefault();

                // Null here means no order number contains today's date; both branches hand back
                // the same value.
                if (result == null)
                {
                    return null;
                }
               
                return result;
            }
        }

        /// <summary>
        /// 获取所有的盘点单
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_inventory_check> GetCheckOrderModelList()
        {
            List<inv_inventory_check> res = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // No filter is applied, so the whole table is loaded into memory; an empty table
                // gives an empty list, not null.
                res = db.inv_inventory_check.ToList();
            }

            return res;
        }
        #endregion

        #region inv_inventory_check_batch

        /// <summary>
        /// 获取盘点批次号
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public inv_inventory_check GetMaxCheckBatchModel()
        {
            inv_inventory_check result = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Takes the header with the highest i_invertory_count; returns null on an empty
                // table, and among tied counts the row chosen is unspecified.
                result = (from p in db.inv_inventory_check
                          orderby p.i_invertory_count descending
                          select p).FirstOrDefault();
            }

            return result;
        }

        #endregion

        #region inv_inventory_check_item

        /// <summary>
        /// 获取盘点条件筛选后的明细
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="warehouse">盘点仓库</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<inv_inventory_check_item> GetCheckItmeList(DateTime dtStart, DateTime dtEnd, int warehouse)
        {
            List<inv_inventory_check_item> res = null;
            using (zenraren_vip_proEntitiesConn dB_User_Read = new zenraren_vip_proEntitiesConn())
            {
                // A warehouse of zero or less drops the warehouse filter and searches all
                // warehouses; both branches otherwise apply the same filters.
                if (warehouse > 0)
                {
                    var checkJoin = from println in dB_User_Read.inv_inventory_check_item
                                join user in dB_User_Read.inv_inventory_check
                                    on println.v_check_no equals user.v_no
                                select new { ips = println, ip = user };
                    // Both ends of the t_make range are inclusive, and only headers with i_state
                    // equal to 1 count; the projection then keeps just the item side of each
                    // joined pair.
                    var checkItems = (from p in checkJoin
                                where p.ip.t_make >= dtStart && p.ip.t_make <= dtEnd && p.ip.i_warehouse == warehouse && p.ip.i_state == 1
                                select p).Select(node => node.ips);
                    // A LINQ query object is not null even when it matches nothing, so res becomes
                    // a list that may be empty.
                    if (checkItems != null)
                    {
                        // Distinct collapses item rows repeated when more than one header shares
                        // the same v_no; ToList runs the query here, before the context is
                        // disposed.
                        res = checkItems.Distinct().ToList();
                    }
                }
                else
                {
                    // Same join as the warehouse branch, with the range variable named
                    // differently.
                    var checkJoin = from details in dB_User_Read.inv_inventory_check_item
                                join user in dB_User_Read.inv_inventory_check
                                    on details.v_check_no equals user.v_no
                                select new { ips = details, ip = user };

                    var checkItems = (from p in checkJoin
                                where p.ip.t_make >= dtStart && p.ip.t_make <= dtEnd && p.ip.i_state == 1
                                select p).Select(node => node.ips);

                    if (checkItems != null)
                    {
                        res = checkItems.Distinct().ToList();
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// 添加一个新的盘点明细
        /// </summary>
        /// <param name="model">盘点单明细</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddCheckItem(inv_inventory_check_item model)
        {
            bool flag = false;

            using (zenraren_vip_proEntitiesConn dB_User_Write = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the caller's object as new, and SaveChanges inserts it; the result is
                // true when at least one row was written.
                dB_User_Write.inv_inventory_check_item.Add(model);
                flag = (dB_User_Write.SaveChanges() > 0);
            }

            return flag;
        }

        /// <summary>
        /// 更新盘点明细的修改日志
        /// </summary>
        /// <param name="model">盘点单明细</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateCheckItem(inv_inventory_check_item model)
        {
            if (model == null)
            {
                return false;
            }

            bool flag = false;

            using (zenraren_vip_proEntitiesConn dB_User_Write = new zenraren_vip_proEntitiesConn())
            {
                // Attach followed by Modified flags every property as changed, so the UPDATE
                // writes all columns from the caller's object, matched by its key, and any field
                // left at its default overwrites the stored value.
                dB_User_Write.inv_inventory_check_item.Attach(model);
                dB_User_Write.Entry<inv_inventory_check_item>(model).State = System.Data.Entity.EntityState.Modified;
                flag = (dB_User_Write.SaveChanges() > 0);
            }

            return flag;
        }

        /// <summary>
        /// 删除盘点明细的指定内容
        /// </summary>
        /// <param name="pk">pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteCheckItem(int pk)
        {
            bool flag = false;
            inv_inventory_check_item model = null;

            using (zenraren_vip_proEntitiesConn dB_User_Write = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded in the same context that removes it, because Remove needs an
                // entity that this context tracks.
                model = (from p in dB_User_Write.inv_inventory_check_item
                         where p.pk == pk
                         select p).FirstOrDefault();

                // An unknown pk returns false without touching the database.
                if (model == null)
                {
                    return false;
                }

                dB_User_Write.inv_inventory_check_item.Remove(model);
                flag = (dB_User_Write.SaveChanges() > 0);
            }

            return flag;
        }

        /// <summary>
        /// 根据pk获取盘点详情
        /// </summary>
        /// <param name="pk">pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public inv_inventory_check_item GetCheckItemModel(int pk)
        {
            inv_inventory_check_item res = null;
            using (zenraren_vip_proEntitiesConn dB_User_Read = new zenraren_vip_proEntitiesConn())
            {
                // The entity is returned after its context is disposed, so changes made to it are
                // saved only by passing it to UpdateCheckItem.
                res = (from p in dB_User_Read.inv_inventory_check_item
                                        where p.pk == pk
                                        select p).FirstOrDefault();
                if (res == null)
                {
                    return null;
                }
            }

            return res;
        }

        #endregion
    }
}

/*
 * Reads and writes three order tables through an Entity Framework context: bill_order_data,
 * bill_order_data_jfzd and bill_order_item. Each method opens its own context in a using block,
 * runs one query or change, saves and disposes it, so calls share no state and can run in any
 * order. Entities that are returned are detached once the context is disposed, and the update
 * methods attach a caller's entity and mark it Modified. The time-window lookup gathers bill
 * numbers from two item tables, removes repeats, and then loads the bill_order_data rows whose
 * v_no matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        #region bill_order_data
        #region GetXDTimeOrderDataModelList
        /// <summary>
        /// GetXDTimeOrderDataModelList
        /// </summary>
        public List<bill_order_data> GetXDTimeOrderDataModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_order_data> q = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The query is deferred and runs when the foreach below enumerates it, while the
                // context is still open. The window includes both ends, so with startTime 08:00
                // and endTime 09:00 an item stamped exactly 09:00 is counted.
                var orderBillNoArray = db.bill_order_item
                    .Where(x => x.t_order_operator_time >= startTime && x.t_order_operator_time <= endTime)
                    .Select(x => new { x.v_bill_no });
                // Collects the distinct bill numbers from both sources in the order they are first
                // seen. Each Contains check scans the numbers gathered so far.
                List<string> testFilterList = new List<string>();
                if (orderBillNoArray != null)
                {
                    foreach (var orderBillNoItem in orderBillNoArray)
                    {
                        var v_bill_no = orderBillNoItem.v_bill_no;
                        if (!testFilterList.Contains(v_bill_no))
                        {
                            testFilterList.Add(v_bill_no);
                        }
                    }
                }
                // The second source filters on t_place_order_time and reads v_bills_no instead. A
                // number found in both sources is kept once, so A,B from the first source and B,C
                // from this one give A,B,C.
                var orderBillNoArray2 = db.bill_prestore_item
                    .Where(x => x.t_place_order_time >= startTime && x.t_place_order_time <= endTime)
                    .Select(x => new { x.v_bills_no });
                if (orderBillNoArray2 != null)
                {
                    foreach (var orderBillNoItem in orderBillNoArray2)
                    {
                        var v_bill_no = orderBillNoItem.v_bills_no;
                        if (!testFilterList.Contains(v_bill_no))
                        {
                            testFilterList.Add(v_bill_no);
                        }
                    }
                }
                // Passing a plain array lets Entity Framework translate Contains into an IN list
                // of literal values. An empty array matches no rows, so the method returns an
                // empty list rather than null.
                var ordersArray = testFilterList.ToArray();
                
                q = db.bill_order_data
                    .Where(x => ordersArray.Contains(x.v_no))
                    .ToList();
            }
            return q;
        }
        #endregion
        #endregion

        #region bill_order_data_jfzd
        #region AddBillOrderDataJFZD
        /// <summary>
        /// AddBillOrderDataJFZD
        /// </summary>
        public bool AddBillOrderDataJFZD(bill_order_data_jfzd model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns true when SaveChanges reports at least one written row. Database errors
                // are thrown by SaveChanges and are not caught here, so they reach the caller
                // instead of producing false.
                db.bill_order_data_jfzd.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion

        #region UpdateBillOrderDataJFZD
        /// <summary>
        /// UpdateBillOrderDataJFZD
        /// </summary>
        public bool UpdateBillOrderDataJFZD(bill_order_data_jfzd model)
        {
            // A null model returns false without opening a context.
            if (model == null)
                return false;
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the entity and then setting its state to Modified makes SaveChanges
                // write every mapped column, keyed by the entity's primary key. The caller must
                // therefore pass a fully populated entity, because a property left at its default
                // overwrites the stored value. A key with no matching row makes SaveChanges throw
                // rather than return false.
                db.bill_order_data_jfzd.Attach(model);
                db.Entry<bill_order_data_jfzd>(model).State = System.Data.Entity.EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion

        #region DeleteBillOrderDataJFZD
        /// <summary>
        /// DeleteBillOrderDataJFZD
        /// </summary>
        public bool DeleteBillOrderDataJFZD(int pk)
        {
            bool flag = false;
            bill_order_data_jfzd entity = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Remove needs an entity that this context tracks, so the row is loaded first. An
                // unknown pk returns false without saving.
                entity = db.bill_order_data_jfzd.FirstOrDefault(r => r.pk == pk);
                if (entity == null)
                    return false;
                db.bill_order_data_jfzd.Remove(entity);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        
        /// <summary>
        /// DeleteBillOrderDataJFZD
        /// </summary>
        public bool DeleteBillOrderDataJFZD(string billNo)
        {
            bool flag = false;
            List<bill_order_data_jfzd> entityList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Matches every row carrying this bill number in v_bills_no. RemoveRange deletes
                // all of them in a single SaveChanges, so one call clears the whole bill.
                entityList = db.bill_order_data_jfzd.Where(r => r.v_bills_no == billNo).ToList();
                if (entityList == null || entityList.Count == 0)
                    return false;
                db.bill_order_data_jfzd.RemoveRange(entityList);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion

        #region getOrderDataItemModel
        /// <summary>
        /// getOrderDataItemModel
        /// </summary>
        public bill_order_data_jfzd getOrderDataItemModel(string ddno, int fkpc)
        {
            bill_order_data_jfzd q = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Looks a row up by bill number together with i_fkpc. If several rows match,
                // FirstOrDefault takes one with no defined order, and it returns null when none
                // match.
                q = db.bill_order_data_jfzd.Where(x => x.v_bills_no == ddno && x.i_fkpc == fkpc).FirstOrDefault();
            }
            return q;
        }
        #endregion
        #endregion

        #region BIll_Order_Item
        #region AddBillOrderItem
        /// <summary>
        /// AddBillOrderItem
        /// </summary>
        public bool AddBillOrderItem(bill_order_item model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Follows the same add pattern as the jfzd table, with the same
                // true-on-at-least-one-row result.
                db.bill_order_item.Add(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion

        #region UpdateBillOrderItem
        /// <summary>
        /// UpdateBillOrderItem
        /// </summary>
        public bool UpdateBillOrderItem(bill_order_item model)
        {
            if (model == null)
                return false;
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // This is a full-row update. A model read earlier through GetBillOrderItemModel
                // can be edited and passed here, because it is detached after that read.
                db.bill_order_item.Attach(model);
                db.Entry<bill_order_item>(model).State = System.Data.Entity.EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion
        
        #region DeleteBillOrderItem
        /// <summary>
        /// DeleteBillOrderItem
        /// </summary>
        public bool DeleteBillOrderItem(int pk)
        {
            bool flag = false;
            bill_order_item entity = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the row by pk before removing it. A missing row returns false.
                entity = db.bill_order_item.FirstOrDefault(r => r.pk == pk);
                if (entity == null)
                    return false;
                db.bill_order_item.Remove(entity);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion
        
        #region DeleteBillOrderItem
        /// <summary>
        /// DeleteBillOrderItem
        /// </summary>
        public bool DeleteBillOrderItem(string billNo)
        {
            bool flag = false;
            List<bill_order_item> entityList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // On this table the bill number lives in v_bill_no rather than v_bills_no, and the
                // lookup in GetXDTimeOrderDataModelList reads the same column.
                entityList = db.bill_order_item.Where(r => r.v_bill_no == billNo).ToList();
                if (entityList == null || entityList.Count == 0)
                    return false;
                db.bill_order_item.RemoveRange(entityList);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }
        #endregion

        #region GetBillOrderItemModel
        /// <summary>
        /// GetBillOrderItemModel
        /// </summary>
        public bill_order_item GetBillOrderItemModel(int pk)
        {
            bill_order_item q = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The entity is returned after its context is disposed, so no change tracking
                // remains. Navigation properties that were not loaded here cannot be loaded lazily
                // afterwards.
                q = db.bill_order_item.Where(r => r.pk == pk).FirstOrDefault();
                if (q == null)
                    return null;
            }
            return q;
        }
        #endregion
        
        #region GetBillOrderItemModelList
        /// <summary>
        /// GetBillOrderItemModelList
        /// </summary>
        public List<bill_order_item> GetBillOrderItemModelList()
        {
            List<bill_order_item> q = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the entire table into memory with no filter or paging.
                q = db.bill_order_item.ToList();
            }
            return q;
        }
        #endregion
        
        #region GetBillReturnOrderItemModelList
        /// <summary>
        /// GetBillReturnOrderItemModelList
        /// </summary>
        public List<bill_order_item> GetBillReturnOrderItemModelList(string guid)
        {
            List<bill_order_item> q = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both conditions must hold: v_relevance_key must equal the given guid string, and
                // i_status must be exactly 1. No match yields an empty list.
                q = db.bill_order_item
                    .Where(x => x.v_relevance_key == guid && x.i_status == 1)
                    .ToList();
            }
            return q;
        }
        #endregion
        #endregion
    }
}

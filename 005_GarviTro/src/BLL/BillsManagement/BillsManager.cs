/*
 * Reads and writes rows of the bill_prestore_item table through Entity Framework. Each method
 * opens its own zenraren_vip_proEntitiesConn context in a using block and saves before that
 * context is disposed, so calls share no tracked entities. Each write reports success only when
 * SaveChanges writes at least one entry. Deleting by bill number or by item guids also resets
 * i_type and v_prestore_item_key on the linked emp_staff_info record, in the same save as the item
 * removal. Lookups return entities whose context is already gone, and UpdatePrestoreItem can later
 * attach such an entity to a fresh context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 账单操作封装类
    /// </summary>
    public partial class BillsManager
    {
        private static BillsManager instance = null;
        /// <summary>
        /// 单例对象
        /// </summary>
        public static BillsManager Instance
        {
            get { return BillsManager.instance; }
        }
        /// <summary>
        /// 新增预存账单账
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddPrestoreItem(bill_prestore_item model)
        {
            bool executeResult = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_prestore_item.Add(model);
                // SaveChanges returns the number of entries it wrote, so adding one item gives 1
                // and the method returns true.
                executeResult = db.SaveChanges() > 0;
            }
            return executeResult;
        }
        /// <summary>
        /// 更新账单条目
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdatePrestoreItem(bill_prestore_item model)
        {
            // A null model returns false before any context is opened.
            if (model == null)
            {
                return false;
            }
            bool executeResult = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Any exception from attaching or saving is swallowed and leaves executeResult
                // false, so callers only ever see the failure as false.
                try
                {
                    // Attaching and then marking the entity Modified makes EF write every mapped
                    // column of the row with the model's key. Fields the caller left at their
                    // defaults therefore overwrite the stored values.
                    db.bill_prestore_item.Attach(model);
                    db.Entry(model).State = EntityState.Modified;
                    executeResult = db.SaveChanges() > 0;
                }
                catch (Exception)
                {
                }
            }
            return executeResult;
        }
        /// <summary>
        /// 按废弃账单条目主键值进行废弃
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeletePrestoreItem(int pk)
        {
            bool executeResult = false;
            bill_prestore_item model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Remove needs a tracked entity, so the row is loaded first; an unknown pk returns
                // false without saving.
                model = db.bill_prestore_item.FirstOrDefault(item => item.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.bill_prestore_item.Remove(model);
                executeResult = db.SaveChanges() > 0;
            }
            return executeResult;
        }
        /// <summary>
        /// 删除账单信息
        /// </summary>
        /// <param name="billNo">账单号</param>
        /// <returns></returns>
        public bool DeletePrestoreItem(string billNo)
        {
            bool executeResult = false;
            List<bill_prestore_item> modelLst = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                modelLst = db.bill_prestore_item.Where(item => item.v_bills_no == billNo).ToList();
                if (modelLst != null)
                {
                    foreach (bill_prestore_item model in modelLst)
                    {
                        // The staff record linked to each item of the bill is released.
                        emp_staff_info staffModel=db.emp_staff_info.FirstOrDefault(item=>item.v_prestore_item_key==model.v_dishes_key);
                        // The staff record is matched through its v_prestore_item_key against the
                        // item's v_dishes_key, and only the first match is reset.
                        if (staffModel!=null)
                        {
                            staffModel.i_type = 0;
                            staffModel.v_prestore_item_key = "";
                        }
                    }
                }
                // Staff updates and item deletions go out in a single SaveChanges. For example, a
                // bill with three items, two of them linked to staff, writes five entries and
                // returns true. A bill number with no items removes nothing and returns false.
                db.bill_prestore_item.RemoveRange(modelLst);
                executeResult = db.SaveChanges() > 0;
            }
            return executeResult;
        }
        /// <summary>
        /// 按条目guid值集合批量删除
        /// </summary>
        /// <param name="guids"></param>
        /// <returns></returns>
        public bool DeletePrestoreItemByGuids(List<String> guids)
        {
            bool executeResult = false;
            List<bill_prestore_item> modelLst = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // guids.Contains is turned by EF into an IN filter on v_dishes_key, so all
                // matching items load in one query.
                modelLst = db.bill_prestore_item.Where(item => guids.Contains(item.v_dishes_key)).ToList();
                if (modelLst != null)
                {
                    // Only the item whose key equals the first guid has its staff record reset;
                    // the other items are deleted without touching staff. With an empty guids
                    // list, no rows load and the predicate never runs, so guids[0] is not read and
                    // the method returns false.
                    bill_prestore_item model = modelLst.FirstOrDefault(item => item.v_dishes_key == guids[0]);
                    if (model != null)
                    {
                        emp_staff_info staffModel = db.emp_staff_info.FirstOrDefault(item => item.v_prestore_item_key == model.v_dishes_key);
                        if (staffModel != null)
                        {
                            staffModel.i_type = 0;
                            staffModel.v_prestore_item_key = "";
                        }
                    }
                }
                db.bill_prestore_item.RemoveRange(modelLst);
                executeResult = db.SaveChanges() > 0;
            }
            return executeResult;
        }
        /// <summary>
        /// 删除账单条目
        /// </summary>
        /// <param name="list">账单条目集合</param>
        /// <returns></returns>
        public bool DeletePrestoreItemList(List<bill_prestore_item> list)
        {
            bool executeResult = false;
            bill_prestore_item model = null;
            List<bill_prestore_item> modelLst = new List<bill_prestore_item>();
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                foreach (var item in list)
                {
                    // Each passed item costs one query by pk, and its other fields are ignored.
                    // Keys with no stored row are skipped, so whatever subset still exists is
                    // removed.
                    model = db.bill_prestore_item.FirstOrDefault(i => i.pk == item.pk);
                    if (model != null)
                    {
                        modelLst.Add(model);
                    }
                }
                // When none of the keys exist, nothing is saved and false is returned.
                if (modelLst == null || modelLst.Count == 0)
                {
                    return false;
                }
                db.bill_prestore_item.RemoveRange(modelLst);
                executeResult = db.SaveChanges() > 0;
            }
            return executeResult;
        }
        /// <summary>
        /// 删除账单条目
        /// </summary>
        /// <param name="list">账单条目表的主键集合</param>
        /// <returns></returns>
        public bool DeletePrestoreItemList(List<int> list)
        {
            bool executeResult = false;
            bill_prestore_item model = null;
            List<bill_prestore_item> modelLst = new List<bill_prestore_item>();
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                foreach (var item in list)
                {
                    // For example, keys [4, 9] with only row 4 stored delete row 4 and return
                    // true.
                    model = db.bill_prestore_item.FirstOrDefault(i => i.pk == item);
                    if (model != null)
                    {
                        modelLst.Add(model);
                    }
                }
                if (modelLst == null || modelLst.Count == 0)
                {
                    return false;
                }
                db.bill_prestore_item.RemoveRange(modelLst);
                executeResult = db.SaveChanges() > 0;
            }
            return executeResult;
        }
        /// <summary>
        /// 按主键获取账单条目
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bill_prestore_item GetPrestoreItemModel(int pk)
        {
            bill_prestore_item model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // The entity is returned after its context is disposed, so later changes to it are
                // not tracked until it is attached again, as UpdatePrestoreItem does.
                model = db.bill_prestore_item.FirstOrDefault(item => item.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// Returns the first item of bill ddno whose i_item_pk equals pk and whose
        /// i_passage_gate_item is 1. An item with any other flag value is never returned, and null
        /// comes back when nothing matches.
        /// </summary>
        public bill_prestore_item GetPrestoreItemModels(int pk,string ddno)
        {
            bill_prestore_item model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                model = db.bill_prestore_item.FirstOrDefault(item => item.i_item_pk == pk&&item.v_bills_no==ddno&&item.i_passage_gate_item==1);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 按条目guid值获取账单条目
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public bill_prestore_item GetPrestoreItemModel(string guid)
        {
            bill_prestore_item model = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // v_dishes_key is the same key that emp_staff_info.v_prestore_item_key refers to
                // in the delete methods.
                model = db.bill_prestore_item.FirstOrDefault(item => item.v_dishes_key == guid);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        public List<bill_prestore_item> GetPrestoreItemByAllEmpGuid()
        {
            List<bill_prestore_item> lst = null;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // The inner join keeps only items that some staff record references. An item
                // referenced by two staff rows appears twice in the result.
                var result = from pr in db.bill_prestore_item
                             join staff in db.emp_staff_info on pr.v_dishes_key equals staff.v_prestore_item_key
                             select pr;
                if (result!=null)
                {
                    // ToList runs the query while the context is still open; the list is then
                    // returned after the context is disposed.
                    lst = result.ToList();
                }
            }
            return lst;
        }
    }
}

/*
 * Saves, edits and deletes a bill's re-checkout records in three Entity Framework tables: the
 * carried-over items, the re-checkout info, and the prepayment top-ups. Every method opens its own
 * context, calls SaveChanges at most once and disposes the context before returning. Calls
 * therefore share no state, and no transaction spans two methods, so clearing one bill from all
 * three tables takes three separate commits. Each bool result means at least one row was written
 * or removed. The shared instance holds no fields.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;

namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 再结账
    /// </summary>
    public class ReCheckOutManager
    {
        #region instance
        /// <summary>
        /// Created once when the type is first used; because the class has no fields, sharing it
        /// carries nothing between callers, and the implicit public constructor still lets callers
        /// make their own.
        /// </summary>
        static ReCheckOutManager instance = new ReCheckOutManager();

        public static ReCheckOutManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instance;
            }
        }
        #endregion 

        #region 带单项目
        /// <summary>
        /// 新增带单项目
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddRecheckoutItem(bill_recheckout_items model)
        {
            bool result = false;
            // The context lives only for this call; true means SaveChanges reported at least one
            // affected row for the newly added model.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_recheckout_items.Add(model);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 修改带单项目
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateRecheckoutItem(bill_recheckout_items model)
        {
            // A null model returns false before any context is opened.
            if (model == null) { return false; }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attach plus Modified makes SaveChanges write every mapped column of the row
                // identified by model.pk, so fields the object leaves empty, such as null or 0,
                // overwrite stored values; load the full record before editing it.
                db.bill_recheckout_items.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 删除带单项目(主键key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRecheckoutItem(int pk)
        {
            bool result = false;
            bill_recheckout_items model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity; a missing pk
                // returns false, and returning inside the using block still disposes the context.
                model = db.bill_recheckout_items.FirstOrDefault(m => m.pk == pk);
                if (model == null) { return false; }
                db.bill_recheckout_items.Remove(model);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 删除带单项目(订单编号为key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRecheckoutItem(string billNo)
        {
            bool result = false;
            List<bill_recheckout_items> models = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Every item whose v_bill_no equals billNo is removed in one SaveChanges; when
                // none match, the empty RemoveRange leaves nothing to save, and the method returns
                // false without an error.
                models = db.bill_recheckout_items.Where(m => m.v_bill_no == billNo).ToList();
                db.bill_recheckout_items.RemoveRange(models);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        #endregion

        #region 新增再结账信息
        /// <summary>
        /// 新增再结账信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddRecheckoutInfo(bill_recheckout_info model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_recheckout_info.Add(model);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 修改再结账信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateRecheckoutInfo(bill_recheckout_info model)
        {
            // Same update path as the items: the whole info row is overwritten from the model,
            // matched by its pk.
            if (model == null) { return false; }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_recheckout_info.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 删除再结账信息(主键key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRecheckoutInfo(int pk)
        {
            bool result = false;
            bill_recheckout_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A missing pk returns false; otherwise the single info row is removed.
                model = db.bill_recheckout_info.FirstOrDefault(m => m.pk == pk);
                if (model == null) { return false; }
                db.bill_recheckout_info.Remove(model);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 删除再结账信息(订单编号为key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRecheckoutInfo(string billNo)
        {
            bool result = false;
            List<bill_recheckout_info> models = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Unlike the items, info rows are matched on v_dd_no through ToString, so billNo
                // must equal that column's text form exactly; all matching rows are removed
                // together, and no match gives false.
                models = db.bill_recheckout_info.Where(m => m.v_dd_no.ToString() == billNo).ToList();
                db.bill_recheckout_info.RemoveRange(models);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 根据单号获取再结账信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_recheckout_info getXfzdModel(string strNo)
        {
            bill_recheckout_info model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Looks up on v_bills_no, not the v_dd_no used by DeleteRecheckoutInfo(string),
                // and returns the first match or null; the context is disposed before return, so
                // the entity comes back detached and can be passed to UpdateRecheckoutInfo, which
                // attaches it to a new context.
                model = db.bill_recheckout_info.FirstOrDefault(m => m.v_bills_no.ToString() == strNo);
            }
            return model;
        }
        #endregion

        #region 预存款补交
        /// <summary>
        /// 新增预存款补交
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddRecheckoutPay(bill_recheckout_payment model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Each call inserts one top-up row; nothing here checks for an existing row of the
                // same bill, so repeated calls add more rows.
                db.bill_recheckout_payment.Add(model);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 修改预存款补交
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateRecheckoutPay(bill_recheckout_payment model)
        {
            if (model == null) { return false; }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The whole payment row matched by pk is overwritten from the model, as in the
                // other update methods.
                db.bill_recheckout_payment.Attach(model);
                db.Entry(model).State = EntityState.Modified;
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        /// <summary>
        /// 删除预存款补交(主键key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRecheckoutPay(int pk)
        {
            bool result = false;
            bill_recheckout_payment model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A missing pk returns false; otherwise the single payment row is removed.
                model = db.bill_recheckout_payment.FirstOrDefault(m => m.pk == pk);
                if (model == null) { return false; }
                db.bill_recheckout_payment.Remove(model);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }

        /// <summary>
        /// 删除预存款补交(订单编号为key)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteRecheckoutPay(string billNo)
        {
            bool result = false;
            List<bill_recheckout_payment> models = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Payments are matched on v_dd_no through ToString, like the info rows, so every
                // top-up of that bill is deleted in one commit, and no match returns false.
                models = db.bill_recheckout_payment.Where(m => m.v_dd_no.ToString() == billNo).ToList();
                db.bill_recheckout_payment.RemoveRange(models);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }
        #endregion
    }
}

/*
 * Manages shift records and the three per-shift detail tables (good items, returned dishes and
 * payments) through the Entity Framework context zenraren_vip_proEntitiesConn. Each public method
 * opens its own context, does one add, update, delete or query, and disposes it, so calls share no
 * tracked state or transaction. Callers reach the methods through the static Instance property.
 * Adding a shift is the only path with extra work: after the insert it may run two raw SQL
 * commands built from Encrypt.MyDecrypt output, one of them carrying an index derived from
 * BillsManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using GarviTro.BLL.BillsManagement;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class ShiftManager
    {
        /// <summary>
        /// Shared static field behind Instance; every caller of Instance receives whatever object
        /// this field holds.
        /// </summary>
        private static ShiftManager instance;
        public static ShiftManager Instance
        {
            // Returns the static field as it stands; the getter itself creates nothing.
            get 
            {
                return instance; 
            }
        }

        /// <summary>
        /// 添加班次信息。
        /// </summary>
        /// <param name="model">班次对象</param>
        /// <returns></returns>
        public int AddShift(emp_shift model)
        {
            // The insert, the check and both raw commands use this one context, but each
            // SaveChanges and ExecuteSqlCommand is its own database round trip with no explicit
            // transaction around them.
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.emp_shift.Add(model);
                // Saving first is what makes model.pk hold the stored row's key; the check and the
                // index below both depend on it.
                conn.SaveChanges();

                //确定班次中是否存在账单
                int temppk = model.pk;
                // Only when getHasShiftData reports true for the new key do the two raw commands
                // run; otherwise the method returns right after the insert.
                if (getHasShiftData(temppk))
                {
                    // The SQL text comes only from Encrypt.MyDecrypt, and ExecuteSqlCommand sends
                    // it to the database at once, outside EF change tracking.
                    string sql = Encrypt.MyDecrypt("5JJTg/8yDInIdrSqpEwNeJyFtA/Zn6m0kF/izfNJl4r1sZGW1Bd1/moMwHbN9Hcjf+PrChO/RA+EjTCkZJ7+7g==");
                    conn.Database.ExecuteSqlCommand(sql);

                    //修改账单班次外键
                    var shiftIndex = BillsManager.Instance.GetTableUserDays() * 10 + temppk;
                    // The command is plain string concatenation: a decrypted prefix, the decimal
                    // text of shiftIndex, then a decrypted suffix.
                    sql = Encrypt.MyDecrypt("TTOEdyYTR2sa9CVAymgYwJkMfGI8skBgcJX80lR8yW+KuOU538iBvqycxRf9hiH7xvuNtF5IiKJX8Bx+OUqGHjSRfXMKkf0C") +
                        shiftIndex.ToString() + Encrypt.MyDecrypt("hGUfz+68YhNIio8Wkl+dZHAvzh0OqMEYVWE8z2FtPXIKu17AeDV8od4hwfZ2mv79");
                    conn.Database.ExecuteSqlCommand(sql);
                    conn.SaveChanges();
                }
            }
            // The returned key is the one set by the first SaveChanges, whether or not the raw
            // commands ran.
            return model.pk;
        }

        /// <summary>
        /// 修改班次信息。
        /// </summary>
        /// <param name="model">班次对象</param>
        /// <returns></returns>
        public bool UpdateShift(emp_shift model)
        {
            // Null input returns false before any context is opened.
            if (model==null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.emp_shift.Attach(model);
                // Marking the whole entity Modified writes every mapped column from the passed
                // object, so fields left at their defaults overwrite stored values.
                conn.Entry<emp_shift>(model).State = EntityState.Modified;
                // True only when the save affects at least one row.
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除班次信息。
        /// </summary>
        /// <param name="pk">班次主键</param>
        /// <returns></returns>
        public bool DeleteShift(int pk)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first so Remove has a tracked entity; an unknown key returns
                // false without a save.
                var model = conn.emp_shift.FirstOrDefault(p => p.pk == pk);
                if (model==null)
                {
                    return false;
                }
                // This removes the row from the table; it does not set i_delete, the flag the list
                // query filters on.
                conn.emp_shift.Remove(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 返回一条班次信息。
        /// </summary>
        /// <param name="pk">班次主键</param>
        /// <returns></returns>
        public emp_shift GetShiftModel(int pk)
        {
            // Null when no row has this key.
            emp_shift model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                model = conn.emp_shift.FirstOrDefault(p => p.pk == pk);
                if (model==null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据交班主键查询班次信息。
        /// </summary>
        /// <param name="jb_pk">交班主键</param>
        /// <returns></returns>
        public emp_shift GetShiftModelJBPk(int jb_pk)
        {
            emp_shift model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The lookup compares jb_pk with the shift's own pk column, so this returns the
                // same row GetShiftModel would for the same number.
                model = conn.emp_shift.FirstOrDefault(p => p.pk == jb_pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 返回班次信息列表。
        /// </summary>
        /// <returns></returns>
        public List<emp_shift> GetShiftModelList()
        {
            List<emp_shift> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                //表示没有删除的班次
                list = conn.emp_shift.Where(a => a.i_delete == 0).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据指定的开始时间和结束时间返回班次信息列表。
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public List<emp_shift> GetShiftModelList(DateTime startTime, DateTime endTime)
        {
            List<emp_shift> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive on t_time, and only rows with i_status 1 and i_delete
                // 0 qualify; an endTime of midnight excludes anything later that same day.
                list = conn.emp_shift.Where(p => p.t_time >= startTime && p.t_time <= endTime && p.i_status == 1 && p.i_delete == 0).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据账户名查询交班班次信息(status表示是否交班完成)
        /// </summary>
        /// <param name="account">账户名</param>
        /// <returns></returns>
        public emp_shift getJBModel(int status, string account)
        {
            emp_shift model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Both status and account must match; with no ordering in the query, which of
                // several matching rows comes back is not fixed.
                model = conn.emp_shift.FirstOrDefault(p => p.i_status == status&&p.v_account==account);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据主键返回班次信息列表。
        /// </summary>
        /// <param name="pkList">主键列表</param>
        /// <returns></returns>
        public List<emp_shift> GetShiftModelListBypk(List<int> pkList)
        {
            List<emp_shift> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // A null pkList throws here from ToArray; an empty list yields an empty result
                // list.
                int[] ddpks = pkList.ToArray();//需要使用数组的形式，否则EF解析会报错。
                // Contains over the local array is translated by EF into an IN condition on pk;
                // keys with no row are simply absent from the result.
                list = conn.emp_shift.Where(p => ddpks.Contains(p.pk)).ToList();
            }
            return list;
        }

        #region 班次明细商品

        /// <summary>
        /// 添加班次商品信息。
        /// </summary>
        /// <param name="model">班次商品对象</param>
        /// <returns></returns>
        public bool AddShiftGoodItem(emp_shift_good_item model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Adds the item exactly as passed, with no null check; true only when the save
                // writes a row.
                conn.emp_shift_good_item.Add(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改班次商品信息。
        /// </summary>
        /// <param name="model">班次商品对象</param>
        /// <returns></returns>
        public bool UpdateShiftGoodItem(emp_shift_good_item model)
        {
            if (model == null)
            {
                // Same guard as UpdateShift: null returns false before any context is opened.
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.emp_shift_good_item.Attach(model);
                // As with shifts, every mapped column is overwritten from the passed object.
                conn.Entry<emp_shift_good_item>(model).State = EntityState.Modified;
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除班次商品信息。
        /// </summary>
        /// <param name="pk">班次主键</param>
        /// <returns></returns>
        public bool DeleteShiftGoodItem(int pk)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Matches the item's own pk column; an unknown key returns false without a save.
                var model = conn.emp_shift_good_item.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                conn.emp_shift_good_item.Remove(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 返回一条班次商品信息。
        /// </summary>
        /// <param name="pk">班次商品主键</param>
        /// <returns></returns>
        public emp_shift_good_item GetShiftGoodItemModel(int pk)
        {
            emp_shift_good_item model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Null when no item has this key.
                model = conn.emp_shift_good_item.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 返回班次商品信息列表。
        /// </summary>
        /// <returns></returns>
        public List<emp_shift_good_item> GetShiftGoodItemModelList()
        {
            List<emp_shift_good_item> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads every good-item row with no filter by shift or delete flag.
                list = conn.emp_shift_good_item.ToList();
            }
            return list;
        }

        #endregion

        #region 班次明细退菜

        /// <summary>
        /// 添加班次明细退菜信息。
        /// </summary>
        /// <param name="model">班次明细退菜对象</param>
        /// <returns></returns>
        public bool AddShiftReturnItem(emp_shift_return_item model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Adds the item as passed; true only when the save writes at least one row.
                conn.emp_shift_return_item.Add(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 修改班次明细退菜信息。
        /// </summary>
        /// <param name="model">班次明细退菜对象</param>
        /// <returns></returns>
        public bool UpdateShiftReturnItem(emp_shift_return_item model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.emp_shift_return_item.Attach(model);
                // Marks every mapped column modified, so the stored row takes all values of the
                // passed object.
                conn.Entry<emp_shift_return_item>(model).State = EntityState.Modified;
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 删除班次明细退菜信息。
        /// </summary>
        /// <param name="pk">班次明细退菜主键</param>
        /// <returns></returns>
        public bool DeleteShiftReturnItem(int pk)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads by the item's pk so Remove has a tracked entity; a missing row returns
                // false.
                var model = conn.emp_shift_return_item.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                conn.emp_shift_return_item.Remove(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 返回一条班次明细退菜信息。
        /// </summary>
        /// <param name="pk">班次明细退菜主键</param>
        /// <returns></returns>
        public emp_shift_return_item GetShiftReturnItemModel(int pk)
        {
            emp_shift_return_item model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Null when no returned-dish item has this key.
                model = conn.emp_shift_return_item.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 返回班次明细退菜信息列表。
        /// </summary>
        /// <returns></returns>
        public List<emp_shift_return_item> GetShiftReturnItemModelList()
        {
            List<emp_shift_return_item> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Returns all returned-dish rows unfiltered.
                list = conn.emp_shift_return_item.ToList();
            }
            return list;
        }
        #endregion

        #region 班次收支
        /// <summary>
        /// 班次收纳模块添加一条记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddShiftPayment(emp_shift_payment model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Inserts the payment record in its own context; true when the save writes at
                // least one row.
                conn.emp_shift_payment.Add(model);
                result = conn.SaveChanges() > 0;
            }
            return result;
        }
        #endregion
    }
}

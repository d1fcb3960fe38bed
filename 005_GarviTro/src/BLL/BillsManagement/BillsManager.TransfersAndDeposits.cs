/*
 * Handles the two payment tables behind bills: transfer records (bill_order_transfer_record) and
 * deposit or payment rows (bill_deposit_data). Every method opens its own
 * zenraren_vip_proEntitiesConn, does one read or write and disposes it, so no context or tracked
 * entity is shared between calls. The deposit inserts retry once after moving the table's
 * auto-increment counter past the current highest key. Two methods fill in missing cashier-way
 * codes and names by remapping the old payment-type numbers. Results come back as a bool, a key,
 * an entity or a list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;
using System.Runtime.CompilerServices;
using System.Data;

namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 付款转帐业务逻辑类
    /// </summary>
    public partial class BillsManager
    {
        /// <summary>
        /// 删除（撤销）账单转帐信息
        /// </summary>
        /// <param name="pk">pk</param>
        /// <returns>布尔值：成功为true，失败为false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBillTransferRecord(int pk)
        {
            bool flag = false;
            bill_order_transfer_record model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Looks the row up by primary key first, because Remove needs a tracked entity; an
                // unknown key returns false without touching the database.
                model = db.bill_order_transfer_record.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                    return false;
                db.bill_order_transfer_record.Remove(model);
                // Success means at least one row was written; a row already gone by now makes
                // SaveChanges fail rather than return 0.
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 删除（撤销）账单转帐信息
        /// </summary>
        /// <param name="billNo">账单号</param>
        /// <returns>布尔值：成功为true，失败为false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBillTransferRecord(string billNo)
        {
            bool flag = false;
            List<bill_order_transfer_record> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Matches on v_no, so every transfer row under that bill number is removed
                // together by the single SaveChanges below.
                list = db.bill_order_transfer_record.Where(p => p.v_no == billNo).ToList();
                // An empty match returns false, so callers cannot tell "nothing to delete" from a
                // failed delete.
                if (list == null || list.Count == 0)
                    return false;
                db.bill_order_transfer_record.RemoveRange(list);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 获取账单转帐记录（通过主键）
        /// </summary>
        /// <param name="pk">pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_order_transfer_record GetBillTransferRecordModel(int pk)
        {
            bill_order_transfer_record model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The entity is returned after its context is disposed, so saving changes to it
                // needs a fresh context, as UpdateBillDeposit does with Attach.
                model = db.bill_order_transfer_record.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                    return null;
            }
            return model;
        }


        /// <summary>
        /// 获取账单转帐记录列表（通过主单号）
        /// </summary>
        /// <param name="ddNo">主单号</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_order_transfer_record> getZzjlListByDdno(string ddNo)
        {
            List<bill_order_transfer_record> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Filters on v_main_no, not v_no as the string delete does, so the two methods key
                // on different bill numbers; no match gives an empty list.
                list = db.bill_order_transfer_record.Where(p => p.v_main_no.Equals(ddNo)).ToList();
                if (list == null)
                    return null;
            }
            return list;
        }

        /// <summary>
        /// 新增账单领药通知单
        /// </summary>
        /// <param name="model">账单付款转帐数据</param>
        /// <returns>布尔值：成功true失败false</returns>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddBillDeposit(bill_deposit_data model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // The model is added to the context; the first SaveChanges either inserts it
                    // or throws into the retry branch below.
                    db.bill_deposit_data.Add(model);
                    flag = db.SaveChanges() > 0;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // The retry first sets auto_increment to 0; the table then takes the next
                        // value above its highest key.
                        string commandText1 = @"alter table bill_deposit_data auto_increment = 0;";
                        db.Database.ExecuteSqlCommand(commandText1);
                        // Max over an empty table throws, and the outer catch turns that into a
                        // false result.
                        int max = db.bill_deposit_data.Max(p => p.pk);
                        // Adds a gap of 100 above the highest key, e.g. max pk 250 sets
                        // auto_increment to 350, so the next insert gets 350.
                        max = max+100;
                        int max2 = db.bill_deposit_data.Max(p => p.pk);
                        commandText1 = @"alter table bill_deposit_data auto_increment = " + max + @";";
                        db.Database.ExecuteSqlCommand(commandText1);
                        // The failed model is still in the Added state in this context, so this
                        // second SaveChanges retries the same insert with the moved counter.
                        flag = db.SaveChanges() > 0;
                    }
                    catch (Exception ex1)
                    {

                    }
                }
            }

            // False when both attempts fail; any exception from the retry is caught inside the
            // method.
            return flag;
        }


        /// <summary>
        /// 新增账单领药通知单【backInt】
        /// </summary>
        /// <param name="model">账单付款转帐数据</param>
        /// <returns>新增记录的主键</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AddBillDepositInt(bill_deposit_data model)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Same two-step insert as AddBillDeposit, but the result is the key instead of
                    // a flag.
                    db.bill_deposit_data.Add(model);
                    db.SaveChanges();
                }
                catch (Exception ex)
                {

                    try
                    {
                        // Same counter move as in AddBillDeposit: reset to 0, then set to highest
                        // pk plus 100 and save again.
                        string commandText1 = @"alter table bill_deposit_data auto_increment = 0;";
                        db.Database.ExecuteSqlCommand(commandText1);
                        int max = db.bill_deposit_data.Max(p => p.pk);
                        max = max + 100;
                        int max2 = db.bill_deposit_data.Max(p => p.pk);
                        commandText1 = @"alter table bill_deposit_data auto_increment = " + max + @";";
                        db.Database.ExecuteSqlCommand(commandText1);

                        db.SaveChanges();


                    }
                    catch (Exception ex1)
                    {

                    }

                }
            }

            // After a successful save, EF writes the generated key back into model.pk; if both
            // attempts fail, pk keeps the value the caller gave it, e.g. 0 for a new model.
            return model.pk;
        }


        /// <summary>
        /// 修改账单领药通知单
        /// </summary>
        /// <param name="model">账单付款转帐数据</param>
        /// <returns>布尔值：成功true失败false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBillDeposit(bill_deposit_data model)
        {
            // A null model returns false before any context is opened.
            if (model == null)
                return false;
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and marking the whole entity Modified writes every column, so the
                // caller must pass a complete row; fields left at defaults overwrite stored
                // values.
                db.bill_deposit_data.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }


        /// <summary>
        /// 修改账单领药通知单中的付款信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBillDepositInfo()
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Picks only rows where the cashier-way code or name is null or empty. Once
                    // written back with both filled in, a row drops out of later runs.
                    List<bill_deposit_data> list = db.bill_deposit_data.Where(p => string.IsNullOrEmpty(p.v_cashier_way_no) == true || string.IsNullOrEmpty(p.v_cashier_way_name) == true).ToList();

                    if (list != null && list.Count > 0)
                    {
                        foreach (bill_deposit_data model in list)
                        {
                            // Remaps the old payment-type number and sets a code and a display
                            // name, e.g. a row with type 1 becomes type 2, "WeChat", "微信". Types
                            // outside 0 to 4 are left unchanged but stay in the list.
                            switch (model.i_deposit_payment_type)
                            {
                                case 0:
                                    model.i_deposit_payment_type = 0;
                                    model.v_cashier_way_no = "Alipay";
                                    model.v_cashier_way_name = "支付宝";
                                    break;
                                case 1:
                                    model.i_deposit_payment_type = 2;
                                    model.v_cashier_way_no = "WeChat";
                                    model.v_cashier_way_name = "微信";
                                    break;
                                case 2:
                                    model.i_deposit_payment_type = 13;
                                    model.v_cashier_way_no = "TZXAL";
                                    model.v_cashier_way_name = "支付宝(通用)";
                                    break;
                                case 3:
                                    model.i_deposit_payment_type = 14;
                                    model.v_cashier_way_no = "TZXWX";
                                    model.v_cashier_way_name = "微信(通用)";
                                    break;
                                case 4:
                                    model.i_deposit_payment_type = 15;
                                    model.v_cashier_way_no = "TZXYLCS";
                                    model.v_cashier_way_name = "银联云闪付";
                                    break;
                            }
                        }
                        // The whole list goes to BulkUpdate in one call, including rows the switch
                        // did not change.
                        db.BulkUpdate(list);
                    }
                }
                catch (Exception ex)
                {
                }
            }


            // The flag is never assigned, so the result is false on every path, whether rows were
            // updated or an exception was caught.
            return flag;
        }


        /// <summary>
        /// 修改账单领药通知单中的付款信息【数据库升级时使用】
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBillsDepositForDBUpdate()
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Same selection as UpdateBillDepositInfo: rows whose cashier-way code or name
                    // is null or empty.
                    List<bill_deposit_data> list = db.bill_deposit_data.Where(p => string.IsNullOrEmpty(p.v_cashier_way_no) == true || string.IsNullOrEmpty(p.v_cashier_way_name) == true).ToList();

                    if (list != null && list.Count > 0)
                    {
                        foreach (bill_deposit_data model in list)
                        {
                            // Uses the same mapping as UpdateBillDepositInfo (0→0, 1→2, 2→13,
                            // 3→14, 4→15 with matching codes and names), so a change to one
                            // mapping needs the same change in the other.
                            switch (model.i_deposit_payment_type)
                            {
                                case 0:
                                    model.i_deposit_payment_type = 0;
                                    model.v_cashier_way_no = "Alipay";
                                    model.v_cashier_way_name = "支付宝";
                                    break;
                                case 1:
                                    model.i_deposit_payment_type = 2;
                                    model.v_cashier_way_no = "WeChat";
                                    model.v_cashier_way_name = "微信";
                                    break;
                                case 2:
                                    model.i_deposit_payment_type = 13;
                                    model.v_cashier_way_no = "TZXAL";
                                    model.v_cashier_way_name = "支付宝(通用)";
                                    break;
                                case 3:
                                    model.i_deposit_payment_type = 14;
                                    model.v_cashier_way_no = "TZXWX";
                                    model.v_cashier_way_name = "微信(通用)";
                                    break;
                                case 4:
                                    model.i_deposit_payment_type = 15;
                                    model.v_cashier_way_no = "TZXYLCS";
                                    model.v_cashier_way_name = "银联云闪付";
                                    break;
                            }
                        }
                        // The list, including unmapped rows, is written back in one BulkUpdate
                        // call.
                        db.BulkUpdate(list);
                    }
                }
                catch (Exception ex)
                {
                }
            }


            // As in UpdateBillDepositInfo, the result stays false on every path.
            return flag;
        }




        /// <summary>
        /// 删除账单领药通知单
        /// </summary>
        /// <param name="pk">pk</param>
        /// <returns>布尔值：成功为true，失败为false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBillDeposit(int pk)
        {
            bool flag = false;
            bill_deposit_data model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Looks the row up by key so Remove has a tracked entity; a missing key returns
                // false.
                model = db.bill_deposit_data.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                    return false;
                db.bill_deposit_data.Remove(model);
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 删除账单号下金额不为0的付款信息
        /// </summary>
        /// <param name="billNo">账单号</param>
        /// <returns>布尔值：成功为true，失败为false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBillDeposit(string billNo)
        {
            bool flag = false;
            List<bill_deposit_data> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Rows of the bill with f_deposit_money equal to 0 are excluded and stay in the
                // table; only non-zero amounts are deleted.
                list = db.bill_deposit_data.Where(p => p.v_dd_no == billNo && p.f_deposit_money != 0).ToList();
                // False when the bill has no non-zero payment rows, even if zero-amount rows
                // exist.
                if (list == null || list.Count == 0)
                    return false;
                db.bill_deposit_data.RemoveRange(list);
                // All matched rows are removed in one SaveChanges, so they are deleted together or
                // not at all.
                flag = db.SaveChanges() > 0;
            }
            return flag;
        }

    }
}

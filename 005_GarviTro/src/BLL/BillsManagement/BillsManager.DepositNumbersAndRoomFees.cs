/*
 * Reads and writes the billing tables through the Entity Framework context: payments linked to
 * bills, deposit number records, bill-to-room-fee mappings, and bill transfer records. Each method
 * opens its own short-lived context, does one query or one SaveChanges, and disposes it, so
 * methods share no state and need no call order. Every query runs with ToList or FirstOrDefault
 * inside the using block, so callers get detached objects. Update methods take an entity built
 * outside the context, attach it by its key, and overwrite every column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 获取相关联的账单支付信息
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public List<bill_payment> GetRelevanceBillPayments(string billNo)
        {
            // Stays null only if the query throws. Otherwise ToList returns a list, possibly
            // empty.
            List<bill_payment> listPayment = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The queries on these sets are built lazily and sent to the database as one SQL
                // join when ToList runs.
                DbSet<bill_payment> bp = conn.bill_payment;
                DbSet<bill_order_data> bod = conn.bill_order_data;

                //停车缴费关联
                var query = from p in bp
                            join d in bod on p.v_bill_no equals d.v_no                      
                            select new  {p,d};

                // Matches on the order row's relevance number, not on the payment's own bill
                // number. A payment whose bill number joins to two order rows with this relevance
                // number appears twice, since the join yields one pair per match.
                var query1 = query.Where(temp => temp.d.v_relevance_no == billNo);

                // Projects back to the payment entity, so callers never see the order data used
                // for filtering.
                listPayment = query1.Select(temp => temp.p).ToList();

            }

            return listPayment;
        }

        /// <summary>
        /// 根据账单号集合查询账单支付信息
        /// </summary>
        /// <param name="strBills"></param>
        /// <returns></returns>
        public List<bill_payment> GetBillPaymentListByBillsList(List<string> strBills)
        {
            // Null or empty input returns null, not an empty list, so callers must check for null.
            if (strBills == null || strBills.Count == 0)
            {
                return null;
            }

            List<bill_payment> listPayment = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DbSet<bill_payment> bp = conn.bill_payment;               

                // Contains on the local list becomes an SQL IN clause. For example, two bill
                // numbers produce IN over those two values.
                var query = from p in bp
                            where strBills.Contains(p.v_bill_no)
                            select p;

                // Bill numbers with no payment row are left out, so the result can be shorter than
                // the input.
                listPayment = query.ToList();

            }

            return listPayment;
        }

        /// <summary>
        /// 添加押金记录
        /// </summary>
        /// <param name="model"></param>
        public bool AddDepositNo(bill_deposit_no model)
        {
            bool isResult = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.bill_deposit_no.Add(model);
                // True when at least one row was written. A failed save throws rather than
                // returning false.
                isResult = conn.SaveChanges() > 0;
            }

            return isResult;
        }

        /// <summary>
        /// 修改押金记录
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateDepositNo(bill_deposit_no model)
        {
            if (model == null)
            {
                return false;
            }

            bool isResult = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attach relies on the model's key to identify the existing row. Marking the whole
                // entity Modified writes every column, so any property left unset on the model
                // overwrites the stored value.
                conn.bill_deposit_no.Attach(model);
                conn.Entry<bill_deposit_no>(model).State = System.Data.Entity.EntityState.Modified;
                isResult = conn.SaveChanges() > 0;
            }

            return isResult;
        }

        /// <summary>
        /// 删除押金记录
        /// </summary>
        /// <param name="pk"></param>
        public bool DeleteDepositNo(int pk)
        {
            bool isResult = false;
            bill_deposit_no model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DbSet<bill_deposit_no> bpn = conn.bill_deposit_no;

                // The entity is loaded first because Remove needs a tracked entity, which costs
                // two round trips per delete.
                model = bpn.FirstOrDefault(temp => temp.pk == pk);

                if (model == null)
                {
                    // A missing key gives false, the same as a save that changes nothing.
                    return false;
                }

                conn.bill_deposit_no.Remove(model);
                isResult = conn.SaveChanges() > 0;
            }
            return isResult;
        }

        /// <summary>
        /// 通过key获取押金model
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bill_deposit_no GetDepositNoModel(int pk)
        {
            bill_deposit_no model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DbSet<bill_deposit_no> bpn = conn.bill_deposit_no;

                // The returned entity leaves the context when the using block ends and is not
                // tracked afterwards.
                model = bpn.FirstOrDefault(temp => temp.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取押金集合
        /// </summary>
        /// <returns></returns>
        public List<bill_deposit_no> GetDepositNoModelList()
        {
            List<bill_deposit_no> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory with no filter or paging.
                list = conn.bill_deposit_no.ToList();
            }

            return list;
        }

        /// <summary>
        /// 根据类型与编码，判断当前时间段内是否存在押金账单
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool isExistSerialNumber(string strValue, int type,string mac=null)
        {
            // The window covers today in local time, from midnight through 23:59:59. For example,
            // a record created at 08:30 today matches, and one created yesterday at 23:00 does
            // not.
            DateTime startTime = System.DateTime.Today;
            DateTime endTime = System.DateTime.Today.AddDays(1).AddSeconds(-1);
            bool isMiss = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DbSet<bill_deposit_no> bpn = conn.bill_deposit_no;

                #region new

                // Type, value and creation time must all match. The filter and the window are
                // applied in SQL, and the matching rows are then read into memory.
                List<bill_deposit_no> list = bpn.Where(b =>
                                                    b.i_type == type                                                
                                                    && b.v_value == strValue
                                                    && b.t_create_time >= startTime 
                                                    && b.t_create_time <= endTime).ToList();

                if (list != null && list.Count > 0)
                {
                    // Any one matching record is enough to report true. With no match, control
                    // falls through and returns false.
                    return true;
                }


                #endregion

            }

            return isMiss;
        }

        /// <summary>
        /// 删除押金账单
        /// </summary>
        /// <param name="type"></param>
        /// <param name="strValue"></param>
        public bool DeleteDepositNo(int type,string strValue)
        {
            // This overload takes a type and a value. A call with a single int selects the
            // key-based DeleteDepositNo instead.
            bool isResult = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DbSet<bill_deposit_no> bpn = conn.bill_deposit_no;

                // Unlike the existence check, this ignores creation time, so it removes matching
                // records from every day.
                List<bill_deposit_no> list = bpn.Where(b =>
                                                b.i_type == type
                                                && b.v_value == strValue).ToList();

                if (list != null && list.Count>0)
                {
                    // RemoveRange deletes every matching row in one SaveChanges.
                    conn.bill_deposit_no.RemoveRange(list);
                    conn.SaveChanges();
                }

                // Set to true whether or not any row was found or deleted. Callers cannot tell an
                // empty match from a deletion.
                isResult = true;
            }

            return isResult;
        }

        /// <summary>
        /// 添加账单转房费对应关系
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBillRoomMoney(bill_data_room_money model)
        {
            bool isResult = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.bill_data_room_money.Add(model);
                // Same pattern as AddDepositNo: true only when SaveChanges reports at least one
                // affected row.
                isResult = conn.SaveChanges() > 0;
            }

            return isResult;
        }

        /// <summary>
        /// 更新账单--房费对应关系
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateBillRoomMoney(bill_data_room_money model)
        {
            if (model == null)
            {
                return false;
            }

            bool isResult = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and marking the entity Modified overwrites every mapped column of the
                // row with this model's key.
                conn.bill_data_room_money.Attach(model);
                conn.Entry<bill_data_room_money>(model).State = System.Data.Entity.EntityState.Modified;
                isResult = conn.SaveChanges() > 0;
            }

            return isResult;
        }

        /// <summary>
        /// 删除账单--房费对应关系表
        /// </summary>
        /// <param name="pk"></param>
        public bool DeleteBillRoomMoney(int pk)
        {
            bool isResult = false;
            bill_data_room_money model = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DbSet<bill_data_room_money> bdr = conn.bill_data_room_money;

                // Loads by key before removing, and returns false without saving when no row has
                // that key.
                model = bdr.FirstOrDefault(temp => temp.pk == pk);

                if (model == null)
                {
                    return false;
                }

                conn.bill_data_room_money.Remove(model);
                isResult = conn.SaveChanges() > 0;
            }
            return isResult;
        }

        /// <summary>
        /// 通过key获取账单--房费对应关系 model
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bill_data_room_money GetBillRoomMoneyModel(int pk)
        {
            bill_data_room_money model = null;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                DbSet<bill_data_room_money> bdr = conn.bill_data_room_money;

                // The returned entity is detached once the context is disposed.
                model = bdr.FirstOrDefault(temp => temp.pk == pk);

                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取账单--房费对应关系集合
        /// </summary>
        /// <returns></returns>
        public List<bill_data_room_money> GetBillRoomMoneyModelList()
        {
            List<bill_data_room_money> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Reads every mapping row in the table.
                list = conn.bill_data_room_money.ToList();
            }

            return list;
        }

        /// <summary>
        /// 获取某个订单所有的房费账单
        /// </summary>
        /// <returns></returns>
        public List<bill_data_room_money> getAllfjfyModelList(string ddno)
        {
            List<bill_data_room_money> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Filters on the order number column, so the result is every room-fee mapping for
                // that order, or an empty list when none exist.
                var bqs = from b in conn.bill_data_room_money
                          where b.v_dd_no == ddno
                          select b;

                list = bqs.ToList();
            }

            return list;
        }

        /// <summary>
        /// 添加账单转让
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBillTransferRecord(bill_order_transfer_record model)
        {
            bool isResult = false;

            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.bill_order_transfer_record.Add(model);
                // True when the insert affected at least one row.
                isResult = conn.SaveChanges() > 0;
            }

            return isResult;
        }

        /// <summary>
        /// 更新账单转让
        /// </summary>
        /// <param name="model"></param>
        public bool UpdateBillTransferRecord(bill_order_transfer_record model)
        {
            if (model == null)
            {
                return false;
            }

            bool isResult = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Same attach-and-modify update as the other entities: the model must carry the
                // key of an existing row, and all its columns are written.
                conn.bill_order_transfer_record.Attach(model);
                conn.Entry<bill_order_transfer_record>(model).State = System.Data.Entity.EntityState.Modified;
                isResult = conn.SaveChanges() > 0;
            }

            return isResult;
        }
    }
}

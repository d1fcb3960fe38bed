/*
 * Reads and writes checkout records (bill_checkout_info) and order records (bill_order_data)
 * through an Entity Framework context on MySQL. Nearly every method opens its own
 * zenraren_vip_proEntitiesConn in a using block, runs one query or save, and disposes it before
 * returning. UpdateBillOrderDataFrTran instead works on a context the caller passes in. The three
 * raw-SQL updates each rewrite only a fixed group of columns for the row matched by v_no.
 * GetBillCurrentDataModelList gathers order numbers held by active rooms and hands, then loads and
 * filters the matching orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 获取某一段时间账单信息
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="memData"></param>
        /// <returns></returns>
        public List<bill_checkout_info> GetTimeBillCheckoutInfoModelList(DateTime startTime, DateTime endTime, mem_data memData)
        {
            // Both time bounds are inclusive, and ToList runs the query while the context is still
            // open, so the caller gets loaded entities rather than a deferred query on a disposed
            // context.
            List<bill_checkout_info> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A null memData means no member filter, so every checkout in the range is
                // returned; otherwise only rows whose v_member_no equals memData.v_no are kept.
                if (memData == null)
                {
                    list = db.bill_checkout_info.Where(a => a.t_create_time >= startTime && a.t_create_time <= endTime).ToList();
                }
                else
                {
                    list = db.bill_checkout_info.Where(a => a.t_create_time >= startTime && a.t_create_time <= endTime && a.v_member_no == memData.v_no).ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取所有Bill Checkout
        /// </summary>
        /// <param name="strBills"></param>
        /// <returns></returns>
        public List<bill_checkout_info> GetBillCheckoutInfoListByBillsList(List<string> strBills)
        {
            // Null or empty input returns null rather than an empty list, so callers must check
            // for null before iterating.
            if (strBills == null || strBills.Count == 0)
                return null;

            List<bill_checkout_info> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Entity Framework turns Contains on the in-memory list into a SQL IN clause over
                // v_bills_no.
                list = db.bill_checkout_info.Where(a => strBills.Contains(a.v_bills_no)).ToList();
            }
            return list;
        }

        /// <summary>
        /// 添加账单数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBillOrderData(bill_order_data model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_order_data.Add(model);
                // SaveChanges returns the number of rows written, so any count above zero reports
                // a successful insert.
                result = (db.SaveChanges() > 0);
            }
            return result;
        }

        /// <summary>
        /// 更新账单数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateBillOrderData(bill_order_data model)
        {
            if (model == null)
                return false;
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and marking the whole entity Modified makes SaveChanges update every
                // mapped column from the model without loading the row first, so fields left unset
                // on the model overwrite the stored values.
                db.bill_order_data.Attach(model);
                db.Entry<bill_order_data>(model).State = System.Data.Entity.EntityState.Modified;
                result = (db.SaveChanges() > 0);
            }
            return result;
        }

        /// <summary>
        /// 在事务中更新账单数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateBillOrderDataFrTran(bill_order_data model, zenraren_vip_proEntitiesConn tranDB)
        {
            if (model == null)
                return false;
            // The caller owns tranDB and its transaction; it is not disposed here, and this write
            // commits or rolls back with whatever else the caller does on that context.
            tranDB.bill_order_data.Attach(model);
            tranDB.Entry<bill_order_data>(model).State = System.Data.Entity.EntityState.Modified;
            return (tranDB.SaveChanges() > 0);
        }

        /// <summary>
        /// 更新账单中房间和钟点信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateOrderRoomAndHandInfo(bill_order_data model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only the hand and room columns change; the other columns of the row are left as
                // they are, and false means no row with this v_no was affected.
                string sqlStr = "UPDATE `bill_order_data` SET i_hand_pk = ?i_hand_pk , v_hand_no = ?v_hand_no , v_room_name = ?v_room_name , i_room_pk = ?i_room_pk WHERE v_no = ?v_no ";
                if (db.Database.ExecuteSqlCommand(sqlStr, new MySql.Data.MySqlClient.MySqlParameter("?i_hand_pk", model.i_hand_pk),
                    new MySql.Data.MySqlClient.MySqlParameter("?v_hand_no", model.v_hand_no),
                    new MySql.Data.MySqlClient.MySqlParameter("?v_room_name", model.v_room_name),
                    new MySql.Data.MySqlClient.MySqlParameter("?i_room_pk", model.i_room_pk),
                    new MySql.Data.MySqlClient.MySqlParameter("?v_no", model.v_no)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 更新账单费用信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateOrderTimesRuleInfo(bill_order_data model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Rewrites only the fee fields (room, items, service fee, total) and i_jfsc for
                // the row matched by v_no, leaving room, hand and rule columns untouched.
                string sqlStr = "UPDATE `bill_order_data` SET f_room_money = ?f_room_money , f_items_money = ?f_items_money  , i_jfsc = ?i_jfsc , f_money = ?f_money , f_fwf_money = ?f_fwf_money WHERE v_no = ?v_no ";
                if (db.Database.ExecuteSqlCommand(sqlStr, new MySql.Data.MySqlClient.MySqlParameter("?f_room_money", model.f_room_money),
                    new MySql.Data.MySqlClient.MySqlParameter("?f_items_money", model.f_items_money),
                    new MySql.Data.MySqlClient.MySqlParameter("?i_jfsc", model.i_jfsc),
                    new MySql.Data.MySqlClient.MySqlParameter("?f_money", model.f_money),
                    new MySql.Data.MySqlClient.MySqlParameter("?f_fwf_money", model.f_fwf_money),
                    new MySql.Data.MySqlClient.MySqlParameter("?v_no", model.v_no)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 更新账单计算方式和名称
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateOrderTimesRuleBindingInfo(bill_order_data model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Changes only the accounting rule key and name, so rebinding a rule does not
                // touch the stored fee totals.
                string sqlStr = "UPDATE `bill_order_data` SET i_accounting_rules_pk = ?i_accounting_rules_pk , v_accounting_rules_name = ?v_accounting_rules_name WHERE v_no = ?v_no ";
                if (db.Database.ExecuteSqlCommand(sqlStr, new MySql.Data.MySqlClient.MySqlParameter("?i_accounting_rules_pk", model.i_accounting_rules_pk),
                    new MySql.Data.MySqlClient.MySqlParameter("?v_accounting_rules_name", model.v_accounting_rules_name),
                    new MySql.Data.MySqlClient.MySqlParameter("?v_no", model.v_no)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        public bool DeleteBillOrderData(string no)
        {
            bool result = false;
            bill_order_data model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // A missing row returns false before anything is removed or saved.
                model = db.bill_order_data.FirstOrDefault(a => a.v_no == no);
                if (model == null)
                    return false;
                db.bill_order_data.Remove(model);
                result = (db.SaveChanges() > 0);
            }
            return result;
        }

        public bill_order_data GetBillOrderDataModel(string no)
        {
            bill_order_data model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The entity is returned after its context is disposed, so it is detached and any
                // change to it needs Attach or one of the update methods above.
                model = db.bill_order_data.FirstOrDefault(a => a.v_no == no);
                if (model == null)
                    return null;
            }
            return model;
        }

        /// <summary>
        /// 主要用于门禁支付二维码。3小时内的二维码有效
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public bill_order_data GetGateQRBillOrderDataModel(string no)
        {
            bill_order_data model = null;
            try
            {
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    // The cutoff is three hours before now, for example 12:00 when called at
                    // 15:00; an order paid at 11:30 then yields null.
                    DateTime backtime = DateTime.Now.AddHours(-3);
                    model = db.bill_order_data.FirstOrDefault(a => a.v_no == no);
                    if (model != null)
                    {
                        // Despite its name, createTime holds t_pay_time; when it is null the
                        // lifted comparison is false, so an unpaid order is returned rather than
                        // treated as expired.
                        DateTime? createTime = model.t_pay_time;
                        if (createTime < backtime)
                        {
                            return null;
                        }
                    }
                }
            }
            catch
            {
                // Any exception, including a database failure, is reported as null, the same
                // result as a missing or expired order.
                return null;
            }
            return model;
        }

        /// <summary>
        /// 根据房间Pk获取对应的消费账单
        /// </summary>
        /// <param name="room_pk"></param>
        /// <returns></returns>
        public List<bill_order_data> GetRoomHandBillOrder(int room_pk)
        {
            List<bill_order_data> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only orders with status 0 or 1 for this room are returned; other statuses are
                // excluded.
                list = db.bill_order_data.Where(a => a.i_room_pk == room_pk && (a.i_status == 1 || a.i_status == 0)).ToList();
            }
            return list;
        }
        /// <summary>
        /// 获取订单列表
        /// </summary>
        /// <returns></returns>
        public List<bill_order_data> GetBillOrderDataModelList()
        {
            List<bill_order_data> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory with no filter.
                list = db.bill_order_data.ToList();
            }
            return list;
        }

        public List<bill_order_data> GetBillCurrentDataModelList(out List<string> noCheckOrders)
        {
            List<bill_order_data> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Active rooms and hands (status 1) carry their current order number in v_dd_no;
                // empty values are skipped and duplicates are not removed.
                var roomList = db.base_room_Info.Where(a => a.i_status == 1).ToList();
                var handList = db.base_hand_info.Where(a => a.i_status == 1).ToList();
                List<string> ddList = new List<string>();
                if (roomList != null)
                {
                    foreach (var item in roomList)
                    {
                        if (!string.IsNullOrEmpty(item.v_dd_no))
                            ddList.Add(item.v_dd_no);
                    }
                }
                if (handList != null)
                {
                    foreach (var item in handList)
                    {
                        if (!string.IsNullOrEmpty(item.v_dd_no))
                            ddList.Add(item.v_dd_no);
                    }
                }
                // When no active room or hand holds an order number, list stays null instead of
                // becoming an empty list.
                if (ddList.Count > 0)
                {
                    list = GetOrderDatasByDDS(ddList);
                    if (list != null)
                    {
                        // Of the loaded orders only those with status 0 or 4 are kept.
                        list = list.Where(a => a.i_status == 0||a.i_status==4).ToList();
                    }
                }

                // noCheckOrders receives every collected number, including numbers whose orders
                // the status filter dropped, and is assigned even when the list is empty.
                noCheckOrders = ddList;
            }
            return list;
        }
    }
}

/*
 * Reads, writes and deletes rows in two tables through Entity Framework: the prestore item rows,
 * matched by bill number and trade number, and the bill checkout info rows, matched by key, bill
 * number or creation time. Each method opens its own zenraren_vip_proEntitiesConn, does one query
 * or one SaveChanges, and disposes the context before it returns. No state is shared between
 * calls, so the methods can be called in any order. Entities handed back are read in a context
 * that is already disposed; changes to them reach the database only through
 * UpdateBillCheckoutInfo, which attaches them to a new context.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 订单号集合查询预存流水表（和请求102接口一样）
        /// </summary>
        /// <param name="dds"></param>
        /// <returns></returns>
        public List<bill_prestore_item> GetPrestoreByDDSList(List<string> dds)
        {
            // A null or empty list returns null rather than an empty list, so callers must check
            // for null before iterating.
            if (dds == null || dds.Count == 0)
            {
                return null;
            }
            // The list is copied to an array and used with Contains, which Entity Framework turns
            // into a SQL IN filter; for example ["A","B"] returns every prestore row whose bill
            // number is A or B, possibly several per bill.
            var ddnos = dds.ToArray();
            List<bill_prestore_item> prestoreitem_list = new List<bill_prestore_item>();
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_prestore_item = entity.bill_prestore_item;
                prestoreitem_list = bill_prestore_item.Where(q => ddnos.Contains(q.v_bills_no)).ToList();
            }

            return prestoreitem_list;
        }

        /// <summary>
        /// 根据订单号获取预存流水表json格式传过去（和请求102接口一样）
        /// </summary>
        /// <param name="ddNo"></param>
        /// <returns></returns>
        public List<bill_prestore_item> GetPrestoreByDDCouponList(string ddNo)
        {
            if (ddNo == null)
            {
                return null;
            }
            List<bill_prestore_item> prestoreitem_list = new List<bill_prestore_item>();
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_prestore_item = entity.bill_prestore_item;
                // Only rows that carry a non-null, non-empty trade number are kept; a bill with no
                // such rows yields an empty list, while a null bill number yields null.
                prestoreitem_list = bill_prestore_item.Where(q => q.v_bills_no == ddNo && q.v_trade_no != null && q.v_trade_no != "").ToList();
            }

            return prestoreitem_list;
        }

        /// <summary>
        /// 查询账单不同的退款交易号，只返回第一条（兼容以前流水号）
        /// </summary>
        /// <param name="v_bills_no"></param>
        /// <returns></returns>
        public bill_prestore_item GetTradeNoPrestoreItemModel(string v_bills_no, string v_trade_no)
        {
            bill_prestore_item model = null;
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_prestore_item = entity.bill_prestore_item;
                // No ordering is given, so when several rows share this bill and trade number,
                // which one comes back is left to the database.
                model = bill_prestore_item.Where(q => q.v_bills_no == v_bills_no && q.v_trade_no == v_trade_no).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 添加账单额外描述表（请求006接口）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBillCheckoutInfo(bill_checkout_info model)
        {
            bool isSuccess = false;
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                // Returns true when SaveChanges reports at least one written row.
                entity.bill_checkout_info.Add(model);
                isSuccess = entity.SaveChanges() > 0;
            }

            return isSuccess;
        }

        /// <summary>
        /// 更新账单额外描述表主键ID（请求007接口）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateBillCheckoutInfo(bill_checkout_info model)
        {
            if (model == null)
            {
                return false;
            }
            bool isSuccess = false;
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entry Modified makes SaveChanges write every
                // column from the passed model, including ones the caller left at default values.
                // The model's key must therefore identify an existing row, and the model must hold
                // all current values, not only the changed ones.
                entity.bill_checkout_info.Attach(model);
                entity.Entry(model).State = EntityState.Modified;
                //结果
                isSuccess = entity.SaveChanges() > 0;
            }

            return isSuccess;
        }

        /// <summary>
        /// 删除账单额外描述表主键ID（请求008接口）
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteBillCheckoutInfo(int pk)
        {
            bool isSuccess = false;
            bill_checkout_info model = null;

            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_checkout_info = entity.bill_checkout_info;
                // The row is loaded first because Remove needs a tracked entity; a key with no row
                // returns false and nothing is deleted.
                model = bill_checkout_info.Where(q => q.pk == pk).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
                entity.bill_checkout_info.Remove(model);
                //结果
                isSuccess = entity.SaveChanges() > 0;
            }

            return isSuccess;
        }

        /// <summary>
        /// 删除账单额外描述表账单号（请求008接口）
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public bool DeleteBillCheckoutInfo(string billNo)
        {
            bool isSuccess = false;
            List<bill_checkout_info> model = null;

            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_checkout_info = entity.bill_checkout_info;
                // Every checkout row for this bill number is removed in one SaveChanges call, not
                // just the first. ToList never yields null, so the count check is what catches a
                // bill with no rows.
                model = bill_checkout_info.Where(q => q.v_bills_no == billNo).ToList();

                if (model == null || model.Count == 0)
                {
                    return false;
                }
                entity.bill_checkout_info.RemoveRange(model);
                //结果
                isSuccess = entity.SaveChanges() > 0;
            }

            return isSuccess;
        }

        /// <summary>
        /// 状态账单额外描述表模型（请求009接口）
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bill_checkout_info GetBillCheckoutInfoModel(int pk)
        {
            bill_checkout_info model = null;

            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_checkout_info = entity.bill_checkout_info;
                // Returns null when no row has this key; the early return inside the using block
                // still disposes the context.
                model = bill_checkout_info.Where(q => q.pk == pk).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 状态账单额外描述表模型（请求009接口根据账单号）
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public bill_checkout_info GetBillCheckoutInfoModel(string billNo)
        {
            bill_checkout_info model = null;

            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_checkout_info = entity.bill_checkout_info;
                // Only the first matching row is returned, although a bill number can match
                // several rows (the string overload of DeleteBillCheckoutInfo removes them all).
                model = bill_checkout_info.Where(q => q.v_bills_no == billNo).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }

            return model;
        }

        /// <summary>
        /// 订单号集合查询账单额外描述表（和请求009接口一样）
        /// </summary>
        /// <param name="dds"></param>
        /// <returns></returns>
        public List<bill_checkout_info> GetBillCheckoutDDS(List<string> dds)
        {
            // Same null-or-empty rule as GetPrestoreByDDSList: no bill numbers means null, not an
            // empty list.
            if (dds == null || dds.Count == 0)
            {
                return null;
            }
            var ddnos = dds.ToArray();
            List<bill_checkout_info> bill_checkout_info_list = null;
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_checkout_info = entity.bill_checkout_info;
                bill_checkout_info_list = bill_checkout_info.Where(q => ddnos.Contains(q.v_bills_no)).ToList();
            }

            return bill_checkout_info_list;
        }

        /// <summary>
        /// 查找所有账单额外描述表列表
        /// </summary>
        /// <returns></returns>
        public List<bill_checkout_info> GetBillCheckoutInfoModelList()
        {
            List<bill_checkout_info> bill_checkout_info_list = null;
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole checkout table into memory with no filter or paging.
                bill_checkout_info_list = entity.bill_checkout_info.ToList();
            }

            return bill_checkout_info_list;
        }

        /// <summary>
        /// 查找账单额外描述表时间段列表
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public List<bill_checkout_info> GetTimeBillCheckoutInfoModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_checkout_info> bill_checkout_info_list = null;
            using (var entity = new zenraren_vip_proEntitiesConn())
            {
                var bill_checkout_info = entity.bill_checkout_info;
                // Both bounds are inclusive: with startTime at one midnight and endTime at the
                // next, a row created exactly at the later midnight is included. If startTime is
                // later than endTime, the result is empty.
                bill_checkout_info_list = bill_checkout_info.Where(q => q.t_create_time >= startTime && q.t_create_time <= endTime).ToList();
            }

            return bill_checkout_info_list;
        }

    }
}

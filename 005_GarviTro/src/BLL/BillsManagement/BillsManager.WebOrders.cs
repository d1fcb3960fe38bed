/*
 * Reads and writes deposit records and web order rows through the Entity Framework context. Each
 * method opens its own context and disposes it before returning, so the entities it returns are no
 * longer tracked. Add, update and delete report true only when SaveChanges writes at least one
 * row. Update attaches the entity passed in rather than reloading it, so callers normally fetch a
 * row with GetBillWebOrderModel, change it, then pass it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 时间段内订金使用状态订单
        /// </summary>
        /// <param name="type">-1 所有类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_deposit_data> GetBillDepositListByType(DateTime startTime, DateTime endTime, int type)
        {
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            { 
                // Any negative type, not just -1, skips the type filter. Both branches drop rows
                // with a zero deposit and include both ends of the time range.
                if(type >=0)
                    return db.bill_deposit_data.Where(f => f.f_deposit_money != 0 && f.t_create_time >= startTime && f.t_create_time <= endTime && f.i_type == type).ToList();
                else
                    return db.bill_deposit_data.Where(f => f.f_deposit_money != 0 && f.t_create_time >= startTime && f.t_create_time <= endTime).ToList();
            }
        }

        /// <summary>
        /// 增加微信订单
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddBillWebOrder(bill_web_order model)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.bill_web_order.Add(model);
                // SaveChanges returns the number of affected rows, so a successful insert gives
                // true.
                result = db.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 修改微信订单状态及支付相关信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateBillWebOrder(bill_web_order model)
        {
            // A null model returns false without opening a context.
            if(model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching and then marking the entity Modified makes every column get written.
                // Fields left unset on the model overwrite the stored values, and the key must
                // match an existing row.
                db.bill_web_order.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 根据网单号删除微信订单对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteBillWebOrder(string ddno)
        {
            bool result = false;
            bill_web_order model = null;
            using(zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // When several rows share the order number, only the first match is removed. When
                // none match, the method returns false without saving.
                model = db.bill_web_order.FirstOrDefault(f => f.v_web_dd_no == ddno);
                if(model == null)
                {
                    return false;
                }
                db.bill_web_order.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 根据网单状态获取微信订单对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<bill_web_order> GetBillWebOrderModelList(int status)
        {
            List<bill_web_order> result = null;
            using(zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Gives an empty list, not null, when no order has this status.
                result = db.bill_web_order.Where(f => f.i_status == status).ToList();
            }
            return result;
        }
        /// <summary>
        /// 根据网单号获取微信订单对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_web_order GetBillWebOrderModel(string ddNo)
        {
            bill_web_order result = null;
            using(zenraren_vip_proEntitiesConn db =new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row matches this order number.
                result = db.bill_web_order.FirstOrDefault(f => f.v_web_dd_no == ddNo);
            }
            return result;
        }
    }
}

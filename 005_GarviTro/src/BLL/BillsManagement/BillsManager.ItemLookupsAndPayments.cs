/*
 * Looks up bill order item rows by bill number, GUID, staff name, payment batch, item list type or
 * goods key, and adds, updates and deletes bill payment rows. Each method opens its own
 * zenraren_vip_proEntitiesConn context in a using block and disposes it before returning, so any
 * entity handed back is no longer tracked by a context. getFKPCBatch returns one above the highest
 * i_fkpc stored for a bill, the same field GetPcBillOrderItemModelList filters on. Two lookups
 * treat a negative int argument as a signal to drop that filter.
 */
using System;

using System.Collections.Generic;

using System.Linq;



using GarviTro;





namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {

        #region 根据各种条件获取账单
        /// <summary>
        /// 根据GUID获取账单订单明细
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public List<bill_order_item> GetGuidBillOrderItemModelList(string billNo, string guid)
        {
            List<bill_order_item> bILLsLIST = null;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open, so the caller gets loaded
                // rows, or an empty list when nothing matches.
                bILLsLIST = mb.bill_order_item.Where(p => p.v_bill_no == billNo && p.v_guid == guid).ToList();

            }

            return bILLsLIST;
        }
        /// <summary>
        /// 根据GUID获取账单订单明细
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public bill_order_item GetGuidBillOrderItemModel(string guid)
        {
            bill_order_item bILLsLIST = null;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                // There is no bill number filter and no OrderBy, so if several bills hold rows
                // with this GUID, whichever row the database yields first comes back; null when
                // none match.
                bILLsLIST = mb.bill_order_item.FirstOrDefault(p => p.v_guid == guid);

            }
            return bILLsLIST;
        }
        /// <summary>
        /// 根据GUID获取账单订单明细
        /// </summary>
        /// <param name="ddNo"></param>
        /// <param name="guid"></param>
        /// <param name="v_commission_staff_name"></param>
        /// <returns></returns>
        public bill_order_item GetGuidDdBillOrderItemModel( string ddNo, string guid, string v_commission_staff_name)
        {
            bill_order_item bILLsLIST = null;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                // The bill number, GUID and commission staff name must all match exactly; null is
                // returned when no row does.
                bILLsLIST = mb.bill_order_item.FirstOrDefault(p => p.v_bill_no == ddNo && p.v_guid == guid&&p.v_commission_staff_name==v_commission_staff_name);

            }

            return bILLsLIST;
        }

        /// <summary>
        /// 根据账单号和批次获取账单订单明细
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="fkpc"></param>
        /// <returns></returns>
        public List<bill_order_item> GetPcBillOrderItemModelList(string billNo, int fkpc)
        {
            List<bill_order_item> bILLsLIST = null;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {

                // i_fkpc is nullable, so rows whose batch was never set never match any fkpc
                // value.
                bILLsLIST = mb.bill_order_item.Where(p => p.v_bill_no == billNo&&p.i_fkpc==fkpc).ToList();
            }
            return bILLsLIST;
        }

        /// <summary>
        /// 根据账单号获取fkpc批次值
        /// </summary>
        /// <param name="ddNo"></param>
        /// <returns></returns>
        public int getFKPCBatch(string ddNo)
        {
            // Starting at 0 means a bill with no items, or any failure in the query below, yields
            // batch 1.
            int i = 0;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    var order_items = mb.bill_order_item.Where(p => p.v_bill_no == ddNo);
                    // Count() sends its own query to the database before Max sends a second one.
                    if (order_items != null && order_items.Count() > 0)
                    {
                        // Any exception from this query is swallowed by the empty catch below,
                        // leaving i unchanged.
                        i = order_items.Max(p => p.i_fkpc.Value);
                    }
                }
                catch
                {
     
                }
            }
            // Pre-increment returns the next batch number: a bill whose highest i_fkpc is 3 gives
            // 4, and a bill with no items gives 1.
            return ++i;
        }

        /// <summary>
        /// 根据账单号、GUID和明细类型获取账单订单明细
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="v_dishes_key"></param>
        /// <param name="i_item_list_type"></param>
        /// <returns></returns>
        public bill_order_item GetBillOrderItemModelDDGuid(string billNo, string v_dishes_key, int i_item_list_type)
        {
            bill_order_item bILLsLIST = null;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                // A negative i_item_list_type drops the type filter: with -1, the first item on
                // the bill with this GUID is returned whatever its type.
                if (i_item_list_type < 0)
                {
                    bILLsLIST = mb.bill_order_item.FirstOrDefault(p => p.v_bill_no == billNo && p.v_guid == v_dishes_key);
                }
                else {
                    bILLsLIST = mb.bill_order_item.FirstOrDefault(p => p.v_bill_no == billNo && p.v_guid == v_dishes_key&&p.i_item_list_type==i_item_list_type);
                }
              

            }

            return bILLsLIST;
        }
        /// <summary>
        /// 根据GUID和商品PK获取账单订单明细,商品PK为套餐单品的商品PK
        /// </summary>
        /// <param name="v_dishes_key"></param>
        /// <param name="goodsPk"></param>
        /// <returns></returns>
        public bill_order_item GetBillOrderItemModelByGoodsPkGuid(string v_dishes_key, int goodsPk)
        {
            bill_order_item bILLsLIST = null;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                // A negative goodsPk drops the goods filter and matches on GUID alone. Otherwise
                // the row must also carry that goods key, which for a set meal is the key of one
                // of its single items.
                if (goodsPk < 0)
                {
                    bILLsLIST = mb.bill_order_item.FirstOrDefault(p => p.v_guid == v_dishes_key);
                }
                else
                {
                    bILLsLIST = mb.bill_order_item.FirstOrDefault(p => p.v_guid == v_dishes_key && p.i_goods_pk == goodsPk);
                }
                  

            }

            return bILLsLIST;
        }

        #endregion
 
        #region 账单支付方式
        /// <summary>
        /// 增加账单支付方式
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddBillPayment(bill_payment model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                mb.bill_payment.Add(model);
                // SaveChanges returns the number of rows written, so true means the insert reached
                // the database; database errors propagate to the caller.
                flag = mb.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// 修改账单支付方式
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateBillPayment(bill_payment model)
        {
            if (model == null)
                return false;
            bool flag = false;
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                // Attaching a detached model and marking it Modified writes every scalar property,
                // so the stored row is overwritten entirely with the model's values, matched by
                // its primary key.
                mb.bill_payment.Attach(model);
                //支付方式状态为Modified
                mb.Entry<bill_payment>(model).State = System.Data.Entity.EntityState.Modified;
                flag = mb.SaveChanges() > 0;
            }
            return flag;

        }
        /// <summary>
        /// 删除账单支付方式
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteBillPayment(int pk)
        {
            bool result = false;
          
            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context;
                // an unknown pk returns false without writing anything.
                bill_payment model = mb.bill_payment.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                    return false;
                mb.bill_payment.Remove(model);
                result = mb.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 删除子单支付方式
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public bool DeleteBillPayment(string  billNo)
        {
            bool result = false;

            using (zenraren_vip_proEntitiesConn mb = new zenraren_vip_proEntitiesConn())
            {
               var list_models = mb.bill_payment.Where(p => p.v_bill_no == billNo).ToList();
                // ToList never yields null, so in practice this returns false when the bill has no
                // payment rows.
                if (list_models == null||list_models.Count==0)
                    return false;
                // All of the bill's payment rows are removed in the single SaveChanges that
                // follows.
                mb.bill_payment.RemoveRange(list_models);
                result = mb.SaveChanges() > 0;
            }
            return result;
        }

        #endregion

    }
}

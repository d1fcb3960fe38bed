/*
 * Provides create, update, delete and query operations on the base_cashier_way table through
 * Entity Framework. Each method opens its own zenraren_vip_proEntitiesConn context and disposes it
 * before returning, so callers get detached entities. Queries filter on flag and type columns such
 * as i_disable_flag, i_payment_type, i_mem_recharge and i_deposit_pay, and most list queries order
 * by i_sort_number for display order. The class keeps no state besides its shared Instance, so
 * calls may happen in any order. MaxGetCashierNo proposes the next numeric v_no for a new row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.Common;
using System.Data.Entity;

namespace GarviTro.BLL.BaseDataManagement
{
    #region 收银方式
   public class CashierWayManager
    {
        /// <summary>
        /// Created once when the type is initialized; since the class has no other fields, every
        /// caller shares an instance that carries no data between calls.
        /// </summary>
        private static CashierWayManager instance = new CashierWayManager ();
        public static CashierWayManager Instance
        { get { return instance; } }

        /// <summary>
        /// 新增收银方式
        /// </summary>
        public bool AddCashierWay(base_cashier_way model)
        {
            bool b = false;
            // The context is disposed at the end of the using block. The result is true only when
            // SaveChanges reports a positive row count, and database errors propagate as
            // exceptions.
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                ms.base_cashier_way.Add(model);
                b = ms.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 修改收银方式
        /// </summary>
        public bool UpdateCashierWay(base_cashier_way model)
        {
            if (model == null)
            {
                return false;
            }
            bool b = false;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the caller's object and marking it Modified makes Entity Framework
                // write every mapped column in one UPDATE keyed on pk, without reading the row
                // first, so properties the caller left at defaults overwrite stored values. If no
                // row has that pk, Entity Framework sees zero affected rows and throws a
                // concurrency exception instead of returning false.
                ms.base_cashier_way.Attach(model);
                ms.Entry(model).State = System.Data.Entity.EntityState.Modified;
                b = ms.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 删除收银方式
        /// </summary>
        public bool DeleteCashierWay(int pk)
        {
            bool b = false;
            base_cashier_way model = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // The row must be loaded into this same context before Remove can delete it; a
                // missing pk returns false without touching the database further.
                model = ms.base_cashier_way.FirstOrDefault(item => item.pk == pk);
                if (model == null)
                {
                    return false;
                }
                ms.base_cashier_way.Remove(model);
                b = ms.SaveChanges() > 0;
            }
            return b;
        }

        /// <summary>
        /// 获取收银方式
        /// </summary>
        public base_cashier_way GetCashierWayModel(int pk)
        {
            base_cashier_way model = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk; the null check leaves the result unchanged
                // either way.
                model = ms.base_cashier_way.FirstOrDefault(item=>item.pk==pk);
                if (model == null)
                {
                    return null ;
                }
            }
            return model;
        }


        /// <summary>
        /// 获取收银方式列表
        /// </summary>
        public List<base_cashier_way> GetCashierWayModelList()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query inside the using block; returning the query itself would
                // fail once the context is disposed.
                lists = ms.base_cashier_way.OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;


        }

        /// <summary>
        /// 获取未停用收银方式列表(门店单据界面查询方式下拉)2018年5月24日 22:11:47
        /// </summary>
        public List<base_cashier_way> GetCashierWayNoStopModelList()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Only rows whose i_disable_flag is exactly 0 count as active; any other value
                // hides the row.
                lists = ms.base_cashier_way.Where(item => item.i_disable_flag == 0).OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;
        }



        /// <summary>
        /// 获取会员预存收银方式
        /// </summary>
        public List<base_cashier_way> GetDepositCashierWay()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Keeps active rows with i_deposit_pay = 1 and drops payment types 1 and 6; type 6
                // is the same type the coupon queries below select.
                lists = ms.base_cashier_way.Where(item => item.i_disable_flag == 0 &&
                                                          item.i_deposit_pay == 1 &&
                                                          item.i_payment_type!=1 &&
                                                          item.i_payment_type!=6)
                    .OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;
        }

        /// <summary>
        /// 获取会员储值收银方式
        /// </summary>
        public List<base_cashier_way> GetRechageTimeCashierWay()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Same rule as the deposit list, but the row must have i_mem_recharge = 1 instead
                // of i_deposit_pay = 1.
                lists = ms.base_cashier_way.Where(item => item.i_disable_flag == 0 &&
                                                          item.i_mem_recharge == 1&&
                                                          item.i_payment_type != 1 &&
                                                          item.i_payment_type != 6)
                    .OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;
        }

        /// <summary>
        /// 获取会员登录($IsMem=='1')||(String($mem_recharge)=="null" && $i_delete==1)
        /// </summary>
        public List<base_cashier_way> GetCashierWayMemModelList()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Entity Framework translates the null comparison to IS NULL, so a row qualifies
                // when i_mem_recharge is 1, or when it is null and i_delete is 1. For example, a
                // row with i_mem_recharge null and i_delete 0 is excluded. Unlike the lists above,
                // disabled rows are not filtered out here.
                lists = ms.base_cashier_way.Where(item => (item.i_mem_recharge == 1|| 
                                                           (item.i_mem_recharge==null&&item.i_delete==1))
                                                          &&item.i_payment_type != 1).OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;
        }


        /// <summary>
        /// 获取无限制退款的收银方式列表
        /// </summary>
        public List<base_cashier_way> GetReturnPayWayModelList()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Excludes payment type 4 along with disabled rows; coupon rows of type 6 stay in
                // this list.
                lists = ms.base_cashier_way.Where(item => item.i_payment_type != 4 && item.i_disable_flag == 0).OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;


        }


        /// <summary>
        /// ($IsMem=='1')||(String($mem_recharge)=="null" && $i_delete==1)    除去优惠券的
        /// </summary>
        /// <returns></returns>
        public List<base_cashier_way> GetCashierWayMemModelDataList()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Same membership rule as GetCashierWayMemModelList, but it drops payment type 15
                // instead of type 1.
                lists = ms.base_cashier_way.Where(item => (item.i_mem_recharge == 1 ||
                                                               ( item.i_mem_recharge == null && item.i_delete == 1))
                                                              && item.i_payment_type != 15).OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;
        }



        /// <summary>
        /// 获取优惠券
        /// </summary>
        public List<base_cashier_way> GetAllCouponsModelList()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
               // Returns every type 6 row, disabled ones included.
               lists = ms.base_cashier_way.Where(item => item.i_payment_type == 6).OrderBy(item => item.i_sort_number).ToList();
            }
            return lists;
        }


        /// <summary>
        /// 获取优惠券
        /// </summary>
        public List<base_cashier_way> GetLimitCouponsModelList()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Narrows the type 6 rows to those with a non-zero i_djq_type. The query has no
                // ordering clause, so the rows come back in whatever order the database returns.
                lists = ms.base_cashier_way.Where(item => item.i_payment_type == 6&&item.i_djq_type!=0).ToList();
            }
            return lists;
        }

        /// <summary>
        /// 获取优惠券
        /// </summary>
        public base_cashier_way GetCouponsModelByPaymentType(int i_payment_type )
        {
       
            base_cashier_way w = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // With no ordering, if several rows share this i_payment_type, which one is
                // returned is not fixed; the result is null when none match.
                w = ms.base_cashier_way.FirstOrDefault(item => item.i_payment_type == i_payment_type);
            
            }
            return w;
        }
        /// <summary>
        /// 获取收银方式
        /// </summary>
        public base_cashier_way GetCashierWayModelByNo(string no)
        {
            base_cashier_way model = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_no exactly as a string, so "010" and "10" count as different numbers
                // here.
                model = ms.base_cashier_way.FirstOrDefault(item => item.v_no == no);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 通过快捷键获取收银方式
        /// </summary>
        public base_cashier_way GetCashierWayModelByShortcutKey(string vShortcutKey)
        {
            base_cashier_way model = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on v_shortcut_key; null when no row uses that key.
                model = ms.base_cashier_way.FirstOrDefault(item => item.v_shortcut_key == vShortcutKey);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获取默认支付方式
        /// </summary>
        public base_cashier_way GetCashierWayModelByDefaultPay()
        {
            base_cashier_way model = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Only an active row with i_default_pay = 1 qualifies, so a disabled default
                // yields null. If several rows match, which one is chosen is not fixed.
                model = ms.base_cashier_way.FirstOrDefault(item => item.i_default_pay==1&&item.i_disable_flag==0);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        #region webVersion    2019年11月21日新增方法，区分基础数据的修改版本;满赠优惠活动的修改版本
        /// <summary>
        ///获取收银方式列表
        /// </summary>
        public List<base_cashier_way> GetCashierWayModelListWebVersion()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // The anonymous projection makes the SQL select only four columns. The first
                // ToList is needed because LINQ to Entities cannot construct the mapped entity
                // type inside a query. The second Select then builds plain objects in memory whose
                // other properties keep their default values.
                lists = ms.base_cashier_way.Select(e => new { i_version = e.i_version, pk = e.pk, v_no = e.v_no, v_payment_way = e.v_payment_way }).ToList()
                       .Select(t => new base_cashier_way
                       {
                           i_version = t.i_version,
                           pk = t.pk,
                           v_no = t.v_no,
                           v_payment_way = t.v_payment_way
                       }).ToList();
            }
            return lists;
        }

        /// <summary>
        ///获取优惠券版本集合
        /// </summary>
        public List<base_cashier_way> GetCashierWayYHQListWebVersion()
        {
            List<base_cashier_way> lists = null;
            using (var ms = new zenraren_vip_proEntitiesConn())
            {
                // Same two-step projection as above, carrying i_yhq_version instead of i_version.
                lists = ms.base_cashier_way.Select(e => new { i_yhq_version = e.i_yhq_version, pk = e.pk, v_no = e.v_no, v_payment_way = e.v_payment_way }).ToList()
                       .Select(t => new base_cashier_way
                       {
                           i_yhq_version = t.i_yhq_version,
                           pk = t.pk,
                           v_no = t.v_no,
                           v_payment_way = t.v_payment_way
                       }).ToList();
            }
            return lists;
        }
        #endregion
        /// <summary>
        /// 获取收到方式的最大值
        /// </summary>
        /// <returns></returns>
        public string MaxGetCashierNo()
        {
            string NO = "";
            // Any exception, such as a failed connection, is swallowed and the method returns an
            // empty string, so callers must treat "" as no number available.
            try
            {
                List<base_cashier_way> list = null;
                using (var ms = new zenraren_vip_proEntitiesConn())
                {
                    // The whole table is loaded so that the ordering by ConvertStringToInt runs in
                    // memory, where a method the query provider cannot translate is allowed.
                    list = ms.base_cashier_way.ToList();
                    if (list != null && list.Count > 0)
                    {
                        // Picks the row with the largest numeric v_no. For example, "3", "12" and
                        // "7" give "12" and NO becomes "13", whereas ordering them as strings
                        // would have chosen "7".
                        base_cashier_way basecashierway = list.OrderByDescending(t => t.v_no.ConvertStringToInt()).FirstOrDefault();
                        int iNo = 0;
                        // If the chosen v_no is not an integer, TryParse leaves iNo at 0 and the
                        // proposed number becomes "1".
                        int.TryParse(basecashierway.v_no, out iNo);
                        NO = (iNo + 1).ToString();
                    }
                    else
                    {
                        // An empty table starts numbering at "10".
                        NO = (Convert.ToInt32("10")).ToString();
                    }
                }
            }
            catch
            {

            }
            return NO;
        }

    }
    #endregion
}

/*
 * Reads bill_order_data rows, opening and disposing its own zenraren_vip_proEntitiesConn context
 * in each method and materializing results with ToList or FirstOrDefault before the context
 * closes. Bills are filtered by shift key with i_status groups, by i_status 4 alone or per room,
 * by hand key, or by recheckout flag, pay-time window and optional operator. No state is shared
 * between calls, so they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        // 获取账单列表
        public List<bill_order_data> GetBillOrderDataModelListByJBPk(int jbPk)
        {
            List<bill_order_data> tmpList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Only statuses 2 and 3 are kept here, and the result does not overlap the
                    // 0/1/6 list from the deposit query below for the same shift.
                    tmpList = context.bill_order_data.Where(m => m.i_shift_pk == jbPk && (m.i_status == 2 || m.i_status == 3)).ToList<bill_order_data>();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return tmpList;
        }

        // 获取账单列表
        public List<bill_order_data> GetBillOrderDataListByJBPk(int jbPk)
        {
            List<bill_order_data> tmpList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Excludes only -1 and -2, so statuses 0, 1, 2, 3, 4 and 6 all pass; for one
                    // shift key this list contains both the 2/3 list and the 0/1/6 list.
                    tmpList = context.bill_order_data.Where(m => m.i_shift_pk == jbPk && m.i_status != -1 && m.i_status != -2).ToList<bill_order_data>();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return tmpList;
        }

        // 获取账单列表
        public List<bill_order_data> GetBillOrderDataModelListDepositByJBPk(int jbPk)
        {
            List<bill_order_data> tmpList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Statuses 0, 1 and 6.
                    tmpList = context.bill_order_data.Where(m => m.i_shift_pk == jbPk && (m.i_status == 0 || m.i_status == 1 || m.i_status == 6)).ToList<bill_order_data>();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return tmpList;
        }


        // 获取挂账账单列表
        public List<bill_order_data> GetHangBillOrderDataModelList()
        {

            List<bill_order_data> tmpModelList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
              
                // No shift or room filter, so every status-4 row is returned; unlike the shift
                // queries, there is no catch block and exceptions propagate directly.
                tmpModelList = context.bill_order_data.Where(m => m.i_status == 4).ToList<bill_order_data>();
   
            }

            return tmpModelList;
        }



        // 获取某个房间的挂账账单
        public List<bill_order_data> GetHangBillOrderDataModelList(int roompk)
        {

            List<bill_order_data> tmpModelList = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
           
                // The same status-4 filter narrowed to one room; when nothing matches, the result
                // is an empty list, not null.
                tmpModelList = context.bill_order_data.Where(m => m.i_status == 4 &&  m.i_room_pk == roompk).ToList<bill_order_data>();
         
            }

            return tmpModelList;
        }

        // 获取手工账单
        public bill_order_data GetHandBillOrderDataModel(int pk, bool uCheckout)
        {
            bill_order_data model = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // The uCheckout flag chooses between the first row with status 2 and the first row
                // with any other status for this hand key; FirstOrDefault yields null when none
                // matches.
                if (!uCheckout)
                {
                    model = context.bill_order_data.FirstOrDefault(m => (m.i_hand_pk == pk) && (m.i_status != 2));
                }
                else 
                {
                    model = context.bill_order_data.FirstOrDefault(m => (m.i_hand_pk == pk) && (m.i_status == 2));
                }


                // Returning inside using still disposes the context, and the caller gets null just
                // as it would from the final return.
                if (model == null)
                {
                    return null;
                }

            }

            return model;
        }

        // 获取反结算账单
        public List<bill_order_data> getReCheckoutBills(DateTime start, DateTime end, int syPK)
        {
            List<bill_order_data> list = null;
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                // An operator key of zero or less drops the operator filter, so every
                // rechecked-out status-2 bill in the window is returned.
                if (syPK > 0)
                {
                    // Both bounds are inclusive, so a bill paid exactly at start or end is
                    // included.
                    list = context.bill_order_data.Where(m => m.i_recheckout == 1 && m.i_status == 2 && m.t_pay_time >= start && m.t_pay_time <= end && m.i_recheckout_oper_pk == syPK).ToList<bill_order_data>();
                }
                else
                {
                    list = context.bill_order_data.Where(m => m.i_recheckout == 1 && m.i_status == 2 && m.t_pay_time >= start && m.t_pay_time <= end).ToList<bill_order_data>();
                }
            }
            // ToList runs on both branches, so this is never null, only empty when nothing
            // matches.
            return list;
        }
    }
}

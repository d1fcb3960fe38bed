/*
 * Reads bill_order_data rows through a short-lived entity context that each method opens and
 * disposes itself, so no state carries between calls. Results are materialized with ToList before
 * the context closes. Two methods return orders with status 0 or 1. One finds the highest v_no
 * among orders started today and returns its last five characters. Two overloads return orders
 * paid within an inclusive time range, the second limited to status 2 and optionally to one
 * member.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 账单处理类
    /// </summary>
    public partial class BillsManager
    {
        //获取挂单账单数据集合
        public List<bill_order_data> GetBillOrderDataModelListByStatue()
        {

            List<bill_order_data> tempbill_order_dataList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open, so the returned list can
                // be used after disposal.
                tempbill_order_dataList = (from temp in conn.bill_order_data where temp.i_status == 0 || temp.i_status == 1 select temp).ToList();
            }

            return tempbill_order_dataList;

        }

        //获取挂桌账单数据集合
        public List<bill_order_data> GetBillOrderDataModelListByOpenTable()
        {

            List<bill_order_data> tempbill_order_dataList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same filter as the pending-order query, so both methods return the same
                // rows.
                tempbill_order_dataList = (from temp in conn.bill_order_data where temp.i_status == 0 || temp.i_status == 1 select temp).ToList();
            }

            return tempbill_order_dataList;

        }



        //获取当天最大订单号的后五位
        public string getMaxDNoOfCurrentDay()
        {

            string tempMaxVNo = "";
            DateTime startTime = DateTime.Today;
            // Gives a window from midnight today to 23:59:59 today, and both ends are inclusive.
            DateTime endTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    var tempQuery = conn.bill_order_data.Where(T => T.t_start_time >= startTime && T.t_start_time <= endTime);
                    // v_no is sorted as a string, so the first row is the greatest by character
                    // comparison.
                    var tempList = tempQuery.OrderByDescending(T => T.v_no).ToList();
                    if (tempList != null && tempList.Count > 0)
                    {
                        tempMaxVNo = tempList[0].v_no;
                        // For example, "A1000123" gives "00123". A v_no shorter than five
                        // characters makes Substring throw.
                        tempMaxVNo = tempMaxVNo.Substring(tempMaxVNo.Length - 5);
                    }

                }
                catch (Exception e)
                {

                    throw e;
                }
            }

            // Returns an empty string when no order started today.
            return tempMaxVNo;

        }


        //数据集合
        public List<bill_order_data> GetTimeBillOrderDataModelList(DateTime startTime, DateTime endTime)
        {

            List<bill_order_data> tempbill_order_dataList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // No status filter is applied, so every order paid in the range is included.
                tempbill_order_dataList = (from temp in conn.bill_order_data where temp.t_pay_time >= startTime && temp.t_pay_time <= endTime select temp).ToList();
            }

            return tempbill_order_dataList;

        }
        public List<bill_order_data> GetTimeBillOrderDataModelList(DateTime startTime, DateTime endTime, mem_data memData)
        {

            List<bill_order_data> tempbill_order_dataList = null;
            using (var conn = new zenraren_vip_proEntitiesConn())
            {
                // A null member returns all status-2 orders paid in the range.
                if (memData == null)
                {
                    tempbill_order_dataList = (from temp in conn.bill_order_data where temp.t_pay_time >= startTime && temp.t_pay_time <= endTime && temp.i_status == 2 select temp).ToList();
                    return tempbill_order_dataList;
                }
                // Orders without a member number are excluded.
                tempbill_order_dataList = (from temp in conn.bill_order_data where temp.t_pay_time >= startTime && temp.t_pay_time <= endTime && temp.i_status == 2 && temp.v_member_no != null && temp.v_member_no == memData.v_no select temp).ToList();
            }
            return tempbill_order_dataList;

        }







    }
}

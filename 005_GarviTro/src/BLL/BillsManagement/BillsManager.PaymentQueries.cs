/*
 * Reads payment rows from the bill_payment table by key, by bill number, by several bill numbers,
 * by bill number and payment batch, by payment method, by time window, or as the whole table. Each
 * method opens its own zenraren_vip_proEntitiesConn context in a using block, runs one query,
 * materializes the result and disposes the context before returning. No state is shared between
 * calls, so they can be made in any order. One time-window method folds its rows into at most five
 * per-method totals for a pie chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;


namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// 账单管理逻辑
    /// </summary>
    public partial class BillsManager
    {
        /// <summary>
        /// (收款明细)通过主键查询收款明细表模型
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>收款明细表模型</returns>
        public bill_payment GetBillPaymentModel(int pk)
        {
            bill_payment _BPModel = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns the row with this key, or null when none matches.
                _BPModel = _VipConn.bill_payment.FirstOrDefault(tmpBP => tmpBP.pk == pk);
                if (_BPModel == null) { return null; }
            }
            return _BPModel;
        }

        /// <summary>
        /// (收款明细)通过账单编号查询收款
        /// </summary>
        /// <param name="billNo">账单编号</param>
        /// <returns>收款实体</returns>
        public bill_payment GetBillPaymentModel(string billNo)
        {
            bill_payment _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // No ordering is applied, so when a bill has several payment rows, this query does
                // not fix which one is returned. The list overload taking a bill number returns
                // them all.
                _Model = _VipConn.bill_payment.FirstOrDefault(tmp => tmp.v_bill_no == billNo);
            }
            return _Model;
        }

        /// <summary>
        /// (收款明细)统计指定支付方式的收款数量
        /// </summary>
        /// <param name="djq_pk">支付方式</param>
        /// <returns>返回收款数量</returns>
        public int GetPaymentVoucher(int djq_pk)
        {
            int _Num = 0;
            List<bill_payment> _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // Every matching row is loaded before counting. ToList yields an empty list rather
                // than null, so the result is 0 when no payment uses this method.
                _Model = _VipConn.bill_payment.Where(tmp => tmp.i_cashierway_pk == djq_pk).ToList();
                if (_Model != null)
                {
                    _Num = _Model.Count();
                }
            }
            return _Num;
        }

        /// <summary>
        /// (收款明细)获取账单所有数据
        /// </summary>
        /// <returns>返回收款实体列表对象</returns>
        public List<bill_payment> GetBillPaymentModelList()
        {
            List<bill_payment> _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open; a deferred query
                // enumerated after the using block would hit a disposed context. This loads every
                // row of the table.
                _Model = _VipConn.bill_payment.ToList();
            }
            return _Model;
        }
        /// <summary>
        /// (收款明细)通过多个账单编号查询收款
        /// </summary>
        /// <param name="dds">账单编号列表</param>
        /// <returns>返回收款实体列表对象</returns>
        public List<bill_payment> GetBillPaymentModelList(List<string> dds)
        {
            // A null or empty list gives null, not an empty list, so callers must check for null
            // before iterating.
            if (dds == null || dds.Count == 0) { return null; }
            string[] ddnos = dds.ToArray();
            List<bill_payment> _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // Contains over the local array becomes an IN list in SQL, so duplicate numbers in
                // dds add no duplicate rows.
                _Model = _VipConn.bill_payment.Where(tmp=> ddnos.Contains( tmp.v_bill_no)).ToList();


            }
            return _Model;
        }
        /// <summary>
        /// (收款明细)通过账单编号和付款批次查询收款
        /// </summary>
        /// <param name="ddno">账单编号</param>
        /// <param name="fkpc">付款批次</param>
        /// <returns>返回收款实体列表对象</returns>
        public List<bill_payment> GetBillPaymentModelList(string ddno,int fkpc)
        {
            List<bill_payment> _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // Both the bill number and the batch number must match; an empty list comes back
                // when none do.
                _Model = _VipConn.bill_payment.Where(tmp=>tmp.v_bill_no==ddno&&tmp.i_fkpc==fkpc).ToList();


            }
            return _Model;
        }

        /// <summary>
        /// (收款明细)通过时间区间查询
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>返回实体列表对象</returns>
        public List<bill_payment> GetTimeBillPaymentModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_payment> _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // Both ends are inclusive, so a row stamped exactly at endTime is included. Rows
                // whose time is null fail both comparisons and are not returned.
                _Model = _VipConn.bill_payment.Where(tmp => tmp.t_time >= startTime && tmp.t_time <= endTime ).ToList();
            }
            return _Model;
        }

        /// <summary>
        /// (收款明细)获取饼状图
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>返回账单列表</returns>
        public List<bill_payment> GetTimeBillPaymentPieData(DateTime startTime, DateTime endTime)
        {
            // Starts empty, so a window with no payments yields an empty list rather than null.
            List<bill_payment> _Model = new List<bill_payment>();
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // The window runs from startTime to endTime, both ends inclusive. Rows with no time
                // are left out.
                var dataList = _VipConn.bill_payment.Where(tmp => tmp.t_time != null && tmp.t_time >= startTime && tmp.t_time <= endTime).ToList();
                decimal allPrice = 0;
                // The total is taken only when there are at least five rows. With fewer rows there
                // are at most four methods, so the fifth-slice branch that reads allPrice is never
                // reached, and leaving it at 0 has no effect.
                if (dataList != null && dataList.Count >= 5)
                {
                    allPrice = (decimal)dataList.Sum(tmp => tmp.f_real_money);
                }
                // Grouping is on both key and name, so one method key stored under two names gives
                // two separate slices. Groups are ranked by their summed real money, and only the
                // top five are kept.
                var dataGroup = dataList.GroupBy(tmp => new { tmp.i_cashierway_pk, tmp.v_cashierway_name })
                    .Select(s => new { s.Key.i_cashierway_pk, s.Key.v_cashierway_name, salenum = s.Sum(tmp => tmp.f_real_money), })
                    .OrderByDescending(tmp => tmp.salenum).Take(5).ToList();
                int index = 0;
                decimal other = 0;
                foreach (var item in dataGroup)
                {
                    // Each slice is a new, unsaved bill_payment carrying only the method key, the
                    // name and the amount. The amount goes in f_realized_income_money even though
                    // it is a sum of f_real_money.
                    bill_payment _item = new bill_payment();
                    _item.i_cashierway_pk = item.i_cashierway_pk;
                    _item.v_cashierway_name = item.v_cashierway_name;
                    // Index 4 is the fifth and last slice, reached only when the window has at
                    // least five methods.
                    if (index == 4)
                    {
                        // The fifth slice is the period total minus the first four slices, so it
                        // covers the fifth method and every smaller one. For example, with a total
                        // of 1000 and top four of 400, 200, 100 and 50, the fifth slice is 250.
                        _item.f_realized_income_money = allPrice - other;
                    }
                    else
                    {
                        _item.f_realized_income_money = (decimal)item.salenum;
                        other += (decimal)item.salenum;
                    }
                    _Model.Add(_item);
                    index++;
                }
            }
            return _Model;
        }

        /// <summary>
        /// (收款明细)通过时间区间查询
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>返回实体列表对象</returns>
        public List<bill_payment> GetTimeBillOpenPaymentModelList(DateTime startTime, DateTime endTime)
        {
            List<bill_payment> _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same inclusive window, but only rows whose payment method key is above
                // zero are returned.
                _Model = _VipConn.bill_payment.Where(tmp => tmp.t_time >= startTime && tmp.t_time <= endTime && tmp.i_cashierway_pk > 0).ToList<bill_payment>();
            }
            return _Model;
        }


        /// <summary>
        /// (收款明细)通过账单编号查询收款(接口)
        /// </summary>
        /// <param name="billNo">账单编号</param>
        /// <returns>收款实体列表对象</returns>
        public List<bill_payment> GetBillPaymentModelList(string billNo)
        {
            List<bill_payment> _Model = null;
            using (zenraren_vip_proEntitiesConn _VipConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns every payment for the bill, or an empty list when there are none, unlike
                // the single-row overload, which returns null.
                _Model =
                    _VipConn.bill_payment.Where(tmp => tmp.v_bill_no == billNo).ToList<bill_payment>();
            }
            return _Model;
        }
    }
}

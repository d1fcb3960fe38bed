/*
 * Reads deposit rows from the bill_deposit_data table for the bill manager. Each method opens its
 * own zenraren_vip_proEntitiesConn context in a using block and calls ToList before that context
 * is disposed, so callers get lists they can use after the call returns. The queries differ only
 * in their filters: most keep rows with i_type 0, some require a positive or nonzero
 * f_deposit_money, and one selects by i_shift_pk alone. The methods share no state and can be
 * called in any order. Only the lookup by several bill numbers catches exceptions; the others let
 * database errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

using QuaviNex.Log;


namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
        /// <summary>
        /// 获取decmodel集合根据单号
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public List<GarviTro.bill_deposit_data> GetBillDepositModelList(string billNo)
        {
            List<GarviTro.bill_deposit_data> flow = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                var rows = db.bill_deposit_data;
                // Zero or negative deposit amounts are kept here, because only the bill number and
                // i_type 0 decide the match. An unknown number yields an empty list, not null.
                flow = rows.Where(t => t.v_dd_no == billNo && t.i_type == 0).ToList();
            }
            return flow;
        }

        /// <summary>
        /// 获取decmodel的List根据billno
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public List<GarviTro.bill_deposit_data> GetBillDepositModelLists(string billNo)
        {
            List<GarviTro.bill_deposit_data> flow = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                var rows = db.bill_deposit_data;
                // This matches GetBillDepositModelList but also drops rows whose f_deposit_money
                // is zero or negative, so a row with 0 money is excluded here but returned there.
                flow = rows.Where(t => t.v_dd_no == billNo && t.i_type == 0 && t.f_deposit_money>0).ToList();
            }
            return flow;
        }

        /// <summary>
        /// Get bill deposit DAL model list by JB primary key
        /// </summary>
        /// <param name="JBPK"></param>
        /// <returns></returns>
        public List<GarviTro.bill_deposit_data> GetBillDepositJBModelList(int JBPK)
        {
            List<GarviTro.bill_deposit_data> flow = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                var rows = db.bill_deposit_data;
                // There is no i_type or money filter, so every row recorded against the given
                // i_shift_pk is returned.
                flow = rows.Where(t => t.i_shift_pk == JBPK).ToList();
            }
            return flow;
        }

        /// <summary>
        /// 获取单张单据的订金流水
        /// </summary>
        /// <param name="ddno"></param>
        /// <returns></returns>
        public List<GarviTro.bill_deposit_data> GetBillDepositList(string ddno)
        {
            List<GarviTro.bill_deposit_data> flow = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                var rows = db.bill_deposit_data;
                // Any i_type is accepted here, and negative amounts pass as well as positive ones,
                // since only zero is filtered out.
                flow = rows.Where(t => t.v_dd_no == ddno && t.f_deposit_money != 0).ToList();
            }
            return flow;
        }

        /// <summary>
        /// 获取多个单号的订金(使用ef的contains条件)
        /// </summary>
        /// <param name="dds"></param>
        /// <returns></returns>
        public List<GarviTro.bill_deposit_data> GetBillDepositModelLists(List<string> dds)
        {
            List<GarviTro.bill_deposit_data> flow = null;
            try
            {
                // This returns null rather than an empty list, so callers must check for null both
                // here and after a caught exception.
                if (dds == null || dds.Count == 0)
                {
                    return null;
                }
                string[] ddlist = dds.ToArray();
                using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
                {
                    var rows = db.bill_deposit_data;
                    // In the generated SQL, ddlist.Contains becomes an IN condition over the bill
                    // numbers.
                    flow = rows.Where(t => ddlist.Contains(t.v_dd_no) && t.i_type == 0 && t.i_type != null 
                        && t.f_deposit_money != null && t.f_deposit_money > 0)
                        .ToList();
                    
                }
            }
            catch (Exception ex)
            {
                // The log records the deepest message up to two inner levels down, because EF
                // wraps provider errors. flow stays null, so the method returns null after a
                // failure.
                string es = "";
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.InnerException != null)
                    {
                        es = ex.InnerException.InnerException.Message;
                    }
                    else
                    {
                        es = ex.InnerException.Message;
                    }
                }
                else
                {
                    es = ex.Message;
                }
                LogHelper.WriteErrorLog(typeof(BillsManager), "Error:" + es, ex);
            }
            return flow;
        }

        /// <summary>
        /// 获取时间段内的流水
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<GarviTro.bill_deposit_data> GetBillDepositList(DateTime startTime, DateTime endTime)
        {
            List<GarviTro.bill_deposit_data> flow = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                var rows = db.bill_deposit_data;
                // Both bounds are inclusive, so an endTime of exactly midnight leaves out rows
                // created later that same day.
                flow = rows.Where(t => t.f_deposit_money != 0 && t.i_type == 0
                     &&  t.t_create_time >= startTime
                     &&  t.t_create_time <= endTime)
                    .ToList();
            }
            return flow;
        }
    }
}

/*
 * Provides read-only queries over the employee commission record table. Each method opens its own
 * entity context in a using block, filters by order number, guid, goods key, staff key or creation
 * time, and materialises the results before the context is disposed. No state is shared between
 * calls, and no call order is required.
 */
using System;
using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class EmployeeManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetRelevanceItemEommissionRecords(string billNo)
        {
            using (zenraren_vip_proEntitiesConn veltaVia_Entities = new zenraren_vip_proEntitiesConn())
            {
                // Joins each commission record to the bill order whose number equals the record's
                // order number. It keeps pairs where that order's relevance number equals billNo
                // and returns only the commission record, so a record is repeated once for every
                // matching order.
                var linqObj = (from e in veltaVia_Entities.emp_commission_record
                               join o in veltaVia_Entities.bill_order_data on e.v_dd_no equals o.v_no  
                               select new { e, o }).Where(m=>m.o.v_relevance_no == billNo).Select(m=>m.e).ToList();
                return linqObj;
            }
        }

        /// <summary>
        /// 通过dd -订单号 查员工提成记录表
        /// </summary>
        /// <param name="dds"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetEommissionRecordByDDS(List<string> dds)
        {
            // A null or empty list returns null rather than an empty list, so callers must check
            // for null before iterating.
            if (dds == null || dds.Count == 0)
            {
                return null;
            }
            // The array's Contains call is translated into a set-membership test in the query, so
            // all order numbers are matched in one database round trip.
            var ddnos = dds.ToArray();
            using (zenraren_vip_proEntitiesConn veltavia_entities = new zenraren_vip_proEntitiesConn())
            {
                var eObj = veltavia_entities.emp_commission_record.Where(m => ddnos.Contains(m.v_dd_no)).ToList();
                return eObj;
            }
        }

        /// <summary>
        /// 根据唯 一単号返回员工提成对象
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetEommissionRecordModel(string billNo, string guid)
        {
            using (zenraren_vip_proEntitiesConn veltaVia_Entities = new zenraren_vip_proEntitiesConn())
            {
                // Both the order number and the guid must match. When nothing matches, the result
                // is an empty list.
                var emp_commission_recordModel = veltaVia_Entities.emp_commission_record.Where(o => o.v_dd_no == billNo && o.v_guid == guid).ToList();
                if (emp_commission_recordModel == null)
                {
                    return null;
                }
                return emp_commission_recordModel;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_commission_record GetEmpRecordModel(string billNo, string guid,int goodPK)
        {
            using (zenraren_vip_proEntitiesConn veltaVia_Entities = new zenraren_vip_proEntitiesConn())
            {
                // Also requires the goods key and operation type 3. It returns null when nothing
                // matches, and the first row found when several match, with no ordering applied.
                var emp_commission_recordModel = veltaVia_Entities.emp_commission_record.FirstOrDefault(o => o.v_dd_no == billNo && o.v_guid == guid && o.i_goods_pk==goodPK && o.i_operation_type==3);
                if (emp_commission_recordModel == null)
                {
                    return null;
                }
                return emp_commission_recordModel;
            }
        }

       
         [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetEommissionRecordModel(List<string> billNos)
        {
            using (zenraren_vip_proEntitiesConn veltaVia_Entities = new zenraren_vip_proEntitiesConn())
            {
                // Unlike GetEommissionRecordByDDS, an empty billNos list is still queried and
                // yields an empty list rather than null.
                var emp_commission_recordModel = veltaVia_Entities.emp_commission_record.Where(o => billNos.Contains(o.v_dd_no)).ToList();
                if (emp_commission_recordModel == null)
                {
                    return null;
                }
                return emp_commission_recordModel;
            }
        }


        /// <summary>
        /// 根据時間段 的 返回员工提成对象
        /// </summary>
        /// <param name="datetime"></param>
       
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetDateTimeEommissionRecordModelList(DateTime datetime)
        {
            try {
                using (zenraren_vip_proEntitiesConn veltaVia_Entities = new zenraren_vip_proEntitiesConn())
                {
                    // Compares only the calendar year and month of the creation time, so any day
                    // passed in selects the whole month. For example, the 1st and the 28th of the
                    // same month return identical lists.
                    var emp_commission_recordModel = veltaVia_Entities.emp_commission_record
                        .Where(o => ((DateTime)o.t_create_time).Year == datetime.Year
                        && ((DateTime)o.t_create_time).Month == datetime.Month).ToList();

                    return emp_commission_recordModel;
                }
            } catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 取 全部时间段的
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime"></param>
        /// <param name="pk">员工pk</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<emp_commission_record> GetAllDateTimeEommissionRecordModelList(DateTime startTime, DateTime endTime,int pk)
        {
            List<emp_commission_record> emp;
            using (zenraren_vip_proEntitiesConn veltaVia_Entities = new zenraren_vip_proEntitiesConn())
            {
                // Only a positive pk adds the staff filter. Zero or a negative value falls through
                // to the query over all staff.
                if (pk > 0)//pk大于0 固定搜這個人的
                {
                    // The range is exclusive of startTime and inclusive of endTime, so a record
                    // created exactly at startTime is left out while one at endTime is included.
                    emp = veltaVia_Entities.emp_commission_record
                  .Where(o => o.t_create_time.Value > startTime && o.t_create_time.Value <= endTime && o.i_staff_pk == pk).ToList();
                }
                else//否则搜所有人的
                {
                    emp = veltaVia_Entities.emp_commission_record
                    .Where(o => o.t_create_time.Value > startTime && o.t_create_time.Value <= endTime).ToList();
                }
            }

            // The list was materialised with ToList inside the using block, so it can be returned
            // after the context is disposed.
            return emp;
        }

       

    }
}

/*
 * Reads, counts and writes mem_server_record_log rows through a new zenraren_vip_proEntitiesConn
 * context opened and disposed inside each method, so no tracked entities or connection outlive a
 * call. Writes report success when SaveChanges affects at least one row. The date-window reads and
 * the count take a whole-day window that starts at midnight today and ends at 23:59:59 of the last
 * day. They also keep only rows with i_read_flag 0, and the count and the four-argument search
 * take only i_log_type 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using GarviTro;


namespace GarviTro.BLL.ReturnVisitServiceManager
{
    public class ReturnVisitServiceLog
    {
        /// <summary>
        /// Created once when the class is first used and handed out by Instance; the class holds no
        /// other state, so every call works the same on this shared object.
        /// </summary>
        private static ReturnVisitServiceLog instance = new ReturnVisitServiceLog();
        public static ReturnVisitServiceLog Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddReturnVisitService(mem_server_record_log model)
        {
            bool isResult = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                db.mem_server_record_log.Add(model);
                // SaveChanges returns the number of rows written, so one inserted row gives true.
                isResult = db.SaveChanges() > 0 ? true : false;
            }

            return isResult;
        }

        /// <summary>
        /// 修改回访服务记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateReturnVisitService(mem_server_record_log model)
        {
            if (model == null)
            {
                return false;
            }
            bool isResult = false;
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                // Attach starts tracking the detached model without loading it, and marking it
                // Modified makes SaveChanges send an update of every mapped column, keyed by the
                // model's key, with no prior read.
                db.mem_server_record_log.Attach(model);
                db.Entry<mem_server_record_log>(model).State = System.Data.Entity.EntityState.Modified;
                isResult = db.SaveChanges() > 0 ? true : false;
            }
            return isResult;
        }

        /// <summary>
        /// 根据pk删除
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteReturnVisitService(int pk)
        {
            bool isResult = false;
            mem_server_record_log RVSLog = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity; a pk with no row
                // returns false before anything is written, and the using block still disposes the
                // context.
                RVSLog = db.mem_server_record_log.FirstOrDefault(C => C.pk == pk);
                if (RVSLog == null)
                    return false;
                db.mem_server_record_log.Remove(RVSLog);
                isResult = db.SaveChanges() > 0 ? true : false;
            }
            return isResult;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetReturnVisitServiceTodaysList(int days)
        {
            int result = 0;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Only days of 2 or more widen the window; 1, 0 or a negative number all count
                // today alone.
                if (days > 1)
                {
                    DateTime startDt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                    // Example: called at 10:00 with days 3 gives a start of today at 00:00:00 and
                    // an end of three days later at 23:59:59.
                    DateTime endDt = DateTime.Now.AddDays(days);
                    endDt = new DateTime(endDt.Year, endDt.Month, endDt.Day, 23, 59, 59);

                    // The filter runs in the database, but ToList brings every matching row into
                    // memory before Count is taken.
                    result = db.mem_server_record_log.Where(S => S.t_last_server_time >= startDt && S.t_last_server_time <= endDt && S.i_log_type == 1 && S.i_read_flag == 0).ToList().Count;
                }
                else
                {
                    DateTime startDt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                    DateTime endDt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

                    result = db.mem_server_record_log.Where(S => S.t_last_server_time >= startDt && S.t_last_server_time <= endDt && S.i_log_type == 1 && S.i_read_flag == 0).ToList().Count;
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_server_record_log> GetReturnVisitServiceList(string hyNo)
        {
            List<mem_server_record_log> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // This overload fixes i_log_type at 0, while the overload below lets the caller
                // pick the type.
                list = db.mem_server_record_log.Where(s => s.v_hy_no == hyNo && s.i_log_type == 0).ToList();
            }

            return list;
        }

        /// <summary>
        /// 根据会员编号和日志类型获取列表
        /// </summary>
        /// <param name="hyNo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_server_record_log> GetReturnVisitServiceList(string hyNo, int type)
        {
            List<mem_server_record_log> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                list = db.mem_server_record_log.Where(s => s.v_hy_no == hyNo && s.i_log_type == type).ToList();
            }

            return list;
        }
        /// <summary>
        /// 根据日期和类型编码，项目编号以及会员编号或者会员姓名查询
        /// </summary>
        /// <param name="start"></param>
        /// <param name="endTime"></param>
        /// <param name="typeNo"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_server_record_log> GetReturnVisitServiceList(DateTime start, DateTime endTime, string typeNo, string code)
        {
            List<mem_server_record_log> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The four branches cover every combination of an empty or filled typeNo and code,
                // so exactly one query runs and list is never left null. A null or empty value
                // drops its filter instead of matching empty text.
                if (!string.IsNullOrEmpty(typeNo) && !string.IsNullOrEmpty(code))
                {
                    list = db.mem_server_record_log.Where(
                      S => S.i_log_type == 1
                      && S.t_last_server_time >= start
                      && S.t_last_server_time <= endTime
                      && S.v_hy_type_no == typeNo
                      && (S.v_server_item.Contains(code) || S.v_hy_no.Contains(code) || S.v_hy_name.Contains(code))
                      ).ToList();
                }
                else if (string.IsNullOrEmpty(typeNo) && !string.IsNullOrEmpty(code))
                {
                    list = db.mem_server_record_log.Where(
                      S => S.i_log_type == 1
                      && S.t_last_server_time >= start
                      && S.t_last_server_time <= endTime
                      && (S.v_server_item.Contains(code) || S.v_hy_no.Contains(code) || S.v_hy_name.Contains(code))
                      ).ToList();
                }
                else if (!string.IsNullOrEmpty(typeNo) && string.IsNullOrEmpty(code))
                {
                    list = db.mem_server_record_log.Where(
                      S => S.i_log_type == 1
                      && S.t_last_server_time >= start
                      && S.t_last_server_time <= endTime
                      && S.v_hy_type_no == typeNo
                      ).ToList();
                }
                else if (string.IsNullOrEmpty(typeNo) && string.IsNullOrEmpty(code))
                {
                    // With neither filter given, only the type and the caller's start and endTime
                    // bounds apply, and both bounds are inclusive.
                    list = db.mem_server_record_log.Where(
                      S => S.i_log_type == 1
                      && S.t_last_server_time >= start
                      && S.t_last_server_time <= endTime
                      ).ToList();
                }
            }

            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<mem_server_record_log> GetReturnVisitServiceList(int type, int days)
        {
            List<mem_server_record_log> list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // endDt starts at the current time so that startDt and the end date are taken from
                // the same reading of the clock.
                DateTime endDt = DateTime.Now;
                DateTime startDt = new DateTime(endDt.Year, endDt.Month, endDt.Day, 0, 0, 0);
                if (days > 1)
                {
                    // As in the count above, only days of 2 or more move the end forward;
                    // otherwise the window stays today only.
                    endDt = endDt.AddDays(days);
                }
                // Rebuilding endDt at 23:59:59 makes the last day count whole. For example, at
                // 15:30 with days 2, the window runs from today at 00:00:00 to two days later at
                // 23:59:59.
                endDt = new DateTime(endDt.Year, endDt.Month, endDt.Day, 23, 59, 59);

                // Unlike the count, the log type comes from the caller, and the matching rows are
                // returned instead of only being counted.
                list = db.mem_server_record_log.Where(
                    s => s.i_log_type == type 
                        && s.i_read_flag == 0 
                        && s.t_last_server_time >= startDt 
                        && s.t_last_server_time <= endDt).ToList();
            }

            return list;
        }

    }
}

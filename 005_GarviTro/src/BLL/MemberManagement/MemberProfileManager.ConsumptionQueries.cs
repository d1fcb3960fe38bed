/*
 * Reads and deletes member consumption records from the mem_consumption table. Each method opens
 * its own zenraren_vip_proEntitiesConn, disposes it in a using block and materializes results
 * before returning, so no state carries between calls and they can be made in any order. Records
 * are selected by member number (v_hy_no), by order number (v_dd_no) or by a t_create_time range.
 * One method returns the latest record per member, and another sums amounts per member for a
 * period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using GarviTro.BLL.MemberManagement;

namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        /// <summary>
        /// 获取所有会员消费信息
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public List<mem_consumption> GetGroupMemberConsumptionModelList()
        {
            List<mem_consumption> result_list = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                //为了 查出最后的消费记录(v_hy_no 分组取每组数据最后一条)
                result_list = db.mem_consumption.OrderByDescending(m => m.pk).ToList<mem_consumption>();
                // Grouping runs in memory on the list sorted by pk descending, and LINQ to Objects
                // keeps that order inside each group, so First is the highest pk per member. For
                // example, member A with pks 1, 3 and 5 yields the record with pk 5. The whole
                // table is loaded before grouping.
                result_list = result_list.GroupBy(m => m.v_hy_no).Select(m => m.First<mem_consumption>()).ToList<mem_consumption>();
            }
            return result_list;
        }
        /// <summary>
        /// 删除会员管理-消费-消费数据
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public bool delMemberConsumptionModel(string v_no)
        {
            bool result = false;
            List<mem_consumption> result_lists = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                //获取全部记录
                result_lists = db.mem_consumption.Where(m => m.v_hy_no == v_no).ToList<mem_consumption>();
                // The deleted rows are the ones loaded just above, so any record for this member
                // added after that query is not removed.
                db.BulkDelete(result_lists);
                // Reports whether anything matched, so a member with no records gives false even
                // though no exception occurs.
                result = result_lists.Count > 0;
            }
            return result;
        }

        /// <summary>
        /// 获取单个会员消费信息
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public List<mem_consumption> GetMemberConsumptionModelList(string v_no)
        {
            List<mem_consumption> result_lists = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open; no match gives an empty
                // list, not null.
                result_lists = db.mem_consumption.Where(m => m.v_hy_no == v_no).ToList<mem_consumption>();
            }
            return result_lists;
        }

        /// <summary>
        /// 获取 会员消费排名记录集合
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public List<MemberConsumptionRankModel> GetMemberConsumptionRankingsModelList(DateTime start, DateTime end)
        {
            List<MemberConsumptionRankModel> resultList = new List<MemberConsumptionRankModel>();

            MemberConsumptionRankModel model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are strict, so records stamped exactly at start or end are left out,
                // unlike the inclusive range in getYearTimeHyxfModelList.
                var where_query = db.mem_consumption.Where(m => m.t_create_time > start && m.t_create_time < end);//筛选条件

                // The key holds all five member fields, so one v_hy_no whose records differ in
                // name, card or type yields separate rows, each with its own totals.
                var group_result = where_query.GroupBy(m => new { v_hy_no = m.v_hy_no, v_hy_name = m.v_hy_name, v_card_no = m.v_card_no, v_hy_lx_no = m.v_hy_lx_no, v_hy_lx_name = m.v_hy_lx_name });//按会员卡号分组

                // Sums are computed per group in the query. No ordering is applied, so rows come
                // back in whatever order the database returns them.
                var result = group_result.Select(m => new
                {
                    v_hy_no = m.Key.v_hy_no,
                    v_hy_name = m.Key.v_hy_name,
                    v_card_no = m.Key.v_card_no,
                    v_hy_lx_no = m.Key.v_hy_lx_no,
                    v_hy_lx_name = m.Key.v_hy_lx_name,
                    XFMoney = m.Sum(m1 => m1.f_xiaofei_money.Value),//消费总额
                    XFSCMoney = m.Sum(m1 => m1.f_sc_money.Value),//免单,赠送总额
                    XFZSMoney = m.Sum(m1 => m1.f_zs_money.Value)
                });
                // ToList executes the grouped query here, inside the using block; enumerating
                // after disposal would fail.
                foreach (var item in result.ToList())
                {
                    model = new MemberConsumptionRankModel();
                    model.MemberNo = item.v_hy_no;
                    model.MemberName = item.v_hy_name;
                    model.MemberCardNo = item.v_card_no;
                    model.MemberTypeNo = item.v_hy_lx_no;
                    model.MemberTypeName = item.v_hy_lx_name;
                    model.MemberXFTotalMoney = item.XFMoney;
                    model.MemberXFSCTotalMoney = item.XFSCMoney;
                    model.MemberXFZSTotalMoney = item.XFZSMoney;
                    resultList.Add(model);
                }
            }
            return resultList;
        }

        /// <summary>
        /// 会员消费记录
        /// </summary>
        /// <returns>会员消费记录</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public List<mem_consumption> getYearTimeHyxfModelList(DateTime startTime, DateTime endTime)
        {
            List<mem_consumption> hyxfList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both bounds are inclusive, so a record created exactly at startTime or endTime
                // is returned.
                hyxfList = db.mem_consumption.Where(m => m.t_create_time >= startTime && m.t_create_time <= endTime).ToList<mem_consumption>();
            }
            return hyxfList;
        }
        /// <summary>
        /// 会员消费记录
        /// </summary>
        /// <returns>会员消费记录</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public mem_consumption getHyxfModel(string vDdNo)
        {
            // Null or empty input returns null without opening a context, the same result as a
            // number that is not found.
            if (vDdNo == null || vDdNo.Length==0)
            {
                return null;
            }
            mem_consumption hyxf = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no record has this order number. With several matches, the one
                // returned is not defined because no ordering is given.
                hyxf = db.mem_consumption.FirstOrDefault(m => m.v_dd_no == vDdNo);
            }
            return hyxf;
        }
    }  
}

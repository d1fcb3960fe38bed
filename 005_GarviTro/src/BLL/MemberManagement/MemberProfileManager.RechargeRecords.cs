/*
 * Reads and deletes a member's recharge data through Entity Framework, opening a fresh context for
 * every call and disposing it before returning. Each query is materialised with ToList inside the
 * using block, so callers get detached lists that need no open connection. The four delete methods
 * each remove every row of one recharge table that matches a member number, commit separately, and
 * report success as a boolean. Because each delete commits on its own, calling several of them for
 * one member is not a single transaction: a later failure leaves earlier removals in place.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;


namespace GarviTro.BLL.MemberManagement
{
   public partial class MemberProfileManager 
    {
        //205.充值记录查询
        public List<mem_recharge_record> GetRechargeModelList(DateTime start, DateTime end, string search)
        {
            List<mem_recharge_record> data = new List<mem_recharge_record>();
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Both time bounds are exclusive here, so a record paid exactly at start or end is
                // left out. The text test has && binding tighter than ||: a record matches when
                // any one of card number, member number or member name is non-empty and contains
                // the search text. An empty search therefore matches every record that has at
                // least one of those three fields non-empty. Only rows with operation type 9 and
                // revocation type 0 are kept.
                data = entity.mem_recharge_record.Where(r => r.t_pay_time > start && r.t_pay_time < end && (string.IsNullOrEmpty(r.v_card_no) == false && r.v_card_no.Contains(search)
                    || string.IsNullOrEmpty(r.v_hy_no) == false && r.v_hy_no.Contains(search) || string.IsNullOrEmpty(r.v_hy_name) == false && r.v_hy_name.Contains(search))
                    && r.i_operation_type == 9 && r.i_revocation_type == 0).ToList();
            }
            return data;
        }
        public bool delRechargeModelList(string no)
        {
            bool data = false;
            List<mem_recharge_record> mods = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Matches on exact equality with the member number, so a differing case or padding
                // finds nothing.
                mods = entity.mem_recharge_record.Where(m => m.v_hy_no == no).ToList();
                // No matching rows counts as success: the method returns true without calling
                // SaveChanges.
                if (mods == null || mods.Count == 0)
                {
                    data = true;
                    return data;
                }

                entity.mem_recharge_record.RemoveRange(mods);
                // Succeeds only if SaveChanges reports at least one affected row.
                data = entity.SaveChanges() > 0;
            }
            return data;
        }

        public bool delRechargePackageModelList(string no)
        {
            bool data = false;
            List<mem_recharge_package_record> mods = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Same pattern as the previous method, applied to package recharge rows: nothing
                // to delete yields true, otherwise success means at least one row was saved.
                mods = entity.mem_recharge_package_record.Where(m => m.v_hy_no == no).ToList();
                if (mods == null || mods.Count == 0)
                {
                    data = true;
                    return data;
                }

                entity.mem_recharge_package_record.RemoveRange(mods);
                data = entity.SaveChanges() > 0;
            }
            return data;
        }

        public bool delRechargeTimesModelList(string no)
        {
            bool data = false;
            List<mem_recharge_time_record> mods = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Same pattern, applied to time-based recharge rows for the member.
                mods = entity.mem_recharge_time_record.Where(m => m.v_hy_no == no).ToList();
                if (mods == null || mods.Count == 0)
                {
                    data = true;
                    return data;
                }

                entity.mem_recharge_time_record.RemoveRange(mods);
                data = entity.SaveChanges() > 0;
            }
            return data;
        }

        public bool delRechargeTimesDetillList(string no)
        {
            bool data = false;
            List<mem_recharge_time_detail_record> mods = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                // Same pattern, applied to the per-detail rows of time-based recharges for the
                // member.
                mods = entity.mem_recharge_time_detail_record.Where(m => m.v_hy_no == no).ToList();
                if (mods == null || mods.Count == 0)
                {
                    data = true;
                    return data;
                }

                entity.mem_recharge_time_detail_record.RemoveRange(mods);
                data = entity.SaveChanges() > 0;
            }
            return data;
        }
        /// <summary>
        /// 204.会员充值记录查询
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<mem_recharge_record> getTimeHyczModelList(DateTime startTime, DateTime endTime)
        {
            List<mem_recharge_record> mems = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Unlike GetRechargeModelList, both bounds are inclusive here, and no member,
                    // operation or revocation filter is applied.
                    mems = entity.mem_recharge_record.Where(m => m.t_pay_time >= startTime && m.t_pay_time <= endTime).ToList();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return mems;
        }


        /// <summary>
        /// 204.会员充值记录查询
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="hyNo"></param>
        /// <returns></returns>
        public List<mem_recharge_record> getTimeHyczModelList(DateTime startTime, DateTime endTime, string hyNo)
        {
            List<mem_recharge_record> mems = null;
            using (zenraren_vip_proEntitiesConn entity = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Uses the same inclusive bounds, narrowed to one member by exact
                    // member-number equality.
                    mems = entity.mem_recharge_record.Where(m => m.t_pay_time >= startTime && m.t_pay_time <= endTime && m.v_hy_no == hyNo).ToList();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return mems;
        }
    }
}

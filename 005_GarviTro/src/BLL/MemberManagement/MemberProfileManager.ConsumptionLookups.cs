/*
 * Looks up consumption records in the mem_consumption table through the
 * zenraren_vip_proEntitiesConn context, by v_dd_no, card number or member number. Each method
 * checks its string or list arguments first and returns null, or 0 for the numeric ones, without
 * querying when they are null or empty. Every method opens its own context and disposes of it
 * before returning, so no state is shared between calls and no call order is needed. The methods
 * differ mainly in which rows they filter on, such as positive versus non-positive f_total_money.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GarviTro.BLL.MemberManagement;

namespace GarviTro.BLL.MemberManagement
{
	public partial class MemberProfileManager
	{
		public List<mem_consumption> getHyxfList(List<string> vDdNo)
		{
			if (vDdNo == null || vDdNo.Count == 0)
			{
				return null;
			}
			List<mem_consumption> results = null;
			using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
			{
				// Contains on the list becomes a set-membership filter, so the result holds every
				// row whose v_dd_no is in vDdNo. ToList runs inside the using block because a
				// deferred query could not run after the context is disposed.
				results = conn.mem_consumption.Where(m => vDdNo.Contains(m.v_dd_no)).ToList();
			}
			return results;
		}

		public mem_consumption getHyxfModel(string vDdNo, string hyCardNo)
		{
			if (string.IsNullOrEmpty(vDdNo) || string.IsNullOrEmpty(hyCardNo))
			{
				return null;
			}
			mem_consumption result = null;
			using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
			{
				// Only rows with a positive f_total_money match, so a zero or negative row for the
				// same order and card returns null here.
				result = conn.mem_consumption.FirstOrDefault(m => m.v_dd_no == vDdNo && m.v_card_no == hyCardNo && m.f_total_money > 0);
			}
			return result;
		}

        public mem_consumption getHyxfModelNoMoney(string vDdNo, string hyCardNo)
        {
            if (string.IsNullOrEmpty(vDdNo) || string.IsNullOrEmpty(hyCardNo))
            {
                return null;
            }
            mem_consumption result = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // This is the complement of getHyxfModel: it matches only rows whose f_total_money
                // is zero or below.
                result = conn.mem_consumption.FirstOrDefault(m => m.v_dd_no == vDdNo && m.v_card_no == hyCardNo && m.f_total_money <= 0);
            }
            return result;
        }

		public mem_consumption GetConsumptionModel(string vDdNo, string hyNo)
		{
			if (string.IsNullOrEmpty(vDdNo) || string.IsNullOrEmpty(hyNo))
			{
				return null;
			}
			mem_consumption result = null;
			using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
			{
				// Matches on member number instead of card number and applies no money filter.
				result = conn.mem_consumption.FirstOrDefault(m => m.v_dd_no == vDdNo && m.v_hy_no==hyNo);
			}
			return result;
		}

		public List<mem_consumption> getHyxfModelList(string vDdNo)
		{
			if (string.IsNullOrEmpty(vDdNo))
			{
				return null;
			}
			List<mem_consumption> results = null;
			using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
			{
				results = conn.mem_consumption.Where(m => m.v_dd_no == vDdNo && m.f_total_money > 0).ToList();
			}
			return results;
		}

		public mem_consumption getLastHyxfModelForMember(string strMemberNo)
		{
			if (strMemberNo == null || strMemberNo.Length == 0)
			{
				return null;
			}
			mem_consumption result = null;

			using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
			{
				// Takes the row with the highest pk for the member, or null if the member has
				// none.
				result = conn.mem_consumption.Where(m => m.v_hy_no == strMemberNo).OrderByDescending(m => m.pk).FirstOrDefault();
			}
			return result;
		}

		public decimal getSumDateTimeHyxfModelForMember(string strMemberNo, DateTime startTime, DateTime endTime)
		{
			decimal result = 0.00m;
			if (strMemberNo == null || strMemberNo.Length == 0)
			{
				return result;
			}
			using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
			{
				// The range includes startTime and excludes endTime, so adjacent ranges do not
				// count the same row twice.
				result = Convert.ToDecimal(conn.mem_consumption.Where(m => m.v_hy_no == strMemberNo && m.t_create_time >= startTime && m.t_create_time < endTime).Sum(m=>m.f_total_money));
			}
			return result;
		}

		/// <summary>
		/// 获取会员当前日期老虎机刷卡次数
		/// </summary>
		/// <param name="vCardNo">会员卡号</param>
		/// <param name="currentDate">当前时间</param>
		public int getSlotCardCountsOfCurrentDay(string vCardNo, DateTime currentDate)
		{
			if (vCardNo == null || vCardNo.Length == 0)
			{
				return 0;
			}
			DateTime start = Convert.ToDateTime(currentDate.ToString("yyyy-MM-dd 00:00:00"));//获取当前时间的凌晨
			DateTime end = Convert.ToDateTime(currentDate.ToString("yyyy-MM-dd 23:59:59"));//获取当前日期的最后一秒
			int results = 0;
			using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
			{
				// Both bounds are strict, so a row stamped at exactly 00:00:00, or after 23:59:59,
				// is not counted.
				results = conn.mem_consumption.Where(m => m.t_create_time.Value > start && m.t_create_time.Value < end && m.v_card_no == vCardNo).Count();
			}
			return results;
		}
	}
}

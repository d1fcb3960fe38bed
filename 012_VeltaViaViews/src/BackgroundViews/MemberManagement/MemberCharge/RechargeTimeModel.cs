/*
 * Carries one recharge record as plain data: member card, name and type, payment name, money,
 * operator, time, remark, an integer amount, a flag, and two lists of item models.
 */
using System;
using System.Collections.Generic;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    public class RechargeTimeModel
    {
        public string MemCardNo { get; set; }
        public string MemName { get; set; }
        public string MemTypeName { get; set; }
        public string PayName { get; set; }
        public decimal Money { get; set; }
        public string Operator { get; set; }
        public DateTime DateTime { get; set; }
        public string Remark { get; set; }
        public int Amount { get; set; }
        /// <summary>
        /// Both lists are public fields, not properties, and hold the same item type.
        /// </summary>
        public List<ElmeVia.Models.Model.RechargeTimeItemModel> RechargeTimeItemModelList;
        public List<ElmeVia.Models.Model.RechargeTimeItemModel> MemRemainingModelList;
        public bool IsPatchwork { get; set; }
        public RechargeTimeModel()
        {
            // Both lists start empty rather than null, so callers can add items at once; assigning
            // null to either later removes that guarantee.
            RechargeTimeItemModelList = new List<ElmeVia.Models.Model.RechargeTimeItemModel>();
            MemRemainingModelList = new List<ElmeVia.Models.Model.RechargeTimeItemModel>();
        }
    }
}

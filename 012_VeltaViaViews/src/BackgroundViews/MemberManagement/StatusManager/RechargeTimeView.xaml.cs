/*
 * Holds one recharge record, with member, payment and operator details, the amount, a timestamp
 * and a remark, and carries a list of item models for that record.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using QuaviNex;
using ElmeVia.Models.Model;
using System.Runtime.Remoting.Messaging;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    public class RechargeTimeModel
    {
        #region property
        public string MemCardNo { get; set; }
        public string MemName { get; set; }
        public string MemTypeName { get; set; }
        public string PayName { get; set; }
        /// <summary>
        /// Decimal keeps the amount as an exact base-10 value.
        /// </summary>
        public decimal Money { get; set; }
        public string Operator { get; set; }
        public DateTime DateTime { get; set; }
        public string Remark { get; set; }
        #endregion

        /// <summary>
        /// This is a field rather than a property, and it starts as an empty list so items can be
        /// added without a null check.
        /// </summary>
        public List<RechargeTimeItemModel> RechargeTimeItemModelList = new List<RechargeTimeItemModel>();
    }
}

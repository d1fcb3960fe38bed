using System;
using System.Collections.Generic;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// 会员卡充次/充时 主信息模型
    /// </summary>
    public class RechargeTimeModel
    {
        /// <summary>
        /// 会员号
        /// </summary>
        public string MemCardNo { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string MemName { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public string MemTypeName { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string PayName { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 次卡/时卡充次/充时时，充值入账单明细列表
        /// </summary>
        public List<RechargeTimeItemModel> RechargeTimeItemModelList;

        /// <summary>
        /// 次卡/时卡打印充次/充时单时，该卡剩余次数/时长明细列表
        /// </summary>
        public List<RechargeTimeItemModel> MemRemainingModelList;

        /// <summary>
        /// 充次/充时总数量
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// 补打印
        /// </summary>
        public bool IsPatchwork { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so printing code can iterate them without null
        /// checks.
        /// </summary>
        public RechargeTimeModel()
        {
            RechargeTimeItemModelList = new List<RechargeTimeItemModel>();
            // These are public fields, so a caller can still assign null to either list after
            // construction.
            MemRemainingModelList=new List<RechargeTimeItemModel>();
        }
    }
}

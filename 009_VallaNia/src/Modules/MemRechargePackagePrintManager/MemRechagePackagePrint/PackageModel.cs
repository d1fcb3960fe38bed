using System;
using System.Collections.Generic;

namespace VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint
{
    /// <summary>
    /// 充值套餐打印模型
    /// </summary>
    public class PackageModel
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string MemCardNo { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string MemName { get; set; }
        /// <summary>
        /// 卡类型
        /// </summary>
        public string MemTypeName { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PayName { get; set; }
        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal Money { get; set; }
        /// <summary>
        /// 操作人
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
        /// 是否是续费卡
        /// </summary>
        public bool IsPatchwork { get; set; }

        /// <summary>
        /// 操作项目列表
        /// </summary>
        public List<PackageItemModel> RechargeTimeItemModelList { get; set; }
    }

    /// <summary>
    /// 套餐列表
    /// </summary>
    public class PackageItemModel
    {
        /// <summary>
        /// 套餐名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 套餐次数
        /// </summary>
        public int ItemTime { get; set; }
        /// <summary>
        /// 套餐使用次数
        /// </summary>
        public int ItemTotalTime { get; set; }
        /// <summary>
        /// 子套餐列表
        /// </summary>
        public List<PackageDetailsItemModel> PackageDetailsItemModelList { get; set; }
    }
    /// <summary>
    /// 子套餐列表
    /// </summary>
    public class PackageDetailsItemModel
    {
        /// <summary>
        /// 子套餐名称
        /// </summary>
        public string ItemDetailsName { get; set; }
        /// <summary>
        /// 子套餐次数
        /// </summary>
        public int ItemDetailsTime { get; set; }
        /// <summary>
        /// 子套餐使用次数
        /// </summary>
        public int ItemDetailsTotalTime { get; set; }
    }
}

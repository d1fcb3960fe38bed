using System;
using System.Collections.Generic;

namespace GarviTro.BLL.EmployeeManagement
{
    /// <summary>
    /// Groups one shift's report lines by kind, with totals kept apart from the lists; the totals
    /// are set by the caller and are never computed from the lists here.
    /// </summary>
    public class ShiftGoodsData
    {
        /// <summary>
        /// 服务项目信息
        /// </summary>
        public List<ShiftGoodAndServerModel> ServiceGoodList;
        /// <summary>
        /// 商品列表信息
        /// </summary>
        public List<ShiftGoodAndServerModel> CommodityGoodList;

        /// <summary>
        /// 套票列表信息
        /// </summary>
        public List<ShiftGoodAndServerModel> PackageGoodList;
        /// <summary>
        /// 扣次列表信息
        /// </summary>
        public List<ShiftGoodAndServerModel> DeductionTimesGoodList;

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal totalNum { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal totalMoney { get; set; }
        /// <summary>
        /// 总时间数量
        /// </summary>
        public decimal totalTimeNum { get; set; }
        /// <summary>
        /// 总时间金额
        /// </summary>
        public decimal totalTimeMoney { get; set; }

        /// <summary>
        /// All four lists start empty rather than null, so code that reads them can add or loop
        /// without a null check.
        /// </summary>
        public ShiftGoodsData()
        {
            ServiceGoodList = new List<ShiftGoodAndServerModel>();
            CommodityGoodList = new List<ShiftGoodAndServerModel>();
            PackageGoodList = new List<ShiftGoodAndServerModel>();
            DeductionTimesGoodList = new List<ShiftGoodAndServerModel>();
        }
    }
    /// <summary>
    /// 商品/扣次列表模型
    /// </summary>
    public class ShiftGoodAndServerModel
    {
        /// <summary>
        /// 订单扣次服务信息
        /// </summary>
        public ShiftItemModel CommodityShiftGood { get; set; }

        /// <summary>
        /// 订单服务项目信息
        /// </summary>
        public List<ShiftItemModel> ServiceGoodList { get; set; }
    }

    /// <summary>
    /// One returned-goods row. Quantity and Money are totals for that bill and good, and
    /// StrGoodType holds the type as display text, not as a code.
    /// </summary>
    public class ShiftReturnGoodModel
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public string GoodNo { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string GoodName { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public string StrGoodType { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 日期时间
        /// </summary>
        public DateTime Time { get; set; }
    }
}

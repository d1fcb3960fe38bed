using GarviTro;
using System;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// 统计流水 查询页面 数据模型
    /// </summary>
    public class ReceptionSearchModel
    {
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartTime;
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public DateTime EndTime;
        /// <summary>
        /// 账单号
        /// </summary>
        public string OrderNo;
        /// <summary>
        /// 商品编码
        /// </summary>
        public string ItemBarcode;
        /// <summary>
        /// 商品名称
        /// </summary>
        public string ItemName;
        /// <summary>
        /// 查询业务类型
        /// </summary>
        public int SearchType;
        /// <summary>
        /// 下单单号
        /// </summary>
        public string PlaceOrderNo;
        /// <summary>
        /// 手牌号
        /// </summary>
        public string HandOrderNo;
        /// <summary>
        /// 业务类型
        /// </summary>
        public int SellType;
        /// <summary>
        /// Display text kept alongside the numeric SellType; nothing here keeps the two in step, so
        /// whoever sets one must set the other.
        /// </summary>
        public string SellTypeText;
        /// <summary>
        /// 结算类型
        /// </summary>
        public int SellStyle;
        /// <summary>
        /// 商品类型
        /// </summary>
        public string ItemStyle;
        /// <summary>
        /// 商品类型
        /// </summary>
        public base_goods_type ItemType;
        /// <summary>
        /// 支付方式 
        /// </summary>
        public base_cashier_way PayMent;
        /// <summary>
        /// 操作人
        /// </summary>
        public base_user_account OperateUser;
        /// <summary>
        /// 销售员
        /// </summary>
        public emp_staff_info EmpleeData;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark;
        /// <summary>
        /// Plain fields, not properties, so the screen cannot bind to them or observe changes;
        /// values are read when a query runs.
        /// </summary>
        public string MemNo;

        /// <summary>
        /// Distinct from HandOrderNo by case only; both are separate fields and either may be
        /// filled independently.
        /// </summary>
        public string handNo;
    }
}

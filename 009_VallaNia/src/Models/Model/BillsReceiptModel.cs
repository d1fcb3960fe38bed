using System;
using System.Collections.Generic;
using GarviTro;

namespace VallaNia.Models.Model
{
    #region 账单小票模型
    /// <summary>
    /// 账单小票模型
    /// </summary>
    public class BillsReceiptModel 
    {
        #region 订单
        /// <summary>
        /// 订单
        /// </summary>
        public bill_order_data BillOrder { get; set; }
        #endregion

        #region 客户消费项目时间
        /// <summary>
        /// 客户消费项目时间
        /// </summary>
        public List<RechargeTimeItemModel> MemRemainingModelList;
        #endregion

        #region 共享服务账单
        /// <summary>
        /// 共享服务账单
        /// </summary>
        public List<BillsGoodAndServerReceiptModel> BillsGoodAndServerReceiptModel;
        #endregion

        #region 订单消费时间
        /// <summary>
        /// 订单消费时间
        /// </summary>
        public DateTime OrderItemTime { get; set; }
        #endregion

        #region 商品项目
        /// <summary>
        /// 商品项目
        /// </summary>
        public List<BillsReceiptItemModel> BillGoodsOrderItems { get; set; }
        #endregion

        #region 服务项目
        /// <summary>
        /// 服务项目
        /// </summary>
        public List<BillsReceiptItemModel> BillServerOrderItems { get; set; }
        #endregion

        #region 套餐项目
        /// <summary>
        /// 套餐项目
        /// </summary>
        public List<BillsReceiptItemModel> BillPackageOrderItems { get; set; }
        #endregion

        #region 订单付款详情
        /// <summary>
        /// 订单付款详情
        /// </summary>
        public List<bill_payment> BillPayments { get; set; }
        #endregion

        #region 客户资料
        /// <summary>
        /// 客户资料
        /// </summary>
        public mem_data MemDataInfo { get; set; }
        #endregion

        //结算明细
        #region 结算明细
        /// <summary>
        /// 结算明细
        /// </summary>
        public bill_checkout_info BillCheckOutInfo { get; set; }
        #endregion

        #region 消费时间明细
        /// <summary>
        /// 消费时间明细
        /// </summary>
        public bill_order_data_jfzd BillOrderDataInfo { get; set; }
        #endregion

        #region 单位客户信息
        /// <summary>
        /// 单位客户信息
        /// </summary>
        public sys_comp_info ComplanyInfo { get; set; }
        #endregion

        #region 客户消费总表
        /// <summary>
        /// 客户消费总表
        /// </summary>
        public mem_consumption MemConsumption { get; set; }
        #endregion

        #region 商品总金额
        /// <summary>
        /// 商品总金额
        /// </summary>
        public decimal GoodsMoney { get; set; }
        #endregion

        #region 商品总数量
        /// <summary>
        /// 商品总数量
        /// </summary>
        public decimal GoodsNumber { get; set; }
        #endregion

        #region 服务总金额
        /// <summary>
        /// 服务总金额
        /// </summary>
        public decimal ServerMoney { get; set; }
        #endregion

        #region 服务总数量
        /// <summary>
        /// 服务总数量
        /// </summary>
        public decimal ServerNumber { get; set; }
        #endregion

        #region 套餐总金额
        /// <summary>
        /// 套餐总金额
        /// </summary>
        public decimal PackageMoney { get; set; }
        #endregion

        #region 套餐总数量
        /// <summary>
        /// 套餐总数量
        /// </summary>
        public decimal PackageNumber { get; set; }
        #endregion

        #region 总金额
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalMoney { get; set; }
        #endregion

        #region 欠账/结算方式标记
        /// <summary>
        /// 欠账/结算方式标记
        /// </summary>
        public bool CheckoutTypeNowPayment;
        #endregion

        #region 打印条码
        /// <summary>
        /// 打印条码
        /// </summary>
        public mem_protocol_bill ProtocolModel { get; set; }
        #endregion

        #region 商品类型NO
        /// <summary>
        /// 商品类型NO
        /// </summary>
        public string goodTypeNo;
        #endregion

        #region 区次支付金额
        /// <summary>
        /// 区次支付金额
        /// </summary>
        public decimal qczlMoney { get; set; }
        #endregion

        #region 消费金额
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal XiaoFeiMoney { get; set; }
        #endregion

        #region 房位金额
        /// <summary>
        /// 房位金额
        /// </summary>
        public decimal RoomMoney { get; set; }
        #endregion

        #region 服务费
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal FWMoney { get; set; }
        #endregion

        #region 客户消费积分数量
        /// <summary>
        /// 客户消费积分数量
        /// </summary>
        public int totalJfsc { get; set; }
        #endregion

        #region 账单小票模型
        /// <summary>
        /// 账单小票模型
        /// </summary>
        public BillsReceiptModel()
        {
            // A new receipt always starts with CheckoutTypeNowPayment set to false, which is also
            // the default value C# gives a bool field. Code that builds the receipt must set it to
            // true on its own when that settlement mode applies. This constructor initialises
            // nothing else. Every List member (MemRemainingModelList,
            // BillsGoodAndServerReceiptModel and the goods, service, package and payment lists)
            // and every entity reference (BillOrder, MemDataInfo, BillCheckOutInfo, ComplanyInfo,
            // MemConsumption, ProtocolModel and the others) stays null until a caller assigns it.
            // Anything that reads a freshly built instance therefore has to allow for null
            // collections as well as empty ones. The decimal totals start at 0, totalJfsc starts
            // at 0, and OrderItemTime starts at DateTime.MinValue. A zero total on a new instance
            // cannot be told apart from a real zero amount.
            CheckoutTypeNowPayment = false;
        }
        #endregion
    }
    #endregion


    #region 共享服务账单模型
    /// <summary>
    /// 共享服务账单模型
    /// </summary>
    public class BillsGoodAndServerReceiptModel
    {
        #region 手牌
        /// <summary>
        /// 手牌
        /// </summary>
        public string handNo { get; set; }
        #endregion

        #region 商品项目
        /// <summary>
        /// 商品项目
        /// </summary>
        public List<BillsReceiptItemModel> BillGoodsOrderItems { get; set; }
        #endregion

        #region 服务项目
        /// <summary>
        /// 服务项目
        /// </summary>
        public List<BillsReceiptItemModel> BillServerOrderItems { get; set; }
        #endregion

        #region 套餐项目
        /// <summary>
        /// 套餐项目
        /// </summary>
        public List<BillsReceiptItemModel> BillPackageOrderItems { get; set; }
        #endregion

        #region 套餐总金额
        /// <summary>
        /// 套餐总金额
        /// </summary>
        public decimal PackageMoeny { get; set; }
        #endregion

        #region 套餐总数量
        /// <summary>
        /// 套餐总数量
        /// </summary>
        public decimal PackageNumber { get; set; }
        #endregion

        #region 商品总金额
        /// <summary>
        /// 商品总金额
        /// </summary>
        public decimal GoodsMoney { get; set; }
        #endregion

        #region 商品总数量
        /// <summary>
        /// 商品总数量
        /// </summary>
        public decimal GoodsNumber { get; set; }
        #endregion

        #region 服务总金额
        /// <summary>
        /// 服务总金额
        /// </summary>
        public decimal ServerMoney { get; set; }
        #endregion

        #region 服务总数量
        /// <summary>
        /// 服务总数量
        /// </summary>
        public decimal ServerNumber { get; set; }
        #endregion

        #region 总金额
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalMoney { get; set; }
        #endregion

        #region 商品可见性
        /// <summary>
        /// 商品可见性
        /// </summary>
        public System.Windows.Visibility GoodVisible { get; set; }
        #endregion

        #region 服务可见性
        /// <summary>
        /// 服务可见性
        /// </summary>
        public System.Windows.Visibility ServeVisble { get; set; }
        #endregion

        #region 套餐可见性
        /// <summary>
        /// 套餐可见性
        /// </summary>
        public System.Windows.Visibility PackageVisble { get; set; }
        #endregion

        #region 共享服务账单模型
        /// <summary>
        /// 共享服务账单模型
        /// </summary>
        public BillsGoodAndServerReceiptModel()
        {
        }
        #endregion
    }
    #endregion
}

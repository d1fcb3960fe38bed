/*
 * Holds the data for printing one bill receipt, with no logic of its own: callers fill in every
 * value. BillsReceiptModel gathers company details, the order, the checkout and payment records,
 * member data, and separate lists of consumed goods, services and packages, each with its own
 * money and count totals. For a receipt that covers several orders, BillsGoodAndServerReceiptModel
 * repeats those per-category lists and totals for each hand-card number, and the main model keeps
 * a list of them.
 */
using System.Collections.Generic;

using GarviTro;

namespace ElmeVia.Models.Model
{
    // 账单小票数据结构文件
    public class BillsReceiptModel
    {
        #region 构造和属性
        /// <summary>
        /// The constructor sets nothing, so every list and record property stays null until
        /// assigned, and readers must null-check before iterating.
        /// </summary>
        public BillsReceiptModel()
        {
        }
        // 企业基本信息
        public sys_comp_info ComplanyInfo { get; set; }
        // 账单顾客消费信息主对象
        public bill_order_data BillOrder { get; set; }
        // 账单消费过的商品列表
        public List<BillsReceiptItemModel> BillGoodsOrderItems { get; set; }
        // 账单消费过的服务列表
        public List<BillsReceiptItemModel> BillServerOrderItems { get; set; }
        // 账单消费过的项目列表
        public List<BillsReceiptItemModel> BillPackageOrderItems { get; set; }
        // 账单顾客的消费统计信息
        public mem_consumption MemConsumption { get; set; }
        // 账单结算信息
        public bill_checkout_info BillCheckOutInfo { get; set; }
        // 账单关联的账单
        public bill_order_data_jfzd BillOrderDataInfo { get; set; }
        // 账单付款信息列表
        public List<bill_payment> BillPayments { get; set; }
        // 账单关联会员信息
        public mem_data MemDataInfo { get; set; }
        // 商品金额
        public decimal GoodsMoney { get; set; } = 0.00M;
        // 商品总数
        public decimal GoodsNumber { get; set; } = 0.00M;
        // 服务金额
        public decimal ServerMoney { get; set; } = 0.00M;
        // 服务总数
        public decimal ServerNumber { get; set; } = 0.00M;
        // 项目金额
        public decimal PackageMoney { get; set; } = 0.00M;
        // 项目总数
        public decimal PackageNumber { get; set; } = 0.00M;
        // 消费总金额 通知外部传入过来的值
        public decimal TotalMoney { get; set; } = 0.00M;
        // 协议条款模型
        public mem_protocol_bill ProtocolModel { get; set; }
        #endregion 构造和属性

        #region 付款方式的求和
        /// <summary>
        /// The payment-method sums start at zero and are never computed here, so a receipt shows
        /// zero for any sum the caller did not assign.
        /// </summary>
        public decimal qczlMoney { get; set; } = 0.00M;
        public decimal XiaoFeiMoney { get; set; } = 0.00M;
        public decimal RoomMoney { get; set; } = 0.00M;
        public decimal FWMoney { get; set; } = 0.00M;
        /// <summary>
        /// Unlike the decimal sums, this total is an int, so it can only carry whole numbers.
        /// </summary>
        public int totalJfsc { get; set; } = 0;
        #endregion

        // 账单记录里面剩余的时间明细列表
        public List<RechargeTimeItemModel> MemRemainingModelList;
        // 一票多单
        public List<BillsGoodAndServerReceiptModel> BillsGoodAndServerReceiptModel;
        /// <summary>
        /// These four members are public fields rather than properties, so tools that discover
        /// members through properties, such as WPF data binding, will not see them.
        /// </summary>
        public bool CheckoutTypeNowPayment = false;
        //单独类型
        public string goodTypeNo = "";
    }

    /// <summary>
    /// Bindings and callers must use the property names exactly as spelled here, including
    /// PackageMoeny and ServeVisble.
    /// </summary>
    public class BillsGoodAndServerReceiptModel
    {
        /// <summary>
        /// All three Visibility properties start as Collapsed, so each section stays hidden until
        /// the caller sets it to Visible.
        /// </summary>
        public BillsGoodAndServerReceiptModel()
        {
        }
        //手牌号
        public string handNo { get; set; }
        // 账单消费过的商品列表
        public List<BillsReceiptItemModel> BillGoodsOrderItems { get; set; }
        // 账单消费过的服务列表
        public List<BillsReceiptItemModel> BillServerOrderItems { get; set; }
        // 账单消费过的项目列表
        public List<BillsReceiptItemModel> BillPackageOrderItems { get; set; }
        // 项目金额
        public decimal PackageMoeny { get; set; } = 0.00M;
        // 项目总数
        public decimal PackageNumber { get; set; } = 0.00M;
        // 商品金额
        public decimal GoodsMoney { get; set; } = 0.00M;
        // 商品总数
        public decimal GoodsNumber { get; set; } = 0.00M;
        // 服务金额
        public decimal ServerMoney { get; set; } = 0.00M;
        // 服务总数
        public decimal ServerNumber { get; set; } = 0.00M;
        // 消费总计
        public decimal TotalMoney { get; set; }
        //商品的Visible
        public System.Windows.Visibility GoodVisible { get; set; } = System.Windows.Visibility.Collapsed;
        //服务的Visible
        public System.Windows.Visibility ServeVisble { get; set; } = System.Windows.Visibility.Collapsed;
        //项目的Visible
        public System.Windows.Visibility PackageVisble { get; set; } = System.Windows.Visibility.Collapsed;
    }
}

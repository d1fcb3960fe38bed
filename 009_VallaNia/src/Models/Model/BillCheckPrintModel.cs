/*
 * Holds the values a bill checkout receipt prints, as plain settable members with no logic of
 * their own: order and room header text, item lists for goods, services and packages each paired
 * with a money and a count total, charge subtotals, payment lines and settlement amounts, member,
 * coupon and credit details, shop header text and font sizes. It performs no calculation, so
 * whatever fills it must keep each total consistent with its list. The WPF Visibility properties
 * let a bound layout hide a section.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GarviTro;

namespace VallaNia.Models.Model
{
    public class BillCheckPrintModel
    {
        public bill_order_data BillOrder { get; set; }

        public string ddno { get; set; }
        public string RoomName { get; set; }
        public string GroupNo { get; set; }
        public string HandNo { get; set; }
        public string HandName { get; set; }
        public string OperatorName { get; set; }
        public string CashierName { get; set; }
        /// <summary>
        /// Times are kept as strings, so they appear exactly as the filler formatted them; nothing
        /// here parses or validates them.
        /// </summary>
        public string OpenTime { get; set; }
        public string PrintTime { get; set; }
        public string BillingTime { get; set; }
        public string Remark { get; set; }

        //物品相关
        public List<BillItemInfoModel> BillGoodsInfoList { get; set; }
        /// <summary>
        /// Decimal keeps currency free of binary rounding, and the count is Decimal too, so it can
        /// hold fractional quantities.
        /// </summary>
        public Decimal GoodsMoney { get; set; }
        public Decimal GoodsNumber { get; set; }
        //服务相关
        public List<BillItemInfoModel> BillServesInfoList { get; set; }
        public Decimal ServerMoney { get; set; }
        public Decimal ServerNumber { get; set; }

        //礼包相关
        public List<BillItemInfoModel> BillPackageInfoList { get; set; }
        public Decimal PackageMoney { get; set; }
        public Decimal PackageNumber { get; set; }

        public Decimal TotalMoney { get; set; }
        /// <summary>
        /// Visibility comes from System.Windows; Collapsed frees the section's space while Hidden
        /// keeps it, and an unset value is Visible because that is the enum's zero value.
        /// </summary>
        public Visibility GoodVisible { get; set; }
        public Visibility ServeVisble { get; set; } 
        public Visibility PackageVisble { get; set; }


        //消费总计
        public Decimal XiaoFeiTotalMoney { get; set; }
        //房台
        public Decimal RoomTotalMoney { get; set; }
        public Decimal GDRoomTotalMoney { get; set; }
        //服务
        public Decimal ServerTotalMoney { get; set; }
        //旁路
        public Decimal PLTotalMoney { get; set; }
        //其他
        public Decimal QCTotalMoeny { get; set; }
        public Decimal DxcTotalMoeny { get; set; }

        //结账相关



        public List<BillPayMentInfoModel> BillPayMentInfoList { get; set; }
        //应收金额
        public Decimal YinShouTotalMoney { get; set; }
        //优惠金额
        public Decimal YouHuiTotalMoney { get; set; }
        //实收金额
        public Decimal ShiShouTotalMoney { get; set; }
        //抹零金额
        public Decimal MoLinTotalMoney { get; set; }
        //找零金额
        public Decimal ZhaoLinTotalMoney { get; set; }

        public List<bill_payment> BillPayments { get; set; }
        /// <summary>
        /// A public field rather than a property; the constructor sets it to false, which is also
        /// its default value.
        /// </summary>
        public bool CheckoutTypeNowPayment;
        public bill_checkout_info BillCheckOutInfo { get; set; }

        public bill_order_data_jfzd BillOrderDataInfo { get; set; }
        //总计
        public Decimal BillTotalMoney { get; set; }

        public BillMemInfoModel BillMemInfo { get; set; }

        public List<BillRemainTimesInfoModel> BillRemainTimesInfoList { get; set; }

        public List<BillRemainTimesInfoModel> BillCoupsonAmountInfoList { get; set; }

        public BuyerBuyingCreditInfoModel BuyerBuyingCreditInfo { get; set; }

        public string ShopName { get; set; }
        public string ShopTelphone { get; set; }
        public string ShopAddress { get; set; }

        public Visibility ShowGateRemake { get; set; }
        public List<string> orderDDs { get; set; }

        public string ShopWelcome { get; set; }

        public List<BillLadderPlayer> BillLadderPlayerList { get; set; }

        public List<BillHandItemInfoModel> BillHandItemInfoList { get; set; }
        
        /// <summary>
        /// Sizes are stored as text, and nothing here checks that they hold valid numbers.
        /// </summary>
        public string defaultInfoSize { get; set; }
        public string printBaseSize { get; set; }
        public string printOrderInfoSize { get; set; }
        public string printMemInfoSize { get; set; }
        public string printTitleSize { get; set; }

        public BillCheckPrintModel()
        {
            CheckoutTypeNowPayment = false;
        }
    }
}

/*
 * Holds the values for one checkout receipt as plain settable members with no logic of their own:
 * order and shop header text, item lists with money and count subtotals, payment, member and
 * credit details, several totals, section visibilities and print size strings. Callers fill the
 * members after construction. Nothing here computes, checks or links one total to another, so any
 * agreement between a list and its subtotals depends on the code that sets them.
 */
#define TRACE
#pragma warning disable 1591

namespace ElmeVia.Models.Model
{
    using System.Collections.Generic;
    using System.Windows;
    using GarviTro;

    /// <summary>
    ///     结账小票打印模型
    /// </summary>
    public class BillCheckPrintModel
    {
        #region Fields

        /// <summary>
        /// This is a public field rather than a property, so it defaults to false and, unlike the
        /// members below, cannot be reached by WPF data binding, which binds only to properties.
        /// </summary>
        public bool CheckoutTypeNowPayment;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The constructor assigns nothing, so every list and string member starts null and every
        /// decimal starts at zero until the caller sets it.
        /// </summary>
        public BillCheckPrintModel()
        {
        }

        #endregion Constructors

        #region Properties

        public bill_order_data BillOrder { get; set; }

        public string ddno { get; set; }

        public string RoomName { get; set; }

        public string GroupNo { get; set; }

        public string HandNo { get; set; }

        public string HandName { get; set; }

        public string OperatorName { get; set; }

        public string CashierName { get; set; }

        public string OpenTime { get; set; }

        public string PrintTime { get; set; }

        public string BillingTime { get; set; }

        public string ConsumptionTime { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// The goods, serve and package sections each pair a list with a money subtotal and a
        /// number subtotal. These subtotals are stored values and are not worked out from the list.
        /// </summary>
        public List<BillItemInfoModel> BillGoodsInfoList { get; set; }

        public decimal GoodsMoney { get; set; }

        public decimal GoodsNumber { get; set; }

        public List<BillItemInfoModel> BillServesInfoList { get; set; }

        public decimal ServerMoney { get; set; }

        public decimal ServerNumber { get; set; }

        public List<BillItemInfoModel> BillPackageInfoList { get; set; }

        public decimal PackageMoney { get; set; }

        public decimal PackageNumber { get; set; }

        public decimal TotalMoney { get; set; }

        /// <summary>
        /// A Visibility defaults to Visible, its zero value, so each of these sections shows unless
        /// the caller sets it to Collapsed or Hidden.
        /// </summary>
        public Visibility GoodVisible { get; set; }

        public Visibility ServeVisble { get; set; }

        public Visibility PackageVisble { get; set; }

        public decimal XiaoFeiTotalMoney { get; set; }

        public decimal RoomTotalMoney { get; set; }

        public decimal ServerTotalMoney { get; set; }

        public decimal GDRoomTotalMoney { get; set; }

        public decimal PLTotalMoney { get; set; }

        public decimal QCTotalMoeny { get; set; }

        public decimal DxcTotalMoeny { get; set; }

        public List<BillPayMentInfoModel> BillPayMentInfoList { get; set; }

        public List<bill_payment> BillPayments { get; set; }

        public bill_checkout_info BillCheckOutInfo { get; set; }

        public bill_order_data_jfzd BillOrderDataInfo { get; set; }

        public decimal BillTotalMoney { get; set; }

        public decimal YinShouTotalMoney { get; set; }

        public decimal YouHuiTotalMoney { get; set; }

        public decimal ShiShouTotalMoney { get; set; }

        public decimal MoLinTotalMoney { get; set; }

        public decimal ZhaoLinTotalMoney { get; set; }

        public BillMemInfoModel BillMemInfo { get; set; }

        public List<BillRemainTimesInfoModel> BillRemainTimesInfoList { get; set; }

        /// <summary>
        /// This list uses the same item type as BillRemainTimesInfoList.
        /// </summary>
        public List<BillRemainTimesInfoModel> BillCoupsonAmountInfoList { get; set; }

        public BuyerBuyingCreditInfoModel BuyerBuyingCreditInfo { get; set; }

        public string ShopName { get; set; }

        public string ShopTelphone { get; set; }

        public string ShopAddress { get; set; }

        public Visibility ShowGateRemake { get; set; }

        public string ShopWelcome { get; set; }

        public List<BillLadderPlayer> BillLadderPlayerList { get; set; }

        public List<BillHandItemInfoModel> BillHandItemInfoList { get; set; }

        /// <summary>
        /// These sizes are held as strings, so nothing here checks that they parse as numbers.
        /// </summary>
        public string defaultInfoSize { get; set; }

        public string printBaseSize { get; set; }

        public string printOrderInfoSize { get; set; }

        public string printMemInfoSize { get; set; }

        public string printTitleSize { get; set; }

        public List<string> orderDDs { get; set; }

        #endregion Properties
    }
}

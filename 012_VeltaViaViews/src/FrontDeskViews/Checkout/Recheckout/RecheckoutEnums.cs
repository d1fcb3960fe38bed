namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout
{
    /// <summary>
    /// 收银方式的支付类型（base_cashier_way.i_payment_type）：15 为经聚合支付（码牌）收取、可按渠道单退回的方式
    /// </summary>
    public enum PaymentInstrumentType
    {
        BdPayment = 15
    }

    /// <summary>
    /// 账单明细的列表类型（bill_order_item.i_item_list_type，取自销售行的 i_item_list_type：4 为促销/减免生成的行）
    /// </summary>
    public enum OrderItemListType
    {
        PromotionList = 4
    }

    /// <summary>
    /// 账单明细的商品类型（bill_order_item.i_goods_type：0 商品，1 服务项目，2 套餐/组合）
    /// </summary>
    public enum GoodsType
    {
        CombinationGoods = 2
    }

    public static class CommonEnums
    {
        /// <summary>
        /// 账单明细状态（bill_order_item.i_status，取自销售行的 Status）：为 1 的行退货时退款金额记 0
        /// </summary>
        public enum CheckoutInfoStatus
        {
            ORDER_STATUS = 1
        }
    }
}

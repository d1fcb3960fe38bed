namespace GarviTro.Enums
{
    /// <summary>
    /// 充值支付方式 (mem_recharge_time_record.i_pay_kind).
    /// </summary>
    public enum PayWayType
    {
        xianjin = 1
    }

    /// <summary>
    /// 收银应收款类型 (bill_payment.i_type, bill_deposit_data.i_cashier_way_type and
    /// ShiftItemModel.payType): 0 is the member account, 1 cash, 2 bank card.
    /// </summary>
    public enum CashierYingshoukuanType
    {
        MemInfoXiaofei = 0,
        Xianjin = 1,
        YinhangshouShua = 2,
        WeixinSaomaShouShua = 3,
        ZhifubaoSaomaShouShua = 4
    }

    /// <summary>
    /// 办卡支付方式 (mem_handlecard_pay_record.i_payway).
    /// </summary>
    public enum HandleCardPaywayType
    {
        XianjinZhifu = 1,
        BankCardZhifu = 2,
        WechatZhifu = 3,
        ZhifubaoZhifu = 4
    }

    /// <summary>
    /// 账单支付方式 (bill_order_data.i_payment_type).
    /// </summary>
    public enum PaymentType
    {
        XianjinZhifu = 1
    }

    /// <summary>
    /// 退菜/特殊状态 (bill_order_item.i_return_flag).
    /// </summary>
    public enum TuicaiTeshustatus
    {
        NORMAL = 0,
        TUICAI = 1,
        ZHEKOU = 2,
        ZENGSONG = 3
    }

    /// <summary>
    /// 消费项类型 (bill_order_item.i_type).
    /// </summary>
    public enum ItemType
    {
        DIANCAISHANGPING = 0
    }

    /// <summary>
    /// 房台结账状态 (base_room_Info.i_state).
    /// </summary>
    public enum RoomSetState
    {
        CHECKOUT = 1
    }

    /// <summary>
    /// 房台使用状态 (base_room_Info.i_room_state).
    /// </summary>
    public enum RoomStateSet
    {
        YONGFANGZHONG = 1
    }

    /// <summary>
    /// 账单手牌类型 (bill_order_data.i_hand_flag).
    /// </summary>
    public enum BillHandType
    {
        OPENHAND = 1
    }

    /// <summary>
    /// 账单状态 (bill_order_data.i_state).
    /// </summary>
    public enum BillState
    {
        NOCHECKOUT = 0,
        CHECKOUTED = 1
    }
}

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 预订状态, as stored in i_yd_order_status: 0 and 1 an open booking, 5 a booking that has
    /// ended.
    /// </summary>
    public enum ReserveStatus
    {
        DefaultOrder = 0,
        Order = 1,
        ReceiptNot = 2,
        Receipt = 3,
        Refund = 4,
        End = 5
    }
}

namespace ElmeVia.Modules.GuestRoomMcb
{
    /// <summary>
    /// 客房状态（base_room_Info.i_status）：0 空闲，3 预订
    /// </summary>
    public enum ZENRARENRoomStatus
    {
        Kxy = 0,
        YuDing = 3
    }

    /// <summary>
    /// 客房预约单状态（guest_room_checking_in_info.i_yd_order_status）：1 已预约，5 预约过期
    /// </summary>
    public enum ZENRARENYdRoomOrderStatus
    {
        YiYuYue = 1,
        YuYueGuoQi = 5
    }
}

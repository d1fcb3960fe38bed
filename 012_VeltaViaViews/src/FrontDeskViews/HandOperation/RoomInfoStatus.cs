namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// 房间状态（base_room_Info.i_status）
    /// </summary>
    public enum RoomInfoStatus
    {
        /// <summary>空房</summary>
        Vacant = 0,
        /// <summary>入住（使用中）</summary>
        Checkin = 1
    }
}

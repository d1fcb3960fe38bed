namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 手牌状态
    /// </summary>
    public enum HandStatus
    {
        /// <summary>
        /// -1 is not one of the stored states; use it only as a filter meaning any status.
        /// </summary>
        HandStatusAll = -1,

        HandStatusKongXian,//  空闲
        HandStatusShiYong,//    使用中
        HandStatusWeixiu,//     维修
        HandStatusSuoDing,//    锁定
        LOWFEENOSETTLE,//       低消未结
        ORDERING//              预订
    }
}

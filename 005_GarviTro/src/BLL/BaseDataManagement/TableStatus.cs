namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 台子状态
    /// </summary>
    public enum TableStatus
    {
        /// <summary>
        /// Values are numbered from 0 in order, so inserting a member shifts every stored value
        /// after it.
        /// </summary>
        TableStatusKongXian,       //  空闲
        TableStatusZhanYong,       //占用
        TableStatusYuDa,           //预搭  -- 未使用
        TableStatusQingSao,        //请扫  -- 未使用
        TableStatusYuDing,         //预订

        TableStatusWeiXiu,         //维修
        TableStatusSuoDing         //锁定
    }
}

namespace GarviTro.Common
{
    /// <summary>
    /// 计时卡操作（mem_recharge_time_record.i_type）。本版本的次卡记录不写这些类型，
    /// 取值与记录中使用的 0 到 4 互不相同。
    /// </summary>
    public enum ETimeCardOperType
    {
        TIMECRAD_RECHARGE = 101,
        TIMECRAD_BUY = 102
    }
}

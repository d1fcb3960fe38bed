namespace VeltaVia.Modules.ClockTelegraph
{
    ///<summary>
    /// 收货单的打印类型
    ///</summary>
    public enum EPrintType
    {
        /// <summary>
        /// This is a separate EPrintType type from the others, so convert between them through int.
        /// </summary>
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }
}

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 系统取值
    /// </summary>
    public static class GetSysValue
    {
        /// <summary>
        /// 重复数据处理（0不处理，1开启）
        /// </summary>
        public enum repeatEnum
        {
            dataRepeatOff,
            dataRepeatOn
        }
    }
}

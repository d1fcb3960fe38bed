namespace GarviTro.Common
{
    /// <summary>
    /// NativeInfo is 0, so it is the default source.
    /// </summary>
    public enum DataInfoTypeSource
    {
        /// <summary>
        /// 当前应用的信息
        /// </summary>
        NativeInfo,
        /// <summary>
        /// WebApp的信息
        /// </summary>
        WebAPPInfo
    }
}

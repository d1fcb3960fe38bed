namespace ElmeVia.Modules.LogManager
{
    /// <summary>
    /// 系统日志标题
    /// </summary>
    public static class ConstantLogTitle
    {
        /// <summary>
        /// 四合一设备操作
        /// </summary>
        public const string FourOperateTitle = "四合一操作";
    }
}

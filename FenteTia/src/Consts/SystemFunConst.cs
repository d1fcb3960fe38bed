namespace FenteTia.Consts
{
    /// <summary>
    /// 系统功能名称：写系统日志时用作日志标题。
    /// </summary>
    public static class SystemFunConst
    {
        /// <summary>闸机测试（临时开门）</summary>
        public const string SYSTEM_FUN_GATETEST_TITLE = "闸机测试";
    }
}

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 钟单操作日志的文字。程序里没有这些文字的原文，每个常量保存它自己的名字。
    /// </summary>
    public static class PromptMessage
    {
        public const string ClockEditMsg = "ClockEditMsg";
        public const string ClockAddEmpMsg = "ClockAddEmpMsg";
        public const string IsTuiXiangEmpMsg = "IsTuiXiangEmpMsg";
        public const string GroupServeMsg = "GroupServeMsg";
    }

    /// <summary>
    /// 前台参数的键
    /// </summary>
    public static class ParameterKeys
    {
        /// <summary>
        /// 团队钟提醒时间
        /// </summary>
        public const string i_remind_teams_clock_time = "i_remind_teams_clock_time";
    }
}

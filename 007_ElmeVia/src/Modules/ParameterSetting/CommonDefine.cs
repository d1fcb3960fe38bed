namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 钟宝快速服务提醒的参数键及其默认值（读写于 ClockTelegraphSetting）
    /// </summary>
    public static class CommonDefine
    {
        /// <summary>
        /// 快速服务提醒检查参数键
        /// </summary>
        public const string PrefKey = "BellFast_Service_Remind_Check";

        /// <summary>
        /// 快速服务提醒检查默认值
        /// </summary>
        public const string PrefDef = "0";

        /// <summary>
        /// 快速服务提醒显示内容参数键（默认：房号提醒，否则：房名服务提醒）
        /// </summary>
        public const string PrefButtomMsg = "BellFast_Service_Remind_Msg";

        /// <summary>
        /// 快速服务提醒显示内容默认值
        /// </summary>
        public const string PrefButtomMsgDef = "0";
    }
}

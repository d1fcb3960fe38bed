namespace QuaviNex.ConstDefineHelper
{
    /// <summary>
    /// 系统日志操作类型的前缀
    /// </summary>
    public static class LoggerType
    {
        /// <summary>
        /// 会员管理类日志（"会员管理"、"会员充值"、"会员退卡" ...）的共同前缀
        /// </summary>
        public const string MEMBER_MANAGER = "会员";
    }
}

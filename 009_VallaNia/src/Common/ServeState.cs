namespace VallaNia.Common
{
    /// <summary>
    /// 服务员工的上钟状态，写入 EmpServiceStatus.EmpStatus 供单据显示
    /// </summary>
    public static class ServeState
    {
        public const string _FanDi = "翻点";
        public const string _IsNoSpecify = "非指定";
        public const string _IsSpecify = "指定";
        public const string _OverTime = "超时";
        public const string _指定 = "指定";
        public const string _超钟 = "超钟";
    }
}

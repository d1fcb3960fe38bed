namespace VeltaVia.Modules.LogManager
{
    /// <summary>
    /// 单据编号规则：盘点单号以 "PD" 开头（盘点窗口生成的编号）
    /// </summary>
    public static class RuleAutoHelper
    {
        public const string i_inv_check_type = "PD";
    }
}

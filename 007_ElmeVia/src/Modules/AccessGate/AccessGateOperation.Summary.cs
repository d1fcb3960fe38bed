namespace ElmeVia.Modules.AccessGate
{
    /// <summary>
    /// 闸机操作类
    /// </summary>
    public partial class AccessGateOperation
    {
    }
}

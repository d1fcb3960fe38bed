namespace VeltaVia.Modules.PrintHelper
{
    /// <summary>
    /// 小票纸张类型：Page210 为 58 mm 版式，Page300 为 80 mm 版式
    /// </summary>
    public enum PageType
    {
        Page210,
        Page300
    }
}

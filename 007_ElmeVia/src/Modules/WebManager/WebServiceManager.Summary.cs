namespace ElmeVia.Modules.WebManager
{
    /// <summary>
    /// Web服务管理
    /// </summary>
    public partial class WebServiceManager
    {
    }
}

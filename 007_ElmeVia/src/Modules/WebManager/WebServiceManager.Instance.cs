namespace ElmeVia.Modules.WebManager
{
    public partial class WebServiceManager
    {
        private static readonly WebServiceManager _instance = new WebServiceManager();

        /// <summary>
        /// Web服务管理的共用实例
        /// </summary>
        public static WebServiceManager Instance
        {
            get { return _instance; }
        }
    }
}

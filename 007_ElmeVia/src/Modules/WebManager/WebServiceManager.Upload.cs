using ObleTra.EvsaNo;

namespace ElmeVia.Modules.WebManager
{
    public partial class WebServiceManager
    {
        /// <summary>
        /// 服务端被允许上传返回true（门户授权状态）
        /// </summary>
        public bool isFwAllowUpload()
        {
            return WebSystemManager.Instance.isAllowUpload();
        }

        /// <summary>
        /// 服务端被允许上传返回true
        /// </summary>
        public bool isAllowUpload()
        {
            return WebSystemManager.Instance.isAllowUpload();
        }

        /// <summary>
        /// 老板端被允许上传返回true
        /// </summary>
        public bool isBossAllowUpload()
        {
            return WebSystemManager.Instance.isBossAllowUpload();
        }

        /// <summary>
        /// 门店绑定或解绑之后（shopNo 为空即未绑定）：重新检查门店的上传授权
        /// </summary>
        public void checkWebServiceStatus(string shopNo, string formArgs)
        {
            WebSystemManager.Instance.checkOpenWebSystem();
        }

        /// <summary>
        /// 同 checkWebServiceStatus，门店已绑定时再启动服务器数据变更检测
        /// </summary>
        public void checkWebServiceStatusServiceChange(string shopNo, string formArgs)
        {
            checkWebServiceStatus(shopNo, formArgs);
            if (!string.IsNullOrEmpty(shopNo))
            {
                CheckServiceChangeDataManager.StartCheckServiceChangeDataThread(true, formArgs);
            }
        }
    }
}

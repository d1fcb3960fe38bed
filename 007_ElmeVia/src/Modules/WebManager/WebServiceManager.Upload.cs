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
    }
}

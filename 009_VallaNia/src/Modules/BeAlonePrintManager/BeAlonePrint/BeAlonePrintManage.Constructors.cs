/*
 * Creates the shared manager once, before the type's first use, and looks up this machine's site
 * number by its MAC address; each new instance starts with an empty client name.
 */
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint
{
    /// <summary>
    /// 独立打印管理器
    /// </summary>
    public partial class BeAlonePrintManage
    {
        #region 单例
        /// <summary>
        /// 初始化独立打印管理类
        /// </summary>
        static BeAlonePrintManage()
        {
            // The static constructor runs once, so this instance and the site lookup happen a
            // single time.
            _instance = new BeAlonePrintManage();
            //获取本机站点编号
            siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            strShopName = "";
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public BeAlonePrintManage()
        {
            clientName = "";
        }
        #endregion
    }
}

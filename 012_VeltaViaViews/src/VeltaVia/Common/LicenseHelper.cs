using System.Windows;
using QuaviNex.Core;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FunctionViews;

namespace VeltaVia
{
    /// <summary>
    /// 许可证：向本地许可服务取许可、更新许可。许可状态只由服务给出，这里不改动它。
    /// </summary>
    public class LicenseHelper
    {
        public static LicenseHelper Instance { get; } = new LicenseHelper();

        /// <summary>
        /// 联网登录许可服务，以服务的应答更新当前许可
        /// </summary>
        public static void UpdateLicense()
        {
            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.LoginServer(PublicVariables.CurrentClientStation);
        }

        /// <summary>
        /// 已从许可服务取到许可（不再是加载中）时返回 true；否则按需提示许可状态并返回 false。
        /// 许可是否允许登录由登录时的状态检查决定。
        /// </summary>
        public bool CheckDiskLicense(Window owner, bool showTip)
        {
            LicenseData licenseData = PublicVariables.CurrentLicenseData;
            if (licenseData != null && licenseData.LicenseStatus != ELicenseStatus.None)
            {
                return true;
            }
            if (showTip)
            {
                MessageTipView messageTipView = new MessageTipView();
                messageTipView.Owner = owner;
                messageTipView.ShowDialog();
            }
            return false;
        }

        /// <summary>
        /// 建立到本地许可服务的代理
        /// </summary>
        public void SetLocalProxyConfigFile()
        {
            DataServerHelper.CreateServerProxy();
        }

        /// <summary>
        /// 预加载登录所用的商户信息
        /// </summary>
        public void PreloadLoginData()
        {
            PublicVariables.CurrentShopData = SoftShopManagement.Instance.GetShopInfoModel();
        }

        /// <summary>
        /// 登录完成后隐藏加载窗口
        /// </summary>
        public void ReleaseLoginResources()
        {
            PublicVariables.IsLoading = false;
            if (PublicVariables.LoadingWindow != null)
            {
                PublicVariables.LoadingWindow.Hide();
            }
        }
    }
}

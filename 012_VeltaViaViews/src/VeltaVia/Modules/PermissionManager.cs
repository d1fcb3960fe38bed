using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules
{
    /// <summary>
    /// 门店信息
    /// </summary>
    public static class PermissionManager
    {
        /// <summary>
        /// 重新获取门店列表及门店信息
        /// </summary>
        public static void GetStoreListAndMain()
        {
            PublicVariables.CurrentShopData = SoftShopManagement.Instance.GetShopInfoModel();
        }
    }
}

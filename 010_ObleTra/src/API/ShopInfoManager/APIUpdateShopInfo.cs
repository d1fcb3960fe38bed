/*
 * Accepts a web_sjscjl record and checks it for null, with no other effect or result.
 */
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using ObleTra.Common;
using ObleTra.EvsaNo;

namespace ObleTra.API.ShopInfoManager
{
    public class APIUpdateShopInfo
    {
        public static void UpdateShopInfo(web_sjscjl jlModel)
        {
            if (jlModel == null)
            { }
        }
    }
}

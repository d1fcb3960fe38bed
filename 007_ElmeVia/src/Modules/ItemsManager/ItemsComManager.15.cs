/*
 * Holds the single ItemsComManager reached through HandInfoManager.GetItemsComManager and other
 * callers. The constructor is private, so outside code obtains the object through the Instance
 * getter.
 */
using System.Windows;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.MemberManager;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using QuaviNex;
using GarviTro.BLL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.PrintManagerHelper;

namespace ElmeVia.Modules.ItemsManager
{
    //商品项
    public partial class ItemsComManager
    {
		private ItemsComManager(	)
        {
        }

		private static ItemsComManager _instance;

        public static ItemsComManager Instance
        {
            get
            {
                // Creates the object on the first read of Instance; every later read returns that
                // same object.
                if ( null == _instance )
                {
					_instance = new ItemsComManager();
                }
                return _instance;
            }
        }
    }
}

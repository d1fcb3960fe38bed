using System.Windows;
using ZENRARENCommonLibrary.GeneralHelper;
using ZENRARENCommonLibrary.Widgets.InputData.Module;
using ElmeVia.Modules.Buy;
using ElmeVia.Modules.GenerateCommandString;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.NumberingRule;
using GarviTro;
using GarviTro.BLL.DataBaseData;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.RoomManagement;
using GarviTro.Dal.BllFactory;
using QuaviNex;
using GarviTro.BLL;
using Newtonsoft.Json;
using ZENRARENCommonLibrary.GeneralHelper.BaseUI;
using ElmeVia.Modules.CoyoteUMSManager;
using Newtonsoft.Json.Linq;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.DalFactory.ExternalInterface;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ModuleEntity;
using ZENRARENCommonLibrary.NetComm.GeneralManager;
using ElmeVia.Modules.PrintManagerHelper;

namespace ElmeVia.Modules.ItemsManager
{
    //商品项
    public class ItemsComManager
    {
		/// <summary>
		/// Private constructor: instances are obtained only through Instance.
		/// </summary>
		private ItemsComManager(	)
        {
        }

		private static ItemsComManager _instance;

        /// <summary>
        /// Created lazily on first access with no locking, so two threads reaching it at the same
        /// moment could each construct an instance; access it from the UI thread.
        /// </summary>
        public static ItemsComManager Instance
        {
            get
            {
                if ( null == _instance )
                {
					_instance = new ItemsComManager();
                }
                return _instance;
            }
        }
    }
}

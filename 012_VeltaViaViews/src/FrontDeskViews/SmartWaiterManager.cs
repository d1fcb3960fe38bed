using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.GoodsManagement;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 智能服务桌牌：桌牌上显示的商品资料。这里没有接入桌牌设备，只在房台界面加载时把商品资料读入 TablewareGoodsList。
    /// </summary>
    public class SmartWaiterManager
    {
        public static SmartWaiterManager instance = new SmartWaiterManager();

        /// <summary>
        /// 桌牌显示的商品
        /// </summary>
        public List<base_goods_info> TablewareGoodsList { get; private set; } = new List<base_goods_info>();

        /// <summary>
        /// 从数据库读取商品资料（GoodsManagement.GetGoodsModelList）
        /// </summary>
        public void InitTablewareDataFromDatabase()
        {
            TablewareGoodsList = GoodsManagement.Instance.GetGoodsModelList() ?? new List<base_goods_info>();
        }
    }
}

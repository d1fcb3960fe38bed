/*
 * Refreshes cached base data after it changes. It reloads commodity data, then has each front main
 * window that is currently open reload its type lists. It then resets the last-shown type on the
 * room-table and hall views, fetches shop info from the data server, and finally raises
 * ReloadCompleted so subscribers can act on the refreshed data.
 */
using GarviTro.BLL.BaseDataManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;
namespace VeltaVia.Modules
{
    class BCCallManager
    {
        public delegate void ReloadCompletedHandler();
        /// <summary>
        /// Static, so subscribers stay attached across reloads; it is invoked only after every
        /// reload step has run.
        /// </summary>
        public static ReloadCompletedHandler ReloadCompleted;
        public static void ReloadBaseData()
        {
            //下传初始化
            ElmeVia.Modules.CheckoutManager.CommodityManger.LoadItemsInfo(true, false);
            //重新加载商品信息
            ElmeVia.Modules.CheckoutManager.CommodityManger.loadAllProductInfoList(0, "", false);

            //重新加载房台信息
            //重新加载手牌商品类型信息
            //重新加载触屏商品类型信息

            if (App.m_RoomTableModelFrontMainWindow != null)
            {
                //房台
                App.m_RoomTableModelFrontMainWindow.RoomTableListUCtrls.LoadTableTypeList();
                //人员
                App.m_RoomTableModelFrontMainWindow.RoomEmployeeListUC.LoadTableTypeList();
            }
            if (App.m_HandManagementFrontMainWindow != null)
            {
                //手牌
                App.m_HandManagementFrontMainWindow.handListUserControl.loadedItemsType();
            }
            if (App.m_TouchScreenModelFrontMainWindow != null)
            {
                //触屏
                App.m_TouchScreenModelFrontMainWindow.touchCommodityInfoUCtrl.loadGoodType();
            }

            //重新加载房台类型
            if (PublicVariables.RoomTableConsView != null)
                PublicVariables.RoomTableConsView.m_iLastShowType = -1;

            // Each view is touched only when it exists; -1 clears the type the view last showed.
            if (PublicVariables.CurrentHallAloneView != null)
                PublicVariables.CurrentHallAloneView.m_iLastShowType = -1;
            QuaviNex.Core.DataServerHelper.IServer.GetShopInfo();

            // A null check skips the callback when nobody has subscribed.
            if (ReloadCompleted != null)
            {
                ReloadCompleted();
            }
        }
    }
}

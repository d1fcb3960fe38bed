/*
 * A singleton that forwards merchant app operations to matching static methods under
 * ObleTra.API.APPManager. Each Sync method that takes a string passes it through GetJLData, which
 * wraps it in a GarviTro.web_sjscjl record with a timestamp, status, way flag and the current
 * operator. SyncMerchantAppPullingReservation is the only method that takes no payload and builds
 * no record. The shared state is the static instance and the current user, which is read from
 * PublicVariables on every call. There is no try/catch here, so any exception thrown by an API
 * call reaches the caller.
 */
using System;

namespace ElmeVia.Modules.WebManager
{
    /// <summary>
    /// WebApp服务管理类
    /// </summary>
    public class WebAppServiceManager
    {
        /// <summary>
        /// Set only by the static constructor, so it is already populated by the time any caller
        /// can read Instance.
        /// </summary>
        private static WebAppServiceManager instance;
        /// <summary>
        /// There is only a getter, so callers cannot replace the shared instance.
        /// </summary>
        public static WebAppServiceManager Instance { get => instance; }

        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppOpenTable(string info)
        {
            // Each Sync method builds a new record for every call, so the timestamp and operator
            // reflect the moment of that call, not when the manager was created.
            ObleTra.API.APPManager.APIAppOpenTable.AppOpenTable(GetJLData(info));
        }

        /// <summary>
        /// 更新包间
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppUpdateData(string info)
        {
            ObleTra.API.APPManager.APIAppUpdateInfo.AppUpdateInfo(GetJLData(info));
        }

        /// <summary>
        /// 转包
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppTurnTable(string info)
        {
            ObleTra.API.APPManager.APIAppTurnTable.AppTurnTable(GetJLData(info));
        }

        /// <summary>
        /// 拼包
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppCombineTable(string info)
        {
            ObleTra.API.APPManager.APIAppCombineTable.AppCombineTable(GetJLData(info));
        }

        /// <summary>
        /// 换包
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppRemoveTable(string info)
        {
            ObleTra.API.APPManager.APIAppRemoveTable.AppRemoveTable(GetJLData(info));
        }

        /// <summary>
        /// 散包
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppCancelTable(string info)
        {
            ObleTra.API.APPManager.APIAppCancelTable.AppCancelTable(GetJLData(info));
        }

        /// <summary>
        /// 设置维护包间
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppMaintainTable(string info)
        {
            ObleTra.API.APPManager.APIAppMaintainTable.AppMaintainTable(GetJLData(info));
        }

        /// <summary>
        /// 清包
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppClearTable(string info)
        {
            ObleTra.API.APPManager.APIAppClearTable.AppClearTable(GetJLData(info));
        }

        /// <summary>
        /// 关联客订单
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppRelatedHand(string info)
        {
            // Routes to APIAppRelatedHand. SyncMerchantAppRelevanceHand below has the same summary
            // text but calls a different API class, so check the target class before choosing
            // between them.
            ObleTra.API.APPManager.APIAppRelatedHand.AppRelatedHand(GetJLData(info));
        }

        /// <summary>
        /// 取消关联客订单
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppCancelRelatedHand(string info)
        {
            ObleTra.API.APPManager.APIAppCancelRelatedHand.AppCancelRelatedHand(GetJLData(info));
        }

        /// <summary>
        /// 开账户
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppOpenHand(string info)
        {
            ObleTra.API.APPManager.APIAppOpenHand.AppOpenHand(GetJLData(info));
        }

        /// <summary>
        /// 换账户
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppExchangeHand(string info)
        {
            ObleTra.API.APPManager.APIAppExchangeHand.AppExchangeHand(GetJLData(info));
        }

        /// <summary>
        /// 转账户
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppTransferMoney(string info)
        {
            // The method name says TransferMoney, but the call goes to
            // APIAppTransferMoneyHand.AppTransferMoneyHand.
            ObleTra.API.APPManager.APIAppTransferMoneyHand.AppTransferMoneyHand(GetJLData(info));
        }

        /// <summary>
        /// 合并客订单
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppGroupHand(string info)
        {
            ObleTra.API.APPManager.APIAppGroupHand.AppGroupHand(GetJLData(info));
        }

        /// <summary>
        /// 拆分客订单
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppSplitHand(string info)
        {
            ObleTra.API.APPManager.APIAppSplitHand.AppSplitHand(GetJLData(info));
        }

        /// <summary>
        /// 关联客订单
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppRelevanceHand(string info)
        {
            // Calls APIAppRelevanceHand, which is a different class from the APIAppRelatedHand
            // used by SyncMerchantAppRelatedHand.
            ObleTra.API.APPManager.APIAppRelevanceHand.AppRelevanceHand(GetJLData(info));
        }

        /// <summary>
        /// 赠送项目
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppGiftItem(string info)
        {
            ObleTra.API.APPManager.APIAppGiftItem.AppGiftItem(GetJLData(info));
        }

        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppRefundItem(string info)
        {
            ObleTra.API.APPManager.APIAppRefundItem.AppRefundItem(GetJLData(info));
        }

        /// <summary>
        /// 更换项目
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppReplaceItem(string info)
        {
            ObleTra.API.APPManager.APIAppReplaceItem.AppReplaceItem(GetJLData(info));
        }

        /// <summary>
        /// 转项目
        /// </summary>
        /// <param name="info"></param>
        public void SyncMerchantAppTransferItem(string info)
        {
            ObleTra.API.APPManager.APIAppTransferItem.AppTransferItem(GetJLData(info));
        }
        /// <summary>
        /// Follows the same wrap-and-forward pattern as the methods above, targeting
        /// APIAppUpdateItem.
        /// </summary>
        public void SyncMerchantAppUpdateItem(string info)
        {
            ObleTra.API.APPManager.APIAppUpdateItem.AppUpdateItem(GetJLData(info));
        }
        /// <summary>
        /// Wraps the payload and forwards it to APIAppUpdateEmp.
        /// </summary>
        public void SyncMerchantAppUpdateEmp(string info)
        {
            ObleTra.API.APPManager.APIAppUpdateEmp.AppUpdateEmp(GetJLData(info));
        }


        /// <summary>
        /// Shares the APIAppUpdateReservation class with the pulling method below but calls its
        /// AppUpdateReservation member.
        /// </summary>
        public void SyncMerchantAppUpdateReservation(string info)
        {
            ObleTra.API.APPManager.APIAppUpdateReservation.AppUpdateReservation(GetJLData(info));
        }
        /// <summary>
        /// Takes no input and calls GetJLData nowhere, so no timestamped record or operator details
        /// go with this request.
        /// </summary>
        public void SyncMerchantAppPullingReservation()
        {
            ObleTra.API.APPManager.APIAppUpdateReservation.AppPullingReservation();
        }





        /// <summary>
        /// 获取web_jscj默认数据
        /// </summary>
        public GarviTro.web_sjscjl GetJLData(string v_info = "")
        {
            // When called without an argument, v_info falls back to the parameter's default value.
            // The payload string is stored exactly as given, and no parsing or validation happens
            // here.
            GarviTro.web_sjscjl web_Sjscjl = new GarviTro.web_sjscjl
            {
                v_info = v_info,
                t_create_time = DateTime.Now,
                i_status = 0
            };
            // Because of this null check, a record can still be built when no user is set; the
            // operator key and name are then simply not assigned by this method. Example: with a
            // current user whose pk is 5, i_operator_pk becomes 5 and v_operator_name takes that
            // user's v_name.
            if (ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser != null)
            {
                web_Sjscjl.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                web_Sjscjl.v_operator_name = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
            }
            // Assigned after the initializer and the user check, so every record returned from
            // here carries i_way 1.
            web_Sjscjl.i_way = 1;
            return web_Sjscjl;
        }

        /// <summary>
        /// The runtime runs a static constructor at most once, before the first use of the type,
        /// and guards it against concurrent first access, so only one instance is ever created.
        /// </summary>
        static WebAppServiceManager()
        {
            instance = new WebAppServiceManager();
        }
    }
}

/*
 * Subscribes this class to MQ messages, then loads the current shift and its user into shared
 * static variables.
 */
namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        public static System.Windows.Threading.DispatcherTimer m_reservationTimer;   //预约订位超时

        /// <summary>
        /// Each call adds the handler again with +=, so calling this twice runs MQMsgBackInvoke
        /// twice per message.
        /// </summary>
        public static void InitWebApp()
        {
            //初始化MS消息
            ObleTra.ZenrarenMQManager.ZenrarenMQManager.delegateMQMsWebAPP += MQMsgBackInvoke;

            //班次与用户
            GarviTro.emp_shift CurrentShiftModel = BussinessFactory3.zModule2.GetCurrentShiftModel();

            ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel = CurrentShiftModel;
            ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = (GarviTro.base_user_account)BussinessFactory3.zModule18.GetEntityByRecordStatus(ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.add_uid_st, DatabaseName.UseFullDatabaseName(DatabaseName.db_base_user_account));     //当前用户
        }
    }
}

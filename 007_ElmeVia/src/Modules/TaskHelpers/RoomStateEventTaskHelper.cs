using System;
using System.Threading;
using ElmeVia.Modules.RoomManager;

namespace ElmeVia.Modules.TaskHelpers
{
    /// <summary>
    /// 房态自动处理任务：定时检查房间状态并更新
    /// </summary>
    public static class RoomStateEventTaskHelper
    {
        private static Timer m_checkRoomStateTimer;

        /// <summary>
        /// 加载检查自动处理房态定时器（只启动一次），每分钟检查一次房间状态
        /// </summary>
        public static void InitCheckAutoupdataRowStateTimer(string arg)
        {
            if (m_checkRoomStateTimer != null)
            {
                return;
            }
            m_checkRoomStateTimer = new Timer(CheckRoomState, arg, 0, 60000);
        }

        private static void CheckRoomState(object state)
        {
            try
            {
                UpdateRoomStatesManager.UpdateRoomInfo();
            }
            catch (Exception ex)
            {
                QuaviNex.Log.LogHelper.WriteLog(typeof(RoomStateEventTaskHelper), ex.ToString());
            }
        }
    }
}

/*
 * Sets up a doorbell business manager that keeps per-device results, messages, screen info and
 * worker state in instance fields, with auth strings and a callback event shared as statics. The
 * constructor fixes a 30-second interval, runs InitTool and InitBellCallback only when their
 * static auth strings are non-blank, then marks the instance not ready.
 */
using AxAldeTec;
using BribeRo.SelvoDorDeviceAPI;
using System.Collections.Generic;
using System.Threading;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        //添加需要返回对象类型声明
        // MESSAGE_CALLBACK_IF8Config is declared once, in JXDBellBusinessManager.MessageQueue.cs, with the
        // return_state argument that ReportResult raises message_callback with.
        //public delegate void MESSAGE_CALLBACK_IF8Config(object sender, object BaseMsg);

        #region 用户自定义对象
        private Dictionary<string, bool> ResultFlags = new Dictionary<string, bool>();
        private Dictionary<string, BellResultMsg> ResultMessages = new Dictionary<string, BellResultMsg>();
        private Dictionary<string, BellMainScreenInfoMsg> m_equInitialInfoMsg = new Dictionary<string, BellMainScreenInfoMsg>();
        //事件对象，进行线程回调
        public static event MESSAGE_CALLBACK_IF8Config message_callback;
        #endregion

        #region 用户自定义变量
        /// <summary>
        /// Static, so it must be assigned before an instance is built; the constructor only calls
        /// InitTool when it is non-blank, and later changes don't rerun it for existing instances.
        /// </summary>
        public static string m_sBellAuthDataStr;
        public static string m_sJsBellAuthDataStr;
        private AxBZQ_JXD_WIFI wifiControl;
        List<BellMsgInfo> PendingMessages = new List<BellMsgInfo>();
        bool IsWorking;
        Thread WorkerThread;
        TaskList TaskQueue;
        bool IsReady;
        List<Equipment> Equipments;
        Config DeviceConfig;
        private int PollIntervalSeconds;//任务间隔
        IF8Config BellConfig;
        bool IsLoggedIn;
        bool IsTaskRunning;
        private int RetryCount;
        private int HeartbeatCount;
        private int ReadTimeout;
        private int SendIndex;
        private int ErrorCount;
        public static int taskcount;
        private int MessageCounter;

        public static int TaskTotalCount;
        #endregion

        public JXDBellBusinessManager()
        {
            PollIntervalSeconds = 30;
            if (!string.IsNullOrWhiteSpace(m_sBellAuthDataStr))
            {
                InitTool();
            }
            if (!string.IsNullOrWhiteSpace(m_sJsBellAuthDataStr))
            {
                InitBellCallback();
            }
            // Set after both init calls, so a new instance starts not ready whatever those calls
            // did.
            IsReady = false;
            // Any exception from the logger check or InitLogger is swallowed, so construction
            // still completes without logging.
            try
            {
                if (!QuaviNex.Common.Logger.IsInitLogger)
                {
                    InitLogger();
                }
            }
            catch { }
        }
    }
}

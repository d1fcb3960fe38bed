/*
 * Polls for data-change signals addressed to this device and, for each one, reloads the matching
 * group of settings into the database. A signal comes as a list of strings fetched every 10
 * seconds by the device's MAC address and the form argument. The list comes from
 * DataServerHelper.IServer when the local-service flag is set, and otherwise straight from
 * ZenrarenMQManager. Each handled string is then passed back through SetDataUpdateStatus. Start
 * sets the mode, the argument and the MAC in static fields shared with the polling thread. Stop
 * only raises a flag, which the loop reads once per pass.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaviNex.Log;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using QuaviNex.Core;
using ObleTra.ZenrarenMQManager;
using QuaviNex.Common;
using ElmeVia.Modules.ParameterSetting;
# pragma warning disable 1591

namespace ElmeVia.Modules.WebManager
{
    public class CheckServiceChangeDataManager
    {
        /// <summary>
        /// 40057 服务器数据更新信息查询线程
        /// </summary>
        public static Thread m_threadCheckServiceChangeData;

        /// <summary>
        /// 需要停止线程
        /// </summary>
        private static bool m_isRequestStopCheckServiceChangeDataThread = false;

        /// <summary>
        /// 本设备Mac地址
        /// </summary>
        private static string m_localCompterMacAddress = "";

        /// <summary>
        /// Chooses the backend for every status call: true uses DataServerHelper.IServer, false
        /// uses ZenrarenMQManager directly.
        /// </summary>
        private static bool m_isLocalService = true;

        private static string m_formArgs = "";//服务器&本机 本地服务器或者本机客户端 CHECKDATA_LOCALSERVICE CHECKDATA_FORM

        /// <summary>
        /// 启动服务器数据变更检测服务
        /// </summary>
        public static void StartCheckServiceChangeDataThread(bool isLocalService, string formArgs)
        {
            m_isLocalService = isLocalService;
            m_formArgs = formArgs;

            LogHelper.WriteDebugLog(typeof(CheckServiceChangeDataManager), "启动轮询：" + "isLocalService=" + isLocalService);
            //本地服务和本机客户端
            m_localCompterMacAddress = GetSystemInfo.GetMacAddress();

            // The status is first set to "-1" for this device. If that call throws, the method
            // returns silently: no thread is started and nothing is logged.
            try
            {
                if (m_isLocalService)
                {
                    DataServerHelper.IServer.SetDataUpdateStatus(m_localCompterMacAddress, "-1", m_formArgs);
                }
                else
                {
                    //客户端直接与MQ通讯
                    ZenrarenMQManager.SetDataUpdateStatus(m_localCompterMacAddress, "-1", m_formArgs);
                }
            }
            catch
            {
                return;
            }

            // A thread that is still alive is reused rather than replaced. Clearing the flag
            // cancels a pending stop, and the running loop picks up the mode and argument just
            // stored above.
            if (m_threadCheckServiceChangeData != null && m_threadCheckServiceChangeData.IsAlive)
            {
                m_isRequestStopCheckServiceChangeDataThread = false;
                return;
            }

            LogHelper.WriteDebugLog(typeof(CheckServiceChangeDataManager), "增加线程：" + "Mac=" + m_localCompterMacAddress + "---" + m_isLocalService.ToString());

            // The stop flag is cleared before Start, so a stop request left from an earlier stop
            // does not end the new thread before its first poll.
            m_isRequestStopCheckServiceChangeDataThread = false;
            m_threadCheckServiceChangeData = new Thread(CheckServiceChangeDataManagerAsync);
            // As a background thread it does not keep the process alive at shutdown.
            m_threadCheckServiceChangeData.IsBackground = true;
            m_threadCheckServiceChangeData.Start();

            LogHelper.WriteDebugLog(typeof(CheckServiceChangeDataManager), "数据变更检测线程已启动");
        }

        /// <summary>
        /// 关闭设备参数设置同步服务
        /// </summary>
        public static void StopCheckServiceChangeDataThread()
        {
            LogHelper.WriteDebugLog(typeof(CheckServiceChangeDataManager), "停止数据动态刷新线程：线程停止");
            m_isRequestStopCheckServiceChangeDataThread = true;
        }

        /// <summary>
        /// 设备参数设置更新服务
        /// </summary>
        private static void CheckServiceChangeDataManagerAsync()
        {
            // Because the flag is checked only here, a stop takes effect after the current poll
            // and its 10-second sleep have finished.
            while (!m_isRequestStopCheckServiceChangeDataThread)
            {
                try
                {
                    System.Collections.Generic.List<string> list = null;

                    if (m_isLocalService)
                    {
                        //本地服务或者远程访问服务
                        list = DataServerHelper.IServer.GetDataUpdateStatus(m_localCompterMacAddress, m_formArgs).ToList();
                    }
                    else
                    {
                        //客户端直接与MQ通讯
                        list = ZenrarenMQManager.GetDataUpdateStatus(m_localCompterMacAddress, m_formArgs);
                    }

                    // A null or empty list means there is nothing to apply this round.
                    if (list != null && list.Count > 0)
                    {
                        LogHelper.WriteDebugLog(typeof(CheckServiceChangeDataManager), "Ver=" + JsonHelper.ToJson(list));
                        // Each item is applied before its status is sent. An exception in either
                        // call skips the rest of the list, and the empty catch lets the loop retry
                        // on the next poll.
                        foreach (var item in list)
                        {
                            ChangeData(item);
                            if (m_isLocalService)
                            {
                                DataServerHelper.IServer.SetDataUpdateStatus(m_localCompterMacAddress, item, m_formArgs);
                            }
                            else
                            {
                                ZenrarenMQManager.SetDataUpdateStatus(m_localCompterMacAddress, item, m_formArgs);
                            }
                        }
                    }
                }
                catch
                {

                }

                // The 10000 ms pause runs after every pass, including passes that threw, so polls
                // are at least 10 seconds apart.
                Thread.Sleep(10000);
            }
        }

        /// <summary>
        /// 更改
        /// </summary>
        /// <param name="signaling"></param>
        public static void ChangeData(string signaling)
        {
            // A signal matching no case does nothing here, yet the polling loop still passes it
            // back through SetDataUpdateStatus. "IDCardHealthParameter" and
            // "BuildingUnitActiveTime" reload the same member settings.
            switch (signaling)
            {
                case "DeviceParameter":
                    {
                        SystemParameterSetting.InitAllSystemParameterSettingToDatabase();
                        break;
                    }
                case "IDCardHealthParameter":
                    {
                        MemberManagerParameterSetting.InitAllMemberManagerSettingToDatabase();
                        break;
                    }
                case "BuildingUnitActiveTime":
                    {
                        MemberManagerParameterSetting.InitAllMemberManagerSettingToDatabase();
                        break;
                    }
                // This is the only signal that reloads two groups: device parameters first, then
                // the clock telegraph settings.
                case "BuildingUnitFire":
                    {
                        DeviceParamenterSetting.InitAllSystemParameterSettingToDatabase();
                        ClockTelegraphSetting.ClockTelegraphSettingToDatabase();
                        break;
                    }
                case "GWDisplayOperation":
                    {
                        EmployeeParameterSetting.InitAllStaffManagerSettingToDatabase();
                        break;
                    }
            }
        }
    }
}

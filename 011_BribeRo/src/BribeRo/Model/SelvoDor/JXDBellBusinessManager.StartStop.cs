/*
 * Starts a device session: Start loads configuration, equipment, task flags and bell settings from
 * equs, checks that each enabled download task has the data it needs, and reports the first
 * missing item through message_callback before returning false. Once the checks pass,
 * StopWorkerThread launches a background worker that polls the shared IsReady flag every 5 ms.
 * Stop clears that flag, which ends the polling and leads to KillThread on the worker.
 */
using AxAldeTec;
using BribeRo.SelvoDorDeviceAPI;
using System;
using System.Threading.Tasks;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        /// <summary>
        /// 下达具体业务
        /// </summary>
        /// <param name="equs"></param>
        public bool Start(Equs equs, AxBZQ_JXD_WIFI jxd_ax_ole_bzq)
        {
            // ret stays false throughout; each early exit returns it, and only getting through the
            // whole try returns true.
            bool ret = false;
            // These loads run outside the try, so an exception from the getters or casts reaches
            // the caller instead of becoming a false return.
            DeviceConfig = (Config)GetConfigData(equs);
            wifiControl = jxd_ax_ole_bzq;
            Equipments = equs.EquList;
            TaskQueue = (TaskList)GetTaskList(equs);
            BellConfig = (IF8Config)GetIF8Config(equs);
            try
            {
                if (Equipments == null)
                {
                    ReportResult(Config_Command_Type.IF8Info, return_Type.DataWrong, "参数错误，未获取 if8 Telnet协议 printheartpact 数据包参数.");
                    return ret;
                }
                // Each check pairs one task flag with the config item it needs, and a cleared flag
                // skips its check. The first failure reports and returns, so later checks are not
                // reached.
                if (TaskQueue.bIF8DLFreeShangPin)
                {
                    if (DeviceConfig.IF8DlFreeShangPin == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLFreeShangPin, return_Type.DataWrong, "参数错误，未发送免费商品。");
                        return ret;
                    }
                }
                if (TaskQueue.bIF8DLJiShiType)
                {
                    if (DeviceConfig.IF8DlJishiType == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLJiShiType, return_Type.DataWrong, "参数错误，未发送计时方式。");
                        return ret;
                    }
                }
                if (TaskQueue.TimerLevelEnabled)
                {
                    if(DeviceConfig.IF8DlJishiLevel == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLJiShiLevel, return_Type.DataWrong, "参数错误，未发送计时等级。");
                        return ret;
                    }
                }
                if (TaskQueue.bIF8DLService)
                {
                    if (DeviceConfig.IF8DlService == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLService, return_Type.DataWrong, "参数错误，未发送平板服务。");
                        return ret;
                    }
                }

                if (TaskQueue.bIF8DLRoomName)
                {
                    if (DeviceConfig.IF8DlRoomName == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLRoomName, return_Type.DataWrong, "参数错误，未发送房间名称。");
                        return ret;
                    }
                }

                if (TaskQueue.bIF8DLMoShiMain)
                {
                    if (DeviceConfig.IF8DlMoshis == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLMoShiMain, return_Type.DataWrong, "参数错误，未发送模式列表。");
                        return ret;
                    }
                }
                if (TaskQueue.bIF8DLMoShiSub)
                {
                    if (DeviceConfig.IF8DlMoshis == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLMoShiSub, return_Type.DataWrong, "参数错误，未发送常规模式列表。");
                        return ret;
                    }
                    // Sub-lists are required only of the first main group, and only when there is
                    // more than one group. With 2 main groups and IF8DlMoshis[0].SubGroups null
                    // this fails; with 1 main group, a null SubGroups passes.
                    if (GetMainGroupCount(DeviceConfig.IF8DlMoshis) > 1 && DeviceConfig.IF8DlMoshis[0].SubGroups == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLMoShiSub, return_Type.DataWrong, "参数错误，未发送常规模式列表。");
                        return ret;
                    }
                }
                if (TaskQueue.bIF8DLShangPinMain)
                {
                    if (DeviceConfig.IF8DlShangPins == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLShangPinMain, return_Type.DataWrong, "参数错误，未发送商品列表。");
                        return ret;
                    }
                }
                if (TaskQueue.bIF8DLShangPinSub)
                {
                    if (DeviceConfig.IF8DlShangPins == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLShangPinSub, return_Type.DataWrong, "参数错误，未发送常规商品列表。");
                        return ret;
                    }
                    // Same rule as for the mode list, applied to the goods list.
                    if (GetMainGroupCount(DeviceConfig.IF8DlShangPins) > 1 && DeviceConfig.IF8DlShangPins[0].SubGroups == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLShangPinSub, return_Type.DataWrong, "参数错误，未发送常规商品列表。");
                        return ret;
                    }
                }
                if (TaskQueue.bIF8DLParam)
                {
                    if (BellConfig == null)
                    {
                        ReportResult(Config_Command_Type.IF8DLParam, return_Type.DataWrong, "参数错误，未发送参数设置。");
                        return ret;
                    }
                }

                // Reached only when every enabled check passes; it starts the worker, or keeps the
                // one already running.
                StopWorkerThread();
            }
            catch (Exception ex)
            {
                // Any exception here, such as a null TaskQueue, or a null DeviceConfig when a flag
                // is set, gives false with no report sent.
                return ret;
            }
            return true;
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Only clears the flag; the worker's loop sees it within about 5 ms and then calls
            // KillThread, so nothing stops synchronously here.
            IsReady = false;
        }

        /// <summary>
        /// 启动工作线程
        /// </summary>
        private void StopWorkerThread()
        {
            // While a worker exists, a later Start only sends this report and keeps the current
            // thread.
            if (WorkerThread != null)
            {
                ReportResult(Config_Command_Type.IF8Info, return_Type.DataWrong, "启动reset 成功.");
                return;
            }
            this.WorkerThread = new System.Threading.Thread(RunWorkerAsync);
            WorkerThread.Name = "JXDBellBusinessThread";
            WorkerThread.IsBackground = true;
            if (WorkerThread != null)
            {
                // IsReady is set before the thread starts, so the polling loop does not see false
                // and exit at once.
                IsReady = true;
                this.WorkerThread.Start();
            }
        }

        private void ReportResult(Config_Command_Type Config_Command, return_Type return_comm, string send_string)
        {
            // A non-empty message gets the current local time in front, joined by a full-width
            // comma; an empty message goes out as it is.
            if (send_string.Length > 0)
                send_string = DateTime.Now.ToString() + "，" + send_string;

            return_state m_states = new return_state();
            m_states.Config_Command = Config_Command;
            m_states.Reply_Code = return_comm;
            m_states.Reply_Info = send_string;

            // Results go only to the message_callback handler; with no handler attached they are
            // dropped.
            if (message_callback != null)
                message_callback(m_states);
        }

        /// <summary>
        /// Being async void, this returns at its first await, so the dedicated thread ends soon
        /// while the polling goes on in a pool thread inside StartAsync.
        /// </summary>
        private async void RunWorkerAsync()
        {
            await StartAsync();
        }

        private async Task StartAsync()
        {
            await Task.Run(() =>
            {
                // Holds a pool thread for the whole session, sleeping 5 ms between checks until
                // Stop clears IsReady.
                while (IsReady)
                {
                    System.Threading.Thread.Sleep(5);
                }
                // Runs once, after the loop ends, and passes the WorkerThread field.
                KillThread(WorkerThread, true);
            });
        }
    }
}

/*
 * Pushes the configured downloads to each networked bell controller in turn, as one background
 * pass. It resets the shared counters and works out the expected send total from the TaskQueue
 * flags, then reports the start and waits up to a second while IsReady holds. Each controller then
 * runs the enabled steps in a fixed order: bIF8DLParam, bIF8DLMoShiSub, bIF8DLShangPinSub,
 * bIF8DLJiShiType, bIF8DLRoomName. A failed step reports a timeout and moves straight to the next
 * controller. After a final one-second pause it reports the end, clears WorkerThread, starts
 * SendMsgTimer in one mode and updates the PublicVariables download flags.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BribeRo.StaticVariables;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        /// <summary>
        /// Runs as fire-and-forget async void, so the caller cannot await it or observe its
        /// exceptions. Every failure ends in the catch below, which clears the download-in-progress
        /// flag.
        /// </summary>
        async void ThreadTask_BellSetConfig()
        {
            try
            {
                string msg;
                string text = "";
                // Raised before anything else. It is lowered both on the normal path at the end
                // and in the catch, so no exit leaves it set.
                PublicVariables.IsDownloadIngData = true;

                // Every per-run counter starts from zero so nothing carries over from an earlier
                // run. taskcount counts successful steps and is shown as the numerator against
                // TaskTotalCount in the progress messages.
                this.RetryCount = 0;
                this.HeartbeatCount = 0;
                this.ReadTimeout = 0;
                this.SendIndex = 0;
                this.ErrorCount = 0;
                taskcount = 0;
                this.MessageCounter = 0;
                // Reset here so that only a run reaching the end of the try block sets it true
                // again.
                PublicVariables.HasDownloadCompleted = false;
                // Holds the elapsed time for both one-second waits below.
                TimeSpan xx;

                // For each enabled flag, ErrorCount gains one (it is shown as the task-kind count)
                // and SendIndex gains the controller count. Example: 3 controllers with
                // bIF8DLParam and bIF8DLRoomName on gives ErrorCount 2 and SendIndex 6. With no
                // controllers both stay 0.
                int equipmentCount = this.Equipments.Count;
                if (equipmentCount > 0)
                {
                    if (this.TaskQueue.bIF8DLWelcom)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLPoPosal)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLFreeShangPin)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLJiShiType)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.TimerLevelEnabled)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLService)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLRoomName)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLMoShiSub)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLShangPinSub)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                    if (this.TaskQueue.bIF8DLParam)
                    {
                        this.ErrorCount += 1;
                        this.SendIndex += equipmentCount;
                    }
                }

                // Static, so the total is shared across instances. Later success messages print it
                // as the denominator.
                JXDBellBusinessManager.TaskTotalCount = this.SendIndex;
                msg = string.Format("有【{0}】台铃控能连接到网络。要下载的总数量为：{1}！", this.Equipments.Count, this.SendIndex);
                this.ReportResult(Config_Command_Type.IF8Info, return_Type.StartConfig, msg);
                // Polls in 100 ms steps and leaves after about one second. It skips the wait
                // entirely, or cuts it short, once IsReady is false.
                DateTime startTime = DateTime.Now;
                while (this.IsReady)
                {
                    await Task.Delay(100);
                    xx = DateTime.Now - startTime;
                    if (xx.TotalSeconds >= 1)
                    {
                        break;
                    }
                }

                // Each enabled step runs only when its flag is set. A continue from a failed step
                // skips that controller's later steps, its MessageCounter increment and its
                // completion message.
                foreach (var equ in this.Equipments)
                {
                    // MessageCounter + 1 is the controller's position in the progress text,
                    // although MessageCounter only advances for fully completed controllers.
                    msg = string.Format("{0}正在下载铃控【{1}】，铃控数量【{2}/{3}】，任务种类【{4}】", text, equ.m_nEquName, this.MessageCounter + 1, this.Equipments.Count, this.ErrorCount);
                    this.ReportResult(Config_Command_Type.IF8Info, return_Type.Info, msg);

                    if (this.TaskQueue.bIF8DLParam)//参数
                    {
                        if (!this.IsReady)
                        {
                            // Leaves the controller loop, so the end report, the restart and the
                            // flag reset below still run.
                            break;
                        }
                        // Sends BellConfig to this controller. Only a true result counts toward
                        // taskcount.
                        if (this.SendBellCommand(equ.m_nEquName, this.BellConfig, equ))
                        {
                            taskcount++;
                            msg = string.Format("{0}下载终端【{1}】的铃控参数文件成功", text, equ.EquipmentNumber);
                            this.ReportResult(Config_Command_Type.IF8DLParam, return_Type.Success, msg);
                        }
                        else
                        {
                            msg = string.Format("{0}下载终端【{1}】的铃控参数文件超时", text, equ.EquipmentNumber);
                            this.ReportResult(Config_Command_Type.IF8DLParam, return_Type.Timeout, msg);
                            // A short pause between the timeout report and the move-on report.
                            await Task.Delay(100);
                            msg = string.Format("{0}终端【{1}】下载未完成，转到下一台", text, equ.m_nEquName);
                            this.ReportResult(Config_Command_Type.IF8DLParam, return_Type.Info, msg);
                            continue;
                        }
                    }

                    if (this.TaskQueue.bIF8DLMoShiSub)
                    {
                        // RetryCount is set to 0 and later raised to 1, so the attempt number in
                        // the success message is always 1.
                        this.RetryCount = 0;
                        // An empty schedule list also leaves the controller loop, with the same
                        // effect as the not-ready exit above. This happens even after earlier
                        // controllers have been processed.
                        if (this.DeviceConfig.IF8DlMoshis.Count < 1)
                        {
                            break;
                        }
                        this.RetryCount += 1;
                        // HeartbeatCount and ReadTimeout are preset, and IsTaskRunning is raised
                        // before the call. HeartbeatCount is printed as the state in the success
                        // message. This method lowers IsTaskRunning only on the failure path.
                        this.HeartbeatCount = 1;
                        this.ReadTimeout = 0;
                        this.IsTaskRunning = true;
                        // Builds the payload from the IF8DlMoshis list with false as the last
                        // argument. The result is handed to ReceiveDeviceData.
                        string moshiData = this.BuildGroupDescription(equ, this.DeviceConfig.IF8DlMoshis, false);
                        if (this.ReceiveDeviceData(equ, moshiData))
                        {
                            taskcount++;
                            msg = string.Format("{0}下载终端【{1}】播表【spk】文件成功，第【{2}】次，状态【{3}】，任务数量【{4}/{5}】", text, equ.EquipmentNumber, this.RetryCount, this.HeartbeatCount, taskcount, JXDBellBusinessManager.TaskTotalCount);
                            this.ReportResult(Config_Command_Type.IF8DLMoShiSub, return_Type.Info, msg);
                            await Task.Delay(100);
                        }
                        else
                        {
                            msg = string.Format("{0}下载终端【{1}】播表【spk】文件超时", text, equ.EquipmentNumber);
                            this.ReportResult(Config_Command_Type.IF8DLMoShiSub, return_Type.Timeout, msg);
                            msg = string.Format("{0}终端【{1}】下载未完成，转到下一台", text, equ.m_nEquName);
                            this.ReportResult(Config_Command_Type.IF8DLMoShiSub, return_Type.Info, msg);
                            this.IsTaskRunning = false;
                            continue;
                        }
                    }

                    // The same setup as the bIF8DLMoShiSub step, but with no empty-list check. The
                    // IF8DlShangPins payload goes through SyncDownloadData instead.
                    if (this.TaskQueue.bIF8DLShangPinSub)
                    {
                        this.RetryCount = 0;
                        this.RetryCount += 1;
                        this.HeartbeatCount = 1;
                        this.ReadTimeout = 0;
                        this.IsTaskRunning = true;
                        string shangPinData = this.BuildGroupDescription(equ, this.DeviceConfig.IF8DlShangPins, false);
                        if (this.SyncDownloadData(equ, shangPinData))
                        {
                            taskcount++;
                            msg = string.Format("{0}下载终端【{1}】上品包【spk】文件成功，第【{2}】次，状态【{3}】，任务数量【{4}/{5}】", text, equ.EquipmentNumber, this.RetryCount, this.HeartbeatCount, taskcount, JXDBellBusinessManager.TaskTotalCount);
                            this.ReportResult(Config_Command_Type.IF8DLShangPinSub, return_Type.Info, msg);
                            // When IsReady drops after a success, the whole controller loop ends,
                            // not just this controller's remaining steps.
                            if (!this.IsReady)
                            {
                                break;
                            }
                            await Task.Delay(100);
                        }
                        else
                        {
                            msg = string.Format("{0}下载终端【{1}】上品包【spk】文件超时", text, equ.EquipmentNumber);
                            this.ReportResult(Config_Command_Type.IF8DLShangPinSub, return_Type.Timeout, msg);
                            await Task.Delay(100);
                            msg = string.Format("{0}终端【{1}】下载未完成，转到下一台", text, equ.m_nEquName);
                            this.ReportResult(Config_Command_Type.IF8DLShangPinSub, return_Type.Info, msg);
                            this.IsTaskRunning = false;
                            continue;
                        }
                    }

                    if (this.TaskQueue.bIF8DLJiShiType)
                    {
                        // Checks readiness before UploadGroupInfo. This step sets no IsTaskRunning
                        // or counter state, and it reports Success rather than Info on completion.
                        if (!this.IsReady)
                        {
                            break;
                        }
                        if (this.UploadGroupInfo(equ))
                        {
                            taskcount++;
                            msg = string.Format("{0}下载终端【{1}】计时系统文件成功，任务数量【{2}/{3}】", text, equ.EquipmentNumber, taskcount, JXDBellBusinessManager.TaskTotalCount);
                            this.ReportResult(Config_Command_Type.IF8DLJiShiType, return_Type.Success, msg);
                        }
                        else
                        {
                            msg = string.Format("{0}下载终端【{1}】计时系统文件超时", text, equ.EquipmentNumber);
                            this.ReportResult(Config_Command_Type.IF8DLJiShiType, return_Type.Timeout, msg);
                            msg = string.Format("{0}终端【{1}】下载未完成，转到下一台", text, equ.m_nEquName);
                            this.ReportResult(Config_Command_Type.IF8DLJiShiType, return_Type.Info, msg);
                            continue;
                        }
                    }

                    // Unlike the other steps, a false IsReady here only skips the room-name step.
                    // The controller is still counted and reported as completed.
                    if (this.TaskQueue.bIF8DLRoomName && this.IsReady)
                    {
                        this.HeartbeatCount = 1;
                        // ReadTimeout is set to 1 and is printed as the state in the success
                        // message.
                        this.ReadTimeout = 1;
                        this.IsTaskRunning = true;
                        if (this.UploadBellData(equ))
                        {
                            taskcount++;
                            msg = string.Format("{0}下载终端【{1}】房间名称成功，状态【{2}】，任务数量【{3}/{4}】", text, equ.EquipmentNumber, this.ReadTimeout, taskcount, JXDBellBusinessManager.TaskTotalCount);
                            this.ReportResult(Config_Command_Type.IF8DLRoomName, return_Type.Info, msg);
                            if (!this.IsReady)
                            {
                                break;
                            }
                            await Task.Delay(100);
                        }
                        else
                        {
                            msg = string.Format("{0}下载终端【{1}】房间名称超时", text, equ.EquipmentNumber);
                            this.ReportResult(Config_Command_Type.IF8DLRoomName, return_Type.Timeout, msg);
                            msg = string.Format("{0}终端【{1}】下载未完成，转到下一台", text, equ.m_nEquName);
                            this.ReportResult(Config_Command_Type.IF8DLRoomName, return_Type.Info, msg);
                            continue;
                        }
                    }

                    // Reached only when each enabled step succeeded or was skipped. MessageCounter
                    // therefore counts fully completed controllers.
                    await Task.Delay(100);
                    this.MessageCounter += 1;
                    msg = string.Format("{0}铃控【{1}】下载完成", text, equ.m_nEquName);
                    this.ReportResult(Config_Command_Type.IF8Info, return_Type.Info, msg);
                }

                // Unlike the first wait, this one-second pause does not depend on IsReady. It
                // always runs before the end report.
                startTime = DateTime.Now;
                while (true)
                {
                    await Task.Delay(100);
                    xx = DateTime.Now - startTime;
                    if (xx.TotalSeconds >= 1)
                    {
                        break;
                    }
                }

                // DownloadDataDBMode only changes the Mode0/Mode1 prefix of the EndConfig message.
                if (PublicVariables.DownloadDataDBMode)
                {
                    this.ReportResult(Config_Command_Type.IF8Info, return_Type.EndConfig, "Mode0,下载指定铃控设备配置完成");
                }
                else
                {
                    this.ReportResult(Config_Command_Type.IF8Info, return_Type.EndConfig, "Mode1,下载指定铃控设备配置完成");
                }
                // Cleared on this path and in the catch, so WorkerThread is null after any exit.
                this.WorkerThread = null;
                if (!PublicVariables.DownloadDataDBMode)
                {
                    // Outside DB mode, SendMsgTimer is started through the delegate's BeginInvoke
                    // and is not waited on. The flags below may be set while it is still starting.
                    new MethodInvoker(this.SendMsgTimer).BeginInvoke(null, null);
                }

                PublicVariables.IsDownloadIngData = false;
                // Both flags are set only after the end report. A run that throws never gets here,
                // so HasDownloadCompleted stays false.
                PublicVariables.HasDownloadCompleted = true;
                text = null;
            }
            catch
            {
                // The exception is swallowed with no ReportResult call. HasDownloadCompleted keeps
                // the false set at the start, and SendMsgTimer is not started.
                this.WorkerThread = null;
                PublicVariables.IsDownloadIngData = false;
            }
        }
    }
}

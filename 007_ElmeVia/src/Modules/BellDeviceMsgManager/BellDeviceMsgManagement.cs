/*
 * Queues bell alarm messages in memory and moves them into a database send table through
 * VELVODORBellDeviceManager. It also writes bell configuration items and keeps an external watch
 * executable running. AddJXDBellMsg resolves the bell's IP from the registry, appends a
 * BellMsgModel to the shared list and, on the first enqueue, starts a background loop. Every two
 * seconds that loop takes the unsent messages, keeps at least 12 seconds between inserts for the
 * same bell, inserts each message and removes it from the list. Roughly every 15 seconds the loop
 * checks the watch process heartbeat and relaunches the executable when it is stale or missing.
 * Download data, settings and main screen lookups go straight to the managers and do not use the
 * queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using QuaviNex.Common;
using ElmeVia.Common;
using ElmeVia.Modules.ClockTelegraph;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.JXDBellDeviceManagement;
using ElmeVia.Modules.StaticVariables;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using GarviTro.BLL.BRAVAVEXBellDeviceManagement;

namespace ElmeVia.Modules.BellDeviceMsgManager
{
    /// <summary>
    /// 酒鑫隆报警服务管理
    /// </summary>
    public class BellDeviceMsgManagement
    {
        /// <summary>
        /// 仅数据库 广播报警
        /// </summary>
        public static bool JXDBellSendMsgDBMode = true;

        /// <summary>
        /// Maps a bell number to the time of its last successful insert. Only the background loop
        /// reads and writes it, to enforce the per-bell spacing.
        /// </summary>
        private static Dictionary<string, DateTime> _nextAvaTime = new Dictionary<string, DateTime>();

        /// <summary>
        /// Holds the pending messages and doubles as the lock object for every access by callers
        /// and by the loop. Entries stay here until their insert succeeds.
        /// </summary>
        private static List<BellMsgModel> _bellMsgModels;

        /// <summary>
        /// Set by SendMainScreenInfo from the Main_LSHZDH setting parsed as an int. It becomes 0
        /// when that text is empty or not a number.
        /// </summary>
        public static int BellVersion;

        /// <summary>
        /// Set inside the list lock on the first enqueue, so AddJXDBellMsg starts the loop at most
        /// once.
        /// </summary>
        private static bool inited;

        /// <summary>
        /// Second guard inside BellWorkAsync. It is tested and set before the first await, so that
        /// step still runs on the caller's thread while the caller holds the list lock.
        /// </summary>
        private static bool iswork;


        /// <summary>
        /// Does nothing unless the bell service start flag is set. An empty IP is logged and
        /// returns false. Each message gets a fresh GUID as MsgId, which the loop later uses to
        /// find and remove it. Exceptions, including registry read failures raised by
        /// GetBellDeviceIPByNo, are logged here rather than thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddJXDBellMsg(string deviceNo, string roomNo, string msgContent)
        {
            bool success = false;

            if (PublicVariables.BzqStartSuccessed == false)
            {
                return success;
            }

            try
            {
                string deviceIp = GetBellDeviceIPByNo(deviceNo);
                if (string.IsNullOrEmpty(deviceIp))
                {
                    Console.WriteLine(string.Concat("手牌模式> 报警（", deviceNo, "）入队列时，获取对应的报警器IP为空。"));
                    return false;
                }

                BellMsgModel msgModel = new BellMsgModel();
                msgModel.BellNo = deviceNo;
                msgModel.BellIP = deviceIp;
                msgModel.MsgDateTime = DateTime.Now;
                msgModel.RoomNo = roomNo;
                msgModel.MsgContent = msgContent;
                msgModel.MsgAddState = false;
                msgModel.MsgId = Guid.NewGuid().ToString();

                // The add and the first-start check share one lock, so two concurrent first calls
                // cannot both launch the loop.
                lock (_bellMsgModels)
                {
                    _bellMsgModels.Add(msgModel);

                    if (!inited)
                    {
                        inited = true;

                        // StartBellWork returns at the loop's first await, Task.Delay, so this
                        // caller is not held inside the lock for the life of the loop.
                        StartBellWork();
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("酒鑫隆报警器发送消息入队列，出错：" + ex.Message);
            }
            return success;
        }


        /// <summary>
        /// Bypasses the in-memory queue and inserts a bzq_send_data row directly, returning the
        /// manager's result, or false on an empty IP or an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddDownloadDataToJXDBell(string deviceNo, string roomNo, string dataType, string msgContent)
        {
            bool add = false;
            try
            {
                var deviceIp = GetBellDeviceIPByNo(deviceNo);
                if (string.IsNullOrEmpty(deviceIp))
                {
                    Console.WriteLine(string.Concat("手牌模式> 报警（", deviceNo, "）入队列时，获取对应的报警器IP为空。"));
                    return false;
                }

                int deviceNoInt;
                // A device number that is not numeric is stored as sbno 0: "12" gives 12, "A12"
                // gives 0.
                if (!int.TryParse(deviceNo, out deviceNoInt))
                {
                    deviceNoInt = 0;
                }
                bzq_send_data msgModel = new bzq_send_data();
                msgModel.sbno = deviceNoInt;
                msgModel.sendstate = "待发送";
                msgModel.dotime = DateTime.Now;
                msgModel.ip = deviceIp;
                msgModel.roomno = roomNo;
                msgModel.senddata = msgContent;
                msgModel.datatype = dataType;
                msgModel.detailmessage = msgContent;

                add = VELVODORBellDeviceManager.Instance.AddBZQDownloadData(msgModel);
            }
            catch (Exception ex)
            {
                Console.WriteLine("酒鑫隆报警器发送消息入队列，出错：" + ex.Message);
            }
            return add;
        }

        /// <summary>
        /// Passes straight through to the manager, with no local checks or exception handling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DeleteDownloadData()
        {
            return VELVODORBellDeviceManager.Instance.DelBZQDownloadData();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<bzq_send_data> GetDownloadDataList()
        {
            return VELVODORBellDeviceManager.Instance.GetBZQDownloadDatas();
        }


        /// <summary>
        /// Returns the manager's answer for the given id unchanged. Exceptions from the manager
        /// reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBZQSendConnedtion(string sbId)
        {
            return VELVODORBellDeviceManager.Instance.GetBZQSendConnedtion(sbId);
        }


        /// <summary>
        /// Converts a queued BellMsgModel into a bzq_send row marked 待发送 and inserts it through the
        /// manager. obj must be a BellMsgModel; any other type throws InvalidCastException, which
        /// is caught and logged, so the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool BellSendMsgByTCPDBMode(object obj)
        {
            bool success = false;
            try
            {
                bzq_send msgModel = new bzq_send();
                msgModel.dotime = DateTime.Now;
                msgModel.sendstate = "待发送";
                msgModel.ip = ((BellMsgModel)obj).BellIP;
                msgModel.sbno = ((BellMsgModel)obj).BellNo;
                msgModel.roomno = ((BellMsgModel)obj).RoomNo;
                msgModel.sendmessage = ((BellMsgModel)obj).MsgContent;
                msgModel.detailmessage = ((BellMsgModel)obj).MsgContent;

                success = VELVODORBellDeviceManager.Instance.AddBZQSendMsg(msgModel);
            }
            catch (Exception ex)
            {
                Console.WriteLine("酒鑫隆报警器发送消息入队列，出错：" + ex.Message);
            }
            return success;
        }


        /// <summary>
        /// async void wrapper, so the caller cannot await or observe the loop. BellWorkAsync
        /// catches everything inside its loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async void StartBellWork()
        {
            await BellWorkAsync();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task BellWorkAsync()
        {
            if (iswork)
            {
                return;
            }
            iswork = true;

            // The watch check clock starts when the loop starts. With 2-second passes, about 14 s
            // have passed after pass 7 and 16 s after pass 8, so the first check runs around pass
            // 8.
            DateTime lastCheckTime = DateTime.Now;
            while (true)
            {
                try
                {
                    // The delay comes before each pass, so a newly queued message waits at least
                    // about two seconds before it is inserted.
                    await Task.Delay(2000);

                    List<BellMsgModel> msgList = new List<BellMsgModel>();
                    lock (_bellMsgModels)
                    {
                        // Takes a snapshot under the lock and processes it outside the lock, so
                        // callers can keep enqueueing while inserts run.
                        msgList = _bellMsgModels.Where(r => !r.MsgAddState).ToList();
                    }
                    if (msgList == null)
                    {
                        continue;
                    }

                    foreach (BellMsgModel msg in msgList)
                    {
                        // 同一报警器两次发送之间至少间隔12秒
                        if (_nextAvaTime.ContainsKey(msg.BellNo))
                        {
                            DateTime lastTime = _nextAvaTime[msg.BellNo];
                            double seconds = (DateTime.Now - lastTime).TotalSeconds;
                            // Example: the last insert for a bell was at 10:00:00. A pass at
                            // 10:00:12 gives 12 s and skips; a pass at 10:00:13 inserts. Math.Abs
                            // also skips when the clock has gone back by 12 s or less. Skipped
                            // messages stay queued for a later pass. If one pass holds two
                            // messages for the same bell, the first insert updates the time and
                            // the second is deferred.
                            if (Math.Abs(seconds) <= 12)
                            {
                                continue;
                            }
                        }

                        // A failed insert leaves the message queued, and it is retried on every
                        // later pass with no limit.
                        bool sent = BellSendMsgByTCPDBMode(msg);
                        if (sent)
                        {
                            try
                            {
                                if (!_nextAvaTime.ContainsKey(msg.BellNo))
                                {
                                    _nextAvaTime.Add(msg.BellNo, DateTime.Now);
                                }
                                else
                                {
                                    _nextAvaTime[msg.BellNo] = DateTime.Now;
                                }
                            }
                            catch { }

                            // Removal looks the message up again by MsgId under the lock, because
                            // the shared list may have grown since the snapshot was taken.
                            msg.MsgAddState = true;
                            try
                            {
                                lock (_bellMsgModels)
                                {
                                    BellMsgModel sentMsg = _bellMsgModels.FirstOrDefault(r => r.MsgId == msg.MsgId);
                                    if (sentMsg != null)
                                    {
                                        _bellMsgModels.Remove(sentMsg);
                                    }
                                }
                            }
                            catch { }
                        }
                    }

                    // Runs the heartbeat check at most about once per 15 seconds, after the send
                    // pass, whether or not anything was sent.
                    double checkSeconds = Math.Abs((DateTime.Now - lastCheckTime).TotalSeconds);
                    if (checkSeconds > 15)
                    {
                        CheckBellWatchProcess();
                        lastCheckTime = DateTime.Now;
                    }
                }
                catch { }
            }
        }


        /// <summary>
        /// Calls the monitor with restart false, so the watch executable is killed and relaunched
        /// only when its heartbeat record is missing or stale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckBellWatchProcess()
        {
            string watchFileName = PublicVariables.Current_BZQ_Watch_FileName;
            BellDeviceStatusMonitoring(watchFileName, false);
        }


        /// <summary>
        /// Reads registry values and upserts a fixed set of bzq_set items, adding any item that is
        /// missing. For items that already exist, only host, time and auto are written back with
        /// UpdateBzqSetMode; the rest are changed only on the objects in the returned list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitBellDeviceParams()
        {
            // A missing key or value yields null through the ?. chain. The Win variant appends
            // "Win" to the text, for example "D:\audio\" becomes "D:\audio\Win", and a null
            // directory gives just "Win".
            string bzqAudioLibraryDir = (Microsoft.Win32.Registry.CurrentUser).OpenSubKey(@"SOFTWARE\TZXBMS\Bell\audio")?.GetValue("bzqAudioLibraryDir")?.ToString();
            string bzqAudioLibraryDirWin = bzqAudioLibraryDir + @"Win";

            List<bzq_set> _bell_params = VELVODORBellDeviceManager.Instance.GetBellDeviceParams();

            bzq_set setModel = _bell_params.FirstOrDefault(r => r.SetItem == "ip");
            if (setModel != null)
            {
                setModel.SetValue = QuaviNex.Common.Computer.LocalIPAddress;
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "ip";
                setModel.SetValue = QuaviNex.Common.Computer.LocalIPAddress;
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }


            setModel = _bell_params.FirstOrDefault(r => r.SetItem == "audioDir");
            if (setModel != null)
            {
                setModel.SetValue = bzqAudioLibraryDir;
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "audioDir";
                setModel.SetValue = bzqAudioLibraryDir;
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }

            setModel = _bell_params.FirstOrDefault(r => r.SetItem == "win_audioDir");
            if (setModel != null)
            {
                setModel.SetValue = bzqAudioLibraryDirWin;
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "win_audioDir";
                setModel.SetValue = bzqAudioLibraryDirWin;
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }

            setModel = _bell_params.FirstOrDefault(r => r.SetItem == "note");
            if (setModel != null)
            {
                setModel.SetValue = "1";
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "note";
                setModel.SetValue = "1";
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }

            setModel = _bell_params.FirstOrDefault(r => r.SetItem == "power");
            if (setModel != null)
            {
                setModel.SetValue = "10";
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "power";
                setModel.SetValue = "10";
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }

            setModel = _bell_params.FirstOrDefault(r => r.SetItem == "zone");
            if (setModel != null)
            {
                setModel.SetValue = "1";
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "zone";
                setModel.SetValue = "1";
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }


            string bzqmc = (Microsoft.Win32.Registry.CurrentUser).OpenSubKey(@"SOFTWARE\TZXBMS")?.GetValue("bzqmc")?.ToString();

            bzq_set setMode = _bell_params.FirstOrDefault(r => r.SetItem == "host");
            if (setMode != null)
            {
                // host holds a comma-separated list that grows by whole-entry match. For example,
                // "PC1,PC2" plus bzqmc "PC3" becomes "PC1,PC2,PC3", and "PC2" leaves it unchanged.
                string[] nums = setMode.SetValue.ToString().Split(',');
                if (!nums.Contains(bzqmc))
                    setMode.SetValue += "," + bzqmc;

                VELVODORBellDeviceManager.Instance.UpdateBzqSetMode(setMode);
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "host";
                setModel.SetValue = bzqmc;
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }


            setMode = _bell_params.FirstOrDefault(r => r.SetItem == "time");
            if (setMode != null)
            {
                // The time value is chosen only by the current database name, and is overwritten
                // on every call.
                setMode.SetValue = (PublicVariables.CurrentVersion.CurrentDBName == "brivimex") ? "0,2,3" : "0,1,2";
                VELVODORBellDeviceManager.Instance.UpdateBzqSetMode(setMode);
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "time";
                setModel.SetValue = (PublicVariables.CurrentVersion.CurrentDBName == "brivimex")? "0,2,3": "0,1,2";
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }


            // bzqAutoStart：1代表开启开机自动启动报警器服务，0 代表关闭开机自动启动报警器服务
            string bzqAutoStart = (Microsoft.Win32.Registry.CurrentUser).OpenSubKey(@"SOFTWARE\TZXBMS")?.GetValue("bzqAutoStart")?.ToString();
            // auto copies the registry flag as stored, and is null when the key or value is
            // absent.
            setMode = _bell_params.FirstOrDefault(r => r.SetItem == "auto");
            if (setMode != null)
            {
                setMode.SetValue = bzqAutoStart;
                VELVODORBellDeviceManager.Instance.UpdateBzqSetMode(setMode);
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "auto";
                setModel.SetValue = bzqAutoStart;
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }

            // 更新报警启动器路径
            string i82StartPath = (Microsoft.Win32.Registry.CurrentUser).OpenSubKey(@"SOFTWARE\TZXBMS\Bell\filepath")?.GetValue("filepath")?.ToString();
            // The launcher path comes from a separate registry key and is null when that key or
            // value is missing.
            setMode = _bell_params.FirstOrDefault(r => r.SetItem == "bzq_path");
            if (setMode != null)
            {
                setMode.SetValue = i82StartPath;
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "bzq_path";
                setModel.SetValue = i82StartPath;
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }

            setModel = _bell_params.FirstOrDefault(r => r.SetItem == "kills");
            if (setModel != null)
            {
                setModel.SetValue = "i82aSeverWin";
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "kills";
                setModel.SetValue = "i82aSeverWin";
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }

            setModel = _bell_params.FirstOrDefault(r => r.SetItem == "Main_LSHZDH");
            if (setModel != null)
            {
                setModel.SetValue = "1";
            }
            else
            {
                setModel = new bzq_set();
                setModel.SetItem = "Main_LSHZDH";
                setModel.SetValue = "1";
                VELVODORBellDeviceManager.Instance.AddBzqSetMode(setModel);
            }
        }


        /// <summary>
        /// Walks a chain of lookups and returns silently at the first missing step: start flag,
        /// Main_LSHZDH equal to 1, room record, then clock relation. For example, a setting of "2"
        /// or "" stops at the version check. BellVersion is updated as a side effect even when the
        /// method stops there. Exceptions are swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SendMainScreenInfo(string roomNo)
        {
            if (PublicVariables.BzqStartSuccessed == false)
            {
                return;
            }
            try
            {
                string BroadcastBell = GetBroadcastBell("报警器");

                int bzqVersion = 0;
                int.TryParse(BroadcastBell, out bzqVersion);
                BellVersion = bzqVersion;
                if (bzqVersion != 1)
                {
                    return;
                }
                var roomModel = RoomInfoManager.Instance.getCzzlLbModelByNo(roomNo);
                if (roomModel == null)
                {
                    return;
                }

                var clockRelation = ClockTelegraphManager.Instance.GetBellClockByRoom(roomModel.pk);
                if (clockRelation == null)
                {
                    return;
                }
                bool noBroad;
                string exParams = "";
                // The room's v_id is passed for both id arguments. The out values are not used
                // here.
                ClockTelegraphOperation.Instance.GetRoomManagerInfo(clockRelation.v_id.ToString(), clockRelation.v_id.ToString(), out noBroad, out exParams);
            }
            catch { }
        }

        public BellDeviceMsgManagement()
        {
        }

        /// <summary>
        /// Gives every static field its starting value before the first static member is used.
        /// </summary>
        static BellDeviceMsgManagement()
        {
            JXDBellSendMsgDBMode = true;
            _nextAvaTime = new Dictionary<string, DateTime>();
            _bellMsgModels = new List<BellMsgModel>();

            BellVersion = 0;
            inited = false;
            iswork = false;
        }



        /// <summary>
        /// Returns the Main_LSHZDH value stored under the given group name. It returns an empty
        /// string when the setting is absent or the lookup throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetBroadcastBell(object broadcastClock)
        {
            string _Main_LSHZDH = "";
            try
            {
                base_bzq_parameter_setting setting = ClockTelegraphManager.Instance.GetjccsModelByKey((string)broadcastClock, "Main_LSHZDH");
                if (setting != null)
                {
                    _Main_LSHZDH = setting.v_value;
                }
            }
            catch { }

            return _Main_LSHZDH;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetBellDeviceIPByNo(object no)
        {
            string bellIp = "";
            using (RegistryKey bellKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TZXBMS\Bell", false))
            {
                bellIp = (string)bellKey.GetValue((string)no);
                try
                {
                    if (string.IsNullOrEmpty(bellIp))
                    {
                        bellIp = "";
                    }
                    if (bellIp.IndexOf('\0') > 0)
                    {
                        bellIp = bellIp.Substring(0, bellIp.IndexOf('\0'));
                    }
                    Match match = Regex.Match(bellIp, @"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}");
                    if (match.Success)
                    {
                        bellIp = match.Value;
                    }
                }
                catch { }
            }
            return bellIp;
        }

        #region BellSendMsgToBellDevice

        /// <summary>
        /// With restart true, expired send rows are deleted and any running instances are killed.
        /// With restart false, a missing process record, a null dogtime or a heartbeat more than 60
        /// s off switches to killing. Example: a heartbeat 70 s old causes a kill and relaunch; one
        /// 45 s old with the process running does nothing. The executable is started only when no
        /// instance is left and the file exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BellDeviceStatusMonitoring(object fileName, bool restart = true)
        {
            if (PublicVariables.BzqStartSuccessed == false)
            {
                return;
            }

            try
            {
                if (restart)
                {
                    VELVODORBellDeviceManager.Instance.DeleExpiredBZQSendMsgs();
                }
                else
                {
                    // 守护进程超过60秒没有心跳，则重新启动
                    r_procewatch ps = (r_procewatch)VELVODORBellDeviceManager.Instance.GetBZQProcess();
                    if (ps == null || ps.dogtime == null)
                    {
                        restart = true;
                    }
                    else
                    {
                        TimeSpan tss = DateTime.Now - ps.dogtime.Value;
                        if (Math.Abs(tss.TotalSeconds) > 60)
                        {
                            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " 报警守护进程心跳超时，重新启动。");
                            restart = true;
                        }
                    }
                }

                // The process name is the file name without its extension, for example
                // "C:\bzq\watch.exe" gives "watch". A nonzero result means an instance is running
                // and was left alone.
                int state = BellDeviceStatus(Path.GetFileNameWithoutExtension((string)fileName), restart);
                if (state != 0)
                {
                    return;
                }

                if (!File.Exists((string)fileName))
                {
                    return;
                }

                // The taskbar is refreshed before and after the launch.
                ElmeVia.Common.TaskBarUtil.RefreshAsync();

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = (string)fileName;
                System.Diagnostics.Process.Start(startInfo);

                ElmeVia.Common.TaskBarUtil.RefreshAsync();
            }
            catch { }
        }

        /// <summary>
        /// Returns 0 when no process has that name, or after Kill has been called on every match.
        /// Otherwise it returns the Id of the last match in the array. Kill does not wait for the
        /// process to exit, so a relaunch can overlap with an instance that is still shutting down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int BellDeviceStatus(object ExeFileName, bool kill = true)
        {
            int processId = 0;
            Process[] prs = Process.GetProcessesByName((string)ExeFileName);

            if (prs == null || prs.Count() == 0)
            {
                return 0;
            }

            if (kill)
            {
                foreach (Process procey in prs)
                {
                    procey.Kill();
                }
                return 0;
            }

            foreach (Process procey in prs)
            {
                processId = procey.Id;
            }

            return processId;
        }


        #endregion
    }
}

/*
 * Runs a per-device configuration download to each Equipment in EquList on a background thread.
 * Start first checks that every step enabled in the TaskList has its data in Config, or in
 * IF8Config for parameters, and then launches DownloadThreadProc. For each device the thread runs
 * the enabled steps in a fixed order. Each step builds a byte buffer or struct, resets a shared
 * AutoResetEvent in SharedValueStore, and sends through SmartBellNative.SendConfigMessage. It then
 * waits up to MaxReplyTimeSpn seconds for OnEquipmentCommand to set that event when the device
 * answers. Multi-packet steps share the group, item and sent counters with the Download*Sub and
 * DownloadRoomName builders, which also signal the event themselves once nothing is left to send,
 * and all progress reaches the caller through message_callback and the EquCount, Taskcount and
 * TotalTaskCount properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using BribeRo.StaticVariables;
using SharedState;
using StructMarshalling;
using SmartBellInterop;

namespace BribeRo
{
    public partial class Equs
    {
        #region 定义callback委托函数
        /// <summary>
        /// Signature of message_callback; every start, progress, success, timeout and end notice
        /// that NotifyUI builds is delivered as one return_state through it.
        /// </summary>
        public delegate void MESSAGE_CALLBACK_IF8Config(return_state sender);//读取集控主板指令回调函数
        #endregion

        /// <summary>
        /// 线程
        /// </summary>
        private Thread m_thread = null;//下载任务线程


        /// <summary>
        /// 任务列表
        /// </summary>
        private TaskList m_task_list;//任务列表
        #region 读取线程控制变量
        /// <summary>
        /// Run flag polled by DownloadThreadProc before most steps. Clearing it through Stop or
        /// TaskTreadContonl makes the thread leave at its next check, but a wait already in
        /// progress still runs until its reply or timeout.
        /// </summary>
        private bool m_thread_control = false;//读取线程控制变量
        #endregion

        /// <summary>
        /// 集控设备列表
        /// </summary>
        private List<Equipment> m_equ_list;//设备列表
        /// <summary>
        /// Source of every list sent to the devices: welcome and proposal text, free ShangPin,
        /// JiShi type and level, service, room names, and the MoShi and ShangPin groups. The
        /// constructor puts a new Config here, so Configdata must be filled before Start.
        /// </summary>
        private Config m_cfg;

        /// <summary>
        /// 分组下发是否完成
        /// </summary>
        private bool m_b_group_done;
        /// <summary>
        /// 分组是否仍在下发
        /// </summary>
        private bool m_b_sending;
        /// <summary>
        /// 当前分组序号
        /// </summary>
        private int m_i_group_index;
        /// <summary>
        /// 当前分组已发送个数
        /// </summary>
        private int m_i_sent_count;
        /// <summary>
        /// 当前分组下一个待发送项
        /// </summary>
        private int m_i_item_index;
        /// <summary>
        /// 启用的任务类型数
        /// </summary>
        private int m_i_task_types;


        /// <summary>
        /// Order matters here: OnEquipmentCommand is registered with the device event hub before
        /// InitSignals creates the reply events, which is why each case in OnEquipmentCommand tests
        /// its event for null before setting it.
        /// </summary>
        public Equs()
        {
            // Runs the bootstrap warm-up before anything else in the constructor touches the
            // device layer.
            InitializeDevice();
            InitializeInstance(this);
            // Routes device replies into OnEquipmentCommand, which turns the command type into a
            // Set on the matching reply event.
            SendToHost(new BellDeviceBridge.DeviceEventHub.EquipmentCommandHandler(OnEquipmentCommand));
            // Creates the twelve AutoResetEvents the download steps wait on. They are static
            // members of SharedValueStore, so constructing another Equs replaces the events an
            // earlier instance uses.
            InitSignals();

            m_task_list = new TaskList();
            m_cfg = new Config();
            ClearTaskList(m_task_list);
            // Default reply timeout of 30 seconds. Every wait multiplies it by 1000 to get
            // milliseconds, so one timed-out step costs 30 seconds before the thread moves on.
            m_i_MaxReplyTimeSpn = 30;

            // No thread runs yet; StartTaskThread raises this flag just before it starts one.
            m_thread_control = false;
        }

        #region 全局变量
        /// <summary>
        /// Reply timeout in seconds used by every WaitForSignal call in DownloadThreadProc. Values
        /// above 2147483 make the millisecond product overflow int.
        /// </summary>
        private int m_i_MaxReplyTimeSpn;
        /// <summary>
        /// Handlers are invoked synchronously by NotifyUI, mostly on the download thread, so a
        /// handler that touches UI controls has to move that work to the UI thread itself.
        /// </summary>
        public event MESSAGE_CALLBACK_IF8Config message_callback;//读取分机信息回调事件

        /// <summary>
        /// 等待集控返回指令最大时间
        /// </summary>
        public int MaxReplyTimeSpn
        {
            // Read at each wait, so a change made during a pass takes effect at the next step.
            set { m_i_MaxReplyTimeSpn = value; }
            get { return m_i_MaxReplyTimeSpn; }
        }
        /// <summary>
        /// Direct access to the run flag. Setting it false has the same effect as Stop; setting it
        /// true does not start a thread.
        /// </summary>
        public bool TaskTreadContonl
        {
            set { m_thread_control = value; }
            get { return m_thread_control; }
        }

        /// <summary>
        /// 任务列表
        /// </summary>
        public TaskList TaskList
        {
            // The running thread reads these flags again at every step, so replacing the list
            // during a pass changes which steps later devices get; the totals were already counted
            // at the start of the pass.
            set { m_task_list = value; }
            get { return m_task_list; }
        }

        /// <summary>
        /// 维护集控设备列表
        /// </summary>
        public List<Equipment> EquList
        {
            // DownloadThreadProc locks this list object for the whole device loop, so other code
            // that locks the same list waits until the pass ends. Replacing the reference during a
            // pass does not release that lock.
            set { m_equ_list = value; }
             get { return m_equ_list; }
        }
        /// <summary>
        /// 维护菜单集合
        /// </summary>
        public Config Configdata
        {
            // Start only checks that the lists for enabled steps exist; the send methods read this
            // object again each time they build a buffer.
            set { m_cfg = value; }
             get { return m_cfg; }
        }

        /// <summary>
        /// Devices whose enabled steps all ran to the end of the loop body; a device left by a
        /// timeout continue is not counted.
        /// </summary>
        int m_equCount = 0;
        /// <summary>
        /// Incremented once per completed step on a device, not once per packet, so paged steps
        /// count as one.
        /// </summary>
        int m_taskcount = 0;
        /// <summary>
        /// Planned step total, devices times enabled step types. DownloadThreadProc computes it
        /// before the one-second pause and again after it.
        /// </summary>
        int m_iTotalTaskCount = 0; 
       
        /// <summary>
        /// 已完成设备数
        /// </summary>
        public  int EquCount
        {
            get { return m_equCount; }
        }

        /// <summary>
        /// 当前个数
        /// </summary>
        public int Taskcount
        {
            get { return m_taskcount; }
        }
        /// <summary>
        /// 任务总数
        /// </summary>
        public int TotalTaskCount
        {
            get { return m_iTotalTaskCount; }
        }
        /// <summary>
        /// Parameter source for DownloadEquParam; Start rejects a run with bIF8DLParam set while
        /// this is null.
        /// </summary>
        IF8Config _if8cfg;
        /// <summary>
        /// 前台菜单配置属性
        /// </summary>
        public IF8Config IF8Config
        {
            get { return _if8cfg; }
            set { _if8cfg = value; }
        }
        #endregion

        #region 全局方法
        /// <summary>
        /// 开启读取集控订阅任务标志
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            // At least one device is needed. The null test comes first so CountEqus is never
            // called on a null list, where reading Count would throw.
            if (m_equ_list == null || CountEqus(m_equ_list) < 1)
            {
                // Each failed check sends its own string-table message with the
                // Config_Command_Type of the failing step and the DataWrong code, so the caller
                // can tell which step lacked data.
                NotifyUI(Config_Command_Type.IF8Info, return_Type.DataWrong, (string)LookupText(130));
                return false;
            }
            // Each enabled step is checked against the data it will send. The first missing list
            // ends Start with false, and no thread is started and nothing is sent.
            if (m_task_list.bIF8DLFreeShangPin)
            {
                if (GetFreeShangPinItems(m_cfg) == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLFreeShangPin, return_Type.DataWrong, (string)LookupText(156));
                    return false;
                }
            }
            if (m_task_list.bIF8DLJiShiType)
            {
                if (GetJiShiTypeItems(m_cfg) == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLJiShiType, return_Type.DataWrong, (string)LookupText(178));
                    return false;
                }
            }
            // TimerLevelEnabled gates the JiShi level step and is checked against IF8DlJishiLevel.
            if (m_task_list.TimerLevelEnabled)
            {
                if (GetJiShiLevelItems(m_cfg) == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLJiShiLevel, return_Type.DataWrong, (string)LookupText(200));
                    return false;
                }
            }
            if (m_task_list.bIF8DLService)
            {
                if (GetServiceItems(m_cfg) == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLService, return_Type.DataWrong, (string)LookupText(222));
                    return false;
                }
            }
            if (m_task_list.bIF8DLRoomName)
            {
                if (GetRoomNameItems(m_cfg) == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.DataWrong, (string)LookupText(244));
                    return false;
                }
            }
            // Both MoShi steps depend on IF8DlMoshis. The sub step also needs SubGroups on every
            // main group, because DownloadMoShiSub reads Count from it.
            if (m_task_list.bIF8DLMoShiMain)
            {
                if (m_cfg.IF8DlMoshis == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.DataWrong, (string)LookupText(266));
                    return false;
                }
            }
            if (m_task_list.bIF8DLMoShiSub)
            {
                if (m_cfg.IF8DlMoshis == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.DataWrong, (string)LookupText(292));
                    return false;
                }
                // Every main group's sub groups are checked here.
                if (CountItems(m_cfg.IF8DlMoshis) > 0)
                {
                    // An empty main group list passes this check; the thread's group loop then
                    // runs zero times for that device.
                    if (m_cfg.IF8DlMoshis.Any(g => g.SubGroups == null))
                    {
                        NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.DataWrong, (string)LookupText(292));
                        return false;
                    }
                }
            }
            if (m_task_list.bIF8DLShangPinMain)
            {
                if (m_cfg.IF8DlShangPins == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.DataWrong, (string)LookupText(318));
                    return false;
                }
            }
            if (m_task_list.bIF8DLShangPinSub)
            {
                if (m_cfg.IF8DlShangPins == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.DataWrong, (string)LookupText(340));
                    return false;
                }
                if (CountItems(m_cfg.IF8DlShangPins) > 0)
                {
                    // Same SubGroups rule as for MoShi, applied to the ShangPin groups that
                    // DownloadShangPinSub pages through.
                    if (m_cfg.IF8DlShangPins.Any(g => g.SubGroups == null))
                    {
                        NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.DataWrong, (string)LookupText(340));
                        return false;
                    }
                }
            }
            if (m_task_list.bIF8DLParam)
            {
                // DownloadEquParam reads every parameter field from IF8Config, so a null config is
                // caught here, before the download thread starts.
                if (_if8cfg == null)
                {
                    NotifyUI(Config_Command_Type.IF8DLParam, return_Type.DataWrong, (string)LookupText(362));
                    return false;
                }
            }
            // All checks passed. If a thread from an earlier Start is still set, StartTaskThread
            // only reports it, and this method still returns true.
            StartTaskThread();

            return true;
        }
        /// <summary>
        /// 关闭读取集控订阅任务标志
        /// </summary>
        public void Stop()
        {
            // Does not wait for the thread and does not cut short a pending reply wait. The thread
            // sees the flag at its next check and returns, and on that path the EndConfig notice
            // is not sent.
            m_thread_control = false;

        }
        /// <summary>
        /// 开启读取集控订阅任务线程
        /// </summary>
        private void StartTaskThread()
        {
            // Only one download thread at a time; DownloadThreadProc clears m_thread when it
            // leaves.
            if (m_thread != null)
            {
                NotifyUI(Config_Command_Type.IF8Info, return_Type.DataWrong, (string)LookupText(384));
                return;
            }
            // DownloadThreadProc runs the whole pass on this thread and clears m_thread when it
            // leaves.
            m_thread = new Thread(new ThreadStart(DownloadThreadProc));
            SetThreadName(m_thread, LookupText(434));
            // Background thread, so a running download does not keep the process alive at exit.
            SetThreadBackground(m_thread, true);
            // Raised before the thread starts, so the thread's first poll of the flag sees true.
            m_thread_control = true;
            StartThread(m_thread);
        }
        #endregion

        #region 读取集控任务线程函数


        /// <summary>
        /// 读取集控任务线程函数
        /// </summary>
        private void DownloadThreadProc()
        {
            // xI8 and xDk time the one-second pauses before and after the device loop.
            DateTime xI8;
            TimeSpan xDk;
            string strGorup;
            string strInfo;

            int iCt;
            List<Equipment> lt;
            bool lk;
            bool bFinished = false;

            // Prefix text passed as the first argument of every progress message in this pass.
            strGorup = (string)LookupText(446);
            // The counters shared with the Download*Sub and DownloadRoomName builders, and the
            // public progress counters, all restart at zero for each pass.
            m_i_group_index = 0;
            m_i_sent_count = 0;
            m_i_item_index = 0;
            m_iTotalTaskCount = 0;
            m_i_task_types = 0;
            m_taskcount = 0;
            m_equCount = 0;
            // Cleared here and set again only at the normal end, so readers see false for the
            // whole pass and also after an early return.
            BribeRo.StaticVariables.PublicVariables.HasDownloadCompleted = false;
            // Total is the device count times the number of enabled step types. With 3 devices and
            // only bIF8DLParam and bIF8DLWelcom set, m_i_task_types is 2 and m_iTotalTaskCount is
            // 6.
            iCt = CountEqus(m_equ_list);
            if (iCt > 0)
            {
                if (m_task_list.bIF8DLWelcom)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLPoPosal)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLFreeShangPin)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLJiShiType)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.TimerLevelEnabled)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLService)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLMoShiMain)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLShangPinMain)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLRoomName)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLMoShiSub)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLShangPinSub)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
                if (m_task_list.bIF8DLParam)
                {
                    m_i_task_types++;
                    m_iTotalTaskCount += iCt;
                }
            }
            // Announces the plan to the caller with the StartConfig code before any device is
            // contacted.
            strInfo = string.Format((string)LookupText(456), CountEqus(m_equ_list), m_iTotalTaskCount);
            NotifyUI(Config_Command_Type.IF8Info, return_Type.StartConfig, strInfo);

            // Waits one second, checking every 50 ms, or less if the run flag is cleared. A
            // cleared flag does not end the pass here; the device loop checks it again.
            xI8 = GetNow();
            while (m_thread_control)
            {
                Pause(50);
                xDk = GetElapsed(GetNow(), xI8);
                if (xDk.TotalSeconds >= 1)
                {
                    break;
                }
            }
            // Recomputes the total from the list as it stands after the pause, using the step
            // count found earlier.
            m_iTotalTaskCount = CountEqus(m_equ_list) * m_i_task_types;

            // Takes the list's monitor for the whole device loop. lk records whether Enter took
            // the lock, so the finally block releases it only in that case, even if Enter itself
            // throws.
            lt = m_equ_list;
            lk = false;
            try
            {
                Monitor.Enter(lt, ref lk);
                // Each device runs its enabled steps in this order: parameters, welcome, proposal,
                // MoShi main, MoShi sub, ShangPin main, ShangPin sub, service, free ShangPin,
                // JiShi type, JiShi level, room names. A timeout in a single-reply step uses
                // continue, which skips that device's remaining steps and leaves EquCount
                // unchanged. A sub-group page timeout instead breaks out of the device loop
                // altogether.
                foreach (Equipment q in m_equ_list)
                {
                    // Set by the MoShi or ShangPin sub-group page loops so the enclosing loops can
                    // stop after a page times out.
                    bool bTimeout = false;
                    // The position shown is m_equCount + 1. It equals the device's place in the
                    // list only while no earlier device was skipped by a timeout.
                    strInfo = string.Format((string)LookupText(564), strGorup, q.m_nEquName, m_equCount + 1, CountEqus(m_equ_list), m_i_task_types);
                    NotifyUI(Config_Command_Type.IF8Info, return_Type.Info, strInfo);

                    // Pattern of the single-reply steps: check the run flag, send (the sender
                    // resets the reply event first), wait up to MaxReplyTimeSpn seconds, then
                    // either count and report success, or report a timeout and move on to the next
                    // device.
                    if (m_task_list.bIF8DLParam)
                    {
                        // A return inside the try still passes through the finally block, which
                        // releases the list lock and clears m_thread. The EndConfig notice and the
                        // completion flag at the end are skipped.
                        if (!m_thread_control)
                        {
                            return;
                        }
                        // The equipment name is what DownloadEquParam writes into both the room
                        // number and area number fields.
                        DownloadEquParam((string)GetEquName(q), _if8cfg, q);//下载IF8参数
                        // The third argument is WaitOne's exitContext flag; false keeps the
                        // current synchronization context during the wait.
                        if (WaitForSignal(SharedValueStore.EquParamReply, m_i_MaxReplyTimeSpn * 1000, false))
                        {
                            m_taskcount++;
                            strInfo = string.Format((string)LookupText(676), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLParam, return_Type.Success, strInfo);
                            strInfo = string.Format((string)LookupText(716), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLParam, return_Type.Info, strInfo);
                        }
                        else
                        {
                            strInfo = string.Format((string)LookupText(772), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLParam, return_Type.Timeout, strInfo);
                            Pause(50);
                            strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                            NotifyUI(Config_Command_Type.IF8DLParam, return_Type.Info, strInfo);
                            continue;
                        }
                    }
                    if (m_task_list.bIF8DLWelcom)
                    {
                        if (!m_thread_control)
                        {
                            return;
                        }
                        // GetWelcomeItems returns the text that SendWelcome copies into unmanaged
                        // memory as ANSI bytes before sending.
                        SendWelcomeItems(q, GetWelcomeItems(m_cfg));//下载欢迎词
                        if (WaitForSignal(SharedValueStore.EquWelcomeReply, m_i_MaxReplyTimeSpn * 1000, false))
                        {
                            m_taskcount++;
                            strInfo = string.Format((string)LookupText(876), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLWelcom, return_Type.Success, strInfo);
                            strInfo = string.Format((string)LookupText(716), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLWelcom, return_Type.Info, strInfo);
                        }
                        else
                        {
                            strInfo = string.Format((string)LookupText(914), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLWelcom, return_Type.Timeout, strInfo);
                            strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                            NotifyUI(Config_Command_Type.IF8DLWelcom, return_Type.Info, strInfo);
                            continue;
                        }
                    }
                    if (m_task_list.bIF8DLPoPosal)
                    {
                        if (!m_thread_control)
                        {
                            return;
                        }
                        SendProposalItems(q, GetProposalItems(m_cfg));//下载广告词
                        if (WaitForSignal(SharedValueStore.EquProposalReply, m_i_MaxReplyTimeSpn * 1000, false))
                        {
                            m_taskcount++;
                            strInfo = string.Format((string)LookupText(958), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLPoPosal, return_Type.Success, strInfo);
                            strInfo = string.Format((string)LookupText(716), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLPoPosal, return_Type.Info, strInfo);
                        }
                        else
                        {
                            strInfo = string.Format((string)LookupText(998), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLPoPosal, return_Type.Timeout, strInfo);
                            strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                            NotifyUI(Config_Command_Type.IF8DLPoPosal, return_Type.Info, strInfo);
                            continue;
                        }
                    }
                    // Two phases: RequestMoShiMain sends an empty packet and waits for the device
                    // to acknowledge, then DownloadMoShiMain sends the group list and waits on the
                    // same event. Only the second phase counts as a finished step.
                    if (m_task_list.bIF8DLMoShiMain)
                    {
                        if (m_thread_control)
                        {
                            // RequestMoShiMain resets MoShiMainReply before sending, so an earlier
                            // leftover Set cannot end this wait.
                            RequestMoShiMain(q);
                            if (WaitForSignal(SharedValueStore.MoShiMainReply, m_i_MaxReplyTimeSpn * 1000, false))
                            {
                                strInfo = string.Format((string)LookupText(1044), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.Info, strInfo);
                                if (!m_thread_control)
                                {
                                    return;
                                }
                                Pause(50);
                            }
                            else
                            {
                                strInfo = string.Format((string)LookupText(1084), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.Timeout, strInfo);
                                strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.Info, strInfo);
                                continue;
                            }
                            if (m_thread_control)
                            {
                                // With no MoShi groups configured, the whole pass ends here
                                // through the finally block, for this device and all later ones.
                                if (CountItems(m_cfg.IF8DlMoshis) < 1)
                                {
                                    return;
                                }
                                // DownloadMoShiMain resets the event again before the list packet.
                                // If it meets an invalid ID it returns without sending, and the
                                // wait then ends only by a late reply or the timeout.
                                DownloadMoShiMain(q, m_cfg.IF8DlMoshis);
                                if (WaitForSignal(SharedValueStore.MoShiMainReply, m_i_MaxReplyTimeSpn * 1000, false))
                                {
                                    m_taskcount++;
                                    strInfo = string.Format((string)LookupText(1130), strGorup, GetEquNo(q), CountItems(m_cfg.IF8DlMoshis));
                                    NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.Info, strInfo);
                                    Pause(50);
                                    strInfo = string.Format((string)LookupText(1184), strGorup, GetEquNo(q));
                                    NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.Success, strInfo);
                                    if (!m_thread_control)
                                    {
                                        // This break is not inside an inner loop, so it leaves the
                                        // device loop itself and the pass goes on to the end
                                        // notice.
                                        break;
                                    }
                                    Pause(50);
                                }
                                else
                                {
                                    strInfo = string.Format((string)LookupText(1224), strGorup, GetEquNo(q));
                                    NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.Timeout, strInfo);
                                    strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                    NotifyUI(Config_Command_Type.IF8DLMoShiMain, return_Type.Info, strInfo);
                                    continue;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    // An acknowledgement comes first, then every main group's sub groups are sent
                    // in pages. Each pass of the while loop calls DownloadMoShiSub, which sends up
                    // to 10 sub groups starting at m_i_item_index, or sets m_b_group_done and
                    // signals the event itself once all have been sent.
                    if (m_task_list.bIF8DLMoShiSub)
                    {
                        if (m_thread_control)
                        {
                            RequestMoShiSub(q);
                            if (WaitForSignal(SharedValueStore.MoShiSubReply, m_i_MaxReplyTimeSpn * 1000, false))
                            {
                                strInfo = string.Format((string)LookupText(1270), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.Info, strInfo);
                                if (!m_thread_control)
                                {
                                    return;
                                }
                                Pause(50);
                            }
                            else
                            {
                                strInfo = string.Format((string)LookupText(1310), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.Timeout, strInfo);
                                strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.Info, strInfo);
                                continue;
                            }
                        }
                        // m_i_group_index is 1-based and appears in the progress text together
                        // with m_i_sent_count.
                        m_i_group_index = 0;
                        foreach (MainGroup tmpmg in m_cfg.IF8DlMoshis)
                        {
                            m_i_group_index++;
                            // Paging state restarts for each main group; DownloadMoShiSub reads
                            // and advances these fields.
                            m_i_sent_count = 0;
                            m_i_item_index = 0;
                            m_b_sending = true;
                            // Example with 23 sub groups: three calls send 10, 10 and 3 entries,
                            // leaving m_i_sent_count at 10, 20 and 23. The fourth call finds 23 >=
                            // 23, sets m_b_group_done and signals, so the wait returns at once and
                            // the loop breaks with a success notice.
                            while (m_b_sending)
                            {
                                // tmpmg.ID is written in front of every page, so the device learns
                                // which main group the entries belong to.
                                DownloadMoShiSub(q, tmpmg.SubGroups, tmpmg.ID);
                                if (WaitForSignal(SharedValueStore.MoShiSubReply, m_i_MaxReplyTimeSpn * 1000, false))
                                {
                                    // The done flag is cleared before leaving, so the next group
                                    // and the later paged steps start with it false.
                                    if (m_b_group_done)
                                    {
                                        m_b_group_done = false;
                                        strInfo = string.Format((string)LookupText(1356), strGorup, GetEquNo(q));
                                        NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.Success, strInfo);
                                        break;
                                    }
                                    strInfo = string.Format((string)LookupText(1396), strGorup, GetEquNo(q), m_i_group_index, m_i_sent_count);
                                    NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.Info, strInfo);
                                    // A cleared run flag ends only this group's paging; the
                                    // foreach then goes on with the next main group.
                                    if (!m_thread_control)
                                    {
                                        break;
                                    }
                                    Pause(50);
                                }
                                else
                                {
                                    strInfo = string.Format((string)LookupText(1464), strGorup, GetEquNo(q));
                                    NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.Timeout, strInfo);
                                    strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                    NotifyUI(Config_Command_Type.IF8DLMoShiSub, return_Type.Info, strInfo);
                                    // A page timeout stops this group. bTimeout then breaks the
                                    // group loop and the device loop, so later devices get nothing
                                    // in this pass.
                                    m_b_sending = false;
                                    bTimeout = true;
                                }
                            }
                            if (bTimeout)
                            {
                                break;
                            }
                        }
                        if (bTimeout)
                        {
                            break;
                        }
                        // Counted once per device after all main groups, however many pages were
                        // sent.
                        m_taskcount++;
                    }
                    // Same two-phase shape as MoShi main; DownloadShangPinMain reads
                    // IF8DlShangPins from the Config itself.
                    if (m_task_list.bIF8DLShangPinMain)
                    {
                        if (m_thread_control)
                        {
                            RequestShangPinMain(q);
                            if (WaitForSignal(SharedValueStore.ShangPinMainReply, m_i_MaxReplyTimeSpn * 1000, false))
                            {
                                strInfo = string.Format((string)LookupText(1510), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.Info, strInfo);
                                if (!m_thread_control)
                                {
                                    // Not inside an inner loop, so this break leaves the device
                                    // loop, not just this step.
                                    break;
                                }
                                Pause(50);
                            }
                            else
                            {
                                strInfo = string.Format((string)LookupText(1550), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.Timeout, strInfo);
                                Pause(50);
                                strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.Info, strInfo);
                                continue;
                            }
                            if (m_thread_control)
                            {

                                // DownloadShangPinMain returns without sending on an invalid ID,
                                // and sends nothing when no group has a name. In either case the
                                // wait ends only by a reply or the timeout.
                                DownloadShangPinMain(q);
                                if (WaitForSignal(SharedValueStore.ShangPinMainReply, m_i_MaxReplyTimeSpn * 1000, false))
                                {
                                    m_taskcount++;
                                    strInfo = string.Format((string)LookupText(1596), strGorup, GetEquNo(q), CountItems(m_cfg.IF8DlShangPins));
                                    NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.Info, strInfo);
                                    if (!m_thread_control)
                                    {
                                        break;
                                    }
                                    Pause(50);
                                    strInfo = string.Format((string)LookupText(1650), strGorup, GetEquNo(q));
                                    NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.Success, strInfo);
                                }
                                else
                                {
                                    strInfo = string.Format((string)LookupText(1690), strGorup, GetEquNo(q));
                                    NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.Timeout, strInfo);
                                    strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                    NotifyUI(Config_Command_Type.IF8DLShangPinMain, return_Type.Info, strInfo);
                                    continue;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    // Mirror of the MoShi sub step: it pages IF8DlShangPins through
                    // DownloadShangPinSub and waits on the ShangPinSubReply event.
                    if (m_task_list.bIF8DLShangPinSub)
                    {
                        if (m_thread_control)
                        {
                            RequestShangPinSub(q);
                            if (WaitForSignal(SharedValueStore.ShangPinSubReply, m_i_MaxReplyTimeSpn * 1000, false))
                            {
                                strInfo = string.Format((string)LookupText(1736), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.Info, strInfo);
                            }
                            else
                            {
                                strInfo = string.Format((string)LookupText(1776), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.Timeout, strInfo);
                                Pause(50);
                                strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.Info, strInfo);
                                continue;
                            }
                        }
                        m_i_group_index = 0;
                        foreach (MainGroup tmp in m_cfg.IF8DlShangPins)
                        {
                            m_i_group_index++;
                            m_i_sent_count = 0;
                            m_i_item_index = 0;
                            m_b_sending = true;
                            while (m_b_sending)
                            {
                                // Pages the current main group's SubGroups with its ID in front,
                                // up to 10 entries per packet.
                                DownloadShangPinSub(q, tmp.SubGroups, tmp.ID);
                                if (WaitForSignal(SharedValueStore.ShangPinSubReply, m_i_MaxReplyTimeSpn * 1000, false))
                                {
                                    if (m_b_group_done)
                                    {
                                        m_b_group_done = false;
                                        strInfo = string.Format((string)LookupText(1822), strGorup, GetEquNo(q));
                                        NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.Success, strInfo);
                                        break;
                                    }
                                    strInfo = string.Format((string)LookupText(1862), strGorup, GetEquNo(q), m_i_group_index, m_i_sent_count);
                                    NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.Info, strInfo);
                                    if (!m_thread_control)
                                    {
                                        break;
                                    }
                                    Pause(50);
                                }
                                else
                                {
                                    strInfo = string.Format((string)LookupText(1930), strGorup, GetEquNo(q));
                                    NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.Timeout, strInfo);
                                    Pause(50);
                                    strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                    NotifyUI(Config_Command_Type.IF8DLShangPinSub, return_Type.Info, strInfo);
                                    m_b_sending = false;
                                    bTimeout = true;
                                }
                            }
                            if (bTimeout)
                            {
                                break;
                            }
                        }
                        if (bTimeout)
                        {
                            break;
                        }
                        m_taskcount++;
                    }
                    // DownloadService sends the service list and waits on ShortcutReply, the event
                    // OnEquipmentCommand sets for COMMAND_DOWNLOAD_SHORTCUR.
                    if (m_task_list.bIF8DLService)
                    {
                        // Here and in the JiShi steps, a cleared flag breaks out of the device
                        // loop instead of returning, so the end notice still goes out.
                        if (!m_thread_control)
                        {
                            break;
                        }
                        DownloadService(q);//下载录入快捷键
                        if (WaitForSignal(SharedValueStore.ShortcutReply, m_i_MaxReplyTimeSpn * 1000, false))
                        {
                            m_taskcount++;
                            strInfo = string.Format((string)LookupText(1976), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLService, return_Type.Success, strInfo);

                            Pause(50);

                        }
                        else
                        {
                            strInfo = string.Format((string)LookupText(2016), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLService, return_Type.Timeout, strInfo);
                            Pause(50);
                            strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                            NotifyUI(Config_Command_Type.IF8DLService, return_Type.Info, strInfo);
                            continue;
                        }

                    }
                    // Acknowledge, then send again: SendFreeShangPin sends an all-zero packet,
                    // then DownloadFreeShangPin sends the item list. Both phases wait on
                    // FreeShangPinReply.
                    if (m_task_list.bIF8DLFreeShangPin)
                    {
                        if (m_thread_control)
                        {
                            SendFreeShangPin(q);//下载免费商品及销售信息
                            if (WaitForSignal(SharedValueStore.FreeShangPinReply, m_i_MaxReplyTimeSpn * 1000, false))
                            {
                                strInfo = string.Format((string)LookupText(2062), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLFreeShangPin, return_Type.Info, strInfo);
                                if (!m_thread_control)
                                {
                                    break;
                                }
                                Pause(50);
                            }
                            else
                            {
                                strInfo = string.Format((string)LookupText(2102), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLFreeShangPin, return_Type.Timeout, strInfo);
                                // This timeout path sends only the timeout notice and goes
                                // straight to the next device.
                                continue;
                            }
                        }
                        if (m_thread_control)
                        {
                            // DownloadFreeShangPin sends only when at least one entry was written,
                            // so an empty list leaves this wait to the timeout.
                            DownloadFreeShangPin(q, m_cfg);
                            if (WaitForSignal(SharedValueStore.FreeShangPinReply, m_i_MaxReplyTimeSpn * 1000, false))
                            {
                                m_taskcount++;
                                // The count reported is the length of the configured free ShangPin
                                // array.
                                strInfo = string.Format((string)LookupText(2148), strGorup, GetEquNo(q), ((System.Array)GetFreeShangPinItems(m_cfg)).Length);
                                NotifyUI(Config_Command_Type.IF8DLFreeShangPin, return_Type.Info, strInfo);
                                Pause(50);
                                strInfo = string.Format((string)LookupText(2202), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLFreeShangPin, return_Type.Success, strInfo);
                                if (!m_thread_control)
                                {
                                    break;
                                }
                                Pause(50);
                            }
                            else
                            {
                                strInfo = string.Format((string)LookupText(2242), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLFreeShangPin, return_Type.Timeout, strInfo);
                                Pause(50);
                                strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                NotifyUI(Config_Command_Type.IF8DLFreeShangPin, return_Type.Info, strInfo);
                                continue;
                            }
                        }
                    }
                    if (m_task_list.bIF8DLJiShiType)
                    {
                        if (!m_thread_control)
                        {
                            break;
                        }
                        DownloadJiShiType(q);//下载技师安排类型表
                        if (WaitForSignal(SharedValueStore.JiShiTypeReply, m_i_MaxReplyTimeSpn * 1000, false))
                        {
                            m_taskcount++;
                            strInfo = string.Format((string)LookupText(2288), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLJiShiType, return_Type.Success, strInfo);
                        }
                        else
                        {
                            strInfo = string.Format((string)LookupText(2328), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLJiShiType, return_Type.Timeout, strInfo);
                            strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                            NotifyUI(Config_Command_Type.IF8DLJiShiType, return_Type.Info, strInfo);
                            continue;
                        }
                    }
                    if (m_task_list.TimerLevelEnabled)
                    {
                        if (!m_thread_control)
                        {
                            break;
                        }
                       DownloadJiShiLevel(q);//下载技师等级表
                        if (WaitForSignal(SharedValueStore.JiShiLevelReply, m_i_MaxReplyTimeSpn * 1000, false))
                        {
                            m_taskcount++;
                            strInfo = string.Format((string)LookupText(2374), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLJiShiLevel, return_Type.Success, strInfo);
                        }
                        else
                        {
                            strInfo = string.Format((string)LookupText(2414), strGorup, GetEquNo(q));
                            NotifyUI(Config_Command_Type.IF8DLJiShiLevel, return_Type.Timeout, strInfo);
                            strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                            NotifyUI(Config_Command_Type.IF8DLJiShiLevel, return_Type.Info, strInfo);
                            continue;
                        }
                    }
                    // Room names: RequestRoomName sends a 64-slot frame in two packets, then
                    // DownloadRoomName sends the configured rooms in 32-room packets. The while
                    // loop calls it again until it reports m_b_group_done.
                    if (m_task_list.bIF8DLRoomName)
                    {
                        if (m_thread_control)
                        {
                            // RequestRoomName resets RoomNameReply before each of its two packets,
                            // so this wait covers replies after the second reset.
                            RequestRoomName(q);
                            if (WaitForSignal(SharedValueStore.RoomNameReply, m_i_MaxReplyTimeSpn * 1000, false))
                            {
                                strInfo = string.Format((string)LookupText(2460), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.Info, strInfo);
                                Pause(50);
                            }
                            else
                            {
                                strInfo = string.Format((string)LookupText(2496), strGorup, GetEquNo(q));
                                NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.Timeout, strInfo);
                                strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.Info, strInfo);
                                continue;
                            }
                        }
                        if (m_thread_control)
                        {
                            // Resetting m_i_item_index makes DownloadRoomName start from the first
                            // room; this step does not use m_i_group_index.
                            m_i_sent_count = 0;
                            m_i_item_index = 0;

                            m_b_sending = true;
                            while (m_b_sending)
                            {
                                // When every ID parses, the first call sends all rooms. The next
                                // call then finds m_i_item_index at the array length and signals
                                // done.
                                DownloadRoomName(q);
                                if (WaitForSignal(SharedValueStore.RoomNameReply, m_i_MaxReplyTimeSpn * 1000, false))
                                {
                                    if (m_b_group_done)
                                    {
                                        m_b_group_done = false;
                                        strInfo = string.Format((string)LookupText(2538), strGorup, GetEquNo(q));
                                        NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.Success, strInfo);
                                        break;
                                    }

                                    // Progress here shows m_i_item_index, the number of rooms
                                    // written so far.
                                    strInfo = string.Format((string)LookupText(2582), strGorup, GetEquNo(q), m_i_item_index);
                                    NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.Info, strInfo);
                                    if (!m_thread_control)
                                    {
                                        break;
                                    }
                                    Pause(50);
                                }
                                else
                                {
                                    strInfo = string.Format((string)LookupText(2634), strGorup, GetEquNo(q));
                                    NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.Timeout, strInfo);
                                    // A timeout ends room paging for this device, but the step is
                                    // still counted and the device still reaches the end of the
                                    // loop body.
                                    m_b_sending = false;
                                    strInfo = string.Format((string)LookupText(818), strGorup, GetEquName(q));
                                    NotifyUI(Config_Command_Type.IF8DLRoomName, return_Type.Info, strInfo);
                                }
                            }
                            m_taskcount++;
                        }
                    }
                    // Reached only when no step for this device took a continue, break or return.
                    Pause(50);
                    m_equCount++;
                    strInfo = string.Format((string)LookupText(2680), strGorup, GetEquName(q));
                    NotifyUI(Config_Command_Type.IF8Info, return_Type.Info, strInfo);
                }
                // Marks a normal exit, including exits by break; a return or an exception leaves
                // it false.
                bFinished = true;
            }
            finally
            {
                // The lock is released only if Monitor.Enter actually took it.
                if (lk)
                {
                    ExitMonitor(lt);
                }
                // After a return or an exception, the thread slot is freed here so Start can
                // launch a new pass; the normal path clears it after the closing pause.
                if (!bFinished)
                {
                    m_thread = null;
                }
            }

            // Closing one-second pause, checked every 50 ms, whatever the run flag holds.
            xI8 = GetNow();
            do
            {
                Pause(50);
                xDk = GetElapsed(GetNow(), xI8);
            }
            while (xDk.TotalSeconds < 1);
            // EndConfig tells the caller the pass is over. The static flags below are updated only
            // on this path.
            NotifyUI(Config_Command_Type.IF8Info, return_Type.EndConfig, (string)LookupText(2738));
            // Frees the slot so a later Start can run a new pass.
            m_thread = null;
            BribeRo.StaticVariables.PublicVariables.IsDownloadIngData = false;
            BribeRo.StaticVariables.PublicVariables.HasDownloadCompleted = true;
        }

     
        /// <summary>
        /// 下载设备参数
        /// </summary>
        private void DownloadEquParam(string e, IF8Config o, Equipment s)
        {
            // Fills a CONFIGPARAM from IF8Config and sends it with COMMAND_DOWNLOAD_EQU_PARAM;
            // DownloadThreadProc then waits for the reply on EquParamReply.
            CONFIGPARAM param;
 
            int len;
            int iCt = 0;
            param = new CONFIGPARAM();
            // Each byte array gets its own length: the room and area numbers take 4 bytes each,
            // and the two sub-count tables have 10 entries each, which the loops below fill.
            param.Rev = new byte[3];
            param.RoomNumber = new byte[4];
            param.AreaNumber = new byte[4];
            param.ServiceSubCount = new byte[10];
            param.ShangPinSubCount = new byte[10];
            param.Revlast = new byte[7];
            // The name string e goes into both the room and area number fields, 4 bytes each,
            // through StructMarshaler.CopyEncodedBytes.
            WriteField(param.RoomNumber, 0, e, 4);
            WriteField(param.AreaNumber, 0, e, 4);
            // Inverted mapping: IsBaoFang true gives WorkMode 0, and false gives 1.
            if (ReadIsBaoFang(o) == true)
            {
                param.WorkMode = 0;
            }
            else
            {
                param.WorkMode = 1;
            }
            if (ReadKrspFlag(o) == true)
            {
                param.KeRenCard = 1;
            }
            else
            {
                param.KeRenCard = 0;
            }
            // The int counts are cast to byte. In the default unchecked context 256 becomes 0 and
            // 300 becomes 44.
            param.ServiceMainCount = (byte)ReadMenuModelCount(o);
            param.ShangPinMainCount = (byte)ReadMenuItemCount(o);
            if (ReadFwkzFlag(o) == true)
            {
                param.ServiceSuportExpand = 1;
            }
            else
            {
                param.ServiceSuportExpand = 0;
            }
            if (ReadSpkzFlag(o) == true)
            {
                param.ShangPinSuportExpand = 1;
            }
            else
            {
                param.ShangPinSuportExpand = 0;
            }
            // Free_shang_pin_number and Ji_shi_type_number are cast to byte the same way as the
            // menu counts.
            param.FreeShangPinCount = (byte)ReadFreeShangPinNumber(o);
            param.JiShiTypeCount = (byte)ReadJiShiTypeNumber(o);
            if (ReadSfjyFlag(o) == true)
            {
                param.Mute = 1;
            }
            else
            {
                param.Mute = 0;
            }
            if (ReadHycxxymmFlag(o) == true)
            {
                param.VipCheckNeedPassword = 1;
            }
            else
            {
                param.VipCheckNeedPassword = 0;
            }
            if (ReadHymdxymmFlag(o) == true)
            {
                param.VipBillNeedPassword = 1;
            }
            else
            {
                param.VipBillNeedPassword = 0;
            }
            if (ReadQxpgxybzkFlag(o) == true)
            {
                param.CancelWorkNeedBuZhang = 1;
            }
            else
            {
                param.CancelWorkNeedBuZhang = 0;
            }
            // MRJM true selects UIType 0, and false selects 1.
            if (ReadMrjmFlag(o) == true)
            {
                param.UIType = 0;
            }
            else
            {
                param.UIType = 1;
            }
            // These three bytes are always sent as 0, whatever IF8Config holds.
            param.ShowFloor = 0;
            param.VipCheckSuportPhoneAndCardNum = 0;
            param.VipBillSuportPhoneAndCardNum = 0;
            if (ReadMrjmFlag(o) == true)
            {
                param.UIType = 0;
            }
            else
            {
                param.UIType = 1;
            }
            // Home_screen true gives ShowRoomNumberOrTime 0, and false gives 1.
            if (ReadHomeScreen(o) == true)
            {
                param.ShowRoomNumberOrTime = 0;
            }
            else
            {
                param.ShowRoomNumberOrTime = 1;
            }
            if (ReadSzfsFlag(o) == true)
            {
                param.ShangZhongShowShangZhongType = 1;
            }
            else
            {
                param.ShangZhongShowShangZhongType = 0;
            }
            // All 10 service sub counts get the same value, Menumodels, and all 10 ShangPin sub
            // counts below get Menuitems.
            for (iCt = 0; iCt < 10; iCt++)
            {
                param.ServiceSubCount[iCt] = (byte)ReadMenuModelCount(o);
            }
            for (iCt = 0; iCt < 10; iCt++)
            {
                param.ShangPinSubCount[iCt] = (byte)ReadMenuItemCount(o);
            }
            // Menu1 packs eight flags from bit 0x80 down to 0x01: Checkout, Free_shang_pin,
            // Dispatchin, JI_SHI_FAN_TAN, Ji_shi_ping_jia, Shortcur, Tis and Xuan_mei. Each pair
            // ORs the bit in when the flag is true and ANDs with its complement when false, so
            // 0x80 | x sets the top bit and x & 0x7f clears it, leaving the other bits as they
            // were.
            if (ReadCheckout(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x80);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0x7f);
            }
            if (ReadFreeShangPin(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x40);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0xbf);
            }
            if (ReadDispatchin(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x20);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0xdf);
            }
            if (ReadJiShiFanTan(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x10);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0xef);
            }
            if (ReadJiShiPingJia(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x08);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0xf7);
            }
            if (ReadShortcur(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x04);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0xfb);
            }
            if (ReadTis(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x02);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0xfd);
            }
            if (ReadXuanMei(o) == true)
            {
                param.Menu1 = (byte)(param.Menu1 | 0x01);
            }
            else
            {
                param.Menu1 = (byte)(param.Menu1 & 0xfe);
            }
            // Menu2 uses only its two low bits: 0x02 for Set_che_zhong and 0x01 for Kao_qin.
            if (ReadSetCheZhong(o) == true)
            {
                param.Menu2 = (byte)(param.Menu2 | 0x02);
            }
            else
            {
                param.Menu2 = (byte)(param.Menu2 & 0xfd);
            }
            if (ReadKaoQin(o) == true)
            {
                param.Menu2 = (byte)(param.Menu2 | 0x01);
            }
            else
            {
                param.Menu2 = (byte)(param.Menu2 & 0xfe);
            }
            // NeedKeRenInfo1 collects per-action flags from bit 0x01 upward, set or cleared the
            // same way as Menu1.
            if (ReadKaiFangSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x01);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0xfe);
            }
            if (ReadFreeJiuShuiSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x02);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0xfd);
            }
            if (ReadCheckYiPaiJiShiSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x04);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0xfb);
            }
            if (ReadCheckYiYuYueJiShiSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x08);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0xf7);
            }
            if (ReadDianZhongSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x10);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0xef);
            }
            if (ReadXuanZhongSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x20);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0xdf);
            }
            if (ReadPaiZhongSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x40);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0xbf);
            }
            if (ReadCallZhongSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x80);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0x7f);
            }
            if (ReadSetCheZhongSp(o) == true)
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 | 0x80);
            }
            else
            {
                param.NeedKeRenInfo1 = (byte)(param.NeedKeRenInfo1 & 0x7f);
            }
            // NeedKeRenInfo2 continues the per-action flags from bit 0x01 in the same set-or-clear
            // scheme.
            if (ReadShangZhongSp(o) == true)
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 | 0x01);
            }
            else
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 & 0xfe);
            }
            if (ReadShortcurSp(o) == true)
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 | 0x02);
            }
            else
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 & 0xfd);
            }
            if (ReadChangeModeSp(o) == true)
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 | 0x04);
            }
            else
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 & 0xfb);
            }
            if (ReadChangeRoomSp(o) == true)
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 | 0x08);
            }
            else
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 & 0xf7);
            }
            if (ReadCallZhongSp(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x10);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 & 0xef);
            }
            if (ReadCancelBookJiShiSp(o) == true)
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 | 0x20);
            }
            else
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 & 0xdf);
            }
            if (ReadTuiShangPinSp(o) == true)
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 | 0x40);
            }
            else
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 & 0xbf);
            }
            if (ReadTuiRoomSp(o) == true)
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 | 0x80);
            }
            else
            {
                param.NeedKeRenInfo2 = (byte)(param.NeedKeRenInfo2 & 0x7f);
            }
            // NeedKeRenInfo3 holds further per-action flags, each a single bit set when true and
            // cleared when false.
            if (ReadCheckOrderShangPin(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x01);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 & 0xFE);
            }
            if (ReadSaleSp(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x02);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 & 0xfd);
            }
            if (ReadTisSp(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x04);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 & 0xfb);
            }
            if (ReadJiaZhongSp(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x08);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 & 0xf7);
            }
            if (ReadNotifyCheckoutSp(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x20);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 & 0xdf);
            }
            if (ReadCheckBillSp(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x40);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte) (param.NeedKeRenInfo3 & 0xbf);
            }
            if (ReadNotifyVipCheckoutSp(o) == true)
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 | 0x80);
            }
            else
            {
                param.NeedKeRenInfo3 = (byte)(param.NeedKeRenInfo3 & 0x7f);
            }
            // NeedJiShiType uses bits 0x01, 0x02 and 0x04 for CXTPJS, CXJJXZJS and XRCH.
            if (ReadCxtpjsFlag(o) == true)
            {
                param.NeedJiShiType = (byte)(param.NeedJiShiType | 0x01);
            }
            else
            {
                param.NeedJiShiType = (byte)(param.NeedJiShiType & 0xfe);
            }
            if (ReadCxjjxzjsFlag(o) == true)
            {
                param.NeedJiShiType = (byte)(param.NeedJiShiType | 0x02);
            }
            else
            {
                param.NeedJiShiType = (byte)(param.NeedJiShiType & 0xfd);
            }
            if (ReadXrchFlag(o) == true)
            {
                param.NeedJiShiType = (byte)(param.NeedJiShiType | 0x04);
            }
            else
            {
                param.NeedJiShiType = (byte)(param.NeedJiShiType & 0xfb);
            }
            // Reset before sending, so a Set left over from an earlier reply cannot satisfy the
            // wait that follows this send.
            ResetWaitHandle(SharedValueStore.EquParamReply);
            // The length passed to the native call is the marshalled size of the whole struct, and
            // the struct itself goes by ref.
            len = Marshal.SizeOf(param);
            SmartBellNative.SendConfigMessage((string)GetEquIp(s), GetEquPort(s), GetServerPort(s), GetEquNo(s), Command_Type.COMMAND_DOWNLOAD_EQU_PARAM, ref param, len);
        }

        /// <summary>
        /// 下载欢迎词
        /// </summary>
        private static void SendWelcome(object equipment, object IF8DlWelcom)
        {
            // Copies the text into unmanaged memory as ANSI bytes; the length sent is the encoded
            // byte count from StructMarshaler.CountEncodedBytes.
            IntPtr ptr = ToAnsiPointer(IF8DlWelcom);
            ResetWaitHandle(SharedValueStore.EquWelcomeReply);
            // Static, unlike most senders, so it takes the equipment as object and reads its
            // address and number through the Get* helpers.
            SmartBellNative.SendConfigMessage((string)GetEquIp(equipment), GetEquPort(equipment), GetServerPort(equipment), GetEquNo(equipment), Command_Type.COMMAND_DOWNLOAD_EQU_WELCOME, ptr, GetParamLength(IF8DlWelcom));
        }

        /// <summary>
        /// 下载广告词
        /// </summary>
        private static void SendProposal(object equipment, object IF8DlPoposal)
        {
            // Same send shape as SendWelcome, using the proposal event and command.
            IntPtr ptr = ToAnsiPointer(IF8DlPoposal);
            ResetWaitHandle(SharedValueStore.EquProposalReply);
            SmartBellNative.SendConfigMessage((string)GetEquIp(equipment), GetEquPort(equipment), GetServerPort(equipment), GetEquNo(equipment), Command_Type.COMMAND_DOWNLOAD_EQU_PROPOSAL, ptr, GetParamLength(IF8DlPoposal));
        }
        /// <summary>
        /// 下载免费商品
        /// </summary>
        /// <param name="e"></param>
        private static void RequestFreeShangPin(object e)
        {
            // Acknowledgement packet: the new buffer is all zeros, so 361 zero bytes are sent.
            byte[] buffer = new byte[1024];
            int len = 0;
            len = 361;
            ResetWaitHandle(SharedValueStore.FreeShangPinReply);

            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);

            SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_FREE_SHANG_PIN, ptr, len);


        }
        /// <summary>
        /// 下载设备免费商品分类
        /// </summary>
        private void DownloadFreeShangPin(Equipment e, Config o)
        {
            byte[] buffer = null;
            int iCt = 0;
            int iSize = 1;
            int len;
            string str_Cost_Type;

            buffer = new byte[1024];
            len = 361;
            iSize = 1;

            // Each entry is 24 bytes starting at offset 1: a 4-character ID left-padded with '0'
            // (ID "7" becomes "0007"), then a 20-byte name. Byte 0 holds the entry count and is
            // updated after each entry, so with 3 valid items the entries end at offset 73 and
            // byte 0 is 3.
            for (iCt = 0; iCt < 100; iCt++)
            {
                if (((System.Array)GetFreeShangPinItems(m_cfg)).Length <= iCt)
                {
                    break;
                }
                str_Cost_Type = (string)GetGroupIdText(((object[])GetFreeShangPinItems(m_cfg))[iCt]);

                // An ID that fails StructMarshaler.IsValidNumericCode ends the method before
                // anything is sent, so the caller's wait gets no reply from this call.
                if (!IsValidId(str_Cost_Type))
                {
                    return;
                }
                str_Cost_Type = (string)PadIdLeft(str_Cost_Type, 4, '0');
                WriteField(buffer, iSize, str_Cost_Type, 4);
                iSize += 4;
                str_Cost_Type = (string)GetGroupName(((object[])GetFreeShangPinItems(m_cfg))[iCt]);
                WriteField(buffer, iSize, str_Cost_Type, 20);
                iSize += 20;
                TrimText(str_Cost_Type);
                buffer[0] = (byte)(iCt + 1);

            }
            // Sent only when at least one entry was written; an empty list sends nothing.
            if (buffer[0] > 0)
            {
                ResetWaitHandle(SharedValueStore.FreeShangPinReply);
                IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_FREE_SHANG_PIN, ptr, len);
            }
        }
        #region 下载技师类型
        /// <summary>
        /// 下载技师类型
        /// </summary>
        private void DownloadJiShiType(Equipment e)
        {
            byte[] buffer = null;
            int nCount = 0;
            int iSize = 0;
            int len;
            string strCostType;

            // 241 bytes is the count byte plus 10 entries of 24 bytes, the most this loop writes.
            buffer = new byte[1024];
            len = 241;
            iSize = 1;

            // nCount runs from 1 to 10 and doubles as the count in byte 0, so at most 10 JiShi
            // types are sent and any further configured types are left out.
            for (nCount = 1; nCount <= 10; nCount++)
            {
                if (((System.Array)GetJiShiTypeItems(m_cfg)).Length < nCount)
                {
                    break;
                }
                strCostType = (string)GetGroupIdText(((object[])GetJiShiTypeItems(m_cfg))[nCount - 1]);

                if (!IsValidId(strCostType))
                {
                    return;
                }
                strCostType = (string)PadIdLeft(strCostType, 4, '0');
                WriteField(buffer, iSize, strCostType, 4);
                iSize += 4;
                strCostType = (string)GetGroupName(((object[])GetJiShiTypeItems(m_cfg))[nCount - 1]);
                WriteField(buffer, iSize, strCostType, 20);
                iSize += 20;

                TrimText(strCostType);
                buffer[0] = (byte)nCount;
            }
            if (buffer[0] > 0)
            {
                ResetWaitHandle(SharedValueStore.JiShiTypeReply);
                IntPtr ptrbUff = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_JISHI_TYPE, ptrbUff, len);
            }
        }
        #endregion
        #region 下载技师等级表
        /// <summary>
        /// 下载技师等级表
        /// </summary>
        /// <param name="e"></param>
        private void DownloadJiShiLevel(Equipment e)
        {
            byte[] buffer = null;
            int nCt = 0;
            int len = 0;
            int iSize = 0;
            string strCostType;

            buffer = new byte[1024];
            // 55 bytes is 5 entries of 11 bytes, with no count byte in front.
            len = 55;
            iSize = 0;
            for (nCt = 1; nCt <= 5; nCt++)
            {
                if (((System.Array)GetJiShiLevelItems(m_cfg)).Length < nCt)
                {
                    break;
                }
                // Each entry starts with the ASCII digit of its position, 48 + 1 giving '1'
                // through '5', followed by a 10-byte name.
                buffer[iSize++] = (byte)(48 + nCt);
                // The level items are cast directly to string, while the other lists hold group
                // objects.
                strCostType = (string)((object[])GetJiShiLevelItems(m_cfg))[nCt - 1];

                WriteField(buffer, iSize, strCostType, 10);
                iSize += 10;

                TrimText(strCostType);
            }
            // Sent even when there are no items, as 55 zero bytes.
            ResetWaitHandle(SharedValueStore.JiShiLevelReply);
            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
            SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_JISHI_LEVEL, ptr, len);
        }
        #endregion
        #region 下载客服快捷按钮
        /// <summary>
        /// 下载客服快捷按钮
        /// </summary>
        /// <param name="e"></param>
        private void DownloadService(Equipment e)
        {
            byte[] buffer = null;
            int nCt = 0;
            int len = 0;
            int iSize = 0;
            string strCostType;

            buffer = new byte[1024];
            // 240 bytes is 10 entries of 24 bytes starting at offset 0; this packet has no count
            // byte.
            len = 240;
            iSize = 0;
            // At most 10 service items are written; any further items are not sent.
            for (nCt = 1; nCt <= 10; nCt++)
            {
                if (((System.Array)GetServiceItems(m_cfg)).Length < nCt)
                {
                    break;
                }
                strCostType = (string)GetGroupIdText(((object[])GetServiceItems(m_cfg))[nCt - 1]);
                if (!IsValidId(strCostType))
                {
                    return;
                }
                strCostType = (string)PadIdLeft(strCostType, 4, '0');
                WriteField(buffer, iSize, strCostType, 4);
                iSize += 4;
                strCostType = (string)GetGroupName(((object[])GetServiceItems(m_cfg))[nCt - 1]);
                WriteField(buffer, iSize, strCostType, 20);
                iSize += 20;
                TrimText(strCostType);
            }
            // Unlike the JiShi type and free ShangPin lists, this one is sent even when the list
            // is empty.
            ResetWaitHandle(SharedValueStore.ShortcutReply);
            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
            SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_SHORTCUR, ptr, len);
        }
        #endregion
        #region 下载模式菜分类
        /// <summary>
        /// 下载模式菜分类
        /// </summary>
        /// <param name="e"></param>
        private void RequestMoShiMain(Equipment e)
        {
            // Zero-filled 241-byte packet on the MoShi main command; DownloadThreadProc waits for
            // its acknowledgement before sending the real list.
            byte[] buffer = new byte[1024];
            int len = 0;

            len = 241;
            ResetWaitHandle(SharedValueStore.MoShiMainReply);
            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
            SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_MOSHI_MAIN, ptr, len);

        }
        /// <summary>
        /// Builds the main group list as 24-byte entries after a count byte and sends it on the
        /// same command as RequestMoShiMain.
        /// </summary>
        private void DownloadMoShiMain(Equipment e, List<MainGroup> o)
        {
            byte[] buffer = new byte[1024];
            int len = 241;
            int nCount = 1;
            int iCt = 0;
            string strGroupID;
            foreach (MainGroup Tmp in o)
            {
                iCt++;
                strGroupID = Tmp.ID;
                // A group with an empty ID writes nothing, but an invalid non-empty ID stops the
                // whole send.
                if (strGroupID != "")
                {
                    if (!StructMarshaler.IsValidNumericCode(strGroupID))
                    {
                        return;
                    }
                    strGroupID = strGroupID.PadLeft(4, '0');
                    WriteField(buffer, nCount, strGroupID, 4);
                    nCount += 4;
                    strGroupID = Tmp.Name;
                    WriteField(buffer, nCount, strGroupID, 20);
                    nCount += 20;
                    strGroupID.Trim();
                }
                // Byte 0 takes the 1-based position of the last group whose written name is
                // non-empty, and skipped empty-ID groups are counted in that position.
                if (strGroupID.Length > 0)
                {
                    buffer[0] = (byte)(iCt);
                }
            }
            // Sent only if byte 0 was set; the reset here uses a direct cast in place of
            // ResetWaitHandle, with the same effect.
            if (buffer[0] > 0)
            {
                ((System.Threading.EventWaitHandle)SharedValueStore.MoShiMainReply).Reset();
                IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                SmartBellNative.SendConfigMessage(e.m_strEquIP, e.m_nEquPort, e.m_nServerPort, e.EquipmentNumber, Command_Type.COMMAND_DOWNLOAD_MOSHI_MAIN, ptr, len);
            }
        }
        #endregion
        #region 下载模式菜副板
        /// <summary>
        /// 下载模式菜副板
        /// </summary>
        /// <param name="e"></param>
        private void RequestMoShiSub(Equipment e)
        {
            // Zero-filled 245-byte acknowledgement packet on the MoShi sub command.
            byte[] buffer = new byte[1024];
            int len = 0;
            len = 245;
            ResetWaitHandle(SharedValueStore.MoShiSubReply);
            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
            SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_MOSHI_SUB, ptr, len);
        }
        /// <summary>
        /// Sends one page of a main group's sub groups: a count byte, the main group ID, then up to
        /// 10 ID-and-name entries. It advances m_i_item_index and m_i_sent_count, which
        /// DownloadThreadProc resets for each group.
        /// </summary>
        private void DownloadMoShiSub(Equipment e, List<SubGroup> o, string i)
        {
            // Nothing left to send: flag the group done and set the reply event directly, so the
            // pending WaitForSignal returns at once without any device packet.
            if (m_i_sent_count >= o.Count)
            {
                m_b_group_done = true;
                ((System.Threading.EventWaitHandle)SharedValueStore.MoShiSubReply).Set();
                return;
            }
            int nCount = 0;
            byte[] buffer = new byte[1024];
            // 245 bytes is the count byte, the 4-byte group ID and 10 entries of 24 bytes.
            int len = 245;
            int iSize = 1;
            string strGroupID;
            // An invalid main group ID returns without sending or signalling, so the following
            // wait can end only by a reply or the timeout.
            if (!StructMarshaler.IsValidNumericCode(i))
            {
                return;
            }

            // The main group ID sits at offset 1, padded to 4 characters with '0'; entries follow
            // from offset 5.
            i = i.PadLeft(4, '0');
            WriteField(buffer, iSize, i, 4);
            iSize += 4;
            // Page size is the smaller of what remains and 10: with 23 sub groups and
            // m_i_item_index at 20, nCount is 3.
            nCount = (o.Count - m_i_item_index) <= 10 ? o.Count - m_i_item_index : 10;
            for (int iCt = 0; iCt < nCount; iCt++)
            {
                strGroupID = o[m_i_item_index].ID;
                if (strGroupID != "" && StructMarshaler.IsValidNumericCode(strGroupID))
                {

                    strGroupID = strGroupID.PadLeft(4, '0');
                    WriteField(buffer, iSize, strGroupID, 4);
                    iSize += 4;


                    strGroupID = o[m_i_item_index].Name;
                    WriteField(buffer, iSize, strGroupID, 20);
                    iSize += 20;


                    strGroupID.Trim();
                    buffer[0] = (byte)(iCt + 1);
                    m_i_item_index++;
                }

            }
            if (buffer[0] > 0)
            {
                ((System.Threading.EventWaitHandle)SharedValueStore.MoShiSubReply).Reset();
                IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                SmartBellNative.SendConfigMessage(e.m_strEquIP, e.m_nEquPort, e.m_nServerPort, e.EquipmentNumber, Command_Type.COMMAND_DOWNLOAD_MOSHI_SUB, ptr, len);
                // m_i_sent_count catches up with m_i_item_index only after a packet went out; the
                // next call's done test compares it with the group size.
                m_i_sent_count = m_i_item_index;
            }
        }
        #endregion
        /// <summary>
        /// Zero-filled 241-byte acknowledgement packet on the ShangPin main command, in the same
        /// role as RequestMoShiMain.
        /// </summary>
        private void RequestShangPinMain(Equipment e)
        {
            byte[] buffer = new byte[1024];
            int len = 0;

            len = 241;
            ResetWaitHandle(SharedValueStore.ShangPinMainReply);
            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
            SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_SHANG_PIN_MAIN, ptr, len);

        }



        #region 下载商品分类主板
        /// <summary>
        /// 下载商品分类主板
        /// </summary>
        private void DownloadShangPinMain(Equipment e)
        {
            byte[] buffer = null;
            int nCount = 0;
            int len = 0;
            int iSize = 1;
            string strGroupID;
            buffer = new byte[1024];
            len = 241;
            iSize = 1;
            nCount = 0;
            // An entry is written for every main group in IF8DlShangPins. An ID rejected by
            // IsValidId stops the send, and byte 0 takes the 1-based position of the last group
            // with a non-empty name.
            foreach (MainGroup Tmp in m_cfg.IF8DlShangPins)
            {
                nCount++;
                strGroupID = (string)GetGroupId(Tmp);
                if (!IsValidId(strGroupID))
                {
                    return;
                }

                // The ID is padded to 4 characters with '0', so "12" becomes "0012".
                strGroupID = (string)PadIdLeft(strGroupID, 4, '0');
                WriteField(buffer, iSize, strGroupID, 4);
                iSize += 4;
                strGroupID = (string)GetMainGroupName(Tmp);
                WriteField(buffer, iSize, strGroupID, 20);
                iSize += 20;
                TrimText(strGroupID);
                if (GetTextLength(strGroupID) > 0)
                {
                    buffer[0] = (byte)(nCount);
                }
            }
            if (buffer[0] > 0)
            {
                ResetWaitHandle(SharedValueStore.ShangPinMainReply);
                IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_SHANG_PIN_MAIN, ptr, len);
            }
        }
        #endregion
        #region 下载商品分类副板
        /// <summary>
        /// 下载商品分类副板
        /// </summary>
        /// <param name="e"></param>
        private void RequestShangPinSub(Equipment e)
        {
            // Zero-filled 245-byte acknowledgement packet for the ShangPin sub step.
            byte[] buffer = new byte[1024];
            int len = 0;
            len = 245;
            ResetWaitHandle(SharedValueStore.ShangPinSubReply);
            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
            SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_SHANG_PIN_SUB, ptr, len);
        }
        /// <summary>
        /// Same paging as DownloadMoShiSub, using ShangPinSubReply and the ShangPin sub command.
        /// Both methods share the m_i_* counters, and the steps run one after the other on the
        /// download thread.
        /// </summary>
        private void DownloadShangPinSub(Equipment e, List<SubGroup> o, string i)
        {


            // Same done handshake: once all sub groups are sent, the event is set here so the page
            // loop ends.
            if (m_i_sent_count >= o.Count)
            {
                m_b_group_done = true;
                ((System.Threading.EventWaitHandle)SharedValueStore.ShangPinSubReply).Set();
                return;
            }
            int nCount = 0;
            byte[] buffer = new byte[1024];
            int len = 245;
            int iSize = 1;
            string strGroupID;

            if (!StructMarshaler.IsValidNumericCode(i))
            {
                return;
            }


            i = i.PadLeft(4, '0');
            WriteField(buffer, iSize, i, 4);
            iSize += 4;
            // Up to 10 entries per page. A group of exactly 10 takes one page, then one more call
            // to report done.
            nCount = (o.Count - m_i_item_index) <= 10 ? o.Count - m_i_item_index : 10;
            for (int iCt = 0; iCt < nCount; iCt++)
            {
                strGroupID = o[m_i_item_index].ID;
                if (strGroupID != "" && StructMarshaler.IsValidNumericCode(strGroupID))
                {

                    strGroupID = strGroupID.PadLeft(4, '0');
                    WriteField(buffer, iSize, strGroupID, 4);
                    iSize += 4;


                    strGroupID = o[m_i_item_index].Name;
                    WriteField(buffer, iSize, strGroupID, 20);
                    iSize += 20;


                    strGroupID.Trim();
                    buffer[0] = (byte)(iCt + 1);
                    m_i_item_index++;
                }

            }
            if (buffer[0] > 0)
            {
                ((System.Threading.EventWaitHandle)SharedValueStore.ShangPinSubReply).Reset();
                IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                SmartBellNative.SendConfigMessage(e.m_strEquIP, e.m_nEquPort, e.m_nServerPort, e.EquipmentNumber, Command_Type.COMMAND_DOWNLOAD_SHANG_PIN_SUB, ptr, len);
                m_i_sent_count = m_i_item_index;
            }

        }
        #endregion
        #region 下载房间列表
        /// <summary>
        /// Sends the 64 room slots as two packets of 32 entries, with 32 in byte 0. Each entry is 8
        /// bytes: 0, the slot number, then 6 zero bytes.
        /// </summary>
        private void RequestRoomName(Equipment e)
        {


            byte[] buffer = null;
            int iCt = 0;
            int nCount = 0;
            int len = 0;
            int iSize = 1;

            buffer = new byte[1024];
            // 257 bytes is the count byte plus 32 entries of 8 bytes.
            len = 257;
            nCount = 0;
            iSize = 1;
            iCt = 1;
            while (iCt < 65)
            {
                buffer[iSize++] = 0;
                buffer[iSize++] = (byte)(iCt);
                iSize += 6;
                nCount++;
                // A packet goes out every 32 entries, with the event reset just before it, so the
                // wait that follows covers replies after the last reset.
                if (32 == nCount)
                {
                    ResetWaitHandle(SharedValueStore.RoomNameReply);
                    buffer[0] = 32;

                    IntPtr ptrUsrBuf = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                    SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_ROOM_NAME, ptrUsrBuf, len);
                    nCount = 0;
                }
                iCt++;
            }

        }
        #endregion
        #region 下载房间列表
        /// <summary>
        /// Sends all configured rooms in 32-room packets in a single call and advances
        /// m_i_item_index for each room; the next call from the paging loop then finds every room
        /// sent and reports done.
        /// </summary>
        private void DownloadRoomName(Equipment e)
        {

            int iCt = 0, nCount = 0, iSize = 0;
            byte[] buffer = null;
            int len = 0, iCtNum = 0, start = 0, end = 0;
            string strID = "";
            object[] rooms;

            // Done handshake, as in the sub-group senders: flag the group and set RoomNameReply
            // directly.
            if (m_i_item_index >= ((System.Array)GetRoomNameItems(m_cfg)).Length)
            {
                m_b_group_done = true;
                SetEventHandle(SharedValueStore.RoomNameReply);
                return;
            }

            rooms = (object[])GetRoomNameItems(m_cfg);
            // Packets are rooms / 32 full ones plus one for the rest. 70 rooms give packets of 32,
            // 32 and 6; 64 rooms give 32 and 32, and the third pass sends nothing because end is
            // 0.
            nCount = rooms.Length / 32;
            start = 0;
            for (iCtNum = 0; iCtNum < nCount + 1; iCtNum++)
            {
                buffer = new byte[1024];
                len = 1;
                end = 0;
                iSize = 1;
                if (nCount > iCtNum)
                {
                    end = 32;
                }
                else
                {
                    end = rooms.Length % 32;
                }
                for (int Ct = 0; Ct < end; Ct++)
                {
                    if (rooms.Length <= start)
                    {
                        break;
                    }
                    // Each entry is 8 bytes: 0, the 1-based room position cast to byte, 4 bytes of
                    // the room name, the numeric ID as one byte, and 0.
                    buffer[iSize++] = 0;
                    buffer[iSize++] = (byte)(start + 1);
                    strID = (string)GetGroupName(rooms[start]);
                    WriteField(buffer, iSize, strID, 4);
                    iSize += 4;
                    // A non-numeric ID rewinds the 4 name bytes just written and ends this
                    // packet's entries; that room does not advance m_i_item_index.
                    if (!int.TryParse((string)GetGroupIdText(rooms[start]), out iCt))
                    {
                        iSize -= 4;
                        break;
                    }
                    // The ID is cast to one byte, so in the default unchecked context 300 is sent
                    // as 44.
                    buffer[iSize++] = (byte)iCt;
                    buffer[iSize++] = 0;
                    m_i_item_index++;
                    // len grows by 8 per written entry, so a full packet is 1 + 32 × 8 = 257
                    // bytes.
                    len += 8;
                    start++;
                }
                if (end > 0)
                {
                    // The reset comes before each packet, so a reply to an earlier packet that
                    // arrives before the next reset does not end the caller's wait.
                    ResetWaitHandle(SharedValueStore.RoomNameReply);
                    buffer[0] = (byte)end;
                    IntPtr ptrUsrBuf = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                    SmartBellNative.SendConfigMessage((string)GetEquIp(e), GetEquPort(e), GetServerPort(e), GetEquNo(e), Command_Type.COMMAND_DOWNLOAD_ROOM_NAME, ptrUsrBuf, len);
                }
            }


        }
        #endregion

        #region 通知界面
        /// <summary>
        /// 通知界面
        /// </summary>
        /// <param name="nCommandType">与集控交互的命令</param>
        /// <param name="nReturnType">返回结果</param>
        /// <param name="strMessage">提示信息</param>
        private void NotifyUI(Config_Command_Type nCommandType, return_Type nReturnType, string strMessage)
        {
            return_state indicator = null;
            // A non-empty message gets a timestamp prefix, in a format taken from the string
            // table, plus a separator; an empty message is sent without it.
            if (GetTextLength(strMessage) > 0)
            {
                strMessage = (string)ConcatText(GetNow().ToString((string)LookupText(2808)), LookupText(2828), strMessage);
            }

            indicator = new return_state();
            indicator.Config_Command = nCommandType;
            indicator.Reply_Code = nReturnType;
            indicator.Reply_Info = strMessage;

            // Copying the event to a local first means a handler removed on another thread after
            // the null test cannot turn into a call on null.
            MESSAGE_CALLBACK_IF8Config delToCallingCode = message_callback;
            if (delToCallingCode != null)
            {
                // Handlers run synchronously here, so a slow handler delays the download thread
                // between steps.
                InvokeMessageCallback(delToCallingCode, indicator);
            }
        }

        #endregion
        #endregion

        #region 收到下位机命令处理
        /// <summary>
        /// Device reply handler registered in the constructor. It ignores strIP and nParam and only
        /// turns the command type into a Set on the matching reply event, which releases the one
        /// waiting step.
        /// </summary>
        private void OnEquipmentCommand(string strIP, int nParam, int iCmdType)
        {
            Command_Type lMesageType;


            lMesageType = (Command_Type)iCmdType;
            switch (lMesageType)
            {
                case Command_Type.COMMAND_DOWNLOAD_MOSHI_MAIN:
                    // Stays null until InitSignals runs. The handler is registered before that, so
                    // a reply arriving earlier is dropped here.
                    if (SharedValueStore.MoShiMainReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.MoShiMainReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_EQU_PROPOSAL:
                    if (SharedValueStore.EquProposalReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.EquProposalReply);
                    break;
                // MoShi sub replies set the same event that DownloadMoShiSub sets itself when a
                // group is finished.
                case Command_Type.COMMAND_DOWNLOAD_MOSHI_SUB:
                    if (SharedValueStore.MoShiSubReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.MoShiSubReply);
                    break;


                case Command_Type.COMMAND_DOWNLOAD_FREE_SHANG_PIN:
                    if (SharedValueStore.FreeShangPinReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.FreeShangPinReply);
                    break;

                case Command_Type.COMMAND_DOWNLOAD_SHORTCUR:
                    if (SharedValueStore.ShortcutReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.ShortcutReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_JISHI_TYPE:
                    if (SharedValueStore.JiShiTypeReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.JiShiTypeReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_JISHI_LEVEL:
                    if (SharedValueStore.JiShiLevelReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.JiShiLevelReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_EQU_WELCOME:
                    if (SharedValueStore.EquWelcomeReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.EquWelcomeReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_SHANG_PIN_SUB:
                    if (SharedValueStore.ShangPinSubReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.ShangPinSubReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_SHANG_PIN_MAIN:
                    if (SharedValueStore.ShangPinMainReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.ShangPinMainReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_ROOM_NAME:
                    if (SharedValueStore.RoomNameReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.RoomNameReply);
                    break;
                case Command_Type.COMMAND_DOWNLOAD_EQU_PARAM:
                    if (SharedValueStore.EquParamReply == null)
                        return;
                    SetWaitHandle(SharedValueStore.EquParamReply);
                    break;
                // Parameter read, time update and book attention replies have no waiting step in
                // this class, and they are ignored just like unknown types.
                case Command_Type.COMMAND_READ_EQU_PARAM:
                case Command_Type.COMMAND_UPDATE_TIME:
                case Command_Type.COMMAND_DOWNLOAD_BOOK_ATTENTION:
                    break;
                default:
                    break;


            }

        }
        #endregion

        /// <summary>
        /// 子任务信号量初始化
        /// </summary>
        private void InitSignals()
        {
            // AutoResetEvents start unset and reset themselves when a WaitOne consumes a Set, so
            // each reply releases exactly one wait.
            SharedValueStore.EquParamReply = new AutoResetEvent(false);
            SharedValueStore.EquWelcomeReply = new AutoResetEvent(false);
            SharedValueStore.EquProposalReply = new AutoResetEvent(false);
            SharedValueStore.MoShiMainReply = new AutoResetEvent(false);
            SharedValueStore.MoShiSubReply = new AutoResetEvent(false);
            SharedValueStore.ShangPinMainReply = new AutoResetEvent(false);
            SharedValueStore.ShangPinSubReply = new AutoResetEvent(false);
            SharedValueStore.JiShiTypeReply = new AutoResetEvent(false);
            SharedValueStore.JiShiLevelReply = new AutoResetEvent(false);
            SharedValueStore.ShortcutReply = new AutoResetEvent(false);
            SharedValueStore.FreeShangPinReply = new AutoResetEvent(false);
            SharedValueStore.RoomNameReply = new AutoResetEvent(false);
        }




        #region 各种Object类型数据的取值操作
        /// <summary>
        /// The wrappers in this region cast their object arguments to the expected type, so a wrong
        /// type throws InvalidCastException at the call.
        /// </summary>
        internal static void InitializeDevice()
        {
            Bootstrap.StartupHelper.Warmup();
        }

        internal static void SendToHost(object e)
        {
            BellDeviceBridge.DeviceEventHub.AddEquipmentListener(e);
        }

        internal static void ClearTaskList(object e)
        {
            ((TaskList)e).Clear();
        }

        /// <summary>
        /// Delegate.Combine returns the other argument when one is null, and null when both are.
        /// </summary>
        internal static object CombineDelegates(object e, object o)
        {
            return System.Delegate.Combine((System.Delegate)e, (System.Delegate)o);
        }
        /// <summary>
        /// Delegate.Remove takes out the last occurrence of o's invocation list and returns null
        /// when nothing remains.
        /// </summary>
        internal static object RemoveDelegate(object e, object o)
        {
            return System.Delegate.Remove((System.Delegate)e, (System.Delegate)o);
        }
        /// <summary>
        /// Reading Count throws NullReferenceException on a null list, which is why Start tests for
        /// null first.
        /// </summary>
        internal static int CountEqus(object e)
        {

            return ((System.Collections.Generic.List<Equipment>)e).Count;
        }
        /// <summary>
        /// Returns a string-table entry by integer key; callers cast the result to string.
        /// </summary>
        internal static object LookupText(int e)
        {
            return ObjectFactory.StringTable.NjHTpf4qSg(e);
        }
        internal static object GetFreeShangPinItems(object e)
        {
            return ((Config)e).IF8DlFreeShangPin;
        }
        internal static object GetJiShiTypeItems(object e)
        {
            return ((Config)e).IF8DlJishiType;
        }
        internal static object GetJiShiLevelItems(object e)
        {
            return ((Config)e).IF8DlJishiLevel;
        }
        internal static object GetServiceItems(object e)
        {
            return ((Config)e).IF8DlService;
        }
        internal static object GetRoomNameItems(object e)
        {
            return ((Config)e).IF8DlRoomName;
        }
        /// <summary>
        /// Counts a List&lt;MainGroup&gt;; Start tests the MoShi and ShangPin lists for null before
        /// calling it.
        /// </summary>
        internal static int CountItems(object e)
        {
            return ((System.Collections.Generic.List<MainGroup>)e).Count;
        }
        internal static void SetThreadName(object e, object o)
        {
            ((System.Threading.Thread)e).Name = (string)o;
        }
        internal static void SetThreadBackground(object e, bool o)
        {
            ((System.Threading.Thread)e).IsBackground = o;
        }

        internal static void StartThread(object e)
        {
            ((System.Threading.Thread)e).Start();
        }
        internal static object FormatText(object e, object o, object s)
        {
            return string.Format((string)e, o, s);
        }


        /// <summary>
        /// Local time, used for the timestamps in NotifyUI and for timing the one-second pauses.
        /// </summary>
        internal static System.DateTime GetNow()
        {
            return System.DateTime.Now;
        }
        /// <summary>
        /// Blocks the calling thread. The download uses 50 ms pauses between steps and while timing
        /// its one-second waits.
        /// </summary>
        internal static void Pause(int e)
        {
            System.Threading.Thread.Sleep(e);
        }
        /// <summary>
        /// Returns e minus o, so callers pass the current time first to get a positive elapsed
        /// time.
        /// </summary>
        internal static System.TimeSpan GetElapsed(System.DateTime e, System.DateTime o)
        {
            return e - o;
        }
        internal static object GetEquName(object e)
        {
            return ((Equipment)e).m_nEquName;
        }
        internal static object FormatTextArgs(object e, object o)
        {
            return string.Format((string)e, (object[])o);
        }
        /// <summary>
        /// Returns true when the handle was set within o milliseconds and false on timeout; s is
        /// WaitOne's exitContext flag.
        /// </summary>
        internal static bool WaitForSignal(object e, int o, bool s)
        {
            return ((System.Threading.WaitHandle)e).WaitOne(o, s);
        }
        internal static int GetEquNo(object e)
        {
            return ((Equipment)e).EquipmentNumber;
        }
        internal static object GetWelcomeItems(object e)
        {
            return ((Config)e).IF8DlWelcom;
        }
        internal static void SendWelcomeItems(object e, object o)
        {
            SendWelcome(e, o);
        }
        internal static object GetProposalItems(object e)
        {
            return ((Config)e).IF8DlPoposal;
        }
        internal static void SendProposalItems(object e, object o)
        {
            SendProposal(e, o);
        }
        internal static object FormatText4(object e, object o, object s, object @as)
        {
            return string.Format((string)e, o, s, @as);
        }
        internal static object GetGroupId(object e)
        {
            return ((MainGroup)e).ID;
        }
        internal static void SendFreeShangPin(object e)
        {
            RequestFreeShangPin(e);
        }
        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException if the calling thread does not hold the
        /// lock, so it is called only when the lock flag shows that Enter succeeded.
        /// </summary>
        internal static void ExitMonitor(object e)
        {
            System.Threading.Monitor.Exit(e);
        }
        internal static void WriteField(object e, int o, object s, int @as)
        {
            StructMarshaler.CopyEncodedBytes(e, o, s, @as);
        }
        /// <summary>
        /// The Read* accessors below each return one IF8Config field for DownloadEquParam, which
        /// turns booleans into bits or 0/1 bytes and casts ints to bytes.
        /// </summary>
        internal static bool ReadIsBaoFang(object e)
        {
            
            return ((IF8Config)e).IsBaoFang;
        }

        internal static bool ReadKrspFlag(object e)
        {
            return ((IF8Config)e).Krsp;
        }
        internal static int ReadMenuModelCount(object e)
        {
            return ((IF8Config)e).Menumodels;
        }
        internal static int ReadMenuItemCount(object e)
        {
            return ((IF8Config)e).Menuitems;
        }
        internal static bool ReadFwkzFlag(object e)
        {
            return ((IF8Config)e).Fwkz;
        }
        internal static bool ReadSpkzFlag(object e)
        {
            return ((IF8Config)e).Spkz;
        }
        internal static int ReadFreeShangPinNumber(object e)
        {
            return ((IF8Config)e).Free_shang_pin_number;
        }
        internal static int ReadJiShiTypeNumber(object e)
        {
            return ((IF8Config)e).Ji_shi_type_number;
        }
        internal static bool ReadSfjyFlag(object e)
        {
            return ((IF8Config)e).SFJY;
        }
        internal static bool ReadHycxxymmFlag(object e)
        {
            return ((IF8Config)e).HYCXXYMM;
        }
        internal static bool ReadHymdxymmFlag(object e)
        {
            return ((IF8Config)e).HYMDXYMM;
        }
        internal static bool ReadQxpgxybzkFlag(object e)
        {
            return ((IF8Config)e).QXPGXYBZK;
        }
        internal static bool ReadMrjmFlag(object e)
        {
            return ((IF8Config)e).MRJM;
        }
        internal static bool ReadHomeScreen(object e)
        {
            return ((IF8Config)e).Home_screen;
        }
        internal static bool ReadSzfsFlag(object e)
        {
            return ((IF8Config)e).Szfs;
        }
        internal static bool ReadCheckout(object e)
        {
            return ((IF8Config)e).Checkout;
        }
        internal static bool ReadFreeShangPin(object e)
        {
            return ((IF8Config)e).Free_shang_pin;
        }
        internal static bool ReadDispatchin(object e)
        {
            return ((IF8Config)e).Dispatchin;
        }
        internal static bool ReadJiShiFanTan(object e)
        {
            return ((IF8Config)e).JI_SHI_FAN_TAN;
        }
 
        internal static bool ReadJiShiPingJia(object e)
        {
            return ((IF8Config)e).Ji_shi_ping_jia;
        }
        internal static bool ReadShortcur(object e)
        {
            return ((IF8Config)e).Shortcur;
        }
        internal static bool ReadTis(object e)
        {
            return ((IF8Config)e).Tis;
        }
        internal static bool ReadXuanMei(object e)
        {
            return ((IF8Config)e).Xuan_mei;
        }
        internal static bool ReadSetCheZhong(object e)
        {
            return ((IF8Config)e).Set_che_zhong;
        }
        internal static bool ReadKaoQin(object e)
        {
            return ((IF8Config)e).Kao_qin;
        }
        internal static bool ReadKaiFangSp(object e)
        {
            return ((IF8Config)e).Kai_fang_sp;
        }
     
        internal static bool ReadFreeJiuShuiSp(object e)
        {
            return ((IF8Config)e).Free_jiu_shui_sp;
        }
        internal static bool ReadCheckYiPaiJiShiSp(object e)
        {
            return ((IF8Config)e).Check_yi_pai_ji_shi_sp;
        }
        internal static bool ReadCheckYiYuYueJiShiSp(object e)
        {
            return ((IF8Config)e).Check_yi_yu_yue_ji_shi_sp;
        }
        internal static bool ReadDianZhongSp(object e)
        {
            return ((IF8Config)e).Dian_zhong_sp;
        }

        internal static bool ReadXuanZhongSp(object e)
        {
            return ((IF8Config)e).Xuan_zhong_sp;
        }

        internal static bool ReadPaiZhongSp(object e)
        {
            return ((IF8Config)e).Pai_zhong_sp;
        }
        internal static bool ReadCallZhongSp(object e)
        {
            return ((IF8Config)e).Call_zhong_sp;
        }

        internal static bool ReadSetCheZhongSp(object e)
        {
            
            return ((IF8Config)e).Set_che_zhong_sp;
        }
        internal static bool ReadShangZhongSp(object e)
        {

            return ((IF8Config)e).Shang_zhong_sp;
        }

        internal static bool ReadShortcurSp(object e)
        {
            return ((IF8Config)e).Shortcur_sp;
        }
       
        internal static bool ReadChangeModeSp(object e)
        {
            return ((IF8Config)e).Change_mode_sp;
        }
        internal static bool ReadChangeRoomSp(object e)
        {
          
            return ((IF8Config)e).Change_room_sp;
        }

        internal static bool ReadCancelBookJiShiSp(object e)
        {
            return ((IF8Config)e).Cancel_book_ji_shi_sp;
        }
        internal static bool ReadTuiShangPinSp(object e)
        {
            return ((IF8Config)e).Tui_shang_pin_sp;
        }
     
        internal static bool ReadTuiRoomSp(object e)
        {
            return ((IF8Config)e).Tui_room_sp;
        }


        internal static bool ReadCheckOrderShangPin(object e)
        {
            return ((IF8Config)e).Check_order_shang_pin;
        }
    
        internal static bool ReadSaleSp(object e)
        {
            return ((IF8Config)e).Sale_sp;
        }
        internal static bool ReadTisSp(object e)
        {
            return ((IF8Config)e).Tis_sp;
        }
        internal static bool ReadJiaZhongSp(object e)
        {
            return ((IF8Config)e).Jia_zhong_sp;
        }

        internal static bool ReadNotifyCheckoutSp(object e)
        {
            return ((IF8Config)e).Notify_checkout_sp;
        }
        internal static bool ReadCheckBillSp(object e)
        {
            return ((IF8Config)e).Check_bill_sp;
        }
        internal static bool ReadNotifyVipCheckoutSp(object e)
        {
            return ((IF8Config)e).Notify_vip_checkout_sp;
        }
        internal static bool ReadCxtpjsFlag(object e)
        {
    
            return ((IF8Config)e).CXTPJS;
        }

        internal static bool ReadCxjjxzjsFlag(object e)
        {
            return ((IF8Config)e).CXJJXZJS;
        }
        internal static bool ReadXrchFlag(object e)
        {
            return ((IF8Config)e).XRCH;
        }

        /// <summary>
        /// EventWaitHandle.Reset returns true on success; the callers ignore the result.
        /// </summary>
        internal static bool ResetWaitHandle(object e)
        {
            return ((System.Threading.EventWaitHandle)e).Reset();
        }
        internal static object GetEquIp(object e)
        {
            return ((Equipment)e).m_strEquIP;
        }

        internal static uint GetEquPort(object e)
        {
            return ((Equipment)e).m_nEquPort;
        }
        internal static uint GetServerPort(object e)
        {
            return ((Equipment)e).m_nServerPort;
        }

        /// <summary>
        /// Allocates unmanaged memory holding the string as ANSI bytes with a terminating null; a
        /// null string gives IntPtr.Zero.
        /// </summary>
        internal static IntPtr ToAnsiPointer(object e)
        {
            return System.Runtime.InteropServices.Marshal.StringToCoTaskMemAnsi((string)e);
        }

        /// <summary>
        /// Byte count of the encoded text from StructMarshaler.CountEncodedBytes, passed to the
        /// native call as the packet length.
        /// </summary>
        internal static int GetParamLength(object e)
        {
            return StructMarshaler.CountEncodedBytes(e);
        }
        /// <summary>
        /// Group is the item type read from the free ShangPin, JiShi type, service and room lists.
        /// </summary>
        internal static object GetGroupIdText(object e)
        {
            return ((Group)e).ID;
        }
        /// <summary>
        /// Numeric code check from StructMarshaler, applied to IDs before they are padded.
        /// </summary>
        internal static bool IsValidId(object e)
        {
            return StructMarshaler.IsValidNumericCode(e);
        }
        /// <summary>
        /// Left-pads to o characters with s, and longer strings come back unchanged, so "12345"
        /// stays five characters.
        /// </summary>
        internal static object PadIdLeft(object e, int o, char s)
        {
            return ((string)e).PadLeft(o,s);
        }
        internal static object GetGroupName(object e)
        {
            return ((Group)e).Name;
        }
        /// <summary>
        /// Returns a trimmed copy and leaves the string passed in unchanged.
        /// </summary>
        internal static object TrimText(object e)
        {
            return ((string)e).Trim();
        }
        internal static object GetMainGroupName(object e)
        {
            return ((MainGroup)e).Name;
        }
        /// <summary>
        /// Throws on a null string, so NotifyUI needs a non-null message.
        /// </summary>
        internal static int GetTextLength(object e)
        {
            return ((string)e).Length;
        }
        /// <summary>
        /// Sets the event; for an AutoResetEvent that releases one waiting thread.
        /// </summary>
        internal static bool SetEventHandle(object e)
        {
            return ((System.Threading.EventWaitHandle)e).Set();
        }
        internal static object ConcatText(object e, object o, object s)
        {
            return string.Concat((string)e, (string)o, (string)s);
        }
        /// <summary>
        /// Invokes every subscriber in order on the calling thread; an exception from a handler
        /// propagates to the caller and stops the remaining subscribers.
        /// </summary>
        internal static void InvokeMessageCallback(object e, object o)
        {
            ((MESSAGE_CALLBACK_IF8Config)e).Invoke((return_state)o);
        }
        /// <summary>
        /// Same effect as SetEventHandle; OnEquipmentCommand uses this one.
        /// </summary>
        internal static bool SetWaitHandle(object e)
        {
            return ((System.Threading.EventWaitHandle)e).Set();
        }
        #endregion
    }
}

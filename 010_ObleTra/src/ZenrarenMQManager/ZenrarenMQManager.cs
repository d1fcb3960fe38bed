/*
 * Receives messages from the BASE, MEM and APP queues, drops repeats by msgId, and lets one worker
 * thread per kind hand them one at a time, oldest msgTime first, to delegateMQMsgDispose. Each
 * MQCreateQueue method loads the credentials, clears that kind's pending set, creates the queue,
 * registers the receive callback on the FWMQMsgManager and starts the worker thread the first
 * time. The callback and the worker share a dictionary and a list per kind, and both lock on the
 * dictionary. Creation fails early unless getCCodeAndSCode finds both codes.
 */
namespace ObleTra.ZenrarenMQManager
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using GarviTro;
    using JalneLio;
    using ObleTra.ParamManager.MQParam;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// MQ消息处理类
    /// </summary>
    public partial class ZenrarenMQManager
    {
        /// <summary>
        /// MQ登录名(CCode)
        /// </summary>
        private static string cCode;
        /// <summary>
        /// MQ登录密码(SCode)
        /// </summary>
        private static string sCode;
        /// <summary>
        /// 处理线程是否继续运行
        /// </summary>
        private static Boolean isRunning;
        /// <summary>
        /// Pending BASE messages keyed by msgId, used to skip repeats. It is also the lock object
        /// that guards DelegateMQMsgBASEList, because the list field is replaced on every sort.
        /// </summary>
        public static Dictionary<string, DelegateMQMsg> dictionaryBASE = new Dictionary<string, DelegateMQMsg>();
        /// <summary>
        /// The BASE messages waiting for the worker. The worker sorts it by msgTime on each pass
        /// and handles only index 0.
        /// </summary>
        public static List<DelegateMQMsg> DelegateMQMsgBASEList = new List<DelegateMQMsg>();
        /// <summary>
        /// The MEM, APP and ORDER pairs below follow the same dictionary-plus-list pattern as BASE,
        /// with each dictionary guarding its own list.
        /// </summary>
        public static Dictionary<string, DelegateMQMsg> dictionaryMEM = new Dictionary<string, DelegateMQMsg>();
        public static List<DelegateMQMsg> DelegateMQMsgMEMList = new List<DelegateMQMsg>();
        public static Dictionary<string, DelegateMQMsg> dictionaryAPP = new Dictionary<string, DelegateMQMsg>();
        public static List<DelegateMQMsg> DelegateMQMsgAPPList = new List<DelegateMQMsg>();
        public static Dictionary<string, DelegateMQMsg> dictionaryORDER = new Dictionary<string, DelegateMQMsg>();
        public static List<DelegateMQMsg> DelegateMQMsgORDERList = new List<DelegateMQMsg>();
        /// <summary>
        /// Set once by the first successful queue creation of its kind. Later creations reuse the
        /// running thread and do not start a second one.
        /// </summary>
        public static Thread threadBASE;
        public static Thread threadMEM;
        // Pending update signals per terminal and kind (mac + type), read by GetDataUpdateStatus.
        public static Dictionary<string, List<UpdateMQMsg>> updateMQMsgDictionary;
        public static Thread threadAPP;
        public static Thread threadORDER;

        public static DelegateMQMsgMACAPP delegateMQMsgMACAPP;

        public static DelegateMQMsgWebAPP delegateMQMsWebAPP;

        public static DelegateMQMsgAPPResult delegateMQMsgAPPResult;

        /// <summary>
        /// 获取CCode和SCode
        /// </summary>
        public static bool getCCodeAndSCode()
        {
            // The credentials come from the uploaded web model. They are used only when
            // i_fw_status is 1 and both codes are non-empty.
            var fwParam = GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.GetWebFwModel();
            if (fwParam != null && fwParam.i_fw_status == 1)
            {
                if (!string.IsNullOrEmpty(fwParam.v_ccode) && !string.IsNullOrEmpty(fwParam.v_scode))
                {
                    // These static fields feed every MQCreateQueue call, so a later successful
                    // call overwrites them for all queue kinds.
                    cCode = fwParam.v_ccode;
                    sCode = fwParam.v_scode;
                    return true;
                }
            }
            // Returns false if the model is null, the status is not 1 or either code is empty, and
            // it leaves any earlier codes in place.
            return false;
        }

        public static bool MQCreateQueueBASE()
        {
            // Without credentials nothing is cleared or created, so messages still pending from an
            // earlier queue stay in place.
            if (!getCCodeAndSCode())
            {
                return false;
            }
            // The pending set is emptied before the new queue exists, so messages from a previous
            // connection are dropped, not processed.
            dictionaryBASE.Clear();
            DelegateMQMsgBASEList.Clear();
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "Create BASE MQ usernames[" + cCode + "]");
            var b = MQParamManager.MQCreateQueue(cCode, sCode, TZXMQEnum.TZXMQ_BASE);
            if (b == false)
            {
                ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.ERROR, "Create BASE MQ Fail");
                return b;
            }
            ((FWMQMsgManager)MQParamManager.getFmqManager()).delegateMQMsgBASE = delegateMQMsgBASE;
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "Create BASE MQ Success");
            // A thread that has already been created is not started again, even if it has since
            // left its loop.
            if (threadBASE == null)
            {
                threadBASE = new Thread(StartDisposeMQMsgBASEThread);
                threadBASE.Start();
            }
            return b;
        }

        /// <summary>  
        /// 接收mq消息  
        /// </summary>  
        /// <param name="result">消息队列的内容</param> 
        public static void delegateMQMsgBASE(string result)
        {
            if (string.IsNullOrEmpty(result))
            {
                return;
            }
            try
            {
                // A body that is not valid JSON for DelegateMQMsg throws here, and the empty catch
                // drops the message without logging it.
                var d = (DelegateMQMsg)JsonConvert.DeserializeObject(result, typeof(DelegateMQMsg));
                // Only messages with a msgId are queued. The msgId is both the dedupe key and what
                // the worker later removes.
                if (!string.IsNullOrEmpty(d.msgId))
                {
                    lock (dictionaryBASE)
                    {
                        // A msgId that is still pending is ignored. For example, if id A arrives
                        // twice before the worker handles it, only one copy is queued. Once the
                        // worker removes A, a later A is accepted again.
                        if (!dictionaryBASE.ContainsKey(d.msgId))
                        {
                            dictionaryBASE.Add(d.msgId, d);
                            DelegateMQMsgBASEList.Add(d);
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Runs on threadBASE. Each pass handles at most one message and then sleeps for 1 ms.
        /// </summary>
        public static void StartDisposeMQMsgBASEThread()
        {
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "StartDisposeMQMsgBASEThread() start");
            // The loop keeps going while isRunning is true or messages remain. Clearing isRunning
            // therefore lets the thread drain the list before it exits.
            while (isRunning || DelegateMQMsgBASEList.Count > 0)
            {
                if (DelegateMQMsgBASEList.Count > 0)
                {
                    try
                    {
                        // Re-sorts by msgTime on each pass so that index 0 is always the oldest
                        // message. The list is rebuilt here, so later lines act on the new list
                        // object.
                        lock (dictionaryBASE)
                        {
                            DelegateMQMsgBASEList = DelegateMQMsgBASEList.OrderBy(o => o.msgTime).ToList();
                        }
                        // Handling runs outside the lock, so the receive callback can keep adding
                        // messages during a slow dispose. For example, with pending msgTime values
                        // 5 and 3, the sort puts 3 at index 0 and it is handled first.
                        delegateMQMsgDispose(DelegateMQMsgBASEList[0]);
                        lock (dictionaryBASE)
                        {
                            // The message is removed only after delegateMQMsgDispose returns. If
                            // dispose throws, the catch logs the error and the same message is
                            // tried again on the next pass.
                            dictionaryBASE.Remove(DelegateMQMsgBASEList[0].msgId);
                            DelegateMQMsgBASEList.RemoveAt(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.ERROR, string.Format("StartDisposeMQMsgBASEThread() error[{0}]", ex.ToString()));
                    }
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>  
        /// 摧毁队列  
        /// </summary>  
        public static void deleteQueueBASE()
        {
            // Removes only the BASE queue. The worker thread and any pending messages are left as
            // they are.
            MQParamManager.MQDeleteQueue(TZXMQEnum.TZXMQ_BASE);
        }


        /// <summary>
        /// Follows the same steps as MQCreateQueueBASE, with the MEM dictionary, list, callback and
        /// thread.
        /// </summary>
        public static bool MQCreateQueueMEM()
        {
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "Create MEM MQ begin");
            if (!getCCodeAndSCode())
            {
                return false;
            }
            // Clears pending MEM messages from any earlier connection, but only once credentials
            // are found.
            dictionaryMEM.Clear();
            DelegateMQMsgMEMList.Clear();
            //启动web响应队列
            var bool2 = MQParamManager.MQCreateQueue(cCode, sCode, TZXMQEnum.TZXMQ_MEM);
            if (bool2 == false)
            {
                ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.ERROR, "Create MEM MQ Fail");
                return bool2;
            }
            ((FWMQMsgManager)MQParamManager.getFmqManager()).delegateMQMsgMEM = delegateMQMsgMEM;
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "Create MEM MQ Success");
            if (threadMEM == null)
            {
                threadMEM = new Thread(StartDisposeMQMsgMEMThread);
                threadMEM.Start();
            }
            return bool2;
        }

        /// <summary>  
        /// 接收mq消息  
        /// </summary>  
        /// <param name="result">消息队列的内容</param> 
        public static void delegateMQMsgMEM(string result)
        {
            // An empty body is ignored before the JSON parse is attempted.
            if (string.IsNullOrEmpty(result))
            {
                return;
            }
            try
            {
                var d = (DelegateMQMsg)JsonConvert.DeserializeObject(result, typeof(DelegateMQMsg));
                if (!string.IsNullOrEmpty(d.msgId))
                {
                    // Takes the same lock as the MEM worker's sort and removal, so adding a
                    // message cannot interleave with the list being replaced.
                    lock (dictionaryMEM)
                    {
                        if (!dictionaryMEM.ContainsKey(d.msgId))
                        {
                            dictionaryMEM.Add(d.msgId, d);
                            DelegateMQMsgMEMList.Add(d);
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Runs on threadMEM, with the same loop and exit rule as the BASE worker.
        /// </summary>
        public static void StartDisposeMQMsgMEMThread()
        {
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "StartDisposeMQMsgMEMThread() start");
            while (isRunning || DelegateMQMsgMEMList.Count > 0)
            {
                if (DelegateMQMsgMEMList.Count > 0)
                {
                    try
                    {
                        // Oldest msgTime first. A message that keeps failing at index 0 is
                        // retried endlessly and holds back later messages.
                        lock (dictionaryMEM)
                        {
                            DelegateMQMsgMEMList = DelegateMQMsgMEMList.OrderBy(o => o.msgTime).ToList();
                        }
                        delegateMQMsgDispose(DelegateMQMsgMEMList[0]);
                        lock (dictionaryMEM)
                        {
                            // The dictionary entry is removed together with the list entry under
                            // one lock, so a message with the same msgId can be accepted again
                            // afterwards.
                            dictionaryMEM.Remove(DelegateMQMsgMEMList[0].msgId);
                            DelegateMQMsgMEMList.RemoveAt(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.ERROR, string.Format("StartDisposeMQMsgMEMThread() error[{0}]", ex.ToString()));
                    }
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>  
        /// 摧毁队列  
        /// </summary>  
        public static void deleteQueueMEM()
        {
            // Removes only the MEM queue. threadMEM keeps running while isRunning is true or
            // messages remain.
            MQParamManager.MQDeleteQueue(TZXMQEnum.TZXMQ_MEM);
        }


        /// <summary>
        /// Follows the same steps as the other creators, for the APP queue and threadAPP.
        /// </summary>
        public static bool MQCreateQueueAPP()
        {
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "Create APP MQ begin");
            if (!getCCodeAndSCode())
            {
                return false;
            }
            // Clears the APP pending set only after the credentials check has passed.
            dictionaryAPP.Clear();
            DelegateMQMsgAPPList.Clear();
            var bool0 = MQParamManager.MQCreateQueue(cCode, sCode, TZXMQEnum.TZXMQ_APP);
            if (bool0 == false)
            {
                ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.ERROR, "Create APP MQ Fail");
                return bool0;
            }

            ((FWMQMsgManager)MQParamManager.getFmqManager()).delegateMQMsgAPP = delegateMQMsgAPP;
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "Create APP MQ Success");

            // On a repeated successful call, the callback is registered again but no second worker
            // thread is started.
            if (threadAPP == null)
            {
                threadAPP = new Thread(StartDisposeMQMsgAPPThread);
                threadAPP.Start();
            }
            // This is true here, because a false result returned early.
            return bool0;
        }

        /// <summary>  
        /// 同一帐号MQ进入模块
        /// </summary>  
        private static Dictionary<string, List<UpdateMQMsg>> upMapByAPPID;
    }
}

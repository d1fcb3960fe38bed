using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using JalneLio;
using Newtonsoft.Json;
using ObleTra.ParamManager.MQParam;

namespace ObleTra.ZenrarenMQManager
{
    /// <summary>
    /// Dispatch of the BASE and MEM queue messages to their handlers, the APP and ORDER queues and
    /// the heartbeat. The cloud's message type names are not in this program's sources: a message's
    /// msgType is the name of the handler it goes to, and its msgContent is what that handler takes.
    /// </summary>
    public partial class ZenrarenMQManager
    {
        private static readonly Dictionary<string, Action<object>> msgHandlers = new Dictionary<string, Action<object>>
        {
            { "ParseCashier", ParseCashier },
            { "DeleteCashier", DeleteCashier },
            { "ParseUnit", ParseUnit },
            { "DeleteUnit", DeleteUnit },
            { "ParseDepartment", ParseDepartment },
            { "DeleteDepartment", DeleteDepartment },
            { "ParseDuty", ParseDuty },
            { "DeleteDuty", DeleteDuty },
            { "ParseArea", ParseArea },
            { "DeleteArea", DeleteArea },
            { "ParseRoomType", ParseRoomType },
            { "DeleteRoomType", DeleteRoomType },
            { "ParseRoomRule", ParseRoomRule },
            { "DeleteRoomRule", DeleteRoomRule },
            { "ParseRoomInfo", ParseRoomInfo },
            { "DeleteRoomInfo", DeleteRoomInfo },
            { "ParseHandType", ParseHandType },
            { "DeleteHandType", DeleteHandType },
            { "ParseHandInfo", ParseHandInfo },
            { "DeleteHandInfo", DeleteHandInfo },
            { "ParseHandRule", ParseHandRule },
            { "DeleteHandRole", DeleteHandRole },
            { "ParseServiceType", ParseServiceType },
            { "DeleteServiceType", DeleteServiceType },
            { "ParseServiceInfo", ParseServiceInfo },
            { "DeleteServiceInfo", DeleteServiceInfo },
            { "ParseGoodsType", ParseGoodsType },
            { "DeleteGoodsType", DeleteGoodsType },
            { "ParseGoodsInfo", ParseGoodsInfo },
            { "DeleteGoodsInfo", DeleteGoodsInfo },
            { "ParseSystemParam", ParseSystemParam },
            { "ParseHardwareParam", ParseHardwareParam },
            { "DeleteMDZ", DeleteMDZ },
            { "DeleteMDZDoor", DeleteMDZDoor },
            { "ParseMemberParamsParam", ParseMemberParamsParam },
            { "ParseMemberTypeParam", ParseMemberTypeParam },
            { "HandleDeleteMemType", HandleDeleteMemType },
            { "HandleModifyMemStatus", HandleModifyMemStatus },
            { "HandleMemberRollback", HandleMemberRollback },
            { "HandleUpdateEmpParams", HandleUpdateEmpParams },
            { "HandleUpdateEmpInfo", HandleUpdateEmpInfo },
            { "HandleDeleteEmpInfo", HandleDeleteEmpInfo },
            { "HandleUpdateOtherSalary", HandleUpdateOtherSalary },
            { "HandleUpdateServiceCommission", HandleUpdateServiceCommission },
            { "HandleUpdateGoodsCommission", HandleUpdateGoodsCommission },
            { "HandleUpdateAchievementCommission", HandleUpdateAchievementCommission },
            { "HandleDeleteAchievementCommission", HandleDeleteAchievementCommission },
            { "HandleUpdateCardRechargeCommission", HandleUpdateCardRechargeCommission },
            { "HandleDeleteCardRechargeCommission", HandleDeleteCardRechargeCommission },
            { "HandleUpdatePayZenraren", HandleUpdatePayZenraren },
            { "HandleDeletePayZenraren", HandleDeletePayZenraren },
            { "HandleUpdatePayOther", HandleUpdatePayOther },
            { "HandleDeletePayOther", HandleDeletePayOther },
            { "HandleUpdateTimeRule", HandleUpdateTimeRule },
            { "HandleDeleteTimeRule", HandleDeleteTimeRule },
            { "HandleUpdateCouponsAstrict", HandleUpdateCouponsAstrict },
            { "HandleUpdateDiscount", HandleUpdateDiscount },
            { "HandleDeleteDiscount", HandleDeleteDiscount },
            { "HandleUpdatePackageTime", HandleUpdatePackageTime },
            { "HandleUpdatePackageCombination", HandleUpdatePackageCombination },
            { "HandleDeletePackage", HandleDeletePackage },
            { "HandleUpdateOperDepartment", HandleUpdateOperDepartment },
            { "HandleDeleteOperDepartment", HandleDeleteOperDepartment },
            { "HandleUpdateOper", HandleUpdateOper },
            { "HandleDeleteOper", HandleDeleteOper },
            { "HandleUpdateCouponRelation", HandleUpdateCouponRelation },
            { "HandleDeleteCouponRelation", HandleDeleteCouponRelation },
            { "HandleInitializationSystemData", HandleInitializationSystemData },
            { "HandleUpdateSerialPort", HandleUpdateSerialPort },
            { "HandleSetUpdateMQMsgDictionary", HandleSetUpdateMQMsgDictionary },
        };

        /// <summary>
        /// 处理一条 BASE/MEM 消息
        /// </summary>
        public static void delegateMQMsgDispose(DelegateMQMsg model)
        {
            ReceivedDate(model);
        }

        /// <summary>
        /// 按消息类型交给处理方法；未知类型丢弃
        /// </summary>
        public static void ReceivedDate(DelegateMQMsg model)
        {
            if (model == null || string.IsNullOrEmpty(model.msgType))
            {
                return;
            }
            Action<object> handler;
            if (msgHandlers.TryGetValue(model.msgType, out handler))
            {
                handler(model.msgContent);
            }
        }

        /// <summary>
        /// 按消息编号查找待处理的消息
        /// </summary>
        public static DelegateMQMsg getDelegateMQMsg(string id)
        {
            DelegateMQMsg model;
            if (id == null)
            {
                return null;
            }
            if (dictionaryBASE.TryGetValue(id, out model) || dictionaryMEM.TryGetValue(id, out model)
                || dictionaryAPP.TryGetValue(id, out model) || dictionaryORDER.TryGetValue(id, out model))
            {
                return model;
            }
            return null;
        }

        /// <summary>
        /// 接收APP队列消息
        /// </summary>
        public static void delegateMQMsgAPP(string result)
        {
            lock (dictionaryAPP)
            {
                AddMessage(result, dictionaryAPP, DelegateMQMsgAPPList);
            }
        }

        public static void StartDisposeMQMsgAPPThread()
        {
            DisposeLoop("APP", () => DelegateMQMsgAPPList, l => DelegateMQMsgAPPList = l, dictionaryAPP, APPReceivedDate);
        }

        public static bool MQCreateQueueORDER()
        {
            if (!getCCodeAndSCode())
            {
                return false;
            }
            dictionaryORDER.Clear();
            DelegateMQMsgORDERList.Clear();
            var b = MQParamManager.MQCreateQueue(cCode, sCode, TZXMQEnum.TZXMQ_ORDER);
            if (b == false)
            {
                ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.ERROR, "Create ORDER MQ Fail");
                return b;
            }
            ((FWMQMsgManager)MQParamManager.getFmqManager()).delegateMQMsgORDER = delegateMQMsgORDER;
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "Create ORDER MQ Success");
            if (threadORDER == null)
            {
                threadORDER = new Thread(StartDisposeMQMsgORDERThread);
                threadORDER.Start();
            }
            return b;
        }

        /// <summary>
        /// 接收ORDER队列消息（网络订单）
        /// </summary>
        public static void delegateMQMsgORDER(string result)
        {
            lock (dictionaryORDER)
            {
                AddMessage(result, dictionaryORDER, DelegateMQMsgORDERList);
            }
        }

        public static void StartDisposeMQMsgORDERThread()
        {
            DisposeLoop("ORDER", () => DelegateMQMsgORDERList, l => DelegateMQMsgORDERList = l, dictionaryORDER, m => HandleSaveWebOrder(m.msgContent));
        }

        /// <summary>
        /// 心跳：向本店交换机发一条 HEART 消息
        /// </summary>
        public static void HeartSendMessage()
        {
            string exchangeName = string.Format(Config.EXCHANGENAME_, cCode, sCode);
            DelegateMQMsg heart = new DelegateMQMsg();
            heart.msgId = Guid.NewGuid().ToString("N");
            heart.msgType = "HEART";
            heart.msgTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(heart));
            ((FWMQMsgManager)MQParamManager.getFmqManager()).SendMessage(exchangeName, "HEART", 1, body);
        }

        private static void AddMessage(string result, Dictionary<string, DelegateMQMsg> dictionary, List<DelegateMQMsg> list)
        {
            if (string.IsNullOrEmpty(result))
            {
                return;
            }
            try
            {
                var d = (DelegateMQMsg)JsonConvert.DeserializeObject(result, typeof(DelegateMQMsg));
                if (!string.IsNullOrEmpty(d.msgId) && !dictionary.ContainsKey(d.msgId))
                {
                    dictionary.Add(d.msgId, d);
                    list.Add(d);
                }
            }
            catch
            {
                // ignored
            }
        }

        private static void DisposeLoop(string name, Func<List<DelegateMQMsg>> getList, Action<List<DelegateMQMsg>> setList,
            Dictionary<string, DelegateMQMsg> dictionary, Action<DelegateMQMsg> dispose)
        {
            ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.INFO, "StartDisposeMQMsg" + name + "Thread() start");
            while (isRunning || getList().Count > 0)
            {
                if (getList().Count > 0)
                {
                    try
                    {
                        lock (dictionary)
                        {
                            setList(getList().OrderBy(o => o.msgTime).ToList());
                        }
                        dispose(getList()[0]);
                        lock (dictionary)
                        {
                            dictionary.Remove(getList()[0].msgId);
                            getList().RemoveAt(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        ZENRARENLogManager.ZENRARENLogMessage(ZENRARENLogManager.LOGTYPE.FILE, ZENRARENLogManager.LOGLEVEL.ERROR, string.Format("StartDisposeMQMsg{0}Thread() error[{1}]", name, ex.ToString()));
                    }
                }
                Thread.Sleep(1);
            }
        }
    }
}

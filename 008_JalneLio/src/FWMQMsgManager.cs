/*
 * Keeps one shared RabbitMQ connection with two channels: channelComm declares, binds, deletes and
 * publishes, and channelRes carries the consumers. CreateQueue opens the connection when needed,
 * makes sure the queue named from ccode, scode and type exists, and attaches a consumer. Each
 * received body is decoded as UTF-8 and parsed as JSON, then sent to one of four public delegates
 * chosen by its MQMsgType field. When the connection shuts down, or a send finds no channel,
 * MQHeartbeat tears everything down and calls CreateQueue again for each type whose delegate is
 * set. For that to work, CreateQueue must have run once so m_scode is filled, and the delegates
 * must already be assigned.
 */
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System;
using System.Text;
using System.Threading;
using JalneLio.Controller;
using GarviTro.BLL.BaseDataManagement;
using JalneLio;
using QuaviNex.Log;
using System.Collections.Generic;
using QuaviNex.Common;

namespace JalneLio
{
    /// <summary>
    /// MQ消息处理类（单例）
    /// </summary>
    public partial class FWMQMsgManager
    {
        /// <summary>
        /// Wraps every broker call (connect, declare, bind, consume, publish, delete); created in
        /// the constructor and never replaced.
        /// </summary>
        private MQMethod mqMethod;
        IConnection connection; //    链接
        /// <summary>
        /// Used for queue checks, queue creation, deletes and publishing; consumers go on
        /// channelRes. DestroyMQiModel sets both fields to null so CreateQueue builds new ones on
        /// the next connection.
        /// </summary>
        private IModel channelComm = null;
        private IModel channelRes = null;

        public string m_ccode;
        public string m_scode;

        /// <summary>
        /// Passed to FWCreateConnection as the heartbeat argument; 65535 is the largest ushort
        /// value.
        /// </summary>
        ushort ushortHeartbeat = 65535;
        /// <summary>
        /// Filled by the out parameter of FWCreateConnection. While the connection stays open,
        /// later CreateQueue calls reuse the status from the last connect.
        /// </summary>
        Status emStatus;

        static FWMQMsgManager m_instance = new FWMQMsgManager();

        public static FWMQMsgManager Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// MQ消息回调
        /// </summary>
        MQMsgCallBack mqMsgCallBack;
        /// <summary>
        /// Time a reconnect last started, used by SendMessage to limit reconnects. Until it is
        /// first set it holds DateTime.MinValue, so the first send with no channel starts a
        /// reconnect at once.
        /// </summary>
        DateTime dt;

        /// <summary>
        /// Setting a delegate has two effects: it receives messages of that MQMsgType, and it makes
        /// MQHeartbeat recreate that queue type.
        /// </summary>
        public DelegateMQMsgBASE delegateMQMsgBASE;
        public DelegateMQMsgMEM delegateMQMsgMEM;
        public DelegateMQMsgAPP delegateMQMsgAPP;
        public DelegateMQMsgAPP delegateMQMsgORDER;

        public delegate void DelegateMQMsgAPP(string result);
        public delegate void DelegateMQMsgBASE(string result);
        public delegate void DelegateMQMsgMEM(string result);
        public delegate void DelegateMQMsgORDER(string result);
        public delegate void MQMsgCallBack(string result);

        /// <summary>
        /// 创建队列
        /// </summary>   
        public bool CreateQueue(string ccode,string scode, TZXMQEnum zenrarenMQEnum)
        {
            bool bFlag = false;
            // The number is parsed only as a check, so a non-numeric code throws here before any
            // connection work. The raw code is stored and is what the reconnect loop passes back
            // in, matching the exchange and queue names built from the scode argument.
            long.Parse(scode);
            m_scode = scode;
            m_ccode = ccode;
            // The callback is created only once, so repeated calls and reconnects all share one
            // dispatcher.
            if (mqMsgCallBack == null)
            {
                mqMsgCallBack = new MQMsgCallBack(OnMQMsgCallBack);
            }
            WriteMsg("Init RabbitMQ conn .....");
            string strMsg = "queue bind success!";
            string hostname = BaseWebManager.GetMQUrlAddress();
            // An open connection is reused. A new one is made only when none exists or it has
            // closed, for example after DestroyMQiModel.
            if (connection == null || connection.IsOpen == false)
            {
                getMQHostAddress();
                string password = BaseWebManager.MQHostPwd;
                string username = BaseWebManager.MQHostUserName;
                string vhost = BaseWebManager.MQVirtualHost;
                connection = mqMethod.FWCreateConnection(hostname, username, password, ushortHeartbeat, out emStatus, vhost);
                // Without a connection the method returns false before any channel or log line
                // about the host.
                if (connection == null)
                {
                    return false;
                }
                // The shutdown handler is added only to a connection that was made successfully,
                // so each new connection object gets it once.
                if (emStatus != Status.LoginFailed && emStatus != Status.ConnectFailed)
                {
                    connection.ConnectionShutdown += new EventHandler<ShutdownEventArgs>(connection_ConnectionShutdown);
                }
            }
            if (emStatus == Status.LoginFailed)
            {
                strMsg = "The MQ login is failed，please check the username and password!";
            }
            else if (emStatus == Status.ConnectFailed)
            {
                strMsg = "The MQ connection is failed，please check connection parameter!";
            }
            else
            {
                // Channels are created lazily on the current connection and kept for later calls
                // to CreateQueue.
                if (channelComm == null)
                {
                    channelComm = connection.CreateModel();
                }
                if (channelRes == null)
                {
                    channelRes = connection.CreateModel();
                }
                string exchangeName = string.Format(Config.EXCHANGENAME_, ccode, scode);
                string strTypeName = GetQueueTypeName(zenrarenMQEnum);
                string queueName = string.Format(Config.QUEUENAME_, ccode, scode, strTypeName);
                // Replaces the command channel if it has been closed, so the queue check below
                // does not use a dead channel.
                if (!channelComm.IsOpen && channelComm.IsClosed)
                {
                    channelComm = connection.CreateModel();
                }
                // A queue that already exists counts as success and is not declared or bound
                // again.
                if (mqMethod.GetIsExistQueue(channelComm, queueName) == true)
                {
                    bFlag = true;
                }
                else
                {
                    strMsg = string.Format("Createqueue failed! >> {0}", queueName);
                    bool durable = true;
                    // The queue is declared durable and bound to the exchange with the type name
                    // built from the ccode and scode arguments.
                    if (mqMethod.CreateQueueAndBind(channelComm, exchangeName, strTypeName, queueName, durable) == true)
                    {
                        strMsg = "queue bind success!";
                        bFlag = true;
                    }
                }
                // A consumer is attached only when the queue exists or was just created. It goes
                // on channelRes, which is separate from the channel used for declaring.
                if (bFlag)
                {
                    EventingBasicConsumer consumer = mqMethod.CreateConsumer(channelRes, queueName, true);
                    if (consumer != null)
                    {
                        consumer.Received += new EventHandler<BasicDeliverEventArgs>(consumer_Received);
                    }
                }
            }
            WriteMsg("Init RabbitMQ conn >>" + hostname + ">" + strMsg);
            return bFlag;
        }

        /// <summary>
        /// 接收消息后的回调消息处理
        /// </summary>
        private void consumer_Received(object o, BasicDeliverEventArgs s)
        {
            // The body is copied out to a byte array and read as UTF-8 text before it is passed to
            // the dispatcher.
            byte[] sendbytes = s.Body.ToArray();
            string str = Encoding.UTF8.GetString(sendbytes);

            if (mqMsgCallBack != null)
            {
                mqMsgCallBack(str);
            }
        }

        /// <summary>
        /// Sends the whole JSON string to the delegate chosen by its MQMsgType. For example,
        /// {"MQMsgType":"MEM",...} goes to delegateMQMsgMEM. A message with no MQMsgType key, an
        /// unknown type or no delegate set is dropped, and parse errors and errors thrown by the
        /// delegates are logged here.
        /// </summary>
        private void OnMQMsgCallBack(string json)
        {
            WriteMsg("MSG:" + json);
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            try
            {
                string strMQType = "";

                Dictionary<string, object> dict = JsonHelper.FromJson<Dictionary<string, object>>(json);
                if (dict == null)
                {
                    return;
                }
                if(!dict.ContainsKey("MQMsgType"))
                {
                    return;
                }
                // The type match is an exact, case-sensitive string comparison against the value's
                // ToString.
                strMQType = dict["MQMsgType"].ToString();

                if(strMQType == "BASE")
                {
                    if(delegateMQMsgBASE != null)
                    {
                        this.delegateMQMsgBASE(json);
                    }
                }
                else if (strMQType == "MEM")
                {
                    if (delegateMQMsgMEM != null)
                    {
                        this.delegateMQMsgMEM(json);
                    }
                }
                else if (strMQType == "APP")
                {
                    if (delegateMQMsgAPP != null)
                    {
                        this.delegateMQMsgAPP(json);
                    }
                }
                else if (strMQType == "ORDER") 
                {
                    if (delegateMQMsgORDER != null)
                    {
                        this.delegateMQMsgORDER(json);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteMsg("MQ回调数据解析异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Gives the type part of the queue name, which CreateQueueAndBind also receives. TZXMQ_SCO
        /// and any unlisted value give an empty string, so the queue name is built with an empty
        /// type part.
        /// </summary>
        string GetQueueTypeName(TZXMQEnum zenrarenMQEnum)
        {
            string strQueueType = "";
            switch (zenrarenMQEnum)
            {
                case TZXMQEnum.TZXMQ_MEM:
                    strQueueType = "MEM";
                    break;
                case TZXMQEnum.TZXMQ_SCO:
                    break;
                case TZXMQEnum.TZXMQ_BASE:
                    strQueueType = "BASE";
                    break;
                case TZXMQEnum.TZXMQ_APP:
                    strQueueType = "APP";
                    break;
                case TZXMQEnum.TZXMQ_ORDER:
                    strQueueType = "ORDER";
                    break;
                default:
                    break;
            }
            return strQueueType;
        }

        /// <summary>
        /// 关闭MQ清除指定的队列
        /// </summary>
        /// <param name="ccode">商户编号</param>
        /// <param name="scode">机台编号</param>
        /// <param name="zenrarenMQEnum">MQ类型</param>
        public void CloseMQDeleteQueue(string ccode,string scode,TZXMQEnum zenrarenMQEnum)
        {
            this.WriteMsg("CloseMQDeleteQueue");
            string strTypeName = GetQueueTypeName(zenrarenMQEnum);
            string queueName = string.Format(Config.QUEUENAME_, ccode, scode, strTypeName);
            // channelComm is passed as it is. It is null before the first CreateQueue and after a
            // teardown.
            mqMethod.DeleteQueue(channelComm, queueName);
            this.WriteMsg("CloseMQDeleteQueue end");
        }
        /// <summary>
        /// 删除可交换列表
        /// </summary>
        public void CloseMQDeleteExchange(string ccode, string scode)
        {
            this.WriteMsg("CloseMQDeleteExchange");
            string exchangeName = string.Format(Config.EXCHANGENAME_, ccode, scode);
            mqMethod.DeleteExchange(channelComm, exchangeName);

            // Only the exchange is deleted here; the channels and the connection stay as they are.
            this.WriteMsg("CloseMQDeleteExchange connection Close()");
        }

        public FWMQMsgManager()
        {
            mqMethod = new MQMethod();
            m_ccode = "";
            m_scode = "";
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        public bool SendMessage(string exchangeName, string routingKey, byte persistent, byte[] msg)
        {
            // With no channel nothing is sent, and a reconnect starts only if more than 60 seconds
            // have passed since dt. Example: a shutdown at 10:00:00 sets dt, a send at 10:00:30
            // just returns false, and a send at 10:01:05 runs MQHeartbeat. That call blocks the
            // sender until every queue is back.
            if (channelComm == null)
            {
                TimeSpan sp = DateTime.Now - dt;
                if (sp.TotalSeconds > 60)
                {
                    MQHeartbeat();
                }
                return false;
            }

            if (mqMethod.SendMessage(channelComm, exchangeName, routingKey, persistent, msg) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting dt first stops SendMessage from starting a second reconnect within 60 seconds
        /// while this one runs.
        /// </summary>
        private void connection_ConnectionShutdown(object sender, ShutdownEventArgs e)
        {
            dt = DateTime.Now;
            this.WriteMsg("MQ HeartBeat stop connection_ConnectionShutdown!");

            MQHeartbeat();

            this.WriteMsg("MQ HeartBeat ReConnection!");
        }

        /// <summary>
        /// 启动心跳轮询
        /// </summary>
        void MQHeartbeat()
        {
            // Returns at once when CreateQueue has never run, since there is no scode to rebuild
            // queue names from. Teardown comes first so CreateQueue finds null fields and opens a
            // new connection and new channels.
            try
            {
                dt = DateTime.Now;
                if (string.IsNullOrEmpty(m_scode))
                {
                    return;
                }
                DestroyMQiModel();

                // The first attempt happens only after the first 3-second wait. If no delegate is
                // set, bAllOk stays true and the loop ends after that one wait.
                ManualResetEventSlim mreTimeOut = new ManualResetEventSlim(false);

                // Retries every 3 seconds until one full pass finishes without an exception and
                // with every queue created, then Set ends the loop. The calling thread is held for
                // the whole time, including the connection's shutdown event thread when the loop
                // starts from there.
                while (!mreTimeOut.Wait(3000))
                {
                    try
                    {
                        bool bAllOk = true;
                        if (delegateMQMsgBASE != null)
                        {
                            WriteMsg("mqSendHeartbeat createChannel BASE");
                            bAllOk &= CreateQueue(m_ccode, m_scode, TZXMQEnum.TZXMQ_BASE);
                        }
                        if (delegateMQMsgMEM != null)
                        {
                            WriteMsg("mqSendHeartbeat createChannel MEM");
                            bAllOk &= CreateQueue(m_ccode, m_scode, TZXMQEnum.TZXMQ_MEM);
                        }
                        if (delegateMQMsgAPP != null)
                        {
                            WriteMsg("mqSendHeartbeat createChannel APP");
                            bAllOk &= CreateQueue(m_ccode, m_scode, TZXMQEnum.TZXMQ_APP);
                        }
                        if (delegateMQMsgORDER != null)
                        {
                            WriteMsg("mqSendHeartbeat createChannel ORDER");
                            bAllOk &= CreateQueue(m_ccode, m_scode, TZXMQEnum.TZXMQ_ORDER);
                        }

                        if (bAllOk)
                        {
                            mreTimeOut.Set();
                        }
                    }
                    catch(Exception ex)
                    {
                        WriteMsg("MQ Heartbeat has Exception：" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteMsg("MQ Heartbeat has Exception：" + ex.Message);
            }
        }

        /// <summary>
        /// Closes the command channel, the consumer channel and then the connection, each in its
        /// own try so one failure does not stop the others. Each field is set to null whether or
        /// not its close worked.
        /// </summary>
        private void DestroyMQiModel()
        {
            try
            {
                if (channelComm != null)
                {
                    if (channelComm.IsOpen)
                    {
                        try
                        {
                            channelComm.Close();
                        }
                        catch (Exception err)
                        {
                            WriteMsg("销毁 channel Error:" + err.Message);
                        }
                    }
                    channelComm = null;
                }
                if (channelRes != null)
                {
                    if (channelRes.IsOpen)
                    {
                        try
                        {
                            channelRes.Close();
                        }
                        catch (Exception err)
                        {
                            WriteMsg("销毁 channelRes Error:" + err.Message);
                        }
                    }
                    channelRes = null;
                }
                if (connection != null)
                {
                    if (connection.IsOpen)
                    {
                        try
                        {
                            connection.Close();
                        }
                        catch(Exception err)
                        {
                            WriteMsg("销毁 connection Error:" + err.Message);
                        }
                    }
                    connection = null;
                }
            }
            catch(Exception ex)
            {
                WriteMsg("销毁MQ对象异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 获取MQ的地址: the MQ address of the current environment; reading it also sets the MQ
        /// password and virtual host that the connection is made with.
        /// </summary>
        private string getMQHostAddress()
        {
            // Reads the address and logs it; the password, user name and host name are read
            // separately by CreateQueue.
            string mqHostAddress = BaseWebManager.GetMQUrlAddress();
            WriteMsg("获取到mq服务中心返回的地址：" + mqHostAddress);
            return mqHostAddress;
        }

        /// <summary>
        /// All messages in this class are written at debug level, tagged with this type.
        /// </summary>
        private void WriteMsg(string strMsg)
        {
            LogHelper.WriteDebugLog(typeof(FWMQMsgManager), strMsg);
        }
    }
}

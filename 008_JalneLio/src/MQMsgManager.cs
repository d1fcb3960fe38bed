/*
 * Keeps one RabbitMQ connection for a merchant code and store code pair and opens a send channel
 * and a receive channel on it. Each CreateQueue call sets up the queue for one kind: BAP, MEM or
 * SCO. SendMessage and the two delete methods use the send channel that CreateQueue opens, so they
 * depend on it having run. Each received body is decoded as UTF-8, parsed as JSON and handed to
 * the public delegate whose kind matches its gnName field. When the connection shuts down, the
 * handler closes what is left and rebuilds every queue whose delegate is set, using the codes
 * stored by the last CreateQueue call, and retries until all of them succeed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using QuaviNex.Log;
using GarviTro;
using QuaviNex.Common;
using System.Runtime.CompilerServices;
using JalneLio.Controller;

namespace JalneLio
{
    /// <summary>
    /// 消息管理类
    /// </summary>
    public class MQMsgManager
    {
        /// <summary>
        /// 队列方法
        /// </summary>
        private MQMethod queue = null;
        /// <summary>
        /// 连接
        /// </summary>
        private IConnection connect = null;
        /// <summary>
        /// 发送消息模型
        /// </summary>
        private IModel sendModel = null;
        /// <summary>
        /// 接受消息模型
        /// </summary>
        private IModel acceptMdel = null;
        /// <summary>
        /// 商户号
        /// </summary>
        public string m_ccode = "";
        /// <summary>
        /// 门店号
        /// </summary>
        public string m_scode = "";
        /// <summary>
        /// ip地址
        /// </summary>
        private string hostName = null;
        /// <summary>
        /// 用户名
        /// </summary>
        private string userName = null;
        /// <summary>
        /// 密码
        /// </summary>
        private string passWord = null;
        /// <summary>
        /// 端口
        /// </summary>
        private ushort port = 65535;
        /// <summary>
        /// 连接状态
        /// </summary>
        private JalneLio.Controller.Status status = JalneLio.Controller.Status.NotConnect;
        /// <summary>
        /// 公开实例化对象
        /// </summary>
        private static MQMsgManager mQMsgManager = new MQMsgManager();
        /// <summary>
        /// Shared instance created during the type's static initialization. The constructor stays
        /// public, so other instances can still be made, and each one has its own connection,
        /// channels and codes.
        /// </summary>
        public static MQMsgManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mQMsgManager; }
        }
        #region  构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MQMsgManager()
        {
            // These are the connection settings CreateQueue passes to CreateConnection. hostName
            // is replaced only when getMQHostAddress obtains a non-empty address.
            hostName = "127.0.0.1";//连接主机IP地址  
            userName = "mquser";
            passWord = "PASSWORD_PLACEHOLDER";

            //初始化实例化对象
            queue = new MQMethod();

            //初始化商户号
            m_ccode = "";
            
            //初始化门店号
            m_scode = "";
        }
        #endregion

        #region  获取MQ的IP地址
        /// <summary>
        /// 获取MQ的IP地址
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void getMQHostAddress()
        {
            try
            {
                string mqHostAddress = null;
                LogHelper.WriteDebugLog(GetType(), "获取到mq服务中心返回的ip地址：" + mqHostAddress);
                // Only a non-empty address replaces hostName. On an empty result or an exception
                // the previous host is kept, which at first is the loopback address.
                if (!string.IsNullOrEmpty(mqHostAddress))
                {
                    //ip地址
                    hostName = mqHostAddress;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(GetType(), "获取MQ的IP地址失败：" + ex.Message);
            }
        }
        #endregion

        #region  开始接收消息
        /// <summary>
        /// 开始接收消息
        /// </summary>
        /// <param name="ccode">商户号</param>
        /// <param name="scode">门店号</param>
        /// <param name="zenrarenMQEnum">队列枚举</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CreateQueue(string ccode, string scode, TZXMQEnum zenrarenMQEnum)
        {
            // ret stays false on a login or connect failure, so callers, including the recovery
            // loop, treat those as failures. stmp only carries the outcome text for the final log
            // line.
            bool ret = false;
            string stmp = "";

            //初始化门店号
            long.Parse(scode);
            // The long.Parse above throws FormatException or OverflowException when the store code
            // is not a whole number in long range. In that case the call fails before any field
            // changes, and the exception goes to the caller.
            m_scode = scode;

            //初始化商户号
            m_ccode = ccode;

            // The dispatcher is attached once and is kept across later calls and reconnects.
            if (UpCallBack == null)
            {
                //设置接收消息回调
                UpCallBack = new MQMsgCallBack(OnMQMsgReceived);
            }
            LogHelper.WriteDebugLog(GetType(), "开始创建消息队列！");
            stmp = "成功";

            //创建连接
            if (connect == null || !connect.IsOpen)
            {
                //创建连接之前先调用mq服务中心获取消息队列服务器IP地址
                this.getMQHostAddress();

                //创建连接
                connect = this.queue.CreateConnection (this.hostName,
                    this.userName,
                    this.passWord,
                    this.port,out this.status);

                // The shutdown handler is attached only to a connection that did not report a
                // login or connect failure. Each new connection made during recovery gets its own
                // handler here.
                if (status != Status.LoginFailed && status != Status.ConnectFailed)
                {
                    //监听连接的关闭事件
                    connect.ConnectionShutdown += Connect_ConnectionShutdown;
                }
            }

            // If the connection was already open, no new one is made and status keeps the value
            // from the call that opened it, so this check reflects that earlier result.
            if (status == Status.LoginFailed)
            {
                stmp = "登录失败";
            }
            else if (status == Status.ConnectFailed)
            {
                stmp = "连接失败";
            }
            else
            {
                // Each call that gets this far opens two new channels and overwrites both fields.
                // Afterwards, SendMessage and the delete methods use the send channel from the
                // most recent call.
                sendModel = connect.CreateModel();
                acceptMdel = connect.CreateModel();

                //创建前先删除原有队列
                CloseMQDeleteQueue(ccode, scode, zenrarenMQEnum);

                //创建队列key
                string QueueKey = string.Format(ConstValues.CREATE_QUEUEROUT_FORMAT, ccode, scode);
                //创建接收消息队列
                string QueueName = GetQueueName(zenrarenMQEnum);
                //创建路由key
                string routeKey = string.Format(ConstValues.CREATE_QUEUENAME_FORMAT, ccode, scode, QueueName);
                // The delete above, this bind and the consumer below all receive the same
                // routeKey, built from ccode, scode and the queue name. So the queue that gets
                // removed is the one that is recreated here and then read from.
                ret = queue.CreateQueueAndBind(sendModel, QueueKey, QueueName, routeKey, true);
                if (!ret)
                {
                    stmp = string.Format("创建队列{0}失败", routeKey);

                    //再尝试一次
                    ret = queue.CreateQueueAndBind(sendModel, QueueKey, QueueName, routeKey, true);
                    // The second attempt runs immediately, without a pause. stmp goes back to the
                    // success text only if that attempt succeeds; otherwise the failure message
                    // naming routeKey is what gets logged.
                    if (ret)
                    {
                        stmp = "成功";
                    }
                }

                if (ret)
                {
                    //创建接收消费者
                    EventingBasicConsumer consumer = queue.CreateConsumer(acceptMdel, routeKey, true) as EventingBasicConsumer;
                    // The as-cast yields null when CreateConsumer returns some other consumer
                    // type. ret then stays true, but no Received handler is attached.
                    if (consumer != null)
                    {
                        //订阅消息事件
                        consumer.Received += Consumer_Received;
                    }
                }
            }

            LogHelper.WriteDebugLog(GetType(), "连接消息队列Ip=" + hostName + "，结果：" + stmp);
            return ret;
        }
        #endregion

        /// <summary>
        /// 获取队列名称
        /// </summary>
        /// <param name="zenrarenMQEnum">枚举</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetQueueName(TZXMQEnum zenrarenMQEnum)
        {
            string QueueName;
            switch (zenrarenMQEnum)
            {
                case TZXMQEnum.TZXMQ_BAP:
                    QueueName = ConstValues.TZXMQ_BAP;
                    break;
                case TZXMQEnum.TZXMQ_MEM:
                    QueueName = ConstValues.TZXMQ_MEM;
                    break;
                case TZXMQEnum.TZXMQ_SCO:
                    QueueName = ConstValues.TZXMQ_SCO;
                    break;
                // Any other enum value gives an empty name, which is still formatted into routing
                // keys and passed on by the callers.
                default:
                    QueueName = "";
                    break;
            }
            return QueueName;
        }

        /// <summary>
        /// 删除队列
        /// </summary>
        /// <param name="ccode">商户号</param>
        /// <param name="scode">门店号</param>
        /// <param name="zenrarenMQEnum">队列枚举</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseMQDeleteQueue(string ccode, string scode, TZXMQEnum zenrarenMQEnum)
        {
            LogHelper.WriteDebugLog(GetType(), "清除消息队列：正在删除队列！");

            string QueueName = GetQueueName(zenrarenMQEnum);
            string routeKey = string.Format(ConstValues.CREATE_QUEUENAME_FORMAT, ccode, scode, QueueName);

            // Inside CreateQueue this is the channel that was just opened; a direct call uses
            // whatever send channel the last CreateQueue left.
            queue.DeleteQueue(sendModel, routeKey);

            LogHelper.WriteDebugLog(GetType(), "清除消息队列结束！");
        }

        /// <summary>
        /// 删除交换机
        /// </summary>
        /// <param name="ccode">商户号</param>
        /// <param name="scode">门店号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseMQDeleteExchange(string ccode, string scode)
        {
            LogHelper.WriteDebugLog(GetType(), "清除消息队列路由器：正在删除路由器！");

            //创建队列key
            string exchange = string.Format(ConstValues.CREATE_QUEUEROUT_FORMAT, ccode, scode);

            // The exchange name uses the same ccode/scode format that CreateQueue uses for
            // QueueKey. Every queue kind of that store passes this same key, whatever its kind.
            queue.DeleteExchange(sendModel, exchange);

            LogHelper.WriteDebugLog(GetType(), "清除消息队列路由器结束！");
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="ccode">商户号</param>
        /// <param name="scode">门店号</param>
        /// <param name="zenrarenMQEnum">队列枚举</param>
        /// <param name="persistent">持久化</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendMessage(string ccode, string scode, TZXMQEnum zenrarenMQEnum, byte persistent, byte[] msg)
        {
            LogHelper.WriteDebugLog(GetType(), "开始发送消息到消息队列！");

            //创建路由key
            string routeKey = string.Format(ConstValues.CREATE_QUEUEROUT_FORMAT, ccode, scode);
            string QueueName = GetQueueName(zenrarenMQEnum);
            // The key and queue name match the first two strings CreateQueue passes to
            // CreateQueueAndBind for the same codes and kind. persistent and msg go through
            // unchanged, and a false result returns without a log line.
            if (queue.SendMessage(sendModel, routeKey, QueueName, persistent, msg))
            {
                LogHelper.WriteDebugLog(GetType(), "发送消息到消息队列成功！");
                return true;
            }
            else
            {
                return false;
            }
        }

        #region  接收消息回调
        //设置回调
        public delegate void MQMsgCallBack(string result);
        /// <summary>
        /// Set to OnMQMsgReceived by the first CreateQueue call. Consumer_Received calls it for
        /// every delivery.
        /// </summary>
        private MQMsgCallBack UpCallBack = null;
        #endregion

        #region  接收消息后订阅返回消息的3个回调事件
        /// <summary>
        /// Callers assign these to receive messages of each kind. ConnectRecovery also treats a
        /// non-null delegate as the sign that the matching queue must be rebuilt.
        /// </summary>
        public delegate void DelegateMQMsgBAP(string result);
        public DelegateMQMsgBAP delegateMQMsgBAP = null;
        public delegate void DelegateMQMsgMEM(string result);
        public DelegateMQMsgMEM delegateMQMsgMEM = null;
        public delegate void DelegateMQMsgSCO(string result);
        public DelegateMQMsgSCO delegateMQMsgSCO = null;
        #endregion

        #region 连接关闭回调事件

        /// <summary>
        /// 连接关闭回调事件
        /// </summary>
        /// <param name="o">object</param>
        /// <param name="s">ShutdownEventArgs</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Connect_ConnectionShutdown(object o, ShutdownEventArgs s)
        {
            // Recovery runs inside the event handler itself, so the thread raising
            // ConnectionShutdown stays blocked until the retry loop ends.
            LogHelper.WriteDebugLog(GetType(), "RabbitMQ断开连接，开始重新创建Connect！");
            ConnectRecovery();
            LogHelper.WriteDebugLog(GetType(), "RabbitMQ重新创建Connect结束！");
        }


        /// <summary>
        /// 重新创建连接和队列
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectRecovery()
        {
            try
            {
                // Old channels and the connection are released first. CreateQueue then finds no
                // open connection and builds a new one with a fresh shutdown handler.
                CloseConenct();

                // The event is set only inside the loop. Wait returns false after each timeout, so
                // the first attempt starts after 5 s; after Set, the next Wait returns true at
                // once and ends the loop.
                ManualResetEventSlim _shutdownEvent = new ManualResetEventSlim(false);
                // Waits grow by 5 s per attempt (5 s, 10 s, 15 s, ...); the loop ends only after
                // one pass completes without an exception and with every queue created, so it
                // retries until the broker is reachable again.
                for (int i = 1; !_shutdownEvent.Wait(i * 5000); i++)
                {
                    try
                    {
                        // Any CreateQueue returning false clears the flag, and an exception skips
                        // the rest of the pass; either way the next pass retries every kind. If no
                        // delegate is set, the flag stays true and the loop ends after its first
                        // pass without creating anything.
                        bool allCreated = true;
                        if (delegateMQMsgBAP != null)
                        {
                            LogHelper.WriteDebugLog(GetType(), "重新创建BAP消息队列！");
                            allCreated &= CreateQueue(m_ccode, m_scode, TZXMQEnum.TZXMQ_BAP);
                        }

                        if (delegateMQMsgMEM != null)
                        {
                            LogHelper.WriteDebugLog(GetType(), "重新创建MEM消息队列！");
                            allCreated &= CreateQueue(m_ccode, m_scode, TZXMQEnum.TZXMQ_MEM);
                        }

                        if (delegateMQMsgSCO != null)
                        {
                            LogHelper.WriteDebugLog(GetType(), "重新创建SCO消息队列！");
                            allCreated &= CreateQueue(m_ccode, m_scode, TZXMQEnum.TZXMQ_SCO);
                        }

                        //跳出循环
                        if (allCreated)
                        {
                            _shutdownEvent.Set();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteDebugLog(GetType(), "删除消息队列重新创建Connect错误！" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(GetType(), "删除消息队列重新创建Connect错误！" + ex.Message);
            }
        }

        /// <summary>
        /// 关闭连接、通道
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseConenct()
        {
            try
            {
                //关闭传输通道
                if (sendModel != null)
                {
                    // A channel or connection is set to null only when it was open. One that is
                    // already closed, as the connection is when the shutdown event fired, keeps
                    // its reference, and CreateQueue replaces it because it checks IsOpen.
                    if (sendModel.IsOpen)
                    {
                        try
                        {
                            //关闭传输通道
                            sendModel.Close();
                        }
                        catch (Exception exceptionus)
                        {
                            LogHelper.WriteDebugLog(GetType(), "重新连接关闭传输通道异常！" + exceptionus.Message);
                        }
                        // The field is cleared even when Close threw, because that exception is
                        // caught just above.
                        sendModel = null;
                    }
                }

                if (acceptMdel != null)
                {
                    if (acceptMdel.IsOpen)
                    {
                        try
                        {
                            //关闭传输通道
                            acceptMdel.Close();
                        }
                        catch (Exception exceptionus)
                        {
                            LogHelper.WriteDebugLog(GetType(), "重新连接关闭传输通道异常！" + exceptionus.Message);
                        }
                        acceptMdel = null;
                    }
                }

                // The connection is closed last, after both channels opened on it.
                if (connect != null)
                {
                    if (connect.IsOpen)
                    {
                        try
                        {
                            //关闭连接
                            connect.Close();
                        }
                        catch (Exception exceptionus)
                        {
                            LogHelper.WriteDebugLog(GetType(), "重新连接关闭传输通道异常！" + exceptionus.Message);
                        }
                        connect = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(GetType(), "RabbitMQ关闭连接和通道错误=" + ex.Message);
            }
        }
        #endregion

        #region  接收消息回调事件函数
        /// <summary>
        /// 接收消息回调事件函数
        /// </summary>
        /// <param name="o"></param>
        /// <param name="s"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Consumer_Received(object o, BasicDeliverEventArgs s)
        {
            //获取消息body
            byte[] message = s.Body.ToArray();
            //转化为字符串
            string resultMessage = Encoding.UTF8.GetString(message);
            // The body was copied to an array and decoded as UTF-8 above. If no dispatcher has
            // been set yet, the decoded message is dropped.
            if (UpCallBack != null)
            {
                //执行回调方法
                UpCallBack(resultMessage);
            }
        }
        #endregion

        /// <summary>
        /// 接收消息回调事件函数
        /// </summary>
        /// <param name="result">结果</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMQMsgReceived(string result)
        {
            LogHelper.WriteDebugLog(GetType(), "解析的串：" + result);
            // Null or empty bodies end here, without any dispatch.
            if (string.IsNullOrEmpty(result))
            {
                return;
            }

            Dictionary<string, object> jObject = null;
            string gnName = null;
            try
            {
                LogHelper.WriteDebugLog(GetType(), "接收的消息包为：");
                //反序列化json
                jObject = JsonHelper.FromJson<Dictionary<string, object>>(result);
                //得到功能名称
                if (jObject != null && jObject.ContainsKey("gnName"))
                {
                    // gnName is compared by exact string equality with the three queue-name
                    // constants. A value that matches none of them, a missing gnName, or a null
                    // parse result ends with only the closing log line.
                    gnName = jObject["gnName"].ToString();

                    if (gnName == ConstValues.TZXMQ_BAP)
                    {
                        if (delegateMQMsgBAP != null)
                        {
                            LogHelper.WriteDebugLog(GetType(), "执行BAP回调委托！");
                            // The delegate receives the whole raw JSON string, not the parsed
                            // dictionary. It runs on the thread that raised the Received event.
                            delegateMQMsgBAP(result);
                        }
                    }
                    else if (gnName == ConstValues.TZXMQ_MEM)
                    {
                        if (delegateMQMsgMEM != null)
                        {
                            LogHelper.WriteDebugLog(GetType(), "执行MEM回调委托！");
                            delegateMQMsgMEM(result);
                        }
                    }
                    else if (gnName == ConstValues.TZXMQ_SCO)
                    {
                        if (delegateMQMsgSCO != null)
                        {
                            LogHelper.WriteDebugLog(GetType(), "执行SCO回调委托！");
                            delegateMQMsgSCO(result);
                        }
                    }
                }

                LogHelper.WriteDebugLog(GetType(), "接收消息处理结束！");
            }
            catch (Exception ex)
            {
                // This catches JSON parse errors and also exceptions thrown by the called
                // delegate, so a failing handler is logged here and does not reach the consumer
                // event.
                LogHelper.WriteDebugLog(GetType(), "未知的回调委托！" + ex.Message);
            }
        }
    }
}

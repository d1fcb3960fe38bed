/*
 * Wraps RabbitMQ client calls for code that already holds a connection or channel: opening a
 * connection, consuming from a queue in push mode, publishing to an exchange, declaring and
 * binding a queue, and deleting queues or exchanges. The methods that talk to the broker catch
 * every exception, write its message to the debug log and report failure through the return value
 * (null or false) or, for connections, an out Status, so callers check results instead of
 * catching. A connection comes first, then a channel made from it, such as one from
 * RabbitMQConn.GetModel, which the other methods take as an argument.
 */
using System;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace JalneLio.Controller
{
    public class MQMethod
    {
        /// <summary>
        /// 创建连接（默认虚拟主机）
        /// </summary>
        public IConnection CreateConnection(string hostName, string userName, string passWord, ushort heartbeat, out Status status)
        {
            // Passes "/" as the virtual host, the broker's default one.
            return FWCreateConnection(hostName, userName, passWord, heartbeat, out status, "/");
        }

        /// <summary>
        /// 创建连接。hostName may carry a scheme and port ("http://host:port"), as the web
        /// settings store it; the broker port defaults to the AMQP one. status tells a refused
        /// login from an unreachable broker; the connection is null on either.
        /// </summary>
        public IConnection FWCreateConnection(string hostName, string userName, string passWord, ushort heartbeat, out Status status, string virtualHost)
        {
            // Set before the try so a successful return reports Normal; only the catch overwrites
            // it.
            status = Status.Normal;
            try
            {
                // Without "://" the whole hostName is taken as the host and the client's default
                // AMQP port applies.
                int port = AmqpTcpEndpoint.UseDefaultPort;
                if (hostName.Contains("://"))
                {
                    Uri uri = new Uri(hostName);
                    hostName = uri.Host;
                    if (!uri.IsDefaultPort)
                        port = uri.Port;
                }
                ConnectionFactory factory = new ConnectionFactory();
                factory.UserName = userName;
                factory.Password = passWord;
                factory.VirtualHost = virtualHost;
                factory.RequestedHeartbeat = TimeSpan.FromSeconds(heartbeat);
                // Background I/O threads do not keep the process alive after the foreground
                // threads end.
                factory.UseBackgroundThreadsForIO = true;
                factory.Endpoint = new AmqpTcpEndpoint(hostName, port);
                return factory.CreateConnection();
            }
            catch (Exception ex)
            {
                // An authentication failure can arrive directly or wrapped as the inner exception,
                // so both are checked; every other error counts as ConnectFailed.
                status = ex is RabbitMQ.Client.Exceptions.AuthenticationFailureException || ex.InnerException is RabbitMQ.Client.Exceptions.AuthenticationFailureException
                    ? Status.LoginFailed : Status.ConnectFailed;
                // After a successful parse, hostName holds only the host part, not the original
                // URI.
                QuaviNex.Log.LogHelper.WriteDebugLog(this.GetType(), "连接 " + hostName + " 失败信息：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 以推模式获取消息
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="queueName"></param>
        /// <param name="ack"></param>
        /// <returns></returns>
        public EventingBasicConsumer CreateConsumer(IModel channel, string queueName, bool ack)
        {
            EventingBasicConsumer consumer = null;
            try
            {
                consumer = new EventingBasicConsumer(channel);
                // The second argument is autoAck: when ack is true the broker treats each message
                // as acknowledged once delivered, and messages arrive through the consumer's
                // Received event.
                channel.BasicConsume(queueName, ack, consumer);                
            }
            catch (Exception ex)
            {
                consumer = null;
                QuaviNex.Log.LogHelper.WriteDebugLog(this.GetType(), "queue "+ queueName + " 失败信息：" + ex.Message);
            }

            // If BasicConsume throws, null is returned, since the consumer is not registered on
            // the queue.
            return consumer;
        }

        /// <summary>
        /// 发送消息到交换器
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="exchangeName"></param>
        /// <param name="routingKey"></param>
        /// <param name="persistent">消息的投递模式</param>
        /// <param name="msg"></param>
        public bool SendMessage(IModel channel, string exchangeName, string routingKey,byte persistent, byte[] msg)
        {
            bool isSend = true;
            try
            {
                IBasicProperties properties = channel.CreateBasicProperties();
                // In AMQP, 2 asks the broker to persist the message on a durable queue and 1
                // leaves it transient.
                properties.DeliveryMode = persistent;
                channel.BasicPublish(exchangeName, routingKey, properties, msg);
            }
            catch (Exception ex)
            {
                // True only means BasicPublish did not throw; without publisher confirms it does
                // not show that the broker routed or stored the message.
                isSend = false;
                QuaviNex.Log.LogHelper.WriteDebugLog(this.GetType(), "发送消息失败信息：" + ex.Message);
            }

            return isSend;
        }

        /// <summary>
        /// 创建消息队列，并进行与交换器的绑定
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="exchangeName"></param>
        /// <param name="routingKey"></param>
        /// <param name="queueName"></param>
        /// <param name="durable">是否持久化队列</param>
        /// <returns></returns>
        public bool CreateQueueAndBind(IModel channel, string exchangeName, string routingKey, string queueName,bool durable)
        {
            bool isSuccess = true;
            try
            {
                try
                {
                    // Declares a durable direct exchange; any exception here is swallowed, so the
                    // queue declaration and binding below are still attempted.
                    channel.ExchangeDeclare(exchangeName, "direct", true);
                }
                catch (Exception)
                {
                }
                //创建用来接收该路由的消息队列
                channel.QueueDeclare(queueName, durable, false, false, null);
                //队列和交换器绑定
                channel.QueueBind(queueName, exchangeName, routingKey);
            }
            catch (Exception ex)
            {
                // False covers a failed queue declaration or binding, never a failed exchange
                // declaration.
                isSuccess = false;
                QuaviNex.Log.LogHelper.WriteDebugLog(this.GetType(), "queue " + queueName + " 失败信息：" + ex.Message);
            }

            return isSuccess;
        }

        /// <summary>
        /// 判断队列是否存在
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="queueName"></param>
        /// <returns></returns>
        public bool GetIsExistQueue(IModel channel,string queueName)
        {
            bool isExistQueue = false;

            return isExistQueue;
        }

        /// <summary>
        /// 删除消息队列
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="queueName"></param>
        /// <returns></returns>
        public bool DeleteQueue(IModel channel, string queueName)
        {
            bool isSuccess = true;
            try
            {
                // With only the name given, the queue is deleted whether or not it still has
                // consumers or messages.
                channel.QueueDelete(queueName);
            }
            catch (Exception ex)
            {
                isSuccess = false;
                QuaviNex.Log.LogHelper.WriteDebugLog(this.GetType(), "删除queue " + queueName + " 失败信息：" + ex.Message);
            }

            return isSuccess;
        }

        /// <summary>
        /// 删除交换器
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="exchangeName"></param>
        /// <returns></returns>
        public bool DeleteExchange(IModel channel, string exchangeName)
        {
            bool isSuccess = true;
            try
            {
                // With only the name given, the exchange is deleted even if queues are still bound
                // to it.
                channel.ExchangeDelete(exchangeName);
            }
            catch (Exception ex)
            {
                isSuccess = false;
                QuaviNex.Log.LogHelper.WriteDebugLog(this.GetType(), "删除exchange " + exchangeName + " 失败信息：" + ex.Message);
            }

            return isSuccess;
        }

    }
}

/*
 * Builds a RabbitMQ connection from an INI file and opens channels on it. GetConnection reads
 * credentials, heartbeat and virtual host from the "conn" section and the endpoint from the
 * "hosts" section, then GetModel creates a channel on the returned connection. Both log any
 * exception and return null, so a null connection handed to GetModel produces another null instead
 * of an exception.
 */
using System;
using System.Collections.Generic;
using RabbitMQ.Client;
using QuaviNex.Common;

namespace JalneLio.Controller
{
    public static class RabbitMQConn
    {
        /// <summary>
        /// 获取rabbitmq消息队列的连接
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static IConnection GetConnection(string path)
        {
            IConnection conn = null;
            try
            {
                List<ushort> paramList = new List<ushort>();
                ConnectionFactory factory = new ConnectionFactory();
                IniFileManager iniFile = new IniFileManager(path);
                factory.UserName = iniFile.iniReadValue("conn", "UserName");
                factory.Password = iniFile.iniReadValue("conn", "Password");
                // The heartbeat entry is in seconds and must fit 0 to 65535; a non-numeric or
                // out-of-range value throws and the method returns null.
                factory.RequestedHeartbeat = TimeSpan.FromSeconds(Convert.ToUInt16(iniFile.iniReadValue("conn", "RequestedHeartbeat")));
                string hostname = iniFile.iniReadValue("hosts", "name");
                string hostIp = iniFile.iniReadValue("hosts", "ip");
                int port = Convert.ToInt32(iniFile.iniReadValue("hosts", "port"));
                factory.UseBackgroundThreadsForIO = true;
                // Connection attempts give up after two seconds, so an unreachable broker fails
                // quickly.
                factory.RequestedConnectionTimeout = TimeSpan.FromSeconds(2);                 
                // The endpoint is built from the ip and port entries of the "hosts" section.
                factory.Endpoint = new AmqpTcpEndpoint(hostIp, port);
                factory.VirtualHost = iniFile.iniReadValue("conn", "VirtualHost");

                //建立连接
                conn = factory.CreateConnection();
            }
            catch (System.Exception ex)
            {
                // The inner exception's message is logged when present, since it carries the
                // underlying cause of a wrapped failure.
                string message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(RabbitMQConn), "\n消息队列连接出错，信息：" + message);
            }
            
            // Null on any failure, including a missing or unreadable INI value.
            return conn;
        }

        /// <summary>
        /// 获取 rabbitmq 消息队列的channle
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static IModel GetModel(IConnection conn)
        {
            IModel model = null;
            try
            {
                //创建通道
                model = conn.CreateModel();
            }
            catch (Exception ex)
            {
                string message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(RabbitMQConn), "\n消息队列连接出错，信息："+message);
            }
            return model;
        }
    }
}

/*
 * Builds WCF client proxies over plain HTTP with MTOM encoding and keeps them in static fields for
 * the rest of the program to call. Connect fills IServer and reports a failure message through
 * err, while ConnectServer fills ILocalServer and only returns a flag. Both overwrite the shared
 * strURL, so it holds whichever address was connected last.
 */
using System;
using EvlaVan.LocalServiceMetaProxy;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace EvlaVan.Common
{
    public class DataServerHelper
    {
        /// <summary>
        /// 服务端路径
        /// </summary>
        public static string strURL = "";

        public static IService IServer = null;

        public static ILocalService ILocalServer = null;

        public static bool Connect(string url, bool httpBinary, out string err)
        {
            try
            {
                strURL = url;

                BasicHttpBinding basicHttp = new BasicHttpBinding();
                basicHttp.Security.Mode = BasicHttpSecurityMode.None;
                basicHttp.MessageEncoding = WSMessageEncoding.Mtom;//二进制传输(大文件)

                EndpointAddress add = new EndpointAddress(url);
                ChannelFactory<IService> channelFactory = new ChannelFactory<IService>(basicHttp, add);
                // CreateChannel builds the proxy without contacting the server, so true only means
                // the address and binding were accepted; an unreachable server shows up on the
                // first service call.
                IServer = channelFactory.CreateChannel();

                err = "";
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// 连接本地服务器
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool ConnectServer(string url)
        {
            try
            {
                strURL = url;

                BasicHttpBinding basicHttp = new BasicHttpBinding();
                basicHttp.Security.Mode = BasicHttpSecurityMode.None;
                basicHttp.MessageEncoding = WSMessageEncoding.Mtom;//二进制传输(大文件)
                // Raises the reply size limit from the binding's 65536-byte default to 102400000
                // bytes, about 97.7 MiB, so large MTOM payloads from the local service are
                // accepted.
                basicHttp.MaxReceivedMessageSize = 102400000;

                EndpointAddress add = new EndpointAddress(url);
                ChannelFactory<ILocalService> channelFactory = new ChannelFactory<ILocalService>(basicHttp, add);
                ILocalServer = channelFactory.CreateChannel();

                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }


    }
}

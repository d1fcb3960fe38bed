/*
 * Sends lock commands over UDP to one remote endpoint from a fixed local port and listens for one
 * reply. The constructor binds the port, parses the remote IP and starts an asynchronous receive.
 * SendCommand returns the bytes sent, or -1 when the send throws. ReceiveMessage passes the
 * datagram to LockerEventParser and prints what it reports. Close releases the socket and the
 * port.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace VeltaVia.Modules.ShoeCabinetLock.FandunSDK
{
    public class UdpLockerClient
    {
        private readonly UdpClient _client;
        private readonly IPEndPoint _remoteEndPoint;

        /// <summary>
        /// Constructor errors are swallowed. A bad IP or a busy local port leaves a field null, and
        /// SendCommand's catch then returns -1.
        /// </summary>
        public UdpLockerClient(string hostIp, int remotePort = 8031, int localPort = 18031)
        {
            try
            {
                _client = new UdpClient(localPort);
                _remoteEndPoint = new IPEndPoint(IPAddress.Parse(hostIp), remotePort);
                // Only this one receive is started, and ReceiveMessage does not start another, so
                // each instance handles at most one datagram.
                _client.BeginReceive(ReceiveMessage , null);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 发送命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public int SendCommand(byte[] command)
        {
            try
            {
                var sendResult = _client.Send(command, command.Length, _remoteEndPoint);
                return sendResult;

            }
            catch (Exception ex)
            {
                Console.WriteLine("发送数据报错:" + ex.Message);
                return -1;
            }
          
        }

        #region

        /// <summary>
        /// 接受响应
        /// </summary>
        /// <param name="ar"></param>
        private void ReceiveMessage(IAsyncResult ar)
        {
            try
            {
                if (_client != null)
                {     
                     IPEndPoint e = new IPEndPoint(IPAddress.Any, 0); 
                    // After Close, EndReceive throws ObjectDisposedException, which the catch
                    // below logs to the console.
                    byte[] receiveBytes = _client.EndReceive(ar, ref e);
                    //处理接收数据
                    LockerEventParser.Parse(receiveBytes, (str) => {

                       Console.WriteLine("sdk 通知数据：" + str);
                    });
                                       
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("监听数据报错" + ex.Message);
            }
            finally
            {
                if (_client != null)
                {
                }
            }
        }
        #endregion

       public void Close()
        {
            // Also ends the pending receive, which then completes through ReceiveMessage's catch.
            _client.Close();
        }
    }
}

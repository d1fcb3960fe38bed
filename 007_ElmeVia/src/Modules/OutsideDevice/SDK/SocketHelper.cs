/*
 * Keeps a single static TCP client connection to a device and moves data over it. InitSocket
 * connects to port 8000 at the given IPv4 address and starts a receive loop. ReceiveCallBack
 * decodes each chunk with Encoding.Default, hands it to SocketConnected, and then waits for the
 * next chunk. SendData writes raw bytes through the same socket, so InitSocket must run first or
 * SendData returns 0.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ElmeVia.Modules.OutsideDevice.SDK
{
    public class SocketHelper
    {
        static private Socket sock_client = null;

        /// <summary>
        /// Only one receive is pending at a time, because the next BeginReceive starts only after
        /// the current chunk is decoded, so this shared buffer is not overwritten mid-read.
        /// Messages over 1024 bytes arrive split across several callbacks.
        /// </summary>
        static private byte[] buffer = new byte[1024];

        /// <summary>
        /// Errors from parsing, connecting or starting the receive are caught and dropped, so the
        /// caller gets no signal of failure.
        /// </summary>
        public static void InitSocket(string ipAddress)
        {
            try
            {
                sock_client = new Socket(AddressFamily.InterNetwork, SocketType.Stream,ProtocolType.Tcp);
                IPAddress serverIP = IPAddress.Parse(ipAddress);
                IPEndPoint endPoint = new IPEndPoint(serverIP, Convert.ToInt32(8000));
                sock_client.Connect(endPoint);
                // Signals the connection with an empty string before any received data is passed
                // on.
                SocketConnected("");
                sock_client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None,new AsyncCallback(ReceiveCallBack), sock_client);

            }
            catch
            {

            }
        }

        static private void ConnectCallBack(IAsyncResult ar)
        {
            Socket socket = ar.AsyncState as Socket;
            if (socket != null)
            {
                socket.EndConnect(ar);
            }
        }


        static private void ReceiveCallBack(IAsyncResult ar)
        {
            try
            {
                Socket socket = ar.AsyncState as Socket;
                int size = 0;
                if (socket != null && IsSocketConnected(socket))
                {

                    // A return of 0 means the peer closed, which decodes to an empty string; the
                    // next connectivity check then ends the loop.
                    size = socket.EndReceive(ar);

                    string s = Encoding.Default.GetString(buffer, 0, size);
                    SocketConnected(s);
                }

                if (socket != null && IsSocketConnected(socket))
                {
                    socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallBack), socket);
                }

            }
            catch (Exception)
            {

            }


        }


        static private bool IsSocketConnected(Socket Client)
        {
            if (Client == null)
            {
                return false;
            }
            // Poll waits up to 1000 microseconds; a socket that is readable but has no bytes
            // available has been closed by the peer.
            if (Client.Poll(1000, SelectMode.SelectRead) && (Client.Available == 0))
            {
                return false;
            }
            return Client.Connected;

        }
        static private void SocketConnected(object e)
        {

        }

        /// <summary>
        /// Returns the number of bytes sent, 0 when there is no socket or it is not connected, and
        /// -1 when Send throws.
        /// </summary>
        public static int SendData(byte[] dataMsg)
        {
            int i = 0;
            if (sock_client != null)
            {
                if (IsSocketConnected(sock_client))
                {
                    try
                    {
                        i = sock_client.Send(dataMsg);
                    }
                    catch
                    {
                        i = -1;
                    }
                }
                    
                }
                return i;
        }
    }
}

// Stands in for the WiFi bell ActiveX control (class id a72daa9f-b598-49bb-89e2-9e861d36b115) that
// the AxAldeTec / BribeRo wrappers host. It offers the control's dispatch interface and its two
// events, both as .NET events and through a connection point for AldeTec._DBZQ_BRAVAVEX_WIFIEvents.
// With portopen set it listens for bell frames on UDP 127.0.0.1:localport and raises dataarrival
// for each datagram; Arrive raises dataarrival for a frame handed over directly. What the program
// sends (senddata, updatedata, staged light-strip commands) is kept in Sent.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using AldeTec;

namespace WifiBellOcx
{
    public class WifiBellPort : _DBZQ_BRAVAVEX_WIFI, _DBZQ_BRAVAVEX_WIFIEvents_Event, IConnectionPointContainer, IConnectionPoint
    {
        private static readonly Guid EventsId = typeof(_DBZQ_BRAVAVEX_WIFIEvents).GUID;

        private readonly Dictionary<int, _DBZQ_BRAVAVEX_WIFIEvents> sinks = new Dictionary<int, _DBZQ_BRAVAVEX_WIFIEvents>();
        private int nextCookie = 1;
        private UdpClient udp;
        private Thread receiver;
        private bool portOpen;

        public event _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler errormessage;

        public event _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler dataarrival;

        /// <summary>Everything the program sent to the bells, in order.</summary>
        public List<string> Sent { get; } = new List<string>();

        public int localport { get; set; }

        public string workset { get; set; }

        public int nowiserror { get; set; }

        public string softpass { get; set; }

        /// <summary>
        /// Opening binds UDP 127.0.0.1:localport and starts raising dataarrival for what arrives;
        /// closing stops it and reports the closed port through errormessage, as the control does.
        /// </summary>
        public bool portopen
        {
            get { return portOpen; }
            set
            {
                if (value == portOpen)
                {
                    return;
                }
                if (value)
                {
                    udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, localport));
                    portOpen = true;
                    receiver = new Thread(Receive) { IsBackground = true };
                    receiver.Start();
                }
                else
                {
                    portOpen = false;
                    udp.Close();
                    RaiseError("状态，关闭UDPPORT");
                }
            }
        }

        /// <summary>The UDP port actually bound, for a localport of 0.</summary>
        public int BoundPort
        {
            get { return udp == null ? 0 : ((IPEndPoint)udp.Client.LocalEndPoint).Port; }
        }

        public int getdata(ref short data)
        {
            data = 0;
            return 0;
        }

        public int senddata(string strMsg, int nLen)
        {
            lock (Sent)
            {
                Sent.Add(strMsg);
            }
            return 1;
        }

        public int senderrordata(string strMsg, int nLen)
        {
            return senddata(strMsg, nLen);
        }

        public int updatedata(int datatype, string doData, int dataLen)
        {
            return senddata(doData, dataLen);
        }

        public int SetLedNo(string ledNo, int index) { return 1; }

        public int SetCallType(int callType, int group, int channel) { return 1; }

        public int SetLightType(int lightType, int group, int channel, int mode, int count) { return 1; }

        public int SetLightValue(int value, int group, int mode, int channel) { return 1; }

        public int SetDeviceType(int deviceType) { return 1; }

        public int SetMsgMode(int msgMode) { return 1; }

        public int SendMsgASC(int command, string ledNo)
        {
            return senddata(command + ":" + ledNo, 0);
        }

        /// <summary>
        /// A frame from a bell: dataarrival with the frame and its length in system code page
        /// bytes, to the .NET handlers and to every advised sink.
        /// </summary>
        public void Arrive(string frame)
        {
            int length = Encoding.Default.GetByteCount(frame);
            _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler handlers = dataarrival;
            if (handlers != null)
            {
                handlers(frame, length);
            }
            foreach (_DBZQ_BRAVAVEX_WIFIEvents sink in Sinks())
            {
                sink.dataarrival(frame, length);
            }
        }

        public void RaiseError(string message)
        {
            int length = Encoding.Default.GetByteCount(message);
            _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler handlers = errormessage;
            if (handlers != null)
            {
                handlers(message, length);
            }
            foreach (_DBZQ_BRAVAVEX_WIFIEvents sink in Sinks())
            {
                sink.errormessage(message, length);
            }
        }

        private void Receive()
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (portOpen)
            {
                byte[] data;
                try
                {
                    data = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                Arrive(Encoding.Default.GetString(data));
            }
        }

        private List<_DBZQ_BRAVAVEX_WIFIEvents> Sinks()
        {
            lock (sinks)
            {
                return new List<_DBZQ_BRAVAVEX_WIFIEvents>(sinks.Values);
            }
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = riid == EventsId ? this : null;
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = EventsId;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (sinks)
            {
                pdwCookie = nextCookie++;
                sinks.Add(pdwCookie, (_DBZQ_BRAVAVEX_WIFIEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
            {
                sinks.Remove(dwCookie);
            }
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotSupportedException();
        }
    }
}

namespace BribeRo.SelvoDorDeviceAPI
{
    using System.Windows.Forms;

    /// <summary>
    /// Host side of the WiFi bell ActiveX wrapper: the control interface, the event sink and the
    /// connection that ties them, and the class id the host creates the control from.
    /// </summary>
    public partial class AxBZQ_JXD_WIFI
    {
        private AldeTec._DBZQ_BRAVAVEX_WIFI ocx;

        private AxBZQ_JXD_WIFIEventMulticaster eventMulticaster;

        private AxHost.ConnectionPointCookie connectionPoint;

        public AxBZQ_JXD_WIFI() :
                base("a72daa9f-b598-49bb-89e2-9e861d36b115")
        {
        }

        public virtual int SetLedNo(string ledNo, int index)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetLedNo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetLedNo(ledNo, index);
        }

        public virtual int SetCallType(int callType, int group, int channel)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetCallType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetCallType(callType, group, channel);
        }

        public virtual int SetLightType(int lightType, int group, int channel, int mode, int count)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetLightType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetLightType(lightType, group, channel, mode, count);
        }

        public virtual int SetLightValue(int value, int group, int mode, int channel)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetLightValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetLightValue(value, group, mode, channel);
        }

        public virtual int SetDeviceType(int deviceType)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetDeviceType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetDeviceType(deviceType);
        }

        public virtual int SetMsgMode(int msgMode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetMsgMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SetMsgMode(msgMode);
        }

        public virtual int SendMsgASC(int command, string ledNo)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SendMsgASC", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.SendMsgASC(command, ledNo);
        }
    }
}

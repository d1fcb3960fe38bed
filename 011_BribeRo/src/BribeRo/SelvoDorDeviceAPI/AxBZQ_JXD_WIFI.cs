/*
 * Wraps a COM ActiveX control so it can be hosted on a Windows Forms form, exposing its
 * properties, methods and two events as ordinary .NET members. AxHost calls AttachInterfaces to
 * store the control's interface in this.ocx, and every property and method then forwards straight
 * to it. CreateSink subscribes an event multicaster to the control's COM event interface, and the
 * internal Raise methods pass those events on to .NET subscribers. If the interface was never
 * attached, every member throws InvalidActiveXStateException instead of calling into COM.
 */
namespace BribeRo.SelvoDorDeviceAPI
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;


    [AxHost.ClsidAttribute("{a72daa9f-b598-49bb-89e2-9e861d36b115}")]
    [DesignTimeVisibleAttribute(true)]
    [DefaultEventAttribute("errormessage")]
    public partial class AxBZQ_JXD_WIFI : AxHost
    {
        
        /// <summary>
        /// Hidden keeps the Forms designer from writing this value into generated code, so it has
        /// to be set at run time once the control exists. The DispId numbers 1 to 5 give the COM
        /// dispatch IDs the properties map to.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1)]
        public virtual int localport
        {
            get
            {
                // this.ocx stays null until AttachInterfaces succeeds, and also if it failed.
                // Throwing here gives a clear ActiveX state error rather than a
                // NullReferenceException.
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("localport", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.localport;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("localport", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.localport = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(2)]
        public virtual string workset
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("workset", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ((string)(this.ocx.workset));
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("workset", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.workset = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(3)]
        public virtual bool portopen
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("portopen", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.portopen;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("portopen", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.portopen = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(4)]
        public virtual int nowiserror
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("nowiserror", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.nowiserror;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("nowiserror", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.nowiserror = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(5)]
        public virtual string softpass
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("softpass", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ((string)(this.ocx.softpass));
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("softpass", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.softpass = value;
            }
        }

        /// <summary>
        /// This event is the default event named in the class attribute, so double-clicking the
        /// control in the designer wires up this handler.
        /// </summary>
        public event _DBZQ_JXD_WIFIEvents_errormessageEventHandler errormessage;
        
        public event _DBZQ_JXD_WIFIEvents_dataarrivalEventHandler dataarrival;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int getdata(ref short data)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("getdata", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.getdata(ref data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int senddata(string strMsg, int nLen)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("senddata", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.senddata(strMsg, nLen);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int senderrordata(string strMsg, int nLen)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("senderrordata", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.senderrordata(strMsg, nLen);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int updatedata(int datatype, string doData, int dataLen)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("updatedata", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return this.ocx.updatedata(datatype, doData, dataLen);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateSink()
        {
            try {
                this.eventMulticaster = new AxBZQ_JXD_WIFIEventMulticaster(this);
                // The cookie connects the multicaster to the control's event interface. It is kept
                // in a field so that DetachSink can disconnect the same connection later.
                this.connectionPoint = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(AldeTec._DBZQ_BRAVAVEX_WIFIEvents));
            }
            catch (System.Exception) {
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DetachSink()
        {
            try {
                // If CreateSink failed, connectionPoint may be null. The resulting exception is
                // caught, so tearing down the control never throws from here.
                this.connectionPoint.Disconnect();
            }
            catch (System.Exception) {
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AttachInterfaces()
        {
            try {
                // If GetOcx returns an object that does not implement this interface, the cast
                // throws and the exception is swallowed. ocx then stays null, and every member
                // above throws InvalidActiveXStateException.
                this.ocx = ((AldeTec._DBZQ_BRAVAVEX_WIFI)(this.GetOcx()));
            }
            catch (System.Exception) {
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseErrormessage(object sender, _DBZQ_JXD_WIFIEvents_errormessageEvent e)
        {
            // An event with no subscribers is null, so invoking it without this check would throw.
            if ((this.errormessage != null))
            {
                this.errormessage(sender, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseDataarrival(object sender, _DBZQ_JXD_WIFIEvents_dataarrivalEvent e)
        {
            if ((this.dataarrival != null))
            {
                this.dataarrival(sender, e);
            }
        }
    }
}

/*
 * Hosts a COM ActiveX control in Windows Forms through AxWifiPort and exposes its properties,
 * methods and two events as .NET members. AttachInterfaces caches the control's interface in ocx,
 * and each property and method then checks ocx and forwards the call to it. CreateSink connects an
 * event sink object to the control's event interface, and the two Raise methods hand incoming
 * events to whatever handlers callers added. The namespace block defines the argument classes and
 * delegate types those events use.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Design;
using AxAldeTec;


/// <summary>
/// DefaultEvent makes the designer pick errormessage when a handler is created by double-clicking
/// the control.
/// </summary>
[DesignTimeVisibleAttribute(true)]
[DefaultEvent("errormessage")]
[AxHost.ClsidAttribute("{a72daa9f-b598-49bb-89e2-9e861d36b115}")]
public class AxWifiPort : AxHost {
    
    /// <summary>
    /// Stays null until AttachInterfaces succeeds, and every property and method throws
    /// InvalidActiveXStateException while it is null.
    /// </summary>
    private AldeTec._DBZQ_BRAVAVEX_WIFI ocx;
    
    private AxBZQ_JXD_WIFIEventMulticaster eventMulticaster;
    
    /// <summary>
    /// Holds the event connection made in CreateSink so that DetachSink can break it later.
    /// </summary>
    private ConnectionPointCookie cookie;
    
    private _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler errormessageHandler;
    
    private _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler dataarrivalHandler;
    
    /// <summary>
    /// AxHost uses this CLSID string to create the control instance, and it matches the
    /// ClsidAttribute above.
    /// </summary>
    public AxWifiPort() : 
            base("a72daa9f-b598-49bb-89e2-9e861d36b115") {
    }
    
    /// <summary>
    /// Hidden keeps the designer from writing this value into form initialization code, so it is
    /// only set at run time.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [DispIdAttribute(1)]
    public virtual int localport {
        // Each accessor here checks ocx first, so reading or writing before the control's
        // interfaces are attached throws instead of dereferencing null.
        get {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("localport", AxHost.ActiveXInvokeKind.PropertyGet);
            }
            return this.ocx.localport;
        }
        set {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("localport", AxHost.ActiveXInvokeKind.PropertySet);
            }
            this.ocx.localport = value;
        }
    }
    
    [DispIdAttribute(2)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string workset {
        get {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("workset", AxHost.ActiveXInvokeKind.PropertyGet);
            }
            return this.ocx.workset;
        }
        set {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("workset", AxHost.ActiveXInvokeKind.PropertySet);
            }
            this.ocx.workset = value;
        }
    }
    
    [DispIdAttribute(3)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool portopen {
        get {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("portopen", AxHost.ActiveXInvokeKind.PropertyGet);
            }
            return this.ocx.portopen;
        }
        set {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("portopen", AxHost.ActiveXInvokeKind.PropertySet);
            }
            this.ocx.portopen = value;
        }
    }
    
    [DispIdAttribute(4)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int nowiserror {
        get {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("nowiserror", AxHost.ActiveXInvokeKind.PropertyGet);
            }
            return this.ocx.nowiserror;
        }
        set {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("nowiserror", AxHost.ActiveXInvokeKind.PropertySet);
            }
            this.ocx.nowiserror = value;
        }
    }
    
    [DispIdAttribute(5)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string softpass {
        get {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("softpass", AxHost.ActiveXInvokeKind.PropertyGet);
            }
            return this.ocx.softpass;
        }
        set {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("softpass", AxHost.ActiveXInvokeKind.PropertySet);
            }
            this.ocx.softpass = value;
        }
    }
    
    public event _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler errormessage {
        add {
            // Lock-free add: it reads the current delegate, builds a combined one, and stores it
            // only if the field still holds the value it read. If another thread changed the field
            // in between, CompareExchange returns that newer value, which differs from previous,
            // so the loop retries with it.
            _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler previous;
            _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler current = this.errormessageHandler;
            Delegate combined;
            do {
                previous = current;
                combined = Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange<_DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler>(ref this.errormessageHandler, ((_DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler)(combined)), previous);
            }
            while ((current != previous));
        }
        remove {
            _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler previous;
            _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler current = this.errormessageHandler;
            Delegate combined;
            do {
                previous = current;
                // Removing a handler that was never added leaves the delegate unchanged, and
                // removing the last one leaves the field null.
                combined = Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange<_DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler>(ref this.errormessageHandler, ((_DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler)(combined)), previous);
            }
            while ((current != previous));
        }
    }
    
    public event _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler dataarrival {
        add {
            _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler previous;
            _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler current = this.dataarrivalHandler;
            Delegate combined;
            do {
                previous = current;
                combined = Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange<_DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler>(ref this.dataarrivalHandler, ((_DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler)(combined)), previous);
            }
            while ((current != previous));
        }
        remove {
            _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler previous;
            _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler current = this.dataarrivalHandler;
            Delegate combined;
            do {
                previous = current;
                combined = Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange<_DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler>(ref this.dataarrivalHandler, ((_DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler)(combined)), previous);
            }
            while ((current != previous));
        }
    }
    
    /// <summary>
    /// The argument is passed by reference so the control can write a value back into the caller's
    /// variable, and the int result is returned unchanged.
    /// </summary>
    public virtual int getdata(ref short data) {
        if ((this.ocx == null)) {
            throw new AxHost.InvalidActiveXStateException("getdata", AxHost.ActiveXInvokeKind.MethodInvoke);
        }
        int result = this.ocx.getdata(ref data);
        return result;
    }
    
    /// <summary>
    /// The string and its length are passed through as given, with no check here that nLen matches
    /// strMsg.Length.
    /// </summary>
    public virtual int senddata(string strMsg, int nLen) {
        if ((this.ocx == null)) {
            throw new AxHost.InvalidActiveXStateException("senddata", AxHost.ActiveXInvokeKind.MethodInvoke);
        }
        int result = this.ocx.senddata(strMsg, nLen);
        return result;
    }
    
    public virtual int senderrordata(string strMsg, int nLen) {
        if ((this.ocx == null)) {
            throw new AxHost.InvalidActiveXStateException("senderrordata", AxHost.ActiveXInvokeKind.MethodInvoke);
        }
        int result = this.ocx.senderrordata(strMsg, nLen);
        return result;
    }
    
    /// <summary>
    /// Like the other methods, this one only guards against a missing control and returns whatever
    /// int the control gives back.
    /// </summary>
    public virtual int updatedata(int datatype, string doData, int dataLen) {
        if ((this.ocx == null)) {
            throw new AxHost.InvalidActiveXStateException("updatedata", AxHost.ActiveXInvokeKind.MethodInvoke);
        }
        int result = this.ocx.updatedata(datatype, doData, dataLen);
        return result;
    }
    
    /// <summary>
    /// Relies on ocx having been set already, because AxHost calls AttachInterfaces before
    /// CreateSink. A failure is swallowed, so the control still works but raises no events, and
    /// cookie stays null.
    /// </summary>
    protected override void CreateSink() {
        try {
            this.eventMulticaster = new AxBZQ_JXD_WIFIEventMulticaster(this);
            this.cookie = new ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(AldeTec._DBZQ_BRAVAVEX_WIFIEvents));
        }
        catch (Exception ) {
        }
    }
    
    protected override void DetachSink() {
        try {
            // If CreateSink failed, cookie is null here, and the resulting exception is caught by
            // the empty handler below.
            this.cookie.Disconnect();
        }
        catch (Exception ) {
        }
    }
    
    /// <summary>
    /// If GetOcx fails or returns an object that does not implement the interface, the exception is
    /// swallowed and ocx stays null, so every later member call throws
    /// InvalidActiveXStateException.
    /// </summary>
    protected override void AttachInterfaces() {
        try {
            this.ocx = ((AldeTec._DBZQ_BRAVAVEX_WIFI)(this.GetOcx()));
        }
        catch (Exception ) {
        }
    }
    
    /// <summary>
    /// Does nothing when no handler is subscribed, and otherwise calls every combined handler in
    /// the order they were added.
    /// </summary>
    internal void RaiseOnerrormessage(object sender, _DBZQ_BRAVAVEX_WIFIEvents_errormessageEvent e) {
        if ((this.errormessageHandler != null)) {
            this.errormessageHandler(sender, e);
        }
    }
    
    /// <summary>
    /// Passes the sender and event object through unchanged to the dataarrival subscribers.
    /// </summary>
    internal void RaiseOndataarrival(object sender, _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEvent e) {
        if ((this.dataarrivalHandler != null)) {
            this.dataarrivalHandler(sender, e);
        }
    }
}


namespace AxAldeTec {
    /// <summary>
    /// Carries the message and length from an errormessage event as public fields that handlers
    /// read directly.
    /// </summary>
    public class _DBZQ_BRAVAVEX_WIFIEvents_errormessageEvent {
        
        public string strMsg;
        
        public int nLen;
        
        /// <summary>
        /// Stores both values as given, so a null string or a length that differs from the text is
        /// passed on unchanged.
        /// </summary>
        public _DBZQ_BRAVAVEX_WIFIEvents_errormessageEvent(string strMsg, int nLen) {
            this.strMsg = strMsg;
            this.nLen = nLen;
        }
    }


    /// <summary>
    /// Same layout as the errormessage argument class, used for dataarrival events.
    /// </summary>
    public class _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEvent {
        
        public string strMsg;
        
        public int nLen;
        
        public _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEvent(string strMsg, int nLen) {
            this.strMsg = strMsg;
            this.nLen = nLen;
        }
    }


    /// <summary>
    /// Handlers receive the sender passed to RaiseOnerrormessage and the argument object built from
    /// the event's values.
    /// </summary>
    public delegate void _DBZQ_BRAVAVEX_WIFIEvents_errormessageEventHandler(object sender, _DBZQ_BRAVAVEX_WIFIEvents_errormessageEvent e);

    public delegate void _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEventHandler(object sender, _DBZQ_BRAVAVEX_WIFIEvents_dataarrivalEvent e);
}
